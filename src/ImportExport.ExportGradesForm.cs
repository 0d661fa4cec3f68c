/*
 * Renders the page where a user picks a course and reviews the column layout settings before
 * asking the server to export that course's grades. The one method works in four steps. It reads
 * the configuration into a local hash and fills every missing setting with a default. It then asks
 * Course for the user's courses. Last, it appends HTML fragments in page order to the response
 * list it was given. Eight data elements (first name, last name, ticket, grade, prefix, suffix,
 * section and academic term) each get the same seven settings, shown as editable fields and a pair
 * of radio buttons. Nothing is exported here: the form only posts the chosen CourseID and the
 * edited settings to Default.aspx with the exportGrades query, and its Begin and Conclude calls
 * nest like tags, so their order matters.
 */
using System;
using System.Web;
using System.Collections;
namespace Serf
{
    public partial class ImportExport : Utility
    {
        /// <summary>
        /// Appends the whole export form to responseBodyArrayList and returns nothing. When
        /// iExportGradesForSpecificCourseID is greater than zero, the form is fixed to that course;
        /// zero or a negative value gives a dropdown of the user's courses instead. userHash
        /// supplies the display settings FillColor1 and ColCellPadding and is passed on to every
        /// helper that takes it. The method stops early, with different amounts of HTML already
        /// appended, when the course lookup returns -1 or finds no courses.
        /// </summary>
        public void displayExportGradesForm(int iExportGradesForSpecificCourseID,
                                            System.Collections.Hashtable userHash,
                                            System.Collections.ArrayList responseBodyArrayList)
        {
            // Holds configuration values for this call only. readCfgFileIntoHash fills it, the
            // reads below take values out of it, and it is cleared before the no-courses return
            // and before the normal end of the method.
            System.Collections.Hashtable cfgHash = new System.Collections.Hashtable();
            //
            // Read the Serf.cfg configuration file to find out if the information we are to include
            // in the grade export is tailored for this system.
            //
            readCfgFileIntoHash(cfgHash, userHash, responseBodyArrayList);
            //
            // Put the cfg file's preferences about what to export into scalar strings for convenience.
            // Use defaults for any that are not configured in the cfg file.
            //
            string sGradesFirstNameExportOrder = (string)cfgHash["GradesFirstNameExportOrder"];
            // A Hashtable returns null for a missing key, so null here means the configuration has
            // no such setting. A key that is present with an empty value keeps its empty string
            // and gets no default. The (string) cast throws InvalidCastException if the stored
            // value is not a string. Every setting except the Justify ones falls back to the text
            // "0".
            if (sGradesFirstNameExportOrder == null)
            {
                // A default is only the starting text of a form field. This method never parses or
                // range-checks any of these settings, so "0" and any configured value are shown
                // exactly as stored.
                sGradesFirstNameExportOrder = "0";
            }
            // Configuration keys carry a "Grades" prefix, as in GradesFirstNameStartColumn, while
            // the matching form field further down drops it, as in FirstNameStartColumn. Keep both
            // spellings in step when adding or renaming a setting.
            string sGradesFirstNameStartColumn = (string)cfgHash["GradesFirstNameStartColumn"];
            if (sGradesFirstNameStartColumn == null)
            {
                sGradesFirstNameStartColumn = "0";
            }
            // Start and end columns are read separately, and nothing here compares them. If the
            // hash holds GradesFirstNameStartColumn "10" and GradesFirstNameEndColumn "5", both
            // are shown unchanged.
            string sGradesFirstNameEndColumn = (string)cfgHash["GradesFirstNameEndColumn"];
            if (sGradesFirstNameEndColumn == null)
            {
                sGradesFirstNameEndColumn = "0";
            }
            // Leader and Terminator default to the text "0", not to an empty string, just like the
            // column settings.
            string sGradesFirstNameLeader = (string)cfgHash["GradesFirstNameLeader"];
            if (sGradesFirstNameLeader == null)
            {
                sGradesFirstNameLeader = "0";
            }
            string sGradesFirstNameTerminator = (string)cfgHash["GradesFirstNameTerminator"];
            if (sGradesFirstNameTerminator == null)
            {
                sGradesFirstNameTerminator = "0";
            }
            // Justify is the only setting in each group whose default is "left". Later, only the
            // value "right" in any letter case selects the right-justify button, so a missing
            // value and "left" end up the same way.
            string sGradesFirstNameJustify = (string)cfgHash["GradesFirstNameJustify"];
            if (sGradesFirstNameJustify == null)
            {
                sGradesFirstNameJustify = "left";
            }
            // LinesToFeed closes the seven-setting group for the first name. If the hash holds
            // only GradesFirstNameStartColumn "1" for this element, the page shows 1 for Starting
            // Column, 0 in the other five text fields, and left justify.
            string sGradesFirstNameLinesToFeed = (string)cfgHash["GradesFirstNameLinesToFeed"];
            if (sGradesFirstNameLinesToFeed == null)
            {
                sGradesFirstNameLinesToFeed = "0";
            }
            // Last name group, read under GradesLastName keys with the same seven suffixes and the
            // same defaults as the first name group.
            string sGradesLastNameExportOrder = (string)cfgHash["GradesLastNameExportOrder"];
            if (sGradesLastNameExportOrder == null)
            {
                sGradesLastNameExportOrder = "0";
            }
            string sGradesLastNameStartColumn = (string)cfgHash["GradesLastNameStartColumn"];
            if (sGradesLastNameStartColumn == null)
            {
                sGradesLastNameStartColumn = "0";
            }
            string sGradesLastNameEndColumn = (string)cfgHash["GradesLastNameEndColumn"];
            if (sGradesLastNameEndColumn == null)
            {
                sGradesLastNameEndColumn = "0";
            }
            string sGradesLastNameLeader = (string)cfgHash["GradesLastNameLeader"];
            if (sGradesLastNameLeader == null)
            {
                sGradesLastNameLeader = "0";
            }
            string sGradesLastNameTerminator = (string)cfgHash["GradesLastNameTerminator"];
            if (sGradesLastNameTerminator == null)
            {
                sGradesLastNameTerminator = "0";
            }
            // As with every Justify setting, a missing value becomes "left" and any other stored
            // text is kept as it is for the later right/left test.
            string sGradesLastNameJustify = (string)cfgHash["GradesLastNameJustify"];
            if (sGradesLastNameJustify == null)
            {
                sGradesLastNameJustify = "left";
            }
            string sGradesLastNameLinesToFeed = (string)cfgHash["GradesLastNameLinesToFeed"];
            if (sGradesLastNameLinesToFeed == null)
            {
                sGradesLastNameLinesToFeed = "0";
            }
            // Ticket group, read under GradesTicket keys. Its values feed the Ticket fields in the
            // third element block of the form.
            string sGradesTicketExportOrder = (string)cfgHash["GradesTicketExportOrder"];
            if (sGradesTicketExportOrder == null)
            {
                sGradesTicketExportOrder = "0";
            }
            string sGradesTicketStartColumn = (string)cfgHash["GradesTicketStartColumn"];
            if (sGradesTicketStartColumn == null)
            {
                sGradesTicketStartColumn = "0";
            }
            string sGradesTicketEndColumn = (string)cfgHash["GradesTicketEndColumn"];
            if (sGradesTicketEndColumn == null)
            {
                sGradesTicketEndColumn = "0";
            }
            string sGradesTicketLeader = (string)cfgHash["GradesTicketLeader"];
            if (sGradesTicketLeader == null)
            {
                sGradesTicketLeader = "0";
            }
            string sGradesTicketTerminator = (string)cfgHash["GradesTicketTerminator"];
            if (sGradesTicketTerminator == null)
            {
                sGradesTicketTerminator = "0";
            }
            string sGradesTicketJustify = (string)cfgHash["GradesTicketJustify"];
            if (sGradesTicketJustify == null)
            {
                sGradesTicketJustify = "left";
            }
            string sGradesTicketLinesToFeed = (string)cfgHash["GradesTicketLinesToFeed"];
            if (sGradesTicketLinesToFeed == null)
            {
                sGradesTicketLinesToFeed = "0";
            }
            // Grade group, read under GradesGrade keys. Because the prefix is "Grades" plus
            // "Grade", the keys read GradesGradeExportOrder and so on, while the form fields read
            // GradeExportOrder.
            string sGradesGradeExportOrder = (string)cfgHash["GradesGradeExportOrder"];
            if (sGradesGradeExportOrder == null)
            {
                sGradesGradeExportOrder = "0";
            }
            string sGradesGradeStartColumn = (string)cfgHash["GradesGradeStartColumn"];
            if (sGradesGradeStartColumn == null)
            {
                sGradesGradeStartColumn = "0";
            }
            string sGradesGradeEndColumn = (string)cfgHash["GradesGradeEndColumn"];
            if (sGradesGradeEndColumn == null)
            {
                sGradesGradeEndColumn = "0";
            }
            string sGradesGradeLeader = (string)cfgHash["GradesGradeLeader"];
            if (sGradesGradeLeader == null)
            {
                sGradesGradeLeader = "0";
            }
            string sGradesGradeTerminator = (string)cfgHash["GradesGradeTerminator"];
            if (sGradesGradeTerminator == null)
            {
                sGradesGradeTerminator = "0";
            }
            string sGradesGradeJustify = (string)cfgHash["GradesGradeJustify"];
            if (sGradesGradeJustify == null)
            {
                sGradesGradeJustify = "left";
            }
            string sGradesGradeLinesToFeed = (string)cfgHash["GradesGradeLinesToFeed"];
            if (sGradesGradeLinesToFeed == null)
            {
                sGradesGradeLinesToFeed = "0";
            }
            // Prefix group, read under GradesPrefix keys, with the same six "0" defaults and a
            // "left" Justify.
            string sGradesPrefixExportOrder = (string)cfgHash["GradesPrefixExportOrder"];
            if (sGradesPrefixExportOrder == null)
            {
                sGradesPrefixExportOrder = "0";
            }
            string sGradesPrefixStartColumn = (string)cfgHash["GradesPrefixStartColumn"];
            if (sGradesPrefixStartColumn == null)
            {
                sGradesPrefixStartColumn = "0";
            }
            string sGradesPrefixEndColumn = (string)cfgHash["GradesPrefixEndColumn"];
            if (sGradesPrefixEndColumn == null)
            {
                sGradesPrefixEndColumn = "0";
            }
            string sGradesPrefixLeader = (string)cfgHash["GradesPrefixLeader"];
            if (sGradesPrefixLeader == null)
            {
                sGradesPrefixLeader = "0";
            }
            string sGradesPrefixTerminator = (string)cfgHash["GradesPrefixTerminator"];
            if (sGradesPrefixTerminator == null)
            {
                sGradesPrefixTerminator = "0";
            }
            string sGradesPrefixJustify = (string)cfgHash["GradesPrefixJustify"];
            if (sGradesPrefixJustify == null)
            {
                sGradesPrefixJustify = "left";
            }
            string sGradesPrefixLinesToFeed = (string)cfgHash["GradesPrefixLinesToFeed"];
            if (sGradesPrefixLinesToFeed == null)
            {
                sGradesPrefixLinesToFeed = "0";
            }
            // Suffix group, read under GradesSuffix keys. It mirrors the Prefix group read just
            // above in keys and defaults.
            string sGradesSuffixExportOrder = (string)cfgHash["GradesSuffixExportOrder"];
            if (sGradesSuffixExportOrder == null)
            {
                sGradesSuffixExportOrder = "0";
            }
            string sGradesSuffixStartColumn = (string)cfgHash["GradesSuffixStartColumn"];
            if (sGradesSuffixStartColumn == null)
            {
                sGradesSuffixStartColumn = "0";
            }
            string sGradesSuffixEndColumn = (string)cfgHash["GradesSuffixEndColumn"];
            if (sGradesSuffixEndColumn == null)
            {
                sGradesSuffixEndColumn = "0";
            }
            string sGradesSuffixLeader = (string)cfgHash["GradesSuffixLeader"];
            if (sGradesSuffixLeader == null)
            {
                sGradesSuffixLeader = "0";
            }
            string sGradesSuffixTerminator = (string)cfgHash["GradesSuffixTerminator"];
            if (sGradesSuffixTerminator == null)
            {
                sGradesSuffixTerminator = "0";
            }
            string sGradesSuffixJustify = (string)cfgHash["GradesSuffixJustify"];
            if (sGradesSuffixJustify == null)
            {
                sGradesSuffixJustify = "left";
            }
            string sGradesSuffixLinesToFeed = (string)cfgHash["GradesSuffixLinesToFeed"];
            if (sGradesSuffixLinesToFeed == null)
            {
                sGradesSuffixLinesToFeed = "0";
            }
            // Section group, read under GradesSection keys.
            string sGradesSectionExportOrder = (string)cfgHash["GradesSectionExportOrder"];
            if (sGradesSectionExportOrder == null)
            {
                sGradesSectionExportOrder = "0";
            }
            string sGradesSectionStartColumn = (string)cfgHash["GradesSectionStartColumn"];
            if (sGradesSectionStartColumn == null)
            {
                sGradesSectionStartColumn = "0";
            }
            string sGradesSectionEndColumn = (string)cfgHash["GradesSectionEndColumn"];
            if (sGradesSectionEndColumn == null)
            {
                sGradesSectionEndColumn = "0";
            }
            string sGradesSectionLeader = (string)cfgHash["GradesSectionLeader"];
            if (sGradesSectionLeader == null)
            {
                sGradesSectionLeader = "0";
            }
            string sGradesSectionTerminator = (string)cfgHash["GradesSectionTerminator"];
            if (sGradesSectionTerminator == null)
            {
                sGradesSectionTerminator = "0";
            }
            string sGradesSectionJustify = (string)cfgHash["GradesSectionJustify"];
            if (sGradesSectionJustify == null)
            {
                sGradesSectionJustify = "left";
            }
            string sGradesSectionLinesToFeed = (string)cfgHash["GradesSectionLinesToFeed"];
            if (sGradesSectionLinesToFeed == null)
            {
                sGradesSectionLinesToFeed = "0";
            }
            // Term group, read under GradesTerm keys. Its form block is headed "Academic Term Data
            // Element", but its field names still use the plain Term prefix.
            string sGradesTermExportOrder = (string)cfgHash["GradesTermExportOrder"];
            if (sGradesTermExportOrder == null)
            {
                sGradesTermExportOrder = "0";
            }
            string sGradesTermStartColumn = (string)cfgHash["GradesTermStartColumn"];
            if (sGradesTermStartColumn == null)
            {
                sGradesTermStartColumn = "0";
            }
            string sGradesTermEndColumn = (string)cfgHash["GradesTermEndColumn"];
            if (sGradesTermEndColumn == null)
            {
                sGradesTermEndColumn = "0";
            }
            string sGradesTermLeader = (string)cfgHash["GradesTermLeader"];
            if (sGradesTermLeader == null)
            {
                sGradesTermLeader = "0";
            }
            string sGradesTermTerminator = (string)cfgHash["GradesTermTerminator"];
            if (sGradesTermTerminator == null)
            {
                sGradesTermTerminator = "0";
            }
            string sGradesTermJustify = (string)cfgHash["GradesTermJustify"];
            if (sGradesTermJustify == null)
            {
                sGradesTermJustify = "left";
            }
            // This is the last of the fifty-six setting reads, eight elements times seven
            // settings. Every one of these variables is non-null from here on, so the ToLower
            // calls on the Justify values below cannot meet null.
            string sGradesTermLinesToFeed = (string)cfgHash["GradesTermLinesToFeed"];
            if (sGradesTermLinesToFeed == null)
            {
                sGradesTermLinesToFeed = "0";
            }
            // FillColor1 comes from the user's settings and stays null if absent. It is passed
            // unchanged to the course table and to every colored field frame.
            string sFillColor1 = (string)userHash["FillColor1"];
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            // The padding is parsed only when the value is present and not empty; otherwise it
            // stays 0. Convert.ToInt32 turns "4" into 4 and accepts surrounding whitespace. It
            // throws FormatException for text such as "4px" and OverflowException for values
            // beyond the int range.
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                iColCellPadding = Convert.ToInt32(sColCellPadding);
            }
            BeginHtmlForm("post", true,
                          "http://" + c.sMyIPAddress +
                          "/Default.aspx?exportGrades",
                          responseBodyArrayList);
            AppendHtmlHeading("Export Grades", true, false, 2,
                              userHash, responseBodyArrayList);
            // This generic field frame encloses the course chooser, the instructions, both Export
            // buttons and all eight element blocks. It is concluded both at the no-courses exit
            // and at the end of the method.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The callee fills coursesArrayList and returns a count. The code below treats -1 as
            // failure and 0 as no courses, and it keeps the list's order when building the
            // dropdown.
            System.Collections.ArrayList coursesArrayList = new System.Collections.ArrayList();
            Course thisCourse = new Course();
            int iNumCoursesPopulated;
            iNumCoursesPopulated =
                thisCourse.createSortedArrayListOfCoursesInvolvedWithThisUser
                    (coursesArrayList, userHash, responseBodyArrayList);
            // On -1 the method returns at once: no further HTML is appended and cfgHash is not
            // cleared on this path.
            if (iNumCoursesPopulated == -1)
            {
                return;
            }
            // The table uses the padding parsed above and FillColor1. It holds either the
            // fixed-course text or the dropdown and is closed by ConcludeHtmlTable after the
            // if/else.
            BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "",
                                sFillColor1, responseBodyArrayList);
            // With zero courses, the method shows three lines of explanation and then closes the
            // cell, row, frame and form itself. It also adds the user's option links, so the page
            // ends without any export fields or Export button.
            if (iNumCoursesPopulated == 0)
            {
                //
                // Zero courses come back if this person has not been instantiated with
                // any courses for which to export grades.
                //
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                               "You are not connected to any courses right now.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                               "If you think you should be, contact your Serf system administrator.",
                               true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                               "Because you are not connected to any courses, you cannot export grades.",
                               true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                ConcludeHtmlForm(true, responseBodyArrayList);
                // The option links are appended after ConcludeHtmlForm at both normal exits, so
                // they sit outside the export form.
                AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
                                                     c.bCenteringDueToSidebar, responseBodyArrayList);
                // Cleared here as well, because this path returns before the cfgHash.Clear at the
                // end.
                cfgHash.Clear();
                return;
            }
            // The test is strictly greater than zero, so an ID of 0, the usual sign of "no course
            // given", and any negative value both lead to the dropdown branch.
            if (iExportGradesForSpecificCourseID > 0)
            {
                //
                // The caller has specified which course they want to export grades for and
                //  we set up the field for that course here.
                //
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                               "You have asked Serf to export the grades for the current course,", true, responseBodyArrayList);
                // The second line of text is built here. For course ID 12 whose full name lookup
                // returns "Biology 101", it reads "which is Biology 101.".
                string sCourseDescription = "which is ";
                int iCourseID = iExportGradesForSpecificCourseID;
                sCourseDescription += GetFullNameOfCourse(iCourseID, userHash, responseBodyArrayList) + ".";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                               sCourseDescription, true, responseBodyArrayList);
                // The given ID is carried as text under the field name CourseID, the same name the
                // dropdown uses, so the post holds a CourseID value in either branch.
                AppendHtmlField(null, 3,
                                "CourseID",
                                iCourseID.ToString(), 0, 0,
                                true,
                                responseBodyArrayList);
            }
            else
            {
                //
                // Display the list of courses for which to export grades in a drop-down menu.
                //
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                               "Pull down the menu and choose the course", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                               "for which you want to export the grades.", true, responseBodyArrayList);
                BeginHtmlDropdownMenu("CourseID", 1, responseBodyArrayList);
                // Each list entry packs a course ID and display text around the nine-character
                // marker "^^^%%%^^^". For "12^^^%%%^^^Biology 101", the ID is "12" and the text is
                // "Biology 101". An entry without the marker makes IndexOf return -1, and then
                // Substring(0, -1) throws ArgumentOutOfRangeException.
                for (int loop = 0; loop < coursesArrayList.Count; loop++)
                {
                    string sCourseDetails = (string)coursesArrayList[loop];
                    int iMarker = sCourseDetails.IndexOf("^^^%%%^^^");
                    string sCourseID = sCourseDetails.Substring(0, iMarker);
                    // Adding 9 skips exactly the marker's nine characters, so changing the marker
                    // also means changing this length.
                    string sCourseText = sCourseDetails.Substring(iMarker + 9);
                    // Only the ID half goes through ConvertHtmlHexCodesToChars before it becomes
                    // the option value; the display text is used as stored.
                    sCourseID = ConvertHtmlHexCodesToChars(sCourseID, false);
                    // Every option is appended with false, so this code marks none of them. The
                    // courses appear in the order the list came back.
                    AppendHtmlDropdownMenu(sCourseText,
                                           sCourseID,
                                           false,
                                           responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
            }
            // Closes the table opened before the zero-course test, in both the fixed-course and
            // dropdown branches.
            ConcludeHtmlTable(responseBodyArrayList, true);

            // The instructions and an Export button appear here, above the settings, and again
            // after the last element. The user can submit with the shown settings without
            // scrolling, and both buttons belong to the same form.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Click the Export button to make Serf export the grade file.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Your Web browser will prompt you to save the file on your computer.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Export", false, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Serf will export the grades according to the export format specified in the Serf", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "configuration file.  Your Serf system staff can preset the data export parameters", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "in your institution's Serf.cfg file. The preset parameters appear in the form", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "below.  Before you click the Export button to export the grades, you can scroll", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "down and modify the parameters if you want to change the export format.", true, responseBodyArrayList);

            // bLeft and bRight are set afresh before each element's radio pair, so one element's
            // choice never carries into the next, and exactly one of them is true each time.
            bool bLeft = false, bRight = false;
            AppendHtmlBreak(responseBodyArrayList);
            // Every element block below has the same layout. A label and a colored frame come
            // first. Then come a row with Export Order, Starting Column and Ending Column, a row
            // with Leader, Terminator and Lines to Feed, and a row with the two Justify radio
            // buttons.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "First Name Data Element", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
            // The second argument of each field is the name the post carries back. Renaming one
            // here changes what the receiving code sees for that setting.
            AppendHtmlField("Export Order", 1,
                            "FirstNameExportOrder",
                            sGradesFirstNameExportOrder, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Starting Column", 1,
                            "FirstNameStartColumn",
                            sGradesFirstNameStartColumn, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Ending Column", 1,
                            "FirstNameEndColumn",
                            sGradesFirstNameEndColumn, 3, 0, true,
                            responseBodyArrayList);
            // No cell or row has been begun in this method since the frame opened, so this pair
            // closes what the frame call left open. The next Begin pair opens the second row.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("Leader", 1,
                            "FirstNameLeader",
                            sGradesFirstNameLeader, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Terminator", 1,
                            "FirstNameTerminator",
                            sGradesFirstNameTerminator, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Lines to Feed", 1,
                            "FirstNameLinesToFeed",
                            sGradesFirstNameLinesToFeed, 3, 0, true,
                            responseBodyArrayList);
            // The second row is closed here, and a third is opened just for the Justify buttons.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // Any value other than "right" after lowercasing checks Left. "RIGHT" checks Right,
            // while "left", "center" and "" all check Left.
            if (sGradesFirstNameJustify.ToLower().CompareTo("right") != 0)
            {
                bLeft = true;
                bRight = false;
            }
            else
            {
                bLeft = false;
                bRight = true;
            }
            // Both buttons share the group name FirstNameJustify, so the browser sends a single
            // value, "left" or "right", for that name.
            AppendHtmlRadioButton("FirstNameJustify",
                                  "left",
                                  bLeft,
                                  "Left Justify",
                                  responseBodyArrayList);
            AppendHtmlRadioButton("FirstNameJustify",
                                  "right",
                                  bRight,
                                  "Right Justify",
                                  responseBodyArrayList);
            // The third cell and row, which hold the radio buttons, get no explicit conclude in
            // this method before the frame is closed here. The same holds for every element block
            // below.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Last name block, with fields LastNameExportOrder through LastNameJustify taken from
            // the GradesLastName values read above.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Last Name Data Element", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
            AppendHtmlField("Export Order", 1,
                            "LastNameExportOrder",
                            sGradesLastNameExportOrder, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Starting Column", 1,
                            "LastNameStartColumn",
                            sGradesLastNameStartColumn, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Ending Column", 1,
                            "LastNameEndColumn",
                            sGradesLastNameEndColumn, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("Leader", 1,
                            "LastNameLeader",
                            sGradesLastNameLeader, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Terminator", 1,
                            "LastNameTerminator",
                            sGradesLastNameTerminator, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Lines to Feed", 1,
                            "LastNameLinesToFeed",
                            sGradesLastNameLinesToFeed, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // Same right/left test as for the first name, applied to the last name's Justify
            // value.
            if (sGradesLastNameJustify.ToLower().CompareTo("right") != 0)
            {
                bLeft = true;
                bRight = false;
            }
            else
            {
                bLeft = false;
                bRight = true;
            }
            AppendHtmlRadioButton("LastNameJustify",
                                  "left",
                                  bLeft,
                                  "Left Justify",
                                  responseBodyArrayList);
            AppendHtmlRadioButton("LastNameJustify",
                                  "right",
                                  bRight,
                                  "Right Justify",
                                  responseBodyArrayList);
            // End of the last name block. The break and label that follow start the ticket block
            // in the same layout.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Ticket block, with fields TicketExportOrder through TicketJustify taken from the
            // GradesTicket values.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Ticket Data Element", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
            AppendHtmlField("Export Order", 1,
                            "TicketExportOrder",
                            sGradesTicketExportOrder, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Starting Column", 1,
                            "TicketStartColumn",
                            sGradesTicketStartColumn, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Ending Column", 1,
                            "TicketEndColumn",
                            sGradesTicketEndColumn, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("Leader", 1,
                            "TicketLeader",
                            sGradesTicketLeader, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Terminator", 1,
                            "TicketTerminator",
                            sGradesTicketTerminator, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Lines to Feed", 1,
                            "TicketLinesToFeed",
                            sGradesTicketLinesToFeed, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // A stored Ticket Justify of "Right" lowercases to "right" and checks the Right
            // button; any other text checks Left.
            if (sGradesTicketJustify.ToLower().CompareTo("right") != 0)
            {
                bLeft = true;
                bRight = false;
            }
            else
            {
                bLeft = false;
                bRight = true;
            }
            AppendHtmlRadioButton("TicketJustify",
                                  "left",
                                  bLeft,
                                  "Left Justify",
                                  responseBodyArrayList);
            AppendHtmlRadioButton("TicketJustify",
                                  "right",
                                  bRight,
                                  "Right Justify",
                                  responseBodyArrayList);
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Grade block, with fields GradeExportOrder through GradeJustify taken from the
            // GradesGrade values.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Grade Data Element", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
            AppendHtmlField("Export Order", 1,
                            "GradeExportOrder",
                            sGradesGradeExportOrder, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Starting Column", 1,
                            "GradeStartColumn",
                            sGradesGradeStartColumn, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Ending Column", 1,
                            "GradeEndColumn",
                            sGradesGradeEndColumn, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("Leader", 1,
                            "GradeLeader",
                            sGradesGradeLeader, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Terminator", 1,
                            "GradeTerminator",
                            sGradesGradeTerminator, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Lines to Feed", 1,
                            "GradeLinesToFeed",
                            sGradesGradeLinesToFeed, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // The same reused flags are set again for the grade element's radio pair.
            if (sGradesGradeJustify.ToLower().CompareTo("right") != 0)
            {
                bLeft = true;
                bRight = false;
            }
            else
            {
                bLeft = false;
                bRight = true;
            }
            AppendHtmlRadioButton("GradeJustify",
                                  "left",
                                  bLeft,
                                  "Left Justify",
                                  responseBodyArrayList);
            AppendHtmlRadioButton("GradeJustify",
                                  "right",
                                  bRight,
                                  "Right Justify",
                                  responseBodyArrayList);
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Prefix block, with fields PrefixExportOrder through PrefixJustify taken from the
            // GradesPrefix values.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Prefix Data Element", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
            AppendHtmlField("Export Order", 1,
                            "PrefixExportOrder",
                            sGradesPrefixExportOrder, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Starting Column", 1,
                            "PrefixStartColumn",
                            sGradesPrefixStartColumn, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Ending Column", 1,
                            "PrefixEndColumn",
                            sGradesPrefixEndColumn, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("Leader", 1,
                            "PrefixLeader",
                            sGradesPrefixLeader, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Terminator", 1,
                            "PrefixTerminator",
                            sGradesPrefixTerminator, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Lines to Feed", 1,
                            "PrefixLinesToFeed",
                            sGradesPrefixLinesToFeed, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // Right/left test for the prefix element.
            if (sGradesPrefixJustify.ToLower().CompareTo("right") != 0)
            {
                bLeft = true;
                bRight = false;
            }
            else
            {
                bLeft = false;
                bRight = true;
            }
            AppendHtmlRadioButton("PrefixJustify",
                                  "left",
                                  bLeft,
                                  "Left Justify",
                                  responseBodyArrayList);
            AppendHtmlRadioButton("PrefixJustify",
                                  "right",
                                  bRight,
                                  "Right Justify",
                                  responseBodyArrayList);
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Suffix block, with fields SuffixExportOrder through SuffixJustify taken from the
            // GradesSuffix values.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Suffix Data Element", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
            AppendHtmlField("Export Order", 1,
                            "SuffixExportOrder",
                            sGradesSuffixExportOrder, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Starting Column", 1,
                            "SuffixStartColumn",
                            sGradesSuffixStartColumn, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Ending Column", 1,
                            "SuffixEndColumn",
                            sGradesSuffixEndColumn, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("Leader", 1,
                            "SuffixLeader",
                            sGradesSuffixLeader, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Terminator", 1,
                            "SuffixTerminator",
                            sGradesSuffixTerminator, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Lines to Feed", 1,
                            "SuffixLinesToFeed",
                            sGradesSuffixLinesToFeed, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // Right/left test for the suffix element.
            if (sGradesSuffixJustify.ToLower().CompareTo("right") != 0)
            {
                bLeft = true;
                bRight = false;
            }
            else
            {
                bLeft = false;
                bRight = true;
            }
            AppendHtmlRadioButton("SuffixJustify",
                                  "left",
                                  bLeft,
                                  "Left Justify",
                                  responseBodyArrayList);
            AppendHtmlRadioButton("SuffixJustify",
                                  "right",
                                  bRight,
                                  "Right Justify",
                                  responseBodyArrayList);
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Section block, with fields SectionExportOrder through SectionJustify taken from the
            // GradesSection values.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Section Data Element", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
            AppendHtmlField("Export Order", 1,
                            "SectionExportOrder",
                            sGradesSectionExportOrder, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Starting Column", 1,
                            "SectionStartColumn",
                            sGradesSectionStartColumn, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Ending Column", 1,
                            "SectionEndColumn",
                            sGradesSectionEndColumn, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("Leader", 1,
                            "SectionLeader",
                            sGradesSectionLeader, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Terminator", 1,
                            "SectionTerminator",
                            sGradesSectionTerminator, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Lines to Feed", 1,
                            "SectionLinesToFeed",
                            sGradesSectionLinesToFeed, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // Right/left test for the section element.
            if (sGradesSectionJustify.ToLower().CompareTo("right") != 0)
            {
                bLeft = true;
                bRight = false;
            }
            else
            {
                bLeft = false;
                bRight = true;
            }
            AppendHtmlRadioButton("SectionJustify",
                                  "left",
                                  bLeft,
                                  "Left Justify",
                                  responseBodyArrayList);
            AppendHtmlRadioButton("SectionJustify",
                                  "right",
                                  bRight,
                                  "Right Justify",
                                  responseBodyArrayList);
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Academic term block, whose fields use the Term prefix, from TermExportOrder through
            // TermJustify.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Academic Term Data Element", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
            AppendHtmlField("Export Order", 1,
                            "TermExportOrder",
                            sGradesTermExportOrder, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Starting Column", 1,
                            "TermStartColumn",
                            sGradesTermStartColumn, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Ending Column", 1,
                            "TermEndColumn",
                            sGradesTermEndColumn, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("Leader", 1,
                            "TermLeader",
                            sGradesTermLeader, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Terminator", 1,
                            "TermTerminator",
                            sGradesTermTerminator, 3, 0, true,
                            responseBodyArrayList);
            AppendHtmlField("Lines to Feed", 1,
                            "TermLinesToFeed",
                            sGradesTermLinesToFeed, 3, 0, true,
                            responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // Right/left test for the term element, the last of the eight.
            if (sGradesTermJustify.ToLower().CompareTo("right") != 0)
            {
                bLeft = true;
                bRight = false;
            }
            else
            {
                bLeft = false;
                bRight = true;
            }
            AppendHtmlRadioButton("TermJustify",
                                  "left",
                                  bLeft,
                                  "Left Justify",
                                  responseBodyArrayList);
            AppendHtmlRadioButton("TermJustify",
                                  "right",
                                  bRight,
                                  "Right Justify",
                                  responseBodyArrayList);
            // Closes the last element frame. The repeated instructions and the second Export
            // button follow inside the generic frame and the form.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Click the Export button to make Serf export the grade file.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Your Web browser will prompt you to save the file on your computer.", true, responseBodyArrayList);
            // This second submit button posts the same form as the first, including any settings
            // the user edited above it.
            AppendHtmlSubmitButton("Export", false, responseBodyArrayList);

            // These conclusions close the generic frame and then the form, in the reverse of the
            // order they were begun near the top.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
                                                 c.bCenteringDueToSidebar, responseBodyArrayList);
            // Empties the configuration hash now that every value has been copied into the form
            // fields.
            cfgHash.Clear();
        }
    }
}
