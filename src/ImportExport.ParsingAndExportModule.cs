/*
 * Reads text from web addresses and the serf.cfg file, cuts fields out of fixed-column or
 * delimited import records, and writes modules, pools, items and diagnoses out as labelled text
 * lines for export. exportModule drives the export. It checks that the caller may export the
 * module, then works outward in stages, and each export method returns the IDs the next stage
 * needs: module rows yield pool IDs, pool rows yield item IDs, and items yield diagnosis
 * references. Every stage appends to one shared list of file lines, with a lone carriage-return
 * line between blocks. Each stage deduplicates the IDs it collects, so each pool, item and
 * diagnosis is written once. Parsing and configuration problems are mostly reported by appending
 * HTML text to the response list.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Net;
using System.Web;
namespace Serf
{
	public partial class ImportExport : Utility
	{
		/// <summary>
		/// First attempts to open the indicated web address using WebClient, and returns false if it fails.  If it succeeds, it transfers the contents of the file into receiveArrayList, and then returns true.
		/// </summary>
		public bool getFileFromSocketIntoArrayList(bool bJustCheckIfFileExists, string sURL, ArrayList receiveArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// i counts the bytes read since the last stored line, including carriage returns that
			// are dropped.
			int i = 0;
			int iChar = 0;
			bool isEOF = false;
			int n;
			string s = "";
			try
			{
				// Any failure here or while reading, such as an unreachable URL or a missing file,
				// ends in the catch below and returns false. A server path or file: address is not a
				// web address, and is not read.
				if(new Uri(sURL).IsFile)
				{
					return false;
				}
				// OpenRead succeeds only if the address answers. In check-only mode the stream is
				// opened, one byte is read and it is closed, and no content is stored.
				WebClient myClient = new WebClient();
				Stream ReceiveStream = myClient.OpenRead(sURL);
				if(!bJustCheckIfFileExists)
				{
					// Bytes become chars one at a time, so each byte of a multi-byte encoding
					// becomes its own char. A newline stores the line built so far, carriage
					// returns are dropped, and a long line is also cut every 256 bytes: a 600-byte
					// line with no newline is stored as entries of 256, 256 and 88 chars.
					while(!isEOF)
					{
						iChar++;
						i++;
						n = ReceiveStream.ReadByte();
						if(n == -1)
						{
							isEOF = true;
						}
						else if(n == '\n')
						{
							receiveArrayList.Add(s);
							s = "";
							i = 0;
						}
						else if(n != '\r')
						{
							s += (char)n;
						}
						// i is reset at each stored line, so the cut applies per line. Because
						// carriage returns count toward i, a line ending in CRLF can be cut one
						// char short of 256.
						if(isEOF == false && i == 256)
						{
							receiveArrayList.Add(s);
							s = "";
							i = 0;
						}
					}
					// Keeps a final line that had no trailing newline.
					if(s != "")
					{
						receiveArrayList.Add(s);
					}
				}
				// Once the address has opened, both modes reach the return true below, whatever
				// the first byte read was.
				int result = -1;
				if(bJustCheckIfFileExists)
				{
					result = ReceiveStream.ReadByte();
				}
				ReceiveStream.Close();
				if(result != -1 && !bJustCheckIfFileExists)
				{
					return false;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Uses the same three-call frame sequence that readCfgFileIntoHash uses for its syntax
		/// errors, so import errors appear in the response page in the same frame.
		/// </summary>
		public void appendImportError(string sError, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sError,true,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
		}

		/// <summary>
		/// Parses serf.cfg in c.sSerfDirectory into cfgHash, one key=value pair per line. A missing
		/// file is logged to the monitor table and returns early, which leaves cfgHash exactly as
		/// the caller filled it.
		/// </summary>
		public void readCfgFileIntoHash(Hashtable cfgHash, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string stringBeingParsed = "";
			string cfgBuffer = "";
			string cfgValue = "";
			string fileName = c.sSerfDirectory + "serf.cfg";
			StreamReader srSerfCfg = null;
			bool bEof = false;
			try
			{
				srSerfCfg = new StreamReader(fileName);
			}
			catch (FileNotFoundException fnf)
			{
				// Complain, then use the default values
				string cfgMessage = "Could not open serf.cfg file; using defaults...";
				AppendToSerfMonitorTable(cfgMessage);
				cfgMessage = fnf.ToString();
				AppendToSerfMonitorTable(cfgMessage);
				return;
			}
			int c1 = 0;
			while(!bEof)
			{
				// A read error is logged and treated as end of file, so the lines parsed so far
				// are kept.
				try { c1 = srSerfCfg.Read(); }
				catch (IOException e) 
				{
					c1 = -1; 
					string eString = e.ToString();
					AppendToSerfMonitorTable(eString);
				}
				// End of file is turned into a newline, so the last line is processed even without
				// a trailing line break.
				if(c1 == -1)
				{
					bEof = true;
					c1 = '\n';
				}
				// Both \r and \n end a line, so a CRLF pair also produces an empty line, which the
				// skip test below ignores.
				if(c1 == '\r' || c1 == '\n') 
				{
					// Lines starting with ; or [ are skipped. Bracketed lines do not qualify the
					// keys after them, so the same key under two headers ends up as one entry.
					if(stringBeingParsed.StartsWith(";") || 
					   stringBeingParsed.StartsWith("[") ||
					   stringBeingParsed.StartsWith("\r") ||
					   stringBeingParsed.StartsWith("\n") ||
					   stringBeingParsed.CompareTo("") == 0)
					{
						// Just skipping the comment and empty lines
					}
					else
					{
						// Only the first = splits, and neither side is trimmed: 'Port = 80' gives
						// key 'Port ' and value ' 80', while 'a=b=c' gives key 'a' and value
						// 'b=c'.
						int eqIndex = stringBeingParsed.IndexOf("=");
						if(eqIndex == -1)
						{
							// A line without = is reported in the response page and skipped, and
							// parsing goes on.
							string errorMessage = "Syntax error in serf.cfg file: " + stringBeingParsed;
							BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
							AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,errorMessage,true,responseBodyArrayList);
							ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
						}
						else
						{
							cfgBuffer = stringBeingParsed.Substring(0,eqIndex);
							cfgValue = stringBeingParsed.Substring(eqIndex+1);
							// Removing the key first lets a later line override an earlier one,
							// instead of Hashtable.Add throwing on a duplicate key.
							cfgHash.Remove((object)cfgBuffer);
							cfgHash.Add((object)cfgBuffer,(object)cfgValue);
						}
					}
					stringBeingParsed = "";
				}
				else 
				{
					stringBeingParsed += (char)c1;
				}
			}	// End of while(bEof)
			try { srSerfCfg.Close(); }
			catch (IOException e) 
			{
				string eString = e.ToString();
				AppendToSerfMonitorTable(eString);
			}
		}


		/// <summary>
		/// Cuts one field out of an import record in stages: column window, then field number by
		/// breaker, then terminator, then hyphen removal, then trim. Columns are 1-based and
		/// inclusive, and 0 or less means no limit. Any failed stage writes a message plus the
		/// record to the response and returns null, so callers must check for null.
		/// </summary>
		public string parseFieldForImport(string sSource, int iStartColumn, int iStopColumn, int iFieldNumber, string sBreaker, string sTerminator, bool bRemoveHyphens, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string s = null;
			string t = sSource;
			if(iStartColumn > 0)
			{
				if(iStartColumn > sSource.Length)
				{
					s = "The start column is greater than the source length for the record:";
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,true,responseBodyArrayList);
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sSource,true,responseBodyArrayList);
					return null;
				}
				// Start column 3 on 'ABCDEFG' gives 'CDEFG'. This is replaced below when a stop
				// column is also given.
				t = sSource.Substring(iStartColumn-1);
			}
			if(iStopColumn > 0)
			{
				if(iStopColumn > sSource.Length)
				{
					s = "The stop column is greater than the source length for the record:";
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,true,responseBodyArrayList);
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sSource,true,responseBodyArrayList);
					return null;
				}
				// With a stop column, the start must also be below the full record length and not
				// after the stop.
				if(iStartColumn >= sSource.Length || iStartColumn > iStopColumn)
				{
					s = "The start column is not less than the stop column for the record:";
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,true,responseBodyArrayList);
					AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sSource,true,responseBodyArrayList);
					return null;
				}
				// A start of 0 counts as column 1. Example: start 3 and stop 7 on 'ABCDEFGHIJ' is
				// Substring(2,5), which is 'CDEFG', columns 3 through 7.
				t = sSource.Substring(Math.Max(iStartColumn,1)-1,iStopColumn-(Math.Max(iStartColumn,1)-1));
			}
			if(iFieldNumber > 1)
			{
				// Skips iFieldNumber-1 breakers, each time dropping the text through the breaker:
				// field 3 of 'a,b,c' with ',' becomes 'b,c' and then 'c'. Field numbers of 1 or
				// less leave the text as it is.
				for(int i=1;i<iFieldNumber;i++)
				{
					int breakerPos = t.IndexOf(sBreaker);
					if(breakerPos == -1)
					{
						s = "The break character could not be found for skipping field " + i + " in the record:";
						AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,true,responseBodyArrayList);
						AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,t,true,responseBodyArrayList);
						return null;
					}
					t = t.Substring(breakerPos+sBreaker.Length);
				}
			}
			if(sTerminator != "")
			{
				// Only the first terminator counts. If there is none, the rest of the field is
				// kept.
				int terminatorPos = t.IndexOf(sTerminator);
				if(terminatorPos != -1)
				{
					t = t.Substring(0,terminatorPos);
				}
			}
			if(bRemoveHyphens)
			{
				bool bNoMoreHyphens = false;
				// Removes every hyphen, so '555-12-34' becomes '5551234'.
				while(!bNoMoreHyphens)
				{
					int k = t.IndexOf("-");
					if(k == -1)
					{
						bNoMoreHyphens = true;
					}
					else
					{
						string beforeHyphen = t.Substring(0,k);
						string afterHyphen = t.Substring(k+1);
						t = beforeHyphen + afterHyphen;
					}
				}
			}
			// Trimming comes last, so spaces inside the column window or just before the
			// terminator are dropped.
			return t.Trim();
		}

		/// <summary>
		/// Bounds are inclusive: with 1 and 10, '10' returns false and '11' returns true.
		/// Convert.ToInt32 throws on text that is not an integer or is outside int range, and
		/// treats null as 0.
		/// </summary>
		public bool numericValueOfStringExceedsBounds(string sString, int iLowBound, int iHighBound)
		{
			int i = Convert.ToInt32(sString);
			if(i < iLowBound)
			{
				return true;
			}
			if(i > iHighBound)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// 	Gathers and writes all the indicated module, and all the pools and test items the module includes, into the ArrayList passed in argument 2.  
		/// </summary>
		/// <remarks>
		/// 	Returns an ArrayList containing all the sub-module IDs exported as consequence of this process.
		/// </remarks>
		public ArrayList exportModuleIntoArrayList(string sModuleIDtoExport, ArrayList writeArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Declare arraylists corresponding to the data columns of pools
			ArrayList Section = new ArrayList();
			ArrayList Weight = new ArrayList();
			ArrayList OwnerID = new ArrayList();
			ArrayList Title = new ArrayList();
			ArrayList Foreward = new ArrayList();
			ArrayList Afterward = new ArrayList();
			ArrayList PoolID = new ArrayList();
			ArrayList Generation = new ArrayList();
			ArrayList Length = new ArrayList();
			ArrayList Competency = new ArrayList();
			ArrayList Criterion = new ArrayList();
			ArrayList Origin = new ArrayList();
			ArrayList Scoring = new ArrayList();
			ArrayList FeedbackMode = new ArrayList();
			ArrayList Retries = new ArrayList();
			ArrayList Format = new ArrayList();
			ArrayList Triggering = new ArrayList();
			ArrayList Mode = new ArrayList();
			ArrayList DelayDays = new ArrayList();
			ArrayList AheadDays = new ArrayList();
			ArrayList TimeLimit = new ArrayList();
			ArrayList FailedLink = new ArrayList();
			ArrayList PassedLink = new ArrayList();
			ArrayList Reviewing = new ArrayList();
			ArrayList Skipping = new ArrayList();
			ArrayList Changing = new ArrayList();

			// The lists are parallel: index i in each list holds one column of the same module
			// row. The casts below assume the collector stored ints for numeric columns and
			// strings or null for text columns.
			Item it = new Item();
			// the following method reads the ModuleMap, and puts all the data for each pool being included in
			// this module into the ArrayLists
			it.collectExamEntriesIntoArrayLists(sModuleIDtoExport,Section,Weight,OwnerID,Title,Foreward,Afterward,PoolID,Generation,Length,Competency,Criterion,Origin,Scoring,FeedbackMode,Retries,Format,Triggering,Mode,DelayDays,AheadDays,TimeLimit,FailedLink,PassedLink,Reviewing,Skipping,Changing,userHash,responseBodyArrayList);	

			// Create the string to be written
			string s = "";
			int iSection = 0;
			int iModule = 0;
			Exam e = new Exam();
			int iModuleType = GetModuleType(sModuleIDtoExport,userHash,responseBodyArrayList);
			ArrayList includedPools = new ArrayList();

			// The header line names the module and its type. The title follows, then a column
			// count for the row blocks.
			string str = "Serf Exported Module ID=" + sModuleIDtoExport + " Type=" + iModuleType + "\r";
			writeArrayList.Add(str);
			writeArrayList.Add("\r");
			string moduleTitle = GetModuleTitle(sModuleIDtoExport,userHash,responseBodyArrayList);
			s = "       Title: ";
			str = ConvertHtmlHexCodesToChars(moduleTitle,false);
			AppendHtmlStringForExport(str,s,writeArrayList,userHash);

			// 27 is the number of labelled lines in each row block below, from ModuleID through
			// Changing.
			str = "     Columns: " + 27 + "\r";
			writeArrayList.Add(str);
			writeArrayList.Add("\r");
			int iTemp = -1;
			// Every label is padded to the width of 'FeedbackMode: ', and each row block ends with
			// a lone carriage-return line.
			for(int i=0;i<Section.Count;i++)
			{
				str = "    ModuleID: " + sModuleIDtoExport;
				// The same HTML text helper used for the response page writes into the export list
				// here, so these lines get whatever formatting that helper applies.
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				iTemp = (int)Section[i];
				str = "     Section: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				iSection = iTemp;

				iTemp = (int)Weight[i];
				str = "      Weight: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)OwnerID[i];
				str = "     OwnerID: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				str = (string)Title[i];
				if(str!=null){ str = str.Trim(); }else{ str = "";}
				s = "       Title: ";
				str = ConvertHtmlHexCodesToChars(str,false);
				AppendHtmlStringForExport(str,s,writeArrayList,userHash);

				str = (string)Foreward[i];
				if(str!=null){ str = str.Trim(); }else{ str = "";}
				s = "    Foreward: ";
				// A value that starts with the 8-character marker '~~file~~' has the marker
				// stripped, and the remainder goes to AppendHtmlLongStringForExport instead of the
				// plain string helper.
				if(str.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(str.Substring(8),s,userHash,writeArrayList);
				}
				else
				{
					AppendHtmlStringForExport(str,s,writeArrayList,userHash);
				}

				str = (string)Afterward[i];
				if(str!=null){ str = str.Trim(); }else{ str = "";}
				s = "   Afterward: ";
				if(str.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(str.Substring(8),s,userHash,writeArrayList);
				}
				else
				{
					AppendHtmlStringForExport(str,s,writeArrayList,userHash);
				}

				iTemp = (int)PoolID[i];
				str = "      PoolID: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				// iModule keeps this row's PoolID for the collection step at the end of the row.
				iModule = iTemp;

				iTemp = (int)Generation[i];
				str = "  Generation: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Length[i];
				str = "      Length: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Competency[i];
				str = "  Competency: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Criterion[i];
				str = "   Criterion: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Origin[i];
				str = "      Origin: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Scoring[i];
				str = "     Scoring: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)FeedbackMode[i];
				str = "FeedbackMode: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Retries[i];
				str = "     Retries: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Format[i];
				str = "      Format: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Triggering[i];
				str = "  Triggering: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Mode[i];
				str = "        Mode: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)DelayDays[i];
				str = "   DelayDays: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)AheadDays[i];
				str = "   AheadDays: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)TimeLimit[i];
				str = "   TimeLimit: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				str = (string)FailedLink[i];
				if(str!=null){ str = str.Trim(); }else{ str = "";}
				s = "  FailedLink: ";
				if(str.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(str.Substring(8),s,userHash,writeArrayList);
				}
				else
				{
					AppendHtmlStringForExport(str,s,writeArrayList,userHash);
				}

				str = (string)PassedLink[i];
				if(str!=null){ str = str.Trim(); }else{ str = "";}
				s = "  PassedLink: ";
				if(str.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(str.Substring(8),s,userHash,writeArrayList);
				}
				else
				{
					AppendHtmlStringForExport(str,s,writeArrayList,userHash);
				}

				iTemp = (int)Reviewing[i];
				str = "   Reviewing: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Skipping[i];
				str = "    Skipping: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)Changing[i];
				str = "    Changing: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				writeArrayList.Add("\r");
				// Only rows with a Section above 1 contribute their PoolID, each kept once.
				// exportModule exports the returned strings as pools.
				if(iSection>1)
				{
					s = "" + iModule;
					AddStringToArrayListIfItIsNotInThereAlready(s,includedPools);
				}
			}
			// At this point, includedPools will contain the IDs of all
			// the sub-modules exported as a result of the command.
			return includedPools;
		}


		/// <summary>
		/// 	Gathers and writes all the indicated pool, and all the test items the pool includes, into the ArrayList passed in argument 2. Returns an ArrayList containing all the item IDs included in the export of the pool.
		/// </summary>
		/// <remarks>
		/// 	Returns an ArrayList containing all the item IDs exported as consequence of this process.
		/// </remarks>
		public ArrayList exportPoolIntoArrayList(string sPoolIDtoExport, ArrayList writeArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string s = "";
			int iTemp = 0;
			ArrayList includedItems = new ArrayList();

			// Header, title and column count are written before the ID is checked, so a
			// non-numeric ID or a failed query still leaves those lines, with no rows after them.
			string str = "Serf Exported Pool ID=" + sPoolIDtoExport + "\r";
			writeArrayList.Add(str);
			writeArrayList.Add("\r");
			string poolTitle = GetPoolTitle(sPoolIDtoExport,userHash,responseBodyArrayList);
			str = poolTitle;
			s = "     Title: ";
			str = ConvertHtmlHexCodesToChars(str,false);
			AppendHtmlStringForExport(str,s,writeArrayList,userHash);

			// 6 matches the labelled lines per row: PoolID, ItemID, Position, Weight, TimeLimit
			// and CommentBox.
			str = "   Columns: " + 6 + "\r";
			writeArrayList.Add(str);
			writeArrayList.Add("\r");
			iTemp = -1;

			int iPoolIDtoExport;
			// Parsing to int keeps the ID numeric before it is joined into the SQL text.
			if(!int.TryParse(sPoolIDtoExport, out iPoolIDtoExport))
			{
				return includedItems;
			}
			// Rows come out in Position order, so the returned item IDs follow pool order.
			string sql = "Select * from Pools where PoolID = " + iPoolIDtoExport + " order by Position";
			SqlDataReader myReader = SubmitSqlExecuteReader(sql,true,userHash);
			if(myReader == null)
			{
				return includedItems;
			}
			while(myReader.Read())
			{
				iTemp = (int)myReader["PoolID"];
				str = "    PoolID: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				iTemp = (int)myReader["ItemID"];
				str = "    ItemID: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				int iItemIdInexportedPool = iTemp;

				iTemp = (int)myReader["Position"];
				str = "  Position: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)myReader["Weight"];
				str = "    Weight: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				iTemp = (int)myReader["TimeLimit"];
				str = " TimeLimit: " + iTemp;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);

				// CommentBox is read as a 16-bit value and written through the string export
				// helper, unlike the other columns.
				iTemp = (Int16)myReader["CommentBox"];
				str = "" + iTemp;
				s = "CommentBox: ";
				AppendHtmlStringForExport(str,s,writeArrayList,userHash);

				writeArrayList.Add("\r");
				str = "" + iItemIdInexportedPool;
				// Each item ID is kept once, even if the pool lists it at several positions.
				AddStringToArrayListIfItIsNotInThereAlready(str,includedItems);
			}
			myReader.Close();
			return includedItems;

		}
		

		/// <summary>
		/// 	Gathers and writes all the indicated item into the ArrayList passed in argument 3. Returns an ArrayList containing all the external href feedback associated with this item, if it is a link.
		/// </summary>
		/// <remarks>
		/// 	Returns an ArrayList containing all the external href feedback associated with this item, if it is a link.
		/// </remarks>
		public ArrayList exportItemIntoArrayList(string sItemIDtoExport, string sItemType, ArrayList writeArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList externalHrefsFound = new ArrayList();
			ArrayList Paramx = new ArrayList();
			ArrayList Text = new ArrayList();
			ArrayList Shuffle = new ArrayList();
			ArrayList Feedback = new ArrayList();
			ArrayList NewText = new ArrayList();
			ArrayList Wrongback = new ArrayList();
			Item it = new Item();

			// Fills the parallel lists with one index per item entry. Text, Feedback and Wrongback
			// must be non-null strings for the StartsWith checks below.
			it.collectItemEntriesIntoArrayLists(sItemIDtoExport,Paramx,Text,NewText,Shuffle,Feedback,Wrongback, userHash, responseBodyArrayList);	

			string str = "Serf Exported Item Type=" + sItemType + " ID=" + sItemIDtoExport + "\r";
			writeArrayList.Add(str);
			writeArrayList.Add("\r");
			string itemTitle = GetItemTitle(sItemIDtoExport,userHash,responseBodyArrayList);
			string s = "    Title: ";
			str = ConvertHtmlHexCodesToChars(itemTitle,false);
			AppendHtmlStringForExport(str,s,writeArrayList,userHash);

			// 7 matches the labelled lines per entry: ItemID, Parameter, Text, Position, Shuffle,
			// Feedback and Wrongback.
			str = "  Columns: " + 7 + "\r";
			writeArrayList.Add(str);
			writeArrayList.Add("\r");
			s = "";
			for(int i=0;i<Paramx.Count;i++)
			{
				int iParamx = (int)Paramx[i];
				int iShuffle = (int)Shuffle[i];
				string sText = (string)Text[i];
				string sFeedback = (string)Feedback[i];
				string sWrongback = (string)Wrongback[i];

				str = "   ItemID: " + sItemIDtoExport;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				str = "Parameter: " + iParamx;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				s = "     Text: ";
				if(sText.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(sText.Substring(8),s,userHash,writeArrayList);
				}
				else
				{
					AppendHtmlStringForExport(sText,s,writeArrayList,userHash);
				}
				// Position is not read from storage. It is the 1-based index of the entry in
				// collection order.
				str = " Position: " + (i+1);
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				str = "  Shuffle: " + iShuffle;
				AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,writeArrayList);
				s = " Feedback: ";
				if(sFeedback.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(sFeedback.Substring(8),s,userHash,writeArrayList);
				}
				else
				{
					AppendHtmlStringForExport(sFeedback,s,writeArrayList,userHash);
				}
				s = "Wrongback: ";
				if(sWrongback.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(sWrongback.Substring(8),s,userHash,writeArrayList);
				}
				else
				{
					AppendHtmlStringForExport(sWrongback,s,writeArrayList,userHash);
				}
				writeArrayList.Add("\r");
				// Entries with parameter 43 hand back their raw Feedback, with any marker still
				// included. exportModule treats these strings as diagnosis IDs.
				if(iParamx == 43)
				{
					externalHrefsFound.Add(sFeedback);
				}
			}
			return externalHrefsFound;
		}
			

		/// <summary>
		/// 	Gathers and writes all the indicated diagnosis into the ArrayList passed in argument 2.
		/// </summary>
		public void exportDiagnosisIntoArrayList(string sDiagnosisIDtoExport, ArrayList writeArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// These defaults stay if the ID is not numeric or no row is found, so a block of zeros
			// and empty strings is still written.
			int DiagnosisID = 0;
			int OwnerID = 0;
			string TimeCreated = "";
			int TriggerWeight = 0;
			Int16 DisplayTitle = 0;
			Int16 DisplayBorder = 0;
			Int16 Formatting = 0;
			string Title = "";
			string Feedback = "";

			string sql = "";
			string s = "";
			SqlDataReader myReader = null;
			int iDiagnosisIDtoExport;
			if(int.TryParse(sDiagnosisIDtoExport, out iDiagnosisIDtoExport))
			{
				sql = "Select * from Diagnoses where DiagnosisID = " + iDiagnosisIDtoExport;
				myReader = SubmitSqlExecuteReader(sql,true,userHash);
			}
			if(myReader != null)
			{
				// Only the first matching row is read.
				if(myReader.Read())
				{
					DiagnosisID = (int)myReader["DiagnosisID"];
					OwnerID = (int)myReader["OwnerID"];
					TimeCreated = (string)myReader["TimeCreated"];
					if(TimeCreated != null){ TimeCreated = TimeCreated.Trim(); }else{ TimeCreated = "";}
					TriggerWeight = (int)myReader["TriggerWeight"];
					DisplayTitle = (Int16)myReader["DisplayTitle"];
					DisplayBorder = (Int16)myReader["DisplayBorder"];
					Formatting = (Int16)myReader["Formatting"];
					Title = (string)myReader["Title"];
					if(Title != null){ Title = Title.Trim(); }else{ Title = "";}
					Feedback = (string)myReader["Feedback"];
					if(Feedback != null){ Feedback = Feedback.Trim(); }else{ Feedback = "";}
				}
				myReader.Close();
			}

			// The title is written once in the header and again among the data lines.
			s = "Serf Exported Diagnosis ID=" + sDiagnosisIDtoExport + "\r";
			writeArrayList.Add(s);
			writeArrayList.Add("\r");
			string str = "        Title: ";
			s = ConvertHtmlHexCodesToChars(Title,false);
			AppendHtmlStringForExport(s,str,writeArrayList,userHash);

			// 9 counts the data lines, DiagnosisID through Feedback, with the second Title
			// included.
			s = "      Columns: " + 9 + "\r";
			writeArrayList.Add(s);
			writeArrayList.Add("\r");
			str = "";

			s = "  DiagnosisID: " + DiagnosisID;
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,false,writeArrayList);
			s = "      OwnerID: " + OwnerID;
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,false,writeArrayList);
			s = "  TimeCreated: " + TimeCreated;
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,false,writeArrayList);
			s = "TriggerWeight: " + TriggerWeight;
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,false,writeArrayList);
			s = " DisplayTitle: " + DisplayTitle;
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,false,writeArrayList);
			s = "DisplayBorder: " + DisplayBorder;
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,false,writeArrayList);
			s = "   Formatting: " + Formatting;
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,s,false,writeArrayList);

			str = "        Title: ";
			s = ConvertHtmlHexCodesToChars(Title,false);
			AppendHtmlStringForExport(s,str,writeArrayList,userHash);
			str = "     Feedback: ";
			if(Feedback.StartsWith("~~file~~"))
			{
				AppendHtmlLongStringForExport(Feedback.Substring(8),str,userHash,writeArrayList);
			}
			else
			{
				AppendHtmlStringForExport(Feedback,str,writeArrayList,userHash);
			}

			writeArrayList.Add("\r");
		}



		/// <summary>
		/// 	Validate the exam, and find out what sub-modules are needed. Export them all, one by one, appending the data to an array list. Finally, get ready to send the data back to the client as a file.
		/// </summary>
		public void exportModule(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// userHash must carry ID, Level, Course and HttpRequest with these types, or the casts
			// throw.
			int ownerID = (int)userHash["ID"];
			int level = (int)userHash["Level"];
			int course = (int)userHash["Course"];

			string sql = null;
			string currentOwnerID = "";
			HttpRequest httpReq = (HttpRequest)userHash["HttpRequest"];
			string sModuleIDtoExport = httpReq["ModuleID"];
			// A missing, empty or '0' module ID stops the export with a message.
			if(sModuleIDtoExport == null || sModuleIDtoExport.CompareTo("") == 0 || sModuleIDtoExport.CompareTo("0") == 0)
			{
				AppendHtmlTotalFeedbackMessage("Export Object","You did not choose an exam to export.","You must select an exam on the Export form.","Click your browser's Back button to try again.","",userHash,responseBodyArrayList);
				return;
			}

			// Levels above 2 may only export modules owned by themselves, by a team teacher of
			// their course, or by the course's instructor. Lower levels skip this check.
			if(level>2)
			{
				bool mayNotView = true;
				// are they trying to export another owner's module that is not shared?
				sql = "select ModuleID from ModuleIndex where (OwnerID = " + ownerID + ") or " +
					"OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + course + ") or " +
					"OwnerID in (Select InstructorID from Courses where CourseID = " + course + ")";
				// A failed query ends the request with no message.
				SqlDataReader myReader = SubmitSqlExecuteReader(sql,true,userHash);
				if(myReader == null)
				{
					return;
				}
				while(myReader.Read())
				{
					int iTemp = (int)myReader["ModuleID"];
					currentOwnerID = "" + iTemp;
					// The match compares text, so the requested ID must be written exactly as the
					// integer prints: '12' matches but '012' does not.
					if(currentOwnerID.CompareTo(sModuleIDtoExport) == 0)
					{
						mayNotView = false;
					}
				}
				myReader.Close();
				if(mayNotView)
				{
					AppendHtmlTotalFeedbackMessage("Export Object","Your level of access does not permit you","to export this object.  Please see your","Serf system administrator if you think","you should be permitted to export this object.",userHash,responseBodyArrayList);
					return;
				}
			}

			// Making this a list so no worries about duplication
			ArrayList sTempArrayList  = new ArrayList();
			ArrayList sModulesArrayList  = new ArrayList();
			ArrayList ItemsArrayList  = new ArrayList();
			ArrayList ExportedFileLinesArrayList = new ArrayList();

			int m = 0;
			int n = 0;
			string s = "";
			string anItemToExport = "";
			string sCategory = "";

			ArrayList DiagnosisArrayList = new ArrayList();

			// Export this module indicated
			sTempArrayList = exportModuleIntoArrayList(sModuleIDtoExport,ExportedFileLinesArrayList,userHash,responseBodyArrayList);

			// Collect the pool IDs returned.
			for(n=0;n<sTempArrayList.Count;n++)
			{
				anItemToExport = (string)sTempArrayList[n];
				AddStringToArrayListIfItIsNotInThereAlready(anItemToExport,sModulesArrayList);
			}

			// Export every Pool in the list
			for(n=0;n<sModulesArrayList.Count;n++)
			{
				anItemToExport = (string)sModulesArrayList[n];
				ExportedFileLinesArrayList.Add("\r");
				ArrayList newModules = new ArrayList();
				newModules = exportPoolIntoArrayList(anItemToExport,ExportedFileLinesArrayList,userHash,responseBodyArrayList);
				for(m=0;m<newModules.Count;m++)
				{
					s = (string)newModules[m];
					AddStringToArrayListIfItIsNotInThereAlready(s,ItemsArrayList);
				}
			}

			// Export each item in the list, collecting new ones as that happens
			for(n=0;n<ItemsArrayList.Count;n++)
			{
				anItemToExport = (string)ItemsArrayList[n];
				// The item's category number goes into the item header as its Type.
				int test = GetTestItemCategory(anItemToExport,userHash);
				sCategory = "" + test;
				ExportedFileLinesArrayList.Add("\r");
				ArrayList externalLinksFound = new ArrayList();
				externalLinksFound = exportItemIntoArrayList(anItemToExport,sCategory,ExportedFileLinesArrayList,userHash,responseBodyArrayList);
				for(m=0;m<externalLinksFound.Count;m++)
				{
					s = (string)externalLinksFound[m];
					AddStringToArrayListIfItIsNotInThereAlready(s,DiagnosisArrayList);
				}
			}

			// Export each diagnosis in the list
			for(n=0;n<DiagnosisArrayList.Count;n++)
			{
				anItemToExport = (string)DiagnosisArrayList[n];
				ExportedFileLinesArrayList.Add("\r");
				exportDiagnosisIntoArrayList(anItemToExport,ExportedFileLinesArrayList,userHash,responseBodyArrayList);
			}

			// Hands the collected lines to the closing step, together with the course, the owner
			// and the module ID as an integer under 'ExportedModuleID'.
			concludeExportByWritingOutFileAndConcludingMessage(ExportedFileLinesArrayList,course,ownerID,"ExportedModuleID",Convert.ToInt32(sModuleIDtoExport),userHash,responseBodyArrayList);
		}
	}
}
