using System.Text.RegularExpressions;
using Xunit;

namespace Serf.Tests
{
    /// <summary>
    /// Exams, surveys, strands and diagnostics: authored by an instructor from the module menu,
    /// taken by a student, reviewed, inspected and analysed. Items and pools are made by the item
    /// editor; the course "I10 Course" with its syllabus and roster by the administrator's forms, and
    /// the syllabus events by the Insert Syllabus Event menu.
    /// </summary>
    [Collection("Serf")]
    public class ModulesTests
    {
        readonly SerfHost serf;
        public ModulesTests(SerfHost serf) { this.serf = serf; }

        int Id(string sql) { return System.Convert.ToInt32(serf.Scalar(sql)); }

        int Pool(string title) { return Id("select max(PoolID) from PoolIndex where Title = '" + title + "'"); }
        int Item(string title) { return Id("select max(ItemID) from ItemIndex where Title = '" + title + "'"); }
        // the syllabus of I10 Course, "course.syllabus" of the commands, and a module's syllabus event
        string Syl => "" + serf.Scalar("select SyllabusID from Syllabi where Title = 'I10 Syllabus'");
        string CS => serf.Scalar("select CourseID from Courses where Title = 'I10 Course'") + "." + Syl;
        int Ev(int module) { return Id("select EventID from Events where Heading = '" + module + "' and SyllabusID = " + Syl); }

        /// <summary>POSTs the fields after the item editor's context ModuleID 0, EventID 0, SyllabusID of I10 Course.</summary>
        string Form(string command, params object[] fields)
        {
            var all = new string[fields.Length + 6];
            new[] { "ModuleID", "0", "EventID", "0", "SyllabusID", Syl }.CopyTo(all, 0);
            for (int i = 0; i < fields.Length; i++) all[i + 6] = "" + fields[i];
            return serf.Post(command, all);
        }

        /// <summary>Creates an item of the category in the pool at the position (pool 0: none) with
        /// the elements (parameter, text ...) by the item editor's forms.</summary>
        int NewItem(int pool, int position, int category, string title, params string[] elements)
        {
            Form("createItem", "Position", 0, "Category", category, "Title", title, "PoolID", pool, "PoolPosition", position);
            int item = Item(title);
            for (int i = 0; i < elements.Length; i += 2)
                Form("insertSpecificElement", "Position", i / 2 + 1, "ItemID", item, "PoolID", pool, "PoolPosition", position, "ReturnPosition", 0,
                    "Shuffle", 0, "Wrongback", "", "Parameter", elements[i], "Text", elements[i + 1], "Feedback", "");
            return item;
        }

