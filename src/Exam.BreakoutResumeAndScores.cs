/*
 * Handles leaving, resuming and re-routing a module in progress, and scores sections from recorded
 * item results. The flow methods read module state from the user's session Hashtable and append
 * HTML to the response list. examBreakout and cancelModuleRerouteCommand delete the user's module
 * status row and refill the Hashtable before they act. examBreakout inserts an ItemResults row
 * with the value 28, which didStudentBreakOutOfModule later looks for in the user's last row.
 * resumeModule dispatches on the stored phase, and competencyHasBeenReached and
 * getScoreSoFarForSectionOfModule turn ItemResults rows into a weighted average using weights
 * looked up in Pools.
 */
using System;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.Collections;

namespace Serf
{
    public partial class Exam : Utility
    {
        /// <summary>
        /// Records that the user broke out of the module in progress, then shows a confirmation
        /// with a link back to the syllabus event. The module values are copied from userHash into
        /// locals first. The status row is deleted and the Hashtable refilled before the insert,
        /// and the insert and the link still use the values of the interrupted module.
        /// </summary>
        public void examBreakout(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string strMessage;
            int syllabusID = (int) userHash["Syllabus"];
            int modulePhase = (int) userHash["ModulePhase"];
            // A phase of -1 means no module is in progress, so nothing is recorded and only an
            // explanatory message is shown, before the module settings (absent then) are read.
            if (modulePhase == -1)
            {
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleNoNeedToBreakExam, userHash, responseBodyArrayList);
                AppendHtmlHeading(strMessage, c.INCLUDE_NO_ICON, c.NO_WARNING_ICON, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(c.NO_ICON, "", 7, userHash, responseBodyArrayList);
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleNoNeedToBreakExamMsg, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, c.PLAY_SOUND, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(c.NO_SOUND_TRIGGER, responseBodyArrayList);
                return;
            }
            int moduleID = (int) userHash["ModuleID"];      int moduleMode = (int) userHash["ModuleMode"];
            int moduleCriterion = (int) userHash["ModuleCriterion"];
            int moduleReviewing = (int) userHash["ModuleReviewing"];
            int moduleSection = (int) userHash["ModuleSection"];
            int moduleTry = (int) userHash["ModuleTry"];
            int moduleRound = (int) userHash["ModuleRound"];
            int moduleEventID = (int) userHash["ModuleEventID"];
            
            int moduleItem = (int) userHash["ModuleItem"];
            int sectionPoolID = (int) userHash["SectionPoolID"];
            int intUserID = (int) userHash["ID"];
            int sectionGeneration = (int) userHash["SectionGeneration"];

            int intCourseID = (int) userHash["Course"]; 
            string strModuleTitle = (string) userHash["ModuleTitle"];
            
            // moduleItem is a position within the section's pool, so the ID found here is the item
            // the user was on. If the pool has no item at that position, -1 is inserted.
            int syllabusPosition = WhatSyllabusPositionIsThisEventID(syllabusID, moduleEventID, userHash, responseBodyArrayList);    
            int intItemID = getItemIDforItemInPool(moduleItem, sectionPoolID, userHash, responseBodyArrayList);
            string strSQL = "";    int showSQL = 0;
            // The time is taken once and inserted into the row as a quoted string.
            JavaDate timeNow = new JavaDate();
            long lngTimeInJavaDate = timeNow.getTime();
            // The status row is cleared before the insert, so the user is out of the module even
            // when the insert fails. The failure branch below only reports and does not restore
            // it.
            deleteUserFromModuleStatusTable(intUserID, userHash, responseBodyArrayList);
            fillHashWithModuleStatusValues(userHash);
            // need to record user's choice more carefully, we are not using Event for anything
            strSQL = "insert into ItemResults values (" + intUserID + ", " + intItemID + ", 28, " +
                moduleID + ", " + moduleSection + ", " + sectionPoolID +
                ", " + moduleItem + ", " + intCourseID + 
                ", " + syllabusID + ", " + moduleEventID + ", " + moduleTry + ", " + moduleRound + ", " +
                "'', 0, 0, '" + lngTimeInJavaDate + "', '')" ;
            showSQL = SubmitSQLExecuteNonQuery(strSQL, userHash);
            // A result of 0 from the non-query is treated as a failed insert, and any other value
            // counts as recorded.
            if (showSQL == 0)
            {
                AppendHtmlHeading("Breakout Not Recorded", c.INCLUDE_NO_ICON, c.NO_WARNING_ICON, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(c.NO_ICON, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The sql command to record the breakout in the ItemResults table failed.", c.PLAY_SOUND, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", c.PLAY_SOUND, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(c.NO_SOUND_TRIGGER, responseBodyArrayList);
                return;
            }
            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleBreakOutDoneHeading, userHash, responseBodyArrayList); 
            AppendHtmlHeading(strMessage, c.INCLUDE_NO_ICON, c.NO_WARNING_ICON, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(c.NO_ICON, "", 7, userHash, responseBodyArrayList);
            // The message joins three translated pieces around a link built from c.sMyIPAddress
            // and the syllabus position. For example, position 4 gives Default.aspx?Event4.
            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleBreakOutDoneMsgBegin, userHash, responseBodyArrayList) +
                "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?Event" + syllabusPosition + "\">" +
                GetTranslatedOrDefaultText(c.TRANS_ModuleBreakOutDoneMsgHyper, userHash, responseBodyArrayList) + "</a>" + 
                GetTranslatedOrDefaultText(c.TRANS_ModuleBreakOutDoneMsgEnd, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, c.PLAY_SOUND, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(c.NO_SOUND_TRIGGER, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // After the confirmation, the option buttons for the user's type and level are
            // appended so the user has somewhere to go next.
            AppendHtmlOptionsForUserTypeAndLevel(c.FORMAT_BUTTON_ARRAY_TABLE, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            
        }    
        /// <summary>
        /// Picks up a module at the point its stored phase names, by calling the routine that draws
        /// that phase's screen. Each branch returns, so at most one screen is produced. A phase
        /// that no branch names falls through to a reset of the module status.
        /// </summary>
        public void resumeModule(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intModuleID = (int) userHash["ModuleID"];
            int intModulePhase = (int) userHash["ModulePhase"];
            int intModuleSection = (int) userHash["ModuleSection"];
            // A section below 1, which includes -1, means no section is under way. In that case
            // the pending command goes to cancelModuleRerouteCommand and nothing is resumed.
            if (intModuleSection == -1 || intModuleSection < 1)
            {
                cancelModuleRerouteCommand(userHash, responseBodyArrayList);
                return;
            }            
            string strCommand = (string) userHash["Command"];
            string strModuleType = "";
            string strMessage;
            if (intModuleID != -1)
            {
                strModuleType ="" + GetModuleType(intModuleID.ToString(), userHash);
             }
            // Phase -1 means no module is in progress, so the user gets a completion message with
            // a link to the current class and no module screen.
            if (intModulePhase == -1 || intModulePhase == -1)
            {
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleOverYouReturnBegin, userHash, responseBodyArrayList) +
                    "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CurrentClass\">" +
                    GetTranslatedOrDefaultText(c.TRANS_ModuleOverYouReturnMiddle, userHash, responseBodyArrayList) + "</a>" + 
                    GetTranslatedOrDefaultText(c.TRANS_ModuleOverYouReturnEnd, userHash, responseBodyArrayList);


                AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleCompletedTitle, userHash, responseBodyArrayList),
                    strMessage, "", "", "", userHash, responseBodyArrayList);
                return ;
            }
            // A phase at the start of the module or of a section redraws that start form.
            if (intModulePhase == c.MODULE_PHASE_BEGIN_MODULE)
            {
                displayTakeAnExamForm(userHash, responseBodyArrayList);
                return;
            }
            if (intModulePhase == c.MODULE_PHASE_BEGIN_SECTION)
            {
                displayModuleBeginCurrentSectionForm(userHash, responseBodyArrayList);
                return ;
            }
            if (intModulePhase == c.MODULE_PHASE_DISPLAY_ITEM)
            {
                displayItemForModule(userHash, responseBodyArrayList);
                return;
            }
            // The three feedback phases that follow an answer all continue with askNextItem in
            // normal mode; the feedback screen is not drawn again.
            if (intModulePhase == c.MODULE_PHASE_POSITIVE_FEEDBACK)
            {
                askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                return ;
            }
            if (intModulePhase == c.MODULE_PHASE_NEGATIVE_FEEDBACK)
            {
                askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                return ;
            }
            if (intModulePhase == c.MODULE_PHASE_NO_ANSWER_FEEDBACK)
            {
                askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                return ;
            }
            // Feedback given after a changed answer returns to reviewChangeSectionAnswers, as the
            // review-section phase further down does.
            if (intModulePhase == c.MODULE_PHASE_POSITIVE_FEEDBACK_CHANGED_ANSWER)
            {
                reviewChangeSectionAnswers(userHash, responseBodyArrayList);
                return ;
            }
            if (intModulePhase == c.MODULE_PHASE_NEGATIVE_FEEDBACK_CHANGED_ANSWER)
            {
                reviewChangeSectionAnswers(userHash, responseBodyArrayList);
                return ;
            }
            if (intModulePhase == c.MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER)
            {
                reviewChangeSectionAnswers(userHash, responseBodyArrayList);
                return ;
            }
            // A judged answer with hidden feedback also moves straight on to the next normal
            // question.
            if (intModulePhase == c.MODULE_PHASE_JUDGED_HIDE_FEEDBACK)
            {
                askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                return ;
            }
            
            // The end-of-section, end-of-module and user-comment phases each redraw their own
            // screen.
            if (intModulePhase == c.MODULE_PHASE_END_SECTION)
            {
                displayModuleEndSectionScreen(userHash, responseBodyArrayList);
                return;
            }
            if (intModulePhase == c.MODULE_PHASE_END_MODULE)
            {
                displayEndModuleScreen(userHash, responseBodyArrayList);
                return;
            }
            if (intModulePhase == c.MODULE_PHASE_USER_COMMENT)
            {
                displayModuleUserCommentScreen(userHash, responseBodyArrayList);
                return;
            }
            if (intModulePhase == c.MODULE_PHASE_REVIEW_SECTION)
            {
                reviewChangeSectionAnswers(userHash, responseBodyArrayList);
                return;
            }
            
            // Any other phase value is not handled here. The status row is deleted, the Hashtable
            // is refilled, and the user is told the status was reset.
            int intUserID = (int) userHash["ID"];
            string strBaseCommand = "" + strCommand.Substring(11);

            deleteUserFromModuleStatusTable(intUserID, userHash, responseBodyArrayList);
            fillHashWithModuleStatusValues(userHash);
            AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleStatusResetTitle, userHash, responseBodyArrayList),
                GetTranslatedOrDefaultText(c.TRANS_ModuleStatusResetMessage, userHash, responseBodyArrayList) , "", "", "", 
                userHash, responseBodyArrayList);


        }
    	/// <summary>
    	/// Clears the user's module status and then starts the module kind named by the pending
    	/// command, so a new exam, strand, survey or diagnostic begins in place of the abandoned
    	/// one. The module ID is read before the reset because it decides, below, whether a phase
    	/// is written after the status row is gone.
    	/// </summary>
    	public void cancelModuleRerouteCommand(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intUserID = (int) userHash["ID"];
            int intModuleID = (int) userHash["ModuleID"];
            string strModuleType = "";
            if (intModuleID != -1)
            {
                strModuleType ="" + GetModuleType(intModuleID.ToString(), userHash);
             }
            string strCommand = (string) userHash["Command"];
            // Substring(13) strips the prefix "CancelModule/" of the link that carries the pending
            // command, which beginModule then reads as the command; ResumeModule carries none.
            string strBaseCommand = "" + strCommand.Substring(Math.Min(13, strCommand.Length));
            // The Hashtable's Command is overwritten with the stripped text before beginModule
            // runs. For example, a command of ten characters becomes the empty string, matches no
            // prefix, and ends at the reset message.
            userHash["Command"] = strBaseCommand;
            deleteUserFromModuleStatusTable(intUserID, userHash, responseBodyArrayList);
            fillHashWithModuleStatusValues(userHash);
            
            // The prefixes are tested in this order, and the first match starts its module type
            // with "-1" as the second argument. Each branch returns.
            if (strBaseCommand.StartsWith("takeExam"))
            {
                // The phase is only set when a real module ID (neither -1 nor 0) was held before
                // the reset: to -1, no module, since beginModule refuses an exam while a phase is held.
                if (intModuleID != -1 && intModuleID != 0)
                {
                    updateModuleStatusPhase(-1, intUserID, userHash, responseBodyArrayList);
                }
                beginModule(c.MODULE_TYPE_EXAM, "-1", userHash, responseBodyArrayList);    
                return ;
            }
            if (strBaseCommand.StartsWith("beginStrand"))
            {
                // Strands, surveys and diagnostics write phase 0, not -1, when a real module ID
                // was held before the reset.
                if (intModuleID != -1 && intModuleID != 0)
                {
                    updateModuleStatusPhase(0, intUserID, userHash, responseBodyArrayList);
                }
                beginModule(c.MODULE_TYPE_STRAND, "-1", userHash, responseBodyArrayList);    
                return ;
            }
            if (strBaseCommand.StartsWith("takeSurvey"))
            {
                if (intModuleID != -1 && intModuleID != 0)
                {
                    updateModuleStatusPhase(0, intUserID, userHash, responseBodyArrayList);
                }
                beginModule(c.MODULE_TYPE_SURVEY, "-1", userHash, responseBodyArrayList);    
                return ;
            }
            if (strBaseCommand.StartsWith("beginDiagnostic"))
            {
                if (intModuleID != -1 && intModuleID != 0)
                {
                    updateModuleStatusPhase(0, intUserID, userHash, responseBodyArrayList);
                }
                beginModule(c.MODULE_TYPE_DIAGNOSTIC, "-1", userHash, responseBodyArrayList);    
                return ;
            }
            // No known prefix matched, so only the reset is reported and no module is begun.
            AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleStatusResetTitle, userHash, responseBodyArrayList),
                GetTranslatedOrDefaultText(c.TRANS_ModuleStatusHasBeenResetMsg, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);

        }
        /// <summary>
        /// Looks up the item stored at a position in a pool. The method returns -1 when the scalar
        /// query yields null, for example when the pool has no row at that position.
        /// </summary>
        public int getItemIDforItemInPool(int intPosition, int intPoolID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intItemID = -1;
            string strSQL = "";
            object objResult;
            strSQL = "Select ItemID from Pools where PoolID = " + intPoolID + 
                " and Position = " + intPosition ;
            objResult = SubmitSqlExecuteScalar(strSQL, userHash);
            if (objResult != null)
            {
                intItemID = (int) objResult;
            }
            return intItemID;
        }
        /// <summary>
        /// Uses the same pool-and-position lookup as getItemIDforItemInPool but returns the item's
        /// time limit, with -1 when no value comes back.
        /// </summary>
        public int getTimeLimitForItemInPool(int intPosition, int intPoolID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intTimeLimit = -1;
            string strSQL = "";
            object objResult;
            strSQL = "Select TimeLimit from Pools where PoolID = " + intPoolID + 
                " and Position = " + intPosition ;
            objResult = SubmitSqlExecuteScalar(strSQL, userHash);
            if (objResult != null)
            {
                intTimeLimit = (int) objResult;
            }
            return intTimeLimit;
        }
        /// <summary>
        /// Counts the ItemResults rows for this user, module, event, section, syllabus, course and
        /// try by stepping through every row. A null reader gives 0. Breakout rows are counted too,
        /// because the query does not filter on ParameterID.
        /// </summary>
        public int getHowManySectionQuestionsHaveBeenAsked(int intModuleID, int intModuleEventID, int intModuleSection, 
            int intSyllabusID, int intCourseID, int intUserID, int intModuleTry,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intCount = 0;
            string strSQL = "";
            SqlDataReader readerSQLDataReader;
            strSQL = "Select ItemID from ItemResults where UserID = " + intUserID + 
                " and ModuleID = " + intModuleID +  " and EventID = " + intModuleEventID +
                " and Section = " + intModuleSection + " and SyllabusID = " + intSyllabusID + 
                " and CourseID = " + intCourseID + " and Retry = " + intModuleTry ;
            readerSQLDataReader = SubmitSqlExecuteReader(strSQL, c.CLOSE_READER, userHash);
            if (readerSQLDataReader == null) {return intCount;} 
            while(readerSQLDataReader.Read()) 
            {    
                intCount++;
            } 
            readerSQLDataReader.Close();
            return intCount;
        }
        /// <summary>
        /// Gives the same count narrowed to one round. If rounds 1 and 2 each hold three rows for
        /// the try, asking for round 2 gives 3, where the method above gives 6.
        /// </summary>
        public int getHowManySectionQuestionsHaveBeenAskedThisRound(int intModuleID, int intModuleEventID, int intModuleSection, 
            int intSyllabusID, int intCourseID, int intUserID, int intModuleTry, int intModuleRound, 
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intCount = 0;
            string strSQL = "";
            SqlDataReader readerSQLDataReader;
            strSQL = "Select ItemID from ItemResults where UserID = " + intUserID + 
                " and ModuleID = " + intModuleID +  " and EventID = " + intModuleEventID +
                " and Section = " + intModuleSection + " and SyllabusID = " + intSyllabusID + 
                " and CourseID = " + intCourseID + " and Round = " + intModuleRound +
                " and Retry = " + intModuleTry ;
            readerSQLDataReader = SubmitSqlExecuteReader(strSQL, c.CLOSE_READER, userHash);
            if (readerSQLDataReader == null) {return intCount;} 
            while(readerSQLDataReader.Read()) 
            {    
                intCount++;
            } 
            readerSQLDataReader.Close();
            return intCount;
        }
        /// <summary>
        /// Returns the section 1 score for the module at this event, or -1 when nothing comes back.
        /// The rows are ordered by Retry descending so the highest retry comes first, and the
        /// scalar result is taken as the score.
        /// </summary>
        public int getMostRecentScoreOnModule(int intModuleID, int intUserID, int intCourseID, int intSyllabusID, int intModuleEventID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intScore = -1;
            string strSQL = "";
            object objResult;
            strSQL = "Select Score from ModuleResults where UserID = " + intUserID + 
                " and ModuleID = " + intModuleID + " and Section = 1 " + 
                " and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID + 
                " and EventID = " + intModuleEventID + " order by Retry desc";
            objResult = SubmitSqlExecuteScalar(strSQL, userHash);
            if (objResult != null)
            {
                intScore = (int) objResult;
            }
            return intScore;
        }
        
        /// <summary>
        /// Reports whether the user's last ItemResults row for this module and event carries
        /// ParameterID 28, the value examBreakout inserts. The flag is overwritten on every row, so
        /// only the final row in the ordering decides. A breakout followed by any later answer row
        /// gives false.
        /// </summary>
        public bool didStudentBreakOutOfModule(int intModuleID, int intUserID, int intCourseID, int intSyllabusID, int intModuleEventID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            bool bFoundBreakoutItemResult = false;
            int intParameterID = -1;
            string strSQL = "";
            SqlDataReader readerSQLDataReader;
            // Sorting by data length before value puts shorter digit strings first. When DateTime
            // holds digit strings, 999 then sorts before 1000 as a number would; a plain text sort
            // would put them the other way round.
            strSQL = "Select ParameterID from ItemResults where UserID = " + intUserID + 
                " and ModuleID = " + intModuleID + " and EventID = " + intModuleEventID + 
                " and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID +
                " order by datalength(DateTime), DateTime";
            readerSQLDataReader = SubmitSqlExecuteReader(strSQL, c.CLOSE_READER, userHash);
            if (readerSQLDataReader == null) {return false;} 
            while(readerSQLDataReader.Read()) 
            {    
                intParameterID = (int) readerSQLDataReader["ParameterID"];
                if (intParameterID == 28)
                {
                    bFoundBreakoutItemResult = true;
                }
                else
                {
                    bFoundBreakoutItemResult = false;
                }    
                
            } 
            readerSQLDataReader.Close();
            return bFoundBreakoutItemResult;
        }
        /// <summary>
        /// Any ItemResults row for the module and event, whether an answer or a breakout, means the
        /// user began. The ordering has no effect on whether a value comes back.
        /// </summary>
        public bool didStudentBeginModule(int intModuleID, int intUserID, int intCourseID, int intSyllabusID, int intModuleEventID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            bool bStudentBegan = false;
            string strSQL = "";
            strSQL = "Select ParameterID"  + 
                " from ItemResults where UserID = " + intUserID + 
                " and ModuleID = " + intModuleID + " and EventID = " + intModuleEventID + 
                " and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID +
                " order by datalength(DateTime), DateTime";
            object objResult;
            objResult = SubmitSqlExecuteScalar(strSQL, userHash);
            if (objResult != null)
            {
                bStudentBegan = true;
            }
            
            return bStudentBegan;
        }
        
        /// <summary>
        /// Reads the criterion from the module's section 1 row. When no value comes back, it
        /// appends an Exam Not Found message to the response and returns -1.
        /// </summary>
        public int getCriterionScoreForModule(int intModuleID, 
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int intScore = -1;
            string strSQL = "";
            strSQL = "Select Criterion from Modules where ModuleID = " + intModuleID + " and Section = 1";

            object objResult;
            objResult = SubmitSqlExecuteScalar(strSQL, userHash);
            if (objResult != null)
            {
                intScore = (int) objResult;
            }    
            else
            {
                AppendHtmlTotalFeedbackMessage("Exam Not Found", "The exam was not found in the database.", "Please report this problem to your Serf administrator", "", "", userHash, responseBodyArrayList);
                return -1;
            }
            return intScore;
        }
        /// <summary>
        /// Decides whether the last sectionLength answers recorded since the section began reach
        /// the section criterion. Rows are gathered in time order, a weight is looked up in Pools
        /// for each row, and the weighted average of the final window is compared with
        /// SectionCriterion.
        /// </summary>
        public bool competencyHasBeenReached(int iAskingMode, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            bool bHasBeenReached = false;
            int intModuleID = (int) userHash["ModuleID"];
            int userSyllabus = (int) userHash["Syllabus"]; 
            int intCourseID = (int) userHash["Course"];
            int intModuleEventID = (int) userHash["ModuleEventID"];
            int intModuleSection = (int) userHash["ModuleSection"];    
            int sectionPoolID = (int) userHash["SectionPoolID"];
            int intUserID = (int) userHash["ID"];
            int sectionCriterion = (int) userHash["SectionCriterion"];
            int sectionLength = (int) userHash["SectionLength"];
            int sectionNonPresentingItems = (int) userHash["SectionItemsNonPresenting"];
            long ldtSectionBegan = (long) userHash["ModuleSectionBegan"];
            string strSQL = "";
            int intSectionScore = 0;
            int sectionScorePartNumerator = 0;
            int sectionScorePartDenominator = 0;
            ArrayList arrayListItemID = new ArrayList();
            ArrayList arrayListPosition = new ArrayList();
            ArrayList arrayListScore = new ArrayList();
            ArrayList arrayListWeights = new ArrayList();
            ArrayList arrayListParameterID = new ArrayList();
            int loopItemID = 0;
            int loopPosition = 0;
            int loopParameterID = 0;
            int loopWeight = 0;
            int loopCounter = 0;
            SqlDataReader readerSQLDataReader;
            
            // Only rows later than ModuleSectionBegan are read, so answers given before the
            // current start of the section are not counted. This filter works on time, not on
            // Retry.
            strSQL = "Select ItemID, Position, Result, ParameterID" +
                " from ItemResults where UserID = " + intUserID + 
                " and ModuleID = " + intModuleID + " and EventID = " + intModuleEventID + 
                " and Section = " + intModuleSection + 
                " and SyllabusID = " + userSyllabus + 
                " and CourseID = " + intCourseID +
        " and DateTime > '" + ldtSectionBegan + "'" +
                " order by datalength(DateTime), DateTime";
            readerSQLDataReader = SubmitSqlExecuteReader(strSQL, c.CLOSE_READER, userHash);
            if (readerSQLDataReader == null) {return false;} 
            while(readerSQLDataReader.Read()) 
            {    
                loopItemID = (int) readerSQLDataReader["ItemID"];
                arrayListItemID.Add(loopItemID);
                loopPosition = (int) readerSQLDataReader["Position"];
                arrayListPosition.Add(loopPosition);
                // Result is read as a short and then widened to int when it is stored in the list.
                intSectionScore = (short) readerSQLDataReader["Result"];
                arrayListScore.Add(intSectionScore);
                loopParameterID = (int) readerSQLDataReader["ParameterID"];
                arrayListParameterID.Add(loopParameterID);
            } 
            readerSQLDataReader.Close();
            // Fewer rows than the section length means the window cannot be filled, so competency
            // is not reached yet. For example, 4 rows with a length of 5 returns false.
            if (arrayListItemID.Count < sectionLength)
            {
                return false;
            }
            // In late-question mode a full window counts as reached at once, and no score is
            // computed.
            if (iAskingMode == c.ASK_TOO_LATE_QUESTION)
            {
                return true;
            }
            int loopScore;
            
            
            // for each score, find the weight of the question
            for (loopCounter = 0; loopCounter < arrayListItemID.Count; loopCounter++)
            {
                loopItemID = (int) arrayListItemID[loopCounter];
                loopPosition = (int) arrayListPosition[loopCounter];
                strSQL = "Select Weight" +
                    " from Pools where PoolID = " + sectionPoolID + 
                    " and Position = " + loopPosition + 
                    " and ItemID = " + loopItemID;
                readerSQLDataReader = SubmitSqlExecuteReader(strSQL, c.CLOSE_READER, userHash);
                if (readerSQLDataReader == null) 
                {
                    AppendHtmlTotalFeedbackMessage("Problem Computing Competency" ,
                        "The exam results were not recorded because no weights were found." ,
                        "Your score for this section of the exam cannot be computed." ,
                        "Please report this problem to your instructor" , "", 
                    userHash, responseBodyArrayList);
                    return false;
                } 
                while(readerSQLDataReader.Read()) 
                {    
                    loopWeight = (int) readerSQLDataReader["Weight"];
                    arrayListWeights.Add(loopWeight);
                } 
                readerSQLDataReader.Close();
            } 
            // The window is the last sectionLength rows; with 7 rows and a length of 5 it covers
            // indexes 2 to 6. A row with ParameterID 25 anywhere in the window makes the method
            // return false at once.
            for (loopCounter = (arrayListItemID.Count - sectionLength); loopCounter < arrayListItemID.Count; loopCounter++)
            {
                loopParameterID = (int) arrayListParameterID[loopCounter];
                if (loopParameterID == 25)
                {
                    return false;
                }
                loopScore = (int) arrayListScore[loopCounter];
                // A negative result counts as 0, so it cannot pull the average below zero.
                if (loopScore < 0)
                {
                    loopScore = 0;
                }
                
                loopWeight = (int) arrayListWeights[loopCounter];
                sectionScorePartNumerator +=  loopScore * loopWeight;
                sectionScorePartDenominator += loopWeight;
            }
            // Integer division truncates. For example, scores 100 and 50 with weights 3 and 1 give
            // 350/4 = 87. A window whose weights are all zero scores its numerator, which is 0.
            if (sectionScorePartDenominator == 0)
            {
                intSectionScore = sectionScorePartNumerator;
            }
            else
            {
                intSectionScore = sectionScorePartNumerator / sectionScorePartDenominator;
            }
            // Meeting the criterion exactly counts as reached: a score of 80 against a criterion
            // of 80 gives true.
            if (intSectionScore >= sectionCriterion)
            {
                bHasBeenReached = true;
            }    
        
            return bHasBeenReached;
        }
        /// <summary>
        /// Computes the weighted average score of the section's rows in the current try, or returns
        /// a negative code. The code is -3 when recording late questions stops with an unexpected
        /// result, -1 when no rows are found, and -2 when a weight lookup returns no reader. When
        /// time ran out during questioning, the remaining questions are first recorded as late ones
        /// through askNextItem.
        /// </summary>
        public int getScoreSoFarForSectionOfModule(int intUserID, int iTimeoutCode, int intModuleID,
            int intModuleSection, int intPoolID, int intCourseID, int intSyllabusID, 
            int intModuleEventID, int intModuleTry, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string strSQL = "";
            int sectionCompetency = (int) userHash["SectionCompetency"];
            int sectionLength = (int) userHash["SectionLength"];
            int sectionNonPresentingItems = (int) userHash["SectionItemsNonPresenting"];
            ArrayList arrayListItemID = new ArrayList();
            ArrayList arrayListParameterID = new ArrayList();
            ArrayList arrayListPosition = new ArrayList();
            ArrayList arrayListScore = new ArrayList();
            ArrayList arrayListWeights = new ArrayList();
            int loopScore = 0;
            int loopItemID = 0;
            int loopParameterID = 0;
            int loopPosition = 0;
            int loopWeight = 0;
            int loopCounter = 0;
            SqlDataReader readerSQLDataReader;
            bool bAskedNoQuestions = true;
            if (iTimeoutCode == c.TIME_RAN_OUT_WHILE_QUESTIONING)
            {
                int intQuestionsLate = 0;
                // The loop runs until askNextItem reports that every question was asked. Every
                // other pass must report that a late question was recorded, or the method gives up
                // with -3.
                while (intQuestionsLate != c.ASKED_ALL_QUESTIONS_ALREADY)
                {
                    intQuestionsLate = askNextItem(c.ASK_TOO_LATE_QUESTION, userHash, responseBodyArrayList);
                    if ((intQuestionsLate != c.ASKED_AND_RECORDED_ANOTHER_LATE_QUESTION) &&
                        (intQuestionsLate != c.ASKED_ALL_QUESTIONS_ALREADY))
                    {
                        return -3;
                    }
                    
                }
            }
            // Unlike competencyHasBeenReached, this query picks rows by Retry and not by the time
            // the section began.
            strSQL = "Select ItemID, ParameterID, Position, Result from ItemResults where UserID = " + intUserID + 
                " and ModuleID = " + intModuleID + " and EventID = " +
                intModuleEventID + " and Section = " + intModuleSection + " and SyllabusID = " + intSyllabusID +
                    " and CourseID = " + intCourseID + " and Retry = " + intModuleTry +
                " order by datalength(DateTime), DateTime";

            readerSQLDataReader = SubmitSqlExecuteReader(strSQL, c.CLOSE_READER, userHash);
            // A null reader is handled like an empty result, so both cases end as -1 below.
            if (readerSQLDataReader == null) 
            {
                bAskedNoQuestions = true;
            }  
            else
            {    
                while(readerSQLDataReader.Read()) 
                {    
                    bAskedNoQuestions = false;
                    loopItemID = (int) readerSQLDataReader["ItemID"];
                    arrayListItemID.Add(loopItemID);
                    loopParameterID = (int) readerSQLDataReader["ParameterID"];
                    arrayListParameterID.Add(loopParameterID);
                    loopPosition = (int) readerSQLDataReader["Position"];
                    arrayListPosition.Add(loopPosition);
                    loopScore = (short) readerSQLDataReader["Result"];
                    arrayListScore.Add(loopScore);
                } 
                readerSQLDataReader.Close();
            }
            int sectionScore = 0;
            int sectionScorePartNumerator = 0;
            int sectionScorePartDenominator = 0;
            int startIndex = 0;
            if (bAskedNoQuestions)
            {
                return -1;
            }
            // for each score, find the weight of the question
            for (loopCounter = 0; loopCounter < arrayListItemID.Count; loopCounter++)
            {
                loopItemID = (int) arrayListItemID[loopCounter];
                loopPosition = (int) arrayListPosition[loopCounter];
                strSQL = "Select Weight" +
                    " from Pools where PoolID = " + intPoolID + 
                    " and Position = " + loopPosition + 
                    " and ItemID = " + loopItemID;
                readerSQLDataReader = SubmitSqlExecuteReader(strSQL, c.CLOSE_READER, userHash);
                if (readerSQLDataReader == null) 
                {
                    return -2;
                }
                
                while(readerSQLDataReader.Read()) 
                {    
                    loopWeight = (int) readerSQLDataReader["Weight"];
                    arrayListWeights.Add(loopWeight);
                } 
                readerSQLDataReader.Close();
            }
            // With SectionCompetency 2, only the last sectionLength rows count, and the start
            // index is clamped at 0. For example, 7 rows with length 5 start at index 2, and 3
            // rows with length 5 start at 0. Any other value scores every row of the try.
            if (sectionCompetency == 2)
            {
                startIndex = arrayListItemID.Count - sectionLength;
                if (startIndex < 0)
                {
                    startIndex = 0;
                }
            }
            for (loopCounter = startIndex; loopCounter < arrayListItemID.Count; loopCounter++)
            {
                // A negative result counts as 0 before the forfeit and survey checks below.
                loopScore = (int) arrayListScore[loopCounter];
                if (loopScore < 0)
                {
                    loopScore = 0;
                }
                
                loopParameterID = (int) arrayListParameterID[loopCounter];    
                if (loopParameterID == 26) // this is forfeited because it was not logged properly or allowed
                {
                    loopScore = 0;
                }
                
                loopWeight = (int) arrayListWeights[loopCounter];
                if (loopParameterID == 29) // this is a survey item so its weight doesn't count
                {
                    loopWeight = 0;
                }
                // Example: results 100 and 60 with weights 2 and 2, plus a survey row of weight 5
                // whose weight becomes 0, give (200 + 120) / 4 = 80.
                sectionScorePartNumerator +=  loopScore * loopWeight;
                sectionScorePartDenominator += loopWeight;
            }
            // The division truncates toward zero. When every weight is 0, each product is 0 too,
            // so the numerator returned here is 0.
            if (sectionScorePartDenominator == 0)
            {
                sectionScore = sectionScorePartNumerator;
            }
            else
            {
                sectionScore = sectionScorePartNumerator / sectionScorePartDenominator;
            }
            return sectionScore; 
        }    
        
    
    }
}
