using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Configuration.Assemblies;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters;
using System.Security;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Mail;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using System.Globalization;

namespace Serf
{
	/// <summary>
	/// ImportExport class.  Has methods to help with importing and exporting data (modules, events, items)
	/// to and from Serf 3.2 and files.
	/// </summary>
	public partial class ImportExport : Utility
	{
		/// <summary>
		/// ImportExport constructor, does nothing.
		/// </summary>
		public ImportExport()
		{
		}


		/// <summary>
		/// Finds the first line in an exported object or objects file, and returns its position
		/// in the file.
		/// </summary>
		/// <param name="fromArrayList">the ArrayList of strings for all the lines in the file.</param>
		public int findStartOfExportedObject(ArrayList fromArrayList)
		{
			// Only the first line containing "serf exported", in any case, counts. The result is
			// -1 when no line has it.
			int lReturnValue = -1;

			bool bFound = false;
			String s;
			int i = 0;
			while (!bFound)
			{
				// Index 0 is read before the count is checked, so the list must hold at least one
				// line.
				s = (string)fromArrayList[i];
				if (s.ToLower().IndexOf("serf exported") != -1)
				{
					bFound = true;
					lReturnValue = i;
				}

				if (i >= fromArrayList.Count - 1)
				{
					bFound = true;
				}
				else
				{
					i++;
				}
			} // end while loop to find the event/module
			return lReturnValue;
		} // end of FindStartOfExportedObject routine



		/// <summary>
		/// Takes an exported file and puts its contents into an ArrayList receiveArrayList, line by line. Leaves off
		/// the final CRLF.
		/// </summary>
		/// <param name="postedFile">the HttpPostedFile containing the exported information.</param>
		/// <param name="receiveArrayList">the ArrayList into which the lines of the file are put.</param>
		public bool getPostedFileIntoArrayList 
			(HttpPostedFile postedFile, ArrayList receiveArrayList)
		{
			// CR ends a line, and an LF right after a CR is absorbed, so "a\r\nb\r\n" gives "a"
			// and "b". A lone LF also ends a line, and blank lines are kept.
			Stream stream = postedFile.InputStream;
			StreamReader postReader = new StreamReader(stream);

			int iNextChar = 0;
			string sLine = "";
			bool justPutTextIntoArray = false; // used to check for null sLine values, so null lines can be added between nonnull lines.
			bool bFinished = false;
			while (!bFinished)
			{
				try
				{
					iNextChar = postReader.Read();
				}
				catch(IOException e)
				{
					e.ToString();
					// A read error is treated as end of file, and the method still returns true.
					iNextChar = -1;
				}
				// Text after the last line break is never added, so "a\r\nb" gives only "a".
				if (iNextChar == -1) // at the end of the file
				{
					bFinished = true;
					// the last line is not added, so the last CRLF of the file won't get into the ArrayList
				}
				else if (iNextChar == '\x000d') // found CR, phase out CR into NULL string.
				{
					receiveArrayList.Add(sLine);
					sLine = "";
					justPutTextIntoArray = true;
				}
				else if (iNextChar == '\x000a') // found LF, phase LF out.
				{
					if (! justPutTextIntoArray)
					{
						receiveArrayList.Add(sLine);
					}
					sLine = "";
					justPutTextIntoArray = false;
				}
				else // found a normal char, add it to the line
				{
					sLine = sLine + Convert.ToChar(iNextChar);
					justPutTextIntoArray = false;
				}
			} // end while loop to transfer file from stream into ArrayList
			postReader.Close();

			return true;
		} // end of getPostedFileIntoArrayList

