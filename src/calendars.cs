/*
 * Renders and handles the pages for shared course calendars, kept in the CalendarIndex and
 * Calendars tables, and for each user's personal calendar, kept in UserCalendars. Form methods
 * write HTML into responseBodyArrayList and post to Default.aspx command URLs named after the
 * handler methods here, such as createCalendar or insertDateClass. Those handlers read fields from
 * the HttpRequest stored in userHash, check them, build SQL text and run it through the inherited
 * Submit helpers. userHash also carries per-request state: the connected calendar, the user's ID
 * and type, the command string and colour settings. Every change to a course calendar reloads its
 * cached date lists through Syllabus.loadCalendarIntoCache, and editCalendar then redraws from
 * that cache with a jump anchor at the changed date. Personal pages all go through
 * displayPersonalCalendar, which draws list, week, month or reminder layouts from one sorted
 * query.
 */
using System;
using System.Collections;
using System.Xml;
using System.Data.SqlClient;
using System.Web;
using System.Security.Cryptography;
using System.IO;

namespace Serf {
	/// <summary>
	/// Keeps no fields of its own. Every receiver-less helper it calls, such as AppendHtmlText or
	/// SubmitSqlExecuteReader, is inherited from Utility, so each method works only on the userHash
	/// and response list it is handed. Dates are stored as text holding JavaDate millisecond times.
	/// </summary>
	public class Calendars : Utility {
		public Calendars() {
		}
		// Keep only a whole number for pasting into sql; anything else becomes empty.
		private static string ToSqlInteger(string sValue) {
			long lValue;
			// long.TryParse allows an optional sign and surrounding whitespace, so " 42 " becomes
			// "42" and "-3" stays "-3". Text such as "4;1", an empty string, null, or a value
			// outside long's range gives the empty string. Writing back the parsed value, not the
			// input, means only digits and a sign reach the SQL text.
			if (sValue != null && long.TryParse(sValue, out lValue)) { return lValue.ToString(); }
			return "";
		}
		// ************************************************
		// Section: Syllabus/Schedule Section
		// ************************************************
		// Calendar List
		public void listCalendars(Hashtable userHash, ArrayList responseBodyArrayList) {
			// Unlike the form methods below, this page opens with the menu bar and banner itself
			// and ends by calling ConcludeHtmlFile.
			AppendHtmlMenuBar(userHash,1,responseBodyArrayList);
			AppendHtmlBanner(userHash,1,responseBodyArrayList);
			// No filter is applied, so every calendar of every owner is listed, with all its
			// CalendarIndex columns.
			string strSql = "Select * from CalendarIndex";
			SqlDataReader reader = SubmitSqlExecuteReader(strSql,true,userHash);
			// A null reader is taken as a failed query, and the SQL text itself is printed in the
			// message. The reader is closed only on the non-null path, the only path that has one.
			if (reader==null) {
				AppendHtmlTotalFeedbackMessage("SQL Error Message","The SQL query printed below returned no results.  Please inform your system administrator.","&nbsp;",strSql,"",userHash,responseBodyArrayList);
			} else {
				AppendHtmlHeading("Serf Calendars",true,false,2,userHash,responseBodyArrayList);
				AppendHtmlDataReader(reader,"Serf Calendars",true,16,4,false,userHash,responseBodyArrayList);
				reader.Close();
			}
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
			ConcludeHtmlFile(true,true,3,userHash,responseBodyArrayList);
  }
		// Calendar Creation Fields Form
		public void displayCreateCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
  	 // The posted field names, OwnerID and Title, must match what createCalendar reads from the
  	 // request.
  	 BeginHtmlForm("post",true,"http://" +  c.sMyIPAddress + "/Default.aspx?createCalendar",responseBodyArrayList);
		 AppendHtmlHeading("Create a New Calendar",true,false,2,userHash,responseBodyArrayList);
  	 BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
		 AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the name of the user who will own",true,responseBodyArrayList);
		 AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the new calendar, then enter a title for the calendar.",true,responseBodyArrayList);
		 // Owner choices come from the Users table, with UserID as the value and the filter
		 // UserType < 4, labelled from the LastName, FirstName and SerfName columns.
		 AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
		 AppendHtmlNewParagraph(responseBodyArrayList);
		 AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
		 AppendHtmlBreak(responseBodyArrayList);
		 AppendHtmlSubmitButton("Create",false,responseBodyArrayList);
		 ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
		 ConcludeHtmlForm(true,responseBodyArrayList);
		 AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Make New Calendar
		public void createCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			string sOwnerID = httpRequest["OwnerID"];
			string sTitle = httpRequest["Title"];
			bool bIncomplete = false;
			// Both fields must be present and non-empty. A title made only of spaces still passes,
			// since only Length is tested.
			if (sOwnerID==null || sOwnerID.Length==0 || sTitle==null || sTitle.Length==0) bIncomplete = true;
			if (bIncomplete) {
				AppendHtmlTotalFeedbackMessage("Create a Calendar","A field was left blank on the calendar creation form.","The calendar cannot be created.","","",userHash,responseBodyArrayList);
				return;
			}
			// ***** Check whether the calendar title is already taken.
			string sSqlExprCalendarValid = "select * from CalendarIndex where ";
			// The title is encoded with ConvertCriticalCharsToHtmlHexCodes before the comparison.
			// The insert below stores it in the same encoded form, so uniqueness is judged on
			// encoded text.
			sSqlExprCalendarValid = sSqlExprCalendarValid + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
			bool bcalendarexists = false;
			// A non-null result is taken to mean a row with that title exists, and the method
			// stops before allocating an ID.
			Object objectValue = SubmitSqlExecuteScalar(sSqlExprCalendarValid,userHash);
			// If a tuple is returned, it means that the title already exists 
			if (objectValue != null) {
				bcalendarexists = true;
			}
			if (bcalendarexists) {
				AppendHtmlHeading("Calendar Not Created",true,false,2,userHash,responseBodyArrayList);
				string sexplanation = "";
				sexplanation = "The calendar was not created because it already exists.";
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sexplanation,true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The calendar title must be unique.<p>",true,responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
				return;
			}
			// request new unique calendar ID from IdentityIndex
			int iNewID = GetIdentityForColumnInTable("CalendarIndex","CalendarID",userHash,responseBodyArrayList);
			if (iNewID==0) { return; }

