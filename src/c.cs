using System;
using System.Collections;
using System.Data;
using System.Web;

namespace Serf
{
    /// <summary>
    /// Holds the server-wide settings and codes as public static fields. None of them is const or
    /// readonly, so any code can reassign them at run time. Each numeric code is unique only within
    /// its own group, and many groups reuse 0, 1 and 2. A code therefore has meaning only together
    /// with the group it came from.
    /// </summary>
    public class c : Utility
    {
        // <summary>
        //
        // Constants:
        //
        // These are supposed to be unchangeable. Actually, in Visual Studio,
        // the global declarations are variables, which can be changed.
        // To avoid misuse, I have prefix 'c' to their names.
        //
        // </summary>

        #region Constants

        //
        // These constants are used for tracking the HTTP
        // cookie.
        //

        // <summary>
        // AUTHENTICATEbyIPADDRESS
        // Authenticate by IP address when trying to authenticate.
        // </summary>

        public static int AUTHENTICATEbyIPADDRESS = 0;

        // <summary>
        // AUTHENTICATEbyUSERIDandIPADDRESS
        // Authenticate by User ID and IP address when trying to authenticate.
        // (This value is also hard-wired into the PQPSERF database.
        // Altering this value would require changing stored procedures as well.)
        // </summary>

        public static int AUTHENTICATEbyUSERIDandIPADDRESS = 1;

        // <summary>
        // AUTHENTICATEbyUSERID
        // Authenticate by User ID when trying to authenticate.
        // </summary>

        public static int AUTHENTICATEbyUSERID = 2;

        //
        // These constants are used for specifying the kind of data to
        // be returned from DataConsolidator() when it is asked to
        // retrieve data, like
        // Portal, Course, Event, Category, Answer, or Calendar.
        //

        // <summary>
        // EVENTSTRINGS
        // Constant for requests for the data to build all events
        // </summary>

        public static int EVENTSTRINGS = 1;

        // <summary>
        // ANSWERSTRINGS
        // Constant for requests for the data to list all answers
        // </summary>

        public static int ANSWERSTRINGS = 2;

        // <summary>
        // COMMENTSTRINGS
        // Constant for requests for the data to list all comments
        // </summary>

        public static int COMMENTSTRINGS = 3;

        // <summary>
        // CALENDARSTRINGS
        // Constant for requests for the data to build all events
        // </summary>

        public static int CALENDARSTRINGS = 4;

        // <summary>
        // USERCALENDARSTRINGS for module sandbox calendars
        // Constant for requests for the data to build all events
        // </summary>

        public static int USERCALENDARSTRINGS = 5;

        // <summary>
        // STYLESTRINGS
        // Constant for requests for the data to build all style_idx entries
        // </summary>

        public static int STYLESTRINGS = 6;

        // <summary>
        // FORUMSTRINGS
        // Constant for requests for the data to build all forum entries
        // </summary>

        public static int FORUMSTRINGS = 7;

        // <summary>
        // ITEMSTRINGS
        // Constant for requests for the data to build all item entries
        // </summary>

        public static int ITEMSTRINGS = 8;

        // <summary>
        // MODULESTRINGS
        // Constant for requests for the data to build all module entries
        // </summary>

        public static int MODULESTRINGS = 9;

        // <summary>
        // ITEMRESULTSTRINGS
        // Constant for requests for the data to get results for an itemid
        // </summary>

        public static int ITEMRESULTSTRINGS = 10;

        // <summary>
        // DIAGNOSTICSTRINGS
        // Constant for requests for info on one diagnostic (each requiring many calls to the database).
        // </summary>

        public static int DIAGNOSTICSTRINGS = 11;

        // <summary>
        // TRANSSTRINGS
        // Constant for requests for the data to build all translation entries
        // </summary>

        public static int TRANSSTRINGS = 12;

        // <summary>
        // BACKPACKSTRINGS
        // Constant for requests for the data to build all backpack entries
        // </summary>

        public static int BACKPACKSTRINGS = 13;

        //
        // These constants are used for specifying the color to use
        // with ColorConsultant() to get the HTML color string, such
        // as "#ffcc00".
        //
        public static int NOCOLOR = 0;
        /// <summary>
        /// The color codes run from NOCOLOR = 0 through CONTROLSTEXTCOLOR = 4 with no gaps. Keep
        /// the next value at 5 so the existing codes do not shift.
        /// </summary>
        public static int SCREENTEXTCOLOR = 1;
        public static int COL1TEXTCOLOR = 2;
        public static int COL2TEXTCOLOR = 3;
        public static int CONTROLSTEXTCOLOR = 4;

        //
        // End color constants
        //

        /// <summary>
        /// CONSTANT SERVER/CLIENT/WEBSITE PATH STRINGS
        /// </summary>

        // <namefs: directory below which Serf resides, visible to that server>
        public static string sSerfDirectory;
        // <namefs: directory below which Serf resides, visible to that server>
        public static string sSerfWebDirectoryURL;
        // <namefs: directory below which Serf resides, visible to that server>
        public static string sSerfWebDirectoryConfigSetting;
        // <namefs: directory below which Serf resides, visible to that server>
        public static string sSerfWebDirectory;
        // <namefs: directory below which the Serf text directory resides, visible to that server>
        public static string sSerfTextDirectory;
        // <namefs: directory below which the Serf backup directory resides, visible to that server>
        public static string sSerfBackupDirectory;
        // <namefs: directory below which the Serf debug files reside, visible to that server>
        public static string sSerfDebugDirectory;
        // <namefs: directory below which the Serf Web Folio directory resides, visible to that server>
        public static string sSerfBackpackDirectory;
        // <namefs: directory below which the Serf Submit files reside, visible to that server>
        public static string sSerfSubmitDirectory;
        // <namefs: directory below which the Serf.cfg file resides, visible to that server>
        public static string sFilenameOfSerfCFG;
        // <server's network (e.g., LAN) IP address>
        public static string sMyIPAddress;
        // <the connection string to the PRIRINIXSerf database>
        public static string sSqlConnectionString;
        // <indicates whether or not Serf purged expired states on this request>
        public static bool bDeletedExpiredStates;
        // <indicates whether or not Serf has loaded calendars and syllabi since the web server began>
        public static bool bSyllabiAndCalendarsLoaded;
        // <indicates whether to allow student queries and submit file assignments (conferences?)>
        public static bool bAllowSubmitFileAssignments;
        // <indicates whether to maintain cookies in memory < or on hard disk>
        public static bool bRamCookies;
        // <indicates whether Serf uses a file for debugging the system>
        public static bool bSystemTrace;
        // <indicates whether Serf uses a file for debugging when handling headers (may change)>
        public static bool bTraceHeaders;
        // <indicates whether Serf traces all sql statements by distributing DeleteIfAppropriate>
        public static bool bTraceSql;
        // <indicates whether Serf has correctly begun and configured itself (it won't answer requests until this is true)>
        public static bool bSerfHasInitialized;
        // <indicates whether Serf traces when the administrator generates new ids for students, instructors, and assistants>
        public static bool bTraceRemoteStudentCreation;
        // <maximum size of a single file Serf will accept when a student submits it for an assignment>
        public static int iMaxSubmitFileSize;
        // <whether Serf allows individual users to upload their own files for their own use>
        public static bool bAllowWebsiteUploads;
        // <maximum size of a file a single website author may upload>
        public static int iMaxUploadFileSize;
        // <maximum space a single website author may use for uploaded, non-backpack portfolio files>
        public static int iMaxUploadBytesPerAuthor;
        // <whether Serf displays pseudo-links, which do not actually work, because that feature has not been completed>
        public static bool bDisplayFeaturesNotYetImplemented;
        // <whether to remove the leading "www." from URLs>
        public static bool bRemoveHeads;

        /// <summary>
        /// CONSTANT SERVER/CLIENT GENERAL CONSTANTS
        /// Most of these constants are imported from the 'Serf.cfg'
        /// </summary>

        // <iAuthentication>
        // How Serf will identify a user, when they request something, by their IP address, or by their User ID or
        // by both.
        // </iAuthentication>

        public static int iAuthentication;

        // <iExpiredTimeThresholdMinutes>
        // When a user is assigned an interrupted state for some item, this is how long Serf gives
        // them to do something more about that item, before deleting the state.
        //
        // Here are two example scenarios.
        //
        // Scenario #1- William starts a long timed exam, but before finishing the exam,
        // he goes off to eat, or to visit the Serf online, or to see a movie. This constant, measured
        // in minutes, is how long Serf allows that state of durance for William.
        //
        // Scenario #2- Harry begins to view the contents of a Web file. He clicks on a line of text that
        // refers to another Web file. That Web file is loaded into his browser in place of the first file.
        // But then Harry clicks on 'back' in his browser several times, and eventually visits some other entirely
        // different file. This constant is how long Harry has to use his browser's 'back' button to return
        // to the initially visited file. After this time, Serf will consider the state of viewing that HTML
        // 'office' file is complete for Harry.
        // </iExpiredTimeThresholdMinutes>

        public static int iExpiredTimeThresholdMinutes;

        // <iLockExpirationTimeMinutes>
        //
        // LOCKed tables may not be accessed by any thread except the thread that LOCKed the table.
        // However, if some thread fails to unlock the table because of an exception, or because of
        // failure to execute finally() block, then that table will stay locked forever. For this
        // reason, every thread that locks a table is expected to unlock it at the
        // same time that it ends the current transaction and closes the connection.
        //
        // </iLockExpirationTimeMinutes>
        public static int iLockExpirationTimeMinutes;

        // <sSysadminEmailAddress>
        // The Serf system administrator's e_mail address as specified in Serf.cfg
        // </sSysadminEmailAddress>

        public static string sSysadminEmailAddress;

        // <sSmtpServer>
        // The SMTP server that Serf emails e_mail through, as specified in Serf.cfg.
        //
        // Sometimes the server is able to identify itself as 'localhost', which is the
        // standard meaning of 127.0.0.1. When that is not the case, then the value will be
        // some non-blank string (i.e., the machine's actual name, or 127.0.0.2, or some
        // outgoing mail server).
        //
        // Note: because the proper name for the outgoing SMTP mail server varies from
        // installation to installation, and since this constant is read from Serf.cfg,
        // no default attempt is made here to guess anything because it would be unlikely
        // to succeed.
        //
        // Serf requires Internet email access for:
        //
        //     - newly registered users to get their logon id, if they so requested it with their password
        //     - the users requesting a new logon id from the website
        //     - the Serf system administrator to get info about various kinds of malfunctions or requests
        //     - the Serf system administrator to get registrations for new demo accounts
        //
        // If the SMTP server is localhost, but in fact there isn't an SMTP daemon running on the
        // Serf web server, then you will get various spurious messages, but otherwise Serf will
        // run fine.
        // </sSmtpServer>

        public static string sSmtpServer;

        // <iQuickGradesPerScreen>
        // The number of textboxes per screen when the instructor is using the 'Quick' button while
        // observing assignments, as specified in Serf.cfg.
        // </iQuickGradesPerScreen>

        public static int iQuickGradesPerScreen;

        // <sSystemCfgDomainName>
        // A URL that has been imported from Serf.cfg. If Serf redirects the visitor to some full
        // explicit URL, it will use this domain.
        // </sSystemCfgDomainName>

        public static string sSystemCfgDomainName;

        // <sDailyBackupSetting>
        // 'Automatic' or 'Monthly' as specified in Serf.cfg, triggers Serf to execute code to automatically
        // backup its database every day or monthly (on the 1st of each month).
        // </sDailyBackupSetting>

       public static string sDailyBackupSetting;

        // <sBackpack>
        // Serf puts every new user into the User and Users tables. If the course has an enrollment deadline,
        // 'Backpack' specifies a Web alias (like 'backpack1', 'backpack2', 'backpack3', ... 'backpack37') and
        // Serf forces the 'deleted' column of the User table to be a NULL for the first 'count' users. In this
        // way, that 'deleted' column indicates which students Serf created backpacks for as the students logged
        // on. This is compatible with versions of the Serf table before the 'deleted' column had been added.
        // This field is optional.
        //
        // For example, if Serf.cfg is setup as follows
        //
        //   ..
        //   [courses]
        //   enroll_deadline=2004/12/14
        //   backpack=backpack
        //   wwwpath=
        //   ..
        //
        // then the first 37 users for that course who logon get backpacks.
        //
        // On the other hand the following fragment looks as if it intended to support a behind the wall,
        // logon without giving out the web address.
        //
        //   ..
        //   enroll_deadline=2004/12/14
        //   backpack=
        //   wwwpath=http://localhost/serf/Database/user
        //   ..
        //
        // All users of that course would have been put into the Users table. 'sBackpack' is the root of the
        // part of the string that comes after the leading 'http://'.
        // </sBackpack>

       public static string sBackpackRoot;

        // <sTitleBar>
        //
        // The title of the window bar (which appears at the upper left of the browser window).
        //
        // Note: this code was added in upgrading from version 1.1. to version 1.2 to permit
        // simple branding of individual instances of Serf without necessitating switching
        // from F# to C# and recompiling.
        //
        // </sTitleBar>

       public static string sTitleBar;

        // <bActivateTranslations>
        //
        // Whether to put translation links into the navigation panel (left sidebar) below the
        // user information for particular organizations and user.
        //
        // Note: this code was added in upgrading from version 1.1. to version 1.2 to permit
        // simple branding of individual instances of Serf without necessitating switching
        // from F# to C# and recompiling.
        //
        // </bActivateTranslations>

       public static bool bActivateTranslations;

        // <dTicksPerDay>
        // Used to convert a system.dateTime.Now to a date value.
        // This should be the same as 60*60*24*(0.5+dt.ToFileTime()/10000000)
        // </dTicksPerDay>
        public static double dTicksPerDay;

        // <dt1970>
        // January 1, 1970 (used for converting System.DateTime to seconds, etc.)
        // </dt1970>
        public static DateTime dt1970;

        // <dTicksBefore1970>
        // number of Windows Ticks before January 1, 1970>
        // </dTicksBefore1970>
        public static double dTicksBefore1970;

        // <dtDateTimeOfSerfCFG>
        // The datetime of the Serf.cfg file read at the beginning.
        // </dtDateTimeOfSerfCFG>
        public static DateTime dtDateTimeOfSerfCFG;

        // <cbCenteringDueToSidebar>
        // whether or not we are doing a font.align=center because we couldn't do
        // leftsidebar height=100% width=something.
        // </cbCenteringDueToSidebar>
        public static bool bCenteringDueToSidebar;

        /// <summary>
        /// The count of style cells: the size of the bucket that Styles.loadParameterNameAndTitleArrays
        /// fills with every style parameter and section heading (495 of them), so it must not be
        /// smaller than that.
        /// </summary>
        public static int NumberOfStyleCells = 500;

