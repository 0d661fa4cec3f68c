/*
 * Renders HTML grade reports into a response buffer. listIndividualGrades shows one chosen
 * student's grades in a chosen course to someone permitted to grade there, and listPersonalGrades
 * shows the signed-in user's own grades in the session's course. Both read session values from
 * userHash and build parallel ArrayLists: one set for the syllabus's assignments and one for the
 * student's most recent grade records. They then walk the assignments in order, match each one to
 * a record by assignment ID, and accumulate points times weight. The final letter comes from
 * computeLetterGrade. All output is appended to responseBodyArrayList through the inherited Html
 * helpers, so tables and frames are opened and concluded in matching order, and early returns
 * close the open table too.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
    public partial class Records : Utility
    {
        /// <summary>
        /// Builds the instructor's per-student grade page. The target student, course and syllabus
        /// come from the request's UserID value, or from sRestarter when it is non-null. The page
        /// is refused unless the caller may grade in that course and the student is on the course's
        /// roster. Each assignment row shows a title, a grade or an ungraded placeholder, the
        /// weight, the weight's share of the total and the record date, and most grade cells link
        /// to the grading form. A closing row shows the final letter, or "I" plus a running average
        /// when any assignment lacks a grade.
        /// </summary>
        public void listIndividualGrades(string sRestarter, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Session values are unboxed with casts, so userHash must hold ints under these keys;
            // a missing key yields null and the cast throws.
            int iUserID = (int)userHash["ID"];
            int iUserType = (int)userHash["Type"];
            int iSyllabusID = (int)userHash["Syllabus"];
            int iCourseID = (int)userHash["Course"];
            int iRosterID = -1;
            string sCommand = null;
            string sEmailAddress;
            // The live request is kept in the session hash, and its UserID field is the default
            // source for the student selector parsed below.
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sTemp = httpRequest["UserID"];
            // A non-null restarter replaces the request value, so the same page can be drawn for a
            // selector passed in by the caller instead of the query. sTemp must be non-null after
            // this point because IndexOf is called on it.
            if (sRestarter != null)
            {
                sTemp = sRestarter;
            }
            int iActualUserID = -1;
            int iCourseID2 = -1;
            int iSyllabusID2 = -1;
            // Two selector forms are accepted. A plain integer is the student ID, and course and
            // syllabus come from the session. Otherwise the text is split on periods: the first
            // seven characters are skipped, the text up to the first period is the student ID, the
            // next field is the course and the rest is the syllabus. For example, seven prefix
            // characters followed by 12.34.56 give student 12, course 34 and syllabus 56.
            int iPeriodPosition = sTemp.IndexOf(".");
            if (iPeriodPosition == -1)
            {
                iActualUserID = System.Convert.ToInt32(sTemp);
                iCourseID2 = iCourseID;
                iSyllabusID2 = iSyllabusID;
            }
            else
            {
                // If only one period is present, the second IndexOf returns -1 and Substring gets
                // a negative length, which throws ArgumentOutOfRangeException. Non-numeric fields
                // make Convert.ToInt32 throw FormatException.
                iActualUserID = System.Convert.ToInt32(sTemp.Substring(7, (iPeriodPosition - 7)));
                int iSlicePos = iPeriodPosition + 1;
                iPeriodPosition = sTemp.IndexOf(".", iSlicePos);
                iCourseID2 = System.Convert.ToInt32(sTemp.Substring(iSlicePos, (iPeriodPosition - iSlicePos)));
                iSlicePos = iPeriodPosition + 1;
                iSyllabusID2 = System.Convert.ToInt32(sTemp.Substring(iSlicePos));
            }
            // Permission is checked against the course parsed from the selector, not the session's
            // course, so a selector naming another course is judged on that course.
            if (!isThisUserPermittedAccessToGradesInCourse(iCourseID2, userHash, responseBodyArrayList))
            {
                AppendHtmlTotalFeedbackMessage("Access to Grades Denied", "You are not authorized to submit grades in this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);
                return;
            }
            bool bInCourse = false;
            // Registration takes two lookups: the course's roster ID, then a row pairing that
            // roster with the student. If the course has no row, iRosterID stays -1 and the second
            // query runs with -1.
            sCommand = ("select RosterID from Courses where CourseID = " + iCourseID2);
            object o = SubmitSqlExecuteScalar(sCommand, userHash);
            if (o != null)
            {
                iRosterID = (int)o;
            }
            // Only whether ExecuteScalar returns a value matters here. The first column's contents
            // are never read.
            sCommand = ("select * from Rosters where RosterID = " + iRosterID + " and UserID = " + iActualUserID);
            o = SubmitSqlExecuteScalar(sCommand, userHash);
            if (o != null)
            {
                bInCourse = true;
            }
            if (!bInCourse)
            {
                AppendHtmlTotalFeedbackMessage("Access to Grades Denied", "The grades cannot be listed because the person whose", "grades you are asking to see is not registered in your course.", "", "", userHash, responseBodyArrayList);
                return;
            }
            sEmailAddress = GetEmailAddressForUser(iActualUserID, userHash, responseBodyArrayList);
            // These five lists are filled in step, so index k in each describes the same
            // assignment. Note the argument order: event types come second, before template IDs.
            ArrayList assignmentIDs = new ArrayList();
            ArrayList assignmentTemplateIDs = new ArrayList();
            ArrayList assignmentItemIDs = new ArrayList();
            ArrayList assignmentWeights = new ArrayList();
            ArrayList assignmentEventTypes = new ArrayList();
            // When collecting fails, this method returns without drawing anything of its own.
            if (!collectAssignmentsIntoArrayLists(iSyllabusID2, assignmentIDs, assignmentEventTypes, assignmentTemplateIDs, assignmentItemIDs, assignmentWeights, userHash, responseBodyArrayList))
            {
                return;
            }
            ArrayList nameLastArrayList = new ArrayList();
            ArrayList nameFirstArrayList = new ArrayList();
            ArrayList nameClassNameArrayList = new ArrayList();
            ArrayList nameServiceNameArrayList = new ArrayList();
            ArrayList supportGroupArrayList = new ArrayList();
            ArrayList extraCreditArrayList = new ArrayList();
            ArrayList ticketArrayList = new ArrayList();
            // Only entry 0 of each user-info list is read below, so the fill must produce at least
            // one row for this student; on an empty list the ArrayList indexer throws
            // ArgumentOutOfRangeException.
            Roster roster2 = new Roster();
            roster2.fillUserInfoArrayListsForIndividual(iActualUserID, nameLastArrayList, nameFirstArrayList, nameClassNameArrayList, nameServiceNameArrayList, supportGroupArrayList, extraCreditArrayList, ticketArrayList, responseBodyArrayList, userHash);
            string sFillColor2 = (string)userHash["FillColor2"];
            // Parallel lists for the student's grade records, filled later by
            // fillRecordsArrayListsForStudentWithMostRecentRecord. Index j in each list refers to
            // the same record. This method reads only the IDs, times, letter grades and text
            // labels.
            ArrayList gradeIDs = new ArrayList();
            ArrayList gradeTimes = new ArrayList();
            ArrayList gradeComments = new ArrayList();
            ArrayList gradeLetterGrades = new ArrayList();
            ArrayList gradeAssignWeights = new ArrayList();
            ArrayList gradeAssignTypes = new ArrayList();
            ArrayList gradeEventLabels = new ArrayList();
            ArrayList gradeTextLabels = new ArrayList();
            ArrayList gradeFlagged = new ArrayList();
            AppendHtmlHeading("Individual Grades", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            string sFirstName = (string)nameFirstArrayList[0];
            string sLastName = (string)nameLastArrayList[0];
            string sTicketForEmailLink = (string)ticketArrayList[0];
            string sMyGroup = (string)nameServiceNameArrayList[0];
            // The identity block is a borderless white table of label/value rows: name, then
            // ticket and e-mail when present, then course.
            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", "ffffff", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Name:", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            string sTemp2 = ConvertHtmlHexCodesToChars(sFirstName, false) + " " + ConvertHtmlHexCodesToChars(sLastName, false);
            // The service name is appended in quotes only when it is non-empty, giving First Last
            // -- "group".
            if (sMyGroup.CompareTo("") != 0)
            {
                sTemp2 = (sTemp2 + " -- \"" + sMyGroup + "\"");
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp2, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            // A ticket that is empty or a single space counts as absent, and its row is left out.
            if ((sTicketForEmailLink.CompareTo("") != 0) && (sTicketForEmailLink.CompareTo(" ") != 0))
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket:", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                sTemp2 = ConvertHtmlHexCodesToChars(sTicketForEmailLink, false);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp2, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            // The address is used twice in the anchor, once as the mailto target and once as the
            // visible text.
            if (sEmailAddress.CompareTo("") != 0)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "E-mail:", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                sTemp2 = ("<a href=\"mailto:" + ConvertHtmlHexCodesToChars(sEmailAddress, false) + "\">" + ConvertHtmlHexCodesToChars(sEmailAddress, false) + "</a>");
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp2, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Course:", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // The course shown is the parsed course, which may differ from the session's course.
            string sTemp3 = ("" + iCourseID2);
            sTemp2 = GetCourseNameAndTitle(ConvertHtmlHexCodesToChars(sTemp3, false), userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp2, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            // The two hints refer to the links built into the grade cells further down.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To change a grade listed below, click it, and the grading form will appear.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ungraded submissions have a <i>Grade Me</i> trigger you can click to assign a grade.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // The grade table is given width 610, with five columns whose widths 210+125+70+70+125
            // sum to 600. Every data row and the closing row emit exactly five cells so they line
            // up under these headings.
            BeginHtmlSizedTable(true, 1, 0, 2, 0, "610", sFillColor2, responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "210", null);
            AppendHtmlReversedLabel("Assignment", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "125", null);
            AppendHtmlReversedLabel("Grade", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
            AppendHtmlReversedLabel("Weight", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
            AppendHtmlReversedLabel("% of Final", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "125", null);
            AppendHtmlReversedLabel("Date", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            // iGradeID and iGradeLabelID carry each record-search result from the match loop into
            // the row-building code.
            int iGradeID = -1;
            int iGradeLabelID = -1;
            bool okFetch = false;
            string sGradeGradeLabels = null;
            string sGradeTimes = null;
            string sLetterGrade = null;
            string sGradeTotalLabels = null;
            // Records are fetched for the parsed student, course and syllabus. On failure, the
            // grade table is closed before the error frame so the markup stays balanced, and the
            // options menu is still appended.
            okFetch = fillRecordsArrayListsForStudentWithMostRecentRecord(iActualUserID, iCourseID2, iSyllabusID2, gradeIDs, gradeTimes, gradeLetterGrades, gradeComments, gradeAssignWeights, gradeAssignTypes, gradeEventLabels, gradeTextLabels, gradeFlagged, responseBodyArrayList, userHash);
            if (!okFetch)
            {
                ConcludeHtmlTable(responseBodyArrayList, true);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlHeading("Individual Grading Problem", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Could not fill records ArrayLists for the student named", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFirstName, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Please report this problem to your Serf system staff.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }
            int iExtraCredit = 0;
            int iThisAssignWeight = 0;
            string sAssignTitleString = "";
            string sTempString = "";
            int iThisPointsValue = 0;
            int iApplicableAssignEventType = 0;
            int iFinalGrade = 0;
            int iFinalMaxGrade = 0;
            bool bAverageComputedFromPartialData = false;
            int iOverallWeight = 0;
            long lSecondsTemp;
            // The first pass sums every assignment's weight, graded or not, so the "% of Final"
            // column shows each assignment's share of the whole syllabus. For example, weights 10,
            // 30 and 60 give a total of 100.
            for (int i = 0; i < assignmentIDs.Count; i++)
            {
                iExtraCredit = (int)assignmentWeights[i];
                iOverallWeight += iExtraCredit;
            }
            for (int k = 0; k < assignmentIDs.Count; k++)
            {
                // In this loop, iApplicableAssignEventType takes the assignment ID,
                // iThisAssignWeight takes the event type code, and iExtraCredit takes the weight.
                iApplicableAssignEventType = (int)assignmentIDs[k];
                iThisAssignWeight = (int)assignmentEventTypes[k];
                iExtraCredit = (int)assignmentWeights[k];
                bool bFoundMatch = false;
                int j = -1;
                // Linear search for the first grade record whose ID equals this assignment's ID.
                // Running past the end stops the loop with both results set to -1, meaning no
                // record. Once a match is found, later records with the same ID are not looked at.
                while (bFoundMatch == false)
                {
                    j++;
                    if (j >= gradeIDs.Count)
                    {
                        iGradeID = -1;
                        iGradeLabelID = -1;
                        bFoundMatch = true;
                    }
                    else
                    {
                        int iGradeIDTemp = (int)gradeIDs[j];
                        if (iGradeIDTemp == iApplicableAssignEventType)
                        {
                            iGradeID = iGradeIDTemp;
                            iGradeLabelID = j;
                            bFoundMatch = true;
                        }
                    }
                }
                // Reset for each assignment so that a text label left over from an earlier record
                // cannot turn an unmatched assignment into Grade Me.
                sGradeTotalLabels = "";
                string sGradeDateString = "&nbsp;";
                if (iGradeLabelID != -1)
                {
                    // gradeTimes entries are unboxed as long, so the fill must store long values.
                    // The date cell stays a non-breaking space when there is no record.
                    lSecondsTemp = (long)gradeTimes[iGradeLabelID];
                    JavaDate JavaDateTemp = new JavaDate(lSecondsTemp);
                    sGradeDateString = SerfDateString(JavaDateTemp.getTime(), true, false);
                }
                // Only a record that matches this assignment adds to the totals. A non-empty
                // letter adds the weight to the maximum and adds points times weight to the earned
                // total. Example: letters worth 4 and 3 points on weights 10 and 30 give
                // iFinalGrade 4*10+3*30 = 130 and iFinalMaxGrade 40.
                if (iGradeID == iApplicableAssignEventType)
                {
                    sLetterGrade = (string)gradeLetterGrades[iGradeLabelID];
                    if (sLetterGrade == null)
                    {
                        sLetterGrade = "";
                    }
                    sGradeTotalLabels = (string)gradeTextLabels[iGradeLabelID];
                    if (sLetterGrade.CompareTo("") != 0)
                    {
                        iFinalMaxGrade += iExtraCredit;
                        // computePointsForGrade returns -1 for a letter it cannot score. That ends
                        // the whole page after the grade table is closed, so no final grade is
                        // drawn from a partial sum.
                        iThisPointsValue = computePointsForGrade(sLetterGrade, userHash);
                        if (iThisPointsValue != -1)
                        {
                            iFinalGrade += (iThisPointsValue * iExtraCredit);
                            // add possible letter grade points times weight
                        }
                        else
                        {
                            ConcludeHtmlTable(responseBodyArrayList, true);
                            AppendHtmlHeading("Grading Error", true, false, 2, userHash, responseBodyArrayList);
                            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Grading routine could not handle the grade:", true, responseBodyArrayList);
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLetterGrade, true, responseBodyArrayList);
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please report this problem to your Serf system staff.", true, responseBodyArrayList);
                            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                            AppendHtmlBreak(responseBodyArrayList);
                            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                            return;
                        }
                    }
                    // An empty letter, whether stored that way or converted from null above, is
                    // shown as a non-breaking space, and the next check then treats it as
                    // ungraded.
                    if (sLetterGrade.CompareTo("") == 0)
                    {
                        sLetterGrade = "&nbsp;";
                    }
                }
                else
                {
                    sLetterGrade = "&nbsp;";
                }
                // Any blank grade marks the final as incomplete. The event type then picks a
                // placeholder: 5, 9 and 22 show Grade Me when the record has a text label and
                // "..." otherwise; 8 shows "__"; 19, 20, 28 and 29 show "---"; 13 to 18, 23 and 31
                // show "--". Any other type keeps the blank.
                if (sLetterGrade.CompareTo("&nbsp;") == 0)
                {
                    bAverageComputedFromPartialData = true;
                    switch (iThisAssignWeight)
                    {
                        case 5:
                        case 9:
                        case 22:
                            {
                                // sGradeTotalLabels is non-empty only when a matching record
                                // carried a text label, so an assignment with no record shows
                                // "..." rather than Grade Me.
                                if ((sGradeTotalLabels != null) && (sGradeTotalLabels.CompareTo("") != 0))
                                {
                                    sLetterGrade = "Grade Me";
                                }
                                else
                                {
                                    sLetterGrade = "...";
                                }
                                break;
                            }
                        case 8:
                            {
                                sLetterGrade = "__";
                                break;
                            }
                        case 19:
                        case 20:
                            {
                                sLetterGrade = "---";
                                break;
                            }
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                        case 17:
                        case 18:
                        case 23:
                        case 31:
                            {
                                sLetterGrade = "--";
                                break;
                            }
                        case 28:
                        case 29:
                            {
                                sLetterGrade = "---";
                                break;
                            }
                    }
                }
                // Every non-blank cell, whether a real grade or a placeholder, becomes a link to
                // this server's grading form. The link carries student, course, syllabus,
                // assignment ID and event type joined by periods. Blank cells get no link.
                if (sLetterGrade.CompareTo("&nbsp;") != 0)
                {
                    sLetterGrade = ("<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?GradeEvent" + iActualUserID + "." + iCourseID2 + "." + iSyllabusID2 + "." + iApplicableAssignEventType + "." + iThisAssignWeight + ">2\">" + sLetterGrade + "</a>");
                }
                BeginHtmlTableRow(responseBodyArrayList);
                // The title defaults to the template ID string. Event types 13 to 18, 23 and 31
                // instead look up an item title from the item ID, and 19, 20, 28 and 29 look up a
                // module title from the template value.
                sAssignTitleString = (string)assignmentTemplateIDs[k];
                sTempString = (string)assignmentItemIDs[k];
                iThisAssignWeight = (int)assignmentEventTypes[k];
                switch (iThisAssignWeight)
                {
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 23:
                    case 31:
                        {
                            sAssignTitleString = GetItemTitle(sTempString, userHash, responseBodyArrayList);
                            break;
                        }
                    case 19:
                    case 20:
                    case 28:
                    case 29:
                        {
                            sAssignTitleString = GetModuleTitle(sAssignTitleString, userHash, responseBodyArrayList);
                            break;
                        }
                }
                // Markup is stripped from the title first, and HTML hex codes are then converted
                // for display.
                sAssignTitleString = StripHtml(sAssignTitleString);
                CreateHtmlTableCell(ConvertHtmlHexCodesToChars(sAssignTitleString, false), true, responseBodyArrayList);
                CreateHtmlTableCell(sLetterGrade, true, responseBodyArrayList);
                CreateHtmlTableCell("" + iExtraCredit, true, responseBodyArrayList);
                // The share is weight / total weight * 100, rounded by RoundFloatToNearestDecimal.
                // For example, weight 1 of total 3 gives 33.33... before rounding. A weight of
                // zero or less, or a total of zero or less, shows "0", which also avoids dividing
                // by zero.
                string sPercentString = "0";
                if (iExtraCredit > 0)
                {
                    if (iOverallWeight > 0)
                    {
                        float fTemp = (float)iExtraCredit;
                        float fOverallTemp = (float)iOverallWeight;
                        float fPercent = (fTemp / fOverallTemp) * 100;
                        string sTempTemp = RoundFloatToNearestDecimal(fPercent);
                        sPercentString = sTempTemp;
                    }
                }
                CreateHtmlTableCell(sPercentString, true, responseBodyArrayList);
                CreateHtmlTableCell(sGradeDateString, true, responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            // With any blank grade the final letter is "I"; otherwise computeLetterGrade turns the
            // weighted earned total and the maximum into a letter.
            if (bAverageComputedFromPartialData) sGradeGradeLabels = "I";
            else
                sGradeGradeLabels = computeLetterGrade(iFinalMaxGrade, iFinalGrade, userHash);
            // The closing row fills the five columns: a blank, the final grade, two blanks, and
            // then either the running average or a blank.
            BeginHtmlTableRow(responseBodyArrayList);
            CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            sTempString = "Final Grade: " + sGradeGradeLabels;
            AppendHtmlReversedLabel(sTempString, true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);
            CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);
            if (bAverageComputedFromPartialData)
            {
                // The running average uses only graded assignments, because ungraded ones added
                // nothing to either total.
                sGradeTimes = computeLetterGrade(iFinalMaxGrade, iFinalGrade, userHash);
                sTempString = "Average: " + sGradeTimes;
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                AppendHtmlReversedLabel(sTempString, true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            }
            else
            {
                CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);
            }
            ConcludeHtmlTableRow(responseBodyArrayList);
            // The grade lists are local to this call and are emptied once all rows are written.
            gradeIDs.Clear();
            gradeTimes.Clear();
            gradeComments.Clear();
            gradeLetterGrades.Clear();
            gradeAssignWeights.Clear();
            gradeAssignTypes.Clear();
            gradeEventLabels.Clear();
            gradeTextLabels.Clear();
            gradeFlagged.Clear();
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlBreak(responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The summary link puts the student ID after a tilde in the query.
            sTempString = "Go to the <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ClassGrades~" + iActualUserID + "\">Class Grades</a> report summary.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Builds the signed-in user's own grade report for the session's course and syllabus, and
        /// refuses to run when either is zero. Each assignment gets a row with title, grade, weight
        /// and percentage share. Column headings repeat on long lists, and after several repeats a
        /// new table starts. Grade cells carry no links, and ungraded work is shown blank. A
        /// closing frame gives the average and final letter, or explains why they cannot be given.
        /// </summary>
        public void listPersonalGrades(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iSyllabusID = (int)userHash["Syllabus"];
            int iCourseID = (int)userHash["Course"];
            int iUserID = (int)userHash["ID"];
            // A zero syllabus or course in the session means the user is not connected. Each case
            // draws its own error page and nothing else.
            if (iSyllabusID == 0)
            {
                DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
                return;
            }
            if (iCourseID == 0)
            {
                DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
                return;
            }
            ArrayList assignmentIDs = new ArrayList();
            ArrayList assignmentTemplateIDs = new ArrayList();
            ArrayList assignmentItemIDs = new ArrayList();
            ArrayList assignmentWeights = new ArrayList();
            ArrayList assignmentEventTypes = new ArrayList();
            // The five assignment lists are filled in step, with event types as the second
            // argument, just as in the individual report.
            if (!collectAssignmentsIntoArrayLists(iSyllabusID, assignmentIDs, assignmentEventTypes, assignmentTemplateIDs, assignmentItemIDs, assignmentWeights, userHash, responseBodyArrayList))
            {
                return;
            }
            ArrayList nameLastArrayList = new ArrayList();
            ArrayList nameFirstArrayList = new ArrayList();
            ArrayList nameClassNameArrayList = new ArrayList();
            ArrayList nameServiceNameArrayList = new ArrayList();
            ArrayList supportGroupArrayList = new ArrayList();
            ArrayList extraCreditArrayList = new ArrayList();
            ArrayList ticketArrayList = new ArrayList();
            Roster roster2 = new Roster();
            // Only entry 0 of each name list is used, so the user must have an info row.
            roster2.fillUserInfoArrayListsForIndividual(iUserID, nameLastArrayList, nameFirstArrayList, nameClassNameArrayList, nameServiceNameArrayList, supportGroupArrayList, extraCreditArrayList, ticketArrayList, responseBodyArrayList, userHash);
            ArrayList gradeIDs = new ArrayList();
            ArrayList gradeTimes = new ArrayList();
            ArrayList gradeComments = new ArrayList();
            ArrayList gradeLetterGrades = new ArrayList();
            ArrayList gradeAssignWeights = new ArrayList();
            ArrayList gradeAssignTypes = new ArrayList();
            ArrayList gradeEventLabels = new ArrayList();
            ArrayList gradeTextLabels = new ArrayList();
            ArrayList gradeFlagged = new ArrayList();
            string sFillColor2 = (string)userHash["FillColor2"];
            AppendHtmlHeading("Personal Grades", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Printed below is a report of the grades in this course", true, responseBodyArrayList);
            // The introduction names the user by first and last name, and then by the service
            // name, which is labelled as the Serf name.
            string sName = (string)nameFirstArrayList[0];
            sName = (sName + " " + (string)nameLastArrayList[0]);
            string sTempString = ("for the work done by " + ConvertHtmlHexCodesToChars(sName, false) + ",");
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
            sName = (string)nameServiceNameArrayList[0];
            sTempString = ("whose Serf name is " + ConvertHtmlHexCodesToChars(sName, false) + ".");
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // The headings come from appendHtmlIndividualGradesTableHeadings. Each row below emits
            // four cells: title, grade, weight and percent.
            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);
            appendHtmlIndividualGradesTableHeadings(userHash, responseBodyArrayList);
            int iOuterTableRowCounter = 0;
            int iInnerTableRowCounter = 0;
            int iGradeID = -1;
            int iGradeLabelID = -1;
            int iExtraCredit = 0;
            int iThisAssignWeight = 0;
            string sAssignTitleString = "";
            int iThisPointsValue = 0;
            int iFinalGrade = 0;
            int iFinalMaxGrade = 0;
            bool bAverageComputedFromPartialData = false;
            bool okFetch = false;
            string sGradeGradeLabels = null;
            string sLetterGrade = null;
            // On fetch failure the open table is closed before the message. Unlike the individual
            // report, no options menu follows.
            okFetch = fillRecordsArrayListsForStudentWithMostRecentRecord(iUserID, iCourseID, iSyllabusID, gradeIDs, gradeTimes, gradeLetterGrades, gradeComments, gradeAssignWeights, gradeAssignTypes, gradeEventLabels, gradeTextLabels, gradeFlagged, responseBodyArrayList, userHash);
            if (!okFetch)
            {
                ConcludeHtmlTable(responseBodyArrayList, true);
                AppendHtmlHeading("Personal Grading Problem", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Could not fill records ArrayLists.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please report this problem to your instructor.  This is not your fault.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                return;
            }
            int iOverallWeight = 0;
            for (int i = 0; i < assignmentIDs.Count; i++)
            {
                iExtraCredit = (int)assignmentWeights[i];
                iOverallWeight += iExtraCredit;
            }
            // Long lists are broken up. The outer counter reaches 9 on the row at j=8 and every 9
            // rows after that, and is then reset. If more than three assignments remain from j on,
            // the headings are repeated, and every fourth repeat first closes the table and opens
            // a new one. With 12 assignments the headings repeat before j=8, because 12-8=4; with
            // 11 assignments they do not.
            for (int j = 0; j < assignmentIDs.Count; j++)
            {
                iOuterTableRowCounter++;
                if (iOuterTableRowCounter > 8)
                {
                    iOuterTableRowCounter = 0;
                    if ((assignmentIDs.Count - j) > 3)
                    {
                        iInnerTableRowCounter++;
                        if (iInnerTableRowCounter > 3)
                        {
                            iInnerTableRowCounter = 0;
                            ConcludeHtmlTable(responseBodyArrayList, true);
                            AppendHtmlBreak(responseBodyArrayList);
                            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);
                        }
                        appendHtmlIndividualGradesTableHeadings(userHash, responseBodyArrayList);
                    }
                }
                BeginHtmlTableRow(responseBodyArrayList);
                // Titles are chosen by event type as in the individual report, but here they are
                // not stripped of markup before being drawn as a 140-wide reversed label.
                sAssignTitleString = (string)assignmentTemplateIDs[j];
                sTempString = (string)assignmentItemIDs[j];
                iThisAssignWeight = (int)assignmentEventTypes[j];
                switch (iThisAssignWeight)
                {
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 23:
                    case 31:
                        {
                            sAssignTitleString = GetItemTitle(sTempString, userHash, responseBodyArrayList);
                            break;
                        }
                    case 19:
                    case 20:
                    case 28:
                    case 29:
                        {
                            sAssignTitleString = GetModuleTitle(sAssignTitleString, userHash, responseBodyArrayList);
                            break;
                        }
                }
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "140", null);
                AppendHtmlReversedLabel(ConvertHtmlHexCodesToChars(sAssignTitleString, false), true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                // As in the individual report, the search takes the first record whose ID equals
                // the assignment ID, and leaves both results at -1 when none does.
                int iApplicableAssignEventType2 = (int)assignmentIDs[j];
                iExtraCredit = (int)assignmentWeights[j];
                bool bFoundMatch = false;
                int k = -1;
                while (bFoundMatch == false)
                {
                    k++;
                    if (k >= gradeIDs.Count)
                    {
                        iGradeID = -1;
                        iGradeLabelID = -1;
                        bFoundMatch = true;
                    }
                    else
                    {
                        int iGradeIDTemp = (int)gradeIDs[k];
                        if (iGradeIDTemp == iApplicableAssignEventType2)
                        {
                            iGradeID = iGradeIDTemp;
                            iGradeLabelID = k;
                            bFoundMatch = true;
                        }
                    }
                }
                // A matched non-empty letter adds its weight to the maximum and points times
                // weight to the earned total. An unscoreable letter (points -1) closes the table
                // and replaces the rest of the page with a feedback message.
                if (iGradeID == iApplicableAssignEventType2)
                {
                    sLetterGrade = (string)gradeLetterGrades[iGradeLabelID];
                    if (sLetterGrade.CompareTo("") != 0)
                    {
                        iFinalMaxGrade += iExtraCredit;
                        iThisPointsValue = computePointsForGrade(sLetterGrade, userHash);
                        if (iThisPointsValue != -1)
                        {
                            iFinalGrade += (iThisPointsValue * iExtraCredit);
                            // add possible letter grade points times weight
                        }
                        else
                        {
                            ConcludeHtmlTable(responseBodyArrayList, true);
                            AppendHtmlTotalFeedbackMessage("Grading Error", "Grading routine could not handle the grade:", sLetterGrade, "Please report this problem to your Serf system staff.", "", userHash, responseBodyArrayList);
                            return;
                        }
                    }
                    if (sLetterGrade.CompareTo("") == 0)
                    {
                        sLetterGrade = "&nbsp;";
                    }
                }
                else
                {
                    sLetterGrade = "&nbsp;";
                }
                // Blank cells mark the report as partial. Unlike the instructor view, no
                // placeholders or links are produced.
                if (sLetterGrade.CompareTo("&nbsp;") == 0)
                {
                    bAverageComputedFromPartialData = true;
                }
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLetterGrade, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ("" + iExtraCredit), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                string sPercentString = "0";
                if (iExtraCredit > 0)
                {
                    if (iOverallWeight > 0)
                    {
                        float fTemp = (float)iExtraCredit;
                        // The total weight is converted to a string and back to an int, which
                        // leaves the value unchanged. The share is weight / total * 100 as in the
                        // instructor view; for example, 30 of 100 gives 30.
                        string sOverallTemp = "" + iOverallWeight;
                        int iOverallTemp = System.Convert.ToInt32(sOverallTemp);
                        float fPercent = (float)((fTemp / iOverallTemp) * 100);
                        string sTempTemp = RoundFloatToNearestDecimal(fPercent);
                        sPercentString = sTempTemp;
                    }
                }
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPercentString, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlHeading("Final Grade Information", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The average is earned / maximum as floats, a weighted mean of points per unit of
            // weight: 130 / 40 = 3.25. It is computed before the branches, so a zero maximum
            // yields NaN or infinity without throwing. The partial branch shows it only when
            // iFinalMaxGrade is positive. In the all-graded branch every weight was added to the
            // maximum, so it equals the non-zero total weight.
            float fGradeDenominator = (float)iFinalMaxGrade;
            float fGradeNumerator = (float)iFinalGrade;
            float fPointsPercent = fGradeNumerator / fGradeDenominator;
            string sPointsString = RoundFloatToNearestDecimal(fPointsPercent);
            // A zero total weight is checked before the partial case, so a syllabus with no
            // assignments reaches this message.
            if (iOverallWeight == 0)
            {
                sTempString = "Because the combined weights equal zero,";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
                sTempString = "average scores cannot be computed in this course.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
            }
            else if (bAverageComputedFromPartialData)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Your final grade in this course cannot be computed", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "because some of your assignments do not have grades yet.", true, responseBodyArrayList);
                // A projection is offered only when at least one weighted grade exists.
                if (iFinalMaxGrade > 0)
                {
                    sGradeGradeLabels = computeLetterGrade(iFinalMaxGrade, iFinalGrade, userHash);
                    sTempString = "<br>Based on the grades your assignments have received so far,";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
                    sTempString = "your current average in the course is " + sPointsString + "%, and";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
                    sTempString = "your projected final grade in this class is " + sGradeGradeLabels + ".";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
                }
            }
            else
            {
                // This branch means every assignment matched a record with a scoreable letter.
                sGradeGradeLabels = computeLetterGrade(iFinalMaxGrade, iFinalGrade, userHash);
                sTempString = "All of your assignments have been graded.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
                sTempString = "Your average score in the course is " + sPointsString + "%,";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
                sTempString = "and your final grade in this class is " + sGradeGradeLabels + ".";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
            }
            // The pointer to Inspect Assignments closes the frame in every branch.
            sTempString = "<br>Remember to choose the option to <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?InspectAssignments\">Inspect Assignments</a> to see";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
            sTempString = "any comments your instructor may have made about your grades.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // The grade lists are local and are emptied after the report is drawn.
            gradeIDs.Clear();
            gradeTimes.Clear();
            gradeComments.Clear();
            gradeLetterGrades.Clear();
            gradeAssignWeights.Clear();
            gradeAssignTypes.Clear();
            gradeEventLabels.Clear();
            gradeTextLabels.Clear();
            gradeFlagged.Clear();
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
