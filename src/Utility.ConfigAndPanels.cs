/*
 * Reads the serf.cfg file into the shared configuration object `c` and prepares the per-request
 * state that later rendering code reads from `userHash`. `ReadConfigurationParameters` fills
 * directory, mail, SQL, tracing, limit and response settings and creates the work directories;
 * `PerformGlobalMatters` runs it again whenever the file's write time changes. Each request,
 * `PerformGlobalMatters` also resets the output lists, records the command and client address, and
 * builds missing tables on first use. It then derives the host, portal and SerfWeb URL. The
 * remaining methods keep one position list per page region (control panel, menu bar, banner,
 * trailer, sidebars): element 0 holds the default item's position and later elements hold item
 * IDs, which the Append methods render in order.
 */
using System;
using System.Web;
using System.Data.SqlClient; 
using System.IO;
using System.Collections;
//
// Description: General Utility and Database Access Methods
//				as well as Serf Command Processors for
//				Show and Remove CustomControlPanel,
//				CustomMenuBar, CustomBanner, and CustomTrailer.
//

namespace Serf 
{
	public partial class Utility
	{

		public void ReadConfigurationParameters() 
		{
			// BaseDirectory is used directly as a prefix for "SerfWeb/" and "serf.cfg", so it is
			// expected to end with a path separator.
			c.sSerfDirectory = AppDomain.CurrentDomain.BaseDirectory; 
			c.sSerfWebDirectory = c.sSerfDirectory + "SerfWeb/";

			String sSerfWork;
			// The first character of the application path is taken as a drive letter, so
			// "D:\inetpub\serf\" gives default work folders such as "D:/SerfWork/SerfText/"; any
			// *directory keys later in serf.cfg replace these defaults.
			sSerfWork = c.sSerfDirectory.Substring(0,1);
			c.sSerfTextDirectory = sSerfWork + ":/SerfWork/SerfText/";
			c.sSerfBackupDirectory = sSerfWork + ":/SerfWork/SerfBackup/";
			c.sSerfDebugDirectory = sSerfWork + ":/SerfWork/SerfDebug/";
			c.sSerfBackpackDirectory = sSerfWork + ":/SerfWork/SerfBackpack/";
			c.sSerfSubmitDirectory = sSerfWork + ":/SerfWork/SerfSubmit/";

			String sLine = "";
			String sVarname = "";
			String sValue = "";
			c.sFilenameOfSerfCFG = c.sSerfDirectory + "serf.cfg";
			// FileMode.Open throws if serf.cfg is missing, and nothing here catches that, so the
			// exception leaves this method and no directories are created.
			FileStream fs = new FileStream(c.sFilenameOfSerfCFG,FileMode.Open,FileAccess.Read);
			Boolean bEndOfFileReached = false;
			int iOneByte = 0;
			// The file is read one byte at a time and lines are built by hand; each completed line
			// is parsed as soon as its terminator or end of file is seen.
			while(!bEndOfFileReached) 
			{
				try 
				{
					iOneByte = fs.ReadByte();
				} 
				catch(IOException e) 
				{
					// A read error is handled like end of file, so the loop stops after handling
					// whatever line is pending.
					iOneByte = -1;
					sLine = "IO Error: " + e;
				}
				if(iOneByte == -1) 
				{
					bEndOfFileReached = true;
				} 
				// CR and LF each end a line, so a CRLF pair yields an empty line between them,
				// which the empty-line test below discards; a last line with no newline is still
				// parsed because -1 reaches this branch too.
				if(iOneByte == -1 || iOneByte == 13 || iOneByte == 10) 
				{
					// Lines starting with ';' or '[' are skipped, so section headers have no
					// effect and every key is global.
					if(	sLine.StartsWith(";")
						|| sLine.StartsWith("[")
						|| sLine.StartsWith("\r")
						|| sLine.StartsWith("\n")
						|| sLine.CompareTo("") == 0) 
					{
						// comment found - ready for next line
						sLine = sLine;
					} 
					else 
					{
						// The line is split at the first '=', so a value may itself contain '='.
						// The key is not trimmed: "SmtpServer = x" yields the key "smtpserver ",
						// which matches no branch.
						int i = sLine.IndexOf("=");
						if(i == -1) 
						{
							String sIgnore1 = "Syntax error in serf.cfg file: " + sLine;
						}
						else 
						{
							sVarname = sLine.Substring(0,i);
							sValue = sLine.Substring(i+1);
							// Keys are compared in lower case, so "SqlConnectionString" and
							// "sqlconnectionstring" are the same; values keep their case and
							// spacing. When a key repeats, the later line wins.
							if(sVarname.ToLower().CompareTo("sqlconnectionstring") == 0) 
							{
								c.sSqlConnectionString = sValue;
							} 
							else if(sVarname.ToLower().CompareTo("smtpserver") == 0) 
							{
								c.sSmtpServer = sValue;
							} 
							else if(sVarname.ToLower().CompareTo("cookietime") == 0) 
							{
								// int.Parse throws FormatException on a non-numeric value, and the
								// exception leaves this method with later lines unread; the same
								// holds for the other numeric keys.
								c.iExpiredTimeThresholdMinutes = int.Parse(sValue);
							} 
							else if(sVarname.ToLower().CompareTo("locktime") == 0) 
							{
								c.iLockExpirationTimeMinutes = int.Parse(sValue);
							} 
							else if(sVarname.ToLower().CompareTo("domainname") == 0) 
							{
								c.sSystemCfgDomainName = sValue;
							} 
							else if(sVarname.ToLower().CompareTo("dailybackup") == 0) 
							{
								c.sDailyBackupSetting = sValue;
							} 
							else if(sVarname.ToLower().CompareTo("titlebar") == 0) 
							{
								c.sTitleBar = sValue;
							} 
							else if(sVarname.ToLower().CompareTo("activatetranslations") == 0) 
							{
								// Only "yes" or "true", in any case, turn the flag on; any other
								// value, including an empty one, turns it off.
								c.bActivateTranslations = (sValue.ToLower().CompareTo("yes") == 0 || sValue.ToLower().CompareTo("true") == 0);
							} 
							else if(sVarname.ToLower().CompareTo("backpackroot") == 0) 
							{
								c.sBackpackRoot = sValue;
							} 
							else if(sVarname.ToLower().CompareTo("sysadminemailaddress") == 0) 
							{
								c.sSysadminEmailAddress = sValue;
							} 
							else if(sVarname.ToLower().CompareTo("allowsubmitfileassignments") == 0) 
							{
								if(	sValue.ToLower().CompareTo("yes") == 0	||
									sValue.ToLower().CompareTo("true") == 0		)
								{
									c.bAllowSubmitFileAssignments = true;
								} 
								else
								{
									c.bAllowSubmitFileAssignments = false;
								}
							} 
							else if(sVarname.ToLower().CompareTo("maxsubmitfilesize") == 0) 
							{
								c.iMaxSubmitFileSize = int.Parse(sValue);
							} 
							else if(sVarname.ToLower().CompareTo("allowwebsiteuploads") == 0) 
							{
								if(	sValue.ToLower().CompareTo("yes") == 0	||
									sValue.ToLower().CompareTo("true") == 0		)
								{
									c.bAllowWebsiteUploads = true;
								} 
								else
								{
									c.bAllowWebsiteUploads = false;
								}
							} 
							else if(sVarname.ToLower().CompareTo("maxuploadfilesize") == 0) 
							{
								c.iMaxUploadFileSize = int.Parse(sValue);
							} 
							else if(sVarname.ToLower().CompareTo("maxuploadbytesperauthor") == 0) 
							{
								c.iMaxUploadBytesPerAuthor = int.Parse(sValue);
							} 
							else if(sVarname.ToLower().CompareTo("removeheads") == 0) 
							{
								if(	sValue.ToLower().CompareTo("yes") == 0	||
									sValue.ToLower().CompareTo("true") == 0		)
								{
									c.bRemoveHeads = true;
								} 
								else
								{
									c.bRemoveHeads = false;
								}
							} 
							else if(sVarname.ToLower().CompareTo("ramcookies") == 0) 
							{
								// This flag is inverted compared with the others: it stays true
								// unless the value is "no" or "false".
								if(	sValue.ToLower().CompareTo("no") == 0	||
									sValue.ToLower().CompareTo("false") == 0		)
								{
									c.bRamCookies = false;
								} 
								else
								{
									c.bRamCookies = true;
								}
							} 
							else if(sVarname.ToLower().CompareTo("traceheaders") == 0) 
							{
								if(	sValue.ToLower().CompareTo("yes") == 0	||
									sValue.ToLower().CompareTo("true") == 0		)
								{
									c.bTraceHeaders = true;
								} 
								else
								{
									c.bTraceHeaders = false;
								}
							} 
							else if(sVarname.ToLower().CompareTo("tracesql") == 0) 
							{
								if(	sValue.ToLower().CompareTo("yes") == 0	||
									sValue.ToLower().CompareTo("true") == 0		)
								{
									c.bTraceSql = true;
								} 
								else
								{
									c.bTraceSql = false;
								}
							} 
							else if(sVarname.ToLower().CompareTo("traceremotestudentcreation") == 0) 
							{
								if(	sValue.ToLower().CompareTo("yes") == 0	||
									sValue.ToLower().CompareTo("true") == 0		)
								{
									c.bTraceRemoteStudentCreation = true;
								} 
								else
								{
									c.bTraceRemoteStudentCreation = false;
								}
							} 
							else if(sVarname.ToLower().CompareTo("quickgradesperscreen") == 0) 
							{
								c.iQuickGradesPerScreen
									= int.Parse(sValue);
							} 
							else if(sVarname.ToLower().CompareTo("displayfeaturesnotyetimplemented") == 0) 
							{
								if(	sValue.ToLower().CompareTo("yes") == 0	||
									sValue.ToLower().CompareTo("true") == 0		)
								{
									c.bDisplayFeaturesNotYetImplemented = true;
								} 
								else
								{
									c.bDisplayFeaturesNotYetImplemented = false;
								}
							} 
							else if(sVarname.ToLower().CompareTo("authentication") == 0) 
							{
								// An unrecognised authentication value leaves c.iAuthentication at
								// whatever it held before.
								if(sValue.ToLower().CompareTo("userid") == 0) 
								{
									c.iAuthentication = c.AUTHENTICATEbyUSERID;
								} 
								else if(sValue.ToLower().CompareTo("useridandipaddress") == 0) 
								{
									c.iAuthentication = c.AUTHENTICATEbyUSERIDandIPADDRESS;
								}
							} 
							else if(sVarname.ToLower().StartsWith("roster(")) 
							{
								// Keys written as name(argument) go to a per-setting Hashtable
								// keyed by the lower-cased text inside the parentheses; see
								// PutRequestCommandAndValueToHash.
								PutRequestCommandAndValueToHash(sVarname,sValue,c.hashRequestsRoster);
							} 
							else if(sVarname.ToLower().StartsWith("maxusers(")) 
							{
								PutRequestCommandAndValueToHash(sVarname,sValue,c.hashRequestsMaxUsers);
							} 
							else if(sVarname.ToLower().StartsWith("daysactive(")) 
							{
								PutRequestCommandAndValueToHash(sVarname,sValue,c.hashRequestsDaysActive);
							} 
							else if(sVarname.ToLower().StartsWith("jumpstartauthor(request.jumpstart.author.")) 
							{
								PutRequestCommandAndValueToHash(sVarname,sValue,c.hashRequestsJumpstartAuthor);
							} 
							else if(sVarname.ToLower().StartsWith("maxevents(")) 
							{
								PutRequestCommandAndValueToHash(sVarname,sValue,c.hashRequestsMaxEvents);
							} 
							else if(sVarname.ToLower().Equals("remotestudentcreationkeyshifter")) 
							{
								c.sRemoteStudentCreationKeyShifter = sValue;
							} 
							else if(sVarname.ToLower().Equals("remotestudentcreationhtmlokresponse")) 
							{
								c.sRemoteStudentCreationHtmlOkResponse = sValue;
							}
							else if(sVarname.ToLower().Equals("remotestudentcreationhtmlbadresponse")) 
							{
								c.sRemoteStudentCreationHtmlBadResponse = sValue;
							} 
							else if(sVarname.ToLower().StartsWith("remotestudentcreationhtmlokresponse[")) 
							{
								// The whole lower-cased key, brackets included, is the hash key.
								// Remove runs first because Hashtable.Add throws on a duplicate
								// key, so a repeated line replaces the earlier value.
								c.hashRemoteStudentCreation.Remove(sVarname.ToLower());
								c.hashRemoteStudentCreation.Add(sVarname.ToLower(),sValue);
							} 
							else if(sVarname.ToLower().StartsWith("remotestudentcreationhtmlbadresponse[")) 
							{
								c.hashRemoteStudentCreation.Remove(sVarname.ToLower());
								c.hashRemoteStudentCreation.Add(sVarname.ToLower(),sValue);
							} 
							else if(sVarname.ToLower().Equals("sqlconnectionstring")) 
							{
								c.sSqlConnectionString = sValue;
							} 
							else if(sVarname.ToLower().Equals("serftextdirectory")) 
							{
								// A backslash is added when the value ends in neither separator,
								// e.g. "D:/Data/Text" becomes "D:/Data/Text\", so the directory
								// can be used directly as a filename prefix.
								if( (!sValue.EndsWith("/")) && (!sValue.EndsWith("\\")) ) 
								{
									sValue = sValue + "\\";
								}
								c.sSerfTextDirectory = sValue;
							} 
							else if(sVarname.ToLower().Equals("serfwebdirectory")) 
							{
								if( (!sValue.EndsWith("/")) && (!sValue.EndsWith("\\")) ) 
								{
									sValue = sValue + "\\";
								}
								c.sSerfWebDirectory = sValue;
							} 
							else if(sVarname.ToLower().Equals("serfbackupdirectory")) 
							{
								if( (!sValue.EndsWith("/")) && (!sValue.EndsWith("\\")) ) 
								{
									sValue = sValue + "\\";
								}
								c.sSerfBackupDirectory = sValue;
							} 
							else if(sVarname.ToLower().Equals("serfdebugdirectory")) 
							{
								if( (!sValue.EndsWith("/")) && (!sValue.EndsWith("\\")) ) 
								{
									sValue = sValue + "\\";
								}
								c.sSerfDebugDirectory = sValue;
							} 
							else if(sVarname.ToLower().Equals("serfbackpackdirectory")) 
							{
								if( (!sValue.EndsWith("/")) && (!sValue.EndsWith("\\")) ) 
								{
									sValue = sValue + "\\";
								}
								c.sSerfBackpackDirectory = sValue;
							} 
							else if(sVarname.ToLower().Equals("serfsubmitdirectory")) 
							{
								if( (!sValue.EndsWith("/")) && (!sValue.EndsWith("\\")) ) 
								{
									sValue = sValue + "\\";
								}
								c.sSerfSubmitDirectory = sValue;
							} 
							else if(sVarname.ToLower().Equals("serfwebdirectoryurl")) 
							{
								// Kept verbatim; when it is set, PerformGlobalMatters uses it as
								// sSerfWebDirectoryURL instead of deriving one from the request
								// URL.
								c.sSerfWebDirectoryConfigSetting = sValue;
							} 
						}
					}
					// The buffer is cleared after every terminator, so comment, empty and
					// malformed lines never carry over into the next line.
					sLine = "";
				} 
				else 
				{
					// Each byte becomes one char, so a multi-byte UTF-8 sequence turns into
					// several separate characters.
					sLine = sLine + (char)iOneByte;
				}
			}
			fs.Close();

			// CreateDirectory does nothing when the folder exists. It runs after parsing so that
			// configured overrides, not the drive-letter defaults, are created.
			Directory.CreateDirectory(c.sSerfTextDirectory);
			Directory.CreateDirectory(c.sSerfWebDirectory);
			Directory.CreateDirectory(c.sSerfBackupDirectory);
			Directory.CreateDirectory(c.sSerfDebugDirectory);
			Directory.CreateDirectory(c.sSerfBackpackDirectory);
			Directory.CreateDirectory(c.sSerfSubmitDirectory);

			// The write time recorded here is what PerformGlobalMatters compares against to decide
			// whether to read the file again.
			c.dtDateTimeOfSerfCFG = File.GetLastWriteTime(c.sFilenameOfSerfCFG);
		}