        /// <summary>
        /// PER APPLICATION WIDE SERVER COLLECTIONS
        /// These are the per application-wide, not-per-user collections.
        /// That is, each leaf course has one DataSet for its calendar and
        /// one DataSet each for Students/Assistants/Instructors to get their syllabus.
        /// </summary>

        // the upper limit in capacity of every queue that deals with error logging, etc.
        public static int iQueueCapacity;

        // <monitorDateTimeArrayList>
        // a server-wide array list (for all users, reusable, etc.)
        // that keeps info for monitoring the web server's queue of
        // incoming requests.
        // </monitorDateTimeArrayList>
        public static ArrayList monitorDateTimeArrayList;

        // <monitorMessageArrayList>
        // a server-wide array list (for all users, reusable, etc.)
        // that keeps info for monitoring the web server's queue of
        // incoming requests.
        // </monitorMessageArrayList>
        public static ArrayList monitorMessageArrayList;

        // <currentCommandProcessingHashtable>
        // When a command is being processed, a flag for the appropriate portal is true
        // or that portal. It is added
        // <currentCommandProcessingHashtable>
        public static Hashtable currentCommandProcessingHashtable;

        // <currentCommandProcessingTimestampHashtable>
        // Keep a timestamp by portalID to indicate how long the portal has had its
        // currentCommandProcessingHashtable flag set.
        // <currentCommandProcessingTimestampHashtable>
        public static Hashtable currentCommandProcessingTimestampHashtable;

        // <currentCommandUrlSourceHashtable>
        // Keep a URL by portalID to indicate what the last source was
        // of a 'timestamped' portalID timestamped request for processing.
        // <currentCommandUrlSourceHashtable>
        public static Hashtable currentCommandUrlSourceHashtable;

        // <defaultAspxPageName>
        // having read SERF.CFG, the default page name we will use for most responses (country.aspx, default.aspx, etc.)
        // <defaultAspxPageName>
        public static string defaultAspxPageName;

        // protect portal.lRequestCounter from breakdown under many concurrent threads:
        public static long lRequestCounter;

        // <arraylistOfCalendarDataAdapters>
        // Each calendar has one DataAdapter that can fill and update the calendar from the rows in the database
        // <arraylistOfCalendarDataAdapters>
        public static ArrayList arraylistOfCalendarDataAdapters;

        // <arraylistOfEventDataAdapters>
        // Each syllabus has one DataAdapter that can fill and update that syllabus from the rows in the database
        // <arraylistOfEventDataAdapters>
        public static ArrayList arraylistOfEventDataAdapters;

        // <arraylistOfCalendarDataSets>
        // Each calendar has one DataSet that is its reusable, shared calendar
        // <arraylistOfCalendarDataSets>
        public static ArrayList arraylistOfCalendarDataSets;

        // <arraylistOfCalendarDataSets>
        // Each syllabus has one DataSet that is its reusable, shared syllabus
        // <arraylistOfCalendarDataSets>
        public static ArrayList arraylistOfEventDataSets;

        // <calendarSemaphoreIndex>
        // Semaphore for each dataset for that calendar
        // 2005jul06 in preparation for Serf 1.2 (smoother overall in handling different requests:
        // 0=unlocked, 1=locked, 2+=locked with some thread waiting for it to unlock.
        // if it becomes a locked state, that event will appear to the other threads as a 'not loaded' state
        // (i.e., the data just isn't there yet).
        // </calendarSemaphoreIndex>
        public static ArrayList calendarSemaphoreIndex;

        // <syllabusSemaphoreIndex>
        // Semaphore for each dataset for that syllabus
        // </syllabusSemaphoreIndex>
        public static ArrayList syllabusSemaphoreIndex;

        // <calendarDateTimeSemaphoreIndex>
        // date of the instant at which the semaphore for this calendar was locked
        // </calendarDateTimeSemaphoreIndex>
        public static ArrayList calendarDateTimeSemaphoreIndex;

        // <syllabusDateTimeSemaphoreIndex>
        // date of the instant at which the semaphore for this syllabus was locked
        // </syllabusDateTimeSemaphoreIndex>
        public static ArrayList syllabusDateTimeSemaphoreIndex;

        //*****************************
        // Hashtables ...
        // These are the per application-wide collections, shared between all sessions.
        //*****************************

        // This hashtable contains a semaphore for each Course table name indicating whether an application is loading that course. With respect to two different apps if they are
        // loading different roster tables that feature is moot because the two tables have different names. With respect to a user downloading the roster when the app is trying to lock the semaphore is another matter. A user who downloads it should get consistent data. So when the app update the roster it needs to wait until no user can be grabbing the file.

        // <hashRequestsRoster>
        // Generally applications need to load Users, Registrations, Roles, and Portals tables.
        // But some module titles and item results require loading the Roster table. One application
        // may be loading it while another application wants to load it the there is a race condition
        // in loading the Roster.
        //
        // As of 28nov04 Serf permits a calendar or syllabus table to be referenced in more than one
        // Serf.cfg. However, we have not yet determined whether Serf can also handle the situation of a
        // single table being 'leaf node' in more than one serf.cfg. Specifically when Serf refers to the
        // Rosters table by 'roster1' it needs to know whether some other application is loading that
        // Roster or already has, so that one of them will wait until the switch is completed. This
        // hashtable serves that purpose.
        //
        // It contains a string bool for each Roster at the time one of them fails to find it in the hashtable.
        // This means that only one Roster will be loaded per lock.
        //

        // <hashRequestsRoster>
        public static Hashtable hashRequestsRoster;

        // <hashRequestsMaxUsers>
        // Key = rosterName, value = MaxUsers parsed
        // <hashRequestsMaxUsers>
        public static Hashtable hashRequestsMaxUsers;

        // <hashRequestsDaysActive>
        // Key = rosterName, value = DaysActive parsed
        // <hashRequestsDaysActive>
        public static Hashtable hashRequestsDaysActive;

        // <hashRequestsJumpstartAuthor>
        // Key = rosterName, value = JumpstartAuthor UserID of the instructor that can post assignments to jumpstart authors
        // <hashRequestsJumpstartAuthor>
        public static Hashtable hashRequestsJumpstartAuthor;

        // <hashRequestsMaxEvents>
        // Key = rosterName, value = Max events a user can register for from within that roster
        // <hashRequestsMaxEvents>
        public static Hashtable hashRequestsMaxEvents;

        // <hashRemoteStudentCreation>
        // the _Reg hashtable for each kind of web-based new user as founded when first needed.
        // Key is the roster name, value is a Reg=Registrations[i].
        public static Hashtable hashRemoteStudentCreation;

        // the name for the website to return to when the ticket is validated
        public static string sRemoteStudentCreationHtmlOkResponse;

        // the name for the website to return to when the ticket is invalidated for some reason
        public static string sRemoteStudentCreationHtmlBadResponse;

        // passed in the URL if the request is to validate a remote student account creation
        public static string sRemoteStudentCreationKeyShifter;

        // 2005jul28 indicates that the application has just begin, useful for putting last time stamp codes that
        // are immortal, have no expiration date. And for remote_student_creation? Used in Application_OnStart()
        // to distinguish initialization from just a new user.
        public static bool bSerfJustStarted;

        // 2005jul28 a certificate that our license, or its extension, applies to Serf.cfg's domain.
        // May lead to urls with no expiration date, i.e., time = 0.
        public static bool bSerfLicensedToRunHere;

        // 2005jul28 number of tables that don't exist at the time of the start of the first request for Serf
        // should be 23, then 19
        public static int iSerfTablesNotExisting = 23;


        // <new with 1.2.661>
        // serf semaphores for module cache access by hashkeys derived from moduleIDs
        // plus these hashtables are two levels deep:  first by itemID then by hashOfPagelet.
        // If not preloaded for an itemID, all you get are empty event RowViews and an empty StrandRowView,
        // etc.

        // <moduleHahHash>
        public static Hashtable moduleHashHash;

        // <systemRestoring>
        public static bool systemRestoring;

        // <systemBackingUp>
        public static bool systemBackingUp;

        // Portal file caching:
        //
        // We do cache all the portal data in memory. At the beginning of each Request, check to see if there's a corresponding Application Property. As with the others below, if
        // it is not defined, then make one and set its value based on Serf.cfg.
        // Time of last update was stored in the application-wide x array here. Semaphore objects are also stationed her for easy access.

        // number of rows in the 4 csv files where each row = one key, five 2-char codes, two words, over
        // 158 characters.
        public static int iTranslationKeyCount;

        // iNumberOfTranslationKeys must equal the amount of [phrasebank] translationkeys in F# modules variables_server.fs.
        // See also constants serf.TRANS_LogonPrelude, etc. in c.cs.
        // It must be strictly less than 32767 to prevent overflow especially on pocketpc client.
        public static int iNumberOfTranslationKeys;

        // for each iTransID in [0..iNumberOfTranslationKeys] sTransKeys[iTransID] is a concise keyword or abbreviation or
        // comment, and sTransTitles[iTransId] is the longer title text (English by default).
        public static string[] sTransKeys;
        /// <summary>
        /// This array is parallel to sTransKeys. The same iTransID indexes both, so sTransKeys[7]
        /// is the keyword and sTransTitles[7] is the title for TRANS_LabelCourseSyllabus = 7. Both
        /// arrays must be resized and filled together.
        /// </summary>
        public static string[] sTransTitles;

        // each portal has one of each of the following csv files stored to the harddrive (caching):
        // iLoadedRowOfTransConstant[iTransID] is the index of sTransKeys[iTransID] in the file for portal with
        // the ID index being iTransID. This helps in going from the hardrive, where each portal now has its own custom
        // set of constants, back to the constants in the memory that are in the users table or the ta cookies, etc.
        public static int[] iLoadedRowOfTransConstant;

        // 1 or more string translations in each portal's csv file is a language represented by a constant with value
        // in [0..iNumberOfTranslationKeys] and each csv file has a file, where iTransConstant[i]= which title in the
        // strings in titles is being used.
        public static int[] iTransConstant;

        // in order to use the hashtables, the matching application arrays.
        public static ArrayList portalIDArrayList;
        /// <summary>
        /// These lists run parallel to portalIDArrayList. Index i in every one of them describes
        /// the same portal. An insert, a removal or a reorder has to be applied to all of them at
        /// once, or each portal's owner, title, domain and connection string would belong to a
        /// different portal.
        /// </summary>
        public static ArrayList portalOwnerIDArrayList;
        public static ArrayList portalTitleArrayList;
        public static ArrayList portalDomainNameArrayList;
        public static ArrayList portalCourseIDArrayList;
        public static ArrayList portalRoleIDArrayList;
        public static ArrayList portalTicketOfficeIDArrayList;
        public static ArrayList portalDatabaseConnectionStringArrayList;

        // 1 = We are populating the datasets with course data from the ODBC calls
        // 2+ = We may now load the calendar and syllabus datasets tables
        // At startup time, the value is 0 or 1;
        // 1=we have begun loading them and we won't allow any thread access to any kind of calendar info, including getting MaxEvents value.
        public static int iSemaphoreLoadingCalendarsAndSyllabi = 0;

        // When somebody begins to load the calendar and syllabus data, they will say what the date time was at the point of the lock.
        public static long lDateTimeOfSemaphoreLoadingCalendarsAndSyllabi;
        // </new with 1.2.661>

        /// <summary>
        /// PER APP HANDLERS, garbage at this point in time
        /// </summary>

        public static bool bSystemShutdown;

        /// <summary>
        /// CONSTANT TABLE IDENTITIES
        /// These are very important to permit Reg.StudentName(3) both be equal to a new
        /// user and to calls like Reg.StudentName(identityUserIDinUsersTable).
        /// The int constants are all initialized in Utility.cs, which Global.asax inherits from.
        /// </summary>

        public static int identityUserIDinUsersTable;
        /// <summary>
        /// Until startup assigns these identity fields, each one holds the int default of 0. Any
        /// code that reads them earlier sees 0 and not a real identity.
        /// </summary>
        public static int identityCourseIDinCoursesTable;
        public static int identityRoomIDinRoomsTable;
        public static int identityRosterIDinRosterIndexTable;
        public static int identitySyllabusIDinSyllabiTable; // needed after module names became reading rooms
        public static int identityEventIDinEventsTable;
        public static int identityDateIDinCalendarsTable;
        public static int identityCalendarIDinCalendarIndexTable;
        public static int identityDateIDinUserCalendarsTable;
        public static int identityStyleIDinStyleIndexTable;
        public static int identityTransIDinTransIndexTable;
        public static int identityForumIDinForumIndexTable;
        public static int identityItemIDinItemIndexTable;
        public static int identityPoolIDinPoolIndexTable;
        public static int identityModuleIDinModuleIndexTable;
        public static int identityDiagnosisIDinDiagnosesTable;
        public static int identityDatasetIDinDatasetsTable;
        public static int identityVarIDinVariablesTable;
        public static int identityPortalIDinPortalIndexTable;
        public static int identityVisitIDinVisitsTable;
        public static int identityTicketOfficeIDinTicketOfficeIndexTable;
        public static int identityDataSourceIDinDataSourcesTable;
        public static int identityRoleIDinRolesIndexTable;

        /// <summary>
        /// CONSTANTS FOR UniqueUrlCreatorOpcode
        /// Similar to the above, these constants are translated through
        /// IdentityInstantiate() above to ensure sensible constants.
        /// </summary>

        public static int iUniqueUrlCreatorDeleteElement;
        /// <summary>
        /// The paste opcode and the delete opcode both start at 0. They can only be told apart
        /// after initialization has assigned them different values.
        /// </summary>
        public static int iUniqueUrlCreatorPasteElement;

        /// <summary>
        /// CONSTANTS FOR DIFFERENT KINDS OF ITEMS
        /// When an item is retrieved for viewing, it is flagged to be one of these
        /// kinds of items.
        /// </summary>

        // <add Version 1.1.1776 13dec05>
        public static int ITEM_DATABASE_VIEWER = 41;
        // </add Version 1.1.1776 13dec05>

        public static int ITEM_LEFT_SIDEBAR = 42;
        /// <summary>
        /// Item kinds run from ITEM_DATABASE_VIEWER = 41 through ITEM_INCLUDE_FILE = 49 with no gaps.
        /// They are also syllabus event types (the Insert Syllabus Event menu), so they stay clear
        /// of the event types 1 through 33 and of the item kinds 34 through 40.
        /// </summary>
        public static int ITEM_RIGHT_SIDEBAR = 43;
        public static int ITEM_LOGON_FORM = 44;
        public static int ITEM_LOGOUT_FORM = 45;
        public static int ITEM_SEARCH_FORM = 46;
        public static int ITEM_SWITCH_CHANNELS = 47;
        public static int ITEM_EMAIL_GRID = 48;
        public static int ITEM_INCLUDE_FILE = 49;

