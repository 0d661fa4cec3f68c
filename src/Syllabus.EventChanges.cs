/*
 * Handles the syllabus editor's requests to add, change, remove and reorder events, each stored as
 * a row of the Events table keyed by EventID and SyllabusID, with an integer Position that sets
 * its order. The public handlers read form fields from the HttpRequest kept in userHash under
 * "HttpRequest", check them, and pass them to insertEventIntoSyllabus or editEvent. Those two
 * validate the HTML, move text longer than 252 characters into the long strings table behind a
 * "~~file~~" marker, and write the row. Successful changes reload the syllabus cache before
 * editSyllabus redraws the page. Errors are reported by appending HTML to responseBodyArrayList
 * and returning early.
 */
using System;
using System.IO; // for directory functions
using System.Text; // for string builder
using System.Collections;
using System.Data.SqlClient;
using System.Web; // for HttpRequest
using System.Web.Security;  // for role providers
using Serf;

namespace Serf 
{ 
	public partial class Syllabus : Utility
	{
		//***************************************************************************

		public void insertEventTitle(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Adds a title-only event: the heading comes from the form, the text is empty, the format
		// is fixed at "3" and the gallery at "0". A syllabus id of 0 in userHash means no syllabus
		// is connected, so nothing can be inserted.
		int intSyllabus = (int)userHash["Syllabus"];
		if (intSyllabus == 0)
			{
			DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
			return;
			}

		// A field missing from the form reads as null from the HttpRequest indexer, which is why
		// every field below is null-checked or given a default.
		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sHeading = httpRequest["Heading"];
		string sText = "";
		string sColumns = "";
		string sGallery = "0";
		string sTrackbox = "";
		string sGrade = "";
		// EventID chooses the place: "-1" appends after the last position, and any other id takes
		// that event's position and pushes it and the events after it one place on. It must be
		// present, because insertEventIntoSyllabus calls ToString on it.
		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];
			
			// The category becomes the event's type, so without it the handler shows the message
			// and redraws the syllabus with no event highlighted, and nothing is written.
			if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
				{
				AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
								  responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
										   responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
								" because no category was specified.<p>", 
								true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				editSyllabus(0, userHash, // 0 means don't highlight an event
								  responseBodyArrayList); 
				return;
				}

			if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
			{ // Different systems render a null string differently in a shaded field.
			  // An empty underlined string always works properly.
			  sHeading = " ";
			}


		string sWeight = "";

		// Columns, weight and the grade passed in the days slot are all empty, and
		// insertEventIntoSyllabus turns each of them into 0. The -1 says that no existing event is
		// being moved.
		insertEventIntoSyllabus(sEventID, -1, sCategory, sTrackbox, sWeight, sGrade, 
								sText, sHeading, sColumns, "3", sGallery, intSyllabus, true, 
								userHash, responseBodyArrayList);

		loadSyllabusIntoCache(true, intSyllabus, userHash, responseBodyArrayList);
		return;
		}  // end insertEventTitle
	
	//***************************************************************************

		public void insertEventItem(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Adds a text event whose heading, text, format, column count and tracking flag all come
		// from the form. Weight and grade are empty and become 0, and the gallery is "0".
		int intSyllabus = (int)userHash["Syllabus"];
		if (intSyllabus == 0)
			{
			DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
			return;
			}

		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sHeading = httpRequest["Heading"];
		string sText = httpRequest["Text"];
		string sFormat = httpRequest["Format"];
		string sColumns = httpRequest["Columns"];
		// Trackbox counts as tracked only when it equals "Yes" exactly; any other value, including
		// null, stores 0.
		string sTrackbox = httpRequest["Trackbox"];

		string sGallery = "0";
		string sGrade = "";
		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];
			
			if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
				{
				AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
								  responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
										   responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
								" because no category was specified.<p>", 
								true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				editSyllabus(0, userHash, // 0 means don't highlight an event
								  responseBodyArrayList); 
				return;
				}


			if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
			{ // Different systems render a null string differently in a shaded field.
			  // An empty underlined string always works properly.
			  sHeading = " ";
			}


		string sWeight = "";
		// Text is passed as typed. A value beginning with "~~file~~" is verified against that
		// file's contents inside insertEventIntoSyllabus, but the marker itself is what gets
		// stored.
		insertEventIntoSyllabus(sEventID, -1, sCategory, sTrackbox, sWeight, sGrade, 
								sText, sHeading, sColumns, sFormat, sGallery, intSyllabus, 
								true, userHash, responseBodyArrayList);

