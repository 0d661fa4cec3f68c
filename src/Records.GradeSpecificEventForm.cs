/*
 * Builds the HTML page on which a permitted user grades one student's work on one syllabus event,
 * appending every fragment to responseBodyArrayList through the inherited Append, Begin and
 * Conclude helpers. displayGradeSpecificEventForm parses the IDs out of the command string and
 * checks access and roster membership. It then reads the student, the event and all of the
 * student's Records rows for that event from the database, and the syllabus and calendar lists
 * from the HttpContext cache. From those it shows the submission and earlier attempts, works out
 * lateness from the class day the event falls on, and ends with a form posted to SubmitGrade whose
 * hidden EventCode repeats the command's IDs. ToSqlInteger turns each ID from the command into a
 * number or the literal NULL before it enters SQL, and IsWebLinkUrl decides whether a portfolio
 * answer is drawn as a link.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Xml.Serialization;
using System.Collections;
using System.Web;

namespace Serf
{
	public partial class Records : Utility
	{
		/// <summary>
		/// Renders the grading form for the student, course, syllabus and event encoded in
		/// userHash["Command"]; userHash must also carry HttpContext, ID, Type and the display
		/// settings read below. Each early exit returns before the form is started, so a caller
		/// gets either a feedback message or the whole page. The exits are: no permission, student
		/// not on the course roster, or the Records query failing for submission types. Every
		/// table, the field frame and the form are closed after they are begun, and any new branch
		/// must keep each Begin paired with its Conclude.
		/// </summary>
		public void displayGradeSpecificEventForm(	Hashtable userHash,
													ArrayList    responseBodyArrayList)
		{
			HttpContext	       HttpContext          = (System.Web.HttpContext)userHash["HttpContext"];
			int                UserID               = (int)userHash["ID"];
			int                UserType             = (int)userHash["Type"];
			// RosterID and CalendarID stay -1 when the Courses query below finds no row, so the
			// roster check then searches RosterID -1 and the calendar cache keys are built with
			// -1.
			int                RosterID             = -1;
			int                CalendarID           = -1;
			// dataReader and sqlText are reused for every query in the method; each reader is
			// closed before the next query opens another.
			SqlDataReader      dataReader           = null;
			string             sqlText              = null;
			// Only the value "yes", in any letter case, of NoChildWindowsInGradebook clears this;
			// a missing key or any other text leaves the gradebook link opening in a new window.
			bool               bOpenNewGradeWindow  = true;
			string             inNoChildWindowsInGradebook
												    = (string)userHash["NoChildWindowsInGradebook"];
			if (null != inNoChildWindowsInGradebook)
			{
				if (inNoChildWindowsInGradebook.ToLower().Equals("yes"))  { bOpenNewGradeWindow = false; }
			}

			Exam               exam                   = new Exam();
			string             inCommand              = (string)userHash["Command"];
			// The command is split by position. Ten characters are skipped, then the graded user,
			// course, syllabus and event IDs each end at a dot, the event type ends at '>', and
			// whatever follows is kept as strLocalMachineURL. If the text after the first ten
			// characters is "42.7.3.15.9>host", the pieces are "42", "7", "3", "15", "9" and
			// "host". The first IndexOf searches from the start of the string, so the skipped
			// prefix must hold no dot, and a missing separator makes Substring throw.
			int                commandLastParenLoc    = inCommand.IndexOf('.');
			string             strGradUserID          = inCommand.Substring(10, commandLastParenLoc - 10);
			int                commandStartPos        = commandLastParenLoc + 1;
			commandLastParenLoc                       = inCommand.IndexOf('.', commandStartPos);
			string             strCourseID            = inCommand.Substring(commandStartPos, commandLastParenLoc - commandStartPos);

			commandStartPos                           = commandLastParenLoc + 1;
			commandLastParenLoc                       = inCommand.IndexOf('.', commandStartPos);
			string             strSyllabusID          = inCommand.Substring(commandStartPos, commandLastParenLoc - commandStartPos);

			commandStartPos                           = commandLastParenLoc + 1;
			commandLastParenLoc                       = inCommand.IndexOf('.', commandStartPos);
			string             strEventID             = inCommand.Substring(commandStartPos, commandLastParenLoc - commandStartPos);

			commandStartPos                           = commandLastParenLoc + 1;
			commandLastParenLoc                       = inCommand.IndexOf('>', commandStartPos);
			// The type ends at '>' rather than a dot, so the piece after it may itself contain
			// dots without disturbing the parse.
			string             strEventType           = inCommand.Substring(commandStartPos, commandLastParenLoc - commandStartPos);

			commandStartPos                           = commandLastParenLoc + 1;
			string             strLocalMachineURL     = inCommand.Substring(commandStartPos);
			// strRestOfCommand is everything after the skipped prefix, IDs and type included; it
			// is echoed into the inspect links and the hidden EventCode field so later requests
			// receive the same IDs.
			string             strRestOfCommand       = inCommand.Substring(10);

			// Convert.ToInt32 throws on non-numeric text, so the type and course pieces must be
			// numbers; the user, syllabus and event pieces are passed through ToSqlInteger
			// wherever they enter SQL.
			int                inteventType           = Convert.ToInt32(strEventType);
			int                inCourseID             = Convert.ToInt32(strCourseID);
			// whenPostmarkedMilliSecs and datetimeOfExpiration are set only in the lateness check
			// near the end; the postmarked date parts are filled by the calendar walk and computed
			// again there.
			long               whenPostmarkedMilliSecs = -1;
			long               datetimeOfExpiration   = 0;
			JavaDate           postmarkedDateTime     = null;
			JavaDate           deadlineDate           = null;
			int                yearPostmarked         = 0;
			int                monthPostmarked        = 0;
			int                dayOfMonthPostmarked   = 0;
			int                deadline               = 0;
			int                eventType              = 0;

			// Permission is checked against the course ID from the command before any roster or
			// record data is read.
			bool bOKtoProceed = isThisUserPermittedAccessToGradesInCourse(inCourseID,
			              	                                              userHash,
			                                                              responseBodyArrayList);
			if (!bOKtoProceed)
			{
				AppendHtmlTotalFeedbackMessage("Access to Grades Denied",
					                           "You are not authorized to submit grades in this course.",
				                               "If you think you should be, consult your Serf system staff.",
				                               "", "",
				                               userHash, responseBodyArrayList);
				return;
			}

			bool bIsGradedPersonRegisteredForCourse = false;
			// Only the first Courses row is used; RosterID ties the course to the roster checked
			// next and CalendarID to the calendar whose cached lists date the event.
			sqlText                                 = "select RosterID, CalendarID from Courses where CourseID = " + inCourseID;
			dataReader                              = SubmitSqlExecuteReader(sqlText,
				     	                                                     true, userHash);
			if (null != dataReader)
			{
				if (dataReader.Read())
				{
					RosterID     = (int)dataReader["RosterID"];
					CalendarID   = (int)dataReader["CalendarID"];
				}
			    dataReader.Close();
			}

			object      testValue                   = null;
			// The student counts as registered when the scalar query returns anything non-null,
			// that is when some Rosters row has this RosterID and UserID. A user ID that does not
			// parse becomes NULL through ToSqlInteger, which matches no row, so such a request
			// ends at the refusal below.
			sqlText                                 = "select ";
			sqlText                                 += "* from Rosters ";
			sqlText                                 += "where RosterID = " + RosterID + " ";
			sqlText                                 += "and ";
			sqlText                                 += "UserID = " + ToSqlInteger(strGradUserID) + " ";
			testValue                               = SubmitSqlExecuteScalar(sqlText, userHash);
			if ((object)testValue != null) { bIsGradedPersonRegisteredForCourse = true; }

			// A student not on this course's roster gets a refusal instead of a form, even when
			// the current user may grade the course.
			if (!bIsGradedPersonRegisteredForCourse)
			{
				AppendHtmlTotalFeedbackMessage("Access to Grade Form Denied",
					                           "The person for whom you are asking to submit",
					                           "a grade is not registered in the course",
					                           "you're working on now.",
					                           "",
					                           userHash, responseBodyArrayList);
				return;
			}

			// gradedFormatAnsNewest and gradedFormatFdbkNewest start at "3" and keep it unless the
			// submission query below reads a row, so other event types, or a student with no
			// record, open the form with the HTML comment format selected.
			string       gradedUserName             = null;
			string       gradedUserSerfName         = null;
			string       gradedAnswerNewest		    = null;
			string       gradedFormatAnsNewest      = "3";
			string       gradedFormatFdbkNewest     = "3";

			// Name parts and the Serf name are trimmed and nulls become empty strings; if no Users
			// row exists, gradedUserName and gradedUserSerfName stay null.
			sqlText                                 = "select FirstName, LastName, Serfname from Users where UserID = " + ToSqlInteger(strGradUserID);
			dataReader                              = SubmitSqlExecuteReader(sqlText,
				     	                                                     true, userHash);
			if (null != dataReader)
			{
				if (dataReader.Read())
				{
					string FirstName                = (string)dataReader["FirstName"];
					if (null != FirstName)          { FirstName = FirstName.Trim(); }
					else                            { FirstName = ""; }
					string LastName                 = (string)dataReader["LastName"];
					if (null != LastName)           { LastName  = LastName.Trim(); }
					else                            { LastName = ""; }
					// A blank first name still leaves the joining space, so "" and "Smith" give "
					// Smith".
					gradedUserName                  = FirstName + " " + LastName;
					gradedUserSerfName              = (string)dataReader["SerfName"];
					if (null != gradedUserSerfName) { gradedUserSerfName  = gradedUserSerfName.Trim();   }
					else                            { gradedUserSerfName = ""; }
				}
				dataReader.Close();
			}

			// This switch is keyed on the type from the command, not the type stored with the
			// event. For the listed submission and question types it reads every Records row for
			// this student, course, syllabus and event, keeping only the values of the last row
			// read as the newest answer and formats.
			switch(inteventType)
			{
				case ((int)Serf.eventType.WEBLADDER)              :
				case ((int)Serf.eventType.WEBQUERY)               :
				case ((int)Serf.eventType.SUBMITFILE)             :
				case ((int)Serf.eventType.IMAGEMAP)               :
				case ((int)Serf.eventType.PROCESS)                :
				case ((int)Serf.eventType.QUESTIONTRUEFALSE)      :
				case ((int)Serf.eventType.QUESTIONMULTICHOICE)    :
				case ((int)Serf.eventType.QUESTIONFILLINBLANK)    :
				case ((int)Serf.eventType.QUESTIONSHORTANSWER)    :
				case ((int)Serf.eventType.QUESTIONSLIDER)         :
				case ((int)Serf.eventType.QUESTIONESSAY)          :

					sqlText    = "Select Answer, FormatAns, FormatFdbk";
					sqlText    += " from Records ";
					sqlText    += "where ";

					sqlText    += "UserID = " + ToSqlInteger(strGradUserID);
					sqlText    += " ";

					sqlText    += "and ";
					sqlText    += "CourseID = " + inCourseID;
					sqlText    += " ";
					sqlText    += "and ";
					sqlText    += "SyllabusID = " + ToSqlInteger(strSyllabusID);
					sqlText    += " ";
					sqlText    += "and ";
					sqlText    += "EventID = " + ToSqlInteger(strEventID);
					sqlText    += " ";

				    // DateTime holds milliseconds as text, so rows are ordered first by byte
				    // length and then by value, which orders unpadded numbers numerically: "999"
				    // sorts before "1000", though plain text order would put it after. Because the
				    // loop keeps overwriting, the last row read is the newest.
				    sqlText    += " order by datalength(DateTime), DateTime";
					dataReader = SubmitSqlExecuteReader(sqlText,
						                                 true, userHash);
					if (null != dataReader)
					{
						while (dataReader.Read())
						{
							// Answer is trimmed and null becomes empty, so the display branches
							// below see a null answer only when no row was read.
							gradedAnswerNewest = (string)dataReader["Answer"];
							if (null != gradedAnswerNewest) { gradedAnswerNewest = gradedAnswerNewest.Trim();   }
							else                            { gradedAnswerNewest = ""; }
							// FormatAns and FormatFdbk are read as short and turned into strings
							// such as "1", "2" or "3", the same values the Format radio buttons
							// post.
							gradedFormatAnsNewest = "" + (short)dataReader["FormatAns"];
							gradedFormatFdbkNewest = "" + (short)dataReader["FormatFdbk"];
						}
						dataReader.Close();
					}
					else
					{
						// A failed query here returns before any title or form has been appended.
						return;
					}
					break;

				default:
					break;
			}

			// If no Events row matches, heading and eventText stay null and eventType and deadline
			// stay 0, which also keeps the lateness check from running.
			sqlText    = "Select Heading, Text, Type, Deadline from Events";
			sqlText    += " ";
			sqlText    += "where ";
			sqlText    += "EventID = " + ToSqlInteger(strEventID);
			sqlText    += " ";
			sqlText    += "and ";
			sqlText    += "SyllabusID = " + ToSqlInteger(strSyllabusID);
			dataReader = SubmitSqlExecuteReader(sqlText,
				                                 true, userHash);
			string heading = null;
			string eventText = null;
			if (null != dataReader)
			{
				if (dataReader.Read())
				{
					heading     = (string)dataReader["Heading"];
					if (null != heading)   { heading   = heading.Trim();    }
					else                   { heading   = ""; }
					eventText   = (string)dataReader["Text"];
					if (null != eventText)
												{ eventText  = eventText.Trim();   }
					else                        { eventText  = ""; }
					// Type is stored as a short and Deadline as an int; the stored Type drives
					// only the title lookup below, while the rest of the page follows the type
					// from the command.
					eventType   = (short)dataReader["Type"];
					deadline    = (int)dataReader["Deadline"];
				}
			    dataReader.Close();
			}
			// Question-style items and image maps take their title from the item text through
			// GetItemTitle; examinations, modules, surveys and diagnostics pass the stored heading
			// through GetModuleTitle; any other type keeps the Heading column. StripHtml then
			// removes markup from whichever title was chosen.
			switch(eventType)
			{

				case ((int)Serf.eventType.QUESTIONTRUEFALSE)      :
				case ((int)Serf.eventType.QUESTIONMULTICHOICE)    :
				case ((int)Serf.eventType.QUESTIONFILLINBLANK)    :
				case ((int)Serf.eventType.QUESTIONSHORTANSWER)    :
				case ((int)Serf.eventType.QUESTIONSLIDER)         :
				case ((int)Serf.eventType.QUESTIONESSAY)          :
				case ((int)Serf.eventType.IMAGEMAP)               :
				case ((int)Serf.eventType.PROCESS)                :
				case ((int)Serf.eventType.QUESTIONMATCHING)       :

					heading = GetItemTitle(eventText,
						                   userHash, responseBodyArrayList);
					break;

				default:

					if ((eventType == (int)Serf.eventType.EXAMINATION)   ||
						(eventType == (int)Serf.eventType.MODULE)        ||
						(eventType == (int)Serf.eventType.SURVEY)        ||
						(eventType == (int)Serf.eventType.DIAGNOSTIC)    )
					{
						heading = GetModuleTitle(heading,
						                         userHash, responseBodyArrayList);
					}
					break;
			}
			heading = StripHtml(heading);

			// The local names are offset from the hash keys: fillColor1 comes from Col1BG and
			// fillColor3 from FillColor2. fillColor1 shades the answer tables, and fillColor3 the
			// format table and the late notice.
			string fillColor1 = (string)userHash["Col1BG"];
			string fillColor2 = (string)userHash["FillColor1"];
			string fillColor3 = (string)userHash["FillColor2"];

			// These six lists are filled in step, one entry per Records row in time order, so
			// index i in each refers to the same attempt.
			ArrayList gradeAL     = new ArrayList();
			ArrayList feedbackAL  = new ArrayList();
			ArrayList dateTimeAL  = new ArrayList();
			ArrayList formatAL    = new ArrayList();
			ArrayList ansfdbkFormatAL = new ArrayList();
			ArrayList ansAL       = new ArrayList();
			// After the loop these scalars hold the last row read, the newest attempt. grade,
			// feedback, dateTime and retry then drive the preselected menu entry, the prefilled
			// comment, the lateness check and the retry checkbox. With no rows they keep "" and 0.
			string grade               = "";
			string feedback            = "";
			string dateTime            = "";
			string format              = "";
			string ansfdbkFormat       = "";
			string ans                 = "";
			int retry                  = 0;

			// Same filter and ordering as the newest-answer query above, but this one runs for
			// every event type and collects seven columns for every attempt.
			sqlText                                 = "Select ";
			sqlText                                 += "Grade, Feedback, DateTime, FormatFdbk, Retry, FormatAns, Answer ";
			sqlText                                 += " from Records where ";
			sqlText                                 += "UserID = " + ToSqlInteger(strGradUserID);
			sqlText                                 += " ";
			sqlText                                 += "and ";
			sqlText                                 += "CourseID = " + inCourseID;
			sqlText                                 += " ";
			sqlText                                 += "and ";
			sqlText                                 += "SyllabusID = " + ToSqlInteger(strSyllabusID);
			sqlText                                 += " ";
			sqlText                                 += "and ";
			sqlText                                 += "EventID = " + ToSqlInteger(strEventID);
			sqlText                                 += " ";

		    sqlText    									+= " order by datalength(DateTime), DateTime";
			dataReader                              = SubmitSqlExecuteReader(sqlText,
				     	                                                     true, userHash);
			if (null != dataReader)
			{
				while (dataReader.Read())
				{
					// Null grades, feedback, dates and answers are stored as empty strings, so
					// every list entry is a non-null string.
					grade     = (string)dataReader["Grade"];
					if (null != grade)   { grade   = grade.Trim();    }
					else                 { grade   = ""; }
					gradeAL.Add(grade);
					feedback    = (string)dataReader["Feedback"];
					if (null != feedback)   { feedback   = feedback.Trim();    }
					else                    { feedback   = ""; }
					feedbackAL.Add(feedback);

					dateTime    = (string)dataReader["DateTime"];
					if (null != dateTime)   { dateTime   = dateTime.Trim();    }
					else                    { dateTime   = ""; }
					dateTimeAL.Add(dateTime);

					// formatAL receives FormatFdbk and ansfdbkFormatAL receives FormatAns; the
					// earlier-attempt display reads them in that pairing.
					format      = "" + (short)dataReader["FormatFdbk"];
					formatAL.Add(format);

					// Only the newest row's Retry survives the loop; it is not kept per attempt.
					retry       = (short)dataReader["Retry"];

					ansfdbkFormat   = "" + (short)dataReader["FormatAns"];
					ansfdbkFormatAL.Add(ansfdbkFormat);

					ans            = (string)dataReader["Answer"];
					if (null != ans)   { ans   = ans.Trim();    }
					else                    { ans   = ""; }
					ansAL.Add(ans);

				}
				dataReader.Close();
			}

			// The syllabus ID must be numeric here too, since the cache keys are built from the
			// parsed integer.
			int InSyllabusID = Convert.ToInt32(strSyllabusID);

			ArrayList EventEventIDArrayList          = null;
			ArrayList EventTypeArrayList             = null;
			ArrayList EventHeadingArrayList          = null;
			ArrayList TrackingArrayList              = null;
			ArrayList WeightArrayList                = null;
			ArrayList DeadlineArrayList              = null;
			ArrayList TextArrayList                  = null;
			ArrayList ColumnsArrayList               = null;
			ArrayList FormattingArrayList            = null;
			Syllabus  theSyllabus                    = new Syllabus();
			// Cached syllabus lists are keyed "Syllabus" + ID + list name. Only the event ID list
			// is tested; when it is missing the whole syllabus is loaded. The other eight lists
			// are read with no check, so they must be cached whenever the event ID list is.
			if (null != HttpContext.Cache["Syllabus" + InSyllabusID + "EventEventIDArrayList"])   { EventEventIDArrayList   = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "EventEventIDArrayList"]; }
			else { theSyllabus.loadSyllabusIntoCache(true, InSyllabusID, userHash, responseBodyArrayList);   EventEventIDArrayList   = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "EventEventIDArrayList"]; }
			EventTypeArrayList    = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "EventTypeArrayList"];
			EventHeadingArrayList = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "EventHeadingArrayList"];
			TrackingArrayList     = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "TrackingArrayList"];
			WeightArrayList       = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "WeightArrayList"];
			DeadlineArrayList     = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "DeadlineArrayList"];
			TextArrayList         = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "TextArrayList"];
			ColumnsArrayList      = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "ColumnsArrayList"];
			FormattingArrayList   = (ArrayList)HttpContext.Cache["Syllabus" + InSyllabusID + "FormattingArrayList"];

			ArrayList CalendarTimeArrayList          = null;
			ArrayList CalendarDateIDArrayList        = null;
			ArrayList CalendarTypeArrayList          = null;
			ArrayList CalendarTitleArrayList         = null;
			ArrayList CalendarColumnsArrayList       = null;
			ArrayList CalendarFormattingArrayList    = null;
			ArrayList CalendarTextArrayList          = null;

			// The calendar is reloaded if any one of its seven cached lists is missing, so all
			// seven can be read together afterwards.
			if ((null == HttpContext.Cache["Calendar" + CalendarID + "CalendarTimeArrayList"])     ||
			    (null == HttpContext.Cache["Calendar" + CalendarID + "CalendarDateIDArrayList"])   ||
				(null == HttpContext.Cache["Calendar" + CalendarID + "CalendarTypeArrayList"])     ||
				(null == HttpContext.Cache["Calendar" + CalendarID + "CalendarTitleArrayList"])    ||
				(null == HttpContext.Cache["Calendar" + CalendarID + "CalendarColumnsArrayList"])  ||
				(null == HttpContext.Cache["Calendar" + CalendarID + "CalendarFormattingArrayList"])   ||
				(null == HttpContext.Cache["Calendar" + CalendarID + "CalendarTextArrayList"]))    { theSyllabus.loadCalendarIntoCache(true, CalendarID, userHash, responseBodyArrayList); }

			CalendarTimeArrayList      = (ArrayList)HttpContext.Cache["Calendar" + CalendarID + "CalendarTimeArrayList"];
			CalendarDateIDArrayList    = (ArrayList)HttpContext.Cache["Calendar" + CalendarID + "CalendarDateIDArrayList"];
			CalendarTypeArrayList      = (ArrayList)HttpContext.Cache["Calendar" + CalendarID + "CalendarTypeArrayList"];
			CalendarTitleArrayList     = (ArrayList)HttpContext.Cache["Calendar" + CalendarID + "CalendarTitleArrayList"];
			CalendarColumnsArrayList   = (ArrayList)HttpContext.Cache["Calendar" + CalendarID + "CalendarColumnsArrayList"];
			CalendarFormattingArrayList = (ArrayList)HttpContext.Cache["Calendar" + CalendarID + "CalendarFormattingArrayList"];
			CalendarTextArrayList      = (ArrayList)HttpContext.Cache["Calendar" + CalendarID + "CalendarTextArrayList"];



			// The syllabus and calendar are walked in parallel. Each BEGINNINGOFSEGMENT entry in
			// the syllabus starts a run of events that is paired with the next DAYOFCLASS entry in
			// the calendar, and the event's date is the time of the class day whose run contains
			// it.
			int totalCalendarItems   = CalendarTimeArrayList.Count;
			int totalSyllabusItems   = EventEventIDArrayList.Count;

			int syllabusItemPosition = -1;
			int calendarItemPosition = -1;

			int eventType_              = -1;
			int currEventEventID        = -1;
			int inEventID               = Convert.ToInt32(strEventID);
			// syllabusPosition is compared with the walking index below, so the walk stops once it
			// has moved past the requested event.
			int syllabusPosition        = WhatSyllabusPositionIsThisEventID(InSyllabusID,
				                                                            inEventID,
				                                                            userHash, responseBodyArrayList);

			bool   calendarItemFound         = false;
			long   calendarTimeMillsSecs     = 0;
			long   timeAttachedToCurrCalItem = -1;
			bool   nextSyllabusItemFound     = false;

			// Moves syllabusItemPosition from -1 to the first BEGINNINGOFSEGMENT; with types
			// [BEGIN, item, BEGIN, item] it stops at 0.
			while (!nextSyllabusItemFound)
			{
				++syllabusItemPosition;
				eventType_ = (int)EventTypeArrayList[syllabusItemPosition];
				if (eventType_ == (int)Serf.eventType.BEGINNINGOFSEGMENT)   { nextSyllabusItemFound = true; }
		        // The last-index test ends the search even when no segment start appears, so
		        // syllabusItemPosition never goes past totalSyllabusItems - 1 in this loop.
		        if (syllabusItemPosition >= (totalSyllabusItems-1))         { nextSyllabusItemFound = true; }
			}

			bool   nextCalendarItemFound     = false;
			// Finds the first DAYOFCLASS calendar entry, or runs to the count when there is none.
			while (!nextCalendarItemFound)
			{
				++calendarItemPosition;
				if (calendarItemPosition >= totalCalendarItems)             { nextCalendarItemFound = true; }

				else
				{
					eventType_ = (int)CalendarTypeArrayList[calendarItemPosition];
					string calendarTitle     = (string)CalendarTitleArrayList[calendarItemPosition];

					if (eventType_ == (int)Serf.eventType.DAYOFCLASS)   { nextCalendarItemFound = true; }
					if (calendarItemPosition == totalCalendarItems)     { nextCalendarItemFound = true; }
				}
			}
			// Steps back one so that the pre-increment at the top of the next loop lands on that
			// DAYOFCLASS entry again instead of skipping it.
			--calendarItemPosition;

			// Each pass moves to the next DAYOFCLASS entry and reads the events of one syllabus
			// segment against that day's time. Trace with syllabus [BEGIN, event 5, BEGIN, event
			// 9], calendar [DAY t1, other, DAY t2], target event 9 and a syllabusPosition of 3.
			// The first pass reads t1, passes event 5 and stops on the BEGIN at index 2. The
			// second pass skips the other entry to reach t2 and matches event 9 at index 3, so
			// calendarTimeMillsSecs becomes t2.
			while (!calendarItemFound)
			{
				++calendarItemPosition;

				if (calendarItemPosition >= totalCalendarItems)      { calendarItemFound = true;  }
				else
				{
					eventType_     = (int)CalendarTypeArrayList[calendarItemPosition];
					// Skips calendar entries that are not DAYOFCLASS; running off the end marks
					// the search finished with no date.
					while ((calendarItemPosition != totalCalendarItems)   &&
				           (eventType_ != ((int)Serf.eventType.DAYOFCLASS)))
					{
						++calendarItemPosition;
						if (calendarItemPosition   >= totalCalendarItems)  { calendarItemFound = true;    }
						else      { eventType_     = (int)CalendarTypeArrayList[calendarItemPosition];  }
					}
				}
				// The search ends without reading a day when no class day remains, when the
				// syllabus has no item after the current one, or when syllabusItemPosition already
				// exceeds syllabusPosition.
				if (calendarItemPosition >= totalCalendarItems)       { calendarItemFound = true;  }
				else if ((syllabusItemPosition+1) >= EventTypeArrayList.Count)   { calendarItemFound = true;  }
				else if (syllabusPosition < syllabusItemPosition)     { calendarItemFound = true;  }

				else
				{
					// The inner walk stops at the next BEGINNINGOFSEGMENT, which then opens the
					// next segment, or at the target event, which also ends the outer loop. If the
					// event is never matched, calendarTimeMillsSecs stays 0, and that 0 is what
					// the lateness step passes to JavaDate.
					timeAttachedToCurrCalItem      = (long)CalendarTimeArrayList[calendarItemPosition];
					bool    readingThroughCalItems = false;
					while (!readingThroughCalItems)
					{
						++syllabusItemPosition;
						eventType_              = (int)EventTypeArrayList[syllabusItemPosition];
						string eventHeading     = (string)EventHeadingArrayList[syllabusItemPosition];
						// A BEGINNINGOFSEGMENT entry closes the current class day without a match;
						// only other entries carry an event ID to compare.
						if (eventType_ == (int)Serf.eventType.BEGINNINGOFSEGMENT)
						{
							      readingThroughCalItems = true;
						}
						else
						{
							currEventEventID     = (int)EventEventIDArrayList[syllabusItemPosition];
							if (currEventEventID == inEventID)
							{
								readingThroughCalItems              = true;
								calendarItemFound                   = true;
								calendarTimeMillsSecs               = timeAttachedToCurrCalItem;

								// The date parts taken here are computed again from
								// calendarTimeMillsSecs in the lateness step, which is where they
								// are used.
								postmarkedDateTime                  = new JavaDate(calendarTimeMillsSecs);
								yearPostmarked                      = postmarkedDateTime.getYear();
								monthPostmarked                     = postmarkedDateTime.getMonth();
								dayOfMonthPostmarked                = postmarkedDateTime.getDate();
							}
						}
					}
				}
			}

			// Each letter grade has an optional substitute label in userHash under keys such as
			// "A+GradeSub".
			string scoreA_Plus    = (string)userHash["A+GradeSub"];
			string scoreA         = (string)userHash["AGradeSub"];
			string scoreA_Minus   = (string)userHash["A-GradeSub"];
			string scoreB_Plus    = (string)userHash["B+GradeSub"];
			string scoreB         = (string)userHash["BGradeSub"];
			string scoreB_Minus   = (string)userHash["B-GradeSub"];
			string scoreC_Plus    = (string)userHash["C+GradeSub"];
			string scoreC         = (string)userHash["CGradeSub"];
			string scoreC_Minus   = (string)userHash["C-GradeSub"];
			string scoreD_Plus    = (string)userHash["D+GradeSub"];
			string scoreD         = (string)userHash["DGradeSub"];
			string scoreD_Minus   = (string)userHash["D-GradeSub"];
			string scoreF         = (string)userHash["FGradeSub"];

		    // sSerfWebDirectoryURL and lateIcon are used only for the late-submission notice.
		    string sSerfWebDirectoryURL = c.sSerfWebDirectoryURL;

			string lateIcon       = (string)userHash["LateIcon"];


			// item draws question-style events in grading mode further down.
			Item   item           = new Item();
			// Every grade label follows the same rule. A missing or empty substitute keeps the
			// default letter. The text "null" in any letter case sets the label to null, so that
			// letter is left out of the menu. Any other text replaces the letter as both option
			// value and caption. For example, "AGradeSub" = "Excellent" yields an option
			// "Excellent", while "NULL" removes the A option.
			string gradeAPlus     = "A+";
			if (null != scoreA_Plus)
			{
				if (scoreA_Plus.CompareTo("") != 0)
				{
					if (scoreA_Plus.ToLower().CompareTo("null") == 0)	{ gradeAPlus     = null; }
					else                                                { gradeAPlus     = scoreA_Plus; }
				}
			}
			string gradeA = "A";
			if (null != scoreA)
			{
				if (scoreA.CompareTo("") != 0)
				{
					if (scoreA.ToLower().CompareTo("null") == 0)	{ gradeA         = null; }
					else                                            { gradeA         = scoreA; }
				}
			}
			string gradeAMinus    = "A-";
			if (null != scoreA_Minus)
			{
				if (scoreA_Minus.CompareTo("") != 0)
				{
					if (scoreA_Minus.ToLower().CompareTo("null") == 0)	{ gradeAMinus    = null; }
					else                                                { gradeAMinus    = scoreA_Minus; }
				}
			}
			string gradeBPlus     = "B+";
			if (null != scoreB_Plus)
			{
				if (scoreB_Plus.CompareTo("") != 0)
				{
					if (scoreB_Plus.ToLower().CompareTo("null") == 0)	{ gradeBPlus     = null; }
					else                                                { gradeBPlus     = scoreB_Plus; }
				}
			}
			string gradeB = "B";
			if (null != scoreB)
			{
				if (scoreB.CompareTo("") != 0)
				{
					if (scoreB.ToLower().CompareTo("null") == 0)	{ gradeB         = null; }
					else                                            { gradeB         = scoreB; }
				}
			}
			string gradeBMinus    = "B-";
			if (null != scoreB_Minus)
			{
				if (scoreB_Minus.CompareTo("") != 0)
				{
					if (scoreB_Minus.ToLower().CompareTo("null") == 0)	{ gradeBMinus    = null; }
					else                                                { gradeBMinus    = scoreB_Minus; }
				}
			}
			string gradeCPlus     = "C+";
			if (null != scoreC_Plus)
			{
				if (scoreC_Plus.CompareTo("") != 0)
				{
					if (scoreC_Plus.ToLower().CompareTo("null") == 0)	{ gradeCPlus     = null; }
					else                                                { gradeCPlus     = scoreC_Plus; }
				}
			}
			string gradeC = "C";
			if (null != scoreC)
			{
				if (scoreC.CompareTo("") != 0)
				{
					if (scoreC.ToLower().CompareTo("null") == 0)	{ gradeC         = null; }
					else                                            { gradeC         = scoreC; }
				}
			}
			string gradeCMinus    = "C-";
			if (null != scoreC_Minus)
			{
				if (scoreC_Minus.CompareTo("") != 0)
				{
					if (scoreC_Minus.ToLower().CompareTo("null") == 0)	{ gradeCMinus    = null; }
					else                                                { gradeCMinus    = scoreC_Minus; }
				}
			}
			string gradeDPlus     = "D+";
			if (null != scoreD_Plus)
			{
				if (scoreD_Plus.CompareTo("") != 0)
				{
					if (scoreD_Plus.ToLower().CompareTo("null") == 0)	{ gradeDPlus     = null; }
					else                                                { gradeDPlus     = scoreD_Plus; }
				}
			}
			string gradeD = "D";
			if (null != scoreD)
			{
				if (scoreD.CompareTo("") != 0)
				{
					if (scoreD.ToLower().CompareTo("null") == 0)	{ gradeD         = null; }
					else                                            { gradeD         = scoreD; }
				}
			}
			string gradeDMinus    = "D-";
			if (null != scoreD_Minus)
			{
				if (scoreD_Minus.CompareTo("") != 0)
				{
					if (scoreD_Minus.ToLower().CompareTo("null") == 0)	{ gradeDMinus    = null; }
					else                                                { gradeDMinus    = scoreD_Minus; }
				}
			}
			string gradeF = "F";
			if (null != scoreF)
			{
				if (scoreF.CompareTo("") != 0)
				{
					if (scoreF.ToLower().CompareTo("null") == 0)	{ gradeF         = null; }
					else                                            { gradeF         = scoreF; }
				}
			}

			// The user ID piece must be numeric for Convert.ToInt32; an empty address from
			// GetEmailAddressForUser suppresses the mailto link below.
			int gradedUserID               = Convert.ToInt32(strGradUserID);
			string gradedEmailAddress      = GetEmailAddressForUser(gradedUserID, userHash, responseBodyArrayList);


			// The page title follows the command's event type; types with no branch here, such as
			// QUESTIONESSAY, get no title.
			if (inteventType == (int)Serf.eventType.WEBLADDER)         { AppendHtmlHeading("Grade a Student's Web Portfolio Submission", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.WEBQUERY)     { AppendHtmlHeading("Grade a Student's Web Query Submission", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.SUBMITFILE)   { AppendHtmlHeading("Grade a Student's Submit File Assignment", true, false, 2, userHash, responseBodyArrayList); }

			else if (inteventType == (int)Serf.eventType.ASSIGNMENT)   { AppendHtmlHeading("Grade an Observational Assignment", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.QUESTIONTRUEFALSE)   { AppendHtmlHeading("Grade a True/False Question", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.QUESTIONMULTICHOICE) { AppendHtmlHeading("Grade a Multiple Choice Question", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.QUESTIONFILLINBLANK) { AppendHtmlHeading("Grade a Fill-In-the-Blank Question", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.QUESTIONSHORTANSWER) { AppendHtmlHeading("Grade a Short Answer Question", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.QUESTIONSLIDER)      { AppendHtmlHeading("Grade a Slider Question", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.EXAMINATION)   { AppendHtmlHeading("Grade an Examination", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.MODULE)        { AppendHtmlHeading("Grade a Strand", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.IMAGEMAP)      { AppendHtmlHeading("Grade an Image Map Item", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.SURVEY)        { AppendHtmlHeading("Grade a Survey", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.DIAGNOSTIC)    { AppendHtmlHeading("Grade a Self-assessment", true, false, 2, userHash, responseBodyArrayList); }
			else if (inteventType == (int)Serf.eventType.PROCESS)       { AppendHtmlHeading("Grade an External Process", true, false, 2, userHash, responseBodyArrayList); }

			// The field frame opened here stays open until just before the form closes at the end
			// of the method.
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			string htmlText                         = "";
			// Assessment-style events (examination, module, survey, diagnostic) are described as
			// already graded, and other types as a form that will assign a grade. Names pass
			// through ConvertHtmlHexCodesToChars before display.
			if ((inteventType == (int)Serf.eventType.EXAMINATION) ||
			    (inteventType == (int)Serf.eventType.MODULE)      ||
			    (inteventType == (int)Serf.eventType.SURVEY)      ||
			    (inteventType == (int)Serf.eventType.DIAGNOSTIC)  )
			{
					// These sentences are appended one per line and read as a single statement:
					// the name, then the Serf name and address, then the grade or the assignment
					// title.
					htmlText = "The student named " + ConvertHtmlHexCodesToChars(gradedUserName, false) + ",";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			else
			{
				htmlText = "This form will assign a grade to the student named " + ConvertHtmlHexCodesToChars(gradedUserName, false) + ",";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}

			// The e-mail address is converted once for the mailto target and once for the visible
			// text.
			htmlText = "whose Serf name is " + ConvertHtmlHexCodesToChars(gradedUserSerfName, false);
			if (gradedEmailAddress.CompareTo("") != 0)
			{
				htmlText += " and e-mail address is <a href=\"mailto:" +
							ConvertHtmlHexCodesToChars(gradedEmailAddress, false) + "\">" +
							ConvertHtmlHexCodesToChars(gradedEmailAddress, false) + "</a>";
			}
			htmlText += ",";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);

			// For the four assessment types the sentence names the newest Records grade, or an
			// italic incomplete marker when it is empty. The marker replaces grade itself, so it
			// is also the value later matched against the menu options. Other types just name the
			// assignment.
			if (inteventType == (int)Serf.eventType.EXAMINATION)
			{
				if (grade.Length < 1) { grade = "<i>incomplete</i>"; }
				htmlText = "got a grade of " + grade + " on the exam entitled:";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				htmlText = "<i>" + ConvertHtmlHexCodesToChars(heading, false) + "</i>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			else if (inteventType == (int)Serf.eventType.MODULE)
			{
				if (grade.Length < 1) { grade = "<i>incomplete</i>"; }
				htmlText = "got a grade of " + grade + " on the strand entitled:";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				htmlText = "<i>" + ConvertHtmlHexCodesToChars(heading, false) + "</i>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			else if (inteventType == (int)Serf.eventType.SURVEY)
			{
				if (grade.Length < 1) { grade = "<i>incomplete</i>"; }
				htmlText = "got a grade of " + grade + " on the survey entitled:";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				htmlText = "<i>" + ConvertHtmlHexCodesToChars(heading, false) + "</i>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			else if (inteventType == (int)Serf.eventType.DIAGNOSTIC)
			{
				if (grade.Length < 1) { grade = "<i>incomplete</i>"; }
				htmlText = "got a grade of " + grade + " on the self-assessment entitled:";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				htmlText = "<i>" + ConvertHtmlHexCodesToChars(heading, false) + "</i>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			else
			{
				htmlText = "for the <i>" + ConvertHtmlHexCodesToChars(heading, false) + "</i> assignment:";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}

			// Assessment types get a link to the matching Inspect page carrying strRestOfCommand,
			// plus a hidden, empty Answer field in place of the assignment text.
			if (inteventType == (int)Serf.eventType.EXAMINATION)
			{
				AppendHtmlBreak(responseBodyArrayList);
				htmlText = "You may <a href=\"http://" +
				           c.sMyIPAddress +
						   "/Default.aspx?InspectExam" + HttpUtility.HtmlAttributeEncode(strRestOfCommand) +
						   "\">inspect the exam</a> the student took";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				htmlText = "to get this grade, complete with answers, feedbacks, and comments.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlField(null, (int)Serf.fieldType.ANYTHING, "Answer", "", 0, 0, false, responseBodyArrayList);
			}
			else if (inteventType == (int)Serf.eventType.MODULE)
			{
				AppendHtmlBreak(responseBodyArrayList);
				htmlText = "You may <a href=\"http://" +
				           c.sMyIPAddress +
						   "/Default.aspx?InspectStrand" + strRestOfCommand +
						   "\">inspect the strand</a> in which the";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				htmlText = "student received this grade, complete with answers, feedbacks, and comments.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlField(null, (int)Serf.fieldType.ANYTHING, "Answer", "", 0, 0, false, responseBodyArrayList);
			}
			else if (inteventType == (int)Serf.eventType.SURVEY)
			{
				AppendHtmlBreak(responseBodyArrayList);
				htmlText = "You may <a href=\"http://" +
				           c.sMyIPAddress +
						   "/Default.aspx?InspectSurvey" + strRestOfCommand +
						   "\">inspect the survey</a> in which the";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				htmlText = "student received this grade, complete with answers, feedbacks, and comments.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlField(null, (int)Serf.fieldType.ANYTHING, "Answer", "", 0, 0, false, responseBodyArrayList);
			}
			else if (inteventType == (int)Serf.eventType.DIAGNOSTIC)
			{
				AppendHtmlBreak(responseBodyArrayList);
				htmlText = "You may <a href=\"http://" +
				           c.sMyIPAddress +
						   "/Default.aspx?InspectDiagnostic" + strRestOfCommand +
						   "\">inspect the self-assessment</a> in which the";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				htmlText = "student received this grade, complete with answers, feedbacks, and comments.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlField(null, (int)Serf.fieldType.ANYTHING, "Answer", "", 0, 0, false, responseBodyArrayList);
			}
			else
			{
				// Other types show the event itself in a 580-wide borderless table shaded with
				// fillColor1.
				BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "580", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				                   0, "", fillColor1);
				// Text-based assignments show the event text. Text starting with the
				// eight-character marker "~~file~~" has the marker cut off and the remainder
				// expanded through GetSegmentsFromLongStringIntoString; otherwise Serf special
				// codes in the text are replaced.
				if (inteventType == ((int)Serf.eventType.WEBLADDER)           ||
				    inteventType == ((int)Serf.eventType.WEBQUERY)            ||
				    inteventType == ((int)Serf.eventType.SUBMITFILE)          ||
				    inteventType == ((int)Serf.eventType.ASSIGNMENT)          )
				{
					if (eventText.StartsWith("~~file~~"))
					{
						htmlText = GetSegmentsFromLongStringIntoString(eventText.Substring(8), true, userHash, responseBodyArrayList);
					}
					else
					{
						htmlText  = ReplaceSerfSpecialCodesInText(eventText, userHash, responseBodyArrayList);
					}

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					               htmlText, false, responseBodyArrayList);
				}
				// Question-style items and image maps are drawn by Item.HtmlDisplayItem in
				// DISPLAYforGRADE mode. Every type outside this list, including the text-based
				// ones above, also gets the hidden empty Answer field.
				if (    inteventType == ((int)Serf.eventType.IMAGEMAP)               ||
				        inteventType == ((int)Serf.eventType.PROCESS)                ||
				        inteventType == ((int)Serf.eventType.QUESTIONTRUEFALSE)      ||
					    inteventType == ((int)Serf.eventType.QUESTIONMULTICHOICE)    ||
					    inteventType == ((int)Serf.eventType.QUESTIONFILLINBLANK)    ||
					    inteventType == ((int)Serf.eventType.QUESTIONSHORTANSWER)    ||
					    inteventType == ((int)Serf.eventType.QUESTIONSLIDER)         ||
					    inteventType == ((int)Serf.eventType.QUESTIONESSAY))
				{
					// syllabusItemPosition is passed as text; after a successful match in the
					// calendar walk it is the event's index in the cached syllabus lists.
					string sSyllabusPosition  = "" + syllabusItemPosition;
					item.HtmlDisplayItem(eventText,
					                     c.DISPLAYforGRADE,
					                     0,
					                     0,
					                     sSyllabusPosition,
					                     strEventID,
					                     "",
					                     "",
					                     "",
					                     "",
					                     "",
					                     "",
					                     userHash, responseBodyArrayList);
				}
				else
				{
					AppendHtmlField(null, (int)Serf.fieldType.ANYTHING, "Answer", "", 0, 0, false, responseBodyArrayList);
				}
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}

			// Earlier attempts are listed only when there are at least two records. The loop stops
			// before the last index because the newest attempt is shown separately below; with
			// three records, attempts 0 and 1 are listed.
			if (gradeAL.Count > 1)
			{
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				htmlText = "You graded this assignment before and gave the student a chance to try for a higher grade.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

				for ( int i = 0; i < gradeAL.Count - 1; i++ )
				{
						string whenSubmittedString;
						// A blank DateTime shows as "(no date)"; any other text must parse as a
						// long number of milliseconds for SerfDateString.
						string sWhenSubmittedMS   = (string)dateTimeAL[i];
						long   lWhenSubmittedMS   = (long)-1;
						if (sWhenSubmittedMS.Trim().Length > 0) { lWhenSubmittedMS = Convert.ToInt64(sWhenSubmittedMS.Trim()); }
						if (lWhenSubmittedMS != (long)-1)       { whenSubmittedString = SerfDateString(lWhenSubmittedMS, false, true); }
						else                                    { whenSubmittedString = "(no date)"; }

					// Only web queries repeat each earlier answer, and its FormatAns value picks
					// the rendering. "1" escapes markup and keeps line breaks, "2" wraps to 68
					// columns and escapes inside pre tags, and any other value, such as "3", is
					// inserted as HTML. These match the three Format radio buttons offered for
					// comments.
					if ((inteventType == (int)Serf.eventType.WEBQUERY))
					{
						htmlText = "On " + whenSubmittedString + " the student submitted the answer:";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);

						BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "580", fillColor1, responseBodyArrayList);
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				                           1, "", null);
						htmlText = (string)ansAL[i];
						// An earlier answer may also be a "~~file~~" reference, expanded from its
						// segments before formatting.
						if (htmlText.StartsWith("~~file~~"))
						{
							htmlText = GetSegmentsFromLongStringIntoString(htmlText.Substring(8), false, userHash, responseBodyArrayList);
						}
						htmlText = ConvertHtmlHexCodesToChars(htmlText, false);
						string currFormat = (string)ansfdbkFormatAL[i];
						if (currFormat.Equals("1")) 		        { htmlText = FormatAsciiForHtmlAppearance(EscapeHtmlMarkup(htmlText), true, true);  }
						else if (currFormat.Equals("2")) 		    { htmlText = ReformatStringSoLongestLineIsLimitedInLength(68, htmlText, false, userHash, responseBodyArrayList);
							                                          htmlText = "<pre>" + EscapeHtmlMarkup(htmlText) + "</pre>";               }
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						               htmlText, false, responseBodyArrayList);
		 				ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
						ConcludeHtmlTable(responseBodyArrayList, true);
					}

					// Feedback of one character or less is treated as none, and the sentence then
					// ends with a period. Longer feedback is shown in its own table, with its
					// FormatFdbk value choosing among the same three renderings.
					string currGrade  = (string)gradeAL[i];
					if (null == currGrade)   { currGrade = "(no grade)"; }
					htmlText = "To the answer submitted " + whenSubmittedString +
								" you gave a grade of " + currGrade;
					string currFeedback  = (string)feedbackAL[i];
				    if ((currFeedback != null) && (currFeedback.Length > 1))
					{
						htmlText = htmlText + " and commented:";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
						BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "580", fillColor1, responseBodyArrayList);
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				                           1, "", null);
						htmlText = currFeedback;
						if (htmlText.StartsWith("~~file~~"))
						{
							htmlText = GetSegmentsFromLongStringIntoString(htmlText.Substring(8), false, userHash, responseBodyArrayList);
						}
						htmlText = ConvertHtmlHexCodesToChars(htmlText, false);
						string currFormat2  = (string)formatAL[i];
						if (currFormat2.Equals("1")) 		        { htmlText = FormatAsciiForHtmlAppearance(htmlText, true, true); }
						else if (currFormat2.Equals("2")) 		    { htmlText = ReformatStringSoLongestLineIsLimitedInLength(68, htmlText, false, userHash, responseBodyArrayList);
							                                          htmlText = "<pre>" + htmlText + "</pre>";               }
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						               htmlText, false, responseBodyArrayList);
		 				ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
						ConcludeHtmlTable(responseBodyArrayList, true);
					}
					else
					{
						htmlText = htmlText + ".";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
					}
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				}
			}

			if (inteventType == ((int)Serf.eventType.WEBLADDER))
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The URL submitted by the student is:", true, responseBodyArrayList);
				BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "", fillColor1, responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				                   2, "", null);

				string commentary = "";
				if (null != gradedAnswerNewest)
				{
					if (gradedAnswerNewest.StartsWith("~~file~~"))
					{
						gradedAnswerNewest = GetSegmentsFromLongStringIntoString(gradedAnswerNewest.Substring(8), false, userHash, responseBodyArrayList);
					}

					int commentaryIndex = gradedAnswerNewest.IndexOf("~~Commentary~~");
					if (commentaryIndex != -1)
					{
						// Adding 14 skips the marker itself, so the commentary begins at the
						// character after it.
						commentary = gradedAnswerNewest.Substring(commentaryIndex + 14);
						gradedAnswerNewest = "" + gradedAnswerNewest.Substring(0, commentaryIndex);
					}

					gradedAnswerNewest = ConvertHtmlHexCodesToChars(gradedAnswerNewest, false);
				}
				// An absolute http or https URL becomes a link opening in a new window, encoded
				// for both the attribute and the text; anything else is shown as encoded text.
				if ((gradedAnswerNewest == null) || (gradedAnswerNewest.CompareTo("") == 0))
				{
					htmlText =  "The student hasn't submitted anything yet.";
				}
				else if (IsWebLinkUrl(gradedAnswerNewest))
				{
					htmlText =  "<a href=\"" + HttpUtility.HtmlAttributeEncode(gradedAnswerNewest.Trim()) + "\" target=\"_blank\">" +
					            HttpUtility.HtmlEncode(gradedAnswerNewest) +
				                "</a>";
				}
				else
				{
					htmlText =  HttpUtility.HtmlEncode(gradedAnswerNewest);
				}

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				               htmlText, true, responseBodyArrayList);
 				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);

			    // The commentary block appears only when IsTrackingSetForEvent reports true for
			    // this event and syllabus. The commentary is formatted by the newest answer's
			    // FormatAns value, in the same three ways as answers.
			    bool trackingThisEvent = IsTrackingSetForEvent(strEventID, InSyllabusID, userHash, responseBodyArrayList);
				if (trackingThisEvent)
				{
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					               "The student submitted the following commentary regarding this assignment:", true, responseBodyArrayList);
					// An empty commentary is replaced by a fixed message, which is shown without
					// formatting.
					if (commentary.Length == 0)
					{
						commentary =  "The student hasn't written a commentary.";
					}
					else
					{
						commentary = ConvertHtmlHexCodesToChars(commentary, false);
						if (gradedFormatAnsNewest.Equals("1")) 	    { commentary = FormatAsciiForHtmlAppearance(EscapeHtmlMarkup(commentary), true, true);                              }
						else if (gradedFormatAnsNewest.Equals("2"))	{ commentary = ReformatStringSoLongestLineIsLimitedInLength(68, commentary, false, userHash, responseBodyArrayList);
						                                      commentary = "<pre>" + EscapeHtmlMarkup(commentary) + "</pre>";                                                   }
					}

					BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "", fillColor1, responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
			                           1, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					               commentary, false, responseBodyArrayList);
	 				ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
				 }
			}
			else
			 if (inteventType == ((int)Serf.eventType.WEBQUERY))
			{
				// Web queries show the newest answer, labelled "most recent" when earlier attempts
				// exist, with the three-way FormatAns rendering used for earlier answers.
				htmlText = "The ";
				if (gradeAL.Count > 1) { htmlText += "most recent "; }
				htmlText += "answer submitted by the student is: ";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, false, responseBodyArrayList);
				BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "580", fillColor1, responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				                   1, "", null);
				// The not-submitted message skips expansion and formatting; a real answer is
				// expanded, hex-converted and formatted.
				if ((gradedAnswerNewest == null) || (gradedAnswerNewest.CompareTo("") == 0))
				{
					gradedAnswerNewest =  "The student hasn't submitted anything yet.";
				}
				else
				{
					if (gradedAnswerNewest.StartsWith("~~file~~"))
					{
						gradedAnswerNewest = GetSegmentsFromLongStringIntoString(gradedAnswerNewest.Substring(8), false, userHash, responseBodyArrayList);
					}
					gradedAnswerNewest = ConvertHtmlHexCodesToChars(gradedAnswerNewest, false);
					if (gradedFormatAnsNewest.Equals("1")) 	       { gradedAnswerNewest = FormatAsciiForHtmlAppearance(EscapeHtmlMarkup(gradedAnswerNewest), true, true); }
					else if (gradedFormatAnsNewest.Equals("2")) 	{ gradedAnswerNewest = ReformatStringSoLongestLineIsLimitedInLength(68, gradedAnswerNewest, false, userHash, responseBodyArrayList);
						                                              gradedAnswerNewest = "<pre>" + EscapeHtmlMarkup(gradedAnswerNewest) + "</pre>";                                                       }
				}

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				               gradedAnswerNewest, false, responseBodyArrayList);
 				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}
			else
			 if  (inteventType == ((int)Serf.eventType.SUBMITFILE))
			{
				// Submitted files use the same commentary split as portfolios, after any
				// "~~file~~" answer has been expanded.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The answer submitted by the student is: ", true, responseBodyArrayList);
				BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "580", fillColor1, responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				                   1, "", null);
				if (null != gradedAnswerNewest)
				{
					if (gradedAnswerNewest.StartsWith("~~file~~"))
					{
						gradedAnswerNewest = GetSegmentsFromLongStringIntoString(gradedAnswerNewest.Substring(8), false, userHash, responseBodyArrayList);
					}
				}

				string commentary = "";
				if (null != gradedAnswerNewest)
				{
					int commentaryIndex = gradedAnswerNewest.IndexOf("~~Commentary~~");
					if (commentaryIndex != -1)
					{
						commentary = gradedAnswerNewest.Substring(commentaryIndex + 14);
						gradedAnswerNewest = "" + gradedAnswerNewest.Substring(0, commentaryIndex);
					}
					gradedAnswerNewest = ConvertHtmlHexCodesToChars(gradedAnswerNewest, false);
				}

				if ((gradedAnswerNewest == null) || (gradedAnswerNewest.CompareTo("") == 0))
				{
					htmlText =  "The student hasn't submitted anything yet.";
				}
				else
				{
					htmlText =  "<a href=\"" + gradedAnswerNewest + "\" target=\"_blank\">" + gradedAnswerNewest +
				                "</a>";
				}

				// The message replaces a missing answer, so the "~~~" search below always has a
				// string to search.
				if ((gradedAnswerNewest == null) || (gradedAnswerNewest.CompareTo("") == 0))
				{
					gradedAnswerNewest =  "The student hasn't submitted anything yet.";
				}

				// When the answer contains "~~~", the text before it is taken as the file name. It
				// is replaced by a GetSubmittedFile link whose query repeats the course, syllabus,
				// user and event IDs joined by dots, followed by the extension from
				// GetOriginalFilenameExtensionForEvent. For "essay.doc~~~rest" the link text is
				// "essay.doc".
				int tildesLoc = gradedAnswerNewest.IndexOf("~~~");
				if (tildesLoc != -1)
				{
					string fileName = gradedAnswerNewest.Substring(0, tildesLoc);
					gradedAnswerNewest = "<a href=\"http://" +
								   c.sMyIPAddress +
						           "/Default.aspx?GetSubmittedFile" +
						           strCourseID + "." + strSyllabusID + "." + strGradUserID + "." + strEventID + "." +
				                   GetOriginalFilenameExtensionForEvent(strGradUserID, strCourseID, strSyllabusID, strEventID, userHash, responseBodyArrayList) +
				                   "\"" + " target=\"_blank\">" + fileName + "</a>";
				}

				// The answer, the file link or the not-submitted message is shown through
				// ConvertHtmlHexCodesToChars and FormatAsciiForHtmlAppearance.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				               FormatAsciiForHtmlAppearance(
				               ConvertHtmlHexCodesToChars(gradedAnswerNewest, false), true, true),
				               false, responseBodyArrayList);
 				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);

			    bool trackingThisEvent = IsTrackingSetForEvent(strEventID, InSyllabusID, userHash, responseBodyArrayList);
				if (trackingThisEvent)
				{
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					               "The student submitted the following commentary regarding this assignment:", true, responseBodyArrayList);
					if (commentary.Length == 0)
					{
						commentary =  "The student hasn't written a commentary.";
					}
					else
					{
						commentary = ConvertHtmlHexCodesToChars(commentary, false);
						if (gradedFormatAnsNewest.Equals("1")) 	    { commentary = FormatAsciiForHtmlAppearance(EscapeHtmlMarkup(commentary), true, true);                              }
						else if (gradedFormatAnsNewest.Equals("2"))	{ commentary = ReformatStringSoLongestLineIsLimitedInLength(68, commentary, false, userHash, responseBodyArrayList);
						                                      commentary = "<pre>" + EscapeHtmlMarkup(commentary) + "</pre>";                                                   }
					}

					BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "", fillColor1, responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
			                           1, "", null);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					               commentary, false, responseBodyArrayList);
	 				ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
				 }
			}
			else
			 if  (inteventType == ((int)Serf.eventType.IMAGEMAP) ||
				  (inteventType == ((int)Serf.eventType.QUESTIONTRUEFALSE))     ||
				  (inteventType == ((int)Serf.eventType.QUESTIONMULTICHOICE))   ||
				  (inteventType == ((int)Serf.eventType.QUESTIONFILLINBLANK))   ||
				  (inteventType == ((int)Serf.eventType.QUESTIONSHORTANSWER))   ||
				  (inteventType == ((int)Serf.eventType.QUESTIONSLIDER))        ||
				  (inteventType == ((int)Serf.eventType.QUESTIONESSAY))         ) {
				// Image maps and question types show the newest answer as text with line breaks
				// kept; a missing answer is replaced by the not-submitted message first.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The answer submitted by the student is: ", true, responseBodyArrayList);
				BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 5, 0, "580", fillColor1, responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				                   1, "", null);
				if ((gradedAnswerNewest == null) || (gradedAnswerNewest.CompareTo("") == 0))
				{
					gradedAnswerNewest =  "The student hasn't submitted anything yet.";
				}
				// A "~~file~~" answer is expanded from its stored segments before display; other
				// answers are shown directly.
				if (gradedAnswerNewest.StartsWith("~~file~~"))
				{
					string htmlTextTemp = gradedAnswerNewest.Substring(8);
					htmlText  = GetSegmentsFromLongStringIntoString(htmlTextTemp, false, userHash, responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
		                           FormatAsciiForHtmlAppearance(ConvertHtmlHexCodesToChars(htmlText, false), true, true),
		                           false, responseBodyArrayList);
				}
				else
				{
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
		                           FormatAsciiForHtmlAppearance(ConvertHtmlHexCodesToChars(gradedAnswerNewest, false), true, true),
		                           false, responseBodyArrayList);
				}
 				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}

			// Lateness is checked for every type but ASSIGNMENT, and only when the event has a
			// positive Deadline and the newest record has a DateTime. The cutoff is built from the
			// class-day date with the day advanced by Deadline + 1, and the postmark is the newest
			// record's milliseconds. With a class day on the 10th and Deadline 3, the cutoff is
			// built as day 14.
			if (    inteventType != ((int)Serf.eventType.ASSIGNMENT) &&
			        deadline > 0 &&
			        dateTime.CompareTo("") != 0)
			{
				// dateTime is the newest record's DateTime text; Convert.ToInt64 needs it to be a
				// plain number of milliseconds.
				whenPostmarkedMilliSecs = Convert.ToInt64(dateTime);
		  	    JavaDate whenPostmarkedJD   = new JavaDate(whenPostmarkedMilliSecs);
				postmarkedDateTime          = new JavaDate(calendarTimeMillsSecs);
				yearPostmarked              = postmarkedDateTime.getYear();
				monthPostmarked             = postmarkedDateTime.getMonth();
				dayOfMonthPostmarked        = postmarkedDateTime.getDate();

				JavaDate currDeadline     = new JavaDate(yearPostmarked, monthPostmarked,
				                                         dayOfMonthPostmarked + deadline + 1);

				datetimeOfExpiration      = currDeadline.getTime();
				// Only a postmark strictly after the cutoff's getTime() value counts as late; one
				// equal to it is on time.
				if (whenPostmarkedMilliSecs > datetimeOfExpiration)
				{
					// DaysSinceBaseline measures from the cutoff to the postmark, and "day" gets
					// an s only for counts above one. The notice is a syllabus icon row built from
					// the LateIcon image on fillColor3.
					int daysLate                = DaysSinceBaseline(datetimeOfExpiration, whenPostmarkedMilliSecs);
					htmlText = "This assignment was submitted " + daysLate + " day";
					if (daysLate > 1) { htmlText += "s";  }
					htmlText += " late.";
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
					BeginHtmlSizedTable(true, (int)Serf.borderType.NONE, 0, 2, 0, "", "ffffff", responseBodyArrayList);
					theSyllabus.appendSyllabusIconTextTableRow(userHash, responseBodyArrayList,
					                                           sSerfWebDirectoryURL, lateIcon, null, "LateIconAltText", htmlText, fillColor3);
					ConcludeHtmlTable(responseBodyArrayList, true);
				}
			}

			// Everything from here to ConcludeHtmlForm is posted to SubmitGrade: the Text comment,
			// the Format choice, LetterGrade, Percent, Retry and EventCode fields.
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?SubmitGrade", responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			               "If you want to leave a comment for the student regarding this assignment,", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "you may do so in the box below.", true, responseBodyArrayList);

			// The comment box starts with the newest record's feedback, expanded from a "~~file~~"
			// reference and hex-converted, so regrading edits the existing comment.
			if (feedback.StartsWith("~~file~~"))
			{
				feedback = GetSegmentsFromLongStringIntoString(feedback.Substring(8), false, userHash, responseBodyArrayList);
			}
			feedback                                = ConvertHtmlHexCodesToChars(feedback, false);
			htmlText                                = feedback;
			// The comment box is posted as Text and drawn six rows by 70 columns.
			AppendHtmlTextArea("Text", 6, 70, htmlText, true, false, userHash, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			               "In what format do you want your comment to flow onto the screen?", true, responseBodyArrayList);
			// The Format radio whose value equals the newest FormatFdbk is checked: "1", "2" and
			// "3" stand for plain text, preformatted and HTML. gradedFormatFdbkNewest is "3"
			// unless a row set it.
			BeginHtmlSizedTable(true, (int)Serf.borderType.EVERYONE, 0, 1, 0, "", fillColor3, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				               1, "", null);
				bool bIsThisChecked     = false;
				if (gradedFormatFdbkNewest.Equals("1")) { bIsThisChecked = true; }
			AppendHtmlRadioButton("Format", "1", bIsThisChecked,
			                        "Plain text (preserves carriage returns)", responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				               1, "", null);
				bIsThisChecked     = false;
				if (gradedFormatFdbkNewest.Equals("2")) { bIsThisChecked = true; }
			AppendHtmlRadioButton("Format", "2", bIsThisChecked,
			                        "Preformatted (preserves all formatting)", responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, (int)Serf.alignType.CENTER,
				               1, "", null);
				bIsThisChecked     = false;
				if (gradedFormatFdbkNewest.Equals("3")) { bIsThisChecked = true; }
			AppendHtmlRadioButton("Format", "3", bIsThisChecked,
			                        "HTML (ignores carriage returns)", responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);

			if (inteventType == ((int)Serf.eventType.EXAMINATION))
			{
				htmlText = "You can adjust the grade the student got on this exam if you wish.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			else if (inteventType == ((int)Serf.eventType.MODULE))
			{
				htmlText = "You can adjust the grade the student got in this strand if you wish.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			else if (inteventType == ((int)Serf.eventType.SURVEY))
			{
				htmlText = "You can adjust the grade the student got in this survey if you wish.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			else if (inteventType == ((int)Serf.eventType.DIAGNOSTIC))
			{
				htmlText = "You can adjust the grade the student got in this self-assessment if you wish.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			}
			// Both menus are posted; the text tells the grader to pick from one of them.
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			               "Use either the Letter Grade menu or the Percent menu to select the grade you want to assign.", true, responseBodyArrayList);
			// Letter options run in order from A+ to F, skipping labels set to null, and each is
			// preselected when doesStringMatch matches it with the newest grade. "0" is the
			// placeholder entry and "U" ungrades.
			BeginHtmlDropdownMenu("LetterGrade", 1, responseBodyArrayList);
			AppendHtmlDropdownMenu("0", "Letter Grade", false, responseBodyArrayList);
			if (null != gradeAPlus) {
				AppendHtmlDropdownMenu(gradeAPlus, gradeAPlus, doesStringMatch(grade, gradeAPlus),
				                       responseBodyArrayList);
			}
				if (null != gradeA) {
				AppendHtmlDropdownMenu(gradeA, gradeA, doesStringMatch(grade, gradeA),
				                       responseBodyArrayList);
			}
			if (null != gradeAMinus) {
				AppendHtmlDropdownMenu(gradeAMinus, gradeAMinus, doesStringMatch(grade, gradeAMinus),
				                       responseBodyArrayList);
			}
			if (null != gradeBPlus) {
				AppendHtmlDropdownMenu(gradeBPlus, gradeBPlus, doesStringMatch(grade, gradeBPlus),
				                       responseBodyArrayList);
			}
			if (null != gradeB) {
				AppendHtmlDropdownMenu(gradeB, gradeB, doesStringMatch(grade, gradeB),
				                       responseBodyArrayList);
			}
			if (null != gradeBMinus) {
				AppendHtmlDropdownMenu(gradeBMinus, gradeBMinus, doesStringMatch(grade, gradeBMinus),
				                       responseBodyArrayList);
			}
			if (null != gradeCPlus) {
				AppendHtmlDropdownMenu(gradeCPlus, gradeCPlus, doesStringMatch(grade, gradeCPlus),
				                       responseBodyArrayList);
			}
			if (null != gradeC) {
				AppendHtmlDropdownMenu(gradeC, gradeC, doesStringMatch(grade, gradeC),
				                       responseBodyArrayList);
			}
			if (null != gradeCMinus) {
				AppendHtmlDropdownMenu(gradeCMinus, gradeCMinus, doesStringMatch(grade, gradeCMinus),
				                       responseBodyArrayList);
			}
			if (null != gradeDPlus) {
				AppendHtmlDropdownMenu(gradeDPlus, gradeDPlus, doesStringMatch(grade, gradeDPlus),
				                       responseBodyArrayList);
			}
			if (null != gradeD) {
				AppendHtmlDropdownMenu(gradeD, gradeD, doesStringMatch(grade, gradeD),
				                       responseBodyArrayList);
			}
			if (null != gradeDMinus) {
				AppendHtmlDropdownMenu(gradeDMinus, gradeDMinus, doesStringMatch(grade, gradeDMinus),
				                       responseBodyArrayList);
			}
			if (null != gradeF) {
				AppendHtmlDropdownMenu(gradeF, gradeF, doesStringMatch(grade, gradeF),
				                       responseBodyArrayList);
			}
			AppendHtmlDropdownMenu("U", "Ungrade", false,
				                       responseBodyArrayList);
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			               "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
			// The percent menu offers 101 values, from 100 down to 0, each preselected the same
			// way, so a stored grade of "85" can select the 85 entry. "-1" is its placeholder and
			// "U" ungrades.
			BeginHtmlDropdownMenu("Percent", 1, responseBodyArrayList);
			AppendHtmlDropdownMenu("-1", "Percent", false, responseBodyArrayList);
			int i_0_100  = -1;
			for (int i2 = 100; i2 >= 0; i2--)
			{
				i_0_100       = i2;
				AppendHtmlDropdownMenu(i_0_100.ToString(), i_0_100.ToString(), doesStringMatch(grade, i_0_100.ToString()),
					                       responseBodyArrayList);
			}
			AppendHtmlDropdownMenu("U", "Ungrade", false,
				                       responseBodyArrayList);
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// Only portfolio, web query and submit-file events offer another try, and the checkbox
			// is checked when the newest record's Retry is 1. Other types post a hidden Retry of
			// "0".
			if ((inteventType == ((int)Serf.eventType.WEBLADDER))   ||
				(inteventType == ((int)Serf.eventType.WEBQUERY))    ||
				(inteventType == ((int)Serf.eventType.SUBMITFILE)))
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				               "If you're giving a low grade, do you want to grant the student a chance", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				               "to revise the assignment and try for a higher grade?", true, responseBodyArrayList);
				bIsThisChecked     = false;
				if (retry == 1) { bIsThisChecked = true; }
				AppendHtmlCheckbox("Retry", "1", bIsThisChecked, "Give the student another try", false, responseBodyArrayList);
			}
			else
			{
				AppendHtmlField(null, (int)Serf.fieldType.ANYTHING, "Retry", "0", 0, 0, false, responseBodyArrayList);
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        "Click the Grade button to record the student's grade.", true, responseBodyArrayList);
			// EventCode carries strRestOfCommand, so the submit handler receives the same IDs and
			// type this form was built for.
			AppendHtmlField(null, (int)Serf.fieldType.ANYTHING, "EventCode", strRestOfCommand, 0, 0, false, responseBodyArrayList);
			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
			AppendHtmlSubmitButton("Grade", false,
			                        responseBodyArrayList);
			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
			htmlText = "";
			// Question and assessment types get an ItemAnalysis1 link ahead of the gradebook link.
			// Its query holds the event ID, event type, user, course and syllabus joined by dots.
			if ((inteventType == ((int)Serf.eventType.QUESTIONTRUEFALSE))    ||
			    (inteventType == ((int)Serf.eventType.QUESTIONMULTICHOICE))  ||
			    (inteventType == ((int)Serf.eventType.QUESTIONFILLINBLANK))  ||
			    (inteventType == ((int)Serf.eventType.QUESTIONSHORTANSWER))  ||
			    (inteventType == ((int)Serf.eventType.QUESTIONSLIDER))       ||
			    (inteventType == ((int)Serf.eventType.QUESTIONESSAY))        ||
			    (inteventType == ((int)Serf.eventType.IMAGEMAP))             ||
			    (inteventType == ((int)Serf.eventType.EXAMINATION))          ||
			    (inteventType == ((int)Serf.eventType.MODULE))               ||
			    (inteventType == ((int)Serf.eventType.SURVEY))               ||
			    (inteventType == ((int)Serf.eventType.DIAGNOSTIC))           )
			{
			htmlText += "<a href=\"http://" +
				           c.sMyIPAddress +
						   "/Default.aspx?ItemAnalysis1." + strEventID + "." +
			               strEventType +
						   "." + strGradUserID + "." +
			               strCourseID + "." + strSyllabusID +
						   "\">Item analysis</a> | ";
			}
			// The gradebook link lists grades for this student in this course and syllabus,
			// opening in a new window unless NoChildWindowsInGradebook was "yes".
			htmlText += "<a href=\"http://" +
				           c.sMyIPAddress +
						   "/Default.aspx?ListGradesFor" + strGradUserID + "." +
			               strCourseID + "." + strSyllabusID +
						   "\"";
			if (bOpenNewGradeWindow) { htmlText += " target=\"_blank\"";  }
			htmlText           += ">Return to the gradebook</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlText, true, responseBodyArrayList);
			// The field frame opened before the form is closed first, then the form; the user's
			// option links follow outside both.
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar,
			                                      responseBodyArrayList);
		}

		/// <summary>
		/// Trims the value and accepts it only as an absolute URI with the http or https scheme, so
		/// a bare host name without a scheme, or a mailto or ftp address, gives false. The caller
		/// checks for null first, since Trim needs an instance.
		/// </summary>
		private static bool IsWebLinkUrl(string value)
		{
			Uri uri;
			if (!Uri.TryCreate(value.Trim(), UriKind.Absolute, out uri)) { return false; }
			return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
		}

		/// <summary>
		/// Returns the parsed integer rewritten in plain decimal form, or the SQL keyword NULL when
		/// parsing fails, so only digits and an optional sign reach the query text. "042" becomes
		/// "42", and " 7 " becomes "7" because Int32.TryParse allows surrounding white space. "7;x"
		/// becomes "NULL", which compares as unknown in SQL and so matches no row.
		/// </summary>
		private static string ToSqlInteger(string value)
		{
			int parsed;
			if (Int32.TryParse(value, out parsed)) { return parsed.ToString(); }
			return "NULL";
		}
	}
}
