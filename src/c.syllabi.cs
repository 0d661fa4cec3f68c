using System;

namespace Serf
{
    public partial class c
    {
        /// <summary>
        /// CONSTANTS FOR DIFFERENT KINDS OF SYLLABUS EVENTS
        /// The event type stored in the Type column of the Events table and held in each
        /// syllabus's EventTypeArrayList. The values are the option values of the "Insert
        /// Syllabus Event" menu (createEvent) and the numbers the syllabus pages compare with.
        /// Titles (2, 4, 7) start a class, generic or preamble cluster; the items after a
        /// title belong to its cluster.
        /// The three title codes are const because Syllabus.5.cs uses them as case labels.
        /// </summary>

        // <summary>
        // EVENT_CLASS_SESSION_ITEM
        // Textual content within the current cluster ("Edit a Class Item").
        // </summary>

        public static int EVENT_CLASS_SESSION_ITEM = 1;

        // <summary>
        // EVENT_CLASS_SESSION_TITLE
        // Class title: starts a new class cluster, numbered and matched with the Nth schoolday
        // of the calendar.
        // </summary>

        public const int EVENT_CLASS_SESSION_TITLE = 2;

        // <summary>
        // EVENT_GENERIC_ITEM
        // Generic item.
        // </summary>

        public static int EVENT_GENERIC_ITEM = 3;

        // <summary>
        // EVENT_GENERIC_TITLE
        // Generic title: starts a new generic (topic) cluster.
        // </summary>

        public const int EVENT_GENERIC_TITLE = 4;

        // <summary>
        // EVENT_WEBFOLIO_ITEM
        // Web portfolio assignment.
        // </summary>

        public static int EVENT_WEBFOLIO_ITEM = 5;

        // <summary>
        // EVENT_META_ITEM
        // Preamble item.
        // </summary>

        public static int EVENT_META_ITEM = 6;

        // <summary>
        // EVENT_META_TITLE
        // Preamble title: starts a new preamble cluster.
        // </summary>

        public const int EVENT_META_TITLE = 7;

        // <summary>
        // EVENT_OBSERVATIONAL_ITEM
        // Observational assignment.
        // </summary>

        public static int EVENT_OBSERVATIONAL_ITEM = 8;

        // <summary>
        // EVENT_WEBQUERY_ITEM
        // Web query assignment.
        // </summary>

        public static int EVENT_WEBQUERY_ITEM = 9;

        // <summary>
        // EVENT_GRAPHIC_ITEM, EVENT_MOVIE_ITEM, EVENT_SOUND_ITEM
        // Multimedia graphic, movie and sound (content with an icon and a link).
        // </summary>

        public static int EVENT_GRAPHIC_ITEM = 10;
        public static int EVENT_MOVIE_ITEM = 11;
        public static int EVENT_SOUND_ITEM = 12;

        // <summary>
        // EVENT_TRUE_FALSE_ITEM ... EVENT_EXPOSITORY_ITEM
        // Question items: true/false, multiple choice, fill-in-the-blank, short answer,
        // slider (Likert scale) and expository (essay).
        // </summary>

        public static int EVENT_TRUE_FALSE_ITEM = 13;
        public static int EVENT_MULTIPLE_CHOICE_ITEM = 14;
        public static int EVENT_FILL_IN_ITEM = 15;
        public static int EVENT_SHORT_ANSWER_ITEM = 16;
        public static int EVENT_SLIDER_ITEM = 17;
        public static int EVENT_EXPOSITORY_ITEM = 18;

        // <summary>
        // EVENT_EXAM_ITEM, EVENT_STRAND_ITEM
        // Examination (launches a test) and strand (launches a tutorial module). The event
        // text holds the module.
        // </summary>

        public static int EVENT_EXAM_ITEM = 19;
        public static int EVENT_STRAND_ITEM = 20;

        // <summary>
        // EVENT_WEBSITE_ITEM
        // Multimedia Web site.
        // </summary>

        public static int EVENT_WEBSITE_ITEM = 21;

        // <summary>
        // EVENT_FILE_ITEM
        // Submit file assignment (offered only when bAllowSubmitFileAssignments is true).
        // </summary>

        public static int EVENT_FILE_ITEM = 22;

        // <summary>
        // EVENT_IMAGEMAP_ITEM
        // Image map question.
        // </summary>

        public static int EVENT_IMAGEMAP_ITEM = 23;

        // <summary>
        // EVENT_CONTROLPANEL_ITEM ... EVENT_TRAILER_ITEM
        // Layout items that replace or augment the default control panel, menu bar, banner
        // and trailer. They always fill the screen.
        // </summary>

        public static int EVENT_CONTROLPANEL_ITEM = 24;
        public static int EVENT_MENUBAR_ITEM = 25;
        public static int EVENT_BANNER_ITEM = 26;
        public static int EVENT_TRAILER_ITEM = 27;

        // <summary>
        // EVENT_SURVEY_ITEM, EVENT_DIAGNOSTIC_ITEM
        // Survey (administers a questionnaire) and diagnostic (launches a self-assessment).
        // </summary>

        public static int EVENT_SURVEY_ITEM = 28;
        public static int EVENT_DIAGNOSTIC_ITEM = 29;

        // <summary>
        // EVENT_CUSTOM_TABLE_ITEM
        // Table (content with a customizable screen layout).
        // </summary>

        public static int EVENT_CUSTOM_TABLE_ITEM = 30;

        // <summary>
        // EVENT_EXTERN_SCORED_OBJECT_ITEM, EVENT_UNGDD_EXTERN_PROCESS_ITEM
        // Externally scored object (launches an externally graded process) and ungraded
        // external process (does not return a score).
        // </summary>

        public static int EVENT_EXTERN_SCORED_OBJECT_ITEM = 31;
        public static int EVENT_UNGDD_EXTERN_PROCESS_ITEM = 32;

        // <summary>
        // EVENT_TICKET_OFFICE_ITEM
        // Ticket office (lets visitors register for a logon).
        // </summary>

        public static int EVENT_TICKET_OFFICE_ITEM = 33;

        // <summary>
        // CALENDAR_ENTRY_SCHOOLDAY
        // The Type of a course calendar date (Calendars table, CalendarTypeArrayList) that is
        // a class meeting day. The other course calendar types are 2 holiday, 3 reminder,
        // 4 vacation and 5 announcement ("Insert Calendar Date" menu in calendars.cs).
        // </summary>

        public static int CALENDAR_ENTRY_SCHOOLDAY = 1;
    }
}