		loadSyllabusIntoCache(true, intSyllabus, userHash, responseBodyArrayList);
		return;
		}  // end insertEventItem
	
	//***************************************************************************

		public void insertEventAssignment(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Adds an assignment event. It is the only insert handler that takes gallery, weight and
		// days from the form; days travels in the slot the other handlers fill with an empty
		// grade.
		int intSyllabus = (int)userHash["Syllabus"];
		if (intSyllabus == 0)
			{
			DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
			return;
			}

		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sHeading = httpRequest["Heading"];
		string sText = httpRequest["Text"];
		string sFormat = httpRequest["Format"];
		string sColumns = httpRequest["Columns"];
		string sTrackbox = httpRequest["Trackbox"];
		string sGallery = httpRequest["Gallery"];
		// Weight and Days must be empty or whole numbers, because Convert.ToInt32 in
		// insertEventIntoSyllabus throws on other text. An absent field (null) converts to 0.
		string sWeight = httpRequest["Weight"];
		string sDays = httpRequest["Days"];
		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];
			
			if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
				{
				AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
								  responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
										   responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
								" because no category was specified.<p>", 
								true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				editSyllabus(0, userHash, // 0 means don't highlight an event
								  responseBodyArrayList); 
				return;
				}


			if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
			{ // Different systems render a null string differently in a shaded field.
			  // An empty underlined string always works properly.
			  sHeading = " ";
			}

		insertEventIntoSyllabus(sEventID, -1, sCategory, sTrackbox, sWeight, sDays, 
								sText, sHeading, sColumns, sFormat, sGallery, intSyllabus, 
								true, userHash, responseBodyArrayList);

		loadSyllabusIntoCache(true, intSyllabus, userHash, responseBodyArrayList);
		return;
		}  // end insertEventAssignment
	
	//***************************************************************************

		public void insertEventMultimedia(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Adds a link event by assembling its text from four form fields into one HTML anchor.
		// Link and hypertext are required. Prefix and Suffix may be empty but must be present,
		// since StartsWith is called on them without a null check.
		int intSyllabus = (int)userHash["Syllabus"];
		if (intSyllabus == 0)
			{
			DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
			return;
			}

		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sHeading = httpRequest["Heading"];
		string sPrefix = httpRequest["Prefix"];
		string sHypertext = httpRequest["Hypertext"];
		string sSuffix = httpRequest["Suffix"];
		string sLink = httpRequest["Link"];
		string sColumns = httpRequest["Columns"];
		string sTrackbox = httpRequest["Trackbox"];

		string sGallery = "0";
		string sGrade = "";
		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];
			
			if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
				{
				AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
								  responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
										   responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
								" because no category was specified.", 
								true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				editSyllabus(0, userHash, // 0 means don't highlight an event
								  responseBodyArrayList); 
				return;
				}


			if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
			{ // Different systems render a null string differently in a shaded field.
			  // An empty underlined string always works properly.
			  sHeading = " ";
			}


			// An empty link would give an anchor that goes nowhere, and an empty hypertext one
			// with nothing to click, so each stops the insert with its own message.
			if (sLink == null || sLink.ToString().CompareTo("") == 0)
			{
			AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
							  responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
									   responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
							" because the link was empty.", 
							true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			editSyllabus(0, userHash, // 0 means don't highlight an event
							  responseBodyArrayList); 
			return;
			}

		if (sHypertext == null || sHypertext.ToString().CompareTo("") == 0)
			{
			AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
							  responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
									   responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
							" because the hypertext was empty.", 
							true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			editSyllabus(0, userHash, // 0 means don't highlight an event
							  responseBodyArrayList); 
			return;
			}

		// replace any SERF text files with their contents
		if (sPrefix.StartsWith("~~file~~"))
			sPrefix = GetSerfTextFileIntoString(sPrefix.Substring(8));

		if (sLink.StartsWith("~~file~~"))
			sLink = GetSerfTextFileIntoString(sLink.Substring(8));

		if (sHypertext.StartsWith("~~file~~"))
			sHypertext = GetSerfTextFileIntoString(sHypertext.Substring(8));

		if (sSuffix.StartsWith("~~file~~"))
			sSuffix = GetSerfTextFileIntoString(sSuffix.Substring(8));


		// Example: Prefix "Read ", Link "ch1.html", Hypertext "chapter 1", Suffix " first." gives
		// Read <a href="ch1.html">chapter 1</a> first. File markers were resolved above, so file
		// contents are spliced in rather than the markers.
		String sText = sPrefix + "<a href=\"" + sLink + "\">" + 
					   sHypertext + "</a>" + sSuffix ;
		
		string sWeight = "";

		// Format is fixed at "3" whatever the form sends, and the column count and tracking flag
		// come from the form.
		insertEventIntoSyllabus(sEventID, -1, sCategory, sTrackbox, sWeight, sGrade, 
								sText, sHeading, sColumns, "3", sGallery, intSyllabus, 
								true, userHash, responseBodyArrayList);

		loadSyllabusIntoCache(true, intSyllabus, userHash, responseBodyArrayList);
		return;
		}  // end insertEventMultimedia
	
	//***************************************************************************

		public int insertEventIntoSyllabus(string sEventID, int iMovedEventIDifMoving,
					string sCategory, string sTrackbox, string sWeight, string sDays, 
					string sText, string sHeading, string sColumns, string sFormat, 
					string sGallery, int intSyllabusID, bool bReturnToEditSyllabus, 
					Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Inserts a new event row, or, when iMovedEventIDifMoving is not -1, only repositions that
		// existing event. It returns the event's id, or 0 after writing an error to the page. The
		// rights check comes first, so no position query or shift runs for a user who may not
		// edit.
		if (doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false)
		{
		return 0;
		}

			string sql;
			object oTempObject;
			int rowsAffected;
			int numEvents = 0;
		
			// sEventID must not be null, since ToString is called on it before any other check.
			if (sEventID.ToString().CompareTo("-1") == 0)
			{ // we're inserting a new event
			numEvents = 1;
			// Example: if the highest Position in syllabus 4 is 12, the new event gets 13. With no
			// events, max returns DBNull and the default of 1 stands.
			sql = "select max(Position) from Events where SyllabusID = " + intSyllabusID;
			oTempObject = SubmitSqlExecuteScalar(sql, userHash);
			if (oTempObject != null && oTempObject != System.DBNull.Value)
				{
				numEvents = (int)oTempObject;
				numEvents++;
				}			
			} // end new event
			else
			{ // we're updating so we have to find out where we stand
				// The event that currently holds the target slot is found by id, with ToSqlInteger
				// keeping the id numeric. If no row matches, numEvents stays 0 and the search
				// below starts at position 0.
				sql = "select Position from Events where EventID = " + ToSqlInteger(sEventID);
				oTempObject = SubmitSqlExecuteScalar(sql, userHash);
				if (oTempObject != null && oTempObject != System.DBNull.Value)
				{
				numEvents = (int)oTempObject;
				}			
			
			// Now clear a place by moving any interfering events up from their position
			bool bEmptyPositionLocated = false;
			int interferingHighPosition = numEvents;	
			// Here's one more interfering position by default.  We start moving at the 
			// highest interfering position and we move up from there.

			int interferingLowPosition = interferingHighPosition;
				// Scans upward from the target position through positions that are occupied one
				// after another, until it finds a free one; a null scalar means no event sits
				// there. Example: events at 5, 6 and 7 with 8 free give interferingLowPosition 8
				// and interferingHighPosition 5.
				while (bEmptyPositionLocated == false)
				{
				sql = "select EventID from Events where SyllabusID = " + intSyllabusID + 
					  " and Position = " + interferingLowPosition;
				oTempObject = SubmitSqlExecuteScalar(sql, userHash);
				if (oTempObject != null) 
					interferingLowPosition++;  // check the next position below
				else // check failed, we found an empty position
					{
					bEmptyPositionLocated = true;
					break;
					}
				} // end while empty position not located           
				
	
			if (interferingLowPosition != interferingHighPosition)	
				{ // zero column exists at these positions first push down the columns
					// Shifts from the top down so that each move targets a position just vacated.
					// With the example above, 7 goes to 8, then 6 to 7, then 5 to 6, leaving 5
					// free. Going bottom up would put two events on one position, and the next
					// update would move both.
					for (int index = interferingLowPosition; 
						 index > interferingHighPosition;
						 index--)
						{
						sql = "Update Events set Position = " + index + 
						      " where Position = " + (index - 1) + 
							  " and SyllabusID = " + intSyllabusID;
						rowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);
						// Each shift should touch a row, because the scan found every position in
						// the range occupied. Zero rows stops the insert, and earlier shifts in
						// this loop are not undone.
						if (rowsAffected == 0)
							{
							AppendHtmlTotalFeedbackMessage(  "Event Not Inserted",
							  "A problem occurred making room for the new event.", 
							  "Please report this problem to your Serf system administrator.",
							  "", "", userHash, responseBodyArrayList);
							return 0;
							}
						}
				} // end fixing move down zero column positions

			} // end moving to accomodate a new event
		

		rowsAffected = 0;

		// In move mode the existing event just takes the freed position and keeps its own heading
		// and text, so the empty strings passed by moveEvent are never written.
		if (iMovedEventIDifMoving != -1)
			{
			sql = "update Events set Position = " + numEvents + 
				  " where EventID = " + iMovedEventIDifMoving;
			rowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);
			if (rowsAffected == 0)
				{
				AppendHtmlTotalFeedbackMessage("Event Not Inserted", 
							"The sql command to update the event failed.",
							"Please report this problem to your Serf system staff.",
							"", "", userHash, responseBodyArrayList);
				return 0;
				}

			// The cache is reloaded on every move, but the page is drawn only when
			// bReturnToEditSyllabus is true, which lets moveEvent draw once at the end.
			loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);
			if (bReturnToEditSyllabus == true)
				editSyllabus(iMovedEventIDifMoving, userHash, responseBodyArrayList);
			return iMovedEventIDifMoving;
			}


			// Set the defaults
			int intTracking = 0;

			// convert the ints coming from the browser to integer values for SQL
			if (sTrackbox != null && sTrackbox.ToString().CompareTo("Yes") == 0)
				intTracking = 1;

			// An empty Columns string gives 0. Null also ends at 0 through Convert.ToInt32(null),
			// while non-numeric text throws. Weight and days below follow the same rule.
			int intColumns = 0;
			if (sColumns != null && sColumns.ToString().CompareTo("") == 0)
				intColumns = 0;
			else
				intColumns = Convert.ToInt32(sColumns);

			int intWeight = 0;
			if (sWeight != null && sWeight.ToString().CompareTo("") == 0)
				intWeight = 0;
			else
				intWeight = Convert.ToInt32(sWeight);

			int intDays = 0;
			if (sDays != null && sDays.ToString().CompareTo("") == 0)
				intDays = 0;
			else
				intDays = Convert.ToInt32(sDays);


