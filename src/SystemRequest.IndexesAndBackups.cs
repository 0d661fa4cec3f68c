/*
 * Handles the administrator pages for database indexes and for full backups and restores. The
 * index page shows two forms, one posting to updateIndexes and one to dropIndexes; dropIndexes
 * runs doGutsOfDropIndexes and reports the error strings it collects. A backup is a directory
 * under c.sSerfBackupDirectory named "Backup" plus a JavaDate getTime value: backupNew creates it
 * and makeSerfBackup fills it table by table and rebuilds the indexes.
 * appendHtmlBackupDirectoryNamesLinked lists those directories as delete or restore links.
 * deleteBackup and restoreFromBackup take the directory name back out of the command and check it
 * with isInsideBackupDirectory before acting. Backup and restore set c.systemBackingUp or
 * c.systemRestoring while the work runs.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.IO;
using System.Web;


namespace Serf
{
/*******************************************************************
 *
 *  Class SystemRequest 
 *
 ******************************************************************/
public partial class SystemRequest : Utility
{

    /// <summary>
    /// Page handler for the dropIndexes command. It runs the drop first and then builds the results
    /// page only from the messages that step put in errorReportArrayList.
    /// </summary>
    public void dropIndexes(Hashtable userHash, ArrayList responseBodyArrayList)
    {

        ArrayList errorReportArrayList = new ArrayList();
        string sErrorMessage = "";

        // Fills errorReportArrayList. An empty list afterwards is the only signal that every drop
        // went through.
        doGutsOfDropIndexes(errorReportArrayList, userHash, responseBodyArrayList);

        AppendHtmlHeading("Drop Indexes Results", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        // With zero messages the page shows the success text and the speed warning. Otherwise it
        // shows each collected message on its own line, in order, with no success text.
        if (errorReportArrayList.Count == 0)
        {
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "All of the indexes dropped with no errors.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Dropping the indexes, however, will dramatically slow database performance.", true, responseBodyArrayList);
        }
        else
        {
            for (int i = 0; i < errorReportArrayList.Count; i++)
            {
                sErrorMessage = (string)errorReportArrayList[i];
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sErrorMessage, true, responseBodyArrayList);
            }
        }
        // The link is absolute, built from c.sMyIPAddress, and goes back to the Indexes command
        // page that displayIndexes renders.
        sErrorMessage = "<br>Now you can return to the <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?Indexes\">index controls</a>, or";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sErrorMessage, true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "scroll down for other options.", true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

