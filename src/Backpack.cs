/*
 * Builds the backpack pages of the web application. Administrators and instructors manage
 * datasets, and the variables in them, as rows of the Datasets, Variables and Backpacks tables.
 * Each user also keeps a private file folder named User<ID> under sSerfBackpackDirectory. Most
 * features come in pairs: a display method writes a form whose post target carries a query word
 * matching a handler's name, and that handler reads the fields from the HttpRequest held in
 * userHash, runs SQL through the Utility base class and appends a result page. Every method shares
 * the per-request userHash and appends HTML to responseBodyArrayList in call order, so Begin and
 * Conclude helper calls must stay paired and nested. Integer form values reach SQL through
 * ToSqlIntegerLiteral, and file paths built from user input are checked with IsPathInsideFolder
 * before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Web;

namespace Serf
{
	/// <summary>
	/// Backpack adds no fields of its own. All state comes in through the userHash and
	/// responseBodyArrayList parameters of each call, and the HTML, SQL and text helpers it calls
	/// are inherited from Utility. Any method can therefore be called alone, and the menu bodies
	/// can be reused at the end of any handler.
	/// </summary>
	public class Backpack:Utility
	{
		// constructors
		// ------------------------------------------------------
		public Backpack ()
		{
			// initialization
		}


		// ToSqlIntegerLiteral
		// Returns the integer held in the passed-in string, ready to be placed
		// into SQL text, or NULL if the string does not hold an integer.
		// --------------------------------------------------------------
		private string ToSqlIntegerLiteral (string sValue)
		{
			// iValue is only read when TryParse succeeds, so its default of 0 never reaches the
			// SQL text.
			int iValue;
			// The null test comes first because Trim on a null string would throw. Trim lets " 42
			// " parse, while TryParse rejects "", "4x" and anything outside the Int32 range, such
			// as "3000000000". All of those fall through to NULL.
			if (sValue != null && Int32.TryParse(sValue.Trim(), out iValue))
			{
				// The parsed number is printed again instead of returning sValue, so the SQL text
				// receives only digits and an optional minus sign. For example, " 007 " becomes
				// "7" and "-5" stays "-5".
				return iValue.ToString();
			}
			// In a WHERE clause, a comparison such as DatasetID = NULL is true for no row under
			// standard SQL rules, so a bad ID makes deletes and updates affect 0 rows and the
			// callers take their failure branch. In an INSERT the column simply receives NULL.
			return "NULL";
		}


		// IsPathInsideFolder
		// Returns true if the passed-in path, once resolved, is the folder
		// itself or lies somewhere beneath it.
		// --------------------------------------------------------------
		private bool IsPathInsideFolder (string sFolder, string sPath)
		{
			// GetFullPath resolves relative parts and ".." segments before any comparison, so a
			// path that climbs out of the folder is judged by where it really lands. Trimming
			// trailing separators lets "Root\User5\" and "Root\User5" compare equal.
			string sFullFolder = Path.GetFullPath (sFolder).TrimEnd ('\\', '/');
			string sFullPath = Path.GetFullPath (sPath).TrimEnd ('\\', '/');
			// A separator is added before StartsWith so that a sibling folder such as User51 is
			// not taken to be inside User5. The comparison ignores case. Example: with folder
			// Root\User5, the path Root\User5\a\..\..\User6\f resolves to Root\User6\f and returns
			// false, while Root\User5\docs\f returns true.
			return sFullPath.Equals (sFullFolder, StringComparison.OrdinalIgnoreCase)
				|| sFullPath.StartsWith (sFullFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
		}


		// backpack editing and checking for the sysadmin and the instructors
		// ------------------------------------------------------------------
		public void displaySysBackpackMenu (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The menu body is split into its own method because listDatasets and the dataset
			// handlers call it directly and add their own spacer and footer. This wrapper adds the
			// spacer and the options footer so the menu can be shown as a page on its own.
			displayGutsOfSysBackpackMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}


		// displayGutsOfSysBackpackMenu
		// This method creates part of the backpack panel: the part used
		// by the system administrator.
		// Param 
		// Return none
		// --------------------------------------------------------------
		public void displayGutsOfSysBackpackMenu (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// extract style info from the user hash table
			string sPadding = (string)userHash["ColCellPadding"];
			// ColCellPadding is a text style value. A null or empty value leaves the padding at 0;
			// otherwise Convert.ToInt32 parses it, and a value such as "4px" would throw
			// FormatException here. The same parse is repeated in several form methods below.
			int iPadding = 0;
			if (sPadding != null && String.Compare(sPadding, "") != 0)
			{
				iPadding = Convert.ToInt32(sPadding);
			}
			// FillColor1 is passed through as it is, as the background of the menu table; a null
			// value is handed to the table helper unchanged.
			string sFillColor1 = (string)userHash["FillColor1"];

			// Everything below is appended in order to responseBodyArrayList, so the heading must
			// be written before the frame it sits over.
			AppendHtmlHeading ("Backpack Administrator", true, false, 2, userHash, responseBodyArrayList);

			// print selection menu options
			// ------------------------------
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);

			// The explanatory lines are emitted one at a time, with the final true argument on
			// each call, so each sentence is appended as its own piece of the text block.
			string sText = "Backpacks are virtual spaces that contain student variables.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "The variables can contain numbers, alphanumeric strings, or files.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			// The link is built once and then embedded in the sentence that follows. Its
			// #Backpacks fragment sends the reader to the backpack section of the EditStyle page.
			string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";
			sText = "<br>Student variables are defined in datasets created by the sysadmin.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "The sysadmin can create one or more datasets for use by the instructor,";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			
			sText = "who uses the "+sBackpackConfigLink+" settings in the style editor to connect a dataset to a course.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(13, userHash, responseBodyArrayList);

			// print menu options
			BeginHtmlSizedTable (true, 1, 0, iPadding, 0, "", sFillColor1, responseBodyArrayList);
			// One row holds two cells, datasets on the left and variables on the right. Each Begin
			// call is closed by its Conclude call in reverse order further down, so anything added
			// later must sit between a matching pair to keep the HTML nested.
			BeginHtmlTableRow(responseBodyArrayList);

			// column for datasets
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);

			// The runs of &nbsp; widen the reversed label beyond its bare word. The same padded
			// form is used for the Variables label so both column headers match.
			sText = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<b>Datasets</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
			AppendHtmlReversedLabel (sText, true, -1, userHash, responseBodyArrayList);
			// Each link carries its action as the single query word after "?": ListDatasets,
			// CreateDataset, DeleteDataset and ReconfigureDataset here, and the four matching
			// Variable words in the next cell.
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ListDatasets\">List</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?CreateDataset\">Create</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?DeleteDataset\">Delete</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ReconfigureDataset\">Reconfigure</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			// The dataset cell must be concluded before the variables cell begins, or the two
			// columns would nest inside each other.
			ConcludeHtmlTableCell(responseBodyArrayList);

			// column for variables
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);

			sText = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<b>Variables</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
			AppendHtmlReversedLabel (sText, true, -1, userHash, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ListVariables\">List</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?CreateVariable\">Create</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?DeleteVariable\">Delete</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ReconfigureVariable\">Reconfigure</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);
			// The table is closed before the frame that was opened before it, mirroring the
			// opening order.
			ConcludeHtmlTable(responseBodyArrayList, true);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		}



		// displayInstrBackpackMenu
		// This method creates part of the backpack panel: the part used
		// by the course instructors.
		// Param 
		// Return none
		// --------------------------------------------------------------
		public void displayInstrBackpackMenu (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Same layout as displaySysBackpackMenu, but the body comes from the instructor
			// version.
			displayGutsOfInstrBackpackMenu(userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}


		// displayGutsOfInstrBackpackMenu
		// This method creates part of the backpack panel: the part used
		// by the course instructors.
		// Param 
		// Return none
		// --------------------------------------------------------------
		public void displayGutsOfInstrBackpackMenu (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// extract style info from the user hash table
			string sPadding = (string)userHash["ColCellPadding"];
			// Same ColCellPadding parse as the administrator menu: empty means 0, and non-numeric
			// text throws FormatException.
			int iPadding = 0;
			if (sPadding != null && String.Compare(sPadding, "") != 0)
			{
				iPadding = Convert.ToInt32(sPadding);
			}
			string sFillColor1 = (string)userHash["FillColor1"];

			// The heading differs from the administrator menu, where it reads "Backpack
			// Administrator", which lets a reader tell the two bodies apart on the page.
			AppendHtmlHeading ("Backpack Variables", true, false, 2, userHash, responseBodyArrayList);

			// print selection menu options
			// ------------------------------
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);

			string sText = "Backpacks are virtual spaces that contain student variables.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "The variables enable you to exchange data when launching external processes.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "The variables can contain numbers, alphanumeric strings, or files.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";
			// Dataset is the dataset ID chosen in the user's style settings, kept as text in
			// userHash.
			string sDataset = (string)userHash["Dataset"];
			// A null, empty or "0" value all mean no dataset is chosen, the same test used by
			// listVariables and the variable handlers. In that case the instructor gets only an
			// explanation and no links, because every variable action works on the chosen dataset.
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				sText = "<br>Student variables are defined in datasets created by the sysadmin.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
	
				sText = "The sysadmin can create one or more datasets for use by the instructor,";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				
				sText = "who uses the "+sBackpackConfigLink+" settings in the style editor to select a dataset.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				sText = "<br>At the moment, no dataset has been selected in the backpack section";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
	
				sText = "of the style editor. Therefore, no dataset options are available to you now.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
			}
			else
			{
				sText = "<br>Printed below are the options you can use to create and modify";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				// GetDatasetTitle turns the stored ID into the dataset's title, which is wrapped
				// in quotes so it reads as a name inside the surrounding sentences.
				sText = "\""+GetDatasetTitle(sDataset, userHash, responseBodyArrayList)+"\"";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				sText = "which is the dataset defined in the "+sBackpackConfigLink+" section of your style editor.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
	
				AppendHtmlTransparentSpacer(13, userHash, responseBodyArrayList);

				// print menu options
				BeginHtmlSizedTable (true, 1, 0, iPadding, 0, "", sFillColor1, responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
	
				// Instructors get only the Variables column. Listing, creating, deleting and
				// reconfiguring datasets appears only in the administrator menu.
				BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
	
				sText = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<b>Variables</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
				AppendHtmlReversedLabel (sText, true, -1, userHash, responseBodyArrayList);
				sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ListVariables\">List</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?CreateVariable\">Create</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?DeleteVariable\">Delete</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ReconfigureVariable\">Reconfigure</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
	
				ConcludeHtmlTableCell(responseBodyArrayList);
	
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}

			// Both branches reach this point, so the frame opened before the dataset test is
			// closed either way. An early return added inside a branch would leave that frame
			// unclosed.
			AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		}


		// listDatasets
		// Print information about the datasets and their variables.
		// ------------------------------------------------------------
		public void listDatasets (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Unlike the form methods, this page writes the menu bar and banner itself and ends
			// with ConcludeHtmlFile, so it builds the whole page rather than a body fragment.
			AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
			AppendHtmlBanner(userHash, 1, responseBodyArrayList);

			// first, results set: all the datasets
			string sqlString = "Select * from Datasets";
			// The query selects every column, so the table shown below follows the column order of
			// the Datasets table.
			SqlDataReader dr = SubmitSqlExecuteReader (sqlString, true, userHash);
			// A null reader is treated as a failed query. The SQL text is shown in the feedback
			// message, and the method returns before the heading or the menu is written.
			if (dr == null)
			{
				AppendHtmlTotalFeedbackMessage ("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sqlString, "", userHash, responseBodyArrayList);
				return;
			}

			AppendHtmlHeading ("Serf Datasets", true, false, 2, userHash, responseBodyArrayList);

			// The reader is handed to the Utility helper, which renders its rows as a table titled
			// "Serf Datasets".
			AppendHtmlDataReader (dr, "Serf Datasets", true, 16, 4, false, userHash, responseBodyArrayList);

			// The reader is closed here, after the helper has consumed it and before the menu and
			// page end are appended, so it does not stay open until the response is finished.
			dr.Close ();

			AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);
			// The administrator menu body is reused so the user can move straight to the next
			// dataset action from the listing.
			displayGutsOfSysBackpackMenu (userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			ConcludeHtmlFile (true, true, 3, userHash, responseBodyArrayList);
		}  // end of listDatasets


		/// <summary>
		/// Writes a form that posts to the query word createDataset. The owner dropdown is fed from
		/// the Users table, keyed by UserID and filtered by "UserType &lt; 4", and its labels are
		/// built from LastName, FirstName and SerfName. The Title field is the only typed input.
		/// </summary>
		public void displayCreateDatasetForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// submit the form
			BeginHtmlForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?createDataset", responseBodyArrayList);

			// The heading is appended after BeginHtmlForm, so it lies inside the form. The form
			// and the frame are closed in reverse order at the end of the method.
			AppendHtmlHeading("Create a New Dataset", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "the new dataset, then enter a title for the dataset.", true, responseBodyArrayList);

			// input area
			AppendHtmlDropdownMenuFedFromTable ("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "",
					"", 60, userHash, responseBodyArrayList);
			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlField ("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlSubmitButton ("Create", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			// The options footer comes after ConcludeHtmlForm, so its links are outside the form
			// and are not submitted with it.
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayCreateDatasetForm



		/// <summary>
		/// Validates the posted OwnerID and Title, refuses a title that is already stored, takes a
		/// new DatasetID from GetIdentityForColumnInTable, inserts the row, and then reports the
		/// outcome above the administrator menu body.
		/// </summary>
		public void createDataset (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The request object is carried in userHash. The HttpRequest indexer looks the name up
			// in the query string, form fields, cookies and server variables, and returns null
			// when the name is not found.
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			string sOwnerID = request["OwnerID"];
			string sTitle = request["Title"];

			// check that all fields are filled
			bool bIncompleteForm = false;
			// Only null and zero-length values are rejected, so a title made only of spaces passes
			// this test.
			if (sOwnerID == null || sOwnerID.Length == 0 || sTitle == null || sTitle.Length == 0)
			{
				bIncompleteForm = true;
			}
			if (bIncompleteForm)
			{
				AppendHtmlTotalFeedbackMessage ("Create a Dataset", "A field was left blank on the dataset creation form.", "The dataset cannot be created.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// check that no dataset of this title exists already
			string sql = "select * from Datasets where ";
			// The lookup applies the same ConvertCriticalCharsToHtmlHexCodes conversion as the
			// insert below, so it compares against titles in the form they are stored. Changing
			// the conversion in one place but not the other would let equal titles slip past this
			// check.
			sql += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
			SqlDataReader dr1 = SubmitSqlExecuteReader(sql, true, userHash);
			bool bDatasetExists = false;
			// A null reader is treated as "no duplicate", so if the lookup query fails, creation
			// goes ahead. One row is enough to count as a duplicate.
			if (dr1 != null)
			{
				if (dr1.Read())
				{
					bDatasetExists = true;
				}
				dr1.Close ();
			}
			// A duplicate ends the method after its own message and the options footer, without
			// showing the administrator menu.
			if (bDatasetExists)
			{
				// quit if duplicates used
				AppendHtmlHeading ("Dataset Not Created", true, false, 2, userHash, responseBodyArrayList);
				string sMessage = "";
 				sMessage = "The dataset was not created because it already exists.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The dataset title must be unique.<p>", true, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}


			// save postback to database
			// ----------------------------------------
			int datasetID = GetIdentityForColumnInTable("Datasets", "DatasetID", userHash, responseBodyArrayList);
			// A result of 0 from GetIdentityForColumnInTable stops creation, and this method
			// appends nothing further, so nothing is inserted with a zero ID.
			if (datasetID == 0)
				return;
			// Values go in by position (DatasetID, OwnerID, Title), so the statement depends on
			// the column order of Datasets. An OwnerID that does not parse is written as NULL by
			// ToSqlIntegerLiteral.
			sql = "insert into Datasets values (" + datasetID + ", "
				+ ToSqlIntegerLiteral(sOwnerID) + ", '"
				+ ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()) + "')";
			// Zero affected rows is reported as failure and any other count as success. The result
			// page is the same either way apart from the heading and text.
			int iAffectedRows = SubmitSQLExecuteNonQuery (sql, userHash);
			if (iAffectedRows == 0)
			{
				AppendHtmlHeading ("Dataset Not Created", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "An error has occurred.", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The dataset has not been created.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else  // no decode needed
			{
				AppendHtmlHeading ("New Dataset Created", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The dataset has been created.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			AppendHtmlBreak (responseBodyArrayList);

			// Only the menu body follows the result: there is no trailing spacer and no options
			// footer, unlike displaySysBackpackMenu.
			displayGutsOfSysBackpackMenu (userHash, responseBodyArrayList);
		}  // end of createDataset



		/// <summary>
		/// Writes a form that posts a DatasetID to the query word deleteDataset. The dropdown lists
		/// every row of Datasets by Title, with no filter on owner.
		/// </summary>
		public void displayDeleteDatasetForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sCellPadding = (string)userHash["ColCellPadding"];
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				int iPadding = Convert.ToInt32(sCellPadding);
			}

			// The heading is appended before BeginHtmlForm here, the reverse of the create form,
			// so it is outside the form.
			AppendHtmlHeading("Delete a Dataset", true, false, 2, userHash, responseBodyArrayList);

			// submit the form
			BeginHtmlForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?deleteDataset", responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			// form text
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the name of the dataset", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "you want to delete, and click the Delete button.", true, responseBodyArrayList);

			// delete area
			AppendHtmlDropdownMenuFedFromTable ("DatasetID", 1, "Datasets", " ", "0", "DatasetID", "", "", "Title", "", "", "", "", "", "", "",
					"", 60, userHash, responseBodyArrayList);
			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlSubmitButton ("Delete", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayDeleteDatasetForm


		/// <summary>
		/// Deletes the posted dataset and, only if that row was removed, every Backpacks entry and
		/// Variables row that belongs to it. It then reports the result above the administrator
		/// menu body.
		/// </summary>
		public void deleteDataset (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// convert request to table row format
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// The ID is converted once and reused in all three statements. A missing or
			// non-numeric ID becomes NULL, which matches no row, so the first delete affects 0
			// rows and the failure branch is taken.
			string sDatasetID = ToSqlIntegerLiteral(request["DatasetID"]);
			
			string sql = null;
			sql = "delete from Datasets where DatasetID = " + sDatasetID;
			int iAffectedRows = SubmitSQLExecuteNonQuery(sql, userHash);
			// Dependent rows are removed only after the dataset row itself was deleted. The order
			// of the next two statements matters: Backpacks entries are found through a subquery
			// on Variables, which would find nothing once the Variables rows were gone.
			if (iAffectedRows != 0)
			{
				// delete the backpack variables that refer to this dataset
				sql = "delete from Backpacks where VarID IN (select VarID from Variables where DatasetID = " + sDatasetID + ")";
				// The counts returned by the two dependent deletes are ignored, so a dataset with
				// no variables still reports success.
				SubmitSQLExecuteNonQuery(sql, userHash);

				// delete the dataset's variables
				sql = "delete from Variables where DatasetID = " + sDatasetID;
				// This runs second, after the Backpacks rows that referred to these variables have
				// been removed.
				SubmitSQLExecuteNonQuery(sql, userHash);

				AppendHtmlHeading ("Dataset Deleted", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The dataset has been deleted,", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "along with all backpack variables", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "associated with the dataset.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else  // no decode needed
			{
				AppendHtmlHeading ("Dataset Not Deleted", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "An error has occurred.", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The dataset was not deleted.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			AppendHtmlBreak (responseBodyArrayList);

			displayGutsOfSysBackpackMenu (userHash, responseBodyArrayList);
		}  // end of deleteDataset


		/// <summary>
		/// First step of a two-page edit. The form posts only a DatasetID to the query word
		/// reconfigureSpecificDataset, and that method then shows the editable owner and title.
		/// </summary>
		public void displayReconfigureDatasetForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlHeading ("Reconfigure an Existing Dataset", true, false, 2, userHash, responseBodyArrayList);

			string sCellPadding = (string)userHash["ColCellPadding"];
			int iPadding = 0;
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				iPadding = Convert.ToInt32(sCellPadding);
			}
			string sFillColor1 = (string)userHash["FillColor1"];

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			BeginHtmlForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?reconfigureSpecificDataset", responseBodyArrayList);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the dataset you want", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);

			// The dataset dropdown sits in a one-cell table so that it gets the style's padding
			// and fill colour, like the menus.
			BeginHtmlSizedTable (true, 1, 0, iPadding, 0, "", sFillColor1, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Dataset", false, responseBodyArrayList);
			AppendHtmlDropdownMenuFedFromTable ("DatasetID", 1, "Datasets", "", "", "DatasetID", "", "", "Title", "", "", "", "", "", "", "", "",
					60, userHash, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
			
			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlSubmitButton ("Reconfigure", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayReconfigureDatasetForm


		/// <summary>
		/// Second step of the dataset edit. It loads the current OwnerID and Title for the posted
		/// DatasetID and shows them, prefilled, in a form that posts to the query word
		/// reconfigureDataset.
		/// </summary>
		public void displayReconfigureSpecificDatasetForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// extract the dataset ID
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// The raw posted value is kept here and parsed only where it enters SQL.
			string sDatasetID = request["DatasetID"];

			// get the dataset's settings to display
			string sOwnerID = "";
			string sTitle = "";
			// ToSqlIntegerLiteral turns a missing or non-numeric ID into NULL, which finds no row.
			string sql = "Select OwnerID, Title from Datasets where DatasetID = " + ToSqlIntegerLiteral(sDatasetID);
			SqlDataReader dr = SubmitSqlExecuteReader (sql, true, userHash);
			// When the query fails or finds no row, the reader is closed if there is one and the
			// method returns without appending anything.
			if (dr != null && dr.Read())
			{
				// The owner ID is turned into text so it can be given to the owner dropdown below
				// as the current value.
				sOwnerID = ""+(int)dr["OwnerID"];
				sTitle = (string)dr["Title"];
				if (sTitle != null)
				{
					sTitle = sTitle.Trim ();
				}
				else
				{
					sTitle = "";
				}
			}
			else
			{
				if (dr != null)
				{
					dr.Close ();
				}
				return;
			}
			dr.Close ();

			// The heading is written only after a row was found, so a bad ID gives no partial
			// page.
			AppendHtmlHeading ("Reconfigure a Dataset", true, false, 2, userHash, responseBodyArrayList);

			// apply formatting
			string sCellPadding = (string)userHash["ColCellPadding"];
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				int iPadding = Convert.ToInt32(sCellPadding);
			}

			// submit the form
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			BeginHtmlForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?reconfigureDataset", responseBodyArrayList);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the dataset named", true, responseBodyArrayList);
			// Titles are stored hex-coded, so ConvertHtmlHexCodesToChars turns them back into
			// characters both for this sentence and for the editable Title field.
			string sText = ConvertHtmlHexCodesToChars(sTitle, false) + ".";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			// This field returns the DatasetID with the submitted form, because reconfigureDataset
			// reads request["DatasetID"] to know which row to update.
			AppendHtmlField (null, 3, "DatasetID", ""+sDatasetID, 0, 0, true, responseBodyArrayList);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Use this menu if you want to change the dataset's owner.", true, responseBodyArrayList);
			// sOwnerID, the owner read from the database above, is passed as the dropdown's last
			// text argument. The Users source and the "UserType < 4" filter are the same as in the
			// create form.
			AppendHtmlDropdownMenuFedFromTable ("OwnerID", 1, "Users", "", "", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "UserID",
					sOwnerID, 60, userHash, responseBodyArrayList);
			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "You may change the dataset's title by editing the field below.", true, responseBodyArrayList);

			// input area, preloaded with current site menu values
			AppendHtmlField ("", 1, "Title", ConvertHtmlHexCodesToChars(sTitle, false), 40, 80, true, responseBodyArrayList);
			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "To register the changes, click the Reconfigure button.", true, responseBodyArrayList);
			AppendHtmlSubmitButton ("Reconfigure", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayReconfigureSpecificDatasetForm



		/// <summary>
		/// Applies the edited Title and OwnerID to the dataset named by the posted DatasetID, then
		/// reports the new owner and title above the administrator menu.
		/// </summary>
		public void reconfigureDataset (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// extract the new setting from the form
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// All three values come straight from the form written by
			// displayReconfigureSpecificDatasetForm.
			string sDatasetID = request["DatasetID"];
			string sOwnerID = request["OwnerID"];
			string sTitle = request["Title"];

			// change database rows
			string sql = null;
			// The title is hex-coded as in createDataset, so stored titles stay in one form. Both
			// IDs pass through ToSqlIntegerLiteral, so a bad DatasetID becomes NULL, the update
			// matches no row, and the else branch runs.
			sql = "update Datasets set Title = '"
					+ ConvertCriticalCharsToHtmlHexCodes(sTitle)
					+ "', OwnerID = " + ToSqlIntegerLiteral(sOwnerID)
					+ " where DatasetID = " + ToSqlIntegerLiteral(sDatasetID);
			// There is no duplicate-title check on this path, unlike createDataset; the update
			// writes whatever title was posted.
			int iAffectedRows = SubmitSQLExecuteNonQuery (sql, userHash);

			// print appropriate message to user
			if (iAffectedRows != 0)
			{
				// The names are looked up after the update, so the message shows the values now
				// stored for this ID.
				string sOwnerName = GetUserNameToDisplay (sOwnerID, userHash, responseBodyArrayList);
				string sDatasetName = GetDatasetTitle (sDatasetID, userHash, responseBodyArrayList);

				string sText = "Dataset "+sDatasetID;
				sText += " has been updated.<p>";
				string sText1 = "The user named "+sOwnerName;
				string sText2 = "now owns the dataset named "+sDatasetName+".";

				AppendHtmlHeading ("Dataset Modified", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText1, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText2, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else  // no decode needed
			{
				// The posted ID is HTML-encoded before it is placed in the failure text, so any
				// markup in it shows as plain text.
				string sText = "Dataset "+HttpUtility.HtmlEncode(sDatasetID)+"does not exist, so it was not updated.<p>";
				AppendHtmlHeading ("Dataset Not Modified", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			AppendHtmlBreak (responseBodyArrayList);

			// The menu body, spacer and options footer together match what displaySysBackpackMenu
			// writes.
			displayGutsOfSysBackpackMenu (userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of reconfigureDataset



		/// <summary>
		/// Lists the variables of the dataset chosen in the user's style settings as a full page.
		/// It then shows the administrator or instructor menu body, depending on the user's Level.
		/// </summary>
		public void listVariables (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
			AppendHtmlBanner(userHash, 1, responseBodyArrayList);

			// check that a dataset was specified on the backpack panel of the style editor
			string sDataset = (string)userHash["Dataset"];
			// null, "" and "0" all mean no dataset is chosen. The message links to the backpack
			// section of the style editor, where one can be chosen.
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";

				AppendHtmlTotalFeedbackMessage ("No Dataset", "No dataset is specified in the", sBackpackConfigLink+" section of the style editor.", "", "", userHash, responseBodyArrayList);
				return;
			}

			string sText = "";
			AppendHtmlHeading ("Dataset Variables", true, false, 2, userHash, responseBodyArrayList);

			// client authenticated and authorized:
			string sqlString = "Select * from Variables where datasetid = " + ToSqlIntegerLiteral(sDataset) +" order by VarID";
			// The rows are limited to the chosen dataset and sorted by VarID, so the table lists
			// variables in the order they were given IDs.
			SqlDataReader dr = SubmitSqlExecuteReader (sqlString, true, userHash);
			// A null reader produces the "no variables" message with the dataset's title, instead
			// of the SQL error page that listDatasets shows.
			if (dr == null)
			{
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
 				sText = "There are no variables in the dataset named:";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				sText = "\"" + GetDatasetTitle(sDataset, userHash, responseBodyArrayList) + "\"";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				// The reader is closed only in this branch, because the other branch has no
				// reader.
				AppendHtmlDataReader (dr, "Dataset Variables", true, 16, 4, false, userHash, responseBodyArrayList);
				dr.Close ();
			}

			AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

			// Level is unboxed from userHash as an int. Values below 3 get the administrator menu
			// with the dataset links; 3 and above get the instructor menu. createVariable,
			// deleteVariable and reconfigureVariable repeat the same split.
			int iUserLevel = (int)userHash["Level"];
			if (iUserLevel < 3)
			{
				displayGutsOfSysBackpackMenu (userHash, responseBodyArrayList);
			}
			else
			{
				displayGutsOfInstrBackpackMenu (userHash, responseBodyArrayList);
			}
			AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			ConcludeHtmlFile (true, true, 3, userHash, responseBodyArrayList);
		}  // end of listVariables


		/// <summary>
		/// Writes the form for a new variable in the chosen dataset: a Name field and two
		/// dropdowns, Access and Type, posted to the query word createVariable.
		/// </summary>
		public void displayCreateVariableForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// extract formatting information
			string sCellPadding = (string)userHash["ColCellPadding"];
			int iPadding = 0;
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				iPadding = Convert.ToInt32(sCellPadding);
			}
			string sFillColor1 = (string)userHash["FillColor1"];

			string sDataset = (string)userHash["Dataset"];
			// This check runs before BeginHtmlForm, so the early return leaves no form or frame
			// open.
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";

				AppendHtmlTotalFeedbackMessage ("No Dataset", "No dataset is specified in the", sBackpackConfigLink+" section of the style editor.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// The title is fetched once and shown in quotes, so the user can see which dataset the
			// new variable will join.
			string sDatasetTitle = "\"" + GetDatasetTitle(sDataset, userHash, responseBodyArrayList) + "\"";

			string sText = "";

			// submit the form
			BeginHtmlForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?createVariable", responseBodyArrayList);

			AppendHtmlHeading("Create a New Variable", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			sText = "Use this form to create a new variable in the dataset named:";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sDatasetTitle, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);

			// The table holds one label cell and one input cell for each of Name, Access and Type.
			BeginHtmlSizedTable (true, 1, 0, iPadding, 0, "", sFillColor1, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Var Name:", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			AppendHtmlField ("", 1, "Name", null, 40, 80, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);

			// Access
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Access:", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			// Access codes 1 to 3 and Type codes 1 to 3 are the integers that createVariable
			// stores. displayReconfigureSpecificVariableForm preselects options by comparing the
			// stored values with these same strings, so the codes must stay the same across these
			// methods.
			BeginHtmlDropdownMenu("Access", 1, responseBodyArrayList);
			// No option is marked selected, so the browser shows the first option, code 1, by
			// default.
			AppendHtmlDropdownMenu ("1", "Student may view contents", false, responseBodyArrayList);
			AppendHtmlDropdownMenu ("2", "Student may view name", false, responseBodyArrayList);
			AppendHtmlDropdownMenu ("3", "Hidden from student", false, responseBodyArrayList);
			ConcludeHtmlDropdownMenu (responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			// Type
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Type:", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			// The Type codes follow the same 1-to-3 pattern as Access, and their labels must match
			// the ones in the reconfigure form.
			BeginHtmlDropdownMenu("Type", 1, responseBodyArrayList);
			AppendHtmlDropdownMenu ("1", "Numeric", false, responseBodyArrayList);
			AppendHtmlDropdownMenu ("2", "Alphanumeric string", false, responseBodyArrayList);
			AppendHtmlDropdownMenu ("3", "File", false, responseBodyArrayList);
			ConcludeHtmlDropdownMenu (responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlSubmitButton ("Create", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayCreateVariableForm



		/// <summary>
		/// Validates the posted Name, Access and Type, refuses a name already used in the chosen
		/// dataset, takes a new VarID, inserts the row, and reports the result above the menu that
		/// matches the user's Level.
		/// </summary>
		public void createVariable (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// convert request to table row format
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			string sVarName = request["Name"];
			string sAccess = request["Access"];
			string sType = request["Type"];

			// check that all fields are filled
			bool bIncompleteForm = false;
			// All three fields must be non-empty strings. Access and Type are only checked for
			// presence here; their values are parsed later by ToSqlIntegerLiteral.
			if (sVarName == null || sVarName.Length == 0 || sAccess == null || sAccess.Length == 0 || sType == null || sType.Length == 0)
			{
				bIncompleteForm = true;
			}
			if (bIncompleteForm)
			{
				AppendHtmlTotalFeedbackMessage ("Create a Variable", "A field was left blank on the variable creation form.", "The variable cannot be created.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// check that a dataset was specified on the backpack panel of the style editor
			string sDataset = (string)userHash["Dataset"];
			// The dataset comes from the style settings, not from the form, so a variable is
			// always created in the dataset the user currently has chosen.
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";

				AppendHtmlTotalFeedbackMessage ("No Dataset", "No dataset is specified in the", sBackpackConfigLink+" section of the style editor.", "", "", userHash, responseBodyArrayList);
				return;
			}

		// check that no variable of this name exists in this dataset
			string sql = "select * from Variables where datasetid = " + ToSqlIntegerLiteral(sDataset) + " and Varname = '" + ConvertCriticalCharsToHtmlHexCodes(sVarName) + "'";
			// The duplicate test covers only the chosen dataset and compares the hex-coded name,
			// which is how the insert below stores it. The same name may therefore exist in
			// another dataset.
			bool bVariableExists = false;
			SqlDataReader dr1 = SubmitSqlExecuteReader(sql, true, userHash);
			// Read is called only on a non-null reader, and both branches close the reader when
			// there is one. A failed query counts as "no duplicate".
			if (dr1 != null && dr1.Read())
			{
				bVariableExists = true;
				dr1.Close ();
			}
			else
			{
				if (dr1 != null)
					dr1.Close ();
			}

			// A duplicate ends the method after its message and the options footer, without
			// showing the menu body.
			if (bVariableExists == true)
			{
				// quit if duplicate was suggested
				AppendHtmlHeading ("Variable Not Created", true, false, 2, userHash, responseBodyArrayList);
				string sMessage = "";
 				sMessage = "The variable was not created because it already exists.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The variable name must be unique.<p>", true, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			// find the identity value for the new variable
			int varID = GetIdentityForColumnInTable("Variables", "VarID", userHash, responseBodyArrayList);
			// A zero identity from GetIdentityForColumnInTable ends creation before the insert,
			// and this method appends nothing more.
			if (varID == 0)
				return;

			// save postback to database
			// ----------------------------------------
			sql = "insert into Variables values (" + varID + ", "
				+ ToSqlIntegerLiteral(sDataset) + ", "
				+ ToSqlIntegerLiteral(sAccess) + ", "
				+ ToSqlIntegerLiteral(sType) + ", '"
				+ ConvertCriticalCharsToHtmlHexCodes(sVarName.ToString()) + "')";
			// The insert just built lists its values by position (VarID, DatasetID, Access, Type,
			// VarName), so it depends on the column order of Variables. Any of the three numbers
			// that fails to parse is written as NULL.
			int iAffectedRows = SubmitSQLExecuteNonQuery (sql, userHash);
			if (iAffectedRows != 0)
			{
				AppendHtmlHeading ("New Variable Created", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The variable has been created.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else  // no decode needed
			{
				AppendHtmlHeading ("Variable Not Created", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "An error has occurred.", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The variable has not been created.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			AppendHtmlBreak (responseBodyArrayList);

			// The same Level split as in listVariables chooses which menu body follows the result.
			int iUserLevel = (int)userHash["Level"];
			if (iUserLevel < 3)
			{
				displayGutsOfSysBackpackMenu (userHash, responseBodyArrayList);
			}
			else
			{
				displayGutsOfInstrBackpackMenu (userHash, responseBodyArrayList);
			}
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of createVariable



		/// <summary>
		/// Writes a form that posts a VarID to the query word deleteVariable, offering only the
		/// variables of the dataset chosen in the user's style settings.
		/// </summary>
		public void displayDeleteVariableForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sCellPadding = (string)userHash["ColCellPadding"];
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				int iPadding = Convert.ToInt32(sCellPadding);
			}

			// Without a chosen dataset, the dropdown filter below could not be built, so the
			// method stops here with a message.
			string sDataset = (string)userHash["Dataset"];
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";

				AppendHtmlTotalFeedbackMessage ("No Dataset", "No dataset is specified in the", sBackpackConfigLink+" section of the style editor.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// The dropdown's filter is "DatasetID = " followed by the parsed dataset ID. A style
			// value that does not parse would become "DatasetID = NULL", and the list would be
			// empty.
			AppendHtmlHeading("Delete a Variable", true, false, 2, userHash, responseBodyArrayList);

			// submit the form
			BeginHtmlForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?deleteVariable", responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			// form text
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the name of the variable", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "you want to delete, and click the Delete button.", true, responseBodyArrayList);

			// delete area
			AppendHtmlDropdownMenuFedFromTable ("VarID", 1, "Variables", " ", "0", "VarID", "DatasetID = "+ToSqlIntegerLiteral(sDataset), "", "VarName", "", "", "", "", "", "", "",
					"", 60, userHash, responseBodyArrayList);
			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlSubmitButton ("Delete", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayDeleteVariableForm


		/// <summary>
		/// Deletes the posted variable from the chosen dataset and, if that row was removed, every
		/// Backpacks entry with its VarID. It then shows the menu that matches the user's Level.
		/// </summary>
		public void deleteVariable (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// extract the delete specs from the form
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// The posted VarID is parsed where it enters SQL; a missing value becomes NULL and
			// deletes nothing.
			string sVarID = request["VarID"];

			// The chosen dataset is required because it limits the delete below.
			string sDataset = (string)userHash["Dataset"];
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";

				AppendHtmlTotalFeedbackMessage ("No Dataset", "No dataset is specified in the", sBackpackConfigLink+" section of the style editor.", "", "", userHash, responseBodyArrayList);
				return;
			}
			
			// delete the variable from the variables table
			string sql = null;
			// Requiring both VarID and the chosen DatasetID means a VarID from another dataset
			// deletes nothing and takes the failure branch.
			sql = "delete from Variables where VarID = " + ToSqlIntegerLiteral(sVarID)
					+ " and DatasetID = " + ToSqlIntegerLiteral(sDataset);

			int iAffectedRows = SubmitSQLExecuteNonQuery (sql, userHash);
			// Backpacks entries are removed only after the Variables row was deleted, and the
			// count of that second delete is ignored.
			if (iAffectedRows != 0)
			{
				// delete the corresponding entries in the backpack table for these variables
				sql = "delete from Backpacks where VarID = " + ToSqlIntegerLiteral(sVarID);
				SubmitSQLExecuteNonQuery (sql, userHash);

				AppendHtmlHeading ("Variable Deleted", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The variable has been deleted", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "from the dataset and from", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "all of the user backpacks.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else  // no decode needed
			{
				AppendHtmlHeading ("Dataset Not Deleted", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "An error has occurred.", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The variable was not deleted.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			AppendHtmlBreak (responseBodyArrayList);

			// The same Level split as the other variable handlers. No options footer follows the
			// menu on this path.
			int iUserLevel = (int)userHash["Level"];
			if (iUserLevel < 3)
			{
				displayGutsOfSysBackpackMenu (userHash, responseBodyArrayList);
			}
			else
			{
				displayGutsOfInstrBackpackMenu (userHash, responseBodyArrayList);
			}
		}  // end of deleteVariable


		/// <summary>
		/// First step of the variable edit. The form posts a VarID to the query word
		/// reconfigureSpecificVariable, which then shows the variable's current settings.
		/// </summary>
		public void displayReconfigureVariableForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// A dataset must be chosen before the reconfigure flow can start, matching the check
			// in the later steps.
			string sDataset = (string)userHash["Dataset"];
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";

				AppendHtmlTotalFeedbackMessage ("No Dataset", "No dataset is specified in the", sBackpackConfigLink+" section of the style editor.", "", "", userHash, responseBodyArrayList);
				return;
			}

			AppendHtmlHeading ("Reconfigure an Existing Variable", true, false, 2, userHash, responseBodyArrayList);

			string sCellPadding = (string)userHash["ColCellPadding"];
			int iPadding = 0;
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				iPadding = Convert.ToInt32(sCellPadding);
			}
			string sFillColor1 = (string)userHash["FillColor1"];

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			// The form is opened inside the frame, and both are concluded at the end of the
			// method.
			BeginHtmlForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?reconfigureSpecificVariable", responseBodyArrayList);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the variable you want", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);

			BeginHtmlSizedTable (true, 1, 0, iPadding, 0, "", sFillColor1, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Variable", false, responseBodyArrayList);
			// The dropdown lists VarID values labelled by VarName. The filter argument is empty,
			// unlike the one in the delete form.
			AppendHtmlDropdownMenuFedFromTable ("VarID", 1, "Variables", "", "", "VarID", "", "", "VarName", "", "", "", "", "", "", "", "",
					60, userHash, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
			
			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlSubmitButton ("Reconfigure", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayReconfigureVariableForm


		/// <summary>
		/// Second step of the variable edit. It reads the current VarName, Access and Type for the
		/// posted VarID and writes a prefilled form that posts to the query word
		/// reconfigureVariable.
		/// </summary>
		public void displayReconfigureSpecificVariableForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// verify that a dataset was selected on the backpack panel of the style editor
			string sDataset = (string)userHash["Dataset"];
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";

				AppendHtmlTotalFeedbackMessage ("No Dataset", "No dataset is specified in the", sBackpackConfigLink+" section of the style editor.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// extract the variable's ID
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// VarID is parsed only where it enters SQL. The raw value is also carried forward in
			// the form field further down.
			string sVarID = request["VarID"];

			// read the current settings of the variable from database,
			// for presentation to the user
			string sVarName = "";
			string sAccess = "";
			string sType = "";
			// If the query fails or returns no row, the three values stay empty. The page still
			// renders, with a blank name and no Access or Type option preselected.
			string sql = "Select VarName, Access, Type from Variables where VarID = " + ToSqlIntegerLiteral(sVarID);
			SqlDataReader dr = SubmitSqlExecuteReader (sql, true, userHash);
			// The reader is closed whether or not a row was read.
			if (dr != null)
			{
				if (dr.Read())
				{
					sVarName = (string)dr["VarName"];
					if (sVarName != null)
					{
						sVarName = sVarName.Trim ();
					}
					else
					{
						sVarName = "";
					}
					// Access and Type are turned into strings so they can be compared with the
					// option values "1" to "3" below.
					sAccess = ""+(int)dr["Access"];
					sType = ""+(int)dr["Type"];
				}
				dr.Close ();
			}

			// Unlike the dataset version, this method writes the form even when no row was found.
			AppendHtmlHeading ("Reconfigure a Variable", true, false, 2, userHash, responseBodyArrayList);

			string sCellPadding = (string)userHash["ColCellPadding"];
			int iPadding = 0;
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				iPadding = Convert.ToInt32(sCellPadding);
			}
			string sFillColor1 = (string)userHash["FillColor1"];

			// submit the form
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			BeginHtmlForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?reconfigureVariable", responseBodyArrayList);

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the variable named:", true, responseBodyArrayList);
			// VarName is stored hex-coded, so it is converted back to characters for the quoted
			// display and for the editable field.
			string sText = "\"" + ConvertHtmlHexCodesToChars(sVarName, false) + "\"";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Use the fields below to reconfigure the settings for this variable.", true, responseBodyArrayList);
			// This field carries the VarID back with the submitted form, because
			// reconfigureVariable reads request["VarID"].
			AppendHtmlField (null, 3, "VarID", ""+sVarID, 0, 0, true, responseBodyArrayList);

			// input area
			BeginHtmlSizedTable (true, 1, 0, iPadding, 0, "", sFillColor1, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Var Name:", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			// The field is named VarName here, not Name as in the create form, because
			// reconfigureVariable reads request["VarName"].
			AppendHtmlField ("", 1, "VarName", ConvertHtmlHexCodesToChars(sVarName, false), 40, 80, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);

			// Access
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Access:", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			BeginHtmlDropdownMenu("Access", 1, responseBodyArrayList);
			// Each option is preselected only when its value string equals the stored code. For
			// example, an Access of 2 marks "Student may view name". A code outside 1 to 3 selects
			// no option, and the browser then shows the first one.
			bool bSelected = false;
			if (sAccess.Equals("1")) { bSelected = true; }
			AppendHtmlDropdownMenu ("1", "Student may view contents", bSelected, responseBodyArrayList);
			bSelected = false;
			if (sAccess.Equals("2")) { bSelected = true; }
			AppendHtmlDropdownMenu ("2", "Student may view name", bSelected, responseBodyArrayList);
			bSelected = false;
			if (sAccess.Equals("3")) { bSelected = true; }
			AppendHtmlDropdownMenu ("3", "Hidden from student", bSelected, responseBodyArrayList);
			ConcludeHtmlDropdownMenu (responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			// Type: numeric, alphanumeric, file
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Type:", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			// Type uses the same select-by-equal-string pattern as Access, reusing bSelected after
			// each reset.
			BeginHtmlDropdownMenu("Type", 1, responseBodyArrayList);
			bSelected = false;
			if (sType.Equals("1")) { bSelected = true; }
			AppendHtmlDropdownMenu ("1", "Numeric", bSelected, responseBodyArrayList);
			bSelected = false;
			if (sType.Equals("2")) { bSelected = true; }
			AppendHtmlDropdownMenu ("2", "Alphanumeric string", bSelected, responseBodyArrayList);
			bSelected = false;
			if (sType.Equals("3")) { bSelected = true; }
			AppendHtmlDropdownMenu ("3", "File", bSelected, responseBodyArrayList);
			ConcludeHtmlDropdownMenu (responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlNewParagraph (responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "To register the changes, click the Reconfigure button.", true, responseBodyArrayList);
			AppendHtmlSubmitButton ("Reconfigure", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayReconfigureSpecificVariableForm



		/// <summary>
		/// Renames and re-codes a variable in the chosen dataset. It refuses a name that another
		/// variable there already uses, updates the Variables row, copies a changed name into
		/// Backpacks, and then shows the menu that matches the user's Level.
		/// </summary>
		public void reconfigureVariable (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// verify that a dataset was selected on the backpacks panel of the style editor
			string sDataset = (string)userHash["Dataset"];
			if (sDataset == null || sDataset.Equals("") || sDataset.Equals("0"))
			{
				string sBackpackConfigLink = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?EditStyle#Backpacks\">backpack</a>";

				AppendHtmlTotalFeedbackMessage ("No Dataset", "No dataset is specified in the", sBackpackConfigLink+" section of the style editor.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// extract the new settings from the form
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// VarName, Access and Type come from the form written by
			// displayReconfigureSpecificVariableForm, and VarID from that form's carried field.
			string sVarID = request["VarID"];
			string sVarName = request["VarName"];
			string sAccess = request["Access"];
			string sType = request["Type"];

			// check variable name against other variables in database:
			// the new name must not be identical to a different variable's
			bool bOkToApplyOper = true;
			string sql = null;
			// The query looks for a different variable (VarID <>) in the same dataset with the new
			// coded name, so keeping a variable's own name is not a clash. If VarID does not
			// parse, "VarID <> NULL" is true for no row and no clash is found.
			sql = "select * from Variables where VarName = '"
				+ ConvertCriticalCharsToHtmlHexCodes(sVarName.ToString())
				+ "' and DatasetID = " + ToSqlIntegerLiteral(sDataset) + " and VarID <> " + ToSqlIntegerLiteral(sVarID);
			SqlDataReader dr1 = SubmitSqlExecuteReader(sql, true, userHash);
			if (dr1 != null)
			{
				// One matching row is enough. The clash message is written here, and
				// bOkToApplyOper is cleared so the update is skipped while the menu footer below
				// is still written.
				if (dr1.Read())
				{
					string vNewName = "The variable could not be named \"";
					vNewName += HttpUtility.HtmlEncode(sVarName) + "\" because another variable has this name.";
					AppendHtmlHeading ("Variable Not Modified", true, false, 2, userHash, responseBodyArrayList);

					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, vNewName, true, responseBodyArrayList);
					vNewName = "Variable names must be unique within each dataset.";
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, vNewName, true, responseBodyArrayList);
					ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
					// The reader is closed after this flag is set, whether or not a clash was
					// found.
					bOkToApplyOper = false;
				}
				dr1.Close ();
			}

			// check whether the changed name matches a backpack entry:
			// if so, update the denormalized backpack entry
			if (bOkToApplyOper == true)
			{
				// find the current variable name
					string vCurrentName = GetVarNameFromVariables (sVarID, userHash, responseBodyArrayList);

					// update the variables table
					bool bChangedNameMatchesABackpackEntry = false;
					// The stored name and the new name are compared in the same coded form. The
					// flag is set only when the name really changes, and only then is the copy of
					// the name in Backpacks refreshed below. A name that does not change leaves
					// Backpacks untouched.
					if (!vCurrentName.Equals(ConvertCriticalCharsToHtmlHexCodes(sVarName.ToString())))
					{
						bChangedNameMatchesABackpackEntry = true;
					}
					sql = null;
					// The update is limited to the chosen dataset as well as the VarID, so zero
					// affected rows means the ID was not found in this dataset.
					sql = "update Variables set VarName = '"
							+ ConvertCriticalCharsToHtmlHexCodes(sVarName.ToString())
							+ "', Access = " + ToSqlIntegerLiteral(sAccess) + ", Type = " + ToSqlIntegerLiteral(sType)
							+ " where VarID = " + ToSqlIntegerLiteral(sVarID) + " and DatasetID = " + ToSqlIntegerLiteral(sDataset);
					// iAffectedRows is reused below for the Backpacks update, but only this first
					// count decides which message is shown.
					int iAffectedRows = SubmitSQLExecuteNonQuery (sql, userHash);
					if (iAffectedRows != 0)
					{
						if (bChangedNameMatchesABackpackEntry)
						{
							// Backpacks holds its own copy of VarName, so a rename is copied there
							// as well. The name is written with single quotes doubled; for
							// example, O'Neil becomes 'O''Neil', which SQL reads back as O'Neil.
							sql = "update Backpacks set VarName = '" + sVarName.Replace("'", "''") + "' where VarID = " + ToSqlIntegerLiteral(sVarID);
							iAffectedRows = SubmitSQLExecuteNonQuery (sql, userHash);
						}

						String sText;
						sText = "The variable named \"";
						// The new name is HTML-encoded before it goes into the success text.
						sText += HttpUtility.HtmlEncode(sVarName) + "\" has been updated.";
						AppendHtmlHeading ("Variable Modified", true, false, 2, userHash, responseBodyArrayList);

						BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
						AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
						ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
					}
					else  // no decode needed
					{
						string sText = "Variable "+HttpUtility.HtmlEncode(sVarID)+"does not exist, so it was not updated.<p>";
						AppendHtmlHeading ("Variable Not Modified", true, false, 2, userHash, responseBodyArrayList);

						BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
						AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
						ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
					}
			}
			AppendHtmlBreak (responseBodyArrayList);

			// The menu is chosen by Level on every path, including a name clash, so the user can
			// go straight back to the variable actions.
			int iUserLevel = (int)userHash["Level"];
			if (iUserLevel < 3)
			{
				displayGutsOfSysBackpackMenu (userHash, responseBodyArrayList);
			}
			else
			{
				displayGutsOfInstrBackpackMenu (userHash, responseBodyArrayList);
			}
			AppendHtmlTransparentSpacer(11, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of reconfigureVariable



		// displayMenuOfDatasets
		// This method creates a pull-down list of options for selecting a dataset.
		// The menu's user interface name is sMenuName.
		// The selected dataset will be the one indicated by sDatasetID.
		// --------------------------------------------------------------
		public void displayMenuOfDatasets (string sMenuName, string sDatasetID,
				Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// select the dataset ID table and dataset title columns from the table
			ArrayList alTitles = new ArrayList ();
			// alTitles, alIDs and alOwners are filled in step, so index i refers to the same
			// dataset in each list. includes is filled later at the same indexes.
			ArrayList alIDs = new ArrayList ();
			ArrayList alOwners = new ArrayList ();
			ArrayList includes = new ArrayList ();
			string sqlString = "";
			int iDatasetID = 0;

			// All datasets are read sorted by Title, so the menu is alphabetical.
			sqlString = "Select * from Datasets order by Title";
			SqlDataReader dr = SubmitSqlExecuteReader (sqlString, true, userHash);

			if (dr != null)
			{
				// repeat below once for each dataset (record) in the datasets view
				while (dr.Read ())
				{
					// DatasetID and OwnerID are unboxed as ints, and each title is trimmed, so
					// padding from the column does not appear in the menu.
					iDatasetID = (int)dr["DatasetID"];
					int iOwnerID = (int)dr["OwnerID"];
					string sDatasetTitle = (string)dr["Title"];
					if (sDatasetTitle != null)
					{
						sDatasetTitle = sDatasetTitle.Trim();
					}
					else
					{
						sDatasetTitle = "";
					}
					// Rows whose OwnerID is 0 or negative are left out of all three lists and
					// never appear in the menu, even when they are the current choice.
					if (iOwnerID > 0)
					{
						alIDs.Add(iDatasetID);
						alOwners.Add(iOwnerID);
						// Titles are stored hex-coded and are converted back to characters here
						// for display.
						alTitles.Add(ConvertHtmlHexCodesToChars(sDatasetTitle, false));
					}
				}
				dr.Close ();
			}

			// Permission is checked in a second pass, after the reader is closed, because
			// currenUserIsPermittedAccessToDataset runs its own queries through
			// getOwnerIDofDataset. includes receives 1 or 0 for each dataset.
			int i = 0;
			if (alIDs.Count > 0)
			{
				for (i = 0; i < alIDs.Count; i++)
				{
					// Each ID is checked on its own, so a menu of n datasets costs n permission
					// checks, each with its own lookups.
					iDatasetID = (int)alIDs[i];
					if (currenUserIsPermittedAccessToDataset(iDatasetID, userHash, responseBodyArrayList))
					{
						includes.Add(1);
					}
					else
					{
						includes.Add(0);
					}
				}
			}

			// create the dropdown menue
			BeginHtmlDropdownMenu (sMenuName, 1, responseBodyArrayList);

			// add the no-dataset dropdown item
			bool bSelected = false;
			// "No dataset" with value 0 is always the first option. It is selected when sDatasetID
			// is null, empty or "0", the same values the other methods treat as no dataset.
			if (sDatasetID == null || sDatasetID.Equals("") || sDatasetID.Equals("0"))
			{
				bSelected = true;
			}
			AppendHtmlDropdownMenu ("0", "No dataset", bSelected, responseBodyArrayList);

			// add other dropdown items
			if (alTitles.Count > 0)
			{
				for (i = 0; i < alTitles.Count; i++)
				{
					string sMenuItemTextToDisplay = (string)alTitles[i];
					int iMenuItemIDvalue = (int)alIDs[i];

					bSelected = false;
					bool bDataset = true;
					// The dataset that is already chosen is always listed and selected, even when
					// includes holds 0 for it. Other datasets appear only when includes holds 1.
					// Example: with sDatasetID "7" and neither dataset permitted, dataset 7 is
					// listed and selected while dataset 9 is left out.
					if (sDatasetID != null && sDatasetID.Equals(iMenuItemIDvalue.ToString()))
					{
						bSelected = true;
					}
					else
					{
						// includes is read at the same index as alIDs and alTitles, so the three
						// lists must stay the same length.
						int iPermission = (int)includes[i];
						if (iPermission == 0)
						{
							bDataset = false;
						}
					}
					iDatasetID = (int)alIDs[i];
					if (bDataset == true)
					{
						// The option value is the numeric ID as text, so a later call can match it
						// against sDatasetID.
						AppendHtmlDropdownMenu (iDatasetID.ToString(), sMenuItemTextToDisplay, bSelected, responseBodyArrayList);
					}
				}
			}

			// conclude the dropdown menu
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
		}  // end of displayMenuOfDatasets



		// currenUserIsPermittedAccessToDataset
		// This method determines whether the authenticated user is
		// allowed to access the passed-in datasetID for creating, modifying, or deleting
		// backpack variables.  Returns true if this user is allowed.
		// --------------------------------------------------------------
		public bool currenUserIsPermittedAccessToDataset (int intDatasetID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// abort the operation if the current user is not permitted
			int ownerID = getOwnerIDofDataset (intDatasetID, userHash, responseBodyArrayList);
			// Access is granted by the first of four tests that passes: the owner's type is 1 or
			// 2; the current user is the owner; the user and the owner are both team teachers in
			// the current course; or the user's own Type is 2 or less. A dataset with no row gives
			// ownerID 0.
			int ownerType = GetUserTypeOfUserID (ownerID, userHash, responseBodyArrayList);
			if (ownerType == 1 || ownerType == 2)
			{
				return true;
			}

			// ID, Type and Course are unboxed from userHash as ints, so these keys must be present
			// and hold ints for the check to run.
			int userID     = (int)userHash["ID"];
			if (userID == ownerID)
			{
				return true;
			}

			// abort the operation if the current user lacks permission
			int iUserType = (int)userHash["Type"];
			// The course used is the one in userHash, so a team-teacher grant applies only to the
			// course the user currently has open.
			int intCourseID  = (int)userHash["Course"];
			// IsUserTeamTeacherInCourse is called once for each of the two users, with the same
			// course, and both calls must return true.
			if (IsUserTeamTeacherInCourse (intCourseID, userID, userHash, responseBodyArrayList) &&
					IsUserTeamTeacherInCourse (intCourseID, ownerID, userHash, responseBodyArrayList))
			{
				return true;
			}

			// abort the operation if the current user is not the instructor or team teacher
			if (iUserType <= 2)
			{
				return true;
			}

			// Reached only when all four tests fail.
			return false;
		}  // end of currenUserIsPermittedAccessToDataset



		// getOwnerIDofDataset
		public int getOwnerIDofDataset (int intDatasetID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The result stays 0 when the scalar query yields null. intDatasetID is already an
			// int, so it is concatenated directly without ToSqlIntegerLiteral.
			int ownerID = 0;
			// Only the OwnerID column is selected, so SubmitSqlExecuteScalar returns that single
			// value.
			string sqlString = "Select OwnerID from Datasets where DatasetID = " + intDatasetID;
			object objResult = SubmitSqlExecuteScalar (sqlString, userHash);
			if (objResult != null)
			{
				ownerID = (int)objResult;
			}

			return ownerID;
		}  // end of getOwnerIDofDataset


		/// <summary>
		/// Reads URL and Frame1 to Frame6 from the request and echoes them in one feedback message.
		/// </summary>
		public void CaptureFrameToBackpack (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// convert request to table row format
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// Only URL is required; any of the six frame values may be absent and then shows as
			// empty.
			string sURL = request["URL"];
			string sFrame1 = request["Frame1"];
			string sFrame2 = request["Frame2"];
			string sFrame3 = request["Frame3"];
			string sFrame4 = request["Frame4"];
			string sFrame5 = request["Frame5"];
			string sFrame6 = request["Frame6"];

			// check that all fields are filled
			bool bIncompleteForm = false;
			// A missing or empty URL stops the method with its own feedback message.
			if (sURL == null || sURL.Length == 0)
			{
				bIncompleteForm = true;
			}
			if (bIncompleteForm)
			{
				AppendHtmlTotalFeedbackMessage ("Capture Frame to Backpack", "A field was left blank on the capture frame to backpack form.", "The frame cannot be captured.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// display the submitted form data
			string sFrameList1 = "frame1 = " + HttpUtility.HtmlEncode(sFrame1) + " "
					+ "frame2 = " + HttpUtility.HtmlEncode(sFrame2) + " "
					+ "frame3 = " + HttpUtility.HtmlEncode(sFrame3);
			// Every posted value is HTML-encoded before it is placed in the message, so markup in
			// a field shows as plain text. The six values are split over two lines of three.
			string sFrameList2 = "frame4 = " + HttpUtility.HtmlEncode(sFrame4) + " "
					+ "frame5 = " + HttpUtility.HtmlEncode(sFrame5) + " "
					+ "frame6 = " + HttpUtility.HtmlEncode(sFrame6);
			AppendHtmlTotalFeedbackMessage ("Capture Frame to Backpack", "The URL to be captured is:", HttpUtility.HtmlEncode(sURL), sFrameList1, sFrameList2, userHash, responseBodyArrayList);
		}  // end of CaptureFrameToBackpack


// capturing and extracting files for honors students
// --------------------------------------------------------------------
		public void displayUploadToBackpackForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// verify that the current user has an ID to use for the upload
			int studentID = (int)userHash["ID"];

			// extract formatting from style
			string sCellPadding = (string)userHash["ColCellPadding"];
			int iPadding = 0;
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				iPadding = Convert.ToInt32(sCellPadding);
			}

			string sText = null;

			// submit the form
			BeginHtmlMultipartForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?UploadToBackpack", userHash, responseBodyArrayList);

			// A multipart form is needed so the browser can send the file chosen in the
			// UploadedFile input. The form posts to the query word UploadToBackpack.
			AppendHtmlHeading("Upload a File Into Your Backpack", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			sText = "To upload a file from your local computer to your backpack,";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "type the file's complete drive/path/filename into the box below,";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "or click the Browse button to get your computer to help you find the file.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			// attach a file for uploading
			sText = "<input name=\"UploadedFile\" type=\"file\" value=\"\">";
			// The file input is written as raw HTML through AppendHtmlText. Its name,
			// UploadedFile, must match request.Files["UploadedFile"] in UploadToBackpack.
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "If you want the file uploaded to a folder inside your backpack,";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "enter the name of the folder into the following field:";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			// Directory is an optional subfolder path. UploadToBackpack splits it on "/" before
			// creating folders.
			AppendHtmlField ("", 1, "Directory", null, 48, 256, true, responseBodyArrayList);

			sText = "If the folder does not exist, Serf will create it for you.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			
			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

			sText = "Click the Upload button when you are ready to upload the file.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			AppendHtmlSubmitButton ("Upload", false, responseBodyArrayList);

			// create the backpack directory if necessary
			string sDirectory = c.sSerfBackpackDirectory;
			// The user's folder is User<ID> under sSerfBackpackDirectory, for example User42\.
			// CreateDirectory does nothing if the folder already exists, so showing the form is
			// enough to make sure it is there.
			sDirectory = c.sSerfBackpackDirectory + "User" + studentID + "\\";
			Directory.CreateDirectory (sDirectory);

			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
			// The links let the user switch between viewing, downloading and uploading without
			// going back to a menu.
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ViewBackpack\">View Backpack</a>";
			sText = sText + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayUploadToBackpackForm
		
		
		
		/// <summary>
		/// Writes the form that posts a WebAddress, a Filename and an optional Directory to the
		/// query word DownloadToBackpack. It also makes sure the user's folder exists.
		/// </summary>
		public void displayDownloadToBackpackForm (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// verify that the current user has an ID to use for the upload
			int studentID = (int)userHash["ID"];

			// extract formatting from style
			string sCellPadding = (string)userHash["ColCellPadding"];
			int iPadding = 0;
			if (sCellPadding != null && String.Compare(sCellPadding, "") != 0)
			{
				iPadding = Convert.ToInt32(sCellPadding);
			}

			string sText = null;

			// submit the form
			BeginHtmlMultipartForm ("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?DownloadToBackpack", userHash, responseBodyArrayList);

			// The form is multipart, like the upload form, although it holds only text fields.
			AppendHtmlHeading("Download a File Into Your Backpack", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			sText = "To download a file from the Internet into your backpack,";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "type the file's complete Web address into the box below.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "Most Web addresses begin with http:// so that much has been filled in for you.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			AppendHtmlField ("", 1, "WebAddress", "http://", 60, 255, true, responseBodyArrayList);

			sText = "What name or title do you want this file to have in your backpack?";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "Type the name or title into this box:";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			// Filename becomes the stored file's name under the chosen folder. DownloadToBackpack
			// checks it against the backpack root before writing.
			AppendHtmlField ("", 1, "Filename", "", 44, 255, true, responseBodyArrayList);

			sText = "If you want the file downloaded to a folder inside your backpack,";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			sText = "enter the name of the folder into the following field:";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			// Unlike the upload form's field, this Directory value is split on backslashes by
			// DownloadToBackpack.
			AppendHtmlField ("", 1, "Directory", null, 44, 256, true, responseBodyArrayList);

			sText = "If the folder does not exist, Serf will create it for you.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);

			sText = "Click the Download button when you are ready to download the file.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			AppendHtmlSubmitButton ("Download", false, responseBodyArrayList);

			// create the backpack directory if necessary
			string sDirectory = c.sSerfBackpackDirectory;
			// Same per-user folder as the upload form, created here if it is missing.
			sDirectory = c.sSerfBackpackDirectory + "User" + studentID + "\\";
			Directory.CreateDirectory (sDirectory);

			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ViewBackpack\">View Backpack</a>";
			sText = sText + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			ConcludeHtmlForm (true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of displayDownloadToBackpackForm
		
		
		
		/// <summary>
		/// Saves one posted file into the user's backpack folder, or into a subfolder of it. Checks
		/// run in this order: course permission, a file name, the size limit, whether uploads are
		/// allowed, the user's quota, and whether each folder and the final path lie inside the
		/// backpack.
		/// </summary>
		public void UploadToBackpack (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// verify that the user had permission to access this course
			// for which the backpack will be modified
			int intCourseID = (int)userHash["Course"];
			// The folder is chosen by the requester's own ID, so a user can only upload into their
			// own backpack.
			int self = (int)userHash["ID"];
			// Records is created only to reuse its grades-permission check for the current course.
			Records records = new Records ();
			if (!records.isThisUserPermittedAccessToGradesInCourse(intCourseID, userHash,responseBodyArrayList))
			{
				AppendHtmlTotalFeedbackMessage ("Access to Web Space Denied", "You are not authorized to upload files to the Backpack space for this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);
				return;
			}

			string sText = "";

			// extract the directory name from the html form
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// Directory may be null or empty, and then the file goes straight into the backpack
			// root.
			string sDirectory = request["Directory"];
			
			// extract the file for uploading from the html form
			HttpPostedFile uploadedFile = request.Files[("UploadedFile")];
			// FileName is whatever the browser sent, which may be a full client path; it is
			// reduced to the last part further down.
			string realFullFileName = uploadedFile.FileName;

			// abort if the filename is empty
			bool bIncompleteForm = false;
			// An empty FileName means no file was chosen in the form, so nothing is saved.
			if (realFullFileName == null || realFullFileName.Length == 0)
			{
				bIncompleteForm = true;
			}
			if (bIncompleteForm)
			{
				AppendHtmlTotalFeedbackMessage ("File Not Uploaded", "The file was not uploaded because the filename field was empty.", "", "", "", userHash, responseBodyArrayList);
				return;
			}

			// check that the file size does not exceed the configured maximum size
			if (uploadedFile.InputStream.Length > c.iMaxUploadFileSize)
			{
				// A file larger than iMaxUploadFileSize bytes is refused before anything is
				// written. A file of exactly that size is allowed.
				sText = "The maximum size permitted on this server is " + c.iMaxUploadFileSize + " bytes.";
				AppendHtmlTotalFeedbackMessage ("File Is Too Large", "You cannot upload this file because your file is too large.", sText, "You need to reduce the size of the file, or talk with your system administrator", "about what to do, since the file is too big right now.", userHash, responseBodyArrayList);
				return;
			}

			// forbid the request if the server does not allow uploads
			if (!c.bAllowWebsiteUploads)
			{
				// This check comes after the size test, so an oversized file on a server that
				// disallows uploads gets the size message first.
				AppendHtmlTotalFeedbackMessage ("Unsupported Feature", "The Upload File option has been disabled on this server.", "If you think it should be supported, contact your Serf system administrator.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// create the backpack directory if necessary
			string sDirPath = c.sSerfBackpackDirectory;
			// The root is built with "/" separators. On Windows, GetFullPath inside
			// IsPathInsideFolder treats "/" and "\" alike, so the containment checks still compare
			// correctly.
			sDirPath = c.sSerfBackpackDirectory + "User" + self + "/";
			// rootLength is the length of the root prefix. It is used later to cut that prefix off
			// the saved path for the success message.
			int rootLength = sDirPath.Length;
			string sBackpackRoot = sDirPath;
			// Creating the root first means the later folder checks and SaveAs have a parent to
			// work under.
			Directory.CreateDirectory (sDirPath);

			// calculate how many bytes the user has uploaded up to now
			SystemRequest systemRequest = new SystemRequest ();
			// The quota check uses the bytes uploaded before this file, since nothing has been
			// saved yet.
			long bytesUploadedSoFar = systemRequest.getBytesUploadedByCurrentUserSoFar (userHash, responseBodyArrayList);

			// check that the user is not over quota
			if (bytesUploadedSoFar > c.iMaxUploadBytesPerAuthor)
			{
				// Refusal needs a total strictly greater than iMaxUploadBytesPerAuthor, so a user
				// exactly at the limit can still upload one more file.
				sText = "The current limit on this server is " + c.iMaxUploadBytesPerAuthor + " bytes.";
				AppendHtmlTotalFeedbackMessage ("File Upload Limit Exceeded", "You have exceeded the maximum number of bytes allowed for users", "to upload on this server.  Try deleting some of the files you no longer need.", sText, "If you think the limit should be increased, contact your Serf system administrator.", userHash, responseBodyArrayList);
				return;
			}

			// build subfolders to appear under the backpack directory
			if (sDirectory != null && sDirectory.Trim ().Length > 0)
			{
				// Surrounding spaces are trimmed and trailing slashes removed, so the last segment
				// is never empty. "docs/" becomes "docs".
				string temp = sDirectory.Trim ();
				while (temp.EndsWith ("/"))
					temp = temp.Substring (0, temp.Length-1);

				// make each subfolder in this path that does not yet exist
				bool done0 = false;
				// Each pass takes the text up to the next "/" and removes it from temp, until no
				// "/" is left.
				while (!done0)
				{
					// A leading or doubled slash gives an index of 0, and that empty segment is
					// skipped. Example: "a//b" creates root/a, skips the empty piece, then reaches
					// "b" in the else branch, which adds "/" and creates root/a/b.
					int iSlashLocation = temp.IndexOf ("/");

					if (iSlashLocation != -1)
					{
						// Only non-empty segments are appended and checked.
						if (iSlashLocation != 0)
						{
							// the first char is not a forward slash, so use the subfolder
							sDirPath += temp.Substring (0, iSlashLocation);
							// Each segment is checked against the backpack root before the folder
							// is created, so a ".." that climbs above the root stops the upload
							// before anything is created.
							if (!IsPathInsideFolder (sBackpackRoot, sDirPath))
							{
								AppendHtmlTotalFeedbackMessage ("File Not Uploaded", "The folder name you entered points outside your backpack.", "", "", "", userHash, responseBodyArrayList);
								return;
							}
							Directory.CreateDirectory (sDirPath);
						}
						temp = temp.Substring (iSlashLocation+1);
					}
					else
					{
						// The last segment, after the final "/", is joined with a separating "/"
						// so it does not run into the previous name.
						if (temp.Length > 0)
						{
							if (! sDirPath.EndsWith ("/"))
							{
								sDirPath += "/";
							}
							sDirPath += temp;
							// The full folder path is checked once more before it is created.
							if (!IsPathInsideFolder (sBackpackRoot, sDirPath))
							{
								AppendHtmlTotalFeedbackMessage ("File Not Uploaded", "The folder name you entered points outside your backpack.", "", "", "", userHash, responseBodyArrayList);
								return;
							}
							Directory.CreateDirectory (sDirPath);
						}
						done0 = true;
					}
				}
			}  // end of if we need to build subdirectories

			// extract just the Filename from the uploaded file's full filename path
			string justFilename = realFullFileName;
			// The loop removes everything up to each backslash in turn, until none is left.
			bool done = false;
			while (!done)
			{
				// A browser may send a full client path such as C:\docs\a.txt. Removing everything
				// through each backslash leaves a.txt, and a name with no backslash is kept as it
				// is.
				int iSlashLocation = justFilename.IndexOf ("\\");

				if (iSlashLocation != -1)
				{
					justFilename = justFilename.Substring (iSlashLocation+1);
				}
				else
				{
					done = true;
				}
			}

			// save the file in the backpack directory
			string fileNameForWriting = sDirPath;
			// A separator is added only if needed, so root/ and root/docs both end in exactly one
			// "/" before the name.
			if (! fileNameForWriting.EndsWith ("/"))
			{
				fileNameForWriting += "/";
			}
			fileNameForWriting += justFilename;
			// The final path is checked again because the file name itself can climb: a name such
			// as "../x" resolves outside the backpack and is refused.
			if (!IsPathInsideFolder (sBackpackRoot, fileNameForWriting))
			{
				AppendHtmlTotalFeedbackMessage ("File Not Uploaded", "The file name points outside your backpack.", "", "", "", userHash, responseBodyArrayList);
				return;
			}
			if (uploadedFile != null)
			{
				// An existing file with the same name is deleted first, so uploading it again
				// replaces it.
				if (File.Exists (fileNameForWriting))
				{
					File.Delete (fileNameForWriting);
				}

				// SaveAs writes the posted content to the checked path.
				uploadedFile.SaveAs (fileNameForWriting);

				AppendHtmlHeading ("File Uploaded Successfully", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Your file uploaded successfully into your backpack, where its filename is:", true, responseBodyArrayList);
				
				// Cutting off rootLength characters shows the path relative to the backpack. For
				// example, root User42/ with docs/a.txt shows "docs/a.txt".
				string sJustPath = "" + fileNameForWriting.Substring (rootLength);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sJustPath, true, responseBodyArrayList);

				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ViewBackpack\">View Backpack</a>";
				sText = sText + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
				sText = sText + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading ("File Upload Failed", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "No file was attached to the request, so nothing was uploaded.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of UploadToBackpack



		/// <summary>
		/// Fetches a file into the user's backpack, either from a path inside that backpack or from
		/// a web address, and writes it under the typed Filename. The size limit, upload switch,
		/// quota and path checks follow the same order as in UploadToBackpack, except that the
		/// source is read first.
		/// </summary>
		public void DownloadToBackpack (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// verify that the user had permission to access this course
			// for which the backpack will be modified
			int intCourseID = (int)userHash["Course"];
			int self = (int)userHash["ID"];
			Records records = new Records ();
			if (!records.isThisUserPermittedAccessToGradesInCourse(intCourseID, userHash,responseBodyArrayList))
			{
				AppendHtmlTotalFeedbackMessage ("Access to Web Space Denied", "You are not authorized to download files to the Backpack space for this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);
				return;
			}

			string sText = "";

			// extract the directory name from the html form
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// WebAddress is either a URL or a local path, and the branch below decides which.
			// Filename names the stored copy.
			string sWebAddress = request["WebAddress"];
			string sFilename = request["Filename"];
			string sDirectory = request["Directory"];

			// abort if the filename is empty
			bool bIncompleteForm = false;
			// WebAddress and Filename are both required; Directory is optional.
			if (sWebAddress == null || sWebAddress.Length == 0
					|| sFilename == null || sFilename.Length == 0)
			{
				bIncompleteForm = true;
			}
			if (bIncompleteForm)
			{
				AppendHtmlTotalFeedbackMessage ("File Not Uploaded", "The file was not uploaded because a required field was empty.", "", "", "", userHash, responseBodyArrayList);
				return;
			}

			// set up environment for downloading from the web
			ArrayList alFileContents = new ArrayList ();
			// alErrorLog collects the lines shown if the fetch fails. Only the socket branch adds
			// to it.
			ArrayList alErrorLog = new ArrayList ();
			bool bDownloadOK = true;
			ImportExport importExport = new ImportExport ();
			// bDownloadSucceeded stays false when the file is copied locally, and it later chooses
			// the writer's encoding.
			bool bDownloadSucceeded = false;

			// if the file was found in the user's own backpack, use it
			if (File.Exists (sWebAddress) && IsPathInsideFolder (c.sSerfBackpackDirectory + "User" + self + "\\", sWebAddress))
			{
				// A WebAddress naming an existing file inside the user's own backpack is read from
				// disk. Any other value, including a local path outside the backpack, is passed to
				// the socket download.
				GetFileIntoArrayList(sWebAddress, alFileContents);
			}

			// if the file exists on another machine on the web, use that one
			else
			{
				// getFileFromSocketIntoArrayList fills alFileContents and returns whether any data
				// came back.
				bDownloadSucceeded = importExport.getFileFromSocketIntoArrayList(false, sWebAddress, alFileContents, userHash, responseBodyArrayList);
				if (!bDownloadSucceeded)
				{
					// The two messages are kept as separate lines so each appears on its own line
					// in the error frame.
					alErrorLog.Add ("The download source file did not return any data.");
					alErrorLog.Add ("It is either empty, or it does not exist.");
					bDownloadOK = false;
				}
			}  // end of if-else, is the file local or on the web?

			// check whether the download failed
			if (!bDownloadOK)
			{
				// On failure each logged line is printed and the method returns before any size,
				// quota or folder work.
				AppendHtmlHeading ("Download Not Successful", true, false, 2, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				for (int i = 0; i < alErrorLog.Count; i++)
				{
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, (string)alErrorLog[i], true, responseBodyArrayList);
				}
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

				AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			// check that the file size does not exceed the configured maximum size
			int fileSize = 0;
			// The size is the total character count of all lines. The line endings removed from
			// each entry are not counted, so a file of 100 lines gains 100 "\n" characters on disk
			// beyond this count.
			for (int i = 0; i < alFileContents.Count; i++)
			{
				sText = (string)alFileContents[i];
				fileSize += sText.Length;
			}
			// As in UploadToBackpack, only a total strictly greater than iMaxUploadFileSize is
			// refused.
			if (fileSize > c.iMaxUploadFileSize)
			{
				sText = "The maximum file size permitted on this server is " + c.iMaxUploadFileSize + " bytes.";
				AppendHtmlTotalFeedbackMessage ("File Is Too Large", "You cannot download this file because it is too large.", sText, "You need to download a smaller version of the file, or talk with your system administrator", "about what to do, since the file is too big right now.", userHash, responseBodyArrayList);
				return;
			}

			// forbid the request if the server does not allow uploads
			if (!c.bAllowWebsiteUploads)
			{
				// The same upload switch governs both downloads and uploads.
				AppendHtmlTotalFeedbackMessage ("Unsupported Feature", "The Download File option has been disabled on this server.", "If you think it should be supported, contact your Serf system administrator.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// create the backpack directory if necessary
			string sDirPath = c.sSerfBackpackDirectory;
			// Here the root and the Directory splitting use backslashes, where UploadToBackpack
			// uses forward slashes. rootLength and sBackpackRoot serve the same purposes as in
			// that method.
			sDirPath = c.sSerfBackpackDirectory + "User" + self + "\\";
			int rootLength = sDirPath.Length;
			string sBackpackRoot = sDirPath;
			Directory.CreateDirectory (sDirPath);

			// calculate how many bytes the user has uploaded up to now
			SystemRequest systemRequest = new SystemRequest ();
			// The quota is checked against what was stored before this file, as in
			// UploadToBackpack.
			long bytesUploadedSoFar = systemRequest.getBytesUploadedByCurrentUserSoFar (userHash, responseBodyArrayList);

			// check that the user is not over quota
			if (bytesUploadedSoFar > c.iMaxUploadBytesPerAuthor)
			{
				sText = "The current limit on this server is " + c.iMaxUploadBytesPerAuthor + " bytes.";
				AppendHtmlTotalFeedbackMessage ("File Upload Limit Exceeded", "You have exceeded the maximum number of bytes allowed for users", "to upload on this server.  Try deleting some of the files you no longer need.", sText, "If you think the limit should be increased, contact your Serf system administrator.", userHash, responseBodyArrayList);
				return;
			}

			// build subfolders to appear under the backpack directory
			if (sDirectory != null && sDirectory.Trim().Length > 0)
			{
				string temp = sDirectory.Trim ();
				// Trailing backslashes are removed so the last segment is never empty.
				while (temp.EndsWith ("\\"))
					temp = temp.Substring (0, temp.Length-1);

				// make each subfolder in this path that does not yet exist
				bool done0 = false;
				while (!done0)
				{
					// This works like the upload loop, with "\" as the separator. A leading or
					// doubled backslash gives an empty segment, which is skipped.
					int iSlashLocation = temp.IndexOf ("\\");

					if (iSlashLocation != -1)
					{
						if (iSlashLocation != 0)
						{
							// the first char is not a backslash, so use the subfolder
							sDirPath += temp.Substring (0, iSlashLocation);
							// Each segment is checked before its folder is created, so a ".."
							// leaving the backpack stops the download before anything is created.
							if (!IsPathInsideFolder (sBackpackRoot, sDirPath))
							{
								AppendHtmlTotalFeedbackMessage ("Download Failed", "The folder name you entered points outside your backpack.", "", "", "", userHash, responseBodyArrayList);
								return;
							}
							Directory.CreateDirectory (sDirPath);
						}
						temp = temp.Substring (iSlashLocation+1);
					}
					else
					{
						if (temp.Length > 0)
						{
							if (! sDirPath.EndsWith ("\\"))
							{
								sDirPath += "\\";
							}
							sDirPath += temp;
							if (!IsPathInsideFolder (sBackpackRoot, sDirPath))
							{
								AppendHtmlTotalFeedbackMessage ("Download Failed", "The folder name you entered points outside your backpack.", "", "", "", userHash, responseBodyArrayList);
								return;
							}
							Directory.CreateDirectory (sDirPath);
						}
						done0 = true;
					}
				}
			}  // end of if we need to build subdirectories

			// save the file in the backpack directory
			string fileNameForWriting = sDirPath;
			// A backslash is added only if the folder path does not already end in one.
			if (! fileNameForWriting.EndsWith ("\\"))
			{
				fileNameForWriting += "\\";
			}
			fileNameForWriting += sFilename;
			// Filename is typed by the user, so it is checked against the root. A value such as
			// "..\..\x" resolves outside the backpack and is refused.
			if (!IsPathInsideFolder (sBackpackRoot, fileNameForWriting))
			{
				AppendHtmlTotalFeedbackMessage ("Download Failed", "The file name you entered points outside your backpack.", "", "", "", userHash, responseBodyArrayList);
				return;
			}
			// File.Delete does nothing when the file does not exist, so a new name and a
			// replacement follow the same path.
			File.Delete (fileNameForWriting);

			// prepare the file for writing
			FileStream fsWriteToHere = new FileStream (fileNameForWriting, FileMode.OpenOrCreate);
			if (fsWriteToHere == null)
			{
				AppendHtmlTotalFeedbackMessage ("Download Failed", "The download failed because the following file could not be created:", fileNameForWriting, "The filename you specified contains invalid characters.", "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
			}

			// write the contents of the array list to the file, each entry a line that lost its end;
			// from a web server each char is one byte, which Latin-1 writes back as that byte
			try
			{
				StreamWriter sW = new StreamWriter (fsWriteToHere, bDownloadSucceeded ? System.Text.Encoding.GetEncoding (28591) : new System.Text.UTF8Encoding ());
				for (int i = 0; i < alFileContents.Count; i++)
				{
					sText = (string)alFileContents[i];
					sW.Write (sText + "\n");
				}
				// Closing the StreamWriter flushes it and closes the FileStream beneath it. An
				// exception anywhere in the write is caught, and the message shows the path that
				// failed.
				sW.Close ();
			}
			catch
			{
				AppendHtmlTotalFeedbackMessage ("Download Failed", "An error occurred during the writing of the file:", fileNameForWriting, "This indicates a system problem on the server.", "Please tell your server administrator this happened.", userHash, responseBodyArrayList);
				return;
			}

			// The success frame shows the typed Filename and links to view, upload and download
			// again.
			AppendHtmlHeading ("File Downloaded Successfully", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The file downloaded successfully into your backpack, where its filename is:", true, responseBodyArrayList);
			string sJustPath = "" + fileNameForWriting.Substring (rootLength);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sFilename, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
			sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ViewBackpack\">View Backpack</a>";
			sText = sText + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
			sText = sText + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);

			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

		}  // end of DownloadToBackpack


// file structure in the backpack
// ----------------------------------------------
		public void ViewBackpackItem (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Command has the form <word>.<userID>.<item path>, as in the links ViewBackpack and
			// this method build. The text between the first two dots is the owner ID, and
			// everything after the second dot is the item, which may itself contain dots.
			string sURI = (string)userHash["Command"];

			string sSID = "";
			string sItemName = "";
			string sCurrentItemName = "";
			string sCurrentItemFullName = "";
			string sExtension = "";
			string sText = "";

			// No first dot means the command has no ID part.
			int dot1 = sURI.IndexOf(".");
			if (dot1 == -1)
			{
				AppendHtmlTotalFeedbackMessage ("Cannot View Item", "The command is invalid.", "The delimiters cannot be parsed.", "", "", userHash, responseBodyArrayList);
				return;
			}
			int dot2 = sURI.IndexOf(".", dot1+1);
			if (dot2 == -1)
			{
				AppendHtmlTotalFeedbackMessage ("Cannot View Item", "The command is invalid.", "The delimiters cannot be parsed.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// Example: "ViewBackpackItem.42.docs\a.txt" gives sSID "42" and sItemName
			// "docs\a.txt".
			sSID = sURI.Substring(dot1+1, dot2-dot1-1);
			sItemName = sURI.Substring(dot2+1);
			// Empty parts, as in "ViewBackpackItem..x", are refused before any file access.
			if (sSID.Length == 0 || sItemName.Length == 0)
			{
				AppendHtmlTotalFeedbackMessage ("Cannot View Item", "The command did not contain a user ID and an item name.", "Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// verify that the item is owned by
			// the person requesting to see it
			int self = (int)userHash["ID"];
			// The ID in the command must equal the requester's own ID as text, so one user's links
			// do not open another user's folder. "042" fails against 42.
			if (! self.ToString().Equals(sSID))
			{
				AppendHtmlTotalFeedbackMessage ("Cannot View Item", "You are denied access to view this item because you do not own it.", "Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// view the item
			string fullFilename;
			// The path is built from the requester's own ID, not from sSID, although the two are
			// equal once past the check above.
			fullFilename = c.sSerfBackpackDirectory + "User" + self + "\\" + sItemName;
			// Item names may arrive hex-coded, so they are converted to characters before the
			// containment check, which then judges the path that will really be opened.
			fullFilename = ConvertHtmlHexCodesToChars (fullFilename, true);
			if (!IsPathInsideFolder (c.sSerfBackpackDirectory + "User" + self + "\\", fullFilename))
			{
				AppendHtmlTotalFeedbackMessage ("Cannot View Item", "The item name points outside your backpack.", "", "", "", userHash, responseBodyArrayList);
				return;
			}

			// if the item is a file, serve it straight to the browser
			if (File.Exists (fullFilename))
			{
				// The extension is taken from the last dot in the command only when that dot comes
				// after the second one. Example: "...42.docs\a.txt" gives "txt", and an item with
				// no dot gives "".
				int iLastDot = sURI.LastIndexOf (".");
				if (iLastDot > dot2)
				{
					sExtension = sURI.Substring(iLastDot+1);
				}

				// get ready for serve extension
				if (sExtension.Length == 0)
				{
					// An item with no extension is served as html.
					sExtension = "html";
				}

				// serve the file straight to the browser
				WebServerRequest wsrequest = new WebServerRequest ();
				// serveLocalFile is given the path and the extension, and after it returns,
				// responseBodyArrayList is emptied and the method ends with no page markup added.
				wsrequest.serveLocalFile (fullFilename, sExtension, userHash, responseBodyArrayList);
				responseBodyArrayList.Clear ();
				return;
			}

			// vanilla view: allow the user to select a within-directory target
			sCurrentItemName = "Your Backpack Folder [" + ConvertHtmlHexCodesToChars (sItemName, true) + "]";
			AppendHtmlHeading (sCurrentItemName, true, false, 2, userHash, responseBodyArrayList);

			// This point is reached when the path is not a file. GetFileSystemEntries lists both
			// files and subfolders, and it throws if the path is not an existing folder either.
			string [] foundFiles = Directory.GetFileSystemEntries (fullFilename);
			// An empty folder gets an explanation and links, and the listing loop below then runs
			// zero times.
			if (foundFiles.Length == 0)
			{
				// print a box of informatoin
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sCurrentItemName = "This folder does not contain any files right now.<br>&nbsp;<br>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);

				sCurrentItemName = "Choose the upload option if you want to put a file on your computer into your backpack.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);

				sCurrentItemName = "Choose download if you want your backpack to contain something from the Internet.<br>&nbsp;<br>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);
				
				sCurrentItemName = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ViewBackpack\">View Backpack</a>";
				sCurrentItemName = sCurrentItemName + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
				sCurrentItemName = sCurrentItemName + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
			}
			else  // path has files beneath it
			{
				// print a box of informatoin
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sCurrentItemName = "Your backpack folder contains the files listed below.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);

				sCurrentItemName = "Choose any item to inspect its contents.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);
				
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
			}


			// repeat below for each found file in this directory,
			// to serve each file as a hypertext link
			for (int i = 0; i < foundFiles.Length; i++)
			{
				// Only the last part of each entry is kept, because the link rebuilds the path
				// from the item name.
				sCurrentItemName = Path.GetFileName (foundFiles[i]);
				
				// add the file path
				sCurrentItemFullName = fullFilename;
				// The entry's name is joined to the folder path again, so it can be tested as a
				// file or a folder.
				if (! sCurrentItemFullName.EndsWith ("/")
						&& ! sCurrentItemFullName.EndsWith ("\\"))
				{
					sCurrentItemFullName += "\\";
				}
				sCurrentItemFullName += sCurrentItemName;

				// if it's a file, serve it as a file
				if (File.Exists (sCurrentItemFullName))
				{
					// Child links extend the current item path with "\" and the entry name, so
					// following one comes back into this method one level deeper. Example: item
					// "docs" with entry "a.txt" links to ViewBackpackItem.42.docs\a.txt.
					sText = "http://" + c.sMyIPAddress + "/Default.aspx?ViewBackpackItem." + self + "." + sItemName + "\\" + sCurrentItemName;
					AppendHtmlHypertextAnchor (ReplaceBackslashWithForwardSlash (sCurrentItemName), sText, true, userHash, responseBodyArrayList);
				}
				else if (Directory.Exists(sCurrentItemFullName))
				{
					// otherwise it's a directory: serve it as a folder name
					sText = "http://" + c.sMyIPAddress + "/Default.aspx?ViewBackpackItem." + self + "." + sItemName + "\\" + sCurrentItemName;
					// Folders are shown in brackets to set them apart from files, and their link
					// has the same form, so opening one lists its contents.
					sCurrentItemName = "[" + sCurrentItemName + "]";
					AppendHtmlHypertextAnchor (ReplaceBackslashWithForwardSlash (sCurrentItemName), sText, true, userHash, responseBodyArrayList);
				}
			}  // end of repeat for each found file in this directory,

			// The closing help frame appears only under a non-empty listing; an empty folder
			// already got its help above.
			if (foundFiles.Length > 0)
			{
				AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
				
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sCurrentItemName = "Choose the upload option if you want to put another local file into your backpack.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);

				sCurrentItemName = "Choose download if you want your backpack to contain something else from the Internet.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);
				
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				sCurrentItemName = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?ViewBackpack\">View Backpack</a>";
				sCurrentItemName = sCurrentItemName + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
				sCurrentItemName = sCurrentItemName + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCurrentItemName, true, responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}

			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			// The listing path ends with ConcludeHtmlFileAndCreateHeaders, which ViewBackpack does
			// not call.
			ConcludeHtmlFileAndCreateHeaders (true, userHash, responseBodyArrayList);
		}  // end of ViewBackpackItem


		/// <summary>
		/// Lists the top level of the requester's backpack folder, linking each file and subfolder
		/// to ViewBackpackItem.
		/// </summary>
		public void ViewBackpack (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// get the current user's ID number and create a
			// folder name that is called by that ID number
			int self = (int)userHash["ID"];
			// The folder comes only from the requester's own ID, so no user input reaches this
			// path.
			string fullFilename = c.sSerfBackpackDirectory + "User" + self + "\\";
			// The folder is created first, because GetFileSystemEntries would throw on a missing
			// folder. A new user therefore sees an empty backpack instead of an error.
			Directory.CreateDirectory (fullFilename);

			// vanilla view: allow the user to select a within-directory target
			string sCurrentItemName = null;
			AppendHtmlHeading ("Your Backpack", true, false, 2, userHash, responseBodyArrayList);

			string sText = "";

			// get the directories and files (latter only if defined) within the backpack base
			string [] foundFiles = Directory.GetFileSystemEntries (fullFilename);
			// With no entries, the help frame offers only the upload and download links, since
			// there is nothing to view yet.
			if (foundFiles.Length == 0)
			{
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sText = "Your backpack does not contain any files right now.<br>&nbsp;<br>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				sText = "Choose the upload option if you want to put a file on your computer into your backpack.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				sText = "Choose download if you want your backpack to contain something from the Internet.<br>&nbsp;<br>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				
				sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
				sText = sText + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
			}
			else  // path has files beneath it
			{
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sText = "Your backpack contains the files listed below.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				sText = "Choose any item to inspect its contents.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
			}
			for (int i = 0; i < foundFiles.Length; i++)
			{
				// Only the entry's own name is kept for the link and the label.
				sCurrentItemName = Path.GetFileName (foundFiles[i]);
				
				// add this file path
				string sCurrentItemFullName = fullFilename;
				if (! sCurrentItemFullName.EndsWith ("/")
						&& ! sCurrentItemFullName.EndsWith ("\\"))
				{
					sCurrentItemFullName += "\\";
				}
				sCurrentItemFullName += sCurrentItemName;

				// if it's a file, serve it as a file
				if (File.Exists (sCurrentItemFullName))
				{
					// Top-level links carry just the entry name after the ID. ViewBackpackItem
					// adds "\name" to them for deeper levels.
					sText = "http://"+c.sMyIPAddress+"/Default.aspx?ViewBackpackItem." + self + "." + sCurrentItemName;
					AppendHtmlHypertextAnchor (ReplaceBackslashWithForwardSlash (sCurrentItemName), sText, true, userHash, responseBodyArrayList);
				}
				else if (Directory.Exists (sCurrentItemFullName))
				{
					// otherwise it's a directory: serve it as a folder name
					sText = "http://"+c.sMyIPAddress+"/Default.aspx?ViewBackpackItem." + self + "." + sCurrentItemName;
					// The brackets are added after the link text has been built, so the link
					// itself uses the bare folder name.
					sCurrentItemName = "[" + sCurrentItemName + "]";
					AppendHtmlHypertextAnchor (ReplaceBackslashWithForwardSlash (sCurrentItemName), sText, true, userHash, responseBodyArrayList);
				}
			}

			// The closing help frame is written only when something was listed.
			if (foundFiles.Length > 0)
			{
				AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
				
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				sText = "Choose the upload option if you want to put another local file into your backpack.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				sText = "Choose download if you want your backpack to contain something else from the Internet.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				sText = "<a href=\"http://"+c.sMyIPAddress+"/Default.aspx?uploadToBackpack\">Upload to Backpack</a>";
				sText = sText + " | <a href=\"http://"+c.sMyIPAddress+"/Default.aspx?downloadToBackpack\">Download to Backpack</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			}

			// This page ends with the options footer alone, with no page-ending call like the one
			// in ViewBackpackItem.
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}  // end of ViewBackpack

	}  // end of class Backpack

}  // end of namespace Serf
