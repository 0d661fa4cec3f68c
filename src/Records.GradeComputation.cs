/*
 * Reads a student's grading rows from the Records and ItemResults tables into caller-supplied
 * parallel ArrayLists or per-user Hashtables. It turns grade strings into percentages and
 * percentages back into letter grades, and appends heading rows for grading tables to an HTML
 * response list. The Records readers rely on their ORDER BY clause to deliver each event's rows in
 * ascending DateTime order, so overwriting by EventID or UserID leaves the row with the largest
 * DateTime. computePointsForGrade and computeLetterGrade read the same per-letter substitute-name
 * and percent settings from userHash, and computeLetterGrade ranks the letters through
 * insertGradeNameAndPercentIntoGradeAssignArrayLists. hasUserMarkedEventDone searches the EventID
 * and Tracking lists that the first reader fills.
 */
namespace Serf {
	using System;
	using System.Web;
	using System.Data.SqlClient;
	using System.Collections;

	public partial class Records : Utility {
		
		/// <summary>
		/// Fills nine parallel lists with one entry per EventID for this user, course and syllabus,
		/// keeping the field values of the row that sorts last for that EventID. Index k in every
		/// list describes the same record. Returns false when the reader can't be opened, and true
		/// otherwise, even when no rows match.
		/// </summary>
		public bool fillRecordsArrayListsForStudentWithMostRecentRecord(int iUserID, int iCourseID, int iSyllabusID,
		  ArrayList recordsEventIDArrayList, ArrayList recordsDateArrayList, ArrayList recordsGradeArrayList, ArrayList recordsTrackingArrayList,
		  ArrayList recordsFormattingAnsArrayList, ArrayList recordsFormattingFdbkArrayList, ArrayList recordsRetryArrayList,
		  ArrayList recordsAnswerArrayList, ArrayList recordsCommentArrayList, ArrayList responseBodyArrayList, Hashtable userHash){
			// looks for (and removes those of) earlier redundant records, and returns records
			String sql = 
				"Select * from Records where UserID = " + iUserID + 
				" and SyllabusID = " + iSyllabusID + 
				" and CourseID = " + iCourseID + 
				" order by EventID, datalength(DateTime), DateTime";
				
			// Sorting DateTime by length before value makes these digit strings sort as numbers:
			// "9" (length 1) comes before "10" (length 2), though "10" sorts first as plain text.
			// Within an EventID the rows therefore arrive with the largest DateTime last, which
			// the overwrite below relies on.
			SqlDataReader objReader = SubmitSqlExecuteReader(sql, true, userHash);
			// A null reader returns false and leaves the lists as they were.
			if (objReader == null) return false;

			// Every one of these locals is reassigned from each row before it is used, so the -1
			// starting values never reach the lists.
			String sTemp = null;
			int iEventID = -1;
			int iTracking = -1;
			int iFormattingAns = -1;
			int iFormattingFdbk = -1;
			int iRetry = -1;
			long lDate = -1;
			
			// Each row is decoded into locals first, then either appended as a new entry or
			// written over the entry that already holds its EventID.
			while (objReader.Read()) {
				iEventID = (int)objReader["EventID"];
				sTemp = (String)objReader["DateTime"];
				if (sTemp != null) { sTemp = sTemp.Trim(); }
				else {sTemp = "";}
				// DateTime is stored as digit text and is parsed to a long before it goes into the
				// date list.
				lDate = System.Convert.ToInt64(sTemp);				
				String sGrade = (String)objReader["Grade"];
				if (sGrade != null) { sGrade = sGrade.Trim(); }
				else {sGrade = "";}
				Type objType = objReader["Tracking"].GetType();
				objType.ToString();
				// A NULL Tracking column becomes -1, which differs from the 1 that
				// hasUserMarkedEventDone treats as done, so a missing flag reads as not done.
				if (objReader["Tracking"].GetType().ToString().Equals("System.DBNull")) 
					{ iTracking = -1; }
				else { iTracking = (short)objReader["Tracking"]; }
				// These casts go through short, so the columns must come back as smallint; any
				// other column type throws InvalidCastException here.
				iFormattingAns = (short)objReader["FormatAns"];
				iFormattingFdbk = (short)objReader["FormatFdbk"];
				iRetry = (short)objReader["Retry"];
				String sAnswer = (String)objReader["Answer"];
				if (sAnswer != null) { sAnswer = sAnswer.Trim(); }
				else {sAnswer = "";}
				String sFeedback = (String)objReader["Feedback"];
				if (sFeedback != null) { sFeedback = sFeedback.Trim(); }
				else {sFeedback = "";}
				
				// look for an existing array entry for that EventID
				int iIndex = -1;
				// A linear scan of the EventID list. If the caller passed lists that already hold
				// an EventID more than once, the last matching index is the one reused. An EventID
				// not yet present leaves iIndex at -1.
				if (recordsEventIDArrayList.Count > 0) {
					for (int k=0; k<recordsEventIDArrayList.Count; k++) {
						int iMatchEventID = (int)recordsEventIDArrayList[k];
						if (iMatchEventID == iEventID) {
							iIndex = k;
						}
					}
				}
				
				// make a new record, or reuse an old one
				if (iIndex == -1) {
					// For a new EventID, one Add per list keeps all nine lists the same length and
					// aligned by index.
					recordsEventIDArrayList.Add(iEventID);
					recordsDateArrayList.Add(lDate);
					recordsGradeArrayList.Add(sGrade);
					recordsTrackingArrayList.Add(iTracking);
					recordsFormattingAnsArrayList.Add(iFormattingAns);
					recordsFormattingFdbkArrayList.Add(iFormattingFdbk);
					recordsRetryArrayList.Add(iRetry);
					recordsAnswerArrayList.Add(sAnswer);
					recordsCommentArrayList.Add(sFeedback);
				} else {
					// For an EventID already seen, all nine fields are overwritten in place. After
					// the loop the entry holds the row with the largest DateTime: rows dated 9 and
					// then 10 leave the 10 row.
					recordsEventIDArrayList[iIndex] = iEventID;
					recordsDateArrayList[iIndex] = lDate;
					recordsGradeArrayList[iIndex] = sGrade;
					recordsTrackingArrayList[iIndex] = iTracking;
					recordsFormattingAnsArrayList[iIndex] = iFormattingAns;
					recordsFormattingFdbkArrayList[iIndex] = iFormattingFdbk;
					recordsRetryArrayList[iIndex] = iRetry;
					recordsAnswerArrayList[iIndex] = sAnswer;
					recordsCommentArrayList[iIndex] = sFeedback;
				}
			}
			objReader.Close();
			return true;
		} // end fill record ArrayLists

		
		/// <summary>
		/// Copies every ItemResults row for this user, course and syllabus into eight parallel
		/// lists, one entry per row, without merging repeated EventIDs. Entries are appended, so
		/// anything already in the lists stays ahead of them, and index k across the lists is one
		/// row. Returns false when the reader can't be opened.
		/// </summary>
		public bool fillSyllabusItemResultsArrayListsForStudent(int iUserID, int iCourseID, int iSyllabusID, 
		  ArrayList itemResultsItemIDArrayList, ArrayList itemResultsParameterIDArrayList, ArrayList itemResultsEventIDArrayList, 
		  ArrayList itemResultsResponseArrayList, ArrayList itemResultsResultArrayList, ArrayList itemResultsPurposeArrayList, 
		  ArrayList itemResultsDateTimeArrayList, ArrayList itemResultsUserCommentArrayList, ArrayList responseBodyArrayList, Hashtable userHash){
		  // converts data from the db ItemResults table into arrays
		  
			String sql = 
				"Select * from ItemResults where UserID = " + iUserID + 
				" and SyllabusID = " + iSyllabusID + 
				" and CourseID = " + iCourseID + 
				" order by EventID";
				
			// Rows come grouped by EventID. Within one EventID the order is whatever the database
			// returns, since no other sort key is given.
			SqlDataReader objReader = SubmitSqlExecuteReader(sql, true, userHash);
			if (objReader == null) return false;

			String sTemp = null;
			int iItemID = -1;
			int iParameterID = -1;
			int iEventID = -1;
			int iResult = -1;
			int iPurpose = -1;
			long lDateTime = -1;
			
			// Each row is appended to all eight lists in the same pass, which keeps them equal in
			// length; the locals only stage values and carry nothing from one row to the next.
			while (objReader.Read()) {
				iItemID = (int)objReader["ItemID"];
				itemResultsItemIDArrayList.Add(iItemID);

				iParameterID = (int)objReader["ParameterID"];
				itemResultsParameterIDArrayList.Add(iParameterID);

				iEventID = (int)objReader["EventID"];
				itemResultsEventIDArrayList.Add(iEventID);
				
				sTemp = (String)objReader["Response"];
				if (sTemp != null) { sTemp = sTemp.Trim(); }
				else {sTemp = "";}
				itemResultsResponseArrayList.Add(sTemp);
				
				// Result and Purpose are read as smallint and widened to int before being boxed
				// into the lists.
				iResult = (short)objReader["Result"];
				itemResultsResultArrayList.Add(iResult);
				
				iPurpose = (short)objReader["Purpose"];
				itemResultsPurposeArrayList.Add(iPurpose);
				
				sTemp = (String)objReader["DateTime"];
				if (sTemp != null) { sTemp = sTemp.Trim(); }
				else { sTemp = ""; }
				// A DateTime that is empty after trimming is stored as 0 rather than parsed, so an
				// item result without a time still gets an entry. For example, "  " gives 0 and
				// "1234" gives 1234.
				if (sTemp.Length > 0)
					{ lDateTime = System.Convert.ToInt64(sTemp); }
				else
					{ lDateTime = 0; }
				itemResultsDateTimeArrayList.Add(lDateTime);
				
				sTemp = (String)objReader["UserComment"];
				if (sTemp != null) { sTemp = sTemp.Trim(); }
				else { sTemp = ""; }
				itemResultsUserCommentArrayList.Add(sTemp);
				
			}
			objReader.Close();
			return true;
		}


