/*
 * Stores, reads back and reshapes text that can exceed a 252-character field, and moves and writes
 * files in the Serf text directory. PutValueIntoBackpackVariable hands an over-long value to
 * PutStringIntoLongStringsTable, which splits it into numbered segments, and keeps a
 * "~~file~~name" marker in its place. AppendHtmlLongString and AppendHtmlLongStringForExport fetch
 * such segments by name and write them into responseBodyArrayList without cutting words at segment
 * edges. RevertLongStringToFileReturnFilename turns stored segments into a renamed text file.
 * Identity numbers come from counters on c, incremented under oIdentityCounterLock, and the file
 * writers emit one byte per char.
 */
using System;
using System.Web;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace Serf
{
	public partial class Utility
	{
// *************** METHODS ***************

		/// <summary>
		/// Select VarID from Variables where DatasetID = sDatasetID and VarName = sBackpackVarName.
		/// Store VarID in intVarID.
		/// Select Content from Backpacks where UserID = intUserID and DatasetID = sDatasetID and
		/// VarName = sBackpackVarName. If no Content is found this is an insert, otherwise an update.
		/// If the existing Content is prefixed with ~~file~~, its long string is deleted from the BackpackStrings table.<br>
		/// If sBackpackVariableContents is ~~file~~xxx, the file xxx in the Serf text file directory is moved
		/// to BackpackxDatasetIDyVarIDz.txt, where x is intUserID, y is sDatasetID and z is intVarID,
		/// and the contents become ~~file~~ followed by that name.<br>
		/// Convert special HTML chars to Hex in sBackpackVariableContents and if it is longer than 252,
		/// call PutStringIntoLongStringsTable. If it returns true, then store "~~file~~BackpackxDatasetIDyVarIDz.txt" in variable.
		/// If it returns false, write a feedback message and return.<br>
		/// Get current timestamp DateTimeUpdated.
		/// If this is an update, update row in table. Otherwise insert new row in Backpacks table.
		/// </summary>
		public void PutValueIntoBackpackVariable(string sBackpackVarName, string sBackpackVariableContents,
			int intUserID, string sDatasetID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Becomes true when a Backpacks row already exists for this user, dataset and variable
			// name, which selects the update over the insert at the end.
			bool bUpdate = false;
			string sFileDir = c.sSerfTextDirectory;

			string sSQLString = "";

			if (sBackpackVariableContents == null) {sBackpackVariableContents = "";}
			// Round-tripping through Convert.ToInt32 leaves only an integer's digits for the SQL
			// text, e.g. "007" becomes "7"; a non-numeric ID throws FormatException before any
			// query runs.
			sDatasetID = Convert.ToInt32(sDatasetID).ToString();

			//	Select VarID from Variables where DatasetID = sDatasetID and VarName = sBackpackVarName.
			//	Store VarID in intVarID.
			int intVarID = -1;
			sSQLString =
				"Select VarID from Variables where DatasetID = " + sDatasetID +
				" and VarName = '" + sBackpackVarName.Replace("'", "''") + "'";
			// With no matching Variables row intVarID stays -1, and that -1 then appears in the
			// file name, the segment keys and the stored VarID.
			Object oVarID = SubmitSqlExecuteScalar(sSQLString, userHash);
			if (oVarID != null)
			{
				intVarID = (int)oVarID;
			}

			//		Select Content from Backpacks where UserID = intUserID and DatasetID = sDatasetID and
			//		VarName = sBackpackVarName.
			//		If no Content is found this is an insert, otherwise an update.
			//		If the Content is prefixed with ~~file~~, delete its long string from the BackpackStrings table.
			string sContent = "";
			sSQLString =
				"Select Content from Backpacks where UserID = " + intUserID +
				" and DatasetID = " + sDatasetID +
				" and VarName = '" + sBackpackVarName.Replace("'", "''") + "'";
			object oContent = SubmitSqlExecuteScalar(sSQLString, userHash);
			// Any returned Content marks the row as existing; the trimmed value is used only to
			// test for an earlier "~~file~~" marker.
			if (oContent != null)
			{
				bUpdate = true;
				sContent = (string)oContent;
				sContent = sContent.Trim();
			}
			if (sContent.StartsWith("~~file~~"))
			{
				// Old segments stored under the same user, dataset and VarID key are removed
				// before anything new is written, so a previous long value does not linger when
				// the new value is short enough to be stored directly.
				DeleteLongStringFromLongStringsTable(c.BACKPACKSTRINGS, intUserID, Convert.ToInt32(sDatasetID), intVarID,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
			}

//		If sBackpackVariableContents is ~~file~~xxx, move the file xxx in the Serf text file directory
//		to BackpackxDatasetIDyVarIDz.txt, where x is intUserID, y is sDatasetID and z is intVarID,
//		replacing any file of that name.
			if (sBackpackVariableContents.StartsWith("~~file~~"))
			{
				// For user 12, dataset 3 and VarID 45 this yields
				// "Backpack12DatasetID3VarID45.txt", the same name built for the long-string
				// marker below.
				string sFilename = "Backpack" + intUserID + "DatasetID" + sDatasetID + "VarID" + intVarID.ToString() + ".txt";
				string sDestFilespec = sFileDir + sFilename;
				// Substring(8) drops the eight-character "~~file~~" prefix to get the source file
				// name.
				string sSourceFilespec = sFileDir + sBackpackVariableContents.Substring(8);
				FileInfo fiInfo = new FileInfo(sSourceFilespec);

				// FileInfo.MoveTo fails when the destination exists, so any earlier file of that
				// name is deleted first; File.Delete does nothing if there is none.
				File.Delete(sDestFilespec);
				fiInfo.MoveTo(sDestFilespec);

				sBackpackVariableContents = "~~file~~" + sFilename;
			}
			
			// Encoding happens before the length test, so the 252 limit applies to the encoded
			// text, which can be longer than the input.
			sBackpackVariableContents = ConvertCriticalCharsToHtmlHexCodes(sBackpackVariableContents);
			// Values up to 252 characters are stored directly in Content; longer ones go to the
			// segment table and Content keeps only a marker naming them.
			if (sBackpackVariableContents.Length > 252)
			{
//		Convert special HTML chars to Hex in sBackpackVariableContents and if it is longer than 252,
//		call PutStringIntoLongStringsTable. If it returns true, then store "~~file~~BackpackxDatasetIDyVarIDz.txt" in variable.
//		If it returns false, write a feedback message and return.
				if (!PutStringIntoLongStringsTable(sBackpackVariableContents, c.BACKPACKSTRINGS, intUserID, Convert.ToInt32(sDatasetID), intVarID,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
				{
					// Returning here skips the Backpacks insert or update, so the row keeps
					// whatever Content it had.
					AppendHtmlTotalFeedbackMessage("Backpack Problem", "A problem occurred inserting the contents into the backpack.",
						"The long string could not be written to the backpackstrings table.", "Please tell your Serf administrator about this.",
						"", userHash, responseBodyArrayList);
					return;
				}
				// The marker follows the BackpackxDatasetIDyVarIDz.txt pattern, so it has the same
				// form as one made from a moved file.
				sBackpackVariableContents = "~~file~~Backpack" + intUserID + "DatasetID" + sDatasetID + "VarID" + intVarID.ToString() + ".txt";
			}

			JavaDate jd = new JavaDate();
			// The same timestamp is written as text to DateTimeUpdated and, on insert, to the
			// following column as well.
			long lDateTimeUpdated = jd.getTime();

			if (bUpdate)
			{
				// Each single quote is doubled so it stays inside the SQL string literal; only
				// Content and DateTimeUpdated change on an update.
				sSQLString =
					"update BackPacks set " +
					"Content = '"+ sBackpackVariableContents.Replace("'", "''") +
					"', DateTimeUpdated = '" + lDateTimeUpdated + "'" +
					" where UserID = " + intUserID +
					" and DatasetID = " + sDatasetID +
					" and VarID = " + intVarID;
				SubmitSQLExecuteNonQuery(sSQLString, userHash);
			}
			else
			{
				// Values are positional, so their order (UserID, VarID, DatasetID, name, content,
				// two timestamps) must match the Backpacks column order.
				sSQLString =
					"insert into BackPacks values (" + intUserID + ", " + intVarID + ", " + sDatasetID + ", " +
					"'" + sBackpackVarName.Replace("'", "''") + "', '" +
					sBackpackVariableContents.Replace("'", "''") + "', '" + lDateTimeUpdated + "', '" +
					lDateTimeUpdated + "')";
				SubmitSQLExecuteNonQuery(sSQLString, userHash);
			}
		}

		/// <summary>
		/// Returns the user's trimmed Email, or an empty string when no Users row matches.
		/// </summary>
		public string GetEmailAddressForUser(int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sEmailAddress = "";

			String sSQLString = "select Email from Users where UserID = " + intUserID;
			object oAddress = SubmitSqlExecuteScalar(sSQLString, userHash);
			if (oAddress != null)
			{
				sEmailAddress = (string)oAddress;
				sEmailAddress = sEmailAddress.Trim();
			}
			return sEmailAddress;
		}

		/// <summary>
		/// Adds each weight whose entry at the same index in sourceTypeArrayList is none of types
		/// 24, 25, 26, 27 or 30 and neither sidebar constant. Both lists must hold boxed ints and
		/// the type list must be at least as long as the weight list. For weights [3, 5, 2] with
		/// types [1, 24, 7], and neither 1 nor 7 a sidebar type, the result is 3 + 2 = 5.
		/// </summary>
		public int sumWeightsInArrayList(ArrayList sourceWeightArrayList, ArrayList sourceTypeArrayList)
		{
			int intSumOfWeights = 0;

			for (int w = 0; w < sourceWeightArrayList.Count; w++)
			{
				int intSourceWeight = (int)sourceWeightArrayList[w];
				int intSourceType = (int)sourceTypeArrayList[w];

				switch(intSourceType)
				{
					case 24:
					case 25:
					case 26:
					case 27:
					case 30:
						break;
					default:
						if (intSourceType != c.ITEM_LEFT_SIDEBAR && intSourceType != c.ITEM_RIGHT_SIDEBAR)
						{
							intSumOfWeights += intSourceWeight;
						}
						break;
				}
			}
			return intSumOfWeights;
		}

		/// <summary>
		/// Formats a float percentage without trailing zeros, rounding to two decimal places
		/// when it has more than two figures right of the decimal.
		/// </summary>
		public string RoundFloatToNearestDecimal(float fPercent)
		{
			string sPercent = fPercent.ToString();
			// float.ToString follows the current culture, so where the decimal mark is not "." the
			// text comes back unchanged.
			int pos = sPercent.IndexOf(".");
			if (pos == -1) {return sPercent;}

			string sPercentLeftOfDecimal = sPercent.Substring(0, pos);
			string sPercentRightOfDecimal = sPercent.Substring(pos+1);

			int intPercentRightOfDecimal = Convert.ToInt32(sPercentRightOfDecimal);
			if (intPercentRightOfDecimal == 0) {return sPercentLeftOfDecimal;}
			// Fractions starting with three zeros are dropped rather than rounded, e.g. "12.0004"
			// gives "12".
			if (sPercentRightOfDecimal.StartsWith("000")) {return sPercentLeftOfDecimal;}

			// One figure right of decimal.
			if (sPercentRightOfDecimal.Length == 1)
			{
				if (sPercentRightOfDecimal.Equals("0")) {return sPercentLeftOfDecimal;}
				return sPercentLeftOfDecimal + "." + sPercentRightOfDecimal;
			}

			// Two figures right of decimal.
			if (sPercentRightOfDecimal.Length == 2)
			{
				if (sPercentRightOfDecimal.Equals("00")) {return sPercentLeftOfDecimal;}
				if (sPercentRightOfDecimal.EndsWith("0"))
				{
					return sPercentLeftOfDecimal + "." + sPercentRightOfDecimal[0];
				}
				return sPercentLeftOfDecimal + "." + sPercentRightOfDecimal;
			}

			// More than two figures right of decimal.
			decimal d = new decimal(fPercent);
			// new decimal(float) keeps about seven significant digits and decimal.Round sends a
			// midpoint to the even neighbour, e.g. 33.333332 becomes 33.33 and 2.125 becomes 2.12.
			string sNewPercent = "" + decimal.Round(d, 2);
			pos = sNewPercent.IndexOf(".");
			if (pos == -1) {return sNewPercent;}

			sPercentLeftOfDecimal = sNewPercent.Substring(0, pos);
			sPercentRightOfDecimal = sNewPercent.Substring(pos+1);

			// Trailing zeros from the rounded scale are trimmed to at least one digit: 12.499
			// rounds to "12.50" and returns "12.5", while 7.9999 rounds to "8.00", trims to "0"
			// and returns "8".
			while (sPercentRightOfDecimal.Length > 1 && sPercentRightOfDecimal.EndsWith("0"))
			{
				sPercentRightOfDecimal = sPercentRightOfDecimal.Substring(0, sPercentRightOfDecimal.Length-1);
			}

			if (sPercentRightOfDecimal.Length == 0) {return sPercentLeftOfDecimal;}
			if (sPercentRightOfDecimal.Equals("0")) {return sPercentLeftOfDecimal;}

			return sPercentLeftOfDecimal + "." + sPercentRightOfDecimal;
		}

		/// <summary>
		/// Hands out the next number for a known table and column pair by incrementing the matching
		/// counter on c, so numbers come from memory rather than from the database. Names must
		/// match exactly, including case. An unknown pair is reported and yields 0.
		/// </summary>
		public int GetIdentityForColumnInTable(string sTableName, string sColumnName, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int intIdentity = 0;
			// The lock makes the read, increment and store of a counter one step, so concurrent
			// callers locking the same object cannot receive the same number.
			lock (oIdentityCounterLock)
			{
			if (sTableName.CompareTo("Users") == 0 && sColumnName.CompareTo("UserID") == 0)
			{
				// The counter is increased before use, so a counter at 41 stores and returns 42.
				intIdentity = c.identityUserIDinUsersTable = c.identityUserIDinUsersTable + 1;
			}
			else if (sTableName.CompareTo("Courses") == 0 && sColumnName.CompareTo("CourseID") == 0)
			{
				intIdentity = c.identityCourseIDinCoursesTable = c.identityCourseIDinCoursesTable + 1;
			}
			else if (sTableName.CompareTo("Rooms") == 0 && sColumnName.CompareTo("RoomID") == 0)
			{
				intIdentity = c.identityRoomIDinRoomsTable = c.identityRoomIDinRoomsTable + 1;
			}
			else if (sTableName.CompareTo("RosterIndex") == 0 && sColumnName.CompareTo("RosterID") == 0)
			{
				intIdentity = c.identityRosterIDinRosterIndexTable = c.identityRosterIDinRosterIndexTable + 1;
			}
			else if (sTableName.CompareTo("Syllabi") == 0 && sColumnName.CompareTo("SyllabusID") == 0)
			{
				intIdentity = c.identitySyllabusIDinSyllabiTable = c.identitySyllabusIDinSyllabiTable + 1;
			}
			else if (sTableName.CompareTo("Events") == 0 && sColumnName.CompareTo("EventID") == 0)
			{
				intIdentity = c.identityEventIDinEventsTable = c.identityEventIDinEventsTable + 1;
			}
			else if (sTableName.CompareTo("Calendars") == 0 && sColumnName.CompareTo("DateID") == 0)
			{
				intIdentity = c.identityDateIDinCalendarsTable = c.identityDateIDinCalendarsTable + 1;
			}
			else if (sTableName.CompareTo("CalendarIndex") == 0 && sColumnName.CompareTo("CalendarID") == 0)
			{
				intIdentity = c.identityCalendarIDinCalendarIndexTable = c.identityCalendarIDinCalendarIndexTable + 1;
			}
			else if (sTableName.CompareTo("UserCalendars") == 0 && sColumnName.CompareTo("DateID") == 0)
			{
				intIdentity = c.identityDateIDinUserCalendarsTable = c.identityDateIDinUserCalendarsTable + 1;
			}
			else if (sTableName.CompareTo("StyleIndex") == 0 && sColumnName.CompareTo("StyleID") == 0)
			{
				intIdentity = c.identityStyleIDinStyleIndexTable = c.identityStyleIDinStyleIndexTable + 1;
			}
			else if (sTableName.CompareTo("TransIndex") == 0 && sColumnName.CompareTo("TransID") == 0)
			{
				intIdentity = c.identityTransIDinTransIndexTable = c.identityTransIDinTransIndexTable + 1;
			}
			else if (sTableName.CompareTo("ForumIndex") == 0 && sColumnName.CompareTo("ForumID") == 0)
			{
				intIdentity = c.identityForumIDinForumIndexTable = c.identityForumIDinForumIndexTable + 1;
			}
			else if (sTableName.CompareTo("ItemIndex") == 0 && sColumnName.CompareTo("ItemID") == 0)
			{
				intIdentity = c.identityItemIDinItemIndexTable = c.identityItemIDinItemIndexTable + 1;
			}
			else if (sTableName.CompareTo("PoolIndex") == 0 && sColumnName.CompareTo("PoolID") == 0)
			{
				intIdentity = c.identityPoolIDinPoolIndexTable = c.identityPoolIDinPoolIndexTable + 1;
			}
			else if (sTableName.CompareTo("ModuleIndex") == 0 && sColumnName.CompareTo("ModuleID") == 0)
			{
				intIdentity = c.identityModuleIDinModuleIndexTable = c.identityModuleIDinModuleIndexTable + 1;
			}
			else if (sTableName.CompareTo("Diagnoses") == 0 && sColumnName.CompareTo("DiagnosisID") == 0)
			{
				intIdentity = c.identityDiagnosisIDinDiagnosesTable = c.identityDiagnosisIDinDiagnosesTable + 1;
			}
			else if (sTableName.CompareTo("Datasets") == 0 && sColumnName.CompareTo("DatasetID") == 0)
			{
				intIdentity = c.identityDatasetIDinDatasetsTable = c.identityDatasetIDinDatasetsTable + 1;
			}
			else if (sTableName.CompareTo("Variables") == 0 && sColumnName.CompareTo("VarID") == 0)
			{
				intIdentity = c.identityVarIDinVariablesTable = c.identityVarIDinVariablesTable + 1;
			}
			else if (sTableName.CompareTo("PortalIndex") == 0 && sColumnName.CompareTo("PortalID") == 0)
			{
				intIdentity = c.identityPortalIDinPortalIndexTable = c.identityPortalIDinPortalIndexTable + 1;
			}
			else if (sTableName.CompareTo("Visits") == 0 && sColumnName.CompareTo("VisitID") == 0)
			{
				intIdentity = c.identityVisitIDinVisitsTable = c.identityVisitIDinVisitsTable + 1;
			}
			else if (sTableName.CompareTo("TicketOfficeIndex") == 0 && sColumnName.CompareTo("TicketOfficeID") == 0)
			{
				intIdentity = c.identityTicketOfficeIDinTicketOfficeIndexTable = c.identityTicketOfficeIDinTicketOfficeIndexTable + 1;
			}
			else if (sTableName.CompareTo("DataSources") == 0 && sColumnName.CompareTo("DataSourceID") == 0)
			{
				intIdentity = c.identityDataSourceIDinDataSourcesTable = c.identityDataSourceIDinDataSourcesTable + 1;
			}
			else if (sTableName.CompareTo("RolesIndex") == 0 && sColumnName.CompareTo("RoleID") == 0)
			{
				intIdentity = c.identityRoleIDinRolesIndexTable = c.identityRoleIDinRolesIndexTable + 1;
			}
			else
			{
				// Without a userHash no feedback page can be built, so the message goes to the
				// monitor table instead.
				if (userHash != null)
				{
					AppendHtmlTotalFeedbackMessage("Identity Problem", "Serf could not create the identity because the column named",
						sColumnName, "could not be found in the table named", sTableName, userHash, responseBodyArrayList); 
				}		
				else
				{
					string sString = "Serf could not create the identity because the column named" + sColumnName + 
						"could not be found in the table named" + sTableName;
					AppendToSerfMonitorTable(sString);
				}
				// Returning from inside the lock block still releases the lock.
				return 0;
			}
			}
			return intIdentity;
		}


		/// <summary>
		/// Inserts a placeholder row holding the given identity and -1 in its other columns, only
		/// for ModuleIndex, ItemIndex and PoolIndex. Any other table returns false without a query,
		/// as does a statement for which SubmitSQLExecuteNonQuery returns 0.
		/// </summary>
		public bool ReserveIdentitySlotInTable(int iIdentity, string sTableName, string sColumn, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sSQLString = "";

			if (sTableName.CompareTo("ModuleIndex") == 0)
			{
				sSQLString = "insert into ModuleIndex values (" + iIdentity + ", -1, -1, '-1', '-1')";
			}
			else if (sTableName.CompareTo("ItemIndex") == 0)
			{
				sSQLString = "insert into ItemIndex values (" + iIdentity + ", -1, -1, '-1', '-1')";
			}
			else if (sTableName.CompareTo("PoolIndex") == 0)
			{
				// The PoolIndex insert carries one value fewer, so it must match that table's
				// shorter column list.
				sSQLString = "insert into PoolIndex values (" + iIdentity + ", -1, '-1', '-1')";	
			}
			else
			{
				return false;
			}

			int iReturnValue = SubmitSQLExecuteNonQuery(sSQLString, userHash);
			if (iReturnValue == 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Cuts sSource into numbered segments of at most 251 characters plus a final one of at
		/// most 252, and passes each to PutSegmentIntoLongStringsTable with the same key values;
		/// numbering starts at 1. An empty source writes nothing. A 600-character text without
		/// spaces gives segments of 251, 251 and 98 characters.
		/// </summary>
		public bool PutStringIntoLongStringsTable(string sSource, int iType, int intObjectID, int intSecondID, int intThirdID,
			int intFourthID, int intFifthID, int intSixthID, int intSeventhID, int intEighthID, int intNinthID,
			int intTenthID, int intEleventhID, int intTwelfthID, int intThirteenthID,
			string sDateTime, string sParameter, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sRemainder = sSource;
			string sSegment = "";
			string sTemp = "";
			int intSegmentNumber = 0;

			while (sRemainder.Length > 252)
			{
				intSegmentNumber++;
				sSegment = "" + sRemainder.Substring(0, 251);
				sTemp = "";
				// Trailing spaces move from the end of the segment to the front of the remainder,
				// so no segment but the last ends in a space; if positions 249 and 250 are spaces,
				// segment one holds 249 characters and the remainder starts with those two spaces.
				while (sSegment.EndsWith(" "))
				{
					sSegment = "" + sSegment.Substring(0, sSegment.Length-1);
					sTemp += " ";
				}
				// A segment made entirely of spaces is kept whole, since moving all of it would
				// leave an empty segment and no progress.
				if (sSegment.CompareTo("") == 0)
				{
					sSegment = sTemp;
					sTemp = "";
				}
				sRemainder = "" + sTemp + sRemainder.Substring(251);

				PutSegmentIntoLongStringsTable(iType, intObjectID, intSecondID, intThirdID,
					intFourthID, intFifthID, intSixthID, intSeventhID, intEighthID, intNinthID,
					intTenthID, intEleventhID, intTwelfthID, intThirteenthID,
					sDateTime, sParameter, intSegmentNumber, sSegment, userHash, responseBodyArrayList);
			}

			if (sRemainder.Length > 0)
			{
				intSegmentNumber++;
				PutSegmentIntoLongStringsTable(iType, intObjectID, intSecondID, intThirdID,
					intFourthID, intFifthID, intSixthID, intSeventhID, intEighthID, intNinthID,
					intTenthID, intEleventhID, intTwelfthID, intThirteenthID,
					sDateTime, sParameter, intSegmentNumber, sRemainder, userHash, responseBodyArrayList);
			}
			return true;
		}

		/// <summary>
		/// Writes a stored long string into the response, wrapped in a font tag when iColor maps to
		/// a non-empty colour in userHash, with "#" prefixed if missing. Segments are rejoined so
		/// words split at a segment edge are sent whole.
		/// </summary>
		public void AppendHtmlLongString(string sStringName, bool bReplaceSpecial, int iColor, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//	Set color of text and put color code into string
			string sColorCode = "";
			if (iColor == c.SCREENTEXTCOLOR)
			{
				sColorCode = (string)userHash["ScreenTextColor"];
			}
			else if (iColor == c.COL1TEXTCOLOR)
			{
				sColorCode = (string)userHash["Col1TextColor"];
			}
			else if (iColor == c.COL2TEXTCOLOR)
			{
				sColorCode = (string)userHash["Col2TextColor"];
			}
			else if (iColor == c.CONTROLSTEXTCOLOR)
			{
				sColorCode = (string)userHash["OptTextColor"];
			}
			if (sColorCode != null && sColorCode.CompareTo("") != 0)
			{
				if (!sColorCode.StartsWith("#"))
				{
					sColorCode = "#" + sColorCode;
				}
				responseBodyArrayList.Add("<font color=\"" + sColorCode + "\">" + "\r");
			}

			ArrayList arrList = new ArrayList();
			GetSegmentsFromLongStringIntoArrayList(sStringName, arrList, userHash, responseBodyArrayList);
			string sSend = "";
			string sTempReceive = "";

			// Every segment but the last is cut at its final space and the tail is carried into
			// the next: segments "the quick bro" and "wn fox" send "the quick" and then " brown
			// fox". A segment without a space is sent whole.
			for (int a = 0; a < arrList.Count; a++)
			{
				string sReceive = sSend + (string)arrList[a];
				sSend = "";
				int aPos = sReceive.LastIndexOf(" ");
				if (a == arrList.Count-1 || aPos == -1)
				{
					sTempReceive = "" + sSend + sReceive;
					sSend = "";
				}
				else
				{
					sTempReceive = "" + sReceive.Substring(0, aPos);
					sSend= "" + sReceive.Substring(aPos);
				}
				// Each piece is passed with SCREENTEXTCOLOR; the colour chosen by iColor comes
				// only from the surrounding font tag.
				if (bReplaceSpecial)
				{
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ReplaceSerfSpecialCodesInText(sTempReceive, userHash,
						responseBodyArrayList), false, responseBodyArrayList);
				}
				else
				{
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempReceive, false, responseBodyArrayList);
				}
			}

			//	Turn off color of text
			if (sColorCode != null && sColorCode.CompareTo("") != 0)
			{
				// Closes the font tag only when one was opened, using the same test.
				responseBodyArrayList.Add("</font>" + "\r");
			}
		}

		/// <summary>
		/// Writes a stored long string to a file, deletes its segments from the table, renames the
		/// file from the stem arguments and returns "~~file~~" plus the new name, or null when the
		/// write fails. sLongStringName must carry the eight-character "~~file~~" prefix, which is
		/// cut off to get the file name.
		/// </summary>
		public string RevertLongStringToFileReturnFilename(string sErrorStem, string sLongStringName,
			int iStringType, int intObjectID, int intSecondID, int intThirdID,
			string sDateTime, string sParm,
			string sFilenameStem1, string sObjectID, string sFilenameStem2, int iSubObjectID,
			string sFilenameStem3, string sFilenameExtension,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sOK = null;

			//	Get the long string and save it in a text file.
			if (!PutLongStringToFileInSerfTextDirectory(sLongStringName.Substring(8), c.LS_NO_DELETE, userHash, responseBodyArrayList))
			{
				// Failure returns before the delete, so the segments stay in the table when no
				// file was written.
				string sMessage = "Insert a " + sErrorStem;
				string sString = "A problem occurred inserting " + sErrorStem + " " + iSubObjectID;
				string sMessage3 = sLongStringName + " could not be written to a file.";
				AppendHtmlTotalFeedbackMessage(sMessage, sString, sMessage3,
					"Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
				return (null);
			}

			//	Delete the long string from the database.
			DeleteLongStringFromLongStringsTable(iStringType, intObjectID, intSecondID, intThirdID,
				-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, sDateTime, sParm,
				userHash, responseBodyArrayList);

			//	Move the text file to the file named from the stems.
			string sName = sFilenameStem1 + sObjectID + sFilenameStem2 + iSubObjectID + sFilenameStem3 + sFilenameExtension;
			// With stems "Item", "12", "Q", sub-object 3, "" and ".txt" the file becomes
			// Item12Q3.txt; an existing file of that name is deleted first so MoveTo can succeed.
			string sTextFileDir = c.sSerfTextDirectory;
			string sDestFilespec = sTextFileDir + sName;
			string sSourceFilename = sLongStringName.Substring(8);
			string sSourceFilespec = sTextFileDir + sSourceFilename;
			FileInfo fiInfo = new FileInfo(sSourceFilespec);
			File.Delete(sDestFilespec);
			fiInfo.MoveTo(sDestFilespec);
			sOK = "~~file~~" + sName;
			return sOK;
		}

		/// <summary>
		/// Rebuilds sText so lines end at existing CRs or at inserted CR LF pairs, breaking after
		/// the last space within iLimit characters of the line start, or cutting hard at iLimit
		/// when there is none. An existing CR line is kept only if shorter than iLimit; otherwise
		/// the text is broken as if no CR were there. For iLimit 10, "aaaa bbbbbb cc" becomes "aaaa
		/// " + CR LF + "bbbbbb cc".
		/// </summary>
		public string ReformatStringSoLongestLineIsLimitedInLength(int iLimit, string sText, bool bReplaceSpecial,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sLine = "";
			string sTotalText = "";

			bool bBroken = false;
			int iStart = 0;
			int iCR = 0;
			while (!bBroken)
			{
				iCR = sText.IndexOf((char)c.ASCII_CR, iStart);
				if (iCR != -1)
				{
					if (iCR - iStart < iLimit)
					{
						iCR++;
						sLine = sText.Substring(iStart, iCR - iStart);
						iStart = iCR;
						// An LF right after the CR stays with its line, so CR LF pairs are not
						// split; IndexOf returning iStart means the character at iStart is that
						// LF.
						if (sText.IndexOf((char)c.ASCII_LF, iStart) == iStart)
						{
							sLine += "\n";
							iStart++;
						}
						sTotalText += sLine;
					}
					else
					{
						if (sText.Length - iStart <= iLimit)
						{
							sLine = sText.Substring(iStart);
							sTotalText += sLine;
							bBroken = true;
						}
						else
						{
							int iEnd = iStart + iLimit;
							if (iEnd >= sText.Length)
							{
								iEnd = sText.Length-1;
							}
							bool bFound = false;
							while (iEnd > iStart && !bFound)
							{
								// IndexOf returning iEnd tests whether the character at iEnd is a
								// space; the scan walks back from iStart + iLimit and stops before
								// reaching iStart.
								if (sText.IndexOf((char)c.ASCII_SPACE, iEnd) == iEnd)
								{
									bFound = true;
								}
								else
								{
									iEnd--;
								}
							}
							if (bFound)
							{
								// The break goes after the space, so the space ends the emitted
								// line.
								iEnd++;
								sLine = sText.Substring(iStart, iEnd - iStart) + (char)c.ASCII_CR + (char)c.ASCII_LF + "";
								sTotalText += sLine;
								iStart = iEnd;
							}
							else
							{
								// No space in the window, so the line is cut at exactly iLimit
								// characters.
								int iWayPastEnd = iStart + iLimit;

								if (iWayPastEnd >= sText.Length)
								{
									sLine = sText.Substring(iStart);
									sTotalText += sLine;
									bBroken = true;
								}
								else
								{
									sLine = sText.Substring(iStart, iWayPastEnd - iStart) + (char)c.ASCII_CR + (char)c.ASCII_LF + "";
									sTotalText += sLine;
									iStart = iWayPastEnd;
								}
							}
						}
					}
				}
				else
				{
					// Same wrapping as above, used when no CR remains after iStart.
					if (sText.Length - iStart <= iLimit)
					{
						sLine = sText.Substring(iStart);
						sTotalText += sLine;
						bBroken = true;
					}
					else
					{
						int iEnd = iStart + iLimit;
						if (iEnd >= sText.Length)
						{
							iEnd = sText.Length-1;
						}
						bool bFound = false;
						while (iEnd > iStart && !bFound)
						{
							if (sText.IndexOf((char)c.ASCII_SPACE, iEnd) == iEnd)
							{
								bFound = true;
							}
							else
							{
								iEnd--;
							}
						}
						if (bFound)
						{
							iEnd++;
							sLine = sText.Substring(iStart, iEnd - iStart) + (char)c.ASCII_CR + (char)c.ASCII_LF + "";
							sTotalText += sLine;
							iStart = iEnd;
						}
						else
						{
							int iWayPastEnd = iStart + iLimit;

							if (iWayPastEnd >= sText.Length)
							{
								sLine = sText.Substring(iStart);
								sTotalText += sLine;
								bBroken = true;
							}
							else
							{
								sLine = sText.Substring(iStart, iWayPastEnd - iStart) + (char)c.ASCII_CR + (char)c.ASCII_LF + "";
								sTotalText += sLine;
								iStart = iWayPastEnd;
							}
						}
					}
				}
				// iStart at or past the end means all text has been copied.
				if (iStart >= sText.Length)
				{
					bBroken = true;
				}
			}
			// Replacement happens after wrapping, so replaced codes can change line lengths.
			if (bReplaceSpecial)
			{
				sTotalText = ReplaceSerfSpecialCodesInText(sTotalText, userHash, responseBodyArrayList);
			}
			return sTotalText;
		}

		/// <summary>
		/// Writes a stored long string as plain text lines of at most 72 characters where tokens
		/// allow, the first starting with sLabel and later ones indented by as many spaces.
		/// Segments are decoded from HTML hex codes, then split into tokens of non-space characters
		/// ending in one whitespace, with CR and LF written as "~~CR~~" and "~~LF~~".
		/// </summary>
		public void AppendHtmlLongStringForExport(string sFilename, string sLabel, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList arrList = new ArrayList();
			GetSegmentsFromLongStringIntoArrayList(sFilename, arrList, userHash, responseBodyArrayList);
			ArrayList segArrList = new ArrayList();

			string sSend = "";
			char cChar = (char)0;
			bool bWhiteSpace = false;
			// iPos starts at -1 so the first step reads character 0; when iPos reaches the last
			// index the walk moves to the next segment, and an empty first segment is skipped at
			// once.
			int iPos = -1;
			int iSegment = 0;
			bool bDone = false;
			string sData = "";
			string sTheText = "";
			if (arrList.Count == 0)
			{
				bDone = true;
			}
			else
			{
				sData = (string)arrList[iSegment];
				sData = ConvertHtmlHexCodesToChars(sData, false);
			}

			while(!bDone)
			{
				if (iPos == sData.Length-1)
				{
					iSegment++;
					if (iSegment == arrList.Count)
					{
						bDone = true;
					}
					else
					{
						sData = (string)arrList[iSegment];
						sData = ConvertHtmlHexCodesToChars(sData, false);
						iPos = 0;
						cChar =  sData[iPos];
					}
				}
				else
				{
					iPos++;
					cChar = sData[iPos];
				}

				if (!bDone)
				{
					// A CR or LF that follows whitespace is added to the start of the next token
					// instead of ending one: "ab \r\ncd" yields "ab " and "~~CR~~~~LF~~cd".
					if (bWhiteSpace)
					{
						if (cChar == (char)c.ASCII_CR || cChar == (char)c.ASCII_LF)
						{
							if (cChar == (char)c.ASCII_CR)
							{
								sSend += "~~CR~~";
							}
							else if (cChar == (char)c.ASCII_LF)
							{
								sSend += "~~LF~~";
							}
							continue;
						}
					}

					if (cChar == (char)c.ASCII_SPACE || cChar == (char)c.ASCII_CR || cChar == (char)c.ASCII_LF)
					{
						if (cChar == (char)c.ASCII_CR)
						{
							sSend += "~~CR~~";
						}
						else if (cChar == (char)c.ASCII_LF)
						{
							sSend += "~~LF~~";
						}
						else if (cChar == (char)c.ASCII_SPACE)
						{
							sSend += " ";
						}
						if (sSend.Length > 0)
						{
							segArrList.Add(sSend);
						}
						sSend = "";
						bWhiteSpace = true;
					}
					else
					{
						sSend = "" + sSend + cChar;
						bWhiteSpace = false;
					}
				}
			}
			if (sSend.Length > 0)
			{
				segArrList.Add(sSend);
			}

			sTheText = sLabel;
			int iLength = sTheText.Length;
			if (segArrList.Count > 0)
			{
				for (int s = 0; s < segArrList.Count; s++)
				{
					sSend = (string)segArrList[s];
					// Marker text counts toward the 72, so each "~~CR~~" takes six. A token that
					// does not fit starts a new line even if it alone exceeds the limit, and a
					// first token too long for the label line leaves the label on a line of its
					// own.
					if (iLength + sSend.Length <= 72)
					{
						sTheText += sSend;
						iLength += sSend.Length;
					}
					else
					{
						sTheText += "\r";
						responseBodyArrayList.Add(ConvertHtmlHexCodesToChars(sTheText, false));
						sTheText = "";
						for (int t = 0; t < sLabel.Length; t++)
						{
							sTheText += " ";
						}
						sTheText += sSend;
						iLength = sLabel.Length + sSend.Length;
					}
				}
			}
			// The last line is sent if it holds anything past the label, or as the label alone
			// when no tokens were found.
			if (iLength > sLabel.Length || segArrList.Count == 0)
			{
				sTheText += "\r";
				responseBodyArrayList.Add(ConvertHtmlHexCodesToChars(sTheText, false));
			}
		}

		/// <summary>
		/// Creates the first free file of temp1.txt, temp2.txt and so on in the Serf text
		/// directory, writes sSourceString into it and returns the bare name, or null after logging
		/// an IOException.
		/// </summary>
		public string PutStringToTemporaryFile(string sSourceString, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sName = null;
			string sFilespec = null;
			char cChar;

			string sFileDir = c.sSerfTextDirectory;

			int n = 0;
			bool bDone = false;
			FileStream fileStream = null;
			while (!bDone)
			{
				bDone = true;
				n++;
				sName = "temp" + n + ".txt";
				sFilespec = sFileDir + sName;
				// An existing name makes the loop try the next number.
				if (File.Exists(sFilespec))
				{
					bDone = false;
					continue;
				}
				try
				{
					File.Create(sFilespec).Close();
					fileStream = new FileStream(sFilespec, FileMode.Create);
				}
				catch (IOException ex)
				{
					string sEx = ex.ToString();
					AppendToSerfMonitorTable(sEx);
					return null;
				}
			}

			try
			{
				int aL = sSourceString.Length;
				for (int x = 0; x < aL; x++)
				{
					cChar = (char)sSourceString[x];
					// Each char becomes one byte with no encoding; Convert.ToByte throws
					// OverflowException for chars above 255.
					fileStream.WriteByte(Convert.ToByte(cChar));
				}
				fileStream.Close();
			}
			catch (IOException ex)
			{
				string sEx = ex.ToString();
				AppendToSerfMonitorTable(sEx);
				return null;
			}
			// Returns only the file name, without the directory.
			return sName;
		}

		/// <summary>
		/// Reads the file at the given path line by line into receiveArrayList, line endings
		/// removed, appending to whatever the list already holds; an open failure is logged and
		/// returns false.
		/// </summary>
		public bool GetFileIntoArrayList(string sFilename, ArrayList receiveArrayList)
		{
			FileStream fileStream;
			string sLine = "";
			try
			{
				fileStream = new FileStream(sFilename, FileMode.Open);
			}
			catch(Exception ex)
			{
				string exx = ex.ToString();
				AppendToSerfMonitorTable(exx);
				return false;
			}

			StreamReader stream = new StreamReader(fileStream);

			bool bDone = false;
			while (!bDone)
			{
				sLine = stream.ReadLine();
				if (sLine != null)
				{
					receiveArrayList.Add(sLine);
				}
				else
				{
					bDone = true;
				}
			}
			stream.Close();
			return true;
		}

		/// <summary>
		/// Writes sSourceString to sFilename one byte per char, replacing any existing file; any
		/// exception is logged and returns false.
		/// </summary>
		public bool PutStringToFile(string sSourceString, string sFilename, Hashtable userHash)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(sFilename, FileMode.Create);
			}
			catch(Exception ex)
			{
				string exx = ex.ToString();
				AppendToSerfMonitorTable(exx);
				return false;
			}

			char cChar;

			try
			{
				int aL = sSourceString.Length;
				for (int x = 0; x < aL; x++)
				{
					cChar = (char)sSourceString[x];
					fileStream.WriteByte(Convert.ToByte(cChar));
				}
				fileStream.Close();
			}
			catch (Exception ex)
			{
				string exx = ex.ToString();
				AppendToSerfMonitorTable(exx);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the strings of sourceArrayList back to back with no separator, so line endings
		/// must already be in the strings. FileMode.CreateNew makes an existing file an
		/// IOException, which is logged and returns false. Each element must be a string and each
		/// char at most 255.
		/// </summary>
		public bool PutArrayListToFile(ArrayList sourceArrayList, string sFilename, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(sFilename, FileMode.CreateNew);
			}
			catch (IOException ex)
			{
				string sEx = ex.ToString();
				AppendToSerfMonitorTable(sEx);
				return false;
			}

			string sText = "";
			char cChar;

			try
			{
				for (int s = 0; s < sourceArrayList.Count; s++)
				{
					sText = (string)sourceArrayList[s];
					int aL = sText.Length;
					for (int x = 0; x < aL; x++)
					{
						cChar = (char)sText[x];
						fileStream.WriteByte(Convert.ToByte(cChar));
					}
				}
				fileStream.Close();
			}
			catch (IOException ex)
			{
				string sEx = ex.ToString();
				AppendToSerfMonitorTable(sEx);
				return false;
			}
			return true;
		}
	}
}