// The new EventID is obtained before anything is written, because the long strings entry, the
// "~~file~~" marker and the row itself are all keyed by it.
int identityEventIDinEventTable = GetIdentityForColumnInTable("Events", "EventID", 
															   userHash, responseBodyArrayList);
if (identityEventIDinEventTable == 0) // 0 means an error occurred
	return 0;

		string sTextWithHtmlCharEntries = "";
		// Text beginning with the 8-character "~~file~~" marker names a Serf text file. The file's
		// contents are verified, while sText keeps the marker and is stored as it is.
		if (sText.StartsWith("~~file~~"))
		{ // text really comes from a serf text file
		string sFilePathAndName = sText.Substring(8); // strip off the ~~file~~
		string sTextFromFile = GetSerfTextFileIntoString(sFilePathAndName);
		sTextWithHtmlCharEntries = VerifyHtmlInString(
									sTextFromFile,
									userHash, responseBodyArrayList);
		} // end file path was specified
		else 
		{ // this was event text typed into a webform
		sTextWithHtmlCharEntries = VerifyHtmlInString(sText, userHash, 
														 responseBodyArrayList);
		} // end text typed in a Web form

		// VerifyHtmlInString returns null when the markup passes, or an error message otherwise;
		// that message is shown to the user inside the feedback block.
		if (sTextWithHtmlCharEntries != null)
		{
		AppendHtmlTotalFeedbackMessage("Event Not Inserted",
			"The event was not inserted because the text contains a syntax error.",
			"The error message reads as follows:", sTextWithHtmlCharEntries,
			"Please press your browser's Back button and correct this error.",
			userHash, responseBodyArrayList);		
		return 0;
		}

		// The heading is checked after the text, so one request reports at most one of the two
		// errors.
		sTextWithHtmlCharEntries = VerifyHtmlInString(sHeading, userHash, 
														 responseBodyArrayList);
		if (sTextWithHtmlCharEntries != null)
		{
		AppendHtmlTotalFeedbackMessage("Event Not Inserted",
			"The event was not inserted because the heading contains a syntax error.",
			"The error message reads as follows:", sTextWithHtmlCharEntries,
			"Please press your browser's Back button and correct this error.",
			userHash, responseBodyArrayList);		
		return 0;
		}

		// Text over 252 characters, measured before encoding, goes to the long strings table under
		// this syllabus and event id, and the row keeps only a marker. Example: syllabus 4 with
		// new event 57 stores "~~file~~Syllabus4Event57.txt". Any entry left under that id is
		// deleted first, so the put starts from nothing.
		if (sText.Length > 252)
			{ // big event!  maybe we'll finally be able to print this page
			// it's an insert so it can't exist already
			DeleteLongStringFromLongStringsTable(
							 	c.EVENTSTRINGS, intSyllabusID, identityEventIDinEventTable, -1, -1, -1, -1, -1, 
								-1, -1, -1, -1, -1,
								-1, "", "", userHash, responseBodyArrayList);						
			if (PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sText),
							 	c.EVENTSTRINGS, intSyllabusID, identityEventIDinEventTable, -1, -1, -1, -1, 
								-1, -1, -1, -1, -1,
								-1, -1, "", "", userHash, responseBodyArrayList) == false) 
				{
				AppendHtmlTotalFeedbackMessage("Store a Long String",
							"A problem occurred recording the event.",
							"The former long string could not be written to the long string table.",
							"Please tell your Serf administrator about this.",
							"", userHash, responseBodyArrayList);		
				return 0;
				}

			// and now make brand new event "text"
			sText = "~~file~~Syllabus" + intSyllabusID + "Event" + identityEventIDinEventTable + ".txt";

			} // end big event, break it up into manageable chunks

		// we're not working with a long event (or we were but neutralized it above)
		// write the event into the table
		sql = "insert into Events values (" + identityEventIDinEventTable + 
			  ", " + intSyllabusID + ", " + numEvents.ToString() +
			  ", " + ToSqlInteger(sCategory) +
			  ", '" + ConvertCriticalCharsToHtmlHexCodes(sHeading) + "',  " + 
			  intTracking + ", " + intWeight + ", " + intDays + ", " + intColumns + ", " + 
			  ToSqlInteger(sFormat) + ", " + ToSqlInteger(sGallery) + ", " + "'" + 
			  ConvertCriticalCharsToHtmlHexCodes(sText) + "')";
			// The values are positional, so their order must follow the Events table's column
			// order. Category, format and gallery go through ToSqlInteger and become SQL NULL when
			// they are not numeric.
			rowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);
			if (rowsAffected != 0) 
			{ // succeeded in writing to the table
			// and let the Syllabus object know about the new event
			sql = "select EventID from Events where " +
			      "SyllabusID = " + intSyllabusID + " and " + 
			      "Position = " + numEvents;

			// The id is read back by syllabus and position. If nothing is found, sEventID keeps
			// its incoming value, which is then what editSyllabus highlights.
			oTempObject  = SubmitSqlExecuteScalar(sql, userHash);
			if (oTempObject != null)
				sEventID = "" + ((int)(oTempObject));
			loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);

			// and display the updated syllabus
			int iEventID = Convert.ToInt32(sEventID);
			if (bReturnToEditSyllabus == true)
			editSyllabus(iEventID, userHash, responseBodyArrayList);
			} // end sql insert succeeded
			else
			{ 
			AppendHtmlTotalFeedbackMessage("Event Not Inserted", 
						"The sql command to insert the event failed.",
						"Please report this problem to your Serf system staff.",
						"", "", userHash, responseBodyArrayList);
			return 0;
			} // end sql insert failed

		// Returns the id reserved above; 0 stands for failure everywhere in this method.
		return identityEventIDinEventTable;
		}  //end public sql insert into syllabus methods

	//***************************************************************************

	private static string ToSqlInteger(string sValue)
		{
		// numeric values from the browser go into SQL only as verified integers
		int intValue;
		// Example: " 12 " gives "12", while "abc" or null gives "NULL", so a bad value becomes SQL
		// NULL rather than raw text in the statement.
		if (sValue != null && int.TryParse(sValue.Trim(), out intValue))
			return intValue.ToString();
		return "NULL";
		} // end ToSqlInteger

	//***************************************************************************

