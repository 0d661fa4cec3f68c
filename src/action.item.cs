using System;
using System.Collections;
using System.Web;

namespace Serf {
	public partial class Item : Serf.Utility {

		/// <summary>
		/// Only entries whose parameter is 40 act. The text, shuffle, feedback and wrongback lists
		/// must be at least as long as parameterArrayList. The parameter and shuffle entries must
		/// be boxed ints, or the casts throw.
		/// </summary>
		public void scanItemForPresentationSettingsAndSetThem ( string sItemID, int iNumberOfParameters, ArrayList parameterArrayList, ArrayList  textArrayList, ArrayList  positionArrayList, ArrayList  shuffleArrayList, ArrayList  feedbackArrayList, ArrayList  wrongbackArrayList, Hashtable userHash, ArrayList responseBodyArrayList ) {

			int thisParameter = -1;
			string thisText = "";
			int thisShuffle = -1;
			string thisFeedback = "";
			string thisWrongback = "";

			for ( int parmsDone=0; parmsDone < parameterArrayList.Count ; parmsDone++ ) {

				thisParameter = (int)parameterArrayList[parmsDone];
				thisText = ( string ) textArrayList[ parmsDone ];
				thisShuffle = (int) shuffleArrayList[parmsDone];
				thisFeedback = ( string ) feedbackArrayList[ parmsDone ];
				thisWrongback = ( string ) wrongbackArrayList[ parmsDone ];

				if ( thisParameter == 40 ) {
					
					// Every parameter-40 entry clears all panels before adding its own text as a
					// panel, so with several such entries only the last one's panel remains.
					RemoveAllPanelsFromControlPanelArrayList ( userHash );

					// A shuffle value of 1, 2 or 3 suppresses the default control panel or places
					// it below or above. Any other value leaves its placement unchanged.
					if ( thisShuffle == 1 ) {
						SuppressDefaultControlPanel ( userHash );
					} else if ( thisShuffle == 2 ) {
						PositionDefaultControlPanelBelow ( userHash );
					} else if ( thisShuffle == 3 ) {
						PositionDefaultControlPanelAbove ( userHash );
					}

					AddPanelToControlPanelArrayList ( thisText, userHash );
				}
			}
		}

		public void slider ( Hashtable userHash, ArrayList responseBodyArrayList ) {

			String undifferentiatedCommand = (String) userHash["Command"];

			int firstPeriod = undifferentiatedCommand.IndexOf(".");
			// A six-character verb prefix is skipped. The remaining fields are separated by
			// periods, and the format takes everything after the eighth period, so it may itself
			// contain periods. With the first period at index 7, the judgement type is the single
			// character at index 6. A command with fewer than eight periods makes IndexOf return
			// -1, and Substring then throws.
			String sJudgementType = "" + undifferentiatedCommand.Substring(6, firstPeriod - 6);

			int secondPeriod = undifferentiatedCommand.IndexOf(".", firstPeriod + 1);
			String sNumberOfOptions = "" + undifferentiatedCommand.Substring(firstPeriod + 1, secondPeriod - (firstPeriod + 1));

			int thirdPeriod = undifferentiatedCommand.IndexOf(".", secondPeriod + 1);
			String sStem = "" + undifferentiatedCommand.Substring(secondPeriod + 1, thirdPeriod - (secondPeriod + 1));

			int fourthPeriod = undifferentiatedCommand.IndexOf(".", thirdPeriod + 1);
			String sCorrectOption = "" + undifferentiatedCommand.Substring(thirdPeriod + 1, fourthPeriod - (thirdPeriod + 1));

			int fifthPeriod = undifferentiatedCommand.IndexOf(".", fourthPeriod + 1);
			String sCorrectFeedback = "" + undifferentiatedCommand.Substring(fourthPeriod + 1, fifthPeriod - (fourthPeriod + 1));

			int sixthPeriod = undifferentiatedCommand.IndexOf(".", fifthPeriod + 1);
			String sWrongFeedback = "" + undifferentiatedCommand.Substring(fifthPeriod + 1, sixthPeriod - (fifthPeriod + 1));

			int seventhPeriod = undifferentiatedCommand.IndexOf(".", sixthPeriod + 1);
			String sHasTimeLimit = "" + undifferentiatedCommand.Substring(sixthPeriod + 1, seventhPeriod - (sixthPeriod + 1));

			int eighthPeriod = undifferentiatedCommand.IndexOf(".", seventhPeriod + 1);
			String sTimeLimit = "" + undifferentiatedCommand.Substring(seventhPeriod + 1, eighthPeriod - (seventhPeriod + 1));

			String sFormat = "" + undifferentiatedCommand.Substring(eighthPeriod + 1);

			judgeAnswer(sJudgementType, sNumberOfOptions, sStem, sCorrectOption, sCorrectFeedback, sWrongFeedback, sHasTimeLimit, sTimeLimit, sFormat, userHash, responseBodyArrayList);

		} // end slider