		/// <summary>
		/// Stores sValue under the lower-cased text between the first "(" and the first ")" of
		/// sVarName; e.g. "MaxUsers(ABC)" has parentheses at 8 and 12, giving Substring(9, 3) =
		/// "abc". Names with no parentheses, or with ")" before "(", are ignored. Remove before Add
		/// makes a repeated key replace the earlier value instead of throwing.
		/// </summary>
		protected void PutRequestCommandAndValueToHash(String sVarName, String sValue, Hashtable hashRequest) 
		{
			int iParenLeft;
			int iParenRight;
			iParenLeft = sVarName.IndexOf("(");
			iParenRight = sVarName.IndexOf(")");
			if(	iParenLeft == -1		||
				iParenRight == -1		||
				iParenLeft > iParenRight) 
			{
				return;
			}
			String key = "" + sVarName.ToLower().Substring(iParenLeft+1,iParenRight - (iParenLeft+1));
			hashRequest.Remove(key);
			hashRequest.Add(key,sValue);
		}




		/// <summary>
		/// Per-request setup that every other step relies on, because it fills userHash and the
		/// shared state in c. Returns false only when tables were missing and the command was
		/// exactly "CreateTables"; in that case the tables are built and the monitor console output
		/// is written to the body list. Otherwise it returns true.
		/// </summary>
		public Boolean PerformGlobalMatters(	HttpContext context,
												Int64 lRequestCounter,
												Hashtable userHash )
		{

			// The file is read on first use, when no filename is recorded yet, and again whenever
			// its write time differs from the recorded one, so edits take effect without a
			// restart.
			if(	c.sFilenameOfSerfCFG == null			||
				c.dtDateTimeOfSerfCFG != File.GetLastWriteTime(c.sFilenameOfSerfCFG)) 
			{
				ReadConfigurationParameters();
			}

			Syllabus controller = new Syllabus();
			States states = new States();
			Translations translations = new Translations();

			///////////////////////////////////////////////////////
			// clear public RBAL for new output array (or create)
			///////////////////////////////////////////////////////
			ArrayList newOutputArrayList = (ArrayList)userHash["RBAL"];
			// The body list is kept in userHash and emptied in place rather than replaced, so
			// every holder of a reference to it sees the fresh list. Its initial capacity is 512.
			if(newOutputArrayList == null) 
			{
				newOutputArrayList = new ArrayList(512);
				userHash.Remove("RBAL");
				userHash.Add("RBAL",newOutputArrayList);
			} 
			else 
			{
				newOutputArrayList.Clear();
			}

			///////////////////////////////////////////////////////
			// clear public RHAL for new output headers (or create)
			///////////////////////////////////////////////////////
			ArrayList newOutputHeadersArrayList = (ArrayList)userHash["RHAL"];
			// The header list follows the same rule: it is created once per userHash and cleared
			// at the start of every later request.
			if(newOutputHeadersArrayList == null) 
			{
				newOutputHeadersArrayList = new ArrayList();
				userHash.Remove("RHAL");
				userHash.Add("RHAL",newOutputHeadersArrayList);
			}
			else 
			{
				newOutputHeadersArrayList.Clear();
			}




			////////////////////////////////////////////
			//Store objects in hash for connection sharing
			////////////////////////////////////////////
			userHash.Remove("HttpResponse");
			userHash.Remove("HttpRequest");
			userHash.Remove("HttpContext");
			// Each entry is removed first because Hashtable.Add throws on an existing key. Other
			// code that only receives userHash can then reach the current response, request and
			// context.
			userHash.Add("HttpResponse",context.Response);
			userHash.Add("HttpRequest",context.Request);
			userHash.Add("HttpContext",context);
			

			/////////////////////////////////////////////////
			// Get URL which looks like this when qp = file path:
			// http://localhost/SerfWeb/TestingServiceSample.aspx?C=82&I=420&V=001
			// Get URL which looks like this when qp = qsi:
			// GET /SerfWeb/TestingServiceSample.aspx?C=82&I=420&V=001 HTTP/1.1
			/////////////////////////////////////////////////
			String url = context.Request.RawUrl;
			// The raw URL is decoded first, and then everything after the first '?' becomes the
			// command: "/SerfWeb/X.aspx?C=82&I=420" gives "C=82&I=420", and a URL without '?'
			// gives "".
			url = ConvertHtmlHexCodesToChars(url,false);
			int i = url.IndexOf("?");
			if(i == -1) 
			{
				url = "";
			} 
			else 
			{
				url = url.Substring(i+1);
			}
			userHash.Remove("Command");
			userHash.Add("Command",url);


			/////////////////////////////////////////////////
			// Get user's URL
			/////////////////////////////////////////////////
			String hostURL = context.Request.UserHostAddress;
			userHash.Remove("URL");
			userHash.Add("URL",hostURL);


			/////////////////////////////////////////////////
			// Get timestamp for this session
			/////////////////////////////////////////////////
			userHash.Remove("SessionBeginTime");
			// A JavaDate created with no arguments marks when this request's session work began.
			JavaDate jdNow = new JavaDate();
			userHash.Add("SessionBeginTime",jdNow);


			//////////////////
			// C.fill currentCommandProcessingHashtable with label and url
			// C.fill currentCommandUrlSourceHashtable with label and url
			// C.fill currentCommandProcessingTimestampHashtable with label and timestamp
			//////////////////
			c.currentCommandProcessingHashtable.Remove(lRequestCounter.ToString());
			// All three shared tables are keyed by the request counter as a string; removing first
			// lets a reused counter overwrite its old entry instead of throwing.
			c.currentCommandProcessingHashtable.Add(lRequestCounter.ToString(),url);
			c.currentCommandUrlSourceHashtable.Remove(lRequestCounter.ToString());
			c.currentCommandUrlSourceHashtable.Add(lRequestCounter.ToString(),hostURL);
			c.currentCommandProcessingTimestampHashtable.Remove(lRequestCounter.ToString());
			c.currentCommandProcessingTimestampHashtable.Add(lRequestCounter.ToString(),context.Timestamp);
			

			///////////////////////////////////////
			// Provide styling data
			///////////////////////////////////////
			FillHashWithCriticalStyleValues(userHash);


			////////////////////////////////////////
			// If status tables do not exist, then we assume the DBA has
			// recently reinitialized their Serf databases.  They can do this
			// by stopping IIS via IISReset, delet the status tables, and then
			// restart IIS.  The first user backs in, detects the condition, rebuilds
			// the status tables, and lets IIS know the tables exist now.
			////////////////////////////////////////
			if(c.iSerfTablesNotExisting > 0) 
			{
				// The comparison is exact and case-sensitive, so only a query string of precisely
				// "CreateTables" takes this branch.
				if(url.CompareTo("CreateTables") == 0) 
				{

					////////////////////////////////
					// clear serfmonitor output and create tables
					////////////////////////////////
					ClearSerfMonitorTable();
					Tables t0 = new Tables();
					t0.create(userHash,newOutputArrayList);
					// The counter is reset after building, so later requests skip this block until
					// something sets it above zero again.
					c.iSerfTablesNotExisting = 0;


					monitorConsole(userHash,newOutputArrayList);


					// Returning false here ends normal processing for this request, and the body
					// list holds the monitor console output.
					return false;
				} 
				else 
				{
					WriteDebugMessage("Serf is generating missing tables because c.iSerfTablesNotExisting = " + c.iSerfTablesNotExisting);
					// For any other command, the tables are built first and the request then
					// continues normally, with nothing shown for the rebuild.
					Tables t1 = new Tables();
					t1.create(userHash,newOutputArrayList);
					c.iSerfTablesNotExisting = 0;
				}
			}



			////////////////////////////////////////
			//Delete Expired states rows from SQL Server database
			////////////////////////////////////////
			if(!c.bDeletedExpiredStates) 
			{
				// The flag lives in the shared c object, so expired states are deleted by the
				// first request only and not on each request.
				states.DeleteExpiredStates(userHash);
				c.bDeletedExpiredStates = true;
			}

			////////////////////////////////////////
			// Load titles for translations
			////////////////////////////////////////
			if(c.iTranslationKeyCount == 0) 
			{
				// Translations are loaded lazily; a load that returns 0 keys leaves the count at
				// 0, so the next request tries again.
				c.iTranslationKeyCount = translations.LoadGlobalTranslationKeyAndTitleArrays();
			}

			////////////////////////////////////////
			// Load c.privilegesTypeCodesArrayList if not already done
			////////////////////////////////////////
			if(c.privilegesTypeCodesArrayList.Count == 0) 
			{
				// Loaded only while the shared list is empty, so the load normally happens once
				// and is then reused by every request.
				LoadPrivilegesTypeCodesArrayList(userHash,newOutputArrayList);
			}

			
			///////////////////////////////////////////////
			// Initialize various global display lists to control custom panels, menu bars, banners, and trailers
			///////////////////////////////////////////////
			InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers( userHash );


			/////////////////////////////////////////////
			// get various url components
			/////////////////////////////////////////////
			String fullURL = context.Request.Url.AbsoluteUri; 
			fullURL = ConvertHtmlHexCodesToChars(fullURL,false);
			int j = fullURL.IndexOf( context.Request.RawUrl );
			String urlHost = fullURL;
			int k;
			if(j != -1) 
			{
				urlHost = fullURL.Substring(0,j);
			} 
			else 
			{
				k = fullURL.IndexOf("/",7);
				if(k != -1) 
				{
					urlHost = fullURL.Substring(0,k);
				}
			}
			String appPath = context.Request.ApplicationPath;
			if(!appPath.Equals("/")) 
			{
				// webApps other than root have a third path, such as "/serf" in
				// http://localhost/serf/testingService.aspx
				urlHost += appPath;
			}
			
			/////////////////////////////////////////////
			// match the portal by the domain name of the url
			/////////////////////////////////////////////
			for(int x=0; x<c.portalIDArrayList.Count; x++) 
			{
				String s1 = (String)c.portalDomainNameArrayList[x];
				String s2 = "";
				if(s1.StartsWith("http://")) 
				{
					s2 = "http://www." + s1.Substring(7);
				}
				if(s1.ToLower().Equals(urlHost.ToLower())	||
					s2.ToLower().Equals(urlHost.ToLower()) ) 
				{
					int z1 = (int)c.portalIDArrayList[x];
					if(userHash.ContainsKey("PortalID")) 
					{
						userHash.Remove("PortalID");
					}
					userHash.Add("PortalID",z1);
					// The portal course ID is stored as a string and converted here; text that is
					// not numeric makes Convert.ToInt32 throw.
					int z2 = Convert.ToInt32((String)c.portalCourseIDArrayList[x]);
					if(userHash.ContainsKey("PortalCourseID")) 
					{
						userHash.Remove("PortalCourseID");
					}
					userHash.Add("PortalCourseID",z2);
				}
			}
			

			/////////////////////////////////////////////
			// Extract IP address from url
			/////////////////////////////////////////////
			String sIP = urlHost;
			if(sIP.ToLower().StartsWith("http://")) 
			{
				sIP = sIP.Substring(7);
			}
			c.sMyIPAddress = sIP;



			/////////////////////////////////////////////
			// Extract default SerfWebDirectoryURL from url
			/////////////////////////////////////////////
			if(c.sSerfWebDirectoryConfigSetting == null) 
			{
				if(j != -1) 
				{
					c.sSerfWebDirectoryURL = fullURL.Substring(0,j) + "/SerfWeb/";
				} 
				else 
				{
					// fullURL  = http://localhost/serf/SerfWeb/TestingServiceSample.aspx?C=82&I=420&V=001
					// rawURL   = /serf/SerfWeb/TestingServiceSample.aspx?C=82&I=420&V=001
					// urlHost  = http://localhost
					// serfURLpfx = http://localhost/serf/SerfWeb/
					k = fullURL.IndexOf("/",7);
					// When neither the raw URL nor a '/' after the scheme is found,
					// sSerfWebDirectoryURL keeps whatever value it already had.
					if(k != -1) 
					{
						c.sSerfWebDirectoryURL = fullURL.Substring(0,k) + "/SerfWeb/";
					}
				}
			} 
			else 
			{
				// A configured serfwebdirectoryurl value is always used as is, whatever the
				// request URL.
				c.sSerfWebDirectoryURL = c.sSerfWebDirectoryConfigSetting;
			}
			
			return true;
		}






