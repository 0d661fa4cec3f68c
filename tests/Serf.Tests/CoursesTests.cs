/*
 * Exercises Serf's course, room, roster, team-teaching and assistant features end to end, posting
 * to its commands through the shared SerfHost and checking both the returned page text and the
 * database rows. Helpers create the instructor, students and the one shared course only when a
 * lookup finds none, so tests can run in any order against the same data. Every test logs on as
 * the user whose rights it needs, and Course() leaves the session as i6inst, which the tests that
 * call it rely on. Upload sends multipart roster files on a separate HttpClient that borrows
 * SerfAdmin's token.
 */
using System;
using System.Net.Http;
using Xunit;

namespace Serf.Tests
{
    /// <summary>Courses, rooms and rosters, driven through Serf's own menus and forms.</summary>
    [Collection("Serf")]
    public class CoursesTests
    {
        /// <summary>
        /// Shared host for the "Serf" collection, supplied by xUnit through the constructor; all
        /// tests in the collection see the same database and logon session.
        /// </summary>
        readonly SerfHost serf;
        public CoursesTests(SerfHost serf) { this.serf = serf; }

        /// <summary>
        /// Runs a single-value query and converts it to an int; a null result becomes 0, which the
        /// helpers treat as "row not found".
        /// </summary>
        int Id(string sql) { return Convert.ToInt32(serf.Scalar(sql) ?? 0); }

        // A user made through the Create form of its kind (Instructor, Assistant, Student), once.
        int User(string name, string kind)
        {
            // Looking the user up first makes repeated calls from different tests return the same
            // UserID instead of posting a duplicate Create form.
            int id = Id("select UserID from Users where SerfName = '" + name + "'");
            if (id != 0) return id;
            serf.LogOn("SerfAdmin", "Serf");
            // Fetching the Create page first confirms the form posts to the matching lowercase
            // command before it is used.
            Assert.Contains("?create" + kind, serf.Get("Create" + kind));
            // An empty Token is posted along with the names and the shared password pw6 that the
            // tests later log on with.
            serf.Post("create" + kind, "FirstName", "I6", "LastName", name, "SerfName", name, "Password", "pw6", "Token", "");
            return Id("select UserID from Users where SerfName = '" + name + "'");
        }

        // The course I6C-101-1-T with instructor i6inst, the roster "I6 Roster" he owns and a
        // syllabus; the instructor is logged on and switched into it (make other users first).
        int Course()
        {
            int inst = User("i6inst", "Instructor");
            // The course title is the existence check, so the roster, syllabus and course are
            // created together only on the first call.
            int id = Id("select CourseID from Courses where Title = 'I6 Course'");
            if (id == 0)
            {
                serf.LogOn("SerfAdmin", "Serf");
                // The roster and syllabus are created before the course because createCourse takes
                // their IDs, which are read back by title.
                serf.Post("createRoster", "OwnerID", "" + inst, "Title", "I6 Roster");
                serf.Post("createSyllabus", "OwnerID", "" + inst, "Title", "I6 Syllabus");
                // Room and Calendar are posted as 0, so the course gets no room or calendar.
                serf.Post("createCourse", "Prefix", "I6C", "Suffix", "101", "Section", "1", "Term", "T", "Title", "I6 Course", "Instructor", "" + inst,
                    "Roster", "" + Roster(), "Syllabus", "" + Id("select SyllabusID from Syllabi where Title = 'I6 Syllabus'"),
                    "Room", "0", "Calendar", "0", "Style", "1");
                id = Id("select CourseID from Courses where Title = 'I6 Course'");
            }
            // Switching requires the instructor's own session, and it leaves i6inst logged on for
            // the calling test.
            serf.LogOn("i6inst", "pw6");
            Assert.Contains("Courses Switched", serf.Get("switchCourse." + id));
            return id;
        }

        /// <summary>
        /// The roster is found by title in RosterIndex; membership rows live separately in Rosters.
        /// </summary>
        int Roster() { return Id("select RosterID from RosterIndex where Title = 'I6 Roster'"); }

        /// <summary>
        /// Counts membership rows, so 1 means the user is on the roster and 0 means not.
        /// </summary>
        int OnRoster(int roster, int user) { return Id("select count(*) from Rosters where RosterID = " + roster + " and UserID = " + user); }

