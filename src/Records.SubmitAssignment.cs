/*
 * Shows the hand-in form for one Web assignment, records what the student posts back, and lists
 * the student's assignments with their newest records. The form handler and the submit handler
 * both call readSubmittableEvent first. An event that is missing, of another type or in another
 * syllabus therefore stops either one with a message. submitAssignment then checks the posted
 * fields and refuses a graded record without a retry. It then saves any uploaded file, removes
 * ungraded earlier rows and inserts a new Records row, moving a long answer into the long strings
 * table. Each feedback message these handlers write ends the handler, and all output goes into
 * responseBodyArrayList.
 */
using System;
using System.IO;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
	// -----------------------------------------------------------------
	// Web assignments as the student hands them in.  The syllabus offers a Submit link on each Web
	// portfolio (type 5), Web query (type 9) and Submit file (type 22) assignment:
	// SubmitWebfolio{EventID}, SubmitWebquery{EventID} and SubmitFileAssignment{EventID} show the
	// form, which posts to submitWebfolio, submitWebquery and submitFileAssignment.  The answer
	// becomes the student's newest Records row for the event, the row that the syllabus, the
	// gradebook and the grading forms read: a portfolio is its URL, a query the typed answer, a
	// file its original name, "~~~" and the date, the file itself kept in the submit folder where
	// GetSubmittedFile fetches it.  A commentary follows "~~Commentary~~".  InspectAssignments
	// lists the assignments of the course with the student's submissions and grades.
	public partial class Records : Utility
	{
		// ------------------------------------------------------------------
		public void displaySubmitAssignmentForm( string sWord, int iEventType, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			string sCommand = (string)userHash[ "Command" ];
			// The event ID is whatever follows the command word, so SubmitWebquery15 gives "15".
			// Text that is not a whole number is not caught here but by readSubmittableEvent,
			// which then shows the no-assignment message.
			string sEventID = sCommand.Substring( sWord.Length );
			string sHeading = null;
			string sText = null;
			// sHeading and sText must start as null: readSubmittableEvent takes a heading that is
			// still null to mean that no matching event was read.
			if ( !readSubmittableEvent( sEventID, iEventType, ref sHeading, ref sText, userHash, responseBodyArrayList ) )
			{
				return;
			}
			// Checked after the event is read, so a nonexistent event gets the no-assignment
			// message even when file assignments are switched off. submitAssignment repeats this
			// check on the post itself.
			if ( iEventType == (int)eventType.SUBMITFILE && !c.bAllowSubmitFileAssignments )
			{
				AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( c.TRANS_SubmitFileUnsupportedTitle, userHash, responseBodyArrayList ),
					GetTranslatedOrDefaultText( c.TRANS_SubmitFileUnsupportedMessage, userHash, responseBodyArrayList ), "", "", "", userHash, responseBodyArrayList );
				return;
			}
			// The post goes to the lower-case command of the same word:
			// "SubmitWebfolio".Substring(6) is "Webfolio", which gives ?submitWebfolio. In the
			// same way the other two words give submitWebquery and submitFileAssignment, which
			// RunSerfCommand hands to submitAssignment.
			string sAction = "http://" + c.sMyIPAddress + "/Default.aspx?submit" + sWord.Substring( 6 );
			// A file input needs a multipart form, so only the file assignment uses
			// BeginHtmlMultipartForm; the other two post ordinary form fields.
			if ( iEventType == (int)eventType.SUBMITFILE )
			{
				BeginHtmlMultipartForm( "post", true, sAction, userHash, responseBodyArrayList );
			}
			else
			{
				BeginHtmlForm( "post", true, sAction, responseBodyArrayList );
			}
			// Title and prompt default to the portfolio texts; the two branches below replace them
			// with the query or file texts.
			int iTitle = c.TRANS_SubmitWebFolioTitle;
			int iPrompt = c.TRANS_SubmitWebFolioPrompt;
			if ( iEventType == (int)eventType.WEBQUERY )
			{
				iTitle = c.TRANS_SubmitWebQueryTitle;
				iPrompt = c.TRANS_SubmitWebQueryPrompt;
			}
			else if ( iEventType == (int)eventType.SUBMITFILE )
			{
				iTitle = c.TRANS_SubmitFileTitle;
				iPrompt = c.TRANS_SubmitFilePrompt;
			}
			AppendHtmlHeading( GetTranslatedOrDefaultText( iTitle, userHash, responseBodyArrayList ), true, false, 2, userHash, responseBodyArrayList );
			BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
			// The heading is stored with critical characters as hex codes, so it is turned back
			// into characters and then HTML-encoded and shows as plain text. The assignment text
			// two lines below is converted but not encoded, so its markup renders as HTML.
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "<b>" + HttpUtility.HtmlEncode( ConvertHtmlHexCodesToChars( sHeading, false ) ) + "</b>", true, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText( c.TRANS_AssignWebfolioReads, userHash, responseBodyArrayList ), true, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars( sText, false ), true, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText( iPrompt, userHash, responseBodyArrayList ), true, responseBodyArrayList );
			if ( iEventType == c.EVENT_WEBFOLIO_ITEM )
			{
				AppendHtmlField( GetTranslatedOrDefaultText( c.TRANS_SubmitURLLabel, userHash, responseBodyArrayList ), 1, "URL", "http://", 60, 250, true, responseBodyArrayList );
			}
			else if ( iEventType == (int)eventType.SUBMITFILE )
			{
				// The field name UploadedFile is the key submitAssignment reads from
				// httpRequest.Files, so the two must match.
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "<input name=\"UploadedFile\" type=\"file\" value=\"\">", true, responseBodyArrayList );
			}
			// For a Web query the text area below is the answer itself, so the extra-text prompt
			// is left out. For the portfolio and the file the text area holds the commentary.
			if ( iEventType != (int)eventType.WEBQUERY )
			{
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText( c.TRANS_SubmitTextBoxPrompt, userHash, responseBodyArrayList ), true, responseBodyArrayList );
			}
			// Posted as Text. submitAssignment uses it as the answer of a Web query and as the
			// commentary of the other two types.
			AppendHtmlTextArea( "Text", 10, 70, "", true, false, userHash, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText( c.TRANS_SubmitFormatPrompt, userHash, responseBodyArrayList ), true, responseBodyArrayList );
			// Values 1 to 3 are the only formats submitAssignment keeps; anything else it reads as
			// 1, which is also the value checked here by default. Value 3 makes submitAssignment
			// check the HTML before storing.
			string sFormats = "<input type=\"radio\" name=\"Format\" value=\"1\" checked> " + GetTranslatedOrDefaultText( c.TRANS_FormatPreserveCarriageReturns, userHash, responseBodyArrayList )
				+ "<br><input type=\"radio\" name=\"Format\" value=\"2\"> " + GetTranslatedOrDefaultText( c.TRANS_FormatPreformatted, userHash, responseBodyArrayList )
				+ "<br><input type=\"radio\" name=\"Format\" value=\"3\"> " + GetTranslatedOrDefaultText( c.TRANS_FormatHtml, userHash, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sFormats, false, responseBodyArrayList );
			// Carries the event ID into the post, where submitAssignment reads it as EventID and
			// checks it again against the syllabus and type.
			AppendHtmlField( null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText( c.TRANS_AssignSubmitButtonPrompt, userHash, responseBodyArrayList ), true, responseBodyArrayList );
			AppendHtmlSubmitButton( GetTranslatedOrDefaultText( c.TRANS_AssignSubmitButtonLabel, userHash, responseBodyArrayList ), false, responseBodyArrayList );
			ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
			ConcludeHtmlForm( true, responseBodyArrayList );
			AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
		}
		// ------------------------------------------------------------------
		// The event must be an assignment of the given type in the current syllabus.
		private bool readSubmittableEvent( string sEventID, int iEventType, ref string sHeading, ref string sText,
			Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// iEventID stays 0 and no query runs when the ID is not a whole number. sHeading then
			// stays null, which leads to the no-assignment message below.
			int iEventID = 0;
			if ( Int32.TryParse( sEventID, out iEventID ) )
			{
				Hashtable parameterHash = new Hashtable();
				parameterHash[ "@EventID" ] = iEventID;
				parameterHash[ "@SyllabusID" ] = (int)userHash[ "Syllabus" ];
				parameterHash[ "@Type" ] = iEventType;
				// Matching on SyllabusID and Type as well as EventID makes an event of another
				// syllabus or another kind read as missing. Only the first row read is used.
				SqlDataReader reader = SubmitSqlExecuteReaderWithParameters( "select Heading, Text from Events where EventID = @EventID and SyllabusID = @SyllabusID and Type = @Type", parameterHash, userHash );
				if ( reader != null )
				{
					if ( reader.Read() )
					{
						// A NULL Heading gives null through as string, so an event without a
						// heading is treated as missing too.
						sHeading = reader[ "Heading" ] as string;
						sText = reader[ "Text" ] as string;
					}
					reader.Close();
				}
			}
			// Covers every failure above: an ID that does not parse, a null reader, no row, or a
			// null heading.
			if ( sHeading == null )
			{
				AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( c.TRANS_SubmitNoAssignmentsExistTitle, userHash, responseBodyArrayList ),
					GetTranslatedOrDefaultText( c.TRANS_SubmitNoAssignmentsExistMessage, userHash, responseBodyArrayList ), "", "", "", userHash, responseBodyArrayList );
				return false;
			}
			// A long event text is kept elsewhere, and the column then holds "~~file~~" followed
			// by its name. The 8 characters of that marker are cut off, and the stored segments
			// are joined back into one string.
			if ( sText != null && sText.StartsWith( "~~file~~" ) )
			{
				sText = GetSegmentsFromLongStringIntoString( sText.Substring( 8 ), false, userHash, responseBodyArrayList );
			}
			return true;
		}
		// ------------------------------------------------------------------
		public void submitAssignment( int iEventType, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// HttpRequest's indexer looks in the query string, form, cookies and server variables,
			// and gives null when none has the name.
			HttpRequest httpRequest = (HttpRequest)userHash[ "HttpRequest" ];
			string sEventID = httpRequest[ "EventID" ];
			string sText = httpRequest[ "Text" ];
			string sFormat = httpRequest[ "Format" ];
			string sHeading = null;
			string sEventText = null;
			// The event is checked again on every post, so an EventID changed in the form still
			// has to name an assignment of this type in the user's syllabus.
			if ( sEventID == null || !readSubmittableEvent( sEventID, iEventType, ref sHeading, ref sEventText, userHash, responseBodyArrayList ) )
			{
				return;
			}
			if ( sText == null )
			{
				sText = "";
			}
			// Any format other than "2" or "3", including a missing one, becomes "1", so the later
			// Convert.ToInt32 on it always gets a digit.
			if ( sFormat != "2" && sFormat != "3" )
			{
				sFormat = "1";
			}
			// Cannot throw: readSubmittableEvent returned true only after Int32.TryParse accepted
			// this same string.
			int iEventID = Convert.ToInt32( sEventID );
			int iCourseID = (int)userHash[ "Course" ];
			int iSyllabusID = (int)userHash[ "Syllabus" ];
			int iUserID = (int)userHash[ "ID" ];
			string sAnswer = sText;
			string sCommentary = "";
			HttpPostedFile postedFile = null;
			// The three types build the answer differently. A Web query keeps the text as the
			// answer with no commentary. The portfolio answer is the URL and the file answer is a
			// name and date, and each of these two keeps the text as commentary.
			if ( iEventType == c.EVENT_WEBFOLIO_ITEM )
			{
				sAnswer = httpRequest[ "URL" ];
				if ( sAnswer == null || sAnswer.Trim().Length == 0 || sAnswer.Trim() == "http://" )
				{
					sAnswer = "";
				}
				sCommentary = sText;
			}
			else if ( iEventType == (int)eventType.SUBMITFILE )
			{
				if ( !c.bAllowSubmitFileAssignments )
				{
					AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( c.TRANS_SubmitFileUnsupportedTitle, userHash, responseBodyArrayList ),
						GetTranslatedOrDefaultText( c.TRANS_SubmitFileUnsupportedMessage, userHash, responseBodyArrayList ), "", "", "", userHash, responseBodyArrayList );
					return;
				}
				// Null when the post has no part named UploadedFile, for instance when it did not
				// come from a multipart form.
				postedFile = httpRequest.Files[ "UploadedFile" ];
				// No file chosen, or a chosen file that is empty, gets the empty-file message; the
				// null checks come first so the later tests never read a missing object.
				if ( postedFile == null || postedFile.FileName == null || postedFile.FileName.Length == 0 || postedFile.ContentLength == 0 )
				{
					AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( c.TRANS_SubmitFileEmptyErrorTitle, userHash, responseBodyArrayList ),
						GetTranslatedOrDefaultText( c.TRANS_SubmitFileEmptyErrorMessage, userHash, responseBodyArrayList ), "", "", "", userHash, responseBodyArrayList );
					return;
				}
				// The limit is compared with ContentLength, which counts bytes. The same number is
				// shown inside the message between the begin and end texts.
				if ( postedFile.ContentLength > c.iMaxSubmitFileSize )
				{
					AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( c.TRANS_SubmitFileMaxSizeTitle, userHash, responseBodyArrayList ),
						GetTranslatedOrDefaultText( c.TRANS_SubmitFileMaxSizeBegin, userHash, responseBodyArrayList ) + c.iMaxSubmitFileSize
						+ GetTranslatedOrDefaultText( c.TRANS_SubmitFileMaxSizeEnd, userHash, responseBodyArrayList ),
						GetTranslatedOrDefaultText( c.TRANS_SubmitFileTooLarge, userHash, responseBodyArrayList ),
						GetTranslatedOrDefaultText( c.TRANS_SubmitFileReduceSize, userHash, responseBodyArrayList ), "", userHash, responseBodyArrayList );
					return;
				}
				// The browser may send the whole client path; the name is what follows its last slash.
				string sFileName = postedFile.FileName.Replace( '\\', '/' );
				// Backslashes become slashes first, so both kinds of client path split alike:
				// "C:\docs\essay.doc" becomes "essay.doc". A name with no slash gives LastIndexOf
				// -1, so Substring(0) keeps it whole.
				sFileName = sFileName.Substring( sFileName.LastIndexOf( '/' ) + 1 );
				// The answer is the bare file name, "~~~" and the time of submission as
				// SerfDateString formats it; the content itself is written to disk further down.
				sAnswer = sFileName + "~~~" + SerfDateString( new JavaDate().getTime(), false, false );
				sCommentary = sText;
			}
			// A file answer always contains "~~~" and so passes; a blank Web query text or a blank
			// URL stops here.
			if ( sAnswer.Trim().Length == 0 )
			{
				AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( c.TRANS_SubmitAnswerEmptyFieldTitle, userHash, responseBodyArrayList ),
					GetTranslatedOrDefaultText( c.TRANS_SubmitAnswerEmptyFieldMessage, userHash, responseBodyArrayList ), "", "", "", userHash, responseBodyArrayList );
				return;
			}
			// HTML is checked before it is stored, as the grading form checks its comments.
			if ( sFormat == "3" )
			{
				// The HTML checked is the part the format applies to: the answer of a Web query,
				// and the commentary of the other two types. A non-null result is the problem
				// found, and it is shown to the student.
				string sChecked = VerifyHtmlInString( iEventType == (int)eventType.WEBQUERY ? sAnswer : sCommentary, userHash, responseBodyArrayList );
				if ( sChecked != null )
				{
					// The message and advice are read from the two translation codes that follow
					// the title code, so each title needs its message at +1 and its advice at +2.
					int iSyntaxTitle = ( iEventType == (int)eventType.WEBQUERY ) ? c.TRANS_AssignSyntaxTitle : c.TRANS_AssignCommentSyntaxTitle;
					AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( iSyntaxTitle, userHash, responseBodyArrayList ),
						GetTranslatedOrDefaultText( iSyntaxTitle + 1, userHash, responseBodyArrayList ), sChecked,
						GetTranslatedOrDefaultText( iSyntaxTitle + 2, userHash, responseBodyArrayList ), "", userHash, responseBodyArrayList );
					return;
				}
			}
			// A graded submission stays as it is unless the instructor gave another try.
			string sGrade = "";
			int iRetry = 0;
			int iAttempts = 0;
			Hashtable parameterHash = new Hashtable();
			parameterHash[ "@UserID" ] = iUserID;
			parameterHash[ "@CourseID" ] = iCourseID;
			parameterHash[ "@SyllabusID" ] = iSyllabusID;
			parameterHash[ "@EventID" ] = iEventID;
			// Rows are sorted by the length of DateTime first and then by its text, which orders
			// the stored digit strings by value: "999" comes before "1000" because it is shorter.
			// After the loop, sGrade and iRetry hold the newest row and iAttempts the count of all
			// rows.
			SqlDataReader reader = SubmitSqlExecuteReaderWithParameters( "select Grade, Retry from Records where UserID = @UserID and CourseID = @CourseID"
				+ " and SyllabusID = @SyllabusID and EventID = @EventID order by datalength(DateTime), DateTime", parameterHash, userHash );
			if ( reader != null )
			{
				while ( reader.Read() )
				{
					iAttempts++;
					// A NULL grade counts as empty, and the trim makes a grade of spaces empty
					// too, so only a grade with visible text blocks a new submission.
					sGrade = ( reader[ "Grade" ] as string ?? "" ).Trim();
					// Only Retry 1 allows another submission after grading; NULL reads as 0.
					iRetry = ( reader[ "Retry" ] == DBNull.Value ) ? 0 : Convert.ToInt32( reader[ "Retry" ] );
				}
				reader.Close();
			}
			// No rows at all leave sGrade empty, so a first submission passes this test.
			if ( sGrade.Length > 0 && iRetry != 1 )
			{
				AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( c.TRANS_AssignAlreadyGradedTitle, userHash, responseBodyArrayList ),
					GetTranslatedOrDefaultText( c.TRANS_AssignAlreadyGradedMessage, userHash, responseBodyArrayList ), "", "", "", userHash, responseBodyArrayList );
				return;
			}
			// The file is written only after the graded check, so a refused submission leaves the
			// stored file as it was. A new upload for the same event overwrites the old one,
			// because File.Create truncates an existing file.
			if ( postedFile != null )
			{
				// There is one file per user and event, with no attempt number. For course 3,
				// syllabus 7, user 42 and event 15 the path ends Course3Syllabus7\User42\Event15,
				// and the file keeps no extension.
				String sLocalFilePath = "" + c.sSerfSubmitDirectory + "Course" + iCourseID
					+ "Syllabus" + iSyllabusID + "\\User" + iUserID + "\\Event" + iEventID;
				// Path.GetDirectoryName strips the Event part, and CreateDirectory makes that
				// folder and any missing parents, doing nothing when they exist.
				Directory.CreateDirectory( Path.GetDirectoryName( sLocalFilePath ) );
				// The using block closes the stream even when the copy throws.
				using ( FileStream fileStream = File.Create( sLocalFilePath ) )
				{
					postedFile.InputStream.CopyTo( fileStream );
				}
			}
			// A commentary is appended only when it is nonblank, so without one the stored answer
			// carries no marker at all.
			if ( sCommentary.Trim().Length > 0 )
			{
				sAnswer = sAnswer + "~~Commentary~~" + sCommentary;
			}
			// An ungraded earlier submission is replaced; a graded one with a retry stays on record.
			SubmitSQLExecuteNonQueryWithParameters( "delete from Records where UserID = @UserID and CourseID = @CourseID and SyllabusID = @SyllabusID"
				+ " and EventID = @EventID and Grade = ''", parameterHash, userHash );
			// Attempts are numbered from the rows counted before the delete. With one graded row
			// that allows a retry, or with one ungraded row now deleted, the new attempt is 2.
			int iAttempt = iAttempts + 1;
			// Critical characters become hex codes before the length test, so the 252-character
			// limit below applies to the encoded text.
			sAnswer = ConvertCriticalCharsToHtmlHexCodes( sAnswer );
			// Any long string already stored under this attempt number is removed first, so the
			// write below does not mix with old segments.
			DeleteLongStringFromLongStringsTable( c.ANSWERSTRINGS, iSyllabusID, iEventID, iUserID, iAttempt,
				-1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList );
			// A longer answer goes to the long strings table, and the row keeps only a reference.
			// For syllabus 7, event 15, user 42 and attempt 2 it reads
			// ~~file~~AnswerSyl7Event15User42Attempt2.txt. This is the same marker form that
			// readSubmittableEvent strips from event texts.
			if ( sAnswer.Length > 252 )
			{
				if ( !PutStringIntoLongStringsTable( sAnswer, c.ANSWERSTRINGS, iSyllabusID, iEventID, iUserID, iAttempt,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList ) )
				{
					AppendHtmlTotalFeedbackMessage( "Record an Answer", "A problem occurred recording the answer.",
						"The long string could not be written to the long string table.",
						"Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList );
					return;
				}
				sAnswer = "~~file~~AnswerSyl" + iSyllabusID + "Event" + iEventID + "User" + iUserID + "Attempt" + iAttempt + ".txt";
			}
			// DateTime is stored as the text of the JavaDate time; the select above sorts these
			// texts by length and then by value.
			parameterHash[ "@DateTime" ] = new JavaDate().getTime().ToString();
			parameterHash[ "@FormatAns" ] = Convert.ToInt32( sFormat );
			parameterHash[ "@Answer" ] = sAnswer;
			// The parameter table of the earlier select and delete is reused, with @DateTime,
			// @FormatAns and @Answer added only now. The new row has an empty grade, so a later
			// submission deletes and replaces it until it is graded.
			int iOutcome = SubmitSQLExecuteNonQueryWithParameters( "insert into Records values (@CourseID, @UserID, @SyllabusID, @EventID, @DateTime, '', null, @FormatAns, 1, 0, @Answer, '')",
				parameterHash, userHash );
			// Zero rows affected is taken as a failed insert, and the student is told that the
			// assignment was not recorded.
			if ( iOutcome == 0 )
			{
				AppendHtmlTotalFeedbackMessage( "Assignment Not Submitted", "The assignment was not recorded because of a system problem.",
					"Please tell your Serf system staff about this; it's not your fault.", "", "", userHash, responseBodyArrayList );
				return;
			}
			// The success message links to InspectAssignments, where the new record can be seen
			// with the student's other assignments.
			AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText( c.TRANS_AssignSubmittedTitle, userHash, responseBodyArrayList ),
				GetTranslatedOrDefaultText( c.TRANS_AssignSubmittedMessage, userHash, responseBodyArrayList ),
				"<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?InspectAssignments\">"
				+ GetTranslatedOrDefaultText( c.TRANS_InspectAssTitle, userHash, responseBodyArrayList ) + "</a>", "", "", userHash, responseBodyArrayList );
		}
		// ------------------------------------------------------------------
		// The student's own assignments: for each one its title, what it asks, the submission,
		// and the date, grade, retry, tracking, weight and deadline of the newest record, as the
		// verbose archive shows them to the instructor; a Web assignment not yet handed in gets
		// its Submit link.
		public void inspectAssignments( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// InspectAssignments is a STUDENT row in the command table, so only a logged-on user
			// gets here and these session values are set.
			int iCourseID = (int)userHash[ "Course" ];
			int iSyllabusID = (int)userHash[ "Syllabus" ];
			int iCalendarID = (int)userHash[ "Calendar" ];
			int iUserID = (int)userHash[ "ID" ];
			ArrayList eventIDs = new ArrayList();
			ArrayList types = new ArrayList();
			ArrayList headings = new ArrayList();
			ArrayList whatItemOrModule = new ArrayList();
			ArrayList points = new ArrayList();
			// Fills five parallel lists, one entry per assignment, in the same order. Index j
			// below reads all five together. A false return ends the page without a table.
			if ( !collectAssignmentsIntoArrayLists( iSyllabusID, eventIDs, types, headings, whatItemOrModule, points, userHash, responseBodyArrayList ) )
			{
				return;
			}
			ArrayList recordsEventID = new ArrayList();
			ArrayList recordsDate = new ArrayList();
			ArrayList recordsGrade = new ArrayList();
			ArrayList recordsTracking = new ArrayList();
			ArrayList recordsFormatAns = new ArrayList();
			ArrayList recordsFormatFdbk = new ArrayList();
			ArrayList recordsRetry = new ArrayList();
			ArrayList recordsAnswer = new ArrayList();
			ArrayList recordsComment = new ArrayList();
			// Fills parallel lists of the student's records, one index per record; recordsEventID
			// is searched below to find each assignment's record.
			if ( !fillRecordsArrayListsForStudentWithMostRecentRecord( iUserID, iCourseID, iSyllabusID, recordsEventID, recordsDate,
				recordsGrade, recordsTracking, recordsFormatAns, recordsFormatFdbk, recordsRetry, recordsAnswer, recordsComment,
				responseBodyArrayList, userHash ) )
			{
				return;
			}
			Syllabus syllabus = new Syllabus();
			HttpContext context = HttpContext.Current;
			// The syllabus arrays live in the application cache. The EventEventIDArrayList key
			// stands for all of them: when it is missing, the whole syllabus is loaded before the
			// four arrays below are read.
			if ( context.Cache[ "Syllabus" + iSyllabusID + "EventEventIDArrayList" ] == null )
			{
				syllabus.loadSyllabusIntoCache( true, iSyllabusID, userHash, responseBodyArrayList );
			}
			ArrayList typeArrayList = (ArrayList)context.Cache[ "Syllabus" + iSyllabusID + "EventTypeArrayList" ];
			ArrayList trackingArrayList = (ArrayList)context.Cache[ "Syllabus" + iSyllabusID + "TrackingArrayList" ];
			ArrayList weightArrayList = (ArrayList)context.Cache[ "Syllabus" + iSyllabusID + "WeightArrayList" ];
			ArrayList deadlineArrayList = (ArrayList)context.Cache[ "Syllabus" + iSyllabusID + "DeadlineArrayList" ];
			int colBorder = 0, colCellSpacing = 0, colCellPadding = 0;
			// TryParse leaves 0 when a style value is missing or not a number, so the tables are
			// still drawn with zero border, spacing and padding.
			Int32.TryParse( (string)userHash[ "ColBorder" ], out colBorder );
			Int32.TryParse( (string)userHash[ "ColCellSpacing" ], out colCellSpacing );
			Int32.TryParse( (string)userHash[ "ColCellPadding" ], out colCellPadding );
			string col1BG = (string)userHash[ "Col1BG" ];
			string col2BG = (string)userHash[ "Col2BG" ];

			AppendHtmlHeading( GetTranslatedOrDefaultText( c.TRANS_InspectAssTitle, userHash, responseBodyArrayList ), true, false, 2, userHash, responseBodyArrayList );
			BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
			AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText( c.TRANS_InspectAssPrintedBelow, userHash, responseBodyArrayList ), true, responseBodyArrayList );
			ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
			Students students = new Students();
			for ( int j = 0; j < eventIDs.Count; j++ )
			{
				int iEventID = (int)eventIDs[ j ];
				int iEventType = (int)types[ j ];
				string sEventHeading = (string)headings[ j ];
				string sWhat = (string)whatItemOrModule[ j ];
				// ArrayList.IndexOf compares boxed ints by value, so this finds the record of the
				// event or gives -1 when the student has none.
				int iRecordsPos = recordsEventID.IndexOf( iEventID );
				// One less than the position WhatSyllabusPositionIsThisEventID returns; this
				// shifted value is what the records cell receives.
				int iCalPosition = WhatSyllabusPositionIsThisEventID( iSyllabusID, iEventID, userHash, responseBodyArrayList ) - 1;
				students.displayInspectAssignmentTitleHeading( sWhat, sEventHeading, iEventType, colBorder, colCellSpacing, colCellPadding, userHash, responseBodyArrayList );
				BeginHtmlSizedTable( true, colBorder, colCellSpacing, colCellPadding, 0, "610", "", responseBodyArrayList );
				students.displayInspectAssignmentDescriptionOfAssignment( sWhat, iEventType, (int)points[ j ], iEventID, iSyllabusID,
					colBorder, colCellSpacing, colCellPadding, col1BG, col2BG, userHash, responseBodyArrayList );
				// A record shows the submission. Without one, only the three Web assignment types
				// get a Submit link, and other assignments get no submission row at all.
				if ( iRecordsPos != -1 )
				{
					students.displayInspectAssignmentsStudentSubmission( recordsAnswer, recordsFormatAns, iRecordsPos, iEventType, sWhat,
						colBorder, colCellSpacing, colCellPadding, col1BG, col2BG, userHash, responseBodyArrayList );
				}
				else if ( iEventType == c.EVENT_WEBFOLIO_ITEM || iEventType == (int)eventType.WEBQUERY || iEventType == (int)eventType.SUBMITFILE )
				{
					// The link rebuilds the form command, for example SubmitWebquery15 for a Web
					// query with EventID 15. displaySubmitAssignmentForm splits that command back
					// into word and ID.
					string sWord = ( iEventType == c.EVENT_WEBFOLIO_ITEM ) ? "SubmitWebfolio" : ( iEventType == (int)eventType.WEBQUERY ) ? "SubmitWebquery" : "SubmitFileAssignment";
					string sNotYet = GetTranslatedOrDefaultText( c.TRANS_InspectAssNotYetBegin, userHash, responseBodyArrayList )
						+ "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + sWord + iEventID + "\">"
						+ GetTranslatedOrDefaultText( c.TRANS_InspectAssNotYetMiddle, userHash, responseBodyArrayList ) + "</a>"
						+ GetTranslatedOrDefaultText( c.TRANS_InspectAssNotYetEnd, userHash, responseBodyArrayList );
					BeginHtmlTableRow( responseBodyArrayList );
					BeginHtmlTableCell( responseBodyArrayList, 2, 3, "\"20%\"", col1BG );
					AppendHtmlText( "", c.COL1TEXTCOLOR, userHash, GetTranslatedOrDefaultText( c.TRANS_InspectAssSubmissionLabel, userHash, responseBodyArrayList ), false, responseBodyArrayList );
					ConcludeHtmlTableCell( responseBodyArrayList );
					BeginHtmlTableCell( responseBodyArrayList, 0, 0, null, col2BG );
					AppendHtmlText( "", c.COL2TEXTCOLOR, userHash, sNotYet, false, responseBodyArrayList );
					ConcludeHtmlTableCell( responseBodyArrayList );
					ConcludeHtmlTableRow( responseBodyArrayList );
				}
				// The records row is written for every assignment; iRecordsPos is passed on as -1
				// when the student has no record for it.
				BeginHtmlTableRow( responseBodyArrayList );
				BeginHtmlTableCell( responseBodyArrayList, 2, 3, "\"20%\"", col1BG );
				AppendHtmlText( "", c.COL1TEXTCOLOR, userHash, GetTranslatedOrDefaultText( c.TRANS_InspectAssRecordsLabel, userHash, responseBodyArrayList ), false, responseBodyArrayList );
				ConcludeHtmlTableCell( responseBodyArrayList );
				BeginHtmlTableCell( responseBodyArrayList, 0, 0, null, col2BG );
				students.displayDateGradeRetryTrackingWeightDeadlineCells( iUserID, iCalPosition, iRecordsPos, iEventID, iEventType, sEventHeading,
					iSyllabusID, iCalendarID, iCourseID, c.sMyIPAddress, recordsDate, recordsGrade, recordsRetry,
					trackingArrayList, weightArrayList, typeArrayList, deadlineArrayList, recordsTracking, userHash, responseBodyArrayList );
				ConcludeHtmlTableCell( responseBodyArrayList );
				ConcludeHtmlTableRow( responseBodyArrayList );
				ConcludeHtmlTable( responseBodyArrayList, true );
				AppendHtmlBreak( responseBodyArrayList );
			}
			AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
		}
	}
}