		/// <summary>
		/// Reads one event's Records rows for every user in a course and syllabus into eight
		/// Hashtables keyed by the trimmed UserID text. Each table ends up holding, per user, the
		/// row with the largest DateTime. The tables are not cleared first, so a user with no row
		/// keeps any entry the caller put there, and a reader that can't be opened leaves the
		/// tables as they were.
		/// </summary>
		public void fillStudentRecordsHashTablesWithMostRecentRecord(int iCourseID, int iSyllabusID, String sEventID, 
		  Hashtable dateHash, Hashtable gradeHash, Hashtable trackingHash, Hashtable formattingAnsHash, Hashtable formattingFdbkHash, 
		  Hashtable retryHash, Hashtable answerHash, Hashtable commentHash, Hashtable userHash, ArrayList responseBodyArrayList){
		  
			long lDate = -1;
			int iTracking = -1;
			int iFormattingAns = -1;
			int iFormattingFdbk = -1;
			int iRetry = -1;
			String sUserID = null;
		
			int iEventID;
			// A non-numeric event ID ends the call before any query, leaving the tables unchanged.
			if (!Int32.TryParse(sEventID, out iEventID)) return;
		
			String sql = 
				"Select * from Records where CourseID = " + iCourseID + 
				" and SyllabusID = " + iSyllabusID + 
				" and EventID = " + iEventID + 
				" order by EventID, datalength(DateTime), DateTime";
				
			// Uses the same length-then-value DateTime ordering as the per-student reader, so for
			// each UserID the last row read has the largest DateTime. The EventID sort key is
			// constant here because the query fixes it.
			SqlDataReader objReader = SubmitSqlExecuteReader(sql, true, userHash);
			if (objReader != null) {
				while (objReader.Read()) {
					
					// UserID is turned into text with ToString, so keys are strings such as "42",
					// and lookups must use that string form rather than the int.
					sUserID = objReader["UserID"].ToString();
					if (sUserID != null) { sUserID = sUserID.Trim(); }
					else {sUserID = "";}
					
					String sTemp = (String)objReader["DateTime"];
					if (sTemp != null) { sTemp = sTemp.Trim(); }
					else {sTemp = "";}
					lDate = System.Convert.ToInt64(sTemp);				
					// Hashtable.Add throws ArgumentException for a key already present, so each
					// table removes the user's key first; Remove on a missing key does nothing. A
					// later row for the same user thus replaces the earlier one.
					dateHash.Remove(sUserID);
					dateHash.Add(sUserID, lDate);
					
					sTemp = (String)objReader["Grade"];
					if (sTemp != null) { sTemp = sTemp.Trim(); }
					else {sTemp = "";}
					gradeHash.Remove(sUserID);
					gradeHash.Add(sUserID, sTemp);
					
					// A NULL Tracking value maps to -1, matching the per-student reader.
					iTracking = (objReader["Tracking"] is DBNull) ? -1 : (short)objReader["Tracking"];
					trackingHash.Remove(sUserID);
					trackingHash.Add(sUserID, iTracking);
					
					iFormattingAns = (short)objReader["FormatAns"];
					formattingAnsHash.Remove(sUserID);
					formattingAnsHash.Add(sUserID, iFormattingAns);

					iFormattingFdbk = (short)objReader["FormatFdbk"];
					formattingFdbkHash.Remove(sUserID);
					formattingFdbkHash.Add(sUserID, iFormattingFdbk);
					
					iRetry = (short)objReader["Retry"];
					retryHash.Remove(sUserID);
					retryHash.Add(sUserID, iRetry);
					
					sTemp = (String)objReader["Answer"];
					if (sTemp != null) { sTemp = sTemp.Trim(); }
					else {sTemp = "";}
					answerHash.Remove(sUserID);
					answerHash.Add(sUserID, sTemp);
					
					sTemp = (String)objReader["Feedback"];
					if (sTemp != null) { sTemp = sTemp.Trim(); }
					else {sTemp = "";}
					commentHash.Remove(sUserID);
					commentHash.Add(sUserID, sTemp);
				}
				objReader.Close();
			}
		} // end fill record hash tables
		
		
		/// <summary>
		/// Turns a stored grade string into a percentage. A letter grade, under its standard or
		/// substituted name, gives that letter's configured percent; an empty grade gives 0; a
		/// whole number from 0 to 100 gives itself; other text gives -1. The letter settings come
		/// from userHash under keys such as "AGradeSub" and "AGradePercent".
		/// </summary>
		public int computePointsForGrade(String sGrade, Hashtable userHash) {
		
			// get subs
			String  sAPlusGradeSub  = (String)userHash["A+GradeSub"];
			String  sAGradeSub      = (String)userHash["AGradeSub"];
			String  sAMinusGradeSub = (String)userHash["A-GradeSub"];
			String  sBPlusGradeSub  = (String)userHash["B+GradeSub"];
			String  sBGradeSub      = (String)userHash["BGradeSub"];
			String  sBMinusGradeSub = (String)userHash["B-GradeSub"];
			String  sCPlusGradeSub  = (String)userHash["C+GradeSub"];
			String  sCGradeSub      = (String)userHash["CGradeSub"];
			String  sCMinusGradeSub = (String)userHash["C-GradeSub"];
			String  sDPlusGradeSub  = (String)userHash["D+GradeSub"];
			String  sDGradeSub      = (String)userHash["DGradeSub"];
			String  sDMinusGradeSub = (String)userHash["D-GradeSub"];
			String  sFGradeSub      = (String)userHash["FGradeSub"];

			// get percents
			String  sAPlusGradePercent  = (String)userHash["A+GradePercent"];
			String	sAGradePercent      = (String)userHash["AGradePercent"];
			String	sAMinusGradePercent = (String)userHash["A-GradePercent"];
			String	sBPlusGradePercent  = (String)userHash["B+GradePercent"];
			String	sBGradePercent      = (String)userHash["BGradePercent"];
			String	sBMinusGradePercent = (String)userHash["B-GradePercent"];
			String	sCPlusGradePercent  = (String)userHash["C+GradePercent"];
			String	sCGradePercent      = (String)userHash["CGradePercent"];
			String	sCMinusGradePercent = (String)userHash["C-GradePercent"];
			String	sDPlusGradePercent  = (String)userHash["D+GradePercent"];
			String	sDGradePercent      = (String)userHash["DGradePercent"];
			String	sDMinusGradePercent = (String)userHash["D-GradePercent"];
			String	sFGradePercent      = (String)userHash["FGradePercent"];

			// The adjusted grade starts as the raw text. It changes only when the raw text is a
			// standard letter whose Sub setting is non-empty.
			String sAdjustedGrade = sGrade;
			
			// Each letter keeps its standard name unless its Sub setting is non-empty. The text
			// "null", in any letter case, sets the name to null, which takes that letter out of
			// matching; any other text becomes the name. For example, AGradeSub = "Excellent"
			// makes the A name "Excellent", and AGradeSub = "NULL" removes A.
			String sAPlusGradeName = "A+";
			if (sAPlusGradeSub != null && sAPlusGradeSub.CompareTo("")!=0){
				if (sAPlusGradeSub.ToLower().CompareTo("null")==0) {
					sAPlusGradeName = null;
				} else {
					sAPlusGradeName = sAPlusGradeSub;
				}
				// A grade stored as the standard letter is rewritten to the substitute name. So
				// with AGradeSub = "Excellent", both "A" and "Excellent" reach the A percent
				// below.
				if (sGrade.Equals("A+")) { sAdjustedGrade = sAPlusGradeName; }
			}
			
			String sAGradeName = "A";
			if (sAGradeSub != null && sAGradeSub.CompareTo("")!=0){
				if (sAGradeSub.ToLower().CompareTo("null")==0) {
					sAGradeName = null;
				} else {
					sAGradeName = sAGradeSub;
				}
				if (sGrade.Equals("A")) { sAdjustedGrade = sAGradeName; }
			}
			
			String sAMinusGradeName = "A-";
			if (sAMinusGradeSub != null && sAMinusGradeSub.CompareTo("")!=0){
				if (sAMinusGradeSub.ToLower().CompareTo("null")==0) {
					sAMinusGradeName = null;
				} else {
					sAMinusGradeName = sAMinusGradeSub;
				}
				if (sGrade.Equals("A-")) { sAdjustedGrade = sAMinusGradeName; }
			}
			
			String sBPlusGradeName = "B+";
			if (sBPlusGradeSub != null && sBPlusGradeSub.CompareTo("")!=0){
				if (sBPlusGradeSub.ToLower().CompareTo("null")==0) {
					sBPlusGradeName = null;
				} else {
					sBPlusGradeName = sBPlusGradeSub;
				}
				if (sGrade.Equals("B+")) { sAdjustedGrade = sBPlusGradeName; }
			}
			
			String sBGradeName = "B";
			if (sBGradeSub != null && sBGradeSub.CompareTo("")!=0){
				if (sBGradeSub.ToLower().CompareTo("null")==0) {
					sBGradeName = null;
				} else {
					sBGradeName = sBGradeSub;
				}
				if (sGrade.Equals("B")) { sAdjustedGrade = sBGradeName; }
			}
			
			String sBMinusGradeName = "B-";
			if (sBMinusGradeSub != null && sBMinusGradeSub.CompareTo("")!=0){
				if (sBMinusGradeSub.ToLower().CompareTo("null")==0) {
					sBMinusGradeName = null;
				} else {
					sBMinusGradeName = sBMinusGradeSub;
				}
				if (sGrade.Equals("B-")) { sAdjustedGrade = sBMinusGradeName; }
			}
			
			String sCPlusGradeName = "C+";
			if (sCPlusGradeSub != null && sCPlusGradeSub.CompareTo("")!=0){
				if (sCPlusGradeSub.ToLower().CompareTo("null")==0) {
					sCPlusGradeName = null;
				} else {
					sCPlusGradeName = sCPlusGradeSub;
				}
				if (sGrade.Equals("C+")) { sAdjustedGrade = sCPlusGradeName; }
			}
			
			String sCGradeName = "C";
			if (sCGradeSub != null && sCGradeSub.CompareTo("")!=0){
				if (sCGradeSub.ToLower().CompareTo("null")==0) {
					sCGradeName = null;
				} else {
					sCGradeName = sCGradeSub;
				}
				if (sGrade.Equals("C")) { sAdjustedGrade = sCGradeName; }
			}
			
			String sCMinusGradeName = "C-";
			if (sCMinusGradeSub != null && sCMinusGradeSub.CompareTo("")!=0){
				if (sCMinusGradeSub.ToLower().CompareTo("null")==0) {
					sCMinusGradeName = null;
				} else {
					sCMinusGradeName = sCMinusGradeSub;
				}
				if (sGrade.Equals("C-")) { sAdjustedGrade = sCMinusGradeName; }
			}
			
			String sDPlusGradeName = "D+";
			if (sDPlusGradeSub != null && sDPlusGradeSub.CompareTo("")!=0){
				if (sDPlusGradeSub.ToLower().CompareTo("null")==0) {
					sDPlusGradeName = null;
				} else {
					sDPlusGradeName = sDPlusGradeSub;
				}
				if (sGrade.Equals("D+")) { sAdjustedGrade = sDPlusGradeName; }
			}
			
			String sDGradeName = "D";
			if (sDGradeSub != null && sDGradeSub.CompareTo("")!=0){
				if (sDGradeSub.ToLower().CompareTo("null")==0) {
					sDGradeName = null;
				} else {
					sDGradeName = sDGradeSub;
				}
				if (sGrade.Equals("D")) { sAdjustedGrade = sDGradeName; }
			}
			
			String sDMinusGradeName = "D-";
			if (sDMinusGradeSub != null && sDMinusGradeSub.CompareTo("")!=0){
				if (sDMinusGradeSub.ToLower().CompareTo("null")==0) {
					sDMinusGradeName = null;
				} else {
					sDMinusGradeName = sDMinusGradeSub;
				}
				if (sGrade.Equals("D-")) { sAdjustedGrade = sDMinusGradeName; }
			}
			
			String sFGradeName = "F";
			if (sFGradeSub != null && sFGradeSub.CompareTo("")!=0){
				if (sFGradeSub.ToLower().CompareTo("null")==0) {
					sFGradeName = null;
				} else {
					sFGradeName = sFGradeSub;
				}
				if (sGrade.Equals("F")) { sAdjustedGrade = sFGradeName; }
			}
			// A grade whose letter's name is cleared keeps its own text, which matches no cleared
			// name and, not being a number, gives -1 below.
			if (sAdjustedGrade == null) { sAdjustedGrade = sGrade; }
			
			
			// A default percent applies when its Percent setting is missing or empty. A set value
			// goes through Convert.ToInt32, which throws FormatException for text that isn't a
			// whole number, such as "92.5".
			int iAPlus   = 100;
			if (sAPlusGradePercent != null && sAPlusGradePercent.CompareTo("")!=0) {
				iAPlus   = System.Convert.ToInt32(sAPlusGradePercent);
			}
			
			int iA       = 96;
			if (sAGradePercent     != null && sAGradePercent.CompareTo("")!=0) {
				iA       = System.Convert.ToInt32(sAGradePercent);
			}
			
			int iAMinus  = 93;
			if (sAMinusGradePercent != null && sAMinusGradePercent.CompareTo("")!=0) {
				iAMinus  = System.Convert.ToInt32(sAMinusGradePercent);
			}
			
			int iBPlus   = 89;
			if (sBPlusGradePercent != null && sBPlusGradePercent.CompareTo("")!=0) {
				iBPlus   = System.Convert.ToInt32(sBPlusGradePercent);
			}
			
			int iB       = 86;
			if (sBGradePercent     != null && sBGradePercent.CompareTo("")!=0) {
				iB       = System.Convert.ToInt32(sBGradePercent);
			}
			
			int iBMinus  = 83;
			if (sBMinusGradePercent != null && sBMinusGradePercent.CompareTo("")!=0) {
				iBMinus  = System.Convert.ToInt32(sBMinusGradePercent);
			}
			
			int iCPlus   = 79;
			if (sCPlusGradePercent != null && sCPlusGradePercent.CompareTo("")!=0) {
				iCPlus   = System.Convert.ToInt32(sCPlusGradePercent);
			}
			
			int iC       = 76;
			if (sCGradePercent     != null && sCGradePercent.CompareTo("")!=0) {
				iC       = System.Convert.ToInt32(sCGradePercent);
			}
			
			int iCMinus  = 73;
			if (sCMinusGradePercent != null && sCMinusGradePercent.CompareTo("")!=0) {
				iCMinus  = System.Convert.ToInt32(sCMinusGradePercent);
			}
			
			int iDPlus   = 69;
			if (sDPlusGradePercent != null && sDPlusGradePercent.CompareTo("")!=0) {
				iDPlus   = System.Convert.ToInt32(sDPlusGradePercent);
			}
			
			int iD       = 66;
			if (sDGradePercent     != null && sDGradePercent.CompareTo("")!=0) {
				iD       = System.Convert.ToInt32(sDGradePercent);
			}
			
			int iDMinus  = 63;
			if (sDMinusGradePercent != null && sDMinusGradePercent.CompareTo("")!=0) {
				iDMinus  = System.Convert.ToInt32(sDMinusGradePercent);
			}
			
			int iF       = 59;
			if (sFGradePercent     != null && sFGradePercent.CompareTo("")!=0) {
				iF       = System.Convert.ToInt32(sFGradePercent);
			}
			

			// Names are tried from A+ down to F and the first equal one wins, so if two letters
			// share a name, the higher letter's percent is returned. String.CompareTo(null) is
			// positive for any string, so a letter whose name is null never matches.
			if (sAdjustedGrade.CompareTo(sAPlusGradeName) == 0)  { return iAPlus; }
			if (sAdjustedGrade.CompareTo(sAGradeName) == 0)      { return iA; }
			if (sAdjustedGrade.CompareTo(sAMinusGradeName) == 0) { return iAMinus; }
			if (sAdjustedGrade.CompareTo(sBPlusGradeName) == 0)  { return iBPlus; }
			if (sAdjustedGrade.CompareTo(sBGradeName) == 0)      { return iB; }
			if (sAdjustedGrade.CompareTo(sBMinusGradeName) == 0) { return iBMinus; }
			if (sAdjustedGrade.CompareTo(sCPlusGradeName) == 0)  { return iCPlus; }
			if (sAdjustedGrade.CompareTo(sCGradeName) == 0)      { return iC; }
			if (sAdjustedGrade.CompareTo(sCMinusGradeName) == 0) { return iCMinus; }
			if (sAdjustedGrade.CompareTo(sDPlusGradeName) == 0)  { return iDPlus; }
			if (sAdjustedGrade.CompareTo(sDGradeName) == 0)      { return iD; }
			if (sAdjustedGrade.CompareTo(sDMinusGradeName) == 0) { return iDMinus; }
			if (sAdjustedGrade.CompareTo(sFGradeName) == 0)      { return iF; }
			
			// An empty grade gives 0 rather than -1, which keeps it apart from unreadable text.
			if (sAdjustedGrade.CompareTo("") == 0) { return 0; }
			
			int iGrade = -1;
			// Parsing uses the raw grade, not the adjusted one; text such as "abc" or "87.5"
			// throws and gives -1.
			try { iGrade = System.Convert.ToInt32(sGrade); }
			catch(Exception) { return -1; }
			
			// Whole numbers outside 0..100 are rejected: "87" gives 87, while "105" and "-3" give
			// -1.
			if (iGrade >= 0 && iGrade <= 100) { return iGrade; }
			
			return -1;
		}


