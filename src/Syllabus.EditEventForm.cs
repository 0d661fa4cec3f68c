/*
 * Builds two instructor pages for a syllabus: an edit form for one stored instructional event, and
 * a keyword search of the syllabus. displayEditEventForm takes the event ID from the user's
 * command and reads that row from the Events table. It turns the numeric event type into a page
 * heading and a post-back address. It then writes the form section by section, and each region
 * chooses its fields from the event type. Every helper appends HTML to the shared
 * responseBodyArrayList in call order, so each Begin/Conclude pair must stay nested in the order
 * it was opened. searchSyllabus checks the posted search fields and passes them in a fixed order
 * to viewSyllabus.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.IO;

namespace Serf
{
	public partial class Syllabus : Utility
	{
		// Method displayEditEventForm is used to display HTML containing a form for
		// the instructor to edit an existing instructional event.
		public void displayEditEventForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{	
			// The unboxing casts expect int values under "ID", "Syllabus" and "Course". A missing
			// key yields null, and the cast then throws before any HTML is written.
			int iUserID = (int)userHash["ID"];
			int iAccountLevel = (int)userHash["Syllabus"];
			// The value under "Course" is used below as the CourseID in the TeamTeaching and
			// Courses subqueries that decide whose modules the replacement menus offer.
			int iOwnerID = (int)userHash["Course"];
			string sUserCommand = (string)userHash["Command"];
			// Everything before the ninth character is dropped, so a command with nine leading
			// characters followed by "42" gives "42". A command shorter than nine characters makes
			// Substring throw.
			string sEventID = sUserCommand.Substring(9);

			// "-1" means there is no existing event to edit, so the request goes to editSyllabus
			// with 0 and this form is not drawn.
			if (sEventID.CompareTo("-1") == 0)
			{
				// Create a new event.
				editSyllabus(0, userHash, responseBodyArrayList);
				return;
			}

			// The event ID is placed into SQL below, so it must be a plain number.
			int iParsedEventID;
			// When parsing fails the method returns having appended nothing. The raw string
			// sEventID, not the parsed number, is what later goes into the links and the hidden
			// EventID field.
			if (!Int32.TryParse(sEventID, out iParsedEventID))
			{
				return;
			}

			// Read the information about the event from the database.
			int iType = 0;
			int iColumns = 0;
			int iFormatting = 0;
			int iGallery = 0;
			string sOwnerHeading = "";
			string sHeading = "";
			string sText = "";
			int iTracking = 0;
			int iWeight = 0;
			int iDeadline = 0;
			// Only the parsed integer is concatenated here, so the SQL text holds nothing but
			// digits and an optional minus sign.
			string sCommand = "Select * from Events where EventID = " + iParsedEventID;
			// A null reader ends the method with nothing appended. The form is neither opened nor
			// closed.
			SqlDataReader events = SubmitSqlExecuteReader(sCommand, true, userHash);
			if (events == null)
			{
				return;
			}
			// Each row read overwrites the same locals, so if more than one row came back, the
			// last one decides the form.
			while(events.Read())
			{
				int iEventID = (int)events["EventID"];
				int iCourseID = (int)events["SyllabusID"];
				int iPosition = (int)events["Position"];
				// The boxed column value must be exactly an Int16 for this cast to succeed. Any
				// other stored type throws InvalidCastException. The result widens to int.
				iType = (Int16)events["Type"];
				// The "as" cast turns a DBNull column into null, which becomes an empty string. A
				// real string is trimmed instead.
				sHeading = events["Heading"] as string;
				if (sHeading == null)
				{
					sHeading = "";
				}
				else
				{
					sHeading = sHeading.Trim();
				}
				// The converted copy fills the Heading text area. The raw trimmed sHeading is
				// reused later only as scratch space for prompt text.
				sOwnerHeading = ConvertHtmlHexCodesToChars(sHeading, false);

				// A NULL Tracking column becomes -1. Only the value 1 checks a box below, so NULL,
				// 0 and -1 all show unchecked.
				if (events["Tracking"].GetType().ToString().Equals("System.DBNull"))
				{
					iTracking = -1;
				}
				else
				{
					iTracking = (Int16)events["Tracking"];
				}
				// Weight and Deadline are cast with no DBNull test, so a NULL in either column
				// throws here.
				iWeight = (int)events["Weight"];
				iDeadline = (int)events["Deadline"];

				iColumns = (Int16)events["Columns"];
				iFormatting = (Int16)events["Formatting"];
				iGallery = (Int16)events["Gallery"];
				// The body text is cleaned the same way as the heading. It may still begin with
				// the "~~file~~" marker that the text sections look for.
				sText = events["Text"] as string;
				if (sText == null)
				{
					sText = "";
				}
				else
				{
					sText = sText.Trim();
				}
				sText = ConvertHtmlHexCodesToChars(sText, false);
			}
			// The reader is closed before any HTML is built, so none of the later helper calls run
			// while it is still open.
			events.Close();
			
			// Assemble the resulting HTML.
			
			string sTableColor2 = (string)userHash["FillColor2"];
			bool bChecked = false;
			
			// The type becomes a string so that every test below is a string comparison. For
			// example, iType 19 gives "19" and matches the examination branch.
			string sEventType = "" + iType;
			string sEventTypeHeading = "";
			// Each type branch appends a Default.aspx query naming the handler that receives the
			// post. A type with no branch keeps just the bare address and an empty heading.
			string sFormAction = "http://" + c.sMyIPAddress;
			string sModuleType = "";
			string sModuleTypeHeading = "";
			// This word fills the weight and deadline prompts. Types 8, 9, 19, 20, 22, 28 and 29
			// replace it, so type 5 still reads "event" there.
			string sModuleTypeUpper = "event";
			
			if (sEventType.CompareTo("1") == 0)
			{
				sEventTypeHeading = "Edit a Class Item";
				sFormAction += "/Default.aspx?editEventItem";
			}
			else if (sEventType.CompareTo("2") == 0)
			{
				sEventTypeHeading = "Edit a Class Title";
				sFormAction += "/Default.aspx?editEventTitle";
			}
			else if (sEventType.CompareTo("3") == 0)
			{
				sEventTypeHeading = "Edit a Generic Item";
				sFormAction += "/Default.aspx?editEventItem";
			}
			else if (sEventType.CompareTo("4") == 0)
			{
				sEventTypeHeading = "Edit a Generic Title";
				sFormAction += "/Default.aspx?editEventTitle";
			}
			else if (sEventType.CompareTo("5") == 0)
			{
				sEventTypeHeading = "Edit a Web Portfolio Assignment";
				sFormAction += "/Default.aspx?editEventAssignment";
			}
			else if (sEventType.CompareTo("6") == 0)
			{
				sEventTypeHeading = "Edit a Preamble Item";
				sFormAction += "/Default.aspx?editEventItem";
			}
			else if (sEventType.CompareTo("7") == 0)
			{
				sEventTypeHeading = "Edit a Preamble Title";
				sFormAction += "/Default.aspx?editEventTitle";
			}
			else if (sEventType.CompareTo("8") == 0)
			{
				sEventTypeHeading = "Edit an Observational Assignment";
				sFormAction += "/Default.aspx?editEventAssignment";
				sModuleTypeUpper = "assignment";
			}
			else if (sEventType.CompareTo("9") == 0)
			{
				sEventTypeHeading = "Edit a Web Query Assignment";
				sFormAction += "/Default.aspx?editEventAssignment";
				sModuleTypeUpper = "assignment";
			}
			else if (sEventType.CompareTo("10") == 0)
			{
				sEventTypeHeading = "Edit a Multimedia Graphic";
				sFormAction += "/Default.aspx?editEventMultimedia";
			}
			else if (sEventType.CompareTo("11") == 0)
			{
				sEventTypeHeading = "Edit a Multimedia Movie";
				sFormAction += "/Default.aspx?editEventMultimedia";
			}
			else if (sEventType.CompareTo("12") == 0)
			{
				sEventTypeHeading = "Edit a Multimedia Sound";
				sFormAction += "/Default.aspx?editEventMultimedia";
			}
			else if (sEventType.CompareTo("21") == 0)
			{
				sEventTypeHeading = "Edit a Multimedia Web site";
				sFormAction += "/Default.aspx?editEventMultimedia";
			}
			else if (sEventType.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0)
			{
				sEventTypeHeading = "Edit an Include Filename";
				sFormAction += "/Default.aspx?editEventItem";
			}
			else if (sEventType.CompareTo("19") == 0)
			{
				sEventTypeHeading = "Edit an Examination";
				sFormAction += "/Default.aspx?editEventExam";
				// sModuleType completes the prompt sentences in the module section.
				// sModuleTypeHeading is passed to the replacement drop-down menu.
				sModuleType = "examination";
				sModuleTypeHeading = "Examinations";
				sModuleTypeUpper = "exam";
			}
			else if (sEventType.CompareTo("20") == 0)
			{
				sEventTypeHeading = "Edit an Strand of Instruction";
				sFormAction += "/Default.aspx?editEventStrand";
				sModuleType = "strand of instruction";
				sModuleTypeHeading = "Strands of instruction";
				sModuleTypeUpper = "item";
			}
			else if (sEventType.CompareTo("22") == 0)
			{
				sEventTypeHeading = "Edit an Submit File Assignment";
				sFormAction += "/Default.aspx?editEventAssignment";
				sModuleTypeUpper = "assignment";
			}
			else if (sEventType.CompareTo("28") == 0)
			{
				sEventTypeHeading = "Edit a Survey";
				sFormAction += "/Default.aspx?editEventSurvey";
				sModuleType = "survey";
				sModuleTypeHeading = "Surveys";
				sModuleTypeUpper = "item";
			}
			else if (sEventType.CompareTo("29") == 0)
			{
				sEventTypeHeading = "Edit a Self-assessment";
				sFormAction += "/Default.aspx?editEventDiagnostic";
				sModuleType = "self-assessment";
				sModuleTypeHeading = "Self-assessments";
				sModuleTypeUpper = "item";
			}
			
			// This opens the outer form and the field frame inside it. Both are concluded in
			// reverse order just before the options footer at the end.
			BeginHtmlForm("post", true, sFormAction, responseBodyArrayList);
			AppendHtmlHeading(sEventTypeHeading, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			
#region Heading

			// Types 19, 20, 28 and 29 are left out of this test. Their Heading column holds a
			// module ID, not index text, so they get no free-text heading field.
			if (sEventType.CompareTo("1") == 0 ||
				sEventType.CompareTo("2") == 0 ||
				sEventType.CompareTo("3") == 0 ||
				sEventType.CompareTo("4") == 0 ||
				sEventType.CompareTo("5") == 0 ||
				sEventType.CompareTo("6") == 0 ||
				sEventType.CompareTo("7") == 0 ||
				sEventType.CompareTo("8") == 0 ||
				sEventType.CompareTo("9") == 0 ||
				sEventType.CompareTo("22") == 0 ||
				sEventType.CompareTo("10") == 0 ||
				sEventType.CompareTo("11") == 0 ||
				sEventType.CompareTo("12") == 0 ||
				sEventType.CompareTo("21") == 0 ||
				sEventType.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0)
			{
				// If the event type is something that conveys a heading, let the user
				// allocate that heading that appears in the index display.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Enter the heading, or title, that will identify this event in the index:",
					true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Leave this field blank if you do not want the event to appear in the index.",
					true, responseBodyArrayList);
				// The text area posts as "Heading" and starts filled with the converted heading
				// read from the row.
				AppendHtmlTextArea("Heading", 2, 30, sOwnerHeading, true, false,
					userHash, responseBodyArrayList);
			}

			// These locals are declared once and shared by the module menus and the weight and
			// deadline loops below.
			string sWhere = "";
			int iWeightLoop;
			int iDeadlineLoop;
			string sBaseID;
			string sDisplay;
			bool bSelected;
			// Examinations, strands, surveys and self-assessments launch a separate module, so
			// this section shows that module's title and offers to swap it.
			if (sEventType.CompareTo("19") == 0 ||
				sEventType.CompareTo("20") == 0 ||
				sEventType.CompareTo("28") == 0 ||
				sEventType.CompareTo("29") == 0)
			{
				sText = sOwnerHeading; // a module event's Heading holds the ModuleID it launches
				// From this point sHeading is only scratch text for prompts. The original heading
				// survives in sOwnerHeading.
				sHeading = "The title of the " + sModuleType +
					" currently on your syllabus is:";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);

				// The module ID now in sText is passed to GetModuleTitle to get the title shown in
				// the boxed table below.
				if (sEventType.CompareTo("19") == 0)
				{
					sHeading = GetModuleTitle(sText, userHash, responseBodyArrayList);
				}
				else if (sEventType.CompareTo("20") == 0)
				{
					sHeading = GetModuleTitle(sText, userHash, responseBodyArrayList);
				}
				else if (sEventType.CompareTo("28") == 0)
				{
					sHeading = GetModuleTitle(sText, userHash, responseBodyArrayList);
				}
				else if (sEventType.CompareTo("29") == 0)
				{
					sHeading = GetModuleTitle(sText, userHash, responseBodyArrayList);
				}
				else
				{
					sHeading = GetItemTitle(sText, userHash, responseBodyArrayList);
				}
				// A one-row table with a white background frames the module title so it stands
				// apart from the prompts.
				BeginHtmlSizedTable(true, 1, 0, 4, 0, "", "ffffff", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				if (sEventType.CompareTo("19") == 0)
				{
					// The link packs the event ID, the module ID and the account level, separated
					// by dots. For example, event "42", module "7" and level 3 give
					// "?EditModule>42.7.3".
					sHeading = "You may <a href=\"http://" + c.sMyIPAddress +
					"/Default.aspx?EditModule>" + sEventID + "." +
					sText + "." + iAccountLevel + "\">edit this exam</a> " +
					"with the examination editor.";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading,
						true, responseBodyArrayList);
					AppendHtmlBreak(responseBodyArrayList);
				}
				else if (sEventType.CompareTo("20") == 0)
				{
					sHeading = "You may <a href=\"http://" + c.sMyIPAddress +
					"/Default.aspx?EditModule>" + sEventID + "." +
					sText + "." + iAccountLevel + "\">edit this strand</a> " +
					"with the strand editor.";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading,
						true, responseBodyArrayList);
					AppendHtmlBreak(responseBodyArrayList);
				}
				else if (sEventType.CompareTo("28") == 0)
				{
					sHeading = "You may <a href=\"http://" + c.sMyIPAddress +
					"/Default.aspx?EditModule>" + sEventID + "." +
					sText + "." + iAccountLevel + "\">edit this survey</a> " +
					"with the survey editor.";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading,
						true, responseBodyArrayList);
					AppendHtmlBreak(responseBodyArrayList);
				}
				else if (sEventType.CompareTo("29") == 0)
				{
					sHeading = "You may <a href=\"http://" + c.sMyIPAddress +
					"/Default.aspx?EditModule>" + sEventID + "." +
					sText + "." + iAccountLevel + "\">edit this assessment</a> " +
					"with the self-assessment editor.";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading,
						true, responseBodyArrayList);
					AppendHtmlBreak(responseBodyArrayList);
				}
				// The module types share this prompt. Only the menu below differs between them.
				sHeading = "If you want to replace this with a different " +
					sModuleType + ", use the following menu.";
				sWhere = "";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);
				if (sEventType.CompareTo("19") == 0)
				{
					// Only exam modules (ModuleType 1) are listed. They must be owned by the
					// current user, by a team-teaching instructor of this course, or by the
					// course's own instructor.
					sWhere = "(ModuleType = 1) and ((OwnerID = " + iUserID +
						") or OwnerID in (Select InstructorID from TeamTeaching where " +
						"CourseID = " + iOwnerID + ") or OwnerID in (Select InstructorID from " +
						"Courses where CourseID = " + iOwnerID + "))";
					// The menu posts a ModuleID chosen from ModuleIndex rows that match sWhere,
					// and it is labelled with sModuleTypeHeading.
					AppendHtmlDropdownMenuFedFromTable("ModuleID", 1, "ModuleIndex", sModuleTypeHeading,
						"0", "ModuleID", sWhere, "Exam ", "ModuleID", ": ", "Title",
						"", "", "", "", "", "", 60,
						userHash, responseBodyArrayList);
				}
				else if (sEventType.CompareTo("20") == 0)
				{
					// This is the same ownership filter with ModuleType 2, which limits the menu
					// to strands of instruction.
					sWhere = "(ModuleType = 2) and ((OwnerID = " + iUserID +
						") or OwnerID in (Select InstructorID from TeamTeaching where " +
						"CourseID = " + iOwnerID + ") or OwnerID in (Select InstructorID from " +
						"Courses where CourseID = " + iOwnerID + "))";
					AppendHtmlDropdownMenuFedFromTable("ModuleID", 1, "ModuleIndex", sModuleTypeHeading,
						"0", "ModuleID", sWhere, "Strand ", "ModuleID", ": ", "Title",
						"", "", "", "", "", "", 60,
						userHash, responseBodyArrayList);
				}
				else if (sEventType.CompareTo("28") == 0)
				{
					// ModuleType 3 limits the menu to surveys. The ownership filter is the same as
					// for exams.
					sWhere = "(ModuleType = 3) and ((OwnerID = " + iUserID +
						") or OwnerID in (Select InstructorID from TeamTeaching where " +
						"CourseID = " + iOwnerID + ") or OwnerID in (Select InstructorID from " +
						"Courses where CourseID = " + iOwnerID + "))";
					AppendHtmlDropdownMenuFedFromTable("ModuleID", 1, "ModuleIndex", sModuleTypeHeading,
						"0", "ModuleID", sWhere, "Survey ", "ModuleID", ": ", "Title",
						"", "", "", "", "", "", 60,
						userHash, responseBodyArrayList);
				}
				else if (sEventType.CompareTo("29") == 0)
				{
					// ModuleType 4 limits the menu to self-assessments. The ownership filter is
					// the same as for exams.
					sWhere = "(ModuleType = 4) and ((OwnerID = " + iUserID +
						") or OwnerID in (Select InstructorID from TeamTeaching where " +
						"CourseID = " + iOwnerID + ") or OwnerID in (Select InstructorID from " +
						"Courses where CourseID = " + iOwnerID + "))";
					AppendHtmlDropdownMenuFedFromTable("ModuleID", 1, "ModuleIndex", sModuleTypeHeading,
						"0", "ModuleID", sWhere, "Self-assessment ", "ModuleID", ": ", "Title",
						"", "", "", "", "", "", 60,
						userHash, responseBodyArrayList);
				}
				else
				{
					// This branch filters the ItemIndex table by Category instead of ModuleType.
					// It still uses the same three ways of owning an entry.
					sWhere = "Category = " + sEventType +
					" and ((OwnerID = " + iUserID +
					") or OwnerID in (Select InstructorID from TeamTeaching where " +
					"CourseID = " + iOwnerID + ") or OwnerID in (Select InstructorID from " +
					"Courses where CourseID = " + iOwnerID + "))";
					AppendHtmlDropdownMenuFedFromTable("ItemID", 1, "ItemIndex", sModuleTypeHeading,
						"0", "ItemID", sWhere, "Item ", "ItemID", ": ", "Title",
						"", "", "", "", "", "", 60,
						userHash, responseBodyArrayList);
				}
				// The spacer separates the module block from whatever section follows.
				AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
			}
			
#endregion

#region Text
			
			// Text-bearing types get a free-text body with a format choice: class, generic and
			// preamble items, plus the portfolio, observational, web query and submit-file
			// assignments.
			if (sEventType.CompareTo("1") == 0 || 
				sEventType.CompareTo("3") == 0 ||
				sEventType.CompareTo("5") == 0 || 
				sEventType.CompareTo("6") == 0 || 
				sEventType.CompareTo("8") == 0 || 
				sEventType.CompareTo("22") == 0 || 
				sEventType.CompareTo("9") == 0)
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Enter the block of text that will appear on screen to provide",
					true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"the content for this event.  The text may contain HTML tags.",
					true, responseBodyArrayList);
				// The marker is eight characters long, so Substring(8) passes only the remainder
				// to GetSegmentsFromLongStringIntoString. The text it returns is converted again
				// before it is shown.
				if (sText.StartsWith("~~file~~"))
				{
					// This event is longer than 30,000 characters.  The real text is in a file.
					sText = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(
						sText.Substring(8), false, userHash, responseBodyArrayList), false);
				}
				// The text area posts as "Text". Its contents are the full body, whether that came
				// from the row or from the long-string segments.
				AppendHtmlTextArea("Text", 5, 70, sText, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"In what format do you want this content to flow onto the screen?",
					true, responseBodyArrayList);
				// Only the radio whose value equals iFormatting starts checked. A stored value
				// outside 1 to 3, such as 0, leaves all three unchecked.
				BeginHtmlSizedTable(true, 0, 0, 1, 0, "", sTableColor2, responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				bChecked = false;
				if (iFormatting == 1)
				{
					bChecked = true;
				}
				AppendHtmlRadioButton("Format", "1", bChecked, "Plain text (preserves carriage returns)",
					responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				bChecked = false;
				if (iFormatting == 2)
				{
					bChecked = true;
				}
				AppendHtmlRadioButton("Format", "2", bChecked, "Preformatted (preserves all formatting)",
					responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				bChecked = false;
				if (iFormatting == 3)
				{
					bChecked = true;
				}
				AppendHtmlRadioButton("Format", "3", bChecked, "HTML (ignores carriage returns)",
					responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
			}

#endregion

#region Hypertext

			// The text is split around its first anchor tag. For example, 'See <a href="m.mp4">the
			// clip</a> now' gives the prefix "See ", the hypertext "the clip", the suffix " now"
			// and the link "m.mp4".
			if (sEventType.CompareTo("10") == 0 || 
				sEventType.CompareTo("11") == 0 || 
				sEventType.CompareTo("12") == 0 || 
				sEventType.CompareTo("21") == 0)
			{
				// This is a Multimedia event so divide the text into three hypertext
				// components.
				if (sText.StartsWith("~~file~~"))
				{
					// This is longer than 30,000 characters.  The real text is in a file.
					sText = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(
						sText.Substring(8), false, userHash, responseBodyArrayList), false);
				}
				// All four parts start empty. A text with no "<a" leaves every one of them empty,
				// so none of the stored text appears in the fields.
				string sPrefix = "";
				string sHypertext = "";
				string sSuffix = "";
				string sLink = "";
				int atHref = 0;
				int startQuoteHref = 0;
				int secondQuoteHref = 0;
				int shutTagBegin = 0;
				int shutTagEnd = 0;
				int suffixBegin = 0;
				// The search is case-sensitive, so an uppercase "<A" tag is not found.
				atHref = sText.IndexOf("<a");
				if (atHref != -1)
				{
					// This is an HREF.  Get its components
					startQuoteHref = sText.IndexOf("href=\"", atHref + 1);
					if (startQuoteHref != -1)
					{
						secondQuoteHref = sText.IndexOf("\"", startQuoteHref + 6);
					}
				}
				// secondQuoteHref stays 0 when no href was found, and it is -1 when the closing
				// quote is missing. Either way the "> 0" test skips the rest of the parse.
				if (secondQuoteHref > 0)
				{
					// The other components are easier to get, as they are static length.
					shutTagBegin = sText.IndexOf(">", secondQuoteHref + 1);
					if (shutTagBegin != -1)
					{
						shutTagEnd = sText.IndexOf("</a>", shutTagBegin + 1);
					}
				}
				if (shutTagEnd > 0)
				{
					// Adding 4 steps past the four characters of "</a>", so the suffix starts just
					// after the closing tag.
					suffixBegin = shutTagEnd + 4;
				}
				// A text that begins with the anchor (atHref 0) gets an empty prefix, which is the
				// same result as having no anchor at all.
				if (atHref > 0)
				{
					sPrefix = "" + sText.Substring(0, atHref);
				}
				if ((shutTagBegin != -1) && (shutTagEnd > 0))
				{
					// The length shutTagEnd - (shutTagBegin + 1) keeps only the characters between
					// ">" and "</a>".
					sHypertext = "" + sText.Substring(shutTagBegin + 1, shutTagEnd - (shutTagBegin + 1));
				}
				if (suffixBegin > 0)
				{
					sSuffix = "" + sText.Substring(suffixBegin);
				}
				if ((startQuoteHref != -1) && (secondQuoteHref > 0))
				{
					// The URL is the run between the opening and closing quotes of href. The 6
					// again skips href=".
					sLink = "" + sText.Substring(startQuoteHref + 6, secondQuoteHref - (startQuoteHref + 6));
				}
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Enter the block of text that will introduce this event, up to but not including",
					true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"the words that will serve as the hypertext trigger that will launch it:",
					true, responseBodyArrayList);
				// The four parts post as separate fields named Prefix, Hypertext, Suffix and Link,
				// instead of as one Text field.
				AppendHtmlTextArea("Prefix", 5, 70, sPrefix, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Enter the words the user will click to trigger this multimedia event:",
					true, responseBodyArrayList);
				AppendHtmlTextArea("Hypertext", 2, 50, sHypertext, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Enter the rest of the text that comes after the hyperwords in this event:",
					true, responseBodyArrayList);
				AppendHtmlTextArea("Suffix", 5, 70, sSuffix, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Enter the URL (Web address) of the multimedia event the hypertext will trigger:",
					true, responseBodyArrayList);
				AppendHtmlTextArea("Link", 2, 50, sLink, true, false, userHash, responseBodyArrayList);
			}

#endregion

#region Include File

			// An include item keeps only the remote file's URL in its Text column, so that URL is
			// shown for editing.
			if (sEventType.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0)
			{
				// This item is an INCLUDE item loading a page of HTML from an external file on
				// a different Web site.  The edit form should prompt the instructor for the URL
				// of the remote file.
				if (sText.StartsWith("~~file~~"))
				{
					// This is longer than 30,000 characters.  The real text is in a file.
					sText = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(
						sText.Substring(8), false, userHash, responseBodyArrayList), false);
				}
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Enter the URL of the file to be included.",
					true, responseBodyArrayList);
				AppendHtmlTextArea("Text", 2, 70, sText, true, false, userHash, responseBodyArrayList);
				// Format is always posted as "3" for this type. That value is the one the radio
				// list above labels as HTML.
				AppendHtmlField(null, 3, "Format", "3", 0, 0, false, responseBodyArrayList);
			}

#endregion

#region Columns

			// These types let the instructor choose between a title column and a full-screen
			// display.
			if (sEventType.CompareTo("1") == 0 || 
				sEventType.CompareTo("3") == 0 ||
				sEventType.CompareTo("5") == 0 || 
				sEventType.CompareTo("6") == 0 || 
				sEventType.CompareTo("8") == 0 || 
				sEventType.CompareTo("9") == 0 || 
				sEventType.CompareTo("22") == 0 || 
				sEventType.CompareTo("10") == 0 || 
				sEventType.CompareTo("11") == 0 || 
				sEventType.CompareTo("12") == 0 || 
				sEventType.CompareTo("21") == 0 || 
				sEventType.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0 || 
				sEventType.CompareTo("13") == 0 || 
				sEventType.CompareTo("14") == 0 || 
				sEventType.CompareTo("15") == 0 || 
				sEventType.CompareTo("16") == 0 || 
				sEventType.CompareTo("17") == 0 || 
				sEventType.CompareTo("23") == 0 || 
				sEventType.CompareTo("18") == 0 || 
				sEventType.CompareTo("19") == 0 || 
				sEventType.CompareTo("20") == 0 ||
				sEventType.CompareTo("28") == 0 ||
				sEventType.CompareTo("31") == 0 ||
				sEventType.CompareTo("32") == 0 ||
				sEventType.CompareTo("33") == 0 ||
				sEventType.CompareTo(c.ITEM_DATABASE_VIEWER.ToString()) == 0 ||
				sEventType.CompareTo(c.ITEM_SEARCH_FORM.ToString()) == 0 ||
				sEventType.CompareTo(c.ITEM_LOGON_FORM.ToString()) == 0 ||
				sEventType.CompareTo(c.ITEM_LOGOUT_FORM.ToString()) == 0 ||
				sEventType.CompareTo("29") == 0)
			{
				// For the above missions, the instructor may elect to begin the item display with
				// a column on the left or just the entire screen.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Do you want the title to appear in the left column alongside this item,",
					true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"or would you like this item to fill the screen with no column on the left?",
					true, responseBodyArrayList);
				bChecked = false;
				// Any stored value below 2, including 0 and -1, defaults to the title-column
				// choice. A value above 2 leaves both radios unchecked.
				if (iColumns < 2)
				{
					bChecked = true;
				}
				AppendHtmlRadioButton("Columns", "1", bChecked,
					"Display the Title Column", responseBodyArrayList);
				bChecked = false;
				if (iColumns == 2)
				{
					bChecked = true;
				}
				AppendHtmlRadioButton("Columns", "2", bChecked,
					"Fill the Screen", responseBodyArrayList);
			}
			else if (sEventType.CompareTo("24") == 0 ||
				sEventType.CompareTo("25") == 0 ||
				sEventType.CompareTo("26") == 0 ||
				sEventType.CompareTo("27") == 0 ||
				sEventType.CompareTo(c.ITEM_LEFT_SIDEBAR.ToString()) == 0 ||
				sEventType.CompareTo(c.ITEM_RIGHT_SIDEBAR.ToString()) == 0 ||
				sEventType.CompareTo("30") == 0)
			{
				// These options are constrained to filling the screen.  Don't allow
				// any other selection.
				AppendHtmlField(null, 3, "Columns", "2", 0, 0, false, responseBodyArrayList);
			}

#endregion

#region Tracking

			// A checked box posts Trackbox=Yes. An unchecked box posts no Trackbox value at all.
			if (sEventType.CompareTo("1") == 0 ||
				sEventType.CompareTo("3") == 0 ||
				sEventType.CompareTo("6") == 0 ||
				sEventType.CompareTo("8") == 0 ||
				sEventType.CompareTo("10") == 0 ||
				sEventType.CompareTo("11") == 0 ||
				sEventType.CompareTo("12") == 0 ||
				sEventType.CompareTo("21") == 0 ||
				sEventType.CompareTo(c.ITEM_INCLUDE_FILE.ToString()) == 0 ||
				sEventType.CompareTo("20") == 0)
			{
				// Multimedia assignments and plain text functions provide the option to
				// track progress or not.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Check the tracking box if you want students to log their progress on this event.",
					true, responseBodyArrayList);
				if (iTracking == 1)
				{
					AppendHtmlCheckbox("Trackbox", "Yes", true, "Tracking", false, responseBodyArrayList);
				}
				else
				{
					AppendHtmlCheckbox("Trackbox", "Yes", false, "Tracking", false, responseBodyArrayList);
				}
			}
			else if (sEventType.CompareTo("9") == 0)
			{
				// Web query assignments (type 9) always post Trackbox=No, so tracking cannot be
				// turned on for them.
				AppendHtmlField(null, 3, "Trackbox", "No", 0, 0, false, responseBodyArrayList);
			}
			else if (sEventType.CompareTo("5") == 0 ||
				sEventType.CompareTo("22") == 0)
			{
				// Web portfolios can optionally restrict the web portfolio to only a text area
				// and ignore any URL entries.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Do you want a text box to appear on screen along with the Web portfolio answer field?",
					true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"Check this option if you want to require the student to write something",
					true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"such as an explanation or a commentary regarding this assignment.",
					true, responseBodyArrayList);
				if (iTracking == 1)
				{
					AppendHtmlCheckbox("Trackbox", "Yes", true, "Provide a text box", false, responseBodyArrayList);
				}
				else
				{
					AppendHtmlCheckbox("Trackbox", "Yes", false, "Provide a text box", false, responseBodyArrayList);
				}
			}
#endregion

#region Gallery

			// Only the option whose value equals iGallery is selected. A stored value outside 0 to
			// 8 selects none, and the browser then shows the first option.
			if (sEventType.CompareTo("5") == 0 ||
				sEventType.CompareTo("9") == 0 ||
				sEventType.CompareTo("22") == 0)
			{
				// Web portfolios and Web query assignments can be displayed in galleries.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"If you want students to be able to view each other's work on this assignment,",
					true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
					"use the following menu to select the appropriate gallery option.",
					true, responseBodyArrayList);
				// The nine options below must sit between this call and ConcludeHtmlDropdownMenu,
				// or the select element is left open.
				BeginHtmlDropdownMenu("Gallery", 1, responseBodyArrayList);
				bChecked = false;
				if (iGallery == 0)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("0", "Do not put this in the gallery", bChecked,
					responseBodyArrayList);
				bChecked = false;
				if (iGallery == 1)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("1", "Galleried student names and submissions", bChecked,
					responseBodyArrayList);
				bChecked = false;
				if (iGallery == 2)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("2", "Galleried named submissions and feedbacks", bChecked,
					responseBodyArrayList);
				bChecked = false;
				if (iGallery == 3)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("3", "Galleried named submissions and grades", bChecked,
					responseBodyArrayList);
				bChecked = false;
				if (iGallery == 4)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("4", "Galleried named submissions, grades, and feedbacks", bChecked,
					responseBodyArrayList);
				bChecked = false;
				if (iGallery == 5)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("5", "Galleried anonymous submissions", bChecked,
					responseBodyArrayList);
				bChecked = false;
				if (iGallery == 6)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("6", "Galleried anonymous submissions and feedbacks", bChecked,
					responseBodyArrayList);
				bChecked = false;
				if (iGallery == 7)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("7", "Galleried anonymous submissions and grades", bChecked,
					responseBodyArrayList);
				bChecked = false;
				if (iGallery == 8)
				{
					bChecked = true;
				}
				AppendHtmlDropdownMenu("8", "Galleried anonymous submissions, grades and feedbacks", bChecked,
					responseBodyArrayList);
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
			}
			else if (sEventType.CompareTo("8") == 0)
			{
				// Observational assignments (type 8) always post Gallery 0, which keeps them out
				// of any gallery.
				AppendHtmlField(null, 3, "Gallery", "0", 0, 0, false, responseBodyArrayList);
			}
#endregion

#region Weight

			// These graded types get weight and deadline menus. sModuleTypeUpper fills the prompt
			// wording.
			if (sEventType.CompareTo("5") == 0 ||
				sEventType.CompareTo("8") == 0 ||
				sEventType.CompareTo("9") == 0 ||
				sEventType.CompareTo("22") == 0 ||
				sEventType.CompareTo("19") == 0 ||
				sEventType.CompareTo("20") == 0)
			{
				// Graded events can carry a relative weight and a deadline.
				sHeading = "If this " + sModuleTypeUpper + " counts toward the " +
					"student's grade in the course, specify the relative weight.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);
				sHeading = "If this " + sModuleTypeUpper + " has a deadline, specify how " +
					"many days the student has to complete it.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Weight:", false, responseBodyArrayList);
				BeginHtmlDropdownMenu("Weight", 1, responseBodyArrayList);
				iWeightLoop = 0;
				// The loop writes 1001 options, 0 to 1000, and shows 0 as "None". A stored weight
				// above 1000 matches no option.
				while (iWeightLoop <= 1000)
				{
					sBaseID = "" + iWeightLoop;
					sDisplay = sBaseID;
					if (iWeightLoop == 0)
					{
						sDisplay = "None";
					}
					bSelected = false;
					if (iWeight == iWeightLoop)
					{
						bSelected = true;
					}
					AppendHtmlDropdownMenu(sBaseID, sDisplay, bSelected, responseBodyArrayList);
					iWeightLoop++;
				}
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;Days Allowed:",
					false, responseBodyArrayList);
				BeginHtmlDropdownMenu("Days", 1, responseBodyArrayList);
				iDeadlineLoop = 0;
				// The loop writes 366 options, 0 to 365, and shows 0 as "No Limit". The selected
				// option is the one equal to the stored Deadline.
				while (iDeadlineLoop <= 365)
				{
					sBaseID = "" + iDeadlineLoop;
					sDisplay = sBaseID;
					if (iDeadlineLoop == 0)
					{
						sDisplay = "No Limit";
					}
					bSelected = false;
					if (iDeadline == iDeadlineLoop)
					{
						bSelected = true;
					}
					AppendHtmlDropdownMenu(sBaseID, sDisplay, bSelected, responseBodyArrayList);
					iDeadlineLoop++;
				}
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
			}
			else if (sEventType.CompareTo("28") == 0 ||
				sEventType.CompareTo("29") == 0)
			{
				// Surveys and self-assessments always have zero weight and a deadline of
				// whenever the student is available.  Don't allow the instructor to select
				// any other option for these classes of event.
				AppendHtmlField(null, 3, "Weight", "0", 0, 0, false, responseBodyArrayList);
				AppendHtmlField(null, 3, "Days", "0", 0, 0, false, responseBodyArrayList);
			}
#endregion

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				"Click the Edit button to record this item, or scroll down for other options.",
				true, responseBodyArrayList);
			AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);
			// The posted EventID is the text that TryParse accepted, so it can still carry the
			// surrounding whitespace or sign that TryParse allows.
			AppendHtmlField("", 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);
			// The numeric type travels with the post, so the receiving handler knows which fields
			// this form contained.
			AppendHtmlField("", 3, "Category", sEventType, 0, 0, true,
				responseBodyArrayList);
			// The frame is closed before the form, mirroring the order in which they were opened.
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			// The options menu is appended after the form has closed, so it is not submitted with
			// the edit.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar,
				responseBodyArrayList);
		}

		// Method searchSyllabus is used to search the course syllabus for a keyword.
		// It checks that a category and at least one keyword were given, and then
		// displays the syllabus in search mode with the keyword criteria.
		public void searchSyllabus(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The HttpRequest indexer looks through the query string, form fields, cookies and
			// server variables, and returns null for a missing name.
			HttpRequest thisRequest = (HttpRequest)userHash["HttpRequest"];
			string sCategory = thisRequest["Category"];
			string sKeyword = thisRequest["Keyword"];
			string sAnd1 = thisRequest["And1"];
			string sAnd2 = thisRequest["And2"];
			string sAnd3 = thisRequest["And3"];
			string sNot1 = thisRequest["Not1"];
			string sNot2 = thisRequest["Not2"];
			string sNot3 = thisRequest["Not3"];

			// A missing or empty Category stops the search with a feedback message. Nothing is
			// passed to viewSyllabus.
			if ((sCategory == null) || (sCategory.ToString().CompareTo("") == 0))
			{
				AppendHtmlTotalFeedbackMessage("Search Not Conducted", "The search " +
					"was not conducted because no category was specified.", "", "", "",
					userHash, responseBodyArrayList);
				return;
			}
			
			// The search is refused only when Keyword, And1, And2 and And3 are all null or empty.
			// The Not terms alone do not count. For example, an empty Keyword with And2 = "cell"
			// still searches.
			if (sKeyword == null || sKeyword.CompareTo("") == 0)
			{
				if (sAnd1 == null || sAnd1.CompareTo("") == 0)
				{
					if (sAnd2 == null || sAnd2.CompareTo("") == 0)
					{
						if (sAnd3 == null || sAnd3.CompareTo("") == 0)
						{
							AppendHtmlTotalFeedbackMessage("Search Not Conducted", "The " +
								"search was not conducted because no keyword was entered.",
								"", "", "", userHash, responseBodyArrayList);
							return;
						}
					}
				}
			}

			// The order of the list is fixed: category, keyword, three And terms, three Not terms.
			// Null entries are kept in their positions so the indexes stay the same.
			ArrayList alKeywordSegments = new ArrayList();
			alKeywordSegments.Add(sCategory);
			alKeywordSegments.Add(sKeyword);
			alKeywordSegments.Add(sAnd1);
			alKeywordSegments.Add(sAnd2);
			alKeywordSegments.Add(sAnd3);
			alKeywordSegments.Add(sNot1);
			alKeywordSegments.Add(sNot2);
			alKeywordSegments.Add(sNot3);
			viewSyllabus(7, 0, alKeywordSegments, userHash, responseBodyArrayList);
			// Clear runs only after viewSyllabus has returned, so that call sees all eight
			// entries.
			alKeywordSegments.Clear();
		}
	}
}
