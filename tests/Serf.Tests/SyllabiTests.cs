/*
 * Drives syllabi, syllabus events, exam modules, galleries, search and styles through the shared
 * SerfHost, checking both the pages and the rows they leave in the database. Course builds one
 * course with its instructor, student, roster and other parts once per database; later calls only
 * log the administrator on again. Tests switch users with As, build events with Insert, and find
 * ids by title or heading with Id, Syl, Ev and Exam, taking the newest matching id because the
 * same names are inserted again on every run. Values are spliced straight into the SQL text, so
 * the titles and headings used hold no single quote.
 */
using System;
using Xunit;

namespace Serf.Tests
{
    /// <summary>Syllabi, their events, the student's view of them, and styles.</summary>
    [Collection("Serf")]
    public class SyllabiTests
    {
        /// <summary>
        /// The fixture is shared with the other classes of the collection, so its cookie holds
        /// whoever logged on last.
        /// </summary>
        readonly SerfHost serf;
        public SyllabiTests(SerfHost serf) { this.serf = serf; }

        /// <summary>
        /// Convert.ToString turns a missing result into "": a NULL from max() over no rows arrives
        /// as DBNull and also gives "", which Exam tests for.
        /// </summary>
        string Id(string sql) { return Convert.ToString(serf.Scalar(sql)); }

        // Log on, and check that the next request knows who we are and, for the course's own people,
        // sees their course.
        void As(string name, string password)
        {
            // The page that proves the logon is picked by name: I7TInst must reach "Editing
            // Syllabus" through EditSyllabus, I7TStud "Course Syllabus" through Syllabus, and any
            // other name, such as SerfAdmin, a StudentOptions page containing "?LogOut".
            string check = name == "I7TInst" ? "EditSyllabus" : name == "I7TStud" ? "Syllabus" : "StudentOptions";
            string expect = name == "I7TInst" ? "Editing Syllabus" : name == "I7TStud" ? "Course Syllabus" : "?LogOut";
            serf.LogOn(name, password);
            Assert.Contains(expect, serf.Get(check));
        }

        // An instructor I7TInst who owns the syllabus of course "I7 Course T", whose roster holds
        // the student I7TStud; made through the administrator's forms once per database.
        void Course()
        {
            As("SerfAdmin", "Serf");
            // The administrator is logged on before this return, so every caller leaves Course as
            // SerfAdmin; any count other than "0" means an earlier call already made everything
            // below.
            if (Id("select count(*) from Courses where Title = 'I7 Course T'") != "0") return;
            serf.Post("createInstructor", "FirstName", "Ina", "LastName", "Seven", "SerfName", "I7TInst", "Password", "pw7", "Token", "");
            serf.Post("createStudent", "FirstName", "Stu", "LastName", "Seven", "SerfName", "I7TStud", "Password", "pw7", "Token", "");
            // The new instructor's UserID becomes the OwnerID of the syllabus, roster, calendar
            // and style posted next.
            string inst = Id("select UserID from Users where SerfName = 'I7TInst'");
            serf.Post("createSyllabus", "OwnerID", inst, "Title", "I7 Syllabus T");
            serf.Post("createRoom", "Title", "I7 Room T");
            serf.Post("createRoster", "OwnerID", inst, "Title", "I7 Roster T");
            serf.Post("createCalendar", "OwnerID", inst, "Title", "I7 Calendar T");
            serf.Post("createStyle", "OwnerID", inst, "Title", "I7 Style T");
            string roster = Id("select RosterID from RosterIndex where Title = 'I7 Roster T'");
            // Each part is passed by the id looked up from the title posted just above, so those
            // create posts must come first.
            serf.Post("createCourse", "Prefix", "I7", "Suffix", "7", "Section", "1", "Term", "T", "Title", "I7 Course T",
                "Instructor", inst, "Roster", roster, "Syllabus", Id("select SyllabusID from Syllabi where Title = 'I7 Syllabus T'"),
                "Room", Id("select RoomID from Rooms where Title = 'I7 Room T'"), "Calendar", Id("select CalendarID from CalendarIndex where Title = 'I7 Calendar T'"),
                "Style", Id("select StyleID from StyleIndex where Title = 'I7 Style T'"));
            // Adds I7TStud to the course's roster; As expects the student's Syllabus page to show
            // "Course Syllabus".
            serf.Post("addStudentToRoster", "RosterID", roster, "UserID", Id("select UserID from Users where SerfName = 'I7TStud'"));
        }