		public void changeSurveySlider ( Hashtable userHash, ArrayList responseBodyArrayList ) {

			String undifferentiatedCommand = (String)userHash["Command"];

			int firstPeriod = undifferentiatedCommand.IndexOf(".");
			// The layout matches slider, but behind an eighteen-character prefix and with the item
			// ID as an extra second field, so nine periods are required.
			String sJudgementType = "" + undifferentiatedCommand.Substring(18, firstPeriod - 18);

			int secondPeriod = undifferentiatedCommand.IndexOf(".", firstPeriod + 1);
			String sItem = "" + undifferentiatedCommand.Substring(firstPeriod + 1, secondPeriod - (firstPeriod + 1));

			int thirdPeriod = undifferentiatedCommand.IndexOf(".", secondPeriod + 1);
			String sNumberOfOptions = "" + undifferentiatedCommand.Substring(secondPeriod + 1, thirdPeriod - (secondPeriod + 1));

			int fourthPeriod = undifferentiatedCommand.IndexOf(".", thirdPeriod + 1);
			String sStem = "" + undifferentiatedCommand.Substring(thirdPeriod + 1, fourthPeriod - (thirdPeriod + 1));

			int fifthPeriod = undifferentiatedCommand.IndexOf(".", fourthPeriod + 1);
			String sCorrectOption = "" + undifferentiatedCommand.Substring(fourthPeriod + 1, fifthPeriod - (fourthPeriod + 1));

			int sixthPeriod = undifferentiatedCommand.IndexOf(".", fifthPeriod + 1);
			String sCorrectFeedback = "" + undifferentiatedCommand.Substring(fifthPeriod + 1, sixthPeriod - (fifthPeriod + 1));

			int seventhPeriod = undifferentiatedCommand.IndexOf(".", sixthPeriod + 1);
			String sWrongFeedback = "" + undifferentiatedCommand.Substring(sixthPeriod + 1, seventhPeriod - (sixthPeriod + 1));

			int eighthPeriod = undifferentiatedCommand.IndexOf(".", seventhPeriod + 1);
			String sHasTimeLimit = "" + undifferentiatedCommand.Substring(seventhPeriod + 1, eighthPeriod - (seventhPeriod + 1));

			int ninthPeriod = undifferentiatedCommand.IndexOf(".", eighthPeriod + 1);
			String sTimeLimit = "" + undifferentiatedCommand.Substring(eighthPeriod + 1, ninthPeriod - (eighthPeriod + 1));

			String sFormat = "" + undifferentiatedCommand.Substring(ninthPeriod + 1);

			Hashtable itemParmsHash = new Hashtable();
			getTestItemParametersIntoHash(sItem, itemParmsHash, userHash, responseBodyArrayList);

			ArrayList parameterArrayList = new ArrayList();
			ArrayList textArrayList = new ArrayList();
			ArrayList positionArrayList = new ArrayList();
			ArrayList shuffleArrayList = new ArrayList();
			ArrayList feedbackArrayList = new ArrayList();
			ArrayList wrongbackArrayList = new ArrayList();

			int iNumberOfParameters = collectItemEntriesIntoArrayLists(sItem, parameterArrayList, textArrayList, positionArrayList, shuffleArrayList, feedbackArrayList, wrongbackArrayList, userHash, responseBodyArrayList);
			// Presentation settings are written into userHash before
			// judgeAnswerReturnResultInArrayList runs, so the control-panel choice is already in
			// place when the answer is judged.
			scanItemForPresentationSettingsAndSetThem(sItem, iNumberOfParameters, parameterArrayList, textArrayList, positionArrayList, shuffleArrayList, feedbackArrayList, wrongbackArrayList, userHash, responseBodyArrayList);

			judgeAnswerReturnResultInArrayList(
				sJudgementType, sItem, sNumberOfOptions,
				sStem, sCorrectOption, sCorrectFeedback,
				sWrongFeedback, sHasTimeLimit, sTimeLimit, sFormat,
				true, itemParmsHash, iNumberOfParameters,
				parameterArrayList, textArrayList, positionArrayList,
				shuffleArrayList, feedbackArrayList, wrongbackArrayList
				, userHash, responseBodyArrayList );

			int intCourseID = (int)userHash["Syllabus"];

			Exam exam = new Exam();
			// After judging, the survey is shown again for review. The review command joins stem,
			// format and course ID with periods.
			String sParameters = "reviewSurvey0." + sStem + "." + sFormat + "." + intCourseID;
			exam.reviewModule(c.MODULE_TYPE_SURVEY, 0, sParameters, userHash, responseBodyArrayList);

		} // end changeSurveySlider