        /// <summary>
        /// CONSTANTS FOR DIFFERENT KINDS OF CONTENT ELEMENTS
        /// When an element in item.element.item Content is retrieved it is flagged to
        /// be one of these kinds. They lie above the test-item elements 1-56
        /// (ELEMENT_TEXT_BLOCK ... ELEMENT_EMAIL_ADDRESS), which share the Parameter column of Items.
        /// </summary>

        public static int ELEMENT_INPUT_FIELD = 100;
        /// <summary>
        /// Element codes run from 100 through 158 with no gaps. Some codes come in begin/end pairs
        /// that must enclose a block: 115/116 for the sequencer, 144/145 for the switch-courses loop,
        /// 154/155 for do-on-condition and 157/158 for the if block. The end code is always the begin
        /// code plus one.
        /// </summary>
        public static int ELEMENT_SQL_COMMAND = 101;
        public static int ELEMENT_REGISTER_BUTTON = 102;
        public static int ELEMENT_PASSWORD_FIELD = 103;
        public static int ELEMENT_LOGON_NAME_FIELD = 104;
        public static int ELEMENT_FIRST_NAME_FIELD = 105;
        public static int ELEMENT_LAST_NAME_FIELD = 106;
        public static int ELEMENT_EMAIL_FIELD = 107;
        public static int ELEMENT_DB_ACTION_BUTTON = 108;
        public static int ELEMENT_DB_DISPLAY_FIELD = 109;
        public static int ELEMENT_DB_EDIT_FIELD = 110;
        public static int ELEMENT_DB_QUEUE_SQL = 111;
        public static int ELEMENT_DB_RETRIEVE_RECORD = 112;
        public static int ELEMENT_DB_DISPLAY_MENU = 113;
        public static int ELEMENT_DB_ENTRY_FIELD = 114;
        /// <summary>
        /// Loop-body fields 146 through 150 (course title, prefix, suffix, term and section) come
        /// right after ELEMENT_END_SWITCH_COURSES_LOOP = 145.
        /// </summary>
        public static int ELEMENT_DB_BEGIN_SEQUENCER = 115;
        public static int ELEMENT_DB_END_SEQUENCER = 116;
        public static int ELEMENT_DB_NEXT_SEQUENCER_BUTTON = 117;
        public static int ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON = 118;
        public static int ELEMENT_DB_UPDATE_SEQUENCER_BUTTON = 119;
        /// <summary>
        /// The two custom sidebar codes, 120 and 121, have no ELEMENT_ prefix but still belong to
        /// this same numbering.
        /// </summary>
        public static int CUSTOM_LEFT_SIDEBAR_AS_ELEMENT = 120;
        public static int CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT = 121;
        public static int ELEMENT_LOGON_FORM_USER_NAME_FIELD = 122;
        public static int ELEMENT_LOGON_FORM_PASSWORD_FIELD = 123;
        public static int ELEMENT_LOGON_FORM_BUTTON = 124;
        public static int ELEMENT_LOGOUT_FORM_BUTTON = 125;
        /// <summary>
        /// The ticket-office redirect codes occupy 126 through 130 as one block.
        /// </summary>
        public static int ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT = 126;
        public static int ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT = 127;
        public static int ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT = 128;
        public static int ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT = 129;
        public static int ELEMENT_TICKET_OFFICE_EMAIL_REDIRECT = 130;
        public static int ELEMENT_DB_DATE_DISPLAY_FIELD = 131;
        public static int ELEMENT_DB_DATE_ENTRY_FIELD = 132;
        public static int ELEMENT_DB_DATE_EDIT_FIELD = 133;
        public static int ELEMENT_DB_DISPLAY_FIELD_AS_URL = 134;
        /// <summary>
        /// Search-form element codes occupy 135 through 141 as one block. ELEMENT_SEARCH_BUTTON is
        /// 140, and retrieving the results is 141.
        /// </summary>
        public static int ELEMENT_SEARCH_PHRASE = 135;
        public static int ELEMENT_SEARCH_AND = 136;
        public static int ELEMENT_SEARCH_NOT = 137;
        public static int ELEMENT_SEARCH_IN = 138;
        public static int ELEMENT_SEARCH_IN_CHECKBOX = 139;
        public static int ELEMENT_SEARCH_BUTTON = 140;
        public static int ELEMENT_RETRIEVE_SEARCH_RESULTS = 141;
        public static int ELEMENT_TRANSPARENT_SPACER = 142;
        public static int ELEMENT_DB_BRANCH_ON_CONDITION = 143;
        public static int ELEMENT_BEGIN_SWITCH_COURSES_LOOP = 144;
        public static int ELEMENT_END_SWITCH_COURSES_LOOP = 145;
        public static int ELEMENT_THIS_LOOP_COURSE_TITLE = 146;
        public static int ELEMENT_THIS_LOOP_COURSE_PREFIX = 147;
        public static int ELEMENT_THIS_LOOP_COURSE_SUFFIX = 148;
        public static int ELEMENT_THIS_LOOP_COURSE_TERM = 149;
        public static int ELEMENT_THIS_LOOP_COURSE_SECTION = 150;
        public static int ELEMENT_EMAIL_GRID_BORDER = 151;
        public static int ELEMENT_EMAIL_GRID_COLORS = 152;
        public static int ELEMENT_XML_XSL_TRANSFORM = 153;
        public static int ELEMENT_DB_BEGIN_DO_ON_CONDITION = 154;
        public static int ELEMENT_DB_END_DO_ON_CONDITION = 155;
        public static int ELEMENT_VARIABLE_ASSIGN_VALUE = 156;
        public static int ELEMENT_BEGIN_IF_BLOCK = 157;
        public static int ELEMENT_END_IF_BLOCK = 158;

        /// <summary>
        /// CONSTANTS FOR DISPLAYING ITEMS
        /// When serf renders the Web page for an item or some related context,
        /// each item is rendered in context, i.e., either in 'edit', 'exam', 'play',
        /// or some other context. The 'item' is always the same.
        /// </summary>

        public static int DISPLAYforITEM_EDIT = 0;
        /// <summary>
        /// Display contexts run from DISPLAYforITEM_EDIT = 0 through DISPLAYforSURVEY_REVIEW = 12
        /// with no gaps. The same item is rendered differently depending on which of these values
        /// it is given.
        /// </summary>
        public static int DISPLAYforSYLLABUS_EDIT = 1;
        public static int DISPLAYforSYLLABUS = 2;
        public static int DISPLAYforPOOL_EDIT = 3;
        public static int DISPLAYforEXAM = 4;
        public static int DISPLAYforGRADE = 5;
        public static int DISPLAYforFEEDBACKS = 6;
        public static int DISPLAYforCHANGE = 7;
        public static int DISPLAYasITEMinITEM = 8;
        public static int DISPLAYforSTRAND = 9;
        public static int DISPLAYforSURVEY = 10;
        public static int DISPLAYforDIAGNOSTIC = 11;
        public static int DISPLAYforSURVEY_REVIEW = 12;

        /// <summary>
        /// The launch origin is a separate code group. Its 0 and 1 overlap the display codes above,
        /// so they must not be compared with them.
        /// </summary>
        public static int MODULE_LAUNCHED_FROM_SYLLABUS = 0;
        public static int MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS = 1;

        /// <summary>
        /// CONSTANTS FOR PRINTING ITEMS
        /// To prevent infinite recursion, the embedded IMG SRC= codes have been turned
        /// off when a page is being displayed for printing.
        /// </summary>

        public static int MODULE_NO_PRINTING = 0;
        /// <summary>
        /// The print mode codes are 0 for no printing, 1 to offer a print option and 2 to render
        /// for printing.
        /// </summary>
        public static int MODULE_GIVE_PRINT_OPTION = 1;
        public static int MODULE_DISPLAY_FOR_PRINTING = 2;

        /// <summary>
        /// CONSTANTS FOR RANGE-LIMITED MODULES
        /// These support allowed scheduling in the calendar.
        /// </summary>

        public static int TIME_DID_NOT_RUN_OUT = 0;
        /// <summary>
        /// TIME_DID_NOT_RUN_OUT is 0, so a zero result means no time limit was exceeded. Values 1
        /// and 2 say which activity was under way when time ran out.
        /// </summary>
        public static int TIME_RAN_OUT_WHILE_QUESTIONING = 1;
        public static int TIME_RAN_OUT_WHILE_CHANGING = 2;

        /// <summary>
        /// CONSTANTS FOR LATE-ALLOWED MODULES
        /// These support extended time between scheduled start and end.
        /// </summary>

        public static int ASK_NORMAL_QUESTION = 0;
        /// <summary>
        /// The late-question states run from 0 to 3. ASK_NORMAL_QUESTION is 0, so a value left at
        /// its default asks a normal question.
        /// </summary>
        public static int ASK_TOO_LATE_QUESTION = 1;
        public static int ASKED_ALL_QUESTIONS_ALREADY = 2;
        public static int ASKED_AND_RECORDED_ANOTHER_LATE_QUESTION = 3;

        /// <summary>
        /// CONSTANTS FOR DISPLAYING MODULES
        /// When a Module is displayed it may be one of 4 titles (exam, strand, survey, diagnostic).
        /// And during its life time it goes thru phases (the beginning, a section or question set beginning,
        /// an item display, presenting feedback, review). There are presently 16 phases which are constants.
        /// </summary>

        public static int MODULE_TYPE_EXAM = 1;
        /// <summary>
        /// Module types run from 1 through 4 in the order exam, strand, survey, diagnostic, the
        /// ModuleType values that the queries of ModuleIndex use.
        /// </summary>
        public static int MODULE_TYPE_STRAND = 2;
        public static int MODULE_TYPE_SURVEY = 3;
        public static int MODULE_TYPE_DIAGNOSTIC = 4;

        /// <summary>
        /// Module phases run from MODULE_PHASE_BEGIN_MODULE = 0 through MODULE_PHASE_USER_COMMENT =
        /// 13. That makes 14 values, not the 16 the summary names.
        /// </summary>
        public static int MODULE_PHASE_BEGIN_MODULE = 0;
        public static int MODULE_PHASE_BEGIN_SECTION = 1;
        public static int MODULE_PHASE_DISPLAY_ITEM = 2;
        public static int MODULE_PHASE_POSITIVE_FEEDBACK = 3;
        public static int MODULE_PHASE_NEGATIVE_FEEDBACK = 4;
        public static int MODULE_PHASE_END_SECTION = 5;
        public static int MODULE_PHASE_NO_ANSWER_FEEDBACK = 6;
        public static int MODULE_PHASE_JUDGED_HIDE_FEEDBACK = 7;
        public static int MODULE_PHASE_REVIEW_SECTION = 8;
        /// <summary>
        /// The three CHANGED_ANSWER phases, 9 through 11, mirror the no-answer, positive and
        /// negative feedback phases 6, 3 and 4 for the case where an answer was changed.
        /// </summary>
        public static int MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER = 9;
        public static int MODULE_PHASE_POSITIVE_FEEDBACK_CHANGED_ANSWER = 10;
        public static int MODULE_PHASE_NEGATIVE_FEEDBACK_CHANGED_ANSWER = 11;
        /// <summary>
        /// MODULE_PHASE_END_MODULE is 12, but it is not the largest phase code. USER_COMMENT is 13,
        /// so code that treats the highest value as the end would be misled.
        /// </summary>
        public static int MODULE_PHASE_END_MODULE = 12;

        // <add membewise 21apr3; skip phase when user makes a comment on an assessment module> ;
        public static int MODULE_PHASE_USER_COMMENT = 13;

        /// <summary>
        /// The record modes are 1 and 2. A value of 0, the int default, matches neither.
        /// </summary>
        public static int NEW_RECORD = 1;
        public static int UPDATE_RECORD = 2;

        /// <summary>
        /// CONSTANTS FOR KNOWING IF AN ANSWERS IS CORRECT
        /// When a user answers a multiple-choice question, the select index of his answers
        /// may be correct or not. A constant expresses this info.
        /// </summary>

        public static int CORRECT = 1;
        /// <summary>
        /// WRONG is 0, so an answer flag that was never set reads as wrong.
        /// </summary>
        public static int WRONG = 0;

        /// <summary>
        /// ARGUMENTS FOR LINKED STRING RECLAIMER PERTAINING TO DELETION
        /// The LinkedString class is describable with 3 different reclaimers,
        /// which are nested functions. The argument is an array of 3 such
        /// reclaimer functions: LIVING (non-recursive), DECEASED (immediate-children only),
        /// or ENTIRE (children and their children). The first is for finalizing
        /// a deleted item. The second is for clearing a List<1ls>, Item View,
        /// Assessment View, etc., so that they may be reused. The 3rd is for clearing
        /// an entire hierarchy of same class objects.
        /// </summary>
        /// // For second level List<Ls>, Item View, Module View:

        public static bool LS_DELETE = true;

        // For lowest level LinkedStrings, Event View, etc:

        public static bool LS_NO_DELETE = false;

        /// <summary>
        /// CONSTANTS FOR INDEXING BY DATE OR BY AUTHOR
        /// Discussion forum threads may be viewed either chronologically
        /// or afronological (i.e., according to their authors).
        /// </summary>

        public static int INDEX_BY_AUTHOR = 0;
        /// <summary>
        /// INDEX_BY_AUTHOR is 0, so an unset index mode orders threads by author rather than by
        /// date.
        /// </summary>
        public static int INDEX_BY_DATE = 1;

        /// <summary>
        /// CONSTANTS FOR POSITIONING SEQUENCE ITEMS
        /// Special codes that may be suffixed to any module element likely to be
        /// a sequence items (i.e., the element which backfires or perhaps a different
        /// element contain PROPERTIES tags) help specify how instructors manipulate
        /// these logically peripheral items, which we empirically know empirically to
        /// distract from the central learning goals and discussion.
        /// </summary>

        public static int POSITION_ITEM_NORMALLY = 0;
        /// <summary>
        /// POSITION_ITEM_NORMALLY is 0, so an element with no suffix code is positioned normally.
        /// Value 3 hides the item.
        /// </summary>
        public static int POSITION_ITEM_ABOVE = 1;
        public static int POSITION_ITEM_BELOW = 2;
        public static int POSITION_ITEM_SUPPRESS = 3;

        /// <summary>
        /// CONSTANTS FOR SELECTIVITY OF GALLERY FOR SEQUENCE ITEMS
        /// Especially for assignments (submit web folio, submit file?,
        /// submit query), the galleried responses may be
        /// anonymous, named, selected for, given a grade, not,
        /// graded, displayed only to the instructor, etc.
        /// </summary>

