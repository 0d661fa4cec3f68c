/*
 * Serves the course discussion forums as HTML. Instructor pages create, rename and delete forums
 * and edit access lists; participant pages list forums, show topics with their responses, take new
 * topics, replies and edits, and build author and date indexes. Each handler reads session values
 * (Course, ID, Level, Command, HttpRequest) from userHash and takes IDs from the dotted command
 * text or from posted fields. It runs SQL against ForumIndex, ForumMembers, ForumContents and
 * ForumStrings and appends markup to responseBodyArrayList through base-class helpers. Entry is
 * decided by userHasAccessToForum, and every message page is drawn by viewForum and
 * appendHtmlForumMessage.
 */
namespace Serf {
using System;
using System.Web;
using System.Collections;
using System.Web.SessionState;
using System.Data.SqlClient;

/// <summary>
/// Declares no fields of its own: all state travels in userHash, in the output list and in the
/// database. Calls therefore depend on one another only through the rows earlier requests stored,
/// such as the ForumMembers rows written by createForum and changeForumAccess and read by
/// userHasAccessToForum.
/// </summary>
public class Forum : Utility {

	public Forum () {
	}

	/* ****************************************************************************
	 *
	 * INSTRUCTOR FORUM METHODS
	 *
	 * ****************************************************************************
	 */

	public void displayInstructorForumMainMenu (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Respecify some user information
		string sFillColor1 = (string) userHash ["FillColor1"];
		// The padding setting arrives as text. A null or empty value leaves the padding at 0,
		// while a non-numeric value makes Convert.ToInt32 throw; the same parse appears on several
		// pages below.
		string sColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if ( ( sColCellPadding != null ) && ( sColCellPadding.CompareTo ("") != 0 ) ) {
			iColCellPadding = Convert.ToInt32 (sColCellPadding);
		}

		// Display a heading
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);