        string Syl() { return Id("select SyllabusID from Syllabi where Title = 'I7 Syllabus T'"); }
        /// <summary>
        /// The newest event with that heading in the fixture syllabus: headings repeat because each
        /// run inserts them again, and max(EventID) picks the one just made.
        /// </summary>
        string Ev(string heading) { return Id("select max(EventID) from Events where SyllabusID = " + Syl() + " and Heading = '" + heading + "'"); }

        // Insert Syllabus Event menu -> createEvent (the form of the chosen kind) -> its insert handler.
        string Insert(string category, string handler, params string[] fields)
        {
            // Three steps, each checked: the menu must link to createEvent, createEvent with the
            // category must return a form that posts to the given handler, and that handler then
            // gets the fields.
            Assert.Contains("Default.aspx?createEvent", serf.Get("InsertEvent-1"));
            Assert.Contains("Default.aspx?" + handler, serf.Post("createEvent", "Category", category, "EventID", "-1"));
            // The caller's fields get EventID -1 and the category appended, e.g. ("Heading", "I7
            // Week") with category "2" becomes Heading, I7 Week, EventID, -1, Category, 2.
            string[] all = new string[fields.Length + 4];
            fields.CopyTo(all, 0);
            all[fields.Length] = "EventID"; all[fields.Length + 1] = "-1";
            all[fields.Length + 2] = "Category"; all[fields.Length + 3] = category;
            return serf.Post(handler, all);
        }

        [Fact]
        public void SyllabusIsCreatedReconfiguredListedAndDeleted()
        {
            Course();
            Assert.Contains("name=\"Title\"", serf.Get("CreateSyllabus"));
            // The same title posted twice must be refused and a blank title reported; a run that
            // completes deletes this syllabus, so the title is free again next time.
            Assert.Contains("New Syllabus Created", serf.Post("createSyllabus", "OwnerID", "1", "Title", "I7 Syllabus X"));
            Assert.Contains("already exists", serf.Post("createSyllabus", "OwnerID", "1", "Title", "I7 Syllabus X"));
            Assert.Contains("You left a field blank", serf.Post("createSyllabus", "OwnerID", "1", "Title", ""));
            string id = Id("select SyllabusID from Syllabi where Title = 'I7 Syllabus X'");
            Assert.Contains("value=\"I7 Syllabus X\"", serf.Post("reconfigureSpecificSyllabus", "SyllabusID", id));
            Assert.Contains("Syllabus Modified", serf.Post("reconfigureSyllabus", "SyllabusID", id, "OwnerID", "1", "Title", "I7 Syllabus Y"));
            Assert.Equal("I7 Syllabus Y", Id("select Title from Syllabi where SyllabusID = " + id));
            Assert.Contains("I7 Syllabus Y", serf.Get("ListSyllabi"));
            Assert.Contains("Syllabus Deleted", serf.Post("deleteSyllabus", "SyllabusID", id));
            Assert.Equal("0", Id("select count(*) from Syllabi where Title = 'I7 Syllabus Y'"));
        }

