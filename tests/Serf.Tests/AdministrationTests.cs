using System;
using System.IO;
using System.Net.Http;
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
        readonly SerfHost serf;
        public AdministrationTests(SerfHost serf) { this.serf = serf; }

        /// <summary>Makes the titles of this run unique, so a test runs again on the same database.</summary>
        static readonly string Run = " " + DateTime.Now.Ticks % 1000000;

        void Admin() { serf.Get("LogOut"); serf.LogOn("SerfAdmin", "Serf"); }

        string Sql(string query) { return serf.Post("SystemSQLCommand", "query", query); }

        /// <summary>Create a translation through the form; its TransID.</summary>
        string CreateTranslation(string title)
        {
            Assert.Contains("The translation has been created.", serf.Post("createTranslation", "OwnerID", "1", "Title", title));
            return serf.Scalar("select TransID from TransIndex where Title = '" + title + "'").ToString();
        }

        /// <summary>In the editor of the translation, give the key shown with the default text a
        /// translated value; the Parameter (key) it was stored under.</summary>
        string Translate(string trans, string section, string text, string value)
        {
            var menu = serf.Post("editTranslation", "TransID", trans, "Section", "1", "KeyLastEdited", "-1");
            var sec = Regex.Match(menu, "<option value='(\\d+)'[^>]*>\\s*" + section + "\\b").Groups[1].Value;
            var page = serf.Post("editTranslationSection", "TransID", trans, "Section", sec, "KeyLastEdited", "-1");
            int at = page.IndexOf(">\"" + text + "\"<");
            Assert.True(at > 0, text);
            var key = Regex.Match(page.Substring(at), "name=\"KeyNumber\" value=\"(\\d+)\"").Groups[1].Value;
            serf.Post("changeTranslationParameter", "TransID", trans, "Section", sec, "KeyNumber", key, "Text", value);
            return (string) serf.Scalar("select Parameter from Translations where TransID = " + trans + " and Value = '" + value + "'");
        }

        [Fact]
        public void EveryTransCodeShowsItsOwnDefaultText()
        {
            Admin();
            var t = CreateTranslation("I14 Aligned" + Run);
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
            Assert.Contains(">I14 Motdepasse</textarea>", serf.Post("editTranslationSection", "TransID", t, "Section", "2", "KeyLastEdited", "-1"));

            // Chosen in the style the visitor sees: the logon form says the translated word.
            Sql("insert into Styles values (1, 'Translation', '" + t + "')");
            try
            {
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
            Assert.Contains("Password<input type=\"password\"", serf.Get("HomePage"));

            Admin();
            Assert.Contains("value=\"I14 French" + Run + "\"", serf.Post("reconfigureSpecificTranslation", "TransID", t));
            Assert.Contains("now owns the translation named I14 Francais" + Run, serf.Post("reconfigureTranslation", "TransID", t, "OwnerID", "1", "Title", "I14 Francais" + Run));
            Assert.Equal("I14 Francais" + Run, serf.Scalar("select Title from TransIndex where TransID = " + t));
            Assert.Contains("The translation has been deleted.", serf.Post("deleteTranslation", "TransID", t));
            Assert.Equal("", serf.Scalar("select Title from TransIndex where TransID = " + t));
            Assert.Null(serf.Scalar("select Value from Translations where TransID = " + t));
            Assert.DoesNotContain("I14 Francais" + Run, serf.Get("ListTranslations"));
        }

        /// <summary>Export through the form, fetch the file as the served local file named in the
        /// request, and post it back to the import form with a new title.</summary>
        string ExportAndImport(string kind, string idField, string id, string newTitle)
        {
            var result = serf.Post("export" + kind, idField, id);
            var name = Regex.Match(result, "/SerfWeb/(Course\\d+/User\\d+/Exported" + kind + "ID" + id + "\\.txt)\"").Groups[1].Value;
            Assert.NotEqual("", name);
            var path = Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfWeb", name);
            var file = serf.Get(path);
            Assert.StartsWith("Serf Exported " + kind, file);
            var form = new MultipartFormDataContent();
            form.Add(new StringContent("1"), "OwnerID");
            form.Add(new StringContent(newTitle), "Title");
            form.Add(new ByteArrayContent(File.ReadAllBytes(path)), "ImportFrom", Path.GetFileName(path));
            Send(new HttpRequestMessage(HttpMethod.Post, SerfHost.Address + "?import" + kind) { Content = form });
            Admin();
            return file;
        }

        /// <summary>The host's client sends no files and shows no headers: this one carries the
        /// administrator's token itself.</summary>
        HttpResponseMessage Send(HttpRequestMessage request)
        {
            request.Headers.Add("Cookie", "TOKEN=" + serf.Scalar("select Token from States where ID = 1"));
            using (var client = new HttpClient())
                return client.SendAsync(request).Result;
        }

        [Fact]
        public void ExportedTranslationAndStyleImportAgainTheSame()
        {
            Admin();
            var t = CreateTranslation("I14 Export" + Run);
            Translate(t, "Logon", "Name", "I14 Nom");
            var file = ExportAndImport("Translation", "TransID", t, "I14 Imported" + Run);
            Assert.Contains("Value: I14 Nom", file);
            var t2 = serf.Scalar("select TransID from TransIndex where Title = 'I14 Imported" + Run + "'").ToString();
            Assert.Equal("LogonName", serf.Scalar("select Parameter from Translations where TransID = " + t2 + " and Value = 'I14 Nom'"));

            ExportAndImport("Style", "StyleID", "1", "I14 Style Copy" + Run);
            var s2 = serf.Scalar("select StyleID from StyleIndex where Title = 'I14 Style Copy" + Run + "'").ToString();
            Assert.Equal(serf.Scalar("select count(*) from Styles where StyleID = 1"), serf.Scalar("select count(*) from Styles where StyleID = " + s2));
            Assert.Equal(serf.Scalar("select Value from Styles where StyleID = 1 and Parameter = 'AnnouncementIcon'"),
                serf.Scalar("select Value from Styles where StyleID = " + s2 + " and Parameter = 'AnnouncementIcon'"));
        }

        [Fact]
        public void LocalFileIsServedWithItsContentTypeOrNamedMissing()
        {
            Admin();
            var path = Path.Combine(Path.GetTempPath(), "i14-served.txt");
            File.WriteAllText(path, "I14 served text");
            var response = Send(new HttpRequestMessage(HttpMethod.Get, SerfHost.Address + "?" + path));
            Assert.Equal("text/plain", response.Content.Headers.ContentType.MediaType);
            Admin();
            Assert.Equal("I14 served text", serf.Get(path));
            var missing = serf.Get("/tmp/i14-no-such-file.html");
            Assert.Contains("File Not Found", missing);
            Assert.Contains("/tmp/i14-no-such-file.html", missing);
            serf.Get("LogOut");
            Assert.DoesNotContain("I14 served text", serf.Get(path));
        }

        [Fact]
        public void HistoryLogsEveryRequestShowsItByDatesAndTruncates()
        {
            Admin();
            serf.Get("Version");
            Assert.True(Convert.ToInt32(serf.Scalar("select count(*) from History where Command = 'Version'")) > 0);
            var form = serf.Get("History");
            Assert.Contains("action=\"http://127.0.0.1:8080/Default.aspx?viewHistory\"", form);
            var now = DateTime.Now;
            string[] Span(string command) => new[] {
                "StartYear", "2000", "StartMonth", "0", "StartDate", "1", "StartHour", "0", "StartMinute", "0",
                "StopYear", (now.Year + 1).ToString(), "StopMonth", "0", "StopDate", "1", "StopHour", "0", "StopMinute", "0",
                "UserID", "", "CourseID", "", "EventID", "", "SourceURL", "", "Command", command };
            var view = serf.Post("viewHistory", Span("Version"));
            Assert.Contains("View History Results", view);
            Assert.Contains(">Version<", view);
            Assert.DoesNotContain(">HomePage<", view);
            Assert.Contains(">Version<", serf.Post("viewHistory", Span("/Version")));

            Assert.Contains("User Not Deleted", serf.Post("truncateHistory", "TruncateYear", ""));
            var gone = serf.Post("truncateHistory", "TruncateYear", "2000", "TruncateMonth", "0", "TruncateDate", "2", "TruncateHour", "0", "TruncateMinute", "0");
            Assert.Contains("Number of history records deleted: 0", gone);
            var all = serf.Post("truncateHistory", "TruncateYear", (now.Year + 1).ToString(), "TruncateMonth", "0", "TruncateDate", "1", "TruncateHour", "0", "TruncateMinute", "0");
            Assert.Matches("Number of history records deleted: [1-9]", all);
            Assert.Equal(0, Convert.ToInt32(serf.Scalar("select count(*) from History where Command = 'Version'")));
        }

        [Fact]
        public void BackupIsWrittenToTheBackupFolderAndRestored()
        {
            Admin();
            var folder = Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfBackup");
            Assert.Contains("Default.aspx?backupNew", serf.Get("Backup"));
            var made = serf.Get("backupNew");
            Assert.Contains("Serf backed up the Users table", made);
            Admin();
            var backup = Regex.Match(serf.Get("Restore"), "restoreFrom(Backup\\d+)\"", RegexOptions.RightToLeft).Groups[1].Value;
            Assert.True(File.Exists(Path.Combine(folder, backup, "Users.bak")));
            Assert.Contains("Default.aspx?deleteBackup", serf.Get("Backup"));

            CreateTranslation("I14 After Backup" + Run);
            var done = serf.Get("restoreFrom" + backup);
            Assert.Contains("Serf is all done restoring.", done);
            Admin();
            Assert.Null(serf.Scalar("select TransID from TransIndex where Title = 'I14 After Backup" + Run + "'"));
            Assert.Equal("SerfAdmin", serf.Scalar("select SerfName from Users where UserID = 1"));
        }

        [Fact]
        public void MonitorsAndTraceShowWhatTheServerDoes()
        {
            Admin();
            Assert.Matches("Memory Allocated:[^0-9]*\\d{4,}", serf.Get("MonitorMemory"));
            Assert.Matches("Memory Allocated:[^0-9]*\\d{4,}", serf.Get("GarbageCollect"));
            Assert.Contains("MonitorThreads", serf.Get("MonitorThreads"));
            Assert.Contains("Right now the trace is on.", serf.Get("startTrace"));
            serf.Get("Version");
            Assert.Matches("Request \\d+ began", serf.Get("inspectTrace"));
            Assert.Contains("Right now the trace is off.", serf.Get("stopTrace"));
            Assert.Contains("The trace file has been deleted.", serf.Get("deleteTrace"));
            Assert.DoesNotContain("began at", serf.Get("inspectTrace"));
        }

        [Fact]
        public void SqlIndexesLocksVersionAndShutDownScreens()
        {
            Admin();
            Assert.Contains("Default.aspx?SystemSQLCommand", serf.Get("SystemSQL"));
            Assert.Contains("SerfAdmin", Sql("select SerfName from Users where UserID = 1"));
            Assert.Contains("Serf is done processing your query.", Sql("update Users set SerfName = SerfName where UserID = 1"));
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
            Assert.Contains("Version=", serf.Get("Version"));
            serf.Get("LogOut");
            Assert.DoesNotContain("Serf Shut Down", serf.Post("ReallyShutDown"));
            Assert.DoesNotContain("SQL Results", Sql("select SerfName from Users"));
        }
    }
}
