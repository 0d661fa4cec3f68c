/*
 * Runs a live Serf site through its web commands as one instructor and two students, and checks
 * both the returned pages and the database rows behind them. The constructor seeds the users, the
 * course with its roster and each user's e-mail address only once per process, since the static
 * course field stays set after the first construction. Each test then logs on through As, which
 * also switches to the course, so every later serf call acts as whoever logged on last. Tag comes
 * from the clock once per process, so forum and mail titles differ from those of earlier runs
 * against the same database.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Serf.Tests
{
    /// <summary>Forums, topics and messages, e-mail and chat, as instructor I12Teach and students I12Ann, I12Bob.</summary>
    [Collection("Serf")]
    public class ForumsTests
    {
        readonly SerfHost serf;
        /// <summary>
        /// Hex of the tick count, read once when the type loads, so all tests in one run share it
        /// but a rerun on the same database gets new titles.
        /// </summary>
        static readonly string Tag = DateTime.Now.Ticks.ToString("x");
        /// <summary>
        /// Static so the IDs outlive the per-test instances; a positive course marks that seeding
        /// has already run in this process.
        /// </summary>
        static int ann, bob, course;

        public ForumsTests(SerfHost serf)
        {
            this.serf = serf;
            // Returning here skips the whole seeding and the e-mail registration below, so both
            // happen once per process.
            if (course > 0) return;
            // The users, and once per database the course "I12 Course" with its roster, through the
            // administrator's forms.
            serf.LogOn("SerfAdmin", "Serf");
            // User is idempotent: on a rerun the existing account is found and its UserID returned
            // without posting a second creation.
            int teach = User("createInstructor", "Tom", "I12Teach");
            ann = User("createStudent", "Ann", "I12Ann");
            bob = User("createStudent", "Bob", "I12Bob");
            // The course and its roster are made only once per database; later runs reuse them, so
            // the roster keeps Ann and Bob from the first run.
            if (Number("select count(*) from Courses where Title = 'I12 Course'") == 0)
            {
                serf.Post("createRoster", "OwnerID", "" + teach, "Title", "I12 Roster");
                // max picks the newest roster with this title in case several exist.
                int roster = Number("select max(RosterID) from RosterIndex where Title = 'I12 Roster'");
                foreach (int user in new[] { ann, bob })
                    serf.Post("addStudentToRoster", "RosterID", "" + roster, "UserID", "" + user);
                serf.Post("createCourse", "Prefix", "I12", "Suffix", "101", "Section", "1", "Term", "F26", "Title", "I12 Course", "Instructor", "" + teach,
                    "Roster", "" + roster, "Syllabus", "0", "Room", "0", "Calendar", "0", "Style", "1");
            }
            // Read on every first construction, so a course created by an earlier run is still
            // found.
            course = Number("select max(CourseID) from Courses where Title = 'I12 Course'");
            foreach (var name in new[] { "Tom", "Ann", "Bob" })
            {
                // The instructor's account is I12Teach while his address uses his first name,
                // giving i12tom@localhost, the sender the mail tests expect.
                As(name == "Tom" ? "I12Teach" : "I12" + name);
                Assert.Contains("E-mail Registered", serf.Post("registerEmail", "Email", "i12" + name.ToLower() + "@localhost"));
            }
        }

        int User(string command, string first, string name)
        {
            // The count check keeps a rerun from posting a duplicate user, whose creation would
            // not return the success text.
            if (Number("select count(*) from Users where SerfName = '" + name + "'") == 0)
                Assert.Contains("New User Created", serf.Post(command, "FirstName", first, "LastName", "Twelve", "SerfName", name, "Password", "pw12", "Token", ""));
            return Number("select UserID from Users where SerfName = '" + name + "'");
        }

        /// <summary>
        /// Convert.ToInt32 turns a null scalar into 0, so a lookup that finds no row yields 0
        /// instead of throwing.
        /// </summary>
        int Number(string sql) { return Convert.ToInt32(serf.Scalar(sql)); }

        void As(string name)
        {
            // All three users share the password pw12; the course switch is needed because forum
            // commands act on the current course.
            serf.LogOn(name, "pw12");
            serf.Get("switchCourse." + course);
        }

        int NewForum(string title)
        {
            // NewForum always logs on as the instructor, so its callers continue as I12Teach.
            As("I12Teach");
            Assert.Contains("New Forum Created", serf.Post("createForum", "Title", title));
            // Forum titles are unique within a course, so course and title together identify the
            // new row.
            return Number("select ForumID from ForumIndex where CourseID = " + course + " and Title = '" + title + "'");
        }

        [Fact]
        public void InstructorCreatesListsRenamesAndDeletesAForum()
        {
            As("I12Teach");
            Assert.Contains("?CreateForum\"", serf.Get("InstructorForumMenu"));
            Assert.Contains("?createForum\"", serf.Get("CreateForum"));
            Assert.Contains("A field was left blank on the forum creation form", serf.Post("createForum", "Title", ""));
            int id = NewForum("I12 Alpha " + Tag);
            Assert.Contains("?EnterForum." + id + "\">I12 Alpha " + Tag, serf.Get("EnterForums"));
            Assert.Contains("No one has written any messages", serf.Get("EnterForum." + id));

            Assert.Contains("<option value='" + id + "'", serf.Get("RenameForum"));
            Assert.Contains("value=\"I12 Alpha " + Tag + "\"", serf.Post("renameForumForm", "ForumID", "" + id));
            Assert.Contains("A field was left blank", serf.Post("renameForum", "ForumID", "" + id, "Title", ""));
            // A second forum is needed so that renaming it to the first one's title triggers the
            // uniqueness check.
            int other = NewForum("I12 Other " + Tag);
            Assert.Contains("Title Not Unique", serf.Post("renameForum", "ForumID", "" + other, "Title", "I12 Alpha " + Tag));
            Assert.Contains("Forum Renamed", serf.Post("renameForum", "ForumID", "" + id, "Title", "I12 Beta " + Tag));
            Assert.Equal("I12 Beta " + Tag, serf.Scalar("select Title from ForumIndex where ForumID = " + id));
            Assert.Contains("I12 Beta " + Tag + "</a>", serf.Get("EnterForums"));

            Assert.Contains("<option value='" + id + "'", serf.Get("DeleteForum"));
            Assert.Contains("The forum has been deleted", serf.Post("deleteForum", "ForumID", "" + id));
            Assert.Equal(0, Number("select count(*) from ForumIndex where ForumID = " + id));
            // Deleting a forum also removes its membership rows, not only its index row.
            Assert.Equal(0, Number("select count(*) from ForumMembers where ForumID = " + id));
            Assert.DoesNotContain("I12 Beta " + Tag, serf.Get("EnterForums"));
        }

        [Fact]
        public void AccessListAdmitsOnlyTheChosenStudents()
        {
            // NewForum leaves the instructor logged on, which the access pages below need.
            int id = NewForum("I12 Private " + Tag);
            Assert.Contains("<option value='" + id + "'", serf.Get("EditForumAccess"));
            var form = serf.Post("editForumAccess", "ForumID", "" + id);
            Assert.Contains("?ChangeForumAccess." + course + "." + id + "\"", form);
            Assert.Contains("name=\"ID" + bob + "\"", form);
            // Each student's choice is posted as a field named ID plus their UserID, with Yes or
            // No.
            Assert.Contains("Forum Access Changed Successfully", serf.Post("ChangeForumAccess." + course + "." + id,
                "AccessRadio", "Individuals", "ID" + ann, "Yes", "ID" + bob, "No"));
            // Only Ann, who was ticked Yes, gets an AccessCode 1 row for this forum.
            Assert.Equal(1, Number("select count(*) from ForumMembers where ForumID = " + id + " and AccessCode = 1 and Member = " + ann));
            Assert.Equal(0, Number("select count(*) from ForumMembers where ForumID = " + id + " and AccessCode = 2"));
            Assert.Contains("name=\"ID" + ann + "\" value=\"Yes\" checked", serf.Get("editForumAccess." + id));
            // an exclusion of the assistants, once unticked, is gone
            serf.Post("ChangeForumAccess." + course + "." + id, "AccessRadio", "Individuals", "DenyAssistants", "Yes", "ID" + ann, "Yes", "ID" + bob, "No");
            serf.Post("ChangeForumAccess." + course + "." + id, "AccessRadio", "Individuals", "ID" + ann, "Yes", "ID" + bob, "No");
            Assert.Equal(0, Number("select count(*) from ForumMembers where ForumID = " + id + " and AccessCode = 4"));

            As("I12Bob");
            Assert.DoesNotContain("I12 Private " + Tag, serf.Get("EnterForums"));
            Assert.Contains("Access to Forum Denied", serf.Get("EnterForum." + id));
            As("I12Ann");
            Assert.Contains("I12 Private " + Tag, serf.Get("EnterForums"));
            Assert.Contains("No one has written any messages", serf.Get("EnterForum." + id));
        }

        // After the heading of the page, first comes before second.
        static void InOrder(string page, string heading, string first, string second)
        {
            // If the heading is missing, IndexOf gives -1 and Math.Max keeps the whole page, so
            // the StartsWith check then fails unless the page happens to begin with it.
            page = page.Substring(Math.Max(0, page.IndexOf(heading)));
            Assert.StartsWith(heading, page);
            // first must sit at index 1 or later and before second; a missing first gives -1 and a
            // missing second makes the upper bound -2, and both fail. Example: first at 40 and
            // second at 90 pass, since 40 lies in 1 to 89.
            Assert.InRange(page.IndexOf(first), 1, page.IndexOf(second) - 1);
        }

        [Fact]
        public void TopicIsStartedAnsweredEditedIndexedAndDeleted()
        {
            int id = NewForum("I12 Topics " + Tag);
            // Forum and topic number; the first topic of a new forum is topic 1.
            string f = id + ".1";
            Assert.Contains("?createForumTopic\"", serf.Get("CreateForumTopic." + id));
            Assert.Contains("A field was left blank on the new topic form", serf.Post("createForumTopic", "Title", "", "Text", "x", "Format", "1", "ForumID", "" + id));
            // Sixty words make a text long enough to be stored across more than one ForumStrings
            // row, as checked below.
            string text = string.Join(" ", Enumerable.Range(0, 60).Select(i => "word" + i));
            Assert.Contains("word59", serf.Post("createForumTopic", "Title", "I12 Welcome", "Text", text, "Format", "1", "ForumID", "" + id));
            Assert.Equal("I12 Welcome", serf.Scalar("select Title from ForumContents where ForumID = " + id + " and Type = 1"));
            Assert.True(Number("select count(*) from ForumStrings where ForumID = " + id) > 1);

            As("I12Ann");
            Assert.Contains("?EnterForumTopic." + f + "\">I12 Welcome", serf.Get("EnterForum." + id));
            Assert.Contains("word59", serf.Get("EnterForumTopic." + f));
            Assert.Contains("?respondToForumTopic\"", serf.Get("RespondToForumTopic." + f));
            Assert.Contains("A field was left blank on the topic response form", serf.Post("respondToForumTopic", "Text", "", "Format", "1", "ForumID", "" + id, "TopicID", "1"));
            Assert.Contains("Hi Tom, Ann here", serf.Post("respondToForumTopic", "Text", "Hi Tom, Ann here", "Format", "1", "ForumID", "" + id, "TopicID", "1"));
            Assert.Equal(ann, Number("select UserID from ForumContents where ForumID = " + id + " and ResponseID = 1"));
            Assert.Contains(">Hi Tom, Ann here</textarea>", serf.Get("EditForumMessage." + f + ".1"));
            // Response 0 is the topic itself, written by the instructor, so Ann may not edit it.
            Assert.Contains("because you are not its author", serf.Get("EditForumMessage." + f + ".0"));
            Assert.Contains("Ann edited", serf.Post("editForumMessage", "Text", "Ann edited", "Format", "3", "ForumID", "" + id, "TopicID", "1", "ResponseID", "1"));
            Assert.Equal("Ann edited", serf.Scalar("select Text from ForumContents where ForumID = " + id + " and ResponseID = 1"));
            InOrder(serf.Get("ForumAuthorIndex." + id), "Sorted by Author", "I12Ann", "I12Teach");
            // The link to Ann's later response, ending in .1, must come before the bare topic
            // link, which ends in a quote.
            InOrder(serf.Get("ForumDateIndex"), "Sorted by Date", "EnterForumTopic." + f + ".1", "EnterForumTopic." + f + "\"");
            Assert.Contains("not authorized to delete topics", serf.Post("deleteForumTopic." + f));

            As("I12Teach");
            Assert.Contains("?deleteForumTopic." + f + "\"", serf.Get("DeleteForumTopic." + f));
            Assert.Contains("has been deleted, as you requested", serf.Post("deleteForumTopic." + f));
            // Deleting the topic removes both its messages and their stored strings.
            Assert.Equal(0, Number("select count(*) from ForumContents where ForumID = " + id));
            Assert.Equal(0, Number("select count(*) from ForumStrings where ForumID = " + id));
        }

        [Fact]
        public void TopicWithAMetafileNameEndedByNothingShowsASyntaxError()
        {
            int id = NewForum("I12 Metafile " + Tag);
            // The metafile name is followed directly by the end marker, and both the posted page
            // and a later view must report the syntax error.
            string text = string.Join(" ", Enumerable.Range(0, 60).Select(i => "word" + i)) + " Listen: @metafile=clip@endmetafile";
            Assert.Contains("Metafile syntax error:@metafile=clip@endmetafile", serf.Post("createForumTopic", "Title", "I12 Listen", "Text", text, "Format", "1", "ForumID", "" + id));
            Assert.Contains("Metafile syntax error:@metafile=clip@endmetafile", serf.Get("EnterForumTopic." + id + ".1"));
        }

        /// <summary>
        /// An empty array stands for a mail folder that has not been created yet.
        /// </summary>
        string[] Mail() { return Directory.Exists(serf.MailFolder) ? Directory.GetFiles(serf.MailFolder) : new string[0]; }

        [Fact]
        public void GroupMailReachesTheMailServer()
        {
            As("I12Teach");
            var grid = serf.Get("SendEmail");
            Assert.Contains("mailto:i12ann@localhost", grid);
            Assert.Contains("?EmailMoreThanOne\"", grid);
            Assert.Contains("name=\"i12bob@localhost\" value=\"Yes\">", serf.Get("EmailMoreThanOne"));
            // The snapshot lets Except isolate the files this post writes; Single then requires
            // exactly one new message.
            var before = Mail();
            Assert.Contains("e-mailed to 1 user.", serf.Post("emailGroup", "Subject", "I12 One " + Tag, "Body", "Hello <b>Ann</b>", "i12ann@localhost", "Yes"));
            var one = File.ReadAllText(Mail().Except(before).Single());
            Assert.Contains("From: <i12tom@localhost>", one);
            Assert.Contains("To: <i12ann@localhost>", one);
            Assert.Contains("Subject: I12 One " + Tag, one);
            Assert.Contains("Hello <b>Ann</b>", one);

            Assert.Contains("name=\"i12bob@localhost\" value=\"Yes\"checked", serf.Get("EmailEveryone"));
            before = Mail();
            // The outsider address, not a course member, is left out, so only three users are
            // mailed.
            Assert.Contains("e-mailed to 3 users.", serf.Post("emailGroup", "Subject", "I12 All " + Tag, "Body", "To all",
                "i12tom@localhost", "Yes", "i12ann@localhost", "Yes", "i12bob@localhost", "Yes", "outsider@example.com", "Yes"));
            // Each new file's To header is taken from its lines, trimmed of a trailing carriage
            // return and sorted, so the comparison does not depend on file order.
            var to = Mail().Except(before).Select(File.ReadAllText).Select(m => m.Split('\n').First(l => l.StartsWith("To:")).Trim()).OrderBy(t => t);
            Assert.Equal(new[] { "To: <i12ann@localhost>", "To: <i12bob@localhost>", "To: <i12tom@localhost>" }, to);
        }

        [Fact]
        public void MailNeedsSubjectBodyAndServer()
        {
            As("I12Teach");
            Assert.Contains("Email Element Missing", serf.Post("emailGroup", "Subject", "", "Body", "x", "i12ann@localhost", "Yes"));
            string cfg = Path.Combine(SerfHost.Root, "site", "serf.cfg");
            string saved = File.ReadAllText(cfg);
            var before = Mail();
            try
            {
                // Blanking smtpserver in the site's config file makes the post fail; the finally
                // block restores the saved text even when the assertion fails.
                File.WriteAllText(cfg, saved.Replace("smtpserver=127.0.0.1", "smtpserver="));
                Assert.Contains("SMTP Mail Server Undefined", serf.Post("emailGroup", "Subject", "I12 None", "Body", "x", "i12ann@localhost", "Yes"));
            }
            finally { File.WriteAllText(cfg, saved); }
            // Neither the blank-subject post nor the post without a server may have written any
            // mail.
            Assert.Empty(Mail().Except(before));
        }

        [Fact]
        public void ChatCommandWithNoChannelIsRefused()
        {
            As("I12Ann");
            // A plain Chat command carries no channel, and the site refuses it.
            Assert.Contains("Chatroom Command Invalid", serf.Get("Chat"));
        }
    }
}