		/// <summary>
		/// Writes fixed style values on every request: colours are six-digit hex strings without
		/// '#', ItemBG is empty, and the heading font is arial.
		/// </summary>
		public void FillHashWithCriticalStyleValues(Hashtable userHash) 
		{
			userHash.Remove("Col1BG");
			userHash.Add("Col1BG","ffffcc");
			userHash.Remove("Col2BG");
			userHash.Add("Col2BG","ffeedd");
			userHash.Remove("ItemBG");
			userHash.Add("ItemBG","");
			userHash.Remove("FillColor1");
			userHash.Add("FillColor1","ffffcc");
			userHash.Remove("FillColor2");
			userHash.Add("FillColor2","ffeedd");
			userHash.Remove("HeadingColor");
			userHash.Add("HeadingColor","990000");
			userHash.Remove("HeadingFont");
			userHash.Add("HeadingFont","arial");
		}


		/// <summary>
		/// Resets every region list for the request. Each new list holds only
		/// POSITION_ITEM_NORMALLY at index 0, and the Add and Position methods later fill in item
		/// IDs and a placement. The menu bar and banner also get StartsAt and lines values of -1.
		/// Because this runs on every request, custom items never carry over from one request to
		/// the next.
		/// </summary>
		public	void InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers( Hashtable userHash ) 
		{
			////////////////////////////
			// Control Panel
			////////////////////////////
			ArrayList nOutArrayList = new ArrayList();
			nOutArrayList.Add(c.POSITION_ITEM_NORMALLY);
			userHash.Remove("CPV");
			userHash.Add("CPV",nOutArrayList);

			////////////////////////////
			// Menu Bar
			////////////////////////////
			ArrayList mbOutArrayList = new ArrayList();
			mbOutArrayList.Add(c.POSITION_ITEM_NORMALLY);
			userHash.Remove("MBV");
			userHash.Add("MBV",mbOutArrayList);
			userHash.Remove("MBstartsAt");
			userHash.Add("MBstartsAt",-1);
			userHash.Remove("MBlines");
			userHash.Add("MBlines",-1);

			////////////////////////////
			// Banner
			////////////////////////////
			ArrayList bOutArrayList = new ArrayList();
			bOutArrayList.Add(c.POSITION_ITEM_NORMALLY);
			userHash.Remove("BRV");
			userHash.Add("BRV",bOutArrayList);
			userHash.Remove("BRstartsAt");
			userHash.Add("BRstartsAt",-1);
			userHash.Remove("BRlines");
			userHash.Add("BRlines",-1);

			////////////////////////////
			// Trailer
			////////////////////////////
			ArrayList trOutArrayList = new ArrayList();
			trOutArrayList.Add(c.POSITION_ITEM_NORMALLY);
			userHash.Remove("TRV");
			userHash.Add("TRV",trOutArrayList);
			
			////////////////////////////
			// sidebar item positioning arrays
			////////////////////////////
			ArrayList rOutArrayList = new ArrayList();
			rOutArrayList.Add(c.POSITION_ITEM_NORMALLY);
			userHash.Remove("LSV");
			userHash.Add("LSV",rOutArrayList);
			ArrayList roOutArrayList = new ArrayList();
			roOutArrayList.Add(c.POSITION_ITEM_NORMALLY);
			userHash.Remove("RSV");
			userHash.Add("RSV",roOutArrayList);

		}