        // Appends the usual option menu for the current user after the results frame.
        AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

    }


    /// <summary>
    /// Drops one index and records a two-line explanation when the statement reports zero. Example:
    /// ("Users", "IX_Users") runs "DROP INDEX Users.IX_Users", the table-dot-index form of DROP
    /// INDEX.
    /// </summary>
    public void dropIndexIfItExists(string sTableName, string sIndexName, ArrayList errorReportArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        // Any exception from running the statement is caught and ignored, so such a failure adds
        // nothing to errorReportArrayList.
        try
        {
            string sSQL = "DROP INDEX " + sTableName + "." + sIndexName;
            int iRet = SubmitSQLExecuteNonQuery(sSQL, userHash);
            // A zero result from SubmitSQLExecuteNonQuery is the failure case. Both messages are
            // added so the results page can explain it.
            if (iRet == 0)
            {
                string sErrorMessage = "The index " + sTableName + "." + sIndexName + " could not be dropped.";
                errorReportArrayList.Add(sErrorMessage);
                sErrorMessage = "This may be because the tables were not indexed yet.";
                errorReportArrayList.Add(sErrorMessage);
            }
        }
        catch
        {
        }
    }


    /// <summary>
    /// Builds and runs one CREATE INDEX statement and adds a message when it returns zero. Example:
    /// ("Users", true, "IX_Users", "UserId") gives "CREATE CLUSTERED INDEX IX_Users ON Users
    /// (UserId)". sColumns is inserted verbatim, so several columns go in as one comma-separated
    /// string.
    /// </summary>
    public void createIndex(string sTableName, bool bClustered, string sIndexName, string sColumns, ArrayList errorReportArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
    {

        string sSQL = "CREATE ";
        if (bClustered)
        {
            sSQL += "CLUSTERED";
        }
        else
        {
            sSQL += "NONCLUSTERED";
        }
        sSQL += " INDEX " + sIndexName + " ON " + sTableName + " (" + sColumns + ")";

        // Uses the overload that takes an extra integer argument, here 600, unlike the call in
        // dropIndexIfItExists.
        int iRet = SubmitSQLExecuteNonQuery(sSQL, 600, userHash);
        // Only a zero result counts as failure here. Exceptions are not caught in this method and
        // pass to the caller.
        if (iRet == 0)
        {
            string sErrorMessage = "The index " + sTableName + "." + sIndexName + " was not created.";
            errorReportArrayList.Add(sErrorMessage);
        }
    }


    /// <summary>
    /// Renders the index control page as two separate forms, each with its own submit button.
    /// Update posts to updateIndexes and Drop posts to dropIndexes, so each button sends only its
    /// own command. The user's option menu follows.
    /// </summary>
    public void displayIndexes(Hashtable userHash, ArrayList responseBodyArrayList)
    {

        string sColCellPadding = (string)userHash["ColCellPadding"];
        // The padding value is parsed only when it is present and non-empty. A non-numeric value
        // would make Convert.ToInt32 throw.
        if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
        {
            int iCellPadding = Convert.ToInt32(sColCellPadding);
        }

        // Each form gets its own Begin and Conclude pair, with the field frame opened and closed
        // inside it so the markup nests.
        BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?updateIndexes", responseBodyArrayList);

        AppendHtmlHeading("Indexes on Database Tables", true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To create or update the indexes on the Serf database tables,", true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "click the Update button and wait patiently.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Update", false, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Updates also happen automatically every time the database", true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "gets backed up or restored via the Serf backup and restore options.", true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        ConcludeHtmlForm(true, responseBodyArrayList);

        // Second form. Its Drop button posts to dropIndexes, which the dropIndexes method above
        // handles.
        BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?dropIndexes", responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To drop the indexes on the Serf database tables, click the Drop button.", true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Doing this, however, will dramatically slow database response time.", true, responseBodyArrayList);
        AppendHtmlSubmitButton("Drop", false, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The indexes will regenerate automatically whenever the database", true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "gets backed up or restored via the Serf backup and restore options.", true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        ConcludeHtmlForm(true, responseBodyArrayList);

        AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

    }



    /// <summary>
    /// Lists each backup directory under c.sSerfBackupDirectory as one link. iMode 1 makes delete
    /// links and iMode 2 makes restore links; any other value adds neither the command prefix nor
    /// the verb. The link target is the command word followed by the directory name, which
    /// deleteBackup and restoreFromBackup strip off again.
    /// </summary>
    public void appendHtmlBackupDirectoryNamesLinked(int iMode, Hashtable userHash, ArrayList responseBodyArrayList)
    {

        bool bNoBackups = true;

        string sBackupsDirectory = c.sSerfBackupDirectory;

        // Directory.GetFileSystemEntries returns the full paths of both files and directories, at
        // the top level only.
        string[] entries = Directory.GetFileSystemEntries(sBackupsDirectory);
        foreach (string sEntry in entries)
        {

            // Files are skipped; only directories go on.
            if (Directory.Exists(sEntry))
            {

                // The test runs on the whole path in lower case, so "backup" anywhere in it
                // matches, including in the base directory's own path.
                if (sEntry.ToLower().IndexOf("backup") != -1)
                {

                    // Set as soon as a name matches, before any parsing, so a matching directory
                    // suppresses the "No backup directories" text.
                    bNoBackups = false;

                    // Find the right-most "Backup" in string, as there could be other "Backup" strings in path.
                    bool bBreak = false;
                    int iStartChar = -1;
                    int iStartCharNext = 0;
                    // Each hit moves the search start one place past it. The loop ends when
                    // IndexOf returns -1, leaving iStartChar at the last occurrence. Example: in
                    // "c:\backup\Backup123" the matches are at 3 and then 10, so iStartChar ends
                    // as 10.
                    while (bBreak == false)
                    {
                        int iTempStartChar = sEntry.ToLower().IndexOf("backup", iStartCharNext);
                        if (iTempStartChar != -1)
                        {
                            iStartChar = iTempStartChar;
                            iStartCharNext = iStartChar + 1;
                        }
                        else
                        {
                            bBreak = true;
                        }
                    }

                    if (iStartChar != -1)
                    {
                        // Skips the six letters of "backup" and parses the rest as a long, which
                        // is "123" in the example. Any non-digit text after the last "backup"
                        // makes Convert.ToInt64 throw.
                        long lBackupDate = Convert.ToInt64(sEntry.Substring(iStartChar + 6));
                        JavaDate jBackupDate = new JavaDate(lBackupDate);
                        string sBackupTag = "";
                        sBackupTag += "<a href=\"http://" + c.sMyIPAddress;
                        if (iMode == 1)
                        {
                            sBackupTag += "/Default.aspx?delete";
                        }
                        else if (iMode == 2)
                        {
                            sBackupTag += "/Default.aspx?restoreFrom";
                        }
                        // The URL is rebuilt from the parsed number. With iMode 2 and the value
                        // 123 the target ends in "?restoreFromBackup123", which restoreFromBackup
                        // turns back into the directory name "Backup123".
                        sBackupTag += "Backup" + lBackupDate + "\">";
                        if (iMode == 1)
                        {
                            sBackupTag += "Delete ";
                        }
                        else if (iMode == 2)
                        {
                            sBackupTag += "Restore from ";
                        }
                        sBackupTag += "Backup" + lBackupDate;
                        // JavaDate is built from the same number, and its toLocaleString text is
                        // shown as the creation time.
                        sBackupTag += " created " + jBackupDate.toLocaleString();
                        sBackupTag += "</a>";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBackupTag, true, responseBodyArrayList);
                    }
                }
            }
        }

        if (bNoBackups)
        {
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "No backup directories exist yet.", true, responseBodyArrayList);
        }

    }



    /// <summary>
    /// Creates a new backup directory named "Backup" plus the current JavaDate getTime value, fills
    /// it through makeSerfBackup, and writes the outcome straight to the HttpResponse. Example: a
    /// getTime of 123 gives c.sSerfBackupDirectory + "Backup123/", the name
    /// appendHtmlBackupDirectoryNamesLinked later parses back to 123.
    /// </summary>
    public void backupNew(bool bAutoBackup, Hashtable userHash, ArrayList responseBodyArrayList)
    {

        JavaDate jDate = new JavaDate();
        long lBackupDate = jDate.getTime();

        // c.sSerfBackupDirectory is joined by plain concatenation, so it needs a trailing
        // separator for the new directory to land inside it.
        string sBackupDirectory = c.sSerfBackupDirectory + "Backup" + lBackupDate + "/";
        // Directory.CreateDirectory returns the existing directory if one with this name is
        // already there.
        DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(sBackupDirectory);
        if (directoryInfo == null)
        {
            AppendHtmlTotalFeedbackMessage("Backup Failed", "The backup could not be done because the following directory",
                                           "could not be created:", sBackupDirectory, "", userHash, responseBodyArrayList);
            return;
        }

        ////////////////////////////////////////////////////// Perform the backup.

        c.systemBackingUp = true;
        // This list goes in the responseBodyArrayList position of makeSerfBackup, so anything the
        // table backups append ends up here and not in the page body.
        ArrayList rejectedTableNames = new ArrayList();
        int iRet = makeSerfBackup(sBackupDirectory, userHash, rejectedTableNames);
        // Cleared right after makeSerfBackup returns, so the flag is set only while tables and
        // files are being copied.
        c.systemBackingUp = false;

        ////////////////////////////////////////////////////////////////////////////////// 
        HttpResponse response = (HttpResponse)userHash["HttpResponse"];
        string s2 = "";
        // iRet is the sum of the per-table and per-directory results. Any positive total marks the
        // whole backup invalid, even if only one part failed.
        if (iRet > 0)
        {
            // Removes the partial backup directory so it is not offered later as a restore or
            // delete link.
            deleteTree(sBackupDirectory, userHash, responseBodyArrayList);

            s2 = "<p>An error occured backing up the database. <b>The backup is not valid.</b>.";
            // These messages go straight to the HttpResponse and are flushed at once, not through
            // responseBodyArrayList.
            response.Write(s2);
            s2 = "<br>Check your database to make sure something hasn't overflowed, such as the error log.";
            response.Write(s2);
            s2 = "<br>Because the backup is invalid, Serf has deleted it.";
            response.Write(s2);
            s2 = "<p>Then you can <a href=\"Default.aspx?Logon\">log on</a> to Serf and start another backup.";
            response.Write(s2);
            response.Flush();
            return;
        }
        else
        {
            // A total of zero or less counts as success.
            s2 = "<p>Serf is all done backing up.";
            response.Write(s2);
            ///////////////////////////
            s2 = "<p>You may now <a href=\"Default.aspx?Logon\">log on</a> to Serf and resume normal operations.";
            response.Write(s2);
            response.Flush();
        }

    }



    /// <summary>
    /// Handles a command such as "deleteBackup123". The text after "delete" names the directory to
    /// remove under c.sSerfBackupDirectory, and the backup form follows the confirmation.
    /// </summary>
    public void deleteBackup(Hashtable userHash, ArrayList responseBodyArrayList)
    {

        string command = (string)userHash["Command"];

        // Delete the backup requested by the user.
        string sDateOfBackupRequested = command.Substring(6); // "delete" is 6 chars, so removing it leaves the name of the backup directory requested.
        string serfBackupDirectory = c.sSerfBackupDirectory;
        string sFileName = serfBackupDirectory + sDateOfBackupRequested + "/";
        // The name comes from the request, so its resolved path has to fall strictly inside the
        // backup directory before deleteTree runs. An empty name resolves to the backup directory
        // itself and is turned down here.
        if (!isInsideBackupDirectory(serfBackupDirectory, sFileName))
        {
            AppendHtmlTotalFeedbackMessage("Delete Failed", "The backup could not be deleted because the following name",
                                           "is not a backup directory:", sDateOfBackupRequested, "", userHash, responseBodyArrayList);
            return;
        }
        // Removes the whole directory tree; the page then shows the full path that was deleted.
        deleteTree(sFileName, userHash, responseBodyArrayList);
        ///////////////////////////
        AppendHtmlHeading("Backup Deleted", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf has deleted the backup directory named:", true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFileName, true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        // Appends the backup form after the confirmation frame.
        displayBackupForm(userHash, responseBodyArrayList);
    }



    /// <summary>
    /// Handles a command such as "restoreFromBackup123". It strips the 11-character prefix to get
    /// "Backup123", checks that the name lies inside c.sSerfBackupDirectory, and restores from it
    /// with c.systemRestoring set.
    /// </summary>
    public void restoreFromBackup(Hashtable userHash, ArrayList responseBodyArrayList)
    {

        string command = (string)userHash["Command"];

        // Restore the backup from the date/time requested by the user.
        string sDateOfBackupRequested = command.Substring(11); // "restoreFrom" is 11 chars, so removing all of that leaves us with the timestamp of the backup requested.
        string serfBackupDirectory = c.sSerfBackupDirectory;
        string sFileName = serfBackupDirectory + sDateOfBackupRequested + "/";
        // Same containment check as in deleteBackup. A name that resolves outside the backup
        // directory, or onto it, stops here before any table is touched.
        if (!isInsideBackupDirectory(serfBackupDirectory, sFileName))
        {
            AppendHtmlTotalFeedbackMessage("Restore Failed", "The restore could not be done because the following name",
                                           "is not a backup directory:", sDateOfBackupRequested, "", userHash, responseBodyArrayList);
            return;
        }

        // Set only while performSerfRestore runs, and cleared right after it returns.
        c.systemRestoring = true;

        performSerfRestore(sFileName, userHash, responseBodyArrayList);

        c.systemRestoring = false;

        ////////////////////////////////////////////////////////////////////////////////// 
        HttpResponse response = (HttpResponse)userHash["HttpResponse"];
        // The completion text is written straight to the HttpResponse stored in userHash and
        // flushed, outside responseBodyArrayList.
        string s2 = "<p>Serf is all done restoring.";
        response.Write(s2);
        ///////////////////////////
        s2 = "<p>You may now <a href=\"Default.aspx?Logon\">log on</a> to Serf and resume normal operations.";
        response.Write(s2);
        response.Flush();
    }



    /// <summary>
    /// Returns true only when sPath resolves to a location strictly below sBaseDirectory. Both
    /// paths are made absolute, the base gets a trailing separator and the path loses its trailing
    /// ones, so a sibling such as "backups2" cannot match "backups". Example: base "C:\b" becomes
    /// "C:\b\". Then "C:\b\Backup123/" gives "C:\b\Backup123", which is longer and starts with the
    /// base, so the result is true. "C:\b/" gives "C:\b", which is shorter than the base, so the
    /// result is false.
    /// </summary>
    private static bool isInsideBackupDirectory(string sBaseDirectory, string sPath)
    {
        try
        {
            // A null or empty base falls back to the current directory.
            string sBase = Path.GetFullPath(string.IsNullOrEmpty(sBaseDirectory) ? "." : sBaseDirectory);
            if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()) && !sBase.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                sBase += Path.DirectorySeparatorChar;
            }
            string sFull = Path.GetFullPath(sPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // The prefix comparison ignores case.
            return sFull.Length > sBase.Length && sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            // Any exception from resolving the paths, such as one for invalid characters, gives
            // false.
            return false;
        }
    }



    /// <summary>
    /// Backs up each named table into sDirName, drops and recreates the indexes, then copies the
    /// submit and web directories when those features are on. Returns the sum of all the per-part
    /// results; backupNew treats any positive total as failure.
    /// </summary>
    public int makeSerfBackup(string sDirName, Hashtable userHash, ArrayList responseBodyArrayList)
    {

        int iRet = 0;

        ////////////////////////////////////////////////////// Back up all the Serf Tables.

        iRet += backupSerfTable("Users", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("States", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Courses", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Rooms", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Rosters", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("RosterIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("TeamTeaching", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Syllabi", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Events", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Calendars", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("CalendarIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("UserCalendars", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Records", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("StyleIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Styles", sDirName, userHash, responseBodyArrayList);

        // The translation tables are included only when c.bActivateTranslations is set.
        // performSerfRestore makes the same test, so the two table lists line up only if the
        // setting is the same at backup and at restore.
        if (c.bActivateTranslations)
        {
            iRet += backupSerfTable("TransIndex", sDirName, userHash, responseBodyArrayList);

            iRet += backupSerfTable("Translations", sDirName, userHash, responseBodyArrayList);

            iRet += backupSerfTable("Transstrings", sDirName, userHash, responseBodyArrayList);
        }


        iRet += backupSerfTable("ForumIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("ForumMembers", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("ForumContents", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Eventstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Answerstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Commentstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Calendarstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("UserCalendarstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Stylestrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Forumstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("CopyPaste", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Datasets", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Variables", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Backpacks", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Backpackstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("History", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("ItemIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Items", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("PoolIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Pools", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("ModuleIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Modules", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("ModuleStatus", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("ModuleResults", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("ItemResults", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Itemstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Modulestrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("ItemResultstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Diagnoses", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Diagnosticstrings", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("DiagnosticResults", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("PortalIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Visits", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Portals", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("TicketOfficeIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("DataSources", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("DataSourcePermissions", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("RolesIndex", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Roles", sDirName, userHash, responseBodyArrayList);

        iRet += backupSerfTable("Privileges", sDirName, userHash, responseBodyArrayList);


        // DemoRequests is included only when either request hash holds entries, the same test
        // performSerfRestore uses.
        if (c.hashRequestsRoster.Count > 0 || c.hashRequestsJumpstartAuthor.Count > 0)
        {
            iRet += backupSerfTable("DemoRequests", sDirName, userHash, responseBodyArrayList);
        }

        ArrayList errorReportArrayList = new ArrayList();

        // The indexes are dropped and then recreated after the table copies. The list is cleared
        // in between, so it ends up holding only creation messages, and neither step adds to iRet.
        doGutsOfDropIndexes(errorReportArrayList, userHash, responseBodyArrayList);
        errorReportArrayList.Clear();
        doGutsOfCreateIndexes(errorReportArrayList, userHash, responseBodyArrayList);

        //////////////////////////////////////// Back up the submitted files.

        if (c.bAllowSubmitFileAssignments)
        {
            string serfSubmitDirectory = c.sSerfSubmitDirectory;
            // The subfolder names "serfSubmit\\" and "serfweb\\" have to match the ones
            // performSerfRestore passes to restoreDirectory.
            iRet += backupDirectory(serfSubmitDirectory, sDirName, "serfSubmit\\", userHash, responseBodyArrayList);
        }

        //////////////////////////////////////// Back up the website files.

        if (c.bAllowWebsiteUploads)
        {
            iRet += backupDirectory(c.sSerfWebDirectory, sDirName, "serfweb\\", userHash, responseBodyArrayList);
        }

        //////////////////////////////////////// Record success in log.

        string sSerfMonitorMsg = "Serf is all done making the backup.";
        AppendToSerfMonitorTable(sSerfMonitorMsg);

        ////////////////////////////////////////

        return iRet;

    }


    /// <summary>
    /// Restores each table from sDirectory in the same order and under the same conditions as
    /// makeSerfBackup. It then rebuilds the indexes, restores the text, submitted and web files,
    /// reseeds the identity columns and clears the cached calendars and syllabi. Nothing is
    /// returned, and only the identity-seeding messages are added to responseBodyArrayList here.
    /// </summary>
    public void performSerfRestore(string sDirectory, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        ArrayList errorReportArrayList = new ArrayList();

        ////////////////////////////////////////////////////////////////////////////////// Restore the Serf tables.

        restoreSerfTable("Users", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("States", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Courses", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Rooms", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Rosters", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("RosterIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("TeamTeaching", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Syllabi", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Events", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Calendars", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("CalendarIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("UserCalendars", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Records", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("StyleIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Styles", sDirectory, userHash, responseBodyArrayList);

        if (c.bActivateTranslations)
        {
            restoreSerfTable("TransIndex", sDirectory, userHash, responseBodyArrayList);

            restoreSerfTable("Translations", sDirectory, userHash, responseBodyArrayList);

            restoreSerfTable("Transstrings", sDirectory, userHash, responseBodyArrayList);
        }


        restoreSerfTable("ForumIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("ForumMembers", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("ForumContents", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Eventstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Answerstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Commentstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Calendarstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("UserCalendarstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Stylestrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Forumstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("CopyPaste", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Datasets", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Variables", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Backpacks", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Backpackstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("History", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("ItemIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Items", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("PoolIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Pools", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("ModuleIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Modules", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("ModuleStatus", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("ModuleResults", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("ItemResults", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Itemstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Modulestrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("ItemResultstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Diagnoses", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Diagnosticstrings", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("DiagnosticResults", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("PortalIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Visits", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Portals", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("TicketOfficeIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("DataSources", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("DataSourcePermissions", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("RolesIndex", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Roles", sDirectory, userHash, responseBodyArrayList);

        restoreSerfTable("Privileges", sDirectory, userHash, responseBodyArrayList);



        // Tests the request hashes as they stand at restore time, so DemoRequests is restored only
        // if they hold entries then.
        if (c.hashRequestsRoster.Count > 0 || c.hashRequestsJumpstartAuthor.Count > 0)
        {
            restoreSerfTable("DemoRequests", sDirectory, userHash, responseBodyArrayList);
        }

        ////////////////////////////////////////////////////////////////////////////////// Restore the Indexes.

        doGutsOfDropIndexes(errorReportArrayList, userHash, responseBodyArrayList);
        // Both index steps share one list with no clearing in between, and the list is never shown
        // on the page.
        doGutsOfCreateIndexes(errorReportArrayList, userHash, responseBodyArrayList);

        ////////////////////////////////////////////////////////////////////////////////// Restore the text files.

        restoreSerfTextFiles(sDirectory, userHash, responseBodyArrayList);

        ////////////////////////////////////////////////////////////////////////////////// Restore the submitted files.

        if (c.bAllowSubmitFileAssignments)
        {
            String serfSubmitDirectory = c.sSerfSubmitDirectory;
            // The argument order is the reverse of backupDirectory: the backup location comes
            // first, then the live target directory, then the subfolder name.
            restoreDirectory(sDirectory, serfSubmitDirectory, "serfSubmit\\", userHash, responseBodyArrayList);
        }

        ////////////////////////////////////////////////////////////////////////////////// Restore the website files.

        if (c.bAllowWebsiteUploads)
        {
            restoreDirectory(sDirectory, c.sSerfWebDirectory, "serfweb\\", userHash, responseBodyArrayList);
        }

        ////////////////////////////////////////////////////////////////////////////////// Seed the identity columns.

        Tables tables = new Tables();
        // Reseeds the identity columns after every table is reloaded. Each returned message is
        // appended to the page in order; an empty list adds nothing.
        ArrayList tableUpdateMessages = tables.seedGlobalColumnIdentities(userHash);
        if (tableUpdateMessages.Count > 0)
        {
            for (int i = 0; i < tableUpdateMessages.Count; i++)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, (string)tableUpdateMessages[i], true, responseBodyArrayList);
            }
        }

        Syllabus syllabus = new Syllabus();
        // Runs last, after all tables and files are back in place, and clears the cached calendars
        // and syllabi.
        syllabus.removeAllCalendarsAndSyllabiFromCache(true, userHash, responseBodyArrayList);

    }


}

}
