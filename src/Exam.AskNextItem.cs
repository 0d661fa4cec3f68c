using Serf;
using System;
using System.Collections;
using System.Data.SqlClient;
namespace Serf {
	
	/*===========================================================================
	  This class contains methods for generating questions that are intended
	  for tests and exams.
	  ---------------------------------------------------------------------------
	  Interface methods:
	     askNextItem - Chooses the next appropriate item to ask
	-------------------
	  Support methods:
	     skipNonPresentingItems
	     isItemDisplayable
	     displayItemForModule
	     concludeModule
	    
	 -*/
	public partial class Exam: Utility {
		public int askNextItem(int iAskingMode, Hashtable userHash, ArrayList responseBodyArrayList) {
			//  Parameterized by the asking mode.
			int iOutcome = 0;


			// Assume that a module table row with key UserID = userHash[ID] exists.
			// The module table row's ItemID column contains the last item that
			// was asked.
			// Get the question number for the next question to ask, set that for
			// ItemID, increment the question, and store both.
			int iModulePhase = (int) userHash[c.MODULE_PHASE];
			int iModuleID = (int) userHash[c.MODULE_ID];
			int iModuleMode = (int) userHash[c.MODULE_MODE];
			int iModuleCriterion = (int) userHash[c.MODULE_CRITERION];
			int iModuleReviewing = (int) userHash[c.MODULE_REVIEWING];
			int iModuleSection = (int) userHash[c.MODULE_SECTION];
			int iModuleTry = (int) userHash[c.MODULE_TRY];
			int iModuleRound = (int) userHash[c.MODULE_ROUND];
			int iModuleEventID = (int) userHash[c.MODULE_EVENT_ID];
			int iSectionPoolID = (int) userHash[c.SECTION_POOL_ID];
			int iUserID = (int) userHash[c.ID];
			int iSectionGeneration = (int) userHash[c.SECTION_GENERATION];
			int iSyllabus = (int) userHash[c.SYLLABUS];
			int iCourse = (int) userHash[c.COURSE];
			string strModuleTitle = (string) userHash[c.MODULE_TITLE];
			int iSectionCompetency = (int) userHash[c.SECTION_COMPETENCY];
			int iSectionSkipping = (int) userHash[c.SECTION_SKIPPING];
			int iSectionOrigin = (int) userHash[c.SECTION_ORIGIN];
			int iSectionChanging = (int) userHash[c.SECTION_CHANGING];
			int iSectionScoring = (int) userHash[c.SECTION_SCORING];



			// First, be sure you have all of the parameters that you need for
			// the displaying of the module, including the retrieval of the
			// information that we will use in the next lines of code.
			fillHashWithModuleSectionParameters(iModuleID, iModuleSection + 1, userHash, responseBodyArrayList);
			// MODULE_SECTION is held 0-based, while Modules rows are keyed from 1; concludeModule
			// uses the same +1.
			int iModuleType = (int) userHash[c.MODULE_TYPE];

			// First check to see if this is the beginning of the module,
			// and display something appropriate in such cases;
			// otherwise, just show the latest displayable question.
			int iQuestionNumber = -1;
			int iTestingMode = c.DISPLAYforEXAM;
			if (iModuleType == c.MODULE_TYPE_STRAND) {
				iTestingMode = c.DISPLAYforSTRAND;
			} else if (iModuleType == c.MODULE_TYPE_SURVEY) {
				iTestingMode = c.DISPLAYforSURVEY;
			} else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
				iTestingMode = c.DISPLAYforDIAGNOSTIC;
			}
			SqlDataReader samDataReader;
			Item samItem = new Item();
			string sql = "";
			int iRowsFound = 0;
			int iModuleItem = (int) userHash[c.MODULE_ITEM];
			JavaDate javadate = new JavaDate();
			long lngThisMoment = javadate.getTime();


			// If this is a late question display mode (where chronology is
			// not important and any question can be displayed), then skip the
			// possible screen messages about beginnings, timeouts, and resumptions
			if (iAskingMode != c.ASK_TOO_LATE_QUESTION) {
				// If necessary, display a message or directions;
				// otherwise, choose a next item to display.
				// Possibly display questions in random order.
				// Check to see if the time has run out.
				if (	iModulePhase == -1  || // -1 is code for brand new test
						iModulePhase == -1 ||
						iModulePhase == c.MODULE_PHASE_DISPLAY_ITEM ||
						iModulePhase == c.MODULE_PHASE_BEGIN_MODULE ||
						iModulePhase == c.MODULE_PHASE_END_SECTION ||
						iModulePhase == c.MODULE_PHASE_END_MODULE  ||
						iModulePhase == c.MODULE_PHASE_USER_COMMENT) {
					displayResumeModuleMessage(1, userHash, responseBodyArrayList);
					AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
							c.bCenteringDueToSidebar, responseBodyArrayList);
					return iOutcome;
				} else if (hasSectionTimeExpired(lngThisMoment, userHash, responseBodyArrayList)) {
					concludeSection(c.TIME_RAN_OUT_WHILE_QUESTIONING, lngThisMoment, userHash, responseBodyArrayList);
					return iOutcome;
				} else {
					// do nothing, this is not a new module.
				}
			}