public void editEventTitle(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Rewrites a title event with empty text. editEvent takes format, columns and gallery in
		// that order, so "3" lands in the format, the empty sGallery in the column count (0) and
		// sDropScore "0" in the gallery.
		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sHeading = httpRequest["Heading"];

		string sText = "";
		string sColumns = "3";
		string sGallery = "";
		string sTrackbox = "";
		string sWeight = "";
		string sGrade = "";

		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];
		string sDropScore = "0";

		editEvent(sHeading, sText, sColumns, sGallery, sDropScore, sTrackbox, sWeight, sGrade,
				  sEventID, sCategory, userHash, responseBodyArrayList);
		} // end editEventTitle
	
	//***************************************************************************

public void editEventItem(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Rewrites a text event from the form. sDropScore "0" fills editEvent's gallery slot, and
		// weight and days are empty, so both store 0.
		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sHeading = httpRequest["Heading"];
		string sText = httpRequest["Text"];
		string sFormat = httpRequest["Format"];

		string sColumns = httpRequest["Columns"];
		string sTrackbox = httpRequest["Trackbox"];

		string sWeight = "";
		string sGrade = "";

		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];

		string sDropScore = "0";

		editEvent(sHeading, sText, sFormat, sColumns, sDropScore, sTrackbox, sWeight, sGrade,
				  sEventID, sCategory, userHash, responseBodyArrayList);
		} // end editEventItem
	
	//***************************************************************************

	public void editEventMultimedia(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Rebuilds a link event the same way insertEventMultimedia builds one and passes format
		// "3", with sDropScore filling the gallery. Unlike the title and item editors, it checks
		// the category, link and hypertext itself before calling editEvent.
		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sHeading = httpRequest["Heading"];
		string sPrefix = httpRequest["Prefix"];
		string sHypertext = httpRequest["Hypertext"];
		string sSuffix = httpRequest["Suffix"];
		string sLink = httpRequest["Link"];
		string sColumns = httpRequest["Columns"];
		string sTrackbox = httpRequest["Trackbox"];

		string sWeight = "";
		string sGrade = "";

		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];

			// editEvent repeats this category check, but the link and hypertext checks below
			// happen only here.
			if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
				{
				AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
								  responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
										   responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
								" because no category was specified.", 
								true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				editSyllabus(0, userHash, // 0 means don't highlight an event
								  responseBodyArrayList); 
				return;
				}

			if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
			{ // Different systems render a null string differently in a shaded field.
			  // An empty underlined string always works properly.
			  sHeading = " ";
			}

			if (sLink == null || sLink.ToString().CompareTo("") == 0)
			{
			AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
							  responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
									   responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
							" because the link was empty.", 
							true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			editSyllabus(0, userHash, // 0 means don't highlight an event
							  responseBodyArrayList); 
			return;
			}

		if (sHypertext == null || sHypertext.ToString().CompareTo("") == 0)
			{
			AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, 
							  responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
									   responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted" +
							" because the hypertext was empty.", 
							true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			editSyllabus(0, userHash, // 0 means don't highlight an event
							  responseBodyArrayList); 
			return;
			}

		// replace any SERF text files with their contents
		if (sPrefix.StartsWith("~~file~~"))
			sPrefix = GetSerfTextFileIntoString(sPrefix.Substring(8));

		if (sLink.StartsWith("~~file~~"))
			sLink = GetSerfTextFileIntoString(sLink.Substring(8));

		if (sHypertext.StartsWith("~~file~~"))
			sHypertext = GetSerfTextFileIntoString(sHypertext.Substring(8));

		if (sSuffix.StartsWith("~~file~~"))
			sSuffix = GetSerfTextFileIntoString(sSuffix.Substring(8));


		String sText = sPrefix + "<a href=\"" + sLink + "\">" + 
					   sHypertext + "</a>" + sSuffix ;
		
		string sDropScore = "0";
		
		editEvent(sHeading, sText, "3", sColumns, sDropScore, sTrackbox, sWeight, sGrade,
				  sEventID, sCategory, userHash, responseBodyArrayList);
		} // end editEventMultimedia
	
	//***************************************************************************

    public void editEventAssignment(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Passes every assignment field straight through in editEvent's parameter order; Days ends
		// up in the Deadline column.
		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sHeading = httpRequest["Heading"];
		string sText = httpRequest["Text"];
		string sFormat = httpRequest["Format"];
		string sColumns = httpRequest["Columns"];
		string sTrackbox = httpRequest["Trackbox"];
		string sGallery = httpRequest["Gallery"];
		string sWeight = httpRequest["Weight"];
		string sDays = httpRequest["Days"];
		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];

		editEvent(sHeading, sText, sFormat, sColumns, sGallery, sTrackbox, sWeight, sDays,
				  sEventID, sCategory, userHash, responseBodyArrayList);
		} // end editEventAssignment
	
	//***************************************************************************

	// editEventExam, editEventStrand, editEventSurvey and editEventDiagnostic: the event's Heading
	// holds the ModuleID it launches; the form's ModuleID menu replaces it ("0" keeps it) and the
	// event's own Text stays.
    public void editEventModule(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// An EventID that is missing or not an integer redraws the syllabus with nothing
		// highlighted and changes nothing.
		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		string sModuleID = httpRequest["ModuleID"];
		string sColumns = httpRequest["Columns"];
		string sTrackbox = httpRequest["Trackbox"];
		string sWeight = httpRequest["Weight"];
		string sDays = httpRequest["Days"];
		string sEventID = httpRequest["EventID"];
		string sCategory = httpRequest["Category"];
		string sHeading = sModuleID;
		string sText = "";
		int intEventID;
		if (sEventID == null || !Int32.TryParse(sEventID, out intEventID))
			{
			editSyllabus(0, userHash, responseBodyArrayList);
			return;
			}
		Hashtable parameterHash = new Hashtable();
		parameterHash["@EventID"] = intEventID;
		// The stored heading and text are hex-decoded because editEvent encodes them again with
		// ConvertCriticalCharsToHtmlHexCodes before writing, so the round trip leaves them
		// unchanged. If the reader is null or finds no row, the heading stays as sent and the text
		// stays empty.
		SqlDataReader events = SubmitSqlExecuteReaderWithParameters("Select Heading, Text from Events where EventID = @EventID", parameterHash, userHash);
		if (events != null)
			{
			if (events.Read())
				{
				if (sHeading == null || sHeading.Trim().Length == 0 || sHeading.Trim().CompareTo("0") == 0)
					sHeading = ConvertHtmlHexCodesToChars(((string)events["Heading"]).Trim(), false);
				if (events["Text"] != System.DBNull.Value)
					sText = ConvertHtmlHexCodesToChars(((string)events["Text"]).Trim(), false);
				}
			events.Close();
			}

		// Format is fixed at "3" and gallery at "0"; the column count, tracking, weight and days
		// come from the form.
		editEvent(sHeading, sText, "3", sColumns, "0", sTrackbox, sWeight, sDays,
				  sEventID, sCategory, userHash, responseBodyArrayList);
		} // end editEventModule
	
	//***************************************************************************