		public void strandNext ( Hashtable userHash, ArrayList responseBodyArrayList ) {

			String sCommand = (String) userHash["Command"];

			int firstDot = sCommand.IndexOf(".");
			// The first ten characters are the command verb and are skipped. The fields that
			// follow are option type, strand code, pool ID, item and section, separated by
			// periods, with the section running to the end. All four periods are required: a
			// missing one makes IndexOf return -1 and Substring throw.
			String sOptionType = "" + sCommand.Substring(10, firstDot - 10);

			int secondDot = sCommand.IndexOf(".", firstDot + 1);
			String sStrandCode = "" + sCommand.Substring(firstDot + 1, secondDot - (firstDot + 1));

			int thirdDot = sCommand.IndexOf(".", secondDot + 1);
			String sPoolID = "" + sCommand.Substring(secondDot + 1, thirdDot - (secondDot + 1));

			int fourthDot = sCommand.IndexOf(".", thirdDot + 1);
			String sItem = "" + sCommand.Substring(thirdDot + 1, fourthDot - (thirdDot + 1));

			String sSection = "" + sCommand.Substring(fourthDot + 1);

			Exam exam = new Exam();

			int intID = (int)userHash["ID"];
			// Convert.ToInt32 throws FormatException for a non-numeric pool, item or section
			// field, before any state is changed.
			int intPoolID = Convert.ToInt32(sPoolID);
			int intPosition = Convert.ToInt32(sItem);
			int intSection = Convert.ToInt32(sSection);

			int intStoredPosition = -1;
			if (userHash.ContainsKey("ModuleItem")) {
				intStoredPosition = (int)userHash["ModuleItem"];
			}

			int intStoredPoolID = -1;
			if (userHash.ContainsKey("ModulePoolID")) {
				intStoredPoolID = (int)userHash["ModulePoolID"];
			}

			int intStoredSection = -1;
			if (userHash.ContainsKey("ModuleSection")) {
				intStoredSection = (int)userHash["ModuleSection"];
			}

			// The position carried in the command takes precedence over the stored one, which is
			// rewritten in userHash and in the module status. A stored -1 means the key was
			// absent, so nothing is reconciled.
			if ((intStoredPosition != -1) && (intStoredPosition != intPosition)) {
				// ouch, we have an inconsistency
				userHash.Remove("ModuleItem");
				// Add follows Remove because Hashtable.Add throws when the key already exists.
				userHash.Add("ModuleItem", intPosition);
				// Rebuilding sItem from the parsed number normalizes it, so "007" becomes "7".
				sItem = "" + intPosition;
				exam.updateModuleStatusItem(intPosition, intID, userHash, responseBodyArrayList);
			}

			if ((intStoredPoolID != -1) && (intStoredPoolID != intPoolID)) {
				// ouch, we have an inconsistency
				userHash.Remove("ModulePoolID");
				userHash.Add("ModulePoolID", intPoolID);
				sPoolID = "" + intPoolID;
				exam.updateModuleStatusPoolID(intPoolID, intID, userHash, responseBodyArrayList);
			}

			if ((intStoredSection != -1) && (intStoredSection != intSection)) {
				// ouch, we have an inconsistency
				userHash.Remove("ModuleSection");
				userHash.Add("ModuleSection", intSection);
				exam.updateModuleStatusSection(intSection, intID, userHash, responseBodyArrayList);
			}

			String undifferentiatedCommand = "";
			String sOptionOne = "";
			String sOptionTwo = "";
			String sOptionThree = "";
			String sOptionFour = "";

			// The command and the four option strings are passed empty. Only option type, strand
			// code, pool ID and item carry values here.
			judgeAnswer(
				undifferentiatedCommand, sOptionType, sStrandCode, sPoolID, sItem,
				sOptionOne, sOptionTwo, sOptionThree, sOptionFour,
				userHash, responseBodyArrayList);

		} // end strandNext