		// computes final letter grades of adjusted percentages and weights
		public String computeLetterGrade(int iCombinedWeight, int iCombinedPoints, Hashtable userHash){
			// A combined weight of zero returns "I" before the division below, so no letter is
			// derived from an empty total.
			if (iCombinedWeight == 0) { return "I"; }
			
			// These settings, and the name and default-percent rules below, repeat those in
			// computePointsForGrade. Changing one method without the other lets a grade's points
			// and its letter disagree.
			String sAPlusGradeSub  = (String)userHash["A+GradeSub"];
			String sAGradeSub      = (String)userHash["AGradeSub"];
			String sAMinusGradeSub = (String)userHash["A-GradeSub"];
			String sBPlusGradeSub  = (String)userHash["B+GradeSub"];
			String sBGradeSub      = (String)userHash["BGradeSub"];
			String sBMinusGradeSub = (String)userHash["B-GradeSub"];
			String sCPlusGradeSub  = (String)userHash["C+GradeSub"];
			String sCGradeSub      = (String)userHash["CGradeSub"];
			String sCMinusGradeSub = (String)userHash["C-GradeSub"];
			String sDPlusGradeSub  = (String)userHash["D+GradeSub"];
			String sDGradeSub      = (String)userHash["DGradeSub"];
			String sDMinusGradeSub = (String)userHash["D-GradeSub"];
			String sFGradeSub      = (String)userHash["FGradeSub"];

			String sAPlusGradePercent  = (String)userHash["A+GradePercent"];
			String sAGradePercent      = (String)userHash["AGradePercent"];
			String sAMinusGradePercent = (String)userHash["A-GradePercent"];
			String sBPlusGradePercent  = (String)userHash["B+GradePercent"];
			String sBGradePercent      = (String)userHash["BGradePercent"];
			String sBMinusGradePercent = (String)userHash["B-GradePercent"];
			String sCPlusGradePercent  = (String)userHash["C+GradePercent"];
			String sCGradePercent      = (String)userHash["CGradePercent"];
			String sCMinusGradePercent = (String)userHash["C-GradePercent"];
			String sDPlusGradePercent  = (String)userHash["D+GradePercent"];
			String sDGradePercent      = (String)userHash["DGradePercent"];
			String sDMinusGradePercent = (String)userHash["D-GradePercent"];
			String sFGradePercent      = (String)userHash["FGradePercent"];

			
			// Names resolve the same way as in computePointsForGrade, but no input grade is
			// rewritten here. A null name still takes part in the ranking below, together with its
			// percent.
			String sAPlusGradeName = "A+";
			if (sAPlusGradeSub != null && sAPlusGradeSub.CompareTo("")!=0){
				if (sAPlusGradeSub.ToLower().CompareTo("null")==0) {
					sAPlusGradeName = null;
				} else {
					sAPlusGradeName = sAPlusGradeSub;
				}
			}
			
			String sAGradeName = "A";
			if (sAGradeSub != null && sAGradeSub.CompareTo("")!=0){
				if (sAGradeSub.ToLower().CompareTo("null")==0) {
					sAGradeName = null;
				} else {
					sAGradeName = sAGradeSub;
				}
			}
			
			String sAMinusGradeName = "A-";
			if (sAMinusGradeSub != null && sAMinusGradeSub.CompareTo("")!=0){
				if (sAMinusGradeSub.ToLower().CompareTo("null")==0) {
					sAMinusGradeName = null;
				} else {
					sAMinusGradeName = sAMinusGradeSub;
				}
			}
			
			String sBPlusGradeName = "B+";
			if (sBPlusGradeSub != null && sBPlusGradeSub.CompareTo("")!=0){
				if (sBPlusGradeSub.ToLower().CompareTo("null")==0) {
					sBPlusGradeName = null;
				} else {
					sBPlusGradeName = sBPlusGradeSub;
				}
			}
			
			String sBGradeName = "B";
			if (sBGradeSub != null && sBGradeSub.CompareTo("")!=0){
				if (sBGradeSub.ToLower().CompareTo("null")==0) {
					sBGradeName = null;
				} else {
					sBGradeName = sBGradeSub;
				}
			}
			
			String sBMinusGradeName = "B-";
			if (sBMinusGradeSub != null && sBMinusGradeSub.CompareTo("")!=0){
				if (sBMinusGradeSub.ToLower().CompareTo("null")==0) {
					sBMinusGradeName = null;
				} else {
					sBMinusGradeName = sBMinusGradeSub;
				}
			}
			
			String sCPlusGradeName = "C+";
			if (sCPlusGradeSub != null && sCPlusGradeSub.CompareTo("")!=0){
				if (sCPlusGradeSub.ToLower().CompareTo("null")==0) {
					sCPlusGradeName = null;
				} else {
					sCPlusGradeName = sCPlusGradeSub;
				}
			}
			
			String sCGradeName = "C";
			if (sCGradeSub != null && sCGradeSub.CompareTo("")!=0){
				if (sCGradeSub.ToLower().CompareTo("null")==0) {
					sCGradeName = null;
				} else {
					sCGradeName = sCGradeSub;
				}
			}
			
			String sCMinusGradeName = "C-";
			if (sCMinusGradeSub != null && sCMinusGradeSub.CompareTo("")!=0){
				if (sCMinusGradeSub.ToLower().CompareTo("null")==0) {
					sCMinusGradeName = null;
				} else {
					sCMinusGradeName = sCMinusGradeSub;
				}
			}
			
			String sDPlusGradeName = "D+";
			if (sDPlusGradeSub != null && sDPlusGradeSub.CompareTo("")!=0){
				if (sDPlusGradeSub.ToLower().CompareTo("null")==0) {
					sDPlusGradeName = null;
				} else {
					sDPlusGradeName = sDPlusGradeSub;
				}
			}
			
			String sDGradeName = "D";
			if (sDGradeSub != null && sDGradeSub.CompareTo("")!=0){
				if (sDGradeSub.ToLower().CompareTo("null")==0) {
					sDGradeName = null;
				} else {
					sDGradeName = sDGradeSub;
				}
			}
			
			String sDMinusGradeName = "D-";
			if (sDMinusGradeSub != null && sDMinusGradeSub.CompareTo("")!=0){
				if (sDMinusGradeSub.ToLower().CompareTo("null")==0) {
					sDMinusGradeName = null;
				} else {
					sDMinusGradeName = sDMinusGradeSub;
				}
			}
			
			String sFGradeName = "F";
			if (sFGradeSub != null && sFGradeSub.CompareTo("")!=0){
				if (sFGradeSub.ToLower().CompareTo("null")==0) {
					sFGradeName = null;
				} else {
					sFGradeName = sFGradeSub;
				}
			}
			
			// Each percent is the top of its letter's band. With the defaults, a result above 89
			// and up to 93 is A-, and a result above 86 and up to 89 is B+.
			int iAPlus   = 100;
			if (sAPlusGradePercent != null && sAPlusGradePercent.CompareTo("")!=0) {
				iAPlus   = System.Convert.ToInt32(sAPlusGradePercent);
			}
			
			int iA       = 96;
			if (sAGradePercent     != null && sAGradePercent.CompareTo("")!=0) {
				iA       = System.Convert.ToInt32(sAGradePercent);
			}
			
			int iAMinus  = 93;
			if (sAMinusGradePercent != null && sAMinusGradePercent.CompareTo("")!=0) {
				iAMinus  = System.Convert.ToInt32(sAMinusGradePercent);
			}
			
			int iBPlus   = 89;
			if (sBPlusGradePercent != null && sBPlusGradePercent.CompareTo("")!=0) {
				iBPlus   = System.Convert.ToInt32(sBPlusGradePercent);
			}
			
			int iB       = 86;
			if (sBGradePercent     != null && sBGradePercent.CompareTo("")!=0) {
				iB       = System.Convert.ToInt32(sBGradePercent);
			}
			
			int iBMinus  = 83;
			if (sBMinusGradePercent != null && sBMinusGradePercent.CompareTo("")!=0) {
				iBMinus  = System.Convert.ToInt32(sBMinusGradePercent);
			}
			
			int iCPlus   = 79;
			if (sCPlusGradePercent != null && sCPlusGradePercent.CompareTo("")!=0) {
				iCPlus   = System.Convert.ToInt32(sCPlusGradePercent);
			}
			
			int iC       = 76;
			if (sCGradePercent     != null && sCGradePercent.CompareTo("")!=0) {
				iC       = System.Convert.ToInt32(sCGradePercent);
			}
			
			int iCMinus  = 73;
			if (sCMinusGradePercent != null && sCMinusGradePercent.CompareTo("")!=0) {
				iCMinus  = System.Convert.ToInt32(sCMinusGradePercent);
			}
			
			int iDPlus   = 69;
			if (sDPlusGradePercent != null && sDPlusGradePercent.CompareTo("")!=0) {
				iDPlus   = System.Convert.ToInt32(sDPlusGradePercent);
			}
			
			int iD       = 66;
			if (sDGradePercent     != null && sDGradePercent.CompareTo("")!=0) {
				iD       = System.Convert.ToInt32(sDGradePercent);
			}
			
			int iDMinus  = 63;
			if (sDMinusGradePercent != null && sDMinusGradePercent.CompareTo("")!=0) {
				iDMinus  = System.Convert.ToInt32(sDMinusGradePercent);
			}
			
			int iF       = 59;
			if (sFGradePercent     != null && sFGradePercent.CompareTo("")!=0) {
				iF       = System.Convert.ToInt32(sFGradePercent);
			}
			

			// The two lists are built in step, with name k belonging to percent k, and sorted from
			// the lowest percent to the highest, so the ranking follows the configured percents
			// rather than the letter order.
			ArrayList gradeNameArrayList = new ArrayList();
			ArrayList gradePercentArrayList = new ArrayList();
			
			// Letters go in from A+ to F. With the descending defaults each insert lands at index
			// 0, giving 59 F, 63 D-, and so on up to 100 A+. When two letters share a percent, the
			// later one is placed below the earlier. For example, B and B- both at 85 gives B-
			// then B; B's band (above 85, up to 85) is then empty, so B- is returned for it.
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iAPlus, sAPlusGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iA, sAGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iAMinus, sAMinusGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iBPlus, sBPlusGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iB, sBGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iBMinus, sBMinusGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iCPlus, sCPlusGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iC, sCGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iCMinus, sCMinusGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iDPlus, sDPlusGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iD, sDGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iDMinus, sDMinusGradeName, gradeNameArrayList, gradePercentArrayList);
			insertGradeNameAndPercentIntoGradeAssignArrayLists(iF, sFGradeName, gradeNameArrayList, gradePercentArrayList);
			
