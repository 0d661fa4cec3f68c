/*
 * Handles two authoring requests, both reading their inputs from the HttpRequest held in userHash
 * and writing HTML into responseBodyArrayList. deleteModule refuses to delete a module while any
 * syllabus event still refers to it; otherwise it empties the module's ModuleIndex row, deletes
 * its Modules rows and offers return links. insertSpecificElement gathers the form fields, joins
 * the extra wrong-answer texts and hands everything to doHeartOfInsertSpecificElement before
 * calling editItem. That method validates the input and the user's edit right, then rewrites every
 * row of the item in the Items table so the new element takes the requested position and each
 * later element moves up by one, carrying its long-string table entries along.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
  public partial class Item : Utility
  {
    // this method deletes a module, unless the module is still used by an event of some syllabus.
    //
    // note that if we delete a module it applies to all courses where it appears.

    // responseBodyArrayList is the array list which we write to turn into the HTTP response body 
    // we ultimately send to the client.
    public void deleteModule(int iModuleType, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // The unboxing casts need userHash to hold boxed ints under ID and Course; a missing entry
      // or a value of another type throws here.
      int iUserId = (int)userHash["ID"];
      int iCourseNum = (int)userHash["Course"];

      bool bUserClickedModuleEditorsReturnLinkRatherThanSyllabus = false;
      bool bCameFromModuleEditor = false;

      // The labels default to the exam wording and are replaced for strand, survey or
      // self-assessment module types; they only feed the headings and messages below.
      string sModuleType = "Exam";
      string sModuleTypeLowerCase = "exam";
      if (iModuleType == c.MODULE_TYPE_STRAND)
      {
        sModuleType = "Strand";
        sModuleTypeLowerCase = "strand";
      }
      else if (iModuleType == c.MODULE_TYPE_SURVEY)
      {
        sModuleType = "Survey";
        sModuleTypeLowerCase = "survey";
      }
      if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
      {
        sModuleType = "Self-assessment";
        sModuleTypeLowerCase = "self-assessment";
      }

      HttpRequest request = (HttpRequest)userHash["HttpRequest"];

      // HttpRequest's indexer searches the query string, form, cookies and server variables in
      // turn, and gives null for a key found in none of them.
      string sDeleteModuleID = request["DeleteModuleID"];
      string sReturnToModuleID = request["ReturnToModuleID"];
      string sEventID = request["EventID"];
      string sSyllabusID = request["SyllabusID"];

      int iDeleteModuleID;
      // Only the module ID is validated here; EventID and SyllabusID are converted further down
      // with Convert.ToInt32, which turns null into 0 and throws on non-numeric text.
      if (sDeleteModuleID == null ||
          sDeleteModuleID.ToString().CompareTo("") == 0 ||
          !int.TryParse(sDeleteModuleID, out iDeleteModuleID))
      {
        // An absent, empty or non-numeric module ID stops before the rights check or any query.
        AppendHtmlTotalFeedbackMessage(sModuleType + " Not Deleted",
                                       "The " + sModuleTypeLowerCase + " module cannot be deleted because required entries were invalid.",
                                       "",
                                       "",
                                       "",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }

      Syllabus syllabus = new Syllabus();

      // The edit-right check runs after input validation and before any query; when it fails the
      // method returns at once without adding anything itself.
      if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false)
      {
        return;
      }

      // An empty ReturnToModuleID selects a single link back to the syllabus; any other value
      // means the request came from the module editor, which gets links back to both the editor
      // and the syllabus. The two flags are set in opposite branches, so exactly one of the link
      // blocks below runs.
      if (sReturnToModuleID.Trim().CompareTo("") == 0)
      {
        bUserClickedModuleEditorsReturnLinkRatherThanSyllabus = true;
      }
      else
      {
        bCameFromModuleEditor = true;
      }

      string sTitle = "";
      string sQuery = "";
      int iResultCode = 0;

      string sFeedback = "";
      string sLocalClientFeedback = "";

      int iEventID = System.Convert.ToInt32(sEventID);
      int iSyllabusID = System.Convert.ToInt32(sSyllabusID);

      // The event's syllabus position is stepped back by up to two and never below zero before it
      // goes into the return links: position 5 gives 3, position 1 gives 0.
      int iPositionForReturn = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
      if (iPositionForReturn > 0) iPositionForReturn--;
      if (iPositionForReturn > 0) iPositionForReturn--;

      if (bUserClickedModuleEditorsReturnLinkRatherThanSyllabus == true)
      {
        sFeedback = sFeedback + "<a href=\"http://" + c.sMyIPAddress +
          "/Default.aspx?EditSyllabus:" + iPositionForReturn + "\">Return to the Syllabus</a>";
        sLocalClientFeedback = sLocalClientFeedback + "<a href=\"http://" + c.sMyIPAddress +
          "/Default.aspx?EditSyllabus:" + iPositionForReturn + "\">return to the syllabus</a>,";
      }
      else if (bCameFromModuleEditor == true)
      {
        // The editor link's arguments are EventID, ReturnToModuleID and SyllabusID joined by dots
        // and HTML-encoded, so event 12, module 7 and syllabus 3 give 12.7.3.
        string sEditModuleArgs = HttpUtility.HtmlEncode(sEventID + "." + sReturnToModuleID + "." + sSyllabusID);

        sFeedback = sFeedback + "<a href=\"http://" + c.sMyIPAddress +
          "/Default.aspx?EditModule>" + sEditModuleArgs + "\">" +
          "Return to the " + sModuleTypeLowerCase + "</a>";

        sFeedback = sFeedback + " | " + "<a href=\"http://" + c.sMyIPAddress +
          "/Default.aspx?EditSyllabus:" + iPositionForReturn + "\">Return to the Syllabus</a>";

        sLocalClientFeedback = sLocalClientFeedback + "return to the " + "<a href=\"http://" + c.sMyIPAddress +
          "/Default.aspx?EditModule>" + sEditModuleArgs + "\">" +
          sModuleType + " editor</a>,";

        sLocalClientFeedback = sLocalClientFeedback + " return to the " + "<a href=\"http://" + c.sMyIPAddress +
          "/Default.aspx?EditSyllabus:" + iPositionForReturn + "\">Syllabus</a>,";
      }

      // we need to know if we are using this module anywhere, on the theory that if so, we cannot delete it

      ArrayList aSyllabusIDs = new ArrayList();

      // The query matches events whose Heading equals the requested module ID as text and whose
      // type code belongs to the module type, and collects the syllabus ID of each.
      sQuery = "select SyllabusID from Events where Heading = '" + sDeleteModuleID +
        "' and type = ";
      if (iModuleType == c.MODULE_TYPE_EXAM)
      {
        sQuery = sQuery + "19";
      }
      else if (iModuleType == c.MODULE_TYPE_STRAND)
      {
        sQuery = sQuery + "20";
      }
      else if (iModuleType == c.MODULE_TYPE_SURVEY)
      {
        sQuery = sQuery + "28";
      }
      else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
      {
        sQuery = sQuery + "29";
      }
      int iTemp = -1;

      // A null reader ends the request with nothing further appended by this method; the reader is
      // closed right after the loop, before GetSyllabusTitle runs for each collected ID.
      SqlDataReader _sqlDataReader = SubmitSqlExecuteReader(sQuery, true, userHash);
      if (_sqlDataReader == null)
      {
        return;
      }
      while (_sqlDataReader.Read())
      {
        // The query has no DISTINCT, so a syllabus holding several events for this module appears
        // once per event in the list and in the panel below.
        iTemp = (int)_sqlDataReader["SyllabusID"];
        aSyllabusIDs.Add(iTemp);
      }
      _sqlDataReader.Close();
      // Any use blocks the deletion: the panel lists each syllabus title, asks the author to
      // delete those events first, shows the return links built above, and the method returns
      // without changing the database.
      if (aSyllabusIDs.Count > 0)
      {
        AppendHtmlHeading(sModuleType + " Is In Use", true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may not delete this " + sModuleTypeLowerCase + 
          " because it is being used in the following syllabi:", true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
        // Each stored ID is looked up for its title, which is printed on its own line.
        for (int i = 0; i < aSyllabusIDs.Count; i++)
        {
          int iInt = (int)aSyllabusIDs[i];
          sTitle = GetSyllabusTitle(iInt.ToString(), userHash, responseBodyArrayList);
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTitle, true, responseBodyArrayList);
        }
        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You need to delete every syllabus event that uses",
          true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "this " + sModuleTypeLowerCase + " before you can delete the " + sModuleTypeLowerCase + ".", 
          true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        return;
      }

      // The ModuleIndex row is kept but emptied, with owner 0 and blank title and creation time. A
      // result of 0 from SubmitSQLExecuteNonQuery is taken as failure and stops before the Modules
      // rows are touched.
      sQuery = "update ModuleIndex set OwnerID = 0, TimeCreated = '', Title = '' where ModuleID = " + sDeleteModuleID;
      iResultCode = SubmitSQLExecuteNonQuery(sQuery, userHash);
      if (iResultCode == 0)
      {
        AppendHtmlTotalFeedbackMessage(sModuleType + " Not Deleted",
                                       "The " + sModuleTypeLowerCase + " could not be deleted due to a system problem.",
                                       "Please inform your system administrator about this.",
                                       "",
                                       "",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }

      // The module's Modules rows are deleted only after the index row was emptied successfully;
      // the result code of this delete does not change the reply.
      sQuery = "delete from Modules where ModuleID = " + sDeleteModuleID;
      iResultCode = SubmitSQLExecuteNonQuery(sQuery, userHash);

      // The success message drops the earlier return links and instead offers the module menu and
      // the syllabus position computed above.
      sLocalClientFeedback = "work on a " + "<a href=\"http://" + c.sMyIPAddress +
        "/Default.aspx?AuthorModuleMenu\">different module</a>,";
      sLocalClientFeedback = sLocalClientFeedback + " return to the " + "<a href=\"http://" + c.sMyIPAddress +
        "/Default.aspx?EditSyllabus:" + iPositionForReturn + "\">Syllabus</a>,";
      AppendHtmlTotalFeedbackMessage(sModuleType + " Deleted",
                                     "The " + sModuleTypeLowerCase + " has been deleted.  Now you may",
                                     sLocalClientFeedback,
                                     "or scroll down for other options.",
                                     "",
                                     userHash,
                                     responseBodyArrayList);
    }

    // this method inserts an element when the author asks to insert an element in between 2 other elements.

    // i.e., this method is called by the server when the author has clicked a button to continue the action
    // of inserting an element between 2 others.

    // assumptions:  among the submitted data will be some form fields which the form produced have already
    // included.  in particular: Text, Shuffle, Feedback, Wrongback, Parameter, ItemID, Position, EventID,
    // SyllabusID, PoolID, PoolPosition, ModuleID and ReturnPosition.

    // responseBodyArrayList is the array list which we write to turn into the HTTP response body 
    // we ultimately send to the client.
    public void insertSpecificElement(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      HttpRequest request = (HttpRequest)userHash["HttpRequest"];

      // Of these, only Text, Parameter, ItemID and Position are checked for presence by
      // doHeartOfInsertSpecificElement.
      string sText = request["Text"];
      string sShuffle = request["Shuffle"];
      string sFeedback = request["Feedback"];
      string sWrongback = request["Wrongback"];

      // Up to three extra wrong-answer texts are appended to Wrongback in order, each after the
      // separator ~~|~~, skipping any that are absent: Wrongback a with Wrongback3 c gives
      // a~~|~~c. If Wrongback itself is missing, string concatenation treats the null as empty, so
      // the result starts with the separator.
      string sWrongback2 = request["Wrongback2"];
      if (sWrongback2 != null)
      {
        sWrongback = sWrongback + "~~|~~" + sWrongback2;
      }
      string sWrongback3 = request["Wrongback3"];
      if (sWrongback3 != null)
      {
        sWrongback = sWrongback + "~~|~~" + sWrongback3;
      }
      string sWrongback4 = request["Wrongback4"];
      if (sWrongback4 != null)
      {
        sWrongback = sWrongback + "~~|~~" + sWrongback4;
      }

      string sParameter = request["Parameter"];
      string sItemID = request["ItemID"];
      string sPosition = request["Position"];
      string sEventID = request["EventID"];
      string sSyllabusID = request["SyllabusID"];
      string sPoolID = request["PoolID"];
      string sPoolPosition = request["PoolPosition"];
      string sModuleID = request["ModuleID"];
      string sReturnPosition = request["ReturnPosition"];

      // The form path passes false for the color flag, so a color value is taken as already
      // decimal.
      doHeartOfInsertSpecificElement(sText, sShuffle, sFeedback, sWrongback, sParameter, false, 
        sItemID, sPosition, sEventID, sSyllabusID, sPoolID, sPoolPosition, sModuleID, sReturnPosition, 
        userHash, responseBodyArrayList);

      // editItem runs after the insert in every case, including when the insert stopped early with
      // an error message, so the response carries that message followed by whatever editItem
      // writes.
      editItem(sEventID, sItemID, sPosition, sSyllabusID, sPoolID, sPoolPosition, sModuleID, sReturnPosition, 
        userHash, responseBodyArrayList);
    }

    // some clients send the values for inserting an element in a different form than the html form does.
    // for example, a color value may arrive as a HEX string, whereas from the form it arrives in decimal.
    //
    // so the heart of the insert element logic lives in this parameterized method, which can be called
    // with the values from either source; insertSpecificElement() then continues as usual.

    public void doHeartOfInsertSpecificElement(
      string sText,
      string sShuffle,
      string sFeedback,
      string sWrongback,
      string sParameter,
      bool bNeedToConvertColorParm,
      string sItemID,
      string sPosition,
      string sEventID,
      string sSyllabusID,
      string sPoolID,
      string sPoolPosition,
      string sModuleID,
      string sReturnPosition,
      Hashtable userHash,
      ArrayList responseBodyArrayList)
    {
      // Text must be present but may be empty; Parameter, ItemID and Position must be non-empty,
      // and ItemID and Parameter must parse as integers. Position is converted later with
      // Convert.ToInt32.
      int iNumberCheck;
      if (sText == null ||
          sParameter == null || sParameter.ToString().CompareTo("") == 0 ||
          sItemID == null || sItemID.ToString().CompareTo("") == 0 ||
          sPosition == null || sPosition.ToString().CompareTo("") == 0 ||
          !int.TryParse(sItemID, out iNumberCheck) ||
          !int.TryParse(sParameter, out iNumberCheck))
      {
        // Each early exit in these checks writes one feedback message and leaves the database
        // unchanged.
        AppendHtmlTotalFeedbackMessage("Specific Element Not Inserted",
                                       "The element was not inserted because required entries were invalid.",
                                       "Click your browser's Back button to return to the previous screen,",
                                       "and check to see if you left a required field blank.",
                                       "",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }

      // Empty text is accepted only for parameter 11 and for c.ELEMENT_LOGON_FORM_USER_NAME_FIELD,
      // c.ELEMENT_LOGON_FORM_PASSWORD_FIELD and c.ELEMENT_DB_BEGIN_SEQUENCER; every other
      // parameter needs text.
      if (sText.ToString().CompareTo("") == 0 && sParameter.ToString().CompareTo("11") != 0 && 
          sParameter.ToString().CompareTo(c.ELEMENT_LOGON_FORM_USER_NAME_FIELD.ToString()) != 0 && 
          sParameter.ToString().CompareTo(c.ELEMENT_LOGON_FORM_PASSWORD_FIELD.ToString()) != 0 &&           
          sParameter.ToString().CompareTo(c.ELEMENT_DB_BEGIN_SEQUENCER.ToString()) != 0)
      {
        AppendHtmlTotalFeedbackMessage("Specific Element Not Inserted",
                                       "The element was not inserted because required entries were invalid.",
                                       "Click your browser's Back button to return to the previous screen,",
                                       "and check to see if you left a required field blank.",
                                       "",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }

      // For parameter 23, whose message speaks of a notch, a blank Shuffle value means the author
      // did not mark it correct or incorrect, so the request stops here.
      if (sShuffle != null && sParameter != null &&
          sShuffle.Trim().CompareTo("") == 0 && sParameter.CompareTo("23") == 0)
      {
        AppendHtmlTotalFeedbackMessage("Notch Not Inserted",
                                       "You did not say whether this notch",
                                       "is considered correct or incorrect.",
                                       "Click your browser's Back button",
                                       "to correct this problem.",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }

      Syllabus syllabus = new Syllabus();

      // The edit-right check comes after the field checks and before any database read or write.
      if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false)
      {
        return;
      }

      string sQuery = "";
      int iResultCode = 0;

      ArrayList aParameter = new ArrayList();
      ArrayList aText = new ArrayList();
      ArrayList aPosition = new ArrayList();
      ArrayList aShuffle = new ArrayList();
      ArrayList aFeedback = new ArrayList();
      ArrayList aWrongback = new ArrayList();

      // The lists are filled in parallel from the item's current rows; both copy loops below read
      // index k as the element at position k + 1.
      collectItemEntriesIntoArrayLists(sItemID, aParameter, aText, aPosition, aShuffle, aFeedback, aWrongback, 
        userHash, responseBodyArrayList);

      // Text, feedback and the joined wrong-answer text are each checked for HTML syntax before
      // anything is deleted; the first error found is shown and the item is left as it was.
      string sErr = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
      if (sErr != null)
      {
        AppendHtmlTotalFeedbackMessage("Element Not Inserted",
                                       "The element was not inserted because the text contains a syntax error.",
                                       "The error message reads as follows:",
                                       sErr,
                                       "Please press your browser's Back button and correct this error.",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }
      sErr = VerifyHtmlInString(sFeedback, userHash, responseBodyArrayList);
      if (sErr != null)
      {
        AppendHtmlTotalFeedbackMessage("Element Not Inserted",
                                       "The element was not inserted because the text contains a syntax error.",
                                       "The error message reads as follows:",
                                       sErr,
                                       "Please press your browser's Back button and correct this error.",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }
      sErr = VerifyHtmlInString(sWrongback, userHash, responseBodyArrayList);
      if (sErr != null)
      {
        AppendHtmlTotalFeedbackMessage("Element Not Inserted",
                                       "The element was not inserted because the text contains a syntax error.",
                                       "The error message reads as follows:",
                                       sErr,
                                       "Please press your browser's Back button and correct this error.",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }

      // some clients send the color value as a hex string, so we need to deal with that
      if (sParameter.Equals("38") && !sShuffle.Equals("-1"))
      {
        // With the flag set, a color parameter 38 whose Shuffle is not -1 is read as hex and
        // stored in decimal: FF0000 gives 16711680. Convert.ToInt32 with base 16 throws on text
        // that is not hex.
        if (bNeedToConvertColorParm == true)
        {
          int iTestColor = Convert.ToInt32(sShuffle, 16);
          sShuffle = "" + iTestColor;
        }
      }

      int iShuffleCheck;
      // Shuffle is written into the insert query as a bare number, so it must parse as an integer.
      if (!int.TryParse(sShuffle, out iShuffleCheck))
      {
        AppendHtmlTotalFeedbackMessage("Item Not Inserted",
                                       "The sql command to insert the item failed.",
                                       "Please report this problem to your Serf system staff.",
                                       "",
                                       "",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }

      // we need to destroy old item in db
      sQuery = "delete from Items where ItemID = " + sItemID;
      // Every row of the item is removed and the whole item rewritten, copied rows keeping their
      // positions and later rows shifted up by one. A failed insert below returns at that point,
      // with only the rows written so far back in the table.
      iResultCode = SubmitSQLExecuteNonQuery(sQuery, userHash);

      int iLocalParameter;
      string sLocalText;
      string sLocalFeedback;
      string sLocalWrongback;
      int iLocalShuffle;

      string sTempFile;

      // iPosition is the next position to write, starting at 1; a requested position below 2 skips
      // the first loop, so the new element goes first and every old element moves up.
      int iPosition = 1;
      int iPositionToInsert = System.Convert.ToInt32(sPosition);
      int iTempParm = -1;
      string sTempText1 = "";
      int iTempParm2 = -1;
      string sTempText2 = "";
      string sTempText3 = "";

      bool bAlreadyDone = false;

      if (iPositionToInsert < 2)
      {
        bAlreadyDone = true;
      }

      // first copy up through the element BEFORE where we are supposed to put the new one
      while (bAlreadyDone == false)
      {
        // Running past the end of the lists stops the copy, which happens when the requested
        // position exceeds the element count plus one; the new element is then appended: with five
        // elements and position 10, rows 1 to 5 are copied and the new one lands at 6.
        if (iPosition - 1 >= aParameter.Count)
        {
          bAlreadyDone = true;
          break;
        }

        iLocalParameter = (int)aParameter[iPosition - 1];
        sLocalText = (string)aText[iPosition - 1];
        iLocalShuffle = (int)aShuffle[iPosition - 1];
        sLocalFeedback = (string)aFeedback[iPosition - 1];

        // Null feedback or wrong-answer values are stored as empty strings, since the query places
        // them between quotes.
        if (sLocalFeedback == null) sLocalFeedback = "";

        sLocalWrongback = (string)aWrongback[iPosition - 1];

        if (sLocalWrongback == null) sLocalWrongback = "";

        // Rows before the insertion point keep their positions, so any ~~file~~ references in them
        // still name the right long-string entries and are copied unchanged.
        sQuery = "insert into Items values (" +
                 sItemID + ", " +
                 iLocalParameter + ", '" +
                 ConvertCriticalCharsToHtmlHexCodes(sLocalText) + "', " +
                 iPosition + ", " +
                 iLocalShuffle + ", '" +
                 ConvertCriticalCharsToHtmlHexCodes(sLocalFeedback) + "', '" +
                 ConvertCriticalCharsToHtmlHexCodes(sLocalWrongback) + "')";

        iResultCode = SubmitSQLExecuteNonQuery(sQuery, userHash);

        if (iResultCode == 0)
        {
          AppendHtmlTotalFeedbackMessage("Item Not Inserted",
                                         "The sql command to insert the item failed.",
                                         "Please report this problem to your Serf system staff.",
                                         "",
                                         "",
                                         userHash,
                                         responseBodyArrayList);
          return;
        }

        iPosition++;

        // The loop stops once the next position to write reaches the requested one: inserting at 3
        // copies positions 1 and 2 and leaves iPosition at 3.
        if (iPosition >= iPositionToInsert)
        {
          bAlreadyDone = true;
        }
      }

      // hold on to this value- it is the position of the new elt to be inserted.
      int iNewPosition = iPosition;

      // the remaining elements each move up by one position to make a wedge for the new one.
      // they are handled from the last down, so no long string key is overwritten before it is read.
      for (int i = aParameter.Count; i >= iPosition; i--)
      {
        // Continuing the example with five elements and insertion at 3, i runs 5, 4, 3 and each
        // element is written at i + 1, giving positions 6, 5 and 4 and leaving 3 free. When the
        // new element is appended at the end, this loop body does not run.
        iLocalParameter = (int)aParameter[i - 1];
        sLocalText = (string)aText[i - 1];
        iLocalShuffle = (int)aShuffle[i - 1];
        sLocalFeedback = (string)aFeedback[i - 1];

        if (sLocalFeedback == null) sLocalFeedback = "";

        sLocalWrongback = (string)aWrongback[i - 1];

        if (sLocalWrongback == null) sLocalWrongback = "";

        // The "~~file~~" prefix (8 characters, hence Substring(8)) marks a value kept in the long
        // string table. The content is read, its entry for position i is deleted and stored again
        // under position i + 1, where the element now sits, and the reference is rebuilt from that
        // key. A failed store is reported but the element is still written.
        if (sLocalText.StartsWith("~~file~~"))
        {
          sTempText1 = GetSegmentsFromLongStringIntoString(
            sLocalText.Substring(8), false, userHash, responseBodyArrayList);
          DeleteLongStringFromLongStringsTable(
            c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), i, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
            "", "", userHash, responseBodyArrayList);
          // iTempParm is i + 1, so the stored entry and the rebuilt reference both use the
          // element's new position; the type numbers 1, 2 and 3 key the text, feedback and
          // wrong-answer strings.
          iTempParm = i + 1;
          if (PutStringIntoLongStringsTable(
            ConvertCriticalCharsToHtmlHexCodes(sTempText1), c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iTempParm,
            1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)
            == false)
          {
            AppendHtmlTotalFeedbackMessage("Store a Long String",
                                           "A problem occurred recording the event.",
                                           "The former long string could not be written to the long string table.",
                                           "Please tell your Serf administrator about this.",
                                           "",
                                           userHash,
                                           responseBodyArrayList);
          }
          // The reference is ~~file~~TestItem, the item ID, Position, the position, Type and the
          // type number, then .txt: item 42 moved to position 5 gives
          // ~~file~~TestItem42Position5Type1.txt.
          sTempFile = "TestItem" + sItemID + "Position" + iTempParm + "Type1.txt";
          sLocalText = "~~file~~" + sTempFile;
        }
        if (sLocalFeedback.StartsWith("~~file~~"))
        {
          sTempText2 = GetSegmentsFromLongStringIntoString(
            sLocalFeedback.Substring(8), false, userHash, responseBodyArrayList);
          DeleteLongStringFromLongStringsTable(
            c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), i, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
            "", "", userHash, responseBodyArrayList);
          iTempParm2 = i + 1;
          if (PutStringIntoLongStringsTable(
            ConvertCriticalCharsToHtmlHexCodes(sTempText2), c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iTempParm2,
            2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)
            == false)
          {
            AppendHtmlTotalFeedbackMessage("Store a Long String",
                                           "A problem occurred recording the event.",
                                           "The former long string could not be written to the long string table.",
                                           "Please tell your Serf administrator about this.",
                                           "",
                                           userHash,
                                           responseBodyArrayList);
          }
          sTempFile = "TestItem" + sItemID + "Position" + iTempParm2 + "Type2.txt";
          sLocalFeedback = "~~file~~" + sTempFile;
        }
        if (sLocalWrongback.StartsWith("~~file~~"))
        {
          sTempText3 = GetSegmentsFromLongStringIntoString(
            sLocalWrongback.Substring(8), false, userHash, responseBodyArrayList);
          DeleteLongStringFromLongStringsTable(
            c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), i, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
            "", "", userHash, responseBodyArrayList);
          iTempParm2 = i + 1;
          if (PutStringIntoLongStringsTable(
            ConvertCriticalCharsToHtmlHexCodes(sTempText3), c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iTempParm2,
            3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)
            == false)
          {
            AppendHtmlTotalFeedbackMessage("Store a Long String",
                                           "A problem occurred recording the event.",
                                           "The former long string could not be written to the long string table.",
                                           "Please tell your Serf administrator about this.",
                                           "",
                                           userHash,
                                           responseBodyArrayList);
          }
          sTempFile = "TestItem" + sItemID + "Position" + iTempParm2 + "Type3.txt";
          sLocalWrongback = "~~file~~" + sTempFile;
        }

        // The moved row is written at position i + 1 with its possibly rebuilt references.
        sQuery = "insert into Items values (" +
                 sItemID + ", " +
                 iLocalParameter + ", '" +
                 ConvertCriticalCharsToHtmlHexCodes(sLocalText) + "', " +
                 (i + 1) + ", " +
                 iLocalShuffle + ", '" +
                 ConvertCriticalCharsToHtmlHexCodes(sLocalFeedback) + "', '" +
                 ConvertCriticalCharsToHtmlHexCodes(sLocalWrongback) + "')";

        iResultCode = SubmitSQLExecuteNonQuery(sQuery, userHash);

        if (iResultCode == 0)
        {
          AppendHtmlTotalFeedbackMessage("Item Not Inserted",
                                         "The sql command to insert the item failed.",
                                         "Please report this problem to your Serf system staff.",
                                         "",
                                         "",
                                         userHash,
                                         responseBodyArrayList);
          return;
        }
      }

      // Values longer than 252 characters go to the long-string table under the new element's
      // position and are replaced in the row by a reference; 252 characters or fewer are stored
      // inline.
      if (sText.Length > 252)
      {
        // Any entry still keyed to the new position is deleted before storing. Unlike in the shift
        // loop, a failed store here ends the method before the new row is inserted.
        DeleteLongStringFromLongStringsTable(
          c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iNewPosition, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
          "", "", userHash, responseBodyArrayList);
        if (PutStringIntoLongStringsTable(
          ConvertCriticalCharsToHtmlHexCodes(sText), c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iNewPosition,
          1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)
          == false)
        {
          AppendHtmlTotalFeedbackMessage("Store a Long String",
                                         "A problem occurred recording the event.",
                                         "The former long string could not be written to the long string table.",
                                         "Please tell your Serf administrator about this.",
                                         "",
                                         userHash,
                                         responseBodyArrayList);
          return;
        }
        sText = "~~file~~TestItem" + sItemID + "Position" + iNewPosition + "Type1.txt";
      }
      // Feedback and wrong-answer text follow the same rule with types 2 and 3; the length is
      // measured before ConvertCriticalCharsToHtmlHexCodes runs.
      if (sFeedback.Length > 252)
      {
        DeleteLongStringFromLongStringsTable(
          c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iNewPosition, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
          "", "", userHash, responseBodyArrayList);
        if (PutStringIntoLongStringsTable(
          ConvertCriticalCharsToHtmlHexCodes(sFeedback), c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iNewPosition,
          2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)
          == false)
        {
          AppendHtmlTotalFeedbackMessage("Store a Long String",
                                         "A problem occurred recording the event.",
                                         "The former long string could not be written to the long string table.",
                                         "Please tell your Serf administrator about this.",
                                         "",
                                         userHash,
                                         responseBodyArrayList);
          return;
        }
        sFeedback = "~~file~~TestItem" + sItemID + "Position" + iNewPosition + "Type2.txt";
      }
      if (sWrongback.Length > 252)
      {
        DeleteLongStringFromLongStringsTable(
          c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iNewPosition, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
          "", "", userHash, responseBodyArrayList);
        if (PutStringIntoLongStringsTable(
          ConvertCriticalCharsToHtmlHexCodes(sWrongback), c.ITEMSTRINGS, System.Convert.ToInt32(sItemID), iNewPosition,
          3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)
          == false)
        {
          AppendHtmlTotalFeedbackMessage("Store a Long String",
                                         "A problem occurred recording the event.",
                                         "The former long string could not be written to the long string table.",
                                         "Please tell your Serf administrator about this.",
                                         "",
                                         userHash,
                                         responseBodyArrayList);
          return;
        }
        sWrongback = "~~file~~TestItem" + sItemID + "Position" + iNewPosition + "Type3.txt";
      }

      // stick in the new element
      sQuery = "insert into Items values (" +
               sItemID + ", " +
               sParameter + ", '" +
               ConvertCriticalCharsToHtmlHexCodes(sText) + "', " +
               iNewPosition + ", " +
               sShuffle + ", '" +
               ConvertCriticalCharsToHtmlHexCodes(sFeedback) + "', '" +
               ConvertCriticalCharsToHtmlHexCodes(sWrongback) + "')";

      // The new row carries Parameter and Shuffle as given, Shuffle already decimal for a
      // converted color, at iNewPosition, which equals the requested position unless the item had
      // fewer elements.
      iResultCode = SubmitSQLExecuteNonQuery(sQuery, userHash);

      if (iResultCode == 0)
      {
        AppendHtmlTotalFeedbackMessage("Item Not Inserted",
                                       "The sql command to insert the item failed.",
                                       "Please report this problem to your Serf system staff.",
                                       "",
                                       "",
                                       userHash,
                                       responseBodyArrayList);
        return;
      }

      // The diagnostic renumbering receives one less than the requested position as text, so
      // inserting at 3 passes 2, together with the value 1; it runs only after the new row was
      // inserted.
      string sPositionForDiagnostic = "" + (iPositionToInsert - 1);

      renumberPositionValuesOfDiagnosticElements(
        sItemID, sPositionForDiagnostic, 1, userHash, responseBodyArrayList);
    }
  }
}