public void editEvent(string sHeading, string sText, string sFormat,
					  string sColumns, string sGallery, string sTrackbox, string sWeight, string sDays,
					  string sEventID,
					  string sCategory, // event type
					  Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// Updates one existing event of the current syllabus in place. The order is: connection
		// and rights checks, category, heading length and HTML, text HTML, then the long-string
		// swap, number parsing and a single UPDATE. Any failure appends a message and returns
		// without writing the row.
		int intSyllabus = (int)userHash["Syllabus"];
		if (intSyllabus == 0)
			{
			DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
			return;
			}

		if (doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false)
			{
			return;
			}

		// A null EventID gives 0, which matches no row, while non-numeric text throws here, before
		// the category is looked at.
		int intEventID = Convert.ToInt32(sEventID);

		if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
			{
			AppendHtmlHeading("Event Not Modified", true, false, 2, userHash, 
							  responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
									   responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not modified" +
							" because no category was specified.<p>", 
							true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			editSyllabus(0, userHash, // 0 means don't highlight an event
							  responseBodyArrayList); 
			return;
			}


		if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
			{ // Different systems render a null string differently in a shaded field.
			  // An empty underlined string always works properly.
			  sHeading = " ";
			}


		// The limit applies to the encoded heading, since that is what is stored. Encoding can
		// lengthen it, so a heading under 252 typed characters can still be refused.
		if (ConvertCriticalCharsToHtmlHexCodes(sHeading).Length > 252)
		{
		AppendHtmlTotalFeedbackMessage("Event Not Inserted",
			"The event was not inserted because the heading is too long.",
			"The heading field may not contain more than 252 characters.", "&nbsp;",
			"Please press your browser's Back button and correct this error.",
			userHash, responseBodyArrayList);		
		return;
		}




string sTextWithHtmlCharEntries = VerifyHtmlInString(sHeading, userHash, 
														 responseBodyArrayList);
if (sTextWithHtmlCharEntries != null)
{
AppendHtmlTotalFeedbackMessage("Event Not Inserted",
	"The event was not inserted because the heading contains a syntax error.",
	"The error message reads as follows:", sTextWithHtmlCharEntries,
	"Please press your browser's Back button and correct this error.",
	userHash, responseBodyArrayList);		
return;
}

sTextWithHtmlCharEntries = VerifyHtmlInString(sText, userHash, 
														 responseBodyArrayList);
if (sTextWithHtmlCharEntries != null)
{
AppendHtmlTotalFeedbackMessage("Event Not Inserted",
	"The event was not inserted because the text contains a syntax error.",
	"The error message reads as follows:", sTextWithHtmlCharEntries,
	"Please press your browser's Back button and correct this error.",
	userHash, responseBodyArrayList);		
return;
}

// The old text is read to learn whether it pointed to a long string. It is decoded so the
// comparison sees the form the text had before it was stored, and a missing row leaves it empty.
string sOldEventText = "";
string sql = "Select Text from Events where EventID = " + intEventID +
			 " and SyllabusID = " + intSyllabus;
object oTempObject = SubmitSqlExecuteScalar(sql, userHash);
if (oTempObject != null) 
	{
	sOldEventText = (string)oTempObject;
	sOldEventText = sOldEventText.Trim();
	sOldEventText = ConvertHtmlHexCodesToChars(sOldEventText, false);
	}

// The old long string is removed whenever the old text was a marker, so switching to short text
// leaves no entry behind.
if (sOldEventText.StartsWith("~~file~~"))
	{ // just delete the long string of the old event
	int identityEventIDinEventTable = 0;
	DeleteLongStringFromLongStringsTable(c.EVENTSTRINGS, intSyllabus, intEventID, identityEventIDinEventTable, -1, -1, -1, -1, -1,
										 -1, -1, -1, -1, -1,
										 "", "", userHash, responseBodyArrayList);						
	} // end was an old long file,



// New long text is stored under this event id and the row keeps a marker; for example, syllabus 4
// with event 57 gives "~~file~~Syllabus4Event57.txt". Another delete for this event runs just
// before the put.
if (sText.Length > 252)
	{ // big event!  maybe we'll finally be able to print this page
	DeleteLongStringFromLongStringsTable(c.EVENTSTRINGS, intSyllabus, Convert.ToInt32(sEventID), -1, -1, -1, -1, -1, -1, 
									     -1, -1, -1, -1, -1,
										 "", "", userHash, responseBodyArrayList);						
	if (PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sText),
							 c.EVENTSTRINGS, intSyllabus, Convert.ToInt32(sEventID), -1, -1, -1, -1, -1, -1, 
									     -1, -1, -1, -1, -1,
										 "", "", userHash, responseBodyArrayList) == false) 
		{
		AppendHtmlTotalFeedbackMessage("Store a Long String",
					"A problem occurred recording the event.",
					"The former long string could not be written to the long string table.",
					"Please tell your Serf administrator about this.",
					"", userHash, responseBodyArrayList);		
		return;
		}
	// and now make brand new event "text"
	sText = "~~file~~Syllabus" + intSyllabus + "Event" + sEventID + ".txt";

	} // end big event, break it up into manageable chunks




			// Set the defaults
			int intTracking = 0;
			// intGrade holds the parsed days value and is written to the Deadline column. Empty
			// strings and null give 0, and other non-numeric text throws.
			int intColumns = 0;
			int intWeight = 0;
			int intGrade = 0;

			// convert the ints coming from the browser to integer values for SQL
			if (sTrackbox != null && sTrackbox.ToString().CompareTo("Yes") == 0)
				intTracking = 1;
			else
				intTracking = 0;

			if (sColumns != null && sColumns.ToString().CompareTo("") == 0)
				intColumns = 0;
			else
				intColumns = Convert.ToInt32(sColumns.ToString());

			if (sWeight != null && sWeight.ToString().CompareTo("") == 0)
				intWeight = 0;
			else
				intWeight = Convert.ToInt32(sWeight.ToString());

			if (sDays != null && sDays.ToString().CompareTo("") == 0)
				intGrade = 0;
			else
				intGrade = Convert.ToInt32(sDays.ToString());

			// Limiting the update to this SyllabusID means an EventID from another syllabus
			// matches no row and is reported as a failure. Heading and text are hex-encoded as in
			// insertEventIntoSyllabus, so readers must decode them, as editEventModule does.
			sql = "update Events set Type = " + ToSqlInteger(sCategory) +
									", Heading = '" + ConvertCriticalCharsToHtmlHexCodes(sHeading) + "'" +
							  ", Tracking = " + intTracking + 
							  ", Weight = " + intWeight + 
							  ", Deadline = " + intGrade + 
							  ", Columns = " + intColumns + 
							  ", Formatting = " + ToSqlInteger(sFormat) +
							  ", Gallery = " + ToSqlInteger(sGallery) +
							  ", Text = '" + ConvertCriticalCharsToHtmlHexCodes(sText) + "'" +
							" where EventID = " + intEventID +
							" and SyllabusID = " + intSyllabus;

			int rowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);
			if (rowsAffected != 0)
			{
			// On success the cache is reloaded first, so the redrawn syllabus shows the edited
			// event, which is highlighted.
			loadSyllabusIntoCache(true, intSyllabus, userHash, responseBodyArrayList);
			int iEventID = Convert.ToInt32(sEventID);
			editSyllabus(iEventID, userHash, responseBodyArrayList);
			} // end sql succeeded
			else
			{
			AppendHtmlTotalFeedbackMessage("Event Not Inserted", 
						"The sql command to insert the event failed.",
						"Please report this problem to your Serf system staff.",
						"", "", userHash, responseBodyArrayList);
			return;
			}

	} // end public editEvent
	
	//***************************************************************************