			String sLetterGrade = "";
			int iMinPercentCurrentLetterGrade = -1;
			int iMinPercentPreviousLetterGrade = -1;
			
			// The percent is points divided by weight in float arithmetic. For example, 4460
			// points over a weight of 50 gives 89.2, which falls in the A- band with the defaults.
			float fCombinedWeight = iCombinedWeight;
			float fCombinedPoints = iCombinedPoints;
			float fAdjustedPercent = fCombinedPoints/fCombinedWeight;
			float f1;
			float f2;
			
			// Bands are tested from the highest percent down. Band k runs above percent k-1 and up
			// to percent k, and index 0 has no band here because it has nothing below it.
			for (int k=gradePercentArrayList.Count-1; k>=1; k--) {
				iMinPercentCurrentLetterGrade = (int)gradePercentArrayList[k];
				iMinPercentPreviousLetterGrade = (int)gradePercentArrayList[k-1];
				f1 = iMinPercentCurrentLetterGrade;
				f2 = iMinPercentPreviousLetterGrade;
				
				// computing letter-grade as a function of percent, eg. points, 
				// so eg. the following makes "89.1% = A-", but (using the purer formula)  "89.0% = B+".
				if (fAdjustedPercent <= f1 && fAdjustedPercent > f2) {
					// If the matched letter's Sub setting was "null", its name is null, and null
					// is returned.
					sLetterGrade = (String)gradeNameArrayList[k];
					return sLetterGrade;
				}
			}
			
