/*
 * Builds the HTML pages an instructor uses to inspect student work, appending all markup to
 * responseBodyArrayList. The pages are a tracking roster for one event, survey and diagnostic
 * item-analysis pages, a section-by-section view of one student's latest try on a module, and a
 * hand-off to the individual grade listing. The methods read the request context from userHash
 * (Syllabus, Course, Command, HttpRequest), and all of them except listGradesForIndividualStudent
 * stop early unless isThisUserPermittedAccessToGradesInCourse passes. Course, event, record and
 * user data come from SubmitSql helpers, and roster data arrive through
 * Roster.fillUserInfoArrayListsForRoster as parallel ArrayLists that share one index per student.
 * Markup is written through paired Begin/Conclude helpers, so a table, row or frame that is begun
 * must be concluded in the same order.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Mail;
using System.Data.SqlClient;

namespace Serf
{
  public partial class Records : Utility
  {
// START OF METHODS FOR RECORD INSPECTION

    // The purpose of inspecting tracking is to display a roster report showing which
    // students have completed a given event in a syllabus. Each student in the roster
    // gets a row with a link to the student's individual grades, the student's email
    // address, and a checkmark if there is an entry in the Records table for this
    // student under the event. The key for searching the Records table is built out of
    // the combination of UserID, CourseID, SyllabusID, and EventID.

    public void inspectTracking(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // These hold the course and syllabus of the course row being handled; -1 stands until a row
      // from the Courses query has been read.
      int globCurrentSyllabus = -1;
      int syllabus = (int)userHash["Syllabus"];
      int globCurrentCourse = -1;
      int course = (int)userHash["Course"];
      int type = (int) userHash["Type"];
      int id = (int) userHash["ID"];
      string uncheckedBoxIcon = (string)userHash["UncheckedBoxIcon"];
      string checkedBoxIcon = (string)userHash["CheckedBoxIcon"];
      string SerfWebDirectoryURL = c.sSerfWebDirectoryURL;
      string prefix = "";
      string suffix = "";
      string sect = "";
      string term = "";
      string title = "";
      string heading = "";
      string sqlComm = "";
      string htmlComm = "";
      bool bClassGradesLink = true;
      // A value of "yes" in any letter case clears bClassGradesLink, which drops target="_blank"
      // from the student name links so they open in the same window.
      string NoChildWindowsInGradebook = (string)userHash["NoChildWindowsInGradebook"];
      if (NoChildWindowsInGradebook != null && NoChildWindowsInGradebook.ToLower().Equals("yes"))
      {
        bClassGradesLink = false;
      }
      string FillColor2 = (string)userHash["FillColor2"];

      HttpRequest request = (HttpRequest) userHash["HttpRequest"];
      // The HttpRequest indexer looks the key up across query string, form, cookies and server
      // variables; Convert.ToInt32 turns a missing (null) EventID into 0.
      string eventID = request["EventID"];
      int nEventID = Convert.ToInt32(eventID);

      // Grade access is checked before any course data is read; on denial the page gets only the
      // feedback message.
      if (!this.isThisUserPermittedAccessToGradesInCourse(course,userHash,responseBodyArrayList))
      {
        AppendHtmlTotalFeedbackMessage(
          "Access to Grades Denied",
          "You are not authorized to submit grades in this course.",
          "If you think you should be, consult your Serf system staff.",
          "",
          "",
          userHash,
          responseBodyArrayList);
        return;
      }

      // the Courses table has each course's RosterID.

      int rosterID = -1;
      sqlComm = "select RosterID from Courses where CourseID = " + course;
      object tempObject = SubmitSqlExecuteScalar(sqlComm, userHash);
      if (tempObject != null)
      { 
        rosterID = (int) tempObject;
      }

      // collect the descriptive strings for the courses in this room

      ArrayList tempCourseIDArrayList = new ArrayList();
      ArrayList tempSyllabusIDArrayList = new ArrayList();
      ArrayList tempRosterIDArrayList = new ArrayList();
      ArrayList tempCourseInfoStringArrayList = new ArrayList();
      int nRoomsAccessCount = 0;

      Room room = new Room();
      // A room ID of 0 means the course belongs to no room; otherwise every course in the room is
      // listed, so one report can cover several sections.
      int roomID = room.getRoomIDforCourse(course,userHash,responseBodyArrayList);

      sqlComm = "Select Prefix, Suffix, Sect, Term, Title, CourseID, SyllabusID, RosterID " +
                "from Courses where ";
      if (roomID == 0)
      {
        // there is no room associated with this 'course'
        // so get the single description string for this course.
        sqlComm += "CourseID = " + course;
      }
      else
      {
        // there is a room associated with this 'course'
        // so get all the description strings for this room.
        sqlComm += "RoomID = " + roomID;
      }

      // Each row adds one entry to each of the four temp lists at the same index. For example,
      // Prefix MATH, Suffix 101, Sect 02, Term F and Title Algebra give the caption
      // "MATH-101-02-F: Algebra". nRoomsAccessCount counts these course rows.
      SqlDataReader reader = SubmitSqlExecuteReader(sqlComm, true, userHash);
      if (reader != null)
      {
        while (reader.Read())
        {
          prefix = (string) reader["Prefix"];
          suffix = (string) reader["Suffix"];
          sect = (string) reader["Sect"];
          term = (string) reader["Term"];
          title = (string) reader["Title"];
          globCurrentCourse = (int) reader["CourseID"];
          tempCourseIDArrayList.Add(globCurrentCourse);
          globCurrentSyllabus = (int) reader["SyllabusID"];
          tempSyllabusIDArrayList.Add(globCurrentSyllabus);
          rosterID = (int) reader["RosterID"];
          tempRosterIDArrayList.Add(rosterID);
          heading = prefix + "-" + suffix + "-" + sect + "-" + term + ": " + title;
          tempCourseInfoStringArrayList.Add(heading);
          nRoomsAccessCount++;
        } // end of while (dataReader.Read())
        // The rows are copied into lists and the reader is closed first, so the queries in the
        // loop below run only after reading has finished.
        reader.Close();
      }
      // scan the rooms array, use prefix, suffix, section, term, and title information
      bool bFirstTime = false;
      for (int j = 0; j < nRoomsAccessCount; j++)
      {
        globCurrentCourse = (int) tempCourseIDArrayList[j];
        globCurrentSyllabus = (int) tempSyllabusIDArrayList[j];
        rosterID = (int) tempRosterIDArrayList[j];
        bool bExecute = true;
        // Only courses whose syllabus equals the session's Syllabus are reported; other courses in
        // the same room are skipped.
        if (syllabus != globCurrentSyllabus)
        {
          bExecute = false;
        } // end of if (syllabus != globCurrentSyllabus)

        if (bExecute)
        {
          // Initialize arraylists
          ArrayList userNameArrayList = new ArrayList();
          ArrayList userNumberArrayList = new ArrayList();
          ArrayList lastNameArrayList = new ArrayList();
          ArrayList firstNameArrayList = new ArrayList();
          ArrayList userEmailArrayList = new ArrayList();
          ArrayList userTypeArrayList = new ArrayList();
          ArrayList userLevelArrayList = new ArrayList();

          // A course without a roster ends the whole method at once, so tables already written for
          // earlier courses stay in the response and the closing links are not appended.
          if (rosterID == 0)
          {
            AppendHtmlTotalFeedbackMessage(
              "No Roster Assigned",
              "There is no roster assigned to this course.",
              "Therefore, you cannot view the grade report.",
              "",
              "",
              userHash,
              responseBodyArrayList);
            return;
          }

          Roster roster = new Roster();
          // The seven lists are filled in step, so index p in each of them refers to the same
          // roster member.
          roster.fillUserInfoArrayListsForRoster(
            rosterID,
            userNameArrayList,
            firstNameArrayList,
            userNumberArrayList,
            userEmailArrayList,
            lastNameArrayList,
            userTypeArrayList,
            userLevelArrayList,
            responseBodyArrayList,
            userHash);

          if (!bFirstTime)
          {
            bFirstTime = true;

            int SYLLABUS = (int)userHash["Syllabus"];
            int CALENDAR = (int)userHash["Calendar"];

            heading = "";
            tempObject = null;

            // The event's Heading is looked up once, by the session syllabus and the requested
            // event, and becomes the report's subtitle; a missing row leaves the subtitle empty.
            sqlComm = "select Heading from Events where SyllabusID = " + syllabus + " and EventID = " + nEventID;
            tempObject = SubmitSqlExecuteScalar(sqlComm, userHash);
            if (tempObject != null)
            {
              heading = (string)tempObject;
              heading = heading.Trim(); // clean up any possible extraneous whitespace
            }
            // one time part of processing goes here
            AppendHtmlHeading("Tracking Report",true,false,2,userHash,responseBodyArrayList);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(heading, false), true, true, 0, userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

            // When the session has no FillColor2, ffeedd is used, and this default also carries
            // into every later table of the report.
            if (FillColor2 == null)
            {
              FillColor2 = "ffeedd";
            }
            BeginHtmlSizedTable(true,1,0,7,0,"",FillColor2,responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,0,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Checkmarks indicate completed assignments.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click any student's name for individual grades.", true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList,true);

            AppendHtmlBreak(responseBodyArrayList);

          } // end of if (bFirstTime)

          // the processing unit

          heading = (string)tempCourseInfoStringArrayList[j];
          // Each matching course gets its caption line and its own table, which starts with the
          // column headings.
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(heading, false), true, responseBodyArrayList);
          BeginHtmlSizedTable(true,1,0,2,0,"",FillColor2,responseBodyArrayList);

          // Column Headings of Class Gradebook

          appendHtmlClassGradesTableHeadings(3,userHash,responseBodyArrayList);

          string userName = null;
          int userID = -1;
          int numberOfRowsDisplayed = 0;
          int numberOfRowsPrinted = 0;
          for (int p = 0; p < userNameArrayList.Count; p++)
          {
            // Only roster entries whose type is greater than 4 get a row; the others are skipped
            // but still count toward the "entries remaining" test below.
            int learnerType = (int) userTypeArrayList[p];
            if (learnerType > 4)
            {
              // This counter triggers repeated headings. It rises to 10 on the tenth printed
              // student and is reset, so headings are repeated just before the 10th, 20th, 30th…
              // printed rows, but only while more than 3 roster entries remain from index p.
              numberOfRowsPrinted++;

              if (numberOfRowsPrinted > 9)
              {
                numberOfRowsPrinted = 0;

                if ( (userNameArrayList.Count - p) > 3)
                {
                  // This counter counts the repeated headings. On the fourth repeat it passes 3,
                  // and the table is closed and a new one opened before the headings, so roughly
                  // every 40 printed rows start a fresh table.
                  numberOfRowsDisplayed++;

                  if (numberOfRowsDisplayed > 3)
                  {
                    numberOfRowsDisplayed = 0;

                    ConcludeHtmlTable(responseBodyArrayList, true);
                    AppendHtmlBreak(responseBodyArrayList);
                    BeginHtmlSizedTable(true,1,0,2,0,"",FillColor2,responseBodyArrayList);
                  }

                  appendHtmlClassGradesTableHeadings(3,userHash,responseBodyArrayList);

                }
              } // end of if (numberOfRowsPrinted > 9)

              BeginHtmlTableRow(responseBodyArrayList);

              // Write out the names of the students first

              userID = (int) userNumberArrayList[p];
              userName = (string) userNameArrayList[p];
              userName += ", " + (string) firstNameArrayList[p];
              // The name links to ListGradesFor{UserID}.{CourseID}.{SyllabusID}; for user 57 in
              // course 12 under syllabus 3 this gives ListGradesFor57.12.3, which
              // listGradesForIndividualStudent takes apart.
              htmlComm = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" +
                "ListGradesFor" + userID + "." + globCurrentCourse + "." + globCurrentSyllabus + "\"";
              if (bClassGradesLink)
              {
                htmlComm += " target=\"_blank\"";
              }
              htmlComm += ">" + ConvertHtmlHexCodesToChars(userName, false) + "</a>";
              CreateHtmlTableCell(htmlComm,false,responseBodyArrayList);

              // Email Addresses Column

              userName = (string) userEmailArrayList[p];
              // An empty email becomes &nbsp; so the cell still renders with its border.
              if (userName.CompareTo("") == 0)
              {
                userName = "&nbsp;";
              }
              CreateHtmlTableCell(ConvertHtmlHexCodesToChars(userName, false), false, responseBodyArrayList);

              // Bang out the completion of events check marks

              string icon = uncheckedBoxIcon;
              string altTextKey = "UncheckedBoxIconAltText";

              // Completion is judged by whether a Records row exists for the UserID, CourseID,
              // SyllabusID and EventID key. A null scalar means no row and leaves the box
              // unchecked; the value of Tracking itself is not inspected.
              sqlComm = "select Tracking from Records where" +
                        " UserID = " + userID +
                        " and CourseID = " + globCurrentCourse +
                        " and SyllabusID = " + globCurrentSyllabus +
                        " and EventID = " + nEventID;
              tempObject = SubmitSqlExecuteScalar(sqlComm, userHash);

              if (tempObject != null)
              {
                icon = checkedBoxIcon;
                altTextKey = "CheckedBoxIconAltText";
              } // end of if (tempObject != null)

              BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);

              // Performance of specific event checkmarks and such goes here.
              htmlComm = "<img src=\"";
              // An icon path that does not start with "http" is treated as relative and prefixed
              // with SerfWebDirectoryURL; a full URL is used as it is.
              if (icon != null && !icon.StartsWith("http"))
              {
                htmlComm += SerfWebDirectoryURL;
              }
              htmlComm += icon +
              "\" width=18 height=19";
              // The alt text is looked up under the key that matches the chosen icon, so the
              // checked and unchecked images get different alt text.
              htmlComm = AppendAltTextTag(htmlComm, altTextKey, userHash);
              htmlComm += ">";
              AppendHtmlText("", c.NOCOLOR, userHash, htmlComm, false, responseBodyArrayList);

              ConcludeHtmlTableCell(responseBodyArrayList);

            } // end of if (learnerType > 4)

          } // end of for (int p = 0; p < userNameArrayList.Count; p++)

          ConcludeHtmlTable(responseBodyArrayList, true);
          AppendHtmlBreak(responseBodyArrayList);

        } // end of if (bExecute)

      } // end of for (int j = 0; j < nRoomsAccessCount; j++)

      // After the course loop, a framed link to the Class Grades summary and the user's options
      // are appended.
      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      htmlComm = "Go to the <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ClassGrades\">" +
        "Class Grades</a> report summary.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlComm, true, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

      AppendHtmlTransparentSpacer(7,userHash,responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);

      // END OF CLASS ROSTER TRACKING
    } // end of inspectTracking(...)

    /// <summary>
    /// Shows the item analysis for the requested EventID in the session's course and syllabus,
    /// after the grade access check. ItemAnalysis does the whole report; this method adds only the
    /// spacing and a link back to the Class Grades page.
    /// </summary>
    public void inspectSurvey(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      int syllabus = (int)userHash["Syllabus"];
      int course = (int) userHash["Course"];
      int type = (int) userHash["Type"];
      int id = (int) userHash["ID"];
      string htmlComm = "";
      string FillColor2 = (string)userHash["FillColor2"];
      HttpRequest request = (HttpRequest) userHash["HttpRequest"];
      string eventID = request["EventID"];

      if (!this.isThisUserPermittedAccessToGradesInCourse(course,userHash,responseBodyArrayList))
      {
        AppendHtmlTotalFeedbackMessage(
          "Access to Grades Denied",
          "You are not authorized to submit grades in this course.",
          "If you think you should be, consult your Serf system staff.",
          "",
          "",
          userHash,
          responseBodyArrayList);
        return;
      }

      ItemAnalysis itemAnalysis = new ItemAnalysis();
      // EventID is passed on as the raw request string, and syllabus and course are converted to
      // strings for the module.
      itemAnalysis.performItemAnalysisModule(eventID, syllabus.ToString(), course.ToString(), userHash, responseBodyArrayList);

      AppendHtmlTransparentSpacer(9,userHash,responseBodyArrayList);

      // Construct the return button here.

      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      htmlComm = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ClassGrades\">" +
        "Return to the Gradebook</a>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlComm, true, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(9,userHash,responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);

    } // end of method inspectSurvey

    /// <summary>
    /// Shows the item analysis for an event and then one diagnosis table for each roster member who
    /// has tried the module, in roster order.
    /// </summary>
    public void inspectDiagnostic(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      int syllabus = (int)userHash["Syllabus"];
      int course = (int) userHash["Course"];
      int type = (int) userHash["Type"];
      int id = (int) userHash["ID"];
      string htmlComm = "";
      string FillColor2 = (string)userHash["FillColor2"];
      HttpRequest request = (HttpRequest) userHash["HttpRequest"];
      string eventID = request["EventID"];

      if (!this.isThisUserPermittedAccessToGradesInCourse(course,userHash,responseBodyArrayList))
      {
        AppendHtmlTotalFeedbackMessage(
          "Access to Grades Denied",
          "You are not authorized to submit grades in this course.",
          "If you think you should be, consult your Serf system staff.",
          "",
          "",
          userHash,
          responseBodyArrayList);
        return;
      }

      ItemAnalysis itemAnalysis = new ItemAnalysis();
      itemAnalysis.performItemAnalysisModule(eventID, syllabus.ToString(), course.ToString(), userHash, responseBodyArrayList);

      AppendHtmlTransparentSpacer(9,userHash,responseBodyArrayList);

      // Collect roster info

      ArrayList userNameArrayList = new ArrayList();
      ArrayList lastNameArrayList = new ArrayList();
      ArrayList userNumbersArrayList = new ArrayList();
      ArrayList firstNameArrayList = new ArrayList();
      ArrayList userEmailArrayList = new ArrayList();
      ArrayList userTypeArrayList = new ArrayList();
      ArrayList userLevelArrayList = new ArrayList();
      int rosterID = -1;
      // If the course has no Courses row, rosterID stays -1 and is handed to the roster filler as
      // it is.
      string sqlComm = "select RosterID from Courses where CourseID = " + course;
      object tempObject = SubmitSqlExecuteScalar(sqlComm, userHash);
      if (tempObject != null)
      {
        rosterID = (int) tempObject;
      }
      Roster roster = new Roster();
      roster.fillUserInfoArrayListsForRoster(
        rosterID,
        userNameArrayList,
        firstNameArrayList,
        userNumbersArrayList,
        userEmailArrayList,
        lastNameArrayList,
        userTypeArrayList,
        userLevelArrayList,
        responseBodyArrayList,
        userHash);

      htmlComm = "";
      sqlComm = "";

      string heading = "";
      int nEventID = 0;
      // A missing or non-numeric EventID falls back to 0 here, so the Heading lookup then finds no
      // event.
      try
      {
        nEventID = Convert.ToInt32(eventID);
      }
      catch (Exception)
      {
        nEventID = 0;
      }
      sqlComm = "select Heading from Events where SyllabusID = " +
        syllabus + " and EventID = " + nEventID;
      tempObject = SubmitSqlExecuteScalar(sqlComm, userHash);
      if (tempObject != null)
      {
        heading = (string)tempObject;
        heading = heading.Trim(); // clean up any possible extraneous whitespace
      }
      // The event Heading is read as an integer and used as numberOfTriesOnModule for the Exam
      // calls; an empty or non-numeric heading makes Convert.ToInt32 throw.
      int numberOfTriesOnModule = Convert.ToInt32(heading);
      int userID = -1;

      Exam exam = new Exam();

      // write out tables containing diagnoses for each student who completed the event

      if (userNumbersArrayList.Count > 0)
      {
        // The first pass records each student's most recent try, at the same index as
        // userNumbersArrayList, before any table is written; the second pass reads it back by that
        // index.
        ArrayList maxNumberOfTryOnExam = new ArrayList();
        for (int i = 0; i < userNumbersArrayList.Count; i++)
        {
          userID = (int) userNumbersArrayList[i];
          int iMaxNumberOfTryOnExam = exam.getMostRecentTryOnModule(
            numberOfTriesOnModule.ToString(), userID, course, syllabus.ToString(), eventID,
            userHash, responseBodyArrayList);
          maxNumberOfTryOnExam.Add(iMaxNumberOfTryOnExam);
        }

        // ColCellPadding is optional; when it is missing or empty, the tables use a cell padding
        // of 0.
        string valueOfUserHash = (string)userHash["ColCellPadding"];
        int userHashCellpadding = 0;
        if (valueOfUserHash != null && valueOfUserHash.CompareTo("") != 0)
        {
          userHashCellpadding = Convert.ToInt32(valueOfUserHash);
        }

        for (int i = 0; i < userNumbersArrayList.Count; i++)
        {
          userID = (int) userNumbersArrayList[i];
          int iMaxNumberOfTryOnExam = (int) maxNumberOfTryOnExam[i];
          // if this is zero then skip this student altogether
          if (iMaxNumberOfTryOnExam > 0)
          {
            // Each student with a try gets a one-cell table holding a heading and the diagnoses
            // that Exam writes for that try.
            BeginHtmlSizedTable(true,1,0,userHashCellpadding,0,"",FillColor2,responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
            // The heading reads first name then the userName entry, for example "Diagnoses for Ana
            // Lopez".
            heading = "Diagnoses for " + (string) firstNameArrayList[i] + " " + (string) userNameArrayList[i];
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(heading, false), true, true, 0, userHash, responseBodyArrayList);
            exam.appendHtmlDiagnosesFromSelfAssessment(userID, numberOfTriesOnModule, iMaxNumberOfTryOnExam,
              Convert.ToInt32(eventID), syllabus, course, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList,true);
            AppendHtmlTransparentSpacer(9,userHash,responseBodyArrayList);
          } // end of if (maxNumberOfTryOnExam > 0)
        } // end of for (int i=0; i<userNumbersArrayList.Count; i++)
      } // end of if (userNumbersArrayList.Count > 0)

      // Construct the return button here.

      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      htmlComm = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ClassGrades\">" +
        "Return to the Gradebook</a>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlComm, true, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(9,userHash,responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);

    } // end of method inspectDiagnostic

    // The grade form of one student (displayGradeSpecificEventForm) links an exam or a strand as
    // InspectExam{UserID}.{CourseID}.{SyllabusID}.{EventID}.{EventType}>{Window} (InspectStrand
    // likewise). The student's most recent try on the module is shown section by section, with
    // the answers, feedbacks and comments, as the student's own review shows them.

    public void inspectModule(int iModuleType, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // The command is parsed by skipping its leading letters, cutting at the first '>' and
      // splitting on '.'. For "InspectExam57.12.3.8.2>1" this gives 57.12.3.8.2, so the user is
      // 57, the course 12, the syllabus 3 and the event 8; the fifth part and the window are not
      // used here.
      string command = (string) userHash["Command"];
      int start = 0;
      while (start < command.Length && Char.IsLetter(command[start])) start++;
      string[] parts = command.Substring(start).Split('>')[0].Split('.');
      int userID = 0, courseID = 0, syllabusID = 0, eventID = 0;
      // Fewer than four parts, or any of the first four not an integer, ends the method with a
      // message before the access check runs.
      if (parts.Length < 4 || !int.TryParse(parts[0], out userID) || !int.TryParse(parts[1], out courseID)
        || !int.TryParse(parts[2], out syllabusID) || !int.TryParse(parts[3], out eventID))
      {
        AppendHtmlTotalFeedbackMessage("Inspection Not Possible", "The student and the event to inspect could not be identified.",
          "", "", "", userHash, responseBodyArrayList);
        return;
      }
      // Access is checked against the course taken from the command, not the session's Course, so
      // the check applies to the course being inspected.
      if (!this.isThisUserPermittedAccessToGradesInCourse(courseID,userHash,responseBodyArrayList))
      {
        AppendHtmlTotalFeedbackMessage(
          "Access to Grades Denied",
          "You are not authorized to submit grades in this course.",
          "If you think you should be, consult your Serf system staff.",
          "",
          "",
          userHash,
          responseBodyArrayList);
        return;
      }

      // The Events heading of a module event holds the ModuleID, as inspectDiagnostic reads it.
      Exam exam = new Exam();
      Hashtable hashParameters = new Hashtable();
      hashParameters.Add("@SyllabusID", syllabusID);
      hashParameters.Add("@EventID", eventID);
      // The Events lookup is parameterized; a missing event leaves moduleID empty.
      object tempObject = SubmitSqlExecuteScalarWithParameters("select Heading from Events where SyllabusID = @SyllabusID and EventID = @EventID",
        hashParameters, userHash);
      string moduleID = (tempObject == null) ? "" : ((string) tempObject).Trim();
      hashParameters = new Hashtable();
      hashParameters.Add("@UserID", userID);
      string studentName = "";
      // FirstName and LastName are queried separately and joined with one space, with any missing
      // part skipped; for example, only a LastName of Lopez gives "Lopez".
      foreach (string column in new string[] {"FirstName", "LastName"})
      {
        tempObject = SubmitSqlExecuteScalarWithParameters("select " + column + " from Users where UserID = @UserID", hashParameters, userHash);
        if (tempObject != null) studentName = (studentName + " " + ((string) tempObject).Trim()).Trim();
      }

      // Any module type other than c.MODULE_TYPE_STRAND is titled as an exam.
      string heading = (iModuleType == c.MODULE_TYPE_STRAND) ? "Inspect a Strand" : "Inspect an Exam";
      AppendHtmlHeading(heading, true, false, 2, userHash, responseBodyArrayList);
      // The module title has its HTML stripped before it is combined with the student's name into
      // the subheading.
      AppendHtmlHeading(StripHtml(GetModuleTitle(moduleID, userHash, responseBodyArrayList)) + " (" +
        ConvertHtmlHexCodesToChars(studentName, false) + ")", true, true, 0, userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

      // A try number below 1 means nothing is recorded, so only a notice is shown and no sections
      // are drawn.
      int iTry = exam.getMostRecentTryOnModule(moduleID, userID, courseID, "" + syllabusID, "" + eventID, userHash, responseBodyArrayList);
      if (iTry < 1)
      {
        AppendHtmlTotalFeedbackMessage("Nothing to Inspect", "No answers have been recorded for this student on this module.",
          "", "", "", userHash, responseBodyArrayList);
      }
      else
      {
        int sections = exam.getNumberOfSectionsInModule(moduleID, userHash);
        // Sections are numbered from 1 up to the module's count inclusive and are drawn in that
        // order for the chosen try.
        for (int section = 1; section <= sections; section++)
        {
          exam.displaySectionItems(userID, Convert.ToInt32(moduleID), iModuleType, section, iTry, -1, syllabusID, courseID, eventID,
            0, 0, true, userHash, responseBodyArrayList);
        }
      }

      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      // The link back to the grade form reuses the command with its leading letters removed, so
      // InspectExam57.12.3.8.2>1 returns to GradeEvent57.12.3.8.2>1. The text is attribute-encoded
      // because it is placed inside the href.
      string htmlComm = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?GradeEvent" + HttpUtility.HtmlAttributeEncode(command.Substring(start)) +
        "\">Return to the grade form</a> | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ClassGrades\">Return to the Gradebook</a>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlComm, true, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
    } // end of method inspectModule

    /// <summary>
    /// Passes the user part of a ListGradesFor command to listIndividualGrades as a UserID query
    /// string.
    /// </summary>
    public void listGradesForIndividualStudent(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // use the command to extract the userName
      string command = (string) userHash["Command"];
      // Substring(13) drops the 13 characters of "ListGradesFor", so ListGradesFor57.12.3 becomes
      // UserID=57.12.3, with the course and syllabus left attached. A command shorter than 13
      // characters makes Substring throw.
      string uid = command.Substring(13);
      string urlOfCurrentRequest = "UserID=" + uid;
      listIndividualGrades(urlOfCurrentRequest, userHash, responseBodyArrayList);
      return;
    } // end of method listGradesForIndividualStudent

    // END OF RECORDS INSPECTION
  } // end of class Records
} // end of namespace Serf
