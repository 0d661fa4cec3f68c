/*
 * Saves a database table to a line-based text file and loads it back, writing progress dots and
 * results into the HTTP response while the work runs. backupSerfTable selects all rows and writes
 * a header line with the column count. It then writes one padded 'name: value' line per column and
 * an empty line after each record. restoreSerfTable drops and re-creates the table, reads the
 * file, gathers value lines into records by that count and submits one insert per record. The
 * remaining methods list directory entries, load text files into the LongStrings table, and build
 * the shutdown and memory pages.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.IO;
using System.Collections;
using System.Globalization;

namespace Serf
{
    //CLASS SystemRequest
    public partial class SystemRequest : Utility
    {
        //METHOD backupSerfTable
        public int backupSerfTable(string sTableName, string sDirectory, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //Get the HttpResponse from the user's hashtable so you can flush the HTTP response buffers immediately after you write a busy-status message
            HttpResponse response = (HttpResponse)userHash["HttpResponse"];
            // Start time for the progress-dot throttle in the row loop. A dot is written only when
            // the getTime difference from this value exceeds 3000, and the value is then moved
            // forward to the time of that dot.
            JavaDate datePreviousStatusMessage = new JavaDate();
            string sResult = "";

            //4.1 Get started: Serf is backing up a table; please wait . . . 
            string sMessage = "<p>Serf is backing up the " + sTableName + " table; please wait . . . ";
            // Written and flushed at once, before the select runs, so the browser shows the
            // message while the backup is still in progress. Later dots and the final result are
            // appended to the same response.
            response.Write(sMessage);
            response.Flush();

            //1.0 Get the raw data
            int iFieldType = -1;
            // The table name goes through quoteTableName before it enters the SQL. Known tables
            // get an order by on a key column below, so their rows are written sorted by that
            // column; any other name is selected with no order by clause at all.
            string sSqlSelectStatement = "Select * from " + quoteTableName(sTableName);
            //1.1 But order it first
            if (sTableName.CompareTo("Users") == 0)
            {
                sSqlSelectStatement += " order by UserID";
            }
            else if (sTableName.CompareTo("Courses") == 0)
            {
                sSqlSelectStatement += " order by CourseID";
            }            
            else if (sTableName.CompareTo("Rooms") == 0)
            {
                sSqlSelectStatement += " order by RoomID";
            }
            else if (sTableName.CompareTo("RosterIndex") == 0)
            {
                sSqlSelectStatement += " order by RosterID";
            }            
            else if (sTableName.CompareTo("Syllabi") == 0)
            {
                sSqlSelectStatement += " order by SyllabusID";
            }
            else if (sTableName.CompareTo("Events") == 0)
            {
                sSqlSelectStatement += " order by EventID";
            }
            else if (sTableName.CompareTo("Calendars") == 0)
            {
                // Calendars and UserCalendars both sort on DateID, and several data tables sort on
                // the same key as their index table, for example ForumMembers and ForumContents on
                // ForumID.
                sSqlSelectStatement += " order by DateID";
            }
            else if (sTableName.CompareTo("CalendarIndex") == 0)
            {
                sSqlSelectStatement += " order by CalendarID";
            }
            else if (sTableName.CompareTo("UserCalendars") == 0)
            {
                sSqlSelectStatement += " order by DateID";
            }
            else if (sTableName.CompareTo("StyleIndex") == 0)
            {
                sSqlSelectStatement += " order by StyleID";
            }
            else if (sTableName.CompareTo("ForumIndex") == 0)
            {
                sSqlSelectStatement += " order by ForumID";
            }
            else if (sTableName.CompareTo("ForumMembers") == 0)
            {
                sSqlSelectStatement += " order by ForumID";
            }
            else if (sTableName.CompareTo("ForumContents") == 0)
            {
                sSqlSelectStatement += " order by ForumID";
            }
            else if (sTableName.CompareTo("ItemIndex") == 0)
            {
                sSqlSelectStatement += " order by ItemID";
            }
            else if (sTableName.CompareTo("Items") == 0)
            {
                sSqlSelectStatement += " order by ItemID";
            }
            else if (sTableName.CompareTo("PoolIndex") == 0)
            {
                sSqlSelectStatement += " order by PoolID";
            }
            else if (sTableName.CompareTo("Pools") == 0)
            {
                sSqlSelectStatement += " order by PoolID";
            }
            else if (sTableName.CompareTo("ModuleIndex") == 0)
            {
                sSqlSelectStatement += " order by ModuleID";
            }
            else if (sTableName.CompareTo("Modules") == 0)
            {
                sSqlSelectStatement += " order by ModuleID";
            }
            else if (sTableName.CompareTo("ModuleStatus") == 0)
            {
                // ModuleStatus, ModuleResults and ItemResults are sorted by UserID rather than by
                // a module or item key, so one user's rows sit together in the file.
                sSqlSelectStatement += " order by UserID";
            }
            else if (sTableName.CompareTo("ModuleResults") == 0)
            {
                sSqlSelectStatement += " order by UserID";
            }
            else if (sTableName.CompareTo("ItemResults") == 0)
            {
                sSqlSelectStatement += " order by UserID";
            }
            else if (sTableName.CompareTo("PortalIndex") == 0)
            {
                sSqlSelectStatement += " order by PortalID";
            }
            else if (sTableName.CompareTo("Visits") == 0)
            {
                sSqlSelectStatement += " order by VisitID";
            }
            else if (sTableName.CompareTo("Portals") == 0)
            {
                sSqlSelectStatement += " order by PortalID";
            }
            else if (sTableName.CompareTo("TicketOfficeIndex") == 0)
            {
                sSqlSelectStatement += " order by TicketOfficeID";
            }
            else if (sTableName.CompareTo("DataSources") == 0)
            {
                sSqlSelectStatement += " order by DataSourceID";
            }
            else if (sTableName.CompareTo("DataSourcePermissions") == 0)
            {
                sSqlSelectStatement += " order by DataSourceID";
            }
            else if (sTableName.CompareTo("RolesIndex") == 0)
            {
                sSqlSelectStatement += " order by RoleID";
            }            
            else if (sTableName.CompareTo("Roles") == 0)
            {
                sSqlSelectStatement += " order by RoleID";
            } 
            else if (sTableName.CompareTo("Privileges") == 0)
            {
                sSqlSelectStatement += " order by RoleID";
            }            
            // Only a null reader is treated as failure here. A reader that yields zero rows still
            // leads to a backup file holding just the header line, which the restore reads as a
            // table with no records.
            SqlDataReader sqlSelectStatementResult = (SqlDataReader)SubmitSqlExecuteReader(sSqlSelectStatement, true, userHash);
            if (sqlSelectStatementResult == null)
            {
                // Failure returns 1 and success returns 0. Each message is both passed to
                // AppendHtmlText with responseBodyArrayList and written and flushed to the live
                // response.
                sResult = "<p>Could not backup the " + sTableName + " table because it returned no data.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResult, true, responseBodyArrayList);
                response.Write(sResult);
                response.Flush();
                return (1);
            }

            //2.0 Create a file on the hard drive to backup the data
            string sPathFilenameExtension = sDirectory + sTableName + ".bak";
            // The FileInfo is used only to test for and delete an earlier backup of the same
            // table.
            FileInfo fiPathFilenameExtension = new FileInfo(sPathFilenameExtension);
            FileStream fs = null;
            StreamWriter swResults = null;
            if (fiPathFilenameExtension.Exists)
            {
                // An old backup is deleted first because FileMode.CreateNew below throws when the
                // file already exists.
                fiPathFilenameExtension.Delete();
            }
            try
            {
                // Any exception while creating the stream or the writer is caught and ends the
                // backup with return value 1 and a message naming the path.
                fs = new FileStream(sPathFilenameExtension, FileMode.CreateNew);
                swResults = new StreamWriter(fs);
            }
            catch
            {
                sResult = "<p>Could not create the file named " + sPathFilenameExtension + "to back up the " + sTableName + " table.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResult, true, responseBodyArrayList);
                response.Write(sResult);
                response.Flush();
                return (1);
            }

            //Get the column names and types
            int iNumberOfColumns = sqlSelectStatementResult.FieldCount;
            ArrayList alColumnNames = new ArrayList(32);
            ArrayList alColumnTypes = new ArrayList(32);
            string sColumnName = "";
            // Length of the longest column name, used to right-justify every name line. For
            // columns UserID and Name it is 6, so Name is written as two spaces then 'Name'.
            int iColumnNamesMaxChars = 0;
            int j = 0;
            // j runs from 1 to the column count while the reader uses zero-based ordinals, hence
            // every lookup uses j - 1.
            for (j = 1; j <= iNumberOfColumns; j++)
            {
                sColumnName = sqlSelectStatementResult.GetName(j - 1);
                alColumnNames.Add(sColumnName);
                if (sColumnName.Length > iColumnNamesMaxChars)
                {
                    iColumnNamesMaxChars = sColumnName.Length;
                }
                Type oType = sqlSelectStatementResult.GetFieldType(j - 1);
                //Record column 'i' type 12 as a String, 16 as a Short, and 32 as an Integer
                int iType = 12; //default to String
                // The check compares the lower-cased full type name, so only Int16 and Int32 get
                // their own codes. Every other type keeps code 12 and goes through the string
                // branch of the row loop.
                if (oType.ToString().ToLower().Equals("system.int16"))
                {
                    iType = 16;
                }
                else if (oType.ToString().ToLower().Equals("system.int32"))
                {
                    iType = 32;
                }
                // alColumnTypes holds boxed ints in the same order as alColumnNames, one entry per
                // column.
                alColumnTypes.Add(iType);
            }

            //3.0 Write it all to the file
            sColumnName = "Serf backup of the Table named " + sTableName + "; number of columns: " + iNumberOfColumns;
            int iLength = sColumnName.Length;
            char cColumnNameChar;
            // The header is written one char at a time and then ended with an explicit CR LF pair.
            // Every later line ends the same way, and the restore relies on that trailing CR when
            // it cuts values out of a line.
            for (long iChar = 0; iChar < iLength; iChar++)
            {
                cColumnNameChar = (char)sColumnName[(int)iChar];
                swResults.Write(cColumnNameChar);
            }
            swResults.Write('\r');
            swResults.Write('\n');
            int iShortValue = -1;
            // One pass over the rows. Each record becomes iNumberOfColumns lines plus one empty
            // line, so 3 columns and 2 rows give 1 + 2 × 4 = 9 lines in the file.
            while (sqlSelectStatementResult.Read())
            {
                //5.0 Give only minimal status messages
                JavaDate dateNow = new JavaDate();
                long lMillisecondsElapsedSinceLastStatusMessage = dateNow.getTime() - datePreviousStatusMessage.getTime();
                // Writes '. ' and flushes only when more than 3000 getTime units have passed since
                // the last dot, so long tables show progress without writing a dot per row.
                if (lMillisecondsElapsedSinceLastStatusMessage > 3000)
                {
                    sColumnName = ". ";
                    response.Write(sColumnName);
                    response.Flush();
                    datePreviousStatusMessage = dateNow;
                }

                //3.1 Write each column name and value to a separate line in the file
                for (int i = 1; i <= iNumberOfColumns; i++)
                {
                    //3.1.1 Write the column name with right justification
                    sColumnName = (string)alColumnNames[i - 1];
                    // The name gets iColumnNamesMaxChars minus its own length in leading spaces,
                    // none for the longest name. This lines up the colons of all name lines.
                    iLength = sColumnName.Length;
                    for (int j2 = iLength; j2 < iColumnNamesMaxChars; j2++)
                    {
                        swResults.Write(' ');
                    }
                    for (long iChar = 0; iChar < iLength; iChar++)
                    {
                        cColumnNameChar = (char)sColumnName[(int)iChar];
                        swResults.Write(cColumnNameChar);
                    }
                    
                    //3.1.2 Write the column value
                    swResults.Write(':');
                    swResults.Write(' ');
                    iFieldType = (int)alColumnTypes[i - 1];
                    string sColumnValue;
                    // A database NULL is written as an empty value. On restore an empty value
                    // becomes '' for text columns and null for numeric ones, so a NULL in a text
                    // column comes back as an empty string.
                    if (sqlSelectStatementResult[(int)(i - 1)] == System.DBNull.Value)
                    {
                        sColumnValue = "";
                    }
                    else if (iFieldType == 12)
                    {
                        // Code 12 columns are read with GetString at the same zero-based ordinal.
                        sColumnValue = sqlSelectStatementResult.GetString((int)(i - 1));
                    }
                    else if (iFieldType == 16)
                    {
                        // Int16 and Int32 values are both held in the int iShortValue and written
                        // as plain decimal text such as -3 or 42. isIntegerText accepts that form
                        // on restore.
                        iShortValue = sqlSelectStatementResult.GetInt16((int)(i - 1));
                        sColumnValue = iShortValue.ToString();
                    }
                    else
                    {
                        iShortValue = sqlSelectStatementResult.GetInt32((int)(i - 1));
                        sColumnValue = iShortValue.ToString();
                    }
                    // A null value is written as empty, the same as DBNull.
                    if (sColumnValue == null)
                    {
                        sColumnValue = "";
                    }
                    iLength = sColumnValue.Length;
                    char cColumnValue;
                    // Each character is copied except CR and LF, which become the six-character
                    // markers ~~CR~~ and ~~LF~~. This keeps a multi-line value on one line of the
                    // file; a value of a, CR, LF, b becomes 'a~~CR~~~~LF~~b'.
                    for (long iChar = 0; iChar < iLength; iChar++)
                    {
                        cColumnValue = (char)sColumnValue[(int)iChar];
                        if (cColumnValue == '\r')
                        {
                            swResults.Write('~');
                            swResults.Write('~');
                            swResults.Write('C');
                            swResults.Write('R');
                            swResults.Write('~');
                            swResults.Write('~');
                        }
                        else if (cColumnValue == '\n')
                        {
                            swResults.Write('~');
                            swResults.Write('~');
                            swResults.Write('L');
                            swResults.Write('F');
                            swResults.Write('~');
                            swResults.Write('~');
                        }
                        else
                        {
                            swResults.Write(cColumnValue);
                        }
                    }

                    //3.1.3 Write the end of the line
                    swResults.Write('\r');
                    swResults.Write('\n');
                }
                //Follow each record with an empty line
                swResults.Write('\r');
                swResults.Write('\n');
            }

            //4.0 Conclude
            sqlSelectStatementResult.Close();
            swResults.Close();
            // The success message starts with a space so it follows the progress dots on the same
            // line, and return value 0 signals success to the caller.
            sResult = " Serf backed up the " + sTableName + " table into " + sPathFilenameExtension + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResult, true, responseBodyArrayList);
            response.Write(sResult);
            response.Flush();
            return (0);
        }//end method backupSerfTable

        //METHOD quoteTableName
        private static string quoteTableName(string sName)
        {
            // Wraps the name in square brackets and doubles any ']' inside it, so 'Users' becomes
            // '[Users]' and 'a]b' becomes '[a]]b]', keeping the whole name one bracketed
            // identifier.
            return "[" + sName.Replace("]", "]]") + "]";
        }//end method quoteTableName

        //METHOD isIntegerText
        private static bool isIntegerText(string sText)
        {
            double dValue;
            // Parses with NumberStyles.Integer in the invariant culture, so surrounding white
            // space and a leading sign are accepted but decimal points, thousands separators and
            // empty text are not. '-12' passes, while '1.5' and '' fail. Parsing into a double
            // lets digit strings too long for an int still pass.
            return Double.TryParse(sText, NumberStyles.Integer, CultureInfo.InvariantCulture, out dValue);
        }//end method isIntegerText

        //METHOD writeBackupLogMessage
        public void writeBackupLogMessage(string sMessage)
        {
            // The log path is c.sSerfDebugDirectory joined directly to backuplog.txt, with no
            // separator added between them.
            string sPathFilenameExtension = c.sSerfDebugDirectory + "backuplog.txt";
            try
            {
                //Create a file info
                FileInfo fiPathFilenameExtension = new FileInfo(sPathFilenameExtension);

                // AppendText creates the file if it is missing and otherwise appends, so each call
                // adds one line at the end. The writer is closed again at once.
                StreamWriter swPathFilenameExtension = fiPathFilenameExtension.AppendText();
                swPathFilenameExtension.WriteLine(sMessage);
                swPathFilenameExtension.Close();
            }
            catch
            {
                // Any failure, whether building the file info, opening or writing, is reported to
                // the monitor table instead of reaching the caller.
                AppendToSerfMonitorTable("Could not create or write to backuplog file");
            }
        }//end method writeBackupLogMessage
        
        //METHOD restoreSerfTable
        public void restoreSerfTable(string sTableName, string sDirectory, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //Get the HttpResponse from the user's hashtable so you can flush the HTTP response buffers immediately after you write a busy-status message
            HttpResponse response = (HttpResponse)userHash["HttpResponse"];

            string sResult = null;
            int iFieldType = -1;
            // Start time for the progress-dot throttle, as in backupSerfTable, here checked once
            // for each line read from the file.
            JavaDate datePreviousStatusMessage = new JavaDate();

            //1.1 Get started: Serf is restoring a table; please wait . . . 
            string sMessage = "<p>Serf is restoring the " + sTableName + " table; please wait . . . ";
            // Flushed at once so the user sees it before the possibly long restore begins.
            response.Write(sMessage);
            response.Flush();

            //2.0 Get the rows from the file on the hard drive
            string sPathFilenameExtension = sDirectory + sTableName + ".bak";
            // When the table's own file is missing, a few tables fall back to one other file name
            // in the same directory. For any other table the path stays as it was and the restore
            // ends below.
            if (!File.Exists(sPathFilenameExtension))
            {
                // Stays true unless one of the alternative files below exists. While true, the
                // method returns before anything is dropped.
                bool bFilenamesHaveBeenChanged = true;

                // The table name is compared lower-cased, so any casing matches. ModuleIndex falls
                // back to ExamIndex.bak.
                if (sTableName.ToLower().Equals("moduleindex"))
                {
                    sPathFilenameExtension = sDirectory + "ExamIndex.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }
                else if (sTableName.ToLower().Equals("itemindex"))
                {
                    // ItemIndex falls back to TestItemIndex.bak and Items to TestItems.bak.
                    sPathFilenameExtension = sDirectory + "TestItemIndex.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }
                else if (sTableName.ToLower().Equals("items"))
                {
                    sPathFilenameExtension = sDirectory + "TestItems.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }
                else if (sTableName.ToLower().Equals("modules"))
                {
                    // Modules falls back to Exams.bak, ModuleStatus to ExamStatus.bak and
                    // ModuleResults to ExamResults.bak, each tried only when the table's own file
                    // is absent.
                    sPathFilenameExtension = sDirectory + "Exams.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }
                else if (sTableName.ToLower().Equals("modulestatus"))
                {
                    sPathFilenameExtension = sDirectory + "ExamStatus.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }
                else if (sTableName.ToLower().Equals("moduleresults"))
                {
                    sPathFilenameExtension = sDirectory + "ExamResults.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }
                else if (sTableName.ToLower().Equals("itemstrings"))
                {
                    // The strings tables fall back in the same way: ItemStrings to
                    // TestItemstrings.bak, ModuleStrings to Examstrings.bak, BackpackStrings to
                    // Backpackstrings.bak.
                    sPathFilenameExtension = sDirectory + "TestItemstrings.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }
                else if (sTableName.ToLower().Equals("modulestrings"))
                {
                    sPathFilenameExtension = sDirectory + "Examstrings.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }
                else if (sTableName.ToLower().Equals("backpackstrings"))
                {
                    sPathFilenameExtension = sDirectory + "Backpackstrings.bak";
                    if (File.Exists(sPathFilenameExtension))
                    {
                        bFilenamesHaveBeenChanged = false;
                    }
                }

                // Returning here leaves the table untouched, since the drop below has not yet run.
                // The message names the last path tried, which for a listed table is its
                // alternative file.
                if (bFilenamesHaveBeenChanged)
                {
                    sResult = "<p>The backup file named " + sPathFilenameExtension + " does not exist, so the contents of the table " + sTableName + " were neither restored nor modified.";
                    response.Write(sResult);
                    response.Flush();
                    return;
                }
            }
            //2.1 Drop the table to restore
            string sSqlDropTableStatement = "drop table " + quoteTableName(sTableName);
            int iSqlDropTableStatementResult = SubmitSQLExecuteNonQuery(sSqlDropTableStatement, userHash);

            //2.2 Re-create the empty table
            Tables t = new Tables();
            // Runs only after the drop. A false result ends the method with a message, and no rows
            // are restored.
            bool bResult = t.createTable(sTableName, true, userHash, responseBodyArrayList);
            if (!bResult)
            {
                sResult = "<p>Could not recreate the table " + sTableName + " so its contents could not be restored from the file " + sPathFilenameExtension + ".";
                response.Write(sResult);
                response.Flush();
                return;
            }

            //2.3 Get the column dataTypes,
            ArrayList alColumnTypes = new ArrayList(32);
            // Column types are taken from the freshly created table, not from the file, so every
            // insert follows the current schema. The reader is used only for its schema and closed
            // right after.
            string sSqlSelectStatement = "select * from " + quoteTableName(sTableName);
            SqlDataReader sqlSelectStatementResult = (SqlDataReader)SubmitSqlExecuteReader(sSqlSelectStatement, true, userHash);
            if (sqlSelectStatementResult == null)
            {
                string sGetResultsFail = "<p>Could not restore the table named " + sTableName + "because it returned no column names.";
                response.Write(sGetResultsFail);
                response.Flush();
                return;
            }
            // alColumnTypes is indexed by table column position. That count can exceed the file's
            // column count when a backup has fewer columns, and the default-value cases below fill
            // the difference.
            int iNumberOfColumns = sqlSelectStatementResult.FieldCount;
            for (int iIndex = 1; iIndex <= iNumberOfColumns; iIndex++)
            {
                Type oType = sqlSelectStatementResult.GetFieldType(iIndex - 1);
                //Record column 'i' type 12 as a String, 16 as a Short, and 32 as an Integer
                int iType = 12; //default to String
                if (oType.ToString().ToLower().Equals("system.int16"))
                {
                    iType = 16;
                }
                else if (oType.ToString().ToLower().Equals("system.int32"))
                {
                    iType = 32;
                }
                alColumnTypes.Add(iType);
            }
            sqlSelectStatementResult.Close();

            //2.3 Read the backup file, and insert its records into the table
            StreamReader sr = null;
            try
            {
                // The reader is opened on whichever path was chosen above, either the table's own
                // file or its alternative.
                sr = new StreamReader(sPathFilenameExtension);
            }
            catch
            {
                sResult = "<p>The backup file named " + sPathFilenameExtension + "could not be opened, so the contents of the table " + sTableName + " were neither restored nor modified.";
                response.Write(sResult);
                response.Flush();
                return;
            }
            // Collects one line at a time. Characters up to but not including the LF are appended,
            // so a CR LF line reaches processing with its CR as the last character.
            string sInputBuffer = "";
            int iChar = 0;
            int iReadChar = 0;
            int iReadCharsFor = 0;
            bool bEof = false;
            // Set from the header line and -1 until then. Each value line after the header is
            // counted against it.
            int iNumberOfColumnsToRestore = -1;
            bool bNumberOfColumnsHaveBeenRead = false;
            int iActualNumberOfColumnsToRead = 0;
            // Holds the values of the record being gathered, in file order.
            ArrayList alColumnsToRestore = new ArrayList(32);

            while (!bEof)
            {
                iChar++;
                iReadCharsFor++;
                // Read returns -1 at end of file. Only a LF triggers processing, so text after the
                // last LF is never parsed; the backup ends every line with CR LF.
                iReadChar = sr.Read();
                if (iReadChar == (-1))
                {
                    bEof = true;
                }

                if (!bEof)
                {
                    //Collect the characters of the line
                    if (iReadChar != (int)'\n')
                    {
                        sInputBuffer = sInputBuffer + (char)iReadChar;
                    }

                    //Process all the characters in the line
                    else
                    {
                        //Give only minimal status messages
                        JavaDate dateNow = new JavaDate();
                        long lMillisecondsElapsedSinceLastStatusMessage = dateNow.getTime() - datePreviousStatusMessage.getTime();
                        // One '. ' is written and flushed when more than 3000 getTime units have
                        // passed since the last one, checked once per line.
                        if (lMillisecondsElapsedSinceLastStatusMessage > 3000)
                        {
                            sMessage = ". ";
                            response.Write(sMessage);
                            response.Flush();
                            datePreviousStatusMessage = dateNow;
                        }
                        
                        sInputBuffer = sInputBuffer.ToString();
                        // ReplaceCRLFCodeWithCRLF is applied to the whole line, trailing CR
                        // included, before the colon is searched and the value cut out.
                        sInputBuffer = ReplaceCRLFCodeWithCRLF(sInputBuffer, userHash, responseBodyArrayList);
                        //Skip the empty lines that separate the records
                        if (sInputBuffer.CompareTo("\r") == 0)
                        {
                            iReadChar = iReadChar;
                        }
                        else
                        {
                            //The first line says how many columns were written into the file
                            if (!bNumberOfColumnsHaveBeenRead)
                            {
                                // For the header, the count lies between two past the first colon
                                // and the final CR. In a header ending 'number of columns: 5' plus
                                // CR, that text is '5', and Convert.ToInt32 turns it into 5. Text
                                // that is not a number throws, and nothing here catches it.
                                int iBeginnerPos = sInputBuffer.IndexOf(":") + 2;
                                int iEnderPos = sInputBuffer.Length - 1;
                                string sNumberOfColumns = sInputBuffer.Substring(iBeginnerPos, iEnderPos -iBeginnerPos);
                                iNumberOfColumnsToRestore = Convert.ToInt32(sNumberOfColumns.ToString());
                                bNumberOfColumnsHaveBeenRead = true;
                                sInputBuffer = "";
                            }

                            else
                            {
                                // Value lines are cut the same way, from two past the first colon
                                // to just before the final CR. For '  Name: Ann' plus CR the value
                                // is 'Ann'. For 'Name: ' plus CR the start equals the CR position
                                // and the value is ''.
                                int iBeginnerPos = sInputBuffer.IndexOf(":") + 2;
                                if (iBeginnerPos == (-1))
                                {
                                    sResult = "<p>Error iBeginnerPos = -1 so the table " + sTableName + " could not be completely restored.";
                                    response.Write(sResult);
                                    response.Flush();
                                    sr.Close();
                                    return;
                                }
                                int iEnderPos = sInputBuffer.Length - 1;
                                // A line too short to hold a value, such as one without a colon,
                                // stops the restore with the reader closed. Rows inserted before
                                // it stay in the table.
                                if (iEnderPos < iBeginnerPos)
                                {
                                    sResult = "<p>Error iEnderPos = " + iEnderPos + " and iBeginnerPos = " + iBeginnerPos + " so the table " + sTableName + " could not be completely restored.";
                                    response.Write(sResult);
                                    response.Flush();
                                    sr.Close();
                                    return;
                                }
                                string sColumnValue = sInputBuffer.Substring(iBeginnerPos, iEnderPos - iBeginnerPos);
                                alColumnsToRestore.Add(sColumnValue.ToString());
                                // Counts value lines of the current record; when this equals the
                                // header count the record is complete and gets inserted.
                                iActualNumberOfColumnsToRead++;

                                //If all the columns of the record are now in the array list, insert the record in the proper tables, then re-initialize the values needed to insert the next record into the tables
                                if (iActualNumberOfColumnsToRead == iNumberOfColumnsToRestore)
                                {
                                    // Builds a positional insert with no column list, so the
                                    // values must appear in the order and number of the re-created
                                    // table's columns.
                                    sSqlSelectStatement = "Insert into " + quoteTableName(sTableName) + " Values (";
                                    bool bNumericValuesAreValid = true;
                                    // iNow walks the table's columns and iNow - iOffset walks the
                                    // file's values. iOffset grows by the number of defaults
                                    // written for columns the file lacks, and the loop ends once
                                    // every file value has been used.
                                    int iNow = 0;
                                    int iOffset = 0;
                                    for (iNow = 0; iNow - iOffset < iNumberOfColumnsToRestore; iNow++)
                                    {
                                        //Supply default values for the columns that older backups lack
                                        if (sTableName.ToLower().CompareTo("events") == 0 && iNow == 8 && iNumberOfColumnsToRestore == 9)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "0, 3, 0, ";
                                            iOffset = iOffset + 3;
                                            iNow = iNow + 2;
                                        }
                                        else if (sTableName.ToLower().CompareTo("events") == 0 && iNow == 9 && iNumberOfColumnsToRestore == 10)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "3, 0, ";
                                            iOffset = iOffset + 2;
                                            iNow++;
                                        }
                                        else if (sTableName.ToLower().CompareTo("events") == 0 && iNow == 10 && iNumberOfColumnsToRestore == 11)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "0, ";
                                            iOffset = iOffset + 1;
                                        }
                                        else if (sTableName.ToLower().CompareTo("calendars") == 0 && iNow == 5 && iNumberOfColumnsToRestore == 6)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "0, 3, ";
                                            iOffset = iOffset + 2;
                                            iNow++;
                                        }
                                        else if (sTableName.ToLower().CompareTo("calendars") == 0 && iNow == 6 && iNumberOfColumnsToRestore == 7)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "3, ";
                                            iOffset = iOffset + 1;
                                        }
                                        else if (sTableName.ToLower().CompareTo("forumcontents") == 0 && iNow == 4 && iNumberOfColumnsToRestore == 8)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "3, ";
                                            iOffset = iOffset + 1;
                                        }
                                        else if (sTableName.ToLower().CompareTo("records") == 0 && iNow == 7 && iNumberOfColumnsToRestore == 9)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "1, 3, 0, ";
                                            iOffset = iOffset + 3;
                                            iNow = iNow + 2;
                                        }
                                        else if (sTableName.ToLower().CompareTo("records") == 0 && iNow == 9 && iNumberOfColumnsToRestore == 11)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "0, ";
                                            iOffset = iOffset + 1;
                                        }
                                        else if (sTableName.ToLower().CompareTo("moduleindex") == 0 && iNow == 2 && iNumberOfColumnsToRestore == 4)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "1, ";
                                            iOffset = iOffset + 1;
                                        }
                                        else if (sTableName.ToLower().CompareTo("users") == 0 && iNow == 9 && iNumberOfColumnsToRestore == 10)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "0, ";
                                            iOffset++;
                                        }
                                        else if (sTableName.ToLower().CompareTo("answerstrings") == 0 && iNow == 3 && iNumberOfColumnsToRestore == 5)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "1, ";
                                            iOffset++;
                                        }
                                        else if (sTableName.ToLower().CompareTo("commentstrings") == 0 && iNow == 3 && iNumberOfColumnsToRestore == 5)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "1, ";
                                            iOffset++;
                                        }
                                        else if (sTableName.ToLower().CompareTo("modulestatus") == 0 && iNow == 3 && iNumberOfColumnsToRestore == 14)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "-1, -1, ";
                                            iOffset = iOffset + 2;
                                            iNow++;
                                        }
                                        else if (sTableName.ToLower().CompareTo("modulestatus") == 0 && iNow == 4 && iNumberOfColumnsToRestore == 15)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "-1, ";
                                            iOffset++;
                                        }
                                        else if (sTableName.ToLower().CompareTo("demorequests") == 0 && iNow == 10 && iNumberOfColumnsToRestore == 14)
                                        {
                                            // DemoRequests is the only case whose default is
                                            // written quoted, as the text value '-1'.
                                            sSqlSelectStatement = sSqlSelectStatement + "'-1', ";
                                            iOffset++;
                                        }
                                        else if (sTableName.ToLower().CompareTo("history") == 0 && iNow == 4 && iNumberOfColumnsToRestore == 6)
                                        {
                                            sSqlSelectStatement = sSqlSelectStatement + "-1, ";
                                            iOffset++;
                                        }                                        
                                        
                                        //Otherwise process the command normally
                                        else
                                        {
                                            // The table column's type code decides the form. Code
                                            // 12 values are quoted after
                                            // ConvertCriticalCharsToHtmlHexCodes, empty numeric
                                            // values become null, and other numeric text goes in
                                            // unquoted.
                                            iFieldType = (int)alColumnTypes[iNow];
                                            if (iFieldType == 12)
                                            {
                                                sSqlSelectStatement = sSqlSelectStatement + "'";
                                                string sValue = (string)alColumnsToRestore[iNow - iOffset];
                                                sSqlSelectStatement = sSqlSelectStatement + ConvertCriticalCharsToHtmlHexCodes(sValue);
                                                sSqlSelectStatement = sSqlSelectStatement + "'";
                                            }
                                            else if (alColumnsToRestore[iNow - iOffset].ToString().Length == 0)
                                            {
                                                sSqlSelectStatement = sSqlSelectStatement + "null";
                                            }
                                            else
                                            {
                                                string sNumber = alColumnsToRestore[iNow - iOffset].ToString();
                                                // Numeric text that isIntegerText rejects is left
                                                // out of the statement, and the whole record is
                                                // marked not to be submitted.
                                                if (isIntegerText(sNumber))
                                                {
                                                    sSqlSelectStatement = sSqlSelectStatement + sNumber;
                                                }
                                                else
                                                {
                                                    bNumericValuesAreValid = false;
                                                }
                                            }
                                            // A separator follows every file value except the last
                                            // one, counted by file position. Default values carry
                                            // their own trailing ', '.
                                            if ((iNow - iOffset) < (iNumberOfColumnsToRestore - 1))
                                            {
                                                sSqlSelectStatement = sSqlSelectStatement + ", ";
                                            }
                                        }
                                    }
                                    sSqlSelectStatement = sSqlSelectStatement + ") ";
                                    // A record with invalid numeric text is not sent. Its result
                                    // is set to 0 so it is reported the same way as an insert that
                                    // returned 0.
                                    if (bNumericValuesAreValid)
                                    {
                                        // The variable that held the drop result is reused for the
                                        // insert result.
                                        iSqlDropTableStatementResult = SubmitSQLExecuteNonQuery(sSqlSelectStatement, userHash);
                                    }
                                    else
                                    {
                                        iSqlDropTableStatementResult = 0;
                                    }
                                    // A 0 result is reported both in the page body and in the live
                                    // response, together with the full SQL text. The restore then
                                    // goes on with the next record.
                                    if (iSqlDropTableStatementResult == 0)
                                    {
                                        string sInsertIntoFail = "Could not properly restore the table named " + sTableName + "; Serf will not operate properly.";
                                        string sInsertIntoCommandFail = "The SQL command that failed was: " + sSqlSelectStatement;
                                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInsertIntoFail, true, responseBodyArrayList);
                                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInsertIntoCommandFail, true, responseBodyArrayList);
                                        response.Write("<p>" + sInsertIntoFail);
                                        response.Write(sInsertIntoCommandFail);
                                        response.Flush();
                                    }
                                    // Resetting the count and the list starts the next record. A
                                    // partial record at end of file, with fewer lines than the
                                    // header count, is never inserted.
                                    iActualNumberOfColumnsToRead = 0;
                                    alColumnsToRestore.Clear();
                                }
                            }
                            // Cleared after every line except an empty separator line, whose CR
                            // stays at the front of the next line. The colon search and the end
                            // position are not affected by that leading CR.
                            sInputBuffer = "";
                        }
                    }
                }
            }//end while(!bEof)

            //3.0 Conclude
            sMessage = "<br>The " + sTableName + " table restored from " + sPathFilenameExtension + ".";
            response.Write(sMessage);
            sr.Close();
        }//end method restoreSerfTable
        
        //METHOD restoreSerfTextFiles
        public void restoreSerfTextFiles(string sSourceDirectory, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sFilename = "";
            string sPathFilename = "";
            try
            {
                //1.0 Initialize method
                string sStatusMessage = "";
                int iFilesReroutedSinceLastStatusMessage = 0;
                int iFilesReroutedSinceMethodBegan = 0;
                int iNumberOfFilesRerouted = 0;
                
                //2.0  Get the names of all the files in the Input directory
                ArrayList alFilenamesToReroute = new ArrayList();
                // The list receives bare file names only. When the directory is missing the method
                // reports it, and the empty list makes the loop below do nothing.
                bool bResult = getFilenamesFromDirIntoArrayList(sSourceDirectory, alFilenamesToReroute);
                if (!bResult)
                {
                    string sNoInputDirectoryToReroute = "Reroute file error: " + sSourceDirectory + " is not a directory.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNoInputDirectoryToReroute, true, responseBodyArrayList);
                }

                //3.0 Reroute (copy to a table, then delete) each file from the input directory into the Long-Strings table
                bool bRestoreTimeStatusMessagesHaveBeenIssued = false;
                for (int iFilename = 0; iFilename < alFilenamesToReroute.Count; iFilename = iFilename+1)
                {
                    sFilename = (string) alFilenamesToReroute[iFilename];
                    sPathFilename = sSourceDirectory + sFilename;

                    //3.1.1: Copy and delete the file
                    int iStatusMessageFileReroutedResult = PutTextFileIntoLongStringsTable(sFilename, sPathFilename, userHash, responseBodyArrayList);

                    //3.1.2: Report this result
                    iNumberOfFilesRerouted = iNumberOfFilesRerouted + iStatusMessageFileReroutedResult;
                    // Every counter adds the value PutTextFileIntoLongStringsTable returns, so the
                    // totals follow its results rather than the number of files tried.
                    iFilesReroutedSinceMethodBegan = iFilesReroutedSinceMethodBegan + iStatusMessageFileReroutedResult;
                    // The 'restoring' monitor message goes out once, the first time the running
                    // total is exactly 1, guarded by the flag.
                    if (iFilesReroutedSinceMethodBegan == 1 && !bRestoreTimeStatusMessagesHaveBeenIssued)
                    {
                        sStatusMessage = "Serf is restoring the text files; please wait . . . ";
                        AppendToSerfMonitorTable(sStatusMessage);
                        bRestoreTimeStatusMessagesHaveBeenIssued = true;
                    }

                    //3.2.2: Give only minimal status messages
                    iFilesReroutedSinceLastStatusMessage = iFilesReroutedSinceLastStatusMessage + iStatusMessageFileReroutedResult;
                    // The progress message is sent when this counter equals 100, and the counter
                    // then goes back to 0. With a result of 1 per file that is after files 100,
                    // 200 and so on.
                    if (iFilesReroutedSinceLastStatusMessage == 100)
                    {
                        iFilesReroutedSinceLastStatusMessage = 0;
                        sStatusMessage = "" + iFilesReroutedSinceMethodBegan + " files rerouted so far, please keep waiting...";
                        AppendToSerfMonitorTable(sStatusMessage);
                    }
                }

                //4.0 Report if any files were restored
                if (iFilesReroutedSinceMethodBegan > 0)
                {
                    string sBackupResultMessage = "";
                    // Builds 'One text file was' for a single file or, for example, '7 text files
                    // were', and then appends the source directory.
                    if (iFilesReroutedSinceMethodBegan == 1)
                    {
                        sBackupResultMessage = sBackupResultMessage + "One text file was";
                    }
                    else
                    {
                        sBackupResultMessage = sBackupResultMessage + iFilesReroutedSinceMethodBegan + " text files were";
                    }
                    sBackupResultMessage = sBackupResultMessage + " rerouted from the directory " + sSourceDirectory;
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBackupResultMessage, true, responseBodyArrayList);
                    // The two lines go to the page in sentence order but to the monitor table in
                    // reverse order.
                    string sToDataTablesMessage = "into the LongStrings data tables.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sToDataTablesMessage, true, responseBodyArrayList);
                    AppendToSerfMonitorTable(sToDataTablesMessage);
                    AppendToSerfMonitorTable(sBackupResultMessage);
                }
                           
                //5.0 Conclude
                if (alFilenamesToReroute.Count > 0)
                {
                    // The done message depends on the number of files found, not on how many were
                    // stored.
                    sStatusMessage = "Serf is done restoring the text files.";
                    AppendToSerfMonitorTable(sStatusMessage);
                }
                alFilenamesToReroute.Clear();
            }
            catch(Exception e77)
            {
                // Any exception ends the method and is logged to the monitor table with its full
                // text, so files after the failing one are not processed.
                string sRestorationException = "RestoreSerfTextFiles restoration exception :" + e77;
                AppendToSerfMonitorTable(sRestorationException);
            }
        }//end method restoreSerfTextFiles

        //METHOD getFilenamesFromDirIntoArrayList
        //NOTE: Only returns the file names without the full path, and doesn't include directories inside the path
        public bool getFilenamesFromDirIntoArrayList(string sDirectory, ArrayList ArrayList)
        {
            // A missing directory returns false and leaves the list untouched. Otherwise names are
            // appended to the caller's list without clearing it first.
            if (!Directory.Exists(sDirectory)) return (false);
            
            string sTemp = null;
            // GetFileSystemEntries returns files and subdirectories as full paths. Each is cut
            // back to its name and rebuilt against sDirectory with '/', so File.Exists can tell
            // files from directories.
            string[] rgsDirectoryEntries = Directory.GetFileSystemEntries(sDirectory);
            foreach (string item in rgsDirectoryEntries)
            {
                string sName = Path.GetFileName(item);
                sTemp = sDirectory;
                if (!sTemp.EndsWith("/"))
                {
                    sTemp = sTemp + "/";
                }
                sTemp = sTemp + sName;
                if(File.Exists(sTemp))
                {
                    // Only the bare name is stored, so callers must join it with a directory
                    // themselves, as restoreSerfTextFiles does.
                    ArrayList.Add(sName);
                }
            }
            // Returns true even when no entry qualified, so callers must check the list's count.
            return (true);
        }//End method getFilenamesFromDirIntoArrayList

        //METHOD getDirectoryNamesFromDirIntoArrayList
        public bool getDirectoryNamesFromDirIntoArrayList(string sDirectory, ArrayList ArrayList)
        {
            if (!Directory.Exists(sDirectory)) return (false);
            
            string sTemp = null;
            // Same scan as getFilenamesFromDirIntoArrayList, but the path is rebuilt with a
            // backslash and only entries that Directory.Exists accepts are kept.
            string[] rgsDirectoryEntries = Directory.GetFileSystemEntries(sDirectory);
            foreach (string item in rgsDirectoryEntries)
            {
                string sName = Path.GetFileName(item);
                sTemp = sDirectory;
                if (!sTemp.EndsWith("\\"))
                {
                    sTemp = sTemp + "\\";
                }
                sTemp = sTemp + sName;
                if(Directory.Exists(sTemp))
                {
                    ArrayList.Add(sName);
                }
            }
            // Returns true for an existing directory even if it has no subdirectories.
            return (true);
        }//End method getDirectoryNamesFromDirIntoArrayList

        //METHOD shutDownPrelude
        public void shutDownPrelude(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //Give the shutdown form its method, action and includesUploadedFile
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?ReallyShutDown", responseBodyArrayList);

            //Inside the form, give the textarea for Listing output its heading, can-write flag, border thickness in pixels, and cell padding in pixels
            AppendHtmlHeading("Shut Down Alert", true, false, 2, userHash, responseBodyArrayList);
            //Cell padding is white space on the top, left, bottom, and right of the text inside the fieldframe cells
            //Border thickness is the frame itself
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            //Inside the shutdown form, give the warning
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Warning: You are about to shut down Serf.", true, responseBodyArrayList);
            // The warning is spread over three separate AppendHtmlText calls, each with the same
            // arguments apart from its text.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Before you do so, make sure you have a way to get", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf started again; then click the Shut Down button.", true, responseBodyArrayList);

            //Inside the shutdown form, give the submit button
            AppendHtmlSubmitButton("Shut Down", false, responseBodyArrayList);

            //Close out the shutdown form
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // The frame is concluded before the form, the reverse of the order they were begun, so
            // the markup nests. The options are appended only after the form is closed.
            ConcludeHtmlForm(true, responseBodyArrayList);

            //Because the data bank drop-down won't appear, present the options for the current permission and level below the form
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }//end method shutDownPrelude
        
        //METHOD garbageCollect
        public void garbageCollect(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Forces a full collection before the form is built, so the figure the form shows is
            // read after the collection.
            System.GC.Collect();
            displayMonitorMemoryForm(userHash, responseBodyArrayList);
        }//end method garbageCollect
        
        //METHOD monitorMemory
        public void monitorMemory(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Renders the same form without collecting, so its figure may still include memory not
            // yet reclaimed.
            displayMonitorMemoryForm(userHash, responseBodyArrayList);
        }//end method monitorMemory
        
        //METHOD displayMonitorMemoryForm
        public void displayMonitorMemoryForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //Give the memory form its method, action and includesUploadedFile
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?MonitorMemory", responseBodyArrayList);

            //Inside the form, give the textarea for Listing output its heading, can-write flag, border thickness in pixels, and cell padding in pixels
            AppendHtmlHeading("Memory Monitor", true, false, 2, userHash, responseBodyArrayList);
            //Cell padding is white space on the top, left, bottom, and right of the text inside the fieldframe cells
            //Border thickness is the frame itself
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            
            //Inside the form, show the current memory in use, by itself on the left
            BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", responseBodyArrayList);
            // A single table row holds the label cell and the value cell side by side.
            BeginHtmlTableRow(responseBodyArrayList);
            
            //Display label
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
            string sTemp = "Memory Allocated:";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            
            //Display memory allocated
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
            // GetTotalMemory(false) returns the bytes the runtime currently counts as allocated
            // without waiting for a collection. The number is shown as plain digits after a space.
            sTemp = " " + System.GC.GetTotalMemory(false);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            //Inside the memory form, give the submit button
            AppendHtmlSubmitButton("Update", false, responseBodyArrayList);

            //Inside the memory form, tell the user how to garbage collect
            string sGarbageCollection = "You can <a href=\"http://" + c.sMyIPAddress;
            sGarbageCollection = sGarbageCollection + "/Default.aspx?GarbageCollect\">force a garbage collection</a>";
            sGarbageCollection = sGarbageCollection + " to release freed memory.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sGarbageCollection, true, responseBodyArrayList);

            //Close out the memory form
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            //Because the data bank drop-down won't appear, present the options for the current permission and level below the form
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }//end method displayMonitorMemoryForm

        //METHOD reallyShutDown
        public void reallyShutDown(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //Inside the form, give the textarea for Listing output its heading, can-write flag, border thickness in pixels, and cell padding in pixels
            AppendHtmlHeading("Serf Shut Down", true, false, 2, userHash, responseBodyArrayList);
            //Cell padding is white space on the top, left, bottom, and right of the text inside the fieldframe cells
            //Border thickness is the frame itself
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            //Inside the shutdown form, give the warning
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "As you requested, Serf has shut down.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Actually it still is running, I still need to figure out how to shut it down programatically.", true, responseBodyArrayList);

            //Close out the shutdown form
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            // The shutdown flag is set last, after the page content has been appended.
            c.bSystemShutdown = true;
        }//end method reallyShutDown
    }//End class SystemRequest    
}