			// Anything at or below the lowest cutoff gets the lowest-ranked name, which is F with
			// the defaults. A percent above every cutoff matches neither test and falls through to
			// the highest-ranked name below, which is A+ with the defaults.
			iMinPercentCurrentLetterGrade = (int)gradePercentArrayList[0];
			f1 = iMinPercentCurrentLetterGrade;
			if (fAdjustedPercent <= f1) {
				sLetterGrade = (String)gradeNameArrayList[0];
				return sLetterGrade;
			}
			
			// When that letter's substitute is "null", this returns null.
			return (String)gradeNameArrayList[gradeNameArrayList.Count-1];
		}
		
		
		// periodically takes new letter-grades as well as new percentages as input, and returns an inserted sorted, 
		// pair of arrays as output, s.t. the grades succeed from low grade to high grade
		public void insertGradeNameAndPercentIntoGradeAssignArrayLists(int iRealPercent, String sRealGradeName, 
		  ArrayList gradeNameArrayList, ArrayList gradePercentArrayList) {
			// Walks the ascending percent list and inserts before the first percent that is equal
			// or larger, keeping both lists sorted and aligned. The <= test puts a new entry ahead
			// of an equal one already there.
			for (int k=0; k<gradeNameArrayList.Count; k++) {
				int iPercentAlreadyThere = (int)gradePercentArrayList[k];
				if (iRealPercent <= iPercentAlreadyThere) {
					gradePercentArrayList.Insert(k, iRealPercent);
					gradeNameArrayList.Insert(k, sRealGradeName);
					return;
				}
			}
			// When the new percent is larger than everything present, or the lists are empty, the
			// pair is appended at the end.
			gradePercentArrayList.Add(iRealPercent);
			gradeNameArrayList.Add(sRealGradeName);
		}		
		