        /// <summary>Instructor i10teach and student i10stu (made by the forms), course "I10 Course"
        /// with syllabus and roster; made by the item editor: pool "I10 Pool" of two true/false items
        /// ("True" right, then "False", the second with a comment box), pool "I10 Frames" of two
        /// expository frames, pool "I10 Fill" of a fill-in item (Paris right) whose all-other-incorrects
        /// element weighs 2 toward diagnosis 0, and pool "I10 MC" of a multiple choice item (Four right).</summary>
        void Seed()
        {
            if (serf.Scalar("select PoolID from PoolIndex where Title = 'I10 MC'") != null) return;
            serf.Get("LogOut");
            serf.LogOn("SerfAdmin", "Serf");
            serf.Post("createInstructor", "FirstName", "Ian", "LastName", "Ten", "SerfName", "i10teach", "Password", "pw10", "Token", "");
            serf.Post("createStudent", "FirstName", "Ann", "LastName", "Ten", "SerfName", "i10stu", "Password", "pw10", "Token", "");
            string teach = "" + serf.Scalar("select UserID from Users where SerfName = 'i10teach'");
            if (serf.Scalar("select CourseID from Courses where Title = 'I10 Course'") == null)
            {
                serf.Post("createSyllabus", "OwnerID", teach, "Title", "I10 Syllabus");
                serf.Post("createRoster", "OwnerID", teach, "Title", "I10 Roster");
                string roster = "" + serf.Scalar("select RosterID from RosterIndex where Title = 'I10 Roster'");
                serf.Post("addStudentToRoster", "RosterID", roster, "UserID", "" + serf.Scalar("select UserID from Users where SerfName = 'i10stu'"));
                serf.Post("createCourse", "Prefix", "I10", "Suffix", "101", "Section", "1", "Term", "T", "Title", "I10 Course", "Instructor", teach,
                    "Roster", roster, "Syllabus", Syl, "Room", "0", "Calendar", "0", "Style", "1");
            }
            serf.Get("LogOut");
            serf.LogOn("i10teach", "pw10");
            Form("createPool", "Position", 0, "Title", "I10 Pool");
            int pool = Pool("I10 Pool");
            NewItem(pool, 1, 13, "I10 TF One", "1", "Is the sky blue?", "5", "True");
            int two = NewItem(0, 0, 13, "I10 TF Two", "1", "Is fire cold?", "5", "False");
            Form("insertPoolItem", "Position", 0, "ItemID", two, "Weight", 1, "Minutes", 0, "Seconds", 0, "CommentBox", 1, "PoolPos", 2, "PoolID", pool);
            Form("createPool", "Position", 0, "Title", "I10 Frames");
            NewItem(Pool("I10 Frames"), 1, 18, "I10 Frame One", "1", "Frame one text");
            NewItem(Pool("I10 Frames"), 2, 18, "I10 Frame Two", "1", "Frame two text");
            Form("createPool", "Position", 0, "Title", "I10 Fill");
            int fill = NewItem(Pool("I10 Fill"), 1, 15, "I10 Fill", "1", "Capital of France?", "12", "Paris", "14", "Other");
            Form("insertSpecificElement", "Position", 4, "ItemID", fill, "PoolID", Pool("I10 Fill"), "PoolPosition", 1, "ReturnPosition", 0,
                "Shuffle", 2, "Wrongback", "", "Parameter", 43, "Text", 3, "Feedback", 0);
            Form("createPool", "Position", 0, "Title", "I10 MC");
            NewItem(Pool("I10 MC"), 1, 14, "I10 MC", "1", "Two and two?", "8", "Four", "9", "Five", "9", "Three");
        }

        /// <summary>Creates a module of the kind from the module menu, adds a section on the pool
        /// (with the time limit in seconds, competency and changing settings) and names it; with
        /// bEvent, puts it on the syllabus by the Insert Syllabus Event menu. Returns its id.</summary>
        int Author(string kind, string title, bool bEvent = false, string pool = "I10 Pool", string seconds = "0", string competency = "1", string changing = "1")
        {
            Seed();
            serf.Get("LogOut");
            serf.LogOn("i10teach", "pw10");
            Assert.Contains("Default.aspx?Create" + kind + "\"", serf.Get("AuthorModuleMenu"));
            var page = serf.Get("Create" + kind);
            var add = Regex.Match(page, "InsertSection(\\d+)\\.2\\.-1\\." + Syl);
            Assert.True(add.Success, page);
            int module = int.Parse(add.Groups[1].Value);
            Assert.Contains("changeModuleSection2", serf.Get(add.Value));
            serf.Post("changeModuleSection2", "Title", "Part One", "Weight", "1", "PoolID", "" + Pool(pool), "Generation", "1",
                "Competency", competency, "Length", "0", "Criterion", "0", "Origin", "1", "Scoring", "1", "FeedbackMode", "1",
                "Hours", "0", "Minutes", "0", "Seconds", seconds, "Skipping", "1", "Changing", changing, "Foreward", "Answer all.",
                "Afterward", "Done.", "FailedLink", "http://", "PassedLink", "http://", "ModuleID", "" + module, "EventID", "-1", "SyllabusID", Syl);
            page = serf.Post("changeModuleSection1", "Title", title, "Mode", "2", "Weight", "10", "Criterion", "0", "Retries", "1",
                "Reviewing", "Yes", "Format", "0", "Triggering", "0", "DelayDays", "0", "AheadDays", "0", "StartHour", "-1",
                "StartMinute", "-1", "StopHour", "-1", "StopMinute", "-1", "ModuleID", "" + module, "EventID", "-1", "SyllabusID", Syl);
            Assert.Contains(title, page);
            if (!bEvent) return module;
            string category = "" + new[] { 19, 20, 28, 29 }[Id("select ModuleType from ModuleIndex where ModuleID = " + module) - 1];
            serf.Get("InsertEvent-1");
            Assert.Contains(title, serf.Post("createEvent", "Category", category, "EventID", "-1"));
            serf.Post("insertEventAssignment", "Category", category, "Heading", "" + module, "Text", "", "Format", "3", "Gallery", "0",
                "Columns", "1", "Weight", "10", "Days", "0", "EventID", "-1");
            return module;
        }

