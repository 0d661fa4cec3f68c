/*
 * Builds the HTML screens a user sees at the end of a module section and when an unfinished module
 * must be resumed or cancelled, and keeps the per-user, per-course ModuleStatus row in step with
 * the session. Every method reads its session values from userHash; some also write values back
 * into it, so later steps in the same request see the change. Page output is appended to
 * responseBodyArrayList through Begin/Append/Conclude helpers, which must be called in pairs so
 * each opened form or frame is closed. The end-of-section screen either hands control straight to
 * beginNextSection or renders a form that posts back to BeginNextSection. Returning to the
 * syllabus clears the user's module status before it redraws the page, and cache invalidation
 * empties the module and section hashtables kept in c.moduleHashHash.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Serf
{
    public partial class Exam : Utility
    {

        /* ============================================================ */
        /* displayModuleEndSectionScreen                                */
        /* ============================================================ */

        public void displayModuleEndSectionScreen(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Every setting is unboxed straight from userHash, so each key must be present and
            // hold the cast type; a missing key yields null and the (int) cast then throws rather
            // than falling back to a default.
            int	    iExam           = (int)userHash["ModuleID"];
            String  textOnUserScreen = (String)userHash["SectionAfterward"];
            String  failedLink       = (String)userHash["SectionFailedLink"];
            String  passedLink       = (String)userHash["SectionPassedLink"];
            int	    iSection        = (int)userHash["ModuleSection"];
            int     iRetry          = (int)userHash["ModuleTry"];
            int     iRound          = (int)userHash["ModuleRound"];
            int     iEvent          = (int)userHash["ModuleEventID"];
            int     iComp           = (int)userHash["SectionCompetency"];
            int     iLength         = (int)userHash["SectionLength"];
            int     iItemsNonPres   = (int)userHash["SectionItemsNonPresenting"];
            // Only presenting items are counted in the score text further down. For example,
            // SectionLength 10 with 2 non-presenting items gives 8.
            int     iItemsPres      = iLength - iItemsNonPres;
            int     intHorizUseFlag = (int)userHash["SectionScoring"];
            int     iCriterion      = (int)userHash["SectionCriterion"];
            int     iFeedback       = (int)userHash["SectionFeedbackMode"];
            int     iCourse         = (int)userHash["Course"];
            int     iSyllabus       = (int)userHash["Syllabus"];
            int     iUser           = (int)userHash["ID"];
            int     iTimeLimit      = (int)userHash["SectionTimeLimit"];
            Int64   lSectionBegan   = (Int64)userHash["ModuleSectionBegan"];
            JavaDate jdate          = new JavaDate();
            // The time is taken once, here, and is later passed to hasSectionTimeExpired, so the
            // expiry check uses this moment and not the moment the check runs.
            Int64   currentTime     = jdate.getTime();
            int     iScore;
            String  sScoreDate      = null;
            String  sql;
            SqlDataReader rdr;

            /* get score for user on this section */
            sql = "Select Score, DateTime ";
            // The row is matched on user, module, section, retry, course, syllabus and event
            // together; if more than one row matches, the loop below keeps the values of the last
            // row read.
            sql += "from ModuleResults ";
            sql += "where UserID = " + iUser;
            sql += " and ModuleID = " + iExam;
            sql += " and Section = " + iSection;
            sql += " and Retry = " + iRetry;
            sql += " and CourseID = " + iCourse;
            sql += " and SyllabusID = " + iSyllabus;
            sql += " and EventID = " + iEvent;
            rdr = SubmitSqlExecuteReader(sql,true,userHash);
            // If the reader could not be obtained, the method returns without adding anything to
            // the response body.
            if (rdr == null) return;
            // -1 marks "no row found" and stays -1 only when the loop reads no rows, so a stored
            // score of -1 would look the same as a missing row.
            iScore = -1;
            while(rdr.Read())
            {
                iScore = (int) rdr["Score"];
                sScoreDate = (String) rdr["DateTime"];
                if (sScoreDate != null) sScoreDate = sScoreDate.Trim();
                else sScoreDate = "";
            }
            rdr.Close();

            // Without a score the screen cannot be built, so the user gets a feedback message and
            // nothing else is rendered.
            if (iScore == -1)
            {
                AppendHtmlTotalFeedbackMessage("Retrieval Problem","The section score could not be found.","Please report this problem to your instructor.","","",userHash,responseBodyArrayList);
                return;
            }

            // Should we check for expiration of time limits, and do we need to?
            bool bTimeExpiring = false;
            // Only a positive limit triggers the expiry check; both -1 and 0 mean the section is
            // not timed.
            if (iTimeLimit != -1 && iTimeLimit > 0)
            {
                if (hasSectionTimeExpired(currentTime, userHash, responseBodyArrayList))
                {
                    bTimeExpiring = true;
                }
            }
            int iItems = 0;
            if (bTimeExpiring)
            {
                // When time ran out, this counts the ItemResults rows that carry parameter 26 for
                // this attempt. The count only chooses which of the two out-of-time messages is
                // shown below: more than zero selects one, zero selects the other.
                sql = "Select ItemID from ItemResults where UserID = " + iUser;
                sql += " and ModuleID = " + iExam;
                sql += " and Section = " + iSection;
                sql += " and Retry = " + iRetry;
                sql += " and ParameterID = 26"; // ScoreAtTime parameter
                rdr = SubmitSqlExecuteReader(sql,true,userHash);
                if (rdr != null)
                {
                    while (rdr.Read())
                    {
                        iItems++;
                    }
                    rdr.Close();
                }
            }

            // Get the number of sections of this module
            int iNumSections = (int)userHash["ModuleNumberOfSections"];
            int iActNumSections =iNumSections;

            // And get the module type
            int iModuleType = (int)userHash["ModuleType"];

            // The end-of-section screen is shown when at least one of the six conditions below
            // holds. If none holds, the screen is skipped entirely.
            bool bGoingOn = false;

            if (bTimeExpiring)
            {
                bGoingOn = true;
                // go on to next page and show message
            }
            // Any non-blank afterward text forces the screen, so that the text can be shown before
            // the user moves on.
            if (textOnUserScreen != null &&
                textOnUserScreen.Trim().CompareTo("")!=0)
            {
                bGoingOn = true;
                // go on to next page and show message
            }
            if (failedLink != null &&
                failedLink.Trim().CompareTo("")!=0 &&
                !failedLink.Equals("http://") &&
                iCriterion != -1 && iCriterion >=0 && iScore < iCriterion)
            {
                bGoingOn = true;
                // go on to next page and show message
            }
            // This is the mirror of the failed-link test with score >= criterion. Because the two
            // comparisons exclude each other, at most one of the two links can ever be shown.
            if (passedLink != null &&
                passedLink.Trim().CompareTo("")!=0 &&
                !passedLink.Equals("http://") &&
                iCriterion != -1 && iCriterion >=0 && iScore >= iCriterion)
            {
                bGoingOn = true;
                // go on to next page and show message
            }
            // Feedback mode 2 forces the screen, because the section review is rendered on this
            // page.
            if (iFeedback != -1 && iFeedback == 2) // tutor review
            {
                bGoingOn = true;
                // go on to next page to offer section review
            }
            // An exam with more than one section always stops here, so the user sees a Next or
            // Finish button between sections.
            if (iModuleType == c.MODULE_TYPE_EXAM && iActNumSections > 1)
            {
                bGoingOn = true;
                // go on to next page and offer next section
            }

            /* what if go on to next section exam */
            if (bGoingOn == false)
            {
                // Nothing needs to be shown, so control passes straight to the next section and no
                // form is started.
                beginNextSection(userHash,responseBodyArrayList);
                return;
            }

            // see if this is a survey and if so, whether directions should be given
            bool strandSurveyNoDirections = false;
            if (iModuleType == c.MODULE_TYPE_SURVEY)
            {
                String strandSurveyFlag = (String)userHash["NoDirectionsInSurveys"];
                // The flag is compared case-insensitively with "yes"; a missing key leaves the
                // directions on. The flag is only read for surveys.
                if (strandSurveyFlag != null) if (strandSurveyFlag.ToLower().Equals("yes")) strandSurveyNoDirections = true;
            }

            /* do page */
            string marker = "";
            // Every submit button added below belongs to this single form, so Continue and Finish
            // both post to the BeginNextSection command.
            BeginHtmlForm("post",true,"http://" + c.sMyIPAddress + "/Default.aspx?BeginNextSection",responseBodyArrayList);
            // When directions are suppressed, the "End of Section" heading and the section title
            // are left out as well.
            if (!strandSurveyNoDirections)
            {
                marker = "End of Section " + iSection;
                AppendHtmlHeading(marker,true,false,2,userHash,responseBodyArrayList);
                String sectTitle = (String)userHash["SectionTitle"];
                sectTitle = StripHtml(sectTitle);
                AppendHtmlHeading(ConvertHtmlHexCodesToChars(sectTitle,false),true,true,0,userHash,responseBodyArrayList);   
                AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
            }
            // This frame stays open until ConcludeHtmlGenericFieldFrame further down, and all of
            // the messages and buttons that follow are placed inside it.
            BeginHtmlGenericFieldFrame (true,"",7,userHash, responseBodyArrayList);
            if (bTimeExpiring)
            {
                // A non-zero count of parameter-26 rows selects the plain out-of-time text; zero
                // selects the "all done" variant.
                if (iItems > 0)
                {
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleExamRanOutOfTime,userHash,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                }
                else
                {
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleExamRanOutOfTimeAllDone,userHash,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                }
            }

            // Scoring values of 3 and above replace the numeric score with a plain "end of section
            // N" message.
            if (intHorizUseFlag<3) // this doesn't apply if lack of evidence scoring is used
            {
                if (iComp == 2)
                {
                    // Competency mode builds its sentence around the number of presenting items.
                    // With 8 presenting items and a score of 6, the plural begin text, 8, the
                    // middle text, 6 and the end text are joined in that order; with a single item
                    // the singular form is used instead, and it carries only the score.
                    if (iItemsPres > 1)
                    {
                        marker = GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScorePluralBegin,userHash,responseBodyArrayList) + iItemsPres +
                                GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScorePluralMiddle,userHash,responseBodyArrayList) + iScore +
                                GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScorePluralEnd,userHash,responseBodyArrayList);
                    }
                    else
                    {
                        marker = GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScoreBegin,userHash,responseBodyArrayList) + iScore +
                                GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScoreEnd,userHash,responseBodyArrayList);
                    }
                }
                else
                {
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionScoreBegin,userHash,responseBodyArrayList) + iScore +
                                GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionScoreEnd,userHash,responseBodyArrayList);
                }
            }
            else
            {
                // Only the section number goes into this message, so the score is not shown at
                // all.
                marker =
                GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionEndBegin,userHash,responseBodyArrayList) + iSection +
                                GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionEndEnd,userHash,responseBodyArrayList);
            }

            // In survey-without-directions mode the score sentence is built but not shown; the
            // line break is still emitted.
            if (!strandSurveyNoDirections) AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            /* Append any text to appear with Next button first time section is seen */
            if (textOnUserScreen != null &&
                textOnUserScreen.Trim().CompareTo("")!=0)
            {
                // The "~~file~~" prefix is exactly 8 characters long. Substring(8) strips it and
                // passes the rest to AppendHtmlLongString; any other text goes through code
                // replacement and is shown inline.
                if (textOnUserScreen.StartsWith("~~file~~"))
                {
                    AppendHtmlLongString(textOnUserScreen.Substring(8),true,c.SCREENTEXTCOLOR,userHash,responseBodyArrayList);     
                }
                else if (textOnUserScreen.CompareTo("")!=0)
                {
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,ReplaceSerfSpecialCodesInText(textOnUserScreen,userHash,responseBodyArrayList),false,responseBodyArrayList);
                }
                AppendHtmlNewParagraph(responseBodyArrayList);
            }

            /* Append any failed link along with its message */
            if (failedLink != null &&
                failedLink.Trim().CompareTo("")!=0 &&
                !failedLink.Equals("http://") &&
                iCriterion != -1 && iCriterion >=0 && iScore < iCriterion)
            {
                // The translated lead-in and the opening of the anchor tag are built first, so the
                // link target is placed directly after href=".
                marker = GetTranslatedOrDefaultText(c.TRANS_ModuleExamNoPassLinkBegin,userHash,responseBodyArrayList) + "<a href=\"";
                if (failedLink.StartsWith("~~file~~"))
                {
                    // The target comes from the long-string store. Unlike the inline branch, it
                    // does not go through special-code replacement afterwards.
                    marker += GetSegmentsFromLongStringIntoString(failedLink.Substring(8),true,userHash,responseBodyArrayList);   
                }
                else
                {
                    marker += failedLink;
                    // The replacement runs over the whole marker built so far, so the translated
                    // lead-in is processed as well as the link.
                    marker = ReplaceSerfSpecialCodesInText(marker,userHash,responseBodyArrayList);
                }

                // The anchor is closed with the translated link text, and the translated closing
                // text is appended after it.
                marker += "\">" + GetTranslatedOrDefaultText(c.TRANS_ModuleExamNoPassLinkHyper,userHash,responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(c.TRANS_ModuleExamNoPassLinkEnd,userHash,responseBodyArrayList);
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
            }

            /* Append any passed link along with its message */
            if (passedLink != null &&
                passedLink.Trim().CompareTo("")!=0 &&
                !passedLink.Equals("http://") &&
                iCriterion != -1 && iCriterion >=0 && iScore >= iCriterion)
            {
                // This mirrors the failed-link block, using the passed-link translations for the
                // text around the link.
                marker = GetTranslatedOrDefaultText(c.TRANS_ModuleExamPassLinkBegin,userHash,responseBodyArrayList) + "<a href=\"";
                if (passedLink.StartsWith("~~file~~"))
                {
                    marker += GetSegmentsFromLongStringIntoString(passedLink.Substring(8),true,userHash,responseBodyArrayList);
                }
                else
                {
                    marker += passedLink;
                    marker = ReplaceSerfSpecialCodesInText(marker,userHash,responseBodyArrayList);
                }
                marker += "\">" + GetTranslatedOrDefaultText(c.TRANS_ModuleExamPassLinkHyper,userHash,responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(c.TRANS_ModuleExamPassLinkEnd,userHash,responseBodyArrayList); 
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
            }

            /* Is this for section review? */
            bool inSectionReview = false;
            if (iFeedback != -1 && iFeedback == 2) // tutor review
            {
                // The flag is recorded here so the review items are drawn after the frame has been
                // closed.
                inSectionReview = true;
                marker = GetTranslatedOrDefaultText(c.TRANS_ModuleScrlDownReviewExamSection,userHash,responseBodyArrayList);
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            /* Do user navigation message */
            if (!strandSurveyNoDirections)
            {
                // A Next button appears while sections remain and a Finish button on the last one.
                // With 3 sections, sections 1 and 2 show Continue and section 3 shows Finish. When
                // survey directions are suppressed, no button is added to this frame.
                if (iActNumSections>iSection)
                {
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleClickNextExamSection,userHash,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleNextSectionContinueButton,userHash,responseBodyArrayList);
                    AppendHtmlSubmitButton(marker,false,responseBodyArrayList);
                }
                else
                {
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleClickFinishExamSection,userHash,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleNextSectionFinishButton,userHash,responseBodyArrayList);
                    AppendHtmlSubmitButton(marker,false,responseBodyArrayList);
                }
            }

            // This closes the frame opened before the score message; it has to come before the
            // review items, which render outside it.
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

            /* If section review put it up */
            if (inSectionReview)
            {
                int firstInReview = 0;
                // The section's items are listed for review, starting from index 0 of the review.
                displaySectionItems(iUser,iExam,iModuleType,iSection,iRetry,iRound,iSyllabus,iCourse,iEvent,
                                    0,firstInReview,true,userHash,responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);

                // The same navigation is repeated in a new frame below the review items, so the
                // button can be reached after scrolling through them.
                BeginHtmlGenericFieldFrame (true,"",7,userHash, responseBodyArrayList);

                /* Do user navigation message */
                if (iActNumSections>iSection)
                {
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleClickNextExamSection,userHash,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleNextSectionContinueButton,userHash,responseBodyArrayList);
                    AppendHtmlSubmitButton(marker,false,responseBodyArrayList);
                }
                else
                {
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleClickFinishExamSection,userHash,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,marker,true,responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
                    marker = GetTranslatedOrDefaultText(c.TRANS_ModuleNextSectionFinishButton,userHash,responseBodyArrayList);
                    AppendHtmlSubmitButton(marker,false,responseBodyArrayList);
                }

                ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            }

            // The form opened at the start is closed only after the review section, so the buttons
            // in the review frame are part of the same BeginNextSection form.
            ConcludeHtmlForm(true,responseBodyArrayList); 

            // The user-level options are appended after the form, outside it.
            AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);

        } /* end of displayModuleEndSectionScreen... */

            
        /* ============================================================ */
        /* returnFromModuleToSyllabus                                   */
        /* ============================================================ */

        public void returnFromModuleToSyllabus(String sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // See if you are supposed to override the EventID for return
            int eventForReturn = (int)userHash["ModuleReturnToEventID"];
            // A stored return event other than -1 takes priority over both the argument and the
            // request field.
            if (eventForReturn != -1) sEventID = eventForReturn.ToString();

            int intUserID = (int)userHash["ID"];

            // The status row is deleted and the hash is refilled from it in this order, so
            // userHash no longer describes an active module when the syllabus is drawn.
            deleteUserFromModuleStatusTable(intUserID,userHash,responseBodyArrayList);
            fillHashWithModuleStatusValues(userHash);

            // Any output already built for this request is discarded, and a fresh page is started
            // with its menu bar and banner.
            responseBodyArrayList.Clear();        
            BeginHtmlFile(responseBodyArrayList,false,userHash);    
            AppendHtmlMenuBar(userHash,1 ,responseBodyArrayList);
            AppendHtmlBanner(userHash,1,responseBodyArrayList);

            // When the caller passes no event, the EventID field of the HTTP request is used
            // instead; a missing or empty field ends with a feedback message.
            if (sEventID == null)
            {
            	System.Web.HttpRequest httpRequest = (System.Web.HttpRequest)userHash["HttpRequest"];
                sEventID = httpRequest["EventID"];

                if (sEventID == null || sEventID.CompareTo("") == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Return to Syllabus","A field was left blank on the return to syllabus command.","Please tell your instructor about this happening.","","",userHash,responseBodyArrayList);	
                    return;
                }
            }

            int intSyllabus = (int)userHash["Syllabus"];
            // Convert.ToInt32 throws FormatException if the event text is not numeric.
            int intEventID = Convert.ToInt32(sEventID);

            int positionOfEvent = WhatSyllabusPositionIsThisEventID(intSyllabus,intEventID,userHash,responseBodyArrayList);
            Syllabus oSyllabus = new Syllabus();
            // The position returned for the event is passed to viewSyllabus minus one.
            oSyllabus.viewSyllabus(5, positionOfEvent-1, null, userHash, responseBodyArrayList); // move to position
            
        } /* end of returnFromModuleToSyllabus* */

        /* ============================================================ */
        /* invalidateCachedModuleHash                                   */
        /* Indicates that the attributes for an exam have changed      */
        /* so that any cached version is out of date.                   */
        /* ============================================================ */

        public void invalidateCachedModuleHash(int iExam, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Cache entries are keyed by text: "Module<id>" for the module itself and
            // "Module<id>Section<n>" for each section.
            String key = "Module" + iExam;
            Hashtable moduleHash = (Hashtable) c.moduleHashHash[key];
            // If the module was never cached there is nothing to clear, and its sections are left
            // as they are.
            if (moduleHash == null) return;
            int iSections = (int) moduleHash["ModuleNumberOfSections"];
            // A section count of -1 marks a direct module; its cached hash is emptied here, and
            // because the loop bound i+1 is then 0, the section loop does not run.
            if (iSections == -1) // indicates direct module
            {
                moduleHash.Clear(); // clean out any cached version
            }
            // j runs from 0 to iSections inclusive, so the keys cleared are Section1 through
            // Section(iSections+1). With 3 sections, Section1 to Section4 are cleared, and missing
            // entries are skipped.
            for (int i=iSections,j=0;j<i+1;j++)
            {
                // clear out any cached sections too
                key = "Module" + iExam + "Section" + (j+1);
                moduleHash = (Hashtable) c.moduleHashHash[key];
                if (moduleHash != null) moduleHash.Clear();
            }
            // The module entry is fetched again and cleared, so the module hash is emptied whether
            // or not the module is direct.
            key = "Module" + iExam;
            moduleHash = (Hashtable) c.moduleHashHash[key];
            if (moduleHash != null) moduleHash.Clear();
        }


        /* ============================================================ */
        /* updateModuleStatusPhase                                      */
        /* ============================================================ */

        public void updateModuleStatusPhase(int iPhase, int intUserID, Hashtable userHash,ArrayList responseBodyArrayList)
        {
            int intCourse = (int)userHash["Course"];
            String sql = "";
            // The ModuleStatus row is identified by user and course; the phase is stored there and
            // in userHash.
            sql = "update ModuleStatus set Phase = " + iPhase +
                  " where UserID = " + intUserID + " and CourseID = " + intCourse;
            SubmitSQLExecuteNonQuery(sql,userHash);
            // The key is removed before it is added again, because Hashtable.Add throws if the key
            // is already present, while Remove does nothing when the key is absent.
            userHash.Remove("ModulePhase");
            userHash.Add("ModulePhase", iPhase);
        }

        /* ============================================================ */
        /* updateModuleStatusItem                                       */
        /* ============================================================ */

        public void updateModuleStatusItem(int intModuleItem, int intUserID, Hashtable userHash,ArrayList responseBodyArrayList)
        {
            int intCourse = (int)userHash["Course"];

            String sql = "";
            // Only the database row changes here; userHash is not touched, so any cached item
            // value stays as it was until the hash is refilled.
            sql = "update ModuleStatus set Item = " + intModuleItem +
                  " where UserID = " + intUserID + " and CourseID = " + intCourse;
            SubmitSQLExecuteNonQuery(sql,userHash);
        }

        /* ============================================================ */
        /* updateModuleStatusPoolID                                     */
        /* ============================================================ */

        public void updateModuleStatusPoolID(int intPoolID, int intUserID, Hashtable userHash,ArrayList responseBodyArrayList)
        {
            int intCourse = (int)userHash["Course"];
            String sql = "";
            // As with the item update, only the row's PoolID changes and userHash is left as it
            // is.
            sql = "update ModuleStatus set PoolID = " + intPoolID +
                  " where UserID = " + intUserID + " and CourseID = " + intCourse;
            SubmitSQLExecuteNonQuery(sql,userHash);
        }

        /* ============================================================ */
        /* updateModuleStatusSection                                    */
        /* ============================================================ */

        public void updateModuleStatusSection(int intSection, int intUserID, Hashtable userHash,ArrayList responseBodyArrayList)
        {
            int intCourse = (int)userHash["Course"];
            String sql = "";
            // The section number is written to the row only; ModuleSection in userHash is not
            // updated here.
            sql = "update ModuleStatus set Section = " + intSection;
            sql += " where UserID = " + intUserID + " and CourseID = " + intCourse;
            SubmitSQLExecuteNonQuery(sql,userHash);
        }

        /* ============================================================ */
        /* updateModuleStatusRound                                      */
        /* ============================================================ */

        public void updateModuleStatusRound(int iRound, int intUserID, Hashtable userHash,ArrayList responseBodyArrayList)
        {
            int intCourse = (int)userHash["Course"];
            String sql = "";
            int iret = 0;
            sql = "update ModuleStatus set Round = " + iRound +
                  " where UserID = " + intUserID + " and CourseID = " + intCourse;
            // The return value of the update is kept; zero is treated as a failed update.
            iret = SubmitSQLExecuteNonQuery(sql,userHash);
            // On failure a feedback message is shown and userHash keeps its previous ModuleRound,
            // so the hash does not claim a round the database never stored.
            if (iret == 0)
            {
                AppendHtmlTotalFeedbackMessage("Round Update Failed","The round update failed because of an sql problem updating the module status.","Please tell your Serf administrator about this problem.","","",userHash,responseBodyArrayList);
                return;
            }
            // The value is replaced the same way as in updateModuleStatusPhase, since Add would
            // throw on an existing key.
            userHash.Remove("ModuleRound");
            userHash.Add("ModuleRound", iRound);
        }
  




        /* ============================================================ */
        /* displayResumeModuleMessage                                   */
        /* ============================================================ */

        public void displayResumeModuleMessage(int iResumeMode,Hashtable userHash,ArrayList responseBodyArrayList)
        {
            // Command is read here and used further down to build the cancel links and to choose
            // their wording.
            String command        = (String)userHash["Command"];
   	        int    intUserID =(int)userHash["ID"];
            int    level     = (int)userHash["Level"];
            String message = "";       
            String exam = "";
            int iExam = (int)userHash["ModuleID"];
            // Type 1 is used when no module ID is set; otherwise the type is looked up from the
            // module ID.
            int moduleType = 1;
            if (iExam != -1) moduleType = GetModuleType(iExam.ToString(),userHash);

            // The resume button posts this form to the ResumeModule command.
            BeginHtmlForm("post",true,"http://" + c.sMyIPAddress + "/Default.aspx?ResumeModule",responseBodyArrayList);
     
            /* Figure out if this is resume or continuation */
            if (iResumeMode == 1) // cancel
            {
                // Mode 1 needs the module title. Without a title the user's status is cleared, the
                // syllabus is redrawn, and the method returns at once.
                exam = (String)userHash["ModuleTitle"];
                if (exam == null)
                {
                    deleteUserFromModuleStatusTable(intUserID,userHash,responseBodyArrayList);
                    fillHashWithModuleStatusValues(userHash);
                    Syllabus oSyllabus = new Syllabus();
                    oSyllabus.viewSyllabus(2,0,null,userHash,responseBodyArrayList); // refresh syllabus
                    return;
                }

                // The exam text is the default; the strand, survey and diagnostic types each
                // replace it with their own text. The same pattern chooses every message below.
                message = GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeExam,userHash,responseBodyArrayList);
                if (moduleType==c.MODULE_TYPE_STRAND) message = GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeStrand,userHash,responseBodyArrayList);
                else if (moduleType==c.MODULE_TYPE_SURVEY) message = GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeSurvey,userHash,responseBodyArrayList);
                else if (moduleType==c.MODULE_TYPE_DIAGNOSTIC) message = GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeAssess,userHash,responseBodyArrayList);

                AppendHtmlHeading(message,true,false,2,userHash,responseBodyArrayList);
                exam = StripHtml(exam);
                AppendHtmlHeading(ConvertHtmlHexCodesToChars(exam,false),true,true,0,userHash,responseBodyArrayList);
                AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
                BeginHtmlGenericFieldFrame (true,"",7,userHash, responseBodyArrayList);

                // This is the explanatory text shown inside the frame, under the heading and the
                // module title.
                message =
                GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeExamMsg,userHash,responseBodyArrayList);
                if (moduleType==c.MODULE_TYPE_STRAND) message = GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeStrandMsg,userHash,responseBodyArrayList);
                else if (moduleType==c.MODULE_TYPE_SURVEY) message = GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeSurveyMsg,userHash,responseBodyArrayList);
                else if (moduleType==c.MODULE_TYPE_DIAGNOSTIC) message = GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeAssessMsg,userHash,responseBodyArrayList);

                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,message,true,responseBodyArrayList);
            }
            else
            {
                // In any mode other than 1, the heading is shown first and the title follows only
                // if one is set.
                message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingExam,userHash,responseBodyArrayList);
                if (moduleType==c.MODULE_TYPE_STRAND) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingStrand,userHash,responseBodyArrayList);
                    else if (moduleType==c.MODULE_TYPE_SURVEY) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingSurvey,userHash,responseBodyArrayList);
                    else if (moduleType==c.MODULE_TYPE_DIAGNOSTIC) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingAssess,userHash,responseBodyArrayList);

                AppendHtmlHeading(message,true,false,2,userHash,responseBodyArrayList);
                exam = (String)userHash["ModuleTitle"];
                if (exam != null)
                {
                    exam = StripHtml(exam);
                    AppendHtmlHeading(ConvertHtmlHexCodesToChars(exam,false),true,true,0,userHash,responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);
                }
                BeginHtmlGenericFieldFrame (true,"",7,userHash, responseBodyArrayList);

                message =
                GetTranslatedOrDefaultText(c.TRANS_ModuleResumingExamMsg,userHash,responseBodyArrayList);
                if (moduleType==c.MODULE_TYPE_STRAND) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingStrandMsg,userHash,responseBodyArrayList);
                    else if (moduleType==c.MODULE_TYPE_SURVEY) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingSurveyMsg,userHash,responseBodyArrayList);
                    else if (moduleType==c.MODULE_TYPE_DIAGNOSTIC) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingAssessMsg,userHash,responseBodyArrayList);

                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,message,true,responseBodyArrayList);
            }

            // The prompt and the resume button are shown in every mode, after the mode-specific
            // message.
            message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingExamPrompt,userHash,responseBodyArrayList);
         	if (moduleType==c.MODULE_TYPE_STRAND) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingStrandPrompt,userHash,responseBodyArrayList);
            else if (moduleType==c.MODULE_TYPE_SURVEY) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingSurveyPrompt,userHash,responseBodyArrayList);
            // This check is a separate if rather than an else-if, but the module types exclude
            // each other, so it only replaces the message for diagnostics.
            if (moduleType==c.MODULE_TYPE_DIAGNOSTIC) message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingAssessPrompt,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,message,true,responseBodyArrayList);

            
            
            message = GetTranslatedOrDefaultText(c.TRANS_ModuleResumingButton,userHash,responseBodyArrayList);
          	AppendHtmlSubmitButton(message,false,responseBodyArrayList);            

            // Levels below 5 get a direct cancel link: level 4 is worded as a teaching assistant,
            // level 3 as an instructor, and any other level below 5 as an administrator.
            if (level<5) // below student level
            {
                message = "Since you are logged on as ";
                if (level == 4) message += 
                    "a teaching assistant";
                else if (level == 3) message += 
                    "an instructor";
                else message += 
                    "an administrator";
                message += ", however, you may";
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,message,true,responseBodyArrayList);
                // The pending command is attribute-encoded and added after "CancelModule/" in the
                // link, so the cancel request carries the command that was interrupted.
                message = "<a href=\"http://" + c.sMyIPAddress + 
                "/Default.aspx?CancelModule/" + HttpUtility.HtmlAttributeEncode(command) +
                "\">cancel this module</a> ";
                // A command that starts with "takeExam" gets the "begin the new one" wording; any
                // other command gets "do something else".
                if (command.StartsWith("takeExam")) 
                {
                    message += "and begin the new one.";
                }
                else 
                {
                    message += "and do something else.";
                }
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,message,true,responseBodyArrayList);
            }

            // added for module button navigation 
            if (level==5 && moduleType==c.MODULE_TYPE_STRAND)
            {
                // Students (level 5) get a cancel link only in strands. Its wording depends on
                // whether the pending command begins a new exam or strand.
                if (command.StartsWith("takeExam") || command.StartsWith("beginStrand"))
                {
                    message = GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherBegin,userHash,responseBodyArrayList) + "<a href=\"http://" + c.sMyIPAddress +
                        "/Default.aspx?CancelModule/" + HttpUtility.HtmlAttributeEncode(command) + "\">" + GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherHyper,userHash,responseBodyArrayList) + "</a>" +
                        GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherEnd,userHash,responseBodyArrayList);
                }
                else
                {
                    message = GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherBegin,userHash,responseBodyArrayList) + "<a href=\"http://" + c.sMyIPAddress +
                                    "/Default.aspx?CancelModule/" + HttpUtility.HtmlAttributeEncode(command) + "\">" + GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherHyper,userHash,responseBodyArrayList) + "</a>" +
                                    GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherEnd,userHash,responseBodyArrayList);
                }
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,message,true,responseBodyArrayList);
            }

            // The frame and the form are both closed here, whichever resume mode was used.
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList); 

        } /* end of displayResumeModuleMessage... */

    }
}
