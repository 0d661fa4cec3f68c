/*
 * xUnit tests that drive a Serf host through named page requests and form posts, then check both
 * the returned HTML and the database through scalar SQL queries. MakeCourse builds the shared
 * fixture data: course I8-101-01-F, instructor I8Ina and student I8Stu. It runs only while user
 * I8Ina does not exist, and LogOnAs calls it first, so any test that logs on can rely on that
 * course. Titles get a random suffix from Unique and are then found again by SQL, which keeps
 * reruns against the same database from colliding. Stored date times are compared as
 * epoch-millisecond strings built by Ms, and CellUnder reads one day's cell out of the weekly and
 * monthly HTML grids.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Serf.Tests
{
    /// <summary>Calendars, class and other dates, the personal calendar and its views, jumpstarts.</summary>
    [Collection("Serf")]
    public class CalendarsTests
    {
        /// <summary>
        /// Host that every request, logon and SQL query goes through. Tests log out before each
        /// logon instead of assuming who is logged on.
        /// </summary>
        readonly SerfHost serf;
        public CalendarsTests(SerfHost serf) { this.serf = serf; }

        /// <summary>
        /// Milliseconds from 1970-01-01 to the given time, as a string, because it is compared with
        /// Scalar results and quoted into SQL. Both DateTimes are unspecified-kind, so no time zone
        /// shift is applied; Ms(1970, 1, 2) gives "86400000". Seconds are always 0, so the cast to
        /// long drops nothing.
        /// </summary>
        static string Ms(int y, int mo, int d, int h = 0, int mi = 0)
        {
            return ((long) (new DateTime(y, mo, d, h, mi, 0) - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
        }

        /// <summary>
        /// Appends a space and the first 6 hex digits of a dash-free GUID, for example "I8 Cal
        /// 3f9a1c", so a title can be looked up on its own row.
        /// </summary>
        static string Unique(string s) { return s + " " + Guid.NewGuid().ToString("N").Substring(0, 6); }

        int Int(string sql) { return Convert.ToInt32(serf.Scalar(sql)); }

        /// <summary>
        /// The calendar of course I8-101, returned as a string because it is posted as a form value
        /// and spliced into SQL. It is queried again on every read.
        /// </summary>
        string CalendarID { get { return "" + Int("select CalendarID from Courses where Prefix = 'I8' and Suffix = '101'"); } }

        // The text of the cell under the cell labelled day (as "3 Feb 10") in a weekly or monthly view.
        static string CellUnder(string page, string day)
        {
            // Splits the page at each "<tr>", takes every td's inner text with tags and "&nbsp"
            // (with or without the semicolon) removed, and keeps only rows of exactly 7 cells, one
            // per weekday.
            var rows = Regex.Split(page, "<tr>").Select(r => Regex.Matches(r, "<td[^>]*>(.*?)</td>").Cast<Match>()
                .Select(m => Regex.Replace(m.Groups[1].Value, "<[^>]+>|&nbsp;?", "").Trim()).ToList()).Where(c => c.Count == 7).ToList();
            // Stops one row early because the answer comes from the row below the row that holds
            // the label.
            for (int i = 0; i + 1 < rows.Count; i++)
                if (rows[i].Contains(day)) return rows[i + 1][rows[i].IndexOf(day)];
            return null;
        }

        /// <summary>
        /// Logs out first, so the administrator logon replaces whichever user was on.
        /// </summary>
        void AsAdmin() { serf.Get("LogOut"); serf.LogOn("SerfAdmin", "Serf"); }

        // Course I8-101-01-F of the instructor I8Ina, with the student I8Stu, made once by the author jumpstarter.
        void MakeCourse()
        {
            // Skips all of the setup once I8Ina exists, so the course and both accounts are
            // created once per database, not once per test.
            if (Int("select count(*) from Users where SerfName = 'I8Ina'") > 0) return;
            AsAdmin();
            Assert.Contains("Serf Author Jumpstarter", serf.Get("Jumpstart"));
            // One jumpstart creates the course together with instructor ticket i8-ina and student
            // ticket i8-stu; every title and URL is left empty.
            var page = serf.Post("jumpstart", "Instructor", "0", "InstructorTicket", "i8-ina", "InstructorFirstName", "Ina", "InstructorLastName", "Eight",
                "Prefix", "I8", "Suffix", "101", "Section", "01", "Term", "F", "CourseTitle", "I8 Course", "SyllabusTitle", "", "CalendarTitle", "",
                "RosterTitle", "", "StyleTitle", "", "SyllabusURL", "", "CalendarURL", "", "StyleURL", "",
                "Student", "0", "StudentTicket", "i8-stu", "StudentFirstName", "Stu", "StudentLastName", "Eight");
            Assert.Contains("Serf created a new course named I8-101-01-F", page);
            // Cashing the tickets creates the accounts that LogOnAs later uses with password pw8.
            CashTicket("i8-ina", "Ina", "I8Ina");
            CashTicket("i8-stu", "Stu", "I8Stu");
        }

        void CashTicket(string ticket, string first, string name)
        {
            // Logs out, validates the ticket against the first name and the fixed last name
            // "Eight", then chooses the Serf name and enters password pw8 twice.
            serf.Get("LogOut");
            Assert.Contains("Select a Serf Name and Password", serf.Post("TicketValidation", "Ticket", ticket, "FirstName", first, "LastName", "Eight"));
            Assert.Contains("Congratulations", serf.Post("UserSelectedNameAndPassword", "SerfName", name, "Password1", "pw8", "Password2", "pw8",
                "Ticket", ticket, "Purpose", "1", "DemoRequest", "", "DemoCourseName", ""));
        }

        /// <summary>
        /// A "Log Out" link on the returned page is taken as proof that the logon succeeded.
        /// </summary>
        void LogOnAs(string name) { MakeCourse(); serf.Get("LogOut"); Assert.Contains("Log Out", serf.LogOn(name, "pw8")); }

        string InsertNonClass(string category, string title, int mo, int d)
        {
            // Month is zero-based, so InsertNonClass(c, t, 10, 12) posts Month 9 and stores 12 Oct
            // 2009 at midnight. DateID -1 asks for a new date; the edit tests post a real id
            // instead.
            return serf.Post("insertDateNonClass", "Year", "2009", "Month", "" + (mo - 1), "Date", "" + d, "Hour", "0", "Minute", "0", "Second", "0",
                "Title", title, "Text", "I8 text", "Format", "3", "Columns", "1", "DateID", "-1", "Category", category);
        }

        [Fact]
        public void AdministratorCreatesACalendar()
        {
            AsAdmin();
            Assert.Contains("Default.aspx?createCalendar", serf.Get("CreateCalendar"));
            var title = Unique("I8 Cal");
            // Owner 1 is checked in the table on the next line.
            Assert.Contains("The calendar has been created.", serf.Post("createCalendar", "OwnerID", "1", "Title", title));
            Assert.Equal(1, Int("select OwnerID from CalendarIndex where Title = '" + title + "'"));
            Assert.Contains(title, serf.Get("ListCalendars"));
            // Posting the same title a second time must be refused.
            Assert.Contains("it already exists", serf.Post("createCalendar", "OwnerID", "1", "Title", title));
            Assert.Contains("A field was left blank", serf.Post("createCalendar", "OwnerID", "1", "Title", ""));
        }

        [Fact]
        public void AdministratorReconfiguresAndDeletesACalendar()
        {
            // The course must exist because ownership is handed to I8Ina below.
            MakeCourse();
            AsAdmin();
            var title = Unique("I8 Cal");
            serf.Post("createCalendar", "OwnerID", "1", "Title", title);
            var id = "" + Int("select CalendarID from CalendarIndex where Title = '" + title + "'");
            Assert.Contains(title, serf.Get("ReconfigureCalendar"));
            // The form for the chosen calendar shows its current title in an input value.
            Assert.Contains("value=\"" + title + "\"", serf.Post("reconfigureSpecificCalendar", "CalendarID", id));
            var ina = "" + Int("select UserID from Users where SerfName = 'I8Ina'");
            // Changes the owner and renames the calendar with " Y" in a single post, and both
            // changes are checked.
            var page = serf.Post("reconfigureCalendar", "CalendarID", id, "OwnerID", ina, "Title", title + " Y");
            Assert.Contains("now owns the calendar named " + title + " Y", page);
            Assert.Equal(ina, "" + Int("select OwnerID from CalendarIndex where CalendarID = " + id));
            Assert.Contains(title + " Y", serf.Get("DeleteCalendar"));
            Assert.Contains("The calendar has been deleted.", serf.Post("deleteCalendar", "CalendarID", id));
            Assert.Equal(0, Int("select count(*) from CalendarIndex where CalendarID = " + id));
            // A second delete of the same id must fail.
            Assert.Contains("Calendar Not Deleted", serf.Post("deleteCalendar", "CalendarID", id));
        }

        [Fact]
        public void AuthorJumpstartGivesAnInstructorACourseCalendar()
        {
            MakeCourse();
            // The jumpstart names the calendar "<course name> calendar" and gives it to the new
            // instructor.
            var owner = Int("select OwnerID from CalendarIndex where Title = 'I8-101-01-F calendar'");
            Assert.Equal(Int("select UserID from Users where SerfName = 'I8Ina'"), owner);
            Assert.Equal(CalendarID, "" + Int("select CalendarID from CalendarIndex where Title = 'I8-101-01-F calendar'"));
            LogOnAs("I8Ina");
            Assert.Contains("I8-101-01-F calendar", serf.Get("EditCalendar"));
            AsAdmin();
            // A blank prefix is rejected before anything else is checked.
            Assert.Contains("did not complete the prefix", serf.Post("jumpstart", "Instructor", "0", "Prefix", "", "Suffix", "1", "Section", "1", "Term", "F", "CourseTitle", "x"));
            // Reusing I8-101-01-F is refused.
            Assert.Contains("already exists", serf.Post("jumpstart", "Instructor", "1", "Prefix", "I8", "Suffix", "101", "Section", "01", "Term", "F", "CourseTitle", "x"));
            // Tries an invalid calendar file in the Serf web folder and in the system temp folder.
            // A random suffix gives each pass a new course.
            foreach (var folder in new[] { System.IO.Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfWeb"), System.IO.Path.GetTempPath() })
            {
                var bad = System.IO.Path.Combine(folder, "i8-bad-calendar.txt");
                System.IO.File.WriteAllText(bad, "not an export\r\n");
                var page = serf.Post("jumpstart", "Instructor", "1", "Prefix", "I8B", "Suffix", Guid.NewGuid().ToString("N").Substring(0, 6), "Section", "01", "Term", "F",
                    "CourseTitle", "I8 Bad Calendar", "SyllabusTitle", "", "CalendarTitle", "", "RosterTitle", "", "StyleTitle", "", "SyllabusURL", "", "CalendarURL", bad, "StyleURL", "",
                    "Student", "0", "StudentTicket", "", "StudentFirstName", "", "StudentLastName", "");
                // A file of the Serf web folder is read; a file elsewhere on the server is not.
                Assert.Contains(folder == System.IO.Path.GetTempPath() ? "The calendar import source file did not return any data" : "An error occurred reading the imported calendar data", page);
                // The course is created even when the calendar import fails.
                Assert.Contains("Serf switched you into the newly created course.", page);
            }
        }

        [Fact]
        public void ClassDatesJumpstartFallsOnTheCheckedWeekdays()
        {
            // Instructor I8Ina owns calendar CalendarID, so the jumpstart below is allowed.
            LogOnAs("I8Ina");
            Assert.Contains("Default.aspx?JumpstartDate", serf.Get("EditCalendar"));
            Assert.Contains("name=\"CalendarID\" value=\"" + CalendarID + "\"", serf.Get("JumpstartDate"));
            // Zero-based Month 8 is September. Six class dates on Mondays, Wednesdays and Fridays
            // starting 1 Sep 2009, a Tuesday, fall on 2, 4, 7, 9, 11 and 14 Sep.
            string[] fields = { "Year", "2009", "Month", "8", "Date", "1", "Number", "6", "Mondays", "Yes", "Wednesdays", "Yes", "Fridays", "Yes", "CalendarID", CalendarID };
            var page = serf.Post("jumpstartClassDates", fields);
            Assert.Contains("Wed 2 Sep 2009", page);
            Assert.Contains("Mon 14 Sep 2009", page);
            var days = new[] { Ms(2009, 9, 2), Ms(2009, 9, 4), Ms(2009, 9, 7), Ms(2009, 9, 9), Ms(2009, 9, 11), Ms(2009, 9, 14) };
            // All six must be stored as class dates (Type 1) at midnight of those days.
            Assert.Equal(6, Int("select count(*) from Calendars where Type = 1 and CalendarID = " + CalendarID + " and DateTime in ('" + string.Join("','", days) + "')"));
            // Rerunning the same jumpstart adds nothing and reports all six as already present.
            Assert.Contains("6 dates already existed", serf.Post("jumpstartClassDates", fields));
            // With no weekday checked the jumpstarter fails.
            Assert.Contains("Class Dates Jumpstarter Failed", serf.Post("jumpstartClassDates", "Year", "2009", "Month", "8", "Date", "1", "Number", "3", "CalendarID", CalendarID));
            // With no Number given nothing is jumpstarted.
            Assert.Contains("Dates Not Jumpstarted", serf.Post("jumpstartClassDates", "Year", "2009", "Month", "8", "Date", "1", "CalendarID", CalendarID));
        }

        [Fact]
        public void InsertedDatesAreStoredAndShownOnTheCalendar()
        {
            LogOnAs("I8Ina");
            Assert.Contains("name=\"DateID\" value=\"-1\"", serf.Get("InsertDate-1"));
            // Category 2 leads to the non-class insert form and Category 1 to the class insert
            // form.
            Assert.Contains("Default.aspx?insertDateNonClass", serf.Post("createDate", "Category", "2", "DateID", "-1"));
            // The year list preselects the current year.
            Assert.Contains("<option value='" + DateTime.Now.Year + "' selected>", serf.Post("createDate", "Category", "2", "DateID", "-1"));
            Assert.Contains("Default.aspx?insertDateClass", serf.Post("createDate", "Category", "1", "DateID", "-1"));
            var title = Unique("I8 Holiday");
            var page = InsertNonClass("2", title, 10, 12);
            Assert.Contains(title + "&nbsp;", page);
            Assert.Contains("Mon 12 Oct 2009", page);
            Assert.Equal(Ms(2009, 10, 12), serf.Scalar("select DateTime from Calendars where Type = 2 and Title = '" + title + "'"));
            // Class dates carry a time: zero-based Month 9 with Hour 9 and Minute 30 is shown as
            // 13 Oct 2009 9:30 am.
            page = serf.Post("insertDateClass", "Year", "2009", "Month", "9", "Date", "13", "Hour", "9", "Minute", "30", "Second", "0", "DateID", "-1", "Category", "1");
            Assert.Contains("Tue 13 Oct 2009 9:30 am", page);
            // Checked with > 0 because every rerun adds another class date at this same time.
            Assert.True(Int("select count(*) from Calendars where Type = 1 and DateTime = '" + Ms(2009, 10, 13, 9, 30) + "' and CalendarID = " + CalendarID) > 0);
            Assert.Contains(title, serf.Get("EditCalendar"));
            // A post without Category is refused.
            Assert.Contains("a required field was missing", serf.Post("createDate", "DateID", "-1"));
            // An empty title is refused.
            Assert.Contains("the Insert Date page was invalid", InsertNonClass("3", "", 10, 14));
        }

        [Fact]
        public void EditedAndDeletedDatesChangeOnTheCalendar()
        {
            LogOnAs("I8Ina");
            var title = Unique("I8 Reminder");
            InsertNonClass("3", title, 11, 2);
            // The DateID is found through the unique title.
            var id = "" + Int("select DateID from Calendars where Title = '" + title + "'");
            var form = serf.Get("EditDate" + id);
            Assert.Contains("Edit a Reminder", form);
            // The stored November date shows as option value 10, because months are zero-based.
            Assert.Contains("<option value='10' selected> November", form);
            // Moves the date to 3 Nov, renames it with " B" and changes Format and Columns.
            var page = serf.Post("editDateNonClass", "Year", "2009", "Month", "10", "Date", "3", "Hour", "0", "Minute", "0", "Second", "0",
                "Title", title + " B", "Text", "I8 changed", "Format", "1", "Columns", "2", "DateID", id, "Category", "3");
            Assert.Contains("Tue 3 Nov 2009", page);
            Assert.Equal(title + " B", serf.Scalar("select Title from Calendars where DateID = " + id));
            Assert.Equal(Ms(2009, 11, 3), serf.Scalar("select DateTime from Calendars where DateID = " + id));
            // Editing through the class form turns the reminder into an 8:00 class date, which is
            // why the form later reads "Edit a Class Date".
            serf.Post("editDateClass", "Year", "2009", "Month", "10", "Date", "5", "Hour", "8", "Minute", "0", "Second", "0", "DateID", id, "Category", "1");
            Assert.Equal(Ms(2009, 11, 5, 8), serf.Scalar("select DateTime from Calendars where DateID = " + id));
            // A year other than the current one must stay selected when the date is edited again.
            serf.Post("editDateClass", "Year", "2012", "Month", "10", "Date", "5", "Hour", "8", "Minute", "0", "Second", "0", "DateID", id, "Category", "1");
            Assert.Contains("<option value='2012' selected>", serf.Get("EditDate" + id));
            Assert.Contains("Edit a Class Date", serf.Get("EditDate" + id));
            // A successful delete returns to the editing calendar.
            Assert.Contains("Editing Calendar", serf.Get("DeleteDate" + id));
            Assert.Equal(0, Int("select count(*) from Calendars where DateID = " + id));
            // Deleting the same id again fails.
            Assert.Contains("Date Not Deleted", serf.Get("DeleteDate" + id));
        }

        [Fact]
        public void AnotherCoursesInstructorCannotChangeOrDeleteADate()
        {
            LogOnAs("I8Ina");
            var title = Unique("I8 Reminder");
            InsertNonClass("3", title, 11, 6);
            var id = "" + Int("select DateID from Calendars where Title = '" + title + "'");
            // Count of I8Ina's dates taken before the other instructor tries to change them.
            var dates = Int("select count(*) from Calendars where CalendarID = " + CalendarID);
            // A second instructor I8Inb with course I8-102-01-F is created only once per database.
            if (Int("select count(*) from Users where SerfName = 'I8Inb'") == 0)
            {
                AsAdmin();
                Assert.Contains("Serf created a new course named I8-102-01-F", serf.Post("jumpstart", "Instructor", "0", "InstructorTicket", "i8-inb",
                    "InstructorFirstName", "Inb", "InstructorLastName", "Eight", "Prefix", "I8", "Suffix", "102", "Section", "01", "Term", "F",
                    "CourseTitle", "I8 Course B", "SyllabusTitle", "", "CalendarTitle", "", "RosterTitle", "", "StyleTitle", "", "SyllabusURL", "",
                    "CalendarURL", "", "StyleURL", "", "Student", "0", "StudentTicket", "", "StudentFirstName", "", "StudentLastName", ""));
                CashTicket("i8-inb", "Inb", "I8Inb");
            }
            LogOnAs("I8Inb");
            // The edit, the delete and the jumpstart below target I8Ina's date and calendar. Their
            // responses are ignored; only the database state afterwards is checked.
            serf.Post("editDateNonClass", "Year", "2009", "Month", "10", "Date", "7", "Hour", "0", "Minute", "0", "Second", "0",
                "Title", title + " B", "Text", "I8 changed", "Format", "1", "Columns", "2", "DateID", id, "Category", "3");
            serf.Get("DeleteDate" + id);
            serf.Post("jumpstartClassDates", "Year", "2009", "Month", "11", "Date", "1", "Number", "2", "Mondays", "Yes", "CalendarID", CalendarID);
            Assert.Equal(title, serf.Scalar("select Title from Calendars where DateID = " + id));
            // The same count proves that neither the delete nor the jumpstart changed the
            // calendar.
            Assert.Equal(dates, Int("select count(*) from Calendars where CalendarID = " + CalendarID));
        }

        // A new personal date of the user logged on, on day d of month mo (1-12) of year y at hour h.
        void AddPersonalDate(string category, int y, int mo, int d, int h, string title, string text)
        {
            // Personal dates use DateID 0 for a new entry, where course dates use -1. Month is
            // zero-based, and minute and forewarning are fixed at 0.
            serf.Post("insertPersonalDate", "Category", category, "Year", "" + y, "Month", "" + (mo - 1), "Date", "" + d, "Hour", "" + h, "Minute", "0",
                "Title", title, "Text", text, "Forewarn", "0", "DateID", "0");
        }

        [Fact]
        public void PersonalDatesAreAddedChangedAndDeleted()
        {
            LogOnAs("I8Stu");
            Assert.Contains("Default.aspx?insertPersonalDate", serf.Get("AddToPersonalCalendar"));
            var title = Unique("I8 Dentist");
            // Month 8 is September, so this stores 15 Sep 2009 14:05, as the next lines check.
            var page = serf.Post("insertPersonalDate", "Category", "1", "Year", "2009", "Month", "8", "Date", "15", "Hour", "14", "Minute", "5",
                "Title", title, "Text", "Checkup", "Forewarn", "2", "DateID", "0");
            Assert.Contains("The date has been added to your personal calendar.", page);
            var id = "" + Int("select DateID from UserCalendars where Title = '" + title + "'");
            Assert.Equal(Ms(2009, 9, 15, 14, 5), serf.Scalar("select DateTime from UserCalendars where DateID = " + id));
            // The daily view for that day links to the edit page of the new date.
            Assert.Contains("EditPersonalDate" + id, serf.Get("DailyCalendar" + Ms(2009, 9, 15) + ":2"));
            Assert.Contains("value=\"" + title + "\"", serf.Get("EditPersonalDate" + id));
            // Posting with the existing DateID edits that date instead of adding one.
            serf.Post("insertPersonalDate", "Category", "5", "Year", "2009", "Month", "8", "Date", "18", "Hour", "8", "Minute", "0",
                "Title", title + " B", "Text", "Checkup", "Forewarn", "3", "DateID", id);
            Assert.Equal(title + " B", serf.Scalar("select Title from UserCalendars where DateID = " + id));
            Assert.Equal(Ms(2009, 9, 18, 8), serf.Scalar("select DateTime from UserCalendars where DateID = " + id));
            // An empty title is refused.
            Assert.Contains("no title was entered", serf.Post("insertPersonalDate", "Category", "1", "Year", "2009", "Month", "8", "Date", "1", "Hour", "0", "Minute", "0", "Title", "", "Text", "", "Forewarn", "0", "DateID", "0"));
            LogOnAs("I8Ina");
            // Another user may not delete the student's date.
            Assert.Contains("You do not own the date", serf.Get("DeletePersonalDate" + id));
            serf.Post("insertPersonalDate", "Category", "1", "Year", "2009", "Month", "8", "Date", "20", "Hour", "8", "Minute", "0",
                "Title", title + " C", "Text", "Checkup", "Forewarn", "0", "DateID", id);
            // Another user's edit attempt leaves the title at " B".
            Assert.Equal(title + " B", serf.Scalar("select Title from UserCalendars where DateID = " + id));
            LogOnAs("I8Stu");
            // The owner's daily view links to the delete page.
            Assert.Contains("DeletePersonalDate" + id, serf.Get("DailyCalendar" + Ms(2009, 9, 15) + ":1"));
            Assert.Contains("Personal Date Deleted", serf.Get("DeletePersonalDate" + id));
            Assert.Equal(0, Int("select count(*) from UserCalendars where DateID = " + id));
        }

        [Fact]
        public void DailyWeeklyAndMonthlyViewsPlaceEachDateOnItsDay()
        {
            LogOnAs("I8Stu");
            var exam = Unique("I8 Exam");
            var trip = Unique("I8 Trip");
            AddPersonalDate("1", 2010, 9, 3, 10, exam, "Room 8");
            // Hour 0 puts the trip at midnight on 25 Sep 2010.
            AddPersonalDate("2", 2010, 9, 25, 0, trip, "");
            // The page requested for 1 Sep lists both the 3 Sep and the 25 Sep entries.
            var daily = serf.Get("DailyCalendar" + Ms(2010, 9, 1));
            Assert.Contains("Reminder: Fri 3 Sep 2010 10:00 am", daily);
            Assert.Contains(trip, daily);
            Assert.Contains(exam, CellUnder(serf.Get("WeeklyCalendar" + Ms(2010, 9, 3)), "3 Sep 10"));
            // Viewed from Sunday 5 September 2010, the month view still starts on Sunday 29 August.
            var month = serf.Get("MonthlyCalendar" + Ms(2010, 9, 5));
            Assert.Contains("Monthly Calendar", month);
            Assert.Contains(exam, CellUnder(month, "3 Sep 10"));
            Assert.Contains(trip, CellUnder(month, "25 Sep 10"));
            // The trip must not spill into the cell of the day before.
            Assert.DoesNotContain(trip, CellUnder(month, "24 Sep 10"));
            // The month page links to the view of the next month, starting 1 Oct.
            Assert.Contains("MonthlyCalendar" + Ms(2010, 10, 1), month);
        }

        [Fact]
        public void WeeklyViewShowsALaterDateOfTheWeekInItsOwnCell()
        {
            LogOnAs("I8Stu");
            var quiz = Unique("I8 Quiz");
            var hike = Unique("I8 Hike");
            // 15 Sep 2010 is a Wednesday and 18 Sep the Saturday of the same week, so both sit in
            // one weekly row.
            AddPersonalDate("1", 2010, 9, 15, 10, quiz, "");
            AddPersonalDate("1", 2010, 9, 18, 9, hike, "");
            var week = serf.Get("WeeklyCalendar" + Ms(2010, 9, 15));
            Assert.Contains(quiz, CellUnder(week, "15 Sep 10"));
            Assert.Contains(hike, CellUnder(week, "18 Sep 10"));
        }

        [Fact]
        public void MonthlyViewShowsDatesSoonAfterAnotherInTheirOwnCells()
        {
            // June 2011 begins on a Wednesday: Thu 2 takes the cell after Wed 1's, and the second row of days begins between Sat 4 and Tue 7.
            LogOnAs("I8Stu");
            // Days 1, 2 and 4 fall in the first row of the month grid and day 7 in the second.
            var days = new[] { 1, 2, 4, 7 };
            var titles = days.Select(d => Unique("I8 June " + d)).ToArray();
            for (int i = 0; i < days.Length; i++)
                AddPersonalDate("1", 2011, 6, days[i], 9, titles[i], "");
            var month = serf.Get("MonthlyCalendar" + Ms(2011, 6, 1));
            for (int i = 0; i < days.Length; i++)
                Assert.Contains(titles[i], CellUnder(month, days[i] + " Jun 11"));
        }

        [Fact]
        public void VisitorRequestsAnInstructorJumpstart()
        {
            // The request is made by a visitor who is not logged on.
            serf.Get("LogOut");
            var request = "Request.Jumpstart.Author.Demo.Course";
            Assert.Contains("Default.aspx?autoRequestInstructorJumpstart", serf.Get(request));
            // A unique address, 8 hex digits at i8.example, so the ticket lookup finds a single
            // user.
            var email = Guid.NewGuid().ToString("N").Substring(0, 8) + "@i8.example";
            string[] fields = { "FirstName", "Jay", "LastName", "Eight", "Email", email, "Place", "U", "Position", "Prof", "Street", "1 Main",
                "City", "Town", "State", "ST", "Zip", "12345", "License", "", "Request", request };
            // A post with most fields missing is refused.
            Assert.Contains("Missing Information", serf.Post("autoRequestInstructorJumpstart", "FirstName", "Jay", "Request", request));
            // Index 5 holds the Email value.
            fields[5] = "nobody";
            Assert.Contains("Invalid E-mail Address", serf.Post("autoRequestInstructorJumpstart", fields));
            fields[5] = email;
            // On success the reply carries the e-mail address as the ticket for the next step.
            Assert.Contains("name=\"Ticket\" value=\"" + email + "\"", serf.Post("autoRequestInstructorJumpstart", fields));
            var user = Int("select UserID from Users where UserType = 3 and Ticket = '" + email + "'");
            var calendar = (string) serf.Scalar("select Title from CalendarIndex where OwnerID = " + user);
            // The demo calendar takes its title from a numbered demo section.
            Assert.Matches("^DEMO-101-0\\d\\d-F calendar$", calendar);
            // Serf name built from "I8" and the 8 hex digits of the address.
            var name = "I8" + email.Substring(0, 8);
            serf.Post("UserSelectedNameAndPassword", "SerfName", name, "Password1", "pw8", "Password2", "pw8", "Ticket", email, "Purpose", "3", "DemoRequest", "DEMO-101-F", "DemoCourseName", " Demo Course");
            // The new account logs on as an instructor and can edit the demo calendar.
            Assert.Contains("Instructor Options", serf.LogOn(name, "pw8"));
            Assert.Contains(calendar, serf.Get("EditCalendar"));
        }
    }
}
