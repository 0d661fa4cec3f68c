namespace Serf {
using System;
using System.Web;
using System.Collections;

using System.Text.RegularExpressions; // for regex
using System.Web.SessionState; // for HttpSessionState

using System.Net.Mail;
using System.IO; // for filestreams
using System.Diagnostics; // for Process & diagnostics
using static Serf.c;

public partial class SystemRequest : Utility {

    //==============
    // displayGutsOfTraceOptions

    public void displayGutsOfTraceOptions( Hashtable userHash, ArrayList responseBodyArrayList ) {
        string sColCellPadding = (string) userHash[ "ColCellPadding" ];
        int nColCellPadding = 0;
        if ( sColCellPadding != null && sColCellPadding.CompareTo( "" ) != 0 ) {
            nColCellPadding = Convert.ToInt32( sColCellPadding );
        }
        string sFillColor = (string) userHash[ "FillColor1" ];

        AppendHtmlHeading( "Serf Trace", true, false, 2, userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "The trace feature makes a record of who's done what in Serf.", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "The record is kept in a file called trace.txt in the Serf\\debug directory.", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "The purpose of the trace is to help troubleshoot problems.", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "Printed below are the trace options; click an option to do it.", true, responseBodyArrayList );
        if ( bSystemTrace ) {
            AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "Right now the trace is on.", true, responseBodyArrayList );
        } else {
            AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "Right now the trace is off.", true, responseBodyArrayList );
        }

        BeginHtmlSizedTable( true, 1, 0, nColCellPadding, 0, "", sFillColor, responseBodyArrayList );
        BeginHtmlTableRow( responseBodyArrayList );
        BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );

        string label = "Turn the trace ";
        if ( bSystemTrace ) {
            label = label + "off.";
        } else {
            label = label + "on.";
        }
        string sOptionDisplay = "<a href=\"http://" + sMyIPAddress;
        if ( bSystemTrace ) {
            sOptionDisplay = sOptionDisplay + "/Default.aspx?stopTrace\">";
        } else {
            sOptionDisplay = sOptionDisplay + "/Default.aspx?startTrace\">";
        }
        sOptionDisplay = sOptionDisplay + label + "</a>";
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, sOptionDisplay, true, responseBodyArrayList );

        ConcludeHtmlTableCell( responseBodyArrayList );
        ConcludeHtmlTableRow( responseBodyArrayList );
        ConcludeHtmlTable( responseBodyArrayList, true );

        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "You can inspect the contents of the trace file at any time.", true, responseBodyArrayList );
        BeginHtmlSizedTable( true, 1, 0, nColCellPadding, 0, "", sFillColor, responseBodyArrayList );
        BeginHtmlTableRow( responseBodyArrayList );
        BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );

        label = "Inspect the trace results.";
        sOptionDisplay = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?inspectTrace\">";
        sOptionDisplay = sOptionDisplay + label + "</a>";
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, sOptionDisplay, true, responseBodyArrayList );

        ConcludeHtmlTableCell( responseBodyArrayList );
        ConcludeHtmlTableRow( responseBodyArrayList );
        ConcludeHtmlTable( responseBodyArrayList, true );

        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "You should periodically delete the trace file to keep it from", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "growing so large as to degrade system performace.", true, responseBodyArrayList );

        BeginHtmlSizedTable( true, 1, 0, nColCellPadding, 0, "", sFillColor, responseBodyArrayList );
        BeginHtmlTableRow( responseBodyArrayList );
        BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );

        label = "Delete the trace results.";
        sOptionDisplay = "<a href=\"http://" + sMyIPAddress + "/Default.aspx?deleteTrace\">";
        sOptionDisplay = sOptionDisplay + label + "</a>";
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, sOptionDisplay, true, responseBodyArrayList );

        ConcludeHtmlTableCell( responseBodyArrayList );
        ConcludeHtmlTableRow( responseBodyArrayList );
        ConcludeHtmlTable( responseBodyArrayList, true );

        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "Please be advised that when the trace is on, Serf has a lot of", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "extra work to do, and this will take time away from serving users.", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "Therefore, you should turn the trace off when you're done with it.", true, responseBodyArrayList );

        ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
    }

    //==============
    // startTrace

    public void startTrace( Hashtable userHash, ArrayList responseBodyArrayList ) {

        bSystemTrace = true;

        AppendHtmlHeading( "Begin Trace", true, false, 2, userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "The trace has begun.  Please remember", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "to turn it off when you no longer need it.", true, responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );

        displayGutsOfTraceOptions( userHash, responseBodyArrayList );

        AppendHtmlBreak( responseBodyArrayList );
        AppendHtmlOptionsForUserTypeAndLevel( true, userHash, bCenteringDueToSidebar, responseBodyArrayList );

    }

    //==============
    // stopTrace

    public void stopTrace( Hashtable userHash, ArrayList responseBodyArrayList ) {

        bSystemTrace = false;

        AppendHtmlHeading( "Stop Trace", true, false, 2, userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "The trace has stopped.  Please remember", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "to delete the trace when you no longer need it.", true, responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );

        displayGutsOfTraceOptions( userHash, responseBodyArrayList );

        AppendHtmlBreak( responseBodyArrayList );
        AppendHtmlOptionsForUserTypeAndLevel( true, userHash, bCenteringDueToSidebar, responseBodyArrayList );
    }

    //==============
    // inspectTrace

    public void inspectTrace( Hashtable userHash, ArrayList responseBodyArrayList ) {

        string sFillColor = (string) userHash[ "FillColor2" ];
        if ( sFillColor == null ) {
            sFillColor = "ffeedd";
        }

        AppendHtmlHeading( "Inspect Trace", true, false, 2, userHash, responseBodyArrayList );

        BeginHtmlSizedTable( true, 1, 0, 4, 0, "", sFillColor, responseBodyArrayList );
        BeginHtmlTableRow( responseBodyArrayList );
        BeginHtmlTableCell( responseBodyArrayList, 2, 1, "", null );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "The contents of the trace file appear below.  Please", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "remember to delete the trace when you no longer need it.", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "<p>", false, responseBodyArrayList );

        string sTraceFile = sSerfDebugDirectory + "trace.txt";
        ImportExport xieTrace = new ImportExport();
        ArrayList alTrace = new ArrayList();
        GetFileIntoArrayList( sTraceFile, alTrace );
        for ( int i = 0; i < alTrace.Count; i++ ) {
            responseBodyArrayList.Add( HttpUtility.HtmlEncode( "" + alTrace[ i ] ) + "<br>" );
        }
        alTrace.Clear();

        string sTextWorking = "</td></tr></table></center>";
        responseBodyArrayList.Add( sTextWorking );

        displayGutsOfTraceOptions( userHash, responseBodyArrayList );

        AppendHtmlBreak( responseBodyArrayList );
        AppendHtmlOptionsForUserTypeAndLevel( true, userHash, bCenteringDueToSidebar, responseBodyArrayList );
    }

    //==============
    // deleteTrace

    public void deleteTrace( Hashtable userHash, ArrayList responseBodyArrayList ) {

        AppendHtmlHeading( "Delete Trace", true, false, 2, userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );

        string sTraceFile = sSerfDebugDirectory + "trace.txt";
        if ( File.Exists( sTraceFile ) ) {
            File.Delete( sTraceFile );
        }

        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "The trace file has been deleted.", true, responseBodyArrayList );
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, "Serf will create a new one on the next trace.", true, responseBodyArrayList );

        ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );

        displayGutsOfTraceOptions( userHash, responseBodyArrayList );

        AppendHtmlBreak( responseBodyArrayList );
        AppendHtmlOptionsForUserTypeAndLevel( true, userHash, bCenteringDueToSidebar, responseBodyArrayList );
    }

    //==============
    // displayTraceOptions

    public void displayTraceOptions( Hashtable userHash, ArrayList responseBodyArrayList ) {

        displayGutsOfTraceOptions( userHash, responseBodyArrayList );

        AppendHtmlBreak( responseBodyArrayList );
        AppendHtmlOptionsForUserTypeAndLevel( true, userHash, bCenteringDueToSidebar, responseBodyArrayList );
    }

    //==============
    // backupDirectory

    public int backupDirectory( string sSerfBackupFromDirectory, string sBackupDirName, string sDirStem, Hashtable userHash, ArrayList responseBodyArrayList ) {

        HttpResponse Response = (HttpResponse) userHash[ "HttpResponse" ];
        JavaDate dateAtStartOfProcess = new JavaDate();
        string sDot = "";

        string sProcessingMnemonic = "<p>Serf is backing up the " + sSerfBackupFromDirectory + " directory; please wait . . . ";
        Response.Write( sProcessingMnemonic );
        Response.Flush();

        ArrayList alDirectories = new ArrayList();

        int iDirArrayMin = 0;
        int iDirArrayMax = 0;

        string sEachPathname = "";

        if ( !Directory.Exists( sSerfBackupFromDirectory ) ) {
            // nothing to back up, the directory doesn't exist
            return 0;
        }

        // put the one given directory into the directory array list

        String[] pathnames = Directory.GetFileSystemEntries( sSerfBackupFromDirectory );
        foreach ( string s in pathnames ) {
            sEachPathname = s;
            if ( Directory.Exists( sEachPathname ) ) {
                alDirectories.Add( sEachPathname );
            }
        }
        iDirArrayMax = alDirectories.Count;

        // now recursively put all its subdirectories into array list
        // execute the body of the following loop repeatedly
        // until there are no more subdirectories

        for ( bool bDone = false; bDone == false; ) {

            for ( int i = iDirArrayMin; i < iDirArrayMax; i++ ) { // add all dirs between 
                if ( i < alDirectories.Count ) { // defensive coding
                    string sPoppedDir = (string) alDirectories[ i ]; // previous max++

                    String[] pathamentos = Directory.GetFileSystemEntries( sPoppedDir );
                    foreach ( string s in pathamentos ) {
                           sEachPathname = s;
                           if ( !sPoppedDir.EndsWith( "/" ) ) {
                              sEachPathname = sEachPathname + "/";
                           }
                            if ( Directory.Exists( sEachPathname ) ) {
                                alDirectories.Add( sEachPathname );
                            }
                    }
                }
            } // end adding all dirs between min and max

            // Once we get a set of new directories, max should be bigger than 
            // min, so set new min to previous max, then set new max to current
            // array row count

            iDirArrayMin = iDirArrayMax;
            iDirArrayMax = alDirectories.Count;

            if ( ( iDirArrayMax - iDirArrayMin ) < 1 ) { // we are done
                bDone = true;
            }
        } // end getting all subdirectories into array list

        // now we have in alDirectories all the subdirectories
        // that need to be backed up
        // all we need now is to back up all the files in each dierectory

        string sRemainingBackupPart = sBackupDirName + sDirStem;
        if ( Directory.CreateDirectory( sRemainingBackupPart ) == null ) {
            // exit with an error
            return 1; // meaning error
        }

        // now start copying each file in each of the original directories

        for ( int i = 0; i < alDirectories.Count; i++ ) {

            string sEachOriginalDirectory = (string) alDirectories[ i ];

            string sBackupDirPathname = sBackupDirName + sDirStem;
            sBackupDirPathname = sBackupDirPathname 
                + sEachOriginalDirectory.Substring( sSerfBackupFromDirectory.Length );
            if ( Directory.CreateDirectory( sBackupDirPathname ) == null ) {
                // exit with an error
                return 1; // meaning error
            }

            // get all the files from the original directory that start here

            String[] sirenames = Directory.GetFileSystemEntries( sEachOriginalDirectory );

            foreach ( string s in sirenames ) {

                if ( File.Exists( s ) ) { // it's a file and not a directory

                    // send a progress indicator every 3 seconds or so,
                    // whether it's been 3 files or 300 files, in case it's a
                    // really big backup, so the user knows something's
                    // happening

                    JavaDate dateNow = new JavaDate();
                    long dateDiff = dateNow.getTime() - dateAtStartOfProcess.getTime();
                    if ( dateDiff > 3000 ) {
                        sDot = ". ";
                        Response.Write( sDot );
                        Response.Flush();
                        dateAtStartOfProcess = dateNow;
                    }

                    // send actual backup procedure for this file

                    string sEachOriginalFile = s;
                    string sBackupFile = sBackupDirName + sDirStem;
                    sBackupFile = sBackupFile 
                          + sEachOriginalFile.Substring( sSerfBackupFromDirectory.Length );
                    if (
                            !CopyFileFromTo( sEachOriginalFile, sBackupFile )
                    ) { // error
                        // exit with an error
                        return 1; // meaning error
                    }
                }
            }
        }

           // Copy all files that are in root directory

           String[] ridicedoareen = Directory.GetFileSystemEntries( sSerfBackupFromDirectory );

           foreach ( string s in ridicedoareen ) {
             if ( File.Exists( s ) ) { // it's a file and not a directory

                 // send a progress indicator every 3 seconds or so,
                 // whether it's been 3 files or 300 files, in case it's a
                 // really big backup, so the user knows something's
                 // happening

                 JavaDate dateNow = new JavaDate();
                 long dateDiff = dateNow.getTime() - dateAtStartOfProcess.getTime();
                 if ( dateDiff > 3000 ) {
                    sDot = ". ";
                    Response.Write( sDot );
                    Response.Flush();
                    dateAtStartOfProcess = dateNow;
                 }

                // send actual backup procedure for this file

                string sEachOriginalFile = s;
                string sBackupFile = sBackupDirName + sDirStem;
                sBackupFile = sBackupFile 
                     + sEachOriginalFile.Substring( sSerfBackupFromDirectory.Length );
                if (
                     !CopyFileFromTo( sEachOriginalFile, sBackupFile )
                ) { // error
                        // exit with an error
                        return 1; // meaning error
                }
             }
           }

        sProcessingMnemonic = " Serf is done backing up the " + sSerfBackupFromDirectory + " directory.";
        Response.Write( sProcessingMnemonic );
        Response.Flush();

        return 0;
    }

    //==============
    // restoreDirectory

    public int restoreDirectory(
            string sRestoreFromDirectory,
            string sRestoreToDirectory, string sDirStem,
            Hashtable userHash, ArrayList responseBodyArrayList ) {

        HttpResponse Response = (HttpResponse) userHash[ "HttpResponse" ];
        JavaDate dateAtStartOfProcess = new JavaDate();
        string sDot = "";

        ArrayList alDirectories = new ArrayList();

        int iDirArrayMin = 0;
        int iDirArrayMax = 0;

        string sPoppedDir = "";
        string sEachPathname = "";

        string sRestoreFromDirectoryStem = sRestoreFromDirectory + sDirStem;
        string sProcessingMnemonic = "";

        if ( !Directory.Exists( sRestoreFromDirectoryStem ) ) {
            // error, we're trying to restore a nonexistent directory

            return 1;
        }

        sProcessingMnemonic = "<p>Serf is restoring the " + sRestoreFromDirectoryStem + " directory; please wait . . . ";
        Response.Write( sProcessingMnemonic );
        Response.Flush();

        // put the one given directory into the directory array list

        String[] pathnames = Directory.GetFileSystemEntries( sRestoreFromDirectoryStem );
        foreach ( string s in pathnames ) {
            sPoppedDir = s;
            sEachPathname = sRestoreFromDirectoryStem;
            if ( !sEachPathname.EndsWith( "\\" ) ) {
                sEachPathname += "\\";
            }
            sEachPathname += Path.GetFileName( sPoppedDir ); // here we change pathnames[i] into absolute pathname
            if ( Directory.Exists( sEachPathname ) ) {
                alDirectories.Add( sEachPathname );
            }
        }
        iDirArrayMax = alDirectories.Count;
        // now recursively put all its subdirectories into array list
        // execute the body of the following loop repeatedly
        // until there are no more subdirectories

        for ( bool bDone = false; bDone == false; ) {

            for ( int i = iDirArrayMin; i < iDirArrayMax; i++ ) { // add all dirs between 
                if ( i < alDirectories.Count ) { // defensive coding
                    sPoppedDir = (string) alDirectories[ i ]; // previous max++
                    String[] pathamentos = Directory.GetFileSystemEntries( sPoppedDir );
                    foreach ( string s in pathamentos ) {
                        sEachPathname = s;
                        if ( !sPoppedDir.EndsWith( "\\" ) ) {
                            sPoppedDir += "\\";
                        }
                        sEachPathname = sPoppedDir + Path.GetFileName( sEachPathname );
                        if ( Directory.Exists( sEachPathname ) ) {
                            alDirectories.Add( sEachPathname );
                        }
                    }
                }
            } // end adding all dirs between min and max

            // Once we get a set of new directories, max should be bigger than 
            // min, so set new min to previous max, then set new max to current
            // array row count

            iDirArrayMin = iDirArrayMax;
            iDirArrayMax = alDirectories.Count;

            if ( ( iDirArrayMax - iDirArrayMin ) < 1 ) { // we are done
                bDone = true;
            }
        } // end getting all subdirectories into array list

        // now we have in alDirectories all the subdirectories
        // that need to be restored
        // all we need now is to restore all the files in each directory

        if ( Directory.CreateDirectory( sRestoreToDirectory ) == null ) {
            // exit with an error
            return 1; // meaning error
        }

        // now start copying each file in each of the original directories

       for ( int i = 0; i < alDirectories.Count; i++ ) {

            string sEachOriginalDirectory = (string) alDirectories[ i ];

            string sRestoreDirPathname = 
                sRestoreToDirectory;
            sRestoreDirPathname = sRestoreDirPathname + 
                    sEachOriginalDirectory.Substring( sRestoreFromDirectory.Length + sDirStem.Length );

            if ( !Directory.Exists( sRestoreDirPathname ) ) {
                if ( Directory.CreateDirectory( sRestoreDirPathname ) == null ) {
                    // exit with an error
                    return 1; // meaning error
                }
            }

            // get all the files from the original directory that start here

            String[] ardiceptii = Directory.GetFileSystemEntries( sEachOriginalDirectory );

            foreach ( string s in ardiceptii ) {
                sEachPathname = s;
                if ( !sEachOriginalDirectory.EndsWith( "\\" ) ) {
                    sEachOriginalDirectory += "\\";
                }
                sEachPathname = sEachOriginalDirectory + Path.GetFileName( sEachPathname );
                if ( File.Exists( sEachPathname ) ) { // it's a file and not a directory

                    // send a progress indicator every 3 seconds or so,
                    // whether it's been 3 files or 300 files, in case it's a
                    // really big backup, so the user knows something's
                    // happening

                    JavaDate dateNow = new JavaDate();
                    long dateDiff = dateNow.getTime() - dateAtStartOfProcess.getTime();
                    if ( dateDiff > 3000 ) {
                        sDot = ". ";
                        Response.Write( sDot );
                        Response.Flush();
                        dateAtStartOfProcess = dateNow;
                    }

                    // send actual backup procedure for this file

                    string sEachRestoreFromFile = sEachPathname;
                    string sRestoreToFile = sRestoreToDirectory;
                    sRestoreToFile = sRestoreToFile
                        + sEachRestoreFromFile.Substring( sRestoreFromDirectory.Length + sDirStem.Length );
                        if ( !CopyFileFromTo( sEachRestoreFromFile, sRestoreToFile ) ) { // error
                        // exit with an error

                        return 1;
                    }
                }
            }
        }

        // do root directory into root directory last

        String[] firidice = Directory.GetFileSystemEntries( sRestoreFromDirectory + sDirStem );

        foreach ( string s in firidice ) {
            if ( File.Exists( s ) ) { // it's a file and not a directory

                // send a progress indicator every 3 seconds or so,
                // whether it's been 3 files or 300 files, in case it's a
                // really big backup, so the user knows something's
                // happening

                JavaDate dateNow = new JavaDate();
                long dateDiff = dateNow.getTime() - dateAtStartOfProcess.getTime();
                if ( dateDiff > 3000 ) {
                    sDot = ". ";
                    Response.Write( sDot );
                    Response.Flush();
                    dateAtStartOfProcess = dateNow;
                }

                // send actual backup procedure for this file

                string sEachRestoreFromFile = s;
                string sRestoreToFile = sRestoreToDirectory;
                sRestoreToFile = sRestoreToFile 
                            + sEachRestoreFromFile.Substring( sRestoreFromDirectory.Length 
                                           + sDirStem.Length );
                if ( !CopyFileFromTo( sEachRestoreFromFile, sRestoreToFile ) ) { // error
                        // exit with an error

                        return 1;
                    }
            }
        }

        sProcessingMnemonic = "<p>Serf is done restoring the " + sRestoreFromDirectoryStem + " directory.";
        Response.Write( sProcessingMnemonic );
        Response.Flush();

        string sTimeMessage = "The " + sRestoreToDirectory + " directory restored from " 
                  + sRestoreFromDirectory + sDirStem + ".";
        AppendHtmlText( "", SCREENTEXTCOLOR, userHash, sTimeMessage, true, responseBodyArrayList );

        return 0;
    }

    //==============
    // deleteTree

    public void deleteTree( string sDeleteFromDirectory, Hashtable userHash, ArrayList responseBodyArrayList ) {

        if ( Directory.Exists( sDeleteFromDirectory ) ) {
            DirectoryInfo di = new DirectoryInfo( sDeleteFromDirectory );
            di.Delete( true );
        }
        return;
    }

    //==============
    // getBytesUploadedByCurrentUserSoFar

    public long getBytesUploadedByCurrentUserSoFar( Hashtable userHash, ArrayList responseBodyArrayList ) {

        int iUserID = (int) userHash[ "ID" ];
        long lByteTotal = 0;

        string sUserDirectory = sSerfWebDirectory;
        sUserDirectory = sUserDirectory + "User" + iUserID + "\\";

        ArrayList alDirectories = new ArrayList();

        int iDirArrayMin = 0;
        int iDirArrayMax = 0;

        string sPoppedDir = "";
        string sEachPathname = "";

        if ( Directory.CreateDirectory( sUserDirectory ) == null ) {
            // exit with an error
            return 1; // meaning error
        }

        // put the one given directory into the directory array list

        String[] pathnames = Directory.GetFileSystemEntries( sUserDirectory );
        foreach ( string s in pathnames ) {
                sPoppedDir = s;
                sEachPathname = sUserDirectory;
                if ( !sEachPathname.EndsWith( "\\" ) ) {
                   sEachPathname = sEachPathname + "\\";
                }
                sEachPathname = sEachPathname + Path.GetFileName( sPoppedDir );
           if ( Directory.Exists( sEachPathname ) ) {
              alDirectories.Add( sEachPathname );
           }
        }
        iDirArrayMax = alDirectories.Count;

        // now recursively put all its subdirectories into array list
        // execute the body of the following loop repeatedly
        // until there are no more subdirectories

        bool bDone = false;
        while ( !bDone ) {

            for ( int i = iDirArrayMin; i < iDirArrayMax; i++ ) { // add all dirs between 
                if ( i < alDirectories.Count ) { // defensive coding
                    sPoppedDir = (string) alDirectories[ i ]; // previous max++
                    String[] pathamentos = Directory.GetFileSystemEntries( sPoppedDir );
                    foreach ( string s in pathamentos ) {
                        sEachPathname = s;
                        if ( !sPoppedDir.EndsWith( "\\" ) ) {
                            sPoppedDir += "\\";
                        }
                        sEachPathname = sPoppedDir + Path.GetFileName( sEachPathname );
                        if ( Directory.Exists( sEachPathname ) ) {
                            alDirectories.Add( sEachPathname );
                        }
                    }
                }
            } // end adding all dirs between min and max

            // Once we get a set of new directories, max should be bigger than 
            // min, so set new min to previous max, then set new max to current
            // array row count

            iDirArrayMin = iDirArrayMax;
            iDirArrayMax = alDirectories.Count;

            if ( ( iDirArrayMax - iDirArrayMin ) < 1 ) { // we are done
                bDone = true;
            }
        } // end getting all subdirectories into array list

        // now we have in alDirectories all the subdirectories
        // whose files need to be counted
        // all we need now is to add up the sizes of the files in each directory

        for ( int i = alDirectories.Count; i > 0; i-- ) { // start at highest
            string sEachDirectory = (string) alDirectories[ i -1 ]; // already absolute

            String[] sirenames = Directory.GetFileSystemEntries( sEachDirectory );

            foreach ( string s in sirenames ) {
                sEachPathname = s;
                if ( !sEachDirectory.EndsWith( "\\" ) ) {
                    sEachDirectory = sEachDirectory + "\\";
                }
                sEachPathname = sEachDirectory + Path.GetFileName( sEachPathname );
                if ( File.Exists( sEachPathname ) ) { // it's a	file and not a directory

                    string sEachFile = sEachPathname;

                    FileInfo fi = new FileInfo( sEachFile );
                    lByteTotal += fi.Length;

                }
            }
        }

           // count the files in the root directory last

        String[] ridicedoareen = Directory.GetFileSystemEntries( sUserDirectory );

           foreach ( string s in ridicedoareen ) {

                 sEachPathname = s;
                 if ( !sUserDirectory.EndsWith( "\\" ) ) {
                    sUserDirectory = sUserDirectory + "\\";
                 }
                 sEachPathname = sUserDirectory + Path.GetFileName( sEachPathname );
                 if ( File.Exists( sEachPathname ) ) {
                     FileInfo fi2 = new FileInfo( sEachPathname );
                     lByteTotal += fi2.Length;
                 }
           }

        return lByteTotal;
    }

    //=============
    // handleRequestInUrl

    public void handleRequestInUrl( Hashtable userHash, ArrayList responseBodyArrayList ) {

        string sCommand = (string) userHash[ "Command" ];
        string sText = "";

        string sRequest = "" + sCommand;

        string sRequestedRosterName = (string) hashRequestsRoster[ sRequest.ToLower() ];
        string sRequestedJumpstartAuthorName = (string) hashRequestsJumpstartAuthor[ sRequest.ToLower() ];

        if ( ( sRequestedRosterName == null ) && ( sRequestedJumpstartAuthorName == null ) ) {

            // show error message on menu bar

            BeginHtmlFile( responseBodyArrayList, false, userHash );
            AppendHtmlMenuBar( userHash, 0, responseBodyArrayList );
            AppendHtmlBanner( userHash, 0, responseBodyArrayList );

            sText = GetTranslatedOrDefaultText( TRANS_RequestNotFoundHeading, userHash, responseBodyArrayList );
            AppendHtmlHeading( sText, true, false, 2, userHash, responseBodyArrayList );

            BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );

            sText = GetTranslatedOrDefaultText( TRANS_RequestNotFoundTextPre, userHash, responseBodyArrayList );
            AppendHtmlText( "", SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList );

            sText = "<i>" + HttpUtility.HtmlEncode( sRequest ) + "</i>";
            AppendHtmlText( "", SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );

            sText = GetTranslatedOrDefaultText( TRANS_RequestNotFoundTextPost, userHash, responseBodyArrayList );
            AppendHtmlText( "", SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList );

            if ( sSysadminEmailAddress.Length > 0 ) {
                AppendHtmlBreak( responseBodyArrayList );
                sText = GetTranslatedOrDefaultText( TRANS_RequestNotFoundEmailPre, userHash, responseBodyArrayList );
                sText = sText + "<a href=\"mailto:"
                        + ConvertHtmlHexCodesToChars( sSysadminEmailAddress, false )
                        + "\">"
                        + GetTranslatedOrDefaultText( TRANS_RequestNotFoundSysadmin, userHash, responseBodyArrayList )
                        + "</a>"
                        + GetTranslatedOrDefaultText( TRANS_RequestNotFoundEmailPost, userHash, responseBodyArrayList );
                AppendHtmlText( "", SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList );
            }

            ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
            ConcludeHtmlFile( true, true, 14, userHash, responseBodyArrayList );

            CreateHtmlHeader( false, false, true, userHash, responseBodyArrayList );

        } else {
            if ( sRequestedRosterName != null ) {

                displayRequestLogonIntoDemoCourseForm(
                    sRequest,
                    sRequestedRosterName,
                    userHash, responseBodyArrayList );

            } else if ( sRequestedJumpstartAuthorName != null ) {
                displayRequestJumpstartAuthorLogonForm(
                      sRequest,
                      sRequestedJumpstartAuthorName,
                    userHash, responseBodyArrayList );
            }
        }
    }

} // end class
} // end namespace