		/// <summary>
		/// Takes an ArrayList of lines retrieved from an Serf exported object file, and gets the relevant information
		/// out, puts the lines of the particular table type into a table.  Puts the text for events and styles in
		/// individual temporary files which should be moved into place after this routine is run.
		/// </summary>
		/// <param name="iNewParentID">An ID number to be given all the objects, that will be the immediate
		/// parent of all the objects if there is only one.</param>
		/// <param name="bAutoGenIdentitiesInFirstColumn">true if we need to auto generate ID numbers for the first
		/// row of the table, false if the rows of the table already have ID numbers.</param>
		/// <param name="fromArrayList">The name of the ArrayList from which the lines will be copied into a
		/// table in the open database.</param>
		/// <param name="sTableName">The name of the table into which the information will be written from the
		/// ArrayList.</param>
		/// <param name="sTextFileStub">A string, start of the name of the temporary text file which will contain
		/// the text of the given event of style.  A number will be appended to this name to make a unique
		/// text file.</param>
		/// <param name="oldIDArrayList1">An ArrayList of strings, of ident numbers for Modules in the export file,
		/// used for converting old identities to newly auto generated identities, for example when importing
		/// an exported module.</param> 
		/// <param name="newIDArrayList1">An ArrayList of strings, of the newly imported and autogenerated
		/// identity numbers, corresponding positionally the the numbers in the oldIDArrayList(1).</param>
		/// <param name="oldIDArrayList2">An ArrayList of strings, of ident numbers for Modules in the export file,
		/// used for converting old identities to newly auto generated identities, for example when importing
		/// an exported module.</param> 
		/// <param name="newIDArrayList2">An ArrayList of strings, of the newly imported and autogenerated
		/// identity numbers, corresponding positionally the the numbers in the oldIDArrayList(2).</param>
		/// <param name="sImportObjectNameForErrorMessages">if specified other than null, this
		/// string will be printed as part of any error messages given back to the user.</param> 
		/// <param name="sOwnerID">A string containing the user ID of the active user, used if needed.</param> 
		/// <param name="sTimeCreated">A string containing a SQL Server compatible DateTime string usable as
		/// a timestamp for tables with timestamps such as Diagnoses.</param> 
		/// <param name="userHash">a hash of header info for the connection.</param>
		/// <param name="responseBodyArrayList">information to write at the bottom of a webpage.</param>
		public bool importFromArrayListIntoTable
			(int iNewParentID, bool bAutoGenIdentitiesInFirstColumn, 
			ArrayList fromArrayList, string sTableName, string sTextFileStub,
			ArrayList oldIDArrayList1, ArrayList newIDArrayList1,
			ArrayList oldIDArrayList2, ArrayList newIDArrayList2,
			ArrayList oldIDArrayList3, ArrayList newIDArrayList3, 
			string sImportObjectNameForErrorMessages,
			string sOwnerID, string sTimeCreated,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpResponse Response = (HttpResponse)userHash["HttpResponse"];
			string sCommand = null;
			string s = null;
			SqlDataReader rs = null;
			int iResult = 0;
			int iNumberOfColumns = 0;
			string s2 = null;
			string s3 = null;
			string s4 = null;
			string s5 = null;
			string sTempFileName = null;
			string sLongTextDirectory = c.sSerfTextDirectory;
			int iEventID = -1;

			int iLargestColumnNameLength = 0;

			ArrayList columnTypes = new ArrayList(32);	
			ArrayList columnNamesFromTable = new ArrayList(32);

			// The column names and types come from the live table in their stored order. The
			// file's fields are matched to them in that order.
			sCommand = "select * from " + sTableName; 
			rs = SubmitSqlExecuteReader(sCommand, true, userHash);
			if (rs == null)
			{
				s = "Could not import the table named " + sTableName 
					+ "because it returned no column names.";
				if (sImportObjectNameForErrorMessages != null)
				{
					s = s + "<br>This error happened while importing the object named: "
						+ sImportObjectNameForErrorMessages;
				}
				return false;
			}

			iNumberOfColumns = rs.FieldCount;
			for (int i = 1; i <= iNumberOfColumns; i++)
			{
				s4 = rs.GetDataTypeName(i-1);
				s5 = rs.GetName(i-1);
				columnNamesFromTable.Add(s5);
				columnTypes.Add(s4);
				if (s5.Length > iLargestColumnNameLength)
				{
					iLargestColumnNameLength = s5.Length;
				}
			}
			rs.Close();

			// The pad is iLargestColumnNameLength + 2 blanks: one to start, plus L + 1 from the
			// loop. With a longest column name of 10 it is 12 blanks, and only lines starting with
			// that many blanks count as continuations of a varchar field.
			string sBlanksSameSizeAsColumnNames = " ";
			for (int i = 0; i <= iLargestColumnNameLength; i++)
			{
				sBlanksSameSizeAsColumnNames = sBlanksSameSizeAsColumnNames + " ";
			}

			ArrayList lineItems = new ArrayList(32);

			if (fromArrayList.Count < 6)
			{
				appendImportError("ArrayList size less than 6 lines; the file to be imported is too short.",
					userHash, responseBodyArrayList);
				return false;
			}

			int iPositionOfSerfLineInCurrentFile;
			iPositionOfSerfLineInCurrentFile = findStartOfExportedObject(fromArrayList);
			if (iPositionOfSerfLineInCurrentFile == -1)
			{
				s = "First line of header invalid: " + s2;
				if (sImportObjectNameForErrorMessages != null)
				{
					s = s + "<br>This error happened while importing the object named: "
						+ sImportObjectNameForErrorMessages;
				}
				appendImportError(s, userHash, responseBodyArrayList);
				return false;
			}

			// The Columns line is expected three lines below the "serf exported" line. Otherwise
			// it is searched for further down.
			int i2 = iPositionOfSerfLineInCurrentFile + 3;
			s2 = (string)fromArrayList[i2]; 

			// Line with Columns usually comes next but may come later
			int z = s2.IndexOf("Columns: ");
			if (z == -1)
			{
				bool bFound = false;
				while (!bFound)
				{
					i2++;
					if (i2 >= fromArrayList.Count)
					{
						s = "Columns header invalid: " + s2;
						if (sImportObjectNameForErrorMessages != null)
						{
							s = s + "<br>This error happened while importing the object named: "
								+ sImportObjectNameForErrorMessages;
						}
						appendImportError(s, userHash, responseBodyArrayList);
						return false;
					}
					s2 = (string)fromArrayList[i2]; 
					z = s2.IndexOf("Columns: ");
					if (z != -1)
					{
						bFound = true;
					}
				} // end while loop to look for Columns:
			} // End if we didn't find the Columns line at the normal place after the Serf Exported line
			// "Columns: " is 9 characters. Stopping at 8 keeps the space, which Convert.ToInt32
			// allows as leading whitespace. "Columns: 12" yields " 12" and then 12.
			z = z + 8;
			s3 = s2.Substring(z);
			int iNumberOfColumnsInHeader = Convert.ToInt32(s3.TrimEnd(null));

			if (iNumberOfColumnsInHeader != iNumberOfColumns)
			{
				// Compatibility Changes
				if (sTableName.ToLower().CompareTo("events") == 0 
					&& (iNumberOfColumnsInHeader == 9) 
					&& (iNumberOfColumns == 10))
				{
					iNumberOfColumns = iNumberOfColumns;
				}
				else if (sTableName.ToLower().CompareTo("events") == 0 
					&& (iNumberOfColumnsInHeader == 10) 
					&& (iNumberOfColumns == 11))
				{
					iNumberOfColumns = iNumberOfColumns;
				}
				else if (sTableName.ToLower().CompareTo("events") == 0 
					&& (iNumberOfColumnsInHeader == 11) 
					&& (iNumberOfColumns == 12))
				{
					iNumberOfColumns = iNumberOfColumns;
				}
				else if (sTableName.ToLower().CompareTo("calendars") == 0 
					&& (iNumberOfColumnsInHeader == 6) 
					&& (iNumberOfColumns == 7))
				{
					iNumberOfColumns = iNumberOfColumns;
				}
				else if (sTableName.ToLower().CompareTo("calendars") == 0 
					&& (iNumberOfColumnsInHeader == 7) 
					&& (iNumberOfColumns == 8))
				{
					iNumberOfColumns = iNumberOfColumns;
				}
				else
				{
					s = "The number of columns in the table (" + iNumberOfColumns 
						+ ") does not match the number of columns in the header (" 
						+ iNumberOfColumnsInHeader + ")";
					if (sImportObjectNameForErrorMessages != null)
					{
						s = s + "<br>This error happened while importing the object named: "
							+ sImportObjectNameForErrorMessages;
					}
					appendImportError(s, userHash, responseBodyArrayList);
					return false;
				}
			} // end if the number of columns doesn't match up, we've got a problem

			int iPositionOfFirstColumnHeading;
			// The first field line is two lines below the Columns line.
			iPositionOfFirstColumnHeading = i2 + 2;

			bool bAllDone = false;
			bool bTypeisEvent = false;
			bool bTypeIsItem = false;
			bool bTypeIsImportFile = false;

			string sCurrentEventID = "";

			int iIterations = 0;

			Response.Write("<p>Importing into the " + sTableName + " table, please wait . . .");
			Response.Flush();
			try
			{
				while (! bAllDone)
				{
					// Every second record writes a dot and flushes, so the browser shows progress
					// during long imports.
					iIterations++;
					if (iIterations == 2)
					{
						Response.Write(" .");
						Response.Flush();
						iIterations = 0;
					}

					bool bTempFileCreated = false;
					
					lineItems.Clear();
					for (int i = 0; i < iNumberOfColumns; i++)
					{
						if (bAllDone == true)
						{
							s = "Ran out of items prematurely.";
							if (sImportObjectNameForErrorMessages != null)
							{
								s = s + "<br>This error happened while importing the object named: "
									+ sImportObjectNameForErrorMessages;
							}
							appendImportError(s, userHash, responseBodyArrayList);
							return false;
						}

						s2 = (string)fromArrayList[iPositionOfFirstColumnHeading];

						string sColumnName = (string)columnNamesFromTable[i];
						sColumnName = sColumnName + ":";
						z = s2.ToLower().IndexOf(sColumnName.ToLower());
						if (z == -1) // didn't find the desired Column name on this line
						{

							// "</pre>" in place of a field marks the end of a text-format import,
							// and the import succeeds.
							if (s2.ToLower().StartsWith("</pre>")) // Last Line, this is an import file in .txt format and we are at the end
							{
								return true;
							}
							// we could be looking for a Column Name    : and instead we find the name Column Name :
							// try looking for the name again with the remainder of the Column name included.
							else
							{
								// Calendars files label the DateTime column "Time".
								if (sColumnName.ToLower().CompareTo("datetime:") == 0 && sTableName.ToLower().CompareTo("calendars") == 0)
								{
									sColumnName = "Time";
								}
                                // Putting the bare literal into s2 makes the search below succeed
                                // at the end of the string. The default-value branches after it
                                // then recognise the column as absent from the file.
                                if (sColumnName.ToLower().CompareTo("columns:") == 0 && sTableName.ToLower().CompareTo("events") == 0)
                                {
                                    s2 = "Columns:";
                                }
                                if (sColumnName.ToLower().CompareTo("formatting:") == 0 && sTableName.ToLower().CompareTo("events") == 0)
                                {
                                    s2 = "Formatting:";
                                }
                                if (sColumnName.ToLower().CompareTo("gallery:") == 0 && sTableName.ToLower().CompareTo("events") == 0)
                                {
                                    s2 = "Gallery:";
                                }
                                if (sColumnName.ToLower().CompareTo("columns:") == 0 && sTableName.ToLower().CompareTo("calendars") == 0)
                                {
                                    s2 = "Columns:";
                                }
                                z = s2.ToLower().IndexOf(sColumnName.ToLower());

								if (z == -1)
								{
									// If fewer than 4 lines remain when a column name is not
									// found, the data is treated as finished and the import
									// succeeds.
									if ((fromArrayList.Count - iPositionOfFirstColumnHeading) < 4)
									{
										// we are failing in this condition when importing an Upload File text file.
										// Fixed it for that case with the check in the blank lines at the end of the loop which checks
										// on the fromArrayList being at least 3 from the last line, which is blank.
										return true; // checks out OK
									}
									s = "The column headings don't match up with the string:<br>"
										+ s2 + " in line " + iPositionOfFirstColumnHeading + ".";
									if (sImportObjectNameForErrorMessages != null)
									{
										s = s + "<br>This error happened while importing the object named: "
											+ sImportObjectNameForErrorMessages;
									}
									appendImportError(s, userHash, responseBodyArrayList);
									return false;
								}
							}
						}

						// The value starts one character past the matched "Name:". For "EventID:
						// 15", z is 0 and "EventID:" is 8 long, so z becomes 9 and the value is
						// "15". The calendars "Time" lookup has no colon, so it skips the name
						// plus one character.
						z = z + sColumnName.Length + 1; 
						// These four branches fill a default for a column that the file's header
						// does not carry. The current line is not consumed, so it is read again
						// for the next column. Only the final branch advances to the next line.
						if ((z >= s2.Length) 
							&& ((s2.ToLower().CompareTo("columns:") == 0) 
							&& (sTableName.ToLower().CompareTo("events") == 0)))
						{
							s3 = "0";
						}
						else if ((z >= s2.Length)
							&& ((s2.ToLower().CompareTo("formatting:") == 0)
							&& (sTableName.ToLower().CompareTo("events") == 0)))
						{
							s3 = "3";
						}
						else if ((z >= s2.Length)
							&& ((s2.ToLower().CompareTo("gallery:") == 0)
							&& (sTableName.ToLower().CompareTo("events") == 0)))
						{
							s3 = "0";
						}
						else if ((z >= s2.Length) 
							&& ((s2.ToLower().CompareTo("columns:") == 0) 
							&& (sTableName.ToLower().CompareTo("calendars") == 0)))
						{
							s3 = "0";
						}
						else
						{
							iPositionOfFirstColumnHeading++;
							s3 = s2.Substring(z);
						}

						if (sTableName.ToLower().CompareTo("events") == 0)
						{
							if (sColumnName.ToLower().CompareTo("eventid:") == 0)
							{
								sCurrentEventID = s3;  // Save it to replace module and event ids in values, etc. in exported file.
							}
							if (sColumnName.ToLower().CompareTo("type:") == 0)
							{
								if ((s3.CompareTo("19") == 0)
									|| (s3.CompareTo("20") == 0)
									|| (s3.CompareTo("28") == 0)
									|| (s3.CompareTo("29") == 0))
								{
									// An event Type arms the remapping of the Heading column read
									// later in the same record. The flag is cleared once Heading
									// is handled.
									bTypeisEvent = true;
								}
								if ((s3.CompareTo("13") == 0)
									|| (s3.CompareTo("14") == 0)
									|| (s3.CompareTo("15") == 0)
									|| (s3.CompareTo("16") == 0)
									|| (s3.CompareTo("17") == 0)
									|| (s3.CompareTo("18") == 0)
									|| (s3.CompareTo("23") == 0)
									|| (s3.CompareTo("24") == 0)
									|| (s3.CompareTo("25") == 0)
									|| (s3.CompareTo("26") == 0)
									|| (s3.CompareTo("27") == 0)
									|| (s3.CompareTo(c.ITEM_DATABASE_VIEWER.ToString()) == 0)
									|| (s3.CompareTo(c.ITEM_SEARCH_FORM.ToString()) == 0)
									|| (s3.CompareTo(c.ITEM_LEFT_SIDEBAR.ToString()) == 0)	
									|| (s3.CompareTo(c.ITEM_RIGHT_SIDEBAR.ToString()) == 0)	
									|| (s3.CompareTo(c.ITEM_LOGON_FORM.ToString()) == 0)
									|| (s3.CompareTo(c.ITEM_LOGOUT_FORM.ToString()) == 0)
									|| (s3.CompareTo("30") == 0)
									|| (s3.CompareTo("31") == 0)
									|| (s3.CompareTo("32") == 0)
									|| (s3.CompareTo("33") == 0))
								{
									// An item Type arms the remapping of the Text column read
									// later in the same record into a new ItemIndex identity,
									// tracked in list pair 2.
									bTypeIsItem = true;
								}
							}
						}
						// Module processing:  The first line of a Module shouldn't have an
						// ID number, as an Module doesn't belong to any other object.
						// So we want to assign it a new ID number.
						else if (sTableName.ToLower().CompareTo("modules") == 0
							&& sColumnName.ToLower().CompareTo("ModuleID:") == 0)
						{
							s4 = "" + iNewParentID;
							s3 = s4;
						}
						// When we are exporting Pools, we need to make the change from
						// the old pool ID to the new one.
						else if (sTableName.ToLower().CompareTo("pools") == 0 
							&& sColumnName.ToLower().CompareTo("itemid:") == 0)
						{
							s4 = "";
							// oldIDArrayList1 and newIDArrayList1 are paired by position. Every
							// Add to the old list must be followed by exactly one Add to the new
							// list, or later lookups return the wrong identity. Pool, module
							// heading and diagnosis mappings all share this one pair.
							if (AddStringToArrayListIfItIsNotInThereAlready(s3, oldIDArrayList1))  // This pool new to import
							{   // give it a new pool ID number
								int iIdentity
									= GetIdentityForColumnInTable("ItemIndex", "ItemID");
								// Reserving the identity right away stops the next
								// GetIdentityForColumnInTable call from handing out the same
								// number before this row is inserted.
								ReserveIdentitySlotInTable(iIdentity, "ItemIndex", "ItemID", userHash);
								s4 = "" + iIdentity;
								s3 = s4; // replace the ID number with the new autogenerated one
								newIDArrayList1.Add(s3);
							}
							else
							{
								// this pool is already in the import data to be imported
								// (we are only editing the outer pool once, not each time we hit a subordinate item).
								// give it the previously autogenerated pool ID number
								s4 = RetrieveCorrespondingValueFromArrayListPair(s3, oldIDArrayList1, newIDArrayList1);
								s3 = s4; // replace the ID number with the new autogenerated one
							}
						}
						else if (sTableName.ToLower().CompareTo("items") == 0
							&& sColumnName.ToLower().CompareTo("itemid:") == 0)
						{
							s4 = "" + iNewParentID;
							s3 = s4;
						}
						// Changes for support of Long Strings, do at end to avoid any
						// substitution above.
						else if (sTableName.ToLower().CompareTo("items") == 0 
							&& (sColumnName.ToLower().CompareTo("wrongback:") == 0
							|| sColumnName.ToLower().CompareTo("text:") == 0
							|| sColumnName.ToLower().CompareTo("feedback:") == 0))
						{
							// do this only for the Text: type items and module input parameters.
							if ((s3.ToLower().IndexOf("eventid") != -1)
								|| (s3.ToLower().IndexOf("module") != -1))
							{
								if (s3.ToLower().IndexOf("eventid") != -1)
								{
									// The event IDs are translated through list pair 3. That pair
									// only holds events already inserted by an earlier Events
									// import in the same run.
									s3 = ConvertEventIDsToNewlyImportedEventIDs(s3, oldIDArrayList3, newIDArrayList3);
								}

								if (s3.ToLower().IndexOf("module") != -1) // module parameter
								{
									s3 = ConvertModuleIDsToNewlyImportedModuleIDs(s3, 
										oldIDArrayList2, newIDArrayList2, oldIDArrayList3, newIDArrayList3);
								}
							} // end if we are dealing with an EventID or Module problem here           
						} 
						else if (sTableName.ToLower().CompareTo("modules") == 0 
							&& sColumnName.ToLower().CompareTo("poolid:") == 0
							&& s3.CompareTo("0") != 0)
						{
							s4 = "";
							if (AddStringToArrayListIfItIsNotInThereAlready(s3, oldIDArrayList1))  // This pool new to import
							{   // give it a new pool ID number
								int iIdentity = GetIdentityForColumnInTable("PoolIndex", "PoolID");
								ReserveIdentitySlotInTable(iIdentity, "PoolIndex", "PoolID", userHash);
								s4 = "" + iIdentity;
								s3 = s4; // replace the ID number with the new autogenerated one
								newIDArrayList1.Add(s3);
							}
							else
							{
								// this pool is already in the import data to be imported,
								// give it the previously autogenerated pool ID number
								s4 = RetrieveCorrespondingValueFromArrayListPair(s3, oldIDArrayList1, newIDArrayList1);
								s3 = s4; // replace the ID number with the new autogenerated one
							}
						}
						else if (sTableName.ToLower().CompareTo("items") == 0 
							&& sColumnName.ToLower().CompareTo("parameter:") == 0
							&& s3.Equals("43")) // ITEM_UPLOAD_FILE_FORM
						{
							// This arms the Feedback remapping into a new Diagnoses identity for
							// this record.
							bTypeIsImportFile = true;
						}

						// Now we need to do something about the modules table and heading, and the pools table and heading.
						if (bTypeisEvent 
							&& sColumnName.ToLower().CompareTo("heading:") == 0) // Heading value
						{
							// Get a new identity for the Module ID, so no names will clash.
							s5 = "";
							// The module heading is mapped to a new ModuleIndex identity, once per
							// distinct old value, so repeated headings share one new module.
							if (AddStringToArrayListIfItIsNotInThereAlready(s3, oldIDArrayList1))
							{
								int iIdentity
									= GetIdentityForColumnInTable("ModuleIndex", "ModuleID");
								ReserveIdentitySlotInTable(iIdentity, "ModuleIndex", "ModuleID", userHash);
								s5 = "" + iIdentity;
								s3 = s5;
								newIDArrayList1.Add(s3);
								s4 = (string)lineItems[0];
							} 
							else
							{
								s5 = RetrieveCorrespondingValueFromArrayListPair(s3, oldIDArrayList1, newIDArrayList1);
								s3 = s5;
							}
							bTypeisEvent = false;
						}

						// Now we need to do something about the items table and text, and the styles table and value.
						if (bTypeIsItem 
							&& sColumnName.ToLower().CompareTo("text:") == 0) // Text value
						{
							// Get a new identity for the Item ID, so no names will clash.
							s5 = "";
							if (AddStringToArrayListIfItIsNotInThereAlready(s3, oldIDArrayList2))
							{
								int iIdentity
									= GetIdentityForColumnInTable("ItemIndex", "ItemID");
								ReserveIdentitySlotInTable(iIdentity, "ItemIndex", "ItemID", userHash);
								s5 = "" + iIdentity;
								s3 = s5;
								newIDArrayList2.Add(s3);
								s4 = (string)lineItems[0];
							} 
							else
							{
								s5 = RetrieveCorrespondingValueFromArrayListPair(s3, oldIDArrayList2, newIDArrayList2);
								s3 = s5;
							}
							bTypeIsItem = false;
						}

						if (bTypeIsImportFile
							&& sColumnName.ToLower().CompareTo("feedback:") == 0) // Feedback value
						{
							// Get a new identity for the Diagnosis ID, so no names will clash.
							s5 = "";
							if (AddStringToArrayListIfItIsNotInThereAlready(s3, oldIDArrayList1))
							{
								int iIdentity
									= GetIdentityForColumnInTable("Diagnoses", "DiagnosisID");
								ReserveIdentitySlotInTable(iIdentity, "Diagnoses", "DiagnosisID", userHash);
								s5 = "" + iIdentity;
								s3 = s5;
								newIDArrayList1.Add(s3);
							} 
							else
							{
								s5 = RetrieveCorrespondingValueFromArrayListPair(s3, oldIDArrayList1, newIDArrayList1);
								s3 = s5;
							}
							bTypeIsImportFile = false;
						}

						lineItems.Add(s3);

						// Reaching the end of the list stops the record loop. If more columns
						// remain for this record, the next pass reports "Ran out of items
						// prematurely".
						if (iPositionOfFirstColumnHeading == fromArrayList.Count)
						{
							bAllDone = true;
						}

						s3 = (string)columnTypes[i];
						if (s3.Equals("varchar"))
						{
							bool bFoundAllTextLines = false;
							while (! bFoundAllTextLines)
							{
								// See the note near the end of this
								// routine about the Feb 2001 version of Serf 3.2 eliminating null
								// lines from ends of exported small files.  For the case where that problem was eliminated,
								// the next line we will try to find will be null (and thus it is less
								// than the length blanksSameSize...).  We should just break out of this block then and apply
								// the lines.push(line) command outside this inner Text-with-blanks while loop.
								if (iPositionOfFirstColumnHeading < fromArrayList.Count - 1)
								{
									s4 = (string)fromArrayList[iPositionOfFirstColumnHeading];
									if (! s4.StartsWith(sBlanksSameSizeAsColumnNames))
									{
										bFoundAllTextLines = true;
									}
									else
									{
										s5 = (string)lineItems[i];
										s5 = s5 + s4.Substring(sBlanksSameSizeAsColumnNames.Length);
										lineItems[i] = s5;
										iPositionOfFirstColumnHeading++;
									}
								} // end if we still have room to grab more Text from the ArrayList
								else
								{
									bFoundAllTextLines = true; // We handled all the Text from "Text" to the end of the ArrayList
								}
							} // end if we found all the text lines that belong to a "Text"-multi-line-text type field

							s5 = (string)lineItems[i];
							s5 = ReplaceCRLFCodeWithCRLF(s5, userHash, responseBodyArrayList); // part of compatibility changes 
							lineItems[i] = s5;

							s4 = (string)lineItems[i];
							// Values over 252 characters, or over 96 for Modules, leave the row
							// and go into a temp file. The row keeps a file reference instead.
							if ((s4.Length > 252)
								|| ((s4.Length > 96) 
								&& (sTableName.Equals("Modules"))))
								// Special Case for Module table column 2, which refers to the
								// LongStrings table (course of study) files.  Serf file path limit 100 characters for Modules string, kept it as 96 for now.
							{
								// Anything longer than 252 characters for a particular entry in a Events text,
								// a Styles Value entry, a Translations Value entry, or
								// a Modules string file reference (type LongString) goes into a temp file and
								// does not go into the particular table that the item is being
								// inserted into at this time.

								if ((sTableName.CompareTo("Events") != 0)
									&& (sTableName.CompareTo("Styles") != 0)
									&& (sTableName.CompareTo("Translations") != 0)
									&& (sTableName.CompareTo("Modules") != 0)
									&& (sTableName.CompareTo("Items") != 0)
									&& (sTableName.CompareTo("Diagnoses") != 0))
								{
									s = "Text string too long for field in the " + sTableName + "table.";
									if (sImportObjectNameForErrorMessages != null)
									{
										s = s + "<br>This error happened while importing the object named: "
											+ sImportObjectNameForErrorMessages;
									}
									appendImportError(s, userHash, responseBodyArrayList);
									return false;
								}

								int i4 = 0;
								bool bFoundNewFileName = false;
								FileStream fs = null;
								// This picks the first unused name among temp1.txt, temp2.txt, and
								// so on under the long text directory. An IOException on create
								// moves on to the next number.
								while (! bFoundNewFileName)
								{
									bFoundNewFileName = true;
									i4++;
									sTempFileName = sLongTextDirectory + "temp" + i4 + ".txt";
									if (File.Exists(sTempFileName))
									{
										bFoundNewFileName = false;
									}
									else
									{
										try
										{
											 fs = new System.IO.FileStream(sTempFileName,  FileMode.Create);
										}
											// Create opens a new file with read/write access, replacing a file if it
											// exists (we just checked to make sure none exists).  When the
											// FileStream closes, after the StreamWriter us finished, the file will be flushed and closed.  NOTE:
											// FileMode.Append would be for adding to an existing file.
										catch(IOException e)
										{
											s = e.ToString();
											bFoundNewFileName = false;
										}
									}
								} // end of loop to find a file name capable of creation
								StreamWriter sw = new StreamWriter(fs);
								sw.Write(s4);
								sw.Close();

								// For Events, Styles and Translations the row is inserted with the
								// temp path as its value. That path is then used below to find the
								// new row again.
								lineItems[i] = sTempFileName;

								// Eventid, StyleID and TransID to uniquify will be passed into a stored procedure
								// which gets the BIG event ID and does the ORs and makes the file name.

								int iPosition = -1;
								string s56 = null;

								// To uniquify the file in the database,
								// Pass the SYLLABUS as we do with events, uniquify as if
								// would have for Events...
								if (sTableName.CompareTo("Modules") == 0) // Exam String from Serf 3.2
								{
									// Column 1 of a Modules row is taken as the section number, so
									// it must already hold an integer.
									s2 = (string)lineItems[1]; // this gives us the MODULE ID of the LONG STRING file
									int iEventId = Convert.ToInt32(s2); // this does the parse from text to int data type
									// Exam FileName
									if (i == 5) // wrong back (operand #2, in items.txt)
									{
										iPosition = 1;
									}
									else if (i == 6) // text
									{
										iPosition = 2;
									}
									else if (i == 22) // feedback
									{
										iPosition = 3;
									}
									else if (i == 23) // help
									{
										iPosition = 4;
									}
									// With iNewParentID 7, section 12 and column 6, the reference
									// is "~~file~~Exam7Section12Type2.txt".
									s56
										= "~~file~~Exam" 
										+ iNewParentID // We are writing into the section already made, the real section covers this.
										+ "Section" 
										+ iEventId 
										+ "Type" 
										+ iPosition 
										+ ".txt";

									if (PutFileIntoLongStringsTable(sTempFileName, true, c.MODULESTRINGS, // itemParentID, itemIndex, itemType, eventId, styleId, transId
										iNewParentID, iEventId, iPosition, "",
										"",
										userHash, responseBodyArrayList)
										== 0)
									{
										AppendHtmlTotalFeedbackMessage("Section Not Imported", 
											"A problem occurred importing a long string.", "Please report this problem to your Serf system administrator.",
											"", "", userHash, responseBodyArrayList);
										return false;
									}
									lineItems[i] = s56;  // item text
								} // end if exam string from Serf 3.2 soon to be come section string from Serf 300
								else if (sTableName.CompareTo("Items") == 0) // Exam String from Serf 3.2
								{
									string sIndex = "";
									// The index comes from column 3 once it is parsed. Otherwise
									// it is read from the next file line after ": ", so "Index: 4"
									// yields "4".
									if (lineItems.Count > 3)
									{
										sIndex = (string)lineItems[3]; // this gives us the item index
									}
									else 
									{
										s2 = (string)fromArrayList[iPositionOfFirstColumnHeading]; // get the next line from the imported data
										z = s2.IndexOf(":");
										sIndex = "" + s2.Substring(z+2);
									}
									int iIndex = Convert.ToInt32(sIndex); // this does the parse from text to int data type

									// Exam FileName
									if (i == 2) // text
									{
										iPosition = 1;
									}
									else if (i == 5) // feedback
									{
										iPosition = 2;
									}
									else if (i == 6) // help
									{
										iPosition = 3;
									}
									// With iNewParentID 7, index 4 and column 2, the reference is
									// "~~file~~TestItem7Position4Type1.txt".
									s56 = "~~file~~TestItem" 
										+ iNewParentID 
										+ "Position" 
										+ iIndex 
										+ "Type" 
										+ iPosition 
										+ ".txt";

									if (PutFileIntoLongStringsTable(sTempFileName, true, c.ITEMSTRINGS, // itemParentID, itemIndex, itemType, eventId, styleId, transId
										iNewParentID, iIndex, iPosition, "",
										"",
										userHash, responseBodyArrayList)
										== 0)
									{
										AppendHtmlTotalFeedbackMessage("Test Item Not Imported",
											"A problem occurred importing a long string.", "Please report this problem to your Serf system administrator.",
											"", "", userHash, responseBodyArrayList);
										return false;
									}
									lineItems[i] = s56;  // item text
								} // end if test item string from Serf 300
								else if (sTableName.CompareTo("Diagnoses") == 0)
								{
									// Exam FileName
									iPosition = 1; // Diagnosis
									s56 = "~~file~~Diagnosis" + iNewParentID + "Type" + iPosition + ".txt";
									if (PutFileIntoLongStringsTable(sTempFileName, true, c.DIAGNOSTICSTRINGS, // itemParentID, itemIndex, itemType, eventId, styleId, transId
										iNewParentID, iPosition, 0, "",
										"",
										userHash, responseBodyArrayList)
										== 0)
									{
										AppendHtmlTotalFeedbackMessage("Diagnosis Not Imported",
											"A problem occurred importing a long string.", "Please report this problem to your Serf system administrator.",
											"", "", userHash, responseBodyArrayList);
										return false;
									}									
									lineItems[i] = s56; // Diagnosis text
								} // end if diagnosis string 
								else
								{
									bTempFileCreated = true;
								}
							} // end big if for having a long Text in a field that
								// has to become a temp file.
						} // end if type is varchar and we care that we've got all the text
					} // end for loop to go through the fields of this record

					int iRowIdentity = 0;
					int iStartingValue = 1;

					// Two record types (Events and Module) to start with out of the box
					if (bAutoGenIdentitiesInFirstColumn)
					{
						// A return of 0 ends the import with no message added.
						iRowIdentity
							= GetIdentityForColumnInTable(sTableName, (string)columnNamesFromTable[0]);
						if (iRowIdentity == 0)
						{
							return false;
						}
						// Column 0 takes the generated identity and column 1 takes iNewParentID,
						// so copying starts at column 2. Without generated identities, column 0
						// takes iNewParentID and copying starts at column 1.
						iStartingValue = 2;
						if (sTableName.ToLower().Equals("events"))
						{
							// This records old event ID to new row identity, paired by position in
							// list pair 3, for the event ID translation done by later tables.
							oldIDArrayList3.Add(sCurrentEventID); // This is the old event ID number in the import file
							s4 = "" + iRowIdentity;
							newIDArrayList3.Add(s4); // This is the new event ID number, matching up with old event ID
						}
					}

					// The import-from-file requires the next line start off as if it was imported
					// identically, database structure is identical on all servers of the same version.
					// However it has to use auto generated identities for the primary key.
					sCommand = "Insert into " + sTableName + " Values (";
					if (bAutoGenIdentitiesInFirstColumn)
					{
						sCommand = sCommand + iRowIdentity + ", ";
					}
					sCommand = sCommand + iNewParentID + ", ";

					// Diagnosis record type gets these additional fields.
					if (sTableName.ToLower().CompareTo("diagnoses") == 0)
					{
						// This rebuilds the command from scratch. Diagnoses rows always start with
						// parent ID, owner and creation time, and the first three parsed fields
						// are not used.
						sCommand = "Insert into " + sTableName + " Values (" 
							+ iNewParentID 
							+ ", " 
							+ sOwnerID
							+ ", '" 
							+ sTimeCreated 
							+ "', ";
						iStartingValue = 3;
					}

					for (int i = iStartingValue; i < iNumberOfColumns; i++)
					{
						s3 = (string)columnTypes[i];
						if (s3.Equals("varchar"))
						{
							// Varchar values are quoted after ConvertCriticalCharsToHtmlHexCodes.
							// Every other type goes through FormatNonTextSqlValue.
							sCommand = sCommand + "'" + ConvertCriticalCharsToHtmlHexCodes((string)lineItems[i])
								+ "'";
						}
						else
						{
							sCommand = sCommand + FormatNonTextSqlValue((string)lineItems[i]);
						}
						if (i < (iNumberOfColumns - 1))
						{
							sCommand = sCommand + ", ";
						}
						else
						{
							sCommand = sCommand + ") ";
						}
					}
			
					iResult = SubmitSQLExecuteNonQuery(sCommand, userHash);

					// A result of 0 is treated as a failed insert.
					if (iResult == 0)
					{
						s = "An SQL error occured on the command: " + sCommand;
						appendImportError(s, userHash, responseBodyArrayList);
						return false;
					}

					if (bTempFileCreated) // if one of the fields we put into a temp file in the database
					{
						if (sTableName.CompareTo("Events") == 0) // if we need to fix an Event Text temp file name
						{
							// The row just inserted is found again by its temp path, which is the
							// only value this loop knows that identifies it.
							sCommand = "select EventID from Events where Text = '" 
								+ sTempFileName.Replace("'", "''") + "'";

							rs = SubmitSqlExecuteReader(sCommand, true, userHash);

							if (rs.Read())
							{
								iEventID = rs.GetInt32(0);
							}
							if (rs != null)
							{
								rs.Close();
							}

							// The file is moved and registered before Text is rewritten, so the
							// row never names a file that does not exist.
							s4 = sLongTextDirectory + sTextFileStub
								+ iNewParentID + "Event"  + iEventID + ".txt";
							// rename the file from the temp file in the directory to a working file
							File.Move(sTempFileName, s4);
							// register that file in the database now
							string s56 = sTextFileStub
								+ iNewParentID + "Event" + iEventID + ".txt";

							if (PutTextFileIntoLongStringsTable(s56, s4, userHash, responseBodyArrayList) == 0)
							{
								AppendHtmlTotalFeedbackMessage("Import Failed",
									"A problem occurred putting the temporary event text file into the EventStrings table.", "Please report this problem to your Serf system administrator.",
									"", "", userHash, responseBodyArrayList);
								return false;
							}

							// Fix the reference to the temp text file
							s56 = "~~file~~" + s56;
							// The reference stored in the table is "~~file~~" plus the name
							// without its directory.
							sCommand = "update Events set Text = '" + s56.Replace("'", "''")
								+ "' where EventID = " + iEventID + " and SyllabusID = " + iNewParentID;
							iResult = SubmitSQLExecuteNonQuery(sCommand, userHash);
						} // end if we need to fix an Event.Text temp file name
						else if (sTableName.CompareTo("Styles") == 0) // if we need to fix an Style Value temp file name
						{
							int iStyleID = 0;
							string sParms = "";

							sCommand = "select StyleID, Parameter from Styles where Value = '" 
								+ sTempFileName.Replace("'", "''") + "'";
							rs = SubmitSqlExecuteReader(sCommand, true, userHash);

							if (rs.Read())
							{
								iStyleID = rs.GetInt32(0);
								sParms = rs.GetString(1);
								if (sParms != null)
								{
									sParms = sParms.TrimEnd(null);
								}
								else
								{
									sParms = "";
								}
							}
							if (rs != null)
							{
								rs.Close();
							}

							// The style text is registered from the temp file under the StyleID
							// and Parameter read back above.
							if (PutFileIntoLongStringsTable(sTempFileName, true, c.STYLESTRINGS, // itemParentID, itemIndex, itemType, eventId, styleId, transId
								iStyleID, 0, 0, "",
								sParms,
								userHash, responseBodyArrayList)
								== 0)
							{
								AppendHtmlTotalFeedbackMessage("Import Failed",
									"A problem occurred putting the temporary style text file into the StyleStrings table.", "Please report this problem to your Serf system administrator.",
									"", "", userHash, responseBodyArrayList);
								return false;
							}

							// With StyleID 5 and Parameter "x", Value becomes
							// "~~file~~Style5Parmx.txt".
							string s56 = "Style"
								+ iStyleID + "Parm" + sParms + ".txt";
							s56 = "~~file~~" + s56;
							sCommand = "update Styles set Value = '" + s56.Replace("'", "''")
								+ "' where StyleID = " + iStyleID + " and Parameter = '" + sParms.Replace("'", "''") + "'";
							iResult = SubmitSQLExecuteNonQuery(sCommand, userHash);
						} // end if we need to fix an Style.Value temp file name
						else if (sTableName.CompareTo("Translations") == 0) // if we need to fix an Translation Value temp file name
						{
							int iTransID = 0;
							string sParms = "";

							sCommand = "select TransID, Parameter from Translations where Value = '" 
								+ sTempFileName.Replace("'", "''") + "'";
							rs = SubmitSqlExecuteReader(sCommand, true, userHash);

							if (rs.Read())
							{
								iTransID = rs.GetInt32(0);
								sParms = rs.GetString(1);
								if (sParms != null)
								{
									sParms = sParms.TrimEnd(null);
								}
								else
								{
									sParms = "";
								}
							}
							if (rs != null)
							{
								rs.Close();
							}

							if (PutFileIntoLongStringsTable(sTempFileName, true, c.TRANSSTRINGS, // itemParentID, itemIndex, itemType, eventId, styleId, transId
								iTransID, 0, 0, "",
								sParms,
								userHash, responseBodyArrayList)
								== 0)
							{
								AppendHtmlTotalFeedbackMessage("Import Failed",
									"A problem occurred putting the temporary translation text file into the TransStrings table.", "Please report this problem to your Serf system administrator.",
									"", "", userHash, responseBodyArrayList);
								return false;
							}

							// With TransID 5 and Parameter "x", Value becomes
							// "~~file~~Trans5Parmx.txt".
							string s56 = "Trans"
								+ iTransID + "Parm" + sParms + ".txt";
							s56 = "~~file~~" + s56;
							sCommand = "update Translations set Value = '" + s56.Replace("'", "''")
								+ "' where TransID = " + iTransID + " and Parameter = '" + sParms.Replace("'", "''") + "'";
							iResult = SubmitSQLExecuteNonQuery(sCommand, userHash);
						} // end if we need to fix an Translation.Value temp file name
						else	
						// else we are getting all our exports from the temp file directory.
						// The Stored Procedure or whatever that creates a long string
						// entry for this Item, needs to do a database process rather then equating the longstring
						// entry in a diagnostic, test item (etc.) to a textfile (usually in the exam directories),
						// with the temporary file copied or moved into that same directory from the temp directory.
						// If it does not get reset, the test item etc. will still point to the temp directory file
						// which will be written over (again) by another thing being imported at the same time.
						{
							// Long values from any other table reach here only if they were not
							// handled above, and the import stops.
							s = "A temporary text file got created for a table other than Events or Styles"; // bug!
							appendImportError(s, userHash, responseBodyArrayList);
							return false;
						}
					} // end if we cam from a row with one of the temporary strings fields in it

					// This is where Serf 3.2 exports become misaligned with CRLF combinations for individual last lines of a text field,
					// due to the no more blank lines at the end of a file exported in Feb 2001 (on dev server).
					iPositionOfFirstColumnHeading++;
					if (iPositionOfFirstColumnHeading >= fromArrayList.Count - 1)
					{
						bAllDone = true;
					}
				} // end while not finished with the exported objects collection
			}
			catch (IOException e)
			{
				s = e.ToString();
				appendImportError(s, userHash, responseBodyArrayList);
				return false;
			}

			return true;  // ok, the file processed without errors found before here.
		} // end of ImportFromArrayListIntoTable method, nonstatic overloaded back-compatible version


