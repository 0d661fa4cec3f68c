/*
 * Gathers helpers that share a per-request Hashtable (userHash) carrying the HTTP objects and
 * request data. The syllabus helpers read an ordered list of event IDs from the HttpContext cache,
 * load it through Syllabus when the key is missing, and map between an event ID and its 1-based
 * position. Most methods are database lookups: each builds a SQL statement, passing string IDs
 * through SqlIdLiteral and text through EscapeSqlText, then runs it with SubmitSqlExecuteScalar or
 * SubmitSqlExecuteReader. Each falls back to a default when nothing comes back, and most string
 * results go through ConvertHtmlHexCodesToChars. The remaining methods are text-formatting,
 * sorting and temporary-file helpers.
 */
namespace Serf
{
	using System;
	using System.Collections;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO; //NEEDED FOR file access
	using System.Web.SessionState; //needed for session objects referenced directly

	/// <summary>
	/// Helper methods for session state, syllabus lookups, text formatting
	/// and database lookups.
	/// </summary>
	public partial class Utility
	{
		#region utility methods

		//----------------------------- UTILITY METHODS SECTION


		public void ClearUserHashPreservingSessionVariables(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Every entry to keep is read out before Clear, because nothing survives it.
			// RequestCounter must be present as a boxed long, since unboxing a missing (null)
			// entry throws. The reference-type entries may be missing and then come back as null.
			HttpSessionState tempHttpSession =
				(System.Web.SessionState.HttpSessionState) userHash["HttpSession"];
			HttpResponse tbHttpResponse =
				(System.Web.HttpResponse) userHash["HttpResponse"];
			HttpContext tbHttpContext =
				(System.Web.HttpContext) userHash["HttpContext"];

			ArrayList RequestHashArrayList = (ArrayList) userHash["RHAL"];
	
			string Command = (string) userHash["Command"];
			string URL = (string) userHash["URL"];

			// -1 stands for absent, so a PortalID that is missing or stored as -1 is left out when
			// the hash is rebuilt below; the same holds for PortalCourseID.
			int tempPortalID = -1;
			if (userHash.ContainsKey("PortalID"))
			{
				tempPortalID = (int) userHash["PortalID"];
			}
			int tempPortalCourseID = -1;
			if (userHash.ContainsKey("PortalCourseID"))
			{
				tempPortalCourseID = (int) userHash["PortalCourseID"];
			}
			

			long tempRequestCounter = (long) userHash["RequestCounter"];
			HttpRequest tbHttpRequest =
				(System.Web.HttpRequest) userHash["HttpRequest"];

			JavaDate tempSessionBeginTime = (JavaDate) userHash["SessionBeginTime"];

			// Everything not saved above is dropped here, and the Add calls below cannot collide
			// because the table is now empty.
			userHash.Clear();

			userHash.Add("HttpSession", tempHttpSession);
			userHash.Add("HttpRequest", tbHttpRequest);
			userHash.Add("HttpResponse", tbHttpResponse);
			userHash.Add("HttpContext", tbHttpContext);

			// RBAL is not carried over from the old hash; the caller's responseBodyArrayList takes
			// its place, while RHAL keeps the saved request list.
			userHash.Add("RBAL", responseBodyArrayList);
			userHash.Add("RHAL", RequestHashArrayList);

			userHash.Add("Command", Command);
			userHash.Add("URL", URL);

			userHash.Add("SessionBeginTime", tempSessionBeginTime);
			userHash.Add("RequestCounter", tempRequestCounter);
			if (tempPortalID != -1)
			{
				userHash.Add("PortalID", tempPortalID);
			}
			if (tempPortalCourseID != -1)
			{
				userHash.Add("PortalCourseID", tempPortalCourseID);
			}

		}

		/// <summary>
		/// Linear scan that compares each element as a boxed int. It returns on the first match and
		/// gives false for an empty list. Any element that is not a boxed int makes the cast throw
		/// InvalidCastException.
		/// </summary>
		public  bool IsIntInIntArrayList (int iValue, ArrayList ArrayList)
		{

			int iCompare = -1;
			
			for (int i=0; i < ArrayList.Count; i++)
			{
				iCompare = (int) ArrayList[i];

				if (iCompare == iValue) return true;
			
			}//END FOR
			
			return false;
		}

