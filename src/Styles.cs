/*
 * Runs the style pages of a web application. These pages list styles, create and delete them,
 * change a style's owner or title, and edit each style's parameter values. Each public method
 * reads per-request state from userHash, which holds the user, course, current style and the
 * HttpRequest, and appends its page as HTML chunks to responseBodyArrayList. The display methods
 * build forms that post to Default.aspx with a query word matching an action method in this class:
 * createStyle, deleteStyle, editStyle or reconfigureStyle, or reconfigureSpecificStyle for
 * displayReconfigureSpecificStyleForm. loadParameterNameAndTitleArrays supplies one ordered list
 * of parameter names and titles, which both the edit form and editStyle walk, so form field names
 * and request keys always match. A style is a StyleIndex row (id, owner, title) plus Styles rows
 * keyed by StyleID and Parameter, and values too long for a row go to a separate long-string
 * store.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Security;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Configuration;            // array of key/value configuration information

namespace Serf
{
	/// <summary>
	/// Inherits from Utility, whose helpers do all SQL, HTML output and lookups here. The class
	/// declares no fields, so each call works only from userHash, the request it carries, and the
	/// database.
	/// </summary>
	public class Styles : Utility
	{
        /// <summary>
        /// Nothing to set up, since instances carry no state of their own.
        /// </summary>
        public Styles ()
    {  }


	//
	//  List all styles in the style index
	//

   public void listStyles (Hashtable userHash, ArrayList responseBodyArrayList)
{
  // The menu bar and banner are drawn before the query runs, so they appear on the page even when
  // the query fails and the error block is shown instead of the table.
  AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
     AppendHtmlBanner(userHash, 1, responseBodyArrayList);
  // Every column of every StyleIndex row is selected, so the listing follows the table's own
  // column order and includes rows whose owner and title were blanked by deleteStyle.
  string sqlString = "Select * from StyleIndex";
  SqlDataReader reader = SubmitSqlExecuteReader(sqlString, true, userHash);
  // A null reader is the only failure signal this method checks. In that case there is no reader
  // to close.
  if (reader == null)
  {
     // On failure, the page shows the SQL text itself under the explanation, so the failing
     // statement is visible to whoever reports the problem.
     AppendHtmlHeading("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
     string screenText = "";
     screenText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sqlString, true, responseBodyArrayList);
  }
  else
 {
     AppendHtmlHeading("Serf Styles", true, false, 2, userHash, responseBodyArrayList);
  
  // The reader is rendered as a table captioned like the heading. It is closed right after, so the
  // open reader is not held while the rest of the page is built.
  AppendHtmlDataReader(reader, "Serf Styles", true, 16, 4, false, userHash, responseBodyArrayList);
    reader.Close();
  }

  AppendHtmlBreak(responseBodyArrayList);
  
  // Every page in this class ends with this options block, and c.bCenteringDueToSidebar is passed
  // through unchanged.
  AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}




	//
	//  HTML gathering form to create a new Style
	//

   public void displayCreateStyleForm (Hashtable userHash, ArrayList responseBodyArrayList)
{
    // Posts to Default.aspx?createStyle on the host named by c.sMyIPAddress. createStyle reads
    // exactly the OwnerID and Title fields defined below.
    BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?createStyle",  responseBodyArrayList);
    AppendHtmlHeading("Create a New Style", true, false, 2, userHash, responseBodyArrayList);
    
    // The frame is opened inside the form and closed before the form is concluded, so the frame
    // nests within the form.
    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
    
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the new style, then enter a title for the style.", true, responseBodyArrayList);
    // The owner menu lists Users rows filtered by UserType < 4, and its field is named OwnerID.
    // createStyle rejects a blank or non-integer OwnerID, so the menu's values must be integer
    // user ids.
    AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
	AppendHtmlNewParagraph(responseBodyArrayList);
    // Title field. createStyle refuses an empty title and any title that matches an existing
    // StyleIndex title after encoding.
    AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
    AppendHtmlNewParagraph(responseBodyArrayList);
    AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
    ConcludeHtmlForm(true, responseBodyArrayList);
    AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}



	//
	//  HTML gathering form to delete an existing Style
	//

   public void displayDeleteStyleForm (Hashtable userHash, ArrayList responseBodyArrayList)
{
    // Posts the chosen StyleID to deleteStyle. deleteStyle removes that style's parameter rows
    // before it changes StyleIndex.
    BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?deleteStyle",  responseBodyArrayList);
    AppendHtmlHeading("Delete a Style", true, false, 2, userHash, responseBodyArrayList);
    
    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
    
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu and select the style you want", true, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to delete, then press the Delete button.", true, responseBodyArrayList);
    // The menu field is named StyleID, the request key deleteStyle parses as an integer before
    // deleting anything.
    AppendHtmlDropdownMenuFedFromTable("StyleID", 1, "StyleIndex", "", "", "StyleID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

	AppendHtmlNewParagraph(responseBodyArrayList);
    AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
    ConcludeHtmlForm(true, responseBodyArrayList);
    AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}




	//
	//  HTML gathering form to change parameters in a Style
	//

   public void displayEditStyleForm (bool bEditDefaultStyle, Hashtable userHash, ArrayList responseBodyArrayList)
{
  // Builds the edit page for one style. It checks that the user may edit the style, writes an
  // index of section links, then one table per section with a field for each parameter, pre-filled
  // from the style's stored values. When bEditDefaultStyle is true, the default style is edited
  // and the "By default" hints are left out. The Command value is handed to the index links.
  string command = (string) userHash["Command"];
  // Style and Course must be boxed ints in userHash, because casting a missing key to int throws.
  int sty = (int) userHash["Style"];
  int crs = (int) userHash["Course"];
  string str = "";
  // In default mode, the user's current style id is replaced by the id GetSerfDefaultStyleID
  // returns, so the rest of the method works on the default style.
  if (bEditDefaultStyle) sty = GetSerfDefaultStyleID (userHash);
   // A zero id means there is no style to edit, so the page is only the feedback message and no
   // form is written.
   if (sty == 0)
  {
    AppendHtmlTotalFeedbackMessage ("No Style Assigned", "This course has no style assigned to it.", "If you think it should have a style,", "please consult with your Serf administrator.", "", userHash, responseBodyArrayList);
    return;
  }
  string styleTitle = "";
  // The title feeds only the second heading. A null scalar leaves it empty and the page still
  // renders.
  string sqlString = "select Title from StyleIndex where StyleID = " + sty.ToString();
  object title = SubmitSqlExecuteScalar (sqlString, userHash);
  if (title != null) 
  {
    styleTitle = (string) title;
	// Trimmed so surrounding spaces from the stored title do not reach the heading.
	styleTitle = styleTitle.Trim();
  }
  int usertype = (int) userHash["Type"];
  int uid = (int) userHash["ID"];
  // first check owner of style, whether this is one's own style or not
  bool bAccessDenied = true;
  // Access starts denied, and each test below can only grant it. Nothing revokes it, so the tests
  // could run in any order with the same result. This query finds a row only when the current user
  // is the style's owner, and a null result is read as not the owner.
  sqlString  = "select * from StyleIndex where StyleID = " + sty.ToString() + " and OwnerID = " + uid.ToString();
  object er = SubmitSqlExecuteScalar(sqlString, userHash);
  if (er != null) bAccessDenied = false;         // if a record matched, user must be owner

  // Any user type below 3 passes regardless of who owns the style.
  if (usertype < 3) bAccessDenied = false;          // system department and administrator can edit anything
  // The team-teaching rule applies only when the user team-teaches the current course. Access is
  // then granted if the style's owner also team-teaches that course or is its instructor. Example:
  // users 12 and 30 both team-teach course 5, so user 12 may edit a style owned by user 30.
  if (IsUserTeamTeacherInCourse (crs, uid, userHash, responseBodyArrayList))
  {
    int soi = 0;                    // this will be id of owner of style
    sqlString = "select OwnerID from StyleIndex where StyleID = " + sty.ToString();
    object soio = SubmitSqlExecuteScalar (sqlString, userHash);
    // If the style has no StyleIndex row, soi stays 0 and both tests below are made against user
    // id 0.
    if (soio != null) soi = (int) soio;
    if (IsUserTeamTeacherInCourse(crs, soi, userHash, responseBodyArrayList)) bAccessDenied = false;
    // the course's instructor may also edit a style owned by the course's instructor
    int oi = GetInstructorIDofCourse (crs, userHash, responseBodyArrayList);
    // Compares the course's instructor id with the style owner's id, so the instructor's own
    // styles are open to the course's team teachers.
    if (oi == soi) bAccessDenied = false;
  }
  // A denied user gets only the message. No form fields are written, so nothing can be posted back
  // from this page.
  if (bAccessDenied) 
  {
    AppendHtmlTotalFeedbackMessage("Style Access Denied", "You may not edit this style", "because you do not own it.", "If you think you should own it,", "consult with your Serf system staff.", userHash, responseBodyArrayList);
    return;
  }

  // The form posts to editStyle. editStyle reads every parameter field by name, plus the StyleID
  // field appended after the last section.
  BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?editStyle",  responseBodyArrayList);
  AppendHtmlHeading("Edit Style", true, false, 2, userHash, responseBodyArrayList);
  AppendHtmlHeading (ConvertHtmlHexCodesToChars(styleTitle, false), true, true, 0, userHash, responseBodyArrayList);

  AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
  BeginHtmlGenericFieldFrame (true, "", 5, userHash, responseBodyArrayList);  
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Listed below is a parameter index followed by the parameter settings for the current", true, responseBodyArrayList);       
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "course's style.  To change a parameter's value, enter the value into its field.", true, responseBodyArrayList);       
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To prevent a blank parameter from defaulting to the default style,", true, responseBodyArrayList);       
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "enter the keyword <i>none</i> into the parameter's field below.", true, responseBodyArrayList);       
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To make the changes take effect, click any one of the Change buttons.", true, responseBodyArrayList);       
  // This first Change button submits the same form as the per-section buttons, so any one of them
  // sends every field.
  AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
  ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
  AppendHtmlBreak(responseBodyArrayList);
  // Both arrays must hold at least as many slots as loadParameterNameAndTitleArrays fills, or its
  // assignments throw IndexOutOfRangeException.
  int nsc = c.NumberOfStyleCells;
  string[] arrayOfParameterName = new string[nsc];     // string has big bucket to hold all style parameters currently recognized
  string[] arrayOfParameterTitle = new string[nsc];
  // The returned count includes both headings and parameters. Slots beyond it stay null and
  // neither loop reads them.
  int numberOfParameters = loadParameterNameAndTitleArrays(arrayOfParameterName, arrayOfParameterTitle, userHash, responseBodyArrayList);   // returns number of parameters in arrays

  // Cell padding comes from the current user's settings in userHash. A missing or empty value
  // leaves 0, and non-numeric text makes Convert.ToInt32 throw FormatException.
  string scp = (string) userHash["ColCellPadding"];
  int cellPadding = 0;
  if ((scp != null)  &&  (scp.CompareTo("") != 0)) cellPadding = Convert.ToInt32(scp);
  // FillColor1 from userHash is passed as the color for both the index table and the section
  // tables.
  string sc1 = (string) userHash["FillColor1"];

  string bodyChunk = "";
  string tdHtml = "";
  
  // The index is a one-row table with a single two-column cell that holds a link to every section
  // heading.
  BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "580", sc1, responseBodyArrayList);      // border=1, cellspacing=0
  BeginHtmlTableRow(responseBodyArrayList);      // tr
  BeginHtmlTableCell(responseBodyArrayList, 0, 2, null, null);      // colspan=2

  // following table is an index of parameter names related to the targets created below
  for (int j = 0;  j < numberOfParameters;  j++)
  {
    // Only headings, which have an empty title, become index links. The first list entry is a
    // heading at index 0, so a " | " separator goes before every link except the first. Example:
    // the first three headings give "Style Sheet | Left Sidebar | Right Sidebar".
    if (arrayOfParameterTitle[j] == "")
    {
      if (j > 0)
      {
        bodyChunk = " | " + "\r";
        responseBodyArrayList.Add(bodyChunk);
      }
      // The link text and target are both the heading text. These match the anchors the second
      // loop writes with AppendHtmlTarget, so each link jumps to its section.
      AppendHtmlLinkToTarget(command, arrayOfParameterName[j], arrayOfParameterName[j], responseBodyArrayList);
    }
  }
  ConcludeHtmlTableCell(responseBodyArrayList);      // td
  ConcludeHtmlTableRow(responseBodyArrayList);      // /tr
  ConcludeHtmlTable(responseBodyArrayList, true);      // /table
  AppendHtmlBreak(responseBodyArrayList);
  // styleHash receives only this style's own stored values, keyed by parameter name. 128 is just
  // the starting capacity, and the Hashtable grows if more keys arrive.
  Hashtable styleHash = new Hashtable(128);

    States states = new States();

  // The values go into styleHash, not userHash. The fields therefore show what is stored for the
  // edited style, while userHash still holds the values used for the "By default" hints.
  if (bEditDefaultStyle) FillHashWithStyleParameters (sty, styleHash, userHash);
  else FillHashWithStyleParameters (sty, styleHash, userHash);
  // One frame wraps all section tables. Each heading closes the previous section table and opens a
  // new one, and the last table is closed after the loop.
  BeginHtmlGenericFieldFrame (true, "580", 7, userHash, responseBodyArrayList);
  for (int j = 0; j < numberOfParameters; j++)
  {
	// At a heading, the open section table is closed, except at index 0 where none is open yet. A
	// Change button goes between sections, an anchor named after the heading is written for the
	// index link, and a table is opened whose width is set by its content.
	if (arrayOfParameterTitle[j] == "")
    {
		if (j > 0)
		{
        ConcludeHtmlTable(responseBodyArrayList, true);
        AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);      // end of one section and progressing to another
        AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
        AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
        }
		AppendHtmlTarget(arrayOfParameterName[j], responseBodyArrayList);
        bodyChunk = "<b>";
        bodyChunk = bodyChunk + arrayOfParameterName[j] + " Parameters</b><br>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, bodyChunk, false, responseBodyArrayList);       
        BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "", sc1, responseBodyArrayList);      // border=1, cellspacing=0, no width so that the table goes as wide as it wants to containing text
     }

    else
    {
      // A parameter row has the title in the left cell and the field in the right cell. The field
      // is named after the parameter, which is the request key editStyle reads back.
      BeginHtmlTableRow(responseBodyArrayList);      // begin table row
      BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, arrayOfParameterTitle[j], false, responseBodyArrayList);       
      ConcludeHtmlTableCell(responseBodyArrayList);
      
      // Value mapping: a parameter with no stored value gets an empty field, and one stored as
      // empty text shows the keyword none. Any other value is shown as stored, decoded from hex
      // codes below.
      string valueFromHash = (string) styleHash[arrayOfParameterName[j]];
      if (valueFromHash == null) valueFromHash = "";
	  else if (valueFromHash.CompareTo("") == 0)  valueFromHash = "none";       // a blank value stored in the style is shown as the keyword none
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
      // A value starting with the eight-character marker "~~file~~" is a placeholder, and
      // Substring(8) strips the marker. Example: "~~file~~Style7ParmHtmlHead.txt" becomes
      // "Style7ParmHtmlHead.txt". The full text is then fetched from the long-string store and
      // decoded for display.
      if (valueFromHash.StartsWith("~~file~~"))              // long string: retrieve it for display in a text area
	  {
		  // BroadcastMessage, Frameset and HtmlHead are passed 8 as the first size argument where
		  // other parameters get 2. The branches differ only in that argument.
		  if (arrayOfParameterName[j].CompareTo ("BroadcastMessage") == 0) 
		  {
			string screenString = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString (valueFromHash.Substring(8), false, userHash, responseBodyArrayList), false);
  AppendHtmlTextArea(arrayOfParameterName[j], 8, 50, screenString, true, false, userHash, responseBodyArrayList);

		  }
		  else if (arrayOfParameterName[j].CompareTo ("Frameset") == 0) 
		  {
			string screenString = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString (valueFromHash.Substring(8), false, userHash, responseBodyArrayList), false);
  AppendHtmlTextArea(arrayOfParameterName[j], 8, 50, screenString, true, false, userHash, responseBodyArrayList);

		  }
		  else if (arrayOfParameterName[j].CompareTo ("HtmlHead") == 0) 
		  {
			string screenString = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString (valueFromHash.Substring(8), false, userHash, responseBodyArrayList), false);
  AppendHtmlTextArea(arrayOfParameterName[j], 8, 50, screenString, true, false, userHash, responseBodyArrayList);

		  }
		  else
		  {
			// Any other long value is fetched the same way and shown with the smaller size
			// argument.
			bodyChunk = GetSegmentsFromLongStringIntoString (valueFromHash.Substring(8), false, userHash, responseBodyArrayList);
  AppendHtmlTextArea(arrayOfParameterName[j], 2, 50, ConvertHtmlHexCodesToChars(bodyChunk, false), true, false, userHash, responseBodyArrayList);
		  }
	  }	
	  else if (arrayOfParameterName[j].CompareTo("BroadcastMessage") == 0) 
	  {
        // Short values of the same three parameters also get the larger size, so these fields look
        // the same whether or not their value was moved to the long-string store.
        AppendHtmlTextArea(arrayOfParameterName[j], 8, 50, ConvertHtmlHexCodesToChars(valueFromHash, false), true, false, userHash, responseBodyArrayList);
	  }
	  else if (arrayOfParameterName[j].CompareTo("Frameset") == 0) 
	  {
        AppendHtmlTextArea(arrayOfParameterName[j], 8, 50, ConvertHtmlHexCodesToChars(valueFromHash, false), true, false, userHash, responseBodyArrayList);
	  }
	  else if (arrayOfParameterName[j].CompareTo("HtmlHead") == 0) 
	  {
        AppendHtmlTextArea(arrayOfParameterName[j], 8, 50, ConvertHtmlHexCodesToChars(valueFromHash, false), true, false, userHash, responseBodyArrayList);
	  }
	  else if (arrayOfParameterName[j].CompareTo("Translation") == 0) 
	  {
		// The Translation field is a menu from Translations, given the stored value. This branch
		// is reached only when loading included the Translation entry, which depends on
		// c.bActivateTranslations.
		Translations translations = new Translations();
		translations.displayMenuOfTranslations (arrayOfParameterName[j], (string) valueFromHash, userHash, responseBodyArrayList); 
	  }
	  else if (arrayOfParameterName[j].CompareTo("Dataset") == 0) 
	  {
		// The Dataset field is a menu from Backpack, given the field name and the stored value.
		Backpack backpack = new Backpack();
		backpack.displayMenuOfDatasets (arrayOfParameterName[j], (string) valueFromHash, userHash, responseBodyArrayList); 
	  }
	  else if (arrayOfParameterName[j].CompareTo("CustomMenuBar") == 0)
	  {
        // The menu bar chooser lists ItemIndex rows with Category 25 owned by this user, by a team
        // teacher of the current course, or by that course's instructor. The stored value is
        // passed along with the "No Replacement" choice. The other Custom branches differ only in
        // their Category filter.
        tdHtml = "Category = 25 and ((OwnerID = " + uid + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + crs + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + crs + "))";
        AppendHtmlDropdownMenuFedFromTable(arrayOfParameterName[j], 1, "ItemIndex", "No Replacement", "0", "ItemID", tdHtml, "Item ", "ItemID", ": ", "Title", "", "", "", "", "ItemID", (string) valueFromHash, 60, userHash, responseBodyArrayList);
      }
	  else if (arrayOfParameterName[j].CompareTo("CustomLeftSidebar") == 0)
	  {
        // The left and right sidebar filters take their Category from c.ITEM_LEFT_SIDEBAR and
        // c.ITEM_RIGHT_SIDEBAR rather than from literal numbers.
        tdHtml = "Category = " + c.ITEM_LEFT_SIDEBAR.ToString() + " and ((OwnerID = " + uid + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + crs + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + crs + "))";
        AppendHtmlDropdownMenuFedFromTable(arrayOfParameterName[j], 1, "ItemIndex", "No Replacement", "0", "ItemID", tdHtml, "Item ", "ItemID", ": ", "Title", "", "", "", "", "ItemID", (string) valueFromHash, 60, userHash, responseBodyArrayList);
      }
	  else if (arrayOfParameterName[j].CompareTo("CustomRightSidebar") == 0)
	  {
        tdHtml = "Category = " + c.ITEM_RIGHT_SIDEBAR.ToString() + " and ((OwnerID = " + uid + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + crs + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + crs + "))";
        AppendHtmlDropdownMenuFedFromTable(arrayOfParameterName[j], 1, "ItemIndex", "No Replacement", "0", "ItemID", tdHtml, "Item ", "ItemID", ": ", "Title", "", "", "", "", "ItemID", (string) valueFromHash, 60, userHash, responseBodyArrayList);
      }
	  else if (arrayOfParameterName[j].CompareTo("CustomBanner") == 0)
	  {
        // Same owner filter as above, with Category 26.
        tdHtml = "Category = 26 and ((OwnerID = " + uid + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + crs + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + crs + "))";
        AppendHtmlDropdownMenuFedFromTable(arrayOfParameterName[j], 1, "ItemIndex", "No Replacement", "0", "ItemID", tdHtml, "Item ", "ItemID", ": ", "Title", "", "", "", "", "ItemID", (string) valueFromHash, 60, userHash, responseBodyArrayList);
      }
	  else if (arrayOfParameterName[j].CompareTo("CustomControlPanel") == 0)
	  {
        // Same owner filter as above, with Category 24.
        tdHtml = "Category = 24 and ((OwnerID = " + uid + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + crs + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + crs + "))";
        AppendHtmlDropdownMenuFedFromTable(arrayOfParameterName[j], 1, "ItemIndex", "No Replacement", "0", "ItemID", tdHtml, "Item ", "ItemID", ": ", "Title", "", "", "", "", "ItemID", (string) valueFromHash, 60, userHash, responseBodyArrayList);
      }
	  else if (arrayOfParameterName[j].CompareTo("CustomTrailer") == 0)
	  {
        // Same owner filter as above, with Category 27.
        tdHtml = "Category = 27 and ((OwnerID = " + uid + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + crs + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + crs + "))";
        AppendHtmlDropdownMenuFedFromTable(arrayOfParameterName[j], 1, "ItemIndex", "No Replacement", "0", "ItemID", tdHtml, "Item ", "ItemID", ": ", "Title", "", "", "", "", "ItemID", (string) valueFromHash, 60, userHash, responseBodyArrayList);
      }
	  else
	  {
        // Every parameter not singled out above gets a text area holding its decoded stored value,
        // or empty text or none as mapped earlier.
        AppendHtmlTextArea(arrayOfParameterName[j], 2, 50, ConvertHtmlHexCodesToChars(valueFromHash, false), true, false, userHash, responseBodyArrayList);
	  }
      // For a non-default style, a parameter that is blank or none also shows the text userHash
      // holds under the same name. Example: if StyleSheet1 is unset here and
      // userHash["StyleSheet1"] is "main.css", the cell adds "By default: main.css". A missing or
      // whitespace-only userHash value adds nothing.
      if (bEditDefaultStyle == false)
      {
	    if ((valueFromHash.CompareTo("") == 0)  ||  (valueFromHash.CompareTo("none") == 0))
		{
          bodyChunk = (string) userHash[arrayOfParameterName[j]];
          if ((bodyChunk != null)  &&  (bodyChunk.Trim().CompareTo("") != 0))
		  {
			AppendHtmlTransparentSpacer(1, userHash, responseBodyArrayList);
            bodyChunk = "By default: " + ConvertHtmlHexCodesToChars(bodyChunk, false);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, bodyChunk, false, responseBodyArrayList);
          }
        }
	  }
      // The cell and row are closed for every parameter branch, so each branch above must write
      // only inside the cell.
      ConcludeHtmlTableCell(responseBodyArrayList);      // td
      ConcludeHtmlTableRow(responseBodyArrayList);      // end table row
    }
  }    // end for loop

  // Closes the table opened by the last heading. The loop never closes the final section itself.
  ConcludeHtmlTable(responseBodyArrayList, true);
  AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
  AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
  ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
  // StyleID goes into the form last. In default mode it is the default style's id, and editStyle
  // compares it with the default id to redisplay in default mode.
  str  = "" + sty;
  AppendHtmlField(null, 3, "StyleID", str, 0, 0, true, responseBodyArrayList);

  ConcludeHtmlForm(true, responseBodyArrayList);
  AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
  AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
  styleHash.Clear();                // housekeeping
}
    

	//
	//  Actually change the style in the style table by adding records with changed parameter values
	//
     public void editStyle (Hashtable userHash, ArrayList responseBodyArrayList)
{
  // Applies a submitted edit form. It parses the fields, validates grade percents, checks access,
  // rewrites only the parameters whose values changed, then rebuilds the whole page with refreshed
  // settings and the edit form.
  string pa = "";           // here pa means parameter
  string va = "";           // here va means parameter value
  // Course must be a boxed int in userHash. It is used only by the team-teaching access checks.
  int crs = (int) userHash["Course"];
  string str  = "";
  string myString = "";
  // first build array of parameters, have to parse HTTP request to do so
  int nsc = c.NumberOfStyleCells;
  string[] arrayOfParameterName = new string[nsc];     // string has big bucket to hold all style parameters currently recognized
  string[] arrayOfParameterTitle = new string[nsc];
  // Uses the same ordered list as the form, so the names looked up in the request are exactly the
  // field names the form wrote.
  int numberOfParameters = loadParameterNameAndTitleArrays(arrayOfParameterName, arrayOfParameterTitle, userHash, responseBodyArrayList);   // returns number of parameters in arrays
  ArrayList myParameterList = new ArrayList();            // filled with the parameter names, the second list gets the values parsed from the request
  ArrayList myParameterValueList = new ArrayList();
  for (int j = 0; j < numberOfParameters; j++)
  {
	// Headings are skipped, so myParameterList holds only real parameters. After parsing, index j
	// in it pairs with index j in myParameterValueList.
	if (arrayOfParameterTitle[j] != "") 
	  myParameterList.Add (arrayOfParameterName[j]);
  }
  HttpRequest request = (HttpRequest) userHash["HttpRequest"];
  // The value list is read by the same index as the name list in every loop below. A false return
  // ends the request with a message before anything is validated or written.
  bool bParseOK = ParseRequestIntoValuesForNames (myParameterValueList, myParameterList, request);
  if (bParseOK == false)
  {
	  AppendHtmlTotalFeedbackMessage("Change a Style", "The style editing form was incorrectly formatted.", "The style cannot be changed.", "", "", userHash, responseBodyArrayList);
	  return;
  }

  // First guess at default mode: StyleID is absent, empty, or equal to the default id. The guess
  // matters only if a grade percent is rejected below, and it is worked out again once StyleID is
  // validated.
  bool bEditDefaultStyle = (request["StyleID"] == null)  ||  (request["StyleID"].CompareTo("") == 0)  ||  (request["StyleID"].CompareTo(GetSerfDefaultStyleID(userHash).ToString()) == 0);
  
  // check each grade percent parameter for validity
  for (int j = 0; j < myParameterList.Count; j++)
  {
    // The value and name are taken by the same index, relying on the pairing set up by the parse.
    va = (string) myParameterValueList[j];      // va = value
    pa = (string) myParameterList[j];      // pa = parameter
    // Only non-blank values of parameters whose names end in GradePercent are checked, and an
    // empty or single-space value passes as unset. Example: "97" for A+GradePercent passes, "105"
    // fails the range test, and "9x" fails conversion.
    if ((va != null)  &&  (va.CompareTo("") != 0)  &&  (va.CompareTo(" ") != 0)  &&  pa.EndsWith("GradePercent"))
	{ 
	  int i = -1;
	  // Convert.ToInt32 throws FormatException on non-numeric text and OverflowException outside
	  // the Int32 range. The catch treats both like an out-of-range number.
	  try { i = Convert.ToInt32(va); }
	  catch 
	  { 
    // No row has been written when a value is rejected. The message is followed by the edit form
    // redrawn from the stored values, so the rejected entry does not reappear in its field.
    AppendHtmlHeading("Style Not Changed", true, false, 2, userHash, responseBodyArrayList);
    BeginHtmlGenericFieldFrame (true, "", 5, userHash, responseBodyArrayList);  
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The style was not changed because of an invalid entry.", true, responseBodyArrayList);       
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The grade percent must be an integer between 0 and 100.", true, responseBodyArrayList);       
    str  = "Your entry of <b>" + va + "</b> does not meet that requirement.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, str, true, responseBodyArrayList);       
    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		displayEditStyleForm (bEditDefaultStyle, userHash, responseBodyArrayList);
    return;
	  }
	  // Both bounds are inclusive, so 0 and 100 are accepted and -1 and 101 are not.
	  if ((i < 0)  ||  (i > 100))
	  {
    AppendHtmlHeading("Style Not Changed", true, false, 2, userHash, responseBodyArrayList);
    BeginHtmlGenericFieldFrame (true, "", 5, userHash, responseBodyArrayList);  
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The style was not changed because of an invalid entry.", true, responseBodyArrayList);       
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The grade percent must be an integer between 0 and 100.", true, responseBodyArrayList);       
    str  = "Your entry of <b>" + va + "</b> does not meet that requirement.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, str, true, responseBodyArrayList);       
    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		displayEditStyleForm (bEditDefaultStyle, userHash, responseBodyArrayList);
    return;
	  }
	}
  }
  // StyleID must parse as an integer before it is spliced, as a string, into the SQL statements
  // below.
  string sty = request["StyleID"];
  int styleNumber;
  if ((sty == null)  ||  (sty.CompareTo("") == 0)  ||  !int.TryParse(sty, out styleNumber))
  {
    AppendHtmlTotalFeedbackMessage("Change a Style", "A field was left blank on the style editing form.", "The style cannot be changed.", "", "", userHash, responseBodyArrayList);
     return;
  }

  // the default style is special and must be displayed differently after it is changed
  int nssd = GetSerfDefaultStyleID (userHash);
  // Worked out again from the validated id: an id equal to the default id means default mode, and
  // any other id means normal mode. The else-if condition always holds here, because sty was
  // checked as non-empty above.
  if (sty.CompareTo(nssd.ToString()) == 0) bEditDefaultStyle = true;
  else if ((sty != null)  &&  (sty.ToString().CompareTo("") != 0)) bEditDefaultStyle = false;

  // authorization check against the known user id
  int usertype = (int) userHash["Type"];
  // ID must be a boxed int in userHash. It is compared with style and item owners.
  int uid = (int) userHash["ID"];
  // first check owner of style, whether this is one's own style or not
  bool bAccessDenied = true;
  string sqlString;
  // Same rule as in displayEditStyleForm, except the owner query runs only for user types 3 and
  // above, since lower types already pass.
  if (usertype < 3) bAccessDenied = false;          // system department and administrator can edit anything
  else
  {
    // A row comes back only if this user owns the style, and a null scalar is read as not the
    // owner.
    sqlString  = "select * from StyleIndex where StyleID = " + sty + " and OwnerID = " + uid;
    object er = SubmitSqlExecuteScalar(sqlString, userHash);
    if (er != null) bAccessDenied = false;         // if a record matched, user must be owner
  }
  // A team teacher of the current course may edit a style whose owner also team-teaches that
  // course or is the course's instructor. A style with no index row gives owner 0.
  if (IsUserTeamTeacherInCourse (crs, uid, userHash, responseBodyArrayList))
  {
    int soi = 0;                    // this will be id of owner of style
    sqlString = "select OwnerID from StyleIndex where StyleID = " + sty;
    object soio = SubmitSqlExecuteScalar (sqlString, userHash);
    if (soio != null) soi = (int) soio;
    if (IsUserTeamTeacherInCourse(crs, soi, userHash, responseBodyArrayList)) bAccessDenied = false;
    // the course's instructor may also edit a style owned by the course's instructor
    int oi = GetInstructorIDofCourse (crs, userHash, responseBodyArrayList);
    if (oi == soi) bAccessDenied = false;
  }
  // No parameter row has been changed before this point, so a denied request leaves the style
  // exactly as it was.
  if (bAccessDenied) 
  {
    AppendHtmlTotalFeedbackMessage("Style Access Denied", "You may not edit this style", "because you do not own it.", "If you think you should own it,", "consult with your Serf system staff.", userHash, responseBodyArrayList);
    return;
  }

  // replace the records of every parameter whose value changed, inserting only those that are non-blank
  myString = "";
  int rowsAffected = 0;
  int rowsAffectedString = 0;
  string curparm;
  for (int j = 0; j < myParameterList.Count; j++)      // for each parameter
  {
    // For each parameter, the submitted value is compared with the stored one, and the
    // delete-then-insert runs only when they differ.
    myString = (string) myParameterValueList[j];
    pa = (string) myParameterList[j];      // used by many sql statements
    bool bDifferent = true;
    curparm = "";
    // Reads the stored value for this one parameter. A null result means no row exists, and the
    // value counts as changed.
    sqlString = "select Value from Styles where StyleID = " + sty + " and Parameter = '" + pa + "'";
    object curparmO = SubmitSqlExecuteScalar (sqlString, userHash);
    if (curparmO != null) 
    {
      curparm = (string) curparmO;
      if (curparm != null) curparm = curparm.Trim();
      else curparm = "";
      // The stored value is trimmed and decoded before comparison, because values are stored
      // encoded. Example: stored and submitted "none" compare equal and nothing is written. A long
      // value is stored as its "~~file~~" placeholder, so its full text never equals it and it is
      // rewritten on each submission.
      if (myString.CompareTo (ConvertHtmlHexCodesToChars(curparm, false)) == 0) bDifferent = false;
    }
    if (bDifferent)            // only delete and rewrite if parm value is new
    {
      // The Styles row and any StyleStrings rows for this style and parameter are deleted first,
      // so the insert below cannot leave two rows for one parameter.
      sqlString = "delete from Styles where StyleID = " + sty + " and Parameter = '" + pa + "'";
      rowsAffected = SubmitSQLExecuteNonQuery(sqlString, userHash);
      sqlString = "delete from StyleStrings where StyleID = " + sty + " and Parameter = '" + pa + "'";
      rowsAffectedString = SubmitSQLExecuteNonQuery(sqlString, userHash);
      // A null value is treated as empty text for the rest of this parameter.
      if (myString == null) myString = "";
      // An empty submission stops here, after the deletes, and leaves no row for the parameter.
      // Entering none instead stores the literal word none, which the form shows as none again.
      if (myString.CompareTo("") != 0) 
      {
	    // Encoding happens before the length test, so any characters the encoding expands count
	    // toward the limit below.
	    myString = ConvertCriticalCharsToHtmlHexCodes(myString);       // always do this to protect SQL Server
		  // A value longer than 252 characters after encoding, such as 300, goes to the
		  // long-string store. A value of exactly 252 stays inline in the Styles row.
		  if (myString.Length > 252)           // if it wouldn't fit, store it in the long strings table and keep a place holder in the style
		  {
			// Any earlier long string for this style and parameter is removed first. The same
			// coordinate arguments are passed to the delete and the put, so both address the same
			// entry.
			DeleteLongStringFromLongStringsTable (c.STYLESTRINGS, Convert.ToInt32(sty), 0, 0, -2, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", pa, userHash, responseBodyArrayList);
			// A failed write returns at once. This parameter's old rows are already gone, and
			// parameters later in the list are not processed.
			if (PutStringIntoLongStringsTable (myString, c.STYLESTRINGS, Convert.ToInt32(sty), 0, 0, -2, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", pa, userHash, responseBodyArrayList) == false)
			{
				AppendHtmlTotalFeedbackMessage ("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
				return;
			}

			// place holder embeds the coordinates of the long string so it can be found again
			myString = "~~file~~Style" + sty + "Parm" + pa + ".txt";
		  }
    	  // Inserts the style id, the encoded parameter name, and either the encoded value or the
    	  // placeholder, in the Styles table's column order.
    	  sqlString = "insert into Styles values (" + sty + ", '" + ConvertCriticalCharsToHtmlHexCodes(pa) + "', '" + myString + "')";
		  rowsAffected = SubmitSQLExecuteNonQuery(sqlString, userHash);
          // A failed insert only appends a message, and the loop moves on to the next parameter.
          if (rowsAffected == 0)
          {
             AppendHtmlHeading("Style Parameter Not Modified", true, false, 2, userHash, responseBodyArrayList);
		     BeginHtmlGenericFieldFrame (true, "", 5, userHash, responseBodyArrayList);  
             myString = "The style parameter " + pa + " was not modified due to an SQL problem.";
		     AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, myString, true, responseBodyArrayList);       
             myString = "Please report this to your Serf system staff.<p>";
		     AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, myString, true, responseBodyArrayList);       
		     ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
          }
	  }
    }
  }
  // reload all settings into userHash, not just changes
  int currentStyle = (int) userHash["Style"];
	// The current style id is taken from userHash["Style"], which may differ from the style just
	// edited.
	States states = new States();
	// Reloads every parameter of the current style straight into userHash, so the menu bar, colors
	// and "By default" hints on the rebuilt page use the stored values after this edit.
	FillHashWithStyleParameters(currentStyle, userHash, userHash);
  // Everything appended so far is discarded, including any failure messages from the loop above.
  // The page is then rebuilt from the start.
  responseBodyArrayList.Clear();

  // BeginHtmlFile opens the new page before the menu bar and banner, and these are drawn with the
  // settings reloaded just above.
  BeginHtmlFile(responseBodyArrayList, false, userHash);
  AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
     AppendHtmlBanner(userHash, 1, responseBodyArrayList);
  AppendHtmlHeading("Style Changed", true, false, 2, userHash, responseBodyArrayList);
  BeginHtmlGenericFieldFrame (true, "", 5, userHash, responseBodyArrayList);  
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The style changed as you requested.", true, responseBodyArrayList);       
  ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
  // Ends by redrawing the edit form in the mode worked out after StyleID was validated.
  displayEditStyleForm (bEditDefaultStyle, userHash, responseBodyArrayList);
}
    

	//
	//  Load in all the parameter names and corresponding parameter titles for the "parameter" array, the one that lists all parameters for Styles.
	//	A parameter with an empty title is a section heading.
	//
     public int loadParameterNameAndTitleArrays (string[] sParmStrings, string[] sNameStrings, Hashtable userHash, ArrayList responseBodyArrayList)
{
  // Fills the two arrays in step. sParmStrings gets each parameter name, used as field name and
  // request key, and sNameStrings gets its screen title. Callers pass the name array first and the
  // title array second. An empty title marks a section heading whose name is the heading text.
  // Returns the number of entries written, headings included, and both arrays must have at least
  // that many slots.
  int i = 0;
  i = 0;
  // Order matters: displayEditStyleForm shows sections and fields in this order and editStyle
  // walks it to read the request. Adding an entry shifts every later index, but names stay matched
  // because both sides use this list.
  sParmStrings[i] = "Style Sheet";
  sNameStrings[i++] = "";
  sParmStrings[i] = "StyleSheet1";
  sNameStrings[i++] = "Style Sheet 1";
  sParmStrings[i] = "StyleSheet2";
  sNameStrings[i++] = "Style Sheet 2";
  sParmStrings[i] = "StyleSheet3";
  sNameStrings[i++] = "Style Sheet 3";

  // Each section begins with a heading entry. Its name, here "Left Sidebar", is also the anchor
  // target and link text in the edit form's index.
  sParmStrings[i] = "Left Sidebar";
  sNameStrings[i++] = "";
  sParmStrings[i] = "DisplayLeftSidebar";
  sNameStrings[i++] = "Display Left Sidebar";
  sParmStrings[i] = "LeftSidebarWidth";
  sNameStrings[i++] = "Left Sidebar Width";
  sParmStrings[i] = "LeftSidebarBorder";
  sNameStrings[i++] = "Border Thickness";
  sParmStrings[i] = "LeftSidebarBG";
  sNameStrings[i++] = "Background Color";
  sParmStrings[i] = "LeftSidebarCellSpacing";
  sNameStrings[i++] = "Cell Spacing";
  sParmStrings[i] = "LeftSidebarCellPadding";
  sNameStrings[i++] = "Cell Padding";
  sParmStrings[i] = "LeftSidebarTextColor";
  sNameStrings[i++] = "Text Color";

  // The Right Sidebar section has the same seven parameters as the Left Sidebar, with Right in
  // each name.
  sParmStrings[i] = "Right Sidebar";
  sNameStrings[i++] = "";
  sParmStrings[i] = "DisplayRightSidebar";
  sNameStrings[i++] = "Display Right Sidebar";
  sParmStrings[i] = "RightSidebarWidth";
  sNameStrings[i++] = "Right Sidebar Width";
  sParmStrings[i] = "RightSidebarBorder";
  sNameStrings[i++] = "Border Thickness";
  sParmStrings[i] = "RightSidebarBG";
  sNameStrings[i++] = "Background Color";
  sParmStrings[i] = "RightSidebarCellSpacing";
  sNameStrings[i++] = "Cell Spacing";
  sParmStrings[i] = "RightSidebarCellPadding";
  sNameStrings[i++] = "Cell Padding";
  sParmStrings[i] = "RightSidebarTextColor";
  sNameStrings[i++] = "Text Color";

  // Ten groups of five entries each: bitmap, width, height, alternate text and link, numbered 1 to
  // 10 in their names.
  sParmStrings[i] = "Menu Bar";
  sNameStrings[i++] = "";
  sParmStrings[i] = "MenuBitmap1";
  sNameStrings[i++] = "Menu Bitmap 1";
  sParmStrings[i] = "MenuBitmap1Width";
  sNameStrings[i++] = "Menu Bitmap 1 Width";
  sParmStrings[i] = "MenuBitmap1Height";
  sNameStrings[i++] = "Menu Bitmap 1 Height";
  sParmStrings[i] = "MenuBitmap1AltText";
  sNameStrings[i++] = "Menu Bitmap 1 Alternate Text";
  sParmStrings[i] = "MenuLink1";
  sNameStrings[i++] = "Menu Link 1";
  sParmStrings[i] = "MenuBitmap2";
  sNameStrings[i++] = "Menu Bitmap 2";
  sParmStrings[i] = "MenuBitmap2Width";
  sNameStrings[i++] = "Menu Bitmap 2 Width";
  sParmStrings[i] = "MenuBitmap2Height";
  sNameStrings[i++] = "Menu Bitmap 2 Height";
  sParmStrings[i] = "MenuBitmap2AltText";
  sNameStrings[i++] = "Menu Bitmap 2 Alternate Text";
  sParmStrings[i] = "MenuLink2";
  sNameStrings[i++] = "Menu Link 2";
  sParmStrings[i] = "MenuBitmap3";
  sNameStrings[i++] = "Menu Bitmap 3";
  sParmStrings[i] = "MenuBitmap3Width";
  sNameStrings[i++] = "Menu Bitmap 3 Width";
  sParmStrings[i] = "MenuBitmap3Height";
  sNameStrings[i++] = "Menu Bitmap 3 Height";
  sParmStrings[i] = "MenuBitmap3AltText";
  sNameStrings[i++] = "Menu Bitmap 3 Alternate Text";
  sParmStrings[i] = "MenuLink3";
  sNameStrings[i++] = "Menu Link 3";
  sParmStrings[i] = "MenuBitmap4";
  sNameStrings[i++] = "Menu Bitmap 4";
  sParmStrings[i] = "MenuBitmap4Width";
  sNameStrings[i++] = "Menu Bitmap 4 Width";
  sParmStrings[i] = "MenuBitmap4Height";
  sNameStrings[i++] = "Menu Bitmap 4 Height";
  sParmStrings[i] = "MenuBitmap4AltText";
  sNameStrings[i++] = "Menu Bitmap 4 Alternate Text";
  sParmStrings[i] = "MenuLink4";
  sNameStrings[i++] = "Menu Link 4";
  sParmStrings[i] = "MenuBitmap5";
  sNameStrings[i++] = "Menu Bitmap 5";
  sParmStrings[i] = "MenuBitmap5Width";
  sNameStrings[i++] = "Menu Bitmap 5 Width";
  sParmStrings[i] = "MenuBitmap5Height";
  sNameStrings[i++] = "Menu Bitmap 5 Height";
  sParmStrings[i] = "MenuBitmap5AltText";
  sNameStrings[i++] = "Menu Bitmap 5 Alternate Text";
  sParmStrings[i] = "MenuLink5";
  sNameStrings[i++] = "Menu Link 5";
  sParmStrings[i] = "MenuBitmap6";
  sNameStrings[i++] = "Menu Bitmap 6";
  sParmStrings[i] = "MenuBitmap6Width";
  sNameStrings[i++] = "Menu Bitmap 6 Width";
  sParmStrings[i] = "MenuBitmap6Height";
  sNameStrings[i++] = "Menu Bitmap 6 Height";
  sParmStrings[i] = "MenuBitmap6AltText";
  sNameStrings[i++] = "Menu Bitmap 6 Alternate Text";
  sParmStrings[i] = "MenuLink6";
  sNameStrings[i++] = "Menu Link 6";
  sParmStrings[i] = "MenuBitmap7";
  sNameStrings[i++] = "Menu Bitmap 7";
  sParmStrings[i] = "MenuBitmap7Width";
  sNameStrings[i++] = "Menu Bitmap 7 Width";
  sParmStrings[i] = "MenuBitmap7Height";
  sNameStrings[i++] = "Menu Bitmap 7 Height";
  sParmStrings[i] = "MenuBitmap7AltText";
  sNameStrings[i++] = "Menu Bitmap 7 Alternate Text";
  sParmStrings[i] = "MenuLink7";
  sNameStrings[i++] = "Menu Link 7";
  sParmStrings[i] = "MenuBitmap8";
  sNameStrings[i++] = "Menu Bitmap 8";
  sParmStrings[i] = "MenuBitmap8Width";
  sNameStrings[i++] = "Menu Bitmap 8 Width";
  sParmStrings[i] = "MenuBitmap8Height";
  sNameStrings[i++] = "Menu Bitmap 8 Height";
  sParmStrings[i] = "MenuBitmap8AltText";
  sNameStrings[i++] = "Menu Bitmap 8 Alternate Text";
  sParmStrings[i] = "MenuLink8";
  sNameStrings[i++] = "Menu Link 8";
  sParmStrings[i] = "MenuBitmap9";
  sNameStrings[i++] = "Menu Bitmap 9";
  sParmStrings[i] = "MenuBitmap9Width";
  sNameStrings[i++] = "Menu Bitmap 9 Width";
  sParmStrings[i] = "MenuBitmap9Height";
  sNameStrings[i++] = "Menu Bitmap 9 Height";
  sParmStrings[i] = "MenuBitmap9AltText";
  sNameStrings[i++] = "Menu Bitmap 9 Alternate Text";
  sParmStrings[i] = "MenuLink9";
  sNameStrings[i++] = "Menu Link 9";
  sParmStrings[i] = "MenuBitmap10";
  sNameStrings[i++] = "Menu Bitmap 10";
  sParmStrings[i] = "MenuBitmap10Width";
  sNameStrings[i++] = "Menu Bitmap 10 Width";
  sParmStrings[i] = "MenuBitmap10Height";
  sNameStrings[i++] = "Menu Bitmap 10 Height";
  sParmStrings[i] = "MenuBitmap10AltText";
  sNameStrings[i++] = "Menu Bitmap 10 Alternate Text";
  sParmStrings[i] = "MenuLink10";
  sNameStrings[i++] = "Menu Link 10";

  // Screen colors and heading font. FillColor1 here is also the value the style pages read from
  // userHash for their table color.
  sParmStrings[i] = "Screen";
  sNameStrings[i++] = "";
  sParmStrings[i] = "ScreenBG";
  sNameStrings[i++] = "Screen Background";
  sParmStrings[i] = "HeadingColor";
  sNameStrings[i++] = "Heading Color";
  sParmStrings[i] = "HeadingBG";
  sNameStrings[i++] = "Heading Background";
  sParmStrings[i] = "ReversedHeadingColor";
  sNameStrings[i++] = "Reversed Heading Color";
  sParmStrings[i] = "ReversedHeadingBG";
  sNameStrings[i++] = "Reversed Heading Background";
  sParmStrings[i] = "HeadingFont";
  sNameStrings[i++] = "Heading Font";
  sParmStrings[i] = "ScreenTextColor";
  sNameStrings[i++] = "Text Color";
  sParmStrings[i] = "LinksColor";
  sNameStrings[i++] = "Links Color";
  sParmStrings[i] = "VisitedColor";
  sNameStrings[i++] = "Visited Color";
  sParmStrings[i] = "ActiveColor";
  sNameStrings[i++] = "Active Color";
  sParmStrings[i] = "FillColor1";
  sNameStrings[i++] = "Primary Fill Color";
  sParmStrings[i] = "FillColor2";
  sNameStrings[i++] = "Secondary Fill Color";

  // Five groups with the same five-entry shape as the menu bar groups, named Logon.
  sParmStrings[i] = "Logon Banner";
  sNameStrings[i++] = "";
  sParmStrings[i] = "LogonBitmap1";
  sNameStrings[i++] = "Logon Bitmap 1";
  sParmStrings[i] = "LogonBitmap1Width";
  sNameStrings[i++] = "Logon Bitmap 1 Width";
  sParmStrings[i] = "LogonBitmap1Height";
  sNameStrings[i++] = "Logon Bitmap 1 Height";
  sParmStrings[i] = "LogonBitmap1AltText";
  sNameStrings[i++] = "Logon Bitmap 1 Alternate Text";
  sParmStrings[i] = "LogonLink1";
  sNameStrings[i++] = "Logon Link 1";
  sParmStrings[i] = "LogonBitmap2";
  sNameStrings[i++] = "Logon Bitmap 2";
  sParmStrings[i] = "LogonBitmap2Width";
  sNameStrings[i++] = "Logon Bitmap 2 Width";
  sParmStrings[i] = "LogonBitmap2Height";
  sNameStrings[i++] = "Logon Bitmap 2 Height";
  sParmStrings[i] = "LogonBitmap2AltText";
  sNameStrings[i++] = "Logon Bitmap 2 Alternate Text";
  sParmStrings[i] = "LogonLink2";
  sNameStrings[i++] = "Logon Link 2";
  sParmStrings[i] = "LogonBitmap3";
  sNameStrings[i++] = "Logon Bitmap 3";
  sParmStrings[i] = "LogonBitmap3Width";
  sNameStrings[i++] = "Logon Bitmap 3 Width";
  sParmStrings[i] = "LogonBitmap3Height";
  sNameStrings[i++] = "Logon Bitmap 3 Height";
  sParmStrings[i] = "LogonBitmap3AltText";
  sNameStrings[i++] = "Logon Bitmap 3 Alternate Text";
  sParmStrings[i] = "LogonLink3";
  sNameStrings[i++] = "Logon Link 3";
  sParmStrings[i] = "LogonBitmap4";
  sNameStrings[i++] = "Logon Bitmap 4";
  sParmStrings[i] = "LogonBitmap4Width";
  sNameStrings[i++] = "Logon Bitmap 4 Width";
  sParmStrings[i] = "LogonBitmap4Height";
  sNameStrings[i++] = "Logon Bitmap 4 Height";
  sParmStrings[i] = "LogonBitmap4AltText";
  sNameStrings[i++] = "Logon Bitmap 4 Alternate Text";
  sParmStrings[i] = "LogonLink4";
  sNameStrings[i++] = "Logon Link 4";
  sParmStrings[i] = "LogonBitmap5";
  sNameStrings[i++] = "Logon Bitmap 5";
  sParmStrings[i] = "LogonBitmap5Width";
  sNameStrings[i++] = "Logon Bitmap 5 Width";
  sParmStrings[i] = "LogonBitmap5Height";
  sNameStrings[i++] = "Logon Bitmap 5 Height";
  sParmStrings[i] = "LogonBitmap5AltText";
  sNameStrings[i++] = "Logon Bitmap 5 Alternate Text";
  sParmStrings[i] = "LogonLink5";
  sNameStrings[i++] = "Logon Link 5";

  // Five groups with the same five-entry shape again, named Course.
  sParmStrings[i] = "Course Banner";
  sNameStrings[i++] = "";
  sParmStrings[i] = "CourseBitmap1";
  sNameStrings[i++] = "Course Bitmap 1";
  sParmStrings[i] = "CourseBitmap1Width";
  sNameStrings[i++] = "Course Bitmap 1 Width";
  sParmStrings[i] = "CourseBitmap1Height";
  sNameStrings[i++] = "Course Bitmap 1 Height";
  sParmStrings[i] = "CourseBitmap1AltText";
  sNameStrings[i++] = "Course Bitmap 1 Alternate Text";
  sParmStrings[i] = "CourseLink1";
  sNameStrings[i++] = "Course Link 1";
  sParmStrings[i] = "CourseBitmap2";
  sNameStrings[i++] = "Course Bitmap 2";
  sParmStrings[i] = "CourseBitmap2Width";
  sNameStrings[i++] = "Course Bitmap 2 Width";
  sParmStrings[i] = "CourseBitmap2Height";
  sNameStrings[i++] = "Course Bitmap 2 Height";
  sParmStrings[i] = "CourseBitmap2AltText";
  sNameStrings[i++] = "Course Bitmap 2 Alternate Text";
  sParmStrings[i] = "CourseLink2";
  sNameStrings[i++] = "Course Link 2";
  sParmStrings[i] = "CourseBitmap3";
  sNameStrings[i++] = "Course Bitmap 3";
  sParmStrings[i] = "CourseBitmap3Width";
  sNameStrings[i++] = "Course Bitmap 3 Width";
  sParmStrings[i] = "CourseBitmap3Height";
  sNameStrings[i++] = "Course Bitmap 3 Height";
  sParmStrings[i] = "CourseBitmap3AltText";
  sNameStrings[i++] = "Course Bitmap 3 Alternate Text";
  sParmStrings[i] = "CourseLink3";
  sNameStrings[i++] = "Course Link 3";
  sParmStrings[i] = "CourseBitmap4";
  sNameStrings[i++] = "Course Bitmap 4";
  sParmStrings[i] = "CourseBitmap4Width";
  sNameStrings[i++] = "Course Bitmap 4 Width";
  sParmStrings[i] = "CourseBitmap4Height";
  sNameStrings[i++] = "Course Bitmap 4 Height";
  sParmStrings[i] = "CourseBitmap4AltText";
  sNameStrings[i++] = "Course Bitmap 4 Alternate Text";
  sParmStrings[i] = "CourseLink4";
  sNameStrings[i++] = "Course Link 4";
  sParmStrings[i] = "CourseBitmap5";
  sNameStrings[i++] = "Course Bitmap 5";
  sParmStrings[i] = "CourseBitmap5Width";
  sNameStrings[i++] = "Course Bitmap 5 Width";
  sParmStrings[i] = "CourseBitmap5Height";
  sNameStrings[i++] = "Course Bitmap 5 Height";
  sParmStrings[i] = "CourseBitmap5AltText";
  sNameStrings[i++] = "Course Bitmap 5 Alternate Text";
  sParmStrings[i] = "CourseLink5";
  sNameStrings[i++] = "Course Link 5";

  // Columns has three table settings, then two nested headings, "Column 1" and "Column 2". Each
  // opens its own table in the form with a background and text color. ColCellPadding is the value
  // the style pages read for their cell padding.
  sParmStrings[i] = "Columns";
  sNameStrings[i++] = "";
  sParmStrings[i] = "ColBorder";
  sNameStrings[i++] = "Border Thickness";
  sParmStrings[i] = "ColCellSpacing";
  sNameStrings[i++] = "Cell Spacing";
  sParmStrings[i] = "ColCellPadding";
  sNameStrings[i++] = "Cell Padding";
  // A nested heading is handled like any other heading: it closes the Columns table and opens a
  // new one with its own anchor and index link.
  sParmStrings[i] = "Column 1";
  sNameStrings[i++] = "";
  sParmStrings[i] = "Col1BG";
  sNameStrings[i++] = "Background Color";
  sParmStrings[i] = "Col1TextColor";
  sNameStrings[i++] = "Text Color";
  sParmStrings[i] = "Column 2";
  sNameStrings[i++] = "";
  sParmStrings[i] = "Col2BG";
  sNameStrings[i++] = "Background Color";
  sParmStrings[i] = "Col2TextColor";
  sNameStrings[i++] = "Text Color";

  // Status Tables holds table settings, followed by a nested "Items" heading with a single
  // background color.
  sParmStrings[i] = "Status Tables";
  sNameStrings[i++] = "";
  sParmStrings[i] = "StatusBorder";
  sNameStrings[i++] = "Border Thickness";
  sParmStrings[i] = "StatusCellSpacing";
  sNameStrings[i++] = "Cell Spacing";
  sParmStrings[i] = "StatusCellPadding";
  sNameStrings[i++] = "Cell Padding";
  sParmStrings[i] = "Items";
  sNameStrings[i++] = "";
  sParmStrings[i] = "ItemBG";
  sNameStrings[i++] = "Background Color";

  // BroadcastMessage is one of the three parameters given the larger text area in the edit form.
  sParmStrings[i] = "Broadcast";
  sNameStrings[i++] = "";
  sParmStrings[i] = "BroadcastTitle";
  sNameStrings[i++] = "Title";
  sParmStrings[i] = "BroadcastMessage";
  sNameStrings[i++] = "Broadcast Message";

  // HtmlHead also gets the larger text area in the edit form.
  sParmStrings[i] = "HTML Head";
  sNameStrings[i++] = "";
  sParmStrings[i] = "HtmlHead";
  sNameStrings[i++] = "Include in HTML Head";

  // The heading and its only parameter are both named "Frameset". editStyle skips headings, so the
  // request key is read once, for the parameter.
  sParmStrings[i] = "Frameset";
  sNameStrings[i++] = "";
  sParmStrings[i] = "Frameset";
  sNameStrings[i++] = "Frameset";

  sParmStrings[i] = "Control Panel";
  sNameStrings[i++] = "";
  sParmStrings[i] = "OptBorder";
  sNameStrings[i++] = "Border Thickness";
  sParmStrings[i] = "OptBG";
  sNameStrings[i++] = "Background Color";
  sParmStrings[i] = "OptCellSpacing";
  sNameStrings[i++] = "Cell Spacing";
  sParmStrings[i] = "OptCellPadding";
  sNameStrings[i++] = "Cell Padding";
  sParmStrings[i] = "OptTextColor";
  sNameStrings[i++] = "Text Color";

  // Logon prompts, suppression switches and resume switches for the logon screen. Their titles are
  // questions, so the expected values are left to the text typed in.
  sParmStrings[i] = "Logon";
  sNameStrings[i++] = "";
  sParmStrings[i] = "AboveLogonPrompt";
  sNameStrings[i++] = "Logon text above prompt";
  sParmStrings[i] = "BelowLogonPrompt";
  sNameStrings[i++] = "Logon text below prompt";
  sParmStrings[i] = "LogonNamePrompt";
  sNameStrings[i++] = "Logon prompt for Name";
  sParmStrings[i] = "LogonPasswordPrompt";
  sNameStrings[i++] = "Logon prompt for Password";
  sParmStrings[i] = "LogonButtonWord";
  sNameStrings[i++] = "Logon button text";
  sParmStrings[i] = "NoMenuBarLogon";
  sNameStrings[i++] = "Suppress Menu Bar on Logon Screen?";
  sParmStrings[i] = "NoBannerLogon";
  sNameStrings[i++] = "Suppress Banner on Logon Screen?";
  sParmStrings[i] = "NoTrailerLogon";
  sNameStrings[i++] = "Suppress Trailer on Logon Screen?";
  sParmStrings[i] = "LogonBorder";
  sNameStrings[i++] = "Prompt Border Thickness";
  sParmStrings[i] = "LogonCellSpacing";
  sNameStrings[i++] = "Prompt Cell Spacing";
  sParmStrings[i] = "LogonCellPadding";
  sNameStrings[i++] = "Prompt Cell Padding";
  sParmStrings[i] = "LogonBG";
  sNameStrings[i++] = "Prompt Background Color";
  sParmStrings[i] = "LogonResume";
  sNameStrings[i++] = "Resume the class in which the student was last working?";
  sParmStrings[i] = "ResumeSurveyOnLogin";
  sNameStrings[i++] = "Resume a survey if one is in progress?";
  sParmStrings[i] = "ResumeStrandOnLogin";
  sNameStrings[i++] = "Resume a strand if one is in progress?";

  // Term substitutes. The entries after it that have no heading of their own also land in this
  // section's table.
  sParmStrings[i] = "Substitution";
  sNameStrings[i++] = "";
  sParmStrings[i] = "ClassTermSub";
  sNameStrings[i++] = "Class term substitute singular";
  sParmStrings[i] = "ClassTermSubPlural";
  sNameStrings[i++] = "Class term substitute plural";
  sParmStrings[i] = "CourseTermSub";
  sNameStrings[i++] = "Course term substitute singular";
  sParmStrings[i] = "CourseTermSubPlural";
  sNameStrings[i++] = "Course term substitute plural";

  // These six Custom entries have no heading of their own, so the edit form shows them in the
  // Substitution table. Each is edited through an ItemIndex menu filtered by category and owner.
  sParmStrings[i] = "CustomBanner";
  sNameStrings[i++] = "Custom Banner";
  sParmStrings[i] = "CustomControlPanel";
  sNameStrings[i++] = "Custom Control Panel";
  sParmStrings[i] = "CustomMenuBar";
  sNameStrings[i++] = "Custom Menu Bar";
  sParmStrings[i] = "CustomLeftSidebar";
  sNameStrings[i++] = "Custom Left Sidebar";
  sParmStrings[i] = "CustomRightSidebar";
  sNameStrings[i++] = "Custom Right Sidebar";
  sParmStrings[i] = "CustomTrailer";
  sNameStrings[i++] = "Custom Trailer";

  // Each letter grade has a substitute and a percent upper bound. Names ending in GradePercent are
  // checked by editStyle to be whole numbers from 0 to 100.
  sParmStrings[i] = "A+GradeSub";
  sNameStrings[i++] = "A+ Grade substitute";
  sParmStrings[i] = "A+GradePercent";
  sNameStrings[i++] = "A+ Grade Percent Upper Bound";
  sParmStrings[i] = "AGradeSub";
  sNameStrings[i++] = "A Grade substitute";
  sParmStrings[i] = "AGradePercent";
  sNameStrings[i++] = "A Grade Percent Upper Bound";
  sParmStrings[i] = "A-GradeSub";
  sNameStrings[i++] = "A- Grade substitute";
  sParmStrings[i] = "A-GradePercent";
  sNameStrings[i++] = "A- Grade Percent Upper Bound";
  sParmStrings[i] = "B+GradeSub";
  sNameStrings[i++] = "B+ Grade substitute";
  sParmStrings[i] = "B+GradePercent";
  sNameStrings[i++] = "B+ Grade Percent Upper Bound";
  sParmStrings[i] = "BGradeSub";
  sNameStrings[i++] = "B Grade substitute";
  sParmStrings[i] = "BGradePercent";
  sNameStrings[i++] = "B Grade Percent Upper Bound";
  sParmStrings[i] = "B-GradeSub";
  sNameStrings[i++] = "B- Grade substitute";
  sParmStrings[i] = "B-GradePercent";
  sNameStrings[i++] = "B- Grade Percent Upper Bound";
  sParmStrings[i] = "C+GradeSub";
  sNameStrings[i++] = "C+ Grade substitute";
  sParmStrings[i] = "C+GradePercent";
  sNameStrings[i++] = "C+ Grade Percent Upper Bound";
  sParmStrings[i] = "CGradeSub";
  sNameStrings[i++] = "C Grade substitute";
  sParmStrings[i] = "CGradePercent";
  sNameStrings[i++] = "C Grade Percent Upper Bound";
  sParmStrings[i] = "C-GradeSub";
  sNameStrings[i++] = "C- Grade substitute";
  sParmStrings[i] = "C-GradePercent";
  sNameStrings[i++] = "C- Grade Percent Upper Bound";
  sParmStrings[i] = "D+GradeSub";
  sNameStrings[i++] = "D+ Grade substitute";
  sParmStrings[i] = "D+GradePercent";
  sNameStrings[i++] = "D+ Grade Percent Upper Bound";
  sParmStrings[i] = "DGradeSub";
  sNameStrings[i++] = "D Grade substitute";
  sParmStrings[i] = "DGradePercent";
  sNameStrings[i++] = "D Grade Percent Upper Bound";
  sParmStrings[i] = "D-GradeSub";
  sNameStrings[i++] = "D- Grade substitute";
  sParmStrings[i] = "D-GradePercent";
  sNameStrings[i++] = "D- Grade Percent Upper Bound";
  sParmStrings[i] = "FGradeSub";
  sNameStrings[i++] = "F Grade substitute";
  sParmStrings[i] = "FGradePercent";
  sNameStrings[i++] = "F Grade Percent Upper Bound";

  // Suppression switches, shown as questions in the edit form.
  sParmStrings[i] = "Suppression";
  sNameStrings[i++] = "";
  sParmStrings[i] = "NoSyllabusHeading";
  sNameStrings[i++] = "Suppress Syllabus Heading?";
  sParmStrings[i] = "NoClusterTitle";
  sNameStrings[i++] = "Suppress Individual Cluster Titles?";
  sParmStrings[i] = "NoNavigationButtons";
  sNameStrings[i++] = "Suppress Next and Back Buttons?";
  sParmStrings[i] = "NoBordersHeadersInStrands";
  sNameStrings[i++] = "Suppress Borders and Headers in Strands?";
  sParmStrings[i] = "NoBordersHeadersInSurveys";
  sNameStrings[i++] = "Suppress Borders and Headers in Surveys?";
  sParmStrings[i] = "NoBordHeadersInItemsOnSyl";
  sNameStrings[i++] = "Suppress Borders and Headers in Items on Syllabus?";
  sParmStrings[i] = "NoDirectionsInSurveys";
  sNameStrings[i++] = "Suppress Directions in Surveys?";
  sParmStrings[i] = "NoChildWindowsInGradebook";
  sNameStrings[i++] = "Suppress Child Windows in Gradebook?";

  // Adds the Language section only when c.bActivateTranslations is true. The returned count and
  // every later index therefore differ by two between the two settings.
  if (c.bActivateTranslations)
  {
	  sParmStrings[i] = "Language";
	  sNameStrings[i++] = "";
	  sParmStrings[i] = "Translation";
	  sNameStrings[i++] = "Translation";
  }

  // The Dataset value is edited through Backpack's dataset menu, not a text area.
  sParmStrings[i] = "Backpacks";
  sNameStrings[i++] = "";
  sParmStrings[i] = "Dataset";
  sNameStrings[i++] = "Dataset";

  // Each icon has four entries: image, width, height and alternate text, in that order.
  sParmStrings[i] = "Icons";
  sNameStrings[i++] = "";		// print icon indexer name here, with no value
  sParmStrings[i] = "AnnouncementIcon";
  sNameStrings[i++] = "Announcement Icon";
  sParmStrings[i] = "AnnouncementIconWidth";
  sNameStrings[i++] = "Announcement Icon Width";
  sParmStrings[i] = "AnnouncementIconHeight";
  sNameStrings[i++] = "Announcement Icon Height";
  sParmStrings[i] = "AnnouncementIconAltText";
  sNameStrings[i++] = "Announcement Icon Alternate Text";
  sParmStrings[i] = "BannerIcon";
  sNameStrings[i++] = "Banner Icon";
  sParmStrings[i] = "BannerIconWidth";
  sNameStrings[i++] = "Banner Icon Width";
  sParmStrings[i] = "BannerIconHeight";
  sNameStrings[i++] = "Banner Icon Height";
  sParmStrings[i] = "BannerIconAltText";
  sNameStrings[i++] = "Banner Icon Alternate Text";
  sParmStrings[i] = "CheckedBoxIcon";
  sNameStrings[i++] = "Checked Box Icon";
  sParmStrings[i] = "CheckedBoxIconWidth";
  sNameStrings[i++] = "Checked Box Icon Width";
  sParmStrings[i] = "CheckedBoxIconHeight";
  sNameStrings[i++] = "Checked Box Icon Height";
  sParmStrings[i] = "CheckedBoxIconAltText";
  sNameStrings[i++] = "Checked Box Icon Alternate Text";
  sParmStrings[i] = "ClassTitleIcon";
  sNameStrings[i++] = "Class Title Icon";
  sParmStrings[i] = "ClassTitleIconWidth";
  sNameStrings[i++] = "Class Title Icon Width";
  sParmStrings[i] = "ClassTitleIconHeight";
  sNameStrings[i++] = "Class Title Icon Height";
  sParmStrings[i] = "ClassTitleIconAltText";
  sNameStrings[i++] = "Class Title Icon Alternate Text";
  sParmStrings[i] = "ClassItemIcon";
  sNameStrings[i++] = "Class Item Icon";
  sParmStrings[i] = "ClassItemIconWidth";
  sNameStrings[i++] = "Class Item Icon Width";
  sParmStrings[i] = "ClassItemIconHeight";
  sNameStrings[i++] = "Class Item Icon Height";
  sParmStrings[i] = "ClassItemIconAltText";
  sNameStrings[i++] = "Class Item Icon Alternate Text";
  sParmStrings[i] = "CoachIcon";
  sNameStrings[i++] = "Coach Icon";
  sParmStrings[i] = "CoachIconWidth";
  sNameStrings[i++] = "Coach Icon Width";
  sParmStrings[i] = "CoachIconHeight";
  sNameStrings[i++] = "Coach Icon Height";
  sParmStrings[i] = "CoachIconAltText";
  sNameStrings[i++] = "Coach Icon Alternate Text";
  sParmStrings[i] = "CommentIcon";
  sNameStrings[i++] = "Comment Icon";
  sParmStrings[i] = "CommentIconWidth";
  sNameStrings[i++] = "Comment Icon Width";
  sParmStrings[i] = "CommentIconHeight";
  sNameStrings[i++] = "Comment Icon Height";
  sParmStrings[i] = "CommentIconAltText";
  sNameStrings[i++] = "Comment Icon Alternate Text";
  sParmStrings[i] = "ControlPanelIcon";
  sNameStrings[i++] = "Control Panel Icon";
  sParmStrings[i] = "ControlPanelIconWidth";
  sNameStrings[i++] = "Control Panel Icon Width";
  sParmStrings[i] = "ControlPanelIconHeight";
  sNameStrings[i++] = "Control Panel Icon Height";
  sParmStrings[i] = "ControlPanelIconAltText";
  sNameStrings[i++] = "Control Panel Icon Alternate Text";
  sParmStrings[i] = "DatabaseViewerIcon";
  sNameStrings[i++] = "Database Viewer Icon";
  sParmStrings[i] = "DatabaseViewerIconWidth";
  sNameStrings[i++] = "Database Viewer Icon Width";
  sParmStrings[i] = "DatabaseViewerIconHeight";
  sNameStrings[i++] = "Database Viewer Icon Height";
  sParmStrings[i] = "DatabaseViewerIconAltText";
  sNameStrings[i++] = "Database Viewer Icon Alternate Text";
  sParmStrings[i] = "DateIcon";
  sNameStrings[i++] = "Date Icon";
  sParmStrings[i] = "DateIconWidth";
  sNameStrings[i++] = "Date Icon Width";
  sParmStrings[i] = "DateIconHeight";
  sNameStrings[i++] = "Date Icon Height";
  sParmStrings[i] = "DateIconAltText";
  sNameStrings[i++] = "Date Icon Alternate Text";
  sParmStrings[i] = "DeadlineIcon";
  sNameStrings[i++] = "Deadline Icon";
  sParmStrings[i] = "DeadlineIconWidth";
  sNameStrings[i++] = "Deadline Icon Width";
  sParmStrings[i] = "DeadlineIconHeight";
  sNameStrings[i++] = "Deadline Icon Height";
  sParmStrings[i] = "DeadlineIconAltText";
  sNameStrings[i++] = "Deadline Icon Alternate Text";
  sParmStrings[i] = "DiagnosticIcon";
  sNameStrings[i++] = "Self-assessment Icon";
  sParmStrings[i] = "DiagnosticIconWidth";
  sNameStrings[i++] = "Self-assessment Icon Width";
  sParmStrings[i] = "DiagnosticIconHeight";
  sNameStrings[i++] = "Self-assessment Icon Height";
  sParmStrings[i] = "DiagnosticIconAltText";
  sNameStrings[i++] = "Self-assessment Icon Alternate Text";
  sParmStrings[i] = "ExamIcon";
  sNameStrings[i++] = "Exam Icon";
  sParmStrings[i] = "ExamIconWidth";
  sNameStrings[i++] = "Exam Icon Width";
  sParmStrings[i] = "ExamIconHeight";
  sNameStrings[i++] = "Exam Icon Height";
  sParmStrings[i] = "ExamIconAltText";
  sNameStrings[i++] = "Exam Icon Alternate Text";
  sParmStrings[i] = "ExpositoryIcon";
  sNameStrings[i++] = "Expository Icon";
  sParmStrings[i] = "ExpositoryIconWidth";
  sNameStrings[i++] = "Expository Icon Width";
  sParmStrings[i] = "ExpositoryIconHeight";
  sNameStrings[i++] = "Expository Icon Height";
  sParmStrings[i] = "ExpositoryIconAltText";
  sNameStrings[i++] = "Expository Icon Alternate Text";
  sParmStrings[i] = "UngradedExternalProcessIcon";
  sNameStrings[i++] = "External Process Icon";
  sParmStrings[i] = "UngradedExternalProcessIconWidth";
  sNameStrings[i++] = "External Process Icon Width";
  sParmStrings[i] = "UngradedExternalProcessIconHeight";
  sNameStrings[i++] = "External Process Icon Height";
  sParmStrings[i] = "UngradedExternalProcessIconAltText";
  sNameStrings[i++] = "External Process Icon Alternate Text";
  sParmStrings[i] = "ExternallyScoredObjectIcon";
  sNameStrings[i++] = "Externally Scored Process Icon";
  sParmStrings[i] = "ExternallyScoredObjectIconWidth";
  sNameStrings[i++] = "Externally Scored Icon Width";
  sParmStrings[i] = "ExternallyScoredObjectIconHeight";
  sNameStrings[i++] = "Externally Scored Icon Height";
  sParmStrings[i] = "ExternallyScoredObjectIconAltText";
  sNameStrings[i++] = "Externally Scored Process Icon Alternate Text";
  sParmStrings[i] = "FileIcon";
  sNameStrings[i++] = "File Icon";
  sParmStrings[i] = "FileIconWidth";
  sNameStrings[i++] = "File Icon Width";
  sParmStrings[i] = "FileIconHeight";
  sNameStrings[i++] = "File Icon Height";
  sParmStrings[i] = "FileIconAltText";
  sNameStrings[i++] = "File Icon Alternate Text";
  sParmStrings[i] = "FillInIcon";
  sNameStrings[i++] = "Fill-in Icon";
  sParmStrings[i] = "FillInIconWidth";
  sNameStrings[i++] = "Fill-in Icon Width";
  sParmStrings[i] = "FillInIconHeight";
  sNameStrings[i++] = "Fill-in Icon Height";
  sParmStrings[i] = "FillInIconAltText";
  sNameStrings[i++] = "Fill-in Icon Alternate Text";
  sParmStrings[i] = "GalleryIcon";
  sNameStrings[i++] = "Gallery Icon";
  sParmStrings[i] = "GalleryIconWidth";
  sNameStrings[i++] = "Gallery Icon Width";
  sParmStrings[i] = "GalleryIconHeight";
  sNameStrings[i++] = "Gallery Icon Height";
  sParmStrings[i] = "GalleryIconAltText";
  sNameStrings[i++] = "Gallery Icon Alternate Text";
  sParmStrings[i] = "GenericTitleIcon";
  sNameStrings[i++] = "Generic Title Icon";
  sParmStrings[i] = "GenericTitleIconWidth";
  sNameStrings[i++] = "Generic Title Icon Width";
  sParmStrings[i] = "GenericTitleIconHeight";
  sNameStrings[i++] = "Generic Title Icon Height";
  sParmStrings[i] = "GenericTitleIconAltText";
  sNameStrings[i++] = "Generic Title Icon Alternate Text";
  sParmStrings[i] = "GenericItemIcon";
  sNameStrings[i++] = "Generic Item Icon";
  sParmStrings[i] = "GenericItemIconWidth";
  sNameStrings[i++] = "Generic Item Icon Width";
  sParmStrings[i] = "GenericItemIconHeight";
  sNameStrings[i++] = "Generic Item Icon Height";
  sParmStrings[i] = "GenericItemIconAltText";
  sNameStrings[i++] = "Generic Item Icon Alternate Text";
  sParmStrings[i] = "GradeIcon";
  sNameStrings[i++] = "Grade Icon";
  sParmStrings[i] = "GradeIconWidth";
  sNameStrings[i++] = "Grade Icon Width";
  sParmStrings[i] = "GradeIconHeight";
  sNameStrings[i++] = "Grade Icon Height";
  sParmStrings[i] = "GradeIconAltText";
  sNameStrings[i++] = "Grade Icon Alternate Text";
  sParmStrings[i] = "GraphicIcon";
  sNameStrings[i++] = "Multimedia Graphic Icon";
  sParmStrings[i] = "GraphicIconWidth";
  sNameStrings[i++] = "Multimedia Graphic Icon Width";
  sParmStrings[i] = "GraphicIconHeight";
  sNameStrings[i++] = "Multimedia Graphic Icon Height";
  sParmStrings[i] = "GraphicIconAltText";
  sNameStrings[i++] = "Multimedia Graphic Icon Alternate Text";
  sParmStrings[i] = "HolidayIcon";
  sNameStrings[i++] = "Holiday Icon";
  sParmStrings[i] = "HolidayIconWidth";
  sNameStrings[i++] = "Holiday Icon Width";
  sParmStrings[i] = "HolidayIconHeight";
  sNameStrings[i++] = "Holiday Icon Height";
  sParmStrings[i] = "HolidayIconAltText";
  sNameStrings[i++] = "Holiday Icon Alternate Text";
  sParmStrings[i] = "ImageMapIcon";
  sNameStrings[i++] = "Image Map Icon";
  sParmStrings[i] = "ImageMapIconWidth";
  sNameStrings[i++] = "Image Map Icon Width";
  sParmStrings[i] = "ImageMapIconHeight";
  sNameStrings[i++] = "Image Map Icon Height";
  sParmStrings[i] = "ImageMapIconAltText";
  sNameStrings[i++] = "Image Map Icon Alternate Text";
  sParmStrings[i] = "JobIcon";
  sNameStrings[i++] = "Job Icon";
  sParmStrings[i] = "JobIconWidth";
  sNameStrings[i++] = "Job Icon Width";
  sParmStrings[i] = "JobIconHeight";
  sNameStrings[i++] = "Job Icon Height";
  sParmStrings[i] = "JobIconAltText";
  sNameStrings[i++] = "Job Icon Alternate Text";
  sParmStrings[i] = "LateIcon";
  sNameStrings[i++] = "Late Icon";
  sParmStrings[i] = "LateIconWidth";
  sNameStrings[i++] = "Late Icon Width";
  sParmStrings[i] = "LateIconHeight";
  sNameStrings[i++] = "Late Icon Height";
  sParmStrings[i] = "LateIconAltText";
  sNameStrings[i++] = "Late Icon Alternate Text";
  sParmStrings[i] = "MenuBarIcon";
  sNameStrings[i++] = "Menu Bar Icon";
  sParmStrings[i] = "MenuBarIconWidth";
  sNameStrings[i++] = "Menu Bar Icon Width";
  sParmStrings[i] = "MenuBarIconHeight";
  sNameStrings[i++] = "Menu Bar Icon Height";
  sParmStrings[i] = "MenuBarIconAltText";
  sNameStrings[i++] = "Menu Bar Icon Alternate Text";
  sParmStrings[i] = "MovieIcon";
  sNameStrings[i++] = "Multimedia Movie Icon";
  sParmStrings[i] = "MovieIconWidth";
  sNameStrings[i++] = "Multimedia Movie Icon Width";
  sParmStrings[i] = "MovieIconHeight";
  sNameStrings[i++] = "Multimedia Movie Icon Height";
  sParmStrings[i] = "MovieIconAltText";
  sNameStrings[i++] = "Multimedia Movie Icon Alternate Text";
  sParmStrings[i] = "MultipleChoiceIcon";
  sNameStrings[i++] = "Multiple Choice Icon";
  sParmStrings[i] = "MultipleChoiceIconWidth";
  sNameStrings[i++] = "Multiple Choice Icon Width";
  sParmStrings[i] = "MultipleChoiceIconHeight";
  sNameStrings[i++] = "Multiple Choice Icon Height";
  sParmStrings[i] = "MultipleChoiceIconAltText";
  sNameStrings[i++] = "Multiple Choice Icon Alternate Text";
  sParmStrings[i] = "ObservationalIcon";
  sNameStrings[i++] = "Observational Icon";
  sParmStrings[i] = "ObservationalIconWidth";
  sNameStrings[i++] = "Observational Icon Width";
  sParmStrings[i] = "ObservationalIconHeight";
  sNameStrings[i++] = "Observational Icon Height";
  sParmStrings[i] = "ObservationalIconAltText";
  sNameStrings[i++] = "Observational Icon Alternate Text";
  sParmStrings[i] = "ReminderIcon";
  sNameStrings[i++] = "Reminder Icon";
  sParmStrings[i] = "ReminderIconWidth";
  sNameStrings[i++] = "Reminder Icon Width";
  sParmStrings[i] = "ReminderIconHeight";
  sNameStrings[i++] = "Reminder Icon Height";
  sParmStrings[i] = "ReminderIconAltText";
  sNameStrings[i++] = "Reminder Icon Alternate Text";
  sParmStrings[i] = "SchoolIcon";
  sNameStrings[i++] = "School Icon";
  sParmStrings[i] = "SchoolIconWidth";
  sNameStrings[i++] = "School Icon Width";
  sParmStrings[i] = "SchoolIconHeight";
  sNameStrings[i++] = "School Icon Height";
  sParmStrings[i] = "SchoolIconAltText";
  sNameStrings[i++] = "School Icon Alternate Text";
  sParmStrings[i] = "ShortAnswerIcon";
  sNameStrings[i++] = "Short Answer Icon";
  sParmStrings[i] = "ShortAnswerIconWidth";
  sNameStrings[i++] = "Short Answer Icon Width";
  sParmStrings[i] = "ShortAnswerIconHeight";
  sNameStrings[i++] = "Short Answer Icon Height";
  sParmStrings[i] = "ShortAnswerIconAltText";
  sNameStrings[i++] = "Short Answer Icon Alternate Text";
  sParmStrings[i] = "ShuffleIcon";
  sNameStrings[i++] = "Shuffle Icon";
  sParmStrings[i] = "ShuffleIconWidth";
  sNameStrings[i++] = "Shuffle Icon Width";
  sParmStrings[i] = "ShuffleIconHeight";
  sNameStrings[i++] = "Shuffle Icon Height";
  sParmStrings[i] = "ShuffleIconAltText";
  sNameStrings[i++] = "Shuffle Icon Alternate Text";
  sParmStrings[i] = "SliderIcon";
  sNameStrings[i++] = "Slider Icon";
  sParmStrings[i] = "SliderIconWidth";
  sNameStrings[i++] = "Slider Icon Width";
  sParmStrings[i] = "SliderIconHeight";
  sNameStrings[i++] = "Slider Icon Height";
  sParmStrings[i] = "SliderIconAltText";
  sNameStrings[i++] = "Slider Icon Alternate Text";
  sParmStrings[i] = "SoundIcon";
  sNameStrings[i++] = "Multimedia Sound Icon";
  sParmStrings[i] = "SoundIconWidth";
  sNameStrings[i++] = "Multimedia Sound Icon Width";
  sParmStrings[i] = "SoundIconHeight";
  sNameStrings[i++] = "Multimedia Sound Icon Height";
  sParmStrings[i] = "SoundIconAltText";
  sNameStrings[i++] = "Multimedia Sound Icon Alternate Text";
  sParmStrings[i] = "StrandIcon";
  sNameStrings[i++] = "Strand Icon";
  sParmStrings[i] = "StrandIconWidth";
  sNameStrings[i++] = "Strand Icon Width";
  sParmStrings[i] = "StrandIconHeight";
  sNameStrings[i++] = "Strand Icon Height";
  sParmStrings[i] = "StrandIconAltText";
  sNameStrings[i++] = "Strand Icon Alternate Text";
  sParmStrings[i] = "SurveyIcon";
  sNameStrings[i++] = "Survey Icon";
  sParmStrings[i] = "SurveyIconWidth";
  sNameStrings[i++] = "Survey Icon Width";
  sParmStrings[i] = "SurveyIconHeight";
  sNameStrings[i++] = "Survey Icon Height";
  sParmStrings[i] = "SurveyIconAltText";
  sNameStrings[i++] = "Survey Icon Alternate Text";
  sParmStrings[i] = "TicketOfficeIcon";
  sNameStrings[i++] = "Ticket Office Icon";
  sParmStrings[i] = "TicketOfficeIconWidth";
  sNameStrings[i++] = "Ticket Office Icon Width";
  sParmStrings[i] = "TicketOfficeIconHeight";
  sNameStrings[i++] = "Ticket Office Icon Height";
  sParmStrings[i] = "TicketOfficeIconAltText";
  sNameStrings[i++] = "Ticket Office Icon Alternate Text";
  sParmStrings[i] = "TrackingIcon";
  sNameStrings[i++] = "Tracking Icon";
  sParmStrings[i] = "TrackingIconWidth";
  sNameStrings[i++] = "Tracking Icon Width";
  sParmStrings[i] = "TrackingIconHeight";
  sNameStrings[i++] = "Tracking Icon Height";
  sParmStrings[i] = "TrackingIconAltText";
  sNameStrings[i++] = "Tracking Icon Alternate Text";
  sParmStrings[i] = "TrailerIcon";
  sNameStrings[i++] = "Trailer Icon";
  sParmStrings[i] = "TrailerIconWidth";
  sNameStrings[i++] = "Trailer Icon Width";
  sParmStrings[i] = "TrailerIconHeight";
  sNameStrings[i++] = "Trailer Icon Height";
  sParmStrings[i] = "TrailerIconAltText";
  sNameStrings[i++] = "Trailer Icon Alternate Text";
  sParmStrings[i] = "TrueFalseIcon";
  sNameStrings[i++] = "TrueFalse Icon";
  sParmStrings[i] = "TrueFalseIconWidth";
  sNameStrings[i++] = "TrueFalse Icon Width";
  sParmStrings[i] = "TrueFalseIconHeight";
  sNameStrings[i++] = "TrueFalse Icon Height";
  sParmStrings[i] = "TrueFalseIconAltText";
  sNameStrings[i++] = "TrueFalse Icon Alternate Text";
  sParmStrings[i] = "UncheckedBoxIcon";
  sNameStrings[i++] = "Unchecked Box Icon";
  sParmStrings[i] = "UncheckedBoxIconWidth";
  sNameStrings[i++] = "Unchecked Box Icon Width";
  sParmStrings[i] = "UncheckedBoxIconHeight";
  sNameStrings[i++] = "Unchecked Box Icon Height";
  sParmStrings[i] = "UncheckedBoxIconAltText";
  sNameStrings[i++] = "Unchecked Box Icon Alternate Text";
  sParmStrings[i] = "WebfolioIcon";
  sNameStrings[i++] = "Webfolio Icon";
  sParmStrings[i] = "WebfolioIconWidth";
  sNameStrings[i++] = "Webfolio Icon Width";
  sParmStrings[i] = "WebfolioIconHeight";
  sNameStrings[i++] = "Webfolio Icon Height";
  sParmStrings[i] = "WebfolioIconAltText";
  sNameStrings[i++] = "Webfolio Icon Alternate Text";
  sParmStrings[i] = "WebqueryIcon";
  sNameStrings[i++] = "Webquery Icon";
  sParmStrings[i] = "WebqueryIconWidth";
  sNameStrings[i++] = "Webquery Icon Width";
  sParmStrings[i] = "WebqueryIconHeight";
  sNameStrings[i++] = "Webquery Icon Height";
  sParmStrings[i] = "WebqueryIconAltText";
  sNameStrings[i++] = "Webquery Icon Alternate Text";
  sParmStrings[i] = "WebSiteIcon";
  sNameStrings[i++] = "Multimedia Web Site Icon";
  sParmStrings[i] = "WebSiteIconWidth";
  sNameStrings[i++] = "Multimedia Web Site Icon Width";
  sParmStrings[i] = "WebSiteIconHeight";
  sNameStrings[i++] = "Multimedia Web Site Icon Height";
  sParmStrings[i] = "WebSiteIconAltText";
  sNameStrings[i++] = "Multimedia Web Site Icon Alternate Text";
  sParmStrings[i] = "IncludeFileIcon";
  sNameStrings[i++] = "Include File Icon";
  sParmStrings[i] = "IncludeFileIconWidth";
  sNameStrings[i++] = "Include File Icon Width";
  sParmStrings[i] = "IncludeFileIconHeight";
  sNameStrings[i++] = "Include File Icon Height";
  sParmStrings[i] = "IncludeFileIconAltText";
  sNameStrings[i++] = "Include File Icon Alternate Text";
  sParmStrings[i] = "WeightIcon";
  sNameStrings[i++] = "Weight Icon";
  sParmStrings[i] = "WeightIconWidth";
  sNameStrings[i++] = "Weight Icon Width";
  sParmStrings[i] = "WeightIconHeight";
  sNameStrings[i++] = "Weight Icon Height";
  sParmStrings[i] = "WeightIconAltText";
  sNameStrings[i++] = "Weight Icon Alternate Text";
  sParmStrings[i] = "VacationIcon";
  sNameStrings[i++] = "Vacation Icon";
  sParmStrings[i] = "VacationIconWidth";
  sNameStrings[i++] = "Vacation Icon Width";
  sParmStrings[i] = "VacationIconHeight";
  sNameStrings[i++] = "Vacation Icon Height";
  sParmStrings[i] = "VacationIconAltText";
  sNameStrings[i++] = "Vacation Icon Alternate Text";

  // Next and Back buttons, each with image, width, height and alternate text.
  sParmStrings[i] = "Buttons";
  sNameStrings[i++] = "";
  sParmStrings[i] = "NextButton";
  sNameStrings[i++] = "Next Button";
  sParmStrings[i] = "NextButtonWidth";
  sNameStrings[i++] = "Next Button Width";
  sParmStrings[i] = "NextButtonHeight";
  sNameStrings[i++] = "Next Button Height";
  sParmStrings[i] = "NextButtonAltText";
  sNameStrings[i++] = "Next Button Alternate Text";
  sParmStrings[i] = "BackButton";
  sNameStrings[i++] = "Back Button";
  sParmStrings[i] = "BackButtonWidth";
  sNameStrings[i++] = "Back Button Width";
  sParmStrings[i] = "BackButtonHeight";
  sNameStrings[i++] = "Back Button Height";
  sParmStrings[i] = "BackButtonAltText";
  sNameStrings[i++] = "Back Button Alternate Text";

  // Four slider bitmaps, each with width and height but no alternate text entry.
  sParmStrings[i] = "Slider";
  sNameStrings[i++] = "";
  sParmStrings[i] = "SliderLeft";
  sNameStrings[i++] = "Left Slider Bitmap";
  sParmStrings[i] = "SliderLeftWidth";
  sNameStrings[i++] = "Left Slider Width";
  sParmStrings[i] = "SliderLeftHeight";
  sNameStrings[i++] = "Left Slider Height";
  sParmStrings[i] = "SliderMiddle";
  sNameStrings[i++] = "Middle Slider Bitmap";
  sParmStrings[i] = "SliderMiddleWidth";
  sNameStrings[i++] = "Middle Slider Width";
  sParmStrings[i] = "SliderMiddleHeight";
  sNameStrings[i++] = "Middle Slider Height";
  sParmStrings[i] = "SliderCenter";
  sNameStrings[i++] = "Center Slider Bitmap";
  sParmStrings[i] = "SliderCenterWidth";
  sNameStrings[i++] = "Center Slider Width";
  sParmStrings[i] = "SliderCenterHeight";
  sNameStrings[i++] = "Center Slider Height";
  sParmStrings[i] = "SliderRight";
  sNameStrings[i++] = "Right Slider Bitmap";
  sParmStrings[i] = "SliderRightWidth";
  sNameStrings[i++] = "Right Slider Width";
  sParmStrings[i] = "SliderRightHeight";
  sNameStrings[i++] = "Right Slider Height";

  // Four divider sizes with the four-entry icon shape, followed by the single-pixel transparent
  // image, which has only an image and alternate text.
  sParmStrings[i] = "Dividers";
  sNameStrings[i++] = "";
  sParmStrings[i] = "ShortDivider";
  sNameStrings[i++] = "Short Divider Bitmap";
  sParmStrings[i] = "ShortDividerWidth";
  sNameStrings[i++] = "Short Divider Width";
  sParmStrings[i] = "ShortDividerHeight";
  sNameStrings[i++] = "Short Divider Height";
  sParmStrings[i] = "ShortDividerAltText";
  sNameStrings[i++] = "Short Divider Alternate Text";
  sParmStrings[i] = "MediumDivider";
  sNameStrings[i++] = "Medium Divider Bitmap";
  sParmStrings[i] = "MediumDividerWidth";
  sNameStrings[i++] = "Medium Divider Width";
  sParmStrings[i] = "MediumDividerHeight";
  sNameStrings[i++] = "Medium Divider Height";
  sParmStrings[i] = "MediumDividerAltText";
  sNameStrings[i++] = "Medium Divider Alternate Text";
  sParmStrings[i] = "LongDivider";
  sNameStrings[i++] = "long Divider Bitmap";
  sParmStrings[i] = "LongDividerWidth";
  sNameStrings[i++] = "long Divider Width";
  sParmStrings[i] = "LongDividerHeight";
  sNameStrings[i++] = "long Divider Height";
  sParmStrings[i] = "LongDividerAltText";
  sNameStrings[i++] = "Long Divider Alternate Text";
  sParmStrings[i] = "HugeDivider";
  sNameStrings[i++] = "Huge Divider Bitmap";
  sParmStrings[i] = "HugeDividerWidth";
  sNameStrings[i++] = "Huge Divider Width";
  sParmStrings[i] = "HugeDividerHeight";
  sNameStrings[i++] = "Huge Divider Height";
  sParmStrings[i] = "HugeDividerAltText";
  sNameStrings[i++] = "Huge Divider Alternate Text";
  sParmStrings[i] = "1ptrans";
  sNameStrings[i++] = "Single Pixel Transparent GIF";
  sParmStrings[i] = "1ptransAltText";
  sNameStrings[i++] = "Single Transparent Pixel Alternate Text";

  // Trailer text, followed by four trailer icons with image, width, height, alternate text and
  // link.
  sParmStrings[i] = "Trailers";
  sNameStrings[i++] = "";
  sParmStrings[i] = "TrailerText";
  sNameStrings[i++] = "Trailer Text";
  sParmStrings[i] = "TrailerIcon1";
  sNameStrings[i++] = "Trailer Icon 1";
  sParmStrings[i] = "TrailerIcon1Width";
  sNameStrings[i++] = "Trailer Icon 1 Width";
  sParmStrings[i] = "TrailerIcon1Height";
  sNameStrings[i++] = "Trailer Icon 1 Height";
  sParmStrings[i] = "TrailerIcon1AltText";
  sNameStrings[i++] = "Trailer Icon 1 Alternate Text";
  sParmStrings[i] = "TrailerIcon1Link";
  sNameStrings[i++] = "Trailer Icon 1 Link";
  sParmStrings[i] = "TrailerIcon2";
  sNameStrings[i++] = "Trailer Icon 2";
  sParmStrings[i] = "TrailerIcon2Width";
  sNameStrings[i++] = "Trailer Icon 2 Width";
  sParmStrings[i] = "TrailerIcon2Height";
  sNameStrings[i++] = "Trailer Icon 2 Height";
  sParmStrings[i] = "TrailerIcon2AltText";
  sNameStrings[i++] = "Trailer Icon 2 Alternate Text";
  sParmStrings[i] = "TrailerIcon2Link";
  sNameStrings[i++] = "Trailer Icon 2 Link";
  sParmStrings[i] = "TrailerIcon3";
  sNameStrings[i++] = "Trailer Icon 3";
  sParmStrings[i] = "TrailerIcon3Width";
  sNameStrings[i++] = "Trailer Icon 3 Width";
  sParmStrings[i] = "TrailerIcon3Height";
  sNameStrings[i++] = "Trailer Icon 3 Height";
  sParmStrings[i] = "TrailerIcon3AltText";
  sNameStrings[i++] = "Trailer Icon 3 Alternate Text";
  sParmStrings[i] = "TrailerIcon3Link";
  sNameStrings[i++] = "Trailer Icon 3 Link";
  sParmStrings[i] = "TrailerIcon4";
  sNameStrings[i++] = "Trailer Icon 4";
  sParmStrings[i] = "TrailerIcon4Width";
  sNameStrings[i++] = "Trailer Icon 4 Width";
  sParmStrings[i] = "TrailerIcon4Height";
  sNameStrings[i++] = "Trailer Icon 4 Height";
  sParmStrings[i] = "TrailerIcon4AltText";
  sNameStrings[i++] = "Trailer Icon 4 Alternate Text";
  sParmStrings[i] = "TrailerIcon4Link";
  sNameStrings[i++] = "Trailer Icon 4 Link";
  // i went up once per title assignment, so it equals the number of entries written. The Style
  // Sheet section alone fills indices 0 to 3 and would leave i at 4.
  return i;
}


	//
	//  Create a new style from the style creation form, refusing duplicate titles
	//

  	public void createStyle (Hashtable userHash, ArrayList responseBodyArrayList)
  {
    // Creates a StyleIndex row from the create form. Both fields are required, the owner must be
    // an integer, and the title must not match an existing title. The new id comes from
    // GetIdentityForColumnInTable.
    HttpRequest request = (HttpRequest) userHash["HttpRequest"];
    string userString = request["OwnerID"];
    string str = request["Title"];
    int ownerNumber;

    // The conditions are evaluated left to right and stop at the first true one, so TryParse only
    // ever sees a non-null, non-empty owner string.
    if ((str == null)  ||  (str.CompareTo("") == 0)  ||  (userString == null)  ||  (userString.CompareTo("") == 0)  ||  !int.TryParse(userString, out ownerNumber))
    {
     AppendHtmlTotalFeedbackMessage("Create a Style", "A field was left blank on the style creation form.", "The style cannot be created.", "", "", userHash, responseBodyArrayList);
     return;
    }
    bool bDuplicate = false;
    string sqlString  = "select StyleID from StyleIndex where ";
    // The title is encoded before comparison because titles are stored encoded, by the insert
    // below and by reconfigureStyle. A raw title with encodable characters would otherwise never
    // match.
    sqlString  = sqlString + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(str) + "'";
    object st = SubmitSqlExecuteScalar(sqlString, userHash);
    // Any returned StyleID counts as a duplicate, whoever owns that style.
    if (st != null) bDuplicate = true;
    if (bDuplicate)
    {
      AppendHtmlTotalFeedbackMessage("Style Not Created", "The style was not created because a style already exists by that title.", "&nbps;", "Every style must have a unique title.", "", userHash, responseBodyArrayList);
      return;
    }
    // The new id is fetched only after validation and the duplicate check, so a refused request
    // does not reach the identity helper.
    int i = GetIdentityForColumnInTable ("StyleIndex", "StyleID", userHash, responseBodyArrayList);
    // A zero id ends the request without a message from this method.
    if (i == 0) return;     // the identity couldn't be created
    // Inserts the id, the owner and the encoded title in StyleIndex column order. The owner is the
    // raw request string, already confirmed to parse as an integer.
    sqlString  = "insert into StyleIndex values (" + i + ", " + userString + ", '" + ConvertCriticalCharsToHtmlHexCodes(str.ToString()) + "')";
    int rowsAffected = SubmitSQLExecuteNonQuery(sqlString, userHash);

    // Any nonzero row count is reported as created, and zero shows the error message.
    if (rowsAffected != 0)
    {
       AppendHtmlTotalFeedbackMessage("New Style Created", "The style has been created.", "", "", "", userHash, responseBodyArrayList);
    }
    else
    {    
     AppendHtmlTotalFeedbackMessage("Style Not Created", "An error has occurred.", "The style was not created.", "", "", userHash, responseBodyArrayList);
    }
}




//
//  Delete a style's parameters, then remove the style from the index, or blank its owner and title
//  when its id is not below the identity value of the style index
//

public void deleteStyle (Hashtable userHash, ArrayList responseBodyArrayList)
{
  // Deletes a style: first its Styles parameter rows, then either its StyleIndex row or, for ids
  // at or above c.identityStyleIDinStyleIndexTable, only its owner and title.
  HttpRequest request = (HttpRequest) userHash["HttpRequest"];
  string sty = request["StyleID"];
  bool bBlankField = false;
  int styleNumber;
  // A missing, empty or non-integer StyleID is reported as a blank field, and nothing is deleted.
  if ((sty == null)  ||  (sty.Length == 0)  ||  !int.TryParse(sty, out styleNumber)) bBlankField = true;
  if (bBlankField)
  {
     AppendHtmlTotalFeedbackMessage("Delete a Style", "You left a field blank on the Style Deletion page.", "The style was not deleted.", "", "", userHash, responseBodyArrayList);
     return;
  }
  string sqlString;
  // Parameter rows go first. Their count is overwritten below and does not affect the message.
  sqlString  = "delete from Styles where StyleID = " + sty;          // parameter lines each must be deleted
  int rowsAffected = SubmitSQLExecuteNonQuery(sqlString, userHash);

  // This conversion cannot throw, because TryParse already accepted sty.
  int nai = System.Convert.ToInt32(sty.ToString());
  // Example: if c.identityStyleIDinStyleIndexTable were 100, style 42 would lose its index row,
  // while style 150 would keep a row with OwnerID 0 and an empty Title.
  if (nai < c.identityStyleIDinStyleIndexTable) sqlString  = "delete from StyleIndex where StyleID = " + sty;
  else  sqlString  = "update StyleIndex set OwnerID = 0, Title = '' where StyleID = " + sty;

  rowsAffected = SubmitSQLExecuteNonQuery(sqlString, userHash); 
  // The message depends only on the StyleIndex statement. A style with no index row is reported as
  // not deleted even if parameter rows were removed.
  if (rowsAffected != 0)
  {
     AppendHtmlTotalFeedbackMessage("Style Deleted", "The style has been deleted.", "", "", "", userHash, responseBodyArrayList);
  }
  else
  {    
   AppendHtmlTotalFeedbackMessage("Style Not Deleted", "An error has occurred.", "The style was not deleted.", "", "", userHash, responseBodyArrayList);
  }
}




	//
	//  HTML form sent first time to initiate reconfiguration of style
	//

   public void displayReconfigureStyleForm (Hashtable userHash, ArrayList responseBodyArrayList)
{
  // First step of reconfiguring a style: pick a style and post its StyleID to
  // reconfigureSpecificStyle, which draws the second form.
  AppendHtmlHeading("Reconfigure an Existing Style", true, false, 2, userHash, responseBodyArrayList);
    string scp = (string) userHash["ColCellPadding"];
  int cellPadding = 0;
  // Cell padding comes from userHash. Non-numeric text makes Convert.ToInt32 throw
  // FormatException, and a missing or empty value leaves 0.
  if ((scp != null)  &&  (scp.CompareTo("") != 0)) cellPadding = Convert.ToInt32(scp);
  // FillColor1 is read into sc2 and passed as the color for the table below.
  string sc2 = (string) userHash["FillColor1"];
  BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
  // Here the frame is opened before the form and closed before it, so the two are not nested the
  // way the create and delete forms nest them.
  BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureSpecificStyle", responseBodyArrayList);
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the style you want", true, responseBodyArrayList);
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);
  
  BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "", sc2, responseBodyArrayList);      // border=1, cellspacing=0, width not given so large enough to fit table contents
  BeginHtmlTableRow(responseBodyArrayList);      // tr
  BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);      // colspan=2
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Style", false, responseBodyArrayList);       
  // The field is named StyleID, which displayReconfigureSpecificStyleForm parses as an integer.
  AppendHtmlDropdownMenuFedFromTable("StyleID", 1, "StyleIndex", "", "", "StyleID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
  ConcludeHtmlTableCell(responseBodyArrayList);
  ConcludeHtmlTableRow(responseBodyArrayList);      // end table row
  ConcludeHtmlTable(responseBodyArrayList, true);      // end table
  AppendHtmlNewParagraph(responseBodyArrayList);
  AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
  AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
  // Two plain links, to LoadMissingDefaultStyles and LoadAllDefaultStyles on the same host.
  // Following one is a separate request that does not submit the form.
  string str = "<a href=http://" + c.sMyIPAddress + "/Default.aspx?LoadMissingDefaultStyles>Load missing default styles</a> | <a href=http://" + c.sMyIPAddress + "/Default.aspx?LoadAllDefaultStyles>Load all default styles</a>";
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, str, true, responseBodyArrayList);
  ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
  ConcludeHtmlForm(true, responseBodyArrayList);
  AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}
    



	//
	//  HTML form sent by displayReconfigureStyleForm()  to accomplish the second part of the Style Reconfiguration Form.
	//  Or, put another way, this form allows the Style owner to be changed and also the style title
	//

	public void displayReconfigureSpecificStyleForm (Hashtable userHash, ArrayList responseBodyArrayList)
{
  // Second step: reads the chosen style's owner and title, then shows a form with the owner menu
  // given the current owner and the title editable. It posts to reconfigureStyle, carrying the
  // StyleID over.
  HttpRequest request = (HttpRequest) userHash["HttpRequest"];
  string sty = request["StyleID"];
  bool bBlankField = false;
  int styleNumber;
  // Same test as deleteStyle: a missing, empty or non-integer StyleID ends the request with a
  // message.
  if ((sty == null)  ||  (sty.Length == 0)  ||  !int.TryParse(sty, out styleNumber))  bBlankField = true;
  if (bBlankField)
  {
       AppendHtmlTotalFeedbackMessage("Reconfigure a Style", "You left a field blank on the Reconfigure Style page.", "The style was not modified.", "", "", userHash, responseBodyArrayList);
       return;
  }
  string str;
  string styleTitle = "";
  string uid = "";
  // sty has passed TryParse, so only an integer is spliced into this query.
  string sqlString  = "Select OwnerID, Title from StyleIndex where StyleID = " + sty;
  SqlDataReader reader = SubmitSqlExecuteReader(sqlString, true, userHash);

  // If no row matches, uid and styleTitle stay empty and the form is still shown, with no owner
  // passed to the menu.
  if (reader.Read())
  {
    // OwnerID is turned into a string because the owner menu below takes the current value as
    // text.
    uid = "" + (int) reader["OwnerID"];
    styleTitle = (string) reader["Title"];
	if (styleTitle != null)  styleTitle = styleTitle.Trim();
	else styleTitle = "";
    reader.Close();
  } 
  // The heading and frame follow the lookup, so the page layout is the same whether or not a row
  // was found.
  AppendHtmlHeading("Reconfigure a Style", true, false, 2, userHash, responseBodyArrayList);
    string scp = (string) userHash["ColCellPadding"];
  int cellPadding = 0;
  if ((scp != null)  &&  (scp.CompareTo("") != 0)) cellPadding = Convert.ToInt32(scp);
  string sc2 = (string) userHash["FillColor2"];
  BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
  BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureStyle", responseBodyArrayList);
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the style named", true, responseBodyArrayList);
  str = styleTitle + ".";
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, str, true, responseBodyArrayList);
  // Carries the StyleID into the next post, because reconfigureStyle needs it and this form offers
  // no menu for it.
  AppendHtmlField(null, 3, "StyleID", sty.ToString(), 0, 0, true, responseBodyArrayList);
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use this menu if you want to change the style's owner.", true, responseBodyArrayList);
  // Lists the same Users rows as the create form's owner menu, filtered by UserType < 4, and is
  // given uid as the current owner's id.
  AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", "", "", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "UserID", uid, 60, userHash, responseBodyArrayList);
  AppendHtmlNewParagraph(responseBodyArrayList);
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may change the style's title by editing the field below.", true, responseBodyArrayList);
  // Decoded so the user edits plain text. reconfigureStyle encodes it again before storing, which
  // keeps stored titles in one form for createStyle's duplicate check.
  AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(styleTitle, false), 40, 80, true, responseBodyArrayList);         // 40 is for windows width, 80 is for text width to allow room for scrolling
  AppendHtmlNewParagraph(responseBodyArrayList);
  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the changes, press the Reconfigure button.", true, responseBodyArrayList);
  AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
  ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
  ConcludeHtmlForm(true, responseBodyArrayList);
  AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
}
    



	//
	//  HTML form sent by displayReconfigureSpecificStyleform() to accomplish the actual style reconfiguration:
	//  the style's title and owner are updated in the style index
	//

   public void reconfigureStyle (Hashtable userHash, ArrayList responseBodyArrayList)
{
    // Final step: checks that StyleID, OwnerID and Title are all present and that both ids are
    // integers, then updates title and owner in one statement and reports the result.
    HttpRequest request = (HttpRequest) userHash["HttpRequest"];
	string styleIDstr = request["StyleID"];
	string userString = request["OwnerID"];
	string str = request["Title"];
	bool bBlankField = false;
	int styleNumber;
	int ownerNumber;
	// Blank checks come first, and the TryParse calls sit in the else branch, so only non-null,
	// non-empty strings are parsed. An empty title is refused here.
	if ((styleIDstr == null)  ||  (styleIDstr.Length == 0) ||  (userString == null)  ||  (userString.Length == 0) ||  (str == null)  ||  (str.Length == 0))  bBlankField = true;
	else if (!int.TryParse(styleIDstr, out styleNumber)  ||  !int.TryParse(userString, out ownerNumber))  bBlankField = true;
	if (bBlankField)
	{
       AppendHtmlTotalFeedbackMessage("Reconfigure a Style", "You left a field blank on the Reconfigure Style page.", "The style was not modified.", "", "", userHash, responseBodyArrayList);
       return;
	}
	string sqlString = null;

    // The title is encoded the same way createStyle encodes it. The owner and style id are the raw
    // strings already confirmed as integers.
    sqlString  = "update StyleIndex set Title = '" + ConvertCriticalCharsToHtmlHexCodes(str.ToString()) + "', OwnerID = " + userString + " where StyleID = " + styleIDstr;
    int rowsAffected = SubmitSQLExecuteNonQuery(sqlString, userHash);
    // Zero rows means no StyleIndex row had that id, which the else branch reports as a style that
    // does not exist.
    if (rowsAffected != 0)
	{
      // The owner name and title come from fresh lookups after the update, so the message shows
      // the stored values.
      string strOwner = GetUserNameToDisplay (userString.ToString(), userHash, responseBodyArrayList);
      string strTitle = GetStyleTitle (styleIDstr.ToString(), userHash, responseBodyArrayList);
      string firstSegment = "Style ";
	  firstSegment = firstSegment + styleIDstr + " has been updated.<p>";
      string secondSegment = "The user named " + strOwner; 
	  string thirdSegment = "now owns the style named " + strTitle + ".";
      AppendHtmlTotalFeedbackMessage("Style Modified", firstSegment, secondSegment, thirdSegment, "", userHash, responseBodyArrayList);
	}
	else
	{
	  // Reports the style id as it was submitted.
	  string fs = "Style " + styleIDstr + "does not exist, so it was not updated.<p>";
      AppendHtmlTotalFeedbackMessage("Style Not Modified", fs, "", "", "", userHash, responseBodyArrayList);
	}
}
}}