        public static int GALLERIED_NONE = 0;
        /// <summary>
        /// Gallery codes 1 through 4 are the named variants and 5 through 8 the anonymous ones. The
        /// anonymous code is always the named code plus 4, in the same order: submits, submits with
        /// feedbacks, submits with grades, and submits with grades and feedbacks. For example,
        /// named grades is 3 and anonymous grades is 7. GALLERIED_NONE = 0 means no gallery.
        /// </summary>
        public static int GALLERIED_NAMED_SUBMITS = 1;
        public static int GALLERIED_NAMED_SUBMITS_FEEDBACKS = 2;
        public static int GALLERIED_NAMED_SUBMITS_GRADES = 3;
        public static int GALLERIED_NAMED_SUBMITS_GRADES_FEEDBACKS = 4;
        public static int GALLERIED_ANONYMOUS_SUBMITS = 5;
        public static int GALLERIED_ANONYMOUS_SUBMITS_FEEDBACKS = 6;
        public static int GALLERIED_ANONYMOUS_SUBMITS_GRADES = 7;
        public static int GALLERIED_ANONYMOUS_SUBMITS_GRADES_FEEDBACKS = 8;

        /// <summary>
        /// CONSTANTS FOR ROSTER PRIVILEGES
        /// Privileges are the set of allowed functions for someone assigned either
        /// to be a student, assistant, or instructor.
        /// </summary>

        // danger: changing these values will screw-up existing data.

        public static ArrayList privilegesTypeCodesArrayList;

        /// <summary>
        /// This list runs parallel to privilegesTypeCodesArrayList. The same index gives a
        /// privilege's code in one list and its name in the other.
        /// </summary>
        public static ArrayList privilegesNamesArrayList;

        /// <summary>
        /// Privilege codes run from 0 through 12. The comment above warns that the values are
        /// stored with existing data, so changing one would misread stored privileges. New
        /// privileges go at 13 and above.
        /// </summary>
        public static int PRIVILEGE_LIST_STUDENTS = 0;
        public static int PRIVILEGE_LIST_ASSISTANTS = 1;
        public static int PRIVILEGE_LIST_INSTRUCTORS = 2;
        public static int PRIVILEGE_LIST_ADMINISTRATORS = 3;
        public static int PRIVILEGE_LIST_SYSTEM_STAFF = 4;
        public static int PRIVILEGE_CREATE_STUDENT = 5;
        public static int PRIVILEGE_CREATE_ASSISTANT = 6;
        public static int PRIVILEGE_CREATE_INSTRUCTOR = 7;
        public static int PRIVILEGE_ASSIGN_ASSISTANT = 8;
        public static int PRIVILEGE_UNASSIGN_ASSISTANT = 9;
        public static int PRIVILEGE_ADD_STUDENT_TO_ROSTER = 10;
        public static int PRIVILEGE_DROP_STUDENT_FROM_ROSTER = 11;
        public static int PRIVILEGE_TEAM_TEACHING = 12;

        /// <summary>
        /// CONSTANTS FOR HARD-CODED TRANSLATABLE BITS OF TEXT
        /// These constants are read initially from the phrasebank
        /// of several comma-separated variables (csv) files, then written into
        /// constants. Here are the string translations of hardwritten messages.
        /// For example, statements like 'out[out.Length-1]= "Title"' become
        /// 'out[out.Length-1]= web_root + forms + title + request.QueryString'.
        /// (Version 1.1.721 begins this translativity, but for now all these concepts remain
        /// non-translatable- something we will need to fix once we have the
        /// needed F# code.)
        /// </summary>
        /// <TRANS translativity moved to CsFindTranslativeWords> ;; (Do not update this file except in that module.)
        /// <prelude is all the csv lines from after 'phrases' through to before 'irregulars_with_plurals' section.> ;;

