/*
 * Lets a user pick a syllabus, edit its title and owner, save those edits, and list the events of
 * the syllabus held in the session. Editing takes three requests. The first form posts a
 * SyllabusID to the reconfigureSpecificSyllabus action. That handler reads the syllabus's current
 * owner and title and renders a second form that posts SyllabusID, OwnerID and Title to the
 * reconfigureSyllabus action, which updates the Syllabi row. Every method writes its HTML by
 * appending to responseBodyArrayList and reads settings and the HTTP request from userHash.
 */
using System;
using System.Web;
using System.Collections;
using System.Data.SqlClient;
using static Serf.c;

namespace Serf
{
    public partial class Syllabus : Utility
    {
        /// <summary>
        /// Renders the first form: a menu of syllabi by Title whose chosen SyllabusID is posted to
        /// the reconfigureSpecificSyllabus action.
        /// </summary>
        public void displayReconfigureSyllabusForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlHeading("Reconfigure an Existing Syllabus", true, false, 2, userHash, responseBodyArrayList);

            // A missing or empty ColCellPadding setting gives padding 0, and "4" gives 4;
            // Convert.ToInt32 throws on any other non-numeric text.
            string sCellPadding = (string)userHash["ColCellPadding"];
            int iCellPadding = 0;
            if (sCellPadding != null && sCellPadding.CompareTo("") != 0)
                iCellPadding = Convert.ToInt32(sCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // The form's target URL is built from sMyIPAddress, so the post returns to this host's
            // Default.aspx with the next action in the query string.
            BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?reconfigureSpecificSyllabus", responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                            "Pull down the menu to select the syllabus you want",
                            true, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                            "to reconfigure, then click the Reconfigure button.",
                            true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", sFillColor1, responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                            "Syllabus", false, responseBodyArrayList);
            // Feeds the menu from the Syllabi table, using SyllabusID as the posted value and
            // Title as the visible text, so the form submits a numeric ID.
            AppendHtmlDropdownMenuFedFromTable("SyllabusID", 1, "Syllabi",
                                                "", "",
                                                "SyllabusID", "",
                                                "", "Title",
                                                "", "",
                                                "", "",
                                                "", "",
                                                "", "",
                                                60, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            // The frame is closed before the form, in the reverse of the order they were opened.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }

        //--------------------------------------------------------------------

        public void displayReconfigureSpecificSyllabusForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Reads SyllabusID from the request posted by the first form.
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            string sSyllabusID = request["SyllabusID"];
            Boolean bNullParm = false;
            int iSyllabusID = 0;
            // TryParse runs only after the null and empty checks pass; "12" gives 12, and "12a" or
            // "" makes bNullParm true.
            if (sSyllabusID == null || sSyllabusID.Length == 0 ||
                !Int32.TryParse(sSyllabusID, out iSyllabusID))
            {
                bNullParm = true;
            }
            if (bNullParm == true)
            {
                AppendHtmlTotalFeedbackMessage("Reconfigure a Syllabus",
                       "You left a field blank on the Reconfigure Syllabus page.",
                       "The syllabus was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            //Get ownerID and title of this syllabus.
            string sOwnerID = "";
            string sTitle = "";
            // iSyllabusID has already been parsed as an integer, so only digits and an optional
            // sign reach the query text.
            string cmd = "Select OwnerID, Title from Syllabi where SyllabusID = " + iSyllabusID;
            // If the reader is null or no row matches, sOwnerID and sTitle stay "", and the form
            // is still built with those empty values.
            SqlDataReader reader = SubmitSqlExecuteReader(cmd, true, userHash);
            if (reader != null)
            {
                if (reader.Read())
                {
                    // The int cast expects OwnerID to be stored as an integer, which is turned
                    // into a string for the owner menu below.
                    sOwnerID = "" + (int)reader["OwnerID"];
                    sTitle = (string)reader["Title"];
                    if (sTitle != null)
                        sTitle = sTitle.Trim();
                    else
                        sTitle = "";
                }
                // The reader is closed before any more SQL is sent through the same helper.
                reader.Close();
            }

            AppendHtmlHeading("Reconfigure a Syllabus", true, false, 2, userHash, responseBodyArrayList);

            string sCellPadding = (string)userHash["ColCellPadding"];
            int iCellPadding = 0;
            if (sCellPadding != null && sCellPadding.CompareTo("") != 0)
                iCellPadding = Convert.ToInt32(sCellPadding);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // This form posts SyllabusID, OwnerID and Title to the reconfigureSyllabus action,
            // which is handled by reconfigureSyllabus below.
            BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?reconfigureSyllabus", responseBodyArrayList);

            AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                "You chose to reconfigure the syllabus named",
                true, responseBodyArrayList);
            string sWaste = sTitle + ".";
            AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                sWaste,
                true, responseBodyArrayList);
            // Carries the posted SyllabusID string into the second form so reconfigureSyllabus
            // receives it again.
            AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);

            AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                "Use this menu if you want to change the owner of the syllabus.",
                true, responseBodyArrayList);
            // The owner menu is built from Users rows matching UserType < 4, labelled from
            // LastName, FirstName and SerfName, with sOwnerID passed beside UserID.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users",
                                                "", "",
                                                "UserID", "UserType < 4",
                                                "", "LastName",
                                                ", ", "FirstName",
                                                "--", "SerfName",
                                                "", "",
                                                "UserID", sOwnerID,
                                                60, userHash, responseBodyArrayList);

            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                            "You may change the title of the syllabus by editing the field below.",
                            true, responseBodyArrayList);
            // The title field starts with the trimmed stored title, so spaces at either end are
            // dropped when the form is resubmitted.
            AppendHtmlField("", 1, "Title", sTitle, 40, 80, true, responseBodyArrayList);

            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                            "To register the changes, press the Reconfigure button.",
                            true, responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }

        //---------------------------------------------------------

        public void reconfigureSyllabus(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // All three fields are required. A blank title is rejected here rather than being
            // stored.
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            string sSyllabusID = request["SyllabusID"];
            string sOwnerID = request["OwnerID"];
            string sTitle = request["Title"];
            Boolean bNullParm = false;
            int iSyllabusID = 0;
            int iOwnerID = 0;
            // The `||` chain stops at the first failure. For example, OwnerID "7x" leaves iOwnerID
            // at 0 and shows the blank-field message.
            if (sSyllabusID == null || sSyllabusID.Length == 0 ||
                sOwnerID == null || sOwnerID.Length == 0 ||
                sTitle == null || sTitle.Length == 0 ||
                !Int32.TryParse(sSyllabusID, out iSyllabusID) ||
                !Int32.TryParse(sOwnerID, out iOwnerID))
            {
                bNullParm = true;
            }
            if (bNullParm == true)
            {
                AppendHtmlTotalFeedbackMessage("Reconfigure a Syllabus",
                       "You left a field blank on the Reconfigure Syllabus page.",
                       "The syllabus was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sCmd = null;
            // ConvertCriticalCharsToHtmlHexCodes runs first, and then each single quote is doubled
            // to stay inside the SQL string literal. For example, O'Neil is written as 'O''Neil'.
            // Only the parsed integers are used for OwnerID and SyllabusID.
            sCmd = "update Syllabi set Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()).Replace("'", "''") + "', OwnerID = " + iOwnerID + " where SyllabusID = " + iSyllabusID;
            // The returned row count decides which message is shown. Zero rows means no Syllabi
            // row had that SyllabusID.
            int rowCount = SubmitSQLExecuteNonQuery(sCmd, userHash);

            if (rowCount != 0)
            {
                // The owner name and the title are looked up again after the update, so the
                // message shows the stored title rather than the raw posted text.
                string sOwnerName = GetUserNameToDisplay(sOwnerID.ToString(), userHash, responseBodyArrayList);
                string sTitle2 = GetSyllabusTitle(sSyllabusID.ToString(), userHash, responseBodyArrayList);
                string sLine1 = "Syllabus ";
                // The trailing <p> tag is part of the message text and splits the first line from
                // the owner line when rendered.
                sLine1 = sLine1 + sSyllabusID + " has been updated.<p>";
                string sLine2 = "The user named " + sOwnerName;
                string sLine3 = "now owns the syllabus named " + sTitle2 + ".";
                AppendHtmlTotalFeedbackMessage("Syllabus Modified",
                       sLine1, sLine2,
                       sLine3, "", userHash, responseBodyArrayList);
            }
            else
            {
                string sLine1 = "Syllabus " + sSyllabusID + "does not exist, so it was not updated.<p>";
                AppendHtmlTotalFeedbackMessage("Syllabus Not Modified",
                       sLine1, "", "", "", userHash, responseBodyArrayList);
                return;
            }
        }

        //---------------------------

        public void listSyllabus(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The menu bar and banner are added before the syllabus check, so they appear even
            // when the error page is shown.
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);

            // The cast requires userHash to hold a boxed int under "Syllabus". A value of 0 means
            // no syllabus is connected, and an error is shown instead of running a query.
            int syllabusID = (int)userHash["Syllabus"];
            if (syllabusID == 0)
            {
                DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
                return;
            }

            // Events are sorted by Position so the listing follows syllabus order. syllabusID is
            // an int, so only a number is put into the command.
            string cmd = "Select * from Events where SyllabusID = " + syllabusID + " order by Position";

            SqlDataReader reader = SubmitSqlExecuteReader(cmd, true, userHash);

            if (reader == null)
            {
                // A null reader shows the failing command text itself in the feedback message.
                AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", cmd, "", userHash, responseBodyArrayList);
                return;
            }

            AppendHtmlHeading("Serf Syllabus", true, false, 2, userHash, responseBodyArrayList);

            // The reader's rows are rendered as the "Serf Syllabus" table. The reader stays open
            // until this call returns and is closed just after.
            AppendHtmlDataReader(reader, "Serf Syllabus", true, 16, 4, false, userHash, responseBodyArrayList);

            reader.Close();

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }

    }
}
