/*
 * Builds the authoring pages for reordering pool items and exam sections, and supplies labels and
 * short previews for element codes. The two display methods split a dot-separated Command value
 * from userHash, load the current pool items or exam sections through the shared collect helpers,
 * and append an HTML form to responseBodyArrayList. That form posts a chosen Slot and Block, plus
 * hidden identifiers, back to Default.aspx. moveSection reads such a post for sections, checks the
 * fields and the user's edit rights, inserts copies of the chosen block at the new slot, deletes
 * the originals and redisplays the module.
 */
namespace Serf 
{
	using System;
	using System.Collections;
	using System.Text.RegularExpressions;
    using System.Data.SqlClient;
    using System.Web;

	public partial class Item : Utility
	{

		/// <summary>
		/// The authoring side Item object has a method that uses Default.aspx to move pool elements. 
		/// </summary>
		/// <param name="userHash"></param>
		/// <param name="responseBodyArrayList"></param>
		public void displayMovePoolItemForm(Hashtable userHash, ArrayList responseBodyArrayList) {
		
			// Command must hold a 12-character prefix followed by six dot-separated fields in the
			// order PoolID, Position, ModuleID, ModulePosition, EventID, SyllabusID. For example,
			// the prefix plus "7.3.12.2.5.9" gives PoolID "7", Position "3" and SyllabusID "9". If
			// a dot is missing, IndexOf returns -1 and the following Substring call throws
			// ArgumentOutOfRangeException.
			string sCommand = (string)userHash["Command"];

			int iDotPosition = sCommand.IndexOf(".");
			string sPoolID = "" + sCommand.Substring(12,iDotPosition-12);

			int iDotPosition2 = sCommand.IndexOf(".", iDotPosition + 1);
			string sPosition = "" + sCommand.Substring( iDotPosition + 1, iDotPosition2 - iDotPosition - 1);

			int iDotPosition3 = sCommand.IndexOf(".", iDotPosition2 + 1);
			string sModuleID = "" + sCommand.Substring( iDotPosition2 + 1, iDotPosition3 - iDotPosition2 - 1);

			int iDotPosition4 = sCommand.IndexOf(".", iDotPosition3 + 1);
			string sModulePosition = "" + sCommand.Substring( iDotPosition3 + 1, iDotPosition4 - iDotPosition3 - 1);

			int iDotPosition5 = sCommand.IndexOf(".", iDotPosition4 + 1);
			string sEventID = "" + sCommand.Substring( iDotPosition4 + 1, iDotPosition5 - iDotPosition4 - 1);

			// SyllabusID takes everything after the fifth dot, including any further dots.
			string sSyllabusID = "" + sCommand.Substring( iDotPosition5 + 1);


			// This utility method gets all the pool items.
			string sMessage = "";
			ArrayList itemIDArrayList = new ArrayList();
			ArrayList typeArrayList = new ArrayList();
			ArrayList titleArrayList = new ArrayList();
			ArrayList settingsArrayList = new ArrayList();
			// Pool positions are 1-based throughout this form: position p is read from
			// itemIDArrayList[p - 1]. Of the four filled lists, only itemIDArrayList is read
			// below.
			collectPoolEntriesIntoArrayLists(sPoolID, itemIDArrayList, typeArrayList, titleArrayList, settingsArrayList, userHash, responseBodyArrayList);

			// A position past the end of the pool, such as 5 in a 4-item pool, falls back to the
			// pool editor and writes no form. Convert.ToInt32 throws FormatException if the
			// Position field is not numeric.
			int iPosition = Convert.ToInt32(sPosition);
			if (iPosition > itemIDArrayList.Count) {
				editPool(sPoolID, sPosition, sModuleID, sModulePosition, sEventID, sSyllabusID, userHash, responseBodyArrayList);
				return;
			}
			
			// Output is appended to responseBodyArrayList in page order, so each Begin call here
			// is closed by its Conclude call further down, innermost first: each dropdown menu,
			// then the field frame, then the form.
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/" + "Default.aspx?MovePoolItem", responseBodyArrayList);
			AppendHtmlHeading("Move Pool Item", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sMessage = "You have asked to move pool item " + sPosition + ",";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			// The title is fetched by item ID and its stored hex codes are decoded. The terminator
			// is added while the italic tag is still open, and </i> is appended afterwards, so any
			// added period appears in italics.
			int iItemID = (int)itemIDArrayList[iPosition - 1];
			string sItemID = "" + iItemID;
			string sItemTitle = GetItemTitle(sItemID, userHash, responseBodyArrayList);
			sMessage = "which is entitled ";
			sMessage += "<i>" + ConvertHtmlHexCodesToChars(sItemTitle, false);
			sMessage = AddTerminatorToEndOfSentenceIfAppropriate(sMessage, ".", userHash, responseBodyArrayList);
			sMessage += "</i>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu and choose the element that you want to move this one in front of.", true, responseBodyArrayList);
			BeginHtmlDropdownMenu("Slot", 1, responseBodyArrayList);

			string sOption =  null;
			string sOptionText = null;
			// Every pool position is offered as a target, including the item's own. The option
			// value and the label number are both the 1-based position, so the third entry has
			// value "3" and text "3: " followed by that item's title. GetItemTitle is called once
			// for each pool entry.
			for (int i=0; i<itemIDArrayList.Count;i++) {
				sOption = "" + (i+1);
				sOptionText = "" + (i+1);
				iItemID = (int)itemIDArrayList[i];
				sItemID = "" + iItemID;
				sOptionText += ": " + GetItemTitle(sItemID, userHash, responseBodyArrayList);
				AppendHtmlDropdownMenu(sOption, sOptionText, false, responseBodyArrayList);

			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to move a block of consecutive items along with this one,", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to tell Serf how many items to move.", true, responseBodyArrayList);

			// iInitialPosition is parsed from the same Position field, so it equals iPosition. It
			// bounds the Block menu below.
			int iInitialPosition = Convert.ToInt32(sPosition);
			BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);
			// The Block menu covers only positions from the chosen item to the end of the pool.
			// Each option value is the last position the block would cover, and the label counts
			// the items. With position 3 in a 6-item pool, the values run 3 to 6, labelled "Move 1
			// including item 3" through "Move 4 including item 6". For i = 2 the count is 2 + 1 -
			// 3 + 1 = 1.
			for (int i=iInitialPosition-1; i<itemIDArrayList.Count;i++) {
				sOption = "" + (i+1);
				sOptionText = "Move " + (i+1-iInitialPosition+1) + " including item " + (i+1);
				iItemID = (int)itemIDArrayList[i];
				sItemID = "" + iItemID;
				sOptionText += ": " + GetItemTitle(sItemID, userHash, responseBodyArrayList);
				AppendHtmlDropdownMenu(sOption, sOptionText, false, responseBodyArrayList);

			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Move button when you're ready to make the move.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Move", false, responseBodyArrayList);
			// Put in hidden fields
			AppendHtmlField(null, 3, "ItemID", "" + (int)itemIDArrayList[iPosition - 1], 0, 0, false, responseBodyArrayList);
			AppendHtmlField(null, 3, "Position", sPosition, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "PoolID", sPoolID, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "PoolPosition", sPosition, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "SyllabusPosition", sModulePosition, 0, 0, false, responseBodyArrayList);			
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			// Do not add a field for userName or passWord.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);


			return;

		}



