using System;
using System.IO;
using System.Data.SqlClient;
using System.Web;
using System.Collections;

namespace Serf
{
    // -----------------------------------------------------------------
	public partial class Records : Utility
	{
		// -----------------------------------------------------------------
		public void getSubmittedFile( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			int iUserID = (int)userHash[ "ID" ];
			string sURL = (string)userHash[ "Command" ];

			// Fields after the command name: course, syllabus, user, event code, file type.
			int iStartCourse = sURL.IndexOf( "." );
			string sCourse = "" + sURL.Substring( 16, ( iStartCourse - 16 ) );
			int iEndCourse = sURL.IndexOf( ".", iStartCourse + 1 );
			string sSyllabusLessS = "" + sURL.Substring( ( iStartCourse + 1 ), ( iEndCourse - ( iStartCourse + 1 ) ) );
			int iEndSyllabus = sURL.IndexOf( ".", iEndCourse + 1 );
			string sStudentLessU = "" + sURL.Substring( ( iEndCourse + 1 ), ( iEndSyllabus - ( iEndCourse + 1 ) ) );
			int iEndStudent = sURL.IndexOf( ".", iEndSyllabus + 1 );
			string sEventCodeMD5 = "" + sURL.Substring( ( iEndSyllabus + 1 ), ( iEndStudent - ( iEndSyllabus + 1 ) ) );
			string sFile = "." + sURL.Substring( iEndStudent + 1 );			
			int iCourse = Convert.ToInt32( sCourse );
			// proceed only if the requestor is an Instructor
			// or is requesting their own file
			// Check if submission being considered is the student's own.
			Boolean bSubmissionIsOurs = false;
			int iPermissionOfSyllabusEvent = GetGallerySettingOfSyllabusEvent( sEventCodeMD5, userHash, responseBodyArrayList );
			if ( iPermissionOfSyllabusEvent > 0 )
			{
				int iSyllabusID = GetSyllabusIDofSyllabusEvent( sEventCodeMD5, userHash, responseBodyArrayList );
				int iSyllabus = (int)userHash[ "Syllabus" ];
				if ( iSyllabus == iSyllabusID )
				{
					bSubmissionIsOurs = true;
				}
			}
			if ( sStudentLessU.CompareTo( iUserID.ToString() ) != 0	&& !bSubmissionIsOurs
				&& ( !isThisUserPermittedAccessToGradesInCourse( iCourse, userHash, responseBodyArrayList )
					|| ( (int)userHash[ "Type" ] > 4 && !IsUserTeamTeacherInCourse( iCourse, iUserID, userHash, responseBodyArrayList ) ) ) )
			{
				AppendHtmlTotalFeedbackMessage("Access to File Denied", "You are not authorized to review assignments "
					+ "in this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList );
				return;
			}
			;
            string sDirectory = c.sSerfSubmitDirectory;
			String sLocalFilePath = "" + sDirectory + "Course" + sCourse
				+ "Syllabus" + sSyllabusLessS + "\\User" + sStudentLessU + "\\Event" + sEventCodeMD5;
			WebServerRequest myServer = new WebServerRequest();
			myServer.serveLocalFile( sLocalFilePath, sFile, userHash, responseBodyArrayList );
		}
		// ********************************************************
		public Boolean isThisUserPermittedAccessToGradesInCourse( int iCourseID,
			Hashtable userHash, ArrayList responseBodyArrayList )
		{
			int iUserType = (int)userHash[ "Type" ];
			int iUserID = (int)userHash[ "ID" ];
			int iRosterIter = -1;
			int iRosterID = -1;
			// Find roster slot of course and rosterID.
			int iCourse = iCourseID;
			// TA in course? If so, then permit.
			if ( IsUserTeamTeacherInCourse( iCourse, iUserID, userHash, responseBodyArrayList ) )
			{
				return true;
			}
			;
			// Set roster iterator
			string sQueryConditions = "select InstructorID, RosterID from Courses where CourseID = " + iCourseID;
			SqlDataReader drCourse = SubmitSqlExecuteReader( sQueryConditions, true, userHash );
			if ( drCourse != null )
			{
				if ( drCourse.Read() )
				{
					iRosterIter = (int)drCourse[ "InstructorID" ];
					iRosterID = (int)drCourse[ "RosterID" ];
				}
				drCourse.Close();
			}
			;
			// Is iUserID the Instructor?			
			if ( iRosterIter != iUserID )
			{
				Boolean bIsStudentHere = false;
				sQueryConditions = "select * from Rosters where RosterID = " + iRosterID + " and UserID = " + iUserID;
				object objLine = SubmitSqlExecuteScalar( sQueryConditions, userHash );
				if ( objLine != null )
				{
					bIsStudentHere = true;		
				}			
				;
				// If the student is NOT enrolled in the class THEN return false EXCEPT if student is educational designer or administrator.
				if ( !bIsStudentHere && iUserType > 2 )
				{
					return false;
				}
				;
			}
			;
	
			return true;
				
		}
		// ********************************************************
		public void submitGrade( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			string sText = httpRequest["Text"];
			string sFormat = httpRequest[ "Format" ];
			string sLetterGrade = httpRequest[ "LetterGrade" ];
			string sPercent = httpRequest[ "Percent" ];
			string sRetry = httpRequest[ "Retry" ];
			string sCodes = httpRequest[ "EventCode" ];
			// User.Course.Syllabus.Event.Retry>RequestedPage
			int iOffset = sCodes.IndexOf( '.' );
			string sLessU = sCodes.Substring( 0, iOffset );
			int iStart = iOffset + 1;
			iOffset = sCodes.IndexOf( '.', iStart );
			string sLessC = sCodes.Substring( iStart, ( iOffset - iStart ) );
			iStart = iOffset + 1;
			iOffset = sCodes.IndexOf( '.', iStart );
			string sLessS = sCodes.Substring( iStart, ( iOffset - iStart ) );
			iStart = iOffset + 1;
			iOffset = sCodes.IndexOf( '.', iStart );
			string sLessEvents = sCodes.Substring( iStart, ( iOffset - iStart ) );
			iStart = iOffset + 1;
			iOffset = sCodes.IndexOf( '>', iStart );
			string sLessRetry = sCodes.Substring( iStart, ( iOffset - iStart ) );
			iStart = iOffset + 1;
			// sRequestedPage is the requestor's then-showing page when they chose to change grading.
			// Used to determine if original request was for a give-grade submit page from classGrades() or listIndividualGrades().
			string sRequestedPage = sCodes.Substring( iStart );
			int iRetry = Convert.ToInt32( sLessRetry );
			string sQuery = null;
			int iOutcome = 0;
			// Bug 254: instructor didn't choose anything to grade, yet record was made anyways.
			if ( sLetterGrade.CompareTo( "0" ) == 0 && sPercent.CompareTo( "-1" ) == 0 )
			{
				if ( sText.Length > 0 )
				{
					sLetterGrade = "";
				}
				else 
				{
					// No comment, and no grade; display "grade not recorded" message for the old event.
					AppendHtmlHeading( "Grade Not Recorded", true, false, 2, userHash, responseBodyArrayList );
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
					AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grade was not recorded because no grade was chosen.", true, responseBodyArrayList );
					ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
					// Undo damage: display page originally requested by the instructor.
					if ( sRequestedPage.CompareTo( "1" ) == 0 )
					{
						displayGradeSpecificAssignmentForm( sLessEvents, userHash, responseBodyArrayList );
					}
					else if ( sRequestedPage.CompareTo( "2" ) == 0 )
					{
						string sQueryConditions = "UserID=" + sLessU + "." + sLessC + "." + sLessS;
						listIndividualGrades( sQueryConditions, userHash, responseBodyArrayList );
					}
					else if ( sRequestedPage.CompareTo( "3" ) == 0 )
					{
						classGrades( sLessU, 1, 0, -1, true, userHash, responseBodyArrayList );
					}
					;
					return;
				}
			}
			// Check for lack of letter grade OR percent grade properly chosen.
			if ( sLetterGrade.CompareTo( "0" ) != 0 && sPercent.CompareTo( "-1" ) != 0 )
			{
				AppendHtmlHeading( "Grade Not Recorded", true, false, 2, userHash, responseBodyArrayList );
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grade was not recorded because both a letter grade and a percent were chosen.", true, responseBodyArrayList );
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grade can be either a letter grade or a percent, but not both.", true, responseBodyArrayList );
				ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
				// Undo damage: display page originally requested by the instructor.
				if ( sRequestedPage.CompareTo( "1" ) == 0 )
				{
					string sQueryConditions = sLessEvents;
					displayGradeSpecificAssignmentForm( sQueryConditions, userHash, responseBodyArrayList );
				}
				else if ( sRequestedPage.CompareTo( "2" ) == 0 )
				{
					string sQueryConditions = "UserID=" + sLessU + "." + sLessC + "." + sLessS;
					listIndividualGrades( sQueryConditions, userHash, responseBodyArrayList );
				}
				else if ( sRequestedPage.CompareTo( "3" ) == 0 )
				{
					classGrades( sLessU, 1, 0, -1, true, userHash, responseBodyArrayList );
				}
				;
				return;
			}
			;
			// STEP 1 ***********
			// Check if valid move: (instructor trying) or (student and self).
			int iUserType = (int)userHash[ "Type" ];
			int iUserID = (int)userHash[ "ID" ];
			int iCourse = Convert.ToInt32( sLessC );
			// Begin acquiring roster data.
			Roster myRoster = new Roster();
			int iRosterID = myRoster.getRosterIDforCourse( iCourse, userHash, responseBodyArrayList );
			// Here, you own the course.
			sQuery = null;
			if (iUserType < 4)
			{
				sQuery = "select * from Courses where RosterID = " + iRosterID + " and InstructorID = " + iUserID;
			}
			else if (iUserType == 4)
			{
				sQuery = "select * from Rosters where RosterID = " + iRosterID + " and UserID = " + iUserID;
			}
			;
			Boolean bHasProblem = true;
			object objLine = SubmitSqlExecuteScalar( sQuery, userHash );
			if ( objLine != null )
			{
				bHasProblem = false;
			}
			;
			// Check that students have no permission.
			if ( iUserType < 3 )
			{
				bHasProblem = false;
			}
			else if ( IsUserTeamTeacherInCourse( iCourse, iUserID, userHash, responseBodyArrayList ) )
			{
				bHasProblem = false;
			}
			;
			if ( bHasProblem )
			{
				AppendHtmlTotalFeedbackMessage("Grade Not Recorded", "The grade was not recorded "
					+ "because you do not have access to this course's roster.", "If you think you should have access "
					+ "to this course's roster, consult with your Serf administrator.", "", "", userHash, responseBodyArrayList );
				return;
			}
			;
			int iEventType = 0;
			sQuery = "select Type from Events where SyllabusID = " + Convert.ToInt32( sLessS ) + " and EventID = " + Convert.ToInt32( sLessEvents );
			objLine = SubmitSqlExecuteScalar( sQuery, userHash );
			if ( objLine != null )
			{
				iEventType = (int)(Int16)objLine;
			}
			;
			Students myStudents = new Students();
			int iStudent = Convert.ToInt32( sLessU );
			int iSyllabus = Convert.ToInt32( sLessS );
			int iEvent = Convert.ToInt32( sLessEvents );
			// Problem 02-147: (BUG 557) only retrieve fresh data if it exists.  Don't even update w/empty.
			string sEventAnswer = myStudents.getPreviousAnswerIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
			string sFormattingAns = myStudents.getPreviousFormattingAnsIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
			if ( sFormattingAns.Trim().Length == 0 )
			{
				sFormattingAns = "1";
			}
			long uiSubmissionTime = myStudents.getPreviousSubmissionTimeIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
			if ( uiSubmissionTime == -1 )
			{
				JavaDate javaDate = new JavaDate();
				uiSubmissionTime = javaDate.getTime();
			}
			;
			// Problem 02-148: (BUG 559) delete previous retried times as well as previous current comments.
			sQuery = "delete from Records where UserID = " + sLessU + " and CourseID = " + iCourse
				+ " and SyllabusID = " + sLessS
				+ " and EventID = " + sLessEvents + " and Retry <> 1";
			iOutcome = SubmitSQLExecuteNonQuery( sQuery, userHash );
			// Delete user record if on roster before inserting new record.
			sQuery = "delete from Records where UserID = " + sLessU + " and CourseID = " + iCourse
				+ " and SyllabusID = " + sLessS
				+ " and EventID = " + sLessEvents + " and DateTime = '" + uiSubmissionTime + "'";
			iOutcome = SubmitSQLExecuteNonQuery( sQuery, userHash );
			// Determine Attempt Number
			int iNextRetryCount = 0;
			sQuery = "select Grade from Records where UserID = " + sLessU
				+ " and CourseID = " + sLessC + " and SyllabusID = " + sLessS
				+ " and EventID = " + sLessEvents
				+ " order by datalength(DateTime), DateTime";
			SqlDataReader drRosterIntersection = SubmitSqlExecuteReader( sQuery, true, userHash );
			if ( drRosterIntersection != null )
			{
				while( drRosterIntersection.Read() )
				{
					iNextRetryCount++;
				}
	 			drRosterIntersection.Close();
			}
			;
			string sGrade = null;
			if ( sLetterGrade.CompareTo( "0" ) != 0 )
			{
				sGrade = sLetterGrade;
			}
			else
			{
				sGrade = sPercent;
			}
			;
			if ( sGrade.CompareTo( "U" ) == 0 )
			{
				sGrade = "";
			}
			;
			string sConvertedCommentString = sText;
			if ( sConvertedCommentString.StartsWith( "~~file~~" ) )
			{
				sConvertedCommentString = GetSerfTextFileIntoString( sText.Substring( 8 ) );
			}
			;
			string sHtmlChecked = VerifyHtmlInString( sConvertedCommentString, userHash, responseBodyArrayList );
			if ( sHtmlChecked != null )
			{
				AppendHtmlTotalFeedbackMessage("Grade Not Recorded", "The grade was not recorded "
					+ "because the comment contains a syntax error.", "The error message reads as follows:", 
					sHtmlChecked, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList );
				return;
			}
			iNextRetryCount = iNextRetryCount + 1;
			// Handle of long and short comment strings.
			// First, handle the case of NEW comment string.
			sConvertedCommentString = ConvertCriticalCharsToHtmlHexCodes( sConvertedCommentString );
			int iSyllabusID = Convert.ToInt32( sLessS );
			int iEvent2 = Convert.ToInt32( sLessEvents );
			int iStudent2 = Convert.ToInt32( sLessU );
			DeleteLongStringFromLongStringsTable( c.COMMENTSTRINGS, iSyllabusID, iEvent2, iStudent2, iNextRetryCount,
				-1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList );
			if ( sConvertedCommentString.Length > 252 )
			{
				if ( PutStringIntoLongStringsTable( sConvertedCommentString, c.COMMENTSTRINGS, iSyllabusID, iEvent2, iStudent2, iNextRetryCount,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList ) == false )
				{
					AppendHtmlTotalFeedbackMessage("Record an Answer", "A problem occurred recording the answer.", 
						"The former long string could not be written to the long string table.", 
						"Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList );
					return;
				}
				;
				sConvertedCommentString = "~~file~~CommentSyl" + sLessS + "Event" + sLessEvents + "User" + sLessU
					+ "Attempt" + iNextRetryCount + ".txt";
			}
			;
			if ( sRetry == null || !sRetry.Equals( "1" ) )
			{
				sRetry = "0";
			}
			;
			Boolean bYesDidUpdate = false;
			// Insert iCourse due to 928 BUG more than two digits made syllabus and event swapped.
			// Students now that are added to a roster,
			// before a teacher's grades have been recorded do not have a record field at this time.
			if ( sGrade.CompareTo( "" ) == 0 )
			{
				if (   iEventType == 23			// Do not reset the record of a student automatic scored module.				
					|| iEventType == 31			// Do not reset a survey with a fixed record. Value boosted to an A; not student controlled.
					|| ( iEventType >= 13 && iEventType <= 19 ) ) 	// Surveys and works 13-19 have either "S" or "U". If "U", no credit is desired.  Preserve record and leave blank.
				{
					bYesDidUpdate = true;
				}
				else
				{
					sQuery = "insert into Records values (" + iCourse + ", " + sLessU + ", " + sLessS
						+ ", " + sLessEvents + ", '" + uiSubmissionTime.ToString() + "', '" + EscapeSqlQuotes( sGrade )
						+ "', null, " + sFormattingAns + ", '" + EscapeSqlQuotes( sFormat ) + "', " + sRetry
						+ ", '" + EscapeSqlQuotes( sEventAnswer ) + "', '" + ConvertCriticalCharsToHtmlHexCodes( sConvertedCommentString ) + "')";
					iOutcome = SubmitSQLExecuteNonQuery( sQuery, userHash );
					if ( iOutcome != 0 )
					{
						bYesDidUpdate = true;
					}				
					;
				};
				;
			}
			else
			{
				sQuery = "insert into Records values (" + iCourse + ", " + sLessU
					+ ", " + sLessS + ", " + sLessEvents
					+ ", '" + uiSubmissionTime.ToString() + "', '" + EscapeSqlQuotes( sGrade ) + "', null, " + sFormattingAns + ", '" + EscapeSqlQuotes( sFormat ) + "', " + sRetry
					+ ", '" + EscapeSqlQuotes( sEventAnswer ) + "', '" + ConvertCriticalCharsToHtmlHexCodes( sConvertedCommentString ) + "')";
				iOutcome = SubmitSQLExecuteNonQuery( sQuery, userHash );
				if ( iOutcome != 0 )
				{
					bYesDidUpdate = true;
				}				
				;
			};
			;
			if ( sGrade.CompareTo( "" ) == 0 && iEventType == 19 )
			{
				int iStudent3 = Convert.ToInt32( sLessU );
				sQuery = "delete from Records where UserID = " + sLessU + " and CourseID = " + sLessC + " and SyllabusID = " + sLessS
					+ " and EventID = " + sLessEvents;
				iOutcome = SubmitSQLExecuteNonQuery( sQuery, userHash );
				sQuery = "delete from ModuleResults where UserID = " + sLessU + " and CourseID = " + sLessC + " and SyllabusID = " + sLessS
					+ " and EventID = " + sLessEvents;
				iOutcome = SubmitSQLExecuteNonQuery( sQuery, userHash );
				sQuery = "delete from ItemResults where UserID = " + sLessU + " and EventID = " + sLessEvents
					+ " and SyllabusID = " + sLessS + " and CourseID = " + sLessC;
				iOutcome = SubmitSQLExecuteNonQuery( sQuery, userHash );
				// THIS CODE IS TRIGGERED UNIVERSALLY. >>IF<< ANY MODULE GRADE IS Unset..........
				// REMOVE ANY MODULE INDICATORS . . . NOT SPECIFIC
				sQuery = "delete from ModuleStatus where UserID = " + sLessU + " and (CourseID = " + sLessC + " or CourseID = -1)";
				iOutcome = SubmitSQLExecuteNonQuery( sQuery, userHash );
			}
			;
			if ( bYesDidUpdate )
			{
				AppendHtmlHeading( "Grade Recorded", true, false, 2, userHash, responseBodyArrayList );
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Serf recorded the grade.  Now you may grade another assignment,", true, responseBodyArrayList );
				string sTextLine = "go to the <a href=\"" + "http://" + c.sMyIPAddress + "/" + "Default.aspx?ClassGrades"+ "~" + sLessU + "\">Class Grades</a> report summary, or scroll down for other options.";
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sTextLine, true, responseBodyArrayList );
				ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
				// Display request-origination page as a convenience.
				if ( sRequestedPage.CompareTo( "1" ) == 0 )
				{
					string sQueryConditions = sLessEvents;
					displayGradeSpecificAssignmentForm( sQueryConditions, userHash, responseBodyArrayList );
				}
				else if ( sRequestedPage.CompareTo( "2" ) == 0 )
				{
					string sQueryConditions = "UserID=" + sLessU + "." + sLessC + "." + sLessS;
					listIndividualGrades( sQueryConditions, userHash, responseBodyArrayList );
				}
				else if ( sRequestedPage.CompareTo( "3" ) == 0 )
				{
					classGrades( sLessU, 1, 0, -1, false, userHash, responseBodyArrayList );
				}
				;
			}
			else
			{
				AppendHtmlTotalFeedbackMessage("Grade Not Recorded", "The grade was not recorded "
					+ "because of a system problem.", "Please tell your Serf system staff about this; it's not your fault.", "", "", userHash, responseBodyArrayList );
				return;
			}
			;
		}
		// ____________________________________________________
		public void submitQuickGrades( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			string sStudentName = null;
			string sLetterGrade = null;
			string sPercent = null;
			string sBuff = "";
			string sCourseName = "";
			string sQuery2 = "";
			AppendHtmlHeading( "Quick Grade Results", true, false, 2, userHash, responseBodyArrayList );
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Printed below are the grades that changed as a result of your QuickGrades request.", true, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "If a student's name does not appear on this list, the student's grade was unchanged", true, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "because you did not modify the student's grade on the QuickGrades form.", true, responseBodyArrayList );
			AppendHtmlBreak( responseBodyArrayList );
			string sNameValuePairs = "";
			string sLessEvents = "-1";
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			
			// K, this is a little ugly, but all it does is receive the whole request and split it
			// up into an array of name and value properties in the request.  Hopefully it bypasses
			// typical GET and POST problems. :)
			for (int i = 0; i < httpRequest.Form.Count; ++i)
			{
				string name = httpRequest.Form.GetKey(i);
				sNameValuePairs += ConvertHtmlHexCodesToChars(name, true);
				sNameValuePairs += "=";
				string value = httpRequest.Form.Get(name);
				sNameValuePairs += value;
				
				if (i < httpRequest.Form.Count)
				{
					sNameValuePairs += "&";
				}
			}
			// Snip out roster ID to prepare for classGrades().
			int iList = 0;
			int iFind = sNameValuePairs.IndexOf( "=", iList );
			int iPlus = sNameValuePairs.IndexOf( "&", iFind );
			string sFormValue = sNameValuePairs.Substring( iFind + 1, iPlus - ( iFind + 1 ) );
			int iRosterID = Convert.ToInt32( sFormValue );
			iList = iPlus + 1;
			Boolean bLastFind = false;
			Boolean bIsNotTeacher = false;
			int iAuthorizedCourse = -1;
			int iChangedCount = 0;
			string sCodes = null;
			while ( !bLastFind )
			{
				sStudentName = "";
				sLetterGrade = "0";
				sPercent = "";
				// Parse
				iFind = sNameValuePairs.IndexOf( "=", iList );
				if ( iFind == -1 )
				{
					bLastFind = true;
				}
				else
				{
					sCodes = sNameValuePairs.Substring( iList, iFind - iList );
					iPlus = sNameValuePairs.IndexOf( "&", iFind );
					if ( iPlus == -1 )
					{
						AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grades were not recorded because the grade command was invalid on the first syntax check", false, responseBodyArrayList );
						ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
						AppendHtmlBreak( responseBodyArrayList );
						AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
						return;
					}
					sLetterGrade = sNameValuePairs.Substring( iFind + 1, ( iPlus - ( iFind + 1 ) ) );
					iList = iPlus + 1;
					iFind = sNameValuePairs.IndexOf( "=", iList );
					if ( iFind == -1 )
					{
						AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grades were not recorded because the grade command was invalid on the second syntax check", false, responseBodyArrayList );
						ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
						AppendHtmlBreak( responseBodyArrayList );
						AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
						return;
					}
					iPlus = sNameValuePairs.IndexOf( "&", iFind );
					if ( iPlus == -1 )
					{
						bLastFind = true;
						sPercent = sNameValuePairs.Substring( iFind + 1 );
					}
					else
					{
						sPercent = sNameValuePairs.Substring( iFind + 1, ( iPlus - ( iFind + 1 ) ) );
						iList = iPlus + 1;
					};
					int iOffset = sCodes.IndexOf( '.' );
					string sLessU = sCodes.Substring( 0, iOffset );
					int iStart = iOffset + 1;
					iOffset = sCodes.IndexOf( '.', iStart );
					string sLessC = sCodes.Substring( iStart, ( iOffset - iStart ) );
					iStart = iOffset + 1;
					iOffset = sCodes.IndexOf( '.', iStart );
					string sLessS = sCodes.Substring( iStart, ( iOffset - iStart ) );
					iStart = iOffset + 1;
					iOffset = sCodes.IndexOf( '.', iStart );
					sLessEvents = sCodes.Substring( iStart, ( iOffset - iStart ) );
					iStart = iOffset + 1;
					int iCheck;
					if ( !int.TryParse( sLessU, out iCheck ) || !int.TryParse( sLessC, out iCheck )
						|| !int.TryParse( sLessS, out iCheck ) || !int.TryParse( sLessEvents, out iCheck ) )
					{
						AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grades were not recorded because the grade command was invalid on the third syntax check", false, responseBodyArrayList );
						ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
						AppendHtmlBreak( responseBodyArrayList );
						AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
						return;
					}
					// To run quick grades, it is necessary to minimally confirm user access to requested class record.
					if ( !bIsNotTeacher || iAuthorizedCourse != Convert.ToInt32( sLessC ) )
					{
						int iUserType = (int)userHash[ "Type" ];
						int iUserID = (int)userHash[ "ID" ];
						int iCourse = Convert.ToInt32( sLessC );
						// Check if matching event occurred.
						// Here, you own the course.
						Roster myRoster = new Roster();
						int iRosterID2 = myRoster.getRosterIDforCourse( iCourse, userHash, responseBodyArrayList );
						if (iUserType < 4)
						{
							sQuery2 = "select * from Courses where RosterID = " + iRosterID2 + " and InstructorID = " + iUserID;
						}
						else if (iUserType == 4)
						{
							sQuery2 = "select * from Rosters where RosterID = " + iRosterID2 + " and UserID = " + iUserID;
						}
						;
						Boolean bHasProblem = true;
						object objLine = SubmitSqlExecuteScalar( sQuery2, userHash );
						if ( objLine != null )
						{
							bHasProblem = false;
						}
						;
						// Check that students have no permission.
						if ( iUserType < 3 )
						{
							bHasProblem = false;
						}
						else if ( IsUserInstructorInCourse( iCourse, iUserID, userHash, responseBodyArrayList ) )
						{
							bHasProblem = false;
						}
                        else if (IsUserTeamTeacherInCourse(iCourse, iUserID, userHash, responseBodyArrayList))
						{
							bHasProblem = false;
						}
						;
						if ( bHasProblem )
						{
							bIsNotTeacher = true;
							AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grades were not recorded because you do not have access to the roster for the course", true, responseBodyArrayList );
							sBuff = "" + iCourse;
							sCourseName = GetCourseNameAndTitle( sBuff, userHash, responseBodyArrayList ) + ".";
							AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sCourseName, true, responseBodyArrayList );
							AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "If you think you should have access to this course's roster, consult with your Serf administrator.", true, responseBodyArrayList );
							ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
							AppendHtmlBreak( responseBodyArrayList );
							AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
							return;
						}
						;
						iAuthorizedCourse = iCourse;
						bIsNotTeacher = true;
					}
					;
					// Change to a single grade to record.
					string sGrade = null;
					if ( sLetterGrade.CompareTo( "0" ) != 0 )
					{
						sGrade = sLetterGrade;
					}
					else
					{
						sGrade = sPercent;
					}
					;
					if ( sGrade.CompareTo( "U" ) == 0 )
					{
						sGrade = "";
					}
					;
					// For Unisearch sGrade may be -1, which needs to be translated to ''
					if ( sGrade.CompareTo( "-1" ) == 0 )
					{
						sGrade = "";
					}
					;
					// Check for any grade to be placed into Records.
					sQuery2 = null;
					bool bSubmittedSomethingNewInSomething = false;
					int iBack = 0;
					sStudentName = GetUserNameToDisplay( sLessU, userHash, responseBodyArrayList );
					string sPreviousGrade = "";
					string sQuery3 = "select Grade from Records where UserID = " + sLessU
						+ " and CourseID = " + sLessC + " and SyllabusID = " + sLessS
						+ " and EventID = " + sLessEvents
						+ " order by datalength(DateTime), DateTime";
					SqlDataReader dbRecords = SubmitSqlExecuteReader( sQuery3, true, userHash );
					if ( dbRecords != null )
					{
						while( dbRecords.Read() )
						{
							sPreviousGrade = (string)dbRecords[ "Grade" ];
							if ( sPreviousGrade != null )
							{
								sPreviousGrade = sPreviousGrade.Trim();
							}
							else
							{
								sPreviousGrade = "";
							}
							;
						}
						;
						dbRecords.Close();
					}
					else
					{
						return;
					}
					;
					if ( sPreviousGrade.CompareTo( sGrade ) != 0 )
					{
						int iEventCode = Convert.ToInt32( sCodes.Substring( iStart ) );
						if ( iEventCode == 5
							|| iEventCode == 22
							|| iEventCode == 9 )
						{
							sQuery2 = "update Records set Grade = '" + EscapeSqlQuotes( sGrade ) + "' where UserID = " + sLessU + " and SyllabusID = " + sLessS
								+ " and EventID = " + sLessEvents;
							iBack = SubmitSQLExecuteNonQuery( sQuery2, userHash );
							if ( iBack != 0 )
							{
								bSubmittedSomethingNewInSomething = true;
							}				
							;
						}
						else
						{
							Students myStudents = new Students();
							int iStudent = Convert.ToInt32( sLessU );
							int iSyllabus = Convert.ToInt32( sLessS );
							int iEvent = Convert.ToInt32( sLessEvents );
							int iCourse = Convert.ToInt32( sLessC );
							// Problem 02-147: (BUG 557) only retrieve fresh data if it exists.  Don't even update w/empty.
							string sEventAnswer = myStudents.getPreviousAnswerIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
							string sFormattingAns = myStudents.getPreviousFormattingAnsIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
							string sText = myStudents.getPreviousCommentIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
							string sFormat = myStudents.getPreviousFormattingFdbkIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
							int iRetry = myStudents.getPreviousRetryIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
							long uiSubmissionTime = myStudents.getPreviousSubmissionTimeIfAny( iCourse, iSyllabus, sLessEvents, iStudent, userHash, responseBodyArrayList );
							if ( sFormattingAns.Trim().Length == 0 )
							{
								sFormattingAns = "1";
							}
							;
							if ( sFormat.Trim().Length == 0 )
							{
								sFormat = "3";
							}
							;
							if ( uiSubmissionTime == -1 )
							{
								JavaDate javaDate = new JavaDate();
								uiSubmissionTime = javaDate.getTime();
							}
							;
							// Problem 02-148: (BUG 559) delete previous retried times as well as previous current comments.
							sQuery2 = "delete from Records where UserID = " + sLessU + " and CourseID = " + iCourse
								+ " and SyllabusID = " + sLessS
								+ " and EventID = " + sLessEvents + " and Retry <> 1";
							iBack = SubmitSQLExecuteNonQuery( sQuery2, userHash );
							sQuery2 = "delete from Records where UserID = " + sLessU + " and CourseID = " + iCourse
								+ " and SyllabusID = " + sLessS
								+ " and EventID = " + sLessEvents + " and DateTime = '" + uiSubmissionTime + "'";
							iBack = SubmitSQLExecuteNonQuery( sQuery2, userHash );
							// Insert iCourse due to 928 BUG more than two digits made syllabus and event swapped.
							sQuery2 = "insert into Records values (" + iCourse + ", " + sLessU + ", " + sLessS
								+ ", " + sLessEvents + ", '" + uiSubmissionTime.ToString() + "', '" + EscapeSqlQuotes( sGrade )
								+ "', null, " + sFormattingAns + ", " + sFormat + ", " + iRetry
								+ ", '" + EscapeSqlQuotes( sEventAnswer ) + "', '" + EscapeSqlQuotes( sText ) + "')";
							iBack = SubmitSQLExecuteNonQuery( sQuery2, userHash );
							if ( iBack != 0 )
							{
								bSubmittedSomethingNewInSomething = true;
							}
							;
						}
						;
						if ( bSubmittedSomethingNewInSomething )
						{
							if ( sGrade.CompareTo( "" ) == 0 )
							{
								sBuff = ConvertHtmlHexCodesToChars( sStudentName, false ) + " had the previously recorded grade of " + sPreviousGrade + 
									" removed.";
							}
							else
							{
								sBuff = ConvertHtmlHexCodesToChars( sStudentName, false ) + " was assigned a grade of " + sGrade + ".";
							}
							;
							AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sBuff, true, responseBodyArrayList );
							iChangedCount = iChangedCount + 1;
						}
						else
						{
							sBuff = "A problem occured; the grade was not recorded for " + sStudentName + ".";
							AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sBuff, true, responseBodyArrayList );
						}
						;
					}
					;
				}
				;
			}
			;
			if ( iChangedCount == 0)
			{
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "No grades changed because you did not modify any grades on the QuickGrades form.", false, responseBodyArrayList );
			}
			ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
			AppendHtmlBreak( responseBodyArrayList );
			// Changed from quickGrades() to classGrades() upon QuickGrades submission 050315 to minimize duplicate code.
			int iEventCode2 = Convert.ToInt32( sLessEvents );
			classGrades( "", 2, iRosterID, iEventCode2, false, userHash, responseBodyArrayList );
		}
		// ------------------------------------------------------------------
		public void quickGrades( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			int iRosterID = 0;
			int iEventCodeMask = -1;
			string sCommand = (string)userHash[ "Command" ];			
			int iFind1 = sCommand.IndexOf( "." );
			if ( iFind1 != -1 )
			{
				int iFind2 = sCommand.IndexOf( ".", iFind1 + 1 );
				if ( iFind2 != -1 )
				{
					string sLessRoster = sCommand.Substring( iFind1 + 1, ( iFind2 - ( iFind1 + 1 ) ) );
					int iRosterID2 = Convert.ToInt32( sLessRoster );
					iRosterID = iRosterID2;
					string sLessEventCode = sCommand.Substring( iFind2 + 1 );
					int iEventCodeMask2 = Convert.ToInt32( sLessEventCode );
					iEventCodeMask = iEventCodeMask2;
				};
			};
			// With no assignment chosen, the gradebook shows its menu to choose one for the quick grades.
			classGrades( "", ( iEventCodeMask == -1 && ( (HttpRequest)userHash[ "HttpRequest" ] )[ "Assignment" ] == null ) ? 1 : 2, iRosterID, iEventCodeMask, false, userHash, responseBodyArrayList );
		}
		// ------------------------------------------------------------------
		// Doubles single quotes so a value can sit inside a quoted SQL literal.
		private static string EscapeSqlQuotes( string sValue )
		{
			if ( sValue == null )
			{
				return "";
			}
			return sValue.Replace( "'", "''" );
		}
		// ------------------------------------------------------------------
	}
	// -----------------------------------------------------------------
	// Students: what one student handed in for one syllabus event, read back for the grading
	// forms (the most recent Records row of the student for the event) and written out as the
	// blocks of an Inspect Assignments listing (title, assignment, submission and the record's
	// date, grade, retry, tracking, weight and deadline), as the verbose course archive uses them.
	public class Students : Utility
	{
		// ------------------------------------------------------------------
		// The newest Records row of the student for the event ("order by datalength(DateTime),
		// DateTime", as the grading forms read them), or null when there is none. The event code
		// is taken as given by the command, so one that is not a number finds nothing.
		private Hashtable getMostRecentRecordIfAny( int iCourse, int iSyllabus, string sEvent, int iStudent, Hashtable userHash )
		{
			int iEvent = 0;
			if ( sEvent == null || !Int32.TryParse( sEvent.Trim(), out iEvent ) )
			{
				return null;
			}
			string sQuery = "select DateTime, FormatAns, FormatFdbk, Retry, Answer, Feedback from Records"
				+ " where UserID = @UserID and CourseID = @CourseID and SyllabusID = @SyllabusID and EventID = @EventID"
				+ " order by datalength(DateTime), DateTime";
			Hashtable parameterHash = new Hashtable();
			parameterHash[ "@UserID" ] = iStudent;
			parameterHash[ "@CourseID" ] = iCourse;
			parameterHash[ "@SyllabusID" ] = iSyllabus;
			parameterHash[ "@EventID" ] = iEvent;
			Hashtable recordHash = null;
			SqlDataReader reader = SubmitSqlExecuteReaderWithParameters( sQuery, parameterHash, userHash );
			if ( reader == null )
			{
				return null;
			}
			// Each row overwrites the one before, so the last (newest) row is kept.
			while ( reader.Read() )
			{
				recordHash = new Hashtable();
				for ( int i = 0; i < reader.FieldCount; i++ )
				{
					recordHash[ reader.GetName( i ) ] = reader.GetValue( i );
				}
			}
			reader.Close();
			return recordHash;
		}
		// ------------------------------------------------------------------
		// A column of the newest record as trimmed text; "" when there is no record or the
		// column is NULL.
		private string getPreviousColumnIfAny( string sColumn, int iCourse, int iSyllabus, string sEvent, int iStudent, Hashtable userHash )
		{
			Hashtable recordHash = getMostRecentRecordIfAny( iCourse, iSyllabus, sEvent, iStudent, userHash );
			if ( recordHash == null )
			{
				return "";
			}
			object oValue = recordHash[ sColumn ];
			if ( oValue == null || oValue is DBNull )
			{
				return "";
			}
			return oValue.ToString().Trim();
		}
		// ------------------------------------------------------------------
		// The answer the student last submitted for the event, or "".
		public string getPreviousAnswerIfAny( int iCourse, int iSyllabus, string sEvent, int iStudent, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			return getPreviousColumnIfAny( "Answer", iCourse, iSyllabus, sEvent, iStudent, userHash );
		}
		// ------------------------------------------------------------------
		// The format code of that answer (1 ASCII, 2 preformatted, 3 HTML), or "" when unknown.
		public string getPreviousFormattingAnsIfAny( int iCourse, int iSyllabus, string sEvent, int iStudent, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			return getPreviousColumnIfAny( "FormatAns", iCourse, iSyllabus, sEvent, iStudent, userHash );
		}
		// ------------------------------------------------------------------
		// The comment (Feedback column) last given on the event, as stored, or "".
		public string getPreviousCommentIfAny( int iCourse, int iSyllabus, string sEvent, int iStudent, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			return getPreviousColumnIfAny( "Feedback", iCourse, iSyllabus, sEvent, iStudent, userHash );
		}
		// ------------------------------------------------------------------
		// The format code of that comment, or "" when unknown.
		public string getPreviousFormattingFdbkIfAny( int iCourse, int iSyllabus, string sEvent, int iStudent, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			return getPreviousColumnIfAny( "FormatFdbk", iCourse, iSyllabus, sEvent, iStudent, userHash );
		}
		// ------------------------------------------------------------------
		// The Retry flag of the newest record (1 lets the student try again), or 0.
		public int getPreviousRetryIfAny( int iCourse, int iSyllabus, string sEvent, int iStudent, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			int iRetry = 0;
			string sRetry = getPreviousColumnIfAny( "Retry", iCourse, iSyllabus, sEvent, iStudent, userHash );
			if ( !Int32.TryParse( sRetry, out iRetry ) )
			{
				iRetry = 0;
			}
			return iRetry;
		}
		// ------------------------------------------------------------------
		// The time (milliseconds since 1970, the DateTime column) of the newest record, or -1.
		public long getPreviousSubmissionTimeIfAny( int iCourse, int iSyllabus, string sEvent, int iStudent, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			long lTime = -1;
			string sTime = getPreviousColumnIfAny( "DateTime", iCourse, iSyllabus, sEvent, iStudent, userHash );
			if ( !Int64.TryParse( sTime, out lTime ) )
			{
				lTime = -1;
			}
			return lTime;
		}
		// ------------------------------------------------------------------
		// The kind of assignment an event type stands for, as the grading form names it.
		private string getAssignmentKindName( int iEventType )
		{
			switch ( iEventType )
			{
				case ( (int)eventType.WEBLADDER ) :           return "Web Portfolio Assignment";
				case ( (int)eventType.ASSIGNMENT ) :          return "Observational Assignment";
				case ( (int)eventType.WEBQUERY ) :            return "Web Query Assignment";
				case ( (int)eventType.SUBMITFILE ) :          return "Submit File Assignment";
				case ( (int)eventType.QUESTIONTRUEFALSE ) :   return "True/False Question";
				case ( (int)eventType.QUESTIONMULTICHOICE ) : return "Multiple Choice Question";
				case ( (int)eventType.QUESTIONFILLINBLANK ) : return "Fill-In-the-Blank Question";
				case ( (int)eventType.QUESTIONSHORTANSWER ) : return "Short Answer Question";
				case ( (int)eventType.QUESTIONSLIDER ) :      return "Slider Question";
				case ( (int)eventType.QUESTIONESSAY ) :       return "Expository Item";
				case ( (int)eventType.EXAMINATION ) :         return "Examination";
				case ( (int)eventType.MODULE ) :              return "Strand";
				case ( (int)eventType.IMAGEMAP ) :            return "Image Map Item";
				case ( (int)eventType.SURVEY ) :              return "Survey";
				case ( (int)eventType.DIAGNOSTIC ) :          return "Self-assessment";
				case ( (int)eventType.PROCESS ) :             return "External Process";
				default :                                     return "Assignment";
			}
		}
		// ------------------------------------------------------------------
		// Items keep their item ID in the event text; modules keep their module ID in the heading.
		private bool isItemEvent( int iEventType )
		{
			return ( iEventType >= (int)eventType.QUESTIONTRUEFALSE && iEventType <= (int)eventType.QUESTIONESSAY )
				|| iEventType == (int)eventType.IMAGEMAP
				|| iEventType == (int)eventType.PROCESS;
		}
		// ------------------------------------------------------------------
		private bool isModuleEvent( int iEventType )
		{
			return iEventType == (int)eventType.EXAMINATION
				|| iEventType == (int)eventType.MODULE
				|| iEventType == (int)eventType.SURVEY
				|| iEventType == (int)eventType.DIAGNOSTIC;
		}
		// ------------------------------------------------------------------
		// A text as the grading form shows it: long strings read back from their file, hex codes
		// turned back into characters, then laid out by format code (1 ASCII, 2 preformatted,
		// anything else HTML as it stands).
		private string formatStoredText( string sText, int iFormat, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			if ( sText == null )
			{
				return "";
			}
			if ( sText.StartsWith( "~~file~~" ) )
			{
				sText = GetSegmentsFromLongStringIntoString( sText.Substring( 8 ), false, userHash, responseBodyArrayList );
			}
			sText = ConvertHtmlHexCodesToChars( sText, false );
			if ( iFormat == 1 )
			{
				sText = FormatAsciiForHtmlAppearance( sText, true, true );
			}
			else if ( iFormat == 2 )
			{
				sText = ReformatStringSoLongestLineIsLimitedInLength( 68, sText, false, userHash, responseBodyArrayList );
				sText = "<pre>" + sText + "</pre>";
			}
			return sText;
		}
		// ------------------------------------------------------------------
		// One row of the assignment table: the label in the first column, the text in the second.
		private void appendHtmlLabeledRow( string sLabel, string sText, string col1BG, string col2BG, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			BeginHtmlTableRow( responseBodyArrayList );
			BeginHtmlTableCell( responseBodyArrayList, 2, 3, "\"20%\"", col1BG );
			AppendHtmlText( "", c.COL1TEXTCOLOR, userHash, sLabel, false, responseBodyArrayList );
			ConcludeHtmlTableCell( responseBodyArrayList );
			BeginHtmlTableCell( responseBodyArrayList, 0, 0, null, col2BG );
			AppendHtmlText( "", c.COL2TEXTCOLOR, userHash, sText, false, responseBodyArrayList );
			ConcludeHtmlTableCell( responseBodyArrayList );
			ConcludeHtmlTableRow( responseBodyArrayList );
		}
		// ------------------------------------------------------------------
		// The heading over one assignment: its kind and its title (the item title for items, the
		// module title for modules, the event heading otherwise), as a reversed label in a table
		// of the syllabus column layout.
		public void displayInspectAssignmentTitleHeading( string sWhatItemOrModule, string sEventHeading, int iEventType,
			int colBorder, int colCellSpacing, int colCellPadding, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			string sTitle = sEventHeading;
			if ( sTitle == null )
			{
				sTitle = "";
			}
			if ( isItemEvent( iEventType ) )
			{
				sTitle = GetItemTitle( sWhatItemOrModule, userHash, responseBodyArrayList );
			}
			else if ( isModuleEvent( iEventType ) )
			{
				sTitle = GetModuleTitle( sTitle, userHash, responseBodyArrayList );
			}
			sTitle = StripHtml( ConvertHtmlHexCodesToChars( sTitle, false ) );
			string sLabel = getAssignmentKindName( iEventType );
			if ( sTitle.Trim().Length > 0 )
			{
				sLabel = sLabel + ": " + sTitle;
			}
			BeginHtmlSizedTable( true, colBorder, colCellSpacing, colCellPadding, 0, "610", "", responseBodyArrayList );
			BeginHtmlTableRow( responseBodyArrayList );
			BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );
			AppendHtmlReversedLabel( sLabel, true, 0, userHash, responseBodyArrayList );
			ConcludeHtmlTableCell( responseBodyArrayList );
			ConcludeHtmlTableRow( responseBodyArrayList );
			ConcludeHtmlTable( responseBodyArrayList, true );
		}
		// ------------------------------------------------------------------
		// The "Assignment" row: what the student was asked to do. Text assignments show the event
		// text, items are shown as the grading form shows them, modules by kind and title.
		// The caller's table is open; this adds one row to it. iPoints is the value the caller
		// read beside the record; the Records table holds no points of its own, so it is not shown.
		public void displayInspectAssignmentDescriptionOfAssignment( string sWhatItemOrModule, int iEventType, int iPoints,
			int iEventID, int intSyllabusID, int colBorder, int colCellSpacing, int colCellPadding,
			string col1BG, string col2BG, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			if ( sWhatItemOrModule == null )
			{
				sWhatItemOrModule = "";
			}
			BeginHtmlTableRow( responseBodyArrayList );
			BeginHtmlTableCell( responseBodyArrayList, 2, 3, "\"20%\"", col1BG );
			AppendHtmlText( "", c.COL1TEXTCOLOR, userHash, "Assignment", false, responseBodyArrayList );
			ConcludeHtmlTableCell( responseBodyArrayList );
			BeginHtmlTableCell( responseBodyArrayList, 0, 0, null, col2BG );
			if ( isItemEvent( iEventType ) )
			{
				int iPosition = WhatSyllabusPositionIsThisEventID( intSyllabusID, iEventID, userHash, responseBodyArrayList );
				Item item = new Item();
				item.HtmlDisplayItem( sWhatItemOrModule, c.DISPLAYforGRADE, 0, 0, "" + iPosition, "" + iEventID,
					"", "", "", "", "", "", userHash, responseBodyArrayList );
			}
			else if ( isModuleEvent( iEventType ) )
			{
				string sText = "The student takes the " + getAssignmentKindName( iEventType ).ToLower() + ".";
				AppendHtmlText( "", c.COL2TEXTCOLOR, userHash, sText, false, responseBodyArrayList );
			}
			else
			{
				string sText = sWhatItemOrModule;
				if ( sText.StartsWith( "~~file~~" ) )
				{
					sText = GetSegmentsFromLongStringIntoString( sText.Substring( 8 ), true, userHash, responseBodyArrayList );
				}
				else
				{
					sText = ReplaceSerfSpecialCodesInText( sText, userHash, responseBodyArrayList );
				}
				AppendHtmlText( "", c.COL2TEXTCOLOR, userHash, sText, false, responseBodyArrayList );
			}
			ConcludeHtmlTableCell( responseBodyArrayList );
			ConcludeHtmlTableRow( responseBodyArrayList );
		}
		// ------------------------------------------------------------------
		// The "Submission" row (and a "Commentary" row when the student wrote one): the answer of
		// the record at iRecordsPos in the format of its FormatAns code. A web portfolio answer is
		// a link to the student's page, a submitted file a link that fetches it
		// (GetSubmittedFile), anything else the answer text.
		public void displayInspectAssignmentsStudentSubmission( ArrayList recordsAnswerArrayList, ArrayList recordsFormattingAnsArrayList,
			int iRecordsPos, int iEventType, string sWhatItemOrModule, int colBorder, int colCellSpacing, int colCellPadding,
			string col1BG, string col2BG, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			if ( iRecordsPos < 0 || iRecordsPos >= recordsAnswerArrayList.Count )
			{
				return;
			}
			string sAnswer = (string)recordsAnswerArrayList[ iRecordsPos ];
			if ( sAnswer == null )
			{
				sAnswer = "";
			}
			int iFormatAns = 1;
			if ( recordsFormattingAnsArrayList != null && iRecordsPos < recordsFormattingAnsArrayList.Count )
			{
				iFormatAns = Convert.ToInt32( recordsFormattingAnsArrayList[ iRecordsPos ] );
			}
			if ( sAnswer.StartsWith( "~~file~~" ) )
			{
				sAnswer = GetSegmentsFromLongStringIntoString( sAnswer.Substring( 8 ), false, userHash, responseBodyArrayList );
			}
			// Portfolio and file submissions carry the student's commentary after this marker.
			string sCommentary = "";
			if ( iEventType == (int)eventType.WEBLADDER || iEventType == (int)eventType.SUBMITFILE )
			{
				int iCommentaryIndex = sAnswer.IndexOf( "~~Commentary~~" );
				if ( iCommentaryIndex != -1 )
				{
					sCommentary = sAnswer.Substring( iCommentaryIndex + 14 );
					sAnswer = sAnswer.Substring( 0, iCommentaryIndex );
				}
			}
			string sText = "";
			if ( sAnswer.Trim().Length == 0 )
			{
				sText = "The student hasn't submitted anything yet.";
			}
			else if ( iEventType == (int)eventType.WEBLADDER )
			{
				sAnswer = ConvertHtmlHexCodesToChars( sAnswer, false ).Trim();
				Uri uri;
				if ( Uri.TryCreate( sAnswer, UriKind.Absolute, out uri ) && ( uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps ) )
				{
					sText = "<a href=\"" + HttpUtility.HtmlAttributeEncode( sAnswer ) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode( sAnswer ) + "</a>";
				}
				else
				{
					sText = HttpUtility.HtmlEncode( sAnswer );
				}
			}
			else if ( iEventType == (int)eventType.SUBMITFILE )
			{
				// A stored file answer is the original file name, "~~~", then the saved name.
				sAnswer = ConvertHtmlHexCodesToChars( sAnswer, false );
				int iTildesLoc = sAnswer.IndexOf( "~~~" );
				if ( iTildesLoc != -1 )
				{
					sText = "Submitted file: " + HttpUtility.HtmlEncode( sAnswer.Substring( 0, iTildesLoc ) );
				}
				else
				{
					sText = FormatAsciiForHtmlAppearance( sAnswer, true, true );
				}
			}
			else
			{
				sText = formatStoredText( sAnswer, iFormatAns, userHash, responseBodyArrayList );
			}
			appendHtmlLabeledRow( "Submission", sText, col1BG, col2BG, userHash, responseBodyArrayList );
			if ( sCommentary.Trim().Length > 0 )
			{
				sText = formatStoredText( sCommentary, iFormatAns, userHash, responseBodyArrayList );
				appendHtmlLabeledRow( "Commentary", sText, col1BG, col2BG, userHash, responseBodyArrayList );
			}
		}
		// ------------------------------------------------------------------
		// The record of one student on one event, as a small table of six cells: the date of the
		// newest record, its grade (a link to the grading form for a grader), whether the student may retry,
		// whether the event is tracked (and, with the student's tracking list, marked done), the
		// event's weight and its deadline (days after the class the event belongs to, with the
		// due date when the course calendar has that class day).
		// iCalPosition is the zero-based syllabus position of the event, iRecordsPos the index of
		// the student's record in the records lists or -1 when there is none.
		public void displayDateGradeRetryTrackingWeightDeadlineCells( int iStudentID, int iCalPosition, int iRecordsPos,
			int iEventID, int iEventType, string sEventHeading, int intSyllabusID, int intCalendarID, int intCourseID,
			string sMyIPAddress, ArrayList recordsDateArrayList, ArrayList recordsGradeArrayList, ArrayList recordsRetryArrayList,
			ArrayList trackingArrayList, ArrayList weightArrayList, ArrayList typeArrayList, ArrayList deadlineArrayList,
			ArrayList recordsTrackingArrayList, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			string sDate = "(no date)";
			string sGrade = "(no grade)";
			string sRetry = "No";
			if ( iRecordsPos >= 0 )
			{
				long lDate = Convert.ToInt64( recordsDateArrayList[ iRecordsPos ] );
				if ( lDate > 0 )
				{
					sDate = SerfDateString( lDate, true, false );
				}
				string sRecordGrade = (string)recordsGradeArrayList[ iRecordsPos ];
				if ( sRecordGrade != null && sRecordGrade.Trim().Length > 0 )
				{
					sGrade = HttpUtility.HtmlEncode( sRecordGrade.Trim() );
				}
				if ( recordsRetryArrayList != null && Convert.ToInt32( recordsRetryArrayList[ iRecordsPos ] ) == 1 )
				{
					sRetry = "Yes";
				}
			}
			if ( (int)userHash[ "Type" ] <= 4 )
				sGrade = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?GradeEvent" + iStudentID + "." + intCourseID + "."
					+ intSyllabusID + "." + iEventID + "." + iEventType + ">2\">" + sGrade + "</a>";

			string sTracking = "No";
			int iWeight = 0;
			int iDeadline = 0;
			if ( iCalPosition >= 0 && iCalPosition < trackingArrayList.Count )
			{
				if ( (int)trackingArrayList[ iCalPosition ] == 1 )
				{
					sTracking = "Yes";
					if ( recordsTrackingArrayList != null && iRecordsPos >= 0 && iRecordsPos < recordsTrackingArrayList.Count )
					{
						if ( Convert.ToInt32( recordsTrackingArrayList[ iRecordsPos ] ) == 1 )
						{
							sTracking = "Yes, marked done";
						}
						else
						{
							sTracking = "Yes, not marked done";
						}
					}
				}
				iWeight = (int)weightArrayList[ iCalPosition ];
				iDeadline = (int)deadlineArrayList[ iCalPosition ];
			}
			// A weight of -1 is written as 0, as in the course archive listing.
			if ( iWeight < 0 )
			{
				iWeight = 0;
			}
			string sDeadline = "None";
			if ( iDeadline > 0 )
			{
				sDeadline = iDeadline + " day";
				if ( iDeadline > 1 )
				{
					sDeadline = sDeadline + "s";
				}
				sDeadline = sDeadline + " after class";
				long lClassDate = getDateOfClassForSyllabusPosition( iCalPosition, intCalendarID, typeArrayList, userHash, responseBodyArrayList );
				if ( lClassDate != -1 )
				{
					JavaDate classDate = new JavaDate( lClassDate );
					JavaDate dueDate = new JavaDate( classDate.getYear(), classDate.getMonth(), classDate.getDate() + iDeadline );
					sDeadline = sDeadline + " (" + SerfDateString( dueDate.getTime(), true, false ) + ")";
				}
			}

			BeginHtmlSizedTable( false, 0, 0, 2, 0, "100%", "", responseBodyArrayList );
			BeginHtmlTableRow( responseBodyArrayList );
			CreateHtmlTableCell( "<b>Date</b>", true, responseBodyArrayList );
			CreateHtmlTableCell( "<b>Grade</b>", true, responseBodyArrayList );
			CreateHtmlTableCell( "<b>Retry</b>", true, responseBodyArrayList );
			CreateHtmlTableCell( "<b>Tracking</b>", true, responseBodyArrayList );
			CreateHtmlTableCell( "<b>Weight</b>", true, responseBodyArrayList );
			CreateHtmlTableCell( "<b>Deadline</b>", true, responseBodyArrayList );
			ConcludeHtmlTableRow( responseBodyArrayList );
			BeginHtmlTableRow( responseBodyArrayList );
			CreateHtmlTableCell( sDate, true, responseBodyArrayList );
			CreateHtmlTableCell( sGrade, true, responseBodyArrayList );
			CreateHtmlTableCell( sRetry, true, responseBodyArrayList );
			CreateHtmlTableCell( sTracking, true, responseBodyArrayList );
			CreateHtmlTableCell( "" + iWeight, true, responseBodyArrayList );
			CreateHtmlTableCell( sDeadline, true, responseBodyArrayList );
			ConcludeHtmlTableRow( responseBodyArrayList );
			ConcludeHtmlTable( responseBodyArrayList, false );
		}
		// ------------------------------------------------------------------
		// The date of the class an event belongs to: the event lies in the Nth class cluster of
		// the syllabus (counting class titles up to its position), and the Nth schoolday of the
		// calendar is that class's date. -1 when the event precedes every class title or the
		// calendar has too few schooldays.
		private long getDateOfClassForSyllabusPosition( int iCalPosition, int intCalendarID, ArrayList typeArrayList,
			Hashtable userHash, ArrayList responseBodyArrayList )
		{
			if ( typeArrayList == null || iCalPosition < 0 || intCalendarID < 0 )
			{
				return -1;
			}
			int iClassNumber = 0;
			for ( int i = 0; i <= iCalPosition && i < typeArrayList.Count; i++ )
			{
				if ( (int)typeArrayList[ i ] == c.EVENT_CLASS_SESSION_TITLE )
				{
					iClassNumber++;
				}
			}
			if ( iClassNumber == 0 )
			{
				return -1;
			}
			HttpContext context = (HttpContext)userHash[ "HttpContext" ];
			if ( context.Cache[ "Calendar" + intCalendarID + "CalendarTypeArrayList" ] == null )
			{
				Syllabus syllabus = new Syllabus();
				syllabus.loadCalendarIntoCache( true, intCalendarID, userHash, responseBodyArrayList );
			}
			ArrayList calendarTypeArrayList = (ArrayList)context.Cache[ "Calendar" + intCalendarID + "CalendarTypeArrayList" ];
			ArrayList calendarTimeArrayList = (ArrayList)context.Cache[ "Calendar" + intCalendarID + "CalendarTimeArrayList" ];
			if ( calendarTypeArrayList == null || calendarTimeArrayList == null )
			{
				return -1;
			}
			int iSchooldays = 0;
			for ( int i = 0; i < calendarTypeArrayList.Count; i++ )
			{
				if ( (int)calendarTypeArrayList[ i ] == c.CALENDAR_ENTRY_SCHOOLDAY )
				{
					iSchooldays++;
					if ( iSchooldays == iClassNumber )
					{
						return (long)calendarTimeArrayList[ i ];
					}
				}
			}
			return -1;
		}
		// ------------------------------------------------------------------
	}
}