		/// <summary>
		/// Returns true when the first entry with this EventID has tracking 1. Returns false when
		/// the event is absent, the lists are empty, or its tracking is any other value, including
		/// -1 for NULL. The two lists must be aligned by index, as
		/// fillRecordsArrayListsForStudentWithMostRecentRecord leaves them.
		/// </summary>
		public bool hasUserMarkedEventDone(int iEventID, 
		  ArrayList recordsEventIDArrayList, ArrayList recordsTrackingArrayList){
			bool exitFlag = false;
			bool tracking = false;
			int i = 0;
			while (!exitFlag) {
				if (i >= recordsEventIDArrayList.Count) { // the user hasn't interacted with the syllabus yet
					exitFlag = true;
				} else {
					int recordEventID = (int)recordsEventIDArrayList[i];
					if (recordEventID == iEventID) {
						// The tracking list holds boxed ints, and unboxing with (int) needs
						// exactly that type; a boxed short here would throw InvalidCastException.
						int recordTracking = (int) recordsTrackingArrayList[i];
						if (recordTracking == 1) {
							tracking = true;
						}
						// The search stops at the first match. Lists filled from empty by the
						// Records reader hold each EventID once, so stopping there skips no other
						// entry for the event.
						exitFlag = true;
					} else {
						i++;
					}
				}
			}
			return tracking;
		}
		
		
		/// <summary>
		/// Appends one heading row with four cells, Assignment, Grade, Weight and % of Final, to
		/// responseBodyArrayList. Each Begin call is paired with a Conclude call in the same
		/// nesting order.
		/// </summary>
		public void appendHtmlIndividualGradesTableHeadings(Hashtable userHash, ArrayList responseBodyArrayList) {
		
			BeginHtmlTableRow(responseBodyArrayList);
		
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "140", null);
					AppendHtmlReversedLabel("Assignment", true, -1, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
					AppendHtmlReversedLabel("Grade", true, -1, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
					AppendHtmlReversedLabel("Weight", true, -1, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
					AppendHtmlReversedLabel("% of Final", true, -1, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);
		}
		
		
		/// <summary>
		/// Appends the class-grades heading row: Student Name, Serf Name, and a third column titled
		/// by iGradingMode. Mode 1 adds Graded, Average, Percent and Final for seven cells in all;
		/// other modes give three.
		/// </summary>
		public void appendHtmlClassGradesTableHeadings(int iGradingMode, Hashtable userHash, ArrayList responseBodyArrayList) {
			String sTitle = "";
			
			BeginHtmlTableRow(responseBodyArrayList);
		
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
					AppendHtmlReversedLabel("Student Name", true, -1, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

				BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
					AppendHtmlReversedLabel("Serf Name", true, -1, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

				BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
					// Mode 1 is Pending, 2 is Grade and 3 is Tracking. Any other mode leaves the
					// title empty but still emits the cell.
					if (iGradingMode == 1) {
						sTitle = "Pending";
					} else if (iGradingMode == 2) {
						sTitle = "Grade";
					} else if (iGradingMode == 3) {
						sTitle = "Tracking";
					}
					AppendHtmlReversedLabel(sTitle, true, -1, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				
				if (iGradingMode == 1) {
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
						AppendHtmlReversedLabel("Graded", true, -1, userHash, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);

					BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
						AppendHtmlReversedLabel("Average", true, -1, userHash, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);

					BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
						AppendHtmlReversedLabel("Percent", true, -1, userHash, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);

					BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
						AppendHtmlReversedLabel("Final", true, -1, userHash, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
				}

			ConcludeHtmlTableRow(responseBodyArrayList);
		}
		
		
		/// <summary>
		/// Returns the trimmed Grade of this user's Records row for the event with the largest
		/// DateTime, using the same length-then-value ordering as the readers above. Returns null
		/// when sEventID isn't an integer, the reader can't be opened, or no row exists.
		/// </summary>
		public String getGradeForEvent(String sEventID, int intUserID,
		  int intCourseID, int intSyllabusID, Hashtable userHash, 
		  ArrayList responseBodyArrayList) {
			String sCurGrade = null;
			int iEventID;
			if (!Int32.TryParse(sEventID, out iEventID)) return sCurGrade;
			// --- find all that studentUserName's old grades
			String sql = 
				"Select Grade from Records where UserID = " + intUserID + 
				" and CourseID = " + intCourseID +
				" and SyllabusID = " + intSyllabusID +
				" and EventID = " + iEventID + 
				" order by datalength(DateTime), DateTime";
			SqlDataReader objReader = null;
			objReader = SubmitSqlExecuteReader(sql, true, userHash);
			if (objReader != null) {
				// Each row overwrites sCurGrade, so the value left after the loop is the last
				// row's. A grade made only of spaces trims to "" rather than null.
				while (objReader.Read()) {
					sCurGrade = (String)objReader["Grade"];
					if (sCurGrade != null) { sCurGrade = sCurGrade.Trim(); }
					else {sCurGrade = "";}
				}
				objReader.Close();
			}
			return sCurGrade;
		}
		
		
	} // end class
} // end namespace
