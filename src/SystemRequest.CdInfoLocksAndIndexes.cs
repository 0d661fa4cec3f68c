/*
 * Builds response pages for a web request handler. Each public method reads request or per-user
 * values from the shared userHash table and may touch the database or the ASP.NET cache. It then
 * appends HTML fragments to responseBodyArrayList through inherited Append, Begin and Conclude
 * helpers. changeCDinfo stores one CD setting for the current user, the backup and restore forms
 * wrap a linked list of backup directories in instructions, and displayLocks reports lock entries
 * held in the HttpContext cache. createOrUpdateIndexes runs doGutsOfDropIndexes and then
 * doGutsOfCreateIndexes over one error list, reports what is left, and, like the other pages, ends
 * with the options menu for the user's type and level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Data.OleDb;

namespace Serf
{
    public partial class SystemRequest : Utility
    {
        // Function: changeCDinfo
        public void changeCDinfo(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Reused holder for each translated heading or message; every branch sets it just
            // before appending it.
            string transText = "";
            // The current HttpRequest is carried in userHash under "HttpRequest". The CDdrive,
            // CDname and MacOSX fields are read from it, and any field absent from the request
            // comes back as null.
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            string cdDriveLetter = request["CDdrive"];
            string cdRoomName = request["CDname"];
            // Macintosh only
            string MacOSX = request["MacOSX"];
            // Null and empty are treated alike. When neither a drive letter nor a room name was
            // sent, the page reports that nothing changed and returns before any database work.
            if ((cdDriveLetter == null || cdDriveLetter.ToString().CompareTo("") == 0) &&
                    (cdRoomName == null || cdRoomName.ToString().CompareTo("") == 0))
            {
                // The heading key is the same one used by every not-changed branch; only the
                // message key below differs between them.
                transText =
                    GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedHeading,
                        userHash, responseBodyArrayList);
                AppendHtmlHeading(transText, true, false, 2,
                    userHash, responseBodyArrayList);
                // The frame opened here encloses the message and must be closed by the matching
                // ConcludeHtmlGenericFieldFrame before the break and menu are appended.
                BeginHtmlGenericFieldFrame(true, "", 15,
                    userHash, responseBodyArrayList);
                transText = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedBlank,
                    userHash, responseBodyArrayList);

                // The empty first argument and c.SCREENTEXTCOLOR match every other AppendHtmlText
                // call here, so all screen text is drawn the same way.
                AppendHtmlText("", c.SCREENTEXTCOLOR,
                    userHash, transText, false,
                    responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                // Even this early-exit page ends with the options menu, so the user can move on
                // without going back.
                AppendHtmlOptionsForUserTypeAndLevel(true,
                    userHash,
                    c.bCenteringDueToSidebar,
                    responseBodyArrayList);
                // Returning here leaves the Users table and the userHash "CD" entry as they were.
                return;
            }
            // Both drive letter and room name given?
            if ((cdDriveLetter != null && cdDriveLetter.ToString().CompareTo("") != 0) &&
                    (cdRoomName != null && cdRoomName.ToString().CompareTo("") != 0))
            {
                // Both values filled in is also refused, because the single CD column updated
                // below can hold only one of them.
                transText =
                    GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedHeading,
                        userHash, responseBodyArrayList);
                AppendHtmlHeading(transText, true, false, 2,
                    userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15,
                    userHash, responseBodyArrayList);
                // TRANS_CDSetupNotChangedBoth selects the message for this case, in place of the
                // blank-input message.
                transText = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedBoth,
                    userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR,
                    userHash, transText, false,
                    responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true,
                    userHash,
                    c.bCenteringDueToSidebar,
                    responseBodyArrayList);
                // Past this point exactly one of the two fields is non-empty.
                return;
            }
            // OK. cdDriveLetter or cdRoomName contain values
            //	 user wants to change a CD setup
            string CDinfo = null;
            // A drive letter wins when present; otherwise the room name, which must be non-empty
            // by now, is used.
            if (cdDriveLetter != null && cdDriveLetter.CompareTo("") != 0)
            {
                CDinfo = cdDriveLetter;
            }
            else
            {
                // With MacOSX equal to exactly "Yes" (case-sensitive), a room name such as "Lab 3"
                // is stored as "~Lab 3". Any other MacOSX value, or none, stores the name
                // unchanged.
                CDinfo = cdRoomName;
                // Macintosh only
                if (MacOSX != null && MacOSX.Equals("Yes"))
                    CDinfo = "~" + cdRoomName;
            }

            // userHash["ID"] must hold a boxed int. A missing or differently typed entry makes
            // this unboxing cast throw before any SQL runs.
            int UserID = (int)userHash["ID"];
            // Single quotes in the value are doubled, so an entry like O'Brien becomes O''Brien
            // inside the quoted SQL literal. The numeric UserID is appended unquoted.
            string SQL =
                "update Users set CD = '"
                + CDinfo.Replace("'", "''")
                + "' where UserID = "
                + UserID;

            // The returned count tells whether any Users row had this UserID and was updated.
            int rowsAffected = SubmitSQLExecuteNonQuery(SQL, userHash);

            // Zero rows means no row matched the UserID. The page then reports the drive/room
            // not-changed message and skips the userHash refresh.
            if (rowsAffected == 0)
            {
                transText =
                    GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedHeading,
                        userHash, responseBodyArrayList);
                AppendHtmlHeading(transText, true, false, 2,
                    userHash, responseBodyArrayList);
                // This appends a second heading with fixed English text right after the translated
                // one.
                AppendHtmlHeading("CD-ROM Setup Not Changed", true, false, 2,
                    userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15,
                    userHash, responseBodyArrayList);
                // TRANS_CDSetupNotChangedDriveRoom is the message key used only when the update
                // matched no row.
                transText = GetTranslatedOrDefaultText(c.TRANS_CDSetupNotChangedDriveRoom,
                    userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR,
                    userHash, transText, false,
                    responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true,
                    userHash,
                    c.bCenteringDueToSidebar,
                    responseBodyArrayList);
                return;
            }
            // The stored value is read back through GetCdInfo rather than copied from CDinfo, and
            // the result becomes the userHash "CD" entry for later requests.
            string newCDinfo = GetCdInfo(userHash);
            // Hashtable.Add throws ArgumentException when the key already exists, so the old "CD"
            // entry is removed first. Remove does nothing when the key is absent.
            userHash.Remove("CD");
            userHash.Add("CD", newCDinfo);

            // Success page: a translated changed heading and message in the same frame, break and
            // menu layout as the failure pages.
            transText =
                GetTranslatedOrDefaultText(c.TRANS_CDSetupChangedHeading,
                    userHash, responseBodyArrayList);
            AppendHtmlHeading(transText, true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15,
                userHash, responseBodyArrayList);
            transText = GetTranslatedOrDefaultText(c.TRANS_CDSetupChangedMessage,
                userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR,
                userHash, transText, false,
                responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,
                responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,
                userHash,
                c.bCenteringDueToSidebar,
                responseBodyArrayList);
        }


        // Function: displayBackupForm
        public void displayBackupForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // FillColor1 and ColCellPadding are per-user display settings kept in userHash and
            // used for the two tables below.
            string FillColor1 = (string)userHash["FillColor1"];
            string ColCellPadding = (string)userHash["ColCellPadding"];
            int cellPaddingInt = 0;
            // Padding stays 0 when the setting is missing or empty. Any non-numeric text makes
            // Convert.ToInt32 throw FormatException.
            if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
            {
                cellPaddingInt = Convert.ToInt32(ColCellPadding);
            }

            AppendHtmlHeading("Backup Serf Database", true, false, 2,
                userHash, responseBodyArrayList);
            // This frame stays open around all the text and both tables and is closed only after
            // the closing warning lines.
            BeginHtmlGenericFieldFrame(true, "", 7,
                userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "To create a new backup, click the option to backup the database.",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "Serf will create a new backup directory in your Serf directory",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "and backup the current contents of the Serf data tables into it.",
            true, responseBodyArrayList);

            // A one-cell table gives the backup link its own bordered box filled with FillColor1.
            BeginHtmlSizedTable(true, 1, 0, cellPaddingInt, 0, "", FillColor1, responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            // The link targets Default.aspx on the host in c.sMyIPAddress with the query string
            // backupNew. The handler for that query lives outside this method.
            string xtext = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?backupNew\">Backup the Serf Database</a>";
            // The link markup is passed as text, so AppendHtmlText receives raw HTML here.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, xtext, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            // Each Begin call for table, row and cell is paired with a Conclude call in reverse
            // order, so the markup stays nested.
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "The box below lists the backups that have been made",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "of your Serf database to date.  The names of these backups",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "are subdirectories of the Serf directory on your server.",
            true, responseBodyArrayList);
            // The leading <br> in the string starts a new paragraph within the same text run.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "<br>If you want to delete any of these existing backups,",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "click the option to delete the backup you no longer need.",
            true, responseBodyArrayList);

            // A second table of the same style holds the directory list.
            BeginHtmlSizedTable(true, 1, 0, cellPaddingInt, 0, "", FillColor1, responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            // The first argument is 1 here and 2 in displayRestoreForm; that value is the only
            // difference between the two calls. The text on this page presents these links as
            // delete options.
            appendHtmlBackupDirectoryNamesLinked(1, userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            // These closing lines warn that a backup shares a drive with the program, so copying
            // it elsewhere is left to the administrator.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "Please understand that the Serf backup procedure makes the backup",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "on the same disk drive on which Serf resides. To protect against",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "loss of data in case that drive should fail or crash, you should",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "copy the most recent backup directory to another storage medium,",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "such as a Jaz disk, for safe keeping at another location.",
            true, responseBodyArrayList);
            // Closes the frame opened before the first instruction line, after both tables.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,
                        userHash, c.bCenteringDueToSidebar,
                        responseBodyArrayList);
        }


        // Function: displayRestoreForm
        public void displayRestoreForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Same padding and fill handling as displayBackupForm: an empty or missing padding
            // gives 0, and non-numeric text throws.
            string FillColor1 = (string)userHash["FillColor1"];
            string ColCellPadding = (string)userHash["ColCellPadding"];
            int cellPaddingInt = 0;
            if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
            {
                cellPaddingInt = Convert.ToInt32(ColCellPadding);
            }

            AppendHtmlHeading("Restore Serf Database", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7,
                userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "The box below lists the backups that have been made",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "of your Serf database to date.  The names of these backups",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "are subdirectories of the Serf directory on your server.",
            true, responseBodyArrayList);
            // The instructions tell the user that clicking a listed directory restores from it,
            // which matches the argument 2 passed to the list helper below.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "<br>You can click any one of these backup directories to",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "restore its contents to your Serf data tables.",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "The reconstruction of the database will take several minutes;",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "it is important for you to wait patiently until Serf replies.",
            true, responseBodyArrayList);

            // The erase warning comes before the list, so it is read before any restore link is
            // reached.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "<BR>Please understand, however, that restoring the database",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "will <b>erase</b> any records created since the backup from which you",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "restore the database was made.  If any students submitted assignments,",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "for example, or if any instructors worked on their syllabi, restoring",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "the database from a backup will erase the newly recorded information.",
            true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, cellPaddingInt, 0, "", FillColor1, responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            // Argument 2 selects the list variant used for restore, where the backup page passes
            // 1.
            appendHtmlBackupDirectoryNamesLinked(2, userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            // Closing note limiting restore to setup or recovery from a damaged database.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "The Serf restore procedure is meant to be used only when you",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "initialize your system, or as a safe haven in the unlikely event",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "that something happens to corrupt or invalidate the database.",
            true, responseBodyArrayList);

            // Closes the frame opened before the first line of text.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,
                        userHash, c.bCenteringDueToSidebar,
                        responseBodyArrayList);
        }
        // Function: displayLocks
        public void displayLocks(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // userHash carries the HttpContext. Its Cache holds the lock entries, each keyed by a
            // name and valued with a boxed int.
            HttpContext hc = (HttpContext)userHash["HttpContext"];
            string ColCellPadding = (string)userHash["ColCellPadding"];
            if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
            {
                Convert.ToInt32(ColCellPadding);
            }
            // Reused for each report line before it is appended.
            string reportString = "";

            AppendHtmlHeading("Locks On Database Elements", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7,
                userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "Listed below is the status of the locks on your database.",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "Serf applies these locks when authors edit course calendars",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "and syllabi, or when system administrators change parameters",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "that require Serf to reload the courses and syllabi.",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "The purpose of the locks is to make sure that only one",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "author or system administrator can change a calendar or",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "syllabus at a time. Serf locks the resource while it's",
            true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "being changed and removes the lock after it's changed.",
            true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "<b>Status Report</b>",
            true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            // The global lock exists exactly when this key is present in the cache. Its absence
            // gives the not-set message.
            String ourKey = "GlobalSyllabusCalendarLock";
            if (hc.Cache[ourKey] != null)
            {
                // The cached value must be a boxed int or this cast throws.
                int username = (int)hc.Cache[ourKey];
                reportString = "The global lock on all calendars and syllabi was applied ";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    reportString, true, responseBodyArrayList);
                // The user shown for the global lock is taken from
                // c.iSemaphoreLoadingCalendarsAndSyllabi, converted to a string for
                // GetUserNameToDisplay.
                string userID = "" + c.iSemaphoreLoadingCalendarsAndSyllabi;
                reportString = "for the user named " + GetUserNameToDisplay(userID,
                    userHash, responseBodyArrayList) + ".";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    reportString, true, responseBodyArrayList);
            }
            else
            {
                reportString = "The global lock is not set on calendars and syllabi.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    reportString, true, responseBodyArrayList);
            }
            AppendHtmlBreak(responseBodyArrayList);
            // Stays true unless at least one syllabus lock key is found. It decides whether the
            // no-locks sentence is printed.
            bool nothingLockedSyllabus = true;
            // The enumerator walks every cache entry, including ones unrelated to locks, so the
            // key prefix below filters them.
            IDictionaryEnumerator CacheEnum = hc.Cache.GetEnumerator();
            while (CacheEnum.MoveNext())
            {
                string cacheKey = CacheEnum.Key.ToString();
                // Only keys starting with "SyllabusLock" are reported. Their values must be boxed
                // ints, which are treated as user IDs.
                if (cacheKey.StartsWith("SyllabusLock"))
                {
                    int username = (int)hc.Cache[cacheKey];
                    // The label shows the key text after its first eleven characters.
                    reportString = "Syllabus " + cacheKey.Substring(11)
                        + " was locked for the";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        reportString, true, responseBodyArrayList);
                    string userID = "" + username;
                    // The int is turned into a string because GetUserNameToDisplay takes the ID as
                    // text, as with the global lock above.
                    reportString = "user named " + GetUserNameToDisplay(username.ToString(),
                            userHash, responseBodyArrayList) + ".";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        reportString, true, responseBodyArrayList);
                    nothingLockedSyllabus = false;
                    // Each reported lock gets its own break, so several locks appear as separate
                    // paragraphs.
                    AppendHtmlBreak(responseBodyArrayList);
                }
            }
            // Shown only when the loop found no syllabus lock keys, including when the cache is
            // empty.
            if (nothingLockedSyllabus)
            {
                reportString = "There are no locks on any of the course syllabi.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    reportString, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }
            // Separate flag for calendars, so each kind gets its own empty-case message.
            bool nothingLockedCalendar = true;
            // Reset rewinds the same enumerator so a second full pass can collect calendar locks
            // after the syllabus pass used it up.
            CacheEnum.Reset();
            while (CacheEnum.MoveNext())
            {
                string cacheKey = CacheEnum.Key.ToString();
                // Same filtering as the syllabus pass but for the "CalendarLock" prefix, with the
                // same eleven-character cut for the label.
                if (cacheKey.StartsWith("CalendarLock"))
                {
                    int username = (int)hc.Cache[cacheKey];
                    reportString = "Calendar " + cacheKey.Substring(11)
                        + " was locked for the";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        reportString, true, responseBodyArrayList);
                    string userID = "" + username;
                    reportString = "user named " + GetUserNameToDisplay(username.ToString(),
                            userHash, responseBodyArrayList) + ".";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        reportString, true, responseBodyArrayList);
                    nothingLockedCalendar = false;
                    AppendHtmlBreak(responseBodyArrayList);
                }
            }
            if (nothingLockedCalendar)
            {
                reportString = "There are no locks on any of the course calendars.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    reportString, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }
            // Three links on one line, separated by " | ", each calling Default.aspx on
            // c.sMyIPAddress with a different query: RemoveGlobalLock, UnlockSyllabi or
            // UnlockCalendars.
            reportString =
                "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?RemoveGlobalLock\">Remove Global Lock</a> | " +
                "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?UnlockSyllabi\">Unlock Syllabi</a> | " +
                "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?UnlockCalendars\">Unlock Calendars</a>";

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            reportString, true, responseBodyArrayList);

            // Closes the frame opened before the explanation, so the status report and links sit
            // inside it.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,
                        userHash, c.bCenteringDueToSidebar,
                        responseBodyArrayList);
        }

        // Function: createOrUpdateIndexes
        //
        //   This function tries to drop all the indexes in the system, and then
        // tries to create all of them, even if existing indexes could not
        // be dropped.
        public void createOrUpdateIndexes(Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            // One list is passed to both helpers; each failure they meet is added to it as a
            // string for the report below.
            ArrayList errorReportArrayList = new ArrayList();

            // First, drop all the indexes.
            doGutsOfDropIndexes(errorReportArrayList, userHash, responseBodyArrayList);

            // Create every index
            errorReportArrayList.Clear();
            // The list was cleared just above, so any failures from the drop pass, such as an
            // index that did not exist, are discarded. Only create failures reach the report.
            doGutsOfCreateIndexes(errorReportArrayList, userHash, responseBodyArrayList);

            string ColCellPadding = (string)userHash["ColCellPadding"];
            if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
            {
                Convert.ToInt32(ColCellPadding);
            }
            // Report errors.
            string reportString = "";
            // The report is built only after both passes finish, so the page appears once all
            // index work is done.
            AppendHtmlHeading("Create or Update Indexes Results", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7,
                userHash, responseBodyArrayList);
            // An empty list gives a single success sentence; otherwise each stored string is
            // printed on its own line, in the order the failures occurred.
            if (errorReportArrayList.Count == 0)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "The indexes were created or updated with no errors.",
                    true, responseBodyArrayList);
            }
            else
            {
                for (int i = 0; i < errorReportArrayList.Count; i++)
                {
                    reportString = (string)errorReportArrayList[i];
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        reportString, true, responseBodyArrayList);
                }
            }
            // Link back to the index controls page through the Indexes query on c.sMyIPAddress.
            reportString = "<br>Now you can return to the <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?Indexes\">index controls</a>, or";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                reportString, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "scroll down for other options.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // A transparent spacer of size 7 separates the frame from the options menu here, where
            // the other pages use a break.
            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,
                        userHash, c.bCenteringDueToSidebar,
                        responseBodyArrayList);
        }
        /// <summary>
        /// Calls createIndex once per index in a fixed order, passing the table name, a true or
        /// false flag, the index name and the column list as one comma-separated string. Failures
        /// are added to errorReportArrayList and the calls continue. Each table and index-name pair
        /// here has a matching dropIndexIfItExists call in doGutsOfDropIndexes, in the same order,
        /// so an index added or renamed here must also change there.
        /// </summary>
        public void doGutsOfCreateIndexes(ArrayList errorReportArrayList,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The users table gets two indexes, users_userid and users_serfname, each on one
            // column.
            createIndex("users", false, "users_userid", "userid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("users", false, "users_serfname", "serfname",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("calendars", false, "calendars_calendarid", "calendarid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("syllabi", false, "syllabi_syllabusid", "syllabusid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("styleindex", false, "styleindex_styleid", "styleid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("courses", false, "courses_courseid", "courseid",
                errorReportArrayList, userHash, responseBodyArrayList);
            // Multi-column indexes list their columns in key order; here syllabusid leads, then
            // eventid, then segment.
            createIndex("eventstrings", true, "eventstrings",
                "syllabusid, eventid, segment",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("teamteaching", true, "teamteaching", "courseid",
                errorReportArrayList, userHash, responseBodyArrayList);
            // The history index is on the DateTime column alone.
            createIndex("history", true, "history", "DateTime",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("usercalendars", false, "usercalendars",
                "UserID, datetime",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("rosters", false, "rosters", "rosterid, userid",
                errorReportArrayList, userHash, responseBodyArrayList);
            // The index on styles is named styles_index rather than the bare table name, and the
            // drop list uses the same name.
            createIndex("styles", false, "styles_index", "styleid, parameter",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("modules", true, "modules", "moduleid, section",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("moduleresults", true, "moduleresults", "userid, moduleid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("modulestrings", true, "modulestrings",
                "moduleid, section",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("moduleindex", false, "moduleindex", "moduleid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("itemindex", false, "itemindex", "itemid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("itemstrings", true, "itemstrings",
                "itemid, position, stringtype, segment",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("items", true, "items", "itemid, position",
                errorReportArrayList, userHash, responseBodyArrayList);
            // The longest column list: thirteen columns, from itemid through stringtype.
            createIndex("itemresultstrings", true, "itemresultstrings",
                "itemid, parameterID, userid, moduleid, section, poolid, position, retry, round, courseid, syllabusid, eventid, stringtype",
                errorReportArrayList, userHash, responseBodyArrayList);
            // Eleven columns, starting with userid and moduleid.
            createIndex("itemresults", true, "itemresults",
                "userid, moduleid, eventid, itemid, section, poolid, position, syllabusid, courseid, round, retry",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("pools", true, "pools", "poolid, position",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("records", true, "records", "userid, courseid, syllabusid, eventid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("forumcontents", true, "forumcontents", "forumid, topicid, type, userid, datetime",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("forumstrings", true, "forumstrings", "forumid, topicid, responseid, segment",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("diagnosticstrings", true, "diagnosticstrings", "diagnosisid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("diagnosticresults", true, "diagnosticresults", "moduleid",
                errorReportArrayList, userHash, responseBodyArrayList);
            // datasets follows the table_column naming used by the single-column indexes on users,
            // calendars, syllabi, styleindex and courses.
            createIndex("datasets", false, "datasets_datasetid", "datasetid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("variables", false, "variables", "varid, datasetid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("backpacks", true, "backpacks", "userid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("backpackstrings", true, "backpackstrings", "userid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("portalindex", false, "portalindex", "portalid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("visits", false, "visits", "visitid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("portals", true, "portals", "portalid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("ticketofficeindex", false, "ticketofficeindex", "ticketofficeid",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("datasources", false, "datasources", "datasourceid",
                errorReportArrayList, userHash, responseBodyArrayList);
            // datasourcepermissions is keyed on four columns, starting with datasourceid and
            // roleid.
            createIndex("datasourcepermissions", true, "datasourcepermissions",
                "datasourceid, roleid, tablename, fieldName",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("rolesindex", false, "rolesindex", "roleid, ownerid, title",
                errorReportArrayList, userHash, responseBodyArrayList);
            createIndex("roles", true, "roles", "userid, roleid",
                errorReportArrayList, userHash, responseBodyArrayList);
            // privileges is the last of the forty indexes, matching the last drop call in
            // doGutsOfDropIndexes.
            createIndex("privileges", true, "privileges", "roleid, privilegecode",
                errorReportArrayList, userHash, responseBodyArrayList);

            return;
        }

        // Function: doGutsOfDropIndexes
        //
        //   This function tries to drop all the indexes in the system. 
        public void doGutsOfDropIndexes(ArrayList errorReportArrayList,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Passes each index name with its table to dropIndexIfItExists, in the same order as
            // the create list; failures are appended to errorReportArrayList. When called from
            // createOrUpdateIndexes, that list is cleared right afterwards, so these entries never
            // reach the page.
            dropIndexIfItExists("users", "users_userid",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("users", "users_serfname",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("calendars", "calendars_calendarid",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("syllabi", "syllabi_syllabusid",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("styleindex", "styleindex_styleid",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("courses", "courses_courseid",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("eventstrings", "eventstrings",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("teamteaching", "teamteaching",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("history", "history",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("usercalendars", "usercalendars",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("rosters", "rosters",
                errorReportArrayList, userHash, responseBodyArrayList);
            // The drop name styles_index must match the name created for styles, or a later create
            // can hit an index that is still in place.
            dropIndexIfItExists("styles", "styles_index",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("modules", "modules",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("moduleresults", "moduleresults",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("modulestrings", "modulestrings",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("moduleindex", "moduleindex",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("itemindex", "itemindex",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("itemstrings", "itemstrings",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("items", "items",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("itemresultstrings", "itemresultstrings",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("itemresults", "itemresults",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("pools", "pools",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("records", "records",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("forumcontents", "forumcontents",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("forumstrings", "forumstrings",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("diagnosticstrings", "diagnosticstrings",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("diagnosticresults", "diagnosticresults",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("datasets", "datasets_datasetid",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("variables", "variables",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("backpacks", "backpacks",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("backpackstrings", "backpackstrings",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("portalindex", "portalindex",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("visits", "visits",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("portals", "portals",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("ticketofficeindex", "ticketofficeindex",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("datasources", "datasources",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("datasourcepermissions", "datasourcepermissions",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("rolesindex", "rolesindex",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("roles", "roles",
                errorReportArrayList, userHash, responseBodyArrayList);
            dropIndexIfItExists("privileges", "privileges",
                errorReportArrayList, userHash, responseBodyArrayList);

            // The drop pass is complete here; the caller then clears the list and runs the create
            // pass.
            return;
        }
    }
}