		/// <summary>
		/// Returns the CD value for the current ID, trimmed. An ID below 0 reads from Visits and
		/// any other, 0 included, reads from Users. A null, non-string or empty result becomes "E",
		/// and a leading '~' is replaced, so "~docs" becomes "localhost/Volumes/docs".
		/// </summary>
		public String GetCdInfo( Hashtable userHash ) 
		{

			// if [I] < 0 then get CD value from Visits table
			// if [I] > 0 then get CD value from Users table
			//
			// if CD value ~ this indicates that directory path is URL
			// if CD value = C:/ this indicates that directory path is DNS or IP address

			String sTmpCd = null;
			int I;
			// Unboxing requires userHash["ID"] to hold a boxed int; if the key is absent or holds
			// another type, the cast throws.
			I = (int)userHash["ID"];
			String sql;
			if(I < 0) 
			{
				sql = "select CD from Visits where VisitID = " + I;
			} 
			else 
			{
				sql = "select CD from Users where UserID = " + I;
			}

			Object o = SubmitSqlExecuteScalar(sql,userHash);
			if(o != null) 
			{
				// "as" yields null for a value that is not a string, such as a database null, and
				// that case becomes "" and then "E" below.
				sTmpCd = o as String;
				if(sTmpCd != null) 
				{
					sTmpCd = sTmpCd.Trim();
				} 
				else 
				{
					sTmpCd = "";
				}
			}
			if(sTmpCd == null || sTmpCd.CompareTo("") == 0) 
			{
				sTmpCd = "E";
			} 
			if(sTmpCd.StartsWith("~")) 
			{
				sTmpCd = "localhost/Volumes/" + sTmpCd.Substring(1);
			}
			return sTmpCd;
		}


