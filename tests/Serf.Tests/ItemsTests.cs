/*
 * Covers authoring in Serf's module and item editors: pools, items and their elements, diagnoses,
 * externally scored items, and item events made from the syllabus event menu. Each test first
 * makes a syllabus and a course of its own through Start or Course, with course terms and
 * instructor or student names made distinct by DateTime ticks. Tests then post editor forms whose
 * hidden fields come from Fields (module editor context) or Editor (item event). Assertions check
 * both the returned page text and the rows in PoolIndex, Pools, ItemIndex, Items, Diagnoses,
 * Events, Records and ItemResults. Lookups take max of an ID by title, since earlier runs leave
 * rows with the same titles.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Serf.Tests
{
    /// <summary>Test items, pools and diagnoses, authored from the module editor's links.</summary>
    [Collection("Serf")]
    public class ItemsTests
    {
        readonly SerfHost serf;
        public ItemsTests(SerfHost serf) { this.serf = serf; }

        /// <summary>Logs on as SerfAdmin in a new course on a syllabus of its own; returns the
        /// module editor's link context "0.{index}.0.{SyllabusID}" and the syllabus ID.</summary>
        string Start(out int syllabus)
        {
            // Every call creates another syllabus with the same title, so the lookup below takes
            // the highest ID.
            serf.LogOn("SerfAdmin", "Serf");
            serf.Post("createSyllabus", "OwnerID", "1", "Title", "I9 Syllabus");
            syllabus = Int("select max(SyllabusID) from Syllabi where Title = 'I9 Syllabus'");
            // The term from the clock's ticks modulo 10^10 makes each course distinct from those
            // of earlier tests and runs.
            Assert.Contains("you've been switched into it", serf.Post("createCourse", "Prefix", "I9", "Suffix", "1", "Section", "1",
                "Term", "T" + DateTime.Now.Ticks % 10000000000, "Title", "I9 Course", "Instructor", "1", "Roster", "0", "Syllabus", "" + syllabus,
                "Room", "0", "Calendar", "0", "Style", "1"));
            var module = serf.Get("EditModule>0.0." + syllabus);
            // The context is read from the first CreatePool link on the module editor page; when
            // there is no such link the result is an empty string.
            return Regex.Match(module, @"CreatePool(0\.\d+\.0\.\d+)").Groups[1].Value;
        }

        int Int(string sql) { return Convert.ToInt32(serf.Scalar(sql)); }

        /// <summary>The hidden fields ModuleID, EventID, SyllabusID (and Position, unless given)
        /// of the context, then more.</summary>
        static string[] Fields(string context, params string[] more)
        {
            // The context's parts are ModuleID, position, EventID and SyllabusID, in that order.
            var p = context.Split('.');
            // True only when "Position" stands at an even index of more, that is as a field name.
            // IndexOf gives -1 when it is absent, and -1 % 2 is -1, so the check is false.
            bool position = Array.IndexOf(more, "Position") % 2 == 0;
            // When more brings its own Position, room is left for only six context fields. The
            // Position pair copied next is then overwritten by more.
            var all = new string[(position ? 6 : 8) + more.Length];
            new[] { "ModuleID", p[0], "EventID", p[2], "SyllabusID", p[3], "Position", p[1] }.CopyTo(all, 0);
            Array.Copy(more, 0, all, position ? 6 : 8, more.Length);
            return all;
        }

        int NewPool(string context, string title)
        {
            // The editor page must answer, and max(PoolID) then picks this run's pool among
            // earlier ones with the same title.
            Assert.Contains("Editing a Pool", serf.Post("createPool", Fields(context, "Title", title)));
            return Int("select max(PoolID) from PoolIndex where Title = '" + title + "'");
        }

        [Fact]
        public void PoolIsCreatedFilledReorderedAndDeleted()
        {
            var ctx = Start(out int syl);
            Assert.Contains("name=\"Title\"", serf.Get("CreatePool" + ctx));
            Assert.Contains("A field was left blank on the pool creation form.", serf.Post("createPool", Fields(ctx, "Title", "")));
            int pool = NewPool(ctx, "I9 Pool A");
            // The suffix ".{ModuleID}.{position}.0.{SyllabusID}" that the pool and item links
            // append after their own numbers.
            var tail = "." + ctx.Split('.')[0] + "." + ctx.Split('.')[1] + ".0." + syl;
            Assert.Contains("I9 Pool A2", serf.Post("changePoolTitle", Fields(ctx, "Title", "I9 Pool A2", "PoolID", "" + pool, "PoolPosition", "0")));
            // two items made from the pool's insert form, then one inserted from the item menu
            Assert.Contains("create a new item", serf.Get("InsertPoolItem" + pool + ".1" + tail));
            // Two items are created straight into the pool, at positions 1 and 2.
            serf.Post("createItem", Fields(ctx, "Category", "13", "Title", "I9 Pool Item 1", "PoolID", "" + pool, "PoolPosition", "1"));
            serf.Post("createItem", Fields(ctx, "Category", "16", "Title", "I9 Pool Item 2", "PoolID", "" + pool, "PoolPosition", "2"));
            // The item at position 1 is then added to the pool again.
            int item1 = Int("select ItemID from Pools where PoolID = " + pool + " and Position = 1");
            // The insert carries weight 4, a limit of 1 minute 5 seconds and a shown comment box.
            // The page must report three items and describe those settings.
            var page = serf.Post("insertPoolItem", Fields(ctx, "ItemID", "" + item1, "Weight", "4", "Minutes", "1", "Seconds", "5", "CommentBox", "1", "PoolPos", "2", "PoolID", "" + pool));
            Assert.Contains("Pool " + pool + " holds 3 items", page);
            Assert.Contains("Weight 4 | Time limit 1 min 5 sec | Comment box shown", page);
            // the third item moves in front of the first, keeping its settings
            Assert.Contains("Move Pool Item", serf.Get("MovePoolItem" + pool + ".3" + tail));
            serf.Post("MovePoolItem", Fields(ctx, "Position", "3", "Slot", "1", "Block", "3", "ItemID", "" + item1, "PoolID", "" + pool, "PoolPosition", "3", "SyllabusPosition", ctx.Split('.')[1]));
            // The weight 4 given at insertion is found at position 1 after the move, so the pool
            // settings travel with the item.
            Assert.Equal(4, Int("select Weight from Pools where PoolID = " + pool + " and Position = 1"));
            Assert.Contains("I9 Pool Item 2", serf.Get("EditPoolAtItem2." + pool + tail));
            // Deleting the item at position 3 leaves two, as the returned page reports.
            Assert.Contains("Pool " + pool + " holds 2 items", serf.Get("DeletePoolItem" + pool + ".3" + tail));
            Assert.Contains("Editing a Pool", serf.Post("editPool", Fields(ctx, "PoolID", "" + pool)));
            Assert.Contains("I9 Pool A2", serf.Get("EditPool" + ctx));
            Assert.Contains("I9 Pool A2", serf.Get("DeletePool" + ctx));
            Assert.Contains("The pool has been deleted.", serf.Post("deletePool", Fields(ctx, "PoolID", "" + pool)));
            // Deleting the pool removes all of its Pools rows.
            Assert.Equal(0, Int("select count(*) from Pools where PoolID = " + pool));
            // The PoolIndex row stays, but its title is emptied.
            Assert.Equal("", serf.Scalar("select Title from PoolIndex where PoolID = " + pool));
        }

        [Fact]
        public void PoolItemIsInsertedWithItsMinutesLeftEmpty()
        {
            var ctx = Start(out int syl);
            int pool = NewPool(ctx, "I9 Pool C");
            serf.Post("createItem", Fields(ctx, "Category", "13", "Title", "I9 Pool Item 3", "PoolID", "" + pool, "PoolPosition", "1"));
            int item = Int("select ItemID from Pools where PoolID = " + pool + " and Position = 1");
            // Minutes is left empty while Seconds is 5; the inserted entry lands at position 2,
            // after the existing item.
            var page = serf.Post("insertPoolItem", Fields(ctx, "ItemID", "" + item, "Weight", "1", "Minutes", "", "Seconds", "5", "CommentBox", "0", "PoolPos", "1", "PoolID", "" + pool));
            Assert.Contains("Pool " + pool + " holds 2 items", page);
            // The empty minutes count as none, so the stored limit is just the 5 seconds.
            Assert.Equal(5, Int("select TimeLimit from Pools where PoolID = " + pool + " and Position = 2"));
        }

        [Fact]
        public void ItemIsCreatedItsElementsEditedMovedCopiedAndItIsDeleted()
        {
            var ctx = Start(out int syl);
            int pool = NewPool(ctx, "I9 Pool B");
            var tail = "." + ctx.Split('.')[0] + "." + ctx.Split('.')[1] + ".0." + syl;
            var form = serf.Get("CreateItem1." + pool + tail);
            Assert.Contains("Multiple choice question", form);
            // An empty title is refused before any item is created.
            Assert.Contains("A field was left blank on the item creation form.", serf.Post("createItem", Fields(ctx, "Category", "14", "Title", "", "PoolID", "" + pool, "PoolPosition", "1")));
            Assert.Contains("Editing a Multiple Choice Question", serf.Post("createItem", Fields(ctx, "Category", "14", "Title", "I9 MC", "PoolID", "" + pool, "PoolPosition", "1")));
            // The category 14 item opens the multiple choice editor, and max(ItemID) finds it
            // among earlier runs' items of the same title.
            int item = Int("select max(ItemID) from ItemIndex where Title = 'I9 MC'");
            Assert.Equal(14, Int("select Category from ItemIndex where ItemID = " + item));
            // Posts for one element of this item. Because "Position" is passed as a field name,
            // Fields drops the context's position and uses pos instead.
            string[] Element(string pos, params string[] more)
            {
                var f = Fields(ctx, "ItemID", "" + item, "Position", pos, "PoolID", "" + pool, "PoolPosition", "1", "ReturnPosition", ctx.Split('.')[1], "Shuffle", "0", "Wrongback", "");
                var all = new string[f.Length + more.Length];
                f.CopyTo(all, 0); more.CopyTo(all, f.Length);
                return all;
            }
            serf.Post("insertSpecificElement", Element("1", "Parameter", "1", "Text", "What is two and two?", "Feedback", ""));
            serf.Post("insertSpecificElement", Element("2", "Parameter", "8", "Text", "Four", "Feedback", "Right"));
            // The third element's page must name it a Distractor and offer the element edit
            // command.
            var page = serf.Post("insertSpecificElement", Element("3", "Parameter", "9", "Text", "Five", "Feedback", "No"));
            Assert.Contains("Distractor", page);
            Assert.Contains("Default.aspx?editElement", page);
            // An element with empty text is refused.
            Assert.Contains("Specific Element Not Inserted", serf.Post("insertSpecificElement", Element("4", "Parameter", "9", "Text", "", "Feedback", "")));
            serf.Post("editElement", Element("3", "Parameter", "9", "Text", "Three", "Feedback", "Nope"));
            Assert.Equal("Three", serf.Scalar("select Text from Items where ItemID = " + item + " and Position = 3"));
            // a text with an HTML error is refused and leaves the element, and the elements after an insert point, in place
            Assert.Contains("Element Not Inserted", serf.Post("editElement", Element("3", "Parameter", "9", "Text", "<table><tr><td>Three", "Feedback", "Nope")));
            Assert.Equal("Three", serf.Scalar("select Text from Items where ItemID = " + item + " and Position = 3"));
            Assert.Contains("Element Not Inserted", serf.Post("insertSpecificElement", Element("2", "Parameter", "9", "Text", "<table><tr><td>Six", "Feedback", "No")));
            Assert.Equal("Four", serf.Scalar("select Text from Items where ItemID = " + item + " and Position = 2"));
            // the distractor moves in front of the correct answer, then both are copied and pasted at the end
            var el = item + ".3.0." + syl + "." + pool + ".1." + ctx.Split('.')[0] + "." + ctx.Split('.')[1];
            Assert.Contains("Move Test Item Element", serf.Get("MoveElement" + el));
            // Moving element 3 to slot 2 must leave its parameter 9 at position 2.
            serf.Post("moveElement", Element("3", "Slot", "2", "Block", "3", "SyllabusPosition", ctx.Split('.')[1]));
            Assert.Equal(9, Int("select Parameter from Items where ItemID = " + item + " and Position = 2"));
            Assert.Contains("Copy Test Item Element", serf.Get("CopyElement" + el.Replace(item + ".3.", item + ".2.")));
            // The copy page must lead on to PasteElement.
            Assert.Contains("PasteElement", serf.Post("copyElement", Element("2", "Block", "3", "SyllabusPosition", ctx.Split('.')[1])));
            serf.Get("PasteElement" + el.Replace(item + ".3.", item + ".4.") + ".0");
            // Five rows: the three elements plus the two pasted copies, of which the last holds
            // "Four".
            Assert.Equal(5, Int("select count(*) from Items where ItemID = " + item));
            Assert.Equal("Four", serf.Scalar("select Text from Items where ItemID = " + item + " and Position = 5"));
            // a long text inserted in front of another long text leaves that one's text as it was
            string apples = string.Join(" ", System.Linq.Enumerable.Repeat("Apples grow on trees.", 15));
            string pears = string.Join(" ", System.Linq.Enumerable.Repeat("Pears grow on trees.", 15));
            serf.Post("insertSpecificElement", Element("6", "Parameter", "9", "Text", apples, "Feedback", "No"));
            // Inserting pears at position 6 pushes the apples element to 7, and the page must
            // still show both texts whole.
            page = serf.Post("insertSpecificElement", Element("6", "Parameter", "9", "Text", pears, "Feedback", "No"));
            Assert.Contains(apples, page);
            Assert.Contains(pears, page);
            // the item's title and its pool settings
            Assert.Contains("I9 MC2", serf.Post("ChangeItemEventParms", Element("", "Title", "I9 MC2", "Columns", "", "Weight", "3", "Minutes", "0", "Seconds", "9", "Days", "", "CommentBox", "0")));
            // 0 minutes and 9 seconds are stored as a limit of 9 for this item's pool entry.
            Assert.Equal(9, Int("select TimeLimit from Pools where PoolID = " + pool + " and ItemID = " + item));
            Assert.Contains("Delete an Item", serf.Get("DeleteItem>1." + pool + tail));
            var del = Fields(ctx, "ItemID", "" + item, "SyllabusPosition", ctx.Split('.')[1], "PoolID", "" + pool, "PoolPosition", "1");
            // Deletion is refused while the item still sits in the pool.
            Assert.Contains("Item Is In Use", serf.Post("DeleteItem", del));
            // Removing the item from position 1 of the pool lets the second delete succeed.
            serf.Get("DeletePoolItem" + pool + ".1" + tail);
            Assert.Contains("The item has been deleted.", serf.Post("DeleteItem", del));
            // The ItemIndex row stays with an empty title, as pools do.
            Assert.Equal("", serf.Scalar("select Title from ItemIndex where ItemID = " + item));
        }

        [Fact]
        public void SliderWithoutNotchesIsShownInTheEditor()
        {
            var ctx = Start(out int syl);
            int pool = NewPool(ctx, "I9 Pool E");
            serf.Post("createItem", Fields(ctx, "Category", "17", "Title", "I9 Slider", "PoolID", "" + pool, "PoolPosition", "1"));
            int item = Int("select max(ItemID) from ItemIndex where Title = 'I9 Slider'");
            // The element takes parameter 22 with the text "Cold" as the slider's first element.
            var page = serf.Post("insertSpecificElement", Fields(ctx, "ItemID", "" + item, "Position", "1", "PoolID", "" + pool, "PoolPosition", "1",
                "ReturnPosition", ctx.Split('.')[1], "Shuffle", "0", "Wrongback", "", "Parameter", "22", "Text", "Cold", "Feedback", ""));
            // The editor must render the slider without an error page and with its Slider link.
            Assert.DoesNotContain("Serf Error", page);
            Assert.Contains("Default.aspx?Slider1." + item + ".", page);
        }

        [Fact]
        public void DiagnosisIsCreatedEditedAndDeleted()
        {
            var ctx = Start(out int syl);
            Assert.Contains("Create a Diagnosis", serf.Get("CreateDiagnosis>" + ctx));
            Assert.Contains("A field was left blank on the diagnosis creation form.", serf.Post("CreateDiagnosis", Fields(ctx, "Title", "")));
            Assert.Contains("The diagnosis got created successfully.", serf.Post("CreateDiagnosis", Fields(ctx, "Title", "I9 Diagnosis",
                "TriggerWeight", "5", "DisplayTitle", "1", "Feedback", "Review chapter 1", "Format", "1", "DisplayBorder", "1")));
            int d = Int("select max(DiagnosisID) from Diagnoses where Title = 'I9 Diagnosis'");
            Assert.Contains("I9 Diagnosis", serf.Get("EditDiagnosis>" + ctx));
            var form = serf.Post("EditThisDiagnosis", Fields(ctx, "DiagnosisID", "" + d));
            Assert.Contains("Review chapter 1", form);
            // The edit form must preselect the trigger weight 5 the diagnosis was created with.
            Assert.Contains("<option value='5' selected", form);
            Assert.Contains("The diagnosis got modified successfully.", serf.Post("EditDiagnosis", Fields(ctx, "DiagnosisID", "" + d, "Title", "I9 Diagnosis B",
                "TriggerWeight", "7", "DisplayTitle", "0", "Feedback", "Review chapter 2", "Format", "3", "DisplayBorder", "0")));
            Assert.Equal(7, Int("select TriggerWeight from Diagnoses where DiagnosisID = " + d));
            // The posted Format is stored in the Formatting column.
            Assert.Equal(3, Int("select Formatting from Diagnoses where DiagnosisID = " + d));
            // a module on no syllabus leaves the SyllabusID field empty
            var none = ctx.Substring(0, ctx.LastIndexOf('.') + 1);
            Assert.Contains("I9 Diagnosis B", serf.Get("EditDiagnosis>" + none));
            Assert.Contains("Review chapter 2", serf.Post("EditThisDiagnosis", Fields(none, "DiagnosisID", "" + d)));
            Assert.Contains("The diagnosis got modified successfully.", serf.Post("EditDiagnosis", Fields(none, "DiagnosisID", "" + d, "Title", "I9 Diagnosis B",
                "TriggerWeight", "7", "DisplayTitle", "0", "Feedback", "Review chapter 2", "Format", "3", "DisplayBorder", "0")));
            Assert.Contains("I9 Diagnosis B", serf.Get("DeleteDiagnosis>" + none));
            // The delete page must list the diagnosis under both contexts.
            Assert.Contains("I9 Diagnosis B", serf.Get("DeleteDiagnosis>" + ctx));
            Assert.Contains("The diagnosis has been deleted.", serf.Post("DeleteDiagnosis", Fields(ctx, "DiagnosisID", "" + d)));
            Assert.Equal(0, Int("select count(*) from Diagnoses where DiagnosisID = " + d));
            Assert.Contains("The diagnosis got created successfully.", serf.Post("CreateDiagnosis", Fields(ctx, "Title", "I9 Diagnosis C",
                "TriggerWeight", "5", "DisplayTitle", "1", "Feedback", "Review chapter 3", "Format", "1", "DisplayBorder", "1")));
            // A diagnosis created under the full context can be deleted under the one with no
            // syllabus.
            Assert.Contains("The diagnosis has been deleted.", serf.Post("DeleteDiagnosis", Fields(none, "DiagnosisID", "" + Int("select max(DiagnosisID) from Diagnoses where Title = 'I9 Diagnosis C'"))));
        }

        [Fact]
        public void DiagnosisKeepsItsLongFeedbackOnAFailedEditAndOnlyItsRightfulEditorsChangeIt()
        {
            var ctx = Start(out int syl);
            // 17 characters of text plus 300 x's make a 317-character feedback.
            string feedback = "Review chapter 1 " + new string('x', 300);
            serf.Post("CreateDiagnosis", Fields(ctx, "Title", "I9 Long Diagnosis",
                "TriggerWeight", "5", "DisplayTitle", "1", "Feedback", feedback, "Format", "1", "DisplayBorder", "1"));
            int d = Int("select max(DiagnosisID) from Diagnoses where Title = 'I9 Long Diagnosis'");
            // an edit refused for its weight leaves the long feedback in place
            Assert.Contains("The diagnosis was not modified.", serf.Post("EditDiagnosis", Fields(ctx, "DiagnosisID", "" + d, "Title", "I9 Long Diagnosis",
                "TriggerWeight", "many", "DisplayTitle", "1", "Feedback", "Review chapter 2", "Format", "1", "DisplayBorder", "1")));
            Assert.Contains(feedback, serf.Post("EditThisDiagnosis", Fields(ctx, "DiagnosisID", "" + d)));
            // a diagnosis of an owner outside the course is not overwritten
            serf.Scalar("update Diagnoses set OwnerID = -9 where DiagnosisID = " + d);
            Assert.Contains("The diagnosis was not modified.", serf.Post("EditDiagnosis", Fields(ctx, "DiagnosisID", "" + d, "Title", "I9 Other Diagnosis",
                "TriggerWeight", "7", "DisplayTitle", "1", "Feedback", "Review chapter 2", "Format", "1", "DisplayBorder", "1")));
            Assert.Equal("I9 Long Diagnosis", serf.Scalar("select Title from Diagnoses where DiagnosisID = " + d));
            // an instructor who may not edit the syllabus creates no diagnosis
            string teach = "I9T" + DateTime.Now.Ticks % 100000000;
            serf.Post("createInstructor", "FirstName", "Tess", "LastName", "Nine", "SerfName", teach, "Password", "pw9", "Token", "");
            serf.LogOn(teach, "pw9");
            // Posted with SerfAdmin's context but under the new instructor's logon; no diagnosis
            // row may appear.
            serf.Post("CreateDiagnosis", Fields(ctx, "Title", "I9 Stranger Diagnosis",
                "TriggerWeight", "5", "DisplayTitle", "1", "Feedback", "Review", "Format", "1", "DisplayBorder", "1"));
            Assert.Equal(0, Int("select count(*) from Diagnoses where Title = 'I9 Stranger Diagnosis'"));
        }

        [Fact]
        public void ExternallyScoredItemHandsItsGradeAndFeedbackBack()
        {
            var ctx = Start(out int syl);
            // PoolID 0 makes the item stand outside any pool.
            serf.Post("createItem", Fields(ctx, "Category", "31", "Title", "I9 External", "PoolID", "0", "PoolPosition", "0"));
            int item = Int("select max(ItemID) from ItemIndex where Title = 'I9 External'");
            string page = null;
            // Each row gives a parameter, the element's text and its feedback; the feedback column
            // carries the return variable names "score", "fb" and "pk".
            string[][] elements = { new[] { "49", "ReturnAddress", "" }, new[] { "50", "Grade", "score" }, new[] { "51", "Feedback", "fb" }, new[] { "48", "Launch", "http://127.0.0.1:8080/ext" }, new[] { "53", "0", "pk" } };
            // The elements go in at positions 1 to 5, and only the page of the last insert is kept
            // for the checks below.
            for (int i = 0; i < elements.Length; i++)
                page = serf.Post("insertSpecificElement", Fields(ctx, "ItemID", "" + item, "Position", "" + (i + 1), "PoolID", "0", "PoolPosition", "0", "ReturnPosition", "0",
                    "Parameter", elements[i][0], "Text", elements[i][1], "Shuffle", "0", "Feedback", elements[i][2], "Wrongback", ""));
            // the launch form hands the external process its return address and variable names
            Assert.Contains("name=\"GradeReturn\" value=\"score\"", page);
            // Captures the query string after '?' in the return address, which is posted back to
            // Serf as a command.
            var address = Regex.Match(page, "name=\"ReturnAddress\" value=\"[^\"]*\\?([^\"]*)\"").Groups[1].Value;
            Assert.StartsWith("ReturnFromExternalItem" + item + ".0.", address);
            // Posts the grade and feedback under the variable names the elements set.
            page = serf.Post(address, "score", "85", "fb", "Well done");
            Assert.Contains("Return From Externally Graded Process", page);
            Assert.Matches("Grade:.*85", page);
            Assert.Contains("Well done", page);
            // a backpack return variable listed after the grade and feedback ones is shown as well
            Assert.Contains("The value \"Blue\" has been written into the backpack variable", serf.Post(address, "score", "85", "fb", "Well done", "pk", "Blue"));
        }

        /// <summary>A syllabus and a course of their own (with the given roster) that SerfAdmin,
        /// their instructor, is switched into; returns the syllabus ID.</summary>
        int Course(string title, string roster = "0")
        {
            // One term, taken from the clock's ticks modulo 10^10, is both the syllabus title
            // suffix and the course term. The lookup then finds this syllabus alone.
            serf.LogOn("SerfAdmin", "Serf");
            string term = "" + DateTime.Now.Ticks % 10000000000;
            serf.Post("createSyllabus", "OwnerID", "1", "Title", title + term);
            int syl = Int("select SyllabusID from Syllabi where Title = '" + title + term + "'");
            Assert.Contains("you've been switched into it", serf.Post("createCourse", "Prefix", "I9E", "Suffix", "1", "Section", "1", "Term", term,
                "Title", title, "Instructor", "1", "Roster", roster, "Syllabus", "" + syl, "Room", "0", "Calendar", "0", "Style", "1"));
            return syl;
        }

        /// <summary>Insert Syllabus Event menu -> createEvent with an item kind -> the editor of the
        /// new item; returns the event ID and the item ID.</summary>
        int[] ItemEvent(string category, string heading)
        {
            // The Insert Syllabus Event menu must offer createEvent before it is posted.
            Assert.Contains("Default.aspx?createEvent", serf.Get("InsertEvent-1"));
            var page = serf.Post("createEvent", "Category", category, "EventID", "-1");
            Assert.Contains(heading, page);
            // The event ID comes from the editor's hidden EventID field and the item ID from its
            // first "ItemID=" link; int.Parse throws if either is missing.
            return new[] { int.Parse(Regex.Match(page, "name=\"EventID\" value=\"(\\d+)\"").Groups[1].Value), int.Parse(Regex.Match(page, "ItemID=(\\d+)").Groups[1].Value) };
        }

        /// <summary>The item editor's forms (an element inserted, or the event's parameters) posted
        /// for an item event, with the editor's hidden fields.</summary>
        string Editor(string command, int[] ev, int syl, params string[] more)
        {
            // Room for the eight fixed field pairs; pool, pool position, module and return
            // position stay empty because the item belongs to an event, not a pool or module.
            var all = new string[16 + more.Length];
            new[] { "ItemID", "" + ev[1], "EventID", "" + ev[0], "SyllabusID", "" + syl, "PoolID", "", "PoolPosition", "", "ModuleID", "", "ReturnPosition", "", "Shuffle", "0" }.CopyTo(all, 0);
            more.CopyTo(all, 16);
            return serf.Post(command, all);
        }

        string Parms(int[] ev, int syl, string title, string weight, string days)
        {
            // Minutes and Seconds are left empty; Days becomes the event's Deadline, as the test's
            // Events check shows.
            return Editor("ChangeItemEventParms", ev, syl, "Title", title, "Columns", "1", "Weight", weight, "Minutes", "", "Seconds", "", "Days", days);
        }

        string Element(int[] ev, int syl, int position, string parameter, string text, string feedback)
        {
            return Editor("insertSpecificElement", ev, syl, "Position", "" + position, "Parameter", parameter, "Text", text, "Feedback", feedback, "Wrongback", "");
        }

        [Fact]
        public void ItemEventIsMadeFromTheInsertEventMenuAndEdited()
        {
            int syl = Course("I9 Event Syl");
            // A createEvent post without a Category is refused.
            Assert.Contains("no category was specified", serf.Post("createEvent", "EventID", "-1"));
            ItemEvent("30", "Editing a Custom Table");
            ItemEvent("33", "Editing a ticket office");
            var ev = ItemEvent("14", "Editing a Multiple Choice Question");
            // The event's Type is the item kind 14 and its Text holds the item's ID.
            Assert.Equal("14|" + ev[1], serf.Scalar("select Type || '|' || Text from Events where EventID = " + ev[0]));
            Assert.Equal(14, Int("select Category from ItemIndex where ItemID = " + ev[1]));
            Element(ev, syl, 1, "1", "I9 two and two?", "");
            Assert.Contains("Correct Answer", Element(ev, syl, 2, "8", "Four", "Yes"));
            Assert.Contains("I9 Event MC", Parms(ev, syl, "I9 Event MC", "5", "3"));
            // Weight 5 and Days 3 are stored as the event's Weight and Deadline.
            Assert.Equal("5|3", serf.Scalar("select Weight || '|' || Deadline from Events where EventID = " + ev[0]));
            Assert.Equal("I9 Event MC", serf.Scalar("select Title from ItemIndex where ItemID = " + ev[1]));
            var view = serf.Get("Syllabus");
            Assert.Contains("I9 two and two?", view);
            // The syllabus view shows the question and the event's weight of 5 points.
            Assert.Contains("This counts 5 points", view);
            Assert.Contains("Four", serf.Get("EditItem>" + ev[0] + "." + ev[1] + "." + syl));
            // a short answer: a wrong phrase that is absent leaves the next phrase checked from the answer's start
            var sa = ItemEvent("16", "Editing a Short Answer Question");
            Element(sa, syl, 1, "1", "I9 Name a city.", "");
            Element(sa, syl, 2, "21", "Copenhagen", "");
            Element(sa, syl, 3, "19", "Paris", "");
            Parms(sa, syl, "I9 Event SA", "0", "0");
            // Answers the short answer item through Judge, with the event's ID in Var2.
            string Answer(string text) => serf.Post("Judge", "Answer", text, "ItemID", "" + sa[1], "Purpose", "2", "Var1", "", "Var2", "" + sa[0], "Var3", "", "Var4", "", "Var5", "", "Var6", "");
            Answer("Paris");
            // The right answer "Paris" is recorded with a Result of 100.
            Assert.Equal("100|Paris", serf.Scalar("select Result || '|' || Response from ItemResults where ItemID = " + sa[1]));
            // an answer again whose HTML is refused leaves the earlier answer recorded
            Assert.Contains("HTML error", Answer("Paris <table>"));
            Assert.Equal("100|Paris", serf.Scalar("select Result || '|' || Response from ItemResults where ItemID = " + sa[1]));
        }

        [Fact]
        public void ItemEditorOffersTheContentElementsAndTheyDrawOnTheSyllabus()
        {
            int syl = Course("I9 Office Syl");
            var ev = ItemEvent("33", "Editing a ticket office");
            var page = Element(ev, syl, 1, "102", "I9 Register", "");
            // The ticket office editor offers the numbered content elements, among them 102 and
            // 158.
            Assert.Contains("<option value='102'> 102: Register Button", page);
            Assert.Contains("<option value='158'> 158: End If Block", page);
            Parms(ev, syl, "I9 Office", "0", "0");
            // The Register element shows its text as a value on the syllabus page.
            Assert.Contains("value=\"I9 Register\"", serf.Get("Syllabus"));
        }

        [Fact]
        public void EditIndexesLinkTitlesAndEventsToTheSyllabusEditor()
        {
            int syl = Course("I9 Index Syl");
            // A Category 2 event opens the title form, which posts insertEventTitle.
            Assert.Contains("Default.aspx?insertEventTitle", serf.Post("createEvent", "Category", "2", "EventID", "-1"));
            serf.Post("insertEventTitle", "Heading", "I9 Week One", "EventID", "-1", "Category", "2");
            var ev = ItemEvent("13", "Editing a True/false Question");
            Parms(ev, syl, "I9 Index TF", "1", "0");
            var brief = serf.Get("BriefEditIndex");
            Assert.Contains("Categories Index", brief);
            // The brief index lists titles only, each linked to its syllabus position.
            Assert.Contains("?EditSyllabus:0\">I9 Week One</a>", brief);
            Assert.DoesNotContain("I9 Index TF", brief);
            var detailed = serf.Get("DetailedEditIndex");
            Assert.Contains("Events Index", detailed);
            Assert.Contains("?EditSyllabus:0\">I9 Week One</a>", detailed);
            // The detailed index also lists the item event, at syllabus position 1.
            Assert.Contains("?EditSyllabus:1\">I9 Index TF</a>", detailed);
            // Position 1 of the syllabus editor links to the item editor with event, item and
            // syllabus.
            Assert.Contains("?EditItem>" + ev[0] + "." + ev[1] + "." + syl + "\"", serf.Get("EditSyllabus:1"));
        }

        [Fact]
        public void StudentLaunchesAnExternallyScoredEventAndItsResultIsRecorded()
        {
            // The clock's ticks modulo 10^8 give each run a distinct student and roster name.
            string stu = "I9X" + DateTime.Now.Ticks % 100000000;
            serf.LogOn("SerfAdmin", "Serf");
            serf.Post("createStudent", "FirstName", "Ext", "LastName", "Nine", "SerfName", stu, "Password", "pw9", "Token", "");
            serf.Post("createRoster", "OwnerID", "1", "Title", stu);
            string roster = "" + serf.Scalar("select RosterID from RosterIndex where Title = '" + stu + "'");
            int user = Int("select UserID from Users where SerfName = '" + stu + "'");
            Assert.Contains("Student Added to Roster", serf.Post("addStudentToRoster", "RosterID", roster, "UserID", "" + user));
            // The course uses the new roster, so the student sees its syllabus.
            int syl = Course("I9 Ext Syl", roster);
            var ev = ItemEvent("31", "Editing an externally graded object");
            Element(ev, syl, 1, "49", "ReturnAddress", "");
            Element(ev, syl, 2, "50", "Grade", "score");
            Element(ev, syl, 3, "51", "Feedback", "fb");
            Element(ev, syl, 4, "48", "Launch", "http://127.0.0.1:8080/ext");
            Parms(ev, syl, "I9 Ext Item", "10", "0");
            serf.LogOn(stu, "pw9");
            string page = serf.Get("Syllabus");
            Assert.Contains("You have not yet completed this externally scored process", page);
            // the launch form hands the external process the student's return address
            Assert.Contains("<form method=\"post\" action=\"http://127.0.0.1:8080/ext\">", page);
            var address = Regex.Match(page, "name=\"ReturnAddress\" value=\"[^\"]*\\?([^\"]*)\"").Groups[1].Value;
            // The return address carries the item, ".2.0.", the event ID and four -1 parts.
            Assert.Equal("ReturnFromExternalItem" + ev[1] + ".2.0." + ev[0] + ".-1.-1.-1.-1", address);
            // A score that is not a number is refused.
            Assert.Contains("could not be converted", serf.Post(address, "score", "lots", "fb", "x"));
            // Changing ".2.0." to ".5.0." is refused as an unknown return mode.
            Assert.Contains("External Return Mode Not Recognized", serf.Post(address.Replace(".2.0.", ".5.0."), "score", "50", "fb", "x"));
            // Neither refused return may leave a record.
            Assert.Equal(0, Int("select count(*) from Records where EventID = " + ev[0]));
            Assert.Contains("Well done", serf.Post(address, "score", "85", "fb", "Well done"));
            // The accepted return stores the score as the grade and the feedback as the answer.
            Assert.Equal("85|Well done", serf.Scalar("select Grade || '|' || Answer from Records where UserID = " + user + " and EventID = " + ev[0]));
            Assert.Equal(85, Int("select Result from ItemResults where UserID = " + user + " and ItemID = " + ev[1]));
            // A second return is refused and the first result stays, as the syllabus then shows.
            Assert.Contains("your previous answer is the one that counts", serf.Post(address, "score", "90", "fb", "Again"));
            page = serf.Get("Syllabus");
            Assert.Contains("returned the message: Well done", page);
            Assert.Contains("Your grade is 85", page);
        }
    }
}
