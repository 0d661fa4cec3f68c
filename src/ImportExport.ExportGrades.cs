/*
 * Turns a course's grades into a plain-text export, one line per qualifying roster entry, and also
 * builds upload forms and imports a syllabus file. exportGrades reads a layout form that gives
 * eight fields (first name, last name, ticket, grade, prefix, suffix, section, term) a position,
 * columns, leader, terminator, line feeds and justification. It validates that layout, checks
 * access, and loads the course row, the syllabus assignments, the roster and each person's most
 * recent records. It then computes a weighted letter grade or "I" and lays the fields out through
 * addElementToExportString inside a <pre> block. importSyllabus creates a Syllabi row, fills it
 * from the uploaded file, and deletes that row and its Events again if the fill fails.
 */
namespace Serf
{
	using System;
	using System.Collections;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
using static Serf.c;

	public partial class ImportExport : Utility
	{
		/// <summary>
		/// Writes its result into responseBodyArrayList rather than returning it. Any validation or
		/// data failure returns early with a feedback message. On success the list holds
		/// "&lt;pre&gt;", one text line per exported person, and "&lt;/pre&gt;".
		/// </summary>
		public void exportGrades(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			string sSql=null;

			// Every layout value comes from the posted request under the key "<Field><Property>",
			// such as "GradeStartColumn". Each of the eight fields has the same seven properties.
			HttpRequest doNotDisplayThisForm=(HttpRequest)userHash["HttpRequest"];
			String sCourseID=doNotDisplayThisForm["CourseID"];
			String sFirstNameExportOrder=doNotDisplayThisForm["FirstNameExportOrder"];
			String sFirstNameStartColumn=doNotDisplayThisForm["FirstNameStartColumn"];
			String sFirstNameEndColumn=doNotDisplayThisForm["FirstNameEndColumn"];
			String sFirstNameLeader=doNotDisplayThisForm["FirstNameLeader"];
			String sFirstNameTerminator=doNotDisplayThisForm["FirstNameTerminator"];
			String sFirstNameLinesToFeed=doNotDisplayThisForm["FirstNameLinesToFeed"];
			String sFirstNameJustify=doNotDisplayThisForm["FirstNameJustify"];
			String sLastNameExportOrder=doNotDisplayThisForm["LastNameExportOrder"];
			String sLastNameStartColumn=doNotDisplayThisForm["LastNameStartColumn"];
			String sLastNameEndColumn=doNotDisplayThisForm["LastNameEndColumn"];
			String sLastNameLeader=doNotDisplayThisForm["LastNameLeader"];
			String sLastNameTerminator=doNotDisplayThisForm["LastNameTerminator"];
			String sLastNameLinesToFeed=doNotDisplayThisForm["LastNameLinesToFeed"];
			String sLastNameJustify=doNotDisplayThisForm["LastNameJustify"];
			String sTicketExportOrder=doNotDisplayThisForm["TicketExportOrder"];
			String sTicketStartColumn=doNotDisplayThisForm["TicketStartColumn"];
			String sTicketEndColumn=doNotDisplayThisForm["TicketEndColumn"];
			String sTicketLeader=doNotDisplayThisForm["TicketLeader"];
			String sTicketTerminator=doNotDisplayThisForm["TicketTerminator"];
			String sTicketLinesToFeed=doNotDisplayThisForm["TicketLinesToFeed"];
			String sTicketJustify=doNotDisplayThisForm["TicketJustify"];
			String sGradeExportOrder=doNotDisplayThisForm["GradeExportOrder"];
			String sGradeStartColumn=doNotDisplayThisForm["GradeStartColumn"];
			String sGradeEndColumn=doNotDisplayThisForm["GradeEndColumn"];
			String sGradeLeader=doNotDisplayThisForm["GradeLeader"];
			String sGradeTerminator=doNotDisplayThisForm["GradeTerminator"];
			String sGradeLinesToFeed=doNotDisplayThisForm["GradeLinesToFeed"];
			String sGradeJustify=doNotDisplayThisForm["GradeJustify"];
			String sPrefixExportOrder=doNotDisplayThisForm["PrefixExportOrder"];
			String sPrefixStartColumn=doNotDisplayThisForm["PrefixStartColumn"];
			String sPrefixEndColumn=doNotDisplayThisForm["PrefixEndColumn"];
			String sPrefixLeader=doNotDisplayThisForm["PrefixLeader"];
			String sPrefixTerminator=doNotDisplayThisForm["PrefixTerminator"];
			String sPrefixLinesToFeed=doNotDisplayThisForm["PrefixLinesToFeed"];
			String sPrefixJustify=doNotDisplayThisForm["PrefixJustify"];
			String sSuffixExportOrder=doNotDisplayThisForm["SuffixExportOrder"];
			String sSuffixStartColumn=doNotDisplayThisForm["SuffixStartColumn"];
			String sSuffixEndColumn=doNotDisplayThisForm["SuffixEndColumn"];
			String sSuffixLeader=doNotDisplayThisForm["SuffixLeader"];
			String sSuffixTerminator=doNotDisplayThisForm["SuffixTerminator"];
			String sSuffixLinesToFeed=doNotDisplayThisForm["SuffixLinesToFeed"];
			String sSuffixJustify=doNotDisplayThisForm["SuffixJustify"];
			String sSectionExportOrder=doNotDisplayThisForm["SectionExportOrder"];
			String sSectionStartColumn=doNotDisplayThisForm["SectionStartColumn"];
			String sSectionEndColumn=doNotDisplayThisForm["SectionEndColumn"];
			String sSectionLeader=doNotDisplayThisForm["SectionLeader"];
			String sSectionTerminator=doNotDisplayThisForm["SectionTerminator"];
			String sSectionLinesToFeed=doNotDisplayThisForm["SectionLinesToFeed"];
			String sSectionJustify=doNotDisplayThisForm["SectionJustify"];
			String sTermExportOrder=doNotDisplayThisForm["TermExportOrder"];
			String sTermStartColumn=doNotDisplayThisForm["TermStartColumn"];
			String sTermEndColumn=doNotDisplayThisForm["TermEndColumn"];
			String sTermLeader=doNotDisplayThisForm["TermLeader"];
			String sTermTerminator=doNotDisplayThisForm["TermTerminator"];
			String sTermLinesToFeed=doNotDisplayThisForm["TermLinesToFeed"];
			String sTermJustify=doNotDisplayThisForm["TermJustify"];
			
			// Only the course ID and the eight export orders are required. Every other property is
			// optional and gets a default below.
			if(sCourseID==null || sCourseID.CompareTo("")==0 ||
				sFirstNameExportOrder==null || sFirstNameExportOrder.CompareTo("")==0 ||
				sLastNameExportOrder==null || sLastNameExportOrder.CompareTo("")==0 ||
				sTicketExportOrder==null || sTicketExportOrder.CompareTo("")==0 ||
				sGradeExportOrder==null || sGradeExportOrder.CompareTo("")==0 ||
				sPrefixExportOrder==null || sPrefixExportOrder.CompareTo("")==0 ||
				sSuffixExportOrder==null || sSuffixExportOrder.CompareTo("")==0 ||
				sSectionExportOrder==null || sSectionExportOrder.CompareTo("")==0 ||
				sTermExportOrder==null || sTermExportOrder.CompareTo("")==0)
			{

				AppendHtmlTotalFeedbackMessage("Export Grades","A field was left blank on the Export Grades form.","The grades cannot be exported.","","",userHash,responseBodyArrayList);
				return;
			}
			// Defaults: start and end column "-1" mean no fixed column, leader and terminator
			// become empty text, justification becomes "left", and line feeds become "0". These
			// strings must stay numeric where Convert.ToInt32 later parses them in
			// addElementToExportString, or that call throws.
			if(sFirstNameStartColumn==null || sFirstNameStartColumn.CompareTo("")==0)
			{
				sFirstNameStartColumn="-1";
			}
			if(sFirstNameEndColumn==null || sFirstNameEndColumn.CompareTo("")==0)
			{
				sFirstNameEndColumn="-1";
			}
			// This test only turns a missing (null) leader into an empty string, so that later
			// concatenation and Length calls work.
			if(sFirstNameLeader==null || sFirstNameLeader.CompareTo("")==0)
			{
				sFirstNameLeader="";
			}
			if(sFirstNameTerminator==null || sFirstNameTerminator.CompareTo("")==0)
			{
				sFirstNameTerminator="";
			}
			if(sFirstNameJustify==null || sFirstNameJustify.CompareTo("")==0)
			{
				sFirstNameJustify="left";
			}
			if(sFirstNameLinesToFeed==null || sFirstNameLinesToFeed.CompareTo("")==0)
			{
				sFirstNameLinesToFeed="0";
			}
			if(sLastNameStartColumn==null || sLastNameStartColumn.CompareTo("")==0)
			{
				sLastNameStartColumn="-1";
			}
			if(sLastNameEndColumn==null || sLastNameEndColumn.CompareTo("")==0)
			{
				sLastNameEndColumn="-1";
			}
			if(sLastNameLeader==null || sLastNameLeader.CompareTo("")==0)
			{
				sLastNameLeader="";
			}
			if(sLastNameTerminator==null || sLastNameTerminator.CompareTo("")==0)
			{
				sLastNameTerminator="";
			}
			if(sLastNameJustify==null || sLastNameJustify.CompareTo("")==0)
			{
				sLastNameJustify="left";
			}
			if(sLastNameLinesToFeed==null || sLastNameLinesToFeed.CompareTo("")==0)
			{
				sLastNameLinesToFeed="0";
			}
			if(sTicketStartColumn==null || sTicketStartColumn.CompareTo("")==0)
			{
				sTicketStartColumn="-1";
			}
			if(sTicketEndColumn==null || sTicketEndColumn.CompareTo("")==0)
			{
				sTicketEndColumn="-1";
			}
			if(sTicketLeader==null || sTicketLeader.CompareTo("")==0)
			{
				sTicketLeader="";
			}
			if(sTicketTerminator==null || sTicketTerminator.CompareTo("")==0)
			{
				sTicketTerminator="";
			}
			if(sTicketJustify==null || sTicketJustify.CompareTo("")==0)
			{
				sTicketJustify="left";
			}
			if(sTicketLinesToFeed==null || sTicketLinesToFeed.CompareTo("")==0)
			{
				sTicketLinesToFeed="0";
			}
			if(sGradeStartColumn==null || sGradeStartColumn.CompareTo("")==0)
			{
				sGradeStartColumn="-1";
			}
			if(sGradeEndColumn==null || sGradeEndColumn.CompareTo("")==0)
			{
				sGradeEndColumn="-1";
			}
			if(sGradeLeader==null || sGradeLeader.CompareTo("")==0)
			{
				sGradeLeader="";
			}
			if(sGradeTerminator==null || sGradeTerminator.CompareTo("")==0)
			{
				sGradeTerminator="";
			}
			if(sGradeJustify==null || sGradeJustify.CompareTo("")==0)
			{
				sGradeJustify="left";
			}
			if(sGradeLinesToFeed==null || sGradeLinesToFeed.CompareTo("")==0)
			{
				sGradeLinesToFeed="0";
			}
			if(sPrefixStartColumn==null || sPrefixStartColumn.CompareTo("")==0)
			{
				sPrefixStartColumn="-1";
			}
			if(sPrefixEndColumn==null || sPrefixEndColumn.CompareTo("")==0)
			{
				sPrefixEndColumn="-1";
			}
			if(sPrefixLeader==null || sPrefixLeader.CompareTo("")==0)
			{
				sPrefixLeader="";
			}
			if(sPrefixTerminator==null || sPrefixTerminator.CompareTo("")==0)
			{
				sPrefixTerminator="";
			}
			if(sPrefixJustify==null || sPrefixJustify.CompareTo("")==0)
			{
				sPrefixJustify="left";
			}
			if(sPrefixLinesToFeed==null || sPrefixLinesToFeed.CompareTo("")==0)
			{
				sPrefixLinesToFeed="0";
			}
			if(sSuffixStartColumn==null || sSuffixStartColumn.CompareTo("")==0)
			{
				sSuffixStartColumn="-1";
			}
			if(sSuffixEndColumn==null || sSuffixEndColumn.CompareTo("")==0)
			{
				sSuffixEndColumn="-1";
			}
			if(sSuffixLeader==null || sSuffixLeader.CompareTo("")==0)
			{
				sSuffixLeader="";
			}
			if(sSuffixTerminator==null || sSuffixTerminator.CompareTo("")==0)
			{
				sSuffixTerminator="";
			}
			if(sSuffixJustify==null || sSuffixJustify.CompareTo("")==0)
			{
				sSuffixJustify="left";
			}
			if(sSuffixLinesToFeed==null || sSuffixLinesToFeed.CompareTo("")==0)
			{
				sSuffixLinesToFeed="0";
			}
			if(sSectionStartColumn==null || sSectionStartColumn.CompareTo("")==0)
			{
				sSectionStartColumn="-1";
			}
			if(sSectionEndColumn==null || sSectionEndColumn.CompareTo("")==0)
			{
				sSectionEndColumn="-1";
			}
			if(sSectionLeader==null || sSectionLeader.CompareTo("")==0)
			{
				sSectionLeader="";
			}
			if(sSectionTerminator==null || sSectionTerminator.CompareTo("")==0)
			{
				sSectionTerminator="";
			}
			if(sSectionJustify==null || sSectionJustify.CompareTo("")==0)
			{
				sSectionJustify="left";
			}
			if(sSectionLinesToFeed==null || sSectionLinesToFeed.CompareTo("")==0)
			{
				sSectionLinesToFeed="0";
			}
			if(sTermStartColumn==null || sTermStartColumn.CompareTo("")==0)
			{
				sTermStartColumn="-1";
			}
			if(sTermEndColumn==null || sTermEndColumn.CompareTo("")==0)
			{
				sTermEndColumn="-1";
			}
			if(sTermLeader==null || sTermLeader.CompareTo("")==0)
			{
				sTermLeader="";
			}
			if(sTermTerminator==null || sTermTerminator.CompareTo("")==0)
			{
				sTermTerminator="";
			}
			if(sTermJustify==null || sTermJustify.CompareTo("")==0)
			{
				sTermJustify="left";
			}
			if(sTermLinesToFeed==null || sTermLinesToFeed.CompareTo("")==0)
			{
				sTermLinesToFeed="0";
			}

			// Rejects the layout when any two of the eight orders are equal as text. Every pair is
			// covered, some pairs twice.
			if(sFirstNameExportOrder.CompareTo(sLastNameExportOrder)==0 ||
				sFirstNameExportOrder.CompareTo(sTicketExportOrder)==0 ||
				sFirstNameExportOrder.CompareTo(sGradeExportOrder)==0 ||
				sFirstNameExportOrder.CompareTo(sPrefixExportOrder)==0 ||
				sFirstNameExportOrder.CompareTo(sSuffixExportOrder)==0 ||
				sFirstNameExportOrder.CompareTo(sSectionExportOrder)==0 ||
				sFirstNameExportOrder.CompareTo(sTermExportOrder)==0 ||
				sLastNameExportOrder.CompareTo(sTicketExportOrder)==0 ||
				sLastNameExportOrder.CompareTo(sGradeExportOrder)==0 ||
				sLastNameExportOrder.CompareTo(sPrefixExportOrder)==0 ||
				sLastNameExportOrder.CompareTo(sSuffixExportOrder)==0 ||
				sLastNameExportOrder.CompareTo(sSectionExportOrder)==0 ||
				sLastNameExportOrder.CompareTo(sTermExportOrder)==0 ||
				sTicketExportOrder.CompareTo(sLastNameExportOrder)==0 ||
				sTicketExportOrder.CompareTo(sGradeExportOrder)==0 ||
				sTicketExportOrder.CompareTo(sPrefixExportOrder)==0 ||
				sTicketExportOrder.CompareTo(sSuffixExportOrder)==0 ||
				sTicketExportOrder.CompareTo(sSectionExportOrder)==0 ||
				sTicketExportOrder.CompareTo(sTermExportOrder)==0 ||
				sGradeExportOrder.CompareTo(sLastNameExportOrder)==0 ||
				sGradeExportOrder.CompareTo(sTicketExportOrder)==0 ||
				sGradeExportOrder.CompareTo(sPrefixExportOrder)==0 ||
				sGradeExportOrder.CompareTo(sSuffixExportOrder)==0 ||
				sGradeExportOrder.CompareTo(sSectionExportOrder)==0 ||
				sGradeExportOrder.CompareTo(sTermExportOrder)==0 ||
				sPrefixExportOrder.CompareTo(sLastNameExportOrder)==0 ||
				sPrefixExportOrder.CompareTo(sTicketExportOrder)==0 ||
				sPrefixExportOrder.CompareTo(sGradeExportOrder)==0 ||
				sPrefixExportOrder.CompareTo(sSuffixExportOrder)==0 ||
				sPrefixExportOrder.CompareTo(sSectionExportOrder)==0 ||
				sPrefixExportOrder.CompareTo(sTermExportOrder)==0 ||
				sSuffixExportOrder.CompareTo(sLastNameExportOrder)==0 ||
				sSuffixExportOrder.CompareTo(sTicketExportOrder)==0 ||
				sSuffixExportOrder.CompareTo(sGradeExportOrder)==0 ||
				sSuffixExportOrder.CompareTo(sPrefixExportOrder)==0 ||
				sSuffixExportOrder.CompareTo(sSectionExportOrder)==0 ||
				sSuffixExportOrder.CompareTo(sTermExportOrder)==0 ||
				sSectionExportOrder.CompareTo(sLastNameExportOrder)==0 ||
				sSectionExportOrder.CompareTo(sTicketExportOrder)==0 ||
				sSectionExportOrder.CompareTo(sGradeExportOrder)==0 ||
				sSectionExportOrder.CompareTo(sPrefixExportOrder)==0 ||
				sSectionExportOrder.CompareTo(sSuffixExportOrder)==0 ||
				sSectionExportOrder.CompareTo(sTermExportOrder)==0 ||
				sTermExportOrder.CompareTo(sLastNameExportOrder)==0 ||
				sTermExportOrder.CompareTo(sTicketExportOrder)==0 ||
				sTermExportOrder.CompareTo(sGradeExportOrder)==0 ||
				sTermExportOrder.CompareTo(sPrefixExportOrder)==0 ||
				sTermExportOrder.CompareTo(sSuffixExportOrder)==0 ||
				sTermExportOrder.CompareTo(sSectionExportOrder)==0)

			{

				AppendHtmlTotalFeedbackMessage
					("Export Grades","Each element to be imported must have","a unique arrival order.","The roster cannot be imported because your","Export Grades form had redundant arrival orders.",userHash,responseBodyArrayList);
				return;
			}

			// maxBin is both the upper bound for the order values and the number of positions the
			// output loop walks. It has to stay in step with the eight fields handled there.
			int maxBin=8;

			// The rejection message says the orders must be 1 through 8. After this and the
			// uniqueness check, each of the eight fields should own a distinct position in that
			// range.
			if(	numericValueOfStringExceedsBounds(sFirstNameExportOrder,1,maxBin)==true ||
				numericValueOfStringExceedsBounds(sLastNameExportOrder,1,maxBin)==true ||
				numericValueOfStringExceedsBounds(sTicketExportOrder,1,maxBin)==true ||
				numericValueOfStringExceedsBounds(sGradeExportOrder,1,maxBin)==true ||
				numericValueOfStringExceedsBounds(sPrefixExportOrder,1,maxBin)==true ||
				numericValueOfStringExceedsBounds(sSuffixExportOrder,1,maxBin)==true ||
				numericValueOfStringExceedsBounds(sSectionExportOrder,1,maxBin)==true ||
				numericValueOfStringExceedsBounds(sTermExportOrder,1,maxBin)==true)
			{

				AppendHtmlTotalFeedbackMessage
					("Export grades","The export order values must equal 1 through 8.","The grades cannot be exported because your","Export Grades form had other arrival values.","",userHash,responseBodyArrayList);
				return;
			}

			// The course ID was only checked for being non-empty, so text that isn't a number
			// makes Convert.ToInt32 throw a FormatException here.
			int iCourseID=Convert.ToInt32(sCourseID);

			Records r=new Records();
		
			// The access check runs before any course data is read, and denial ends the export
			// with a message.
			if((r.isThisUserPermittedAccessToGradesInCourse(iCourseID,userHash,responseBodyArrayList))==false)
			{
				AppendHtmlTotalFeedbackMessage("Access to Grades Denied","You are not authorized to access grades in this course.","If you think you should be, consult your Serf system staff.","","",userHash,responseBodyArrayList);
				return;
			}

			Roster ros=new Roster();

			int syllabusID=0;
			int rosterID=0;
			String sPrefix="";
			String sSuffix="";
			String sSectionNum="";
			String sTerm="";

			// One Courses row supplies the syllabus and roster IDs, plus four course-wide texts
			// that are repeated on every exported line.
			sSql="Select SyllabusID, RosterID, Prefix, Suffix, Sect, Term from Courses where CourseID = "+iCourseID;
			SqlDataReader dataReader=SubmitSqlExecuteReader(sSql,true, userHash);
			if(dataReader!=null)
			{
				if(dataReader.Read()==true)
				{
					syllabusID=(int)dataReader["SyllabusID"];
					rosterID=(int)dataReader["RosterID"];

					// The "as string" cast gives null for a database NULL, so a missing value
					// becomes "" and a present one is trimmed of surrounding spaces.
					sPrefix=dataReader["Prefix"] as string;
					if(sPrefix!=null) sPrefix=sPrefix.Trim(); else sPrefix="";

					sSuffix=dataReader["Suffix"] as string;
					if(sSuffix!=null) sSuffix=sSuffix.Trim(); else sSuffix="";

					sSectionNum=dataReader["Sect"] as string;
					if(sSectionNum!=null) sSectionNum=sSectionNum.Trim(); else sSectionNum="";

					sTerm=dataReader["Term"] as string;
					if(sTerm!=null) sTerm=sTerm.Trim(); else sTerm="";
				}
				dataReader.Close();
			}
			// A course ID that matches no row also lands here, because syllabusID keeps its
			// initial 0.
			if(syllabusID==0)
			{
				AppendHtmlTotalFeedbackMessage("No Syllabus Assigned","There is no syllabus assigned to this course.","Therefore, you cannot export grades at this time.","","",userHash,responseBodyArrayList);
				return;
			}
			if(rosterID==0)
			{
				AppendHtmlTotalFeedbackMessage("No Roster Assigned","There is no roster assigned to this course.","Therefore, you cannot export grades at this time.","","",userHash,responseBodyArrayList);
				return;
			}

			ArrayList assignmentEventsIDsByArrivalOrderAList=new ArrayList();
			ArrayList assignmentShortTitlesAList=new ArrayList();
			ArrayList assignmentLongTitlesAList=new ArrayList();
			ArrayList assignmentMaximumPointsAList=new ArrayList();
			ArrayList assignmentWeightsAList=new ArrayList();
			
			// The five assignment lists are parallel: index i in each describes the same syllabus
			// assignment. The search below walks them in that order. A false result ends the
			// export with no message added here.
			if(r.collectAssignmentsIntoArrayLists(syllabusID,assignmentEventsIDsByArrivalOrderAList,assignmentShortTitlesAList,assignmentLongTitlesAList,assignmentMaximumPointsAList,assignmentWeightsAList,userHash,responseBodyArrayList)==false) return;

			ArrayList allStudentLastNamesAList=new ArrayList();
			ArrayList allStudentFirstNamesAList=new ArrayList();
			ArrayList allStudentUserIDsAList=new ArrayList();
			ArrayList allRosterIDsAList=new ArrayList();
			ArrayList allStudentEMailAddressesAList=new ArrayList();
			ArrayList allStudentUserTypesAList=new ArrayList();
			ArrayList allStudentTicketsAList=new ArrayList();

			// The seven roster lists are parallel by index, so xx picks the same person's name,
			// ID, type and ticket in each.
			ros.fillUserInfoArrayListsForRoster(rosterID,allStudentLastNamesAList,
					allStudentFirstNamesAList,allStudentUserIDsAList,
					allRosterIDsAList,allStudentEMailAddressesAList,
					allStudentUserTypesAList,allStudentTicketsAList,
					responseBodyArrayList,userHash);

			ArrayList recordsEventsIDsByArrivalOrder=new ArrayList();
			ArrayList recordsUserIDsByArrivalOrder=new ArrayList();
			ArrayList recordsTimesByArrivalOrder=new ArrayList();
			ArrayList recordsGradesByArrivalOrder=new ArrayList();
			ArrayList recordsCommentsByArrivalOrder=new ArrayList();
			ArrayList recordsFilesByArrivalOrder=new ArrayList();
			ArrayList recordsHandlersByArrivalOrder=new ArrayList();
			ArrayList recordsDatesByArrivalOrder=new ArrayList();
			ArrayList recordsTimeZonesByArrivalOrder=new ArrayList();

			int iUserID=-1;
			int iActuallyIs=-1;
			int iEventsID=-1;

			int iNumberOfAssignmentsForThisStudent=0;
			int iNumberOfPointsForThisGrade=0;
			int iStudentsTotalPointsSoFar=0;

			bool bFillPostedGradesOK=false;

			string sGrade=null;
			string sLetterGrade=null;

			int iWeight=-1;
			int yy=0;

			// Discards anything already queued for the response, so a successful export is only
			// the raw <pre> text. Error paths further down clear again and rebuild a full page
			// with header, menu bar and banner.
			responseBodyArrayList.Clear();
			responseBodyArrayList.Add("<pre>");

			// yy counts the lines actually emitted. Entries skipped by the type test are not
			// counted.
			for(int xx=0;xx<allStudentLastNamesAList.Count;xx++)
			{
				int iUserType=(int)allStudentUserTypesAList[xx];

				// Only roster entries whose user type is greater than 4 get an export line. All
				// other entries are passed over.
				if(iUserType>4)
				{
					bool bFoundOneNotYetGraded=false;
					
					string sFirstName=(string)allStudentFirstNamesAList[xx];
					string sLastName=(string)allStudentLastNamesAList[xx];
					
					iUserID=(int)allStudentUserIDsAList[xx];

					// The nine record lists are parallel per record. They are filled only for this
					// person and emptied again at the end of each pass.
					bFillPostedGradesOK=r.fillRecordsArrayListsForStudentWithMostRecentRecord
					(iUserID,iCourseID,syllabusID,recordsEventsIDsByArrivalOrder,
						recordsUserIDsByArrivalOrder,
						recordsGradesByArrivalOrder,
						recordsTimesByArrivalOrder,
						recordsCommentsByArrivalOrder,
						recordsFilesByArrivalOrder,
						recordsHandlersByArrivalOrder,
						recordsDatesByArrivalOrder,
						recordsTimeZonesByArrivalOrder,
						responseBodyArrayList,userHash);
					
					// A failed fill aborts the whole export, not just this person, and replaces
					// the partial output with an error page that names the person.
					if(bFillPostedGradesOK==false)
					{
						responseBodyArrayList.Clear();
						BeginHtmlFile(responseBodyArrayList,false,userHash);
						AppendHtmlMenuBar(userHash,1,responseBodyArrayList);
						AppendHtmlBanner(userHash,1,responseBodyArrayList);
						string sName=sLastName+", "+sFirstName;
						AppendHtmlTotalFeedbackMessage("Export Grades Problem","Could not fill records ArrayLists for the student named",ConvertHtmlHexCodesToChars(sName,false),"&nbsp;","Please report this problem to your Serf system staff.",userHash,responseBodyArrayList);
						return;
					}

					// Both totals restart for each person. iFound needs no reset per assignment,
					// because the search loop always sets it.
					int iFound=0;
					iNumberOfAssignmentsForThisStudent=0;
					iStudentsTotalPointsSoFar=0;

					// For each syllabus assignment in order, a linear scan of this person's
					// records looks for the first record with the same event ID.
					for(int i=0;i<assignmentEventsIDsByArrivalOrderAList.Count;i++)
					{
						iEventsID=(int)assignmentEventsIDsByArrivalOrderAList[i];

						bool bSearchDone=false;
						int k=-1;
						// k starts at -1 and is raised before each test, so index 0 is examined
						// first. Running past the end sets iFound to -1, meaning no record exists
						// for that assignment.
						while(bSearchDone==false)
						{
							k++;
							
							if(k>=recordsEventsIDsByArrivalOrder.Count)
							{
								iActuallyIs=-1;
								iFound=-1;
								bSearchDone=true;
							}
							else
							{
								int iRecordEventsID=(int)recordsEventsIDsByArrivalOrder[k];
								if(iRecordEventsID==iEventsID)
								{
									iActuallyIs=iRecordEventsID;
									iFound=k;
									bSearchDone=true;
								}
							}
						}

						// A missing record, or an empty grade found below, marks the person as
						// incomplete. The loop still goes on through the remaining assignments.
						if(iFound==-1)
						{
							bFoundOneNotYetGraded=true;
						}
						else if(iActuallyIs==iEventsID)
						{
							sGrade=(string)recordsGradesByArrivalOrder[iFound];
							iWeight=(int)assignmentWeightsAList[i];
						
							// A non-empty grade adds its weight to the divisor and its points
							// times weight to the total. For example, weights 1 and 2 whose grades
							// are worth 90 and 80 points give a divisor of 3 and a total of
							// 90+160=250.
							if(sGrade.CompareTo("")!=0)
							{
								iNumberOfAssignmentsForThisStudent+=iWeight;
						
								// A return value of -1 from computePointsForGrade marks a grade it
								// cannot handle. That aborts the whole export with an error page
								// showing the offending grade.
								iNumberOfPointsForThisGrade=r.computePointsForGrade(sGrade,userHash);
						
								if(iNumberOfPointsForThisGrade!=-1)
								{
									iStudentsTotalPointsSoFar+=(iNumberOfPointsForThisGrade*iWeight);
								}
								else
								{
									responseBodyArrayList.Clear();
									BeginHtmlFile(responseBodyArrayList,false,userHash);
									AppendHtmlMenuBar(userHash,1,responseBodyArrayList);
									AppendHtmlBanner(userHash,1,responseBodyArrayList);
									AppendHtmlTotalFeedbackMessage("Export Grades Grading Error","Grading routine could not handle the grade:",sGrade,"&nbsp;","Please report this problem to your Serf system staff.",userHash,responseBodyArrayList);
									return;
								}
							}
							if(sGrade.CompareTo("")==0)
							{
								bFoundOneNotYetGraded=true;
							}
						}
						else
						{
							bFoundOneNotYetGraded=true;
						}
					}
		
					// Any missing or empty grade yields "I". The accumulated totals are then
					// ignored for this person.
					if(bFoundOneNotYetGraded==true)
					{
						sLetterGrade="I";
					}
					else
					{
						// Receives the weighted divisor and weighted point total built above, such
						// as 3 and 250 in the example.
						sLetterGrade=r.computeLetterGrade(iNumberOfAssignmentsForThisStudent,iStudentsTotalPointsSoFar,userHash);
					}

					// Positions 1 to maxBin are visited in turn, and the field whose order text
					// equals that number is appended. With LastNameExportOrder "1" and
					// FirstNameExportOrder "2", the last name comes first. A position matches at
					// most one branch because the orders were checked to be unique.
					String sExportString="";
					int iWhichFieldDoWeExportNext=0;
					while(iWhichFieldDoWeExportNext<maxBin)
					{
						iWhichFieldDoWeExportNext++;

						if(sFirstNameExportOrder.CompareTo(""+iWhichFieldDoWeExportNext)==0)
						{
							sExportString=addElementToExportString(sFirstName,sExportString,sFirstNameStartColumn,sFirstNameEndColumn,sFirstNameLeader,sFirstNameTerminator,sFirstNameLinesToFeed,sFirstNameJustify,userHash);
						}
						else if(sLastNameExportOrder.CompareTo(""+iWhichFieldDoWeExportNext)==0)
						{
							sExportString=addElementToExportString(sLastName,sExportString,sLastNameStartColumn,sLastNameEndColumn,sLastNameLeader,sLastNameTerminator,sLastNameLinesToFeed,sLastNameJustify,userHash);
						}
						else if(sTicketExportOrder.CompareTo(""+iWhichFieldDoWeExportNext)==0)
						{
							// The ticket comes from the roster list at the same index xx as this
							// person's name.
							String sTicket=(string)allStudentTicketsAList[xx];
							
							sExportString=addElementToExportString(sTicket,sExportString,sTicketStartColumn,sTicketEndColumn,sTicketLeader,sTicketTerminator,sTicketLinesToFeed,sTicketJustify,userHash);
						}
						else if(sGradeExportOrder.CompareTo(""+iWhichFieldDoWeExportNext)==0)
						{
							sExportString=addElementToExportString(sLetterGrade,sExportString,sGradeStartColumn,sGradeEndColumn,sGradeLeader,sGradeTerminator,sGradeLinesToFeed,sGradeJustify,userHash);
						}
						else if(sPrefixExportOrder.CompareTo(""+iWhichFieldDoWeExportNext)==0)
						{
							sExportString=addElementToExportString(sPrefix,sExportString,sPrefixStartColumn,sPrefixEndColumn,sPrefixLeader,sPrefixTerminator,sPrefixLinesToFeed,sPrefixJustify,userHash);
						}
						else if(sSuffixExportOrder.CompareTo(""+iWhichFieldDoWeExportNext)==0)
						{
							sExportString=addElementToExportString(sSuffix,sExportString,sSuffixStartColumn,sSuffixEndColumn,sSuffixLeader,sSuffixTerminator,sSuffixLinesToFeed,sSuffixJustify,userHash);
						}
						else if(sSectionExportOrder.CompareTo(""+iWhichFieldDoWeExportNext)==0)
						{
							sExportString=addElementToExportString(sSectionNum,sExportString,sSectionStartColumn,sSectionEndColumn,sSectionLeader,sSectionTerminator,sSectionLinesToFeed,sSectionJustify,userHash);
						}
						else if(sTermExportOrder.CompareTo(""+iWhichFieldDoWeExportNext)==0)
						{
							sExportString=addElementToExportString(sTerm,sExportString,sTermStartColumn,sTermEndColumn,sTermLeader,sTermTerminator,sTermLinesToFeed,sTermJustify,userHash);
						}
					}

					// Both branches leave the line ending in a single "\r". A trailing "\r\n" from
					// line feeds loses its last character, and any other ending gets "\r"
					// appended.
					if(sExportString.EndsWith("\r\n")==true)
					{
						sExportString=sExportString.Substring(0,sExportString.Length-1);
					}
					else
					{
						sExportString+="\r";
					}
	
					// Each formatted line goes into the response list inside the <pre> block
					// opened at the start of the export.
					AppendHtmlText("",SCREENTEXTCOLOR,userHash,sExportString,false,responseBodyArrayList);
					yy++;

					// The record lists are reused from one person to the next, so they are emptied
					// here before the next person's fill.
					recordsEventsIDsByArrivalOrder.Clear();
					recordsUserIDsByArrivalOrder.Clear();
					recordsTimesByArrivalOrder.Clear();
					recordsGradesByArrivalOrder.Clear();
					recordsCommentsByArrivalOrder.Clear();
					recordsFilesByArrivalOrder.Clear();
					recordsHandlersByArrivalOrder.Clear();
					recordsDatesByArrivalOrder.Clear();
					recordsTimeZonesByArrivalOrder.Clear();
				}
			}

			// Reached when no roster entry passed the type test. The bare "<pre>" is then replaced
			// by a full page with an explanation.
			if(yy==0)
			{
				responseBodyArrayList.Clear();
				BeginHtmlFile(responseBodyArrayList,false,userHash);
				AppendHtmlMenuBar(userHash,1,responseBodyArrayList);
				AppendHtmlBanner(userHash,1,responseBodyArrayList);
				AppendHtmlTotalFeedbackMessage("Export Grades Problem","Could not export any grades because","this course roster has no grades to report.","","",userHash,responseBodyArrayList);
				return;
			}
			// The closing tag is added only on the success path. Every error path above returns
			// after building its own page.
			responseBodyArrayList.Add("</pre>");
		}