        [Fact]
        public void RoomIsCreatedListedAndDeleted()
        {
            serf.LogOn("SerfAdmin", "Serf");
            Assert.Contains("?createRoom", serf.Get("CreateRoom"));
            Assert.Contains("New Room Created", serf.Post("createRoom", "Title", "I6 Room T"));
            int id = Id("select RoomID from Rooms where Title = 'I6 Room T'");
            Assert.NotEqual(0, id);
            Assert.Contains("I6 Room T<", serf.Get("ListRooms"));
            // Posting the same title a second time must be refused rather than create a second
            // room.
            Assert.Contains("already exists", serf.Post("createRoom", "Title", "I6 Room T"));
            Assert.Contains("You left a field blank on the Room Creation page.", serf.Post("createRoom", "Title", ""));
            Assert.Contains("<option value='" + id + "'> I6 Room T", serf.Get("DeleteRoom"));
            Assert.Contains("Room Deleted", serf.Post("deleteRoom", "RoomID", "" + id));
            // After deletion the title query yields an empty string, which is what this assertion
            // checks.
            Assert.Equal("", serf.Scalar("select Title from Rooms where RoomID = " + id));
            Assert.DoesNotContain("I6 Room T<", serf.Get("ListRooms"));
        }

        [Fact]
        public void CourseIsCreatedEditedAndDeleted()
        {
            serf.LogOn("SerfAdmin", "Serf");
            Assert.Contains("?createCourse", serf.Get("CreateCourse"));
            string[] course = { "Prefix", "I6E", "Suffix", "201", "Section", "2", "Term", "T", "Title", "I6 Edit Course",
                "Instructor", "0", "Roster", "0", "Syllabus", "0", "Room", "0", "Calendar", "0", "Style", "1" };
            Assert.Contains("The course I6E-201-2-T has been created", serf.Post("createCourse", course));
            int id = Id("select CourseID from Courses where Prefix = 'I6E'");
            // Creating a course also switches state row 1, the one Upload treats as SerfAdmin's
            // session, into the new course.
            Assert.Equal(id, Id("select Course from States where ID = 1"));
            Assert.Contains("already exists", serf.Post("createCourse", course));
            // The array holds name/value pairs, so index 3 is the Suffix value "201"; blanking it
            // must make the create fail.
            course[3] = "";
            Assert.Contains("not created because of a blank", serf.Post("createCourse", course));

            Assert.Contains("<option value='" + id + "'> I6E-201-2-T", serf.Get("EditCourseMenu"));
            // EditCourse loads the form filled with the course's current values, while editCourse
            // (lowercase, below) saves it.
            Assert.Contains("value=\"I6 Edit Course\"", serf.Post("EditCourse", "CourseID", "" + id));
            Assert.Contains("You left a field blank on the Course Edit page.", serf.Post("EditCourse", "CourseID", ""));
            // The suffix changes from 201 to 202, so the update message shows the new code
            // I6E-202-2-T.
            Assert.Contains("The course I6E-202-2-T has been updated.", serf.Post("editCourse", "Prefix", "I6E", "Suffix", "202", "Section", "2",
                "Term", "T", "Title", "I6 Edited", "Instructor", "0", "Roster", "0", "Syllabus", "0", "Room", "0", "Calendar", "0", "Style", "1", "CourseID", "" + id));
            Assert.Equal("I6 Edited", serf.Scalar("select Title from Courses where CourseID = " + id));
            Assert.Contains("I6 Edited", serf.Get("ListCourses"));

            Assert.Contains("<option value='" + id + "'>", serf.Get("DeleteCourse"));
            Assert.Contains("You left a field blank on the Course Deletion page.", serf.Post("deleteCourse", "CourseID", ""));
            Assert.Contains("Course Deleted", serf.Post("deleteCourse", "CourseID", "" + id));
            Assert.Equal(0, Id("select count(*) from Courses where CourseID = " + id));
        }

        [Fact]
        public void SwitchCourseLetsInOnlyThoseConnectedWithTheCourse()
        {
            // The students are made before Course() because User may log on as SerfAdmin, and
            // Course() must be the last call so i6inst stays logged on.
            int s1 = User("i6sw1", "Student"), s2 = User("i6sw2", "Student"), id = Course();
            Assert.Contains("switchCourse." + id + "\">I6C-101-1-T: I6 Course", serf.Get("SwitchCourse"));
            // Switching records the course both in the user's row and in that user's States row,
            // keyed by UserID.
            Assert.Equal(id, Id("select CourseID from Users where SerfName = 'i6inst'"));
            Assert.Equal(id, Id("select Course from States where ID = " + User("i6inst", "Instructor")));
            // Still logged on as i6inst, the roster's owner, who may add s1 to it.
            serf.Post("addStudentToRoster", "RosterID", "" + Roster(), "UserID", "" + s1);
            serf.LogOn("i6sw1", "pw6");
            Assert.Contains("switchCourse." + id + "\"", serf.Get("SwitchCourse"));
            Assert.DoesNotContain("Access to Course Denied", serf.Get("switchCourse." + id));
            Assert.Equal(id, Id("select CourseID from Users where UserID = " + s1));
            Assert.Contains("Current Class", serf.Get("CurrentClass"));

            serf.LogOn("i6sw2", "pw6");
            // s2 is on no roster of the course, so it is offered no course and a direct switch is
            // refused.
            Assert.Contains("not connected to any courses", serf.Get("SwitchCourse"));
            Assert.Contains("Access to Course Denied", serf.Get("switchCourse." + id));
            // The refused switch must leave s2's CourseID unchanged.
            Assert.NotEqual(id, Id("select CourseID from Users where UserID = " + s2));
        }

