/*
 * Builds the HTML page on which an instructor grades one assignment for every student on a
 * course's roster. It takes the course and syllabus from the user hash and the assignment id from
 * the request or a restart id, then reads the event's type. It loads the roster into parallel
 * lists and each student's latest records into hash tables keyed by user id. It then writes one
 * table row per student with a grade link, the submitted address and the submission date. Every
 * piece of output is appended to responseBodyArrayList in page order, so the calls must stay in
 * this order.
 */
namespace Serf
{
	using System;
	using System.Web;
	using System.Collections;
using static Serf.c;

	public partial class Records : Utility
    {
        public Records()
        {
        }
        public void displayGradeSpecificAssignmentForm(string sRestartEventID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iSyllabusID = (int)userHash["Syllabus"];
            int iCourseID = (int)userHash["Course"];
            HttpRequest rq = (HttpRequest)userHash["HttpRequest"];
            string sAssignmentID = rq["Assignment"];
            int iAssignmentID = Convert.ToInt32(sAssignmentID);
            if (sRestartEventID != null) iAssignmentID = Convert.ToInt32(sRestartEventID);
            // GradeEvent reads the event type after the event id.
            Hashtable parameterHash = new Hashtable();
            parameterHash["@EventID"] = iAssignmentID;
            object oEventType = SubmitSqlExecuteScalarWithParameters("select Type from Events where EventID = @EventID", parameterHash, userHash);
            // The Type column is unboxed as Int16 before widening, so any other boxed type throws.
            // A missing row (null) gives type 0, which still goes into the grade link.
            int iEventType = (oEventType == null) ? 0 : (int)(Int16)oEventType;
            Roster ro = new Roster();
            int iRosterID = ro.getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);
            // A roster id of 0 means the course has no roster, so only a feedback message is
            // written and no table is begun.
            if (iRosterID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot grade assignments at this time.", "", "", userHash, responseBodyArrayList);
                return;
            }
		    //Intialize empty arraylists
		    ArrayList userFirstArrayList = new ArrayList();
		    ArrayList userLastArrayList = new ArrayList();
		    ArrayList userIDArrayList = new ArrayList();
		    ArrayList userInchargeArrayList = new ArrayList();
		    ArrayList userEmailArrayList = new ArrayList();
		    ArrayList userTypeArrayList = new ArrayList();
		    ArrayList userTypeTermArrayList = new ArrayList();
            // The lists are parallel: index i in each one describes the same student, and the loop
            // below relies on that.
            ro.fillUserInfoArrayListsForRoster(iRosterID, userFirstArrayList, userLastArrayList, userIDArrayList, userInchargeArrayList, userEmailArrayList, userTypeArrayList, userTypeTermArrayList, responseBodyArrayList, userHash);
		    //Create Hasmaps for each of the data records we're going to search the student's coursefolder for
		    Hashtable dateValuesHashMap = new Hashtable(64);
		    Hashtable gradeValuesHashMap = new Hashtable(64);
		    Hashtable trackingValuesHashMap = new Hashtable(64);
		    Hashtable formattingAnswerValuesHashMap = new Hashtable(64);
		    Hashtable formattingFeedbackValuesHashMap = new Hashtable(64);
		    Hashtable retryValuesHashMap = new Hashtable(64);
		    Hashtable answerValuesHashMap = new Hashtable(64);
		    Hashtable commentValuesHashMap = new Hashtable(64);
		    // The tables are filled keyed by the user id as a string, which is why every lookup
		    // below calls ToString on the id.
		    fillStudentRecordsHashTablesWithMostRecentRecord(iCourseID, iSyllabusID, iAssignmentID.ToString(), 
                dateValuesHashMap, gradeValuesHashMap, trackingValuesHashMap, formattingAnswerValuesHashMap,
                          formattingFeedbackValuesHashMap, retryValuesHashMap, answerValuesHashMap, commentValuesHashMap,					     
                userHash, responseBodyArrayList);
            AppendHtmlHeading("Grade Web Portfolio Assignment", true, false, 2, userHash, responseBodyArrayList);
		    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		    AppendHtmlText("", SCREENTEXTCOLOR,
				    userHash, "Printed below is a list of the students in this course.", true, responseBodyArrayList);
		    AppendHtmlText( "", SCREENTEXTCOLOR,
				    userHash, "Any submission they have made on this assignment appears in the URL column.", true, responseBodyArrayList);
		    AppendHtmlText( "", SCREENTEXTCOLOR,
				    userHash, "Any grade you may have given the submission previously appears in the Grade column.<p>", true, responseBodyArrayList);
		    AppendHtmlText( "", SCREENTEXTCOLOR,
				    userHash, "Click the URL to view a submission and decide how you want to grade it,", true, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR,
				    userHash, "then click the symbol in its Grade cell to assign or change a grade.<p>", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            beginHtmlTable(responseBodyArrayList, true);
            BeginHtmlTableRow(responseBodyArrayList);
            CreateHtmlTableCell("<b>Student</b>", true, responseBodyArrayList);
            CreateHtmlTableCell("<b>Grade</b>", true, responseBodyArrayList);
            CreateHtmlTableCell("<b>URL Web Address</b>", true, responseBodyArrayList);
            CreateHtmlTableCell("<b>Date Submitted</b>", true, responseBodyArrayList);
            string thisuserfirst = null;
            string thisuserlast = null;
            string thisuserfullname = null;
            int itheseuserid = -1;
            string sDisplayGradeImageOrLinkToGrade;
            string sAnchorForURL;
            string sAnchorForDateTime;
            string sTimeMillisValue = "";
            long ltimemills = -1;
            JavaDate jdatetimemillis = null;
            string sdatetime = null;
            bool seemsNothingWasGradedYet = false;
            bool seemsNothingWasSubmittedYet = false;
            // Each row has four cells. The Grade cell holds sAnchorForDateTime, the URL cell holds
            // sTimeMillisValue and the Date cell holds sdatetime, despite what the variable names
            // suggest.
            for (int i = 0; i <  userIDArrayList.Count; i++)
            {
                thisuserfirst = (string)userFirstArrayList[i];
                thisuserlast = (string)userLastArrayList[i];
                thisuserfullname = thisuserfirst + ", " + thisuserlast;
                itheseuserid = (int)userIDArrayList[i];
                //grade
                sDisplayGradeImageOrLinkToGrade = (string)gradeValuesHashMap[itheseuserid.ToString()];
                sAnchorForURL = (string)answerValuesHashMap[itheseuserid.ToString()];
                // The student's commentary follows the URL; the URL column shows the address only.
                if (sAnchorForURL != null && sAnchorForURL.IndexOf("~~Commentary~~") != -1) sAnchorForURL = sAnchorForURL.Substring(0, sAnchorForURL.IndexOf("~~Commentary~~"));
                sAnchorForDateTime = "";
                // Null and empty strings count the same, both for the grade here and for the
                // submission below.
                if (sDisplayGradeImageOrLinkToGrade == null)
                     seemsNothingWasGradedYet = true;
                else if (sDisplayGradeImageOrLinkToGrade.CompareTo("") == 0)
                     seemsNothingWasGradedYet = true;
                else
                     seemsNothingWasGradedYet = false;
                if (sAnchorForURL == null)
                     seemsNothingWasSubmittedYet = true;
                else if (sAnchorForURL.CompareTo("") == 0)
                     seemsNothingWasSubmittedYet = true;
                else
                     seemsNothingWasSubmittedYet = false;
                if (seemsNothingWasGradedYet && seemsNothingWasSubmittedYet)
                     sAnchorForDateTime = "&nbsp;";
                else if (seemsNothingWasGradedYet)
                     sDisplayGradeImageOrLinkToGrade = "Grade Me";
                // The query packs the student, course, syllabus, assignment and event type with
                // dots and ends in ">1". For example, user 12, course 3, syllabus 5, assignment 40
                // and type 2 give "GradeEvent12.3.5.40.2>1".
                if (! seemsNothingWasSubmittedYet)
                   sAnchorForDateTime = "<a href=\"" +
                        "http://" + sMyIPAddress +
                        "/Default.aspx?GradeEvent" + itheseuserid + "." +
                        iCourseID + "." + iSyllabusID + "." + iAssignmentID + "." + iEventType +
                        ">1\">" + sDisplayGradeImageOrLinkToGrade + "</a>";
                // Only text starting with "http" becomes a clickable link. Any other text is shown
                // HTML-encoded as plain text, so a submitted value cannot inject markup.
                if (seemsNothingWasSubmittedYet)
                    sTimeMillisValue = "&nbsp;";
				else if (sAnchorForURL.StartsWith("http"))
				{
                    // The href uses attribute encoding while the visible link text uses normal
                    // HTML encoding.
                    sTimeMillisValue = "<a href=\"" + HttpUtility.HtmlAttributeEncode(sAnchorForURL) + "\">"
                        + HttpUtility.HtmlEncode(sAnchorForURL) + "</a>";
				}
				else
				    sTimeMillisValue = HttpUtility.HtmlEncode(sAnchorForURL);
                if (seemsNothingWasSubmittedYet)
                {
                      sdatetime = "&nbsp;";
                } else
                {
                   // Resetting to -1 keeps the previous student's date from carrying over when
                   // this student has no date entry. The stored value must be a boxed long or the
                   // cast fails.
                   ltimemills = -1;
                   if (dateValuesHashMap.ContainsKey(itheseuserid.ToString()))
                      ltimemills = (long)dateValuesHashMap[itheseuserid.ToString()];
                   // A missing date becomes zero milliseconds, so a submission with no recorded
                   // date still shows a formatted date instead of failing.
                   if (ltimemills == -1) ltimemills = 0;
				   jdatetimemillis = new JavaDate(ltimemills);
                   sdatetime = SerfDateString(jdatetimemillis.getTime(), false, true);
                }
                BeginHtmlTableRow(responseBodyArrayList);
                CreateHtmlTableCell(thisuserfullname, true, responseBodyArrayList);
                CreateHtmlTableCell((String)sAnchorForDateTime, true, responseBodyArrayList);
                CreateHtmlTableCell((String)sTimeMillisValue, true, responseBodyArrayList);
                CreateHtmlTableCell((String)sdatetime, true, responseBodyArrayList);
            }
            // The table is closed only after all roster rows, followed by the option links for the
            // user's type and level.
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
            // The hash tables are emptied once the page has been rendered from them.
            dateValuesHashMap.Clear();
            gradeValuesHashMap.Clear();
            trackingValuesHashMap.Clear();
            answerValuesHashMap.Clear();
            commentValuesHashMap.Clear();
        }//displayGradeSpecificAssignmentForm
	}//Records
}//Serf