			// The ordered set of questions to be asked is defined differently
			// depending on whether the sets are generated all at once ("part mode")
			// or on a question by question basis ("full mode").
			// The first step regardless of whether the item is "part" or "full" is
			// to obtain the sizes of the relevant sets from the database.
			int iPoolSize = (int) userHash[c.POOL_SIZE];
			int iSectionLength = (int) userHash[c.SECTION_LENGTH];
			int iSectionItemsNonPresenting = (int) userHash[c.SECTION_ITEMS_NON_PRESENTING];



			int iPool = iPoolSize;
			bool bAllQuestionsAlreadyAsked = false;
			bool bReviewChangeAnswersTime = false;
			bool bCanChangeAnswers = false;
			// Review before concluding is offered only when changing is 1 and the section is not
			// of competency kind 2.
			if (iSectionChanging == 1 && iSectionCompetency != 2) {
				bCanChangeAnswers = true;
			}




			// Definitely all sections, definitely use all questions in the pool.
			// Make a variable for deciding how long to stop.
			//
			// If the next question to ask is beyond the ending point because
			// the section competency level has been reached and there is no need to ask
			// anymore questions, then say that all questions were already asked
			// (which will trigger the process to end the section).
			//
			// If the time has run out (but the competency level has not been
			// reached), then also say that all questions were already asked
			// (which will trigger the process to end the section).
			//
			// Otherwise, set the question number to the next number
			// and increment the track of possible test length.

			ArrayList skipAskH = new ArrayList();
			int iSkipAsk = -1;

			ArrayList skipAskebH = new ArrayList();



			// This method must also omit the asking of any questions from categories
			// that are meant to be skipped for a variety of reasons having to do
			// with score categories. Courses tell whether a certain category of data
			// must be skipped over, and if that is the case then the questions
			// in that category must be dropped from the item pool.
			// This is the correct action only if the items were just defined
			// for this module for this user.
			if (iSectionSkipping != -1 && iSectionSkipping == 1) {
				if (!collectSkippingInformationIntoArrayLists(skipAskH, skipAskebH, userHash, responseBodyArrayList)) { 
					return 0; // The function displays an HTML file from its work.
				} 
			}


			// Count the length if it has been set by the course descriptor.
			int iQuestionToAsk = -1;
			// The section length caps the pool but never enlarges it. For example, a length of 10
			// with a pool of 25 gives iPool 10; a length of 40 gives 25; 0 or less keeps the whole
			// pool.
			if (iSectionLength > 0) {
				if (iSectionLength <= iPoolSize) {
					iPool = iSectionLength;
				} else {
					iPool = iPoolSize;
				}
			}

