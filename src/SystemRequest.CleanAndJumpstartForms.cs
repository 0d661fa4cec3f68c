/*
 * Builds the HTML for two administrator pages, a database cleaner form and a course jumpstart
 * form, by appending fragments in order to the caller's responseBodyArrayList through helper
 * methods that SystemRequest inherits. Both methods take the same path: they read the cell padding
 * and fill colour from userHash, and open a form that posts back to Default.aspx with its own
 * query word. Inside a field frame they write explanatory text, tables of inputs and a submit
 * button. They then close the frame and the form and append the user-type options block. Frame,
 * form and table Begin calls are closed by their Conclude partners in reverse order, so new rows
 * belong between a table's Begin and Conclude.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Data.Sql;
using System.Net.Mail;

namespace Serf
{
  public partial class SystemRequest : Utility
  {
    /// <summary>
    /// Writes the cleaner page: warning text, then three checkbox tables for course objects, users,
    /// and text strings and files, and finally a Clean button. Nothing is deleted here. Only the
    /// form is produced, and the name of each ticked checkbox becomes a key in the post sent to the
    /// ?clean address.
    /// </summary>
    public void displayCleanForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // ColCellPadding is stored as a string in userHash. A missing key yields null from the
      // Hashtable indexer, and the padding then stays at 0.
      string sColCellPadding = (string)userHash["ColCellPadding"];
      int CELLPADDING = 0 ;
      // CompareTo("") != 0 is true only for a non-empty string, so both null and "" leave
      // CELLPADDING at 0. For example, "4" passes this test and becomes 4.
      if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
      {
        // Convert.ToInt32 throws FormatException for text such as "4px" and OverflowException for
        // values above int.MaxValue. Nothing here catches them, so such a setting stops the page
        // build at this point.
        CELLPADDING = (Convert.ToInt32(sColCellPadding));
      }
      // FillColor1 is passed unchanged as the colour argument to each checkbox table. If the key
      // is missing, null is handed straight to BeginHtmlSizedTable.
      string sFillColor1 = (string)userHash["FillColor1"];
      string txt = null;
      // The action URL is an absolute http link built from c.sMyIPAddress. The backup and
      // delete-course links below use the same base, so all of them follow whatever that address
      // holds.
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?clean", responseBodyArrayList);
      AppendHtmlHeading("Serf Database Cleaner", true, false, 2, userHash, responseBodyArrayList);
      // This field frame wraps all the text, tables and the button. It is closed by
      // ConcludeHtmlGenericFieldFrame just before the form is concluded.
      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The purpose of this cleaner utility is to help system admistrators tidy", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the Serf database by deleting objects that are no longer needed to run courses.", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Because there is no \"undo\" for this cleaning process,", true, responseBodyArrayList);
      // txt holds an anchor tag that points at Default.aspx?Backup on the same host as the form
      // action. The text is passed through AppendHtmlText like the plain lines.
      txt = "please <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?Backup\">back up your database</a> before you click the Clean button.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, txt, true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The only way to retrieve cleaned information is to restore it", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "from the backup you make prior to clicking the Clean button.", true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      // Courses are removed through the separate DeleteCourse page, not through this form. The
      // on-screen text says the checklist only targets objects left behind once courses are gone.
      txt = "If you have not already done so, <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteCourse\">delete the courses</a> you no longer want.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, txt, true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The cleaner assumes that you want to retain any courses that you have not deleted.", true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Before you click the Clean button to tidy the database, study carefully", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the following checklist of options, and uncheck anything you do not", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "want deleted.  Serf has checked the recommended options.", true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      // Each checklist row follows one pattern: begin row, begin cell, one checkbox, conclude
      // cell, conclude row. To add an option, copy that five-call block and place it between the
      // table's Begin and Conclude calls.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Clean Objects Related to Courses", true, responseBodyArrayList);
      // All three checklist groups use the same sized-table call with CELLPADDING and sFillColor1,
      // so the groups share one padding and one background.
      BeginHtmlSizedTable(true, 1, 0, CELLPADDING, 0, "", sFillColor1, responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      // When ticked, each checkbox posts the value "Yes" under its name. A standard HTML form post
      // sends nothing for an unticked box, so a missing name is what marks an option as declined.
      // The third argument sets whether the box starts ticked.
      AppendHtmlCheckbox("DeleteSyllabi", "Yes", true, "Delete syllabi not attached to a course", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteRecords", "Yes", true, "Delete records not attached to a syllabus", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteSubmittedFiles", "Yes", true, "Delete submitted files not attached to a syllabus", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteModules", "Yes", true, "Delete modules not attached to a syllabus", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeletePools", "Yes", true, "Delete question pools not attached to a module", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      // The labels trace a parent chain: pools hang on modules, items on pools or syllabi, and
      // diagnoses on items. Each label names the parent whose absence qualifies an object for
      // deletion.
      AppendHtmlCheckbox("DeleteItems", "Yes", true, "Delete items not attached to a pool or syllabus", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteDiagnoses", "Yes", true, "Delete diagnoses not attached to an item", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteCalendars", "Yes", true, "Delete calendars not attached to a course", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteRosters", "Yes", true, "Delete rosters not attached to a course", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteTeams", "Yes", true, "Delete team teaching not attached to a course", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteStyles", "Yes", true, "Delete styles not attached to a course", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteRooms", "Yes", true, "Delete virtual rooms not attached to a course", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteForums", "Yes", true, "Delete discussion forums not attached to a course", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteHistory", "Yes", true, "Delete history logs not attached to a course", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      // Concluding the table before the break and the next caption keeps each group in its own
      // bordered table.
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlBreak(responseBodyArrayList);
      // In this group three boxes start unticked (instructors, assistants and students). An
      // administrator must tick them on purpose before those user deletions are posted.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Clean Users", true, responseBodyArrayList);
      BeginHtmlSizedTable(true, 1, 0, CELLPADDING, 0, "", sFillColor1, responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      // Passing false as the third argument leaves this box clear when the page is first shown.
      // The other two user-removal boxes are set the same way.
      AppendHtmlCheckbox("DeleteInstructors", "Yes", false, "Delete instructors not attached to a course or a team", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteAssistants", "Yes", false, "Delete teaching assistants not assigned to a roster", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteStudents", "Yes", false, "Delete students not enrolled on a roster", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      // Personal calendars sit in the users group but start ticked, like the course-object options
      // above.
      AppendHtmlCheckbox("DeletePersonalCalendars", "Yes", true, "Delete personal calendars not connected to a user", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlBreak(responseBodyArrayList);
      // In the text-cleanup group, all seven boxes pass true and so start ticked.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Clean Text Strings and Text Files", true, responseBodyArrayList);
      BeginHtmlSizedTable(true, 1, 0, CELLPADDING, 0, "", sFillColor1, responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      // DeleteTempText is the only option in this group whose label does not depend on a missing
      // parent object.
      AppendHtmlCheckbox("DeleteTempText", "Yes", true, "Delete temporary text files", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteContentText", "Yes", true, "Delete content from nonexistent syllabi", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteAnswerText", "Yes", true, "Delete student answers to nonexistent syllabus events", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteCommentText", "Yes", true, "Delete instructor comments to nonexistent syllabus events", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteCalendarText", "Yes", true, "Delete entries from nonexistent course calendars", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteUserCalendarText", "Yes", true, "Delete entries from nonexistent user calendars", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlCheckbox("DeleteStyleText", "Yes", true, "Delete entries from nonexistent styles", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlBreak(responseBodyArrayList);
      // The backup reminder is repeated next to the button with the same Backup link target as the
      // earlier warning.
      txt = "Remember to <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?Backup\">back up your database</a> before you click the Clean button.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, txt, true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      // The submit button is the last control inside the frame and the form. Clicking it posts
      // every ticked checkbox above in a single request to the ?clean address.
      AppendHtmlSubmitButton("Clean", false, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      // The form is concluded before the options block, so nothing that block appends is part of
      // the posted form data.
      ConcludeHtmlForm(true, responseBodyArrayList);
      // The options block receives userHash and c.bCenteringDueToSidebar and is appended after the
      // form. The jumpstart method uses the same closing call.
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }

    /// <summary>
    /// Writes the jumpstart page, which collects an owner instructor, course naming fields,
    /// optional object titles, optional import URLs and an optional student logon. It posts them
    /// together to Default.aspx?jumpstart. Like the cleaner, it only builds markup, and it handles
    /// padding and colour exactly as displayCleanForm does.
    /// </summary>
    public void displayJumpstartForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // Same padding rule as the cleaner: null or "" gives 0, numeric text is converted, and
      // non-numeric text makes Convert.ToInt32 throw.
      string sColCellPadding = (string)userHash["ColCellPadding"];
      int CELLPADDING = 0 ;
      if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
      {
        CELLPADDING = (Convert.ToInt32(sColCellPadding));
      }
      string sFillColor1 = (string)userHash["FillColor1"];
      // The action differs from the cleaner's only in the query word. jumpstart is what separates
      // this post from the ?clean post built above.
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?jumpstart", responseBodyArrayList);
      AppendHtmlHeading("Serf Author Jumpstarter", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The purpose of this jumpstart utility is to make it easy for Serf administrators", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to get an instructor set up to begin authoring a course.", true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "By setting the options below, you can create in one easy step", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "a new course, syllabus, calendar, roster, and style, and assign", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "them to an existing instructor or create a new instructor to own them.", true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      // The page offers two ways to name the owner: pick an existing user from the menu, or type a
      // new ticket and names. Both sets of inputs are posted together, and nothing in this form
      // forces the user to fill only one.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Who will own the new course?  Use the menu to select an existing instructor,", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or type a ticket, first name, and last name to create a new instructor.", true, responseBodyArrayList);
      BeginHtmlSizedTable(true, 1, 0, CELLPADDING, 0, "", sFillColor1, responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Existing Instructor", false, responseBodyArrayList);
      // This menu is fed from the Users table with the filter "UserType < 4". It passes UserID and
      // the columns LastName, FirstName and SerfName with the separators ", " and " -- ". The
      // student menu below repeats every argument except the filter.
      AppendHtmlDropdownMenuFedFromTable("Instructor", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
      // The new-instructor inputs are named InstructorTicket, InstructorFirstName and
      // InstructorLastName, and these names become the post keys. The student block below mirrors
      // them with a Student prefix. The ticket field starts with null, while the two name fields
      // start with "".
      AppendHtmlField("New Instructor Ticket", 1, "InstructorTicket", null, 32, 80, true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlField("First Name", 1, "InstructorFirstName", "", 12, 20, true, responseBodyArrayList);
      AppendHtmlField("Last Name", 1, "InstructorLastName", "", 24, 30, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlBreak(responseBodyArrayList);
      // The on-screen text below says the course name is prefix-suffix-section-term. For example,
      // Prefix ENG, Suffix 101, Section 01 and Term F1 would read ENG-101-01-F1.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blanks to give the new course a name and title.", true, responseBodyArrayList);
      BeginHtmlSizedTable(true, 1, 0, CELLPADDING, 0, "", sFillColor1, responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      // All four naming fields sit in one cell of a single row. Their size arguments differ (7, 4,
      // 3, 4) so each box roughly fits its part of the name.
      AppendHtmlField("Prefix", 1, "Prefix", null, 7, 12, true, responseBodyArrayList);
      AppendHtmlField("Suffix", 1, "Suffix", null, 4, 8, true, responseBodyArrayList);
      AppendHtmlField("Section", 1, "Section", null, 3, 8, true, responseBodyArrayList);
      AppendHtmlField("Term", 1, "Term", null, 4, 12, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
      // CourseTitle is the only title field for the course itself. The four title fields in the
      // next table are for the objects created alongside it.
      AppendHtmlField("Title", 1, "CourseTitle", null, 42, 80, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlBreak(responseBodyArrayList);
      // According to this text, the four title fields are optional, and leaving one blank means
      // that object takes the course name as its title.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "When Serf creates the syllabus, calendar, roster, and style for this course, their titles will equal", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the course name (prefix-suffix-section-term), unless you enter a different title in the blanks below.", true, responseBodyArrayList);
      // Each title row pairs a label cell with a field cell. The field names SyllabusTitle,
      // CalendarTitle, RosterTitle and StyleTitle are the keys sent in the post.
      BeginHtmlSizedTable(true, 1, 0, CELLPADDING, 0, "", sFillColor1, responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Syllabus Title", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      // The field label is "" because the caption is written in the neighbouring cell instead.
      AppendHtmlField("", 1, "SyllabusTitle", null, 40, 80, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Calendar Title", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlField("", 1, "CalendarTitle", null, 40, 80, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Roster Title", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlField("", 1, "RosterTitle", null, 40, 80, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Style Title", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlField("", 1, "StyleTitle", null, 40, 80, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlBreak(responseBodyArrayList);
      // The import URLs are plain text fields. This method only collects them and does not check
      // whether they are well formed or reachable.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to import a Serf syllabus, calendar, or style for this course,", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type the URL of the file to be imported in the blanks provided.", true, responseBodyArrayList);
      BeginHtmlSizedTable(true, 1, 0, CELLPADDING, 0, "", sFillColor1, responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Import Syllabus From", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      // SyllabusURL, CalendarURL and StyleURL are the post keys for the three import sources.
      // There is no roster import field.
      AppendHtmlField("", 1, "SyllabusURL", null, 40, 80, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Import Calendar From", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlField("", 1, "CalendarURL", null, 40, 80, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Import Style From", false, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlField("", 1, "StyleURL", null, 40, 80, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlBreak(responseBodyArrayList);
      // The student section mirrors the owner section, so the instructor's own student logon can
      // be chosen or created and placed on the new roster.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to add the instructor's student logon to the new roster, use the menu", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to select the instructor's student logon.  If the instructor has no student logon,", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and you want to create a student logon and add it to the roster for this course,", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type a ticket, first name, and last name to create a new student.", true, responseBodyArrayList);
      BeginHtmlSizedTable(true, 1, 0, CELLPADDING, 0, "", sFillColor1, responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Existing Student", false, responseBodyArrayList);
      // The filter "UserType = 5" makes this menu list a different set of users from the
      // instructor menu's "UserType < 4". All other arguments match that menu.
      AppendHtmlDropdownMenuFedFromTable("Student", 1, "Users", " ", "0", "UserID", "UserType = 5", "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
      // These inputs are named StudentTicket, StudentFirstName and StudentLastName. As in the
      // instructor block, only the ticket starts with null.
      AppendHtmlField("New Student Ticket", 1, "StudentTicket", null, 32, 80, true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlField("First Name", 1, "StudentFirstName", "", 12, 20, true, responseBodyArrayList);
      AppendHtmlField("Last Name", 1, "StudentLastName", "", 24, 30, true, responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlBreak(responseBodyArrayList);
      // The closing text repeats that a single submit creates every object and assigns the
      // identified instructor as owner.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Jumpstart button to create the new course, syllabus, calendar, roster,", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and style and make the instructor you identified become their owner.", true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      // This single Jumpstart button submits every field on the page in one post. Empty text boxes
      // are still included, because an HTML form sends text inputs even when they are blank.
      AppendHtmlSubmitButton("Jumpstart", false, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      // As in the cleaner, the options block is appended after the form has been closed, so its
      // content is not part of the jumpstart post.
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }
  }
}
