using System;  // for Int32, Convert, and Exception
using System.Data; // for DataSet
using System.Data.SqlClient;  // for SqlConnection, SqlDataAdapter, SqlDataReader, SqlCommand, SqlParameter
using System.Collections;  // for ArrayList and Hashtable
using System.Web;  // for HttpRequest, HttpResponse, and HttpUtility
using System.Security.Cryptography;  // for RSACryptoServiceProvider, RSAParameters, RSA, SHA1, SHA1CryptoServiceProvider
using System.Text;  // for Encoding
using System.IO;  // for FileInfo, FileStream, and StreamReader
using System.Xml;  // for XmlNamespaceManager and XmlDocument
namespace Serf
{
  public partial class SystemRequest : Utility
  {
    /// <summary>
    /// Runs each cleanup the administrator ticked, in a fixed order, and streams an HTML progress
    /// report as it goes. Later steps test against tables that earlier steps have already pruned.
    /// So running them all in one request removes whole chains: modules, then pools, then items,
    /// and users, then personal calendars. Running them one at a time over several requests can
    /// leave rows that a single full run would have caught.
    /// </summary>
    public void clean (Hashtable userHash, ArrayList responseBodyArrayList)
    //
    // This Serf method cleans the database and then tells the user what has been done.
    { // Begin method clean.
      // Get the following objects from the web context.
      HttpRequest request = (HttpRequest) userHash["HttpRequest"];
      // Each option is on only when its request value is exactly "Yes". Any other value, or a
      // missing field, leaves that step out.
      String deleteSyllabi = request["DeleteSyllabi"];
      String deleteRecords = request["DeleteRecords"];
      String deleteSubmittedFiles = request["DeleteSubmittedFiles"];
      String deleteModules = request["DeleteModules"];
      String deletePools = request["DeletePools"];
      String deleteItems = request["DeleteItems"];
      String deleteDiagnoses = request["DeleteDiagnoses"];
      String deleteCalendars = request["DeleteCalendars"];
      String deleteRosters = request["DeleteRosters"];
      String deleteTeams = request["DeleteTeams"];
      String deleteStyles = request["DeleteStyles"];
      String deleteRooms = request["DeleteRooms"];
      String deleteForums = request["DeleteForums"];
      String deleteHistory = request["DeleteHistory"];
      String deleteInstructors = request["DeleteInstructors"];
      String deleteAssistants = request["DeleteAssistants"];
      String deleteStudents = request["DeleteStudents"];
      String deletePersonalCalendars = request["DeletePersonalCalendars"];
      String deleteTempText = request["DeleteTempText"];
      String deleteContentText = request["DeleteContentText"];
      String deleteAnswerText = request["DeleteAnswerText"];
      String deleteCommentText = request["DeleteCommentText"];
      String deleteCalendarText = request["DeleteCalendarText"];
      String deleteUserCalendarText = request["DeleteUserCalendarText"];
      String deleteStyleText = request["DeleteStyleText"];
      //
      if (deleteSyllabi == null) { deleteSyllabi = ""; } // if no records
      //
      if (deleteRecords == null) { deleteRecords = ""; } // if no records
      //
      if (deleteSubmittedFiles == null) { deleteSubmittedFiles = ""; } // if no records
      //
      if (deleteModules == null) { deleteModules = ""; } // if no records
      //
      if (deletePools == null) { deletePools = ""; } // if no records
      //
      if (deleteItems == null) { deleteItems = ""; } // if no records
      //
      if (deleteDiagnoses == null) { deleteDiagnoses = ""; } // if no records
      //
      if (deleteCalendars == null) { deleteCalendars = ""; } // if no records
      //
      if (deleteRosters == null) { deleteRosters = ""; } // if no records
      //
      if (deleteTeams == null) { deleteTeams = ""; } // if no records
      //
      if (deleteStyles == null) { deleteStyles = ""; } // if no records
      //
      if (deleteRooms == null) { deleteRooms = ""; } // if no records
      //
      if (deleteForums == null) { deleteForums = ""; } // if no records
      //
      if (deleteHistory == null) { deleteHistory = ""; } // if no records
      //
      if (deleteInstructors == null) { deleteInstructors = ""; } // if no records
      //
      if (deleteAssistants == null) { deleteAssistants = ""; } // if no records
      //
      if (deleteStudents == null) { deleteStudents = ""; } // if no records
      //
      if (deletePersonalCalendars == null) { deletePersonalCalendars = ""; } // if no records
      //
      if (deleteTempText == null) { deleteTempText = ""; } // if no records
      //
      if (deleteContentText == null) { deleteContentText = ""; } // if no records
      //
      if (deleteAnswerText == null) { deleteAnswerText = ""; } // if no records
      //
      if (deleteCommentText == null) { deleteCommentText = ""; } // if no records
      //
      if (deleteCalendarText == null) { deleteCalendarText = ""; } // if no records
      //
      if (deleteUserCalendarText == null) { deleteUserCalendarText = ""; } // if no records
      //
      if (deleteStyleText == null) { deleteStyleText = ""; } // if no records
      //
      // Declare other memory objects.
      String myString = "";
      HttpResponse response = (HttpResponse) userHash["HttpResponse"];
      String servicePath = "";
      String myClause = "";
      //
      Int32 counter = 0;
      //
      SqlDataReader dbReader = null;
      //
      myString += "<h1>Clean Database Results</h1>";
      // Every step writes and flushes its own fragment so the page fills in while the long-running
      // deletes proceed. Nothing is buffered until the end.
      response.Write(myString); response.Flush();
      //
      // If the instructor wants to delete orphaned syllabi in the database, do so.
      if (deleteSyllabi.CompareTo("Yes") == 0)
      { // Begin if deleteSyllabi.
        myString = "<p>Serf is deleting the orphaned syllabi; please wait . . . ";
        response.Write(myString); response.Flush();
        // The row whose ID equals the identity value is blanked rather than deleted, so that row
        // stays in the table. Only orphans with smaller IDs are removed in the next statement, and
        // rows above the identity value are never touched here.
        myClause = "update Syllabi set OwnerID = 0, Title = '' where SyllabusID = " + c.identitySyllabusIDinSyllabiTable + " and SyllabusID NOT IN (select SyllabusID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        // Runs after the blanking update, and its count overwrites the one from that update. So
        // the message reports only rows actually deleted.
        myClause = "delete from Syllabi where SyllabusID < " + c.identitySyllabusIDinSyllabiTable + " and SyllabusID NOT IN (select SyllabusID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " syllabi deleted: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        // Events follow the same pattern as Syllabi: the event at the identity syllabus ID is
        // zeroed in every column, and orphaned events below it are deleted.
        myClause = "update Events set SyllabusID = 0, Position = 0, Type = 0, Heading = '', Tracking = 0, Weight = 0, Deadline = 0, Columns = 0, Formatting = 0, Gallery = 0, Text = '' where SyllabusID = " + c.identitySyllabusIDinSyllabiTable + " and SyllabusID NOT IN (select SyllabusID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " events zeroed: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        myClause = "delete from Events where SyllabusID < " + c.identitySyllabusIDinSyllabiTable + " and SyllabusID NOT IN (select SyllabusID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " events deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteSyllabi.
      //
      // If the instructor wants to delete records of orphaned syllabi and files, do so.
      if (deleteRecords.CompareTo("Yes") == 0)
      { // Begin if deleteRecords.
        myString = "<p>Serf is deleting the orphaned records; please wait . . . ";
        response.Write(myString); response.Flush();
        // These result tables are keyed by SyllabusID and checked against Courses, not Syllabi. A
        // result row goes as soon as no course uses its syllabus, even if the syllabus row itself
        // is still present.
        myClause = "delete from Records where SyllabusID NOT IN (select SyllabusID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = "records deleted: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        //
        myClause = "delete from DiagnosticResults where SyllabusID NOT IN (select SyllabusID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " diagnostic records deleted: " + counter;
        response.Write(myString); response.Flush();
        //
        myClause = "delete from ItemResults where SyllabusID NOT IN (select SyllabusID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " Item results records deleted: " + counter;
        response.Write(myString); response.Flush();
        //
        myClause = "delete from ItemResultstrings where SyllabusID NOT IN (select SyllabusID from Courses)";
        // Rows of ItemResultstrings go with ItemResults, but their count is not reported.
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        //
        myClause = "delete from ModuleResults where SyllabusID NOT IN (select SyllabusID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " Module results records deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteRecords.
      //
      // If the instructor wants to delete the orphaned submitted files in the submissions directory, do so.
      if (deleteSubmittedFiles.CompareTo("Yes") == 0)
      { // Begin if deleteSubmittedFiles.
        myString = "<p>Serf is deleting the orphaned file submissions; please wait . . . ";
        response.Write(myString); response.Flush();
        Int32 folderCounter = 0;
        // Submissions sit in one folder per syllabus under this directory. Plain files in it are
        // skipped.
        String servicePath1 = c.sSerfSubmitDirectory;
        String myName = "";
        String myFullPath = "";
        if (!Directory.Exists(servicePath1))
        { // Begin if not exists directory.
          myString = "Could not delete submitted files because " + servicePath1 + " is not a directory.";
          response.Write(myString); response.Flush();
        } // End if not exists directory.
        else
        { // Begin if exists directory.
          String[] myFolderList = Directory.GetFileSystemEntries(servicePath1);
          foreach (String folderListing in myFolderList)
          { // Begin foreach.
            myName = Path.GetFileName(folderListing);
            // A trailing backslash is added only when missing, so a configured path with or
            // without one gives the same full path.
            myFullPath = servicePath1; if (!myFullPath.EndsWith(@"\")) { myFullPath += @"\"; }
            myFullPath += myName;
            //
            // If the file name is a directory, process it.
            if (Directory.Exists(myFullPath))
            { // Begin if directory.
              // The text after the 8 characters of "Syllabus" is taken as the syllabus ID. For
              // example, a folder ending in "Syllabus42" gives "42". Folders without "Syllabus"
              // anywhere in their path are left alone.
              Int32 syllabusIndex = myFullPath.IndexOf("Syllabus");
              if (syllabusIndex != -1)
              { // Begin if ID found.
                String syllabusIDstring = myFullPath.Substring(syllabusIndex + 8);
                String testTitle = GetSyllabusTitle(syllabusIDstring, userHash, responseBodyArrayList);
                // An empty title from GetSyllabusTitle is the sign of an orphan. Only then is the
                // whole folder tree removed and counted.
                if (testTitle.Length == 0)
                { // Begin if empty title.
                  deleteTree (myFullPath, userHash, responseBodyArrayList);
                  folderCounter += 1;
                } // End if empty title.
              } // End if ID found.
            } // End if directory.
          } // End foreach.
        } // End if exists directory.
        myString = " file folders deleted: " + folderCounter;
        response.Write(myString); response.Flush();
      } // End if deleteSubmittedFiles.
      //
      // If the instructor wants to delete orphaned modules, do so.
      if (deleteModules.CompareTo("Yes") == 0)
      { // Begin if deleteModules.
        myString = "<p>Serf is deleting orphaned modules; please wait . . . ";
        response.Write(myString); response.Flush();
        //
        myClause = "delete from ModuleIndex where ModuleID NOT IN (select convert (int, Heading) from Events where (Type = 19 or Type = 20 or Type = 28 or Type = 29))";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " modules deleted from the module index: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        //
        myClause = "delete from Modules where ModuleID NOT IN (select ModuleID from ModuleIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " module entries deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteModules.
      //
      // If the instructor wants to delete orphaned pools, do so.
      if (deletePools.CompareTo("Yes") == 0)
      { // Begin if deletePools.
        myString = "<p>Serf is deleting orphaned pools; please wait . . . ";
        response.Write(myString); response.Flush();
        //
        myClause = "delete from PoolIndex where PoolID NOT IN (select PoolID from Modules)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " pools deleted from the index: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        //
        myClause = "delete from Pools where PoolID NOT IN (select PoolID from PoolIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " pool entries deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deletePools.
      //
      // If the instructor wants to delete orphaned items, do so.
      if (deleteItems.CompareTo("Yes") == 0)
      { // Begin if deleteItems.
        myString = "<p>Serf is deleting orphaned items; please wait . . . ";
        response.Write(myString); response.Flush();
        //
        // First create a temporary table of Item ID numbers whose items are on syllabus.
        String clause = "create table TempItemsOnSyll (ItemID int not null)";
        Tables mySerf = new Tables();
        mySerf.createSerfTable("TempItemsOnSyll", clause, false, userHash, responseBodyArrayList);
        //
        // Second create a list of Item ID numbers whose items are on syllabus.
        ArrayList myArrayList = new ArrayList();
        Int32 intID;
        Int32 i;
        Int32 myItem;
        // Events of these types store an item ID in their Text column. Each of those IDs is kept
        // even when no pool references it.
        myClause = "select text from Events where (Type >= 23 and Type <= 27) or Type = " + c.ITEM_LEFT_SIDEBAR + "or Type = " + c.ITEM_RIGHT_SIDEBAR + "or Type = " + c.ITEM_LOGON_FORM + "or Type = " + c.ITEM_LOGOUT_FORM + " or (Type >= 30 and Type <= 33) or (Type >= 13 and Type <= 18) or Type = " + c.ITEM_DATABASE_VIEWER + " or Type = " + c.ITEM_SEARCH_FORM;
        dbReader = SubmitSqlExecuteReader(myClause, true, userHash);
        if (dbReader != null)
        { // Begin if not null reader.
          while (dbReader.Read())
          { // Begin while reader.
            // Text must hold a whole number. A non-numeric value throws FormatException and stops
            // the whole cleanup at this point.
            intID = Convert.ToInt32((String) dbReader["Text"]);
            myArrayList.Add (intID);
          } // End while reader.
          // The reader is closed before the insert loop, which sends further commands.
          dbReader.Close();
        } // End if not null reader.
        myString = " ID lists created: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        // Third fill the temporary table with the array of Item ID.
        for (i=0; i < myArrayList.Count; i++)
        { // Begin for synchronizes.
          myItem = (Int32) myArrayList[i];
          // One insert per ID. A list of n IDs costs n round trips to the database.
          myClause = "insert into TempItemsOnSyll values (" + myItem + ")";
          counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        } // End for synchronizes.
        myString = " temporary arrays created: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        //
        // Fourth execute the delete statement.
        myClause = "delete from ItemIndex where ItemID NOT IN (select ItemID from Pools) and ItemID NOT IN (select ItemID from TempItemsOnSyll)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " test items deleted from index: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        //
        myClause = "delete from Items where ItemID NOT IN (select ItemID from ItemIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " test items deleted: " + counter;
        response.Write(myString); response.Flush();
        //
        // Fifth delete the temporary table.
        myClause = "drop table TempItemsOnSyll";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
      } // End if deleteItems.
      //
      // If the instructor wants to delete orphaned diagnoses, do so.
      if (deleteDiagnoses.CompareTo("Yes") == 0)
      { // Begin if deleteDiagnoses.
        myString = "<p>Serf is deleting orphaned diagnoses; please wait . . . ";
        response.Write(myString); response.Flush();
        //
        myClause = "delete from Diagnoses where DiagnosisID NOT IN (select convert (int, Feedback) from Items where Parameter = 43)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        //
        myClause = "delete from Diagnosticstrings where DiagnosisID NOT IN (select convert (int, Feedback) from Items where Parameter = 43)";
        // Only the count from the Diagnoses delete is reported. This statement's count is
        // discarded.
        SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " diagnoses deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteDiagnoses.
      //
      // If the instructor wants to delete orphaned calendars, do so.
      if (deleteCalendars.CompareTo("Yes") == 0)
      { // Begin if deleteCalendars.
        myString = "<p>Serf is deleting orphaned calendars; please wait . . . ";
        response.Write(myString); response.Flush();
        // Same identity-row pattern as syllabi: blank the identity calendar if orphaned, delete
        // orphans below it.
        myClause = "update CalendarIndex set OwnerID = 0, Title = '' where CalendarID = " + c.identityCalendarIDinCalendarIndexTable + " and CalendarID NOT IN (select CalendarID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from CalendarIndex where CalendarID < " + c.identityCalendarIDinCalendarIndexTable + " and CalendarID NOT IN (select CalendarID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " calendars deleted: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        // Dates are tested against CalendarIndex, not Courses. Running this after the index
        // cleanup lets dates of calendars removed just above go in the same pass.
        myClause = "update Calendars set DateID = 0, CalendarID = 0, DateTime = '', Type = 0, Title = '', Columns = 0, Formatting = 0, Text = '' where DateID = " + c.identityDateIDinCalendarsTable + " and CalendarID NOT IN (select CalendarID from CalendarIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from Calendars where DateID < " + c.identityDateIDinCalendarsTable + " and CalendarID NOT IN (select CalendarID from CalendarIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " calendar dates deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteCalendars.
      //
      // If the instructor wants to delete orphaned rosters, do so.
      if (deleteRosters.CompareTo("Yes") == 0)
      { // Begin if deleteRosters.
        myString = "<p>Serf is deleting orphaned rosters; please wait . . . ";
        response.Write(myString); response.Flush();
        // Same identity-row pattern, applied to rosters.
        myClause = "update RosterIndex set OwnerID = 0, Title = '' where RosterID = " + c.identityRosterIDinRosterIndexTable + " and RosterID NOT IN (select RosterID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from RosterIndex where RosterID < " + c.identityRosterIDinRosterIndexTable + " and RosterID NOT IN (select RosterID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " rosters deleted: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        // Roster entries are pruned after the index so that entries of rosters just removed go as
        // well.
        myClause = "delete from Rosters where RosterID NOT IN (select RosterID from RosterIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " roster entries deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteRosters.
      //
      // If the instructor wants to delete orphaned team taught data, do so.
      if (deleteTeams.CompareTo("Yes") == 0)
      { // Begin if deleteTeams.
        myString = "<p>Serf is deleting orphaned teams; please wait . . . ";
        response.Write(myString); response.Flush();
        // Team teaching rows go when their course no longer exists. This runs before the
        // instructor cleanup, which checks TeamTeaching.
        myClause = "delete from TeamTeaching where CourseID NOT IN (select CourseID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " team teaching assignments deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteTeams.
      //
      // If the instructor wants to delete orphaned styles, do so.
      if (deleteStyles.CompareTo("Yes") == 0)
      { // Begin if deleteStyles.
        myString = "<p>Serf is deleting orphaned styles; please wait . . . ";
        response.Write(myString); response.Flush();
        // The style titled "Serf Default Style" is excluded in all three statements, so it is
        // never blanked or deleted, even when no course uses it.
        myClause = "update StyleIndex set OwnerID = 0, Title = '' where StyleID = " + c.identityStyleIDinStyleIndexTable + " and StyleID NOT IN (select StyleID from Courses) and StyleID NOT IN (select StyleID from StyleIndex where Title = 'Serf Default Style')";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from StyleIndex where StyleID < " + c.identityStyleIDinStyleIndexTable + " and StyleID NOT IN (select StyleID from Courses) and StyleID NOT IN (select StyleID from StyleIndex where Title = 'Serf Default Style')";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " styles deleted: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        // Styles are checked against Courses directly rather than against StyleIndex, and they
        // have no identity-row limit.
        myClause = "delete from Styles where StyleID NOT IN (select StyleID from Courses) and StyleID NOT IN (select StyleID from StyleIndex where Title = 'Serf Default Style')";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " style entries deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteStyles.
      //
      // If the instructor wants to delete orphaned rooms, do so.
      if (deleteRooms.CompareTo("Yes") == 0)
      { // Begin if deleteRooms.
        myString = "<p>Serf is deleting orphaned rooms; please wait . . . ";
        response.Write(myString); response.Flush();
        // Only the title of the identity room is blanked. Rooms have no owner column to reset.
        myClause = "update Rooms set Title = '' where RoomID = " + c.identityRoomIDinRoomsTable + " and RoomID NOT IN (select RoomID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from Rooms where RoomID < " + c.identityRoomIDinRoomsTable + " and RoomID NOT IN (select RoomID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " rooms deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteRooms.
      //
      // If the instructor wants to delete orphaned forums, do so.
      if (deleteForums.CompareTo("Yes") == 0)
      { // Begin if deleteForums.
        myString = "<p>Serf is deleting orphaned forums; please wait . . . ";
        response.Write(myString); response.Flush();
        // Forums are orphaned by their CourseID rather than their own ID. The identity forum keeps
        // its row with CourseID and Title reset.
        myClause = "update ForumIndex set CourseID = 0, Title = '' where ForumID = " + c.identityForumIDinForumIndexTable + " and CourseID NOT IN (select CourseID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from ForumIndex where ForumID < " + c.identityForumIDinForumIndexTable + " and CourseID NOT IN (select CourseID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " forums deleted: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        // Members, contents and strings all follow ForumIndex, so they must run after the index
        // cleanup above.
        myClause = "delete from ForumMembers where ForumID NOT IN (select ForumID from ForumIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " forum members deleted: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        myClause = "delete from ForumContents where ForumID NOT IN (select ForumID from ForumIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " forum contents deleted: " + counter + " . . . ";
        response.Write(myString); response.Flush();
        myClause = "delete from Forumstrings where ForumID NOT IN (select ForumID from ForumIndex)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " forum strings deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteForums.
      //
      // If the instructor wants to delete orphaned history logs, do so.
      if (deleteHistory.CompareTo("Yes") == 0)
      { // Begin if deleteHistory.
        myString = "<p>Serf is deleting orphaned history; please wait . . . ";
        response.Write(myString); response.Flush();
        myClause = "delete from history where  CourseID NOT IN (select CourseID from Courses)";
        counter += SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " history logs deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteHistory.
      //
      // If the instructor wants to delete orphaned instructors, do so.
      if (deleteInstructors.CompareTo("Yes") == 0)
      { // Begin if deleteInstructors.
        myString = "<p>Serf is deleting orphaned instructors; please wait . . . ";
        response.Write(myString); response.Flush();
        // UserType 3 selects instructors. The identity user row is wiped field by field instead of
        // being deleted.
        myClause = "update Users set SerfName = '', Password = '', FirstName = '', LastName = '', UserType = 0, Email = '', CD = '', Ticket = '', Event = 0, CourseID = 0 where UserID = " + c.identityUserIDinUsersTable + " and UserType = 3 and UserID NOT IN (select InstructorID from Courses)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        // The delete also spares anyone still listed in TeamTeaching, while the blanking update
        // above does not check that table.
        myClause = "delete from Users where UserID < " + c.identityUserIDinUsersTable + " and UserType = 3 and UserID NOT IN (select InstructorID from Courses) and UserID NOT IN (Select InstructorID from TeamTeaching)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " instructors deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteInstructors.
      //
      // If the instructor wants to delete orphaned assistants, do so.
      if (deleteAssistants.CompareTo("Yes") == 0)
      { // Begin if deleteAssistants.
        myString = "<p>Serf is deleting orphaned assistants; please wait . . . ";
        response.Write(myString); response.Flush();
        // UserType 4 selects assistants, who count as orphaned when no roster lists them. That is
        // why the roster cleanup above comes first.
        myClause = "update Users set SerfName = '', Password = '', FirstName = '', LastName = '', UserType = 0, Email = '', CD = '', Ticket = '', Event = 0, CourseID = 0 where UserID = " + c.identityUserIDinUsersTable + " and UserType = 4 and UserID NOT IN (select UserID from Rosters)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from Users where UserID < " + c.identityUserIDinUsersTable + " and UserType = 4 and UserID NOT IN (select UserID from Rosters)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " assistants deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteAssistants.
      //
      // If the instructor wants to delete orphaned students, do so.
      if (deleteStudents.CompareTo("Yes") == 0)
      { // Begin if deleteStudents.
        myString = "<p>Serf is deleting orphaned students; please wait . . . ";
        response.Write(myString); response.Flush();
        // UserType 5 selects students, handled like assistants.
        myClause = "update Users set SerfName = '', Password = '', FirstName = '', LastName = '', UserType = 0, Email = '', CD = '', Ticket = '', Event = 0, CourseID = 0 where UserID = " + c.identityUserIDinUsersTable + " and UserType = 5 and UserID NOT IN (select UserID from Rosters)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from Users where UserID < " + c.identityUserIDinUsersTable + " and UserType = 5 and UserID NOT IN (select UserID from Rosters)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " students deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deleteStudents.
      //
      // If the instructor wants to delete orphaned personal calendars, do so.
      if (deletePersonalCalendars.CompareTo("Yes") == 0)
      { // Begin if deletePersonalCalendars.
        myString = "<p>Serf is deleting orphaned personal calendars; please wait . . . ";
        response.Write(myString); response.Flush();
        // Personal calendars are tested against Users. Placing this after the three user cleanups
        // lets calendars of users removed above go in the same run.
        myClause = "update UserCalendars set UserID = 0, DateTime = '', Category = 0, ToldDate = '', Forewarn = 0, Title = '', Message = '' where DateID = " + c.identityDateIDinUserCalendarsTable + " and UserID NOT IN (select UserID from Users)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myClause = "delete from UserCalendars where DateID < " + c.identityDateIDinUserCalendarsTable + " and UserID NOT IN (select UserID from Users)";
        counter = SubmitSQLExecuteNonQuery(myClause, userHash);
        myString = " personal calendars deleted: " + counter;
        response.Write(myString); response.Flush();
      } // End if deletePersonalCalendars.
      //
      // Continue in other ways to clean the database.
      Int32 syllabusID, calendarID, userID;
      String syllabusIDstring2 = "";
      String calendarIDstring = "";
      String userIDstring = "";
      Hashtable courseSyllabusIDhash = new Hashtable(32);
      Hashtable courseCalendarIDhash = new Hashtable(32);
      Hashtable userHash2 = new Hashtable(128);
      Int32 ONE = 1;
      //
      // First retrieve the current syllabus ID keys into a hash table.
      myClause = "select SyllabusID from Courses where Title <> ''";
      dbReader = SubmitSqlExecuteReader(myClause, true, userHash);
      if (dbReader != null)
      { // Begin if not null reader.
        while (dbReader.Read())
        { // Begin while reader.
          syllabusID = (Int32) dbReader["SyllabusID"];
          syllabusIDstring2 = "" + syllabusID;
          // Remove before Add keeps a repeated ID from throwing ArgumentException. Each ID is
          // stored once, with the value 1.
          courseSyllabusIDhash.Remove (syllabusIDstring2);
          courseSyllabusIDhash.Add (syllabusIDstring2, ONE);
        } // End while reader.
        dbReader.Close();
      } // End if not null reader.
      // Also retrieve the current calendar ID keys into a hash table.
      myClause = "select CalendarID from Courses where Title <> ''";
      dbReader = SubmitSqlExecuteReader(myClause, true, userHash);
      if (dbReader != null)
      { // Begin if not null reader.
        while (dbReader.Read())
        { // Begin while reader.
          calendarID = (Int32) dbReader["CalendarID"];
          calendarIDstring = "" + calendarID;
          courseCalendarIDhash.Remove (calendarIDstring);
          courseCalendarIDhash.Add (calendarIDstring, ONE);
        } // End while reader.
        dbReader.Close();
      } // End if not null reader.
      // Also retrieve the current logon keys into a hash table.
      myClause = "select UserID, LastName from Users";
      dbReader = SubmitSqlExecuteReader(myClause, true, userHash);
      if (dbReader != null)
      { // Begin if not null reader.
        while (dbReader.Read())
        { // Begin while reader.
          userID = (Int32) dbReader["UserID"];
          userIDstring = "" + userID;
          String LastName = (String) dbReader["LastName"];
          // A trimmed or missing last name becomes the empty string, so the test below needs only
          // one comparison.
          if (LastName != null) { LastName = LastName.Trim(); } else { LastName = ""; }
          if (LastName != null && LastName.CompareTo("") != 0)
          { // Begin if not empty record.
            userHash2.Remove (userIDstring);
            userHash2.Add (userIDstring, ONE);
          } // End if not empty record.
        } // End while reader.
        dbReader.Close();
      } // End if not null reader.
      // Reset certain variables.
      Int32 testID = 0;
      String myID = "";
      String[] myFolderList2;
      Int32 tempCounter = 0;
      Int32 syllCounter = 0;
      Int32 ansCounter = 0;
      Int32 comCounter = 0;
      Int32 calCounter = 0;
      Int32 userCounter = 0;
      // Begin clean text files.
      String servicePath2 = c.sSerfTextDirectory;
      if (!Directory.Exists(servicePath2))
      { // Begin if not exists directory.
        myString = "An error occured getting the Serf text file directory";
        response.Write(myString); response.Flush();
      } // End if exists directory.
      else
      { // Begin if exists directory.
        String testName = null;
        String testFullPath = null;
        myFolderList2 = Directory.GetFileSystemEntries(servicePath2);
        // Order the following tests in the order of highest probability for a
        //   file in typical database cleanup.  First remove temporary text files.
        syllabusID = -1;
        // Each entry is tested against every prefix in turn. Prefixes like "temp" and "syllabus"
        // cannot both match one name, so at most one deletion applies per file.
        foreach (String testListing in myFolderList2)
        { // Begin foreach.
          testName = Path.GetFileName(testListing);
          testFullPath = servicePath2; if (!testFullPath.EndsWith(@"\")) { testFullPath += @"\"; }
          testFullPath += testName;
          // If the file name is in fact a file, test if to remove.
          if (File.Exists(testFullPath))
          { // Begin if file.
            // If file has the target prefix and extension, delete it.
            if (testName.ToLower().StartsWith ("temp") && testName.ToLower().EndsWith (".txt"))
            { // Begin if temp.
              // Temporary text files are deleted without any ID check whenever this option is on.
              if (deleteTempText.CompareTo ("Yes") == 0) { File.Delete(testFullPath); tempCounter += 1; }
            } // End if temp.
            // Second test for the syllabus files.
            if (testName.ToLower().StartsWith ("syllabus") && testName.ToLower().EndsWith (".txt"))
            { // Begin if syllabus.
              if (deleteContentText.CompareTo ("Yes") == 0)
              { // Begin if delete content text.
                testID = testName.ToLower().IndexOf ("event");
                if (testID != -1)
                { // Begin if ID found.
                  myID = "" + testName.Substring (8, testID - 8);
                  syllabusID = -1;
                  if (courseSyllabusIDhash.ContainsKey (myID)) { syllabusID = (Int32) courseSyllabusIDhash[myID]; }
                  if (syllabusID == -1) { File.Delete(testFullPath); syllCounter += 1; }
                } // End if ID found.
              } // End if delete content text.
            } // End if syllabus.
            // Third test for the answer files.
            if (testName.ToLower().StartsWith ("answer") && testName.ToLower().EndsWith (".txt"))
            { // Begin if answer.
              if (deleteAnswerText.CompareTo ("Yes") == 0)
              { // Begin if delete answer text.
                testID = testName.ToLower().IndexOf ("event");
                if (testID != -1)
                { // Begin if ID found.
                  myID = "" + testName.Substring (9, testID - 9);
                  syllabusID = -1;
                  if (courseSyllabusIDhash.ContainsKey (myID)) { syllabusID = (Int32) courseSyllabusIDhash[myID]; }
                  if (syllabusID == -1) { File.Delete(testFullPath); ansCounter += 1; }
                } // End if ID found.
              } // End if delete answer text.
            } // End if answer.
            // Fourth test for the comment files.
            if (testName.ToLower().StartsWith ("comment") && testName.ToLower().EndsWith (".txt"))
            { // Begin if comment.
              if (deleteCommentText.CompareTo ("Yes") == 0)
              { // Begin if delete comment text.
                testID = testName.ToLower().IndexOf ("event");
                if (testID != -1)
                { // Begin if ID found.
                  myID = "" + testName.Substring (10, testID - 10);
                  syllabusID = -1;
                  if (courseSyllabusIDhash.ContainsKey (myID)) { syllabusID = (Int32) courseSyllabusIDhash[myID]; }
                  if (syllabusID == -1) { File.Delete(testFullPath); comCounter += 1; }
                } // End if ID found.
              } // End if delete comment text.
            } // End if comment.
            // Fifth test for the calendar files.
            if (testName.ToLower().StartsWith ("calendar") && testName.ToLower().EndsWith (".txt"))
            { // Begin if calendar.
              if (deleteCalendarText.CompareTo ("Yes") == 0)
              { // Begin if delete calendar text.
                testID = testName.ToLower().IndexOf ("date");
                if (testID != -1)
                { // Begin if ID found.
                  myID = "" + testName.Substring (8, testID - 8);
                  syllabusID = -1;
                  if (courseCalendarIDhash.ContainsKey (myID)) { syllabusID = (Int32) courseCalendarIDhash[myID]; }
                  if (syllabusID == -1) { File.Delete(testFullPath); calCounter += 1; }
                } // End if ID found.
              } // End if delete calendar text.
            } // End if calendar.
            // Sixth test for the user calendar files.
            if (testName.ToLower().StartsWith ("usercalendar") && testName.ToLower().EndsWith (".txt"))
            { // Begin if userCalendar.
              if (deleteUserCalendarText.CompareTo ("Yes") == 0)
              { // Begin if delete user calendar text.
                testID = testName.ToLower().IndexOf ("date");
                if (testID != -1)
                { // Begin if ID found.
                  myID = "" + testName.Substring (12, testID - 12);
                  syllabusID = -1;
                  if (userHash2.ContainsKey (myID)) { syllabusID = (Int32) userHash2[myID]; }
                  if (syllabusID == -1) { File.Delete(testFullPath); userCounter += 1; }
                } // End if ID found.
              } // End if delete user calendar text.
            } // End if userCalendar.
          } // End if file.
        } // End if foreach.
        // The string tables are pruned only when their file cleanup was also ticked, and only when
        // the text directory exists.
        if (deleteContentText.CompareTo ("Yes") == 0)
        { // Begin if clean event strings.
          myString = "<p>Serf is deleting orphaned event strings; please wait . . . ";
          response.Write(myString); response.Flush();
          // Checked against Syllabi rather than Courses, so this should follow the syllabi cleanup
          // above to catch strings of syllabi deleted there.
          myClause = "delete from Eventstrings where SyllabusID NOT IN (select SyllabusID from Syllabi)";
          counter = SubmitSQLExecuteNonQuery(myClause, userHash);
          myString = " strings deleted: " + counter;
          response.Write(myString); response.Flush();
        } // End clean event strings.
        if (deleteAnswerText.CompareTo ("Yes") == 0)
        { // Begin if clean answer strings.
          myString = "<p>Serf is deleting orphaned answer strings; please wait . . . ";
          response.Write(myString); response.Flush();
          myClause = "delete from Answerstrings where SyllabusID NOT IN (select SyllabusID from Syllabi)";
counter = SubmitSQLExecuteNonQuery(myClause, userHash);
          myString = " strings deleted: " + counter;
          response.Write(myString); response.Flush();
        } // End if clean answer strings.
        if (deleteCommentText.CompareTo ("Yes") == 0)
        { // Begin if clean comment strings.
          myString = "<p>Serf is deleting orphaned comment strings; please wait . . . ";
          response.Write(myString); response.Flush();
          myClause = "delete from Commentstrings where SyllabusID NOT IN (select SyllabusID from Syllabi)";
          counter = SubmitSQLExecuteNonQuery(myClause, userHash);
          myString = " strings deleted: " + counter;
          response.Write(myString); response.Flush();
        } // End if clean comment strings.
        if (deleteCalendarText.CompareTo ("Yes") == 0)
        { // Begin if clean calendar strings.
          myString = "<p>Serf is deleting orphaned calendar strings; please wait . . . ";
          response.Write(myString); response.Flush();
          // Calendar strings follow CalendarIndex, which the calendar cleanup above may have
          // pruned in this same request.
          myClause = "delete from Calendarstrings where CalendarID NOT IN (select CalendarID from CalendarIndex)";
          counter = SubmitSQLExecuteNonQuery(myClause, userHash);
          myString = " strings deleted: " + counter;
          response.Write(myString); response.Flush();
        } // End if clean calendar strings.
        if (deleteUserCalendarText.CompareTo ("Yes") == 0)
        { // Begin if clean user calendar strings.
          myString = "<p>Serf is deleting orphaned personal calendar strings; please wait . . . ";
          response.Write(myString); response.Flush();
          // Checked against Users, so strings of users deleted earlier in this run go too.
          myClause = "delete from UserCalendarstrings where UserID NOT IN (select UserID from Users)";
          counter = SubmitSQLExecuteNonQuery(myClause, userHash);
          myString = " strings deleted: " + counter;
          response.Write(myString); response.Flush();
        } // End if clean user calendar strings.
        if (deleteStyleText.CompareTo ("Yes") == 0)
        { // Begin if clean style strings.
          myString = "<p>Serf is deleting orphaned style strings; please wait . . . ";
          response.Write(myString); response.Flush();
          // Checked against StyleIndex, which the style cleanup keeps holding the default style.
          myClause = "delete from Stylestrings where StyleID NOT IN (select StyleID from StyleIndex)";
          counter = SubmitSQLExecuteNonQuery(myClause, userHash);
          myString = " strings deleted: " + counter;
          response.Write(myString); response.Flush();
        } // End if clean style strings.
      } // End if exists directory.
      // The sets are emptied once the text pass is over. They are rebuilt from the database on
      // every call.
      courseSyllabusIDhash.Clear();
      courseCalendarIDhash.Clear();
      userHash2.Clear();
      myString = "<p>Serf is all done cleaning the database.";
      response.Write(myString);
      // The closing link sends the administrator back to the logon page once all ticked steps have
      // finished.
      myString = "<p>You may now <a href=\"Default.aspx?Logon\">log on</a> to Serf and resume normal operations.";
      response.Write(myString); response.Flush();
    } // End method clean.
  } // End class SystemRequest.
} // End namespace Serf.
