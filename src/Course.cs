/*
 * Serves the course screens of a web application. Each public method appends the HTML for one
 * screen to responseBodyArrayList, and reads the session values and the HttpRequest from userHash.
 * The display methods build forms whose posted field names are read back by createCourse,
 * editCourse, deleteCourse, addTeamTeacher and removeTeamTeacher. Those handlers check the input,
 * run SQL against the Courses, Rosters, TeamTeaching, Users and States tables, and then show
 * feedback or redisplay a form. switchCourse, createCourse and editCourse also rewrite the
 * Syllabus, Calendar, Style, Course and Event keys of userHash and then call
 * States.updateStateInfo, so the user's current course changes.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web.Mail;
using System.Web;
using System.Diagnostics;
using System.Web.Util;
using System.Runtime.InteropServices;
using System.Web.UI.HtmlControls;

using System.Data.SqlTypes;
using static Serf.c;

namespace Serf {
	/// <summary>
	/// Holds no state of its own. Each method reads userHash and appends to the response list it is
	/// given, so one instance can serve any request.
	/// </summary>
	public class Course : Utility {
		public Course() {
		}

		/// <summary>
		/// Accepts a string only when, after trimming, it is non-empty and made of digits with at
		/// most one leading minus sign, so it can be placed unquoted into SQL. For example " -12 "
		/// trims to "-12" and passes. "-" fails because the minus is allowed only when more
		/// characters follow, and "1-2" fails at index 1. Null returns false. Char.IsDigit also
		/// accepts Unicode decimal digits outside 0-9. Length is not limited, so a value beyond the
		/// Int32 range still returns true.
		/// </summary>
		private static bool IsSqlInteger(string value) {
			if (value == null)
				return false;
			value = value.Trim();
			if (value.Length == 0)
				return false;
			for (int i = 0; i < value.Length; i++) {
				if (!Char.IsDigit(value[i]) && !(i == 0 && value[i] == '-' && value.Length > 1))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL string literal:
		/// O'Neil becomes O''Neil. Null comes back as null.
		/// </summary>
		private static string EscapeSqlQuotes(string value) {
			if (value == null)
				return value;
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Shows every row of Courses in one table, ordered by Prefix, Suffix, Sect, Term and then
		/// Title. A null reader appends only an error message that carries the query text, and
		/// returns before the heading and the user options.
		/// </summary>
		public void listCourses(Hashtable userHash, ArrayList responseBodyArrayList) {
			AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
			AppendHtmlBanner(userHash, 1, responseBodyArrayList);

			string sqlcommand = "Select * from Courses order by Prefix, Suffix, Sect, Term, Title";
			SqlDataReader dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
			if (dataReader == null) {
				string errorMessage = "";
				errorMessage = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				AppendHtmlTotalFeedbackMessage("SQL Error Message", errorMessage, sqlcommand, "", "",  userHash, responseBodyArrayList);
				return;
			}
			AppendHtmlHeading("Serf Courses", true, false, 2, userHash, responseBodyArrayList);
			AppendHtmlDataReader(dataReader, "Serf Courses", true, 8, 4, false,  userHash, responseBodyArrayList);
			// The reader is closed only after AppendHtmlDataReader has used it.
			dataReader.Close();

			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Builds the form posted to ?createCourse. Its field names are Prefix, Suffix, Section,
		/// Term, Title, Instructor, Roster, Syllabus, Room, Calendar and Style. These are exactly
		/// the keys createCourse reads from the request, so renaming one here needs the same change
		/// there.
		/// </summary>
		public void displayCreateCourseForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			// ColCellPadding is optional in userHash. A missing or empty value leaves padding at
			// 0, and a non-numeric value makes Convert.ToInt32 throw.
			string sPadding = (string) userHash["ColCellPadding"];
			int padding = 0;
			if (sPadding != null && sPadding.CompareTo("") != 0) 
				padding = System.Convert.ToInt32(sPadding);
			string sColor = (string) userHash["FillColor1"];

			// The query text after Default.aspx names the action. The forms in this class use
			// createCourse, EditCourse, editCourse, deleteCourse, addTeamTeacher and
			// removeTeamTeacher in the same way.
			BeginHtmlForm("post",  true, "http://" + sMyIPAddress + "/Default.aspx?createCourse", responseBodyArrayList);

			AppendHtmlHeading("Create a New Course", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Fill in the blanks to give this course a name and title.", true, responseBodyArrayList);
			BeginHtmlSizedTable(true, 1, 0, padding, 0, "", sColor, responseBodyArrayList);


			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			AppendHtmlField("Prefix", 1, "Prefix", null, 7, 12, true, responseBodyArrayList);
			AppendHtmlField("Suffix", 1, "Suffix", null, 4, 8, true, responseBodyArrayList);
			AppendHtmlField("Section", 1, "Section", null, 3, 8, true, responseBodyArrayList);
			AppendHtmlField("Term", 1, "Term", null, 4, 12, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "If you know the following information, you can pull down the", true, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "menus and provide it now, or you can make these assignments later on.", true, responseBodyArrayList);
			BeginHtmlSizedTable(true, 1, 0, padding, 0, "", sColor, responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Course Instructor", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			// Each optional assignment menu offers None Right Now with the value 0. IsSqlInteger
			// accepts 0, so createCourse can store 0 for a link that is not assigned yet. The
			// Instructor menu draws only from Users rows that match UserType < 4.
			AppendHtmlDropdownMenuFedFromTable("Instructor", 1, "Users",
					 "None Right Now", "0",
					 "UserID", "UserType < 4", "",
					 "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Student Roster", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Roster", 1, "RosterIndex",
					 "None Right Now", "0",
					 "RosterID", "", "",
					 "Title", "", "", "", "", "", "",  "", "", 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Syllabus", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Syllabus", 1, "Syllabi",
					 "None Right Now", "0",
					 "SyllabusID", "", "",
					 "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Virtual Room", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Room", 1, "Rooms",
					 "None Right Now", "0",
					 "RoomID", "", "",
					 "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Course Calendar", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Calendar", 1, "CalendarIndex",
					 "None Right Now", "0",
					 "CalendarID", "", "",
					 "Title", "", "", "", "", "", "",  "", "", 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Presentation Style", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Style", 1, "StyleIndex",
					 "None Right Now", "0",
					 "StyleID", "", "",
					 "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To create the course, press the Create button.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Adds the user options after the menu form. editCourse calls the guts method directly and
		/// appends its own options afterward.
		/// </summary>
		public void displayEditCourseMenuForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			displayEditCourseMenuFormGuts("Select a Course to Edit", userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Builds a dropdown of every row in Courses, with CourseID as the value, and posts it to
		/// ?EditCourse. sTitle passes through ConvertHtmlHexCodesToChars before it is used as the
		/// heading.
		/// </summary>
		public void displayEditCourseMenuFormGuts(string sTitle, Hashtable userHash, ArrayList responseBodyArrayList) {
			string sPadding = (string) userHash["ColCellPadding"];
			if (sPadding != null && sPadding.CompareTo("") != 0) 
				System.Convert.ToInt32(sPadding);

			string scratch = null;
			BeginHtmlForm("post",  true, "http://" + sMyIPAddress + "/Default.aspx?EditCourse", responseBodyArrayList);

			AppendHtmlHeading(ConvertHtmlHexCodesToChars(sTitle, false), true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			scratch = "Pull down the menu to select the Course you want to";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, true, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "edit, and click the Edit button.", true, responseBodyArrayList);

			AppendHtmlDropdownMenuFedFromTable("CourseID", 1, "Courses",
					 "", "",
					 "CourseID", "", "",
					 "Prefix", "-", "Suffix", "-", "Sect", "-", "Term", ": ", "Title", 
					 60, userHash, responseBodyArrayList);
			AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
		}

		/// <summary>
		/// Lists the courses returned by createSortedArrayListOfCoursesInvolvedWithThisUser as
		/// links. Each link carries ?switchCourse.&lt;id&gt;, and switchCourse reads the ID from
		/// after the dot.
		/// </summary>
		public void displaySwitchCourseForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			// The optional keys CourseTermSub and CourseTermSubPlural replace the words course and
			// courses in every message below. Both are lower-cased, and the heading passes the
			// plural through Capitalize.
			string courseNoun = "course";
			if (userHash.ContainsKey("CourseTermSub")) {
				courseNoun = (string) userHash["CourseTermSub"];
				courseNoun = courseNoun.ToLower();
			}
			string courseNounPlural = "courses";
			if (userHash.ContainsKey("CourseTermSubPlural")) {
				courseNounPlural = (string) userHash["CourseTermSubPlural"];
				courseNounPlural = courseNounPlural.ToLower();
			}
			string title = "Switch " + Capitalize(courseNounPlural);

			BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
			AppendHtmlHeading(title, true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			ArrayList sortedCoursesArrayList = new ArrayList();
			int count = createSortedArrayListOfCoursesInvolvedWithThisUser(sortedCoursesArrayList, userHash, responseBodyArrayList);
			if (count == -1) {
				return;
			}
			string sColor = (string) userHash["FillColor1"];
			string sPadding = (string) userHash["ColCellPadding"];
			int padding = 0;
			if (sPadding != null && sPadding.CompareTo("") != 0) 
				padding = System.Convert.ToInt32(sPadding);
			// Zero courses shows a not-connected message. The two closing lines further down
			// appear only when at least one course is listed.
			if (count == 0) {
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "You are not connected to any courses right now.", true, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "If you think you should be, contact your Instructor.", true, responseBodyArrayList);
			}
			else {
				title = "Listed below are the " + courseNounPlural + " with which you are connected.";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, title, true, responseBodyArrayList);
				title = "You can switch to any one of these " + courseNounPlural + " by clicking it.";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, title, true, responseBodyArrayList);

				BeginHtmlSizedTable(true, 1, 0, padding, 0, "", sColor, responseBodyArrayList);

				for (int i = 0; i < sortedCoursesArrayList.Count; i++) {
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					// Each entry has the form label^^^%%%^^^id, and the marker is nine characters
					// long. For "CS-101-01-F: Intro^^^%%%^^^42", title2 is the text before index
					// jj and courseID is the text from jj + 9, here "42".
					string iString = (string) sortedCoursesArrayList[i];
					int jj = iString.IndexOf("^^^%%%^^^");
					string title2 = iString.Substring(0, jj);
					string courseID = iString.Substring(jj + 9);
					// The label is decoded from its stored hex codes and then escaped for HTML
					// before it goes inside the anchor.
					title = "<a href=\"http://" + sMyIPAddress 
							+ "/Default.aspx?switchCourse." 
							+ courseID + "\">" + EscapeHtmlMarkup(ConvertHtmlHexCodesToChars(title2, false))+ "</a>";
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, title, true, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				}
				ConcludeHtmlTable(responseBodyArrayList, true);
			}
			if (count > 0) {
				title = "The " + courseNoun + " you click will";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, title, true, responseBodyArrayList);
				title = "become the " + courseNoun + " you are working on.";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, title, true, responseBodyArrayList);
			}
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
			ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
		}

		/// <summary>
		/// Fills coursesSortedArrayList with one label^^^%%%^^^id string for each distinct course
		/// tied to the user, and returns how many there are. Courses come from three sources in
		/// turn. First are those whose RosterID is one of the user's rosters. Next are those the
		/// user instructs, or every course when Type is 2 or less. Last are those listed for the
		/// user in TeamTeaching.
		/// </summary>
		public int createSortedArrayListOfCoursesInvolvedWithThisUser(ArrayList coursesSortedArrayList, Hashtable userHash, ArrayList responseBodyArrayList) {
			// Get this user's ID number and Type and initialize some variables
			int thisUsersID = (int)userHash["ID"];
			// ID and Type must be present in userHash as boxed ints, or the unboxing casts throw.
			int roleID = (int) userHash["Type"];
			string str = null;
			int iii = -1;
			// Assemble an ArrayList of RosterIDs from the Rosters table.
			// We'll use this list to select these rosters' courses out of the Course
			// table.
			ArrayList theRosterArrayList = new ArrayList();
			// A null reader is treated as having no rosters, and the method goes on to the
			// instructor and team-teaching sources.
			string sqlcommand = "select RosterID from Rosters where UserID = " + thisUsersID;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
			if (dataReader != null) {
				while (dataReader.Read()) {
					int rosterID = (int)dataReader["RosterID"];
					theRosterArrayList.Add(rosterID);
				}
				dataReader.Close();
			}
			// We'll use these array lists to assemble our ordered list
			// of courses.
			ArrayList idArrayList = new ArrayList();
			// The six lists are parallel: one index selects one course's ID and fields. Every
			// append below therefore adds to all six lists or to none of them.
			ArrayList prefixArrayList = new ArrayList();
			ArrayList suffixArrayList = new ArrayList();
			ArrayList sectionArrayList = new ArrayList();
			ArrayList termArrayList = new ArrayList();
			ArrayList titleArrayList = new ArrayList();
			// Now do a select on the course table for each roster in the list
			// to collect the courses of this user's rosters.
			for (int i = 0; i < theRosterArrayList.Count; i++) {
				sqlcommand = "select CourseID, Prefix, Suffix, Sect, Term, Title from Courses where RosterID = " + (int) theRosterArrayList[i];
				dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
				if (dataReader != null) {
					while (dataReader.Read()) {
						iii = (int)dataReader["CourseID"];
						str = (string)dataReader["Prefix"];
						// Rows whose Prefix is empty or a single space are skipped in every
						// source. The other columns are read only after this test passes, which
						// keeps the lists aligned.
						if (str.CompareTo("") != 0 && str.CompareTo(" ") != 0) {
							idArrayList.Add(iii);
							prefixArrayList.Add(str);
							str = (string)dataReader["Suffix"];
							suffixArrayList.Add(str);
							str = (string)dataReader["Sect"];
							sectionArrayList.Add(str);
							str = (string)dataReader["Term"];
							termArrayList.Add(str);
							str = (string)dataReader["Title"];
							titleArrayList.Add(str);
						}
					}
					dataReader.Close();
				}
			}
			// Now we've got everything we can get from the Roster table.  If the user
			// in question is an instructor, let's do another select for this
			// instructor, and append the information into our lists.
			sqlcommand = "select CourseID, Prefix, Suffix, Sect, Term, Title from Courses";
			// Only a Type above 2 narrows this query to courses whose InstructorID is the user. A
			// Type of 2 or less reads every course, which matches switchCourse admitting those
			// types to any course.
			if (roleID > 2)
				sqlcommand += " where InstructorID = " + thisUsersID;
			iii = -1;
			dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
			if (dataReader != null) {
				while (dataReader.Read()) {
					iii = (int)dataReader["CourseID"];
					str = (string)dataReader["Prefix"];
					if (str.CompareTo("") != 0 && str.CompareTo(" ") != 0) {
						idArrayList.Add(iii);
						prefixArrayList.Add(str);
						str = (string)dataReader["Suffix"];
						suffixArrayList.Add(str);
						str = (string)dataReader["Sect"];
						sectionArrayList.Add(str);
						str = (string)dataReader["Term"];
						termArrayList.Add(str);
						str = (string)dataReader["Title"];
						titleArrayList.Add(str);
					}
				}
				dataReader.Close();
			}
			// And finally let's get the TeamTeaching information and use the course IDs to
			// pull the courses out of Course and append them into our lists.
			ArrayList teamTeachingArrayList = new ArrayList();
			// All team-taught IDs are collected and this reader is closed before the per-course
			// queries start. The roster list is gathered the same way, so only one reader is open
			// at a time.
			sqlcommand = "select CourseID from TeamTeaching where InstructorID = " + thisUsersID;
			dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
			if (dataReader != null) {
				while (dataReader.Read()) {
					iii = (int)dataReader["CourseID"];
					teamTeachingArrayList.Add(iii);
				}
				dataReader.Close();
			}
			// Each team-taught CourseID is fetched with its own query. An ID with no row in
			// Courses adds nothing.
			for (int i = 0; i < teamTeachingArrayList.Count; i++) {
				sqlcommand = "select CourseID, Prefix, Suffix, Sect, Term, Title from Courses where CourseID = " + (int) teamTeachingArrayList[i];
				dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
				if (dataReader != null) {
					while (dataReader.Read()) {
						iii = (int)dataReader["CourseID"];
						str = (string)dataReader["Prefix"];
						if (str.CompareTo("") != 0 && str.CompareTo(" ") != 0) {
							idArrayList.Add(iii);
							prefixArrayList.Add(str);
							str = (string)dataReader["Suffix"];
							suffixArrayList.Add(str);
							str = (string)dataReader["Sect"];
							sectionArrayList.Add(str);
							str = (string)dataReader["Term"];
							termArrayList.Add(str);
							str = (string)dataReader["Title"];
							titleArrayList.Add(str);
						}
					}
					dataReader.Close();
				}
			}
			// Now we've got the original strings broken out and assembled into
			// our ArrayLists, and it's time to pull them back together and sort them
			// and remove the extra ones.
			if (idArrayList.Count == 0)
				return 0;

			// Assemble the ArrayList of complete title-IDnum strings, and if you find
			// any identical IDs, skip them.
			ArrayList unsortedCoursesArrayList = new ArrayList();
			// Keeps the first occurrence of each CourseID by comparing it against every earlier
			// index, which costs n squared comparisons. With IDs [5, 9, 5], the third entry is
			// dropped. A course reached through both a roster and an instructor link therefore
			// appears once.
			for (int i = 0; i < idArrayList.Count; i++) {
				bool duplicateFound = false;
				for (int j = 0; j < i; j++) {
					int iID = (int) idArrayList[i];
					int jID = (int) idArrayList[j];
					if (iID == jID) 
						duplicateFound = true;
				}
				if (!duplicateFound) {
					// The display label comes first, so sorting orders the courses by
					// Prefix-Suffix-Sect-Term: Title. The ID follows the marker that
					// displaySwitchCourseForm splits on.
					str = (string) prefixArrayList[i] 
						+ "-" + (string) suffixArrayList[i] 
						+ "-" + (string) sectionArrayList[i] 
						+ "-" + (string) termArrayList[i] 
							+ ": " + (string) titleArrayList[i] 
							+ "^^^%%%^^^" + idArrayList[i];
					unsortedCoursesArrayList.Add(str);
				}
			}
			// Sort the list and return it as  the result.
			SortArrayListIntoArrayList(unsortedCoursesArrayList, coursesSortedArrayList);
			return coursesSortedArrayList.Count;
		}



		/// <summary>
		/// Makes the course whose ID follows the dot in Command the user's current course, after
		/// checking that the user may enter it. On success it rewrites the session keys, reloads
		/// state and style, stores the choice in Users.CourseID and rebuilds the whole response
		/// page. On denial it shows a message and changes nothing.
		/// </summary>
		public void switchCourse(Hashtable userHash, ArrayList responseBodyArrayList) {
			// The course ID to switch to follows the dot in the command.
			string str = (string)userHash["Command"];
			// A command of "switchCourse.42" gives ii = 12 and jj = 42. IndexOf finds the first
			// dot, so everything after that dot must be the number.
			int ii = str.IndexOf(".");
			int jj = System.Convert.ToInt32(str.Substring(ii + 1));

			int syllabusID = -1;
			int styleID = -1;
			int calendarID = -1;
			int rosterID = -1;
			string prefix = "";
			string suffix = "";
			string section = "";
			string term = "";
			string title = "";
			string sqlcommand = "";
			bool isUserInStudentRosterForThisCourse = false;

			// We don't allow students to switch into courses that they aren't
			// enrolled in.
			int roleType = (int) userHash["Type"];
			int userID = (int) userHash["ID"];
			int levelType = (int) userHash["Level"];
			// A Type below 3 is admitted to any course. A Type of 3 is admitted when it is the
			// course's primary instructor or a team teacher. Any Type is admitted further down
			// when the course's roster contains the user. Level plays no part in the access
			// decision.
			if (roleType < 3)
				isUserInStudentRosterForThisCourse = true;
			else if (roleType < 4) {
				sqlcommand = "select InstructorID from Courses where CourseID = " + jj + " and InstructorID = " + userID;
				// A non-null scalar means the Courses row with this ID names the user as its
				// InstructorID.
				object test = SubmitSqlExecuteScalar(sqlcommand, userHash);
				if (test != null) 
					isUserInStudentRosterForThisCourse = true;
				if (IsUserTeamTeacherInCourse(jj, userID, userHash, responseBodyArrayList))
					isUserInStudentRosterForThisCourse = true;
			}
				
			// When no Courses row matches, every field keeps its initial value and rosterID stays
			// -1, so the roster check below is skipped.
			sqlcommand = "select Prefix, Suffix, Sect, Term, Title, RosterID, SyllabusID, StyleID, CalendarID from Courses where CourseID = " + jj;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
			if (dataReader == null)
				return;
			// Only the first row is read, because CourseID selects a single course.
			if (dataReader.Read()) {
				prefix = (string) dataReader["Prefix"];
				suffix = (string) dataReader["Suffix"];
				section = (string) dataReader["Sect"];
				term = (string) dataReader["Term"];
				title = (string) dataReader["Title"];
				rosterID = (int) dataReader["RosterID"];
				syllabusID = (int) dataReader["SyllabusID"];
				styleID = (int) dataReader["StyleID"];
				calendarID = (int) dataReader["CalendarID"];
			}
			dataReader.Close();
			// Let's look for this course in this student's roster as well.
			if (rosterID != -1) {
				// This check applies to every Type, so a user listed in the course's roster is
				// admitted even when the instructor checks above failed.
				sqlcommand = "select UserID from Rosters where RosterID = " + rosterID + "and UserID = " + userID;
				object testResult = SubmitSqlExecuteScalar(sqlcommand, userHash);
				if (testResult != null) 
					isUserInStudentRosterForThisCourse = true;
			}
			// The stored fields hold hex codes for some characters. Each one is decoded before
			// they are joined into Prefix-Suffix-Sect-Term: Title, and the joined label is then
			// escaped for HTML.
			string courseTitle = ConvertHtmlHexCodesToChars(prefix, false) 
					+ "-" + ConvertHtmlHexCodesToChars(suffix, false)
					+ "-" + ConvertHtmlHexCodesToChars(section, false)
					+ "-" + ConvertHtmlHexCodesToChars(term, false)
					+ ": " + ConvertHtmlHexCodesToChars(title, false);
			courseTitle = EscapeHtmlMarkup(courseTitle);
			// The denial returns before any session key or stored course is changed.
			if (!isUserInStudentRosterForThisCourse) {
				AppendHtmlTotalFeedbackMessage("Access to Course Denied", "Your logon is not connected to the course", courseTitle,
					"so your request to switch to that course", "has been denied.",  userHash, responseBodyArrayList);
				return;
			}
			// Let's make the new pointers, and get new info from
			// the state structure.
			userHash.Remove("Syllabus");
			userHash.Add("Syllabus", syllabusID);
			userHash.Remove("Calendar");
			userHash.Add("Calendar", calendarID);
			userHash.Remove("Style");
			userHash.Add("Style", styleID);
			userHash.Remove("Course");
			userHash.Add("Course", jj);
			int eventID = 0;
			userHash.Remove("Event");
			userHash.Add("Event", eventID);

			// updateStateInfo runs only after the new Course, Syllabus, Calendar, Style and Event
			// values are in userHash, so it sees the switched course.
			States stateMachine = new States();
			stateMachine.updateStateInfo(userHash, responseBodyArrayList);
			// And let's clear out the custom control panels,
			// menu bars, sidebars, banners, and trailers, and
			// reinstate the custom ones from the stylesheet.
			userHash.Remove("CustomMenuBar");
			userHash.Add("CustomMenuBar", "");
			userHash.Remove("CustomLeftSidebar");
			userHash.Add("CustomLeftSidebar", "");
			userHash.Remove("CustomRightSidebar");
			userHash.Add("CustomRightSidebar", "");
			userHash.Remove("CustomBanner");
			userHash.Add("CustomBanner", "");
			userHash.Remove("CustomControlPanel");
			userHash.Add("CustomControlPanel", "");
			userHash.Remove("CustomTrailer");
			userHash.Add("CustomTrailer", "");
			FillHashWithStyleParameters(styleID, userHash, userHash);
			InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(userHash);

			// First record this pointer in Users database so it will be
			// there the next time this user logs on.
			sqlcommand = "update Users set CourseID = " + jj + " where UserID = " + userID;
			SubmitSQLExecuteNonQuery(sqlcommand, userHash);

			// Now it's time for some feedback to the user.
			responseBodyArrayList.Clear();
			BeginHtmlFile(responseBodyArrayList, false, userHash);
			AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
			AppendHtmlBanner(userHash, 1, responseBodyArrayList);
			courseTitle += ".";
			DisplayCourseBroadcastMessage(userHash, responseBodyArrayList);
			// A Type or a Level of 5 or more goes to the new course's syllabus view. Everyone else
			// gets a short confirmation with the course label.
			if (roleType >= 5 || levelType >= 5) {
				Syllabus mySyllabus = new Syllabus();
				mySyllabus.viewSyllabus(2, 0, null, userHash, responseBodyArrayList);
			}
			else {
				AppendHtmlHeading("Courses Switched", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "You are now working on the course", true, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, courseTitle, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			}
		}

		/// <summary>
		/// A Course value of 0 in userHash means there is no current course. Otherwise the integer
		/// ID is turned into text for the shared edit form.
		/// </summary>
		public void displayEditCurrentCourseForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			// The first question here is whether a current course is assigned to this
			// user.
			int thisCourseID = (int) userHash["Course"];
			if (thisCourseID == 0) {
				DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
				return;
			}

			string sCourseID = "" + thisCourseID;
			displayEditCourseFormGuts(sCourseID, userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Reads CourseID from the posted menu form. Only a value that passes IsSqlInteger reaches
		/// displayEditCourseFormGuts, because that method places the ID unquoted in its SQL.
		/// </summary>
		public void displayEditCourseForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest request = (HttpRequest) userHash["HttpRequest"];

			String sCourseID = request["CourseID"];
			bool badFormDataFound = false;

			if (sCourseID == null || sCourseID.Length == 0 || !IsSqlInteger(sCourseID)) 
				badFormDataFound = true;

			if (badFormDataFound) {
				AppendHtmlTotalFeedbackMessage("Edit a Course", "You left a field blank on the Course Edit page.", "",
					"",  "",  userHash, responseBodyArrayList);
				return;
			}
			displayEditCourseFormGuts(sCourseID.ToString(), userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Loads one Courses row by sCourseID and builds the ?editCourse form, filled in with the
		/// row's values and with each dropdown set to the stored ID. The CourseID travels back in
		/// its own field, so editCourse knows which row to update. sCourseID must already be
		/// integer text, as both callers ensure. When no row matches, courseID stays -1 and the
		/// text fields stay null.
		/// </summary>
		public void displayEditCourseFormGuts(string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList) {
			int courseID = -1;
			string prefix = null;
			string suffix = null;
			string section = null;
			string term = null;
			string title = null;
			string instructorID = null;
			string rosterID = null;
			string syllabusID = null;
			string roomID = null;
			string calendarID = null;
			string styleID = null;


			string sqlcommand = "select * from Courses where CourseID = " + sCourseID;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
			if (dataReader == null)
				return;
			if (dataReader.Read()) {
				courseID = (int) dataReader["CourseID"];
				prefix =  (string) dataReader["Prefix"];
				if (prefix != null)
					prefix = prefix.Trim();
				else
					prefix = "";
				suffix = (string) dataReader["Suffix"];
				if (suffix != null)
					suffix = suffix.Trim();
				else
					suffix = "";
				section = (string) dataReader["Sect"];
				if (section != null)
					section = section.Trim();
				else
					section = "";
				term = (string) dataReader["Term"];
				if (term != null)
					term = term.Trim();
				else
					term = "";
				title = (string)dataReader["Title"];
				if (title != null)
					title = title.Trim();
				else
					title = "";
				// The link IDs are kept as strings, which is the form in which they are passed to
				// the dropdowns as the values to select.
				instructorID = "" + ((int)dataReader["InstructorID"]);
				rosterID = "" + ((int)dataReader["RosterID"]);
				syllabusID = "" + ((int)dataReader["SyllabusID"]);
				calendarID = "" + ((int)dataReader["CalendarID"]);
				styleID = "" + ((int)dataReader["StyleID"]);
				roomID = "" + ((int)dataReader["RoomID"]);
			}
			dataReader.Close();

			string sPadding = (string) userHash["ColCellPadding"];
			int padding = 0;
			if (sPadding != null && sPadding.CompareTo("") != 0) 
				padding = System.Convert.ToInt32(sPadding);
			string sColor = (string) userHash["FillColor1"];

			BeginHtmlForm("post",  true, "http://" + sMyIPAddress + "/Default.aspx?editCourse", responseBodyArrayList);

			AppendHtmlHeading("Edit a Course", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			// This sentence uses the stored, still hex-coded identifiers, while the input fields
			// below are filled with decoded text.
			string scratch = "You are editing the course " + prefix + "-" + suffix + "-" + section + "-" + term + ".";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, true, responseBodyArrayList);
			scratch = "You may change the course identifiers as long as no other course is";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, true, responseBodyArrayList);
			scratch = " using them, and you may change the course title if you want.";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, true, responseBodyArrayList);
			BeginHtmlSizedTable(true, 1, 0, padding, 0, "", sColor, responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// The field names match those of the create form, and editCourse reads them back under
			// the same keys.
			AppendHtmlField("Prefix", 1, "Prefix", ConvertHtmlHexCodesToChars(prefix, false), 7, 12, true, responseBodyArrayList);
			AppendHtmlField("Suffix", 1, "Suffix", ConvertHtmlHexCodesToChars(suffix, false), 4, 8, true, responseBodyArrayList);
			AppendHtmlField("Section", 1, "Section", ConvertHtmlHexCodesToChars(section, false), 3, 8, true, responseBodyArrayList);
			AppendHtmlField("Term", 1, "Term", ConvertHtmlHexCodesToChars(term, false), 4, 12, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			AppendHtmlField("Title", 1, "Title", ConvertHtmlHexCodesToChars(title, false), 40, 80, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);

			scratch = "Pull down the menus if you want to reassign the course.";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, true, responseBodyArrayList);
			BeginHtmlSizedTable(true, 1, 0, padding, 0, "", sColor, responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Course Instructor", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Instructor", 1, "Users",
					 "None Right Now", "0",
					 "UserID", "UserType < 4", "",
					 "LastName", ", ", "FirstName", "--", "SerfName", "", "", "UserID", 
					 instructorID, 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Student Roster", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Roster", 1, "RosterIndex",
					 "None Right Now", "0",
					 "RosterID", "", "",
					 "Title", "", "", "", "", "", "",  "RosterID", rosterID, 60,
					 userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Syllabus", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Syllabus", 1, "Syllabi",
					 "None Right Now", "0",
					 "SyllabusID", "", "",
					 "Title", "", "", "", "", "", "", "SyllabusID", syllabusID, 60,
					  userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Virtual Room", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Room", 1, "Rooms",
					 "None Right Now", "0",
					 "RoomID", "", "",
					 "Title", "", "", "", "", "", "", "RoomID", roomID, 60,
					 userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Course Calendar", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Calendar", 1, "CalendarIndex",
					 "None Right Now", "0",
					 "CalendarID", "", "",
					 "Title", "", "", "", "", "", "", "CalendarID", calendarID, 60,
					 userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Presentation Style", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlDropdownMenuFedFromTable("Style", 1, "StyleIndex",
					 "None Right Now", "0",
					 "StyleID", "", "",
					 "Title", "", "", "", "", "", "", "StyleID", styleID, 60,
					 userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To register your changes, press the Edit button.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);

			// Is this course taught by two or more instructors as a team taught class?
			// If so, notify the person editing this course form.
			sqlcommand = "Select * from TeamTeaching where CourseID = " + sCourseID;
			object scalarResult = SubmitSqlExecuteScalar(sqlcommand, userHash);
			if (scalarResult != null) {
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Note: In addition to the primary instructor assigned here,", true, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "this course also has team teachers.", true, responseBodyArrayList);
			}
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			// This field carries the CourseID that editCourse reads. It is appended before
			// ConcludeHtmlForm, so it posts with the other fields.
			AppendHtmlField(null, 3, "CourseID", 
				courseID.ToString(), 0, 0, true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// deleteCourse calls the guts directly after a deletion, so the menu is shown again with
		/// the remaining courses.
		/// </summary>
		public void displayDeleteCourseForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			displayDeleteCourseFormGuts(userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Builds a dropdown of every course, labelled by its identifiers without the title, and
		/// posts the chosen CourseID to ?deleteCourse.
		/// </summary>
		public void displayDeleteCourseFormGuts(Hashtable userHash, ArrayList responseBodyArrayList) {
			string sPadding = (string) userHash["ColCellPadding"];
			if (sPadding != null && sPadding.CompareTo("") != 0) 
				System.Convert.ToInt32(sPadding);

			string scratch = null;
			BeginHtmlForm("post",  true, "http://" + sMyIPAddress + "/Default.aspx?deleteCourse", responseBodyArrayList);

			AppendHtmlHeading("Delete a Course", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			scratch = "Pull down the menu to select the Course you want to";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, true, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);

			AppendHtmlDropdownMenuFedFromTable("CourseID", 1, "Courses",
					 "", "",
					 "CourseID", "", "",
					 "Prefix", "-", "Suffix", "-", "Sect", "-", "Term", "", "", 60, userHash, responseBodyArrayList);
			AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
		}

		/// <summary>
		/// Shows the current course's instructors as a numbered list. The primary instructor from
		/// Courses comes first, then each TeamTeaching row. After the list come an Add form over
		/// Users matching UserType &lt; 4 and, only when someone is listed, a Remove form.
		/// addTeamTeacher and removeTeamTeacher both end by calling this method, so the page shows
		/// their change.
		/// </summary>
		public void displayTeamTeachingForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			int thisCourseID = (int) userHash["Course"];
			if (thisCourseID == 0) {
				DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			string scratch = "";
			string sqlcommand = "";

			ArrayList instructorIDs = new ArrayList();

			// Let's collect the primary instructor.
			sqlcommand = "Select InstructorID from Courses where CourseID = " + thisCourseID;
			// A null scalar or an InstructorID of 0 means there is no primary instructor, so none
			// is listed.
			object result = SubmitSqlExecuteScalar(sqlcommand, userHash);
			if (result != null) {
				int courseInstructorID = (int) result;
				if (courseInstructorID != 0) {
					instructorIDs.Add(courseInstructorID);
				}
			}

			// And now let's collect anyone else who's team teaching this course.
			sqlcommand = "Select InstructorID from TeamTeaching where CourseID = " + thisCourseID;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sqlcommand, true, userHash);
			// A null reader ends the method before any heading is appended.
			if (dataReader == null)
				return;
			while(dataReader.Read()) {
				int teamTeachingInstructorID = (int) dataReader["InstructorID"];
				instructorIDs.Add(teamTeachingInstructorID);
			}
			dataReader.Close();


			AppendHtmlHeading("Team Teaching", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Team teaching lets you assign multiple instructors to teach a course.", true, responseBodyArrayList);

			if (instructorIDs.Count == 0) 
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "This course has no instructors assigned to it right now.", true, responseBodyArrayList);
			else {
				// With two instructors the text reads "At the moment, this course has 2
				// instructors,", and a single instructor uses the singular.
				scratch = "At the moment, this course has " + instructorIDs.Count;
				if (instructorIDs.Count == 1)
					scratch += " instructor,";
				else
					scratch += " instructors,";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, true, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "as identified in the following box:", true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(10,  userHash, responseBodyArrayList);

				// An outer one-cell table wraps the inner table of numbered rows. The Conclude
				// calls after the loop close the inner table first, then the outer cell, row and
				// table.
				BeginHtmlSizedTable(true, 1, 0, 8, 0, "", "ffffff", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

				BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "ffffff", responseBodyArrayList);
				// Numbering starts at 1, giving "1.&nbsp;" for the first entry.
				// GetUserNameToDisplay is called once per ID, for each row.
				for (int i=0; i<instructorIDs.Count; ++i) {
					BeginHtmlTableRow(responseBodyArrayList);
					scratch = "" + (i+1) + ".&nbsp;";
					BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					int id = (int) instructorIDs[i];
					String sID = "" + id;
					scratch = GetUserNameToDisplay(sID, userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				}
				ConcludeHtmlTable(responseBodyArrayList, true);

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}

			// The Add and Remove forms both post the chosen ID as InstructorID, and only the query
			// after Default.aspx tells them apart.
			BeginHtmlForm("post",  true, "http://" + sMyIPAddress + "/Default.aspx?addTeamTeacher", responseBodyArrayList);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To add an instructor to this course, use the following menu", true, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "to select the instructor's name, then click the Add button.", true, responseBodyArrayList);

			AppendHtmlDropdownMenuFedFromTable("InstructorID", 1, "Users",
					 "", "0",
					 "UserID", "UserType < 4", "",
					 "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(3,  userHash, responseBodyArrayList);
			AppendHtmlSubmitButton("Add", false, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			if (instructorIDs.Count > 0) {
				BeginHtmlForm("post",  true, "http://" + sMyIPAddress + "/Default.aspx?removeTeamTeacher", responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To remove an instructor from this course, use the following menu", true, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, "to select the instructor's name, then click the Remove button.", true, responseBodyArrayList);	
				// The Remove menu is built from instructorIDs rather than from Users, so only
				// people already listed for the course can be chosen.
				BeginHtmlDropdownMenu("InstructorID", 1, responseBodyArrayList);
				for (int i=0; i<instructorIDs.Count; ++i) {
					int id = (int) instructorIDs[i];
					string optValue = "" + id;
					string optText = GetUserNameToDisplay(optValue, userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(optValue, optText, false, responseBodyArrayList);
				}
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
				AppendHtmlTransparentSpacer(3,  userHash, responseBodyArrayList);
				AppendHtmlSubmitButton("Remove", false, responseBodyArrayList);
				ConcludeHtmlForm(true, responseBodyArrayList);
			}
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(10,  userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Assigns the posted InstructorID to the current course, and the outcome depends on the
		/// current primary. With primary 0, adding 17 sets Courses.InstructorID to 17. Adding 23
		/// afterward inserts (course, 23) into TeamTeaching. Adding 17 again writes nothing. Each
		/// path that does not fail shows Instructor Added and redisplays the team teaching form.
		/// </summary>
		public void addTeamTeacher(Hashtable userHash, ArrayList responseBodyArrayList) {
			int thisCourseID = (int) userHash["Course"];
			if (thisCourseID == 0) {
				DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			string sqlcommand = "";

			HttpRequest request = (HttpRequest) userHash["HttpRequest"];
			string sInstructorID = request["InstructorID"];
			// Only null or empty text is rejected here, before Convert.ToInt32 parses the value.
			if (sInstructorID == null || sInstructorID.CompareTo("") == 0) {
				AppendHtmlTotalFeedbackMessage("Add a Team Teacher", "A field was left blank on the team teaching form.", "The response cannot be entered.",
					"", "",  userHash, responseBodyArrayList);
				return;
			}
			int newInstructorID = System.Convert.ToInt32(sInstructorID);
			// Get this course's instructor ID.
			int savedInstructorID = 0;
			sqlcommand = "Select InstructorID from Courses where CourseID = " + thisCourseID;
			object result = SubmitSqlExecuteScalar(sqlcommand, userHash);
			// A null scalar leaves savedInstructorID at 0, the same as an unassigned course, so
			// the new instructor is then written as primary.
			if (result != null) 
				savedInstructorID = (int) result;
			// If the saved ID doesn't already match the the new one, update the
			// course record.
			if (savedInstructorID != newInstructorID) {
				if (savedInstructorID == 0) {	// do the more user-friendly thing.
					sqlcommand = null;
					sqlcommand = "update Courses set InstructorID = " + newInstructorID + " where CourseID = " + thisCourseID;
					int numrows = SubmitSQLExecuteNonQuery(sqlcommand, userHash);
					if (numrows == 0) {
						AppendHtmlTotalFeedbackMessage("Add a Team Teacher", "The course update failed.", "Please report this problem to your Serf sysadmin.",
							"", "",  userHash, responseBodyArrayList);
						return;
					}
				}
				else {
					// This test keeps at most one TeamTeaching row per course and instructor pair.
					// Adding 23 a second time finds the row and skips the insert.
					bool alreadyExistsInTeamTeaching = false;
					sqlcommand = "Select * from TeamTeaching where CourseID = " + thisCourseID + " and InstructorID = " + newInstructorID;
					result = SubmitSqlExecuteScalar(sqlcommand, userHash);
					if (result != null) 
						alreadyExistsInTeamTeaching = true;
					if (!alreadyExistsInTeamTeaching) {
						sqlcommand = null;
						// The insert is positional, with the course ID first and the instructor ID
						// second.
						sqlcommand = "insert into TeamTeaching values (" + thisCourseID + ", " + newInstructorID + ")";
						int numrows = SubmitSQLExecuteNonQuery(sqlcommand, userHash);
						if (numrows == 0) {
							AppendHtmlTotalFeedbackMessage("Add a Team Teacher", "The instructor could not be added to the TeamTeaching table.", 
								"Please report this problem to your Serf sysadmin.",
								"", "",  userHash, responseBodyArrayList);
							return;
						}
					}
				}
			}
			AppendHtmlHeading("Instructor Added", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "The instructor has been assigned to this course.", true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(10,  userHash, responseBodyArrayList);
			displayTeamTeachingForm(userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Removes the posted instructor from the current course. It tries TeamTeaching first, and
		/// tries the primary slot only when no TeamTeaching row was deleted. After either kind of
		/// removal, the States row for that user whose course is this one has its course, syllabus,
		/// event, calendar and style set to 0.
		/// </summary>
		public void removeTeamTeacher(Hashtable userHash, ArrayList responseBodyArrayList) {
			int thisCourseID = (int) userHash["Course"];
			if (thisCourseID == 0) {
				DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			string sqlcommand = "";

			HttpRequest request = (HttpRequest) userHash["HttpRequest"];
			string sInstructorID = request["InstructorID"];
			// IsSqlInteger is required because sInstructorID is placed unquoted into the delete
			// and States statements below.
			if (sInstructorID == null || sInstructorID.CompareTo("") == 0 || !IsSqlInteger(sInstructorID)) {
				AppendHtmlTotalFeedbackMessage("Remove a Team Teacher", "A field was left blank on the team teaching form.", "The response cannot be entered.",
					"", "",  userHash, responseBodyArrayList);
				return;
			}
			int savedInstructorID = 0;
			// Let's delete this team teacher if one exists.
			int numrows = 0;
			sqlcommand = "delete from TeamTeaching where InstructorID = " + sInstructorID + " and CourseID = " + thisCourseID;
			numrows = SubmitSQLExecuteNonQuery(sqlcommand, userHash);
			// For example, removing 17 when 17 is the primary deletes nothing from TeamTeaching.
			// The Courses lookup then returns 17, the IDs match, and InstructorID is set to 0. If
			// the Courses value is 23 instead, the mismatch message ends the method with nothing
			// changed.
			if (numrows == 0) {
				// This can only mean we tried to delete the course instructor, so
				// remove the instructor from the Courses table if the ID
				// numbers match.
				sqlcommand = "Select InstructorID from Courses where CourseID = " + thisCourseID;
				object result = SubmitSqlExecuteScalar(sqlcommand, userHash);
				if (result != null) 
					savedInstructorID = (int) result;
				int courseInstructorID = System.Convert.ToInt32(sInstructorID);
				if (savedInstructorID != courseInstructorID) {
					AppendHtmlTotalFeedbackMessage("Remove a Team Teacher", "The instructor to be deleted did not match", "the instructor assigned to the course.",
						"", "",  userHash, responseBodyArrayList);
					return;
				}
				sqlcommand = null;
				sqlcommand = "update Courses set InstructorID = 0 where CourseID = " + thisCourseID;
				numrows = SubmitSQLExecuteNonQuery(sqlcommand, userHash);
				if (numrows == 0) {
					AppendHtmlTotalFeedbackMessage("Remove a Team Teacher", "The course update failed.", "Please report this problem to your Serf sysadmin.",
						"", "",  userHash, responseBodyArrayList);
					return;
				}
			}
			// If this user is connected with this course, make the connection null.
			sqlcommand = "Update States set Course = 0, syllabus = 0, event = 0, calendar = 0, style = 0 where ID = " 
							+ sInstructorID + " and course = " + thisCourseID;
			numrows = SubmitSQLExecuteNonQuery(sqlcommand, userHash);
			// Now provide the feedback about the deletion and display the team teaching form.
			AppendHtmlHeading("Instructor Removed", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "The instructor has been removed from this course.", true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(10,  userHash, responseBodyArrayList);
			displayTeamTeachingForm(userHash, responseBodyArrayList);

		}

		/// <summary>
		/// Inserts a new course from the create form and switches the user into it, in this order.
		/// It requires the five text fields and rejects an identifier combination that already
		/// exists. It takes a new ID from GetIdentityForColumnInTable, where 0 ends the method. It
		/// inserts only when all six link values pass IsSqlInteger. It then updates userHash, state
		/// and style and rebuilds the page. Each failed step ends with a message.
		/// </summary>
		public void createCourse(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest request = (HttpRequest) userHash["HttpRequest"];
			string prefix = request["Prefix"];
			string suffix = request["Suffix"];
			string section = request["Section"];
			string term = request["Term"];
			string title = request["Title"];
			string instructor = request["Instructor"];
			string roster = request["Roster"];
			string syllabus = request["Syllabus"];
			string room = request["Room"];
			string calendar = request["Calendar"];
			string style = request["Style"];
			// The link menus are not checked here because their None Right Now choice posts 0.
			// Only the identifiers and the title are required.
			if (
				(prefix == null || prefix.CompareTo("") == 0) ||
				(suffix == null || suffix.CompareTo("") == 0) ||
				(section == null || section.CompareTo("") == 0) ||
				(term == null || term.CompareTo("") == 0) ||
				(title == null || title.CompareTo("") == 0) 
				) {
				AppendHtmlTotalFeedbackMessage(@"Create a Course", "The course was not created because of a blank",
					"not completed on the Course Creation page.", "",
					"",  userHash, responseBodyArrayList);
				return;
			}

			// Let's create the query to test for the Unique constraint
			string sqlcommand = "select CourseID from Courses where ";
			sqlcommand += "Prefix = '" + EscapeSqlQuotes(prefix) + "' and ";
			sqlcommand += "Suffix = '" + EscapeSqlQuotes(suffix) + "' and ";
			sqlcommand += "Sect = '" + EscapeSqlQuotes(section) + "' and ";
			sqlcommand += "Term = '" + EscapeSqlQuotes(term) + "'";
			bool alreadyExists = false;
			object test = SubmitSqlExecuteScalar(sqlcommand, userHash);
			if (test != null) 
				alreadyExists = true;
			if (alreadyExists) {
				string str = "";
				// Request text is HTML-encoded before it is placed in the feedback message.
				str = "The course " + HttpUtility.HtmlEncode(prefix) + "-" + HttpUtility.HtmlEncode(suffix) + "-" + HttpUtility.HtmlEncode(section) + "-" + HttpUtility.HtmlEncode(term) 
						+ " was not created because it already exists.";
				AppendHtmlTotalFeedbackMessage("Course Not Created", str, "The combination of Prefix-Suffix-Section-Term must be unique.",
					"", "",  userHash, responseBodyArrayList);
				return;
			}

			// Get a Course ID number for this new course and some string for messages.
			int newCourseID = GetIdentityForColumnInTable("Courses", "CourseID",  userHash, responseBodyArrayList);
			if (newCourseID == 0)
				return;

			// The insert is positional, with values in the order CourseID, Prefix, Suffix, Sect,
			// Term, Title, instructor, roster, syllabus, calendar, style, room. The Courses
			// columns must follow that order. The text values are stored through
			// ConvertCriticalCharsToHtmlHexCodes, which is why the code that reads these columns
			// calls ConvertHtmlHexCodesToChars.
			sqlcommand = "insert into Courses values (" + newCourseID 
					+ ", '" + ConvertCriticalCharsToHtmlHexCodes(prefix.ToString())
					+ "', '" + ConvertCriticalCharsToHtmlHexCodes(suffix.ToString())
					+ "', '" + ConvertCriticalCharsToHtmlHexCodes(section.ToString())
					+ "', '" + ConvertCriticalCharsToHtmlHexCodes(term.ToString())
					+ "', '" + ConvertCriticalCharsToHtmlHexCodes((string)title) + "', " 
					+ instructor + ", " + roster + ", " + syllabus
					+ ", " + calendar + ", " + style + ", " + room + ")";
			int numrows = 0;
			// The statement is built first but runs only when every link value is an integer.
			// Otherwise numrows stays 0 and the failure branch reports the course as not created.
			if (IsSqlInteger(instructor) && IsSqlInteger(roster) && IsSqlInteger(syllabus)
					&& IsSqlInteger(calendar) && IsSqlInteger(style) && IsSqlInteger(room))
				numrows = SubmitSQLExecuteNonQuery(sqlcommand, userHash);
			if (numrows != 0) {
				// Having created the course, let's set the values into the hash table, change
				// the state structure and display appropriate feedback.
				int num;

				// These conversions are reached only when numrows is non-zero, which needs the
				// integer checks above to have passed.
				num = System.Convert.ToInt32(syllabus);
				userHash.Remove("Syllabus");
				userHash.Add("Syllabus", num);
				num = System.Convert.ToInt32(calendar);
				userHash.Remove("Calendar");
				userHash.Add("Calendar", num);
				num = System.Convert.ToInt32(style);
				userHash.Remove("Style");
				userHash.Add("Style", num);
				num = (int) newCourseID;
				userHash.Remove("Course");
				userHash.Add("Course", num);
				num = 0;
				userHash.Remove("Event");
				userHash.Add("Event", num);

				States stateMachine = new States();
				stateMachine.updateStateInfo(userHash, responseBodyArrayList);

				// And let's reinstate the custom panels, menu bars,
				// sidebars, banners, and trailers from the stylesheet.
				num = System.Convert.ToInt32(style);
				userHash.Remove("Style");
				userHash.Add("Style", num);
				FillHashWithStyleParameters(num, userHash, userHash);

				// Clearing drops anything appended earlier in this request, so the response starts
				// fresh with the menu bar and banner built from the updated hash.
				responseBodyArrayList.Clear();
				BeginHtmlFile(responseBodyArrayList, false, userHash);
				AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
				AppendHtmlBanner(userHash, 1, responseBodyArrayList);

				string str = "";
				str = "The course " + HttpUtility.HtmlEncode(prefix) + "-" + HttpUtility.HtmlEncode(suffix) + "-" + HttpUtility.HtmlEncode(section) + "-" + HttpUtility.HtmlEncode(term) + " has been created,";
				AppendHtmlTotalFeedbackMessage("New Course Created", str, "and you've been switched into it.",
					"", "",  userHash, responseBodyArrayList);
				return;
			}
			// Otherwise the execution failed for some reason and needs to be explained.
			else {
				string str = "";
				str = "The course " + HttpUtility.HtmlEncode(prefix) + "-" + HttpUtility.HtmlEncode(suffix) + "-" + HttpUtility.HtmlEncode(section) + "-" + HttpUtility.HtmlEncode(term) + " was not created.<p>";
				AppendHtmlTotalFeedbackMessage("Course Not Created", "An error has occurred.", str,
					"", "",  userHash, responseBodyArrayList);
				return;
			}
		}

		/// <summary>
		/// Deletes the Courses row named by the posted CourseID once that value passes
		/// IsSqlInteger. It then reports the result and shows the delete menu again.
		/// </summary>
		public void deleteCourse(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest request = (HttpRequest) userHash["HttpRequest"];

			String sCourseID = request["CourseID"];
			bool badFormDataFound = false;

			if (sCourseID == null || sCourseID.Length == 0 || !IsSqlInteger(sCourseID)) 
				badFormDataFound = true;
			if (badFormDataFound) {
				AppendHtmlTotalFeedbackMessage("Delete a Course", "You left a field blank on the Course Deletion page.", "The course was not deleted.",
					"", "",  userHash, responseBodyArrayList);
				return;
			}

			// The course label is read before the delete, because afterwards the row it comes from
			// no longer exists.
			string fullCourseName = GetCourseNameAndTitle(sCourseID.ToString().Trim(),  userHash, responseBodyArrayList);
			String sqlcommand = null;
			String scratch = "";
			sqlcommand = "delete from Courses where CourseID = " + sCourseID.ToString().Trim();
			int result = SubmitSQLExecuteNonQuery(sqlcommand, userHash);
			// A non-zero row count leads to the confirmation and the menu. Zero leads to the error
			// branch.
			if ( result != 0) {
				AppendHtmlHeading("Course Deleted", true, false, 2,  userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				scratch = "The following course has been deleted:<br>";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, scratch, true, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, fullCourseName, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				displayDeleteCourseFormGuts(userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
				return;
		
			}
			else {
				AppendHtmlHeading("", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, ".", true, responseBodyArrayList);

				string str = "";
				str = "The course was not deleted.<p>";
				AppendHtmlTotalFeedbackMessage("Course Not Deleted", "An error has occurred.", str,
					"", "",  userHash, responseBodyArrayList);
				return;
			}
		}

		/// <summary>
		/// Applies the posted edit form to the Courses row named by CourseID. A CourseID that fails
		/// IsSqlInteger ends the method with nothing appended. The stored identifiers are read
		/// first, and the new combination is checked against other courses only when Prefix,
		/// Suffix, Sect or Term differ. A successful update resets the session keys to this course,
		/// reloads state and style, and rebuilds the page with the edit menu.
		/// </summary>
		public void editCourse(Hashtable userHash, ArrayList responseBodyArrayList) {
			string str = "";
			string originalPrefix = null;
			string originalSuffix = null;
			string originalSection = null;
			string originalTerm = null;
			HttpRequest request = (HttpRequest) userHash["HttpRequest"];
			string prefix = request["Prefix"];
			string suffix = request["Suffix"];
			string section = request["Section"];
			string term = request["Term"];
			string title = request["Title"];
			string instructor = request["Instructor"];
			string roster = request["Roster"];
			string syllabus = request["Syllabus"];
			string room = request["Room"];
			string calendar = request["Calendar"];
			string style = request["Style"];
			string courseID = request["CourseID"];
			if (!IsSqlInteger(courseID))
				return;

			str = "select * from Courses where ";
			str += "CourseID = " + courseID;
			bool courseExists = false;
			SqlDataReader dataReader = SubmitSqlExecuteReader(str, true, userHash);
			if (dataReader == null)
				return;
			// When the read finds no row, courseExists stays false and the method stops with
			// Cannot Edit Course.
			if (dataReader.Read()) {
				courseExists = true;
				originalPrefix = (string) dataReader["Prefix"];
				if (originalPrefix != null)
					originalPrefix = originalPrefix.Trim();
				else
					originalPrefix = "";
				originalSuffix = (string) dataReader["Suffix"];
				if (originalSuffix != null)
					originalSuffix = originalSuffix.Trim();
				else
					originalSuffix = "";
				originalSection = (string) dataReader["Sect"];
				if (originalSection != null)
					originalSection = originalSection.Trim();
				else
					originalSection = "";
				originalTerm = (string) dataReader["Term"];
				if (originalTerm != null)
					originalTerm = originalTerm.Trim();
				else
					originalTerm = "";
			}
			dataReader.Close();


			if (!courseExists) {
				string unusedTitle = "";
				unusedTitle = "The course " + originalPrefix + "-" + originalSuffix + "-" + originalSection + "-" + originalTerm 
						+ " does not exist.";
				AppendHtmlTotalFeedbackMessage("Cannot Edit Course", unusedTitle, "You cannot edit a course that does not exist.",
					"", "",  userHash, responseBodyArrayList);
				return;
			}
			// The comparison is against the trimmed stored values and is case-sensitive. Changing
			// Term from F to S makes it true and runs the lookup for the new combination. Changing
			// only the title or a link skips the lookup.
			if (prefix.CompareTo(originalPrefix) != 0 || suffix.CompareTo(originalSuffix) != 0 
					|| section.CompareTo(originalSection) != 0 || term.CompareTo(originalTerm) != 0) {
				bool courseAlreadyExists = false;
				str = "select CourseID from Courses where Prefix = '" + EscapeSqlQuotes(prefix) + "' and Suffix = '" + EscapeSqlQuotes(suffix) 
								+ "' and Sect = '" + EscapeSqlQuotes(section) + "' and Term = '" + EscapeSqlQuotes(term) + "'";
				object result = SubmitSqlExecuteScalar(str, userHash);
				if (result != null) 
					courseAlreadyExists = true;
				if (courseAlreadyExists) {
					string unusedTitle = "";
					unusedTitle = "The identifier " + HttpUtility.HtmlEncode(prefix) 
						+ "-" + HttpUtility.HtmlEncode(suffix) + "-" + HttpUtility.HtmlEncode(section) + "-" + HttpUtility.HtmlEncode(term) + " is in use by another course.";
					AppendHtmlTotalFeedbackMessage("Cannot Edit Course", unusedTitle, "You cannot rename a course to a name that is already in use.",
						"", "",  userHash, responseBodyArrayList);
					return;
				} 
			}
	
			// Each identifier goes through ConvertCriticalCharsToHtmlHexCodes and then
			// EscapeSqlQuotes. The six link values are placed unquoted, so the statement runs only
			// when each one passes IsSqlInteger.
			str = "update Courses set Prefix = '" + EscapeSqlQuotes(ConvertCriticalCharsToHtmlHexCodes(prefix.ToString())) + "', Suffix = '" + EscapeSqlQuotes(ConvertCriticalCharsToHtmlHexCodes(suffix.ToString())) + "', Sect = '" + EscapeSqlQuotes(ConvertCriticalCharsToHtmlHexCodes(section.ToString())) 
						+ "', Term = '" + EscapeSqlQuotes(ConvertCriticalCharsToHtmlHexCodes(term.ToString())) + "', Title = '" + ConvertCriticalCharsToHtmlHexCodes(title.ToString()) + "', InstructorID = " + instructor
						+ ", RosterID = " + roster + ", SyllabusID = " + syllabus + ", CalendarID = " + calendar + ", StyleID = " + style
						+ ", RoomID = " + room + " where CourseID = " + courseID;
			int numrows = 0;
			if (IsSqlInteger(instructor) && IsSqlInteger(roster) && IsSqlInteger(syllabus)
					&& IsSqlInteger(calendar) && IsSqlInteger(style) && IsSqlInteger(room))
				numrows = SubmitSQLExecuteNonQuery(str, userHash);
			// Editing any course, not only the current one, makes it the user's current course.
			// Course is set to courseID, together with that course's Syllabus, Calendar and Style.
			if (numrows != 0) {
				int num;
				num = System.Convert.ToInt32(syllabus);
				userHash.Remove("Syllabus");
				userHash.Add("Syllabus", num);
				num = System.Convert.ToInt32(calendar);
				userHash.Remove("Calendar");
				userHash.Add("Calendar", num);
				num = System.Convert.ToInt32(style);
				userHash.Remove("Style");
				userHash.Add("Style", num);
				num = System.Convert.ToInt32(courseID);
				userHash.Remove("Course");
				userHash.Add("Course", num);
				num = 0;
				userHash.Remove("Event");
				userHash.Add("Event", num);

				States stateMachine = new States();
				stateMachine.updateStateInfo(userHash, responseBodyArrayList);

				// And let's reinstate the custom panels, menu bars,
				// sidebars, banners, and trailers from the stylesheet.
				num = System.Convert.ToInt32(style);
				FillHashWithStyleParameters(num, userHash, userHash);

				// The page restarts as in createCourse and then shows the broadcast message, the
				// confirmation, and the edit menu again.
				responseBodyArrayList.Clear();
				BeginHtmlFile(responseBodyArrayList, false, userHash);
				AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
				AppendHtmlBanner(userHash, 1, responseBodyArrayList);
				DisplayCourseBroadcastMessage(userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				str = "The course " + HttpUtility.HtmlEncode(prefix) + "-" + HttpUtility.HtmlEncode(suffix) + "-" + HttpUtility.HtmlEncode(section) + "-" + HttpUtility.HtmlEncode(term) + " has been updated.";
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, str, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				// Ends on the edit menu so that another course can be chosen, followed by the user
				// options.
				displayEditCourseMenuFormGuts("Select a Course to Edit", userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}
			else {
				string localStr = "";
				localStr = "The course " + HttpUtility.HtmlEncode(prefix) + "-" + HttpUtility.HtmlEncode(suffix) + "-" + HttpUtility.HtmlEncode(section) 
					+ "-" + HttpUtility.HtmlEncode(term) + " was not updated.";
				AppendHtmlTotalFeedbackMessage("Course Not Modified", "An error has occured.", localStr,
					"", "",  userHash, responseBodyArrayList);
				return;
			}
		}
	}
}