        [Fact]
        public void TeamTeacherIsAddedAndRemoved()
        {
            int team = User("i6team", "Instructor"), id = Course();
            Assert.Contains("?addTeamTeacher", serf.Get("TeamTeaching"));
            Assert.Contains("Instructor Added", serf.Post("addTeamTeacher", "InstructorID", "" + team));
            Assert.Equal(1, Id("select count(*) from TeamTeaching where CourseID = " + id + " and InstructorID = " + team));
            // The count of 2 is the course's own instructor plus the team teacher just added.
            Assert.Contains("this course has 2 instructors", serf.Get("TeamTeaching"));
            Assert.Contains("A field was left blank on the team teaching form.", serf.Post("addTeamTeacher", "InstructorID", ""));

            serf.LogOn("i6team", "pw6");
            // Once added, the team teacher is let into the course like its instructor.
            Assert.Contains("Courses Switched", serf.Get("switchCourse." + id));
            serf.LogOn("i6inst", "pw6");
            Assert.Contains("Instructor Removed", serf.Post("removeTeamTeacher", "InstructorID", "" + team));
            // The count covers the whole course, so this also shows no other team-teaching rows
            // remain for it.
            Assert.Equal(0, Id("select count(*) from TeamTeaching where CourseID = " + id));
            // User 1 is not a team teacher of this course, so removing it must be reported as not
            // matching.
            Assert.Contains("did not match", serf.Post("removeTeamTeacher", "InstructorID", "1"));
        }

        [Fact]
        public void StudentIsAddedToAndDroppedFromTheRoster()
        {
            int stu = User("i6stu", "Student");
            Course();
            int roster = Roster();
            // The add form carries the current course's roster as a hidden field rather than
            // offering a choice.
            Assert.Contains("<input type=\"hidden\" name=\"RosterID\" value=\"" + roster + "\">", serf.Get("AddStudentToRoster"));
            Assert.Contains("Student Added to Roster", serf.Post("addStudentToRoster", "RosterID", "" + roster, "UserID", "" + stu));
            Assert.Equal(1, OnRoster(roster, stu));
            // A second add of the same student is refused and leaves the single row in place.
            Assert.Contains("already belongs to roster", serf.Post("addStudentToRoster", "RosterID", "" + roster, "UserID", "" + stu));
            Assert.Contains("i6stu", serf.Get("ViewRoster"));
            Assert.Contains("<option value='" + stu + "'>", serf.Get("DropStudentFromRoster"));
            Assert.Contains("Student Dropped From Roster", serf.Post("dropStudentFromRoster", "RosterID", "" + roster, "UserID", "" + stu));
            Assert.Equal(0, OnRoster(roster, stu));
            // Dropping again after the row is gone is reported as not a member.
            Assert.Contains("is not a member of roster", serf.Post("dropStudentFromRoster", "RosterID", "" + roster, "UserID", "" + stu));
            Assert.Contains("You left a field blank on the Roster page.", serf.Post("dropStudentFromRoster", "RosterID", "" + roster, "UserID", ""));

            serf.LogOn("SerfAdmin", "Serf");
            // This roster is owned by user 1, not by i6inst, so the instructor's later add to it
            // must be denied.
            serf.Post("createRoster", "OwnerID", "1", "Title", "I6 Admin Roster");
            serf.LogOn("i6inst", "pw6");
            int other = Id("select RosterID from RosterIndex where Title = 'I6 Admin Roster'");
            Assert.Contains("you do not have access to this roster", serf.Post("addStudentToRoster", "RosterID", "" + other, "UserID", "" + stu));
        }

