using System;
using System.Collections;

namespace Serf
{
    public partial class c
    {
        // <summary>
        // ASCII_CR, ASCII_LF, ASCII_SPACE
        // The character codes that the text wrappers in Utility.10.cs look for and write,
        // cast to char: carriage return, line feed and space.
        // </summary>

        public static int ASCII_CR = 13;
        public static int ASCII_LF = 10;
        public static int ASCII_SPACE = 32;

        // <summary>
        // CLOSE_READER
        // The bReportErrorsToMonitor argument of SubmitSqlExecuteReader; every other caller
        // passes true there, so a failed query is reported to the Serf monitor.
        // </summary>

        public static bool CLOSE_READER = true;

        // <summary>
        // lTicksPerMillisecond
        // Number of DateTime ticks (100 nanoseconds each) in one millisecond, used by JavaDate to
        // go between DateTime ticks and Java milliseconds since 1970.
        // </summary>

        public static long lTicksPerMillisecond = TimeSpan.TicksPerMillisecond;

        // <summary>
        // The server-wide lists and tables above are created once, when c is first used, so
        // that the first request finds them empty rather than null; the date values that
        // JavaDate counts from are set at the same time. iQueueCapacity, the size of the
        // monitor queue, is made large enough to hold all the messages of one Tables.create
        // (one per table, plus the SerfAdmin lines).
        // </summary>

        static c()
        {
            dt1970 = new DateTime(1970, 1, 1);
            dTicksBefore1970 = dt1970.Ticks;
            dTicksPerDay = TimeSpan.TicksPerDay;
            iQueueCapacity = 128;

            monitorDateTimeArrayList = new ArrayList();
            monitorMessageArrayList = new ArrayList();
            currentCommandProcessingHashtable = Hashtable.Synchronized(new Hashtable());
            currentCommandProcessingTimestampHashtable = Hashtable.Synchronized(new Hashtable());
            currentCommandUrlSourceHashtable = Hashtable.Synchronized(new Hashtable());

            arraylistOfCalendarDataAdapters = new ArrayList();
            arraylistOfEventDataAdapters = new ArrayList();
            arraylistOfCalendarDataSets = new ArrayList();
            arraylistOfEventDataSets = new ArrayList();
            calendarSemaphoreIndex = new ArrayList();
            syllabusSemaphoreIndex = new ArrayList();
            calendarDateTimeSemaphoreIndex = new ArrayList();
            syllabusDateTimeSemaphoreIndex = new ArrayList();

            hashRequestsRoster = new Hashtable();
            hashRequestsMaxUsers = new Hashtable();
            hashRequestsDaysActive = new Hashtable();
            hashRequestsJumpstartAuthor = new Hashtable();
            hashRequestsMaxEvents = new Hashtable();
            hashRemoteStudentCreation = new Hashtable();
            moduleHashHash = Hashtable.Synchronized(new Hashtable());

            portalIDArrayList = new ArrayList();
            portalOwnerIDArrayList = new ArrayList();
            portalTitleArrayList = new ArrayList();
            portalDomainNameArrayList = new ArrayList();
            portalCourseIDArrayList = new ArrayList();
            portalRoleIDArrayList = new ArrayList();
            portalTicketOfficeIDArrayList = new ArrayList();
            portalDatabaseConnectionStringArrayList = new ArrayList();

            privilegesTypeCodesArrayList = new ArrayList();
            privilegesNamesArrayList = new ArrayList();

            bSerfJustStarted = true;
        }
    }
}