		public void strandBack ( Hashtable userHash, ArrayList responseBodyArrayList )
		{

			String sCommand = (String) userHash["Command"];

			int firstDot = sCommand.IndexOf(".");
			String sOptionType = "" + sCommand.Substring(10, firstDot - 10);

			int secondDot = sCommand.IndexOf(".", firstDot + 1);
			String sStrandCode = "" + sCommand.Substring(firstDot + 1, secondDot - (firstDot + 1));

			int thirdDot = sCommand.IndexOf(".", secondDot + 1);
			String sPoolID = "" + sCommand.Substring(secondDot + 1, thirdDot - (secondDot + 1));

			int fourthDot = sCommand.IndexOf(".", thirdDot + 1);
			String sItem = "" + sCommand.Substring(thirdDot + 1, fourthDot - (thirdDot + 1));

			String sSection = "" + sCommand.Substring(fourthDot + 1);

			Exam exam = new Exam();

			int intID = (int)userHash["ID"];
			int intPoolID = Convert.ToInt32(sPoolID);
			int intPosition = Convert.ToInt32(sItem);
			int intSection = Convert.ToInt32(sSection);

			int intStoredPosition = -1;
			if (userHash.ContainsKey("ModuleItem")) {
				intStoredPosition = (int)userHash["ModuleItem"];
			}

			int intStoredPoolID = -1;
			if (userHash.ContainsKey("ModulePoolID")) {
				intStoredPoolID = (int)userHash["ModulePoolID"];
			}

			int intStoredSection = -1;
			if ( userHash.ContainsKey ( "ModuleSection" ) ) {
				intStoredSection = (int)userHash["ModuleSection"];
			}

			if ((intStoredPosition != -1) && (intStoredPosition != intPosition)) {
				// ouch, we have an inconsistency
				userHash.Remove("ModuleItem");
				userHash.Add("ModuleItem", intPosition);
				sItem = "" + intPosition;
				exam.updateModuleStatusItem(intPosition, intID, userHash, responseBodyArrayList);
			}

			if ((intStoredPoolID != -1) && (intStoredPoolID != intPoolID)) {
				// ouch, we have an inconsistency
				userHash.Remove("ModulePoolID");
				userHash.Add("ModulePoolID", intPoolID);
				sPoolID = "" + intPoolID;
				exam.updateModuleStatusPoolID(intPoolID, intID, userHash, responseBodyArrayList);
			}

			if ((intStoredSection != -1) && (intStoredSection != intSection)) {
				// ouch, we have an inconsistency
				userHash.Remove("ModuleSection");
				userHash.Add("ModuleSection", intSection);
				exam.updateModuleStatusSection(intSection, intID, userHash, responseBodyArrayList);
			}

			// now ... try to back up
			if (!moveBackOneItem(userHash, responseBodyArrayList)) {
				// couldn't back up? Then this is a survey, whose first question comes
				//  first, OR it's a module that used up the first item when competency was
				//  met; in either of these two cases, there is no backup, so return to
				//  the beginning of the activity

				if (intStoredPosition == -1) { // i.e., is a survey
					// Without a stored ModuleItem there is no module to conclude, so the learner
					// returns to the syllabus view.
					Syllabus syllabus = new Syllabus();
					syllabus.viewSyllabus(2, 0, null, userHash, responseBodyArrayList);
				} else { // is a module
					// conclude the module; no other module will be launched
					exam.concludeModule(userHash, responseBodyArrayList);
				} // survey, or module

			} else {
				// we have backed up, but we may have backed up into the first item presented,
				//  i.e. we are now at the beginning of the module; in this case, we should re-do beginModule
				if (!moveBackOneItem(userHash, responseBodyArrayList)) {
					// This branch is reached only when the first step back succeeded and a second
					// step found nothing earlier. The strand restarts from a rebuilt begin
					// command. Each of these unboxing casts throws if its key is absent from
					// userHash.
					int intModuleID = (int)userHash["ModuleID"];
					int intEventID = (int)userHash["ModuleEventID"];
					int intReturnToEventID = (int)userHash["ModuleReturnToEventID"];
					int intSyllabusID = (int)userHash["Syllabus"];
					int intModuleType = (int)userHash["ModuleType"];

					int intNewModuleType = intModuleType;

					// beginModule reads the module, event and syllabus from the strand's begin command.
					userHash["Command"] = "beginStrand" + (int)userHash["ModuleLaunchMode"] + "." + intModuleID + "." + intEventID + "." + intSyllabusID;
					exam.beginModule(intNewModuleType, "" + intReturnToEventID, userHash, responseBodyArrayList);
				} else {
					// if we get here, moveBackOneItem has changed userHash items intStoredPosition
					//  intStoredPoolID and intStoredSection to new values, so we refresh them
					//  in our local variables; we will forego checking for differences.
					intStoredPosition = (int)userHash["ModuleItem"];
					// After two successful steps, ModuleItem and ModulePoolID are two displayable
					// items back from where this method started. judgeAnswer receives that item
					// with blank answer fields.
					sItem = "" + intStoredPosition;
					intStoredPoolID = (int)userHash["ModulePoolID"];
					sPoolID = "" + intStoredPoolID;
					String aNoAnswerFoundButWeOnlyUseThisForData = "";
					String aNA1 = "";
					String aNA3 = "";
					String aNA5 = "";
					judgeAnswer ( "", sOptionType, sStrandCode, sPoolID, sItem, aNoAnswerFoundButWeOnlyUseThisForData, aNA1, aNA3, aNA5, userHash, responseBodyArrayList );
				} // you have not backed up into the first item of the module
			} // you have backed up, but now need to check for having gotten to the start of the module

		} // end strandBack