		/// <summary>
		/// Returns the Category column for the item, or 0 when sItemID is not an integer or no row
		/// is found. TryParse runs first, so only a parsed integer is ever placed in the SQL text.
		/// </summary>
		public int GetTestItemCategory(	String sItemID,
										Hashtable userHash ) 
		{
			//
			// Get Category column from ItemIndex table
			//
			int iTmpCategory = 0;

			int iItemID;
			if(!int.TryParse(sItemID, out iItemID)) 
			{
				return iTmpCategory;
			}

			String sql;
			sql = "Select Category from ItemIndex where ItemID = " + iItemID;
			Object o = SubmitSqlExecuteScalar(sql,userHash);
			if(o != null) 
			{
				// The scalar is unboxed as int, so the Category column must be an integer type for
				// this cast to succeed.
				iTmpCategory = (int)o;
			}

			return iTmpCategory;
		}








		/// <summary>
		/// Adds an item ID to the control panel list unless it is already present. IDs are compared
		/// by their string form, starting at index 1, so the position slot at index 0 is never
		/// treated as an ID. Convert.ToInt32 throws when sItemID is not numeric.
		/// </summary>
		public void AddPanelToControlPanelArrayList(	string sItemID,
														Hashtable userHash ) 
		{
			ArrayList cpOutArrayList = (ArrayList)userHash["CPV"];
			Boolean bAlreadyIn = false;
			if(cpOutArrayList.Count > 1) 
			{
				for(int i=1; i< cpOutArrayList.Count; i++) 
				{
					if(((int)cpOutArrayList[i]).ToString().Equals(sItemID)) 
					{
						bAlreadyIn = true;
					}
				}
			}
			if(!bAlreadyIn) 
			{
				int IDint = System.Convert.ToInt32(sItemID);
				cpOutArrayList.Add(IDint);
				// The list was changed in place, so re-storing it under "CPV" keeps the same
				// reference; this pattern repeats in the methods below.
				userHash.Remove("CPV");
				userHash.Add("CPV",cpOutArrayList);
			}
		}

