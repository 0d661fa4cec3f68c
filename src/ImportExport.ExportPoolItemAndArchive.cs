/*
 * Exports a chosen question pool or a single test item, together with the diagnoses those items
 * point to, and builds a per-student grade archive for a course. Both export methods read the
 * requested ID from the HttpRequest kept in userHash. For users above level 2 they confirm the ID
 * is among the objects owned by the user or by the course's instructors. They then fill one shared
 * output list, adding a "\r" before each record, and hand it to
 * concludeExportByWritingOutFileAndConcludingMessage. sendArchiveForCourse writes every student's
 * results into a separate list in one of three formats. On success it replaces the response body
 * with that list wrapped in a pre block.
 */
namespace Serf
{
	using System;
	using System.Collections;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.IO;
	using System.Web;

	public partial class ImportExport : Utility
	{
//+
//	exportPool
//
//-
public void exportPool (Hashtable userHash, ArrayList responseBodyArrayList)
{
	// userHash must hold ID, Level and Course as boxed ints, and HttpRequest as an HttpRequest; a
	// missing or differently typed value makes these casts throw.
	int user_id = (int)userHash["ID"];
	int user_level = (int)userHash["Level"];
	int course_id = (int)userHash["Course"];
	string sSQL = null;
	string sReadPoolID = "";
	int i = 0;
	int j = 0;

	HttpRequest request = (HttpRequest)userHash["HttpRequest"];
	string sPoolID = request["PoolID"];
	// A missing, empty or "0" PoolID counts as no choice: a feedback message is shown and nothing
	// is exported.
	if ((sPoolID == null) || (sPoolID.CompareTo ("") == 0) || (sPoolID.CompareTo ("0") == 0)) {
		AppendHtmlTotalFeedbackMessage ("Export Object", 
			"You did not choose a pool to export.",
			"You must select a pool on the Export form.",
			"Click your browser's Back button to try again.", "", userHash, responseBodyArrayList);
		return;
	}

	// Levels 1 and 2 skip this check. Higher levels may export only pools owned by themselves, by
	// a team-teaching instructor of the current course, or by the course's own instructor.
	if (user_level > 2) {
		bool bNoAccess = true;
		sSQL = "select PoolID from PoolIndex where (OwnerID = " + user_id + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + course_id + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + course_id + ")";
		SqlDataReader Reader1 = SubmitSqlExecuteReader (sSQL, true, userHash);
		// A null reader ends the export without adding any feedback here.
		if (Reader1 == null) {
			return;
		}
		// All rows are read even after a match. The match is done as text, so the request value
		// must be the plain decimal form: "07" does not match pool 7.
		while (Reader1.Read ()) {
			sReadPoolID = "" + (int)Reader1["PoolID"];
			if (sReadPoolID.CompareTo (sPoolID) == 0) {
				bNoAccess = false;
			}
		}
		// The reader is closed before the export helpers below run their own queries.
		Reader1.Close ();
		if (bNoAccess) {
			AppendHtmlTotalFeedbackMessage ("Export Object", 
				"Your level of access does not permit you",
				"to export this object.  Please see your",
				"Serf system administrator if you think",
				"you should be permitted to export this object.", userHash, responseBodyArrayList);
			return;
		}
	}

	// OrphanedItemIDArrayList gathers distinct related diagnosis IDs. DiagnosisIDArrayList is the
	// output buffer every export helper appends to. ItemsInThisPoolItemIDArrayList holds the
	// distinct item IDs of the pool.
	ArrayList OrphanedItemIDArrayList = new ArrayList ();
	ArrayList DiagnosisIDArrayList = new ArrayList ();
	ArrayList ItemsInThisPoolItemIDArrayList = new ArrayList ();
    ArrayList ExportedItemStrings = new ArrayList();
	// The pool helper gets the output buffer so it can append the pool record itself. The list it
	// returns is read as the item IDs of the pool and replaces the empty list made above.
	ExportedItemStrings = exportPoolIntoArrayList (sPoolID, DiagnosisIDArrayList,
		userHash, responseBodyArrayList);
	// Duplicates are dropped and first-seen order is kept, so an item listed twice in the pool is
	// exported once.
	for (j = 0; j < ExportedItemStrings.Count; j++) {
		string sItemID = (string)ExportedItemStrings[j];
		AddStringToArrayListIfItIsNotInThereAlready (sItemID, ItemsInThisPoolItemIDArrayList);
	}

	for (i = 0; i < ItemsInThisPoolItemIDArrayList.Count; i++) {
		string sItemID = (string)ItemsInThisPoolItemIDArrayList [i];
		// Each item's category is looked up separately and passed on as text.
		int iCategoryID = GetTestItemCategory (sItemID, userHash);
		string sCategoryID = "" + iCategoryID;
		// The "\r" separator is added before each item's record, so records follow one another in
		// the buffer with a separator in front.
		DiagnosisIDArrayList.Add ("\r");
		ArrayList RelatedDiagnosisIDArrayList = new ArrayList ();
		// The returned IDs are merged into one deduplicated set across all items. A diagnosis
		// shared by several items is therefore exported once, after every item.
		RelatedDiagnosisIDArrayList = exportItemIntoArrayList (sItemID, sCategoryID,
			DiagnosisIDArrayList, userHash, responseBodyArrayList); 
		for (j = 0; j < RelatedDiagnosisIDArrayList.Count; j++) {
			string sRelatedDiagnosisID = (string)RelatedDiagnosisIDArrayList[j];
			AddStringToArrayListIfItIsNotInThereAlready (sRelatedDiagnosisID, OrphanedItemIDArrayList);
		}
	}
	// Diagnoses are exported only after all items, each with its own leading "\r".
	for (i = 0; i < OrphanedItemIDArrayList.Count; i++) {
		string sItemID = (string)OrphanedItemIDArrayList [i];
		DiagnosisIDArrayList.Add ("\r");
		exportDiagnosisIntoArrayList (sItemID, DiagnosisIDArrayList,
			userHash, responseBodyArrayList);
	}
	// Convert.ToInt32 throws FormatException for a PoolID that is not a decimal integer. For
	// levels above 2 the text match above has already shown it is one.
	concludeExportByWritingOutFileAndConcludingMessage (DiagnosisIDArrayList,
		course_id, user_id, "ExportedPoolID", Convert.ToInt32(sPoolID), userHash, responseBodyArrayList);
}
//+
//	exportTestItem
//
//-
public void exportTestItem (Hashtable userHash, ArrayList responseBodyArrayList)
{
	int user_id = (int)userHash["ID"];
	int user_level = (int)userHash["Level"];
	int course_id = (int)userHash["Course"];
	string sSQL = null;
	string sReadItemID = "";
	int i = 0;
	int j = 0;

	HttpRequest request = (HttpRequest)userHash["HttpRequest"];
	string sItemID = request["ItemID"];
	// As with pools, an absent, empty or "0" ItemID stops here with a feedback message.
	if ((sItemID == null) || (sItemID.CompareTo ("") == 0) || (sItemID.CompareTo ("0") == 0)) {
		AppendHtmlTotalFeedbackMessage ("Export Object", 
			"You did not choose an item to export.",
			"You must select an item on the Export form.",
			"Click your browser's Back button to try again.", "", userHash, responseBodyArrayList);
		return;
	}

	// This is the same ownership rule as for pools, applied to ItemIndex: levels above 2 need the
	// item to belong to the user or to an instructor of the current course.
	if (user_level > 2) {
		bool bNoAccess = true;
		sSQL = "select ItemID from ItemIndex where (OwnerID = " + user_id + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + course_id + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + course_id + ")";
		SqlDataReader Reader1 = SubmitSqlExecuteReader (sSQL, true, userHash);
		if (Reader1 == null) {
			return;
		}
		// Every row is compared as text against the requested ID; a single match grants access.
		while (Reader1.Read ()) {
			sReadItemID = "" + (int)Reader1["ItemID"];
			if (sReadItemID.CompareTo (sItemID) == 0) {
				bNoAccess = false;
			}
		}
		Reader1.Close ();
		if (bNoAccess) {
			AppendHtmlTotalFeedbackMessage ("Export Object", 
				"Your level of access does not permit you",
				"to export this object.  Please see your",
				"Serf system administrator if you think",
				"you should be permitted to export this object.", userHash, responseBodyArrayList);
			return;
		}
	}

	ArrayList OrphanedItemIDArrayList = new ArrayList ();
	ArrayList DiagnosisIDArrayList = new ArrayList ();

	// Only one item is exported, so its record goes first in the buffer without a leading "\r",
	// unlike the pool path.
	int iCategoryID = GetTestItemCategory (sItemID, userHash);
	string sCategoryID = "" + iCategoryID;
	ArrayList RelatedDiagnosisIDArrayList = new ArrayList ();
	RelatedDiagnosisIDArrayList = exportItemIntoArrayList (sItemID, sCategoryID,
		DiagnosisIDArrayList, userHash, responseBodyArrayList); 
	// Related diagnoses are deduplicated before export, so each is written once even if the item
	// refers to it twice.
	for (j = 0; j < RelatedDiagnosisIDArrayList.Count; j++) {
		string sRelatedDiagnosisID = (string)RelatedDiagnosisIDArrayList[j];
		AddStringToArrayListIfItIsNotInThereAlready (sRelatedDiagnosisID, OrphanedItemIDArrayList);
	}
	// Each related diagnosis gets its own "\r"-prefixed record after the item record.
	for (i = 0; i < OrphanedItemIDArrayList.Count; i++) {
		string sOrphanedItemID = (string)OrphanedItemIDArrayList [i];
		DiagnosisIDArrayList.Add ("\r");
		exportDiagnosisIntoArrayList (sOrphanedItemID, DiagnosisIDArrayList,
			userHash, responseBodyArrayList);
	}
	// The label "ExportedItemID" and the numeric item ID go to the shared conclusion step. A
	// non-numeric ItemID makes Convert.ToInt32 throw.
	concludeExportByWritingOutFileAndConcludingMessage (DiagnosisIDArrayList,
		course_id, user_id, "ExportedItemID", Convert.ToInt32(sItemID), userHash, responseBodyArrayList);
}
//+
//	sendArchiveForCourse
//
//-
public bool sendArchiveForCourse (int intCourseID, int intSyllabusID, int intCalendarID, string sObjectToArchive, Hashtable userHash, ArrayList responseBodyArrayList)
{
	// The HttpContext is needed later to read the syllabus lists from the application cache.
	HttpContext context = (HttpContext)userHash["HttpContext"];
	string sString = "";
	string sSQL = "";
	Students students = new Students ();
	Records records = new Records ();
	// Permission is checked before anything is built. A denial appends feedback to the response
	// body and returns false.
	if (records.isThisUserPermittedAccessToGradesInCourse (intCourseID, userHash, responseBodyArrayList) == false) {
		AppendHtmlTotalFeedbackMessage (
			"Permission to Archive Records Denied",
			"You are not authorized to access grades in this course.",
			"If you think you should be, consult your Serf system staff.",
			"", "", userHash, responseBodyArrayList);
		return false;
	}
	string sCourseName = GetFullNameOfCourse (intCourseID, userHash, responseBodyArrayList);

	JavaDate javaDate = new JavaDate ();
	// The current time is formatted once and printed as the creation stamp in the archive heading.
	string sDate = SerfDateString (javaDate.getTime(), true, false);

	// All archive output collects here instead of in responseBodyArrayList, so it can replace the
	// response body as a whole at the end. Error messages still go straight to
	// responseBodyArrayList.
	ArrayList ArchiveArrayList = new ArrayList ();
	// The title, course name, date and save instructions appear in the two HTML formats only;
	// TabDelimited output carries just data rows.
	if (sObjectToArchive.Equals ("GradesOnly") || sObjectToArchive.Equals ("VerboseGrades")) {
		AppendHtmlHeading ("Course Archive", true, false, 2, userHash, ArchiveArrayList);
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sCourseName, false), true, true, 0, userHash, ArchiveArrayList);
		AppendHtmlTransparentSpacer (5, userHash, ArchiveArrayList);
		sString = "Created " + sDate;
		AppendHtmlHeading (sString, true, false, 1, userHash, ArchiveArrayList);
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, ArchiveArrayList);
		sString = "This is an archived file that you should save locally on your computer";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sString, true, ArchiveArrayList);
		sString = "so you can refer to it as needed in future years.";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sString, true, ArchiveArrayList);
		AppendHtmlBreak (ArchiveArrayList);
		sString = "To save this as a local file, pull down your Browser's File menu";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sString, true, ArchiveArrayList);
		sString = "and choose the Save As option.";
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sString, true, ArchiveArrayList);
		ConcludeHtmlGenericFieldFrame (true, ArchiveArrayList);
		AppendHtmlTransparentSpacer (7, userHash, ArchiveArrayList);
	}

	int iStudentID = -1;
	int iRosterID = -1;
	// If the course row is missing, iRosterID stays -1 and that value is used in the roster query
	// below.
	sSQL = "select RosterID from Courses where CourseID = " + intCourseID;
	Object oCourses = SubmitSqlExecuteScalar (sSQL, userHash);
	if (oCourses != null) {
		iRosterID = (int)oCourses;
	}

	ArrayList StudentIDArrayList = new ArrayList ();
	int iStudentID1 = 0;
	// Students are ordered by last name and then first name. This order carries through to the
	// archive.
	sSQL = "select UserID from Users where UserID IN (select UserID from Rosters where RosterID = " + iRosterID + ") order by LastName, FirstName";
	SqlDataReader Reader1 = SubmitSqlExecuteReader (sSQL, true, userHash);
	if (Reader1 != null) {
		while (Reader1.Read ()) {
			iStudentID1 = (int)Reader1["UserID"];
			StudentIDArrayList.Add (iStudentID1);
		}
		Reader1.Close ();
	}

	ArrayList StudentOnlyIDArrayList = new ArrayList ();
	int i = 0;

	// One query per roster member keeps only users whose UserType is 5, in roster order, so other
	// roster members get no section.
	for (i = 0; i < StudentIDArrayList.Count; i++) {
		iStudentID = (int)StudentIDArrayList[i];	// read the UserID on roster
		sSQL = "select UserID from Users where UserID = " + iStudentID + 
			" and UserType = " + 5;
		Reader1 = SubmitSqlExecuteReader (sSQL, true, userHash);
		if (Reader1 != null) {
			while (Reader1.Read ()) {
				iStudentID1 = (int)Reader1["UserID"];	// read the UserID for the student only
				StudentOnlyIDArrayList.Add (iStudentID1);
			}
			Reader1.Close ();
		}
	}
	for (i = 0; i < StudentOnlyIDArrayList.Count; i++) {
		// The HTML formats put a horizontal rule between students, never before the first one.
		if (i > 0) {
			if (sObjectToArchive.Equals ("GradesOnly") ||
				sObjectToArchive.Equals ("VerboseGrades")) {
				AppendHtmlHorizontalRule (ArchiveArrayList);
			}
		}
		iStudentID = (int)StudentOnlyIDArrayList[i];

		// Create new ArrayLists.
		ArrayList theAssignmentEventEventIDArrayList = new ArrayList ();
		ArrayList theAssignmentTypeArrayList = new ArrayList ();
		ArrayList theAssignmentHeadingArrayList = new ArrayList ();
		ArrayList theAssignmentPointsArrayList = new ArrayList ();
		ArrayList theWhatItemOrModuleArrayList = new ArrayList ();

		// Collect EventID's of all assignment-type occurrences.
		if (records.collectAssignmentsIntoArrayLists (intSyllabusID,
			theAssignmentEventEventIDArrayList, theAssignmentTypeArrayList,
			theAssignmentHeadingArrayList, theWhatItemOrModuleArrayList,
			theAssignmentPointsArrayList, userHash, responseBodyArrayList) == false) {
			return false;
		}

		ArrayList theStudentIDArrayList = new ArrayList ();
		ArrayList theUserFirstNameArrayList = new ArrayList ();
		ArrayList theUserMidNameArrayList = new ArrayList ();
		ArrayList theUserLastNameArrayList = new ArrayList ();
		ArrayList theHtmlTitleArrayList = new ArrayList ();
		ArrayList theUserTicketArrayList = new ArrayList ();
		ArrayList theUserUserTypeArrayList = new ArrayList ();
		Roster r1 = new Roster ();
		// The per-student lists are filled for this one student. Index 0 is read below, so the
		// call must yield at least one entry.
		r1.fillUserInfoArrayListsForIndividual (iStudentID, theUserLastNameArrayList, theUserFirstNameArrayList,
			theStudentIDArrayList, theUserMidNameArrayList, theHtmlTitleArrayList,
			theUserUserTypeArrayList, theUserTicketArrayList,
			responseBodyArrayList, userHash);

		bool b;
		String s = "";
		// Get View Maintenance parameters.

		s = (String)userHash["ColBorder"];
		int colBorder = 0;
		if (s != null && s.CompareTo ("") != 0) {
			colBorder = System.Convert.ToInt32 (s);
		}
		s = (String)userHash["ColCellSpacing"];
		int colCellSpacing = 0;
		if (s != null && s.CompareTo ("") != 0) {
			colCellSpacing = System.Convert.ToInt32 (s);
		}
		s = (String)userHash["ColCellPadding"];
		int colCellPadding = 0;
		if (s != null && s.CompareTo ("") != 0) {
			colCellPadding = System.Convert.ToInt32 (s);
		}
		string col1BG = (String)userHash["Col1BG"];
		string col2BG = (String)userHash["Col2BG"];

		ArrayList RecordsEventIDArrayList = new ArrayList ();
		ArrayList RecordsDateArrayList = new ArrayList ();
		ArrayList RecordsStatusArrayList = new ArrayList ();
		ArrayList RecordsGradeArrayList = new ArrayList ();
		ArrayList RecordsRecordIDArrayList = new ArrayList ();
		ArrayList RecordsPointsArrayList = new ArrayList ();
		ArrayList RecordsAttachmentIDArrayList = new ArrayList ();
		ArrayList RecordsUserPageArrayList = new ArrayList ();
		ArrayList RecordsDiagnosisArrayList = new ArrayList ();

		String sFirstName = (String)theUserFirstNameArrayList[0];
		String sMidName = (String)theUserMidNameArrayList[0];
		String sLastName = (String)theUserLastNameArrayList[0];
		String sUserTicket = (String)theUserTicketArrayList[0];

		// This builds the possessive heading: last name "Jones" gives "Jones' Grades", and "Smith"
		// gives "Smith's Grades". The apostrophe is added before encoding, so it is encoded along
		// with the name.
		String sStudentName = sFirstName + " " + sLastName + "'";
		sStudentName = HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sStudentName, false));
		if (sLastName.ToLower ().EndsWith ("s")) {
			sStudentName = sStudentName + " ";
		} else {
			sStudentName = sStudentName + "s ";
		}
		sStudentName = sStudentName + "Grades";

		if (sObjectToArchive.Equals ("GradesOnly") ||
			sObjectToArchive.Equals ("VerboseGrades")) {
			AppendHtmlHeading (sStudentName, true, false, 2, userHash, ArchiveArrayList);
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, ArchiveArrayList);
			BeginHtmlSizedTable (true, 1, 0, 2, 0,
				"", "ffffff", ArchiveArrayList);
			BeginHtmlTableRow (ArchiveArrayList);
			BeginHtmlTableCell (ArchiveArrayList, 2, 3, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Name:", false, ArchiveArrayList);
			ConcludeHtmlTableCell (ArchiveArrayList);
			BeginHtmlTableCell (ArchiveArrayList, 2, 1, "", null);
			String sName = HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sFirstName, false)) + " "
				+ HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sLastName, false));
			// A non-empty middle-name field is shown after " -- " in quotes, and it is
			// HTML-encoded without the hex-code conversion used for the other names.
			if (sMidName.CompareTo ("") != 0) {
				sName = sName + " -- \"" + HttpUtility.HtmlEncode (sMidName) + "\"";
			}
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sName, false, ArchiveArrayList);
			ConcludeHtmlTableCell (ArchiveArrayList);
			ConcludeHtmlTableRow (ArchiveArrayList);
			// The ticket row is left out when the ticket is empty or a single space.
			if (sUserTicket.CompareTo ("") != 0 && sUserTicket.CompareTo (" ") != 0) {
				BeginHtmlTableRow (ArchiveArrayList);
				BeginHtmlTableCell (ArchiveArrayList, 2, 3, "", null);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Ticket:", false, ArchiveArrayList);
				ConcludeHtmlTableCell (ArchiveArrayList);
				BeginHtmlTableCell (ArchiveArrayList, 2, 1, "", null);
				sName = HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sUserTicket, false));
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sName, false, ArchiveArrayList);
				ConcludeHtmlTableCell (ArchiveArrayList);
				ConcludeHtmlTableRow (ArchiveArrayList);
			}
			// The e-mail row appears only for a non-empty address, and the encoded address is used
			// both as the mailto target and as the link text.
			String sEmailAddress = GetEmailAddressForUser (iStudentID, userHash, ArchiveArrayList);
			if (sEmailAddress.CompareTo ("") != 0) {
				BeginHtmlTableRow (ArchiveArrayList);
				BeginHtmlTableCell (ArchiveArrayList, 2, 3, "", null);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "E-mail:", false, ArchiveArrayList);
				ConcludeHtmlTableCell (ArchiveArrayList);
				BeginHtmlTableCell (ArchiveArrayList, 2, 1, "", null);
				sName = "<a href=\"mailto:" + HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sEmailAddress, false))
					+ "\">" + HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sEmailAddress, false)) 
					+ "</a>";
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sName, false, ArchiveArrayList);
				ConcludeHtmlTableCell (ArchiveArrayList);
				ConcludeHtmlTableRow (ArchiveArrayList);
			}
			BeginHtmlTableRow (ArchiveArrayList);
			BeginHtmlTableCell (ArchiveArrayList, 2, 3, "", null);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Course:", false, ArchiveArrayList);
			ConcludeHtmlTableCell (ArchiveArrayList);
			BeginHtmlTableCell (ArchiveArrayList, 2, 1, "", null);
			string sCourseID = "" + intCourseID;
			sName = GetCourseNameAndTitle (ConvertHtmlHexCodesToChars (sCourseID, false),
				userHash, ArchiveArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sName, false, ArchiveArrayList);
			ConcludeHtmlTableCell (ArchiveArrayList);
			ConcludeHtmlTableRow (ArchiveArrayList);
			ConcludeHtmlTable (ArchiveArrayList, true);
			ConcludeHtmlGenericFieldFrame (true, ArchiveArrayList);
			AppendHtmlBreak (ArchiveArrayList);
		}
		// The GradesOnly table opens with three header columns. It stays open while one row per
		// assignment is added, and it is closed after the final-grade row.
		if (sObjectToArchive.Equals ("GradesOnly")) {
			BeginHtmlSizedTable (true, 1, 0, 2, 0,
				"", col2BG, ArchiveArrayList);
			BeginHtmlTableRow (ArchiveArrayList);
			BeginHtmlTableCell (ArchiveArrayList, 2, 2, "300", null);
			AppendHtmlReversedLabel ("Assignment", true, -1, userHash, ArchiveArrayList);
			ConcludeHtmlTableCell (ArchiveArrayList);
			BeginHtmlTableCell (ArchiveArrayList, 2, 2, "100", null);
			AppendHtmlReversedLabel ("Grade", true, -1, userHash, ArchiveArrayList);
			ConcludeHtmlTableCell (ArchiveArrayList);
			BeginHtmlTableCell (ArchiveArrayList, 2, 2, "200", null);
			AppendHtmlReversedLabel ("Date", true, -1, userHash, ArchiveArrayList);
			ConcludeHtmlTableCell (ArchiveArrayList);
			ConcludeHtmlTableRow (ArchiveArrayList);
		}
		ArrayList theTypeArrayList = null;
		ArrayList theTrackingArrayList = null;
		ArrayList theWeightArrayList = null;
		ArrayList theDeadlineArrayList = null;
		Syllabus syllabus = new Syllabus ();
		// Syllabus data is cached under keys built as "Syllabus" + syllabus ID + a suffix. The
		// syllabus is loaded only when the event-ID list is missing, and the four lists below are
		// expected to be present afterwards.
		if (context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"] == null) {
			syllabus.loadSyllabusIntoCache (true, intSyllabusID, userHash, responseBodyArrayList);
		}
		theTypeArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventTypeArrayList"];
		theTrackingArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "TrackingArrayList"];
		theWeightArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "WeightArrayList"];
		theDeadlineArrayList = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "DeadlineArrayList"];

		int iEventID = -1;
		int iRecordEventID = -1;
		string sGrade = null;
		string sDiagnosis = null;
		bool bCouldNotRead = false;
		// A false return from this call is treated as failure. The problem is reported in the
		// response body and the whole archive stops with false.
		bCouldNotRead = records.fillRecordsArrayListsForStudentWithMostRecentRecord (
			iStudentID, intCourseID, intSyllabusID,
			RecordsEventIDArrayList, RecordsDateArrayList, RecordsGradeArrayList,
			RecordsStatusArrayList, RecordsRecordIDArrayList, RecordsPointsArrayList,
			RecordsAttachmentIDArrayList, RecordsUserPageArrayList,
			RecordsDiagnosisArrayList, ArchiveArrayList, userHash);
		if (bCouldNotRead == false) {
			if (sObjectToArchive.Equals ("GradesOnly")) {
				ConcludeHtmlTable (responseBodyArrayList, true);
			}
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlHeading ("Individual Grading Problem", true, false, 2,
				userHash, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
				"Could not fill records ArrayLists for the student named", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
				sStudentName, true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
				"<br>Please report this problem to your Serf system staff.", true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
			return false;
		}

		int iEventType = 0;
		int iMaxPoints = 0;
		int iPoints = 0;
		string sEventHeading = "";
		string sWhatItemOrModule = "";
		int j = 0;
		// iStudentGradePoints sums the maximum points of graded assignments, and
		// iStudentsGradesPoints sums grade points times maximum points. Example: a grade worth 3
		// on a 10-point assignment and a grade worth 4 on a 20-point one give 30 and
		// 3*10+4*20=110.
		int iStudentGradePoints = 0;
		int iStudentsGradesPoints = 0;

		bool bIncomplete = false;
		// Each syllabus assignment is looked up by a linear scan of the student's records for the
		// first matching event ID. Example: records [5, 9, 12] and event 9 give position 1; event
		// 7 gives -1, meaning no record.
		for (j = 0; j < theAssignmentEventEventIDArrayList.Count; j++) {
			iEventID = (int)theAssignmentEventEventIDArrayList[j];
			iEventType = (int)theAssignmentTypeArrayList[j];
			iRecordEventID = -1;
			int iRecordsPos = -1;
			b = false;
			while (!b) {
				iRecordsPos = iRecordsPos + 1;
				if (iRecordsPos >= RecordsEventIDArrayList.Count) {
					iRecordEventID = -1;
					iRecordsPos = -1;  //indicator that no records item was found
					b = true;
				} else {
					int jRecordsPos = (int)RecordsEventIDArrayList[iRecordsPos];
					if (jRecordsPos == iEventID) {
						iRecordEventID = jRecordsPos;
						b = true;
					}
				}
			}
			// "&nbsp;" is the placeholder for a missing date or grade. Later steps test for this
			// exact string.
			sDate = "&nbsp;";
			if (iRecordsPos != -1) {
				// Record dates are stored as Int64 values that JavaDate turns back into a time,
				// which is then formatted like the creation stamp.
				Int64 JavaDateInt64 = (Int64)RecordsDateArrayList[iRecordsPos];
				JavaDate javaDate1 = new JavaDate (JavaDateInt64);
				sDate = SerfDateString (javaDate1.getTime (), true, false);
			}
			if (iRecordEventID == iEventID) {
				sGrade = (string)RecordsGradeArrayList[iRecordsPos];
				string sUserPage = (string)RecordsUserPageArrayList[iRecordsPos];
				iMaxPoints = (int)theAssignmentPointsArrayList[j];
				iPoints = (int)RecordsPointsArrayList[iRecordsPos];
				// Only non-empty grades count toward the totals. A grade that
				// computePointsForGrade maps to -1 is not recognized, and it aborts the archive
				// with an error in the response body.
				if (sGrade.CompareTo("") != 0) {
					iStudentGradePoints = iStudentGradePoints + iMaxPoints;
					int jj = records.computePointsForGrade (sGrade, userHash);
					if (jj != -1) {
						iStudentsGradesPoints = iStudentsGradesPoints + (jj * iMaxPoints);
					} else {
						if (sObjectToArchive.Equals ("GradesOnly")) {
							ConcludeHtmlTable (responseBodyArrayList, true);
						}
						AppendHtmlHeading ("Grading Error", true, false, 2, 
							userHash, responseBodyArrayList);
						BeginHtmlGenericFieldFrame (true, "", 7, userHash,
							responseBodyArrayList);
						AppendHtmlText ("", c.SCREENTEXTCOLOR,
							userHash,
							"Grading routine could not handle the grade:", true, responseBodyArrayList);
						AppendHtmlText ("", c.SCREENTEXTCOLOR,
							userHash,
							sGrade, true, responseBodyArrayList);
						AppendHtmlText ("", c.SCREENTEXTCOLOR,
							userHash,
							"Please report this problem to your Serf system staff.", true, responseBodyArrayList);
						ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
						AppendHtmlBreak (responseBodyArrayList);
						return false;
					}
				}
				// An empty grade or a missing record both become "&nbsp;". That marks the student
				// incomplete but adds nothing to the totals.
				if (sGrade.CompareTo ("") == 0) {
					sGrade = "&nbsp;";
				}
			} else {
				sGrade = "&nbsp;";
			}
			if (sGrade.CompareTo ("&nbsp;") == 0) {
				bIncomplete = true;
			}
			sEventHeading = (string)theAssignmentHeadingArrayList[j];
			sDiagnosis = sEventHeading;
			sWhatItemOrModule = (string)theWhatItemOrModuleArrayList[j];
			iEventType = (int)theAssignmentTypeArrayList[j];

			// The syllabus position is taken as 1-based and turned into a 0-based index into the
			// cached weight list.
			int iCalPosition = WhatSyllabusPositionIsThisEventID (intSyllabusID,
				iEventID, userHash, responseBodyArrayList) - 1;

			// The event type decides the label. Types 13–18, 23 and 31–33, the database viewer and
			// the search form use the item's title. Types 19, 20, 28 and 29 use the module title
			// looked up from the heading. All other types keep the syllabus heading.
			switch (iEventType) {
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 23:
				case 31:
				case 32:
				case 33:
					sDiagnosis = GetItemTitle (sWhatItemOrModule, userHash, ArchiveArrayList);
					break;
				default:
					if (iEventType == c.ITEM_DATABASE_VIEWER ||
						iEventType == c.ITEM_SEARCH_FORM) {
						sDiagnosis = GetItemTitle (sWhatItemOrModule, userHash, ArchiveArrayList);
					} else if (iEventType == 19 ||
						iEventType == 20 ||
						iEventType == 28 ||
						iEventType == 29) {
						sDiagnosis = GetModuleTitle (sDiagnosis, userHash, ArchiveArrayList);
					}
					break;
			}

			// A GradesOnly row holds the label, the grade and the date, with "&nbsp;" in empty
			// cells.
			if (sObjectToArchive.Equals ("GradesOnly")) {
				BeginHtmlTableRow (ArchiveArrayList);
				CreateHtmlTableCell (ConvertHtmlHexCodesToChars (sDiagnosis, false),
					true, ArchiveArrayList);
				CreateHtmlTableCell (sGrade, true, ArchiveArrayList);
				CreateHtmlTableCell (sDate, true, ArchiveArrayList);
				ConcludeHtmlTableRow (ArchiveArrayList);
			} else if (sObjectToArchive.Equals ("TabDelimited")) {
				String sTDRow = "";
				// The weight for this calendar position is printed, with -1 written as 0.
				int iWeightCalPosition = (int)theWeightArrayList[iCalPosition];
				if (iWeightCalPosition == -1) {
					iWeightCalPosition = 0;
				}
				// Each tab-delimited row holds, in order: ticket, date or "(no date)", "Last,
				// First", grade or a space, weight, event type and label. Every field is passed
				// through ConvertTabsToSpaces so that embedded tabs cannot shift the columns, and
				// the row ends with "\r".
				sTDRow = sTDRow + ConvertTabsToSpaces (HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sUserTicket, false)), 1, userHash, ArchiveArrayList);
				sTDRow = sTDRow + "\t";
				// The "&nbsp;" placeholders are replaced with listing-friendly text: "(no date)"
				// for a date and a single space for a grade.
				if (sDate.Equals ("&nbsp;")) {
					sTDRow = sTDRow + "(no date)";
				} else {
					sTDRow = sTDRow + ConvertTabsToSpaces (sDate, 1, userHash, ArchiveArrayList);
				}
				sTDRow = sTDRow + "\t";
				String sTDName = HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sLastName, false)) + ", " + HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sFirstName, false));
				sTDRow = sTDRow + ConvertTabsToSpaces (sTDName, 1, userHash, ArchiveArrayList);
				sTDRow = sTDRow + "\t";
				if (sGrade.Equals ("&nbsp;")) {
					sTDRow = sTDRow + " ";
				} else {
					sTDRow = sTDRow + ConvertTabsToSpaces (sGrade, 1, userHash, ArchiveArrayList);
				}
				sTDRow = sTDRow + "\t";
				sTDRow = sTDRow + ConvertTabsToSpaces (iWeightCalPosition.ToString (), 1, userHash, ArchiveArrayList);
				sTDRow = sTDRow + "\t";
				sTDRow = sTDRow + ConvertTabsToSpaces (iEventType.ToString (), 1, userHash, ArchiveArrayList);
				sTDRow = sTDRow + "\t";
				sTDRow = sTDRow + ConvertTabsToSpaces (ConvertHtmlHexCodesToChars (sDiagnosis, false), 1, userHash, ArchiveArrayList);
				sTDRow = sTDRow + "\r";
				ArchiveArrayList.Add (sTDRow);
			} else if (sObjectToArchive.Equals ("VerboseGrades")) {
				// A VerboseGrades entry shows the assignment title and its description table. The
				// student's submission appears only when a record exists, followed by a Records
				// row with date, grade, tracking, weight and deadline cells.
				students.displayInspectAssignmentTitleHeading (sWhatItemOrModule, sEventHeading,
					iEventType, colBorder, colCellSpacing, colCellPadding,
					userHash, ArchiveArrayList);

				BeginHtmlSizedTable (true, colBorder, colCellSpacing, colCellPadding, 0,
					"610", "",	ArchiveArrayList);

				students.displayInspectAssignmentDescriptionOfAssignment (sWhatItemOrModule, iEventType, iPoints,
					iEventID, intSyllabusID, colBorder, colCellSpacing, colCellPadding, 
					col1BG, col2BG,
					userHash, ArchiveArrayList);

				if (iRecordsPos != -1) {
					students.displayInspectAssignmentsStudentSubmission (RecordsUserPageArrayList,
						RecordsRecordIDArrayList, iRecordsPos, iEventType, sWhatItemOrModule,
						colBorder, colCellSpacing, colCellPadding, col1BG, col2BG, userHash, ArchiveArrayList);
				}

				BeginHtmlTableRow (ArchiveArrayList);
				BeginHtmlTableCell (ArchiveArrayList, 2, 3, "\"20%\"", col1BG);
				AppendHtmlText ("", c.COL1TEXTCOLOR, userHash, "Records", false, ArchiveArrayList);
				ConcludeHtmlTableCell (ArchiveArrayList);
				BeginHtmlTableCell (ArchiveArrayList, 0, 0, null, col2BG);
				students.displayDateGradeRetryTrackingWeightDeadlineCells (
					iStudentID, iCalPosition, iRecordsPos, iEventID, iEventType,
					sEventHeading,
					intSyllabusID, intCalendarID, intCourseID, c.sMyIPAddress,
					RecordsDateArrayList,
					RecordsGradeArrayList,
					RecordsAttachmentIDArrayList,
					theTrackingArrayList,
					theWeightArrayList,
					theTypeArrayList,
					theDeadlineArrayList,
					null,
					userHash, ArchiveArrayList);
				ConcludeHtmlTableCell (ArchiveArrayList);
				ConcludeHtmlTableRow (ArchiveArrayList);
				ConcludeHtmlTable (ArchiveArrayList, true);
				AppendHtmlBreak (ArchiveArrayList);
			}
		}
		// Any assignment without a grade makes the final grade "I". Otherwise the letter grade is
		// computed from the two point totals.
		String sTheGrade = "";
		if (bIncomplete == true) {
			sTheGrade = "I";
		} else {
			sTheGrade = records.computeLetterGrade (iStudentGradePoints,
			    iStudentsGradesPoints, userHash);
		}
		String sFinalGrade = "Final Grade: " + sTheGrade;
		// The GradesOnly final row starts with a blank cell, then the final grade. Its third cell
		// is filled below with either the running average or a blank, so the row matches the three
		// header columns.
		if (sObjectToArchive.Equals ("GradesOnly")) {
			BeginHtmlTableRow (ArchiveArrayList);
			CreateHtmlTableCell ("&nbsp;", true, ArchiveArrayList);
			BeginHtmlTableCell (ArchiveArrayList, 2, 2, "", null);
			AppendHtmlReversedLabel (sFinalGrade, true, -1, userHash, ArchiveArrayList);
			ConcludeHtmlTableCell (ArchiveArrayList);
		} else if (sObjectToArchive.Equals ("VerboseGrades")) {
			sFinalGrade = sFirstName + " " + sLastName + "'";
			sFinalGrade = HttpUtility.HtmlEncode (ConvertHtmlHexCodesToChars (sFinalGrade, false));
			if (sLastName.ToLower ().EndsWith ("s")) {
				sFinalGrade = sFinalGrade + " ";
			} else {
				sFinalGrade = sFinalGrade + "s ";
			}
			sFinalGrade = sFinalGrade + "final grade: " + sTheGrade;
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, 
				ArchiveArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR,
				userHash,
				sFinalGrade, true, ArchiveArrayList);
			ConcludeHtmlGenericFieldFrame (true, ArchiveArrayList);
		}
		// In TabDelimited output an empty "\r" line separates one student's rows from the next.
		if (sObjectToArchive.Equals ("TabDelimited")) {
      		ArchiveArrayList.Add("\r");
		}
		// For an incomplete student a running average is still computed from the graded
		// assignments. GradesOnly shows it, while the other formats drop it.
		if (bIncomplete) {
			sTheGrade = records.computeLetterGrade (iStudentGradePoints,
		    iStudentsGradesPoints, userHash);
			sFinalGrade = "Running Average: " + sTheGrade;
			if (sObjectToArchive.Equals ("GradesOnly")) {
				BeginHtmlTableCell (ArchiveArrayList, 2, 2, "", null);
				AppendHtmlReversedLabel (sFinalGrade, true, -1, userHash, ArchiveArrayList);
				ConcludeHtmlTableCell (ArchiveArrayList);
			}
		} else {
			if (sObjectToArchive.Equals ("GradesOnly")) {
				CreateHtmlTableCell ("&nbsp;", true, ArchiveArrayList);
			}
		}
		if (sObjectToArchive.Equals ("GradesOnly")) {
			ConcludeHtmlTableRow (ArchiveArrayList);
			ConcludeHtmlTable (ArchiveArrayList, true);
		}
		if (sObjectToArchive.Equals ("GradesOnly") ||
			sObjectToArchive.Equals ("VerboseGrades")) {
			AppendHtmlBreak (ArchiveArrayList);
		}
	}
	// Anything already in the response body is dropped here, since every error path has returned
	// earlier. The archive lines are copied in between pre tags.
	responseBodyArrayList.Clear ();
	responseBodyArrayList.Add ("<pre>");
	for (int m = 0; m < ArchiveArrayList.Count; m++) {
		string sOut = (string)ArchiveArrayList[m];
		responseBodyArrayList.Add (sOut);
	}
	ArchiveArrayList.Clear ();
	ArchiveArrayList = null;
	responseBodyArrayList.Add ("</pre>");

	// TabDelimited output ends without the closing message, so the response holds only the pre
	// block of rows.
	if (sObjectToArchive.Equals ("TabDelimited")) {
		return true;
	}

	// concluding message:
	BeginHtmlGenericFieldFrame (true, "", 7, userHash, 
		responseBodyArrayList);
	// The HTML formats end with a note pointing the user back to the previous page.
	sString = "Click your browser's Back button and scroll down for other options.";
	AppendHtmlText ("", c.SCREENTEXTCOLOR,
		userHash,
		sString, true, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
	return true;
}
	}
}
