/*
 * Drives Serf's administration screens as the administrator through serf's Get and Post helpers,
 * then checks both the returned pages and the database. Shared helpers build the data:
 * CreateTranslation and Translate work the translation editor, and Authored builds a syllabus,
 * calendar, roster, course, pool, item and exam through the forms. ExportAndImport exports an
 * object, reads the written file and posts it back through a separate cookie-carrying HttpClient.
 * Copies are compared with originals by Rows, which reads the database over its own SqlConnection.
 * Every test begins with Admin or Authored, and helpers call Admin again after any step that logs
 * out or uses another client.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Serf.Tests
{
    /// <summary>
    /// Translations, import and export, history and the system administration screens, as the
    /// system administrator SerfAdmin reaches them from the menu. Names begin with "I14".
    /// </summary>
    [Collection("Serf")]
    public class AdministrationTests
    {
        /// <summary>
        /// Shared host from the "Serf" collection fixture; xUnit hands the same instance to every
        /// class in the collection and runs that collection's tests one at a time.
        /// </summary>
        readonly SerfHost serf;
        public AdministrationTests(SerfHost serf) { this.serf = serf; }

        /// <summary>Makes the titles of this run unique, so a test runs again on the same database.</summary>
        static readonly string Run = " " + DateTime.Now.Ticks % 1000000;

        /// <summary>
        /// Logs out first, so the session is the administrator's whatever the previous step left
        /// behind, even another user or a logged-out state.
        /// </summary>
        void Admin() { serf.Get("LogOut"); serf.LogOn("SerfAdmin", "Serf"); }

        /// <summary>
        /// Returns the HTML of the SQL screen's result page, not a value; use serf.Scalar or Rows
        /// to read data.
        /// </summary>
        string Sql(string query) { return serf.Post("SystemSQLCommand", "query", query); }

        /// <summary>Create a translation through the form; its TransID.</summary>
        string CreateTranslation(string title)
        {
            // The title is built into the SQL text as a literal, so it must hold no quote; the
            // titles used here are "I14 ..." plus Run.
            Assert.Contains("The translation has been created.", serf.Post("createTranslation", "OwnerID", "1", "Title", title));
            return serf.Scalar("select TransID from TransIndex where Title = '" + title + "'").ToString();
        }

        /// <summary>In the editor of the translation, give the key shown with the default text a
        /// translated value; the Parameter (key) it was stored under.</summary>
        string Translate(string trans, string section, string text, string value)
        {
            // Opens the editor only to read its section menu; the section numbers used by the
            // following posts come from that menu.
            var menu = serf.Post("editTranslation", "TransID", trans, "Section", "1", "KeyLastEdited", "-1");
            // Takes the value of the option whose label starts with the section name; the \b keeps
            // "Item" from matching a label such as "Items". For "<option value='7'> Ticket" this
            // gives "7".
            var sec = Regex.Match(menu, "<option value='(\\d+)'[^>]*>\\s*" + section + "\\b").Groups[1].Value;
            var page = serf.Post("editTranslationSection", "TransID", trans, "Section", sec, "KeyLastEdited", "-1");
            // Finds the default text as it is shown, in quotes between tags; the key is the first
            // KeyNumber after that spot, so the text must come before its own field.
            int at = page.IndexOf(">\"" + text + "\"<");
            Assert.True(at > 0, text);
            var key = Regex.Match(page.Substring(at), "name=\"KeyNumber\" value=\"(\\d+)\"").Groups[1].Value;
            serf.Post("changeTranslationParameter", "TransID", trans, "Section", sec, "KeyNumber", key, "Text", value);
            // Reads back the key the new value was stored under. If no row has that value, the
            // result is null and the caller's Assert.Equal fails.
            return (string) serf.Scalar("select Parameter from Translations where TransID = " + trans + " and Value = '" + value + "'");
        }

        /// <summary>
        /// Each default text must lead to its own key. A mismatch would show the wrong text on a
        /// page once the translation is chosen.
        /// </summary>
        [Fact]
        public void EveryTransCodeShowsItsOwnDefaultText()
        {
            Admin();
            var t = CreateTranslation("I14 Aligned" + Run);
            // The text is matched in full, markup included, because Translate searches the page
            // for it verbatim.
            Assert.Equal("TicketRequestGetNameText", Translate(t, "Ticket", "<center>To get your ticket, please answer the following questions. What is your name?</center>", "I14 a"));
            Assert.Equal("SearchHeading", Translate(t, "Search", "Search the Syllabus", "I14 b"));
            Assert.Equal("ItemCompExamBreakHyper", Translate(t, "Item", "break out of this exam", "I14 c"));
            Assert.Equal("ModuleBeginExamHeading", Translate(t, "Module", "Take an Examination", "I14 d"));
            Assert.Equal("ModuleExamCompScorePluralBegin", Translate(t, "Module", "Your score on the last ", "I14 e"));
            Assert.Equal("ModuleBreakOutDoneHeading", Translate(t, "Module", "Break Out of Exam", "I14 f"));
            Assert.Equal("CDSetupMacHaveOSXPrompt", Translate(t, "CD", "Check this box if you have OSX", "I14 g"));
            serf.Post("deleteTranslation", "TransID", t);
        }

        [Fact]
        public void TranslationIsCreatedEditedReconfiguredChosenAndDeleted()
        {
            Admin();
            Assert.Contains("action=\"http://127.0.0.1:8080/Default.aspx?createTranslation\"", serf.Get("CreateTranslation"));
            var t = CreateTranslation("I14 French" + Run);
            Assert.Contains("I14 French" + Run, serf.Get("ListTranslations"));
            Assert.Contains("I14 French" + Run, serf.Get("AuthorTranslationMenu"));
            Assert.Equal("LogonPassword", Translate(t, "Logon", "Password", "I14 Motdepasse"));
            // Section 2 is posted by number here, so this check depends on Logon being the second
            // section of the menu.
            Assert.Contains(">I14 Motdepasse</textarea>", serf.Post("editTranslationSection", "TransID", t, "Section", "2", "KeyLastEdited", "-1"));

            // Chosen in the style the visitor sees: the logon form says the translated word.
            Sql("insert into Styles values (1, 'Translation', '" + t + "')");
            // The finally removes the style row even if the check fails, so later tests still see
            // the untranslated logon form.
            try
            {
                // Logs out so HomePage shows the logon form the visitor sees under style 1.
                serf.Get("LogOut");
                var logon = serf.Get("HomePage");
                Assert.Contains("I14 Motdepasse<input type=\"password\"", logon);
            }
            finally
            {
                Admin();
                Sql("delete from Styles where StyleID = 1 and Parameter = 'Translation'");
            }
            serf.Get("LogOut");
            // With the row gone, the default word is back.
            Assert.Contains("Password<input type=\"password\"", serf.Get("HomePage"));

            Admin();
            // The reconfigure form is filled in with the current title before the rename.
            Assert.Contains("value=\"I14 French" + Run + "\"", serf.Post("reconfigureSpecificTranslation", "TransID", t));
            Assert.Contains("now owns the translation named I14 Francais" + Run, serf.Post("reconfigureTranslation", "TransID", t, "OwnerID", "1", "Title", "I14 Francais" + Run));
            Assert.Equal("I14 Francais" + Run, serf.Scalar("select Title from TransIndex where TransID = " + t));
            Assert.Contains("The translation has been deleted.", serf.Post("deleteTranslation", "TransID", t));
            // A title read of a deleted translation returns an empty string here, while the value
            // read of its keys returns null.
            Assert.Equal("", serf.Scalar("select Title from TransIndex where TransID = " + t));
            Assert.Null(serf.Scalar("select Value from Translations where TransID = " + t));
            Assert.DoesNotContain("I14 Francais" + Run, serf.Get("ListTranslations"));
        }

        /// <summary>Export through the form (export + the kind, or the given export word), fetch
        /// the file as the served local file named in the request, and post it back to the import
        /// form with a new title; the same browser is still logged on after the import, which
        /// writes straight to the response. The ID the import reports.</summary>
        string ExportAndImport(string kind, string idField, string id, string newTitle, out string file, string export = null)
        {
            // The export handler is "export" plus the kind unless another word is given; for items
            // it is exportTestItem, while the file name still uses "Item".
            var result = serf.Post("export" + (export ?? kind), idField, id);
            // Takes the path under /SerfWeb/ from the link on the result page, for example
            // "Course3/User1/ExportedItemID42.txt"; an empty match fails the next assertion.
            var name = Regex.Match(result, "/SerfWeb/(Course\\d+/User\\d+/Exported" + kind + "ID" + id + "\\.txt)\"").Groups[1].Value;
            Assert.NotEqual("", name);
            // The same file on disk, under the host's run folder, gives the bytes for the import.
            var path = Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfWeb", name);
            // Fetches the file through Serf, so the check covers its serving of local files as
            // well as its writing of exports.
            file = serf.Get(path);
            Assert.StartsWith("Serf Exported " + kind, file);
            // Posts the exact bytes from disk rather than the fetched text, so line endings reach
            // the import unchanged.
            var page = Import(kind, newTitle, File.ReadAllBytes(path), out HttpClient browser);
            Assert.Contains("Version=", browser.GetStringAsync(SerfHost.Address + "?Version").Result);
            // serf's own client is logged on again before the caller reads the database through
            // it.
            Admin();
            // For "has been imported into ItemID 57." this returns "57". With no such sentence it
            // returns "", which callers then use in SQL.
            return Regex.Match(page, "has been imported into \\w+ID (\\d+)\\.").Groups[1].Value;
        }

        /// <summary>
        /// Multipart form: OwnerID 1, the new title, and the content as file field ImportFrom. The
        /// browser is handed out so the caller can check its session afterwards.
        /// </summary>
        string Import(string kind, string title, byte[] content, out HttpClient browser)
        {
            var form = new MultipartFormDataContent();
            form.Add(new StringContent("1"), "OwnerID");
            form.Add(new StringContent(title), "Title");
            form.Add(new ByteArrayContent(content), "ImportFrom", "i14.txt");
            browser = Browser();
            // Blocks on each asynchronous step with Result, keeping the helper synchronous like
            // the rest of the tests.
            return browser.PostAsync(SerfHost.Address + "?import" + kind, form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The host's client sends no files and shows no headers: this one starts with the
        /// administrator's token and keeps the cookies it is sent.</summary>
        HttpClient Browser()
        {
            // Fresh jar for each browser. Cookies set by a response stay in it for that browser's
            // later requests.
            var jar = new CookieContainer();
            // The token of user 1 is read straight from States. A null is turned into an empty
            // cookie value by the string concatenation.
            jar.Add(new Uri(SerfHost.Site), new Cookie("TOKEN", "" + serf.Scalar("select Token from States where ID = 1")));
            return new HttpClient(new HttpClientHandler { CookieContainer = jar });
        }

        /// <summary>
        /// The client is disposed when the response is returned; the response keeps its headers and
        /// content type for the caller.
        /// </summary>
        HttpResponseMessage Send(HttpRequestMessage request)
        {
            using (var client = Browser())
                return client.SendAsync(request).Result;
        }

        /// <summary>Every row the query reads, one line each.</summary>
        static string Rows(string sql)
        {
            // Connects straight to the database, outside Serf, so rows are compared as stored and
            // not as a page shows them.
            using (var connection = new SqlConnection(SerfHost.ConnectionString))
            {
                connection.Open();
                var reader = new SqlCommand(sql, connection).ExecuteReader();
                var rows = "";
                // Fields are joined by "|" and each row ends with "\n". A NULL prints as an empty
                // field, since DBNull converts to "". No rows gives "".
                while (reader.Read())
                    for (int i = 0; i < reader.FieldCount; i++) rows += reader[i] + (i + 1 < reader.FieldCount ? "|" : "\n");
                return rows;
            }
        }

        [Fact]
        public void ExportedTranslationAndStyleImportAgainTheSame()
        {
            Admin();
            var t = CreateTranslation("I14 Export" + Run);
            Translate(t, "Logon", "Name", "I14 Nom");
            var t2 = ExportAndImport("Translation", "TransID", t, "I14 Imported" + Run, out string file);
            Assert.Contains("Value: I14 Nom", file);
            Assert.Equal("I14 Imported" + Run, serf.Scalar("select Title from TransIndex where TransID = " + t2));
            Assert.Equal("LogonName", serf.Scalar("select Parameter from Translations where TransID = " + t2 + " and Value = 'I14 Nom'"));

            var s2 = ExportAndImport("Style", "StyleID", "1", "I14 Style Copy" + Run, out file);
            Assert.Equal("I14 Style Copy" + Run, serf.Scalar("select Title from StyleIndex where StyleID = " + s2));
            Assert.Equal(serf.Scalar("select count(*) from Styles where StyleID = 1"), serf.Scalar("select count(*) from Styles where StyleID = " + s2));
            Assert.Equal(serf.Scalar("select Value from Styles where StyleID = 1 and Parameter = 'AnnouncementIcon'"),
                serf.Scalar("select Value from Styles where StyleID = " + s2 + " and Parameter = 'AnnouncementIcon'"));
        }

        /// <summary>
        /// Counter shared by all tests of the class. Each Authored call raises it, so names and
        /// course suffixes differ within a run.
        /// </summary>
        static int made;
        int Int(string sql) { return Convert.ToInt32(serf.Scalar(sql)); }

        /// <summary>Through Serf's own forms, as SerfAdmin: a syllabus, a calendar with a holiday
        /// and a class date, a roster with student Ann Fourteen, a course on them (the
        /// administrator is switched into it), a pool holding a multiple choice item of three
        /// elements, and an exam whose second section draws on the pool.</summary>
        (string n, int syl, int cal, int pool, int item, int exam) Authored()
        {
            Admin();
            // For Run " 123456" and the first call, n is "I14 123456 1"; the student's name drops
            // the spaces: "i14sI141234561".
            var n = "I14" + Run + " " + ++made;
            serf.Post("createSyllabus", "OwnerID", "1", "Title", n + " Syl");
            // max picks the newest row if a title is ever repeated.
            int syl = Int("select max(SyllabusID) from Syllabi where Title = '" + n + " Syl'");
            serf.Post("createCalendar", "OwnerID", "1", "Title", n + " Cal");
            int cal = Int("select max(CalendarID) from CalendarIndex where Title = '" + n + " Cal'");
            var student = "i14s" + n.Replace(" ", "");
            serf.Post("createStudent", "FirstName", "Ann", "LastName", "Fourteen", "SerfName", student, "Password", "pw14", "Token", "");
            serf.Post("createRoster", "OwnerID", "1", "Title", n + " Roster");
            int roster = Int("select max(RosterID) from RosterIndex where Title = '" + n + " Roster'");
            serf.Post("addStudentToRoster", "RosterID", "" + roster, "UserID", "" + Int("select UserID from Users where SerfName = '" + student + "'"));
            // Creating the course switches the administrator into it. The calendar dates and the
            // events below go to this course's calendar and syllabus.
            Assert.Contains("you've been switched into it", serf.Post("createCourse", "Prefix", "I14", "Suffix", "" + made, "Section", "1",
                "Term", "T" + Run.Trim(), "Title", n, "Instructor", "1", "Roster", "" + roster, "Syllabus", "" + syl, "Room", "0", "Calendar", "" + cal, "Style", "1"));
            serf.Post("insertDateNonClass", "Year", "2009", "Month", "9", "Date", "12", "Hour", "0", "Minute", "0", "Second", "0",
                "Title", "I14 Holiday", "Text", "I14 day off", "Format", "3", "Columns", "1", "DateID", "-1", "Category", "2");
            serf.Post("insertDateClass", "Year", "2009", "Month", "9", "Date", "13", "Hour", "9", "Minute", "30", "Second", "0", "DateID", "-1", "Category", "1");
            // Hidden fields of the syllabus editor outside any module or event (ModuleID and
            // EventID 0), followed by the given pairs.
            string[] At(params string[] more)
            {
                var all = new List<string> { "ModuleID", "0", "EventID", "0", "SyllabusID", "" + syl };
                all.AddRange(more);
                return all.ToArray();
            }
            serf.Post("createPool", At("Position", "0", "Title", n + " Pool"));
            int pool = Int("select max(PoolID) from PoolIndex where Title = '" + n + " Pool'");
            serf.Post("createItem", At("Position", "0", "Category", "14", "Title", n + " MC", "PoolID", "" + pool, "PoolPosition", "1"));
            int item = Int("select max(ItemID) from ItemIndex where Title = '" + n + " MC'");
            MultipleChoice(At("ItemID", "" + item, "PoolID", "" + pool, "PoolPosition", "1"));
            // The CreateExam page links to "InsertSection<exam>.2.-1.<syl>"; the number before
            // ".2" is the new exam's ModuleID, and following the link adds section 2.
            var add = Regex.Match(serf.Get("CreateExam"), "InsertSection(\\d+)\\.2\\.-1\\." + syl);
            int exam = int.Parse(add.Groups[1].Value);
            serf.Get(add.Value);
            // Same pairs for the exam editor, with EventID -1 and the exam's ModuleID.
            string[] Section(params string[] more) => new[] { "ModuleID", "" + exam, "EventID", "-1", "SyllabusID", "" + syl }.Concat(more).ToArray();
            // Section 2 draws its questions from the pool; section 1 carries the exam's own title
            // and settings.
            serf.Post("changeModuleSection2", Section("Title", "Part One", "Weight", "1", "PoolID", "" + pool, "Generation", "1", "Competency", "1",
                "Length", "0", "Criterion", "0", "Origin", "1", "Scoring", "1", "FeedbackMode", "1", "Hours", "0", "Minutes", "0", "Seconds", "0",
                "Skipping", "1", "Changing", "1", "Foreward", "Answer all.", "Afterward", "Done.", "FailedLink", "http://", "PassedLink", "http://"));
            serf.Post("changeModuleSection1", Section("Title", n + " Exam", "Mode", "2", "Weight", "10", "Criterion", "0", "Retries", "1", "Reviewing", "Yes",
                "Format", "0", "Triggering", "0", "DelayDays", "0", "AheadDays", "0", "StartHour", "-1", "StartMinute", "-1", "StopHour", "-1", "StopMinute", "-1"));
            // The exam's two rows, one per section, must both exist before any export.
            Assert.Equal(2, Int("select count(*) from Modules where ModuleID = " + exam));
            return (n, syl, cal, pool, item, exam);
        }

        /// <summary>Posts the multiple choice item's three elements to the item editor, after its
        /// hidden fields.</summary>
        void MultipleChoice(params string[] at)
        {
            // Four fields per element: Position, Parameter, Text, Feedback. The first element is
            // the stem; elements 2 and 3 are the choices.
            string[] element = { "1", "1", "What is two and two?", "", "2", "8", "Four", "Right", "3", "9", "Five", "No" };
            // i is 0, 4 and 8, one post per element. For i = 4 the post sends Position 2,
            // Parameter 8, Text "Four", Feedback "Right".
            for (int i = 0; i < 12; i += 4)
                serf.Post("insertSpecificElement", at.Concat(new[] { "ReturnPosition", "0", "Shuffle", "0", "Wrongback", "",
                    "Position", element[i], "Parameter", element[i + 1], "Text", element[i + 2], "Feedback", element[i + 3] }).ToArray());
        }

        /// <summary>
        /// Ordered by Position so two items compare line for line. The element at Position 2 reads
        /// "8|Four|2|0|Right|" with an empty Wrongback.
        /// </summary>
        static string Elements(object item) { return Rows("select Parameter, Text, Position, Shuffle, Feedback, Wrongback from Items where ItemID = " + item + " order by Position"); }

        static string Sections(object exam)
        {
            // Every stored setting of every section is compared, so a copy that loses any field
            // fails.
            return Rows("select Section, Weight, OwnerID, Title, Foreward, Afterward, Generation, Length, Competency, Criterion, Origin, Scoring, FeedbackMode, Retries, "
                + "Format, Triggering, Mode, DelayDays, AheadDays, TimeLimit, FailedLink, PassedLink, Reviewing, Skipping, Changing from Modules where ModuleID = " + exam + " order by Section");
        }

        [Fact]
        public void ExportedTestItemAndPoolImportAgainTheSame()
        {
            var a = Authored();
            // The handler is exportTestItem, while the file name and the import use "Item".
            var item = ExportAndImport("Item", "ItemID", "" + a.item, a.n + " MC Copy", out string file, "TestItem");
            Assert.Contains("Text: Four", file);
            // The copied item keeps the right answer: parameter 8, text Four, position 2, no
            // shuffle, feedback Right.
            Assert.Contains("8|Four|2|0|Right|\n", Elements(item));
            Assert.Equal(Elements(a.item), Elements(item));
            Assert.Equal(14, Int("select Category from ItemIndex where ItemID = " + item));
            Assert.Equal(a.n + " MC Copy", serf.Scalar("select Title from ItemIndex where ItemID = " + item));

            var pool = ExportAndImport("Pool", "PoolID", "" + a.pool, a.n + " Pool Copy", out file);
            Assert.Equal(a.n + " Pool Copy", serf.Scalar("select Title from PoolIndex where PoolID = " + pool));
            // Local helper comparing the pool's slot settings by their columns; item IDs are left
            // out because the copy holds new items.
            string Slots(object p) => Rows("select Position, Weight, TimeLimit, CommentBox from Pools where PoolID = " + p);
            Assert.Equal(Slots(a.pool), Slots(pool));
            var copy = serf.Scalar("select ItemID from Pools where PoolID = " + pool);
            Assert.NotEqual(a.item, copy);
            Assert.Equal(Elements(a.item), Elements(copy));
        }

        [Fact]
        public void AnExportedItemWhoseTextBeginsWithModuleImportsAgainTheSame()
        {
            var a = Authored();
            string[] at = { "ModuleID", "0", "EventID", "0", "SyllabusID", "" + a.syl };
            // True/false item, category 13, outside any pool (PoolID and PoolPosition 0). Its only
            // element's text starts with "Module", which the import must still read as item text.
            serf.Post("createItem", at.Concat(new[] { "Position", "0", "Category", "13", "Title", a.n + " TF", "PoolID", "0", "PoolPosition", "0" }).ToArray());
            var tf = serf.Scalar("select max(ItemID) from ItemIndex where Title = '" + a.n + " TF'");
            serf.Post("insertSpecificElement", at.Concat(new[] { "ItemID", "" + tf, "PoolID", "0", "PoolPosition", "0", "ReturnPosition", "0", "Shuffle", "0",
                "Wrongback", "", "Position", "1", "Parameter", "1", "Text", "Module one is done.", "Feedback", "" }).ToArray());
            var item = ExportAndImport("Item", "ItemID", "" + tf, a.n + " TF Copy", out string file, "TestItem");
            Assert.NotEqual("", item);
            Assert.Equal(Elements(tf), Elements(item));
        }

        [Fact]
        public void ExportedExamImportsAgainTheSameWithANewPool()
        {
            var a = Authored();
            var exam = ExportAndImport("Module", "ModuleID", "" + a.exam, a.n + " Exam Copy", out string file);
            // An exam export carries its pool's export inside the same file.
            Assert.Contains("Serf Exported Pool ID=" + a.pool, file);
            Assert.Equal(a.n + " Exam Copy", serf.Scalar("select Title from ModuleIndex where ModuleID = " + exam));
            Assert.Equal(1, Int("select ModuleType from ModuleIndex where ModuleID = " + exam));
            Assert.Equal(Sections(a.exam), Sections(exam));
            // Section 2's pool in the copy must be a new pool holding a copy of the item.
            var pool = Int("select PoolID from Modules where Section = 2 and ModuleID = " + exam);
            Assert.NotEqual(a.pool, pool);
            Assert.Equal(Elements(a.item), Elements(serf.Scalar("select ItemID from Pools where PoolID = " + pool)));
        }

        [Fact]
        public void ExportedCalendarImportsAgainTheSame()
        {
            var a = Authored();
            // The export form lists the authored calendar as an option before it is exported.
            Assert.Contains("<option value='" + a.cal + "'> " + a.n + " Cal", serf.Get("ExportCalendar"));
            var cal = ExportAndImport("Calendar", "CalendarID", "" + a.cal, a.n + " Cal Copy", out string file);
            string Dates(object c) => Rows("select DateTime, Type, Title, Columns, Formatting, Text from Calendars where CalendarID = " + c + " order by DateTime");
            // The holiday row carries type 2, 1 column, format 3 and its text, as posted by
            // insertDateNonClass.
            Assert.Contains("|2|I14 Holiday|1|3|I14 day off\n", Dates(cal));
            Assert.Equal(Dates(a.cal), Dates(cal));
            Assert.Equal(a.n + " Cal Copy", serf.Scalar("select Title from CalendarIndex where CalendarID = " + cal));
            // Importing the same file again under the copy's title is refused. The browser is
            // discarded, and Admin logs serf on again.
            Assert.Contains("is already in use", Import("Calendar", a.n + " Cal Copy", Encoding.ASCII.GetBytes(file), out _));
            Admin();
        }

        /// <summary>The syllabus's three events through the Insert Syllabus Event menu (createEvent):
        /// a text, the exam, and a question whose new item gets the elements of the authored one.</summary>
        [Fact]
        public void ExportedSyllabusImportsAgainTheSameWithItsExamAndItem()
        {
            var a = Authored();
            // Opens the event menu for the category, checks that it leads to the handler, then
            // posts the handler with the event's fields and the shared layout fields.
            void Insert(string category, string handler, params string[] more)
            {
                Assert.Contains("?" + handler, serf.Post("createEvent", "Category", category, "EventID", "-1"));
                serf.Post(handler, more.Concat(new[] { "EventID", "-1", "Category", category, "Columns", "1", "Format", "3" }).ToArray());
            }
            Insert("1", "insertEventItem", "Heading", "I14 Preamble", "Text", "I14 preamble text");
            // For an assignment event (category 19) the Heading field holds the exam's ModuleID.
            Insert("19", "insertEventAssignment", "Heading", "" + a.exam, "Text", "", "Gallery", "0", "Weight", "10", "Days", "0");
            var q = serf.Post("createEvent", "Category", "14", "EventID", "-1");
            // EventID and ItemID of the new question come from the createEvent page; the empty
            // PoolID and PoolPosition mark an item outside any pool.
            MultipleChoice("ModuleID", "0", "EventID", Regex.Match(q, "name=\"EventID\" value=\"(\\d+)\"").Groups[1].Value, "SyllabusID", "" + a.syl,
                "ItemID", Regex.Match(q, "ItemID=(\\d+)").Groups[1].Value, "PoolID", "", "PoolPosition", "");
            var syl = ExportAndImport("Syllabus", "SyllabusID", "" + a.syl, a.n + " Syl Copy", out string file);
            string Events(object s) => Rows("select Position, Type, Tracking, Weight, Deadline, Columns, Formatting, Gallery from Events where SyllabusID = " + s + " order by Position");
            Assert.Equal(Events(a.syl), Events(syl));
            Assert.Equal("I14 preamble text", serf.Scalar("select Text from Events where Position = 1 and SyllabusID = " + syl));
            // After the import, Heading at position 2 holds the new exam's ID, which must differ
            // from the original.
            var exam = serf.Scalar("select Heading from Events where Position = 2 and SyllabusID = " + syl);
            Assert.NotEqual("" + a.exam, exam);
            Assert.Equal(Sections(a.exam), Sections(exam));
            // Text at position 3 holds the new item's ID.
            var item = serf.Scalar("select Text from Events where Position = 3 and SyllabusID = " + syl);
            Assert.NotEqual("" + a.item, item);
            Assert.Equal(Elements(a.item), Elements(item));
        }

        [Fact]
        public void ExportImportAndArchiveMenusLeadToTheirForms()
        {
            var a = Authored();
            Assert.Contains("Default.aspx?exportObject", serf.Get("InstructorExport"));
            Assert.Contains("ExportedCalendarID" + a.cal + ".txt", serf.Post("exportObject", "ExportObject", "Calendar"));
            Assert.Contains("ExportedSyllabusID" + a.syl + ".txt", serf.Post("exportObject", "ExportObject", "Syllabus"));
            Assert.Contains("name=\"ExportObject\" value=\"Survey\"", serf.Get("ExportModuleMenu"));
            Assert.Contains("Default.aspx?exportModule", serf.Post("exportObject", "ExportObject", "Survey"));
            // The pool option is labelled "Pool <id>" rather than with its title.
            Assert.Contains("<option value='" + a.pool + "'> Pool " + a.pool, serf.Post("exportObject", "ExportObject", "ItemPool"));
            Assert.Contains("Default.aspx?exportTestItem", serf.Post("exportObject", "ExportObject", "TestItem"));
            Assert.Contains("name=\"ImportObject\" value=\"Strand\"", serf.Get("ImportModuleMenu"));
            Assert.Contains("Default.aspx?importModule", serf.Post("importObject", "ImportObject", "Strand"));
            Assert.Contains("Default.aspx?importPool", serf.Post("importObject", "ImportObject", "ItemPool"));
            Assert.Contains("Default.aspx?importItem", serf.Post("importObject", "ImportObject", "TestItem"));

            Assert.Contains("Default.aspx?archiveObject", serf.Get("InstructorArchive"));
            // GradesOnly archive of the current course, the one Authored switched into.
            var archive = serf.Post("archiveObject", "Object", "GradesOnly");
            Assert.Contains("Course Archive", archive);
            Assert.Contains("Ann Fourteen&#39;s Grades", archive);
            // Course code is Prefix-Suffix-Section-Term. Here made still holds the value Authored
            // used, e.g. "I14-3-1-T123456".
            Assert.Contains("I14-" + made + "-1-T" + Run.Trim(), archive);
        }

        [Fact]
        public void CleanDeletesOnlyTheCheckedOrphansAndKeepsTheSession()
        {
            Admin();
            var form = serf.Get("Clean");
            Assert.Contains("Default.aspx?clean", form);
            Assert.Contains("name=\"DeleteTeams\"", form);
            // A team teaching row for course -14, a course no other row points to, is the orphan
            // the clean should find.
            serf.Scalar("insert into TeamTeaching values (-14, 1)");
            // With DeleteTeams unchecked, no team teaching rows are reported and the orphan stays.
            Assert.DoesNotContain("assignments deleted", serf.Post("clean"));
            Assert.Equal(1, Int("select count(*) from TeamTeaching where CourseID = -14"));
            var done = serf.Post("clean", "DeleteTeams", "Yes");
            Assert.Matches("team teaching assignments deleted: [1-9]", done);
            Assert.Contains("Serf is all done cleaning the database.", done);
            Assert.Equal(0, Int("select count(*) from TeamTeaching where CourseID = -14"));
            // The clean writes straight to the response; its Token cookie went out before that.
            Assert.Contains("Version=", serf.Get("Version"));
        }

        [Fact]
        public void ExportsAndImportsRefuseWhatIsMissing()
        {
            Admin();
            // "Item:Test Item" posts importItem and expects the form name "Test Item"; kinds with
            // no colon use one word for both.
            foreach (var kind in new[] { "Calendar", "Pool", "Item:Test Item", "Module", "Syllabus" })
                Assert.Contains("A field was left blank on the " + kind.Split(':').Last() + " Import form.",
                    serf.Post("import" + kind.Split(':')[0], "OwnerID", "1", "Title", "I14 Nothing"));
            Assert.Contains("You did not choose a pool to export.", serf.Post("exportPool", "PoolID", "0"));
            Assert.Contains("You did not choose an item to export.", serf.Post("exportTestItem", "ItemID", "0"));
            Assert.Contains("You did not choose an exam to export.", serf.Post("exportModule", "ModuleID", "0"));
            Assert.Contains("You left a field blank on the Export Calendar page.", serf.Post("exportCalendar"));
            Assert.Contains("You left a field blank on the Export Syllabus page.", serf.Post("exportSyllabus"));
            // A file whose first line is not an export header is refused, and no pool with that
            // title is created.
            Assert.Contains("First line of header invalid", Import("Pool", "I14 Junk", Encoding.ASCII.GetBytes("not an export\r"), out _));
            Assert.Null(serf.Scalar("select PoolID from PoolIndex where Title = 'I14 Junk'"));
        }

        [Fact]
        public void LocalFileIsServedWithItsContentTypeOrNamedMissing()
        {
            Admin();
            var path = Path.Combine(Path.GetTempPath(), "i14-served.txt");
            File.WriteAllText(path, "I14 served text");
            // The local path is sent as the query; a ".txt" file comes back as text/plain.
            var response = Send(new HttpRequestMessage(HttpMethod.Get, SerfHost.Address + "?" + path));
            Assert.Equal("text/plain", response.Content.Headers.ContentType.MediaType);
            // Logs on anew before serf's own client fetches the file.
            Admin();
            Assert.Equal("I14 served text", serf.Get(path));
            // A missing file gives a page that names the requested path.
            var missing = serf.Get("/tmp/i14-no-such-file.html");
            Assert.Contains("File Not Found", missing);
            Assert.Contains("/tmp/i14-no-such-file.html", missing);
            serf.Get("LogOut");
            // Once logged out, the file's contents are not served.
            Assert.DoesNotContain("I14 served text", serf.Get(path));
        }

        [Fact]
        public void ServedLocalFileLeavesTheBusyThreads()
        {
            Admin();
            var path = Path.Combine(Path.GetTempPath(), "i19-busy" + Run.Trim() + ".txt");
            File.WriteAllText(path, "I19 busy");
            Assert.Equal("I19 busy", serf.Get(path));
            // After the file is served, its name is no longer listed among the busy threads.
            Assert.DoesNotContain("i19-busy" + Run.Trim(), serf.Get("MonitorThreads"));
        }

        [Fact]
        public void HistoryLogsEveryRequestShowsItByDatesAndTruncates()
        {
            Admin();
            serf.Get("Version");
            // The Version request just made must already be logged in History.
            Assert.True(Convert.ToInt32(serf.Scalar("select count(*) from History where Command = 'Version'")) > 0);
            var form = serf.Get("History");
            Assert.Contains("action=\"http://127.0.0.1:8080/Default.aspx?viewHistory\"", form);
            var now = DateTime.Now;
            // Span runs from an early start to the first of the next year, so it covers every
            // record; only the command filter varies.
            string[] Span(string command) => new[] {
                "StartYear", "2000", "StartMonth", "0", "StartDate", "1", "StartHour", "0", "StartMinute", "0",
                "StopYear", (now.Year + 1).ToString(), "StopMonth", "0", "StopDate", "1", "StopHour", "0", "StopMinute", "0",
                "UserID", "", "CourseID", "", "EventID", "", "SourceURL", "", "Command", command };
            var view = serf.Post("viewHistory", Span("Version"));
            Assert.Contains("View History Results", view);
            Assert.Contains(">Version<", view);
            Assert.DoesNotContain(">HomePage<", view);
            // A command given with a leading slash still finds the Version rows.
            Assert.Contains(">Version<", serf.Post("viewHistory", Span("/Version")));

            // An empty year on the truncate form gives the "User Not Deleted" page and deletes
            // nothing.
            Assert.Contains("User Not Deleted", serf.Post("truncateHistory", "TruncateYear", ""));
            var gone = serf.Post("truncateHistory", "TruncateYear", "2000", "TruncateMonth", "0", "TruncateDate", "2", "TruncateHour", "0", "TruncateMinute", "0");
            Assert.Contains("Number of history records deleted: 0", gone);
            var all = serf.Post("truncateHistory", "TruncateYear", (now.Year + 1).ToString(), "TruncateMonth", "0", "TruncateDate", "1", "TruncateHour", "0", "TruncateMinute", "0");
            Assert.Matches("Number of history records deleted: [1-9]", all);
            Assert.Equal(0, Convert.ToInt32(serf.Scalar("select count(*) from History where Command = 'Version'")));
        }

        [Fact]
        public void HistoryFindsARequestByItsCourse()
        {
            Admin();
            // Bare course with no roster, syllabus, room, calendar or style. Creating it switches
            // the administrator into it, so the next Version request is logged under its CourseID.
            Assert.Contains("you've been switched into it", serf.Post("createCourse", "Prefix", "I19", "Suffix", Run.Trim(), "Section", "1", "Term", "T",
                "Title", "I19 History" + Run, "Instructor", "1", "Roster", "0", "Syllabus", "0", "Room", "0", "Calendar", "0", "Style", "0"));
            serf.Get("Version");
            int year = DateTime.Now.Year;
            var view = serf.Post("viewHistory", "StartYear", "" + year, "StartMonth", "0", "StartDate", "1", "StartHour", "0", "StartMinute", "0",
                "StopYear", "" + (year + 1), "StopMonth", "0", "StopDate", "1", "StopHour", "0", "StopMinute", "0", "UserID", "", "EventID", "", "SourceURL", "",
                "CourseID", "" + Int("select CourseID from Courses where Title = 'I19 History" + Run + "'"), "Command", "Version");
            Assert.Contains("<center>Version</center>", view);
        }

        [Fact]
        public void BackupIsWrittenToTheBackupFolderAndRestored()
        {
            Admin();
            var folder = Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfBackup");
            Assert.Contains("Default.aspx?backupNew", serf.Get("Backup"));
            // This local hides the static counter made for the rest of the method.
            var made = serf.Get("backupNew");
            Assert.Contains("Serf backed up the Users table", made);
            Admin();
            // RightToLeft makes Match return the last restoreFrom link on the page, the backup
            // listed last; the group is its folder name, e.g. "Backup7".
            var backup = Regex.Match(serf.Get("Restore"), "restoreFrom(Backup\\d+)\"", RegexOptions.RightToLeft).Groups[1].Value;
            Assert.True(File.Exists(Path.Combine(folder, backup, "Users.bak")));
            Assert.Contains("Default.aspx?deleteBackup", serf.Get("Backup"));

            CreateTranslation("I14 After Backup" + Run);
            // The translation was made after the backup, so restoring must remove it.
            var done = serf.Get("restoreFrom" + backup);
            Assert.Contains("Serf is all done restoring.", done);
            // Logs on again before reading the restored tables through serf.
            Admin();
            Assert.Null(serf.Scalar("select TransID from TransIndex where Title = 'I14 After Backup" + Run + "'"));
            Assert.Equal("SerfAdmin", serf.Scalar("select SerfName from Users where UserID = 1"));
        }

        [Fact]
        public void MonitorsAndTraceShowWhatTheServerDoes()
        {
            Admin();
            // At least four digits must follow the label, so an empty or tiny allocation figure
            // fails.
            Assert.Matches("Memory Allocated:[^0-9]*\\d{4,}", serf.Get("MonitorMemory"));
            Assert.Matches("Memory Allocated:[^0-9]*\\d{4,}", serf.Get("GarbageCollect"));
            Assert.Contains("MonitorThreads", serf.Get("MonitorThreads"));
            Assert.Contains("Right now the trace is on.", serf.Get("startTrace"));
            serf.Get("Version");
            Assert.Matches("Request \\d+ began", serf.Get("inspectTrace"));
            Assert.Contains("Right now the trace is off.", serf.Get("stopTrace"));
            Assert.Contains("The trace file has been deleted.", serf.Get("deleteTrace"));
            // After deleteTrace no request entries are listed.
            Assert.DoesNotContain("began at", serf.Get("inspectTrace"));
        }

        /// <summary>A grade writes its Records row with a NULL Tracking; the Records monitor and the
        /// SQL screen list it with an empty cell.</summary>
        [Fact]
        public void GradedRecordIsListedByTheRecordsMonitorAndTheSqlScreen()
        {
            var a = Authored();
            // Observation assignment, category 8, added to the syllabus of the course Authored
            // switched into.
            serf.Post("insertEventAssignment", "Category", "8", "Heading", "I14 Observe", "Text", "Observed.", "Format", "1", "Columns", "0",
                "Trackbox", "No", "Gallery", "0", "Weight", "10", "Days", "7", "EventID", "-1");
            // Event code UserID.CourseID.SyllabusID.EventID.8>2, e.g. "57.12.30.44.8>2", which
            // names the student, course and event for the grade.
            var code = Int("select UserID from Users where SerfName = 'i14s" + a.n.Replace(" ", "") + "'") + "." + Int("select CourseID from Courses where Title = '" + a.n + "'")
                + "." + a.syl + "." + Int("select EventID from Events where SyllabusID = " + a.syl + " and Heading = 'I14 Observe'") + ".8>2";
            Assert.Contains("Grade Recorded", serf.Post("SubmitGrade", "Text", a.n, "Format", "1", "LetterGrade", "0", "Percent", "85", "Retry", "0", "EventCode", code));
            Assert.Contains("<center>" + a.n + "</center>", serf.Get("ListRecords"));
            // The SQL screen's "select *" lists the same row, course title in its own cell.
            Assert.Contains("<center>" + a.n + "</center>", Sql("select * from Records"));
        }

        [Fact]
        public void SqlIndexesLocksVersionAndShutDownScreens()
        {
            Admin();
            Assert.Contains("Default.aspx?SystemSQLCommand", serf.Get("SystemSQL"));
            Assert.Contains("SerfAdmin", Sql("select SerfName from Users where UserID = 1"));
            // 5000000000 exceeds the int range, so this checks that a bigint column reaches the
            // page whole.
            Assert.Contains("<center>5000000000</center>", Sql("select SerfName, cast(5000000000 as bigint) as Big from Users where UserID = 1"));
            Assert.Contains("Serf is done processing your query.", Sql("update Users set SerfName = SerfName where UserID = 1"));
            // Drops the indexes first; the next line recreates them, so later tests run with
            // indexes in place.
            Assert.Contains("no errors", serf.Post("dropIndexes"));
            Assert.Contains("The indexes were created or updated with no errors.", serf.Post("updateIndexes"));
            Assert.Contains("The global lock is not set", serf.Get("Locks"));
            Assert.Contains("Global Lock Removed", serf.Get("RemoveGlobalLock"));
            Assert.Contains("Syllabus Locks Removed", serf.Get("UnlockSyllabi"));
            Assert.Contains("Calendar Locks Removed", serf.Get("UnlockCalendars"));
            Assert.Contains("You are currently running Serf, Version=", serf.Get("Version"));
            Assert.Contains("Default.aspx?ReallyShutDown", serf.Get("ShutDown"));

            // The shut down only raises a flag that nothing reads: the host keeps answering.
            Assert.Contains("As you requested, Serf has shut down.", serf.Post("ReallyShutDown"));
            // The host still answers Version after the shut down.
            Assert.Contains("Version=", serf.Get("Version"));
            serf.Get("LogOut");
            Assert.DoesNotContain("Serf Shut Down", serf.Post("ReallyShutDown"));
            Assert.DoesNotContain("SQL Results", Sql("select SerfName from Users"));
        }
    }
}