		/// <summary>
		/// Overwrites only index 0, the default control panel's position; the added item IDs stay
		/// in place.
		/// </summary>
		public void PositionDefaultControlPanelBelow( Hashtable userHash ) 
		{
			ArrayList cpOutArrayList = (ArrayList)userHash["CPV"];
			cpOutArrayList[0] = c.POSITION_ITEM_BELOW;
			userHash.Remove("CPV");
			userHash.Add("CPV",cpOutArrayList);
		}

		public void PositionDefaultControlPanelAbove( Hashtable userHash ) 
		{
			ArrayList cpOutArrayList = (ArrayList)userHash["CPV"];
			cpOutArrayList[0] = c.POSITION_ITEM_ABOVE;
			userHash.Remove("CPV");
			userHash.Add("CPV",cpOutArrayList);
		}

		/// <summary>
		/// Marks the default control panel as suppressed and then passes the "CustomControlPanel"
		/// name and the same list to RemoveSubsitituteDefaultObjectFromArrayList.
		/// </summary>
		public void SuppressDefaultControlPanel( Hashtable userHash ) 
		{
			ArrayList cpOutArrayList = (ArrayList)userHash["CPV"];
			cpOutArrayList[0] = c.POSITION_ITEM_SUPPRESS;
			userHash.Remove("CPV");
			userHash.Add("CPV",cpOutArrayList);
			
			RemoveSubsitituteDefaultObjectFromArrayList( "CustomControlPanel",
														 cpOutArrayList,
														 userHash );
		}