		/// <summary>
		/// Formats a non-varchar value for an Insert statement: numbers and NULL are written as they are,
		/// anything else is written as a quoted string literal.
		/// </summary>
		private static string FormatNonTextSqlValue(string sValue)
		{
			// Examples: "12" gives 12, " 3.5 " gives 3.5, "1e3" gives 1e3, "Null" gives NULL, null
			// or "" gives '', and "O'Brien" gives 'O''Brien'.
			string sTrimmed = (sValue == null) ? "" : sValue.Trim();
			decimal dNumber;
			// The invariant culture is used so the value reads the same on every server locale.
			// "3,5" is not a number here and is written quoted.
			if (sTrimmed.Length > 0
				&& decimal.TryParse(sTrimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out dNumber))
			{
				return sTrimmed;
			}
			if (sTrimmed.ToLower().Equals("null"))
			{
				return "NULL";
			}
			return "'" + sTrimmed.Replace("'", "''") + "'";
		}


		/// <summary>
		/// This routine processes a string like [1-2=eventID15:m5001]~~|~2001~06~13~10~00~00~x~~|~ 
		/// checking each value between the |~~~| for event ID numbers, and module ids as well, and if it finds
		/// some, it substitutes the newly auto generated ID numbers for the modules and events in question.
		/// </summary>
		/// <param name="sCell">the string containing ID numbers in "~~..~~"-encapsulated expressions</param>
		/// <param name="oldIDArrayList3">stores the id numbers from the import file</param>
		/// <param name="newIDArrayList3">stores the newly created module ids from the above</param>
		/// <returns></returns>
		public string ConvertEventIDsToNewlyImportedEventIDs(string sCell,
			ArrayList oldIDArrayList3, ArrayList newIDArrayList3)
		{
			string sValue;
			string sReconstructedCell = "";
			bool bDone = false;
			int position = 1;
			int charCountOfActualText = 0;
			// Values are taken one at a time by position, starting at 1. The loop stops once the
			// summed value lengths plus 5 per "~~|~~" separator reach the cell length. For
			// "a~~|~~EventID15" that is 1 + 9 + 5 = 15, so it stops after two values.
			while (! bDone)
			{
				sValue = GetValueFromDoubleTildeComboValue(sCell, position);
				charCountOfActualText = charCountOfActualText + sValue.Length;
				// The match is case-insensitive. The first 7 characters are dropped and "EventID"
				// is written back in fixed casing.
				if (sValue.ToLower().StartsWith("eventid"))
				{
					// 2023/07/12 change for strings in module exam referring to bookmarks in courss of study, such as #bg003
					// we separate "#bookmark" and ~~~~bg003 from the eventid after the trim.
					int iPos = sValue.IndexOf("#bookmark");
					string sBookmark = "";
					if (iPos != -1)
					{
						// "EventID15#bookmark3" is split into "15", which is translated, and
						// "#bookmark3", which is put back afterwards.
						sBookmark = sValue.Substring(iPos);
						sValue = "" + sValue.Substring(7, iPos - 7); // trim off the first "eventid" characters and the "#bookmark" ones.  
					}
					else 					{
						sValue = "" + sValue.Substring(7); // trim off the first "eventid" characters.
					}
					sValue = TranslateOldValueIntoNewValue(sValue, oldIDArrayList3, newIDArrayList3);
					sValue = "EventID" + sValue;
					if (iPos != -1)
					{
						sValue = sValue + sBookmark;  // put back the "#bookmark" string and the numbers from the original exported testing module.  08/01/2023
					}
				}
				if (position != 1)
				{
					sReconstructedCell = sReconstructedCell + "~~|~~";
					charCountOfActualText = charCountOfActualText + 5;
				}
				sReconstructedCell = sReconstructedCell + sValue;
				if (charCountOfActualText >= sCell.Length)
				{
					bDone = true;
				}
				position++;
			}
			return sReconstructedCell;
		} // end of ConvertEventIDsToNewlyImportedEventIDs method

   }

}
