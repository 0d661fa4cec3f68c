/*
 * Runs the diagnosis editing pages for course items. A menu page lists the diagnoses owned by the
 * user, the course's team teachers or the course instructor. A second page fills a form with one
 * diagnosis's stored values, and a submit handler checks and writes the changes back. A parallel
 * menu page does the same listing for deletion. State comes in through userHash (user ID, course,
 * command string, HttpRequest), and every page appends its HTML to responseBodyArrayList. The
 * module, position, event and syllabus IDs travel from the command string into hidden fields and
 * back into links, so each page can return to the module or syllabus it came from.
 */
using System;
using System.Collections;
using System.Web;

namespace Serf
{
public partial class Item: Utility
{
	/// <summary>
	/// Reads the fields that displayEditThisDiagnosisForm posts, using the same names. It confirms
	/// the user may edit the diagnosis, checks the feedback's HTML, moves long feedback into the
	/// long strings table and updates the Diagnoses row. Each failure appends a feedback message
	/// and returns, so no later step runs after a failed check.
	/// </summary>
	public void editDiagnosis(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int userID = (int)userHash["ID"];
		string temp = "";

		HttpRequest request = (HttpRequest)userHash["HttpRequest"];
		string sTitle = request["Title"];
		string sTriggerWeight = request["TriggerWeight"];
		string sDisplayTitle = request["DisplayTitle"];
		string sFeedback = request["Feedback"];
		string sFormat = request["Format"];
		string sDisplayBorder = request["DisplayBorder"];
		string sDiagnosisID = request["DiagnosisID"];
		string sModuleID = request["ModuleID"];
		string sPosition = request["Position"];
		string sEventID = request["EventID"];
		string sSyllabusID = request["SyllabusID"];

		// Only the title is tested for blank here; the four numeric fields are checked later by
		// TryParse, and DiagnosisID goes straight to Convert.ToInt32.
		if (sTitle == null || sTitle.CompareTo("") == 0)
		{
			AppendHtmlTotalFeedbackMessage(
					 "Edit a Diagnosis",
					 "A field was left blank on the diagnosis edit form.",
					 "The diagnosis cannot be edited.",
					 "", "",
					 userHash, responseBodyArrayList);
			return;
		}

		// Now, if it is valid, put the elements into the database.
		int iDiagnosisID = Convert.ToInt32(sDiagnosisID);

		Hashtable hashParameters = new Hashtable();
		hashParameters.Add("@DiagnosisID", iDiagnosisID);
		hashParameters.Add("@UserID", userID);
		hashParameters.Add("@CourseID", (int)userHash["Course"]);
		// The query returns the ID only when the row exists and its owner is the user, a team
		// teacher of the current course, or that course's instructor. A null result therefore
		// covers both a missing diagnosis and one this user may not edit.
		object ownerScalar = SubmitSqlExecuteScalarWithParameters(
				 "Select DiagnosisID from Diagnoses where DiagnosisID = @DiagnosisID"
				 + " and ((OwnerID = @UserID) or OwnerID in "
				 + "(Select InstructorID from TeamTeaching where CourseID = @CourseID) "
				 + "or OwnerID in (Select InstructorID from Courses where CourseID = @CourseID))",
				 hashParameters, userHash);
		if (ownerScalar == null)
		{
			AppendHtmlTotalFeedbackMessage("Diagnosis Not Modified",
					 "An error has occurred.",
					 "The diagnosis was not modified.",
					 "", "",
					 userHash, responseBodyArrayList);
			return;
		}
		
		// The truncation is measured after conversion, so the limit counts the hex codes. For
		// example, a title that grows to 300 characters keeps its first 252, and one of 251 or
		// fewer is left whole.
		string sFixedTitle = ConvertCriticalCharsToHtmlHexCodes(sTitle);
		if (sFixedTitle.Length > 251)
			sFixedTitle = sFixedTitle.Substring(0, 252);
		

		// If the feedback refers to a file, read the file's text first.
		if (sFeedback.StartsWith("~~file~~"))
		{
			// Substring(8) strips the eight-character "~~file~~" prefix, leaving the file name
			// that GetSerfTextFileIntoString reads.
			sFeedback = GetSerfTextFileIntoString(sFeedback.Substring(8));

			// The resulting string is used for parsing.
			temp = VerifyHtmlInString(sFeedback,
						 userHash, responseBodyArrayList);
		}
		else
			// Otherwise, just parse the string.
			temp = VerifyHtmlInString(sFeedback,
						 userHash, responseBodyArrayList);

		// VerifyHtmlInString returns null when the feedback's markup checks out; any other value
		// is the error text shown to the user.
		if (temp != null)
		{
			AppendHtmlTotalFeedbackMessage(
					 "Diagnosis Not Modified",
					 "The diagnosis was not modified because the feedback contains a syntax error.",
					 "The error message reads as follows:",
					 temp,
					 "Please press your browser's Back button and correct this error.",
					 userHash, responseBodyArrayList);
			return;
		}

		// It is safe to convert the critical chars in these
		// after performing all the calculations on them.
		temp = ConvertCriticalCharsToHtmlHexCodes(sFeedback);
		// The conversion runs only after VerifyHtmlInString, so the checker sees the raw markup
		// rather than hex codes.
		sFeedback = temp;

		int iTriggerWeight, iDisplayTitle, iDisplayBorder, iFormat;
		// All four values must parse, and the first failure stops the chain. A field missing from
		// the post comes through as null, TryParse returns false on it, and the generic error is
		// shown.
		if (!int.TryParse(sTriggerWeight, out iTriggerWeight)
			|| !int.TryParse(sDisplayTitle, out iDisplayTitle)
			|| !int.TryParse(sDisplayBorder, out iDisplayBorder)
			|| !int.TryParse(sFormat, out iFormat))
		{
			AppendHtmlTotalFeedbackMessage("Diagnosis Not Modified",
					 "An error has occurred.",
					 "The diagnosis was not modified.",
					 "", "",
					 userHash, responseBodyArrayList);
			return;
		}

		// Before putting the new strings into the long strings table and
		// referencing them in the Diagnoses table, make sure that any old ones
		// of the same type are removed from the long strings table, to prevent
		// us from running out of room in that table.
		DeleteLongStringFromLongStringsTable(
				 c.DIAGNOSTICSTRINGS, iDiagnosisID,
				 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
				 userHash, responseBodyArrayList);

		// As it is now, sTitle and sFeedback, which critical chars
		// were converted to html hex codes, won't fit into the Diagnoses table
		// so text file references will be made and the text for these entries
		// will go into the long strings table.

		if (sFeedback.Length > 252)
		{
			// First put the strings into the text file table
			// and then reference them in the Diagnoses table.
			if (!PutStringIntoLongStringsTable(sFeedback, c.DIAGNOSTICSTRINGS,
						Convert.ToInt32(sDiagnosisID), 1,
						-1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
						-1, "", "",
						userHash, responseBodyArrayList))
			{
				// This is reached only when the converted feedback is longer than 252 characters
				// and PutStringIntoLongStringsTable returns false. The type-1 long string for this
				// ID was already removed by the delete call above.
				AppendHtmlTotalFeedbackMessage("Edit a Diagnosis",
						 "A problem occurred editing the diagnosis.",
						 "The former long string could not be written to the long string table.",
						 "Please tell your Serf administrator about this.",
					 "", userHash, responseBodyArrayList);
				return;
			}
			// The Feedback column then holds a marker instead of the text. For example, ID 42
			// gives "~~file~~Diagnosis42Type1.txt", where Type1 matches the 1 passed to the put
			// and delete calls. displayEditThisDiagnosisForm recognises the prefix and reads the
			// text back from the long strings table. Feedback of 252 characters or fewer is stored
			// inline in the row.
			sFeedback = "~~file~~Diagnosis" + sDiagnosisID + "Type1.txt";
		}

		// An SQL record will be built for the new diagnosis.
		string sSQLRecord;

		// Now submit an SQL that will save these settings.
		sSQLRecord = "update Diagnoses set TriggerWeight = " + iTriggerWeight
		+ ",  DisplayTitle = " + iDisplayTitle
		+ ",  DisplayBorder = " + iDisplayBorder
		+ ",  Formatting = " + iFormat
		+ ",  Title = '" + ConvertCriticalCharsToHtmlHexCodes(sFixedTitle).Replace("'", "''")
		+ "', Feedback = '" + ConvertCriticalCharsToHtmlHexCodes(sFeedback).Replace("'", "''")
		+ "' where DiagnosisID = " + iDiagnosisID;

		int result1 = SubmitSQLExecuteNonQuery(sSQLRecord, userHash);
			
		// The ownership query has already shown that the row exists, so a return of 0 from the
		// update is treated as a failure.
		if (result1 == 0)
		{
			AppendHtmlTotalFeedbackMessage("Diagnosis Not Modified",
					 "An error has occurred.",
					 "The diagnosis was not modified.",
					 "", "",
					 userHash, responseBodyArrayList);
			return;
		}

		AppendHtmlHeading("Diagnosis Modified", true, false, 2,
					 userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

		// The IDs come straight from the request, so they are HTML-encoded before they are placed
		// inside the links.
		string htmlModuleID = HttpUtility.HtmlEncode(sModuleID);
		string htmlPosition = HttpUtility.HtmlEncode(sPosition);
		string htmlEventID = HttpUtility.HtmlEncode(sEventID);
		string htmlSyllabusID = HttpUtility.HtmlEncode(sSyllabusID);

		// The Edit and Create links carry module, position, event and syllabus joined by periods,
		// the same shape that displayEditDiagnosisForm splits apart again.
		temp = "The diagnosis got modified successfully."
		+ "  You may now <a href=\"http://" + c.sMyIPAddress
		+ "/Default.aspx?EditDiagnosis>"
		+ htmlModuleID + "." + htmlPosition + "." + htmlEventID + "." + htmlSyllabusID
		+ "\">edit</a> or ";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 temp, true, responseBodyArrayList);
		temp = "<a href=\"http://" + c.sMyIPAddress
		+ "/Default.aspx?CreateDiagnosis>"
		+ htmlModuleID + "." + htmlPosition + "." + htmlEventID + "." + htmlSyllabusID
		+ "\">create</a> another diagnosis, or scroll down for other options.";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 temp, true, responseBodyArrayList);
		AppendHtmlBreak(responseBodyArrayList);