		/// <summary>
		/// Steps the stored module position back to the nearest earlier displayable item. It looks
		/// first within the current pool, then at the last displayable item of an earlier section.
		/// It returns false without changing ModuleItem, ModulePoolID or ModuleSection when any of
		/// those three keys is missing or -1, or when no earlier displayable item exists.
		/// </summary>
		public bool moveBackOneItem ( Hashtable userHash, ArrayList responseBodyArrayList ) {

			int intID = (int)userHash[ "ID" ];

			int intStoredPosition = -1;
			if (userHash.ContainsKey("ModuleItem")) {
				intStoredPosition = (int)userHash["ModuleItem"];
			}
			if (intStoredPosition == -1) {
				return false;
			}

			int intStoredPoolID = -1;
			if (userHash.ContainsKey("ModulePoolID")) {
				intStoredPoolID = (int)userHash["ModulePoolID"];
			}
			if (intStoredPoolID == -1) {
				return false;
			}

			int intStoredSection = -1;
			if ( userHash.ContainsKey ( "ModuleSection" ) ) {
				intStoredSection = (int)userHash["ModuleSection"];
			}
			if (intStoredSection == -1) {
				return false;
			}

			int intStoredModuleID = -1;
			if ( userHash.ContainsKey ( "ModuleID" ) ) {
				intStoredModuleID = (int)userHash["ModuleID"];
			}

			Exam exam = new Exam();

			int wantItem = intStoredPosition;
			bool wantItemFound = false;

			// first, try to figure out the previous item that is available within the same pool
			if (wantItem > 1) {
				bool wantItemWorked = false;
				while (!wantItemWorked) {
					wantItem--;
					if (wantItem == 0) {
						wantItemWorked = true;
					} else {
						if (exam.isItemDisplayable(wantItem, intStoredPoolID, userHash, responseBodyArrayList)) {
							// If isItemDisplayable returns false, we didn't want the item
							wantItemFound = true;
							wantItemWorked = true;
						}
					} // only if we haven't reached the first item yet
				} // continue as long as we haven't tried every number all the way down to the first item
			} // only if we are already at least at the second item


			if (wantItemFound) {

				userHash.Remove("ModuleItem");
				userHash.Add("ModuleItem", wantItem);

				exam.updateModuleStatusItem(wantItem, intID, userHash, responseBodyArrayList);

				return true; // signal that we handled the command
			}

			// if control comes here, we were on the first available item in this section

			// "try" to back up into the section prior to the current one

			// so ... first, set a pointer to the value(s) of the last section
			int wantSection = intStoredSection;
			int wantPoolID = -1;
			int wantItemMax = 0;

			// Earlier sections are tried in turn until one has a displayable item. When
			// wantSection reaches 0 the search ends with wantItemFound still false.
			if (wantSection > 1) { // the first section already is the first section, so we can't back up any more
				bool wantSectionWorked = false;
				while (!wantSectionWorked) {
					wantSection--;
					if (wantSection == 0) {
						wantSectionWorked = true;
					} else {

						// This call leaves SectionPoolID and SectionLength in userHash, and the
						// next two lines read them. It replaces any section values already there,
						// even when the search later fails.
						exam.fillHashWithModuleSectionParameters(intStoredModuleID, wantSection + 1, userHash, responseBodyArrayList);

						wantPoolID = (int)userHash["SectionPoolID"];
						int wantItemMaxTemp = (int)userHash["SectionLength"];

						// want item does not have to be 1,2, . . . ,n, because some items
						//  may not be relevant

						wantItemMax = wantItemMaxTemp + 1;
						if (wantItemMax > 1) {
							bool wantItemWorkedAgain = false;
							while (!wantItemWorkedAgain) {
								wantItemMax--;
								if (wantItemMax == 0) {
									wantItemWorkedAgain = true;
								} else {
									if (exam.isItemDisplayable(wantItemMax, wantPoolID, userHash, responseBodyArrayList)) {
										wantItemFound = true;
										wantItemWorkedAgain = true;
										wantSectionWorked = true;
									} // only if we found a useable item
								} // only if we haven't reached the first item yet
							} // continue as long as we haven't tried every number all the way down to the first item
						} // only if the previous section has at least one item

					} // want section > 0
				} // continue as long as we haven't tried every section all the way to the first
			} // only if we are already at least in the second section


			// A step within the pool changes only ModuleItem. A step into an earlier section must
			// move item, pool and section together, both in userHash and in the stored module
			// status.
			if (wantItemFound) {

				userHash.Remove("ModuleItem");
				userHash.Add("ModuleItem", wantItemMax);

				userHash.Remove("ModulePoolID");
				userHash.Add("ModulePoolID", wantPoolID);

				userHash.Remove("ModuleSection");
				userHash.Add("ModuleSection", wantSection);

				exam.updateModuleStatusItem(wantItemMax, intID, userHash, responseBodyArrayList);
				exam.updateModuleStatusPoolID(wantPoolID, intID, userHash, responseBodyArrayList);
				exam.updateModuleStatusSection(wantSection, intID, userHash, responseBodyArrayList);

				return true; // signal that we handled the command
			}

			return false;
		}

		public void area ( Hashtable userHash, ArrayList responseBodyArrayList ) {

			String undifferentiatedCommand = (String) userHash["Command"];

			int firstPeriod = undifferentiatedCommand.IndexOf(".");
			// A four-character prefix is skipped. The fields follow the slider layout, with the
			// number of mistakes and a specification in place of the option count and correct
			// option. Eight periods are required.
			String sJudgementType = "" + undifferentiatedCommand.Substring(4, firstPeriod - 4);

			int secondPeriod = undifferentiatedCommand.IndexOf(".", firstPeriod + 1);
			String sNumberOfMistakes = "" + undifferentiatedCommand.Substring(firstPeriod + 1, secondPeriod - (firstPeriod + 1));

			int thirdPeriod = undifferentiatedCommand.IndexOf(".", secondPeriod + 1);
			String sStem = "" + undifferentiatedCommand.Substring(secondPeriod + 1, thirdPeriod - (secondPeriod + 1));

			int fourthPeriod = undifferentiatedCommand.IndexOf(".", thirdPeriod + 1);
			String sSpecification = "" + undifferentiatedCommand.Substring(thirdPeriod + 1, fourthPeriod - (thirdPeriod + 1));

			int fifthPeriod = undifferentiatedCommand.IndexOf(".", fourthPeriod + 1);
			String sCorrectFeedback = "" + undifferentiatedCommand.Substring(fourthPeriod + 1, fifthPeriod - (fourthPeriod + 1));

			int sixthPeriod = undifferentiatedCommand.IndexOf(".", fifthPeriod + 1);
			String sWrongFeedback = "" + undifferentiatedCommand.Substring(fifthPeriod + 1, sixthPeriod - (fifthPeriod + 1));

			int seventhPeriod = undifferentiatedCommand.IndexOf(".", sixthPeriod + 1);
			String sHasTimeLimit = "" + undifferentiatedCommand.Substring(sixthPeriod + 1, seventhPeriod - (sixthPeriod + 1));

			int eighthPeriod = undifferentiatedCommand.IndexOf(".", seventhPeriod + 1);
			String sTimeLimit = "" + undifferentiatedCommand.Substring(seventhPeriod + 1, eighthPeriod - (seventhPeriod + 1));

			String sFormat = "" + undifferentiatedCommand.Substring(eighthPeriod + 1);

			judgeAnswer(sJudgementType, sNumberOfMistakes, sStem, sSpecification, sCorrectFeedback, sWrongFeedback, sHasTimeLimit, sTimeLimit, sFormat, userHash, responseBodyArrayList);

		} // end area