		/// <summary>
		/// Appends one field to a line being built and returns the longer string. Columns are
		/// 1-based positions counted over the whole accumulated string, including any "\r\n" added
		/// by earlier fields' line feeds, not just the current line. A column of -1 means no
		/// constraint on that side.
		/// </summary>
		public String addElementToExportString(String sElement, String sExportString, String sStartColumn, String sEndColumn, String sLeader, String sTerminator, String sLinesToFeed, String sJustify,Hashtable userHash)
		{

			// Convert.ToInt32 throws a FormatException on non-numeric text here, which is why
			// exportGrades replaces blanks with "-1".
			int iStartColumn=Convert.ToInt32(sStartColumn);
			int iEndColumn=Convert.ToInt32(sEndColumn);

			// Pads with spaces so that the leader starts at column iStartColumn. For example,
			// start 10 on a 4-character string gives 10-4-1=5 spaces, so the leader begins at
			// index 9, which is column 10. A start of -1, or a string already at or past the start
			// column, adds no padding and never cuts earlier text.
			int iSoFar=iStartColumn-sExportString.Length-1;
			int iFeedThis=0;

			if(iSoFar>0)
			{
				for(iFeedThis=0;iFeedThis<iSoFar;iFeedThis++)
				{
					sExportString+=" ";
				}
			}

			// The leader is placed before any right-justify padding, so that padding is measured
			// from the end of the leader.
			sExportString+=sLeader;

			String sExportElement="";
			// The element is converted before any measuring, so the padding and truncation below
			// count the converted characters.
			sElement=ConvertHtmlHexCodesToChars(sElement,false);

			// Right justification only has an effect when an end column is given. With the end at
			// -1, iOrOdd stays 0 and the element is written as is, just like left justification.
			if(sJustify.ToLower().CompareTo("right")==0)
			{
				int iOrOdd=0;
				if(iStartColumn==-1 && iEndColumn==-1) iOrOdd=0;
				else if(iEndColumn!=-1)
				{
					// Pads so the element ends exactly at the end column. For example, end 20 with
					// a 12-character string and "B+" gives hmmm=8, so 6 spaces go in front and
					// "B+" fills columns 19 and 20. If the element doesn't fit, no padding is
					// added.
					int hmmm=iEndColumn-sExportString.Length;
					if(hmmm>0 && hmmm>sElement.Length)
					{
						iOrOdd=hmmm-sElement.Length;
					}
				}

				for(int qq=0;qq<iOrOdd;qq++)
				{
					sExportElement+=" ";
				}
			}

			sExportElement+=sElement;

			// Cuts characters from the end of the padded element so that string plus element plus
			// terminator ends at the end column. The terminator itself is never shortened.
			if(iEndColumn!=-1)
			{
				int deficit=0;
				// For example, end 20, a 15-character string, element "Johnson" (7) and terminator
				// "," (1) give a deficit of 23-20=3, so "John" is kept and the line ends at 20.
				deficit=sExportString.Length+sExportElement.Length+sTerminator.Length-iEndColumn;
				if(deficit>0)
				{
					// Math.Max keeps the cut at zero or more characters. When the string alone
					// already reaches past the end column, the element is dropped entirely but the
					// terminator is still appended.
					sExportElement=sExportElement.Substring(0,Math.Max(0,sExportElement.Length-deficit));
				}
			}
			sExportString+=sExportElement;

			sExportString+=sTerminator;

			// Each line feed adds "\r\n". Zero or a negative count adds nothing. exportGrades
			// later strips the final "\n" from a line that ends this way.
			int iLinesToFeed=Convert.ToInt32(sLinesToFeed);
			if(iLinesToFeed > 0)
			{
				for(int iLinesToFeediLooper=0;iLinesToFeediLooper<iLinesToFeed;iLinesToFeediLooper++)
				{
					sExportString+="\r\n";
				}
			}

			return sExportString;
		}