			if (iSectionGeneration == 1) {
				// Full mode.
				// Compute the question length of requirement by seeing how many
				// questions have already been asked.
				int iQuestionsAskedHowManyTimes = getHowManySectionQuestionsHaveBeenAskedThisRound(iModuleID,
						iModuleEventID, iModuleSection, iSyllabus, iCourse, iUserID, 
						iModuleTry, iModuleRound, 
						userHash, responseBodyArrayList);


				// The first question of a section with an origin starts at the origin instead of
				// Position 1.
				if (iModuleItem == 0 && iSectionOrigin != -1 && iSectionOrigin > 0) {
					iQuestionToAsk = iSectionOrigin;
				} else {
					iQuestionToAsk = iModuleItem + 1;
				}
				iQuestionToAsk = skipNonPresentingItems(iQuestionToAsk, iSectionPoolID, userHash, responseBodyArrayList);

				// Now loop until finding a question that was not asked yet,
				// including cycling around the pool if it has to,
				// and eventually stop with this isQuestionAsked boolean;
				// isQuestionAsked tells whether there is a question at
				// that Position in the ItemResults for this user to this module.

				// ModuleItem tells the last time was used (the current position),
				// and that may be the very last position, meaning that we stay
				// where we are, since the time is not runt out since we have to
				// display something and there was nothing asked the previous time.

				bool isQuestionAsked = true;
				// Strands never check the asked list, so the current Position is taken even if it
				// was answered before.
				if (iTestingMode == c.DISPLAYforSTRAND) {
					// Strands always get new values
					isQuestionAsked = false;
				} else {
					isQuestionAsked = hasQuestionBeenAsked(iQuestionToAsk, userHash, responseBodyArrayList);
				}
				while (isQuestionAsked) {
					// See if that question has not been asked before.
					iQuestionToAsk++;
					iQuestionToAsk = skipNonPresentingItems(iQuestionToAsk, iSectionPoolID, userHash, responseBodyArrayList);
					isQuestionAsked = hasQuestionBeenAsked(iQuestionToAsk, userHash, responseBodyArrayList);
				}


				// Past the end with an origin above 1, the Positions before the origin have not
				// been visited yet. So they are scanned from 1, stopping at the origin.
				if (iQuestionToAsk > iPool && 
					iSectionOrigin != -1 && iSectionOrigin > 1) {
					// Try to ask the first items in section, but only if this
					// has not already been tried.
					iQuestionToAsk = 1;
					iQuestionToAsk = skipNonPresentingItems(iQuestionToAsk, iSectionPoolID, userHash, responseBodyArrayList);
					isQuestionAsked = true;
					while (isQuestionAsked && iQuestionToAsk < iSectionOrigin) {
						// Like the while loop above, but stop at SectionOrigin.
						isQuestionAsked = hasQuestionBeenAsked(iQuestionToAsk, userHash, responseBodyArrayList);
						if (isQuestionAsked) {
							iQuestionToAsk++;
							iQuestionToAsk = skipNonPresentingItems(iQuestionToAsk, iSectionPoolID, userHash, responseBodyArrayList);
						}
					}

					// Reaching the origin means nothing before it is free. iPool + 1 is used as
					// the marker for "past the end", which the checks below treat as exhausted.
					if (iQuestionToAsk >= iSectionOrigin) {
						// Start over, finding nothing, and indicate, so that it is clear.
						iQuestionToAsk = iPool + 1;
					}
				}

				// With competency 2 the section ends only when competency is reached, never
				// because the pool ran out. That is also why answer changing is off for it.
				if (iSectionCompetency == 2) {
					// Must continue until all questions have been asked once,
					// regardless of whether or not competency is already obtained.
					// So leave the iPool value the same.
					if (competencyHasBeenReached(iAskingMode, userHash, responseBodyArrayList)) {
						bAllQuestionsAlreadyAsked = true;
					}
				} else if (iQuestionToAsk > iPool && skipAskH.Count == 0) {
					// If test over based on questions or time, and there are no more
					// questions (questions with/without extra skip asking), then stop.
					bAllQuestionsAlreadyAsked = true;
				}
				if (bAllQuestionsAlreadyAsked) {
					if (iAskingMode == c.ASK_TOO_LATE_QUESTION) {
						return c.ASKED_ALL_QUESTIONS_ALREADY;
					} else {
						if (bCanChangeAnswers) {
							reviewChangeSectionAnswers(userHash, responseBodyArrayList);
						} else {
							concludeSection(c.TIME_DID_NOT_RUN_OUT, lngThisMoment, userHash, responseBodyArrayList);
						}
						return iOutcome;
					}
				}

				// Finally, check for the marking of SectionSkipping standards.
				if (iQuestionsAskedHowManyTimes == (iPool - 1) &&
					skipAskH.Count == 0) {
					// If SectionSkipping > 0 and is not yet marked as modified...
					modifySkipSetting(iQuestionToAsk, 3, userHash, responseBodyArrayList);
				}


				// If this is the last question and there are some extra skip-ask
				// questions, then ask one of those after skipping them now.

				if (iQuestionsAskedHowManyTimes == iPool) {
					if (skipAskH.Count > 0) {
						iSkipAsk = (int) skipAskH[0];
						iQuestionToAsk = iSkipAsk;
						if (skipAskH.Count == 1) {
							modifySkipSetting(iQuestionToAsk, 2, userHash, responseBodyArrayList);
						}
					} else {
						// If no extra skips to ask, re-ask question 1,
						// (like waiting more until the user finishes more).
						// When you start to re-ask, then this is a new round.
						if (iSectionOrigin != -1 && iSectionOrigin > 0) {
							iQuestionToAsk = iSectionOrigin;
						} else {
							iQuestionToAsk = 1;
						}
						iQuestionToAsk = skipNonPresentingItems(iQuestionToAsk, iSectionPoolID, userHash, responseBodyArrayList);

						// Update to a new round (and implicitly the database).
						int iNewRound = iModuleRound + 1;
						updateModuleStatusRound(iNewRound, iUserID, userHash, responseBodyArrayList);
					}
				}
			} else if (iSectionGeneration == 2) {
				// Random mode counts every question of this try, not just this round.
				int iQuestionsAskedHowManyTimes = getHowManySectionQuestionsHaveBeenAsked(iModuleID, iModuleEventID, iModuleSection, iSyllabus, iCourse, iUserID, iModuleTry, userHash, responseBodyArrayList);
				iQuestionNumber = -1;
				if (iSectionCompetency == 2) {
					if (competencyHasBeenReached(iAskingMode, userHash, responseBodyArrayList)) {
						bAllQuestionsAlreadyAsked = true;
					}
				} else if (iQuestionsAskedHowManyTimes >= iPool && skipAskH.Count == 0) {
					bAllQuestionsAlreadyAsked = true;
				}
				if (bAllQuestionsAlreadyAsked) {
					if (iAskingMode == c.ASK_TOO_LATE_QUESTION) {
						return c.ASKED_ALL_QUESTIONS_ALREADY;
					} else {
						if (bCanChangeAnswers) {
							reviewChangeSectionAnswers(userHash, responseBodyArrayList);
						} else {
							concludeSection(c.TIME_DID_NOT_RUN_OUT, lngThisMoment, userHash, responseBodyArrayList);
						}
						return iOutcome;
					}
				}

				// Then if this is the last question and there are some
				// extra skip-ask questions, then ask one of those extra questions;

				if (iQuestionsAskedHowManyTimes >= iPool && 
					skipAskH.Count > 0) {
					iSkipAsk = (int) skipAskH[0];
					iQuestionToAsk = iSkipAsk;
					if (skipAskH.Count == 1) {
						modifySkipSetting(iQuestionToAsk, 2, userHash, responseBodyArrayList);
					}
				} else {
					// Choose a question randomly and check that which is not
					// asked; repeat until it cannot be found actually then cycle
					// to get around far away from there, and if needed, re-ask
					// from the beginning and increment is also this is a new round.
					Random rand = new Random();
					// Random.Next excludes its upper bound, so the start lies in 1..iPoolSize-1
					// and Position iPoolSize is reached only by the scans below. iPoolSize must be
					// at least 1, or Next throws; with a pool of 1 the start is always 1.
					int iRandomNumber = rand.Next(1, iPoolSize); // from 1 up to iPoolSize - 1
					// Generate a list of all questions, as question numbers,
					// as ItemResults have an ItemID, ordered by EventID.
					ArrayList alreadyAskedItemIDsAL = new ArrayList();
					// Only this round's ItemResults count as asked, which is what lets a new round
					// re-ask the whole pool.
					sql = "Select ItemID from ItemResults where UserID = " +
						iUserID +
						" and ModuleID = " +
						iModuleID +
						" and Section = " +
						iModuleSection +
						" and SyllabusID = " +
						iSyllabus +
						" and CourseID = " +
						iCourse +
						" and Round = " +
						iModuleRound +
						" order by EventID";
					samDataReader = SubmitSqlExecuteReader(sql, true, userHash); 

					if (samDataReader == null) {
						// Stop immediately if the query failed.
						return 0;
					}
					while(samDataReader.Read()) {
						iQuestionNumber = (int) samDataReader["ItemID"];
						alreadyAskedItemIDsAL.Add(iQuestionNumber);
					}
					samDataReader.Close();


					// Generate a list of all questions, as question numbers,
					// as Pools have an ItemID and an orderly Position.
					ArrayList poolsItemIDsAL = new ArrayList();
					sql = "Select ItemID from Pools where PoolID = " +
						iSectionPoolID + " order by Position";
					samDataReader = SubmitSqlExecuteReader(sql, true, userHash); 

					if (samDataReader == null) {
						// Stop immediately if the query failed.
						return 0;
					}
					while(samDataReader.Read()) {
						iQuestionNumber = (int) samDataReader["ItemID"];
						poolsItemIDsAL.Add(iQuestionNumber);
					}
					samDataReader.Close();


					// Look for item in pool question sets that is also not in
					// already asked item list. If found, uses it as next number.
					// First look within the bounds.
					int iProbeForQuestion = iRandomNumber;
					iProbeForQuestion = skipNonPresentingItems(iProbeForQuestion, iSectionPoolID, userHash, responseBodyArrayList);
					int iProbeItemID = -1;
					int iJthQuestionBeingChecked = -1;
					int iReviewJthForAlreadyAskedItemIDs = 0;
					bool iHaveNotFoundAQuestion = false;
					// skipNonPresentingItems can return a Position past the last row, so the Count
					// bound is what ends this pass.
					while (iQuestionToAsk == -1 &&
							iProbeForQuestion <= poolsItemIDsAL.Count) {
						// Position p is read from index p-1, so this needs Pools Positions to run
						// 1, 2, 3... with no gaps, in the order returned by "order by Position".
						iProbeItemID = (int) poolsItemIDsAL[iProbeForQuestion - 1];
						iHaveNotFoundAQuestion = true;
						// The scan has no break and always walks the whole asked list; one match
						// is enough to reject the item.
						for (iReviewJthForAlreadyAskedItemIDs = 0; iReviewJthForAlreadyAskedItemIDs < alreadyAskedItemIDsAL.Count; iReviewJthForAlreadyAskedItemIDs++) {
							iJthQuestionBeingChecked = (int) alreadyAskedItemIDsAL[iReviewJthForAlreadyAskedItemIDs];
							if (iJthQuestionBeingChecked == iProbeItemID) {
								iHaveNotFoundAQuestion = false; // This item was already asked.
							}
						}
						if (iHaveNotFoundAQuestion) {
							iQuestionToAsk = iProbeForQuestion;
						} else {
							// Continue, bumping only the loop counter.
						}
						iProbeForQuestion++; // Next probe
						iProbeForQuestion = skipNonPresentingItems(iProbeForQuestion, iSectionPoolID, userHash, responseBodyArrayList);
					}
					iProbeForQuestion = 1; // Reset probe/scan to start of pool.
					iProbeForQuestion = skipNonPresentingItems(iProbeForQuestion, iSectionPoolID, userHash, responseBodyArrayList);
					// The second pass stops before iRandomNumber, so the start is not probed
					// twice.
					while (iQuestionToAsk == -1 &&
							iProbeForQuestion < iRandomNumber) {
						iProbeItemID = (int) poolsItemIDsAL[iProbeForQuestion - 1];
						iHaveNotFoundAQuestion = true;
						for (iReviewJthForAlreadyAskedItemIDs = 0; iReviewJthForAlreadyAskedItemIDs < alreadyAskedItemIDsAL.Count; iReviewJthForAlreadyAskedItemIDs++) {
							iJthQuestionBeingChecked = (int) alreadyAskedItemIDsAL[iReviewJthForAlreadyAskedItemIDs];
							if (iJthQuestionBeingChecked == iProbeItemID) {
								iHaveNotFoundAQuestion = false; // This item was already asked.
							}
						}
						if (iHaveNotFoundAQuestion) {
							iQuestionToAsk = iProbeForQuestion;
						} else {
							// Continue, bumping only the loop counter.
						}
						iProbeForQuestion++; // Next probe
						iProbeForQuestion = skipNonPresentingItems(iProbeForQuestion, iSectionPoolID, userHash, responseBodyArrayList);
					}
					// If still unset, then should re-ask the first questions,
					// and also update the round number to a new round re-ask
					// circumstance.
					if (iQuestionToAsk == -1) {
						iQuestionToAsk = iRandomNumber;
						iQuestionToAsk = skipNonPresentingItems(iQuestionToAsk, iSectionPoolID, userHash, responseBodyArrayList);
						// Update to a new round (and implicitly the database).
						int iNewRound = iModuleRound + 1;
						updateModuleStatusRound(iNewRound, iUserID, userHash, responseBodyArrayList);
					}



					// Finally, check for the marking of SectionSkipping standards.
					if (iQuestionsAskedHowManyTimes == (iPool - 1) &&
						skipAskH.Count == 0) {
						// If SectionSkipping > 0 and is not yet marked as modified...
						modifySkipSetting(iQuestionToAsk, 3, userHash, responseBodyArrayList);
					}
				}

			} else {
				AppendHtmlTotalFeedbackMessage("Module Problem",
					"The mode of generation could not be matched.",
					"Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
				return 0;
			}


			// Next, Display the question that was selected.

			// The SectionOrigin process updates the module table, but then the
			// displaying of the item pulls the module row value from the module
			// hashtable; so during this changing operation, it has to update
			// the hashtable value for the ModuleItem to make sure that everything
			// works properly.

			iQuestionNumber = -1;
			// This maps the chosen Position to its ItemID. A failed query or a missing row means
			// the pool no longer matches the status. The user's status row is dropped and the hash
			// is reloaded, so the next request starts clean.
			sql = "Select ItemID from Pools where PoolID = " +
				iSectionPoolID + " and Position = " + iQuestionToAsk;
			samDataReader = SubmitSqlExecuteReader(sql, true, userHash); 


			if (samDataReader == null) {
				deleteUserFromModuleStatusTable(iUserID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);
				AppendHtmlTotalFeedbackMessage("Module Problem",
						"The attempt to select an item from the item pool failed.",
						"This can happen if an instructor edits a module in progress.",
						"If this keeps happening when you try to complete the module,",
						"please report this problem to your instructor.",
						userHash, responseBodyArrayList);
				return 0;
			}
			if(samDataReader.Read()) {
				iQuestionNumber = (int) samDataReader["ItemID"];
			}
			samDataReader.Close();
			if (iQuestionNumber == -1) {
				deleteUserFromModuleStatusTable(iUserID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);
				AppendHtmlTotalFeedbackMessage("Module Problem",
						"The attempt to select an item from the item pool failed.",
						"This can happen if an instructor edits a module in progress.",
						"If this keeps happening when you try to complete the module,",
						"please report this problem to your instructor.",
						userHash, responseBodyArrayList);
				return 0;
			}


			// Late questions are recorded directly. ModuleStatus is left untouched, so the current
			// position and phase survive.
			if (iAskingMode == c.ASK_TOO_LATE_QUESTION) {
				// A too late question is an additional question that was not
				// previously planned for but that is to be asked anyway.
				// The user must be responsible and still do everything else
				// in the module under consideration.
				// The call to recordItemResults also records that the module
				// was displayed, and displayItemForModule is not to be utilized
				// in this late item circumstance.
				string strQuestionID = "" + iQuestionNumber;

				// Generate state info and categorize question.
				GetTestItemCategory(strQuestionID, userHash);

				// Get the round number that was set by GetTestItemCategory.
				iModuleRound = (int) userHash[c.MODULE_ROUND];

				samItem.recordItemResults(c.NEW_RECORD, iTestingMode,
						iUserID, strQuestionID,
						26,
						iModuleID, iModuleSection, iSectionPoolID, iQuestionToAsk,
						iCourse, iSyllabus, iModuleEventID.ToString(), iModuleTry, iModuleRound,
						"", 0, "", lngThisMoment,
						userHash, responseBodyArrayList);
				return c.ASKED_AND_RECORDED_ANOTHER_LATE_QUESTION;
			}


			// Record a new issue for the latest question that is being displayed,
			int intRow;
			// Item and Phase are stored before display. displayItemForModule reads MODULE_ITEM
			// from the hash, so the hash is reloaded first; otherwise the previous item would be
			// shown.
			sql = 	"update ModuleStatus set Item = " + iQuestionToAsk +
					", Phase = " + c.MODULE_PHASE_DISPLAY_ITEM +
					", ItemBegan = '" + lngThisMoment.ToString() +
					"' where UserID = " + iUserID +
					" and CourseID = " + iCourse;
			intRow = SubmitSQLExecuteNonQuery(sql, userHash);

			// Check return code for the update of a row.
			if (intRow == 0) {  // Nothing existed, nothing changed.
				AppendHtmlTotalFeedbackMessage("Module Not Changed",
						"The exam was not changed because of an sql problem changing the title in the exam index.",
						"", "", "",
						userHash, responseBodyArrayList);
				return 0;
			}


			// Cause the question screen to be displayed.
			fillHashWithModuleStatusValues(userHash);
			displayItemForModule(userHash, responseBodyArrayList);
			return iOutcome;
		}