		public int WhatSyllabusPositionIsThisEventID(int intSyllabusID, int intEventID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpContext tbHttpContext =
				(System.Web.HttpContext) userHash["HttpContext"];




			// -1 means no syllabus and is answered before the cache is touched.
			if (intSyllabusID == -1)
			{
				return -1;
			}

			ArrayList syllabusEventIdArrayList = null;

			Syllabus syllabus = new Syllabus();

			// The cache key is "Syllabus" + ID + "EventEventIDArrayList", e.g.
			// "Syllabus7EventEventIDArrayList" for syllabus 7; whatEventIDIsThisPositionOnSyllabus
			// reads the same key.
			if (tbHttpContext.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"] != null)
			{
				syllabusEventIdArrayList =
					(System.Collections.ArrayList) tbHttpContext.Cache["Syllabus" + intSyllabusID +
					"EventEventIDArrayList"];
			}
			else
			{
				// On a cache miss the list is loaded through Syllabus and the key is read again,
				// so the loop below depends on that load leaving a list under this key.
				syllabus.loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);

				syllabusEventIdArrayList =
					(System.Collections.ArrayList) tbHttpContext.Cache["Syllabus" + intSyllabusID +
					"EventEventIDArrayList"];
			}


			// Positions are 1-based: with a cached list [14, 9, 30], event 9 is found at index 1
			// and reported as 2. An event that is not in the list gives -1.
			for (int i = 0; i < syllabusEventIdArrayList.Count; i++)
			{
				int tmpEventID = (int) syllabusEventIdArrayList[i];
				int syllabusPosition = i + 1;

				if (tmpEventID == intEventID)
				{
					return syllabusPosition;
				}
			}

			return -1;

		}//END METHOD WhatSyllabusPositionIsThisEventID

		/// <summary>
		/// Inverse of WhatSyllabusPositionIsThisEventID, working over the same cached list with the
		/// same load-on-miss step.
		/// </summary>
		public int whatEventIDIsThisPositionOnSyllabus(int intSyllabusID, int iPosition,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpContext tbHttpContext =
				(System.Web.HttpContext) userHash["HttpContext"];


			int iReturn = -1;

			Syllabus syllabus = new Syllabus();

			ArrayList syllabusEventIdArrayList = null;


			if (tbHttpContext.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"] != null)
			{
				syllabusEventIdArrayList =
					(System.Collections.ArrayList) tbHttpContext.Cache["Syllabus" + intSyllabusID +
					"EventEventIDArrayList"];
			}
			else
			{
				syllabus.loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);

				syllabusEventIdArrayList =
					(System.Collections.ArrayList) tbHttpContext.Cache["Syllabus" + intSyllabusID +
					"EventEventIDArrayList"];
			}

			//0 automatically gives the FIRST module on the syllabus
			if (iPosition == 0 && syllabusEventIdArrayList.Count > 0)
			{
				// Position 0 and position 1 both give the first event. With [14, 9, 30]: 0 gives
				// 14, 1 gives 14 and 3 gives 30, while 4 or -2 fall through to -1. An empty list
				// gives -1 even for position 0.
				iReturn = (int) syllabusEventIdArrayList[0];
			}

				//outside of that, make sure even the user position is even in range and return the item
				//at that position minus 1, of course
			else if ((iPosition >= 1) && (iPosition <= syllabusEventIdArrayList.Count))
			{
				iReturn =  (int) syllabusEventIdArrayList[iPosition - 1];
			}

				//if there's a problem, return -1
			else
			{
				iReturn = -1;
			}


			return iReturn;

		}//END METHOD

		//****************** START NEW NEW NEW METHOD
		public bool CopyFileFromTo(string sSourcePathFilename, string sDestinationPathFilename)
		{
			// FileInfo.CopyTo with overwrite set to true replaces an existing destination. The
			// method returns true or lets the IO exception propagate, so false is never returned.
			FileInfo fiSource = new FileInfo(sSourcePathFilename);

			fiSource.CopyTo(sDestinationPathFilename, true);

			return true;
		}

		//****************** START NEW NEW NEW METHOD
		//****************** START NEW NEW NEW METHOD
		//****************** START NEW NEW NEW METHOD
		public string ConvertTextStringIntoTemporarySerfTextFile(string sSourceString,
			bool bReturnCompleteFilename)
		{
			// iInt numbers the candidate names, so the first pass tries temp1.txt, then temp2.txt
			// and so on until a name is free.
			int iInt = 0;
			bool bDone = false;


			string sFileDirectory = null;

			string sFilename = null;

			string sPathFilename = null;
 			FileStream fs = null;


			// Each pass assumes success, and bDone is set back to false when the name already
			// exists or creating it fails.
			while (!bDone)
			{
				//set default value
				bDone = true;

				iInt++;
		
				sFileDirectory = c.sSerfTextDirectory;
				sFilename = "temp" + iInt + ".txt";
		
				// Directory and file name are joined by plain concatenation, so the directory
				// value must already end with a path separator.
				sPathFilename = sFileDirectory + sFilename;
		
				//need to test for existance of file before deciding what file to create.
				//if our counter has reached an existent file, just keep looping until we
				//search and find one that does not evist
				if (File.Exists(sPathFilename))
				{
					bDone = false;
				}
				else
				{						
					//actually create the file
					try
					{

						// The empty file is created and closed first, then reopened with
						// FileMode.Create as the stream that the text is written to below.
						File.Create(sPathFilename).Close();

						//re-get the file object
						fs = new FileStream(sPathFilename, FileMode.Create);
		
					}
					catch (Exception eReadWriteException)
					{
						//if we couldn't create this file and stream it, log the problem
						//and keep hunting for another file name
						bDone = false;
		
						// After logging, failures other than the two rethrown below let the loop
						// move on to the next number.
						string sLogMessage = eReadWriteException.ToString();
						AppendToSerfMonitorTable(sLogMessage);

						//a missing or unwritable directory will fail for every name, so stop here
						if (eReadWriteException is DirectoryNotFoundException ||
							eReadWriteException is UnauthorizedAccessException)
						{
							throw;
						}
					}
				}
			}//END WHILE LOOP THAT HUNTS FOR AN AVAIL FILE NAME
			



		
			//once we've found a good filename, past here, populate it with our source string
			try
			{
				char tChar;
				
				// Each char is written as a single byte, so the source must hold only characters 0
				// to 255. Convert.ToByte throws OverflowException for anything higher, and only
				// IOException is caught here. For example, "Hi" becomes the two bytes 72 and 105.
				for (int i = 0; i < sSourceString.Length; i++)
				{
					tChar = sSourceString[i];

					fs.WriteByte(Convert.ToByte(tChar));
				}
						
				fs.Close();
			}
			catch (IOException eReadWriteException)
			{		
				//if there's a problem writing to the stream, just log it
				bDone = false;
		
				string sLogMessage = eReadWriteException.ToString();
				AppendToSerfMonitorTable(sLogMessage);
			}

			
			//by the time we've reached here, we've populated a serf text
			//file with whatever source info we decided to dump in.
			if (bReturnCompleteFilename)
			{
				// With a directory ending in a separator, this returns the full path such as
				// <dir>temp3.txt, while the other branch returns only temp3.txt.
				return sPathFilename;
			}
			else
			{
				return sFilename;
			}

		}//END METHOD

