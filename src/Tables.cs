using System;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
	/// <summary>
	/// Install-time schema work: creates every table, checks which are present, loads the default
	/// style and seeds the next-ID values. Database access comes through the helpers it inherits
	/// from Utility.
	/// </summary>
	public class Tables:Utility
	{
		public Tables()
		{
		}

		//********************
		// create
		//********************
		public void create( Hashtable userHash, ArrayList responseBodyArrayList )
		{			
			// Tables are created one at a time, and each call reports to the monitor on its own. A
			// table that already exists is left as it is, so running this again only adds the
			// tables that are missing.
			createTable( "States", false, userHash, responseBodyArrayList );			
			createTable( "Courses", false, userHash, responseBodyArrayList );
			createTable( "Rooms", false, userHash, responseBodyArrayList );
			createTable( "Rosters", false, userHash, responseBodyArrayList );
			createTable( "RosterIndex", false, userHash, responseBodyArrayList );
			createTable( "TeamTeaching", false, userHash, responseBodyArrayList );
			createTable( "Syllabi", false, userHash, responseBodyArrayList );
			createTable( "Events", false, userHash, responseBodyArrayList );
			createTable( "Calendars", false, userHash, responseBodyArrayList );
			createTable( "CalendarIndex", false, userHash, responseBodyArrayList );
			createTable( "UserCalendars", false, userHash, responseBodyArrayList );
			createTable( "Records", false, userHash, responseBodyArrayList );
			createTable( "StyleIndex", false, userHash, responseBodyArrayList );
			// Styles has to exist before LoadSerfDefaultStyle runs, because that step writes one
			// Styles row per parameter under the StyleIndex row it makes.
			createTable( "Styles", false, userHash, responseBodyArrayList );
			// Style1 is a hardcoded value based upon the sequence in which these CreateTable elements are issued, so DONT change this sequence or break this!
			LoadSerfDefaultStyle( false, userHash, responseBodyArrayList );  // DONT CHANGE THE SEQUENCE OF THE TABLES ABOVE THIS LINE OR THAT SERF-DEFAULT STYLE IN HISTORY TABLE WILL POINT INAPPROPRIATELY
																			// DONT CHANGE THE SEQUENCE OF THE TABLES ABOVE THIS LINE OR THAT SERF-DEFAULT STYLE IN HISTORY TABLE WILL POINT INAPPROPRIATELY
																			// DONT CHANGE THE SEQUENCE OF THE TABLES ABOVE THIS LINE OR THAT SERF-DEFAULT STYLE IN HISTORY TABLE WILL POINT INAPPROPRIATELY
			createTable( "ForumIndex", false, userHash, responseBodyArrayList );
			// The rest of the tables can come in any order among themselves. Users still has to
			// stay last.
			createTable( "ForumMembers", false, userHash, responseBodyArrayList );
			createTable( "ForumContents", false, userHash, responseBodyArrayList );
			createTable( "Eventstrings", false, userHash, responseBodyArrayList );
			createTable( "Answerstrings", false, userHash, responseBodyArrayList );
			createTable( "Commentstrings", false, userHash, responseBodyArrayList );
			createTable( "Calendarstrings", false, userHash, responseBodyArrayList );
			createTable( "UserCalendarstrings", false, userHash, responseBodyArrayList );
			createTable( "Stylestrings", false, userHash, responseBodyArrayList );
			createTable( "Forumstrings", false, userHash, responseBodyArrayList );
			createTable( "CopyPaste", false, userHash, responseBodyArrayList );
			createTable( "Datasets", false, userHash, responseBodyArrayList );
			createTable( "Variables", false, userHash, responseBodyArrayList );
			createTable( "Backpacks", false, userHash, responseBodyArrayList );
			createTable( "Backpackstrings", false, userHash, responseBodyArrayList );
			createTable( "History", false, userHash, responseBodyArrayList );
			createTable( "TransIndex", false, userHash, responseBodyArrayList );
			createTable( "Translations", false, userHash, responseBodyArrayList );
			createTable( "Transstrings", false, userHash, responseBodyArrayList );
			createTable( "ItemIndex", false, userHash, responseBodyArrayList );
			createTable( "Items", false, userHash, responseBodyArrayList );
			createTable( "PoolIndex", false, userHash, responseBodyArrayList );
			createTable( "Pools", false, userHash, responseBodyArrayList );
			createTable( "ModuleIndex", false, userHash, responseBodyArrayList );
			createTable( "Modules", false, userHash, responseBodyArrayList );
			createTable( "ModuleStatus", false, userHash, responseBodyArrayList );
			createTable( "ModuleResults", false, userHash, responseBodyArrayList );
			createTable( "ItemResults", false, userHash, responseBodyArrayList );
			createTable( "Itemstrings", false, userHash, responseBodyArrayList );
			createTable( "Modulestrings", false, userHash, responseBodyArrayList );
			createTable( "ItemResultstrings", false, userHash, responseBodyArrayList );
			createTable( "Diagnoses", false, userHash, responseBodyArrayList );
			createTable( "Diagnosticstrings", false, userHash, responseBodyArrayList );
			createTable( "DiagnosticResults", false, userHash, responseBodyArrayList );
			createTable( "DemoRequests", false, userHash, responseBodyArrayList );
			createTable( "PortalIndex", false, userHash, responseBodyArrayList );
			createTable( "Visits", false, userHash, responseBodyArrayList );
			createTable( "Portals", false, userHash, responseBodyArrayList );
			createTable( "TicketOfficeIndex", false, userHash, responseBodyArrayList );
			createTable( "DataSources", false, userHash, responseBodyArrayList );
			createTable( "DataSourcePermissions", false, userHash, responseBodyArrayList );
			createTable( "RolesIndex", false, userHash, responseBodyArrayList );
			createTable( "Roles", false, userHash, responseBodyArrayList );
			createTable( "Privileges", false, userHash, responseBodyArrayList );
			// createSerfTable inserts the SerfAdmin row as soon as Users is created. When Users
			// already exists, it reports that all tables are there and links to logon, which only
			// holds if every other table was handled first.
			createTable( "Users", false, userHash, responseBodyArrayList );											// PUT THIS LAST BECAUSE WE ISSUE AN INITIAL SYSADMIN LOGON

			// The list that comes back holds only the messages for tables that were missing when
			// the next free IDs were read. Each message goes to the monitor on its own line, and
			// an empty list writes nothing.
			Tables localTables = new Tables();
			// This runs after every table exists, so each maximum is read from a real table. A
			// table that failed to create comes back as a message instead of a value.
			ArrayList iColumnNamesForExistingIdentitiesArrayList = localTables.seedGlobalColumnIdentities( userHash );
			if ( iColumnNamesForExistingIdentitiesArrayList.Count > 0 )
			{
				for ( int iCount = 0; iCount < iColumnNamesForExistingIdentitiesArrayList.Count; iCount++ )
				{
					AppendToSerfMonitorTable( (string)iColumnNamesForExistingIdentitiesArrayList[iCount] );
				}
			}
		}






		//********************
		// SeeIfAllSerfTablesExist
		//********************
		public int SeeIfAllSerfTablesExist( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// Counts missing tables, one per table. Zero means every table checked here is
			// present.
			int iErrCount = 0;
			// Each missing table adds two messages to this list. The list is not returned, so
			// callers see only the count.
			ArrayList errorReportArrayList = new ArrayList( 8 );
			
			// These tables are only checked and never created here. Each missing one adds 1 to the
			// count.
			iErrCount += seeIfTableExists( "States", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Courses", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Rooms", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Rosters", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "RosterIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "TeamTeaching", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Syllabi", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Events", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Calendars", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "CalendarIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "UserCalendars", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Records", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "StyleIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Styles", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ForumIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ForumMembers", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ForumContents", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Eventstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Answerstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Commentstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Calendarstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "UserCalendarstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Stylestrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Forumstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			// Here Users is checked in the middle of the list. Its position in create() matters,
			// but it does not matter for this check.
			iErrCount += seeIfTableExists( "Users", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "CopyPaste", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Datasets", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Variables", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Backpacks", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Backpackstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "History", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ItemIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Items", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "PoolIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Pools", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ModuleIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Modules", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ModuleStatus", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ModuleResults", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ItemResults", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Itemstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Modulestrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "ItemResultstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Diagnoses", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Diagnosticstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "DiagnosticResults", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "PortalIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Visits", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Portals", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "TicketOfficeIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "DataSources", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "DataSourcePermissions", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "RolesIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Roles", false, errorReportArrayList, userHash, responseBodyArrayList );
			iErrCount += seeIfTableExists( "Privileges", false, errorReportArrayList, userHash, responseBodyArrayList );

			// DemoRequests and the three translation tables are created here only if nothing
			// before them was missing. A partly built database is reported and left alone, not
			// patched.
			if ( iErrCount == 0 )
			{
				// create (if missing) last so that only at end of check routine, when if get to here, have create it as last thing so that system knows in all tables exist
				iErrCount += seeIfTableExists( "DemoRequests", true, errorReportArrayList, userHash, responseBodyArrayList );
			}
			else
			{
				// if get here, know an error to report in regard to something missing
				iErrCount += seeIfTableExists( "DemoRequests", false, errorReportArrayList, userHash, responseBodyArrayList );
			}
			
			// do same for all of the translation tables
			if ( iErrCount == 0 )
			{
				// create (if missing) last so that only at end of check routine, when if get to here, have create it as last thing so that system knows in all tables exist
				iErrCount += seeIfTableExists( "TransIndex", true, errorReportArrayList, userHash, responseBodyArrayList );
			}
			else
			{
				// if get here, know an error to report in regard to something missing
				iErrCount += seeIfTableExists( "TransIndex", false, errorReportArrayList, userHash, responseBodyArrayList );
			}
			// Each step checks the count again, so one failed create here stops the later tables
			// from being created too. Example: if TransIndex cannot be created, the count becomes
			// 1 and Translations and Transstrings are only checked.
			if ( iErrCount == 0 )
			{
				// create (if missing) last so that only at end of check routine, when if get to here, have create it as last thing so that system knows in all tables exist
				iErrCount += seeIfTableExists( "Translations", true, errorReportArrayList, userHash, responseBodyArrayList );
			}
			else
			{
				// if get here, know an error to report in regard to something missing
				iErrCount += seeIfTableExists( "Translations", false, errorReportArrayList, userHash, responseBodyArrayList );
			}
			// Transstrings comes last so that, once it exists, all earlier tables are known to be
			// present.
			if ( iErrCount == 0 )
			{
				// create (if missing) last so that only at end of check routine, when if get to here, have create it as last thing so that system knows in all tables exist
				iErrCount += seeIfTableExists( "Transstrings", true, errorReportArrayList, userHash, responseBodyArrayList );
			}
			else
			{
				// if get here, know an error to report in regard to something missing
				iErrCount += seeIfTableExists( "Transstrings", false, errorReportArrayList, userHash, responseBodyArrayList );
			}
			// Returns the number of missing tables, from 0 up to one per table checked. Zero means
			// logon can go ahead.
			return iErrCount;
		}









		//********************
		// createTable
		//********************
		public bool createTable(	string sName,
									bool bRecreating,
									Hashtable userHash,
									ArrayList responseBodyArrayList  )
		{
			// If no name below matches, the command stays empty and is still passed to
			// createSerfTable.
			string sSqlCreateCommand = "";
			// Name matching uses String.CompareTo, which is culture-sensitive and case-sensitive.
			// A table name in another case matches nothing and falls through with an empty
			// command.
			if ( sName.CompareTo( "Users" ) == 0 )
			{
				// The SerfAdmin insert in createSerfTable gives values by position, so its 11
				// values must follow this column order. Adding, removing or reordering a Users
				// column breaks that insert.
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, SerfName varchar(50) null, Password varchar(16) null, FirstName varchar(20) not null, LastName varchar(30) not null, UserType smallint not null, Email varchar(80) null, CD varchar(20) null, Ticket varchar(80) null, Event int null, CourseID int null, primary key(UserID))";
			}

			if ( sName.CompareTo( "States" ) == 0 )
			{
				// Date and time columns are varchar(19) across the schema, not datetime. Every
				// table that stores them has to use the same text layout, or text comparisons and
				// ordering go wrong.
				sSqlCreateCommand = "create table " + sName +" (ID int not null, DateTime varchar(19) not null, URL varchar(100) not null, Token varchar(19) not null, Type smallint not null, Aim smallint null, Course int null, Syllabus int null, Event int null, Calendar int null, Style int null, primary key(ID))";
			}

			if ( sName.CompareTo( "History" ) == 0 )
			{
				// History has no primary key, so duplicate rows are accepted.
				sSqlCreateCommand = "create table " + sName + " (DateTime varchar(19) not null, UserID int not null, CourseID int not null, EventID int not null, ms int not null, SourceURL varchar(100) not null, Command varchar(100) not null)";
			}

			if ( sName.CompareTo( "Courses" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (CourseID int not null, Prefix varchar(12) not null, Suffix varchar(8) not null, Sect varchar(8) not null, Term varchar(12) not null, Title varchar(80) not null, InstructorID int null, RosterID int null, SyllabusID int null, CalendarID int null, StyleID int null, RoomID int null, primary key(CourseID))";
			}

			if ( sName.CompareTo( "Rooms" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (RoomID int not null, Title varchar(80) not null, primary key(RoomID))";
			}

			if ( sName.CompareTo( "Rosters" ) == 0 )
			{
				// Rosters links a roster to users with no key. The same user can be added to the
				// same roster twice unless callers prevent it.
				sSqlCreateCommand = "create table " + sName + " (RosterID int not null, UserID int not null)";
			}

			if ( sName.CompareTo( "RosterIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (RosterID int not null, OwnerID int not null, Title varchar(80) not null, primary key(RosterID))";
			}

			if ( sName.CompareTo( "TeamTeaching" ) == 0 )
			{
				// Both columns allow null and there is no key. Rows are plain course-instructor
				// pairs.
				sSqlCreateCommand = "create table " + sName + " (CourseID int, InstructorID int)";
			}

			if ( sName.CompareTo( "Syllabi" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (SyllabusID int not null, OwnerID int not null, Title varchar(80) not null, primary key(SyllabusID))";
			}

			if ( sName.CompareTo( "Events" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (EventID int not null, SyllabusID int not null, Position int not null, Type smallint not null, Heading varchar(255) not null, Tracking smallint null, Weight int null, Deadline int null, Columns smallint null, Formatting smallint null, Gallery smallint null, Text varchar(255) null, primary key(EventID))";
			}

			if ( sName.CompareTo( "Calendars" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (DateID int not null, CalendarID int not null, DateTime varchar(19) not null, Type smallint not null, Title varchar(80) null, Columns smallint null, Formatting smallint null, Text varchar(255) null, primary key(DateID))";
			}

			if ( sName.CompareTo( "CalendarIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (CalendarID int not null, OwnerID int not null, Title varchar(80) not null, primary key(CalendarID))";
			}

			if ( sName.CompareTo( "UserCalendars" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (DateID int not null, UserID int not null, DateTime varchar(19) not null, Category int not null, ToldDate varchar(19) null, Forewarn int null, Title varchar(80) not null, Message varchar(255) null, primary key(DateID))";
			}

			if ( sName.CompareTo( "Records" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (CourseID int not null, UserID int not null, SyllabusID int not null, EventID int not null, DateTime varchar(19) not null, Grade varchar(20) not null, Tracking smallint null, FormatAns smallint null, FormatFdbk smallint null, Retry smallint null, Answer varchar(255) null, Feedback varchar(255) null)";
			}

			if ( sName.CompareTo( "StyleIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (StyleID int not null, OwnerID int not null, Title varchar(80) not null, primary key(StyleID))";
			}

			if ( sName.CompareTo( "Styles" ) == 0 )
			{
				// Styles holds one row per StyleID and Parameter pair, with no key to enforce it.
				// LoadDefaultStyleParm keeps it unique by checking before each insert.
				sSqlCreateCommand = "create table " + sName + " (StyleID int not null, Parameter varchar(32) not null, Value varchar(255) null)";
			}

			if ( sName.CompareTo( "TransIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (TransID int not null, OwnerID int not null, Title varchar(80) not null, primary key(TransID))";
			}

			if ( sName.CompareTo( "Translations" ) == 0 )
			{
				// Translations follows the same layout as Styles: one row per TransID and
				// Parameter, with the pair not enforced by the schema.
				sSqlCreateCommand = "create table " + sName + " (TransID int not null, Parameter varchar(32) not null, Value varchar(255) null)";
			}

			if ( sName.CompareTo( "Transstrings" ) == 0 )
			{
				// Text is capped at 255 characters per row. Longer text has to be split into
				// several rows told apart by Segment, e.g. 600 characters take 3 rows.
				sSqlCreateCommand = "create table " + sName + " (TransID int not null, Parameter varchar(32) not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "ForumIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ForumID int not null, CourseID int not null, Title varchar(100) not null, primary key(ForumID))";
			}

			if ( sName.CompareTo( "ForumMembers" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ForumID int not null, AccessCode int not null, Member int not null)";
			}

			if ( sName.CompareTo( "ForumContents" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ForumID int not null, UserID int not null, DateTime varchar(19) not null, Type int not null, Formatting int not null, TopicID int not null, ResponseID int not null, Title varchar(100) null,Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "Eventstrings" ) == 0 )
			{
				// Same segment layout as the other *strings tables: up to 255 characters per row,
				// in order by Segment.
				sSqlCreateCommand = "create table " + sName + " (SyllabusID int not null, EventID int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "Answerstrings" ) == 0 )
			{
				// Answers are kept per user and per Attempt, so one event can hold several
				// attempts, each in its own set of segments.
				sSqlCreateCommand = "create table " + sName + " (SyllabusID int not null, EventID int not null, UserID int not null, Attempt int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "Commentstrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (SyllabusID int not null, EventID int not null, UserID int not null, Attempt int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "Calendarstrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (CalendarID int not null, DateTime varchar(19) not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "UserCalendarstrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, DateTime varchar(19) not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "Stylestrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (StyleID int not null, Parameter varchar(32) not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "Forumstrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ForumID int not null, TopicID int not null, ResponseID int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "ItemIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ItemID int not null, Category int not null, OwnerID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(ItemID))";
			}

			if ( sName.CompareTo( "Items" ) == 0 )
			{
				// Feedback and Wrongback have no null rule and take the database default. Text,
				// Position and Shuffle must always be given.
				sSqlCreateCommand = "create table " + sName + " (ItemID int not null, Parameter int not null, Text varchar(255) not null, Position int not null, Shuffle int not null, Feedback varchar(255), Wrongback varchar(255))";
			}

			if ( sName.CompareTo( "PoolIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (PoolID int not null, OwnerID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(PoolID))";
			}

			if ( sName.CompareTo( "Pools" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (PoolID int not null, ItemID int not null, Position int not null, Weight int not null, TimeLimit int not null, CommentBox smallint not null)";
			}

			if ( sName.CompareTo( "ModuleIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ModuleID int not null, OwnerID int not null, ModuleType int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(ModuleID))";
			}

			if ( sName.CompareTo( "Modules" ) == 0 )
			{
				// Every Modules column is not null, so each insert has to supply all 27 values.
				sSqlCreateCommand = "create table " + sName + " (ModuleID int not null, Section int not null, Weight int not null, OwnerID int not null, Title varchar(255) not null, Foreward varchar(100) not null, Afterward varchar(100) not null, PoolID int not null, Generation int not null, Length int not null, Competency int not null, Criterion int not null, Origin int not null, Scoring int not null, FeedbackMode int not null, Retries int not null, Format int not null, Triggering int not null, Mode int not null, DelayDays int not null, AheadDays int not null, TimeLimit int not null, FailedLink varchar(100) not null, PassedLink varchar(100) not null, Reviewing smallint not null, Skipping smallint not null, Changing smallint not null)";
			}

			if ( sName.CompareTo( "ModuleStatus" ) == 0 )
			{
				// ModuleStatus has no key, so nothing here stops a user from having more than one
				// status row.
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, LaunchMode int not null, Mode int not null, CourseID int not null, ReturnToID int not null, EventID int not null, ModuleID int not null, Section int not null, PoolID int not null, Item int not null, Phase int not null, ModuleBegan varchar(19) not null, SectionBegan varchar(19) not null, ItemBegan varchar(19) not null, ModuleTry int not null, Round int not null)";
			}

			if ( sName.CompareTo( "ItemResults" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, ItemID int not null, ParameterID int not null, ModuleID int not null, Section int not null, PoolID int not null, Position int not null, CourseID int not null, SyllabusID int not null, EventID int not null, Retry int not null, Round int not null, Response varchar(255) not null, Result smallint not null, Purpose smallint not null, DateTime varchar(19) not null, UserComment varchar(255) not null)";
			}

			if ( sName.CompareTo( "ModuleResults" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, ModuleID int not null, Section int not null, Retry int not null, Score int not null, CourseID int not null, SyllabusID int not null, EventID int not null, Purpose smallint not null, DateTime varchar(19) not null)";
			}

			if ( sName.CompareTo( "Itemstrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ItemID int not null, Position int not null, stringType int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "Modulestrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ModuleID int not null, Section int not null, stringType int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "ItemResultstrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (ItemID int not null, ParameterID int not null, UserID int not null, ModuleID int not null, Section int not null, PoolID int not null, Position int not null, Retry int not null, Round int not null, CourseID int not null, SyllabusID int not null, EventID int not null, stringType int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "DemoRequests" ) == 0 )
			{
				// DemoRequests is created by SeeIfAllSerfTablesExist only after every earlier
				// table checks out. It is one of the tables whose presence marks a complete
				// install.
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, FirstName varchar(20) not null, LastName varchar(30) not null, DateTime varchar(19) not null, Request varchar(80) not null, Status int null, Ticket varchar(80) null, Email varchar(80) null, Institution varchar(80) null, Position varchar(80) null, License varchar(80) null, Street varchar(80) null, City varchar(60) null, State varchar(60) null, Zip varchar(60) null)";
			}

			if ( sName.CompareTo( "Diagnoses" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (DiagnosisID int not null, OwnerID int not null, TimeCreated varchar(19) not null, TriggerWeight int not null, DisplayTitle smallint not null, DisplayBorder smallint not null, Formatting smallint not null, Title varchar(255) not null, Feedback varchar(255) not null, primary key(DiagnosisID))";
			}

			if ( sName.CompareTo( "Diagnosticstrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (DiagnosisID int not null, stringType int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "DiagnosticResults" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, DiagnosisID int not null, Weight int not null, ItemID int not null, ParameterID int not null, ParameterPosition int not null, ModuleID int not null, Section int not null, PoolID int not null, PoolPosition int not null, CourseID int not null, SyllabusID int not null, EventID int not null, Retry int not null, Round int not null, DateTime varchar(19) not null)";
			}

			if ( sName.CompareTo( "CopyPaste" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, EventCopySyllabusID int not null, EventCopyStartPosition int not null, EventCopyStopPosition int not null, ItemCopyItemID int not null, ItemCopyStartPosition int not null, ItemCopyStopPosition int not null)";
			}

			if ( sName.CompareTo( "Datasets" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (DatasetID int not null, OwnerID int not null, Title varchar(255) not null, primary key(DatasetID))";
			}

			if ( sName.CompareTo( "Variables" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (VarID int not null, DatasetID int not null, Access int not null, Type int not null, VarName varchar(128) not null, primary key(VarID))";
			}

			if ( sName.CompareTo( "Backpacks" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, VarID int not null, DatasetID int not null, VarName varchar(128) not null, Content varchar(255) not null, DateTimeCreated varchar(19) not null, DateTimeUpdated varchar(19) not null)";
			}

			if ( sName.CompareTo( "Backpackstrings" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, DatasetID int not null, VarID int not null, Segment int not null, Text varchar(255) not null)";
			}

			if ( sName.CompareTo( "PortalIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (PortalID int not null, OwnerID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(PortalID))";
			}

			if ( sName.CompareTo( "Portals" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (PortalID int not null, Parameter int not null, Value varchar(255) not null)";
			}

			if ( sName.CompareTo( "Visits" ) == 0 )
			{
				// PortalID is smallint here but int in PortalIndex and Portals. Values above 32767
				// do not fit in this table.
				sSqlCreateCommand = "create table " + sName + " (VisitID int not null, TimeStarted varchar(19) not null, PortalID smallint not null, URL varchar(100) not null, CD varchar(20) null, Event int null, CourseID int null, primary key(VisitID))";
			}

			if ( sName.CompareTo( "TicketOfficeIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (TicketOfficeID int not null, OwnerID int not null, ItemID int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, primary key(TicketOfficeID))";
			}

			if ( sName.CompareTo( "DataSources" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (DataSourceID int not null, OwnerID int not null, Type int not null, TimeCreated varchar(19) not null, Title varchar(255) not null, DataSource varchar(255) not null, primary key(DataSourceID))";
			}

			if ( sName.CompareTo( "DataSourcePermissions" ) == 0 )
			{
				// TableName and FieldName may be null, so a permission row does not have to name a
				// table or a field.
				sSqlCreateCommand = "create table " + sName + " (DataSourceID int not null, RoleID int not null, TableName varchar(255) null, FieldName varchar(255) null, ReadFlag smallint not null, AddFlag smallint not null, UpdateFlag smallint not null, DeleteFlag smallint not null)";
			}

			if ( sName.CompareTo( "RolesIndex" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (RoleID int not null, OwnerID int not null, Title varchar(255) not null, primary key(RoleID))";
			}

			if ( sName.CompareTo( "Roles" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (UserID int not null, RoleID int not null)";
			}

			if ( sName.CompareTo( "Privileges" ) == 0 )
			{
				sSqlCreateCommand = "create table " + sName + " (RoleID int not null, PrivilegeCode int not null)";
			}

			// Returns true only when the table was newly created. Returns false when it already
			// existed or could not be created.
			bool actualTableCreatedStatus = createSerfTable( sName, sSqlCreateCommand, bRecreating, userHash, responseBodyArrayList );
			return actualTableCreatedStatus;
		}

		/// <summary>
		/// Creates one table from a ready-made create statement, unless the table already exists.
		/// If the table is Users and bRecreating is false, it also adds the first SerfAdmin logon.
		/// </summary>
		public bool createSerfTable( string sName,
											string sSqlCreateCommand,
											bool bRecreating,
											Hashtable userHash,
											ArrayList responseBodyArrayList )
		{
			string connectString = (string)userHash["Command"];
			Hashtable tempHash = new Hashtable( 128 );
			ArrayList tempPropertyOrder = new ArrayList( 128 );

			// be sure not to do this if the table already exists...
			string sQuery = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" + sName + "'";

			object o = SubmitSqlExecuteScalar( sQuery, userHash );


			// if already exists, return false
			if ( o != null )
			{
				// An existing table is never dropped or changed, so a schema change in createTable
				// does not reach a table that is already there.
				string report = "The table named " + sName + " already exists and was not recreated.";
				AppendToSerfMonitorTable( report );

				// if is users table, serf is not yet up and running because will not be here after Serf up and running on first try
				if ( ( sName.CompareTo( "Users" ) == 0 ) && ( !bRecreating ) )
				{
					// Users is created last, so finding it already present when not recreating
					// means the whole set exists and logon can go ahead.
					report = "Now that all of the tables exist, you may <a href=\"Default.aspx?Logon\">log on</a> to Serf.";
					AppendToSerfMonitorTable( report );
				}
				return false;
			}
		
			// first try to create it
			SubmitSQLExecuteNonQuery( sSqlCreateCommand, userHash );


			// now make sure that the create was successful
			bool bProblemCreating = false;
			// The catalog is read again, so a create that failed is seen here whether or not it
			// raised an error.
			sQuery = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" + sName + "'";

			o = SubmitSqlExecuteScalar( sQuery, userHash );

			
			// if still don't exist, then error...
			if ( o == null )
			{
				bProblemCreating = true;
			}

			if ( bProblemCreating )
			{
				// This path returns false, like the one for an existing table. Callers that need
				// to know which case happened have to read the monitor messages.
				string sMsg = "Could not create the table named " + sName + "; Serf will not operate properly.";
				AppendToSerfMonitorTable( sMsg );
				return false;
			}
			else
			{
				// if got here, then just created table; seed users table with SerfAdmin unless recreating (and should recreate actually)
				if ( !bRecreating )
				{
					// The report is written only on a first install, so recreating does not fill
					// the monitor.
					string report = "Serf created the table named " + sName + ".";
					AppendToSerfMonitorTable( report );
				}

				if ( ( sName.CompareTo( "Users" ) == 0 ) && ( !bRecreating ) )
				{
					// get the user id and add this to the logon command
					// note that UserIDs start with 1, so if retrieve gets 0, there is a problem
					int iLastUserIDFromUserTable = GetIdentityForColumnInTable( "Users", "UserID" );
					// A valid UserID starts at 1, so 0 means no ID could be obtained. Users then
					// stays empty and returns false even though the table was created.
					if ( iLastUserIDFromUserTable == 0 ) return false;		// don't add sysadmin if problem getting one

					// Values go in the column order of the Users create statement. UserType 1, and
					// Event and CourseID 0.
					sSqlCreateCommand = "insert into Users values (" + iLastUserIDFromUserTable + ", 'SerfAdmin', 'Serf', 'Serf', 'Administrator', 1, '', '', '', 0, 0)";
					SubmitSQLExecuteNonQuery( sSqlCreateCommand, userHash );

					// make sure that serf's sysadmin got created
					bool bSysInLogonTable = false;
					// Success is judged by finding the SerfAdmin row, not by the insert's row
					// count.
					sQuery = "select * from Users where SerfName = 'SerfAdmin'";
					SqlDataReader rSysAdminCheck = SubmitSqlExecuteReader( sQuery, true, userHash );
					if ( rSysAdminCheck.Read() )
					{
						bSysInLogonTable = true;
					}
					// The reader is closed before any further database work.
					if ( rSysAdminCheck != null ) rSysAdminCheck.Close();
					
					if ( !bSysInLogonTable )
					{
						// These three lines are written in reverse reading order; read from the
						// last line up they form the message. The same holds for the three lines
						// in the other branch.
						AppendToSerfMonitorTable( "Serf will not operate properly." );
						AppendToSerfMonitorTable( "This is a big problem." );
						AppendToSerfMonitorTable( "Serf was unable to create the SerfAdmin logon." );
					}
					else
					{
						AppendToSerfMonitorTable( "secret password, and then delete the SerfAdmin logon for security reasons." );
						AppendToSerfMonitorTable( "You should <a href=\"Default.aspx?Logon\">log on</a> to Serf promptly, create your own sysadmin logon with your own" );
						AppendToSerfMonitorTable( "The System Administrator named SerfAdmin has been created.  The password is Serf." );
					}
				}
				// True means the table now exists. For Users it is true even if the SerfAdmin row
				// could not be added; that case is reported only to the monitor.
				return true;
			}
		}


		//************************
		// seeIfTableExists
		//************************
		public int seeIfTableExists( string sTableName, bool bCreateIfNotExisting, ArrayList errorArrayList, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// Returns 0 if the table exists or was just created here, and 1 if it is still
			// missing.
			bool bProblemCreating = false;
			string sQuery = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" + sTableName + "'";

			object o = SubmitSqlExecuteScalar( sQuery, userHash );

		
			// if still don't exist, then error...
			if ( o == null )
			{
				bProblemCreating = true;
			}

			if ( bProblemCreating )
			{
				// A table is created here only when the caller asks for it. If that create fails,
				// the table is reported as missing like any other.
				if ( bCreateIfNotExisting )
				{
					if ( createTable( sTableName, false, userHash, responseBodyArrayList ) )
					{
						// Returns 0 only when createTable reports a new table. A table that
						// appeared for another reason is still reported here.
						return 0;		// if tried and created it, return as if didn't have a problem
					}
				}
				// The two messages are added in reverse reading order, like the other monitor
				// groups in this class.
				string sMsg = "To create this missing table, click the Create Tables button.  After the missing tables get created, you must stop and  restart Serf.";
				errorArrayList.Add( sMsg );
				sMsg = "The Serf table " + sTableName + " does not exist; Serf must refuse logon requests until you correct this problem and restart Serf.";
				errorArrayList.Add( sMsg );
				// One missing table adds exactly 1, so the caller's sum is the number of missing
				// tables.
				return 1;
			}
			else
			{
				return 0;
			}
		}






		//**************************
		// LoadSerfDefaultStyle
		//**************************
		public bool LoadSerfDefaultStyle( bool bOverwriteExistingValues, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// Finds or makes the StyleIndex row titled "Serf Default Style", then writes each
			// style parameter under its StyleID. With bOverwriteExistingValues false, parameters
			// already present keep their values.
			int iRowsReturned = 0;

			
			string sReport = "";
			string sStyleDescription = "Serf Default Style";


			bool bStyleExisting = false;
			string sQuery = "select * from StyleIndex where Title = '" + sStyleDescription + "'";
			// The style is found by its Title, so a second row with the same title would make
			// which StyleID is used depend on the order the rows are read in.
			SqlDataReader rExistingStyle = SubmitSqlExecuteReader( sQuery, true, userHash );
			if ( rExistingStyle.Read() )
			{
				bStyleExisting = true;
			}
			if ( rExistingStyle != null ) rExistingStyle.Close();

			// if style not already existing...
			if ( !bStyleExisting )
			{
				sReport = "Creating the Serf default style...";
				AppendToSerfMonitorTable( sReport );
			
				// get an ID for this style

				int iStyleIDforNewStyle = GetIdentityForColumnInTable( "StyleIndex", "StyleID" );
				// Retries once when the first attempt returns 0. A second 0 is still used as the
				// StyleID.
				if ( iStyleIDforNewStyle == 0 ) iStyleIDforNewStyle = GetIdentityForColumnInTable( "StyleIndex", "StyleID" );			// second try can work
				
				// add this style to the StyleIndex
				sQuery = "insert into StyleIndex values (" + iStyleIDforNewStyle + ", 1, '" + sStyleDescription + "')";
				iRowsReturned = SubmitSQLExecuteNonQuery( sQuery, userHash );

				// Zero rows written means no StyleIndex row, so no parameter rows can be attached
				// and the method stops.
				if ( iRowsReturned == 0 )
				{
					sReport = "Style Not Created; an error occurred creating a slot for the Serf default style.";
					AppendToSerfMonitorTable( sReport );
					return false;
				}
			}

		
			// have saved the the index added above, now refer to it to load the values
			int iStyleIdFromStyleIndex = -1;
			// The ID is read back by title in both cases, style just made or already there, so the
			// code below runs the same either way.
			sQuery = "select StyleID from StyleIndex where Title = '" + sStyleDescription + "'";
			rExistingStyle = SubmitSqlExecuteReader( sQuery, true, userHash );
			if ( rExistingStyle.Read() )
			{
				iStyleIdFromStyleIndex = rExistingStyle.GetInt32( 0 );
			}
			if ( rExistingStyle != null ) rExistingStyle.Close();

			// -1 is the marker for "no row found". No StyleIndex row can reach the parameter
			// loading below.
			if ( iStyleIdFromStyleIndex == -1 )
			{
				sReport = "Default stype not created; an error occurred obtaining the ID from the newly created style.";
				AppendToSerfMonitorTable( sReport );
				return false;
			}
			
			
			// now add all of the individual parameters to give the new style its characteristics
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "AnnouncementIcon", "announce.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "AnnouncementIconHeight", "12", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "AnnouncementIconWidth", "22", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "AnnouncementIconAltText", "Announcement Icon", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "BackButton", "back.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "BackButtonHeight", "24", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "BackButtonWidth", "64", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "BackButtonAltText", "Back Button", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "BannerIcon", "banner.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "BannerIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "BannerIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "BannerIconAltText", "Banner Icon", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CheckedBoxIcon", "boxcheck.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CheckedBoxIconHeight", "17", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CheckedBoxIconWidth", "17", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CheckedBoxIconAltText", "Checked Box Icon", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ClassItemIcon", "clip.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ClassItemIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ClassItemIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ClassItemIconAltText", "Class Item Icon", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ClassTitleIcon", "class.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ClassTitleIconHeight", "20", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ClassTitleIconWidth", "17", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ClassTitleIconAltText", "Class Title Icon", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CoachIcon", "coach.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CoachIconHeight", "25", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CoachIconWidth", "20", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CoachIconAltText", "Coach Icon", userHash, responseBodyArrayList );
			}

			// Colours are stored as six hex digits with no leading '#'.
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "Col1BG", "ffffcc", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "Col1TextColor", "990000", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "Col2BG", "ffeedd", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ColBorder", "0", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ColCellPadding", "2", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ColCellSpacing", "5", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CommentIcon", "announce.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CommentIconHeight", "12", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CommentIconWidth", "22", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CommentIconAltText", "Comment Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ControlPanelIcon", "panel.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ControlPanelIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ControlPanelIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ControlPanelIconAltText", "Control Panel Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CourseBitmap1", "interlitbanner.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CourseBitmap1Height", "71", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CourseBitmap1Width", "600", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CourseBitmap1AltText", "Course Banner", userHash, responseBodyArrayList );
			}

			// CourseBitmap3 to 5 are written only when CourseBitmap2 was written here. "none" is
			// the value stored for an empty bitmap slot.
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CourseBitmap2", "none", userHash, responseBodyArrayList ) )
			{
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CourseBitmap3", "none", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CourseBitmap4", "none", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "CourseBitmap5", "none", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DateIcon", "calendar.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DateIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DateIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DateIconAltText", "Date Icon", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DeadlineIcon", "deadline.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DeadlineIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DeadlineIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DeadlineIconAltText", "Deadline Icon", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ExamIcon", "exam.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ExamIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ExamIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ExamIconAltText", "Exam Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ExpositoryIcon", "expository.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ExpositoryIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ExpositoryIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ExpositoryIconAltText", "Expository Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "FileIcon", "file.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "FileIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "FileIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "FileIconAltText", "File Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "FillInIcon", "fillin.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "FillInIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "FillInIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "FillInIconAltText", "Fill-In Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GalleryIcon", "gallery.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GalleryIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GalleryIconWidth", "20", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GalleryIconAltText", "Gallery Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GenericItemIcon", "clip.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GenericItemIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GenericItemIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GenericItemIconAltText", "Generic Item Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GenericTitleIcon", "tack.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GenericTitleIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GenericTitleIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GenericTitleIconAltText", "Generic Title Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GradeIcon", "grades.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GradeIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GradeIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GradeIconAltText", "Grade Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GraphicIcon", "graphic.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GraphicIconHeight", "15", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GraphicIconWidth", "20", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "GraphicIconAltText", "Graphic Icon", userHash, responseBodyArrayList );
			}
			
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "HeadingBG", "ffffff", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "HeadingColor", "990000", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "HeadingFont", "arial", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "HolidayIcon", "holiday.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "HolidayIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "HolidayIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "HolidayIconAltText", "Holiday Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ImageMapIcon", "imagemap.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ImageMapIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ImageMapIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ImageMapIconAltText", "Image Map Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "JobIcon", "job.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "JobIconHeight", "17", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "JobIconWidth", "20", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "JobIconAltText", "Job Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LogonBitmap1", "serfbanner.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LogonBitmap1Height", "133", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LogonBitmap1Width", "600", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LogonBitmap1AltText", "Serf Banner", userHash, responseBodyArrayList );
			}
			
			// LogonBitmap2 has no size rows, since its value is "none".
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LogonBitmap2", "none", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LongDivider", "longbar.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LongDividerHeight", "5", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LongDividerWidth", "600", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "LongDividerAltText", "Long Divider", userHash, responseBodyArrayList );
			}
			
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DisplayLeftSidebar", "No", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "DisplayRightSidebar", "No", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBarIcon", "menubar.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBarIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBarIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBarIconAltText", "Menu Bar Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap1", "serfsup.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap1Height", "33", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap1Width", "76", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap1AltText", "Serf's Up", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap2", "email.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap2Height", "33", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap2Width", "76", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap2AltText", "E-mail", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap3", "courses.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap3Height", "33", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap3Width", "76", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap3AltText", "Courses", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap4", "questions.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap4Height", "33", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap4Width", "76", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap4AltText", "Questions", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap5", "contacts.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap5Height", "33", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap5Width", "76", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap5AltText", "Contacts", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap6", "gethelp.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap6Height", "33", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap6Width", "76", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap6AltText", "Help", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap7", "ticket.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap7Height", "33", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap7Width", "76", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap7AltText", "Ticket", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap8", "logout.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap8Height", "33", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap8Width", "66", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap8AltText", "Logout", userHash, responseBodyArrayList );
			}
			
			// Slots 9 and 10 have no link rows. Links are stored only for slots 1 to 8.
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap9", "none", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuBitmap10", "none", userHash, responseBodyArrayList );
			
			// MenuLinkN goes with MenuBitmapN by number, so renumbering one needs the same change
			// in the other.
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuLink1", "http://www.university.example/serf", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuLink2", "mailto:", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuLink3", "http://www.university.example/ContEd/webhp.html", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuLink4", "http://www.university.example/serf/questions.html", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuLink5", "http://www.university.example/serf/contacts.html", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuLink6", "http://www.university.example/serf/help.html", userHash, responseBodyArrayList );
			// Links 7 and 8 are plain words, not URLs.
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuLink7", "Ticket", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MenuLink8", "logout", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MovieIcon", "movieicon.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MovieIconHeight", "14", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MovieIconWidth", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MovieIconAltText", "Movie Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MultipleChoiceIcon", "choice.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MultipleChoiceIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MultipleChoiceIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "MultipleChoiceIconAltText", "Multiple Choice Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "NextButton", "next.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "NextButtonHeight", "24", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "NextButtonWidth", "64", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "NextButtonAltText", "Next Button", userHash, responseBodyArrayList );
			}

			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "PrimaryFillColor", "ffeedd", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ObservationalIcon", "observational.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ObservationalIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ObservationalIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ObservationalIconAltText", "Observational Icon", userHash, responseBodyArrayList );
			}

			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "OptBorder", "0", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ReminderIcon", "reminder.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ReminderIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ReminderIconWidth", "14", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ReminderIconAltText", "Reminder Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SchoolIcon", "school.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SchoolIconHeight", "20", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SchoolIconWidth", "17", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SchoolIconAltText", "School Icon", userHash, responseBodyArrayList );
			}

			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ScreenBG", "ffffff", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SecondaryFillColor", "ffffcc", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ShortAnswerIcon", "shortanswer.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ShortAnswerIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ShortAnswerIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ShortAnswerIconAltText", "Short Answer Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ShuffleIcon", "shuffle.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ShuffleIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ShuffleIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "ShuffleIconAltText", "Shuffle Icon", userHash, responseBodyArrayList );
			}
			
			// The slider parts have height and width but no alt text, unlike the other icons.
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderCenter", "sliderCenter.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderCenterHeight", "14", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderCenterWidth", "22", userHash, responseBodyArrayList );
			}

			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderIcon", "slider.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderIconAltText", "Slider Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderLeft", "sliderleft.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderLeftHeight", "14", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderLeftWidth", "22", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderMiddle", "sliderMiddle.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderMiddleHeight", "14", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderMiddleWidth", "22", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderRight", "sliderRight.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderRightHeight", "14", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SliderRightWidth", "22", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SoundIcon", "sound.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SoundIconHeight", "20", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SoundIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "SoundIconAltText", "Sound Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "StrandIcon", "strand.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "StrandIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "StrandIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "StrandIconAltText", "Strand Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TableIcon", "table.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TableIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TableIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TableIconAltText", "Table Icon", userHash, responseBodyArrayList );
			}
			
			// TrackDoneIcon's alt text is not tied to the icon row being written, and it has no
			// size rows.
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrackDoneIcon", "boxcheck.gif", userHash, responseBodyArrayList );
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrackDoneIconAltText", "Tracking Done Icon", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrackingIcon", "tracking.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrackingIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrackingIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrackingIconAltText", "Tracking Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon", "trailer.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIconAltText", "Trailer Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon1", "udletters.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon1Height", "45", userHash, responseBodyArrayList );
				// The trailer icons add a Link row that the other icons do not have.
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon1Link", "http://www.university.example", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon1Width", "131", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon1AltText", "University Logo", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon2", "chep.jpg", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon2Height", "44", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon2Link", "http://www.university.example/partner", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon2Width", "35", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon2AltText", "Partner Logo", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon3", "pbs.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon3Height", "32", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon3Link", "http://www.pbs.org/learn/als", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon3Width", "79", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon3AltText", "PBS Logo", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon4", "serficon.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon4Height", "80", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon4Link", "http://www.university.example/serf", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon4Width", "72", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerIcon4AltText", "Serf Logo", userHash, responseBodyArrayList );
			}

			// The value holds an HTML entity and is passed through
			// ConvertCriticalCharsToHtmlHexCodes like every other value.
			LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrailerText", "Serf&reg; is a registered trademark of Eldavia Corporation.", userHash, responseBodyArrayList );
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrueFalseIcon", "truefalse.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrueFalseIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrueFalseIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "TrueFalseIconAltText", "True-False Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "UncheckedBoxIcon", "box.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "UncheckedBoxIconHeight", "17", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "UncheckedBoxIconWidth", "17", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "UncheckedBoxIconAltText", "Unchecked Box Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "VacationIcon", "holiday.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "VacationIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "VacationIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "VacationIconAltText", "Vacation Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebfolioIcon", "webfolio.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebfolioIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebfolioIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebfolioIconAltText", "Webfolio Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebqueryIcon", "webquery.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebqueryIconHeight", "17", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebqueryIconWidth", "16", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebqueryIconAltText", "Webquery Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebSiteIcon", "webSiteIcon.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebSiteIconHeight", "31", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebSiteIconWidth", "30", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WebSiteIconAltText", "Web Site Icon", userHash, responseBodyArrayList );
			}
			
			if ( LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WeightIcon", "weight.gif", userHash, responseBodyArrayList ) )
			{
				// include the following only if the icon is being set to a value because the other fields all relate to the icon value [relied on to be logical later here and in other applications]
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WeightIconHeight", "19", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WeightIconWidth", "18", userHash, responseBodyArrayList );
				LoadDefaultStyleParm( iStyleIdFromStyleIndex, bOverwriteExistingValues, "WeightIconAltText", "Weight Icon", userHash, responseBodyArrayList );
			}
			// Reported even when some parameters were skipped because they already existed. The
			// true return does not mean every row was written.
			sReport = "The Serf default style has been loaded into StyleID " + iStyleIdFromStyleIndex;
			AppendToSerfMonitorTable( sReport );
			return true;
		}

		//**************************
		// LoadDefaultStyleParm
		//**************************
		public bool LoadDefaultStyleParm( int iStyleID, bool bOverwriteExistingValues, string sParameter, string sValue, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			// Writes one Styles row. Returns true when a row was written or replaced, and false
			// when the parameter was already there and overwriting is off.
			bool bParameterExistingAlready = false;
			int iRowsReturned = 0;

			string sQuery = "select StyleID from Styles where StyleID = " + iStyleID + " and Parameter = '" + sParameter + "'";
			object o = SubmitSqlExecuteScalar( sQuery, userHash );
			// A value-type scalar means an int StyleID came back, so the parameter row exists. No
			// row, or a non-value result, counts as absent.
			if ( o != null && o.GetType().IsValueType  )
			{
				bParameterExistingAlready = true;
			}
			
			// if existing...
			if ( bParameterExistingAlready )
			{
				// if overwiting, delete it so we can recreate it, else skip out
				if ( bOverwriteExistingValues )
				{
					// Delete and insert are two separate statements. If the insert fails after the
					// delete, the parameter is left with no row.
					sQuery = "delete from Styles where StyleID = " + iStyleID + " and Parameter = '" + sParameter + "'";
					SubmitSQLExecuteNonQuery( sQuery, userHash );
				}
				else
				{
					return false;
				}
			}

			// note that stored values cannot include " characters, so swap in place
			sQuery = "insert into Styles values (" + iStyleID + ", '" + sParameter + "', '" + ConvertCriticalCharsToHtmlHexCodes( sValue ) + "')";
			iRowsReturned = SubmitSQLExecuteNonQuery( sQuery, userHash );
			
			// Returns true even when the insert wrote 0 rows. Callers use the result only to
			// decide whether to write the icon's size and alt-text rows.
			return true;
		}

		//************************************
		// seedGlobalColumnIdentities
		//************************************
		public ArrayList seedGlobalColumnIdentities( Hashtable userHash )
		{
			//************************************
			// correctly seed the global var for the identity to be stored in global row for supported identity columns
			//************************************
			ArrayList returnedLabelsArrayList = new ArrayList();

			// Each field gets the current largest ID in its table, 0 if the table is empty, or -1
			// if it is missing. Example: UserIDs 1 to 7 give 7, and an empty Users table gives 0.
			c.identityUserIDinUsersTable = getMaxValueForColumnFromTable( "UserID", "Users", userHash, returnedLabelsArrayList );
			c.identityCourseIDinCoursesTable = getMaxValueForColumnFromTable( "CourseID", "Courses", userHash, returnedLabelsArrayList );
			c.identityRoomIDinRoomsTable = getMaxValueForColumnFromTable( "RoomID", "Rooms", userHash, returnedLabelsArrayList );
			c.identityRosterIDinRosterIndexTable = getMaxValueForColumnFromTable( "RosterID", "RosterIndex", userHash, returnedLabelsArrayList );
			c.identitySyllabusIDinSyllabiTable = getMaxValueForColumnFromTable( "SyllabusID", "Syllabi", userHash, returnedLabelsArrayList );
			c.identityEventIDinEventsTable = getMaxValueForColumnFromTable( "EventID", "Events", userHash, returnedLabelsArrayList );
			c.identityDateIDinCalendarsTable = getMaxValueForColumnFromTable( "DateID", "Calendars", userHash, returnedLabelsArrayList );
			c.identityCalendarIDinCalendarIndexTable = getMaxValueForColumnFromTable( "CalendarID", "CalendarIndex", userHash, returnedLabelsArrayList );
			c.identityDateIDinUserCalendarsTable = getMaxValueForColumnFromTable( "DateID", "UserCalendars", userHash, returnedLabelsArrayList );
			c.identityStyleIDinStyleIndexTable = getMaxValueForColumnFromTable( "StyleID", "StyleIndex", userHash, returnedLabelsArrayList );
			c.identityTransIDinTransIndexTable = getMaxValueForColumnFromTable( "TransID", "TransIndex", userHash, returnedLabelsArrayList );
			c.identityForumIDinForumIndexTable = getMaxValueForColumnFromTable( "ForumID", "ForumIndex", userHash, returnedLabelsArrayList );
			c.identityDatasetIDinDatasetsTable = getMaxValueForColumnFromTable( "DatasetID", "Datasets", userHash, returnedLabelsArrayList );
			c.identityVarIDinVariablesTable = getMaxValueForColumnFromTable( "VarID", "Variables", userHash, returnedLabelsArrayList );
			c.identityItemIDinItemIndexTable = getMaxValueForColumnFromTable( "ItemID", "ItemIndex", userHash, returnedLabelsArrayList );
			c.identityPoolIDinPoolIndexTable = getMaxValueForColumnFromTable( "PoolID", "PoolIndex", userHash, returnedLabelsArrayList );
			c.identityModuleIDinModuleIndexTable = getMaxValueForColumnFromTable( "ModuleID", "ModuleIndex", userHash, returnedLabelsArrayList );
			c.identityDiagnosisIDinDiagnosesTable = getMaxValueForColumnFromTable( "DiagnosisID", "Diagnoses", userHash, returnedLabelsArrayList );
			c.identityPortalIDinPortalIndexTable = getMaxValueForColumnFromTable( "PortalID", "PortalIndex", userHash, returnedLabelsArrayList );
			c.identityVisitIDinVisitsTable = getMaxValueForColumnFromTable( "VisitID", "Visits", userHash, returnedLabelsArrayList );
			c.identityTicketOfficeIDinTicketOfficeIndexTable = getMaxValueForColumnFromTable( "TicketOfficeID", "TicketOfficeIndex", userHash, returnedLabelsArrayList );
			c.identityDataSourceIDinDataSourcesTable = getMaxValueForColumnFromTable( "DataSourceID", "DataSources", userHash, returnedLabelsArrayList );
			c.identityRoleIDinRolesIndexTable = getMaxValueForColumnFromTable( "RoleID", "RolesIndex", userHash, returnedLabelsArrayList );

			// An empty list means every table was present.
			return returnedLabelsArrayList;
		}

		//************************************
		// getMaxValueForColumnFromTable
		//************************************
		public int getMaxValueForColumnFromTable( string sColumnName, string sTableName, Hashtable userHash, ArrayList errorReportArrayList )
		{
			// A table with no rows gives 0, since MAX over no rows returns DBNull, which is not a
			// value type; the first ID handed out is then 1. A missing table gives -1.
			int iReturnValue = 0;
			string sReport;
			string sQuery = "";
			bool bProblemCreating = false;
			
			// get the Max value of the indicated column in the indicated table

			// first be sure the table (really good to be sure here else get null exception if table missing) exists
			sQuery = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" + sTableName + "'";
			// The presence check is needed because querying MAX on a missing table fails.
			object o = SubmitSqlExecuteScalar( sQuery, userHash );
			if ( o == null )
			{
				bProblemCreating = true;
			}
			
			// if not existing, unlike the normal check table which simply recreates the missing table, here send error to user because
			// table required to be created before the program is run to setup the tables.
			if ( bProblemCreating )
			{
				// Two messages are added for each missing table.
				sReport = "The " + sTableName + " table does not exist.";
				errorReportArrayList.Add( sReport );
				errorReportArrayList.Add( "Click the Create Tables button to create it." );
				return -1;
			}

			sQuery = "select Max(" + sColumnName + ") from " + sTableName;
			o = SubmitSqlExecuteScalar( sQuery, userHash );
			// The (int) cast works only for int columns. Every column passed in by
			// seedGlobalColumnIdentities is int.
			if ( o.GetType().IsValueType )
			{
				iReturnValue = (int)o;
			}
			
			return iReturnValue;
		}

		/// <summary>
		/// Appends the name of each file directly inside sDirectory to the given list, without
		/// clearing it first. Subdirectories are skipped, and only names are added, not paths.
		/// Returns false without changing the list if the directory does not exist.
		/// </summary>
		public bool getFilenamesFromDirIntoArrayList( string sDirectory, ArrayList ArrayList )
		{
			// must use /'s in the dir, but not ending in /
			if ( !System.IO.Directory.Exists( sDirectory ) ) return false;
			string sFilename = null;
			foreach ( string file in System.IO.Directory.GetFileSystemEntries( sDirectory ) ) 
			{
				string sEntryName = System.IO.Path.GetFileName( file );
				sFilename = sDirectory;
				// A '/' is added only when the directory does not already end with one, so "a/b"
				// and "a/b/" both give "a/b/name".
				if (!(sFilename.EndsWith("/") ) ) {
					sFilename += "/";
				}
				sFilename += sEntryName;
				// GetFileSystemEntries also returns folders, and this check keeps only files.
				if ( System.IO.File.Exists( sFilename ) )
				{
					ArrayList.Add( sEntryName );
				}
			}
			return true;
		}
	}
}