		/// <summary>
		/// Returns the first Position at or after iNextQuestionToAsk whose item is not in the
		/// excluded categories. If no Pools row exists there, it returns that Position unchanged,
		/// so callers see a number past the pool rather than an error. Each step runs one query
		/// plus GetTestItemCategory, which also writes state into userHash.
		/// </summary>
		public int skipNonPresentingItems(int iNextQuestionToAsk, int intPoolID, Hashtable userHash, ArrayList responseBodyArrayList) {
			// Advance past the items of the skipped categories.
			string sql = "";
			int iItemID = -1;
			bool bQuestionHasBeenFound = false;
			while (!bQuestionHasBeenFound) {
				object oo;
				sql = "Select ItemID from Pools where PoolID = " + intPoolID + " and Position = " + iNextQuestionToAsk;
				oo = SubmitSqlExecuteScalar(sql, userHash); 
				if (oo == null) {
					return iNextQuestionToAsk;
				} else {
					iItemID = (int) oo;
					string strQuestionID = "" + iItemID;
					int iTestCategory = GetTestItemCategory(strQuestionID, userHash);
					// This excluded set must match the one in isItemDisplayable, or the two
					// methods will disagree about which items present.
					if (iTestCategory != 24 && 
						iTestCategory != 25 && 
						iTestCategory != 26 && 
						iTestCategory != 27 &&
						iTestCategory != c.ITEM_LEFT_SIDEBAR && 
						iTestCategory != c.ITEM_RIGHT_SIDEBAR && 
						iTestCategory != 30) {
						bQuestionHasBeenFound = true;
						break;
					} else {
						iNextQuestionToAsk++;
					}
				}
			}
			return iNextQuestionToAsk;
		}