		// The EditModule link uses a different order, event then module then syllabus, and leaves
		// out the position.
		temp = "<a href=\"http://" + c.sMyIPAddress
		+ "/Default.aspx?EditModule>"
		+ htmlEventID + "." + htmlModuleID + "." + htmlSyllabusID
		+ "\">Return to the "
		+ GetUpperCaseTypeOfModule(sModuleID,
				 userHash, responseBodyArrayList)
		+ "</a>";

		// The syllabus link is added only when a SyllabusID was posted. EventID must then convert
		// to an int, or Convert.ToInt32 throws.
		if (sSyllabusID != null && sSyllabusID.CompareTo("") != 0)
		{
			int iSyllabusID = Convert.ToInt32(sSyllabusID);
			int iEventID = Convert.ToInt32(sEventID);
			int iCurrentPosition = WhatSyllabusPositionIsThisEventID(
				 iSyllabusID, iEventID, userHash, responseBodyArrayList);

			// The position steps back by up to two and never goes below zero. For example, 5
			// becomes 3, 1 becomes 0 and 0 stays 0.
			if (iCurrentPosition > 0)
				iCurrentPosition--;
			if (iCurrentPosition > 0)
				iCurrentPosition--;

			temp = temp + " | <a href=\"http://" + c.sMyIPAddress
			+ "/Default.aspx?EditSyllabus:" + iCurrentPosition + "\">"
			+ "Return to the Syllabus</a>";
		}
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 temp, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		// The spacer separates the framed result from the user-level options menu that follows.
		AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
				 c.bCenteringDueToSidebar, responseBodyArrayList);

	}






	public void displayEditDiagnosisForm(Hashtable userHash, 
		ArrayList responseBodyArrayList)
	{
		int userID = (int)userHash["ID"];
		int courseID = (int)userHash["Course"];
		string whichCommand = (string)userHash["Command"];
		int periodLoc = whichCommand.IndexOf(".");
		// start at 14, the 14th char after EditDiagnosis
		string incomingModuleID = "" + whichCommand.Substring(14, periodLoc-14);
		int periodLoc2 = whichCommand.IndexOf(".", periodLoc+1);
		string incomingPosition = "" + whichCommand.Substring(periodLoc+1,
				 periodLoc2-(periodLoc+1));
		int periodLoc3 = whichCommand.IndexOf(".", periodLoc2+1);
		string incomingEventID = "" + whichCommand.Substring(periodLoc2+1,
				 periodLoc3-(periodLoc2+1));
		string incomingSyllabusID = "" + whichCommand.Substring(periodLoc3+1);

		// The chosen DiagnosisID and the hidden fields post to EditThisDiagnosis, under the names
		// that displayEditThisDiagnosisForm reads from the request.
		BeginHtmlForm("post", true,
				"http://" + c.sMyIPAddress + "/Default.aspx?EditThisDiagnosis",
				responseBodyArrayList);

		string title = "Edit a Diagnosis";
		AppendHtmlHeading(title, true, false, 2,
				 userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

		string text;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Use the menu to select the diagnosis you want to edit:",
				 true, responseBodyArrayList);

		// This is the same ownership rule as the query in editDiagnosis, written as a
		// where-clause. It embeds the integer user and course IDs taken from userHash.
		string searchSQL = "(OwnerID = " + userID +
		") or OwnerID in " +
						 "(Select InstructorID from TeamTeaching where CourseID = "
		+ courseID + ") " +
											"or OwnerID in " +
											"(Select InstructorID from Courses where CourseID = "
		+ courseID + ")";
		// Lists the Diagnoses rows that match searchSQL, keyed by DiagnosisID, with each row's
		// Title in its label.
		AppendHtmlDropdownMenuFedFromTable(
				 "DiagnosisID", 1, "Diagnoses", "Diagnosis Menu", "0",
				 "DiagnosisID",
				 searchSQL,
				 "Diagnosis ", "DiagnosisID",
				 ": ", "Title", "", "", "", "", "", "",
				 60,
				 userHash, responseBodyArrayList);

		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Click the Edit button to edit the diagnosis,",
				 true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "or scroll down for other options.",
				 true, responseBodyArrayList);

		AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);

		// The following line must go here, after AppendHtmlSubmitButton().
		AppendHtmlField(null, 3, "ModuleID",
				 incomingModuleID, 0, 0, true, responseBodyArrayList);
		// The position, event and syllabus fields ride along hidden, so the next page can rebuild
		// its return links.
		AppendHtmlField(null, 3, "Position",
				 incomingPosition, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "EventID",
				 incomingEventID, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "SyllabusID",
				 incomingSyllabusID, 0, 0, true,
				 responseBodyArrayList);

		// These IDs come from the command string, so they are encoded before going into link
		// markup.
		string htmlModuleID = HttpUtility.HtmlEncode(incomingModuleID);
		string htmlPosition = HttpUtility.HtmlEncode(incomingPosition);
		string htmlEventID = HttpUtility.HtmlEncode(incomingEventID);
		string htmlSyllabusID = HttpUtility.HtmlEncode(incomingSyllabusID);

		text = "<a href=\"http://" + c.sMyIPAddress
		+ "/Default.aspx?CreateDiagnosis>"
		+ htmlModuleID + "." + htmlPosition + "." + htmlEventID
		+ "." + htmlSyllabusID
		+ "\">Create a Diagnosis</a>";

		string theOptions = text;

		// The Delete link reuses the same four-part dotted argument as the Create link.
		text = theOptions
		+ " | <a href=\"http://" + c.sMyIPAddress
		+ "/Default.aspx?DeleteDiagnosis>"
		+ htmlModuleID + "." + htmlPosition + "." + htmlEventID
		+ "." + htmlSyllabusID
		+ "\">Delete a Diagnosis</a>";

		theOptions = text;

		if (incomingModuleID != null)
		{
			text = theOptions + " | <a href=\"http://" + c.sMyIPAddress
			+ "/Default.aspx?EditModule>"
			+ htmlEventID + "." + htmlModuleID + "." + htmlSyllabusID
			+ "\">Return to the "
			+ GetUpperCaseTypeOfModule(incomingModuleID,
					 userHash, responseBodyArrayList)
			+ "</a>";
		}

		// The syllabus return is offered only when the command carried a syllabus ID. The event ID
		// must then be numeric.
		if (incomingSyllabusID != null && incomingSyllabusID.CompareTo("") != 0)
		{
			int temp = Convert.ToInt32(incomingSyllabusID);
			int temp2 = Convert.ToInt32(incomingEventID);
			int iCurrentPosition = WhatSyllabusPositionIsThisEventID(
				 temp, temp2, userHash, responseBodyArrayList);

			// The position steps back twice, stopping at zero, the same as in editDiagnosis.
			if (iCurrentPosition > 0)
				iCurrentPosition--;
			//Don't blindly believe what the next module sez,
			//because it often moves itself.
			if (iCurrentPosition > 0)
				iCurrentPosition--;

			text = text + " | <a href=\"http://" + c.sMyIPAddress
			+ "/Default.aspx?EditSyllabus:" + iCurrentPosition + "\">"
			+ "Return to the Syllabus</a>";
		}



		// The options line sits below a small spacer, still inside the field frame and the form.
		AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 text, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
				 c.bCenteringDueToSidebar, responseBodyArrayList);

	}





	/// <summary>
	/// Shows the filled-in edit form for the diagnosis chosen on the menu. It rejects a blank ID or
	/// "0", then requires syllabus edit rights. It loads each column through the getters below and
	/// posts the result to EditDiagnosis, carrying the hidden IDs that editDiagnosis reads.
	/// </summary>
	public void displayEditThisDiagnosisForm(Hashtable userHash,
		ArrayList responseBodyArrayList)
	{
		string text;
		HttpRequest request = (HttpRequest)userHash["HttpRequest"];

		string incomingDiagnosisID = request["DiagnosisID"];
		string incomingModuleID = request["ModuleID"];
		string incomingPosition = request["Position"];
		string incomingEventID = request["EventID"];
		string incomingSyllabusID = request["SyllabusID"];

		if (incomingDiagnosisID == null || incomingDiagnosisID.CompareTo("") == 0)
		{
			AppendHtmlTotalFeedbackMessage(
					 "Edit a Diagnosis",
					 "A field was left blank on the diagnosis edit form.",
					 "The diagnosis cannot be edited.",
					 "", "",
					 userHash, responseBodyArrayList);
			return;
		}
		// "0" counts as no selection made in the menu and is rejected separately from a blank
		// field.
		if (incomingDiagnosisID.CompareTo("0") == 0)
		{
			AppendHtmlTotalFeedbackMessage(
					 "Edit a Diagnosis",
					 "You didn't choose a diagnosis to edit.",
					 "Click your browser's Back button to choose one.",
					 "", "",
					 userHash, responseBodyArrayList);
			return;
		}

		string temp = null;

		string webDirectoryURL = c.sSerfWebDirectoryURL;
		Syllabus syllabus = new Syllabus();

		// When the rights check fails, this method returns without adding anything more to the
		// page.
		if (!(syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash,
							 responseBodyArrayList)))
			return;

		string colBorder = (string)userHash["ColBorder"];
		if (colBorder != null && colBorder.CompareTo("") != 0)
		{
			int scratch = Convert.ToInt32(colBorder);
		}

		string colCellPadding = (string)userHash["ColCellSpacing"];
		if (colCellPadding != null && colCellPadding.CompareTo("") != 0)
		{
			int scratch = Convert.ToInt32(colCellPadding);
		}

		string colCellSpacing = (string)userHash["ColCellPadding"];
		if (colCellSpacing != null && colCellSpacing.CompareTo("") != 0)
		{
			int scratch = Convert.ToInt32(colCellSpacing);
		}

		string col1BgColor = (string)userHash["Col1BG"];
		string col2BgColor = (string)userHash["Col2BG"];
		string sTableBgFill2 = (string)userHash["FillColor2"];

		string col1TextColor = (string)userHash["Col1TextColor"];
		string col2TextColor = (string)userHash["Col2TextColor"];

		string weightIcon = (string)userHash["WeightIcon"];
		string deadlineIcon = (string)userHash["DeadlineIcon"];
		string examIcon = (string)userHash["ExamIcon"];
		string diagnosticIcon = (string)userHash["DiagnosticIcon"];
		string expositoryIcon = (string)userHash["ExpositoryIcon"];

		int i = 0; // numeric for loops
		int alsoSomething = -1;
		bool selectedSize = false;

		// The field names used below (Title, TriggerWeight, DisplayTitle, Feedback, Format,
		// DisplayBorder) are the names that editDiagnosis reads from the request.
		BeginHtmlForm("post", true,
				"http://" + c.sMyIPAddress + "/Default.aspx?EditDiagnosis",
				responseBodyArrayList);

		string title = "Edit a Diagnosis";
		AppendHtmlHeading(title, true, false, 2,
				 userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

		// Get the title of this diagnosis.
		string existingDiagnosisTitle =
				 getDiagnosisTitle(incomingDiagnosisID,
						 userHash, responseBodyArrayList);

		// Get the feedback message of this diagnosis.
		string existingDiagnosisFeedbackMessage =
				 getDiagnosisFeedbackMessage(incomingDiagnosisID,
						 userHash, responseBodyArrayList);
		// If it is stored in a file, it needs to be retrieved first.
		// Check to see if it starts with ~~file~~.
		if (existingDiagnosisFeedbackMessage.StartsWith("~~file~~"))
		{
			// A "~~file~~" value is only a marker, so the real text is read from the long strings
			// table after the eight-character prefix is dropped, then decoded from hex codes.
			existingDiagnosisFeedbackMessage =
					 ConvertHtmlHexCodesToChars(
						 GetSegmentsFromLongStringIntoString(
							 existingDiagnosisFeedbackMessage.Substring(8), false,
							 userHash, responseBodyArrayList), false);
		}

		// Get the trigger weight of this diagnosis.
		int existingDiagnosisTriggerWeight =
				 getDiagnosisTriggerWeight(incomingDiagnosisID,
						 userHash, responseBodyArrayList);


		// Get the display title setting of this diagnosis.
		int existingDiagnosisDisplayTitleSetting =
				 getDiagnosisDisplayTitleSetting(incomingDiagnosisID,
						 userHash, responseBodyArrayList);


		// Get the display border setting of this diagnosis.
		int existingDiagnosisDisplayBorderSetting =
				 getDiagnosisDisplayBorderSetting(incomingDiagnosisID,
						 userHash, responseBodyArrayList);


		// Get the format setting of this diagnosis.
		int existingDiagnosisFormatSetting =
				 getDiagnosisFormatSetting(incomingDiagnosisID,
						 userHash, responseBodyArrayList);


		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Type the title you want the diagnosis to have:",
				 true, responseBodyArrayList);
		AppendHtmlField("", 1, "Title",
				 existingDiagnosisTitle,
				 40, 80, true, responseBodyArrayList);


		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Set the sum of the weights that will trigger this diagnosis.", true,
				 responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Trigger weight:", false, responseBodyArrayList);

		// The menu offers 0 through 1000, which is 1001 options. The option equal to the stored
		// weight is marked selected, for example "25" for a weight of 25. A stored weight outside
		// that range leaves no option marked.
		BeginHtmlDropdownMenu("TriggerWeight", 1, responseBodyArrayList);
		for (i = 0; i <= 1000; i++)
		{
			text = "" + i;
			alsoSomething = i;
			selectedSize = false;
			if (alsoSomething == existingDiagnosisTriggerWeight)
				selectedSize = true;
			AppendHtmlDropdownMenu(text, text, selectedSize, responseBodyArrayList);
		}
		ConcludeHtmlDropdownMenu(responseBodyArrayList);

		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Should the title be displayed when this diagnosis gets triggered?",
				 true, responseBodyArrayList);

		// Each radio button is preselected only when the stored value matches it exactly. A value
		// other than 0 or 1 leaves both Display Title buttons unselected.
		selectedSize = false;
		if (existingDiagnosisDisplayTitleSetting == 1)
		{
			selectedSize = true;
		}
		AppendHtmlRadioButton("DisplayTitle", "1", selectedSize,
				 "Display the title", responseBodyArrayList);

		selectedSize = false;
		if (existingDiagnosisDisplayTitleSetting == 0)
		{
			selectedSize = true;
		}
		AppendHtmlRadioButton("DisplayTitle", "0", selectedSize,
				 "Hide the title", responseBodyArrayList);


		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Enter the feedback message the user will see when this diagnosis gets triggered:",
				 true, responseBodyArrayList);
		// The text area shows decoded text, which editDiagnosis later re-encodes before storing
		// it.
		AppendHtmlTextArea("Feedback", 5, 70,
				 ConvertHtmlHexCodesToChars(existingDiagnosisFeedbackMessage, false),
				 true, false, userHash, responseBodyArrayList);


		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "In what format do you want this message to flow onto the screen?",
				 true, responseBodyArrayList);

		// The three Format buttons sit in one table, one row each. They submit 1, 2 or 3, matching
		// the values getDiagnosisFormatSetting returns.
		BeginHtmlSizedTable(true, 0, 0, 1, 0, "", sTableBgFill2, responseBodyArrayList);


		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

		selectedSize = false;
		if (existingDiagnosisFormatSetting == 1)
		{
			selectedSize = true;
		}
		AppendHtmlRadioButton("Format", "1", selectedSize,
				 "Plain text (preserves carriage returns)", responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

		selectedSize = false;
		if (existingDiagnosisFormatSetting == 2)
		{
			selectedSize = true;
		}
		AppendHtmlRadioButton("Format", "2", selectedSize,
				 "Preformatted (preserves all formatting)", responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

		selectedSize = false;
		if (existingDiagnosisFormatSetting == 3)
		{
			selectedSize = true;
		}
		AppendHtmlRadioButton("Format", "3", selectedSize,
				 "HTML (ignores carriage returns)", responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		ConcludeHtmlTable(responseBodyArrayList, true);

		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Do you want a border to be drawn around the message?",
				 true, responseBodyArrayList);

		// The border buttons follow the same rule: 1 displays the border, 0 suppresses it, and any
		// other stored value selects neither.
		selectedSize = false;
		if (existingDiagnosisDisplayBorderSetting == 1)
		{
			selectedSize = true;
		}
		AppendHtmlRadioButton("DisplayBorder", "1", selectedSize,
				 "Display the border", responseBodyArrayList);

		selectedSize = false;
		if (existingDiagnosisDisplayBorderSetting == 0)
		{
			selectedSize = true;
		}
		AppendHtmlRadioButton("DisplayBorder", "0", selectedSize,
				 "Suppress the border", responseBodyArrayList);

		AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Click the Edit button to make your edits take effect.",
				 true, responseBodyArrayList);
		AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);
		AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

		// The EditModule link uses the event, module, syllabus order that editDiagnosis also uses,
		// with each ID encoded.
		temp = "<a href=\"http://" + c.sMyIPAddress
		+ "/Default.aspx?EditModule>"
		+ HttpUtility.HtmlEncode(incomingEventID) + "."
		+ HttpUtility.HtmlEncode(incomingModuleID) + "."
		+ HttpUtility.HtmlEncode(incomingSyllabusID)
		+ "\">Return to the "
		+ GetUpperCaseTypeOfModule(incomingModuleID,
				 userHash, responseBodyArrayList)
		+ "</a>";

		// As on the other pages, the syllabus link appears only for a non-empty syllabus ID.
		if (incomingSyllabusID != null && incomingSyllabusID.CompareTo("") != 0)
		{
			int temp1 = Convert.ToInt32(incomingSyllabusID);
			int temp2 = Convert.ToInt32(incomingEventID);

			int iCurrentPosition = WhatSyllabusPositionIsThisEventID(
				 temp1, temp2, userHash, responseBodyArrayList);

			if (iCurrentPosition > 0)
				iCurrentPosition--;
			//Don't blindly believe what the next module sez,
			//because it often moves itself.
			if (iCurrentPosition > 0)
				iCurrentPosition--;

			temp = temp + " | <a href=\"http://" + c.sMyIPAddress
			+ "/Default.aspx?EditSyllabus:"
			+ iCurrentPosition + "\">"
			+ "Return to the Syllabus</a>";
		}
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 temp, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		// These hidden fields come after the frame closes but before ConcludeHtmlForm, so they are
		// still inside the form and post with it.
		AppendHtmlField(null, 3, "DiagnosisID",
				 incomingDiagnosisID, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "ModuleID",
				 incomingModuleID, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "Position",
				 incomingPosition, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "EventID",
				 incomingEventID, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "SyllabusID",
				 incomingSyllabusID, 0, 0, true, responseBodyArrayList);

		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
				 c.bCenteringDueToSidebar, responseBodyArrayList);
	}







	/// <summary>
	/// Returns the stored title, trimmed and decoded from hex codes. It returns an empty string
	/// when the ID does not parse or no row matches.
	/// </summary>
	public string getDiagnosisTitle(string sDiagnosisID,
		Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string sDiagnosisTitle = "";

		int iDiagnosisID;
		// The ID enters the query text only as a parsed int. Unparsable input returns the default
		// without running any query.
		if (!int.TryParse(sDiagnosisID, out iDiagnosisID))
			return ConvertHtmlHexCodesToChars(sDiagnosisTitle, false);

		string search1 = "Select Title from Diagnoses where DiagnosisID = "
				 + iDiagnosisID;
		object scalar1 = SubmitSqlExecuteScalar(search1, userHash);
		if (scalar1 != null)
		{
			sDiagnosisTitle = (string)scalar1;
			sDiagnosisTitle = sDiagnosisTitle.Trim();
		}

		return ConvertHtmlHexCodesToChars(sDiagnosisTitle, false);

	}








	/// <summary>
	/// Returns the Feedback column trimmed and decoded. This may be a "~~file~~" marker, which
	/// callers resolve themselves. It returns an empty string when the ID does not parse or no row
	/// matches.
	/// </summary>
	public string getDiagnosisFeedbackMessage(string sDiagnosisID,
		Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string sDiagnosisFeedbackMessage = "";

		int iDiagnosisID;
		if (!int.TryParse(sDiagnosisID, out iDiagnosisID))
			return ConvertHtmlHexCodesToChars(sDiagnosisFeedbackMessage, false);

		string search1 = "Select Feedback from Diagnoses where DiagnosisID = "
				 + iDiagnosisID;
		object scalar1 = SubmitSqlExecuteScalar(search1, userHash);
		if (scalar1 != null)
		{
			sDiagnosisFeedbackMessage = (string)scalar1;
			sDiagnosisFeedbackMessage = sDiagnosisFeedbackMessage.Trim();
		}

		return ConvertHtmlHexCodesToChars(sDiagnosisFeedbackMessage, false);
	}








	/// <summary>
	/// Returns the stored trigger weight, or 0 when the ID does not parse or no row matches.
	/// </summary>
	public int getDiagnosisTriggerWeight(string sDiagnosisID,
		Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iDiagnosisTriggerWeight = 0;

		int iDiagnosisID;
		if (!int.TryParse(sDiagnosisID, out iDiagnosisID))
			return iDiagnosisTriggerWeight;

		string search1 = "Select TriggerWeight from Diagnoses where DiagnosisID = "
				 + iDiagnosisID;
		object scalar1 = SubmitSqlExecuteScalar(search1, userHash);
		if (scalar1 != null)
		{
			// The direct cast requires the scalar to be a boxed Int32; the sibling getters use
			// Convert.ToInt32 instead, which accepts other numeric types.
			iDiagnosisTriggerWeight = (int)scalar1;
		}

		return iDiagnosisTriggerWeight;

	}








	/// <summary>
	/// Returns the DisplayTitle value, 1 to show and 0 to hide, or 0 when the ID does not parse or
	/// no row matches.
	/// </summary>
	public int getDiagnosisDisplayTitleSetting(string sDiagnosisID,
		Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iDiagnosisDisplayTitleSetting = 0;

		int iDiagnosisID;
		if (!int.TryParse(sDiagnosisID, out iDiagnosisID))
			return iDiagnosisDisplayTitleSetting;

		string search1 = "Select DisplayTitle from Diagnoses where DiagnosisID = "
				 + iDiagnosisID;
		object scalar1 = SubmitSqlExecuteScalar(search1, userHash);
		if (scalar1 != null)
		{
			// Convert.ToInt32 also accepts a boolean or another numeric column type; for example,
			// true becomes 1.
			iDiagnosisDisplayTitleSetting = Convert.ToInt32(scalar1);
		}

		return iDiagnosisDisplayTitleSetting;

	}








	/// <summary>
	/// Returns the DisplayBorder value, 1 to draw and 0 to suppress, with the same 0 default as the
	/// other getters.
	/// </summary>
	public int getDiagnosisDisplayBorderSetting(string sDiagnosisID,
		Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iDiagnosisDisplayBorderSetting = 0;

		int iDiagnosisID;
		if (!int.TryParse(sDiagnosisID, out iDiagnosisID))
			return iDiagnosisDisplayBorderSetting;

		string search1 = "Select DisplayBorder from Diagnoses where DiagnosisID = "
				 + iDiagnosisID;
		object scalar1 = SubmitSqlExecuteScalar(search1, userHash);
		if (scalar1 != null)
		{
			iDiagnosisDisplayBorderSetting = Convert.ToInt32(scalar1);
		}

		return iDiagnosisDisplayBorderSetting;

	}








	// 1 for plain text, 2 for preformatted, 3 for HTML.
	public int getDiagnosisFormatSetting(string sDiagnosisID,
		Hashtable userHash, ArrayList responseBodyArrayList)
	{
		// The default of 0 matches none of the three format buttons, so nothing is preselected for
		// an unknown diagnosis.
		int iDiagnosisFormatSetting = 0;

		int iDiagnosisID;
		if (!int.TryParse(sDiagnosisID, out iDiagnosisID))
			return iDiagnosisFormatSetting;

		string search1 = "Select Formatting from Diagnoses where DiagnosisID = "
				 + iDiagnosisID;
		object scalar1 = SubmitSqlExecuteScalar(search1, userHash);
		if (scalar1 != null)
		{
			iDiagnosisFormatSetting = Convert.ToInt32(scalar1);
		}

		return iDiagnosisFormatSetting;

	}








	/// <summary>
	/// Builds the deletion menu in the same way as displayEditDiagnosisForm. Here the separator
	/// sits at index 15, after the fifteen letters of "DeleteDiagnosis", and the form posts to
	/// DeleteDiagnosis. The options line offers Create and the return links but no Delete link.
	/// </summary>
	public void displayDeleteDiagnosisForm(Hashtable userHash, 
		ArrayList responseBodyArrayList)
	{
		int userID = (int)userHash["ID"];
		int courseID = (int)userHash["Course"];
		string whichCommand = (string)userHash["Command"];
		int periodLoc = whichCommand.IndexOf(".");
		// start at 16, the 16th char after DeleteDiagnosis
		string incomingModuleID = "" + whichCommand.Substring(16, periodLoc-16);
		int periodLoc2 = whichCommand.IndexOf(".", periodLoc+1);
		string incomingPosition = "" + whichCommand.Substring(periodLoc+1,
				 periodLoc2-(periodLoc+1));
		int periodLoc3 = whichCommand.IndexOf(".", periodLoc2+1);
		string incomingEventID = "" + whichCommand.Substring(periodLoc2+1,
				 periodLoc3-(periodLoc2+1));
		string incomingSyllabusID = "" + whichCommand.Substring(periodLoc3+1);

		BeginHtmlForm("post", true,
				"http://" + c.sMyIPAddress + "/Default.aspx?DeleteDiagnosis",
				responseBodyArrayList);

		string title = "Delete a Diagnosis";
		AppendHtmlHeading(title, true, false, 2,
				 userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

		string text;
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Use the menu to select the diagnosis you want to delete:",
				 true, responseBodyArrayList);

		// The where-clause restricts deletion choices to the same owners who may edit.
		string searchSQL = "(OwnerID = " + userID +
		") or OwnerID in " +
						 "(Select InstructorID from TeamTeaching where CourseID = "
		+ courseID + ") " +
											"or OwnerID in " +
											"(Select InstructorID from Courses where CourseID = "
		+ courseID + ")";
		AppendHtmlDropdownMenuFedFromTable(
				 "DiagnosisID", 1, "Diagnoses", "Diagnosis Menu", "0",
				 "DiagnosisID",
				 searchSQL,
				 "Diagnosis ", "DiagnosisID",
				 ": ", "Title", "", "", "", "", "", "",
				 60,
				 userHash, responseBodyArrayList);

		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "Click the Delete button to delete the diagnosis,",
				 true, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 "or scroll down for other options.",
				 true, responseBodyArrayList);

		AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

		// The following line must go here, after AppendHtmlSubmitButton().
		AppendHtmlField(null, 3, "ModuleID",
				 incomingModuleID, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "Position",
				 incomingPosition, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "EventID",
				 incomingEventID, 0, 0, true, responseBodyArrayList);
		AppendHtmlField(null, 3, "SyllabusID",
				 incomingSyllabusID, 0, 0, true, responseBodyArrayList);

		string htmlModuleID = HttpUtility.HtmlEncode(incomingModuleID);
		string htmlPosition = HttpUtility.HtmlEncode(incomingPosition);
		string htmlEventID = HttpUtility.HtmlEncode(incomingEventID);
		string htmlSyllabusID = HttpUtility.HtmlEncode(incomingSyllabusID);

		text = "<a href=\"http://" + c.sMyIPAddress
		+ "/Default.aspx?CreateDiagnosis>"
		+ htmlModuleID + "." + htmlPosition + "." + htmlEventID
		+ "." + htmlSyllabusID
		+ "\">Create a Diagnosis</a>";

		string theOptions = text;

		// The module return link takes the event, module, syllabus order used on the other pages.
		if (incomingModuleID != null)
		{
			text = theOptions + " | <a href=\"http://" + c.sMyIPAddress
			+ "/Default.aspx?EditModule>"
			+ htmlEventID + "." + htmlModuleID + "." + htmlSyllabusID
			+ "\">Return to the "
			+ GetUpperCaseTypeOfModule(incomingModuleID,
					 userHash, responseBodyArrayList)
			+ "</a>";
		}

		if (incomingSyllabusID != null && incomingSyllabusID.CompareTo("") != 0)
		{
			int temp = Convert.ToInt32(incomingSyllabusID);
			int temp2 = Convert.ToInt32(incomingEventID);
			int iCurrentPosition = WhatSyllabusPositionIsThisEventID(
				 temp, temp2, userHash, responseBodyArrayList);

			// The position steps back by up to two and never goes below zero, the same as on the
			// edit pages.
			if (iCurrentPosition > 0)
				iCurrentPosition--;
			//Don't blindly believe what the next module sez,
			//because it often moves itself.
			if (iCurrentPosition > 0)
				iCurrentPosition--;

			text = text + " | <a href=\"http://" + c.sMyIPAddress
			+ "/Default.aspx?EditSyllabus:" + iCurrentPosition + "\">"
			+ "Return to the Syllabus</a>";
		}



		AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				 text, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
				 c.bCenteringDueToSidebar, responseBodyArrayList);

	}







} // end of class

} // end of namespace