		/// <summary>
		/// Shows feedback for one answer and zeroes the score when an item or section time limit
		/// was exceeded. Depending on intPurpose, it then records the result and may append the
		/// score so far for the section.
		/// </summary>
		public void respondToAnswer (
			bool bAnswerIsCorrect, string sFeedback, int intPurpose,
			int intUserID, string sItemID, int iParameter, int intModuleID, int intSection,
			int intPoolID, int intPosition, int intCourseID, int intSyllabusID,
			string sEventID, int intRetry, int intRound, string sAnswer, int iScore,
			string sUserComment, string sGradeOnSyllabus, bool bUserIsChangingAnswerAtEndOfSection,
			Hashtable userHash, ArrayList responseBodyArrayList
			) {

			//##mod trans|t001|Response to a correct answer|
			//##mod trans|t002|Response to an incorrect answer|
			//##mod trans|t005|An indication that no grade will be given for this answer because the student had taken this exam already|
			//##mod trans|t007|Anouncement of the student's score thus far on this section of an exam|

			String sAnswerSring = "";

			Exam exam = new Exam();

			int intMode = c.NEW_RECORD;
			// A changed answer at the end of a section updates the existing record instead of
			// adding a new one.
			if (bUserIsChangingAnswerAtEndOfSection) {
				intMode = c.UPDATE_RECORD;
			}

			JavaDate jdAnswerTime = new JavaDate();
			long iAnswerTime = jdAnswerTime.getTime();

			if ( sFeedback != null && sFeedback.StartsWith ( "~~file~~" ) ) {
				// The eight-character ~~file~~ marker is stripped. The remainder goes to
				// GetSegmentsFromLongStringIntoString instead of having special codes replaced.
				sFeedback = GetSegmentsFromLongStringIntoString ( sFeedback.Substring ( 8 ), true, userHash, responseBodyArrayList );
			} else if ( sFeedback != null ) {
				sFeedback = ReplaceSerfSpecialCodesInText ( sFeedback, userHash, responseBodyArrayList );
			} // special code in feedback text

			// assume we will give some feedback on the answer given, whether or not
			// it is indicated as correct or incorrect, but we might
			// want to alter that feedback if the user took too long on the answer

			bool bNotEnough = false;
			String sMsg = "";

			long lmiItemBegan;
			int iTimeAllotted;
			long lmiTookToAnswer;

			if (intPurpose == c.DISPLAYforEXAM || intPurpose == c.DISPLAYforSTRAND ||
				intPurpose == c.DISPLAYforSURVEY || intPurpose == c.DISPLAYforDIAGNOSTIC) {
				lmiItemBegan = -1;
				if (userHash.ContainsKey("ModuleItemBegan")) {
					// ModuleItemBegan must hold a boxed long, or this cast throws.
					lmiItemBegan = (long) userHash["ModuleItemBegan"];
				}
				if (lmiItemBegan != -1 && lmiItemBegan > 0) {
					iTimeAllotted = exam.getTimeLimitForItemInPool(intPosition, intPoolID, userHash, responseBodyArrayList);
					if (iTimeAllotted > 0) {
						lmiTookToAnswer = iAnswerTime - lmiItemBegan;
						// The allotment is multiplied by 1000 to match the getTime difference.
						// With an allotment of 30, an answer 45000 after the start stamp is late,
						// but one at exactly 30000 is not.
						if (lmiTookToAnswer > iTimeAllotted*1000) {
							bNotEnough = true;
							//##mod trans|t004|Message when an exam item could not be answered in time|
							iScore = 0;
							sMsg = "<p>This item had a time limit, and you answered it too late.<br>Your score on this item, therefore, will count as zero.";
						} // answered too late
					} // there is a time limit
				} // if the item time-began time-stamp is missing or zero, we don't enforce time-expiration
			} else {
				// For purposes other than the four module displays, lateness is decided by
				// userRanOutOfTimeOnItem.
				if (userRanOutOfTimeOnItem(intUserID, sItemID, intModuleID, intSection, intPoolID, intPosition,
					intCourseID, intSyllabusID, sEventID, intRetry, intRound, userHash, responseBodyArrayList)) {
					bNotEnough = true;
					//##mod trans|t004|Message when an exam item could not be answered in time|
					iScore = 0;
					sMsg = "<p>This item had a time limit, and you answered it too late.<br>Your score on this item, therefore, will count as zero.";
				} // answered too late
			} // not coming from an examination environment

			// handle section time-expiration separately from item time-expiration
			int intModuleSectionTimeLimit = -1;
			if (userHash.ContainsKey("SectionTimeLimit")) {
				intModuleSectionTimeLimit = (int)userHash["SectionTimeLimit"];
			}
			if (intModuleSectionTimeLimit != -1 && intModuleSectionTimeLimit > 0) {
				// This check runs after the item check, so when both limits are exceeded the
				// section message replaces the item message.
				if (exam.hasSectionTimeExpired ( iAnswerTime, userHash, responseBodyArrayList )) {
					bNotEnough = true;
					iScore = 0;
					sMsg = "<p>You have exceeded the time limit on this section of the exam.<br>Your score on this item, therefore, will count as zero.";
				} // answered too late
			} // has section time-limit

			if (bAnswerIsCorrect) {

				if (sFeedback == null || sFeedback.Trim ( ).CompareTo ( "" ) == 0) {
					// Parameter 50 keeps empty feedback on a correct answer instead of getting the
					// default text.
					if (iParameter == 50) {
						sFeedback = "";
					} else {
						//##mod trans|t001|Response to a correct answer|
						sFeedback = GetTranslatedOrDefaultText ( c.TRANS_ItemFeedbackCorrect, userHash, responseBodyArrayList );
					}
				} // feedback is null or blank

				// if the user dawdled, we hijack the feedback to show the message and record the score
				if (bNotEnough) {
					// The zeroed score and parameter 26 are set before recordItemResults, so the
					// stored record carries both.
					sFeedback = sFeedback + sMsg;
					iParameter = 26;
				} // we need to hijack the feedback to show the message and record the score

				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars ( sFeedback, false ), false, responseBodyArrayList );

				if (intPurpose == c.DISPLAYforEXAM || intPurpose == c.DISPLAYforSTRAND ||
					intPurpose == c.DISPLAYforSURVEY || intPurpose == c.DISPLAYforDIAGNOSTIC ||
					intPurpose == c.DISPLAYforCHANGE) {
					// Module displays and changed answers are always recorded. The phase then
					// marks positive feedback, or positive feedback on a changed answer.
					recordItemResults(intMode, intPurpose, intUserID, sItemID, iParameter, intModuleID, intSection, intPoolID, intPosition,
						intCourseID, intSyllabusID, sEventID, intRetry, intRound, sAnswer, iScore, sUserComment, iAnswerTime, userHash, responseBodyArrayList);

					if (intPurpose == c.DISPLAYforEXAM || intPurpose == c.DISPLAYforSURVEY ||
						intPurpose == c.DISPLAYforDIAGNOSTIC || intPurpose == c.DISPLAYforSTRAND) {
						exam.updateModuleStatusPhase(c.MODULE_PHASE_POSITIVE_FEEDBACK, intUserID, userHash, responseBodyArrayList);
					} else if (intPurpose == c.DISPLAYforCHANGE) {
						exam.updateModuleStatusPhase(c.MODULE_PHASE_POSITIVE_FEEDBACK_CHANGED_ANSWER, intUserID, userHash, responseBodyArrayList);
					}
				} // display for real test items

				if (intPurpose == c.DISPLAYforSYLLABUS) {
					// On a syllabus event, the result is recorded only when there is no syllabus
					// grade or the event weight is 0. Otherwise the learner sees the
					// already-answered notice and nothing is recorded.
					int iWeighted = GetWeightOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
					if (sGradeOnSyllabus == null) {
						// individual items on a survey aren't weighted
						recordItemResults(intMode, intPurpose, intUserID, sItemID, iParameter, intModuleID, intSection, intPoolID, intPosition,
							intCourseID, intSyllabusID, sEventID, intRetry, intRound, sAnswer, iScore, sUserComment, iAnswerTime, userHash, responseBodyArrayList);
					} else if (iWeighted == 0) {
						// if the exam is not locally weighted or the user has not taken it yet, weight it
						recordItemResults(intMode, intPurpose, intUserID, sItemID, iParameter, intModuleID, intSection, intPoolID, intPosition,
							intCourseID, intSyllabusID, sEventID, intRetry, intRound, sAnswer, iScore, sUserComment, iAnswerTime, userHash, responseBodyArrayList);
						// no call to UpdateModuleStatus
					} else {
						//##mod trans|t005|An indication that no grade will be given for this answer because the student had taken this exam already|
						sAnswerSring = "<p>" + GetTranslatedOrDefaultText ( c.TRANS_ItemFeedbackAlreadyAnswered, userHash, responseBodyArrayList ) + "<p>";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sAnswerSring, true, responseBodyArrayList );
					} // decide to record or not
				} // display for learning-event

			} else if ( !bAnswerIsCorrect ) {

				if ( sFeedback == null || sFeedback.Trim().CompareTo ( "" ) == 0 ) {
					//##mod trans|t002|Response to an incorrect answer|
					sFeedback = GetTranslatedOrDefaultText ( c.TRANS_ItemFeedbackWrong, userHash, responseBodyArrayList );
				} // feedback is null or blank

				// if the user dawdled, we hijack the feedback to show the message and record the score
				if ( bNotEnough ) {
					sFeedback = sFeedback + sMsg;
					iParameter = 26;
				} // we need to hijack the feedback to show the message and record the score

				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars ( sFeedback, false ), false, responseBodyArrayList );

