/*
 * Builds the page for editing an exam, strand, survey or self-assessment module by appending HTML
 * to responseBodyArrayList. editModule takes its event, module and syllabus ids as arguments or
 * parses them from the command in userHash, and stops unless Syllabus grants edit rights.
 * collectExamEntriesIntoArrayLists then fills index-aligned lists, where entry 0 holds the
 * module-wide parameters and each later entry holds one section. Each entry gets its own form,
 * posted back to changeModuleSection with the entry's 1-based position. The module type decides
 * which settings become menus and which become fixed-value fields, and a module with no entries
 * ends in an error message.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Net.Sockets;


namespace Serf
{
	public partial class Item: Utility
	{
        /// <summary>
        /// Appends the whole editing page to responseBodyArrayList and returns nothing. When
        /// sEventID is null, all three ids come from userHash["Command"]; otherwise sModuleID and
        /// sReturnToSyllabusID are used as passed. userHash must also carry the boxed int "ID" and
        /// "Course" values and may carry the ColBorder and ColCellPadding display strings.
        /// </summary>
        public void editModule(string sEventID, string sModuleID, string sReturnToSyllabusID, Hashtable userHash,
                               ArrayList responseBodyArrayList)
        {
            // The raw command serves two purposes: it is the source of the ids when none were
            // passed, and it is the target of the section jump links, which point back to the same
            // command with a fragment added.
            String           sCommand = (String)userHash["Command"];
            int              iComma, iComma2;

            // With no ids passed, the command is read as an 11-character prefix followed by
            // eventID.moduleID.syllabusID. For example, a prefix followed by "12.34.56" gives
            // event "12", module "34" and syllabus "56".
            if (sEventID == null)
            {
                // IndexOf returns the first dot in the whole string, so the prefix itself must
                // hold no dot. A command with fewer than two dots makes Substring throw
                // ArgumentOutOfRangeException.
                iComma = sCommand.IndexOf(".");
                sEventID = sCommand.Substring(11, iComma - 11);

                iComma2  = sCommand.IndexOf(".", iComma + 1);
                sModuleID = sCommand.Substring(iComma + 1, iComma2 - (iComma + 1));

                // Everything after the second dot becomes the syllabus id, so any further dots
                // stay inside that value and reach Convert.ToInt32 below.
                sReturnToSyllabusID = sCommand.Substring(iComma2 + 1);
            }
            
            // Convert.ToInt32 yields 0 for a null string and throws FormatException for text that
            // is not an integer, so the module id must be numeric before any output is produced.
            int              iModuleID = Convert.ToInt32(sModuleID);

            // Both casts unbox the values stored in userHash, so they must be ints. They feed only
            // the owner filter for the pool menu further down.
            int              iUserID = (int)userHash["ID"];
            int              iCourseID = (int)userHash["Course"];

            String           sMsg = null;

            Syllabus         syllabus = new Syllabus();
            bool             bRightToEdit;

            // The rights check runs before this method appends anything. When it fails, the method
            // returns at once and none of the editing page below is produced.
            bRightToEdit = syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList);

            if (!bRightToEdit)
                return;

            // A missing or empty ColBorder leaves a border of 0. Any other value must parse as an
            // integer or Convert.ToInt32 throws. The border applies only to the section header
            // tables.
            String sColBorder     = (String)userHash["ColBorder"];
            int    iColBorder     = 0;

            if ((sColBorder != null) && (sColBorder.CompareTo("") != 0))
                iColBorder = Convert.ToInt32(sColBorder);

            String sColCellSpacing = (String)userHash["ColCellSpacing"];

            if ((sColCellSpacing != null) && (sColCellSpacing.CompareTo("") != 0))
                Convert.ToInt32(sColCellSpacing);

            String sColCellPadding = (String)userHash["ColCellPadding"];

            // Padding defaults to 0 and feeds both the section header tables and the width of the
            // inner header tables, which is reduced by four paddings.
            int    iColCellPadding = 0;

            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
                iColCellPadding = Convert.ToInt32(sColCellPadding);

            String sFillColor1    = (String)userHash["FillColor1"];
            String sFillColor2    = (String)userHash["FillColor2"];
            String sCol1TextColor = (String)userHash["Col1TextColor"];
            String sCol2TextColor = (String)userHash["Col2TextColor"];

            String sWeightIcon = (String)userHash["WeightIcon"];
            String sDeadlineIcon = (String)userHash["DeadlineIcon"];
            String sExamIcon = (String)userHash["ExamIcon"];
            String sDiagnosticIcon = (String)userHash["DiagnosticIcon"];
            String sExpositoryIcon = (String)userHash["ExpositoryIcon"];

            // This is the base width of the layout. The link bar table uses 610, each entry's
            // frame uses 600, and the header tables inside the frames use 600 minus four times the
            // cell padding.
            int    iCol2Width     = 600;
            String sCol2Width     = null;

            // The title and module type are looked up from the module id string. The type steers
            // almost every branch below, and a type matching none of the four constants gets
            // neither visible controls nor fixed fields for most settings.
            String sTitle = GetModuleTitle(sModuleID, userHash, responseBodyArrayList);

            int    iModuleType = GetModuleType(sModuleID, userHash, responseBodyArrayList);

            // These lists are filled in parallel by collectExamEntriesIntoArrayLists, and index i
            // in every list describes the same entry. Index 0 is the module-wide entry and indexes
            // 1 and up are sections, so each list read below must be at least as long as
            // listSection.
            ArrayList listSection = new ArrayList();
            ArrayList listWeight = new ArrayList();
            ArrayList listPosition = new ArrayList();
            ArrayList listSectionTitle = new ArrayList();
            ArrayList listForeward = new ArrayList();
            ArrayList listAfterward = new ArrayList();
            ArrayList listPoolID = new ArrayList();
            ArrayList listGeneration = new ArrayList();
            ArrayList listLength = new ArrayList();
            ArrayList listCompetency = new ArrayList();
            ArrayList listCriterion  = new ArrayList();
            ArrayList listOrigin = new ArrayList();
            ArrayList listScoring = new ArrayList();
            ArrayList listFeedbackMode = new ArrayList();
            ArrayList listRetries = new ArrayList();
            ArrayList listFormat = new ArrayList();
            ArrayList listTriggering = new ArrayList();
            ArrayList listMode = new ArrayList();
            ArrayList listDelayDays = new ArrayList();
            ArrayList listAheadDays = new ArrayList();
            ArrayList listTimeLimit = new ArrayList();
            ArrayList listFailedLink = new ArrayList();
            ArrayList listPassedLink = new ArrayList();
            ArrayList listReviewing = new ArrayList();
            ArrayList listSkipping = new ArrayList();
            ArrayList listChanging = new ArrayList();

            String    sSectionTotal;
            String    sSectionLinks;

            int       iExamNum;
            int       iLoopIndex;

            int      iStartHour;
            int      iStartMinute;
            int      iStopHour;
            int      iStopMinute;

            string sImagePath = "";
            bool bChecked = false;
            int iCounter = 0;

            // This call has to run before any list is read. It fills all the lists in one pass
            // from the module id and may use userHash and responseBodyArrayList for its own
            // database access and messages.
            collectExamEntriesIntoArrayLists(sModuleID, listSection, listWeight, listPosition, listSectionTitle, listForeward, listAfterward,
                                             listPoolID, listGeneration, listLength, listCompetency, listCriterion, listOrigin,
                                             listScoring, listFeedbackMode, listRetries, listFormat, listTriggering, listMode,
                                             listDelayDays, listAheadDays, listTimeLimit, listFailedLink, listPassedLink,
                                             listReviewing, listSkipping, listChanging, userHash, responseBodyArrayList);

            // This variable first holds the Events.Columns value for the syllabus event, and stays
            // -1 when there is no syllabus or no matching row. Later loops reuse it as a plain
            // counter.
            int iKeepWithNext = -1;

            // A value of -1 selects the "None" option in the start and stop time menus. These stay
            // -1 unless entry 0 supplies a time window.
            iStartHour = -1;
            iStartMinute = -1;
            iStopHour = -1;
            iStopMinute = -1;

            // The syllabus text stays empty unless the Events row below supplies it, so the text
            // area shows blank for modules with no syllabus context.
            string sEventText = "";

            // The capitalised word goes into headings and the lower-case word into sentences. They
            // default to exam, and only the strand, survey and self-assessment types override
            // them.
            string sExam = "Exam";
            string sExamMS = "exam";

            if (iModuleType == c.MODULE_TYPE_STRAND)
            {
                sExam = "Strand";
                sExamMS = "strand";

                sMsg += "Strand";
            }
            else if (iModuleType == c.MODULE_TYPE_SURVEY)
            {
                sExam = "Survey";
                sExamMS = "survey";

                sMsg += "Survey";
            }
            else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
            {
                sExam = "Self-assessment";
                sExamMS = "self-assessment";

                sMsg += "Self-assessment";
            }

            // HTML is stripped from the title before it is shown in the heading, and hex codes are
            // turned back into characters only at display time.
            sTitle = StripHtml(sTitle);

            AppendHtmlHeading("Editing " + sExam, true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sTitle, false), true, true, 0, userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            // An empty string means the page has no jump links. The check after each form relies
            // on this, so the links are never repeated when there are no sections.
            sSectionLinks = "";

            // Jump links appear only when there is at least one section, meaning the list holds
            // the module entry plus at least one more.
            if (listSection.Count > 1)
            {
                // The loop starts at 1 because entry 0 is the module-wide block. With four entries
                // it builds "Section 1 | Section 2 | Section 3", and each link targets the
                // #SectionN anchor written above that section's form.
                for(iLoopIndex = 1; iLoopIndex < listSection.Count; iLoopIndex++)
                {
                    if (sSectionLinks.Length > 0)
                        sSectionLinks += " | ";

                    sSectionLinks += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + HttpUtility.HtmlAttributeEncode(sCommand) + "#Section" + iLoopIndex + "\">Section " + iLoopIndex + "</a>";
                }

                // With exactly one section, the single link reads "Jump to Section 1". With more
                // sections the links are shown bare, joined by bars.
                if (listSection.Count == 2)
                    sSectionLinks = "Jump to " + sSectionLinks;

                // The jump links sit in their own framed field followed by a small spacer, so they
                // are visually separate from the link bar below.
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sSectionLinks, true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            }

            // The link bar table is 10 wider than the per-entry frames, giving 610 for the base
            // width of 600.
            sCol2Width = "" + (iCol2Width + 10);

            BeginHtmlSizedTable(true, 1, 0, 7, 0, sCol2Width, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", sFillColor2);

            // The link bar holds the add, pool and delete links. It is shown once above the forms
            // and again below them when entries exist.
            sSectionTotal = "";

            // This is the 1-based position a newly added section would take, passed in every pool
            // and section link. Position 1 belongs to the module-wide entry.
            iExamNum = 0;

            // With no sections yet, the instructions describe only the module-wide form and add a
            // type-specific paragraph explaining that a section and a pool are needed.
            if (listSection.Count <= 1)
            {
                sMsg = "Printed below is a form that lets you set overall " + sExamMS + " parameters that apply to every section in this " + sExamMS + ". Use the menus and fields to set the parameters, then click the Change button to make them take effect.";

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);

                if (iModuleType == c.MODULE_TYPE_EXAM)
                {
                    sMsg = "<p>Every exam must have at least one section. This is a newly-created exam that doesn't have any sections yet. You must add a section in order to put questions on the exam. Test items get selected from a question pool. If the question pool doesn't exist yet, you should create the pool before adding a section to the exam.";

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_STRAND)
                {
                    sMsg = "<p>Every strand must have at least one section. This is a newly-created strand that doesn't have any sections yet. You must add a section in order to put items into the strand. Items get selected from an item pool. If the item pool doesn't exist yet, you should create the pool before adding a section to the strand.";

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_SURVEY)
                {
                    sMsg = "<p>Every survey must have at least one section. This is a newly-created survey that doesn't have any sections yet. You must add a section in order to put items into the survey. Items get selected from an item pool. If the item pool doesn't exist yet, you should create the pool before adding a section to the survey.";

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                {
                    sMsg = "<p>Every self-assessment must have at least one section. This is a newly-created assessment that doesn't have any sections yet. You must add a section in order to put items into the self-assessment. Items get selected from an item pool. If the item pool doesn't exist yet, you should create the pool before adding a section to the self-assessment.";

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
                }

                // With at most the module entry present, the next section goes to position 2,
                // which equals Count + 1 when Count is 1.
                iExamNum = 2;
            }
            else
            {
                sMsg = "Printed below are the overall " + sExamMS + " parameters followed by the sections that have been entered so far into this " + sExamMS + ". To change any of the " + sExamMS + " or section settings, use the menus and text fields to change the parameters, then click their Change button.";

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);

                sMsg = "<p>To add a section at the end of this " + sExamMS + ", click the option to add a section. To insert a section somewhere else, click the Insert option; to move a section, click its Move option; to delete a section, click its Delete option.";

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);

                // New sections go after the last entry. For example, a module entry plus three
                // sections gives Count 4, so the next position is 5.
                iExamNum = listSection.Count + 1;
            }

            // Each link carries the module id, the next position and the URL-encoded event and
            // syllabus ids, separated by dots, so the target page can return to this module.
            sSectionTotal += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?InsertSection" + iModuleID + "." + iExamNum + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Add a Section</a>";
            sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreatePool" + iModuleID + "." + iExamNum + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Create a Pool</a>";
            sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditPool" + iModuleID + "." + iExamNum + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Edit a Pool</a>";
            sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeletePool" + iModuleID + "." + iExamNum + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Delete a Pool</a>";

            // Only one delete link is added, chosen by module type, and it names the module type
            // in its text.
            if (iModuleType == c.MODULE_TYPE_EXAM)
                sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteExam>" + iModuleID + "."+ iExamNum + "."+ HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Delete an Exam</a>";
            else if (iModuleType == c.MODULE_TYPE_STRAND)
                sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteStrand>" + iModuleID + "."+ iExamNum + "."+ HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Delete a Strand</a>";
            else if (iModuleType == c.MODULE_TYPE_SURVEY)
                sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteSurvey>" + iModuleID + "."+ iExamNum + "."+ HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Delete a Survey</a>";
            else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
            {
                // Self-assessments add a second line with links for creating and editing a
                // diagnosis after their delete link.
                sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteDiagnostic>" + iModuleID + "."+ iExamNum + "."+ HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Delete an Assessment</a>";
                sSectionTotal += "<br>";
                sSectionTotal += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateDiagnosis>" + iModuleID + "." + iExamNum + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Create a Diagnosis</a>";
                sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditDiagnosis>" + iModuleID + "." + iExamNum + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Edit a Diagnosis</a>";
            }

            // This syllabus position goes into the Edit the Syllabus link and each section's Edit
            // This Section's Pool link, and stays 0 without a syllabus context.
            int iSelect = 0;

            // Only a non-null syllabus id adds the syllabus link and the Events lookup. Both ids
            // are converted to ints first, and a null event id converts to 0.
            if (sReturnToSyllabusID != null)
            {
                int iSyllabus = Convert.ToInt32(sReturnToSyllabusID);
                int iEvent = Convert.ToInt32(sEventID);

                // The position is reduced by up to two but never below zero. For example, 5
                // becomes 3, 1 becomes 0 and 0 stays 0.
                iSelect = WhatSyllabusPositionIsThisEventID(iSyllabus, iEvent, userHash, responseBodyArrayList);

                if (iSelect > 0)
                    iSelect--;
                if (iSelect > 0)
                    iSelect--;

                sSectionTotal += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iSelect + "\">Edit the Syllabus</a>";
                
                // The query is assembled only from the two converted integers, so no caller text
                // reaches the SQL.
                String sSet = "select Columns, Text from Events where EventID = " + iEvent + " and SyllabusID = " + iSyllabus;

                SqlDataReader sqlReader;

                // A null reader skips the lookup entirely, leaving the Columns value at -1 and the
                // syllabus text empty.
                sqlReader = SubmitSqlExecuteReader(sSet, true, userHash);

                if (sqlReader != null)
                {
                    // Only the first matching row is read. With no row, the defaults set earlier
                    // remain in place.
                    if (sqlReader.Read())
                    {
                        // The unboxing cast requires a non-null smallint value in Columns. It is
                        // widened to int for the comparisons in the Columns radio buttons.
                        iKeepWithNext = (Int16)sqlReader["Columns"];
                        sEventText = sqlReader["Text"] as String;

                        // A null Text becomes an empty string, so the later StartsWith check on
                        // the file marker always has a string to test.
                        if (sEventText != null)
                            sEventText = sEventText.Trim();
                        else
                            sEventText = "";
                    }

                    // The reader is closed right after the single read, before any more output is
                    // appended.
                    sqlReader.Close();
                }
            }

            // The link bar is written into the cell opened above, and the cell, row and table are
            // then closed in reverse order of opening.
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sSectionTotal, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);

            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            string sLocation;

            // Each pass produces one form. The loop leaves iLoopIndex equal to listSection.Count,
            // which the check after the loop uses to detect a module with no entries.
            for (iLoopIndex = 0; iLoopIndex < listSection.Count; iLoopIndex++)
            {
                // The form posts to changeModuleSection followed by the 1-based position. Entry 0
                // posts to changeModuleSection1, and the first section posts to
                // changeModuleSection2.
                sLocation = "http://" + c.sMyIPAddress + "/Default.aspx?" + "changeModuleSection" + (iLoopIndex + 1);

                BeginHtmlForm("post", true, sLocation, responseBodyArrayList);

                // Every entry's frame uses the plain base width of 600, as opposed to the 610 used
                // by the link bar.
                sCol2Width = "" + iCol2Width;

                BeginHtmlSizedTable(true, 1, 0, 7, 0, sCol2Width, "", responseBodyArrayList);

                BeginHtmlTableRow(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, sFillColor2);

                // For entry 0 this title is the module's own title, which the title text area
                // below shows. For sections it is the section title.
                sTitle = (String)listSectionTitle[iLoopIndex];

                string sCopy = "";

                // The module-wide entry gets a borderless header with a bold label on the left and
                // the title on the right, and no section anchor.
                if (iLoopIndex == 0)
                {
                    // The header fits inside the frame's padding. For example, a ColCellPadding of
                    // 5 gives 600 - 20 = 580.
                    sCol2Width = "" + (iCol2Width - (iColCellPadding * 4));

                    BeginHtmlSizedTable(true, 0, 0, 0, 0, sCol2Width, "dddddd", responseBodyArrayList);

                    BeginHtmlTableRow(responseBodyArrayList);
                               
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<b>Overall " + sExam + " Parameters</b>", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);

                    sTitle = StripHtml(sTitle);

                    sCopy = "<b>" + sTitle + "</b>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sCopy, false), false, responseBodyArrayList);

                    ConcludeHtmlTableCell(responseBodyArrayList);

                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);                           
                }
                else
                {
                    // The anchor is named Section plus the entry index, counting from 1, which
                    // matches the fragments built into the jump links.
                    sMsg = "<a name=\"Section" + iLoopIndex + "\"></a>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);

                    sCol2Width = "" + (iCol2Width - (iColCellPadding * 4));

                    // Section headers use the configured border and padding, unlike the
                    // module-wide header, which is drawn with zeros.
                    BeginHtmlSizedTable(true, iColBorder, 0, iColCellPadding, 0, sCol2Width, "dddddd", responseBodyArrayList);
                              
                    BeginHtmlTableRow(responseBodyArrayList);
                               
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);

                    // The per-section controls receive the same 1-based position as the form
                    // action, so their links address the same entry.
                    appendHtmlEditModuleControls(iModuleID, iLoopIndex + 1, sEventID, sReturnToSyllabusID, c.sMyIPAddress, userHash, responseBodyArrayList);

                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);

                    sTitle = (String)listSectionTitle[iLoopIndex];
                    sTitle = StripHtml(sTitle);

                    sCopy = "<b>" + sTitle + "</b>";
                    AppendHtmlHeading(ConvertHtmlHexCodesToChars(sCopy, false), false, true, 0, userHash, responseBodyArrayList);

                    ConcludeHtmlTableCell(responseBodyArrayList);

                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                }

                // The prompt names the module type for entry 0 and says "section" for every other
                // entry.
                sMsg = "Edit the following field if you want to change the title of this ";

                if (iLoopIndex == 0)
                {
                    sMsg = sMsg + sExamMS + ":";
                }
                else
                {
                    sMsg += "section:";
                }

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                // The title text area is named Title, and it shows the stripped title with hex
                // codes converted back to characters.
                AppendHtmlTextArea("Title", 2, 40, ConvertHtmlHexCodesToChars(sTitle, false), true, false, userHash, responseBodyArrayList);

                // Only the module-wide form asks about the syllabus text and format, because those
                // belong to the syllabus event, not to a section.
                if (iLoopIndex == 0)
                {
                    // When the event id is "-1", the form sends fixed values instead of asking:
                    // empty EventText here, EventFormat "1" and Columns "2" below.
                    if (sEventID.Equals("-1"))
                    {
                        AppendHtmlField(null, 3, "EventText", "", 0, 0, false, responseBodyArrayList);
                    }
                    else
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to change the text that appears on the syllabus", true, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "regarding this " + sExamMS + ", you may do so in the text area below:", true, responseBodyArrayList);

                        // Text that begins with the 8-character ~~file~~ marker is not stored
                        // inline. The rest of the string is handed to
                        // GetSegmentsFromLongStringIntoString, which returns the assembled text.
                        if (sEventText.StartsWith("~~file~~"))
                        {
                            sEventText = GetSegmentsFromLongStringIntoString(sEventText.Substring(8), false, userHash, responseBodyArrayList);
                            sEventText = ConvertHtmlHexCodesToChars(sEventText, false);
                        }

                        AppendHtmlTextArea("EventText", 5, 70, ConvertHtmlHexCodesToChars(sEventText, false), true, false, userHash, responseBodyArrayList);
                    }

                    if (sEventID.Equals("-1"))
                    {
                        AppendHtmlField(null, 3, "EventFormat", "1", 0, 0, false, responseBodyArrayList);
                    }
                    else
                    {
                        // The current format is looked up by event and syllabus. The values 1, 2
                        // and 3 map to the three radio buttons below, and any other value leaves
                        // all three unchecked.
                        int iCurrentEventFormat = GetFormattingOfEvent(sEventID, Convert.ToInt32(sReturnToSyllabusID), userHash, responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want this content to flow onto the screen?", true, responseBodyArrayList);

                        // Each format option sits on its own table row, so the three radio buttons
                        // stack vertically on the fill colour.
                        BeginHtmlSizedTable(true, 0, 0, 1, 0, "", sFillColor2, responseBodyArrayList);

                        BeginHtmlTableRow(responseBodyArrayList);

                        BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                    
                        bChecked = false;

                        if (iCurrentEventFormat == 1)
                            bChecked = true;

                        AppendHtmlRadioButton("EventFormat", "1", bChecked, "Plain text (preserves carriage returns)", responseBodyArrayList);

                        ConcludeHtmlTableCell(responseBodyArrayList);

                        ConcludeHtmlTableRow(responseBodyArrayList);

                        BeginHtmlTableRow(responseBodyArrayList);

                        BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                    
                        bChecked = false;

                        if (iCurrentEventFormat == 2)
                            bChecked = true;

                        AppendHtmlRadioButton("EventFormat", "2", bChecked, "Preformatted (preserves all formatting)", responseBodyArrayList);

                        ConcludeHtmlTableCell(responseBodyArrayList);

                        ConcludeHtmlTableRow(responseBodyArrayList);

                        BeginHtmlTableRow(responseBodyArrayList);

                        BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                    
                        bChecked = false;

                        if (iCurrentEventFormat == 3)
                            bChecked = true;

                        AppendHtmlRadioButton("EventFormat", "3", bChecked, "HTML (ignores carriage returns)", responseBodyArrayList);

                        ConcludeHtmlTableCell(responseBodyArrayList);

                        ConcludeHtmlTableRow(responseBodyArrayList);

                        ConcludeHtmlTable(responseBodyArrayList, true);
                    }
                }
                    
                // Entry 0 also asks how the module appears on the syllabus. A "-1" event instead
                // gets a fixed Columns value of "2", which is the Fill the Screen option.
                if (iLoopIndex == 0)
                {
                    if (sEventID.Equals("-1"))
                    {
                        this.AppendHtmlField(null, 3, "Columns", "2", 0, 0, false, responseBodyArrayList);
                    }
                    else
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the title printed in the left column when this " + sExamMS + " appears on the syllabus,", true, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or would you like the instructions to fill the screen with no column on the left?", true, responseBodyArrayList);

                        bChecked = false;
                        
                        // This must run before the dropdown loops below, which overwrite the
                        // variable as a counter. Values below 2, including -1 when no row was
                        // found, check the title column option; 2 checks fill the screen; anything
                        // above 2 checks neither.
                        if (iKeepWithNext < 2)
                            bChecked = true;

                        AppendHtmlRadioButton("Columns", "1", bChecked, "Display the Title Column", responseBodyArrayList);

                        bChecked = false;
                        
                        if (iKeepWithNext == 2)
                            bChecked = true;

                        AppendHtmlRadioButton("Columns", "2", bChecked, "Fill the Screen", responseBodyArrayList);
                    }
                }

                // Mode is set only on entry 0. Its cast requires the list to hold a boxed int at
                // index 0, even for types that show no mode question.
                if (iLoopIndex == 0)
                {
                    int iCurrentMode = (int)listMode[iLoopIndex];

                    if (iModuleType == c.MODULE_TYPE_EXAM)
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Is this just a practice exam, or does it count for a grade?", true, responseBodyArrayList);

                        bChecked = false;
                        
                        // For exams and strands, 1 selects the not-counted option and 2 the
                        // counted option. Any other stored mode leaves both unchecked.
                        if (iCurrentMode == 1)
                            bChecked = true;

                        AppendHtmlRadioButton("Mode", "1", bChecked, "Practice exam", responseBodyArrayList);

                        bChecked = false;
                        
                        if (iCurrentMode == 2)
                            bChecked = true;

                        AppendHtmlRadioButton("Mode", "2", bChecked, "This exam counts", responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_STRAND)
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do questions asked in this strand count toward the student's grade?", true, responseBodyArrayList);

                        bChecked = false;
                        
                        if (iCurrentMode == 1)
                            bChecked = true;

                        AppendHtmlRadioButton("Mode", "1", bChecked, "It doesn't count", responseBodyArrayList);

                        bChecked = false;
                        
                        if (iCurrentMode == 2)
                            bChecked = true;

                        AppendHtmlRadioButton("Mode", "2", bChecked, "This strand counts", responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_SURVEY)
                    {
                        // Surveys and self-assessments always post Mode "1" through a fixed field
                        // instead of showing the choice.
                        AppendHtmlField(null, 3, "Mode", "1", 0, 0, false, responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                    {
                        AppendHtmlField(null, 3, "Mode", "1", 0, 0, false, responseBodyArrayList);
                    }
                }

                // Weight is asked for both the module-wide entry and each section of an exam or
                // strand, with wording that depends on which one it is.
                if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                {
                    if (iLoopIndex == 0)
                    {
                        sMsg = "If this " + sExamMS + " counts toward the student's grade, specify the relative weight.";

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    }
                    else
                    {
                        sMsg = "If you want this section to be weighted differently from the other sections";

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        sMsg = "in the " + sExamMS + ", specify this section's relative weight:";

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    }

                    int iCurrentWeight = (int)listWeight[iLoopIndex];
                    String sWeight = "" + iCurrentWeight;

                    // A stored weight of 0 is shown as an empty field rather than "0".
                    if (iCurrentWeight == 0)
                        sWeight = "";

                    AppendHtmlField("Weight", 1, "Weight", sWeight, 4, 16, true, responseBodyArrayList);
                }
                else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                {
                    // Surveys and self-assessments always post a weight of "0".
                    AppendHtmlField(null, 3, "Weight", "0", 0, 0, false, responseBodyArrayList);
                }

                // Pool selection exists only for sections, since entry 0 carries module-wide
                // settings and has no items of its own.
                if (iLoopIndex > 0)
                {
                    sMsg = "Use the following menu to select a question pool for this section of the exam:";

                    if (iModuleType == c.MODULE_TYPE_STRAND)
                        sMsg = "Use the following menu to select an item pool for this section of the strand:";
                    else if (iModuleType == c.MODULE_TYPE_SURVEY)
                        sMsg = "Use the following menu to select an item pool for this section of the survey:";
                    else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                        sMsg = "Use the following menu to select an item pool for this section of the self-assessment:";

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                    // A pool id of 0 means the section has no pool yet. In that case no
                    // current-pool line or Edit This Section's Pool link is shown.
                    int iCurrentPoolID = (int)listPoolID[iLoopIndex];

                    if (iCurrentPoolID != 0)
                    {
                        // The pool title is cleaned in three steps: HTML is stripped, script is
                        // removed and hex codes are converted. It then reads, for example, "(The
                        // current pool is 12: Algebra)".
                        sMsg = GetPoolTitle(iCurrentPoolID.ToString(), userHash, responseBodyArrayList);

                        sMsg = StripHtml(sMsg);
                        sMsg = RemoveScriptFromString(sMsg);
                        sMsg = ConvertHtmlHexCodesToChars(sMsg, false);

                        sMsg = "(The current pool is " + iCurrentPoolID + ": " + sMsg + ")";

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    }

                    // These two variables are reused here as extra arguments to the pool menu.
                    // They stay empty when there is no current pool, and otherwise hold "PoolID"
                    // and the pool id.
                    sLocation = "";
                    sImagePath = "";
                    if (iCurrentPoolID != 0)
                    {
                        sImagePath = "PoolID";
                        sLocation = "" + iCurrentPoolID;
                    }

                    // The pool menu is limited to pools owned by the current user, by any
                    // team-teaching instructor of the course, or by the course's instructor. The
                    // filter is built only from the two integer ids.
                    String sWhere = "(OwnerID = " + iUserID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID + ")";

                    AppendHtmlDropdownMenuFedFromTable("PoolID", 1, "PoolIndex", "", "", "PoolID", sWhere, "Pool ", "PoolID", ": ", "Title", "", "", "", "", sImagePath, sLocation, 60, userHash, responseBodyArrayList);

                    sMsg = "";

                    if (iCurrentPoolID != 0)
                    {
                        // This link carries the syllabus position computed earlier, unlike the
                        // other pool links, which carry the next section position.
                        sMsg += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + "EditPoolAtItem0." + iCurrentPoolID + "." + iModuleID + "." + iSelect + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Edit This Section's Pool</a> | ";
                    }

                    // These two links reuse the next-section position, not this section's
                    // position, with the same arguments as the link bar at the top.
                    sMsg += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditPool" + iModuleID + "." + iExamNum + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Edit a Different Pool</a>";
                    sMsg += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreatePool" + iModuleID + "." + iExamNum + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Create a New Pool</a>";

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                }

                // Only exams let the instructor choose sequential or random selection. Other types
                // always post "1".
                if (iLoopIndex > 0)
                {
                    if (iModuleType == c.MODULE_TYPE_EXAM)
                    {
                        sMsg = "Do you want the questions to be selected from the pool in order sequentially,";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                        sMsg = "or do you want the questions to appear in random order?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        int iCurrentGeneration = (int)listGeneration[iLoopIndex];

                        bChecked = false;

                        if (iCurrentGeneration == 1)
                            bChecked = true;

                        AppendHtmlRadioButton("Generation", "1", bChecked, "Sequential", responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentGeneration == 2)
                            bChecked = true;

                        AppendHtmlRadioButton("Generation", "2", bChecked, "Random", responseBodyArrayList);
                    }
                    else if ((iModuleType == c.MODULE_TYPE_STRAND) || (iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "Generation", "1", 0, 0, false, responseBodyArrayList);
                    }
                }

                // Only exams offer the choice between fixed length and competency-based length.
                // Other types always post "1".
                if (iLoopIndex > 0)
                {
                    if (iModuleType == c.MODULE_TYPE_EXAM)
                    {
                        sMsg = "Do you want this section to be a fixed length, or would you like to keep asking";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                        sMsg = "questions until the student meets the competency criterion for this section of the " + sExamMS + "?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        int iCurrentCompetency = (int)listCompetency[iLoopIndex];

                        bChecked = false;

                        if (iCurrentCompetency == 1)
                            bChecked = true;

                        AppendHtmlRadioButton("Competency", "1", bChecked, "Fixed Length", responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentCompetency == 2)
                            bChecked = true;

                        AppendHtmlRadioButton("Competency", "2", bChecked, "Competency-based", responseBodyArrayList);
                    }
                    else if ((iModuleType == c.MODULE_TYPE_STRAND) || (iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "Competency", "1", 0, 0, false, responseBodyArrayList);
                    }
                }

                // Every module type gets the Length menu for sections. The four branches differ
                // only in the wording of the prompt and options.
                if (iLoopIndex > 0)
                {
                    if (iModuleType == c.MODULE_TYPE_EXAM)
                    {
                        sMsg = "How many items do you want asked in this section of the exam?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Length", false, responseBodyArrayList);
                    
                        int iCurrentLength = (int)listLength[iLoopIndex];

                        BeginHtmlDropdownMenu("Length", 1, responseBodyArrayList);

                        // Options run from 0 to 500, and 0 reads "Ask all items". The stored
                        // length is pre-selected, so a value above 500 selects nothing.
                        for (iCounter = 0; iCounter <= 500; iCounter++)
                        {
                            iKeepWithNext = iCounter;

                            bChecked = false;

                            if (iKeepWithNext == iCurrentLength)
                                bChecked = true;

                            if (iKeepWithNext == 0)
                                sMsg = "Ask all items";
                            else
                                sMsg = "Ask " + iKeepWithNext.ToString() + " item";

                            // The plural applies only above 1. For example, 1 gives "Ask 1 item"
                            // and 3 gives "Ask 3 items".
                            if (iKeepWithNext > 1)
                            {
                                sMsg += "s";
                            }

                            AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_STRAND)
                    {
                        sMsg = "How many items do you want presented in this section of the strand?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Length", false, responseBodyArrayList);
                    
                        int iCurrentLength = (int)listLength[iLoopIndex];

                        BeginHtmlDropdownMenu("Length", 1, responseBodyArrayList);

                        for (iCounter = 0; iCounter <= 500; iCounter++)
                        {
                            iKeepWithNext = iCounter;

                            bChecked = false;

                            if (iKeepWithNext == iCurrentLength)
                                bChecked = true;

                            if (iKeepWithNext == 0)
                                sMsg = "Present all items";
                            else
                                sMsg = "Present " + iKeepWithNext.ToString() + " item";

                            if (iKeepWithNext > 1)
                            {
                                sMsg += "s";
                            }

                            AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_SURVEY)
                    {
                        sMsg = "How many items do you want presented in this section of the survey?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Length", false, responseBodyArrayList);
                    
                        int iCurrentLength = (int)listLength[iLoopIndex];

                        BeginHtmlDropdownMenu("Length", 1, responseBodyArrayList);

                        for (iCounter = 0; iCounter <= 500; iCounter++)
                        {
                            iKeepWithNext = iCounter;

                            bChecked = false;

                            if (iKeepWithNext == iCurrentLength)
                                bChecked = true;

                            if (iKeepWithNext == 0)
                                sMsg = "Present all items";
                            else
                                sMsg = "Present " + iKeepWithNext.ToString() + " item";

                            if (iKeepWithNext > 1)
                            {
                                sMsg += "s";
                            }

                            AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                    {
                        sMsg = "How many items do you want presented in this section of the self-assessment?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Length", false, responseBodyArrayList);
                    
                        int iCurrentLength = (int)listLength[iLoopIndex];

                        BeginHtmlDropdownMenu("Length", 1, responseBodyArrayList);

                        for (iCounter = 0; iCounter <= 500; iCounter++)
                        {
                            iKeepWithNext = iCounter;

                            bChecked = false;

                            if (iKeepWithNext == iCurrentLength)
                                bChecked = true;

                            if (iKeepWithNext == 0)
                                sMsg = "Present all items";
                            else
                                sMsg = "Present " + iKeepWithNext.ToString() + " item";

                            if (iKeepWithNext > 1)
                            {
                                sMsg += "s";
                            }

                            AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                }

                // The pass percentage applies to the module-wide entry and to sections of exams
                // and strands. Surveys and self-assessments post "0".
                if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                {
                    if (iLoopIndex == 0)
                    {
                        sMsg = "If the student must achieve a certain score to pass this " + sExamMS + ", specify the percentage:";
                    }
                    else
                    {
                        sMsg = "If the student must achieve a certain score to pass this section, specify the percentage:";
                    }

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Criterion Percentage", false, responseBodyArrayList);
                
                    int iCurrentCriterion = (int)listCriterion[iLoopIndex];

                    BeginHtmlDropdownMenu("Criterion", 1, responseBodyArrayList);

                    // The menu lists 100 down to 0, with 0 shown as "None". A stored criterion
                    // outside 0 to 100 leaves nothing selected.
                    for (iCounter = 100; iCounter >= 0; iCounter--)
                    {
                        iKeepWithNext = iCounter;

                        bChecked = false;

                        if (iKeepWithNext == iCurrentCriterion)
                            bChecked = true;

                        sMsg = iKeepWithNext.ToString();

                        if (iCounter == 0)
                            sMsg = "None";

                        AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                    }

                    ConcludeHtmlDropdownMenu(responseBodyArrayList);
                }
                else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                {
                    AppendHtmlField(null, 3, "Criterion", "0", 0, 0, false, responseBodyArrayList);
                }

                // Every module type picks the starting item for each section. Positions start at
                // 1, so there is no 0 option, and they go up to 500.
                if (iLoopIndex > 0)
                {
                    if (iModuleType == c.MODULE_TYPE_EXAM)
                    {
                        sMsg = "If the questions are being presented sequentially, which question";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                        sMsg = "in the specified item pool should be asked first?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    }
                    else
                    {
                        sMsg = "Which item in the pool should begin this section?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    }

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Origin", false, responseBodyArrayList);
                
                    // A stored origin of 0 or above 500 matches no option, so the browser's
                    // default first option, 1, is shown instead.
                    int iCurrentOrigin = (int)listOrigin[iLoopIndex];

                    BeginHtmlDropdownMenu("Origin", 1, responseBodyArrayList);

                    for (iCounter = 1; iCounter <= 500; iCounter++)
                    {
                        iKeepWithNext = iCounter;

                        bChecked = false;

                        if (iKeepWithNext == iCurrentOrigin)
                            bChecked = true;

                        sMsg = iKeepWithNext.ToString();

                        AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                    }

                    ConcludeHtmlDropdownMenu(responseBodyArrayList);
                }

                // Only exams choose when scores are shown. Strands, surveys and self-assessments
                // always post "3", the end of the module.
                if (iLoopIndex > 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_STRAND) || (iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "Scoring", "3", 0, 0, false, responseBodyArrayList);
                    }
                    else
                    {
                        sMsg = "When will students be permitted to see their scores?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    
                        int iCurrentScoring = (int)listScoring[iLoopIndex];

                        BeginHtmlDropdownMenu("Scoring", 1, responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentScoring == 1)
                            bChecked = true;

                        AppendHtmlDropdownMenu("1", "After each item", bChecked, responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentScoring == 2)
                            bChecked = true;

                        AppendHtmlDropdownMenu("2", "At the end of the section", bChecked, responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentScoring == 3)
                            bChecked = true;

                        AppendHtmlDropdownMenu("3", "At the end of the " + sExamMS, bChecked, responseBodyArrayList);

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                }

                // Only exams choose when feedback is given, from four options that include Never.
                // Other types post "1".
                if (iLoopIndex > 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_STRAND) || (iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "FeedbackMode", "1", 0, 0, false, responseBodyArrayList);
                    }
                    else
                    {
                        sMsg = "When do you want feedback given in this section of the " + sExamMS + "?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    
                        int iCurrentFeedbackMode = (int)listFeedbackMode[iLoopIndex];

                        BeginHtmlDropdownMenu("FeedbackMode", 1, responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentFeedbackMode == 1)
                            bChecked = true;

                        AppendHtmlDropdownMenu("1", "After each item", bChecked, responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentFeedbackMode == 2)
                            bChecked = true;

                        AppendHtmlDropdownMenu("2", "At the end of the section", bChecked, responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentFeedbackMode == 3)
                            bChecked = true;

                        AppendHtmlDropdownMenu("3", "At the end of the " + sExamMS, bChecked, responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentFeedbackMode == 4)
                            bChecked = true;

                        AppendHtmlDropdownMenu("4", "Never", bChecked, responseBodyArrayList);

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                }

                // Retries belong to the module-wide entry of exams and strands, with 0 to 100
                // offered. Surveys and self-assessments post "0".
                if (iLoopIndex == 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                    {
                        sMsg = "If this " + sExamMS + " counts for a grade, how many times";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        sMsg = "may the student repeat it to try for a higher score?";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    
                        int iCurrentRetries = (int)listRetries[iLoopIndex];

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Retries", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("Retries", 1, responseBodyArrayList);

                        for (iCounter = 0; iCounter <= 100; iCounter++)
                        {
                            iKeepWithNext = iCounter;

                            bChecked = false;

                            if (iCurrentRetries == iKeepWithNext)
                                bChecked = true;

                            AppendHtmlDropdownMenu(iKeepWithNext.ToString(), iKeepWithNext.ToString(), bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                    else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "Retries", "0", 0, 0, false, responseBodyArrayList);
                    }
                }

                // Exams and strands get a per-section time limit split across three menus. Surveys
                // and self-assessments post zero for hours, minutes and seconds.
                if (iLoopIndex > 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                    {
                        sMsg = "If you want this section of the " + sExamMS + " to have a time limit,";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        sMsg = "use the following menus to set the limit:";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        int iCurrentTimeLimit = (int)listTimeLimit[iLoopIndex];

                        int iHours = 0;
                        int iMinutes = 0;
                        int iSeconds = 0;

                        // The stored limit is a count of seconds, split by repeated subtraction.
                        // For example, 3725 gives 1 hour, 2 minutes and 5 seconds.
                        int iLeftOvers = iCurrentTimeLimit;

                        for (;iLeftOvers >= (60 * 60); iLeftOvers -= (60 * 60))
                        {
                            iHours++;
                        }

                        for(;iLeftOvers >= 60; iLeftOvers -= 60)
                        {
                            iMinutes++;
                        }

                        // The remainder after whole minutes becomes the seconds. A negative limit
                        // skips both loops, so the seconds value is negative and matches no
                        // option.
                        iSeconds = iLeftOvers;

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Hours", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("Hours", 1, responseBodyArrayList);

                        // The hour menu offers 0 to 100, so a limit of 101 hours or more leaves no
                        // hour option selected.
                        for (iCounter = 0; iCounter <= 100; iCounter++)
                        {
                            iKeepWithNext = iCounter;

                            bChecked = false;

                            if (iKeepWithNext == iHours)
                                bChecked = true;

                            AppendHtmlDropdownMenu(iKeepWithNext.ToString(), iKeepWithNext.ToString(), bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minutes", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("Minutes", 1, responseBodyArrayList);

                        for (iCounter = 0; iCounter <= 59; iCounter++)
                        {
                            iKeepWithNext = iCounter;

                            bChecked = false;

                            if (iKeepWithNext == iMinutes)
                                bChecked = true;

                            AppendHtmlDropdownMenu(iKeepWithNext.ToString(), iKeepWithNext.ToString(), bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Seconds", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("Seconds", 1, responseBodyArrayList);

                        for (iCounter = 0; iCounter <= 59; iCounter++)
                        {
                            iKeepWithNext = iCounter;

                            bChecked = false;

                            if (iKeepWithNext == iSeconds)
                                bChecked = true;

                            AppendHtmlDropdownMenu(iKeepWithNext.ToString(), iKeepWithNext.ToString(), bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);

                    }
                    else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "Hours", "0", 0, 0, false, responseBodyArrayList);
                        AppendHtmlField(null, 3, "Minutes", "0", 0, 0, false, responseBodyArrayList);
                        AppendHtmlField(null, 3, "Seconds", "0", 0, 0, false, responseBodyArrayList);
                    }
                }

                // Every module type asks whether items may be skipped in a section, with the
                // wording chosen by type.
                if (iLoopIndex > 0)
                {
                    int iCurrentSkipping = (int)listSkipping[iLoopIndex];

                    if (iModuleType == c.MODULE_TYPE_EXAM)
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Are students allowed to skip questions in this section of the exam?", true, responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_STRAND)
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Are students allowed to skip items in this section of the strand?", true, responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_SURVEY)
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Are students allowed to skip items in this section of the survey?", true, responseBodyArrayList);
                    }
                    else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                    {
                       AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Are students allowed to skip items in this section of the self-assessment?", true, responseBodyArrayList);
                    }

                    bChecked = false;

                    // A stored 1 checks Yes and 0 checks No. Any other value leaves both radio
                    // buttons unchecked.
                    if (iCurrentSkipping == 1)
                        bChecked = true;

                    AppendHtmlRadioButton("Skipping", "1", bChecked, "Yes", responseBodyArrayList);

                    bChecked = false;

                    if (iCurrentSkipping == 0)
                        bChecked = true;

                    AppendHtmlRadioButton("Skipping", "0", bChecked, "No", responseBodyArrayList);
                }

                // Only exams ask whether answers may be changed before grading. Other types always
                // post "0".
                if (iLoopIndex > 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_STRAND) || (iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "Changing", "0", 0, 0, false, responseBodyArrayList);
                    }
                    else
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If students are not being told their scores until the end of the section or " + sExamMS + ",", true, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "may students change their answers to the test questions prior to being graded?", true, responseBodyArrayList);

                        int iCurrentChanging = (int)listChanging[iLoopIndex];

                        bChecked = false;

                        if (iCurrentChanging == 1)
                            bChecked = true;

                        AppendHtmlRadioButton("Changing", "1", bChecked, "Yes", responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentChanging == 0)
                            bChecked = true;

                        AppendHtmlRadioButton("Changing", "0", bChecked, "No", responseBodyArrayList);
                    }
                }

                // Each section may carry opening text. Entry 0 uses the same list slot for its
                // start time instead, as the time window block below shows.
                if (iLoopIndex > 0)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may supply an optional block of text that will appear at the <b>beginning</b>", true, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "of this section of the " + sExamMS + ".  The text may contain HTML codes.", true, responseBodyArrayList);

                    // A missing value becomes empty, so the marker check never runs on null.
                    String sCheck = (String)listForeward[iLoopIndex];

                    if (sCheck == null)
                        sCheck = "";

                    // Marked text is first assembled from the part after the 8-character marker,
                    // and then converted from hex codes like inline text.
                    if (sCheck.StartsWith("~~file~~"))
                    {
                        sCopy = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sCheck.Substring(8), false, userHash, responseBodyArrayList), false);
                    }
                    else
                    {
                        sCopy = ConvertHtmlHexCodesToChars(sCheck, false);
                    }

                    AppendHtmlTextArea("Foreward", 4, 70, sCopy, true, false, userHash, responseBodyArrayList);
                }

                // The closing text follows the same null and marker handling as the opening text,
                // and is posted as Afterward.
                if (iLoopIndex > 0)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may supply an optional block of text that will appear at the <b>end</b>", true, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "of this section of the " + sExamMS + ".  The text may contain HTML codes.", true, responseBodyArrayList);

                    String sCopy1 = (String)listAfterward[iLoopIndex];

                    if (sCopy1 == null)
                        sCopy1 = "";

                    if (sCopy1.StartsWith("~~file~~"))
                    {
                        sCopy1 = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sCopy1.Substring(8), false, userHash, responseBodyArrayList), false);
                    }
                    else
                    {
                        sCopy1 = ConvertHtmlHexCodesToChars(sCopy1, false);
                    }

                    AppendHtmlTextArea("Afterward", 4, 70, sCopy1, true, false, userHash, responseBodyArrayList);
                }

                if (iLoopIndex > 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the student <b>fails</b> this section of the " + sExamMS + ", you may", true, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "supply a link to a Web resource that will appear at the end of the section:", true, responseBodyArrayList);
                    
                        String sCheck = (String)listFailedLink[iLoopIndex];

                        if (sCheck == null)
                            sCheck = "";

                        if (sCheck.StartsWith("~~file~~"))
                        {
                            sCopy = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sCheck.Substring(8), false, userHash, responseBodyArrayList), false);
                        }
                        else
                        {
                            sCopy = ConvertHtmlHexCodesToChars(sCheck, false);
                        }

                        AppendHtmlTextArea("FailedLink", 2, 70, sCopy, true, false, userHash, responseBodyArrayList);
                    }
                    else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "FailedLink", "http://", 0, 0, false, responseBodyArrayList);
                    }
                }

                // The link for students who pass mirrors the failed-link handling, and is posted
                // as PassedLink.
                if (iLoopIndex > 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                    {
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the student <b>passes</b> this section of the " + sExamMS + ", you may", true, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "supply a link to a Web resource that will appear at the end of the section:", true, responseBodyArrayList);

                        String sCheck = (String)listPassedLink[iLoopIndex];

                        if (sCheck == null)
                            sCheck = "";

                        if (sCheck.StartsWith("~~file~~"))
                        {
                            sCopy = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sCheck.Substring(8), false, userHash, responseBodyArrayList), false);
                        }
                        else
                        {
                            sCopy = ConvertHtmlHexCodesToChars(sCheck, false);
                        }
                        AppendHtmlTextArea("PassedLink", 2, 70, sCopy, true, false, userHash, responseBodyArrayList);
                    }
                    else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "PassedLink", "http://", 0, 0, false, responseBodyArrayList);
                    }
                }

                // Review permission is a module-wide exam setting. A stored 1 checks Yes and 2
                // checks No, but the form posts the strings "Yes" or "No" rather than numbers.
                // Other types post "Yes".
                if (iLoopIndex == 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_STRAND) || (iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "Reviewing", "Yes", 0, 0, false, responseBodyArrayList);
                    }
                    else
                    {
                        int iCurrentReviewing = (int)listReviewing[iLoopIndex];

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Are students permitted to review the answers they give to the questions in this " + sExamMS + "?", true, responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentReviewing == 1)
                            bChecked = true;

                        AppendHtmlRadioButton("Reviewing", "Yes", bChecked, "Yes", responseBodyArrayList);

                        bChecked = false;

                        if (iCurrentReviewing == 2)
                            bChecked = true;

                        AppendHtmlRadioButton("Reviewing", "No", bChecked, "No", responseBodyArrayList);
                    }
                }
                
                if (iLoopIndex == 0)
                {
                    // Format and Triggering are not offered as choices here. The module-wide form
                    // always posts "0" for both.
                    AppendHtmlField(null, 3, "Format", "0", 0, 0, true, responseBodyArrayList);
                    AppendHtmlField(null, 3, "Triggering", "0", 0, 0, true, responseBodyArrayList);
                }

                // Exams and strands get a start deadline in days. Surveys and self-assessments
                // post "0".
                if (iLoopIndex == 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                    {
                        sMsg = "If this " + sExamMS + " must be started within a certain number of days, use the Deadline menu";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        sMsg = "to set the number of days within which the student must begin the " + sExamMS + ".";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    
                        int iCurrentDeadline = (int)listDelayDays[iLoopIndex];

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Deadline in Days", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("DelayDays", 1, responseBodyArrayList);

                        // The first two options swap values: the -1 option reads "No Deadline" and
                        // posts "0", and the 0 option reads "Same day" and posts "-1". Every
                        // higher option posts its own number, so a stored 0 selects No Deadline
                        // and a stored -1 selects Same day.
                        for (iCounter = -1; iCounter <= 100; iCounter++)
                        {
                            iKeepWithNext = iCounter;
                            sMsg = iKeepWithNext.ToString();

                            String sDelay = iCounter.ToString();

                            if (iCounter == -1)
                            {
                                sMsg = "No Deadline";
                                sDelay = "0";
                            }
                            else if (iCounter == 0)
                            {
                                sMsg = "Same day";
                                sDelay = "-1";
                            }

                            bChecked = false;

                            // The stored deadline is compared as text against the posted value,
                            // which gives the same result as comparing the integers.
                            if (iCurrentDeadline.ToString().CompareTo(sDelay) == 0)
                                bChecked = true;

                            AppendHtmlDropdownMenu(sDelay, sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                    else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "DelayDays", "0", 0, 0, false, responseBodyArrayList);
                    }
                }

                // The days-ahead menu uses the same value swap as the deadline menu: "No Limit"
                // posts "0" and "Same day" posts "-1".
                if (iLoopIndex == 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                    {
                        sMsg = "If you want to set a limit on how far ahead of schedule the student can begin the " + sExamMS + ",";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        sMsg = "set the number of days ahead of schedule that the student can begin the " + sExamMS + ".";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
                    
                        int iCurrentAhead = (int)listAheadDays[iLoopIndex];

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Days Ahead of Schedule", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("AheadDays", 1, responseBodyArrayList);

                        for (iCounter = -1; iCounter <= 100; iCounter++)
                        {
                            iKeepWithNext = iCounter;
                            sMsg = iKeepWithNext.ToString();

                            String sDelay = iCounter.ToString();

                            if (iCounter == -1)
                            {
                                sMsg = "No Limit";
                                sDelay = "0";
                            }
                            else if (iCounter == 0)
                            {
                                sMsg = "Same day";
                                sDelay = "-1";
                            }

                            bChecked = false;

                            if (iCurrentAhead.ToString().CompareTo(sDelay) == 0)
                                bChecked = true;

                            AppendHtmlDropdownMenu(sDelay, sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                    else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        AppendHtmlField(null, 3, "AheadDays", "0", 0, 0, false, responseBodyArrayList);
                    }
                }

                // For exams and strands, entry 0 keeps its daily availability window in the
                // opening and closing text slots, as whole-number second counts rather than text.
                if (iLoopIndex == 0)
                {
                    if ((iModuleType == c.MODULE_TYPE_EXAM) || (iModuleType == c.MODULE_TYPE_STRAND))
                    {
                        string sStartDateTime = (String)listForeward[iLoopIndex];
                        string sEndDateTime = (String)listAfterward[iLoopIndex];

                        int iStartDateTime = -1;
                        int iEndDateTime = -1;

                        // A null, blank or "-1" start value keeps the hour and minute at -1, which
                        // selects "None" in the menus.
                        if ((sStartDateTime != null) && (sStartDateTime.Trim().CompareTo("") != 0) && (sStartDateTime.CompareTo("-1") != 0))
                        {
                            iStartHour = 0;
                            iStartMinute = 0;
                            // A non-numeric value makes Convert.ToInt32 throw FormatException. For
                            // example, 34200 gives 9 hours and 30 minutes, and any leftover
                            // seconds are dropped.
                            iStartDateTime = Convert.ToInt32(sStartDateTime);

                            int iTemp = iStartDateTime;
                            for (;iTemp >= 3600; iTemp -= 3600)
                            {
                                iStartHour++;
                            }

                            for (;iTemp >= 60; iTemp -= 60)
                            {
                                iStartMinute++;
                            }
                        }

                        if ((sEndDateTime != null) && (sEndDateTime.Trim().CompareTo("") != 0) && (sEndDateTime.CompareTo("-1") != 0))
                        {
                            iStopHour = 0;
                            iStopMinute = 0;
                            // The end of the window is split the same way. Without a usable value,
                            // the stop menus stay on "None".
                            iEndDateTime = Convert.ToInt32(sEndDateTime);

                            int iTemp = iEndDateTime;
                            for (;iTemp >= 3600; iTemp -= 3600)
                            {
                                iStopHour++;
                            }

                            for (;iTemp >= 60; iTemp -= 60)
                            {
                                iStopMinute++;
                            }
                        }

                        sMsg = "If you want this " + sExamMS + " to be available only during a certain time";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        sMsg = "each day, set the begin and end times when the " + sExamMS + " will be available:";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Start Time: Hour", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("StartHour", 1, responseBodyArrayList);

                        // The hour menus offer -1, shown as "None", followed by 0 to 23. The
                        // minute menus offer -1 followed by 0 to 59.
                        for(iCounter = -1; iCounter <= 23; iCounter++)
                        {
                            bChecked = false;

                            if (iCounter == iStartHour)
                                bChecked = true;

                            iKeepWithNext = iCounter;
                            if (iKeepWithNext == -1)
                                sMsg = "None";
                            else
                                sMsg = iKeepWithNext.ToString();

                            this.AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("StartMinute", 1, responseBodyArrayList);

                        for(iCounter = -1; iCounter <= 59; iCounter++)
                        {
                            bChecked = false;

                            if (iCounter == iStartMinute)
                                bChecked = true;

                            iKeepWithNext = iCounter;
                            if (iKeepWithNext == -1)
                                sMsg = "None";
                            else
                                sMsg = iKeepWithNext.ToString();

                            this.AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Stop time: Hour", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("StopHour", 1, responseBodyArrayList);

                        for(iCounter = -1; iCounter <= 23; iCounter++)
                        {
                            bChecked = false;

                            if (iCounter == iStopHour)
                                bChecked = true;

                            iKeepWithNext = iCounter;
                            if (iKeepWithNext == -1)
                                sMsg = "None";
                            else
                                sMsg = iKeepWithNext.ToString();

                            this.AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);

                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);

                        BeginHtmlDropdownMenu("StopMinute", 1, responseBodyArrayList);

                        for(iCounter = -1; iCounter <= 59; iCounter++)
                        {
                            bChecked = false;

                            if (iCounter == iStopMinute)
                                bChecked = true;

                            iKeepWithNext = iCounter;
                            if (iKeepWithNext == -1)
                                sMsg = "None";
                            else
                                sMsg = iKeepWithNext.ToString();

                            this.AppendHtmlDropdownMenu(iKeepWithNext.ToString(), sMsg, bChecked, responseBodyArrayList);
                        }

                        ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    }
                    else if ((iModuleType == c.MODULE_TYPE_SURVEY) || (iModuleType == c.MODULE_TYPE_DIAGNOSTIC))
                    {
                        // Surveys and self-assessments post "-1" for all four time fields, which
                        // means no window.
                        AppendHtmlField(null, 3, "StartHour", "-1", 0, 0, false, responseBodyArrayList);
                        AppendHtmlField(null, 3, "StartMinute", "-1", 0, 0, false, responseBodyArrayList);
                        AppendHtmlField(null, 3, "StopHour", "-1", 0, 0, false, responseBodyArrayList);
                        AppendHtmlField(null, 3, "StopMinute", "-1", 0, 0, false, responseBodyArrayList);
                    }
                }

                sMsg = "To register changes made in this section, click the Change button.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

                // Each form has its own Change button, so only the settings of the entry being
                // submitted are posted.
                this.AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
                     
                // The ids travel back as fields in every form, encoded for use in an attribute
                // value, so the handler knows which module, event and syllabus to update.
                this.AppendHtmlField(null, 3, "ModuleID", HttpUtility.HtmlAttributeEncode(sModuleID), 0, 0, false, responseBodyArrayList);
                    
                this.AppendHtmlField(null, 3, "EventID", HttpUtility.HtmlAttributeEncode(sEventID), 0, 0, false, responseBodyArrayList);

                this.AppendHtmlField(null, 3, "SyllabusID", HttpUtility.HtmlAttributeEncode(sReturnToSyllabusID), 0, 0, false, responseBodyArrayList);

                // The form is closed before the frame tables, so the repeated jump links below sit
                // outside the form.
                ConcludeHtmlForm(true, responseBodyArrayList);

                // When sections exist, the jump links are repeated under every entry so the user
                // can move on without scrolling back.
                if (sSectionLinks.Length > 0)
                {
                    this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sSectionLinks, true, responseBodyArrayList);
                }

                // This closes the frame opened for this entry, which was started with a table, row
                // and cell.
                ConcludeHtmlTable(responseBodyArrayList, true);

                ConcludeHtmlTableCell(responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);

                ConcludeHtmlTable(responseBodyArrayList, true);

                // A spacer separates each entry's frame from the next.
                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            }

            // After the loop, iLoopIndex equals the entry count, so it is 0 only when
            // collectExamEntriesIntoArrayLists returned no entries. In that case the page ends
            // with an error and skips the closing link bar and options.
            if (iLoopIndex == 0)
            {
                AppendHtmlTotalFeedbackMessage(sExam + " Entry Missing", "The " + sExamMS + " cannot be edited because it has no entries in the modules table.", "Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }
            else
            {
                // With entries present, the same link bar is repeated at the bottom of the page in
                // its own table.
                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
                BeginHtmlSizedTable(true, 1, 0, 7, 0, "", "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", sFillColor2);
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sSectionTotal, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            }

            // The options for the user's type and level are appended last, and only when the page
            // was built in full.
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
	}
}