        [Fact]
        public void NewStudentIsCreatedIntoTheRosterByTicket()
        {
            Course();
            // Ticks make the ticket unique on each run, so the first post always finds no existing
            // user with it.
            string ticket = "I6T" + DateTime.Now.Ticks;
            Assert.Contains("?createAddStudentToRoster", serf.Get("CreateAddStudentToRoster"));
            Assert.Contains("did not yet have a logon ticket", serf.Post("createAddStudentToRoster", "FirstName", "Cy", "LastName", "I6New", "Ticket", ticket));
            // The new user is found by its ticket together with UserType 5.
            int user = Id("select UserID from Users where Ticket = '" + ticket + "' and UserType = 5");
            Assert.Equal(1, OnRoster(Roster(), user));
            // Reusing the same ticket does not create a second student; the answer points to the
            // drop-student page instead.
            Assert.Contains("Default.aspx?DropStudentFromRoster", serf.Post("createAddStudentToRoster", "FirstName", "Cy", "LastName", "Other", "Ticket", ticket));
            Assert.Contains("The roster was not changed because the Ticket field was blank.", serf.Post("createAddStudentToRoster", "FirstName", "Cy", "LastName", "I6New", "Ticket", ""));
        }

        [Fact]
        public void AssistantIsAssignedAndUnassigned()
        {
            int asst = User("i6asst", "Assistant"), stu = User("i6stu", "Student");
            Course();
            int roster = Roster();
            Assert.Contains("<option value='" + asst + "'>", serf.Get("AssignAssistantToRoster"));
            // An assistant is stored as a row in Rosters, which is why OnRoster counts it below.
            Assert.Contains("Assistant Added to Roster", serf.Post("assignAssistantToRoster", "AssistantID", "" + asst));
            Assert.Equal(1, OnRoster(roster, asst));
            Assert.Contains("has already been assigned", serf.Post("assignAssistantToRoster", "AssistantID", "" + asst));
            // A student's ID is rejected because the user is of the wrong kind.
            Assert.Contains("is not a teaching assistant", serf.Post("assignAssistantToRoster", "AssistantID", "" + stu));
            Assert.Contains("You left a field blank on the Assign a Teaching Assistant form.", serf.Post("assignAssistantToRoster", "AssistantID", ""));
            Assert.Contains("?unassignAssistantFromRoster", serf.Get("UnassignAssistantFromRoster"));
            Assert.Contains("Assistant Unassigned from Roster", serf.Post("unassignAssistantFromRoster", "AssistantID", "" + asst));
            Assert.Equal(0, OnRoster(roster, asst));
            Assert.Contains("was not found on the roster", serf.Post("unassignAssistantFromRoster", "AssistantID", "" + asst));
        }

        [Fact]
        public void RosterIsCreatedReconfiguredAndDeleted()
        {
            int inst = User("i6inst", "Instructor"), team = User("i6team", "Instructor");
            serf.LogOn("SerfAdmin", "Serf");
            Assert.Contains("?createRoster", serf.Get("CreateRoster"));
            Assert.Contains("New Roster Created", serf.Post("createRoster", "OwnerID", "" + inst, "Title", "I6 Roster R"));
            int id = Id("select RosterID from RosterIndex where Title = 'I6 Roster R'");
            // The owner chosen on the create form is stored in RosterIndex.
            Assert.Equal(inst, Id("select OwnerID from RosterIndex where RosterID = " + id));
            Assert.Contains("already exists by that title", serf.Post("createRoster", "OwnerID", "" + inst, "Title", "I6 Roster R"));
            Assert.Contains("A field was left blank on the roster creation form.", serf.Post("createRoster", "OwnerID", "" + inst, "Title", ""));
            Assert.Contains("I6 Roster R", serf.Get("ListRosters"));

            Assert.Contains("<option value='" + id + "'> I6 Roster R", serf.Get("ReconfigureRoster"));
            Assert.Contains("value=\"I6 Roster R\"", serf.Post("reconfigureSpecificRoster", "RosterID", "" + id));
            // Reconfiguring changes both the title and the owner, here from i6inst to i6team.
            Assert.Contains("Roster Modified", serf.Post("reconfigureRoster", "RosterID", "" + id, "OwnerID", "" + team, "Title", "I6 Roster R2"));
            Assert.Equal("I6 Roster R2", serf.Scalar("select Title from RosterIndex where RosterID = " + id));
            Assert.Equal(team, Id("select OwnerID from RosterIndex where RosterID = " + id));
            Assert.Contains("You left a field blank on the Reconfigure Roster page.", serf.Post("reconfigureRoster", "RosterID", "" + id, "OwnerID", "" + team, "Title", ""));

            Assert.Contains("?deleteRoster", serf.Get("DeleteRoster"));
            Assert.Contains("Roster Deleted", serf.Post("deleteRoster", "RosterID", "" + id));
            // The roster is looked for by its new title, since the rename above stuck.
            Assert.Equal(0, Id("select count(*) from RosterIndex where Title = 'I6 Roster R2'"));
            Assert.Contains("You left a field blank on the Roster Deletion page.", serf.Post("deleteRoster", "RosterID", ""));
        }

