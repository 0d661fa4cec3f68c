/*
 * Builds the upload forms for importing an examination, strand, survey, diagnostic assessment,
 * pool or test item, and processes an uploaded module file. Every form posts a multipart request
 * carrying an OwnerID menu, a Title field and an ImportFrom file input. importModule checks those
 * fields and reads the file into lines. It then splits the lines at each "serf exported" header
 * into one module table and separate lists of pool, item and diagnosis tables, inserts a
 * ModuleIndex row, and imports the module, pools, items and diagnoses in that order. Each stage
 * looks up exported IDs in the old/new ID lists handed to the stage before it, so the order cannot
 * be changed.
 */
using System;
using System.Net.Sockets;
using System.Web.Mail;
using System.Web;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	public partial class ImportExport : Utility
	{
		/// <summary>
		/// Renders the examination upload form into responseBodyArrayList, posting to
		/// Default.aspx?importModule. The frames and the form are opened and closed in nested
		/// order: the form contains the generic frame, and the generic frame contains each colored
		/// frame. Every Begin call needs its Conclude call before the enclosing one closes.
		/// </summary>
		public void displayImportExaminationForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			// The cast assumes userHash holds a string under FillColor1. The value colors both the
			// title frame and the file frame.
			string fillColor1 = (string) userHash["FillColor1"];
			// The form must be multipart because it carries a file input. request.Files in
			// importModule only receives uploads sent with that encoding.
			BeginHtmlMultipartForm("post",true,"http://"+c.sMyIPAddress+"/Default.aspx?importModule",userHash,responseBodyArrayList);
			AppendHtmlHeading("Import an Examination",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the Serf name that will own",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the examination you are about to import.",true,responseBodyArrayList);
			// The field name OwnerID must match request["OwnerID"] in importModule, which rejects
			// a blank or non-integer value. The menu is filled from the Users table with the
			// filter UserType < 4.
			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title that you want the newly imported",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"examination to have after you import it",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			// Read back as request["Title"]. A blank title stops the import before any database
			// work.
			AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Serf will import the examination from a file residing on your computer.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please type the file's complete drive/path/filename into the box below,",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or click the Browse button to get your computer to help you find the file.",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			// Written as raw HTML because the field helpers are not used for the file input here.
			// The name ImportFrom must match request.Files["ImportFrom"].
			string formHtml = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,formHtml,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please understand that importing an examination creates",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"a new exam; it does not replace any existing examination.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Import button to import the new exam.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
			displayAsciiFtpReminder(userHash,responseBodyArrayList);
			// Closes the generic frame only after the submit button and reminder, so both sit
			// inside the frame and inside the form.
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			// Appended after the form is closed, so these options are not part of the posted form.
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
			return;
		}

		/// <summary>
		/// Same layout and field names as the examination form, with strand wording. It posts to
		/// the same importModule handler, which takes the module type from the uploaded file rather
		/// than from the form.
		/// </summary>
		public void displayImportStrandForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			string fillColor1 = (string) userHash["FillColor1"];
			// Same target as the examination form. Which kind of module is created depends only on
			// the file's header line.
			BeginHtmlMultipartForm("post",true,"http://"+c.sMyIPAddress+"/Default.aspx?importModule",userHash,responseBodyArrayList);
			AppendHtmlHeading("Import a Strand",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the Serf name that will own",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the strand you are about to import.",true,responseBodyArrayList);
			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title that you want the newly imported",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"strand to have after you import it",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Serf will import the strand from a file residing on your computer.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please type the file's complete drive/path/filename into the box below,",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or click the Browse button to get your computer to help you find the file.",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			string formHtml = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,formHtml,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please understand that importing a tutorial strand creates",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"a new strand; it does not replace any existing strand.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Import button to import the new strand.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
			displayAsciiFtpReminder(userHash,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
			return;
		}

		/// <summary>
		/// Same layout and field names as the examination form, with survey wording, posting to
		/// importModule.
		/// </summary>
		public void displayImportSurveyForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			string fillColor1 = (string) userHash["FillColor1"];
			BeginHtmlMultipartForm("post",true,"http://"+c.sMyIPAddress+"/Default.aspx?importModule",userHash,responseBodyArrayList);
			AppendHtmlHeading("Import a Survey",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the Serf name that will own",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the survey you are about to import.",true,responseBodyArrayList);
			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title that you want the newly imported",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"survey to have after you import it",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Serf will import the survey from a file residing on your computer.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please type the file's complete drive/path/filename into the box below,",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or click the Browse button to get your computer to help you find the file.",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			string formHtml = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,formHtml,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please understand that importing a survey creates",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"a new survey; it does not replace any existing survey.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Import button to import the new survey.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
			displayAsciiFtpReminder(userHash,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
			return;
		}

		/// <summary>
		/// Same layout and field names as the examination form, with diagnostic wording, posting to
		/// importModule.
		/// </summary>
		public void displayImportDiagnosticForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			string fillColor1 = (string) userHash["FillColor1"];
			BeginHtmlMultipartForm("post",true,"http://"+c.sMyIPAddress+"/Default.aspx?importModule",userHash,responseBodyArrayList);
			AppendHtmlHeading("Import a Diagnostic Assessment",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the Serf name that will own",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the assessment you are about to import.",true,responseBodyArrayList);
			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title that you want the newly imported",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"assessment to have after you import it",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Serf will import the assessment from a file residing on your computer.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please type the file's complete drive/path/filename into the box below,",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or click the Browse button to get your computer to help you find the file.",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			string formHtml = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,formHtml,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please understand that importing a diagnostic assessment creates",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"a new assessment; it does not replace any existing assessment.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Import button to import the new assessment.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
			displayAsciiFtpReminder(userHash,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
			return;
		}

		/// <summary>
		/// Same fields as the module forms, but this form posts to importPool instead of
		/// importModule.
		/// </summary>
		public void displayImportItemPoolForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			string fillColor1 = (string) userHash["FillColor1"];
			// The query string here is importPool, not importModule, so this upload reaches a
			// different handler than the four module forms.
			BeginHtmlMultipartForm("post",true,"http://"+c.sMyIPAddress+"/Default.aspx?importPool",userHash,responseBodyArrayList);
			AppendHtmlHeading("Import a Pool",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the Serf name that will own",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the pool you are about to import.",true,responseBodyArrayList);
			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title that you want the newly imported",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"pool to have after you import it",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Serf will import the pool from a file residing on your computer.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please type the file's complete drive/path/filename into the box below,",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or click the Browse button to get your computer to help you find the file.",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			string formHtml = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,formHtml,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please understand that importing a pool creates",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"a new pool; it does not replace any existing pool.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Import button to import the new pool.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
			displayAsciiFtpReminder(userHash,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
			return;
		}

		/// <summary>
		/// Same fields as the other forms, but this form posts to importItem.
		/// </summary>
		public void displayImportTestItemForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			string fillColor1 = (string) userHash["FillColor1"];
			// The query string selects importItem as the handler for this upload.
			BeginHtmlMultipartForm("post",true,"http://"+c.sMyIPAddress+"/Default.aspx?importItem",userHash,responseBodyArrayList);
			AppendHtmlHeading("Import a Test Item",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the Serf name that will own",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the test item you are about to import.",true,responseBodyArrayList);
			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the title that you want the newly imported",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"test item to have after you import it",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Serf will import the test item from a file residing on your computer.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please type the file's complete drive/path/filename into the box below,",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or click the Browse button to get your computer to help you find the file.",true,responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true,"",7,fillColor1,userHash,responseBodyArrayList);
			string formHtml = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,formHtml,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Please understand that importing a test item creates",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"a new item; it does not replace any existing test item.",true,responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Import button to import the new item.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
			displayAsciiFtpReminder(userHash,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
			return;	
		}
		
		/// <summary>
		/// Handles the module upload form. Errors found before the database is touched are reported
		/// through AppendHtmlTotalFeedbackMessage into responseBodyArrayList. The final outcome is
		/// written straight to the HttpResponse. Several failures later in the method return
		/// without writing any message.
		/// </summary>
		public void importModule(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			// Used only at the end, where the outcome bypasses responseBodyArrayList and is
			// written and flushed directly.
			HttpResponse response = (HttpResponse) userHash["HttpResponse"];
			string cmdString = null;
			int tempIntValue = 0;
			string tempString = null;
			// Collects text about test items skipped because no pool referred to them. Each
			// skipped item appends another paragraph.
			string fnString = "";

			HttpRequest request = (HttpRequest) userHash["HttpRequest"];
			string ownerID = request["OwnerID"];
			string title = request["Title"];
			HttpPostedFile postedFile = request.Files["ImportFrom"];
			// CompareTo("") == 0 treats an empty string like a missing field. postedFile is null
			// when the request has no ImportFrom entry. Any of these cases ends the import with
			// nothing written to the database.
			if (	ownerID == null || ownerID.CompareTo("") == 0
					|| title == null || title.CompareTo("") == 0 || postedFile == null)
			{
				AppendHtmlTotalFeedbackMessage("Import a Module","A field was left blank on the Module Import form.","The module cannot be imported.","","",userHash,responseBodyArrayList);
				return;
			}
			int ownerIDValue;
			// Parsing up front rejects text such as "abc" before any work is done. From here on
			// the owner is concatenated into SQL as ownerIDValue, the parsed number.
			if (!int.TryParse(ownerID,out ownerIDValue))
			{
				AppendHtmlTotalFeedbackMessage("Import a Module","The owner chosen on the Module Import form is not valid.","The module cannot be imported.","","",userHash,responseBodyArrayList);
				return;
			}

			ArrayList inBodyArrayList = new ArrayList();
			// Fills inBodyArrayList with the uploaded file's lines. A false result aborts before
			// any parsing.
			bool goodFileRead = getPostedFileIntoArrayList(postedFile,inBodyArrayList);
			if (!goodFileRead)
			{
				AppendHtmlTotalFeedbackMessage("Import a Module","An error occurred uploading the file","so the module was not imported.","","If this error keeps happening, notify your Serf administrator.",userHash,responseBodyArrayList);
				return;
			}
			
			//Organize the exported string array into component tables (Modules, Pools, Items)
			ArrayList modulesArray = new ArrayList();
			ArrayList poolsArrayListArray = new ArrayList();
			ArrayList itemsArrayListArray = new ArrayList();
			ArrayList diagnosesArrayListArray = new ArrayList();
			ArrayList curTableStringArray = null;
			ArrayList tempArrayList = null;
			// Codes for the table currently receiving lines. A header line switches the code, and
			// every later line goes into that table until the next header.
			int tableModules = 1;
			int tablePools = 2;
			int tableItems = 3;
			int tableDiagnoses = 4;
			int tableReceiveMode = tableModules;
			int tempIntValue2;
			int tempIntValue3;
			int i;
			// The scan starts at this index. curTableStringArray starts null and is only set by a
			// header line, so the line at this index is expected to be a header.
			int exportedObjectIndex = findStartOfExportedObject(inBodyArrayList);
			if (exportedObjectIndex == -1)
			{
				fnString = "First line of header invalid: "+tempString;
				appendImportError(fnString,userHash,responseBodyArrayList);
				return;
			}
			for (i = exportedObjectIndex; i < inBodyArrayList.Count; i++)
			{
				tempString = (string) inBodyArrayList[i];
				// The header test is case-insensitive, but the keyword tests below are
				// case-sensitive. Each matching keyword overwrites the previous result, so a later
				// test wins. For example, a header containing both "Pool" and "Item" selects
				// tableItems, and "Diagnosis" beats all the others.
				if (	tempString.ToLower().IndexOf("serf exported") != -1)
				{
					tableReceiveMode = -1;
					
					tempIntValue = tempString.IndexOf("Module");
					if (tempIntValue != -1)
					{
						tableReceiveMode = tableModules;
					}
					tempIntValue = tempString.IndexOf("Pool");
					if (tempIntValue != -1)
					{
						tableReceiveMode = tablePools;
					}
					tempIntValue = tempString.IndexOf("Item");
					if (tempIntValue != -1)
					{
						tableReceiveMode = tableItems;
					}
					tempIntValue = tempString.IndexOf("Diagnosis");
					if (tempIntValue != -1)
					{
						tableReceiveMode = tableDiagnoses;
					}
					// A header with none of the four keywords ends the import before any database
					// write.
					if (tableReceiveMode == -1)
					{
						AppendHtmlTotalFeedbackMessage("Module Not Imported","The receive mode could not be determined for the import type",tempString,"","",userHash,responseBodyArrayList);
						return;
					}
					//Create a new table. Put it either in the dedicated table array or on the list of pool or item arraylists.
					if (tableReceiveMode == tableModules)
					{
						curTableStringArray = modulesArray;
					}
					else
					{
						tempArrayList = new ArrayList();
						curTableStringArray = tempArrayList;
						
					    if (tableReceiveMode == tablePools)
							poolsArrayListArray.Add(tempArrayList);
						else
						if (tableReceiveMode == tableItems)
							itemsArrayListArray.Add(tempArrayList);
						else
						if (tableReceiveMode == tableDiagnoses)
							diagnosesArrayListArray.Add(tempArrayList);
					    }
				}
				// The header line itself is stored as element 0 of its table. The parsing below
				// reads IDs and types from element 0 of each table.
				curTableStringArray.Add(tempString);
			}

			// Parallel pairs: index k of an old list holds an exported ID, and index k of the
			// matching new list holds the database ID assigned to it. The pool, item and diagnosis
			// lookups below depend on this pairing.
			ArrayList oldItemIDArrayList = new ArrayList();
			ArrayList newItemIDArrayList = new ArrayList();
			ArrayList oldPoolIDArrayList = new ArrayList();
			ArrayList newPoolIDArrayList = new ArrayList();
			ArrayList oldDiagIDArrayList = new ArrayList();
			ArrayList newDiagIDArrayList = new ArrayList();

			//Now find and save the module's ID and Type
			string tempString1;
			string tempString2;
			// For a module header ending "ID=17 Type=3": the ID runs from after "ID=" up to the
			// next space, giving "17". Skipping 6 characters past that space (" Type=") leaves "3"
			// as the module type. Convert.ToInt32 throws if that remainder is not numeric.
			tempString = (string) modulesArray[0];
			tempIntValue = tempString.IndexOf("ID=");
			tempIntValue2 = tempString.IndexOf(" ",tempIntValue);
			tempString1 = "" + tempString.Substring(tempIntValue+3,tempIntValue2-(tempIntValue+3));
			tempString2 = "" + tempString.Substring(tempIntValue2+6);
			int moduleType = Convert.ToInt32(tempString2);

			//Insert a new module record into the modules table
			int newModuleID = GetIdentityForColumnInTable("ModuleIndex","ModuleID",userHash,responseBodyArrayList);
			JavaDate jd2 = new JavaDate();
			// Creation time is stored as milliseconds in a quoted string.
			long lTimeInMillisecs = jd2.getTime();
			// Values are positional in ModuleID, owner, type, time, title order. The type is
			// inserted as the raw header text tempString2, and the title is converted with
			// ReplaceCRLFCodeWithCRLF and then ConvertCriticalCharsToHtmlHexCodes before quoting.
			cmdString = "insert into ModuleIndex values ("
									+newModuleID+", "
									+ownerIDValue+", "
									+tempString2+", '"
									+lTimeInMillisecs.ToString()+"', '"
									+ConvertCriticalCharsToHtmlHexCodes(ReplaceCRLFCodeWithCRLF(title,userHash,responseBodyArrayList))+"')";
			tempIntValue3 = SubmitSQLExecuteNonQuery(cmdString,userHash);
			// A zero count ends the import without any feedback message.
			if (tempIntValue3 == 0)
			{
				return;
			}
			
			// Chooses the envelope name passed to the module import. Any type other than strand,
			// survey or diagnostic falls back to "Exam".
			string envelopeName = "Exam";
			if (moduleType == c.MODULE_TYPE_STRAND)
			{
				envelopeName = "Strand";
			}
			else if (moduleType == c.MODULE_TYPE_SURVEY)
			{
				envelopeName = "Survey";
			}
			else if (moduleType == c.MODULE_TYPE_DIAGNOSTIC)
			{
				envelopeName = "Diagnostic";
			}
			// Hands over the pool old/new ID lists, which the pool loop searches next. goodDBWrite
			// is overwritten by each later import call, so the final message reflects only the
			// last call made.
			bool goodDBWrite = importFromArrayListIntoTable(newModuleID,false,modulesArray,"Modules",envelopeName,oldPoolIDArrayList,newPoolIDArrayList,null,null,null,null,title,null,null,userHash,responseBodyArrayList);

			//Now insert the pool(s) and test item(s) into the respective tables
			for (i = 0; i < poolsArrayListArray.Count; i++)
			{
				// The pool ID is everything after "ID=" to the end of the header line. The title
				// comes from element 2: for "Title: Algebra", skipping the 7-character label gives
				// "Algebra".
				tempArrayList = (ArrayList) poolsArrayListArray[i];
				tempString = (string) tempArrayList[0];
				tempIntValue = tempString.IndexOf("ID=");
				tempString1 = "" + tempString.Substring(tempIntValue+3); //where we ignore the Type and Type description
				
				tempString = (string) tempArrayList[2];
				tempIntValue = tempString.IndexOf("Title: ");
				tempString2 = "" + tempString.Substring(tempIntValue+7);

				//See if the exported pool occurs a second time and has uniquely been inserted already
				int newPoolID;
				bool foundOldID = false;
				int j;
				string testString;
				string curPoolIDString = null;
				j = 0;
				// Linear search of the pool IDs recorded by the module import. A match yields the
				// database ID already assigned to this pool. If no match is found, the whole
				// import returns, leaving the ModuleIndex row in place with no message.
				while (!foundOldID)
				{
					testString = (string) oldPoolIDArrayList[j];
					if (testString.CompareTo(tempString1) == 0)
					{
						foundOldID = true;
						curPoolIDString = (string) newPoolIDArrayList[j];
					}
					else
					{
						j += 1;
						if (j >= oldPoolIDArrayList.Count)
						{
							return;
						}
					}
				}
			
				JavaDate jd1 = new JavaDate();
				lTimeInMillisecs = jd1.getTime();
				// This is an update, not an insert, so the PoolIndex row for curPoolIDString must
				// already exist. It sets the chosen owner, a new timestamp and the pool's
				// converted title.
				cmdString = "update PoolIndex set OwnerID = "+ownerIDValue+", TimeCreated = '"+lTimeInMillisecs.ToString()+"', Title = '"+ConvertCriticalCharsToHtmlHexCodes(ReplaceCRLFCodeWithCRLF(tempString2,userHash,responseBodyArrayList))+"' where PoolID = "+curPoolIDString;
				tempIntValue3 = SubmitSQLExecuteNonQuery(cmdString,userHash);
				if (tempIntValue3 == 0)
				{
					return;
				}
			
				newPoolID = Convert.ToInt32(curPoolIDString);

				// The pool import receives the item old/new ID lists, which the item loop searches
				// next.
				goodDBWrite = importFromArrayListIntoTable(newPoolID,false,tempArrayList,"Pools","Pool",oldItemIDArrayList,newItemIDArrayList,null,null,null,null,tempString2,null,null,userHash,responseBodyArrayList);
			}

			//Now insert the items and any corresponding matching images into the respective tables
			for (i = 0; i < itemsArrayListArray.Count; i++)
			{
				tempArrayList = (ArrayList) itemsArrayListArray[i];
				tempString = (string) tempArrayList[0];
				// For a header such as "Type=2 ... ID=45": the type runs from after "Type=" to the
				// next space, giving "2", and the ID is the rest after "ID=", giving "45".
				tempIntValue = tempString.IndexOf("Type=");
				tempIntValue2 = tempString.IndexOf(" ",tempIntValue);
				tempString1 = "" + tempString.Substring(tempIntValue+5,tempIntValue2-(tempIntValue+5)); //The type
				tempIntValue3 = tempString.IndexOf("ID=");
				tempString2 = "" + tempString.Substring(tempIntValue3+3);
				
				// Element 2 is expected to carry the "Title: " line, as it does for pools.
				tempString = (string) tempArrayList[2];
				tempIntValue = tempString.IndexOf("Title: ");
				string tempString3 = "" + tempString.Substring(tempIntValue+7);

				//See if the exported test item occurs a second time and has uniquely been inserted already
				bool foundOldID = false;
				int j;
				string curItemIDString = null;
				j = 0;
				// Unlike pools, an item no pool referred to is skipped with a note in fnString,
				// and the loop moves on to the next item.
				while (!foundOldID)
				{
					string testString = (string) oldItemIDArrayList[j];
					if (testString.CompareTo(tempString2) == 0)
					{
						foundOldID = true;
						curItemIDString = (string) newItemIDArrayList[j];
					}
					else
					{
						j += 1;
						if (j >= oldItemIDArrayList.Count)
						{
							curItemIDString = null;
							fnString = fnString + "<p>The test item entitled "+tempString3+" was not imported because it's not included in any of the item pools."; 
							break;
						}
					}
				}
				if (curItemIDString != null)
				{
					int categoryValue;
					// A non-numeric type ends the whole import at this point, after earlier rows
					// have already been written.
					if (!int.TryParse(tempString1,out categoryValue))
					{
						return;
					}
					JavaDate jd1 = new JavaDate();
					lTimeInMillisecs = jd1.getTime();
					// Updates the existing ItemIndex row with owner, category, timestamp and
					// title, following the same pattern as pools.
					cmdString = "update ItemIndex set OwnerID = "+ownerIDValue+", Category = "+categoryValue+", TimeCreated = '"+lTimeInMillisecs.ToString()+"', Title = '"+ConvertCriticalCharsToHtmlHexCodes(ReplaceCRLFCodeWithCRLF(tempString3,userHash,responseBodyArrayList))+"' where ItemID = "+curItemIDString;
					tempIntValue2 = SubmitSQLExecuteNonQuery(cmdString,userHash);
					if (tempIntValue2 == 0)
					{
						return;
					}
				
					int newItemID = Convert.ToInt32(curItemIDString);

					//Now import the test item's contents.
					goodDBWrite = importFromArrayListIntoTable(newItemID,false,tempArrayList,"Items","TestItem",oldDiagIDArrayList,newDiagIDArrayList,null,null,oldItemIDArrayList,newItemIDArrayList,tempString3,null,null,userHash,responseBodyArrayList);
				}
			}

			//Now insert the diagnoses and any corresponding matching images into the respective tables
			for (i = 0; i < diagnosesArrayListArray.Count; i++)
			{
				tempArrayList = (ArrayList) diagnosesArrayListArray[i];
				tempString = (string) tempArrayList[0];
				tempIntValue = tempString.IndexOf("ID=");
				tempString2 = "" + tempString.Substring(tempIntValue+3);

				//See if the exported diagnosis occurs second time and has uniquely been inserted already
				bool foundOldID = false;
				int j;
				string curDiagIDString = null;
				j = 0;
				while (!foundOldID)
				{
					// An empty diagnosis list ends the search at once with curDiagIDString still
					// null, so every diagnosis in that case takes the not-imported branch.
					if (oldDiagIDArrayList.Count == 0)
					{
						foundOldID = true;
					}
					else
					{
						string testString = (string) oldDiagIDArrayList[j];
						if (testString.CompareTo(tempString2) == 0)
						{
							foundOldID = true;
							curDiagIDString = (string) newDiagIDArrayList[j];
						}
						else
						{
							j += 1;
							if (j >= oldDiagIDArrayList.Count)
							{
								foundOldID = true;
							}
						}
					}
				}
				// An unmatched diagnosis appends a feedback message, but the loop continues and
				// later diagnoses are still imported.
				if (curDiagIDString == null)
				{
					tempString = " The ID of the diagnosis is "+tempString2+".";
					AppendHtmlTotalFeedbackMessage("Pool Not Imported","A diagnosis that was included along with this syllabus was not referred to on the syllabus or one of its modules or items and therefore was not imported.","The imported pool was not created.",tempString,"",userHash,responseBodyArrayList);
				}
				else
				{
					int newDiagID = Convert.ToInt32(curDiagIDString);

					JavaDate jd1 = new JavaDate();
					lTimeInMillisecs = jd1.getTime();
					// Diagnoses get no prior update statement. The owner text and a fresh
					// timestamp are passed into the import helper instead.
					goodDBWrite = importFromArrayListIntoTable(newDiagID,false,tempArrayList,"Diagnoses","Diagnosis",null,null,null,null,null,null,"",ownerID,lTimeInMillisecs.ToString(),userHash,responseBodyArrayList);
				}
			}

			// The result is written directly to the response and flushed. With no pools, items or
			// diagnoses present, goodDBWrite is still the module import's result.
			if (!goodDBWrite)
			{
				response.Write("<p>Module Not Imported");
				response.Write("<br>An error occurred reading values into the Modules table.");
				response.Write("<br>The imported module was not created.");
				response.Write("<br>The input file probably has been corrupted.");
				response.Flush();
			}
			else
			{
				// The title is HtmlEncoded here because it is echoed into the page, while the
				// stored copy used ConvertCriticalCharsToHtmlHexCodes instead.
				tempString1= "The Module named \""+HttpUtility.HtmlEncode(ReplaceCRLFCodeWithCRLF(title,userHash,responseBodyArrayList))+"\"";
				tempString2= "has been imported into ModuleID "+newModuleID+".";
				response.Write("<p>"+tempString1);
				response.Write("<br>"+tempString2);
				response.Flush();
			}
		}
	}
}
