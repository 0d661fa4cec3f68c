using System;
using System.Collections;
using System.Web;
//
// Description: The principal controller, ProcessSerfRequest, which
//				SerfRequestHandler and BodyWriter call for every request,
//				and the table of the commands that it routes.
//

namespace Serf
{
	/// <summary>
	/// A handler of one Serf command: it writes its page into the response body list, reading the
	/// command (userHash["Command"]) and the posted fields itself.
	/// </summary>
	public delegate void SerfCommandHandler(Hashtable userHash, ArrayList responseBodyArrayList);

	/// <summary>
	/// One row of the command table: the command word that begins the query string, the highest
	/// user type allowed to give it (0 = anyone, 1 = system staff ... 5 = students), how much of the
	/// page the handler writes itself, and the handler.
	/// </summary>
	public class SerfCommand
	{
		public string sWord;
		public int iAccess;
		public int iPage;
		public SerfCommandHandler handler;

		public SerfCommand(string sWord, int iAccess, int iPage, SerfCommandHandler handler)
		{
			this.sWord = sWord;
			this.iAccess = iAccess;
			this.iPage = iPage;
			this.handler = handler;
		}
	}

	public partial class Utility
	{
		// Who may give a command: anyone, or a logged-on user whose type is at most this value.
		private const int ANYONE = 0;
		private const int SYSTEM = 1;
		private const int ADMINISTRATOR = 2;
		private const int INSTRUCTOR = 3;
		private const int ASSISTANT = 4;
		private const int STUDENT = 5;

		// How much of the page the handler writes: PAGE handlers write only the content, so the
		// controller begins the page before them and concludes it after them; ENDS handlers conclude
		// the page themselves; WHOLE handlers write the whole page, the header and cookie included.
		private const int PAGE = 0;
		private const int ENDS = 1;
		private const int WHOLE = 2;
		// FLUSH handlers are PAGE handlers that also write straight to the response and flush it, so
		// the headers leave with the first flush: the controller sends the Token cookie before them.
		private const int FLUSH = 3;

		private static SerfCommand[] serfCommandTable;

		/// <summary>
		/// The principal controller and response manufacturer.  It prepares the request
		/// (PerformGlobalMatters), finds who is asking from the States table, routes the command in
		/// the query string to the method that handles it, and leaves the page in RHAL and RBAL for
		/// the caller to write.
		/// </summary>
		public void ProcessSerfRequest(HttpContext context, long lRequestCounter, Hashtable userHash)
		{
			ArrayList responseBodyArrayList = null;
			string sCommand = "";
			SerfCommand command = null;
			int iUserType = 0;

			try
			{
				// Read serf.cfg, fill RHAL, RBAL, Command and the request objects, build missing
				// tables; false means the request has been answered already (CreateTables).
				if (!PerformGlobalMatters(context, lRequestCounter, userHash))
				{
					return;
				}

				responseBodyArrayList = (ArrayList) userHash["RBAL"];
				sCommand = (string) userHash["Command"];
				if (sCommand == null) sCommand = "";

				// The portals are read once, when Serf has just started.
				if (c.bSerfJustStarted)
				{
					c.bSerfJustStarted = false;
					SetUpPortals(userHash, responseBodyArrayList);
				}

				// Find the visitor's state: a logged-on user gets ID, Type, Level, Course, Syllabus,
				// Event, Calendar, Style and CD into userHash; anybody else gets zeros.
				States states = new States();
				iUserType = states.isUserTrusted(userHash, false);
				if (iUserType <= 0)
				{
					iUserType = 0;
					string[] sSessionKeys = {"ID", "Type", "Level", "Course", "Syllabus", "Event", "Calendar", "Style"};
					for (int i = 0; i < sSessionKeys.Length; i++)
					{
						userHash.Remove(sSessionKeys[i]);
						userHash.Add(sSessionKeys[i], 0);
					}
					FillHashWithStyleParameters(0, userHash, userHash);
				}

				// The handler of the command: the home page for no command, a file on the server for a
				// path, the chatroom for Chat<channel>, a request named in serf.cfg (such as
				// roster(Request.Demo)), otherwise the row of the command table.
				if (sCommand.Length == 0)
					command = new SerfCommand("", ANYONE, WHOLE, (u, r) => SerfHomePage(u, r));
				else if (sCommand.StartsWith("/"))
					command = new SerfCommand("/", SYSTEM, PAGE, (u, r) => new WebServerRequest().serveLocalFile((string) u["Command"], "", u, r));
				else if (sCommand.ToLower().StartsWith("chat"))
					command = new SerfCommand("Chat", STUDENT, PAGE, (u, r) => new SerfChat().chat(u, r));
				else if (c.hashRequestsRoster.ContainsKey(sCommand.ToLower()) || c.hashRequestsJumpstartAuthor.ContainsKey(sCommand.ToLower()))
					command = FindSerfCommand("Request");
				else
					command = FindSerfCommand(sCommand);

				if (command == null)
				{
					BeginHtmlFile(responseBodyArrayList, false, userHash);
					AppendHtmlTotalFeedbackMessage("Command Not Recognized", "Serf does not recognize the command", "<i>" + HttpUtility.HtmlEncode(sCommand) + "</i>", "Please check the address you entered, or choose one of the options below.", "", userHash, responseBodyArrayList);
					ConcludeHtmlFile(false, false, 3, userHash, responseBodyArrayList);
				}
				else if (command.iAccess != ANYONE && iUserType == 0)
				{
					// Not logged on, or the session has expired: the security check with the logon form;
					// a visitor who has no state at all gets the logon form of the home page.
					states.isUserTrusted(userHash, true);
					if (responseBodyArrayList.Count == 0)
					{
						VirginRequest(userHash, responseBodyArrayList);
					}
				}
				else if (command.iAccess != ANYONE && iUserType > command.iAccess)
				{
					BeginHtmlFile(responseBodyArrayList, false, userHash);
					AppendHtmlTotalFeedbackMessage("Access Denied", "Your logon does not permit the command", "<i>" + HttpUtility.HtmlEncode(sCommand) + "</i>", "If you think it should, consult your Serf system staff.", "", userHash, responseBodyArrayList);
					ConcludeHtmlFile(false, false, 3, userHash, responseBodyArrayList);
				}
				else
				{
					if (command.iPage != WHOLE)
					{
						BeginHtmlFile(responseBodyArrayList, false, userHash);
					}
					if (command.iPage == FLUSH && (int) userHash["Type"] > 0)
						CreateHtmlHeader(true, false, true, userHash, responseBodyArrayList);
					command.handler(userHash, responseBodyArrayList);
					if (userHash.ContainsKey("ServedLocalFile"))
					{
						return;
					}
					if (command.iPage == PAGE || command.iPage == FLUSH)
					{
						ConcludeHtmlFile(false, false, 3, userHash, responseBodyArrayList);
					}
					// Record the state of a logged-on user again, with what the command changed
					// (course, level, style ...), and send the Token cookie.
					if (command.iPage < WHOLE && userHash.ContainsKey("Type") && (int) userHash["Type"] > 0)
					{
						CreateHtmlHeader(true, false, true, userHash, responseBodyArrayList);
					}
				}
			}
			catch (Exception ex)
			{
				AppendToSerfMonitorTable("Request " + lRequestCounter + " (" + sCommand + ") failed: " + ex.ToString());
				if (!userHash.ContainsKey("RHAL")) userHash.Add("RHAL", new ArrayList());
				responseBodyArrayList = (ArrayList) userHash["RBAL"];
				if (responseBodyArrayList == null)
				{
					responseBodyArrayList = new ArrayList();
					userHash.Remove("RBAL");
					userHash.Add("RBAL", responseBodyArrayList);
				}
				responseBodyArrayList.Clear();
				try
				{
					if (!userHash.ContainsKey("Type")) userHash.Add("Type", 0);
					if (!userHash.ContainsKey("Level")) userHash.Add("Level", 0);
					BeginHtmlFile(responseBodyArrayList, false, userHash);
					AppendHtmlTotalFeedbackMessage("Serf Error", "An error occurred while Serf was processing the command", "<i>" + HttpUtility.HtmlEncode(sCommand) + "</i>", "The error has been recorded in the Serf console.  Please tell your Serf system staff about it.", "", userHash, responseBodyArrayList);
					ConcludeHtmlFile(false, false, 3, userHash, responseBodyArrayList);
				}
				catch (Exception ex2)
				{
					AppendToSerfMonitorTable("Request " + lRequestCounter + " could not report its error: " + ex2.ToString());
					responseBodyArrayList.Clear();
					responseBodyArrayList.Add("<h2>Serf Error</h2>An error occurred while Serf was processing the command <i>" + HttpUtility.HtmlEncode(sCommand) + "</i>.\r");
				}
			}

			// The title of the page goes into the head list, as HeadWriter writes it.
			ArrayList responseHeadArrayList = (ArrayList) userHash["RHAL"];
			if (responseHeadArrayList != null)
			{
				string sTitle = c.sTitleBar;
				if (sTitle == null) sTitle = (sCommand.Length == 0) ? "Serf's Up!" : "Serf" + HttpUtility.HtmlEncode(sCommand);
				responseHeadArrayList.Add("<title>" + sTitle + "</title>\r");
			}
		}

