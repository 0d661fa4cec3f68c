/*
 * Imports a pool or a single test item from an uploaded export file, and builds the HTML forms
 * used to choose an examination, strand, survey, diagnostic assessment, pool or test item to
 * export. Both import methods check the form fields, read the posted file into a list of lines,
 * and split those lines into one list per exported object wherever a "serf exported" header line
 * appears. They then insert a new index row and pass each list to importFromArrayListIntoTable.
 * Paired lists of old and new IDs map exported IDs onto rows that already exist. The six export
 * forms share one layout: a post form, a heading, a framed dropdown filled from an index table, a
 * submit button and the user options menu. For users at level 3 and above, each form adds a where
 * clause that limits the dropdown by owner and course.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Data.OleDb;
using System.Net.Mail;

namespace Serf
{
	public partial class ImportExport : Utility {

		/*****************************************************/
		// 
		//    importPool
		// 
		/*****************************************************/

		public void importPool( Hashtable userHash , ArrayList responseBodyArrayList ) {
			// Builds a new pool from the posted file. It reads OwnerID, Title and the ImportFrom
			// file from the request, inserts a PoolIndex row under a fresh PoolID, and imports the
			// pool, item and diagnosis sections in that order. The result page is written straight
			// to httpResponse. Validation failures go through AppendHtmlTotalFeedbackMessage into
			// responseBodyArrayList instead.
			HttpResponse  httpResponse    = (HttpResponse)userHash[ "HttpResponse"] ;
			string        sSQLCommand     = null;
			int           returnedCode    = 0;
			string        sLineFromFile   = null;

			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

			string       sOwnerID              = httpRequest["OwnerID"] ;
			string       title                 = httpRequest["Title"] ;
			HttpPostedFile httpPostedFile        = httpRequest.Files["ImportFrom"] ;

			// Rejects the request before any database work if OwnerID or Title is null or empty,
			// or if no file was posted under ImportFrom.
			if (             (     sOwnerID == null
						   ||  sOwnerID.CompareTo( "" ) == 0
						   )
						 || (	   title == null
						   ||  title.CompareTo( "" ) == 0
						   )
						 || ( (object)httpPostedFile               == null)	
				) {
				AppendHtmlTotalFeedbackMessage(   "Import a Pool" 
											  , "A field was left blank on the Pool Import form."
											  , "The pool cannot be imported.", "", "", userHash , responseBodyArrayList ) ;
				return ;
			}

			int ownerIDNumber ;
			// OwnerID is spliced into SQL text further down, so it must parse as an Int32 here or
			// the import stops with a feedback message.
			if ( ! Int32.TryParse ( sOwnerID , out ownerIDNumber ) ) {
				AppendHtmlTotalFeedbackMessage(   "Import a Pool" 
											  , "The owner on the Pool Import form is not a valid ID."
											  , "The pool cannot be imported.", "", "", userHash , responseBodyArrayList ) ;
				return ;
			}
			// Re-formats the parsed number, so the SQL gets plain digits. For example, an OwnerID
			// of " 007" passes TryParse's default integer style and becomes "7".
			sOwnerID = ownerIDNumber.ToString () ;

			/* 
			 * Copy the input file to a text file
			 */
			ArrayList inputArrayList = new ArrayList() ;
			// Fills inputArrayList with the uploaded file's contents. Each element is later cast
			// to string and treated as one line. A false result ends the import with an upload
			// error.
			bool bSuccess = getPostedFileIntoArrayList(   httpPostedFile
													  , inputArrayList
													  ) ;
			if ( !bSuccess ){
				AppendHtmlTotalFeedbackMessage(	  "Import a Pool" 
											  , "An error occurred uploading the file"
											  , "so the pool was not imported.", "", "If this error keeps happening, notify your Serf administrator.", userHash , responseBodyArrayList ) ;
				return ;
			}

			/*
			 * put the input arraylist into pool, test item, and diagnosis arraylists
			 */
			ArrayList	poolArrayList = new ArrayList () ;
			ArrayList	itemArrayList = new ArrayList () ;
			ArrayList	diagnosesArrayListList = new ArrayList () ;
			ArrayList	testItemArrayList     = null;
			ArrayList   responseArrayList      = null;
			// The mode numbers are only compared with one another. The value -1, set while a
			// header is examined, means the header named no known object type.
			int				poolReceiveMode       = 2;		// put text in the pool arraylist
			int				testItemReceiveMode   = 3;		// put text in a (new) test item arraylist
			int				diagnosisReceiveMode  = 4;       // put text in a (new) diagnosis arraylist

			int				receiveMode        = poolReceiveMode;	// start out in receive mode = pool
			int				contains;
			int             i                  =  0 ;
			int             m                  =  0 ;

			/*
			 * when there are multiple serf objects in the input file, each
			 * object begins with a header line, such as
			 *     <!-- Serf Exported Pool, ID=3, HSVersion=4.3.2 -->
			 */
			int indexOfStartOfExportedObject = findStartOfExportedObject( inputArrayList) ;
			string error ;
			if ( indexOfStartOfExportedObject == -1) {
				error = "First line of header invalid: " + sLineFromFile;
				appendImportError ( error , userHash , responseBodyArrayList ) ;
				return ;
			}

			m = indexOfStartOfExportedObject;
			// Walks every remaining line and appends it to the list chosen by the most recent
			// header. responseArrayList is assigned only when a header line is seen. The first
			// line processed must therefore contain "serf exported", or the Add below has no list
			// to add to.
			while (  m < inputArrayList.Count ) {
				sLineFromFile = (string)inputArrayList[ m];

				// The "serf exported" test ignores case. The type keywords checked below are
				// case-sensitive and tested in the order Pool, Item, Diagnosis, so the last match
				// wins. A header containing both "Item" and "Diagnosis" switches to diagnosis
				// mode.
				contains = sLineFromFile.ToLower().IndexOf("serf exported") ;
				if ( contains != -1) {
					//
					// This is a header line that means change receive mode
					//
					receiveMode = -1 ;

					contains = sLineFromFile.IndexOf("Pool") ;
					if ( contains != -1) {
						receiveMode = poolReceiveMode ;
					}

					contains = sLineFromFile.IndexOf("Item") ;
					if ( contains != -1) {
						receiveMode = testItemReceiveMode ;
					}

					contains = sLineFromFile.IndexOf("Diagnosis") ;
					if ( contains != -1) {
						receiveMode = diagnosisReceiveMode ;
					}
					if ( receiveMode == -1) {
						AppendHtmlTotalFeedbackMessage(	  "Pool Not Imported" 
													  , "The receive mode could not be determined for the import type" 
													  , sLineFromFile, "", "", userHash , responseBodyArrayList ) ;
						return ;
					}

					// All pool sections go into one shared poolArrayList. Each item or diagnosis
					// header starts a fresh list, added to itemArrayList or
					// diagnosesArrayListList. testItemArrayList is only a second reference to that
					// new list.
					if ( receiveMode == poolReceiveMode) {
						responseArrayList = poolArrayList ;
					}
					else {
						responseArrayList = new ArrayList () ;		// this first line of this arrayList is a serf Exported header
						testItemArrayList = responseArrayList ;

						if ( receiveMode == testItemReceiveMode) {
							itemArrayList.Add ( responseArrayList );
						}
						else {
							if ( receiveMode == diagnosisReceiveMode) {
								diagnosesArrayListList.Add ( responseArrayList );
							}
						}
					}
				}

				// The header line itself is stored as element 0 of its list. That is why the code
				// below reads the exported ID from index 0 and the title from index 2 of each
				// list.
				responseArrayList.Add ( sLineFromFile ) ;
				m++ ;
			}


			/*
			 * read the pool information
			 */

			ArrayList oldItemIDs = new ArrayList () ;
			ArrayList newItemIDs = new ArrayList () ;
			ArrayList oldDiagnosisIDs = new ArrayList () ;
			ArrayList newDiagnosisIDs = new ArrayList () ;

			// Takes everything after the first "ID=" on the pool header, through to the end of the
			// line.
			sLineFromFile = (string)poolArrayList[0] ;
			int iIn = sLineFromFile.IndexOf( "ID=") ;
			string ExportedPoolID = "" + sLineFromFile.Substring( iIn + 3) ;

			// extract title
			sLineFromFile = (string)poolArrayList[ 2] ;
			iIn = sLineFromFile.IndexOf ( "Title: ") ;
			string Title = "" + sLineFromFile.Substring( iIn + 7) ;

			// get new PoolID
			int NewPoolID = GetIdentityForColumnInTable(   "PoolIndex"
										   , "PoolID"
										   , userHash , responseBodyArrayList
										   ) ;
			long lTimeCreated = new JavaDate().getTime( ) ;
			// Values are positional: PoolID, owner, creation time (quoted), then the form title.
			// The title first has CRLF codes converted and critical characters turned into HTML
			// hex codes before it is quoted.
			sSQLCommand =		"insert into PoolIndex values ("
							+ NewPoolID + ", "
							+ sOwnerID     + ", '"
							+ lTimeCreated.ToString ( ) + "', '"
							+ ConvertCriticalCharsToHtmlHexCodes ( ReplaceCRLFCodeWithCRLF( title, userHash , responseBodyArrayList)) + "')";

			returnedCode = SubmitSQLExecuteNonQuery ( sSQLCommand , userHash ) ;
			// A return code of 0 is treated as failure. The method returns without writing any
			// further message.
			if ( returnedCode == 0) {
				return ;
			}
				
			// copy the pool information into the new tables
			bool success = importFromArrayListIntoTable(  NewPoolID, false
														, poolArrayList
														, "Pools", "Pool"
														, oldItemIDs, newItemIDs
														, null, null
														, null, null
														, Title
														, null, null
														, userHash, responseBodyArrayList
														);

			/*
			 * read the TestItem information
			 */

			// read the arraylists into the database
			for ( m = 0; m < itemArrayList.Count ; m++ ) {
				testItemArrayList = (ArrayList)itemArrayList[m];

				sLineFromFile = (string)testItemArrayList[0] ;

				// extract item type
				iIn = sLineFromFile.IndexOf( "Type=") ;
				int endType = sLineFromFile.IndexOf ( " ", iIn) ;
				string itemType = "" + sLineFromFile.Substring( iIn + 5 , endType - (iIn + 5)) ;

				// extract itemid
				iIn = sLineFromFile.IndexOf( "ID=") ;
				string exportedItemID = "" + sLineFromFile.Substring( iIn + 3) ;

				// extract title
				sLineFromFile = (string)testItemArrayList[ 2] ;
				iIn = sLineFromFile.IndexOf ( "Title: ") ;
				Title = "" + sLineFromFile.Substring( iIn + 7) ;

				// Searches oldItemIDs linearly for the exported item ID and takes the new ID at
				// the same index. The search reads index 0 before checking the count. If the ID is
				// not found, the whole method returns at once, skipping the remaining items, all
				// diagnoses and the final message.
				bool found = false;
				i = 0 ;
				string itemID ;
				string existingItemID = "";
				while ( ! found ) {
					itemID = (string )oldItemIDs[ i ] ;
					if ( itemID.CompareTo ( exportedItemID) == 0) {
						found = true;
						existingItemID = (string) newItemIDs[ i] ;
					}
					else {
						i ++ ;
						if ( i >= oldItemIDs.Count ) {
							return ;
						}
					}
				}

				int itemTypeNumber ;
				// A non-numeric type also ends the whole import without a message.
				if ( ! Int32.TryParse ( itemType , out itemTypeNumber ) ) {
					return ;
				}

				/*
				 * the testitem already exists. that is, it was copied from an
				 * original testitem. update the itemindex table with the new title
				 */
				lTimeCreated = new JavaDate().getTime( ) ;
				// The mapped item row already exists. It is updated in place with the form's
				// owner, the parsed category, a fresh timestamp and the title from the file, not
				// the form title.
				sSQLCommand = "update ItemIndex set "
								  + "OwnerID = " + sOwnerID + ", "
								  + "Category = " + itemTypeNumber.ToString () + ", "
								  + "TimeCreated = '" + lTimeCreated.ToString()  + "', "
								  + "Title = '" + ConvertCriticalCharsToHtmlHexCodes ( ReplaceCRLFCodeWithCRLF( Title, userHash , responseBodyArrayList)) + "' "
								+ "where ItemID = " + existingItemID ;

				returnedCode = SubmitSQLExecuteNonQuery ( sSQLCommand , userHash) ;
				if ( returnedCode == 0) {
					return ;
				}
				// Convert.ToInt32 throws if the mapped ID string is not numeric.
				int ExistingItemID = System.Convert.ToInt32 ( existingItemID) ;
				// Imports the item's rows under the existing ItemID.
				// oldDiagnosisIDs/newDiagnosisIDs are passed as the first ID pair, and the
				// diagnosis loop below searches those lists. The item ID lists go in as the third
				// pair.
				success &= importFromArrayListIntoTable(  ExistingItemID, false
															  , testItemArrayList
															  , "Items", "TestItem"
															  , oldDiagnosisIDs, newDiagnosisIDs
															  , null, null
															  , oldItemIDs, newItemIDs
															  , Title
															  , null, null
															  , userHash, responseBodyArrayList
															  );
			}

			/*
			 * read the Diagnosis information
			 */

			// read the arraylists into the database
			for ( m = 0; m < diagnosesArrayListList.Count ; m++ ) {
				// Diagnoses are matched against oldDiagnosisIDs the same way items were. This
				// search, however, checks for an empty list first and, on a miss, only reports a
				// message. It then goes on to the next diagnosis, and success is left unchanged.
				testItemArrayList = (ArrayList)diagnosesArrayListList[m];

				sLineFromFile = (string)testItemArrayList[0] ;

				// extract diagnosisid
				iIn = sLineFromFile.IndexOf( "ID=") ;
				string exportedDiagnosisID = "" + sLineFromFile.Substring( iIn + 3) ;

				bool found = false;
				bool lookingAtZeroDiagnoses = false;
				i = 0 ;
				string diagnosisID ;
				string existingDiagnosisID = "";
				while ( ! found && ! lookingAtZeroDiagnoses) {
					if ( oldDiagnosisIDs.Count == 0) {
						lookingAtZeroDiagnoses = true;
					}
					else {
						diagnosisID = (string )oldDiagnosisIDs[ i ] ;
						if ( diagnosisID.CompareTo ( exportedDiagnosisID) == 0) {
							found = true;
							existingDiagnosisID = (string) newDiagnosisIDs[ i] ;
						}
						else {
							i ++ ;
							if ( i >= oldDiagnosisIDs.Count ) {
								lookingAtZeroDiagnoses = true ;
							}
						}

					}
				}

				if ( lookingAtZeroDiagnoses) {
					// The exported diagnosis ID is added to the message so the unmatched section
					// can be identified in the file.
					string moreInformation = " The ID of the diagnosis is " + exportedDiagnosisID + ".";
					AppendHtmlTotalFeedbackMessage(	  "Pool Not Imported" 
												  , "A diagnosis that was included along with this syllabus was not referred to on the syllabus or one of its modules or items and therefore was not imported." 
												  , "The imported pool was not created."
												  , moreInformation, "", userHash , responseBodyArrayList ) ;
				}
				// we found the original existing diagnosis
				else {
					// Diagnoses get no title. Instead, the owner and a fresh timestamp string are
					// passed in the two slots that pool and item imports leave null.
					int ExistingDiagnosisID = System.Convert.ToInt32 ( existingDiagnosisID) ;
					lTimeCreated = new JavaDate().getTime( ) ;
					success &= importFromArrayListIntoTable(  ExistingDiagnosisID, false
																  , testItemArrayList
																  , "Diagnoses", "Diagnosis"
																  , null, null
																  , null, null
																  , null, null
																  , ""
																  , sOwnerID, "" + lTimeCreated
																  , userHash, responseBodyArrayList
																  );
				}
			}

			// The final outcome is written directly to the response and flushed, not added to
			// responseBodyArrayList.
			if ( ! success ) {
				httpResponse.Write ( "<p>Pool Not Imported" ) ;
				httpResponse.Write ( "<br>An error occurred reading values into the Pools table." ) ;
				httpResponse.Write ( "<br>The imported pool was not created." ) ;
				httpResponse.Write ( "<br>The input file probably has been corrupted." ) ;
				httpResponse.Flush () ;
			}
			else {
				// The form title is HTML-encoded for display. For example, A & B is shown as "The
				// Pool named "A &amp; B"".
				Title = "The Pool named \"" + HttpUtility.HtmlEncode( ReplaceCRLFCodeWithCRLF( title, userHash , responseBodyArrayList)) + "\"" ;
				string newPoolMessage = "" + "has been imported into PoolID " + NewPoolID + "." ;
				httpResponse.Write ( "<p>" + Title ) ;
				httpResponse.Write ( "<br>" + newPoolMessage ) ;
				httpResponse.Flush () ;
			}
		}

		/*****************************************************/
		// 
		//    importItem
		// 
		/*****************************************************/

		public void importItem( Hashtable userHash , ArrayList responseBodyArrayList) {
			// Builds a new test item from the posted file. Field checks, owner parsing and file
			// reading match importPool. There is no pool section, though: every item header feeds
			// one testItemArrayList, and only diagnosis headers start new lists.
			HttpResponse  httpResponse    = (HttpResponse)userHash[ "HttpResponse"] ;
			string        sSQLCommand     = null;
			int           returnedCode    = 0;
			string        sLineFromFile   = null;

			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

			string       sOwnerID              = httpRequest["OwnerID"] ;
			string       title                 = httpRequest["Title"] ;
			HttpPostedFile httpPostedFile        = httpRequest.Files["ImportFrom"] ;

			// Stops before any database work if OwnerID or Title is empty or missing, or if no
			// ImportFrom file was posted.
			if (             (     sOwnerID == null
							 ||  sOwnerID.CompareTo( "" ) == 0
							   )
							 || (	   title == null
								 ||     title.CompareTo( "" ) == 0
							   )
							 || ( (object)httpPostedFile               == null)	
					) {
				AppendHtmlTotalFeedbackMessage(   "Import a Test Item" 
												, "A field was left blank on the Test Item Import form."
												, "The test item cannot be imported.", "", "", userHash , responseBodyArrayList ) ;
				return ;
			}

			int ownerIDNumber ;
			if ( ! Int32.TryParse ( sOwnerID , out ownerIDNumber ) ) {
				AppendHtmlTotalFeedbackMessage(   "Import a Test Item" 
												, "The owner on the Test Item Import form is not a valid ID."
												, "The test item cannot be imported.", "", "", userHash , responseBodyArrayList ) ;
				return ;
			}
			// Normalises OwnerID to plain digits for the SQL below. For example, "+12" becomes
			// "12".
			sOwnerID = ownerIDNumber.ToString () ;

			/* 
			 * Copy the input file to a text file
			 */
			ArrayList inputArrayList = new ArrayList() ;
			bool bSuccess = getPostedFileIntoArrayList(   httpPostedFile
														, inputArrayList
													 ) ;
			if ( !bSuccess ){
				AppendHtmlTotalFeedbackMessage(	  "Import an Item" 
													, "An error occurred uploading the file"
													, "so the item was not imported.", "", "If this error keeps happening, notify your Serf administrator.", userHash , responseBodyArrayList ) ;
				return ;
			}

			// This pair is passed to the item import as its first ID lists. The diagnosis lookup
			// below searches the same pair, matching by index.
			ArrayList ExistingItemIDs		= new ArrayList () ;
			ArrayList ImportingItemIDs		= new ArrayList () ;

			/*
			 * put the input arraylist into test item and diagnosis arraylists
			 */
			ArrayList	testItemArrayList = new ArrayList () ;
			ArrayList	diagnosisArrayList = new ArrayList () ;
			ArrayList	testItemArrayListList     = null;
			ArrayList   responseArrayList      = null;
			int				testItemReceiveMode   = 3;		// put text in a (new) test item arraylist
			int				diagnosisReceiveMode  = 4;      // put text in a (new) diagnosis arraylist
			// Starts in item mode, but the first processed line still has to be a header, because
			// responseArrayList is set only when a header is seen.
			int				receiveMode           = testItemReceiveMode;	// start out in receive mode = test item
			int				contains;
			int             i                  =  0 ;
			int             m                  =  0 ;

			/*
			 * when there are multiple serf objects in the input file, each
			 * object begins with a header line, such as
			 *     <!-- Serf Exported Pool, ID=3, HSVersion=4.3.2 -->
			 */
			int indexOfStartOfExportedObject = findStartOfExportedObject( inputArrayList) ;
			string error ;
			if ( indexOfStartOfExportedObject == -1) {
				error = "First line of header invalid: " + sLineFromFile;
				appendImportError ( error , userHash , responseBodyArrayList ) ;
				return ;
			}
			m = indexOfStartOfExportedObject;

			while (  m < inputArrayList.Count ) {
				sLineFromFile = (string)inputArrayList[ m];

				contains = sLineFromFile.ToLower().IndexOf("serf exported") ;
				if ( contains != -1) {
					//
					// This is a header line--start a new list object.
					//
					receiveMode = -1 ;

					// Only "Item" and "Diagnosis" are recognised, case-sensitively, with Diagnosis
					// winning if both appear. A header containing "Pool" but neither keyword is
					// rejected as an unknown mode.
					contains = sLineFromFile.IndexOf("Item") ;
					if ( contains != -1) {
						receiveMode = testItemReceiveMode ;
					}

					contains = sLineFromFile.IndexOf("Diagnosis") ;
					if ( contains != -1) {
						receiveMode = diagnosisReceiveMode ;
					}
					if ( receiveMode == -1) {
						AppendHtmlTotalFeedbackMessage(	  "Item Not Imported" 
														  , "The receive mode could not be determined for the import type" 
														  , sLineFromFile, "", "", userHash , responseBodyArrayList ) ;
						return ;
					}

					// Every item header points back to the same testItemArrayList, so several item
					// sections are merged into one list. Each diagnosis header gets its own list
					// in diagnosisArrayList.
					if ( receiveMode == testItemReceiveMode) {
						responseArrayList = testItemArrayList ;
					}
					else {
						responseArrayList = new ArrayList () ;		// this first line of this arrayList is a serf Exported header
						testItemArrayListList = responseArrayList ;

						if ( receiveMode == diagnosisReceiveMode) {
							diagnosisArrayList.Add ( responseArrayList );
						}
						else {
							AppendHtmlTotalFeedbackMessage(	  "Test Item Not Imported" 
															  , "The receive mode did not match the input."
															  , "The imported test item was not created."
															  , "The input file probably has been corrupted.", "", userHash , responseBodyArrayList ) ;
							return ;
						}
					}
				}

				responseArrayList.Add ( sLineFromFile ) ;
				m++ ;
			}

			/*
			 * read the TestItem information
			 */

			sLineFromFile = (string)testItemArrayList[0] ;

			// extract itemid
			int iIn = sLineFromFile.IndexOf( "ID=") ;
			string exportedItemID = "" + sLineFromFile.Substring( iIn + 3) ;

			iIn = sLineFromFile.IndexOf( "Type=") ;
			int endType = sLineFromFile.IndexOf ( " ", iIn) ;
			string itemType = "" + sLineFromFile.Substring( iIn + 5 , endType - (iIn + 5)) ;

			// extract title
			sLineFromFile = (string)testItemArrayList[ 2] ;
			iIn = sLineFromFile.IndexOf ( "Title: ") ;
			string Title = "" + sLineFromFile.Substring( iIn + 7) ;

			// get new ItemID and insert into index
			int NewItemID = GetIdentityForColumnInTable(   "ItemIndex"
														 , "ItemID"
														 , userHash , responseBodyArrayList
													   ) ;
			long lTimeCreated = new JavaDate().getTime( ) ;

			int itemTypeNumber ;
			if ( ! Int32.TryParse ( itemType , out itemTypeNumber ) ) {
				return ;
			}

			// Column order here is ItemID, category, owner, time, title, which differs from the
			// PoolIndex insert. The title is converted the same way as in importPool.
			sSQLCommand =		"insert into ItemIndex values ("
							+ NewItemID + ", "
							+ itemTypeNumber.ToString () + ", "				// category
							+ sOwnerID + ", '"
							+ lTimeCreated.ToString ( ) + "', '"
							+ ConvertCriticalCharsToHtmlHexCodes ( ReplaceCRLFCodeWithCRLF( title, userHash , responseBodyArrayList)) + "')" ;
		
			returnedCode = SubmitSQLExecuteNonQuery ( sSQLCommand , userHash ) ;
			// A return code of 0 ends the import with no further output.
			if ( returnedCode == 0) {
				return ;
			}

			// copy the test item information into the new tables
			bool success = importFromArrayListIntoTable(	  NewItemID, false
														, testItemArrayList
														, "Items", "Item"
														,  ExistingItemIDs, ImportingItemIDs
														, null, null
														, null, null
														, Title
														, null, null
														, userHash, responseBodyArrayList
														);

			// read the Diagnosis arrayLists into the database
			for ( m = 0; m < diagnosisArrayList.Count ; m++ ) {
				testItemArrayList = (ArrayList)diagnosisArrayList[m];

				sLineFromFile = (string)testItemArrayList[0] ;

				// extract diagnosisid
				iIn = sLineFromFile.IndexOf( "ID=") ;
				string exportedDiagnosisID = "" + sLineFromFile.Substring( iIn + 3) ;

				bool found = false;
				bool lookingAtZeroDiagnoses = false;
				i = 0 ;
				string diagnosisID ;
				string existingDiagnosisID = "";
				while ( ! found && ! lookingAtZeroDiagnoses) {
					if ( ExistingItemIDs.Count == 0) {
						lookingAtZeroDiagnoses = true;
					}
					else {
						diagnosisID = (string )ExistingItemIDs[ i ] ;
						if ( diagnosisID.CompareTo ( exportedDiagnosisID) == 0) {
							found = true;
							existingDiagnosisID = (string) ImportingItemIDs[ i] ;
						}
						else {
							i ++ ;
							if ( i >= ExistingItemIDs.Count ) {
								lookingAtZeroDiagnoses = true ;
							}
						}
					}
				}

				if ( lookingAtZeroDiagnoses) {
					string moreInformation = " The ID of the diagnosis is " + exportedDiagnosisID + ".";
					AppendHtmlTotalFeedbackMessage(	  "Test Item Not Imported" 
													, "A diagnosis that was included along with this item was not referred to in one of the item's elements and therefore was not imported." 
													, moreInformation, "", "", userHash , responseBodyArrayList ) ;
				}
				// we found the original existing diagnosis
				else {
					// Diagnoses are imported with an empty title and with the owner and a fresh
					// timestamp in the last pair of value slots.
					int ExistingDiagnosisID = System.Convert.ToInt32 ( existingDiagnosisID) ;
					lTimeCreated = new JavaDate().getTime( ) ;
					success &= importFromArrayListIntoTable(	  ExistingDiagnosisID, false
																			, testItemArrayList
																			, "Diagnoses", "Diagnosis"
																			, null, null
																			, null, null
																			, null, null
																			, ""
																			, sOwnerID, "" + lTimeCreated
																			, userHash, responseBodyArrayList
																			);
				}
			}

			// On failure, the message is added to responseBodyArrayList and is also written and
			// flushed directly to the response.
			if ( ! success ) {
				AppendHtmlTotalFeedbackMessage(	  "Test Item Not Imported" 
												, "An error occurred reading values into the Items table."
												, "The imported test item was not created."
												, "The input file probably has been corrupted.", "", userHash , responseBodyArrayList );

				httpResponse.Write ( "<p>Test Item Not Imported" ) ;
				httpResponse.Write ( "<br>An error occurred reading values into the Items table." ) ;
				httpResponse.Write ( "<br>The imported test item was not created." ) ;
				httpResponse.Write ( "<br>The input file probably has been corrupted." ) ;
				httpResponse.Flush () ;
			}
			else {
				// Success output names the form title, HTML-encoded, and the new ItemID.
				Title = "The TestItem named \"" + HttpUtility.HtmlEncode( ReplaceCRLFCodeWithCRLF( title, userHash , responseBodyArrayList)) + "\"" ;
				string newItemMessage = "" + "has been imported into ItemID " + NewItemID + "." ;
				httpResponse.Write ( "<p>" + Title ) ;
				httpResponse.Write ( "<br>" + newItemMessage ) ;
				httpResponse.Flush () ;
			}
		}


		/*****************************************************/
		// 
		//    displayExportExaminationForm
		// 
		/*****************************************************/

		public void displayExportExaminationForm( Hashtable userHash , ArrayList responseBodyArrayList) {
			// The casts unbox int values from userHash under "ID", "Level" and "Course". A missing
			// key or a non-int value throws before any HTML is produced.
			int UserID					= (int)userHash["ID"] ;
			int authorLevel             =  (int)userHash[ "Level" ] ;  // 1 = student, 3 = professor, 4 = admin
			int CourseID				=  (int)userHash[ "Course" ] ;  // user option to see only selected course

			// The form posts to the exportModule action on the configured host. The strand, survey
			// and diagnostic forms post to the same action and differ only in the ModuleType
			// filter and their wording.
			BeginHtmlForm (   "post"
						  , true
						  , "http://" + c.sMyIPAddress + "/Default.aspx?exportModule"
						  , responseBodyArrayList ) ;

			string PageHeading = "Export an Examination" ;
			AppendHtmlHeading( PageHeading, true, false, 2, userHash , responseBodyArrayList) ;

			BeginHtmlGenericFieldFrame ( true 
										, ""
										, 7
										, userHash , responseBodyArrayList) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Use the menu to select the examination you want to export:"
							, true
							, responseBodyArrayList
						  ) ;

			// ModuleType 1 selects examinations. Below level 3 this filter stands alone.
			string theWhereClause = "ModuleType = 1" ;
			if ( authorLevel < 3 ) {
			}
			else  {
				// At level 3 or above, the list is limited to modules the user owns or that belong
				// to an instructor of the current course, through TeamTeaching or Courses. For
				// example, UserID 12 and CourseID 5 give "ModuleType = 1 and ((OwnerID = 12) or
				// OwnerID in (Select InstructorID from TeamTeaching where CourseID = 5) or OwnerID
				// in (Select InstructorID from Courses where CourseID = 5))".
				theWhereClause = theWhereClause + " and ((OwnerID = " + UserID +")"
												+ " or OwnerID in ("
												+ "Select InstructorID from TeamTeaching "
												+ "where CourseID = " + CourseID + ")"
												+ " or OwnerID in ("
												+ "Select InstructorID from Courses "
												+ "where CourseID = " + CourseID + "))" ;
			}
			// The dropdown is filled from ModuleIndex rows that pass theWhereClause, with "0" as
			// the default value and ModuleID as the submitted field name.
			AppendHtmlDropdownMenuFedFromTable (
												  "ModuleID"
												, 1
												, "ModuleIndex"
												, "Exam Menu"
												, "0"			// default value
												, "ModuleID"	// exported value column name
												, theWhereClause	// where
												, "Exam " // textToPrecedeDropdown, e.g., "Item "
												, "ModuleID" // valueColumnName, e.g., "ItemID"
												, ": " 	// separator between value and text, e.g., ": "
												, "Title"
												, ""	// ordering
												, ""
												, "", "", "", ""
												, 60 	// width
												, userHash , responseBodyArrayList
												) ;

			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Click the Export button to export the examination,"
							, true
							, responseBodyArrayList
						  ) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "or scroll down for other options."
							, true
							, responseBodyArrayList
						  ) ;

			// The submit button sits inside the frame and the form. Both are closed afterwards in
			// reverse order of opening.
			AppendHtmlSubmitButton (  "Export"
									, false
									, responseBodyArrayList
								  ) ;

			ConcludeHtmlGenericFieldFrame ( true
											, responseBodyArrayList
										  ) ;

			ConcludeHtmlForm ( true
							 , responseBodyArrayList
						     ) ; 

			// The user options menu is appended after the form is closed, so it is not part of the
			// posted export request.
			AppendHtmlOptionsForUserTypeAndLevel (   true
												   , userHash
												   , c.bCenteringDueToSidebar
												   , responseBodyArrayList) ;
		}

		/*****************************************************/
		// 
		//    displayExportStrandForm
		// 
		/*****************************************************/

		public void displayExportStrandForm( Hashtable userHash , ArrayList responseBodyArrayList) {
			// Same layout as the examination form, except that the dropdown lists ModuleType 2
			// modules.
			int UserID					= (int)userHash["ID"] ;
			int authorLevel             =  (int)userHash[ "Level" ] ;  // 1 = student, 3 = professor, 4 = admin
			int CourseID				=  (int)userHash[ "Course" ] ;  // user option to see only selected course

			BeginHtmlForm (   "post"
						  , true
						  , "http://" + c.sMyIPAddress + "/Default.aspx?exportModule"
						  , responseBodyArrayList ) ;

			string PageHeading = "Export a Strand" ;
			AppendHtmlHeading( PageHeading, true, false, 2, userHash , responseBodyArrayList) ;

			BeginHtmlGenericFieldFrame ( true 
										, ""
										, 7
										, userHash, responseBodyArrayList
										) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Use the menu to select the strand you want to export:"
							, true
							, responseBodyArrayList
						  ) ;

			// ModuleType 2 selects strands. The level 3 ownership clause is joined with "and"
			// exactly as in the examination form.
			string theWhereClause = "ModuleType = 2" ;
			if ( authorLevel < 3 ) {
			}
			else  {
				theWhereClause = theWhereClause + " and ((OwnerID = " + UserID +")"
												+ " or OwnerID in ("
												+ "Select InstructorID from TeamTeaching "
												+ "where CourseID = " + CourseID + ")"
												+ " or OwnerID in ("
												+ "Select InstructorID from Courses "
												+ "where CourseID = " + CourseID + "))" ;
			}
			// Same ModuleIndex dropdown as the other module forms, with strand wording.
			AppendHtmlDropdownMenuFedFromTable (
												  "ModuleID"
												, 1
												, "ModuleIndex"
												, "Strand Menu"
												, "0"			// default value
												, "ModuleID"	// exported value column name
												, theWhereClause	// where
												, "Strand "	// textToPrecedeDropdown, e.g., "Item "
												, "ModuleID" // valueColumnName, e.g., "ItemID"
												, ": " 	// separator between value and text, e.g., ": "
												, "Title"
												, ""	// ordering
												, ""
												, "", "", "", ""
												, 60 	// width
												, userHash , responseBodyArrayList
												) ;

			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Click the Export button to export the strand,"
							, true
							, responseBodyArrayList
						  ) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "or scroll down for other options."
							, true
							, responseBodyArrayList
						  ) ;

			AppendHtmlSubmitButton (  "Export"
									, false
									, responseBodyArrayList
								  ) ;

			ConcludeHtmlGenericFieldFrame ( true
											, responseBodyArrayList
										  ) ;

			ConcludeHtmlForm ( true
							 , responseBodyArrayList
						     ) ; 

			// The options menu again follows the closed form.
			AppendHtmlOptionsForUserTypeAndLevel (   true
												   , userHash
												   , c.bCenteringDueToSidebar
												   , responseBodyArrayList) ;
		}




		/*****************************************************/
		// 
		//    displayExportSurveyForm
		// 
		/*****************************************************/

		public void displayExportSurveyForm( Hashtable userHash , ArrayList responseBodyArrayList) {
			// Same layout as the examination form, with ModuleType 3.
			int UserID					= (int)userHash["ID"] ;
			int authorLevel             =  (int)userHash[ "Level" ] ;  // 1 = student, 3 = professor, 4 = admin
			int CourseID				=  (int)userHash[ "Course" ] ;  // user option to see only selected course

			BeginHtmlForm (   "post"
						  , true
						  , "http://" + c.sMyIPAddress + "/Default.aspx?exportModule"
						  , responseBodyArrayList) ;

			string PageHeading = "Export a Survey" ;
			AppendHtmlHeading( PageHeading, true, false, 2, userHash , responseBodyArrayList) ;

			BeginHtmlGenericFieldFrame ( true 
										, ""
										, 7
										, userHash , responseBodyArrayList
										) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Use the menu to select the survey you want to export:"
							, true
							, responseBodyArrayList
						  ) ;

			// ModuleType 3 selects surveys. Users below level 3 see every survey module.
			string theWhereClause = "ModuleType = 3" ;
			if ( authorLevel < 3 ) {
			}
			else  {
				theWhereClause = theWhereClause + " and ((OwnerID = " + UserID +")"
												+ " or OwnerID in ("
												+ "Select InstructorID from TeamTeaching "
												+ "where CourseID = " + CourseID + ")"
												+ " or OwnerID in ("
												+ "Select InstructorID from Courses "
												+ "where CourseID = " + CourseID + "))" ;
			}
			// The submitted field is ModuleID, so exportModule receives it just as it does from
			// the other module forms.
			AppendHtmlDropdownMenuFedFromTable (
												  "ModuleID"
												, 1
												, "ModuleIndex"
												, "Survey Menu"
												, "0"			// default value
												, "ModuleID"	// exported value column name
												, theWhereClause	// where
												, "Survey "	// textToPrecedeDropdown, e.g., "Item "
												, "ModuleID" // valueColumnName, e.g., "ItemID"
												, ": " 	// separator between value and text, e.g., ": "
												, "Title"
												, ""	// ordering
												, ""
												, "", "", "", ""
												, 60 	// width
												, userHash , responseBodyArrayList
												) ;

			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Click the Export button to export the survey,"
							, true
							, responseBodyArrayList
						  ) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "or scroll down for other options."
							, true
							, responseBodyArrayList
						  ) ;

			AppendHtmlSubmitButton (  "Export"
									, false
									, responseBodyArrayList
								  ) ;

			ConcludeHtmlGenericFieldFrame ( true
											, responseBodyArrayList
										  ) ;

			ConcludeHtmlForm ( true
							 , responseBodyArrayList
						     ) ; 

			AppendHtmlOptionsForUserTypeAndLevel (   true
													 , userHash 
													 , c.bCenteringDueToSidebar
													   , responseBodyArrayList) ;
		}

		/*****************************************************/
		// 
		//    displayExportDiagnosticForm
		// 
		/*****************************************************/

		public void displayExportDiagnosticForm( Hashtable userHash , ArrayList responseBodyArrayList) {
			// Same layout as the examination form, with ModuleType 4.
			int UserID					= (int)userHash["ID"] ;
			int authorLevel             =  (int)userHash[ "Level" ] ;  // 1 = student, 3 = professor, 4 = admin
			int CourseID				=  (int)userHash[ "Course" ] ;  // user option to see only selected course

			BeginHtmlForm (   "post"
						  , true
						  , "http://" + c.sMyIPAddress + "/Default.aspx?exportModule"
						  , responseBodyArrayList) ;

			string PageHeading = "Export a Diagnostic Self-Assessment" ;
			AppendHtmlHeading( PageHeading, true, false, 2, userHash , responseBodyArrayList) ;

			BeginHtmlGenericFieldFrame ( true 
										, ""
										, 7
										, userHash , responseBodyArrayList
										) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Use the menu to select the assessment you want to export:"
							, true
							, responseBodyArrayList
						  ) ;

			// ModuleType 4 selects diagnostic self-assessments. The ownership clause is added only
			// at level 3 and above.
			string theWhereClause = "ModuleType = 4" ;
			if ( authorLevel < 3 ) {
			}
			else  {
				theWhereClause = theWhereClause + " and ((OwnerID = " + UserID +")"
												+ " or OwnerID in ("
												+ "Select InstructorID from TeamTeaching "
												+ "where CourseID = " + CourseID + ")"
												+ " or OwnerID in ("
												+ "Select InstructorID from Courses "
												+ "where CourseID = " + CourseID + "))" ;
			}
			// Fills the assessment dropdown from ModuleIndex with the same column settings as the
			// other module forms.
			AppendHtmlDropdownMenuFedFromTable (
												  "ModuleID"
												, 1
												, "ModuleIndex"
												, "Assessment Menu"
												, "0"			// default value
												, "ModuleID"	// exported value column name
												, theWhereClause	// where
												, "Assessment "	// textToPrecedeDropdown, e.g., "Item "
												, "ModuleID" // valueColumnName, e.g., "ItemID"
												, ": " 	// separator between value and text, e.g., ": "
												, "Title"
												, ""	// ordering
												, ""
												, "", "", "", ""
												, 60 	// width
												, userHash , responseBodyArrayList
												) ;

			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Click the Export button to export the assessment,"
							, true
							, responseBodyArrayList
						  ) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "or scroll down for other options."
							, true
							, responseBodyArrayList
						  ) ;

			AppendHtmlSubmitButton (  "Export"
									, false
									, responseBodyArrayList
								  ) ;

			ConcludeHtmlGenericFieldFrame ( true
											 , responseBodyArrayList
										  ) ;

			ConcludeHtmlForm ( true
							 , responseBodyArrayList
						     ) ; 

			AppendHtmlOptionsForUserTypeAndLevel (   true
													 , userHash
													 , c.bCenteringDueToSidebar
													   , responseBodyArrayList) ;
		}
		/*****************************************************/
		// 
		//    displayExportItemPoolForm
		// 
		/*****************************************************/

		public void displayExportItemPoolForm( Hashtable userHash , ArrayList responseBodyArrayList) {
			// Lists pools instead of modules and posts to the exportPool action instead of
			// exportModule.
			int UserID					= (int)userHash["ID"] ;
			int authorLevel             =  (int)userHash[ "Level" ] ;  // 1 = student, 3 = professor, 4 = admin
			int CourseID				=  (int)userHash[ "Course" ] ;  // user option to see only selected course

			BeginHtmlForm (   "post"
						  , true
						  , "http://" + c.sMyIPAddress + "/Default.aspx?exportPool"
						  , responseBodyArrayList) ;

			string PageHeading = "Export a Pool" ;
			AppendHtmlHeading( PageHeading, true, false, 2, userHash , responseBodyArrayList) ;

			BeginHtmlGenericFieldFrame ( true 
										, ""
										, 7
										, userHash , responseBodyArrayList
										) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Use the menu to select the pool you want to export:"
							, true
							, responseBodyArrayList
						  ) ;

			// PoolIndex has no type filter, so below level 3 the where clause stays empty.
			string theWhereClause = "" ;
			if ( authorLevel < 3 ) {
			}
			else  {
				// Because there is no leading type condition, the ownership test is built without
				// the outer "and (...)" used by the module forms. For example, UserID 12 and
				// CourseID 5 give "(OwnerID = 12) or OwnerID in (... CourseID = 5) or OwnerID in
				// (... CourseID = 5)".
				theWhereClause =  "(OwnerID = " + UserID +")"
												+ " or OwnerID in ("
												+ "Select InstructorID from TeamTeaching "
												+ "where CourseID = " + CourseID + ")"
												+ " or OwnerID in ("
												+ "Select InstructorID from Courses "
												+ "where CourseID = " + CourseID + ")" ;
			}
			// The chosen value is submitted as PoolID from the PoolIndex table.
			AppendHtmlDropdownMenuFedFromTable (
												  "PoolID"
												, 1
												, "PoolIndex"
												, "Pool Menu"
												, "0"			// default value
												, "PoolID"	// exported value column name
												, theWhereClause	// where
												, "Pool "	// textToPrecedeDropdown, e.g., "Item "
												, "PoolID" // valueColumnName, e.g., "ItemID"
												, ": " 	// separator between value and text, e.g., ": "
												, "Title"
												, ""	// ordering
												, ""
												, "", "", "", ""
												, 60 	// width
												, userHash , responseBodyArrayList
												) ;

			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Click the Export button to export the pool,"
							, true
							, responseBodyArrayList
						  ) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "or scroll down for other options."
							, true
							, responseBodyArrayList
						  ) ;

			AppendHtmlSubmitButton (  "Export"
									, false
									, responseBodyArrayList
								  ) ;

			ConcludeHtmlGenericFieldFrame ( true
											, responseBodyArrayList
										  ) ;

			ConcludeHtmlForm ( true
							 , responseBodyArrayList
						     ) ; 

			AppendHtmlOptionsForUserTypeAndLevel (   true
													   , userHash
													   , c.bCenteringDueToSidebar
													   , responseBodyArrayList) ;
		}

		/*****************************************************/
		// 
		//    displayExportTestItemForm
		// 
		/*****************************************************/

		public void displayExportTestItemForm( Hashtable userHash , ArrayList responseBodyArrayList) {
			// Lists test items from ItemIndex and posts to the exportTestItem action.
			int UserID					= (int)userHash["ID"] ;
			int authorLevel             =  (int)userHash[ "Level" ] ;  // 1 = student, 3 = professor, 4 = admin
			int CourseID				=  (int)userHash[ "Course" ] ;  // user option to see only selected course

			BeginHtmlForm (   "post"
						  , true
						  , "http://" + c.sMyIPAddress + "/Default.aspx?exportTestItem"
						  , responseBodyArrayList) ;

			string PageHeading = "Export a Test Item" ;
			AppendHtmlHeading( PageHeading, true, false, 2, userHash , responseBodyArrayList) ;

			BeginHtmlGenericFieldFrame ( true 
										, ""
										, 7
										, userHash , responseBodyArrayList
										) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Use the menu to select the item you want to export:"
							, true
							, responseBodyArrayList
						  ) ;

			// As with pools, there is no type filter, so users below level 3 get an empty where
			// clause.
			string theWhereClause = "" ;
			if ( authorLevel < 3 ) {
			}
			else  {
				// At level 3 or above, the ownership clause matches the one in the pool form.
				theWhereClause = 	"(OwnerID = " + UserID +")"
												+ " or OwnerID in ("
												+ "Select InstructorID from TeamTeaching "
												+ "where CourseID = " + CourseID + ")"
												+ " or OwnerID in ("
												+ "Select InstructorID from Courses "
												+ "where CourseID = " + CourseID + ")" ;
			}
			// The chosen value is submitted as ItemID from ItemIndex.
			AppendHtmlDropdownMenuFedFromTable (
												  "ItemID"
												, 1
												, "ItemIndex"
												, "Item Menu"
												, "0"			// default value
												, "ItemID"	// exported value column name
												, theWhereClause	// where
												, "Item "	// textToPrecedeDropdown, e.g., "Item "
												, "ItemID" // valueColumnName, e.g., "ItemID"
												, ": " 	// separator between value and text, e.g., ": "
												, "Title"
												, ""	// ordering
												, ""
												, "", "", "", ""
												, 60 	// width
												, userHash , responseBodyArrayList
												) ;

			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "Click the Export button to export the item,"
							, true
							, responseBodyArrayList
						  ) ;
			AppendHtmlText(   ""
							, c.SCREENTEXTCOLOR
							, userHash
							, "or scroll down for other options."
							, true
							, responseBodyArrayList
						  ) ;

			AppendHtmlSubmitButton (  "Export"
									, false
									, responseBodyArrayList
								  ) ;

			ConcludeHtmlGenericFieldFrame ( true
											, responseBodyArrayList
										  ) ;

			ConcludeHtmlForm ( true
							 , responseBodyArrayList
						     ) ; 

			// The options menu follows the closed form, as in every export form here.
			AppendHtmlOptionsForUserTypeAndLevel (   true
												   , userHash
												   , c.bCenteringDueToSidebar
												   , responseBodyArrayList) ;
		}
	}
}