        public static int TRANS_NEW_SECTION = 0;
        /// <summary>
        /// Each TRANS_ value is an iTransID, the index into sTransKeys and sTransTitles for that
        /// phrase. The values run from 0 through 764 with no gaps. iNumberOfTranslationKeys must
        /// therefore be large enough for index 764, and it must stay below 32767.
        /// </summary>
        public static int TRANS_AnnWorkingOnCourse = 1;
        /// <summary>
        /// The Logon phrases 2 through 6 are consecutive pieces of the logon form: prelude, name,
        /// password, button and postscript.
        /// </summary>
        public static int TRANS_LogonPrelude = 2;
        public static int TRANS_LogonName = 3;
        public static int TRANS_LogonPassword = 4;
        public static int TRANS_LogonButtonWord = 5;
        public static int TRANS_LogonPostscript = 6;
        public static int TRANS_LabelCourseSyllabus = 7;
        public static int TRANS_LabelCurrentClass = 8;
        public static int TRANS_LabelCategoriesIndex = 9;
        public static int TRANS_LabelEventsIndex = 10;
        public static int TRANS_LabelCoursePreamble = 11;
        public static int TRANS_LabelSearchResults = 12;
        public static int TRANS_LogonNotRecognized = 13;
        public static int TRANS_LogonLeftFieldBlank = 14;
        /// <summary>
        /// Ticket phrases with Begin, Hyper and End suffixes are three pieces of one sentence.
        /// Hyper is the part rendered as the link, placed between Begin and End.
        /// </summary>
        public static int TRANS_TicketValidationHeading = 15;
        public static int TRANS_TicketValidationInstructions1 = 16;
        public static int TRANS_TicketValidationFirstNamePrompt = 17;
        public static int TRANS_TicketValidationLastNamePrompt = 18;
        public static int TRANS_TicketValidationInstructions2 = 19;
        public static int TRANS_TicketValidationTicketPrompt = 20;
        public static int TRANS_TicketValidationSubmitButtonLabel = 21;
        public static int TRANS_TicketNotValidatedHeading = 22;
        public static int TRANS_TicketNotValidatedInvalidForm = 23;
        public static int TRANS_TicketNotValidatedIncompleteForm = 24;
        public static int TRANS_TicketNotValidatedInvalidTicket = 25;
        public static int TRANS_TicketName1DoesNotMatchHeading = 26;
        public static int TRANS_TicketDoesNotMatchText = 27;
        public static int TRANS_TicketName2DoesNotMatchHeading = 28;
        public static int TRANS_TicketAlreadyUsedHeading = 29;
        public static int TRANS_TicketAlreadyUsedText = 30;
        /// <summary>
        /// The Pre and Post pairs, such as 33/34 and 35/36, wrap text that is inserted between
        /// them.
        /// </summary>
        public static int TRANS_TicketSelectNameAndPasswordHeading = 31;
        public static int TRANS_TicketSelectNameAndPasswordStandard = 32;
        public static int TRANS_TicketSelectNameAndPasswordDemoPre = 33;
        public static int TRANS_TicketSelectNameAndPasswordDemoPost = 34;
        public static int TRANS_TicketSelectNameAndPasswordAuthorPre = 35;
        public static int TRANS_TicketSelectNameAndPasswordAuthorPost = 36;
        public static int TRANS_TicketTypeChosenPassword = 37;
        public static int TRANS_TicketPasswordPrompt = 38;
        public static int TRANS_TicketRememberPassword = 39;
        public static int TRANS_TicketPasswordButtonName = 40;
        public static int TRANS_TicketPasswordNotAcceptedHeading = 41;
        public static int TRANS_TicketPasswordNotAcceptedInvalid = 42;
        public static int TRANS_TicketPasswordNotAcceptedIncomplete = 43;
        public static int TRANS_TicketPleaseScrollTryAgain = 44;
        public static int TRANS_TicketPleaseClickBackTryAgain = 45;
        public static int TRANS_TicketPasswordNotAcceptedNotMatching = 46;
        public static int TRANS_TicketSerfNameNotUniqueHeading = 47;
        public static int TRANS_TicketSerfNameNotUniqueText = 48;
        public static int TRANS_TicketNameProblemHeading = 49;
        public static int TRANS_TicketNameProblemText = 50;
        public static int TRANS_TicketNameProblemRegisteringHeading = 51;
        public static int TRANS_TicketNameProblemRegisteringText = 52;
        public static int TRANS_TicketNamePasswordAccepted = 53;
        public static int TRANS_LogonSerfSystemOptions = 54;
        public static int TRANS_LogonSerfAdministratorOptions = 55;
        public static int TRANS_LogonSerfInstructorOptions = 56;
        public static int TRANS_LogonSerfAssistantOptions = 57;
        public static int TRANS_SecurityCheckHeading = 58;
        public static int TRANS_SecurityCheckText = 59;
        public static int TRANS_CDSetupHeading = 60;
        public static int TRANS_CDSetupWindows = 61;
        public static int TRANS_CDSetupWindowsPrompt = 62;
        public static int TRANS_CDSetupMac = 63;
        public static int TRANS_CDSetupMacPrompt = 64;
        public static int TRANS_CDSetupButtonMessage = 65;
        public static int TRANS_CDSetupButtonLabel = 66;
        public static int TRANS_CDSetupNotChangedHeading = 67;
        public static int TRANS_CDSetupNotChangedInvalid = 68;
        public static int TRANS_CDSetupNotChangedBlank = 69;
        public static int TRANS_CDSetupNotChangedBoth = 70;
        public static int TRANS_CDSetupNotChangedDriveRoom = 71;
        public static int TRANS_CDSetupChangedHeading = 72;
        public static int TRANS_CDSetupChangedMessage = 73;
        /// <summary>
        /// The RequestNotFound pieces 74 through 79 are joined in order. The sysadmin piece, 78,
        /// sits between the email Pre and Post pieces.
        /// </summary>
        public static int TRANS_RequestNotFoundHeading = 74;
        public static int TRANS_RequestNotFoundTextPre = 75;
        public static int TRANS_RequestNotFoundTextPost = 76;
        public static int TRANS_RequestNotFoundEmailPre = 77;
        public static int TRANS_RequestNotFoundSysadmin = 78;
        public static int TRANS_RequestNotFoundEmailPost = 79;
        public static int TRANS_TicketRequestFormHeading = 80;
        public static int TRANS_TicketRequestFormText1 = 81;
        public static int TRANS_TicketRequestFormProblem1 = 82;
        public static int TRANS_TicketRequestFormProblem2 = 83;
        public static int TRANS_TicketRequestGetNameText = 84;
        public static int TRANS_TicketRequestFirstNamePrompt = 85;
        public static int TRANS_TicketRequestLastNamePrompt = 86;
        public static int TRANS_TicketRequestGetEmailText = 87;
        public static int TRANS_TicketRequestEmailPrompt = 88;
        public static int TRANS_TicketRequestPlaceText = 89;
        public static int TRANS_TicketRequestPlacePrompt = 90;
        public static int TRANS_TicketRequestPositionText = 91;
        public static int TRANS_TicketRequestPositionPrompt = 92;
        public static int TRANS_TicketRequestAddressText = 93;
        public static int TRANS_TicketRequestStreetPrompt = 94;
        public static int TRANS_TicketRequestCityPrompt = 95;
        public static int TRANS_TicketRequestStatePrompt = 96;
        public static int TRANS_TicketRequestZipPrompt = 97;
        public static int TRANS_TicketRequestSubmitText = 98;
        public static int TRANS_TicketRequestSubmitButtonLabel = 99;
        public static int TRANS_TicketRequestMissingHeading = 100;
        public static int TRANS_TicketRequestMissingText = 101;
        public static int TRANS_TicketRequestInvalidEmailHeading = 102;
        public static int TRANS_TicketRequestInvalidEmailText = 103;
        public static int TRANS_TicketRequestDuplicateEmailHeading = 104;
        public static int TRANS_TicketRequestDuplicateEmailText = 105;
        public static int TRANS_TicketRequestSysadminEmail1 = 106;
        public static int TRANS_TicketRequestSysadminEmail2 = 107;
        public static int TRANS_TicketRequestSysadminEmail3 = 108;
        public static int TRANS_TicketRequestMaxDemosHeading = 109;
        public static int TRANS_TicketRequestMaxDemosText = 110;
        public static int TRANS_TicketRequestCouldNotCreateHeading = 111;
        public static int TRANS_TicketRequestCouldNotCreateText = 112;
        public static int TRANS_SearchHeading = 113;
        public static int TRANS_SearchText = 114;
        public static int TRANS_SearchWord = 115;
        public static int TRANS_SearchEverything = 116;
        public static int TRANS_SearchClassTitles = 117;
        public static int TRANS_SearchClassEvents = 118;
        public static int TRANS_SearchLogisticTitles = 119;
        public static int TRANS_SearchLogisticEvents = 120;
        public static int TRANS_SearchPreamble = 121;
        public static int TRANS_SearchMultimediaGraphics = 122;
        public static int TRANS_SearchMultimediaMovies = 123;
        public static int TRANS_SearchMultimediaSounds = 124;
        public static int TRANS_SearchObservationalAssignments = 125;
        public static int TRANS_SearchSubmitFileAssignments = 126;
        public static int TRANS_SearchWebPortfolioAssignments = 127;
        public static int TRANS_SearchWebQueryAssignments = 128;
        public static int TRANS_SearchWebSites = 129;
        public static int TRANS_SearchForKeywordOrPhrase = 130;
        public static int TRANS_SearchOtherKeywords = 131;
        public static int TRANS_SearchAnd = 132;
        public static int TRANS_SearchNotText = 133;
        public static int TRANS_SearchNot = 134;
        public static int TRANS_SearchClickText = 135;
        public static int TRANS_SearchButtonLabel = 136;
        /// <summary>
        /// Syllabus phrases with Word and Plural variants, such as 156/157, 162/163 and 166/167,
        /// hold the singular and plural forms of one unit. The code chooses between them by count.
        /// </summary>
        public static int TRANS_SyllabusNoEvents = 137;
        public static int TRANS_SyllabusThisIsExamPre = 138;
        public static int TRANS_SyllabusThisIsExamPost = 139;
        public static int TRANS_SyllabusThisIsStrandPre = 140;
        public static int TRANS_SyllabusThisIsStrandPost = 141;
        public static int TRANS_SyllabusThisIsSurveyPre = 142;
        public static int TRANS_SyllabusThisIsSurveyPost = 143;
        public static int TRANS_SyllabusThisIsAssessPre = 144;
        public static int TRANS_SyllabusThisIsAssessPost = 145;
        public static int TRANS_SyllabusTrackingLabel = 146;
        public static int TRANS_SyllabusTrackingNoticeDone = 147;
        public static int TRANS_SyllabusTrackingNoticeNotDone = 148;
        public static int TRANS_SyllabusSearchFoundNothing = 149;
        public static int TRANS_SyllabusHasNoPreamble = 150;
        public static int TRANS_SyllabusHasGalleryBegin = 151;
        public static int TRANS_SyllabusHasGalleryHyper = 152;
        public static int TRANS_SyllabusHasGalleryEnd = 153;
        public static int TRANS_SyllabusNoDueDate = 154;
        public static int TRANS_SyllabusDeadlineBegin = 155;
        public static int TRANS_SyllabusDeadlineDayWord = 156;
        public static int TRANS_SyllabusDeadlineDayPlural = 157;
        public static int TRANS_SyllabusDeadlineEnd = 158;
        public static int TRANS_SyllabusDueDateThereforeBegin = 159;
        public static int TRANS_SyllabusDueDateThereforeEnd = 160;
        public static int TRANS_SyllabusCountsBegin = 161;
        public static int TRANS_SyllabusPointWord = 162;
        public static int TRANS_SyllabusPointPlural = 163;
        public static int TRANS_SyllabusCountsEnd = 164;
        public static int TRANS_SyllabusLateBegin = 165;
        public static int TRANS_SyllabusLateDayWord = 166;
        public static int TRANS_SyllabusLateDayPlural = 167;
        public static int TRANS_SyllabusLateEnd = 168;
        public static int TRANS_SyllabusLeftComment = 169;
        public static int TRANS_SyllabusGradeIsBegin = 170;
        public static int TRANS_SyllabusGradeIsEnd = 171;
        public static int TRANS_SyllabusPracticeQuestion = 172;
        public static int TRANS_SyllabusHoliday = 173;
        public static int TRANS_SyllabusReminder = 174;
        public static int TRANS_SyllabusVacation = 175;
        public static int TRANS_SyllabusAnnouncement = 176;
        public static int TRANS_SyllabusClassDefaultLabel = 177;
        public static int TRANS_SyllabusItemTrueFalse = 178;
        public static int TRANS_SyllabusItemMultiple = 179;
        public static int TRANS_SyllabusItemFillIn = 180;
        public static int TRANS_SyllabusItemShort = 181;
        public static int TRANS_SyllabusItemSlider = 182;
        public static int TRANS_SyllabusItemExpo = 183;
        public static int TRANS_SyllabusItemMap = 184;
        public static int TRANS_SyllabusFolioSubmitBegin = 185;
        public static int TRANS_SyllabusFolioSubmitSubmit = 186;
        public static int TRANS_SyllabusFolioSubmitEnd = 187;
        public static int TRANS_SyllabusFolioSubmitted = 188;
        public static int TRANS_SyllabusStillCanChangeBegin = 189;
        public static int TRANS_SyllabusStillCanChangeHyper = 190;
        public static int TRANS_SyllabusStillCanChangeEnd = 191;
        public static int TRANS_SyllabusYourGradeBegin = 192;
        public static int TRANS_SyllabusYourGradeEnd = 193;
        public static int TRANS_SyllabusGradeRetryBegin = 194;
        public static int TRANS_SyllabusGradeRetryHyper = 195;
        public static int TRANS_SyllabusGradeRetryEnd = 196;
        public static int TRANS_SyllabusInstructorComment = 197;
        public static int TRANS_SyllabusObserveExplain = 198;
        public static int TRANS_SyllabusQuerySubmitBegin = 199;
        public static int TRANS_SyllabusQuerySubmitSubmit = 200;
        public static int TRANS_SyllabusQuerySubmitEnd = 201;
        public static int TRANS_SyllabusQuerySubmitted = 202;
        public static int TRANS_SyllabusFileSubmitBegin = 203;
        public static int TRANS_SyllabusFileSubmitSubmit = 204;
        public static int TRANS_SyllabusFileSubmitEnd = 205;
        public static int TRANS_SyllabusFileSubmitted = 206;
        public static int TRANS_SyllabusPracticeExam = 207;
        public static int TRANS_SyllabusInterruptExam = 208;
        public static int TRANS_SyllabusNotStartedExam = 209;
        public static int TRANS_SyllabusExamDeadlinePassed = 210;
        /// <summary>
        /// The CannotStartYet, CannotTakeNow and RetriesTime pieces for exams, tutorials, surveys
        /// and assessments have their Middle and End parts at 306 through 329, not next to their
        /// Begin parts. Any lookup has to use the listed values, not an assumed offset.
        /// </summary>
        public static int TRANS_SyllabusExamCannotStartYetBegin = 211;
        public static int TRANS_SyllabusExamCannotTakeNowBegin = 212;
        public static int TRANS_SyllabusExamCanTakeBegin = 213;
        public static int TRANS_SyllabusExamCanTakeHyper = 214;
        public static int TRANS_SyllabusExamCanTakeEnd = 215;
        public static int TRANS_SyllabusPracticeTutorial = 216;
        public static int TRANS_SyllabusInterruptTutorial = 217;
        public static int TRANS_SyllabusNotStartedTutorial = 218;
        public static int TRANS_SyllabusTutorialDeadlinePassed = 219;
        public static int TRANS_SyllabusTutorialCannotStartYet = 220;
        public static int TRANS_SyllabusTutorialCannotTakeNow = 221;
        public static int TRANS_SyllabusTutorialCanTakeBegin = 222;
        public static int TRANS_SyllabusTutorialCanTakeHyper = 223;
        public static int TRANS_SyllabusTutorialCanTakeEnd = 224;
        public static int TRANS_SyllabusInterruptSurvey = 225;
        public static int TRANS_SyllabusCompletedSurveyBegin = 226;
        public static int TRANS_SyllabusCompletedSurveyHyper1 = 227;
        public static int TRANS_SyllabusCompletedSurveyMiddle = 228;
        public static int TRANS_SyllabusCompletedSurveyHyper2 = 229;
        public static int TRANS_SyllabusCompletedSurveyEnd = 230;
        public static int TRANS_SyllabusSurveyNotStarted = 231;
        public static int TRANS_SyllabusSurveyDeadlinePassed = 232;
        public static int TRANS_SyllabusSurveyCanTakeBegin = 233;
        public static int TRANS_SyllabusSurveyCanTakeHyper = 234;
        public static int TRANS_SyllabusSurveyCanTakeEnd = 235;
        public static int TRANS_SyllabusInterruptAssess = 236;
        public static int TRANS_SyllabusAssessNotStarted = 237;
        public static int TRANS_SyllabusAssessDeadlinePassed = 238;
        public static int TRANS_SyllabusAssessCanTakeBegin = 239;
        public static int TRANS_SyllabusAssessCanTakeHyper = 240;
        public static int TRANS_SyllabusAssessCanTakeEnd = 241;
        public static int TRANS_SyllabusHaveNotAnsweredBegin = 242;
        public static int TRANS_SyllabusHaveNotAnsweredEnd = 243;
        public static int TRANS_SyllabusHaveNotAnsweredPrompt = 244;
        public static int TRANS_SyllabusPassedExam = 245;
        public static int TRANS_SyllabusNotPassedExam = 246;
        public static int TRANS_SyllabusExamRetriesBegin = 247;
        public static int TRANS_SyllabusExamRetriesTimeWord = 248;
        public static int TRANS_SyllabusExamRetriesTimePlural = 249;
        public static int TRANS_SyllabusExamRetriesAllowedBegin = 250;
        public static int TRANS_SyllabusExamRetriesAllowedEnd = 251;
        public static int TRANS_SyllabusExamCanRetakeBegin = 252;
        public static int TRANS_SyllabusExamCanRetakeHyper = 253;
        public static int TRANS_SyllabusExamCanRetakeEnd = 254;
        public static int TRANS_SyllabusExamCannotRetake = 255;
        public static int TRANS_SyllabusExamReviewBegin = 256;
        public static int TRANS_SyllabusExamReviewHyper = 257;
        public static int TRANS_SyllabusExamReviewEnd = 258;
        public static int TRANS_SyllabusPassedTutorial = 259;
        public static int TRANS_SyllabusNotPassedTutorial = 260;
        public static int TRANS_SyllabusTutorialRetryBegin = 261;
        public static int TRANS_SyllabusTutorialRetryTimeWord = 262;
        public static int TRANS_SyllabusTutorialRetryTimePlural = 263;
        public static int TRANS_SyllabusTutorialRetryAllowedBegin = 264;
        public static int TRANS_SyllabusTutorialRetryAllowedEnd = 265;
        public static int TRANS_SyllabusTutorialCannotTryAgain = 266;
        public static int TRANS_SyllabusTutorialReviewBegin = 267;
        public static int TRANS_SyllabusTutorialReviewHyper = 268;
        public static int TRANS_SyllabusTutorialReviewEnd = 269;
        public static int TRANS_SyllabusPassedSurvey = 270;
        public static int TRANS_SyllabusNotPassedSurvey = 271;
        public static int TRANS_SyllabusSurveyRetriesBegin = 272;
        public static int TRANS_SyllabusSurveyRetriesTimeWord = 273;
        public static int TRANS_SyllabusSurveyRetriesTimePlural = 274;
        public static int TRANS_SyllabusSurveyRetriesAllowedBegin = 275;
        public static int TRANS_SyllabusSurveyRetriesAllowedEnd = 276;
        public static int TRANS_SyllabusSurveyCannotStartYet = 277;
        public static int TRANS_SyllabusSurveyCannotTakeNow = 278;
        public static int TRANS_SyllabusSurveyCanRetakeBegin = 279;
        public static int TRANS_SyllabusSurveyCanRetakeHyper = 280;
        public static int TRANS_SyllabusSurveyCanRetakeEnd = 281;
        public static int TRANS_SyllabusSurveyCannotRetake = 282;
        public static int TRANS_SyllabusSurveyReviewBegin = 283;
        public static int TRANS_SyllabusSurveyReviewHyper = 284;
        public static int TRANS_SyllabusSurveyReviewEnd = 285;
        public static int TRANS_SyllabusPassedAssess = 286;
        public static int TRANS_SyllabusNotPassedAssess = 287;
        public static int TRANS_SyllabusAssessRetriesBegin = 288;
        public static int TRANS_SyllabusAssessRetriesTimeWord = 289;
        public static int TRANS_SyllabusAssessRetriesTimePlural = 290;
        public static int TRANS_SyllabusAssessRetriesAllowedBegin = 291;
        public static int TRANS_SyllabusAssessRetriesAllowedEnd = 292;
        public static int TRANS_SyllabusAssessCannotStartYet = 293;
        public static int TRANS_SyllabusAssessCannotTakeNow = 294;
        public static int TRANS_SyllabusAssessCannotTryAgain = 295;
        public static int TRANS_SyllabusAssessReviewBegin = 296;
        public static int TRANS_SyllabusAssessReviewHyper = 297;
        public static int TRANS_SyllabusAssessReviewEnd = 298;
        public static int TRANS_SyllabusItemAnswerBegin = 299;
        public static int TRANS_SyllabusItemAnswerMiddle = 300;
        public static int TRANS_SyllabusChoiceAnswer = 301;
        public static int TRANS_SyllabusTypeExam = 302;
        public static int TRANS_SyllabusTypeStrand = 303;
        public static int TRANS_SyllabusTypeSurvey = 304;
        public static int TRANS_SyllabusTypeAssessment = 305;
        public static int TRANS_SyllabusExamCannotStartYetEnd = 306;
        public static int TRANS_SyllabusExamCannotTakeNowMiddle = 307;
        public static int TRANS_SyllabusExamCannotTakeNowEnd = 308;
        public static int TRANS_SyllabusExamRetriesTimeEnd = 309;
        public static int TRANS_SyllabusTutorialRetryTimeEnd = 310;
        public static int TRANS_SyllabusAssessRetriesTimeEnd = 311;
        public static int TRANS_SyllabusSurveyRetriesTimeEnd = 312;
        public static int TRANS_SyllabusPassedExamEnd = 313;
        public static int TRANS_SyllabusNotPassedExamEnd = 314;
        public static int TRANS_SyllabusPassedTutorialEnd = 315;
        public static int TRANS_SyllabusNotPassedTutorialEnd = 316;
        public static int TRANS_SyllabusPassedSurveyEnd = 317;
        public static int TRANS_SyllabusNotPassedSurveyEnd = 318;
        public static int TRANS_SyllabusPassedAssessEnd = 319;
        public static int TRANS_SyllabusNotPassedAssessEnd = 320;
        public static int TRANS_SyllabusTutorialCannotStartYetEnd = 321;
        public static int TRANS_SyllabusTutorialCannotTakeNowMiddle = 322;
        public static int TRANS_SyllabusTutorialCannotTakeNowEnd = 323;
        public static int TRANS_SyllabusSurveyCannotStartYetEnd = 324;
        public static int TRANS_SyllabusSurveyCannotTakeNowMiddle = 325;
        public static int TRANS_SyllabusSurveyCannotTakeNowEnd = 326;
        public static int TRANS_SyllabusAssessCannotStartYetEnd = 327;
        public static int TRANS_SyllabusAssessCannotTakeNowMiddle = 328;
        public static int TRANS_SyllabusAssessCannotTakeNowEnd = 329;
        /// <summary>
        /// The submit phrases start at 330. The Format options 335 through 337 are the three
        /// choices offered by TRANS_SubmitFormatPrompt.
        /// </summary>
        public static int TRANS_SubmitWebFolioTitle = 330;
        public static int TRANS_SubmitWebFolioPrompt = 331;
        public static int TRANS_SubmitURLLabel = 332;
        public static int TRANS_SubmitTextBoxPrompt = 333;
        public static int TRANS_SubmitFormatPrompt = 334;
        public static int TRANS_FormatPreserveCarriageReturns = 335;
        public static int TRANS_FormatPreformatted = 336;
        public static int TRANS_FormatHtml = 337;
        public static int TRANS_AssignSubmitButtonPrompt = 338;
        public static int TRANS_AssignSubmitButtonLabel = 339;
        public static int TRANS_SubmitWebQueryTitle = 340;
        public static int TRANS_SubmitWebQueryPrompt = 341;
        public static int TRANS_SubmitFileTitle = 342;
        public static int TRANS_SubmitFilePrompt = 343;
        public static int TRANS_SubmitFileSubmitButtonPrompt = 344;
        public static int TRANS_SubmitNoAssignmentsExistTitle = 345;
        public static int TRANS_SubmitNoAssignmentsExistMessage = 346;
        public static int TRANS_SubmitAssignmentsTitle = 347;
        public static int TRANS_SubmitAssignmentsMenuText = 348;
        public static int TRANS_SubmitAssignmentsAssignmentLabel = 349;
        public static int TRANS_SubmitAssignmentsPrompt = 350;
        public static int TRANS_SubmitAssignmentsSubmitLabel = 351;
        public static int TRANS_SubmitFileEmptyErrorTitle = 352;
        public static int TRANS_SubmitFileEmptyErrorMessage = 353;
        public static int TRANS_SubmitAnswerEmptyFieldTitle = 354;
        public static int TRANS_SubmitAnswerEmptyFieldMessage = 355;
        public static int TRANS_SubmitFileMaxSizeTitle = 356;
        public static int TRANS_SubmitFileMaxSizeBegin = 357;
        public static int TRANS_SubmitFileMaxSizeEnd = 358;
        public static int TRANS_SubmitFileTooLarge = 359;
        public static int TRANS_SubmitFileReduceSize = 360;
        public static int TRANS_SubmitFileUnsupportedTitle = 361;
        public static int TRANS_SubmitFileUnsupportedMessage = 362;
        public static int TRANS_AssignAlreadyGradedTitle = 363;
        public static int TRANS_AssignAlreadyGradedMessage = 364;
        public static int TRANS_AssignSubmittedTitle = 365;
        public static int TRANS_AssignSubmittedMessage = 366;
        public static int TRANS_SubmitAssignUntitledParen = 367;
        public static int TRANS_AssignWebfolioReads = 368;
        public static int TRANS_AssignWebQueryReads = 369;
        public static int TRANS_AssignSubmitFileReads = 370;
        public static int TRANS_AssignSyntaxTitle = 371;
        public static int TRANS_AssignSyntaxMessageBegin = 372;
        public static int TRANS_AssignSyntaxMessageEnd = 373;
        public static int TRANS_AssignCommentSyntaxTitle = 374;
        public static int TRANS_AssignCommentSyntaxMessageBegin = 375;
        public static int TRANS_AssignCommentSyntaxMessageEnd = 376;
        public static int TRANS_AssignNotFoundWarnTitle = 377;
        public static int TRANS_AssignNotFoundWarnMessage = 378;
        public static int TRANS_InspectAssTitle = 379;
        public static int TRANS_InspectAssPrintedBelow = 380;
        public static int TRANS_InspectAssSubmissionLabel = 381;
        public static int TRANS_InspectAssNotYetBegin = 382;
        public static int TRANS_InspectAssNotYetMiddle = 383;
        public static int TRANS_InspectAssNotYetEnd = 384;
        public static int TRANS_InspectAssRecordsLabel = 385;
        public static int TRANS_InspectAssInstructorComment = 386;
        public static int TRANS_InspectAssAnswerLabel = 387;
        public static int TRANS_InspectAssChoiceNumber = 388;
        public static int TRANS_InspectAssAssignmentLabel = 389;
        public static int TRANS_InspectAssWebfolioLabel = 390;
        public static int TRANS_InspectAssObserveLabel = 391;
        public static int TRANS_InspectAssQueryLabel = 392;
        public static int TRANS_InspectAssFileLabel = 393;
        public static int TRANS_InspectAssTrueFalseLabel = 394;
        public static int TRANS_InspectAssChoiceLabel = 395;
        public static int TRANS_InspectAssFillinLabel = 396;
        public static int TRANS_InspectAssShortAnsLabel = 397;
        public static int TRANS_InspectAssSliderLabel = 398;
        public static int TRANS_InspectAssExamLabel = 399;
        public static int TRANS_InspectAssStrandLabel = 400;
        public static int TRANS_InspectAssImageMapLabel = 401;
        public static int TRANS_InspectAssSurveyLabel = 402;
        public static int TRANS_InspectAssAssessLabel = 403;
        public static int TRANS_InspectAssDateLabel = 404;
        public static int TRANS_InspectAssGradeLabel = 405;
        public static int TRANS_InspectAssStillChangeBegin = 406;
        public static int TRANS_InspectAssStillChangeHyper = 407;
        public static int TRANS_InspectAssStillChangeEnd = 408;
        public static int TRANS_InspectAssNotAnsweredItem = 409;
        public static int TRANS_InspectAssNotTakenExam = 410;
        public static int TRANS_InspectExamDeadlinePassed = 411;
        public static int TRANS_InspectNotScheduledBegin = 412;
        public static int TRANS_InspectNotScheduledEnd = 413;
        public static int TRANS_InspectScoreOnExamWasBegin = 414;
        public static int TRANS_InspectScoreOnExamWasEnd = 415;
        public static int TRANS_InspectNoScoreOnExam = 416;
        public static int TRANS_InspectScoreOnStrandWasBegin = 417;
        public static int TRANS_InspectScoreOnStrandWasEnd = 418;
        public static int TRANS_InspectScoreOnSurveyWasBegin = 419;
        public static int TRANS_InspectScoreOnSurveyWasEnd = 420;
        public static int TRANS_InspectScoreOnAssessWasBegin = 421;
        public static int TRANS_InspectScoreOnAssessWasEnd = 422;
        public static int TRANS_InspectChangedYourScoreBegin = 423;
        public static int TRANS_InspectChangedYourScoreEnd = 424;
        public static int TRANS_InspectTrackingLabel = 425;
        public static int TRANS_InspectTrackingNotice = 426;
        public static int TRANS_InspectWeightLabel = 427;
        public static int TRANS_InspectPracticeExamDoesNotCount = 428;
        public static int TRANS_InspectPracticeStrandDoesNotCount = 429;
        public static int TRANS_InspectPracticeModuleDoesNotCount = 430;
        public static int TRANS_InspectDeadlineLabel = 431;
        public static int TRANS_InspectGalleryLabel = 432;
        /// <summary>
        /// The gallery phrases are split by the return-to-syllabus triple at 435 through 437, so
        /// gallery text is not one continuous range.
        /// </summary>
        public static int TRANS_GalleryTitle = 433;
        public static int TRANS_GalleryNothingYet = 434;
        public static int TRANS_SystemReturnToSyllabusBegin = 435;
        public static int TRANS_SystemReturnToSyllabusHyper = 436;
        public static int TRANS_SystemReturnToSyllabusEnd = 437;
        public static int TRANS_GalleryAnonymous = 438;
        public static int TRANS_GalleryNoGradeYet = 439;
        public static int TRANS_GalleryStudentCommentary = 440;
        public static int TRANS_GalleryGradeLabel = 441;
        public static int TRANS_GalleryInstructorFeed = 442;
        /// <summary>
        /// The Panel phrases 443 through 472 label the navigation panel entries.
        /// </summary>
        public static int TRANS_PanelSyllabus = 443;
        public static int TRANS_PanelCurrentClass = 444;
        public static int TRANS_PanelBriefIndex = 445;
        public static int TRANS_PanelDetailedIndex = 446;
        public static int TRANS_PanelPreamble = 447;
        public static int TRANS_PanelSearch = 448;
        public static int TRANS_PanelViewComplete = 449;
        public static int TRANS_PanelAssignments = 450;
        public static int TRANS_PanelInspect = 451;
        public static int TRANS_PanelSubmit = 452;
        public static int TRANS_PanelGrades = 453;
        public static int TRANS_PanelCalendar = 454;
        public static int TRANS_PanelDaily = 455;
        public static int TRANS_PanelWeekly = 456;
        public static int TRANS_PanelMonthly = 457;
        public static int TRANS_PanelAddEvent = 458;
        public static int TRANS_PanelDeleteEvent = 459;
        public static int TRANS_PanelChangeEvent = 460;
        public static int TRANS_PanelEmail = 461;
        public static int TRANS_PanelInstructor = 462;
        public static int TRANS_PanelAssistant = 463;
        public static int TRANS_PanelClassmate = 464;
        public static int TRANS_PanelRegister = 465;
        public static int TRANS_PanelSystem = 466;
        public static int TRANS_PanelLogon = 467;
        public static int TRANS_PanelLogout = 468;
        public static int TRANS_PanelPassword = 469;
        public static int TRANS_PanelCdSetup = 470;
        public static int TRANS_PanelSwitchCourses = 471;
        public static int TRANS_PanelForums = 472;
        /// <summary>
        /// The Item type labels 473 through 484 name the item kinds shown to users. They are a
        /// separate sequence from the ITEM_ codes.
        /// </summary>
        public static int TRANS_ItemTrueFalseType = 473;
        public static int TRANS_ItemMultChoiceType = 474;
        public static int TRANS_ItemFillinType = 475;
        public static int TRANS_ItemShortAnsType = 476;
        public static int TRANS_ItemSliderType = 477;
        public static int TRANS_ItemExpoType = 478;
        public static int TRANS_ItemImageMapType = 479;
        public static int TRANS_ItemControlPanelType = 480;
        public static int TRANS_ItemMenuBarType = 481;
        public static int TRANS_ItemBannerType = 482;
        public static int TRANS_ItemTrailerType = 483;
        public static int TRANS_ItemTableType = 484;
        public static int TRANS_ItemTrue = 485;
        public static int TRANS_ItemFalse = 486;
        public static int TRANS_ItemAnswer = 487;
        public static int TRANS_ItemNext = 488;
        /// <summary>
        /// Time-limit endings come in singular and plural pairs for minutes and seconds (490/491
        /// and 492/493). The shared ending TRANS_ItemTimeLimitEnd is 715, and the coupling word is
        /// 534.
        /// </summary>
        public static int TRANS_ItemTimeLimitBegin = 489;
        public static int TRANS_ItemTimeLimitMinuteEnd = 490;
        public static int TRANS_ItemTimeLimitMinutesEnd = 491;
        public static int TRANS_ItemTimeLimitSecondEnd = 492;
        public static int TRANS_ItemTimeLimitSecondsEnd = 493;
        public static int TRANS_ItemSkippedStillCanBegin = 494;
        public static int TRANS_ItemSkippedStillCanHyper = 495;
        public static int TRANS_ItemSkippedStillCanEnd = 496;
        public static int TRANS_ItemSkippedMustAnswerNow = 497;
        public static int TRANS_ItemCanSkipBegin = 498;
        public static int TRANS_ItemCanSkipHyper = 499;
        public static int TRANS_ItemCanSkipEnd = 500;
        public static int TRANS_ItemCompExamBreakBegin = 501;
        public static int TRANS_ItemCompExamBreakHyper = 502;
        public static int TRANS_ItemCompExamBreakEnd = 503;
        public static int TRANS_ItemFeedback = 504;
        public static int TRANS_ItemContinue = 505;
        public static int TRANS_ItemCannotJudge = 506;
        public static int TRANS_ItemNoChooseMultHeading = 507;
        public static int TRANS_ItemNoChooseMultMessage = 508;
        public static int TRANS_ItemNoChooseFillHeading = 509;
        public static int TRANS_ItemNoChooseFillMessage = 510;
        public static int TRANS_ItemImageMapNullHeading = 511;
        public static int TRANS_ItemImageMapNullMessage = 512;
        public static int TRANS_ItemFeedbackCorrect = 513;
        public static int TRANS_ItemFeedbackAlreadyAnswered = 514;
        public static int TRANS_ItemFeedbackWrong = 515;
        public static int TRANS_ItemScoreSoFarBegin = 516;
        public static int TRANS_ItemScoreSoFarEnd = 517;
        public static int TRANS_ItemAnsweredAlreadyStrand = 518;
        public static int TRANS_ItemAnsweredAlreadySurvey = 519;
        public static int TRANS_ItemAnsweredAlreadyDiagnostic = 520;
        public static int TRANS_ItemAnsweredAlreadyExam = 521;
        public static int TRANS_ItemNotRecordedHeading = 522;
        public static int TRANS_ItemNotRecordedPrelude = 523;
        public static int TRANS_ItemNotRecordedPostlude = 524;
        /// <summary>
        /// The Module phrases start at 525. ModuleOnlyAvail has its Begin and Middle parts here,
        /// but its End part is 738.
        /// </summary>
        public static int TRANS_ModuleLastExamDayHeading = 525;
        public static int TRANS_ModuleLastExamDayBegin = 526;
        public static int TRANS_ModuleLastExamDayEnd = 527;
        public static int TRANS_ModuleNotYetHeading = 528;
        public static int TRANS_ModuleNotYetBegin = 529;
        public static int TRANS_ModuleNotYetEnd = 530;
        public static int TRANS_ModuleOnlyAvailHeading = 531;
        public static int TRANS_ModuleOnlyAvailBegin = 532;
        public static int TRANS_ModuleOnlyAvailMiddle = 533;
        public static int TRANS_ItemTimeLimitCoupling = 534;
        public static int TRANS_ModuleMaxTimesHead = 535;
        public static int TRANS_ModuleMaxTimesMessage = 536;
        public static int TRANS_ModuleNoSectionsHeading = 537;
        public static int TRANS_ModuleNoSectionsMessage = 538;
        public static int TRANS_ModuleBeginExamHeading = 539;
        public static int TRANS_ModuleBeginExamBegin = 540;
        public static int TRANS_ModuleBeginExamCharToAppend = 541;
        public static int TRANS_ModuleBeginExamOneItemAtOnce = 542;
        public static int TRANS_ModuleExamMustScoreBegin = 543;
        public static int TRANS_ModuleExamMustScoreEnd = 544;
        public static int TRANS_ModulePracticeExamDontCount = 545;
        public static int TRANS_ModuleExamCanReview = 546;
        public static int TRANS_ModuleExamCannotReview = 547;
        public static int TRANS_ModulePracticeBeginExam = 548;
        public static int TRANS_ModuleBeginStrandButton = 549;
        public static int TRANS_ModuleBeginSurveyButton = 550;
        public static int TRANS_ModuleBeginAssessButton = 551;
        public static int TRANS_ModuleBeginningExam = 552;
        public static int TRANS_ModuleBeginningExamSection = 553;
        public static int TRANS_ModuleExamSectionTitledBegin = 554;
        public static int TRANS_ModuleCompAnnOneSection = 555;
        public static int TRANS_ModuleCompAnnMultSections = 556;
        public static int TRANS_ModuleCompAnnCriteriaOneBegin = 557;
        public static int TRANS_ModuleCompAnnCriteriaOneMiddle = 558;
        public static int TRANS_ModuleCompAnnCriteriaOneEnd = 559;
        public static int TRANS_ModuleCompAnnCriteriaMultBegin = 560;
        public static int TRANS_ModuleCompAnnCriteriaMultMiddle = 561;
        public static int TRANS_ModuleCompAnnCriteriaMultEnd = 562;
        public static int TRANS_ModuleCompPresentOne = 563;
        public static int TRANS_ModuleCompPresentMultBegin = 564;
        public static int TRANS_ModuleCompPresentMultEnd = 565;
        public static int TRANS_ModuleCompPresentOnePlural = 566;
        public static int TRANS_ModuleCompPresentMultPluralBegin = 567;
        public static int TRANS_ModuleCompPresentMultPluralEnd = 568;
        public static int TRANS_ModuleRandom = 569;
        public static int TRANS_ModuleRandomSeeScoreItems = 570;
        public static int TRANS_ModuleRandomSeeScoreEndExam = 571;
        public static int TRANS_ModuleRandomSeeScoreEndOfMany = 572;
        public static int TRANS_ModuleFeedbackPerItem = 573;
        public static int TRANS_ModuleFeedbackPerSection = 574;
        public static int TRANS_ModuleFeedbackPerExam = 575;
        public static int TRANS_ModuleFeedbackNoneDuringSection = 576;
        public static int TRANS_ModuleFeedbackNoneDuringExam = 577;
        public static int TRANS_ModuleSectionHasTimeLimit = 578;
        public static int TRANS_ModuleExamHasTimeLimit = 579;
        /// <summary>
        /// The must-complete pieces 580 through 589 build one duration sentence. Hour, minute and
        /// second each have a singular and plural form, joined by Connect1 and Connect2, and the
        /// sentence closes with EndPunct.
        /// </summary>
        public static int TRANS_ModuleMustCompleteWithinBegin = 580;
        public static int TRANS_ModuleMustCompleteWithinHour = 581;
        public static int TRANS_ModuleMustCompleteWithinHours = 582;
        public static int TRANS_ModuleMustCompleteWithinConnect1 = 583;
        public static int TRANS_ModuleMustCompleteWithinMinute = 584;
        public static int TRANS_ModuleMustCompleteWithinMinutes = 585;
        public static int TRANS_ModuleMustCompleteWithinConnect2 = 586;
        public static int TRANS_ModuleMustCompleteWithinSecond = 587;
        public static int TRANS_ModuleMustCompleteWithinSeconds = 588;
        public static int TRANS_ModuleMustCompleteEndPunct = 589;
        public static int TRANS_ModuleOkSkipThisSection = 590;
        public static int TRANS_ModuleOkSkipThisExam = 591;
        public static int TRANS_ModuleNoSkipThisSection = 592;
        public static int TRANS_ModuleNoSkipThisExam = 593;
        public static int TRANS_ModuleOkChangeSection = 594;
        public static int TRANS_ModuleNoChangeSection = 595;
        public static int TRANS_ModuleOkChangeExam = 596;
        public static int TRANS_ModuleNoChangeExam = 597;
        public static int TRANS_ModuleClickBeginSection = 598;
        public static int TRANS_ModuleClickBeginExam = 599;
        public static int TRANS_ModuleClickBeginButton = 600;
        public static int TRANS_ModuleEndOfExam = 601;
        public static int TRANS_ModuleEndOfStrand = 602;
        public static int TRANS_ModuleEndOfSurvey = 603;
        public static int TRANS_ModuleEndOfAssess = 604;
        public static int TRANS_ModuleScoreOnExamIsBegin = 605;
        public static int TRANS_ModuleScoreOnExamIsEnd = 606;
        public static int TRANS_ModuleScoreOnSurveyIsBegin = 607;
        public static int TRANS_ModuleScoreOnSurveyIsEnd = 608;
        public static int TRANS_ModuleScoreOnStrandIsBegin = 609;
        public static int TRANS_ModuleScoreOnStrandIsEnd = 610;
        public static int TRANS_ModulePassExamCongratsBegin = 611;
        public static int TRANS_ModulePassExamCongratsEnd = 612;
        public static int TRANS_ModulePassSurveyCongratsBegin = 613;
        public static int TRANS_ModulePassSurveyCongratsEnd = 614;
        public static int TRANS_ModulePassStrandCongratsBegin = 615;
        public static int TRANS_ModulePassStrandCongratsEnd = 616;
        public static int TRANS_ModuleFailExamConsoleBegin = 617;
        public static int TRANS_ModuleFailExamConsoleEnd = 618;
        public static int TRANS_ModuleFailSurveyConsoleBegin = 619;
        public static int TRANS_ModuleFailSurveyConsoleEnd = 620;
        public static int TRANS_ModuleFailStrandConsoleBegin = 621;
        public static int TRANS_ModuleFailStrandConsoleEnd = 622;
        public static int TRANS_ModuleClickContinue = 623;
        public static int TRANS_ModulePromptExamCommentBegin = 624;
        public static int TRANS_ModulePromptExamCommentHyper = 625;
        public static int TRANS_ModulePromptExamCommentEnd = 626;
        public static int TRANS_ModulePromptStrandCommentBegin = 627;
        public static int TRANS_ModulePromptStrandCommentHyper = 628;
        public static int TRANS_ModulePromptStrandCommentEnd = 629;
        public static int TRANS_ModulePromptSurveyCommentBegin = 630;
        public static int TRANS_ModulePromptSurveyCommentHyper = 631;
        public static int TRANS_ModulePromptSurveyCommentEnd = 632;
        public static int TRANS_ModulePromptAssessCommentBegin = 633;
        public static int TRANS_ModulePromptAssessCommentHyper = 634;
        public static int TRANS_ModulePromptAssessCommentEnd = 635;
        public static int TRANS_ModuleScrlDownReviewExam = 636;
        public static int TRANS_ModuleScrlDownReviewStrand = 637;
        public static int TRANS_ModuleScrlDownReviewSurvey = 638;
        public static int TRANS_ModuleScrlDownReviewAssess = 639;
        public static int TRANS_ModuleChangeAnsContinueButton = 640;
        public static int TRANS_ModuleReviewAnsSection = 641;
        public static int TRANS_ModuleReviewAnsSectionMessage = 642;
        public static int TRANS_ModuleReviewScoreButton = 643;
        public static int TRANS_ModuleReviewWhenReadyToScore = 644;
        public static int TRANS_ModuleCompletedTitle = 645;
        public static int TRANS_ModuleResultsNotRecordTitle = 646;
        public static int TRANS_ModuleResultsNotRecordMessage = 647;
        public static int TRANS_ModuleResultsNotRecordNoWeights = 648;
        public static int TRANS_ModuleExamRanOutOfTime = 649;
        public static int TRANS_ModuleExamRanOutOfTimeAllDone = 650;
        public static int TRANS_ModuleExamCompScoreBegin = 651;
        public static int TRANS_ModuleExamCompScoreEnd = 652;
        public static int TRANS_ModuleExamCompScorePluralBegin = 653;
        public static int TRANS_ModuleExamCompScorePluralMiddle = 654;
        public static int TRANS_ModuleExamCompScorePluralEnd = 655;
        public static int TRANS_ModuleExamSectionScoreBegin = 656;
        public static int TRANS_ModuleExamSectionScoreEnd = 657;
        public static int TRANS_ModuleExamSectionEndBegin = 658;
        public static int TRANS_ModuleExamSectionEndEnd = 659;
        public static int TRANS_ModuleExamNoPassLinkBegin = 660;
        public static int TRANS_ModuleExamNoPassLinkHyper = 661;
        public static int TRANS_ModuleExamNoPassLinkEnd = 662;
        public static int TRANS_ModuleExamPassLinkBegin = 663;
        public static int TRANS_ModuleExamPassLinkHyper = 664;
        public static int TRANS_ModuleExamPassLinkEnd = 665;
        public static int TRANS_ModuleScrlDownReviewExamSection = 666;
        public static int TRANS_ModuleClickNextExamSection = 667;
        public static int TRANS_ModuleNextSectionContinueButton = 668;
        public static int TRANS_ModuleClickFinishExamSection = 669;
        public static int TRANS_ModuleNextSectionFinishButton = 670;
        public static int TRANS_ModuleNeedToResumeExam = 671;
        public static int TRANS_ModuleNeedToResumeSurvey = 672;
        public static int TRANS_ModuleNeedToResumeAssess = 673;
        public static int TRANS_ModuleNeedToResumeStrand = 674;
        public static int TRANS_ModuleNeedToResumeExamMsg = 675;
        public static int TRANS_ModuleNeedToResumeSurveyMsg = 676;
        public static int TRANS_ModuleNeedToResumeAssessMsg = 677;
        public static int TRANS_ModuleNeedToResumeStrandMsg = 678;
        public static int TRANS_ModuleResumingExam = 679;
        public static int TRANS_ModuleResumingSurvey = 680;
        public static int TRANS_ModuleResumingAssess = 681;
        public static int TRANS_ModuleResumingStrand = 682;
        public static int TRANS_ModuleResumingExamMsg = 683;
        public static int TRANS_ModuleResumingSurveyMsg = 684;
        public static int TRANS_ModuleResumingAssessMsg = 685;
        public static int TRANS_ModuleResumingStrandMsg = 686;
        public static int TRANS_ModuleResumingExamPrompt = 687;
        public static int TRANS_ModuleResumingSurveyPrompt = 688;
        public static int TRANS_ModuleResumingAssessPrompt = 689;
        public static int TRANS_ModuleResumingStrandPrompt = 690;
        public static int TRANS_ModuleResumingButton = 691;
        public static int TRANS_ModuleCanCancelForAnotherBegin = 692;
        public static int TRANS_ModuleCanCancelForAnotherHyper = 693;
        public static int TRANS_ModuleCanCancelForAnotherEnd = 694;
        public static int TRANS_ModuleCanCancelForOtherBegin = 695;
        public static int TRANS_ModuleCanCancelForOtherHyper = 696;
        public static int TRANS_ModuleCanCancelForOtherEnd = 697;
        public static int TRANS_ModuleNoNeedToBreakExam = 698;
        public static int TRANS_ModuleNoNeedToBreakExamMsg = 699;
        public static int TRANS_ModuleBreakOutDoneHeading = 700;
        public static int TRANS_ModuleBreakOutDoneMsgBegin = 701;
        public static int TRANS_ModuleBreakOutDoneMsgHyper = 702;
        public static int TRANS_ModuleBreakOutDoneMsgEnd = 703;
        public static int TRANS_ModuleOverYouReturnBegin = 704;
        public static int TRANS_ModuleOverYouReturnMiddle = 705;
        public static int TRANS_ModuleOverYouReturnEnd = 706;
        public static int TRANS_ModuleStatusResetTitle = 707;
        public static int TRANS_ModuleStatusResetMessage = 708;
        public static int TRANS_ModuleStatusHasBeenResetMsg = 709;
        public static int TRANS_ModuleSection4ChangeBegin = 710;
        public static int TRANS_ModuleSection4ChangeMiddle = 711;
        public static int TRANS_ModuleSection4ChangeYouAnswered = 712;
        public static int TRANS_ModuleSection4ChangeChoiceNumber = 713;
        public static int TRANS_ModuleSectionItemsAnswer = 714;
        public static int TRANS_ItemTimeLimitEnd = 715;
        public static int TRANS_ModuleSectionDisplayFeedback = 716;
        public static int TRANS_ModuleSectionDisplayUserComment = 717;
        public static int TRANS_ModuleSectionMakeComment = 718;
        public static int TRANS_ModuleSectionMakeCommentPrompt = 719;
        public static int TRANS_ModuleSectionMakeCommentButton = 720;
        public static int TRANS_ModuleReviewExam = 721;
        public static int TRANS_ModuleReviewStrand = 722;
        public static int TRANS_ModuleReviewSurvey = 723;
        public static int TRANS_ModuleReviewAssess = 724;
        public static int TRANS_ModuleReviewExamMsg = 725;
        public static int TRANS_ModuleReviewStrandMsg = 726;
        public static int TRANS_ModuleReviewSurveyMsg = 727;
        public static int TRANS_ModuleReviewAssessMsg = 728;
        public static int TRANS_ModuleReviewReturnSyllabusBegin = 729;
        public static int TRANS_ModuleReviewReturnSyllabusHyper = 730;
        public static int TRANS_ModuleReviewReturnSyllabusEnd = 731;
        /// <summary>
        /// This entry ends the run of consecutive module-review phrases.
        /// </summary>
        public static int TRANS_ModuleReviewReturnToSyllabus = 732;

