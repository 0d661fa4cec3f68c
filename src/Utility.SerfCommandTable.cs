/*
 * Turns each request into a page. ProcessSerfRequest prepares the request and finds the user's
 * type from the stored state. It then picks a SerfCommand row for the command in the query string,
 * checks whether the user may give it, and calls RunSerfCommand, whose switch hands the work to
 * the handler of the row's word. The row's iPage tells the controller what to write before and
 * after the handler and when to send the Token header. The command table is built once into a
 * static array on the first lookup. userHash carries Command, Type, RBAL and RHAL between all
 * steps, and any exception becomes an error page.
 */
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
	/// One row of the command table: the command word that begins the query string, the highest
	/// user type allowed to give it (0 = anyone, 1 = system staff ... 5 = students), how much of
	/// the page the handler writes itself, and the privilege (a PRIVILEGE_ code of c, -1 for none)
	/// that lets a user of a higher type give it when one of the user's roles holds it.
	/// RunSerfCommand calls the handler of the word.
	/// </summary>
	public class SerfCommand
	{
		/// <summary>
		/// Matched as a prefix of the command by FindSerfCommand and then used as the case label in
		/// RunSerfCommand, so a table word and its case must be spelled exactly alike. The switch
		/// has no default, so a word without a case gets the page frame with no content of its own.
		/// </summary>
		public string sWord;
		/// <summary>
		/// Checked as iUserType &gt; iAccess, where a smaller number is a more powerful type.
		/// INSTRUCTOR (3) therefore admits system staff, administrators and instructors, and ANYONE
		/// skips the type check altogether.
		/// </summary>
		public int iAccess;
		/// <summary>
		/// One of PAGE, ENDS, WHOLE or FLUSH; ProcessSerfRequest reads it both before and after the
		/// handler runs to decide what it writes itself.
		/// </summary>
		public int iPage;
		/// <summary>
		/// -1 makes DoesUserRoleHavePrivilege return false without a query, so for such rows only
		/// the type check counts.
		/// </summary>
		public int iPrivilege;

		/// <summary>
		/// Rows made with this constructor carry no privilege, so a user whose type number is above
		/// iAccess is refused whatever roles the user holds.
		/// </summary>
		public SerfCommand(string sWord, int iAccess, int iPage)
		{
			this.sWord = sWord;
			this.iAccess = iAccess;
			this.iPage = iPage;
			this.iPrivilege = -1;
		}

		/// <summary>
		/// A user whose type number is above iAccess may still give a row made here when one of the
		/// user's roles holds iPrivilege. TeamTeaching, for example, is open to instructors and to
		/// any lower type whose role holds PRIVILEGE_TEAM_TEACHING.
		/// </summary>
		public SerfCommand(string sWord, int iAccess, int iPage, int iPrivilege)
		{
			this.sWord = sWord;
			this.iAccess = iAccess;
			this.iPage = iPage;
			this.iPrivilege = iPrivilege;
		}
	}

	public partial class Utility
	{
		// Who may give a command: anyone, or a logged-on user whose type is at most this value.
		private const int ANYONE = 0;
		/// <summary>
		/// ProcessSerfRequest compares these with the type from isUserTrusted, which it sets to 0
		/// for any result of 0 or less. A visitor who is not logged on therefore passes only ANYONE
		/// rows.
		/// </summary>
		private const int SYSTEM = 1;
		private const int ADMINISTRATOR = 2;
		private const int INSTRUCTOR = 3;
		private const int ASSISTANT = 4;
		private const int STUDENT = 5;

		// How much of the page the handler writes: PAGE handlers write only the content, so the
		// controller begins the page before them and concludes it after them; ENDS handlers conclude
		// the page themselves; WHOLE handlers write the whole page, the header and cookie included.
		private const int PAGE = 0;
		/// <summary>
		/// ENDS handlers get the page begun for them but not concluded; ListDatasets,
		/// ListVariables, ListCalendars, ListCalendar and ViewBackpackItem are the rows that use
		/// it.
		/// </summary>
		private const int ENDS = 1;
		/// <summary>
		/// WHOLE handlers get nothing from the controller: no page begin, no conclusion, and no
		/// Token header afterwards.
		/// </summary>
		private const int WHOLE = 2;
		// FLUSH handlers are PAGE handlers that also write straight to the response and flush it, so
		// the headers leave with the first flush: the controller sends the Token cookie before them.
		private const int FLUSH = 3;

		/// <summary>
		/// Null until the first FindSerfCommand call builds it; being static, it is shared by every
		/// request for the life of the process.
		/// </summary>
		private static SerfCommand[] serfCommandTable;

		/// <summary>
		/// The principal controller and response manufacturer.  It prepares the request
		/// (PerformGlobalMatters), finds who is asking from the States table, routes the command in
		/// the query string to the method that handles it, and leaves the page in RHAL and RBAL for
		/// the caller to write.
		/// </summary>
		public void ProcessSerfRequest(HttpContext context, long lRequestCounter, Hashtable userHash)
		{
			// Declared outside the try so the catch and the title step after it can still use them
			// when a step fails.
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
					// A false return means the request is already answered, so no routing is done
					// and no title is added.
					return;
				}

				responseBodyArrayList = (ArrayList) userHash["RBAL"];
				sCommand = (string) userHash["Command"];
				// A missing command is treated as the empty command, which routes to the home
				// page.
				if (sCommand == null) sCommand = "";

				// The portals are read once, when Serf has just started.
				if (c.bSerfJustStarted)
				{
					// The flag is cleared before SetUpPortals runs, so the portals are read once
					// even when reading them throws.
					c.bSerfJustStarted = false;
					SetUpPortals(userHash, responseBodyArrayList);
				}

				// Find the visitor's state: a logged-on user gets ID, Type, Level, Course, Syllabus,
				// Event, Calendar, Style and CD into userHash; anybody else gets zeros.
				States states = new States();
				// The false argument only reads the state; the same call with true is made below
				// when a command needs a logon and the user has none.
				iUserType = states.isUserTrusted(userHash, false);
				if (iUserType <= 0)
				{
					iUserType = 0;
					// Each key is removed before it is added, because Hashtable.Add throws when
					// the key exists. The visitor then has Type 0, which the access checks, the
					// FLUSH test and SerfHomePage read.
					string[] sSessionKeys = {"ID", "Type", "Level", "Course", "Syllabus", "Event", "Calendar", "Style"};
					for (int i = 0; i < sSessionKeys.Length; i++)
					{
						userHash.Remove(sSessionKeys[i]);
						userHash.Add(sSessionKeys[i], 0);
					}
					// Style 0 is passed to match the Style key just set to 0, so a visitor's page
					// gets the style values of style 0.
					FillHashWithStyleParameters(0, userHash, userHash);
				}

				// The handler of the command: the home page for no command, a file on the server for a
				// path, the chatroom for Chat<channel>, a request named in serf.cfg (such as
				// roster(Request.Demo)), otherwise the row of the command table.
				if (sCommand.Length == 0)
					command = new SerfCommand("", ANYONE, WHOLE);
				else if (sCommand.StartsWith("/"))
					command = new SerfCommand("/", SYSTEM, PAGE);
				else if (sCommand.ToLower().StartsWith("chat"))
					command = new SerfCommand("Chat", STUDENT, PAGE);
				else if (c.hashRequestsRoster.ContainsKey(sCommand.ToLower()) || c.hashRequestsJumpstartAuthor.ContainsKey(sCommand.ToLower()))
					command = FindSerfCommand("Request");
				else
					command = FindSerfCommand(sCommand);

				// null means no table word is a prefix of the command followed by a non-letter in
				// either pass. The command is HTML-encoded before it is echoed back into the page.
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
						// If isUserTrusted wrote nothing into the body, the visitor gets the home
						// page's logon form instead of an empty page.
						VirginRequest(userHash, responseBodyArrayList);
					}
				}
				else if (command.iAccess != ANYONE && iUserType > command.iAccess && !DoesUserRoleHavePrivilege(command.iPrivilege, userHash))
				{
					// Reached when the user's type number is above the row's iAccess and no role
					// holds its privilege. A student (5) asking for ClassGrades (ASSISTANT, 4)
					// lands here.
					BeginHtmlFile(responseBodyArrayList, false, userHash);
					AppendHtmlTotalFeedbackMessage("Access Denied", "Your logon does not permit the command", "<i>" + HttpUtility.HtmlEncode(sCommand) + "</i>", "If you think it should, consult your Serf system staff.", "", userHash, responseBodyArrayList);
					ConcludeHtmlFile(false, false, 3, userHash, responseBodyArrayList);
				}
				else
				{
					// WHOLE handlers, such as the home page and logon, begin their own page; every
					// other kind gets the page begun here.
					if (command.iPage != WHOLE)
					{
						BeginHtmlFile(responseBodyArrayList, false, userHash);
					}
					// For a FLUSH handler the header with the Token cookie must go out before the
					// handler flushes, since headers cannot follow a flush. A visitor with Type 0
					// gets none.
					if (command.iPage == FLUSH && (int) userHash["Type"] > 0)
						CreateHtmlHeader(true, false, true, userHash, responseBodyArrayList);
					// Only the matched word is passed; the handler reads the full command and the
					// posted fields from userHash itself.
					RunSerfCommand(command.sWord, userHash, responseBodyArrayList);
					// When a handler has put ServedLocalFile into userHash, the controller returns
					// at once, adding no conclusion, no header and no title.
					if (userHash.ContainsKey("ServedLocalFile"))
					{
						return;
					}
					// ENDS handlers conclude the page themselves and WHOLE handlers wrote all of
					// it, so only PAGE and FLUSH are concluded here.
					if (command.iPage == PAGE || command.iPage == FLUSH)
					{
						ConcludeHtmlFile(false, false, 3, userHash, responseBodyArrayList);
					}
					// Record the state of a logged-on user again, with what the command changed
					// (course, level, style ...), and send the Token cookie.
					if (command.iPage < WHOLE && userHash.ContainsKey("Type") && (int) userHash["Type"] > 0)
					{
						// iPage < WHOLE picks PAGE and ENDS only, leaving out FLUSH (3), whose
						// header went out before the handler. Type is read again after the handler
						// ran, so a handler that changes or removes it decides whether the header
						// is sent.
						CreateHtmlHeader(true, false, true, userHash, responseBodyArrayList);
					}
				}
			}
			catch (Exception ex)
			{
				// The command and the full exception text go to the monitor table; the user sees
				// only the command.
				AppendToSerfMonitorTable("Request " + lRequestCounter + " (" + sCommand + ") failed: " + ex.ToString());
				// The head list is made when the failure came before PerformGlobalMatters filled
				// it, so the title step after the catch still runs.
				if (!userHash.ContainsKey("RHAL")) userHash.Add("RHAL", new ArrayList());
				responseBodyArrayList = (ArrayList) userHash["RBAL"];
				if (responseBodyArrayList == null)
				{
					responseBodyArrayList = new ArrayList();
					userHash.Remove("RBAL");
					userHash.Add("RBAL", responseBodyArrayList);
				}
				// Anything the handler wrote before failing is dropped, so the error page is not
				// mixed into a half-written page.
				responseBodyArrayList.Clear();
				try
				{
					// Type and Level get 0 when the failure came before the state lookup set them,
					// since a cast such as (int) userHash["Type"] throws on a missing key.
					if (!userHash.ContainsKey("Type")) userHash.Add("Type", 0);
					if (!userHash.ContainsKey("Level")) userHash.Add("Level", 0);
					BeginHtmlFile(responseBodyArrayList, false, userHash);
					AppendHtmlTotalFeedbackMessage("Serf Error", "An error occurred while Serf was processing the command", "<i>" + HttpUtility.HtmlEncode(sCommand) + "</i>", "The error has been recorded in the Serf console.  Please tell your Serf system staff about it.", "", userHash, responseBodyArrayList);
					ConcludeHtmlFile(false, false, 3, userHash, responseBodyArrayList);
				}
				catch (Exception ex2)
				{
					// When even the error page fails, a bare heading and message replace the body,
					// written without any helper method.
					AppendToSerfMonitorTable("Request " + lRequestCounter + " could not report its error: " + ex2.ToString());
					responseBodyArrayList.Clear();
					responseBodyArrayList.Add("<h2>Serf Error</h2>An error occurred while Serf was processing the command <i>" + HttpUtility.HtmlEncode(sCommand) + "</i>.\r");
				}
			}

			// The title of the page goes into the head list, as HeadWriter writes it.
			ArrayList responseHeadArrayList = (ArrayList) userHash["RHAL"];
			// Skipped only when RHAL is missing. After a failure the catch has already made it, so
			// the error page gets a title too.
			if (responseHeadArrayList != null)
			{
				string sTitle = c.sTitleBar;
				// c.sTitleBar wins when it is set. Otherwise the home page is titled "Serf's Up!"
				// and any other page "Serf" followed directly by the encoded command, so the
				// command Syllabus gives SerfSyllabus.
				if (sTitle == null) sTitle = (sCommand.Length == 0) ? "Serf's Up!" : "Serf" + HttpUtility.HtmlEncode(sCommand);
				responseHeadArrayList.Add("<title>" + sTitle + "</title>\r");
			}
		}

		/// <summary>
		/// Whether one of the roles of the logged-on user holds the privilege (a PRIVILEGE_ code of
		/// c), as the Roles and Privileges tables keep them; never for -1.
		/// </summary>
		private bool DoesUserRoleHavePrivilege(int iPrivilege, Hashtable userHash)
		{
			// No query runs for -1, the value of every row made without a privilege.
			if (iPrivilege < 0) return false;
			Hashtable hashParameters = new Hashtable();
			hashParameters.Add("@UserID", (int) userHash["ID"]);
			hashParameters.Add("@PrivilegeCode", iPrivilege);
			// Joins the user's roles with their privileges. Any matching row gives a RoleID and
			// the privilege counts as held, however many roles hold it.
			object oScalar = SubmitSqlExecuteScalarWithParameters("select Roles.RoleID from Roles, Privileges where Roles.UserID = @UserID and Privileges.RoleID = Roles.RoleID and Privileges.PrivilegeCode = @PrivilegeCode", hashParameters, userHash);
			return (oScalar != null);
		}

		/// <summary>
		/// The home page: the logon form for a visitor who is not logged on, the options of the
		/// user who is.
		/// </summary>
		private static void SerfHomePage(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Type 0, which ProcessSerfRequest sets for a visitor who is not logged on, gets the
			// logon form; any other type gets the logon frameset response.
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
			// The table is built on the first lookup and reused by every later one.
			if (serfCommandTable == null)
			{
				serfCommandTable = BuildSerfCommandTable();
			}
			SerfCommand best = null;
			// The exact-case pass runs over the whole table first, and the case-blind pass runs
			// only when it found nothing. An exact match therefore wins over a longer case-blind
			// one.
			for (int iPass = 0; iPass < 2 && best == null; iPass++)
			{
				StringComparison comparison = (iPass == 0) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
				for (int i = 0; i < serfCommandTable.Length; i++)
				{
					string sWord = serfCommandTable[i].sWord;
					// A table word must be a prefix of the command under the current pass's
					// comparison.
					if (!sCommand.StartsWith(sWord, comparison)) continue;
					// The character after the word must not be a letter, which keeps Event from
					// matching EventID5. After "Event" comes the letter I, so only "EventID"
					// matches, with 5 following it.
					if (sCommand.Length > sWord.Length && Char.IsLetter(sCommand[sWord.Length])) continue;
					// The longest matching word wins, and on equal length the earlier row stays.
					// In the case-blind pass, editcourse matches both EditCourse and editCourse,
					// and EditCourse, listed first, is chosen.
					if (best == null || sWord.Length > best.sWord.Length) best = serfCommandTable[i];
				}
			}
			// null when no word fits in either pass. For DeleteExam3 the exact pass finds nothing:
			// DeleteExam> and DeleteExam: need their sign, and deleteExam differs in case. The
			// case-blind pass then returns deleteExam.
			return best;
		}

		/// <summary>
		/// The whole number that follows the command word, skipping a leading ":", "." or "~"
		/// (EditSyllabus:12 gives 12); iDefault when there is none.
		/// </summary>
		private static int SerfCommandNumber(Hashtable userHash, string sWord, int iDefault)
		{
			string sCommand = (string) userHash["Command"];
			// A command no longer than the word has nothing after it, so iDefault is returned.
			if (sCommand == null || sCommand.Length <= sWord.Length) return iDefault;
			// TrimStart removes every leading ':', '.' and '~', so EditSyllabus::12 gives 12 as
			// well.
			string sRest = sCommand.Substring(sWord.Length).TrimStart(':', '.', '~');
			int iLength = 0;
			while (iLength < sRest.Length && (Char.IsDigit(sRest[iLength]) || (iLength == 0 && sRest[0] == '-'))) iLength++;
			int iNumber;
			// TryParse rejects a lone "-" and a number too large for an int, and both then return
			// iDefault, as does a rest that starts with no digit.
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
			// HttpRequest's indexer gives null for a missing name; callers get "" instead and need
			// no null test.
			return (sValue == null) ? "" : sValue;
		}

		/// <summary>
		/// EditPoolAtItem{PoolPosition}.{PoolID}.{ModuleID}.{SyllabusPosition}.{EventID}.{SyllabusID}
		/// opens the pool editor at the given item.
		/// </summary>
		private static void SerfEditPoolAtItem(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// "EditPoolAtItem" is 14 characters, so the rest is the six dot-separated values.
			// Missing parts stay "", and parts after the sixth are ignored.
			string[] sParts = ((string) userHash["Command"]).Substring(14).Split('.');
			string[] sFields = {"", "", "", "", "", ""};
			for (int i = 0; i < sParts.Length && i < sFields.Length; i++) sFields[i] = sParts[i];
			// editPool takes the pool ID before the position: EditPoolAtItem3.41.9.12.15.7 calls
			// editPool("41", "3", "9", "12", "15", "7", ...), the same order as the editPool case
			// in RunSerfCommand.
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
			// The first menu, in the order above, that posted something other than "" or "0"
			// supplies the module; the loop stops there, so later menus are not read.
			for (int i = 0; i < sMenus.Length && sModuleID.Length == 0; i++)
			{
				string sValue = SerfFormField(userHash, sMenus[i]);
				if (sValue.Length > 0 && sValue.CompareTo("0") != 0) sModuleID = sValue;
			}
			int iModuleID;
			// An empty ID, or any text that is not a whole number, gets the message instead of
			// opening the editor.
			if (!int.TryParse(sModuleID, out iModuleID))
			{
				AppendHtmlTotalFeedbackMessage("Edit a Module", "You did not choose a module to edit.", "Pull down one of the menus to choose a module, then click the Edit button.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// "0" is passed as the first argument, with the chosen module ID and the user's
			// current syllabus from userHash.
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
			// The monitor table is cleared first, so monitorConsole shows only what this load
			// reported.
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
			// Cleared for the same reason as in SerfLoadDefaultStyles: the console then shows only
			// what create reported.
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
			// Rows are searched in order, and their order matters only when two words of equal
			// length both match in the case-blind pass, where the earlier row wins. The empty
			// command, "/" and chat are routed in ProcessSerfRequest and have no row. Request is
			// reached both by its own word and by every request named in serf.cfg.
			return new SerfCommand[] {
				// logon, logout, tickets and requests from outside
				new SerfCommand("HomePage", ANYONE, WHOLE),
				new SerfCommand("Logon", ANYONE, WHOLE),
				new SerfCommand("LogOut", ANYONE, WHOLE),
				new SerfCommand("Ticket", ANYONE, WHOLE),
				new SerfCommand("TicketValidation", ANYONE, WHOLE),
				new SerfCommand("UserSelectedNameAndPassword", ANYONE, WHOLE),
				new SerfCommand("Register", ANYONE, WHOLE),
				new SerfCommand("autoRequestLogon", ANYONE, WHOLE),
				new SerfCommand("autoRequestInstructorJumpstart", ANYONE, WHOLE),
				new SerfCommand("Request", ANYONE, WHOLE),
				new SerfCommand("RemoteStudentCreation", ANYONE, PAGE),
				new SerfCommand("ProcessSearchForm", ANYONE, PAGE),

				// levels of options
				new SerfCommand("SystemOptions", SYSTEM, PAGE),
				new SerfCommand("AdministratorOptions", ADMINISTRATOR, PAGE),
				new SerfCommand("InstructorOptions", INSTRUCTOR, PAGE),
				new SerfCommand("AssistantOptions", ASSISTANT, PAGE),
				new SerfCommand("StudentOptions", STUDENT, PAGE),

				// the syllabus as students see it
				new SerfCommand("Syllabus", STUDENT, PAGE),
				new SerfCommand("CurrentClass", STUDENT, PAGE),
				new SerfCommand("BriefIndex", STUDENT, PAGE),
				new SerfCommand("DetailedIndex", STUDENT, PAGE),
				new SerfCommand("Preamble", STUDENT, PAGE),
				new SerfCommand("Event", STUDENT, PAGE),
				new SerfCommand("EventID", STUDENT, PAGE),
				new SerfCommand("Search", STUDENT, PAGE),
				new SerfCommand("searchSyllabus", STUDENT, PAGE),
				new SerfCommand("DoneEvent", STUDENT, PAGE),
				new SerfCommand("Gallery", STUDENT, PAGE),
				new SerfCommand("UndoEvent", STUDENT, PAGE),
				new SerfCommand("Grades", STUDENT, PAGE),

				// editing the syllabus
				new SerfCommand("EditSyllabus", INSTRUCTOR, PAGE),
				new SerfCommand("BriefEditIndex", INSTRUCTOR, PAGE),
				new SerfCommand("DetailedEditIndex", INSTRUCTOR, PAGE),
				new SerfCommand("EditEvent", INSTRUCTOR, PAGE),
				new SerfCommand("InsertEvent", INSTRUCTOR, PAGE),
				new SerfCommand("createEvent", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteEvent", INSTRUCTOR, PAGE),
				new SerfCommand("MoveEvent", INSTRUCTOR, PAGE),
				new SerfCommand("moveEvent", INSTRUCTOR, PAGE),
				new SerfCommand("CopyEvent", INSTRUCTOR, PAGE),
				new SerfCommand("copyEvent", INSTRUCTOR, PAGE),
				new SerfCommand("PasteEvent", INSTRUCTOR, PAGE),
				new SerfCommand("insertEventTitle", INSTRUCTOR, PAGE),
				new SerfCommand("insertEventItem", INSTRUCTOR, PAGE),
				new SerfCommand("insertEventAssignment", INSTRUCTOR, PAGE),
				new SerfCommand("insertEventMultimedia", INSTRUCTOR, PAGE),
				new SerfCommand("editEventTitle", INSTRUCTOR, PAGE),
				new SerfCommand("editEventItem", INSTRUCTOR, PAGE),
				new SerfCommand("editEventAssignment", INSTRUCTOR, PAGE),
				new SerfCommand("editEventMultimedia", INSTRUCTOR, PAGE),
				new SerfCommand("editEventExam", INSTRUCTOR, PAGE),
				new SerfCommand("editEventStrand", INSTRUCTOR, PAGE),
				new SerfCommand("editEventSurvey", INSTRUCTOR, PAGE),
				new SerfCommand("editEventDiagnostic", INSTRUCTOR, PAGE),
				new SerfCommand("AuthorModuleMenu", INSTRUCTOR, PAGE),
				new SerfCommand("AuthorTranslationMenu", INSTRUCTOR, PAGE),
				new SerfCommand("editTranslation", INSTRUCTOR, PAGE),
				new SerfCommand("editTranslationSection", INSTRUCTOR, PAGE),
				new SerfCommand("changeTranslationParameter", INSTRUCTOR, PAGE),

				// the course calendar and the personal calendar
				new SerfCommand("EditCalendar", INSTRUCTOR, PAGE),
				new SerfCommand("InsertDate", INSTRUCTOR, PAGE),
				new SerfCommand("createDate", INSTRUCTOR, PAGE),
				new SerfCommand("insertDateClass", INSTRUCTOR, PAGE),
				new SerfCommand("insertDateNonClass", INSTRUCTOR, PAGE),
				new SerfCommand("EditDate", INSTRUCTOR, PAGE),
				new SerfCommand("editDateClass", INSTRUCTOR, PAGE),
				new SerfCommand("editDateNonClass", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteDate", INSTRUCTOR, PAGE),
				new SerfCommand("JumpstartDate", INSTRUCTOR, PAGE),
				new SerfCommand("jumpstartClassDates", INSTRUCTOR, PAGE),
				new SerfCommand("DailyCalendar", STUDENT, PAGE),
				new SerfCommand("WeeklyCalendar", STUDENT, PAGE),
				new SerfCommand("MonthlyCalendar", STUDENT, PAGE),
				new SerfCommand("AddToPersonalCalendar", STUDENT, PAGE),
				new SerfCommand("insertPersonalDate", STUDENT, PAGE),
				new SerfCommand("DeleteFromPersonalCalendar", STUDENT, PAGE),
				new SerfCommand("DeletePersonalDate", STUDENT, PAGE),
				new SerfCommand("EditPersonalCalendar", STUDENT, PAGE),
				new SerfCommand("EditPersonalDate", STUDENT, PAGE),

				// modules: taking them
				new SerfCommand("takeExam", STUDENT, PAGE),
				new SerfCommand("beginStrand", STUDENT, PAGE),
				new SerfCommand("takeSurvey", STUDENT, PAGE),
				new SerfCommand("beginDiagnostic", STUDENT, PAGE),
				new SerfCommand("reviewExam", STUDENT, PAGE),
				new SerfCommand("reviewStrand", STUDENT, PAGE),
				new SerfCommand("reviewSurvey", STUDENT, PAGE),
				new SerfCommand("reviewDiagnostic", STUDENT, PAGE),
				new SerfCommand("BeginNextSection", STUDENT, PAGE),
				new SerfCommand("AskNextItem", STUDENT, PAGE),
				new SerfCommand("SkipItem", STUDENT, PAGE),
				new SerfCommand("ChangeAnswers", STUDENT, PAGE),
				new SerfCommand("ConcludeReviewSection", STUDENT, PAGE),
				new SerfCommand("CancelModule", STUDENT, PAGE),
				new SerfCommand("ResumeModule", STUDENT, PAGE),
				new SerfCommand("ExamBreakout", STUDENT, PAGE),
				new SerfCommand("ModuleComment", STUDENT, PAGE),
				new SerfCommand("ReturnFromModuleToSyllabus", STUDENT, PAGE),

				// items: answering them
				new SerfCommand("Judge", STUDENT, PAGE),
				new SerfCommand("ChangeSurveyAnswer", STUDENT, PAGE),
				new SerfCommand("Slider", STUDENT, PAGE),
				new SerfCommand("ChangeSurveySlider", STUDENT, PAGE),
				new SerfCommand("Area", STUDENT, PAGE),
				new SerfCommand("StrandNext", STUDENT, PAGE),
				new SerfCommand("StrandBack", STUDENT, PAGE),
				new SerfCommand("ReturnFromExternalItem", STUDENT, PAGE),
				new SerfCommand("UpdateDatabaseViewer", STUDENT, PAGE),

				// modules, pools, items and diagnoses: authoring them
				new SerfCommand("EditModule>", INSTRUCTOR, PAGE),
				new SerfCommand("editModule", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteExam>", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteExam:", INSTRUCTOR, PAGE),
				new SerfCommand("deleteExam", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteStrand>", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteStrand:", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteStrand", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteSurvey>", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteSurvey:", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteSurvey", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteDiagnostic>", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteDiagnostic:", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteDiagnostic", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteSection", INSTRUCTOR, PAGE),
				new SerfCommand("CreateExam", INSTRUCTOR, PAGE),
				new SerfCommand("CreateStrand", INSTRUCTOR, PAGE),
				new SerfCommand("CreateSurvey", INSTRUCTOR, PAGE),
				new SerfCommand("CreateDiagnostic", INSTRUCTOR, PAGE),
				new SerfCommand("InsertSection", INSTRUCTOR, PAGE),
				new SerfCommand("changeModuleSection", INSTRUCTOR, PAGE),
				new SerfCommand("MoveSection", INSTRUCTOR, PAGE),
				new SerfCommand("ChangeItemEventParms", INSTRUCTOR, PAGE),
				new SerfCommand("changeExamEventParms", INSTRUCTOR, PAGE),
				new SerfCommand("CreatePool", INSTRUCTOR, PAGE),
				new SerfCommand("createPool", INSTRUCTOR, PAGE),
				new SerfCommand("CreateItem", INSTRUCTOR, PAGE),
				new SerfCommand("createItem", INSTRUCTOR, PAGE),
				new SerfCommand("EditPool", INSTRUCTOR, PAGE),
				new SerfCommand("editPool", INSTRUCTOR, PAGE),
				new SerfCommand("EditPoolID", INSTRUCTOR, PAGE),
				new SerfCommand("EditPoolAtItem", INSTRUCTOR, PAGE),
				new SerfCommand("changePoolTitle", INSTRUCTOR, PAGE),
				new SerfCommand("DeletePool", INSTRUCTOR, PAGE),
				new SerfCommand("deletePool", INSTRUCTOR, PAGE),
				new SerfCommand("InsertPoolItem", INSTRUCTOR, PAGE),
				new SerfCommand("insertPoolItem", INSTRUCTOR, PAGE),
				new SerfCommand("EditPoolItem", INSTRUCTOR, PAGE),
				new SerfCommand("DeletePoolItem", INSTRUCTOR, PAGE),
				new SerfCommand("MovePoolItem", INSTRUCTOR, PAGE),
				new SerfCommand("EditItem>", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteItem>", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteItem:", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteItem", INSTRUCTOR, PAGE),
				new SerfCommand("editElement", INSTRUCTOR, PAGE),
				new SerfCommand("insertSpecificElement", INSTRUCTOR, PAGE),
				new SerfCommand("MoveElement", INSTRUCTOR, PAGE),
				new SerfCommand("moveElement", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteElement", INSTRUCTOR, PAGE),
				new SerfCommand("CopyElement", INSTRUCTOR, PAGE),
				new SerfCommand("copyElement", INSTRUCTOR, PAGE),
				new SerfCommand("PasteElement", INSTRUCTOR, PAGE),
				new SerfCommand("CreateDiagnosis>", INSTRUCTOR, PAGE),
				new SerfCommand("CreateDiagnosis", INSTRUCTOR, PAGE),
				new SerfCommand("EditDiagnosis>", INSTRUCTOR, PAGE),
				new SerfCommand("EditThisDiagnosis", INSTRUCTOR, PAGE),
				new SerfCommand("EditDiagnosis", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteDiagnosis>", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteDiagnosis", INSTRUCTOR, PAGE),

				// grades and records
				new SerfCommand("ClassGrades", ASSISTANT, PAGE),
				new SerfCommand("QuickGrades", ASSISTANT, PAGE),
				new SerfCommand("SubmitQuickGrades", ASSISTANT, PAGE),
				new SerfCommand("GradeEvent", ASSISTANT, PAGE),
				new SerfCommand("GradeAssignmentForAll", ASSISTANT, PAGE),
				new SerfCommand("SubmitGrade", ASSISTANT, PAGE),
				new SerfCommand("GetSubmittedFile", STUDENT, PAGE),
				new SerfCommand("SubmitWebfolio", STUDENT, PAGE),
				new SerfCommand("submitWebfolio", STUDENT, PAGE),
				new SerfCommand("SubmitWebquery", STUDENT, PAGE),
				new SerfCommand("submitWebquery", STUDENT, PAGE),
				new SerfCommand("SubmitFileAssignment", STUDENT, PAGE),
				new SerfCommand("submitFileAssignment", STUDENT, PAGE),
				new SerfCommand("InspectAssignments", STUDENT, PAGE),
				new SerfCommand("ListGradesFor", ASSISTANT, PAGE),
				new SerfCommand("InspectTracking", ASSISTANT, PAGE),
				new SerfCommand("InspectExam", ASSISTANT, PAGE),
				new SerfCommand("InspectStrand", ASSISTANT, PAGE),
				new SerfCommand("InspectSurvey", ASSISTANT, PAGE),
				new SerfCommand("InspectDiagnostic", ASSISTANT, PAGE),
				new SerfCommand("ItemAnalysis", ASSISTANT, PAGE),
				new SerfCommand("ExportGrades", INSTRUCTOR, PAGE),
				new SerfCommand("exportGrades", INSTRUCTOR, PAGE),

				// the course: roster, e-mail, forums, backpack
				new SerfCommand("ViewRoster", ASSISTANT, PAGE),
				new SerfCommand("SendEmail", INSTRUCTOR, PAGE),
				new SerfCommand("EmailEveryone", INSTRUCTOR, PAGE),
				new SerfCommand("EmailMoreThanOne", INSTRUCTOR, PAGE),
				new SerfCommand("emailGroup", INSTRUCTOR, PAGE),
				new SerfCommand("EmailInstructor", STUDENT, PAGE),
				new SerfCommand("EmailAssistant", STUDENT, PAGE),
				new SerfCommand("EmailClassmate", STUDENT, PAGE),
				new SerfCommand("RegisterEmail", STUDENT, PAGE),
				new SerfCommand("registerEmail", STUDENT, PAGE),
				new SerfCommand("InstructorForumMenu", INSTRUCTOR, PAGE),
				new SerfCommand("EnterForums", STUDENT, PAGE),
				new SerfCommand("EnterForum", STUDENT, PAGE),
				new SerfCommand("EnterForumTopic", STUDENT, PAGE),
				new SerfCommand("ForumAuthorIndex", STUDENT, PAGE),
				new SerfCommand("ForumDateIndex", STUDENT, PAGE),
				new SerfCommand("CreateForumTopic", STUDENT, PAGE),
				new SerfCommand("createForumTopic", STUDENT, PAGE),
				new SerfCommand("RespondToForumTopic", STUDENT, PAGE),
				new SerfCommand("respondToForumTopic", STUDENT, PAGE),
				new SerfCommand("EditForumMessage", STUDENT, PAGE),
				new SerfCommand("editForumMessage", STUDENT, PAGE),
				new SerfCommand("DeleteForumTopic", STUDENT, PAGE),
				new SerfCommand("deleteForumTopic", STUDENT, PAGE),
				new SerfCommand("CreateForum", INSTRUCTOR, PAGE),
				new SerfCommand("createForum", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteForum", INSTRUCTOR, PAGE),
				new SerfCommand("deleteForum", INSTRUCTOR, PAGE),
				new SerfCommand("RenameForum", INSTRUCTOR, PAGE),
				new SerfCommand("renameForumForm", INSTRUCTOR, PAGE),
				new SerfCommand("renameForum", INSTRUCTOR, PAGE),
				new SerfCommand("EditForumAccess", INSTRUCTOR, PAGE),
				new SerfCommand("editForumAccess", INSTRUCTOR, PAGE),
				new SerfCommand("ChangeForumAccess", INSTRUCTOR, PAGE),
				new SerfCommand("ViewBackpack", STUDENT, PAGE),
				new SerfCommand("ViewBackpackItem", STUDENT, ENDS),
				new SerfCommand("uploadToBackpack", STUDENT, PAGE),
				new SerfCommand("UploadToBackpack", STUDENT, PAGE),
				new SerfCommand("downloadToBackpack", STUDENT, PAGE),
				new SerfCommand("DownloadToBackpack", STUDENT, PAGE),
				new SerfCommand("CaptureFrameToBackpack", STUDENT, PAGE),
				new SerfCommand("InstrBackpackMenu", INSTRUCTOR, PAGE),
				new SerfCommand("SysBackpackMenu", ADMINISTRATOR, PAGE),
				new SerfCommand("ListDatasets", ADMINISTRATOR, ENDS),
				new SerfCommand("CreateDataset", ADMINISTRATOR, PAGE),
				new SerfCommand("createDataset", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteDataset", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteDataset", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureDataset", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificDataset", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureDataset", ADMINISTRATOR, PAGE),
				new SerfCommand("ListVariables", INSTRUCTOR, ENDS),
				new SerfCommand("CreateVariable", INSTRUCTOR, PAGE),
				new SerfCommand("createVariable", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteVariable", INSTRUCTOR, PAGE),
				new SerfCommand("deleteVariable", INSTRUCTOR, PAGE),
				new SerfCommand("ReconfigureVariable", INSTRUCTOR, PAGE),
				new SerfCommand("reconfigureSpecificVariable", INSTRUCTOR, PAGE),
				new SerfCommand("reconfigureVariable", INSTRUCTOR, PAGE),

				// import, export and archive
				new SerfCommand("InstructorExport", INSTRUCTOR, PAGE),
				new SerfCommand("exportObject", INSTRUCTOR, PAGE),
				new SerfCommand("InstructorArchive", INSTRUCTOR, PAGE),
				new SerfCommand("archiveObject", INSTRUCTOR, PAGE),
				new SerfCommand("ExportModuleMenu", INSTRUCTOR, PAGE),
				new SerfCommand("ImportModuleMenu", INSTRUCTOR, PAGE),
				new SerfCommand("importObject", INSTRUCTOR, PAGE),
				new SerfCommand("ExportExamination", INSTRUCTOR, PAGE),
				new SerfCommand("ExportStrand", INSTRUCTOR, PAGE),
				new SerfCommand("ExportSurvey", INSTRUCTOR, PAGE),
				new SerfCommand("ExportDiagnostic", INSTRUCTOR, PAGE),
				new SerfCommand("exportModule", INSTRUCTOR, PAGE),
				new SerfCommand("ExportItemPool", INSTRUCTOR, PAGE),
				new SerfCommand("exportPool", INSTRUCTOR, PAGE),
				new SerfCommand("ExportTestItem", INSTRUCTOR, PAGE),
				new SerfCommand("exportTestItem", INSTRUCTOR, PAGE),
				new SerfCommand("ImportExamination", INSTRUCTOR, PAGE),
				new SerfCommand("ImportStrand", INSTRUCTOR, PAGE),
				new SerfCommand("ImportSurvey", INSTRUCTOR, PAGE),
				new SerfCommand("ImportDiagnostic", INSTRUCTOR, PAGE),
				new SerfCommand("importModule", INSTRUCTOR, FLUSH),
				new SerfCommand("ImportItemPool", INSTRUCTOR, PAGE),
				new SerfCommand("importPool", INSTRUCTOR, FLUSH),
				new SerfCommand("ImportTestItem", INSTRUCTOR, PAGE),
				new SerfCommand("importItem", INSTRUCTOR, FLUSH),
				new SerfCommand("ExportSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("exportSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("ImportSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("importSyllabus", ADMINISTRATOR, FLUSH),
				new SerfCommand("ExportCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("exportCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("ImportCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("importCalendar", ADMINISTRATOR, FLUSH),
				new SerfCommand("ExportStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("exportStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("ImportStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("importStyle", ADMINISTRATOR, FLUSH),
				new SerfCommand("ExportTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("exportTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("ImportTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("importTranslation", ADMINISTRATOR, FLUSH),
				new SerfCommand("ImportRoster", INSTRUCTOR, PAGE),
				new SerfCommand("importRoster", INSTRUCTOR, PAGE),
				new SerfCommand("DropAddWizard", INSTRUCTOR, PAGE),
				new SerfCommand("dropAddWizard", INSTRUCTOR, PAGE),

				// courses, rooms and rosters
				new SerfCommand("SwitchCourse", STUDENT, PAGE),
				new SerfCommand("switchCourse", STUDENT, PAGE),
				new SerfCommand("ListCourses", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateCourse", ADMINISTRATOR, PAGE),
				new SerfCommand("createCourse", ADMINISTRATOR, PAGE),
				new SerfCommand("EditCourseMenu", ADMINISTRATOR, PAGE),
				new SerfCommand("EditCourse", ADMINISTRATOR, PAGE),
				new SerfCommand("EditCurrentCourse", INSTRUCTOR, PAGE),
				new SerfCommand("editCourse", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteCourse", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteCourse", ADMINISTRATOR, PAGE),
				new SerfCommand("TeamTeaching", INSTRUCTOR, PAGE, c.PRIVILEGE_TEAM_TEACHING),
				new SerfCommand("addTeamTeacher", INSTRUCTOR, PAGE, c.PRIVILEGE_TEAM_TEACHING),
				new SerfCommand("removeTeamTeacher", INSTRUCTOR, PAGE, c.PRIVILEGE_TEAM_TEACHING),
				new SerfCommand("ListRooms", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateRoom", ADMINISTRATOR, PAGE),
				new SerfCommand("createRoom", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteRoom", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteRoom", ADMINISTRATOR, PAGE),
				new SerfCommand("ListRosters", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateRoster", ADMINISTRATOR, PAGE),
				new SerfCommand("createRoster", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteRoster", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteRoster", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureRoster", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificRoster", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureRoster", ADMINISTRATOR, PAGE),
				new SerfCommand("AddStudentToRoster", INSTRUCTOR, PAGE, c.PRIVILEGE_ADD_STUDENT_TO_ROSTER),
				new SerfCommand("addStudentToRoster", INSTRUCTOR, PAGE, c.PRIVILEGE_ADD_STUDENT_TO_ROSTER),
				new SerfCommand("DropStudentFromRoster", INSTRUCTOR, PAGE, c.PRIVILEGE_DROP_STUDENT_FROM_ROSTER),
				new SerfCommand("dropStudentFromRoster", INSTRUCTOR, PAGE, c.PRIVILEGE_DROP_STUDENT_FROM_ROSTER),
				new SerfCommand("AssignAssistantToRoster", INSTRUCTOR, PAGE, c.PRIVILEGE_ASSIGN_ASSISTANT),
				new SerfCommand("assignAssistantToRoster", INSTRUCTOR, PAGE, c.PRIVILEGE_ASSIGN_ASSISTANT),
				new SerfCommand("UnassignAssistantFromRoster", INSTRUCTOR, PAGE, c.PRIVILEGE_UNASSIGN_ASSISTANT),
				new SerfCommand("unassignAssistantFromRoster", INSTRUCTOR, PAGE, c.PRIVILEGE_UNASSIGN_ASSISTANT),

				// people
				new SerfCommand("ListAllUsers", ADMINISTRATOR, PAGE),
				new SerfCommand("ListSystemStaff", SYSTEM, PAGE, c.PRIVILEGE_LIST_SYSTEM_STAFF),
				new SerfCommand("ListAdministrators", ADMINISTRATOR, PAGE, c.PRIVILEGE_LIST_ADMINISTRATORS),
				new SerfCommand("ListInstructors", ADMINISTRATOR, PAGE, c.PRIVILEGE_LIST_INSTRUCTORS),
				new SerfCommand("ListAssistants", ADMINISTRATOR, PAGE, c.PRIVILEGE_LIST_ASSISTANTS),
				new SerfCommand("ListStudents", ADMINISTRATOR, PAGE, c.PRIVILEGE_LIST_STUDENTS),
				new SerfCommand("FindUser", ADMINISTRATOR, PAGE),
				new SerfCommand("findUser", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateSystemStaff", SYSTEM, PAGE),
				new SerfCommand("createSystemStaff", SYSTEM, PAGE),
				new SerfCommand("CreateAdministrator", ADMINISTRATOR, PAGE),
				new SerfCommand("createAdministrator", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateInstructor", ADMINISTRATOR, PAGE, c.PRIVILEGE_CREATE_INSTRUCTOR),
				new SerfCommand("createInstructor", ADMINISTRATOR, PAGE, c.PRIVILEGE_CREATE_INSTRUCTOR),
				new SerfCommand("CreateAssistant", ADMINISTRATOR, PAGE, c.PRIVILEGE_CREATE_ASSISTANT),
				new SerfCommand("createAssistant", ADMINISTRATOR, PAGE, c.PRIVILEGE_CREATE_ASSISTANT),
				new SerfCommand("CreateStudent", ADMINISTRATOR, PAGE, c.PRIVILEGE_CREATE_STUDENT),
				new SerfCommand("createStudent", ADMINISTRATOR, PAGE, c.PRIVILEGE_CREATE_STUDENT),
				new SerfCommand("CreateAddStudentToRoster", INSTRUCTOR, PAGE),
				new SerfCommand("createAddStudentToRoster", INSTRUCTOR, PAGE),
				new SerfCommand("DeleteSystemStaff", SYSTEM, PAGE),
				new SerfCommand("deleteSystemStaff", SYSTEM, PAGE),
				new SerfCommand("DeleteAdministrator", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteAdministrator", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteInstructor", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteInstructor", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteAssistant", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteAssistant", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteStudent", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteStudent", ADMINISTRATOR, PAGE),
				new SerfCommand("ChangePassword", STUDENT, PAGE),
				new SerfCommand("changePassword", STUDENT, PAGE),
				new SerfCommand("ChangeSomePassword", ADMINISTRATOR, PAGE),
				new SerfCommand("changeSomePassword", ADMINISTRATOR, PAGE),
				new SerfCommand("CdSetup", STUDENT, PAGE),
				new SerfCommand("cdInfo", STUDENT, PAGE),

				// syllabi, calendars, styles and translations
				new SerfCommand("ListSyllabi", ADMINISTRATOR, PAGE),
				new SerfCommand("ListSyllabus", INSTRUCTOR, PAGE),
				new SerfCommand("CreateSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("createSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSyllabus", ADMINISTRATOR, PAGE),
				new SerfCommand("ReloadSyllabi", ADMINISTRATOR, PAGE),
				new SerfCommand("ListCalendars", ADMINISTRATOR, ENDS),
				new SerfCommand("ListCalendar", INSTRUCTOR, ENDS),
				new SerfCommand("CreateCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("createCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureCalendar", ADMINISTRATOR, PAGE),
				new SerfCommand("ListStyles", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("createStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("EditStyle", INSTRUCTOR, PAGE),
				new SerfCommand("EditDefaultStyle", ADMINISTRATOR, PAGE),
				new SerfCommand("editStyle", INSTRUCTOR, PAGE),
				new SerfCommand("LoadMissingDefaultStyles", SYSTEM, PAGE),
				new SerfCommand("LoadAllDefaultStyles", SYSTEM, PAGE),
				new SerfCommand("ListTranslations", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("createTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificTranslation", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureTranslation", ADMINISTRATOR, PAGE),

				// portals, ticket offices, roles and data sources
				new SerfCommand("PortalMenu", ADMINISTRATOR, PAGE),
				new SerfCommand("ListPortals", ADMINISTRATOR, PAGE),
				new SerfCommand("CreatePortal", ADMINISTRATOR, PAGE),
				new SerfCommand("createPortal", ADMINISTRATOR, PAGE),
				new SerfCommand("DeletePortal", ADMINISTRATOR, PAGE),
				new SerfCommand("deletePortal", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigurePortal", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificPortal", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigurePortal", ADMINISTRATOR, PAGE),
				new SerfCommand("TicketingMenu", ADMINISTRATOR, PAGE),
				new SerfCommand("ListTicketOffices", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateTicketOffice", ADMINISTRATOR, PAGE),
				new SerfCommand("createTicketOffice", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteTicketOffice", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteTicketOffice", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureTicketOffice", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificTicketOffice", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureTicketOffice", ADMINISTRATOR, PAGE),
				new SerfCommand("RolesMenu", ADMINISTRATOR, PAGE),
				new SerfCommand("ListRoles", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateRole", ADMINISTRATOR, PAGE),
				new SerfCommand("createRole", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteRole", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteRole", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureRole", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificRole", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureRole", ADMINISTRATOR, PAGE),
				new SerfCommand("GiveRolePrivileges", ADMINISTRATOR, PAGE),
				new SerfCommand("GiveSpecificRolePrivileges", ADMINISTRATOR, PAGE),
				new SerfCommand("giveSpecificRolePrivileges", ADMINISTRATOR, PAGE),
				new SerfCommand("AssignRole", ADMINISTRATOR, PAGE),
				new SerfCommand("AssignRolesToUser", ADMINISTRATOR, PAGE),
				new SerfCommand("assignRolesToUser", ADMINISTRATOR, PAGE),
				new SerfCommand("DataSourcesMenu", ADMINISTRATOR, PAGE),
				new SerfCommand("ListDataSources", ADMINISTRATOR, PAGE),
				new SerfCommand("CreateDataSource", ADMINISTRATOR, PAGE),
				new SerfCommand("createDataSource", ADMINISTRATOR, PAGE),
				new SerfCommand("DeleteDataSource", ADMINISTRATOR, PAGE),
				new SerfCommand("deleteDataSource", ADMINISTRATOR, PAGE),
				new SerfCommand("ReconfigureDataSource", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureSpecificDataSource", ADMINISTRATOR, PAGE),
				new SerfCommand("reconfigureDataSource", ADMINISTRATOR, PAGE),
				new SerfCommand("ListDataSourcePermissions", ADMINISTRATOR, PAGE),
				new SerfCommand("SetDataSourcePermissions", ADMINISTRATOR, PAGE),
				new SerfCommand("AssignDataSourcePermissionsToRole", ADMINISTRATOR, PAGE),
				new SerfCommand("AssignSpecificDataSourcePermissionsToRole", ADMINISTRATOR, PAGE),
				new SerfCommand("assignSpecificDataSourcePermissionsToRole", ADMINISTRATOR, PAGE),

				// the system
				new SerfCommand("CreateTables", SYSTEM, PAGE),
				new SerfCommand("Backup", SYSTEM, PAGE),
				new SerfCommand("backupNew", SYSTEM, FLUSH),
				new SerfCommand("deleteBackup", SYSTEM, PAGE),
				new SerfCommand("Restore", SYSTEM, PAGE),
				new SerfCommand("restoreFromBackup", SYSTEM, FLUSH),
				new SerfCommand("Clean", SYSTEM, PAGE),
				new SerfCommand("clean", SYSTEM, FLUSH),
				new SerfCommand("Indexes", SYSTEM, PAGE),
				new SerfCommand("updateIndexes", SYSTEM, PAGE),
				new SerfCommand("dropIndexes", SYSTEM, PAGE),
				new SerfCommand("Locks", SYSTEM, PAGE),
				new SerfCommand("RemoveGlobalLock", SYSTEM, PAGE),
				new SerfCommand("UnlockSyllabi", SYSTEM, PAGE),
				new SerfCommand("UnlockCalendars", SYSTEM, PAGE),
				new SerfCommand("Jumpstart", SYSTEM, PAGE),
				new SerfCommand("jumpstart", SYSTEM, PAGE),
				new SerfCommand("WebsiteUpload", SYSTEM, PAGE),
				new SerfCommand("websiteUpload", SYSTEM, PAGE),
				new SerfCommand("SystemSQL", SYSTEM, PAGE),
				new SerfCommand("SystemSQLCommand", SYSTEM, PAGE),
				new SerfCommand("Trace", SYSTEM, PAGE),
				new SerfCommand("startTrace", SYSTEM, PAGE),
				new SerfCommand("stopTrace", SYSTEM, PAGE),
				new SerfCommand("inspectTrace", SYSTEM, PAGE),
				new SerfCommand("deleteTrace", SYSTEM, PAGE),
				new SerfCommand("History", SYSTEM, PAGE),
				new SerfCommand("viewHistory", SYSTEM, PAGE),
				new SerfCommand("truncateHistory", SYSTEM, PAGE),
				new SerfCommand("Console", SYSTEM, PAGE),
				new SerfCommand("MonitorMemory", SYSTEM, PAGE),
				new SerfCommand("GarbageCollect", SYSTEM, PAGE),
				new SerfCommand("MonitorThreads", SYSTEM, PAGE),
				new SerfCommand("ListStates", SYSTEM, PAGE),
				new SerfCommand("ListRecords", SYSTEM, PAGE),
				new SerfCommand("Version", SYSTEM, PAGE),
				new SerfCommand("ShutDown", SYSTEM, PAGE),
				new SerfCommand("ReallyShutDown", SYSTEM, PAGE),
			};
		}

		/// <summary>
		/// Calls the handler of a command, by the word of its row: the handler writes its page into the
		/// response body list, reading the command (userHash["Command"]) and the posted fields itself.
		/// </summary>
		private static void RunSerfCommand(string sWord, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Called with the word of a matched row or with one of the three words
			// ProcessSerfRequest makes itself. A word with no case matches nothing, and then
			// nothing is written. Most cases create a new handler object for the call.
			switch (sWord)
			{
				// the home page, a file on the server, the chatroom
				case "": SerfHomePage(userHash, responseBodyArrayList); break;
				// The whole command, starting with "/", is passed as the path of the file to
				// serve.
				case "/": new WebServerRequest().serveLocalFile((string) userHash["Command"], "", userHash, responseBodyArrayList); break;
				// Reached by any command that starts with chat in any case; the channel after it
				// stays in the command in userHash.
				case "Chat": new SerfChat().chat(userHash, responseBodyArrayList); break;

				// logon, logout, tickets and requests from outside
				case "HomePage": new LogonRequest().Exec(userHash, (HttpRequest) userHash["HttpRequest"], responseBodyArrayList); break;
				case "Logon": new Utility().VirginRequest(userHash, responseBodyArrayList); break;
				case "LogOut": new LogonRequest().Logout(userHash, responseBodyArrayList); break;
				case "Ticket": new LogonRequest().DisplayTicketForm(userHash, responseBodyArrayList); break;
				case "TicketValidation": new LogonRequest().TicketValidation(userHash, responseBodyArrayList); break;
				case "UserSelectedNameAndPassword": new LogonRequest().UserSelectedNameAndPassword(userHash, responseBodyArrayList); break;
				case "Register": new TicketOffice().Register(userHash, responseBodyArrayList); break;
				case "autoRequestLogon": new SystemRequest().autoRequestLogon(userHash, responseBodyArrayList); break;
				case "autoRequestInstructorJumpstart": new SystemRequest().autoRequestInstructorJumpstart(userHash, responseBodyArrayList); break;
				// Reached both by the Request word and by every request name in
				// c.hashRequestsRoster or c.hashRequestsJumpstartAuthor, so the handler must read
				// the actual name from the command.
				case "Request": new SystemRequest().handleRequestInUrl(userHash, responseBodyArrayList); break;
				// The only case that passes userHash["URL"] to its handler.
				case "RemoteStudentCreation": new SystemRequest().RemoteStudentCreation(userHash, (string) userHash["URL"], responseBodyArrayList); break;
				case "ProcessSearchForm": new DataSources().ProcessSearchForm(userHash, responseBodyArrayList); break;

				// levels of options
				case "SystemOptions": new Utility().DisplayHtmlSystemOptions(true, userHash, responseBodyArrayList); break;
				case "AdministratorOptions": new Utility().DisplayHtmlAdministratorOptions(true, userHash, responseBodyArrayList); break;
				case "InstructorOptions": new Utility().DisplayHtmlInstructorOptions(true, userHash, responseBodyArrayList); break;
				case "AssistantOptions": new Utility().DisplayHtmlAssistantOptions(true, userHash, responseBodyArrayList); break;
				case "StudentOptions": new Utility().DisplayHtmlStudentOptions(true, userHash, responseBodyArrayList); break;

				// the syllabus as students see it
				case "Syllabus": new Syllabus().viewSyllabus((int) ViewSyllabusType.SYLLABUS, 0, null, userHash, responseBodyArrayList); break;
				case "CurrentClass": new Syllabus().viewSyllabus((int) ViewSyllabusType.CURRENTCLASS, 0, null, userHash, responseBodyArrayList); break;
				case "BriefIndex": new Syllabus().viewSyllabus((int) ViewSyllabusType.CATEGORIES, 0, null, userHash, responseBodyArrayList); break;
				case "DetailedIndex": new Syllabus().viewSyllabus((int) ViewSyllabusType.EVENTS, 0, null, userHash, responseBodyArrayList); break;
				case "Preamble": new Syllabus().viewPreamble(userHash, responseBodyArrayList); break;
				// Event and EventID are two rows with one handler; FindSerfCommand picks EventID
				// whenever both could match, since it is longer.
				case "Event": case "EventID": new Syllabus().viewEvent(userHash, responseBodyArrayList); break;
				case "Search": new Syllabus().displaySearchSyllabusForm(userHash, responseBodyArrayList); break;
				case "searchSyllabus": new Syllabus().searchSyllabus(userHash, responseBodyArrayList); break;
				case "DoneEvent": new Syllabus().doneEvent(userHash, responseBodyArrayList); break;
				case "Gallery": new Syllabus().displayGallery(userHash, responseBodyArrayList); break;
				case "UndoEvent": new Syllabus().undoEvent(userHash, responseBodyArrayList); break;
				// Grades lists the logged-on user's own grades through Records.
				case "Grades": new Records().listPersonalGrades(userHash, responseBodyArrayList); break;

				// editing the syllabus
				case "EditSyllabus": new Syllabus().editSyllabus(SerfCommandNumber(userHash, "EditSyllabus", 0), userHash, responseBodyArrayList); break;
				case "BriefEditIndex": new Syllabus().viewSyllabus((int) ViewSyllabusType.EDITCATEGORIES, 0, null, userHash, responseBodyArrayList); break;
				case "DetailedEditIndex": new Syllabus().viewSyllabus((int) ViewSyllabusType.EDITEVENTS, 0, null, userHash, responseBodyArrayList); break;
				case "EditEvent": new Syllabus().displayEditEventForm(userHash, responseBodyArrayList); break;
				case "InsertEvent": new Syllabus().displayInsertEventForm(userHash, responseBodyArrayList); break;
				case "createEvent": new Syllabus().displayCreateEventForm(userHash, responseBodyArrayList); break;
				// DeleteEvent acts at once, with no separate form word in the table.
				case "DeleteEvent": new Syllabus().deleteEvent(userHash, responseBodyArrayList); break;
				case "MoveEvent": new Syllabus().displayMoveEventForm(userHash, responseBodyArrayList); break;
				case "moveEvent": new Syllabus().moveEvent(userHash, responseBodyArrayList); break;
				case "CopyEvent": new Syllabus().displayCopyEventForm(userHash, responseBodyArrayList); break;
				case "copyEvent": new Syllabus().copyEvent(userHash, responseBodyArrayList); break;
				case "PasteEvent": new Syllabus().pasteEvent(userHash, responseBodyArrayList); break;
				case "insertEventTitle": new Syllabus().insertEventTitle(userHash, responseBodyArrayList); break;
				case "insertEventItem": new Syllabus().insertEventItem(userHash, responseBodyArrayList); break;
				case "insertEventAssignment": new Syllabus().insertEventAssignment(userHash, responseBodyArrayList); break;
				case "insertEventMultimedia": new Syllabus().insertEventMultimedia(userHash, responseBodyArrayList); break;
				case "editEventTitle": new Syllabus().editEventTitle(userHash, responseBodyArrayList); break;
				case "editEventItem": new Syllabus().editEventItem(userHash, responseBodyArrayList); break;
				case "editEventAssignment": new Syllabus().editEventAssignment(userHash, responseBodyArrayList); break;
				case "editEventMultimedia": new Syllabus().editEventMultimedia(userHash, responseBodyArrayList); break;
				// The four module kinds share one handler; the command itself is the only thing
				// that differs between them.
				case "editEventExam": case "editEventStrand": case "editEventSurvey": case "editEventDiagnostic": new Syllabus().editEventModule(userHash, responseBodyArrayList); break;
				case "AuthorModuleMenu": new Syllabus().displayAuthorModuleMenu(userHash, responseBodyArrayList); break;
				case "AuthorTranslationMenu": new Translations().displayAuthorTranslationMenu(userHash, responseBodyArrayList); break;
				// editTranslation and editTranslationSection share displayEditTranslationForm.
				case "editTranslation": case "editTranslationSection": new Translations().displayEditTranslationForm(userHash, responseBodyArrayList); break;
				case "changeTranslationParameter": new Translations().changeTranslationParameter(userHash, responseBodyArrayList); break;

				// the course calendar and the personal calendar
				case "EditCalendar": new Calendars().editCalendar(0, userHash, responseBodyArrayList); break;
				case "InsertDate": new Calendars().displayInsertDateForm(userHash, responseBodyArrayList); break;
				case "createDate": new Calendars().displayCreateDateForm(userHash, responseBodyArrayList); break;
				case "insertDateClass": new Calendars().insertDateClass(userHash, responseBodyArrayList); break;
				case "insertDateNonClass": new Calendars().insertDateNonClass(userHash, responseBodyArrayList); break;
				case "EditDate": new Calendars().displayEditDateForm(userHash, responseBodyArrayList); break;
				case "editDateClass": new Calendars().editDateClass(userHash, responseBodyArrayList); break;
				case "editDateNonClass": new Calendars().editDateNonClass(userHash, responseBodyArrayList); break;
				case "DeleteDate": new Calendars().deleteDate(userHash, responseBodyArrayList); break;
				case "JumpstartDate": new Calendars().displayJumpstartDateForm(userHash, responseBodyArrayList); break;
				case "jumpstartClassDates": new Calendars().jumpstartClassDates(userHash, responseBodyArrayList); break;
				case "DailyCalendar": new Calendars().displayDailyCalendar(userHash, responseBodyArrayList); break;
				case "WeeklyCalendar": new Calendars().displayWeeklyCalendar(userHash, responseBodyArrayList); break;
				case "MonthlyCalendar": new Calendars().displayMonthlyCalendar(userHash, responseBodyArrayList); break;
				case "AddToPersonalCalendar": new Calendars().displayAddToPersonalCalendarForm(userHash, responseBodyArrayList); break;
				case "insertPersonalDate": new Calendars().insertPersonalDate(userHash, responseBodyArrayList); break;
				case "DeleteFromPersonalCalendar": new Calendars().displayDeleteFromPersonalCalendarForm(userHash, responseBodyArrayList); break;
				case "DeletePersonalDate": new Calendars().deletePersonalDate(userHash, responseBodyArrayList); break;
				case "EditPersonalCalendar": new Calendars().displayEditPersonalCalendarForm(userHash, responseBodyArrayList); break;
				case "EditPersonalDate": new Calendars().displayEditPersonalDateForm(userHash, responseBodyArrayList); break;

				// modules: taking them
				case "takeExam": new Exam().beginModule(c.MODULE_TYPE_EXAM, "-1", userHash, responseBodyArrayList); break;
				case "beginStrand": new Exam().beginModule(c.MODULE_TYPE_STRAND, "-1", userHash, responseBodyArrayList); break;
				case "takeSurvey": new Exam().beginModule(c.MODULE_TYPE_SURVEY, "-1", userHash, responseBodyArrayList); break;
				case "beginDiagnostic": new Exam().beginModule(c.MODULE_TYPE_DIAGNOSTIC, "-1", userHash, responseBodyArrayList); break;
				// Each of these passes its own word, so SerfReviewModule reads the number that
				// follows that exact word.
				case "reviewExam": SerfReviewModule(c.MODULE_TYPE_EXAM, "reviewExam", userHash, responseBodyArrayList); break;
				case "reviewStrand": SerfReviewModule(c.MODULE_TYPE_STRAND, "reviewStrand", userHash, responseBodyArrayList); break;
				case "reviewSurvey": SerfReviewModule(c.MODULE_TYPE_SURVEY, "reviewSurvey", userHash, responseBodyArrayList); break;
				case "reviewDiagnostic": SerfReviewModule(c.MODULE_TYPE_DIAGNOSTIC, "reviewDiagnostic", userHash, responseBodyArrayList); break;
				case "BeginNextSection": new Exam().beginNextSection(userHash, responseBodyArrayList); break;
				// AskNextItem passes c.ASK_NORMAL_QUESTION as the kind of question to ask.
				case "AskNextItem": new Exam().askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList); break;
				case "SkipItem": new Exam().skipItem(userHash, responseBodyArrayList); break;
				case "ChangeAnswers": new Exam().reviewChangeSectionAnswers(userHash, responseBodyArrayList); break;
				case "ConcludeReviewSection": new Exam().concludeReviewSection(userHash, responseBodyArrayList); break;
				// CancelModule goes to cancelModuleRerouteCommand on Exam.
				case "CancelModule": new Exam().cancelModuleRerouteCommand(userHash, responseBodyArrayList); break;
				case "ResumeModule": new Exam().resumeModule(userHash, responseBodyArrayList); break;
				case "ExamBreakout": new Exam().examBreakout(userHash, responseBodyArrayList); break;
				case "ModuleComment": new Exam().displayModuleUserCommentScreen(userHash, responseBodyArrayList); break;
				case "ReturnFromModuleToSyllabus": new Exam().returnFromModuleToSyllabus(null, userHash, responseBodyArrayList); break;

				// items: answering them
				case "Judge": new Item().judge(userHash, responseBodyArrayList); break;
				case "ChangeSurveyAnswer": new Item().changeSurveyAnswer(userHash, responseBodyArrayList); break;
				case "Slider": new Item().slider(userHash, responseBodyArrayList); break;
				case "ChangeSurveySlider": new Item().changeSurveySlider(userHash, responseBodyArrayList); break;
				case "Area": new Item().area(userHash, responseBodyArrayList); break;
				case "StrandNext": new Item().strandNext(userHash, responseBodyArrayList); break;
				case "StrandBack": new Item().strandBack(userHash, responseBodyArrayList); break;
				case "ReturnFromExternalItem": new Item().returnFromExternalItem(userHash, responseBodyArrayList); break;
				// The Purpose field is read as a number, 0 when it is missing or not a whole
				// number.
				case "UpdateDatabaseViewer": new DataSources().UpdateDatabaseViewer(FormNumber(userHash, "Purpose"), userHash, responseBodyArrayList); break;

				// modules, pools, items and diagnoses: authoring them
				case "EditModule>": new Item().editModule(null, null, null, userHash, responseBodyArrayList); break;
				// SerfEditChosenModule is an instance method, so a Utility is created to call it.
				case "editModule": new Utility().SerfEditChosenModule(userHash, responseBodyArrayList); break;
				// The delete forms answer to the word followed by > or :, and the bare word
				// deletes. For the exam the bare word is lower case, deleteExam, unlike the other
				// three, so DeleteExam followed by a digit reaches it only through the case-blind
				// pass.
				case "DeleteExam>": case "DeleteExam:": new Item().displayDeleteModuleForm(c.MODULE_TYPE_EXAM, userHash, responseBodyArrayList); break;
				case "deleteExam": new Item().deleteModule(c.MODULE_TYPE_EXAM, userHash, responseBodyArrayList); break;
				case "DeleteStrand>": case "DeleteStrand:": new Item().displayDeleteModuleForm(c.MODULE_TYPE_STRAND, userHash, responseBodyArrayList); break;
				case "DeleteStrand": new Item().deleteModule(c.MODULE_TYPE_STRAND, userHash, responseBodyArrayList); break;
				case "DeleteSurvey>": case "DeleteSurvey:": new Item().displayDeleteModuleForm(c.MODULE_TYPE_SURVEY, userHash, responseBodyArrayList); break;
				case "DeleteSurvey": new Item().deleteModule(c.MODULE_TYPE_SURVEY, userHash, responseBodyArrayList); break;
				case "DeleteDiagnostic>": case "DeleteDiagnostic:": new Item().displayDeleteModuleForm(c.MODULE_TYPE_DIAGNOSTIC, userHash, responseBodyArrayList); break;
				case "DeleteDiagnostic": new Item().deleteModule(c.MODULE_TYPE_DIAGNOSTIC, userHash, responseBodyArrayList); break;
				// DeleteSection acts directly, with no form word of its own in the table.
				case "DeleteSection": new Item().deleteSection(userHash, responseBodyArrayList); break;
				case "CreateExam": new Item().createModule(c.MODULE_TYPE_EXAM, userHash, responseBodyArrayList); break;
				case "CreateStrand": new Item().createModule(c.MODULE_TYPE_STRAND, userHash, responseBodyArrayList); break;
				case "CreateSurvey": new Item().createModule(c.MODULE_TYPE_SURVEY, userHash, responseBodyArrayList); break;
				case "CreateDiagnostic": new Item().createModule(c.MODULE_TYPE_DIAGNOSTIC, userHash, responseBodyArrayList); break;
				case "InsertSection": new Item().insertSection(userHash, responseBodyArrayList); break;
				case "changeModuleSection": new Item().changeModuleSection(userHash, responseBodyArrayList); break;
				// "MoveSection" is 11 characters, so the bare command moves the section, and any
				// longer command, with parameters after the word, shows the form.
				case "MoveSection": if (((string) userHash["Command"]).Length == 11) new Item().moveSection(userHash, responseBodyArrayList); else new Item().displayMoveSectionForm(userHash, responseBodyArrayList); break;
				case "ChangeItemEventParms": new Item().changeItemEventParms(userHash, responseBodyArrayList); break;
				case "changeExamEventParms": new Item().changeExamEventParms(userHash, responseBodyArrayList); break;
				case "CreatePool": new Item().displayCreatePoolForm(userHash, responseBodyArrayList); break;
				case "createPool": new Item().createPool(userHash, responseBodyArrayList); break;
				case "CreateItem": new Item().displayCreateItemForm(userHash, responseBodyArrayList); break;
				case "createItem": new Item().createItem(userHash, responseBodyArrayList); break;
				case "EditPool": new Item().displayEditPoolForm(userHash, responseBodyArrayList); break;
				// The lower-case editPool takes every value from the posted form and passes "0"
				// where EditPoolAtItem passes the pool position.
				case "editPool": new Item().editPool(SerfFormField(userHash, "PoolID"), "0", SerfFormField(userHash, "ModuleID"), SerfFormField(userHash, "Position"), SerfFormField(userHash, "EventID"), SerfFormField(userHash, "SyllabusID"), userHash, responseBodyArrayList); break;
				case "EditPoolID": new Item().editPoolID(userHash, responseBodyArrayList); break;
				// EditPoolAtItem parses its six values from the command through
				// SerfEditPoolAtItem.
				case "EditPoolAtItem": SerfEditPoolAtItem(userHash, responseBodyArrayList); break;
				case "changePoolTitle": new Item().changePoolTitle(userHash, responseBodyArrayList); break;
				case "DeletePool": new Item().displayDeletePoolForm(userHash, responseBodyArrayList); break;
				case "deletePool": new Item().deletePool(userHash, responseBodyArrayList); break;
				case "InsertPoolItem": new Item().displayInsertPoolItemForm(userHash, responseBodyArrayList); break;
				case "insertPoolItem": new Item().insertPoolItem(userHash, responseBodyArrayList); break;
				case "EditPoolItem": new Item().editPoolItem(userHash, responseBodyArrayList); break;
				case "DeletePoolItem": new Item().deletePoolItem(userHash, responseBodyArrayList); break;
				// The same length test as MoveSection: "MovePoolItem" is 12 characters, so the
				// bare command moves the item and a longer one shows the form.
				case "MovePoolItem": if (((string) userHash["Command"]).Length == 12) new Item().movePoolItem(userHash, responseBodyArrayList); else new Item().displayMovePoolItemForm(userHash, responseBodyArrayList); break;
				// EditItem> passes only nulls and empty strings besides userHash and the body
				// list.
				case "EditItem>": new Item().editItem(null, null, "", null, "", "", "", "", userHash, responseBodyArrayList); break;
				case "DeleteItem>": case "DeleteItem:": new Item().displayDeleteTestItemForm(userHash, responseBodyArrayList); break;
				case "DeleteItem": new Item().deleteItem(userHash, responseBodyArrayList); break;
				case "editElement": new Item().editElement(userHash, responseBodyArrayList); break;
				case "insertSpecificElement": new Item().insertSpecificElement(userHash, responseBodyArrayList); break;
				case "MoveElement": new Item().displayMoveElementForm(userHash, responseBodyArrayList); break;
				case "moveElement": new Item().moveElement(userHash, responseBodyArrayList); break;
				case "DeleteElement": new Item().deleteElement(userHash, responseBodyArrayList); break;
				case "CopyElement": new Item().displayCopyElementForm(userHash, responseBodyArrayList); break;
				case "copyElement": new Item().copyElement(userHash, responseBodyArrayList); break;
				case "PasteElement": new Item().pasteElement(userHash, responseBodyArrayList); break;
				case "CreateDiagnosis>": new Item().displayCreateDiagnosisForm(userHash, responseBodyArrayList); break;
				case "CreateDiagnosis": new Item().createDiagnosis(userHash, responseBodyArrayList); break;
				case "EditDiagnosis>": new Item().displayEditDiagnosisForm(userHash, responseBodyArrayList); break;
				case "EditThisDiagnosis": new Item().displayEditThisDiagnosisForm(userHash, responseBodyArrayList); break;
				case "EditDiagnosis": new Item().editDiagnosis(userHash, responseBodyArrayList); break;
				case "DeleteDiagnosis>": new Item().displayDeleteDiagnosisForm(userHash, responseBodyArrayList); break;
				case "DeleteDiagnosis": new Item().deleteDiagnosis(userHash, responseBodyArrayList); break;

				// grades and records
				case "ClassGrades": new Records().classGrades("", 1, 0, -1, false, userHash, responseBodyArrayList); break;
				case "QuickGrades": new Records().quickGrades(userHash, responseBodyArrayList); break;
				case "SubmitQuickGrades": new Records().submitQuickGrades(userHash, responseBodyArrayList); break;
				case "GradeEvent": new Records().displayGradeSpecificEventForm(userHash, responseBodyArrayList); break;
				// GradeAssignmentForAll passes null as the first argument.
				case "GradeAssignmentForAll": new Records().displayGradeSpecificAssignmentForm(null, userHash, responseBodyArrayList); break;
				case "SubmitGrade": new Records().submitGrade(userHash, responseBodyArrayList); break;
				// A STUDENT row, so students and every more powerful type can give it.
				case "GetSubmittedFile": new Records().getSubmittedFile(userHash, responseBodyArrayList); break;
				// displaySubmitAssignmentForm cuts the word given here off the command to find the
				// event ID and derives the post target from it. The word passed must therefore be
				// the table word exactly.
				case "SubmitWebfolio": new Records().displaySubmitAssignmentForm("SubmitWebfolio", c.EVENT_WEBFOLIO_ITEM, userHash, responseBodyArrayList); break;
				// The lower-case words receive the posts of those forms; the event type passed
				// decides how submitAssignment reads the fields.
				case "submitWebfolio": new Records().submitAssignment(c.EVENT_WEBFOLIO_ITEM, userHash, responseBodyArrayList); break;
				case "SubmitWebquery": new Records().displaySubmitAssignmentForm("SubmitWebquery", (int) eventType.WEBQUERY, userHash, responseBodyArrayList); break;
				case "submitWebquery": new Records().submitAssignment((int) eventType.WEBQUERY, userHash, responseBodyArrayList); break;
				case "SubmitFileAssignment": new Records().displaySubmitAssignmentForm("SubmitFileAssignment", (int) eventType.SUBMITFILE, userHash, responseBodyArrayList); break;
				case "submitFileAssignment": new Records().submitAssignment((int) eventType.SUBMITFILE, userHash, responseBodyArrayList); break;
				// InspectAssignments lists the logged-on student's own assignments.
				case "InspectAssignments": new Records().inspectAssignments(userHash, responseBodyArrayList); break;
				case "ListGradesFor": new Records().listGradesForIndividualStudent(userHash, responseBodyArrayList); break;
				case "InspectTracking": new Records().inspectTracking(userHash, responseBodyArrayList); break;
				case "InspectExam": new Records().inspectModule(c.MODULE_TYPE_EXAM, userHash, responseBodyArrayList); break;
				case "InspectStrand": new Records().inspectModule(c.MODULE_TYPE_STRAND, userHash, responseBodyArrayList); break;
				case "InspectSurvey": new Records().inspectSurvey(userHash, responseBodyArrayList); break;
				case "InspectDiagnostic": new Records().inspectDiagnostic(userHash, responseBodyArrayList); break;
				case "ItemAnalysis": new ItemAnalysis().processItemAnalysis(userHash, responseBodyArrayList); break;
				// ExportGrades passes the user's current course from the Course key.
				case "ExportGrades": new ImportExport().displayExportGradesForm((int) userHash["Course"], userHash, responseBodyArrayList); break;
				case "exportGrades": new ImportExport().exportGrades(userHash, responseBodyArrayList); break;

				// the course: roster, e-mail, forums, backpack
				case "ViewRoster": new Roster().viewCurrentRoster(userHash, responseBodyArrayList); break;
				case "SendEmail": new Email().displayEmailGridForInstructors(userHash, responseBodyArrayList); break;
				// EmailEveryone and EmailMoreThanOne share displayEmailEveryoneForm, told apart by
				// true and false.
				case "EmailEveryone": new Email().displayEmailEveryoneForm(true, userHash, responseBodyArrayList); break;
				case "EmailMoreThanOne": new Email().displayEmailEveryoneForm(false, userHash, responseBodyArrayList); break;
				case "emailGroup": new Email().emailGroup(userHash, responseBodyArrayList); break;
				case "EmailInstructor": new Email().displayInstructorEmailGrid(userHash, responseBodyArrayList); break;
				case "EmailAssistant": new Email().displayAssistantEmailGrid(userHash, responseBodyArrayList); break;
				case "EmailClassmate": new Email().displayClassmateEmailGrid(userHash, responseBodyArrayList); break;
				case "RegisterEmail": new Email().displayRegisterEmailForm(userHash, responseBodyArrayList); break;
				case "registerEmail": new Email().registerEmailAddress(userHash, responseBodyArrayList); break;
				case "InstructorForumMenu": new Forum().displayInstructorForumMainMenu(userHash, responseBodyArrayList); break;
				case "EnterForums": new Forum().displayEnterForumsMainMenu(userHash, responseBodyArrayList); break;
				case "EnterForum": new Forum().enterForum(userHash, responseBodyArrayList); break;
				case "EnterForumTopic": new Forum().enterForumTopic(userHash, responseBodyArrayList); break;
				case "ForumAuthorIndex": new Forum().forumAuthorIndex(userHash, responseBodyArrayList); break;
				case "ForumDateIndex": new Forum().forumDateIndex(userHash, responseBodyArrayList); break;
				case "CreateForumTopic": new Forum().displayCreateForumTopicForm(userHash, responseBodyArrayList); break;
				case "createForumTopic": new Forum().createForumTopic(userHash, responseBodyArrayList); break;
				case "RespondToForumTopic": new Forum().displayRespondToForumTopicForm(userHash, responseBodyArrayList); break;
				case "respondToForumTopic": new Forum().respondToForumTopic(userHash, responseBodyArrayList); break;
				case "EditForumMessage": new Forum().displayEditForumMessageForm(userHash, responseBodyArrayList); break;
				case "editForumMessage": new Forum().editForumMessage(userHash, responseBodyArrayList); break;
				case "DeleteForumTopic": new Forum().displayDeleteForumTopicSureForm(userHash, responseBodyArrayList); break;
				case "deleteForumTopic": new Forum().deleteForumTopic(userHash, responseBodyArrayList); break;
				case "CreateForum": new Forum().displayCreateForumForm(userHash, responseBodyArrayList); break;
				case "createForum": new Forum().createForum(userHash, responseBodyArrayList); break;
				case "DeleteForum": new Forum().displayDeleteForumForm(userHash, responseBodyArrayList); break;
				case "deleteForum": new Forum().deleteForum(userHash, responseBodyArrayList); break;
				case "RenameForum": new Forum().displayRenameForumForm(userHash, responseBodyArrayList); break;
				case "renameForumForm": new Forum().renameForumForm(userHash, responseBodyArrayList); break;
				case "renameForum": new Forum().renameForum(userHash, responseBodyArrayList); break;
				case "EditForumAccess": new Forum().displayChooseForumToEditAccessForm(userHash, responseBodyArrayList); break;
				// editForumAccess passes 0 as the first argument of displayForumAccessForm.
				case "editForumAccess": new Forum().displayForumAccessForm(0, userHash, responseBodyArrayList); break;
				case "ChangeForumAccess": new Forum().changeForumAccess(userHash, responseBodyArrayList); break;
				case "ViewBackpack": new Backpack().ViewBackpack(userHash, responseBodyArrayList); break;
				// An ENDS row, so this handler concludes its own page and the controller only
				// begins it.
				case "ViewBackpackItem": new Backpack().ViewBackpackItem(userHash, responseBodyArrayList); break;
				case "uploadToBackpack": new Backpack().displayUploadToBackpackForm(userHash, responseBodyArrayList); break;
				case "UploadToBackpack": new Backpack().UploadToBackpack(userHash, responseBodyArrayList); break;
				case "downloadToBackpack": new Backpack().displayDownloadToBackpackForm(userHash, responseBodyArrayList); break;
				case "DownloadToBackpack": new Backpack().DownloadToBackpack(userHash, responseBodyArrayList); break;
				case "CaptureFrameToBackpack": new Backpack().CaptureFrameToBackpack(userHash, responseBodyArrayList); break;
				case "InstrBackpackMenu": new Backpack().displayInstrBackpackMenu(userHash, responseBodyArrayList); break;
				case "SysBackpackMenu": new Backpack().displaySysBackpackMenu(userHash, responseBodyArrayList); break;
				// ListDatasets is also an ENDS row and concludes its own page.
				case "ListDatasets": new Backpack().listDatasets(userHash, responseBodyArrayList); break;
				case "CreateDataset": new Backpack().displayCreateDatasetForm(userHash, responseBodyArrayList); break;
				case "createDataset": new Backpack().createDataset(userHash, responseBodyArrayList); break;
				case "DeleteDataset": new Backpack().displayDeleteDatasetForm(userHash, responseBodyArrayList); break;
				case "deleteDataset": new Backpack().deleteDataset(userHash, responseBodyArrayList); break;
				case "ReconfigureDataset": new Backpack().displayReconfigureDatasetForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificDataset": new Backpack().displayReconfigureSpecificDatasetForm(userHash, responseBodyArrayList); break;
				case "reconfigureDataset": new Backpack().reconfigureDataset(userHash, responseBodyArrayList); break;
				// ListVariables is an ENDS row like ListDatasets.
				case "ListVariables": new Backpack().listVariables(userHash, responseBodyArrayList); break;
				case "CreateVariable": new Backpack().displayCreateVariableForm(userHash, responseBodyArrayList); break;
				case "createVariable": new Backpack().createVariable(userHash, responseBodyArrayList); break;
				case "DeleteVariable": new Backpack().displayDeleteVariableForm(userHash, responseBodyArrayList); break;
				case "deleteVariable": new Backpack().deleteVariable(userHash, responseBodyArrayList); break;
				case "ReconfigureVariable": new Backpack().displayReconfigureVariableForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificVariable": new Backpack().displayReconfigureSpecificVariableForm(userHash, responseBodyArrayList); break;
				case "reconfigureVariable": new Backpack().reconfigureVariable(userHash, responseBodyArrayList); break;

				// import, export and archive
				case "InstructorExport": new ImportExport().displayInstructorExportForm(userHash, responseBodyArrayList); break;
				case "exportObject": new ImportExport().exportObject(userHash, responseBodyArrayList); break;
				case "InstructorArchive": new ImportExport().displayInstructorArchiveForm(userHash, responseBodyArrayList); break;
				case "archiveObject": new ImportExport().archiveObject(userHash, responseBodyArrayList); break;
				case "ExportModuleMenu": new ImportExport().displayExportModuleMenuForm(userHash, responseBodyArrayList); break;
				case "ImportModuleMenu": new ImportExport().displayImportModuleMenuForm(userHash, responseBodyArrayList); break;
				case "importObject": new ImportExport().importObject(userHash, responseBodyArrayList); break;
				case "ExportExamination": new ImportExport().displayExportExaminationForm(userHash, responseBodyArrayList); break;
				case "ExportStrand": new ImportExport().displayExportStrandForm(userHash, responseBodyArrayList); break;
				case "ExportSurvey": new ImportExport().displayExportSurveyForm(userHash, responseBodyArrayList); break;
				case "ExportDiagnostic": new ImportExport().displayExportDiagnosticForm(userHash, responseBodyArrayList); break;
				case "exportModule": new ImportExport().exportModule(userHash, responseBodyArrayList); break;
				case "ExportItemPool": new ImportExport().displayExportItemPoolForm(userHash, responseBodyArrayList); break;
				case "exportPool": new ImportExport().exportPool(userHash, responseBodyArrayList); break;
				case "ExportTestItem": new ImportExport().displayExportTestItemForm(userHash, responseBodyArrayList); break;
				case "exportTestItem": new ImportExport().exportTestItem(userHash, responseBodyArrayList); break;
				case "ImportExamination": new ImportExport().displayImportExaminationForm(userHash, responseBodyArrayList); break;
				case "ImportStrand": new ImportExport().displayImportStrandForm(userHash, responseBodyArrayList); break;
				case "ImportSurvey": new ImportExport().displayImportSurveyForm(userHash, responseBodyArrayList); break;
				case "ImportDiagnostic": new ImportExport().displayImportDiagnosticForm(userHash, responseBodyArrayList); break;
				// A FLUSH row: the Token header goes out before this call and the controller
				// concludes the page after it.
				case "importModule": new ImportExport().importModule(userHash, responseBodyArrayList); break;
				case "ImportItemPool": new ImportExport().displayImportItemPoolForm(userHash, responseBodyArrayList); break;
				case "importPool": new ImportExport().importPool(userHash, responseBodyArrayList); break;
				case "ImportTestItem": new ImportExport().displayImportTestItemForm(userHash, responseBodyArrayList); break;
				case "importItem": new ImportExport().importItem(userHash, responseBodyArrayList); break;
				case "ExportSyllabus": new ImportExport().displayExportSyllabusForm(userHash, responseBodyArrayList); break;
				case "exportSyllabus": new ImportExport().exportSyllabus(userHash, responseBodyArrayList); break;
				case "ImportSyllabus": new ImportExport().displayImportSyllabusForm(userHash, responseBodyArrayList); break;
				// importSyllabus is a FLUSH row like the other lower-case imports of this group,
				// except importRoster.
				case "importSyllabus": new ImportExport().importSyllabus(userHash, responseBodyArrayList); break;
				case "ExportCalendar": new ImportExport().displayExportCalendarForm(userHash, responseBodyArrayList); break;
				case "exportCalendar": new ImportExport().exportCalendar(userHash, responseBodyArrayList); break;
				case "ImportCalendar": new ImportExport().displayImportCalendarForm(userHash, responseBodyArrayList); break;
				case "importCalendar": new ImportExport().importCalendar(userHash, responseBodyArrayList); break;
				case "ExportStyle": new ImportExport().displayExportStyleForm(userHash, responseBodyArrayList); break;
				case "exportStyle": new ImportExport().exportStyle(userHash, responseBodyArrayList); break;
				case "ImportStyle": new ImportExport().displayImportStyleForm(userHash, responseBodyArrayList); break;
				case "importStyle": new ImportExport().importStyle(userHash, responseBodyArrayList); break;
				case "ExportTranslation": new ImportExport().displayExportTranslationForm(userHash, responseBodyArrayList); break;
				case "exportTranslation": new ImportExport().exportTranslation(userHash, responseBodyArrayList); break;
				case "ImportTranslation": new ImportExport().displayImportTranslationForm(userHash, responseBodyArrayList); break;
				case "importTranslation": new ImportExport().importTranslation(userHash, responseBodyArrayList); break;
				case "ImportRoster": new ImportExport().displayImportRosterForm(userHash, responseBodyArrayList); break;
				// importRoster is a PAGE row, so the controller begins and concludes its page and
				// sends the header afterwards.
				case "importRoster": new ImportExport().importRoster(userHash, responseBodyArrayList); break;
				case "DropAddWizard": new ImportExport().displayDropAddWizardForm(userHash, responseBodyArrayList); break;
				case "dropAddWizard": new ImportExport().dropAddWizard(userHash, responseBodyArrayList); break;

				// courses, rooms and rosters
				case "SwitchCourse": new Course().displaySwitchCourseForm(userHash, responseBodyArrayList); break;
				case "switchCourse": new Course().switchCourse(userHash, responseBodyArrayList); break;
				case "ListCourses": new Course().listCourses(userHash, responseBodyArrayList); break;
				case "CreateCourse": new Course().displayCreateCourseForm(userHash, responseBodyArrayList); break;
				case "createCourse": new Course().createCourse(userHash, responseBodyArrayList); break;
				case "EditCourseMenu": new Course().displayEditCourseMenuForm(userHash, responseBodyArrayList); break;
				case "EditCourse": new Course().displayEditCourseForm(userHash, responseBodyArrayList); break;
				case "EditCurrentCourse": new Course().displayEditCurrentCourseForm(userHash, responseBodyArrayList); break;
				case "editCourse": new Course().editCourse(userHash, responseBodyArrayList); break;
				case "DeleteCourse": new Course().displayDeleteCourseForm(userHash, responseBodyArrayList); break;
				case "deleteCourse": new Course().deleteCourse(userHash, responseBodyArrayList); break;
				// The team teaching rows carry PRIVILEGE_TEAM_TEACHING, so a role can open them to
				// users below instructor level.
				case "TeamTeaching": new Course().displayTeamTeachingForm(userHash, responseBodyArrayList); break;
				case "addTeamTeacher": new Course().addTeamTeacher(userHash, responseBodyArrayList); break;
				case "removeTeamTeacher": new Course().removeTeamTeacher(userHash, responseBodyArrayList); break;
				case "ListRooms": new Room().listRooms(userHash, responseBodyArrayList); break;
				case "CreateRoom": new Room().displayCreateRoomForm(userHash, responseBodyArrayList); break;
				case "createRoom": new Room().createRoom(userHash, responseBodyArrayList); break;
				case "DeleteRoom": new Room().displayDeleteRoomForm(userHash, responseBodyArrayList); break;
				case "deleteRoom": new Room().deleteRoom(userHash, responseBodyArrayList); break;
				case "ListRosters": new Roster().listRosters(userHash, responseBodyArrayList); break;
				case "CreateRoster": new Roster().displayCreateRosterForm(userHash, responseBodyArrayList); break;
				case "createRoster": new Roster().createRoster(userHash, responseBodyArrayList); break;
				case "DeleteRoster": new Roster().displayDeleteRosterForm(userHash, responseBodyArrayList); break;
				case "deleteRoster": new Roster().deleteRoster(userHash, responseBodyArrayList); break;
				case "ReconfigureRoster": new Roster().displayReconfigureRosterForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificRoster": new Roster().displayReconfigureSpecificRosterForm(userHash, responseBodyArrayList); break;
				case "reconfigureRoster": new Roster().reconfigureRoster(userHash, responseBodyArrayList); break;
				// The roster rows from here down carry their own privileges, so a role can open
				// each of them to users below instructor level.
				case "AddStudentToRoster": new Roster().displayAddStudentToRosterForm(userHash, responseBodyArrayList); break;
				case "addStudentToRoster": new Roster().addStudentToRoster(userHash, responseBodyArrayList); break;
				case "DropStudentFromRoster": new Roster().displayDropStudentFromRosterForm(userHash, responseBodyArrayList); break;
				case "dropStudentFromRoster": new Roster().dropStudentFromRoster(userHash, responseBodyArrayList); break;
				case "AssignAssistantToRoster": new Roster().displayAssignAssistantToRosterForm(userHash, responseBodyArrayList); break;
				case "assignAssistantToRoster": new Roster().assignAssistantToRoster(userHash, responseBodyArrayList); break;
				case "UnassignAssistantFromRoster": new Roster().displayUnassignAssistantFromRosterForm(userHash, responseBodyArrayList); break;
				case "unassignAssistantFromRoster": new Roster().unassignAssistantFromRoster(userHash, responseBodyArrayList); break;

				// people
				case "ListAllUsers": new SystemRequest().listAllUsers(userHash, responseBodyArrayList); break;
				// ListSystemStaff is a SYSTEM row that a role holding PRIVILEGE_LIST_SYSTEM_STAFF
				// can also open.
				case "ListSystemStaff": new SystemRequest().listSystemStaff(userHash, responseBodyArrayList); break;
				case "ListAdministrators": new SystemRequest().listAdministrators(userHash, responseBodyArrayList); break;
				case "ListInstructors": new SystemRequest().listInstructors(userHash, responseBodyArrayList); break;
				case "ListAssistants": new SystemRequest().listAssistants(userHash, responseBodyArrayList); break;
				case "ListStudents": new SystemRequest().listStudents(userHash, responseBodyArrayList); break;
				case "FindUser": new SystemRequest().displayFindUserForm(userHash, responseBodyArrayList); break;
				case "findUser": new SystemRequest().findUser(userHash, responseBodyArrayList); break;
				case "CreateSystemStaff": new SystemRequest().displayCreateNewSystemStaffForm(userHash, responseBodyArrayList); break;
				// The capital words show the creation forms from SystemRequest; the lower-case
				// words are handled by CreateUser.
				case "createSystemStaff": new CreateUser().createSystemStaff(userHash, responseBodyArrayList); break;
				case "CreateAdministrator": new SystemRequest().displayCreateNewAdministratorForm(userHash, responseBodyArrayList); break;
				case "createAdministrator": new CreateUser().createAdministrator(userHash, responseBodyArrayList); break;
				case "CreateInstructor": new SystemRequest().displayCreateNewInstructorForm(userHash, responseBodyArrayList); break;
				case "createInstructor": new CreateUser().createInstructor(userHash, responseBodyArrayList); break;
				case "CreateAssistant": new SystemRequest().displayCreateNewAssistantForm(userHash, responseBodyArrayList); break;
				case "createAssistant": new CreateUser().createAssistant(userHash, responseBodyArrayList); break;
				case "CreateStudent": new SystemRequest().displayCreateNewStudentForm(userHash, responseBodyArrayList); break;
				case "createStudent": new CreateUser().createStudent(userHash, responseBodyArrayList); break;
				case "CreateAddStudentToRoster": new SystemRequest().displayCreateAddStudentToRosterForm(userHash, responseBodyArrayList); break;
				case "createAddStudentToRoster": new SystemRequest().createAddStudentToRoster(userHash, responseBodyArrayList); break;
				case "DeleteSystemStaff": new SystemRequest().deleteSystemStaffForm(userHash, responseBodyArrayList); break;
				// The delete forms come from SystemRequest and the lower-case words are handled by
				// DeleteUser.
				case "deleteSystemStaff": new DeleteUser().deleteSystemStaff(userHash, responseBodyArrayList); break;
				case "DeleteAdministrator": new SystemRequest().deleteAdministratorForm(userHash, responseBodyArrayList); break;
				case "deleteAdministrator": new DeleteUser().deleteAdministrator(userHash, responseBodyArrayList); break;
				case "DeleteInstructor": new SystemRequest().deleteInstructorForm(userHash, responseBodyArrayList); break;
				case "deleteInstructor": new DeleteUser().deleteInstructor(userHash, responseBodyArrayList); break;
				case "DeleteAssistant": new SystemRequest().deleteAssistantForm(userHash, responseBodyArrayList); break;
				case "deleteAssistant": new DeleteUser().deleteAssistant(userHash, responseBodyArrayList); break;
				case "DeleteStudent": new SystemRequest().deleteStudentForm(userHash, responseBodyArrayList); break;
				case "deleteStudent": new DeleteUser().deleteStudent(userHash, responseBodyArrayList); break;
				case "ChangePassword": new ChangePassword().displayPasswordForm(userHash, responseBodyArrayList); break;
				// changePassword and changeSomePassword share one handler, told apart by 0 and 1.
				case "changePassword": new ChangePassword().changePassword(0, userHash, responseBodyArrayList); break;
				case "ChangeSomePassword": new ChangePassword().displayChangeSomePasswordForm(userHash, responseBodyArrayList); break;
				case "changeSomePassword": new ChangePassword().changePassword(1, userHash, responseBodyArrayList); break;
				case "CdSetup": new SystemRequest().displayCDinfoForm(userHash, responseBodyArrayList); break;
				case "cdInfo": new SystemRequest().changeCDinfo(userHash, responseBodyArrayList); break;

				// syllabi, calendars, styles and translations
				case "ListSyllabi": new Syllabus().listSyllabi(userHash, responseBodyArrayList); break;
				case "ListSyllabus": new Syllabus().listSyllabus(userHash, responseBodyArrayList); break;
				case "CreateSyllabus": new Syllabus().displayCreateSyllabusForm(userHash, responseBodyArrayList); break;
				case "createSyllabus": new Syllabus().createSyllabus(userHash, responseBodyArrayList); break;
				case "DeleteSyllabus": new Syllabus().displayDeleteSyllabusForm(userHash, responseBodyArrayList); break;
				case "deleteSyllabus": new Syllabus().deleteSyllabus(userHash, responseBodyArrayList); break;
				case "ReconfigureSyllabus": new Syllabus().displayReconfigureSyllabusForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificSyllabus": new Syllabus().displayReconfigureSpecificSyllabusForm(userHash, responseBodyArrayList); break;
				case "reconfigureSyllabus": new Syllabus().reconfigureSyllabus(userHash, responseBodyArrayList); break;
				case "ReloadSyllabi": new Syllabus().reloadSyllabi(userHash, responseBodyArrayList); break;
				// ListCalendars and ListCalendar are ENDS rows and conclude their own pages.
				case "ListCalendars": new Calendars().listCalendars(userHash, responseBodyArrayList); break;
				case "ListCalendar": new Calendars().listCalendar(userHash, responseBodyArrayList); break;
				case "CreateCalendar": new Calendars().displayCreateCalendarForm(userHash, responseBodyArrayList); break;
				case "createCalendar": new Calendars().createCalendar(userHash, responseBodyArrayList); break;
				case "DeleteCalendar": new Calendars().displayDeleteCalendarForm(userHash, responseBodyArrayList); break;
				case "deleteCalendar": new Calendars().deleteCalendar(userHash, responseBodyArrayList); break;
				case "ReconfigureCalendar": new Calendars().displayReconfigureCalendarForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificCalendar": new Calendars().displayReconfigureSpecificCalendarForm(userHash, responseBodyArrayList); break;
				case "reconfigureCalendar": new Calendars().reconfigureCalendar(userHash, responseBodyArrayList); break;
				case "ListStyles": new Styles().listStyles(userHash, responseBodyArrayList); break;
				case "CreateStyle": new Styles().displayCreateStyleForm(userHash, responseBodyArrayList); break;
				case "createStyle": new Styles().createStyle(userHash, responseBodyArrayList); break;
				case "DeleteStyle": new Styles().displayDeleteStyleForm(userHash, responseBodyArrayList); break;
				case "deleteStyle": new Styles().deleteStyle(userHash, responseBodyArrayList); break;
				case "ReconfigureStyle": new Styles().displayReconfigureStyleForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificStyle": new Styles().displayReconfigureSpecificStyleForm(userHash, responseBodyArrayList); break;
				case "reconfigureStyle": new Styles().reconfigureStyle(userHash, responseBodyArrayList); break;
				// EditStyle and EditDefaultStyle share displayEditStyleForm. true is passed only
				// for EditDefaultStyle, which the table limits to administrators and above.
				case "EditStyle": new Styles().displayEditStyleForm(false, userHash, responseBodyArrayList); break;
				case "EditDefaultStyle": new Styles().displayEditStyleForm(true, userHash, responseBodyArrayList); break;
				case "editStyle": new Styles().editStyle(userHash, responseBodyArrayList); break;
				// false loads only the missing default style values; LoadAllDefaultStyles passes
				// true to overwrite existing ones.
				case "LoadMissingDefaultStyles": SerfLoadDefaultStyles(false, userHash, responseBodyArrayList); break;
				case "LoadAllDefaultStyles": SerfLoadDefaultStyles(true, userHash, responseBodyArrayList); break;
				case "ListTranslations": new Translations().listTranslations(userHash, responseBodyArrayList); break;
				case "CreateTranslation": new Translations().displayCreateTranslationForm(userHash, responseBodyArrayList); break;
				case "createTranslation": new Translations().createTranslation(userHash, responseBodyArrayList); break;
				case "DeleteTranslation": new Translations().displayDeleteTranslationForm(userHash, responseBodyArrayList); break;
				case "deleteTranslation": new Translations().deleteTranslation(userHash, responseBodyArrayList); break;
				case "ReconfigureTranslation": new Translations().displayReconfigureTranslationForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificTranslation": new Translations().displayReconfigureSpecificTranslationForm(userHash, responseBodyArrayList); break;
				case "reconfigureTranslation": new Translations().reconfigureTranslation(userHash, responseBodyArrayList); break;

				// portals, ticket offices, roles and data sources
				case "PortalMenu": new Portal().DisplayPortalMenu(userHash, responseBodyArrayList); break;
				case "ListPortals": new Portal().ListPortals(userHash, responseBodyArrayList); break;
				case "CreatePortal": new Portal().DisplayCreatePortalForm(userHash, responseBodyArrayList); break;
				case "createPortal": new Portal().CreatePortal(userHash, responseBodyArrayList); break;
				case "DeletePortal": new Portal().DisplayDeletePortalForm(userHash, responseBodyArrayList); break;
				case "deletePortal": new Portal().DeletePortal(userHash, responseBodyArrayList); break;
				case "ReconfigurePortal": new Portal().DisplayReconfigurePortalForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificPortal": new Portal().DisplayReconfigureSpecificPortalForm(userHash, responseBodyArrayList); break;
				case "reconfigurePortal": new Portal().ReconfigurePortal(userHash, responseBodyArrayList); break;
				case "TicketingMenu": new TicketOffice().DisplayTicketingMenu(userHash, responseBodyArrayList); break;
				case "ListTicketOffices": new TicketOffice().ListTicketOffices(userHash, responseBodyArrayList); break;
				case "CreateTicketOffice": new TicketOffice().DisplayCreateTicketOfficeForm(userHash, responseBodyArrayList); break;
				case "createTicketOffice": new TicketOffice().CreateTicketOffice(userHash, responseBodyArrayList); break;
				case "DeleteTicketOffice": new TicketOffice().DisplayDeleteTicketOfficeForm(userHash, responseBodyArrayList); break;
				case "deleteTicketOffice": new TicketOffice().DeleteTicketOffice(userHash, responseBodyArrayList); break;
				case "ReconfigureTicketOffice": new TicketOffice().DisplayReconfigureTicketOfficeForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificTicketOffice": new TicketOffice().DisplayReconfigureSpecificTicketOfficeForm(userHash, responseBodyArrayList); break;
				case "reconfigureTicketOffice": new TicketOffice().ReconfigureTicketOffice(userHash, responseBodyArrayList); break;
				case "RolesMenu": new Roles().DisplayRolesMenu(userHash, responseBodyArrayList); break;
				case "ListRoles": new Roles().ListRoles(userHash, responseBodyArrayList); break;
				case "CreateRole": new Roles().DisplayCreateRoleForm(userHash, responseBodyArrayList); break;
				case "createRole": new Roles().CreateRole(userHash, responseBodyArrayList); break;
				case "DeleteRole": new Roles().DisplayDeleteRoleForm(userHash, responseBodyArrayList); break;
				case "deleteRole": new Roles().DeleteRole(userHash, responseBodyArrayList); break;
				case "ReconfigureRole": new Roles().DisplayReconfigureRoleForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificRole": new Roles().DisplayReconfigureSpecificRoleForm(userHash, responseBodyArrayList); break;
				case "reconfigureRole": new Roles().ReconfigureRole(userHash, responseBodyArrayList); break;
				case "GiveRolePrivileges": new Roles().displayGiveRolePrivilegesForm(userHash, responseBodyArrayList); break;
				case "GiveSpecificRolePrivileges": new Roles().displayGiveSpecificRolePrivilegesForm(userHash, responseBodyArrayList); break;
				case "giveSpecificRolePrivileges": new Roles().GiveSpecificRolePrivileges(userHash, responseBodyArrayList); break;
				case "AssignRole": new Roles().displayAssignRoleForm(userHash, responseBodyArrayList); break;
				case "AssignRolesToUser": new Roles().displayAssignRolesToUserForm(userHash, responseBodyArrayList); break;
				case "assignRolesToUser": new Roles().AssignRolesToUser(userHash, responseBodyArrayList); break;
				case "DataSourcesMenu": new DataSources().DisplayDataSourcesMenu(userHash, responseBodyArrayList); break;
				case "ListDataSources": new DataSources().ListDataSources(userHash, responseBodyArrayList); break;
				case "CreateDataSource": new DataSources().DisplayCreateDataSourceForm(userHash, responseBodyArrayList); break;
				case "createDataSource": new DataSources().CreateDataSource(userHash, responseBodyArrayList); break;
				case "DeleteDataSource": new DataSources().DisplayDeleteDataSourceForm(userHash, responseBodyArrayList); break;
				case "deleteDataSource": new DataSources().DeleteDataSource(userHash, responseBodyArrayList); break;
				case "ReconfigureDataSource": new DataSources().DisplayReconfigureDataSourceForm(userHash, responseBodyArrayList); break;
				case "reconfigureSpecificDataSource": new DataSources().DisplayReconfigureSpecificDataSourceForm(userHash, responseBodyArrayList); break;
				case "reconfigureDataSource": new DataSources().ReconfigureDataSource(userHash, responseBodyArrayList); break;
				case "ListDataSourcePermissions": new DataSources().ListDatasourcePermissions(userHash, responseBodyArrayList); break;
				case "SetDataSourcePermissions": new DataSources().displaySetDatasourcePermissionsForm(userHash, responseBodyArrayList); break;
				case "AssignDataSourcePermissionsToRole": new DataSources().displayAssignDataSourcePermissionsToRoleForm(userHash, responseBodyArrayList); break;
				case "AssignSpecificDataSourcePermissionsToRole": new DataSources().displayAssignSpecificDataSourcePermissionsToRoleForm(userHash, responseBodyArrayList); break;
				case "assignSpecificDataSourcePermissionsToRole": new DataSources().AssignDataSourcePermissionsToRole(userHash, responseBodyArrayList); break;

				// the system
				case "CreateTables": SerfCreateTables(userHash, responseBodyArrayList); break;
				case "Backup": new SystemRequest().displayBackupForm(userHash, responseBodyArrayList); break;
				// backupNew, restoreFromBackup and clean are FLUSH rows, and backupNew passes
				// false as the first argument.
				case "backupNew": new SystemRequest().backupNew(false, userHash, responseBodyArrayList); break;
				case "deleteBackup": new SystemRequest().deleteBackup(userHash, responseBodyArrayList); break;
				case "Restore": new SystemRequest().displayRestoreForm(userHash, responseBodyArrayList); break;
				case "restoreFromBackup": new SystemRequest().restoreFromBackup(userHash, responseBodyArrayList); break;
				case "Clean": new SystemRequest().displayCleanForm(userHash, responseBodyArrayList); break;
				case "clean": new SystemRequest().clean(userHash, responseBodyArrayList); break;
				case "Indexes": new SystemRequest().displayIndexes(userHash, responseBodyArrayList); break;
				case "updateIndexes": new SystemRequest().createOrUpdateIndexes(userHash, responseBodyArrayList); break;
				case "dropIndexes": new SystemRequest().dropIndexes(userHash, responseBodyArrayList); break;
				case "Locks": new SystemRequest().displayLocks(userHash, responseBodyArrayList); break;
				// RemoveGlobalLock and the two unlock commands call methods on Utility itself.
				case "RemoveGlobalLock": new Utility().RemoveGlobalLock(userHash, responseBodyArrayList); break;
				case "UnlockSyllabi": new Utility().UnlockSyllabi(userHash, responseBodyArrayList); break;
				case "UnlockCalendars": new Utility().UnlockCalendars(userHash, responseBodyArrayList); break;
				case "Jumpstart": new SystemRequest().displayJumpstartForm(userHash, responseBodyArrayList); break;
				case "jumpstart": new SystemRequest().jumpstartAuthor(userHash, responseBodyArrayList); break;
				case "WebsiteUpload": new SystemRequest().displayWebsiteUploadForm(userHash, responseBodyArrayList); break;
				case "websiteUpload": new SystemRequest().websiteUpload(userHash, responseBodyArrayList); break;
				// SystemSQL and SystemSQLCommand are SYSTEM rows, open only to system staff.
				case "SystemSQL": new Utility().ProcessSystemSQLRequest(userHash, responseBodyArrayList); break;
				case "SystemSQLCommand": new Utility().ExecuteSystemSqlCommand(userHash, responseBodyArrayList); break;
				case "Trace": new SystemRequest().displayTraceOptions(userHash, responseBodyArrayList); break;
				case "startTrace": new SystemRequest().startTrace(userHash, responseBodyArrayList); break;
				case "stopTrace": new SystemRequest().stopTrace(userHash, responseBodyArrayList); break;
				case "inspectTrace": new SystemRequest().inspectTrace(userHash, responseBodyArrayList); break;
				case "deleteTrace": new SystemRequest().deleteTrace(userHash, responseBodyArrayList); break;
				case "History": new History().displayViewHistoryForm(userHash, responseBodyArrayList); break;
				case "viewHistory": new History().viewHistory(userHash, responseBodyArrayList); break;
				case "truncateHistory": new History().truncateHistory(userHash, responseBodyArrayList); break;
				// The only case that calls two methods: the monitor output, then the options for
				// the user's type and level.
				case "Console": new Utility().monitorConsole(userHash, responseBodyArrayList); new Utility().AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList); break;
				case "MonitorMemory": new SystemRequest().monitorMemory(userHash, responseBodyArrayList); break;
				case "GarbageCollect": new SystemRequest().garbageCollect(userHash, responseBodyArrayList); break;
				case "MonitorThreads": new Utility().monitorThreads(userHash, responseBodyArrayList); break;
				case "ListStates": new SystemRequest().listStates(userHash, responseBodyArrayList); break;
				case "ListRecords": new SystemRequest().listRecords(userHash, responseBodyArrayList); break;
				case "Version": new Utility().Version(userHash, responseBodyArrayList); break;
				// ShutDown calls shutDownPrelude and ReallyShutDown calls reallyShutDown, each a
				// SYSTEM row of its own.
				case "ShutDown": new SystemRequest().shutDownPrelude(userHash, responseBodyArrayList); break;
				case "ReallyShutDown": new SystemRequest().reallyShutDown(userHash, responseBodyArrayList); break;
			}
		}

		/// <summary>
		/// The whole number in a posted form field, or 0.
		/// </summary>
		private static int FormNumber(Hashtable userHash, string sName)
		{
			int iNumber;
			// 0 for a missing field, a field that is not a whole number, or one outside int range,
			// so callers cannot tell these from a posted 0.
			if (int.TryParse(SerfFormField(userHash, sName), out iNumber)) return iNumber;
			return 0;
		}
	}
}
