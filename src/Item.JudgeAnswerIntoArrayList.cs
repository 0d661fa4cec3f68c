/*
 * Judges one submitted answer to one item and returns the feedback as a list of structured entries
 * instead of HTML. It reads the user's syllabus, course and ID from userHash. It then takes the
 * module coordinates either from userHash (exam-like purposes) or from sVar1 to sVar7 (feedback
 * and survey-review purposes), and branches on the item's Type. Survey purposes only store the raw
 * answer with recordItemResults and advance the module phase. Other purposes grade the answer
 * against the item's parallel lists, where one index means one item entry, and pass full or zero
 * points to respondToAnswer. Under the diagnostic purpose, WEIGHT_TTD entries pointing at the
 * matched entry are also written with recordWeightInDiagnosticResultsTable.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using static Serf.c;

namespace Serf {
	public partial class Item: Utility {

		// this method is called when a user has typed in contents for an item on BrowseSyllabus (DISPLAYforSYLLABUS), 
		// Survey (DISPLAY_SURVEY), Review (DISPLAY_REVIEW), AssessForCompletion (DISPLAY_EXAM), CheckSkills (DISPLAY_STRAND), 
		// Diagnostic (DISPLAY_DIAGNOSTIC), and ChangeWeb (DISPLAY_CHANGE).  (See also judgeAnswer, which
		// returns HTML code for the judgementText.  This method instead returns the judgementText in structured form, so
		// that the client application (Delphi Borland application or other client) can display the feedback as desired.)
		public ArrayList judgeAnswerReturnResultInArrayList (string sAnswer, string sItemID, string sPurpose,
				string sVar1, string sVar2, string sVar3, string sVar4, string sVar5, string sVar6, string sVar7,
				bool bUserIsChangingAnswerAtEndOfSection, 
				Hashtable itemHash, int iNumberOfParameters, 
				ArrayList parameterArrayList, ArrayList textArrayList, ArrayList positionArrayList, 
				ArrayList shuffleArrayList, ArrayList feedbackArrayList, ArrayList wrongbackArrayList, 
				Hashtable userHash, ArrayList responseBodyArrayList) {

			// Every feedback helper below appends to this list. Survey-path helpers write to
			// responseBodyArrayList instead.
			ArrayList results = new ArrayList();

			// Unboxing casts: a missing key (null) or a non-int value throws before anything is
			// judged.
			int  iUserSyllabus = (int) userHash["Syllabus"];
			int  iUserCourse = (int) userHash["Course"];
			int  iUserID = (int) userHash["ID"];

			// The timestamp is used only by the survey recordItemResults calls.
			JavaDate todayDate = new JavaDate();
			long lSubmitDate = todayDate.getTime();

			// A null or empty purpose yields one feedback message and returns early, before
			// anything is recorded or any phase changes.
			if ( (sPurpose == null) || (sPurpose.ToString().CompareTo("") == 0) ) {
				AppendHtmlTotalFeedbackMessage("Item Not Judged", 
						"The item was not judged because a required element was missing.", 
						"Please report this problem to your Serf system administrator.",
						"", "", userHash, results);
				return results;
			}
			// Convert.ToInt32 throws FormatException if the purpose is not a decimal integer.
			int iPurpose = System.Convert.ToInt32(sPurpose);

			string sCorrectAnswer = "";
			string sFeedback = "";
			string sWrongback = "";
			string sText = "";
			string sMessage = "";
			// iCommand keeps the last command examined. The short-answer branch passes it to
			// respondToAnswer after its loop, so it is then the command of the list's final entry.
			int iCommand = -1;

			// Variables related to event:
			string sEvent = sVar2;
			Exam exam = new Exam();
			// -1 marks "no module context". These values reach the recording calls unchanged when
			// the purpose matches neither branch below.
			int iModuleID = -1;
			int iModuleSection = -1;
			int iModulePoolID = -1;
			int iModuleItem = -1;
			int iModuleTry = -1;
			int iModuleRound = -1;
			int iModuleEventID = -1;
			// Exam-like purposes take the user's current module position from the session values
			// in userHash.
			if ( (iPurpose == DISPLAYforEXAM) ||
			     (iPurpose == DISPLAYforSTRAND) ||
			     (iPurpose == DISPLAYforSURVEY) || 
			     (iPurpose == DISPLAYforDIAGNOSTIC) ||
			     (iPurpose == DISPLAYforCHANGE) ) {
				iModuleID = (int) userHash["ModuleID"];
				iModuleSection = (int) userHash["ModuleSection"];
				iModulePoolID = (int) userHash["ModulePoolID"];
				iModuleItem = (int) userHash["ModuleItem"];
				// A non-blank sVar4 other than "-1" overrides the stored item. For example, "3"
				// gives iModuleItem 3, while "" or "-1" keeps the userHash value. sVar4 must be
				// non-null here because Trim is called on it.
				if ( (sVar4.Trim().Length > 0) && (sVar4.Equals("-1") == false) ) {
					iModuleItem = System.Convert.ToInt32(sVar4);
				}
				iModuleTry = (int) userHash["ModuleTry"];
				iModuleRound = (int) userHash["ModuleRound"];
				iModuleEventID = (int) userHash["ModuleEventID"];
				int iModulePhase = (int) userHash["ModulePhase"];
				// The event ID is carried as a string from here on.
				sEvent = "" + iModuleEventID;
			} else if ( (iPurpose == DISPLAYforFEEDBACKS) ||
				    ( iPurpose == DISPLAYforSURVEY_REVIEW) ) {
				// These purposes get every coordinate from the caller as decimal strings. A
				// non-numeric value throws FormatException, while a null string converts to 0.
				iModuleID = System.Convert.ToInt32(sVar1);
				iModuleSection = System.Convert.ToInt32(sVar2);
				iModulePoolID = System.Convert.ToInt32(sVar3);
				iModuleItem = System.Convert.ToInt32(sVar4);
				iModuleTry = System.Convert.ToInt32(sVar5);
				iModuleRound = System.Convert.ToInt32(sVar6);
				sEvent = "" + System.Convert.ToInt32(sVar7);
			}

			// Figure out what Grade a Graded Event user might get on this item, if it were correct
			string sGrade = null;
			// A grade is looked up only for the syllabus purpose. Everywhere else sGrade stays
			// null when passed to respondToAnswer.
			if (iPurpose == DISPLAYforSYLLABUS) {
				Records records = new Records();
				sGrade = records.getGradeForEvent (sEvent, iUserID, iUserCourse, iUserSyllabus, userHash, results);
			}

			// iNumberOfCommands is reused as a counter variable and, in the fill-in and type-17
			// branches, as the index of the matched entry.
			int iNumberOfCommands = 0;
			// The shuffle list value is read as a per-entry flag. In the fill-in and sentence
			// branches, 1 means case-insensitive matching; in the type-17 branch, 1 means the
			// entry counts as correct.
			int iShuffleCommand = -1;
			int iItemType = (int) itemHash["Type"];

			int iWeightCommand = -1;
			int iPosition = -1;
			string sX = "";
			int iX = -1;
			int iWeightX =-1;
			string sFeedbackFinal = "";
			// Item types that take no answer return null rather than an empty list, and nothing is
			// recorded.
			if ( (iItemType == ITEM_EXPOSITORY) || (iItemType == ITEM_SUBSET) || (iItemType == ITEM_CODE) ||
			    (iItemType == ITEM_DOCUMENT) || (iItemType == ITEM_DOCUMENT_WITH_NOTES) || 
			    (iItemType == ITEM_LEFT_SIDEBAR) || (iItemType == ITEM_RIGHT_SIDEBAR) || (iItemType == ITEM_LOGON_FORM) ||
			    (iItemType == ITEM_LOGOUT_FORM) || (iItemType == ITEM_TRANSACTION_INTRODUCTION) ||
			    (iItemType == ITEM_INVESTOR_REGISTRATION_FORM) || (iItemType == ITEM_DATABASE_VIEWER) ||
			    (iItemType == ITEM_SEARCH_FORM) || (iItemType == ITEM_SPACER) ) {
				return null;
			} else if (iItemType == ITEM_TRUE_FALSE) {

				// Judge the answer and place the feedback in results
				sCorrectAnswer = (string) itemHash["CorrectAnswer"];
				// Survey answers are stored as given, without grading: null becomes "", 100 points
				// are recorded, and changing an answer at section end updates the existing record.
				// Nothing in this branch adds to results.
				if ( (iPurpose == DISPLAYforSURVEY) || (iPurpose == DISPLAYforSURVEY_REVIEW) ) {
					if (sAnswer == null) {sAnswer = "";}
					int iUpdateFlag = NEW_RECORD;
					if (bUserIsChangingAnswerAtEndOfSection) {
						iUpdateFlag = UPDATE_RECORD;
					}
					int iTotalPoints = 100;
					int iResultsType = TRUE_FALSE_SURVEY_RESULT;
					string returnText = "";
					recordItemResults(	iUpdateFlag, iPurpose, iUserID, sItemID, iResultsType, 
								iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
								iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
								sAnswer, iTotalPoints, returnText, lSubmitDate, 
								userHash, responseBodyArrayList);
					// Survey review stores the answer but leaves the module phase alone.
					if (iPurpose != DISPLAYforSURVEY_REVIEW) {
						exam.updateModuleStatusPhase (MODULE_PHASE_POSITIVE_FEEDBACK, 
							iUserID, userHash, responseBodyArrayList);
					}
				} else if (sCorrectAnswer == null) {
					// An item without a CorrectAnswer cannot be judged. Exam-like purposes move to
					// the no-answer phase, the change purpose to its own no-answer phase, and
					// other purposes only get the message.
					sMessage = GetTranslatedOrDefaultText (TRANS_ItemCannotJudge, userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, results);
					if ( (iPurpose == DISPLAYforEXAM) ||
				     	     (iPurpose == DISPLAYforSTRAND) ||
				     	     (iPurpose == DISPLAYforSURVEY) || 
				     	     (iPurpose == DISPLAYforDIAGNOSTIC) ) {
						exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK, 
							iUserID, userHash, results);
					} else if (iPurpose == DISPLAYforCHANGE) {
						exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER,
							iUserID, userHash, results);
					}
				} else if ( (sAnswer == null) || (sAnswer.Equals("")) ) {
					sMessage = GetTranslatedOrDefaultText (TRANS_ItemNoChooseMultHeading, userHash, responseBodyArrayList);
					AppendHtmlHeading (sMessage, true, true, 1, userHash, results);
					AppendHtmlTransparentSpacer (4, userHash, results);
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, results);
					sMessage = GetTranslatedOrDefaultText (TRANS_ItemNoChooseMultMessage, userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, results);
					ConcludeHtmlGenericFieldFrame(true, results);
				} else {
					// Grade the answer and place feedback in results
					if (sCorrectAnswer.CompareTo(sAnswer) == 0) {
						if (sAnswer.CompareTo("True") == 0) {
							sFeedback = (string) itemHash["TrueFeedback"];
						} else if (sAnswer.CompareTo("False") == 0) {
							sFeedback = (string) itemHash["FalseFeedback"];
						}
						respondToAnswer (true, sFeedback, iPurpose, iUserID, sItemID, 
							TRUE_FALSE, iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
							sAnswer, PERFECT_MODULE_SCORE, "", sGrade,
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					} else {
						if (sAnswer.CompareTo("True") == 0) {
							sFeedback = (string) itemHash["TrueFeedback"];
						} else if (sAnswer.CompareTo("False") == 0) {
							sFeedback = (string) itemHash["FalseFeedback"];
						}
						respondToAnswer (false, sFeedback, iPurpose, iUserID, sItemID,
							TRUE_FALSE, iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
							sAnswer, 0, "", sGrade, 
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					}
					// Diagnostic weights: each WEIGHT_TTD entry's text is a 1-based index X, and
					// entry X-1's command (TTD or TFD) is compared with the answer. For example,
					// with [TTD, TFD, WEIGHT_TTD "1", WEIGHT_TTD "2"] and answer "True", i=2 gives
					// X=1 and TTD, so it records; i=3 gives X=2 and TFD, so it does not. Records
					// are written whether or not the answer was correct.
					if (iPurpose == DISPLAYforDIAGNOSTIC) {
						for (int i = 0; i < parameterArrayList.Count; i++) {
							iCommand = (int) parameterArrayList[i];
							if (iCommand == WEIGHT_TTD) {
								sX = (string) textArrayList[i];
								iX = System.Convert.ToInt32(sX);
								// X must lie between 1 and the list count, otherwise indexing
								// throws ArgumentOutOfRangeException.
								iWeightX = (int) parameterArrayList[iX-1];
								if ( (sAnswer.CompareTo("True") == 0) && (iWeightX == TTD) ) {
									iPosition = (int) shuffleArrayList[i];
									sFeedbackFinal = (string) feedbackArrayList[i];
									recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
										sItemID, iWeightX, iX,  
										iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
										iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
										userHash, results);
								} else if ( (sAnswer.CompareTo("False") == 0) && (iWeightX == TFD) ) {
									iPosition = (int) shuffleArrayList[i];
									sFeedbackFinal = (string) feedbackArrayList[i];
									recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
										sItemID, iWeightX, iX, 
										iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
										iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
										userHash, results);
								}
							}
						}
					}
				}

			} else if (iItemType == ITEM_MULT_CHOICE) {

				// Find the choice in the answer
				int iChoice = -1;
				// The answer is parsed into a 0-based choice index; anything unparsed leaves -1.
				if ( (sAnswer != null) && (sAnswer.CompareTo("") != 0) ) {
					// The prefix is 14 characters, so "Choice number 3" yields 3 and a bare "2"
					// yields 2. Non-numeric text after the prefix throws FormatException.
					if ( (sAnswer.StartsWith("Choice number ")) && (sAnswer.Length > 14) ) {
						iChoice = System.Convert.ToInt32(sAnswer.Substring(14));
					} else if (IsStringAllNumeric(sAnswer, userHash, responseBodyArrayList) ) {
						iChoice = System.Convert.ToInt32(sAnswer);
					}
				}

				// Same survey handling as the true/false branch, with the multiple-choice result
				// type.
				if ( (iPurpose == DISPLAYforSURVEY) || (iPurpose == DISPLAYforSURVEY_REVIEW) ) {
					if (sAnswer == null) {sAnswer = "";}
					int iUpdateFlag = NEW_RECORD;
					if (bUserIsChangingAnswerAtEndOfSection) {
						iUpdateFlag = UPDATE_RECORD;
					}
					int iTotalPoints = 100;
					int iResultsType = MULTIPLE_CHOICE_SURVEY_RESULT;
					string returnText = "";
					recordItemResults(	iUpdateFlag, iPurpose, iUserID, sItemID, iResultsType, 
								iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
								iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
								sAnswer, iTotalPoints, returnText, lSubmitDate, 
								userHash, responseBodyArrayList);
					if (iPurpose != DISPLAYforSURVEY_REVIEW) {
						exam.updateModuleStatusPhase (MODULE_PHASE_POSITIVE_FEEDBACK, 
							iUserID, userHash, responseBodyArrayList);
					}
				} else if (iChoice == -1)	{

					// Counts the entries that can be chosen, correct or incorrect. With none, the
					// item cannot be judged at all, rather than the user having skipped it.
					int iCorrectChoices = 0;
					for (int i = 0; i < parameterArrayList.Count; i++) {
						iNumberOfCommands = (int) parameterArrayList[i];
						if ( (iNumberOfCommands == CORRECT_MULTI) ||
						     (iNumberOfCommands == INCORRECT_MULTI) ) {
							iCorrectChoices++;
						}
					}

					if ( iCorrectChoices > 0 ) {
						sMessage = GetTranslatedOrDefaultText (TRANS_ItemNoChooseMultHeading, userHash, responseBodyArrayList);
						AppendHtmlHeading (sMessage, true, true, 1, userHash, results);
						AppendHtmlTransparentSpacer (4, userHash, results);
						BeginHtmlGenericFieldFrame(true, "", 7, userHash, results);
						sMessage = GetTranslatedOrDefaultText (TRANS_ItemNoChooseMultMessage, userHash, responseBodyArrayList);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, results);
						ConcludeHtmlGenericFieldFrame(true, results);
					} else {
						sMessage = GetTranslatedOrDefaultText (TRANS_ItemCannotJudge, userHash, responseBodyArrayList);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, results);
						if ( (iPurpose == DISPLAYforEXAM) ||
				     		    (iPurpose == DISPLAYforSTRAND) ||
				     		    (iPurpose == DISPLAYforSURVEY) || 
				     		    (iPurpose == DISPLAYforDIAGNOSTIC) ) {
							exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK, 
								iUserID, userHash, results);
						} else if (iPurpose == DISPLAYforCHANGE) {
							exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER,
								iUserID, userHash, results);
						}
					}
				} else {
					// The choice number is used directly as an index into the parallel lists, not
					// as the nth choice. An index past the lists' end throws.
					iCommand = (int) parameterArrayList[iChoice];
					sFeedback = (string) feedbackArrayList[iChoice];
					if (iCommand == CORRECT_MULTI) {
						respondToAnswer (true, sFeedback, iPurpose, iUserID, sItemID,
							iCommand, iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
							sAnswer, PERFECT_MODULE_SCORE, "", sGrade,
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					} else if (iCommand == INCORRECT_MULTI) {
						respondToAnswer (false, sFeedback, iPurpose, iUserID, sItemID,
							iCommand, iModuleID, iModuleSection, iModulePoolID, iModuleItem,
							iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
							sAnswer, 0, "", sGrade,
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					} else {
						// Any other command at that index gets a fixed error message, and
						// respondToAnswer is not called, so nothing is recorded.
						AppendHtmlHeading("Multiple Choice Answer Type Unrecognized", 
								true, false, 2, userHash, results);
						BeginHtmlGenericFieldFrame(true, "", 7, userHash, results);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, 
							"The multiple choice answer type is undefined.", true, results);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, 
							"Please report this problem to your Serf administrator.", true, results);
						ConcludeHtmlGenericFieldFrame(true, results);
					}
					// Weights are recorded only when the index held a real choice. The matching
					// WEIGHT_TTD entry has text iChoice+1, and the call passes iChoice itself and
					// the choice's command.
					if ( (iPurpose == DISPLAYforDIAGNOSTIC) && ((iCommand == CORRECT_MULTI) || 
					     (iCommand == INCORRECT_MULTI)) ) {
						for (int i = 0; i < parameterArrayList.Count; i++) {
							iWeightCommand = (int) parameterArrayList[i];
							if (iWeightCommand == WEIGHT_TTD) {
								sX = (string) textArrayList[i];
								iX = System.Convert.ToInt32(sX);
								if ( (iX-1) == iChoice) {
									iPosition = (int) shuffleArrayList[i];
									sFeedbackFinal = (string) feedbackArrayList[i];
									iX = iChoice;
									iWeightX = iCommand;
									recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
										sItemID, iWeightX, iX, 
										iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
										iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
										userHash, results);
								}
							}
						}
					}
				}

			} else if (iItemType == ITEM_FILLIN) {

				// Counts the entries that can judge a fill-in. The count matters only for the
				// blank-answer case, where zero means "cannot judge" instead of "please fill in".
				int iCorrectFillins = 0;
				for (int i = 0; i < parameterArrayList.Count; i++) {
					iNumberOfCommands = (int) parameterArrayList[i];
					if ( (iNumberOfCommands == CORRECT_FILLIN) ||
				     	     (iNumberOfCommands == INCORRECT_FILLIN) ||
				     	     (iNumberOfCommands == CHECK_FILLIN) ) {
						iCorrectFillins++;
					}
				}

				// Same survey handling, with the fill-in result type.
				if ( (iPurpose == DISPLAYforSURVEY) || (iPurpose == DISPLAYforSURVEY_REVIEW) ) {
					if (sAnswer == null) {sAnswer = "";}
					int iUpdateFlag = NEW_RECORD;
					if (bUserIsChangingAnswerAtEndOfSection) {
						iUpdateFlag = UPDATE_RECORD;
					}
					int iTotalPoints = 100;
					int iResultsType = FILL_IN_SURVEY_RESULT;
					string returnText = "";
					recordItemResults(	iUpdateFlag, iPurpose, iUserID, sItemID, iResultsType, 
								iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
								iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
								sAnswer, iTotalPoints, returnText, lSubmitDate, 
								userHash, responseBodyArrayList);
					if (iPurpose != DISPLAYforSURVEY_REVIEW) {
						exam.updateModuleStatusPhase (MODULE_PHASE_POSITIVE_FEEDBACK, 
							iUserID, userHash, responseBodyArrayList);
					}
				} else if ( (sAnswer == null) || (sAnswer.Trim().CompareTo("") == 0) ) {
					if ( iCorrectFillins > 0 ) {
						sMessage = GetTranslatedOrDefaultText (TRANS_ItemNoChooseFillHeading, userHash, responseBodyArrayList);
						AppendHtmlHeading (sMessage, true, false, 2, userHash, results);
						BeginHtmlGenericFieldFrame(true, "", 7, userHash, results);
						sMessage = GetTranslatedOrDefaultText (TRANS_ItemNoChooseFillMessage, userHash, responseBodyArrayList);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, results);
						ConcludeHtmlGenericFieldFrame(true, results);
					} else {
						sMessage = GetTranslatedOrDefaultText (TRANS_ItemCannotJudge, userHash, responseBodyArrayList);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, results);
						if ( (iPurpose == DISPLAYforEXAM) ||
				     		    (iPurpose == DISPLAYforSTRAND) ||
				     		    (iPurpose == DISPLAYforSURVEY) || 
				     		    (iPurpose == DISPLAYforDIAGNOSTIC) ) {
							exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK, 
								iUserID, userHash, results);
						} else if (iPurpose == DISPLAYforCHANGE) {
							exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER,
								iUserID, userHash, results);
						}
					}
				} else {
					// bCorrectChoice really means "an entry matched", correct or incorrect. The
					// loop stops at the first match, so entry order decides which text wins.
					bool bCorrectChoice = false;
					string defaultIncorrectFeedback = null;
					int iDefaultIncorrectPosition = -1;
					for (iNumberOfCommands = 0; (bCorrectChoice == false) && (iNumberOfCommands < parameterArrayList.Count); iNumberOfCommands++) {
						iShuffleCommand = (int) shuffleArrayList[iNumberOfCommands];
						iCommand = (int) parameterArrayList[iNumberOfCommands];
						sText = (string) textArrayList[iNumberOfCommands];
						sFeedback = (string) feedbackArrayList[iNumberOfCommands];
						// CHECK_FILLIN supplies the feedback used when nothing matches. If several
						// are scanned, the last one seen wins.
						if (iCommand == CHECK_FILLIN) {
							defaultIncorrectFeedback = sFeedback;
							iDefaultIncorrectPosition = iNumberOfCommands;
						} else if (iCommand == CORRECT_FILLIN) {
							// Both sides are trimmed. Shuffle 1 also lowercases them, so " paris "
							// matches "Paris" only when the flag is 1.
							if (iShuffleCommand == 1) {
								if (sAnswer.Trim().ToLower().CompareTo(sText.Trim().ToLower()) == 0) {
									bCorrectChoice = true;
								}
							} else if (sAnswer.Trim().CompareTo(sText.Trim()) == 0) {
								bCorrectChoice = true;	
							}
							if (bCorrectChoice) {
								respondToAnswer (true, sFeedback, iPurpose, 
									iUserID, sItemID, iCommand,
									iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
									iUserCourse, iUserSyllabus, sEvent, 
									iModuleTry, iModuleRound, sAnswer, 
									PERFECT_MODULE_SCORE, "", sGrade, bUserIsChangingAnswerAtEndOfSection, 
									userHash, results);
								// The loop's increment runs after the body, so iNumberOfCommands
								// is still the matched entry's index here. Its weight entry is the
								// one whose text equals that index plus 1, and the 1-based X is
								// passed on.
								if (iPurpose == DISPLAYforDIAGNOSTIC) {
									for (int i = 0; i < parameterArrayList.Count; i++) {
										iWeightCommand = (int) parameterArrayList[i];
										if (iWeightCommand == WEIGHT_TTD) {
											sX = (string) textArrayList[i];
											iX = System.Convert.ToInt32(sX);
											if (iX == (iNumberOfCommands+1)) {
												iPosition = (int) shuffleArrayList[i];
												sFeedbackFinal = (string) feedbackArrayList[i];
												iWeightX = iCommand;
												recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
													sItemID, iWeightX, iX, 
													iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
													iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
													userHash, results);
											}
										}
									}
								}
							}
						} else if (iCommand == INCORRECT_FILLIN) {
							if (iShuffleCommand == 1) {
								if (sAnswer.Trim().ToLower().CompareTo(sText.Trim().ToLower()) == 0) {
									bCorrectChoice = true;
								}
							} else if (sAnswer.Trim().CompareTo(sText.Trim()) == 0) {
								bCorrectChoice = true;	
							}
							// Matching an INCORRECT_FILLIN entry also ends the scan and suppresses
							// the default, but scores 0 with that entry's own feedback.
							if (bCorrectChoice) {
								respondToAnswer (false, sFeedback, iPurpose, 
									iUserID, sItemID, iCommand,
									iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
									iUserCourse, iUserSyllabus, sEvent, 
									iModuleTry, iModuleRound, sAnswer, 0, "", sGrade,
									bUserIsChangingAnswerAtEndOfSection, userHash, results);
								if (iPurpose == DISPLAYforDIAGNOSTIC) {
									for (int i = 0; i < parameterArrayList.Count; i++) {
										iWeightCommand = (int) parameterArrayList[i];
										if (iWeightCommand == WEIGHT_TTD) {
											sX = (string) textArrayList[i];
											iX = System.Convert.ToInt32(sX);
											if (iX == (iNumberOfCommands+1)) {
												iPosition = (int) shuffleArrayList[i];
												sFeedbackFinal = (string) feedbackArrayList[i];
												iWeightX = iCommand;
												recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
													sItemID, iWeightX, iX, 
													iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
													iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
													userHash, results);
											}
										}
									}
								}
							}
						}
					}
					// No entry matched. The answer is scored 0 as INCORRECT_FILLIN, with the
					// CHECK_FILLIN feedback, or null if the item has none.
					if (bCorrectChoice == false) {
						respondToAnswer (false, defaultIncorrectFeedback, iPurpose, 
							iUserID, sItemID, INCORRECT_FILLIN,
							iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent, 
							iModuleTry, iModuleRound, sAnswer, 0, "", sGrade, bUserIsChangingAnswerAtEndOfSection,
							userHash, results);
						// Diagnostic weight for the fallback is recorded only when a CHECK_FILLIN
						// entry existed, and it is tagged with the CHECK_FILLIN command.
						if ( (iPurpose == DISPLAYforDIAGNOSTIC) && (iDefaultIncorrectPosition != -1) ) {
							for (int i = 0; i < parameterArrayList.Count; i++) {
								iWeightCommand = (int) parameterArrayList[i];
								if (iWeightCommand == WEIGHT_TTD) {
									sX = (string) textArrayList[i];
									iX = System.Convert.ToInt32(sX);
									if (iX == (iDefaultIncorrectPosition+1)) {
										iPosition = (int) shuffleArrayList[i];
										sFeedbackFinal = (string) feedbackArrayList[i];
										iWeightX = CHECK_FILLIN;
										recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
											sItemID, iWeightX, iX, 
											iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
											iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
											userHash, results);
									}
								}
							}
						}
					}
				}
			} else if (iItemType == ITEM_SHORT_ANSWER) {

				// Count the sentence checks in the item
				int iCorrectSentences = 0;
				// Counts the sentence checks; with zero the item cannot be judged. A blank answer
				// is not prompted for here and is judged like any other text.
				for (int i = 0; i < parameterArrayList.Count; i++) {
					iNumberOfCommands = (int) parameterArrayList[i];
					if ( (iNumberOfCommands == CORRECT_SENTENCE) ||
				     	     (iNumberOfCommands == INCORRECT_SENTENCE) ||
				     	     (iNumberOfCommands == CONTAIN_SENTENCE) ||
				     	     (iNumberOfCommands == BEGIN_INCORRECT_SENTENCE) ) {
						iCorrectSentences++;
					}
				}

				// Same survey handling, with this item type's result type.
				if ( (iPurpose == DISPLAYforSURVEY) || (iPurpose == DISPLAYforSURVEY_REVIEW) ) {
					if (sAnswer == null) {sAnswer = "";}
					int iUpdateFlag = NEW_RECORD;
					if (bUserIsChangingAnswerAtEndOfSection) {
						iUpdateFlag = UPDATE_RECORD;
					}
					int iTotalPoints = 100;
					int iResultsType = ALTERNATE_FILL_IN_SURVEY_RESULT;
					string returnText = "";
					recordItemResults(	iUpdateFlag, iPurpose, iUserID, sItemID, iResultsType, 
								iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
								iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
								sAnswer, iTotalPoints, returnText, lSubmitDate, 
								userHash, responseBodyArrayList);
					if (iPurpose != DISPLAYforSURVEY_REVIEW) {
						exam.updateModuleStatusPhase (MODULE_PHASE_POSITIVE_FEEDBACK, 
							iUserID, userHash, responseBodyArrayList);
					}
				} else if (iCorrectSentences == 0) {
					sMessage = GetTranslatedOrDefaultText (TRANS_ItemCannotJudge, userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage , true, results);
					if ( (iPurpose == DISPLAYforEXAM) ||
				     	     (iPurpose == DISPLAYforSTRAND) ||
				     	     (iPurpose == DISPLAYforSURVEY) || 
				     	     (iPurpose == DISPLAYforDIAGNOSTIC) ) {
						exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK, 
							iUserID, userHash, results);
					} else if (iPurpose == DISPLAYforCHANGE) {
						exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER,
							iUserID, userHash, results);
					}
				} else {

					// Judge their answer
					string sResponseText = "";
					// Every entry is evaluated and any failed check clears this flag, so full
					// points require all checks to pass. Per-entry feedback or wrongback is
					// concatenated into sResponseText, with "&nbsp;" added after each non-blank
					// piece.
					bool bCorrectChoiceMade = true;
					// Cursor into sAnswer that advances as ordered segments are matched. Only
					// CONTAIN_SENTENCE moves it, and CONTAIN_SENTENCE and BEGIN_INCORRECT_SENTENCE
					// read from it.
					int iStartPosition = 0;
					int iLastPosition = -1;
					for (int i = 0; i < parameterArrayList.Count; i++) {

						bool bCorrectSegment = true;
						iCommand = (int) parameterArrayList[i];
						sX = (string) textArrayList[i];
						sFeedback = (string) feedbackArrayList[i];
						sWrongback = (string) wrongbackArrayList[i];
						iShuffleCommand = (int) shuffleArrayList[i];
						// Special codes are expanded before matching, so the text is compared
						// after substitution.
						sX = ReplaceSerfSpecialCodesInText (sX, userHash, responseBodyArrayList);
						sFeedback = ReplaceSerfSpecialCodesInText (sFeedback, userHash, responseBodyArrayList);
						sWrongback = ReplaceSerfSpecialCodesInText (sWrongback, userHash, responseBodyArrayList);

						// The answer must contain this text anywhere, ignoring the cursor. Shuffle
						// 1 makes the search case-insensitive.
						if (iCommand == CORRECT_SENTENCE) {
							if (iShuffleCommand == 1) {
								iLastPosition = sAnswer.ToLower().IndexOf(sX.ToLower()); 
							} else {
								iLastPosition = sAnswer.IndexOf(sX);
							}
							if (iLastPosition == -1) {
								bCorrectChoiceMade = false;		
								sResponseText += sWrongback; 
								if (sWrongback.Trim().CompareTo("") != 0) {
									sResponseText += "&nbsp;";
								}
							} else {
								sResponseText += sFeedback; 
								if (sFeedback.Trim().CompareTo("") != 0) {
									sResponseText += "&nbsp;";
								}
								if (iPurpose == DISPLAYforDIAGNOSTIC) {
									for (int j = 0; j < parameterArrayList.Count; j++) {
									// sX is overwritten by the weight entry's text here. It is
									// reloaded at the top of each outer iteration.
									iWeightCommand = (int) parameterArrayList[j];
									if (iWeightCommand == WEIGHT_TTD) {
										sX = (string) textArrayList[j];
										iX = System.Convert.ToInt32(sX);
										if (iX == (i+1)) {
											iPosition = (int) shuffleArrayList[j];
											sFeedbackFinal = (string) feedbackArrayList[j];
											iWeightX = iCommand;
											recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
												sItemID, iWeightX, iX, 
												iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
												iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
												userHash, results);
										}
									}
									}
								}
							}
						} else if (iCommand == CONTAIN_SENTENCE) {
							// The remainder from the cursor, once trimmed, must begin with the
							// text. Finding it later (index above 0) or not at all both fail the
							// segment. Substring throws if the cursor has passed the answer's end.
							sText = String.Concat("", sAnswer.Substring(iStartPosition));
							if (iShuffleCommand == 1) {
								iLastPosition = sText.Trim().ToLower().IndexOf(sX.ToLower());
							} else {
								iLastPosition = sText.Trim().IndexOf(sX);
							}
							if (iLastPosition == -1) {
								bCorrectChoiceMade = false;	
								bCorrectSegment = false;
								sResponseText += sWrongback; 
								if (sWrongback.Trim().CompareTo("") != 0) {
									sResponseText += "&nbsp;";
								}
							} else {
								if (iLastPosition > 0) {
									bCorrectChoiceMade = false;
									bCorrectSegment = false;	
									sResponseText += sWrongback; 
									if (sWrongback.Trim().CompareTo("") != 0) {
										sResponseText += "&nbsp;";
									}
								}
								// The cursor moves past the segment plus the spaces that preceded
								// it in the untrimmed remainder, which Trim had skipped. For "The
								// cat sat" with segments "The" then "cat": first 0+3+0 = 3; then
								// the remainder is " cat sat", giving 3+3+1 = 7, leaving "sat".
								iStartPosition = iStartPosition + sX.Length;
								bool bSkipMode = true;
								int iPositionInSpace = 0;
								while (bSkipMode) {
									// The scan stops before the remainder's last character, and at
									// the first character that is not a space.
									if (iPositionInSpace >= (sText.Length-1)) {
										bSkipMode = false;
									} else {
										string sCharacter = String.Concat("", sText.Substring(iPositionInSpace, 1));
										if (sCharacter.Equals(" ")) {
											iPositionInSpace = iPositionInSpace + 1;
										} else {
											bSkipMode = false;
										}
									}
								}
								iStartPosition = iStartPosition + iPositionInSpace;
							}
							// bCorrectSegment is used only by this command. Feedback and weights
							// are added only for a segment found at the start of the remainder.
							if (bCorrectSegment == true) {
								sResponseText += sFeedback; 
								if (sFeedback.Trim().CompareTo("") != 0) {
									sResponseText += "&nbsp;";
								}
								if (iPurpose == DISPLAYforDIAGNOSTIC) {
									for (int j = 0; j < parameterArrayList.Count; j++) {
									iWeightCommand = (int) parameterArrayList[j];
									if (iWeightCommand == WEIGHT_TTD) {
										sX = (string) textArrayList[j];
										iX = System.Convert.ToInt32(sX);
										if (iX == (i+1)) {
											iPosition = (int) shuffleArrayList[j];
											sFeedbackFinal = (string) feedbackArrayList[j];
											iWeightX = iCommand;
											recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
												sItemID, iWeightX, iX, 
												iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
												iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
												userHash, results);
										}
									}
									}
								}
							}
						} else if (iCommand == INCORRECT_SENTENCE) {
							// The answer must not contain this text anywhere; finding it fails the
							// check.
							if (iShuffleCommand == 1) {
								iLastPosition = sAnswer.ToLower().IndexOf(sX.ToLower()); 
							} else {
								iLastPosition = sAnswer.IndexOf(sX);
							}
							if (iLastPosition != -1) {
								bCorrectChoiceMade = false;		
								sResponseText += sWrongback; 
								if (sWrongback.Trim().CompareTo("") != 0) {
									sResponseText += "&nbsp;";
								}
							} else {
								sResponseText += sFeedback; 
								if (sFeedback.Trim().CompareTo("") != 0) {
									sResponseText += "&nbsp;";
								}
								if (iPurpose == DISPLAYforDIAGNOSTIC) {
									for (int j = 0; j < parameterArrayList.Count; j++) {
									iWeightCommand = (int) parameterArrayList[j];
									if (iWeightCommand == WEIGHT_TTD) {
										sX = (string) textArrayList[j];
										iX = System.Convert.ToInt32(sX);
										if (iX == (i+1)) {
											iPosition = (int) shuffleArrayList[j];
											sFeedbackFinal = (string) feedbackArrayList[j];
											iWeightX = iCommand;
											recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
												sItemID, iWeightX, iX, 
												iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
												iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
												userHash, results);
										}
									}
									}
								}
							}
						} else if (iCommand == BEGIN_INCORRECT_SENTENCE) {
							// Like the previous check, but only the untrimmed remainder from the
							// cursor is searched, and the cursor does not move.
							sText = String.Concat("", sAnswer.Substring(iStartPosition));
							if (iShuffleCommand == 1) {
								iLastPosition = sText.ToLower().IndexOf(sX.ToLower());
							} else {
								iLastPosition = sText.IndexOf(sX);
							}
							if (iLastPosition != -1) {
								bCorrectChoiceMade = false;
								sResponseText += sWrongback; 
								if (sWrongback.Trim().CompareTo("") != 0) {
									sResponseText += "&nbsp;";
								}
							} else {
								sResponseText += sFeedback; 
								if (sFeedback.Trim().CompareTo("") != 0) {
									sResponseText += "&nbsp;";
								}
								if (iPurpose == DISPLAYforDIAGNOSTIC) {
									for (int j = 0; j < parameterArrayList.Count; j++) {
									iWeightCommand = (int) parameterArrayList[j];
									if (iWeightCommand == WEIGHT_TTD) {
										sX = (string) textArrayList[j];
										iX = System.Convert.ToInt32(sX);
										if (iX == (i+1)) {
											iPosition = (int) shuffleArrayList[j];
											sFeedbackFinal = (string) feedbackArrayList[j];
											iWeightX = iCommand;
											recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
												sItemID, iWeightX, iX, 
												iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
												iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
												userHash, results);
										}
									}
									}
								}
							}
						}
					}
					// The assembled text is sent as one feedback. The command passed is whatever
					// the last list entry held.
					if (bCorrectChoiceMade) {
						respondToAnswer (true, sResponseText, iPurpose, 
							iUserID, sItemID, iCommand,
							iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent, 
							iModuleTry, iModuleRound, sAnswer, PERFECT_MODULE_SCORE, "", sGrade,
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					} else {
						respondToAnswer (false,  sResponseText, iPurpose, 
							iUserID, sItemID, iCommand,
							iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent,
							iModuleTry, iModuleRound, sAnswer, 0, "", sGrade, bUserIsChangingAnswerAtEndOfSection,
							userHash, results);
					}
				}

			} else if (iItemType == 17) {

				// Count the notches in the item
				int iNotches = 0;
				// Counts entries whose parameter is 23. With none, the item cannot be judged.
				for (int i = 0; i < parameterArrayList.Count; i++) {
					int iParameter = (int) parameterArrayList[i];
					if (iParameter == 23) {
						iNotches++;
					}
				}

				// Same survey handling, storing the raw answer with result type 23.
				if ( (iPurpose == DISPLAYforSURVEY) || (iPurpose == DISPLAYforSURVEY_REVIEW) ) {
					if (sAnswer == null) {sAnswer = "";}
					int iUpdateFlag = NEW_RECORD;
					if (bUserIsChangingAnswerAtEndOfSection) {
						iUpdateFlag = UPDATE_RECORD;
					}
					int iTotalPoints = 100;
					int iResultsType = 23;
					string returnText = "";
					recordItemResults(	iUpdateFlag, iPurpose, iUserID, sItemID, iResultsType, 
								iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
								iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
								sAnswer, iTotalPoints, returnText, lSubmitDate, 
								userHash, responseBodyArrayList);
					if (iPurpose != DISPLAYforSURVEY_REVIEW) {
						exam.updateModuleStatusPhase (MODULE_PHASE_POSITIVE_FEEDBACK, 
							iUserID, userHash, responseBodyArrayList);
					}
				} else if (iNotches == 0) {
					sMessage = GetTranslatedOrDefaultText (TRANS_ItemCannotJudge, userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, results);
					if ( (iPurpose == DISPLAYforEXAM) ||
				     	     (iPurpose == DISPLAYforSTRAND) ||
				     	     (iPurpose == DISPLAYforSURVEY) || 
				     	     (iPurpose == DISPLAYforDIAGNOSTIC) ) {
						exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK, 
							iUserID, userHash, results);
					} else if (iPurpose == DISPLAYforCHANGE) {
						exam.updateModuleStatusPhase (MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER,
							iUserID, userHash, results);
					}
				} else {

					// Understand which notch was clicked...
					iNumberOfCommands = -1;
					int iNotchCount = 0;
					bool bFoundNotch = false;
					// The answer is a 1-based count among the code-23 entries; a null answer
					// converts to 0 and a non-numeric one throws FormatException.
					int iNotch = System.Convert.ToInt32(sAnswer);
					// Walks the list until the nth code-23 entry. With [A, 23, B, 23] and answer
					// "2", the counter reaches 2 at index 3. An answer of 0, a negative value or
					// one above the count runs off the end.
					while (bFoundNotch == false) {
						iNumberOfCommands++;
						if (iNumberOfCommands >= parameterArrayList.Count) {
							AppendHtmlTotalFeedbackMessage("Notch Not Found", "The notch you clicked could not be found.", 
									"Please report this problem to your instructor.",
									"", "", userHash, results);
							// Early return: the message is in results, but nothing was recorded
							// and no phase changed.
							return results;
						}
						iCommand = (int) parameterArrayList[iNumberOfCommands];
						if (iCommand == 23) {
							iNotchCount++;
							if (iNotchCount == iNotch) {
								bFoundNotch = true;
							}
						}
					}

					sFeedback = (string) feedbackArrayList[iNumberOfCommands];
					iShuffleCommand = (int) shuffleArrayList[iNumberOfCommands];
					// At the chosen entry, shuffle value 1 means correct with full points; any
					// other value scores 0.
					if (iShuffleCommand == 1) {
						respondToAnswer (true, sFeedback, iPurpose, iUserID, sItemID,
							iCommand, iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent,
							iModuleTry, iModuleRound, sAnswer, PERFECT_MODULE_SCORE, "", sGrade,
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					} else {
						respondToAnswer (false, sFeedback, iPurpose, iUserID, sItemID,
							iCommand, iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent,
							iModuleTry, iModuleRound, sAnswer, 0, "", sGrade,
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					}
					if (iPurpose == DISPLAYforDIAGNOSTIC) {
						for (int i = 0; i < parameterArrayList.Count; i++) {
							iWeightCommand = (int) parameterArrayList[i];
							if (iWeightCommand == WEIGHT_TTD) {
								sX = (string) textArrayList[i];
								iX = System.Convert.ToInt32(sX);
								// The weight entry points at the chosen entry by its 1-based
								// position.
								if (iX == (iNumberOfCommands+1)) {
									iPosition = (int) shuffleArrayList[i];
									sFeedbackFinal = (string) feedbackArrayList[i];
									iWeightX = iCommand;
									recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
										sItemID, iWeightX, iX, 
										iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
										iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
										userHash, results);
								}
							}
						}
					}
				}

			} else if (iItemType == ITEM_IMAGE_MAP) {

				// Same survey handling, with the image-map result type.
				if ( (iPurpose == DISPLAYforSURVEY) || (iPurpose == DISPLAYforSURVEY_REVIEW) ) {
					if (sAnswer == null) {sAnswer = "";}
					int iUpdateFlag = NEW_RECORD;
					if (bUserIsChangingAnswerAtEndOfSection) {
						iUpdateFlag = UPDATE_RECORD;
					}
					int iTotalPoints = 100;
					int iResultsType = IMAGEMAP_SURVEY_RESULT;
					string returnText = "";
					recordItemResults(	iUpdateFlag, iPurpose, iUserID, sItemID, iResultsType, 
								iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
								iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
								sAnswer, iTotalPoints, returnText, lSubmitDate, 
								userHash, responseBodyArrayList);
					if (iPurpose != DISPLAYforSURVEY_REVIEW) {
						exam.updateModuleStatusPhase (MODULE_PHASE_POSITIVE_FEEDBACK, 
							iUserID, userHash, responseBodyArrayList);
					}
				} else if ( (sAnswer == null) || (sAnswer.Length == 0) ) {
					sMessage = GetTranslatedOrDefaultText (TRANS_ItemImageMapNullHeading, userHash, responseBodyArrayList);
					AppendHtmlHeading (sMessage, true, false, 2, userHash, results);
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, results);
					sMessage = GetTranslatedOrDefaultText (TRANS_ItemImageMapNullMessage, userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, results);
					ConcludeHtmlGenericFieldFrame(true, results);
				} else {
					// The answer is a 0-based index straight into the parallel lists, with no
					// range check before indexing.
					int iNotch = System.Convert.ToInt32(sAnswer);
					iCommand = (int) parameterArrayList[iNotch];
					sFeedback = (string) feedbackArrayList[iNotch];
					if (iCommand == ANSWER_NOTCH) {
						respondToAnswer (true, sFeedback, iPurpose, iUserID, sItemID,
							iCommand, iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent,
							iModuleTry, iModuleRound, sAnswer, PERFECT_MODULE_SCORE, "", sGrade,
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					} else if (iCommand == DISTRACTOR_NOTCH) {
						respondToAnswer (false, sFeedback, iPurpose, iUserID, sItemID,
							iCommand, iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
							iUserCourse, iUserSyllabus, sEvent,
							iModuleTry, iModuleRound, sAnswer, 0, "", sGrade,
							bUserIsChangingAnswerAtEndOfSection, userHash, results);
					} else {
						// A region whose command is neither answer nor distractor gets a fixed
						// error message, and nothing is recorded.
						AppendHtmlHeading("Image Map Answer Type Unrecognized", 
								true, false, 2, userHash, results);
						BeginHtmlGenericFieldFrame(true, "", 7, userHash, results);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, 
							"The image map answer type is undefined.", true, results);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, 
							"Please report this problem to your Serf administrator.", true, results);
						ConcludeHtmlGenericFieldFrame(true, results);
					}
					// Weights are recorded only for recognised regions. The weight entry's 1-based
					// X must equal the index plus 1, and X is passed as read.
					if ( (iPurpose == DISPLAYforDIAGNOSTIC) && ((iCommand == ANSWER_NOTCH) || 
					     (iCommand == DISTRACTOR_NOTCH)) ) {
						for (int i = 0; i < parameterArrayList.Count; i++) {
							iWeightCommand = (int) parameterArrayList[i];
							if (iWeightCommand == WEIGHT_TTD) {
								sX = (string) textArrayList[i];
								iX = System.Convert.ToInt32(sX);
								if ( (iX-1) == iNotch) {
									iPosition = (int) shuffleArrayList[i];
									sFeedbackFinal = (string) feedbackArrayList[i];
									iWeightX = iCommand;
									recordWeightInDiagnosticResultsTable(iUserID, sFeedbackFinal, iPosition, 
										sItemID, iWeightX, iX, 
										iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
										iUserCourse, iUserSyllabus, sEvent, iModuleTry, iModuleRound,
										userHash, results);
								}
							}
						}
					}
				}

			} else if (iItemType == ITEM_SCORED_EXTERNAL) {

				// The answer text is shown as feedback. The grade comes from sVar6: an all-numeric
				// grade is used as points, otherwise Records converts it.
				sFeedback = sAnswer;
				string sReturnedGrade = sVar6;
				int iPoints = 0;
				if (IsStringAllNumeric(sReturnedGrade, userHash, responseBodyArrayList)) {
					int iPointsTemp = System.Convert.ToInt32(sReturnedGrade);
					iPoints = iPointsTemp;
				} else {
					Records records = new Records();
					iPoints = records.computePointsForGrade (sReturnedGrade, userHash);
					// -1 means the grade could not be converted. The message goes to
					// responseBodyArrayList, not results, and null is returned without recording
					// anything.
					if (iPoints == -1) {
						AppendHtmlTotalFeedbackMessage("Return From an Externally Graded Process", 
								"The grade returned by the external process could not be converted.",
								"Therefore, the results cannot be recorded.",
								"Please report this problem to your instructor.", 
								"This problem is not your fault.", userHash, responseBodyArrayList);
						return null;
					}
				}

				// External results are always reported as correct. The points carry the actual
				// score, and there is no survey or blank-answer branch for this type.
				respondToAnswer (true, sFeedback, iPurpose, iUserID, 
					sItemID, RETURN_GRADE,
					iModuleID, iModuleSection, iModulePoolID, iModuleItem, 
					iUserCourse, iUserSyllabus, sEvent, 
					iModuleTry, iModuleRound, sAnswer, iPoints, "", sGrade,
					bUserIsChangingAnswerAtEndOfSection, userHash, results);		

			}
			// Item types not matched above fall through to here and return an empty list.
			return results;
		}		
	}
}