		//****************** START NEW NEW NEW METHOD
		//****************** START NEW NEW NEW METHOD
		//****************** START NEW NEW NEW METHOD
		public string FormatAsciiForHtmlAppearance(string sSource, bool bAppendBreaksForLineFeeds,
			bool bReplaceExtraSpacesWithNbsp)
		{
			// The result is built by string concatenation, one character or entity at a time.
			string sReturn = "";
			char cCurrentChar = '\0';
			char cLastChar = '\0';

			bool bInsideHtmlTag = false;

			int iLength = sSource.Length;

			// Sources longer than 10000 characters are returned unchanged, with no spacing or
			// line-break conversion.
			if (iLength > 10000)
			{
				return sSource;
			}


			for (int i = 0; i < iLength; i++)
			{
				//work with the tmp individual stuff
				cCurrentChar = sSource[i];
		



				// Tag state is updated before the checks below, so a '<' already counts as inside
				// a tag and a '>' as outside. Unmatched brackets simply toggle the flag.
				if (cCurrentChar == '<')
				{
					bInsideHtmlTag = true;
				}
				else if (cCurrentChar == '>')
				{
					bInsideHtmlTag = false;
				}
		


				//This is the first step in all cases -- make extra spaces
				//into 1 space a piece, but only if we're dealing with multiple
				//spaces in a row
				//get rid of 2 spaces in a row, but only if we're not in html tag mode
				if ( (cCurrentChar == ' ') && (cLastChar == ' ') &&
					(bReplaceExtraSpacesWithNbsp == true) && (!bInsideHtmlTag))
				{	
					// Only the second and later spaces of a run are replaced, since cLastChar
					// holds the raw previous character: "a   b" (three spaces) becomes "a
					// &nbsp;&nbsp;b".
					sReturn += "&nbsp;";
				}

					//replace tabs with non-breaking spaces
				else if ( (cCurrentChar == '\t') && (bReplaceExtraSpacesWithNbsp == true) )
				{					
					// A tab becomes five &nbsp; entities, whether or not it sits inside a tag.
					sReturn += "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
				}

					//This is the last step in all cases -- simply add each character in question
				else
				{
					sReturn = sReturn + cCurrentChar;
				}


				//NOW,this is strictly sepaate and unrelated, but if we noticed a line feed it might
				//also be time to add a break because that may look good in Internet Explorer.
				if (cCurrentChar == '\n')
				{
					if (bAppendBreaksForLineFeeds && !bInsideHtmlTag)
					{
						// The "<br>" is added after the newline, which is kept, so "x\ny" becomes
						// "x\n<br>y".
						sReturn += "<br>";
					}
				}
	
				cLastChar = cCurrentChar;
		
			}// next i


		return sReturn;

		}//END METHOD


