/*
 * Helpers for one partial class that read values out of a retrieved DataSet, keep a rolling
 * in-memory message log, list busy requests for monitor pages, and wrap ADO.NET calls that each
 * open their own SqlConnection for one query. The branch-variable methods build and read strings
 * whose fields are joined by "~~|~~". The "null" placeholders that AppendBranchVariables writes
 * have the same form that ReplaceNullValuesIfFoundInBranchVariableString searches for. The Get...
 * lookups call SubmitSqlExecuteScalar and trim its string result. SetUpPortals uses those lookups
 * to fill the c.portal... lists in index-aligned order. Several SQL helpers and the token replacer
 * catch errors and log them through AppendToSerfMonitorTable instead of throwing.
 */
using System;
using System.Collections;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.Web;


namespace Serf
{
	public partial class Utility
	{   



		/// <summary>
		/// Scans parameterArrayList forward from the entry after the pressed button and returns the
		/// index of the first entry whose type is one of the four button codes, or -1 if there is
		/// none. For example, with the pressed button at 2, six entries, and an action button at 5
		/// only, the result is 5.
		/// </summary>
		public int getPositionOfNextButton(
								int iPositionOfButtonPressed,
								ArrayList parameterArrayList,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			int iPositionOfNextButton = -1;
			bool bDone = false;
			int iPosition = iPositionOfButtonPressed;

			// A start index already at or past the end skips the loop, so the result stays -1.
			if (iPosition >= parameterArrayList.Count)
			{
				bDone = true;
			}

			while (!bDone)
			{
				// The index is incremented before the test, so the pressed button itself is never
				// returned.
				iPosition++;

				if (iPosition >= parameterArrayList.Count)
				{
					bDone = true;
				}
				else
				{
					// Each entry must be a boxed int; any other type makes this cast throw
					// InvalidCastException.
					int iElementType = (int)parameterArrayList[iPosition];

					if ((iElementType == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
						|| (iElementType == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
						|| (iElementType == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
						|| (iElementType == c.ELEMENT_DB_ACTION_BUTTON))
					{
						iPositionOfNextButton = iPosition;
						bDone = true;
					}
				}
			}

			return iPositionOfNextButton;
		}


		/// <summary>
		/// Appends an alt attribute only when userHash holds sKey and its converted value is
		/// non-empty; otherwise the source string comes back unchanged.
		/// </summary>
		public string AppendAltTextTag(string sSourceString, string sKey, Hashtable userHash)
		{
			string sResult = sSourceString;

			if (userHash.ContainsKey(sKey))
			{
				string sAltText = (string)userHash[sKey];
				// The value is converted with ConvertHtmlHexCodesToChars first and HTML-encoded
				// afterwards, so a quote in the text becomes &quot; and cannot end the attribute
				// early.
				sAltText = ConvertHtmlHexCodesToChars(sAltText, false);

				if (sAltText.Length > 0)
				{
					sResult = sResult + " alt=\"" + HttpUtility.HtmlEncode(sAltText) + "\"";
				}
			}

			return sResult;
		}


		/// <summary>
		/// Splits sBranchData on spaces into variable names and appends "~~|~~name~~|~~value" for
		/// each name that contains a dot. A name of the form "this.Table.Column" reads the row at
		/// iDataRecordSequencerLocation, and "Table.Column" reads row 0. For example,
		/// "this.Items.Title Users.Name" appends the Title of row 1 of Items (when the location is
		/// 1), followed by Name from row 0 of Users.
		/// </summary>
		public string AppendBranchVariables(
								string sBranchVariablesToPass,
								string sBranchData,
								int iDataRecordSequencerLocation,
								DataSet dsRetrieved,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sResult = sBranchVariablesToPass;
			string sRemainingBranchData = sBranchData;
			string sValue = "";

			// Each pass removes one name from the front of sRemainingBranchData, and the loop ends
			// when nothing is left.
			while (sRemainingBranchData.Length > 0)
			{
				string sVariable = "";

				// Trimming at the top of every pass drops the space that Substring(iSpace) keeps,
				// as well as any runs of extra spaces. A trailing blank becomes an empty name,
				// which is skipped because it has no dot.
				sRemainingBranchData = sRemainingBranchData.Trim();

				int iSpace = sRemainingBranchData.IndexOf(" ");
				if (iSpace == -1)
				{
					sVariable = sRemainingBranchData;
					sRemainingBranchData = "";
				}
				else
				{
					sVariable = sRemainingBranchData.Substring(0, iSpace);
					sRemainingBranchData = sRemainingBranchData.Substring(iSpace);
				}

				string sTableName = "";
				string sColumnName = "";

				// The prefix test ignores case. The constant 5 used below is the length of
				// "this.".
				if (sVariable.ToLower().StartsWith("this."))
				{
					// Value comes from the current record of the sequencer
					int iDot = sVariable.IndexOf(".", 5);
					if (iDot != -1)
					{
						// For "this.Items.Title", iDot is 10, which gives table "Items" and column
						// "Title"; any further dots stay in the column name.
						sTableName = sVariable.Substring(5, iDot - 5);
						sColumnName = sVariable.Substring(iDot + 1);

						if (dsRetrieved != null)
						{
							// "null" is preset so that a missing table, or one with too few rows,
							// still produces a placeholder value.
							sValue = "null";

							DataTable table = dsRetrieved.Tables[sTableName];
							if ((table != null)
								&& (table.Rows.Count > iDataRecordSequencerLocation))
							{
								DataRow row = table.Rows[iDataRecordSequencerLocation];
								if (row != null)
								{
									// A column name that the row does not have makes the DataRow
									// indexer throw; that exception is not caught here.
									sValue = row[sColumnName].ToString().TrimEnd();
									sValue = ConvertHtmlHexCodesToChars(sValue, false);
								}
							}
						}

						// A name with no dot after "this." adds nothing to the result.
						sResult = sResult + "~~|~~" + sVariable + "~~|~~" + sValue;
					}
				}
				else
				{
					// Value comes from the first record of the table
					int iDot = sVariable.IndexOf(".");
					if (iDot != -1)
					{
						// The split is made at the first dot: "Users.Name" gives table "Users" and
						// column "Name".
						sTableName = sVariable.Substring(0, iDot);
						sColumnName = sVariable.Substring(iDot + 1);

						if (dsRetrieved != null)
						{
							sValue = "null";

							DataTable table = dsRetrieved.Tables[sTableName];
							if ((table != null)
								&& (table.Rows.Count > 0))
							{
								// Only the first row is read, whatever the sequencer location is.
								DataRow row = table.Rows[0];
								if (row != null)
								{
									sValue = row[sColumnName].ToString().TrimEnd();
									sValue = ConvertHtmlHexCodesToChars(sValue, false);
								}
							}
						}

						sResult = sResult + "~~|~~" + sVariable + "~~|~~" + sValue;
					}
				}
			}

			return sResult;
		}


		/// <summary>
		/// Returns the 1-based iPosition-th field of a "~~|~~"-separated string, or "" when the
		/// position is below 1 or past the last field. Trace for "a~~|~~b~~|~~c" with position 2:
		/// the first pass finds the separator at 1 and takes "a". The second pass searches from 6,
		/// finds the separator at 7, takes Substring(6, 1) = "b", and stops.
		/// </summary>
		public string GetValueFromDoubleTildeComboValue(string sCombo, int iPosition)
		{
			string sValue = "";
			bool bDone = false;
			int iCount = 0;
			int iSeparatorsFound = 0;
			// The value -5 makes iPreviousSeparator + 5 equal 0, so the first search starts at the
			// beginning of the string.
			int iPreviousSeparator = -5;
			int iSeparator = -1;

			while (!bDone)
			{
				iCount++;
				sValue = "";

				if (iCount > iPosition)
				{
					bDone = true;
				}
				else
				{
					// This check keeps the search start within the string, because String.IndexOf
					// throws when startIndex is greater than Length.
					if (sCombo.Length >= iPreviousSeparator + 5)
					{
						iSeparator = sCombo.IndexOf("~~|~~", iPreviousSeparator + 5);
					}

					if (iSeparator == -1)
					{
						if (iPreviousSeparator + 5 > sCombo.Length)
						{
							// This branch applies only when the search start has moved past the
							// end; in that case the whole string is taken.
							sValue = sCombo;
						}
						else
						{
							// With no separator left, the last field is the text after the
							// previous separator. For "a~~|~~b~~|~~c" with position 3 this is
							// Substring(12) = "c".
							sValue = sCombo.Substring(iPreviousSeparator + 5);
						}
					}
					else
					{
						iSeparatorsFound++;

						if (iCount == 1)
						{
							// The first field runs from index 0 up to the first separator.
							sValue = sCombo.Substring(0, iSeparator);
						}
						else if (iPreviousSeparator != -1)
						{
							// A middle field lies between the end of the previous separator and
							// the start of this one.
							sValue = sCombo.Substring(iPreviousSeparator + 5, iSeparator - (iPreviousSeparator + 5));
						}
					}

					// A -1 stored here sends the next search to start at index 4; the field-count
					// check below covers that case.
					iPreviousSeparator = iSeparator;
				}

				if (iCount == iPosition)
				{
					bDone = true;
				}
			}

			// A position of 0 or less leaves the loop after one count, so the result is blanked.
			if (iCount != iPosition)
			{
				sValue = "";
			}

			// When there are n separators the string holds n + 1 fields; any position beyond that
			// returns "".
			if (iPosition > iSeparatorsFound + 1)
			{
				sValue = "";
			}

			return sValue;
		}


		/// <summary>
		/// Replaces a "null" value stored under sTableColumnIdentifier with sValueOfInputField.
		/// Example: in "~~|~~this.T.C~~|~~null~~|~~X.Y~~|~~v" with identifier "this.T.C" and value
		/// "42", the match lands at 5. The text before offset 18 is kept, "null" is dropped, and
		/// the remainder from offset 22 is appended, giving "...this.T.C~~|~~42~~|~~X.Y~~|~~v".
		/// </summary>
		public string ReplaceNullValuesIfFoundInBranchVariableString(
								string sBranchVariablesComingFromForm,
								string sValueOfInputField,
								string sTableColumnIdentifier,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sResult = sBranchVariablesComingFromForm;
			int iSearchFrom = 0;
			bool bDone = false;

			while (!bDone)
			{
				int iFound = -1;

				// The first pass first tries a match at the very start, where no leading
				// separator exists; otherwise a leading separator is required so a longer
				// identifier ending in the same text is not matched.
				if ((iSearchFrom == 0)
					&& (sBranchVariablesComingFromForm.StartsWith(sTableColumnIdentifier + "~~|~~null")))
				{
					iFound = 0;
				}
				else
				{
					// The leading separator in the search text is skipped by adding 5, so iFound
					// points at the identifier itself.
					iFound = sBranchVariablesComingFromForm.IndexOf("~~|~~" + sTableColumnIdentifier + "~~|~~null", iSearchFrom);
					if (iFound != -1)
					{
						iFound += 5;
					}
				}

				// The added constants are the lengths of "~~|~~" (5) and "null" (4), so this
				// offset is just past "null". When iFound is -1 the value is not used, because the
				// loop ends.
				iSearchFrom = iFound + sTableColumnIdentifier.Length + 5 + 4;

				// When "null" ends the string, no following separator is needed and the match is
				// kept.
				if (sResult.Length > iSearchFrom)
				{
					// "null" must be the whole value, followed by the next separator
					int iNextSeparator = sResult.IndexOf("~~|~~", iSearchFrom);
					// A match is accepted only when a separator follows right after "null", so a
					// value such as "nullable" is rejected.
					if (iNextSeparator != iSearchFrom)
					{
						iFound = -1;
					}
				}

				if (iFound == -1)
				{
					bDone = true;
				}
				else
				{
					// sBefore keeps everything up to and including the separator after the
					// identifier; sAfter starts just after the four characters of "null".
					string sBefore = sResult.Substring(0, iFound + sTableColumnIdentifier.Length + 5);
					string sAfter = sResult.Substring(iFound + sTableColumnIdentifier.Length + 5 + 4);
					sResult = sBefore + sValueOfInputField + sAfter;
				}
			}

			return sResult;
		}


		/// <summary>
		/// Replaces each "~Table.Column~" or "~this.Table.Column~" token with a value from
		/// dsRetrieved. The value comes from the row at iDataRecordSequencerLocation, or from row
		/// iIndexInMenuTableIfAny when the table is sNameOfMenuTableIfAny. Empty fields, and tables
		/// with too few rows, become "null". Tokens with no dot, or naming an unknown table, are
		/// left in place. For "Hi ~Users.Name~!", the tilde at 3 and the tilde at 14 delimit the
		/// token, and the dot at 9 splits it into table "Users" and column "Name".
		/// </summary>
		public string replaceVariablesBeginningWithTildeOrTildeThis(
								int iPurpose,
								string sSourceString,
								DataSet dsRetrieved,
								int iDataRecordSequencerLocation,
								string sNameOfMenuTableIfAny,
								int iIndexInMenuTableIfAny,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			// userHash must hold "Level" as a boxed int, or this cast throws.
			int iLevel = (int)userHash["Level"];

			string sResult = sSourceString;
			bool bDone = false;
			int iStart = -1;
			int iPrefixLength = 0;

			while (!bDone)
			{
				int iFound = -1;

				if (sResult.Length == iStart)
				{
					bDone = true;
				}
				else
				{
					// The search runs on a lowercased copy, so "~This." also matches. It is
					// treated as the "this" form only when it is the very next tilde; otherwise an
					// earlier plain "~" is handled first.
					iFound = sResult.ToLower().IndexOf("~this.", iStart + 1);
					if ((iFound != -1)
						&& (iFound == sResult.IndexOf("~", iStart + 1)))
					{
						// The 6 characters of "~this." are skipped, so "this" is never read as a
						// table name.
						iPrefixLength = 6;
					}
					else
					{
						iFound = sResult.ToLower().IndexOf("~", iStart + 1);
						if (iFound != -1)
						{
							iPrefixLength = 1;
						}
						else
						{
							bDone = true;
						}
					}
				}

				if (!bDone)
				{
					// The next search resumes after this tilde. After a replacement, that position
					// holds the inserted value.
					iStart = iFound;

					int iEnd = sResult.IndexOf("~", iStart + 1);
					// A tilde with no partner ends all processing, and later text is left as it
					// is.
					if (iEnd == -1)
					{
						bDone = true;
					}
					else
					{
						// The dot is searched for only between the two tildes, so a dot elsewhere
						// cannot split the token.
						int iDot = sResult.IndexOf(".", iStart + iPrefixLength, iEnd - (iStart + iPrefixLength));

						if ((iDot != -1)
							&& (dsRetrieved != null))
						{
							string sValue = "";
							string sTableName = sResult.Substring(iStart + iPrefixLength, iDot - (iStart + iPrefixLength));
							string sColumnName = sResult.Substring(iDot + 1, iEnd - (iDot + 1));

							DataTable table = dsRetrieved.Tables[sTableName];
							if (table != null)
							{
								if (table.Rows.Count > iDataRecordSequencerLocation)
								{
									DataRow row = table.Rows[iDataRecordSequencerLocation];

									if (sTableName.Equals(sNameOfMenuTableIfAny))
									{
										// For the menu table, the row chosen is
										// iIndexInMenuTableIfAny instead of the sequencer
										// location.
										row = table.Rows[iIndexInMenuTableIfAny];
									}

									if (row != null)
									{
										try
										{
											sValue = row[sColumnName].ToString().TrimEnd();
											sValue = ConvertHtmlHexCodesToChars(sValue, false);

											// An empty field becomes the same "null" marker that
											// is used for missing rows.
											if (sValue.Length == 0)
											{
												sValue = "null";
											}

											string sVariable = sResult.Substring(iStart, iEnd + 1 - iStart);
											// The whole token, tildes included, is the text
											// replaced.
											sResult = ReplaceSubstringInString(sResult, sVariable, sValue, userHash, responseBodyArrayList);
										}
										catch (System.Exception ex)
										{
											// A failed lookup is always logged to the monitor
											// lists.
											string sMessage = "An error occured retrieving the data field named " 
												+ sColumnName 
												+ "; the error message is:<p>";

											AppendToSerfMonitorTable(sMessage);
											AppendToSerfMonitorTable(ex.Message);

											// The author also sees the advisory on the page, but
											// only at Level 3 or below and not during the two edit
											// displays.
											if ((iLevel <= 3)
												&& (iPurpose != c.DISPLAYforSYLLABUS_EDIT)
												&& (iPurpose != c.DISPLAYforITEM_EDIT))
											{
												AppendHtmlAuthorAdvisory(sMessage + ex.Message, userHash, responseBodyArrayList);
											}
										}
									}
								}
								else
								{
									// A table with too few rows for the sequencer location still
									// gets its token replaced, with "null".
									sValue = "null";
									string sVariable = sResult.Substring(iStart, iEnd + 1 - iStart);
									sResult = ReplaceSubstringInString(sResult, sVariable, sValue, userHash, responseBodyArrayList);
								}
							}
						}
					}
				}
			}

			return sResult;
		}


		#region Monitoring

		/// <summary>
		/// Renders a self-posting form containing one table row per entry in
		/// c.currentCommandProcessingHashtable. Each row shows the URL source, start time, elapsed
		/// milliseconds and command, all looked up under the same key in the three parallel
		/// hashtables. Pressing Update posts back to the MonitorThreads URL.
		/// </summary>
		public void monitorThreads(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?MonitorThreads", responseBodyArrayList);

			AppendHtmlHeading("Busy Threads", true, false, 2, userHash, responseBodyArrayList);

			DataTable threadMonitorTable = new DataTable("ThreadMonitorTable");

			DataColumn threadColumn = new DataColumn();
			threadColumn.DataType = Type.GetType("System.String");
			threadColumn.ColumnName = "Thread";
			threadColumn.DefaultValue = "";
			threadMonitorTable.Columns.Add(threadColumn);

			DataColumn urlSourceColumn = new DataColumn();
			urlSourceColumn.DataType = Type.GetType("System.String");
			urlSourceColumn.ColumnName = "UrlSource";
			urlSourceColumn.DefaultValue = "";
			threadMonitorTable.Columns.Add(urlSourceColumn);

			DataColumn timeBeganColumn = new DataColumn();
			timeBeganColumn.DataType = Type.GetType("System.String");
			timeBeganColumn.ColumnName = "TimeBegan";
			timeBeganColumn.DefaultValue = "";
			threadMonitorTable.Columns.Add(timeBeganColumn);

			DataColumn msecColumn = new DataColumn();
			msecColumn.DataType = Type.GetType("System.String");
			msecColumn.ColumnName = "Msec";
			msecColumn.DefaultValue = "";
			threadMonitorTable.Columns.Add(msecColumn);

			DataColumn commandColumn = new DataColumn();
			commandColumn.DataType = Type.GetType("System.String");
			commandColumn.ColumnName = "Command";
			commandColumn.DefaultValue = "";
			threadMonitorTable.Columns.Add(commandColumn);

			IDictionaryEnumerator enumerator = c.currentCommandProcessingHashtable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				DataRow row = threadMonitorTable.NewRow();

				string sThread = "" + (long)userHash["RequestCounter"];
				row["Thread"] = sThread;

				string sKey = enumerator.Key.ToString();

				// All three hashtables are read with the key of the entry being enumerated, so
				// they must share keys.
				row["UrlSource"] = c.currentCommandUrlSourceHashtable[sKey];

				DateTime timeBegan = (DateTime)c.currentCommandProcessingTimestampHashtable[sKey];
				row["TimeBegan"] = timeBegan.ToLongTimeString();

				DateTime timeNow = DateTime.Now;
				// DateTime ticks are 100 ns each, so dividing by 10,000 gives milliseconds; for
				// example, 25,000,000 ticks becomes 2,500 ms.
				long lMsec = timeNow.Ticks - timeBegan.Ticks;
				lMsec /= 10000;
				row["Msec"] = lMsec;

				row["Command"] = (string)c.currentCommandProcessingHashtable[sKey];

				// The table has no primary key, so LoadDataRow always adds a new row, already
				// accepted.
				threadMonitorTable.LoadDataRow(row.ItemArray, true);
			}

			AppendHtmlDataTable(threadMonitorTable, "Busy Threads", true, 
				c.iQueueCapacity + 2, c.iQueueCapacity + 2, 
				true, "600", userHash, responseBodyArrayList);

			// The rows are cleared once the table has been rendered into responseBodyArrayList.
			threadMonitorTable.Clear();

			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlSubmitButton("Update", false, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}


		/// <summary>
		/// Renders the message log as a two-column table. The timestamp and message lists are read
		/// at the same index, so they must stay the same length.
		/// </summary>
		public void monitorConsole(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlHeading("Serf Console Messages", true, false, 2, userHash, responseBodyArrayList);

			DataTable monitorTable = new DataTable("SerfMonitorTable");

			DataColumn timeStampColumn = new DataColumn();
			timeStampColumn.DataType = Type.GetType("System.String");
			timeStampColumn.ColumnName = "TimeStamp";
			timeStampColumn.DefaultValue = "TimeStamp";
			monitorTable.Columns.Add(timeStampColumn);

			DataColumn messageColumn = new DataColumn();
			messageColumn.DataType = Type.GetType("System.String");
			messageColumn.ColumnName = "Message";
			messageColumn.DefaultValue = "Message";
			monitorTable.Columns.Add(messageColumn);

			// Most recent messages first
			for (int i = c.monitorDateTimeArrayList.Count - 1; i >= 0; i--)
			{
				DataRow row = monitorTable.NewRow();
				// Each timestamp was stored as a long-time string when its message was appended.
				row["TimeStamp"] = c.monitorDateTimeArrayList[i];
				row["Message"] = c.monitorMessageArrayList[i];
				monitorTable.LoadDataRow(row.ItemArray, true);
			}

			AppendHtmlDataTable(monitorTable, "Console Messages", true, 
				c.iQueueCapacity + 2, c.iQueueCapacity + 2, 
				true, "600", userHash, responseBodyArrayList);

			monitorTable.Clear();
		}


		/// <summary>
		/// Keeps the log as a bounded queue. With iQueueCapacity 10, the eighth entry pushes out
		/// the oldest before the new one is added, so at most 8 entries remain. With a capacity of
		/// 2 or less, the second condition still lets one entry stay.
		/// </summary>
		public void AppendToSerfMonitorTable(string sMessage)
		{
			if ((c.monitorDateTimeArrayList.Count >= c.iQueueCapacity - 2)
				&& (c.monitorDateTimeArrayList.Count > 0))
			{
				// The oldest entries are removed from both lists together so that their indexes
				// stay aligned.
				c.monitorDateTimeArrayList.RemoveAt(0);
				c.monitorMessageArrayList.RemoveAt(0);
			}

			c.monitorDateTimeArrayList.Add(DateTime.Now.ToLongTimeString());
			c.monitorMessageArrayList.Add(sMessage);
		}


		/// <summary>
		/// Both lists are emptied together so that their indexes stay aligned.
		/// </summary>
		public void ClearSerfMonitorTable()
		{
			c.monitorDateTimeArrayList.Clear();
			c.monitorMessageArrayList.Clear();
		}

		#endregion


		#region Submit SQL queries and commands

		/// <summary>
		/// Opens a new connection for every call and returns a reader that closes the connection
		/// when the reader is closed, so the caller must close the reader. If ExecuteReader fails,
		/// the method returns null and logs only when bReportErrorsToMonitor is set. A failure in
		/// Open is outside the try and reaches the caller.
		/// </summary>
		public SqlDataReader SubmitSqlExecuteReader(
															string sQuery,
															bool bReportErrorsToMonitor,
															Hashtable userHash)
		{
			SqlDataReader rdr = null;

			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Submitting query: " + sQuery;
				WriteTraceMessage(sMessage, userHash);
			}

			string sConnectString = c.sSqlConnectionString;

			SqlConnection conn = 
				new SqlConnection(c.sSqlConnectionString);
			SqlCommand cmd = new SqlCommand(sQuery, conn);
			cmd.Connection.Open();
            try 
			{

			    // CommandBehavior.CloseConnection ties the connection's lifetime to the reader.
			    rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);


			}
			catch (System.Exception ex)
			{
				string sMessage = "While executing the command " 
										+ sQuery
										+ " during SubmitSqlExecuteReader," 
										+ " the following error occurred: "
										+ ex.ToString();

				if (bReportErrorsToMonitor)
				{
					AppendToSerfMonitorTable(sMessage);
				}
				
			}

			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Returning DataReader";
				WriteTraceMessage(sMessage, userHash);
			}

			return rdr;
		}


