/*
 * Builds the HTML gradebook page for a course into responseBodyArrayList, in one of two modes
 * chosen by iGradingMode. Mode 1 lists each student's completed-assignment count, letter grade and
 * percentage with Grade Me links, then adds menus for QuickGrade, tracking, survey and diagnostic
 * reports. Mode 2 renders one paged QuickGrade form with a letter dropdown and a percent dropdown
 * per student for a single chosen event. The flow reads settings and the request from userHash,
 * checks permission, then collects the course and any courses sharing its room, and for each
 * course loads assignments, the roster and each student's records to total weighted points. Output
 * is written through paired Begin/Conclude helpers, so forms, tables, rows and cells must open and
 * close in matching order, and every early return stops the page where it is.
 */
namespace Serf {
	using System;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.Collections;
	using System.Web;

	public partial class Records : Utility {
		/// <summary>
		/// sMostRecentlyGradedUserID must not be null and sCommand must be present in userHash,
		/// because CompareTo and Length are called on them directly. An iEventIDforQuickGradesPager
		/// of -1 means the QuickGrade event comes from the request's "Assignment" field instead.
		/// iStartPageForQuickGrades is a zero-based page index. userHash must hold boxed ints under
		/// "Syllabus", "Course", "Type" and "ID", or the unboxing casts below throw.
		/// </summary>
		public void classGrades(string sMostRecentlyGradedUserID, int iGradingMode, int iStartPageForQuickGrades, int iEventIDforQuickGradesPager,
													bool bIgnoreRequest, Hashtable userHash, ArrayList responseBodyArrayList) {
			// Scratch variables shared across several unrelated loops below; i is the course index
			// and is reused later for the menu loops.
			int i, j, m, n, p, q, u, g;
			string s, sResult;
			HttpRequest hrequest;
			
			// Session syllabus: mode 2 keeps only courses with this syllabus, and the QuickGrade,
			// tracking, survey and diagnostic menus are all built from it rather than from each
			// course's own syllabus.
			int iSyllabusID = (int) userHash["Syllabus"];
			// Overwritten for every course row read from the database and for every course
			// processed in the main loop.
			int iSyllabusIDforThisCourse = -1;
			int iCourseID = (int)userHash["Course"];

			int iUserType = (int) userHash["Type"];
			int iUserID = (int) userHash["ID"];
			
			string sCommand = (string) userHash["Command"];
			
			// Stays -1 in mode 1; in mode 2 it selects which event's stored grade preselects the
			// dropdowns and names each dropdown.
			int iEventIDforQuickGrades = -1;//  which event the grader wants to quickly grade
			// Holds the event type code of the QuickGrade event once it is found in the event
			// lists; it is -1 when the event is not found.
			int iLastEventID = -1;
			int iNumberOfQuickGradesShown = 0;

			string sPrefix	= "";
			string sSuffix	= "";
			string sSect	= "";
			string sTerm	= "";
			string sTitle	= "";
			string sString = "";

			// Scratch text for a student's name or extra roster field before it is placed in a
			// table cell.
			string sRecordsForthisUser = "";
			
			// determine whether to list the record of each user in a separate browser window
			bool bOpenMultipleWindows = true;
			// Child windows are turned off only by the value "yes" in any letter case; a missing
			// key or any other value keeps target="_blank" on student links.
			string sNoChildWindows = (string) userHash["NoChildWindowsInGradebook"];
			if (sNoChildWindows != null && sNoChildWindows.ToLower().Equals("yes")) {
				bOpenMultipleWindows = false;
			}

			// Prefix added to the Back/Next button image paths when the configured image path does
			// not start with "http".
			string sSerfServerDirectoryName	= c.sSerfWebDirectoryURL;

			string sGradeA_plus		= (string) userHash["A+GradeSub"];
			string sGradeA			= (string) userHash["AGradeSub"];
			string sGradeA_minus	= (string) userHash["A-GradeSub"];
			string sGradeB_plus		= (string) userHash["B+GradeSub"];
			string sGradeB			= (string) userHash["BGradeSub"];
			string sGradeB_minus	= (string) userHash["B-GradeSub"];
			string sGradeC_plus		= (string) userHash["C+GradeSub"];
			string sGradeC			= (string) userHash["CGradeSub"];
			string sGradeC_minus	= (string) userHash["C-GradeSub"];
			string sGradeD_plus		= (string) userHash["D+GradeSub"];
			string sGradeD			= (string) userHash["DGradeSub"];
			string sGradeD_minus	= (string) userHash["D-GradeSub"];
			string sGradeF			= (string) userHash["FGradeSub"];
			// When no fill color is configured, "ffeedd" is used once the first table is about to
			// be drawn.
			string sColorToFillColumn2 = (string) userHash["FillColor2"];
			
			// Page size for QuickGrade mode; it drives both which roster entries are shown and
			// whether a Next link appears.
			int iQuickGradesPerScreen = c.iQuickGradesPerScreen;
			// Counts the students given grade dropdowns on this page, so a page stops filling at
			// iQuickGradesPerScreen rows.
			int iNumberOfQuickGradesFillable = 0;
			// Counts every roster entry that passes the value-above-4 filter, across all courses,
			// whether or not it is shown; the pager compares it with page boundaries.
			int iIndexForQuickGradesPager = 0;
			
			// if the format indicator (Gradesub) is null, the letter grades won't show on the menu, and the percentage grades will
			string sGradeSubA_plus = "A+";
			// A missing or empty setting keeps the default label; the word "null" in any letter
			// case removes this grade from the QuickGrade dropdown; any other text replaces the
			// label. For example, "A+GradeSub" = "NULL" leaves sGradeSubA_plus null, so no A+
			// option is written.
			if (sGradeA_plus != null && sGradeA_plus.CompareTo("") != 0) {
				if (sGradeA_plus.ToLower().CompareTo("null") == 0) {
					sGradeSubA_plus = null;
				}
				else {
					sGradeSubA_plus = sGradeA_plus;
				}
			}
			
			string sGradeSubA = "A";
			// Same three-way rule as above: keep the default, drop the option with "null", or
			// substitute the configured label.
			if (sGradeA != null && sGradeA.CompareTo("") != 0) {
				if (sGradeA.ToLower().CompareTo("null") == 0) {
					sGradeSubA = null;
				}
				else {
					sGradeSubA = sGradeA;
				}
			}
			
			string sGradeSubA_minus = "A-";
			if (sGradeA_minus != null && sGradeA_minus.CompareTo("") != 0) {
				if (sGradeA_minus.ToLower().CompareTo("null") == 0) {
					sGradeSubA_minus = null;
				}
				else {
					sGradeSubA_minus = sGradeA_minus;
				}
			}
			
			string sGradeSubB_plus = "B+";
			// Same rule for B+; the value chosen here is both the option value posted and the text
			// shown.
			if (sGradeB_plus != null && sGradeB_plus.CompareTo("") != 0) {
				if (sGradeB_plus.ToLower().CompareTo("null") == 0) {
					sGradeSubB_plus = null;
				}
				else {
					sGradeSubB_plus = sGradeB_plus;
				}
			}
						
			string sGradeSubB = "B";
			if (sGradeB != null && sGradeB.CompareTo("") != 0) {
				if (sGradeB.ToLower().CompareTo("null") == 0) {
					sGradeSubB = null;
				}
				else {
					sGradeSubB = sGradeB;
				}
			}
			
			string sGradeSubB_minus = "B-";
			if (sGradeB_minus != null && sGradeB_minus.CompareTo("") != 0) {
				if (sGradeB_minus.ToLower().CompareTo("null") == 0) {
					sGradeSubB_minus = null;
				}
				else {
					sGradeSubB_minus = sGradeB_minus;
				}
			}
			
			string sGradeSubC_plus = "C+";
			// Same rule for C+; every one of the thirteen labels follows this pattern
			// independently.
			if (sGradeC_plus != null && sGradeC_plus.CompareTo("") != 0) {
				if (sGradeC_plus.ToLower().CompareTo("null") == 0) {
					sGradeSubC_plus = null;
				}
				else {
					sGradeSubC_plus = sGradeC_plus;
				}
			}
			
			string sGradeSubC = "C";
			if (sGradeC != null && sGradeC.CompareTo("") != 0) {
				if (sGradeC.ToLower().CompareTo("null") == 0) {
					sGradeSubC = null;
				}
				else {
					sGradeSubC = sGradeC;
				}
			}
			
			string sGradeSubC_minus = "C-";
			if (sGradeC_minus != null && sGradeC_minus.CompareTo("") != 0) {
				if (sGradeC_minus.ToLower().CompareTo("null") == 0) {
					sGradeSubC_minus = null;
				}
				else {
					sGradeSubC_minus = sGradeC_minus;
				}
			}
			
			string sGradeSubD_plus = "D+";
			if (sGradeD_plus != null && sGradeD_plus.CompareTo("") != 0) {
				if (sGradeD_plus.ToLower().CompareTo("null") == 0) {
					sGradeSubD_plus = null;
				}
				else {
					sGradeSubD_plus = sGradeD_plus;
				}
			}
			
			string sGradeSubD = "D";
			if (sGradeD != null && sGradeD.CompareTo("") != 0) {
				if (sGradeD.ToLower().CompareTo("null") == 0) {
					sGradeSubD = null;
				}
				else {
					sGradeSubD = sGradeD;
				}
			}
			
			string sGradeSubD_minus = "D-";
			if (sGradeD_minus != null && sGradeD_minus.CompareTo("") != 0) {
				if (sGradeD_minus.ToLower().CompareTo("null") == 0) {
					sGradeSubD_minus = null;
				}
				else {
					sGradeSubD_minus = sGradeD_minus;
				}
			}
			
			string sGradeSubF = "F";
			// Same rule for F; the dropdown later writes the surviving labels in A+ through F
			// order.
			if (sGradeF != null && sGradeF.CompareTo("") != 0) {
				if (sGradeF.ToLower().CompareTo("null") == 0) {
					sGradeSubF = null;
				}
				else {
					sGradeSubF = sGradeF;
				}
			}
		
			// Only QuickGrade mode needs an event ID. Convert.ToInt32 turns a missing "Assignment"
			// field (null) into 0 and throws FormatException on non-numeric text.
			if (iGradingMode == 2) {
				if (iEventIDforQuickGradesPager == -1) {
					hrequest = (HttpRequest) userHash["HttpRequest"];
					s = hrequest["Assignment"];
					iEventIDforQuickGrades = Convert.ToInt32(s);
					// The request field is still read and parsed before it is discarded, so a
					// non-numeric value throws even when bIgnoreRequest is set.
					if (bIgnoreRequest) {
						iEventIDforQuickGrades = -1;
					}
				}
				else {
					// Pager links carry the event ID in the command, so the Back/Next pages do not
					// depend on the posted form.
					iEventIDforQuickGrades = iEventIDforQuickGradesPager;
				}
			}		

			// confirm that the user is allowed to change grades for the current course
			if (!isThisUserPermittedAccessToGradesInCourse(iCourseID, userHash, responseBodyArrayList)) {
				// The denial message is written and nothing else follows, not even the closing
				// options block at the end.
				AppendHtmlTotalFeedbackMessage("Access to Grades Denied", "You are not authorized to submit grades in this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// now do the grade reporting or submission.....

			// determine the current class roster
			int iClassRoster = -1;
				
			// Initial roster lookup; if no course row exists the roster stays -1, and the value is
			// replaced anyway by each course row read below.
			sString = "select RosterID from Courses where CourseID = " + iCourseID;
			object osRosterID = SubmitSqlExecuteScalar(sString, userHash);
			if (osRosterID != null) { 
				iClassRoster = (int) osRosterID;
			}

			int iMostRecentlyGradedUserIDasInt = 0;
			int deindex;			

			// When no ID is passed in, the text after the first "~" in the command is taken as the
			// ID; for "ClassGrades~42" this yields "42". It is only parsed to an int later in mode
			// 1.
			if (sMostRecentlyGradedUserID.CompareTo("") == 0 && sCommand.Length > 0) {
				deindex = sCommand.IndexOf("~");
				if (deindex != -1) {
					sMostRecentlyGradedUserID = sCommand.Substring(deindex + 1);
				}
			}
			
			// These four lists are filled in step per course row, so index i refers to the same
			// course in all of them: course ID, syllabus ID, roster ID and display title.
			ArrayList arrayOfCoursesToProcess = new ArrayList();			
			ArrayList arrayOfLongTitleData = new ArrayList();
			ArrayList arrayToPassToGradingForm = new ArrayList();
			ArrayList arrayForClassicNetscape = new ArrayList();
			int coursesProcessed = 0;
			Room room = new Room();
			// A room ID of 0 means the course is not in a room, so only that course is listed;
			// otherwise every course in the room is graded on one page.
			int roomID = room.getRoomIDforCourse(iCourseID, userHash, responseBodyArrayList);
			
			// sString is reused for SQL text and HTML text throughout; each use assigns it fresh
			// before reading it.
			sString = "Select Prefix, Suffix, Sect, Term, Title, CourseID, SyllabusID, RosterID from Courses where ";
			if (roomID == 0) {
				sString += "CourseID = " + iCourseID;
			}
			else  {
				sString += "RoomID = " + roomID;
			}
			
			SqlDataReader reader = SubmitSqlExecuteReader(sString, true, userHash);
			if (reader != null) {
				while(reader.Read()) {
					sPrefix	= (string) reader["Prefix"];
					sSuffix	= (string) reader["Suffix"];
					sSect	= (string) reader["Sect"];
					sTerm	= (string) reader["Term"];
					sTitle	= (string) reader["Title"];
					// iCourseID is overwritten here and again inside the loop below, so the
					// incoming course ID is no longer available after this point.
					iCourseID = (int) reader["CourseID"];
					arrayOfCoursesToProcess.Add(iCourseID);
					iSyllabusIDforThisCourse = (int) reader["SyllabusID"];
					arrayToPassToGradingForm.Add(iSyllabusIDforThisCourse);
					iClassRoster = (int) reader["RosterID"];
					arrayForClassicNetscape.Add(iClassRoster);
					// Display title in the form Prefix-Suffix-Sect-Term: Title, for example
					// "ENG-101-02-X: Composition".
					sString = sPrefix + "-" + sSuffix + "-" + sSect + "-" + sTerm + ": " + sTitle;
					arrayOfLongTitleData.Add(sString);
					coursesProcessed++;				
				}
				reader.Close();
			}
			
			bool bMenuFirstTime = false;
			// Courses are visited in reverse order of the rows returned. bMenuFirstTime makes the
			// page heading and menu appear once, for the first visited course that has a non-empty
			// roster.
			for (i = coursesProcessed - 1; i >= 0; i--) {
				iCourseID = (int) arrayOfCoursesToProcess[i];
				iSyllabusIDforThisCourse = (int) arrayToPassToGradingForm[i];
				iClassRoster = (int) arrayForClassicNetscape[i];

				bool bAddTheseEvents = true;
				// In mode 2 only courses on the session syllabus are graded, because the
				// QuickGrade event ID belongs to that syllabus.
				if (iGradingMode == 2) {
					if (iSyllabusID != iSyllabusIDforThisCourse) {
						bAddTheseEvents = false;
					}
				}

				if (bAddTheseEvents) {
					ArrayList arrayEventIDdesired = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead2 = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead3 = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead4 = new ArrayList();

					// Fills the graded event IDs for this course's syllabus; list 4 holds a point
					// weight at the same index as each event ID and is read in the grading loop. A
					// false result stops the whole page.
					if (!collectAssignmentsIntoArrayLists(iSyllabusIDforThisCourse, arrayEventIDdesired,
												arrayToPassToGradingFormToTakeInstead, arrayToPassToGradingFormToTakeInstead2,
													arrayToPassToGradingFormToTakeInstead3, arrayToPassToGradingFormToTakeInstead4, userHash, responseBodyArrayList)) {
						return;
					}

					// A course without a roster stops the page after the message, so any remaining
					// courses in the room are not shown either.
					if (iClassRoster == 0) {
						sString = (string) arrayOfLongTitleData[i];
						if (sString == null) {
							sString = "";
						}
						AppendHtmlTotalFeedbackMessage("No Roster Assigned", ConvertHtmlHexCodesToChars(sString, false), "&nbsp;", "There is no roster assigned to this course.", "Therefore, you cannot view the grade report.", userHash, responseBodyArrayList);
						return;
					}
				
					ArrayList arrayToPassToGradingFormToTakeInstead5 = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead6 = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead7 = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead8 = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead9 = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead10 = new ArrayList();
					ArrayList arrayToPassToGradingFormToTakeInstead11 = new ArrayList();
						
					Roster roster = new Roster();
					// Fills parallel lists with one entry per roster member. As used below, lists
					// 5 and 6 form the "x, y" name text, list 7 the user ID, list 8 a second text
					// cell, and list 10 a number that must exceed 4 for a row to appear.
					roster.fillUserInfoArrayListsForRoster(iClassRoster, arrayToPassToGradingFormToTakeInstead5, 
											arrayToPassToGradingFormToTakeInstead6, arrayToPassToGradingFormToTakeInstead7,
											arrayToPassToGradingFormToTakeInstead8, arrayToPassToGradingFormToTakeInstead9,
											arrayToPassToGradingFormToTakeInstead10, arrayToPassToGradingFormToTakeInstead11, responseBodyArrayList, userHash);
				
					// An empty roster skips this course entirely, including the one-time heading
					// and menu.
					if (arrayToPassToGradingFormToTakeInstead7.Count != 0) {
						// Per-student record lists, refilled for each student and cleared at the
						// end of that student's row so the next lookup starts from empty lists.
						ArrayList arrayEventIDecho					= new ArrayList();
						ArrayList arrayCorrespondingType			= new ArrayList();
						ArrayList arrayCorrespondingTotalPoints		= new ArrayList();
						ArrayList arrayCorrespondingGrade			= new ArrayList();
						ArrayList arrayCorrespondingInstructorID	= new ArrayList();
						ArrayList arrayCorrespondingContents		= new ArrayList();
						ArrayList arrayCorrespondingDateTime		= new ArrayList();
						ArrayList arrayCorrespondingAnswer			= new ArrayList();
						ArrayList arrayCorrespondingPossiblePoints	= new ArrayList();

						// Set before the heading is written so later courses in the loop skip this
						// block.
						if (!bMenuFirstTime) {
							bMenuFirstTime = true;						
							
							ArrayList arrayOfEventIDs		= new ArrayList();
							ArrayList arrayOfEventTypes		= new ArrayList();
							ArrayList arrayOfHeadings		= new ArrayList();

							// event arraylists needed for page-back QuickGrade mode
							ArrayList karrayEventID0			= new ArrayList();
							ArrayList karrayType0	 			= new ArrayList();
							ArrayList karrayQuizScore0			= new ArrayList();
							ArrayList karrayInstructorUserID0	= new ArrayList();
							ArrayList karrayDateTime0			= new ArrayList();
							ArrayList karrayAnswer0				= new ArrayList();
							ArrayList karrayPointWorth0			= new ArrayList();
							ArrayList karrayContents0			= new ArrayList();
							ArrayList karrayEventCategories 	= new ArrayList();
		
							// Category codes passed to fillEventArrayListsByCategory; the event
							// lists it fills are searched by index in QuickGrade mode.
							int X;
							X = 5;
							karrayEventCategories.Add(X);
							X = 9;
							karrayEventCategories.Add(X);
							X = 22;
							karrayEventCategories.Add(X);
							X = 8;
							karrayEventCategories.Add(X);
							X = 13;
							karrayEventCategories.Add(X);
							X = 14;
							karrayEventCategories.Add(X);
							X = 15;
							karrayEventCategories.Add(X);
							X = 16;
							karrayEventCategories.Add(X);
							X = 17;
							karrayEventCategories.Add(X);
							X = 19;
							karrayEventCategories.Add(X);
							X = 20;
							karrayEventCategories.Add(X);
							X = 23;
							karrayEventCategories.Add(X);
							X = 28;
							karrayEventCategories.Add(X);
							X = 29;
							karrayEventCategories.Add(X);
							X = 31;
							karrayEventCategories.Add(X);
		
							Syllabus syllabus = new Syllabus();
							// Re-reads the session syllabus from userHash; the calendar ID comes
							// from the same place and must also be a boxed int.
							iSyllabusID = (int) userHash["Syllabus"];
							int iCalendar = (int) userHash["Calendar"];
							// Fills arrayOfEventIDs, arrayOfEventTypes, arrayOfHeadings and the
							// karray lists in step, so karrayContents0[p] belongs to
							// arrayOfEventIDs[p] in the heading lookup below.
							bool bEventsFilled = syllabus.fillEventArrayListsByCategory(iSyllabusID, iCalendar, 
								karrayEventCategories, 
								arrayOfEventIDs, 
								arrayOfEventTypes, 
								arrayOfHeadings,
								karrayEventID0,
								karrayType0,
								karrayQuizScore0,
								karrayInstructorUserID0,
								karrayDateTime0,
								karrayAnswer0,
								karrayPointWorth0,
								karrayContents0,
								responseBodyArrayList,
								userHash);
							if (!bEventsFilled) {
								AppendHtmlTotalFeedbackMessage("Grade Assignment Records Problem", "Could not fill event ArrayLists.", 
															"Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
								return;
							}
							// With no graded events the notice replaces both the report and the
							// QuickGrade menu, and the per-student section below is skipped
							// because it also needs at least one event.
							if (arrayEventIDdesired.Count == 0) {
								AppendHtmlHeading("Class Grades", true, false, 2, userHash, responseBodyArrayList);
								
								BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
								sString = "So far, this course contains no assignments that get graded,";
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
								sString = "so there's nothing waiting for you to grade right now.";
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
								ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
							}
							else if (iGradingMode == 1) {
								// The form posts back to QuickGrades when the current command
								// already starts with that word, and to GradeAssignmentForAll
								// otherwise.
								BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?" + (sCommand.StartsWith("QuickGrades") ? "QuickGrades" : "GradeAssignmentForAll"), responseBodyArrayList);
								AppendHtmlHeading("Class Grades", true, false, 2, userHash, responseBodyArrayList);
								
								sString = "Printed below is the grade report for this class. "+ 
												"Students who have submitted Web assignments waiting for you to grade have a <i>Grade Me</i> trigger you can click to bring up a student's grading form.  " +
												"Click any student's name to review the student's work or leave the student a comment about the assignment. ";
								// A non-empty ID is parsed here and matched against each student's
								// user ID below; the link jumps to the "bookmark" anchor written
								// beside that student's row. Non-numeric text throws here.
								if (sMostRecentlyGradedUserID.CompareTo("") != 0) {
									iMostRecentlyGradedUserIDasInt = Convert.ToInt32(sMostRecentlyGradedUserID);
									// The command is HTML-encoded before going into the href so it
									// reproduces the current page address.
									sString += "You can also <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + HttpUtility.HtmlEncode(sCommand) + "#bookmark\">move down to the student</a> you most recently graded.";
								}
								sString += "<br>";
								
								if (sColorToFillColumn2 == null) {
									sColorToFillColumn2 = "ffeedd";
								}
								BeginHtmlSizedTable(true, 1, 0, 7, 0, "610", sColorToFillColumn2, responseBodyArrayList);
								BeginHtmlTableRow(responseBodyArrayList);
								BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, false, responseBodyArrayList);

								sString = "<p>For a quick way to grade a specific assignment for all students in the current course, "+
												"use the following menu to select the assignment, then click the QuickGrade button.<br><center>";
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, false, responseBodyArrayList);
								
								// Second assignment lookup, this time on the session syllabus,
								// used only to build the QuickGrade menu: list 1 holds event IDs,
								// list 2 types, list 3 headings and list 4 contents.
								ArrayList sowieso1 = new ArrayList();
								ArrayList sowieso2 = new ArrayList();
								ArrayList sowieso3 = new ArrayList();
								ArrayList sowieso4 = new ArrayList();
								ArrayList sowieso5 = new ArrayList();
								
								if (!collectAssignmentsIntoArrayLists(iSyllabusID, sowieso1, sowieso2, sowieso3, sowieso4, sowieso5, userHash, responseBodyArrayList)) {
									return;
								}
								
								BeginHtmlDropdownMenu("Assignment", 1, responseBodyArrayList);
								
								for (p = 0; p < sowieso1.Count; p++) {
									m = (int) sowieso1[p];
									n = (int) sowieso2[p];
									s = (string) sowieso3[p];
									if (s == null) {
										s = "";
									}
									// Menu text rule by event type: 23, 31 and 13 through 18 take
									// the title from the contents via GetItemTitle; 19, 20, 28 and
									// 29 pass the heading through GetModuleTitle; any other type
									// uses the heading as it is.
									switch(n) {
										case 23 :
										case 31 :
											s = (string) sowieso4[p];
											s = GetItemTitle(s, userHash, responseBodyArrayList);
											break;
										default :
											if (n >= 13 && n <= 18) {
												s = (string) sowieso4[p];
												s = GetItemTitle(s, userHash, responseBodyArrayList);
											}
											else {
												if (n == 19 || n == 20 || n == 28 || n == 29) {
													s = GetModuleTitle(s, userHash, responseBodyArrayList);
												}
											}
											break;

									}
									// HTML is stripped and hex codes converted so the option text
									// shows as plain characters.
									s = StripHtml(s);
									s = ConvertHtmlHexCodesToChars(s, false);
									// The option value is the event ID, which the next request
									// reads back as the "Assignment" field.
									AppendHtmlDropdownMenu(m.ToString(), s, false, responseBodyArrayList);
								}
								ConcludeHtmlDropdownMenu(responseBodyArrayList);
								
								AppendHtmlSubmitButton("QuickGrade", false, responseBodyArrayList);
														
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
								ConcludeHtmlTableCell(responseBodyArrayList);
								ConcludeHtmlTableRow(responseBodyArrayList);
								ConcludeHtmlTable(responseBodyArrayList, true);
								ConcludeHtmlForm(true, responseBodyArrayList);
								AppendHtmlBreak(responseBodyArrayList);
							}
							else if (iGradingMode == 2) {
								string sHeadingForQuickGrade = "";
								// Finds the selected event's heading and type code, using the same
								// type rule as the menu above. If no ID matches, the heading stays
								// empty and iLastEventID stays -1, and both go into the page and
								// the dropdown names.
								for (p = 0; p < arrayOfEventTypes.Count; p++) {
									m = (int) arrayOfEventIDs[p];
									if (m == iEventIDforQuickGrades) {
										sHeadingForQuickGrade = (string) arrayOfHeadings[p];
										iLastEventID = (int) arrayOfEventTypes[p];
										if (m == iEventIDforQuickGrades) {
											sHeadingForQuickGrade = (string) arrayOfHeadings[p];
											switch(iLastEventID) {
												case 23 :
												case 31 :
													sHeadingForQuickGrade = (string) karrayContents0[p];
													sHeadingForQuickGrade = GetItemTitle(sHeadingForQuickGrade, userHash, responseBodyArrayList);
													break;
												default :
													if (iLastEventID >= 13 && iLastEventID <= 18) {
														sHeadingForQuickGrade = (string) karrayContents0[p];
														sHeadingForQuickGrade = GetItemTitle(sHeadingForQuickGrade, userHash, responseBodyArrayList);
													}
													else {
														if (iLastEventID == 19 || iLastEventID == 20 || iLastEventID == 28 || iLastEventID == 29) {
															sHeadingForQuickGrade = GetModuleTitle(sHeadingForQuickGrade, userHash, responseBodyArrayList);
														}
													}
													break;
											}
										}
									}
								}			
								
								// This form stays open through every course's rows and is closed
								// only after the main loop, so all grade dropdowns on the page
								// post together.
								BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?SubmitQuickGrades", responseBodyArrayList);
								AppendHtmlHeading("Quick Grade an Assignment", true, false, 2, userHash, responseBodyArrayList);
								
								sString = "Printed below is the quick grade report for this class on the assignment named <b>" + sHeadingForQuickGrade + "</b>. " +
												"Fill in the grade blanks to enter the grades you want, then click the Submit button to submit the grades. " +
												"Click any student's name to review or modify individual grades. ";
								sString += "<br>";
								
								if (sColorToFillColumn2 == null) {
									sColorToFillColumn2 = "ffeedd";
								}
								BeginHtmlSizedTable(true, 1, 0, 7, 0, "610", sColorToFillColumn2, responseBodyArrayList);
								BeginHtmlTableRow(responseBodyArrayList);
								BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, false, responseBodyArrayList);
								
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
								AppendHtmlSubmitButton("Submit", false, responseBodyArrayList);
								// The current page index is posted back as the "Screen" field.
								int iOffsetIndex = iStartPageForQuickGrades;
								AppendHtmlField(null, 3, "Screen", iOffsetIndex.ToString(), 0, 0, false, responseBodyArrayList);
								AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
								// The item analysis link carries event ID, event type, course and
								// syllabus separated by dots; note that iCourseID here is the
								// course currently being processed.
								sString = "<a href=\"http://" + c.sMyIPAddress + "/"+
										"Default.aspx?ItemAnalysis2." + iEventIDforQuickGrades + "." + iLastEventID + "." + iCourseID + "." + 
										iSyllabusIDforThisCourse + "\">Item analysis</a> | <a href=\"http://" +
										c.sMyIPAddress+"/Default.aspx?ClassGrades\">Return to the gradebook</a>";
								
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
								
								AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
								ConcludeHtmlTableCell(responseBodyArrayList);
								ConcludeHtmlTableRow(responseBodyArrayList);
								ConcludeHtmlTable(responseBodyArrayList, true);
								AppendHtmlBreak(responseBodyArrayList);
							}
						}

						// Per-student rows are built only when this course has graded events.
						if (arrayEventIDdesired.Count > 0) {
							bool bFirstRecord = true;
							bool bTablebeginningformed = false;

							// initializations
							int studentUID = -1;
							int h = -1;
							int recordEventID = -1;
							int pointsInThisCourse = 0;
							int pointsForGrade = 0;
							int totalPointsAchieved = 0;
							string newGrade = null;
							string sFormatGrade = null;
							bool gradesBeingHeced = false;
							bool bQuickGradeTriggerAppended = false;
							// Counts rendered rows so headings repeat every ten rows: rows 1 to 10
							// take indexes 0 to 9, the 11th row makes it 10, which resets it to 0
							// and reprints headings, unless three or fewer roster entries remain.
							int shorthistindex = -1;
							int numberOfEventsCompleted = 0;

							for (int z = 0; z < arrayToPassToGradingFormToTakeInstead5.Count; z++) {
								u = (int) arrayToPassToGradingFormToTakeInstead10[z];
								// Only roster entries whose list-10 value exceeds 4 are counted
								// for paging or shown; others are skipped silently.
								if (u > 4) {
									numberOfEventsCompleted = 0;
									iIndexForQuickGradesPager++;
									// QuickGrade paging: with 20 per screen, page 0 shows counted
									// entries 1 to 20 and page 1 shows entries 21 to 40, and no
									// more than 20 are filled either way. Mode 1 shows every
									// counted entry.
									if (iGradingMode == 1 || (iGradingMode == 2 && iIndexForQuickGradesPager > iStartPageForQuickGrades*iQuickGradesPerScreen && iNumberOfQuickGradesFillable < iQuickGradesPerScreen)) {
										shorthistindex++;
										if (shorthistindex > 9) {
											shorthistindex = 0;	
											if (arrayToPassToGradingFormToTakeInstead5.Count - z > 3) {
												appendHtmlClassGradesTableHeadings(iGradingMode, userHash, responseBodyArrayList);
											}
										}
									}
									if (iGradingMode == 1 || (iGradingMode == 2 && iIndexForQuickGradesPager > iStartPageForQuickGrades*iQuickGradesPerScreen && iNumberOfQuickGradesFillable < iQuickGradesPerScreen)) {
										// The first shown row of each course writes the course
										// title and opens its table, which is closed after the
										// roster loop.
										if (bFirstRecord) {
											sString = (string) arrayOfLongTitleData[i];
											AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sString, false), true, responseBodyArrayList);
											BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sColorToFillColumn2, responseBodyArrayList);
											appendHtmlClassGradesTableHeadings(iGradingMode, userHash, responseBodyArrayList);
											bFirstRecord = false;
											bTablebeginningformed = true;
										}
										
										bool bFirstTimeAroundForThisUser = false;
										BeginHtmlTableRow(responseBodyArrayList);	
										
										// The name links to the student's grade list, identified
										// by user, course and syllabus joined with dots.
										studentUID = (int) arrayToPassToGradingFormToTakeInstead7[z];
										sRecordsForthisUser = (string) arrayToPassToGradingFormToTakeInstead5[z];
										if (sRecordsForthisUser == null) {
											sRecordsForthisUser = "";
										}
										sRecordsForthisUser = sRecordsForthisUser + ", " + (string) arrayToPassToGradingFormToTakeInstead6[z];
										sString = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ListGradesFor" + studentUID + "." + iCourseID + "." + iSyllabusIDforThisCourse + "\"";
										if (bOpenMultipleWindows) {
											sString += " target=\"_blank\"";
										}
										sString = sString + ">" + ConvertHtmlHexCodesToChars(sRecordsForthisUser, false) + "</a>";
										CreateHtmlTableCell(sString, false, responseBodyArrayList);
										
										// Writes the anchor targeted by the "move down to the
										// student" link.
										if (iMostRecentlyGradedUserIDasInt == studentUID) {
											AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<a name=\"bookmark\"></a>", false, responseBodyArrayList);
										}
	
										sRecordsForthisUser = (string) arrayToPassToGradingFormToTakeInstead8[z];
										if (sRecordsForthisUser == null) {
											sRecordsForthisUser = "";
										}
										// An empty value becomes a non-breaking space so the cell
										// still renders.
										if (sRecordsForthisUser.CompareTo("") == 0) {
											sRecordsForthisUser = "&nbsp;";
										}
										CreateHtmlTableCell(ConvertHtmlHexCodesToChars(sRecordsForthisUser, false), false, responseBodyArrayList);
										
										// Loads this student's records into the per-student lists;
										// a false result writes an error message and stops the
										// page.
										bFirstTimeAroundForThisUser = fillRecordsArrayListsForStudentWithMostRecentRecord(studentUID, iCourseID, iSyllabusIDforThisCourse, arrayEventIDecho, arrayCorrespondingType,
											arrayCorrespondingGrade, 
											arrayCorrespondingTotalPoints, 
											arrayCorrespondingInstructorID,
											arrayCorrespondingContents,
											arrayCorrespondingDateTime,
											arrayCorrespondingAnswer,
											arrayCorrespondingPossiblePoints,
											responseBodyArrayList,
											userHash);
										if (!bFirstTimeAroundForThisUser) {
											AppendHtmlTotalFeedbackMessage("Class Grading Problem", "Could not fill records ArrayLists for the student named", 
																		ConvertHtmlHexCodesToChars(sRecordsForthisUser, false), "&nbsp;", 
																		"Please report this problem to your Serf system staff.", userHash, responseBodyArrayList);
											return;
										}
										int overallIndexThroughRecords = 0;
										pointsInThisCourse = 0;
										totalPointsAchieved = 0;
										gradesBeingHeced = false;
										bQuickGradeTriggerAppended = false;
										sFormatGrade = "";
										
										// For each graded event, scans the student's records in
										// order for the first record with that event ID. When none
										// matches, h becomes -1 and the event counts as not yet
										// graded.
										for (q = 0; q < arrayEventIDdesired.Count; q++) {
											
											recordEventID = (int) arrayEventIDdesired[q];
											
											bool bWasThisEventslotFilled = false;
											g = -1;
											while (!bWasThisEventslotFilled) {
												g++;
												if (g >= arrayEventIDecho.Count) {
													h = -1;
													overallIndexThroughRecords = -1;
													bWasThisEventslotFilled = true;
												}
												else {
													j = (int) arrayEventIDecho[g];
													if (j == recordEventID) {
														h = j;
														overallIndexThroughRecords = g;
														bWasThisEventslotFilled = true;
													}
												}
											}
											
											if (h == recordEventID) {
												// The first matching record's grade is used; a null
												// grade is treated as empty, that is, ungraded.
												newGrade = (string) arrayCorrespondingGrade[overallIndexThroughRecords];
												if (newGrade == null) {
													newGrade = "";
												}
												// In QuickGrade mode the stored grade of the chosen
												// event is kept so the matching dropdown option is
												// preselected.
												if (iGradingMode == 2 && recordEventID == iEventIDforQuickGrades) {
													sFormatGrade = newGrade;
												}
												
												// The weight comes from list 4 at the same index as
												// the event. A graded event adds its weight to the
												// possible points and grade points times weight to
												// the total. For example, weights 10 and 20 with
												// grade points 90 and 80 give 30 possible and 2500
												// achieved.
												p = (int) arrayToPassToGradingFormToTakeInstead4[q];
												if (newGrade.CompareTo("") != 0) {
													numberOfEventsCompleted++;
													pointsInThisCourse += p;
													
													pointsForGrade = computePointsForGrade(newGrade, userHash);
													// computePointsForGrade returns -1 for a grade it
													// cannot handle; the whole page stops after the
													// error message.
													if (pointsForGrade != -1) {
														totalPointsAchieved += pointsForGrade*p;
													}
													else {
														AppendHtmlTotalFeedbackMessage("Grading Error", "Grading routine could not handle the grade:", 
																newGrade, "&nbsp;", 
																"Please report this problem to your Serf system staff.", userHash, responseBodyArrayList);
														return;
													}
												}
												// An empty grade marks the course grade incomplete.
												// The student's answers for the event are read in
												// datalength(DateTime), DateTime order and the last
												// one is kept; a non-empty answer produces a Grade
												// Me link.
												if (newGrade.CompareTo("") == 0) {
													gradesBeingHeced = true;
													
													sString = "Select Answer from Records where UserID = " + studentUID + 
																			" and CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusIDforThisCourse + 
																			" and EventID = " + h +
																			" order by datalength(DateTime), DateTime";
													reader = SubmitSqlExecuteReader(sString, true, userHash);
													if (reader != null) {
														sResult = "";
														while(reader.Read()) {
															sResult	= (string) reader["Answer"];
															if (sResult != null) {
																sResult = sResult.Trim();
															}
															else {
																sResult = "";
															}
														}
														if (sResult != null && sResult.CompareTo("") != 0) {
															bQuickGradeTriggerAppended = true;
														}
														reader.Close();
													}
												}
											}
											else {
												// An event with no record at all also makes the
												// final grade incomplete.
												gradesBeingHeced = true;
											}
										}
										sString = "&nbsp;";
										// Rebuilds the name text, because sRecordsForthisUser was
										// reused for the second cell.
										sRecordsForthisUser = (string) arrayToPassToGradingFormToTakeInstead5[z];
										if (sRecordsForthisUser == null) {
											sRecordsForthisUser = "";
										}
										sRecordsForthisUser = sRecordsForthisUser + ", " + (string) arrayToPassToGradingFormToTakeInstead6[z];

										// The Grade Me link replaces the blank cell text; that
										// cell is written only in mode 1.
										if (bQuickGradeTriggerAppended) {									
											studentUID = (int) arrayToPassToGradingFormToTakeInstead7[z];
											sString = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ListGradesFor" + studentUID + "." + iCourseID + "." + iSyllabusIDforThisCourse + "\"";
											if (bOpenMultipleWindows) {
												sString += " target=\"_blank\"";
											}
											sString += ">Grade Me</a>";
										}

										if (iGradingMode == 2) {
											iNumberOfQuickGradesFillable++;
											// The dropdown name packs user, course, syllabus,
											// QuickGrade event and event type, joined with dots,
											// so each posted value identifies its own grade slot.
											string sGradingFormName = studentUID + "." + iCourseID + "." + iSyllabusIDforThisCourse + "." + iEventIDforQuickGrades+ "." + iLastEventID;
											BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
											BeginHtmlDropdownMenu(sGradingFormName, 1, responseBodyArrayList);
											
											// Option "0" is the unselected placeholder; only
											// non-null labels follow, each preselected when it
											// equals the stored grade.
											AppendHtmlDropdownMenu("0", "Letter Grade", false, responseBodyArrayList);
											
											if (sGradeSubA_plus != null) {
												AppendHtmlDropdownMenu(sGradeSubA_plus, sGradeSubA_plus, doesStringMatch(sFormatGrade, sGradeSubA_plus), responseBodyArrayList);
											}
											if (sGradeSubA != null) {
												AppendHtmlDropdownMenu(sGradeSubA, sGradeSubA, doesStringMatch(sFormatGrade, sGradeSubA), responseBodyArrayList);
											}
											if (sGradeSubA_minus != null) {
												AppendHtmlDropdownMenu(sGradeSubA_minus, sGradeSubA_minus, doesStringMatch(sFormatGrade, sGradeSubA_minus), responseBodyArrayList);
											}
											if (sGradeSubB_plus != null) {
												AppendHtmlDropdownMenu(sGradeSubB_plus, sGradeSubB_plus, doesStringMatch(sFormatGrade, sGradeSubB_plus), responseBodyArrayList);
											}
											if (sGradeSubB != null) {
												AppendHtmlDropdownMenu(sGradeSubB, sGradeSubB, doesStringMatch(sFormatGrade, sGradeSubB), responseBodyArrayList);
											}
											if (sGradeSubB_minus != null) {
												AppendHtmlDropdownMenu(sGradeSubB_minus, sGradeSubB_minus, doesStringMatch(sFormatGrade, sGradeSubB_minus), responseBodyArrayList);
											}
											if (sGradeSubC_plus != null) {
												AppendHtmlDropdownMenu(sGradeSubC_plus, sGradeSubC_plus, doesStringMatch(sFormatGrade, sGradeSubC_plus), responseBodyArrayList);
											}
											if (sGradeSubC != null) {
												AppendHtmlDropdownMenu(sGradeSubC, sGradeSubC, doesStringMatch(sFormatGrade, sGradeSubC), responseBodyArrayList);
											}
											if (sGradeSubC_minus != null) {
												AppendHtmlDropdownMenu(sGradeSubC_minus, sGradeSubC_minus, doesStringMatch(sFormatGrade, sGradeSubC_minus), responseBodyArrayList);
											}
											if (sGradeSubD_plus != null) {
												AppendHtmlDropdownMenu(sGradeSubD_plus, sGradeSubD_plus, doesStringMatch(sFormatGrade, sGradeSubD_plus), responseBodyArrayList);
											}
											if (sGradeSubD != null) {
												AppendHtmlDropdownMenu(sGradeSubD, sGradeSubD, doesStringMatch(sFormatGrade, sGradeSubD), responseBodyArrayList);
											}
											if (sGradeSubD_minus != null) {
												AppendHtmlDropdownMenu(sGradeSubD_minus, sGradeSubD_minus, doesStringMatch(sFormatGrade, sGradeSubD_minus), responseBodyArrayList);
											}
											if (sGradeSubF != null) {
												AppendHtmlDropdownMenu(sGradeSubF, sGradeSubF, doesStringMatch(sFormatGrade, sGradeSubF), responseBodyArrayList);
											}
											// "U" is offered in both dropdowns as the ungrade
											// choice.
											AppendHtmlDropdownMenu("U", "Ungrade", false, responseBodyArrayList);
											ConcludeHtmlDropdownMenu(responseBodyArrayList);
											
											AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
											// Each percent dropdown gets a unique name from the
											// running count. Values run from 100 down to 0 with
											// "-1" as placeholder, and a stored grade such as "85"
											// preselects that value.
											BeginHtmlDropdownMenu("Percent" + iNumberOfQuickGradesFillable, 1, responseBodyArrayList);
											AppendHtmlDropdownMenu("-1", "Percent", false, responseBodyArrayList);
											int arg1 = -1;
											for (int qz=100; qz >= 0; qz--) {
												arg1 = qz;
												AppendHtmlDropdownMenu(arg1.ToString(), arg1.ToString(), doesStringMatch(sFormatGrade, arg1.ToString()), responseBodyArrayList);
											}

											AppendHtmlDropdownMenu("U", "Ungrade", false, responseBodyArrayList);
											ConcludeHtmlDropdownMenu(responseBodyArrayList);
											ConcludeHtmlTableCell(responseBodyArrayList);
											iNumberOfQuickGradesShown++;
										}
										else if (iGradingMode == 1) {
											CreateHtmlTableCell(sString, false, responseBodyArrayList);	
										}
										// Mode 1 summary cells: completed count out of all graded
										// events, then the letter grade when any weighted points
										// were earned.
										if (iGradingMode == 1) {
											// The total is the number of events in list 4, so an
											// event with no record still counts, for example "3 of
											// 5".
											sString = "" + numberOfEventsCompleted + " of " + arrayToPassToGradingFormToTakeInstead4.Count;
											CreateHtmlTableCell(sString, true, responseBodyArrayList);
											
											sString = "&nbsp;";
											if (pointsInThisCourse > 0) {
												sString = computeLetterGrade(pointsInThisCourse, totalPointsAchieved, userHash);
											}
											CreateHtmlTableCell(sString, true, responseBodyArrayList);


											sString = "&nbsp";

											// The percentage is achieved points divided by
											// possible points; in the example above 2500 / 30
											// gives 83.33…, which is rounded and shown with a "%"
											// sign. A zero total leaves the cell blank.
											if (pointsInThisCourse > 0 && totalPointsAchieved > 0) {
												string margin = "" + totalPointsAchieved;
												float margin2 = Convert.ToInt32(margin);
											
												string density = "" + pointsInThisCourse;
												float density2 = Convert.ToInt32(density);
											
												float forceDensity = (float)(margin2/density2);
																
												sString = RoundFloatToNearestDecimal(forceDensity) + "%";

											}
											CreateHtmlTableCell(sString, true, responseBodyArrayList);
											
											// Any ungraded or missing event makes the final column
											// "I"; otherwise it shows the computed letter grade.
											if (gradesBeingHeced) {
												sFormatGrade = "I";
											}
											else {
												sFormatGrade = computeLetterGrade(pointsInThisCourse, totalPointsAchieved, userHash);
											}
											CreateHtmlTableCell(sFormatGrade, true, responseBodyArrayList);
										}

										// Cleared so the next student's lookup scans only that
										// student's records.
										arrayEventIDecho.Clear();
										arrayCorrespondingType.Clear();
										arrayCorrespondingTotalPoints.Clear(); 
										arrayCorrespondingGrade.Clear();
										arrayCorrespondingInstructorID.Clear();
										arrayCorrespondingContents.Clear();
										arrayCorrespondingDateTime.Clear();
										arrayCorrespondingAnswer.Clear();
										arrayCorrespondingPossiblePoints.Clear();
									}
								}
							}
							// Closes this course's table only if a row was actually written, so a
							// course whose entries all fall outside the page leaves no table
							// behind.
							if (bTablebeginningformed) {
								ConcludeHtmlTable(responseBodyArrayList, true);
								AppendHtmlBreak(responseBodyArrayList);
								bTablebeginningformed = false;
							}
						}
					}
				}
			}

			// Closes the QuickGrade form opened in the heading block. Back appears on pages after
			// the first; Next appears when more entries were counted than fit through this page.
			// With 20 per screen and 45 entries, pages 0 and 1 show Next and page 2 does not.
			if (iGradingMode == 2) {
				ConcludeHtmlForm(true, responseBodyArrayList);
				
				if (iStartPageForQuickGrades > 0 || iIndexForQuickGradesPager > (iStartPageForQuickGrades+1)*iQuickGradesPerScreen) {
					BeginHtmlSizedTable(true, 0, 0, 7, 0, "200", "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					if (iStartPageForQuickGrades > 0) {
						BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						// The button image path comes from userHash; a path that does not start
						// with "http" is prefixed with the server directory.
						string ar1 = (string) userHash["BackButton"];
						// Back links to the previous page index with the same event ID, so the
						// next request skips the form field.
						sString = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?QuickGrades." + (iStartPageForQuickGrades-1) + "." + iEventIDforQuickGrades + "\">"+
										"<img src=\"";
						if (ar1 != null && ar1.StartsWith("http") == false) {
							sString += sSerfServerDirectoryName;
						}
						sString = sString + ar1 + "\" border=0";
						sString = AppendAltTextTag(sString, "BackButtonAltText", userHash);
						sString += "></a>";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, false, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					}
					if (iIndexForQuickGradesPager > (iStartPageForQuickGrades+1)*iQuickGradesPerScreen) {
						BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
						string ar2 = (string) userHash["NextButton"];
						// Next links to the following page index with the same event ID.
						sString = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?QuickGrades." + (iStartPageForQuickGrades+1) + "." + iEventIDforQuickGrades + "\">"+  "<img src=\"";
						if (ar2 != null && ar2.StartsWith("http") == false) {
							sString += sSerfServerDirectoryName;
						}
						sString = sString + ar2 + "\" border=0";
						sString = AppendAltTextTag(sString, "NextButtonAltText", userHash);
						sString += "></a>";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, false, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					}
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
				}
				else {
					AppendHtmlBreak(responseBodyArrayList);
				}				
			}
			
			// Tracking menu: events of the session syllabus marked Tracking = 1, in position
			// order, leaving out types 5, 9 and 22. It is shown only when at least one event
			// remains.
			if (iGradingMode == 1) {
				ArrayList arrayOfTrackingEvents		= new ArrayList();
				ArrayList arrayOfTrackingEventNames		= new ArrayList();
				int trackingEventID = 0;
				int trackingEventType = 0;
				string trackingItemHeading = null;
				
				sString = "select EventID, Heading, Type from Events where SyllabusID = " + iSyllabusID + 
							" and Tracking = 1 " + " order by Position";
				reader = SubmitSqlExecuteReader(sString, true, userHash);					
				if (reader != null) {
					while(reader.Read()) {
						trackingEventID = (int) reader["EventID"];
						sString = trackingItemHeading = (string) reader["Heading"];
						if (sString != null) {
							sString = sString.Trim();
						}
						else {
							sString = "";
						}
						// The Type column is unboxed as short, so it must come back as a smallint
						// value or the cast throws.
						trackingEventType = (short) reader["Type"];
						
						switch (trackingEventType) {
							case 5:
							case 9:
							case 22:
								break;
							default :
								arrayOfTrackingEvents.Add(trackingEventID);	
								arrayOfTrackingEventNames.Add(sString);	
								break;
						}
					}
					reader.Close();
				}
					
				if (arrayOfTrackingEvents.Count > 0) {
					BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?InspectTracking", responseBodyArrayList);

					BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColorToFillColumn2, responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);

					sString = "To review the tracking report for the current course, use the menu";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
					sString = "to select the assignment, then click the Tracking button.<br><center>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
								
					BeginHtmlDropdownMenu("EventID", 1, responseBodyArrayList);
								
					for (i = 0; i < arrayOfTrackingEvents.Count; i++) {
						trackingEventID = (int) arrayOfTrackingEvents[i];
						sString = (string) arrayOfTrackingEventNames[i];
						// Tracking names are stripped of HTML before becoming option text.
						sString = StripHtml(sString);
						AppendHtmlDropdownMenu(trackingEventID.ToString(), sString, false, responseBodyArrayList);
					}

					ConcludeHtmlDropdownMenu(responseBodyArrayList);
					AppendHtmlSubmitButton("Tracking", false, responseBodyArrayList);
														
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);

					ConcludeHtmlForm(true, responseBodyArrayList);
				}
			}

			// Survey menu: events of type 28 in the session syllabus, in position order, with
			// names passed through GetModuleTitle.
			if (iGradingMode == 1) {
				ArrayList arrayOfSurveyEvents		= new ArrayList();
				ArrayList arrayOfSurveyEventNames		= new ArrayList();
				int surveyEventID = 0;
				string surveyItemHeading = null;
				
				sString = "select EventID, Heading from Events where SyllabusID = " + iSyllabusID + 
							" and Type = 28 " + " order by Position";
				reader = SubmitSqlExecuteReader(sString, true, userHash);					
				if (reader != null) {
					while(reader.Read()) {
						surveyEventID = (int) reader["EventID"];
						sString = surveyItemHeading = (string) reader["Heading"];
						if (sString != null) {
							sString = sString.Trim();
						}
						else {
							sString = "";
						}
						arrayOfSurveyEvents.Add(surveyEventID);	
						arrayOfSurveyEventNames.Add(sString);	
					}
					reader.Close();
				}
					
				if (arrayOfSurveyEvents.Count > 0) {

					BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?InspectSurvey", responseBodyArrayList);

					BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColorToFillColumn2, responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);

					sString = "To review the survey results, use the menu to select the survey";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
					sString = "you want to review, then click the Survey button.<br><center>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
								
					BeginHtmlDropdownMenu("EventID", 1, responseBodyArrayList);
								
					for (i = 0; i < arrayOfSurveyEvents.Count; i++) {
						string z = (string) arrayOfSurveyEventNames[i];
						// Unlike the tracking menu, survey names are not stripped of HTML here.
						sString = GetModuleTitle(z, userHash, responseBodyArrayList);
						surveyEventID = (int) arrayOfSurveyEvents[i];
						AppendHtmlDropdownMenu(surveyEventID.ToString(), sString, false, responseBodyArrayList);
					}

					ConcludeHtmlDropdownMenu(responseBodyArrayList);
					AppendHtmlSubmitButton("Survey", false, responseBodyArrayList);

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);

					ConcludeHtmlForm(true, responseBodyArrayList);
				}
			}
				
			// Diagnostic menu, built the same way as the survey menu but for events of type 29.
			if (iGradingMode == 1) {

				ArrayList arrayOfDiagnosticEvents		= new ArrayList();
				ArrayList arrayOfDiagnosticEventNames		= new ArrayList();
				int diagnosticEventID = 0;
				string diagnosticItemHeading = null; 
				
				sString = "select EventID, Heading from Events where SyllabusID = " + iSyllabusID + 
							" and Type = 29 " + " order by Position";
				reader = SubmitSqlExecuteReader(sString, true, userHash);					
				if (reader != null) {
					while(reader.Read()) {
						diagnosticEventID = (int) reader["EventID"];
						sString = diagnosticItemHeading = (string) reader["Heading"];
						if (sString != null) {
							sString = sString.Trim();
						}
						else {
							sString = "";
						}
						arrayOfDiagnosticEvents.Add(diagnosticEventID);	
						arrayOfDiagnosticEventNames.Add(sString);	
					}
					reader.Close();
				}
					
				if (arrayOfDiagnosticEvents.Count > 0) {

					BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?InspectDiagnostic", responseBodyArrayList);

					BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColorToFillColumn2, responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);

					sString = "To review the diagnostic assessments, use the menu to select the assessment";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
					sString = "you want to review, then click the Diagnostic button.<br><center>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
								
					BeginHtmlDropdownMenu("EventID", 1, responseBodyArrayList);
								
					for (i = 0; i < arrayOfDiagnosticEvents.Count; i++) {
						string z = (string) arrayOfDiagnosticEventNames[i];
						sString = GetModuleTitle(z, userHash, responseBodyArrayList);
						diagnosticEventID = (int) arrayOfDiagnosticEvents[i];
						AppendHtmlDropdownMenu(diagnosticEventID.ToString(), sString, false, responseBodyArrayList);
					}

					ConcludeHtmlDropdownMenu(responseBodyArrayList);
					AppendHtmlSubmitButton("Diagnostic", false, responseBodyArrayList);

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);

					ConcludeHtmlForm(true, responseBodyArrayList);
				}
			}

			// Reached only when no earlier step returned, so the options block is missing from
			// pages cut short by an error.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
	}
}