		/// <summary>
		/// Removes every added ID but keeps index 0, so the chosen position survives; with only the
		/// position slot present, nothing changes.
		/// </summary>
		public void RemoveAllPanelsFromControlPanelArrayList( Hashtable userHash ) 
		{
			ArrayList cpOutArrayList = (ArrayList)userHash["CPV"];
			if(cpOutArrayList.Count > 1) 
			{
				cpOutArrayList.RemoveRange(1, cpOutArrayList.Count - 1);
			}
			userHash.Remove("CPV");
			userHash.Add("CPV",cpOutArrayList);
		}



		/// <summary>
		/// Renders each menu-bar item ID in list order through Item.HtmlDisplayItem, using the
		/// syllabus display mode and view 2, and appends the output to newOutputArrayList. A list
		/// of fewer than two elements holds no IDs, so nothing is rendered.
		/// </summary>
		public void AppendMenuBarsFromMenuBarArrayList(	Hashtable userHash,
														ArrayList newOutputArrayList ) 
		{
			ArrayList mbOutArrayList = (ArrayList)userHash["MBV"];
			if(mbOutArrayList.Count < 2) 
			{
				return;
			}
			Item controller = new Item();
			int displayView = 2;
			String groupID = "";
			String mbGroup = "";
			for(int i=1; i< mbOutArrayList.Count; i++) 
			{
				int IDint = (int)mbOutArrayList[i];
				controller.HtmlDisplayItem(	IDint.ToString(),c.DISPLAYforSYLLABUS,0,displayView,
											groupID,mbGroup,"","","","","","",userHash,
											newOutputArrayList );
			}
		}

		/// <summary>
		/// Works like AddPanelToControlPanelArrayList, but for the "MBV" list: duplicates are found
		/// by string comparison from index 1 on.
		/// </summary>
		public void AddMenuBarToMenuBarArrayList(	String sItemID,
													Hashtable userHash ) 
		{
			ArrayList mbOutArrayList = (ArrayList)userHash["MBV"];
			Boolean bAlreadyIn = false;
			if(mbOutArrayList.Count > 1) 
			{
				for(int i=1; i< mbOutArrayList.Count; i++) 
				{
					if(((int)mbOutArrayList[i]).ToString().Equals(sItemID)) 
					{
						bAlreadyIn = true;
					}
				}
			}
			if(!bAlreadyIn) 
			{
				int IDint = System.Convert.ToInt32(sItemID);
				mbOutArrayList.Add(IDint);
				userHash.Remove("MBV");
				userHash.Add("MBV",mbOutArrayList);
			}
		}

		/// <summary>
		/// Sets only index 0 of "MBV"; the menu-bar IDs stay as they are.
		/// </summary>
		public void PositionDefaultMenuBarBelow( Hashtable userHash ) 
		{
			ArrayList mbOutArrayList = (ArrayList)userHash["MBV"];
			mbOutArrayList[0] = c.POSITION_ITEM_BELOW;
			userHash.Remove("MBV");
			userHash.Add("MBV",mbOutArrayList);
		}

		public void PositionDefaultMenuBarAbove( Hashtable userHash ) 
		{
			ArrayList mbOutArrayList = (ArrayList)userHash["MBV"];
			mbOutArrayList[0] = c.POSITION_ITEM_ABOVE;
			userHash.Remove("MBV");
			userHash.Add("MBV",mbOutArrayList);
		}

		/// <summary>
		/// Marks the default menu bar as suppressed and passes "CustomMenuBar" with the list to
		/// RemoveSubsitituteDefaultObjectFromArrayList.
		/// </summary>
		public void SuppressDefaultMenuBar( Hashtable userHash ) 
		{
			ArrayList mbOutArrayList = (ArrayList)userHash["MBV"];
			mbOutArrayList[0] = c.POSITION_ITEM_SUPPRESS;
			userHash.Remove("MBV");
			userHash.Add("MBV",mbOutArrayList);
			
			RemoveSubsitituteDefaultObjectFromArrayList( "CustomMenuBar",
														 mbOutArrayList,
														 userHash );
		}

		/// <summary>
		/// Clears the menu-bar IDs but keeps the position at index 0.
		/// </summary>
		public void RemoveAllMenuBarsFromMenuBarArrayList( Hashtable userHash ) 
		{
			ArrayList mbOutArrayList = (ArrayList)userHash["MBV"];
			if(mbOutArrayList.Count > 1) 
			{
				mbOutArrayList.RemoveRange(1, mbOutArrayList.Count - 1);
			}
			userHash.Remove("MBV");
			userHash.Add("MBV",mbOutArrayList);
		}



		/// <summary>
		/// Renders each banner ID in order with view 2 into responseBodyArrayList; a list of fewer
		/// than two elements renders nothing.
		/// </summary>
		public void AppendBannersFromBannerArrayList(	Hashtable userHash,
														ArrayList responseBodyArrayList ) 
		{
			ArrayList bOutArrayList = (ArrayList)userHash["BRV"];
			if(bOutArrayList.Count < 2) 
			{
				return;
			}
			Item controller = new Item();
			int displayView = 2;
			String groupID = "";
			String bGroup = "";
			for(int i=1; i< bOutArrayList.Count; i++) 
			{
				int IDint = (int)bOutArrayList[i];
				controller.HtmlDisplayItem(	IDint.ToString(),c.DISPLAYforSYLLABUS,0,displayView,
											groupID,bGroup,"","","","","","",userHash,
											responseBodyArrayList );
			}
		}

		/// <summary>
		/// Adds a banner ID to "BRV" unless its string form already appears from index 1 on.
		/// </summary>
		public void AddBannerToBannerArrayList(	String sItemID,
												Hashtable userHash ) 
		{
			ArrayList bOutArrayList = (ArrayList)userHash["BRV"];
			Boolean bAlreadyIn = false;
			if(bOutArrayList.Count > 1) 
			{
				for(int i=1; i< bOutArrayList.Count; i++) 
				{
					if(((int)bOutArrayList[i]).ToString().Equals(sItemID)) 
					{
						bAlreadyIn = true;
					}
				}
			}
			if(!bAlreadyIn) 
			{
				int IDint = System.Convert.ToInt32(sItemID);
				bOutArrayList.Add(IDint);
				userHash.Remove("BRV");
				userHash.Add("BRV",bOutArrayList);
			}
		}

		/// <summary>
		/// Changes only the default banner's position at index 0.
		/// </summary>
		public void PositionDefaultBannerBelow( Hashtable userHash ) 
		{
			ArrayList bOutArrayList = (ArrayList)userHash["BRV"];
			bOutArrayList[0] = c.POSITION_ITEM_BELOW;
			userHash.Remove("BRV");
			userHash.Add("BRV",bOutArrayList);
		}

