/*
 * Builds the pages a learner sees when a module or one of its sections ends, and records a
 * section's score. All state is read from the per-user hashtable userHash and all HTML is appended
 * to responseBodyArrayList. For the review path, reviewChangeSectionAnswers first sets the module
 * phase to review and shows the section's answers. concludeReviewSection then runs only in that
 * phase and hands off to concludeSection, which scores the section, writes a ModuleResults row,
 * moves the phase to end-of-section and shows the end-of-section screen. displayEndModuleScreen
 * shows the module's final score against its pass mark, an optional comment link and an optional
 * per-section review, each ending in a form that posts back to the syllabus.
 */
using System.Collections;
using System.Web;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace Serf
	{
	public partial class Exam : Utility
		{
		#region Module-Already-Taken

		/// <summary>
		/// Renders the end-of-module page: early exits for some module types and for a missing
		/// score, then headings, the score or diagnoses, pass or fail text, an optional comment
		/// prompt, a continue form and an optional review of every section.
		/// </summary>
		public void displayEndModuleScreen(Hashtable userHash, ArrayList responseBodyArrayList)
			{
			// Each value is unboxed straight from userHash, so every key read here must hold a
			// boxed int; a missing key throws a NullReferenceException and a value of another type
			// throws an InvalidCastException.
			int ModuleID = (int)userHash["ModuleID"];
			int eventID = (int)userHash["ModuleEventID"];
			int iModuleCriterion = (int)userHash["ModuleCriterion"];
			int iModuleTry = (int)userHash["ModuleTry"];
			int iModuleRound = (int)userHash["ModuleRound"];
			int moduleSection = (int)userHash["ModuleSection"];
			int iModuleMode = (int)userHash["ModuleMode"];
			int strandID = (int)userHash["Syllabus"];
			int userID = (int)userHash["ID"];
			int courseID = (int)userHash["Course"];
			int iSectionFeedbackMode = (int)userHash["SectionFeedbackMode"];

			// A separate Exam instance is created here and used only for the score lookup below.
			Exam exam = new Exam();

			int iModuleType = (int)userHash["ModuleType"];
			// Strand modules in mode 1, and all survey modules, skip this page entirely and are
			// sent straight back to the syllabus for this event.
			if  (iModuleType == c.MODULE_TYPE_STRAND  &&  iModuleMode == 1)
				{
				returnFromModuleToSyllabus(eventID.ToString(), userHash, responseBodyArrayList);
				return;
				}
			else if  (iModuleType == c.MODULE_TYPE_SURVEY)
				{
				returnFromModuleToSyllabus(eventID.ToString(), userHash, responseBodyArrayList);
				return;
				}

			int score = exam.getMostRecentScoreOnModule(ModuleID, userID, courseID, strandID, eventID, userHash, responseBodyArrayList);
			// A score of -1 means no score was found. The learner's status row is deleted and the
			// hash reloaded from the status table, which ends the module, before the error message
			// is shown. No form or options menu follows.
			if (score == -1)  // Show no score
				{
				deleteUserFromModuleStatusTable(userID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);

				AppendHtmlTotalFeedbackMessage("No Score",
						"No score was recorded for this module."
						,
						"Please report this problem to your instructor."
						,
						"", "",
						userHash, responseBodyArrayList);
				return;
				}

			// Seven parallel lists filled in one call; the same index in each list describes the
			// same asked item.
			ArrayList QidArrayList = new ArrayList();
			ArrayList qDisplayArrayList = new ArrayList();
			ArrayList qTypeArrayList = new ArrayList();
			ArrayList qLowestScaleArrayList = new ArrayList();
			ArrayList qHighestScaleArrayList = new ArrayList();
			ArrayList snQArrayList = new ArrayList();
			ArrayList poolIDArrayList = new ArrayList();
			collectAskedQuestionInfoIntoArrayLists(userID, ModuleID, moduleSection, iModuleTry, iModuleRound, strandID, courseID, eventID,
				QidArrayList, qDisplayArrayList, qTypeArrayList, qLowestScaleArrayList, qHighestScaleArrayList, snQArrayList, poolIDArrayList,
				userHash, responseBodyArrayList);
			bool bCommentPromptAreAnyCommentBoxesOn = false;
			// The loop runs to snQArrayList.Count while reading qDisplayArrayList and
			// poolIDArrayList, so all three lists must have the same length. Only a comment-box
			// setting of 1 turns the prompt on; any other value leaves the flag unchanged.
			for (int i = 0; i < snQArrayList.Count; i++)
				{
				int Qid = (int)qDisplayArrayList[i];
				int poolID = (int)poolIDArrayList[i];
				int oneItemCommentSetting = getCommentBoxSettingForItemInPool(Qid, poolID, userHash, responseBodyArrayList);
				if  (oneItemCommentSetting == 1)  // ON, but not required
					bCommentPromptAreAnyCommentBoxesOn = true;
				}

			// The first form posts to ReturnFromModuleToSyllabus on the host in c.sMyIPAddress. It
			// carries only the hidden EventID added just before the form closes.
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?ReturnFromModuleToSyllabus", responseBodyArrayList);

			// The heading is chosen by module type; any type not listed leaves it as an empty
			// string.
			string promptPrefix = "";
			if (iModuleType == c.MODULE_TYPE_EXAM)
				{
				promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleEndOfExam, userHash, responseBodyArrayList);
				}
			else if (iModuleType == c.MODULE_TYPE_STRAND)
				{
				promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleEndOfStrand, userHash, responseBodyArrayList);
				}
			else if (iModuleType == c.MODULE_TYPE_SURVEY)
				{
				promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleEndOfSurvey, userHash, responseBodyArrayList);
				}
			else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
				{
				promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleEndOfAssess, userHash, responseBodyArrayList);
				}

			AppendHtmlHeading(promptPrefix, true, false, 2, userHash, responseBodyArrayList);

			// The module title has its HTML stripped and its hex codes turned into characters
			// before it is shown as a second heading.
			string promptSuffix = (string)userHash["ModuleTitle"];
			promptSuffix = StripHtml(promptSuffix);
			AppendHtmlHeading(ConvertHtmlHexCodesToChars(promptSuffix, false), true, true, 0, userHash, responseBodyArrayList);

			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			// Diagnostic modules show diagnoses in place of a score; every other type shows the
			// score and, when a pass mark exists, pass or fail text.
			if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
				{
				appendHtmlDiagnosesFromSelfAssessment(userID, ModuleID, iModuleTry, eventID, strandID, courseID, userHash, responseBodyArrayList);
				}
			else
				{
				if (iModuleType == c.MODULE_TYPE_EXAM)
					{
					// The line is the Begin text, then the score, then the End text; with a score
					// of 85 the number 85 sits between the two translated pieces.
					promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleScoreOnExamIsBegin, userHash, responseBodyArrayList) + score + GetTranslatedOrDefaultText(c.TRANS_ModuleScoreOnExamIsEnd, userHash, responseBodyArrayList);
					}
				else if (iModuleType == c.MODULE_TYPE_SURVEY)
					{
					promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleScoreOnSurveyIsBegin, userHash, responseBodyArrayList) + score + GetTranslatedOrDefaultText(c.TRANS_ModuleScoreOnSurveyIsEnd, userHash, responseBodyArrayList);
					}
				else if (iModuleType == c.MODULE_TYPE_STRAND)
					{
					promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleScoreOnStrandIsBegin, userHash, responseBodyArrayList) + score + GetTranslatedOrDefaultText(c.TRANS_ModuleScoreOnStrandIsEnd, userHash, responseBodyArrayList);
					}
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, promptPrefix, true, responseBodyArrayList);

				// A criterion of 0 or less means there is no pass mark, so no pass or fail line is
				// shown. With a criterion of 80, a score of 80 passes because the test is >=, and
				// 79 fails.
				if (iModuleCriterion > 0)
					{
					if (score >= iModuleCriterion)
						{
						if (iModuleType == c.MODULE_TYPE_EXAM)
							{
							promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModulePassExamCongratsBegin, userHash, responseBodyArrayList) + iModuleCriterion + GetTranslatedOrDefaultText(c.TRANS_ModulePassExamCongratsEnd, userHash, responseBodyArrayList);
							}
						else if (iModuleType == c.MODULE_TYPE_SURVEY)
							{
							promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModulePassSurveyCongratsBegin, userHash, responseBodyArrayList) + iModuleCriterion + GetTranslatedOrDefaultText(c.TRANS_ModulePassSurveyCongratsEnd, userHash, responseBodyArrayList);
							}
						else if (iModuleType == c.MODULE_TYPE_STRAND)
							{
							promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModulePassStrandCongratsBegin, userHash, responseBodyArrayList) + iModuleCriterion + GetTranslatedOrDefaultText(c.TRANS_ModulePassStrandCongratsEnd, userHash, responseBodyArrayList);
							}
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, promptPrefix, true, responseBodyArrayList);
						}
					else
						{
						if (iModuleType == c.MODULE_TYPE_EXAM)
							{
							promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleFailExamConsoleBegin, userHash, responseBodyArrayList) + iModuleCriterion + GetTranslatedOrDefaultText(c.TRANS_ModuleFailExamConsoleEnd, userHash, responseBodyArrayList);
							}
						else if (iModuleType == c.MODULE_TYPE_SURVEY)
							{
							promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleFailSurveyConsoleBegin, userHash, responseBodyArrayList) + iModuleCriterion + GetTranslatedOrDefaultText(c.TRANS_ModuleFailSurveyConsoleEnd, userHash, responseBodyArrayList);
							}
						else if (iModuleType == c.MODULE_TYPE_STRAND)
							{
							promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModuleFailStrandConsoleBegin, userHash, responseBodyArrayList) + iModuleCriterion + GetTranslatedOrDefaultText(c.TRANS_ModuleFailStrandConsoleEnd, userHash, responseBodyArrayList);
							}
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, promptPrefix, true, responseBodyArrayList);
						}
					}

				AppendHtmlBreak(responseBodyArrayList);
				}

			// Fetched once and reused below the heading frame and again in every section form of
			// the review loop.
			string sClickBelowToResumeTHISexam = GetTranslatedOrDefaultText(c.TRANS_ModuleClickContinue, userHash, responseBodyArrayList);

			if  (bCommentPromptAreAnyCommentBoxesOn)
				{
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

				// The exam wording is the default and is replaced for strand, survey and
				// diagnostic modules. Each version links to the ModuleComment page on the same
				// host.
				promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModulePromptExamCommentBegin, userHash, responseBodyArrayList)
					+ "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ModuleComment\">"
					+ GetTranslatedOrDefaultText(c.TRANS_ModulePromptExamCommentHyper, userHash, responseBodyArrayList)
					+ "</a>"
					+ GetTranslatedOrDefaultText(c.TRANS_ModulePromptExamCommentEnd, userHash, responseBodyArrayList);
				if  (iModuleType == c.MODULE_TYPE_STRAND)
					{
					promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModulePromptStrandCommentBegin, userHash, responseBodyArrayList)
						+ "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ModuleComment\">"
						+ GetTranslatedOrDefaultText(c.TRANS_ModulePromptStrandCommentHyper, userHash, responseBodyArrayList)
						+ "</a>"
						+ GetTranslatedOrDefaultText(c.TRANS_ModulePromptStrandCommentEnd, userHash, responseBodyArrayList);
					}
				else if  (iModuleType == c.MODULE_TYPE_SURVEY)
					{
					promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModulePromptSurveyCommentBegin, userHash, responseBodyArrayList)
						+ "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ModuleComment\">"
						+ GetTranslatedOrDefaultText(c.TRANS_ModulePromptSurveyCommentHyper, userHash, responseBodyArrayList)
						+ "</a>"
						+ GetTranslatedOrDefaultText(c.TRANS_ModulePromptSurveyCommentEnd, userHash, responseBodyArrayList);
					}
				else if  (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
					{
					promptPrefix = GetTranslatedOrDefaultText(c.TRANS_ModulePromptAssessCommentBegin, userHash, responseBodyArrayList)
						+ "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ModuleComment\">"
						+ GetTranslatedOrDefaultText(c.TRANS_ModulePromptAssessCommentHyper, userHash, responseBodyArrayList)
						+ "</a>"
						+ GetTranslatedOrDefaultText(c.TRANS_ModulePromptAssessCommentEnd, userHash, responseBodyArrayList);
					}
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, promptPrefix, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				}

			bool bShowSectionReview = false;
			// The section review is shown only when the section feedback mode is exactly 3 and the
			// module is not diagnostic; the -1 test adds nothing beyond the == 3 test.
			if  ((iSectionFeedbackMode != -1)  &&  (iModuleType != c.MODULE_TYPE_DIAGNOSTIC)  &&  iSectionFeedbackMode == 3)
				{
				bShowSectionReview = true;

				string sScrolldownToReview = GetTranslatedOrDefaultText(c.TRANS_ModuleScrlDownReviewExam, userHash, responseBodyArrayList);
				if  (iModuleType == c.MODULE_TYPE_STRAND)
					sScrolldownToReview = GetTranslatedOrDefaultText(c.TRANS_ModuleScrlDownReviewStrand, userHash, responseBodyArrayList);
				else if  (iModuleType == c.MODULE_TYPE_SURVEY)
					sScrolldownToReview = GetTranslatedOrDefaultText(c.TRANS_ModuleScrlDownReviewSurvey, userHash, responseBodyArrayList);
				else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
					sScrolldownToReview = GetTranslatedOrDefaultText(c.TRANS_ModuleScrlDownReviewAssess, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScrolldownToReview, true, responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);
				}

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sClickBelowToResumeTHISexam, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

			string sContinue = GetTranslatedOrDefaultText(c.TRANS_ModuleChangeAnsContinueButton, userHash, responseBodyArrayList);
			AppendHtmlSubmitButton(sContinue, false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			// The hidden EventID field is added after the frame closes but before the form closes,
			// so it is posted with the continue button.
			AppendHtmlField(null, c.INPUT_TYPE_HIDDEN, "EventID", eventID.ToString(), 0, 0, false, responseBodyArrayList);

			ConcludeHtmlForm(true, responseBodyArrayList);

			// Sections are numbered from 1 to ModuleNumberOfSections inclusive. A count of 0 or
			// less runs no iterations.
			int sectionsInModule = (int)userHash["ModuleNumberOfSections"];
			if  (bShowSectionReview)
				{
				for (int i = 1; i <= sectionsInModule; i++)
					{
					// After each section's items, another form posts to the same syllabus address
					// with the same EventID. Each section of the review therefore ends with its
					// own continue button.
					displaySectionItems(userID, ModuleID, iModuleType, i, iModuleTry, iModuleRound, strandID, courseID, eventID,
						0, 0, true, userHash, responseBodyArrayList);
					AppendHtmlBreak(responseBodyArrayList);

					BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?ReturnFromModuleToSyllabus", responseBodyArrayList);

					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sClickBelowToResumeTHISexam, true, responseBodyArrayList);

					AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

					sContinue = GetTranslatedOrDefaultText(c.TRANS_ModuleChangeAnsContinueButton, userHash, responseBodyArrayList);
					AppendHtmlSubmitButton(sContinue, false, responseBodyArrayList);

					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

					AppendHtmlField(null, c.INPUT_TYPE_HIDDEN, "EventID", eventID.ToString(), 0, 0, false, responseBodyArrayList);

					ConcludeHtmlForm(true, responseBodyArrayList);
					}
				}

			// Appended only on the full-page path; the early returns above end without the options
			// menu.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}


		/// <summary>
		/// Shows the current section's questions so answers can be changed. The page is bracketed
		/// by two score forms posting to ConcludeReviewSection and ConcludeReviewSection2.
		/// </summary>
		public void reviewChangeSectionAnswers(Hashtable userHash, ArrayList responseBodyArrayList)
			{
			// With no module running (phase -1) there are no answers to change; the learner gets the
			// message that askNextItem gives then.
			if ((int)userHash["ModulePhase"] == -1)
				{
				displayResumeModuleMessage(1, userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
				}
			int ModuleID = (int)userHash["ModuleID"];
			int moduleSection = (int)userHash["ModuleSection"];
			int poolID = (int)userHash["SectionPoolID"];
			int iModuleTry = (int)userHash["ModuleTry"];
			int eventID = (int)userHash["ModuleEventID"];
			int competency = (int)userHash["SectionCompetency"];
			int courseID = (int)userHash["Course"];
			int strandID = (int)userHash["Syllabus"];
			string ModuleTitle = (string)userHash["ModuleTitle"];
			int userID = (int)userHash["ID"];

			// One timestamp is taken here and used both for the expiry check and, if time has run
			// out, as the section's conclusion time.
			JavaDate currentJavaDate = new JavaDate();
			long timeSectionConcluded = currentJavaDate.getTime();

			// Time is checked first, so an expired section is concluded with the time-ran-out code
			// instead of building a review page.
			if  (hasSectionTimeExpired(timeSectionConcluded, userHash, responseBodyArrayList))
				{
				// this method call should never occur here for Review, so these lines are for safety only
				concludeSection(c.TIME_RAN_OUT_WHILE_CHANGING, timeSectionConcluded, userHash, responseBodyArrayList);
				return;
				}

			// The phase becomes review before any output is built. concludeReviewSection proceeds
			// only when it finds this phase, so the order matters.
			updateModuleStatusPhase(c.MODULE_PHASE_REVIEW_SECTION, userID, userHash, responseBodyArrayList);

			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?ConcludeReviewSection", responseBodyArrayList);

			// The heading is the translated label followed by the section number, for example the
			// label and then 2 for the second section.
			string sSectionEq = GetTranslatedOrDefaultText(c.TRANS_ModuleReviewAnsSection, userHash, responseBodyArrayList) + moduleSection;
			AppendHtmlHeading(sSectionEq, true, false, 2, userHash, responseBodyArrayList);

			string sSectionTitle = (string)userHash["SectionTitle"];
			sSectionTitle = StripHtml(sSectionTitle);
			AppendHtmlHeading(ConvertHtmlHexCodesToChars(sSectionTitle, false), true, true, 0, userHash, responseBodyArrayList);

			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			sSectionEq = GetTranslatedOrDefaultText(c.TRANS_ModuleReviewAnsSectionMessage, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sSectionEq, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
			sSectionEq = GetTranslatedOrDefaultText(c.TRANS_ModuleReviewScoreButton, userHash, responseBodyArrayList);
			AppendHtmlSubmitButton(sSectionEq, false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			ConcludeHtmlForm(true, responseBodyArrayList);



			// The questions are rendered after the first form is closed and before the second one
			// opens. They therefore sit outside both score forms, and those forms submit only
			// their button.
			displaySectionQuestionsAndAnswersForChange(userID, ModuleID, moduleSection, iModuleTry, strandID, courseID, eventID,
					userHash, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);



			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?ConcludeReviewSection2", responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			sSectionEq = GetTranslatedOrDefaultText(c.TRANS_ModuleReviewWhenReadyToScore, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sSectionEq, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
			sSectionEq = GetTranslatedOrDefaultText(c.TRANS_ModuleReviewScoreButton, userHash, responseBodyArrayList);
			AppendHtmlSubmitButton(sSectionEq, false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			ConcludeHtmlForm(true, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}



		// FINISH SECTION with demand!
		public void concludeReviewSection(Hashtable userHash, ArrayList responseBodyArrayList)
			{
			// Three cases are handled here. Phase -1 gets an error page, any phase other than
			// review gets the resume message, and only the review phase goes on to be scored.
			int iModulePhase = (int)userHash["ModulePhase"];
			if (iModulePhase == -1)
				{
				AppendHtmlTotalFeedbackMessage("Module Phase Null",
								"The review exam section page cannot be displayed"
								, "because the exam phase is null."
								, "Please report this problem to your instructor."
								, "", userHash, responseBodyArrayList);
				return;
				}
			else if (iModulePhase != c.MODULE_PHASE_REVIEW_SECTION)
				{
				displayResumeModuleMessage(1, userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
				}

			// The current time becomes the section's conclusion time, passed with the code meaning
			// time did not run out.
			JavaDate currentJavaDate = new JavaDate();
			long timeSectionConcluded = currentJavaDate.getTime();

			concludeSection(c.TIME_DID_NOT_RUN_OUT, timeSectionConcluded, userHash, responseBodyArrayList);
			}
		#endregion
		#region Section
		/// <summary>
		/// Scores the current section and reacts to the score. Negative codes end or skip the
		/// section without a result row. A valid score is written to ModuleResults, the phase moves
		/// to end-of-section and the end-of-section screen is shown.
		/// </summary>
		public void concludeSection(int iTimeoutCode, long longTimeSectionConcluded, Hashtable userHash, ArrayList responseBodyArrayList)
			{
			int ModuleID = (int)userHash["ModuleID"];
			int iModuleSection = (int)userHash["ModuleSection"];
			int iModuleSectionPoolID = (int)userHash["SectionPoolID"];
			int iModuleTry = (int)userHash["ModuleTry"];
			int iModuleEventID = (int)userHash["ModuleEventID"];
			int iModuleCompetencySection = (int)userHash["SectionCompetency"];
			int course = (int)userHash["Course"];
			int strandID = (int)userHash["Syllabus"];
			string ModuleTitle = (string)userHash["ModuleTitle"];
			int userID = (int)userHash["ID"];

			int moduleType = (int)userHash["ModuleType"];

			// Maps the module type to a display code, defaulting to the exam code. The code is
			// stored in the result row and decides below whether a strand skips ahead.
			int forReview = c.DISPLAYforEXAM;
			if (moduleType == c.MODULE_TYPE_STRAND)
				forReview = c.DISPLAYforSTRAND;
			else if (moduleType == c.MODULE_TYPE_SURVEY)
				forReview = c.DISPLAYforSURVEY;
			else if (moduleType == c.MODULE_TYPE_DIAGNOSTIC)
				forReview = c.DISPLAYforDIAGNOSTIC;

			string commentStr = "";
			string sql = "";
			int cnt = 0;
			// Negative scores are status codes. For -1 and -2 the message keys point to no answers
			// and no weights respectively, and -3 returns at once.
			int score = getScoreSoFarForSectionOfModule(userID, iTimeoutCode, ModuleID, iModuleSection, iModuleSectionPoolID, course, strandID, iModuleEventID, iModuleTry, userHash, responseBodyArrayList);
			if  (score == -1)  // no answers to score
				{
				// A strand with nothing to score writes no result. Its phase goes to
				// end-of-section and the next section begins directly.
				if  (forReview == c.DISPLAYforSTRAND)
					{
					updateModuleStatusPhase(c.MODULE_PHASE_END_SECTION, userID, userHash, responseBodyArrayList);
					beginNextSection(userHash, responseBodyArrayList);
					return;
					}

				// For every other type the learner is told the results were not recorded. The
				// status row is then deleted and the hash reloaded, which ends the module.
				commentStr = GetTranslatedOrDefaultText(c.TRANS_ModuleResultsNotRecordTitle, userHash, responseBodyArrayList);
				AppendHtmlTotalFeedbackMessage(commentStr,
							GetTranslatedOrDefaultText(c.TRANS_ModuleResultsNotRecordMessage, userHash, responseBodyArrayList),
							"", "", "",
							userHash, responseBodyArrayList);

				deleteUserFromModuleStatusTable(userID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);

				return;
				}
			else if  (score == -2)
				{
				// Same handling as -1, with the no-weights message for non-strand modules.
				if  (forReview == c.DISPLAYforSTRAND)
					{
					updateModuleStatusPhase(c.MODULE_PHASE_END_SECTION, userID, userHash, responseBodyArrayList);
					beginNextSection(userHash, responseBodyArrayList);
					return;
					}

				commentStr = GetTranslatedOrDefaultText(c.TRANS_ModuleResultsNotRecordTitle, userHash, responseBodyArrayList);
				AppendHtmlTotalFeedbackMessage(commentStr,
							GetTranslatedOrDefaultText(c.TRANS_ModuleResultsNotRecordNoWeights, userHash, responseBodyArrayList),
							"", "", "",
							userHash, responseBodyArrayList);
				deleteUserFromModuleStatusTable(userID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);

				return;
				}
			else if  (score == -3)
					return;


			// The insert is positional: user, module, section, try, score, course, strand, event,
			// display code, then the conclusion time as a quoted string. The column order of
			// ModuleResults must match this order.
			sql = "insert into ModuleResults values ("
				+ userID
				+ ", " + ModuleID
				+ ", " + iModuleSection
				+ ", " + iModuleTry
				+ ", " + score
				+ ", " + course
				+ ", " + strandID
				+ ", " + iModuleEventID
				+ ", " + forReview
				+ ", '" + longTimeSectionConcluded + "')";
			// The returned count is taken as the number of rows written; 0 shows an error and
			// returns, leaving the phase at its previous value.
			cnt = SubmitSQLExecuteNonQuery(sql, userHash);

			if  (cnt == 0)
				{
				AppendHtmlTotalFeedbackMessage("Module Not Recorded",
								"The exam results were not changed because of an sql problem writing the exam results.",
								"", "", "",
								userHash, responseBodyArrayList);
				return;
				}

			// The phase advances only after the row is written, and then the end-of-section screen
			// is built.
			updateModuleStatusPhase(c.MODULE_PHASE_END_SECTION, userID, userHash, responseBodyArrayList);
			displayModuleEndSectionScreen(userHash, responseBodyArrayList);
			}
		#endregion
		}
	}
