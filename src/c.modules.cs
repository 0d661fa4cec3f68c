namespace Serf
{
    public partial class c
    {
        // <summary>
        // Keys of the running module in userHash, as Exam.3.cs reads them with userHash[c.X].
        // They are the names under which fillHashWithModuleParameters and
        // fillHashWithModuleStatusValues (Exam.cs) store the module settings and the learner's
        // ModuleStatus row, and which the other Exam files read as literals ("ModuleID", ...).
        // </summary>

        public static string MODULE_ID = "ModuleID";
        public static string MODULE_TYPE = "ModuleType";
        public static string MODULE_TITLE = "ModuleTitle";
        public static string MODULE_MODE = "ModuleMode";
        public static string MODULE_CRITERION = "ModuleCriterion";
        public static string MODULE_REVIEWING = "ModuleReviewing";
        public static string MODULE_SECTION_COUNT = "ModuleSectionCount";
        public static string MODULE_PHASE = "ModulePhase";
        public static string MODULE_SECTION = "ModuleSection";
        public static string MODULE_ITEM = "ModuleItem";
        public static string MODULE_TRY = "ModuleTry";
        public static string MODULE_ROUND = "ModuleRound";
        public static string MODULE_EVENT_ID = "ModuleEventID";

        // <summary>
        // Keys of the current section in userHash, as fillHashWithModuleSectionParameters
        // (Exam.cs) stores them from the section's Modules row and its pool.
        // </summary>

        public static string SECTION_POOL_ID = "SectionPoolID";
        public static string SECTION_GENERATION = "SectionGeneration";
        public static string SECTION_LENGTH = "SectionLength";
        public static string SECTION_COMPETENCY = "SectionCompetency";
        public static string SECTION_ORIGIN = "SectionOrigin";
        public static string SECTION_SCORING = "SectionScoring";
        public static string SECTION_FEEDBACK_MODE = "SectionFeedbackMode";
        public static string SECTION_SKIPPING = "SectionSkipping";
        public static string SECTION_CHANGING = "SectionChanging";
        public static string SECTION_ITEMS_NON_PRESENTING = "SectionItemsNonPresenting";
        public static string POOL_SIZE = "PoolSize";

        // <summary>
        // Keys of the visitor in userHash: user ID, current syllabus and current course, the
        // names every file reads as userHash["ID"], userHash["Syllabus"], userHash["Course"].
        // </summary>

        public static string ID = "ID";
        public static string SYLLABUS = "Syllabus";
        public static string COURSE = "Course";

        // <summary>
        // Flags that Exam.6.cs passes to the HTML writers, all of them bool parameters:
        // INCLUDE_NO_ICON and NO_WARNING_ICON are AppendHtmlHeading's bCenter and bReverse, NO_ICON
        // is BeginHtmlGenericFieldFrame's bCenter, PLAY_SOUND is AppendHtmlText's bCenter,
        // NO_SOUND_TRIGGER is ConcludeHtmlGenericFieldFrame's bCenter, and
        // FORMAT_BUTTON_ARRAY_TABLE is AppendHtmlOptionsForUserTypeAndLevel's
        // bWhetherToPrintDivider. The values are the ones the other message frames pass there:
        // heading (true, false, 2), frame true, text true, conclusion true, options true.
        // </summary>

        public static bool INCLUDE_NO_ICON = true;
        public static bool NO_WARNING_ICON = false;
        public static bool NO_ICON = true;
        public static bool PLAY_SOUND = true;
        public static bool NO_SOUND_TRIGGER = true;
        public static bool FORMAT_BUTTON_ARRAY_TABLE = true;
    }
}