				if ( intPurpose == c.DISPLAYforEXAM || intPurpose == c.DISPLAYforSTRAND ||
					intPurpose == c.DISPLAYforSURVEY || intPurpose == c.DISPLAYforDIAGNOSTIC ||
					intPurpose == c.DISPLAYforCHANGE ) {
					recordItemResults(intMode, intPurpose, intUserID, sItemID, iParameter, intModuleID, intSection, intPoolID, intPosition,
						intCourseID, intSyllabusID, sEventID, intRetry, intRound, sAnswer, iScore, sUserComment, iAnswerTime, userHash, responseBodyArrayList);

					if ( intPurpose == c.DISPLAYforEXAM || intPurpose == c.DISPLAYforSTRAND||
						intPurpose == c.DISPLAYforSURVEY ||  intPurpose == c.DISPLAYforDIAGNOSTIC ) {
						exam.updateModuleStatusPhase(c.MODULE_PHASE_NEGATIVE_FEEDBACK, intUserID, userHash, responseBodyArrayList);
					} else if (intPurpose == c.DISPLAYforCHANGE) {
						exam.updateModuleStatusPhase(c.MODULE_PHASE_NEGATIVE_FEEDBACK_CHANGED_ANSWER, intUserID, userHash, responseBodyArrayList);
					}
				} // display for real test items