        string Upload(string command, string file, params string[] fields)
        {
            var form = new MultipartFormDataContent();
            // Fields come as name/value pairs; the i + 1 bound skips a trailing name with no
            // value, so four strings give two parts.
            for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new StringContent(fields[i + 1]), fields[i]);
            // Each of the three columns gets the same number as its arrival order and field
            // number, matching CSV lines written as first name, last name, ticket.
            string[] layout = { "FirstName", "1", "LastName", "2", "Ticket", "3" };
            for (int i = 0; i < layout.Length; i += 2)
            {
                form.Add(new StringContent(layout[i + 1]), layout[i] + "ArrivalOrder");
                form.Add(new StringContent(layout[i + 1]), layout[i] + "FieldNumber");
                // The comma is sent as both the breaker and the terminator for every column.
                form.Add(new StringContent(","), layout[i] + "Breaker");
                form.Add(new StringContent(","), layout[i] + "Terminator");
            }
            // When file is null no ImportFrom part is sent, which the blank-field check in the
            // import test relies on.
            if (file != null) form.Add(new StringContent(file), "ImportFrom", "roster.csv");
            using (var client = new HttpClient())
            {
                // SerfAdmin's session, as the browser holds it in the Token cookie; the answer
                // renews the token, so the host's client logs on again.
                client.DefaultRequestHeaders.Add("Cookie", "Token=" + serf.Scalar("select Token from States where ID = 1"));
                // The call blocks on Result, so the page text is complete before the host's client
                // logs on again.
                string page = client.PostAsync(SerfHost.Address + "?" + command, form).Result.Content.ReadAsStringAsync().Result;
                serf.LogOn("SerfAdmin", "Serf");
                return page;
            }
        }

        [Fact]
        public void RosterIsImportedAndUpdatedByTheDropAddWizard()
        {
            int inst = User("i6inst", "Instructor");
            // The tick count makes the roster title and the A/B/C tickets unique on each run, so
            // duplicate checks never fire.
            string t = "" + DateTime.Now.Ticks, title = "I6 Imported " + t;
            serf.LogOn("SerfAdmin", "Serf");
            Assert.Contains("name=\"ImportFrom\" type=\"file\"", serf.Get("ImportRoster"));
            // Two lines create two students, Ivy with ticket A and Ike with ticket B, in a new
            // roster owned by i6inst.
            var page = Upload("importRoster", "Ivy,I6Imp,A" + t + "\r\nIke,I6Imp,B" + t + "\r\n", "OwnerID", "" + inst, "Title", title);
            Assert.Contains("Serf created a new student named Ike I6Imp with the ticket B" + t, page);
            int id = Id("select RosterID from RosterIndex where Title = '" + title + "'");
            Assert.Contains("has the Serf RosterID " + id + ".", page);
            Assert.Equal(2, Id("select count(*) from Rosters where RosterID = " + id));
            // With no file attached and a fresh title, the import must fail as a blank field.
            Assert.Contains("A field was left blank on the Roster Import form.", Upload("importRoster", null, "OwnerID", "" + inst, "Title", title + "x"));

            Assert.Contains("<option value='" + id + "'> " + title, serf.Get("DropAddWizard"));
            // The new file keeps Ivy (A), adds Ida (C) and leaves out Ike (B), so the wizard adds
            // one, drops one and keeps the count at 2.
            page = Upload("dropAddWizard", "Ivy,I6Imp,A" + t + "\r\nIda,I6Imp,C" + t + "\r\n", "RosterID", "" + id);
            Assert.Contains("Serf added to the roster the student named Ida I6Imp", page);
            Assert.Contains("Serf dropped the student named Ike I6Imp", page);
            // Membership is checked through the ticket-to-UserID lookup, since the students were
            // created by the upload.
            Assert.Equal(1, OnRoster(id, Id("select UserID from Users where Ticket = 'C" + t + "'")));
            Assert.Equal(0, OnRoster(id, Id("select UserID from Users where Ticket = 'B" + t + "'")));
            Assert.Equal(2, Id("select count(*) from Rosters where RosterID = " + id));
        }
    }
}