		/// <summary>
		/// Answers for a single Position without advancing. A missing Pools row counts as not
		/// displayable.
		/// </summary>
		public bool isItemDisplayable(int iItemToCheck, int intPoolID, Hashtable userHash, ArrayList responseBodyArrayList) {
			// Check the category of the item at this position.
			string sql = "";
			int iItemID = -1;
			sql = "Select ItemID from Pools where PoolID = " + intPoolID + " and Position = " + iItemToCheck;
			object oo;
			oo = SubmitSqlExecuteScalar(sql, userHash); 
			if (oo != null) {
				iItemID = (int) oo;
			} else {
				return false;
			}
			string strQuestionID = "" + iItemID;
			int iTestCategory = GetTestItemCategory(strQuestionID, userHash);
			// Keep this list in step with skipNonPresentingItems.
			if (iTestCategory != 24 && 
				iTestCategory != 25 && 
				iTestCategory != 26 && 
				iTestCategory != 27 &&
				iTestCategory != c.ITEM_LEFT_SIDEBAR && 
				iTestCategory != c.ITEM_RIGHT_SIDEBAR && 
				iTestCategory != 30) {
				return true;
			}
			return false;
		}


		// Pull in the current item of the module from its position.
		public void displayItemForModule(Hashtable userHash, ArrayList responseBodyArrayList) {
			int iPoolID = (int) userHash[c.SECTION_POOL_ID];
			int iPosition = (int) userHash[c.MODULE_ITEM];
			int iModuleID = (int) userHash[c.MODULE_ID];

			int iItemAID = getItemIDforItemInPool(iPosition, iPoolID, userHash, responseBodyArrayList);
			if (iItemAID == -1) {
				AppendHtmlTotalFeedbackMessage("Item Not Found",
						"The item was not found.",
						"Please report this problem to your instructor.", "", "", userHash, responseBodyArrayList);
				return;
			}


			string strQuestionID = "" + iItemAID;



			// A section in a course is just a 'Exam' instead of a quiz or a test
			// or a strand, so that is denoted here, with potential updating.
			int iModuleType = (int) userHash[c.MODULE_TYPE];
			int iTestingMode = c.DISPLAYforEXAM;
			if (iModuleType == c.MODULE_TYPE_STRAND) {
				iTestingMode = c.DISPLAYforSTRAND;
			} else if (iModuleType == c.MODULE_TYPE_SURVEY) {
				iTestingMode = c.DISPLAYforSURVEY;
			} else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
				iTestingMode = c.DISPLAYforDIAGNOSTIC;
			}