		// Builds the instructor landing page: a heading, a framed explanation, the shared option
		// menu and the per-level options footer. The Begin and Conclude calls are paired and
		// nested, so any block added here must sit between a matching pair.
		AppendHtmlHeading ("Discussion Forum Options", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Discussion Forums enable you to create private", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "discussion areas for use by students enrolled in your course.", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "What would you like to do?  Click one of the options listed below.", true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		displayInstructorForumGenericWhatToDoMenu (userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayInstructorForumMainMenu

	/// <summary>
	/// Appends a one-cell table of seven command links. createForum, deleteForum, renameForum and
	/// changeForumAccess reuse it as the follow-up menu on their result pages, so a link added or
	/// changed here shows on all of them.
	/// </summary>
	public void displayInstructorForumGenericWhatToDoMenu (Hashtable userHash, ArrayList responseBodyArrayList) {
		BeginHtmlSizedTable (true, 1, 0, 12, 0, "", "ffffff", responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);

		// Each link is an absolute http URL to Default.aspx whose query string is a command word
		// such as EnterForums. Handlers like enterForum later read that word, plus any dotted
		// suffix, from userHash["Command"].
		String sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForum\">Create a New Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditForumAccess\">Edit a Forum's Access List</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteForum\">Delete a Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?RenameForum\">Rename a Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumAuthorIndex\">Author Index</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumDateIndex\">Date Index</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
	} // displayInstructorForumGenericWhatToDoMenu

	/// <summary>
	/// Shows the create form, which posts to the createForum command. The form encloses the whole
	/// frame so the Title field and the Create button belong to it, and the form is concluded only
	/// after the frame closes.
	/// </summary>
	public void displayCreateForumForm (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Display a form to gather information and make it the default form
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		BeginHtmlForm ("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?createForum", responseBodyArrayList);

		AppendHtmlHeading ("Create a New Forum", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter a title for the discussion forum you want to create.", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Each one of your forums must have a unique title.", true, responseBodyArrayList);
		// The field name Title must match the key createForum reads from the request, or every
		// submission looks blank.
		AppendHtmlField ("", 1, "Title", null, 40, 80, true, responseBodyArrayList);
		AppendHtmlBreak (responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the forum.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Create", false, responseBodyArrayList);
		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);

		String sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Forum</a>";
		sCommand += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditForumAccess\">Edit a Forum's Access List</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayCreateForumForm

	/// <summary>
	/// Handles the create post. It needs a connected course and a non-empty Title, obtains a new
	/// ForumID, inserts the ForumIndex row, and then inserts a ForumMembers row with access code 2
	/// whose Member is the course ID; that is the everyone-in-the-course setting read by
	/// userHasAccessToForum and displayForumAccessForm. Any failure appends a feedback message and
	/// returns before the result page is drawn.
	/// </summary>
	public void createForum(Hashtable userHash, ArrayList responseBodyArrayList) {

		int iCourseID = (int)userHash["Course"];
		// A Course value of 0 means no course is connected. Every course-bound handler stops at
		// this check with the shared error page before touching any forum data.
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID

		HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];

		string sTitle = hreq ["Title"];
		// A null value (field not posted at all) and an empty string are both treated as a blank
		// form, so the checks below never see a null title.
		if ( (sTitle == null) || ( sTitle.CompareTo ("") == 0 ) ) {
			AppendHtmlTotalFeedbackMessage ("Create a Forum", "A field was left blank on the forum creation form.",
							"The forum cannot be created.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( sTitle == null ) )... 

		// Get the new forum's ID
		int iForumID = GetIdentityForColumnInTable ("ForumIndex", "ForumID", userHash, responseBodyArrayList);
		// The new ID comes from ForumIndex.ForumID through the base-class helper. A result of 0 is
		// taken as failure, and the helper is expected to have written its own message already.
		if (iForumID == 0) {
			return; // Assume error message has been written
		}

		string sSQL;
		int iRowsAffected;

		// insert into ForumIndex values (ForumID, CourseID, 'Title');
		sSQL = "insert into ForumIndex values ("+iForumID+", "+iCourseID+", '"+ ConvertCriticalCharsToHtmlHexCodes (sTitle.ToString()) +"')";
		// The title is stored with critical characters converted to HTML hex codes, and every page
		// decodes it with ConvertHtmlHexCodesToChars before display. Both directions must stay
		// paired, or titles show with raw codes.
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
		if (iRowsAffected == 0) {
			AppendHtmlTotalFeedbackMessage ("Forum Not Created", "An error has occurred.",
							"The forum was not created.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if rows affected == 0

		// Insert a segment into the forum member table
		sSQL = "insert into ForumMembers values ("+iForumID+", 2, "+iCourseID+")";
		// Access code 2 with the course ID as Member opens the forum to everyone in the course.
		// Without this row, users at level 5 and above cannot enter, because userHasAccessToForum
		// admits them only through a code 2 or code 1 row.
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
		// If this second insert fails, the ForumIndex row stays. The forum then exists, but only
		// users below level 5 can enter it until an access list is saved for it.
		if (iRowsAffected == 0) {
			AppendHtmlTotalFeedbackMessage ("Forum Access Not Created", "An error has occurred.", "The new forum's access could not be initialized.",
							"Please report this problem to your Serf administrator.",
							"", userHash, responseBodyArrayList);
			return;
		} // if rows affected == 0

		// Getting the display context
		string sColCellPadding = (string)userHash["ColCellPadding"];
		// Padding for the boxed title comes from the user's display settings. A missing or empty
		// value gives 0.
		int iColCellPadding = 0;
		if ( ( sColCellPadding != null ) && ( sColCellPadding.CompareTo ("") != 0 ) ) {
			iColCellPadding = Convert.ToInt32 (sColCellPadding);
		}
		string sFillColor1 = (string) userHash ["FillColor1"];

		// Displaying response 
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("New Forum Created", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The following forum has been created:", true, responseBodyArrayList);

		// Display the forum's title
		BeginHtmlSizedTable (true, 1, 0, iColCellPadding, 0, "", "ffffff", responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		// Shows the title as posted, not the encoded copy just stored, after passing it through
		// the same decoder used for stored titles.
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars (sTitle, false), true, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		// The follow-up links carry the new ID after a dot, for example EnterForum.42 or
		// editForumAccess.42. enterForum and displayForumAccessForm split that ID off at the first
		// dot.
		string sOutput =
		"You can <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum." + iForumID + "\">enter this forum</a>, " +
		"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?editForumAccess." + iForumID + "\">edit its access list</a>,";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		displayInstructorForumGenericWhatToDoMenu (userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // createForum

	/// <summary>
	/// Lists every forum of every course that shares this course's room in a ForumID dropdown and
	/// posts the choice to deleteForum. With no forums it shows a how-to message instead of an
	/// empty form.
	/// </summary>
	public void displayDeleteForumForm (Hashtable userHash, ArrayList responseBodyArrayList) {
		int iCourseID = (int)userHash["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID

		ArrayList ForumCourseStringArrayList = new ArrayList ();
		ArrayList ForumCourseForumIDArrayList = new ArrayList ();
		// Fills the two lists in parallel, so the title at index i belongs to the ForumID at index
		// i; the dropdown loop below relies on that alignment.
		getCoursesInCurrentRoomIntoForumTitleAndIDArrayLists (ForumCourseStringArrayList, ForumCourseForumIDArrayList, iCourseID, userHash, responseBodyArrayList);
		if (ForumCourseStringArrayList.Count == 0) {
			AppendHtmlTotalFeedbackMessage ("No Forums Exist Yet",
			"No discussion forums exist yet in this course."
			, "To create a forum, scroll down and choose the Forums option,",
			"then select the option to create a forum", "", userHash, responseBodyArrayList);
			return;
		} // if no forums in room

		string sOutput;

		// Display a form to gather information and make it the default form
		BeginHtmlForm ("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?deleteForum", responseBodyArrayList);
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Delete a Forum", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>The following menu contains a list of the discussion forums in this course.", true, responseBodyArrayList);

		// Display menu
		BeginHtmlDropdownMenu ("ForumID", 1, responseBodyArrayList);
		// Each option's value is the numeric ForumID as text and its label the decoded title.
		// deleteForum parses the value back with Convert.ToInt32.
		for (int i=0; i < ForumCourseStringArrayList.Count; i++) {

			int iTempForumID = (int)ForumCourseForumIDArrayList [i];
			AppendHtmlDropdownMenu (iTempForumID.ToString(),(string)ForumCourseStringArrayList[i], false, responseBodyArrayList);

		} // for i
		ConcludeHtmlDropdownMenu (responseBodyArrayList);

		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>Select the forum you want to delete, then click the Delete button.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Delete", false, responseBodyArrayList);
		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);

		sOutput =
		"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Forum</a>" +
		" | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForum\">Create a New Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayDeleteForumForm

	/// <summary>
	/// Deletes the forum chosen in the dropdown. It checks that the ForumID belongs to the
	/// connected course, removes the forum's rows from ForumIndex, ForumMembers, ForumContents and
	/// ForumStrings in that order, and then shows the instructor menu.
	/// </summary>
	public void deleteForum (Hashtable userHash, ArrayList responseBodyArrayList) {
		int iUserLevel = (int)userHash["Level"];
		int iCourseID = (int)userHash ["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID

		HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
		string sForumID = hreq ["ForumID"];
		int iForumID = -1;
		// A null or empty ForumID means the dropdown value never arrived; the forum is left
		// untouched.
		if ( (sForumID == null) || ( sForumID.CompareTo ("") == 0 ) ) {
			AppendHtmlTotalFeedbackMessage ("Edit Access to a Forum", "A field was left blank on the forum selection form.",
							"The forum cannot be edited.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 
		// Convert.ToInt32 throws FormatException if the posted value is not a number, so only
		// values produced by the dropdown are expected here.
		iForumID = Convert.ToInt32 (sForumID);

		// Check user authorization
		string sForumTitle = "";
		// Ownership test: the forum must have a ForumIndex row carrying the connected CourseID. A
		// missing row, or a stored title that trims to empty, leaves sForumTitle empty.
		string sSQL = "select Title from ForumIndex where ForumID = "+iForumID+" and CourseID = "+iCourseID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			sForumTitle = (string)oID;
			sForumTitle = sForumTitle.Trim ();
		} // if oID != null
		// The empty-title refusal applies only to levels above 1, so a level 1 user may delete a
		// forum from any course. For everyone else, a forum whose stored title is blank is refused
		// too.
		if ( ( sForumTitle == "" ) && ( iUserLevel > 1 ) ) {
			AppendHtmlTotalFeedbackMessage ("Delete Forum", "You do not have access to the forum you selected.",
							"Please report this problem to your Serf administrator.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ! authorized 

		// Delete header
		sSQL = "delete from ForumIndex where ForumID = " + iForumID;
		// The four deletes run one after another and their row counts are not checked, so the
		// success page appears even when some tables held no rows for this forum.
		int iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);

		// Delete membership
		sSQL = "delete from ForumMembers where ForumID = " + iForumID;
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);

		// Delete contents
		sSQL = "delete from ForumContents where ForumID = " + iForumID;
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);

		// Delete strings
		sSQL = "delete from ForumStrings where ForumID = " + iForumID;
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);

		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Forum Deleted", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The forum has been deleted.", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "What would you like to do now?", true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		displayInstructorForumGenericWhatToDoMenu (userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // deleteForum 

	/// <summary>
	/// First step of renaming. It shows the same room-wide dropdown as the delete page but posts to
	/// renameForumForm, which then shows the current title for editing.
	/// </summary>
	public void displayRenameForumForm (Hashtable userHash, ArrayList responseBodyArrayList) {
		int iCourseID = (int)userHash["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID

		ArrayList ForumCourseStringArrayList = new ArrayList ();
		ArrayList ForumCourseForumIDArrayList = new ArrayList ();
		getCoursesInCurrentRoomIntoForumTitleAndIDArrayLists (ForumCourseStringArrayList, ForumCourseForumIDArrayList, iCourseID, userHash, responseBodyArrayList);
		if (ForumCourseStringArrayList.Count == 0) {
			AppendHtmlTotalFeedbackMessage ("No Forums Exist Yet",
			"No discussion forums exist yet in this course."
			, "To create a forum, scroll down and choose the Forums option,",
			"then select the option to create a forum", "", userHash, responseBodyArrayList);
			return;
		} // if no forums in room

		// Display a form to gather information and make it the default form
		BeginHtmlForm ("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?renameForumForm", responseBodyArrayList);
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Rename a Forum", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>The following menu contains a list of the discussion forums in this course.", true, responseBodyArrayList);

		// Display menu
		BeginHtmlDropdownMenu ("ForumID", 1, responseBodyArrayList);
		for (int i = 0; i < ForumCourseStringArrayList.Count; i++) {

			int iTempForumID = (int)ForumCourseForumIDArrayList [i];
			AppendHtmlDropdownMenu (iTempForumID.ToString(), (string)ForumCourseStringArrayList[i], false, responseBodyArrayList);

		} // for i
		ConcludeHtmlDropdownMenu (responseBodyArrayList);

		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>Select the forum whose title you want to rename, then click the Rename button.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Rename", false, responseBodyArrayList);
		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);

		String sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Forum</a>";
		sCommand += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForum\">Create a New Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (7, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayRenameForumForm

	/// <summary>
	/// Second step of renaming. It checks that the chosen forum belongs to the connected course,
	/// then shows its current title in an editable Title field and passes the ForumID along,
	/// posting both to renameForum.
	/// </summary>
	public void renameForumForm (Hashtable userHash, ArrayList responseBodyArrayList) {

		int iCourseID = (int)userHash ["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID

		HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
		int iForumID = -1;
		string sForumID = hreq ["ForumID"];
		if ( ( sForumID == null ) || ( sForumID.CompareTo ("") == 0 ) ) {
			AppendHtmlTotalFeedbackMessage ("Edit Access to a Forum", "A field was left blank on the forum selection form.",
							"The forum cannot be edited.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 
		iForumID = Convert.ToInt32 (sForumID);

		// Check user authorization
		string sForumTitle = "";
		string sSQL = "select Title from ForumIndex where ForumID = "+iForumID+" and CourseID = "+iCourseID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			sForumTitle = (string)oID;
			sForumTitle = sForumTitle.Trim ();
		} // if oID != null
		// Here the course check applies at every level, whereas deleteForum and renameForum let
		// users at level 1 past a missing row.
		if (sForumTitle == "") {
			AppendHtmlTotalFeedbackMessage ("Rename a Forum", "You do not have access to the forum you selected.",
							"Please report this problem to your Serf administrator.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ! authorized 

		// Getting display context
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Rename a Discussion Forum", true, false, 2, userHash, responseBodyArrayList);
		string sColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if ( ( sColCellPadding != null ) && ( sColCellPadding.CompareTo ("") != 0 ) ) {
			iColCellPadding = Convert.ToInt32 (sColCellPadding);
		}

		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		BeginHtmlForm ("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?renameForum", responseBodyArrayList);

		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "You chose to rename the forum named", true, responseBodyArrayList);
		string sOutput = sForumTitle + ".";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, true, responseBodyArrayList);
		// Carries the chosen ForumID into the next post under the same field name that renameForum
		// reads.
		AppendHtmlField (null, 3, "ForumID", sForumID.ToString(), 0, 0, true, responseBodyArrayList);

		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "You may change the forum's title by editing the field below.", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Title", sForumTitle, 40, 80, true, responseBodyArrayList);
		AppendHtmlNewParagraph (responseBodyArrayList);

		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "To register the changes, press the Rename button.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Rename", false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // renameForumForm
	
	/// <summary>
	/// Applies the new title. It checks course ownership (waived at level 1 and below), rejects a
	/// title already used by another forum of the same course, then updates ForumIndex.
	/// </summary>
	public void renameForum (Hashtable userHash, ArrayList responseBodyArrayList) {

		int iUserLevel = (int)userHash["Level"];
		int iCourseID = (int)userHash["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID

		HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
		string sForumID = hreq ["ForumID"];
		string sTitle = hreq ["Title"];
		int iForumID = -1;
		if ( (sForumID == null) || ( sForumID.CompareTo ("") == 0 ) || ( sTitle == null ) || ( sTitle.CompareTo ("") == 0 ) ) {
			AppendHtmlTotalFeedbackMessage ("Rename a Forum", "A field was left blank on the forum selection form.",
							"The forum cannot be edited.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 
		iForumID = Convert.ToInt32 (sForumID);

		// Check user authorization
		object oOwner = SubmitSqlExecuteScalar ("select Title from ForumIndex where ForumID = "+iForumID+" and CourseID = "+iCourseID, userHash);
		// A null result means no ForumIndex row for this forum in the connected course. That
		// refuses the rename unless the user is at level 1 or below.
		if ( ( oOwner == null ) && ( iUserLevel > 1 ) ) {
			AppendHtmlTotalFeedbackMessage ("Rename a Forum", "You do not have access to the forum you selected.",
							"Please report this problem to your Serf administrator.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ! authorized 

		// Confirm title is unique
		string sSQL = "Select ForumID from ForumIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes (sTitle.ToString()) + "' and ForumID <> " + iForumID +
			" and CourseID = " + iCourseID;
		// Uniqueness is checked on the encoded form, the same form that is stored. The forum
		// itself is excluded, so resubmitting 'Week 1' for the forum already called 'Week 1' finds
		// only its own row, which the ForumID <> clause drops. The scope is this course only, not
		// the whole room.
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			AppendHtmlTotalFeedbackMessage ("Title Not Unique", "The title was not unique, so the forum cannot be renamed.",
			"Each forum in a class must have a unique name.", "Click your browser's Back button to try again.", "", userHash, responseBodyArrayList);
			return;
		} // if ( oID != null ) 

		// Set the new title
		sSQL = null;
		// The update matches on ForumID alone. Zero rows affected, for example when the forum was
		// deleted between the two posts, ends with the error page.
		sSQL = "update ForumIndex set Title = '"+ ConvertCriticalCharsToHtmlHexCodes (sTitle.ToString()) +"' where ForumID = " + iForumID;
		int iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
		if (iRowsAffected == 0) {
			AppendHtmlTotalFeedbackMessage ("Rename a Forum", "A system problem occured trying to rename the forum.",
							"Please report this to your Serf system staff.", "", "", userHash, responseBodyArrayList);
			return;
		} // if rows affected == 0

		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Forum Renamed", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The forum has been renamed.", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "What would you like to do now?", true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		displayInstructorForumGenericWhatToDoMenu (userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // renameForum 

	/// <summary>
	/// Handles EnterForum.&lt;id&gt; links by taking everything after the first dot as the forum
	/// ID. Without a dot the ID stays -1 and a feedback message is shown; a non-numeric suffix
	/// makes Convert.ToInt32 throw.
	/// </summary>
	public void enterForum (Hashtable userHash, ArrayList responseBodyArrayList) {

		string sCommand = (string) userHash ["Command"];
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iForumID = -1;
		if (iDotLocation != -1) {
			sForumID = sCommand.Substring (iDotLocation+1);
			iForumID = Convert.ToInt32 (sForumID);
		} // if iDotLocation
		if ( iForumID == -1 ) {
			AppendHtmlTotalFeedbackMessage ("Could Not Enter Forum", "The forum ID was null, so the forum could not be entered.", "", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage
		// A suffix of 0 arrives here as 0, which makes enterChosenForum read ForumID from the
		// posted form instead of using it.
		enterChosenForum (iForumID, userHash, responseBodyArrayList);

	} // enterForum
	
	/// <summary>
	/// Lists the room's forums in a dropdown posting to editForumAccess. The posted ForumID is the
	/// last source displayForumAccessForm falls back on when it has neither an argument nor a
	/// dotted command suffix.
	/// </summary>
	public void displayChooseForumToEditAccessForm (Hashtable userHash, ArrayList responseBodyArrayList) {
		int iCourseID = (int)userHash ["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID

		ArrayList ForumCourseStringArrayList = new ArrayList ();
		ArrayList ForumCourseForumIDArrayList = new ArrayList ();
		getCoursesInCurrentRoomIntoForumTitleAndIDArrayLists (ForumCourseStringArrayList, ForumCourseForumIDArrayList, iCourseID, userHash, responseBodyArrayList);
		if (ForumCourseStringArrayList.Count == 0) {
			AppendHtmlTotalFeedbackMessage ("No Forums Exist Yet",
			"No discussion forums exist yet in this course."
			, "To create a forum, scroll down and choose the Forums option,",
			"then select the option to create a forum", "", userHash, responseBodyArrayList);
			return;
		} // if no forums in room

		// Display a form to gather information and make it the default form
		BeginHtmlForm ("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?editForumAccess", responseBodyArrayList);
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Edit Access to a Forum", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>The following menu contains a list of the discussion forums in this course.", true, responseBodyArrayList);

		// Display menu
		BeginHtmlDropdownMenu ("ForumID", 1, responseBodyArrayList);
		for (int i = 0; i < ForumCourseStringArrayList.Count; i++) {

			int iTempForumID = (int)ForumCourseForumIDArrayList [i];
			AppendHtmlDropdownMenu (iTempForumID.ToString(), (string)ForumCourseStringArrayList[i], false, responseBodyArrayList);

		} // for i
		ConcludeHtmlDropdownMenu (responseBodyArrayList);

		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<p>Select the forum whose access list you want to edit, then click the Edit button.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Edit", false, responseBodyArrayList);
		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);

		String sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Forum</a>";
		sCommand += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForum\">Create a New Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayChooseForumToEditAccessForm

	/// <summary>
	/// Despite its name, fills the caller's lists with forums, not courses. It finds every course
	/// in the same room as intCourseID, or only that course when the room ID is 0, then appends
	/// each course's ForumIDs and decoded titles course by course. The lists are appended to, not
	/// cleared, and stay index-aligned; a null reader at either step adds nothing.
	/// </summary>
	public void getCoursesInCurrentRoomIntoForumTitleAndIDArrayLists
		(ArrayList forumTitleArrayList, ArrayList forumIDArrayList, int intCourseID,
		Hashtable userHash, ArrayList responseBodyArrayList) {

		// Getting courses in the room
		ArrayList CoursesInRoomArrayList = new ArrayList ();
		int numRecsFetched = 0;
		Room xRoom = new Room ();
		// The room comes from Room.getRoomIDforCourse; a room ID of 0 is handled as no room, so
		// only the course itself is queried.
		int iRoomID = xRoom.getRoomIDforCourse (intCourseID, userHash, responseBodyArrayList);
		string sSQL = "Select CourseID from Courses where ";
		if (iRoomID == 0) {
			sSQL += "CourseID = " + intCourseID;
		} else {
			sSQL += "RoomID = " + iRoomID;
		}
		// Course IDs are collected completely and this reader is closed before any forum query
		// runs, so no two readers are open at once.
		SqlDataReader dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		int CourseID;
		if (dataReader != null) {
			while (dataReader.Read()) {

				// Get CourseID
				CourseID = (int)dataReader["CourseID"];
				CoursesInRoomArrayList.Add (CourseID);
				numRecsFetched++;

			} // while

			dataReader.Close();

		} // if dataReader

		// Getting forums in the room
		int ForumID = -1;
		string sTitle = "";
		for (int i=0; i < CoursesInRoomArrayList.Count; i++) {

			int iTempCourse = (int)CoursesInRoomArrayList[i];
			sSQL = "Select ForumID, Title from ForumIndex where CourseID = " + iTempCourse;
			dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
			if (dataReader != null) {
				while (dataReader.Read()) {

					ForumID = (int)dataReader["ForumID"];
					forumIDArrayList.Add (ForumID);
					sTitle = (string)dataReader["Title"];
					// Titles are trimmed before decoding; the trimmed, decoded form is what the
					// dropdowns show.
					if (sTitle != null) {
						sTitle = sTitle.Trim ();
					} else {
						sTitle = "";
					} // if title != null
					forumTitleArrayList.Add (ConvertHtmlHexCodesToChars (sTitle, false));

				} // while

				dataReader.Close();

			} // if dataReader

		} // for i
	} // getCoursesInCurrentRoomIntoForumTitleAndIDArrayLists

	/// <summary>
	/// Shows the access editor for one forum. It reads the forum's ForumMembers rows to preset the
	/// Everyone/Individuals radio, the two deny checkboxes and a Yes/No pair per student. It lists
	/// students of every course sharing the room and posts to
	/// ChangeForumAccess.&lt;course&gt;.&lt;forum&gt;.
	/// </summary>
	public void displayForumAccessForm
		(int iForumToEdit, Hashtable userHash, ArrayList responseBodyArrayList) {
		int iCourseID = (int)userHash ["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID

		// Parse out parameters from the command, including the forum's ID
		string sCommand = (string) userHash ["Command"];
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iParamForumID = -1;
		if (iDotLocation != -1) {
			sForumID = sCommand.Substring (iDotLocation+1);
			iParamForumID = Convert.ToInt32 (sForumID);
		} // if iDotLocation
		Roster xRoster = new Roster ();
		int iForumID = 0;
		string sForumTitle = "";
		string sOutput = "";
		string sTempFillColor1 = (string) userHash ["FillColor1"];
		// Priority order: a nonzero argument first, then the command suffix, then the posted
		// field. For example, a command of editForumAccess.17 with iForumToEdit 0 edits forum 17
		// and never looks at the request.
		if (iForumToEdit != 0)
			iForumID = iForumToEdit;
		else if (iParamForumID != -1)
			iForumID = iParamForumID;
		else {
			HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
			sForumID = hreq ["ForumID"];
			if ( (sForumID == null) || ( sForumID.CompareTo ("") == 0 ) ) {
				AppendHtmlTotalFeedbackMessage ("Edit Access to a Forum", "A field was left blank on the forum selection form.",
								"The forum cannot be edited.",
								"", "", userHash, responseBodyArrayList);
				return;
			} // if ( ( systemMessage == null )... 
			iForumID = Convert.ToInt32 (sForumID);
		} // if iForumToEdit

		// Getting the forum's title
		string sSQL = "select Title from ForumIndex where ForumID = "+iForumID+" and CourseID = "+iCourseID;
		// The title is looked up within the connected course. For a forum of another course it
		// stays empty, but the form is still drawn.
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			sForumTitle = (string)oID;
			sForumTitle = sForumTitle.Trim ();
		} // if sForumTitle != null

		// Parse the forum's access list
		int iCourseWideAccess = -1;
		// The defaults describe a forum with no rows: Everyone checked, Individuals and both deny
		// boxes unchecked.
		int iAdminExclusion = -1;
		bool bEveryone = true;
		bool bIndividuals = false;
		bool bAdminsExcluded = false;
		bool bAssistantsExcluded = false;
		Hashtable forumMemberHash = new Hashtable (32);
		string sHashKeyPrefix = "";
		// Each ForumMembers row holds an access code and a Member value. Code 2 is the everyone
		// flag, codes 3 and 4 exclude the instructor and the assistants, and code 1 admits the one
		// user whose ID is in Member.
		sSQL = "select AccessCode, Member from ForumMembers where ForumID = "+iForumID;
		SqlDataReader dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		// A null reader returns with only the early output appended, so no form is drawn.
		if (dataReader == null)
			return;

		while (dataReader.Read()) {

			// Get FM info
			iCourseWideAccess = (int)dataReader ["AccessCode"];
			iAdminExclusion = (int)dataReader["Member"];
			// Rows are read in database order, and the later of a code 2 and a code 1 row decides
			// the radio. changeForumAccess keeps the two from coexisting: it deletes code 2 when
			// saving Individuals and deletes every row before writing code 2.
			if (iCourseWideAccess == 2) {
				bEveryone = true;
				bIndividuals = false;
			} else if (iCourseWideAccess == 3) {
				bAdminsExcluded = true;
			} else if (iCourseWideAccess == 4) {
				bAssistantsExcluded = true;
			} else if (iCourseWideAccess == 1) {
				bIndividuals = true;
				bEveryone = false;
				sHashKeyPrefix = "" + iAdminExclusion;
				// Hashtable.Add throws on a duplicate key, so any earlier entry for the same
				// member is removed first; a member listed twice ends up with one entry.
				forumMemberHash.Remove (sHashKeyPrefix);
				forumMemberHash.Add (sHashKeyPrefix, "Y");
			} // if currentAccessStatus

		} // while

		dataReader.Close ();

		// Parse course rosters
		ArrayList courseRoomCourseIDArrayList = new ArrayList ();
		ArrayList courseRoomRosterIDArrayList = new ArrayList ();
		ArrayList courseRoomCourseStringArrayList = new ArrayList ();
		Room xRoom = new Room ();
		// Courses come from the whole room when the course has one, so students of sibling courses
		// can be admitted individually. The three lists stay index-aligned with one entry per
		// course.
		int iRoomID = xRoom.getRoomIDforCourse (iCourseID, userHash, responseBodyArrayList);
		sSQL = "Select Prefix, Suffix, Sect, Term, Title, CourseID, SyllabusID, RosterID from Courses where ";
		if (iRoomID == 0) {
			sSQL += "CourseID = " + iCourseID;
		} else {
			sSQL += "RoomID = " + iRoomID;
		}
		dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		string sPrefix, sSuffix, sSect, sTerm, sTitle, sRosterTitle;
		int iCourseToAddToRoster, iTempRosterID, iTempSyllabusID;
		if (dataReader != null) {
			while (dataReader.Read()) {

				// Get course info
				sPrefix = (string)dataReader["Prefix"];
				sSuffix = (string)dataReader["Suffix"];
				sSect = (string)dataReader["Sect"];
				sTerm = (string)dataReader["Term"];
				sTitle = (string)dataReader["Title"];
				iCourseToAddToRoster = (int)dataReader["CourseID"];
				courseRoomCourseIDArrayList.Add (iCourseToAddToRoster);
				iTempSyllabusID = (int)dataReader ["SyllabusID"];
				iTempRosterID = (int)dataReader ["RosterID"];
				courseRoomRosterIDArrayList.Add (iTempRosterID);
				// Builds the roster heading from the Courses row, for example ABC-101-2-T1: Title
				// from prefix ABC, suffix 101, section 2 and term T1.
				sRosterTitle = sPrefix+"-"+sSuffix+"-"+sSect+"-"+sTerm+": "+sTitle;
				courseRoomCourseStringArrayList.Add (sRosterTitle);

			} // while

			dataReader.Close();

		} // if dataReader

		// Count students in all courses
		int iStudentCount = 0;
		int iRosterID, iStatus, iMember;
		for (int i = 0; i < courseRoomRosterIDArrayList.Count; i++) {
			iRosterID = (int)courseRoomRosterIDArrayList[i];
			ArrayList userLogInIDArrayList = new ArrayList ();
			ArrayList userNameArrayList = new ArrayList ();
			ArrayList userIDArrayList = new ArrayList ();
			ArrayList userSchoolsArrayList = new ArrayList ();
			ArrayList userDepartmentsArrayList = new ArrayList ();
			ArrayList statusArrayList = new ArrayList ();
			ArrayList userEmailArrayList = new ArrayList ();
			xRoster.fillUserInfoArrayListsForRoster (iRosterID,
				userLogInIDArrayList, userNameArrayList, userIDArrayList, userSchoolsArrayList, userDepartmentsArrayList,
				statusArrayList, userEmailArrayList, responseBodyArrayList, userHash);
			for (int j = 0; j < statusArrayList.Count; j++) {
				iStatus = (int)statusArrayList [j];
				if (iStatus == 5) {
					iStudentCount++;
				} // if iStatus
			} // for j
		} // for i

		string sColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if ( ( sColCellPadding != null ) && ( sColCellPadding.CompareTo ("") != 0 ) ) {
			iColCellPadding = Convert.ToInt32 (sColCellPadding);
		}

		// Display current access list 
		sOutput = "http://" + c.sMyIPAddress + "/Default.aspx?ChangeForumAccess." + iCourseID + "." + iForumID;
		// The target carries both IDs, for example ChangeForumAccess.5.12 for course 5 and forum
		// 12. changeForumAccess compares the course part with the session course before changing
		// anything.
		BeginHtmlForm ("post", true, sOutput, responseBodyArrayList);
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Discussion Forum Access Controller", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This forum enables you to control access to the discussion forum entitled:", true, responseBodyArrayList);
		BeginHtmlSizedTable (true, 1, 0, iColCellPadding, 0, "", "ffffff", responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars (sForumTitle, false), true, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "You may provide access to everyone in the course, and if this course", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "meets in a virtual room, to everyone enrolled in that room, or you can", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "control access by selecting individuals.  What would you like to do?", true, responseBodyArrayList);
		BeginHtmlSizedTable (true, 1, 0, iColCellPadding, 0, "", sTempFillColor1, responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		BeginHtmlSizedTable (true, 0, 0, 1, 0, "", sTempFillColor1, responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		// Both radios share the name AccessRadio, so the post carries either Everyone or
		// Individuals, the exact strings changeForumAccess compares.
		AppendHtmlRadioButton ("AccessRadio", "Everyone", bEveryone, "Provide access to everyone in the course", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlRadioButton ("AccessRadio", "Individuals", bIndividuals, "Restrict access to selected individuals", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "You may deny access to the instructor, or to any teaching assistants", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "who may be assigned to this course, by checking the boxes below.", true, responseBodyArrayList);
		BeginHtmlSizedTable (true, 1, 0, iColCellPadding, 0, "", sTempFillColor1, responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		BeginHtmlSizedTable (true, 0, 0, 1, 0, "", sTempFillColor1, responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		// A checked box posts Yes under DenyInstructor or DenyAssistants. An unchecked box posts
		// nothing, which changeForumAccess turns into an empty string.
		AppendHtmlCheckbox ("DenyInstructor", "Yes", bAdminsExcluded, "Deny Access to the Instructor", false, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlCheckbox ("DenyAssistants", "Yes", bAssistantsExcluded, "Deny Access to Teaching Assistants", false, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Register button when you're ready to record your changes to the forum's access list.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Register", false, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "If you chose to provide access to individuals, click Yes or No", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "to provide or deny access to each student listed below.", true, responseBodyArrayList);

		// Listing the Students
		int iCount = 0;
		// Draws one table per course in the room, walking courses and rosters in the same order
		// changeForumAccess uses to rebuild its list of field names.
		for (int i=0; i < courseRoomRosterIDArrayList.Count; i++) {

			// Fill user info array lists
			iTempRosterID = (int)courseRoomRosterIDArrayList [i];
			ArrayList userLogInIDArrayList = new ArrayList ();
			ArrayList userNameArrayList = new ArrayList ();
			ArrayList userIDArrayList = new ArrayList ();
			ArrayList userSchoolsArrayList = new ArrayList ();
			ArrayList userDepartmentsArrayList = new ArrayList ();
			ArrayList statusArrayList = new ArrayList ();
			ArrayList userEmailArrayList = new ArrayList ();
			xRoster.fillUserInfoArrayListsForRoster (iTempRosterID,
				userLogInIDArrayList, userNameArrayList, userIDArrayList, userSchoolsArrayList, userDepartmentsArrayList,
				statusArrayList, userEmailArrayList, responseBodyArrayList, userHash);

			AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
			string sCourseTitle = "<b>" + (string)courseRoomCourseStringArrayList [i] + "</b>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars (sCourseTitle, false), true, responseBodyArrayList);
			BeginHtmlSizedTable (true, 1, 0, iColCellPadding, 0, "", sTempFillColor1, responseBodyArrayList);
			
			for (int j = 0; j < statusArrayList.Count; j++) {
				iCount++;
				iStatus = (int)statusArrayList [j];
				iMember = (int)userIDArrayList [j];
				// Each student's radio pair is named ID plus the user ID, for example ID57. It is
				// preset to Yes when a code 1 row for that user was read above.
				string sField = "ID"+iMember;
				// Only roster entries with status 5 get a row. changeForumAccess applies the same
				// filter, so both sides agree on which ID fields exist.
				if (iStatus == 5) {
					BeginHtmlTableRow (responseBodyArrayList);
					BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);		
					string sHashKey = "" + iMember;
					string sHashValue = (string)forumMemberHash [sHashKey];
					bool bNoBoxChecked, bYesBoxChecked;
					bYesBoxChecked = false;
					bNoBoxChecked = true;
					if (sHashValue != null) {
						bYesBoxChecked = true;
						bNoBoxChecked = false;
					} // if sValue != null
					AppendHtmlRadioButton (sField, "Yes", bYesBoxChecked, "Yes", responseBodyArrayList);
					AppendHtmlRadioButton (sField, "No", bNoBoxChecked, "No", responseBodyArrayList);
					ConcludeHtmlTableCell (responseBodyArrayList);
					BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
					// The displayed name comes from GetUserNameToDisplay, keyed by the user ID as
					// text, not from the roster's name list.
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, GetUserNameToDisplay (sHashKey, userHash, responseBodyArrayList), false, responseBodyArrayList);
					ConcludeHtmlTableCell (responseBodyArrayList);
					ConcludeHtmlTableRow (responseBodyArrayList);
				} // if iStatus
			} // for j
			
			ConcludeHtmlTable (responseBodyArrayList, true);
			AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		} // for i

		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Register button to make the settings take effect.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Register", false, responseBodyArrayList);
		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);


		sOutput = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForum\">Create a New Forum</a>" +
			" | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Forum</a>" +
			" | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditForumAccess\">Edit a Forum's Access List</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayForumAccessForm

	/// <summary>
	/// Saves the access editor. It parses the course and forum IDs from the command and refuses a
	/// course other than the connected one or a forum that course does not own. It rebuilds the
	/// expected field names, has ParseRequestIntoValuesForNames fill the matching values, and then
	/// rewrites ForumMembers before showing a confirmation.
	/// </summary>
	public void changeForumAccess (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Get ID params from the command
		string sCommand = (string) userHash ["Command"];
		string sForumTitle = "";
		int courseIDofForumsToBeUpdated = (int)userHash ["Course"];
		if (courseIDofForumsToBeUpdated == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID
		int iParamCourseID = -1;
		// For ChangeForumAccess.12.34 the first dot is at 17 and the second at 20. The course text
		// is therefore Substring(18, 2) = 12 and the forum text Substring(21) = 34. With fewer
		// than two dots, both IDs stay -1.
		int iDotLocation = sCommand.IndexOf (".");
		string sCourseID = "";
		int iParamForumID = -1;
		int iDotLocation2 = -1;
		if (iDotLocation != -1) {
			iDotLocation2 = sCommand.IndexOf (".", iDotLocation+1);
		}
		string sForumID = "";
		if ( (iDotLocation != -1) && (iDotLocation2 != -1) ) {
			sCourseID = sCommand.Substring (iDotLocation+1, iDotLocation2-(iDotLocation+1));
			iParamCourseID = Convert.ToInt32 (sCourseID);
			sForumID = sCommand.Substring (iDotLocation2+1);
			iParamForumID = Convert.ToInt32 (sForumID);
		} // if iDotLocation
		// Only the course value is tested here. A missing forum ID stays -1 and is caught by the
		// ownership lookup below, which then finds no row.
		if ( ( iParamCourseID == -1 ) ) {
			AppendHtmlTotalFeedbackMessage ("Access Editing Problem", "The parameters attached to the command from the access form",
			"are null; the forum cannot be edited.", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage
		// The course in the URL must equal the session course, so a form saved after switching to
		// another course is rejected.
		if ( iParamCourseID != courseIDofForumsToBeUpdated ) {
			AppendHtmlTotalFeedbackMessage ("Forum Access Editing Problem", "It seems as though you are trying to edit the access for a course",
							"that you should not be trying to access.",
							"Please report this problem to your Serf administrator.",
							"", userHash, responseBodyArrayList);
			return;
		} // if ( iParamCourseID != courseIDofForumsToBeUpdated )
		string sSQL = "select Title from ForumIndex where ForumID = "+iParamForumID+" and CourseID = "+courseIDofForumsToBeUpdated;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			sForumTitle = (string)oID;
			sForumTitle = sForumTitle.Trim ();
		} else {
			AppendHtmlTotalFeedbackMessage ("Forum Access Editing Problem", "You do not have access to the forum you selected.",
							"Please report this problem to your Serf administrator.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if sForumTitle != null

		// Collect Names and Values
		ArrayList Names = new ArrayList ();
		ArrayList Values = new ArrayList ();
		// The first three names are fixed, and the student loop further down starts at index 3;
		// any name added here must shift that index.
		Names.Add ("AccessRadio");
		Names.Add ("DenyInstructor");
		Names.Add ("DenyAssistants");
		ArrayList courseRoomCourseIDArrayList = new ArrayList ();
		ArrayList courseRoomRosterIDArrayList = new ArrayList ();
		ArrayList courseRoomCourseStringArrayList = new ArrayList ();
		Room xRoom = new Room ();
		int iRoomID = xRoom.getRoomIDforCourse (courseIDofForumsToBeUpdated, userHash, responseBodyArrayList);
		sSQL = "Select Prefix, Suffix, Sect, Term, Title, CourseID, SyllabusID, RosterID from Courses where ";
		if (iRoomID == 0) {
			sSQL += "CourseID = " + courseIDofForumsToBeUpdated;
		} else {
			sSQL += "RoomID = " + iRoomID;
		}
		SqlDataReader dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		string sPrefix, sSuffix, sSect, sTerm, sTitle, sRosterTitle;
		int iCourseToAddToRoster, iTempRosterID, iTempSyllabusID;
		if (dataReader != null) {
			while (dataReader.Read()) {

				// Get course info
				sPrefix = (string)dataReader["Prefix"];
				sSuffix = (string)dataReader["Suffix"];
				sSect = (string)dataReader["Sect"];
				sTerm = (string)dataReader["Term"];
				sTitle = (string)dataReader["Title"];
				iCourseToAddToRoster = (int)dataReader["CourseID"];
				courseRoomCourseIDArrayList.Add (iCourseToAddToRoster);
				iTempSyllabusID = (int)dataReader ["SyllabusID"];
				iTempRosterID = (int)dataReader ["RosterID"];
				courseRoomRosterIDArrayList.Add (iTempRosterID);
				sRosterTitle = sPrefix+"-"+sSuffix+"-"+sSect+"-"+sTerm+": "+sTitle;
				courseRoomCourseStringArrayList.Add (sRosterTitle);

			} // while

			dataReader.Close();

		} // if dataReader

		// Collect Student Values
		int iStatus = -1;
		int iMember = -1;
		for (int i=0; i < courseRoomRosterIDArrayList.Count; i++) {
			int iTempRosterID2 = (int)courseRoomRosterIDArrayList [i];
			ArrayList userLogInIDArrayList = new ArrayList ();
			ArrayList userNameArrayList = new ArrayList ();
			ArrayList userIDArrayList = new ArrayList ();
			ArrayList userSchoolsArrayList = new ArrayList ();
			ArrayList userDepartmentsArrayList = new ArrayList ();
			ArrayList statusArrayList = new ArrayList ();
			ArrayList userEmailArrayList = new ArrayList ();
			// Names are appended in course order and then roster order, the same walk
			// displayForumAccessForm made when it drew the ID fields.
			Roster xRoster = new Roster ();
			xRoster.fillUserInfoArrayListsForRoster (iTempRosterID2,
				userLogInIDArrayList, userNameArrayList, userIDArrayList, userSchoolsArrayList, userDepartmentsArrayList,
				statusArrayList, userEmailArrayList, responseBodyArrayList, userHash);
			for (int j = 0; j < statusArrayList.Count; j++) {
				iStatus = (int)statusArrayList [j];
				if (iStatus == 5) {
					iMember = (int)userIDArrayList [j];
					string sMember = "ID"+iMember;
					Names.Add (sMember);
				} // if iStatus
			} // j
		} // for i

		// Parse Values
		bool boolSuccess = false;
		HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
		// Values is filled to match Names index by index, which the loop below relies on. A false
		// result is taken as a malformed form, and nothing is written.
		boolSuccess = ParseRequestIntoValuesForNames (Values, Names, hreq);
		if (boolSuccess == false) {
			AppendHtmlTotalFeedbackMessage ("Forum Access Editing Problem", "The forum access editing form was incorrectly formatted.",
			"The access cannot be edited.", "", "", userHash, responseBodyArrayList);
			return;
		} // if boolSuccess

		// Commit new access to database 
		string sAccessRadio = hreq ["AccessRadio"];
		// Missing fields become empty strings, so the CompareTo tests below simply fail instead of
		// throwing.
		if (sAccessRadio == null) {
			sAccessRadio = "";
		}
		string sDenyInstructor = hreq ["DenyInstructor"];
		if (sDenyInstructor == null) {
			sDenyInstructor = "";
		}
		string sDenyAssistants = hreq ["DenyAssistants"];
		if (sDenyAssistants == null) {
			sDenyAssistants = "";
		}
		int iRowsAffected = 0;
		// Everyone: every ForumMembers row of the forum is erased, including individual code 1
		// rows. A single code 2 row with the course ID as Member is then written, the same row
		// createForum writes.
		if (sAccessRadio.CompareTo ("Everyone") == 0) {

			// Erase entire table for this forum
			sSQL = "delete from ForumMembers where ForumID = " + iParamForumID;
			iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);

			// Insert everyone flag
			sSQL = "insert into ForumMembers values (" + iParamForumID + ", 2, "+courseIDofForumsToBeUpdated+")";
			iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
			if (iRowsAffected == 0) {
				AppendHtmlTotalFeedbackMessage ("Forum Access Editing Problem", "The access code to admit all course members",
				"could not be set.  Please report this problem", "to your Serf administrator.",
				"", userHash, responseBodyArrayList);
				return;
			} // if rows affected == 0

		} // if sAccessRadio

		// Clear former exclusion flags
		sSQL = "delete from ForumMembers where ForumID = " + iParamForumID + " and AccessCode in (3, 4)";
		// Exclusion rows are always cleared and rewritten from the checkboxes, whichever radio was
		// chosen. When neither radio value arrives, only this part changes.
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);

		// Code 3 blocks users below level 4 and code 4 blocks level 4, as userHasAccessToForum
		// tests. Member again holds the course ID.
		if (sDenyInstructor.CompareTo ("Yes") == 0) {

			// Insert exclude instructor flag
			sSQL = "insert into ForumMembers values (" + iParamForumID + ", 3, "+courseIDofForumsToBeUpdated+")";
			iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
			if (iRowsAffected == 0) {
				AppendHtmlTotalFeedbackMessage ("Forum Access Editing Problem", "The access code to exclude the instructor",
				"could not be set.  Please report this problem", "to your Serf administrator.",
				"", userHash, responseBodyArrayList);
				return;
			} // if rows affected == 0

		} // if sDenyInstructor

		if (sDenyAssistants.CompareTo ("Yes") == 0) {

			// Insert exclude assistants flag
			sSQL = "insert into ForumMembers values (" + iParamForumID + ", 4, "+courseIDofForumsToBeUpdated+")";
			iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
			if (iRowsAffected == 0) {
				AppendHtmlTotalFeedbackMessage ("Forum Access Editing Problem", "The access code to exclude the teaching assistants",
				"could not be set.  Please report this problem", "to your Serf administrator.",
				"", userHash, responseBodyArrayList);
				return;
			} // if rows affected == 0

		} // if sDenyAssistants

		// Individuals: the everyone row is removed, then each listed student's code 1 row is
		// deleted and re-inserted only when that student's field was Yes. Rows for users who are
		// on no current roster are left as they are.
		if (sAccessRadio.CompareTo ("Individuals") == 0) {
			sSQL = "delete from ForumMembers where ForumID = " + iParamForumID + " and AccessCode = 2";
			iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
			for (int i = 3; i < Names.Count; i++) {
				string sName = (string) Names[i];
				// Substring(2) drops the ID prefix, so ID57 becomes 57, which is placed into the
				// SQL as the Member.
				string sMember = "" + sName.Substring (2);
				string sValue = (string) Values [i];
				sSQL = "delete from ForumMembers where ForumID = "+iParamForumID+" and AccessCode = 1 and Member = " + sMember;
				iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
				// The parsed value must equal Yes exactly. Any other value, including No, leaves
				// the student without a row.
				if (sValue.CompareTo ("Yes") == 0) {
					sSQL = "insert into ForumMembers values ("+iParamForumID+", 1, "+sMember+")";
					iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
					if (iRowsAffected == 0) {
						AppendHtmlTotalFeedbackMessage ("Forum Access Editing Problem", "The code to provide access to an individual",
						"could not be set.  Please report this problem", "to your Serf administrator.",
						"", userHash, responseBodyArrayList);
						return;
					} // if rows affected == 0
				} // if sValue
			} // for i
		} // if sAccessRadio

		// Send confirmation message
		string sTempFillColor1 = (string) userHash ["FillColor1"];
		string sColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if ( ( sColCellPadding != null ) && ( sColCellPadding.CompareTo ("") != 0 ) ) {
			iColCellPadding = Convert.ToInt32 (sColCellPadding);
		}
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Forum Access Changed Successfully", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The access to the forum entitled", true, responseBodyArrayList);
		BeginHtmlSizedTable (true, 1, 0, iColCellPadding, 0, "", "ffffff", responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars (sForumTitle, false), true, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "was changed successfully.", true, responseBodyArrayList);
		// The return link uses editForumAccess.<forum>; displayForumAccessForm takes that dotted
		// ID as its second choice.
		string sOutput =
		"You can <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum." + iParamForumID + "\">enter this forum</a>, " +
		"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?editForumAccess." + iParamForumID + "\">return to its access list</a>,";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		displayInstructorForumGenericWhatToDoMenu (userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // changeForumAccess

	/* ****************************************************************************
	 *
	 * DISCUSSION FORUM METHODS
	 *
	 * ****************************************************************************
	 */

	public void displayEnterForumsMainMenu (Hashtable userHash, ArrayList responseBodyArrayList) {
		// Lists the forums the user may enter, numbered, each linking to EnterForum.<id>. The
		// forums come from getCourseForumIDsAndTitlesIntoArrayLists, which covers this course and
		// the other courses of its room and filters them by level and ForumMembers rows; only the
		// filtered lists are used here.
		string sCommand = "";
		int iCourseID = (int)userHash["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID
		int iUserID = (int)userHash["ID"];
		int iLevel = (int)userHash["Level"];
		ArrayList courseForumIDArrayList = new ArrayList ();
		ArrayList courseForumTitleArrayList = new ArrayList ();
		ArrayList userAllowedForumIDArrayList = new ArrayList ();
		ArrayList userAllowedForumTitleArrayList = new ArrayList ();
		getCourseForumIDsAndTitlesIntoArrayLists (iCourseID, iUserID, iLevel,
		courseForumIDArrayList, courseForumTitleArrayList, userAllowedForumIDArrayList,
		userAllowedForumTitleArrayList, userHash, responseBodyArrayList);

		// Fill context values
		string sFillColor1 = (string) userHash ["FillColor1"];
		string sColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if ( ( sColCellPadding != null ) && ( sColCellPadding.CompareTo ("") != 0 ) ) {
			iColCellPadding = Convert.ToInt32 (sColCellPadding);
		}
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);

		// Output some text about the forums
		AppendHtmlHeading ("Discussion Forums", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Welcome to the Discussion Forums, which enable you to participate", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "in private discussion areas to which you have been provided access.", true, responseBodyArrayList);
		// When nothing is allowed, users below level 5 see a plain no-forums line. Level 5 and
		// above see wording about waiting for an instructor to set one up.
		if (userAllowedForumIDArrayList.Count == 0) {
			AppendHtmlBreak (responseBodyArrayList);
			if (iLevel < 5)
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "This course has no discussion forums yet.", true, responseBodyArrayList);
			else {
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Your course does not have any discussion forums that you can", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "enter right now.  In the future, if your instructor sets up", true, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "a discussion forum for you, its name will appear here.", true, responseBodyArrayList);
			} // if iLevel
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please scroll down for other options available to you now.", true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
		} else {

			// Output forum list table 
			AppendHtmlBreak (responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The following list shows the names of the discussion forums available to you now.", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the name of a forum to enter it, or scroll down for other options.", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer (10, userHash, responseBodyArrayList);
			BeginHtmlSizedTable (true, 1, 0, 8, 0, "", "ffffff", responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);

			// Output forum list rows
			BeginHtmlSizedTable (true, 0, 0, 0, 0, "", "ffffff", responseBodyArrayList);
			for (int i = 0; i < userAllowedForumIDArrayList.Count; i++) {
				int iForumID = (int)userAllowedForumIDArrayList[i];
				BeginHtmlTableRow (responseBodyArrayList);
				// Row numbers start at 1; for example, the third allowed forum is shown as
				// 3.&nbsp; before its link.
				sCommand = (i+1) + ".&nbsp;";
				BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, false, responseBodyArrayList);
				ConcludeHtmlTableCell (responseBodyArrayList);
				BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
				sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum." + iForumID +
				"\">" + ConvertHtmlHexCodesToChars ((string) userAllowedForumTitleArrayList[i], false) + "</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, false, responseBodyArrayList);
				ConcludeHtmlTableCell (responseBodyArrayList);
				ConcludeHtmlTableRow (responseBodyArrayList);
			} // for i
			ConcludeHtmlTable (responseBodyArrayList, true);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		} // if userAllowedForumIDArrayList == 0

		// Output other options
		if (iLevel < 5) {
			sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForum\">Create a New Forum</a> | " +
						   "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditForumAccess\">Edit a Forum's Access List</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		} // if iLevel
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumAuthorIndex\">Author Index</a> | " +
		"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumDateIndex\">Date Index</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayEnterForumsMainMenu

	/// <summary>
	/// Fills two pairs of index-aligned lists: first all forums of intCourseID followed by forums
	/// of the other courses in its room, then the subset the user may see. Below level 4, a forum
	/// is visible without a code 3 row; at level 4, without a code 4 row; higher levels need any
	/// code 2 row or a code 1 row for intUserID. Each candidate costs one or two scalar queries.
	/// </summary>
	public void getCourseForumIDsAndTitlesIntoArrayLists
		(int intCourseID, int intUserID, int intUserLevel,
		ArrayList courseForumIDArrayList, ArrayList courseForumTitleArrayList,
		ArrayList userAllowedForumIDArrayList, ArrayList userAllowedForumTitleArrayList,
		Hashtable userHash, ArrayList responseBodyArrayList) {

		// Get the course forums
		int TempForumID = -1;
		string sSQL = "select ForumID, Title from ForumIndex where ";
			sSQL += "CourseID = " + intCourseID;
		SqlDataReader dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		string TempTitle = "";
		if (dataReader != null) {
			while (dataReader.Read()) {

				TempForumID = (int)dataReader["ForumID"];
				courseForumIDArrayList.Add (TempForumID);
				TempTitle = (string)dataReader["Title"];
				if (TempTitle != null) {
					TempTitle = TempTitle.Trim ();
				} else {
					TempTitle = "";
				} // if temp title
				courseForumTitleArrayList.Add (ConvertHtmlHexCodesToChars (TempTitle, false));

			} // while

			dataReader.Close();

		} // if dataReader

		// Getting potential forums in this course's room
		int iRoomID = 0;
		// The room ID is read straight from Courses here. A null result or 0 means no room, and no
		// further forums are added.
		sSQL = "select RoomID from Courses where CourseID = "+intCourseID;
		object oRoomID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oRoomID != null) {
			iRoomID = (int)oRoomID;
		} // if oRoomID
		if ( iRoomID != 0) {
			// The CourseID <> clause keeps this course's forums from being listed twice, since the
			// first query already added them.
			sSQL = "select ForumID, Title from ForumIndex where CourseID in (select CourseID from Courses where RoomID = " + 
				iRoomID + ") and CourseID <> "+intCourseID;
			dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
			if (dataReader != null) {
				while (dataReader.Read()) {
					TempForumID = (int)dataReader["ForumID"];
					courseForumIDArrayList.Add (TempForumID);
					TempTitle = (string)dataReader["Title"];
					if (TempTitle != null) {
						TempTitle = TempTitle.Trim ();
					} else {
						TempTitle = "";
					} // if temp title
					courseForumTitleArrayList.Add (ConvertHtmlHexCodesToChars (TempTitle, false));
				} // while
				dataReader.Close();
			} // if dataReader
		} // if iRoomID

		// Permitting user to see forums
		bool exclude = false;
		int iForumID; 
		// Both course lists are walked by the same index, so courseForumIDArrayList and
		// courseForumTitleArrayList must stay aligned.
		for (int i = 0; i < courseForumIDArrayList.Count; i++) {
			iForumID = (int)courseForumIDArrayList [i];
			// Level bands: below 4 and exactly 4 start admitted and are excluded by a matching
			// flag row. Levels above 4 start excluded and are admitted by a flag row.
			if (intUserLevel < 4) {
				exclude = false;
				sSQL = "select * from ForumMembers where ForumID = "+iForumID+" and AccessCode = 3";
				object oID = SubmitSqlExecuteScalar (sSQL, userHash);
				if (oID != null) {
					exclude = true;
				} // if exclude
				if ( ! exclude ) {
					userAllowedForumIDArrayList.Add ((int)courseForumIDArrayList [i]);
					userAllowedForumTitleArrayList.Add ((string)courseForumTitleArrayList [i]);
				} // if exclude
			} else if (intUserLevel == 4) {
				exclude = false;
				sSQL = "select * from ForumMembers where ForumID = "+iForumID+" and AccessCode = 4";
				object oID = SubmitSqlExecuteScalar (sSQL, userHash);
				if (oID != null) {
					exclude = true;
				} // if exclude
				if ( ! exclude ) {
					userAllowedForumIDArrayList.Add ((int)courseForumIDArrayList [i]);
					userAllowedForumTitleArrayList.Add ((string)courseForumTitleArrayList [i]);
				} // if exclude
			} else {
				// In this band the code 2 test only asks whether such a row exists, not which
				// course its Member names. Actually entering a forum goes through
				// userHasAccessToForum, which also checks that Member against the room's courses.
				exclude = true;
				sSQL = "select * from ForumMembers where ForumID = "+iForumID+" and AccessCode = 2";
				object oID = SubmitSqlExecuteScalar (sSQL, userHash);
				if (oID != null) {
					exclude = false;
				} // if useable
				if ( exclude ) {
					sSQL = "select * from ForumMembers where ForumID = "+iForumID+" and AccessCode = 1 and Member = " + intUserID;
					oID = SubmitSqlExecuteScalar (sSQL, userHash);
					if (oID != null) {
						exclude = false;
					} // if useable
				} // if exclude
				if ( ! exclude ) {
					userAllowedForumIDArrayList.Add ((int)courseForumIDArrayList [i]);
					userAllowedForumTitleArrayList.Add ((string)courseForumTitleArrayList [i]);
				} // if exclude
			} // if iLevel
		} // for i
	} // getCourseForumIDsAndTitlesIntoArrayLists

	/// <summary>
	/// Handles commands of the form &lt;word&gt;.&lt;forumID&gt; the same way enterForum does,
	/// differing only in the feedback text when no ID is present. An ID of 0 makes enterChosenForum
	/// read the posted ForumID instead.
	/// </summary>
	public void listForumTopics (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Command to enter the forum
		string sCommand = (string) userHash ["Command"];
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iForumID = -1;
		if (iDotLocation != -1) {
			sForumID = sCommand.Substring (iDotLocation+1);
			iForumID = Convert.ToInt32 (sForumID);
		} // if iDotLocation
		if ( iForumID == -1 ) {
			AppendHtmlTotalFeedbackMessage ("Cannot List Topics", "The list topics command did not contain a topic ID.",
			"Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage
		enterChosenForum (iForumID, userHash, responseBodyArrayList);
	} // listForumTopics

	/// <summary>
	/// Shows one forum's topic list. The forum ID is the argument when nonzero, otherwise the
	/// posted ForumID; sFullTutorialMode holds it as text and iFullTutorialMode as a number. After
	/// an access check, each topic is listed in TopicID order as a link
	/// EnterForumTopic.&lt;forum&gt;.&lt;topic&gt;. Links follow to start a topic and to this
	/// forum's author and date indexes.
	/// </summary>
	public void enterChosenForum (int iForumToEnter, Hashtable userHash, ArrayList responseBodyArrayList) {
		string sTemp = "";
		string sOutput = "";
		string sFullTutorialMode = "";
		int iCourseID = (int)userHash["Course"];
		if (iCourseID == 0) {
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		} // if CourseID
		int iUserID = (int)userHash["ID"];
		int iLevel = (int)userHash["Level"];
		if (iForumToEnter != 0) {
			sFullTutorialMode = "" + iForumToEnter;
		} else {
			HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
			sFullTutorialMode = hreq["ForumID"];
			if ( (sFullTutorialMode == null) || ( sFullTutorialMode.CompareTo ("") == 0 ) ) {
				AppendHtmlTotalFeedbackMessage ("Enter a Forum", "A field was left blank on the forum entry form.",
								"Please report this problem to your Serf administrator.",
								"", "", userHash, responseBodyArrayList);
				return;
			} // if ( ( systemMessage == null )... 
		} // if iForumToEnter
		// Convert.ToInt32 throws on a non-numeric ForumID; a null or empty posted value was
		// already refused above.
		int iFullTutorialMode = Convert.ToInt32 (sFullTutorialMode);

		// Exit routine if user is excluded
		bool bHasAccess = userHasAccessToForum (iFullTutorialMode, iUserID, iLevel, iCourseID, userHash, responseBodyArrayList);
		// A denial is shown in place of the whole page, so nothing about the forum, not even its
		// title, reaches a user without access.
		if ( ! bHasAccess ) {
			AppendHtmlTotalFeedbackMessage ("Access to Forum Denied", "You are not authorized to enter this forum.",
							"If you think you should be, consult with your",
							"instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
			return;
		} // if ! hasAccess

		// Getting a list of topics in the forum
		ArrayList iForumTopicArrayList = new ArrayList ();
		ArrayList forumTopicArrayList = new ArrayList ();
		// Type 1 rows are topics; responses are Type 2 and are not listed on this page.
		sTemp = "Select TopicID, Title from ForumContents where ForumID = " + iFullTutorialMode +
			" and Type = 1 order by TopicID";
		SqlDataReader dataReader = SubmitSqlExecuteReader (sTemp, true, userHash);
		if (dataReader != null) {
			int iTopicID;
			string sTopic;
			while (dataReader.Read()) {
				iTopicID = (int)dataReader ["TopicID"];
				iForumTopicArrayList.Add (iTopicID);
				sTopic = (string)dataReader ["Title"];
				if (sTopic != null) {
					sTopic = sTopic.Trim ();
				} else {
					sTopic = "";
				} // if sTopic
				forumTopicArrayList.Add (ConvertHtmlHexCodesToChars (sTopic, false));
			} // while
			dataReader.Close();
		} // if dataReader

		// Write a header
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Discussion Forum", true, false, 2, userHash, responseBodyArrayList);
		// GetForumTitle takes the ID as text. Its result is decoded before display, like every
		// stored title.
		string sForumTitle = GetForumTitle (sFullTutorialMode, userHash, responseBodyArrayList);
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sForumTitle, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);

		// Handle no topics entered
		if (iForumTopicArrayList.Count == 0) {

			// Output empty forum text
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "No one has written any messages in this forum yet.", true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);

		} else {

			// Output forum contents text
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Listed below are the topics being discussed in this forum.", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click a topic to view it, or scroll down for other options.", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer (10, userHash, responseBodyArrayList);

			// Output forum list table 
			BeginHtmlSizedTable (true, 1, 0, 8, 0, "", "ffffff", responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			BeginHtmlSizedTable (true, 0, 0, 0, 0, "", "ffffff", responseBodyArrayList);

			// Output forum list rows
			for (int i = 0; i < iForumTopicArrayList.Count; i++) {
 				int iTopicID = (int)iForumTopicArrayList[i];
				BeginHtmlTableRow (responseBodyArrayList);
				sOutput = (i+1) + ".&nbsp;";
				BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, false, responseBodyArrayList);
				ConcludeHtmlTableCell (responseBodyArrayList);
				BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
				// Builds a two-part command, for example EnterForumTopic.3.7 for topic 7 of forum
				// 3. enterForumTopic also accepts an optional third part for jumping to a
				// response.
				sOutput = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForumTopic." + sFullTutorialMode +
				"." + iTopicID + "\">" + (string)forumTopicArrayList[i] + "</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, false, responseBodyArrayList);
				ConcludeHtmlTableCell (responseBodyArrayList);
				ConcludeHtmlTableRow (responseBodyArrayList);
			} // for i
			ConcludeHtmlTable (responseBodyArrayList, true);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		} // if iForumTopicArrayList.Count

		sOutput = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForumTopic." + sFullTutorialMode +
		"\">Start a New Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Different Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, true, responseBodyArrayList);
		sOutput = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumAuthorIndex." + sFullTutorialMode +
		"\">Author Index</a> | " +
		"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumDateIndex." + sFullTutorialMode +
		"\">Date Index</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // enterChosenForum

	/// <summary>
	/// Shows the new-topic form for the forum named after the first dot of the command,
	/// CreateForumTopic.&lt;id&gt;. The form holds a Title field, a Text area and a Format radio,
	/// and posts to createForumTopic with the forum ID in a ForumID field. The access check runs
	/// first.
	/// </summary>
	public void displayCreateForumTopicForm (Hashtable userHash, ArrayList responseBodyArrayList) {
		// Find out where to put the topic
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		int iCourseID = (int)userHash ["Course"];
		string sCommand = (string)userHash ["Command"];
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iForumID = -1;
		if (iDotLocation != -1) {
			sForumID = sCommand.Substring (iDotLocation+1);
			iForumID = Convert.ToInt32 (sForumID);
		} // if iDotLocation
		if ( iForumID == -1 ) {
			AppendHtmlTotalFeedbackMessage ("Cannot Begin a Topic", "The create forum topic command did not contain a topic ID.",
			"Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage

		// Display necessary context values
		string sFillColor2 = (string) userHash ["FillColor2"];

		// Check user authorization
		bool bHasAccess = userHasAccessToForum (iForumID, iUserID, iLevel, iCourseID, userHash, responseBodyArrayList);
		if ( ! bHasAccess) {
			AppendHtmlTotalFeedbackMessage ("Cannot Begin a Topic", "You do not have access to the discussion forum.",
							"Please report this problem to your Serf administrator.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 

		// Display a form to gather information and make it the default form
		BeginHtmlForm ("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?createForumTopic", responseBodyArrayList);
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Begin a New Discussion Topic", true, false, 2, userHash, responseBodyArrayList);
		string sForumTitle = GetForumTitle (sForumID, userHash, responseBodyArrayList);
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sForumTitle, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "In the following field, enter the title of the topic you want to create.", true, responseBodyArrayList);
		AppendHtmlField ("", 1, "Title", null, 20, 80, true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Since you are creating a new discussion topic, you get to write the first message.", true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Enter the text of the message in the box below.  The text may contain HTML tags.", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 8, 70, null, true, false, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "In what format do you want your message to flow onto the screen?", true, responseBodyArrayList);
		BeginHtmlSizedTable (true, 0, 0, 1, 0, "", sFillColor2, responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		// Format 1 is preselected. The values 1 to 3 are stored as Formatting and acted on in
		// appendHtmlForumMessage: 1 plain text, 2 preformatted, 3 HTML.
		AppendHtmlRadioButton ("Format", "1", true, "Plain text (preserves carriage returns)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlRadioButton ("Format", "2", false, "Preformatted (preserves all formatting)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlRadioButton ("Format", "3", false, "HTML (ignores carriage returns)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create this topic, or scroll down for other options.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Create", false, responseBodyArrayList);

		// Pass parameters notifying of where the topic will go
		string sTemp = "" + iForumID;
		// The forum ID travels as a form field because the form posts to a bare createForumTopic
		// command with no dotted suffix.
		AppendHtmlField (null, 3, "ForumID", sTemp, 0, 0, true, responseBodyArrayList);

		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);
		string sOutput = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum." + sTemp + "\">Read a Discussion Topic</a> | " +
						 "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Different Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sOutput, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayCreateForumTopicForm

	/// <summary>
	/// Asks for confirmation before deleting a topic. It parses
	/// DeleteForumTopic.&lt;forum&gt;.&lt;topic&gt;, looks up the topic's title, and posts to
	/// deleteForumTopic.&lt;forum&gt;.&lt;topic&gt;, so the IDs ride in the command rather than in
	/// fields. This step makes no permission check; deleteForumTopic makes it when the form is
	/// submitted.
	/// </summary>
	public void displayDeleteForumTopicSureForm (Hashtable userHash, ArrayList responseBodyArrayList) {
		// Get the command parameters
		string sCommand = (string) userHash ["Command"];
		int iParamForumID = -1;
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iParamTopicID = -1;
		int iDotLocation2 = -1;
		if (iDotLocation != -1) {
			iDotLocation2 = sCommand.IndexOf (".", iDotLocation+1);
		}
		string sTopicID = "";
		// The topic ID is everything after the second dot. With one dot or none, both IDs stay -1
		// and the error page is shown.
		if ( (iDotLocation != -1) && (iDotLocation2 != -1) ) {
			sForumID = sCommand.Substring (iDotLocation+1, iDotLocation2-(iDotLocation+1));
			iParamForumID = Convert.ToInt32 (sForumID);
			sTopicID = sCommand.Substring (iDotLocation2+1);
			iParamTopicID = Convert.ToInt32 (sTopicID);
		} // if iDotLocation
		if ( ( iParamForumID == -1 ) || ( iParamTopicID == -1 ) ) {
			AppendHtmlTotalFeedbackMessage ("Topic Deleteem", "A parameter attached to the command from the delete topic form",
			"is null; the topic cannot be deleted.", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage
		string sForumTitle = GetForumTitle (sForumID, userHash, responseBodyArrayList);
		
		// Get the title
		string sTopicTitle = "";
		// A missing topic leaves the title empty, so the question shows an empty italic title
		// rather than failing.
		string sSQL = "Select Title from ForumContents where ForumID = " + iParamForumID + " and Type = 1" +
		" and TopicID = " + iParamTopicID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			sTopicTitle = (string)oID;
			sTopicTitle = sTopicTitle.Trim ();
		} // if oID != null

		// Send delete verification form
		string sCallingCommand = "http://" + c.sMyIPAddress + "/Default.aspx?deleteForumTopic." + iParamForumID +
		"." + iParamTopicID;
		BeginHtmlForm ("post", true, sCallingCommand, responseBodyArrayList);
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Delete a Discussion Topic", true, false, 2, userHash, responseBodyArrayList);
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sForumTitle, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		sCommand = "Are you sure you want to delete topic "+sTopicID+", which is entitled";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		sCommand = "<i>"+sTopicTitle+"</i>?";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Delete button to delete the topic.", true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlSubmitButton ("Delete", false, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForumTopic." + iParamForumID +
		"\">Start a New Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum." + iParamForumID +
		"\">Read a Different Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Different Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumAuthorIndex." + iParamForumID +
		"\">Author Index</a> | " +
		"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumDateIndex." + iParamForumID +
		"\">Date Index</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayDeleteForumTopicSureForm

	/// <summary>
	/// Deletes a topic together with all its responses. It re-parses the two IDs from the command
	/// and requires forum access and a level of 4 or less. It then deletes every ForumContents row
	/// and every ForumStrings row for that forum and topic. Row counts are not checked, so deleting
	/// an absent topic still reports success.
	/// </summary>
	public void deleteForumTopic (Hashtable userHash, ArrayList responseBodyArrayList) {
		// Get the command parameters
		string sCommand = (string) userHash ["Command"];
		int iParamForumID = -1;
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iParamTopicID = -1;
		int iDotLocation2 = -1;
		if (iDotLocation != -1) {
			iDotLocation2 = sCommand.IndexOf (".", iDotLocation+1);
		}
		string sTopicID = "";
		if ( (iDotLocation != -1) && (iDotLocation2 != -1) ) {
			sForumID = sCommand.Substring (iDotLocation+1, iDotLocation2-(iDotLocation+1));
			iParamForumID = Convert.ToInt32 (sForumID);
			sTopicID = sCommand.Substring (iDotLocation2+1);
			iParamTopicID = Convert.ToInt32 (sTopicID);
		} // if iDotLocation
		if ( ( iParamForumID == -1 ) || ( iParamTopicID == -1 ) ) {
			AppendHtmlTotalFeedbackMessage ("Topic Deleteem", "A parameter attached to the command from the delete topic form",
			"is null; the topic cannot be deleted.", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage
		// The forum and topic titles are fetched before the delete so the confirmation can still
		// name the topic afterwards.
		string sForumTitle = GetForumTitle (sForumID, userHash, responseBodyArrayList);

		// Get the title
		string sTopicTitle = "";
		string sSQL = "Select Title from ForumContents where ForumID = " + iParamForumID + " and Type = 1" +
		" and TopicID = " + iParamTopicID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			sTopicTitle = (string)oID;
			sTopicTitle = sTopicTitle.Trim ();
		} // if oID != null

		// Check authorization
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		int iCourseID = (int)userHash ["Course"];
		bool bHasAccess = userHasAccessToForum (iParamForumID, iUserID, iLevel, iCourseID, userHash, responseBodyArrayList);
		// A level above 4 is refused even with forum access, so only assistants, instructors and
		// administrators delete topics.
		if ( (! bHasAccess) || (iLevel > 4) ) {
			AppendHtmlTotalFeedbackMessage ("Access to Forum Denied", "You are not authorized to delete topics from this forum.",
							"If you think you should be, consult with your",
							"instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
			return;
		} // if ! hasAccess

		// Delete the contents
		sSQL = "delete from ForumContents where ForumID = " + iParamForumID + " and TopicID = " + iParamTopicID;
		// The topic row and its responses share TopicID, with ResponseID 0 on the topic row, so
		// this one delete covers both.
		SubmitSQLExecuteNonQuery (sSQL, userHash);

		// Delete any strings
		sSQL = "delete from ForumStrings where ForumID = " + iParamForumID + " and TopicID = " + iParamTopicID;
		// Long texts of this topic's messages are keyed by forum and topic in ForumStrings and are
		// removed with the topic.
		SubmitSQLExecuteNonQuery (sSQL, userHash);

		// Send confirmation message
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Discussion Topic Deleted", true, false, 2, userHash, responseBodyArrayList);
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sForumTitle, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		sCommand = "Discussion topic  "+sTopicID+", which is entitled";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		sCommand = "<i>"+sTopicTitle+"</i>,";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "has been deleted, as you requested.", true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForumTopic." + iParamForumID +
		"\">Start a New Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum." + iParamForumID +
		"\">Read a Different Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Different Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumAuthorIndex." + iParamForumID +
		"\">Author Index</a> | " +
		"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumDateIndex." + iParamForumID +
		"\">Date Index</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // deleteForumTopic

	/// <summary>
	/// Shows the reply form for RespondToForumTopic.&lt;forum&gt;.&lt;topic&gt;. After an access
	/// check it names the topic, offers a Text area and the three Format choices, and posts to
	/// respondToForumTopic with ForumID and TopicID as fields.
	/// </summary>
	public void displayRespondToForumTopicForm (Hashtable userHash, ArrayList responseBodyArrayList) {
		// Get the command parameters
		string sCommand = (string) userHash ["Command"];
		int iParamForumID = -1;
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iParamTopicID = -1;
		int iDotLocation2 = -1;
		if (iDotLocation != -1) {
			iDotLocation2 = sCommand.IndexOf (".", iDotLocation+1);
		}
		string sTopicID = "";
		if ( (iDotLocation != -1) && (iDotLocation2 != -1) ) {
			sForumID = sCommand.Substring (iDotLocation+1, iDotLocation2-(iDotLocation+1));
			iParamForumID = Convert.ToInt32 (sForumID);
			sTopicID = sCommand.Substring (iDotLocation2+1);
			iParamTopicID = Convert.ToInt32 (sTopicID);
		} // if iDotLocation
		if ( ( iParamForumID == -1 ) || ( iParamTopicID == -1 ) ) {
			AppendHtmlTotalFeedbackMessage ("Topic Entry Problem", "A parameter attached to the command from the topic entry form",
			"is null; the forum cannot be edited.", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage

		// Check user authorization
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		int iCourseID = (int)userHash ["Course"];
		bool bHasAccess = userHasAccessToForum (iParamForumID, iUserID, iLevel, iCourseID, userHash, responseBodyArrayList);
		if ( ! bHasAccess) {
			AppendHtmlTotalFeedbackMessage ("Cannot Respond to Topic", "You do not have access to the discussion forum.",
							"Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 
		
		// Begin the display
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		string sFillColor2 = (string) userHash ["FillColor2"];
	
		// Display a form to gather information and make it the default form
		BeginHtmlForm ("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?respondToForumTopic", responseBodyArrayList);
		AppendHtmlHeading ("Respond to a Discussion Topic", true, false, 2, userHash, responseBodyArrayList);
		string sForumTitle = GetForumTitle (sForumID, userHash, responseBodyArrayList);
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sForumTitle, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		sCommand = "You are replying to topic "+sTopicID+", which is entitled";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		// The topic title falls back to the forum title when no Type 1 row matches.
		string sTopicTitle = sForumTitle;
		string sSQL = "Select Title from ForumContents where Type = 1 and ForumID = " + iParamForumID +
		" and TopicID = " + iParamTopicID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			sTopicTitle = (string)oID;
			sTopicTitle = sTopicTitle.Trim ();
		} // if oID != null
		sCommand = "<i>" + ConvertHtmlHexCodesToChars (sTopicTitle, false);
		// The closing </i> is appended only after AddTerminatorToEndOfSentenceIfAppropriate runs,
		// so that step sees the title text at the end of the string.
		sCommand = AddTerminatorToEndOfSentenceIfAppropriate (sCommand, ".", userHash, responseBodyArrayList);
		sCommand += "</i>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Write your response in the box below.  Your message may contain HTML tags.", true, responseBodyArrayList);
		AppendHtmlTextArea ("Text", 8, 70, null, true, false, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "In what format do you want your message to flow onto the screen?", true, responseBodyArrayList);
		BeginHtmlSizedTable (true, 0, 0, 1, 0, "", sFillColor2, responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlRadioButton ("Format", "1", true, "Plain text (preserves carriage returns)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlRadioButton ("Format", "2", false, "Preformatted (preserves all formatting)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		AppendHtmlRadioButton ("Format", "3", false, "HTML (ignores carriage returns)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Respond button to enter this response, or scroll down for other options.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Respond", false, responseBodyArrayList);

		// Pass parameters notifying of where the topic will go
		string sTemp = "" + iParamForumID;
		AppendHtmlField (null, 3, "ForumID", sTemp, 0, 0, true, responseBodyArrayList);
		sTemp = "" + iParamTopicID;
		AppendHtmlField (null, 3, "TopicID", sTemp, 0, 0, true, responseBodyArrayList);

		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForumTopic." + iParamForumID +
		"\">Start a New Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum." + iParamForumID +
		"\">Read a Different Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Different Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayRespondToForumTopicForm

	/// <summary>
	/// Shows the edit form for EditForumMessage.&lt;forum&gt;.&lt;topic&gt;.&lt;response&gt;, the
	/// link viewForum offers to the writer of a topic's last message. It checks forum access and
	/// authorship and loads the stored text and Formatting. It expands a ~~file~~ marker from the
	/// long-string table, or decodes hex codes otherwise, and posts all three IDs to
	/// editForumMessage.
	/// </summary>
	public void displayEditForumMessageForm (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Get the command parameters
		string sCommand = (string) userHash ["Command"];
		int iParamForumID = -1;
		int iDotLocation = sCommand.IndexOf (".");
		int iParamTopicID = -1;
		int iParamResponseID = -1;
		int iDotLocation2 = -1;
		if (iDotLocation != -1) {
			iDotLocation2 = sCommand.IndexOf (".", iDotLocation+1);
		}
		int iDotLocation3 = -1;
		if (iDotLocation2 != -1) {
			iDotLocation3 = sCommand.IndexOf (".", iDotLocation2+1);
		}
		// The IDs are the texts between the dots. For EditForumMessage.3.7.2 the dots are at 16,
		// 18 and 20, giving forum Substring(17, 1) = 3, topic Substring(19, 1) = 7 and response
		// Substring(21) = 2.
		string sForumID = sCommand.Substring (iDotLocation+1, iDotLocation2-(iDotLocation+1));
		iParamForumID = Convert.ToInt32 (sForumID);
		string sTopicID = sCommand.Substring (iDotLocation2+1, iDotLocation3-(iDotLocation2+1));
		iParamTopicID = Convert.ToInt32 (sTopicID);
		string sResponseID = sCommand.Substring (iDotLocation3+1);
		iParamResponseID = Convert.ToInt32 (sResponseID);

		// Check user credentials
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		int iCourseID = (int)userHash ["Course"];

		// Display some context values
		string sFillColor2 = (string) userHash ["FillColor2"];

		// Check user authorization
		bool bHasAccess = userHasAccessToForum (iParamForumID, iUserID, iLevel, iCourseID, userHash, responseBodyArrayList);
		if ( ! bHasAccess) {
			AppendHtmlTotalFeedbackMessage ("Cannot Respond to Topic", "You do not have access to the discussion forum.",
							"Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 

		// Check to make sure user is the author of this message
		int iMessageAuthorID = getUserIDwhoWroteMessageInForum (iParamForumID, iParamTopicID, iParamResponseID, userHash, responseBodyArrayList);
		// getUserIDwhoWroteMessageInForum returns -1 when no row matches, so a missing message is
		// refused the same way as someone else's.
		if (iMessageAuthorID != iUserID) {
			AppendHtmlTotalFeedbackMessage ("Cannot Edit Message", "You may not edit this message",
							"because you are not its author.", "", "", userHash, responseBodyArrayList);
			return;
		} // if

		// Send post form
		BeginHtmlForm ("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?editForumMessage", responseBodyArrayList);
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		AppendHtmlHeading ("Edit a Forum Message", true, false, 2, userHash, responseBodyArrayList);
		string sTemp = GetForumTitle (sForumID, userHash, responseBodyArrayList);
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sTemp, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		sCommand = "You are editing your response to topic "+sTopicID+", which is entitled";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		string sTopicTitle = sTemp;
		string sSQL = "Select Title from ForumContents where Type = 1 and ForumID = " +
		iParamForumID + " and TopicID = " + iParamTopicID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			sTopicTitle = (string)oID;
			sTopicTitle = sTopicTitle.Trim ();
		} // if oID != null
		sCommand = "<i>" + ConvertHtmlHexCodesToChars (sTopicTitle, false);
		sCommand = AddTerminatorToEndOfSentenceIfAppropriate (sCommand, ".", userHash, responseBodyArrayList);
		sCommand += "</i>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Edit your response in the box below.  Your message may contain HTML tags.", true, responseBodyArrayList);

		// Print values in boxes
		sSQL = "Select Text, Formatting from ForumContents where ForumID = " + iParamForumID +
		" and TopicID = " + iParamTopicID + " and ResponseID = " + iParamResponseID;
		string sText = "";
		// Formatting defaults to 3 (HTML) and the text to empty when the message row is not found.
		int iFormatting = 3;
		SqlDataReader dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		if (dataReader != null) {
			if (dataReader.Read()) {
				sText = (string)dataReader["Text"];
				if (sText != null) {
					sText = sText.Trim ();
				} else {
					sText = "";
				}
				iFormatting = (int)dataReader["Formatting"];
			} // if
			dataReader.Close();
		} // if dataReader
		// The marker ~~file~~ is eight characters long; Substring(8) passes the stored name after
		// it to GetSegmentsFromLongStringIntoString to rebuild the long text.
		if ( sText.StartsWith ("~~file~~") ) {
			sText = GetSegmentsFromLongStringIntoString (
				sText.Substring (8), true, userHash, responseBodyArrayList);
		} else {
			sText = ConvertHtmlHexCodesToChars (sText, false);
		} // if
		AppendHtmlTextArea ("Text", 5, 70, sText, true, false, userHash, responseBodyArrayList);

		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "In what format do you want your message to flow onto the screen?", true, responseBodyArrayList);
		BeginHtmlSizedTable (true, 0, 0, 1, 0, "", sFillColor2, responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		// Exactly one radio is preselected, the one matching the stored Formatting; a value
		// outside 1 to 3 leaves all three unselected.
		bool bPositive = false;
		if (iFormatting == 1) {
			bPositive = true;
		} // if b
		AppendHtmlRadioButton ("Format", "1", bPositive, "Plain text (preserves carriage returns)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		bPositive = false;
		if (iFormatting == 2) {
			bPositive = true;
		} // if b
		AppendHtmlRadioButton ("Format", "2", bPositive, "Preformatted (preserves all formatting)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
		bPositive = false;
		if (iFormatting == 3) {
			bPositive = true;
		} // if b
		AppendHtmlRadioButton ("Format", "3", bPositive, "HTML (ignores carriage returns)", responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Respond button to enter this response, or scroll down for other options.", true, responseBodyArrayList);
		AppendHtmlSubmitButton ("Respond", false, responseBodyArrayList);

		// Pass parameters notifying of where the response will go
		sTemp = "" + iParamForumID;
		AppendHtmlField (null, 3, "ForumID", sTemp, 0, 0, true, responseBodyArrayList);
		sTemp = "" + iParamTopicID;
		AppendHtmlField (null, 3, "TopicID", sTemp, 0, 0, true, responseBodyArrayList);
		sTemp = "" + iParamResponseID;
		AppendHtmlField (null, 3, "ResponseID", sTemp, 0, 0, true, responseBodyArrayList);

		AppendHtmlTransparentSpacer (8, userHash, responseBodyArrayList);
		sCommand = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForumTopic." + iParamForumID +
		"\">Start a New Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum." + iParamForumID +
		"\">Read a Different Topic</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Different Forum</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sCommand, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayEditForumMessageForm

	/// <summary>
	/// Stores a reply posted from the respond form. It requires Text, Format, ForumID and TopicID,
	/// checks forum access and the HTML in the text, and numbers the response one above the topic's
	/// highest ResponseID. It encodes the text and moves it to the long-string table when it
	/// exceeds 252 characters. It then inserts a Type 2 row and redisplays the topic with a jump
	/// link to the new reply.
	/// </summary>
	public void respondToForumTopic (Hashtable userHash, ArrayList responseBodyArrayList) {
		// Check for empty fields
		HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
		string sText = hreq ["Text"];
		string sFormat = hreq ["Format"];
		string sForumID = hreq ["ForumID"];
		string sTopicID = hreq ["TopicID"];
		if ( ( sTopicID == null ) || ( sTopicID.CompareTo ("") == 0 ) || ( sText == null ) || ( sText.CompareTo ("") == 0 ) ||
	   	( sFormat == null ) || ( sFormat.CompareTo ("") == 0 ) || ( sForumID == null ) || ( sForumID.CompareTo ("") == 0 ) ) {
			AppendHtmlTotalFeedbackMessage ("Respond to a Forum Topic", "A field was left blank on the topic response form.",
							"The response cannot be entered.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 
		int iForumID = Convert.ToInt32 (sForumID);
		int iTopicID = Convert.ToInt32 (sTopicID);
		int iFormat = Convert.ToInt32 (sFormat);

		// Check user authorization
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		int iCourseID = (int)userHash ["Course"];
		bool bHasAccess = userHasAccessToForum (iForumID, iUserID, iLevel, iCourseID, userHash, responseBodyArrayList);
		if ( ! bHasAccess) {
			AppendHtmlTotalFeedbackMessage ("Access to Forum Denied", "You are not authorized to enter this forum.",
							"If you think you should be, consult with your",
							"instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
			return;
		} // if ! hasAccess
		// VerifyHtmlInString returns null for acceptable text and an error message otherwise. The
		// message is shown to the user, and nothing is stored.
		string sSyntaxError = VerifyHtmlInString (sText, userHash, responseBodyArrayList);
		if (sSyntaxError != null) {
			AppendHtmlTotalFeedbackMessage ("Topic Not Inserted",
			"The topic was not inserted because the text contains a syntax error.",
			"The error message reads as follows:",
			"" + sSyntaxError, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
			return;
		} // if ! parsed

		// Get the response ID
		int iResponseID = 0;
		// The topic row holds ResponseID 0, so the first reply becomes 1. For example, with
		// replies 1 to 4 stored, max is 4 and this reply gets 5.
		string sSQL = "select max(ResponseID) from ForumContents where ForumID = " + iForumID +
		" and TopicID = " + iTopicID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			iResponseID = (int) oID;
		} // if systemMessage
		iResponseID += 1;

		// Convert critical chars to HTML hex codes
		sText = ConvertCriticalCharsToHtmlHexCodes (sText);

		// Put contents, if too long, into the long strings table
		if (sText.Length > 252) {
			// Encoding happens before the length test, so the 252-character limit applies to the
			// encoded text. Any earlier long string under the same forum, topic and response keys
			// is deleted before the new one is written.
			DeleteLongStringFromLongStringsTable (c.FORUMSTRINGS, Convert.ToInt32 (sForumID), Convert.ToInt32 (sTopicID), iResponseID, -1, -1,
				-1, -1, -1, -1, -1,-1, -1, -1, "", "", userHash, responseBodyArrayList);
			if (PutStringIntoLongStringsTable (sText, c.FORUMSTRINGS, Convert.ToInt32 (sForumID), Convert.ToInt32 (sTopicID),
				iResponseID, -1, -1, -1, -1, -1, -1,-1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false) {
				AppendHtmlTotalFeedbackMessage ("Store a Long String", "A problem occurred recording the event.",
								"The former long string could not be written to the long string table.",
								"Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
				return;
			} // if ! written
			// The stored Text becomes a marker such as ~~file~~Forum3Topic7Response5.txt.
			// appendHtmlForumMessage and displayEditForumMessageForm recognise it by its ~~file~~
			// prefix.
			sText = "~~file~~" + "Forum" + sForumID + "Topic" + sTopicID +
				"Response" + iResponseID + ".txt";
		} // if text too long

		// Translate the time into a SQL storable object
		JavaDate objJavaDate = new JavaDate ();
		int iRowsAffected = 0;
		// Values go in the order ForumID, UserID, DateTime, Type, Formatting, TopicID, ResponseID,
		// Title, Text. The time is the number from JavaDate.getTime stored as text, which readers
		// parse back with Convert.ToInt64. Replies store an empty Title, which displayForumIndex
		// uses to tell them from topics.
		sSQL = "insert into ForumContents values (" + iForumID+ ", " + iUserID + ", '" +
			objJavaDate.getTime () + "', 2, " + iFormat + ", " +
			iTopicID + ", " + iResponseID + ", '', '" + sText + "')";
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
		if (iRowsAffected == 0) {
			AppendHtmlTotalFeedbackMessage ("Response Not Entered", "The Response could not be inserted into the database.",
							"Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
			return;
		} // if rows affected == 0

		// Redisplay forum
		viewForum (iForumID, 2, iTopicID, -1, true, null, userHash, responseBodyArrayList);
	} // respondToForumTopic

	/// <summary>
	/// Saves an edited message. It checks that the poster wrote it, refuses when a later response
	/// exists in the topic, checks the HTML and encodes the text. It moves the text to the
	/// long-string table when over 252 characters, updates Text, Formatting and DateTime of that
	/// one row, and redisplays the topic.
	/// </summary>
	public void editForumMessage (Hashtable userHash, ArrayList responseBodyArrayList) {
		// Check for empty fields
		HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
		string sText = hreq ["Text"];
		string sFormat = hreq ["Format"];
		string sForumID = hreq ["ForumID"];
		string sTopicID = hreq ["TopicID"];
		string sResponseID = hreq ["ResponseID"];
		if ( ( sTopicID == null ) || ( sTopicID.CompareTo ("") == 0 ) || ( sText == null ) || ( sText.CompareTo ("") == 0 ) ||
	   	( sFormat == null ) || ( sFormat.CompareTo ("") == 0 ) || ( sResponseID == null ) || ( sResponseID.CompareTo ("") == 0 ) ||
	   	( sForumID == null ) || ( sForumID.CompareTo ("") == 0 ) ) {
			AppendHtmlTotalFeedbackMessage ("Edit to a Forum Message", "A field was left blank on the message edit form.",
							"The response cannot be entered.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 
		int iForumID = Convert.ToInt32 (sForumID);
		int iTopicID = Convert.ToInt32 (sTopicID);
		int iResponseID = Convert.ToInt32 (sResponseID);

		// Check user authorization
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		int iCourseID = (int)userHash ["Course"];
		int iMessageAuthorID = getUserIDwhoWroteMessageInForum (iForumID, iTopicID, iResponseID, userHash, responseBodyArrayList);
		// Authorship is read from the stored row, not from anything in the form, so changing the
		// hidden IDs cannot select another user's message.
		if (iMessageAuthorID != iUserID) {
			AppendHtmlTotalFeedbackMessage ("Cannot Edit Message", "You may not edit this message",
							"because you are not its author.", "", "", userHash, responseBodyArrayList);
			return;
		} // if

		// Check to make sure another response has not been entered in the meantime
		int iLatestResponseID = 0;
		string sSQL = "select max(ResponseID) from ForumContents where ForumID = " + iForumID +
		" and TopicID = " + iTopicID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			iLatestResponseID = (int) oID;
		} // if systemMessage
		// Only the latest message of a topic can be edited. Editing response 3 while the highest
		// ResponseID is 4 is refused, and the topic row (ResponseID 0) can be edited only while it
		// has no replies.
		if (iLatestResponseID > iResponseID) {
			AppendHtmlTotalFeedbackMessage ("Cannot Edit Message", "You may not edit this message because another",
							"user has already responded to it in the meantime.", "", "", userHash, responseBodyArrayList);
			return;
		} // if iLatestResponseID

		// Check the format
		string sSyntaxError = VerifyHtmlInString (sText, userHash, responseBodyArrayList);
		if (sSyntaxError != null) {
			AppendHtmlTotalFeedbackMessage ("Message Not Modified",
			"The message was not modified because the text contains a syntax error.",
			"The error message reads as follows:",
			"" + sSyntaxError, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
			return;
		} // if ! parsed
		int iFormat = Convert.ToInt32 (sFormat);

		// Convert critical chars to HTML hex codes
		sText = ConvertCriticalCharsToHtmlHexCodes (sText);

		// Put the text, if too long, into the long strings table
		if (sText.Length > 252) {
			DeleteLongStringFromLongStringsTable (c.FORUMSTRINGS, iForumID, iTopicID, iResponseID, -1, -1, -1, -1, -1, -1,-1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
			if (PutStringIntoLongStringsTable (sText, c.FORUMSTRINGS, iForumID, iTopicID, iResponseID, -1, -1, -1, -1, -1,-1,-1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false) {
				AppendHtmlTotalFeedbackMessage ("Store a Long String", "A problem occurred recording the event.",
								"The former long string could not be written to the long string table.",
								"Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
				return;
			} // if ! written
			// The marker name is rebuilt from the posted IDs, so an edited long message keeps the
			// name it was stored under with those IDs.
			sText = "~~file~~" + "Forum" + sForumID + "Topic" + sTopicID +
				"Response" + iResponseID + ".txt";
		} // if text too long

		// Update the message
		JavaDate objJavaDate = new JavaDate ();
		int iRowsAffected = 0;
		// Editing also resets DateTime to now, which moves the message within the date index.
		sSQL = "update ForumContents set Text = '" + sText +
		"', Formatting = " + iFormat + ", DateTime = '" + objJavaDate.getTime () + "' where ForumID = " + iForumID +
		" and TopicID = " + iTopicID + " and ResponseID = " + iResponseID;
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
		if (iRowsAffected == 0) {
			AppendHtmlTotalFeedbackMessage ("Message Not Modified", "The message could not be modified in the database.",
							"Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
			return;
		} // if rows affected == 0

		// Redisplay forum
		viewForum (iForumID, 2, iTopicID, -1, true, null, userHash, responseBodyArrayList);
	} // editForumMessage

	/// <summary>
	/// Decides entry to a forum from the user's level and the forum's ForumMembers rows. Below
	/// level 4, users are admitted unless a code 3 row exists, and level 4 unless a code 4 row
	/// exists. Higher levels need a code 2 row whose Member is a course in iCourseID's room (or
	/// iCourseID itself without a room), or a code 1 row naming iUserID. A null reader while
	/// collecting courses denies access.
	/// </summary>
	public bool userHasAccessToForum
		(int iForumID, int iUserID, int iUserLevel, int iCourseID,
		Hashtable userHash, ArrayList responseBodyArrayList) {

		// Get the courses in the room, the courses to check
		string sSQL = "";
		int iCourseIDToPutInRoom = -1;
		ArrayList iRoomCourseArrayList = new ArrayList ();
		Room xRoom = new Room ();
		// The room's course list is built for every level but consulted only in the last branch.
		int iRoomID = xRoom.getRoomIDforCourse (iCourseID, userHash, responseBodyArrayList);
		sSQL = "Select CourseID from Courses where ";
		if (iRoomID == 0) {
			sSQL += "CourseID = " + iCourseID;
		} else {
			sSQL += "RoomID = " + iRoomID;
		}
		SqlDataReader dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		if (dataReader == null)
			return false;
		while (dataReader.Read()) {
			iCourseIDToPutInRoom = (int)dataReader["CourseID"];
			iRoomCourseArrayList.Add (iCourseIDToPutInRoom);
		} // while
		dataReader.Close ();

		// See if user is excluded
		bool bAllowed = true;
		if (iUserLevel < 4) {
			sSQL = "select * from ForumMembers where ForumID = "+iForumID+" and AccessCode = 3";
			object oID = SubmitSqlExecuteScalar (sSQL, userHash);
			if (oID != null) {
				bAllowed = false;
			} // if oID
		} else if (iUserLevel == 4) {
			sSQL = "select * from ForumMembers where ForumID = "+iForumID+" and AccessCode = 4";
			object oID = SubmitSqlExecuteScalar (sSQL, userHash);
			if (oID != null) {
				bAllowed = false;
			} // if oID
		} else {
			bAllowed = false;
			// Member of the code 2 row is the course ID that createForum or changeForumAccess
			// wrote. For example, a forum made in course 5 admits students of course 6 when both
			// share a room.
			sSQL = "select Member from ForumMembers where ForumID = "+iForumID+" and AccessCode = 2";
			object oID = SubmitSqlExecuteScalar (sSQL, userHash);
			if (oID != null) {
				int iForumCourseID = (int)oID;
				for (int i = 0; i < iRoomCourseArrayList.Count; i++) {
					int iTempID = (int)iRoomCourseArrayList[i];
					if (iTempID == iForumCourseID) {
						bAllowed = true;
					} // if iTempID
				} // for i
			} // oID 
			// Individual admission by a code 1 row is tried only when the everyone test failed.
			if ( ! bAllowed ) {
				sSQL = "select * from ForumMembers where ForumID = "+iForumID+" and AccessCode = 1 and Member = " + iUserID;
				oID = SubmitSqlExecuteScalar (sSQL, userHash);
				if (oID != null) {
					bAllowed = true;
				} // if useable
			} // if exclude
		} // if iLevel

		// Return results
		return bAllowed;
	} // userHasAccessToForum

	/// <summary>
	/// Returns the UserID of the ForumContents row with the given forum, topic and response, or -1
	/// when the query yields nothing. Both edit steps compare the result with the session user.
	/// </summary>
	public int getUserIDwhoWroteMessageInForum
		(int iForumID, int iTopicID, int iResponseID,
		Hashtable userHash, ArrayList responseBodyArrayList) {
		string sSQL = "";
		int iWriterID = -1;
		ArrayList iIndexUserIDArrayList = new ArrayList ();
		sSQL = "Select UserID from ForumContents where ForumID = " + iForumID +
		"and TopicID = " + iTopicID +
		"and ResponseID = " + iResponseID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		if (oID != null) {
			iWriterID = (int)oID;
		} // if 
		return iWriterID;
	} // getUserIDwhoWroteMessageInForum

	// This routine starts a new forum topic
	public void createForumTopic (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Check for empty fields
		HttpRequest hreq = (HttpRequest) userHash ["HttpRequest"];
		// Requires Title, Text, Format and ForumID and checks access. It numbers the topic one
		// above the forum's highest TopicID and checks the HTML of title and text. It stores long
		// text in the long-string table under response 0, then inserts the Type 1 row with
		// ResponseID 0 before showing the new topic.
		string sTitle = hreq ["Title"];
		string sText = hreq ["Text"];
		string sFormat = hreq ["Format"];
		string sForumID = hreq ["ForumID"];
		if ( ( sTitle == null ) || ( sTitle.CompareTo ("") == 0 ) || ( sText == null ) || ( sText.CompareTo ("") == 0 ) ||
	   	   ( sFormat == null ) || ( sFormat.CompareTo ("") == 0 ) || ( sForumID == null ) || ( sForumID.CompareTo ("") == 0 ) ) {
			AppendHtmlTotalFeedbackMessage ("Create a Forum Topic", "A field was left blank on the new topic form.",
							"The forum cannot be created.",
							"", "", userHash, responseBodyArrayList);
			return;
		} // if ( ( systemMessage == null )... 
		int iForumID = Convert.ToInt32 (sForumID);

		// Check user authorization
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		int iCourseID = (int)userHash ["Course"];
		bool bHasAccess = userHasAccessToForum (iForumID, iUserID, iLevel, iCourseID, userHash, responseBodyArrayList);
		if ( ! bHasAccess) {
			AppendHtmlTotalFeedbackMessage ("Access to Forum Denied", "You are not authorized to enter this forum.",
							"If you think you should be, consult with your",
							"instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
			return;
		} // if ! hasAccess

		// Get the current topic number
		int iTopicID = 0;
		string sSQL = "select max(TopicID) from ForumContents where ForumID = " + iForumID;
		object oID = SubmitSqlExecuteScalar (sSQL, userHash);
		// max() over no rows yields a database NULL, which arrives as DBNull.Value rather than
		// null, so both are tested before the cast; the first topic of a forum therefore gets
		// number 1.
		if ( (oID != System.DBNull.Value) && (oID != null) ) {
			iTopicID = (int) oID;
		} // if systemMessage
		iTopicID += 1;

		// Check the format of the data
		string sSyntaxError = VerifyHtmlInString (sTitle, userHash, responseBodyArrayList);
		// The title and the text are each checked, with separate messages, and both checks finish
		// before anything is written.
		if (sSyntaxError != null) {
			AppendHtmlTotalFeedbackMessage ("Topic Not Inserted",
			"The topic was not inserted because the title contains a syntax error.",
			"The error message reads as follows:",
			"" + sSyntaxError, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
			return;
		} // if ! parsed
		sSyntaxError = VerifyHtmlInString (sText, userHash, responseBodyArrayList);
		if (sSyntaxError != null) {
			AppendHtmlTotalFeedbackMessage ("Topic Not Inserted",
			"The topic was not inserted because the text contains a syntax error.",
			"The error message reads as follows:",
			"" + sSyntaxError, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
			return;
		} // if ! parsed
		int iFormat = Convert.ToInt32 (sFormat);

		// Convert critical chars to HTML hex codes
		sText = ConvertCriticalCharsToHtmlHexCodes (sText);

		// Clean out the long strings table and push in new contents, if text is too long for a varchar
		if (sText.Length > 252) {
			int iTempResponseID = 0;
			DeleteLongStringFromLongStringsTable (c.FORUMSTRINGS, iForumID, iTopicID, iTempResponseID, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,"","", userHash, responseBodyArrayList);
			if (PutStringIntoLongStringsTable (sText, c.FORUMSTRINGS, iForumID, iTopicID,
				iTempResponseID, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false) {
				AppendHtmlTotalFeedbackMessage ("Store a Long String", "A problem occurred recording the event.",
								"The former long string could not be written to the long string table.",
								"Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
				return;
			} // if ! written
			// For a topic the marker reads like ~~file~~Forum3Topic8Response00.txt: the literal
			// Response0 followed by the response number 0.
			sText = "~~file~~" + "Forum" + iForumID + "Topic" + iTopicID +
				"Response0" + iTempResponseID + ".txt";
		} // if text too long

		// Insert the topic
		JavaDate objJavaDate = new JavaDate ();
		int iRowsAffected = 0;
		// ResponseID 0 marks the topic row, and respondToForumTopic numbers replies upward from
		// it. The title is encoded here at insert time, while the text was encoded above.
		sSQL = "insert into ForumContents values (" + iForumID+ ", " + iUserID + ", '" +
			objJavaDate.getTime () + "', 1, " + iFormat + ", " +
			iTopicID + ", 0, '" + ConvertCriticalCharsToHtmlHexCodes (sTitle) + "', '" + sText + "')";
		iRowsAffected = SubmitSQLExecuteNonQuery (sSQL, userHash);
		if (iRowsAffected == 0) {
			AppendHtmlTotalFeedbackMessage ("Topic Not Created", "The topic could not be inserted into the database.",
							"Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
			return;
		} // if rows affected == 0

		// Redisplay forum
		viewForum (iForumID, 2, iTopicID, -1, false, null, userHash, responseBodyArrayList);
	} // createForumTopic

	/// <summary>
	/// Handles ForumAuthorIndex with or without .&lt;forumID&gt;. A suffix limits the index to that
	/// forum; without a dot, -1 is passed, meaning every forum the user may see.
	/// </summary>
	public void forumAuthorIndex (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Check command to see if there's an index
		string sCommand = (string) userHash ["Command"];
		int iForumId = -1;
		int iDotLocation = sCommand.IndexOf (".");
		if (iDotLocation != -1) {
			string sForumId = sCommand.Substring (iDotLocation+1);
			int iPossibleForumId = Convert.ToInt32 (sForumId);
			iForumId = iPossibleForumId;
		} // if iDotLocation
		displayForumIndex (iForumId, c.INDEX_BY_AUTHOR, userHash, responseBodyArrayList);
	} // forumAuthorIndex

	/// <summary>
	/// Same parsing as forumAuthorIndex, but asks displayForumIndex for date order.
	/// </summary>
	public void forumDateIndex (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Check command to see if there's an index
		string sCommand = (string) userHash ["Command"];
		int iForumId = -1;
		int iDotLocation = sCommand.IndexOf (".");
		if (iDotLocation != -1) {
			string sForumId = sCommand.Substring (iDotLocation+1);
			int iPossibleForumId = Convert.ToInt32 (sForumId);
			iForumId = iPossibleForumId;
		} // if iDotLocation
		displayForumIndex (iForumId, c.INDEX_BY_DATE, userHash, responseBodyArrayList);
	} // forumDateIndex

	/// <summary>
	/// Builds a message index for one forum or, given -1, for every forum allowed by
	/// getCourseForumIDsAndTitlesIntoArrayLists. Each forum's ForumContents rows are read in author
	/// or date order into parallel lists. The lists are then walked, backwards in date mode,
	/// starting a heading per forum and packing each message into a ~~~-separated string for
	/// displayAndEmptyForumIndexDisplayArrayList.
	/// </summary>
	public void displayForumIndex (int iForumToSearch, int iIndexMode,
	Hashtable userHash, ArrayList responseBodyArrayList) {	
		// Fill some user info arrays
		int iCourseID = (int)userHash ["Course"];
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		string sTempString = "";
		ArrayList forumCourseForumIDArrayList = new ArrayList ();
		ArrayList forumCourseTitleArrayList = new ArrayList ();
		ArrayList forumTitleArrayList = new ArrayList ();
		ArrayList forumIDArrayList = new ArrayList ();
		// A given forum ID is used as is; otherwise the allowed list from the level filter
		// supplies the forums, and its title list stays aligned with it.
		if (iForumToSearch != -1) {
			forumIDArrayList.Add (iForumToSearch);
			string sForumID = "" + iForumToSearch;
			sTempString = GetForumTitle (sForumID, userHash, responseBodyArrayList);
			forumTitleArrayList.Add (sTempString);
		} else {
			getCourseForumIDsAndTitlesIntoArrayLists (iCourseID, iUserID, iLevel,
			forumCourseForumIDArrayList, forumCourseTitleArrayList, forumIDArrayList,
			forumTitleArrayList, userHash, responseBodyArrayList);
		} // if iForumToSearch

		// Fill data structures with entries
		ArrayList iIndexForumIDArrayList = new ArrayList ();
		ArrayList iIndexUserIDArrayList = new ArrayList ();
		ArrayList iIndexDateArrayList = new ArrayList ();
		ArrayList iIndexTypeArrayList = new ArrayList ();
		ArrayList iIndexTopicIDArrayList = new ArrayList ();
		ArrayList iIndexResponseIDArrayList = new ArrayList ();
		ArrayList iIndexTopicTitleArrayList = new ArrayList ();
		string sSQL = "";
		int iForumID = -1;
		int iType = -1;
		int iTopicID = -1;
		string sTime = "";
		int iWriterID = -1;
		int iResponseID = -1;
		string sTitle = null;
		for (int i = 0; i < forumIDArrayList.Count; i++) {
			iForumID = (int)forumIDArrayList [i];
			sSQL = "Select * from ForumContents where ForumID = "+iForumID+" order by ";
			// DateTime holds a number as text. Ordering by datalength first and then by the text
			// puts shorter numbers first, so 999 sorts before 1000, which plain text order would
			// reverse.
			if (iIndexMode == c.INDEX_BY_AUTHOR)
				sSQL += "UserID, datalength(DateTime), DateTime";
			else if (iIndexMode == c.INDEX_BY_DATE)
				sSQL += "datalength(DateTime), DateTime, UserID";
			SqlDataReader dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
			if (dataReader != null) {
				while (dataReader.Read()) {
					iForumID = (int)dataReader ["ForumID"];
					iIndexForumIDArrayList.Add (iForumID);
					iWriterID = (int)dataReader ["UserID"];
					iIndexUserIDArrayList.Add (iWriterID);
					sTime = (string)dataReader ["DateTime"];
					iIndexDateArrayList.Add (sTime);
					iType = (int)dataReader ["Type"];
					iIndexTypeArrayList.Add (iType);
					iTopicID = (int)dataReader ["TopicID"];
					iIndexTopicIDArrayList.Add (iTopicID);
					iResponseID = (int)dataReader ["ResponseID"];
					iIndexResponseIDArrayList.Add (iResponseID);
					sTitle = (string)dataReader ["Title"];
					if (sTitle != null) {
						sTitle = sTitle.Trim ();
					} else {
						sTitle = "";
					} // if sTitle
					iIndexTopicTitleArrayList.Add (ConvertHtmlHexCodesToChars (sTitle, false));
				} // while
				dataReader.Close();
			} // if dataReader
		} // for i

		// Create Html table soup
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);

		// Write the messages
		int displayedForumID = -1;
		int writerID = -1;
		ArrayList ArrayListTempTextArrayList = new ArrayList ();
		for (int i = 0; i < iIndexForumIDArrayList.Count; i++) {

			// Get the index
			int index = i;
			// In date mode the walk runs from the end: with 5 entries, i = 0 reads index 4, so the
			// newest message comes first. Forums were appended in order, so they too appear
			// reversed.
			if (iIndexMode == c.INDEX_BY_DATE)
				index = (iIndexForumIDArrayList.Count - (i+1));
			iForumID = (int)iIndexForumIDArrayList [index];
			writerID = (int)iIndexUserIDArrayList [index];
			sTime = (string)iIndexDateArrayList [index];
			iType = (int)iIndexTypeArrayList [index];
			iTopicID = (int)iIndexTopicIDArrayList [index];
			iResponseID = (int)iIndexResponseIDArrayList [index];
			sTitle = (string)iIndexTopicTitleArrayList [index];

			// Begin a new table when the forum ID no longer matches
			if (iForumID != displayedForumID) {

				// Display the last table 
				if (ArrayListTempTextArrayList.Count > 0) {
					// Rows are grouped by forum, so a change of forum ID flushes the collected
					// strings as one table before the next forum's heading is written.
					displayAndEmptyForumIndexDisplayArrayList (ArrayListTempTextArrayList, iIndexMode, userHash, responseBodyArrayList);
				} // if ArrayListTempTextArrayList

				// Start a new table
				displayedForumID = iForumID;
				string sID = "" + displayedForumID;
				string sForumTitle = GetForumTitle (sID, userHash, responseBodyArrayList);
				sTempString = "Index of Forum Messages ";
				if (iIndexMode == c.INDEX_BY_DATE)
					sTempString += "Sorted by Date";
				else sTempString += "Sorted by Author";
				AppendHtmlHeading (sTempString, true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlHeading (ConvertHtmlHexCodesToChars (sForumTitle, false), true, true, 0, userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
			} // if displayedForum != forumID

			// Convert all this to latin characters or parts of links
			long lngJDate = Convert.ToInt64 (sTime);
			// The stored time number is formatted by SerfDateString; a non-numeric value makes
			// Convert.ToInt64 throw.
			string sDate = SerfDateString (lngJDate, false, true);
			string sID2 = "" + writerID;
			string sUserName = GetUserNameToDisplay (sID2, userHash, responseBodyArrayList);
			string sRowIcon = "";
			string sRowIconAltText = "";
			// The first two ~~~ fields are date then name in date mode, and name then date in
			// author mode. Because each string in author mode starts with the display name,
			// sorting the strings orders rows by author first.
			if (iIndexMode == c.INDEX_BY_DATE)
				sTempString = sDate+"~~~"+sUserName+"~~~";
			else sTempString = sUserName+"~~~"+sDate+"~~~";

			// Start making the link, skipping what comes first, depending up search mode
			sTempString += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForumTopic." + displayedForumID +
			"." + iTopicID;
			// Replies have an empty title, so their links add .<response>#index, for example
			// EnterForumTopic.3.7.5#index. enterForumTopic passes the 5 on so viewForum plants the
			// index anchor at that reply; topic rows link to the topic alone.
			if (sTitle.Length == 0) {
				sTempString += "." + iResponseID + "#index";
			} // if sTitle

			// Form the forum title for the link
			sTempString +=
			"\">" + GetForumTopicTitle (""+displayedForumID, ""+iTopicID, userHash, responseBodyArrayList) + "</a>";
		
			// Determine the kind of icon, continue making title link
			if (sTitle.Length == 0) {
				sRowIcon = (string) userHash ["GenericTitleIcon"];
				sRowIconAltText = "GenericTitleIconAltText";
			} else {
				sRowIcon = (string) userHash ["ClassTitleIcon"];
				sRowIconAltText = "ClassTitleIconAltText";
			} // if iTitle...
			sTempString += "~~~<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForumTopic." + displayedForumID +
			"." + iTopicID;
			if (sTitle.Length == 0) {
				sTempString += "." + iResponseID + "#index";
			} // if sTitle
			sTempString += "\">";
			sTempString += "<img src=\"";
			// Icon paths not starting with http get c.sSerfWebDirectoryURL prepended; absolute
			// URLs are used unchanged.
			if (sRowIcon != null && ! sRowIcon.StartsWith("http"))
				sTempString += c.sSerfWebDirectoryURL;
			sTempString += sRowIcon + "\" border=0 width=18 height=19";
			sTempString = AppendAltTextTag (sTempString, sRowIconAltText, userHash);
			sTempString += "></a>";
				
			// Add the string to the text data arraylist
			ArrayListTempTextArrayList.Add (sTempString);
		} // for i

		if (ArrayListTempTextArrayList.Count > 0) {
			displayAndEmptyForumIndexDisplayArrayList (ArrayListTempTextArrayList, iIndexMode, userHash, responseBodyArrayList);
		} // if ArrayListTempTextArrayList

		AppendHtmlTransparentSpacer (14, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		// Create and access links show only below level 5, the same threshold the forum menu uses.
		if (iLevel < 5) {
			sTempString = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForum\">Create a New Forum</a> | " +
						   "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditForumAccess\">Edit a Forum's Access List</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
		} // if iLevel
		sTempString = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Forum</a> | " +
			"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumAuthorIndex\">Author Index</a> | " +
			"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumDateIndex\">Date Index</a>";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sTempString, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // displayForumIndex

	/// <summary>
	/// Writes one table of index rows, then clears the list passed in so displayForumIndex can
	/// reuse it for the next forum. In author mode the strings go through
	/// SortArrayListIntoArrayList first; in date mode they keep the order displayForumIndex built.
	/// </summary>
	public void displayAndEmptyForumIndexDisplayArrayList (ArrayList displayArrayList, int iIndexMode,
	Hashtable userHash, ArrayList responseBodyArrayList) {
		string sTempString = "";
		string sFillColor2 = (string)userHash ["FillColor2"];
		BeginHtmlSizedTable (true, 1, 0, 7, 0, "600", sFillColor2, responseBodyArrayList);
		if (iIndexMode == c.INDEX_BY_AUTHOR) {
			ArrayList SortedArrayListTextArrayList = new ArrayList ();
			// The sorted copy is a separate list and is cleared after use, so the caller's list is
			// emptied only by the Clear at the end.
			SortArrayListIntoArrayList (displayArrayList, SortedArrayListTextArrayList);
			for (int j = 0; j < SortedArrayListTextArrayList.Count; j++) {
				sTempString = (string)SortedArrayListTextArrayList [j];
				putForumIndexStringIntoTableRow (sTempString, iIndexMode, userHash, responseBodyArrayList);
			} // for j
			SortedArrayListTextArrayList.Clear ();
		} else {
			for (int j = 0; j < displayArrayList.Count; j++) {
				sTempString = (string)displayArrayList [j];
				putForumIndexStringIntoTableRow (sTempString, iIndexMode, userHash, responseBodyArrayList);
			} // for j
		} // if iIndexMode
		displayArrayList.Clear ();
		ConcludeHtmlTable (responseBodyArrayList, true);
	} // displayAndEmptyForumIndexDisplayArrayList

	/// <summary>
	/// Splits a string of four ~~~-separated fields and writes them as one row in the order fourth
	/// (icon link), first, second, third (topic link). The local names do not fix the meaning: in
	/// date mode the first field is the date, in author mode the name. A string without three
	/// separators writes nothing.
	/// </summary>
	public void putForumIndexStringIntoTableRow (string sString, int iIndexMode,
	Hashtable userHash, ArrayList responseBodyArrayList) {
		int first = -1;
		int second = -1;
		int third = -1;
		string sText = "";
		string sDate = "";
		string sUserName = "";
		string sActivityName = ""; 
		first = sString.IndexOf ("~~~");
		second = sString.IndexOf ("~~~", first+3);
		third = sString.IndexOf ("~~~", second+3);
		if ( (first != -1) && (second != -1) && (third != -1) ) {
			sText = sString.Substring (0, first);
			sDate = sString.Substring (first+3, second-(first+3));
			sUserName = sString.Substring (second+3, third-(second+3));
			sActivityName = sString.Substring (third+3);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sActivityName, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sDate, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sUserName, true, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
		} // if first != -1...
	} // putForumIndexStringIntoTableRow

	/// <summary>
	/// Handles EnterForumTopic.&lt;forum&gt;.&lt;topic&gt; and the index form
	/// EnterForumTopic.&lt;forum&gt;.&lt;topic&gt;.&lt;response&gt;. The optional third part is
	/// passed on as the reply to mark with the index anchor, and -1 otherwise; viewForum then shows
	/// just that topic.
	/// </summary>
	public void enterForumTopic (Hashtable userHash, ArrayList responseBodyArrayList) {

		// Parse the command
		string sCommand = (string) userHash ["Command"];
		int iParamForumID = -1;
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iParamTopicID = -1;
		int iDotLocation2 = sCommand.IndexOf (".", iDotLocation+1);
		string sTopicID = "";
		int iParamSquawkToIndexItem = -1;
		int iDotLocation3 = sCommand.IndexOf (".", iDotLocation2+1);
		string sSquawkToIndexItem = "";
		// Three dots give all three parts. Exactly two dots give forum and topic with the topic
		// running to the end, and anything less leaves -1 for the error page.
		if ( (iDotLocation != -1) && (iDotLocation2 != -1) && (iDotLocation3 != -1) ) {
			sForumID = sCommand.Substring (iDotLocation+1, iDotLocation2-(iDotLocation+1));
			iParamForumID = Convert.ToInt32 (sForumID);
			sTopicID = sCommand.Substring (iDotLocation2+1, iDotLocation3-(iDotLocation2+1));
			iParamTopicID = Convert.ToInt32 (sTopicID);
			sSquawkToIndexItem = sCommand.Substring (iDotLocation3+1);
			iParamSquawkToIndexItem = Convert.ToInt32 (sSquawkToIndexItem);
		} else if ( (iDotLocation != -1) && (iDotLocation2 != -1) ) {
			sForumID = sCommand.Substring (iDotLocation+1, iDotLocation2-(iDotLocation+1));
			iParamForumID = Convert.ToInt32 (sForumID);
			sTopicID = sCommand.Substring (iDotLocation2+1);
			iParamTopicID = Convert.ToInt32 (sTopicID);
		} // if iDotLocation
		if ( ( iParamForumID == -1 ) || ( iParamTopicID == -1 ) ) {
			AppendHtmlTotalFeedbackMessage ("Topic Entry Problem", "A parameter attached to the command from the topic entry form",
			"is null; the forum cannot be edited.", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage

		// Redisplay the forum
		viewForum (iParamForumID, 2, iParamTopicID, iParamSquawkToIndexItem, false, null, userHash, responseBodyArrayList);
	} // enterForumTopic

	/// <summary>
	/// Renders topics with their responses after an access check. iViewMode 1 takes every topic of
	/// the forum in TopicID order, and 2 only TopicID iViewParm. Each topic's Type 1 row is drawn,
	/// then its Type 2 rows by ResponseID. A bookmark anchor goes before the last reply when
	/// bJumpDownToLastBookmark is set, an index anchor at reply iViewIndexedResponse, and then the
	/// topic's action links.
	/// </summary>
	public void viewForum (int iForumID, int iViewMode, int iViewParm,
		int iViewIndexedResponse, bool bJumpDownToLastBookmark,
		ArrayList ArrayListSearchArrayList, Hashtable userHash, ArrayList responseBodyArrayList) {

		// Check some stuff
		string sCommand = (string)userHash ["Command"];
		string sSQL = "";
		int iCourseID = (int)userHash ["Course"];
		int iUserID = (int)userHash ["ID"];
		int iLevel = (int)userHash ["Level"];
		bool bHasAccess = userHasAccessToForum (iForumID, iUserID, iLevel, iCourseID, userHash, responseBodyArrayList);
		if ( ! bHasAccess) {
			AppendHtmlTotalFeedbackMessage ("Access to Forum Denied", "You are not authorized to enter this forum.",
							"If you think you should be, consult with your",
							"instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
			return;
		} // if ! hasAccess

		// Fill a data structure with entries to view
		ArrayList iTutorialArrayList = new ArrayList ();
		// Mode 2 still selects from Type 1 rows, so a TopicID with no topic row yields an empty
		// list.
		if (iViewMode == 1) {
			sSQL = "select TopicID from ForumContents where " +
			"ForumID = " + iForumID + " and " +
			"type = 1 order by TopicID";
		} else if (iViewMode == 2) {
			sSQL = "select TopicID from ForumContents where " +
			"ForumID = " + iForumID + " and " +
			"type = 1" +
			" and TopicID = " + iViewParm;
		} // if iViewMode
		SqlDataReader dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
		if (dataReader != null) {
			while (dataReader.Read()) {
				int iTopicID = (int)dataReader ["TopicID"];
				iTutorialArrayList.Add (iTopicID);
			} // while
			dataReader.Close();
		} // if dataReader
		// An empty list, for example a TopicID with no topic row, ends with the problem message
		// before any heading is written.
		if (iTutorialArrayList.Count == 0) {
			AppendHtmlTotalFeedbackMessage ("Forum Display Problem","The ArrayListTopicsToDisplayArrayList is empty.",
							"Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
			return;
		} // if iTutorialArrayList.Count

		// Write out heading
		BeginHtmlSpacerTableAndRowAndColumn (7, responseBodyArrayList);
		string sHeading = "View Discussion Forum";
		if (iViewMode == 2)
			sHeading = "View Discussion Topic";
		AppendHtmlHeading (sHeading, true, false, 2, userHash, responseBodyArrayList);
		string sTemp = "" + iForumID;
		string sForumTitle = GetForumTitle (sTemp, userHash, responseBodyArrayList);
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sForumTitle, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		// The jump link repeats the current command with #bookmark, so following it requests the
		// same view and scrolls to the anchor placed before the last reply.
		if (bJumpDownToLastBookmark) {
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
			sSQL = "You can <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" +
			sCommand + "#bookmark\">move down quickly</a> to the response you just entered.";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSQL, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		} // if bJumpDownToLastBookmark
		
		// Write out contents 
		BeginHtmlGenericFieldFrame (true, "600", 7, userHash, responseBodyArrayList);
		string strTopicDate = "";
		string sText = "";
		int topicWriterID = -1;
		int iTopicFormatting = -1;
		int iNumResponses = -1;
		for (int i = 0; i < iTutorialArrayList.Count; i++) {
			int iTopicID = (int)iTutorialArrayList[i];
			sSQL = "select UserID, DateTime, Title, Formatting, Text from ForumContents where " +
			"ForumID = " + iForumID + " and " +
			"Type = 1 and " +
			"TopicID = " + iTopicID;
			dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
			if (dataReader != null) {
				if (dataReader.Read()) {
					topicWriterID = (int)dataReader ["UserID"];
					strTopicDate = (string)dataReader ["DateTime"];
					if (strTopicDate != null) {
						strTopicDate = strTopicDate.Trim ();
					} else {
						strTopicDate = "";
					} // if strTopic
					// sForumTitle is reused to hold this topic's title, which is then passed to
					// every reply box below.
					sForumTitle = (string) dataReader ["Title"];
					if (sForumTitle != null) {
						sForumTitle = sForumTitle.Trim ();
					} else {
						sForumTitle = "";
					} // if sForumTitle != null
					iTopicFormatting = (int)dataReader ["Formatting"];
					sText = (string) dataReader ["Text"];
					if (sText != null) {
						sText = sText.Trim ();
					} else {
						sText = "";
					} // if sText != null
				} // if
				dataReader.Close();
			} // if dataReader

			// Write the topic contents
			appendHtmlForumMessage (1, 0, iTopicID,
			topicWriterID, strTopicDate, iTopicFormatting,
			ConvertHtmlHexCodesToChars (sForumTitle, false), ConvertHtmlHexCodesToChars (sText, false),
			iForumID, userHash, responseBodyArrayList);

			// Determine how many responses there are for this topic
			iNumResponses = 0;
			// Replies are read into parallel lists and the reader is closed before any of them is
			// drawn.
			ArrayList iMessageWriterIDArrayList = new ArrayList ();
			ArrayList sMessageDateArrayList = new ArrayList ();
			ArrayList iMessagingFormattingArrayList = new ArrayList ();
			ArrayList sTextArrayList = new ArrayList ();
			ArrayList iResponseIDArrayList = new ArrayList ();
			int iResponseID = -1;
			sSQL = "select UserID, DateTime, Formatting, ResponseID, Text from ForumContents where " +
			"ForumID = " + iForumID + " and " +
			"Type = 2 and " +
			"TopicID = " + iTopicID + " order by ResponseID";
			dataReader = SubmitSqlExecuteReader (sSQL, true, userHash);
			if (dataReader != null) {
				while (dataReader.Read()) {
					topicWriterID = (int)dataReader ["UserID"];
					iMessageWriterIDArrayList.Add (topicWriterID);
					strTopicDate = (string)dataReader ["DateTime"];
					if (strTopicDate != null) {
						strTopicDate = strTopicDate.Trim ();
					} else {
						strTopicDate = "";
					} // if strTopicDate
					iTopicFormatting = (int)dataReader ["Formatting"];
					iMessagingFormattingArrayList.Add (iTopicFormatting);
					iResponseID = (int)dataReader ["ResponseID"];
					iResponseIDArrayList.Add (iResponseID);
					sText = (string)dataReader ["Text"];
					if (sText != null) {
						sText = sText.Trim ();
					} else {
						sText = "";
					} // if sText
					sMessageDateArrayList.Add (strTopicDate);
					sTextArrayList.Add (sText);
					iNumResponses++;
				} // while
				dataReader.Close();
			} // if dataReader

			// Write the responses
			iResponseID = -1;
			for (int j = 0; j < iMessageWriterIDArrayList.Count; j++) {

				// Specially name the last response in the list as a bookmark
				iResponseID = (int)iResponseIDArrayList [j];
				// The bookmark goes before the last reply only. In mode 1 each topic's last reply
				// gets one, so the anchor name can repeat on the page.
				if ((bJumpDownToLastBookmark) && (j == iMessageWriterIDArrayList.Count - 1)) {
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<a name=\"bookmark\"></a>", false, responseBodyArrayList);
				} // if j == iMessageWriterIDArrayList.Count - 1
				// The index anchor marks the reply whose stored ResponseID matches, which is how
				// index links land on a single reply.
				if (iViewIndexedResponse == iResponseID) {
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<a name=\"index\"></a>", false, responseBodyArrayList);
				} // if iViewIndexedResponse

				// Write the contents
				topicWriterID = (int)iMessageWriterIDArrayList [j];
				strTopicDate = (string)sMessageDateArrayList [j];
				iTopicFormatting = (int)iMessagingFormattingArrayList [j];
				sText = (string)sTextArrayList [j];
				// Reply boxes are numbered by position, j+1, not by the stored ResponseID.
				appendHtmlForumMessage (2, j+1, iTopicID,
				topicWriterID, strTopicDate, iTopicFormatting,
				ConvertHtmlHexCodesToChars (sForumTitle, false), ConvertHtmlHexCodesToChars (sText, false),
				iForumID, userHash, responseBodyArrayList);

			} // for j

			// Allow user to enter a new topic, return to list of topics, or exit
			sSQL = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?RespondToForumTopic."+
			sTemp+"."+iTopicID+"\">Respond to This Topic</a> | " +
			"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateForumTopic."+sTemp+
			"\">Start a New Topic</a> | " +
			"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForum."+sTemp+
			"\">Read a Different Topic</a> | " +
			"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EnterForums\">Enter a Different Forum</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSQL, true, responseBodyArrayList);
			sSQL = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumAuthorIndex."+sTemp+"\">Author Index</a> | " +
			"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ForumDateIndex."+sTemp+"\">Date Index</a>";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSQL, true, responseBodyArrayList);

			// Invite user to edit the last message, if user wrote it
			if (topicWriterID == iUserID) {
				// After the loops, topicWriterID holds the writer of the last reply, or of the
				// topic when there are none, so only that writer sees the offer. The link uses the
				// reply count as ResponseID, which names the last reply when IDs run 1 to n; with
				// no replies it is 0, the topic row itself.
				sSQL = "You may also <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditForumMessage."+
				sTemp+"."+iTopicID+"."+iNumResponses+"\">edit the last message</a> you wrote.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSQL, true, responseBodyArrayList);
			} // if topicWriterID == iUserID

			// Invite user to delete the topic, if user is instructor
			if (iLevel < 5) {
				// Levels below 5 get a delete link worded by level: 4 assistant, 3 instructor,
				// below 3 administrator. deleteForumTopic checks the level again on submit.
				sSQL = "Since you are ";
				if (iLevel == 4)
					sSQL += "a teaching assistant";
				else if (iLevel == 3)
					sSQL += "an instructor";
				else if (iLevel < 3)
					sSQL += "an administrator";
				sSQL += ", you may also <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteForumTopic."+
				sTemp+"."+iTopicID+"\">delete this Topic</a>.";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sSQL, true, responseBodyArrayList);
			} // if iLevel
		} // for i
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn (responseBodyArrayList);
	} // viewForum

	/// <summary>
	/// Draws one message box: a grey header with the writer's name, an icon and the date, then a
	/// row of two headings, then the body. Type 1 is a topic, with its title on the left and Topic
	/// #n on the right; type 2 a reply, with Response #n on the left and the topic title on the
	/// right. The body is expanded from the long-string table for ~~file~~ text, else passed
	/// through ReplaceSerfSpecialCodesInText, then shaped by iFormatting.
	/// </summary>
	public void appendHtmlForumMessage (int iType, int iResponseNumber, int iTopicNumber, int iWriterID, string sTime, int iFormatting,
	string sTitle, string sText, int iForumID, Hashtable userHash, ArrayList responseBodyArrayList) {
		// Begin the table
		string sColBorder = (string)userHash["ColBorder"];
		int iColBorder = 0;
		if ( (sColBorder != null) && (sColBorder.CompareTo ("") != 0 )) {
			iColBorder = Convert.ToInt32 (sColBorder);
		}
		string sColCellSpacing = (string)userHash["ColCellSpacing"];
		int iColCellSpacing = 0;
		if ( (sColCellSpacing != null) && (sColCellSpacing.CompareTo ("") != 0 )) {
			iColCellSpacing = Convert.ToInt32 (sColCellSpacing);
		}
		int iColCellPadding = 0;
		string sColCellPadding = (string)userHash["ColCellPadding"];
		if ( (sColCellPadding != null) && (sColCellPadding.CompareTo ("") != 0 )) {
			iColCellPadding = Convert.ToInt32 (sColCellPadding);
		}
		string sFillColor1 = (string) userHash ["FillColor1"];
		string sFillColor2 = (string) userHash ["FillColor2"];
		string sClassTitleIcon = (string) userHash ["ClassTitleIcon"];
		string sGenericTitleIcon = (string) userHash ["GenericTitleIcon"];
		string sText2 = "";
		// Inner widths shrink from 570 by padding and spacing. With padding 3 and spacing 2, the
		// header table is 570 - 12 = 558 wide and the title table 570 - 4 - 12 = 554; the body
		// table is always 560.
		int iStandardTableWidth = 570;
		string sTableWidth = null;
		sTableWidth = "" + iStandardTableWidth;
		BeginHtmlSizedTable (true, 1, 0, 7, 0, sTableWidth, "ffffff", responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 2, "", null);
		sTableWidth = "" + (iStandardTableWidth - (iColCellPadding*4));
		BeginHtmlSizedTable (true, iColBorder, 0, iColCellPadding, 0, sTableWidth, "dddddd", responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, null, null);

		// Writer info
		string sWriterID = "" + iWriterID;
		string sUserName = GetUserNameToDisplay (sWriterID, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sUserName, false, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 3, null, null);
		string sRowIcon = "";
		string sRowIconAltText = "";
		if (iType == 1) {
			sRowIcon = sClassTitleIcon;
			sRowIconAltText = "ClassTitleIconAltText";
		} else if (iType == 2) {
			sRowIcon = sGenericTitleIcon;
			sRowIconAltText = "GenericTitleIconAltText";
		} // if iType
		string sIconText = "<img src=\"";
		if (sRowIcon != null && ! sRowIcon.StartsWith("http"))
			sIconText += c.sSerfWebDirectoryURL;
		sIconText += sRowIcon + "\" width=18 height=19";
		sIconText = AppendAltTextTag (sIconText, sRowIconAltText, userHash);
		sIconText += ">";
		// An empty icon setting replaces the whole image tag with a non-breaking space.
		if (sRowIcon.CompareTo ("") == 0) {
			sIconText = "&nbsp";
		} // if sRowIcon
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sIconText, false, responseBodyArrayList);
		// sTime is the stored number text; JavaDate formats it with toLocaleString, and a
		// non-numeric value makes Convert.ToInt64 throw.
		long iJavaDate = System.Convert.ToInt64 (sTime);
		JavaDate objJavaDate = new JavaDate (iJavaDate);
		string sDate = objJavaDate.toLocaleString ();
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sDate, false, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);

		sTableWidth = "" + (iStandardTableWidth
		- (iColCellSpacing*2)
		- (iColCellPadding*4));
		BeginHtmlSizedTable (true, iColBorder, iColCellSpacing, iColCellPadding, 0,
							 sTableWidth, "", responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, null, null);

		// Forum title
		string sFormTitle = "";
		if (iType == 1) {
			sFormTitle = "Topic #" + iTopicNumber;
		} else if (iType == 2) {
			sFormTitle = ConvertHtmlHexCodesToChars (sTitle, false);
		} // if iType
		string sResponseTitle = "";
		if (iType == 1) {
			sResponseTitle = ConvertHtmlHexCodesToChars (sTitle, false);
		} else if (iType == 2) {
			sResponseTitle = "Response #" + iResponseNumber;
		} // if iType

		// Write the response number and title
		AppendHtmlHeading (sResponseTitle, false, true, 1, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 3, null, null);
		AppendHtmlHeading (sFormTitle, false, false, 1, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);

		// Write the text in a subtable cell
		sTableWidth = "" + (iStandardTableWidth - 10);
		BeginHtmlSizedTable (true, 0, 0, 7, 0, sTableWidth, "", responseBodyArrayList);
		BeginHtmlTableRow (responseBodyArrayList);
		BeginHtmlTableCell (responseBodyArrayList, 2, 1, null, null);
		// A ~~file~~ body is used as reassembled and skips ReplaceSerfSpecialCodesInText; an empty
		// body stays empty.
		if (sText.StartsWith ("~~file~~") ) {
			sText2 = GetSegmentsFromLongStringIntoString (sText.Substring (8),
											  true, userHash, responseBodyArrayList);
		} else if ( sText.CompareTo ("") != 0 ) {
			sText2 = sText;
			sText2 = ReplaceSerfSpecialCodesInText (sText2, userHash, responseBodyArrayList);
		} // if
		// Formatting 1 runs FormatAsciiForHtmlAppearance; 2 rewraps the text to lines of at most
		// 68 characters inside <pre>; 3 or any other value shows the text as HTML unchanged.
		if (iFormatting == 1) {
			sText2 = FormatAsciiForHtmlAppearance (sText2, true, true);
		} else if (iFormatting == 2) {
			sText2 = ReformatStringSoLongestLineIsLimitedInLength
				(68, sText2, false, userHash, responseBodyArrayList);
			sText2 = "<pre>"+sText2+"</pre>";
		} // if iFormat
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sText2, false, responseBodyArrayList);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		ConcludeHtmlTableCell (responseBodyArrayList);
		ConcludeHtmlTableRow (responseBodyArrayList);
		ConcludeHtmlTable (responseBodyArrayList, true);
		AppendHtmlBreak (responseBodyArrayList);
	} // appendHtmlForumMessage

	/// <summary>
	/// Redisplays the topic named by &lt;word&gt;.&lt;forum&gt;.&lt;topic&gt; in single-topic mode
	/// with no bookmark or index anchor.
	/// </summary>
	public void returnToForumTopic (int iForumToEnter, Hashtable userHash, ArrayList responseBodyArrayList) {
		string sCommand = (string) userHash ["Command"];
		int iParamForumID = -1;
		int iDotLocation = sCommand.IndexOf (".");
		string sForumID = "";
		int iParamTopicID = -1;
		int iDotLocation2 = -1;
		if (iDotLocation != -1) {
			iDotLocation2 = sCommand.IndexOf (".", iDotLocation+1);
		}
		string sTopicID = "";
		if ( (iDotLocation != -1) && (iDotLocation2 != -1) ) {
			sForumID = sCommand.Substring (iDotLocation+1, iDotLocation2-(iDotLocation+1));
			iParamForumID = Convert.ToInt32 (sForumID);
			sTopicID = sCommand.Substring (iDotLocation2+1);
			iParamTopicID = Convert.ToInt32 (sTopicID);
		} // if iDotLocation
		// Only a missing forum ID is refused here. With a single dot the topic stays -1, viewForum
		// finds no such topic, and it shows its own problem message.
		if ( (iParamForumID == -1) ) {
			AppendHtmlTotalFeedbackMessage ("Topic Entry Problem", "A parameter attached to the command from the topic entry form",
			"is null; the forum cannot be edited.", "", "", userHash, responseBodyArrayList);
			return;
		} // if systemMessage

		// Redisplay the forum
		viewForum (iParamForumID, 2, iParamTopicID,
				   -1, false, null, userHash, responseBodyArrayList);
	} // returnToForumTopic

} // Forum class

} // namespace
