/*
 * Renumbers a test item's entries and a pool's items, answers lookups about item results and
 * choices, and renders and handles the form that creates a diagnosis. The two renumbering methods
 * share one pattern: read every row into parallel lists, delete the rows, then reinsert them with
 * positions 1, 2, 3 and so on in list order. displayCreateDiagnosisForm posts to CreateDiagnosis
 * and passes module, position, event and syllabus context in hidden fields, which createDiagnosis
 * reads back from the request. Long text marked with a leading "~~file~~" is moved through the
 * long-string tables, and a marker naming the new key is stored in its place.
 */
using System;
using System.Collections;
using System.Web;
using Serf;

namespace Serf
{
public partial class Item: Utility
{
    /// <summary>
    /// Rewrites every row of one item so that positions run 1..n in the order the collector
    /// returned them. The lists must be filled before the delete, because the delete removes the
    /// rows they copy. If sItemID is not an integer, the method returns after collecting and
    /// changes nothing. If an insert affects zero rows, it stops at once, so entries after that one
    /// are not reinserted.
    /// </summary>
    public void renumberPositionsForTestItem(string sItemID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        ArrayList sItemIDs = new ArrayList();
        ArrayList descs = new ArrayList();
        ArrayList sectionWeights = new ArrayList();
        ArrayList extAnims = new ArrayList();
        ArrayList otherFonts = new ArrayList();
        // The lists are index-aligned: element i of each list describes the same row, and the
        // casts in the loop depend on that alignment.
        ArrayList moduleIDs = new ArrayList();   // the moduleIDs will be integers

        collectItemEntriesIntoArrayLists(sItemID, sItemIDs, descs, moduleIDs, sectionWeights, extAnims, otherFonts, userHash, responseBodyArrayList);

        string sql = "";
        string sRealText = "";
        int intResult = 0;

        int intItemID;
        if (!int.TryParse(sItemID, out intItemID))
        {
            return;
        }

        // Deletes every row of the item at once; the loop below recreates them one by one.
        sql = "delete from Items where ItemID = " + intItemID;
        intResult = SubmitSQLExecuteNonQuery(sql, userHash);

        string sSerfTextFileDirectory = c.sSerfTextDirectory;

        int intMID = -1;   
        string sDesc = "";
        int intSec = -1;
        string sExtAnim = "";
        string sFont2 = "";
        int intModID = -1;
	
        int intTemplateItemID = -1;

        // New position is i + 1. Worked example: for item 42, the entry at index 2 is reinserted
        // at position 3.
        for (int i = 0; i < sItemIDs.Count; i++)
        {
            intMID = (int)sItemIDs[i];
            sDesc = (string)descs[i];
            intModID = (int)moduleIDs[i];
            intSec = (int)sectionWeights[i];
            sExtAnim = (string)extAnims[i];
            sFont2 = (string)otherFonts[i];

            // A description starting with the 8-character "~~file~~" marker holds a long-string
            // reference, not text. The text is loaded, deleted under the old key (intModID, type
            // 1) and under the new position key, then stored again under the new position.
            // Example: item 42, index 2 gives the marker "~~file~~TestItem42Position3Type1.txt".
            if (sDesc.StartsWith("~~file~~"))
            {
                sRealText = GetSegmentsFromLongStringIntoString(sDesc.Substring(8), false, userHash, responseBodyArrayList);
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), intModID, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                intTemplateItemID = i + 1;
                // Clears whatever is already stored under the new position before the put, so the
                // write below starts from an empty key.
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), intTemplateItemID, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                // A failed put is reported but does not stop the loop; the row is still inserted
                // with the new marker.
                if (!(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sRealText), c.ITEMSTRINGS, Convert.ToInt32(sItemID), intTemplateItemID, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)))
                {
                    AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                }
                string sFile = "TestItem" + sItemID + "Position" + (i + 1) + "Type1.txt";