				if (intPurpose == c.DISPLAYforSYLLABUS) {
					int iWeighted = GetWeightOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
					if (sGradeOnSyllabus == null) {
						// individual items on a survey aren't weighted
						recordItemResults(intMode, intPurpose, intUserID, sItemID, iParameter, intModuleID, intSection, intPoolID, intPosition,
							intCourseID, intSyllabusID, sEventID, intRetry, intRound, sAnswer, iScore, sUserComment, iAnswerTime, userHash, responseBodyArrayList);
					} else if (iWeighted == 0) {
						// if the exam is not locally weighted or the user has not taken it yet, weight it
						recordItemResults(intMode, intPurpose, intUserID, sItemID, iParameter, intModuleID, intSection, intPoolID, intPosition,
							intCourseID, intSyllabusID, sEventID, intRetry, intRound, sAnswer, iScore, sUserComment, iAnswerTime, userHash, responseBodyArrayList);
						// no call to UpdateModuleStatus
					} else {
						//##mod trans|t005|An indication that no grade will be given for this answer because the student had taken this exam already|
						sAnswerSring = "<p>" + GetTranslatedOrDefaultText ( c.TRANS_ItemFeedbackAlreadyAnswered, userHash, responseBodyArrayList ) + "<p>";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sAnswerSring, true, responseBodyArrayList );
					} // decide to record or not
				} // display for learning-event

			} // answer is correct or incorrect

			int intModuleSectionScoring = -1;
			if ( userHash.ContainsKey ( "SectionScoring" ) ) {
				intModuleSectionScoring = (int)userHash["SectionScoring"];
			}

			// The score-so-far line appears only when SectionScoring is 1 and the answer does not
			// come from feedback, survey review or a changed answer.
			if ( intModuleSectionScoring != -1 && intModuleSectionScoring == 1 &&
				intPurpose != c.DISPLAYforFEEDBACKS &&
				intPurpose != c.DISPLAYforSURVEY_REVIEW &&
				intPurpose != c.DISPLAYforCHANGE ) {
					// we provide the score-thus-far indicator, if the learner is in a module scored
					// per section, after an item has been answered

					// sEventID is really a STRING, not an integer, but we need to calculate module score
					int intEventID = Convert.ToInt32(sEventID);
					// Convert.ToInt32 on sEventID throws FormatException for a non-numeric event
					// ID. A negative score so far is not shown.
					int iScoreSoFar = exam.getScoreSoFarForSectionOfModule(intUserID, c.TIME_DID_NOT_RUN_OUT, intModuleID, intSection, intPoolID, intCourseID, intSyllabusID, intEventID, intRetry, userHash, responseBodyArrayList);

					if (iScoreSoFar >= 0) {
						sAnswerSring = "<p>" + GetTranslatedOrDefaultText ( c.TRANS_ItemScoreSoFarBegin, userHash, responseBodyArrayList ) + iScoreSoFar + GetTranslatedOrDefaultText ( c.TRANS_ItemScoreSoFarEnd, userHash, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sAnswerSring, false, responseBodyArrayList );
					}
			} // PROVIDE interim section score if learner is taking the module

		} // end respondToAnswer

	}
}
