/*
 * Builds the HTML for the syllabus, calendar and roster import and export pages and the Drop/Add
 * wizard, and supplies list helpers that remap module references when a syllabus is imported. The
 * display methods append markup to the caller's responseBodyArrayList through Begin, Append and
 * Conclude helpers that must stay paired and nested, pass userHash through for styling, and build
 * absolute form actions from c.sMyIPAddress. The two roster pages share displayImportRosterFields,
 * which fills the parsing fields from the configuration file. The ID helpers treat two ArrayLists
 * as an old-to-new map matched by index, and ConvertModuleIDsToNewlyImportedModuleIDs sends each
 * part of a Module reference through TranslateOldValueIntoNewValue.
 */
using System;
using System.Net.Sockets;
using System.Web;
using System.Collections;


namespace Serf
{
	/// <summary>
	/// ImportExport.cs is the ImportExport class for Serf.
	/// It contains code related to %import%export pages.
	/// </summary>
	///
	public partial class ImportExport : Utility
	{
        //---%import%export-------------------------------------------------------

		public string ConvertModuleIDsToNewlyImportedModuleIDs(string sCell, ArrayList oldIDArrayList2, ArrayList newIDArrayList2, ArrayList oldIDArrayList3, ArrayList newIDArrayList3)
		{
            // Each pass pulls the nth value out of a cell whose values are joined by the
            // five-character separator "~~|~~". Values that start with "module" in any case and hold
            // two dots are rebuilt with new IDs, and all other values are copied as they are. The rebuilt
            // values are joined again with the same separator.
            string restOfCell = "";
			// The end test sits at the bottom of the loop, so at least one value is read and
			// appended even when sCell is empty.
			bool bNoMoreComboValues = false;
			int  n = 1; // 1 means start w/ first combo value
			// i tracks how many characters of sCell the values read so far cover: each value's
			// length plus 5 for every separator before it. Example: for "A~~|~~Module7.2.9" (17
			// characters) the first pass leaves i at 1, and the second adds 11 for the value and 5
			// for the separator to reach 17, which ends the loop.
			int i = 0;
			while (!bNoMoreComboValues)
			{
				string sComboValue = GetValueFromDoubleTildeComboValue(sCell, n);
				i += sComboValue.Length;
				// A value is rewritten only if it starts with "module" in any case and holds at
				// least two dots; a plain word, or "Module7.2" with one dot, is passed through
				// unchanged.
				if (sComboValue.ToLower().StartsWith("module") && sComboValue.IndexOf(".") >= 0 && sComboValue.IndexOf(".", sComboValue.IndexOf(".") + 1) >= 0)
				{
					int dotPos1 = sComboValue.IndexOf(".");
					string sOldModuleCode = "" + sComboValue.Substring(6, (dotPos1 - 6));
					int dotPos2 = sComboValue.IndexOf(".", (dotPos1 + 1));
					string sOldTopic = "" + sComboValue.Substring((dotPos1 + 1), (dotPos2 - (dotPos1 + 1)  ))  ;
					string sOldElement = "" + sComboValue.Substring(dotPos2 + 1);

					string sNewModuleCode = "";
					string sNewTopic = "";
					string sNewElement = "";
					// The module code is looked up in the second pair of lists, while topic and
					// element both use the third pair, so a number in that pair is remapped in
					// either position. A part with no match keeps its old text, so with empty maps
					// "Module12.3.45" comes back as it went in.
					sNewModuleCode    = TranslateOldValueIntoNewValue(sOldModuleCode, oldIDArrayList2, newIDArrayList2);
					sNewTopic         = TranslateOldValueIntoNewValue(sOldTopic, oldIDArrayList3, newIDArrayList3);
					sNewElement       = TranslateOldValueIntoNewValue(sOldElement, oldIDArrayList3, newIDArrayList3);
					// The prefix is always rewritten as "Module", so a lower-case input such as
					// "module1.2.3" comes back capitalized even when none of its IDs change.
					sComboValue = "Module" + sNewModuleCode + "." + sNewTopic + "." + sNewElement;
				}
				// The separator goes before every value but the first, so a single-value cell gets
				// no separator and the output keeps the input's layout.
				if (n != 1)
				{
					restOfCell += "~~|~~";
					i += 5;
				}
				restOfCell += sComboValue;
				// Testing with <= rather than == still ends the loop if i ever passes the cell's
				// length.
				if (sCell.Length <= i)
				{
					bNoMoreComboValues = true;		
				}
				n++;
			}
			return restOfCell;

		}
		/// <summary>
		/// Adds sStringToAdd to stringArrayList only when no equal entry is already there, and
		/// returns true if it was added or false for a duplicate. Equality uses String.CompareTo,
		/// which compares by the current culture, not ordinally. Each element is cast to string, so
		/// a non-string entry throws InvalidCastException, and a null entry throws
		/// NullReferenceException at the comparison.
		/// </summary>
		public bool AddStringToArrayListIfItIsNotInThereAlready(string sStringToAdd, ArrayList stringArrayList)
		{
			bool bStringAlreadyInArray = false;
			// The scan does not stop at a match, so each call walks the whole list.
			for (int i = 0; i < stringArrayList.Count; i++) 
			{
				string sArrayString = (string)stringArrayList[i];
				if (sArrayString.CompareTo(sStringToAdd) == 0)
				{
					bStringAlreadyInArray = true;
				}
			}
			if (!bStringAlreadyInArray)
			{
				stringArrayList.Add(sStringToAdd);
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Looks up sKeyString in oldStringArrayList and returns the entry at the same index in
		/// newStringArrayList, so the two lists must be aligned by index. When a key repeats, the
		/// first one wins. Unlike TranslateOldValueIntoNewValue, a miss returns an empty string
		/// rather than the key, and a match at an index past the end of newStringArrayList throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public string RetrieveCorrespondingValueFromArrayListPair(string sKeyString, ArrayList oldStringArrayList, ArrayList newStringArrayList)
		{
			string sTargetValue = "";
			string sCandidateValue = "";
			for (int i = 0; i < oldStringArrayList.Count; i++) 
			{
				sCandidateValue = (string)oldStringArrayList[i];
				if (sCandidateValue.CompareTo(sKeyString) == 0)
				{
					sTargetValue = (string)newStringArrayList[i];
					return sTargetValue;
				}
			}
			return sTargetValue;
		}
		/// <summary>
		/// Maps sOldValue through the parallel lists, returning the new entry at the index of the
		/// first exact, case-sensitive match. A null or empty list on either side, or no match,
		/// returns sOldValue unchanged, so callers can pass empty maps to leave values as they are.
		/// Example: with old {"4","7"} and new {"10","11"}, "7" becomes "11" and "9" stays "9".
		/// </summary>
		public string TranslateOldValueIntoNewValue(string sOldValue, ArrayList oldArrayList, ArrayList newArrayList)
		{
			string sNewValue = sOldValue;
			if (oldArrayList == null || oldArrayList.Count == 0)
			{
				return sNewValue;
			}
			if (newArrayList == null || newArrayList.Count == 0)
			{
				return sNewValue;
			}
			bool bMatchHasBeenFound = false;
			for (int i = 0; (!bMatchHasBeenFound && i < oldArrayList.Count); i++)
			{
				string sArrayCandidate = (string)oldArrayList[i];
				if (sArrayCandidate.Equals(sNewValue))
				{
					// newArrayList must reach the matched index, or the indexer throws
					// ArgumentOutOfRangeException; returning here ends the search at the first
					// match, so later duplicates in oldArrayList are ignored.
					sNewValue = (string)newArrayList[i];
					return sNewValue;
				}
			}
			return sNewValue;
		}

		/// <summary>
		/// Emits the Export a Syllabus page: a form posted to the exportSyllabus action with a
		/// syllabus menu, lines of explanation and an Export button, followed by the user's
		/// options. Nothing is uploaded, so this page uses the ordinary form helper rather than the
		/// multipart one the import pages use.
		/// </summary>
		public void displayExportSyllabusForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
			{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
			string sLine = null;
 			// The action is an absolute http URL built from c.sMyIPAddress, so the form posts to
 			// that address whatever host name the browser used to reach the page.
 			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?exportSyllabus", responseBodyArrayList);
			AppendHtmlHeading("Export a Syllabus", true, false, 2, userHash, responseBodyArrayList);
			// This frame must be closed by ConcludeHtmlGenericFieldFrame before ConcludeHtmlForm
			// runs, so the markup stays nested.
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sLine = "Pull down the menu to select the Syllabus you want to export."; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			// The menu's field name, SyllabusID, is the value the export request carries; its
			// entries are drawn from the Syllabi table, with Title passed for display.
			AppendHtmlDropdownMenuFedFromTable("SyllabusID", 1, "Syllabi", "", "", "SyllabusID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			sLine = "When you click the Export button, Serf will send the syllabus"; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			sLine = "to you in a Serf Syllabus Format (SSF) file.  " +
				"Your browser will"; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			sLine = "give you options for saving this file, which is downloaded as plain text."; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			sLine = "If you modify the file, make sure you follow the Serf Syllabus"; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			sLine = "Format (SSF) standard, which is described in the Serf manual."; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			AppendHtmlSubmitButton("Export", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			// The options are appended after the form is closed, so they sit outside it and are
			// not posted with it.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		/// <summary>
		/// Emits the Import a Syllabus page: an owner menu, a Title field and a file chooser named
		/// ImportFrom, all inside a multipart form posted to the importSyllabus action. Multipart
		/// encoding is what lets a browser send the chosen file's contents, and the owner and title
		/// travel in the same request.
		/// </summary>
		public void displayImportSyllabusForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
            string sInput     = "";
            string sFillColor = (string)userHash["FillColor1"];
			BeginHtmlMultipartForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?importSyllabus", userHash, responseBodyArrayList);
			AppendHtmlHeading("Import a Syllabus", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the Serf name that will own", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the syllabus you are about to import.", true, responseBodyArrayList);
            // The owner menu is given the condition UserType < 4 and the LastName, FirstName and
            // SerfName columns, with ", " and "--" as the joining text between them.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the newly imported", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "syllabus to have after you import it", true, responseBodyArrayList);
            // The Title field and the file input each get their own colored frame, filled with
            // FillColor1 from userHash and closed before the next line of text.
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
			AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will import the syllabus from a file residing on your computer.", true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
			// The file input is written as raw markup; it carries the name ImportFrom, the same
			// name displayImportRosterFields gives the roster upload.
			sInput = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInput, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing a syllabus creates",  true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "a new syllabus; it does not replace any existing syllabus.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new syllabus.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		/// <summary>
		/// Appends two lines warning that a file moved by FTP must have been sent in ASCII mode;
		/// both roster pages call it right after their Import buttons.
		/// </summary>
		public void displayAsciiFtpReminder(Hashtable userHash, ArrayList responseBodyArrayList)
		{
   			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<i>Note</i>: If you're importing from a local file that you FTP'd from another server,", true, responseBodyArrayList);	
   			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "make sure you used the ASCII instead of Binary mode when you transferred the file.", true, responseBodyArrayList);	
		}
		/// <summary>
		/// Emits the Import a Roster page as a multipart form posted to importRoster. The upload
		/// box and parsing parameters come from displayImportRosterFields, which the Drop/Add
		/// wizard also uses, so a change to those fields affects both pages.
		/// </summary>
		public void displayImportRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
            string sFillColor = (string)userHash["FillColor1"];
			BeginHtmlMultipartForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?importRoster", userHash, responseBodyArrayList);
			AppendHtmlHeading("Import a Roster", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To create a roster, Serf needs to know the format of the data to be", true, responseBodyArrayList);
 		    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "imported.  Your Serf system staff can preset the data import parameters", true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in your institution's Serf.cfg file. Any preset parameters", true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "will appear in the form below.  Please begin by pulling", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "down the menu to choose the Serf name that will own", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the roster you are about to import.", true, responseBodyArrayList);
            // Same owner menu as the syllabus import page, including the UserType < 4 condition.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the imported roster to have.", true, responseBodyArrayList);
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
			AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will import the roster from a file residing on your computer.", true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
			// Called inside the generic frame and the multipart form, so the file input and
			// parameter fields it emits are submitted together with the owner and title.
			displayImportRosterFields(userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing a roster creates a new roster;", true, responseBodyArrayList);
            // The wizard link is built on the same c.sMyIPAddress host as the form action.
            string sAHREF = "if you want to update an existing roster, use the <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DropAddWizard\">Drop/Add wizard</a>.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sAHREF, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new roster.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
			displayAsciiFtpReminder(userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		/// <summary>
		/// Emits the Drop/Add Wizard page: a roster menu, the shared upload and parsing fields and
		/// an Import button, in a multipart form posted to dropAddWizard.
		/// </summary>
		public void displayDropAddWizardForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// ColCellPadding from userHash sets the padding of the roster table below; a missing
			// or empty value gives 0, and a non-numeric one makes Convert.ToInt32 throw
			// FormatException.
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
			{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
             string sFillColor = (string)userHash["FillColor1"];
			BeginHtmlMultipartForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?dropAddWizard", userHash, responseBodyArrayList);
			AppendHtmlHeading("Drop/Add Wizard", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The drop/add wizard updates a roster by comparing an imported roster", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to the current roster.  The wizard adds unenrolled students and", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "drops students not listed on the imported roster.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The wizard will import the roster according to your Serf system's", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "preset roster import parameters, which will appear in the form below.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Use the menu to select the roster you want to update.", true, responseBodyArrayList);
			// The sized table holds a single row with a single cell that wraps the Roster label
			// and menu; the table, row and cell Begin and Conclude calls must stay paired in this
			// order.
			BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Roster", false, responseBodyArrayList);
				// The menu is named RosterID and fed from RosterIndex with Title for display; it
				// names the roster to update.
				AppendHtmlDropdownMenuFedFromTable("RosterID", 1, "RosterIndex", "", "", "RosterID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
  			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will import the updated roster from a file residing on your computer.", true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
 			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
			displayImportRosterFields(userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new roster.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Import", false, responseBodyArrayList);
			displayAsciiFtpReminder(userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
        /// <summary>
        /// Emits the upload box and roster parsing fields shared by displayImportRosterForm and
        /// displayDropAddWizardForm. Default values come from the configuration file, read into a
        /// new serverValues table on each call, and any key the file lacks is shown as "0". The
        /// fields are laid out as one begin-lines box, then one framed group each for first name,
        /// last name and ticket, then the hyphen choice.
        /// </summary>
        public void displayImportRosterFields(Hashtable userHash, ArrayList responseBodyArrayList)
		{
 			Hashtable serverValues  = new Hashtable();
			readCfgFileIntoHash(serverValues, userHash, responseBodyArrayList);
			// The three data elements share the same seven settings; the form field names drop the
			// Roster prefix, so the field FirstNameBreaker is prefilled from the key
			// RosterFirstNameBreaker.
			string sRosterBeginLinesToFeed       = (string)serverValues["RosterBeginLinesToFeed"];          if (sRosterBeginLinesToFeed == null) sRosterBeginLinesToFeed = "0";       
			string sRosterFirstNameArrivalOrder  = (string)serverValues["RosterFirstNameArrivalOrder"];     if (sRosterFirstNameArrivalOrder == null) sRosterFirstNameArrivalOrder = "0";
			string sRosterFirstNameStartColumn   = (string)serverValues["RosterFirstNameStartColumn"];      if (sRosterFirstNameStartColumn == null) sRosterFirstNameStartColumn = "0";
			string sRosterFirstNameEndColumn     = (string)serverValues["RosterFirstNameEndColumn"];        if (sRosterFirstNameEndColumn == null) sRosterFirstNameEndColumn = "0";
			string sRosterFirstNameFieldNumber   = (string)serverValues["RosterFirstNameFieldNumber"];      if (sRosterFirstNameFieldNumber == null) sRosterFirstNameFieldNumber = "0";
			string sRosterFirstNameBreaker       = (string)serverValues["RosterFirstNameBreaker"];          if (sRosterFirstNameBreaker == null) sRosterFirstNameBreaker = "0";
			string sRosterFirstNameTerminator    = (string)serverValues["RosterFirstNameTerminator"];       if (sRosterFirstNameTerminator == null) sRosterFirstNameTerminator = "0";
			string sRosterFirstNameLinesToFeed   = (string)serverValues["RosterFirstNameLinesToFeed"];      if (sRosterFirstNameLinesToFeed == null) sRosterFirstNameLinesToFeed = "0";
			string sRosterLastNameArrivalOrder   = (string)serverValues["RosterLastNameArrivalOrder"];      if (sRosterLastNameArrivalOrder == null) sRosterLastNameArrivalOrder = "0";
			string sRosterLastNameStartColumn    = (string)serverValues["RosterLastNameStartColumn"];       if (sRosterLastNameStartColumn == null) sRosterLastNameStartColumn = "0";
			string sRosterLastNameEndColumn      = (string)serverValues["RosterLastNameEndColumn"];         if (sRosterLastNameEndColumn == null) sRosterLastNameEndColumn = "0";
			string sRosterLastNameFieldNumber    = (string)serverValues["RosterLastNameFieldNumber"];       if (sRosterLastNameFieldNumber == null) sRosterLastNameFieldNumber = "0";
			string sRosterLastNameBreaker        = (string)serverValues["RosterLastNameBreaker"];           if (sRosterLastNameBreaker == null) sRosterLastNameBreaker = "0";
			string sRosterLastNameTerminator     = (string)serverValues["RosterLastNameTerminator"];        if (sRosterLastNameTerminator == null) sRosterLastNameTerminator = "0";
			string sRosterLastNameLinesToFeed    = (string)serverValues["RosterLastNameLinesToFeed"];       if (sRosterLastNameLinesToFeed == null) sRosterLastNameLinesToFeed = "0";
			string sRosterTicketArrivalOrder     = (string)serverValues["RosterTicketArrivalOrder"];        if (sRosterTicketArrivalOrder == null) sRosterTicketArrivalOrder = "0";
			string sRosterTicketStartColumn      = (string)serverValues["RosterTicketStartColumn"];         if (sRosterTicketStartColumn == null) sRosterTicketStartColumn = "0";
			string sRosterTicketEndColumn        = (string)serverValues["RosterTicketEndColumn"];           if (sRosterTicketEndColumn == null) sRosterTicketEndColumn = "0";
			string sRosterTicketFieldNumber      = (string)serverValues["RosterTicketFieldNumber"];         if (sRosterTicketFieldNumber == null) sRosterTicketFieldNumber = "0";
			string sRosterTicketBreaker          = (string)serverValues["RosterTicketBreaker"];             if (sRosterTicketBreaker == null) sRosterTicketBreaker = "0";
			string sRosterTicketTerminator       = (string)serverValues["RosterTicketTerminator"];          if (sRosterTicketTerminator == null) sRosterTicketTerminator = "0";
			string sRosterTicketLinesToFeed      = (string)serverValues["RosterTicketLinesToFeed"];         if (sRosterTicketLinesToFeed == null) sRosterTicketLinesToFeed = "0";
			string sRosterTicketHyphenRemover    = (string)serverValues["RosterTicketHyphenRemover"];       
            string sFillColor                    = (string)userHash["FillColor1"];
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
			string sInput = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sInput, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "At the beginning of the data, if there are any lines to be", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "skipped, enter the number of lines that should be skipped.", true, responseBodyArrayList);
			BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
			// The begin-lines value posts as LineFeedBegin, which differs in form from its
			// configuration key RosterBeginLinesToFeed.
			AppendHtmlField("Lines to Feed at the Beginning", 1, "LineFeedBegin",  sRosterBeginLinesToFeed, 3, 0, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "For the three required data elements (first name, last name, and", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "ticket), Serf needs to know the arrival order, column position,", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "field number within the column, field delimiters, and the number", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "of lines to feed (if any) after processing the field.", true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "First Name Data Element", true, responseBodyArrayList);
			// Inside each element's frame, the Conclude and Begin calls after Ending Column end
			// the first row, holding the three position fields, and open a second row and cell for
			// the four delimiter fields, which ConcludeHtmlColoredFieldFrame then closes; dropping
			// any of these calls unbalances the table markup.
			BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
			AppendHtmlField("Arrival Order", 1, "FirstNameArrivalOrder",  sRosterFirstNameArrivalOrder, 3, 0, true, responseBodyArrayList);
			AppendHtmlField("Starting Column", 1, "FirstNameStartColumn",  sRosterFirstNameStartColumn, 3, 0, true, responseBodyArrayList);
			AppendHtmlField("Ending Column",   1, "FirstNameEndColumn",    sRosterFirstNameEndColumn, 3, 0, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlField("Field Number",    1, "FirstNameFieldNumber",    sRosterFirstNameFieldNumber, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Breaker",         1, "FirstNameBreaker",        sRosterFirstNameBreaker, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Terminator",      1, "FirstNameTerminator",     sRosterFirstNameTerminator, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Lines to Feed",   1, "FirstNameLinesToFeed",    sRosterFirstNameLinesToFeed, 3, 0, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Last Name Data Element", true, responseBodyArrayList);
			// Same two-row layout as the first-name frame, with LastName field names.
			BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
			AppendHtmlField("Arrival Order", 1, "LastNameArrivalOrder",  sRosterLastNameArrivalOrder, 3, 0, true, responseBodyArrayList);
			AppendHtmlField("Starting Column", 1, "LastNameStartColumn",  sRosterLastNameStartColumn, 3, 0, true, responseBodyArrayList);
			AppendHtmlField("Ending Column",   1, "LastNameEndColumn",    sRosterLastNameEndColumn, 3, 0, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlField("Field Number",    1, "LastNameFieldNumber",    sRosterLastNameFieldNumber, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Breaker",         1, "LastNameBreaker",        sRosterLastNameBreaker, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Terminator",      1, "LastNameTerminator",     sRosterLastNameTerminator, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Lines to Feed",   1, "LastNameLinesToFeed",    sRosterLastNameLinesToFeed, 3, 0, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Data Element", true, responseBodyArrayList);
			// Same two-row layout again, with Ticket field names.
			BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
			AppendHtmlField("Arrival Order", 1, "TicketArrivalOrder",  sRosterTicketArrivalOrder, 3, 0, true, responseBodyArrayList);
			AppendHtmlField("Starting Column", 1, "TicketStartColumn",  sRosterTicketStartColumn, 3, 0, true, responseBodyArrayList);
			AppendHtmlField("Ending Column",   1, "TicketEndColumn",    sRosterTicketEndColumn, 3, 0, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlField("Field Number",    1, "TicketFieldNumber",    sRosterTicketFieldNumber, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Breaker",         1, "TicketBreaker",        sRosterTicketBreaker, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Terminator",      1, "TicketTerminator",     sRosterTicketTerminator, 3, 0, true, responseBodyArrayList);
				AppendHtmlField("Lines to Feed",   1, "TicketLinesToFeed",    sRosterTicketLinesToFeed, 3, 0, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you are using social security numbers as your tickets, and the", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "incoming tickets contain hyphens, you can have Serf remove the hyphens.", true, responseBodyArrayList);

            // RemoveHyphens is two radio buttons sharing one name with Yes preselected, so a
            // submitted form carries Yes unless the user picks No.
            BeginHtmlColoredFieldFrame(true, "", 7, sFillColor, userHash, responseBodyArrayList);
            // The radio buttons sit in their own sized table nested inside the colored frame, one
            // per row, and that table is closed before the frame.
            BeginHtmlSizedTable(true, 0, 0, 4, 0, "", sFillColor, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 0, 0, "", null);
				AppendHtmlRadioButton("RemoveHyphens", "Yes", true, "Remove hyphens from Ticket fields", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 0, 0, "", null);
				AppendHtmlRadioButton("RemoveHyphens", "No",  false, "Do not remove hyphens from Ticket fields", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            serverValues.Clear();
		}
		/// <summary>
		/// Emits the Export a Calendar page, laid out like displayExportSyllabusForm but with a
		/// CalendarID menu fed from CalendarIndex and a post to exportCalendar.
		/// </summary>
		public void displayExportCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
			{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
			string sLine = null;
			// An ordinary form is enough here because nothing is uploaded; only the chosen
			// CalendarID is posted.
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?exportCalendar", responseBodyArrayList);
			AppendHtmlHeading("Export a Calendar", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sLine = "Pull down the menu to select the Calendar you want to export."; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			AppendHtmlDropdownMenuFedFromTable("CalendarID", 1, "CalendarIndex", "", "", "CalendarID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			sLine = "When you click the Export button, Serf will send the calendar"; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			sLine = "to you in a Serf Calendar Format (SCF) file.  " +
				"Your browser will"; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			sLine = "give you options for saving this file, which is downloaded as plain text."; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			sLine = "If you modify the file, make sure you follow the Serf Calendar"; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			sLine = "Format (SCF) standard, which is described in the Serf manual."; AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			AppendHtmlSubmitButton("Export", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			// As on the other pages, the options follow the closed form and are not part of what
			// it posts.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
    }
}
