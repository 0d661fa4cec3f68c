using System.Text.RegularExpressions;
using Xunit;

namespace Serf.Tests
{
    /// <summary>
    /// Exams, surveys, strands and diagnostics: authored by an instructor from the module menu,
    /// taken by a student. The course, syllabus, roster, items and pool they rest on belong to
    /// other issues' forms, so they are written straight into the tables here (ids 9101 ...).
    /// </summary>
    [Collection("Serf")]
    public class ModulesTests
    {
        readonly SerfHost serf;
        public ModulesTests(SerfHost serf) { this.serf = serf; }

        int Id(string sql) { return System.Convert.ToInt32(serf.Scalar(sql)); }

        /// <summary>Instructor i10teach and student i10stu (made by the forms), course 9101 with
        /// syllabus and roster, a pool 9101 of two true/false items ("True" right, then "False").</summary>
        void Seed()
        {
            if (serf.Scalar("select UserID from Users where SerfName = 'i10stu'") != null) return;
            serf.Get("LogOut");
            serf.LogOn("SerfAdmin", "Serf");
            serf.Post("createInstructor", "FirstName", "Ian", "LastName", "Ten", "SerfName", "i10teach", "Password", "pw10", "Token", "");
            serf.Post("createStudent", "FirstName", "Ann", "LastName", "Ten", "SerfName", "i10stu", "Password", "pw10", "Token", "");
            int teach = Id("select UserID from Users where SerfName = 'i10teach'");
            int stu = Id("select UserID from Users where SerfName = 'i10stu'");
            foreach (var sql in new[] {
                "insert into Syllabi values (9101, " + teach + ", 'I10 Syllabus')",
                "insert into RosterIndex values (9101, " + teach + ", 'I10 Roster')",
                "insert into Rosters values (9101, " + stu + ")",
                "insert into Courses values (9101, 'I10', '101', '1', 'T', 'I10 Course', " + teach + ", 9101, 9101, 0, 1, 0)",
                "insert into ItemIndex values (9101, 13, " + teach + ", '0', 'I10 TF One')",
                "insert into Items values (9101, 1, 'Is the sky blue?', 1, 0, '', '')",
                "insert into Items values (9101, 5, 'True', 2, 0, '', '')",
                "insert into ItemIndex values (9102, 13, " + teach + ", '0', 'I10 TF Two')",
                "insert into Items values (9102, 1, 'Is fire cold?', 1, 0, '', '')",
                "insert into Items values (9102, 5, 'False', 2, 0, '', '')",
                "insert into PoolIndex values (9101, " + teach + ", '0', 'I10 Pool')",
                "insert into Pools values (9101, 9101, 1, 1, 0, 0)",
                "insert into Pools values (9101, 9102, 2, 1, 0, 0)" })
                serf.Scalar(sql);
        }

        /// <summary>Creates a module of the kind from the module menu, adds a section on pool 9101
        /// and names it; returns its id.</summary>
        int Author(string kind, string title)
        {
            Seed();
            serf.Get("LogOut");
            serf.LogOn("i10teach", "pw10");
            Assert.Contains("Default.aspx?Create" + kind + "\"", serf.Get("AuthorModuleMenu"));
            var page = serf.Get("Create" + kind);
            var add = Regex.Match(page, "InsertSection(\\d+)\\.2\\.-1\\.9101");
            Assert.True(add.Success, page);
            int module = int.Parse(add.Groups[1].Value);
            Assert.Contains("changeModuleSection2", serf.Get(add.Value));
            serf.Post("changeModuleSection2", "Title", "Part One", "Weight", "1", "PoolID", "9101", "Generation", "1",
                "Competency", "1", "Length", "0", "Criterion", "0", "Origin", "1", "Scoring", "1", "FeedbackMode", "1",
                "Hours", "0", "Minutes", "0", "Seconds", "0", "Skipping", "1", "Changing", "1", "Foreward", "Answer all.",
                "Afterward", "Done.", "FailedLink", "http://", "PassedLink", "http://", "ModuleID", "" + module, "EventID", "-1", "SyllabusID", "9101");
            page = serf.Post("changeModuleSection1", "Title", title, "Mode", "2", "Weight", "10", "Criterion", "0", "Retries", "1",
                "Reviewing", "Yes", "Format", "0", "Triggering", "0", "DelayDays", "0", "AheadDays", "0", "StartHour", "-1",
                "StartMinute", "-1", "StopHour", "-1", "StopMinute", "-1", "ModuleID", "" + module, "EventID", "-1", "SyllabusID", "9101");
            Assert.Contains(title, page);
            return module;
        }

