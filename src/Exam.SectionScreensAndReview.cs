using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Web;

namespace Serf
{
    /// <summary>
    /// Section timing, asked-question and skipping checks, the section screens (beginning, review,
    /// changing answers, user comments), survey and exam review, and self-assessment diagnoses.
    /// Like the other Exam files, each method reads the learner's module state from userHash and
    /// appends HTML fragments to responseBodyArrayList. The queries written here pass their values
    /// as parameters through the ...WithParameters calls of Utility.SqlAndMonitor.cs.
    /// </summary>
    public partial class Exam : Utility
    {
        /// <summary>
        /// The rows of ItemResults that belong to the current section of the learner's current
        /// try: user, module, event, section, syllabus, course and try. Its values come from
        /// getCurrentSectionParameters.
        /// </summary>
        private static string sCurrentSectionCondition =
            "UserID = @UserID and ModuleID = @ModuleID and EventID = @EventID and Section = @Section" +
            " and SyllabusID = @SyllabusID and CourseID = @CourseID and Retry = @Retry";

        /// <summary>
        /// ParameterID of the ItemResults row that marks an item the learner skipped. Such a row
        /// counts as asked, scores nothing and blocks competency (competencyHasBeenReached) until
        /// the item is answered, which replaces the row.
        /// </summary>
        private static int iSkippedItemParameterID = 25;

        /// <summary>
        /// True when the current section has a time limit (SectionTimeLimit, in seconds, above 0)
        /// and more than that time has passed between the section's beginning (ModuleSectionBegan,
        /// in milliseconds) and lngThisMoment. A section with no limit, or with no recorded
        /// beginning, never expires.
        /// </summary>
        public bool hasSectionTimeExpired(long lngThisMoment, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iSectionTimeLimit = -1;
            if (userHash.ContainsKey("SectionTimeLimit"))
            {
                iSectionTimeLimit = (int) userHash["SectionTimeLimit"];
            }
            if (iSectionTimeLimit <= 0)
            {
                return false;
            }
            long lngSectionBegan = -1;
            if (userHash.ContainsKey("ModuleSectionBegan"))
            {
                lngSectionBegan = (long) userHash["ModuleSectionBegan"];
            }
            if (lngSectionBegan <= 0)
            {
                return false;
            }
            // For example, a limit of 600 seconds expires 600000 milliseconds after the beginning.
            return (lngThisMoment - lngSectionBegan) > ((long) iSectionTimeLimit * 1000);
        }

        /// <summary>
        /// True when ItemResults already holds a row for the pool position iPosition in the
        /// current section, try and round. A skipped item counts as asked. A position past the end
        /// of the pool has no row, so the caller's scan forward always ends.
        /// </summary>
        public bool hasQuestionBeenAsked(int iPosition, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            Hashtable hashParameters = getCurrentSectionParameters(userHash);
            hashParameters.Add("@Round", (int) userHash["ModuleRound"]);
            hashParameters.Add("@Position", iPosition);
            string strSQL = "Select ItemID from ItemResults where " + sCurrentSectionCondition +
                " and Round = @Round and Position = @Position";
            object objResult = SubmitSqlExecuteScalarWithParameters(strSQL, hashParameters, userHash);
            return (objResult != null);
        }