        [Fact]
        public void EventsAreInsertedEditedMovedCopiedAndDeleted()
        {
            Course();
            As("I7TInst", "pw7");
            // Each category number is paired with the handler whose form createEvent returned for
            // it; the title handler's page echoes the heading.
            Assert.Contains("I7 Week", Insert("2", "insertEventTitle", "Heading", "I7 Week"));
            Insert("1", "insertEventItem", "Heading", "I7 Reading", "Text", "Read chapter seven", "Format", "3", "Columns", "1", "Trackbox", "Yes");
            Insert("5", "insertEventAssignment", "Heading", "I7 Essay", "Text", "Post your essay", "Format", "3", "Columns", "1",
                "Gallery", "1", "Weight", "10", "Days", "7");
            Assert.Contains("the link was empty", Insert("11", "insertEventMultimedia", "Heading", "I7 Movie", "Prefix", "See ",
                "Hypertext", "the film", "Suffix", "", "Link", "", "Columns", "1"));
            Insert("11", "insertEventMultimedia", "Heading", "I7 Movie", "Prefix", "See ", "Hypertext", "the film", "Suffix", "", "Link", "http://example.org/f", "Columns", "1");
            string reading = Ev("I7 Reading"), essay = Ev("I7 Essay"), movie = Ev("I7 Movie"), week = Ev("I7 Week");
            Assert.Equal("1", Id("select Tracking from Events where EventID = " + reading));
            // The three columns come back joined by '|': Weight 10, Days 7 stored as Deadline, and
            // Gallery 1 give "10|7|1".
            Assert.Equal("10|7|1", Id("select Weight || '|' || Deadline || '|' || Gallery from Events where EventID = " + essay));

            Assert.Contains("?editEventTitle", serf.Get("EditEvent" + week));
            Assert.Contains("I7 Week Two", serf.Post("editEventTitle", "Heading", "I7 Week Two", "EventID", week, "Category", "2"));
            Assert.Contains("Read chapter seven", serf.Get("EditEvent" + reading));
            // No Trackbox field is posted, and the check below expects Tracking 0, so leaving it
            // out clears the tracking set at insert.
            serf.Post("editEventItem", "Heading", "I7 Reading", "Text", "Read chapter eight", "Format", "1", "Columns", "1", "EventID", reading, "Category", "1");
            serf.Post("editEventAssignment", "Heading", "I7 Essay", "Text", "Two essays", "Format", "3", "Columns", "1", "Gallery", "3",
                "Weight", "15", "Days", "9", "EventID", essay, "Category", "5");
            serf.Post("editEventMultimedia", "Heading", "I7 Movie", "Prefix", "See ", "Hypertext", "the clip", "Suffix", "", "Link", "http://example.org/c",
                "Columns", "2", "EventID", movie, "Category", "11");
            Assert.Equal("Read chapter eight|0", Id("select Text || '|' || Tracking from Events where EventID = " + reading));
            Assert.Equal("15|9|3", Id("select Weight || '|' || Deadline || '|' || Gallery from Events where EventID = " + essay));
            Assert.Contains("the clip", Id("select Text from Events where EventID = " + movie));

            // the movie goes before the week title; then copy the reading and paste it at the end
            Assert.Contains("name=\"Slot\"", serf.Get("MoveEvent" + movie));
            // The check after it yields 1 only when the movie's Position is now lower than the
            // week title's.
            serf.Post("moveEvent", "Slot", week, "Block", movie, "EventID", movie);
            Assert.Equal("1", Id("select count(*) from Events where EventID = " + movie + " and Position < (select Position from Events where EventID = " + week + ")"));
            Assert.Contains("name=\"Block\"", serf.Get("CopyEvent" + reading));
            Assert.Contains("Copy Succeeded", serf.Post("copyEvent", "Block", reading, "EventID", reading));
            // Copies are counted by text, since a pasted copy keeps the reading's text; pasting
            // must raise the count by one.
            string count = "select count(*) from Events where SyllabusID = " + Syl() + " and Text = 'Read chapter eight'", before = Id(count);
            serf.Get("PasteEvent-1");
            Assert.Equal(int.Parse(before) + 1, int.Parse(Id(count)));
            string copy = Id("select max(EventID) from Events where SyllabusID = " + Syl() + " and Text = 'Read chapter eight'");
            Assert.Contains("Editing Syllabus", serf.Get("DeleteEvent" + copy));
            Assert.Contains("Editing Syllabus", serf.Get("EditSyllabus:999"));
            // After the copy is deleted the count is back to its value before the paste.
            Assert.Equal(before, Id(count));
            Assert.Contains("no category was specified", serf.Post("createEvent", "EventID", "-1"));
        }