        // end of 'serf option' example programs

        public static int TRANS_ModuleMakeComment = 733;
        /// <summary>
        /// The make-comment phrases continue at 733. New phrases are always given the next free
        /// index, so earlier iTransIDs stay the same.
        /// </summary>
        public static int TRANS_ModuleMakeCommentMsg = 734;
        public static int TRANS_ModuleMakeCommentDoneMsg = 735;
        public static int TRANS_ModuleMakeCommentDoneButton = 736;
        public static int TRANS_ModuleNoDiagnoses = 737;

        // end of 'serf_1_1_521_diagnoses' sequence items modstringslist fs variables_common

        public static int TRANS_ModuleOnlyAvailEnd = 738;
        /// <summary>
        /// The values from here on are later additions placed after the diagnoses block.
        /// ModuleOnlyAvailEnd at 738 completes the pieces that start at 531.
        /// </summary>
        public static int TRANS_ModulePracticeBeginExamButton = 739;
        public static int TRANS_SyllabusItemExtGraded = 740;
        public static int TRANS_SyllabusItemExtUngraded = 741;
        public static int TRANS_InspectAssExternalLabel = 742;
        public static int TRANS_ItemScoredExternalType = 743;
        public static int TRANS_ItemUnscoredExternalType = 744;
        public static int TRANS_SyllabusScoredExternalUnanswered = 745;
        public static int TRANS_SyllabusItemExtGradedNoMess = 746;
        public static int TRANS_SyllabusItemExtGradedYesMess = 747;
        public static int TRANS_InspectAssExtMsgLabel = 748;
        public static int TRANS_TicketRequestLicenseMess = 749;
        public static int TRANS_TicketRequestLicensePrompt = 750;
        public static int TRANS_ModuleDisplayForPrinting = 751;
        public static int TRANS_ItemTicketOfficeType = 752;
        public static int TRANS_SyllabusItemTicketOffice = 753;
        public static int TRANS_ItemDatabaseViewerType = 754;
        public static int TRANS_SyllabusItemDatabaseViewer = 755;
        public static int TRANS_ItemLeftSidebarType = 756;
        public static int TRANS_ItemRightSidebarType = 757;
        public static int TRANS_ItemLogonFormType = 758;
        public static int TRANS_SyllabusItemLogonForm = 759;
        public static int TRANS_ItemLogoutFormType = 760;
        public static int TRANS_SyllabusItemLogoutForm = 761;
        public static int TRANS_ItemSearchFormType = 762;
        public static int TRANS_SyllabusItemSearchForm = 763;
        /// <summary>
        /// At 764, this is the highest iTransID in this list. A new phrase would take 765, and the
        /// phrase count has to grow to match.
        /// </summary>
        public static int TRANS_CDSetupMacHaveOSXPrompt = 764;

