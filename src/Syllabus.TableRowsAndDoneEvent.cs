/*
 * Builds HTML pieces of the syllabus pages and appends them to the response list, and handles the
 * commands that mark a syllabus item done or not done and that show an assignment's gallery of
 * classmates' submissions. The row builders open and close nested tables and cells in paired
 * order, so each call leaves its markup balanced. doneEvent and undoEvent read the user's newest
 * Records row for an event, delete the rows whose Retry is not 1, and write a replacement row.
 * undoEvent writes that row only when there is something to keep, and both then redisplay the
 * syllabus through viewSyllabus. Session values such as Command, Syllabus, Course and ID come from
 * userHash. getDateEventIsScheduled works from syllabus and calendar arrays held in the
 * HttpContext cache, loading them first when they are absent.
 */
namespace Serf
{
    using System;
    using System.Web;
    using System.Data.SqlClient;
	using System.Collections;

	public partial class Syllabus : Utility
	{
		/// <summary>
		/// Emits one outer row with two cells. The first holds the left icon; the second holds a
		/// nested borderless table whose single row places the text and the right icon side by
		/// side.
		/// </summary>
		public void appendSyllabusIconTextTableRowWithRightJustifiedButton(Hashtable userHash, ArrayList responseBodyArrayList, string sSerfWebDirectory, string sIcon, string sIconLink, string sAltTextKey, string sText, string sRightIcon, string sRightIconLink, string sRightAltTextKey, string sBGColor)
		{
			BeginHtmlTableRow(responseBodyArrayList);

			// The icon cell width is passed already wrapped in double quotes, here as 10%.
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"" + "10%" + "\"", sBGColor);
			string sTempIcon = "";
			// A null link leaves the image bare. The opening anchor here and the closing one after
			// the image use the same test, so they stay paired.
			if (sIconLink != null)
			{
				sTempIcon = sTempIcon + "<a href=" + "\"" + sIconLink + "\"" + ">";

			}
			sTempIcon = sTempIcon + "<img src=" + "\"";
			// Icon paths not starting with http are treated as relative and prefixed with the web
			// directory. A null icon concatenates as nothing, which leaves an empty src.
			if (sIcon != null && sIcon.StartsWith("http") == false)
			{
				sTempIcon = sTempIcon + sSerfWebDirectory;
			}
			sTempIcon = sTempIcon + sIcon;
			sTempIcon = sTempIcon + "\"" + " border=" + "0";
			// The alt text is added before the closing bracket so that it lands inside the img
			// element.
			sTempIcon = AppendAltTextTag(sTempIcon, sAltTextKey, userHash);
			sTempIcon = sTempIcon + ">";
			if (sIconLink != null)
			{
				sTempIcon = sTempIcon + "</a>";
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempIcon, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			
			// This cell has no width of its own and wraps a nested table, which keeps the text and
			// the right icon in one row.
			BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", sBGColor);
			BeginHtmlSizedTable(false, 0, 0, 0, 0, "", "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", sBGColor);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", sBGColor);
			string sTempIcon2 = "";
			if (sRightIconLink != null)
			{
				sTempIcon2 = sTempIcon2 + "<a href=" + "\"" + sRightIconLink + "\"" + ">";

			}
			sTempIcon2 = sTempIcon2 + "<img src=" + "\"";
			// The right icon follows the same relative-path and link rules as the left one.
			if (sRightIcon != null && sRightIcon.StartsWith("http") == false)
			{
				sTempIcon2 = sTempIcon2 + sSerfWebDirectory;
			}
			sTempIcon2 = sTempIcon2 + sRightIcon;
			sTempIcon2 = sTempIcon2 + "\"" + " border=" + "0";
			sTempIcon2 = AppendAltTextTag(sTempIcon2, sRightAltTextKey, userHash);
			sTempIcon2 = sTempIcon2 + ">";
			if (sRightIconLink != null)
			{
				sTempIcon2 = sTempIcon2 + "</a>";
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempIcon2, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			// Closing runs in reverse of opening: nested row, nested table, then the outer cell
			// and outer row. Reordering these calls leaves unbalanced HTML.
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);


			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
		}
		/// <summary>
		/// Emits a complete one-row table whose total width is iIndexWidth. It has a 30-wide icon
		/// cell and a text cell 40 narrower than the table; for example, 600 gives a text cell of
		/// 560.
		/// </summary>
		public void appendSyllabusIndexTableRow(Hashtable userHash, ArrayList responseBodyArrayList, string sSerfWebDirectory, string sIcon, string sAltTextKey, string sText, string sBGColor, int iIndexWidth)
		{
			string sWidth = "\"" + iIndexWidth + "\"";
			BeginHtmlSizedTable(false, 0, 0, 0, 0, sWidth, "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"" + "30" + "\"", sBGColor);
			string sTempText2 = "<img src=" + "\"";
			if (sIcon != null && sIcon.StartsWith("http") == false)
			{
				sTempText2 = sTempText2 + sSerfWebDirectory;
			}
			sTempText2 = sTempText2 + sIcon + "\"" + " width=18 height=19";
			sTempText2 = AppendAltTextTag(sTempText2, sAltTextKey, userHash);
			sTempText2 = sTempText2 + ">";

			// A null or empty icon replaces the whole img tag built above with a non-breaking
			// space, so the cell keeps its place without showing an image.
			if (sIcon == null || sIcon.CompareTo("") == 0)
			{
				sTempText2 = "&nbsp";
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempText2, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			
			string sTempWidth = "\"" + (iIndexWidth-40) + "\"";
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, sTempWidth, sBGColor);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
		}
		/// <summary>
		/// Works like appendSyllabusIndexTableRow, but the icon cell is 50 wide and the text cell
		/// is 60 narrower than the table (600 gives 540). Center tags are also removed from the
		/// text.
		/// </summary>
		public void appendSyllabusIndentedIndexTableRow(Hashtable userHash, ArrayList responseBodyArrayList, string sSerfWebDirectory, string sIcon, string sAltTextKey, string sText, string sBGColor, int iIndexWidth)
		{
			string sWidth = "\"" + iIndexWidth + "\"";
			BeginHtmlSizedTable(false, 0, 0, 0, 0, sWidth, "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"" + "50" + "\"", sBGColor);
			string sTempText2 = "<img src=" + "\"";
			if (sIcon != null && sIcon.StartsWith("http") == false)
			{
				sTempText2 = sTempText2 + sSerfWebDirectory;
			}
			sTempText2 = sTempText2 + sIcon + "\"" + " width=18 height=19";
			sTempText2 = AppendAltTextTag(sTempText2, sAltTextKey, userHash);
			sTempText2 = sTempText2 + ">";

			if (sIcon == null || sIcon.CompareTo("") == 0)
			{
				sTempText2 = "&nbsp";
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTempText2, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			
			string sTempWidth = "\"" + (iIndexWidth-60) + "\"";
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, sTempWidth, sBGColor);
			// The opening and closing center tags are stripped in two separate passes, so the text
			// takes the alignment of its cell.
			sText = RemoveAllSubstringsFromString(sText, "<center>", true, responseBodyArrayList);
			sText = RemoveAllSubstringsFromString(sText, "</center>", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
		}
        /// <summary>
        /// Marks a syllabus event as done for the current user by rewriting their tracking row,
        /// then redisplays the syllabus.
        /// </summary>
        public void doneEvent(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sCommand = (string)userHash["Command"];
            string sTempText1 = sCommand.Substring(9);
			int iColon = sCommand.IndexOf(":");
            // The characters from index 9 up to the first colon are the event ID, and those after
            // the colon are the syllabus item entry. For example, a command whose tail from index
            // 9 is "123:4" gives event 123 and entry 4. A command shorter than nine characters, or
            // one with no colon at or after index 9, throws here or at the conversions.
            sTempText1 = sCommand.Substring(9,iColon-9);
            int iEventID = System.Convert.ToInt32(sTempText1);
            sTempText1 = sCommand.Substring(iColon+1);
            int iSyllabusItemEntry = System.Convert.ToInt32(sTempText1);
			
			int iSyllabus = (int)userHash["Syllabus"];
			// A Syllabus value of 0 in the session means no syllabus is attached. In that case an
			// error page is shown and nothing is written.
			if (iSyllabus == 0)
			{
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			int iCourse = (int)userHash["Course"];
			int iUser = (int)userHash["ID"];

			// These defaults are used when the user has no row yet: empty texts, retry 0, and "1"
			// for both format codes.
			string sActualGrade = "";
			string sYourAnswer = "";
			string sAppliedFeedback = "";
			int iRetry = 0;
			string sAnswerFormat = "1";
			string sFeedbackFormat = "1";

			// Sorting by the length of DateTime before its value puts the millisecond strings in
			// numeric order; for example, "999" comes before "1000". The loop below therefore ends
			// holding the values of the newest row.
			string sSQL1 = "select Grade, FormatAns, FormatFdbk, Retry, Answer, Feedback from Records where UserID = " + iUser + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventID
				+ " order by datalength(DateTime), DateTime";
			SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sSQL1, true, userHash);
			if(sqlDataReader != null)
			{
				while (sqlDataReader.Read() == true)
				{
					sActualGrade = (string)sqlDataReader["Grade"];
					if (sActualGrade != null)
					{
						sActualGrade = sActualGrade.Trim();
					}
					else
					{
						sActualGrade = "";
					}

					// The format codes are read as 16-bit integers and kept as text, because they
					// are spliced into the insert statement without quotes.
					sAnswerFormat = "" + (Int16)sqlDataReader["FormatAns"];
					sFeedbackFormat = "" + (Int16)sqlDataReader["FormatFdbk"];
					iRetry = (Int16)sqlDataReader["Retry"];
					sYourAnswer = (string)sqlDataReader["Answer"];
					if (sYourAnswer != null)
					{
						sYourAnswer = sYourAnswer.Trim();
					}
					else
					{
						sYourAnswer = "";
					}
					sAppliedFeedback = (string)sqlDataReader["Feedback"];
					if (sAppliedFeedback != null)
					{
						sAppliedFeedback = sAppliedFeedback.Trim();
					}
					else
					{
						sAppliedFeedback = "";
					}
				}
				sqlDataReader.Close();
			}

			
			
			// Clears this user's rows for the event, except those whose Retry is 1; those rows
			// remain alongside the new one.
			string sDeleteClause3 = "delete from Records where UserID = " + iUser + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventID;
			sDeleteClause3 = sDeleteClause3 + " and Retry <> 1";
			int iSuccessFail3 = SubmitSQLExecuteNonQuery(sDeleteClause3, userHash);



			// The new row is stamped with the current time in milliseconds, written as a quoted
			// string so that it fits the length-then-value ordering used when reading.
			JavaDate d = new JavaDate();
			long ltimems = d.getTime();
			// Values are given in table column order. The literal 1 after the grade is where
			// undoEvent writes 0 instead. Single quotes in the texts are doubled so they survive
			// inside the SQL string literals.
			string sInsertClause = "insert into Records values (" + iCourse + ", " + iUser + ", " + iSyllabus + ", " + iEventID + ", '" + ltimems + "', '" + sActualGrade.Replace("'", "''") + "', 1, " + sAnswerFormat + ", " + sFeedbackFormat + ", " + iRetry + ", '" + sYourAnswer.Replace("'", "''") + "', '" + sAppliedFeedback.Replace("'", "''") + "')";
			iSuccessFail3 = SubmitSQLExecuteNonQuery(sInsertClause, userHash);
			// An insert result of 0 is treated as failure: a message is shown and the syllabus is
			// not redisplayed.
			if (iSuccessFail3 == 0)
			{
				AppendHtmlTotalFeedbackMessage("Tracking Not Recorded", "Your completion of this item was not recorded because of a system problem.", "Please tell your instructor about this; it's not your fault.", "", "", userHash, responseBodyArrayList);
				return;
			}

            viewSyllabus(5, iSyllabusItemEntry, null, userHash, responseBodyArrayList);
		}
		/// <summary>
		/// Gallery{EventID}, the link of an assignment whose Gallery code is above GALLERIED_NONE:
		/// the classmates' latest submissions to the event in the user's course, named or
		/// numbered (codes 5 to 8 are the anonymous twins of 1 to 4), with their grades (codes 3,
		/// 4, 7, 8) and feedbacks (codes 2, 4, 6, 8), then the way back to the syllabus.
		/// </summary>
		public void displayGallery(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iEventID;
			int iSyllabus = (int)userHash["Syllabus"];
			int iCourse = (int)userHash["Course"];
			// The event ID is the Command text from index 7. The page is refused when that text
			// does not parse, when no syllabus is attached, or when the event belongs to a
			// syllabus other than the session's.
			if (!Int32.TryParse(((string)userHash["Command"]).Substring(7), out iEventID) || iSyllabus == 0
				|| GetSyllabusIDofSyllabusEvent("" + iEventID, userHash, responseBodyArrayList) != iSyllabus)
			{
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			int iGallery = GetGallerySettingOfSyllabusEvent("" + iEventID, userHash, responseBodyArrayList);
			// Codes above the named-with-grades-and-feedbacks constant are anonymous; subtracting
			// 4 maps them back to a named code, so 6 becomes 2. Whether grades and feedbacks are
			// shown is then decided from the named code alone.
			bool bAnonymous = iGallery > c.GALLERIED_NAMED_SUBMITS_GRADES_FEEDBACKS;
			int iNamedCode = bAnonymous ? iGallery - 4 : iGallery;
			bool bGrades = iNamedCode == c.GALLERIED_NAMED_SUBMITS_GRADES || iNamedCode == c.GALLERIED_NAMED_SUBMITS_GRADES_FEEDBACKS;
			bool bFeedbacks = iNamedCode == c.GALLERIED_NAMED_SUBMITS_FEEDBACKS || iNamedCode == c.GALLERIED_NAMED_SUBMITS_GRADES_FEEDBACKS;

			AppendHtmlHeading(GetTranslatedOrDefaultText(c.TRANS_GalleryTitle, userHash, responseBodyArrayList), true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			// Counts the submissions actually shown. The count numbers the anonymous entries, and
			// a final count of 0 shows the nothing-yet message.
			int iShown = 0;
			if (iGallery > c.GALLERIED_NONE)
			{
				// the newest row of each student comes last, so it replaces the older ones
				Hashtable htLatest = new Hashtable();
				// alStudents records each user once, in the query's UserID order, while htLatest
				// holds the row to display for that user.
				ArrayList alStudents = new ArrayList();
				Hashtable parameterHash = new Hashtable();
				parameterHash["@CourseID"] = iCourse;
				parameterHash["@SyllabusID"] = iSyllabus;
				parameterHash["@EventID"] = iEventID;
				SqlDataReader reader = SubmitSqlExecuteReaderWithParameters("select r.UserID, u.FirstName, u.LastName, r.Grade, r.Answer, r.Feedback, r.FormatAns from Records r, Users u"
					+ " where r.UserID = u.UserID and r.CourseID = @CourseID and r.SyllabusID = @SyllabusID and r.EventID = @EventID"
					+ " order by r.UserID, datalength(r.DateTime), r.DateTime", parameterHash, userHash);
				while (reader.Read())
				{
					// Slots 0 to 4 hold first name, last name, grade, answer and feedback (reader
					// columns 1 to 5), with database nulls turned into empty strings. Slot 5 holds
					// the answer format as text.
					string[] sRow = new string[6];
					for (int i = 0; i < 5; i++)
						sRow[i] = (reader[i + 1] == System.DBNull.Value) ? "" : ConvertHtmlHexCodesToChars(((string)reader[i + 1]).Trim(), false);
					sRow[5] = "" + reader["FormatAns"];
					int iUser = (int)reader["UserID"];
					if (!htLatest.ContainsKey(iUser)) alStudents.Add(iUser);
					htLatest[iUser] = sRow;
				}
				reader.Close();
				bool bFolio = GetTypeOfSyllabusEvent("" + iEventID, userHash, responseBodyArrayList) == c.EVENT_WEBFOLIO_ITEM;
				foreach (int iUser in alStudents)
				{
					string[] sRow = (string[])htLatest[iUser];
					// A student whose latest answer is empty is skipped and not counted.
					if (sRow[3].Length == 0) continue;
					iShown++;
					// Anonymous names append the running count to the translated label, so the
					// third entry shown gets number 3 whatever its user ID.
					string sWho = bAnonymous ? GetTranslatedOrDefaultText(c.TRANS_GalleryAnonymous, userHash, responseBodyArrayList) + iShown
						: sRow[0] + " " + sRow[1];
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<b>" + sWho + "</b>", true, responseBodyArrayList);
					if (bFolio)
					{
						// a web folio's answer is its address, then the commentary, shown as the syllabus's folio view shows them
						if (sRow[3].StartsWith("~~file~~"))
							sRow[3] = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sRow[3].Substring(8), false, userHash, responseBodyArrayList), false);
						// Text after the 14-character ~~Commentary~~ marker is the commentary, and
						// the part before it is the address. Without the marker, the whole answer
						// is the address.
						int iCommentary = sRow[3].IndexOf("~~Commentary~~");
						string sCommentary = (iCommentary != -1) ? sRow[3].Substring(iCommentary + 14) : "";
						if (iCommentary != -1)
							sRow[3] = sRow[3].Substring(0, iCommentary);
						// The address is encoded once as an attribute and once as visible text, so
						// the link shows exactly what was stored.
						sRow[3] = "<a href=\"" + HttpUtility.HtmlAttributeEncode(sRow[3]) + "\">" + HttpUtility.HtmlEncode(sRow[3]) + "</a>";
						if (sCommentary.Length > 0)
						{
							// Answer format 1 gets the ASCII-to-HTML formatting, and format 2 is
							// shown preformatted with lines limited to 68 characters. Any other
							// format value is appended unchanged.
							if (sRow[5] == "1")
								sCommentary = FormatAsciiForHtmlAppearance(sCommentary, true, true);
							else if (sRow[5] == "2")
								sCommentary = "<pre>" + ReformatStringSoLongestLineIsLimitedInLength(68, sCommentary, false, userHash, responseBodyArrayList) + "</pre>";
							sRow[3] = sRow[3] + "<p>" + sCommentary;
						}
					}
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sRow[3], true, responseBodyArrayList);
					if (bGrades)
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText(c.TRANS_GalleryGradeLabel, userHash, responseBodyArrayList) + ": "
							+ ((sRow[2].Length > 0) ? sRow[2] : GetTranslatedOrDefaultText(c.TRANS_GalleryNoGradeYet, userHash, responseBodyArrayList)), true, responseBodyArrayList);
					if (bFeedbacks && sRow[4].Length > 0)
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText(c.TRANS_GalleryInstructorFeed, userHash, responseBodyArrayList) + ": " + sRow[4], true, responseBodyArrayList);
				}
			}
			if (iShown == 0)
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText(c.TRANS_GalleryNothingYet, userHash, responseBodyArrayList), true, responseBodyArrayList);
			// The return link points at the position before this event, or at 0 when the position
			// is 0 or below; for example, position 5 links to Event4.
			int iPosition = WhatSyllabusPositionIsThisEventID(iSyllabus, iEventID, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusBegin, userHash, responseBodyArrayList)
				+ "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?Event" + ((iPosition > 0) ? iPosition - 1 : 0) + "\">"
				+ GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusHyper, userHash, responseBodyArrayList) + "</a>"
				+ GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusEnd, userHash, responseBodyArrayList), true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		/// <summary>
		/// Reverses doneEvent. It uses the same command format and the same lookup of the newest
		/// row, but its replacement row carries 0 where doneEvent writes 1.
		/// </summary>
		public void undoEvent(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sCommand = (string)userHash["Command"];
            string sTempText1 = sCommand.Substring(9);
			int iColon = sCommand.IndexOf(":");
            sTempText1 = sCommand.Substring(9,iColon-9);
            int iEventID = System.Convert.ToInt32(sTempText1);
            sTempText1 = sCommand.Substring(iColon+1);
            int iSyllabusItemEntry = System.Convert.ToInt32(sTempText1);
			
			int iSyllabus = (int)userHash["Syllabus"];
			if (iSyllabus == 0)
			{
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			int iCourse = (int)userHash["Course"];
			int iUser = (int)userHash["ID"];

			string sActualGrade = "";
			string sYourAnswer = "";
			string sAppliedFeedback = "";
			int iRetry = 0;
			string sAnswerFormat = "1";
			string sFeedbackFormat = "1";

			string sSQL1 = "select Grade, FormatAns, FormatFdbk, Retry, Answer, Feedback from Records where UserID = " + iUser + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventID
				+ " order by datalength(DateTime), DateTime";
			SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sSQL1, true, userHash);
			if(sqlDataReader != null)
			{
				while (sqlDataReader.Read() == true)
				{
					sActualGrade = (string)sqlDataReader["Grade"];
					if (sActualGrade != null)
					{
						sActualGrade = sActualGrade.Trim();
					}
					else
					{
						sActualGrade = "";
					}

					sAnswerFormat = "" + (Int16)sqlDataReader["FormatAns"];
					sFeedbackFormat = "" + (Int16)sqlDataReader["FormatFdbk"];
					iRetry = (Int16)sqlDataReader["Retry"];
					sYourAnswer = (string)sqlDataReader["Answer"];
					if (sYourAnswer != null)
					{
						sYourAnswer = sYourAnswer.Trim();
					}
					else
					{
						sYourAnswer = "";
					}
					sAppliedFeedback = (string)sqlDataReader["Feedback"];
					if (sAppliedFeedback != null)
					{
						sAppliedFeedback = sAppliedFeedback.Trim();
					}
					else
					{
						sAppliedFeedback = "";
					}
				}
				sqlDataReader.Close();
			}

			
			
			string sDeleteClause3 = "delete from Records where UserID = " + iUser + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventID;
			sDeleteClause3 = sDeleteClause3 + " and Retry <> 1";
			int iSuccessFail3 = SubmitSQLExecuteNonQuery(sDeleteClause3, userHash);

			// A replacement row is written only when the newest row had a grade, an answer or
			// feedback. Otherwise the delete alone removes the user's non-retry rows for the
			// event.
			if (sActualGrade.Length > 0 || sYourAnswer.Length > 0 || sAppliedFeedback.Length > 0)
			{
				JavaDate d = new JavaDate();
				long ltimems = d.getTime();
				string sInsertClause = "insert into Records values (" + iCourse + ", " + iUser + ", " + iSyllabus + ", " + iEventID + ", '" + ltimems + "', '" + sActualGrade.Replace("'", "''") + "', 0, " + sAnswerFormat + ", " + sFeedbackFormat + ", " + iRetry + ", '" + sYourAnswer.Replace("'", "''") + "', '" + sAppliedFeedback.Replace("'", "''") + "')";
				iSuccessFail3 = SubmitSQLExecuteNonQuery(sInsertClause, userHash);
				if (iSuccessFail3 == 0)
				{
					AppendHtmlTotalFeedbackMessage("Tracking Not Recorded", "Your completion of this item was not recorded because of a system problem.", "Please tell your instructor about this; it's not your fault.", "", "", userHash, responseBodyArrayList);
					return;
				}
			}

            viewSyllabus(5, iSyllabusItemEntry, null, userHash, responseBodyArrayList);
		}
		/// <summary>
		/// Returns true to allow editing, or false after appending an access-denied message.
		/// bPermitted starts true, and only a true value at the end leads to denial. A Type below 3
		/// clears it. For Type 3 or above, a Syllabi row with this syllabus and this owner clears
		/// it. For a team teacher of the course, it is also cleared when the owner is a team
		/// teacher of the course or is the course's instructor.
		/// </summary>
		public Boolean doesUserHaveRightToEditCurrentSyllabus(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iSyllabus = (int)userHash["Syllabus"];
			int iType = (int)userHash["Type"];
			int iUser = (int)userHash["ID"];
			int iCourse = (int)userHash["Course"];

			Boolean bPermitted = true;
			if (iType < 3)
			{
				bPermitted = false;
			}
			else
			{
				string sSQL1 = "select * from Syllabi where SyllabusID = " + iSyllabus + " and OwnerID = " + iUser;
				object oFetched = SubmitSqlExecuteScalar(sSQL1, userHash);
				if (oFetched != null)
				{
					bPermitted = false;
				}
			}
			if ( IsUserTeamTeacherInCourse( iCourse,  iUser,  userHash,  responseBodyArrayList))
			{
				// The owner stays 0 when the syllabus has no row, and that 0 is then the value
				// both owner checks compare.
				int iOwnerID = 0;
				string sSQL2 = "select OwnerID from Syllabi where SyllabusID = " + iSyllabus;
				object oFetched2 = SubmitSqlExecuteScalar(sSQL2, userHash);
				if (oFetched2 != null)
				{
					iOwnerID = (int)oFetched2;
				}
				if ( IsUserTeamTeacherInCourse( iCourse,  iOwnerID,  userHash,  responseBodyArrayList))
				{
					bPermitted = false;
				}

				int iInstructorID = GetInstructorIDofCourse( iCourse,  userHash,  responseBodyArrayList);
				if (iInstructorID == iOwnerID)
				{
					bPermitted = false;
				}
			}
			if (bPermitted == true)
			{
				AppendHtmlTotalFeedbackMessage("Syllabus Access Denied", "You may not edit this syllabus", "because you do not own it.", "If you think you should own it,", "consult with your Serf system staff.", userHash, responseBodyArrayList);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Looks up the SyllabusID stored on the course. It returns 0 when the scalar query returns
		/// null, which is the same value the session uses for no syllabus.
		/// </summary>
		public int getSyllabusIDforCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iSyllabusID = 0;
			string sSQL1 = "Select SyllabusID from Courses where CourseID = " + iCourseID;
			object oFetched = SubmitSqlExecuteScalar(sSQL1, userHash);
			if (oFetched != null)
			{
				iSyllabusID = (int)oFetched;
			}
			return iSyllabusID;
		}
		/// <summary>
		/// Finds the calendar time of an event by walking syllabus items and calendar items in
		/// step: each syllabus item of type 2 claims the next calendar item of type 1. When the
		/// event is reached, the result is the time of the last claimed calendar item. It is -1
		/// when nothing has been claimed yet, when the event is not in the syllabus, or when the
		/// calendar items run out first.
		/// </summary>
		public long getDateEventIsScheduled(int iEventID, int intSyllabusID, int intCalendarID, Hashtable userHash, ArrayList responseBodyArrayList) 
		{
			HttpContext context = (HttpContext) userHash["HttpContext"];

			// To be found
			long lTimeStamp = -1;

			// Fetch syllabus item arrays, loading into cache if not resident yet
			ArrayList alEventEventIDArrayList = null;
			ArrayList alEventTypeArrayList = null;
			ArrayList alEventHeadingArrayList = null;
			ArrayList alTrackingArrayList = null;
			ArrayList alWeightArrayList = null;
			ArrayList alDeadlineArrayList = null;
			ArrayList alTextArrayList = null;
			ArrayList alColumnsArrayList = null;
			ArrayList alFormattingArrayList = null;
			ArrayList alGalleryArrayList = null;
			// Only the event ID list is tested. When it is present, the other syllabus arrays are
			// read from the cache without their own check.
			if (context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"] != null)
			{
				alEventEventIDArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"];
			} 
			else 
			{
				loadSyllabusIntoCache( true, intSyllabusID,  userHash,  responseBodyArrayList);
				alEventEventIDArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"];
			}
			alEventTypeArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "EventTypeArrayList"];
			alEventHeadingArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "EventHeadingArrayList"];
			alTrackingArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "TrackingArrayList"];
			alWeightArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "WeightArrayList"];
			alDeadlineArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "DeadlineArrayList"];
			alTextArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "TextArrayList"];
			alColumnsArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "ColumnsArrayList"];
			alFormattingArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "FormattingArrayList"];
			alGalleryArrayList = (ArrayList) context.Cache["Syllabus" + intSyllabusID + "GalleryArrayList"];

			// Fetch calendar item arrays, loading into cache if not resident yet
			ArrayList alCalendarTimeArrayList = null;
			ArrayList alCalendarDateIDArrayList = null;
			ArrayList alCalendarTypeArrayList = null;
			ArrayList alCalendarTitleArrayList = null;
			ArrayList alCalendarColumnsArrayList = null;
			ArrayList alCalendarFormattingArrayList = null;
			ArrayList alCalendarTextArrayList = null;
			int iCalItemCount = 0;
			// The calendar is reloaded when any one of its seven arrays is missing.
			if 
				(
				context.Cache["Calendar" + intCalendarID + "CalendarTimeArrayList"] == null
				||
				context.Cache["Calendar" + intCalendarID + "CalendarDateIDArrayList"] == null 
				||
				context.Cache["Calendar" + intCalendarID + "CalendarTypeArrayList"] == null 
				||
				context.Cache["Calendar" + intCalendarID + "CalendarTitleArrayList"] == null 
				||
				context.Cache["Calendar" + intCalendarID + "CalendarColumnsArrayList"] == null 
				||
				context.Cache["Calendar" + intCalendarID + "CalendarFormattingArrayList"] == null 
				||
				context.Cache["Calendar" + intCalendarID + "CalendarTextArrayList"] == null 
				)
			{
				loadCalendarIntoCache( true,  intCalendarID,  userHash,  responseBodyArrayList);
			}
			alCalendarTimeArrayList = (ArrayList) context.Cache["Calendar" + intCalendarID + "CalendarTimeArrayList"];
			alCalendarDateIDArrayList = (ArrayList) context.Cache["Calendar" + intCalendarID + "CalendarDateIDArrayList"];
			alCalendarTypeArrayList = (ArrayList) context.Cache["Calendar" + intCalendarID + "CalendarTypeArrayList"];
			alCalendarTitleArrayList = (ArrayList) context.Cache["Calendar" + intCalendarID + "CalendarTitleArrayList"];
			alCalendarColumnsArrayList = (ArrayList) context.Cache["Calendar" + intCalendarID + "CalendarColumnsArrayList"];
			alCalendarFormattingArrayList = (ArrayList) context.Cache["Calendar" + intCalendarID + "CalendarFormattingArrayList"];
			alCalendarTextArrayList = (ArrayList) context.Cache["Calendar" + intCalendarID + "CalendarTextArrayList"];
			iCalItemCount = alCalendarTimeArrayList.Count;
	
		
			//**** Foreach event
			int iItemCount = alEventEventIDArrayList.Count;
			Boolean bEventFoundInSyllabus = false;
			//Code for loop over all syllabus entries
			int iSyllabusCounter = -1;
			int iCalendarCounter = -1;
			while (bEventFoundInSyllabus == false)
			{
				iSyllabusCounter = iSyllabusCounter + 1;
				if (iSyllabusCounter >= iItemCount)
				{
					// Ran out of events (error guard)
					return -1;
				}
				int iEventType = (int) alEventTypeArrayList[iSyllabusCounter];
				// For example, with syllabus types 1, 2, 2 and calendar types 0, 1, 1, the first
				// type-2 item claims calendar index 1 and the second claims index 2. An item of
				// any other type claims nothing; if it is the target, it gets the time of the most
				// recent claim.
				if ( iEventType == 2)
				{
					// Advance to next duedate calendar item
					Boolean bDueDateCalendarItemFound = false;
					while (bDueDateCalendarItemFound == false)
					{
						iCalendarCounter = iCalendarCounter + 1;
						if (iCalendarCounter >= iCalItemCount)
						{
							// Ran out of calendar items before finding a due date (error guard)
							return -1;
						}
						int iCalItemType = (int) alCalendarTypeArrayList[iCalendarCounter];
						if (iCalItemType == 1/**Event*/)
						{
							bDueDateCalendarItemFound = true;
						} 
					} //** End while for finding next due date calendar item */
				} //** End if EventType is a DueDate */
				int iEventEventID = (int) alEventEventIDArrayList[iSyllabusCounter];
				if (iEventEventID == iEventID)
				{
					if (iCalendarCounter == -1)
					{
						// Not calendarized
						lTimeStamp = -1;
					} 
					else 
					{
						// The unboxing cast requires each stored calendar time to be a boxed long.
						lTimeStamp = (long) alCalendarTimeArrayList[iCalendarCounter];
					}
					bEventFoundInSyllabus = true;
				} // End if EventID = iEventID
			} // End while "Return when running out of events, or when event is found in the syllabus"
			return lTimeStamp;
		} // End method getDateEventIsScheduled
		/// <summary>
		/// Stores the given value under FirstEventDisplayed, first removing any earlier value
		/// because Hashtable.Add throws on an existing key. It returns the same value so a caller
		/// can use it inline.
		/// </summary>
		public int RecordFirstEventInUserHash(int iFirstEventActuallyDisplayed, Hashtable userHash) 
		{
			if (userHash.ContainsKey("FirstEventDisplayed")) 
			{
				userHash.Remove("FirstEventDisplayed");
			}
			userHash.Add("FirstEventDisplayed", iFirstEventActuallyDisplayed);
			return iFirstEventActuallyDisplayed;
		}
	}
}
