/*
 * Handles a student's or editor's return from an external item. It parses the dotted command in
 * userHash into the item name and the syllabus, pool and objective fields, then gathers the item's
 * return-variable segments through collectItemEntriesIntoArrayLists. It reads each return variable
 * from the HttpRequest, loading values marked "~~file~~" from a text file and writing backpack
 * values through PutValueIntoBackpackVariable. Editor modes, and syllabus view below level 5, get
 * an HTML report with a link back. Level 5 syllabus view and exam mode go on to judgeAnswer or the
 * syllabus, and any other combination gets an error message, all appended to
 * responseBodyArrayList.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Net.Mail;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Serf
{
	public partial class Item : Utility
	{
		/// <summary>
		/// userHash must hold "ID", "Level" and "Course" as boxed ints and "Command" and
		/// "HttpRequest" as the cast types; unboxing a missing int key throws. "Dataset" is read
		/// only when a backpack value arrives, and "Syllabus" only on the level 5 ungraded path.
		/// </summary>
		public void returnFromExternalItem ( Hashtable userHash, ArrayList responseBodyArrayList )
		{

			//  Extract telegram interpretations.

			int studentID          = (int)userHash[ "ID" ];
			int course             = (int)userHash[ "Course" ];
			String command         = (String)userHash[ "Command" ];

			// The command is split at seven periods after a skipped 22-character prefix, e.g.
			// prefix + "Q7.2.14.3.9.1.40.6" gives iName0 "Q7", owner position "2", syllabusID
			// "14", owner ID "3", pool "9", objective position "1", objective "40", answer-list
			// position "6". A missing period makes IndexOf return -1 and Substring throw, and the
			// first period must lie past the prefix.
			int period1 = command.IndexOf (".");
			String iName0 = "" + command.Substring (22, period1-22);
			int period2 = command.IndexOf (".", period1+1);
			String syllabusOwnerPositionString = "" + command.Substring (period1+1, period2-(period1+1));
			int period3 = command.IndexOf (".", period2+1);
			String syllabusID = "" + command.Substring (period2+1, period3-(period2+1));
			int period4 = command.IndexOf (".", period3+1);
			String syllabusOwnerID = "" + command.Substring (period3+1, period4-(period3+1));
			int period5 = command.IndexOf (".", period4+1);
			String poolID = "" + command.Substring (period4+1, period5-(period4+1));
			int period6 = command.IndexOf (".", period5+1);
			String objectivePositionString = "" + command.Substring (period5+1, period6-(period5+1));
			int period7 = command.IndexOf (".", period6+1);
			String objectiveID = "" + command.Substring (period6+1, period7-(period6+1));
			String answerListPositionString = "" + command.Substring (period7+1);

			// The category picks the report: 31 builds the graded report with a grade row, 32 the
			// ungraded report with feedback only.
			int itemCategory = GetTestItemCategory ( iName0, userHash );

			ArrayList segmentTypeList = new ArrayList();
			ArrayList unitToEvaluateList = new ArrayList();
			ArrayList iNameList = new ArrayList();
			ArrayList varNameList = new ArrayList();
			ArrayList textList = new ArrayList();
			ArrayList userObjectArrayList = new ArrayList();
			String iName = "";
			String varName = "";
			int segmentType = -1;
			// Fills the six lists in parallel by index; only the segment type, text and
			// unit-to-evaluate lists are read below.
			collectItemEntriesIntoArrayLists ( iName0,
							 segmentTypeList,
							 unitToEvaluateList,
							 iNameList,
							 varNameList,
							 textList,
							 userObjectArrayList,
							 userHash,
							 responseBodyArrayList );

			// These three lists stay aligned by index, so entry x in each describes the same
			// return variable for the second loop.
			ArrayList returnVarNameList = new ArrayList();
			ArrayList returnSegmentTypeList = new ArrayList();
			ArrayList statusInfoForEachVarNameList = new ArrayList();
			// Only segment types 50, 51 and 53 are kept; textList supplies the request field name
			// for each, and any other type is dropped.
			for ( int x=0;  x<segmentTypeList.Count;  x++ )
			{
				segmentType = (int)segmentTypeList[x];
				if ( segmentType == 51 )
				{
					iName = (String)textList[x];
					returnVarNameList.Add (iName);
					returnSegmentTypeList.Add (segmentType);
					statusInfoForEachVarNameList.Add ("");
				}
				else if ( segmentType == 50 )
				{
					iName = (String)textList[x];
					returnVarNameList.Add (iName);
					returnSegmentTypeList.Add (segmentType);
					statusInfoForEachVarNameList.Add ("");
				}
				else if ( segmentType == 53 )
				{
					iName = (String)textList[x];
					returnVarNameList.Add (iName);
					returnSegmentTypeList.Add (segmentType);
					// For type 53 the unit to evaluate is resolved to the backpack variable name,
					// stored in the status list for use when the value is written.
					varName = (String)unitToEvaluateList[x];
					String varNameResult = GetVarNameFromVariables ( varName, userHash, responseBodyArrayList );
					statusInfoForEachVarNameList.Add (varNameResult);
				}
			}

			HttpRequest request = (HttpRequest)userHash[ "HttpRequest" ];
			// The second command field selects the display mode; a non-numeric field throws
			// FormatException here.
			int sSyllabusManager   = Convert.ToInt32 (syllabusOwnerPositionString);
			int syllabusLevel = (int)userHash[ "Level" ];

			String response1 = "";
			String response2 = "";
			String response0 = "";
			String responseGrade = "";
			String responseFeedback = "";
			String responseBackpack = "";

			// Repeated segments of type 50 or 51 overwrite responseGrade or responseFeedback, so
			// the last one in list order wins.
			for ( int x=0;  x<returnSegmentTypeList.Count;  x++ )
			{
				segmentType = (int)returnSegmentTypeList[x];
				if ( segmentType == 50 )
				{
					varName = (String)returnVarNameList[x];
					response0 += "<br>the grade return variable named " + varName;
					// A missing request field becomes an empty string, so later Length checks and
					// escaping never see null.
					responseGrade = request[ varName ];
					if ( responseGrade == null )
						responseGrade = "";
					response0 += " holds the value " + responseGrade;
				}
				else if ( segmentType == 51 )
				{
					varName = (String)returnVarNameList[x];
					response0 += "<br>the feedback return variable named " + varName;
					responseFeedback = request[ varName ];
					if ( responseFeedback == null )
						responseFeedback = "";
					// The marker is 8 characters, so Substring(8) leaves the file name, e.g.
					// "~~file~~fb.txt" gives "fb.txt", whose text replaces the value.
					if ( responseFeedback.StartsWith ( "~~file~~" ) )
						responseFeedback = GetSerfTextFileIntoString ( responseFeedback.Substring(8) );
					response0 += " holds the value " + responseFeedback;
				}
				else if ( segmentType == 53 )
				{
					varName = (String)returnVarNameList[x];
					responseBackpack = request[ varName ];
					// Unlike grade and feedback, an absent backpack field skips the whole step, so
					// PutValueIntoBackpackVariable is not called for it.
					if ( responseBackpack != null )
					{
						response0 += "<br>the backpack return variable named " + varName;
						if ( responseBackpack.StartsWith ( "~~file~~" ) )
							responseBackpack = GetSerfTextFileIntoString ( responseBackpack.Substring(8) );
						// The name written to is the one resolved in the first loop, not the
						// request field name.
						varName = (String)statusInfoForEachVarNameList[x];
						response0 += " whose backpack varname is " + varName;
						String backpackVarname = varName;
						response0 += " holds the value " + responseBackpack;
						// Same test as the report branch below, so the confirmation lines only
						// build up when they will be shown.
						if ( ( sSyllabusManager == c.DISPLAYforSYLLABUS_EDIT 
							|| sSyllabusManager == c.DISPLAYforITEM_EDIT 
							|| sSyllabusManager == c.DISPLAYforPOOL_EDIT)
							|| ( syllabusLevel < 5 && sSyllabusManager == c.DISPLAYforSYLLABUS ) )
						{
							if ( response2.Length > 0 )
								response2 += "<br>";
							response2 += "The value \"" + HttpUtility.HtmlEncode ( responseBackpack ) + "\" has been written into the backpack variable \"" + backpackVarname + "\"";
						}
						String dataset2 = (String)userHash[ "Dataset" ];
						// The write happens in every display mode, including the editor previews
						// that only report it.
						PutValueIntoBackpackVariable ( backpackVarname, responseBackpack, studentID, dataset2, userHash, responseBodyArrayList );
					}
				}
			}

			String attribValue1 = (String)userHash[ "ColCellPadding" ];
			if ( attribValue1 != null && attribValue1.CompareTo ("") != 0 )
				Convert.ToInt32 ( attribValue1 );
			String attribValue3 = (String)userHash[ "FillColor1" ];

			JavaDate javaDate = new JavaDate();
			long time = javaDate.getTime();
			Records r = new Records();

			// Editor modes and syllabus view below level 5 get a report only; the else branch
			// handles recording and unknown modes.
			if ( sSyllabusManager == c.DISPLAYforSYLLABUS_EDIT 
				 || sSyllabusManager == c.DISPLAYforITEM_EDIT 
				 || sSyllabusManager == c.DISPLAYforPOOL_EDIT 
				 || ( syllabusLevel < 5 && sSyllabusManager == c.DISPLAYforSYLLABUS ) )
			{
				if ( itemCategory == 31 )
				{
					AppendHtmlHeading ( "Return From Externally Graded Process", true, false, 2, userHash, responseBodyArrayList );
					BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
					response1 = "The externally graded process returned the following information, which";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, response1, true, responseBodyArrayList );
					response1 = "would get recorded in the student's records if you were a student.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, response1, true, responseBodyArrayList );
					AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );
					BeginHtmlSizedTable ( true, 1, 0, 2, 0, "", "ffffff", responseBodyArrayList );
					BeginHtmlTableRow ( responseBodyArrayList );
						BeginHtmlTableCell ( responseBodyArrayList, 2, 3, "", null );
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Grade:", false, responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
						BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
							// Hex codes in the grade are turned back into characters before
							// display.
							String rGrade = ConvertHtmlHexCodesToChars ( responseGrade, false );
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, rGrade, false, responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
					ConcludeHtmlTableRow ( responseBodyArrayList );
					BeginHtmlTableRow ( responseBodyArrayList );
						BeginHtmlTableCell( responseBodyArrayList, 2, 3, "", null );
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Feedback:", false, responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
						BeginHtmlTableCell( responseBodyArrayList, 2, 1, "", null );
							// Feedback is decoded, then escaped, and an empty result becomes a
							// non-breaking space so the cell still renders.
							String rFeedback = EscapeHtmlMarkup ( ConvertHtmlHexCodesToChars ( responseFeedback, false) );
							if ( rFeedback.Length == 0 )
								rFeedback = "&nbsp;";
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, rFeedback, false, responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
					ConcludeHtmlTableRow ( responseBodyArrayList );
				}
				else if ( itemCategory == 32 )
				{
					AppendHtmlHeading ( "Return From External Ungraded Process", true, false, 2, userHash, responseBodyArrayList );
					BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
					response1 = "The external process returned the following information.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, response1, true, responseBodyArrayList );
					AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );
					BeginHtmlSizedTable ( true, 1, 0, 2, 0, "", "ffffff", responseBodyArrayList );
					BeginHtmlTableRow ( responseBodyArrayList );
						BeginHtmlTableCell( responseBodyArrayList, 2, 3, "", null );
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Feedback:", false, responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
						BeginHtmlTableCell( responseBodyArrayList, 2, 1, "", null );
							String r2Feedback = EscapeHtmlMarkup ( ConvertHtmlHexCodesToChars ( responseFeedback, false ) );
							if ( r2Feedback.Length == 0 )
								r2Feedback = "&nbsp;";
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, r2Feedback, false, responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
					ConcludeHtmlTableRow ( responseBodyArrayList );
				}

				//  Backpack
				if ( response2.Length > 0 )
				{
					// The backpack row appears only when at least one backpack value was written
					// while the report condition held.
					BeginHtmlTableRow ( responseBodyArrayList );
						BeginHtmlTableCell ( responseBodyArrayList, 2, 3, "", null );
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Backpack:", false, responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
						BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
							// response2 already carries HtmlEncode'd values and quoted names, so
							// only the hex conversion runs here.
							String rBackpack = ConvertHtmlHexCodesToChars ( response2, false );
							if ( rBackpack.Length == 0 )
								rBackpack = "&nbsp;";
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, rBackpack, false, responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
					ConcludeHtmlTableRow ( responseBodyArrayList );
				}
				//  Conclude table
				ConcludeHtmlTable ( responseBodyArrayList, true );
				AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );
				if ( sSyllabusManager == c.DISPLAYforSYLLABUS_EDIT )
				{
					// The syllabusID and poolID fields go to WhatSyllabusPositionIsThisEventID; a
					// positive result is lowered by one for the link, e.g. 4 becomes 3, while 0
					// stays 0.
					int titlesOffOn          = Convert.ToInt32 (syllabusID);
					int objectiveRow         = Convert.ToInt32 (poolID);
					int syllabusRow = WhatSyllabusPositionIsThisEventID(objectiveRow,titlesOffOn,userHash,responseBodyArrayList);
					if ( syllabusRow > 0 )
						syllabusRow--;
					response1  = "You may now return to <a href=\"http://";
					response1 += c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + syllabusRow + "\">edit the syllabus</a> or scroll down for other options.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, response1, true, responseBodyArrayList );
				}
				else if ( sSyllabusManager == c.DISPLAYforITEM_EDIT  )
				{
					int titlesOffOn          = Convert.ToInt32 (syllabusID);
					int objectiveRow         = Convert.ToInt32 (poolID);
					response1  = "You may now return to <a href=\"http://";
					// The item-edit link rebuilds its target from the syllabusID field, the item
					// name and the poolID field, joined by periods.
					response1 += c.sMyIPAddress + "/Default.aspx?EditItem>" + titlesOffOn + "."+iName0+"." + objectiveRow + "\">edit the item</a> or scroll down for other options.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, response1, true, responseBodyArrayList );
				}
				else if ( sSyllabusManager == c.DISPLAYforPOOL_EDIT  )
				{
					response1  = "You may now return to <a href=\"http://";
					// The pool-edit link repeats the six dotted fields from the command, so the
					// editor returns to the same pool entry.
					response1 += c.sMyIPAddress + "/Default.aspx?EditPoolAtItem" + syllabusOwnerID+"."+syllabusID+"."+poolID+"."+objectivePositionString+"."+objectiveID+"."+answerListPositionString+"\">edit the pool</a> or scroll down for other options.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, response1, true, responseBodyArrayList );
				}
				else if ( sSyllabusManager == c.DISPLAYforSYLLABUS  )
				{
					response1  = "You may now <a href=\"http://";
					// The syllabus link uses the raw syllabusID field as the event, with no
					// position lookup.
					response1 += c.sMyIPAddress + "/Default.aspx?Event" + syllabusID + "\">return to the syllabus</a> or scroll down for other options.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, response1, true, responseBodyArrayList );
				}
				AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

				// Closes the frame opened in the category branch before the user's menu of options
				// is appended.
				ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
				AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );
				AppendHtmlOptionsForUserTypeAndLevel ( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
			}
			else
			{
				// Only exactly level 5 records here; syllabus view above level 5 falls through to
				// the error branch.
				if ( syllabusLevel == 5 && sSyllabusManager == c.DISPLAYforSYLLABUS )
				{
					if ( itemCategory == 31 )
					{
						String studentFeedback = responseFeedback;
						String grade = responseGrade;
						// Grade and feedback go with the parsed command fields to judgeAnswer; the
						// answer-list position is not passed.
						judgeAnswer ( studentFeedback, iName0, syllabusOwnerPositionString, syllabusID, syllabusOwnerID, poolID, objectivePositionString, objectiveID, grade, userHash, responseBodyArrayList );
					}
					else if ( itemCategory == 32 )
					{
						// This path takes the syllabusOwnerID field and userHash "Syllabus" for
						// the lookup, lowering a positive position by one as in the editor branch.
						int titlesOffOn = Convert.ToInt32 (syllabusOwnerID);
						int syllabusOwner2 = (int)userHash[ "Syllabus" ];
						int syllabusRow2 = WhatSyllabusPositionIsThisEventID(syllabusOwner2,titlesOffOn,userHash,responseBodyArrayList);
						if ( syllabusRow2 > 0 )
							syllabusRow2--;
												 
						// Non-empty feedback is shown encoded with a Continue link; empty feedback
						// skips that page and redisplays the syllabus at level 5 at the computed
						// row.
						if ( responseFeedback.Length > 0 )
						{
							AppendHtmlTransparentSpacer ( 9, userHash, responseBodyArrayList );
							BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, HttpUtility.HtmlEncode ( responseFeedback ), false, responseBodyArrayList );
							AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );
							response1  = "<a href=\"http://";
							response1 += c.sMyIPAddress + "/Default.aspx?Event" + syllabusRow2 + "\">Continue</a>";
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, response1, true, responseBodyArrayList );
							ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
							AppendHtmlTransparentSpacer ( 9, userHash, responseBodyArrayList );
							AppendHtmlOptionsForUserTypeAndLevel ( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
						}
						else
						{
							Syllabus syllabus = new Syllabus();
							syllabus.viewSyllabus ( 5, syllabusRow2, null, userHash, responseBodyArrayList );
						}
					}
				}
				else if ( sSyllabusManager == c.DISPLAYforEXAM  )
				{
					String studentFeedback = responseFeedback;
					String grade = responseGrade;
					// Exam mode sends the result to judgeAnswer for every item category, with no
					// level check.
					judgeAnswer ( studentFeedback, iName0, syllabusOwnerPositionString, syllabusID, syllabusOwnerID, poolID, objectivePositionString, objectiveID, grade, userHash, responseBodyArrayList );							
				}
				else
				{
					// Reached for syllabus view above level 5 and for any display mode not tested
					// above; nothing is recorded here.
					String explanationMessage = "The results were not recorded because the return";
					String detailsMessage = "mode of the external process is not recognized.";
					AppendHtmlTotalFeedbackMessage ( "External Return Mode Not Recognized", explanationMessage, detailsMessage, "Please report this problem to your instructor.", "This problem is not your fault.", userHash, responseBodyArrayList );
				}
			}
		} //  returnFromExternalItem

	} //  Item class
} //  Serf namespace