        #endregion

        // <summary>
        // ASCII_CR, ASCII_LF, ASCII_SPACE
        // The character codes that the text wrappers in Utility.LongStringsAndFiles.cs look for and write,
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

        /// <summary>
        /// CONSTANTS FOR THE ELEMENTS OF TEST ITEMS
        /// The element kind stored in the Parameter column of the Items table. The values are the
        /// numbers that the item pages write and compare as literals: the renderer in Item.HtmlDisplayItem.cs,
        /// getNameOfTestItemParameter in Item.MoveFormsAndParameterNames.cs, the image-map areas (31, 32, 33) and the
        /// notch (23) in Utility.TitleAndNameLookups.cs, the control panel (40) and grade return (50) in
        /// action.item.cs, the colors (38) in Item.EditElementAndJudge.cs. 18 through 21 (correct/incorrect phrase
        /// anywhere/exactly here) are written as literals only; 25 through 29 are unused.
        /// </summary>

        public static int ELEMENT_TEXT_BLOCK = 1;
        public static int ELEMENT_IMAGE = 2;
        public static int ELEMENT_LEFT_ICON = 3;
        public static int ELEMENT_RIGHT_ICON = 4;
        public static int ELEMENT_ACCEPTABLE_INFORMAL_RESPONSE = 5;
        public static int ELEMENT_FEEDBACK_FOR_TRUE = 6;
        public static int ELEMENT_FEEDBACK_FOR_FALSE = 7;
        public static int ELEMENT_RESPONSE_BUTTON = 8;
        public static int ELEMENT_RESPONSE_BUTTON_MULTIPLE_POINTS = 9;
        public static int ELEMENT_NEXT_BUTTON_ON_CORRECT_RESPONSE = 10;
        public static int ELEMENT_FILL_IN_BLANK = 11;
        public static int ELEMENT_CORRECT_RESPONSE_FILL_IN_BLANK = 12;
        public static int ELEMENT_INCORRECT_RESPONSE_FILL_IN_BLANK = 13;
        public static int ELEMENT_OTHER_INCORRECT_RESPONSE = 14;
        public static int ELEMENT_NEXT_BUTTON_ON_FILLED_IN_BLANK = 15;
        public static int ELEMENT_SHORT_ANSWER_BLANK = 16;
        public static int ELEMENT_NEXT_BUTTON_ON_SUBMITTED_SHORT_ANSWER = 17;
        public static int ELEMENT_SLIDER = 22;
        public static int ELEMENT_SLIDER_NOTCH = 23;
        public static int ELEMENT_NEXT_BUTTON_ON_COMPLETION = 24;
        public static int ELEMENT_CENTERED_IMAGE = 30;
        public static int ELEMENT_SMALL_ACCEPTABLE_INFORMAL_RESPONSE = 31;
        public static int ELEMENT_SMALL_FEEDBACK_FOR_SPECIFIC_RESPONSE = 32;
        public static int ELEMENT_HYPERLINKED_IMAGE = 33;
        public static int ELEMENT_FLOATING_IMAGE = 34;
        public static int ELEMENT_FLOATING_TEXT = 35;
        /// <summary>
        /// The panel codes 36 through 39 have no ELEMENT_ prefix but belong to the same numbering:
        /// new column, table border and spacing, table colors, and begin table.
        /// </summary>
        public static int CHOOSE_SUB_CHILD_TREE = 36;
        public static int BEGIN_TABLE = 37;
        public static int DEFINE_COLORS_WITHIN_TABLES = 38;
        public static int CLOSE_OLD_TABLE_AND_OPEN_NEW_TABLE = 39;
        public static int ELEMENT_CONTROL_PANEL = 40;
        public static int ELEMENT_CLOSE_TABLE = 41;
        public static int ELEMENT_IMAGEMAP = 42;
        public static int TAG_ELEMENT_AS_DIAGNOSTIC_ANSWER = 43;
        public static int ELEMENT_MENU_BAR = 44;
        public static int ELEMENT_BANNER = 45;
        public static int ELEMENT_TRAILER = 46;
        public static int ELEMENT_GLOBAL_VARIABLE = 47;
        public static int ELEMENT_BUTTON = 48;
        public static int ELEMENT_RETURN_ADDRESS_VARIABLE_NAME = 49;
        public static int ELEMENT_GRADE_RETURN_VARIABLE_NAME = 50;
        public static int ELEMENT_FEEDBACK_RETURN_VARIABLE_NAME = 51;
        public static int ELEMENT_USER_NAME = 52;
        public static int ELEMENT_BACKPACK_VARIABLE = 53;
        public static int ELEMENT_FIRST_NAME = 54;
        public static int ELEMENT_LAST_NAME = 55;
        public static int ELEMENT_EMAIL_ADDRESS = 56;