                sDesc = "~~file~~" + sFile;
            }

            // Same relocation as the description, for the second text column, using long-string
            // type 2 and a file name ending in Type2.txt.
            if (sExtAnim.StartsWith("~~file~~"))
            {
                sRealText = GetSegmentsFromLongStringIntoString(sExtAnim.Substring(8), false, userHash, responseBodyArrayList);
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), intModID, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                intTemplateItemID = i + 1;
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), intTemplateItemID, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                if (!(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sRealText), c.ITEMSTRINGS, Convert.ToInt32(sItemID), intTemplateItemID, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)))
                {
                    AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                }
                string sFile = "TestItem" + sItemID + "Position" + (i + 1) + "Type2.txt";

                sExtAnim = "~~file~~" + sFile;
            }

            // Same relocation for the third text column, using type 3 and a file name ending in
            // Type3.txt.
            if (sFont2.StartsWith("~~file~~"))
            {
                sRealText = GetSegmentsFromLongStringIntoString(sFont2.Substring(8), false, userHash, responseBodyArrayList);
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), intModID, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                intTemplateItemID = i + 1;
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), intTemplateItemID, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                if (!(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sRealText), c.ITEMSTRINGS, Convert.ToInt32(sItemID), intTemplateItemID, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)))
                {
                    AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                }
                string sFile = "TestItem" + sItemID + "Position" + (i + 1) + "Type3.txt";

                sFont2 = "~~file~~" + sFile;
            }

            // Column order: item ID, entry ID, description, new position, section weight, second
            // text, third text. The text columns are passed through
            // ConvertCriticalCharsToHtmlHexCodes before they are quoted into the statement.
            sql = "insert into Items values (" + intItemID + ", " + intMID + ", '" + ConvertCriticalCharsToHtmlHexCodes(sDesc) + "', " + (i + 1) + ", " + intSec + ", '" + ConvertCriticalCharsToHtmlHexCodes(sExtAnim) + "', '" + ConvertCriticalCharsToHtmlHexCodes(sFont2) + "')";

            intResult = SubmitSQLExecuteNonQuery(sql, userHash);

            if (intResult == 0)
            {
                AppendHtmlTotalFeedbackMessage("Item Not Inserted", "The sql command to insert the item failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
                return;
            }
        }
    }
    
    /// <summary>
    /// Pool counterpart of renumberPositionsForTestItem. It collects all rows of the pool, deletes
    /// them, and reinserts them with positions 1..n in collected order. A non-integer sPoolID
    /// returns without changes. A zero-row insert stops the loop, leaving later rows uninserted.
    /// </summary>
    public void renumberItemPositionsForPool(string sPoolID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        ArrayList itemIDs = new ArrayList();
        ArrayList itemSections = new ArrayList();
        ArrayList itemPools = new ArrayList();
        ArrayList itemRestarts = new ArrayList();
        collectPoolEntriesIntoArrayLists(sPoolID, itemIDs, itemSections, itemPools, itemRestarts, userHash, responseBodyArrayList);
        string sql = "";
        int intResult = 0;

        int intPoolID;
        if (!int.TryParse(sPoolID, out intPoolID))
        {
            return;
        }

        sql = "delete from Pools where PoolID = " + intPoolID;
        intResult = SubmitSQLExecuteNonQuery(sql, userHash);

        int intItemID = -1;
        int intSec = -1;
        int intPool = -1;
        int intRestart = -1;

        for (int i = 0; i < itemIDs.Count; i++)
        {
            intItemID = (int)itemIDs[i];
            intSec = (int)itemSections[i];
            intPool = (int)itemPools[i];
            intRestart = (int)itemRestarts[i];

            // Column order: pool ID, item ID, new position (i + 1), section, pool, restart.
            // Example: the fourth collected row gets position 4.
            sql = "insert into Pools values (" + intPoolID + ", " + intItemID + ", " + (i + 1) + ", " + intSec + ", " + intPool + ", " + intRestart + ")";
            intResult = SubmitSQLExecuteNonQuery(sql, userHash);

            if (intResult == 0)
            {
                AppendHtmlTotalFeedbackMessage("Item Not Renumbered", "The sql command to renumber the item failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
                return;
            }
        }
    }
    
    /// <summary>
    /// Returns true only when an ItemResults row with ParameterID 26 exists and matches every key
    /// given: user, module, event, item, section, pool, position, course, syllabus, retry and
    /// round. A non-integer event or item ID returns false without querying.
    /// </summary>
    public bool userRanOutOfTimeOnItem(int intUserID, string sItemID, int intModuleID, int intSection, int intPoolID, int intPosition, int intCourseID, int intSyllabusID, string sEventID, 
int intRetry, 
int intRound, 
Hashtable userHash, ArrayList responseBodyArrayList)
    {
        bool boolResult = false;
        string sql = "";
        object results;

        int intEventID;
        int intItemID;
        if (!int.TryParse(sEventID, out intEventID) || !int.TryParse(sItemID, out intItemID))
        {
            return boolResult;
        }

        sql = "Select ParameterID from ItemResults where UserID = " + intUserID + " and ModuleID = " + intModuleID + " and EventID = " + intEventID + " and ItemID = " + intItemID + " and ParameterID = 26 and Section = " + intSection + " and PoolID = " + intPoolID + " and Position = " + intPosition + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and Retry = " + intRetry + " and Round = " + intRound;
        results = SubmitSqlExecuteScalar(sql, userHash);

        // Any non-null scalar counts as a match; the value itself is ignored.
        if (results != null)
        {
            boolResult = true;
        }

        return boolResult;
    }
    
    /// <summary>
    /// Returns true when the item has at least one row whose Parameter is 11, judged by a non-null
    /// scalar from the query. A non-integer sItemID returns false.
    /// </summary>
    public bool doesItemHaveFillInBlank(string sItemID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        bool boolResult = false;
        string sql = "";
        object results;

        int intItemID;
        if (!int.TryParse(sItemID, out intItemID))
        {
            return boolResult;
        }

        sql = "Select * from Items where ItemID = " + intItemID + " and Parameter = " + 11;
        results = SubmitSqlExecuteScalar(sql, userHash);

        if (results != null)
        {
            boolResult = true;
        }

        return boolResult;
    }
    
    /// <summary>
    /// Maps a zero-based entry index (sAnswer) to "N: description", where N counts the choice
    /// entries (IDs 8 or 9) up to and including that index. Example: entry IDs [1, 8, 8, 9] with
    /// sAnswer "2" give count 2 at i = 2, so the result is "2: " plus descs[2]. If no index
    /// matches, the result stays "-1".
    /// </summary>
    public string getChoiceNumberAndStringForResponseToMultipleChoiceItem(string sItemID, string sAnswer, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        string sOutput = "-1";
        ArrayList answerIDs = new ArrayList();
        ArrayList descs = new ArrayList();
        ArrayList scores = new ArrayList();
        ArrayList graphics = new ArrayList();
        ArrayList fonts = new ArrayList();
        ArrayList sections = new ArrayList();
        int intAnswerID = -1;

        // An empty answer becomes -1, which no loop index equals, so "-1" is returned. A
        // non-numeric answer makes Convert.ToInt32 throw.
        if (sAnswer.Length < 1)
        {
            sAnswer = "-1";
        }
        int intDesiredPosition = Convert.ToInt32(sAnswer);

        // Only the first two lists are read here; the other four are filled but not used.
        collectItemEntriesIntoArrayLists(sItemID, answerIDs, descs, scores, graphics, fonts, sections, userHash, responseBodyArrayList);

        int intCount = 0;
        for (int i = 0; i < answerIDs.Count; i++)
        {
            intAnswerID = (int)answerIDs[i];

            if (intAnswerID == 8 || intAnswerID == 9) // a multiple choice or multiple response choice
            {
                intCount++;
            }

            // The count is taken after this index's own increment. If the chosen entry is not a
            // choice, N is the number of choices before it.
            if (i == intDesiredPosition)
            {
                sOutput = "" + intCount;
                sOutput += ": ";
                sOutput += (string)descs[i];
            }
        }

        return sOutput;
    }

   public void displayCreateDiagnosisForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
        string sCommand = (string)userHash["Command"];

        int firstPeriodPosition = sCommand.IndexOf(".");
        // If the first, second or third period is missing, IndexOf returns -1, and Substring gets
        // a negative length and throws ArgumentOutOfRangeException.
        string sModuleID = "" + sCommand.Substring(16, firstPeriodPosition - 16);
        int secondPeriodPosition = sCommand.IndexOf(".", firstPeriodPosition + 1);
        string sPosition = "" + sCommand.Substring(firstPeriodPosition + 1, secondPeriodPosition - (firstPeriodPosition + 1));
        int thirdPeriodPosition = sCommand.IndexOf(".", secondPeriodPosition + 1);
        string sEventID = "" + sCommand.Substring(secondPeriodPosition + 1, thirdPeriodPosition - (secondPeriodPosition + 1));
        string sSyllabusID = "" + sCommand.Substring(thirdPeriodPosition + 1);
        string sOptions = null;

        Syllabus syllabus = new Syllabus();
        if (!syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
        {
            return;
        }

        string sBorder = (string)userHash["ColBorder"];
        if (sBorder != null && sBorder.CompareTo("") != 0)
        {
            int intColBorder = Convert.ToInt32(sBorder);
        }

        string sCellSpacing = (string)userHash["ColCellSpacing"];
        if (sCellSpacing != null && sCellSpacing.CompareTo("") != 0)
        {
            int intColCellSpacing = Convert.ToInt32(sCellSpacing);
        }

        string sCellPadding = (string)userHash["ColCellPadding"];
        if (sCellPadding != null && sCellPadding.CompareTo("") != 0)
        {
            int intColCellPadding = Convert.ToInt32(sCellPadding);
        }

        string sCol1BG = (string)userHash["Col1BG"];
        string sCol2BG = (string)userHash["Col2BG"];
        string sFillColor2 = (string)userHash["FillColor2"];
        string sCol1TextColor = (string)userHash["Col1TextColor"];
        string sCol2TextColor = (string)userHash["Col2TextColor"];
        string sRightArrow = (string)userHash["WeightIcon"];
        string sTimerIcon = (string)userHash["DeadlineIcon"];
        string sExamIcon = (string)userHash["ExamIcon"];
        string sDiagnosticIcon = (string)userHash["DiagnosticIcon"];
        string sExpositoryIcon = (string)userHash["ExpositoryIcon"];

        int intCounter = 0;
        int intNumber = -1;

        // Posts to CreateDiagnosis; createDiagnosis reads the field names used below (Title,
        // TriggerWeight, DisplayTitle, Feedback, Format, DisplayBorder) from the request.
        BeginHtmlForm("post", true, ("http://" + c.sMyIPAddress + "/Default.aspx?CreateDiagnosis"), responseBodyArrayList);

        AppendHtmlHeading("Create a Diagnosis", true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Type the title you want the new diagnosis to have:", true, responseBodyArrayList);
        AppendHtmlField("", 1, "Title", null, 40, 80, true, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Set the sum of the weights that will trigger this diagnosis.", true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Trigger weight:", false, responseBodyArrayList);
        BeginHtmlDropdownMenu("TriggerWeight", 1, responseBodyArrayList);

        // Offers trigger weights 0 to 1000 inclusive, 1001 options, with none preselected.
        for (intCounter = 0; intCounter <= 1000; intCounter++)
        {
            intNumber = intCounter;
            AppendHtmlDropdownMenu(intNumber.ToString(), intNumber.ToString(), false, responseBodyArrayList);
        }
        
        ConcludeHtmlDropdownMenu(responseBodyArrayList);
        
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Should the title be displayed when this diagnosis gets triggered?", true, responseBodyArrayList);
        // Radio values must stay integers because createDiagnosis parses them with int.TryParse.
        // The defaults are 1 for DisplayTitle, 3 for Format and 1 for DisplayBorder.
        AppendHtmlRadioButton("DisplayTitle", "1", true, "Display the title", responseBodyArrayList);
        AppendHtmlRadioButton("DisplayTitle", "0", false, "Hide the title", responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the feedback message the user will see when this diagnosis gets triggered:", true, responseBodyArrayList);
        AppendHtmlTextArea("Feedback", 5, 70, "", true, false, userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want this message to flow onto the screen?", true, responseBodyArrayList);
        BeginHtmlSizedTable(true, 0, 0, 1, 0, "", sFillColor2, responseBodyArrayList);

        BeginHtmlTableRow(responseBodyArrayList);
        BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
        AppendHtmlRadioButton("Format", "1", false, "Plain text (preserves carriage returns)", responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);

        BeginHtmlTableRow(responseBodyArrayList);
        BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
        AppendHtmlRadioButton("Format", "2", false, "Preformatted (preserves all formatting)", responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);

        BeginHtmlTableRow(responseBodyArrayList);
        BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
        AppendHtmlRadioButton("Format", "3", true, "HTML (ignores carriage returns)", responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);

        ConcludeHtmlTable(responseBodyArrayList, true);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want a border to be drawn around the message?", true, responseBodyArrayList);
        AppendHtmlRadioButton("DisplayBorder", "1", true, "Display the border", responseBodyArrayList);
        AppendHtmlRadioButton("DisplayBorder", "0", false, "Suppress the border", responseBodyArrayList);

        AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the diagnosis.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

        AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

        // The EditModule link orders its context as event.module.syllabus, unlike the
        // module.position.event.syllabus order of the Command.
        sOptions = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditModule>" + sEventID + "." + sModuleID + "." + sSyllabusID + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList) + "</a>";
        if (sSyllabusID != null)
        {
            int intModuleID = Convert.ToInt32(sSyllabusID);
            int intSyllabusID = Convert.ToInt32(sEventID);
            // The returned position is lowered by up to two but not below zero before it goes into
            // the EditSyllabus link. Examples: 5 becomes 3, 1 becomes 0, and 0 stays 0.
            int intSyllabusPosition = WhatSyllabusPositionIsThisEventID(intModuleID, intSyllabusID, userHash, responseBodyArrayList);
            if (intSyllabusPosition > 0)
            {
                intSyllabusPosition--;
            }
            if (intSyllabusPosition > 0)
            {
                intSyllabusPosition--;
            }
            sOptions += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + intSyllabusPosition + "\">Return to the Syllabus</a>";
        }
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOptions, true, responseBodyArrayList);

        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        // Hidden fields carry the parsed context to createDiagnosis, which needs them to build its
        // follow-up links.
        AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, true, responseBodyArrayList);
        AppendHtmlField(null, 3, "Position", sPosition, 0, 0, true, responseBodyArrayList);
        AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);
        AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);
        ConcludeHtmlForm(true, responseBodyArrayList);

        AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }
    
   /// <summary>
   /// Handles the form posted by displayCreateDiagnosisForm. It checks edit rights and a non-blank
   /// title, takes a new DiagnosisID, validates the feedback HTML, and moves long feedback to the
   /// long-string table. It then parses the integer options and inserts one Diagnoses row. Each
   /// failure ends the request early, and most failures add a feedback message first.
   /// </summary>
   public void createDiagnosis(Hashtable userHash, ArrayList responseBodyArrayList)
    {
        int intUserID = (int)userHash["ID"];
        string sOptions = "";
        HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

        string sTitle = httpRequest["Title"];
        string sTriggerWeight = httpRequest["TriggerWeight"];
        string sDisplayTitle = httpRequest["DisplayTitle"];
        string sFeedback = httpRequest["Feedback"];
        string sFormat = httpRequest["Format"];
        string sDisplayBorder = httpRequest["DisplayBorder"];

        string sModuleID = httpRequest["ModuleID"];
        string sPosition = httpRequest["Position"];
        string sEventID = httpRequest["EventID"];
        string sSyllabusID = httpRequest["SyllabusID"];

        Syllabus syllabus = new Syllabus();
        if (!syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
        {
            return;
        }
        
        if (sTitle == null || sTitle.CompareTo("") == 0)
        {
            AppendHtmlTotalFeedbackMessage("Create a Diagnosis", "A field was left blank on the diagnosis creation form.", "The diagnosis cannot be created.", "", "", userHash, responseBodyArrayList);
            return;
        }

        JavaDate javaDate = new JavaDate();
        // The creation time is stored as the string form of this long value.
        long intTime = javaDate.getTime();

        int intDiagnosisID = GetIdentityForColumnInTable("Diagnoses", "DiagnosisID", userHash, responseBodyArrayList);
        // An identity of 0 means none could be obtained, and the method returns without writing
        // anything.
        if (intDiagnosisID == 0)
        {
            return;
        }

        string sTitleShortenedIfNecessary = ConvertCriticalCharsToHtmlHexCodes(sTitle);
        // Titles longer than 251 characters after conversion are cut to 252 characters. Example: a
        // 300-character title keeps its first 252.
        if (sTitleShortenedIfNecessary.Length > 251)
        {
            sTitleShortenedIfNecessary = sTitleShortenedIfNecessary.Substring(0, 252);
        }
        
        string sWhatToPost = null;
        // Marked feedback is loaded from the Serf text file named after the 8-character marker, so
        // the HTML check runs on the real text and not on the marker.
        if (sFeedback.StartsWith("~~file~~"))
        {
            sFeedback = GetSerfTextFileIntoString(sFeedback.Substring(8));
            sWhatToPost = VerifyHtmlInString(sFeedback, userHash, responseBodyArrayList);
        }
        else
        {
            sWhatToPost = VerifyHtmlInString(sFeedback, userHash, responseBodyArrayList);
        }

        // VerifyHtmlInString returns null when the HTML is acceptable; anything else is an error
        // message that is shown to the user.
        if (sWhatToPost != null)
        {
            AppendHtmlTotalFeedbackMessage("Diagnosis Not Modified", "The diagnosis was not modified because the feedback contains a syntax error.", "The error message reads as follows:", sWhatToPost, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
            return;
        }
        sFeedback = ConvertCriticalCharsToHtmlHexCodes(sFeedback);
        // Feedback over 252 characters is stored under this diagnosis ID with type 1 and replaced
        // by a marker. Example: DiagnosisID 17 gives "~~file~~Diagnosis17Type1.txt".
        if (sFeedback.Length > 252)
        {
            if (!(PutStringIntoLongStringsTable(sFeedback, c.DIAGNOSTICSTRINGS, intDiagnosisID, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList)))
            {
                AppendHtmlTotalFeedbackMessage("Create a Diagnosis", "A problem occurred inserting the diagnosis.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                return;
            }
            sFeedback = "~~file~~" + ("Diagnosis" + intDiagnosisID + "Type1.txt");
        }

        string sql;

        int intTriggerWeight, intDisplayTitle, intDisplayBorder, intFormat;
        // Every integer option must parse; the first failure short-circuits the rest and aborts
        // before the insert.
        if (!int.TryParse(sTriggerWeight, out intTriggerWeight) || !int.TryParse(sDisplayTitle, out intDisplayTitle) || !int.TryParse(sDisplayBorder, out intDisplayBorder) || !int.TryParse(sFormat, out intFormat))
        {
            AppendHtmlTotalFeedbackMessage("Diagnosis Not Created", "An error has occurred.", "The diagnosis was not created.", "", "", userHash, responseBodyArrayList);
            return;
        }

        // Column order: ID, creating user, time, trigger weight, display title, display border,
        // format, title, feedback (text or marker).
        sql = "insert into Diagnoses values (" + intDiagnosisID + ", " + intUserID + ", '" + intTime.ToString() + "', " + intTriggerWeight + ", " + intDisplayTitle + ", " + intDisplayBorder + ", " + intFormat + ", '" + ConvertCriticalCharsToHtmlHexCodes("" + sTitleShortenedIfNecessary) + "', '" + ConvertCriticalCharsToHtmlHexCodes(sFeedback) + "')";
        int intResult = SubmitSQLExecuteNonQuery(sql, userHash);
        if (intResult == 0)
        {
            AppendHtmlTotalFeedbackMessage("Diagnosis Not Created", "An error has occurred.", "The diagnosis was not created.", "", "", userHash, responseBodyArrayList);
            return;
        }

        AppendHtmlHeading("Diagnosis Created", true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        // Request values are HTML-encoded before they go into the success links. The edit and
        // create links use the module.position.event.syllabus order.
        sOptions = "The diagnosis got created successfully.  You may now <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditDiagnosis>" + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sPosition) + "." + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">edit</a> or ";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOptions, true, responseBodyArrayList);
        sOptions = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateDiagnosis>" + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sPosition) + "." + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">create</a> another diagnosis, or scroll down for other options.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOptions, true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);

        sOptions = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList) + "</a>";
        // SyllabusID comes from the request here and can be null, and then only the module link is
        // shown. Otherwise the syllabus position is lowered by up to two, as on the form.
        if (sSyllabusID != null)
        {
            int intModuleID = Convert.ToInt32(sSyllabusID);
            int intSyllabusID = Convert.ToInt32(sEventID);
            int intSyllabusPosition = WhatSyllabusPositionIsThisEventID(intModuleID, intSyllabusID, userHash, responseBodyArrayList);
            if (intSyllabusPosition > 0)
            {
                intSyllabusPosition--;
            }
            if (intSyllabusPosition > 0)
            {
                intSyllabusPosition--;
            }
            sOptions += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + intSyllabusPosition + "\">Return to the Syllabus</a>";
        }
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOptions, true, responseBodyArrayList);

        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);

        AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }
}
}