			Item item = new Item();
			item.HtmlDisplayItem(strQuestionID,
					iTestingMode,
					0, 0,
					iPoolID.ToString(),
					iPosition.ToString(),
					"",
					"",
					"", "", "", "",
					userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
					c.bCenteringDueToSidebar,
					responseBodyArrayList);
		}
		/// <summary>
		/// Averages the section scores of this try, weighted by each section's Weight. It then
		/// replaces the Records row (unless mode is 1) and the ModuleResults row for Section 1, and
		/// finally moves the module to its end phase.
		/// </summary>
		public void concludeModule(Hashtable userHash, ArrayList responseBodyArrayList) {
			int iModuleID = (int) userHash[c.MODULE_ID];
			int iModuleSection = (int) userHash[c.MODULE_SECTION];
			int iModuleMode = (int) userHash[c.MODULE_MODE];
			int iModuleCriterion = (int) userHash[c.MODULE_CRITERION];
			int iModuleReviewing = (int) userHash[c.MODULE_REVIEWING];
			int iModuleSectionCount = (int) userHash[c.MODULE_SECTION_COUNT];
			int iModuleTry = (int) userHash[c.MODULE_TRY];
			string strModuleTitle = (string) userHash[c.MODULE_TITLE];
			int iEventID = (int) userHash[c.MODULE_EVENT_ID];
			int iSyllabus = (int) userHash[c.SYLLABUS];
			int iUserID = (int) userHash[c.ID];
			int iCourse = (int) userHash[c.COURSE];
			int iSectionScoring = (int) userHash[c.SECTION_SCORING];
			int iSectionFeedbackMode = (int) userHash[c.SECTION_FEEDBACK_MODE];


			int iModuleType = (int) userHash[c.MODULE_TYPE];
			int iTestingMode = c.DISPLAYforEXAM;
			if (iModuleType == c.MODULE_TYPE_STRAND) {
				iTestingMode = c.DISPLAYforSTRAND;
			} else if (iModuleType == c.MODULE_TYPE_SURVEY) {
				iTestingMode = c.DISPLAYforSURVEY;
			} else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
				iTestingMode = c.DISPLAYforDIAGNOSTIC;
			}

			string sql = "";
			int intRow = 0;
			ArrayList scoresHardcoded100AL = new ArrayList();
			ArrayList weightsHardcoded1AL = new ArrayList();
			ArrayList sectionsHardcoded0AL = new ArrayList();
			bool badArrayLists = true;
			bool badWeights = true;
			int iScore = 0;
			int intWeight = 0;
			int iSection = 0;
			SqlDataReader samDataReader;
			// Sections come back in order, and weights are fetched in the same order, so index i
			// of both lists refers to the same section.
			sql =	"Select Score, Section from ModuleResults where UserID = " + iUserID +
					" and ModuleID = " + iModuleID +
					" and Retry = " + iModuleTry +
					" and SyllabusID = " + iSyllabus +
					" and CourseID = " + iCourse +
					" and EventID = " + iEventID + " order by Section";
			samDataReader = SubmitSqlExecuteReader(sql, true, userHash);
			if (samDataReader != null) {
				while(samDataReader.Read()) {
					badArrayLists = false;
					iScore = (int) samDataReader["Score"];
					scoresHardcoded100AL.Add(iScore);
					iSection = (int) samDataReader["Section"];
					sectionsHardcoded0AL.Add(iSection);
				}
				samDataReader.Close();
			} else {
				badArrayLists = true;
			}



			if (!badArrayLists) {
				// Get the weights using the sections, in the same loop order..
				int hh = 0, iWeight = 0;

				for (hh = 0; hh < sectionsHardcoded0AL.Count; hh++) {
					int iSectionToUse = (int) sectionsHardcoded0AL[hh];
					// Section in ModuleResults is 0-based here, while Modules is 1-based. The
					// lists stay aligned only if each query returns exactly one Weight row.
					sql = "Select Weight from Modules where ModuleID = " +
						iModuleID +
						" and Section = " + (iSectionToUse + 1);
					samDataReader = SubmitSqlExecuteReader(sql, true, userHash);
					if (samDataReader != null) {
						while(samDataReader.Read()) {
							badWeights = false;
							iWeight = (int) samDataReader["Weight"];
							weightsHardcoded1AL.Add(iWeight);
						}
						samDataReader.Close();
					} else {
						badWeights = true;
					}
				}
			}

			// Now sum all of the Score*Weight terms divided by sum of the weights.
			int i, score, weight;
			int iScoreAverage = 0, iScoreAverageWeighted = 0, iWeighSum = 0;
			// If either read failed or found no rows, no records are written, yet the module still
			// moves to its end phase below.
			if (!badArrayLists && !badWeights) { // Else left as 0 in error situation.
				for (i = 0; i < scoresHardcoded100AL.Count; i++) {
					score = (int) scoresHardcoded100AL[i];
					weight = (int) weightsHardcoded1AL[i];
					// A zero or negative weight counts as 1. For example, scores 80 and 90 with
					// weights 1 and 3 give (80 + 270) / 4 = 87, since integer division drops the
					// .5.
					if (weight < 1) {
						weight = 1; // algorithm unbreak
					}
					iScoreAverageWeighted += score * weight;
					iWeighSum += weight;
				}
				// The sum of weights is at least 1 per row, so it is 0 only when there are no
				// rows. That cannot happen here, but the guard keeps the division defined.
				if (iWeighSum == 0) {
					iWeighSum = 1;
				}
				iScoreAverage = iScoreAverageWeighted / iWeighSum;

				JavaDate javadate = new JavaDate();
				long lngThisMoment = javadate.getTime();


				// Unless the tries are uncounted, add to the records table the
				// achievement of the module in question, and delete the former
				// record for this event.

				if (iModuleMode != 1) {

					sql =	"delete from Records where UserID = " + iUserID +
						" and CourseID = " + iCourse +
						" and SyllabusID = " + iSyllabus +
						" and EventID = " + iEventID + "";
					intRow = SubmitSQLExecuteNonQuery(sql, userHash);
					// No error check, because if it was not there before, then
					// it is still not there.


					sql =	"insert into Records values (" +
						iCourse + ", " + iUserID + ", " +
						iSyllabus + ", " + iEventID + ", " +
						"'" + lngThisMoment.ToString() +
						"', '" + iScoreAverage + "', null, 1, 3, 0, '', '')";
					intRow = SubmitSQLExecuteNonQuery(sql, userHash);
				}



				// Clear out any old results, and do so for ModuleResults;
				// delete the prior record no matter what is happening.
				sql =	"delete from ModuleResults where UserID = " + iUserID +
						" and ModuleID = " + iModuleID +
						" and CourseID = " + iCourse +
						" and SyllabusID = " + iSyllabus +
						" and EventID = " + iEventID +
						" and Section = 1";
				intRow = SubmitSQLExecuteNonQuery(sql, userHash);
				// No error check, because if it was not there before, then
				// it is still not there.


				sql =	"insert into ModuleResults values (" +
						iUserID + ", " + iModuleID + ", 1, " +
						iModuleTry + ", " +
						iScoreAverage + ", " +
						iCourse + ", " + iSyllabus + ", " +
						iEventID +
						", " + iTestingMode + ", " +
						"'" + lngThisMoment.ToString() + "')";
				intRow = SubmitSQLExecuteNonQuery(sql, userHash);


				// Check return code for the insert of a row.
				if (intRow == 0) {  // Nothing existed, nothing added.
					AppendHtmlTotalFeedbackMessage("Module Not Changed",
							"The exam was not changed because of an sql problem changing the title in the exam index.",
							"", "", "",
							userHash, responseBodyArrayList);
					return;
				}
			}



			// Begin the new efforts to display everything.
			// Do similar displays for quiz, exam, etc.
			updateModuleStatusPhase(c.MODULE_PHASE_END_MODULE, iUserID, userHash, responseBodyArrayList);
			displayEndModuleScreen(userHash, responseBodyArrayList);
		}
	} // end of class
}
