/*
 * Builds the roster-management pages of a web application and carries out the roster changes that
 * those pages post back. Display methods append HTML to the shared responseBodyArrayList buffer
 * and emit forms that post to Default.aspx, with a query key naming the action, such as
 * createRoster, deleteRoster, addStudentToRoster or reconfigureRoster. The matching handlers read
 * the posted fields from the HttpRequest stored in userHash, check numeric IDs with IsWholeNumber,
 * run SQL through inherited helpers, and then append a feedback message or redisplay a form.
 * RosterIndex holds one row per roster with its ID, owner and title, and Rosters holds RosterID
 * and UserID membership pairs. Courses links the session's current course, userHash["Course"], to
 * its roster. User types decide who appears in each menu: types below 4 can own rosters, type 4
 * users are offered as teaching assistants, and types above 4 appear in the student lists.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.Configuration;
using System.Data.SqlTypes;
using static Serf.c;

namespace Serf
{
	/// <summary>
	/// Holds no state of its own. Every method works only through its two arguments: it reads
	/// request and session values from userHash and appends markup to responseBodyArrayList. It
	/// relies on Utility and the static import for the HTML builders, the SQL submission helpers,
	/// and values such as sMyIPAddress and bCenteringDueToSidebar.
	/// </summary>
	public class Roster : Utility
	{
        public Roster()
		{
		}

		/// <summary>
		/// Accepts an optional leading minus sign followed by at least one ASCII digit, so "42" and
		/// "-7" pass while "", "-", "+3", " 5" and "1.5" fail. It makes no length or range check,
		/// so a digit string too large for an int still returns true. Handlers call it before the
		/// posted IDs are concatenated into SQL statements.
		/// </summary>
		private static bool IsWholeNumber(string sValue)
		{
		// Null and empty input are rejected before any indexing, so sValue[0] below always has a
		// character to read.
		if (sValue == null || sValue.Length == 0)
			return false;
		int nStart = 0;
		// Skipping the sign makes the digit loop start after it.
		if (sValue[0] == '-')
			nStart = 1;
		// A lone "-" leaves nothing to check after the sign and is rejected here; without this
		// test the empty loop would fall through and return true.
		if (nStart == sValue.Length)
			return false;
		for (int i = nStart; i < sValue.Length; ++ i)
			{
			// Only '0' through '9' count; any other character, including a second minus sign or a
			// space, fails the whole string.
			if (sValue[i] < '0' || sValue[i] > '9')
				return false;
			}
		return true;
		}

		/// <summary>
		/// Renders every row of RosterIndex as a table below the menu bar and banner, then appends
		/// the option links for the user's type and level.
		/// </summary>
		public void listRosters(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		// The menu bar and banner are written before the query runs, so the error page below still
		// carries them.
		AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
		AppendHtmlBanner(userHash, 1, responseBodyArrayList);

		// Select * shows whatever columns RosterIndex currently has, in the table's column order.
		string sqlQueryString = "Select * from RosterIndex";

		SqlDataReader myReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
		// A null reader is treated as a failed query. The message carries the query text, and the
		// method returns before any heading or options are written.
		if (myReader == null) 
			{
				AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sqlQueryString, "", userHash, responseBodyArrayList);
				return;
			}

		AppendHtmlHeading("Serf Rosters", true, false, 2, userHash, responseBodyArrayList);
		// The reader has to stay open until the table builder has finished with it, so Close comes
		// after this call.
		AppendHtmlDataReader(myReader, "Serf Rosters", true, 16, 4, false, userHash, responseBodyArrayList);

		myReader.Close();

		AppendHtmlNewParagraph(responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Emits the form whose OwnerID and Title fields createRoster reads; the field names passed
		/// to the builders must match the names createRoster looks up.
		/// </summary>
		public void displayCreateRosterForm(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		// The action URL is built from sMyIPAddress, so the form posts to that host with the
		// createRoster key.
		BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?createRoster", responseBodyArrayList);
		AppendHtmlHeading("Create a New Roster", true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "the new roster, then enter a title for the roster.", true, responseBodyArrayList);
		// The owner menu is filled from Users rows with UserType < 4, labelled from LastName,
		// FirstName and SerfName. It posts the chosen row's UserID as OwnerID.
		AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
		AppendHtmlNewParagraph(responseBodyArrayList);
		// This is the title that createRoster compares against existing titles before inserting.
		AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
		AppendHtmlBreak(responseBodyArrayList);
		AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

    		/// <summary>
    		/// Adds the option links after the shared form body; deleteRoster reuses the body alone
    		/// under a different heading.
    		/// </summary>
    		public void displayDeleteRosterForm(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		displayDeleteRosterFormGuts("Delete a Roster", userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Builds only the deletion form, without option links, so each caller can append them
		/// itself. sTitle becomes the heading, which lets deleteRoster show "Roster Deleted" above
		/// a fresh copy of the form.
		/// </summary>
		public void displayDeleteRosterFormGuts(string sTitle, Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		string sTempString = (string)userHash["ColCellPadding"];
		int nTemp = 0;
		if (sTempString != null && sTempString.CompareTo("") != 0)
			 nTemp = Convert.ToInt32(sTempString);

		string sTemp = null;

		BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?deleteRoster", responseBodyArrayList);
		AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		sTemp = "Pull down the menu to select the Roster you want to";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);
		// The menu is fed from RosterIndex with no filter, showing Title and posting RosterID,
		// which deleteRoster reads.
		AppendHtmlDropdownMenuFedFromTable("RosterID", 1, "RosterIndex", "", "", "RosterID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
		AppendHtmlBreak(responseBodyArrayList);
		AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
		}

		/// <summary>
		/// Wraps the shared add-student body with a heading and the option links;
		/// addStudentToRoster reuses the body after a successful insert.
		/// </summary>
		public void displayAddStudentToRosterForm(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		AppendHtmlHeading("Add a Student to the Current Roster", true, false, 2, userHash, responseBodyArrayList);
		displayAddStudentToRosterFormGuts(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Works on the roster of the session's current course rather than on one chosen in the
		/// form. When the course has no roster, it writes only a feedback message and no form.
		/// Otherwise it writes the course name, a RosterID field carrying the roster's ID, a UserID
		/// menu of every user with UserType above 4, and the Add button.
		/// </summary>
		public void displayAddStudentToRosterFormGuts(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		string sqlQueryString = "";
		string sTemp = "";

		// The unboxing requires userHash["Course"] to hold an int; a missing key yields null, and
		// the cast throws.
		int courseID = (int)userHash["Course"];
		// The result is 0 when no Courses row matches the ID or when the stored RosterID is 0.
		int rosterID = getRosterIDforCourse(courseID, userHash, responseBodyArrayList);
		if (rosterID == 0) 
			{
				AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot add students to its roster.", "", "", userHash, responseBodyArrayList);
				return;
			}
		
		string sTempString = (string)userHash["ColCellPadding"];
		int nTemp = 0;
		if (sTempString != null && sTempString.CompareTo("") != 0)
			nTemp = Convert.ToInt32(sTempString);

		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?addStudentToRoster", responseBodyArrayList);

		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Use the menu to choose the student you want to add, then click", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "the Add button to add the student to the roster for the course", true, responseBodyArrayList);
		string courseName = GetFullNameOfCourse(courseID, userHash, responseBodyArrayList) + ".";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, courseName, true, responseBodyArrayList);
		
		// The roster ID travels with the form, and addStudentToRoster inserts into the posted
		// roster rather than looking it up again.
		string sRosterID = "" + rosterID;
		AppendHtmlField(null, 3, "RosterID", sRosterID, 0, 0, true, responseBodyArrayList);

		BeginHtmlDropdownMenu("UserID", 1, responseBodyArrayList);
		// The menu lists every user with UserType above 4, including users already on the roster;
		// addStudentToRoster rejects those duplicates. The order by clause sets the order of the
		// menu entries.
		sqlQueryString = "Select UserID, FirstName, LastName, SerfName, Ticket from Users where UserType > 4 order by LastName, FirstName, Ticket, SerfName";
		SqlDataReader myReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
		if (myReader != null)
			{
			while(myReader.Read())
				{
				// UserID is unboxed as an int and becomes the option value posted as UserID.
				string userID = "" + (int)myReader["UserID"];

				sTemp = (string)myReader["FirstName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				string firstName = "";
				if (sTemp != null)
					firstName = ConvertHtmlHexCodesToChars(sTemp, false);

				sTemp = (string)myReader["LastName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				string lastName = "";
				if (sTemp != null)
					lastName = ConvertHtmlHexCodesToChars(sTemp, false);

				// The as-cast turns a DBNull SerfName into null, which the else branch maps to "",
				// so a missing value shows as nothing; Ticket below is handled the same way.
				sTemp = myReader["SerfName"] as string;
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				string serfName = "";
				if (sTemp != null)
					serfName = ConvertHtmlHexCodesToChars(sTemp, false);

				sTemp = myReader["Ticket"] as string;
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				string ticket = "";
				if (sTemp != null)
					ticket = ConvertHtmlHexCodesToChars(sTemp, false);
	
				// The label takes the form Last, First; "SerfName" Ticket, and separators are
				// dropped for empty parts. With Smith, Ann, ace and X7 it gives Smith, Ann; "ace"
				// X7. With only Ann and ace it gives Ann; "ace" followed by a trailing space. With
				// only ace it gives "ace" with a trailing space.
				string sDropdownValue = "";
				if (lastName != null && lastName.CompareTo("") != 0)
					{
					sDropdownValue = lastName;
					if (firstName != null && firstName.CompareTo("") != 0)
						sDropdownValue += ", ";
					}
				sDropdownValue += firstName;
				if (sDropdownValue.Length > 0)
					sDropdownValue += "; ";
				if (serfName.Length > 0)
					sDropdownValue = sDropdownValue + "\"" + serfName + "\" ";
				if (ticket.Length > 0)
					sDropdownValue += ticket;

				// A user with no name, SerfName or Ticket yields an empty label and is left out of
				// the menu.
				if (sDropdownValue.Length > 0)
					AppendHtmlDropdownMenu(userID, sDropdownValue, false, responseBodyArrayList);
				}
			myReader.Close();
			}
		// The menu is closed even when the query returned no reader, so the form still renders
		// with an empty menu.
		ConcludeHtmlDropdownMenu(responseBodyArrayList);

		AppendHtmlBreak(responseBodyArrayList);
		AppendHtmlBreak(responseBodyArrayList);
		AppendHtmlSubmitButton("Add", false, responseBodyArrayList);
		
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To add a student to the roster for a different course,", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "scroll down and choose the option to switch courses.", true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);	
		}

		/// <summary>
		/// Uses the same layout as the add page: a heading, the shared drop body, then the option
		/// links.
		/// </summary>
		public void displayDropStudentFromRosterForm(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		AppendHtmlHeading("Drop a Student from the Roster", true, false, 2, userHash, responseBodyArrayList);
		displayDropStudentFromRosterFormGuts(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Places an add-student form produced by a new SystemRequest above the drop form, so both
		/// actions appear on one page.
		/// </summary>
		public void displayDropAddStudentToRosterForms(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		SystemRequest systemRequest = new SystemRequest();
		systemRequest.displayGutsOfCreateAddStudentToRosterForm(userHash, responseBodyArrayList);
		
		AppendHtmlHeading("Drop a Student from the Roster", true, false, 2, userHash, responseBodyArrayList);
		displayDropStudentFromRosterFormGuts(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Works like the add body, but the menu holds only current members of the course's roster,
		/// and of those only users with UserType above 4. The course label is read directly from
		/// Courses here, not through GetFullNameOfCourse.
		/// </summary>
		public void displayDropStudentFromRosterFormGuts(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		string sqlQueryString = "";
		string sTemp = "";
		int nTemp = 0;

		int courseID = (int)userHash["Course"];
		int rosterID = getRosterIDforCourse(courseID, userHash, responseBodyArrayList);
		if (rosterID == 0) 
			{
				AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot drop students from its roster.", "", "", userHash, responseBodyArrayList);
				return;
			}
		
		string sTempString = (string)userHash["ColCellPadding"];
		if (sTempString != null && sTempString.CompareTo("") != 0)
			nTemp = Convert.ToInt32(sTempString);

		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?dropStudentFromRoster", responseBodyArrayList);

		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Use the menu to choose the student you want to drop, then click", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "the Drop button to drop the student from the roster for the course", true, responseBodyArrayList);

		string sPrefix = "";
		string sSuffix = "";
		string sSect = "";
		string sTerm = "";
		string sTitle = "";
		sqlQueryString = "select Prefix, Suffix, Sect, Term, Title from Courses where CourseID = " + courseID;
		SqlDataReader myReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
		if (myReader != null)
			{
			if (myReader.Read())
				{
				// These direct casts expect every one of the five columns to hold text.
				sPrefix = (string)myReader["Prefix"];
				sSuffix = (string)myReader["Suffix"];
				sSect = (string)myReader["Sect"];
				sTerm = (string)myReader["Term"];
				sTitle = (string)myReader["Title"];
				}
			myReader.Close();
			}

		// Each part is decoded and joined with dashes. If no Courses row matched, all five parts
		// stay "" and the label comes out as ---: . A row with MATH, 101, 02, F and Algebra gives
		// MATH-101-02-F: Algebra.
		string courseName = ConvertHtmlHexCodesToChars(sPrefix, false) + "-" + ConvertHtmlHexCodesToChars(sSuffix, false) + "-" + ConvertHtmlHexCodesToChars(sSect, false) + "-" + ConvertHtmlHexCodesToChars(sTerm, false) + ": " + ConvertHtmlHexCodesToChars(sTitle, false) + ".";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, courseName, true, responseBodyArrayList);
		
		string sRosterID = "" + rosterID;
		AppendHtmlField(null, 3, "RosterID", sRosterID, 0, 0, true, responseBodyArrayList);

		BeginHtmlDropdownMenu("UserID", 1, responseBodyArrayList);
		sqlQueryString = "Select UserID, FirstName, LastName, SerfName, Ticket, UserType from Users ";
		// Membership comes from Rosters through a subquery. UserType is fetched as well so that
		// the loop can filter on it.
		sqlQueryString += "where UserID IN (Select UserID from Rosters where RosterID  = " + rosterID + ") ";
		sqlQueryString += "order by LastName, FirstName, Ticket, SerfName";
		myReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
		if (myReader != null)
			{
			while(myReader.Read())
				{
				string userID;
				userID = "" + (int)myReader["UserID"];
				if (userID != null)
					userID = userID.Trim();
				else
					userID = "";

				sTemp = (string)myReader["FirstName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				string firstName = "";
				if (sTemp != null)
					firstName = ConvertHtmlHexCodesToChars(sTemp, false);

				sTemp = (string)myReader["LastName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				string lastName = "";
				if (sTemp != null)
					lastName = ConvertHtmlHexCodesToChars(sTemp, false);

				sTemp = (string)myReader["SerfName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				string serfName = "";
				if (sTemp != null)
					serfName = ConvertHtmlHexCodesToChars(sTemp, false);

				sTemp = (string)myReader["Ticket"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				string ticket = "";
				if (sTemp != null)
					ticket = ConvertHtmlHexCodesToChars(sTemp, false);

				// nTemp now holds the member's UserType. The unboxing needs the column to arrive
				// as a 16-bit short, the same assumption that fillUserInfoArrayListsForRoster
				// makes.
				nTemp = (short)myReader["UserType"];
		
				string sDropdownValue = "";
				if (lastName != null && lastName.CompareTo("") != 0)
					{
					sDropdownValue = lastName;
					if (firstName != null && firstName.CompareTo("") != 0)
						sDropdownValue += ", ";
					}
				sDropdownValue += firstName;
				if (sDropdownValue.Length > 0)
					sDropdownValue += "; ";
				if (serfName.Length > 0)
					sDropdownValue = sDropdownValue + "\"" + serfName + "\" ";
				if (ticket.Length > 0)
					sDropdownValue += ticket;
	
				// Members with UserType 4 or below, such as assigned assistants, are left out of
				// this menu, so they are removed through unassignAssistantFromRoster instead.
				if (sDropdownValue.Length > 0 && nTemp > 4)
					AppendHtmlDropdownMenu(userID, sDropdownValue, false, responseBodyArrayList);
				}
			myReader.Close();
			}
		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		AppendHtmlBreak(responseBodyArrayList);
		AppendHtmlBreak(responseBodyArrayList);
		AppendHtmlSubmitButton("Drop", false, responseBodyArrayList);
		
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To drop a student from the roster of a different course,", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "scroll down and choose the option to switch courses.", true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);	
		}

		/// <summary>
		/// Creates a RosterIndex row from the posted OwnerID and Title. It rejects blank or
		/// non-numeric input and any title already in use, gets the new RosterID from
		/// GetIdentityForColumnInTable, and inserts the row. The feedback shown depends on whether
		/// the insert reports affected rows.
		/// </summary>
		public void createRoster(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		HttpRequest myHttpRequest = (HttpRequest)userHash["HttpRequest"];
		string userIDstr = myHttpRequest["OwnerID"]; 
		string rosterName = myHttpRequest["Title"]; 
		// OwnerID must be an optional minus sign followed by digits. "0" passes, as does any
		// number, because the owner is not looked up here.
		if (rosterName == null || rosterName.CompareTo("") == 0 || userIDstr == null || userIDstr.CompareTo("") == 0 || !IsWholeNumber(userIDstr))
			{
				AppendHtmlTotalFeedbackMessage("Create a Roster", "A field was left blank on the roster creation form.", "The roster cannot be created.", "", "", userHash, responseBodyArrayList);
				return;
			}

		string sqlQueryString = "select RosterID from RosterIndex where ";
		// The title is encoded with ConvertCriticalCharsToHtmlHexCodes before the comparison. The
		// same encoding is applied when the title is stored below, so a new entry with the same
		// characters as a stored title matches it.
		sqlQueryString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(rosterName) + "'";

		bool bMatchFound = false;
		// ExecuteScalar yields null when no row matches, so any non-null result means the title is
		// already taken.
		object myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
		if (myScalarResult != null) 
			{
			bMatchFound = true;
			}

		if (bMatchFound == true)
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Created", "The roster was not created because a roster already exists by that title.", "Every roster must have a unique title.", "", "", userHash, responseBodyArrayList);
				return;
			}
			
		// A result of 0 ends the method without writing a message of its own.
		int newRosterID = GetIdentityForColumnInTable("RosterIndex", "RosterID", userHash, responseBodyArrayList);
		if (newRosterID == 0)
			return;

		// The values are positional, so their order of RosterID, OwnerID, Title has to match the
		// column order of RosterIndex.
		sqlQueryString  = "insert into RosterIndex values (";
		sqlQueryString += newRosterID + ", ";
		sqlQueryString += userIDstr + ", '";
		sqlQueryString += ConvertCriticalCharsToHtmlHexCodes(rosterName.ToString()) + "')";

		int queryResults = SubmitSQLExecuteNonQuery(sqlQueryString, userHash);

		// A nonzero count means the row was inserted; 0 is reported as an error.
		if (queryResults != 0) 
			{
				AppendHtmlTotalFeedbackMessage("New Roster Created", "The roster has been created.", "", "", "", userHash, responseBodyArrayList);
			}
		else 
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Created", "An error has occurred.", "The roster was not created.", "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Removes the roster chosen on the deletion form. Its membership rows in Rosters are
		/// deleted first. The RosterIndex row is then either deleted or kept with OwnerID 0 and an
		/// empty title, depending on how the ID compares with identityRosterIDinRosterIndexTable.
		/// Courses rows that point at the roster are not changed here.
		/// </summary>
		public void deleteRoster(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		HttpRequest myHttpRequest = (HttpRequest)userHash["HttpRequest"];
		string rosterIDstr = myHttpRequest["RosterID"]; 

		// The flag becomes true when the posted ID is missing or not a whole number, and true
		// means stop with a message.
		bool bReadyToDelete = false;
		if (rosterIDstr == null || rosterIDstr.Length == 0 || !IsWholeNumber(rosterIDstr))
			{
			bReadyToDelete = true;
			}

		if (bReadyToDelete == true)
			{
			AppendHtmlTotalFeedbackMessage("Delete a Roster", "You left a field blank on the Roster Deletion page.", "The roster was not deleted.", "", "", userHash, responseBodyArrayList);
			return;
			}

		// Memberships are removed first. This statement's row count is overwritten below, so a
		// roster with no members does not count as a failure.
		string sqlQueryString = "delete from Rosters where RosterID = " + rosterIDstr;
		int queryResults = SubmitSQLExecuteNonQuery(sqlQueryString, userHash);

		// Convert.ToInt32 throws OverflowException for a digit string that IsWholeNumber accepted
		// but that exceeds the int range.
		int rosterID = Convert.ToInt32(rosterIDstr.ToString());
	
		// IDs below identityRosterIDinRosterIndexTable have their row removed, and the others keep
		// the row with OwnerID 0 and an empty Title. For example, with that value at 5, RosterID 3
		// is deleted and RosterID 8 is blanked.
		if (rosterID < identityRosterIDinRosterIndexTable)
			{
			sqlQueryString = "delete from RosterIndex where RosterID = " + rosterIDstr;
			}
		else
			{
			sqlQueryString = "update RosterIndex set OwnerID = 0, Title = '' where RosterID = " + rosterIDstr;
			}
		// Success is judged only by this second statement. If no RosterIndex row matched, the
		// error message appears even though any Rosters rows for that ID were already deleted
		// above.
		queryResults = SubmitSQLExecuteNonQuery(sqlQueryString, userHash);

		if (queryResults != 0)
			{
				displayDeleteRosterFormGuts("Roster Deleted", userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}
		else 
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Deleted", "An error has occured", "The roster was not deleted", "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Adds the posted UserID to the posted RosterID after checking that the logged-in user may
		/// edit that roster and that the pair is not already present. On success it confirms the
		/// change and redraws both the add and drop forms for the current course.
		/// </summary>
		public void addStudentToRoster(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		int courseID = (int)userHash["Course"];
		HttpRequest myHttpRequest = (HttpRequest)userHash["HttpRequest"];
		string rosterIDstr = myHttpRequest["RosterID"];
		string userIDstr = myHttpRequest["UserID"];

		bool bReadyToAdd = false;
		if (rosterIDstr == null || rosterIDstr.Length == 0 || userIDstr == null || userIDstr.Length == 0
			|| !IsWholeNumber(rosterIDstr) || !IsWholeNumber(userIDstr))
			{
			bReadyToAdd = true;
			}
		if (bReadyToAdd == true)
			{
			AppendHtmlTotalFeedbackMessage("Add to a Roster", "You left a field blank on the Roster page.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
			return;
			}

		// The logged-in user's Type and ID must be stored in userHash as ints; the unboxing throws
		// otherwise.
		int loggedInUserType = (int)userHash["Type"];
		int loggedInUserID = (int)userHash["ID"];

		// check that user has the right to modify the specified roster
		bool bYouDontHaveEditingRightsOverSpecifiedRoster = true;

		string sqlQueryString = "";
		object myScalarResult = null;

		// Users whose type is below 3 may edit any roster; everyone else must own the roster or
		// pass the team-teacher test below.
		if (loggedInUserType < 3)
			bYouDontHaveEditingRightsOverSpecifiedRoster = false;
		else
			{
			// Any row returned means the logged-in user owns this roster.
			sqlQueryString = "select * from RosterIndex where RosterID = " + rosterIDstr + " and OwnerID = " + loggedInUserID;
			myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
			if (myScalarResult != null) 
				bYouDontHaveEditingRightsOverSpecifiedRoster = false;
			}

		// The team-teacher test uses the session's current course, not a course looked up from the
		// posted roster. A team teacher of that course gains rights when the roster's owner is
		// also a team teacher of the course or is its instructor. Example: user 17 teaches course
		// 3 as a team teacher, and roster 5 has OwnerID 9, who is course 3's instructor. The
		// ownership test fails, but the instructor match grants rights.
		if (bYouDontHaveEditingRightsOverSpecifiedRoster == true) // if this is still true, then continue checking ...
			if (IsUserTeamTeacherInCourse(courseID, loggedInUserID, userHash, responseBodyArrayList))
					{
					int rosterOwnerID = 0;
					sqlQueryString = "select OwnerID from RosterIndex where RosterID = " + rosterIDstr;
					myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
					// When the roster has no RosterIndex row, rosterOwnerID stays 0, and the two
					// tests below compare 0.
					if (myScalarResult != null) 
						rosterOwnerID = (int)myScalarResult;
					if (IsUserTeamTeacherInCourse(courseID, rosterOwnerID, userHash, responseBodyArrayList))	// if roster owner is a team teacher of the course, grant editing rights
								bYouDontHaveEditingRightsOverSpecifiedRoster = false;

					int courseInstructorID = GetInstructorIDofCourse(courseID, userHash, responseBodyArrayList);
					if (courseInstructorID == rosterOwnerID)	// if roster owner is the course instructor, grant editing rights
						bYouDontHaveEditingRightsOverSpecifiedRoster = false;

					}
					
		if (bYouDontHaveEditingRightsOverSpecifiedRoster == true)
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified", "The roster was not modified because", "you do not have access to this roster.", "", "", userHash, responseBodyArrayList);
			return;
			}

		bool bStudentAlreadyAssignedToRoster = false;

		// A row with the same RosterID and UserID stops the insert, so a pair that is already
		// present is not added a second time.
		sqlQueryString = "select UserID from Rosters where RosterID = " + rosterIDstr + " and UserID = " + userIDstr;
		myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
		if (myScalarResult != null) 
			bStudentAlreadyAssignedToRoster = true;

		if (bStudentAlreadyAssignedToRoster == true)
			{
				string errorSection1 = "";
				errorSection1 += "Student ";
				errorSection1 += userIDstr;
				errorSection1 += " already belongs to roster ";
				errorSection1 += rosterIDstr;
				// The message ends in a raw <p> tag because it is emitted as HTML.
				errorSection1 += ".<p>";
				AppendHtmlTotalFeedbackMessage("Student Already On Roster", errorSection1, "", "", "", userHash, responseBodyArrayList);
				return;
			}

		// The values are positional, RosterID then UserID, matching the column order of Rosters.
		sqlQueryString = "insert into Rosters values (" + rosterIDstr + ", " + userIDstr + ")";
		int queryResults = SubmitSQLExecuteNonQuery(sqlQueryString, userHash);

		if (queryResults != 0) 
			{
			// The names are fetched only after the insert, for the confirmation text.
			string sRosterName = GetUserNameToDisplay(userIDstr.ToString(), userHash, responseBodyArrayList);
			string sRosterTitle = GetRosterTitle(rosterIDstr.ToString(), userHash, responseBodyArrayList);
			AppendHtmlHeading("Student Added to Roster", true, false, 2, userHash, responseBodyArrayList);
			string s = "";
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			s = "Student " + userIDstr + ", whose name is " + ConvertHtmlHexCodesToChars(sRosterName, false);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
			s = " has been added to roster " + rosterIDstr + ": " + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			// The add body is redrawn from the session's course, so it shows the same roster only
			// when the posted roster is that course's roster.
			displayAddStudentToRosterFormGuts(userHash, responseBodyArrayList);
			AppendHtmlHeading("Drop a Student from the Roster", true, false, 2, userHash, responseBodyArrayList);
			displayDropStudentFromRosterFormGuts(userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
			}
		else 
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified", "An error has occurred.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Removes the posted UserID from the posted RosterID, using the same rights check as
		/// addStudentToRoster. It refuses when the pair is absent. On success it shows a
		/// confirmation with a link back to the drop page instead of redrawing the form.
		/// </summary>
		public void dropStudentFromRoster(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		int courseID = (int)userHash["Course"];
		HttpRequest myHttpRequest = (HttpRequest)userHash["HttpRequest"];
		string rosterIDstr = myHttpRequest["RosterID"];
		string userIDstr = myHttpRequest["UserID"];
		string sMessage = "";

		bool bReadyToDrop = false;
		if (rosterIDstr == null || rosterIDstr.Length == 0 || userIDstr == null || userIDstr.Length == 0
			|| !IsWholeNumber(rosterIDstr) || !IsWholeNumber(userIDstr))
			{
			bReadyToDrop = true;
			}
		if (bReadyToDrop == true)
			{
			AppendHtmlTotalFeedbackMessage("Drop from a Roster", "You left a field blank on the Roster page.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
			return;
			}

		// The names are fetched before the rights check because the not-a-member message below
		// uses them.
		string sRosterName = GetUserNameToDisplay(userIDstr.ToString(), userHash, responseBodyArrayList);
		string sRosterTitle = GetRosterTitle(rosterIDstr.ToString(), userHash, responseBodyArrayList);

		int loggedInUserType = (int)userHash["Type"];
		int loggedInUserID = (int)userHash["ID"];

		// check that user has the right to modify the specified roster
		bool bYouDontHaveEditingRightsOverSpecifiedRoster = true;

		string sqlQueryString = "";
		object iObject = null;

		// This rights logic is a copy of the one in addStudentToRoster; the two copies have to
		// stay in step for add and drop to follow the same rules.
		if (loggedInUserType < 3)
			bYouDontHaveEditingRightsOverSpecifiedRoster = false;
		else
			{
			sqlQueryString = "select * from RosterIndex where RosterID = " + rosterIDstr + " and OwnerID = " + loggedInUserID;
			iObject = SubmitSqlExecuteScalar(sqlQueryString, userHash);
			if (iObject != null) 
				bYouDontHaveEditingRightsOverSpecifiedRoster = false;
			}

		if (bYouDontHaveEditingRightsOverSpecifiedRoster == true) // if this is still true, then continue checking ...
			if (IsUserTeamTeacherInCourse(courseID, loggedInUserID, userHash, responseBodyArrayList))
					{
					int rosterOwnerID = 0;
					sqlQueryString = "select OwnerID from RosterIndex where RosterID = " + rosterIDstr;
					iObject = SubmitSqlExecuteScalar(sqlQueryString, userHash);
					if (iObject != null) 
						rosterOwnerID = (int)iObject;
					if (IsUserTeamTeacherInCourse(courseID, rosterOwnerID, userHash, responseBodyArrayList))	// if roster owner is a team teacher of the course, grant editing rights
								bYouDontHaveEditingRightsOverSpecifiedRoster = false;

					int courseInstructorID = GetInstructorIDofCourse(courseID, userHash, responseBodyArrayList);
					if (courseInstructorID == rosterOwnerID)	// if roster owner is the course instructor, grant editing rights
						bYouDontHaveEditingRightsOverSpecifiedRoster = false;

					}
					
		if (bYouDontHaveEditingRightsOverSpecifiedRoster == true)
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified", "The roster was not modified because", "you do not have access to this roster.", "", "", userHash, responseBodyArrayList);
			return;
			}

		bool bStudentAlreadyAssignedToRoster = false;

		sqlQueryString = "select UserID from Rosters where RosterID = " + rosterIDstr + " and UserID = " + userIDstr;
		iObject = SubmitSqlExecuteScalar(sqlQueryString, userHash);
		if (iObject != null) 
			bStudentAlreadyAssignedToRoster = true;

		// Here absence is the error case, the reverse of the add path.
		if (bStudentAlreadyAssignedToRoster == false)
			{
			sMessage = "Student " + userIDstr + ", whose name is " + ConvertHtmlHexCodesToChars(sRosterName, false);
			string sMessage2 = " is not a member of roster " + rosterIDstr + ": " + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
			AppendHtmlTotalFeedbackMessage("Student Is Not On Roster", sMessage, sMessage2, "", "", userHash, responseBodyArrayList);
			return;
			}

		// Only this one pair is deleted; the user's memberships in other rosters remain.
		sqlQueryString = "delete from Rosters where RosterID = " + rosterIDstr + " and UserID = " + userIDstr;
		int queryResults = SubmitSQLExecuteNonQuery(sqlQueryString, userHash);

		if (queryResults != 0) 
			{
			sMessage = "";
			AppendHtmlHeading("Student Dropped From Roster", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sMessage = "Student " + userIDstr + ", whose name is " + ConvertHtmlHexCodesToChars(sRosterName, false);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			sMessage = "has been dropped from roster " + rosterIDstr + ": " + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			// The link is built from sMyIPAddress in the same way as the form actions and opens
			// Default.aspx with the DropStudentFromRoster key.
			sMessage = "<br>Now you can use the <a href=\"http://" + sMyIPAddress + "/Default.aspx?DropStudentFromRoster\">Drop from Roster</a> option to drop";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "another student, or scroll down for other options.", true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
			}
		else 
			{
				AppendHtmlTotalFeedbackMessage("Roster Not Modified", "An error has occurred.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
			}
		}

		
		/// <summary>
		/// Shows the current course's roster as a table with ID, last name, first name, SerfName
		/// and Ticket for each member whose type is above 4. fillUserInfoArrayListsForRoster loads
		/// the member data into seven parallel lists, where index i in every list belongs to the
		/// same user, and the loop walks them together. The column headings repeat after every
		/// eleven shown rows.
		/// </summary>
		public void viewCurrentRoster(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		int courseID = (int)userHash["Course"];
		int rosterID = getRosterIDforCourse(courseID, userHash, responseBodyArrayList);
		if (rosterID == 0) 
			{
				AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot view the course roster.", "", "", userHash, responseBodyArrayList);
				return;
			}
		
		ArrayList userLastNameArrayList = new ArrayList();
		ArrayList userFirstNameArrayList = new ArrayList();
		ArrayList userIDArrayList = new ArrayList();
		ArrayList userSerfNameArrayList = new ArrayList();
		ArrayList userPasswordArrayList = new ArrayList();
		ArrayList userTypeArrayList = new ArrayList();
		ArrayList userTicketArrayList = new ArrayList();

		fillUserInfoArrayListsForRoster(rosterID, userLastNameArrayList, userFirstNameArrayList, userIDArrayList, userSerfNameArrayList, userPasswordArrayList, userTypeArrayList, userTicketArrayList, responseBodyArrayList, userHash);

		// FillColor2 from userHash is passed on to BeginHtmlSizedTable.
		string sTemp = (string)userHash["FillColor2"];

		string rosterTitle = "";
		// If RosterIndex has no row for this ID, the title stays "" and an empty subheading is
		// written.
		string sqlQueryString = "Select Title from RosterIndex where RosterID = " + rosterID;
		object myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
		if (myScalarResult != null) 
			{
			rosterTitle = (string)myScalarResult;
			rosterTitle = rosterTitle.Trim();
			}

		AppendHtmlHeading("Student Roster", true, false, 2, userHash, responseBodyArrayList);
		AppendHtmlHeading(ConvertHtmlHexCodesToChars(rosterTitle, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Printed below are the names of the students enrolled in this course.", true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		AppendHtmlBreak(responseBodyArrayList);

		BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sTemp, responseBodyArrayList);
		appendViewRosterTableHeadings(userHash, responseBodyArrayList);

		int rowCount = 0;
		int userID = -1;
		string cellContents = "";

		// Worked case: once 11 rows have been shown, the next pass resets rowCount and writes the
		// headings again if more than 3 list entries remain, for example Count 20 with i at 12,
		// which leaves 8. The remaining entries include ones that the type filter will skip, so a
		// repeated heading can be followed by few rows or none.
		for (int i = 0; i < userLastNameArrayList.Count; ++ i)
			{
			if (rowCount > 10)
				{
				rowCount = 0;
				if (userLastNameArrayList.Count - i > 3)
					appendViewRosterTableHeadings(userHash, responseBodyArrayList);
				}
			
			// The loader stored the type as a boxed int, so this unboxing matches; a boxed short
			// here would throw.
			int userType = (int)userTypeArrayList[i];
			if (userType > 4) // display only students, CAs, and TTs - not instructors, PAs, nor host user on list
				{
				rowCount++;
				BeginHtmlTableRow(responseBodyArrayList);

				userID = (int)userIDArrayList[i];
				CreateHtmlTableCell(userID.ToString(), false, responseBodyArrayList);

				cellContents = (string)userLastNameArrayList[i];
				if (cellContents == null)
					cellContents = "";
				cellContents = ConvertHtmlHexCodesToChars(cellContents, false);
				CreateHtmlTableCell(cellContents, false, responseBodyArrayList);

				cellContents = (string)userFirstNameArrayList[i];
				if (cellContents == null)
					cellContents = "";
				cellContents = ConvertHtmlHexCodesToChars(cellContents, false);
				CreateHtmlTableCell(cellContents, false, responseBodyArrayList);

				cellContents = (string)userSerfNameArrayList[i];
				if (cellContents == null)
					cellContents = "";
				// Empty SerfName and Ticket cells get &nbsp; so that the cell has content, while
				// empty name cells are left as "".
				if (cellContents.Length == 0)
					cellContents = "&nbsp;";
				CreateHtmlTableCell(ConvertHtmlHexCodesToChars(cellContents, false), false, responseBodyArrayList);

				cellContents = (string)userTicketArrayList[i];
				if (cellContents == null)
					cellContents = "";
				if (cellContents.Length == 0)
					cellContents = "&nbsp;";
				CreateHtmlTableCell(ConvertHtmlHexCodesToChars(cellContents, false), false, responseBodyArrayList);
				}
			}
		ConcludeHtmlTable(responseBodyArrayList, true);
		AppendHtmlNewParagraph(responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);

		// The lists are locals of this call, so clearing them only empties them before they go out
		// of scope.
		userLastNameArrayList.Clear();
		userFirstNameArrayList.Clear();
		userIDArrayList.Clear();
		userSerfNameArrayList.Clear();
		userPasswordArrayList.Clear();
		userTypeArrayList.Clear();
		userTicketArrayList.Clear();
		}

		/// <summary>
		/// Appends one entry per roster member to each of the seven lists, in LastName then
		/// FirstName order, so every list grows by the same count and one index refers to one user.
		/// The lists are added to, not cleared, so callers pass empty lists to keep the indexes
		/// aligned from 0. Text columns are trimmed, and null becomes "".
		/// </summary>
		public void fillUserInfoArrayListsForRoster(int iRosterID, ArrayList lastNameArrayList, ArrayList firstNameArrayList, ArrayList userIDArrayList, ArrayList serfNameArrayList, ArrayList passwordArrayList, ArrayList userTypeArrayList, ArrayList ticketArrayList, System.Collections.ArrayList responseBodyArrayList, Hashtable userHash)
		{
		int iValue = -1;
		int zValue = -1;
		string sTemp = null;
		// The subquery limits Users to the IDs present in Rosters for this roster, so a user
		// appears once even when Rosters has duplicate rows for it.
		string sqlQueryString = "Select * from Users where UserID IN (Select UserID from Rosters where RosterID = " + iRosterID + ") order by LastName, FirstName";
		SqlDataReader myReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
		if (myReader != null)
			{
			while(myReader.Read())
				{
				iValue = (int)myReader["UserID"];
				userIDArrayList.Add(iValue);

				sTemp = (string)myReader["SerfName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				serfNameArrayList.Add(sTemp);

				sTemp = (string)myReader["Password"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				passwordArrayList.Add(sTemp);

				sTemp = (string)myReader["FirstName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				firstNameArrayList.Add(sTemp);

				sTemp = (string)myReader["LastName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				lastNameArrayList.Add(sTemp);

				// The short read from UserType widens into the int zValue, so the list stores a
				// boxed int, which is what viewCurrentRoster expects.
				zValue = (short)myReader["UserType"];
				userTypeArrayList.Add(zValue);

				sTemp = (string)myReader["Ticket"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				ticketArrayList.Add(sTemp);
				}
			myReader.Close();
			}
		}

		/// <summary>
		/// Has the same shape as the roster version but selects one UserID, so each list gains one
		/// entry when the user exists and none when it does not.
		/// </summary>
		public void fillUserInfoArrayListsForIndividual(int iUserID, ArrayList lastNameArrayList, ArrayList firstNameArrayList, ArrayList userIDArrayList, ArrayList serfNameArrayList, ArrayList passwordArrayList, ArrayList userTypeArrayList, ArrayList ticketArrayList, System.Collections.ArrayList responseBodyArrayList, Hashtable userHash)
		{
		string sTemp = null;
		string sqlQueryString = "Select * from Users where UserID = " + iUserID;
		SqlDataReader myReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
		if (myReader != null)
			{
			while(myReader.Read())
				{
				// The parameter is reused to hold the ID read back from the row.
				iUserID = (int)myReader["UserID"];
				userIDArrayList.Add(iUserID);

				sTemp = (string)myReader["SerfName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				serfNameArrayList.Add(sTemp);

				sTemp = (string)myReader["Password"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				passwordArrayList.Add(sTemp);

				sTemp = (string)myReader["FirstName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				firstNameArrayList.Add(sTemp);

				sTemp = (string)myReader["LastName"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				lastNameArrayList.Add(sTemp);

				// The explicit int cast keeps the stored type the same as in the roster version,
				// so readers can unbox every entry as an int.
				short zValue = (short)myReader["UserType"];
				userTypeArrayList.Add((int)zValue);

				sTemp = (string)myReader["Ticket"];
				if (sTemp != null)
					sTemp = sTemp.Trim();
				else
					sTemp = "";
				ticketArrayList.Add(sTemp);
				}
			myReader.Close();
			}
		}



		/// <summary>
		/// Reads the RosterID column of the course's row. When no row matches, the scalar is null
		/// and the default 0 is returned, which every caller in this class treats as having no
		/// roster.
		/// </summary>
		public int getRosterIDforCourse(int iCourseID, Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		int rosterID = 0;

		string sqlQueryString = "Select RosterID from Courses where CourseID = " + iCourseID;
		object myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
		// The unboxing expects RosterID to come back as an int.
		if (myScalarResult != null) 
			rosterID = (int)myScalarResult;

		return rosterID;
		}

		/// <summary>
		/// Emits a roster picker that posts RosterID to the reconfigureSpecificRoster action, the
		/// first step of the two-step reconfigure flow that ends in reconfigureRoster.
		/// </summary>
		public void displayReconfigureRosterForm(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		AppendHtmlHeading("Reconfigure an Existing Roster", true, false, 2, userHash, responseBodyArrayList);

		// A missing or empty ColCellPadding leaves 0, a non-numeric value makes Convert.ToInt32
		// throw FormatException, and the result is passed to BeginHtmlSizedTable below.
		string sTempString = (string)userHash["ColCellPadding"];
		int nTemp = 0;
		if (sTempString != null && sTempString.CompareTo("") != 0)
			nTemp = Convert.ToInt32(sTempString);
		// FillColor1 from userHash is also passed to BeginHtmlSizedTable.
		string sTemp = (string)userHash["FillColor1"];

		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

		BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?reconfigureSpecificRoster", responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Pull down the menu to select the roster you want", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);
		BeginHtmlSizedTable(true, 1, 0, nTemp, 0, "", sTemp, responseBodyArrayList);
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Roster", false, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable("RosterID", 1, "RosterIndex", "", "", "RosterID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		ConcludeHtmlTable(responseBodyArrayList, true);
		AppendHtmlNewParagraph(responseBodyArrayList);
		AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Second step of reconfiguring: loads the chosen roster's owner and title and emits a form
		/// prefilled with them, which posts RosterID, OwnerID and Title to reconfigureRoster.
		/// </summary>
		public void displayReconfigureSpecificRosterForm(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		int courseID = (int)userHash["Course"];
		HttpRequest myHttpRequest = (HttpRequest)userHash["HttpRequest"];
		string rosterIDstr = myHttpRequest["RosterID"];

		bool bReadyToRename = false;
		// A missing or non-numeric RosterID stops the method with the same message that
		// reconfigureRoster uses.
		if (rosterIDstr == null || rosterIDstr.Length == 0 || !IsWholeNumber(rosterIDstr))
			{
			bReadyToRename = true;
			}

		if (bReadyToRename == true)
			{
			AppendHtmlTotalFeedbackMessage("Reconfigure a Roster", "You left a field blank on the Reconfigure Roster page.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
			return;
			}

		string sTemp = "";
		string sTempString = "";
		int nTemp = 0;

		string ownerID = "";
		string rosterTitle = "";
		// If no row matches, ownerID and rosterTitle stay "", and the form is still drawn with a
		// blank title.
		string sqlQueryString = "Select OwnerID, Title from RosterIndex where RosterID = " + rosterIDstr;
		SqlDataReader myReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
		if (myReader != null)
			{
			if (myReader.Read())
				{
				ownerID = "" + (int)myReader["OwnerID"];
				rosterTitle = (string)myReader["Title"];
				if (rosterTitle != null)
					rosterTitle = rosterTitle.Trim();
				else
					rosterTitle = "";
				}
			myReader.Close();
			}

		AppendHtmlHeading("Reconfigure a Roster", true, false, 2, userHash, responseBodyArrayList);
		
		sTempString = (string)userHash["ColCellPadding"];
		if (sTempString != null && sTempString.CompareTo("") != 0)
			nTemp = Convert.ToInt32(sTempString);

		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?reconfigureRoster", responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "You chose to reconfigure the roster named", true, responseBodyArrayList);
		sTemp = rosterTitle + ".";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
		
		// The roster ID is carried in the form so that reconfigureRoster knows which row to
		// update.
		AppendHtmlField(null, 3, "RosterID", rosterIDstr.ToString(), 0, 0, true, responseBodyArrayList);

		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Use this menu if you want to change the roster's owner.", true, responseBodyArrayList);
		// Uses the same owner list as the create form (UserType < 4); the current ownerID and the
		// UserID column name are also passed to the menu builder.
		AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", "", "", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "UserID", ownerID, 60, userHash, responseBodyArrayList);

		AppendHtmlNewParagraph(responseBodyArrayList);

		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "You may change the roster's title by editing the field below.", true, responseBodyArrayList);
		// The title field starts out holding the stored title text.
		AppendHtmlField("", 1, "Title", rosterTitle, 40, 80, true, responseBodyArrayList);
		AppendHtmlNewParagraph(responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To register the changes, press the Reconfigure button.", true, responseBodyArrayList);
		AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Applies the reconfigure form by overwriting Title and OwnerID of the posted RosterID in
		/// one update. All three fields are required, and both IDs must be whole numbers. The title
		/// is encoded with ConvertCriticalCharsToHtmlHexCodes, as it is at creation, so stored
		/// titles keep one form.
		/// </summary>
		public void reconfigureRoster(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		HttpRequest myHttpRequest = (HttpRequest)userHash["HttpRequest"];

		string rosterIDstr = myHttpRequest["RosterID"]; 
		string userIDstr = myHttpRequest["OwnerID"]; 
		string rosterName = myHttpRequest["Title"]; 

		bool bReadyToRename = false;
		if (rosterIDstr == null || rosterIDstr.Length == 0 || userIDstr == null || userIDstr.Length == 0
			|| rosterName == null  || rosterName.Length == 0
			|| !IsWholeNumber(rosterIDstr) || !IsWholeNumber(userIDstr))
			{
			bReadyToRename = true;
			}

		if (bReadyToRename == true)
			{
			AppendHtmlTotalFeedbackMessage("Reconfigure a Roster", "You left a field blank on the Reconfigure Roster page.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
			return;
			}
			
		string sql = null;
		sql  = "update RosterIndex set Title = '" + ConvertCriticalCharsToHtmlHexCodes(rosterName.ToString()) + "', OwnerID = ";
		sql += userIDstr + " where RosterID = " + rosterIDstr;
		int queryResults = SubmitSQLExecuteNonQuery(sql, userHash);

		// Zero affected rows is read as a missing roster and gives the does-not-exist message.
		if (queryResults != 0)
			{
			// The owner name and title are fetched after the update, so they show the new values.
			string MESSAGE1 = GetUserNameToDisplay(userIDstr.ToString(), userHash, responseBodyArrayList);
			string MESSAGE2 = GetRosterTitle(rosterIDstr.ToString(), userHash, responseBodyArrayList);
			string MESSAGE3 = "Roster ";
			MESSAGE3 += rosterIDstr + " has been updated.<p>";
			
			string MESSAGE4 = "The user named " + MESSAGE1;
			string MESSAGE5 = "now owns the roster named " + MESSAGE2 + ".";
			
			AppendHtmlTotalFeedbackMessage("Roster Modified", MESSAGE3, MESSAGE4, MESSAGE5, "", userHash, responseBodyArrayList);
			}
		else 
			{
			string MESSAGE1 = "Roster " + rosterIDstr;
			MESSAGE1 += " does not exist, so it was not updated.<p>";
			
			AppendHtmlTotalFeedbackMessage("Roster Not Modified", MESSAGE1, "", "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Wraps the assign form body with option links; assignAssistantToRoster redraws the body
		/// after a successful assignment.
		/// </summary>
		public void displayAssignAssistantToRosterForm(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		displayAssignTeachingAssistantFormGuts(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}
		

		/// <summary>
		/// The form carries only AssistantID. The target roster is not in the form; the handler
		/// finds it again from the session's current course. The menu lists every user with
		/// UserType 4.
		/// </summary>
		public void displayAssignTeachingAssistantFormGuts(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		int courseID = (int)userHash["Course"];

		AppendHtmlHeading("Assign a Teaching Assistant to a Roster", true, false, 2, userHash, responseBodyArrayList);

		string sTempString = (string)userHash["ColCellPadding"];
		int nTemp = 0;
		if (sTempString != null && sTempString.CompareTo("") != 0)
			nTemp = Convert.ToInt32(sTempString);
	
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?assignAssistantToRoster", responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Use the menu to choose the assistant you want to assign,", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "then press the Assign button to assign the assistant to the course", true, responseBodyArrayList);
		string courseName = GetFullNameOfCourse(courseID, userHash, responseBodyArrayList) + ".";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, courseName, true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable("AssistantID", 1, "Users", "", "", "UserID", "UserType = 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
		AppendHtmlSubmitButton("Assign", false, responseBodyArrayList);
		
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To assign an assistant to a different course,", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "scroll down and choose the option to switch courses.", true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);	
		}


		/// <summary>
		/// Wraps the unassign form body with option links; unassignAssistantFromRoster redraws the
		/// body after a successful removal.
		/// </summary>
		public void displayUnassignAssistantFromRosterForm(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		displayUnassignTeachingAssistantFormGuts(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}
		

		/// <summary>
		/// The menu lists every user with UserType 4, not only those on the roster;
		/// unassignAssistantFromRoster reports when the chosen user is not a member.
		/// </summary>
		public void displayUnassignTeachingAssistantFormGuts(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		int courseID = (int)userHash["Course"];

		AppendHtmlHeading("Unassign a Teaching Assistant", true, false, 2, userHash, responseBodyArrayList);

		string sTempString = (string)userHash["ColCellPadding"];
		int nTemp = 0;
		if (sTempString != null && sTempString.CompareTo("") != 0)
			nTemp = Convert.ToInt32(sTempString);
	
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?unassignAssistantFromRoster", responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Use the menu to choose the assistant you want to unassign, then click", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "the Unassign button to remove the assistant from the course", true, responseBodyArrayList);
		string courseName = GetFullNameOfCourse(courseID, userHash, responseBodyArrayList) + ".";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, courseName, true, responseBodyArrayList);
		AppendHtmlDropdownMenuFedFromTable("AssistantID", 1, "Users", "", "", "UserID", "UserType = 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
		AppendHtmlSubmitButton("Unassign", false, responseBodyArrayList);
		
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To unassign an assistant from a different course,", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "scroll down and choose the option to switch courses.", true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);	
		}


		/// <summary>
		/// Adds the posted assistant to the roster of the session's current course. It stops when
		/// the course has no roster, when the pair already exists, or when the user's type is not
		/// exactly 4. Otherwise it inserts the membership row and redraws the assign form.
		/// </summary>
		public void assignAssistantToRoster(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		HttpRequest myHttpRequest = (HttpRequest)userHash["HttpRequest"];
		string assistantIDstr = myHttpRequest["AssistantID"];

		bool bReadyToModify = false;
		if (assistantIDstr == null || assistantIDstr.Length == 0 || !IsWholeNumber(assistantIDstr))
			{
			bReadyToModify = true;
			}
		if (bReadyToModify == true)
			{
			AppendHtmlTotalFeedbackMessage("Assign a Teaching Assistant", "You left a field blank on the Assign a Teaching Assistant form.", 
											"Press your browser's Back button to try again.", "", "", userHash, responseBodyArrayList);
			return;
			}
		// The display name is fetched before the checks because the refusal messages use it.
		string sUserName = GetUserNameToDisplay(assistantIDstr.ToString(), userHash, responseBodyArrayList);

		int courseID = (int)userHash["Course"];
		int rosterID = getRosterIDforCourse(courseID, userHash, responseBodyArrayList);
		if (rosterID == 0) 
			{
				AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", 
											"Therefore, you cannot add students to its roster.", "", "", userHash, responseBodyArrayList);
				return;
			}
		string sRosterID = "" + rosterID;
		string sRosterTitle = GetRosterTitle(sRosterID, userHash, responseBodyArrayList);

		string sTemp = "";

		// check if teacing assistant already has been assigned to roster
		// (one roster can have more than one assistant - but we shouldn't be able to assign the same one twice to the same roster)
		bool bAssistantAlreadyAssignedToRoster = false;

		// ExecuteScalar returns the first column of the first matching row, so any non-null result
		// means the pair exists.
		string sqlQueryString = "select * from Rosters where RosterID = " + sRosterID + " and UserID = " + assistantIDstr;
		object myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
		if (myScalarResult != null) 
			bAssistantAlreadyAssignedToRoster = true;

		if (bAssistantAlreadyAssignedToRoster == true)
			{
			sTemp = "The teaching assistant named " + sUserName;
				AppendHtmlTotalFeedbackMessage("Assistant Already Assigned", sTemp, 
								"has already been assigned to the roster named",  sRosterTitle, "so no change was made to the roster.", userHash, responseBodyArrayList);
				return;
			}

			// check that UserType is right, otherwise do not allow assignment
			int userType = 0;
			sqlQueryString = "select UserType from Users where UserID = " + assistantIDstr;
			myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
			// A missing user leaves userType at 0, so it fails the check below just as a wrong
			// type does; the unboxing expects UserType to arrive as a short.
			if (myScalarResult != null) 
				userType = (short)myScalarResult;
			if (userType != 4)
				{
				sTemp = "The user named " + sUserName;
				AppendHtmlTotalFeedbackMessage("Assistant Not Assigned", sTemp, 
					"is not a teaching assistant or higher,", "so no change was made to the roster.", "", userHash, responseBodyArrayList);
				return;
				}

		// The values are positional, RosterID then UserID, as in addStudentToRoster.
		sqlQueryString = "insert into Rosters values (" + sRosterID + ", " + assistantIDstr + ")";
		int queryResults = SubmitSQLExecuteNonQuery(sqlQueryString, userHash);

		if (queryResults != 0) 
			{
			AppendHtmlHeading("Assistant Added to Roster", true, false, 2, userHash, responseBodyArrayList);
			sTemp = "";
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sTemp = "Teaching assistant " + assistantIDstr + ", whose name is " + ConvertHtmlHexCodesToChars(sUserName, false);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
			sTemp = " has been assigned to roster " + sRosterID + ": " + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			displayAssignTeachingAssistantFormGuts(userHash, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
			}
		else 
			{
				AppendHtmlTotalFeedbackMessage("Assistant Not Assigned", "An error has occurred.", "The teaching assistant was not assigned.", "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Removes the posted assistant from the current course's roster after confirming that the
		/// pair exists, then redraws the unassign form.
		/// </summary>
		public void unassignAssistantFromRoster(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		HttpRequest myHttpRequest = (HttpRequest)userHash["HttpRequest"];
		string assistantIDstr = myHttpRequest["AssistantID"];

		bool bReadyToModify = false;
		if (assistantIDstr == null || assistantIDstr.Length == 0 || !IsWholeNumber(assistantIDstr))
			{
			bReadyToModify = true;
			}
		if (bReadyToModify == true)
			{
			AppendHtmlTotalFeedbackMessage("Unassign a Teaching Assistant", "You left a field blank on the Unassign a Teaching Assistant form.", 
											"Press your browser's Back button to try again.", "", "", userHash, responseBodyArrayList);
			return;
			}
		string sUserName = GetUserNameToDisplay(assistantIDstr.ToString(), userHash, responseBodyArrayList);

		int courseID = (int)userHash["Course"];
		int rosterID = getRosterIDforCourse(courseID, userHash, responseBodyArrayList);
		if (rosterID == 0) 
			{
				AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", 
											"Therefore, you cannot add students to its roster.", "", "", userHash, responseBodyArrayList);
				return;
			}
		string sRosterID = "" + rosterID;
		string sRosterTitle = GetRosterTitle(sRosterID, userHash, responseBodyArrayList);

		string sTemp = "";

		// check if teacing assistant already has been assigned to roster
		bool bAssistantAlreadyAssignedToRoster = false;

		// Here absence is the refusal case, mirroring dropStudentFromRoster.
		string sqlQueryString = "select * from Rosters where RosterID = " + sRosterID + " and UserID = " + assistantIDstr;
		object myScalarResult = SubmitSqlExecuteScalar(sqlQueryString, userHash);
		if (myScalarResult != null) 
			bAssistantAlreadyAssignedToRoster = true;

		if (bAssistantAlreadyAssignedToRoster == false)
			{
			sTemp = "The teaching assistant named " + sUserName;
			AppendHtmlTotalFeedbackMessage("Assistant Not Assigned", sTemp, "was not found on the roster named",  sRosterTitle, "so no change was made to the roster.", userHash, responseBodyArrayList);
			return;
			}

		// Uses the int rosterID where the checks above used its string form; both hold the same
		// digits.
		sqlQueryString = "delete from Rosters where RosterID = " + rosterID + " and UserID = " + assistantIDstr;
		int queryResults = SubmitSQLExecuteNonQuery(sqlQueryString, userHash);

		// A zero count after the membership check passed is reported as an error.
		if (queryResults != 0) 
			{
			AppendHtmlHeading("Assistant Unassigned from Roster", true, false, 2, userHash, responseBodyArrayList);
			sTemp = "";
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sTemp = "Teaching assistant " + assistantIDstr + ", whose name is " + ConvertHtmlHexCodesToChars(sUserName, false);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
			sTemp = " has been unassigned from roster " + sRosterID + ": " + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			displayUnassignTeachingAssistantFormGuts(userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
			}
		else 
			{
				AppendHtmlTotalFeedbackMessage("Assistant Not Unassigned", "An error has occured", "The assistant was not unassigned.", "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Writes one heading row of five reversed-label cells. The order must match the cells that
		/// viewCurrentRoster writes for each row (ID, last name, first name, SerfName, Ticket), or
		/// the columns will be mislabelled.
		/// </summary>
		public void appendViewRosterTableHeadings(Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
		AppendHtmlReversedLabel("User ID", true, -1, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
		AppendHtmlReversedLabel("Last Name", true, -1, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
		AppendHtmlReversedLabel("First Name", true, -1, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
		AppendHtmlReversedLabel("Serf Name", true, -1, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
		AppendHtmlReversedLabel("Ticket", true, -1, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		}

	}
}