public void deleteEvent(Hashtable userHash, ArrayList responseBodyArrayList)
{
	// The event id is the text of userHash "Command" after its first 11 characters. "-1" means no
	// event was picked, and the syllabus is only redrawn.
	string sCommand = (string)userHash["Command"];

	string sEventIDinEventTable = sCommand.Substring(11);
	if (sEventIDinEventTable.CompareTo("-1") == 0)
	{
	editSyllabus(0, userHash, responseBodyArrayList);
	return;
	}
	int intSyllabus = (int)userHash["Syllabus"];

	// Find out which event is currently displayed just before the deleted event
	int eventIDinEventTable = Convert.ToInt32(sEventIDinEventTable);
	// The event at the position just before the deleted one is found while the deleted row still
	// exists, so the redrawn syllabus can highlight that neighbour. A result of -1 becomes 0,
	// which highlights nothing.
	int intSyllabusPositionOfDeletedEvent = WhatSyllabusPositionIsThisEventID(intSyllabus,
																eventIDinEventTable,
																userHash,
																responseBodyArrayList);
	int intSyllabusPositionWhereOtherEventIs = intSyllabusPositionOfDeletedEvent - 1;
	int eventIDinEventsTableWhereOtherEventIs = 
			whatEventIDIsThisPositionOnSyllabus(intSyllabus, intSyllabusPositionWhereOtherEventIs,
												userHash, responseBodyArrayList); 
	if (eventIDinEventsTableWhereOtherEventIs == -1)
		eventIDinEventsTableWhereOtherEventIs = 0; // highlight nothing



// The rights check comes after the two lookups, which only read.
if (doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false)
	{
	return;
	}


string sql = "";

eventIDinEventTable = Convert.ToInt32(sEventIDinEventTable);
// Ids below c.identityEventIDinEventsTable are deleted. Other rows are kept but blanked and
// detached with SyllabusID 0, so no syllabus lists them any more.
if (eventIDinEventTable < c.identityEventIDinEventsTable)
	{ // we actually created this event, can delete it
	sql = "delete from Events where EventID = " + eventIDinEventTable +
		  " and SyllabusID = " + intSyllabus; 
	} // end created this event
else
	{ // original event, can't delete it just blank it out
sql = "update Events set SyllabusID = 0, Position = 0, Type = 0, " + 
					  "Heading = '', Tracking = 0, Weight = 0, Deadline = 0, " + 
					  "Columns = 0, Formatting = 0, Gallery = 0, " + 
					  "Text = '' " + 
					  "where EventID = " + eventIDinEventTable +
					  " and SyllabusID = " + intSyllabus; 
	} // end original event






int rowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);
// Both statements are limited to this syllabus, so an id from another syllabus affects 0 rows and
// is reported as a failed delete.
if (rowsAffected == 0)
	{
	AppendHtmlTotalFeedbackMessage("Event Not Deleted", 
				"The sql command to delete the event failed.",
				"Please report this problem to your Serf system staff.",
				"", "", userHash, responseBodyArrayList);
	return;
	}