        /// <summary>A row of an item analysis table: the answer, its frequency and percent.</summary>
        static string Row(string answer, int n, int percent)
        {
            return answer + "</center></td>\\s*<td[^>]*><center>" + n + "</center></td>\\s*<td[^>]*><center>" + percent + "%";
        }

        /// <summary>The command of the page's link that begins with the word.</summary>
        static string Link(string page, string word) { return Regex.Match(page, "\\?(" + word + "[\\d.]+)").Groups[1].Value; }

        /// <summary>Logs the student on and begins the module with the command word.</summary>
        string Begin(string word, int module)
        {
            serf.Get("LogOut");
            serf.LogOn("i10stu", "pw10");
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "0");
            return serf.Get(word + "0." + module + "." + Ev(module) + "." + Syl);
        }

        /// <summary>Answers the item at the pool position as the item form posts it.</summary>
        string Judge(string answer, string item, int purpose, int position, string var4 = "", string pool = "I10 Pool")
        {
            return serf.Post("Judge", "Answer", answer, "ItemID", "" + Item(item), "Purpose", "" + purpose, "Var1", "" + Pool(pool),
                "Var2", "" + position, "Var3", "", "Var4", var4, "Var5", "", "Var6", "");
        }

        [Fact]
        public void InstructorAuthorsEachKindOfModuleAndDeletesOne()
        {
            int exam = Author("Exam", "I10 Authored Exam");
            Assert.Equal("I10 Authored Exam", serf.Scalar("select Title from ModuleIndex where ModuleID = " + exam));
            Assert.Equal(1, Id("select ModuleType from ModuleIndex where ModuleID = " + exam));
            Assert.Equal(Pool("I10 Pool"), Id("select PoolID from Modules where ModuleID = " + exam + " and Section = 2"));
            Assert.Equal("Part One", serf.Scalar("select Title from Modules where ModuleID = " + exam + " and Section = 2"));
            string[] kinds = { "Strand", "Survey", "Diagnostic" };
            for (int i = 0; i < 3; i++)
            {
                serf.Get("Create" + kinds[i]);
                Assert.Equal(i + 2, Id("select ModuleType from ModuleIndex where ModuleID = " + (exam + i + 1)));
            }
            // the menu lists the exam; its Edit button opens it; a second section moves in front
            var menu = serf.Get("AuthorModuleMenu");
            Assert.Contains("Exam " + exam + ": I10 Authored Exam", menu);
            Assert.Contains("Editing Exam", serf.Post("editModule", "ExamID", "" + exam, "StrandID", "0", "SurveyID", "0", "DiagnosticID", "0"));
            Assert.Contains("You did not choose a module to edit.", serf.Post("editModule", "ExamID", "0", "StrandID", "0", "SurveyID", "0", "DiagnosticID", "0"));
            serf.Get("InsertSection" + exam + ".3.-1." + Syl);
            Assert.Contains("Move Exam Section", serf.Get("MoveSection" + exam + ".3.-1." + Syl));
            serf.Post("MoveSection", "Slot", "2", "Block", "3", "ModuleID", "" + exam, "Position", "3", "EventID", "-1", "SyllabusID", Syl);
            Assert.Equal("New Section", serf.Scalar("select Title from Modules where ModuleID = " + exam + " and Section = 2"));
            Assert.Equal("Part One", serf.Scalar("select Title from Modules where ModuleID = " + exam + " and Section = 3"));
            // delete: the form, a missing choice, then the exam
            Assert.Contains("name=\"DeleteModuleID\"", serf.Get("DeleteExam>" + exam + ".4.-1." + Syl));
            Assert.Contains("Exam Not Deleted", serf.Post("deleteExam", "DeleteModuleID", "", "ReturnToModuleID", "", "EventID", "-1", "SyllabusID", Syl));
            Assert.Contains("The exam has been deleted.", serf.Post("deleteExam", "DeleteModuleID", "" + exam, "ReturnToModuleID", "" + exam, "EventID", "-1", "SyllabusID", Syl));
            Assert.Equal(0, Id("select count(*) from Modules where ModuleID = " + exam));
            // a student may not author
            serf.Get("LogOut");
            serf.LogOn("i10stu", "pw10");
            Assert.DoesNotContain("Editing Exam", serf.Get("CreateExam"));
        }