		/// <summary>
		/// Returns the first column of the first row, or null when there are no rows. A database
		/// NULL comes back as DBNull.Value, not as null. Exceptions from Open or the query reach
		/// the caller.
		/// </summary>
		public object SubmitSqlExecuteScalar(string sQuery, Hashtable userHash)
		{
			object objFirstRowFirstColumn = null;

			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Submitting query: " + sQuery;
				WriteTraceMessage(sMessage, userHash);
			}

			SqlConnection conn = 
				new SqlConnection(c.sSqlConnectionString);
			SqlCommand cmd = new SqlCommand(sQuery, conn);

			cmd.Connection.Open();

			objFirstRowFirstColumn = cmd.ExecuteScalar();

			cmd.Connection.Close();


			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Returning objFirstRowFirstColumn";
				WriteTraceMessage(sMessage, userHash);
			}

			return objFirstRowFirstColumn;
		}


		/// <summary>
		/// Runs a query with one named parameter and returns ExecuteScalar's result, with the same
		/// null and DBNull behaviour as SubmitSqlExecuteScalar.
		/// </summary>
		private object SubmitSqlExecuteScalarWithParameter(
															string sQuery,
															string sParameterName,
															string sParameterValue,
															Hashtable userHash)
		{
			object objFirstRowFirstColumn = null;

			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Submitting query: " + sQuery;
				WriteTraceMessage(sMessage, userHash);
			}

			SqlConnection conn = 
				new SqlConnection(c.sSqlConnectionString);
			SqlCommand cmd = new SqlCommand(sQuery, conn);

			// A null value is sent as DBNull.Value, because ADO.NET treats a parameter whose Value
			// is null as not supplied.
			object objParameterValue = DBNull.Value;
			if (sParameterValue != null)
			{
				objParameterValue = sParameterValue;
			}
			cmd.Parameters.Add(new SqlParameter(sParameterName, objParameterValue));

			cmd.Connection.Open();

			objFirstRowFirstColumn = cmd.ExecuteScalar();

			cmd.Connection.Close();


			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Returning objFirstRowFirstColumn";
				WriteTraceMessage(sMessage, userHash);
			}

			return objFirstRowFirstColumn;
		}

		/// <summary>
		/// Opens a command on a connection of its own, with each entry of hashParameters (name
		/// such as "@UserID", value) as an SqlParameter of sQuery.
		/// </summary>
		private SqlCommand OpenSqlCommandWithParameters(string sQuery, Hashtable hashParameters, Hashtable userHash)
		{
			if ((c.bSystemTrace) && (c.bTraceSql))
			{
				WriteTraceMessage("Submitting query: " + sQuery, userHash);
			}
			SqlConnection conn = new SqlConnection(c.sSqlConnectionString);
			SqlCommand cmd = new SqlCommand(sQuery, conn);
			// Every entry becomes one parameter. Keys must be strings, or the cast below throws.
			foreach (DictionaryEntry entry in hashParameters)
			{
				object objValue = entry.Value;
				if (objValue == null)
				{
					objValue = DBNull.Value;
				}
				cmd.Parameters.Add(new SqlParameter((string) entry.Key, objValue));
			}
			// The opened connection belongs to the caller; each wrapper below closes it.
			cmd.Connection.Open();
			return cmd;
		}

		/// <summary>
		/// Runs a parameterized query and returns its reader, which closes the connection when it
		/// is closed, or null after reporting the error to the monitor table.
		/// </summary>
		public SqlDataReader SubmitSqlExecuteReaderWithParameters(string sQuery, Hashtable hashParameters, Hashtable userHash)
		{
			// Open happens before the try, so a connection failure reaches the caller instead of
			// returning null.
			SqlCommand cmd = OpenSqlCommandWithParameters(sQuery, hashParameters, userHash);
			try
			{
				return cmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (Exception ex)
			{
				// When ExecuteReader fails, no reader will own the connection, so it is closed
				// here.
				cmd.Connection.Close();
				AppendToSerfMonitorTable("While executing the command " + sQuery + " during SubmitSqlExecuteReaderWithParameters," +
					" the following error occurred: " + ex.ToString());
				return null;
			}
		}

		/// <summary>
		/// Runs a parameterized query and returns the first column of its first row, or null when
		/// there is no row or the value is NULL.
		/// </summary>
		public object SubmitSqlExecuteScalarWithParameters(string sQuery, Hashtable hashParameters, Hashtable userHash)
		{
			SqlCommand cmd = OpenSqlCommandWithParameters(sQuery, hashParameters, userHash);
			object objFirstRowFirstColumn = null;
			try
			{
				// An exception here still reaches the caller after the finally block has closed
				// the connection.
				objFirstRowFirstColumn = cmd.ExecuteScalar();
			}
			finally
			{
				cmd.Connection.Close();
			}
			// DBNull is mapped to null, so callers need only one check for "no value".
			if (objFirstRowFirstColumn == DBNull.Value)
			{
				objFirstRowFirstColumn = null;
			}
			return objFirstRowFirstColumn;
		}

		/// <summary>
		/// Runs a parameterized insert, update or delete and returns the number of rows affected.
		/// </summary>
		public int SubmitSQLExecuteNonQueryWithParameters(string sQuery, Hashtable hashParameters, Hashtable userHash)
		{
			SqlCommand cmd = OpenSqlCommandWithParameters(sQuery, hashParameters, userHash);
			int iRecordsAffectedCount = 0;
			try
			{
				// ExecuteNonQuery returns the number of rows affected by insert, update or delete,
				// and -1 for other statements.
				iRecordsAffectedCount = cmd.ExecuteNonQuery();
			}
			finally
			{
				cmd.Connection.Close();
			}
			return iRecordsAffectedCount;
		}

		/// <summary>
		/// Runs one statement on the main connection string and returns its affected-row count;
		/// exceptions reach the caller.
		/// </summary>
		public int SubmitSQLExecuteNonQuery(string sQuery, Hashtable userHash)
		{   
			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Submitting nonquery: " + sQuery;
				WriteTraceMessage(sMessage, userHash);
			}
            
			int iRecordsAffectedCount = 0;

			SqlConnection conn = 
				new SqlConnection(c.sSqlConnectionString);
			SqlCommand cmd = new SqlCommand(sQuery, conn);

			cmd.Connection.Open();

			iRecordsAffectedCount = cmd.ExecuteNonQuery();
			cmd.Connection.Close();

			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Returning nonquery count = " + iRecordsAffectedCount;
				WriteTraceMessage(sMessage, userHash);
			}

			return iRecordsAffectedCount;
		}
		/// <summary>
		/// Runs sQuery against the connection string stored for iDataSourceID, unless that string
		/// names the same database as c.sSqlConnectionString. In that case it returns 0 without
		/// running anything. Failures in Open or execution are logged and the method returns 0. A
		/// malformed string throws from the SqlConnection constructor, before the try.
		/// </summary>
		public int SubmitSQLExecuteNonQuerySpecifyDatasource
							(
							string sQuery, 
							int iDataSourceID,
							Hashtable userHash, 
							ArrayList responseBodyArrayList
							)
		{   
			string sConnectionString = 
					GetDataSourceConnectionString(iDataSourceID, userHash, responseBodyArrayList);

			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Submitting nonquery: " + sQuery;
				WriteTraceMessage(sMessage, userHash);
			}
            
			int iRecordsAffectedCount = 0;

			SqlConnection conn = new SqlConnection( c.sSqlConnectionString);

			SqlConnection connSpecified = new SqlConnection(sConnectionString);

			// Database is read from the connection strings without opening either connection. For
			// example, both naming Initial Catalog X returns 0 here.
			if (conn.Database.Equals(connSpecified.Database))
			{
				// Same as serf database, no need to recompute 
				// connection string or re-execute query.
				return 0;
			}


			try 
			{
				SqlCommand cmd = new SqlCommand(sQuery, connSpecified);

				// When no data source row exists, the connection string is "", so Open throws
				// here; the error is logged and 0 is returned.
				cmd.Connection.Open();

				iRecordsAffectedCount = cmd.ExecuteNonQuery();
				cmd.Connection.Close();

				if ((c.bSystemTrace)
					&& (c.bTraceSql))
				{
					string sMessage = "Returning nonquery count = " + iRecordsAffectedCount;
					WriteTraceMessage(sMessage, userHash);
				}
			} 
			catch (System.Exception ex)
			{
				string sMessage = "While executing the command " 
									+ sQuery
									+ " during SubmitSQLExecuteNonQuerySpecifyDatasource," 
									+ " the following error occurred: "
									+ ex.ToString();

				AppendToSerfMonitorTable(sMessage);
				
 			}

			return iRecordsAffectedCount;
		}


		/// <summary>
		/// Same as SubmitSQLExecuteNonQuery but with a command timeout.
		/// </summary>
		public int SubmitSQLExecuteNonQuery(string sQuery, int iTimeout, Hashtable userHash)
		{   
			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Submitting nonquery: " + sQuery;
				WriteTraceMessage(sMessage, userHash);
			}
            
			int iRecordsAffectedCount = 0;

			SqlConnection conn = 
				new SqlConnection(c.sSqlConnectionString);
			SqlCommand cmd = new SqlCommand(sQuery, conn);
			// CommandTimeout is in seconds, and 0 waits without limit.
			cmd.CommandTimeout = iTimeout;
				
			cmd.Connection.Open();

			iRecordsAffectedCount = cmd.ExecuteNonQuery();
			cmd.Connection.Close();

			if ((c.bSystemTrace)
				&& (c.bTraceSql))
			{
				string sMessage = "Returning nonquery count = " + iRecordsAffectedCount;
				WriteTraceMessage(sMessage, userHash);
			}

			return iRecordsAffectedCount;
		}
		/// <summary>
		/// Returns the OwnerID for the roster, or 0 when no row matches. The column must come back
		/// as an int for the cast to succeed.
		/// </summary>
		public int getOwnerIDofRoster(
								int intRosterID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			int intOwnerID = 0;

			string sQuery;

			sQuery = "Select OwnerID from RosterIndex where RosterID = " + intRosterID;
			
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				intOwnerID = (int)objResult;
			}
			return intOwnerID;
		}
		#endregion



		#region Privileges
		/// <summary>
		/// Appends 13 code/name pairs to two parallel lists, so the name at each index labels the
		/// code at the same index. Nothing is cleared first, so a second call adds duplicates.
		/// </summary>
		public void LoadPrivilegesTypeCodesArrayList(
													Hashtable userHash,
													ArrayList responseBodyArrayList)
		{
			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_LIST_STUDENTS);
			c.privilegesNamesArrayList.Add("List Students");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_LIST_ASSISTANTS);
			c.privilegesNamesArrayList.Add("List Assistants");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_LIST_INSTRUCTORS);
			c.privilegesNamesArrayList.Add("List Instructors");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_LIST_ADMINISTRATORS);
			c.privilegesNamesArrayList.Add("List Administrators");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_LIST_SYSTEM_STAFF);
			c.privilegesNamesArrayList.Add("List System Staff");


			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_CREATE_STUDENT);
			c.privilegesNamesArrayList.Add("Create Student");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_CREATE_ASSISTANT);
			c.privilegesNamesArrayList.Add("Create Assistant");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_CREATE_INSTRUCTOR);
			c.privilegesNamesArrayList.Add("Create Instructor");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_ASSIGN_ASSISTANT);
			c.privilegesNamesArrayList.Add("Assign Assistant");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_UNASSIGN_ASSISTANT);
			c.privilegesNamesArrayList.Add("Unassign Assistant");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_ADD_STUDENT_TO_ROSTER);
			c.privilegesNamesArrayList.Add("Add Student to Roster");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_DROP_STUDENT_FROM_ROSTER);
			c.privilegesNamesArrayList.Add("Drop Student from Roster");

			c.privilegesTypeCodesArrayList.Add(c.PRIVILEGE_TEAM_TEACHING);
			c.privilegesNamesArrayList.Add("Team Teaching");

		}
		#endregion

		#region various Gets attributes


		/// <summary>
		/// Returns the trimmed Title for the data source, or "" when no row matches.
		/// </summary>
		public string GetDataSourceTitle(
								int iDataSourceID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sQuery = "select Title from DataSources where DataSourceID = " + iDataSourceID;
					
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				sTitle = (string) objResult;

				if (sTitle != null)
				{
					sTitle = sTitle.Trim();
				}
				else
				{
					sTitle = "";
				}
			}
			
            return sTitle;
        }

		/// <summary>
		/// Returns the trimmed DataSource value used as a connection string, or "" when no row
		/// matches. SubmitSQLExecuteNonQuerySpecifyDatasource depends on this.
		/// </summary>
		public string GetDataSourceConnectionString(
								int iDataSourceID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sConnectionString = "";

			string sQuery = "select DataSource from DataSources where DataSourceID = " + iDataSourceID;
					
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				sConnectionString = (string) objResult;

				if (sConnectionString != null)
				{
					sConnectionString = sConnectionString.Trim();
				}
				else
				{
					sConnectionString = "";
				}
			}
			
            return sConnectionString;
        }
		/// <summary>
		/// Returns the trimmed role Title, or "" when no row matches.
		/// </summary>
		public string GetRoleTitle(
								int iRoleID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sTitle = "";

			string sQuery = "select Title from RolesIndex where RoleID = " + iRoleID;
					
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				sTitle = (string) objResult;

				if (sTitle != null)
				{
					sTitle = sTitle.Trim();
				}
				else
				{
					sTitle = "";
				}
			}
			
            return sTitle;
        }

		/// <summary>
		/// Looks up the ItemID with a parameterized query and returns -1 when no row matches.
		/// ItemID must come back as an int.
		/// </summary>
		public int GetItemIDofTicketOffice(
								string sTicketOfficeID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			int iItemID = -1;

			string sQuery = "select ItemID from TicketOfficeIndex where TicketOfficeID = @TicketOfficeID";
					
			object objResult;
			objResult = SubmitSqlExecuteScalarWithParameter(sQuery, "@TicketOfficeID", sTicketOfficeID, userHash);
					
			if (objResult != null)
			{
				iItemID = (int) objResult;
			}
			
            return iItemID;
        }

		/// <summary>
		/// Reads Value from the Portals row with this PortalID and Parameter 2, trimmed, or "" when
		/// no row matches.
		/// </summary>
		public string GetPortalCourseID(
								int iPortalID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sID = "";

			string sQuery = "select Value from Portals where PortalID = " + iPortalID 
							+ " and Parameter = " + 2;
					
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				sID = (string) objResult;

				if (sID != null)
				{
					sID = sID.Trim();
				}
				else
				{
					sID = "";
				}
			}
			
            return sID;
        }

		
		/// <summary>
		/// Same lookup as GetPortalCourseID, with Parameter 3.
		/// </summary>
		public string GetPortalRoleID(
								int iPortalID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sID = "";

			string sQuery = "select Value from Portals where PortalID = " + iPortalID 
							+ " and Parameter = " + 3;
					
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				sID = (string) objResult;

				if (sID != null)
				{
					sID = sID.Trim();
				}
				else
				{
					sID = "";
				}
			}
			
            return sID;
        }


		/// <summary>
		/// Same lookup as GetPortalCourseID, with Parameter 4.
		/// </summary>
		public string GetPortalTicketOfficeID(
								int iPortalID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sID = "";

			string sQuery = "select Value from Portals where PortalID = " + iPortalID 
							+ " and Parameter = " + 4;
					
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				sID = (string) objResult;

				if (sID != null)
				{
					sID = sID.Trim();
				}
				else
				{
					sID = "";
				}
			}
			
            return sID;
        }
		/// <summary>
		/// Same lookup as GetPortalCourseID, with Parameter 1.
		/// </summary>
		public string GetPortalDomainName(
								int iPortalID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sName = "";

			string sQuery = "select Value from Portals where PortalID = " + iPortalID 
							+ " and Parameter = " + 1;
					
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				sName = (string) objResult;

				if (sName != null)
				{
					sName = sName.Trim();
				}
				else
				{
					sName = "";
				}
			}
			
            return sName;
        }


		/// <summary>
		/// Same lookup as GetPortalCourseID, with Parameter 5.
		/// </summary>
		public string GetPortalDatabaseConnectionString(
								int iPortalID,
								Hashtable userHash,
								ArrayList responseBodyArrayList)
		{
			string sConnectionString = "";

			string sQuery = "select Value from Portals where PortalID = " + iPortalID 
							+ " and Parameter = " + 5;
					
			object objResult;
			objResult = SubmitSqlExecuteScalar(sQuery, userHash);
					
			if (objResult != null)
			{
				sConnectionString = (string) objResult;

				if (sConnectionString != null)
				{
					sConnectionString = sConnectionString.Trim();
				}
				else
				{
					sConnectionString = "";
				}
			}
			
            return sConnectionString;
        }
		/// <summary>
		/// Drops the final character of the last string, changing the list in place and returning
		/// the same list. For example, ["a,", "b,"] becomes ["a,", "b"]. An empty list, or an empty
		/// last string, throws ArgumentOutOfRangeException.
		/// </summary>
		public ArrayList RemoveLastCharFromLastStringInArray(ArrayList arrayList)
		{
			string sLastString = (string)arrayList[arrayList.Count -1];

			sLastString = sLastString.Substring(0, sLastString.Length -1);

			arrayList[arrayList.Count -1] = sLastString;
			return arrayList;
		}
		
		#endregion

		#region SetUpPortals   

		/// <summary>
		/// Rebuilds eight parallel portal lists. The ID, owner and title of each portal with a
		/// non-blank title come from portalindex in PortalID order. Then five Portals lookups per
		/// portal fill the other lists, so index i in every list describes the same portal.
		/// </summary>
		public void SetUpPortals(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Every list is cleared first, so repeated calls rebuild the lists instead of
			// appending to them.
			c.portalIDArrayList.Clear();
			c.portalOwnerIDArrayList.Clear();
			c.portalTitleArrayList.Clear();
			c.portalDomainNameArrayList.Clear();
			c.portalCourseIDArrayList.Clear();
			c.portalRoleIDArrayList.Clear();
			c.portalTicketOfficeIDArrayList.Clear();
			c.portalDatabaseConnectionStringArrayList.Clear();
			
			int iPortalID = -1;
			int iPortalOwnerID = -1;
			string sPortalTitle = null;

			
			string sQuery = "select * from portalindex order by portalID";

			SqlDataReader rdr = SubmitSqlExecuteReader(sQuery, true, userHash);

			// A null reader, from a logged query failure, or an empty result leaves every list
			// empty.
			if ((rdr != null) && (rdr.Read()))
			{
				iPortalID = -1;
				iPortalOwnerID = -1;

				bool bLooping = true;
				while (bLooping)
				{
					iPortalID = (int)rdr["PortalID"];				
					iPortalOwnerID = (int)rdr["OwnerID"];
					sPortalTitle = (string)rdr["Title"];

					if (sPortalTitle != null)
					{
						sPortalTitle = sPortalTitle.Trim();
					}
					else
					{
						sPortalTitle = "";
					}
                        
					// Portals with blank titles are left out of all the lists.
					if (sPortalTitle.Length > 0)
					{
						c.portalIDArrayList.Add(iPortalID);
						c.portalOwnerIDArrayList.Add(iPortalOwnerID);
						c.portalTitleArrayList.Add(sPortalTitle);
					}


					bLooping = rdr.Read();
				}
			}
			
			if (rdr != null)
			{
				// Because of CommandBehavior.CloseConnection, closing the reader also closes its
				// connection.
				rdr.Close();
			}
			

			// With no portals, the five per-portal lists stay empty.
			if (c.portalIDArrayList.Count == 0)
			{
				// No portal data continue
				return;
			}

			// Each portal costs five separate queries, each on its own connection. The lists are
			// appended in the same order to keep them aligned.
			for (int i = 0; i < c.portalIDArrayList.Count; i++)
			{
				iPortalID = (int)c.portalIDArrayList[i];

				string sDomainName = GetPortalDomainName(iPortalID, userHash, responseBodyArrayList);

				c.portalDomainNameArrayList.Add(sDomainName);

				string sCourseID = GetPortalCourseID(iPortalID, userHash, responseBodyArrayList);

				c.portalCourseIDArrayList.Add(sCourseID);

				string sRoleID = GetPortalRoleID(iPortalID, userHash, responseBodyArrayList);

				c.portalRoleIDArrayList.Add(sRoleID);

				string sTicketOfficeID = GetPortalTicketOfficeID(iPortalID, userHash, responseBodyArrayList);

				c.portalTicketOfficeIDArrayList.Add(sTicketOfficeID);

				string sDatabaseConnectionString = GetPortalDatabaseConnectionString(iPortalID, userHash, responseBodyArrayList);

				c.portalDatabaseConnectionStringArrayList.Add(sDatabaseConnectionString);

			}
		}
		#endregion


		#region NewAccount form checks

		/// <summary>
		/// Returns true when any Users row has this email. The value is passed through
		/// ConvertCriticalCharsToHtmlHexCodes first, so it matches only column values held in that
		/// converted form.
		/// </summary>
		public bool doesEmailAlreadyExist(
												string sEmail, 
												Hashtable userHash,
												ArrayList responseBodyArrayList)
		{
			string sQuery = "select email from Users where ";
                    
			sQuery = sQuery + "email = @Email";

			object objResult = SubmitSqlExecuteScalarWithParameter(sQuery, "@Email", ConvertCriticalCharsToHtmlHexCodes(sEmail), userHash);
					
			if (objResult != null)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns true when any Users row has this SerfName, compared in the converted form
		/// produced by ConvertCriticalCharsToHtmlHexCodes.
		/// </summary>
		public bool doesUserAlreadyExist(
												string sSerfName, 
												Hashtable userHash,
												ArrayList responseBodyArrayList)
		{
			string sQuery = "select UserID from Users where ";
                    
			sQuery = sQuery + "SerfName = @SerfName";

			object objResult = SubmitSqlExecuteScalarWithParameter(sQuery, "@SerfName", ConvertCriticalCharsToHtmlHexCodes(sSerfName), userHash);
					
			if (objResult != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true when any Users row has this Ticket, compared in the converted form produced
		/// by ConvertCriticalCharsToHtmlHexCodes.
		/// </summary>
		public bool doesTicketAlreadyExist(
												string sTicket, 
												Hashtable userHash,
												ArrayList responseBodyArrayList)
		{
			string sQuery = "select UserID from Users where ";
                    
			sQuery = sQuery + "Ticket = @Ticket";

			object objResult = SubmitSqlExecuteScalarWithParameter(sQuery, "@Ticket", ConvertCriticalCharsToHtmlHexCodes(sTicket), userHash);
					
			if (objResult != null)
			{
				return true;
			}
			return false;
		}
		#endregion


		/// <summary>
		/// Returns false when either sidebar setting equals "yes" in any letter case. A missing key
		/// counts the same as a setting other than "yes".
		/// </summary>
		public bool IsSidebarAbsent(Hashtable userHash)
		{
			bool bIsSidebarAbsent = true;

			string sLeftSidebar = "";
			if (userHash.ContainsKey("DisplayLeftSidebar"))
			{
				sLeftSidebar = (string)userHash["DisplayLeftSidebar"];
			}

			if (sLeftSidebar.ToLower().Equals("yes"))
			{
				bIsSidebarAbsent = false;
			}

			string sRightSidebar = "";
			if (userHash.ContainsKey("DisplayRightSidebar"))
			{
				sRightSidebar = (string)userHash["DisplayRightSidebar"];
			}

			if (sRightSidebar.ToLower().Equals("yes"))
			{
				bIsSidebarAbsent = false;
			}
			return bIsSidebarAbsent;
		}

		/// <summary>
		/// Uppercases only the first character, using the current culture; for example, "abc"
		/// becomes "Abc". An empty string is returned as it is, and null throws.
		/// </summary>
		public string Capitalize(string sSourceString)
		{
			if (sSourceString.Length == 0)
			{
				return sSourceString;
			}

			string sResult = sSourceString.Substring(0, 1);
			sResult = sResult.ToUpper();

			sResult = sResult + sSourceString.Substring(1, (sSourceString.Length - 1));

			return sResult;
		}
	}
}