			// Insert the new calendar.
			sSqlExprCalendarValid = "insert into CalendarIndex values (" + iNewID + ", " + ToSqlInteger(sOwnerID) + ", " +  "'" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "')";
			int rowsaffected = SubmitSQLExecuteNonQuery(sSqlExprCalendarValid,userHash);
			// A nonzero row count means the insert worked. The new calendar is loaded into the
			// cache at once, so editCalendar finds all seven of its cached lists present.
			if (rowsaffected!=0) {
				Syllabus S = new Syllabus();
				S.loadCalendarIntoCache(true,iNewID,userHash,responseBodyArrayList);
				AppendHtmlTotalFeedbackMessage("New Calendar Created","The calendar has been created.","","","",userHash,responseBodyArrayList);
			} else {
				AppendHtmlTotalFeedbackMessage("Calendar Not Created","An error has occurred.","The calendar has not been created.","","",userHash,responseBodyArrayList);
		}
		}
		// Delete a Calendar Fields Form
		public void displayDeleteCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			// Wide open, as done in Admin Choices menu 
			string sColCellPadding = (string) userHash["ColCellPadding"];
			if (sColCellPadding !=null && sColCellPadding.CompareTo("") != 0) {
				int iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
			AppendHtmlHeading("Delete a Calendar",true,false,2,userHash,responseBodyArrayList);
  	 // The form posts the chosen CalendarID to the deleteCalendar command.
  	 BeginHtmlForm("post",true,"http://" +  c.sMyIPAddress + "/Default.aspx?deleteCalendar",responseBodyArrayList);
  	 BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
		 AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to select the name of the calendar",true,responseBodyArrayList);
		 AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"you want to delete, and click the Delete button.",true,responseBodyArrayList);
		 // The menu lists every CalendarIndex row by Title, with the CalendarID as the posted
		 // value.
		 AppendHtmlDropdownMenuFedFromTable("CalendarID",1,"CalendarIndex"," ","0","CalendarID","","","Title","","","","","","","","",60,userHash,responseBodyArrayList);
		 AppendHtmlNewParagraph(responseBodyArrayList);
		 AppendHtmlSubmitButton("Delete",false,responseBodyArrayList);
		 ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
		 ConcludeHtmlForm(true,responseBodyArrayList);
		 AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Delete a Calendar 
		public void deleteCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			string sCalendarID = httpRequest["CalendarID"];
			string strSql = null;
  		// The index row is deleted first. Its dates in Calendars are removed only when that first
  		// delete touched a row, so an unknown or non-numeric ID leaves the Calendars table alone.
  		strSql = "delete from CalendarIndex where CalendarID = " + ToSqlInteger(sCalendarID);
			int rowsaffected = SubmitSQLExecuteNonQuery(strSql,userHash);
			if (rowsaffected!=0) {
      	// Delete all Dates in the calendar also. 
     		strSql = "delete from Calendars where CalendarID = " + ToSqlInteger(sCalendarID);
     		// The count from this second delete isn't checked, so a calendar with no dates is
     		// still reported as deleted.
     		SubmitSQLExecuteNonQuery(strSql,userHash);
				AppendHtmlTotalFeedbackMessage("Calendar Deleted","The calendar has been deleted.","","","",userHash,responseBodyArrayList);
			} else {
				AppendHtmlTotalFeedbackMessage("Calendar Not Deleted","An error has occurred.","The calendar was not deleted.","","",userHash,responseBodyArrayList);
		}
		}
		// Calendar Listing
		public void listCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
			AppendHtmlMenuBar(userHash,1,responseBodyArrayList);
			AppendHtmlBanner(userHash,1,responseBodyArrayList);
			// userHash["Calendar"] is the calendar connected to the current user, with 0 meaning
			// none. Unlike listCalendars, this shows only that calendar's raw date rows.
			int iCalendar = (int) userHash["Calendar"];
			if (iCalendar == 0) {
				AppendHtmlTotalFeedbackMessage("Calendar Not Connected","Your user ID is not connected with a calendar.","See your Serf system staff to get connected to a calendar.","","",userHash,responseBodyArrayList);
				return;
			}
			// iCalendar is an int taken from userHash, so it is concatenated directly and needs no
			// ToSqlInteger.
			string strSql = "Select * from Calendars where CalendarID = " + iCalendar;
			SqlDataReader reader = SubmitSqlExecuteReader(strSql,true,userHash);
			if (reader==null) {
				AppendHtmlTotalFeedbackMessage("SQL Error Message","The SQL query printed below returned no results.  Please inform your system administrator.","&nbsp;",strSql,"",userHash,responseBodyArrayList);
			} else {
				AppendHtmlHeading("Serf Calendar",true,false,2,userHash,responseBodyArrayList);
				AppendHtmlDataReader(reader,"Serf Calendar",true,16,4,false,userHash,responseBodyArrayList);
				reader.Close();
			}
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
			ConcludeHtmlFile(true,true,3,userHash,responseBodyArrayList);
  }
		// Calendar Editing
		public void editCalendar(long lTargetTime, Hashtable userHash, ArrayList responseBodyArrayList) {
			// lTargetTime is a millisecond time. When positive, the page gets a jump link and an
			// anchor at the first date at or after it. Callers pass 0 for a plain redraw, or the
			// time of the date just inserted, edited or deleted.
			HttpContext context = (HttpContext) userHash["HttpContext"];
			string sCommand = (string) userHash["Command"];
			// ***** Setup to-be-read variables.
			// Time, type, title, format, columns, text, and style for a single scheduled date.
			int iDateId = 0;
			int iDateType = 0; // Type: 1-course meeting day, 2-holiday, 3-reminder, 4-vacation day, 5-announcement
			// The course ID is used only by the team-teacher checks below.
			int iCourse = (int) userHash["Course"];
			string sDateDayOfWeek = null;
			int iColumns = 0;
			int iFormat = 3; // Format: 1-plain, 2-preformatted, 3-html
			string sTypeExplanation = "";
			int iCalendarId = (int) userHash["Calendar"];
			JavaDate dateTime = null;
			Object objectValue = null;
			if (iCalendarId == 0) {
				AppendHtmlTotalFeedbackMessage("Calendar Not Connected","Your user ID is not connected with a calendar.","See your Serf system staff to get connected to a calendar.","","",userHash,responseBodyArrayList);
				return;
			}
			// Users below type 3 may edit; others must own the calendar or share its course.
			int iUserType = (int) userHash["Type"];
			int iUserId = (int) userHash["ID"];
			bool bAllowNoAccess = true;
			// Types 0 to 2 may edit any connected calendar. Any other type starts denied and must
			// pass one of the checks that follow.
			if (iUserType < 3) {
				bAllowNoAccess = false;
			} else {
				// The owner test matches both the calendar and the user ID. Any row found clears
				// the denial.
				sTypeExplanation = "select * from CalendarIndex where CalendarID = " + iCalendarId + " and OwnerID = " + iUserId;
				objectValue = SubmitSqlExecuteScalar(sTypeExplanation,userHash);
				if (objectValue != null) {
					bAllowNoAccess = false;
				}
				// Being a team teacher in the current course doesn't grant access by itself. The
				// calendar's owner must also be a team teacher of that course, or be its
				// instructor. Example: a team teacher editing a calendar owned by the course
				// instructor is allowed.
				if (IsUserTeamTeacherInCourse(iCourse,iUserId,userHash,responseBodyArrayList)) {
					// look up owner id of calendar
					int iCalendarOwnerId = 0;
					sTypeExplanation = "select OwnerID from CalendarIndex where CalendarID = " + iCalendarId;
					objectValue = SubmitSqlExecuteScalar(sTypeExplanation,userHash);
					if (objectValue != null) {
						// When the owner lookup finds nothing, iCalendarOwnerId stays 0 and both
						// checks below are made with user 0.
						iCalendarOwnerId = (int) objectValue;
					}
					// check to see if calendarowner is a teammate
					if (IsUserTeamTeacherInCourse(iCourse,iCalendarOwnerId,userHash,responseBodyArrayList)) {
						bAllowNoAccess = false;
					}
					// now check to see if calendar owner is the course instructor, in which case they may also edit
					// even though they are not a team teacher
					int iInstructorId = GetInstructorIDofCourse(iCourse,userHash,responseBodyArrayList);
					if (iInstructorId == iCalendarOwnerId){
						bAllowNoAccess = false;
					}
				}
			}
			// Denial ends the method before anything about the calendar is drawn.
			if (bAllowNoAccess) {
				AppendHtmlTotalFeedbackMessage("Calendar Access Denied","You may not edit this calendar","because you do not own it.","If you think you should own it,","consult with your Serf system staff.",userHash,responseBodyArrayList);  return;
			}
			// Table styling arrives as strings in userHash. Missing or empty values fall back to
			// 0, and Convert.ToInt32 throws for text that isn't a whole number.
			string sColBorder = (string) userHash["ColBorder"];
			int iColBorder = 0;
			if (sColBorder !=null && sColBorder.CompareTo("") != 0) {
				iColBorder = Convert.ToInt32(sColBorder);
			}
			string sColCellSpacing = (string) userHash["ColCellSpacing"];
			int iColCellSpacing = 0;
			if (sColCellSpacing !=null && sColCellSpacing.CompareTo("") != 0) {
				iColCellSpacing = Convert.ToInt32(sColCellSpacing);
			}
			string sColCellPadding = (string) userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (sColCellPadding !=null && sColCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
			string sCol1BG = (string) userHash["Col1BG"];
			string sCol2BG = (string) userHash["Col2BG"];
			string sCol1TextColor = (string) userHash["Col1TextColor"];
			string sCol2TextColor = (string) userHash["Col2TextColor"];
			// ***** Write state initialization.
			int iClassNumber = 0;
			// Each date is drawn inside a table 600 wide, passed as a string to
			// BeginHtmlSizedTable.
			int iDesiredDateWidth = 600;
			string sDesiredDateWidth = null;
			string sCalendarTitle = "";
			// The title is trimmed before display and stays empty if no CalendarIndex row matches.
			sTypeExplanation = "Select Title from CalendarIndex where CalendarID = " + iCalendarId;
			objectValue = SubmitSqlExecuteScalar(sTypeExplanation,userHash);
			if (objectValue != null) {
				sCalendarTitle = (string) objectValue;
				sCalendarTitle = sCalendarTitle.Trim();
			}
			// Load calendar from memory cache or from database
			ArrayList scheduleTimesArrayList = null;
			ArrayList scheduleDateIDArrayList = null;
			ArrayList scheduleTypeArrayList = null;
			ArrayList scheduleTitlesArrayList = null;
			ArrayList scheduleColumnsArrayList = null;
			ArrayList scheduleFormatArrayList = null;
			ArrayList scheduleTextArrayList = null;
			Syllabus Schedule = new Syllabus();
			// The seven lists are cached under "Calendar" + id + a suffix. If any one key is
			// missing, all seven are reloaded together, so the reads below depend on
			// loadCalendarIntoCache filling every key.
			if (context.Cache["Calendar" + iCalendarId + "CalendarTimeArrayList"]==null ||
			    context.Cache["Calendar" + iCalendarId + "CalendarDateIDArrayList"]==null ||
  			  context.Cache["Calendar" + iCalendarId + "CalendarTypeArrayList"]==null ||
    			context.Cache["Calendar" + iCalendarId + "CalendarTitleArrayList"]==null ||
      		context.Cache["Calendar" + iCalendarId + "CalendarColumnsArrayList"]==null ||
      		context.Cache["Calendar" + iCalendarId + "CalendarFormattingArrayList"]==null ||
      		context.Cache["Calendar" + iCalendarId + "CalendarTextArrayList"]==null)
				Schedule.loadCalendarIntoCache(true,iCalendarId,userHash,responseBodyArrayList);
			scheduleDateIDArrayList = (ArrayList) context.Cache["Calendar" + iCalendarId + "CalendarDateIDArrayList"];
			scheduleTimesArrayList = (ArrayList) context.Cache["Calendar" + iCalendarId + "CalendarTimeArrayList"];
			scheduleTypeArrayList = (ArrayList) context.Cache["Calendar" + iCalendarId + "CalendarTypeArrayList"];
			scheduleTitlesArrayList = (ArrayList) context.Cache["Calendar" + iCalendarId + "CalendarTitleArrayList"];
			scheduleColumnsArrayList = (ArrayList) context.Cache["Calendar" + iCalendarId + "CalendarColumnsArrayList"];
			scheduleFormatArrayList = (ArrayList) context.Cache["Calendar" + iCalendarId + "CalendarFormattingArrayList"];
			scheduleTextArrayList = (ArrayList) context.Cache["Calendar" + iCalendarId + "CalendarTextArrayList"];
			// *****  See how many dates there are in the current schedule.
			int iNumDates = scheduleTimesArrayList.Count;
			// ***** Emit the current schedule.
			string sTitle;
			string sInfo;
			AppendHtmlHeading("Editing Calendar",true,false,2,userHash,responseBodyArrayList);
			AppendHtmlHeading(ConvertHtmlHexCodesToChars(sCalendarTitle,false),true,true,0,userHash,responseBodyArrayList); // don't convert or-verify - was verified before submission. 
			AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
			bool bflag = true;
			// The jump notice appears only when a target was given and the calendar has dates, the
			// same conditions under which the loop can place the anchor.
			if (lTargetTime > 0 && iNumDates > 0) {
				// let instructor know that this is a jumpstart link
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				// The link reloads the current command with the #date fragment, which points at
				// the <a name="date"> the loop places.
				string sJumpText = "You may <a href=\"http://" +  c.sMyIPAddress + "/Default.aspx?" + sCommand + "#date\">jump down</a> to the date last edited.";
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sJumpText,true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);
			}
			// The count comes from the times list, and the loop reads all seven lists at the same
			// index. They must therefore have equal length and the same order, as
			// loadCalendarIntoCache is expected to build them.
			for (int j=0; j<iNumDates; j++) {  // It is assumed that the arraylists are synchronized with each other.
				// Fetch schedule date to display.
				iDateId = (int) scheduleDateIDArrayList[j];
				long ljd = (long) scheduleTimesArrayList[j];
				dateTime = new JavaDate(ljd);
				iDateType = (int) scheduleTypeArrayList[j];
				sTitle = ConvertHtmlHexCodesToChars((string) scheduleTitlesArrayList[j],false);  // don't convert or-verify - was verified before submission.
				sInfo = ConvertHtmlHexCodesToChars((string) scheduleTextArrayList[j],false);  // don't convert or-verify - was verified before submission.
				iColumns = (int) scheduleColumnsArrayList[j];
				iFormat = (int) scheduleFormatArrayList[j];
				// *****  If the reader is starting at a given date, mark it.
				if (lTargetTime > 0){
					if (bflag){
						if (ljd >= lTargetTime || j == iNumDates -1 ){
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"<a name=\"date\">",false,responseBodyArrayList);
							bflag = false;
						}
					}
				}
				sDesiredDateWidth = "" + iDesiredDateWidth;
				// The outer frame is a single-cell table holding a header table and, for non-class
				// dates, a content table. All three are closed at the end of the iteration.
				BeginHtmlSizedTable(true,1,0,7,0,sDesiredDateWidth,"",responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
  			// The same SerfDateString flags (false, true) are used for the personal list view, so
  			// both pages show dates in one format.
  			sDateDayOfWeek = SerfDateString(dateTime.getTime(),false,true);
				BeginHtmlSizedTable(true,iColBorder,iColCellSpacing,iColCellPadding,0,"\"100%\"","",responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList,2,1,null,null);
				// The Insert, Edit and Delete links for this date sit in the first header row,
				// above the title and date.
				appendHtmlEditCalendarControls(iDateId,c.sMyIPAddress,userHash,responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				// emit the day of week number/name
				BeginHtmlTableCell(responseBodyArrayList,2,1,null,null);
				// Class dates never show a stored title. They are numbered in calendar order, so
				// the third type-1 date reads "Class 3" even if holidays lie between them, and
				// adding or removing a class date renumbers every later one.
				if (iDateType == 1) {
      		iClassNumber ++;
					sTitle = "Class " + iClassNumber;
				}
  			AppendHtmlHeading(sTitle,false,true,1,userHash,responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				// emit the date in date
				BeginHtmlTableCell(responseBodyArrayList,2,3,null,null);
  			AppendHtmlHeading(sDateDayOfWeek,false,false,1,userHash,responseBodyArrayList);  // Emit the date
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList,true);
				// emit the type name and the optional comment (non-empty for holiday, reminder, etc.)
				if (iDateType != 1) {
					// The label defaults to the date string. Types 2 to 5 replace it with their
					// name, so a type number outside 1 to 5 shows the date as its label.
					sTypeExplanation = sDateDayOfWeek;
					if (iDateType == 2) { sTypeExplanation = "Holiday"; }
					if (iDateType == 3) { sTypeExplanation = "Reminder"; }
					if (iDateType == 4) { sTypeExplanation = "Vacation"; }
					if (iDateType == 5) { sTypeExplanation = "Announcement"; }
					sDesiredDateWidth = "" + iDesiredDateWidth;
					BeginHtmlSizedTable(true,iColBorder,iColCellSpacing,iColCellPadding,0,"\"100%\"","",responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					// Columns 0 or 1 add a 20% left cell with the type label. Rows stored by the
					// jumpstarter and by class edits use 0. The value 2 lets the content take the
					// whole row.
					if (iColumns < 2) {
						BeginHtmlTableCell(responseBodyArrayList,2,3,"\"20%\"",sCol1BG);
						AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sTypeExplanation,false,responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					}
					BeginHtmlTableCell(responseBodyArrayList,2,0,null,sCol2BG);
					// The content cell falls back to the type label when the item has no text.
					sTitle = sTypeExplanation;
					// Text starting with "~~file~~" is a reference to a stored long string. The
					// prefix is 8 characters, so Substring(8) is the name handed to
					// GetSegmentsFromLongStringIntoString.
					if (sInfo.StartsWith("~~file~~")){
						sTitle = GetSegmentsFromLongStringIntoString(sInfo.Substring(8),true,userHash,responseBodyArrayList);
					} //endif LongString stored in table LongStrings
                    else if (sInfo.CompareTo("") != 0) {
						sTitle = sInfo;
      				// Only inline text goes through ReplaceSerfSpecialCodesInText. Long-string
      				// content above is used as returned.
      				sTitle = ReplaceSerfSpecialCodesInText(sTitle,userHash,responseBodyArrayList);
					} //endif title must get ligit code structure
					// Format 1 goes through FormatAsciiForHtmlAppearance. Format 2 is re-wrapped
					// so no line exceeds 80 - 12 = 68 characters, then wrapped in <pre>. Format 3,
					// HTML, is emitted unchanged.
					if (iFormat == 1) { sTitle = FormatAsciiForHtmlAppearance(sTitle,true,true); }
					else if (iFormat == 2) { sTitle = ReformatStringSoLongestLineIsLimitedInLength(80 - 12,sTitle,false,userHash,responseBodyArrayList);
						sTitle = "<pre>" + sTitle + "</pre>";
					}
					// Content uses COL2TEXTCOLOR, while the labels use SCREENTEXTCOLOR.
					AppendHtmlText("",c.COL2TEXTCOLOR,userHash,sTitle,false,responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList,true);
				} // endif
				// These three calls close the single-cell frame opened at the top of the
				// iteration.
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList,true);
  		  	AppendHtmlBreak(responseBodyArrayList);
		} // endfor
  		// Emit the final portion
			sDesiredDateWidth = "" + 600;
			// The closing panel is a fixed 600-wide table with border 1, using the user's cell
			// padding.
			BeginHtmlSizedTable(true,1,0,iColCellPadding,0,sDesiredDateWidth,"",responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,1,null,null);
			// The command is InsertDate followed by -1. displayInsertDateForm takes everything
			// after its first ten characters, so its DateID is "-1" here, while the per-date
			// Insert links carry a real DateID.
			string sIns = "http://" +  c.sMyIPAddress + "/Default.aspx?InsertDate-1";
			string sStringToEmit = "<br>Click <a href=\"" + sIns + "\">insert</a> to add a single date to the calendar.";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sStringToEmit,true,responseBodyArrayList);
			sIns = "http://" +  c.sMyIPAddress + "/Default.aspx?JumpstartDate";
			// The JumpstartDate link leads to the form that adds many class dates in one step.
			sStringToEmit = "You can insert several class dates automatically by <a href=\"" + sIns + "\">jumpstarting</a> the calendar.<br>&nbsp;";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sStringToEmit,true,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList,true);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Append edit controls under each calendar date
		public void appendHtmlEditCalendarControls(int iDate, string sIPAddress, Hashtable userHash, ArrayList responseBodyArrayList) {
			// Wide open, as done in InsertDate/EditDate 
			string sDateAction = "http://" + sIPAddress + "/Default.aspx?InsertDate" + iDate;
			// Each link is a command name followed directly by the numeric DateID.
			// displayInsertDateForm, displayEditDateForm and deleteDate recover the ID with
			// Substring(10), Substring(8) and Substring(10), the lengths of "InsertDate",
			// "EditDate" and "DeleteDate".
			AppendHtmlHypertextAnchor("Insert",sDateAction,false,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
			sDateAction = "http://" + sIPAddress + "/Default.aspx?EditDate" + iDate;
			AppendHtmlHypertextAnchor("Edit",sDateAction,false,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
			sDateAction = "http://" + sIPAddress + "/Default.aspx?DeleteDate" + iDate;
			AppendHtmlHypertextAnchor("Delete",sDateAction,false,userHash,responseBodyArrayList);
		}
		// Display Insert Date Form
		public void displayInsertDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			string sCommand = (string) userHash["Command"];
		 	BeginHtmlForm("post",true,"http://" +  c.sMyIPAddress + "/Default.aspx?createDate",responseBodyArrayList);
		 	AppendHtmlHeading("Insert Calendar Date",true,false,2,userHash,responseBodyArrayList);
  		BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Calendars consist of a time-ordered series of different kinds of dates.",true,responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the following menu to choose the kind of date you want to add to the calendar.",true,responseBodyArrayList);
		 	// Category values 1 to 5 are the Type numbers stored in Calendars and interpreted by
		 	// editCalendar: 1 class, 2 holiday, 3 reminder, 4 vacation, 5 announcement.
		 	BeginHtmlDropdownMenu("Category",1,responseBodyArrayList);
		 	AppendHtmlDropdownMenu("1","Class",false,responseBodyArrayList);
		 	AppendHtmlDropdownMenu("2","Holiday",false,responseBodyArrayList);
		 	AppendHtmlDropdownMenu("3","Reminder",false,responseBodyArrayList);
		 	AppendHtmlDropdownMenu("4","Vacation",false,responseBodyArrayList);
		 	AppendHtmlDropdownMenu("5","Announcement",false,responseBodyArrayList);
		 	ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Create button to create the date,",true,responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down for other options.",true,responseBodyArrayList);
		 	AppendHtmlSubmitButton("Create",false,responseBodyArrayList);
		 	// Everything after "InsertDate" (10 characters) is taken as the date ID, so
		 	// "InsertDate57" gives "57" and "InsertDate-1" gives "-1". A command shorter than ten
		 	// characters makes Substring throw.
		 	string sDateID = sCommand.Substring(10);
		 	// The DateID rides along as a form field so that displayCreateDateForm can pass it on
		 	// again.
		 	AppendHtmlField(null,3,"DateID",sDateID,0,0,true,responseBodyArrayList); 
		 	ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
		 	ConcludeHtmlForm(true,responseBodyArrayList);
		 	AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Display Create Date Form
		public void displayCreateDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			string sCategory = httpRequest["Category"];
			string sDateID = httpRequest["DateID"];
			bool bIncomplete = false;
			// Both the category and the carried DateID are required. If either is missing, the
			// message is followed by a full redraw of the calendar editor.
			if (sCategory==null || sCategory.Length==0 || sDateID==null || sDateID.Length==0) bIncomplete = true;
			if (bIncomplete) {
				AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not inserted because a required field was missing.<p>",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
                // re-display Edit Calendar Layout
        		editCalendar(0,userHash,responseBodyArrayList); 
        		return;
        	}
			string sCol2BG = (string) userHash["Col2BG"];
			string sFillColor2 = (string) userHash["FillColor2"];
			string sTitle = "";
			string sActionHref = "http://" +  c.sMyIPAddress;
			// Category 1 posts to insertDateClass and 2 to 5 post to insertDateNonClass. Any other
			// value leaves the heading empty and the action as just the host.
			if (sCategory.CompareTo("1") == 0) {
				sTitle = "Insert a Class Date";
				sActionHref = sActionHref + "/Default.aspx?insertDateClass";
			} else if (sCategory.CompareTo("2") == 0) {
				sTitle = "Insert a Holiday";
				sActionHref = sActionHref + "/Default.aspx?insertDateNonClass";
			} else if (sCategory.CompareTo("3") == 0) {
				sTitle = "Insert a Reminder";
				sActionHref = sActionHref + "/Default.aspx?insertDateNonClass";
			} else if (sCategory.CompareTo("4") == 0) {
				sTitle = "Insert a Vacation Day";
				sActionHref = sActionHref + "/Default.aspx?insertDateNonClass";
			} else if (sCategory.CompareTo("5") == 0) {
				sTitle = "Insert an Announcement";
				sActionHref = sActionHref + "/Default.aspx?insertDateNonClass";
			}
			BeginHtmlForm("post",true,sActionHref,responseBodyArrayList);
 			AppendHtmlHeading(sTitle,true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
		 	// "Year, month, date" fields render
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the following menus to set the year, month, date, hour, minute, and second, if any.",true,responseBodyArrayList);
			// "Year" menu
			BeginHtmlDropdownMenu("Year",1,responseBodyArrayList);
			// JavaDate.getYear counts from 1900, so 124 means 2024. Adding 1900 gives the calendar
			// year the menu uses.
			JavaDate dt = new JavaDate();
			int iCurrentYear = dt.getYear();
			iCurrentYear = iCurrentYear + 1900;
			int k = 0;
			// The menu runs from 1997 to at least 2010, stretching as far as the current year,
			// which is preselected. Example: in 2024 it lists 1997 through 2024 with 2024
			// selected.
			for (int j=1997; j<2011 || j<=iCurrentYear; j++) {
				k = j;
				bool bSelected = false;
				if (iCurrentYear == j) { bSelected = true; }
				AppendHtmlDropdownMenu(k+"",k+"",bSelected,responseBodyArrayList);
			} // endfor
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Month" menu
 			BeginHtmlDropdownMenu("Month",1,responseBodyArrayList);
	 		// Month values are 0-based, the JavaDate convention, so January posts "0" and December
	 		// posts "11".
	 		AppendHtmlDropdownMenu("0","January",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("1","February",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("2","March",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("3","April",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("4","May",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("5","June",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("6","July",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("7","August",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("8","September",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("9","October",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("10","November",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("11","December",false,responseBodyArrayList);
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Date" menu
 			BeginHtmlDropdownMenu("Date",1,responseBodyArrayList);
			// Days 1 to 31 are offered for every month, whatever month is chosen.
			for (int j=1; j<=31; j++) {
				k = j;
				AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;&nbsp;&nbsp;",false,responseBodyArrayList);
		 	// "Hour" menu
 			BeginHtmlDropdownMenu("Hour",1,responseBodyArrayList);
			for (int j=0; j<=23; j++) {
				k = j;
				AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,":",false,responseBodyArrayList);
		 	// "Minute" menu
 			BeginHtmlDropdownMenu("Minute",1,responseBodyArrayList);
			for (int j=0; j<=59; j++) {
				k = j;
				AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,":",false,responseBodyArrayList);
		 	// "Second" menu
 			BeginHtmlDropdownMenu("Second",1,responseBodyArrayList);
			for (int j=0; j<=59; j++) {
				k = j;
				AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// Only non-class categories get title, text, format and column inputs. insertDateClass
			// supplies fixed values for all of these.
			if (sCategory.CompareTo("1") != 0) {
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title, or heading, that will identify this date:",true,responseBodyArrayList);
				AppendHtmlTextArea("Title",2,30,null,true,false,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You may supply an optional block of text to appear on screen",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"along with this date.  The text may contain HTML tags.",true,responseBodyArrayList);
				AppendHtmlTextArea("Text",3,70,null,true,false,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"In what format do you want the text to flow onto the screen?",true,responseBodyArrayList);
				BeginHtmlSizedTable(true,0,0,1,0,"",sFillColor2,responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
				AppendHtmlRadioButton("Format","1",false,"Plain text (preserves carriage returns)",responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
				AppendHtmlRadioButton("Format","2",false,"Preformatted (preserves all formatting)",responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
				// HTML (3) is preselected, the same format insertDateClass and the jumpstarter
				// store.
				AppendHtmlRadioButton("Format","3",true,"HTML (ignores carriage returns)",responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList,true);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Do you want the title to appear in the left column alongside this item,",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or would you like this item to fill the screen with no column on the left?",true,responseBodyArrayList);
				// Value 1 keeps the left title column and 2 fills the row, matching editCalendar's
				// iColumns < 2 test.
				AppendHtmlRadioButton("Columns","1",true,"Display the Title Column",responseBodyArrayList);
				AppendHtmlRadioButton("Columns","2",false,"Fill the Screen",responseBodyArrayList);
			} // endif
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Insert button to insert this item, or scroll down for other options.",true,responseBodyArrayList);
		 	AppendHtmlSubmitButton("Insert",false,responseBodyArrayList);
		 	// DateID and Category are sent again so the insert handlers receive both from this
		 	// form.
		 	AppendHtmlField(null,3,"DateID",sDateID,0,0,true,responseBodyArrayList);  // same value
		 	AppendHtmlField(null,3,"Category",sCategory,0,0,true,responseBodyArrayList);  // same value
		 	ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); ConcludeHtmlForm(true,responseBodyArrayList);
		 	AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Display Jumpstart Date Form
		public void displayJumpstartDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			// The jumpstarter needs a connected calendar, as the insert handlers do.
			int iCalendar = (int) userHash["Calendar"];
			if (iCalendar == 0) {
				AppendHtmlTotalFeedbackMessage("Calendar Not Connected","Your user ID is not connected with a calendar.","See your Serf system staff to get connected to a calendar.","","",userHash,responseBodyArrayList);
				return;
			}
			string sCol2BG = (string) userHash["Col2BG"];
			// The form posts to jumpstartClassDates.
			string sActionHref = "http://" +  c.sMyIPAddress + "/Default.aspx?jumpstartClassDates";
		 	BeginHtmlForm("post",true,sActionHref,responseBodyArrayList);
		 	AppendHtmlHeading("Class Dates Jumpstarter",true,false,2,userHash,responseBodyArrayList);
  		 	BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The class dates jumpstarter enables you to enter a series of class dates",true,responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"into your calendar, all in one step.  To begin, use the following menus",true,responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"to set the year, month, and date of the first class you want to insert.",true,responseBodyArrayList);
			// "Year" menu
			BeginHtmlDropdownMenu("Year",1,responseBodyArrayList);
			JavaDate dt = new JavaDate();
			int iCurrentYear = dt.getYear();
			iCurrentYear = iCurrentYear + 1900;
			int k = 0;
			for (int j=1997; j<2011 || j<=iCurrentYear; j++) {
				k = j;
				bool bSelected = false;
				if (iCurrentYear == j) { bSelected = true; }
				AppendHtmlDropdownMenu(k+"",k+"",bSelected,responseBodyArrayList);
			} // endfor
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Month" menu
 			BeginHtmlDropdownMenu("Month",1,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("0","January",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("1","February",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("2","March",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("3","April",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("4","May",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("5","June",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("6","July",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("7","August",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("8","September",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("9","October",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("10","November",false,responseBodyArrayList);
	 		AppendHtmlDropdownMenu("11","December",false,responseBodyArrayList);
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Date" menu
 			BeginHtmlDropdownMenu("Date",1,responseBodyArrayList);
			for (int j=1; j<=31; j++) {
				k = j;
				AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the following menu to tell Serf how many class dates you want to insert.",true,responseBodyArrayList);
			// The count posted as Number includes the first class date, from 1 to 100.
			BeginHtmlDropdownMenu("Number",1,responseBodyArrayList);
			for (int j=1; j<=100; j++) {
				k = j;
				AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
			} 
 			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the check boxes to indicate which days of the week you want included.",true,responseBodyArrayList);
			BeginHtmlSizedTable(true,0,0,1,0,"",sCol2BG,responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
			// A ticked checkbox posts "Yes" and an unticked one posts nothing, per HTML form
			// rules. jumpstartClassDates turns the absent ones into "No". Monday, Wednesday and
			// Friday start ticked.
			AppendHtmlCheckbox("Sundays","Yes",false,"Sundays",false,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList); ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
			AppendHtmlCheckbox("Mondays","Yes",true,"Mondays",false,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList); ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
			AppendHtmlCheckbox("Tuesdays","Yes",false,"Tuesdays",false,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList); ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
			AppendHtmlCheckbox("Wednesdays","Yes",true,"Wednesdays",false,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList); ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
			AppendHtmlCheckbox("Thursdays","Yes",false,"Thursdays",false,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList); ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
			AppendHtmlCheckbox("Fridays","Yes",true,"Fridays",false,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList); ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
			AppendHtmlCheckbox("Saturdays","Yes",false,"Saturdays",false,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList); ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList,true);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Jumpstart button to insert the class dates, or scroll down for other options.",true,responseBodyArrayList);
		 	AppendHtmlSubmitButton("Jumpstart",false,responseBodyArrayList);
		 	// jumpstartClassDates requires this field to be present, and it writes to the calendar
		 	// found in userHash["Calendar"].
		 	AppendHtmlField(null,3,"CalendarID",iCalendar + "",0,0,true,responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"After Serf jumpstarts the calendar, you will be able to use the",true,responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"calendar editing options to do any fine-tuning you desire.",true,responseBodyArrayList);
		 	ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
		 	ConcludeHtmlForm(true,responseBodyArrayList);
		 	AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Jumpstart Class Dates
		public void jumpstartClassDates(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			string sYear = httpRequest["Year"];
			string sMonth = httpRequest["Month"];
			string sDate = httpRequest["Date"];
			string sNumber = httpRequest["Number"];
			string sSundays = httpRequest["Sundays"];
			string sMondays = httpRequest["Mondays"];
			string sTuesdays = httpRequest["Tuesdays"];
			string sWednesdays = httpRequest["Wednesdays"];
			string sThursdays = httpRequest["Thursdays"];
			string sFridays = httpRequest["Fridays"];
			string sSaturdays = httpRequest["Saturdays"];
			string sCalendarID = httpRequest["CalendarID"];
			// Unticked boxes are absent from the post. Only the exact text "Yes" counts as ticked
			// in every test below.
			if (sSundays == null) { sSundays = "No"; }
			if (sMondays == null) { sMondays = "No"; }
			if (sTuesdays == null) { sTuesdays = "No"; }
			if (sWednesdays == null) { sWednesdays = "No"; }
			if (sThursdays == null) { sThursdays = "No"; }
			if (sFridays == null) { sFridays = "No"; }
			if (sSaturdays == null) { sSaturdays = "No"; }
			bool bIncomplete = false;
			// Every date field, the count and the calendar ID must be present. A failure redraws
			// the editor under the message.
			if (sYear==null || sYear.Length==0 || sMonth==null || sMonth.Length==0 || sDate==null || sDate.Length==0 || sNumber==null || sNumber.Length==0 || sCalendarID==null || sCalendarID.Length==0) bIncomplete = true;
			if (bIncomplete) {
				AppendHtmlHeading("Dates Not Jumpstarted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The dates were not inserted because the Jumpstart Class Dates form was invalid.",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
                // re-display Edit Calendar Layout
        		editCalendar(0,userHash,responseBodyArrayList); 
				return;
			}
			string sSqlExpr = null;  
			string sFeedbackMessage = null;
  		// dateArrayList collects every candidate class date before anything is written, so the
  		// database pass below sees the whole series at once.
  		int iCalendarID = (int) userHash["Calendar"];
  		ArrayList dateArrayList = new ArrayList();
			// ***** Find the first date, according to the day-of-the-week checkboxes.
			int iYear = Convert.ToInt32(sYear);
			int iMonth = Convert.ToInt32(sMonth);
			int iDate = Convert.ToInt32(sDate);
			// The JavaDate constructor takes the year minus 1900 and a 0-based month, the same
			// convention its getters return.
			int iYearMinus1900 = iYear - 1900;
			JavaDate instanceJavaDate = new JavaDate(iYearMinus1900,iMonth,iDate);
			int iDayOfSelectedDate = instanceJavaDate.getDay();  // 0 through 6, Sunday through Saturday.
			int iNumDaysLaterUntilClassDay = 0;  // increment later
			// For the selected weekday, each chain tests the ticked days starting from that day
			// and moving forward, wrapping past Saturday. The first match is the nearest class day
			// on or after the date. Example: Thursday with Mondays and Wednesdays ticked tests
			// Thu, Fri, Sat, Sun, Mon and stops at 4. With nothing ticked, the offset stays 0.
			if (iDayOfSelectedDate == 0) {  // Sunday
				if (sSundays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 0;
				} else if (sMondays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 1;
				} else if (sTuesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 2;
				} else if (sWednesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 3;
				} else if (sThursdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 4;
				} else if (sFridays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 5;
				} else if (sSaturdays.CompareTo("Yes") == 0) {   // no wrapping
					iNumDaysLaterUntilClassDay = 6;
				}
			} else if (iDayOfSelectedDate == 1) {  // Monday
				if (sMondays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 0;
				} else if (sTuesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 1;
				} else if (sWednesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 2;
				} else if (sThursdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 3;
				} else if (sFridays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 4;
				} else if (sSaturdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 5;
				} else if (sSundays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 6;
				}
			} else if (iDayOfSelectedDate == 2) {  // Tuesday
				if (sTuesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 0;
				} else if (sWednesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 1;
				} else if (sThursdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 2;
				} else if (sFridays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 3;
				} else if (sSaturdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 4;
				} else if (sSundays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 5;
				} else if (sMondays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 6;
				}
			} else if (iDayOfSelectedDate == 3) {  // Wednesday
				if (sWednesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 0;
				} else if (sThursdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 1;
				} else if (sFridays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 2;
				} else if (sSaturdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 3;
				} else if (sSundays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 4;
				} else if (sMondays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 5;
				} else if (sTuesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 6;
				}
			} else if (iDayOfSelectedDate == 4) {  // Thursday
				if (sThursdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 0;
				} else if (sFridays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 1;
				} else if (sSaturdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 2;
				} else if (sSundays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 3;
				} else if (sMondays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 4;
				} else if (sTuesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 5;
				} else if (sWednesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 6;
				}
			} else if (iDayOfSelectedDate == 5) {  // Friday
				if (sFridays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 0;
				} else if (sSaturdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 1;
				} else if (sSundays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 2;
				} else if (sMondays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 3;
				} else if (sTuesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 4;
				} else if (sWednesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 5;
				} else if (sThursdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 6;
				}
			} else if (iDayOfSelectedDate == 6) {  // Saturday
				if (sSaturdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 0;
				} else if (sSundays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 1;
				} else if (sMondays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 2;
				} else if (sTuesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 3;
				} else if (sWednesdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 4;
				} else if (sThursdays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 5;
				} else if (sFridays.CompareTo("Yes") == 0) {
					iNumDaysLaterUntilClassDay = 6;
				}
			}
			// The offset is added to the day of the month, which can now exceed the month's
			// length.
			int iFirstClassDate = iNumDaysLaterUntilClassDay + iDate;
			// ***** iNumDaysLaterUntilClassDay is now in [0,6], the number of days
			// after the date to the first class day.  The day of the month (not day of the
			// week) may need a wrap up.
			bool bIsLeapYear = false;
			// Subtracting 4 until the value is 0 or less leaves exactly 0 only for a positive
			// multiple of four. Example: 2024 ends at 0 and counts as a leap year, while 2023 ends
			// at -1.
			int iYearMultipleOfFour = iYear;
			while (iYearMultipleOfFour > 0) {
				iYearMultipleOfFour = iYearMultipleOfFour - 4;
			}
			if (iYearMultipleOfFour == 0) { bIsLeapYear = true; }
			int iNumDaysInMonth = 0;
			// Months are 0-based here, as posted by the form. The result is used only to wrap the
			// first class date.
			if (iMonth == 0 ) { iNumDaysInMonth = 31; }  // Jan
			else if (iMonth == 1 ) { // Feb
				if (bIsLeapYear) {
					iNumDaysInMonth = 29;
				} else {
					iNumDaysInMonth = 28;
				}
			}  else if (iMonth == 2) {  // Mar.
				iNumDaysInMonth = 31;
			}  else if (iMonth == 3) {  // Apr.
				iNumDaysInMonth = 30;
			}  else if (iMonth == 4) {  // May
				iNumDaysInMonth = 31;
			}  else if (iMonth == 5) {  // Jun
				iNumDaysInMonth = 30;
			}  else if (iMonth == 6) {  // Jul
				iNumDaysInMonth = 31;
			}  else if (iMonth == 7) {  // Aug
				iNumDaysInMonth = 31;
			}  else if (iMonth == 8) {  // Sep
				iNumDaysInMonth = 30;
			}  else if (iMonth == 9) {  // Oct
				iNumDaysInMonth = 31;
			}  else if (iMonth == 10) {  // Nov
				iNumDaysInMonth = 30;
			}  else if (iMonth == 11) {  // Dec
				iNumDaysInMonth = 31;
			}
			// The above if block computed the number of days in the specified month.
			if (iFirstClassDate > iNumDaysInMonth) {
				// wrap-up month by one, carrying assocated wrap of year.
				iFirstClassDate = iFirstClassDate - iNumDaysInMonth;
				// Example: January 30 with an offset of 3 gives 33, which is over 31, so the first
				// class is day 2 of month 1 (February). From December (11), the month rolls to 0
				// and both year values rise by one. Since the offset is at most 6, one wrap is
				// always enough.
				iMonth = iMonth + 1;
				if (iMonth == 12) {
					iMonth = 0;
					iYearMinus1900 = iYearMinus1900 + 1;
					iYear = iYear + 1;
				}
			}
			// The first class date heads dateArrayList, and its weekday seeds the search for the
			// next one.
			instanceJavaDate = new JavaDate(iYearMinus1900,iMonth,iFirstClassDate);
			dateArrayList.Add(instanceJavaDate);
			iDayOfSelectedDate = instanceJavaDate.getDay();
			int iFirstClassDateDayOfWeek = iDayOfSelectedDate; // the rest of the days of the week
			// The loop runs Number - 1 times, since the first date is already in the list. A
			// Number of 1 inserts only that date.
			int iNumIterationsLeft = Convert.ToInt32(sNumber);
			int iDateDayOfWeekNumber = 0; // (once figured) the number of days between the one
			//  in hand and the next successive class day.  It will, when determined, be in [1,7].
			int iSaveFirstClassDate = instanceJavaDate.getDate();		
			int iAdditionalDays = 0;
			int iComputedNewDate = 0;
			// From the current class weekday, each chain finds the next ticked day strictly after
			// it, 1 to 7 days ahead. The gap is 7 when only that same weekday is ticked, which
			// gives weekly repeats. Example: with Mon/Wed/Fri ticked, starting on Monday the 1st,
			// the gaps are 2, 2, 3, giving days 1, 3, 5, 8, 10, 12, 15.
			for (int j=1; j<iNumIterationsLeft; j++) {
				if (iFirstClassDateDayOfWeek == 0) {  // Sun
					if (sMondays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 1;
					} else	if (sTuesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 2;
					} else	if (sWednesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 3;
					} else	if (sThursdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 4;
					} else	if (sFridays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 5;
					} else	if (sSaturdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 6;
					} else	if (sSundays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 7;
					}
				} else if (iFirstClassDateDayOfWeek == 1) { // Mon
					if (sTuesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 1;
					} else	if (sWednesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 2;
					} else	if (sThursdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 3;
					} else	if (sFridays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 4;
					} else	if (sSaturdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 5;
					} else	if (sSundays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 6;
					} else	if (sMondays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 7;
					}
				} else if (iFirstClassDateDayOfWeek == 2) { // Tues
					if (sWednesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 1;
					} else	if (sThursdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 2;
					} else	if (sFridays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 3;
					} else	if (sSaturdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 4;
					} else	if (sSundays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 5;
					} else	if (sMondays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 6;
					} else	if (sTuesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 7;
					}
				} else if (iFirstClassDateDayOfWeek == 3) { // Wed
					if (sThursdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 1;
					} else	if (sFridays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 2;
					} else	if (sSaturdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 3;
					} else	if (sSundays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 4;
					} else	if (sMondays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 5;
					} else	if (sTuesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 6;
					} else	if (sWednesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 7;
					}
				} else if (iFirstClassDateDayOfWeek == 4) { // Thu
					if (sFridays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 1;
					} else	if (sSaturdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 2;
					} else	if (sSundays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 3;
					} else	if (sMondays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 4;
					} else	if (sTuesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 5;
					} else	if (sWednesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 6;
					} else	if (sThursdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 7;
					}
				} else if (iFirstClassDateDayOfWeek == 5) { // Fri
					if (sSaturdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 1;
					} else	if (sSundays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 2;
					} else	if (sMondays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 3;
					} else	if (sTuesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 4;
					} else	if (sWednesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 5;
					} else	if (sThursdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 6;
					} else	if (sFridays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 7;
					}
				} else if (iFirstClassDateDayOfWeek == 6) { // Sat
					if (sSundays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 1;
					} else	if (sMondays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 2;
					} else	if (sTuesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 3;
					} else	if (sWednesdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 4;
					} else	if (sThursdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 5;
					} else	if (sFridays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 6;
					} else	if (sSaturdays.CompareTo("Yes") == 0) {
						iDateDayOfWeekNumber = 7;
					}
				}
				// No day of the week was checked.
				if (iDateDayOfWeekNumber == 0) {
					// This check is reached only when more than one date was requested. With
					// Number 1 and no box ticked, the selected date itself becomes the single
					// class date.
					AppendHtmlTotalFeedbackMessage("Class Dates Jumpstarter Failed","The class dates jumpstarter failed to add any dates to the calendar.","You probably did not check any of the days of the week on the class dates jumpstarter form.","Click your browser's Back button to correct this problem.","",userHash,responseBodyArrayList);
					return;
				}
				iAdditionalDays = iAdditionalDays + iDateDayOfWeekNumber; // Accumulate days to next class
				// The day number can run past the month's end, for example 1 + 30 = 31 in
				// February, or much further for long series. It is passed unchanged with the first
				// date's year and month, so the code depends on JavaDate carrying extra days into
				// later months and years.
				iComputedNewDate = iSaveFirstClassDate + iAdditionalDays;
				// Hour, minute, and second should be zero.
				instanceJavaDate = new JavaDate(iYearMinus1900,iMonth,iComputedNewDate);
				int yTemp = instanceJavaDate.getYear();
				int hTemp = instanceJavaDate.getHours();
				int mTemp = instanceJavaDate.getMonth();
				int dateTemp = instanceJavaDate.getDate();
				// A date reading hour 23 is rebuilt one day later from the read-back fields. A
				// date reading hour 1 is rebuilt from its own year, month and date. getYear
				// already returns year minus 1900, which is the form the constructor expects.
				if (hTemp == 23) {
					instanceJavaDate = new JavaDate(yTemp,mTemp,dateTemp+1);
				} else if (hTemp == 1) {
					instanceJavaDate = new JavaDate(yTemp,mTemp,dateTemp);
				}
				dateArrayList.Add(instanceJavaDate);
				// The next gap is measured from the weekday of the date just added, not from the
				// first date's weekday.
				iFirstClassDateDayOfWeek = instanceJavaDate.getDay();
			}
			int iNumDatesAdded = 0;
			int iNumDatesNotAdded = 0;
			// Each candidate is matched by its exact millisecond time within this calendar.
			// Matches are counted as not added and skipped, and the rest are inserted.
			for (int j=0; j<dateArrayList.Count; j++) {
				bool bexists = false;
				instanceJavaDate = (JavaDate) dateArrayList[j];
				long lTime = instanceJavaDate.getTime();
				// DateTime is a text column, so the time is quoted, the same way the insert writes
				// it.
				sSqlExpr = "select DateID from Calendars where CalendarID = " + iCalendarID + 
					" and DateTime = '" + lTime + "'";
				Object objectValue = SubmitSqlExecuteScalar(sSqlExpr,userHash);
				if (objectValue != null) {
					bexists = true;
					iNumDatesNotAdded ++;
				}
				if (!bexists) {
					int irowsaffected = 0;
					// request new unique date id from IdentityIndex
					int incomingid = GetIdentityForColumnInTable("Calendars","DateID",userHash,responseBodyArrayList);
					if (incomingid==0) { return; }
					// Values are DateID, CalendarID, time, type 1 (class), empty title, columns 0,
					// format 3 (HTML) and empty text, in the column order insertDateIntoCalendar
					// also uses.
					sSqlExpr = "insert into Calendars values (" + incomingid + ", " + iCalendarID + ", " + 
						"'" + instanceJavaDate.getTime() + "', 1, '', 0, 3, '')";
					irowsaffected = SubmitSQLExecuteNonQuery(sSqlExpr,userHash);
					if (irowsaffected!=0) {
						iNumDatesAdded ++;
					}else{
						// A failed insert stops the series there. Earlier rows stay, and the cache
						// isn't reloaded.
						AppendHtmlTotalFeedbackMessage("Date Not Inserted in Jumpstarter","The sql command to insert the date failed.","Please inform your Serf system staff of this problem.","","",userHash,responseBodyArrayList);
						return;
					}
				}
			} // endfor
			// The cache is reloaded once after the whole pass, so the editor drawn below shows the
			// new dates.
			Syllabus S = new Syllabus();
			S.loadCalendarIntoCache(true,iCalendarID,userHash,responseBodyArrayList);
			AppendHtmlHeading("Class Dates Jumpstart Results",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			// Each count is reported only when nonzero. A run that skips every date shows only the
			// "already existed" line.
			if (iNumDatesAdded > 0) {
				sFeedbackMessage = "" + iNumDatesAdded  + " dates were added to the course calendar.";
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sFeedbackMessage,true,responseBodyArrayList);
			}
			if (iNumDatesNotAdded > 0) {
				sFeedbackMessage = "" + iNumDatesNotAdded  + " dates already existed and were not duplicated on the course calendar.";
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sFeedbackMessage,true,responseBodyArrayList);
			}
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
	  		// Show the calendar.
		  	editCalendar(0,userHash,responseBodyArrayList);
		}
		// Insert Date Into Calendar (Non-Class Dates)
		public void insertDateNonClass(Hashtable userHash, ArrayList responseBodyArrayList) {
			// The connected calendar is checked before any form field is read.
			int iCalendar = (int) userHash["Calendar"];
			if (iCalendar == 0) {
				AppendHtmlTotalFeedbackMessage("Calendar Not Connected","Your user ID is not connected with a calendar.","See your Serf system staff to get connected to a calendar.","","",userHash,responseBodyArrayList);
				return;
			}
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			string sYear = httpRequest["Year"];
			string sMonth = httpRequest["Month"];
			string sDate = httpRequest["Date"];
			string sHour = httpRequest["Hour"];
			string sMinute = httpRequest["Minute"];
			string sSecond = httpRequest["Second"];
			string sTitle = httpRequest["Title"];
			string sText = httpRequest["Text"];
			string sFormat = httpRequest["Format"];
			string sColumns = httpRequest["Columns"];
			string sDateID = httpRequest["DateID"];
			string sCategory = httpRequest["Category"];
			bool bIncomplete = false;
			// Every field must be present and, except Text, non-empty. An empty Text is accepted,
			// so an item may carry only a title.
			if (sYear==null || sYear.Length==0 || 
				sMonth==null || sMonth.Length==0 || 
				sDate==null || sDate.Length==0 || 
				sHour==null || sHour.Length==0 || 
				sMinute==null || sMinute.Length==0 || 
				sSecond==null || sSecond.Length==0 || 
				sTitle==null || sTitle.Length==0 || 
				sText==null || 
				sFormat==null || sFormat.Length==0 || 
				sColumns==null || sColumns.Length==0 || 
				sDateID==null || sDateID.Length==0 || 
				sCategory==null || sCategory.Length==0) bIncomplete = true;
			if (bIncomplete) {
				AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not inserted because the Insert Date page was invalid.",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
                // re-display Edit Calendar Layout
       		editCalendar(0,userHash,responseBodyArrayList); 
				return;
			}
			// The raw strings are passed on as posted. doInsertDateIntoCalendar checks the
			// category, title and year, then converts the parts to a JavaDate.
			doInsertDateIntoCalendar(sDateID,sCategory,sYear,sMonth,sDate,sHour,sMinute,sSecond,sTitle,sColumns,sText,sFormat,iCalendar,userHash,responseBodyArrayList);
		}
		// Insert Date Into Calendar (Class Dates)
  	public void insertDateClass(Hashtable userHash, ArrayList responseBodyArrayList){
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			int iCalendar = (int) userHash["Calendar"];
			if (iCalendar == 0) {
				AppendHtmlTotalFeedbackMessage("Calendar Not Connected","Your user ID is not connected with a calendar.","See your Serf system staff to get connected to a calendar.","","",userHash,responseBodyArrayList);
				return;
			}
			string sYear = httpRequest["Year"];
			string sMonth = httpRequest["Month"];
			string sDate = httpRequest["Date"];
			string sHour = httpRequest["Hour"];
			string sMinute = httpRequest["Minute"];
			string sSecond = httpRequest["Second"];
			// Class dates carry no title or text of their own. Title and text are empty, an empty
			// Columns becomes 0 further on, and format is "3". The date fields are passed on
			// without the presence checks insertDateNonClass makes.
			string sTitle = "";
			string sText = "";
			string sColumns = "";
			string sFormat = "3";
			string sDateID = httpRequest["DateID"];
			string sCategory = httpRequest["Category"];
			doInsertDateIntoCalendar(sDateID,sCategory,sYear,sMonth,sDate,sHour,sMinute,sSecond,sTitle,sColumns,sText,sFormat,iCalendar,userHash,responseBodyArrayList);
		}
		// Insert Date Into Calendar (Routine)
		public void doInsertDateIntoCalendar(string sDateID,string sCategory,string sYear,string sMonth,string sDate,string sHour,string sMinute,string sSecond,string sTitle,string sColumns,string sText,string sFormat,int intCalendarID,Hashtable userHash,ArrayList responseBodyArrayList) {
			// ***** Check the category.
			if (sCategory == null || sCategory.CompareTo("") == 0) {
				AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not inserted because no category was specified.<p>",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
                // re-display Edit Calendar Layout
        		editCalendar(0,userHash,responseBodyArrayList); 
        		return;
        	}
			// Category "1" (class) skips the title check, because editCalendar shows class dates
			// as "Class N" instead of a title.
			if (sCategory.CompareTo("1") != 0) {
				if (sTitle == null || sTitle.CompareTo("") == 0) {
					AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
					BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not inserted because no title was entered.<p>",true,responseBodyArrayList);
					ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
                    // re-display Edit Calendar Layout
            		editCalendar(0,userHash,responseBodyArrayList); 
            		return;
            	}
			} // Class dates do not show a their title.
			// ***** If necessary, check the "Year, month, date, hour, minute, second" field.
			if (sYear == null || sYear.CompareTo("") == 0) {
				AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not inserted because no date was entered.<p>",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
                // re-display Edit Calendar Layout
        		editCalendar(0,userHash,responseBodyArrayList); 
        		return;
        	}
			// Only Year is tested for emptiness. Convert.ToInt32 turns a null part into 0 and
			// throws for text that isn't a whole number.
			int iYear = Convert.ToInt32(sYear);
			int iYearMinus1900 = iYear - 1900;
			int iMonth = Convert.ToInt32(sMonth);
			int iDate = Convert.ToInt32(sDate);
			int iHour = Convert.ToInt32(sHour);
			int iMinute = Convert.ToInt32(sMinute);
			int iSecond = Convert.ToInt32(sSecond);
			// The year is offset by 1900 and the month is 0-based, matching the form's menus.
			// Seconds come from the form too.
			JavaDate instanceJavaDate = new JavaDate(iYearMinus1900,iMonth,iDate,iHour,iMinute,iSecond);
			// The checked strings, now combined into one JavaDate, go to insertDateIntoCalendar,
			// which does the HTML checks, long-text storage and the insert.
			insertDateIntoCalendar(sCategory,sText,sFormat,instanceJavaDate,sTitle,sColumns,intCalendarID,userHash,responseBodyArrayList);
		}
		// Display Edit Date Form
		public void displayEditDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			string sCommand = (string) userHash["Command"];
			// "EditDate" is 8 characters, so "EditDate57" gives "57".
			string sDateID = sCommand.Substring(8);
			// An ID of "-1" comes from a link with no real date behind it, so the editor is simply
			// redrawn.
			if (sDateID.CompareTo("-1") == 0) {
				// "Oops, no date."
				editCalendar(0,userHash,responseBodyArrayList); 
				return;
			}
			long	myDate = 0;
			int iMyType = 0;
			int iColumns = 0;
			int iFormat = 0;
			string sMyTitle = "";
			string sInfo = "";
			string sTemp = "";
			string sFillColor2 = (string) userHash["FillColor2"];
			// Obtain current activity data to populate active state choices
			string strSql = "Select * from Calendars where DateID = " + ToSqlInteger(sDateID);
			SqlDataReader reader = SubmitSqlExecuteReader(strSql,true,userHash);
			// When no row matches, the defaults stay: time 0, type 0, columns 0, format 0 and
			// empty strings.
			if (reader.Read()) {
				int iMyDateID = (int) reader["DateID"];
				int iMyCalendarID = (int) reader["CalendarID"];
				// DateTime is text holding milliseconds. Type, Columns and Formatting are read as
				// short and widened to int.
				sTemp = (string) reader["DateTime"];
				if (sTemp != null) { sTemp = sTemp.Trim(); } else { sTemp = ""; }
				myDate = Convert.ToInt64(sTemp);
				iMyType = (short) reader["Type"];
				sTemp = (string) reader["Title"];
				if (sTemp != null) { sTemp = sTemp.Trim(); } else { sTemp = ""; }
				sMyTitle = ConvertHtmlHexCodesToChars(sTemp,false); // don't convert or-verify - was verified before submission.
				iColumns = (short) reader["Columns"];
				iFormat = (short) reader["Formatting"];
				sTemp = (string) reader["Text"];
				if (sTemp != null) { sTemp = sTemp.Trim(); } else { sTemp = ""; }
				sInfo = ConvertHtmlHexCodesToChars(sTemp,false); // don't convert or-verify - was verified before submission.
				reader.Close();
			}
			// Type 0, from a missing row, matches no branch, so the heading is empty and the
			// action is just the host.
			string sDateType = "" + iMyType;
			string sTitle = "";
			string sActionHref = "http://" +  c.sMyIPAddress;
			if (sDateType.CompareTo("1") == 0) {
				sTitle = "Edit a Class Date";
				sActionHref = sActionHref + "/Default.aspx?editDateClass";
			} else if (sDateType.CompareTo("2") == 0) {
				sTitle = "Edit a Holiday";
				sActionHref = sActionHref + "/Default.aspx?editDateNonClass";
			} else if (sDateType.CompareTo("3") == 0) {
				sTitle = "Edit a Reminder";
				sActionHref = sActionHref + "/Default.aspx?editDateNonClass";
			} else if (sDateType.CompareTo("4") == 0) {
				sTitle = "Edit a Vacation Day";
				sActionHref = sActionHref + "/Default.aspx?editDateNonClass";
			} else if (sDateType.CompareTo("5") == 0) {
				sTitle = "Edit an Announcement";
				sActionHref = sActionHref + "/Default.aspx?editDateNonClass";
			}
			BeginHtmlForm("post",true,sActionHref,responseBodyArrayList);
     		AppendHtmlHeading(sTitle,true,false,2,userHash,responseBodyArrayList);
     		BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			// "Year, month, date" fields render
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the following menus to set the year, month, date, hour, minute, and second, if any.",true,responseBodyArrayList);
			// "Year" menu.
			BeginHtmlDropdownMenu("Year",1,responseBodyArrayList);
			// The stored time is split back into menu values. JavaDate returns the year minus 1900
			// and a 0-based month.
			JavaDate javaDate = new JavaDate(myDate);
			int iYear = javaDate.getYear() + 1900;
			int iMonth = javaDate.getMonth();
			int iDate = javaDate.getDate();
			int iHour = javaDate.getHours();
			int iMinute = javaDate.getMinutes();
			int iSecond = javaDate.getSeconds();
			int iCurrentYear = new JavaDate().getYear() + 1900;
			int k = 0;
			// The list spans 1997 to at least 2010 and stretches to include both the stored year
			// and the current year, with the stored year preselected.
			for (int j=1997; j<2011 || j<=iYear || j<=iCurrentYear; j++) {
				k = j;
				if (j == iYear) {
					AppendHtmlDropdownMenu(k+"",k+"",true,responseBodyArrayList);
				} else {
					AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
				}
			} // endfor
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Month menu.
 			BeginHtmlDropdownMenu("Month",1,responseBodyArrayList);
			// Each month entry is marked selected only when it equals the stored 0-based month.
			if (iMonth == 0) {
	 			AppendHtmlDropdownMenu("0","January",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("0","January",false,responseBodyArrayList);
			}
			if (iMonth == 1) {
	 			AppendHtmlDropdownMenu("1","February",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("1","February",false,responseBodyArrayList);
			}
			if (iMonth == 2) {
	 			AppendHtmlDropdownMenu("2","March",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("2","March",false,responseBodyArrayList);
			}
			if (iMonth == 3) {
	 			AppendHtmlDropdownMenu("3","April",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("3","April",false,responseBodyArrayList);
			}
			if (iMonth == 4) {
	 			AppendHtmlDropdownMenu("4","May",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("4","May",false,responseBodyArrayList);
			}
			if (iMonth == 5) {
	 			AppendHtmlDropdownMenu("5","June",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("5","June",false,responseBodyArrayList);
			}
			if (iMonth == 6) {
	 			AppendHtmlDropdownMenu("6","July",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("6","July",false,responseBodyArrayList);
			}
			if (iMonth == 7) {
	 			AppendHtmlDropdownMenu("7","August",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("7","August",false,responseBodyArrayList);
			}
			if (iMonth == 8) {
	 			AppendHtmlDropdownMenu("8","September",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("8","September",false,responseBodyArrayList);
			}
			if (iMonth == 9) {
	 			AppendHtmlDropdownMenu("9","October",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("9","October",false,responseBodyArrayList);
			}
			if (iMonth == 10) {
	 			AppendHtmlDropdownMenu("10","November",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("10","November",false,responseBodyArrayList);
			}
			if (iMonth == 11) {
	 			AppendHtmlDropdownMenu("11","December",true,responseBodyArrayList);
			} else {
	 			AppendHtmlDropdownMenu("11","December",false,responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Date" menu
 			BeginHtmlDropdownMenu("Date",1,responseBodyArrayList);
			// The stored day of the month is preselected among 1 to 31.
			for (int j=1; j<=31; j++) {
				k = j;
				if (iDate == j) {
					AppendHtmlDropdownMenu(k+"",k+"",true,responseBodyArrayList);
				} else {
					AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
				}
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;&nbsp;&nbsp;",false,responseBodyArrayList);
			// Hour menu
 			BeginHtmlDropdownMenu("Hour",1,responseBodyArrayList);
			for (int j=0; j<=59; j++) {
				k = j;
				if (iHour == j) {
					AppendHtmlDropdownMenu(k+"",k+"",true,responseBodyArrayList);
				} else {
					AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
				}
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,":",false,responseBodyArrayList);
			// Minute menu
 			BeginHtmlDropdownMenu("Minute",1,responseBodyArrayList);
			for (int j=0; j<=59; j++) {
				k = j;
				if (j == iMinute) {
					AppendHtmlDropdownMenu(k+"",k+"",true,responseBodyArrayList);
				} else {
					AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
				}
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,":",false,responseBodyArrayList);
			// Second menu
 			BeginHtmlDropdownMenu("Second",1,responseBodyArrayList);
			for (int j=0; j<=59; j++) {
				k = j;
				if (j == iSecond) {
					AppendHtmlDropdownMenu(k+"",k+"",true,responseBodyArrayList);
				} else {
					AppendHtmlDropdownMenu(k+"",k+"",false,responseBodyArrayList);
				}
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// Class dates get only the date and time menus. Their title, text, format and columns
			// are fixed by editDateClass.
			if (sDateType.CompareTo("1") != 0) {
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title, or heading, that will identify this date:",true,responseBodyArrayList);
				AppendHtmlTextArea("Title",2,30,sMyTitle,false,true,userHash,responseBodyArrayList); // Convert only, since verified previously when submitted.
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You may supply an optional block of text to appear on screen",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"along with this date.  The text may contain HTML tags.",true,responseBodyArrayList);
				// A "~~file~~" reference is swapped for the long string it names, so the text area
				// holds the full text rather than the reference.
				if (sInfo.StartsWith("~~file~~")){
					sInfo = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sInfo.Substring(8),false,userHash,responseBodyArrayList),false);
				} // endif LongString stored in table LongStrings
				AppendHtmlTextArea("Text",6,70,sInfo,true,false,userHash,responseBodyArrayList); // Convert only - submitted before. 
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"In what format do you want this content to flow onto the screen?",true,responseBodyArrayList); 
				BeginHtmlSizedTable(true,0,0,1,0,"",sFillColor2,responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
				// Each radio button is selected only if it matches the stored format. Format 0,
				// from a missing row, selects none.
				bool bflag = false;	if (iFormat == 1) { bflag = true; }
				AppendHtmlRadioButton("Format","1",bflag,"Plain text (preserves carriage returns)",responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
				bflag = false; if (iFormat == 2) { bflag = true; }
				AppendHtmlRadioButton("Format","2",bflag,"Preformatted (preserves all formatting)",responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
				bflag = false; if (iFormat == 3) { bflag = true; }
				AppendHtmlRadioButton("Format","3",bflag,"HTML (ignores carriage returns)",responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList,true);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Do you want the title to appear in the left column alongside this item,",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or would you like this item to fill the screen with no column on the left?",true,responseBodyArrayList);
				// Columns 0 or 1 select "Display the Title Column", matching editCalendar's < 2
				// test.
				bflag = false; if (iColumns < 2) { bflag = true; }
				AppendHtmlRadioButton("Columns","1",bflag,"Display the Title Column",responseBodyArrayList);
				bflag = false; if (iColumns == 2) { bflag = true; }
				AppendHtmlRadioButton("Columns","2",bflag,"Fill the Screen",responseBodyArrayList);
			}
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Edit button to record the changes, or scroll down for other options.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Edit",false,responseBodyArrayList);
	 		// DateID and Category go back with the post so doEditDateIntoCalendar updates this row
	 		// with this type.
	 		AppendHtmlField("",3,"DateID",sDateID,0,0,true,responseBodyArrayList);  // same value.
		 	AppendHtmlField("",3,"Category",sDateType,0,0,true,responseBodyArrayList);  // same value.
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
  	// Make Edit Class Date
  	public void editDateClass(Hashtable userHash, ArrayList responseBodyArrayList){
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			int iCalendar = (int) userHash["Calendar"];
			if (iCalendar == 0) {
				AppendHtmlTotalFeedbackMessage("Calendar Not Connected","Your user ID is not connected with a calendar.","See your Serf system staff to get connected to a calendar.","","",userHash,responseBodyArrayList);
				return;
			}
			string sYear = httpRequest["Year"];
			string sMonth = httpRequest["Month"];
			string sDate = httpRequest["Date"];
			string sHour = httpRequest["Hour"];
			string sMinute = httpRequest["Minute"];
			string sSecond = httpRequest["Second"];
			string sTitle = "";
			string sText = "";
			// Columns "0" and format "3" match the values the jumpstarter stores. The empty title
			// passes because category "1" skips the title check.
			string sColumns = "0";
			string sFormat = "3";
			string sDateID = httpRequest["DateID"];
			string sCategory = httpRequest["Category"];
			doEditDateIntoCalendar(sDateID,sCategory,sYear,sMonth,sDate,sHour,sMinute,sSecond,sTitle,sColumns,sText,sFormat,iCalendar,userHash,responseBodyArrayList);
		}		
  	// Make Edit Non-Class Date
  	public void editDateNonClass(Hashtable userHash, ArrayList responseBodyArrayList){
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			int iCalendar = (int) userHash["Calendar"];
			if (iCalendar == 0) {
				AppendHtmlTotalFeedbackMessage("Calendar Not Connected","Your user ID is not connected with a calendar.","See your Serf system staff to get connected to a calendar.","","",userHash,responseBodyArrayList);
				return;
			}
			string sYear = httpRequest["Year"];
			string sMonth = httpRequest["Month"];
			string sDate = httpRequest["Date"];
			string sHour = httpRequest["Hour"];
			string sMinute = httpRequest["Minute"];
			string sSecond = httpRequest["Second"];
			// All fields are passed as posted. Any that are missing arrive as null, and
			// doEditDateIntoCalendar makes the checks.
			string sTitle = httpRequest["Title"];
			string sText = httpRequest["Text"];
			string sFormat = httpRequest["Format"];
			string sColumns = httpRequest["Columns"];
			string sDateID = httpRequest["DateID"];
			string sCategory = httpRequest["Category"];
			doEditDateIntoCalendar(sDateID,sCategory,sYear,sMonth,sDate,sHour,sMinute,sSecond,sTitle,sColumns,sText,sFormat,iCalendar,userHash,responseBodyArrayList);
		}		
  	// Make Edit Class Date/Non-Class Date (Routine)
  	public void doEditDateIntoCalendar(string sDateID,string sCategory,string sYear,string sMonth,string sDate,string sHour,string sMinute,string sSecond,string sTitle,string sColumns,string sText,string sFormat,int intCalendarID,Hashtable userHash,ArrayList responseBodyArrayList){
			string sSqlExpression  = null;
			// ***** Check the category.
			if (sCategory==null || sCategory.CompareTo("") == 0) {
				AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not inserted because no category was specified.<p>",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
                // re-display Edit Calendar Layout
        		editCalendar(0,userHash,responseBodyArrayList); 
        		return;
        	}
			// As on the insert path, only non-class categories require a title.
			if (sCategory.CompareTo("1") != 0) {
				if (sTitle == null || sTitle.CompareTo("") == 0) { 
					AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
					BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not inserted because no title was entered.<p>",true,responseBodyArrayList);
					ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
                    // re-display Edit Calendar Layout
            		editCalendar(0,userHash,responseBodyArrayList); 
            		return;
            	}
			} // endIf 
			// ***** Convert year, month, date to milliseconds.
			int iYear = Convert.ToInt32(sYear);
			int iMonth = Convert.ToInt32(sMonth);
			int iDate = Convert.ToInt32(sDate);
			int iHour = Convert.ToInt32(sHour);
			int iMinute = Convert.ToInt32(sMinute);
			int iSecond = Convert.ToInt32(sSecond);
			JavaDate instanceJavaDate = new JavaDate(iYear - 1900,iMonth,iDate,iHour,iMinute,iSecond);
			// Path.GetFileName keeps only the last segment after the prefix, so
			// "~~file~~a/b/c.txt" becomes "~~file~~c.txt". The file paths below are then built
			// from a bare name under c.sSerfTextDirectory.
			if (sText.StartsWith("~~file~~")) { sText = "~~file~~" + Path.GetFileName(sText.Substring(8)); }
			// ***** Extra verification needed for this function.
			// Check HTML verification.
			string sTextErr = "";
  			// For a file reference, the file's contents are verified rather than the reference
  			// text. VerifyHtmlInString returns null when it has nothing to report, and otherwise
  			// returns the message shown below.
  			if (sText.StartsWith("~~file~~")){
				string sResult = GetSerfTextFileIntoString(sText.Substring(8));
				sTextErr = VerifyHtmlInString(sResult,userHash,responseBodyArrayList);
			} else {
				sTextErr = VerifyHtmlInString(sText,userHash,responseBodyArrayList);
			}
			if (sTextErr != null) {
		 		AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not submitted because the text contains a syntax error.",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The error message reads as follows:",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sTextErr,true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please press your browser's Back button and correct this error.",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
  				AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
				return;
			}
			// If the text is held in a file, rename the file after this date.
			string sLongStringDir = c.sSerfTextDirectory;
			// The referenced file is renamed to Calendar<id>Date<millis>.txt. Example: calendar 4
			// at time 1700000000000 gives Calendar4Date1700000000000.txt. The stored text becomes
			// a reference to that name.
			if (sText.StartsWith("~~file~~")){
				string sMediumFileName = "Calendar" + intCalendarID + "Date" + instanceJavaDate.getTime() + ".txt" ;
				string sFilenamePath = sLongStringDir + sMediumFileName;
				string sCurrentFilenamePath = sLongStringDir + (sText.Substring(8));
				FileInfo fl = new FileInfo(sCurrentFilenamePath);
				// File.Delete does nothing if the target doesn't exist. Clearing the target first
				// lets MoveTo succeed when an older file already holds that name.
				File.Delete(sFilenamePath);
				fl.MoveTo(sFilenamePath);
				sText = "~~file~~" + sMediumFileName;
			} // End If text in file
			// The title gets the same HTML check as the text.
			sTextErr = VerifyHtmlInString(sTitle,userHash,responseBodyArrayList);
			if (sTextErr != null) {
		 		AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not submitted because the title contains a syntax error.",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The error message reads as follows:",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sTextErr,true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please press your browser's Back button and correct this error.",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
				return;
			}
			// ***** Enter it in the database.
			if (sColumns.Trim().CompareTo("") == 0) {
				// An empty or blank Columns value is stored as 0.
				sColumns = "0";
			}
			// The title may not exceed 252 characters once encoded.
			if (ConvertCriticalCharsToHtmlHexCodes(sTitle).Length > 252) {
				AppendHtmlTotalFeedbackMessage("Date Not Edited","The date was not inserted because the title is too long.","The title field may not contain more than 252 characters.","&nbsp;","Please press your browser's Back button and correct this error.",userHash,responseBodyArrayList);
				return;
			}
			// Text longer than 252 characters goes to the long strings table.
			if (sText.Length > 252) {
				// Text over 252 characters moves to the long strings table. It is keyed by
				// CALENDARSTRINGS, the calendar ID and the date's millisecond time as text. Any
				// entry under that key is deleted first, so the new text replaces it. The row then
				// stores a "~~file~~Calendar<id>Date<millis>.txt" reference.
				DeleteLongStringFromLongStringsTable(c.CALENDARSTRINGS,intCalendarID,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,instanceJavaDate.getTime()+"","",userHash,responseBodyArrayList);
				if (!PutStringIntoLongStringsTable(sText,c.CALENDARSTRINGS,intCalendarID,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,instanceJavaDate.getTime()+"","",userHash,responseBodyArrayList)) {
					AppendHtmlTotalFeedbackMessage("Store a Long String","A problem occurred recording the event.","The former long string could not be written to the long string table.","Please tell your Serf administrator about this.","",userHash,responseBodyArrayList);
					return;
				} // endif LongString not stored in table LongStrings
				sText = "~~file~~Calendar" + intCalendarID + "Date" + instanceJavaDate.getTime() + ".txt";
			} // end IF <252 characters
			// The update matches both DateID and the connected CalendarID, so a DateID from
			// another calendar changes no row and falls through to the error text. The title and
			// text are stored encoded, and the numbers pass through ToSqlInteger.
			sSqlExpression = "update Calendars set Type = " + ToSqlInteger(sCategory) + ", Title = " + 
				"'" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'" + ", DateTime = " + "'"
				+ instanceJavaDate.getTime() + "'" + " , Columns = " + ToSqlInteger(sColumns) + 				", Formatting = " + ToSqlInteger(sFormat) + ", Text = " +
				"'" + ConvertCriticalCharsToHtmlHexCodes(sText) + "'" + " where DateID = " + ToSqlInteger(sDateID) + " and CalendarID = " + intCalendarID;
			int rowsaffected = SubmitSQLExecuteNonQuery(sSqlExpression,userHash);
			// On success the cache is reloaded, and the editor is redrawn with its anchor at the
			// edited date's possibly new time.
			if (rowsaffected!=0) {
				Syllabus S = new Syllabus();
				S.loadCalendarIntoCache(true,intCalendarID,userHash,responseBodyArrayList);
				// And display the date that was edited.
				editCalendar(instanceJavaDate.getTime(),userHash,responseBodyArrayList);
				return;
			}
			// Else, announce an error.
	 		AppendHtmlHeading("Date Not Modified",true,false,2,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The sql command to modify the date failed.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please inform your Serf system staff of this problem.",true,responseBodyArrayList);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
  	}		
		// Insert Date Into Calendar (Common Routine)
		public void insertDateIntoCalendar(string sCategory, string sText, string sFormat, JavaDate dateMilliseconds,string sTitle, string sColumns,int intCalendarID, Hashtable userHash, ArrayList responseBodyArrayList) {
			// Takes the same path as doEditDateIntoCalendar: file reference trimmed to a bare
			// name, HTML checks, file rename, title length, long-text storage. It ends in an
			// insert under a fresh DateID instead of an update.
			if (sText.StartsWith("~~file~~")) { sText = "~~file~~" + Path.GetFileName(sText.Substring(8)); }
			string sTextErr = "";
  			// Verification reads the referenced file's contents when the text is a file reference,
  			// and the text itself otherwise.
  			if (sText.StartsWith("~~file~~")){
				string sResult = GetSerfTextFileIntoString(sText.Substring(8));
				sTextErr = VerifyHtmlInString(sResult,userHash,responseBodyArrayList);
			} else {
				sTextErr = VerifyHtmlInString(sText,userHash,responseBodyArrayList);
			}
			if (sTextErr != null) {
		 		AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not submitted because the text contains a syntax error.",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The error message reads as follows:",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sTextErr,true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please press your browser's Back button and correct this error.",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
  				AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
				return;
			}
			// If the text is held in a file, rename the file after this date.
			string sLongStringDir = c.sSerfTextDirectory;
			// The file name is keyed by calendar and time, the same scheme the long strings
			// fallback below writes into the text.
			if (sText.StartsWith("~~file~~")){
				string sMediumFileName = "Calendar" + intCalendarID + "Date" + dateMilliseconds.getTime() + ".txt" ;
				string sFilenamePath = sLongStringDir + sMediumFileName;
				string sCurrentFilenamePath = sLongStringDir + (sText.Substring(8));
				FileInfo fl = new FileInfo(sCurrentFilenamePath);
				File.Delete(sFilenamePath);
				fl.MoveTo(sFilenamePath);
				sText = "~~file~~" + sMediumFileName;
			} // End If text in file
			// The title gets the same HTML check as the text.
			sTextErr = VerifyHtmlInString(sTitle,userHash,responseBodyArrayList);
			if (sTextErr != null) {
		 		AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was not submitted because the title contains a syntax error.",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The error message reads as follows:",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sTextErr,true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please press your browser's Back button and correct this error.",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
  				AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
				return;
			}
			// ***** Enter it in the database (grab a new serial number first from the sequence.)
			// The title may not exceed 252 characters once encoded.
			if (ConvertCriticalCharsToHtmlHexCodes(sTitle).Length > 252) {
				AppendHtmlTotalFeedbackMessage("Date Not Inserted","The date was not inserted because the title is too long.","The title field may not contain more than 252 characters.","&nbsp;","Please press your browser's Back button and correct this error.",userHash,responseBodyArrayList);
				return;
			}
			if (sColumns.Trim().CompareTo("") == 0) {
				// An empty or blank Columns value, which insertDateClass always sends, is stored
				// as 0.
				sColumns = "0";
			}
			// Text longer than 252 characters goes to the long strings table.
			if (sText.Length > 252) {
				// Long text is stored under CALENDARSTRINGS, this calendar and the time, after
				// clearing any earlier entry under that key. The row keeps only the reference
				// string.
				DeleteLongStringFromLongStringsTable(c.CALENDARSTRINGS,intCalendarID,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,dateMilliseconds.getTime()+"","",userHash,responseBodyArrayList);
				if (!PutStringIntoLongStringsTable(sText,c.CALENDARSTRINGS,intCalendarID,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,dateMilliseconds.getTime()+"","",userHash,responseBodyArrayList)) {
					AppendHtmlTotalFeedbackMessage("Store a Long String","A problem occurred recording the event.","The former long string could not be written to the long string table.","Please tell your Serf administrator about this.","",userHash,responseBodyArrayList);
					return;
				} // endif LongString not stored in table LongStrings
				sText = "~~file~~Calendar" + intCalendarID + "Date" + dateMilliseconds.getTime() + ".txt";
			} // end IF <252 characters
			// request new unique date id from IdentityIndex
			int incomingid = GetIdentityForColumnInTable("Calendars","DateID",userHash,responseBodyArrayList);
			if (incomingid==0) { return; }
			int rowsaffected = 0;
			string sSqlExpression  = null;
			// Column order is DateID, CalendarID, time as text, type, title, columns, format,
			// text. Text values are encoded, and numbers pass through ToSqlInteger.
			sSqlExpression  = "insert into Calendars values (" + incomingid + ", " + intCalendarID + ", " + 
				"'" + dateMilliseconds.getTime() + "', " + ToSqlInteger(sCategory) + ", " + 
				"'" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'" + ",  " + ToSqlInteger(sColumns) + ", " + ToSqlInteger(sFormat) + ", " + 
				"'" + ConvertCriticalCharsToHtmlHexCodes(sText) + "')";
			rowsaffected = SubmitSQLExecuteNonQuery(sSqlExpression,userHash);
			// The reload comes before the redraw, because editCalendar reloads only when a cache
			// key is missing and would otherwise show the old lists.
			if (rowsaffected!=0) {
				// Force a refresh of the calendar.
				Syllabus S = new Syllabus();
				S.loadCalendarIntoCache(true,intCalendarID,userHash,responseBodyArrayList);
				// And display the date that was added.
				editCalendar(dateMilliseconds.getTime(),userHash,responseBodyArrayList);
				return;
			}

			// Else, announce an error.
	 		AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The sql command to insert the date failed.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please inform your Serf system staff of this problem.",true,responseBodyArrayList);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Delete Date
		public void deleteDate(Hashtable userHash, ArrayList responseBodyArrayList) {
			// Limited to dates in the user's connected calendar
			string sCommand = (string) userHash["Command"];
			int iCalendar = (int) userHash["Calendar"];
			// "DeleteDate" is 10 characters, so the rest of the command is the DateID.
			string sDateID = sCommand.Substring(10);
			long lTime = 0;
			string sTemp = "";
			// Look up the time of the date, to return to it afterwards.
			string strSql = "select DateTime from Calendars where DateID = " + ToSqlInteger(sDateID);
			Object objectValue = SubmitSqlExecuteScalar(strSql,userHash);
			if (objectValue != null) {
				sTemp = (string) objectValue;
				sTemp = sTemp.Trim();
				lTime = Convert.ToInt64(sTemp);
			}
  			// The delete also requires the connected CalendarID, so only dates in that calendar
  			// are removed. A zero count shows the failure text.
  			strSql = "delete from Calendars where DateID = " + ToSqlInteger(sDateID) + " and CalendarID = " + iCalendar;
			int rowsaffected = SubmitSQLExecuteNonQuery(strSql,userHash);
			if (rowsaffected==0) {
				AppendHtmlHeading("Date Not Deleted",true,false,2,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The sql command to delete the date failed.",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please inform your Serf system staff of this problem.",true,responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
				return;
			}
			// Force a refresh of the calendar.
			Syllabus S = new Syllabus();
			S.loadCalendarIntoCache(true,iCalendar,userHash,responseBodyArrayList);
			// After the reload, the editor is drawn with the anchor at the next remaining date at
			// or after the deleted one, or at the last date.
			editCalendar(lTime,userHash,responseBodyArrayList);
		}
		// Personal Calendar
		// Add to personal calendar
		public void displayAddToPersonalCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			JavaDate dt = new JavaDate();
			int iCurrentYear = dt.getYear();
			iCurrentYear = iCurrentYear + 1900;
			int iCurrentMonth = dt.getMonth();
			int iCurrentDate = dt.getDate();
			// The shared form is seeded with today's date, 00:00, no category, empty title and
			// text, forewarn 0 and editing ID 0. An editing ID of 0 makes it an add form.
			displayGutsOfAddToPersonalCalendarForm(0,iCurrentYear,iCurrentMonth,iCurrentDate,
				0,0,"","",0,0,userHash,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Display Edit Personal Date Form
		public void displayEditPersonalDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			string sCommand = (string) userHash["Command"];
			int iUserId = (int) userHash["ID"];
			string sSqlExpression  = "";
			// "EditPersonalDate" is 16 characters. The rest must parse as an int, so the ID enters
			// the SQL as a number.
			string sDateID = sCommand.Substring(16);
            int iDateID = Convert.ToInt32(sDateID);
			int iUserIdStoredInPersonalCalendarIndex = 0;
			// first, do a query on the UserCalendars table to see if the dateid has a single
			// tuple, and verify that it was stored with the userid of the user trying
			// to edit it.
			sSqlExpression = "select UserID from UserCalendars where ";
			// Only UserID is fetched first, to check ownership before anything is shown.
			sSqlExpression += "DateID = " + iDateID;
			Object objectValue = SubmitSqlExecuteScalar(sSqlExpression,userHash);
			if (objectValue != null) {
				iUserIdStoredInPersonalCalendarIndex = (int) objectValue;
			}
			// The stored UserID must equal the current user's ID. A missing row leaves 0 and is
			// refused like a date owned by someone else.
			if (iUserIdStoredInPersonalCalendarIndex != iUserId) {
				AppendHtmlTotalFeedbackMessage("Date Not Changed","You do not own the date you are trying to edit,","so you cannot change that date.","If you think you should be able to change this date,","consult with your instructor or Serf system staff.",userHash,responseBodyArrayList);
				return;
			}
			int iDateType = -1;
			int iYear = 0;
			int iMonth = 0;
			int iDate = 0;
			int iHour = 0;
			int iMinute = 0;
			string sTitle = null;
			string sMessage = null;
			int iForewarn = -1;
			string sRetrievable = null;
			sSqlExpression  = "Select * from UserCalendars where DateID = " + iDateID;
			SqlDataReader Reader = SubmitSqlExecuteReader(sSqlExpression,true,userHash);
			if (Reader.Read()) {
				// Category and Forewarn are read as int here, unlike the short columns of
				// Calendars.
				sRetrievable = (string) Reader["DateTime"];
				iDateType = (int) Reader["Category"];
				iForewarn = (int) Reader["Forewarn"];
				sTitle = (string) Reader["Title"];
				if (sTitle != null) { sTitle = sTitle.Trim(); } else { sTitle = ""; }
				sTitle = ConvertHtmlHexCodesToChars(sTitle,false); // don't convert or-verify - was verified before submission.
				sMessage = (string) Reader["Message"];
				if (sMessage != null) { sMessage = sMessage.Trim(); } else { sMessage = ""; }
				sMessage = ConvertHtmlHexCodesToChars(sMessage,false); // don't convert or-verify - was verified before submission.
				Reader.Close();
			} // end IF ReadNext
			// If no row was read, sRetrievable is still null and Convert.ToInt64 gives 0.
			long lDate = Convert.ToInt64(sRetrievable);
			JavaDate dt = new JavaDate(lDate);
			iYear = dt.getYear();
			iYear = iYear + 1900;
			iMonth = dt.getMonth();
			iDate = dt.getDate();
			iHour = dt.getHours();
			iMinute = dt.getMinutes();
			// The DateID passed as the last seed makes the shared form a change form. Its posted
			// DateID makes insertPersonalDate update this row instead of adding one.
			displayGutsOfAddToPersonalCalendarForm(iDateType,iYear,iMonth,iDate,
				iHour,iMinute,sTitle,sMessage,iForewarn,iDateID,userHash,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Delete date from personal calendar in StudentScheduleEditor
		public void deletePersonalDate(Hashtable userHash, ArrayList responseBodyArrayList) {
			string sCommand = (string) userHash["Command"];
			int iUserId = (int) userHash["ID"];
			string sSqlExpression  = "";
			// "DeletePersonalDate" is 18 characters, and the rest is parsed as an int.
			string sDateID = sCommand.Substring(18);
            int iDateID = Convert.ToInt32(sDateID);
			int iUserIdStoredInPersonalCalendarIndex = 0;
			// first, do a query on the UserCalendars table to see if the dateid has a single
			// tuple, and verify that it was stored with the userid of the user trying
			// to edit it.
			sSqlExpression = "select UserID from UserCalendars where ";
			sSqlExpression += "DateID = " + iDateID;
			Object objectValue = SubmitSqlExecuteScalar(sSqlExpression,userHash);
			if (objectValue != null) {
				iUserIdStoredInPersonalCalendarIndex = (int) objectValue;
			}
			if (iUserIdStoredInPersonalCalendarIndex != iUserId) {
				AppendHtmlTotalFeedbackMessage("Date Not Deleted","You do not own the date you are trying to delete,","so you cannot delete that date.","If you think you should be able to delete this date,","consult with your instructor or Serf system staff.",userHash,responseBodyArrayList);
				return;
			}
  			// Ownership was checked above, so the delete goes by DateID alone.
  			sSqlExpression  = "delete from UserCalendars where DateID = " + iDateID;
			int rowsaffected = SubmitSQLExecuteNonQuery(sSqlExpression,userHash);
			if (rowsaffected!=0) {
				AppendHtmlHeading("Personal Date Deleted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The date was deleted from your calendar as requested.",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Printed below are any remaining dates on your personal calendar.",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"To delete another date, click the Delete button for that date,",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down to the options panel for other features.",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
				// Mode 1 lists the remaining dates from now onward, each with its own Delete link.
				displayPersonalCalendar(1,0,userHash,responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
				return;
			}
			AppendHtmlTotalFeedbackMessage("Date Not Deleted","The date could not be deleted due to a system problem.","Please inform your instructor about this.","It is not your fault.","",userHash,responseBodyArrayList);   
		}
		// Display add to personal calendar form
		public void displayGutsOfAddToPersonalCalendarForm(int iSeedCategory,int iSeedYear,int iSeedMonth,int iSeedDate,int iSeedHour,int iSeedMinute,string sSeedTitle,string sSeedText,int iSeedForewarn,int iEditingDateID,Hashtable userHash,ArrayList responseBodyArrayList) {
			// Adding and changing both post to insertPersonalDate. The DateID field at the bottom,
			// 0 for a new date, tells it which to do.
			string sActionURL = "http://" +  c.sMyIPAddress;
			// let server side software know that a new date is being entered, or an old one updated.
			sActionURL = sActionURL + "/Default.aspx?insertPersonalDate";
			BeginHtmlForm("post",true,sActionURL,responseBodyArrayList);
			if (iEditingDateID == 0) {
				AppendHtmlHeading("Add Date to Personal Calendar",true,false,2,userHash,responseBodyArrayList);
			} else {
				AppendHtmlHeading("Change Date on Personal Calendar",true,false,2,userHash,responseBodyArrayList);
			}
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"<p>Calendars consist of a time-ordered series of different kinds of dates.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the following menu and choose the kind of date you want to put on the calendar.",true,responseBodyArrayList);
			// "Category" render.
			BeginHtmlDropdownMenu("Category",1,responseBodyArrayList);
			// Personal categories are numbered differently from course calendar types: 1 reminder,
			// 2 vacation, 3 announcement, 4 holiday, 5 school, 6 job. getIconForDateType and
			// getCategoryForDateType use the same numbering.
			bool bMySelected = false;
			if (iSeedCategory == 1) { bMySelected = true; } else { bMySelected = false; }
			AppendHtmlDropdownMenu("1","Reminder",bMySelected,responseBodyArrayList);
			if (iSeedCategory == 2) { bMySelected = true; } else { bMySelected = false; }
			AppendHtmlDropdownMenu("2","Vacation",bMySelected,responseBodyArrayList);
			if (iSeedCategory == 3) { bMySelected = true; } else { bMySelected = false; }
			AppendHtmlDropdownMenu("3","Announcement",bMySelected,responseBodyArrayList);
			if (iSeedCategory == 4) { bMySelected = true; } else { bMySelected = false; }
			AppendHtmlDropdownMenu("4","Holiday",bMySelected,responseBodyArrayList);
			if (iSeedCategory == 5) { bMySelected = true; } else { bMySelected = false; }
			AppendHtmlDropdownMenu("5","School",bMySelected,responseBodyArrayList);
			if (iSeedCategory == 6) { bMySelected = true; } else { bMySelected = false; }
			AppendHtmlDropdownMenu("6","Job",bMySelected,responseBodyArrayList);
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Year, month, date" fields render
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the following menus to set the year, month, and date.",true,responseBodyArrayList);
			JavaDate instanceJavaDate = new JavaDate();
			long lToday = instanceJavaDate.getTime();
			// Today's date is shown as a reference, since the menus may be seeded with another
			// date when editing.
			string sToday = "Today's date is " +  SerfDateString(lToday,false,false) + ".";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sToday,true,responseBodyArrayList);
			BeginHtmlDropdownMenu("Year",1,responseBodyArrayList);
			int k = 0;
			// Years run from 1998 to at least 2010, stretching to the seed year and the current
			// year. A seed year of 0 selects no entry.
			for (int j=1998; j<2011 || j<=iSeedYear || j<=instanceJavaDate.getYear()+1900; j++) {
				k = j;
				if (j == iSeedYear) { bMySelected = true; } else { bMySelected = false; }
				AppendHtmlDropdownMenu(k+"",k+"",bMySelected,responseBodyArrayList);
			} // endfor 
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
 			BeginHtmlDropdownMenu("Month",1,responseBodyArrayList);
			if (iSeedMonth == 0) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("0","January",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 1) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("1","February",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 2) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("2","March",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 3) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("3","April",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 4) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("4","May",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 5) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("5","June",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 6) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("6","July",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 7) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("7","August",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 8) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("8","September",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 9) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("9","October",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 10) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("10","November",bMySelected,responseBodyArrayList);
			if (iSeedMonth == 11) { bMySelected = true; } else { bMySelected = false; }
 			AppendHtmlDropdownMenu("11","December",bMySelected,responseBodyArrayList);
 			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Date" menu
 			BeginHtmlDropdownMenu("Date",1,responseBodyArrayList);
			for (int j=1; j<=31; j++) {
				k = j;
				if (j == iSeedDate) { bMySelected = true; } else { bMySelected = false; }
				AppendHtmlDropdownMenu(k+"",k+"",bMySelected,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// Hours run 0 to 23 and minutes 0 to 59. There is no seconds menu, and
			// insertPersonalDate always uses 0 seconds.
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You may also set the hour and minute, or leave them set to zero if the time doesn't matter.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Hour",false,responseBodyArrayList);
			// "Hour" menu
 			BeginHtmlDropdownMenu("Hour",1,responseBodyArrayList);
			for (int j=0; j<=23; j++) {
				k = j;
				if (j == iSeedHour) { bMySelected = true; } else { bMySelected = false; }
				AppendHtmlDropdownMenu(k+"",k+"",bMySelected,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		 	AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Minute",false,responseBodyArrayList);
			// "Minute" menu
 			BeginHtmlDropdownMenu("Minute",1,responseBodyArrayList);
			for (int j=0; j<=59; j++) {
				k = j;
				if (j == iSeedMinute) { bMySelected = true; } else { bMySelected = false; }
				AppendHtmlDropdownMenu(k+"",k+"",bMySelected,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
			// "Title" render
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title, or heading, that will identify this date:",true,responseBodyArrayList);
			AppendHtmlField("",1,"Title",sSeedTitle,30,80,true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You may supply an optional block of text to appear",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"on screen along with this date.",true,responseBodyArrayList);
			// A "~~file~~" seed is replaced by the long string it names, so an edit shows the full
			// text.
			if (sSeedText.StartsWith("~~file~~")){
				sSeedText = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sSeedText.Substring(8),false,userHash,responseBodyArrayList),false);
			} // endif LongString stored in table LongStrings
			// Enter it in a write-in text area.
			AppendHtmlTextArea("Text",6,70,sSeedText,true,false,userHash,responseBodyArrayList); // Convert on write-back - submitted previously.
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"How many days prior to this date do you want Serf to begin reminding you about this?",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Forewarn",false,responseBodyArrayList);
			BeginHtmlDropdownMenu("Forewarn",1,responseBodyArrayList);
			// Forewarn is the number of days before the date that the reminder view starts showing
			// it, from 0 to 90.
			for (int j=0; j<=90; j++) {
				k = j;
				if (j == iSeedForewarn) { bMySelected = true; } else { bMySelected = false; }
				AppendHtmlDropdownMenu(k+"",k+"",bMySelected,responseBodyArrayList);
			} // end for
	 		ConcludeHtmlDropdownMenu(responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"days prior",false,responseBodyArrayList);
			// "Submit Button" render
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Insert button to insert this item, or scroll down for other options.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Insert",false,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			// The editing ID goes out as text, "0" for a new date.
			string sTemp = iEditingDateID + "";
		 	AppendHtmlField(null,3,"DateID",sTemp,0,0,true,responseBodyArrayList); 
			ConcludeHtmlForm(true,responseBodyArrayList);
		}
		// Insert Date Into Personal Calendar
		public void insertPersonalDate(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			string sCategory = httpRequest["Category"];
			string sYear = httpRequest["Year"];
			string sMonth = httpRequest["Month"];
			string sDate = httpRequest["Date"];
			string sHour = httpRequest["Hour"];
			string sMinute = httpRequest["Minute"];
			string sTitle = httpRequest["Title"];
			string sText = httpRequest["Text"];
			string sForewarn = httpRequest["Forewarn"];
			string sDateID = httpRequest["DateID"];
			// ***** Check the same things as insertDate
			string sErrorMessage = null;
			// ***** Check the category.
			if (sCategory == null || sCategory.CompareTo("") == 0) {
				// The three checks run in order and each failure overwrites the message, so the
				// last one wins. A missing year is reported over a missing title, and a missing
				// title over a missing category.
				sErrorMessage  = "The date was not inserted because no category was specified.";
			}
			if (sTitle == null || sTitle.CompareTo("") == 0) {
				sErrorMessage  = "The date was not inserted because no title was entered.";
			} 
			// ***** If necessary, check the "Year, month, date" field.
			if (sYear == null || sYear.CompareTo("") == 0) {
				sErrorMessage  = "The date was not inserted because no date was entered.";
			}
			// Above 3 "if" blocks check the same things as insertDate...
			if (sErrorMessage != null) {
				// For the redisplay, missing values become 0 and present ones are parsed, so the
				// form comes back with what was posted, under editing ID 0.
				int iCategory = -1;
				if (sCategory == null) { iCategory = 0; } else { iCategory = Convert.ToInt32(sCategory); } 
				int iEnteredYear = -1;
				if (sYear == null) { iEnteredYear = 0; } else { iEnteredYear = Convert.ToInt32(sYear); } 
				int iEnteredMonth = -1;
				if (sMonth == null) { iEnteredMonth = 0; } else { iEnteredMonth = Convert.ToInt32(sMonth); } 
				int iEnteredDate = -1;
				if (sDate == null) { iEnteredDate = 0; } else { iEnteredDate = Convert.ToInt32(sDate); } 
				int iEnteredHour = -1;
				if (sHour == null) { iEnteredHour = 0; } else { iEnteredHour = Convert.ToInt32(sHour); } 
				int iEnteredMinute = -1;
				if (sMinute == null) { iEnteredMinute = 0; } else { iEnteredMinute = Convert.ToInt32(sMinute); } 
				string sMyTitle = null;
				if (sTitle == null) { sMyTitle = ""; } else { sMyTitle = sTitle; } 
				string sMyText = null;
				if (sText == null) { sMyText = ""; } else { sMyText = sText; } 
				int iEnteredForewarn = -1;
				if (sForewarn == null) { iEnteredForewarn = 0; } else { iEnteredForewarn = Convert.ToInt32(sForewarn); }
				AppendHtmlHeading("Date Not Inserted",true,false,2,userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sErrorMessage,true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList); 
				displayGutsOfAddToPersonalCalendarForm(iCategory,iEnteredYear,iEnteredMonth,iEnteredDate,iEnteredHour,iEnteredMinute,sMyTitle,sMyText,iEnteredForewarn,0,userHash,responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
				return;
			}  // End Errors 
			int iYear = Convert.ToInt32(sYear);
			// ***** Convert year, month, date to milliseconds.
			int iYearMinus1900 = iYear - 1900;
			int iMonth = Convert.ToInt32(sMonth);
			int iDate = Convert.ToInt32(sDate);
			int iHour = Convert.ToInt32(sHour);
			int iMinute = Convert.ToInt32(sMinute);
			// Personal dates have no seconds, so 0 is used.
			JavaDate instanceJavaDate = new JavaDate(iYearMinus1900,iMonth,iDate,iHour,iMinute,0);
			int iForewarn = -1;
			// An empty or missing forewarn is stored as 0 days.
			if (sForewarn == null || sForewarn.CompareTo("") == 0) {
				iForewarn = 0;
			} else {
				iForewarn = Convert.ToInt32(sForewarn);
			}
			// DateID 0 means a new row, and any other value replaces that row. Convert.ToInt32 of
			// a missing field gives 0.
			int iReplacingDateID = Convert.ToInt32(sDateID);
			insertDateIntoPersonalCalendar(sCategory,sText,instanceJavaDate,sTitle,iForewarn,iReplacingDateID,userHash,responseBodyArrayList);
		}
		// Insert Date Into Personal Calendar (Common Routine)
		public void insertDateIntoPersonalCalendar(string sCategory, string sText, JavaDate dateMilliseconds, string sTitle,int iForewarn,int iReplacingDateID,Hashtable userHash,ArrayList responseBodyArrayList) {
			int iUserID = (int) userHash["ID"];
			string sLongStringDir = c.sSerfTextDirectory;
			// ***** Before we begin, verify the title and the HTML text in input area.
			string sTextErr = "";
            // Both checks run before anything is written. A non-null result is the message shown
            // to the user.
            sTextErr = VerifyHtmlInString(sText,userHash,responseBodyArrayList);
			if (sTextErr != null) {
				AppendHtmlTotalFeedbackMessage("Date Not Inserted","The date was not inserted because the text contains a syntax error.","The error message reads as follows:",sTextErr,"Please press your browser's Back button and correct this error.",userHash,responseBodyArrayList);
				return;
			}
			// ***** Before we begin, verify the title and the HTML text in input area.
            sTextErr = VerifyHtmlInString(sTitle,userHash,responseBodyArrayList);
			if (sTextErr != null) {
				AppendHtmlTotalFeedbackMessage("Date Not Inserted","The date was not inserted because the title contains a syntax error.","The error message reads as follows:",sTextErr,"Please press your browser's Back button and correct this error.",userHash,responseBodyArrayList);
				return;
			}
			// ***** Enter it in the database.
			// Text longer than 252 characters goes to the long strings table.
			if (sText.Length > 252) {
				// Long text is keyed by USERCALENDARSTRINGS, the user's ID and the time. Any
				// earlier entry under that key is removed first, and the row keeps a
				// "~~file~~UserCalendar<user>Date<millis>.txt" reference.
				DeleteLongStringFromLongStringsTable(c.USERCALENDARSTRINGS,iUserID,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,dateMilliseconds.getTime()+"","",userHash,responseBodyArrayList);
				if (!PutStringIntoLongStringsTable(sText,c.USERCALENDARSTRINGS,iUserID,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,dateMilliseconds.getTime()+"","",userHash,responseBodyArrayList)) {
					AppendHtmlTotalFeedbackMessage("Store a Long String","A problem occurred recording the event.","The former long string could not be written to the long string table.","Please tell your Serf administrator about this.","",userHash,responseBodyArrayList);
					return;
				} // endif LongString not stored in table LongStrings
				sText = "~~file~~UserCalendar" + iUserID + "Date" + dateMilliseconds.getTime() + ".txt";
			} // end IF <252 characters
			int iRequestedDateID = 0;
			string sSqlExpression = null;
			// The UserID condition limits the update to the current user's own row. Another user's
			// DateID changes nothing and reports failure.
			if (iReplacingDateID != 0) { // Replacing
                sSqlExpression  = "update UserCalendars set DateTime = '" + 
                    dateMilliseconds.getTime() + "', Category = " + ToSqlInteger(sCategory) + ", Forewarn = " +  
                    iForewarn + ", Title = " + 
                    "'" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'" + ",  Message = " + 
                    "'" + ConvertCriticalCharsToHtmlHexCodes(sText) + "'" + " where DateID = " + iReplacingDateID + " and UserID = " + iUserID;
			} else { // Inputing 
				// request new unique date id from IdentityIndex
				iRequestedDateID = GetIdentityForColumnInTable("UserCalendars","DateID",userHash,responseBodyArrayList);
				if (iRequestedDateID==0) { return; }
				// Column order is DateID, UserID, time as text, category, an empty-string column,
				// forewarn, title, text. Title and text are stored encoded.
				sSqlExpression  = "insert into UserCalendars values (" + iRequestedDateID + ", " + iUserID + ", " + 
					"'" + dateMilliseconds.getTime() + "', " + ToSqlInteger(sCategory) + ", " + "''" + ", " + iForewarn + ", " + 
					"'" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'" + ",  " + 
					"'" + ConvertCriticalCharsToHtmlHexCodes(sText) + "'" + ")";
			}
			// Both the update and the insert report "added" on success.
			int rowsaffected = SubmitSQLExecuteNonQuery(sSqlExpression,userHash);
			if (rowsaffected!=0) {
				AppendHtmlTotalFeedbackMessage("Date Added to Calendar","The date has been added to your personal calendar.","","","",userHash,responseBodyArrayList);
			}	else {
			// Else, announce an error.
				AppendHtmlTotalFeedbackMessage("Date Not Inserted","The sql command to insert the date failed.","Please inform your instructor of this problem.","","",userHash,responseBodyArrayList);
			}
		}
		// Display delete from personal calendar form
		public void displayDeleteFromPersonalCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			AppendHtmlHeading("Delete a Personal Date",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Printed below are the dates on your personal calendar.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"To delete a date, click the Delete button for that date.",true,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			// Mode 1 lists dates from now onward, each with a Delete link.
			displayPersonalCalendar(1,0,userHash,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Display edit personal calendar form
		public void displayEditPersonalCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			AppendHtmlHeading("Change a Personal Date",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Printed below are the dates on your personal calendar.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"To change a date, click the Edit button for that date.",true,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			// Mode 2 lists dates from now onward, each with an Edit link.
			displayPersonalCalendar(2,0,userHash,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Daily Calendar
		public void displayDailyCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
			string sCommand = (string) userHash["Command"];
			long iDeleteid = 0;
			int iViewmode = 3;
			string sViewmode = null;
			int iStartid = 0;
			int iEndid = 0;
			// The command has the form DailyCalendar<millis>:<mode>. "DailyCalendar" is 13
			// characters, so the time starts at index 13 and ends at the first colon or the end.
			// Example: "DailyCalendar1700000000000:2" gives time 1700000000000 and mode 2.
			// "DailyCalendar" alone keeps time 0 (now) and mode 3.
			if (sCommand.Length > 13) {
				iStartid = 13;
			}
			int iGetNextColon = sCommand.IndexOf(":");
			if (iGetNextColon != -1) {
				iEndid = iGetNextColon;
			} else {
				iEndid = sCommand.Length;
			}
			// The time part is parsed with Convert.ToInt64, so anything but digits there throws.
			if (iStartid > 0) {
				sViewmode = sCommand.Substring(iStartid,iEndid - iStartid);
				iDeleteid = Convert.ToInt64(sViewmode);
			}
			// The mode after the colon keeps Earlier and Later links in the same list mode.
			if (iGetNextColon != -1) {
				sViewmode = sCommand.Substring(iGetNextColon + 1);
				iViewmode = Convert.ToInt32(sViewmode);
			} 
			// Only modes 1 to 3 get a heading here. Any other mode is passed to
			// displayPersonalCalendar without one.
			if (iViewmode == 1) {
				AppendHtmlHeading("Delete a Personal Date",true,false,2,userHash,responseBodyArrayList);
			} else if (iViewmode == 2) {
				AppendHtmlHeading("Change a Personal Date",true,false,2,userHash,responseBodyArrayList);
			} else if (iViewmode == 3) {
				AppendHtmlHeading("Daily Calendar",true,false,2,userHash,responseBodyArrayList);
			}
			displayPersonalCalendar(iViewmode,iDeleteid,userHash,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}  // End displayDailyCalendar
		// Weekly Calendar
		public void displayWeeklyCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
			string sCommand = (string) userHash["Command"];
			long iDeleteid = 0;
			string sViewmode = null;
			// "WeeklyCalendar" is 14 characters, and the rest is a millisecond time naming the
			// week to show. Without it, 0 selects the current week.
			if (sCommand.Length > 14) {
				sViewmode = sCommand.Substring(14);
				iDeleteid = Convert.ToInt64(sViewmode);
			}
			AppendHtmlHeading("Weekly Calendar",true,false,2,userHash,responseBodyArrayList);
			displayPersonalCalendar(4,iDeleteid,userHash,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}  // End displayWeekCalendar
		// Monthly Calendar
		public void displayMonthlyCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
			string sCommand = (string) userHash["Command"];
			long iDeleteid = 0;
			string sViewmode = null;
			// "MonthlyCalendar" is 15 characters. Any time inside a month selects that whole
			// month.
			if (sCommand.Length > 15) {
				sViewmode = sCommand.Substring(15);
				iDeleteid = Convert.ToInt64(sViewmode);
			}
			AppendHtmlHeading("Monthly Calendar",true,false,2,userHash,responseBodyArrayList);
			displayPersonalCalendar(5,iDeleteid,userHash,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}  // End displayMonthsCalendar
		// Create Personal Calendar (displayPersonalCalendar)
		// View modes: 1-delete list, 2-edit list, 3-daily, 4-weekly, 5-monthly, 6-reminders of the day.
		public void displayPersonalCalendar(int iViewMode,long lViewParam,Hashtable userHash,ArrayList responseBodyArrayList){
			// All six modes read the same rows: every UserCalendars entry of this user.
			int iPtuserid = (int) userHash["ID"];
			string sColBorder = (string) userHash["ColBorder"];
			int iColBorder = 0;
			if (sColBorder !=null && sColBorder.CompareTo("") != 0) {
				iColBorder = Convert.ToInt32(sColBorder);
			}
			string sColCellSpacing = (string) userHash["ColCellSpacing"];
			int iColCellSpacing = 0;
			if (sColCellSpacing !=null && sColCellSpacing.CompareTo("") != 0) {
				iColCellSpacing = Convert.ToInt32(sColCellSpacing);
			}
			string sColCellPadding = (string) userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (sColCellPadding !=null && sColCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
			string sCol1BG = (string) userHash["Col1BG"];
			string sCol2BG = (string) userHash["Col2BG"];
			string sCol1TextColor = (string) userHash["Col1TextColor"];
			string sCol2TextColor = (string) userHash["Col2TextColor"];
			string sHeadingColor = (string) userHash["HeadingColor"];
			// Relative icon and button sources are prefixed with this directory URL, while sources
			// starting with "http" are used as given.
			string sServerName = c.sSerfWebDirectoryURL;
			string sDayName = "";
			string myDateString = "";
			long lDate = 0;
			// One day is 86,400,000 ms. List modes use it to keep showing dates within 24 hours of
			// the view time.
			long lDayInMilliseconds = 24 * 60 * 60 * 1000;
			long lStartOfThisCalendar = 0;
			long lEarliestTime = 0;
			ArrayList dateSeries = new ArrayList();
			int iDateid = -1;
			string sRetrievable = null;
			int iType = -1;
			int iForewarn = -1;
			string sOutputTitle = null;
			string sOutputMessage = null;
			// From scheduler step, make local JavaDates.
			JavaDate todayJavaDate = null;
			// A view time of 0 means now. Otherwise the passed time, such as a week or month
			// start, anchors the view.
			if (lViewParam == 0) {
				todayJavaDate = new JavaDate(); // Now.
			} else {
				todayJavaDate = new JavaDate(lViewParam);
			}
			int iCurrentYear = todayJavaDate.getYear(); // 97 means 1997.
			int iCurrentMonth = todayJavaDate.getMonth();  // January is 0.
			int iCurrentDate = todayJavaDate.getDate(); // 1 to 31
			int iDayOfWeek = todayJavaDate.getDay();  // 0 to 6, Sun to Sat
			int iDaysSinceFirstDayOfWeek = iDayOfWeek;
			// For the month view, whole weeks are added to the offset while the date is 7 or more,
			// which moves the start back to a Sunday near the 1st. Example: the 20th on a
			// Wednesday gives 3 + 14 = 17, so the start is the 3rd, a Sunday.
			if (iViewMode == 5) {
				int iModDate = iCurrentDate;
				while (iModDate >= 7) {
					iModDate = iModDate - 7;
					iDaysSinceFirstDayOfWeek = iDaysSinceFirstDayOfWeek + 7;
				}
			}
			// The day number can be zero or negative. Example: the 3rd on a Friday gives 3 - 5 =
			// -2. JavaDate is relied on to carry that into the previous month. The result is the
			// Sunday that starts the week view.
			JavaDate todayJavaDateSpecifyingWeekViewStart=new JavaDate(iCurrentYear,iCurrentMonth,(iCurrentDate-iDaysSinceFirstDayOfWeek));
			long lWeekStart = todayJavaDateSpecifyingWeekViewStart.getTime();
			// The next and previous week starts are also used for the weekly Later and Earlier
			// links.
			JavaDate nextWeekJavaDateSpecifyingWeekViewStart=new JavaDate(iCurrentYear,iCurrentMonth,(iCurrentDate-iDaysSinceFirstDayOfWeek+7));
			nextWeekJavaDateSpecifyingWeekViewStart.getTime();
			JavaDate previousWeekJavaDateSpecifyingWeekViewStart=new JavaDate(iCurrentYear,iCurrentMonth,(iCurrentDate-iDaysSinceFirstDayOfWeek-7));
			previousWeekJavaDateSpecifyingWeekViewStart.getTime();
			// find the first day of the week that contains the start of the month.
			JavaDate startOfCurrentMonthJavaDate=new JavaDate(iCurrentYear,iCurrentMonth,1);
			int dayOfWeekOfStartOfMonth = startOfCurrentMonthJavaDate.getDay();
			// The month grid starts on the Sunday on or before the 1st. Example: a month whose 1st
			// is a Wednesday (3) starts the grid at day -2, three days earlier.
			JavaDate monthStartJavaDateSpecifyingWeekViewStart=new JavaDate(iCurrentYear,iCurrentMonth,(1-dayOfWeekOfStartOfMonth));
			long lMonthStart = monthStartJavaDateSpecifyingWeekViewStart.getTime();
			// Determine whether this is a leap year to help adjust the draw of the month.
			bool bIsLeapYear = false;
			// Here the year is JavaDate's year minus 1900. Since 1900 is itself a multiple of
			// four, the same subtract-by-4 test gives the same answer as on the full year.
			// Example: 124 for 2024 ends at 0.
			int iYearMultipleOfFour = iCurrentYear;
			while (iYearMultipleOfFour > 0) {
				iYearMultipleOfFour = iYearMultipleOfFour - 4;
			}
			if (iYearMultipleOfFour == 0) { bIsLeapYear = true; }
			int iDayOfWeekOfFirstDayOfThisMonth = startOfCurrentMonthJavaDate.getDay();
			int iMonthOfFirstDayOfThisMonth = startOfCurrentMonthJavaDate.getMonth();
			int iDateOfFirstDayOfThisMonth = startOfCurrentMonthJavaDate.getDate();
			int iYearOfFirstDayOfThisMonth = startOfCurrentMonthJavaDate.getYear();
			int iMonthViewRows = 0;
			// A non-leap February whose 1st is a Sunday fills exactly 28 cells. Every other month
			// starts from 35.
			if ((!bIsLeapYear) && iDayOfWeekOfFirstDayOfThisMonth == 0 && iMonthOfFirstDayOfThisMonth == 1 && iDateOfFirstDayOfThisMonth == 1) { 
				// A February starting on Sunday fills exactly four weeks.
				iMonthViewRows = 28;
			} else {
				iMonthViewRows = 35;
			}
			// Find how many days are in this month.
			int iDaysInMonth = 0;
			if (iMonthOfFirstDayOfThisMonth == 0 ) { iDaysInMonth = 31; }  // Jan
			else if (iMonthOfFirstDayOfThisMonth == 1 ) { // Feb
				if (bIsLeapYear) {
					iDaysInMonth = 29;
				} else {
					iDaysInMonth = 28;
				}
			}  else if (iMonthOfFirstDayOfThisMonth == 2) {  // Mar.
				iDaysInMonth = 31;
			}  else if (iMonthOfFirstDayOfThisMonth == 3) {  // Apr.
				iDaysInMonth = 30;
			}  else if (iMonthOfFirstDayOfThisMonth == 4) {  // May
				iDaysInMonth = 31;
			}  else if (iMonthOfFirstDayOfThisMonth == 5) {  // Jun
				iDaysInMonth = 30;
			}  else if (iMonthOfFirstDayOfThisMonth == 6) {  // Jul
				iDaysInMonth = 31;
			}  else if (iMonthOfFirstDayOfThisMonth == 7) {  // Aug
				iDaysInMonth = 31;
			}  else if (iMonthOfFirstDayOfThisMonth == 8) {  // Sep
				iDaysInMonth = 30;
			}  else if (iMonthOfFirstDayOfThisMonth == 9) {  // Oct
				iDaysInMonth = 31;
			}  else if (iMonthOfFirstDayOfThisMonth == 10) {  // Nov
				iDaysInMonth = 30;
			}  else if (iMonthOfFirstDayOfThisMonth == 11) {  // Dec
				iDaysInMonth = 31;
			}
			// A sixth row is added when the leading days before the 1st plus the month's days
			// exceed the grid. Example: a 31-day month starting on Saturday needs 6 + 31 = 37, so
			// the grid grows to 42 cells.
			if ((dayOfWeekOfStartOfMonth + iDaysInMonth) > iMonthViewRows) {
				// Add another week to the calendar.
				iMonthViewRows = iMonthViewRows + 7;
			}
			long lStartOfThisMonth = startOfCurrentMonthJavaDate.getTime();
			// Find milliseconds in next month.
			int iMonthAfter = iCurrentMonth+1;
			int iYearAfter = iCurrentYear;
			// December rolls into January of the next year. The result bounds the grey cells and
			// feeds the monthly Later link.
			if (iCurrentMonth == 11) { // Dec
				iMonthAfter = 0;  // Jan, next year.
				iYearAfter++;
			}
			JavaDate startOfMonthAfterCurrentMonthJavaDate=new JavaDate(iYearAfter,iMonthAfter,1);
			long lStartOfMonthAfterThisMonth = startOfMonthAfterCurrentMonthJavaDate.getTime();
			// Find milliseconds in past month.
			int iMonthBefore = iCurrentMonth-1;
			int iYearBefore = iCurrentYear;
			// January rolls back to December of the previous year. The result feeds the monthly
			// Earlier link.
			if (iMonthBefore < 0) { // Jan
				iMonthBefore = 11;  // Dec, past year.
				iYearBefore--;
			}
			JavaDate startOfMonthBeforeCurrentMonthJavaDate=new JavaDate(iYearBefore,iMonthBefore,1);
			long lStartOfMonthBeforeThisMonth = startOfMonthBeforeCurrentMonthJavaDate.getTime();
			// The end of the month view.
			JavaDate monthViewEndJavaDate=new JavaDate(iCurrentYear,iCurrentMonth,(1-dayOfWeekOfStartOfMonth+iMonthViewRows));
			long lMonthViewEnd = monthViewEndJavaDate.getTime();
			// Drawing state for the grid views. iMonthCellCounter and iWeekColumnCounter count the
			// cells begun. iWeekColumnPointer holds the open week cell's day offset.
			// lOpenMonthCellDate is nonzero while a month cell is open.
			int iMonthCellCounter = 0;
			int iWeekColumnCounter = 0;
			int iWeekColumnPointer = 0;
			int dayNumberOffset = 0;
			long lOpenMonthCellDate = 0;
			int numberToFillWithBlanks = 0;
			bool bFinishedWeekRow = false;
			bool bFinishedMonth = false;
			bool bLoopFlag = false;
			int iFillExcessToThisColumn = 0;
			long lCalendarTime = -1;
			string sCellColor = "";
			// Grid days outside the current month use this fixed sTableColor shade, and days
			// inside use Col1BG.
			string sTableColor = "dddddd";
			// lToday is midnight of the view date. The reminder window test compares against it.
			JavaDate instanceTodayJavaDate = new JavaDate(iCurrentYear,iCurrentMonth,iCurrentDate);
			long lToday = instanceTodayJavaDate.getTime();
			JavaDate instanceTomorrowJavaDate = new JavaDate(iCurrentYear,iCurrentMonth,iCurrentDate + 1);
			instanceTomorrowJavaDate.getTime();
			int iDateCounter = 0;
			int iCellCounter = 0;
			int iFirstEmittedDate = 0;
			int iLastEmittedDate = 0;
			int iRowRemainder = 0;
			string sPretext = "";
			// The week view draws a header row of day names, then a row of date labels, then one
			// open row for the items.
			if (iViewMode == 4) { //  Weekly Calendar
				BeginHtmlSizedTable(true,1,0,2,7,"600",sCol2BG,responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				for (int j=1; j<8; j++) {
 					BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
					if (j == 1) { sDayName = "Sunday"; }
					else if (j == 2) { sDayName = "Monday"; }
					else if (j == 3) { sDayName = "Tuesday"; }
					else if (j == 4) { sDayName = "Wednesday"; }
					else if (j == 5) { sDayName = "Thursday"; }
					else if (j == 6) { sDayName = "Friday"; }
					else if (j == 7) { sDayName = "Saturday"; }
					AppendHtmlReversedLabel(sDayName,true,-1,userHash,responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
				}
				ConcludeHtmlTableRow(responseBodyArrayList);
				// Emit the row of dates.
				BeginHtmlTableRow(responseBodyArrayList);
				for (int j=0; j<7; j++) {
 					BeginHtmlTableCell(responseBodyArrayList,2,2,"",sCol1BG);
					JavaDate instanceWeekViewDate = new JavaDate(iCurrentYear,iCurrentMonth,(iCurrentDate-iDaysSinceFirstDayOfWeek+j));
					lDate = instanceWeekViewDate.getTime();
	   				// Each label is SerfDateString with flags (true, false), minus its first four
	   				// characters.
	   				myDateString = SerfDateString(lDate,true,false).Substring(4);
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,myDateString,false,responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
				}
				// The item row is opened here and stays open. Cells are begun inside the item loop
				// and closed by the clean-up after it.
				BeginHtmlTableRow(responseBodyArrayList);
			}/* End emitting first row of numbers in a week display */
			// The month view emits only the day names here. A row of date labels is emitted before
			// every seven cells later on.
			if (iViewMode == 5) { // Monthly Calendar
				BeginHtmlSizedTable(true,1,0,2,7,"600",sCol2BG,responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				for (int j=1; j<8; j++) {
					BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
					if (j == 1) { sDayName = "Sunday"; }
					else if (j == 2) { sDayName = "Monday"; }
					else if (j == 3) { sDayName = "Tuesday"; }
					else if (j == 4) { sDayName = "Wednesday"; }
					else if (j == 5) { sDayName = "Thursday"; }
					else if (j == 6) { sDayName = "Friday"; }
					else if (j == 7) { sDayName = "Saturday"; }
					AppendHtmlReversedLabel(sDayName,true,-1,userHash,responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
				}
				ConcludeHtmlTableRow(responseBodyArrayList);
			}/* End emitting the day names of a month */
			// Rows are copied into parallel lists indexed alike, so the reader is closed before
			// any drawing. The monthly clean-up can then read entries by index.
			ArrayList dateIDArrayList = new ArrayList();
			ArrayList dateTimeArrayList = new ArrayList();
			ArrayList categoryArrayList = new ArrayList();
			ArrayList forewarnArrayList = new ArrayList();
			ArrayList titleArrayList = new ArrayList();
			ArrayList messageArrayList = new ArrayList();
			bool bNoDatesAppeared = true;
			// DateTime is text holding milliseconds. Ordering by its length first, then by value,
			// sorts numerically, so "99" comes before "100".
			string sSqlSortOfRetrieved = "select * from UserCalendars where UserID = " + iPtuserid +
				" order by datalength(DateTime), DateTime";
			SqlDataReader readerHolder = SubmitSqlExecuteReader(sSqlSortOfRetrieved,true,userHash);
			// A null reader leaves every list empty, and the page shows the no-dates message.
			if (readerHolder != null) {
				while(readerHolder.Read()) {
					bNoDatesAppeared = false;
					iDateid = (int) readerHolder["DateID"];
					dateIDArrayList.Add(iDateid);
					sRetrievable = (string) readerHolder["DateTime"];
					dateTimeArrayList.Add(sRetrievable);
					iType = (int) readerHolder["Category"];
					categoryArrayList.Add(iType);
					iForewarn = (int) readerHolder["Forewarn"];
					forewarnArrayList.Add(iForewarn);
					sRetrievable = (string) readerHolder["Title"];
					if (sRetrievable != null) { sRetrievable = sRetrievable.Trim(); } else { sRetrievable = ""; }
					sOutputTitle = ConvertHtmlHexCodesToChars(sRetrievable,false); // don't convert or-verify - was verified before submission.
					sRetrievable = (string) readerHolder["Message"];
					if (sRetrievable != null) { sRetrievable = sRetrievable.Trim(); } else { sRetrievable = ""; }
					sOutputMessage = ConvertHtmlHexCodesToChars(sRetrievable,false); // don't convert or-verify - was verified before submission.
					titleArrayList.Add(sOutputTitle);
					messageArrayList.Add(sOutputMessage);
				} // end while
				readerHolder.Close(); 
			}
			// bLookAhead is true while the open cell has nothing written in it. A "&nbsp;" is then
			// written before closing it, so no cell is left empty.
			bool bLookAhead = true;
			string sIconSrc = "";
			string sIconAltText = "";
			string sDateType = "";
			// iDateCounter is the 1-based position of the current entry. The first and last
			// positions shown drive the Earlier and Later links.
			for (int z=0; z<dateIDArrayList.Count; z++) {
				iDateCounter ++;
				iDateid = (int) dateIDArrayList[z];
    			sRetrievable = (string) dateTimeArrayList[z];
				iType = (int) categoryArrayList[z];
				iForewarn = (int) forewarnArrayList[z];
				sOutputTitle = (string) titleArrayList[z];
				sOutputMessage = (string) messageArrayList[z];
				// The icon, its alt text and the category label all come from the personal
				// category number, 1 to 6.
				sIconSrc = getIconForDateType(iType,userHash);
				sIconAltText = getIconAltTextForDateType(iType,userHash);
				sDateType = getCategoryForDateType(iType,userHash);
				long lThisTime = Convert.ToInt64(sRetrievable);
				dateSeries.Add(lThisTime);
				if (lEarliestTime==0) { lEarliestTime = lThisTime; }
				bool bEmitPerDetail = false;
				// Modes 1, 2, 3 and 6 draw a list. Modes 4 and 5 place items into the grid.
				if (iViewMode < 4 || iViewMode == 6) {
					if (iViewMode == 6) { // Reminders of the day on the portal page.
						JavaDate instanceNotificationDate = new JavaDate(lThisTime);
						int iHiYear = instanceNotificationDate.getYear();
						int iHiMon = instanceNotificationDate.getMonth();
						int iHiDate = instanceNotificationDate.getDate();
						// The window starts at midnight, forewarn days before the date, and ends
						// at the date's own time. Example: an event on the 10th at 14:00 with
						// forewarn 3 shows from the 7th through the 10th, because lToday, midnight
						// of the view day, falls inside.
						JavaDate subJavaDateInstance = new JavaDate(iHiYear,iHiMon,iHiDate - iForewarn);
						long lSubJavaDateTime = subJavaDateInstance.getTime();
						long lDiff = lThisTime - lSubJavaDateTime;
						if ((lToday >= (lThisTime - lDiff)) && (lToday <= lThisTime)) {
							bEmitPerDetail = true;
							if (iCellCounter == 0) {
								AppendHtmlHeading("Personal Calendar Items and Reminders of the Day",true,false,2,userHash,responseBodyArrayList);
							}
						}
					} else if (todayJavaDate.getTime() > lThisTime) {
						bEmitPerDetail = false;  // Lower limit value test.
					} else if ((lThisTime - todayJavaDate.getTime()) > lDayInMilliseconds && iCellCounter > 5) {
						bEmitPerDetail = false; // Upper limit value test.
					} else {
						// A date is shown when it isn't before the view time, and either fewer
						// than six have been shown or it lies within a day of the view time. Since
						// rows are sorted, this gives the next six dates plus any others in the
						// following 24 hours.
						bEmitPerDetail = true;
					}
					// Emit the date in a list.
					if (bEmitPerDetail) {
						// The first and last positions shown are recorded for the Earlier and
						// Later links.
						if (iFirstEmittedDate == 0) { 
							iFirstEmittedDate = iDateCounter; 
						}
						iLastEmittedDate = iDateCounter;
						iCellCounter ++;
						AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList); 
						BeginHtmlSizedTable(true,1,0,0,0,"600","",responseBodyArrayList);
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
						if (lStartOfThisCalendar == 0) {
							lStartOfThisCalendar = lThisTime;
						}
						myDateString = SerfDateString(lThisTime,false,true);
						BeginHtmlSizedTable(true,iColBorder,iColCellSpacing,iColCellPadding,0,"600","",responseBodyArrayList);
						BeginHtmlTableRow(responseBodyArrayList);
						// emit the title
						BeginHtmlTableCell(responseBodyArrayList,2,1,null,null);
						AppendHtmlHeading(sOutputTitle,false,true,1,userHash,responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
						// emit the icon, controls, type and date
						BeginHtmlTableCell(responseBodyArrayList,2,3,null,null);
						// An icon source not starting with "http" is prefixed with the server
						// directory. An empty or null source replaces the whole image markup with
						// a plain "&nbsp".
						sPretext = "<img src=\"";
						if (sIconSrc != null && !sIconSrc.StartsWith("http")) { sPretext = sPretext + sServerName;}
						sPretext = sPretext + sIconSrc + "\"";
						if (sIconAltText.Length > 0) {
							sPretext = sPretext + " alt=" + "\"" + ConvertHtmlHexCodesToChars(sIconAltText,false) + "\"";
						}
						sPretext = sPretext + ">&nbsp;";
						if (sIconSrc == null || sIconSrc.CompareTo("") == 0) { sPretext = "&nbsp"; } 
						// Mode 1 adds a DeletePersonalDate<id> link and mode 2 an
						// EditPersonalDate<id> link. The handlers cut off those 18- and
						// 16-character prefixes.
						if (iViewMode == 1) { // Personal date deletion feature
							string sDateAction = "http://" + c.sMyIPAddress + "/Default.aspx?DeletePersonalDate" + iDateid;
							sPretext  = sPretext + "<a href=\"" + sDateAction + "\">Delete</a>&nbsp;";
						} else if (iViewMode == 2) { // Change Personal Date feature
							string sDateAction = "http://" + c.sMyIPAddress + "/Default.aspx?EditPersonalDate" + iDateid;
							sPretext  = sPretext + "<a href=\"" + sDateAction + "\">Edit</a>&nbsp;";
						}
						sPretext = sPretext + sDateType + ": " + myDateString;
						AppendHtmlHeading(sPretext,false,false,0,userHash,responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
						ConcludeHtmlTable(responseBodyArrayList,true);
						// The second table, with the category label and the message, appears only
						// when the message is non-empty.
						if (sOutputMessage.CompareTo("") != 0) {
							// emit the type name and the message
							BeginHtmlSizedTable(true,iColBorder,iColCellSpacing,iColCellPadding,0,"600","",responseBodyArrayList);
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList,2,3,"\"20%\"",sCol1BG);
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sDateType,false,responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList,0,0,null,sCol2BG);
							// A "~~file~~" message is drawn from the long string it names, and any
							// other message goes through ReplaceSerfSpecialCodesInText.
							if (sOutputMessage.StartsWith("~~file~~")){
								AppendHtmlLongString(sOutputMessage.Substring(8),true,c.COL2TEXTCOLOR,userHash,responseBodyArrayList);
							} //endif LongString stored in table LongStrings
                            else if (sOutputMessage.CompareTo("") != 0) {
                            AppendHtmlText("",c.COL2TEXTCOLOR,userHash,ReplaceSerfSpecialCodesInText(sOutputMessage,userHash,responseBodyArrayList),false,responseBodyArrayList);
							}
                            ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
							ConcludeHtmlTable(responseBodyArrayList,true);
						} // endif
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
						ConcludeHtmlTable(responseBodyArrayList,true);
					} // end if detail in range.					
				} else if (iViewMode == 4) { // weekly view
					// Week items are placed left to right in one row. Each date's column is its
					// day offset from the week start, as given by DaysSinceBaseline.
					lCalendarTime = Convert.ToInt64(sRetrievable);
					// Only dates from the week start up to, but not including, the next week's
					// start are placed, and none once the seventh cell has closed.
					if (lCalendarTime >= lWeekStart && lCalendarTime < nextWeekJavaDateSpecifyingWeekViewStart.getTime() && !bFinishedWeekRow) { // This one is in range.
						if (iWeekColumnPointer != 0) { // finish the cell left open by the previous date.
							// A positive gap between the date and the open cell closes that cell.
							// A gap of zero keeps it open so a second item for the same day joins
							// it.
							dayNumberOffset = DaysSinceBaseline(lWeekStart,lCalendarTime);
							iFillExcessToThisColumn = dayNumberOffset - iWeekColumnPointer;
							if (iFillExcessToThisColumn > 0) {
								if (bLookAhead) {
									AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
								}
								bLookAhead = false;
								ConcludeHtmlTableCell(responseBodyArrayList);
								// Closing the seventh cell finishes the row. Later dates in the
								// same week are then ignored.
								if (iWeekColumnCounter == 7) { 
									bFinishedWeekRow = true;   // Ignore entries for the next week.
									iWeekColumnPointer = 0; 
								} else {
									BeginHtmlTableCell(responseBodyArrayList,1,3,"",sCol2BG);
									bLookAhead = true;
									iWeekColumnCounter ++;
									iWeekColumnPointer ++;
								}
							}
						}
						// Blank cells are opened up to this date's column. iWeekColumnCounter
						// counts cells begun, so the date's column number is its offset plus one.
						if (!bFinishedWeekRow) {
							dayNumberOffset = DaysSinceBaseline(lWeekStart,lCalendarTime);
							iFillExcessToThisColumn = dayNumberOffset + 1; // the date's column, counted as iWeekColumnCounter counts the cells begun.
							if (iFillExcessToThisColumn > iWeekColumnCounter) {
								numberToFillWithBlanks = iFillExcessToThisColumn - iWeekColumnCounter;
								if (numberToFillWithBlanks - iWeekColumnCounter > 7) {
									numberToFillWithBlanks = 7 - iWeekColumnCounter; // Remaining.
								}
								bLoopFlag = false;
								if (numberToFillWithBlanks == 0) {
									bLoopFlag = true;
								} else if (iWeekColumnPointer != 0) { // An odd cell to fill.
									if (bLookAhead) {
										AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
									}
									bLookAhead = false;
									ConcludeHtmlTableCell(responseBodyArrayList);
									iWeekColumnPointer = 0;
								}
								// Cells are opened one at a time. Each one for a day before this
								// date is closed with a blank, and the loop stops with this date's
								// cell open and its offset kept in iWeekColumnPointer.
								while (!bLoopFlag) {
									iWeekColumnCounter ++;
									BeginHtmlTableCell(responseBodyArrayList,1,3,"",sCol2BG);
									bLookAhead = true;
									JavaDate instanceNextCalendarColumnDate = new JavaDate(iCurrentYear,iCurrentMonth,(iCurrentDate-iDaysSinceFirstDayOfWeek+iWeekColumnCounter-1));
									int iColumnOffset = DaysSinceBaseline(lWeekStart,instanceNextCalendarColumnDate.getTime());
									if (dayNumberOffset > iColumnOffset) {
										if (bLookAhead) {
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
										}
										ConcludeHtmlTableCell(responseBodyArrayList);
										bLookAhead = false;
										iWeekColumnPointer = 0;
										if (iWeekColumnCounter == 7) { 
											bFinishedWeekRow = true; 
										}
									} else {
										iWeekColumnPointer = iColumnOffset;
										bLoopFlag = true;
									}
									if (lStartOfThisCalendar == 0) {
										lStartOfThisCalendar = lDate;
									}
									if (iWeekColumnCounter == 7) {
										bLoopFlag = true;
									}
								} // end while
							} // end if
						}
						// The item is written when the open cell's offset equals the date's. For
						// Sunday, offset 0, the cell is opened here if nothing has been begun yet.
						if (!bFinishedWeekRow && iWeekColumnPointer == dayNumberOffset) { // emit the calendar date at the pointer.
							if (iWeekColumnCounter == 0) {
								BeginHtmlTableCell(responseBodyArrayList,1,3,"",sCol2BG);
								iWeekColumnCounter++;
								bLookAhead = true;
							}
							iCellCounter++;
							sPretext = "<img src=\"";
							if (sIconSrc != null && !sIconSrc.StartsWith("http")) { sPretext = sPretext + sServerName;}
							sPretext = sPretext + sIconSrc + "\"";
							if (sIconAltText.Length > 0) { 
								sPretext = sPretext + " alt=" + "\"" + ConvertHtmlHexCodesToChars(sIconAltText,false) + "\"";
							}
							sPretext = sPretext + ">&nbsp;";
							if (sIconSrc == null || sIconSrc.CompareTo("") == 0) { sPretext = "&nbsp"; } 
							// The title links to the daily view for that exact time only when the
							// item has a message to show there.
							if (sOutputMessage.CompareTo("") != 0) {
								string sDateAction = "http://" + c.sMyIPAddress + "/Default.aspx?DailyCalendar" + lCalendarTime;
								string suffix = "</a>";
								sPretext  = sPretext + "<a href=\"" + sDateAction + "\">" + sOutputTitle + 
									suffix;
							} else {
								sPretext  = sPretext + sOutputTitle;
							}
							sPretext = sPretext + "<br>";
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sPretext,false,responseBodyArrayList);
							bLookAhead = false;
						}
					} // endif date in range
				} else if (iViewMode == 5) { // monthly view
					lCalendarTime = Convert.ToInt64(sRetrievable);
					// Only dates from the grid's first Sunday to the end of the grid are placed,
					// and none after the last cell has closed.
					if (lCalendarTime >= lMonthStart && lCalendarTime <= lMonthViewEnd && !bFinishedMonth) { // This one is in range.
						if (lOpenMonthCellDate != 0) { // finish the cell left open by the previous date.
							dayNumberOffset = DaysSinceBaseline(lOpenMonthCellDate,lCalendarTime);
							// Here only a gap of more than one day closes the open cell. The fill
							// loop below handles the remaining cases.
							if (dayNumberOffset > 1) {
								if (bLookAhead) {
									AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
								}
								bLookAhead = false;
								ConcludeHtmlTableCell(responseBodyArrayList);
								lOpenMonthCellDate = 0;
								if (iMonthCellCounter == iMonthViewRows) {
									lOpenMonthCellDate = 0;
									bFinishedMonth = true; 
								} else {
									// Start a new row of dates when a week is complete.
									iRowRemainder = iMonthCellCounter;
									// Subtracting 7 until 0 or below leaves 0 only for a multiple
									// of seven, including 0. Example: 14 ends at 0 and starts a
									// new week, while 15 ends at -6.
									while (iRowRemainder > 0) {
										iRowRemainder = iRowRemainder - 7;
									}
									if (iRowRemainder == 0) {
										BeginHtmlTableRow(responseBodyArrayList);
										for (int j=0; j<7; j++) {
											// Each label row shows the seven dates of the week
											// about to be filled. Days outside the month get the
											// grey shade.
											JavaDate instanceMonthViewDate = new JavaDate(iYearOfFirstDayOfThisMonth,iMonthOfFirstDayOfThisMonth,(1-dayOfWeekOfStartOfMonth+j+iMonthCellCounter));
											lDate = instanceMonthViewDate.getTime();
					   						myDateString = SerfDateString(lDate,true,false).Substring(4);
									   		if (lDate < lStartOfThisMonth || lDate >= lStartOfMonthAfterThisMonth) { sCellColor = sTableColor; } else { sCellColor = sCol1BG; }
											BeginHtmlTableCell(responseBodyArrayList,2,2,"",sCellColor);
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,myDateString,false,responseBodyArrayList);
											ConcludeHtmlTableCell(responseBodyArrayList);
										}
										// A new row follows the labels to hold that week's item
										// cells.
										BeginHtmlTableRow(responseBodyArrayList);
									}
									BeginHtmlTableCell(responseBodyArrayList,1,3,"",sCol2BG);
									bLookAhead = true;
									iMonthCellCounter++;
									JavaDate firstOfMonthJavaDate = new JavaDate(iYearOfFirstDayOfThisMonth,iMonthOfFirstDayOfThisMonth,iDateOfFirstDayOfThisMonth);
									lOpenMonthCellDate = firstOfMonthJavaDate.getTime();
								}
							}
						}
						// Blank cells are opened up to the cell for this date. The cell index is
						// its day offset from the grid start plus one, since iMonthCellCounter
						// counts cells begun.
						if (!bFinishedMonth) {
							iFillExcessToThisColumn = DaysSinceBaseline(lMonthStart,lCalendarTime) + 1; // the date's cell, counted as iMonthCellCounter counts the cells begun.
							if (iFillExcessToThisColumn > iMonthCellCounter) {
								numberToFillWithBlanks = iFillExcessToThisColumn - iMonthCellCounter;
								if (numberToFillWithBlanks - iWeekColumnCounter > iMonthViewRows) {
									numberToFillWithBlanks = iMonthViewRows - iMonthCellCounter;
								}
								bLoopFlag = false;
								if (numberToFillWithBlanks == 0) { bLoopFlag = true; }
								// Each pass starts a label row when the cells begun are a multiple
								// of seven, closes any open cell, then begins the next cell. Cells
								// for days before this date are closed blank, and the one for this
								// date stays open, its date kept in lOpenMonthCellDate.
								while (!bLoopFlag) {
									iRowRemainder = iMonthCellCounter;
									while (iRowRemainder > 0) {
										iRowRemainder = iRowRemainder - 7;
									}
									if (iRowRemainder == 0) {
										if (lOpenMonthCellDate > 0) {
											lOpenMonthCellDate = 0;
											if (bLookAhead) {
												AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
											}
											bLookAhead = false;
											ConcludeHtmlTableCell(responseBodyArrayList);
										}
										BeginHtmlTableRow(responseBodyArrayList);
										for (int j=0; j<7; j++) {
											JavaDate instanceMonthViewDate = new JavaDate(iYearOfFirstDayOfThisMonth,iMonthOfFirstDayOfThisMonth,(1-dayOfWeekOfStartOfMonth+j+iMonthCellCounter));
											lDate = instanceMonthViewDate.getTime();
											myDateString = SerfDateString(lDate,true,false).Substring(4);
											if (lDate < lStartOfThisMonth || lDate >= lStartOfMonthAfterThisMonth) { sCellColor = sTableColor; } else { sCellColor = sCol1BG; }
											BeginHtmlTableCell(responseBodyArrayList,2,2,"",sCellColor);
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,myDateString,false,responseBodyArrayList);
											ConcludeHtmlTableCell(responseBodyArrayList);
										}
										BeginHtmlTableRow(responseBodyArrayList);
									}
									if (lOpenMonthCellDate > 0) {
										lOpenMonthCellDate = 0;
										if (bLookAhead) {
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
										}
										bLookAhead = false;
										ConcludeHtmlTableCell(responseBodyArrayList);
									}
									BeginHtmlTableCell(responseBodyArrayList,1,3,"",sCol2BG);
									bLookAhead = true;
									iMonthCellCounter++;
									// Is it the same day? If not, no match yet.
									JavaDate instanceNextCalendarCellDate = new JavaDate(iYearOfFirstDayOfThisMonth,iMonthOfFirstDayOfThisMonth,(1-dayOfWeekOfStartOfMonth+iMonthCellCounter-1));
									lDate = instanceNextCalendarCellDate.getTime();
									int dayNumberOffsetTest = DaysSinceBaseline(lDate,lCalendarTime);
									if (dayNumberOffsetTest > 0) {
										if (bLookAhead) {
											AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
										}
										bLookAhead = false;
										ConcludeHtmlTableCell(responseBodyArrayList);
										lOpenMonthCellDate = 0;
										if (iMonthCellCounter == iMonthViewRows) {
											bFinishedMonth = true; 
										}
									} else {
										JavaDate monthlyViewCalendarJavaDate=new JavaDate(iYearOfFirstDayOfThisMonth,iMonthOfFirstDayOfThisMonth,(1-dayOfWeekOfStartOfMonth+iMonthCellCounter-1));
										lOpenMonthCellDate = monthlyViewCalendarJavaDate.getTime();
										bLoopFlag = true;
									}
									if (lStartOfThisCalendar == 0) {
										lStartOfThisCalendar = lDate;
									}
									if (iMonthCellCounter == iMonthViewRows) {
										bLoopFlag = true;
									}
								} // end while
							}
						}
						int iMonthOffset = -3;
						if (lCalendarTime != -1) {
							iMonthOffset = DaysSinceBaseline(lMonthStart,lCalendarTime);
						}
						// The item goes into the open cell only when that cell is the date's own,
						// meaning the last cell begun is its day offset plus one.
						if ((iMonthOffset+1) == iMonthCellCounter) { // emit the calendar date at the pointer.
							iCellCounter ++;
							sPretext = "<img src=\"";
							if (sIconSrc != null && !sIconSrc.StartsWith("http")) { sPretext = sPretext + sServerName;}
							sPretext = sPretext + sIconSrc + "\"";
							if (sIconAltText.Length > 0) {
								sPretext = sPretext + " alt=" + "\"" + ConvertHtmlHexCodesToChars(sIconAltText,false) + "\"";
							}
							sPretext = sPretext + ">&nbsp;";
							if (sIconSrc == null || sIconSrc.CompareTo("") == 0) { sPretext = "&nbsp"; } 
							if (sOutputMessage.CompareTo("") != 0) {
								string sDateAction = "http://" + c.sMyIPAddress + "/Default.aspx?DailyCalendar" + lCalendarTime;
								string suffix = "</a>";
								sPretext  = sPretext + "<a href=\"" + sDateAction + "\">" + sOutputTitle + 
									suffix;
							} else {
								sPretext  = sPretext + sOutputTitle;
							}
							sPretext = sPretext + "<br>";
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sPretext,false,responseBodyArrayList);
							bLookAhead = false;
						}
					} // endif date in range
				} // end if iViewMode
			} // endfor
			// Clean up the final row.
			if (iViewMode == 4) {
				// Any open cell is closed, with a blank if nothing was written. The row is then
				// padded with blank cells up to seven before the table closes.
				if (iWeekColumnPointer != 0) {
					if (bLookAhead) {
						AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
					}
					bLookAhead = false;
					ConcludeHtmlTableCell(responseBodyArrayList);
					iWeekColumnPointer = 0; } 
				// Padding cells are begun and closed with a blank each, so the row always has
				// seven cells.
				if (iWeekColumnCounter < 7) {
					for (int k=iWeekColumnCounter; k<7; k++) {
						iWeekColumnCounter ++;
						BeginHtmlTableCell(responseBodyArrayList,2,2,"",sCol2BG);
						AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);}
				}
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList,true);
			}
			// After the items, any open cell is closed, and the grid is filled out to
			// iMonthViewRows cells, with a label row before every seven.
			if (iViewMode == 5) {
				if (lOpenMonthCellDate != 0) { 
					if (bLookAhead) {
						AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
					}
					bLookAhead = false;
					ConcludeHtmlTableCell(responseBodyArrayList);
					lOpenMonthCellDate = 0;
				}
				if (iMonthCellCounter < iMonthViewRows) {
					for (int k=iMonthCellCounter; k<iMonthViewRows; k++) {
						iRowRemainder = iMonthCellCounter;
						while (iRowRemainder > 0) {
							iRowRemainder = iRowRemainder - 7;
						}
						if (iRowRemainder == 0) {
							BeginHtmlTableRow(responseBodyArrayList);
							for (int f=0; f<7; f++) {
								JavaDate monthlyViewCalendarJavaDate=new JavaDate(iYearOfFirstDayOfThisMonth,iMonthOfFirstDayOfThisMonth,(1-dayOfWeekOfStartOfMonth+f+iMonthCellCounter));
								lDate = monthlyViewCalendarJavaDate.getTime();
						   		myDateString = SerfDateString(lDate,true,false).Substring(4);
						   		if (lDate < lStartOfThisMonth || lDate >= lStartOfMonthAfterThisMonth) { sCellColor = sTableColor; } else { sCellColor = sCol1BG; }
								BeginHtmlTableCell(responseBodyArrayList,2,2,"",sCellColor);
								AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,myDateString,false,responseBodyArrayList);
								ConcludeHtmlTableCell(responseBodyArrayList);
							}
							BeginHtmlTableRow(responseBodyArrayList);
						}
						iMonthCellCounter ++;
 						BeginHtmlTableCell(responseBodyArrayList,2,2,"",sCol2BG);
    					int iMonthOffset = -3;
						if (lCalendarTime != -1) {
    						iMonthOffset = DaysSinceBaseline(lMonthStart,lCalendarTime);
    					}
						// A trailing cell can still take the last entry read, if that entry's day
						// matches. The next stored entry is then loaded into the same variables
						// for the cells that follow.
						if (iMonthOffset+1 == iMonthCellCounter) { // emit the calendar date at the pointer.
							iCellCounter ++;
							sPretext = "<img src=\"";
							if (sIconSrc != null && !sIconSrc.StartsWith("http")) { sPretext = sPretext + sServerName;}
							sPretext = sPretext + sIconSrc + "\">";
							if (sIconSrc == null || sIconSrc.CompareTo("") == 0) { sPretext = "&nbsp"; } 
							if (sOutputMessage.CompareTo("") != 0) {
								string sDateAction = "http://" + c.sMyIPAddress + "/Default.aspx?DailyCalendar" + lCalendarTime;
								string suffix = "</a>";
								sPretext  = sPretext + "<a href=\"" + sDateAction + "\">" + sOutputTitle + 
									suffix;
							} else {
								sPretext  = sPretext + sOutputTitle;
							}
							sPretext = sPretext + "<br>";
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sPretext,false,responseBodyArrayList);
							bLookAhead = false;
							// Entries are read here by iDateCounter, continuing the 1-based count
							// the main loop left behind.
							if (iDateCounter < dateIDArrayList.Count) {
								iDateCounter ++;
								iDateid = (int) dateIDArrayList[iDateCounter];
    							sRetrievable = (string) dateTimeArrayList[iDateCounter];
								iType = (int) categoryArrayList[iDateCounter];
								iForewarn = (int) forewarnArrayList[iDateCounter];
								sOutputTitle = (string) titleArrayList[iDateCounter];
								sOutputMessage = (string) messageArrayList[iDateCounter];
								lCalendarTime = Convert.ToInt64(sRetrievable);
								sIconSrc = getIconForDateType(iType,userHash);
								sDateType = getCategoryForDateType(iType,userHash);
							} else {
								AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
							}
						} else {
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;",false,responseBodyArrayList);
						}
						ConcludeHtmlTableCell(responseBodyArrayList);
					}
				}
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList,true);
			}
			// The reminder view, mode 6, stays silent when there are no dates, since it appears on
			// the portal page.
			if (bNoDatesAppeared && iViewMode != 6) {
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlDivider(3,userHash,responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"There are no dates on your personal calendar.",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"To add a date, scroll down to the Personal",true,responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Calendar options and choose Add Event.",true,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
        	}
			// The reminder block ends with a divider only when something was shown.
			if (iViewMode == 6) {
				if (iCellCounter > 0) {
					AppendHtmlTransparentSpacer(9,userHash,responseBodyArrayList);
					AppendHtmlDivider(3,userHash,responseBodyArrayList);
					AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);
				} 
			} else {
				// Provide an [Earlier] and [Later] way to move through the table.
				long lBehindTime = -1;
				long lAheadTime = -1;
				string sBehindQuery = null;
				string sAheadQuery = null;
				// List modes move by stored dates rather than by fixed time spans, and the links
				// keep the mode after the colon.
				if (iViewMode < 4) {
					int iSeriesIndex = 0;
					bool bErrorFlag = false;
					if (iCellCounter == 0 && !bNoDatesAppeared) {
						bErrorFlag = true;
					}
					// The Later (Next) link appears when dates remain after the last one shown. It
					// targets the final stored date, whose 0-based index is iDateCounter - 1.
					if (iLastEmittedDate < iDateCounter && !bErrorFlag) { // Last date is distal.
						iSeriesIndex = iDateCounter - 1;	lBehindTime = (long) dateSeries[iSeriesIndex];
						sBehindQuery = "/Default.aspx?DailyCalendar" + lBehindTime + ":" + iViewMode;
					} // endif last date is distal
					// The Earlier (Back) link appears when the first date shown isn't the first
					// stored, or when dates exist but none were shown. It steps back four from the
					// first shown: its 1-based position minus 5, clamped at 0. Example: first
					// shown is the 8th, so index 3, the 4th date.
					if (iFirstEmittedDate > 1 || bErrorFlag) {
						iSeriesIndex = iFirstEmittedDate-5;
						if (iSeriesIndex < 0) { iSeriesIndex = 0; }
						lAheadTime = (long) dateSeries[iSeriesIndex];
						sAheadQuery = "/Default.aspx?DailyCalendar" + lAheadTime + ":" + iViewMode;
					}
				} else if (iViewMode == 4) { //Weekly view
					// The weekly Next link goes to the following week's start. The Back link is
					// offered only when the previous week's start is a positive time.
					lBehindTime = nextWeekJavaDateSpecifyingWeekViewStart.getTime();
					sBehindQuery = "/Default.aspx?WeeklyCalendar" + lBehindTime;
					long lPreviousWeekStart = previousWeekJavaDateSpecifyingWeekViewStart.getTime();
					if (lPreviousWeekStart > 0) {
						lAheadTime = lPreviousWeekStart;
						sAheadQuery = "/Default.aspx?WeeklyCalendar" + lAheadTime;
					}
				} else if (iViewMode == 5) { //  Monthly rolls
					// The monthly links pass the first of the next or previous month. The Back
					// link is again limited to positive times.
					lBehindTime = lStartOfMonthAfterThisMonth;
					sBehindQuery = "/Default.aspx?MonthlyCalendar" + lBehindTime;
					if (lStartOfMonthBeforeThisMonth > 0) {
						lAheadTime = lStartOfMonthBeforeThisMonth;
						sAheadQuery = "/Default.aspx?MonthlyCalendar" + lAheadTime;
					}
				}
				// The button row is drawn only when there is at least one link.
				if (sBehindQuery != null || sAheadQuery != null) {
					BeginHtmlSizedTable(true,0,0,7,0,"200","",responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					string sButtonSrc = null;
					string sStringToEmit = null;
					if (sAheadQuery != null) {
						BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
						// Image sources come from userHash["BackButton"] and
						// userHash["NextButton"]. Alt text is added by AppendAltTextTag from the
						// matching AltText key.
						sButtonSrc = (string) userHash["BackButton"];
						sStringToEmit = "<a href=\"http://";
 						sStringToEmit = sStringToEmit + c.sMyIPAddress + sAheadQuery + "\">";
						sStringToEmit = sStringToEmit + "<img src=\"";
						if (sButtonSrc != null && !sButtonSrc.StartsWith("http")) { sStringToEmit = sStringToEmit + sServerName; }
						sStringToEmit = sStringToEmit + sButtonSrc + "\"" + " border=0";
						sStringToEmit = AppendAltTextTag(sStringToEmit, "BackButtonAltText", userHash);
						sStringToEmit = sStringToEmit + "></a>";
						AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sStringToEmit,false,responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					}
					if (sBehindQuery != null) {
						BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
						sButtonSrc = (string) userHash["NextButton"];
						sStringToEmit = "<a href=\"http://";
						sStringToEmit = sStringToEmit + c.sMyIPAddress + sBehindQuery + "\">";
						sStringToEmit = sStringToEmit + "<img src=\"";
						if (sButtonSrc != null && !sButtonSrc.StartsWith("http")) { sStringToEmit = sStringToEmit + sServerName; }
						sStringToEmit = sStringToEmit + sButtonSrc + "\"" + " border=0";
						sStringToEmit = AppendAltTextTag(sStringToEmit, "NextButtonAltText", userHash);
						sStringToEmit = sStringToEmit + "></a>";
						AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sStringToEmit,false,responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					}
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList,true);
				}
				AppendHtmlBreak(responseBodyArrayList);
			}
		}
		// Show icon for each date type
		public string getIconForDateType(int iDateType, Hashtable userHash) {
			string iconSrc = "";
			string holidayIconSrc = (string) userHash["HolidayIcon"]; 
			string reminderIconSrc = (string) userHash["ReminderIcon"]; 
			string vacationIconSrc = (string) userHash["VacationIcon"]; 
			string announcementIconSrc = (string) userHash["AnnouncementIcon"]; 
			string schoolIconSrc = (string) userHash["SchoolIcon"]; 
			string jobIconSrc = (string) userHash["JobIcon"]; 
			// Numbers outside 1 to 6 give an empty source. A missing userHash key gives null. The
			// callers turn both into a plain "&nbsp".
			if (iDateType==1) { iconSrc = reminderIconSrc; }
			else if (iDateType==2) { iconSrc = vacationIconSrc; }
			else if (iDateType==3) { iconSrc = announcementIconSrc; }
			else if (iDateType==4) { iconSrc = holidayIconSrc; }
			else if (iDateType==5) { iconSrc = schoolIconSrc; }
			else if (iDateType==6) { iconSrc = jobIconSrc; }
			return iconSrc;
		}  // End getIconForDateType
		// Show icon alt text for each date type
		public string getIconAltTextForDateType(int iDateType, Hashtable userHash) {
			string iconAltText = "";
			// Each alt text is used only if its key exists in userHash, so a missing key gives ""
			// and the callers then omit the alt attribute.
			if (iDateType==1 && userHash.ContainsKey("ReminderIconAltText")) {
				iconAltText = (string) userHash["ReminderIconAltText"]; 
			} else if (iDateType==2 && userHash.ContainsKey("VacationIconAltText")) {
				iconAltText = (string) userHash["VacationIconAltText"]; 
			} else if (iDateType==3 && userHash.ContainsKey("AnnouncementIconAltText")) {
				iconAltText = (string) userHash["AnnouncementIconAltText"]; 
			} else if (iDateType==4 && userHash.ContainsKey("HolidayIconAltText")) {
				iconAltText = (string) userHash["HolidayIconAltText"];
			} else if (iDateType==5 && userHash.ContainsKey("SchoolIconAltText")) {
				iconAltText = (string) userHash["SchoolIconAltText"]; 
			} else if (iDateType==6 && userHash.ContainsKey("JobIconAltText")) {
				iconAltText = (string) userHash["JobIconAltText"]; 
			}
			return iconAltText;
		}  // End getIconAltTextForDateType
		// Show type string for each date type
		public string getCategoryForDateType(int iDateType, Hashtable userHash) {
			string sCategory = "";
			// Numbers outside 1 to 6 give an empty label.
			if (iDateType==1) { sCategory = "Reminder"; }
			else if (iDateType==2) { sCategory = "Vacation"; }
			else if (iDateType==3) { sCategory = "Announcement"; }
			else if (iDateType==4) { sCategory = "Holiday"; }
			else if (iDateType==5) { sCategory = "School"; }
			else if (iDateType==6) { sCategory = "Job"; }
			return sCategory;
		}  // End getCategoryForDateType
		// Display Personal Calendar
		public void displayTriggeredPersonalCalendarDates(Hashtable userHash, ArrayList responseBodyArrayList) {
			// Show the reminders that are due today.
            // Initialize the times
			JavaDate todayJavaDate = new JavaDate();
			int iCurrentYear = todayJavaDate.getYear();
			int iCurrentMonth = todayJavaDate.getMonth();
			int iCurrentDate = todayJavaDate.getDate();
			// Passing today's midnight, nonzero, makes the view date today.
			// displayPersonalCalendar rebuilds the same midnight as lToday for the forewarn window
			// test.
			JavaDate todayJavaDateSpecifyingWeekViewStart=new JavaDate(iCurrentYear,iCurrentMonth,iCurrentDate);
			long lDayStart =  todayJavaDateSpecifyingWeekViewStart.getTime();
			displayPersonalCalendar(6,lDayStart,userHash,responseBodyArrayList);
		}
		// Forms for Changing Calendar Attributes
		// Display Form for Configuring an Existing Calendar
		public void displayReconfigureCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			AppendHtmlHeading("Reconfigure an Existing Calendar",true,false,2,userHash,responseBodyArrayList);
			string sColCellPadding = (string) userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (sColCellPadding !=null && sColCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
			string sFillColor1 = (string) userHash["FillColor1"];
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
  			// The chosen calendar posts to the reconfigureSpecificCalendar command.
  			BeginHtmlForm("post",true,"http://" +  c.sMyIPAddress + "/Default.aspx?reconfigureSpecificCalendar",responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to select the calendar you want",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"to reconfigure, then click the Reconfigure button.",true,responseBodyArrayList);
			BeginHtmlSizedTable(true,1,0,iColCellPadding,0,"",sFillColor1,responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Calendar",false,responseBodyArrayList);
			// Every calendar is listed by Title, with its CalendarID as the posted value.
			AppendHtmlDropdownMenuFedFromTable("CalendarID",1,"CalendarIndex","","","CalendarID","","","Title","","","","","","","","",60,userHash,responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList,true);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlSubmitButton("Reconfigure",false,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Display Receiving Form For Calendar Changes
		public void displayReconfigureSpecificCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			string sCalendarID = httpRequest["CalendarID"];
    		// Find out the current owner and title.
    		string sOriginalOwnerID = "";
    		string sOriginalTitle = "";
    		// The current owner and title seed the form. If no row matches, both stay empty.
    		string sSqlExpression = "Select OwnerID, Title from CalendarIndex where CalendarID = " + ToSqlInteger(sCalendarID);
    		SqlDataReader Reader = SubmitSqlExecuteReader(sSqlExpression,true,userHash);
    		// The owner is turned into text so it can preselect the matching UserID in the owner
    		// menu.
    		if (Reader.Read()) {
				sOriginalOwnerID = "" + (int) Reader["OwnerID"];
				sOriginalTitle = (string) Reader["Title"];
				if (sOriginalTitle != null) { sOriginalTitle = sOriginalTitle.Trim(); } else { sOriginalTitle = ""; }
    			Reader.Close();
    		} // end if opens
			AppendHtmlHeading("Reconfigure a Calendar",true,false,2,userHash,responseBodyArrayList);
			string sColCellPadding = (string) userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (sColCellPadding !=null && sColCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
  			BeginHtmlForm("post",true,"http://" +  c.sMyIPAddress + "/Default.aspx?reconfigureCalendar",responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You chose to reconfigure the calendar named",true,responseBodyArrayList);
			string sStatusMessage = ConvertHtmlHexCodesToChars(sOriginalTitle,false) + ".";  // don't convert or-verify - was verified before submission.
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sStatusMessage,true,responseBodyArrayList);
			AppendHtmlField(null,3,"CalendarID",sCalendarID,0,0,true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use this menu if you want to change the calendar's owner.",true,responseBodyArrayList);
			// Same owner source as the create form, Users with UserType < 4, but with the current
			// owner preselected by UserID.
			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users","","","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","UserID",sOriginalOwnerID,60,userHash,responseBodyArrayList);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You may change the calendar's title by editing the field below.",true,responseBodyArrayList);
			// The stored title is decoded for editing. reconfigureCalendar encodes it again when
			// saving.
			AppendHtmlField("",1,"Title",ConvertHtmlHexCodesToChars(sOriginalTitle,false),40,80,true,responseBodyArrayList);
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"To register the changes, press the Reconfigure button.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Reconfigure",false,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
		}
		// Reconfigure a Calendar
		public void reconfigureCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
			HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
			string sCalendarID = httpRequest["CalendarID"];
			string sOwnerID = httpRequest["OwnerID"];
			string sTitle = httpRequest["Title"];
			string sSqlExpression = null;
			// The title is stored encoded, as createCalendar stores it, while OwnerID and
			// CalendarID pass through ToSqlInteger.
			sSqlExpression  = "update CalendarIndex set Title = " + 
				"'" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'" + ", OwnerID = "  + 
				ToSqlInteger(sOwnerID)  + " where CalendarID = " + ToSqlInteger(sCalendarID);
			int rowsaffected = SubmitSQLExecuteNonQuery(sSqlExpression,userHash);
			// A zero count is reported as the calendar not existing.
			if (rowsaffected!=0) {
				// The owner's name and the title are fetched after the update, so the message
				// shows the values now stored.
				string sOwnerName = GetUserNameToDisplay(sOwnerID,userHash,responseBodyArrayList);
				string sOriginalTitle = GetCalendarTitle(sCalendarID,userHash,responseBodyArrayList);
				string sStatusMessage = "Calendar " + sCalendarID;
				sStatusMessage = sStatusMessage + " has been updated.<p>";
				string sReport1 = "The user named " + sOwnerName;
				string sReport2 = "now owns the calendar named " + sOriginalTitle + ".";
				AppendHtmlTotalFeedbackMessage("Calendar Modified",sStatusMessage,sReport1,sReport2,"",userHash,responseBodyArrayList);
				return;
			} else {
				string sStatusMessage = "Calendar " + sCalendarID + 
					"does not exist, so it was not updated.<p>";
				AppendHtmlTotalFeedbackMessage("Calendar Not Modified",sStatusMessage,"","","",userHash,responseBodyArrayList);
				return;
			}
		}
	} // end class
}