        [Fact]
        public void StudentTakesAnExamSkippingChangingAndCommentingAndTheScoreIsRecorded()
        {
            int exam = Author("Exam", "I10 Taken Exam", true);
            int ev = Ev(exam);
            Assert.Contains("Default.aspx?BeginNextSection", Begin("takeExam", exam));
            Assert.Contains("Default.aspx?AskNextItem", serf.Post("BeginNextSection"));
            var page = serf.Post("AskNextItem");
            Assert.Contains("Is the sky blue?", page);
            Assert.Contains("Default.aspx?SkipItem", page);
            // a skipped item counts as asked; it comes back once the others are answered
            Assert.Contains("Is fire cold?", serf.Get("SkipItem"));
            Assert.Equal("1", serf.Scalar("select Response from ItemResults where ParameterID = 25 and ModuleID = " + exam));
            Judge("True", "I10 TF Two", 4, 2);
            Assert.Contains("Is the sky blue?", serf.Post("AskNextItem"));
            Judge("True", "I10 TF One", 4, 1);
            // the review of the section lets an answer be changed before it is scored
            page = serf.Post("AskNextItem");
            Assert.Contains("Default.aspx?ConcludeReviewSection2", page);
            Assert.Contains("Default.aspx?ChangeAnswers", Judge("False", "I10 TF Two", 7, 2, "2"));
            Assert.Contains("Default.aspx?ConcludeReviewSection2", serf.Post("ChangeAnswers"));
            Assert.Contains("Default.aspx?BeginNextSection", serf.Post("ConcludeReviewSection2"));
            Assert.Equal(100, Id("select Score from ModuleResults where ModuleID = " + exam + " and Section = 1"));
            // the end screen offers a comment on the item whose pool shows a comment box
            Assert.Contains("Default.aspx?ModuleComment", serf.Post("BeginNextSection"));
            page = serf.Post("ModuleComment", "UserComment", "I10 too easy", "Section", "1", "Position", "2");
            Assert.Contains(">I10 too easy</textarea>", page);
            Assert.Single(Regex.Matches(page, "name=\"UserComment\""));
            Assert.Equal("I10 too easy", serf.Scalar("select UserComment from ItemResults where Position = 2 and ModuleID = " + exam));
            Assert.Equal("100", serf.Scalar("select Grade from Records where EventID = " + ev));
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "" + ev);
            Assert.Equal(0, Id("select count(*) from ModuleStatus where ModuleID = " + exam));
        }

        [Fact]
        public void CancelResumeBreakoutAndTimeoutFollowTheModuleStatus()
        {
            int exam = Author("Exam", "I10 Cancelled Exam", true);
            string take = "takeExam0." + exam + "." + Ev(exam) + "." + Syl;
            // an instructor takes the exam; resuming it before its first section resets it
            serf.Get(take);
            Assert.DoesNotContain("Serf Error", serf.Get("ResumeModule"));
            Assert.Equal(0, Id("select count(*) from ModuleStatus where ModuleID = " + exam));
            Assert.Contains("Default.aspx?BeginNextSection", serf.Get(take));
            // taken again, it must be resumed or cancelled; the cancel begins the new one
            var page = serf.Get(take);
            Assert.Contains("Default.aspx?ResumeModule", page);
            Assert.Contains("Default.aspx?CancelModule/" + take, page);
            Assert.Contains("Default.aspx?BeginNextSection", serf.Get("CancelModule/" + take));
            Assert.Equal(0, Id("select Phase from ModuleStatus where ModuleID = " + exam));
            // a student breaks out of a competency section, recorded with ParameterID 28
            int comp = Author("Exam", "I10 Competency Exam", true, competency: "2");
            Begin("takeExam", comp);
            serf.Post("BeginNextSection");
            Assert.Contains("Default.aspx?ExamBreakout", serf.Post("AskNextItem"));
            serf.Get("ExamBreakout");
            Assert.Equal(1, Id("select count(*) from ItemResults where ParameterID = 28 and ModuleID = " + comp));
            Assert.Equal(0, Id("select count(*) from ModuleStatus where ModuleID = " + comp));
            Assert.DoesNotContain("Serf Error", serf.Get("ExamBreakout"));
            // a section of one second runs out: the late answer and the unasked item score 0
            int timed = Author("Exam", "I10 Timed Exam", true, seconds: "1");
            Begin("takeExam", timed);
            serf.Post("BeginNextSection");
            serf.Post("AskNextItem");
            System.Threading.Thread.Sleep(1500);
            Assert.Contains("exceeded the time limit", Judge("True", "I10 TF One", 4, 1));
            Assert.Contains("Default.aspx?BeginNextSection", serf.Post("AskNextItem"));
            Assert.Equal(2, Id("select count(*) from ItemResults where Result = 0 and ModuleID = " + timed));
            Assert.Equal(0, Id("select Score from ModuleResults where ModuleID = " + timed));
            // the review asked for after the time ran out ends the section and shows no review
            int late = Author("Exam", "I10 Late Review Exam", true, seconds: "3");
            Begin("takeExam", late);
            serf.Post("BeginNextSection");
            serf.Post("AskNextItem");
            Judge("True", "I10 TF One", 4, 1);
            System.Threading.Thread.Sleep(3500);
            Assert.DoesNotContain("Default.aspx?ConcludeReviewSection2", serf.Post("ChangeAnswers"));
            Assert.Equal(5, Id("select Phase from ModuleStatus where ModuleID = " + late));
        }

        [Fact]
        public void ACompetencySectionWhoseItemsWeighNothingEnds()
        {
            // a competency section on a pool whose one item has weight 0 ends after its answer
            Seed();
            serf.Get("LogOut");
            serf.LogOn("i10teach", "pw10");
            Form("createPool", "Position", 0, "Title", "I10 Weightless");
            int item = NewItem(0, 0, 13, "I10 TF Weightless", "1", "Is ice cold?", "5", "True");
            Form("insertPoolItem", "Position", 0, "ItemID", item, "Weight", 0, "Minutes", 0, "Seconds", 0, "CommentBox", 0, "PoolPos", 1, "PoolID", Pool("I10 Weightless"));
            int exam = Author("Exam", "I10 Weightless Exam", true, "I10 Weightless", competency: "2");
            Begin("takeExam", exam);
            serf.Post("BeginNextSection");
            Assert.Contains("Is ice cold?", serf.Post("AskNextItem"));
            Judge("True", "I10 TF Weightless", 4, 1, "", "I10 Weightless");
            Assert.Contains("End of Section 1", serf.Post("AskNextItem"));
        }

        [Fact]
        public void ModuleButtonsWithNoModuleRunningShowTheSyllabus()
        {
            Seed();
            serf.Get("LogOut");
            serf.LogOn("i10stu", "pw10");
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "0");
            // Finish of an ended exam pressed again, and the other module buttons, find no module
            // and show the syllabus (its heading is Current Class while it has no events)
            foreach (var command in new[] { "BeginNextSection", "AskNextItem", "SkipItem", "ChangeAnswers" })
                Assert.Matches("&nbsp;(Course Syllabus|Current Class)&nbsp;", serf.Post(command));
        }

        [Fact]
        public void StudentTakesASurveyAStrandAndADiagnosticToTheirEndsAndTheyAreReviewedAndInspected()
        {
            // a survey ends on the syllabus with its grade; its review takes a changed answer
            int survey = Author("Survey", "I10 Survey", true, changing: "0");
            Assert.Contains("Default.aspx?AskNextItem", Begin("takeSurvey", survey));
            Assert.Contains("Is the sky blue?", serf.Post("AskNextItem"));
            Assert.Contains("Is fire cold?", Judge("True", "I10 TF One", 10, 1));
            Judge("True", "I10 TF Two", 10, 2);
            serf.Post("BeginNextSection");
            Assert.Equal(0, Id("select count(*) from ModuleStatus where ModuleID = " + survey));
            Assert.Equal("100", serf.Scalar("select Grade from Records where EventID = " + Ev(survey)));
            var review = serf.Get("reviewSurvey0." + survey + "." + Ev(survey) + "." + Syl);
            var fields = Regex.Matches(Regex.Match(review, "ChangeSurveyAnswer#" + Item("I10 TF Two") + "\"(.*?)</form>", RegexOptions.Singleline).Value, "hidden\" name=\"(\\w+)\" value=\"([^\"]*)\"");
            var post = new System.Collections.Generic.List<string> { "Answer", "False" };
            foreach (Match f in fields) { post.Add(f.Groups[1].Value); post.Add(f.Groups[2].Value); }
            Assert.Contains("ChangeSurveyAnswer", serf.Post("ChangeSurveyAnswer", post.ToArray()));
            Assert.Equal("False", serf.Scalar("select Response from ItemResults where Position = 2 and ModuleID = " + survey));
            // a strand of two frames: Next, Back to its beginning, Next through to its end screen
            int strand = Author("Strand", "I10 Strand", true, "I10 Frames", changing: "0");
            Begin("beginStrand", strand);
            var page = serf.Post("AskNextItem");
            Assert.Contains("Frame one text", page);
            page = serf.Get(Link(page, "StrandNext"));
            Assert.Contains("Frame two text", page);
            Assert.Contains("Default.aspx?AskNextItem", serf.Get(Link(page, "StrandBack")));
            page = serf.Get(Link(serf.Post("AskNextItem"), "StrandNext"));
            Assert.Contains("Default.aspx?BeginNextSection", serf.Get(Link(page, "StrandNext")));
            Assert.Contains("Default.aspx?ReturnFromModuleToSyllabus", serf.Post("BeginNextSection"));
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "" + Ev(strand));
            Assert.Contains("Frame two text", serf.Get("reviewStrand0." + strand + "." + Ev(strand) + "." + Syl));
            // a diagnostic to its end screen
            int diag = Author("Diagnostic", "I10 Diagnostic", true, changing: "0");
            Begin("beginDiagnostic", diag);
            serf.Post("AskNextItem");
            Judge("True", "I10 TF One", 11, 1);
            Judge("False", "I10 TF Two", 11, 2);
            Assert.Contains("Default.aspx?ReturnFromModuleToSyllabus", serf.Post("BeginNextSection"));
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "" + Ev(diag));
            Assert.Equal("100", serf.Scalar("select Grade from Records where EventID = " + Ev(diag)));
            Assert.Contains("Is fire cold?", serf.Get("reviewDiagnostic0." + diag + "." + Ev(diag) + "." + Syl));
            // a fill-in answer that matches nothing records its weight against the all-other-incorrects element
            int fillDiag = Author("Diagnostic", "I10 Fill Diagnostic", true, "I10 Fill", changing: "0");
            Begin("beginDiagnostic", fillDiag);
            serf.Post("AskNextItem");
            Judge("Rome", "I10 Fill", 11, 1, "", "I10 Fill");
            Assert.Equal("14|3|2", serf.Scalar("select ParameterID || '|' || ParameterPosition || '|' || Weight from DiagnosticResults where ModuleID = " + fillDiag));
            // the instructor's gradebook inspects them
            serf.Get("LogOut");
            serf.LogOn("i10teach", "pw10");
            Assert.Single(Regex.Matches(serf.Post("InspectSurvey", "EventID", "" + Ev(survey)), Row("False", 1, 100)));
            Assert.Contains("Diagnoses for Ann Ten", serf.Post("InspectDiagnostic", "EventID", "" + Ev(diag)));
            Assert.Contains("Frame two text", serf.Get("InspectStrand" + Id("select UserID from Users where SerfName = 'i10stu'") + "." + CS + "." + Ev(strand) + ".20>2"));
        }

        [Fact]
        public void ExamResultsAreReviewedInspectedAndAnalysedFromTheStoredAnswers()
        {
            int exam = Author("Exam", "I10 Analysed Exam", true, "I10 MC", changing: "0");
            int ev = Ev(exam);
            Begin("takeExam", exam);
            serf.Post("BeginNextSection");
            Assert.Contains("name=\"Answer\" value=\"1\"", serf.Post("AskNextItem"));
            Judge("1", "I10 MC", 4, 1, "", "I10 MC");
            serf.Post("AskNextItem");
            serf.Post("BeginNextSection");
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "" + ev);
            Assert.Equal("100", serf.Scalar("select Grade from Records where EventID = " + ev));
            Assert.Contains("Two and two?", serf.Get("reviewExam0." + exam + "." + ev + "." + Syl));
            serf.Get("LogOut");
            serf.LogOn("i10teach", "pw10");
            int stu = Id("select UserID from Users where SerfName = 'i10stu'");
            string rest = stu + "." + CS + "." + ev + ".19>2";
            Assert.Contains("Default.aspx?InspectExam" + rest, serf.Get("GradeEvent" + rest));
            var page = serf.Get("InspectExam" + rest);
            Assert.Contains("I10 Analysed Exam (Ann Ten)", page);
            Assert.Contains("Two and two?", page);
            Assert.Contains("boxcheck.gif", serf.Post("InspectTracking", "EventID", "" + ev));
            // the one answer was the right choice (Response 1, the element "Four"), none the two distractors
            foreach (var analysis in new[] { "ItemAnalysis1." + ev + ".19." + stu + "." + CS, "ItemAnalysis2." + ev + ".19." + CS })
            {
                page = serf.Get(analysis);
                Assert.Single(Regex.Matches(page, Row("Yes", 1, 100)));
                Assert.Equal(2, Regex.Matches(page, Row("No", 0, 0)).Count);
            }
        }

        [Fact]
        public void SliderAndImageMapAnswersAreAnalysedByNotchAndByArea()
        {
            Seed();
            serf.Get("LogOut");
            serf.LogOn("i10teach", "pw10");
            if (serf.Scalar("select PoolID from PoolIndex where Title = 'I10 Choices'") == null)
            {
                Form("createPool", "Position", 0, "Title", "I10 Choices");
                int pool = Pool("I10 Choices");
                // element (parameter, text, shuffle, alternate text) after the item's stem
                System.Action<int, int, string, string, int, string> add = (item, at, parameter, text, shuffle, alt) =>
                    Form("insertSpecificElement", "Position", at, "ItemID", item, "PoolID", pool, "PoolPosition", 0, "ReturnPosition", 0,
                        "Shuffle", shuffle, "Wrongback", alt, "Parameter", parameter, "Text", text, "Feedback", "");
                int slider = NewItem(pool, 1, 17, "I10 Slider", "1", "How warm is tea?", "22", "Cold");
                add(slider, 3, "23", "n", 0, "Icy");
                add(slider, 4, "23", "n", 1, "Hot");
                add(slider, 5, "23", "n", 0, "Boiling");
                int map = NewItem(pool, 2, 23, "I10 Map", "1", "Click the door.", "30", "house.gif");
                add(map, 3, "31", "0,0,10,10", 0, "Door");
                add(map, 4, "32", "10,10,20,20", 0, "Wall");
            }
            int exam = Author("Exam", "I10 Choices Exam", true, "I10 Choices", changing: "0");
            int ev = Ev(exam);
            Begin("takeExam", exam);
            serf.Post("BeginNextSection");
            // the student clicks the second notch, then the wall (the area at position 4)
            var page = serf.Post("AskNextItem");
            Assert.Contains("alt=\"Hot\"", page);
            serf.Get(Regex.Match(page, "\\?(Slider2[^\"]+)").Groups[1].Value);
            page = serf.Post("AskNextItem");
            serf.Get(Regex.Match(page, "href=\"(Area3[^\"]+)").Groups[1].Value);
            serf.Post("AskNextItem");
            serf.Post("BeginNextSection");
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "" + ev);
            Assert.Equal("2", serf.Scalar("select Response from ItemResults where ParameterID = 23 and ModuleID = " + exam));
            Assert.Equal("3", serf.Scalar("select Response from ItemResults where ParameterID = 32 and ModuleID = " + exam));
            Assert.Equal("50", serf.Scalar("select Grade from Records where EventID = " + ev));
            serf.Get("LogOut");
            serf.LogOn("i10teach", "pw10");
            string yes = "</center></td>\\s*<td[^>]*><center>Yes", no = "</center></td>\\s*<td[^>]*><center>No";
            // the student's grade form links to the analysis; the gradebook's takes no student
            string rest = Id("select UserID from Users where SerfName = 'i10stu'") + "." + CS + "." + ev + ".19>2";
            foreach (var analysis in new[] { Link(serf.Get("GradeEvent" + rest), "ItemAnalysis1"), "ItemAnalysis2." + ev + ".19." + CS })
            {
                page = serf.Get(analysis);
                Assert.Contains("Section 1: Part One", page);
                Assert.Single(Regex.Matches(page, Row("Hot" + yes, 1, 100)));
                Assert.Single(Regex.Matches(page, Row("Icy" + no, 0, 0)));
                Assert.Single(Regex.Matches(page, Row("Boiling" + no, 0, 0)));
                Assert.Single(Regex.Matches(page, Row("Door" + yes, 0, 0)));
                Assert.Single(Regex.Matches(page, Row("Wall" + no, 1, 100)));
            }
        }
    }
}
