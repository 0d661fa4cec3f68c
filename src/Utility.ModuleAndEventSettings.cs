/*
 * Provides settings lookups and text helpers for a partial Utility class. The longest method
 * rebuilds a text file from segmented long-string storage. When asked, it also decodes that file's
 * name back into the key values needed to delete the stored long string. A group of small getters
 * each runs one scalar query against the Modules, Events or Users tables and falls back to a fixed
 * default when the call returns null. The remaining methods are self-contained string, time and
 * HTML helpers; the color dropdown pairs each code with the name GetColorName returns for it.
 */
using System;
using System.Web;
using System.IO;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
/// <summary>
/// This class abstracts who-knows-how-many existing functions from SERF
/// </summary>
	public partial class Utility
	{
		/// <summary>
		/// Fetches the text for sFile from the long-string store, overwrites sFile in the text
		/// directory with it, and, when bWhetherToDeleteLongString is true, deletes the stored long
		/// string whose key is encoded in the file name. Returns false if an IOException occurs
		/// while creating, writing or closing the file, or if the name lacks a marker its prefix
		/// needs. Returns true otherwise, including when the name matches none of the known
		/// prefixes and nothing is deleted.
		/// </summary>
		public bool PutLongStringToFileInSerfTextDirectory(string sFile, bool bWhetherToDeleteLongString, Hashtable userHash, ArrayList responseBodyArrayList) 
		{
			// With the help of the function GetSegmentsFromLongStringIntoString,
			// construct a string from a given file.
			string sTextToAppend = GetSegmentsFromLongStringIntoString(sFile, false, userHash, responseBodyArrayList);

			// Then dump that string into the SERF text directory.
			string sPath = c.sSerfTextDirectory;
			// The file name is appended directly to the directory string with no separator added,
			// so that value has to end with its own path separator.
			string sFilename = sPath + sFile;
                        
			// First delete the file
			File.Delete(sFilename);

			// Then recreate it to guarantee truncation.
			StreamWriter writer = null;
			try 
			{
				// A failure opening the writer is logged to the monitor table and ends the method
				// before any deletion from the store is attempted.
				writer = new StreamWriter(sFilename);
			}
			catch (IOException ioe) 
			{
				// make a log entry
				string sException = ioe.ToString();
				AppendToSerfMonitorTable(sException);
				return false;
			}

			// That apparently creates it anew.  Now append the new, fresh, blog text.
			for (int i=0; i<sTextToAppend.Length; i++) 
			{
				int cp = sTextToAppend[i];
				try 
				{
					// Each character goes through its own try, so an IOException on any write logs
					// the exception text and returns false, leaving the file partly written.
					writer.Write((char) cp);
				}
				catch (IOException ioe) 
				{
					string sException = ioe.ToString();
					AppendToSerfMonitorTable(sException);
					return false;
				}
			}

			// Close the file
			try
			{
				// Closing flushes the buffered text; a failure here is logged and reported as
				// false, like a write failure.
				writer.Close();
			}
			catch (IOException ioe) 
			{
				string sException = ioe.ToString();
				AppendToSerfMonitorTable(sException);
				return false;
			}

			// A little clean-up should be done, too.

			if (bWhetherToDeleteLongString)
			{
						// Parsing only starts after the file has been fully written, so a false
						// return from any branch below means the file is in place but the stored
						// long string was not deleted.
						string sModuleID                        = "";
						string sSyllabusID                      = "";
			string sEventPosition           = "";
			string sUserID                  = "";
			string sAttempt                 = "";
			string sItemPosition            = "";
			string sItemType                = "";

					int iSyllabusID						= -1;

			int iBegin                      = -1;
			int iEnd                        = -1;

					// with Syllabi files
					if (sFile.StartsWith("Syllabus"))
					{
							// Names look like Syllabus12Event3.txt: the syllabus number sits
							// between the eight-character prefix and Event, and the event position
							// between Event and .txt, giving keys 12 and 3 with a fixed 0 as the
							// third key.
							iBegin		= sFile.IndexOf("Event");
							iEnd			= sFile.IndexOf(".txt");
					
						// A name missing either marker is rejected with false without touching the
						// store.
						if (iBegin == -1 || iEnd == -1 ) 
						{
								return false;
						}
						int iLongStringTable = c.EVENTSTRINGS;
						sSyllabusID = "" + sFile.Substring(8,iBegin-8);
						sEventPosition = "" + sFile.Substring(iBegin+5,iEnd-(iBegin+5));
						int iCompetencyID = 0;
						// Convert.ToInt32 throws on any non-numeric segment, and that exception is
						// not caught in this method.
						iSyllabusID = Convert.ToInt32(sSyllabusID);
						int iEventPosition = Convert.ToInt32(sEventPosition);
						DeleteLongStringFromLongStringsTable(iLongStringTable, iSyllabusID, iEventPosition, iCompetencyID, -1, -1, -1
	,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);	
					}
					else if (sFile.StartsWith("AnswerSyl"))
					{
							// Answer names carry four markers, for example
							// AnswerSyl4Event2User7Attempt3.txt, which yields syllabus 4 (after
							// the nine-character prefix), event 2, user 7 and attempt 3.
							int i1 = sFile.IndexOf("Event");
							int i2 = sFile.IndexOf("User");
							int i3 = sFile.IndexOf("Attempt");
							int i4 = sFile.IndexOf(".txt");

						if (i1 == -1 || i2 == -1 || i3 == -1 || i4 == -1) 
						{
								// If any of the four markers is missing, the name is re-read in
								// the shape without Attempt, such as AnswerSyl4Event2User7.txt; i3
								// now marks .txt, and i4 = -1 signals that no attempt segment is
								// present.
								i1 = sFile.IndexOf("Event");
								i2 = sFile.IndexOf("User");
								i3 = sFile.IndexOf(".txt");
								i4 = -1;
							if (i1 == -1 || i2 == -1 || i3 == -1) 
							{
								return false;
							}
						}

						int iLongStringTable	    = c.ANSWERSTRINGS;
								sSyllabusID = "" + sFile.Substring(9,i1-9);
								sEventPosition = "" + sFile.Substring(i1+5,i2-(i1+5));
								sUserID = "" + sFile.Substring(i2+4,i3-(i2+4));
								if (i4 == -1)
								{
									// A name without an attempt segment is treated as attempt 1.
									sAttempt = "1";
								}
								else
								{
									sAttempt = "" + sFile.Substring(i3+7,i4-(i3+7));
								}

						int iLongStringID					= Convert.ToInt32(sUserID);
						int iSyllabus98ID					= Convert.ToInt32(sSyllabusID);
						int iEventPosition				= Convert.ToInt32(sEventPosition);
						int iVarID								= Convert.ToInt32(sAttempt);
						// Keys are passed in the order sSyllabusID, sEventPosition, sUserID,
						// sAttempt; the remaining slots are filled with -1 and empty strings, as
						// in every other branch.
						DeleteLongStringFromLongStringsTable(iLongStringTable, iSyllabus98ID, iEventPosition, iLongStringID
						, iVarID, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);	
					}
					else if (sFile.StartsWith("CommentSyl"))
					{
							// Uses the same layout and fallback as the answer branch, but with the
							// ten-character CommentSyl prefix and c.COMMENTSTRINGS as the table;
							// CommentSyl4Event2User7.txt gives 4, 2, 7 and attempt 1.
							int i1 = sFile.IndexOf("Event");
							int i2 = sFile.IndexOf("User");
							int i3 = sFile.IndexOf("Attempt");
							int i4 = sFile.IndexOf(".txt");

						if (i1 == -1 || i2 == -1 || i3 == -1 || i4 == -1) 
						{
								i1 = sFile.IndexOf("Event");
								i2 = sFile.IndexOf("User");
								i3 = sFile.IndexOf(".txt");
								i4 = -1;
							if (i1 == -1 || i2 == -1 || i3 == -1) 
							{
								return false;
							}
						}

						int iLongStringTable	    = c.COMMENTSTRINGS;
								sSyllabusID = "" + sFile.Substring(10,i1-10);
								sEventPosition = "" + sFile.Substring(i1+5,i2-(i1+5));
								sUserID = "" + sFile.Substring(i2+4,i3-(i2+4));
								if (i4 == -1)
								{
									sAttempt = "1";
								}
								else
								{
									sAttempt = "" + sFile.Substring(i3+7,i4-(i3+7));
								}

						int iLongStringID					= Convert.ToInt32(sUserID);
						int iSyllabus99ID					= Convert.ToInt32(sSyllabusID);
						int iEventPosition				= Convert.ToInt32(sEventPosition);
						int iVarID								= Convert.ToInt32(sAttempt);
						DeleteLongStringFromLongStringsTable(iLongStringTable, iSyllabus99ID, iEventPosition, iLongStringID
						, iVarID, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);	
					}
					else if (sFile.StartsWith("Calendar"))
					{
							// Calendar3Date5.txt yields module 3 and item type 5, split around the
							// eight-character prefix and the four-character Date marker; the third
							// key is 0.
							int iB = sFile.IndexOf("Date");
							int iE = sFile.IndexOf(".txt");
						if (iB == -1 || iE == -1) 
						{
							return false;
						}

						int  iLongStringTable                      = c.CALENDARSTRINGS;

							sModuleID                           = "" + sFile.Substring(8,iB-8);
							sItemType                           = "" + sFile.Substring(iB+4,iE-(iB+4));
							int iCompetencyID                                       = 0;

							int iVarID = Convert.ToInt32(sModuleID);
							int iVarType = Convert.ToInt32(sItemType);
						DeleteLongStringFromLongStringsTable(iLongStringTable, iVarID, iVarType, iCompetencyID
						, -1, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);
					}
					else if (sFile.StartsWith("UserCalendar"))
					{
							// This branch stays reachable after the Calendar test because a name
							// beginning UserCalendar does not begin with Calendar.
							// UserCalendar7Date5.txt yields user 7 after the twelve-character
							// prefix and type 5, with 0 as the third key.
							int iB = sFile.IndexOf("Date");
							int iE = sFile.IndexOf(".txt");
						if (iB == -1 || iE == -1) 
						{
							return false;
						}

											  int  iLongStringTable                      = c.USERCALENDARSTRINGS;

							sUserID                           = "" + sFile.Substring(12,iB-12);
							sItemType                           = "" + sFile.Substring(iB+4,iE-(iB+4));

							int iVarID												= 0;
							int iVarUserID						= Convert.ToInt32(sUserID);
							int iVarType						= Convert.ToInt32(sItemType);
						DeleteLongStringFromLongStringsTable(iLongStringTable, iVarUserID, iVarType, iVarID
						, -1, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);
					}
					else if (sFile.StartsWith("Style"))
					{
							// Style3Parm5.txt yields 3 from after the five-character prefix and 5
							// from between Parm and .txt, with 0 as the third key.
							int iB = sFile.IndexOf("Parm");
							int iE = sFile.IndexOf(".txt");
						if (iB == -1 || iE == -1) 
						{
							return false;
						}

						int iLongStringTable										                                         = c.STYLESTRINGS;
						sItemType                 = "" + sFile.Substring(5,iB-5);
						sModuleID                 = "" + sFile.Substring(iB+4,iE-(iB+4));
						
						int iVarID                 = Convert.ToInt32(sItemType);
						int iVarParmID             = Convert.ToInt32(sModuleID);
						DeleteLongStringFromLongStringsTable(iLongStringTable, iVarID, iVarParmID, 0
						, -1, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);
					}
					else if (sFile.StartsWith("Trans"))
					{
							// Trans names share the Style layout, so Trans3Parm5.txt gives 3 and
							// 5, but the keys are deleted from c.TRANSSTRINGS.
							int iB = sFile.IndexOf("Parm");
							int iE = sFile.IndexOf(".txt");
						if (iB == -1 || iE == -1) 
						{
							return false;
						}

						int iLongStringTable = c.TRANSSTRINGS;
						sItemType            = "" + sFile.Substring(5,iB-5);
						sModuleID            = "" + sFile.Substring(iB+4,iE-(iB+4));
						int iVarID           = Convert.ToInt32(sItemType);
						int iVarParmID       = Convert.ToInt32(sModuleID);
						DeleteLongStringFromLongStringsTable(c.TRANSSTRINGS, iVarID, iVarParmID, 0
						, -1, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);
					}
					else if (sFile.StartsWith("Forum"))
					{
							// Forum8Topic2Response4.txt yields 8, 2 and 4: the text after the
							// five-character prefix, the text between Topic and Response, and the
							// text between the eight-character Response marker and .txt.
							int i1 = sFile.IndexOf("Topic");
							int i2 = sFile.IndexOf("Response");
							int i3 = sFile.IndexOf(".txt");
						if (i1 == -1 || i2 == -1 || i3 == -1) 
						{
							return false;
						}

										int iLongStringTable										   = c.FORUMSTRINGS;
										string sItemID                                             = "" + sFile.Substring(5,i1-5);
					    string sGroupID                                                            = "" + sFile.Substring(i1+5,i2-(i1+5));
						string sIndex                                                              = "" + sFile.Substring(i2+8,i3-(i2+8));
            int iItemID = Convert.ToInt32(sItemID);
						int iVarGroupID = Convert.ToInt32(sGroupID);
						int iVarIndex = Convert.ToInt32(sIndex);
						DeleteLongStringFromLongStringsTable(c.FORUMSTRINGS, iItemID, iVarGroupID, iVarIndex
						, -1, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);
					}
					else if (sFile.StartsWith("TestItem"))
					{
							// TestItem names put the position straight after the prefix, so
							// TestItem6Position1Type2.txt yields sItemPosition 6, sItemStyle 1
							// between Position and Type, and sItemArity 2 before .txt.
							int i1 = sFile.IndexOf("Position");
							int i2 = sFile.IndexOf("Type");
							int i3 = sFile.IndexOf(".txt");
						if (i1 == -1 || i2 == -1 || i3 == -1) 
						{
							return false;
						}

						string sItemStyle = "";
						string sItemArity = "";
						int iLongStringTable											= c.ITEMSTRINGS;
						sItemPosition                             = "" + sFile.Substring(8,i1-8);
						sItemStyle                                = "" + sFile.Substring(i1+8,i2-(i1+8));
						sItemArity                                = "" + sFile.Substring(i2+4,i3-(i2+4));
						int iItemPosition											= Convert.ToInt32(sItemPosition);
						int iItemStyle												= Convert.ToInt32(sItemStyle);
            int iItemArity											= Convert.ToInt32(sItemArity);
						DeleteLongStringFromLongStringsTable(iLongStringTable, iItemPosition, iItemStyle, iItemArity
						, -1, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);
					}
					else if (sFile.StartsWith("Exam"))
					{
							// Exam9Section2Type1.txt yields module 9, section 2 and type 1, using
							// the four-character Exam prefix and the seven-character Section
							// marker.
							int i1 = sFile.IndexOf("Section");
							int i2 = sFile.IndexOf("Type");
							int i3 = sFile.IndexOf(".txt");
						if (i1 == -1 || i2 == -1 || i3 == -1) 
						{
							return false;
						}

						string sExamSection = "";
						int iLongStringTable											= c.MODULESTRINGS;
						sModuleID                               = "" + sFile.Substring(4,i1-4);
						sExamSection                            = "" + sFile.Substring(i1+7,i2-(i1+7));
						sItemType                               = "" + sFile.Substring(i2+4,i3-(i2+4));
						int iModule													    = Convert.ToInt32(sModuleID);
						int iExamSection                          = Convert.ToInt32(sExamSection);
						int iItemType                           = Convert.ToInt32(sItemType);
						DeleteLongStringFromLongStringsTable(iLongStringTable, iModule, iExamSection, iItemType
						, -1, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);
					}
					else if (sFile.StartsWith("Backpack"))
					{
							// Backpack11DatasetID2VarID5.txt yields sDatasetID 11, sVarID 2
							// between the nine-character DatasetID marker and VarID, and sVarIndex
							// 5 before .txt; the keys go to c.BACKPACKSTRINGS.
							int i1 = sFile.IndexOf("DatasetID");
							int i2 = sFile.IndexOf("VarID");
							int i3 = sFile.IndexOf(".txt");
						if (i1 == -1 || i2 == -1 || i3 == -1) 
						{
							return false;
						}

						int iLongStringTable		= c.MODULESTRINGS;
						string sDatasetID 		    = "" + sFile.Substring(8,i1-8);
						string sVarID          		= "" + sFile.Substring(i1+9,i2-(i1+9));
						string sVarIndex       		= "" + sFile.Substring(i2+5,i3-(i2+5));

						int iVarDatasetID			= Convert.ToInt32(sDatasetID);
						int iVarVarID          		= Convert.ToInt32(sVarID);
						int iVarIndex          		= Convert.ToInt32(sVarIndex);

						DeleteLongStringFromLongStringsTable(c.BACKPACKSTRINGS, iVarDatasetID, iVarVarID, iVarIndex
						,-1, -1, -1,-1,-1,-1,-1,-1,-1,-1, "", "", userHash, responseBodyArrayList);
					}
			}
			// Reached when the file was written and either no deletion was requested, a recognised
			// name was deleted, or the name matched none of the prefixes above.
			return true;
		}
		/// <summary>
		/// Reads Mode from the module's Section 1 row and returns 0 when SubmitSqlExecuteScalar
		/// returns null; the cast requires the value to come back as a 32-bit integer.
		/// </summary>
		public int GetModeOfModule(int intModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iMode = 0;
			string sQuery = "";
			sQuery = "Select Mode from Modules where ModuleID = " + intModuleID + " and Section = 1";
			object oMode = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oMode != null)
			{
				iMode = (int) oMode;
			}

		return iMode;
		}
		/// <summary>
		/// Returns Formatting for the event within the given syllabus, or 0 when sEventID is not an
		/// integer or the query returns null; the cast through short requires a 16-bit integer
		/// value.
		/// </summary>
		public int GetFormattingOfEvent(string sEventID, int intSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList) 
		{
			int iFormatting = 0;

			int iEventID;
			if (!int.TryParse(sEventID, out iEventID))
			{
				return iFormatting;
			}

			// get the event
			string sQuery = "";
			sQuery = "Select Formatting from Events where EventID = " + iEventID + " and SyllabusID = " + intSyllabusID;
			object oTracking = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oTracking != null)
			{
				iFormatting = (short) oTracking;
			}

			return iFormatting;
		}
		/// <summary>
		/// Unlike the formatting lookup, this matches on EventID alone and ignores the syllabus;
		/// non-numeric input or a null result gives 0.
		/// </summary>
		public int GetTypeOfSyllabusEvent(string sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iType = 0;

			int iEventID;
			if (!int.TryParse(sEventID, out iEventID))
			{
				return iType;
			}

			// get the event
			string sQuery = "";
			sQuery = "Select Type from Events where EventID = " + iEventID;
			object oType = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oType != null)
			{
				iType = (short) oType;
			}

			return iType;
		}
		/// <summary>
		/// Returns the Event column of the user's row, or 0 if the query returns null.
		/// </summary>
		public int GetEventPositionFromUsersTable(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iEvent = 0;

			// get the event
			string sQuery = "";
			sQuery = "Select Event from Users where UserID = " + iUserID;

			object oEvent = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oEvent != null)
			{
				iEvent = (int) oEvent;
			}

			return iEvent;
		}
		/// <summary>
		/// Returns true only when Tracking reads exactly 1 for this event in this syllabus; any
		/// other value, a null result or a non-numeric sEventID gives false.
		/// </summary>
		public bool IsTrackingSetForEvent(string sEventID, int intSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			bool bResult = false;

			int iEventID;
			if (!int.TryParse(sEventID, out iEventID))
			{
				return bResult;
			}

			// get the event
			string sQuery = "";
			int iPositionOfTracking = 0;
			sQuery = "Select Tracking from Events where EventID = " + iEventID + " and SyllabusID = " + intSyllabusID;
			object oTracking = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oTracking != null)
			{
				iPositionOfTracking = (short) oTracking;
				if (iPositionOfTracking == 1)
				{
					bResult = true;
				}
			}

			return bResult;
		}

		/// <summary>
		/// Reads DelayDays from the module's Section 1 row, defaulting to 0 on a null result.
		/// </summary>
		public int GetDelayDaysOfModule(int intModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iNumDays = 0;
			string sQuery = "";
			sQuery = "Select DelayDays from Modules where ModuleID = " + intModuleID + " and Section = 1";
			object oDays = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oDays != null)
			{
				iNumDays = (int) oDays;
			}

		return iNumDays;
		}
		/// <summary>
		/// Same as the delay lookup, but reads AheadDays.
		/// </summary>
		public int GetAheadDaysOfModule(int intModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iNumDays = 0;

			string sQuery = "";
			sQuery = "Select AheadDays from Modules where ModuleID = " + intModuleID + " and Section = 1";
			object oDays = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oDays != null)
			{
				iNumDays = (int) oDays;
			}

		return iNumDays;
		}
		/// <summary>
		/// Foreward is read as text: it is trimmed, an empty value becomes -1, and the rest is
		/// parsed as a 64-bit number. So " 1700 " gives 1700, while a blank or a null query result
		/// gives -1. Non-numeric text makes Convert.ToInt64 throw.
		/// </summary>
		public long GetStartTimeOfModule(int intModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			long lStartTime = -1;
			string sQuery = "";
			sQuery = "Select Foreward from Modules where ModuleID = " + intModuleID + " and Section = 1";
			// now get the timer
			object oForeward = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oForeward != null)
			{
				string sForeward = (string) oForeward;
				if (sForeward != null) sForeward = sForeward.Trim(); else sForeward = "";
				if (sForeward.Length < 1) sForeward = "-1";
				lStartTime = Convert.ToInt64(sForeward);
			}

		return lStartTime;
		}
		/// <summary>
		/// Mirrors the start-time lookup but reads Afterward, with the same trimming and -1
		/// default.
		/// </summary>
		public long GetStopTimeOfModule(int intModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			long lStopTime = -1;

			// get the event
			string sQuery = "";
			sQuery = "Select Afterward from Modules where ModuleID = " + intModuleID + " and Section = 1";
			// now get the timer
			object oAfterward = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oAfterward != null)
			{
				string sAfterward = (string) oAfterward;
				if (sAfterward != null) sAfterward = sAfterward.Trim(); else sAfterward = "";
				if (sAfterward.Length < 1) sAfterward = "-1";
				lStopTime = Convert.ToInt64(sAfterward);
			}

		return lStopTime;
		}
		/// <summary>
		/// Reads Retries from the module's Section 1 row, returning 0 when the query returns null.
		/// </summary>
		public int GetRetriesAllowedOnModule(int intModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iRetriesAllowed = 0;

			// get the event
			string sQuery = "";
			sQuery = "Select Retries from Modules where ModuleID = " + intModuleID + " and Section = 1";
			// now get the retries they are permitted
			object oRetries = SubmitSqlExecuteScalar(sQuery, userHash);
			if (oRetries != null)
			{
				iRetriesAllowed = (int) oRetries;
			}

		return iRetriesAllowed;
		}
		/// <summary>
		/// Rows are ordered by Retry and the loop overwrites on each row. It returns the largest
		/// Retry among this user's results for the module, course, syllabus and event: rows 1, 2, 3
		/// give 3. With no rows or a null reader the result stays 0.
		/// </summary>
		public int GetTimesThisModuleTaken(int intModuleID, int intCourseID, int intSyllabusID, int intEventID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iRetryNumber = 0; // this means not affected

			string sQuery = "";
			sQuery = "Select Retry from ModuleResults where UserID = " + intUserID + " and ModuleID = " + intModuleID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + intEventID + " order by Retry";
			// now get the retries they have taken
			SqlDataReader dataReader = SubmitSqlExecuteReader(sQuery, true, userHash);
			if (dataReader != null) 
			{
				while (dataReader.Read()) 
				{
					iRetryNumber = (int) dataReader["Retry"];
				}
				dataReader.Close();
			}

		return iRetryNumber;
		}
		/// <summary>
		/// Counts calendar days from lBaseLine's day to lDate's day by stepping a counter from the
		/// baseline's year, month and day. Times of day are discarded on both sides, so two
		/// instants on the same day give 0, and a date earlier than the baseline gives -1.
		/// </summary>
		public int DaysSinceBaseline(long lBaseLine, long lDate)
		{
			if (lDate < lBaseLine)
			{
				return -1;
			}
			JavaDate jBaseline = new JavaDate(lBaseLine);

			int iOReturnYear = jBaseline.getYear(); 
			int iOReturnMonth = jBaseline.getMonth();
			int iOReturnDay = jBaseline.getDate();

			JavaDate jSomeDayDate = new JavaDate(lDate);
			int iOReturnYearSome = jSomeDayDate.getYear(); 
			int iOReturnMonthSome = jSomeDayDate.getMonth();
			int iOReturnDaySome = jSomeDayDate.getDate();

			JavaDate   newDateSome = new JavaDate( iOReturnYearSome, iOReturnMonthSome, iOReturnDaySome );
			long lUpperLimit = newDateSome.getTime();
			int iCounter = 0;
			bool bDone = false;
			while (!bDone)
			{
				// Each pass builds the baseline day plus iCounter. The first such date not earlier
				// than lUpperLimit ends the loop, so for an lDate two days after the baseline the
				// counter stops at 2.
				JavaDate   newDateLoop = new JavaDate( iOReturnYear, iOReturnMonth, iOReturnDay + iCounter );
				if (newDateLoop.getTime() >= lUpperLimit)
				{
					bDone = true;
				}
				else
				{
					iCounter++;
				}
			}
			return iCounter;
		}
		/// <summary>
		/// Removes every occurrence of sSubstring by cutting out the first match and searching the
		/// result again from the start. Matches formed by a removal are therefore removed too:
		/// removing "ab" from "aabb" leaves "ab" and then "". With bIgnoreCase the search runs on
		/// lowercased copies while the cut is made in the original text.
		/// </summary>
		public string RemoveAllSubstringsFromString( string sText, string sSubstring, bool bIgnoreCase, ArrayList responseBodyArrayList )
		{
			string sReturn = sText;
					// first make sure not just the same case
					int iFirstSubstr = -1;
					bool bDone = false;
					while (!bDone)
					{
						if (bIgnoreCase)
						{
							iFirstSubstr = sText.ToLower().IndexOf(sSubstring.ToLower());
						}
						else
						{
							iFirstSubstr = sText.IndexOf(sSubstring);
						}
						if (iFirstSubstr == -1)
						{
							bDone = true;
						}
						else
						{
							sReturn = sText.Substring(0,iFirstSubstr);
							sReturn += sText.Substring(iFirstSubstr+sSubstring.Length);
							sText = sReturn;
						}
					}
			// then, finally, return the string
			return sReturn;
		}
		/// <summary>
		/// Appends sTerminator unless the string already ends with it, a question mark or an
		/// exclamation mark, so "Done" with "." becomes "Done." while "Done!" is unchanged.
		/// </summary>
		public string AddTerminatorToEndOfSentenceIfAppropriate(string sString, string sTerminator, Hashtable userHash, ArrayList responseBodyArrayList) 
		{
			if (!sString.EndsWith("?") && !sString.EndsWith(sTerminator) && !sString.EndsWith("!"))
			{
				sString += sTerminator;
			}

			return sString;
		}
		/// <summary>
		/// Keeps the text outside angle-bracket tags: for each &lt; the text before it is kept and
		/// everything up to the next &gt; is dropped, so "a&lt;b&gt;c" gives "ac". A &lt; with no
		/// later &gt; ends the scan and keeps the rest verbatim, so "a&lt;b" stays "a&lt;b".
		/// </summary>
		public string StripHtml(string sSourceString) 
		{
			string sDestinationString = "";

			bool done = false;
			int firstBracket = -1;
			int secondBracket = -1;
			int iStartPoint = -1;

			while (!done) 
			{
				// iStartPoint holds the index of the last consumed >, starting at -1 so the first
				// search begins at index 0.
				firstBracket = sSourceString.IndexOf("<", (iStartPoint +1));
				if (firstBracket == -1) 
				{
					sDestinationString += sSourceString.Substring(iStartPoint+1);
					done = true;
				}
				else 
				{
					// process everything up to the "<"
					sDestinationString += sSourceString.Substring((iStartPoint +1), firstBracket-(iStartPoint +1));

					// then close the tag
					iStartPoint = sSourceString.IndexOf(">", firstBracket+1);
					// detect when a new < is opened before the >
					secondBracket = sSourceString.IndexOf("<", (iStartPoint +1));
					if (iStartPoint == -1) 
					{
						sDestinationString += sSourceString.Substring(firstBracket);
						done = true;
					}
					else if (secondBracket != -1 && secondBracket < iStartPoint) 
					{
						// then you have as invalid situation such as the following:
						// <clear<p>
						sDestinationString += sSourceString.Substring(firstBracket, secondBracket - firstBracket);
						iStartPoint = firstBracket;
					}
				}
			}

			return sDestinationString;
		}
		// Careful about altering the following...
		// It is called in the Exam Score and Standing
		// file with the WYD equation.
		public string DisplayHourMinute(long lSourceTime) 
		{
			// Formats a count of seconds as hours:minutes, with hours unpadded, minutes padded to
			// two digits and leftover seconds dropped. 3725 gives 1 hour with 125 left, then 2
			// minutes with 5 discarded, so "1:02". Zero or negative input gives "0:00".
			int iHours = 0;
			int iMinutes = 0; // there is no hundreds of a minute on this display.
			long lWorkTime = lSourceTime;
			while (lWorkTime >= 3600) 
			{
				iHours++;
				lWorkTime = lWorkTime - 3600;
			}
			while (lWorkTime >= 60) 
			{
				iMinutes++;
				lWorkTime = lWorkTime - 60;
			}

			string sOutputString1 = "" + iMinutes;
			if (sOutputString1.Length == 1) sOutputString1 = "0" + iMinutes;

			string result = "" + iHours + ":" + sOutputString1;
			return result;
		}
		/// <summary>
		/// Replaces each tab with iNumberOfSpaces spaces, rescanning from the start after every
		/// replacement; the inserted spaces are never tabs, so the loop ends when none remain. "a",
		/// tab, "b" with 4 gives "a    b", and 0 simply removes tabs.
		/// </summary>
		public string ConvertTabsToSpaces(string sSource, int iNumberOfSpaces, Hashtable userHash, ArrayList responseBodyArrayList) 
		{
			string sDestination = sSource;
			bool bDone = false;
			int iTheOne = 0;
			while (!bDone) 
			{
				// Find the first tab that has not yet been converted into spaces.
				iTheOne = sDestination.IndexOf("\t");
				if (iTheOne != -1)
				{
						string sBeginning = sDestination.Substring(0,iTheOne);
						string sEnd = sDestination.Substring(iTheOne+1); // one to advance past the \t
						sDestination = "" + sBeginning;
						for (int i = 0; i < iNumberOfSpaces; i++)
						{
							sDestination += " ";
						}
						sDestination += sEnd;
				}
				else
				{
					bDone = true;
				}
			}
			// Return what you have added to!
			return sDestination;
		}
		/// <summary>
		/// Writes a dropdown whose first option has code -1 and the caller's label, followed by 19
		/// fixed hex colors labeled through GetColorName; the two lists stay aligned by index. An
		/// option is preselected only when its code equals sColorToPreselect exactly, including
		/// case. So "ffffff" selects nothing, and "-1" preselects the first entry.
		/// </summary>
		public void AppendHtmlDropDownColorChoiceMenu(string sName, string sFirstEntry, string sColorToPreselect, ArrayList responseBodyArrayList) 
		{
			ArrayList alCodes = new ArrayList();
			ArrayList alNames = new ArrayList();

			alCodes.Add("-1");
			alNames.Add(sFirstEntry);

			alCodes.Add("FFFFFF");
			alNames.Add(GetColorName("FFFFFF"));

			alCodes.Add("FFFFCC");
			alNames.Add(GetColorName("FFFFCC"));

			alCodes.Add("FFFF99");
			alNames.Add(GetColorName("FFFF99"));

			alCodes.Add("FFFF00");
			alNames.Add(GetColorName("FFFF00"));

			alCodes.Add("FFCCFF");
			alNames.Add(GetColorName("FFCCFF"));

			alCodes.Add("FF99FF");
			alNames.Add(GetColorName("FF99FF"));

			alCodes.Add("FF00FF");
			alNames.Add(GetColorName("FF00FF"));

			alCodes.Add("CCFFCC");
			alNames.Add(GetColorName("CCFFCC"));

			alCodes.Add("99FF99");
			alNames.Add(GetColorName("99FF99"));

			alCodes.Add("00FF00");
			alNames.Add(GetColorName("00FF00"));

			alCodes.Add("CCFFFF");
			alNames.Add(GetColorName("CCFFFF"));

			alCodes.Add("99FFFF");
			alNames.Add(GetColorName("99FFFF"));

			alCodes.Add("0066FF");
			alNames.Add(GetColorName("0066FF"));

			alCodes.Add("48448E");
			alNames.Add(GetColorName("48448E"));

			alCodes.Add("000077");
			alNames.Add(GetColorName("000077"));

			alCodes.Add("EEEEEE");
			alNames.Add(GetColorName("EEEEEE"));

			alCodes.Add("DDDDDD");
			alNames.Add(GetColorName("DDDDDD"));

			alCodes.Add("BBBBBB");
			alNames.Add(GetColorName("BBBBBB"));

			alCodes.Add("000000");
			alNames.Add(GetColorName("000000"));

			// The options are emitted between BeginHtmlDropdownMenu and ConcludeHtmlDropdownMenu,
			// which bracket the menu in responseBodyArrayList, so this order must be kept.
			BeginHtmlDropdownMenu(sName, 1, responseBodyArrayList);
			for (int i=0; i<alCodes.Count; i++) 
			{
				string sCode = (string) alCodes[i];
				string sColorName = (string) alNames[i];
				bool selected = false;
				if (sCode.Equals(sColorToPreselect))
				{
					selected = true;
				}
				AppendHtmlDropdownMenu(sCode, sColorName, selected, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			return;
		}
		/// <summary>
		/// Maps the uppercase six-digit codes used by the dropdown to display names by exact,
		/// case-sensitive comparison; any other code, including a lowercase spelling, returns
		/// "Default Color".
		/// </summary>
		public string GetColorName(string sHexColorCode) 
		{
			if (sHexColorCode.Equals("FFFFFF")) 
			{
				return "White";
			}
			else if (sHexColorCode.Equals("FFFFCC")) 
			{
				return "Pastel Yellow";
			}
			else if (sHexColorCode.Equals("FFFF99")) 
			{
				return "Medium Yellow";
			}
			else if (sHexColorCode.Equals("FFFF00")) 
			{
				return "Very Yellow";
			}
			else if (sHexColorCode.Equals("FFCCFF")) 
			{
				return "Pastel Pink";
			}
			else if (sHexColorCode.Equals("FF99FF")) 
			{
				return "Medium Pink";
			}
			else if (sHexColorCode.Equals("FF00FF")) 
			{
				return "Very Pink";
			}
			else if (sHexColorCode.Equals("CCFFCC")) 
			{
				return "Pastel Green";
			}
			else if (sHexColorCode.Equals("99FF99")) 
			{
				return "Medium Green";
			}
			else if (sHexColorCode.Equals("00FF00")) 
			{
				return "Very Green";
			}
			else if (sHexColorCode.Equals("CCFFFF")) 
			{
				return "Pastel Blue";
			}
			else if (sHexColorCode.Equals("99FFFF")) 
			{
				return "Medium Blue";
			}
			else if (sHexColorCode.Equals("0066FF")) 
			{
				return "Very Blue";
			}
			else if (sHexColorCode.Equals("48448E")) 
			{
				return "Dark Blue";
			}
			else if (sHexColorCode.Equals("000077")) 
			{
				return "Darkest Blue";
			}
			else if (sHexColorCode.Equals("EEEEEE")) 
			{
				return "Light Gray";
			}
			else if (sHexColorCode.Equals("DDDDDD")) 
			{
				return "Medium Gray";
			}
			else if (sHexColorCode.Equals("BBBBBB")) 
			{
				return "Very Gray";
			}
			else if (sHexColorCode.Equals("000000")) 
			{
				return "Black";
			}
			else return "Default Color";
		}
	}
}
