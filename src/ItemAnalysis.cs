/*
 * Builds the HTML item-analysis report for one graded course event and appends every fragment, in
 * order, to the shared responseBodyArrayList. processItemAnalysis checks grade access, splits the
 * dotted command into IDs and back links, and hands the event to performItemAnalysis, which
 * dispatches on the event-type code. A stand-alone item is found through the Events table and a
 * pooled item through Pools. The module walk visits each section and position and calls the same
 * per-item methods with that location filled in. Each per-item method counts ItemResults rows for
 * its location and prints the item, a frequency and percent table, and N.
 */
namespace Serf
{
    using System;
    using System.IO;
    using System.Data.SqlClient;
    using System.Collections;
    using System.Text.RegularExpressions;
    using System.Web;
    using Microsoft.Win32;

    public partial class ItemAnalysis : Utility
    {
        public ItemAnalysis ()
        {
        }

        /// <summary>
        /// Entry point for one request. The body is appended in a fixed order: the analysis itself
        /// first, then a spacer, then a framed line of back links taken from the command. That puts
        /// the links below the report, however long the report grows.
        /// </summary>
        public void processItemAnalysis (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // userHash must hold "Course" as a boxed int and "Command" as a string; the casts
            // throw on any other type, and Command must not be null because IndexOf is called on
            // it next.
            int iCourseID = (int)userHash["Course"];
            string sCommand = (string)userHash["Command"];

            // The permission check runs before the command is parsed. When it fails, only the
            // feedback message is appended and the method returns, so no SQL for the analysis is
            // issued and no back links are written.
            Records rRecords = new Records ();
            if (!rRecords.isThisUserPermittedAccessToGradesInCourse (iCourseID, userHash, responseBodyArrayList))
            {
                AppendHtmlTotalFeedbackMessage ("Access to Grades Denied", "You are not authorized to inspect grades in this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);
                return;
            }

            bool bGradebookItemAnalysis = false;
            bool bListGradesItemAnalysis = false;

            // The command is a chain of dot-separated fields. Everything before the first period,
            // minus a fixed 12-character lead, is the origin code that decides which field layout
            // follows it.
            int iFirstPeriod = sCommand.IndexOf (".");
            int iNextPeriod = 0;
            int iAnotherPeriod = 0;
            int iLastPeriod = 0;
            int iYetAnotherPeriod = 0;
            string sWorkEventID = "";
            string sWorkEventType = "";
            string sWorkUserID = "";
            string sWorkCourseID = "";
            string sWorkSyllabusID = "";

            string sGoBackPageLinks = "";

            // The Substring starts at character 12 and stops at the first period. For a command
            // whose first 12 characters are the lead followed by "1.45.14.7.3.9", the origin code
            // is "1". At least 12 characters must come before the first period, or the length
            // argument goes negative.
            string sWhereWeCameFromCode = sCommand.Substring (12, (iFirstPeriod - 12));

            // Code "1" selects the layout that carries a user ID, and code "2" the shorter one
            // without it. Any other code leaves both flags false, so every work ID stays empty.
            // performItemAnalysis then matches no event type, and only an empty link frame is
            // written.
            if (sWhereWeCameFromCode.Equals ("1"))
            {
                bListGradesItemAnalysis = true;
            }
            else if (sWhereWeCameFromCode.Equals ("2"))
            {
                bGradebookItemAnalysis = true;
            }

            if (bListGradesItemAnalysis)
            {
                // Each IndexOf starts one character past the previous period, and each Substring
                // takes the text between two periods. Tracing "1.45.14.7.3.9" gives EventID "45",
                // EventType "14", UserID "7" and CourseID "3", and the remainder gives SyllabusID
                // "9". Each of the first four fields needs a following period.
                iNextPeriod = sCommand.IndexOf (".", (iFirstPeriod + 1));
                sWorkEventID = "" + sCommand.Substring ((iFirstPeriod + 1), (iNextPeriod - (iFirstPeriod + 1)));

                iAnotherPeriod = sCommand.IndexOf (".", (iNextPeriod + 1));
                sWorkEventType = "" + sCommand.Substring ((iNextPeriod + 1), (iAnotherPeriod - (iNextPeriod + 1)));

                iLastPeriod = sCommand.IndexOf (".", (iAnotherPeriod + 1));
                sWorkUserID = "" + sCommand.Substring ((iAnotherPeriod + 1), (iLastPeriod - (iAnotherPeriod + 1)));

                iYetAnotherPeriod = sCommand.IndexOf (".", (iLastPeriod + 1));
                sWorkCourseID = "" + sCommand.Substring ((iLastPeriod + 1), (iYetAnotherPeriod - (iLastPeriod + 1)));

                // The syllabus ID is everything after the fifth period, so any further periods in
                // the command stay inside this last field.
                sWorkSyllabusID = "" + sCommand.Substring (iYetAnotherPeriod + 1);

                // Three back links are built: to the grade form for this user, course, syllabus,
                // event and type; to the user's list of grades; and to the class grades page. Each
                // field is URL-encoded on its own, so the literal dots joining them survive as
                // separators in the query string.
                sGoBackPageLinks = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?GradeEvent" + HttpUtility.UrlEncode (sWorkUserID) + "." + HttpUtility.UrlEncode (sWorkCourseID) + "." + HttpUtility.UrlEncode (sWorkSyllabusID) + "." + HttpUtility.UrlEncode (sWorkEventID) + "." + HttpUtility.UrlEncode (sWorkEventType) + ">2\">Grade form</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ListGradesFor" + HttpUtility.UrlEncode (sWorkUserID) + "." + HttpUtility.UrlEncode (sWorkCourseID) + "." + HttpUtility.UrlEncode (sWorkSyllabusID) + "\">Individual grades</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ClassGrades>\">Class Grades</a>";
            }
            else if (bGradebookItemAnalysis)
            {
                // This layout has no user field. "2.45.14.3.9" gives EventID "45", EventType "14",
                // CourseID "3" and SyllabusID "9", and the only back link returns to the
                // gradebook.
                iNextPeriod = sCommand.IndexOf (".", (iFirstPeriod + 1));
                sWorkEventID = "" + sCommand.Substring ((iFirstPeriod + 1), (iNextPeriod - (iFirstPeriod + 1)));

                iAnotherPeriod = sCommand.IndexOf (".", (iNextPeriod + 1));
                sWorkEventType = "" + sCommand.Substring ((iNextPeriod + 1), (iAnotherPeriod - (iNextPeriod + 1)));

                iLastPeriod = sCommand.IndexOf (".", (iAnotherPeriod + 1));
                sWorkCourseID = "" + sCommand.Substring ((iAnotherPeriod + 1), (iLastPeriod - (iAnotherPeriod + 1)));

                sWorkSyllabusID = "" + sCommand.Substring (iLastPeriod + 1);

                sGoBackPageLinks = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ClassGrades>\">Return to the Gradebook</a>";
            }

            // The course passed on is the int from userHash, turned into a string. The course ID
            // parsed from the command feeds only the back links, so the analysis always queries
            // the course that the permission check approved.
            performItemAnalysis (sWorkEventID, sWorkEventType, sWorkSyllabusID, "" + iCourseID,
                                 userHash, responseBodyArrayList);
            // The spacer and frame that follow the report belong to the back links alone. When the
            // origin code matched neither layout, sGoBackPageLinks is still empty and the frame
            // shows blank text.
            AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sGoBackPageLinks, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
            AppendHtmlBreak (responseBodyArrayList);
        }

        /// <summary>
        /// Dispatches on the event-type code by exact string comparison, so "014" or " 14" match
        /// nothing. Single items get "-1" for module, section, pool and position. That makes the
        /// item methods find the item through Events, filter ItemResults on those -1 values, and
        /// print their own title. An unknown code returns without appending anything.
        /// </summary>
        public void performItemAnalysis (string sEventID, string sEventType, string sSyllabusID, string sCourseID,
                                         Hashtable userHash, ArrayList responseBodyArrayList)
        {
            if (sEventType.Equals ("8"))
            {
                //  OBSERVATIONAL ASSIGNMENT
                performItemAnalysisObservationalAssignment (sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("5"))
            {
                //  WEB PORTFOLIO ASSIGNMENT
                performItemAnalysisWebPortfolioAssignment (sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("22"))
            {
                //  SUBMIT FILE ASSIGNMENT
                performItemAnalysisSubmitFileAssignment (sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("9"))
            {
                //  WEB QUERY ASSIGNMENT
                performItemAnalysisWebQueryAssignment (sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
                return;
            }

            // From here on each single-item branch passes the same four "-1" location values. The
            // methods below treat a module of "-1" as a stand-alone event and a pool of "-1" as
            // the cue to print their own heading.
            if (sEventType.Equals ("13"))
            {
                //  TRUE / FALSE ITEM
                performItemAnalysisTrueFalseItem (sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("14"))
            {
                //  MULTIPLE CHOICE ITEM
                performItemAnalysisMultipleChoiceItem (sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("15"))
            {
                //  FILL IN THE BLANK ITEM
                performItemAnalysisFillInItem (sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("16"))
            {
                //  SHORT ANSWER ITEM
                performItemAnalysisShortAnswerItem (sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("17"))
            {
                //  SLIDER ITEM
                performItemAnalysisSliderItem (sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("18"))
            {
                //  EXPOSITORY FRAME
                performItemAnalysisExpositoryFrame (sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", userHash, responseBodyArrayList);
                return;
            }

            // Codes 19, 20, 28 and 29 all go to the same module walk. That method picks its title
            // from the module's stored type, not from the code that led there.
            if (sEventType.Equals ("19"))
            {
                //  AN EXAM
                performItemAnalysisModule (sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("20"))
            {
                //  A DIAGNOSTIC
                performItemAnalysisModule (sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("23"))
            {
                //  IMAGEMAP ITEM
                performItemAnalysisImageMap (sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("28"))
            {
                //  STRAND
                performItemAnalysisModule (sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
                return;
            }

            if (sEventType.Equals ("29"))
            {
                //  SURVEY
                performItemAnalysisModule (sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
                return;
            }
        }

        private void performItemAnalysisObservationalAssignment (string sEventID, string sSyllabusID, string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWorkTitle = "Observational Assignment Item Analysis";
            AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
        }

        private void performItemAnalysisWebPortfolioAssignment (string sEventID, string sSyllabusID, string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWorkTitle = "Web Portfolio Assignment Item Analysis";
            AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
        }

        private void performItemAnalysisSubmitFileAssignment (string sEventID, string sSyllabusID, string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWorkTitle = "Submit File Assignment Item Analysis";
            AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
        }

        private void performItemAnalysisWebQueryAssignment (string sEventID, string sSyllabusID, string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWorkTitle = "Web Query Assignment Item Analysis";
            AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
        }

        /// <summary>
        /// Counts recorded True and False answers to one true/false item at one location. The four
        /// location arguments are either all "-1" for a stand-alone event, or the module ID,
        /// 1-based section, pool ID and 1-based position supplied by performItemAnalysisModule.
        /// </summary>
        private void performItemAnalysisTrueFalseItem (string sEventID, string sSyllabusID, string sCourseID, string sModuleID, string sSection, string sPoolID, string sPoolPosition,
                                                       Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWorkTitle = "True/False Item Analysis";

            // These floats hold the two counts while the percent is computed. Dividing the ints
            // directly would truncate every share below N to 0.
            float fWork1 = 0;
            float fWork2 = 0;
            float fWork3 = 0;

            string sWork = "";
            string sSQL = "";

            Item iItem = new Item ();

            // FillColor2 from userHash shades the inner counts table; a missing key gives null,
            // which is passed on as the table colour.
            string sFillColor2 = (string)userHash["FillColor2"];

            string sWorkItemID = "";
            // A module ID of "-1" marks a stand-alone event, whose item ID is read from the
            // event's Text column. Otherwise the item sits in a pool and is found by pool ID and
            // position. The fill-in, short-answer and choice methods use the same split.
            if (sModuleID.Equals ("-1"))
            {
                sSQL = "Select Text from Events where EventID = " + SqlInteger (sEventID);
                object oItemIDCheck = this.SubmitSqlExecuteScalar (sSQL, userHash);
                if (oItemIDCheck != null)
                {
                    sWorkItemID = "" + (int)oItemIDCheck;
                }
            }
            else
            {
                // Pool and position must both pass SqlInteger as whole numbers to select a row.
                // Inside the module walk they are the section's pool ID and the 1-based position
                // k.
                sSQL = "Select ItemID from Pools where PoolID = " + SqlInteger (sPoolID) + " and Position = " + SqlInteger (sPoolPosition);
                object oItemIDCheck = this.SubmitSqlExecuteScalar (sSQL, userHash);
                if (oItemIDCheck != null)
                {
                    sWorkItemID = "" + (int)oItemIDCheck;
                }
            }

            // An empty item ID means neither lookup returned a row, and the failure heading and
            // message are appended to the page.
            if (sWorkItemID.Length == 0)
            {
                AppendHtmlHeading ("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);

                BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
            }

            // N is the sum of the two counters. Rows with any Response other than 'True' or
            // 'False' match neither query and are not counted anywhere.
            int iTrueCount = 0;
            int iFalseCount = 0;
            int iTotalCount = 0;
            SqlDataReader cnnRecordset;
            // Only the number of rows matters here, not their columns. The query filters on
            // ParameterID 5, the exact Response text, and the full location: event, syllabus,
            // course, module, section, pool and position. Each ID goes through SqlInteger before
            // it is spliced into the text.
            sSQL = "select Response, Result from ItemResults where ParameterID = 5 and Response = 'False' and EventID = " + SqlInteger (sEventID) + " and SyllabusID = " +
                    SqlInteger (sSyllabusID) +  " and CourseID = " + SqlInteger (sCourseID) + " and ModuleID = " + SqlInteger (sModuleID) + " and Section = " + SqlInteger (sSection) + " and PoolID = " + SqlInteger (sPoolID) +
                    " and Position = " + SqlInteger (sPoolPosition);
            // A null reader skips the count, so that counter stays 0. The reader is closed before
            // the second query opens its own.
            cnnRecordset = this.SubmitSqlExecuteReader (sSQL, true, userHash);
                if (cnnRecordset != null)
                {
                    while (cnnRecordset.Read())
                    {
                        iFalseCount++;
                        iTotalCount++;
                    } // Wend
                    cnnRecordset.Close();
                }

            // Same filter with Response 'True'. The two queries run one after the other, each
            // adding one to its own counter and to iTotalCount for every row.
            sSQL = "select Response, Result from ItemResults where ParameterID = 5 and Response = 'True' and EventID = " + SqlInteger (sEventID) + " and SyllabusID = " +
                    SqlInteger (sSyllabusID) +  " and CourseID = " + SqlInteger (sCourseID) + " and ModuleID = " + SqlInteger (sModuleID) + " and Section = " + SqlInteger (sSection) + " and PoolID = " + SqlInteger (sPoolID) +
                    " and Position = " + SqlInteger (sPoolPosition);
            cnnRecordset = this.SubmitSqlExecuteReader (sSQL, true, userHash);
            if (cnnRecordset != null)
            {
                while (cnnRecordset.Read())
                {
                    iTrueCount++;
                        iTotalCount++;
                } // Wend
                cnnRecordset.Close();
            }

            // The title is printed only for stand-alone items. Inside a module walk the section
            // heading from performItemAnalysisModule stands above the items, so each pooled item
            // shows just its display and table.
            if (sPoolID.Equals ("-1"))
            {
                AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);
            }

            string sDummy = "";
            // Layout shared by every implemented analysis: a one-cell outer table with a white
            // background holds the item as shown for grading, then an inner table shaded with
            // FillColor2 for the counts, then the N line. The Begin and Conclude calls must pair
            // up in this nesting order.
            BeginHtmlSizedTable (true, 1, 0, 7, 0, sDummy, "ffffff", responseBodyArrayList);
                BeginHtmlTableRow (responseBodyArrayList);
                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
                        // The item is rendered first, with the same display mode each analysis
                        // uses, so the counts appear right under the question they describe.
                        iItem.HtmlDisplayItem (sWorkItemID, c.DISPLAYforGRADE, 0, 0, "0", sEventID,
                                               "", "", "", "", "", "", userHash, responseBodyArrayList);
                        BeginHtmlSizedTable (true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);
                            BeginHtmlTableRow (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Answer", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Frequency", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Percent", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                            ConcludeHtmlTableRow (responseBodyArrayList);
                            BeginHtmlTableRow (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    sWork = "True";
                                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    sWork = "" + iTrueCount;
                                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    // Percent is this row's share of N. With 3 True and 1 False, N
                                    // is 4 and this cell is 3 / 4 * 100 = 75 before
                                    // RoundFloatToNearestDecimal formats it; the False row below
                                    // gives 25.
                                    fWork1 = iTrueCount;
                                    fWork2 = iTotalCount;
                                    fWork3 = fWork1 / fWork2;
                                    fWork3 *= 100;
                                    string sWorkPercent = RoundFloatToNearestDecimal (fWork3);
                                    sWork = sWorkPercent + "%";
                                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                            ConcludeHtmlTableRow (responseBodyArrayList);
                            BeginHtmlTableRow (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    sWork = "False";
                                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    sWork = "" + iFalseCount;
                                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    fWork1 = iFalseCount;
                                    fWork2 = iTotalCount;
                                    fWork3 = fWork1 / fWork2;
                                    fWork3 *= 100;
                                    sWorkPercent = RoundFloatToNearestDecimal (fWork3);
                                    sWork = sWorkPercent + "%";
                                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                            ConcludeHtmlTableRow (responseBodyArrayList);
                        ConcludeHtmlTable (responseBodyArrayList, true);
                        // N is written under the inner table but still inside the outer cell, so
                        // it stays attached to this item's block.
                        sWork = "N = " + iTotalCount;
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                    ConcludeHtmlTableCell (responseBodyArrayList);
                ConcludeHtmlTableRow (responseBodyArrayList);
            ConcludeHtmlTable (responseBodyArrayList, true);

            // The trailing spacer keeps this block apart from the next one when the module walk
            // appends several items in a row.
            AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Builds a frequency table of the distinct trimmed responses to one fill-in item at one
        /// location. The item lookup, title rule and layout follow the true/false method. The
        /// difference is the tally, which keeps each distinct response together with its running
        /// count in one string entry.
        /// </summary>
        private void performItemAnalysisFillInItem (string sEventID, string sSyllabusID, string sCourseID, string sModuleID, string sSection, string sPoolID, string sPoolPosition,
                                                    Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWorkTitle = "Fill-In-The-Blank Item Analysis";
            string sWork = "";
            string sSQL = "";

            Item iItem = new Item ();

            string sFillColor2 = (string)userHash["FillColor2"];

            // The item ID found here is also spliced straight into the ItemResults query below. It
            // comes from an int, either unboxed from the Pools row or read from Events.
            string sWorkItemID = "";
            if (sModuleID.Equals ("-1"))
            {
                sSQL = "Select Text from Events where EventID = " + SqlInteger (sEventID);
                object oItemIDCheck = this.SubmitSqlExecuteScalar (sSQL, userHash);
                if (oItemIDCheck != null)
                {
                    sWorkItemID = "" + (int)oItemIDCheck;
                }
            }
            else
            {
                sSQL = "Select ItemID from Pools where PoolID = " + SqlInteger (sPoolID) + " and Position = " + SqlInteger (sPoolPosition);
                object oItemIDCheck = this.SubmitSqlExecuteScalar (sSQL, userHash);
                if (oItemIDCheck != null)
                {
                    sWorkItemID = "" + (int)oItemIDCheck;
                }
            }

            if (sWorkItemID.Length == 0)
            {
                AppendHtmlHeading ("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);

                BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
                AppendHtmlBreak (responseBodyArrayList);
            }

            // rResults holds one entry per distinct response: the response text, the marker
            // "~~~c~~~", then the count in decimal. Entries are added in the order in which each
            // response first arrives from the query.
            ArrayList rResults = new ArrayList ();
            int iIndex = -1;

            int iTotalCount = 0;
            String sCurrentResult = "";
            // Only rows with ParameterID 12 or 13 for this item and location are read. "order by
            // Response" sorts on the stored values before trimming, and since new entries are
            // appended on first sight, the table rows follow that database order.
            sSQL = "Select Response, Result from ItemResults where ItemID = " + sWorkItemID + " and (ParameterID = 12 or ParameterID = 13) " +
                    " and EventID = " + SqlInteger (sEventID) + " and SyllabusID = " + SqlInteger (sSyllabusID) +  " and CourseID = " + SqlInteger (sCourseID) +
                    " and ModuleID = " + SqlInteger (sModuleID) + " and Section = " + SqlInteger (sSection) + " and PoolID = " + SqlInteger (sPoolID) + " and Position = " + SqlInteger (sPoolPosition) +
                    " order by Response";
            SqlDataReader cnnRecordset = this.SubmitSqlExecuteReader (sSQL, true, userHash);
            if (cnnRecordset != null)
            {
                while (cnnRecordset.Read())
                {
                    // Leading and trailing spaces are removed before comparing, so "Paris" and "
                    // Paris " fall into the same entry, while "paris" does not because Equals is
                    // case-sensitive.
                    sCurrentResult = (string)cnnRecordset["Response"];
                    if (sCurrentResult != null) sCurrentResult = sCurrentResult.Trim (); else sCurrentResult = "";
                    bool bFound = false;
                    bool bExitLoop = false;
                    int iInnerIndex = -1;

                    // Linear search of the entries. iInnerIndex starts at -1 and moves forward
                    // until it runs past the end, leaving bFound false, or until the text before
                    // the marker in some entry equals this response exactly.
                    while (!bExitLoop)
                    {
                        iInnerIndex++;
                        if (iInnerIndex >= rResults.Count)
                        {
                            bExitLoop = true;
                        }
                        else
                        {
                            string sWork2 = (string)rResults[iInnerIndex];
                            // The marker position splits each entry: the text before it is the
                            // response, and the 7 characters of the marker are skipped to reach
                            // the count.
                            iIndex = sWork2.IndexOf ("~~~c~~~");
                            int iCount = System.Convert.ToInt32 (sWork2.Substring (iIndex + 7));

                            // On a match the entry is rebuilt with the count one higher and
                            // written back at the same index. Trace: responses "cat", "cat " and
                            // "dog" give "cat~~~c~~~1", then "cat~~~c~~~2", then a new
                            // "dog~~~c~~~1", with iTotalCount at 3.
                            if (sCurrentResult.Equals (sWork2.Substring (0, iIndex)))
                            {
                                bExitLoop = true;
                                bFound = true;
                                iTotalCount++;

                                int iNewCount = iCount + 1;
                                string sWork3 = "" + sWork2.Substring (0, iIndex) + "~~~c~~~" + iNewCount;
                                rResults[iInnerIndex] = sWork3;
                            }
                        }
                    } // Wend

                    // No entry matched, so this response starts a new entry with count 1.
                    // iTotalCount is raised on both paths, so it always equals the sum of all the
                    // entry counts and the percents add up to 100 before rounding.
                    if (!bFound)
                    {
                        string sNewEntry = sCurrentResult + "~~~c~~~1";
                        rResults.Add (sNewEntry);

                        short iWork = (short)cnnRecordset["Result"];

                        iTotalCount++;
                    }
                } // Wend
                cnnRecordset.Close();
            }

            // As in the true/false table, the title appears only when the method runs for a
            // stand-alone event.
            if (sPoolID.Equals ("-1"))
            {
                AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);
            }

            string sDummy = "";
            BeginHtmlSizedTable (true, 1, 0, 7, 0, sDummy, "ffffff", responseBodyArrayList);
                BeginHtmlTableRow (responseBodyArrayList);
                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
                        iItem.HtmlDisplayItem (sWorkItemID, c.DISPLAYforGRADE, 0, 0, "0", sEventID,
                                               "", "", "", "", "", "", userHash, responseBodyArrayList);
                        BeginHtmlSizedTable (true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);
                            BeginHtmlTableRow (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Response", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Frequency", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Percent", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                            ConcludeHtmlTableRow (responseBodyArrayList);
                            // With no tallied responses, a single placeholder row is written in
                            // place of the data rows, so the table never ends right after its
                            // header.
                            if (rResults.Count > 0)
                            {
                                for (int i = 0; i < rResults.Count; i++)
                                {
                                    string sEntry = (string)rResults[i];
                                    // Each stored entry is split again at the marker into the
                                    // display text and its count, the same way the tally loop
                                    // reads it.
                                    iIndex = sEntry.IndexOf ("~~~c~~~");
                                    int iCount = System.Convert.ToInt32 (sEntry.Substring (iIndex + 7));

                                    BeginHtmlTableRow (responseBodyArrayList);
                                        BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                            sWork = "" + sEntry.Substring (0, iIndex);
                                            // A response starting with "~~file~~" is shown as what
                                            // GetSegmentsFromLongStringIntoString returns for the
                                            // text after those 8 characters. Any other response
                                            // goes through ReplaceSerfSpecialCodesInText before
                                            // display.
                                            if (sWork.StartsWith ("~~file~~"))
                                            {
                                                string sWork2 = sWork.Substring (8);
                                                sWork = GetSegmentsFromLongStringIntoString (sWork2, true, userHash, responseBodyArrayList);
                                            }
                                            else
                                            {
                                                sWork = ReplaceSerfSpecialCodesInText (sWork, userHash, responseBodyArrayList);
                                            }
                                            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                        ConcludeHtmlTableCell (responseBodyArrayList);
                                        BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                            sWork = "" + iCount;
                                            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                        ConcludeHtmlTableCell (responseBodyArrayList);
                                        BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                            // Percent of N as in the true/false table. With counts
                                            // 2 and 1, N is 3 and the rows show about 66.7 and
                                            // 33.3 before rounding.
                                            float fWork1 = iCount;
                                            float fWork2 = iTotalCount;
                                            float fWork3 = fWork1 / fWork2;
                                            fWork3 *= 100;
                                            string sWorkPercent = RoundFloatToNearestDecimal (fWork3);
                                            sWork = sWorkPercent + "%";
                                            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                        ConcludeHtmlTableCell (responseBodyArrayList);
                                    ConcludeHtmlTableRow (responseBodyArrayList);
                                } // Next
                            }
                            else
                            {
                                BeginHtmlTableRow (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "No responses have been given to this item yet.", true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "null", true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "null", true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                ConcludeHtmlTableRow (responseBodyArrayList);
                            }
                        // The inner table closes after the data or placeholder rows, and N follows
                        // it inside the outer cell.
                        ConcludeHtmlTable (responseBodyArrayList, true);
                        sWork = "N = " + iTotalCount;
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                    ConcludeHtmlTableCell (responseBodyArrayList);
                ConcludeHtmlTableRow (responseBodyArrayList);
            ConcludeHtmlTable (responseBodyArrayList, true);

            AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Same tally, display and table as the fill-in method; only the ItemResults filter
        /// differs. It reads rows with ParameterID from 18 through 21, inclusive at both ends.
        /// </summary>
        private void performItemAnalysisShortAnswerItem (string sEventID, string sSyllabusID, string sCourseID, string sModuleID, string sSection, string sPoolID, string sPoolPosition,
                                                         Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWorkTitle = "Short Answer Item Analysis";
            string sWork = "";
            string sSQL = "";

            Item iItem = new Item ();

            string sFillColor2 = (string)userHash["FillColor2"];

            // Item lookup as in the true/false method: from Events for a stand-alone event, from
            // Pools by pool and position otherwise.
            string sWorkItemID = "";
            if (sModuleID.Equals ("-1"))
            {
                sSQL = "Select Text from Events where EventID = " + SqlInteger (sEventID);
                object oItemIDCheck = this.SubmitSqlExecuteScalar (sSQL, userHash);
                if (oItemIDCheck != null)
                {
                    sWorkItemID = "" + (int)oItemIDCheck;
                }
            }
            else
            {
                sSQL = "Select ItemID from Pools where PoolID = " + SqlInteger (sPoolID) + " and Position = " + SqlInteger (sPoolPosition);
                object oItemIDCheck = this.SubmitSqlExecuteScalar (sSQL, userHash);
                if (oItemIDCheck != null)
                {
                    sWorkItemID = "" + (int)oItemIDCheck;
                }
            }

            if (sWorkItemID.Length == 0)
            {
                AppendHtmlHeading ("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);

                BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
                AppendHtmlBreak (responseBodyArrayList);
            }

            ArrayList rResults = new ArrayList ();
            int iIndex = -1;

            int iTotalCount = 0;
            String sCurrentResult = "";
            // All four parameter values are tallied together. A response recorded under one of
            // them merges with the same trimmed text recorded under another into a single row.
            sSQL = "Select Response, Result from ItemResults where ItemID = " + sWorkItemID + " and (ParameterID >= 18 and ParameterID <= 21) " +
                    " and EventID = " + SqlInteger (sEventID) + " and SyllabusID = " + SqlInteger (sSyllabusID) +  " and CourseID = " + SqlInteger (sCourseID) +
                    " and ModuleID = " + SqlInteger (sModuleID) + " and Section = " + SqlInteger (sSection) + " and PoolID = " + SqlInteger (sPoolID) + " and Position = " + SqlInteger (sPoolPosition) +
                    " order by Response";
            SqlDataReader cnnRecordset = this.SubmitSqlExecuteReader (sSQL, true, userHash);
            if (cnnRecordset != null)
            {
                while (cnnRecordset.Read())
                {
                    // Trimmed before comparing, as in the fill-in tally, so differences only in
                    // surrounding spaces do not split a response into two rows.
                    sCurrentResult = (string)cnnRecordset["Response"];
                    if (sCurrentResult != null) sCurrentResult = sCurrentResult.Trim (); else sCurrentResult = "";
                    bool bFound = false;
                    bool bExitLoop = false;
                    int iInnerIndex = -1;

                    while (!bExitLoop)
                    {
                        iInnerIndex++;
                        if (iInnerIndex >= rResults.Count)
                        {
                            bExitLoop = true;
                        }
                        else
                        {
                            string sWork2 = (string)rResults[iInnerIndex];
                            iIndex = sWork2.IndexOf ("~~~c~~~");
                            int iCount = System.Convert.ToInt32 (sWork2.Substring (iIndex + 7));

                            // A match bumps the entry's count in place; with no match the response
                            // is appended as a new entry with count 1. iTotalCount rises once per
                            // row either way.
                            if (sCurrentResult.Equals (sWork2.Substring (0, iIndex)))
                            {
                                bExitLoop = true;
                                bFound = true;
                                iTotalCount++;

                                int iNewCount = iCount + 1;
                                string sWork3 = "" + sWork2.Substring (0, iIndex) + "~~~c~~~" + iNewCount;
                                rResults[iInnerIndex] = sWork3;
                            }
                        }
                    } // Wend

                    if (!bFound)
                    {
                        string sNewEntry = sCurrentResult + "~~~c~~~1";
                        rResults.Add (sNewEntry);

                        short iWork = (short)cnnRecordset["Result"];

                        iTotalCount++;
                    }
                } // Wend
                cnnRecordset.Close();
            }

            if (sPoolID.Equals ("-1"))
            {
                AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);
            }

            string sDummy = "";
            BeginHtmlSizedTable (true, 1, 0, 7, 0, sDummy, "ffffff", responseBodyArrayList);
                BeginHtmlTableRow (responseBodyArrayList);
                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
                        iItem.HtmlDisplayItem (sWorkItemID, c.DISPLAYforGRADE, 0, 0, "0", sEventID,
                                               "", "", "", "", "", "", userHash, responseBodyArrayList);
                        BeginHtmlSizedTable (true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);
                            BeginHtmlTableRow (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Response", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Frequency", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Percent", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                            ConcludeHtmlTableRow (responseBodyArrayList);
                            // Rows are written in entry order, and each is rendered through the
                            // same "~~file~~" or special-code handling as the fill-in table.
                            if (rResults.Count > 0)
                            {
                                for (int i = 0; i < rResults.Count; i++)
                                {
                                    string sEntry = (string)rResults[i];
                                    iIndex = sEntry.IndexOf ("~~~c~~~");
                                    int iCount = System.Convert.ToInt32 (sEntry.Substring (iIndex + 7));

                                    BeginHtmlTableRow (responseBodyArrayList);
                                        BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                            sWork = "" + sEntry.Substring (0, iIndex);
                                            if (sWork.StartsWith ("~~file~~"))
                                            {
                                                string sWork2 = sWork.Substring (8);
                                                sWork = GetSegmentsFromLongStringIntoString (sWork2, true, userHash, responseBodyArrayList);
                                            }
                                            else
                                            {
                                                sWork = ReplaceSerfSpecialCodesInText (sWork, userHash, responseBodyArrayList);
                                            }
                                            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                        ConcludeHtmlTableCell (responseBodyArrayList);
                                        BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                            sWork = "" + iCount;
                                            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                        ConcludeHtmlTableCell (responseBodyArrayList);
                                        BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                            float fWork1 = iCount;
                                            float fWork2 = iTotalCount;
                                            float fWork3 = fWork1 / fWork2;
                                            fWork3 *= 100;
                                            string sWorkPercent = RoundFloatToNearestDecimal (fWork3);
                                            sWork = sWorkPercent + "%";
                                            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                        ConcludeHtmlTableCell (responseBodyArrayList);
                                    ConcludeHtmlTableRow (responseBodyArrayList);
                                } // Next
                            }
                            else
                            {
                                BeginHtmlTableRow (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "No responses have been given to this item yet.", true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "null", true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "null", true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                ConcludeHtmlTableRow (responseBodyArrayList);
                            }
                        ConcludeHtmlTable (responseBodyArrayList, true);
                        sWork = "N = " + iTotalCount;
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                    ConcludeHtmlTableCell (responseBodyArrayList);
                ConcludeHtmlTableRow (responseBodyArrayList);
            ConcludeHtmlTable (responseBodyArrayList, true);

            AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Counts the answers to a multiple choice item by choice. The stored Response is the
        /// position of the chosen answer among the item's elements, so each correct answer (8)
        /// and distractor (9) of the item gets one row, in the item's own order.
        /// </summary>
        private void performItemAnalysisMultipleChoiceItem (string sEventID, string sSyllabusID, string sCourseID, string sModuleID, string sSection, string sPoolID, string sPoolPosition,
                                                            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The lookup, element scan, tally and table all happen in
            // performItemAnalysisOfChoices. This wrapper only fixes the title and the two element
            // parameters whose elements become the answer rows.
            performItemAnalysisOfChoices ("Multiple Choice Item Analysis", c.CORRECT_MULTI, c.INCORRECT_MULTI,
                                          sEventID, sSyllabusID, sCourseID, sModuleID, sSection, sPoolID, sPoolPosition,
                                          userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Counts the answers to a slider item by notch. The stored Response is the notch number,
        /// counted from 1 along the item's notch elements (23), and the label of a notch is its
        /// alternate text, as the slider shows it.
        /// </summary>
        private void performItemAnalysisSliderItem (string sEventID, string sSyllabusID, string sCourseID, string sModuleID, string sSection, string sPoolID, string sPoolPosition,
                                                    Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Passing 23 as both parameters turns on slider handling there: bSlider compares the
            // first argument with 23, and any notch element passes the parameter test.
            performItemAnalysisOfChoices ("Slider Item Analysis", 23, 23,
                                          sEventID, sSyllabusID, sCourseID, sModuleID, sSection, sPoolID, sPoolPosition,
                                          userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Counts the answers to an image map by area. The stored Response is the position of
        /// the clicked area among the item's elements; the correct areas (31) and incorrect
        /// areas (32) each get one row, labelled by their alternate text.
        /// </summary>
        private void performItemAnalysisImageMap (string sEventID, string sSyllabusID, string sCourseID, string sModuleID, string sSection, string sPoolID, string sPoolPosition,
                                                  Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Image map areas are the elements carried under c.ANSWER_NOTCH and
            // c.DISTRACTOR_NOTCH. For exactly those two parameters, the shared method labels a row
            // with the element's wrongback text rather than its main text.
            performItemAnalysisOfChoices ("Image Map Item Analysis", c.ANSWER_NOTCH, c.DISTRACTOR_NOTCH,
                                          sEventID, sSyllabusID, sCourseID, sModuleID, sSection, sPoolID, sPoolPosition,
                                          userHash, responseBodyArrayList);
        }

        /// <summary>
        /// The analysis shared by the items whose answer is one of their elements: one row per
        /// answer element (iCorrectParameter or iIncorrectParameter), with how often it was
        /// chosen and its percent of N. Answers are the ItemResults rows recorded under one of the
        /// two parameters, for the same event, course, syllabus, module, section and position.
        /// A slider's Response counts its notches from 1; the others hold the element's
        /// position in the item, counted from 0.
        /// </summary>
        private void performItemAnalysisOfChoices (string sWorkTitle, int iCorrectParameter, int iIncorrectParameter,
                                                   string sEventID, string sSyllabusID, string sCourseID, string sModuleID, string sSection, string sPoolID, string sPoolPosition,
                                                   Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWork = "";
            string sSQL = "";
            // Slider mode is decided by the first parameter alone. In that mode the rows are
            // numbered notches; otherwise each row is keyed by the element's position in the item.
            bool bSlider = (iCorrectParameter == 23);

            Item iItem = new Item ();

            string sFillColor2 = (string)userHash["FillColor2"];

            string sWorkItemID = "";
            // The same split between stand-alone events and pooled items as the other methods, but
            // every ID is sent as a SQL parameter. An ID that SqlInteger rejects is sent as DBNull
            // instead of being converted.
            if (sModuleID.Equals ("-1"))
            {
                Hashtable eventHash = new Hashtable ();
                eventHash.Add ("@EventID", SqlInteger (sEventID).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sEventID));
                object oItemIDCheck = SubmitSqlExecuteScalarWithParameters ("Select Text from Events where EventID = @EventID", eventHash, userHash);
                if (oItemIDCheck != null)
                {
                    // Events.Text is read here as a string and trimmed, so spaces around the
                    // stored item ID are dropped before the ID is used.
                    sWorkItemID = ((string)oItemIDCheck).Trim ();
                }
            }
            else
            {
                Hashtable poolHash = new Hashtable ();
                poolHash.Add ("@PoolID", SqlInteger (sPoolID).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sPoolID));
                poolHash.Add ("@Position", SqlInteger (sPoolPosition).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sPoolPosition));
                object oItemIDCheck = SubmitSqlExecuteScalarWithParameters ("Select ItemID from Pools where PoolID = @PoolID and Position = @Position", poolHash, userHash);
                if (oItemIDCheck != null)
                {
                    sWorkItemID = "" + (int)oItemIDCheck;
                }
            }

            // Returns right after the failure message. No empty table follows, and the
            // Convert.ToInt32 of the item ID further down never runs on an empty string.
            if (sWorkItemID.Length == 0)
            {
                AppendHtmlHeading ("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);

                BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
                AppendHtmlBreak (responseBodyArrayList);
                return;
            }

            // The answer elements of the item, each with the Response that chooses it.
            ArrayList parameterArrayList = new ArrayList ();
            // The lists come back filled by collectItemEntriesIntoArrayLists, and the code below
            // reads them as parallel, with index i meaning the same element in each.
            // parameterArrayList and shuffleArrayList are unboxed as int, and textArrayList and
            // wrongbackArrayList as string.
            ArrayList textArrayList = new ArrayList ();
            ArrayList positionArrayList = new ArrayList ();
            ArrayList shuffleArrayList = new ArrayList ();
            ArrayList feedbackArrayList = new ArrayList ();
            ArrayList wrongbackArrayList = new ArrayList ();
            iItem.collectItemEntriesIntoArrayLists (sWorkItemID, parameterArrayList, textArrayList, positionArrayList, shuffleArrayList,
                                                    feedbackArrayList, wrongbackArrayList, userHash, responseBodyArrayList);

            // choiceResponses, choiceLabels and choiceCorrects grow together, one slot per answer
            // element. A row's index is therefore the same in all three and in choiceCounts below.
            ArrayList choiceResponses = new ArrayList ();
            ArrayList choiceLabels = new ArrayList ();
            ArrayList choiceCorrects = new ArrayList ();
            int iNotchCount = 0;
            for (int i = 0; i < parameterArrayList.Count; i++)
            {
                int iParameter = (int)parameterArrayList[i];
                // Elements under any other parameter are skipped, but they still advance i. In
                // non-slider mode an element's response is its position counted over all elements,
                // skipped ones included.
                if ((iParameter != iCorrectParameter) && (iParameter != iIncorrectParameter))
                {
                    continue;
                }
                string sLabel = "";
                if (bSlider)
                {
                    // A notch is correct when its Shuffle is 1, and its label is its alternate text.
                    iNotchCount++;
                    // iNotchCount counts only the matching elements. For notch elements sitting at
                    // positions 0, 2 and 4, the responses are "1", "2" and "3", and a notch with
                    // empty wrongback text is labelled "Notch 1", "Notch 2" and so on.
                    choiceResponses.Add ("" + iNotchCount);
                    sLabel = (string)wrongbackArrayList[i];
                    if (sLabel.Length == 0)
                    {
                        sLabel = "Notch " + iNotchCount;
                    }
                    choiceCorrects.Add ((int)shuffleArrayList[i] == 1);
                }
                else
                {
                    // Non-slider trace: if element 0 matches neither parameter and elements 1 to 3
                    // do, the responses are "1", "2" and "3". An answer whose label ends up empty
                    // is named "Element 2", "Element 3" and so on, which is i + 1.
                    choiceResponses.Add ("" + i);
                    sLabel = (iParameter == c.ANSWER_NOTCH || iParameter == c.DISTRACTOR_NOTCH) ? (string)wrongbackArrayList[i] : (string)textArrayList[i];
                    // Labels get the same "~~file~~" and special-code handling as fill-in
                    // responses. The empty-label fallback is checked afterwards, so a label that
                    // resolves to nothing still gets a name.
                    if (sLabel.StartsWith ("~~file~~"))
                    {
                        sLabel = GetSegmentsFromLongStringIntoString (sLabel.Substring (8), true, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        sLabel = ReplaceSerfSpecialCodesInText (sLabel, userHash, responseBodyArrayList);
                    }
                    if (sLabel.Length == 0)
                    {
                        sLabel = "Element " + (i + 1);
                    }
                    // The Correct column comes from which of the two parameters the element
                    // carries. For an image map that means answer areas show Yes and distractor
                    // areas show No.
                    choiceCorrects.Add (iParameter == iCorrectParameter);
                }
                choiceLabels.Add (sLabel);
            }

            // Count the recorded answers by their Response.
            int[] choiceCounts = new int[choiceResponses.Count];
            // choiceCounts was sized after the element scan, so it holds exactly one counter per
            // answer row. iOtherCount collects every answer that matches none of them.
            int iOtherCount = 0;
            int iTotalCount = 0;
            // Every filter value is a SQL parameter. Location IDs that SqlInteger rejects become
            // DBNull. Stand-alone items pass "-1", which SqlInteger accepts, so they match rows
            // stored with -1 in those columns.
            Hashtable parameterHash = new Hashtable ();
            parameterHash.Add ("@ItemID", System.Convert.ToInt32 (sWorkItemID));
            parameterHash.Add ("@CorrectParameter", iCorrectParameter);
            parameterHash.Add ("@IncorrectParameter", iIncorrectParameter);
            parameterHash.Add ("@EventID", SqlInteger (sEventID).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sEventID));
            parameterHash.Add ("@SyllabusID", SqlInteger (sSyllabusID).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sSyllabusID));
            parameterHash.Add ("@CourseID", SqlInteger (sCourseID).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sCourseID));
            parameterHash.Add ("@ModuleID", SqlInteger (sModuleID).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sModuleID));
            parameterHash.Add ("@Section", SqlInteger (sSection).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sSection));
            parameterHash.Add ("@PoolID", SqlInteger (sPoolID).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sPoolID));
            parameterHash.Add ("@Position", SqlInteger (sPoolPosition).Equals ("NULL") ? (object)DBNull.Value : System.Convert.ToInt32 (sPoolPosition));
            sSQL = "Select Response from ItemResults where ItemID = @ItemID and (ParameterID = @CorrectParameter or ParameterID = @IncorrectParameter)" +
                    " and EventID = @EventID and SyllabusID = @SyllabusID and CourseID = @CourseID" +
                    " and ModuleID = @ModuleID and Section = @Section and PoolID = @PoolID and Position = @Position";
            SqlDataReader cnnRecordset = SubmitSqlExecuteReaderWithParameters (sSQL, parameterHash, userHash);
            if (cnnRecordset != null)
            {
                while (cnnRecordset.Read())
                {
                    // A NULL Response is read as an empty string. That matches no choice and is
                    // counted under iOtherCount.
                    string sCurrentResult = cnnRecordset.IsDBNull (0) ? "" : ((string)cnnRecordset["Response"]).Trim ();
                    // A multiple choice answer may also be stored as "Choice number N".
                    if (sCurrentResult.StartsWith ("Choice number "))
                    {
                        // Substring(14) drops exactly the length of the prefix, and the trailing
                        // Trim removes any space left before the number.
                        sCurrentResult = sCurrentResult.Substring (14).Trim ();
                    }
                    // ArrayList.IndexOf compares strings by value, so "2" finds the row whose
                    // response is "2" but "02" does not. Trace with responses "1", "2" and "3" and
                    // answers "2", "Choice number 2", "1" and "7": the counts are 1, 2 and 0,
                    // other is 1, and N is 4.
                    int iChoice = choiceResponses.IndexOf (sCurrentResult);
                    if (iChoice >= 0)
                    {
                        choiceCounts[iChoice]++;
                    }
                    else
                    {
                        iOtherCount++;
                    }
                    // iTotalCount includes unmatched answers, so N covers the Other answers row
                    // too, and all the percents add up to 100 before rounding.
                    iTotalCount++;
                } // Wend
                cnnRecordset.Close();
            }

            if (sPoolID.Equals ("-1"))
            {
                AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);
            }

            string sDummy = "";
            BeginHtmlSizedTable (true, 1, 0, 7, 0, sDummy, "ffffff", responseBodyArrayList);
                BeginHtmlTableRow (responseBodyArrayList);
                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
                        iItem.HtmlDisplayItem (sWorkItemID, c.DISPLAYforGRADE, 0, 0, "0", sEventID,
                                               "", "", "", "", "", "", userHash, responseBodyArrayList);
                        BeginHtmlSizedTable (true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);
                            BeginHtmlTableRow (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Answer", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Correct", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Frequency", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                                BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                    AppendHtmlReversedLabel ("Percent", true, -1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell (responseBodyArrayList);
                            ConcludeHtmlTableRow (responseBodyArrayList);
                            // Answers matching no element of the item (it was changed after they
                            // were given) are shown in a last row of their own.
                            int iRows = choiceResponses.Count + ((iOtherCount > 0) ? 1 : 0);
                            // Row indexes below choiceResponses.Count are answer elements. The one
                            // possible extra row is Other answers, which takes iOtherCount, the
                            // label "Other answers" and a blank Correct cell.
                            for (int i = 0; i < iRows; i++)
                            {
                                int iCount = (i < choiceResponses.Count) ? choiceCounts[i] : iOtherCount;
                                BeginHtmlTableRow (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        sWork = (i < choiceResponses.Count) ? (string)choiceLabels[i] : "Other answers";
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        sWork = (i < choiceResponses.Count) ? (((bool)choiceCorrects[i]) ? "Yes" : "No") : "";
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        sWork = "" + iCount;
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                    BeginHtmlTableCell (responseBodyArrayList, 2, 2, null, null);
                                        // With N = 0 every percent shows as 0%.
                                        float fWork3 = 0;
                                        if (iTotalCount > 0)
                                        {
                                            // Continuing the trace with N = 4: a count of 2 gives
                                            // 50, 1 gives 25 and 0 gives 0, and the Other answers
                                            // row with 1 gives 25.
                                            float fWork1 = iCount;
                                            float fWork2 = iTotalCount;
                                            fWork3 = fWork1 / fWork2;
                                            fWork3 *= 100;
                                        }
                                        string sWorkPercent = RoundFloatToNearestDecimal (fWork3);
                                        sWork = sWorkPercent + "%";
                                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                                    ConcludeHtmlTableCell (responseBodyArrayList);
                                ConcludeHtmlTableRow (responseBodyArrayList);
                            } // Next
                        ConcludeHtmlTable (responseBodyArrayList, true);
                        sWork = "N = " + iTotalCount;
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sWork, true, responseBodyArrayList);
                    ConcludeHtmlTableCell (responseBodyArrayList);
                ConcludeHtmlTableRow (responseBodyArrayList);
            ConcludeHtmlTable (responseBodyArrayList, true);

            AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
        }

        private void performItemAnalysisExpositoryFrame (string sEventID, string sSyllabusID, string sCourseID, string sModuleID, string sSection, string sPoolID, string sPoolPosition,
                                                         Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sWorkTitle = "Expository Frame Item Analysis";
            AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
        }

        /// <summary>
        /// Analyzes every item of the module behind a course event, section by section, and puts
        /// all of the per-item tables inside one frame. It is reached for the exam, diagnostic,
        /// strand and survey event codes alike.
        /// </summary>
        public void performItemAnalysisModule (string sEventID, string sSyllabusID, string sCourseID,
                                               Hashtable userHash, ArrayList responseBodyArrayList)
        {
            Item iItem = new Item ();

            string sSQL = "";
            string sData = "";

            // The module ID is read from the event's Heading column for this syllabus and event.
            // It is trimmed and converted to int, so the heading must hold a whole number for the
            // walk to start.
            sSQL = "select Heading from Events where SyllabusID = " + SqlInteger (sSyllabusID) + " and EventID = " + SqlInteger (sEventID);
            object oQueryReturnValue = this.SubmitSqlExecuteScalar (sSQL, userHash);
            if (oQueryReturnValue != null)
            {
                sData = ((string)oQueryReturnValue).Trim ();
            }
            int iModuleID = System.Convert.ToInt32 (sData);

            string sWorkTitle = "Examination Item Analysis";
            // The title follows the module's own type. Any type other than strand, survey or
            // diagnostic keeps the examination title.
            int iModuleType = this.GetModuleType ("" + iModuleID, userHash, responseBodyArrayList);
            if (iModuleType == c.MODULE_TYPE_STRAND)
            {
                sWorkTitle = "Strand Item Analysis";
            }
            else if (iModuleType == c.MODULE_TYPE_SURVEY)
            {
                sWorkTitle = "Survey Item Analysis";
            }
            else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
            {
                sWorkTitle = "Diagnostic Item Analysis";
            }

            ArrayList parameterIDs = new ArrayList ();
            ArrayList optionIDs = new ArrayList ();
            ArrayList optionSections = new ArrayList ();
            ArrayList optionPositions = new ArrayList ();
            ArrayList optionValues = new ArrayList ();
            ArrayList optionPoints = new ArrayList ();
            ArrayList optionPoolIDs = new ArrayList ();
            ArrayList optionIncorrects = new ArrayList ();
            ArrayList optionPreTexts = new ArrayList ();
            ArrayList optionPostTexts = new ArrayList ();
            ArrayList optionTypes = new ArrayList ();
            ArrayList optionIntroductionTexts = new ArrayList ();
            ArrayList optionSequenceTexts = new ArrayList ();
            ArrayList optionSkillPostTexts = new ArrayList ();
            ArrayList optionPools = new ArrayList ();
            ArrayList optionPoolSizes = new ArrayList ();
            ArrayList optionPoolTypes = new ArrayList ();
            ArrayList optionTimers = new ArrayList ();
            ArrayList optionTries = new ArrayList ();
            ArrayList optionWhos = new ArrayList ();
            ArrayList optionTitles = new ArrayList ();
            ArrayList optionEmails = new ArrayList ();
            ArrayList optionResultsData = new ArrayList ();
            ArrayList optionExtraData1 = new ArrayList ();
            ArrayList optionExtraData2 = new ArrayList ();
            ArrayList optionExtraData3 = new ArrayList ();
            // Of all the lists filled here, only optionPoolIDs is read below. Its slot 0 is not a
            // section, so the section loop starts at 1, and fewer than two entries means the
            // module has no sections.
            iItem.collectExamEntriesIntoArrayLists (
                ("" + iModuleID), parameterIDs, optionIDs, optionSections,
                optionPositions, optionValues,
                optionPoints, optionPoolIDs, optionIncorrects,
                optionPreTexts, optionPostTexts, optionTypes,
                optionIntroductionTexts, optionSequenceTexts, optionSkillPostTexts,
                optionPools, optionPoolSizes, optionPoolTypes,
                optionTimers, optionTries, optionWhos,
                optionTitles, optionEmails, optionResultsData,
                optionExtraData1, optionExtraData2, optionExtraData3,
                userHash, responseBodyArrayList);

            // The module heading and a frame of width "600" wrap the whole walk. Every section
            // heading and item table is appended inside this frame, which closes after the last
            // section.
            AppendHtmlHeading (sWorkTitle, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame (true, "600", 4, userHash, responseBodyArrayList);
            if (optionPoolIDs.Count < 2)
            {
                AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This exam does not have any sections yet, so its items cannot be analyzed.", true, responseBodyArrayList);
            }
            else
            {
                for (int j = 1; j < optionPoolIDs.Count; j++) // LOOP THROUGH ALL SECTIONS
                {
                    // The entry for section j is the pool ID of that section. It selects the
                    // pool's items here and is passed to each item method as its pool.
                    int iSectionID = (int)optionPoolIDs[j];

                    // LOAD ALL POOLS INFO
                    ArrayList Q_Ids = new ArrayList ();
                    ArrayList Q_Categories = new ArrayList ();
                    ArrayList Q_Points = new ArrayList ();
                    ArrayList Q_SubPoints = new ArrayList ();
                    // The pool's item IDs land in Q_Ids, and the return value is their count.
                    // Below, Q_Ids[k - 1] is taken as the item at 1-based position k.
                    int iNumberOfQuestionsInPool = iItem.collectPoolEntriesIntoArrayLists
                                                   ("" + iSectionID, Q_Ids, Q_Categories, Q_Points, Q_SubPoints, userHash,
                                                    responseBodyArrayList);

                    // j is the 1-based section number used in titles and in the ItemResults
                    // Section column, while iSectionID is the pool ID of that section; its title is
                    // in Modules row j + 1, as row 1 holds the module's own title.
                    string sSectionTitle = "Section " + j + ": " + GetModuleSectionTitle ("" + iModuleID, j + 1, userHash, responseBodyArrayList);

                    // The section heading goes first, so the item tables that follow sit under it
                    // without titles of their own, since their pool ID is not "-1".
                    AppendHtmlHeading (sSectionTitle, true, true, 1, userHash, responseBodyArrayList);
                    AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);

                    if (iNumberOfQuestionsInPool > 0)
                    {
                        // Positions are 1-based to match the Position value the item methods use
                        // for both their Pools lookup and their ItemResults filter. Section j, the
                        // pool ID and the module ID are passed alongside.
                        for (int k = 1; k <= iNumberOfQuestionsInPool; k++)
                        {
                            int iWorkItemID = (int)Q_Ids[k - 1];

                            // The category is read for each item rather than taken from
                            // Q_Categories. Only the six categories tested below produce a table;
                            // any other category adds nothing to the page.
                            int iItemCategory = GetTestItemCategory ("" + iWorkItemID, userHash);
                            string sWorkSection = "" + j;
                            string sWorkPosition = "" + k;

                            if (iItemCategory == 13) // TRUE/FALSE ITEM
                            {
                                performItemAnalysisTrueFalseItem
                                (sEventID, sSyllabusID, sCourseID, "" + iModuleID, sWorkSection, "" + iSectionID, sWorkPosition,
                                 userHash, responseBodyArrayList);
                            }
                            else if (iItemCategory == 14) // MULTIPLE-CHOICE QUESTION
                            {
                                performItemAnalysisMultipleChoiceItem
                                (sEventID, sSyllabusID, sCourseID, "" + iModuleID, sWorkSection, "" + iSectionID, sWorkPosition,
                                 userHash, responseBodyArrayList);
                            }
                            else if (iItemCategory == 15) // FILL-IN-THE-BLANK
                            {
                                performItemAnalysisFillInItem
                                (sEventID, sSyllabusID, sCourseID, "" + iModuleID, sWorkSection, "" + iSectionID, sWorkPosition,
                                 userHash, responseBodyArrayList);
                            }
                            else if (iItemCategory == 16) // SHORT ANSWER FILL-IN-THE-BLANK
                            {
                                performItemAnalysisShortAnswerItem
                                (sEventID, sSyllabusID, sCourseID, "" + iModuleID, sWorkSection, "" + iSectionID, sWorkPosition,
                                 userHash, responseBodyArrayList);
                            }
                            else if (iItemCategory == 17) // SLIDER QUESTION
                            {
                                performItemAnalysisSliderItem
                                (sEventID, sSyllabusID, sCourseID, "" + iModuleID, sWorkSection, "" + iSectionID, sWorkPosition,
                                 userHash, responseBodyArrayList);
                            }
                            else if (iItemCategory == 23) // IMAGEMAP QUESTION
                            {
                                performItemAnalysisImageMap
                                (sEventID, sSyllabusID, sCourseID, "" + iModuleID, sWorkSection, "" + iSectionID, sWorkPosition,
                                 userHash, responseBodyArrayList);
                            }
                        } // Next
                    }
                    else
                    {
                        // A section whose pool returns zero items gets this one line under its
                        // heading instead of item tables.
                        sSQL = "This section's pool does not have any items yet, so its items cannot be analyzed.";
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSQL, true, responseBodyArrayList);
                    }
                } // Next
            } // End If
            // The frame opened before the section loop closes here on every path, including the
            // no-sections message.
            ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
        }

        /// <summary>
        /// Every ID that reaches SQL in this class goes through here. The input comes back
        /// unchanged only when it is an optional minus sign followed by one or more digits;
        /// otherwise the text NULL is returned. "-1" and "45" pass, while "", "+45", "4.5" and null
        /// all become "NULL", which the parameterized queries turn into DBNull.
        /// </summary>
        private static string SqlInteger (string sValue)
        {
            if (sValue != null && Regex.IsMatch (sValue, "^-?[0-9]+$"))
            {
                return sValue;
            }
            return "NULL";
        }
    }
}