        [Fact]
        public void AnotherSyllabusOwnerCannotDeleteAnEvent()
        {
            Course();
            // A second course with its own instructor and syllabus, but the roster, room, calendar
            // and style of course T, is made once; Course has left the administrator logged on for
            // these posts.
            if (Id("select count(*) from Courses where Title = 'I7 Course U'") == "0")
            {
                serf.Post("createInstructor", "FirstName", "Inu", "LastName", "Seven", "SerfName", "I7UInst", "Password", "pw7", "Token", "");
                string inst = Id("select UserID from Users where SerfName = 'I7UInst'");
                serf.Post("createSyllabus", "OwnerID", inst, "Title", "I7 Syllabus U");
                serf.Post("createCourse", "Prefix", "I7", "Suffix", "8", "Section", "1", "Term", "T", "Title", "I7 Course U",
                    "Instructor", inst, "Roster", Id("select RosterID from RosterIndex where Title = 'I7 Roster T'"),
                    "Syllabus", Id("select SyllabusID from Syllabi where Title = 'I7 Syllabus U'"), "Room", Id("select RoomID from Rooms where Title = 'I7 Room T'"),
                    "Calendar", Id("select CalendarID from CalendarIndex where Title = 'I7 Calendar T'"), "Style", Id("select StyleID from StyleIndex where Title = 'I7 Style T'"));
            }
            As("I7TInst", "pw7");
            Insert("1", "insertEventItem", "Heading", "I7 Kept", "Text", "Read chapter nine", "Format", "3", "Columns", "1");
            string kept = Ev("I7 Kept");
            // I7UInst owns only syllabus U; after its delete request the event must still be in
            // syllabus T with its heading.
            serf.LogOn("I7UInst", "pw7");
            serf.Get("DeleteEvent" + kept);
            Assert.Equal("I7 Kept", Id("select Heading from Events where EventID = " + kept + " and SyllabusID = " + Syl()));
        }

        // The instructor's exam of that title, made once from the module menu (CreateExam) and named.
        string Exam(string title)
        {
            // Id gives "" when no module has this title, since max over no rows is NULL; only then
            // is a new exam made.
            string id = Id("select max(ModuleID) from ModuleIndex where Title = '" + title + "'");
            if (id != "") return id;
            // The CreateExam page links InsertSection followed by the new module's id and a dot;
            // the regex takes those digits, e.g. "InsertSection42." gives "42", and gives "" when
            // nothing matches.
            id = System.Text.RegularExpressions.Regex.Match(serf.Get("CreateExam"), "InsertSection(\\d+)\\.").Groups[1].Value;
            serf.Post("changeModuleSection1", "ModuleID", id, "Title", title, "StartHour", "-1", "StopHour", "-1");
            return id;
        }