// The event might have been a long event, must delete the file from the file system as well
string sSerfTextDirectory = c.sSerfTextDirectory;
// The name uses the same syllabus and event numbers as the long-text marker, for example
// Syllabus4Event57.txt. c.sSerfTextDirectory must end with a separator, since none is added.
string filePath = sSerfTextDirectory + "Syllabus" + intSyllabus + "Event" + sEventIDinEventTable + ".txt";

if (File.Exists(filePath))
			{
			File.Delete(filePath); // if it isn't there, no error is thrown 
			} 

// The cache is reloaded before the redraw, so the deleted event no longer appears.
loadSyllabusIntoCache(true, intSyllabus, userHash, responseBodyArrayList);

editSyllabus(eventIDinEventsTableWhereOtherEventIs, userHash, responseBodyArrayList);
}  // end deleteEvent

	//***************************************************************************

public void moveEvent(Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// event just below where we're moving this event will be highlighted

		int intSyllabus = (int)userHash["Syllabus"];

		// Moves the run of events from EventID through Block, in syllabus order, so that they sit
		// just before the event Slot, calling insertEventIntoSyllabus in move mode once per event.
		// The empty strings below are placeholders only, because move mode changes nothing but
		// Position.
		int returnEventIDinEventTable = 0;
		string sql = "";
		string sHeading = "";
		string sText = "";
		string sFormat = "";
		string sColumns = "";
		string sGallery = "";
		string sTrackbox = "";
		string sWeight = "";
		string sCategory = "";
		string sGrade = "";


		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			string sSlot = httpRequest["Slot"];
			string sEventID = httpRequest["EventID"];
			string sBlock = httpRequest["Block"];

            bool bError = false;
			// Slot, EventID and Block must all be non-empty; if any is missing, the method stops
			// before the rights check and nothing is changed.
			if (sSlot == null || sSlot.Length == 0 ||
				sEventID == null || sEventID.Length == 0 ||
				sBlock == null || sBlock.Length == 0 )  bError = true;

			if (bError == true)
			{
			AppendHtmlTotalFeedbackMessage("Move an Event", 
					"A problem occurred on the Move an Event page.  The syllabus was not modified.",
					"You should tell your Serf system staff about this problem.", 
					"", "", userHash, responseBodyArrayList);
			return;
			}

			if (doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false)
				{
				return;
				}


			// Slot equal to EventID would move the run in front of itself. The syllabus is redrawn
			// with id 0, so nothing is highlighted.
			if (sSlot.CompareTo(sEventID) == 0)
			{ // event is already in that place, no need to shuffle the events
			editSyllabus(returnEventIDinEventTable, userHash, responseBodyArrayList);
			return;
			}

		// get the list of event ids from the syllabus

			ArrayList eventList = new ArrayList();
			// Ids are listed in Position order, so list indexes follow the syllabus order and the
			// run to move is the index range from EventID to Block.
			sql = "Select EventID from Events where " +
					"SyllabusID = " + intSyllabus + "order by Position";
			SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sql, true, userHash);
				if (sqlDataReader != null)
					{
					while (sqlDataReader.Read())
						{
						returnEventIDinEventTable = (int)(sqlDataReader["EventID"]);
						eventList.Add(returnEventIDinEventTable);
						} // end while results
					sqlDataReader.Close();
					} // end sql results heard from


		// move the intervening events
		int intEventID = Convert.ToInt32(sEventID.ToString());
		int intBlock = Convert.ToInt32(sBlock.ToString());

			int ifoundSlot = 0;
			int ifoundBlock = 0;
			int val = -1;
			bool bReturnToEditSyllabus = false;

			// An id that is not found leaves its index at 0. If EventID's index is greater than
			// Block's, the loop below runs no times and no page is drawn.
			for (int i = 0; i < eventList.Count; i++)
				{
				val = (int)eventList[i];
				if (val == intEventID)
					{
					ifoundSlot = i;
					}
				if (val == intBlock)
					{
					ifoundBlock = i;
					}
				} // end finding positions

			// ifoundSlot through ifoundBlock are the event positions to transfer

			for (int i = ifoundSlot; i <= ifoundBlock; i++)
				{
				// Each event is placed at Slot's current position, which insertEventIntoSyllabus
				// re-reads on every call, so the run keeps its order. Example: A, B, C, D, E at 1
				// to 5, with Slot A, EventID C and Block D. C goes to 1, giving C, A, B, empty, D,
				// E at 1 to 6; then D goes to 2, giving C, D, A, B, E.
				returnEventIDinEventTable = (int)eventList[i];

				// Only the last event of the run redraws the page, and it is the event
				// highlighted; earlier calls update rows and the cache only.
				if (i == ifoundBlock)
					{ // this is event that we'll highlight in teacher's syllabus
					bReturnToEditSyllabus = true;
					} // end event we'll highlight


int intEventIDinEventsTable = returnEventIDinEventTable;
// sSlot is passed as the event whose position is taken, and the moved event's id goes in the
// iMovedEventIDifMoving slot. A step that fails appends its message, and the loop goes on with the
// next event.
insertEventIntoSyllabus(sSlot.ToString(),
						intEventIDinEventsTable, sCategory, 
						sTrackbox, sWeight, sGrade, sText, 
						sHeading, sColumns, sFormat, sGallery,
						intSyllabus,
						bReturnToEditSyllabus, // only the last event jumps to editSyllabus page
						userHash, responseBodyArrayList);

				} // end transferring events described by loop
		} // end moveEvent
	}  // end class Syllabus

} // end namespace