		/// <summary>
		/// The author side Item object has a method that uses Default.aspx to move entire sections. 
		/// </summary>
		/// <param name="userHash"></param>
		/// <param name="responseBodyArrayList"></param>
		public void displayMoveSectionForm(Hashtable userHash, ArrayList responseBodyArrayList) {
		
			string sCommand = (string)userHash["Command"];

			int iDotPosition = sCommand.IndexOf(".");
			string sModuleID = "" + sCommand.Substring(11,iDotPosition-11);

			int iDotPosition2 = sCommand.IndexOf(".", iDotPosition + 1);
			string sPosition = "" + sCommand.Substring( iDotPosition + 1, iDotPosition2 - iDotPosition - 1);

			int iDotPosition3 = sCommand.IndexOf(".", iDotPosition2 + 1);
			string sEventID = "" + sCommand.Substring( iDotPosition2 + 1, iDotPosition3 - iDotPosition2 - 1);

			string sSyllabusID = "" + sCommand.Substring( iDotPosition3 + 1);


			// This utility method gets all the exam items.
			string sMessage = "";
			ArrayList sectionIDArrayList = new ArrayList();
			ArrayList poolIDArrayList = new ArrayList();
			ArrayList syllabusPositionArrayList = new ArrayList();
			ArrayList titleArrayList = new ArrayList();
			ArrayList instructionsArrayList = new ArrayList();
			ArrayList closingInstructionsArrayList = new ArrayList();
			ArrayList allSettingsArrayList = new ArrayList();
			ArrayList presentPointerArrayList = new ArrayList();
			ArrayList endPointerArrayList = new ArrayList();
			ArrayList poolSizeArrayList = new ArrayList();
			ArrayList poolSettingsArrayList = new ArrayList();
			ArrayList maxAttemptsArrayList = new ArrayList();
			ArrayList masteryScoreArrayList = new ArrayList();
			ArrayList testEndMasteryScoreArrayList = new ArrayList();
			ArrayList headerTypeArrayList = new ArrayList();
			ArrayList footerTypeArrayList = new ArrayList();
			ArrayList testMinimumArrayList = new ArrayList();
			ArrayList testMaximumArrayList = new ArrayList();
			ArrayList likertReversalArrayList = new ArrayList();
			ArrayList displaySettingsArrayList = new ArrayList();
			ArrayList timeLimitArrayList = new ArrayList();
			ArrayList headerArrayList = new ArrayList();
			ArrayList footerArrayList = new ArrayList();
			ArrayList weightArrayList = new ArrayList();
			ArrayList sectionScoreMemoryMethodArrayList = new ArrayList();
			ArrayList itemScoreMemoryMethodArrayList = new ArrayList();

			// The helper fills all of these lists for the module. This form reads only
			// sectionIDArrayList, and section positions are 1-based, so position p is
			// sectionIDArrayList[p - 1].
			collectExamEntriesIntoArrayLists(sModuleID, sectionIDArrayList, poolIDArrayList, syllabusPositionArrayList, titleArrayList, instructionsArrayList, closingInstructionsArrayList, 
				allSettingsArrayList, presentPointerArrayList, endPointerArrayList, poolSizeArrayList, poolSettingsArrayList, 
				maxAttemptsArrayList, masteryScoreArrayList, testEndMasteryScoreArrayList, headerTypeArrayList, footerTypeArrayList, 
				testMinimumArrayList, testMaximumArrayList, likertReversalArrayList, displaySettingsArrayList, timeLimitArrayList, 
				headerArrayList, footerArrayList, weightArrayList, sectionScoreMemoryMethodArrayList, itemScoreMemoryMethodArrayList, userHash, responseBodyArrayList);

			int iPosition = Convert.ToInt32(sPosition);

			// A position past the last section shows the module editor instead and writes no form.
			if (iPosition > sectionIDArrayList.Count) {

				editModule(sEventID, sModuleID, sSyllabusID, userHash, responseBodyArrayList);
				return;
			}
			
			// The layout matches the pool form, but the form posts to the MoveSection query
			// string. It sends the Slot, Block, ModuleID, Position, EventID and SyllabusID fields,
			// the same names that moveSection reads.
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/" + "Default.aspx?MoveSection", responseBodyArrayList);
			AppendHtmlHeading("Move Exam Section", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sMessage = "You have asked to move exam section " + sPosition + ",";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			int iSectionID = (int)sectionIDArrayList[iPosition - 1];
			// Section titles are looked up by module and section ID through GetModuleSectionTitle
			// rather than taken from titleArrayList.
			string sSectionTitle = GetModuleSectionTitle(sModuleID, iSectionID, userHash, responseBodyArrayList);
			sMessage = "which is entitled ";
			sMessage += "<i>" + ConvertHtmlHexCodesToChars(sSectionTitle, false);
			sMessage = AddTerminatorToEndOfSentenceIfAppropriate(sMessage, ".", userHash, responseBodyArrayList);
			sMessage += "</i>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu and choose the section that you want to move this one in front of.", true, responseBodyArrayList);
			BeginHtmlDropdownMenu("Slot", 1, responseBodyArrayList);

			string sOption =  null;
			string sOptionText = null;
			// This loop starts at index 1, so the section at position 1 gets no option. Each
			// option's value is i + 1 while its label number is i; for example, index 2 gives
			// value "3" and a label starting "2: ". moveSection compares the posted Slot value
			// with Position as plain strings.
			for (int i=1; i<sectionIDArrayList.Count;i++) {
				sOption = "" + (i+1);
				sOptionText = "" + (i);
				iSectionID = (int)sectionIDArrayList[i];
				sSectionTitle = GetModuleSectionTitle(sModuleID, iSectionID, userHash, responseBodyArrayList);
				sOptionText += ": " + sSectionTitle;
				AppendHtmlDropdownMenu(sOption, sOptionText, false, responseBodyArrayList);

			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to move a block of consecutive sections along with this one,", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to tell Serf how many sections to move.", true, responseBodyArrayList);

			int iInitialPosition = Convert.ToInt32(sPosition);
			BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);
			// As in the pool form, Block values run from the chosen position to the last section.
			// Each value is the last 1-based position the block would cover, and moveSection reads
			// it as the block's end.
			for (int i=iInitialPosition-1; i<sectionIDArrayList.Count;i++) {
				sOption = "" + (i+1);
				sOptionText = "Move " + (i+1-iInitialPosition+1) + " including section " + (i);
				iSectionID = (int)sectionIDArrayList[i];
				sSectionTitle = GetModuleSectionTitle(sModuleID, iSectionID, userHash, responseBodyArrayList);
				sOptionText += ": " + sSectionTitle;
				AppendHtmlDropdownMenu(sOption, sOptionText, false, responseBodyArrayList);

			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Move button when you're ready to make the move.", true, responseBodyArrayList);
			// Put in hidden fields
			AppendHtmlSubmitButton("Move", false, responseBodyArrayList);
			// Only the four identifiers go into hidden fields. The Slot and Block values come from
			// the two menus above.
			AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "Position", sPosition, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);			
			AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, false, responseBodyArrayList);			
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			// Do not add a field for userName or passWord.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			return;
		}



		/// <summary>
		/// The author side Item object has a method to move the requested exam section. 
		/// </summary>
		/// <param name="userHash"></param>
		/// <param name="responseBodyArrayList"></param>
		public void moveSection(Hashtable userHash, ArrayList responseBodyArrayList) {
					
			// Every input comes from the HttpRequest stored in userHash. Its string indexer
			// searches the query string, form fields, cookies and server variables in turn and
			// returns null when the name is absent.
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			string sSlot = httpRequest["Slot"];
			string sBlock = httpRequest["Block"];
			string sModuleID = httpRequest["ModuleID"];
			string sPosition = httpRequest["Position"];
			string sEventID = httpRequest["EventID"]; 
			string sSyllabusID = httpRequest["SyllabusID"]; 


			// ModuleID, Position, Slot and Block must all be present and non-empty, or a feedback
			// message is written and nothing changes. EventID and SyllabusID are not checked and
			// are passed on as received, which may be null.
			if (sModuleID == null 
				|| sModuleID.ToString().CompareTo("") == 0
				|| sPosition == null 
				|| sPosition.ToString().CompareTo("") == 0
				|| sSlot == null 
				|| sSlot.ToString().CompareTo("") == 0
				|| sBlock == null 
				|| sBlock.ToString().CompareTo("") == 0
				) {
				AppendHtmlTotalFeedbackMessage("Element Not Moved", "The element was not moved because needed info was missing." , "", "", "", userHash, responseBodyArrayList);
				return;
			}

			// Does the user have rights to work on this item?		
			Syllabus syllabus = new Syllabus();
			// The rights check runs only after the field check, so a request with missing fields
			// gets the missing-info message without a rights check.
			if (!syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList)) {
				return; // User has the right to see a form to try to apply for rights.
			}
			
			// Because Slot and Position are compared as strings, choosing the section's own
			// position redisplays the module with no change.
			if (sSlot.CompareTo(sPosition) == 0) {
				editModule(sEventID, sModuleID, sSyllabusID, userHash, responseBodyArrayList);
				return;
			}

			Convert.ToInt32(sModuleID);

				// iInitialPosition holds the posted Block value, which is the last 1-based
				// position of the block, not its first. iInsertPosition is the target Slot. Each
				// Convert.ToInt32 call throws FormatException on non-numeric input before any
				// section is changed.
				int iPosition = Convert.ToInt32(sPosition);
				int iInitialPosition = Convert.ToInt32(sBlock);
				int iInsertPosition = Convert.ToInt32(sSlot);
				// Get lists of the existing elements in the module.
				ArrayList sectionIDArrayList = new ArrayList();
				ArrayList poolIDArrayList = new ArrayList();
				ArrayList syllabusPositionArrayList = new ArrayList();
				ArrayList titleArrayList = new ArrayList();
				ArrayList instructionsArrayList = new ArrayList();
				ArrayList closingInstructionsArrayList = new ArrayList();
				ArrayList allSettingsArrayList = new ArrayList();
				ArrayList presentPointerArrayList = new ArrayList();
				ArrayList endPointerArrayList = new ArrayList();
				ArrayList poolSizeArrayList = new ArrayList();
				ArrayList poolSettingsArrayList = new ArrayList();
				ArrayList maxAttemptsArrayList = new ArrayList();
				ArrayList masteryScoreArrayList = new ArrayList();
				ArrayList testEndMasteryScoreArrayList = new ArrayList();
				ArrayList headerTypeArrayList = new ArrayList();
				ArrayList footerTypeArrayList = new ArrayList();
				ArrayList testMinimumArrayList = new ArrayList();
				ArrayList testMaximumArrayList = new ArrayList();
				ArrayList likertReversalArrayList = new ArrayList();
				ArrayList displaySettingsArrayList = new ArrayList();
				ArrayList timeLimitArrayList = new ArrayList();
				ArrayList headerArrayList = new ArrayList();
				ArrayList footerArrayList = new ArrayList();
				ArrayList weightArrayList = new ArrayList();
				ArrayList sectionScoreMemoryMethodArrayList = new ArrayList();
				ArrayList itemScoreMemoryMethodArrayList = new ArrayList();

				// The sections are reloaded from storage rather than taken from the form, so each
				// copy is built from the values currently stored. List index k corresponds to
				// section position k + 1.
				collectExamEntriesIntoArrayLists(sModuleID, sectionIDArrayList, poolIDArrayList, syllabusPositionArrayList, titleArrayList, instructionsArrayList, closingInstructionsArrayList, 
					allSettingsArrayList, presentPointerArrayList, endPointerArrayList, poolSizeArrayList, poolSettingsArrayList,
					maxAttemptsArrayList, masteryScoreArrayList, testEndMasteryScoreArrayList, headerTypeArrayList, footerTypeArrayList, 
					testMinimumArrayList, testMaximumArrayList, likertReversalArrayList, displaySettingsArrayList, timeLimitArrayList, 
					headerArrayList, footerArrayList, weightArrayList, sectionScoreMemoryMethodArrayList, itemScoreMemoryMethodArrayList,
					userHash, responseBodyArrayList);
			
				// Fix instructions, closing instructions, header, and footer, if they are too long for a form to transmit them.	
				string sLongText = "";
				// A text value stored as a "~~file~~" reference has its 8-character marker
				// removed, and the rest is passed to GetSegmentsFromLongStringIntoString. The
				// result replaces the list entry, so insertSectionIntoModule later receives the
				// expanded text instead of the reference. The loop indexes all four lists with the
				// instructions list's count, so the other three must be at least as long.
				for(int i=0;i<instructionsArrayList.Count;i++) {
					sLongText = (String)instructionsArrayList[i]; 
					if (sLongText != null && sLongText.ToString().StartsWith("~~file~~")) {
						sLongText = GetSegmentsFromLongStringIntoString(sLongText.Substring(8), false, userHash, responseBodyArrayList);
						instructionsArrayList[i] = sLongText;
					}
					sLongText = (String)closingInstructionsArrayList[i]; 
					if (sLongText != null && sLongText.ToString().StartsWith("~~file~~")) {
						sLongText = GetSegmentsFromLongStringIntoString(sLongText.Substring(8), false, userHash, responseBodyArrayList);
						closingInstructionsArrayList[i] = sLongText;
					}
					sLongText = (String)headerArrayList[i]; 
					if (sLongText != null && sLongText.ToString().StartsWith("~~file~~")) {
						sLongText = GetSegmentsFromLongStringIntoString(sLongText.Substring(8), false, userHash, responseBodyArrayList);
						headerArrayList[i] = sLongText;
					}
					sLongText = (String)footerArrayList[i]; 
					if (sLongText != null && sLongText.ToString().StartsWith("~~file~~")) {
						sLongText = GetSegmentsFromLongStringIntoString(sLongText.Substring(8), false, userHash, responseBodyArrayList);
						footerArrayList[i] = sLongText;
					}
					
				}

				
				// Insert the block at the new slot, last section first, so that the block keeps its order.
				int iIndex = -1;
				int iPoolID = -1;
				string sTitle = null;
				string sInstructions = null;
				string sClosingInstructions = null;
				int iAllSettings = -1;
				int iPresentPointer = -1;
				int iEndPointer = -1;
				int iPoolSize = -1;
				int iPoolSettings = -1;
				int iMaxAttempts = -1;
				int iMasteryScore = -1;
				int iTestEndMasteryScore = -1;
				int iTimeLimit = -1;
				string sHeader = null;
				string sFooter = null;
				int iSectionScoreMemoryMethod = -1;
				int iItemScoreMemoryMethod = -1;
				int iHours = 0;
				int iMinutes = 0;
				int iSeconds = 0;
				// iDifference is the block's section count minus one, so the loop runs iDifference
				// + 1 times, from the block's last index down to its first. For example, Position
				// 2 and Block 4 give iDifference 2 and indexes 3, 2 and 1, which are sections 4, 3
				// and 2, each inserted at the same Slot. If Block were below Position, iDifference
				// would be negative and neither this loop nor the delete loop would run.
				int iDifference = iInitialPosition - iPosition;
				for (int iIteration=iDifference; iIteration>=0;iIteration--) {
					iIndex = iPosition-1+iIteration;
					iPoolID = (int)poolIDArrayList[iIndex];
					sTitle = (string)titleArrayList[iIndex];
					sInstructions = (string)instructionsArrayList[iIndex];
					sClosingInstructions = (string)closingInstructionsArrayList[iIndex];
					iAllSettings = (int)allSettingsArrayList[iIndex];
					iPresentPointer = (int)presentPointerArrayList[iIndex];
					iEndPointer = (int)endPointerArrayList[iIndex];
					iPoolSize = (int)poolSizeArrayList[iIndex];
					iPoolSettings = (int)poolSettingsArrayList[iIndex];
					iMaxAttempts = (int)maxAttemptsArrayList[iIndex];
					iMasteryScore = (int)masteryScoreArrayList[iIndex];
					iTestEndMasteryScore = (int)testEndMasteryScoreArrayList[iIndex];
					iTimeLimit = (int)timeLimitArrayList[iIndex];
					sHeader = (string)headerArrayList[iIndex];
					sFooter = (string)footerArrayList[iIndex];
					iSectionScoreMemoryMethod = (int)sectionScoreMemoryMethodArrayList[iIndex];
					iItemScoreMemoryMethod = (int)itemScoreMemoryMethodArrayList[iIndex];

					// Convert time limit to hours, minutes, and seconds
					iHours = 0;
					iMinutes = 0;
					iSeconds = 0;
					while (iTimeLimit >= 60*60) {
						iHours++;
						iTimeLimit-=60*60;
					}
					while (iTimeLimit >= 60) {
						iMinutes++;
						iTimeLimit-=60;
					}
					iSeconds = iTimeLimit;
					string sHours = "" + iHours;
					string sMinutes = "" + iMinutes;
					string sSeconds = "" + iSeconds;
					
					// sPosition is reused to carry the insert slot. The block's start is still
					// available in iPosition for the delete loop.
					sPosition = "" + iInsertPosition;
					insertSectionIntoModule(sTitle, iPoolID.ToString(), 
						iAllSettings.ToString(), iPresentPointer.ToString(), 
						iPoolSize.ToString(), iEndPointer.ToString(), 
						iPoolSettings.ToString(), iMaxAttempts.ToString(),
						iMasteryScore.ToString(), iTestEndMasteryScore.ToString(),
						sHours, sMinutes, sSeconds, 
						iSectionScoreMemoryMethod.ToString(), 
						iItemScoreMemoryMethod.ToString(), sInstructions, sClosingInstructions, 
						sHeader, sFooter, sModuleID, sPosition, sEventID,
						sSyllabusID, userHash, responseBodyArrayList);	
				}
				// Deletion starts only after every copy exists and runs once per section in the
				// block. When the block lies before the slot, the position deleted on each pass is
				// iPosition itself. Otherwise it is 1 + iPosition + iDifference, which is the
				// block's start shifted down by the iDifference + 1 sections inserted ahead of it.
				// For example, Position 5, Block 6 and Slot 2 delete position 7 twice.
				for (int i=0; i<=(iInitialPosition - iPosition); i++) {
					if (iPosition < iInsertPosition) {
						sPosition = "" + iPosition;
					} else {
						sPosition = "" + (1+iPosition + iDifference);                    
					}

					deleteSectionFromModule(sModuleID, sPosition, sEventID, sSyllabusID, userHash, responseBodyArrayList);
				}
				// After the move, the module editor is shown, which is the same page shown when
				// Slot equals Position.
				editModule(sEventID, sModuleID, sSyllabusID, userHash, responseBodyArrayList);
				
		}

		/// <summary>
		/// Show user one of the parameters from the master list.
		/// </summary>
		/// <param name="iParameter"></param>
		/// <param name="userHash"></param>
		/// <param name="responseBodyArrayList"></param>
		public string getNameOfTestItemParameter(int iParameter, Hashtable userHash, ArrayList responseBodyArrayList) {
			// Codes not listed, including 24 to 29, return an empty string. Several codes share a
			// label: 8 and 12 both give "Correct Answer", 10, 15 and 17 give "Answer Button", and
			// 2 and 30 give "Image". The label alone therefore does not identify the code.
			// Branches are tested in order, so if a c constant equals a number tested earlier, the
			// earlier label wins.
			string sString = "";
			if (iParameter == 1)
				sString = "Text block";
			else if (iParameter == 2)
				sString = "Image";
			else if (iParameter == 3)
				sString = "Left Icon";
			else if (iParameter == 4)
				sString = "Right Icon";
			else if (iParameter == 5)
				sString = "Answer Prompt";
			else if (iParameter == 6)
				sString = "True Feedback";
			else if (iParameter == 7)
				sString = "False Feedback";
			else if (iParameter == 8)
				sString = "Correct Answer";
			else if (iParameter == 9)
				sString = "Distractor";
			else if (iParameter == 10)
				sString = "Answer Button";
			else if (iParameter == 11)
				sString = "Question Blank";
			else if (iParameter == 12)
				sString = "Correct Answer";
			else if (iParameter == 13)
				sString = "Incorrect Answer";
			else if (iParameter == 14)
				sString = "All Other Incorrects";
			else if (iParameter == 15)
				sString = "Answer Button";
			else if (iParameter == 16)
				sString = "Answer Blank";
			else if (iParameter == 17)
				sString = "Answer Button";
			else if (iParameter == 18)
				sString = "Correct phrase anywhere";
			else if (iParameter == 19)
				sString = "Correct phrase exactly here";
			else if (iParameter == 20)
				sString = "Wrong phrase anywhere";
			else if (iParameter == 21)
				sString = "Wrong phrase exactly here";
			else if (iParameter == 22)
				sString = "Slider";
			else if (iParameter == 23)
				sString = "Notch";
			else if (iParameter == 30)
				sString = "Image";
			else if (iParameter == 31)
				sString = "Correct answer";
			else if (iParameter == 32)
				sString = "Incorrect answer";
			else if (iParameter == 33)
				sString = "Hyperlink";
			else if (iParameter == 34)
				sString = "Image & link";
			else if (iParameter == 35)
				sString = "Text & link";
			else if (iParameter == 36)
				sString = "New column";
			else if (iParameter == 37)
				sString = "Border";
			else if (iParameter == 38)
				sString = "Colors";
			else if (iParameter == 39)
				sString = "Table";
			else if (iParameter == 40)
				sString = "Control Panel";
			else if (iParameter == 41)
				sString = "Close Table";
			else if (iParameter == 42)
				sString = "Image Map";
			else if (iParameter == 43)
				sString = "Diagnosis";
			else if (iParameter == 44)
				sString = "Menu Bar";
			else if (iParameter == 45)
				sString = "Banner";
			else if (iParameter == 46)
				sString = "Trailer";
			else if (iParameter == c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT)
				sString = "Left Sidebar";
			else if (iParameter == c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT)
				sString = "Right Sidebar";
			else if (iParameter == 47)
				sString = "Launch Variable";
			else if (iParameter == 48)
				sString = "Launch Button";
			else if (iParameter == 49)
				sString = "Return Address";
			else if (iParameter == 50)
				sString = "Grade Return";
			else if (iParameter == 51)
				sString = "Feedback Return";
			else if (iParameter == 52)
				sString = "Serfname Launch Var";
			else if (iParameter == 53)
				sString = "Backpack Launch Var";
			else if (iParameter == 54)
				sString = "First Name Launch Var";
			else if (iParameter == 55)
				sString = "Last Name Launch Var";
			else if (iParameter == 56)
				sString = "E-mail Address Launch Var";
			else if (iParameter == c.ELEMENT_INPUT_FIELD)
				sString = "Input Field";
			else if (iParameter == c.ELEMENT_SQL_COMMAND)
				sString = "SQL Command";
			else if (iParameter == c.ELEMENT_REGISTER_BUTTON)
				sString = "Register Button";
			else if (iParameter == c.ELEMENT_PASSWORD_FIELD)
				sString = "Proposed Password Field";
			else if (iParameter == c.ELEMENT_LOGON_NAME_FIELD)
				sString = "Proposed Logon Name Field";
			else if (iParameter == c.ELEMENT_FIRST_NAME_FIELD)
				sString = "First Name Field";
			else if (iParameter == c.ELEMENT_LAST_NAME_FIELD)
				sString = "Last Name Field";
			else if (iParameter == c.ELEMENT_EMAIL_FIELD)
				sString = "E-mail Address Field";
			else if (iParameter == c.ELEMENT_DB_ACTION_BUTTON)
				sString = "Database Action Button";
			else if (iParameter == c.ELEMENT_DB_DISPLAY_FIELD)
				sString = "Database Display Field";
			else if (iParameter == c.ELEMENT_DB_DISPLAY_FIELD_AS_URL)
				sString = "Database Display Field Hyperlinked as URL";
			else if (iParameter == c.ELEMENT_DB_EDIT_FIELD)
				sString = "Database Edit Field";
			else if (iParameter == c.ELEMENT_DB_QUEUE_SQL)
				sString = "Queued SQL Command";
			else if (iParameter == c.ELEMENT_DB_RETRIEVE_RECORD)
				sString = "SQL Retrieve Data";
			else if (iParameter == c.ELEMENT_DB_DISPLAY_MENU)
				sString = "Database Menu";
			else if (iParameter == c.ELEMENT_DB_ENTRY_FIELD)
				sString = "Database Entry Field";
			else if (iParameter == c.ELEMENT_DB_BEGIN_SEQUENCER)
				sString = "Database Begin Sequencer";
			else if (iParameter == c.ELEMENT_DB_END_SEQUENCER)
				sString = "Database End Sequencer";
			else if (iParameter == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
				sString = "Database Sequencer Next Button";
			else if (iParameter == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
				sString = "Database Sequencer Previous Button";
			else if (iParameter == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
				sString = "Database Sequence Update Button";
			else if (iParameter == c.ELEMENT_LOGON_FORM_USER_NAME_FIELD)
				sString = "Logon Form User Name Field";
			else if (iParameter == c.ELEMENT_LOGON_FORM_PASSWORD_FIELD)
				sString = "Logon Form Password Field";
			else if (iParameter == c.ELEMENT_LOGON_FORM_BUTTON)
				sString = "Logon Button";
			else if (iParameter == c.ELEMENT_LOGOUT_FORM_BUTTON)
				sString = "Logout Button";
			else if (iParameter == c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT)
				sString = "Field Missing Redirect";
			else if (iParameter == c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT)
				sString = "E-mail Taken Redirect";
			else if (iParameter == c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT)
				sString = "Username Taken Redirect";
			else if (iParameter == c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT)
				sString = "Password Fields Do Not Match Redirect";
			else if (iParameter == c.ELEMENT_TICKET_OFFICE_EMAIL_REDIRECT)
				sString = "E-mail Syntax Error Redirect";
			else if (iParameter == c.ELEMENT_DB_DATE_DISPLAY_FIELD)
				sString = "Database Display Field";
			else if (iParameter == c.ELEMENT_DB_DATE_EDIT_FIELD)
				sString = "Database Edit Field";
			else if (iParameter == c.ELEMENT_DB_DATE_ENTRY_FIELD)
				sString = "Database Entry Field";
			else if (iParameter == c.ELEMENT_SEARCH_PHRASE)
				sString = "Search Phrase";
			else if (iParameter == c.ELEMENT_SEARCH_AND)
				sString = "Search Form AND Clause";
			else if (iParameter == c.ELEMENT_SEARCH_NOT)
				sString = "Search Form NOT Clause";
			else if (iParameter == c.ELEMENT_SEARCH_IN)
				sString = "Search Data Source";
			else if (iParameter == c.ELEMENT_SEARCH_IN_CHECKBOX)
				sString = "Search Form Data Source Checkbox";
			else if (iParameter == c.ELEMENT_SEARCH_BUTTON)
				sString = "Search Button";
			else if (iParameter == c.ELEMENT_RETRIEVE_SEARCH_RESULTS)
				sString = "Retrieve Search Results";
			else if (iParameter == c.ELEMENT_TRANSPARENT_SPACER)
				sString = "Display Transparent Spacer";
			else if (iParameter == c.ELEMENT_DB_BRANCH_ON_CONDITION)
				sString = "Branch on Condition of Database Contents";
			else if (iParameter == c.ELEMENT_DB_BEGIN_DO_ON_CONDITION)
				sString = "Begin Do Loop Based on Condition of Database Contents";
			else if (iParameter == c.ELEMENT_DB_END_DO_ON_CONDITION)
				sString = "End Do Loop Based on Condition of Database Contents";
			else if (iParameter == c.ELEMENT_BEGIN_IF_BLOCK)
				sString = "Begin If Block Based on Value of Variable";
			else if (iParameter == c.ELEMENT_END_IF_BLOCK)
				sString = "End If Block Based on Value of Variable";
			else if (iParameter == c.ELEMENT_VARIABLE_ASSIGN_VALUE)
				sString = "Assign Value to Variable";
			else if (iParameter == c.ELEMENT_XML_XSL_TRANSFORM)
				sString = "XML/XSL Transform";
			
				
			return sString;
		}

		/// <summary>
		/// Show user one of the parameters from the master list.
		/// </summary>
		/// <param name="iParameter"></param>
		/// <param name="sText"></param>
		/// <param name="iShuffle"></param>
		/// <param name="sFeedback"></param>
		/// <param name="userHash"></param>
		/// <param name="responseBodyArrayList"></param>
		/// <returns></returns>
		public string getStubOfTestItemParameter(int iParameter, string sText, int iShuffle, string sFeedback, Hashtable userHash, ArrayList responseBodyArrayList) {
			// The raw preview is sText for most codes from 1 to 33, sFeedback for 14 and 23, and
			// empty for 10, 15, 16, 17, 30 and every unlisted code. When the chosen argument is
			// sText or sFeedback, it must not be null, because StartsWith is called on the result.
			string sString = "";
			if (iParameter == 1)
				sString = sText;
			else if (iParameter == 2)
				sString = sText;
			else if (iParameter == 3)
				sString = sText;
			else if (iParameter == 4)
				sString = sText;
			else if (iParameter == 5)
				sString = sText;
			else if (iParameter == 6)
				sString = sText;
			else if (iParameter == 7)
				sString = sText;
			else if (iParameter == 8)
				sString = sText;
			else if (iParameter == 9)
				sString = sText;
			else if (iParameter == 10)
				sString = "";
			else if (iParameter == 11)
				sString = sText;
			else if (iParameter == 12)
				sString = sText;
			else if (iParameter == 13)
				sString = sText;
			else if (iParameter == 14)
				sString = sFeedback;
			else if (iParameter == 15)
				sString = "";
			else if (iParameter == 16)
				sString = "";
			else if (iParameter == 17)
				sString = "";
			else if (iParameter == 18)
				sString = sText;
			else if (iParameter == 19)
				sString = sText;
			else if (iParameter == 20)
				sString = sText;
			else if (iParameter == 21)
				sString = sText;
			else if (iParameter == 22)
				sString = sText;
			else if (iParameter == 23)
				sString = sFeedback;
			else if (iParameter == 30)
				sString = "";
			else if (iParameter == 31)
				sString = sText;
			else if (iParameter == 32)
				sString = sText;
			else if (iParameter == 33)
				sString = sText;
			// A "~~file~~" reference is expanded before anything else, so the preview works on the
			// full text. Hex codes are then decoded and HTML is stripped, so markup never counts
			// toward the 20-character limit.
			if (sString.StartsWith("~~file~~"))
				sString = GetSegmentsFromLongStringIntoString(sString.Substring(8), false, userHash, responseBodyArrayList);
			sString = ConvertHtmlHexCodesToChars(sString, false);

			sString = StripHtml(sString);
			// For example, "What is the capital of France?" is cut to "What is the capital ..."
			// and returned as " -- What is the capital ...". Text of 20 characters or fewer is
			// kept whole. An empty result gets no separator and is returned as an empty string.
			if (sString.Length > 20)
				sString = sString.Substring(0, 20) + "...";
			if (sString.CompareTo("") != 0)
				sString = " -- " + sString;
				
			return sString;
		}

	}
}