        [Fact]
        public void ModuleEventsKeepTheirModuleInTheHeading()
        {
            Course();
            As("I7TInst", "pw7");
            string mid = Exam("I7 Midterm"), fin = Exam("I7 Final");
            Assert.Contains("I7 Midterm", serf.Post("createEvent", "Category", "19", "EventID", "-1"));
            // For category 19 the Heading field carries the module id, so Ev(mid) later finds the
            // event by a heading equal to that id.
            Assert.Contains("I7 Midterm", Insert("19", "insertEventAssignment", "Heading", mid, "Text", "", "Format", "3", "Gallery", "0",
                "Columns", "1", "Weight", "20", "Days", "3"));
            string exam = Ev(mid);
            string form = serf.Get("EditEvent" + exam);
            Assert.Contains("?editEventExam", form);
            Assert.Contains("EditModule>" + exam + "." + mid + ".", form);
            // Choosing the final as module rewrites the heading to its id, so with weight 25 the
            // row reads fin followed by "|25".
            serf.Post("editEventExam", "ModuleID", fin, "Columns", "1", "Weight", "25", "Days", "4", "EventID", exam, "Category", "19");
            Assert.Equal(fin + "|25", Id("select Heading || '|' || Weight from Events where EventID = " + exam));
            // ModuleID "0" leaves the heading on the final while the weight still changes to 30.
            serf.Post("editEventExam", "ModuleID", "0", "Columns", "1", "Weight", "30", "Days", "4", "EventID", exam, "Category", "19");
            Assert.Equal(fin + "|30", Id("select Heading || '|' || Weight from Events where EventID = " + exam));
        }

        [Fact]
        public void StudentViewsTheSyllabusMarksEventsDoneAndSeesTheGallery()
        {
            Course();
            As("I7TInst", "pw7");
            Insert("4", "insertEventTitle", "Heading", "I7 Unit");
            Insert("3", "insertEventItem", "Heading", "I7 Task", "Text", "Walk the dog", "Format", "3", "Columns", "1", "Trackbox", "Yes");
            Insert("9", "insertEventAssignment", "Heading", "I7 Query", "Text", "Ask a question", "Format", "3", "Columns", "1",
                "Gallery", "2", "Weight", "0", "Days", "0");
            string task = Ev("I7 Task"), query = Ev("I7 Query"), course = Id("select CourseID from Courses where Title = 'I7 Course T'");
            As("I7TStud", "pw7");
            string page = serf.Get("Syllabus");
            Assert.Contains("Walk the dog", page);
            Assert.Contains("?Gallery" + query, page);
            Assert.Contains("Walk the dog", serf.Get("EventID" + task));
            // The student's page links DoneEvent, the task id, a colon and digits; the regex takes
            // the whole link, such as "DoneEvent57:3", to follow as a command.
            string done = System.Text.RegularExpressions.Regex.Match(page, "DoneEvent" + task + ":\\d+").Value;
            // Following it marks the task done: the answer offers the undo link and Records holds
            // Tracking 1 for it.
            Assert.Contains("UndoEvent" + task + ":", serf.Get(done));
            Assert.Equal("1", Id("select Tracking from Records where EventID = " + task));
            // Substring(4) drops "Done", so "DoneEvent57:3" turns into "UndoEvent57:3"; undoing
            // removes the Records row and brings back the done link.
            Assert.Contains("DoneEvent" + task + ":", serf.Get("Undo" + done.Substring(4)));
            Assert.Equal("0", Id("select count(*) from Records where EventID = " + task));

            string stud = Id("select UserID from Users where SerfName = 'I7TStud'");
            // Writes the student's record for the query straight into Records, values in the
            // table's column order, holding the answer and commentary the gallery must show;
            // ExecuteScalar runs the insert and its result is ignored.
            serf.Scalar("insert into Records values (" + course + ", " + stud + ", " + Syl() + ", " + query + ", '1700000000000', 'B', 0, 1, 1, 0, 'I7 my answer', 'I7 nice work')");
            string gallery = serf.Get("Gallery" + query);
            Assert.Contains("Stu Seven", gallery);
            Assert.Contains("I7 my answer", gallery);
            Assert.Contains("I7 nice work", gallery);
            // With an EventID the return lands on the syllabus page; with no fields the
            // blank-field message comes back.
            Assert.Contains("Walk the dog", serf.Post("ReturnFromModuleToSyllabus", "EventID", task));
            Assert.Contains("A field was left blank on the return to syllabus", serf.Post("ReturnFromModuleToSyllabus"));
        }

