/*
 * Moves calendars, styles and translations between the database and a line-based export text. The
 * export methods read a title from an index table and then the rows. Calendar rows come from seven
 * parallel lists in the web cache, while style and translation rows come from a SqlDataReader.
 * Each export builds an ArrayList of labeled output lines and passes it to
 * concludeExportByWritingOutFileAndConcludingMessage. The import methods check the posted form,
 * reject a title already in use, read the upload, reserve an identity, insert an index row, look
 * the new ID up by title and then fill the data table, deleting both on failure. Every method
 * draws the request, response, cache context and the user's level, ID and course from userHash.
 */
namespace Serf
{
	using System;
	using System.Web;
	using System.Collections;
	using System.Data.SqlClient;
	using System.ComponentModel.Design;
	using System.Web.UI.HtmlControls;
	using System.Xml.XPath;
using static Serf.c;

	public partial class ImportExport : Utility
	{
		/// <summary>
		/// Emits a calendar as a header, its title, a fixed column count, and then one block of
		/// labeled lines per entry. The loop runs to the count of the time list and reads index e
		/// from all seven cached lists, so every list is expected to hold at least that many items.
		/// </summary>
		public void exportSpecificCalendar( string sCalendarID, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			System.Web.HttpContext          httpcontext       = (System.Web.HttpContext)          userHash["HttpContext"];
			Int32                           level             = (Int32)                           userHash["Level"];
			Int32                           id                = (Int32)                           userHash["ID"];
			Int32                           calendarID        = 0;
			Int32                           course            = (Int32)                           userHash["Course"];
			string                          dbQuery           = null;
			string                          dbResults         = null;
			string                          title             = "";

			dbResults = "";

			// Convert.ToInt32 throws on non-numeric text instead of returning a flag, unlike the
			// TryParse checks in the style and translation exporters.
			calendarID = Convert.ToInt32( sCalendarID );

			dbQuery = "select Title from CalendarIndex where CalendarID = " + calendarID;
			// If the query yields null, title keeps its initial "" and the calendar is still
			// exported, with an empty title line.
			object a = SubmitSqlExecuteScalar( dbQuery, userHash );
			{
				if (a != null) 
				{
					title = (string)a;
					title = title.Trim();
				}
			}

			ArrayList calendarTimeArrayList            = null;
			ArrayList calendarDateIDArrayList          = null;
			ArrayList calendarTypeArrayList            = null;
			ArrayList calendarTitleArrayList           = null;
			ArrayList calendarColumnsArrayList         = null;
			ArrayList calendarFormattingArrayList      = null;
			ArrayList calendarTextArrayList            = null; 

			Syllabus syllabus = new Syllabus();

			// If any one of the seven keys is absent, the whole calendar is reloaded instead of
			// patching single lists. Keys are "Calendar" + ID + list name; for calendar 12 the
			// times sit under "Calendar12CalendarTimeArrayList".
			if ( httpcontext.Cache[ "Calendar" + calendarID + "CalendarTimeArrayList"       ] == null ||
				httpcontext.Cache[ "Calendar" + calendarID + "CalendarDateIDArrayList"     ] == null ||
				httpcontext.Cache[ "Calendar" + calendarID + "CalendarTypeArrayList"       ] == null ||
				httpcontext.Cache[ "Calendar" + calendarID + "CalendarTitleArrayList"      ] == null ||
				httpcontext.Cache[ "Calendar" + calendarID + "CalendarColumnsArrayList"    ] == null ||
				httpcontext.Cache[ "Calendar" + calendarID + "CalendarFormattingArrayList" ] == null ||
				httpcontext.Cache[ "Calendar" + calendarID + "CalendarTextArrayList"       ] == null )
			{
				syllabus.loadCalendarIntoCache( true, calendarID, 
					userHash, responseBodyArrayList );
			}

			// Casting a missing cache entry gives null, so these reads depend on
			// loadCalendarIntoCache having stored every key checked above.
			calendarTimeArrayList            = (System.Collections.ArrayList) httpcontext.Cache[ "Calendar" + calendarID + "CalendarTimeArrayList"       ];
			calendarDateIDArrayList          = (System.Collections.ArrayList) httpcontext.Cache[ "Calendar" + calendarID + "CalendarDateIDArrayList"     ];
			calendarTypeArrayList            = (System.Collections.ArrayList) httpcontext.Cache[ "Calendar" + calendarID + "CalendarTypeArrayList"       ];
			calendarTitleArrayList           = (System.Collections.ArrayList) httpcontext.Cache[ "Calendar" + calendarID + "CalendarTitleArrayList"      ];
			calendarColumnsArrayList         = (System.Collections.ArrayList) httpcontext.Cache[ "Calendar" + calendarID + "CalendarColumnsArrayList"    ];
			calendarFormattingArrayList      = (System.Collections.ArrayList) httpcontext.Cache[ "Calendar" + calendarID + "CalendarFormattingArrayList" ];
			calendarTextArrayList            = (System.Collections.ArrayList) httpcontext.Cache[ "Calendar" + calendarID + "CalendarTextArrayList"       ]; 

			ArrayList outputArrayList = new System.Collections.ArrayList();

			// Lines end in "\r", and the lone "\r" entry leaves a blank line between the header
			// and the title.
			dbResults = "Serf Exported Calendar" + "\r";
			outputArrayList.Add( dbResults );
			outputArrayList.Add( "\r" );

			string capText = "     Title: ";

			// Titles are stored with HTML hex codes, so they are turned back into characters
			// before being written.
			dbResults = ConvertHtmlHexCodesToChars( title, false );

			AppendHtmlStringForExport( dbResults, capText, outputArrayList, userHash );

			// The constant 8 matches the eight labeled lines of each entry block: DateID,
			// CalendarID, DateTime, Type, Title, Columns, Formatting and Text.
			dbResults = "   Columns: " + 8 + "\r";
			outputArrayList.Add( dbResults );
			outputArrayList.Add( "\r" );

			for ( int e=0; e<calendarTimeArrayList.Count; e++ )
			{
				// DateID is the 1-based position in the cached list, not a stored key; the first
				// entry is written as "DateID: 1".
				dbResults = "    DateID: " + (e + 1);
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, dbResults, false, outputArrayList );

				dbResults = "CalendarID: " + calendarID;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, dbResults, false, outputArrayList );

