/*
 * Renders course e-mail pages and sends group e-mail for the current user, whose ID and course
 * come from userHash. Page methods append HTML fragments to responseBodyArrayList through
 * inherited helpers, and most end with the options menu. Address lookups query Users, Courses,
 * TeamTeaching and Rosters by course ID. They build parallel name and address lists in which a
 * missing address is an empty string. displayEmailGridForInstructors and displayEmailEveryoneForm
 * store six such lists in userHash and have fillEmailArrayLists fill them; the form posts to
 * emailGroup, which rebuilds those lists and mails each checked address found in them.
 * registerEmailAddress stores the address that displayRegisterEmailForm prefills.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mail;

namespace Serf {
  /// <summary>
  /// The methods take their context from userHash: "ID" is the current user's ID, "Course" the
  /// course ID, and "HttpRequest" the request. Each is read with a direct cast, so a missing key
  /// fails before any query runs. Page output is appended in order to responseBodyArrayList rather
  /// than returned.
  /// </summary>
  public class Email : Utility {

    public Email() {
    }

    /// <summary>
    /// Prefills the address field with the user's stored address, trimmed. When the lookup yields
    /// no result the field starts empty. The form posts to Default.aspx?registerEmail.
    /// </summary>
    public void displayRegisterEmailForm(Hashtable userHash, ArrayList responseBodyArrayList) {

	  string sEmail = "";
      // The user ID is concatenated into the SQL text as a number, so no quoting is needed for it.
      int sID = (int)userHash["ID"];

      string commandString = "select Email from Users where UserID = " + sID;
      object resultObj =  SubmitSqlExecuteScalar(commandString, userHash);
      if (resultObj != null) {
			sEmail = (string)resultObj;
			sEmail = sEmail.Trim();
	  }

	  BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?registerEmail", responseBodyArrayList);
	  AppendHtmlHeading("Register Your E-mail Address", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Enter your e-mail address in the blank provided.", true, responseBodyArrayList);
      // The field name "Email" is the key registerEmailAddress reads from the posted request.
      AppendHtmlField("", 1, "Email", sEmail, 40, 80, true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Then click the Register button to record your e-mail address.", true, responseBodyArrayList);
	  AppendHtmlSubmitButton("Register", false, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

    }  // end displayRegisterEmailForm

    /// <summary>
    /// Reads the posted Email value and writes it to the current user's Users row. Three outcomes
    /// each render a heading, a feedback frame and the options menu: blank input, no row updated,
    /// or success.
    /// </summary>
    public void registerEmailAddress(Hashtable userHash, ArrayList responseBodyArrayList) {

	  string sEmail, sFeedback;

      HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
      sEmail = httpRequest["Email"];
      // A missing field is treated like an empty one, so both show the not-registered message and
      // no SQL is issued. Only the exact empty string is rejected; a value made of spaces passes
      // this check.
      if (sEmail == null) {sEmail = "";}
      if (sEmail.ToString().CompareTo("") == 0) {
	        AppendHtmlHeading("E-mail Address Not Registered", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
			sFeedback = "The e-mail address was not registered because the registration form was blank.<p>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			return;
      }

	  sFeedback = "";
      int sID = (int)userHash["ID"];
 
      // Single quotes are doubled before the value goes inside the SQL literal, so input ab'c is
      // written as 'ab''c' and stored as ab'c. The value is stored untrimmed; the register form
      // trims it when reading it back.
      string commandString = "update Users set Email = '" + sEmail.Replace("'", "''") + "' where UserID = " + sID;
      int nRowsAffected = SubmitSQLExecuteNonQuery(commandString, userHash);
      // Zero rows means no Users row matched the session's UserID. Any other count is reported as
      // success.
      if (nRowsAffected == 0) {
	        AppendHtmlHeading("E-mail Address Not Registered", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
			sFeedback = "A problem occurred making room for the e-mail address.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
			sFeedback = "Please report this problem to your instructor.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			return;
      }  
      else {
	        AppendHtmlHeading("E-mail Registered", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
			sFeedback = "Your e-mail address has been registered.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      }

    }  // end registerEmailAddress

    /// <summary>
    /// Returns the trimmed address of the course's instructor only when exactly one instructor is
    /// found across Courses and TeamTeaching. Otherwise, or when no address is found, it returns an
    /// empty string.
    /// </summary>
    public string getIfOneInstructorEmailAddress(Hashtable userHash, ArrayList responseBodyArrayList) {

      int nCourseID =  (int)userHash["Course"];
      string sEmail = "";
      int numDiscovered = 0;
      int instructorID = 0;
 
      // First count: adds one when the Courses lookup for this course yields a result.
      string commandString = "select InstructorID from Courses where CourseID = " + nCourseID;
      object resultObj =  SubmitSqlExecuteScalar(commandString, userHash);
      if (resultObj != null) {numDiscovered++;}

      commandString = "select InstructorID from TeamTeaching where CourseID = " + nCourseID;
      SqlDataReader myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return "";}
      // Each TeamTeaching row for the course adds one more. A Courses instructor plus one team
      // teacher gives 2, and the method returns empty at the next check. No Courses result plus
      // one team teacher gives 1, and the method continues.
      while(myReader.Read()){
        numDiscovered++;
      }
      myReader.Close();

	  if (numDiscovered > 1) {return "";}

      // The Courses instructor is fetched again rather than reusing the first result. If that
      // yields nothing, instructorID stays 0 and the single TeamTeaching row's ID is tried
      // instead.
      commandString = "select InstructorID from Courses where CourseID = " + nCourseID;
      resultObj =  SubmitSqlExecuteScalar(commandString, userHash);
      if (resultObj != null) {instructorID = (int)resultObj;}
	  if (instructorID == 0) {
      commandString = "select InstructorID from TeamTeaching where CourseID = " + nCourseID;
		resultObj =  SubmitSqlExecuteScalar(commandString, userHash);
        if (resultObj != null) {instructorID = (int)resultObj;}
	  }
	  // With no ID from either table the method returns before the Users lookup.
	  if (instructorID == 0) {return "";}

      commandString = "select Email from Users where UserID = " + instructorID;
      resultObj =  SubmitSqlExecuteScalar(commandString, userHash);
      if (resultObj != null) {
			sEmail = (string)resultObj;
			if (sEmail != null) {sEmail = sEmail.Trim();}
			else {sEmail = "";}
	  }
	  return sEmail;

    }  // end getIfOneInstructorEmailAddress

    /// <summary>
    /// Counts roster members of the course whose UserType is 4, keeping the ID of the last one
    /// read. Only when the count is exactly 1 is that user's address looked up. Zero or several
    /// matches, a null reader, or no Users result all yield an empty string.
    /// </summary>
    public string getIfOneAssistantEmailAddress(Hashtable userHash, ArrayList responseBodyArrayList) {

	  string sEmail = "";
      int numDiscovered = 0;
      int assistantID = 0;

      int nCourseID =  (int)userHash["Course"];
 
      // The roster is reached through Courses.RosterID, so only the roster attached to this course
      // is searched.
      string commandString = "select UserID from Rosters where RosterID IN (select RosterID from Courses where CourseID = " + nCourseID + ") and UserID IN (select UserID from Users where UserType = 4)";
      SqlDataReader myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return "";}
      while(myReader.Read()){
        // assistantID is overwritten on every row; it is used only when a single row was read.
        assistantID = (int)myReader["UserID"];
        numDiscovered++;
      }
      myReader.Close();

	  if (numDiscovered == 1) {

      commandString = "select Email from Users where UserID = " + assistantID;
      object resultObj =  SubmitSqlExecuteScalar(commandString, userHash);
      if (resultObj != null) {
			sEmail = (string)resultObj;
			if (sEmail != null) {sEmail = sEmail.Trim();}
			else {sEmail = "";}
	  }
	 }
	  return sEmail;

    }  // end getIfOneAssistantEmailAddress

    /// <summary>
    /// Lists roster members with UserType 5 as a grid of name links. When none are found it shows a
    /// No Classmates notice instead.
    /// </summary>
    public void displayClassmateEmailGrid(Hashtable userHash, ArrayList responseBodyArrayList) {

      ArrayList sNameArrayList = new ArrayList();
      ArrayList sEmailArrayList = new ArrayList();

	  int nCourseID =  (int)userHash["Course"];
      string commandString = null;
      string name = "";

      int nRoomID = 0;
      // When the course has a RoomID above 0, the query covers the rosters of every course sharing
      // that room. A zero or missing RoomID falls back to this course's roster alone. Both queries
      // sort by LastName, then FirstName.
      commandString = "select RoomID from Courses where CourseID = " + nCourseID;
      object resultObj =  SubmitSqlExecuteScalar(commandString, userHash);
      if (resultObj != null) {nRoomID = (int)resultObj;}

      if (nRoomID > 0) {
      commandString = "select FirstName, LastName, Email from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where RoomID = " + nRoomID + ") and UserID IN (select UserID from Users where UserType = 5))order by LastName, FirstName";
	  }
	  else {
      commandString = "select FirstName, LastName, Email from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where CourseID = " + nCourseID + ") and UserID IN (select UserID from Users where UserType = 5))order by LastName, FirstName";
 	  }
      SqlDataReader myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      // If the reader is null the method returns having appended nothing, not even the options
      // menu.
      if (myReader == null) {return;}
      // Every row adds exactly one entry to each list in the same order, so index i in the name
      // list matches index i in the address list.
      while(myReader.Read()){
		string firstName = (string)myReader["FirstName"];
		if (firstName != null) {firstName = firstName.Trim();}
		else {firstName = "";}
		string lastName = (string)myReader["LastName"];
		if (lastName != null) {lastName = lastName.Trim();}
		else {lastName = "";}
        name = firstName + " " + lastName;
        sNameArrayList.Add(name);
		// The as cast turns a database NULL, which arrives as DBNull, into null. That null is then
		// stored as an empty string so the two lists stay aligned.
		string emailAddress = myReader["Email"] as string;
		if (emailAddress != null) {emailAddress = emailAddress.Trim();}
		else {emailAddress = "";}
        sEmailArrayList.Add(emailAddress);
      }
      myReader.Close();
	  string sFeedback = "";

      // An empty result shows its notice inside the same spacer table the grid path uses, then
      // returns before the Send E-mail heading.
      if (sNameArrayList.Count == 0) {
	    BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
        AppendHtmlHeading("No Classmates", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
		sFeedback = "This course has no students in it yet,";
        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
		sFeedback = "so you cannot send them e-mail.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		return;
      }  // end if there are no classmates

      BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
	  AppendHtmlHeading("Send E-mail", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
	  sFeedback = "To send e-mail, click on an underlined name in the grid below.";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "Users whose names are not underlined have not yet registered their e-mail addresses.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // The leading 0 is what every single-list grid in this class passes;
      // displayEmailEveryoneForm passes 1 or 2 in that position.
      DisplayHtmlNameLinkGrid(0, sNameArrayList, sEmailArrayList, "classmate", userHash, responseBodyArrayList);
	  ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList); 

      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

    }  // end displayClassmateEmailGrid

    /// <summary>
    /// Collects the Courses instructor first and then each TeamTeaching instructor into one pair of
    /// lists. Neither query is sorted, and all entries are shown as one grid.
    /// </summary>
    public void displayInstructorEmailGrid(Hashtable userHash, ArrayList responseBodyArrayList) {

      ArrayList sNameArrayList = new ArrayList();
      ArrayList sEmailArrayList = new ArrayList();

	  int nCourseID =  (int)userHash["Course"];
      string commandString = null;
      string name = "";

	  commandString = "select FirstName, LastName, Email from Users where UserID in (select InstructorID from Courses where CourseID = " + nCourseID + ")";
      SqlDataReader myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return;}
      while(myReader.Read()){
		// Same trimming and empty-string rules as the classmate grid, so entries without an
		// address keep their slot.
		string firstName = (string)myReader["FirstName"];
		if (firstName != null) {firstName = firstName.Trim();}
		else {firstName = "";}
		string lastName = (string)myReader["LastName"];
		if (lastName != null) {lastName = lastName.Trim();}
		else {lastName = "";}
        name = firstName + " " + lastName;
        sNameArrayList.Add(name);
		string emailAddress = myReader["Email"] as string;
		if (emailAddress != null) {emailAddress = emailAddress.Trim();}
		else {emailAddress = "";}
        sEmailArrayList.Add(emailAddress);
      }
      myReader.Close();

      // The second reader appends to the same lists, so team teachers follow the main instructor.
      // A null reader here returns without output, even if the first query found rows.
      commandString = "select FirstName, LastName, Email from Users where UserID in (select InstructorID from TeamTeaching where CourseID = " + nCourseID + ")";
      myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return;}
      while(myReader.Read()){
		string firstName = (string)myReader["FirstName"];
		if (firstName != null) {firstName = firstName.Trim();}
		else {firstName = "";}
		string lastName = (string)myReader["LastName"];
		if (lastName != null) {lastName = lastName.Trim();}
		else {lastName = "";}
        name = firstName + " " + lastName;
        sNameArrayList.Add(name);
		string emailAddress = myReader["Email"] as string;
		if (emailAddress != null) {emailAddress = emailAddress.Trim();}
		else {emailAddress = "";}
        sEmailArrayList.Add(emailAddress);
      }
      myReader.Close();

	  string sFeedback = "";

      // The notice appears only when both queries returned no rows; it returns before the Course
      // Instructors heading.
      if ((sNameArrayList.Count == 0)) {
        AppendHtmlHeading("Cannot E-mail Instructor Yet", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
		sFeedback = "You cannot send e-mail to your instructor because";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
		sFeedback = "your instructor's e-mail address is not registered yet.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		return;
      }  // end if there are no instructors

      AppendHtmlHeading("Course Instructors", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
	  sFeedback = "Your course instructors are listed in the grid below.";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "To send e-mail, click on an underlined name.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "Instructors whose names are not underlined have not yet";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "registered their e-mail addresses.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      DisplayHtmlNameLinkGrid(0, sNameArrayList, sEmailArrayList, "instructor", userHash, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

    }  // end displayInstructorEmailGrid

    /// <summary>
    /// Follows the same pattern as the classmate grid, but selects UserType 4 from this course's
    /// roster only, with no room lookup.
    /// </summary>
    public void displayAssistantEmailGrid(Hashtable userHash, ArrayList responseBodyArrayList) {

      ArrayList sNameArrayList = new ArrayList();
      ArrayList sEmailArrayList = new ArrayList();

	  int nCourseID =  (int)userHash["Course"];
      string commandString = null;
      string name = "";

	  // Results are sorted by LastName, then FirstName, unlike the unsorted instructor lists.
	  commandString = "select FirstName, LastName, Email from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where CourseID = " + nCourseID + ") and UserID IN (select UserID from Users where UserType = 4))order by LastName, FirstName";
      SqlDataReader myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return;}
      while(myReader.Read()){
		string firstName = (string)myReader["FirstName"];
		if (firstName != null) {firstName = firstName.Trim();}
		else {firstName = "";}
		string lastName = (string)myReader["LastName"];
		if (lastName != null) {lastName = lastName.Trim();}
		else {lastName = "";}
        name = firstName + " " + lastName;
        sNameArrayList.Add(name);
		string emailAddress = myReader["Email"] as string;
		if (emailAddress != null) {emailAddress = emailAddress.Trim();}
		else {emailAddress = "";}
        sEmailArrayList.Add(emailAddress);
      }
      myReader.Close();
	  string sFeedback = "";

      if ((sNameArrayList.Count == 0)) {
        AppendHtmlHeading("No Teaching Assistants", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
		sFeedback = "This course has no teaching assistants,";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  	sFeedback = "so you cannot send them e-mail.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		return;
      }  // end if there are no teaching assistants

	  AppendHtmlHeading("Teaching Assistants", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
	  sFeedback = "Your teaching assistants are listed in the grid below.";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "To send e-mail, click on an underlined name.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "TA's whose names are not underlined have not yet";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "registered their e-mail addresses.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      DisplayHtmlNameLinkGrid(0, sNameArrayList, sEmailArrayList, "teaching assistant", userHash, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

    }  // end displayAssistantEmailGrid

    /// <summary>
    /// Registers six empty lists in userHash under fixed keys and lets fillEmailArrayLists fill
    /// them. It then picks a page layout from the three list counts.
    /// </summary>
    public void displayEmailGridForInstructors(Hashtable userHash, ArrayList responseBodyArrayList) {

	  string sFeedback;
	  ArrayList sNameArrayList = new ArrayList();
      ArrayList sEmailArrayList = new ArrayList();
	  ArrayList sNameArrayList2 = new ArrayList();
      ArrayList sEmailArrayList2 = new ArrayList();
	  ArrayList sNameArrayList3 = new ArrayList();
      ArrayList sEmailArrayList3 = new ArrayList();
      
	  // Hashtable.Add throws when a key already exists, so this method expects userHash not to
	  // hold these six keys yet. emailGroup uses indexer assignment instead.
	  userHash.Add("teamTeacherNameArrayList", sNameArrayList);
	  userHash.Add("teamTeacherEmailArrayList", sEmailArrayList);
	  userHash.Add("teachingAssistantNameArrayList", sNameArrayList2);
	  userHash.Add("teachingAssistantEmailArrayList", sEmailArrayList2);
	  userHash.Add("studentNameArrayList", sNameArrayList3);
	  userHash.Add("studentEmailArrayList", sEmailArrayList3);
	  
	  // The locals and the hash entries refer to the same ArrayList objects, so the counts read
	  // below reflect what fillEmailArrayLists appended.
	  fillEmailArrayLists(userHash, responseBodyArrayList);

	  // Display the email grid.

	  sFeedback = "";

	  AppendHtmlHeading("Send E-mail", true, false, 2, userHash, responseBodyArrayList);

      // The team teacher list holds the Courses instructor plus the TeamTeaching instructors, so a
      // count below 2 means at most the main instructor. Example: counts 1, 0, 0 give this notice.
      // Counts 1, 0, 12 take the next branch and show only the student grid.
      if (
		   (sNameArrayList.Count < 2) &&
		   (sNameArrayList2.Count == 0) &&
		   (sNameArrayList3.Count == 0) 
	    ){
        BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);

		// No student names to display yet.

		sFeedback = "This course has no students in it yet,";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  	sFeedback = "so you cannot send them e-mail.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
	  }
      else if (
		   (sNameArrayList.Count < 2) &&
		   (sNameArrayList2.Count == 0) &&
		   (sNameArrayList3.Count > 0) 
	    ){
        BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);

		// No instructors or TA's to display yet; but there are end users.

		sFeedback = "This channel's users are listed in the grid below; to send e-mail, click on an underlined name.";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
		sFeedback = "Users whose names are not underlined have not yet registered their e-mail addresses.";
		AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
		// Both links are built from sMyIPAddress and fixed Default.aspx query entries; the same
		// pair is repeated in each branch that shows a grid.
		string links = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EmailEveryone\">E-mail Everyone</a>";
		links += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EmailMoreThanOne\">E-mail More Than One</a>";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, links, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        AppendHtmlBreak(responseBodyArrayList);
        DisplayHtmlNameLinkGrid(0, sNameArrayList3, sEmailArrayList3, "student", userHash, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
	  }
      else if (sNameArrayList.Count > 1) {
        BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);

        // Display both the instructor grid and the student grid.

		  // There are at least two instructors in the course.

	    sFeedback = "To send e-mail, click on an underlined name in one of the boxes below.";
        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	    sFeedback = "Users whose names are not underlined have not yet registered their e-mail addresses.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
		string links = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EmailEveryone\">E-mail Everyone</a>";
		links += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EmailMoreThanOne\">E-mail More Than One</a>";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, links, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlHeading("Team Teacher E-mail", true, false, 2, userHash, responseBodyArrayList);
        DisplayHtmlNameLinkGrid(0, sNameArrayList, sEmailArrayList, "team teacher", userHash, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);

        // The assistant grid appears only when that list has entries; no heading is written
        // otherwise.
        if (sNameArrayList2.Count > 0) {

          AppendHtmlHeading("Teaching Assistant E-mail", true, false, 2, userHash, responseBodyArrayList);
          DisplayHtmlNameLinkGrid(0, sNameArrayList2, sEmailArrayList2, "teaching assistant", userHash, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);
	    }

        if (sNameArrayList3.Count == 0) {
           AppendHtmlHeading("No Students", true, false, 2, userHash, responseBodyArrayList);
           BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
		   sFeedback = "This course has no students in it yet,";
           AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	   	   sFeedback = "so you cannot send them e-mail.";
           AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
           ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
           AppendHtmlBreak(responseBodyArrayList);

	    }
        else {
          AppendHtmlHeading("Student E-mail", true, false, 2, userHash, responseBodyArrayList);
          DisplayHtmlNameLinkGrid(0, sNameArrayList3, sEmailArrayList3, "student", userHash, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);
	    }


      }  // end if there are enough names to display an instructor grid 
	  else if (sNameArrayList2.Count > 0) {

		// This sequence is invoked if there are no team teachers; but at least one TA.

        BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);

	    sFeedback = "To send e-mail, click on an underlined name in one of the boxes below.";
        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	    sFeedback = "Users whose names are not underlined have not yet registered their e-mail addresses.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);
		string links = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EmailEveryone\">E-mail Everyone</a>";
		links += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EmailMoreThanOne\">E-mail More Than One</a>";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, links, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);

        // Example: counts 1, 2, 7 leave the single instructor off the page and show the 2
        // assistants and then the 7 students.
        AppendHtmlHeading("Teaching Assistant E-mail", true, false, 2, userHash, responseBodyArrayList);
        DisplayHtmlNameLinkGrid(0, sNameArrayList2, sEmailArrayList2, "teaching assistant", userHash, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);

        if (sNameArrayList3.Count == 0) {
           AppendHtmlHeading("No Students", true, false, 2, userHash, responseBodyArrayList);
           BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
		   sFeedback = "This course has no students in it yet,";
           AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	   	   sFeedback = "so you cannot send them e-mail.";
           AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
           ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
           AppendHtmlBreak(responseBodyArrayList);

	    }
        else {
          AppendHtmlHeading("Student E-mail", true, false, 2, userHash, responseBodyArrayList);
          DisplayHtmlNameLinkGrid(0, sNameArrayList3, sEmailArrayList3, "student", userHash, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);
	    }
	 }
	  else {

		// This sequence is invoked only if there are neither team teachers nor TA's.

	    if (sNameArrayList3.Count == 0) {
          AppendHtmlBreak(responseBodyArrayList);
          AppendHtmlHeading("No Students", true, false, 2, userHash, responseBodyArrayList);
          BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
		  sFeedback = "This course has no students in it yet,";
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	   	  sFeedback = "so you cannot send them e-mail.";
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
          ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);
	    }
        else {
          BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
	      sFeedback = "To send e-mail, click on an underlined name in one of the boxes below.";
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	      sFeedback = "Users whose names are not underlined have not yet registered their e-mail addresses.";
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);
		  string links = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EmailEveryone\">E-mail Everyone</a>";
		  links += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EmailMoreThanOne\">E-mail More Than One</a>";
		  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, links, true, responseBodyArrayList);
		  ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);
          AppendHtmlHeading("Student E-mail", true, false, 2, userHash, responseBodyArrayList);
          DisplayHtmlNameLinkGrid(0, sNameArrayList3, sEmailArrayList3, "student", userHash, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);
	    }
	  }

      // All branches fall through to the options menu here.
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

    }  // end displayEmailGridForInstructors

    /// <summary>
    /// Builds the group e-mail form: a subject field, an HTML body text area and a Send button.
    /// After them comes one grid for each non-empty team teacher, assistant and student list.
    /// Everything sits inside one form that posts to Default.aspx?emailGroup.
    /// </summary>
    public void displayEmailEveryoneForm(bool bPreselectEveryone, Hashtable userHash, ArrayList responseBodyArrayList) {

	  string sFeedback;
	  ArrayList sNameArrayList = new ArrayList();
      ArrayList sEmailArrayList = new ArrayList();
	  ArrayList sNameArrayList2 = new ArrayList();
      ArrayList sEmailArrayList2 = new ArrayList();
	  ArrayList sNameArrayList3 = new ArrayList();
      ArrayList sEmailArrayList3 = new ArrayList();
      
	  // The lists stored here are the ones these grids render. emailGroup checks posted names
	  // against a copy it builds itself, not against these.
	  userHash.Add("teamTeacherNameArrayList", sNameArrayList);
	  userHash.Add("teamTeacherEmailArrayList", sEmailArrayList);
	  userHash.Add("teachingAssistantNameArrayList", sNameArrayList2);
	  userHash.Add("teachingAssistantEmailArrayList", sEmailArrayList2);
	  userHash.Add("studentNameArrayList", sNameArrayList3);
	  userHash.Add("studentEmailArrayList", sEmailArrayList3);
	  
	  fillEmailArrayLists(userHash, responseBodyArrayList);
	 
	  BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
	  BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?emailGroup", responseBodyArrayList);
	  AppendHtmlHeading("Group E-mail", true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
	  sFeedback = "This is a two-part Web form that enables you to send e-mail to a select group of users.";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "In the top half of the form, you enter the subject and body of the message you want to send.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "Down below, you put a checkmark alongside the users who will receive the message.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  sFeedback = "When you are ready to send the message, click the Send button at the bottom of the message.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, true, responseBodyArrayList);
	  AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
	  // The field names Subject and Body are the keys emailGroup reads from the posted form.
	  AppendHtmlField("Subject: ", 1, "Subject", "", 60, 120, true, responseBodyArrayList);
	  AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
	  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the text of the message in the box below.  The text may contain HTML tags.", true, responseBodyArrayList);
	  AppendHtmlTextArea("Body", 20, 70, null, true, false, userHash, responseBodyArrayList);
	  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In the list below, users whose names are checked and underlined will receive the message.", true, responseBodyArrayList);
	  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Users who are not underlined have not registered their e-mail addresses.", true, responseBodyArrayList);

	  AppendHtmlSubmitButton("Send", false, responseBodyArrayList);
	  // The spacer table closes before the grids, but the form stays open until ConcludeHtmlForm.
	  // The grid output therefore lands inside the posted form even though it follows the Send
	  // button.
	  ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList); 

	  // checkUnderlineLogic is 1 normally and 2 when bPreselectEveryone is true; the same value
	  // goes to all three grids.
	  int checkUnderlineLogic = 1;
	  if (bPreselectEveryone == true) {
		  checkUnderlineLogic = 2;
	  }

	  // Empty lists are skipped entirely, so a course without assistants gets no Assistants
	  // heading.
	  if ((sNameArrayList.Count > 0)) {
          AppendHtmlBreak(responseBodyArrayList);
          AppendHtmlHeading("Authors", true, false, 2, userHash, responseBodyArrayList);
          DisplayHtmlNameLinkGrid(checkUnderlineLogic, sNameArrayList, sEmailArrayList, "team teacher", userHash, responseBodyArrayList);
	  }

	  if ((sNameArrayList2.Count > 0)) {
          AppendHtmlHeading("Assistants", true, false, 2, userHash, responseBodyArrayList);
          DisplayHtmlNameLinkGrid(checkUnderlineLogic, sNameArrayList2, sEmailArrayList2, "teaching assistant", userHash, responseBodyArrayList);
      }

	  if ((sNameArrayList3.Count > 0)) {
        AppendHtmlBreak(responseBodyArrayList);
        AppendHtmlHeading("End Users", true, false, 2, userHash, responseBodyArrayList);
        DisplayHtmlNameLinkGrid(checkUnderlineLogic, sNameArrayList3, sEmailArrayList3, "student", userHash, responseBodyArrayList);
	  }

      ConcludeHtmlForm(true, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

    }  // end displayEmailEveryoneForm

    /// <summary>
    /// Sends the composed message to each checked course address. The checks run in order: subject
    /// and body first, then the SMTP server setting. Either failure shows a feedback message and
    /// returns before any list is built or any mail is sent.
    /// </summary>
    public void emailGroup(Hashtable userHash, ArrayList responseBodyArrayList) {

	  string sFeedback = "";
	  string formItemName = null;
	  HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
      string sSubject = httpRequest["Subject"];
      string sBody = httpRequest["Body"];
      int n = (int)userHash["ID"];
      // The sender's names are fetched but only the address is used below, as the From of every
      // message.
      string sFirstName = GetFirstNameFromUserID(n, userHash, responseBodyArrayList);
      string sLastName = GetLastNameFromUserID(n, userHash, responseBodyArrayList);
      string sName = sFirstName + " " + sLastName;
      string sEmail = GetEmailFromUserID(n, userHash, responseBodyArrayList);


      // A null or zero-length subject or body stops the send. Whitespace-only text has nonzero
      // length and passes.
      if (
		  (sSubject == null) ||
		  (sSubject.Length == 0) ||
		  (sBody == null) ||
		  (sBody.Length == 0)
		){
		  AppendHtmlTotalFeedbackMessage("Email Element Missing", "In order to send e-mail, you must supply both a subject and a message.", "Click your browser's Back button to try again.", "", "", userHash, responseBodyArrayList);
		  return;
      }
      // An empty sSmtpServer value is reported to the user instead of attempting delivery.
      if (
		  (c.sSmtpServer.Length == 0)
		){
		  AppendHtmlTotalFeedbackMessage("SMTP Mail Server Undefined", "In order to send e-mail, your system administrator needs to configure", "the SmtpServer parameter in the Serf configuration file.", "", "Please tell your system administrator this needs to be done.", userHash, responseBodyArrayList);
		  return;
      }

	  int numMessagesSent = 0;

	  // Indexer assignment replaces any existing entries rather than throwing as Add would. The
	  // fresh lists also keep fillEmailArrayLists from appending to earlier contents.
	  userHash["teamTeacherNameArrayList"] = new ArrayList();
	  userHash["teamTeacherEmailArrayList"] = new ArrayList();
	  userHash["teachingAssistantNameArrayList"] = new ArrayList();
	  userHash["teachingAssistantEmailArrayList"] = new ArrayList();
	  userHash["studentNameArrayList"] = new ArrayList();
	  userHash["studentEmailArrayList"] = new ArrayList();

	  fillEmailArrayLists(userHash, responseBodyArrayList);

	  NameValueCollection formValues = httpRequest.Form;
	  // Recipients come from form field names, not values. A key is used only if it contains "@"
	  // and matches an address in the rebuilt course lists, so Subject, Body and other fields are
	  // skipped. NameValueCollection holds each key once, so a repeated field name still sends one
	  // message.
	  for (int i=0; i < formValues.Count; i++) {
		    formItemName = formValues.GetKey(i);
		    if (formItemName == null) {continue;}
		    if (formItemName.IndexOf("@") == -1) {continue;}
		    if (!isCourseEmailAddress(formItemName, userHash)) {continue;}
			// One message per recipient, each with the same subject and HTML-format body; the SMTP
			// server is assigned before each send.
			MailMessage email = new MailMessage();
		    email.From = sEmail;
		    email.To = formItemName;
		    email.Subject = sSubject;
		    email.Body = sBody;
			email.BodyFormat = MailFormat.Html;
		    SmtpMail.SmtpServer = c.sSmtpServer;
		    SmtpMail.Send(email);
			numMessagesSent++;
	  }  // end for

	  // Pluralises the count: 0 gives "0 users", 1 gives "1 user", 3 gives "3 users".
	  sFeedback = "The message was e-mailed to " + numMessagesSent + " user";
	  if ((numMessagesSent == 0) || (numMessagesSent > 1)) {sFeedback += "s";}
	  sFeedback += ".";
      AppendHtmlTotalFeedbackMessage("Email Message Sent", sFeedback, "Now you can <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?SendEmail\">send another message</a>",  "or scroll down for other options.", "", userHash, responseBodyArrayList);

    }  // end emailGroup

    /// <summary>
    /// Returns true when address equals a non-empty entry in any of the three course e-mail lists,
    /// ignoring case. A missing list, or a value that is not an ArrayList, is skipped. With no
    /// lists registered, every address returns false.
    /// </summary>
    private bool isCourseEmailAddress(string address, Hashtable userHash) {

	  string[] listKeys = {"teamTeacherEmailArrayList", "teachingAssistantEmailArrayList", "studentEmailArrayList"};
	  foreach (string listKey in listKeys) {
		ArrayList addressList = userHash[listKey] as ArrayList;
		if (addressList == null) {continue;}
		foreach (object entry in addressList) {
		  string courseAddress = entry as string;
		  // Empty entries stand for users without a registered address and never match. An address
		  // that differs from a stored entry only in letter case does match.
		  if ((courseAddress != null) && (courseAddress.Length > 0) && (string.Compare(courseAddress, address, true) == 0)) {return true;}
		}
	  }
	  return false;

    }  // end isCourseEmailAddress

    /// <summary>
    /// Appends names and addresses to the six lists already stored in userHash; it does not clear
    /// them first. The keys must be present: a missing key casts to null, and the first Add on that
    /// list throws.
    /// </summary>
    public void fillEmailArrayLists(Hashtable userHash, ArrayList responseBodyArrayList) {

	  ArrayList sNameArrayList = (ArrayList)userHash["teamTeacherNameArrayList"];
	  ArrayList sEmailArrayList = (ArrayList)userHash["teamTeacherEmailArrayList"];
	  ArrayList sNameArrayList2 = (ArrayList)userHash["teachingAssistantNameArrayList"];
	  ArrayList sEmailArrayList2 = (ArrayList)userHash["teachingAssistantEmailArrayList"];
	  ArrayList sNameArrayList3 = (ArrayList)userHash["studentNameArrayList"];
	  ArrayList sEmailArrayList3 = (ArrayList)userHash["studentEmailArrayList"];

	  int nCourseID =  (int)userHash["Course"];
      string commandString = null;
      string name = "";

	  string firstName, lastName, emailAddress;

	  // Get the author.

	  commandString = "select FirstName, LastName, Email from Users where UserID in (select InstructorID from Courses where CourseID = " + nCourseID + ")";
      // Filling order: the main Courses instructor, then TeamTeaching instructors (both unsorted,
      // into the team teacher lists), then UserType 4 roster members, then UserType 5 members. A
      // null reader at any step returns and leaves the later lists empty.
      SqlDataReader myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return;}
      while(myReader.Read()){
		firstName = (string)myReader["FirstName"];
		if (firstName != null) {firstName = firstName.Trim();}
		else {firstName = "";}
		lastName = (string)myReader["LastName"];
		if (lastName != null) {lastName = lastName.Trim();}
		else {lastName = "";}
        name = firstName + " " + lastName;
        sNameArrayList.Add(name);
		emailAddress = myReader["Email"] as string;
		if (emailAddress != null) {emailAddress = emailAddress.Trim();}
		else {emailAddress = "";}
        sEmailArrayList.Add(emailAddress);
      }
      myReader.Close();

	  // Get the co-authors.

      commandString = "select FirstName, LastName, Email from Users where UserID in (select InstructorID from TeamTeaching where CourseID = " + nCourseID + ")";
      // Team teachers are appended after the main instructor in the same lists, matching
      // displayInstructorEmailGrid.
      myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return;}
      while(myReader.Read()){
		firstName = (string)myReader["FirstName"];
		if (firstName != null) {firstName = firstName.Trim();}
		else {firstName = "";}
		lastName = (string)myReader["LastName"];
		if (lastName != null) {lastName = lastName.Trim();}
		else {lastName = "";}
        name = firstName + " " + lastName;
        sNameArrayList.Add(name);
		emailAddress = myReader["Email"] as string;
		if (emailAddress != null) {emailAddress = emailAddress.Trim();}
		else {emailAddress = "";}
        sEmailArrayList.Add(emailAddress);
      }
      myReader.Close();

      // Get the assistants.

      commandString = "select FirstName, LastName, Email from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where CourseID = " + nCourseID + ") and UserID IN (select UserID from Users where UserType = 4))order by LastName, FirstName";
      // Assistants come from this course's roster only, sorted by LastName, then FirstName.
      myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return;}
      while(myReader.Read()){
		firstName = (string)myReader["FirstName"];
		if (firstName != null) {firstName = firstName.Trim();}
		else {firstName = "";}
		lastName = (string)myReader["LastName"];
		if (lastName != null) {lastName = lastName.Trim();}
		else {lastName = "";}
        name = firstName + " " + lastName;
        sNameArrayList2.Add(name);
		emailAddress = myReader["Email"] as string;
		if (emailAddress != null) {emailAddress = emailAddress.Trim();}
		else {emailAddress = "";}
        sEmailArrayList2.Add(emailAddress);
      }
      myReader.Close();
      // Get the end users.

      int nRoomID = 0;
      // Same room rule as displayClassmateEmailGrid: a RoomID above 0 widens the student query to
      // all courses in that room.
      commandString = "select RoomID from Courses where CourseID = " + nCourseID;
      object resultObj =  SubmitSqlExecuteScalar(commandString, userHash);
      if (resultObj != null) {nRoomID = (int)resultObj;}

      if (nRoomID > 0) {
      commandString = "select FirstName, LastName, Email from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where RoomID = " + nRoomID + ") and UserID IN (select UserID from Users where UserType = 5))order by LastName, FirstName";
	  }
	  else {
      commandString = "select FirstName, LastName, Email from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where CourseID = " + nCourseID + ") and UserID IN (select UserID from Users where UserType = 5))order by LastName, FirstName";
 	  }
      myReader = SubmitSqlExecuteReader(commandString, true, userHash);
      if (myReader == null) {return;}
      while(myReader.Read()){
		firstName = (string)myReader["FirstName"];
		if (firstName != null) {firstName = firstName.Trim();}
		else {firstName = "";}
		lastName = (string)myReader["LastName"];
		if (lastName != null) {lastName = lastName.Trim();}
		else {lastName = "";}
        name = firstName + " " + lastName;
        sNameArrayList3.Add(name);
		emailAddress = myReader["Email"] as string;
		if (emailAddress != null) {emailAddress = emailAddress.Trim();}
		else {emailAddress = ""; }
        // As with every list here, the address is added even when empty, so name and address
        // indexes stay paired for the grids and for isCourseEmailAddress.
        sEmailArrayList3.Add(emailAddress);
      }
      myReader.Close();

    }  // end fillEmailArrayLists

  }  // end Email class

}  // end namespace Serf