		public void PositionDefaultBannerAbove( Hashtable userHash ) 
		{
			ArrayList bOutArrayList = (ArrayList)userHash["BRV"];
			bOutArrayList[0] = c.POSITION_ITEM_ABOVE;
			userHash.Remove("BRV");
			userHash.Add("BRV",bOutArrayList);
		}

		/// <summary>
		/// Marks the default banner as suppressed and passes "CustomBanner" with the list to
		/// RemoveSubsitituteDefaultObjectFromArrayList.
		/// </summary>
		public void SuppressDefaultBanner( Hashtable userHash ) 
		{
			ArrayList bOutArrayList = (ArrayList)userHash["BRV"];
			bOutArrayList[0] = c.POSITION_ITEM_SUPPRESS;
			userHash.Remove("BRV");
			userHash.Add("BRV",bOutArrayList);
			
			RemoveSubsitituteDefaultObjectFromArrayList( "CustomBanner",
														 bOutArrayList,
														 userHash );
		}

		/// <summary>
		/// Clears the banner IDs, keeping the position slot at index 0.
		/// </summary>
		public void RemoveAllBannersFromBannerArrayList( Hashtable userHash ) 
		{
			ArrayList bOutArrayList = (ArrayList)userHash["BRV"];
			if(bOutArrayList.Count > 1) 
			{
				bOutArrayList.RemoveRange(1, bOutArrayList.Count - 1);
			}
			userHash.Remove("BRV");
			userHash.Add("BRV",bOutArrayList);
		}



		/// <summary>
		/// Renders each trailer ID in order with view 2 into responseBodyArrayList; a list with
		/// only the position slot renders nothing.
		/// </summary>
		public void AppendTrailersFromTrailerArrayList(	Hashtable userHash,
														ArrayList responseBodyArrayList ) 
		{
			ArrayList trOutArrayList = (ArrayList)userHash["TRV"];
			if(trOutArrayList.Count < 2) 
			{
				return;
			}
			Item controller = new Item();
			int displayView = 2;
			String groupID = "";
			String trGroup = "";
			for(int i=1; i< trOutArrayList.Count; i++) 
			{
				int IDint = (int)trOutArrayList[i];
				controller.HtmlDisplayItem(	IDint.ToString(),c.DISPLAYforSYLLABUS,0,displayView,
											groupID,trGroup,"","","","","","",userHash,
											responseBodyArrayList );
			}
		}

		/// <summary>
		/// Adds a trailer ID to "TRV" unless an entry from index 1 on already has the same string
		/// form.
		/// </summary>
		public void AddTrailerToTrailerArrayList(	String sItemID,
													Hashtable userHash ) 
		{
			ArrayList trOutArrayList = (ArrayList)userHash["TRV"];
			Boolean bAlreadyIn = false;
			if(trOutArrayList.Count > 1) 
			{
				for(int i=1; i< trOutArrayList.Count; i++) 
				{
					if(((int)trOutArrayList[i]).ToString().Equals(sItemID)) 
					{
						bAlreadyIn = true;
					}
				}
			}
			if(!bAlreadyIn) 
			{
				int IDint = System.Convert.ToInt32(sItemID);
				trOutArrayList.Add(IDint);
				userHash.Remove("TRV");
				userHash.Add("TRV",trOutArrayList);
			}
		}

		/// <summary>
		/// Changes only index 0, the default trailer's position.
		/// </summary>
		public void PositionDefaultTrailerBelow( Hashtable userHash ) 
		{
			ArrayList trOutArrayList = (ArrayList)userHash["TRV"];
			trOutArrayList[0] = c.POSITION_ITEM_BELOW;
			userHash.Remove("TRV");
			userHash.Add("TRV",trOutArrayList);
		}

		public void PositionDefaultTrailerAbove( Hashtable userHash ) 
		{
			ArrayList trOutArrayList = (ArrayList)userHash["TRV"];
			trOutArrayList[0] = c.POSITION_ITEM_ABOVE;
			userHash.Remove("TRV");
			userHash.Add("TRV",trOutArrayList);
		}

		/// <summary>
		/// Marks the default trailer as suppressed and passes "CustomTrailer" with the list to
		/// RemoveSubsitituteDefaultObjectFromArrayList.
		/// </summary>
		public void SuppressDefaultTrailer( Hashtable userHash ) 
		{
			ArrayList trOutArrayList = (ArrayList)userHash["TRV"];
			trOutArrayList[0] = c.POSITION_ITEM_SUPPRESS;
			userHash.Remove("TRV");
			userHash.Add("TRV",trOutArrayList);
			
			RemoveSubsitituteDefaultObjectFromArrayList( "CustomTrailer",
														 trOutArrayList,
														 userHash );
		}

		/// <summary>
		/// Clears the trailer IDs while keeping the position at index 0.
		/// </summary>
		public void RemoveAllTrailersFromTrailerArrayList( Hashtable userHash ) 
		{
			ArrayList trOutArrayList = (ArrayList)userHash["TRV"];
			if(trOutArrayList.Count > 1) 
			{
				trOutArrayList.RemoveRange(1, trOutArrayList.Count - 1);
			}
			userHash.Remove("TRV");
			userHash.Add("TRV",trOutArrayList);
		}




		/// <summary>
		/// Renders the left-sidebar IDs from "LSV" in order like the other Append methods, but
		/// passes view 3 instead of 2 to HtmlDisplayItem.
		/// </summary>
		public void AppendLeftSidebarsFromLeftSidebarArrayList(	Hashtable userHash,
																ArrayList responseBodyArrayList ) 
		{
			ArrayList lsOutArrayList = (ArrayList)userHash["LSV"];
			if(lsOutArrayList.Count < 2) 
			{
				return;
			}
			Item controller = new Item();
			int displayView = 3;
			String groupID = "";
			String lsGroup = "";
			for(int i=1; i< lsOutArrayList.Count; i++) 
			{
				int IDint = (int)lsOutArrayList[i];
				controller.HtmlDisplayItem(	IDint.ToString(),c.DISPLAYforSYLLABUS,0,displayView,
											groupID,lsGroup,"","","","","","",userHash,
											responseBodyArrayList );
			}
		}
	}
}