		/// <summary>
		/// Builds the upload form for a style. It posts the fields OwnerID, Title and the file
		/// input ImportFrom, the same keys that importSyllabus reads.
		/// </summary>
		public void displayImportStyleForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			String sFillColor1=(String)userHash["FillColor1"];

			// Multipart encoding is needed because the form carries a file input. Without it the
			// browser would not send the file content.
			BeginHtmlMultipartForm("post",true,"http://"+sMyIPAddress+"/Default.aspx?importStyle",userHash,responseBodyArrayList);
			AppendHtmlHeading("Import a Style",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);

			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the Serf name that will own",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"the style you are about to import.",true,responseBodyArrayList);

			// The owner list is filled from the Users table with the filter "UserType < 4" passed
			// as text. Its selected value is posted as OwnerID.
			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
			
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Enter the title that you want the newly imported",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"style to have after you import it",true,responseBodyArrayList);

			BeginHtmlColoredFieldFrame(true,"",7,sFillColor1,userHash,responseBodyArrayList);
			AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);

			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Serf will import the style from a file residing on your computer.",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Please type the file's complete drive/path/filename into the box below,",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"or click the Browse button to get your computer to help you find the file.",true,responseBodyArrayList);

			BeginHtmlColoredFieldFrame(true,"",7,sFillColor1,userHash,responseBodyArrayList);
			// The file input is written as raw HTML text, and its name "ImportFrom" is the key
			// used to find the upload in the request's Files collection.
			String sInputTag="<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,sInputTag,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);

			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Please understand that importing a style creates",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"a new style; it does not replace any existing style.",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Click the Import button to import the new style.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);

			displayAsciiFtpReminder(userHash,responseBodyArrayList);
			
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,bCenteringDueToSidebar,responseBodyArrayList);
		}

		/// <summary>
		/// The same form layout as the style import, with translation wording, posted to the
		/// importTranslation action.
		/// </summary>
		public void displayImportTranslationForm(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			String sFillColor1=(String)userHash["FillColor1"];

			BeginHtmlMultipartForm("post",true,"http://"+sMyIPAddress+"/Default.aspx?importTranslation",userHash,responseBodyArrayList);
			AppendHtmlHeading("Import a Translation",true,false,2,userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
	
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Pull down the menu to choose the Serf name that will own",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"the translation you are about to import.",true,responseBodyArrayList);

			AppendHtmlDropdownMenuFedFromTable("OwnerID",1,"Users"," ","0","UserID","UserType < 4","","LastName",", ","FirstName","--","SerfName","","","","",60,userHash,responseBodyArrayList);
			
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Enter the title that you want the newly imported",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"translation to have after you import it",true,responseBodyArrayList);

			BeginHtmlColoredFieldFrame(true,"",7,sFillColor1,userHash,responseBodyArrayList);
			AppendHtmlField("Title",1,"Title",null,40,80,true,responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);

			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Serf will import the translation from a file residing on your computer.",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Please type the file's complete drive/path/filename into the box below,",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"or click the Browse button to get your computer to help you find the file.",true,responseBodyArrayList);
	
			BeginHtmlColoredFieldFrame(true,"",7,sFillColor1,userHash,responseBodyArrayList);
			String sInputTag="<input name=\"ImportFrom\" type=\"file\" value=\"\">";
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,sInputTag,true,responseBodyArrayList);

			ConcludeHtmlColoredFieldFrame(true,responseBodyArrayList);

			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Please understand that importing a translation creates",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"a new translation; it does not replace any existing translation.",true,responseBodyArrayList);
			AppendHtmlText("",SCREENTEXTCOLOR,userHash,"Click the Import button to import the new translation.",true,responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);

			displayAsciiFtpReminder(userHash,responseBodyArrayList);
			
			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true,userHash,bCenteringDueToSidebar,responseBodyArrayList);
		}
		
		/// <summary>
		/// Reports success or import errors straight through HttpResponse.Write and Flush. Early
		/// validation failures are still queued in responseBodyArrayList.
		/// </summary>
		public void importSyllabus(Hashtable userHash,ArrayList responseBodyArrayList)
		{
			HttpResponse Response=(HttpResponse)userHash["HttpResponse"];

			String sSql=null;
			String sFeedback=null;

			HttpRequest doNotDisplayThisForm=(HttpRequest)userHash["HttpRequest"];
			String sOwnerID=doNotDisplayThisForm["OwnerID"];
			String sTitle=doNotDisplayThisForm["Title"];
			// A null posted file counts as a blank field, just like a missing owner or title.
			HttpPostedFile postedfile=doNotDisplayThisForm.Files["ImportFrom"];

			if(sOwnerID==null || sOwnerID.CompareTo("")==0 ||
				sTitle==null || sTitle.CompareTo("")==0 ||
				postedfile==null)
			{

				AppendHtmlTotalFeedbackMessage("Import a Syllabus","A field was left blank on the Syllabus Import form.","The syllabus cannot be imported.","","",userHash,responseBodyArrayList);
				return;
			}

			bool bResult=false;

			sFeedback="";
			// Titles are stored with critical characters converted by
			// ConvertCriticalCharsToHtmlHexCodes, so every lookup and insert converts the title
			// the same way. Any non-null scalar means a row with that title already exists.
			sSql="select * from Syllabi where Title = '"+ConvertCriticalCharsToHtmlHexCodes(sTitle)+"'";
			Object foundObject=SubmitSqlExecuteScalar(sSql,userHash);
			if(foundObject!=null) bResult=true;
			if(bResult==true)
			{
				AppendHtmlTotalFeedbackMessage("Import a Syllabus","The syllabus title you specified for the","imported syllabus is already in use.","The syllabus cannot be imported because","each syllabus must have a unique name.",userHash,responseBodyArrayList);
				return;
			}

			ArrayList readIn=new ArrayList();
			// The upload is read into readIn before any row is created, so a failed read leaves
			// the database untouched.
			bool bInputGetOK=getPostedFileIntoArrayList(postedfile,readIn);
			if(bInputGetOK==false)
			{
				AppendHtmlTotalFeedbackMessage("Import a Syllabus","An error occurred uploading the file","so the syllabus was not imported.","","If this error keeps happening, notify your Serf administrator.",userHash,responseBodyArrayList);
				return;
			}

			// A 0 from GetIdentityForColumnInTable ends the import without a message added here.
			// That helper is given responseBodyArrayList as well.
			int iSyllabusID=GetIdentityForColumnInTable("Syllabi","SyllabusID",userHash,responseBodyArrayList);
			if(iSyllabusID==0)
			{
				return;
			}

			int iOwnerID=0;
			// The owner ID is parsed only after the identity has been taken. A non-numeric value
			// stops the import before any insert.
			if(Int32.TryParse(sOwnerID,out iOwnerID)==false)
			{
				AppendHtmlTotalFeedbackMessage("Syllabus Not Created","An error has occurred creating a slot for the imported syllabus.","The syllabus was not created","","",userHash,responseBodyArrayList);
				return;
			}

			// Inserts the new ID, the owner and the converted title, in that order, into Syllabi.
			sSql="insert into Syllabi values ("+iSyllabusID+", "+iOwnerID+", '"+ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString())+"')";

			int iInt=SubmitSQLExecuteNonQuery(sSql,userHash);
			if(iInt==0)
			{
				AppendHtmlTotalFeedbackMessage("Syllabus Not Created","An error has occurred creating a slot for the imported syllabus.","The syllabus was not created","","",userHash,responseBodyArrayList);
				return;
			}

			int iImportedSyllabusID=-1;
			sFeedback="";
			// The new ID is read back by title. This relies on the uniqueness check above, so
			// exactly one row should carry this title.
			sSql="select SyllabusID from Syllabi where Title = '"+ConvertCriticalCharsToHtmlHexCodes(sTitle)+"'";
			foundObject=SubmitSqlExecuteScalar(sSql,userHash);
			if(foundObject!=null) iImportedSyllabusID=(int)foundObject;
			if(iImportedSyllabusID==-1)
			{
				AppendHtmlTotalFeedbackMessage("Syllabus Not Imported","An error occurred obtaining the ID from the newly created syllabus.","The imported syllabus was not created.","","",userHash,responseBodyArrayList);
				return;
			}

			// importSyllabusFromArrayListIntoTable returns an empty string on success. A non-empty
			// string is an error message, and null is a failure with no message.
			string sOkaeryicaciaoao=importSyllabusFromArrayListIntoTable(iImportedSyllabusID,sOwnerID,readIn,userHash,responseBodyArrayList);
			// On either kind of failure, the Syllabi row and any Events already written for this
			// ID are deleted, so a failed import leaves no partial syllabus behind.
			if(sOkaeryicaciaoao==null || sOkaeryicaciaoao.Length>0)
			{
				if(sOkaeryicaciaoao!=null && sOkaeryicaciaoao.Length>0)
				{
					Response.Write("<p>Syllabus Not Imported.");
					Response.Write("<br>An error occurred while importing the syllabus.");
					Response.Write("<br>The error message returned by the import routine reads as follows");
					Response.Write("<br>"+sOkaeryicaciaoao);
					Response.Flush();
				}
				else
				{
					Response.Write("<p>Syllabus Not Imported.");
					Response.Write("<p>An error occurred reading the events into the Events table.");
					Response.Write("<br>The imported syllabus was not created.");
					Response.Write("<br>The input file probably has been corrupted.");
					Response.Flush();
				}
				sSql="delete from Syllabi where SyllabusID = "+iImportedSyllabusID;
				iInt=SubmitSQLExecuteNonQuery(sSql,userHash);
				sSql="delete from Events where SyllabusID = "+iImportedSyllabusID;
				iInt=SubmitSQLExecuteNonQuery(sSql,userHash);
				return;
			}

			// The title is HTML-encoded before it is echoed back into the page.
			sFeedback="The syllabus named \""+HttpUtility.HtmlEncode(sTitle)+"\"";
			String sBleargh="has been imported into SyllabusID "+iImportedSyllabusID+".";
	
			Response.Write("<p>"+sFeedback);
			Response.Write("<br>"+sBleargh);
			Response.Flush();
		}
	}
}
