using System;
using System.Net.Sockets;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
	public partial class Exam : Utility
	{
		/*module exam*/

		public void beginModule(int iModuleType, String sReturnToID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
		int UserType = (int)userHash["Level"];
		string ModuleName = (String)userHash["Command"];
		string ModuleNumber;

		string badModuleNumber="", badCourseNumber="", badSyllabusNumber="";

		int iStart, iStop;
		iStart = ModuleName.IndexOf(".");
		int sequenceEnding = 0;
		// Each offset is the length of the prefix that launchModuleWithReturnID writes for that
		// type: takeExam 8, beginStrand 11, takeSurvey 10, beginDiagnostic 15. Renaming a prefix
		// there means changing its number here. Any other type leaves the offset at 0, so the
		// first field starts at the beginning of the string.
		if (iModuleType == c.MODULE_TYPE_EXAM) sequenceEnding = 8;
		
		
		else if (iModuleType == c.MODULE_TYPE_STRAND) sequenceEnding = 11;
		else if (iModuleType == c.MODULE_TYPE_SURVEY) sequenceEnding = 10;
		else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) sequenceEnding = 15;
		
		// This first field is the launched-from code, and it is parsed as an integer before the
		// ModuleStatus insert. The date and hour checks below reuse the variable for message text,
		// but each of them returns right after, so the parse only ever sees the parsed field.
		badModuleNumber = "" + ModuleName.Substring(sequenceEnding, iStart - sequenceEnding);

		// If the command has fewer than three dots, IndexOf returns -1 here or below and Substring
		// throws ArgumentOutOfRangeException.
		iStop = ModuleName.IndexOf(".", iStart + 1);
		ModuleNumber = "" + ModuleName.Substring(iStart + 1, iStop - (iStart + 1));
		iStart = iStop;
		iStop = ModuleName.IndexOf(".", iStart + 1);
		// The third field is the event number. It is used as the EventID in the schedule lookup,
		// the grade lookup and every ModuleResults, ItemResults and ModuleStatus statement.
		badCourseNumber = "" + ModuleName.Substring(iStart + 1, iStop - (iStart+1));
		iStart = iStop;

		badSyllabusNumber = "" + ModuleName.Substring(iStart + 1);
	
		string sqlStatement="";
		int ErrorVal;
		int iModule;
		int userID = (int)userHash["ID"];
		int CourseID = (int)userHash["Course"];
		int CalendarID = (int)userHash["Calendar"];
		// Convert.ToInt32 throws FormatException if the syllabus or module field is not numeric.
		int SyllabusID = System.Convert.ToInt32(badSyllabusNumber);
		int iModulePhase;

		iModule = System.Convert.ToInt32(ModuleNumber);
		// A phase of -1 marks a user with no module under way. Any other value means a module
		// status is already in progress.
		iModulePhase = (int)userHash["ModulePhase"];

			//--------------------------------------
			if (iModuleType == c.MODULE_TYPE_EXAM && iModulePhase != -1)
			{
				// A user who restarts an exam that is already in progress gets the resume message
				// instead. Nothing in the database is touched.
				displayResumeModuleMessage(1, userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}
			//--------------------------------------

		string Title1 = "";
		// Retries, format, mode and the day limits start at 0, so they stay 0 if section 1 has no
		// row. A format of 0 falls through to the one-item-per-page path below.
		int iWeight1, iCriterion1, iRetries1 = 0, iFormat1 = 0, iTriggering1, iMode1 = 0, iDelayDays1 = 0, iAheadDays1 = 0;
		short iReviewing1;

		// Section 1 of a module carries the module-wide settings used below: retry limit,
		// presentation format, mode and the delay and ahead day limits.
		sqlStatement = "Select * from Modules where ModuleID = " + ModuleNumber + " and Section = 1";

		/*
		The below call to SubmitSqlExecuteReader is setup with useSecondarySQLConnection set to true 
		because this function calls other functions that create and execute additional SQL statements 
		(for "nested queries").  This would close the data reader used within the "outer query" 
		unless executed through a "secondary connection."  This would throw a C# error message and 
		bring the server to an abrubt stop.
		*/
		SqlDataReader myReader = SubmitSqlExecuteReader(sqlStatement, true, userHash);
		// A null reader means the query could not run, so the user gets an error page and nothing
		// else happens.
		if (myReader == null)
		{
			AppendHtmlTotalFeedbackMessage("Module Not Found", "The " + 
				"exam was not found in the database.", "Please report this problem to your Serf administrator", "",
				"", userHash, responseBodyArrayList);
			return;
		}
		
		// Only the first row is read. With no row, the defaults above remain.
		if (myReader.Read ())
		{
			iWeight1 = (int)myReader["Weight"];
			Title1 = (string)myReader["Title"];
			if (Title1 != null) Title1 = Title1.Trim();
			else Title1 = "";
			iCriterion1 = (int)myReader["Criterion"];
			iRetries1 = (int)myReader["Retries"];
			iFormat1 = (int)myReader["Format"];
			iTriggering1 = (int)myReader["Triggering"];
			iMode1 = (int)myReader["Mode"];
			iDelayDays1 = (int)myReader["DelayDays"];
			iAheadDays1 = (int)myReader["AheadDays"];
			iReviewing1 = (short)myReader["Reviewing"];
		}
		// The reader is closed before the same variable takes the section 2 reader.
		myReader.Close();


	//section-2

		string Title2 = "";
		string Foreward2 = "";
		int iWeight2, iPoolID2, iGeneration2, iLength2, iCompetency2, iCriterion2, iOrigin2, iFeedbackMode2, iTimeLimit2,
			 iScoring2;
		short iSkipping2, iChanging2;


		sqlStatement = "Select * from Modules where ModuleID = " + ModuleNumber + " and Section = 2";
		myReader = SubmitSqlExecuteReader(sqlStatement, true, userHash);
		if (myReader == null)
		{
			AppendHtmlTotalFeedbackMessage("Module Not Found", "The " + 
				"exam was not found in the database.", "Please report this problem to your Serf administrator", "",
				"", userHash, responseBodyArrayList);
			return;
		}
		// The loop reads every returned row, so the values from the last row are the ones left in
		// the locals.
		while (myReader.Read ())
		{
			iWeight2 = (int)myReader["Weight"];
			Title2 = (string)myReader["Title"];
			if (Title2 != null) Title2 = Title2.Trim();
			else Title2 = "";
			Foreward2 = (string)myReader["Foreward"];
			if (Foreward2 != null) Foreward2 = Foreward2.Trim();
			else Foreward2 = "";
			iPoolID2 = (int)myReader["PoolID"];
			iGeneration2 = (int)myReader["Generation"];
			iLength2 = (int)myReader["Length"];
			iCompetency2 = (int)myReader["Competency"];
			iCriterion2 = (int)myReader["Criterion"];
			iOrigin2 = (int)myReader["Origin"];
			iScoring2 = (int)myReader["Scoring"];
			iFeedbackMode2 = (int)myReader["FeedbackMode"];
			iTimeLimit2 = (int)myReader["TimeLimit"];
			iSkipping2 = (short)myReader["Skipping"];
			iChanging2 = (short)myReader["Changing"];
		}
		myReader.Close();

		// now determine if students are permitted to take the module at this time
		Syllabus theSyllabus = new Syllabus();
		JavaDate DateLimit;
		JavaDate DateLimit2;
		JavaDate theDate = null;
		long dateLimitMilliseconds;
		long dateLimitMilliseconds2;
		int yy;
		int mm;
		int dd;
		long timeOfExamDateSchedule;
		long startOfModuleAvailability = -1;
		long endOfModuleAvailability = -1;
		int hh;
		int mn;
		long currentSecondsInDay;


		//PERMITTED TIME SPAN:
		JavaDate rightNowDate = new JavaDate();
		// The current instant is taken once, and every date check below compares against this same
		// value.
		long rightNowMilliseconds = rightNowDate.getTime();
		int EventID = System.Convert.ToInt32(badCourseNumber);
		// A result of -1 means no scheduled date was found. Both day-limit checks below are then
		// skipped.
		timeOfExamDateSchedule = theSyllabus.getDateEventIsScheduled(EventID, SyllabusID, CalendarID, userHash, responseBodyArrayList);
		// The start and stop times are compared below with hours*3600 + minutes*60, so they are
		// seconds into the day. -1 means there is no hour restriction.
		startOfModuleAvailability = GetStartTimeOfModule(iModule, userHash, responseBodyArrayList);
		endOfModuleAvailability = GetStopTimeOfModule(iModule, userHash, responseBodyArrayList);
		
		// start DELAY DAYS cutoff (e.g. you must take your exam within 5 days following a lesson introducing it): 
		if (timeOfExamDateSchedule != -1 && iDelayDays1 > 0)
		{
			theDate = new JavaDate(timeOfExamDateSchedule);
			yy = theDate.getYear();
			mm = theDate.getMonth();
			dd = theDate.getDate();
			// The cutoff is the start of the day after scheduled date + delay days. For example,
			// an event on day 10 with 5 delay days gets a cutoff at the start of day 16, so the
			// exam can be taken through all of day 15.
			DateLimit2 = new JavaDate(yy, mm, dd + iDelayDays1 + 1);
			dateLimitMilliseconds2 = DateLimit2.getTime();
			// The comparison is strict, so a request at exactly the cutoff millisecond still
			// passes.
			if (rightNowMilliseconds > dateLimitMilliseconds2)
			{
				badModuleNumber = this.GetTranslatedOrDefaultText(c.TRANS_ModuleLastExamDayBegin, userHash, responseBodyArrayList) + 
					SerfDateString(dateLimitMilliseconds2, false, false) + this.GetTranslatedOrDefaultText(c.TRANS_ModuleLastExamDayEnd, userHash, responseBodyArrayList);
				this.AppendHtmlTotalFeedbackMessage(this.GetTranslatedOrDefaultText(c.TRANS_ModuleLastExamDayHeading, userHash, responseBodyArrayList), badModuleNumber, "", "", "", userHash, responseBodyArrayList);
				return;
			}
		}
		// end DELAY DAYS cutoff:  
		
		
		// start AHEAD DAYS cutoff (e.g. you may not take your exam until 3 days before the test):
		if (timeOfExamDateSchedule != -1 && iAheadDays1 > 0)
		{
			theDate = new JavaDate(timeOfExamDateSchedule);
			yy = theDate.getYear();  
			mm = theDate.getMonth();
			dd = theDate.getDate();
			// The opening is the start of the day that falls ahead-days before the scheduled date.
			// For example, an event on day 20 with 3 ahead days opens at the start of day 17.
			DateLimit = new JavaDate(yy, mm, dd - iAheadDays1);
			dateLimitMilliseconds = DateLimit.getTime();
			if (rightNowMilliseconds < dateLimitMilliseconds)
			{
				badModuleNumber = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNotYetBegin, userHash, responseBodyArrayList) + 
					SerfDateString(dateLimitMilliseconds, false, false) + this.GetTranslatedOrDefaultText(c.TRANS_ModuleNotYetEnd, userHash, responseBodyArrayList);
				this.AppendHtmlTotalFeedbackMessage(this.GetTranslatedOrDefaultText(c.TRANS_ModuleNotYetHeading, userHash, responseBodyArrayList), badModuleNumber, "", "", "", userHash, responseBodyArrayList);
				return;
			}
		}
		// end AHEAD DAYS cutoff
		


		// limit module availability to certain hours of the day
		if (startOfModuleAvailability != -1 && endOfModuleAvailability != -1)
		{
			// The window only applies when the end is later than the start. A window that crosses
			// midnight, or one whose start equals its end, imposes no limit.
			if (endOfModuleAvailability > startOfModuleAvailability)
			{
				hh = rightNowDate.getHours();
				mn = rightNowDate.getMinutes();
				// Seconds are dropped, and both bounds are inclusive. For example, at 14:30 the
				// value is 52200, which is still allowed when the end is 52200.
				currentSecondsInDay = hh * 3600 + mn * 60;
				if (currentSecondsInDay < startOfModuleAvailability || 
					currentSecondsInDay > endOfModuleAvailability)
				{
					
					badModuleNumber = this.GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailBegin, userHash, responseBodyArrayList) + 
						this.DisplayHourMinute(startOfModuleAvailability) +
						this.GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailMiddle, userHash, responseBodyArrayList) +
						this.DisplayHourMinute(endOfModuleAvailability) +
						this.GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailEnd, userHash, responseBodyArrayList);
					
					this.AppendHtmlTotalFeedbackMessage(this.GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailHeading, userHash, responseBodyArrayList), badModuleNumber, "", "", "", userHash, responseBodyArrayList);
					return;
				}
			}
		}


		theDate = new JavaDate();
		long TimeNow;
		// This timestamp is stored as the start time of the new ModuleStatus row.
		TimeNow = theDate.getTime();

		//also delete it from the ModuleResults table if the person is NOT a teacher!!
		int returnedUserType = GetUserTypeOfUserID(userID, userHash, responseBodyArrayList);
		// Earlier results for this module, course, syllabus and event are wiped only for user
		// types below 5. Other users keep them, and the count taken next still sees them.
		if (returnedUserType < 5)
		{
			
			sqlStatement = "delete from ModuleResults where UserID = " + userID + " and ModuleID = " + ModuleNumber + " and CourseID = " + 
				CourseID + " and SyllabusID = " + SyllabusID + " and EventID = " + badCourseNumber;

			ErrorVal = SubmitSQLExecuteNonQuery(sqlStatement, userHash);
		}

		// The count is taken after the optional wipe. It drives the retry limit and numbers the
		// new attempt as ttt + 1.
		int ttt = GetTimesThisModuleTaken(System.Convert.ToInt32(ModuleNumber), CourseID, SyllabusID, System.Convert.ToInt32(badCourseNumber), userID, userHash, responseBodyArrayList);
		
		
		Records myRecord = new Records();
		string previousGrade = myRecord.getGradeForEvent(badCourseNumber, userID, CourseID, SyllabusID, userHash, responseBodyArrayList); 
		
		// The retry limit applies only once a grade is recorded for the event. For example, with
		// Retries = 2, a user who has taken it 3 times and holds a grade is refused, while a user
		// who has taken it 2 times starts attempt 3. Without a grade there is no limit.
		if (previousGrade != null && ttt > iRetries1)
		{
			AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleMaxTimesHead, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(c.TRANS_ModuleMaxTimesMessage, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);
			
			return;
		}

		// Any status row left for this user in this course, or under CourseID -1, is removed
		// first. This leaves the insert below as the user's only status row for the course.
		deleteUserFromModuleStatusTable(userID, userHash, responseBodyArrayList);

		int launchedFromID, returnToID;
		// If either ID is not an integer, no row is inserted. ErrorVal is set to 0 so the "Module
		// Not Begun" message below is shown.
		if (!int.TryParse(badModuleNumber, out launchedFromID) || !int.TryParse(sReturnToID, out returnToID))
		{
			ErrorVal = 0;
		}
		else
		{
			// The insert is positional, so the list must follow the table's column order. The
			// stored values include the launched-from code, mode, course, return ID, event,
			// module, start time, and the attempt number ttt + 1.
			sqlStatement =
				"insert into ModuleStatus values (" + userID + ", " +
				launchedFromID + ", " +
				iMode1 + ", " +
				CourseID + ", " +
				returnToID + ", " +
				badCourseNumber + ", " +
				ModuleNumber + 
				", 0, 0, 0, 0, '" + TimeNow + "', '0', '0', " + 
				(ttt + 1) + ", 0" + ")";

			ErrorVal = SubmitSQLExecuteNonQuery(sqlStatement, userHash);
		}

		// A zero result from SubmitSQLExecuteNonQuery is treated as a failed write, and the module
		// does not start.
		if (ErrorVal == 0)
		{
			AppendHtmlTotalFeedbackMessage("Module Not Begun", "The module could not begin because of an sql " +
				"problem writing the module status.", "", "",
				"", userHash, responseBodyArrayList);
			return;
		}

		// The item answers from earlier runs of this module, event, syllabus and course are
		// cleared so the new attempt starts empty.
		sqlStatement = "delete from ItemResults where UserID = " + userID + " and ModuleID = " + ModuleNumber + " and EventID = "
			+ badCourseNumber + " and SyllabusID = " + SyllabusID + " and CourseID = " + CourseID;

		ErrorVal = SubmitSQLExecuteNonQuery(sqlStatement, userHash);

		

		// Only module results already stored under the new attempt number are removed. Earlier
		// attempts stay.
		sqlStatement = "delete from ModuleResults where UserID = " + userID + " and ModuleID = " + ModuleNumber + " and CourseID = " +
			CourseID + " and SyllabusID = " + SyllabusID + " and EventID = " + badCourseNumber + " and Retry = " + (ttt + 1);

		ErrorVal = SubmitSQLExecuteNonQuery(sqlStatement, userHash);
		
		
		// The module-wide and section 2 parameters are loaded into userHash here. The presenter
		// methods read ModuleSectionCount, ModuleType and the section values from it.
		fillHashWithModuleParameters(iModule, userHash);
		
		fillHashWithModuleSectionParameters(iModule, 2, userHash, responseBodyArrayList);
		// The format code from section 1 selects the presentation. Codes 0 and 3 both go item by
		// item, and any other code gets the error message with the status row left in place.
		if (iFormat1 == 1) presentSinglePageModule(userID, userHash, responseBodyArrayList);
		else if (iFormat1 == 2) beginModuleWithOnePagePerSection(userID, userHash, responseBodyArrayList);
		else if (iFormat1 == 3 || iFormat1 == 0) 
			beginModuleWithOnePagePerItem(userID, iModule, userHash, responseBodyArrayList);
		else
		{
			AppendHtmlTotalFeedbackMessage("Module Format Unrecognized", "An error has " +
				"occurred.  The exam cannot be administered", "because " + 
				"Serf does not recognize its format code.", 
				"Please report this problem to your Serf administrator.", "", 
				userHash, responseBodyArrayList);

		}

		}
		
		
		
		
		/// <summary>
		/// The command here has a six-character prefix followed by module, event and return ID. It
		/// is rebuilt into the command format beginModule parses, using the syllabus from userHash,
		/// and the return ID is passed separately.
		/// </summary>
		public void launchModuleWithReturnID(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int UserID = (int)userHash["ID"];
			int CourseID = (int)userHash["Course"];
			int iStart, iStop;
			
			string ModuleName = (String)userHash["Command"];
			string badModuleNumber="";
			string CourseNumber;
			string returnID = "";
			
			
			iStart = ModuleName.IndexOf(".");
			badModuleNumber = "" + ModuleName.Substring(6, iStart - 6);
			
			iStop = ModuleName.IndexOf(".", iStart + 1);
			CourseNumber = "" + ModuleName.Substring(iStart + 1, iStop - (iStart + 1));
			iStart = iStop;
			returnID = "" + ModuleName.Substring(iStart + 1);

			int SyllabusID = (int)userHash["Syllabus"];
			// The module's stored type decides which prefix is written, so its length must match
			// the offset beginModule uses for that type.
			int iModuleType = this.GetModuleType(badModuleNumber, userHash);

				     if (iModuleType == c.MODULE_TYPE_EXAM) 	       ModuleName = "takeExam";
			else if (iModuleType == c.MODULE_TYPE_STRAND)	   ModuleName = "beginStrand";
			else if (iModuleType == c.MODULE_TYPE_SURVEY)      ModuleName = "takeSurvey";
			else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)  ModuleName = "beginDiagnostic";

			// The field order here (launched-from code, module, event, syllabus) is the order
			// beginModule splits out after the prefix.
			ModuleName = ModuleName + c.MODULE_LAUNCHED_FROM_SYLLABUS + "." + badModuleNumber + "." + CourseNumber + "." + SyllabusID;
			//now determine whether the student is entering a survey he has already taken:
			
			if (iModuleType == c.MODULE_TYPE_SURVEY && 
				didStudentBeginModule(System.Convert.ToInt32(badModuleNumber), UserID, CourseID, SyllabusID, System.Convert.ToInt32(CourseNumber), userHash, responseBodyArrayList) == true)
			{
				// Before the review is shown, the status row is dropped and the status values in
				// userHash are reloaded, so the survey is not left marked as in progress.
				deleteUserFromModuleStatusTable(UserID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);
				ModuleName = "reviewSurvey1." + badModuleNumber + "." + CourseNumber + "." + SyllabusID;
				reviewModule(c.MODULE_TYPE_SURVEY, c.MODULE_GIVE_PRINT_OPTION, ModuleName, userHash, responseBodyArrayList);
				return;
			}
			
			//now we can treat surveys just like exams for our purposes
			
			userHash["Command"] = ModuleName;
			// The rebuilt command is stored in userHash because beginModule reads it from there
			// rather than from a parameter.
			beginModule(iModuleType, returnID, userHash, responseBodyArrayList);
		}

		//-----------------------------------------------

		public void deleteUserFromModuleStatusTable(int intUserID,  Hashtable userHash, ArrayList responseBodyArrayList)
		{
			/* delete all student's rows from the ModuleStatus tables that have been left in current modules for a different course */
			int intCourseID = (int)userHash["Course"];
			// The statement covers both the current course and CourseID -1 rows. Its result is not
			// checked.
			string SQLQuerystring="";
			SQLQuerystring = "delete from ModuleStatus where UserID = " + intUserID + " and (CourseID = " + intCourseID + " or CourseID = -1)";
			SubmitSQLExecuteNonQuery(SQLQuerystring,  userHash);
		}
		
		
		//-----------------------------------------------

		/*the essence of module*/
		public void presentSinglePageModule(int intUserID,  Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlTotalFeedbackMessage("Single Page Module", "Keep on coding, Welvario....",
				"", "", "", userHash, responseBodyArrayList);
		}
		//-----------------------------------------------
		/*presenting a module section by section*/
		public void beginModuleWithOnePagePerSection(int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlTotalFeedbackMessage("Each Section on a Single Page Module", "Keep on coding, Welvario....",
				"", "", "", userHash, responseBodyArrayList);
		}
		//-----------------------------------------------
		/*presenting a module item by item*/
		public void beginModuleWithOnePagePerItem(int intUserID, int intModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Missing keys leave -1, which both checks below treat as "not available".
			int sectionCount=-1;
			if (userHash.ContainsKey("ModuleSectionCount") == true) sectionCount = (int)userHash["ModuleSectionCount"];
			int intModuleType=-1;
			if (userHash.ContainsKey("ModuleType") == true) intModuleType = (int)userHash["ModuleType"];

			// The < 1 test also catches -1. When a module has no sections, the status row inserted
			// by beginModule is removed and the userHash values are reloaded before the message is
			// shown.
			if (sectionCount == -1 || sectionCount < 1)
			{
				deleteUserFromModuleStatusTable(intUserID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);
				
				AppendHtmlTotalFeedbackMessage(this.GetTranslatedOrDefaultText(c.TRANS_ModuleNoSectionsHeading, userHash, responseBodyArrayList), 
					this.GetTranslatedOrDefaultText(c.TRANS_ModuleNoSectionsMessage, userHash, responseBodyArrayList), "", "", "", 
					userHash, responseBodyArrayList);
				return;
			}

			
			//new code for structured examinations:
			if (intModuleType == c.MODULE_TYPE_EXAM)
			{
				// Exams stop at a start form. The phase is set first, so a reload of the page
				// still finds the module begun.
				updateModuleStatusPhase(c.MODULE_PHASE_BEGIN_MODULE, intUserID, userHash, responseBodyArrayList);
				displayTakeAnExamForm(userHash, responseBodyArrayList);
				return;
			}
			
			// we set the phase at once, generally because we refresh when we come back.  THis way justifies putting it
			// in beginModule and beginStrand
			updateModuleStatusPhase(c.MODULE_PHASE_BEGIN_MODULE, intUserID, userHash, responseBodyArrayList);
			fillHashWithModuleStatusValues(userHash);
			// load in section 2's parameters:  here we depend on sequential module sections
			fillHashWithModuleSectionParameters(intModuleID, 2, userHash, responseBodyArrayList);
			// All three other types follow the same path. Any other type value ends here with no
			// output.
			if (intModuleType == c.MODULE_TYPE_STRAND)
				beginNextSection(userHash, responseBodyArrayList);
			else if (intModuleType == c.MODULE_TYPE_SURVEY)
				beginNextSection(userHash, responseBodyArrayList);
			else if (intModuleType == c.MODULE_TYPE_DIAGNOSTIC)
				beginNextSection(userHash, responseBodyArrayList);
		}
		
		/// <summary>
		/// Every userHash value cast here comes from the module and status loads done earlier. A
		/// missing key makes the unboxing cast throw.
		/// </summary>
		public void displayTakeAnExamForm(Hashtable userHash,  ArrayList responseBodyArrayList)
		{
			int ModulePhase = (int)userHash["ModulePhase"];
			int ModuleID = (int)userHash["ModuleID"];
			int ModuleMode = (int)userHash["ModuleMode"];
			int ModuleCriterion = (int)userHash["ModuleCriterion"];
			int ModuleReviewing = (int)userHash["ModuleReviewing"];
			int ModuleSectionCount = (int)userHash["ModuleSectionCount"];
			string ModuleTitle = (string)userHash["ModuleTitle"];

			fillHashWithModuleSectionParameters(ModuleID, 2, userHash, responseBodyArrayList);

			String temp="";
			// Submitting the form posts to the BeginNextSection query of Default.aspx.
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?BeginNextSection", 
				responseBodyArrayList);
			
			temp = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamHeading, userHash, responseBodyArrayList);
			AppendHtmlHeading(temp, true, false, 2, userHash, responseBodyArrayList);
			
			BeginHtmlGenericFieldFrame(true, "", 7,  userHash, responseBodyArrayList);

			temp = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamBegin, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);

			// The title has its HTML stripped and its hex codes turned into characters. It then
			// gets a translated terminator if it lacks one, and the whole line is set in italics.
			ModuleTitle = StripHtml(ModuleTitle);
			temp = "<i>" + ConvertHtmlHexCodesToChars(ModuleTitle, false);
			string ch = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamCharToAppend, userHash, responseBodyArrayList);
			temp = AddTerminatorToEndOfSentenceIfAppropriate(temp, ch, userHash, responseBodyArrayList);
			temp = temp + "</i>";

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			temp = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamOneItemAtOnce, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			// The passing-score line appears only for a positive criterion.
			if (ModuleCriterion != -1 && ModuleCriterion > 0)
			{
				temp = this.GetTranslatedOrDefaultText(c.TRANS_ModuleExamMustScoreBegin, userHash, responseBodyArrayList) + ModuleCriterion + this.GetTranslatedOrDefaultText(c.TRANS_ModuleExamMustScoreEnd, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
			}
			
			// Mode 1 adds the note that this practice exam does not count.
			if (ModuleMode == 1)
			{
				temp = GetTranslatedOrDefaultText(c.TRANS_ModulePracticeExamDontCount, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
			}
			// Reviewing 1 shows the can-review note and 2 shows the cannot-review note. Any other
			// value shows neither.
			if (ModuleReviewing == 1)
			{
				temp = GetTranslatedOrDefaultText(c.TRANS_ModuleExamCanReview, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
			}
			else if (ModuleReviewing == 2)
			{
				temp = GetTranslatedOrDefaultText(c.TRANS_ModuleExamCannotReview, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
			}
			
			temp = this.GetTranslatedOrDefaultText(c.TRANS_ModulePracticeBeginExam, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
			
			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
			temp = this.GetTranslatedOrDefaultText(c.TRANS_ModulePracticeBeginExamButton, userHash, responseBodyArrayList);
			AppendHtmlSubmitButton(temp, false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			
		}


		//-----------------------------------------------
		public void beginNextSection(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			String SQLQueryString="";
			int ModulePhase = (int)userHash["ModulePhase"];
			int ModuleID = (int)userHash["ModuleID"];
			int ModuleMode = (int)userHash["ModuleMode"];
			int ModuleSection = (int)userHash["ModuleSection"];
			int ModuleCriterion = (int)userHash["ModuleCriterion"];
			int ModuleReviewing = (int)userHash["ModuleReviewing"];
			int ModuleSectionCount = (int)userHash["ModuleSectionCount"];
			int UserID = (int)userHash["ID"];
			int CourseID = (int)userHash["Course"];
			string ModuleTitle = (string)userHash["ModuleTitle"];
			int ErrorVal=0;
			int NextModuleType = (int)userHash["ModuleType"];
			// Exams, and any type not matched below, use the exam display setting.
			int iNextModuleType = c.DISPLAYforEXAM;
			if (NextModuleType == c.MODULE_TYPE_STRAND) iNextModuleType = c.DISPLAYforSTRAND;
			if (NextModuleType == c.MODULE_TYPE_SURVEY) iNextModuleType = c.DISPLAYforSURVEY;
			if (NextModuleType == c.MODULE_TYPE_DIAGNOSTIC) iNextModuleType = c.DISPLAYforDIAGNOSTIC;

			
			// Strands skip this guard. The other types get the resume message when their phase
			// shows a section or item is already under way.
			if (iNextModuleType != c.DISPLAYforSTRAND)
			{
				if (ModulePhase == -1 || ModulePhase == -1 ||
					ModulePhase == c.MODULE_PHASE_BEGIN_SECTION ||
					ModulePhase == c.MODULE_PHASE_DISPLAY_ITEM ||
					ModulePhase == c.MODULE_PHASE_POSITIVE_FEEDBACK ||
					ModulePhase == c.MODULE_PHASE_NEGATIVE_FEEDBACK ||
					ModulePhase == c.MODULE_PHASE_NO_ANSWER_FEEDBACK ||
					ModulePhase == c.MODULE_PHASE_JUDGED_HIDE_FEEDBACK ||
					ModulePhase == c.MODULE_PHASE_END_MODULE ||
					ModulePhase == c.MODULE_PHASE_USER_COMMENT)
				{
					displayResumeModuleMessage(1, userHash, responseBodyArrayList);
					AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
					return;
					
				}
			}
			// When the current section is the last, the module is concluded instead of a new
			// section starting. For example, with a section count of 3 and section 3 current,
			// concludeModule runs.
			if (ModuleSection == ModuleSectionCount)
			{
				concludeModule(userHash, responseBodyArrayList);
				return;
			}
			else
			{
				int NextModuleSection = ModuleSection + 1;
				// The Modules table numbers sections one above the status section, because Section
				// 1 holds the module-wide settings. For example, a status section of 0 gives
				// NextModuleSection 1 and loads the parameters of Modules section 2.
				fillHashWithModuleSectionParameters(ModuleID, NextModuleSection + 1, userHash, responseBodyArrayList);
				// This pool ID comes from the section parameters loaded on the line above.
				int ThePoolID = (int)userHash["SectionPoolID"];
				JavaDate theDate = new JavaDate();
				long TimeNow;
				TimeNow = theDate.getTime();
				// Item, round and phase are reset, and the section start time is stamped. The row
				// is found by user and course alone, which is why the status rows for that pair
				// are removed before each insert.
				SQLQueryString = "update ModuleStatus set Section = " + NextModuleSection + ", PoolID = " + ThePoolID +
					", Item = 0, Phase = " + c.MODULE_PHASE_BEGIN_SECTION + ", SectionBegan = '" + 
					TimeNow + "', Round = 0 where UserID = " + UserID + " and CourseID = " + CourseID;
				
				ErrorVal = SubmitSQLExecuteNonQuery(SQLQueryString, userHash);
				// As with the insert, a zero result is treated as a failed update and the section
				// does not start.
				if (ErrorVal == 0)
				{
					AppendHtmlTotalFeedbackMessage("Section Cannot Begin", "The section " +
						"cannot begin because of an sql problem updating the module status.", 
						"Please tell your Serf administrator about this problem.", "",
						"", userHash, responseBodyArrayList);
					return;
				}
				// The status is reloaded so the section form reads the section, pool and phase
				// just written.
				fillHashWithModuleStatusValues(userHash);
				displayModuleBeginCurrentSectionForm(userHash, responseBodyArrayList);
				return;
			}
		}

	}
}