		//********************************* START NEW METHOD
		//********************************* START NEW METHOD
		//********************************* START NEW METHOD
		public void SortArrayListIntoArrayList(ArrayList sourceArrayList,
			ArrayList sortedArrayList)
		{



			// Insertion sort: each source string is placed into sortedArrayList, which the caller
			// passes in and which receives the result. sourceArrayList is not changed, and every
			// element must be a string.
			string sFromSourceArrayList = null;
			string sFromSortedArrayList = null;
			bool bSorting = false;

			int iSortedPosition = 0;




			//pull out the first peg
			if (sourceArrayList.Count == 0)
			{
				// An empty source adds nothing to sortedArrayList.
				return;
			}
			else
			{
				//put the first run-through right into the new list
				sFromSourceArrayList = (string) sourceArrayList[0];
				sortedArrayList.Add(sFromSourceArrayList);
			}


			//ok, at this point we're definitly not an empty set anymore
			for (int i = 1; i < sourceArrayList.Count; i++)
			{

				bSorting = false;
				iSortedPosition = 0;

				sFromSourceArrayList = (string) sourceArrayList[i];



				//now we can compare them
				while (!bSorting)
				{

					// Walks the sorted list from the front and inserts before the first element
					// that compares greater after upper-casing, so the order ignores case and an
					// equal string goes after existing ones. With ["pear", "Apple", "fig"] the
					// list starts as [pear]; Apple goes before PEAR, giving [Apple, pear]; fig is
					// not before APPLE, so it moves on and goes before PEAR, giving [Apple, fig,
					// pear].
					sFromSortedArrayList = (string) sortedArrayList[iSortedPosition];

					if (sFromSourceArrayList.ToUpper().CompareTo(sFromSortedArrayList.ToUpper()) < 0)
					{
						sortedArrayList.Insert(iSortedPosition, sFromSourceArrayList);
						bSorting = true;
					}
					else if (iSortedPosition >= sortedArrayList.Count - 1)
					{
						// Reaching the last element without finding a larger one means the string
						// belongs at the end.
						sortedArrayList.Add(sFromSourceArrayList);
						bSorting = true;
					}
					else
					{
						iSortedPosition++;
					}
				}



			}
		}//END METHOD

		/// <summary>
		/// Builds "Last, First" from the Users row and adds --"SerfName" in quotes when that column
		/// is non-empty, e.g. Doe, Jane--"jd". With no matching row the result is just ", ".
		/// </summary>
		public  string GetUserNameToDisplay(string sUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sFirstName = "";
			string sLastName = "";
			string sSerfName = "";

			string sql = "Select FirstName, LastName, SerfName from Users where UserID = " + SqlIdLiteral(sUserID);

			SqlDataReader sqlReaderObject = SubmitSqlExecuteReader(sql, true, userHash);
			if (sqlReaderObject != null)
			{
				if (sqlReaderObject.Read())
				{
					// A DBNull column reads as null here, so the null checks that follow
					// turn it into an empty string.
					sFirstName = sqlReaderObject["FirstName"] as string;
					if (sFirstName != null)
					{
						sFirstName = sFirstName.Trim();
					}
					else
					{
						sFirstName = "";
					}

					sLastName = sqlReaderObject["LastName"] as string;
					if (sLastName != null)
					{
						sLastName = sLastName.Trim();
					}
					else
					{
						sLastName = "";
					}

					sSerfName = sqlReaderObject["SerfName"] as string;
					if (sSerfName != null)
					{
						sSerfName = sSerfName.Trim();
					}
					else
					{
						sSerfName = "";
					}


				}
				sqlReaderObject.Close();
			}

			string sReturn = sLastName + ", " + sFirstName;

			if ((sSerfName != null) && (sSerfName.CompareTo("") != 0))
			{
				sReturn += "--" + "\"" + sSerfName + "\"";
			}


			// The decode runs once on the whole assembled string, after the separators and quotes
			// are added.
			sReturn = ConvertHtmlHexCodesToChars(sReturn, false);

			return sReturn;
		}//END METHOD

		public string GetSerfNameFromUserID(int intUserID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sSerf = "";

			// The int parameter goes into the statement directly, without SqlIdLiteral, because an
			// int can only print as digits and an optional minus.
			string sql = "Select SerfName from Users where UserID = " + intUserID;

			object oSerfName = SubmitSqlExecuteScalar(sql, userHash);
			if (oSerfName != null)
			{

				// An empty string is returned when SubmitSqlExecuteScalar gives null.
				sSerf = (string) oSerfName;
				sSerf = sSerf.Trim();
			}

			sSerf = ConvertHtmlHexCodesToChars(sSerf, false);

			return sSerf;
		}//END METHOD

		public string GetFirstNameFromUserID(int intUserID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sReturn = "";

			// Same single-column pattern as GetSerfNameFromUserID, reading FirstName instead.
			string sql = "Select FirstName from Users where UserID = " + intUserID;

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);
			if (oReturn != null)
			{
				sReturn = (string) oReturn;
				sReturn = sReturn.Trim();
			}

			sReturn = ConvertHtmlHexCodesToChars(sReturn, false);

			return sReturn;
		}//END METHOD

		public string GetLastNameFromUserID(int intUserID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sReturn = "";

			// Same pattern again, reading LastName.
			string sql = "Select LastName from Users where UserID = " + intUserID;

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);
			if (oReturn != null)
			{
				sReturn = (string) oReturn;
				sReturn = sReturn.Trim();
			}

			sReturn = ConvertHtmlHexCodesToChars(sReturn, false);