        /// <summary>
        /// Collects the items of the current section and try that the learner skipped and has
        /// not answered since, oldest skip first: their pool positions into skipAskPositions and
        /// their ItemIDs into skipAskItemIDs, index for index. Returns false, after showing a
        /// message, when the ItemResults table cannot be read.
        /// </summary>
        public bool collectSkippingInformationIntoArrayLists(ArrayList skipAskPositions, ArrayList skipAskItemIDs,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            Hashtable hashParameters = getCurrentSectionParameters(userHash);
            hashParameters.Add("@ParameterID", iSkippedItemParameterID);
            string strSQL = "Select Position, ItemID from ItemResults where " + sCurrentSectionCondition +
                " and ParameterID = @ParameterID order by datalength(DateTime), DateTime";
            SqlDataReader readerSQLDataReader = SubmitSqlExecuteReaderWithParameters(strSQL, hashParameters, userHash);
            if (readerSQLDataReader == null)
            {
                AppendHtmlTotalFeedbackMessage("Module Problem",
                    "The items skipped in this section could not be read.",
                    "Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
                return false;
            }
            while (readerSQLDataReader.Read())
            {
                int intPosition = (int) readerSQLDataReader["Position"];
                // A position skipped twice is listed once.
                if (!skipAskPositions.Contains(intPosition))
                {
                    skipAskPositions.Add(intPosition);
                    skipAskItemIDs.Add((int) readerSQLDataReader["ItemID"]);
                }
            }
            readerSQLDataReader.Close();
            return true;
        }

        /// <summary>
        /// Sets the skip setting of the item at pool position iPosition, which is about to be
        /// displayed: 2 when it is the last skipped item and must be answered now, 3 when skipping
        /// is not offered for it (the last item of a section with nothing skipped). The setting
        /// is kept in userHash for the display that follows, and on the item's skip row, if it has
        /// one, so that a resumed display shows it as well. getCurrentItemSkipSetting reads it.
        /// </summary>
        public void modifySkipSetting(int iPosition, int iSkipSetting, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            userHash.Remove("ModuleItemSkipPosition");
            userHash.Add("ModuleItemSkipPosition", iPosition);
            userHash.Remove("ModuleItemSkipSetting");
            userHash.Add("ModuleItemSkipSetting", iSkipSetting);

            Hashtable hashParameters = getCurrentSectionParameters(userHash);
            hashParameters.Add("@ParameterID", iSkippedItemParameterID);
            hashParameters.Add("@Position", iPosition);
            hashParameters.Add("@Response", "" + iSkipSetting);
            string strSQL = "update ItemResults set Response = @Response where " + sCurrentSectionCondition +
                " and ParameterID = @ParameterID and Position = @Position";
            // No row is updated when the item was never skipped; the userHash value serves then.
            SubmitSQLExecuteNonQueryWithParameters(strSQL, hashParameters, userHash);
        }

        /// <summary>
        /// Returns the skip setting of the item being displayed (the current ModuleItem position):
        /// 0 when it may be skipped, 1 when it was skipped before and may be skipped again, 2 when
        /// it was skipped and must be answered now, 3 when skipping is not offered. A setting made
        /// by modifySkipSetting in this request comes first; otherwise the item's skip row decides.
        /// </summary>
        public int getCurrentItemSkipSetting(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iPosition = -1;
            if (userHash.ContainsKey("ModuleItem"))
            {
                iPosition = (int) userHash["ModuleItem"];
            }
            if (userHash.ContainsKey("ModuleItemSkipPosition") && ((int) userHash["ModuleItemSkipPosition"] == iPosition))
            {
                return (int) userHash["ModuleItemSkipSetting"];
            }

            Hashtable hashParameters = getCurrentSectionParameters(userHash);
            hashParameters.Add("@ParameterID", iSkippedItemParameterID);
            hashParameters.Add("@Position", iPosition);
            string strSQL = "Select Response from ItemResults where " + sCurrentSectionCondition +
                " and ParameterID = @ParameterID and Position = @Position";
            object objResult = SubmitSqlExecuteScalarWithParameters(strSQL, hashParameters, userHash);
            if (objResult == null)
            {
                return 0;
            }
            string strSetting = ((string) objResult).Trim();
            if (strSetting.Equals("2") || strSetting.Equals("3"))
            {
                return Convert.ToInt32(strSetting);
            }
            return 1;
        }

        /// <summary>
        /// Shows the page that opens the current section: its heading and title, the foreword, and
        /// the rules of the section (competency, number of questions, order, feedback, time limit,
        /// skipping and changing answers), with a Begin button that posts AskNextItem. A survey
        /// whose style asks for no directions goes straight to its first item.
        /// </summary>
        public void displayModuleBeginCurrentSectionForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iModuleID = (int) userHash["ModuleID"];
            int iModuleSection = (int) userHash["ModuleSection"];
            // A resumed module has only its status values loaded; the module and section settings
            // are read here then. The Modules row of status section n is section n + 1.
            if (!userHash.ContainsKey("ModuleSectionCount"))
            {
                fillHashWithModuleParameters(iModuleID, userHash);
            }
            if (!userHash.ContainsKey("SectionPoolID"))
            {
                fillHashWithModuleSectionParameters(iModuleID, iModuleSection + 1, userHash, responseBodyArrayList);
            }
            int iModuleType = (int) userHash["ModuleType"];
            int iModuleSectionCount = (int) userHash["ModuleSectionCount"];
            string strModuleTitle = (string) userHash["ModuleTitle"];
            string strSectionTitle = (string) userHash["SectionTitle"];
            string strForeward = (string) userHash["SectionForeward"];
            int iSectionGeneration = (int) userHash["SectionGeneration"];
            int iSectionLength = (int) userHash["SectionLength"];
            int iSectionItemsNonPresenting = (int) userHash["SectionItemsNonPresenting"];
            int iSectionCompetency = (int) userHash["SectionCompetency"];
            int iSectionCriterion = (int) userHash["SectionCriterion"];
            int iSectionScoring = (int) userHash["SectionScoring"];
            int iSectionFeedbackMode = (int) userHash["SectionFeedbackMode"];
            int iSectionTimeLimit = (int) userHash["SectionTimeLimit"];
            int iSectionSkipping = (int) userHash["SectionSkipping"];
            int iSectionChanging = (int) userHash["SectionChanging"];

            if (iModuleType == c.MODULE_TYPE_SURVEY)
            {
                string strSurveyFlag = (string) userHash["NoDirectionsInSurveys"];
                if (strSurveyFlag != null && strSurveyFlag.ToLower().Equals("yes"))
                {
                    askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                    return;
                }
            }

            // Texts for a module of one section speak of the exam, the others of this section.
            bool bOneSection = (iModuleSectionCount <= 1);
            string strMessage = "";

            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?AskNextItem", responseBodyArrayList);

            if (iModuleType == c.MODULE_TYPE_EXAM)
            {
                if (bOneSection)
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginningExam, userHash, responseBodyArrayList);
                }
                else
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginningExamSection, userHash, responseBodyArrayList) + iModuleSection;
                }
                AppendHtmlHeading(strMessage, true, false, 2, userHash, responseBodyArrayList);
            }
            else if (strModuleTitle != null)
            {
                AppendHtmlHeading(ConvertHtmlHexCodesToChars(StripHtml(strModuleTitle), false), true, false, 2, userHash, responseBodyArrayList);
            }
            if (strSectionTitle != null && strSectionTitle.Trim().Length > 0)
            {
                AppendHtmlHeading(ConvertHtmlHexCodesToChars(StripHtml(strSectionTitle), false), true, true, 0, userHash, responseBodyArrayList);
            }
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            if (iModuleType == c.MODULE_TYPE_EXAM && !bOneSection && strSectionTitle != null && strSectionTitle.Trim().Length > 0)
            {
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionTitledBegin, userHash, responseBodyArrayList) +
                    " <i>" + ConvertHtmlHexCodesToChars(StripHtml(strSectionTitle), false) + "</i>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            // The foreword is either literal text or, after "~~file~~", the name of a long string.
            if (strForeward != null && strForeward.Trim().Length > 0)
            {
                if (strForeward.StartsWith("~~file~~"))
                {
                    AppendHtmlLongString(strForeward.Substring(8), true, c.SCREENTEXTCOLOR, userHash, responseBodyArrayList);
                }
                else
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ReplaceSerfSpecialCodesInText(strForeward, userHash, responseBodyArrayList), true, responseBodyArrayList);
                }
                AppendHtmlBreak(responseBodyArrayList);
            }

            if (iModuleType == c.MODULE_TYPE_EXAM)
            {
                // Competency 2 keeps asking until the criterion is met over the last SectionLength
                // answers; otherwise the section has a fixed number of presenting items.
                if (iSectionCompetency == 2)
                {
                    if (bOneSection)
                    {
                        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnOneSection, userHash, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaOneBegin, userHash, responseBodyArrayList) + iSectionCriterion +
                            GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaOneMiddle, userHash, responseBodyArrayList) + iSectionLength +
                            GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaOneEnd, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnMultSections, userHash, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaMultBegin, userHash, responseBodyArrayList) + iSectionCriterion +
                            GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaMultMiddle, userHash, responseBodyArrayList) + iSectionLength +
                            GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaMultEnd, userHash, responseBodyArrayList);
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                }
                else
                {
                    int iItemsPresenting = iSectionLength - iSectionItemsNonPresenting;
                    if (bOneSection)
                    {
                        if (iItemsPresenting == 1)
                        {
                            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentOne, userHash, responseBodyArrayList);
                        }
                        else
                        {
                            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentMultBegin, userHash, responseBodyArrayList) + iItemsPresenting +
                                GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentMultEnd, userHash, responseBodyArrayList);
                        }
                    }
                    else
                    {
                        if (iItemsPresenting == 1)
                        {
                            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentOnePlural, userHash, responseBodyArrayList);
                        }
                        else
                        {
                            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentMultPluralBegin, userHash, responseBodyArrayList) + iItemsPresenting +
                                GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentMultPluralEnd, userHash, responseBodyArrayList);
                        }
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                }

                // Generation 2 picks the questions at random.
                if (iSectionGeneration == 2)
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleRandom, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                }

                // Scoring modes of 3 and above show no score (see displayModuleEndSectionScreen).
                // Feedback mode 1 gives feedback after each item, 2 at the end of the section and
                // 3 at the end of the exam; any other mode gives none.
                if (iSectionScoring < 3)
                {
                    if (iSectionFeedbackMode == 1)
                    {
                        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleRandomSeeScoreItems, userHash, responseBodyArrayList);
                    }
                    else if (bOneSection)
                    {
                        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleRandomSeeScoreEndExam, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleRandomSeeScoreEndOfMany, userHash, responseBodyArrayList);
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                }
                if (iSectionFeedbackMode == 1)
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackPerItem, userHash, responseBodyArrayList);
                }
                else if (iSectionFeedbackMode == 2 && !bOneSection)
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackPerSection, userHash, responseBodyArrayList);
                }
                else if (iSectionFeedbackMode == 2 || iSectionFeedbackMode == 3)
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackPerExam, userHash, responseBodyArrayList);
                }
                else if (bOneSection)
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackNoneDuringExam, userHash, responseBodyArrayList);
                }
                else
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackNoneDuringSection, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
            }

            // The time limit is held in seconds and told in hours, minutes and seconds, e.g. 3725
            // seconds as 1 hour, 2 minutes, 5 seconds. The pieces carry no spaces of their own.
            if (iSectionTimeLimit > 0)
            {
                if (bOneSection)
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleExamHasTimeLimit, userHash, responseBodyArrayList);
                }
                else
                {
                    strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionHasTimeLimit, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                int iHours = iSectionTimeLimit / 3600;
                int iMinutes = (iSectionTimeLimit % 3600) / 60;
                int iSeconds = iSectionTimeLimit % 60;
                bool bPieceWritten = false;
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinBegin, userHash, responseBodyArrayList);
                if (iHours > 0)
                {
                    strMessage += " " + iHours + " " + GetTranslatedOrDefaultText((iHours == 1) ? c.TRANS_ModuleMustCompleteWithinHour : c.TRANS_ModuleMustCompleteWithinHours, userHash, responseBodyArrayList);
                    bPieceWritten = true;
                }
                if (iMinutes > 0)
                {
                    if (bPieceWritten)
                    {
                        strMessage += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinConnect1, userHash, responseBodyArrayList);
                    }
                    strMessage += " " + iMinutes + " " + GetTranslatedOrDefaultText((iMinutes == 1) ? c.TRANS_ModuleMustCompleteWithinMinute : c.TRANS_ModuleMustCompleteWithinMinutes, userHash, responseBodyArrayList);
                    bPieceWritten = true;
                }
                if (iSeconds > 0)
                {
                    if (bPieceWritten)
                    {
                        strMessage += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinConnect2, userHash, responseBodyArrayList);
                    }
                    strMessage += " " + iSeconds + " " + GetTranslatedOrDefaultText((iSeconds == 1) ? c.TRANS_ModuleMustCompleteWithinSecond : c.TRANS_ModuleMustCompleteWithinSeconds, userHash, responseBodyArrayList);
                }
                strMessage += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteEndPunct, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
            }

            if (iModuleType == c.MODULE_TYPE_EXAM)
            {
                if (iSectionSkipping == 1)
                {
                    strMessage = GetTranslatedOrDefaultText(bOneSection ? c.TRANS_ModuleOkSkipThisExam : c.TRANS_ModuleOkSkipThisSection, userHash, responseBodyArrayList);
                }
                else
                {
                    strMessage = GetTranslatedOrDefaultText(bOneSection ? c.TRANS_ModuleNoSkipThisExam : c.TRANS_ModuleNoSkipThisSection, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                // Answers can be changed only when changing is 1 and the section is not of
                // competency kind 2, as askNextItem decides.
                if (iSectionChanging == 1 && iSectionCompetency != 2)
                {
                    strMessage = GetTranslatedOrDefaultText(bOneSection ? c.TRANS_ModuleOkChangeExam : c.TRANS_ModuleOkChangeSection, userHash, responseBodyArrayList);
                }
                else
                {
                    strMessage = GetTranslatedOrDefaultText(bOneSection ? c.TRANS_ModuleNoChangeExam : c.TRANS_ModuleNoChangeSection, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                strMessage = GetTranslatedOrDefaultText(bOneSection ? c.TRANS_ModuleClickBeginExam : c.TRANS_ModuleClickBeginSection, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
            }

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            int iButtonText = c.TRANS_ModuleClickBeginButton;
            if (iModuleType == c.MODULE_TYPE_STRAND)
            {
                iButtonText = c.TRANS_ModuleBeginStrandButton;
            }
            else if (iModuleType == c.MODULE_TYPE_SURVEY)
            {
                iButtonText = c.TRANS_ModuleBeginSurveyButton;
            }
            else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
            {
                iButtonText = c.TRANS_ModuleBeginAssessButton;
            }
            AppendHtmlSubmitButton(GetTranslatedOrDefaultText(iButtonText, userHash, responseBodyArrayList), false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Returns the CommentBox setting of the item with ItemID iItemID in pool iPoolID, or -1
        /// when the pool does not hold it. 1 means a comment box is offered for the item.
        /// </summary>
        public int getCommentBoxSettingForItemInPool(int iItemID, int iPoolID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intCommentBox = -1;
            Hashtable hashParameters = new Hashtable();
            hashParameters.Add("@PoolID", iPoolID);
            hashParameters.Add("@ItemID", iItemID);
            object objResult = SubmitSqlExecuteScalarWithParameters(
                "Select CommentBox from Pools where PoolID = @PoolID and ItemID = @ItemID order by Position", hashParameters, userHash);
            if (objResult != null)
            {
                intCommentBox = Convert.ToInt32(objResult);
            }
            return intCommentBox;
        }

        /// <summary>
        /// Collects one entry for each question asked in sections 1 to iSection of this try, in
        /// section and position order, over all its rounds: rounds start again at 0 in every
        /// section, so the current round iRound bounds nothing here. The lists run in step: the
        /// pool position (QidArrayList), the ItemID shown (qDisplayArrayList), the item category
        /// (qTypeArrayList), the lowest and highest Result recorded for it, its section
        /// (snQArrayList) and its pool (poolIDArrayList). Skip and breakout rows are not questions
        /// asked. Returns the number of entries.
        /// </summary>
        public int collectAskedQuestionInfoIntoArrayLists(int iUserID, int iModuleID, int iSection, int iTry, int iRound,
            int iSyllabusID, int iCourseID, int iEventID,
            ArrayList QidArrayList, ArrayList qDisplayArrayList, ArrayList qTypeArrayList,
            ArrayList qLowestScaleArrayList, ArrayList qHighestScaleArrayList,
            ArrayList snQArrayList, ArrayList poolIDArrayList,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            Hashtable hashParameters = new Hashtable();
            hashParameters.Add("@UserID", iUserID);
            hashParameters.Add("@ModuleID", iModuleID);
            hashParameters.Add("@Section", iSection);
            hashParameters.Add("@Retry", iTry);
            hashParameters.Add("@SyllabusID", iSyllabusID);
            hashParameters.Add("@CourseID", iCourseID);
            hashParameters.Add("@EventID", iEventID);
            hashParameters.Add("@Skipped", iSkippedItemParameterID);
            string strSQL = "Select ItemID, Section, PoolID, Position, Result from ItemResults where UserID = @UserID" +
                " and ModuleID = @ModuleID and Section > 0 and Section <= @Section and Retry = @Retry" +
                " and SyllabusID = @SyllabusID and CourseID = @CourseID and EventID = @EventID" +
                " and ParameterID <> 28 and ParameterID <> @Skipped order by Section, Position";
            SqlDataReader readerSQLDataReader = SubmitSqlExecuteReaderWithParameters(strSQL, hashParameters, userHash);
            if (readerSQLDataReader == null)
            {
                return 0;
            }
            while (readerSQLDataReader.Read())
            {
                int intItemID = (int) readerSQLDataReader["ItemID"];
                int intSection = (int) readerSQLDataReader["Section"];
                int intPoolID = (int) readerSQLDataReader["PoolID"];
                int intPosition = (int) readerSQLDataReader["Position"];
                int intResult = Convert.ToInt32(readerSQLDataReader["Result"]);
                // A question answered in several rounds is one entry; its rows follow each other.
                int iLast = QidArrayList.Count - 1;
                if (iLast >= 0 && (int) snQArrayList[iLast] == intSection && (int) QidArrayList[iLast] == intPosition)
                {
                    if (intResult < (int) qLowestScaleArrayList[iLast]) qLowestScaleArrayList[iLast] = intResult;
                    if (intResult > (int) qHighestScaleArrayList[iLast]) qHighestScaleArrayList[iLast] = intResult;
                    continue;
                }
                QidArrayList.Add(intPosition);
                qDisplayArrayList.Add(intItemID);
                qTypeArrayList.Add(0);
                qLowestScaleArrayList.Add(intResult);
                qHighestScaleArrayList.Add(intResult);
                snQArrayList.Add(intSection);
                poolIDArrayList.Add(intPoolID);
            }
            readerSQLDataReader.Close();
            // The categories are looked up once the reader is closed.
            for (int i = 0; i < qDisplayArrayList.Count; i++)
            {
                qTypeArrayList[i] = GetTestItemCategory("" + (int) qDisplayArrayList[i], userHash);
            }
            return QidArrayList.Count;
        }

        /// <summary>
        /// Lists the items the learner was asked in one section of one try, from pool position
        /// iFirstItem on, each with its latest answer in whatever round it was given (iRound, the
        /// learner's current round, restarts in every section and is no bound). With bReadOnly the items are shown with their feedback and the learner's answer,
        /// score and comment printed below; without it, survey items are shown for answering again
        /// (the survey review). iPrintMode is passed to the item display.
        /// </summary>
        public void displaySectionItems(int iUserID, int iModuleID, int iModuleType, int iSection, int iTry, int iRound,
            int iSyllabusID, int iCourseID, int iEventID, int iPrintMode, int iFirstItem, bool bReadOnly,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList itemIDArrayList = new ArrayList();
            ArrayList poolIDArrayList = new ArrayList();
            ArrayList positionArrayList = new ArrayList();
            ArrayList roundArrayList = new ArrayList();
            ArrayList parameterIDArrayList = new ArrayList();
            ArrayList responseArrayList = new ArrayList();
            ArrayList resultArrayList = new ArrayList();
            ArrayList commentArrayList = new ArrayList();
            if (!collectLatestSectionAnswersIntoArrayLists(iUserID, iModuleID, iSection, iTry, iSyllabusID, iCourseID, iEventID, iFirstItem,
                itemIDArrayList, poolIDArrayList, positionArrayList, roundArrayList, parameterIDArrayList,
                responseArrayList, resultArrayList, commentArrayList, userHash))
            {
                return;
            }
            if (itemIDArrayList.Count == 0)
            {
                return;
            }

            int iPurpose = c.DISPLAYforFEEDBACKS;
            if (!bReadOnly && iModuleType == c.MODULE_TYPE_SURVEY && iPrintMode != c.MODULE_DISPLAY_FOR_PRINTING)
            {
                iPurpose = c.DISPLAYforSURVEY_REVIEW;
            }
            Item item = new Item();
            string strMessage = "";
            for (int i = 0; i < itemIDArrayList.Count; i++)
            {
                int intItemID = (int) itemIDArrayList[i];
                string strResponse = (string) responseArrayList[i];
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeBegin, userHash, responseBodyArrayList) + iSection +
                    GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeMiddle, userHash, responseBodyArrayList) + (i + 1);
                AppendHtmlHeading(strMessage, true, false, 1, userHash, responseBodyArrayList);
                // Var1 to Var7 carry module, section, pool, position, try, round and event, the
                // way the survey review and feedback displays read them back.
                item.HtmlDisplayItem("" + intItemID, iPurpose, iPrintMode, 0,
                    "" + iModuleID, "" + iSection, "" + (int) poolIDArrayList[i], "" + (int) positionArrayList[i],
                    "" + iTry, "" + (int) roundArrayList[i], "" + iEventID, strResponse,
                    userHash, responseBodyArrayList);
                if (iPurpose != c.DISPLAYforSURVEY_REVIEW)
                {
                    appendHtmlAnswerOfItem(intItemID, (int) parameterIDArrayList[i], strResponse, (int) resultArrayList[i],
                        (string) commentArrayList[i], iModuleType, userHash, responseBodyArrayList);
                }
                AppendHtmlBreak(responseBodyArrayList);
            }
        }

        /// <summary>
        /// Lists the items answered in the current section so the learner can change answers
        /// before the section is scored: each item with the answer given, then the item again for
        /// a new answer (DISPLAYforCHANGE, its position in Var4 as judge reads it).
        /// </summary>
        public void displaySectionQuestionsAndAnswersForChange(int iUserID, int iModuleID, int iSection, int iTry,
            int iSyllabusID, int iCourseID, int iEventID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList itemIDArrayList = new ArrayList();
            ArrayList poolIDArrayList = new ArrayList();
            ArrayList positionArrayList = new ArrayList();
            ArrayList roundArrayList = new ArrayList();
            ArrayList parameterIDArrayList = new ArrayList();
            ArrayList responseArrayList = new ArrayList();
            ArrayList resultArrayList = new ArrayList();
            ArrayList commentArrayList = new ArrayList();
            if (!collectLatestSectionAnswersIntoArrayLists(iUserID, iModuleID, iSection, iTry, iSyllabusID, iCourseID, iEventID, 0,
                itemIDArrayList, poolIDArrayList, positionArrayList, roundArrayList, parameterIDArrayList,
                responseArrayList, resultArrayList, commentArrayList, userHash))
            {
                AppendHtmlTotalFeedbackMessage("Module Problem",
                    "The answers given in this section could not be read.",
                    "Please report this problem to your instructor.", "", "", userHash, responseBodyArrayList);
                return;
            }
            Item item = new Item();
            string strMessage = "";
            for (int i = 0; i < itemIDArrayList.Count; i++)
            {
                int intItemID = (int) itemIDArrayList[i];
                int intPosition = (int) positionArrayList[i];
                string strResponse = (string) responseArrayList[i];
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeBegin, userHash, responseBodyArrayList) + iSection +
                    GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeMiddle, userHash, responseBodyArrayList) + (i + 1);
                AppendHtmlHeading(strMessage, true, false, 1, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeYouAnswered, userHash, responseBodyArrayList), true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "<i>" + formatAnswerOfItem(intItemID, strResponse, userHash, responseBodyArrayList) + "</i>", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
                item.HtmlDisplayItem("" + intItemID, c.DISPLAYforCHANGE, 0, 0,
                    "" + (int) poolIDArrayList[i], "" + intPosition, "", "" + intPosition, "", "", "", strResponse,
                    userHash, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }
        }

        /// <summary>
        /// The page of the user-comment phase: the items of this try whose pool offers a comment
        /// box (setting 1), each with a box and a Comment button that posts ModuleComment, and a
        /// Done button that returns to the syllabus. A comment posted from this page (fields
        /// UserComment, Section and Position) is stored on the item's ItemResults rows first.
        /// </summary>
        public void displayModuleUserCommentScreen(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iModuleID = (int) userHash["ModuleID"];
            int iModuleSection = (int) userHash["ModuleSection"];
            int iModuleTry = (int) userHash["ModuleTry"];
            int iModulePhase = (int) userHash["ModulePhase"];
            int iEventID = (int) userHash["ModuleEventID"];
            int iSyllabusID = (int) userHash["Syllabus"];
            int iCourseID = (int) userHash["Course"];
            int iUserID = (int) userHash["ID"];

            if (iModulePhase == -1)
            {
                displayResumeModuleMessage(1, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }
            if (iModulePhase != c.MODULE_PHASE_USER_COMMENT)
            {
                updateModuleStatusPhase(c.MODULE_PHASE_USER_COMMENT, iUserID, userHash, responseBodyArrayList);
            }

            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
            if (httpRequest != null)
            {
                string strComment = httpRequest["UserComment"];
                string strSection = httpRequest["Section"];
                string strPosition = httpRequest["Position"];
                int intSection, intPosition;
                if (strComment != null && int.TryParse(strSection, out intSection) && int.TryParse(strPosition, out intPosition))
                {
                    Hashtable hashParameters = new Hashtable();
                    hashParameters.Add("@UserComment", ConvertCriticalCharsToHtmlHexCodes(strComment.Trim()));
                    hashParameters.Add("@UserID", iUserID);
                    hashParameters.Add("@ModuleID", iModuleID);
                    hashParameters.Add("@EventID", iEventID);
                    hashParameters.Add("@Section", intSection);
                    hashParameters.Add("@SyllabusID", iSyllabusID);
                    hashParameters.Add("@CourseID", iCourseID);
                    hashParameters.Add("@Retry", iModuleTry);
                    hashParameters.Add("@Position", intPosition);
                    // UserComment is a varchar(255) column.
                    if (((string) hashParameters["@UserComment"]).Length > 255)
                    {
                        hashParameters["@UserComment"] = ((string) hashParameters["@UserComment"]).Substring(0, 255);
                    }
                    SubmitSQLExecuteNonQueryWithParameters("update ItemResults set UserComment = @UserComment where " + sCurrentSectionCondition +
                        " and Position = @Position", hashParameters, userHash);
                }
            }

            string strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeComment, userHash, responseBodyArrayList);
            AppendHtmlHeading(strMessage, true, false, 2, userHash, responseBodyArrayList);
            string strModuleTitle = (string) userHash["ModuleTitle"];
            if (strModuleTitle != null)
            {
                AppendHtmlHeading(ConvertHtmlHexCodesToChars(StripHtml(strModuleTitle), false), true, true, 0, userHash, responseBodyArrayList);
            }
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeCommentMsg, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            ArrayList QidArrayList = new ArrayList();
            ArrayList qDisplayArrayList = new ArrayList();
            ArrayList qTypeArrayList = new ArrayList();
            ArrayList qLowestScaleArrayList = new ArrayList();
            ArrayList qHighestScaleArrayList = new ArrayList();
            ArrayList snQArrayList = new ArrayList();
            ArrayList poolIDArrayList = new ArrayList();
            collectAskedQuestionInfoIntoArrayLists(iUserID, iModuleID, iModuleSection, iModuleTry, (int) userHash["ModuleRound"], iSyllabusID, iCourseID, iEventID,
                QidArrayList, qDisplayArrayList, qTypeArrayList, qLowestScaleArrayList, qHighestScaleArrayList, snQArrayList, poolIDArrayList,
                userHash, responseBodyArrayList);
            Item item = new Item();
            for (int i = 0; i < QidArrayList.Count; i++)
            {
                int intItemID = (int) qDisplayArrayList[i];
                int intPosition = (int) QidArrayList[i];
                int intSection = (int) snQArrayList[i];
                int intPoolID = (int) poolIDArrayList[i];
                if (getCommentBoxSettingForItemInPool(intItemID, intPoolID, userHash, responseBodyArrayList) != 1)
                {
                    continue;
                }
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeBegin, userHash, responseBodyArrayList) + intSection +
                    GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeMiddle, userHash, responseBodyArrayList) + intPosition;
                AppendHtmlHeading(strMessage, true, false, 1, userHash, responseBodyArrayList);
                item.HtmlDisplayItem("" + intItemID, c.DISPLAYforFEEDBACKS, 0, 0,
                    "" + iModuleID, "" + intSection, "" + intPoolID, "" + intPosition, "" + iModuleTry, "0", "" + iEventID, "",
                    userHash, responseBodyArrayList);

                Hashtable hashParameters = new Hashtable();
                hashParameters.Add("@UserID", iUserID);
                hashParameters.Add("@ModuleID", iModuleID);
                hashParameters.Add("@EventID", iEventID);
                hashParameters.Add("@Section", intSection);
                hashParameters.Add("@SyllabusID", iSyllabusID);
                hashParameters.Add("@CourseID", iCourseID);
                hashParameters.Add("@Retry", iModuleTry);
                hashParameters.Add("@Position", intPosition);
                object objComment = SubmitSqlExecuteScalarWithParameters("Select UserComment from ItemResults where " + sCurrentSectionCondition +
                    " and Position = @Position order by datalength(DateTime) desc, DateTime desc", hashParameters, userHash);
                string strComment = "";
                if (objComment != null)
                {
                    strComment = ConvertHtmlHexCodesToChars(((string) objComment).Trim(), false);
                }

                BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?ModuleComment", responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionMakeCommentPrompt, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                AppendHtmlTextArea("UserComment", 4, 60, strComment, true, false, userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionMakeComment, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionMakeCommentButton, userHash, responseBodyArrayList);
                AppendHtmlSubmitButton(strMessage, false, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlField(null, c.INPUT_TYPE_HIDDEN, "Section", "" + intSection, 0, 0, false, responseBodyArrayList);
                AppendHtmlField(null, c.INPUT_TYPE_HIDDEN, "Position", "" + intPosition, 0, 0, false, responseBodyArrayList);
                ConcludeHtmlForm(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?ReturnFromModuleToSyllabus", responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeCommentDoneMsg, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeCommentDoneButton, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton(strMessage, false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlField(null, c.INPUT_TYPE_HIDDEN, "EventID", "" + iEventID, 0, 0, false, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Shows a finished (or begun) module again from the learner's most recent try: every
        /// section's items with the answers given. sCommand is the review command,
        /// "reviewExam0.{ModuleID}.{EventID}.{SyllabusID}" and the like; only the part after the
        /// first period is read. Survey items can be answered again unless the page is for
        /// printing. iPrintMode MODULE_GIVE_PRINT_OPTION adds a link to the printable page (the
        /// same command with MODULE_DISPLAY_FOR_PRINTING after its word), which shows the items
        /// only, without forms or menus.
        /// </summary>
        public void reviewModule(int iModuleType, int iPrintMode, string sCommand, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iUserID = (int) userHash["ID"];
            int iCourseID = (int) userHash["Course"];
            int iModuleID = -1, iEventID = -1, iSyllabusID = -1;
            string strCommandWord = "";
            bool bParsed = false;
            if (sCommand != null)
            {
                string[] sParts = sCommand.Split('.');
                if (sParts.Length == 4 && int.TryParse(sParts[1], out iModuleID) && int.TryParse(sParts[2], out iEventID)
                    && int.TryParse(sParts[3], out iSyllabusID))
                {
                    bParsed = true;
                    // The command word without its trailing digits, e.g. "reviewExam".
                    strCommandWord = sParts[0].TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
                }
            }
            if (!bParsed)
            {
                AppendHtmlTotalFeedbackMessage("Review Not Possible", "The module to review could not be identified.",
                    "Please report this problem to your instructor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            int iTry = getMostRecentTryOnModule("" + iModuleID, iUserID, iCourseID, "" + iSyllabusID, "" + iEventID, userHash, responseBodyArrayList);
            bool bForPrinting = (iPrintMode == c.MODULE_DISPLAY_FOR_PRINTING);

            int iHeading = c.TRANS_ModuleReviewExam;
            int iMessage = c.TRANS_ModuleReviewExamMsg;
            if (iModuleType == c.MODULE_TYPE_STRAND)
            {
                iHeading = c.TRANS_ModuleReviewStrand;
                iMessage = c.TRANS_ModuleReviewStrandMsg;
            }
            else if (iModuleType == c.MODULE_TYPE_SURVEY)
            {
                iHeading = c.TRANS_ModuleReviewSurvey;
                iMessage = c.TRANS_ModuleReviewSurveyMsg;
            }
            else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
            {
                iHeading = c.TRANS_ModuleReviewAssess;
                iMessage = c.TRANS_ModuleReviewAssessMsg;
            }
            AppendHtmlHeading(GetTranslatedOrDefaultText(iHeading, userHash, responseBodyArrayList), true, false, 2, userHash, responseBodyArrayList);
            string strModuleTitle = GetModuleTitle("" + iModuleID, userHash, responseBodyArrayList);
            AppendHtmlHeading(StripHtml(strModuleTitle), true, true, 0, userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            int iSyllabusPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
            string strSyllabusLink = "http://" + c.sMyIPAddress + "/Default.aspx?Event" + iSyllabusPosition;
            string strMessage = "";
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, GetTranslatedOrDefaultText(iMessage, userHash, responseBodyArrayList), true, responseBodyArrayList);
            if (!bForPrinting)
            {
                AppendHtmlBreak(responseBodyArrayList);
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleReviewReturnSyllabusBegin, userHash, responseBodyArrayList) +
                    "<a href=\"" + strSyllabusLink + "\">" +
                    GetTranslatedOrDefaultText(c.TRANS_ModuleReviewReturnSyllabusHyper, userHash, responseBodyArrayList) + "</a>" +
                    GetTranslatedOrDefaultText(c.TRANS_ModuleReviewReturnSyllabusEnd, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                if (iPrintMode == c.MODULE_GIVE_PRINT_OPTION && strCommandWord.Length > 0)
                {
                    strMessage = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + strCommandWord + c.MODULE_DISPLAY_FOR_PRINTING +
                        "." + iModuleID + "." + iEventID + "." + iSyllabusID + "\">" +
                        GetTranslatedOrDefaultText(c.TRANS_ModuleDisplayForPrinting, userHash, responseBodyArrayList) + "</a>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
                }
            }
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            if (iTry < 1)
            {
                AppendHtmlTotalFeedbackMessage("Nothing to Review", "No answers have been recorded for this module.",
                    "", "", "", userHash, responseBodyArrayList);
            }
            else
            {
                // Status section n is Modules section n + 1, so a module of sections 1 to 4 has 3.
                int iSections = getNumberOfSectionsInModule("" + iModuleID, userHash);
                for (int iSection = 1; iSection <= iSections; iSection++)
                {
                    displaySectionItems(iUserID, iModuleID, iModuleType, iSection, iTry, -1, iSyllabusID, iCourseID, iEventID,
                        iPrintMode, 0, (iModuleType != c.MODULE_TYPE_SURVEY), userHash, responseBodyArrayList);
                }
            }

            if (!bForPrinting)
            {
                BeginHtmlForm("post", true, strSyllabusLink, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlSubmitButton(GetTranslatedOrDefaultText(c.TRANS_ModuleReviewReturnToSyllabus, userHash, responseBodyArrayList), false, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                ConcludeHtmlForm(true, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Returns the highest try (Retry) with ItemResults rows for this user, module, course,
        /// syllabus and event, or 0 when the user has none or an ID is not a number.
        /// </summary>
        public int getMostRecentTryOnModule(string sModuleID, int iUserID, int iCourseID, string sSyllabusID, string sEventID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iModuleID, iSyllabusID, iEventID;
            if (!int.TryParse(sModuleID, out iModuleID) || !int.TryParse(sSyllabusID, out iSyllabusID) || !int.TryParse(sEventID, out iEventID))
            {
                return 0;
            }
            Hashtable hashParameters = new Hashtable();
            hashParameters.Add("@UserID", iUserID);
            hashParameters.Add("@ModuleID", iModuleID);
            hashParameters.Add("@CourseID", iCourseID);
            hashParameters.Add("@SyllabusID", iSyllabusID);
            hashParameters.Add("@EventID", iEventID);
            object objResult = SubmitSqlExecuteScalarWithParameters("Select Retry from ItemResults where UserID = @UserID and ModuleID = @ModuleID" +
                " and CourseID = @CourseID and SyllabusID = @SyllabusID and EventID = @EventID order by Retry desc", hashParameters, userHash);
            if (objResult == null)
            {
                return 0;
            }
            return Convert.ToInt32(objResult);
        }

        /// <summary>
        /// Writes the diagnoses that a self-assessment triggered for one user and try: the weights
        /// the answers gave each diagnosis (DiagnosticResults) are added up, and every diagnosis
        /// whose sum reaches its TriggerWeight is shown with its title (if DisplayTitle is 1), in a
        /// border (if DisplayBorder is 1) and with its message formatted as plain text (1),
        /// preformatted (2) or HTML (3). With none triggered, a message says so.
        /// </summary>
        public void appendHtmlDiagnosesFromSelfAssessment(int iUserID, int iModuleID, int iTry, int iEventID, int iSyllabusID, int iCourseID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            Hashtable hashParameters = new Hashtable();
            hashParameters.Add("@UserID", iUserID);
            hashParameters.Add("@ModuleID", iModuleID);
            hashParameters.Add("@Retry", iTry);
            hashParameters.Add("@EventID", iEventID);
            hashParameters.Add("@SyllabusID", iSyllabusID);
            hashParameters.Add("@CourseID", iCourseID);
            SqlDataReader readerSQLDataReader = SubmitSqlExecuteReaderWithParameters("Select DiagnosisID, Weight from DiagnosticResults" +
                " where UserID = @UserID and ModuleID = @ModuleID and Retry = @Retry and EventID = @EventID" +
                " and SyllabusID = @SyllabusID and CourseID = @CourseID order by datalength(DateTime), DateTime", hashParameters, userHash);
            // Diagnoses keep the order in which they were first weighted.
            ArrayList diagnosisIDArrayList = new ArrayList();
            ArrayList weightSumArrayList = new ArrayList();
            if (readerSQLDataReader != null)
            {
                while (readerSQLDataReader.Read())
                {
                    int intDiagnosisID = (int) readerSQLDataReader["DiagnosisID"];
                    int intWeight = (int) readerSQLDataReader["Weight"];
                    int iIndex = diagnosisIDArrayList.IndexOf(intDiagnosisID);
                    if (iIndex == -1)
                    {
                        diagnosisIDArrayList.Add(intDiagnosisID);
                        weightSumArrayList.Add(intWeight);
                    }
                    else
                    {
                        weightSumArrayList[iIndex] = (int) weightSumArrayList[iIndex] + intWeight;
                    }
                }
                readerSQLDataReader.Close();
            }

            Item item = new Item();
            int iDiagnosesShown = 0;
            for (int i = 0; i < diagnosisIDArrayList.Count; i++)
            {
                string strDiagnosisID = "" + (int) diagnosisIDArrayList[i];
                if ((int) weightSumArrayList[i] < item.getDiagnosisTriggerWeight(strDiagnosisID, userHash, responseBodyArrayList))
                {
                    continue;
                }
                iDiagnosesShown++;
                string strTitle = item.getDiagnosisTitle(strDiagnosisID, userHash, responseBodyArrayList);
                string strFeedback = item.getDiagnosisFeedbackMessage(strDiagnosisID, userHash, responseBodyArrayList);
                int iFormat = item.getDiagnosisFormatSetting(strDiagnosisID, userHash, responseBodyArrayList);
                bool bBorder = (item.getDiagnosisDisplayBorderSetting(strDiagnosisID, userHash, responseBodyArrayList) == 1);
                bool bTitle = (item.getDiagnosisDisplayTitleSetting(strDiagnosisID, userHash, responseBodyArrayList) == 1);

                // A long message is stored elsewhere and named after "~~file~~".
                if (strFeedback.StartsWith("~~file~~"))
                {
                    strFeedback = GetSegmentsFromLongStringIntoString(strFeedback.Substring(8), false, userHash, responseBodyArrayList);
                }
                if (iFormat == 1)
                {
                    strFeedback = HttpUtility.HtmlEncode(strFeedback).Replace("\n", "<br>");
                }
                else if (iFormat == 2)
                {
                    strFeedback = "<pre>" + HttpUtility.HtmlEncode(strFeedback) + "</pre>";
                }
                strFeedback = ReplaceSerfSpecialCodesInText(strFeedback, userHash, responseBodyArrayList);

                if (iDiagnosesShown > 1)
                {
                    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
                }
                if (bBorder)
                {
                    BeginHtmlSizedTable(true, 1, 0, 7, 0, "", "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                }
                if (bTitle)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<b>" + HttpUtility.HtmlEncode(strTitle) + "</b>", true, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strFeedback, false, responseBodyArrayList);
                if (bBorder)
                {
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                }
            }
            if (iDiagnosesShown == 0)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    GetTranslatedOrDefaultText(c.TRANS_ModuleNoDiagnoses, userHash, responseBodyArrayList), true, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Fills the lists, in step and in position order, with the latest ItemResults row of each
        /// pool position (from iFirstItem on) answered in one section of one try. Skip and
        /// breakout rows are left out. Returns false when the table cannot be read.
        /// </summary>
        private bool collectLatestSectionAnswersIntoArrayLists(int iUserID, int iModuleID, int iSection, int iTry,
            int iSyllabusID, int iCourseID, int iEventID, int iFirstItem,
            ArrayList itemIDArrayList, ArrayList poolIDArrayList, ArrayList positionArrayList, ArrayList roundArrayList,
            ArrayList parameterIDArrayList, ArrayList responseArrayList, ArrayList resultArrayList, ArrayList commentArrayList,
            Hashtable userHash)
        {
            Hashtable hashParameters = new Hashtable();
            hashParameters.Add("@UserID", iUserID);
            hashParameters.Add("@ModuleID", iModuleID);
            hashParameters.Add("@EventID", iEventID);
            hashParameters.Add("@Section", iSection);
            hashParameters.Add("@SyllabusID", iSyllabusID);
            hashParameters.Add("@CourseID", iCourseID);
            hashParameters.Add("@Retry", iTry);
            hashParameters.Add("@FirstItem", iFirstItem);
            hashParameters.Add("@Skipped", iSkippedItemParameterID);
            string strSQL = "Select ItemID, ParameterID, PoolID, Position, Round, Response, Result, UserComment from ItemResults where " +
                sCurrentSectionCondition + " and Position >= @FirstItem and ParameterID <> 28 and ParameterID <> @Skipped" +
                " order by Position, datalength(DateTime), DateTime";
            SqlDataReader readerSQLDataReader = SubmitSqlExecuteReaderWithParameters(strSQL, hashParameters, userHash);
            if (readerSQLDataReader == null)
            {
                return false;
            }
            while (readerSQLDataReader.Read())
            {
                int intPosition = (int) readerSQLDataReader["Position"];
                string strResponse = (string) readerSQLDataReader["Response"];
                string strComment = (string) readerSQLDataReader["UserComment"];
                // Rows of one position follow each other, oldest first, so a later row replaces
                // the entry of the one before.
                int iIndex = positionArrayList.Count;
                if (iIndex > 0 && (int) positionArrayList[iIndex - 1] == intPosition)
                {
                    iIndex--;
                    itemIDArrayList.RemoveAt(iIndex);
                    poolIDArrayList.RemoveAt(iIndex);
                    positionArrayList.RemoveAt(iIndex);
                    roundArrayList.RemoveAt(iIndex);
                    parameterIDArrayList.RemoveAt(iIndex);
                    responseArrayList.RemoveAt(iIndex);
                    resultArrayList.RemoveAt(iIndex);
                    commentArrayList.RemoveAt(iIndex);
                }
                itemIDArrayList.Add((int) readerSQLDataReader["ItemID"]);
                poolIDArrayList.Add((int) readerSQLDataReader["PoolID"]);
                positionArrayList.Add(intPosition);
                roundArrayList.Add((int) readerSQLDataReader["Round"]);
                parameterIDArrayList.Add((int) readerSQLDataReader["ParameterID"]);
                responseArrayList.Add((strResponse == null) ? "" : strResponse.Trim());
                resultArrayList.Add(Convert.ToInt32(readerSQLDataReader["Result"]));
                commentArrayList.Add((strComment == null) ? "" : strComment.Trim());
            }
            readerSQLDataReader.Close();
            return true;
        }

        /// <summary>
        /// The learner's answer to an item as it is shown back: a long answer is read from its
        /// stored string, a multiple-choice answer is named as a choice number, and the text is
        /// HTML-encoded. An empty answer shows as a non-breaking space.
        /// </summary>
        private string formatAnswerOfItem(int iItemID, string strResponse, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            if (strResponse.StartsWith("~~file~~"))
            {
                strResponse = GetSegmentsFromLongStringIntoString(strResponse.Substring(8), false, userHash, responseBodyArrayList);
            }
            if (strResponse.Length == 0)
            {
                return "&nbsp;";
            }
            string strAnswer = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strResponse, false));
            int iResponseNumber;
            if (GetTestItemCategory("" + iItemID, userHash) == c.ITEM_MULT_CHOICE && int.TryParse(strResponse, out iResponseNumber))
            {
                strAnswer = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeChoiceNumber, userHash, responseBodyArrayList) + strAnswer;
            }
            return strAnswer;
        }

        /// <summary>
        /// Writes, below an item shown for review, the answer given, the score it earned (not for
        /// surveys, whose items are not scored) and the learner's comment if there is one.
        /// </summary>
        private void appendHtmlAnswerOfItem(int iItemID, int iParameterID, string strResponse, int iResult, string strComment,
            int iModuleType, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "<b>" + GetTranslatedOrDefaultText(c.TRANS_ModuleSectionItemsAnswer, userHash, responseBodyArrayList) + "</b>", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formatAnswerOfItem(iItemID, strResponse, userHash, responseBodyArrayList), true, responseBodyArrayList);
            // ParameterID 29 marks a survey item and 26 an answer that counted as zero.
            if (iModuleType != c.MODULE_TYPE_SURVEY && iParameterID != 29)
            {
                int iScore = (iParameterID == 26 || iResult < 0) ? 0 : iResult;
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Score: " + iScore + "%", true, responseBodyArrayList);
            }
            if (strComment.Length > 0)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "<b>" + GetTranslatedOrDefaultText(c.TRANS_ModuleSectionDisplayUserComment, userHash, responseBodyArrayList) + "</b>", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strComment, false)), true, responseBodyArrayList);
            }
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        }

        /// <summary>
        /// The values of sCurrentSectionCondition for the learner's running module, from userHash.
        /// </summary>
        /// <summary>
        /// SkipItem, the link under an exam item of a section that permits skipping: the item at
        /// the current position is marked skipped (its iSkippedItemParameterID row in
        /// ItemResults, which counts as asked) and the next item is asked. An item that must be
        /// answered now, or that may not be skipped, is asked again instead.
        /// </summary>
        public void skipItem(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iPosition = (int) userHash["ModuleItem"];
            int iPoolID = (int) userHash["ModulePoolID"];
            int iUserID = (int) userHash["ID"];
            int iSkipSetting = getCurrentItemSkipSetting(userHash, responseBodyArrayList);
            if ((int) userHash["ModulePhase"] == c.MODULE_PHASE_DISPLAY_ITEM && iSkipSetting < 2)
            {
                Hashtable hashParameters = getCurrentSectionParameters(userHash);
                hashParameters.Add("@ParameterID", iSkippedItemParameterID);
                hashParameters.Add("@Position", iPosition);
                SubmitSQLExecuteNonQueryWithParameters("delete from ItemResults where " + sCurrentSectionCondition +
                    " and ParameterID = @ParameterID and Position = @Position", hashParameters, userHash);
                hashParameters.Add("@ItemID", getItemIDforItemInPool(iPosition, iPoolID, userHash, responseBodyArrayList));
                hashParameters.Add("@PoolID", iPoolID);
                hashParameters.Add("@Round", (int) userHash["ModuleRound"]);
                hashParameters.Add("@Purpose", (short) c.DISPLAYforEXAM);
                hashParameters.Add("@DateTime", "" + new JavaDate().getTime());
                SubmitSQLExecuteNonQueryWithParameters("insert into ItemResults (UserID, ItemID, ParameterID, ModuleID, Section, PoolID, Position, CourseID, SyllabusID, EventID, Retry, Round, Response, Result, Purpose, DateTime, UserComment)" +
                    " values (@UserID, @ItemID, @ParameterID, @ModuleID, @Section, @PoolID, @Position, @CourseID, @SyllabusID, @EventID, @Retry, @Round, '1', 0, @Purpose, @DateTime, '')", hashParameters, userHash);
                updateModuleStatusPhase(c.MODULE_PHASE_JUDGED_HIDE_FEEDBACK, iUserID, userHash, responseBodyArrayList);
                fillHashWithModuleStatusValues(userHash);
            }
            askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
        }

        private Hashtable getCurrentSectionParameters(Hashtable userHash)
        {
            Hashtable hashParameters = new Hashtable();
            hashParameters.Add("@UserID", (int) userHash["ID"]);
            hashParameters.Add("@ModuleID", (int) userHash["ModuleID"]);
            hashParameters.Add("@EventID", (int) userHash["ModuleEventID"]);
            hashParameters.Add("@Section", (int) userHash["ModuleSection"]);
            hashParameters.Add("@SyllabusID", (int) userHash["Syllabus"]);
            hashParameters.Add("@CourseID", (int) userHash["Course"]);
            hashParameters.Add("@Retry", (int) userHash["ModuleTry"]);
            return hashParameters;
        }
    }
}