        /// <summary>
        /// CONSTANTS FOR HTML INPUT FIELDS
        /// The iType argument of AppendHtmlField: 1 is text, 2 is password and 3 is hidden.
        /// </summary>

        public static int INPUT_TYPE_TEXT = 1;
        public static int INPUT_TYPE_PASSWORD = 2;
        public static int INPUT_TYPE_HIDDEN = 3;

        /// <summary>
        /// CONSTANTS FOR THE CATEGORIES OF TEST ITEMS
        /// The Category column of ItemIndex, which GetTestItemCategory returns and which the
        /// syllabus stores as the event type of an item event. The values are the numbers the
        /// files compare as literals: 13 through 18 and 23 in the item analysis and the syllabus
        /// item menu, 24 through 27 and 30 in Exam.AskNextItem.cs (the non-presenting panels), 31 and 32 in
        /// Item.return_from_external_item.cs, 33 for the ticket office in the syllabus.
        /// 19, 20, 28 and 29 are the module events (exam, strand, survey, self-assessment).
        /// </summary>

        public static int ITEM_TRUE_FALSE = 13;
        public static int ITEM_MULT_CHOICE = 14;
        public static int ITEM_FILLIN = 15;
        public static int ITEM_SHORT_ANSWER = 16;
        public static int ITEM_SLIDER = 17;
        public static int ITEM_EXPOSITORY = 18;
        public static int ITEM_IMAGE_MAP = 23;
        public static int ITEM_CONTROL_PANEL = 24;
        public static int ITEM_MENU_BAR = 25;
        public static int ITEM_BANNER = 26;
        public static int ITEM_TRAILER = 27;
        public static int ITEM_COLUMN = 30;
        public static int ITEM_SCORED_EXTERNAL = 31;
        public static int ITEM_UNSCORED_EXTERNAL = 32;
        public static int ITEM_TICKET_OFFICE = 33;

        /// <summary>
        /// Item kinds that only the judge (judgeAnswerReturnResultInArrayList) names, in its list
        /// of kinds that are not judged. No menu creates them and no table holds them, so they
        /// take the values after the highest category, 33, and match no stored item.
        /// </summary>
        public static int ITEM_SUBSET = 34;
        public static int ITEM_CODE = 35;
        public static int ITEM_DOCUMENT = 36;
        public static int ITEM_DOCUMENT_WITH_NOTES = 37;
        public static int ITEM_TRANSACTION_INTRODUCTION = 38;
        public static int ITEM_INVESTOR_REGISTRATION_FORM = 39;
        public static int ITEM_SPACER = 40;

        /// <summary>
        /// The item editor's names for the same categories, in the order of its icon list.
        /// Each TYPE_ code is the ITEM_ code of the same kind (TYPE_CUSTOM_TABLE is ITEM_COLUMN);
        /// the four modules have no ITEM_ name.
        /// </summary>
        public static int TYPE_TRUE_OR_FALSE_QUESTION = 13;
        public static int TYPE_MULTIPLE_CHOICE_QUESTION = 14;
        public static int TYPE_FILL_IN_QUESTION = 15;
        public static int TYPE_SHORT_ANSWER_QUESTION = 16;
        public static int TYPE_SLIDER_QUESTION = 17;
        public static int TYPE_EXPOSITORY_FRAME = 18;
        public static int TYPE_EXAMINATION = 19;
        public static int TYPE_STRAND_OF_INSTRUCTION = 20;
        public static int TYPE_IMAGEMAP = 23;
        public static int TYPE_SURVEY = 28;
        public static int TYPE_DIAGNOSTIC = 29;
        public static int TYPE_CUSTOM_TABLE = 30;
        public static int TYPE_EXTERNALLY_SCORED_OBJECT = 31;
        public static int TYPE_UNGRADED_EXTERNAL_PROCESS = 32;
        public static int TYPE_TICKET_OFFICE = 33;

        /// <summary>
        /// CONSTANTS FOR JUDGING ANSWERS
        /// The judge's names for the elements (Items.Parameter) that carry an answer, as it
        /// compares them and records them in ItemResults.ParameterID. Each is the element kind of
        /// the same number: 5 the true/false answer (the item analysis counts ParameterID 5), 6
        /// and 7 the true and false feedbacks that a diagnostic tag points at, 8 and 9 the correct
        /// answer and the distractor of a multiple choice item, 12, 13 and 14 the correct,
        /// incorrect and all-other answers of a fill-in, 18 through 21 the phrases of a short
        /// answer (correct anywhere, correct exactly here, wrong anywhere, wrong exactly here),
        /// 31 and 32 the correct and incorrect areas of an image map, 43 the diagnosis tag and
        /// 50 the grade returned by an external item (action.item.cs shows no default feedback for
        /// 50).
        /// </summary>
        public static int TRUE_FALSE = 5;
        public static int TTD = 6;
        public static int TFD = 7;
        public static int CORRECT_MULTI = 8;
        public static int INCORRECT_MULTI = 9;
        public static int CORRECT_FILLIN = 12;
        public static int INCORRECT_FILLIN = 13;
        public static int CHECK_FILLIN = 14;
        public static int CORRECT_SENTENCE = 18;
        public static int CONTAIN_SENTENCE = 19;
        public static int INCORRECT_SENTENCE = 20;
        public static int BEGIN_INCORRECT_SENTENCE = 21;
        public static int ANSWER_NOTCH = 31;
        public static int DISTRACTOR_NOTCH = 32;
        public static int WEIGHT_TTD = 43;
        public static int RETURN_GRADE = 50;

        /// <summary>
        /// The ParameterID recorded for a survey answer: the answer element of the item kind,
        /// as the slider records its notch, 23, so the item analysis counts survey answers with
        /// the others. Each kind records its correct-answer element, scored 100.
        /// </summary>
        public static int TRUE_FALSE_SURVEY_RESULT = 5;
        public static int MULTIPLE_CHOICE_SURVEY_RESULT = 8;
        public static int FILL_IN_SURVEY_RESULT = 12;
        public static int ALTERNATE_FILL_IN_SURVEY_RESULT = 18;
        public static int IMAGEMAP_SURVEY_RESULT = 31;

        /// <summary>
        /// The score of a correct answer. Scores are percents: ModuleResults holds scores out of
        /// 100 and a survey answer is recorded with 100 points.
        /// </summary>
        public static int PERFECT_MODULE_SCORE = 100;

        // <summary>
        // Keys of the running module in userHash, as Exam.AskNextItem.cs reads them with userHash[c.X].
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
        // Flags that Exam.BreakoutResumeAndScores.cs passes to the HTML writers, all of them bool parameters:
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

        /// <summary>
        /// CONSTANTS FOR DIFFERENT KINDS OF SYLLABUS EVENTS
        /// The event type stored in the Type column of the Events table and held in each
        /// syllabus's EventTypeArrayList. The values are the option values of the "Insert
        /// Syllabus Event" menu (createEvent) and the numbers the syllabus pages compare with.
        /// Titles (2, 4, 7) start a class, generic or preamble cluster; the items after a
        /// title belong to its cluster.
        /// The three title codes are const because Syllabus.EditSyllabus.cs uses them as case labels.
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

    // <summary>
    // Event types as Records.GradeSpecificEventForm.cs (grading screens) names them. The values are the Type column of
    // the Events table, the same codes as c.EVENT_*  and the literals the
    // syllabus and records pages compare with: 5 web portfolio, 8 observational, 9 web query,
    // 13 to 18 question items, 19 exam, 20 strand, 22 submit file, 23 image map, 28 survey,
    // 29 diagnostic, 31 externally scored process.
    // BEGINNINGOFSEGMENT is the class title that starts a syllabus class cluster (2), and
    // DAYOFCLASS the calendar Type of a schoolday (c.CALENDAR_ENTRY_SCHOOLDAY, 1): the two that
    // Records.GradeSpecificEventForm.cs pairs to find the date of an event.
    // QUESTIONMATCHING has no syllabus event yet (the "Insert Syllabus Event" menu does not offer
    // it); it takes 34, the next code after the ticket office (33), which the item ranges of
    // Item.InsertChangeAndDelete.cs and Syllabus.MoveCopyEventForms.cs (30 to 34) already count as an item.
    // </summary>
    public enum eventType
    {
        DAYOFCLASS = 1,
        BEGINNINGOFSEGMENT = 2,
        WEBLADDER = 5,
        ASSIGNMENT = 8,
        WEBQUERY = 9,
        QUESTIONTRUEFALSE = 13,
        QUESTIONMULTICHOICE = 14,
        QUESTIONFILLINBLANK = 15,
        QUESTIONSHORTANSWER = 16,
        QUESTIONSLIDER = 17,
        QUESTIONESSAY = 18,
        EXAMINATION = 19,
        MODULE = 20,
        SUBMITFILE = 22,
        IMAGEMAP = 23,
        SURVEY = 28,
        DIAGNOSTIC = 29,
        PROCESS = 31,
        QUESTIONMATCHING = 34
    }

    // <summary>
    // Alignment for BeginHtmlTableCell: 1 top or left, 2 middle or center, 3 bottom or right.
    // </summary>
    public enum alignType
    {
        CENTER = 2
    }

    // <summary>
    // Border width for BeginHtmlSizedTable: NONE draws no border (0), EVERYONE a border round
    // every cell (1).
    // </summary>
    public enum borderType
    {
        NONE = 0,
        EVERYONE = 1
    }

    // <summary>
    // Field type for AppendHtmlField. ANYTHING is the hidden field (3, fieldEnum.Hidden) that
    // carries a value of any kind back with the form.
    // </summary>
    public enum fieldType
    {
        ANYTHING = 3
    }

    // <summary>
    // Field type for AppendHtmlField: 1 is a text field, 2 a password field, 3 a hidden field.
    // </summary>
    public enum fieldEnum
    {
        Normal = 1,
        Password = 2,
        Hidden = 3
    }

    // <summary>
    // Column cell padding for BeginHtmlGenericFieldFrame; Paper is the usual generic field frame (7).
    // </summary>
    public enum styleEnum
    {
        Paper = 7
    }

    // <summary>
    // Rows after which AppendHtmlDataReader reprints the column headings (16, as every listing uses).
    // </summary>
    public enum tableEnum
    {
        ResultSet = 16
    }

    // <summary>
    // Row count after which AppendHtmlDataReader restarts the table (4, as every listing uses).
    // </summary>
    public enum tableStyleEnum
    {
        ResultSer = 4
    }
}
