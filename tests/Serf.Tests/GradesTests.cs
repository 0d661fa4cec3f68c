/*
 * Drives a running Serf instance through its gradebook pages: grading forms, quick grades, student
 * submissions, file downloads, export and archive. The first constructed instance runs SetUp once.
 * SetUp builds the users, roster, syllabus, calendar, course and four assignments through Serf's
 * own forms, and stores their IDs in static fields that every test instance reads. Make runs a SQL
 * lookup before posting a creating form, so a database that already holds these rows is reused
 * rather than doubled. The tests share one course and its Records rows, so a test that changes a
 * grade reads the grade before or after its own post instead of assuming a fresh table.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xunit;

namespace Serf.Tests
{
    /// <summary>Grades, assignments and records: the gradebook, grading, submissions, export and archive.</summary>
    [Collection("Serf")]
    public class GradesTests
    {
        readonly SerfHost serf;
        /// <summary>
        /// Static because xUnit builds a new instance for every test; course stays 0 until SetUp
        /// has created or found the course, and the constructor uses it as the done flag.
        /// </summary>
        static int course, syllabus, stu1, stu2, query, folio, file, observe;

        public GradesTests(SerfHost serf)
        {
            this.serf = serf;
            // Locking on the type keeps two instances built at once from both running SetUp and
            // posting the same forms twice.
            lock (typeof(GradesTests)) if (course == 0) SetUp();
        }

        // A course with a roster of two students and a syllabus of four assignments, made through Serf's
        // forms.
        void SetUp()
        {
            serf.LogOn("SerfAdmin", "Serf");
            // Each ID is turned back into a string because later forms take every field as text.
            string inst = Make("select UserID from Users where SerfName = 'i11inst'", "createInstructor", "FirstName", "Ina", "LastName", "Eleven", "SerfName", "i11inst", "Password", "pw11").ToString();
            stu1 = Make("select UserID from Users where SerfName = 'i11stu1'", "createStudent", "FirstName", "Stu1", "LastName", "Eleven", "SerfName", "i11stu1", "Password", "pw11");
            stu2 = Make("select UserID from Users where SerfName = 'i11stu2'", "createStudent", "FirstName", "Stu2", "LastName", "Eleven", "SerfName", "i11stu2", "Password", "pw11");
            string roster = Make("select RosterID from RosterIndex where Title = 'I11 Gradebook Roster'", "createRoster", "OwnerID", inst, "Title", "I11 Gradebook Roster").ToString();
            syllabus = Make("select SyllabusID from Syllabi where Title = 'I11 Gradebook Syllabus'", "createSyllabus", "OwnerID", inst, "Title", "I11 Gradebook Syllabus");
            string calendar = Make("select CalendarID from CalendarIndex where Title = 'I11 Gradebook Calendar'", "createCalendar", "OwnerID", inst, "Title", "I11 Gradebook Calendar").ToString();
            // The course's Roster, Syllabus and Calendar fields take the IDs found just above; its
            // Style 1 is the row the first test later adds Styles entries for.
            course = Make("select CourseID from Courses where Prefix = 'I11' and Suffix = '201'", "createCourse", "Prefix", "I11", "Suffix", "201", "Section", "1", "Term", "F26", "Title", "I11 Gradebook",
                "Instructor", inst, "Roster", roster, "Syllabus", syllabus.ToString(), "Room", "0", "Calendar", calendar, "Style", "1");
            // The lookup matches the roster and student pair, so each student is added at most
            // once however often SetUp runs against the same database.
            foreach (int s in new[] { stu1, stu2 })
                Make("select UserID from Rosters where RosterID = " + roster + " and UserID = " + s, "addStudentToRoster", "RosterID", roster, "UserID", s.ToString());
            // The assignments are created under the instructor's logon, the owner given to the
            // syllabus above.
            serf.LogOn("i11inst", "pw11");
            query = Event("9", "I11 Query", "Explain serfdom.");
            folio = Event("5", "I11 Folio", "Post your portfolio.");
            file = Event("22", "I11 File", "Hand in your essay.");
            observe = Event("8", "I11 Observe", "Observed in class.");
            // The assignments belong to a class held on 4 January 2010, so their deadline is long past.
            Make("select EventID from Events where SyllabusID = " + syllabus + " and Type = 2", "insertEventTitle", "Category", "2", "Heading", "I11 Class", "EventID", query.ToString());
            // The lookup accepts any date on the calendar, so the class date is inserted only when
            // the calendar has none.
            Make("select DateID from Calendars where CalendarID = " + calendar, "insertDateClass", "Category", "1", "Year", "2010", "Month", "0", "Date", "4",
                "Hour", "9", "Minute", "0", "Second", "0", "DateID", "1");
        }

        /// <summary>
        /// Returns the ID from the lookup whether the row already existed or was just created. If
        /// the post created nothing, the lookup stays null and Id turns that into 0.
        /// </summary>
        int Make(string find, string command, params string[] fields)
        {
            if (serf.Scalar(find) == null) serf.Post(command, fields);
            return Id(find);
        }

        /// <summary>
        /// Convert.ToInt32 turns a null scalar into 0 rather than throwing, so a missing row reads
        /// as ID 0.
        /// </summary>
        int Id(string sql) { return Convert.ToInt32(serf.Scalar(sql)); }

        /// <summary>
        /// Finds an assignment by heading within this syllabus and creates it only when absent.
        /// Every assignment gets weight 10 and 7 days; the gradebook page later shows the weight
        /// 10.
        /// </summary>
        int Event(string type, string heading, string text)
        {
            return Make("select EventID from Events where SyllabusID = " + syllabus + " and Heading = '" + heading + "'", "insertEventAssignment",
                "Category", type, "Heading", heading, "Text", text, "Format", "1", "Columns", "0", "Trackbox", "No", "Gallery", "0", "Weight", "10", "Days", "7", "EventID", "-1");
        }

        /// <summary>
        /// The dotted code that names one student's work on one event, as grading links and Quick
        /// Grades field names use it. For user 7, course 3, syllabus 4, event 12 and type 8 it
        /// gives "7.3.4.12.8".
        /// </summary>
        string Code(int user, int ev, int type) { return user + "." + course + "." + syllabus + "." + ev + "." + type; }

        /// <summary>
        /// A student may have several records for an event, so this reads the newest grade. Sorting
        /// by length before text makes a longer DateTime string such as one with hour 10 outrank a
        /// shorter one with hour 9, which plain text order would reverse. The result is null when
        /// no record exists.
        /// </summary>
        string Grade(int user, int ev) { return (string)serf.Scalar("select Grade from Records where UserID = " + user + " and EventID = " + ev + " order by length(DateTime) desc, DateTime desc"); }

        string Upload(int ev, string name, string content)
        {
            // Serf knows the visitor by the cookie of the logon, so this browser logs on for itself.
            using (var client = new HttpClient(new HttpClientHandler { CookieContainer = new System.Net.CookieContainer() }))
            using (var form = new MultipartFormDataContent())
            {
                // Waiting for the logon response lets the handler store the session cookie before
                // the submission is sent with it.
                client.PostAsync(SerfHost.Address + "?HomePage", new FormUrlEncodedContent(new Dictionary<string, string> { { "Name", "i11stu1" }, { "Password", "pw11" } })).Wait();
                form.Add(new StringContent(ev.ToString()), "EventID");
                form.Add(new StringContent("my notes"), "Text");
                form.Add(new StringContent("1"), "Format");
                // The part's file name becomes the uploaded file's name. An empty content string
                // makes an empty file, which the test expects Serf to refuse.
                form.Add(new ByteArrayContent(System.Text.Encoding.ASCII.GetBytes(content)), "UploadedFile", name);
                // Returns Serf's response page so the caller can look for the refusal message.
                return client.PostAsync(SerfHost.Address + "?submitFileAssignment", form).Result.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void GradeEventRecordsTheGradeShownInTheStudentsGradesAndTheGradebook()
        {
            serf.LogOn("i11inst", "pw11");
            // The gradebook must link each student's grade list and offer every assignment in its
            // menu.
            string book = serf.Get("ClassGrades");
            Assert.Contains("ListGradesFor" + stu1 + "." + course + "." + syllabus, book);
            Assert.Contains("<option value='" + observe + "'> I11 Observe", book);
            // A type 8 code opens the observational grading form, which the assertion checks by
            // its heading.
            string form = serf.Get("GradeEvent" + Code(stu1, observe, 8) + ">2");
            Assert.Contains("Grade an Observational Assignment", form);
            // LetterGrade "0" with a Percent of 85 records a percent grade only; the next test
            // shows that "0" with -1 counts as no grade at all.
            string page = serf.Post("SubmitGrade", "Text", "Well observed", "Format", "1", "LetterGrade", "0", "Percent", "85",
                "Retry", "0", "EventCode", Code(stu1, observe, 8) + ">2");
            Assert.Contains("Grade Recorded", page);
            // Grade returns the newest record, so this sees the grade just submitted even when
            // earlier runs left older records.
            Assert.Equal("85", Grade(stu1, observe));
            page = serf.Get("ListGradesFor" + stu1 + "." + course + "." + syllabus);
            Assert.Contains("Individual Grades", page);
            Assert.Contains(">85</a>", page);
            // Carriage returns are stripped so the match on adjacent table cells holds whatever
            // line endings the page uses; the 10 is the weight every assignment gets in Event.
            Assert.Contains("<center>10</center></td><td><center>25</center>", page.Replace("\r", ""));
            Assert.Contains("Average:", page);
            // a percent above the highest cutoff gets the highest letter
            serf.Post("SubmitGrade", "Text", "", "Format", "1", "LetterGrade", "0", "Percent", "100", "Retry", "0", "EventCode", Code(stu1, observe, 8) + ">2");
            // The Styles row for the course's style 1 raises the cutoff test; the finally block
            // removes it so later tests and runs see the default cutoffs.
            serf.Scalar("insert into Styles values (1, 'A+GradePercent', '98')");
            try { serf.LogOn("i11inst", "pw11"); Assert.Contains("Average: A+", serf.Get("ListGradesFor" + stu1 + "." + course + "." + syllabus)); }
            finally { serf.Scalar("delete from Styles where StyleID = 1 and Parameter = 'A+GradePercent'"); }
            // a stored letter whose substitute is "null" is reported as a grade it cannot handle
            serf.Post("SubmitGrade", "Text", "", "Format", "1", "LetterGrade", "A", "Percent", "-1", "Retry", "0", "EventCode", Code(stu1, observe, 8) + ">2");
            // Added and removed the same way as the cutoff row above, so only this check sees the
            // "null" substitute.
            serf.Scalar("insert into Styles values (1, 'AGradeSub', 'null')");
            try { serf.LogOn("i11inst", "pw11"); Assert.Contains("could not handle the grade:", serf.Get("ListGradesFor" + stu1 + "." + course + "." + syllabus)); }
            finally { serf.Scalar("delete from Styles where StyleID = 1 and Parameter = 'AGradeSub'"); }
        }

        [Fact]
        public void SubmitGradeRefusesNoGradeOrTwoGrades()
        {
            serf.LogOn("i11inst", "pw11");
            string code = Code(stu2, file, 22) + ">2";
            // Read first because the file assignment may already carry a grade from another test
            // or an earlier run.
            string before = Grade(stu2, file);
            // LetterGrade "0" together with Percent -1 means that neither kind of grade was
            // chosen.
            Assert.Contains("no grade was chosen", serf.Post("SubmitGrade", "Text", "", "Format", "1", "LetterGrade", "0", "Percent", "-1", "Retry", "0", "EventCode", code));
            Assert.Contains("both a letter grade and a percent", serf.Post("SubmitGrade", "Text", "", "Format", "1", "LetterGrade", "A", "Percent", "90", "Retry", "0", "EventCode", code));
            // Neither refused post may add or change a record, so the newest grade must still be
            // the one read before them.
            Assert.Equal(before, Grade(stu2, file));
        }

        [Fact]
        public void QuickGradesOfTheAssignmentChosenFromTheMenuKeepThePlusAndGoByItsType()
        {
            serf.LogOn("i11inst", "pw11");
            // the menu's Quick Grades shows the gradebook's menu of assignments, which posts the choice to QuickGrades
            string form = serf.Get("QuickGrades");
            // The form must post back to QuickGrades, so choosing an assignment reopens the same
            // command with an Assignment field.
            Assert.Contains("action=\"http://127.0.0.1:8080/Default.aspx?QuickGrades\"", form);
            Assert.Contains("<option value='" + observe + "'> I11 Observe", form);
            form = serf.Post("QuickGrades", "Assignment", observe.ToString());
            Assert.Contains("<b>I11 Observe</b>", form);
            Assert.Contains("name=\"" + Code(stu2, observe, 8) + "\"", form);
            string before = Grade(stu2, observe);
            // The field named by the student's event code carries the letter grade; Percent1 -1
            // leaves the percent unset.
            string page = serf.Post("SubmitQuickGrades", "Screen", "0", Code(stu2, observe, 8), "B+", "Percent1", "-1");
            Assert.Contains("Quick Grade Results", page);
            // The assignment message is checked only when the grade actually changes, since an
            // earlier run may have left B+ already.
            if (before != "B+") Assert.Contains("\"i11stu2\" was assigned a grade of B+.", page);
            Assert.Equal("B+", Grade(stu2, observe));
            // Reopening Quick Grades for the event must preselect the stored B+ in the student's
            // menu.
            Assert.Contains("<option value='B+' selected>", serf.Get("QuickGrades.0." + observe));
            // the type (the name's fifth part), not the event ID, marks a Web assignment, whose record takes the grade in place
            serf.Post("SubmitGrade", "Text", "", "Format", "1", "LetterGrade", "A", "Percent", "-1", "Retry", "1", "EventCode", Code(stu2, file, 22) + ">2");
            string records = "select count(*) from Records where UserID = " + stu2 + " and EventID = " + file;
            // Counted after the A is recorded, so an equal count after the quick grade proves the
            // record was replaced, not appended.
            int count = Id(records);
            serf.Post("SubmitQuickGrades", "Screen", "0", Code(stu2, file, 22), "C", "Percent1", "-1");
            Assert.Equal("C", Grade(stu2, file));
            Assert.Equal(count, Id(records));
            // a record that allows a retry is replaced too, not doubled
            serf.Post("SubmitGrade", "Text", "", "Format", "1", "LetterGrade", "A", "Percent", "-1", "Retry", "1", "EventCode", Code(stu1, observe, 8) + ">2");
            records = "select count(*) from Records where UserID = " + stu1 + " and EventID = " + observe;
            count = Id(records);
            serf.Post("SubmitQuickGrades", "Screen", "0", Code(stu1, observe, 8), "C", "Percent1", "-1");
            Assert.Equal("C", Grade(stu1, observe));
            Assert.Equal(count, Id(records));
        }

        [Fact]
        public void WebFolioSubmittedThenGradedForAllFromTheGradebookMenu()
        {
            serf.LogOn("i11stu2", "pw11");
            string form = serf.Get("SubmitWebfolio" + folio);
            Assert.Contains("action=\"http://127.0.0.1:8080/Default.aspx?submitWebfolio\"", form);
            Assert.Contains("name=\"URL\"", form);
            // A URL field holding only the scheme counts as no submission.
            Assert.Contains("Assignment Not Submitted", serf.Post("submitWebfolio", "EventID", folio.ToString(), "URL", "http://", "Text", "", "Format", "1"));
            serf.Post("submitWebfolio", "EventID", folio.ToString(), "URL", "http://example.invalid/i11.html", "Text", "my best", "Format", "1");
            // The stored answer joins the URL and the commentary with the "~~Commentary~~" marker;
            // Grade = '' selects the record that is still ungraded.
            Assert.Equal("http://example.invalid/i11.html~~Commentary~~my best",
                serf.Scalar("select Answer from Records where UserID = " + stu2 + " and EventID = " + folio + " and Grade = ''"));
            serf.LogOn("i11inst", "pw11");
            string list = serf.Post("GradeAssignmentForAll", "Assignment", folio.ToString());
            Assert.Contains(">http://example.invalid/i11.html</a>", list);
            // The grading link from the assignment-wide list ends in ">1", where single grading
            // forms use ">2".
            Assert.Contains("GradeEvent" + Code(stu2, folio, 5) + ">1\">Grade Me</a>", list);
            Assert.Contains("http://example.invalid/i11.html", serf.Get("GradeEvent" + Code(stu2, folio, 5) + ">1"));
            // SubmitGrade posted with ">1" answers with the updated list, which must show the new
            // A.
            list = serf.Post("SubmitGrade", "Text", "", "Format", "1", "LetterGrade", "A", "Percent", "-1", "Retry", "1", "EventCode", Code(stu2, folio, 5) + ">1");
            Assert.Contains("Grade Recorded", list);
            Assert.Contains(">A</a>", list);
            Assert.Equal("A", Grade(stu2, folio));
        }

        [Fact]
        public void WebQuerySubmittedIsInspectedByTheStudentAndRefusedOnceGraded()
        {
            serf.LogOn("i11stu1", "pw11");
            Assert.Contains("name=\"Text\"", serf.Get("SubmitWebquery" + query));
            // A text of only a space is refused like an empty one.
            Assert.Contains("Assignment Not Submitted", serf.Post("submitWebquery", "EventID", query.ToString(), "Text", " ", "Format", "1"));
            serf.Post("submitWebquery", "EventID", query.ToString(), "Text", "Serfs were bound to the land.", "Format", "1");
            Assert.Equal("Serfs were bound to the land.", serf.Scalar("select Answer from Records where UserID = " + stu1 + " and EventID = " + query));
            string inspect = serf.Get("InspectAssignments");
            Assert.Contains("Serfs were bound to the land.", inspect);
            Assert.Contains("Default.aspx?SubmitWebfolio" + folio, inspect);
            serf.LogOn("i11inst", "pw11");
            // The late notice must follow the answer within 900 characters on the same line. Any
            // number of days is accepted because the deadline lies long in the past.
            Assert.Matches("Serfs were bound to the land\\.[^\\n]{0,900}?This assignment was submitted [0-9]+ days late\\.", serf.Get("GradeEvent" + Code(stu1, query, 9) + ">2"));
            // a plain-text answer's markup is shown to the grader as the student typed it
            serf.LogOn("i11stu1", "pw11");
            serf.Post("submitWebquery", "EventID", query.ToString(), "Text", "Serfs were <b>bound</b>.", "Format", "1");
            serf.LogOn("i11inst", "pw11");
            Assert.Contains("Serfs were &lt;b&gt;bound&lt;/b&gt;.", serf.Get("GradeEvent" + Code(stu1, query, 9) + ">2"));
            // Grading stu2's query blocks the later submission, whether or not stu2 had one.
            serf.Post("SubmitGrade", "Text", "", "Format", "1", "LetterGrade", "B", "Percent", "-1", "Retry", "0", "EventCode", Code(stu2, query, 9) + ">2");
            serf.LogOn("i11stu2", "pw11");
            // Once graded, a new submission is refused and the B stays as the newest grade.
            Assert.Contains("Assignment Not Submitted", serf.Post("submitWebquery", "EventID", query.ToString(), "Text", "Too late", "Format", "1"));
            Assert.Equal("B", Grade(stu2, query));
            Assert.Contains("Personal Grades", serf.Get("Grades"));
        }

        [Fact]
        public void SubmittedFileIsKeptAndFetchedByTheInstructorButNotByAClassmate()
        {
            serf.LogOn("i11stu1", "pw11");
            Assert.Contains("name=\"UploadedFile\" type=\"file\"", serf.Get("SubmitFileAssignment" + file));
            // Upload logs on in its own client and returns Serf's page, so the refusal of an empty
            // file is read from it.
            Assert.Contains("Assignment Not Submitted", Upload(file, "empty.txt", ""));
            Upload(file, "essay.txt", "I11 essay text");
            // The stored answer begins with the file's name followed by "~~~".
            Assert.StartsWith("essay.txt~~~", (string)serf.Scalar("select Answer from Records where UserID = " + stu1 + " and EventID = " + file));
            serf.LogOn("i11stu1", "pw11");
            // The download command names course, syllabus, student and event, then the file's
            // extension.
            string fetch = "GetSubmittedFile" + course + "." + syllabus + "." + stu1 + "." + file + ".txt";
            Assert.Equal("I11 essay text", serf.Get(fetch));
            serf.LogOn("i11inst", "pw11");
            string form = serf.Get("GradeEvent" + Code(stu1, file, 22) + ">2");
            Assert.Contains(fetch + "\" target=\"_blank\">essay.txt</a>", form);
            Assert.Equal("I11 essay text", serf.Get(fetch));
            serf.LogOn("i11stu2", "pw11");
            // A classmate logged on with the same link must be refused the file.
            Assert.Contains("Access to File Denied", serf.Get(fetch));
        }

        [Fact]
        public void GradesAreExportedAndArchived()
        {
            serf.LogOn("i11inst", "pw11");
            Assert.Contains("name=\"FirstNameExportOrder\"", serf.Get("ExportGrades"));
            var fields = new System.Collections.Generic.List<string> { "CourseID", course.ToString() };
            string[] names = { "FirstName", "LastName", "Ticket", "Grade", "Prefix", "Suffix", "Section", "Term" };
            // Each of the eight columns gets export order i+1, no fixed start or end column, a
            // comma terminator and left justification. Only the last column (i == 7, Term) feeds a
            // line, so each student takes one line.
            for (int i = 0; i < names.Length; i++)
                fields.AddRange(new[] { names[i] + "ExportOrder", (i + 1).ToString(), names[i] + "StartColumn", "-1", names[i] + "EndColumn", "-1",
                    names[i] + "Leader", "", names[i] + "Terminator", ",", names[i] + "LinesToFeed", i == 7 ? "1" : "0", names[i] + "Justify", "left" });
            string export = serf.Post("exportGrades", fields.ToArray());
            string ticket = (string)serf.Scalar("select Ticket from Users where UserID = " + stu1);
            Assert.Contains("<pre>", export);
            // The letter grade may be empty or carry a plus or minus, since other tests leave
            // stu1's grades in various states.
            Assert.Matches("Stu1,Eleven," + ticket + ",[A-Z]?[+-]?,I11,201,1,F26,", export);
            // fields[3] is FirstName's export order; changing it from 1 to 2 gives FirstName and
            // LastName the same order, which the export must refuse.
            fields[3] = "2";
            Assert.Contains("redundant arrival orders", serf.Post("exportGrades", fields.ToArray()));
            Assert.Contains("name=\"Object\" value=\"VerboseGrades\"", serf.Get("InstructorArchive"));
            string archive = serf.Post("archiveObject", "Object", "VerboseGrades");
            // The page HTML-encodes the apostrophe in the heading as &#39;.
            Assert.Contains("Stu2 Eleven&#39;s Grades", archive);
            Assert.Contains("I11 Observe", archive);
            // The tab-delimited archive puts a tab after each student's ticket.
            Assert.Contains(ticket + "\t", serf.Post("archiveObject", "Object", "TabDelimited"));
        }
    }
}
