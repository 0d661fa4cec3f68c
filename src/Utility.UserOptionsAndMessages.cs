/*
 * Builds the HTML fragments of Serf pages by appending strings to a caller-supplied response-body
 * ArrayList: the options menu for a user's type and viewed level, feedback and error messages,
 * framed text, a name grid with mailto links, a dropdown filled from a database table, and the
 * text of a file. It also looks up course names and roles with SQL and appends lines to debug and
 * trace files. The per-user Hashtable carries the state these methods read, such as Type, Level,
 * the CPV list and the style parameters. The Display*Options methods overwrite Level and then call
 * AppendHtmlOptionsForUserTypeAndLevel, which places the classroom policy panels and calls
 * AppendSystemInstructorOrStudentOptions to render rows of OptionLink entries in a table. Each
 * Begin* helper only appends opening tags, so it must be paired, in nesting order, with the
 * matching Conclude* call.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Web;
using System.Web.Mail;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using Serf;

namespace Serf
{
 /// <summary>
	/// Summary description for Utility.
	/// </summary>
	public partial class Utility
	{
		  /// <summary>
		  /// Method AppendHtmlOptionsForUserTypeAndLevel
		  /// </summary>
		public void AppendHtmlOptionsForUserTypeAndLevel(bool bWhetherToPrintDivider, Hashtable userHash, bool bCenter, ArrayList responseBodyArrayList){

			// Both keys must hold boxed ints; a missing key or a value of another type makes the
			// unboxing cast throw.
			int iUserType = (int) userHash["Type"];
			int iLevel = (int) userHash["Level"];
			// Stops the viewed level from being numerically below the user's own type. For
			// example, Type 3 with Level 1 becomes Level 3, so later branches never see a level
			// under the type. Only the local copy changes; userHash keeps the stored value.
			if (iLevel < iUserType){	//	Adjust level if necessary
				iLevel = iUserType;
			}

			//Classroom Policy Variables: Arraylist describes the position and number of CPVs
			ArrayList CPVArrayList = (ArrayList) userHash["CPV"];
			// Element 0 of the CPV list is the position code and any later elements are the
			// panels, so Count > 1 means at least one panel exists. The list must not be empty.
			int CPVPosition = (int) CPVArrayList[0];


			//	Add frame for CPVs if 1) CPVposition = Above/Normally/Below, 2) CPV items exist
				//	Then set the bWhetherToPrintDivider variable to false

			if ((iUserType < 5) && (CPVPosition == c.POSITION_ITEM_SUPPRESS)){
				//Cannot suppress CPV if user is a student
					//		Change to "Above"
				CPVPosition = c.POSITION_ITEM_ABOVE;
			}

			//Check whether this call is for Course-CPVs with/without Classroom-CPVs
			if (CPVArrayList.Count > 1){
				// With panels present, Above, Normally and Suppress all emit them before the menu,
				// and the divider is then dropped. Suppress can only reach here for Type 5 and
				// above, because the rewrite above turns it into Above for lower types.
				if ((CPVPosition == c.POSITION_ITEM_ABOVE) || (CPVPosition == c.POSITION_ITEM_NORMALLY) || (CPVPosition == c.POSITION_ITEM_SUPPRESS)){
					this.AppendPanelsFromControlPanelArrayList(userHash, responseBodyArrayList);
					bWhetherToPrintDivider = false;
				}
			}

			//Display the main portion of the system options html, if allowed
			if (CPVPosition != c.POSITION_ITEM_SUPPRESS){

				// The divider and spacer appear only when the caller asked for them and no panels
				// were emitted above. The Display*Options methods pass false, and the message
				// pages pass true.
				if (bWhetherToPrintDivider){
					this.AppendHtmlDivider(3, userHash, responseBodyArrayList);
					this.AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				}

				// Types 4 and 5 get the kind-2 menu for the viewed level. Inside the callee, a
				// Type 0 or below gets only the logon entry in every branch, whatever kind is
				// asked for.
				if (iUserType >= 4){
					this.AppendSystemInstructorOrStudentOptions(2, iLevel, iUserType, userHash, bCenter, responseBodyArrayList);
				}else
					if ((iUserType < 3) && (iLevel >= 4)){	//	If human is less than an instructor, but wants to look at instructor screens
						// A Type 1 or 2 viewing level 4 or 5 sees that lower menu first. After a
						// break comes its own kind-1 menu, with iLevel set to its own type.
						this.AppendSystemInstructorOrStudentOptions(2, iLevel, iUserType, userHash, bCenter, responseBodyArrayList);
						this.AppendHtmlBreak(responseBodyArrayList);
						this.AppendSystemInstructorOrStudentOptions(1, iUserType, iUserType, userHash, bCenter, responseBodyArrayList);
					}else
						if ((iUserType < 3) && (iLevel == 3)){	//	If human is less than an instructor, but wants to look at instructor screens
							// A Type 1 or 2 viewing level 3 gets the instructor menu, then after a
							// break its own system menu at its own level.
							this.AppendSystemInstructorOrStudentOptions(3, iLevel, iUserType, userHash, bCenter, responseBodyArrayList);
							this.AppendHtmlBreak(responseBodyArrayList);
							this.AppendSystemInstructorOrStudentOptions(1, iUserType, iUserType, userHash, bCenter, responseBodyArrayList);
						}else
							if (iUserType == 3){
								// Type 3 asks for the instructor kind, and the callee falls back
								// to the student menu when iLevel is above 3.
								this.AppendSystemInstructorOrStudentOptions(3, iLevel, iUserType, userHash, bCenter, responseBodyArrayList);
							}else{
								// Remaining cases are Types 1 and 2 viewing levels 1 or 2, and
								// non-positive types.
								this.AppendSystemInstructorOrStudentOptions(1, iLevel, iUserType, userHash, bCenter, responseBodyArrayList);
							}
			}

			//Add the CPVs if there are any
			if ((CPVArrayList.Count > 1) && (CPVPosition == c.POSITION_ITEM_BELOW)){
				// Below places the panels after the menu. With Suppress at Type 5 or more the menu
				// is skipped, but the panels were already emitted at the top.
				this.AppendPanelsFromControlPanelArrayList(userHash, responseBodyArrayList);
			}

		// The menu bar and banner are appended last in every case, whatever the CPV position.
		this.AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
		this.AppendHtmlBanner(userHash,1, responseBodyArrayList);
		}

		/// <summary>
		/// Method AppendSystemInstructorOrStudentOptions writes the default control panel, the menu of
		/// options that ends most Serf pages.  iOptionsKind 1 gives the system options (system staff and
		/// administrators), 3 the instructor options and 2 the assistant and student options; iLevel is the
		/// level being viewed and iUserType the real type of the person, which decides the privileged entries.
		/// A visitor who is not logged on (iUserType 0) gets the way to log on.  Every entry is a link to a
		/// Default.aspx command that ProcessSerfRequest routes; the panel takes the Control Panel style
		/// parameters OptBorder, OptBG, OptCellSpacing and OptCellPadding, and its text OptTextColor.
		/// </summary>
		public void AppendSystemInstructorOrStudentOptions(int iOptionsKind, int iLevel, int iUserType, Hashtable userHash, bool bCenter, ArrayList responseBodyArrayList){

			// Each element becomes one line of the panel, emitted in insertion order with a break
			// after it.
			ArrayList optionsArrayList = new ArrayList();

			// A non-positive type overrides iOptionsKind. Only the logon entries appear, and the
			// account line at the end is also withheld because it requires a positive type.
			if (iUserType <= 0){
				optionsArrayList.Add(OptionLink("Logon", "Log On") + " | " + OptionLink("Ticket", "Cash In a Ticket"));
			}else if (iOptionsKind == 1){
				// Only Type 1 gets the System Staff segments in People, Create and Delete. For a
				// Type 2 the People line starts "All Users | Administrators | ...".
				optionsArrayList.Add("<b>People:</b> " + OptionLink("ListAllUsers", "All Users") + " | " + (iUserType == 1 ? OptionLink("ListSystemStaff", "System Staff") + " | " : "") + OptionLink("ListAdministrators", "Administrators") + " | " + OptionLink("ListInstructors", "Instructors") + " | " + OptionLink("ListAssistants", "Assistants") + " | " + OptionLink("ListStudents", "Students") + " | " + OptionLink("FindUser", "Find a User") + " | " + OptionLink("ChangeSomePassword", "Change a Password"));
				optionsArrayList.Add("<b>Create:</b> " + (iUserType == 1 ? OptionLink("CreateSystemStaff", "System Staff") + " | " : "") + OptionLink("CreateAdministrator", "Administrator") + " | " + OptionLink("CreateInstructor", "Instructor") + " | " + OptionLink("CreateAssistant", "Assistant") + " | " + OptionLink("CreateStudent", "Student") + " | " + OptionLink("CreateAddStudentToRoster", "Student into a Roster"));
				optionsArrayList.Add("<b>Delete:</b> " + (iUserType == 1 ? OptionLink("DeleteSystemStaff", "System Staff") + " | " : "") + OptionLink("DeleteAdministrator", "Administrator") + " | " + OptionLink("DeleteInstructor", "Instructor") + " | " + OptionLink("DeleteAssistant", "Assistant") + " | " + OptionLink("DeleteStudent", "Student"));
				optionsArrayList.Add("<b>Courses:</b> " + OptionLink("ListCourses", "List") + " | " + OptionLink("CreateCourse", "Create") + " | " + OptionLink("EditCourseMenu", "Edit") + " | " + OptionLink("DeleteCourse", "Delete") + " | " + OptionLink("TeamTeaching", "Team Teaching") + " | " + OptionLink("SwitchCourse", "Switch"));
				optionsArrayList.Add("<b>Rooms:</b> " + OptionLink("ListRooms", "List") + " | " + OptionLink("CreateRoom", "Create") + " | " + OptionLink("DeleteRoom", "Delete"));
				optionsArrayList.Add("<b>Rosters:</b> " + OptionLink("ListRosters", "List") + " | " + OptionLink("CreateRoster", "Create") + " | " + OptionLink("ReconfigureRoster", "Reconfigure") + " | " + OptionLink("DeleteRoster", "Delete") + " | " + OptionLink("AddStudentToRoster", "Add Student") + " | " + OptionLink("DropStudentFromRoster", "Drop Student") + " | " + OptionLink("AssignAssistantToRoster", "Assign Assistant") + " | " + OptionLink("UnassignAssistantFromRoster", "Unassign Assistant") + " | " + OptionLink("ImportRoster", "Import") + " | " + OptionLink("DropAddWizard", "Drop/Add Wizard"));
				optionsArrayList.Add("<b>Syllabi:</b> " + OptionLink("ListSyllabi", "List") + " | " + OptionLink("CreateSyllabus", "Create") + " | " + OptionLink("ReconfigureSyllabus", "Reconfigure") + " | " + OptionLink("DeleteSyllabus", "Delete") + " | " + OptionLink("ImportSyllabus", "Import") + " | " + OptionLink("ExportSyllabus", "Export") + " | " + OptionLink("ReloadSyllabi", "Reload"));
				optionsArrayList.Add("<b>Calendars:</b> " + OptionLink("ListCalendars", "List") + " | " + OptionLink("CreateCalendar", "Create") + " | " + OptionLink("ReconfigureCalendar", "Reconfigure") + " | " + OptionLink("DeleteCalendar", "Delete") + " | " + OptionLink("ImportCalendar", "Import") + " | " + OptionLink("ExportCalendar", "Export"));
				optionsArrayList.Add("<b>Styles:</b> " + OptionLink("ListStyles", "List") + " | " + OptionLink("CreateStyle", "Create") + " | " + OptionLink("ReconfigureStyle", "Reconfigure") + " | " + OptionLink("DeleteStyle", "Delete") + " | " + OptionLink("EditDefaultStyle", "Edit the Default Style") + " | " + OptionLink("ImportStyle", "Import") + " | " + OptionLink("ExportStyle", "Export"));
				optionsArrayList.Add("<b>Translations:</b> " + OptionLink("ListTranslations", "List") + " | " + OptionLink("CreateTranslation", "Create") + " | " + OptionLink("ReconfigureTranslation", "Reconfigure") + " | " + OptionLink("DeleteTranslation", "Delete") + " | " + OptionLink("AuthorTranslationMenu", "Edit") + " | " + OptionLink("ImportTranslation", "Import") + " | " + OptionLink("ExportTranslation", "Export"));
				optionsArrayList.Add("<b>Services:</b> " + OptionLink("PortalMenu", "Portals") + " | " + OptionLink("TicketingMenu", "Ticket Offices") + " | " + OptionLink("RolesMenu", "Roles") + " | " + OptionLink("DataSourcesMenu", "Data Sources") + " | " + OptionLink("SysBackpackMenu", "Backpacks"));
				// The System and Monitor rows are added only for Type 1.
				if (iUserType == 1){
					optionsArrayList.Add("<b>System:</b> " + OptionLink("Backup", "Backup") + " | " + OptionLink("Restore", "Restore") + " | " + OptionLink("Clean", "Clean") + " | " + OptionLink("Indexes", "Indexes") + " | " + OptionLink("Locks", "Locks") + " | " + OptionLink("Jumpstart", "Jumpstart") + " | " + OptionLink("WebsiteUpload", "Website Upload") + " | " + OptionLink("SystemSQL", "SQL") + " | " + OptionLink("CreateTables", "Create Tables") + " | " + OptionLink("LoadMissingDefaultStyles", "Default Styles") + " | " + OptionLink("ShutDown", "Shut Down"));
					optionsArrayList.Add("<b>Monitor:</b> " + OptionLink("Console", "Console") + " | " + OptionLink("Trace", "Trace") + " | " + OptionLink("History", "History") + " | " + OptionLink("MonitorMemory", "Memory") + " | " + OptionLink("MonitorThreads", "Threads") + " | " + OptionLink("ListStates", "States") + " | " + OptionLink("ListRecords", "Records") + " | " + OptionLink("Version", "Version"));
				}
				// The Levels row leaves out the level already shown: no System link at iLevel 1,
				// and no Administrator link at iLevel 2. A Type 2 at level 2 therefore sees
				// "Instructor | Student".
				optionsArrayList.Add("<b>Levels:</b> " + (iUserType == 1 && iLevel != 1 ? OptionLink("SystemOptions", "System") + " | " : "") + (iLevel != 2 ? OptionLink("AdministratorOptions", "Administrator") + " | " : "") + OptionLink("InstructorOptions", "Instructor") + " | " + OptionLink("StudentOptions", "Student"));
			}else if (iOptionsKind == 3 && iLevel <= 3){
				// Kind 3 gives the instructor menu only while iLevel is 3 or less; at level 4 or 5
				// it falls to the student menu below. The Translations link appears only when
				// c.bActivateTranslations is set.
				optionsArrayList.Add("<b>Syllabus:</b> " + OptionLink("EditSyllabus", "Edit") + " | " + OptionLink("BriefEditIndex", "Brief Index") + " | " + OptionLink("DetailedEditIndex", "Detailed Index") + " | " + OptionLink("AuthorModuleMenu", "Modules") + (c.bActivateTranslations ? " | " + OptionLink("AuthorTranslationMenu", "Translations") : "") + " | " + OptionLink("Syllabus", "View") + " | " + OptionLink("CurrentClass", "Current Class"));
				optionsArrayList.Add("<b>Course:</b> " + OptionLink("EditCalendar", "Calendar") + " | " + OptionLink("EditCurrentCourse", "Course") + " | " + OptionLink("EditStyle", "Style") + " | " + OptionLink("TeamTeaching", "Team Teaching") + " | " + OptionLink("InstrBackpackMenu", "Backpacks") + " | " + OptionLink("InstructorForumMenu", "Forums"));
				optionsArrayList.Add("<b>Students:</b> " + OptionLink("ViewRoster", "Roster") + " | " + OptionLink("AddStudentToRoster", "Add") + " | " + OptionLink("DropStudentFromRoster", "Drop") + " | " + OptionLink("DropAddWizard", "Drop/Add Wizard") + " | " + OptionLink("AssignAssistantToRoster", "Assign Assistant") + " | " + OptionLink("UnassignAssistantFromRoster", "Unassign Assistant") + " | " + OptionLink("SendEmail", "E-Mail"));
				optionsArrayList.Add("<b>Grades:</b> " + OptionLink("ClassGrades", "Gradebook") + " | " + OptionLink("QuickGrades", "Quick Grades") + " | " + OptionLink("ExportGrades", "Export"));
				optionsArrayList.Add("<b>Files:</b> " + OptionLink("InstructorExport", "Export") + " | " + OptionLink("InstructorArchive", "Archive") + " | " + OptionLink("ExportModuleMenu", "Export Modules") + " | " + OptionLink("ImportModuleMenu", "Import Modules"));
				// Type 1 gets a System link to SystemOptions, and Type 2 gets one labelled System
				// that goes to AdministratorOptions. Type 3 sees only the Student link.
				optionsArrayList.Add("<b>Levels:</b> " + (iUserType <= 2 ? OptionLink(iUserType == 1 ? "SystemOptions" : "AdministratorOptions", "System") + " | " : "") + OptionLink("StudentOptions", "Student"));
			}else{
				// The student and assistant menu is reached for kind 2, for kind 3 above level 3,
				// and for any other kind value.
				optionsArrayList.Add("<b>Syllabus:</b> " + OptionLink("Syllabus", "Syllabus") + " | " + OptionLink("CurrentClass", "Current Class") + " | " + OptionLink("BriefIndex", "Brief Index") + " | " + OptionLink("DetailedIndex", "Detailed Index") + " | " + OptionLink("Preamble", "Preamble") + " | " + OptionLink("Search", "Search") + " | " + OptionLink("Grades", "Grades"));
				optionsArrayList.Add("<b>Calendar:</b> " + OptionLink("DailyCalendar", "Daily") + " | " + OptionLink("WeeklyCalendar", "Weekly") + " | " + OptionLink("MonthlyCalendar", "Monthly") + " | " + OptionLink("AddToPersonalCalendar", "Add Event") + " | " + OptionLink("DeleteFromPersonalCalendar", "Delete Event") + " | " + OptionLink("EditPersonalCalendar", "Change Event"));
				optionsArrayList.Add("<b>E-Mail:</b> " + OptionLink("EmailInstructor", "Instructor") + " | " + OptionLink("EmailAssistant", "Assistant") + " | " + OptionLink("EmailClassmate", "Classmate") + " | " + OptionLink("RegisterEmail", "Register"));
				// The Assisting row is shown for Type 4 and below, so Type 5 never sees the
				// gradebook and roster links.
				if (iUserType <= 4){
					optionsArrayList.Add("<b>Assisting:</b> " + OptionLink("ClassGrades", "Gradebook") + " | " + OptionLink("ViewRoster", "Roster"));
				}
				optionsArrayList.Add("<b>Course:</b> " + OptionLink("EnterForums", "Forums") + " | " + OptionLink("ViewBackpack", "Backpack"));
				// The Levels row here is built only for Type 3 and below, letting staff return to
				// their own menus from the student view.
				if (iUserType <= 3){
					optionsArrayList.Add("<b>Levels:</b> " + (iUserType <= 2 ? OptionLink(iUserType == 1 ? "SystemOptions" : "AdministratorOptions", "System") + " | " : "") + OptionLink("InstructorOptions", "Instructor"));
				}
			}
			// The account line closes every menu for any logged-on type.
			if (iUserType > 0){
				optionsArrayList.Add(OptionLink("SwitchCourse", "Switch Courses") + " | " + OptionLink("ChangePassword", "Password") + " | " + OptionLink("CdSetup", "CD-ROM Setup") + " | " + OptionLink("LogOut", "Log Out"));
			}

			// The defaults are border 0, spacing 0 and padding 6, used when the style values are
			// absent.
			int iBorder = 0;
			int iCellSpacing = 0;
			int iCellPadding = 6;
			string sOptBorder = (string) userHash["OptBorder"];
			string sOptCellSpacing = (string) userHash["OptCellSpacing"];
			string sOptCellPadding = (string) userHash["OptCellPadding"];
			// int.TryParse sets its output to 0 when parsing fails. Non-numeric OptBorder or
			// OptCellSpacing therefore yields 0, the same as the default.
			if (sOptBorder != null) int.TryParse(sOptBorder, out iBorder);
			if (sOptCellSpacing != null) int.TryParse(sOptCellSpacing, out iCellSpacing);
			// An empty OptCellPadding keeps the default of 6, but non-numeric text overwrites it
			// with 0 because TryParse still writes its output.
			if (sOptCellPadding != null && sOptCellPadding.Length > 0) int.TryParse(sOptCellPadding, out iCellPadding);
			string sOptBG = (string) userHash["OptBG"];
			// A missing OptBG becomes an empty string passed as the table fill.
			if (sOptBG == null) sOptBG = "";

			// The whole menu sits in one row and one cell, opened and closed in the matching order
			// below.
			this.BeginHtmlSizedTable(bCenter, iBorder, iCellSpacing, iCellPadding, 0, "", sOptBG, responseBodyArrayList);
			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			for (int i = 0; i < optionsArrayList.Count; i++){
				// Entries are passed as ready HTML, since each already contains anchor and bold
				// tags.
				this.AppendHtmlText("", c.CONTROLSTEXTCOLOR, userHash, (string) optionsArrayList[i], false, responseBodyArrayList);
				this.AppendHtmlBreak(responseBodyArrayList);
			}
			this.ConcludeHtmlTableCell(responseBodyArrayList);
			this.ConcludeHtmlTableRow(responseBodyArrayList);
			this.ConcludeHtmlTable(responseBodyArrayList, bCenter);
		}

		/// <summary>
		/// Method OptionLink returns one entry of the options menu: a link to Default.aspx?sCommand.
		/// </summary>
		private string OptionLink(string sCommand, string sText){
			return "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + sCommand + "\">" + sText + "</a>";
		}


		public void DisplayHtmlSystemOptions(bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList){

			// Hashtable.Add throws when the key already exists, so the old Level is removed first;
			// Remove on a missing key does nothing. The new Level stays in userHash after this
			// call, so later code in the same request sees it.
			userHash.Remove("Level");
			// Level 1 is only a request. AppendHtmlOptionsForUserTypeAndLevel raises its local
			// copy to the user's type, so a Type 2 calling this sees the administrator menu while
			// userHash still holds 1.
			userHash.Add("Level", 1);
			this.AppendHtmlHeading("Serf System Options", bCenter, false, 2, userHash, responseBodyArrayList);
			// The heading uses the caller's bCenter, but the menu uses c.bCenteringDueToSidebar.
			// The divider is suppressed because a heading directly precedes the menu.
			this.AppendHtmlOptionsForUserTypeAndLevel(false, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			
		}
		/// <summary>
		/// Same sequence with Level 2, which a Type 1 keeps and any higher type has raised to its
		/// own type.
		/// </summary>
		public void DisplayHtmlAdministratorOptions(bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList){

			userHash.Remove("Level");
			userHash.Add("Level", 2);
			this.AppendHtmlHeading("Serf Administrator Options", bCenter, false, 2, userHash, responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(false, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		/// <summary>
		/// Same sequence with Level 3. For Types 1 and 2 this shows the instructor menu followed by
		/// their own system menu.
		/// </summary>
		public void DisplayHtmlInstructorOptions(bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList){

			userHash.Remove("Level");
			userHash.Add("Level", 3);

			this.AppendHtmlHeading("Serf Instructor Options", bCenter, false, 2, userHash, responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(false, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		/// <summary>
		/// Same sequence with Level 4. Types 1 and 2 then see the student-kind menu plus their own
		/// system menu.
		/// </summary>
		public void DisplayHtmlAssistantOptions(bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList){

			userHash.Remove("Level");
			userHash.Add("Level", 4);
			this.AppendHtmlHeading("Serf Assistant Options", bCenter, false, 2, userHash, responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(false, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Method DisplayHtmlStudentOptions
		/// </summary>
		public void DisplayHtmlStudentOptions(bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList){

			// Level 5 is the highest number used here, so no type raises it. Every type therefore
			// gets the student-kind view, with staff also getting their own menu beneath.
			userHash.Remove("Level");
			userHash.Add("Level", 5);

			this.AppendHtmlHeading("Serf Student Options", bCenter, false, 2, userHash, responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(false, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Method AppendHtmlAlreadyRunningWarning
		/// </summary>
		public void AppendHtmlAlreadyRunningWarning(string sAlreadyRunningAtURL, bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList){

			// The heading and frame are always centered, while the message paragraphs follow
			// bCenter. The URL is appended as given between the fixed sentences.
			this.AppendHtmlHeading("Logon In Use Warning", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Someone used your logon at the following location without logging out:<p>", bCenter, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sAlreadyRunningAtURL, bCenter, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>Unless you just moved here from that location, there's a security problem,", bCenter, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and you should report this to your instructor or Serf administrator.<p>", bCenter, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf has invalidated the other logon, and you may now proceed to use it here.<p>", bCenter, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);
			// Ends with a divider between breaks and no options menu, unlike the feedback and
			// not-connected pages.
			this.AppendHtmlDivider(3, userHash, responseBodyArrayList);
			this.AppendHtmlBreak(responseBodyArrayList);
		}


		  /// <summary>
		  /// Method GetFullNameOfCourse
		  /// </summary>
		  public string GetFullNameOfCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList){

			  string sPrefix = "";
			  string sSuffix = "";
			  string sSect = "";
			  string sTerm = "";
			  string sTitle = "";
			
			  // The course id is an int, so the query text is just the number appended to the
			  // clause.
			  string sQuery = "select * from Courses where CourseID = " + iCourseID;
			  			
			  SqlDataReader reader = SubmitSqlExecuteReader(sQuery, true, userHash);
			  // A null reader gives an empty name rather than a partial one.
			  if (reader == null){
				  return "";
			  }
			
			  // Only the first row is read. With no row, every part stays empty and the result is
			  // "---: ".
			  if (reader.Read()){
				  sPrefix = Convert.ToString(reader["Prefix"]);
				  sSuffix = Convert.ToString(reader["Suffix"]);
				  sSect = Convert.ToString(reader["Sect"]);
				  sTerm = Convert.ToString(reader["Term"]);
				  sTitle = Convert.ToString(reader["Title"]);
			  }
			  reader.Close();
			
			  // Each part is decoded separately and joined as Prefix-Suffix-Sect-Term: Title. For
			  // example, ENG, 101, 02, F1 and Writing give "ENG-101-02-F1: Writing".
			  // Convert.ToString turns a DBNull column into an empty part.
			  string sCourseFullName = ConvertHtmlHexCodesToChars(sPrefix, false) + "-" + ConvertHtmlHexCodesToChars(sSuffix, false) + "-" + ConvertHtmlHexCodesToChars(sSect, false) + "-" + ConvertHtmlHexCodesToChars(sTerm, false) + ": " + ConvertHtmlHexCodesToChars(sTitle, false);

			  return sCourseFullName;
		  }

		  /// <summary>
		  /// Method AppendHtmlTotalFeedbackMessage
		  /// </summary>
		  public void AppendHtmlTotalFeedbackMessage(string sHeading, string s1, string s2, string s3, string s4, Hashtable userHash, ArrayList responseBodyArrayList){

			  this.AppendHtmlHeading(sHeading, true, false, 2, userHash, responseBodyArrayList);

			  this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			  // s1 is always written. s2 to s4 are written only when non-empty, and none may be
			  // null because CompareTo is called on them.
			  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s1, true, responseBodyArrayList);
			  if (s2.CompareTo("") != 0){
				  this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s2, true, responseBodyArrayList);
			  }
			  if (s3.CompareTo("") != 0){
				  this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s3, true, responseBodyArrayList);
			  }
			  if (s4.CompareTo("") != 0){
				  this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s4, true, responseBodyArrayList);
			  }

			  this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			  this.AppendHtmlBreak(responseBodyArrayList);

			  // The options menu follows with the divider allowed, so it is separated from the
			  // message unless panels are placed above it.
			  this.AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		  }


		/// <summary>
		/// Method AppendHtmlFile.
		/// </summary>
		public void AppendHtmlFile(string sCompleteFilename, bool bReplaceSpecial, bool bReportNotFoundError, Hashtable userHash, ArrayList responseBodyArrayList){

			string sError = "";


		   StreamReader stream = null;
		   try{
			   // Only IOException and its subclasses, such as a missing file or directory, are
			   // caught here; other exception types reach the caller. The user sees the message
			   // only when bReportNotFoundError is set, but the exception text is always sent to
			   // the monitor table.
			   stream = new StreamReader (sCompleteFilename);
		   }catch (IOException e){
			   if (bReportNotFoundError){
				   sError = "*** Error:  could not open the file " + sCompleteFilename + ".  Please report this error to your instructor or to your Serf system staff.";
				   this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sError, false, responseBodyArrayList);
			   }

				sError = e.ToString();
				AppendToSerfMonitorTable(sError);

				return;
		   }




		   string sLine = "";
		   string sLineToEmit = null;
		   int cInTicker = 0;
		   int iLineLengthSinceBreak = 0;
		   int cIn = 0;
		   bool bAtEOF = false;

		   // The file is read one character at a time. Text is flushed as chunks at line ends, at
		   // wrap points, and once more after the loop.
		   while (! bAtEOF){
			  cInTicker++;
			  iLineLengthSinceBreak++;

			  try{
				  // StreamReader.Read returns -1 at end of file, which ends the loop without
				  // appending that value.
				  cIn = stream.Read();
				  if (cIn == -1){
					  bAtEOF = true;
				  }
			  }catch (IOException e){
				  // A read error ends the loop like end of file, and any text already collected is
				  // still flushed after the loop.
				  bAtEOF = true;

				  sError = e.ToString();
				  AppendToSerfMonitorTable(sError);
			  }
			
			  if (! bAtEOF){
				  // CR or LF flushes the pending text. In a CRLF pair the second character finds
				  // an empty buffer and emits nothing, so blank lines produce no output.
				  if ((cIn == 13) || (cIn == 10)){
					  if (sLine.Length > 0){
						  if (bReplaceSpecial){
							  sLineToEmit = ReplaceSerfSpecialCodesInText(sLine.ToString(), userHash, responseBodyArrayList);
						  }else{
							  sLineToEmit = sLine.ToString();
						  }
						  this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLineToEmit, false, responseBodyArrayList);
						  sLine = "";
						  iLineLengthSinceBreak = 0;
					  }
				  }else{
					  sLine += (char) cIn;
					  // By operator precedence, this splits after more than 72 characters at a
					  // space, or unconditionally at 256. A 300-character line with no spaces at
					  // the start of the file comes out as 256 characters, then 44 at its line
					  // end. The space stays at the end of the chunk.
					  if ((iLineLengthSinceBreak > 72) && (cIn == 32) || (iLineLengthSinceBreak == 256)){
						  if (bReplaceSpecial){
							  // Special codes are replaced chunk by chunk, so replacement sees
							  // only the text of the current chunk.
							  sLineToEmit = ReplaceSerfSpecialCodesInText(sLine.ToString(), userHash, responseBodyArrayList);
						  }else{
							  sLineToEmit = sLine.ToString();
						  }
						  this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLineToEmit, false, responseBodyArrayList);
						  sLine = "";
						  iLineLengthSinceBreak = 0;
					  }
				  }
			  }

		   }

		   // This flushes a last line that has no newline after it.
		   if (sLine.Length > 0){
			   if (bReplaceSpecial){
			       sLineToEmit = ReplaceSerfSpecialCodesInText(sLine.ToString(), userHash, responseBodyArrayList);
				   }else{
			       sLineToEmit = sLine.ToString();
			   }
				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLineToEmit, false, responseBodyArrayList);
		   }

		   try{
			   // An error on close is logged only; the output already appended stands.
			   stream.Close();
		   }catch (IOException e){
				sError = e.ToString();
				AppendToSerfMonitorTable(sError);
		   }
		}
	    
		/// <summary>
		/// Method BeginHtmlGenericFieldFrame
		/// </summary>
		public void BeginHtmlGenericFieldFrame(bool bCenter, string sWidth, int iColCellPadding, Hashtable userHash, ArrayList responseBodyArrayList){

			// When FillColor2 is missing, the default fill ffeedd is used. The frame is a bordered
			// one-row, one-cell table, which ConcludeHtmlGenericFieldFrame must close.
			string sFillColor2 = (string) userHash["FillColor2"];
			if (sFillColor2 == null){
				sFillColor2 = "ffeedd";
			}

			this.BeginHtmlSizedTable(bCenter, 1, 0, iColCellPadding, 0, sWidth, sFillColor2, responseBodyArrayList);
			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		}
		
		/// <summary>
		/// Method ConcludeHtmlGenericFieldFrame
		/// </summary>
		public void ConcludeHtmlGenericFieldFrame(bool bCenter, ArrayList responseBodyArrayList){

			string sResponseBody = "";

			// This closes the cell, row and table opened by BeginHtmlGenericFieldFrame. It adds
			// </center> only when bCenter is set, and the callers here pass true to both halves.
			sResponseBody += "</td></tr></table>";
			if (bCenter){
				sResponseBody += "</center>";
			}

			responseBodyArrayList.Add(sResponseBody);
		}

		/// <summary>
		/// Method BeginHtmlColoredFieldFrame
		/// </summary>
		public void BeginHtmlColoredFieldFrame(bool bCenter, string sWidth, int iColCellPadding, string sColor, Hashtable userHash, ArrayList responseBodyArrayList){

			// Opens a bordered one-row, one-cell table filled with sColor, with true passed for
			// centering and padding 7. ConcludeHtmlColoredFieldFrame closes it.
			this.BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sColor, responseBodyArrayList);
			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		}

		/// <summary>
		/// Method ConcludeHtmlColoredFieldFrame
		/// </summary>
		public void ConcludeHtmlColoredFieldFrame(bool bCenter, ArrayList responseBodyArrayList){

			string sResponseBody = "";

			sResponseBody += "</td></tr></table>";
			if (bCenter){
				sResponseBody += "</center>";
			}

			responseBodyArrayList.Add(sResponseBody);
		}
	
	/// <summary>
	/// Method DisplayHtmlNameLinkGrid
	/// </summary>
	public void DisplayHtmlNameLinkGrid(int iDisplayCheckBoxes, ArrayList nameArrayList, ArrayList linkArrayList, string sMailtoKind, Hashtable userHash, ArrayList responseBodyArrayList){

		string sName = "";
		string sMailtoLink = "";
		string sCell = "";

		// Column style values that are present and non-empty are parsed with Convert.ToInt32,
		// which throws on non-numeric text; missing or empty values give 0.
		string sColBorder = (string) userHash["ColBorder"];
		int iColBorder = 0;
		if ((sColBorder != null) && (sColBorder.CompareTo("") != 0)){
			iColBorder = Convert.ToInt32(sColBorder);
		}
		string sColCellSpacing = (string) userHash["ColCellSpacing"];
		int iColCellSpacing = 0;
		if ((sColCellSpacing != null) && (sColCellSpacing.CompareTo("") != 0)){
			iColCellSpacing = Convert.ToInt32(sColCellSpacing);
		}
		string sColCellPadding = (string) userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0)){
			iColCellPadding = Convert.ToInt32(sColCellPadding);
		}

		string sFillColor2 = (string) userHash["FillColor2"];

		// An empty name list emits nothing, not even an empty table.
		int iTotal = nameArrayList.Count;
		if (iTotal == 0){
			return;
		}
		// The grid has at most four columns, and fewer when there are fewer names.
		int nCols = 4;
		if (iTotal < nCols){
			nCols = iTotal;
		}
		int iTotalRemaining = 0;
		// Repeated subtraction leaves iTotal modulo nCols in iActualTotal.
		int iActualTotal = iTotal;
		while (iActualTotal >= nCols){
			iActualTotal -= nCols;
		}

		// Adding nCols when there is a remainder makes the division below round up. Ten names with
		// four columns give (10 + 4) / 4 = 3 rows.
		if (iActualTotal != 0){
			iTotalRemaining = iTotal + nCols;
		}else{
			iTotalRemaining = iTotal;
		}

		int nRows = iTotalRemaining / nCols;
		if (iTotal - nRows * nCols == nRows){
			//We're at the edge, and would otherwise end up with a single overflow item
			//Instead, make one fewer columns, so there are no single-item overflows
			nCols--;
		}

		// Drops columns while the empty cells would fill a whole column. Five names start at 4x2
		// with 3 empty cells (3 >= 2), so they become 3x2 with 1 empty cell.
		while ((nCols * nRows - iTotal) >= nRows){
			nCols--;
		}


		int i = 0;
		// Each column counts as 150 wide, and the quoted total is passed as the width; three
		// columns give "450".
		int hwd = 150;
		int awd = nCols * hwd;
		string sWidth = "\"" + awd.ToString() + "\"";

		int cMailtoNonblank = 0;
		string sBatchMailtoLink = "mailto:";
		string sBatchOutlookExpressMailtoLink = "mailto:";

		this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, nCols, sWidth, sFillColor2, responseBodyArrayList);

		int r = 0;
		int col = 0;
		for (r=0; r<nRows; r++){
			this.BeginHtmlTableRow(responseBodyArrayList);

			for (col=0; col<nCols; col++){
				this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", "");
	
				// The order is column-major, so names run down each column. With five names in two
				// rows, row 0 shows items 0, 2 and 4, and row 1 shows items 1 and 3 and a blank.
				i = r + col*nRows;
				if (i < iTotal){
					sName = (string) nameArrayList[i];
					sName = ConvertHtmlHexCodesToChars(sName, false);
					// linkArrayList must be at least as long as nameArrayList and hold strings. An
					// empty link shows the name as plain text.
					sMailtoLink = (string) linkArrayList[i];

					if (sMailtoLink.CompareTo("") != 0){
						sCell = "<a href=\"mailto:" + sMailtoLink + "\">" + sName + "</a>";

						if (cMailtoNonblank > 0){
							sBatchMailtoLink += ",";
							sBatchOutlookExpressMailtoLink += ";";
						}
						sBatchMailtoLink += sMailtoLink;
						sBatchOutlookExpressMailtoLink += sMailtoLink;

						cMailtoNonblank++;

					}else{
						sCell = sName;
					}
				}else{
					// Padding cells past the last name get &nbsp;, which also keeps them out of
					// the checkbox path.
					sCell = "&nbsp;";
				}

				// Checkboxes appear only when iDisplayCheckBoxes is positive and the cell holds a
				// name; the value 2 pre-checks them.
				if ((iDisplayCheckBoxes > 0) && (! sCell.Equals("&nbsp;"))){

					bool bChecked = false;
					if (iDisplayCheckBoxes == 2){
						bChecked = true;
					}

					//Check for a @ sign in the link.  If we find none, don't print a checkbox.
					int iAtLoc = sMailtoLink.IndexOf("@");
					// A checkbox needs at least two characters before the @. A link with no @
					// (-1), or with @ at position 0 or 1, shows only the text. The checkbox is
					// named by the address and carries the value Yes.
					if (iAtLoc > 1){
						this.BeginHtmlSizedTable(false, 0, 0, 0, 0, "", sFillColor2, responseBodyArrayList);
						this.BeginHtmlTableRow(responseBodyArrayList);

						this.BeginHtmlTableCell(responseBodyArrayList, 1, 1, "", null);
						this.AppendHtmlCheckbox(sMailtoLink, "Yes", bChecked, "", false, responseBodyArrayList);
						this.ConcludeHtmlTableCell(responseBodyArrayList);

						this.BeginHtmlTableCell(responseBodyArrayList, 1, 1, "", null);
						this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCell, false, responseBodyArrayList);
						this.ConcludeHtmlTableCell(responseBodyArrayList);

						this.ConcludeHtmlTableRow(responseBodyArrayList);
						this.ConcludeHtmlTable(responseBodyArrayList, true);
					}else{
						this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCell, false, responseBodyArrayList);
					}
				}else{
					this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCell, true, responseBodyArrayList);
				}

				this.ConcludeHtmlTableCell(responseBodyArrayList);
			}

			this.ConcludeHtmlTableRow(responseBodyArrayList);
		}

		// This closes the grid table opened before the row loop; each cell and row is already
		// closed inside the loops.
		this.ConcludeHtmlTable(responseBodyArrayList, true);

	}

		/// <summary>
		/// Method AppendHtmlDropdownMenuFedFromTable
		/// </summary>
		public void AppendHtmlDropdownMenuFedFromTable(string sName, int iSize, string sTableName, 
			string sTitleName, string sTitleValue, 
			string sSelectorName, string sSelectorComp, 
			string sOptionalPunctuation0, string sPrimaryListerColumn, 
			string sOptionalPunctuation1, string sOptionalListerColumn1, 
			string sOptionalPunctuation2, string sOptionalListerColumn2, 
			string sOptionalPunctuation3, string sOptionalListerColumn3, 
			string sSelectThisItemColumn, string sSelectThisItemValue, int iMaxWidthOfDropdownMenu, Hashtable userHash, ArrayList responseBodyArrayList){

			string sSelector = "";
			string sLister0 = "";
			string sLister1 = "";
			string sLister2 = "";
			string sLister3 = "";
			string sLister = "";

			string sValue = "";

			bool bSelected = false;

			this.BeginHtmlDropdownMenu(sName, iSize, responseBodyArrayList);

			// The title option comes first only when both its name and value are non-empty. It is
			// truncated to the width limit and is never pre-selected, since bSelected is still
			// false here.
			if ((sTitleName.CompareTo("") != 0) && (sTitleValue.CompareTo("") != 0)){
				sValue = sTitleName;
				if (sValue.Length > iMaxWidthOfDropdownMenu){
					sValue = sValue.Substring(0, iMaxWidthOfDropdownMenu) + "...";
				}
				this.AppendHtmlDropdownMenu(sTitleValue, sValue, bSelected, responseBodyArrayList);
			}

			// For example, table Rooms, condition "Active = 1", primary Name and first optional
			// Building give "Select * from Rooms where Active = 1 order by Name, Building". The
			// condition and column names are inserted as raw SQL text.
			string sQuery = "Select * from " + sTableName;
			if (sSelectorComp.CompareTo("") != 0){
				sQuery += " where " + sSelectorComp;
			}
			sQuery += " order by " + sPrimaryListerColumn;
			if (sOptionalListerColumn1.CompareTo("") != 0){
				sQuery += ", " + sOptionalListerColumn1;
			}
			if (sOptionalListerColumn2.CompareTo("") != 0){
				sQuery += ", " + sOptionalListerColumn2;
			}
			if (sOptionalListerColumn3.CompareTo("") != 0){
				sQuery += ", " + sOptionalListerColumn3;
			}

			SqlDataReader reader = SubmitSqlExecuteReader(sQuery, true, userHash);

			string sFieldValue = null;
			string sFieldName = null;
			int iFieldValue = -1;

			// Every column of every row is matched by name, ignoring case, against the selector,
			// lister and preselect column names.
			int fc = reader.FieldCount;
			int j = 0;
			while (reader.Read()){
				bSelected = false;
				j = 1;
				while (j <= fc){
					// String values are trimmed and Int16 values formatted as numbers. Everything
					// else goes through Convert.ToString, which turns DBNull into an empty string.
					if ((reader.GetValue(j-1)).GetType().ToString().ToLower().Equals("system.string")){
						sFieldValue = (string) reader.GetValue(j-1);
						if (sFieldValue != null){
							sFieldValue =  sFieldValue.Trim();
						}else{
							sFieldValue =  "";
						}
					}else
						if ((reader.GetValue(j-1)).GetType().ToString().ToLower().Equals("system.int16")){
							iFieldValue = (Int16) reader.GetValue(j-1);
							sFieldValue =  iFieldValue.ToString();
						}else{
							sFieldValue =  Convert.ToString(reader.GetValue(j-1));
						}
					sFieldName = reader.GetName(j-1);

					if (sSelectorName.ToLower().CompareTo(sFieldName.ToLower()) == 0){
						sSelector = sFieldValue;
					}
					if (sPrimaryListerColumn.ToLower().CompareTo(sFieldName.ToLower()) == 0){
						sLister0 = sFieldValue;
					}
					// An empty optional column name matches no field, so its lister stays empty
					// and its punctuation is never added.
					if (sOptionalListerColumn1.ToLower().CompareTo(sFieldName.ToLower()) == 0){
						sLister1 = sFieldValue;
					}
					if (sOptionalListerColumn2.ToLower().CompareTo(sFieldName.ToLower()) == 0){
						sLister2 = sFieldValue;
					}
					if (sOptionalListerColumn3.ToLower().CompareTo(sFieldName.ToLower()) == 0){
						sLister3 = sFieldValue;
					}

					// A row is pre-selected when the chosen column's value equals
					// sSelectThisItemValue, ignoring case, so several rows can be selected.
					if (sFieldName.ToLower().CompareTo(sSelectThisItemColumn.ToLower()) == 0){
						if (sFieldValue.ToLower().CompareTo(sSelectThisItemValue.ToLower()) == 0){
							bSelected = true;
						}
					}

					j++;
				}

				// Punctuation0 is always prefixed, while the optional parts are added with their
				// punctuation only when non-empty. Smith with punctuation ", " and Ann gives
				// "Smith, Ann".
				sLister = sOptionalPunctuation0 + sLister0;
				if (sLister1.CompareTo("") != 0){
					sLister += sOptionalPunctuation1 + sLister1;
				}
				if (sLister2.CompareTo("") != 0){
					sLister += sOptionalPunctuation2 + sLister2;
				}
				if (sLister3.CompareTo("") != 0){
					sLister += sOptionalPunctuation3 + sLister3;
				}
				// The label is empty only when punctuation0 and every matched value are empty, and
				// such rows produce no option.
				if (sLister.CompareTo("") != 0){

					// HTML and script are stripped and hex codes decoded before truncating. With a
					// limit of 20, a 25-character label becomes its first 20 characters plus
					// "...".
					sLister = StripHtml(sLister);
					sLister = RemoveScriptFromString(sLister);
					sValue = ConvertHtmlHexCodesToChars(sLister, false);
					if (sValue.Length > iMaxWidthOfDropdownMenu){
						sValue = sValue.Substring(0, iMaxWidthOfDropdownMenu) + "...";
					}

					// The option value is the selector column's value and the visible text is the
					// cleaned label.
					this.AppendHtmlDropdownMenu(sSelector, sValue, bSelected, responseBodyArrayList);
				}else{
					//Bad record, not sure why it exists; just skip it;
				}
			}
			reader.Close();

			this.ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}

		/// <summary>
		/// Method AppendHtmlAuthorAdvisory
		/// </summary>
		public void AppendHtmlAuthorAdvisory(string sAdvisory, Hashtable userHash, ArrayList responseBodyArrayList){

			// The icon settings are read first, but nothing is emitted when the advisory is empty.
			string sCoachIcon = (string) userHash["CoachIcon"];
			string sCoachIconWidth = (string) userHash["CoachIconWidth"];
			string sCoachIconHeight = (string) userHash["CoachIconHeight"];

			if (sAdvisory.CompareTo("") != 0){

				string sFillColor2 = (string) userHash["FillColor2"];
				if (sFillColor2 == null){
					sFillColor2 = "ffeedd";
				}

				// An outer 610-wide table holds one cell. Inside it, a 590-wide table carries the
				// reversed label header, and then a second table has one row with two cells: the
				// advisory text and the coach icon.
				this.BeginHtmlSizedTable(true, 1, 0, 7, 0, "610", sFillColor2, responseBodyArrayList);
				this.BeginHtmlTableRow(responseBodyArrayList);
				this.BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);
					this.BeginHtmlSizedTable(true, 0, 0, 7, 0, "590", sFillColor2, responseBodyArrayList);
					this.BeginHtmlTableRow(responseBodyArrayList);
					this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					this.AppendHtmlReversedLabel("Serf Author Advisory", true, -1, userHash, responseBodyArrayList);
					this.ConcludeHtmlTableCell(responseBodyArrayList);
					this.ConcludeHtmlTableRow(responseBodyArrayList);
					this.ConcludeHtmlTable(responseBodyArrayList, true);


					this.BeginHtmlSizedTable(true, 0, 0, 7, 0, "", sFillColor2, responseBodyArrayList);
					this.BeginHtmlTableRow(responseBodyArrayList);


					
					this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sAdvisory, false, responseBodyArrayList);
					this.ConcludeHtmlTableCell(responseBodyArrayList);


				
				
				this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
								
				string sServerURL = c.sSerfWebDirectoryURL;
				string sOutString = "<img src=\"";
				// A relative icon path is prefixed with c.sSerfWebDirectoryURL, and one starting
				// with http in any case is used as given. A missing icon leaves the src empty.
				if ((sCoachIcon != null) && (! sCoachIcon.ToLower().StartsWith("http"))){
					sOutString += sServerURL;
				}
				sOutString += sCoachIcon + "\" border=0";
				// Width and height attributes are written only when set and non-empty.
				if ((sCoachIconWidth != null) && (sCoachIconWidth.CompareTo("") != 0)){
					sOutString += " width=" + sCoachIconWidth;
				}
				if ((sCoachIconHeight != null) && (sCoachIconHeight.CompareTo("") != 0)){
					sOutString += " height=" + sCoachIconHeight;
				}
				// Alt text comes from the CoachIconAltText entry through AppendAltTextTag before
				// the tag is closed.
				sOutString = AppendAltTextTag(sOutString, "CoachIconAltText", userHash);
				sOutString += ">";

				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOutString, false, responseBodyArrayList);

				this.ConcludeHtmlTableCell(responseBodyArrayList);
		
					// Closing runs from the inner row and table out through the outer cell, row
					// and table, mirroring the openings above.
					this.ConcludeHtmlTableRow(responseBodyArrayList);
					this.ConcludeHtmlTable(responseBodyArrayList, true);
					this.ConcludeHtmlTableCell(responseBodyArrayList);
					this.ConcludeHtmlTableRow(responseBodyArrayList);
					this.ConcludeHtmlTable(responseBodyArrayList, true);

				this.AppendHtmlBreak(responseBodyArrayList);
			}
		}

		/// <summary>
		/// Method CreateHtmlDoesNotHandleYetMessage
		/// </summary>
		public void CreateHtmlDoesNotHandleYetMessage(Hashtable userHash, ArrayList responseBodyArrayList){

			// Only body HTML is written here, since the method has no response header list. No
			// options menu follows the message.
			this.AppendHtmlHeading("Error 404: URL Not Found", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The object you requested was not found on this server.", true, responseBodyArrayList);
			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);
		}


		/// <summary>
		/// Method IsUserInstructorInCourse
		/// </summary>
		public bool IsUserInstructorInCourse(int intDesiredCourseID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList){


			bool bInstructor = false;

			string sQuery;
			// A match means the user is the course's InstructorID in the Courses table. Team
			// teachers are checked separately by IsUserTeamTeacherInCourse.
			sQuery = "Select * from Courses" + " where CourseID = " + intDesiredCourseID + " and InstructorID = " + intUserID;

			object objectObject;
			objectObject = SubmitSqlExecuteScalar(sQuery, userHash);

			// Any non-null scalar counts as a match; the value itself is not examined.
			if (objectObject != null){
				bInstructor = true;
			}


			return bInstructor;
		}

		/// <summary>
		/// Method IsUserTeamTeacherInCourse
		/// </summary>
		public bool IsUserTeamTeacherInCourse(int intDesiredCourseID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList){


			bool bTeamTeacher = false;

			string sQuery;
			// Same test against the TeamTeaching table, so a user listed only there is not
			// reported by IsUserInstructorInCourse.
			sQuery = "Select * from TeamTeaching" + " where CourseID = " + intDesiredCourseID + " and InstructorID = " + intUserID;

			object objectObject;
			objectObject = SubmitSqlExecuteScalar(sQuery, userHash);

			if (objectObject != null){
				bTeamTeacher = true;
			}


			return bTeamTeacher;
		}

		
		/// <summary>
		/// Method DisplaySyllabusNotConnectedError
		/// </summary>
		public void DisplaySyllabusNotConnectedError(Hashtable userHash, ArrayList responseBodyArrayList){


			// Same shape as the other not-connected pages: a heading, a frame with two lines, a
			// break, and the options menu with the divider allowed.
			this.AppendHtmlHeading("Syllabus Not Connected", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Your user ID is not connected with a syllabus.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "See your Serf system staff to get connected to a syllabus.", true, responseBodyArrayList);
			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);

			this.AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Method DisplayStyleNotConnectedError
		/// </summary>
		public void DisplayStyleNotConnectedError(Hashtable userHash, ArrayList responseBodyArrayList, ArrayList responseHeaderArrayList){

			// Same layout as the syllabus message, for a missing style connection.
			this.AppendHtmlHeading("Style Not Connected", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Your user ID is not connected with a style.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "See your Serf system staff to get connected to a style.", true, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);

			this.AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Method DisplayCourseNotConnectedError
		/// </summary>
		public void DisplayCourseNotConnectedError(Hashtable userHash, ArrayList responseBodyArrayList){


			// Same layout again, for a missing course connection.
			this.AppendHtmlHeading("Course Not Connected", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Your user ID is not connected with a course.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "See your Serf system staff to get connected to a course.", true, responseBodyArrayList);
			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);

			this.AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Method WriteDebugMessage
		/// </summary>
		public void WriteDebugMessage(string sMessage){

			// The file name is appended directly to c.sSerfDebugDirectory, so that string must end
			// with a path separator for the file to land inside it.
			string sDebugFilename = c.sSerfDebugDirectory + "debug.txt";
			if (! File.Exists(sDebugFilename)){
				File.Create(sDebugFilename).Close();
			}

			// Nothing here catches errors, so a failure to open or write reaches the caller,
			// unlike WriteTraceMessage.
			StreamWriter stream = File.AppendText(sDebugFilename);
			stream.WriteLine(sMessage);
			stream.Close();
		}

		/// <summary>
		/// Method WriteTraceMessage
		/// </summary>
		public void WriteTraceMessage(string sMessage, Hashtable userHash){

			string sDebugFilename = c.sSerfDebugDirectory + "trace.txt";
			DateTime dateTimeIs = System.DateTime.Now;
			string sTimeIs = dateTimeIs.ToLongTimeString();
			string sCurrentRequestURL = (string) userHash["URL"];
			// RequestCounter must be a boxed long; a boxed int would make this cast throw. A line
			// reads like "Thread 42 serving /Default.aspx?Syllabus at 10:15:03 AM: text", with the
			// time in the current culture's long format.
			long iCurrentRequestID = (long) userHash["RequestCounter"];
			string sDebugMessage = "Thread " + iCurrentRequestID + " serving " + sCurrentRequestURL + " at " + sTimeIs + ": " + sMessage;

			// Write failures are logged to the monitor table with the message and exception text,
			// and are not rethrown.
			try{
				if (! File.Exists(sDebugFilename)){
					File.Create(sDebugFilename).Close();
				}

				StreamWriter stream = File.AppendText(sDebugFilename);
				stream.WriteLine(sDebugMessage);
				stream.Close();

			}catch(Exception e){

				string sError = "Error trying to write debug message: " + sDebugMessage;
				sError += "<br>System error message = " + e.ToString();
				AppendToSerfMonitorTable(sError);
			}
		}

	}
}