        [Fact]
        public void TheGalleryOfAWebFolioLinksTheAddressAndShowsTheCommentary()
        {
            Course();
            As("I7TInst", "pw7");
            Insert("5", "insertEventAssignment", "Heading", "I7 Folio", "Text", "Post a page", "Format", "3", "Columns", "1",
                "Gallery", "1", "Weight", "0", "Days", "0");
            string folio = Ev("I7 Folio");
            As("I7TStud", "pw7");
            // The student's submission is stored for the folio; its gallery must show the address
            // as a link followed by the commentary paragraph.
            serf.Post("submitWebfolio", "EventID", folio, "URL", "http://example.org/i7.html", "Text", "I7 my commentary", "Format", "1");
            string gallery = serf.Get("Gallery" + folio);
            Assert.Contains("<a href=\"http://example.org/i7.html\">http://example.org/i7.html</a><p>I7 my commentary", gallery);
        }

        [Fact]
        public void SearchFindsEventsByKeyword()
        {
            Course();
            As("I7TInst", "pw7");
            Insert("3", "insertEventItem", "Heading", "I7 Zebra", "Text", "Stripes of the zebra", "Format", "3", "Columns", "1");
            As("I7TStud", "pw7");
            Assert.Contains("?searchSyllabus", serf.Get("Search"));
            // Category "0" with keyword "zebra" must list the event whose text mentions zebras; an
            // empty keyword gets a message.
            Assert.Contains("I7 Zebra", serf.Post("searchSyllabus", "Category", "0", "Keyword", "zebra"));
            Assert.Contains("no keyword was entered", serf.Post("searchSyllabus", "Category", "0", "Keyword", ""));
        }

        [Fact]
        public void StylesAreCreatedEditedAndDrawTheScreens()
        {
            Course();
            // As with the syllabus test, this style is renamed and deleted by the end, so the
            // title is free on the next run; a blank title is refused.
            Assert.Contains("New Style Created", serf.Post("createStyle", "OwnerID", "1", "Title", "I7 Style X"));
            Assert.Contains("A field was left blank", serf.Post("createStyle", "OwnerID", "1", "Title", ""));
            string id = Id("select StyleID from StyleIndex where Title = 'I7 Style X'");
            Assert.Contains("value=\"I7 Style X\"", serf.Post("reconfigureSpecificStyle", "StyleID", id));
            Assert.Contains("Style Modified", serf.Post("reconfigureStyle", "StyleID", id, "OwnerID", "1", "Title", "I7 Style Z"));
            Assert.Contains("I7 Style Z", serf.Get("ListStyles"));
            Assert.Contains("Style Deleted", serf.Post("deleteStyle", "StyleID", id));
            Assert.Equal("0", Id("select count(*) from StyleIndex where Title = 'I7 Style Z'"));
            Assert.Contains("name=\"GalleryIcon\"", serf.Get("EditDefaultStyle"));
            Assert.Contains("Serf default style has been loaded", serf.Get("LoadMissingDefaultStyles"));

            // the course's own style, edited by its instructor, colours the next screen
            As("I7TInst", "pw7");
            Assert.Contains("I7 Style T", serf.Get("EditStyle"));
            string style = Id("select StyleID from StyleIndex where Title = 'I7 Style T'");
            // Only Col1BG is posted; it lands in the Styles row for that parameter, and the next
            // Syllabus page draws it as bgcolor with a '#' in front.
            Assert.Contains("Style Changed", serf.Post("editStyle", "StyleID", style, "Col1BG", "a7c7e7"));
            Assert.Equal("a7c7e7", Id("select Value from Styles where StyleID = " + style + " and Parameter = 'Col1BG'"));
            Assert.Contains("bgcolor=\"#a7c7e7\"", serf.Get("Syllabus"));
        }
    }
}
