/*
 * Integration tests that drive the Serf web application through the shared SerfHost fixture. Each
 * test posts forms and fetches pages with LogOn, Get and Post, checks the returned page text, and
 * reads tables such as Users and States directly with Scalar. Within a test, each call continues
 * the session left by the one before it. Create always ends logged on as SerfAdmin, so tests that
 * need another user call LogOn after it. xUnit builds a new instance for each test, so the prefix
 * u gives every test fresh Serf names.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Serf.Tests
{
    /// <summary>Logon, accounts and users: first start, logon and logoff, registration,
    /// creating and deleting users, passwords, the CD-ROM setting and the course broadcast.</summary>
    [Collection("Serf")]
    public class AccountsTests
    {
        /// <summary>
        /// The collection's host, through which every page request and database query goes.
        /// </summary>
        readonly SerfHost serf;
        // Serf names unique to this run, so the tests pass on a database that has seen them before.
        readonly string u = "i5" + Guid.NewGuid().ToString("N").Substring(0, 6);
        public AccountsTests(SerfHost serf) { this.serf = serf; }

        // The administrator creates a user of the given type (Student, Instructor ...) through its form.
        string Create(string type, string name, string password, string token = "")
        {
            // Logging on here switches whatever session the caller had to the first administrator.
            serf.LogOn("SerfAdmin", "Serf");
            // The form must point at the lower-case action that the following Post sends to, e.g.
            // type Student gives the action createStudent.
            Assert.Contains("Default.aspx?create" + type + "\"", serf.Get("Create" + type));
            // Arguments alternate field name and value. First and last names are the Serf name
            // prefixed with F and L, which the delete message and the ticket test rely on. Token
            // stays empty unless a ticket is passed.
            return serf.Post("create" + type, "FirstName", "F" + name, "LastName", "L" + name, "SerfName", name, "Password", password, "Token", token);
        }

        // Established connections to the SQL stand-in (port 14330, hex 37FA) in this network namespace.
        static int DatabaseLinks() { return Regex.Matches(System.IO.File.ReadAllText("/proc/net/tcp"), "[0-9A-F]{8}:[0-9A-F]{4} [0-9A-F]{8}:37FA 01 ").Count; }

        /// <summary>
        /// Returns one column of the user with this Serf name. Tests rely on it being null when no
        /// row matches, to prove a deletion or a refused registration.
        /// </summary>
        object UserField(string field, string name)
        {
            // The name is placed directly inside quotes in the SQL, so callers pass only the
            // generated names, which are letters and digits.
            return serf.Scalar("select " + field + " from Users where SerfName = '" + name + "'");
        }

        [Fact]
        public void FirstStartHasBuiltTheTablesAndTheFirstAdministrator()
        {
            serf.LogOn("SerfAdmin", "Serf");
            var page = serf.Get("CreateTables");
            Assert.Contains("The table named Users already exists", page);
            Assert.Contains("Now that all of the tables exist", page);
            // SerfAdmin is stored with UserType 1, the same number the next test expects for
            // SystemStaff.
            Assert.Equal(1, Convert.ToInt32(UserField("UserType", "SerfAdmin")));
        }

        [Fact]
        public void EachUserTypeIsCreatedFoundAndDeleted()
        {
            // The order fixes the stored type, which is the index plus one; e.g. Instructor at
            // index 2 must be saved as UserType 3.
            string[] types = { "SystemStaff", "Administrator", "Instructor", "Assistant", "Student" };
            for (int i = 0; i < types.Length; i++)
            {
                string name = u + i;
                Assert.Contains("The user name \"" + name + "\" has been created", Create(types[i], name, "pw"));
                Assert.Equal(i + 1, Convert.ToInt32(UserField("UserType", name)));
                // A find with only the Serf name filled in must return that user, centred.
                Assert.Contains("<center>" + name + "</center>", serf.Post("findUser", "FirstName", "", "LastName", "", "SerfName", name, "Token", ""));
                string id = UserField("UserID", name).ToString();
                // The delete form lists users as options keyed by UserID, which the following post
                // sends back.
                Assert.Contains("<option value='" + id + "'>", serf.Get("Delete" + types[i]));
                Assert.Contains("The user named F" + name + " L" + name + " has been deleted.", serf.Post("delete" + types[i], "UserID", id));
                Assert.Null(UserField("UserID", name));
            }
        }

        [Fact]
        public void CreatingAndDeletingUsersKeepsTheirRules()
        {
            // The first creation succeeds, so the identical second one must hit the duplicate-name
            // rule.
            Create("Student", u, "pw");
            Assert.Contains("has already been taken by another user", Create("Student", u, "pw"));
            // This post leaves SerfName, Password and Token out entirely, yet the blank Last Name
            // is still reported.
            Assert.Contains("the Last Name field was blank", serf.Post("createStudent", "FirstName", "A", "LastName", ""));
            // A name given with an empty password is refused.
            Assert.Contains("you must supply both a Serf name and a password", serf.Post("createStudent", "FirstName", "A", "LastName", "B", "SerfName", "x", "Password", "", "Token", ""));
            Assert.Contains("the Find fields were all blank", serf.Post("findUser", "FirstName", "", "LastName", "", "SerfName", "", "Token", ""));
            Assert.Contains("You left a field blank on the delete a user page", serf.Post("deleteStudent", "UserID", ""));
            // A non-numeric ID is echoed back as a user that does not exist.
            Assert.Contains("The user ID \"abc\" does not exist", serf.Post("deleteStudent", "UserID", "abc"));
        }

        [Fact]
        public void LogOnShowsTheMenusOfEachUserTypeAndLogOutEndsTheSession()
        {
            string[] types = { "Administrator", "Instructor", "Assistant", "Student" };
            // Menus pair with types by index. A Student gets the syllabus notice rather than an
            // options heading.
            string[] menus = { "Serf Administrator Options", "Serf Instructor Options", "Serf Assistant Options", "Syllabus Not Connected" };
            for (int i = 0; i < types.Length; i++)
                Create(types[i], u + i, "pw");
            var page = serf.LogOn("SerfAdmin", "Serf");
            Assert.Contains("Serf System Options", page);
            Assert.Contains("Default.aspx?CreateSystemStaff", page);
            for (int i = 0; i < types.Length; i++)
            {
                // Logging out first makes each page come from a fresh logon, not from the previous
                // user's session.
                serf.Get("LogOut");
                page = serf.LogOn(u + i, "pw");
                Assert.Contains(menus[i], page);
                Assert.DoesNotContain("Default.aspx?CreateSystemStaff", page);
                // Requesting the empty page name returns the home page, which must still show the
                // same menu while the session lasts.
                Assert.Contains(menus[i], serf.Get(""));
                string id = UserField("UserID", u + i).ToString();
                // The States row is keyed by the user's ID and holds the user type. Administrator
                // at index 0 gives 2 and Student at index 3 gives 5.
                Assert.Equal(i + 2, Convert.ToInt32(serf.Scalar("select Type from States where ID = " + id)));
                Assert.Contains("name=\"Password\"", serf.Get("LogOut"));
                // Logging out must delete the session row as well as show the logon form.
                Assert.Null(serf.Scalar("select ID from States where ID = " + id));
            }
            // After the last logout, neither the home page nor Logon shows a menu.
            Assert.Contains("name=\"Password\"", serf.Get(""));
            Assert.Contains("name=\"Password\"", serf.Get("Logon"));
        }

        [Fact]
        public void AnInstructorAtTheStudentLevelSeesTheStudentsOptions()
        {
            Create("Instructor", u, "pw");
            serf.LogOn(u, "pw");
            // An instructor can open the student-level options, which list the weekly calendar but
            // not syllabus editing.
            var page = serf.Get("StudentOptions");
            Assert.Contains("Default.aspx?WeeklyCalendar", page);
            Assert.DoesNotContain("Default.aspx?EditSyllabus", page);
            Assert.Contains("Default.aspx?EditSyllabus", serf.Get("InstructorOptions"));
        }

        [Fact]
        public void WrongOrBlankLogonIsRefusedWithTheCodesMessage()
        {
            // Without a session, each logon attempt is judged on its own.
            serf.Get("LogOut");
            Assert.Contains("Serf does not recognize the name and password you entered.", serf.LogOn("SerfAdmin", "wrong"));
            Assert.Contains("You left a field blank on the logon page.", serf.LogOn("SerfAdmin", ""));
            // A protected page requested with no session answers with the logon form.
            Assert.Contains("name=\"Password\"", serf.Get("CreateStudent"));
        }

        /// <summary>A logon form posted blank with a Redirect to an event opens the course syllabus of
        /// that event, also when the EventID is above 32767.</summary>
        [Fact]
        public void BlankLogonWithARedirectOpensTheEventsSyllabus()
        {
            // Random.Next excludes the upper bound, so the ID falls between 32768 and 999999,
            // always above 32767.
            int id = new Random().Next(32768, 1000000);
            serf.Scalar("insert into Syllabi values (" + id + ", 1, '" + u + "')");
            // The same number serves as the event ID and as the syllabus it refers to.
            serf.Scalar("insert into Events values (" + id + ", " + id + ", 1, 1, '" + u + " Event', 0, 0, 0, 0, 0, 0, 'Hello')");
            serf.Get("LogOut");
            // The Redirect value is EventID followed directly by the number, posted with no one
            // logged on.
            Assert.Contains("Course Syllabus", serf.Post("HomePage", "Redirect", "EventID" + id));
        }

        [Fact]
        public void RegisterCreatesAStudentAndLogsOn()
        {
            serf.Get("LogOut");
            // A registration with only a Serf name is reported as incomplete.
            Assert.Contains("Incomplete Registration", serf.Post("Register", "SerfName", u));
            var page = serf.Post("Register", "SerfName", u, "SerfFirstName", "Reg", "SerfLastName", "Istry", "SerfEmail", u + "@example.com",
                "SerfPassword0", "rp", "SerfPassword1", "rp", "SerfRoster", "0");
            Assert.Contains("Default.aspx?RegisterEmail", page);
            // Registration creates a Student (UserType 5), and the States row shows the new user
            // is logged on.
            Assert.Equal(5, Convert.ToInt32(UserField("UserType", u)));
            Assert.Equal(u + "@example.com", UserField("Email", u));
            Assert.NotNull(serf.Scalar("select ID from States where ID = " + UserField("UserID", u)));
            // A second registration under the same name is refused even though the other fields
            // differ.
            Assert.Contains("has already been taken", serf.Post("Register", "SerfName", u, "SerfFirstName", "R", "SerfLastName", "I",
                "SerfEmail", u + "x@example.com", "SerfPassword0", "rp", "SerfRoster", "0"));
        }

        [Fact]
        public void RegisterIntoARosterOfNoCourseCreatesNoUser()
        {
            serf.LogOn("SerfAdmin", "Serf");
            serf.Post("createRoster", "OwnerID", "1", "Title", u + " Roster");
            // The roster ID is found by its unique title, since the create post does not return
            // it.
            string roster = serf.Scalar("select RosterID from RosterIndex where Title = '" + u + " Roster'").ToString();
            serf.Get("LogOut");
            Assert.Contains("is not authorized to add users to this roster", serf.Post("Register", "SerfName", u, "SerfFirstName", "Reg", "SerfLastName", "Istry",
                "SerfEmail", u + "@example.com", "SerfPassword0", "rp", "SerfPassword1", "rp", "SerfRoster", roster));
            // The refused registration must leave no user row.
            Assert.Null(UserField("UserID", u));
        }

        [Fact]
        public void TicketHolderPicksANameAndPassword()
        {
            // The student gets an empty name and password, so the holder of ticket u+"T" picks
            // them later. The names become "F" and "L", which the validation below must match.
            Create("Student", "", "", u + "T");
            serf.Get("LogOut");
            Assert.Contains("Default.aspx?TicketValidation", serf.Get("Ticket"));
            var page = serf.Post("TicketValidation", "FirstName", "F", "LastName", "L", "Ticket", u + "T");
            Assert.Contains("Default.aspx?UserSelectedNameAndPassword", page);
            // The ticket is carried in the returned name form as a field value.
            Assert.Contains("value=\"" + u + "T\"", page);
            Assert.Contains("did not match", serf.Post("UserSelectedNameAndPassword", "SerfName", u, "Password1", "a", "Password2", "b", "Ticket", u + "T", "Purpose", "1"));
            Assert.Contains("Your new Serf name and password have been accepted", serf.Post("UserSelectedNameAndPassword", "SerfName", u, "Password1", "tp", "Password2", "tp", "Ticket", u + "T", "Purpose", "1"));
            // The Ticket column keeps the ticket after the name is chosen, so a later use can be
            // detected.
            Assert.Equal(u + "T", UserField("Ticket", u));
            Assert.Contains("Syllabus Not Connected", serf.LogOn(u, "tp"));
            serf.Get("LogOut");
            Assert.Contains("already been used", serf.Post("TicketValidation", "FirstName", "F", "LastName", "L", "Ticket", u + "T"));
            // the used ticket posted straight to the name form again changes neither name nor password
            Assert.DoesNotContain("have been accepted", serf.Post("UserSelectedNameAndPassword", "SerfName", u + "X", "Password1", "xp", "Password2", "xp", "Ticket", u + "T", "Purpose", "1"));
            // The stored ticket and the old password both stay unchanged after the repeated post.
            Assert.Equal(u + "T", UserField("Ticket", u));
            Assert.Contains("Syllabus Not Connected", serf.LogOn(u, "tp"));
        }

        [Fact]
        public void StudentRegistersAnEmailAddress()
        {
            Create("Student", u, "pw");
            serf.LogOn(u, "pw");
            Assert.Contains("Default.aspx?registerEmail", serf.Get("RegisterEmail"));
            Assert.Contains("the registration form was blank", serf.Post("registerEmail", "Email", ""));
            Assert.Contains("Your e-mail address has been registered.", serf.Post("registerEmail", "Email", u + "@example.com"));
            Assert.Equal(u + "@example.com", UserField("Email", u));
            Assert.Contains("value=\"" + u + "@example.com\"", serf.Get("RegisterEmail"));
        }

        [Fact]
        public void DemoRequestGivesALogonIntoItsRoster()
        {
            serf.LogOn("SerfAdmin", "Serf");
            // The demo roster persists between runs, so it is created only when its title is
            // missing.
            if (serf.Scalar("select RosterID from RosterIndex where Title = 'Serf Demo'") == null)
                serf.Post("createRoster", "OwnerID", "1", "Title", "Serf Demo");
            serf.Get("LogOut");
            Assert.Contains("Default.aspx?autoRequestLogon", serf.Get("Request.Demo"));
            // Pairs alternate name and value: indices 0-1 hold FirstName, 2-3 LastName and 4-5
            // Email, so form[5] is the e-mail value.
            string[] form = { "FirstName", "Demo", "LastName", "User", "Email", u + "@example.com", "Place", "P", "Position", "S",
                "Street", "1 Main", "City", "C", "State", "S", "Zip", "1", "License", "", "Request", "Request.Demo" };
            var page = serf.Post("autoRequestLogon", form);
            // Takes the hex ticket from the form's Ticket field. Groups[1].Value is empty when no
            // match is found.
            string ticket = Regex.Match(page, "name=\"Ticket\" value=\"([0-9A-F]+)\"").Groups[1].Value;
            Assert.Contains("Default.aspx?UserSelectedNameAndPassword", page);
            Assert.Contains("have been accepted", serf.Post("UserSelectedNameAndPassword", "SerfName", u, "Password1", "dp", "Password2", "dp", "Ticket", ticket, "Purpose", "2", "DemoRequest", "Serf Demo"));
            string id = UserField("UserID", u).ToString();
            // The request name is stored in lower case.
            Assert.Equal("request.demo", serf.Scalar("select Request from DemoRequests where UserID = " + id));
            Assert.NotNull(serf.Scalar("select UserID from Rosters where UserID = " + id + " and RosterID = (select RosterID from RosterIndex where Title = 'Serf Demo')"));
            Assert.Contains("Syllabus Not Connected", serf.LogOn(u, "dp"));
            serf.Get("LogOut");
            // Reposting the same form reuses an e-mail address already on record.
            Assert.Contains("Duplicate E-mail Address", serf.Post("autoRequestLogon", form));
            form[5] = "bad";
            // With the address replaced by "bad", the form is refused as invalid.
            Assert.Contains("Invalid E-mail Address", serf.Post("autoRequestLogon", form));
            // A form with only a first name is reported as missing information.
            Assert.Contains("Missing Information", serf.Post("autoRequestLogon", "FirstName", "Demo"));
        }

        [Fact]
        public void UsersChangeTheirOwnPasswordAndAdministratorsAnothers()
        {
            Create("Student", u, "pw");
            // Create leaves SerfAdmin logged on, so the student logs on next.
            Create("Administrator", u + "a", "pw");
            serf.LogOn(u, "pw");
            Assert.Contains("Default.aspx?changePassword", serf.Get("ChangePassword"));
            Assert.Contains("The two words didn't match", serf.Post("changePassword", "Password1", "a", "Password2", "b"));
            Assert.Contains("You left a field blank on the change password page.", serf.Post("changePassword", "Password1", "a", "Password2", ""));
            Assert.Contains("Your password has been changed", serf.Post("changePassword", "Password1", "own", "Password2", "own"));
            Assert.Equal("own", UserField("Password", u));
            serf.Get("LogOut");
            Assert.Contains("Syllabus Not Connected", serf.LogOn(u, "own"));
            // Logging on as the new administrator replaces the student's session without a logout.
            serf.LogOn(u + "a", "pw");
            Assert.Contains("<option value='" + u + "'>", serf.Get("ChangeSomePassword"));
            Assert.Contains("The password has been changed for the user named " + u, serf.Post("changeSomePassword", "SerfName", u, "Password1", "set", "Password2", "set"));
            Assert.Equal("set", UserField("Password", u));
            // The new administrator may not change SerfAdmin's password.
            Assert.Contains("does not permit you to change the password of user SerfAdmin", serf.Post("changeSomePassword", "SerfName", "SerfAdmin", "Password1", "x", "Password2", "x"));
            Assert.Contains("No user exists by the name of 0", serf.Post("changeSomePassword", "SerfName", "0", "Password1", "x", "Password2", "x"));
            // a name no user has leaves no reader open, nor the connection it holds
            int links = DatabaseLinks();
            // Five refusals for a name no user has must not raise the count of established
            // database links.
            for (int i = 0; i < 5; i++) serf.Post("changeSomePassword", "SerfName", "0", "Password1", "x", "Password2", "x");
            Assert.True(DatabaseLinks() <= links, "connections to the database before: " + links + ", after: " + DatabaseLinks());
            // SerfAdmin's password must stay Serf, because every other test logs on with it.
            Assert.Equal("Serf", UserField("Password", "SerfAdmin"));
        }

        [Fact]
        public void StudentSetsTheLocalDrive()
        {
            Create("Student", u, "pw");
            serf.LogOn(u, "pw");
            // The form starts with drive E before anything is saved.
            Assert.Contains("name=\"CDdrive\" value=\"E\"", serf.Get("CdSetup"));
            Assert.Contains("the CD-ROM form was blank", serf.Post("cdInfo", "CDdrive", "", "CDname", ""));
            // Supplying both a drive letter and a disc name is refused.
            Assert.Contains("both a drive letter and a", serf.Post("cdInfo", "CDdrive", "D", "CDname", "Disc"));
            Assert.Contains("Your CD-ROM setup has been changed.", serf.Post("cdInfo", "CDdrive", "D", "CDname", ""));
            Assert.Equal("D", UserField("CD", u));
            Assert.Contains("name=\"CDdrive\" value=\"D\"", serf.Get("CdSetup"));
            serf.Post("cdInfo", "CDdrive", "", "CDname", "Disc", "MacOSX", "Yes");
            // A disc name sent with MacOSX set to Yes is stored prefixed with a tilde. The form
            // shows it without the tilde after a fresh logon.
            Assert.Equal("~Disc", UserField("CD", u));
            serf.Get("LogOut");
            serf.LogOn(u, "pw");
            Assert.Contains("name=\"CDname\" value=\"Disc\"", serf.Get("CdSetup"));
        }

        [Fact]
        public void HomePageShowsTheCourseBroadcastMessage()
        {
            Create("Instructor", u, "pw");
            string id = UserField("UserID", u).ToString();
            // Still logged on as SerfAdmin from Create, the administrator creates a style owned by
            // the instructor.
            serf.Post("createStyle", "OwnerID", id, "Title", u + " Style");
            string style = serf.Scalar("select StyleID from StyleIndex where Title = '" + u + " Style'").ToString();
            // The course links the instructor and the style, with 0 passed for roster, syllabus,
            // room and calendar.
            serf.Post("createCourse", "Prefix", "I5", "Suffix", u, "Section", "1", "Term", "F", "Title", u + " Course", "Instructor", id,
                "Roster", "0", "Syllabus", "0", "Room", "0", "Calendar", "0", "Style", style);
            // The broadcast is stored as name and value rows of the course's style, inserted
            // through the SQL command page.
            serf.Post("SystemSQLCommand", "query", "insert into Styles values (" + style + ", 'BroadcastTitle', 'I5 News')");
            serf.Post("SystemSQLCommand", "query", "insert into Styles values (" + style + ", 'BroadcastMessage', 'Class meets in room " + u + ".')");
            serf.Get("LogOut");
            var page = serf.LogOn(u, "pw");
            Assert.Contains("I5 News", page);
            Assert.Contains("Class meets in room " + u + ".", page);
            // The broadcast appears both on the logon result and on the home page afterwards.
            Assert.Contains("Class meets in room " + u + ".", serf.Get(""));
        }
    }
}
