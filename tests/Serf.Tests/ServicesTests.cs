/*
 * Drives the web application's services end to end through one shared SerfHost. Each test logs on,
 * sends commands by GET and POST, and then checks the returned page together with the database
 * rows or files the command left behind. Admin switches the shared session to the administrator.
 * Student builds a student, roster and course once and reuses them afterwards. Fields replays a
 * page's form the way a browser would, and Browser with Upload gives a separate cookie-keeping
 * client for multipart posts. The field u gives every test a fresh name, so the titles, folders,
 * users and second database of one test stay apart from those of another.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Serf.Tests
{
    /// <summary>
    /// Services: backpacks, website upload, datasets and variables, data sources with
    /// their permissions and the items that use them, roles and privileges, portals, ticket offices
    /// and tickets. The course and roster the jobs rest on are made by the administrator's forms; the
    /// items of the database viewer and search form by createItem, their elements straight into the tables.
    /// </summary>
    [Collection("Serf")]
    public class ServicesTests
    {
        /// <summary>
        /// The collection fixture is shared by every test in the "Serf" collection, and so is its
        /// logged-on session, which is why each test first logs on as the user it needs.
        /// </summary>
        readonly SerfHost serf;
        /// <summary>
        /// This is "i13" followed by the first six hex digits of a new GUID; the "N" format has no
        /// hyphens, so "i13" plus "3f9a0c" gives a nine-character name. xUnit builds a new class
        /// instance per test, so each test gets its own value.
        /// </summary>
        readonly string u = "i13" + Guid.NewGuid().ToString("N").Substring(0, 6);
        public ServicesTests(SerfHost serf) { this.serf = serf; }

        /// <summary>
        /// When the query finds no row, Scalar gives null (the tests assert exactly that
        /// elsewhere), and Convert.ToInt32 turns null into 0 rather than throwing.
        /// </summary>
        int Id(string sql) { return Convert.ToInt32(serf.Scalar(sql)); }

        /// <summary>
        /// It logs out first so the log-on starts from a fresh session, even when an earlier step
        /// left a student logged on, as the privilege test does.
        /// </summary>
        string Admin() { serf.Get("LogOut"); return serf.LogOn("SerfAdmin", "Serf"); }

        /// <summary>The fields a browser posts from the page's form (inputs, checked boxes, the
        /// selected options, text areas), with some set to new values (name, value ...).</summary>
        static string[] Fields(string page, params string[] set)
        {
            // The dictionary is keyed by field name, so a later match with the same name replaces
            // an earlier one, and the pairs in set replace whatever the page held.
            var f = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input([^>]*)>"))
            {
                // Here a is the raw attribute text of the tag. When the tag has no type attribute,
                // type is empty and the input is kept like a text box.
                string a = m.Groups[1].Value, type = Regex.Match(a, "type=\"(\\w+)\"").Groups[1].Value;
                var name = Regex.Match(a, "name=\"([^\"]*)\"");
                // Unnamed inputs, submit buttons, and check boxes or radio buttons without
                // "checked" are skipped, since a browser posts none of these. The test for
                // "checked" is a plain substring test on the attribute text.
                if (!name.Success || type == "submit" || ((type == "checkbox" || type == "radio") && !a.Contains("checked"))) continue;
                // A missing value attribute gives an empty string. HtmlDecode turns entities such
                // as &amp; back into the text the browser would post.
                f[name.Groups[1].Value] = WebUtility.HtmlDecode(Regex.Match(a, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            // The lazy match with Singleline lets a select span several lines and still stop at
            // its own closing tag. Only selects whose name attribute comes right after "<select "
            // are matched.
            foreach (Match m in Regex.Matches(page, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // Like a browser, it prefers the option marked selected and otherwise falls back
                // to the first option. Both patterns expect the value in single quotes. A select
                // with no such option posts an empty string.
                var o = Regex.Match(m.Groups[2].Value, "<option value='([^']*)' selected");
                if (!o.Success) o = Regex.Match(m.Groups[2].Value, "<option value='([^']*)'");
                f[m.Groups[1].Value] = o.Groups[1].Value;
            }
            foreach (Match m in Regex.Matches(page, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                f[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // The pairs are applied after the page's own fields, so they can override a field or
            // add one the page lacks, as the numbered privilege boxes are added in the roles test.
            // A trailing unpaired element is ignored.
            for (int i = 0; i + 1 < set.Length; i += 2) f[set[i]] = set[i + 1];
            var list = new List<string>();
            // The result is flattened to name, value, name, value, which is the same shape as the
            // field pairs the serf.Post calls take after the command.
            foreach (var kv in f) { list.Add(kv.Key); list.Add(kv.Value); }
            return list.ToArray();
        }

        /// <summary>A second browser with its own cookie, for the multipart forms of the uploads.</summary>
        static HttpClient Browser(string name, string password)
        {
            // The handler's own CookieContainer keeps this client's session apart from the shared
            // host's session, so a multipart post runs as this user.
            var b = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            // It logs on by posting Name and Password to HomePage. The reply is not checked, so a
            // refused log-on only shows up in the pages that follow.
            b.PostAsync(SerfHost.Address + "?HomePage", new FormUrlEncodedContent(new Dictionary<string, string> { { "Name", name }, { "Password", password } })).Wait();
            return b;
        }

        /// <summary>
        /// The field pairs become string parts of the multipart form. Passing a null file sends no
        /// file part at all, which the download form and the empty-filename check rely on.
        /// </summary>
        static string Upload(HttpClient b, string command, string file, byte[] bytes, params string[] fields)
        {
            var form = new MultipartFormDataContent();
            for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new StringContent(fields[i + 1]), fields[i]);
            // The part is named UploadedFile and carries the given filename. The backpack test
            // passes a client path ending in u.txt, and the file is stored as u.txt under the
            // chosen directory.
            if (file != null) form.Add(new ByteArrayContent(bytes), "UploadedFile", file);
            return b.PostAsync(SerfHost.Address + "?" + command, form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// GetStringAsync throws on a status outside the success range, so this helper suits only
        /// pages that are expected to load.
        /// </summary>
        static string Get(HttpClient b, string command) { return b.GetStringAsync(SerfHost.Address + "?" + command).Result; }

        /// <summary>Course "I13 Course" (no instructor) with the student i13stu on its roster.</summary>
        int Student()
        {
            // Creation runs only while no user i13stu exists. Later calls, including those in
            // other tests against the same database, just look the id up, so every caller shares
            // the same name, password and course.
            if (serf.Scalar("select UserID from Users where SerfName = 'i13stu'") == null)
            {
                Admin();
                serf.Post("createStudent", "FirstName", "Sam", "LastName", "Thirteen", "SerfName", "i13stu", "Password", "pw13", "Token", "");
                int stu = Id("select UserID from Users where SerfName = 'i13stu'");
                serf.Post("createRoster", "OwnerID", "1", "Title", "I13 Roster");
                // max(RosterID) picks the newest roster if an earlier run left another roster with
                // this title.
                string roster = Id("select max(RosterID) from RosterIndex where Title = 'I13 Roster'").ToString();
                serf.Post("addStudentToRoster", "RosterID", roster, "UserID", "" + stu);
                serf.Post("createCourse", "Prefix", "I13", "Suffix", "101", "Section", "1", "Term", "T", "Title", "I13 Course", "Instructor", "0",
                    "Roster", roster, "Syllabus", "0", "Room", "0", "Calendar", "0", "Style", "0");
            }
            return Id("select UserID from Users where SerfName = 'i13stu'");
        }

        [Fact]
        public void StudentUploadsDownloadsAndViewsBackpackFiles()
        {
            int stu = Student();
            var b = Browser("i13stu", "pw13");
            // Each user's backpack lives in a folder named User plus the user's id, for example
            // User42 for id 42, and the test reads the stored files straight from there.
            string folder = Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfBackpack", "User" + stu);
            Assert.Contains("Default.aspx?uploadToBackpack", Get(b, "ViewBackpack"));
            Assert.Contains("Default.aspx?UploadToBackpack\" enctype=\"multipart/form-data\"", Get(b, "uploadToBackpack"));
            var page = Upload(b, "UploadToBackpack", "C:\\docs\\" + u + ".txt", System.Text.Encoding.ASCII.GetBytes("notes of " + u), "Directory", u);
            Assert.Contains("File Uploaded Successfully", page);
            Assert.Contains(u + "/" + u + ".txt", page);
            Assert.Equal("notes of " + u, File.ReadAllText(Path.Combine(folder, u, u + ".txt")));
            // Backpack paths are written as ViewBackpackItem.<user id>.<path>. A folder is listed
            // with links to its entries, joined by backslashes, while a file (next line) comes
            // back as its raw content.
            Assert.Contains("Default.aspx?ViewBackpackItem." + stu + "." + u + "\">[" + u + "]", Get(b, "ViewBackpack"));
            Assert.Contains("ViewBackpackItem." + stu + "." + u + "\\" + u + ".txt", Get(b, "ViewBackpackItem." + stu + "." + u));
            Assert.Equal("notes of " + u, Get(b, "ViewBackpackItem." + stu + "." + u + "\\" + u + ".txt"));
            Assert.Contains("Default.aspx?DownloadToBackpack", Get(b, "downloadToBackpack"));
            // With no file part, the server fetches WebAddress itself, here the site's own Logon
            // page, and saves it as logon.html in the nested directory u\web.
            page = Upload(b, "DownloadToBackpack", null, null, "WebAddress", SerfHost.Address + "?Logon", "Filename", "logon.html", "Directory", u + "\\web");
            Assert.Contains("File Downloaded Successfully", page);
            Assert.Contains("name=\"Password\"", File.ReadAllText(Path.Combine(folder, u, "web", "logon.html")));
            // a path on the server is no web address: the server's file stays out of the backpack
            string local = Path.Combine(SerfHost.Root, "run", "SerfWork", u + ".txt");
            File.WriteAllText(local, "server " + u);
            Assert.Contains("Download Not Successful", Upload(b, "DownloadToBackpack", null, null, "WebAddress", local, "Filename", "local.txt", "Directory", u));
            Assert.False(File.Exists(Path.Combine(folder, u, "local.txt")));
            File.Delete(local);
            // the rules: a folder is optional, a file may not exceed maxuploadfilesize, another's items are closed
            Assert.Contains("File Uploaded Successfully", Upload(b, "UploadToBackpack", "a.txt", new byte[1], "Directory", ""));
            Assert.Contains("a required field was empty", Upload(b, "DownloadToBackpack", null, null, "WebAddress", "", "Filename", "x", "Directory", "x"));
            // 100001 bytes are refused, so in this setup maxuploadfilesize lies somewhere from 1
            // byte up to 100000 bytes.
            Assert.Contains("File Is Too Large", Upload(b, "UploadToBackpack", "big.txt", new byte[100001], "Directory", u));
            // User 1's folder is refused to i13stu even though the path format is the same.
            Assert.Contains("because you do not own it", Get(b, "ViewBackpackItem.1." + u));
            Admin();
            // Unlike i13stu, this new student sits on no roster, and the upload is turned away
            // with a web space denial.
            serf.Post("createStudent", "FirstName", "Out", "LastName", "Side", "SerfName", u, "Password", "pw", "Token", "");
            Assert.Contains("Access to Web Space Denied", Upload(Browser(u, "pw"), "UploadToBackpack", "a.txt", new byte[1], "Directory", "x"));
        }

        /// <summary>A two-line text file with a byte e9, served by nginx from the SerfWeb folder.</summary>
        [Fact]
        public void DownloadToBackpackKeepsTheLinesAndBytesTheServerSent()
        {
            int stu = Student();
            byte[] sent = { 0x6f, 0x6e, 0x65, 0xe9, 0x0a, 0x74, 0x77, 0x6f, 0xe9, 0x0a };
            string web = Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfWeb");
            Directory.CreateDirectory(web);
            File.WriteAllBytes(Path.Combine(web, u + ".txt"), sent);
            // The file is fetched over HTTP through SerfHost.Site, not through the application's
            // own address, so the bytes pass through a real web download.
            var page = Upload(Browser("i13stu", "pw13"), "DownloadToBackpack", null, null, "WebAddress", SerfHost.Site + "SerfWeb/" + u + ".txt", "Filename", u + ".txt", "Directory", u);
            Assert.Contains("File Downloaded Successfully", page);
            // Assert.Equal on two byte arrays compares them element by element, so any change to
            // line endings or to the encoding of a byte makes the test fail.
            Assert.Equal(sent, File.ReadAllBytes(Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfBackpack", "User" + stu, u, u + ".txt")));
        }

        [Fact]
        public void SystemStaffUploadsIntoTheWebSpace()
        {
            // The administrator also needs a Browser, because the upload is a multipart post,
            // which the shared host's Post does not send.
            var b = Browser("SerfAdmin", "Serf");
            Assert.Contains("Default.aspx?websiteUpload\" enctype=\"multipart/form-data\"", Get(b, "WebsiteUpload"));
            var page = Upload(b, "websiteUpload", u + ".html", System.Text.Encoding.ASCII.GetBytes("<p>" + u), "Directory", u + "/pages");
            Assert.Contains("File Uploaded Successfully", page);
            // The administrator has user id 1, so the upload lands under User1 and then under the
            // nested directory u/pages.
            Assert.Contains("User1/" + u + "/pages/" + u + ".html", page);
            Assert.True(File.Exists(Path.Combine(SerfHost.Root, "run", "SerfWork", "SerfWeb", "User1", u, "pages", u + ".html")));
            // A directory that climbs out with ../.. is refused before any file is written.
            Assert.Contains("not inside your Serf Web space", Upload(b, "websiteUpload", "x.html", new byte[1], "Directory", "../../" + u));
            // With no file part at all, the server reports an empty filename rather than a size or
            // path error.
            Assert.Contains("the filename field was empty", Upload(b, "websiteUpload", null, null, "Directory", u));
        }

        [Fact]
        public void AdministratorKeepsDatasetsAndTheirVariables()
        {
            Admin();
            Assert.Contains("Default.aspx?CreateDataset\"", serf.Get("SysBackpackMenu"));
            Assert.Contains("Default.aspx?createDataset\"", serf.Get("CreateDataset"));
            Assert.Contains("The dataset has been created.", serf.Post("createDataset", "OwnerID", "1", "Title", u));
            Assert.Contains("it already exists", serf.Post("createDataset", "OwnerID", "1", "Title", u));
            Assert.Contains("A field was left blank on the dataset creation form.", serf.Post("createDataset", "OwnerID", "1", "Title", ""));
            string ds = Id("select DatasetID from Datasets where Title = '" + u + "'").ToString();
            Assert.Contains("<center>" + u + "</center>", serf.Get("ListDatasets"));
            var page = serf.Post("reconfigureSpecificDataset", "DatasetID", ds);
            // The reconfigure form is first loaded for the dataset and then replayed with only the
            // title changed, so every other field is posted as the page showed it.
            Assert.Contains("now owns the dataset named " + u + "X.", serf.Post("reconfigureDataset", Fields(page, "Title", u + "X")));
            Assert.Equal(u + "X", serf.Scalar("select Title from Datasets where DatasetID = " + ds));
            // the style editor connects the dataset to the course: the variables go into it
            page = serf.Get("EditDefaultStyle");
            // Fields keeps all of the style page's values and changes only Dataset, which leaves
            // the rest of the default style untouched.
            Assert.Contains("Style Changed", serf.Post("editStyle", Fields(page, "Dataset", ds)));
            Assert.Contains("\"" + u + "X\"", serf.Get("CreateVariable"));
            Assert.Contains("The variable has been created.", serf.Post("createVariable", "Name", u + "Score", "Access", "1", "Type", "1"));
            Assert.Contains("it already exists", serf.Post("createVariable", "Name", u + "Score", "Access", "1", "Type", "1"));
            Assert.Contains("A field was left blank on the variable creation form.", serf.Post("createVariable", "Name", "", "Access", "1", "Type", "1"));
            serf.Post("createVariable", "Name", u + "File", "Access", "2", "Type", "3");
            Assert.Contains(u + "File", serf.Get("ListVariables"));
            // The variable is looked up by its name, so it has to be unique to this test, which
            // the u prefix ensures.
            string v = Id("select VarID from Variables where VarName = '" + u + "File'").ToString();
            page = serf.Post("reconfigureSpecificVariable", "VarID", v);
            // The reconfigure page preselects the saved Type, here the 3 given at creation.
            Assert.Contains("<option value='3' selected>", page);
            Assert.Contains("another variable has this name", serf.Post("reconfigureVariable", Fields(page, "VarName", u + "Score")));
            // A backpack row is inserted directly for this variable so that the rename below can
            // be checked to carry over into Backpacks.
            serf.Scalar("insert into Backpacks values (1, " + v + ", " + ds + ", '" + u + "File', 'x', '2020-01-01 00:00:00', '2020-01-01 00:00:00')");
            // The earlier page is replayed here because the refused rename changed nothing in the
            // database.
            Assert.Contains("\"" + u + "Essay\" has been updated", serf.Post("reconfigureVariable", Fields(page, "VarName", u + "Essay", "Access", "3")));
            Assert.Equal(3, Id("select Access from Variables where VarID = " + v));
            Assert.Equal(u + "Essay", serf.Scalar("select VarName from Backpacks where VarID = " + v));
            Assert.Contains("The variable has been deleted", serf.Post("deleteVariable", "VarID", v));
            Assert.Null(serf.Scalar("select VarID from Variables where VarID = " + v));
            serf.Post("createDataset", "OwnerID", "1", "Title", u + "Gone");
            Assert.Contains("The dataset has been deleted,", serf.Post("deleteDataset", "DatasetID", Id("select DatasetID from Datasets where Title = '" + u + "Gone'").ToString()));
            Assert.Null(serf.Scalar("select DatasetID from Datasets where Title = '" + u + "Gone'"));
            // Id 0 names no dataset, and the server refuses to delete it.
            Assert.Contains("The dataset was not deleted.", serf.Post("deleteDataset", "DatasetID", "0"));
        }

        /// <summary>
        /// It uses the host's connection settings with the database name switched to u, giving each
        /// test its own second database.
        /// </summary>
        string Connection { get { return SerfHost.ConnectionString.Replace("Database=serf", "Database=" + u); } }

        /// <summary>Registers a data source on a second database of the SQL stand-in with a table Notes.</summary>
        string DataSource()
        {
            // A Notes table is created with one row written by SerfAdmin. Calling this twice in
            // one test would fail on create table, so each test calls it at most once.
            using (var c = new SqlConnection(Connection))
            {
                c.Open();
                new SqlCommand("create table Notes (Who varchar(40), Note varchar(200)); insert into Notes values ('SerfAdmin', 'first " + u + "')", c).ExecuteNonQuery();
            }
            Admin();
            // The data source is registered with the second database's connection string and owned
            // by user 1; the assertion stops the test if registration fails.
            Assert.Contains("The data source was created as you requested.", serf.Post("createDataSource", "Title", u, "DataSource", Connection, "OwnerID", "1"));
            return Id("select DataSourceID from DataSources where Title = '" + u + "'").ToString();
        }

        object Second(string sql)
        {
            // It queries the second database directly, outside the application, so a test can see
            // exactly what the application wrote there.
            using (var c = new SqlConnection(Connection)) { c.Open(); return new SqlCommand(sql, c).ExecuteScalar(); }
        }

        [Fact]
        public void DataSourcesAreRegisteredWithPermissionsPerRole()
        {
            Admin();
            Assert.Contains("Default.aspx?CreateDataSource\"", serf.Get("DataSourcesMenu"));
            Assert.Contains("Default.aspx?createDataSource\"", serf.Get("CreateDataSource"));
            string ds = DataSource();
            Assert.Contains("because of a blank", serf.Post("createDataSource", "Title", "", "DataSource", "x", "OwnerID", "1"));
            // A duplicate title is refused even with an unusable connection string "x", so the
            // title check comes before the string is used.
            Assert.Contains("was not created because it already exists", serf.Post("createDataSource", "Title", u, "DataSource", "x", "OwnerID", "1"));
            Assert.Contains(u, serf.Get("ListDataSources"));
            Assert.Contains("<option value='" + ds + "'>", serf.Get("ReconfigureDataSource"));
            var page = serf.Post("reconfigureSpecificDataSource", "DataSourceID", ds);
            Assert.Contains("reconfigured as you requested", serf.Post("reconfigureDataSource", Fields(page, "Title", u + "X")));
            // A blank title is refused, and the next assertion shows the earlier title u+"X" still
            // in place.
            Assert.Contains("because of a blank", serf.Post("reconfigureDataSource", Fields(page, "Title", "")));
            Assert.Equal(u + "X", serf.Scalar("select Title from DataSources where DataSourceID = " + ds));
            serf.Post("createRole", "Title", u, "OwnerID", "1");
            string role = Id("select RoleID from RolesIndex where Title = '" + u + "'").ToString();
            Assert.Contains("<option value='" + role + "'>", serf.Get("SetDataSourcePermissions"));
            page = serf.Post("AssignDataSourcePermissionsToRole", "RoleID", role);
            Assert.Contains("Create a new permission", page);
            // Permissions take two steps: first the role is chosen, then its permission page is
            // replayed unchanged to reach the flag form.
            page = serf.Post("AssignSpecificDataSourcePermissionsToRole", Fields(page));
            Assert.Contains("assigned as you requested", serf.Post("assignSpecificDataSourcePermissionsToRole", Fields(page, "DataSourceID", ds, "TableName", "Notes", "ReadFlag", "Yes", "AddFlag", "Yes")));
            page = serf.Get("ListDataSourcePermissions");
            Assert.Contains("Role: " + u + "<br>", page);
            Assert.Contains("Read=Yes; Add=Yes; Update=No; Delete=No", page);
            // PermissionIndex 0 reopens the role's first permission. The count of 1 that follows
            // shows that saving it edits that permission instead of adding a second one.
            page = serf.Post("AssignSpecificDataSourcePermissionsToRole", "RoleID", role, "PermissionIndex", "0");
            serf.Post("assignSpecificDataSourcePermissionsToRole", Fields(page, "UpdateFlag", "Yes"));
            Assert.Equal(1, Id("select count(*) from DataSourcePermissions where RoleID = " + role));
            Assert.Contains("Update=Yes", serf.Get("ListDataSourcePermissions"));
            Assert.Contains("Data Source Unregistered", serf.Post("deleteDataSource", "DataSourceID", ds));
            // Unregistering blanks the title but keeps the row: Scalar returns "" rather than
            // null, while the role permissions on it are removed.
            Assert.Equal("", serf.Scalar("select Title from DataSources where DataSourceID = " + ds));
            Assert.Null(serf.Scalar("select RoleID from DataSourcePermissions where DataSourceID = " + ds));
        }

        [Fact]
        public void DatabaseViewerAndSearchFormWorkOnTheSecondDatabase()
        {
            // DataSource also logs on as the administrator, which createItem and EditItem below
            // require.
            string ds = DataSource();
            // a database viewer: retrieve the notes, an entry field showing the first, a queued insert that
            // needs the field, a button; a search form over Notes.Note (no form makes these elements)
            string Item(int category, string title)
            {
                // Only Category and Title matter here; all the placement ids are 0. The new item
                // is found again by its title, which is unique through u.
                serf.Post("createItem", "Category", "" + category, "Title", title, "Position", "0", "PoolID", "0", "PoolPosition", "0", "ModuleID", "0", "EventID", "0", "SyllabusID", "0");
                return Id("select ItemID from ItemIndex where Title = '" + title + "'").ToString();
            }
            string v = Item(c.ITEM_DATABASE_VIEWER, u + "V"), s = Item(c.ITEM_SEARCH_FORM, u + "S");
            // Each row gives the item id, an element code, the element's text and its position,
            // then further columns per element. Quotes are doubled inside the SQL literals. The
            // two notes queries read and write through SerfUserName, which becomes the logged-on
            // name, SerfAdmin, as the counts below show.
            foreach (var sql in new[] {
                "insert into Items values (" + v + ", " + c.ELEMENT_DB_RETRIEVE_RECORD + ", 'select Note from Notes where Who = ''SerfUserName''', 1, " + ds + ", 'Shown', '')",
                "insert into Items values (" + v + ", " + c.ELEMENT_DB_ENTRY_FIELD + ", 'Note', 2, 40, '1', 'Notes~~|~~Shown.Note')",
                "insert into Items values (" + v + ", " + c.ELEMENT_DB_QUEUE_SQL + ", 'insert into Notes values (''SerfUserName'', ''~Notes.Note~'')', 3, " + ds + ", '~Notes.Note~', '')",
                "insert into Items values (" + v + ", " + c.ELEMENT_DB_ACTION_BUTTON + ", 'Save', 4, 0, '', '')",
                "insert into Items values (" + s + ", " + c.ELEMENT_SEARCH_PHRASE + ", '1', 1, 30, '', '')",
                "insert into Items values (" + s + ", " + c.ELEMENT_SEARCH_IN + ", 'Note', 2, " + ds + ", '', 'Notes')" })
                serf.Scalar(sql);
            var page = serf.Get("EditItem>0." + v + ".0");
            // The entry field is filled with the record that was retrieved, SerfAdmin's first
            // note.
            Assert.Contains("value=\"first " + u + "\"", page);
            Assert.Contains("Default.aspx?UpdateDatabaseViewer", page);
            Assert.Contains("DBbutton", page);
            // Cutting the page at the viewer's own form leaves out inputs that appear earlier on
            // the page. DB1 carries the new note, and DBbutton3 names the pressed button.
            page = serf.Post("UpdateDatabaseViewer", Fields(page.Substring(page.IndexOf("?UpdateDatabaseViewer")), "DB1", "second " + u, "DBbutton3", "Save"));
            // The queued insert replaced ~Notes.Note~ with the posted field and SerfUserName with
            // SerfAdmin, writing one new row.
            Assert.Equal(1, Convert.ToInt32(Second("select count(*) from Notes where Note = 'second " + u + "' and Who = 'SerfAdmin'")));
            Assert.Contains("ItemID=" + v, page);
            // With DB1 empty, the insert that needs the field is not run, so the table keeps
            // exactly the two rows: first and second.
            serf.Post("UpdateDatabaseViewer", "ItemID", v, "Purpose", "0", "Var1", "0", "DB1", "", "DBbutton3", "Save");
            Assert.Equal(2, Convert.ToInt32(Second("select count(*) from Notes")));
            // A missing ItemID is refused before any element runs.
            Assert.Contains("The view did not occur because you left a field blank", serf.Post("UpdateDatabaseViewer", "ItemID", ""));
            Assert.Contains("ItemID=" + s, serf.Post("ProcessSearchForm", "ItemID", s, "Purpose", "0", "Var1", "0", "Search0", "second"));
            // After the search, the Console page must not mention charindex.
            Assert.DoesNotContain("charindex", serf.Get("Console"));
            Assert.Contains("The view did not occur because you left a field blank", serf.Post("ProcessSearchForm", "ItemID", ""));
        }

        [Fact]
        public void RolesAreKeptGivenPrivilegesAndAssigned()
        {
            Admin();
            Assert.Contains("Default.aspx?CreateRole\"", serf.Get("RolesMenu"));
            Assert.Contains("Default.aspx?createRole\"", serf.Get("CreateRole"));
            Assert.Contains("The Role was created as you requested.", serf.Post("createRole", "Title", u, "OwnerID", "1"));
            Assert.Contains("already exists", serf.Post("createRole", "Title", u, "OwnerID", "1"));
            Assert.Contains("because of a blank", serf.Post("createRole", "Title", "", "OwnerID", "1"));
            string role = Id("select RoleID from RolesIndex where Title = '" + u + "'").ToString();
            Assert.Contains(u, serf.Get("ListRoles"));
            var page = serf.Post("reconfigureSpecificRole", "RoleID", role);
            Assert.Contains("reconfigured as you requested", serf.Post("reconfigureRole", Fields(page, "Title", u + "X")));
            Assert.Equal(u + "X", serf.Scalar("select Title from RolesIndex where RoleID = " + role));
            Assert.Contains("<option value='" + role + "'>", serf.Get("GiveRolePrivileges"));
            page = serf.Post("GiveSpecificRolePrivileges", "RoleID", role);
            Assert.Contains("Create Student", page);
            // The privilege boxes are named by number; ticking "0" and "5" stores two Privileges
            // rows.
            Assert.Contains("Number of privileges assigned: 2", serf.Post("giveSpecificRolePrivileges", Fields(page, "0", "Yes", "5", "Yes")));
            Assert.Contains("name=\"5\" value=\"Yes\"checked", serf.Post("GiveSpecificRolePrivileges", "RoleID", role));
            Assert.Equal(2, Id("select count(*) from Privileges where RoleID = " + role));
            // Posting only "5" replaces the whole set, so privilege 0 is removed and 5 alone
            // remains.
            serf.Post("giveSpecificRolePrivileges", "RoleID", role, "5", "Yes");
            Assert.Null(serf.Scalar("select RoleID from Privileges where RoleID = " + role + " and PrivilegeCode = 0"));
            Assert.Contains("<option value='1'>", serf.Get("AssignRole"));
            page = serf.Post("AssignRolesToUser", "UserID", "1");
            // On this page each role's check box is named by its role id, which is why the role id
            // is passed as the field name below.
            Assert.Contains("name=\"" + role + "\"", page);
            Assert.Contains("Number of roles assigned: 1", serf.Post("assignRolesToUser", Fields(page, role, "Yes")));
            Assert.Equal(1, Id("select count(*) from Roles where UserID = 1 and RoleID = " + role));
            Assert.Contains("No valid user was selected.", serf.Post("assignRolesToUser", "UserID", ""));
            // Deleting the role also removes its user assignments and its index row, as the two
            // checks after it show.
            Assert.Contains("Role Deleted", serf.Post("deleteRole", "RoleID", role));
            Assert.Null(serf.Scalar("select UserID from Roles where RoleID = " + role));
            Assert.Null(serf.Scalar("select RoleID from RolesIndex where Title = '" + u + "X'"));
            Assert.Contains("You left a field blank on the Role Deletion page.", serf.Post("deleteRole", "RoleID", ""));
        }

        [Fact]
        public void ARolesPrivilegeOpensItsCommandToAStudent()
        {
            Admin();
            serf.Post("createStudent", "FirstName", "Ro", "LastName", "Le", "SerfName", u, "Password", "pw", "Token", "");
            string stu = Id("select UserID from Users where SerfName = '" + u + "'").ToString();
            serf.Post("createRole", "Title", u, "OwnerID", "1");
            string role = Id("select RoleID from RolesIndex where Title = '" + u + "'").ToString();
            // Fields replays the privilege page with one extra box ticked, the one the constant
            // names. The role is then assigned to the new student the same way.
            serf.Post("giveSpecificRolePrivileges", Fields(serf.Post("GiveSpecificRolePrivileges", "RoleID", role), "" + c.PRIVILEGE_LIST_STUDENTS, "Yes"));
            serf.Post("assignRolesToUser", Fields(serf.Post("AssignRolesToUser", "UserID", stu), role, "Yes"));
            // LogOn switches the shared session to the student, so ListStudents is reached through
            // the role alone.
            serf.LogOn(u, "pw");
            Assert.Contains("Serf Student Listing", serf.Get("ListStudents"));
            // the privilege withdrawn, the student's type decides again
            Admin();
            // Posting no boxes clears every privilege of the role, and the student is turned away
            // again.
            serf.Post("giveSpecificRolePrivileges", "RoleID", role);
            serf.LogOn(u, "pw");
            Assert.Contains("Access Denied", serf.Get("ListStudents"));
        }

        [Fact]
        public void APortalsDomainLeadsIntoItsCourse()
        {
            Student();
            string course = Id("select CourseID from Courses where Title = 'I13 Course'").ToString();
            Admin();
            Assert.Contains("Default.aspx?CreatePortal\"", serf.Get("PortalMenu"));
            // The portal is created with a domain without a port and then changed to one with a
            // port. The request below sends exactly that host name and port.
            string domain = u + ".example:8080";
            var page = serf.Get("CreatePortal");
            Assert.Contains("<option value='" + course + "'> I13 Course", page);
            Assert.Contains("The portal was created as you requested.", serf.Post("createPortal", Fields(page, "Title", u, "DomainName", "http://" + u + ".example", "OwnerID", "1", "CourseID", course)));
            string portal = Id("select PortalID from PortalIndex where Title = '" + u + "'").ToString();
            Assert.Contains("http://" + u + ".example", serf.Get("ListPortals"));
            page = serf.Post("reconfigureSpecificPortal", "PortalID", portal);
            Assert.Contains("reconfigured as you requested", serf.Post("reconfigurePortal", Fields(page, "DomainName", "http://" + domain)));
            // The shared session is logged out, and the visitor is a new client with no cookie, so
            // the portal alone has to place it in the course.
            serf.Get("LogOut");
            var visitor = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, SerfHost.Address + "?StudentOptions");
            // Setting Host makes the server see the portal's domain while the request still goes
            // to the test server's address.
            request.Headers.Host = domain;
            page = visitor.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("Serf Student Options", page);
            Assert.Contains("http://" + domain + "/Default.aspx?Syllabus", page);
            // The visit is stored with the portal's course, and a state row with a negative id
            // carries the same course.
            Assert.Equal(course, "" + Id("select CourseID from Visits where PortalID = " + portal));
            Assert.Equal(course, "" + Id("select Course from States where Type = 5 and ID < 0"));
            // a visitor whose state has expired comes in again as a visitor of the portal
            serf.Scalar("update States set DateTime = '0' where Type = 5 and ID < 0");
            request = new HttpRequestMessage(HttpMethod.Get, SerfHost.Address + "?StudentOptions");
            request.Headers.Host = domain;
            Assert.Contains("Serf Student Options", visitor.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
            // a Token of a visit the server never recorded makes a new visit, on any page and on the home page
            foreach (string command in new[] { "StudentOptions", "HomePage" })
            {
                request = new HttpRequestMessage(HttpMethod.Get, SerfHost.Address + "?" + command);
                request.Headers.Host = domain;
                // UseCookies = false lets the hand-written Cookie header go out as given, carrying
                // a token for which no state exists.
                request.Headers.Add("Cookie", "Token=-99999");
                new HttpClient(new HttpClientHandler { UseCookies = false }).SendAsync(request).Wait();
                // No state is created under the unknown token; the visit gets a new one instead.
                Assert.Null(serf.Scalar("select ID from States where ID = -99999"));
            }
            // The shared session was logged out earlier, so StudentOptions now shows the log-on
            // form.
            Assert.Contains("name=\"Password\"", serf.Get("StudentOptions"));
            Admin();
            Assert.Contains("Portal Deleted", serf.Post("deletePortal", "PortalID", portal));
            // Deleting blanks the portal's title and keeps the row, as with data sources.
            Assert.Equal("", serf.Scalar("select Title from PortalIndex where PortalID = " + portal));
        }

        [Fact]
        public void TicketOfficesAreKeptAndTicketsChecked()
        {
            Admin();
            Assert.Contains("Default.aspx?CreateTicketOffice\"", serf.Get("TicketingMenu"));
            Assert.Contains("Default.aspx?createTicketOffice\"", serf.Get("CreateTicketOffice"));
            Assert.Contains("The ticket office was created as you requested.", serf.Post("createTicketOffice", "Title", u, "OwnerID", "1"));
            Assert.Contains("already exists", serf.Post("createTicketOffice", "Title", u, "OwnerID", "1"));
            Assert.Contains("because of a blank", serf.Post("createTicketOffice", "Title", "", "OwnerID", "1"));
            string office = Id("select TicketOfficeID from TicketOfficeIndex where Title = '" + u + "'").ToString();
            // Creating an office also creates an item. Its category is checked here, and the
            // delete below removes that item while blanking the office's title.
            string item = Id("select ItemID from TicketOfficeIndex where TicketOfficeID = " + office).ToString();
            Assert.Equal(33, Id("select Category from ItemIndex where ItemID = " + item));
            Assert.Contains(u, serf.Get("ListTicketOffices"));
            var page = serf.Post("reconfigureSpecificTicketOffice", "TicketOfficeID", office);
            Assert.Contains("reconfigured as you requested", serf.Post("reconfigureTicketOffice", Fields(page, "Title", u + "X")));
            Assert.Contains("because of a blank", serf.Post("reconfigureTicketOffice", Fields(page, "Title", "")));
            Assert.Equal(u + "X", serf.Scalar("select Title from TicketOfficeIndex where TicketOfficeID = " + office));
            Assert.Contains("Ticket Office Deleted", serf.Post("deleteTicketOffice", "TicketOfficeID", office));
            Assert.Equal("", serf.Scalar("select Title from TicketOfficeIndex where TicketOfficeID = " + office));
            Assert.Null(serf.Scalar("select ItemID from ItemIndex where ItemID = " + item));
            // a ticket: the form, then each way the validation refuses it
            string ticket = "T13" + u.Substring(3);
            // The student is created with the ticket as Token, so the ticket already belongs to a
            // user by the time it is validated.
            serf.Post("createStudent", "FirstName", "Tia", "LastName", "Ket", "SerfName", u, "Password", "pw", "Token", ticket);
            serf.Get("LogOut");
            Assert.Contains("Default.aspx?TicketValidation", serf.Get("Ticket"));
            Assert.Contains("the Ticket form was incomplete", serf.Post("TicketValidation", "FirstName", "", "LastName", "Ket", "Ticket", ticket));
            Assert.Contains("is not a valid ticket", serf.Post("TicketValidation", "FirstName", "Tia", "LastName", "Ket", "Ticket", ticket + "Z"));
            Assert.Contains("First Name Does Not Match", serf.Post("TicketValidation", "FirstName", "Bob", "LastName", "Ket", "Ticket", ticket));
            // For "T13" + "3f9a0c" this gives "T13-3f-9a0c". It is still matched to the stored
            // ticket, since it is reported as used rather than invalid, unlike the ticket with Z
            // appended above.
            string hyphened = ticket.Substring(0, 3) + "-" + ticket.Substring(3, 2) + "-" + ticket.Substring(5);
            Assert.Contains("Ticket Already Used", serf.Post("TicketValidation", "FirstName", "Tia", "LastName", "Ket", "Ticket", hyphened));
        }
    }
}