				// These unboxing casts need the cache to hold a long for each time and an int for
				// type, columns and formatting; any other boxed type throws InvalidCastException.
				long calendarTime = (long)calendarTimeArrayList[e];
				dbResults = "  DateTime: " + calendarTime;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, dbResults, false, outputArrayList );

				int calendarType = (int)calendarTypeArrayList[e];
				dbResults =       "      Type: " + calendarType;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, dbResults, false, outputArrayList );

				string calendarTitle = (string)calendarTitleArrayList[e];
				capText = "     Title: ";

				dbResults = ConvertHtmlHexCodesToChars( calendarTitle, false );

				AppendHtmlStringForExport( dbResults, capText, outputArrayList, userHash );

				int calendarColumns = (int)calendarColumnsArrayList[e];
				dbResults =       "   Columns: " + calendarColumns;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, dbResults, false, outputArrayList );

				int calendarFormatting = (int)calendarFormattingArrayList[e];
				dbResults =       "Formatting: " + calendarFormatting;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, dbResults, false, outputArrayList );

				string calendarText = (string)calendarTextArrayList[e]; 
				capText = "      Text: ";

				// A "~~file~~" prefix is eight characters long and is stripped before the rest
				// goes to AppendHtmlLongStringForExport; for "~~file~~notes", only "notes" is
				// passed. Text without the prefix is written inline.
				if ( calendarText.StartsWith( "~~file~~" ) == true )
				{
					AppendHtmlLongStringForExport( calendarText.Substring( 8 ), capText, userHash, outputArrayList );
				}
				else
				{
					AppendHtmlStringForExport( calendarText, capText, outputArrayList, userHash );
				}

				// The bare "\r" closes each entry block with a blank line.
				outputArrayList.Add( "\r" );
			}

			// The shared writer receives the finished lines along with the tag
			// "ExportedCalendarID" and the numeric calendar ID.
			concludeExportByWritingOutFileAndConcludingMessage( outputArrayList,
				course, id, "ExportedCalendarID", calendarID, userHash, 
				responseBodyArrayList );
		} // exportSpecificCalendar

		/// <summary>
		/// Imports an uploaded style file as a new style owned by OwnerID and named Title. Each
		/// failure step writes a feedback message and returns. Nothing is inserted until the form
		/// fields, title uniqueness and file read have all passed.
		/// </summary>
		public void importStyle( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			HttpResponse       response = (HttpResponse)        userHash["HttpResponse"];
			string             dbQuery       = null;
			string             dbResults     = null;
			int                count         = 0;

			HttpRequest request        = (HttpRequest) userHash[ "HttpRequest" ];

			string             query          = request[ "OwnerID" ];
			string             title          = request[ "Title" ];
			HttpPostedFile     sourceFile     = request.Files[ "ImportFrom" ];

			// OwnerID, Title and the uploaded file are all required. A blank field or missing file
			// stops the import before any database access.
			if ( query == null || query.CompareTo( "" ) == 0 ||
				title == null || title.CompareTo( "" ) == 0 ||
				sourceFile == null )
			{
				AppendHtmlTotalFeedbackMessage( "Import a Style",
					"A field was left blank on the Style Import form.",
					"The style cannot be imported.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return; 
			}

			bool titleAlreadyExists = false;

			dbResults = "";

			// The title is encoded with ConvertCriticalCharsToHtmlHexCodes, the same encoding used
			// for the insert below, so the comparison matches stored titles.
			dbQuery = "select * from StyleIndex where Title = " +
				"'" + ConvertCriticalCharsToHtmlHexCodes( title ) + "'";

			// Any non-null result counts as a match. Unique titles matter because the new StyleID
			// is found again by title after the insert.
			object a = SubmitSqlExecuteScalar( dbQuery, userHash );

			if ( a != null )
			{
				titleAlreadyExists = true;
			}

			if ( titleAlreadyExists == true )
			{
				AppendHtmlTotalFeedbackMessage( "Import a Style",
					"The style title you specified for the",
					"imported style is already in use.",
					"The style cannot be imported because",
					"each style must have a unique name.",
					userHash, responseBodyArrayList );
				return;
			}

			ArrayList valuesArrayList = new System.Collections.ArrayList();

			// The upload is read before any row is written, so an unreadable file leaves both
			// tables untouched.
			bool successfulFileOutput = getPostedFileIntoArrayList( 
				sourceFile, valuesArrayList );

			if ( successfulFileOutput == false )
			{
				AppendHtmlTotalFeedbackMessage( "Import a Style",
					"An error occurred uploading the file",
					"so the style was not imported.",
					"",
					"If this error keeps happening, notify your Serf administrator.",
					userHash, responseBodyArrayList ); 
				return;
			}

			// A result of zero means no identity was obtained. The method returns without adding a
			// message of its own; the helper is handed responseBodyArrayList.
			int identity = GetIdentityForColumnInTable(
				"StyleIndex", "StyleID", userHash, responseBodyArrayList );

			if ( identity == 0 )
			{
				return;
			}

			int ownerID;

			// If OwnerID is not an integer, no insert runs and count stays 0, so the "Style Not
			// Created" message below is shown.
			if ( Int32.TryParse( query, out ownerID ) == true )
			{
				// This positional insert relies on the StyleIndex column order: style ID, owner
				// ID, then encoded title.
				dbQuery = "insert into StyleIndex values (" +
					identity + ", " + ownerID + ", " +
					"'" + ConvertCriticalCharsToHtmlHexCodes( title.ToString() ) + "')";

				count = SubmitSQLExecuteNonQuery( dbQuery, userHash );
			}

			if ( count == 0 )
			{
				AppendHtmlTotalFeedbackMessage( "Style Not Created",
					"An error has occurred creating a slot for the imported style.",
					"The style was not created",
					"", "", userHash, responseBodyArrayList ); 
				return;
			}

			int styleID = -1;
			dbResults = "";

			// The ID is read back by title instead of reusing identity. The earlier uniqueness
			// check is what makes this find the row just inserted.
			dbQuery = "select StyleID from StyleIndex where Title = " +
				"'" + ConvertCriticalCharsToHtmlHexCodes( title ) + "'";

			a = SubmitSqlExecuteScalar( dbQuery, userHash );

			if ( a != null )
			{
				// The cast expects StyleID to come back as an int; -1 remains the marker for "not
				// found".
				styleID = (int)a;
			}

			if ( styleID == -1 )
			{
				AppendHtmlTotalFeedbackMessage( "Style Not Imported",
					"An error occurred obtaining the ID from the newly created style.",
					"The imported Style was not created.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			// The parsed upload lines are written into Styles under styleID. Its result decides
			// whether the new index row is kept.
			bool importedWithoutError = importFromArrayListIntoTable( styleID,
				false, valuesArrayList, "Styles", "Style",
				null, null, null, null, null, null,
				null, null, null, userHash, responseBodyArrayList );

			// On failure, both the StyleIndex row and any Styles rows already written for this ID
			// are deleted, so no partial style remains. These messages go straight to the response
			// and are flushed instead of being added to responseBodyArrayList.
			if ( importedWithoutError == false )
			{
				response.Write( "<p>Style Not Imported" );
				response.Write( "<br>An error occurred reading values into the Styles table." );
				response.Write( "<br>The imported Style was not created." );
				response.Write( "<br>The input file probably has been corrupted." );
				response.Flush();

				dbQuery = "delete from StyleIndex where StyleID = " + styleID;
				count = SubmitSQLExecuteNonQuery( dbQuery, userHash );

				dbQuery = "delete from Styles where StyleID = " + styleID;
				count = SubmitSQLExecuteNonQuery( dbQuery, userHash );
				return;
			}


			// The title came from the request, so it is HTML-encoded before being echoed into the
			// page.
			dbResults = "The Style named " + "\"" + HttpUtility.HtmlEncode( title ) + "\"";
			string message = "has been imported into StyleID " + styleID + ".";

			response.Write( "<p>" + dbResults );
			response.Write( "<br>" + message );
			response.Flush();
		}

		/// <summary>
		/// Checks that a StyleID was submitted and that the user's level is below 3, then
		/// delegates. For example, level 2 passes, while level 3 or higher is refused.
		/// </summary>
		public void exportStyle( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			Int32  level      = (Int32) userHash[ "Level" ];
			HttpRequest request    = (HttpRequest) userHash[ "HttpRequest" ];

			string styleID    = request[ "StyleID" ];

			bool notFilledIn = false;

			if ( styleID == null || styleID.Length == 0 )
			{
				notFilledIn = true;
			}

			if ( notFilledIn == true )
			{
				AppendHtmlTotalFeedbackMessage( "Export a Style",
					"You left a field blank on the Export Style page.",
					"The style cannot be exported.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			if ( level >= 3 )
			{
				AppendHtmlTotalFeedbackMessage( "Export a Style",
					"You cannot export this style at your current level of access.",
					"Contact your Serf system staff if you want to become",
					"authorized to export this style.",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			// styleID is already a string; the numeric check happens in exportSpecificStyle.
			exportSpecificStyle( styleID.ToString(), userHash, responseBodyArrayList );
		} // exportStyle

		/// <summary>
		/// Validates the ID, reads the title from StyleIndex and loads all Styles rows ordered by
		/// Parameter into two parallel lists. It then writes a header and one three-line block per
		/// parameter to the shared export writer.
		/// </summary>
		public void exportSpecificStyle( string sStyleID, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			Int32  level      = (Int32) userHash[ "Level" ];
			Int32  id         = (Int32) userHash[ "ID" ];
			Int32  course     = (Int32) userHash[ "Course" ];

			string dbQuery     = null;
			string fieldData   = null;
			string title       = "";

			fieldData = "";

			int styleID;

			// A non-numeric ID is reported with the same SQL-error wording used when the reader
			// fails.
			if ( Int32.TryParse( sStyleID, out styleID ) == false )
			{
				AppendHtmlTotalFeedbackMessage( "Export a Style Problem",
					"An SQL Error occurred while retrieving this Style.",
					"Please inform your Serf system staff of this problem.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			dbQuery = "select Title from StyleIndex where StyleID = " +
				styleID;

			object a = SubmitSqlExecuteScalar( dbQuery, userHash );

			// A missing StyleIndex row leaves title as "", and the export still proceeds with
			// whatever Styles rows exist.
			if ( a != null )
			{
				title = (string)a;
				title = title.Trim();
			}

			ArrayList parameterArrayList = new System.Collections.ArrayList();
			ArrayList valueArrayList     = new System.Collections.ArrayList();

			dbQuery = "Select * from Styles where " +
				"StyleID = " + styleID + " order by " +
				"Parameter";

			// A null reader is treated as a query failure and ends the export with a message.
			SqlDataReader dataReader = SubmitSqlExecuteReader( dbQuery, true, userHash );

			if ( dataReader == null )
			{
				AppendHtmlTotalFeedbackMessage( "Export a Style Problem",
					"An SQL Error occurred while retrieving this Style.",
					"Please inform your Serf system staff of this problem.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			while ( dataReader.Read() )
			{
				// Parameter and Value are trimmed and added at the same index, so
				// parameterArrayList[e] and valueArrayList[e] always describe the same row.
				fieldData = (string)dataReader[ "Parameter" ];
				if ( fieldData != null )
				{
					fieldData = fieldData.Trim();
				}
				else
				{
					fieldData = "";
				}

				parameterArrayList.Add( fieldData );

				fieldData = (string)dataReader[ "Value" ];
				if ( fieldData != null )
				{
					fieldData = fieldData.Trim();
				}
				else
				{
					fieldData = "";
				}

				valueArrayList.Add( fieldData );
			} // read each row from the Styles table

			// All rows are held in memory by this point, so the reader is closed before any output
			// is built.
			dataReader.Close();

			ArrayList outputArrayList = new System.Collections.ArrayList();

			fieldData = "Serf Exported Style" + "\r";
			outputArrayList.Add( fieldData );
			outputArrayList.Add( "\r" );

			string capText = "     Title: ";

			fieldData = ConvertHtmlHexCodesToChars( title, false );

			AppendHtmlStringForExport( fieldData, capText, outputArrayList, userHash );

			// Each block has three labeled lines: StyleID, Parameter and Value.
			fieldData = "   Columns: " + 3 + "\r";
			outputArrayList.Add( fieldData );
			outputArrayList.Add( "\r" );

			for ( int e=0; e<parameterArrayList.Count; e++ )
			{
				// The ID line uses sStyleID exactly as received. Input "007" passes TryParse as 7
				// but is written as "StyleID: 007".
				fieldData = "  StyleID: " + sStyleID;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, fieldData, false, outputArrayList );

				string parameter = (string)parameterArrayList[ e ];
				fieldData = "Parameter: " + parameter;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, fieldData, false, outputArrayList );

				string fieldValue = (string)valueArrayList[ e ];
				capText =          "    Value: ";

				// As with calendar text, a value starting with "~~file~~" has those eight
				// characters removed and goes through AppendHtmlLongStringForExport.
				if ( fieldValue.StartsWith( "~~file~~" ) == true )
				{
					AppendHtmlLongStringForExport( fieldValue.Substring( 8 ), capText, userHash, outputArrayList );
				}
				else
				{
					AppendHtmlStringForExport( fieldValue, capText, outputArrayList, userHash );
				}

				outputArrayList.Add( "\r" );
			}

			// Convert.ToInt32 here re-parses a string that TryParse already accepted, so it yields
			// the same styleID.
			concludeExportByWritingOutFileAndConcludingMessage( outputArrayList,
				course, id, "ExportedStyleID", Convert.ToInt32( sStyleID ), userHash, 
				responseBodyArrayList );
		} // exportSpecificStyle


		/// <summary>
		/// Follows the same steps as importStyle, using TransIndex and Translations keyed by
		/// TransID. The order is: validate the form, check the title, read the file, reserve an
		/// identity, insert, look up the ID, import the rows, and roll back on error.
		/// </summary>
		public void importTranslation( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			HttpResponse response      = (HttpResponse)userHash[ "HttpResponse" ];
			string       dbQuery       = null;
			string       dbResults     = null;
			int          count         = 0;

			HttpRequest request        = (HttpRequest) userHash[ "HttpRequest" ];

			string       query         = request[  "OwnerID"   ];
			string       title         = request[  "Title"     ];
			HttpPostedFile sourceFile  = request.Files[ "ImportFrom" ];

			// All three form inputs must be present before any query runs.
			if ( query == null || query.CompareTo( "" ) == 0 ||
				 title == null || title.CompareTo( "" ) == 0 ||
				 sourceFile == null )
			{
				AppendHtmlTotalFeedbackMessage( "Import a Translation",
					"A field was left blank on the Translation Import form.",
					"The translation cannot be imported.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return; 
			}

			bool titleAlreadyExists = false;

			dbResults = "";

			// The encoded title is compared with stored titles; any row found blocks the import.
			dbQuery = "select * from TransIndex where Title = " +
			          "'" + ConvertCriticalCharsToHtmlHexCodes( title ) + "'";

			object a = SubmitSqlExecuteScalar( dbQuery, userHash );

			if ( a != null )
			{
				titleAlreadyExists = true;
			}

			if ( titleAlreadyExists == true )
			{
				AppendHtmlTotalFeedbackMessage( "Import a Translation",
					"The translation title you specified for the",
					"imported translation is already in use.",
					"The translation cannot be imported because",
					"each translation must have a unique name.",
					  userHash, responseBodyArrayList ); 
				return;
			}

			ArrayList valuesArrayList = new System.Collections.ArrayList();

			// The file is read into memory before the insert, so a failed upload leaves the
			// database as it was.
			bool successfulFileOutput = getPostedFileIntoArrayList( 
				sourceFile, valuesArrayList );

			if ( successfulFileOutput == false )
			{
				AppendHtmlTotalFeedbackMessage( "Import a Translation",
					"An error occurred uploading the file",
					"so the translation was not imported.",
					"",
					"If this error keeps happening, notify your Serf administrator.",
					userHash, responseBodyArrayList ); 
				return;
			}

			int identity = GetIdentityForColumnInTable(
				"TransIndex", "TransID", userHash, responseBodyArrayList );

			if ( identity == 0 )
			{
				return;
			}

			int ownerID;

			// A non-integer OwnerID skips the insert, so count remains 0 and triggers the "not
			// created" branch.
			if ( Int32.TryParse( query, out ownerID ) == true )
			{
				dbQuery = "insert into TransIndex values (" +
					identity + ", " + ownerID + ", " +
					"'" + ConvertCriticalCharsToHtmlHexCodes( title.ToString() ) + "')";

				count = SubmitSQLExecuteNonQuery( dbQuery, userHash );
			}

			if ( count == 0 )
			{
				AppendHtmlTotalFeedbackMessage( "Translation Not Created",
					"An error has occurred creating a slot for the imported translation.",
			           "The translation was not created",
					  "","", userHash, responseBodyArrayList ); 
				return;
			}

			int transID = -1;

			// The new TransID is found by the unique title, not taken from identity.
			dbQuery = "select TransID from TransIndex where Title = " +
			          "'" + ConvertCriticalCharsToHtmlHexCodes( title ) + "'";

			a = SubmitSqlExecuteScalar( dbQuery, userHash );

			if ( a != null )
			{
				transID = (int)a;
			}

			if ( transID == -1 )
			{
				AppendHtmlTotalFeedbackMessage( "Translation Not Imported",
					"An error occurred obtaining the ID from the newly created translation.",
					"The imported translation was not created.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			// The uploaded lines are written into Translations under transID.
			bool importedWithoutError = importFromArrayListIntoTable( transID, 
				false, valuesArrayList, "Translations", "Translation",
				null, null, null, null, null, null,
				null, null, null, userHash, responseBodyArrayList );

			// Both the index row and any Translations rows already written for transID are
			// removed, so a failed import leaves no partial translation.
			if ( importedWithoutError == false )
			{
				response.Write( "<p>Translation Not Imported" );
				response.Write( "<br>An error occurred reading values into the Translations table." );
				response.Write( "<br>The imported translation was not created." );
				response.Write( "<br>The input file probably has been corrupted." );
				response.Flush();

				dbQuery = "delete from TransIndex where TransID = " + transID;
				count = SubmitSQLExecuteNonQuery( dbQuery, userHash );

				dbQuery = "delete from Translations where TransID = " + transID;
				count = SubmitSQLExecuteNonQuery( dbQuery, userHash );
				return;
			}


			// The request-supplied title is HTML-encoded before being written to the page.
			dbResults = "The translation named " + "\"" + HttpUtility.HtmlEncode( title ) + "\"";
			string message = "has been imported into TransID " + transID + ".";

			response.Write( "<p>" + dbResults );
			response.Write( "<br>" + message );
			response.Flush();
		}

		/// <summary>
		/// Requires a TransID value and a level below 3 before calling exportSpecificTranslation.
		/// </summary>
		public void exportTranslation( Hashtable userHash, ArrayList responseBodyArrayList )
		{
			Int32  level      = (Int32) userHash[ "Level" ];
			HttpRequest request    = (HttpRequest) userHash[ "HttpRequest" ];

			string transID    = request[ "TransID" ];

			bool notFilledIn = false;

			if ( transID == null || transID.Length == 0 )
			{
				notFilledIn = true;
			}

			if ( notFilledIn == true )
			{
				AppendHtmlTotalFeedbackMessage( "Export a Translation",
					"You left a field blank on the Export Translation page.",
					"The translation cannot be exported.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			if ( level >= 3 )
			{
				AppendHtmlTotalFeedbackMessage( "Export a Translation",
					"You cannot export this translation at your current level of access.",
					"Contact your Serf system staff if you want to become",
					"authorized to export this translation.",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			exportSpecificTranslation( transID.ToString(), userHash, responseBodyArrayList );
		} // exportTranslation

		/// <summary>
		/// Mirrors exportSpecificStyle for TransIndex and Translations. It validates the ID, reads
		/// the title, collects the Parameter and Value pairs ordered by Parameter, and writes
		/// three-line blocks to the export writer.
		/// </summary>
		public void exportSpecificTranslation( string sTransID, Hashtable userHash, ArrayList responseBodyArrayList )
		{
			Int32  level      = (Int32) userHash[ "Level" ];
			Int32  id         = (Int32) userHash[ "ID" ];
			Int32  course     = (Int32) userHash[ "Course" ];
			string dbQuery     = null;
			string fieldData   = null;
			string title       = "";

			fieldData = "";

			int transID;

			if ( Int32.TryParse( sTransID, out transID ) == false )
			{
				AppendHtmlTotalFeedbackMessage( "Export a Translation Problem",
					"An SQL Error occurred while retrieving this translation.",
					"Please inform your Serf system staff of this problem.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			dbQuery = "select Title from TransIndex where TransID = " +
				          transID;
			object a = SubmitSqlExecuteScalar( dbQuery, userHash );

			if ( a != null )
			{
				title = (string)a;
				title = title.Trim();
			}

			ArrayList parameterArrayList = new System.Collections.ArrayList();
			ArrayList valueArrayList     = new System.Collections.ArrayList();

			dbQuery = "Select * from Translations where " +
				"TransID = " + transID + " order by " +
				"Parameter";

			// A null reader ends the export with the SQL-error message.
			SqlDataReader dataReader = SubmitSqlExecuteReader( dbQuery, true, userHash );

			if ( dataReader == null )
			{
				AppendHtmlTotalFeedbackMessage( "Export a Translation Problem",
					"An SQL Error occurred while retrieving this translation.",
					"Please inform your Serf system staff of this problem.",
					"",
					"",
					userHash, responseBodyArrayList ); 
				return;
			}

			// Each row adds one trimmed Parameter and one trimmed Value at matching indexes in the
			// two lists.
			while ( dataReader.Read() )
			{
				fieldData = (string)dataReader[ "Parameter" ];
				if ( fieldData != null )
				{
					fieldData = fieldData.Trim();
				}
				else
				{
					fieldData = "";
				}

				parameterArrayList.Add( fieldData );

				fieldData = (string)dataReader[ "Value" ];
				if ( fieldData != null )
				{
					fieldData = fieldData.Trim();
				}
				else
				{
					fieldData = "";
				}

				valueArrayList.Add( fieldData );
			} // read each row from the Translations table

			dataReader.Close();

			ArrayList outputArrayList = new System.Collections.ArrayList();

			fieldData = "Serf Exported Translation" + "\r";
			outputArrayList.Add( fieldData );
			outputArrayList.Add( "\r" );

			string capText = "     Title: ";

			fieldData = ConvertHtmlHexCodesToChars( title, false );

			AppendHtmlStringForExport( fieldData, capText, outputArrayList, userHash );

			// The header gives 3 columns, matching the TransID, Parameter and Value lines in each
			// block.
			fieldData = "  Columns: " + 3 + "\r";
			outputArrayList.Add( fieldData );
			outputArrayList.Add( "\r" );

			for ( int e=0; e<parameterArrayList.Count; e++ )
			{
				fieldData = "  TransID: " + sTransID;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, fieldData, false, outputArrayList );

				string parameter = (string)parameterArrayList[ e ];
				fieldData = "Parameter: " + parameter;
				AppendHtmlText( "", SCREENTEXTCOLOR, userHash, fieldData, false, outputArrayList );

				string fieldValue = (string)valueArrayList[ e ];
				capText =          "    Value: ";

				// A value marked with the eight-character "~~file~~" prefix is passed without the
				// prefix to AppendHtmlLongStringForExport.
				if ( fieldValue.StartsWith( "~~file~~" ) == true )
				{
					AppendHtmlLongStringForExport( fieldValue.Substring( 8 ), capText, userHash, outputArrayList );
				}
				else
				{
					AppendHtmlStringForExport( fieldValue, capText, outputArrayList, userHash );
				}

				outputArrayList.Add( "\r" );
			}

			// sTransID has already passed TryParse, so this conversion gives the same number that
			// was used in the queries.
			concludeExportByWritingOutFileAndConcludingMessage( outputArrayList,
				course, id, "ExportedTranslationID", 
				Convert.ToInt32( sTransID ), userHash, responseBodyArrayList );
		} // exportSpecificTranslation

	} // ImportExport
} // namespace