        [Fact]
        public void InstructorAuthorsEachKindOfModuleAndDeletesOne()
        {
            int exam = Author("Exam", "I10 Authored Exam");
            Assert.Equal("I10 Authored Exam", serf.Scalar("select Title from ModuleIndex where ModuleID = " + exam));
            Assert.Equal(1, Id("select ModuleType from ModuleIndex where ModuleID = " + exam));
            Assert.Equal(9101, Id("select PoolID from Modules where ModuleID = " + exam + " and Section = 2"));
            Assert.Equal("Part One", serf.Scalar("select Title from Modules where ModuleID = " + exam + " and Section = 2"));
            string[] kinds = { "Strand", "Survey", "Diagnostic" };
            for (int i = 0; i < 3; i++)
            {
                serf.Get("Create" + kinds[i]);
                Assert.Equal(i + 2, Id("select ModuleType from ModuleIndex where ModuleID = (select max(ModuleID) from ModuleIndex)"));
            }
            // the menu lists the exam; its Edit button opens it; a second section moves in front
            var menu = serf.Get("AuthorModuleMenu");
            Assert.Contains("Exam " + exam + ": I10 Authored Exam", menu);
            Assert.Contains("Editing Exam", serf.Post("editModule", "ExamID", "" + exam, "StrandID", "0", "SurveyID", "0", "DiagnosticID", "0"));
            Assert.Contains("You did not choose a module to edit.", serf.Post("editModule", "ExamID", "0", "StrandID", "0", "SurveyID", "0", "DiagnosticID", "0"));
            serf.Get("InsertSection" + exam + ".3.-1.9101");
            Assert.Contains("Move Exam Section", serf.Get("MoveSection" + exam + ".3.-1.9101"));
            serf.Post("MoveSection", "Slot", "2", "Block", "3", "ModuleID", "" + exam, "Position", "3", "EventID", "-1", "SyllabusID", "9101");
            Assert.Equal("New Section", serf.Scalar("select Title from Modules where ModuleID = " + exam + " and Section = 2"));
            Assert.Equal("Part One", serf.Scalar("select Title from Modules where ModuleID = " + exam + " and Section = 3"));
            // delete: the form, a missing choice, then the exam
            Assert.Contains("name=\"DeleteModuleID\"", serf.Get("DeleteExam>" + exam + ".4.-1.9101"));
            Assert.Contains("Exam Not Deleted", serf.Post("deleteExam", "DeleteModuleID", "", "ReturnToModuleID", "", "EventID", "-1", "SyllabusID", "9101"));
            Assert.Contains("The exam has been deleted.", serf.Post("deleteExam", "DeleteModuleID", "" + exam, "ReturnToModuleID", "" + exam, "EventID", "-1", "SyllabusID", "9101"));
            Assert.Equal(0, Id("select count(*) from Modules where ModuleID = " + exam));
            // a student may not author
            serf.Get("LogOut");
            serf.LogOn("i10stu", "pw10");
            Assert.DoesNotContain("Editing Exam", serf.Get("CreateExam"));
        }

        [Fact]
        public void StudentTakesAnExamSkippingAnItemAndTheScoreIsRecorded()
        {
            int exam = Author("Exam", "I10 Taken Exam");
            int ev = 91000 + exam;
            serf.Scalar("insert into Events values (" + ev + ", 9101, 0, 19, '" + exam + "', 1, 10, 0, 1, 1, 0, 'I10 exam')");
            serf.Get("LogOut");
            serf.LogOn("i10stu", "pw10");
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "0");
            string take = "takeExam0." + exam + "." + ev + ".9101";
            Assert.Contains("Default.aspx?BeginNextSection", serf.Get(take));
            Assert.Contains("Default.aspx?AskNextItem", serf.Post("BeginNextSection"));
            var page = serf.Post("AskNextItem");
            Assert.Contains("Is the sky blue?", page);
            Assert.Contains("Default.aspx?SkipItem", page);
            // a skipped item counts as asked; it comes back once the others are answered
            Assert.Contains("Is fire cold?", serf.Get("SkipItem"));
            Assert.Equal("1", serf.Scalar("select Response from ItemResults where ItemID = 9101 and ParameterID = 25 and ModuleID = " + exam));
            serf.Post("Judge", "Answer", "True", "ItemID", "9102", "Purpose", "4", "Var1", "9101", "Var2", "2", "Var3", "", "Var4", "", "Var5", "", "Var6", "");
            Assert.Contains("Is the sky blue?", serf.Post("AskNextItem"));
            serf.Post("Judge", "Answer", "True", "ItemID", "9101", "Purpose", "4", "Var1", "9101", "Var2", "1", "Var3", "", "Var4", "", "Var5", "", "Var6", "");
            // the review of the section lets the answer be changed before it is scored
            Assert.Contains("Default.aspx?ConcludeReviewSection", serf.Post("AskNextItem"));
            Assert.Contains("Default.aspx?BeginNextSection", serf.Post("ConcludeReviewSection"));
            Assert.Equal(50, Id("select Score from ModuleResults where ModuleID = " + exam + " and Section = 1"));
            Assert.Contains("Default.aspx?ReturnFromModuleToSyllabus", serf.Post("BeginNextSection"));
            Assert.Equal("50", serf.Scalar("select Grade from Records where EventID = " + ev));
            serf.Post("ReturnFromModuleToSyllabus", "EventID", "" + ev);
            Assert.Equal(0, Id("select count(*) from ModuleStatus where ModuleID = " + exam));
        }
    }
}