		/// <summary>
		/// The home page: the logon form for a visitor who is not logged on, the options of the
		/// user who is.
		/// </summary>
		private static void SerfHomePage(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if ((int) userHash["Type"] == 0)
				new Utility().VirginRequest(userHash, responseBodyArrayList);
			else
				new LogonRequest().LogonFramesetResponse(userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Finds the row of the command table for a command: the longest command word with which the
		/// command begins, followed by the end of the command or by something other than a letter
		/// (the parameters: digits, ".", "~", ":", ">", "/" ...).  Words are compared in their exact
		/// case first (EditCourse and editCourse are different commands), then in any case.
		/// </summary>
		public SerfCommand FindSerfCommand(string sCommand)
		{
			if (serfCommandTable == null)
			{
				serfCommandTable = BuildSerfCommandTable();
			}
			SerfCommand best = null;
			for (int iPass = 0; iPass < 2 && best == null; iPass++)
			{
				StringComparison comparison = (iPass == 0) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
				for (int i = 0; i < serfCommandTable.Length; i++)
				{
					string sWord = serfCommandTable[i].sWord;
					if (!sCommand.StartsWith(sWord, comparison)) continue;
					if (sCommand.Length > sWord.Length && Char.IsLetter(sCommand[sWord.Length])) continue;
					if (best == null || sWord.Length > best.sWord.Length) best = serfCommandTable[i];
				}
			}
			return best;
		}

		/// <summary>
		/// The whole number that follows the command word, skipping a leading ":", "." or "~"
		/// (EditSyllabus:12 gives 12); iDefault when there is none.
		/// </summary>
		private static int SerfCommandNumber(Hashtable userHash, string sWord, int iDefault)
		{
			string sCommand = (string) userHash["Command"];
			if (sCommand == null || sCommand.Length <= sWord.Length) return iDefault;
			string sRest = sCommand.Substring(sWord.Length).TrimStart(':', '.', '~');
			int iLength = 0;
			while (iLength < sRest.Length && (Char.IsDigit(sRest[iLength]) || (iLength == 0 && sRest[0] == '-'))) iLength++;
			int iNumber;
			if (iLength > 0 && int.TryParse(sRest.Substring(0, iLength), out iNumber)) return iNumber;
			return iDefault;
		}

		/// <summary>
		/// The value of a posted form field, or "" when it is missing.
		/// </summary>
		private static string SerfFormField(Hashtable userHash, string sName)
		{
			HttpRequest request = (HttpRequest) userHash["HttpRequest"];
			string sValue = request[sName];
			return (sValue == null) ? "" : sValue;
		}

		/// <summary>
		/// EditPoolAtItem{PoolPosition}.{PoolID}.{ModuleID}.{SyllabusPosition}.{EventID}.{SyllabusID}
		/// opens the pool editor at the given item.
		/// </summary>
		private static void SerfEditPoolAtItem(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string[] sParts = ((string) userHash["Command"]).Substring(14).Split('.');
			string[] sFields = {"", "", "", "", "", ""};
			for (int i = 0; i < sParts.Length && i < sFields.Length; i++) sFields[i] = sParts[i];
			new Item().editPool(sFields[1], sFields[0], sFields[2], sFields[3], sFields[4], sFields[5], userHash, responseBodyArrayList);
		}

		/// <summary>
		/// The Edit button of the module menu (displayAuthorModuleMenu): the one of its four menus
		/// (exams, strands, surveys, diagnostics) in which a module was chosen gives the module to edit.
		/// </summary>
		private void SerfEditChosenModule(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string[] sMenus = {"ExamID", "StrandID", "SurveyID", "DiagnosticID"};
			string sModuleID = "";
			for (int i = 0; i < sMenus.Length && sModuleID.Length == 0; i++)
			{
				string sValue = SerfFormField(userHash, sMenus[i]);
				if (sValue.Length > 0 && sValue.CompareTo("0") != 0) sModuleID = sValue;
			}
			int iModuleID;
			if (!int.TryParse(sModuleID, out iModuleID))
			{
				AppendHtmlTotalFeedbackMessage("Edit a Module", "You did not choose a module to edit.", "Pull down one of the menus to choose a module, then click the Edit button.", "", "", userHash, responseBodyArrayList);
				return;
			}
			new Item().editModule("0", "" + iModuleID, "" + (int) userHash["Syllabus"], userHash, responseBodyArrayList);
		}

		/// <summary>
		/// reviewExam0.{ModuleID}.{EventID}.{SyllabusID} and the like: the digit after the word is
		/// MODULE_DISPLAY_FOR_PRINTING for the printable page, otherwise the review offers printing.
		/// </summary>
		private static void SerfReviewModule(int iModuleType, string sWord, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iPrintMode = (SerfCommandNumber(userHash, sWord, 0) == c.MODULE_DISPLAY_FOR_PRINTING) ? c.MODULE_DISPLAY_FOR_PRINTING : c.MODULE_GIVE_PRINT_OPTION;
			new Exam().reviewModule(iModuleType, iPrintMode, (string) userHash["Command"], userHash, responseBodyArrayList);
		}

		/// <summary>
		/// LoadMissingDefaultStyles and LoadAllDefaultStyles load the parameters of the Serf default
		/// style (the missing ones, or all of them again) and show what the Serf console reports.
		/// </summary>
		private static void SerfLoadDefaultStyles(bool bOverwriteExistingValues, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			Tables tables = new Tables();
			tables.ClearSerfMonitorTable();
			tables.LoadSerfDefaultStyle(bOverwriteExistingValues, userHash, responseBodyArrayList);
			tables.monitorConsole(userHash, responseBodyArrayList);
			tables.AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// CreateTables, once Serf runs: builds the tables that are missing, seeds the identities, and
		/// shows what the Serf console reports.
		/// </summary>
		private static void SerfCreateTables(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			Tables tables = new Tables();
			tables.ClearSerfMonitorTable();
			tables.create(userHash, responseBodyArrayList);
			tables.monitorConsole(userHash, responseBodyArrayList);
			tables.AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// The command table.  A word in capitals usually shows the form or menu, the same word in
		/// lower case acts on what that form posts (CreateCourse shows the form, createCourse creates
		/// the course).
		/// </summary>
		private static SerfCommand[] BuildSerfCommandTable()
		{
			return new SerfCommand[] {
				// logon, logout, tickets and requests from outside
				new SerfCommand("HomePage", ANYONE, WHOLE, (u, r) => new LogonRequest().Exec(u, (HttpRequest) u["HttpRequest"], r)),
				new SerfCommand("Logon", ANYONE, WHOLE, (u, r) => new Utility().VirginRequest(u, r)),
				new SerfCommand("LogOut", ANYONE, WHOLE, (u, r) => new LogonRequest().Logout(u, r)),
				new SerfCommand("Ticket", ANYONE, WHOLE, (u, r) => new LogonRequest().DisplayTicketForm(u, r)),
				new SerfCommand("TicketValidation", ANYONE, WHOLE, (u, r) => new LogonRequest().TicketValidation(u, r)),
				new SerfCommand("UserSelectedNameAndPassword", ANYONE, WHOLE, (u, r) => new LogonRequest().UserSelectedNameAndPassword(u, r)),
				new SerfCommand("Register", ANYONE, WHOLE, (u, r) => new TicketOffice().Register(u, r)),
				new SerfCommand("autoRequestLogon", ANYONE, WHOLE, (u, r) => new SystemRequest().autoRequestLogon(u, r)),
				new SerfCommand("autoRequestInstructorJumpstart", ANYONE, WHOLE, (u, r) => new SystemRequest().autoRequestInstructorJumpstart(u, r)),
				new SerfCommand("Request", ANYONE, WHOLE, (u, r) => new SystemRequest().handleRequestInUrl(u, r)),
				new SerfCommand("RemoteStudentCreation", ANYONE, PAGE, (u, r) => new SystemRequest().RemoteStudentCreation(u, (string) u["URL"], r)),
				new SerfCommand("ProcessSearchForm", ANYONE, PAGE, (u, r) => new DataSources().ProcessSearchForm(u, r)),

				// levels of options
				new SerfCommand("SystemOptions", SYSTEM, PAGE, (u, r) => new Utility().DisplayHtmlSystemOptions(true, u, r)),
				new SerfCommand("AdministratorOptions", ADMINISTRATOR, PAGE, (u, r) => new Utility().DisplayHtmlAdministratorOptions(true, u, r)),
				new SerfCommand("InstructorOptions", INSTRUCTOR, PAGE, (u, r) => new Utility().DisplayHtmlInstructorOptions(true, u, r)),
				new SerfCommand("AssistantOptions", ASSISTANT, PAGE, (u, r) => new Utility().DisplayHtmlAssistantOptions(true, u, r)),
				new SerfCommand("StudentOptions", STUDENT, PAGE, (u, r) => new Utility().DisplayHtmlStudentOptions(true, u, r)),

				// the syllabus as students see it
				new SerfCommand("Syllabus", STUDENT, PAGE, (u, r) => new Syllabus().viewSyllabus((int) ViewSyllabusType.SYLLABUS, 0, null, u, r)),
				new SerfCommand("CurrentClass", STUDENT, PAGE, (u, r) => new Syllabus().viewSyllabus((int) ViewSyllabusType.CURRENTCLASS, 0, null, u, r)),
				new SerfCommand("BriefIndex", STUDENT, PAGE, (u, r) => new Syllabus().viewSyllabus((int) ViewSyllabusType.CATEGORIES, 0, null, u, r)),
				new SerfCommand("DetailedIndex", STUDENT, PAGE, (u, r) => new Syllabus().viewSyllabus((int) ViewSyllabusType.EVENTS, 0, null, u, r)),
				new SerfCommand("Preamble", STUDENT, PAGE, (u, r) => new Syllabus().viewPreamble(u, r)),
				new SerfCommand("Event", STUDENT, PAGE, (u, r) => new Syllabus().viewEvent(u, r)),
				new SerfCommand("EventID", STUDENT, PAGE, (u, r) => new Syllabus().viewEvent(u, r)),
				new SerfCommand("Search", STUDENT, PAGE, (u, r) => new Syllabus().displaySearchSyllabusForm(u, r)),
				new SerfCommand("searchSyllabus", STUDENT, PAGE, (u, r) => new Syllabus().searchSyllabus(u, r)),
				new SerfCommand("DoneEvent", STUDENT, PAGE, (u, r) => new Syllabus().doneEvent(u, r)),
				new SerfCommand("Gallery", STUDENT, PAGE, (u, r) => new Syllabus().displayGallery(u, r)),
				new SerfCommand("UndoEvent", STUDENT, PAGE, (u, r) => new Syllabus().undoEvent(u, r)),
				new SerfCommand("Grades", STUDENT, PAGE, (u, r) => new Records().listPersonalGrades(u, r)),

				// editing the syllabus
				new SerfCommand("EditSyllabus", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editSyllabus(SerfCommandNumber(u, "EditSyllabus", 0), u, r)),
				new SerfCommand("BriefEditIndex", INSTRUCTOR, PAGE, (u, r) => new Syllabus().viewSyllabus((int) ViewSyllabusType.EDITCATEGORIES, 0, null, u, r)),
				new SerfCommand("DetailedEditIndex", INSTRUCTOR, PAGE, (u, r) => new Syllabus().viewSyllabus((int) ViewSyllabusType.EDITEVENTS, 0, null, u, r)),
				new SerfCommand("EditEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().displayEditEventForm(u, r)),
				new SerfCommand("InsertEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().displayInsertEventForm(u, r)),
				new SerfCommand("createEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().displayCreateEventForm(u, r)),
				new SerfCommand("DeleteEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().deleteEvent(u, r)),
				new SerfCommand("MoveEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().displayMoveEventForm(u, r)),
				new SerfCommand("moveEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().moveEvent(u, r)),
				new SerfCommand("CopyEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().displayCopyEventForm(u, r)),
				new SerfCommand("copyEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().copyEvent(u, r)),
				new SerfCommand("PasteEvent", INSTRUCTOR, PAGE, (u, r) => new Syllabus().pasteEvent(u, r)),
				new SerfCommand("insertEventTitle", INSTRUCTOR, PAGE, (u, r) => new Syllabus().insertEventTitle(u, r)),
				new SerfCommand("insertEventItem", INSTRUCTOR, PAGE, (u, r) => new Syllabus().insertEventItem(u, r)),
				new SerfCommand("insertEventAssignment", INSTRUCTOR, PAGE, (u, r) => new Syllabus().insertEventAssignment(u, r)),
				new SerfCommand("insertEventMultimedia", INSTRUCTOR, PAGE, (u, r) => new Syllabus().insertEventMultimedia(u, r)),
				new SerfCommand("editEventTitle", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editEventTitle(u, r)),
				new SerfCommand("editEventItem", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editEventItem(u, r)),
				new SerfCommand("editEventAssignment", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editEventAssignment(u, r)),
				new SerfCommand("editEventMultimedia", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editEventMultimedia(u, r)),
				new SerfCommand("editEventExam", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editEventModule(u, r)),
				new SerfCommand("editEventStrand", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editEventModule(u, r)),
				new SerfCommand("editEventSurvey", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editEventModule(u, r)),
				new SerfCommand("editEventDiagnostic", INSTRUCTOR, PAGE, (u, r) => new Syllabus().editEventModule(u, r)),
				new SerfCommand("AuthorModuleMenu", INSTRUCTOR, PAGE, (u, r) => new Syllabus().displayAuthorModuleMenu(u, r)),
				new SerfCommand("AuthorTranslationMenu", INSTRUCTOR, PAGE, (u, r) => new Translations().displayAuthorTranslationMenu(u, r)),
				new SerfCommand("editTranslation", INSTRUCTOR, PAGE, (u, r) => new Translations().displayEditTranslationForm(u, r)),
				new SerfCommand("editTranslationSection", INSTRUCTOR, PAGE, (u, r) => new Translations().displayEditTranslationForm(u, r)),
				new SerfCommand("changeTranslationParameter", INSTRUCTOR, PAGE, (u, r) => new Translations().changeTranslationParameter(u, r)),

				// the course calendar and the personal calendar
				new SerfCommand("EditCalendar", INSTRUCTOR, PAGE, (u, r) => new Calendars().editCalendar(0, u, r)),
				new SerfCommand("InsertDate", INSTRUCTOR, PAGE, (u, r) => new Calendars().displayInsertDateForm(u, r)),
				new SerfCommand("createDate", INSTRUCTOR, PAGE, (u, r) => new Calendars().displayCreateDateForm(u, r)),
				new SerfCommand("insertDateClass", INSTRUCTOR, PAGE, (u, r) => new Calendars().insertDateClass(u, r)),
				new SerfCommand("insertDateNonClass", INSTRUCTOR, PAGE, (u, r) => new Calendars().insertDateNonClass(u, r)),
				new SerfCommand("EditDate", INSTRUCTOR, PAGE, (u, r) => new Calendars().displayEditDateForm(u, r)),
				new SerfCommand("editDateClass", INSTRUCTOR, PAGE, (u, r) => new Calendars().editDateClass(u, r)),
				new SerfCommand("editDateNonClass", INSTRUCTOR, PAGE, (u, r) => new Calendars().editDateNonClass(u, r)),
				new SerfCommand("DeleteDate", INSTRUCTOR, PAGE, (u, r) => new Calendars().deleteDate(u, r)),
				new SerfCommand("JumpstartDate", INSTRUCTOR, PAGE, (u, r) => new Calendars().displayJumpstartDateForm(u, r)),
				new SerfCommand("jumpstartClassDates", INSTRUCTOR, PAGE, (u, r) => new Calendars().jumpstartClassDates(u, r)),
				new SerfCommand("DailyCalendar", STUDENT, PAGE, (u, r) => new Calendars().displayDailyCalendar(u, r)),
				new SerfCommand("WeeklyCalendar", STUDENT, PAGE, (u, r) => new Calendars().displayWeeklyCalendar(u, r)),
				new SerfCommand("MonthlyCalendar", STUDENT, PAGE, (u, r) => new Calendars().displayMonthlyCalendar(u, r)),
				new SerfCommand("AddToPersonalCalendar", STUDENT, PAGE, (u, r) => new Calendars().displayAddToPersonalCalendarForm(u, r)),
				new SerfCommand("insertPersonalDate", STUDENT, PAGE, (u, r) => new Calendars().insertPersonalDate(u, r)),
				new SerfCommand("DeleteFromPersonalCalendar", STUDENT, PAGE, (u, r) => new Calendars().displayDeleteFromPersonalCalendarForm(u, r)),
				new SerfCommand("DeletePersonalDate", STUDENT, PAGE, (u, r) => new Calendars().deletePersonalDate(u, r)),
				new SerfCommand("EditPersonalCalendar", STUDENT, PAGE, (u, r) => new Calendars().displayEditPersonalCalendarForm(u, r)),
				new SerfCommand("EditPersonalDate", STUDENT, PAGE, (u, r) => new Calendars().displayEditPersonalDateForm(u, r)),

				// modules: taking them
				new SerfCommand("takeExam", STUDENT, PAGE, (u, r) => new Exam().beginModule(c.MODULE_TYPE_EXAM, "-1", u, r)),
				new SerfCommand("beginStrand", STUDENT, PAGE, (u, r) => new Exam().beginModule(c.MODULE_TYPE_STRAND, "-1", u, r)),
				new SerfCommand("takeSurvey", STUDENT, PAGE, (u, r) => new Exam().beginModule(c.MODULE_TYPE_SURVEY, "-1", u, r)),
				new SerfCommand("beginDiagnostic", STUDENT, PAGE, (u, r) => new Exam().beginModule(c.MODULE_TYPE_DIAGNOSTIC, "-1", u, r)),
				new SerfCommand("reviewExam", STUDENT, PAGE, (u, r) => SerfReviewModule(c.MODULE_TYPE_EXAM, "reviewExam", u, r)),
				new SerfCommand("reviewStrand", STUDENT, PAGE, (u, r) => SerfReviewModule(c.MODULE_TYPE_STRAND, "reviewStrand", u, r)),
				new SerfCommand("reviewSurvey", STUDENT, PAGE, (u, r) => SerfReviewModule(c.MODULE_TYPE_SURVEY, "reviewSurvey", u, r)),
				new SerfCommand("reviewDiagnostic", STUDENT, PAGE, (u, r) => SerfReviewModule(c.MODULE_TYPE_DIAGNOSTIC, "reviewDiagnostic", u, r)),
				new SerfCommand("BeginNextSection", STUDENT, PAGE, (u, r) => new Exam().beginNextSection(u, r)),
				new SerfCommand("AskNextItem", STUDENT, PAGE, (u, r) => new Exam().askNextItem(c.ASK_NORMAL_QUESTION, u, r)),
				new SerfCommand("SkipItem", STUDENT, PAGE, (u, r) => new Exam().skipItem(u, r)),
				new SerfCommand("ChangeAnswers", STUDENT, PAGE, (u, r) => new Exam().reviewChangeSectionAnswers(u, r)),
				new SerfCommand("ConcludeReviewSection", STUDENT, PAGE, (u, r) => new Exam().concludeReviewSection(u, r)),
				new SerfCommand("CancelModule", STUDENT, PAGE, (u, r) => new Exam().cancelModuleRerouteCommand(u, r)),
				new SerfCommand("ResumeModule", STUDENT, PAGE, (u, r) => new Exam().resumeModule(u, r)),
				new SerfCommand("ExamBreakout", STUDENT, PAGE, (u, r) => new Exam().examBreakout(u, r)),
				new SerfCommand("ModuleComment", STUDENT, PAGE, (u, r) => new Exam().displayModuleUserCommentScreen(u, r)),
				new SerfCommand("ReturnFromModuleToSyllabus", STUDENT, PAGE, (u, r) => new Exam().returnFromModuleToSyllabus(null, u, r)),

				// items: answering them
				new SerfCommand("Judge", STUDENT, PAGE, (u, r) => new Item().judge(u, r)),
				new SerfCommand("ChangeSurveyAnswer", STUDENT, PAGE, (u, r) => new Item().changeSurveyAnswer(u, r)),
				new SerfCommand("Slider", STUDENT, PAGE, (u, r) => new Item().slider(u, r)),
				new SerfCommand("ChangeSurveySlider", STUDENT, PAGE, (u, r) => new Item().changeSurveySlider(u, r)),
				new SerfCommand("Area", STUDENT, PAGE, (u, r) => new Item().area(u, r)),
				new SerfCommand("StrandNext", STUDENT, PAGE, (u, r) => new Item().strandNext(u, r)),
				new SerfCommand("StrandBack", STUDENT, PAGE, (u, r) => new Item().strandBack(u, r)),
				new SerfCommand("ReturnFromExternalItem", STUDENT, PAGE, (u, r) => new Item().returnFromExternalItem(u, r)),
				new SerfCommand("UpdateDatabaseViewer", STUDENT, PAGE, (u, r) => new DataSources().UpdateDatabaseViewer(FormNumber(u, "Purpose"), u, r)),

				// modules, pools, items and diagnoses: authoring them
				new SerfCommand("EditModule>", INSTRUCTOR, PAGE, (u, r) => new Item().editModule(null, null, null, u, r)),
				new SerfCommand("editModule", INSTRUCTOR, PAGE, (u, r) => new Utility().SerfEditChosenModule(u, r)),
				new SerfCommand("DeleteExam>", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteModuleForm(c.MODULE_TYPE_EXAM, u, r)),
				new SerfCommand("DeleteExam:", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteModuleForm(c.MODULE_TYPE_EXAM, u, r)),
				new SerfCommand("deleteExam", INSTRUCTOR, PAGE, (u, r) => new Item().deleteModule(c.MODULE_TYPE_EXAM, u, r)),
				new SerfCommand("DeleteStrand>", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteModuleForm(c.MODULE_TYPE_STRAND, u, r)),
				new SerfCommand("DeleteStrand:", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteModuleForm(c.MODULE_TYPE_STRAND, u, r)),
				new SerfCommand("DeleteStrand", INSTRUCTOR, PAGE, (u, r) => new Item().deleteModule(c.MODULE_TYPE_STRAND, u, r)),
				new SerfCommand("DeleteSurvey>", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteModuleForm(c.MODULE_TYPE_SURVEY, u, r)),
				new SerfCommand("DeleteSurvey:", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteModuleForm(c.MODULE_TYPE_SURVEY, u, r)),
				new SerfCommand("DeleteSurvey", INSTRUCTOR, PAGE, (u, r) => new Item().deleteModule(c.MODULE_TYPE_SURVEY, u, r)),
				new SerfCommand("DeleteDiagnostic>", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteModuleForm(c.MODULE_TYPE_DIAGNOSTIC, u, r)),
				new SerfCommand("DeleteDiagnostic:", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteModuleForm(c.MODULE_TYPE_DIAGNOSTIC, u, r)),
				new SerfCommand("DeleteDiagnostic", INSTRUCTOR, PAGE, (u, r) => new Item().deleteModule(c.MODULE_TYPE_DIAGNOSTIC, u, r)),
				new SerfCommand("DeleteSection", INSTRUCTOR, PAGE, (u, r) => new Item().deleteSection(u, r)),
				new SerfCommand("CreateExam", INSTRUCTOR, PAGE, (u, r) => new Item().createModule(c.MODULE_TYPE_EXAM, u, r)),
				new SerfCommand("CreateStrand", INSTRUCTOR, PAGE, (u, r) => new Item().createModule(c.MODULE_TYPE_STRAND, u, r)),
				new SerfCommand("CreateSurvey", INSTRUCTOR, PAGE, (u, r) => new Item().createModule(c.MODULE_TYPE_SURVEY, u, r)),
				new SerfCommand("CreateDiagnostic", INSTRUCTOR, PAGE, (u, r) => new Item().createModule(c.MODULE_TYPE_DIAGNOSTIC, u, r)),
				new SerfCommand("InsertSection", INSTRUCTOR, PAGE, (u, r) => new Item().insertSection(u, r)),
				new SerfCommand("changeModuleSection", INSTRUCTOR, PAGE, (u, r) => new Item().changeModuleSection(u, r)),
				new SerfCommand("MoveSection", INSTRUCTOR, PAGE, (u, r) => { if (((string) u["Command"]).Length == 11) new Item().moveSection(u, r); else new Item().displayMoveSectionForm(u, r); }),
				new SerfCommand("ChangeItemEventParms", INSTRUCTOR, PAGE, (u, r) => new Item().changeItemEventParms(u, r)),
				new SerfCommand("changeExamEventParms", INSTRUCTOR, PAGE, (u, r) => new Item().changeExamEventParms(u, r)),
				new SerfCommand("CreatePool", INSTRUCTOR, PAGE, (u, r) => new Item().displayCreatePoolForm(u, r)),
				new SerfCommand("createPool", INSTRUCTOR, PAGE, (u, r) => new Item().createPool(u, r)),
				new SerfCommand("CreateItem", INSTRUCTOR, PAGE, (u, r) => new Item().displayCreateItemForm(u, r)),
				new SerfCommand("createItem", INSTRUCTOR, PAGE, (u, r) => new Item().createItem(u, r)),
				new SerfCommand("EditPool", INSTRUCTOR, PAGE, (u, r) => new Item().displayEditPoolForm(u, r)),
				new SerfCommand("editPool", INSTRUCTOR, PAGE, (u, r) => new Item().editPool(SerfFormField(u, "PoolID"), "0", SerfFormField(u, "ModuleID"), SerfFormField(u, "Position"), SerfFormField(u, "EventID"), SerfFormField(u, "SyllabusID"), u, r)),
				new SerfCommand("EditPoolID", INSTRUCTOR, PAGE, (u, r) => new Item().editPoolID(u, r)),
				new SerfCommand("EditPoolAtItem", INSTRUCTOR, PAGE, (u, r) => SerfEditPoolAtItem(u, r)),
				new SerfCommand("changePoolTitle", INSTRUCTOR, PAGE, (u, r) => new Item().changePoolTitle(u, r)),
				new SerfCommand("DeletePool", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeletePoolForm(u, r)),
				new SerfCommand("deletePool", INSTRUCTOR, PAGE, (u, r) => new Item().deletePool(u, r)),
				new SerfCommand("InsertPoolItem", INSTRUCTOR, PAGE, (u, r) => new Item().displayInsertPoolItemForm(u, r)),
				new SerfCommand("insertPoolItem", INSTRUCTOR, PAGE, (u, r) => new Item().insertPoolItem(u, r)),
				new SerfCommand("EditPoolItem", INSTRUCTOR, PAGE, (u, r) => new Item().editPoolItem(u, r)),
				new SerfCommand("DeletePoolItem", INSTRUCTOR, PAGE, (u, r) => new Item().deletePoolItem(u, r)),
				new SerfCommand("MovePoolItem", INSTRUCTOR, PAGE, (u, r) => { if (((string) u["Command"]).Length == 12) new Item().movePoolItem(u, r); else new Item().displayMovePoolItemForm(u, r); }),
				new SerfCommand("EditItem>", INSTRUCTOR, PAGE, (u, r) => new Item().editItem(null, null, "", null, "", "", "", "", u, r)),
				new SerfCommand("DeleteItem>", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteTestItemForm(u, r)),
				new SerfCommand("DeleteItem:", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteTestItemForm(u, r)),
				new SerfCommand("DeleteItem", INSTRUCTOR, PAGE, (u, r) => new Item().deleteItem(u, r)),
				new SerfCommand("editElement", INSTRUCTOR, PAGE, (u, r) => new Item().editElement(u, r)),
				new SerfCommand("insertSpecificElement", INSTRUCTOR, PAGE, (u, r) => new Item().insertSpecificElement(u, r)),
				new SerfCommand("MoveElement", INSTRUCTOR, PAGE, (u, r) => new Item().displayMoveElementForm(u, r)),
				new SerfCommand("moveElement", INSTRUCTOR, PAGE, (u, r) => new Item().moveElement(u, r)),
				new SerfCommand("DeleteElement", INSTRUCTOR, PAGE, (u, r) => new Item().deleteElement(u, r)),
				new SerfCommand("CopyElement", INSTRUCTOR, PAGE, (u, r) => new Item().displayCopyElementForm(u, r)),
				new SerfCommand("copyElement", INSTRUCTOR, PAGE, (u, r) => new Item().copyElement(u, r)),
				new SerfCommand("PasteElement", INSTRUCTOR, PAGE, (u, r) => new Item().pasteElement(u, r)),
				new SerfCommand("CreateDiagnosis>", INSTRUCTOR, PAGE, (u, r) => new Item().displayCreateDiagnosisForm(u, r)),
				new SerfCommand("CreateDiagnosis", INSTRUCTOR, PAGE, (u, r) => new Item().createDiagnosis(u, r)),
				new SerfCommand("EditDiagnosis>", INSTRUCTOR, PAGE, (u, r) => new Item().displayEditDiagnosisForm(u, r)),
				new SerfCommand("EditThisDiagnosis", INSTRUCTOR, PAGE, (u, r) => new Item().displayEditThisDiagnosisForm(u, r)),
				new SerfCommand("EditDiagnosis", INSTRUCTOR, PAGE, (u, r) => new Item().editDiagnosis(u, r)),
				new SerfCommand("DeleteDiagnosis>", INSTRUCTOR, PAGE, (u, r) => new Item().displayDeleteDiagnosisForm(u, r)),
				new SerfCommand("DeleteDiagnosis", INSTRUCTOR, PAGE, (u, r) => new Item().deleteDiagnosis(u, r)),

				// grades and records
				new SerfCommand("ClassGrades", ASSISTANT, PAGE, (u, r) => new Records().classGrades("", 1, 0, -1, false, u, r)),
				new SerfCommand("QuickGrades", ASSISTANT, PAGE, (u, r) => new Records().quickGrades(u, r)),
				new SerfCommand("SubmitQuickGrades", ASSISTANT, PAGE, (u, r) => new Records().submitQuickGrades(u, r)),
				new SerfCommand("GradeEvent", ASSISTANT, PAGE, (u, r) => new Records().displayGradeSpecificEventForm(u, r)),
				new SerfCommand("GradeAssignmentForAll", ASSISTANT, PAGE, (u, r) => new Records().displayGradeSpecificAssignmentForm(null, u, r)),
				new SerfCommand("SubmitGrade", ASSISTANT, PAGE, (u, r) => new Records().submitGrade(u, r)),
				new SerfCommand("GetSubmittedFile", STUDENT, PAGE, (u, r) => new Records().getSubmittedFile(u, r)),
				new SerfCommand("SubmitWebfolio", STUDENT, PAGE, (u, r) => new Records().displaySubmitAssignmentForm("SubmitWebfolio", c.EVENT_WEBFOLIO_ITEM, u, r)),
				new SerfCommand("submitWebfolio", STUDENT, PAGE, (u, r) => new Records().submitAssignment(c.EVENT_WEBFOLIO_ITEM, u, r)),
				new SerfCommand("SubmitWebquery", STUDENT, PAGE, (u, r) => new Records().displaySubmitAssignmentForm("SubmitWebquery", (int) eventType.WEBQUERY, u, r)),
				new SerfCommand("submitWebquery", STUDENT, PAGE, (u, r) => new Records().submitAssignment((int) eventType.WEBQUERY, u, r)),
				new SerfCommand("SubmitFileAssignment", STUDENT, PAGE, (u, r) => new Records().displaySubmitAssignmentForm("SubmitFileAssignment", (int) eventType.SUBMITFILE, u, r)),
				new SerfCommand("submitFileAssignment", STUDENT, PAGE, (u, r) => new Records().submitAssignment((int) eventType.SUBMITFILE, u, r)),
				new SerfCommand("InspectAssignments", STUDENT, PAGE, (u, r) => new Records().inspectAssignments(u, r)),
				new SerfCommand("ListGradesFor", ASSISTANT, PAGE, (u, r) => new Records().listGradesForIndividualStudent(u, r)),
				new SerfCommand("InspectTracking", ASSISTANT, PAGE, (u, r) => new Records().inspectTracking(u, r)),
				new SerfCommand("InspectExam", ASSISTANT, PAGE, (u, r) => new Records().inspectModule(c.MODULE_TYPE_EXAM, u, r)),
				new SerfCommand("InspectStrand", ASSISTANT, PAGE, (u, r) => new Records().inspectModule(c.MODULE_TYPE_STRAND, u, r)),
				new SerfCommand("InspectSurvey", ASSISTANT, PAGE, (u, r) => new Records().inspectSurvey(u, r)),
				new SerfCommand("InspectDiagnostic", ASSISTANT, PAGE, (u, r) => new Records().inspectDiagnostic(u, r)),
				new SerfCommand("ItemAnalysis", ASSISTANT, PAGE, (u, r) => new ItemAnalysis().processItemAnalysis(u, r)),
				new SerfCommand("ExportGrades", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayExportGradesForm((int) u["Course"], u, r)),
				new SerfCommand("exportGrades", INSTRUCTOR, PAGE, (u, r) => new ImportExport().exportGrades(u, r)),

				// the course: roster, e-mail, forums, backpack
				new SerfCommand("ViewRoster", ASSISTANT, PAGE, (u, r) => new Roster().viewCurrentRoster(u, r)),
				new SerfCommand("SendEmail", INSTRUCTOR, PAGE, (u, r) => new Email().displayEmailGridForInstructors(u, r)),
				new SerfCommand("EmailEveryone", INSTRUCTOR, PAGE, (u, r) => new Email().displayEmailEveryoneForm(true, u, r)),
				new SerfCommand("EmailMoreThanOne", INSTRUCTOR, PAGE, (u, r) => new Email().displayEmailEveryoneForm(false, u, r)),
				new SerfCommand("emailGroup", INSTRUCTOR, PAGE, (u, r) => new Email().emailGroup(u, r)),
				new SerfCommand("EmailInstructor", STUDENT, PAGE, (u, r) => new Email().displayInstructorEmailGrid(u, r)),
				new SerfCommand("EmailAssistant", STUDENT, PAGE, (u, r) => new Email().displayAssistantEmailGrid(u, r)),
				new SerfCommand("EmailClassmate", STUDENT, PAGE, (u, r) => new Email().displayClassmateEmailGrid(u, r)),
				new SerfCommand("RegisterEmail", STUDENT, PAGE, (u, r) => new Email().displayRegisterEmailForm(u, r)),
				new SerfCommand("registerEmail", STUDENT, PAGE, (u, r) => new Email().registerEmailAddress(u, r)),
				new SerfCommand("InstructorForumMenu", INSTRUCTOR, PAGE, (u, r) => new Forum().displayInstructorForumMainMenu(u, r)),
				new SerfCommand("EnterForums", STUDENT, PAGE, (u, r) => new Forum().displayEnterForumsMainMenu(u, r)),
				new SerfCommand("EnterForum", STUDENT, PAGE, (u, r) => new Forum().enterForum(u, r)),
				new SerfCommand("EnterForumTopic", STUDENT, PAGE, (u, r) => new Forum().enterForumTopic(u, r)),
				new SerfCommand("ForumAuthorIndex", STUDENT, PAGE, (u, r) => new Forum().forumAuthorIndex(u, r)),
				new SerfCommand("ForumDateIndex", STUDENT, PAGE, (u, r) => new Forum().forumDateIndex(u, r)),
				new SerfCommand("CreateForumTopic", STUDENT, PAGE, (u, r) => new Forum().displayCreateForumTopicForm(u, r)),
				new SerfCommand("createForumTopic", STUDENT, PAGE, (u, r) => new Forum().createForumTopic(u, r)),
				new SerfCommand("RespondToForumTopic", STUDENT, PAGE, (u, r) => new Forum().displayRespondToForumTopicForm(u, r)),
				new SerfCommand("respondToForumTopic", STUDENT, PAGE, (u, r) => new Forum().respondToForumTopic(u, r)),
				new SerfCommand("EditForumMessage", STUDENT, PAGE, (u, r) => new Forum().displayEditForumMessageForm(u, r)),
				new SerfCommand("editForumMessage", STUDENT, PAGE, (u, r) => new Forum().editForumMessage(u, r)),
				new SerfCommand("DeleteForumTopic", STUDENT, PAGE, (u, r) => new Forum().displayDeleteForumTopicSureForm(u, r)),
				new SerfCommand("deleteForumTopic", STUDENT, PAGE, (u, r) => new Forum().deleteForumTopic(u, r)),
				new SerfCommand("CreateForum", INSTRUCTOR, PAGE, (u, r) => new Forum().displayCreateForumForm(u, r)),
				new SerfCommand("createForum", INSTRUCTOR, PAGE, (u, r) => new Forum().createForum(u, r)),
				new SerfCommand("DeleteForum", INSTRUCTOR, PAGE, (u, r) => new Forum().displayDeleteForumForm(u, r)),
				new SerfCommand("deleteForum", INSTRUCTOR, PAGE, (u, r) => new Forum().deleteForum(u, r)),
				new SerfCommand("RenameForum", INSTRUCTOR, PAGE, (u, r) => new Forum().displayRenameForumForm(u, r)),
				new SerfCommand("renameForumForm", INSTRUCTOR, PAGE, (u, r) => new Forum().renameForumForm(u, r)),
				new SerfCommand("renameForum", INSTRUCTOR, PAGE, (u, r) => new Forum().renameForum(u, r)),
				new SerfCommand("EditForumAccess", INSTRUCTOR, PAGE, (u, r) => new Forum().displayChooseForumToEditAccessForm(u, r)),
				new SerfCommand("editForumAccess", INSTRUCTOR, PAGE, (u, r) => new Forum().displayForumAccessForm(0, u, r)),
				new SerfCommand("ChangeForumAccess", INSTRUCTOR, PAGE, (u, r) => new Forum().changeForumAccess(u, r)),
				new SerfCommand("ViewBackpack", STUDENT, PAGE, (u, r) => new Backpack().ViewBackpack(u, r)),
				new SerfCommand("ViewBackpackItem", STUDENT, ENDS, (u, r) => new Backpack().ViewBackpackItem(u, r)),
				new SerfCommand("uploadToBackpack", STUDENT, PAGE, (u, r) => new Backpack().displayUploadToBackpackForm(u, r)),
				new SerfCommand("UploadToBackpack", STUDENT, PAGE, (u, r) => new Backpack().UploadToBackpack(u, r)),
				new SerfCommand("downloadToBackpack", STUDENT, PAGE, (u, r) => new Backpack().displayDownloadToBackpackForm(u, r)),
				new SerfCommand("DownloadToBackpack", STUDENT, PAGE, (u, r) => new Backpack().DownloadToBackpack(u, r)),
				new SerfCommand("CaptureFrameToBackpack", STUDENT, PAGE, (u, r) => new Backpack().CaptureFrameToBackpack(u, r)),
				new SerfCommand("InstrBackpackMenu", INSTRUCTOR, PAGE, (u, r) => new Backpack().displayInstrBackpackMenu(u, r)),
				new SerfCommand("SysBackpackMenu", ADMINISTRATOR, PAGE, (u, r) => new Backpack().displaySysBackpackMenu(u, r)),
				new SerfCommand("ListDatasets", ADMINISTRATOR, ENDS, (u, r) => new Backpack().listDatasets(u, r)),
				new SerfCommand("CreateDataset", ADMINISTRATOR, PAGE, (u, r) => new Backpack().displayCreateDatasetForm(u, r)),
				new SerfCommand("createDataset", ADMINISTRATOR, PAGE, (u, r) => new Backpack().createDataset(u, r)),
				new SerfCommand("DeleteDataset", ADMINISTRATOR, PAGE, (u, r) => new Backpack().displayDeleteDatasetForm(u, r)),
				new SerfCommand("deleteDataset", ADMINISTRATOR, PAGE, (u, r) => new Backpack().deleteDataset(u, r)),
				new SerfCommand("ReconfigureDataset", ADMINISTRATOR, PAGE, (u, r) => new Backpack().displayReconfigureDatasetForm(u, r)),
				new SerfCommand("reconfigureSpecificDataset", ADMINISTRATOR, PAGE, (u, r) => new Backpack().displayReconfigureSpecificDatasetForm(u, r)),
				new SerfCommand("reconfigureDataset", ADMINISTRATOR, PAGE, (u, r) => new Backpack().reconfigureDataset(u, r)),
				new SerfCommand("ListVariables", INSTRUCTOR, ENDS, (u, r) => new Backpack().listVariables(u, r)),
				new SerfCommand("CreateVariable", INSTRUCTOR, PAGE, (u, r) => new Backpack().displayCreateVariableForm(u, r)),
				new SerfCommand("createVariable", INSTRUCTOR, PAGE, (u, r) => new Backpack().createVariable(u, r)),
				new SerfCommand("DeleteVariable", INSTRUCTOR, PAGE, (u, r) => new Backpack().displayDeleteVariableForm(u, r)),
				new SerfCommand("deleteVariable", INSTRUCTOR, PAGE, (u, r) => new Backpack().deleteVariable(u, r)),
				new SerfCommand("ReconfigureVariable", INSTRUCTOR, PAGE, (u, r) => new Backpack().displayReconfigureVariableForm(u, r)),
				new SerfCommand("reconfigureSpecificVariable", INSTRUCTOR, PAGE, (u, r) => new Backpack().displayReconfigureSpecificVariableForm(u, r)),
				new SerfCommand("reconfigureVariable", INSTRUCTOR, PAGE, (u, r) => new Backpack().reconfigureVariable(u, r)),

				// import, export and archive
				new SerfCommand("InstructorExport", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayInstructorExportForm(u, r)),
				new SerfCommand("exportObject", INSTRUCTOR, PAGE, (u, r) => new ImportExport().exportObject(u, r)),
				new SerfCommand("InstructorArchive", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayInstructorArchiveForm(u, r)),
				new SerfCommand("archiveObject", INSTRUCTOR, PAGE, (u, r) => new ImportExport().archiveObject(u, r)),
				new SerfCommand("ExportModuleMenu", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayExportModuleMenuForm(u, r)),
				new SerfCommand("ImportModuleMenu", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayImportModuleMenuForm(u, r)),
				new SerfCommand("importObject", INSTRUCTOR, PAGE, (u, r) => new ImportExport().importObject(u, r)),
				new SerfCommand("ExportExamination", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayExportExaminationForm(u, r)),
				new SerfCommand("ExportStrand", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayExportStrandForm(u, r)),
				new SerfCommand("ExportSurvey", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayExportSurveyForm(u, r)),
				new SerfCommand("ExportDiagnostic", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayExportDiagnosticForm(u, r)),
				new SerfCommand("exportModule", INSTRUCTOR, PAGE, (u, r) => new ImportExport().exportModule(u, r)),
				new SerfCommand("ExportItemPool", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayExportItemPoolForm(u, r)),
				new SerfCommand("exportPool", INSTRUCTOR, PAGE, (u, r) => new ImportExport().exportPool(u, r)),
				new SerfCommand("ExportTestItem", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayExportTestItemForm(u, r)),
				new SerfCommand("exportTestItem", INSTRUCTOR, PAGE, (u, r) => new ImportExport().exportTestItem(u, r)),
				new SerfCommand("ImportExamination", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayImportExaminationForm(u, r)),
				new SerfCommand("ImportStrand", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayImportStrandForm(u, r)),
				new SerfCommand("ImportSurvey", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayImportSurveyForm(u, r)),
				new SerfCommand("ImportDiagnostic", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayImportDiagnosticForm(u, r)),
				new SerfCommand("importModule", INSTRUCTOR, FLUSH, (u, r) => new ImportExport().importModule(u, r)),
				new SerfCommand("ImportItemPool", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayImportItemPoolForm(u, r)),
				new SerfCommand("importPool", INSTRUCTOR, FLUSH, (u, r) => new ImportExport().importPool(u, r)),
				new SerfCommand("ImportTestItem", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayImportTestItemForm(u, r)),
				new SerfCommand("importItem", INSTRUCTOR, FLUSH, (u, r) => new ImportExport().importItem(u, r)),
				new SerfCommand("ExportSyllabus", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().displayExportSyllabusForm(u, r)),
				new SerfCommand("exportSyllabus", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().exportSyllabus(u, r)),
				new SerfCommand("ImportSyllabus", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().displayImportSyllabusForm(u, r)),
				new SerfCommand("importSyllabus", ADMINISTRATOR, FLUSH, (u, r) => new ImportExport().importSyllabus(u, r)),
				new SerfCommand("ExportCalendar", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().displayExportCalendarForm(u, r)),
				new SerfCommand("exportCalendar", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().exportCalendar(u, r)),
				new SerfCommand("ImportCalendar", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().displayImportCalendarForm(u, r)),
				new SerfCommand("importCalendar", ADMINISTRATOR, FLUSH, (u, r) => new ImportExport().importCalendar(u, r)),
				new SerfCommand("ExportStyle", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().displayExportStyleForm(u, r)),
				new SerfCommand("exportStyle", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().exportStyle(u, r)),
				new SerfCommand("ImportStyle", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().displayImportStyleForm(u, r)),
				new SerfCommand("importStyle", ADMINISTRATOR, FLUSH, (u, r) => new ImportExport().importStyle(u, r)),
				new SerfCommand("ExportTranslation", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().displayExportTranslationForm(u, r)),
				new SerfCommand("exportTranslation", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().exportTranslation(u, r)),
				new SerfCommand("ImportTranslation", ADMINISTRATOR, PAGE, (u, r) => new ImportExport().displayImportTranslationForm(u, r)),
				new SerfCommand("importTranslation", ADMINISTRATOR, FLUSH, (u, r) => new ImportExport().importTranslation(u, r)),
				new SerfCommand("ImportRoster", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayImportRosterForm(u, r)),
				new SerfCommand("importRoster", INSTRUCTOR, PAGE, (u, r) => new ImportExport().importRoster(u, r)),
				new SerfCommand("DropAddWizard", INSTRUCTOR, PAGE, (u, r) => new ImportExport().displayDropAddWizardForm(u, r)),
				new SerfCommand("dropAddWizard", INSTRUCTOR, PAGE, (u, r) => new ImportExport().dropAddWizard(u, r)),

				// courses, rooms and rosters
				new SerfCommand("SwitchCourse", STUDENT, PAGE, (u, r) => new Course().displaySwitchCourseForm(u, r)),
				new SerfCommand("switchCourse", STUDENT, PAGE, (u, r) => new Course().switchCourse(u, r)),
				new SerfCommand("ListCourses", ADMINISTRATOR, PAGE, (u, r) => new Course().listCourses(u, r)),
				new SerfCommand("CreateCourse", ADMINISTRATOR, PAGE, (u, r) => new Course().displayCreateCourseForm(u, r)),
				new SerfCommand("createCourse", ADMINISTRATOR, PAGE, (u, r) => new Course().createCourse(u, r)),
				new SerfCommand("EditCourseMenu", ADMINISTRATOR, PAGE, (u, r) => new Course().displayEditCourseMenuForm(u, r)),
				new SerfCommand("EditCourse", ADMINISTRATOR, PAGE, (u, r) => new Course().displayEditCourseForm(u, r)),
				new SerfCommand("EditCurrentCourse", INSTRUCTOR, PAGE, (u, r) => new Course().displayEditCurrentCourseForm(u, r)),
				new SerfCommand("editCourse", INSTRUCTOR, PAGE, (u, r) => new Course().editCourse(u, r)),
				new SerfCommand("DeleteCourse", ADMINISTRATOR, PAGE, (u, r) => new Course().displayDeleteCourseForm(u, r)),
				new SerfCommand("deleteCourse", ADMINISTRATOR, PAGE, (u, r) => new Course().deleteCourse(u, r)),
				new SerfCommand("TeamTeaching", INSTRUCTOR, PAGE, (u, r) => new Course().displayTeamTeachingForm(u, r)),
				new SerfCommand("addTeamTeacher", INSTRUCTOR, PAGE, (u, r) => new Course().addTeamTeacher(u, r)),
				new SerfCommand("removeTeamTeacher", INSTRUCTOR, PAGE, (u, r) => new Course().removeTeamTeacher(u, r)),
				new SerfCommand("ListRooms", ADMINISTRATOR, PAGE, (u, r) => new Room().listRooms(u, r)),
				new SerfCommand("CreateRoom", ADMINISTRATOR, PAGE, (u, r) => new Room().displayCreateRoomForm(u, r)),
				new SerfCommand("createRoom", ADMINISTRATOR, PAGE, (u, r) => new Room().createRoom(u, r)),
				new SerfCommand("DeleteRoom", ADMINISTRATOR, PAGE, (u, r) => new Room().displayDeleteRoomForm(u, r)),
				new SerfCommand("deleteRoom", ADMINISTRATOR, PAGE, (u, r) => new Room().deleteRoom(u, r)),
				new SerfCommand("ListRosters", ADMINISTRATOR, PAGE, (u, r) => new Roster().listRosters(u, r)),
				new SerfCommand("CreateRoster", ADMINISTRATOR, PAGE, (u, r) => new Roster().displayCreateRosterForm(u, r)),
				new SerfCommand("createRoster", ADMINISTRATOR, PAGE, (u, r) => new Roster().createRoster(u, r)),
				new SerfCommand("DeleteRoster", ADMINISTRATOR, PAGE, (u, r) => new Roster().displayDeleteRosterForm(u, r)),
				new SerfCommand("deleteRoster", ADMINISTRATOR, PAGE, (u, r) => new Roster().deleteRoster(u, r)),
				new SerfCommand("ReconfigureRoster", ADMINISTRATOR, PAGE, (u, r) => new Roster().displayReconfigureRosterForm(u, r)),
				new SerfCommand("reconfigureSpecificRoster", ADMINISTRATOR, PAGE, (u, r) => new Roster().displayReconfigureSpecificRosterForm(u, r)),
				new SerfCommand("reconfigureRoster", ADMINISTRATOR, PAGE, (u, r) => new Roster().reconfigureRoster(u, r)),
				new SerfCommand("AddStudentToRoster", INSTRUCTOR, PAGE, (u, r) => new Roster().displayAddStudentToRosterForm(u, r)),
				new SerfCommand("addStudentToRoster", INSTRUCTOR, PAGE, (u, r) => new Roster().addStudentToRoster(u, r)),
				new SerfCommand("DropStudentFromRoster", INSTRUCTOR, PAGE, (u, r) => new Roster().displayDropStudentFromRosterForm(u, r)),
				new SerfCommand("dropStudentFromRoster", INSTRUCTOR, PAGE, (u, r) => new Roster().dropStudentFromRoster(u, r)),
				new SerfCommand("AssignAssistantToRoster", INSTRUCTOR, PAGE, (u, r) => new Roster().displayAssignAssistantToRosterForm(u, r)),
				new SerfCommand("assignAssistantToRoster", INSTRUCTOR, PAGE, (u, r) => new Roster().assignAssistantToRoster(u, r)),
				new SerfCommand("UnassignAssistantFromRoster", INSTRUCTOR, PAGE, (u, r) => new Roster().displayUnassignAssistantFromRosterForm(u, r)),
				new SerfCommand("unassignAssistantFromRoster", INSTRUCTOR, PAGE, (u, r) => new Roster().unassignAssistantFromRoster(u, r)),

				// people
				new SerfCommand("ListAllUsers", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().listAllUsers(u, r)),
				new SerfCommand("ListSystemStaff", SYSTEM, PAGE, (u, r) => new SystemRequest().listSystemStaff(u, r)),
				new SerfCommand("ListAdministrators", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().listAdministrators(u, r)),
				new SerfCommand("ListInstructors", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().listInstructors(u, r)),
				new SerfCommand("ListAssistants", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().listAssistants(u, r)),
				new SerfCommand("ListStudents", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().listStudents(u, r)),
				new SerfCommand("FindUser", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().displayFindUserForm(u, r)),
				new SerfCommand("findUser", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().findUser(u, r)),
				new SerfCommand("CreateSystemStaff", SYSTEM, PAGE, (u, r) => new SystemRequest().displayCreateNewSystemStaffForm(u, r)),
				new SerfCommand("createSystemStaff", SYSTEM, PAGE, (u, r) => new CreateUser().createSystemStaff(u, r)),
				new SerfCommand("CreateAdministrator", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().displayCreateNewAdministratorForm(u, r)),
				new SerfCommand("createAdministrator", ADMINISTRATOR, PAGE, (u, r) => new CreateUser().createAdministrator(u, r)),
				new SerfCommand("CreateInstructor", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().displayCreateNewInstructorForm(u, r)),
				new SerfCommand("createInstructor", ADMINISTRATOR, PAGE, (u, r) => new CreateUser().createInstructor(u, r)),
				new SerfCommand("CreateAssistant", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().displayCreateNewAssistantForm(u, r)),
				new SerfCommand("createAssistant", ADMINISTRATOR, PAGE, (u, r) => new CreateUser().createAssistant(u, r)),
				new SerfCommand("CreateStudent", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().displayCreateNewStudentForm(u, r)),
				new SerfCommand("createStudent", ADMINISTRATOR, PAGE, (u, r) => new CreateUser().createStudent(u, r)),
				new SerfCommand("CreateAddStudentToRoster", INSTRUCTOR, PAGE, (u, r) => new SystemRequest().displayCreateAddStudentToRosterForm(u, r)),
				new SerfCommand("createAddStudentToRoster", INSTRUCTOR, PAGE, (u, r) => new SystemRequest().createAddStudentToRoster(u, r)),
				new SerfCommand("DeleteSystemStaff", SYSTEM, PAGE, (u, r) => new SystemRequest().deleteSystemStaffForm(u, r)),
				new SerfCommand("deleteSystemStaff", SYSTEM, PAGE, (u, r) => new DeleteUser().deleteSystemStaff(u, r)),
				new SerfCommand("DeleteAdministrator", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().deleteAdministratorForm(u, r)),
				new SerfCommand("deleteAdministrator", ADMINISTRATOR, PAGE, (u, r) => new DeleteUser().deleteAdministrator(u, r)),
				new SerfCommand("DeleteInstructor", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().deleteInstructorForm(u, r)),
				new SerfCommand("deleteInstructor", ADMINISTRATOR, PAGE, (u, r) => new DeleteUser().deleteInstructor(u, r)),
				new SerfCommand("DeleteAssistant", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().deleteAssistantForm(u, r)),
				new SerfCommand("deleteAssistant", ADMINISTRATOR, PAGE, (u, r) => new DeleteUser().deleteAssistant(u, r)),
				new SerfCommand("DeleteStudent", ADMINISTRATOR, PAGE, (u, r) => new SystemRequest().deleteStudentForm(u, r)),
				new SerfCommand("deleteStudent", ADMINISTRATOR, PAGE, (u, r) => new DeleteUser().deleteStudent(u, r)),
				new SerfCommand("ChangePassword", STUDENT, PAGE, (u, r) => new ChangePassword().displayPasswordForm(u, r)),
				new SerfCommand("changePassword", STUDENT, PAGE, (u, r) => new ChangePassword().changePassword(0, u, r)),
				new SerfCommand("ChangeSomePassword", ADMINISTRATOR, PAGE, (u, r) => new ChangePassword().displayChangeSomePasswordForm(u, r)),
				new SerfCommand("changeSomePassword", ADMINISTRATOR, PAGE, (u, r) => new ChangePassword().changePassword(1, u, r)),
				new SerfCommand("CdSetup", STUDENT, PAGE, (u, r) => new SystemRequest().displayCDinfoForm(u, r)),
				new SerfCommand("cdInfo", STUDENT, PAGE, (u, r) => new SystemRequest().changeCDinfo(u, r)),

				// syllabi, calendars, styles and translations
				new SerfCommand("ListSyllabi", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().listSyllabi(u, r)),
				new SerfCommand("ListSyllabus", INSTRUCTOR, PAGE, (u, r) => new Syllabus().listSyllabus(u, r)),
				new SerfCommand("CreateSyllabus", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().displayCreateSyllabusForm(u, r)),
				new SerfCommand("createSyllabus", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().createSyllabus(u, r)),
				new SerfCommand("DeleteSyllabus", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().displayDeleteSyllabusForm(u, r)),
				new SerfCommand("deleteSyllabus", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().deleteSyllabus(u, r)),
				new SerfCommand("ReconfigureSyllabus", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().displayReconfigureSyllabusForm(u, r)),
				new SerfCommand("reconfigureSpecificSyllabus", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().displayReconfigureSpecificSyllabusForm(u, r)),
				new SerfCommand("reconfigureSyllabus", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().reconfigureSyllabus(u, r)),
				new SerfCommand("ReloadSyllabi", ADMINISTRATOR, PAGE, (u, r) => new Syllabus().reloadSyllabi(u, r)),
				new SerfCommand("ListCalendars", ADMINISTRATOR, ENDS, (u, r) => new Calendars().listCalendars(u, r)),
				new SerfCommand("ListCalendar", INSTRUCTOR, ENDS, (u, r) => new Calendars().listCalendar(u, r)),
				new SerfCommand("CreateCalendar", ADMINISTRATOR, PAGE, (u, r) => new Calendars().displayCreateCalendarForm(u, r)),
				new SerfCommand("createCalendar", ADMINISTRATOR, PAGE, (u, r) => new Calendars().createCalendar(u, r)),
				new SerfCommand("DeleteCalendar", ADMINISTRATOR, PAGE, (u, r) => new Calendars().displayDeleteCalendarForm(u, r)),
				new SerfCommand("deleteCalendar", ADMINISTRATOR, PAGE, (u, r) => new Calendars().deleteCalendar(u, r)),
				new SerfCommand("ReconfigureCalendar", ADMINISTRATOR, PAGE, (u, r) => new Calendars().displayReconfigureCalendarForm(u, r)),
				new SerfCommand("reconfigureSpecificCalendar", ADMINISTRATOR, PAGE, (u, r) => new Calendars().displayReconfigureSpecificCalendarForm(u, r)),
				new SerfCommand("reconfigureCalendar", ADMINISTRATOR, PAGE, (u, r) => new Calendars().reconfigureCalendar(u, r)),
				new SerfCommand("ListStyles", ADMINISTRATOR, PAGE, (u, r) => new Styles().listStyles(u, r)),
				new SerfCommand("CreateStyle", ADMINISTRATOR, PAGE, (u, r) => new Styles().displayCreateStyleForm(u, r)),
				new SerfCommand("createStyle", ADMINISTRATOR, PAGE, (u, r) => new Styles().createStyle(u, r)),
				new SerfCommand("DeleteStyle", ADMINISTRATOR, PAGE, (u, r) => new Styles().displayDeleteStyleForm(u, r)),
				new SerfCommand("deleteStyle", ADMINISTRATOR, PAGE, (u, r) => new Styles().deleteStyle(u, r)),
				new SerfCommand("ReconfigureStyle", ADMINISTRATOR, PAGE, (u, r) => new Styles().displayReconfigureStyleForm(u, r)),
				new SerfCommand("reconfigureSpecificStyle", ADMINISTRATOR, PAGE, (u, r) => new Styles().displayReconfigureSpecificStyleForm(u, r)),
				new SerfCommand("reconfigureStyle", ADMINISTRATOR, PAGE, (u, r) => new Styles().reconfigureStyle(u, r)),
				new SerfCommand("EditStyle", INSTRUCTOR, PAGE, (u, r) => new Styles().displayEditStyleForm(false, u, r)),
				new SerfCommand("EditDefaultStyle", ADMINISTRATOR, PAGE, (u, r) => new Styles().displayEditStyleForm(true, u, r)),
				new SerfCommand("editStyle", INSTRUCTOR, PAGE, (u, r) => new Styles().editStyle(u, r)),
				new SerfCommand("LoadMissingDefaultStyles", SYSTEM, PAGE, (u, r) => SerfLoadDefaultStyles(false, u, r)),
				new SerfCommand("LoadAllDefaultStyles", SYSTEM, PAGE, (u, r) => SerfLoadDefaultStyles(true, u, r)),
				new SerfCommand("ListTranslations", ADMINISTRATOR, PAGE, (u, r) => new Translations().listTranslations(u, r)),
				new SerfCommand("CreateTranslation", ADMINISTRATOR, PAGE, (u, r) => new Translations().displayCreateTranslationForm(u, r)),
				new SerfCommand("createTranslation", ADMINISTRATOR, PAGE, (u, r) => new Translations().createTranslation(u, r)),
				new SerfCommand("DeleteTranslation", ADMINISTRATOR, PAGE, (u, r) => new Translations().displayDeleteTranslationForm(u, r)),
				new SerfCommand("deleteTranslation", ADMINISTRATOR, PAGE, (u, r) => new Translations().deleteTranslation(u, r)),
				new SerfCommand("ReconfigureTranslation", ADMINISTRATOR, PAGE, (u, r) => new Translations().displayReconfigureTranslationForm(u, r)),
				new SerfCommand("reconfigureSpecificTranslation", ADMINISTRATOR, PAGE, (u, r) => new Translations().displayReconfigureSpecificTranslationForm(u, r)),
				new SerfCommand("reconfigureTranslation", ADMINISTRATOR, PAGE, (u, r) => new Translations().reconfigureTranslation(u, r)),

				// portals, ticket offices, roles and data sources
				new SerfCommand("PortalMenu", ADMINISTRATOR, PAGE, (u, r) => new Portal().DisplayPortalMenu(u, r)),
				new SerfCommand("ListPortals", ADMINISTRATOR, PAGE, (u, r) => new Portal().ListPortals(u, r)),
				new SerfCommand("CreatePortal", ADMINISTRATOR, PAGE, (u, r) => new Portal().DisplayCreatePortalForm(u, r)),
				new SerfCommand("createPortal", ADMINISTRATOR, PAGE, (u, r) => new Portal().CreatePortal(u, r)),
				new SerfCommand("DeletePortal", ADMINISTRATOR, PAGE, (u, r) => new Portal().DisplayDeletePortalForm(u, r)),
				new SerfCommand("deletePortal", ADMINISTRATOR, PAGE, (u, r) => new Portal().DeletePortal(u, r)),
				new SerfCommand("ReconfigurePortal", ADMINISTRATOR, PAGE, (u, r) => new Portal().DisplayReconfigurePortalForm(u, r)),
				new SerfCommand("reconfigureSpecificPortal", ADMINISTRATOR, PAGE, (u, r) => new Portal().DisplayReconfigureSpecificPortalForm(u, r)),
				new SerfCommand("reconfigurePortal", ADMINISTRATOR, PAGE, (u, r) => new Portal().ReconfigurePortal(u, r)),
				new SerfCommand("TicketingMenu", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().DisplayTicketingMenu(u, r)),
				new SerfCommand("ListTicketOffices", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().ListTicketOffices(u, r)),
				new SerfCommand("CreateTicketOffice", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().DisplayCreateTicketOfficeForm(u, r)),
				new SerfCommand("createTicketOffice", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().CreateTicketOffice(u, r)),
				new SerfCommand("DeleteTicketOffice", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().DisplayDeleteTicketOfficeForm(u, r)),
				new SerfCommand("deleteTicketOffice", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().DeleteTicketOffice(u, r)),
				new SerfCommand("ReconfigureTicketOffice", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().DisplayReconfigureTicketOfficeForm(u, r)),
				new SerfCommand("reconfigureSpecificTicketOffice", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().DisplayReconfigureSpecificTicketOfficeForm(u, r)),
				new SerfCommand("reconfigureTicketOffice", ADMINISTRATOR, PAGE, (u, r) => new TicketOffice().ReconfigureTicketOffice(u, r)),
				new SerfCommand("RolesMenu", ADMINISTRATOR, PAGE, (u, r) => new Roles().DisplayRolesMenu(u, r)),
				new SerfCommand("ListRoles", ADMINISTRATOR, PAGE, (u, r) => new Roles().ListRoles(u, r)),
				new SerfCommand("CreateRole", ADMINISTRATOR, PAGE, (u, r) => new Roles().DisplayCreateRoleForm(u, r)),
				new SerfCommand("createRole", ADMINISTRATOR, PAGE, (u, r) => new Roles().CreateRole(u, r)),
				new SerfCommand("DeleteRole", ADMINISTRATOR, PAGE, (u, r) => new Roles().DisplayDeleteRoleForm(u, r)),
				new SerfCommand("deleteRole", ADMINISTRATOR, PAGE, (u, r) => new Roles().DeleteRole(u, r)),
				new SerfCommand("ReconfigureRole", ADMINISTRATOR, PAGE, (u, r) => new Roles().DisplayReconfigureRoleForm(u, r)),
				new SerfCommand("reconfigureSpecificRole", ADMINISTRATOR, PAGE, (u, r) => new Roles().DisplayReconfigureSpecificRoleForm(u, r)),
				new SerfCommand("reconfigureRole", ADMINISTRATOR, PAGE, (u, r) => new Roles().ReconfigureRole(u, r)),
				new SerfCommand("GiveRolePrivileges", ADMINISTRATOR, PAGE, (u, r) => new Roles().displayGiveRolePrivilegesForm(u, r)),
				new SerfCommand("GiveSpecificRolePrivileges", ADMINISTRATOR, PAGE, (u, r) => new Roles().displayGiveSpecificRolePrivilegesForm(u, r)),
				new SerfCommand("giveSpecificRolePrivileges", ADMINISTRATOR, PAGE, (u, r) => new Roles().GiveSpecificRolePrivileges(u, r)),
				new SerfCommand("AssignRole", ADMINISTRATOR, PAGE, (u, r) => new Roles().displayAssignRoleForm(u, r)),
				new SerfCommand("AssignRolesToUser", ADMINISTRATOR, PAGE, (u, r) => new Roles().displayAssignRolesToUserForm(u, r)),
				new SerfCommand("assignRolesToUser", ADMINISTRATOR, PAGE, (u, r) => new Roles().AssignRolesToUser(u, r)),
				new SerfCommand("DataSourcesMenu", ADMINISTRATOR, PAGE, (u, r) => new DataSources().DisplayDataSourcesMenu(u, r)),
				new SerfCommand("ListDataSources", ADMINISTRATOR, PAGE, (u, r) => new DataSources().ListDataSources(u, r)),
				new SerfCommand("CreateDataSource", ADMINISTRATOR, PAGE, (u, r) => new DataSources().DisplayCreateDataSourceForm(u, r)),
				new SerfCommand("createDataSource", ADMINISTRATOR, PAGE, (u, r) => new DataSources().CreateDataSource(u, r)),
				new SerfCommand("DeleteDataSource", ADMINISTRATOR, PAGE, (u, r) => new DataSources().DisplayDeleteDataSourceForm(u, r)),
				new SerfCommand("deleteDataSource", ADMINISTRATOR, PAGE, (u, r) => new DataSources().DeleteDataSource(u, r)),
				new SerfCommand("ReconfigureDataSource", ADMINISTRATOR, PAGE, (u, r) => new DataSources().DisplayReconfigureDataSourceForm(u, r)),
				new SerfCommand("reconfigureSpecificDataSource", ADMINISTRATOR, PAGE, (u, r) => new DataSources().DisplayReconfigureSpecificDataSourceForm(u, r)),
				new SerfCommand("reconfigureDataSource", ADMINISTRATOR, PAGE, (u, r) => new DataSources().ReconfigureDataSource(u, r)),
				new SerfCommand("ListDataSourcePermissions", ADMINISTRATOR, PAGE, (u, r) => new DataSources().ListDatasourcePermissions(u, r)),
				new SerfCommand("SetDataSourcePermissions", ADMINISTRATOR, PAGE, (u, r) => new DataSources().displaySetDatasourcePermissionsForm(u, r)),
				new SerfCommand("AssignDataSourcePermissionsToRole", ADMINISTRATOR, PAGE, (u, r) => new DataSources().displayAssignDataSourcePermissionsToRoleForm(u, r)),
				new SerfCommand("AssignSpecificDataSourcePermissionsToRole", ADMINISTRATOR, PAGE, (u, r) => new DataSources().displayAssignSpecificDataSourcePermissionsToRoleForm(u, r)),
				new SerfCommand("assignSpecificDataSourcePermissionsToRole", ADMINISTRATOR, PAGE, (u, r) => new DataSources().AssignDataSourcePermissionsToRole(u, r)),

				// the system
				new SerfCommand("CreateTables", SYSTEM, PAGE, (u, r) => SerfCreateTables(u, r)),
				new SerfCommand("Backup", SYSTEM, PAGE, (u, r) => new SystemRequest().displayBackupForm(u, r)),
				new SerfCommand("backupNew", SYSTEM, FLUSH, (u, r) => new SystemRequest().backupNew(false, u, r)),
				new SerfCommand("deleteBackup", SYSTEM, PAGE, (u, r) => new SystemRequest().deleteBackup(u, r)),
				new SerfCommand("Restore", SYSTEM, PAGE, (u, r) => new SystemRequest().displayRestoreForm(u, r)),
				new SerfCommand("restoreFromBackup", SYSTEM, FLUSH, (u, r) => new SystemRequest().restoreFromBackup(u, r)),
				new SerfCommand("Clean", SYSTEM, PAGE, (u, r) => new SystemRequest().displayCleanForm(u, r)),
				new SerfCommand("clean", SYSTEM, FLUSH, (u, r) => new SystemRequest().clean(u, r)),
				new SerfCommand("Indexes", SYSTEM, PAGE, (u, r) => new SystemRequest().displayIndexes(u, r)),
				new SerfCommand("updateIndexes", SYSTEM, PAGE, (u, r) => new SystemRequest().createOrUpdateIndexes(u, r)),
				new SerfCommand("dropIndexes", SYSTEM, PAGE, (u, r) => new SystemRequest().dropIndexes(u, r)),
				new SerfCommand("Locks", SYSTEM, PAGE, (u, r) => new SystemRequest().displayLocks(u, r)),
				new SerfCommand("RemoveGlobalLock", SYSTEM, PAGE, (u, r) => new Utility().RemoveGlobalLock(u, r)),
				new SerfCommand("UnlockSyllabi", SYSTEM, PAGE, (u, r) => new Utility().UnlockSyllabi(u, r)),
				new SerfCommand("UnlockCalendars", SYSTEM, PAGE, (u, r) => new Utility().UnlockCalendars(u, r)),
				new SerfCommand("Jumpstart", SYSTEM, PAGE, (u, r) => new SystemRequest().displayJumpstartForm(u, r)),
				new SerfCommand("jumpstart", SYSTEM, PAGE, (u, r) => new SystemRequest().jumpstartAuthor(u, r)),
				new SerfCommand("WebsiteUpload", SYSTEM, PAGE, (u, r) => new SystemRequest().displayWebsiteUploadForm(u, r)),
				new SerfCommand("websiteUpload", SYSTEM, PAGE, (u, r) => new SystemRequest().websiteUpload(u, r)),
				new SerfCommand("SystemSQL", SYSTEM, PAGE, (u, r) => new Utility().ProcessSystemSQLRequest(u, r)),
				new SerfCommand("SystemSQLCommand", SYSTEM, PAGE, (u, r) => new Utility().ExecuteSystemSqlCommand(u, r)),
				new SerfCommand("Trace", SYSTEM, PAGE, (u, r) => new SystemRequest().displayTraceOptions(u, r)),
				new SerfCommand("startTrace", SYSTEM, PAGE, (u, r) => new SystemRequest().startTrace(u, r)),
				new SerfCommand("stopTrace", SYSTEM, PAGE, (u, r) => new SystemRequest().stopTrace(u, r)),
				new SerfCommand("inspectTrace", SYSTEM, PAGE, (u, r) => new SystemRequest().inspectTrace(u, r)),
				new SerfCommand("deleteTrace", SYSTEM, PAGE, (u, r) => new SystemRequest().deleteTrace(u, r)),
				new SerfCommand("History", SYSTEM, PAGE, (u, r) => new History().displayViewHistoryForm(u, r)),
				new SerfCommand("viewHistory", SYSTEM, PAGE, (u, r) => new History().viewHistory(u, r)),
				new SerfCommand("truncateHistory", SYSTEM, PAGE, (u, r) => new History().truncateHistory(u, r)),
				new SerfCommand("Console", SYSTEM, PAGE, (u, r) => { new Utility().monitorConsole(u, r); new Utility().AppendHtmlOptionsForUserTypeAndLevel(true, u, c.bCenteringDueToSidebar, r); }),
				new SerfCommand("MonitorMemory", SYSTEM, PAGE, (u, r) => new SystemRequest().monitorMemory(u, r)),
				new SerfCommand("GarbageCollect", SYSTEM, PAGE, (u, r) => new SystemRequest().garbageCollect(u, r)),
				new SerfCommand("MonitorThreads", SYSTEM, PAGE, (u, r) => new Utility().monitorThreads(u, r)),
				new SerfCommand("ListStates", SYSTEM, PAGE, (u, r) => new SystemRequest().listStates(u, r)),
				new SerfCommand("ListRecords", SYSTEM, PAGE, (u, r) => new SystemRequest().listRecords(u, r)),
				new SerfCommand("Version", SYSTEM, PAGE, (u, r) => new Utility().Version(u, r)),
				new SerfCommand("ShutDown", SYSTEM, PAGE, (u, r) => new SystemRequest().shutDownPrelude(u, r)),
				new SerfCommand("ReallyShutDown", SYSTEM, PAGE, (u, r) => new SystemRequest().reallyShutDown(u, r)),
			};
		}

		/// <summary>
		/// The whole number in a posted form field, or 0.
		/// </summary>
		private static int FormNumber(Hashtable userHash, string sName)
		{
			int iNumber;
			if (int.TryParse(SerfFormField(userHash, sName), out iNumber)) return iNumber;
			return 0;
		}
	}
}