			return sReturn;
		}//END METHOD

		public string GetEmailFromUserID(int intUserID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sReturn = "";

			// Same pattern again, reading Email; the address is also passed through
			// ConvertHtmlHexCodesToChars.
			string sql = "Select Email from Users where UserID = " + intUserID;

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);
			if (oReturn != null)
			{
				sReturn = (string) oReturn;
				sReturn = sReturn.Trim();
			}

			sReturn = ConvertHtmlHexCodesToChars(sReturn, false);

			return sReturn;
		}//END METHOD

		public  string GetRosterTitle(string sRosterID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			// The title getters share one pattern: the string ID goes through SqlIdLiteral, a null
			// scalar result leaves "", and a found title is trimmed and then passed to
			// ConvertHtmlHexCodesToChars.
			string sTitle = "";

			// A non-numeric sRosterID becomes NULL in the statement, e.g. "where RosterID = NULL".
			// Under standard SQL comparison that matches no row, so the title stays empty.
			string sql = "Select Title from RosterIndex where RosterID = " + SqlIdLiteral(sRosterID);

			object oTitle = SubmitSqlExecuteScalar(sql, userHash);			
			if (oTitle != null)
			{
				sTitle = (string) oTitle;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD
		public int GetUserTypeOfUserID(int iUserID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iReturn = -1;

			string sql = "select UserType from Users where UserID = " + iUserID;

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				// Unboxing to short requires UserType to come back as a 16-bit value. -1 is
				// returned when no value comes back.
				iReturn = (short) oReturn;
			}

			return iReturn;
		}//END METHOD


		public string GetRosterIDfromTitle(string sRosterTitle,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sReturn = "";

			// The title is quoted as a string literal, with embedded quotes doubled by
			// EscapeSqlText, so O'Neil becomes 'O''Neil'.
			string sql = "Select RosterID from RosterIndex where Title = " +
				"'" + EscapeSqlText(sRosterTitle) + "'" ; 

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				// The RosterID comes back as a boxed int and is turned into its decimal text. An
				// empty string means no roster has that title.
				sReturn = "" + (int) oReturn;
			}

			sReturn = ConvertHtmlHexCodesToChars(sReturn, false);

			return sReturn;
		}//END METHOD

		public  string GetCalendarTitle(string sCalendarID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from CalendarIndex where CalendarID = " + SqlIdLiteral(sCalendarID);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD

		public  string GetDatasetTitle(string sDatasetID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from Datasets where DatasetID = " + SqlIdLiteral(sDatasetID);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD

		public string GetSyllabusTitle(string sSyllabusID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from Syllabi where SyllabusID = " + SqlIdLiteral(sSyllabusID);
			
			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD

		public int GetWeightOfSyllabusEvent(string sEventID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			// 0 is the weight reported when the event has no row.
			int iReturn = 0;

			string sql = "Select Weight from Events where EventID = " + SqlIdLiteral(sEventID);
			
			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				iReturn = (int) oReturn;
			}


			return iReturn;
		}//END METHOD

		public string GetHeadingOfSyllabusEvent(string sEventID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			// Unlike the title getters, the heading is only trimmed and is not passed through
			// ConvertHtmlHexCodesToChars.
			string sReturn = "";

			string sql = "Select Heading from Events where EventID = " + SqlIdLiteral(sEventID);
			
			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sReturn = (string) oReturn;
				sReturn = sReturn.Trim();
			}


			return sReturn;
		}//END METHOD

		public int GetGallerySettingOfSyllabusEvent(string sEventID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			int iReturn = -1;

			string sql = "Select Gallery from Events where EventID = " + SqlIdLiteral(sEventID);
			
			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				// Gallery is unboxed as short, so that column must come back as a 16-bit value; -1
				// means no row.
				iReturn = (short) oReturn;
			}


			return iReturn;
		}//END METHOD

		public int GetSyllabusIDofSyllabusEvent(string sEventID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			// -1 is returned when the event has no row.
			int iReturn = -1;

			string sql = "Select SyllabusID from Events where EventID = " + SqlIdLiteral(sEventID);
			
			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				iReturn = (int) oReturn;
			}


			return iReturn;
		}//END METHOD


		public  string GetStyleTitle(string sStyleID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from StyleIndex where StyleID = " + SqlIdLiteral(sStyleID);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD

		public  string GetTranslationTitle(string sTransID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from TransIndex where TransID = " + SqlIdLiteral(sTransID);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD


		public  string GetForumTitle(string sForumID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from ForumIndex where ForumID = " + SqlIdLiteral(sForumID) ;

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD


		public  string GetForumTopicTitle(string sForumID, string sTopicID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			// Both IDs go through SqlIdLiteral, and only rows with Type = 1 are considered; the
			// scalar call takes the first column of the first row.
			string sql = "Select Title from ForumContents where ForumID = " + SqlIdLiteral(sForumID) +
				" and TopicID = " + SqlIdLiteral(sTopicID) + " and Type = 1" ;

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD


		public  string GetItemTitle(string sItemID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from ItemIndex where ItemID = " + SqlIdLiteral(sItemID) ;
			
			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD

		public int GetItemType(string sItemID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			// 0 is the default when the item has no ItemIndex row.
			int iItemType = 0;

			string sql = "Select Category from ItemIndex where ItemID = " + SqlIdLiteral(sItemID);
			
			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				iItemType = (int) oReturn;
			}


			return iItemType;
		}//END METHOD

		public int GetNumberOfJudgablesForImageMap(string sItemID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			int iReturn = 0;

			// Counts the Items rows for this ItemID whose Parameter is 31 or 32 by reading them
			// one at a time; a null reader gives 0.
			string sql = "Select ItemID from Items where ItemID = " + SqlIdLiteral(sItemID) +
				" and (Parameter = 31 or Parameter = 32)";
			
			SqlDataReader sqlReaderObject = SubmitSqlExecuteReader(sql, true, userHash);
			if (sqlReaderObject != null)
			{
				while (sqlReaderObject.Read())
				{
					iReturn++;
				}
				sqlReaderObject.Close();
			}


			return iReturn;
		}//END METHOD




		public  string GetModuleTitle(string sModuleID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from ModuleIndex where ModuleID = " + SqlIdLiteral(sModuleID);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD

		public int GetModuleType(string sModuleID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			// -1 is the default for a missing module, which GetUpperCaseTypeOfModule and
			// GetLowerCaseTypeOfModule then report as an exam.
			int iModuleType = -1;

			string sql = "Select ModuleType from ModuleIndex where ModuleID = " + SqlIdLiteral(sModuleID);
			
			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				iModuleType = (int) oReturn;
			}


			return iModuleType;
		}//END METHOD


		public int GetInstructorIDofCourse(int iCourseID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// 0 is returned when the course has no row.
			int iInstructorID = 0;

			//make a sql statement and use that to connect to the DB				
			string sql = "";
			sql = "Select InstructorID from Courses where CourseID = " + iCourseID ;

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				iInstructorID = (int) oReturn;
			}

			return iInstructorID;
		}//END METHOD


		public bool DoesModuleAlreadyExistOnSomeSyllabus(string sModuleID, string sSyllabusID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			bool bReturn = false;

			// Compares the module ID text against the Heading column of Events, quoted and escaped
			// as a string. A returned EventID from any syllabus makes the answer true.
			string sql = "Select EventID from Events where Heading = " + "'" + EscapeSqlText(sModuleID) + "'" ;


			object oReturn = SubmitSqlExecuteScalar(sql, userHash);	
			
			if (oReturn != null)
			{
				bReturn = true;
			}

			return bReturn;
		}//END METHOD


		public string GetUpperCaseTypeOfModule(string sModuleID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{

			int iType = GetModuleType(sModuleID, userHash, responseBodyArrayList);

			// Any type not matched below, including -1 for a missing module, keeps the default
			// "Exam".
			string sReturn = "Exam";

			if (iType == c.MODULE_TYPE_STRAND)
			{
				sReturn = "Strand";
			}
			else if (iType == c.MODULE_TYPE_SURVEY)
			{
				sReturn = "Survey";
			}
			else if (iType == c.MODULE_TYPE_DIAGNOSTIC)
			{
				sReturn = "Assessment";
			}

			return sReturn;
		}//END METHOD


		public string GetLowerCaseTypeOfModule(string sModuleID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{

			int iType = GetModuleType(sModuleID, userHash, responseBodyArrayList);

			// Lower-case twin of GetUpperCaseTypeOfModule, with the same default for unmatched
			// types.
			string sReturn = "exam";
			if (iType == c.MODULE_TYPE_STRAND)
			{
				sReturn = "strand";
			}
			else if (iType == c.MODULE_TYPE_SURVEY)
			{
				sReturn = "survey";
			}
			else if (iType == c.MODULE_TYPE_DIAGNOSTIC)
			{
				sReturn = "assessment";
			}

			return sReturn;
		}//END METHOD


		public string GetModuleSectionTitle(string sModuleID, int iSection,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{

			string sTitle = "";

			// The module ID and the section number together pick the Modules row; iSection is an
			// int and goes into the statement directly.
			string sql = "Select Title from Modules where ModuleID = " + SqlIdLiteral(sModuleID) +
				" and Section = " + iSection;

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD

		public string GetPoolTitle(string sPoolID, Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sql = "Select Title from PoolIndex where PoolID = " + SqlIdLiteral(sPoolID);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sTitle = (string) oReturn;
				sTitle = sTitle.Trim();
			}

			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);

			return sTitle;
		}//END METHOD

		public  string GetTextOfElementInItem(string sItemID, string sPosition,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sReturn = "";

			string sql =
				"Select Text from Items where ItemID = " + SqlIdLiteral(sItemID) +
				" and Position = " + SqlIdLiteral(sPosition);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sReturn = (string) oReturn;
				sReturn = sReturn.Trim();
			}


			// Text that starts with the 8-character marker "~~file~~" is replaced by what
			// GetSegmentsFromLongStringIntoString returns for the rest of the string, so
			// "~~file~~512" passes "512".
			if (sReturn.StartsWith("~~file~~"))
			{
				sReturn = GetSegmentsFromLongStringIntoString(sReturn.Substring(8),
					false, userHash, responseBodyArrayList);
			}

			return sReturn;
		}//END METHOD

		public int GetNotchNumberForParameterPosition(string sItemID, string sPosition,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iReturn = 0;

			// Convert.ToInt32 throws FormatException for a non-numeric position, before any query
			// runs.
			int iMyPosition = System.Convert.ToInt32(sPosition);

			//make a sql statement and use that to connect to the DB				
			string sql = "Select Parameter, Position from Items where ItemID = " + SqlIdLiteral(sItemID) +
				" order by Position";

			SqlDataReader sqlReaderObject = SubmitSqlExecuteReader(sql, true, userHash);
			if (sqlReaderObject != null)
			{
				bool bDone = false;

				// Rows arrive in Position order. Each row with Parameter 23 adds one, and counting
				// stops after the first such row at or past the given position. With Parameter-23
				// rows at positions 2, 5 and 9, sPosition "5" gives 2 and "6" gives 3.
				while (sqlReaderObject.Read() && !bDone)
				{
					int iParam = (int) sqlReaderObject["Parameter"];
					int iPos = (int) sqlReaderObject["Position"];

					if (iParam == 23)
					{
						iReturn++;

						if (iPos >= iMyPosition)
						{
							bDone = true;
						}
					}
				}
			
				sqlReaderObject.Close();
			}

			return iReturn;
		}//END METHOD


		public int GetImageMapAreaNumberForParameterPosition(string sItemID, string sPosition,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iReturn = 0;

			int iMyPosition = System.Convert.ToInt32(sPosition);

			//make a sql statement and use that to connect to the DB				
			string sql = "Select Parameter, Position from Items where ItemID = " + SqlIdLiteral(sItemID) +
				" order by Position";

			SqlDataReader sqlReaderObject = SubmitSqlExecuteReader(sql, true, userHash);
			if (sqlReaderObject != null)
			{
				bool bDone = false;

				// Same counting as GetNotchNumberForParameterPosition, but for rows whose
				// Parameter is 31 or 32.
				while (sqlReaderObject.Read() && !bDone)
				{
					int iParam = (int) sqlReaderObject["Parameter"];
					int iPos = (int) sqlReaderObject["Position"];

					if ((iParam == 31) || (iParam == 32))
					{
						iReturn++;

						if (iPos >= iMyPosition)
						{
							bDone = true;
						}
					}
				}
			
				sqlReaderObject.Close();
			}

			return iReturn;
		}//END METHOD

		public void getTestItemParametersIntoHash(string sItemID, Hashtable itemHash,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iCategory = 0;
			int iOwner = 0;

			int iParameter = 0;
			
			string sText = "";

			string sTitle = "";

			int iPosition = 0;
			int iShuffle = 0;
						
			string sFeedback = "";

			//make a sql statement and use that to connect to the DB				
			string sql = "Select * from ItemIndex where ItemID = " + SqlIdLiteral(sItemID);

			// Reads the ItemIndex row. With several rows the last one read wins, and with none the
			// hash gets 0, 0 and "".
			SqlDataReader sqlReaderObject = SubmitSqlExecuteReader(sql, true, userHash);
			if (sqlReaderObject != null)
			{
				while (sqlReaderObject.Read())
				{
					iCategory = (int) sqlReaderObject["Category"];
					iOwner = (int) sqlReaderObject["OwnerID"];
					sTitle = (string) sqlReaderObject["Title"];
					if (sTitle != null)
					{
						sTitle = sTitle.Trim();
					}
					else
					{
						sTitle = "";
					}
				}
			
				sqlReaderObject.Close();
			}

			// Remove before Add lets the hash be filled again on a later call, because
			// Hashtable.Add throws ArgumentException for a key that is already present.
			itemHash.Remove("Type");
			itemHash.Add("Type", iCategory);

			itemHash.Remove("Owner");
			itemHash.Add("Owner", iOwner);

			itemHash.Remove("Title");
			itemHash.Add("Title", sTitle);


			//make a sql statement and use that to connect to the DB				
			sql = "Select * from Items where ItemID = " + SqlIdLiteral(sItemID);

			sqlReaderObject = SubmitSqlExecuteReader(sql, true, userHash);
			if (sqlReaderObject != null)
			{
				while (sqlReaderObject.Read())
				{
					iParameter = (int) sqlReaderObject["Parameter"];
					sText = sqlReaderObject["Text"] as string;
					if (sText != null)
					{
						sText = sText.Trim();
					}
					else
					{
						sText = "";
					}
					iPosition = (int) sqlReaderObject["Position"];
					iShuffle = (int) sqlReaderObject["Shuffle"];
					sFeedback = sqlReaderObject["Feedback"] as string;
					if (sFeedback != null)
					{
						sFeedback = sFeedback.Trim();
					}
					else
					{
						sFeedback = "";
					}


					// Only rows with Parameter 5, 6 or 7 are stored, each under its own key. A
					// later row with the same Parameter replaces the earlier one.
					if (iParameter == 5)
					{
						itemHash.Remove("CorrectAnswer");
						itemHash.Add("CorrectAnswer", sText);
					}
					else if (iParameter == 6)
					{
						itemHash.Remove("TrueFeedback");
						itemHash.Add("TrueFeedback", sText);
					}
					else if (iParameter == 7)
					{
						itemHash.Remove("FalseFeedback");
						itemHash.Add("FalseFeedback", sText);
					}
				}
			
				sqlReaderObject.Close();
			}

		}//END METHOD


		/// <summary>
		/// Builds "Prefix-Suffix-Sect-Term: Title", with null columns read as empty, e.g.
		/// "BIO-101-02-Fall: Biology I". With several matching rows the strings run together; with
		/// none the result is empty.
		/// </summary>
		public string GetCourseNameAndTitle(string sCourseID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sReturn = "";
			string sTemp = "";

			//make a sql statement and use that to connect to the DB				
			string sql = "select * from Courses where ";
			sql = sql + "CourseID = " + SqlIdLiteral(sCourseID);

			SqlDataReader sqlReaderObject = SubmitSqlExecuteReader(sql, true, userHash);

			if (sqlReaderObject != null)
			{

				while (sqlReaderObject.Read())
				{
					sTemp = sqlReaderObject["Prefix"] as string;
					if (sTemp != null)
					{
						sTemp = sTemp.Trim();
					}
					else
					{
						sTemp = "";
					}
					sReturn += sTemp;
					sReturn += "-";
			
					sTemp = sqlReaderObject["Suffix"] as string;
					if (sTemp != null)
					{
						sTemp = sTemp.Trim();
					}
					else
					{
						sTemp = "";
					}
					sReturn += sTemp;
					sReturn += "-";
			
					sTemp = sqlReaderObject["Sect"] as string;
					if (sTemp != null)
					{
						sTemp = sTemp.Trim();
					}
					else
					{
						sTemp = "";
					}
					sReturn += sTemp;
					sReturn += "-";
			
					sTemp = sqlReaderObject["Term"] as string;
					if (sTemp != null)
					{
						sTemp = sTemp.Trim();
					}
					else
					{
						sTemp = "";
					}
					sReturn += sTemp;
					sReturn += ": ";
			
					sTemp = sqlReaderObject["Title"] as string;
					if (sTemp != null)
					{
						sTemp = sTemp.Trim();
					}
					else
					{
						sTemp = "";
					}
					sReturn += sTemp;
				}

				sqlReaderObject.Close();
			}

			sReturn = ConvertHtmlHexCodesToChars(sReturn, false);

			return sReturn;
		}//END METHOD

		//***************** END NEW METHOD
		//***************** END NEW METHOD
		//***************** END NEW METHOD


		public bool doesStringMatch(string sSource, string sMatcher)
		{
			//this compares to see if sMatcher is the same thing as sSource
	
			
			if (sSource.CompareTo(sMatcher) == 0)
			{
				// String.CompareTo compares culture-aware rather than by ordinal. A null sMatcher
				// gives false, while a null sSource throws NullReferenceException.
				return true;
			}
			else
			{
				return false;
			}
			
		}//END METHOD

		public string GetValueFromBackpack(int intUserID, string sVarID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Returns "" when the user has no Backpacks row for that VarID; the content is trimmed
			// but not passed through ConvertHtmlHexCodesToChars.
			string sContent = "";

			string sql = "select Content from Backpacks where UserID = " +
				intUserID + " and VarID = " + SqlIdLiteral(sVarID);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sContent = (string) oReturn;
				sContent = sContent.Trim();
			}

			return sContent;
		}//END METHOD

		//get a varname from variables
		public  string GetVarNameFromVariables(string sVarID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{			
			// Returns the trimmed VarName, or "" when no row matches.
			string sReturn = "";

			string sql = "select VarName from Variables where VarID = " + SqlIdLiteral(sVarID);

			object oReturn = SubmitSqlExecuteScalar(sql, userHash);			
			if (oReturn != null)
			{
				sReturn = (string) oReturn;
				sReturn = sReturn.Trim();
			}

			return sReturn;
		}//END METHOD

		//only lets a plain whole number through into a sql statement
		private string SqlIdLiteral(string sValue)
		{
			// Returns the trimmed text only if it is 1 to 18 characters of digits with at most a
			// leading minus; anything else becomes the SQL keyword NULL. So " 42 " gives "42",
			// "-7" gives "-7", and "-", "4a" or a 19-digit string give NULL. Eighteen digits
			// always fit in a 64-bit integer.
			if (sValue == null)
			{
				return "NULL";
			}

			string sTrimmed = sValue.Trim();

			if (sTrimmed.Length == 0 || sTrimmed.Length > 18)
			{
				return "NULL";
			}

			for (int i = 0; i < sTrimmed.Length; i++)
			{
				char cDigit = sTrimmed[i];

				bool bLeadingMinus = (i == 0) && (cDigit == '-') && (sTrimmed.Length > 1);

				if (((cDigit < '0') || (cDigit > '9')) && !bLeadingMinus)
				{
					return "NULL";
				}
			}

			return sTrimmed;
		}//END METHOD

		//doubles single quotes so text stays inside its sql string literal
		private string EscapeSqlText(string sValue)
		{
			// A null value becomes an empty string, so the caller's surrounding quotes produce ''.
			if (sValue == null)
			{
				return "";
			}

			return sValue.Replace("'", "''");
		}//END METHOD

		#endregion utility methods
	}//END CLASS
}
