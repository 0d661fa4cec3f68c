/*
 * Builds the HTML pages for importing, exporting and archiving by appending markup to
 * responseBodyArrayList through inherited helpers, and routes the choices those pages post back.
 * The per-user userHash supplies the values each method reads: Course, Syllabus, Calendar, Style,
 * FillColor1, ColCellPadding, and the current HttpRequest. The menu forms post to Default.aspx
 * under a query key such as exportObject, archiveObject or importObject. The matching dispatcher
 * then reads the chosen radio value from the request and either hands off to a specific export
 * routine or renders a follow-up form. Each form method opens its form, then a field frame, then
 * closes both in reverse order, and appends the user's option menu only after the form is closed.
 */
using System;
using System.Collections;
using System.Data.SqlClient ;
using System.Web;
using System.Web.SessionState;

namespace Serf
 {
public partial class ImportExport : Utility
{
	/// <summary>
	/// Renders the calendar import page: an owner dropdown, a title field and a file chooser, all
	/// inside one multipart form. Multipart encoding is what lets the browser upload the file
	/// picked in the ImportFrom input; a plain url-encoded form would send only the file name.
	/// </summary>
	public void displayImportCalendarForm ( Hashtable userHash ,
										ArrayList responseBodyArrayList  ) 
	{
		// Background colour for the two coloured frames around the Title field and the file input.
		// A missing key yields null here, and a value that is not a string makes the cast throw.
		string sFillColor1 = ( string ) userHash[ "FillColor1" ] ;

		// The form posts back to Default.aspx on the server address in c.sMyIPAddress, with
		// importCalendar as the query string.
		string sTargetDomain = "http://" + c.sMyIPAddress ;
		BeginHtmlMultipartForm ( "post" , true , 
									sTargetDomain + "/Default.aspx?importCalendar" ,
									userHash ,
									responseBodyArrayList  ) ;

		AppendHtmlHeading ( "Import a Calendar" , true , false , 2 ,
							userHash ,
							responseBodyArrayList ) ;

		// This generic frame stays open until just before the form is concluded, so every field,
		// the submit button and the reminder below sit inside it. Each Begin call must keep its
		// matching Conclude call in reverse order, because all of them append to the same list in
		// sequence.
		BeginHtmlGenericFieldFrame ( true , "" , 7 ,
								userHash ,
								responseBodyArrayList  ) ;
	
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
				"Pull down the menu to choose the Serf name that will own" , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
				"the calendar you are about to import." , true , responseBodyArrayList  ) ;

		// Dropdown posted as OwnerID. Its arguments name the Users table, the UserID value column,
		// the filter UserType < 4, and the LastName, FirstName and SerfName columns with their
		// separators.
		AppendHtmlDropdownMenuFedFromTable ( "OwnerID" , 1 , "Users" , " " , "0" , "UserID" ,
				"UserType < 4" , "" , "LastName" , ", " ,  "FirstName" , "--" , "SerfName" , 
				"" ,"" ,"" , "", 60 , 
					userHash ,
					responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
				"Enter the title that you want the newly imported" , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash,
				"calendar to have after you import it" , true , responseBodyArrayList  ) ;

		// Opens the first of two coloured frames. Each must be closed by
		// ConcludeHtmlColoredFieldFrame before the next text is appended, or the following lines
		// would land inside the shaded box.
		BeginHtmlColoredFieldFrame ( true , "" , 7, sFillColor1 ,
								userHash ,
								responseBodyArrayList  ) ;
		// The text input posted under the name Title, holding the title the new calendar receives.
		AppendHtmlField ( "Title" , 1 , "Title" , null , 40 , 80, true , responseBodyArrayList  ) ;
		ConcludeHtmlColoredFieldFrame ( true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Serf will import the calendar from a file residing on your computer." , true , 
		 responseBodyArrayList ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Please type the file's complete drive/path/filename into the box below," , true , 
		 responseBodyArrayList ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "or click the Browse button to get your computer to help you find the file." , true , 
		 responseBodyArrayList  ) ;
		 
		BeginHtmlColoredFieldFrame ( true , "" , 7, sFillColor1 ,
								userHash ,
								responseBodyArrayList  ) ;
		// The file input is written as raw markup passed through AppendHtmlText. Its name,
		// ImportFrom, is the key under which the uploaded file is posted.
		string sFileTag = "<input name=\"ImportFrom\" type=\"file\" value=\"\">" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFileTag ,	true , 
				responseBodyArrayList ) ;
		ConcludeHtmlColoredFieldFrame ( true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		"Please understand that importing a calendar creates" , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		"a new calendar; it does not replace any existing calendar." , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		"Click the Import button to import the new calendar." , true , responseBodyArrayList  ) ;


		// The submit button and the reminder are appended while the generic frame is still open,
		// so both render inside it.
		AppendHtmlSubmitButton ( "Import" , false , responseBodyArrayList  ) ; 
		displayAsciiFtpReminder ( userHash , responseBodyArrayList  ) ; 
		ConcludeHtmlGenericFieldFrame ( true , responseBodyArrayList  ) ;
		ConcludeHtmlForm ( true ,
							responseBodyArrayList ) ;
		// Appended after ConcludeHtmlForm, so the option links fall outside the form and are not
		// submitted with it.
		AppendHtmlOptionsForUserTypeAndLevel ( true , userHash ,c.bCenteringDueToSidebar , 
			responseBodyArrayList  ) ;
	}

	/// <summary>
	/// Renders the style export page. A single dropdown of styles posts StyleID to
	/// Default.aspx?exportStyle. No file is uploaded here, so a plain form is opened instead of a
	/// multipart one.
	/// </summary>
	public void displayExportStyleForm ( Hashtable userHash ,
										ArrayList responseBodyArrayList  ) 
	{
		string sTemp = ( string ) userHash[ "ColCellPadding" ] ;
		int iColCellPadding ;
		if ( sTemp != null && sTemp.CompareTo ( "" ) != 0 )
			iColCellPadding = Convert.ToInt32 ( sTemp ) ;
		string sFormName = null ;
		
		// The action URL carries exportStyle as its query string, which sets this post apart from
		// the other export forms in this class.
		BeginHtmlForm ( "post" , true , 
									"http://" + c.sMyIPAddress + "/Default.aspx?exportStyle" ,
									responseBodyArrayList  ) ;

		AppendHtmlHeading ( "Export a Style" , true , false , 2 ,
							userHash ,
							responseBodyArrayList ) ;

		BeginHtmlGenericFieldFrame ( true , "" , 7 ,
								userHash ,
								responseBodyArrayList  ) ;
	
		// sFormName is reused to hold each instruction line in turn before that line is appended.
		sFormName = "Pull down the menu to select the Style you want to export." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		// StyleID values come from the StyleID column of the StyleIndex table, with each entry
		// labelled by its Title column.
		AppendHtmlDropdownMenuFedFromTable ( "StyleID" , 1 , "StyleIndex" , "" , "" , "StyleID" ,
				"" , "" , "Title" , "" , "" , "" , "" ,"", "" , "" , "", 60 , 
					userHash ,
					responseBodyArrayList  ) ;

		sFormName = "When you click the Export button, Serf will send the style" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		sFormName = "to you in a Serf Style Format (STF) file.  Your browser will" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		sFormName = "give you options for saving this file, which is downloaded as plain text." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		sFormName = "If you modify the file, make sure you follow the Serf Style" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		sFormName = "Format (STF) standard, which is described in the Serf manual." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;

		AppendHtmlSubmitButton ( "Export" , false , responseBodyArrayList  ) ;

		ConcludeHtmlGenericFieldFrame ( true , responseBodyArrayList  ) ;
		ConcludeHtmlForm ( true , responseBodyArrayList  ) ;
		AppendHtmlOptionsForUserTypeAndLevel ( true , userHash ,c.bCenteringDueToSidebar , 
				responseBodyArrayList  ) ;
	}

	/// <summary>
	/// Renders the translation export page. It follows the style export page step for step, but
	/// lists TransIndex rows and posts TransID to Default.aspx?exportTranslation.
	/// </summary>
	public void displayExportTranslationForm ( Hashtable userHash ,
										ArrayList responseBodyArrayList  ) 
	{
		string sTemp = ( string ) userHash[ "ColCellPadding" ] ;
		int iColCellPadding ;
		if ( sTemp != null && sTemp.CompareTo ( "" ) != 0 )
			iColCellPadding = Convert.ToInt32 ( sTemp ) ;
		string sFormName = null ;
		
		BeginHtmlForm ( "post" , true , 
									"http://" + c.sMyIPAddress + "/Default.aspx?exportTranslation" ,
									responseBodyArrayList  ) ;

		AppendHtmlHeading ( "Export a Translation" , true , false , 2 ,
							userHash ,
							responseBodyArrayList ) ;

		BeginHtmlGenericFieldFrame ( true , "" , 7 ,
								userHash ,
								responseBodyArrayList  ) ;
	
		sFormName = "Pull down the menu to select the translation you want to export." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		// TransID values come from the TransID column of TransIndex, with each entry labelled by
		// Title.
		AppendHtmlDropdownMenuFedFromTable ( "TransID" , 1 , "TransIndex" , "" , "" , "TransID" ,
				"" , "" , "Title" , "" , "" , "" , "" ,"", "" , "" , "", 60 , 
					userHash ,
					responseBodyArrayList  ) ;

		sFormName = "When you click the Export button, Serf will send the translation" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		sFormName = "to you in a Serf Translation Format (STF) file.  Your browser will" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		sFormName = "give you options for saving this file, which is downloaded as plain text." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		sFormName = "If you modify the file, make sure you follow the Serf Translation" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;
		sFormName = "Format (STF) standard, which is described in the Serf manual." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sFormName , true , responseBodyArrayList  ) ;

		AppendHtmlSubmitButton ( "Export" , false , responseBodyArrayList  ) ;

		ConcludeHtmlGenericFieldFrame ( true , responseBodyArrayList  ) ;
		ConcludeHtmlForm ( true , responseBodyArrayList  ) ;
		AppendHtmlOptionsForUserTypeAndLevel ( true , userHash ,c.bCenteringDueToSidebar , 
				responseBodyArrayList  ) ;
	}

	/// <summary>
	/// Renders the instructor's export menu for the current course. Seven radio buttons share the
	/// name ExportObject, and the choice posts to exportObject, which either exports at once or
	/// shows a further form.
	/// </summary>
	public void displayInstructorExportForm ( Hashtable userHash ,
										ArrayList responseBodyArrayList  ) 
	{
		string sName = "" ;
		// userHash must hold a boxed int under Course. A missing entry makes this unboxing cast
		// throw.
		int iCourse = ( int ) userHash[ "Course" ] ;
		string sFillColor1 = ( string ) userHash[ "FillColor1" ] ;
		// ColCellPadding is stored as text. Null or empty leaves the padding at 0, and "4" becomes
		// 4 for the table below. Non-numeric text makes Convert.ToInt32 throw a FormatException.
		string sTemp = (string) userHash["ColCellPadding" ] ;
		int iColCellPadding = 0 ;
		if ( sTemp != null && sTemp.CompareTo ( "" ) != 0 )
			iColCellPadding = Convert.ToInt32 ( sTemp ) ;
		BeginHtmlForm ( "post" , true , 
									"http://" + c.sMyIPAddress + "/Default.aspx?exportObject" ,
									responseBodyArrayList  ) ;

		AppendHtmlHeading ( "Instructor Export Options" , true , false , 2 ,
							userHash ,
							responseBodyArrayList ) ;
 
		BeginHtmlGenericFieldFrame ( true , "" , 7 ,
							userHash ,
							responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Click the button alongside the object you would" , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "like to export from the current course, which is" , true , responseBodyArrayList  ) ;
		// The course's full name plus a period completes the sentence begun by the two lines
		// above.
		string sTemp2 = GetFullNameOfCourse ( iCourse , userHash , responseBodyArrayList  ) + "." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sTemp2 , true , responseBodyArrayList  ) ;

		// Anchor markup is embedded in the text, so this line renders as a link to
		// Default.aspx?InstructorArchive.
		sName = "You may also <a href=\"http://" + c.sMyIPAddress + 
				"/Default.aspx?InstructorArchive\">archive the course gradebook</a> at the end of the term." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sName , true , responseBodyArrayList  ) ;

		// Allow vertical space before next text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;

		// Single table holding the radio buttons, shaded with FillColor1 and padded by the parsed
		// ColCellPadding.
		BeginHtmlSizedTable ( true , 1 , 0 , iColCellPadding , 0 , "" , 
							sFillColor1 , responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		// Every button in this group shares the name ExportObject, so the browser posts only the
		// selected value. These values are the exact strings exportObject compares against. None
		// starts checked, so pressing Export with nothing selected sends no ExportObject field,
		// and exportObject then returns false.
		AppendHtmlRadioButton ( "ExportObject" , "Calendar" , false , "Course Calendar" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;
		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "Grades" , false , "Final Grades" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;
		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "Style" , false , "Course Style" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;
		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "Syllabus" , false , "Course Syllabus" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;
		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "Examination" , false , "Examination" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;
		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "ItemPool" , false , "Item Pool" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;
		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "TestItem" , false , "Test Item" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		// Closes the table before the closing text so that text renders below the choices rather
		// than in another row.
		ConcludeHtmlTable ( responseBodyArrayList , true ) ;

		// Allow vertical space after current text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Serf will return the exported object in a file, which your" , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Web browser will prompt you to save on your hard drive." , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Click the Export button to commence exporting." , true , responseBodyArrayList  ) ;

		// Allow vertical space before next text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ; 
		AppendHtmlSubmitButton ( "Export" , false , responseBodyArrayList  ) ;

		// Allow vertical space before next text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ; 

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "To export an object from a different course," , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "scroll down and choose the option to switch courses." , true , responseBodyArrayList  ) ;
		ConcludeHtmlGenericFieldFrame ( true , responseBodyArrayList  ) ;
		ConcludeHtmlForm ( true , responseBodyArrayList  ) ;
		AppendHtmlOptionsForUserTypeAndLevel ( true , userHash , c.bCenteringDueToSidebar , 
				responseBodyArrayList  ) ;
	}

	/// <summary>
	/// Renders the gradebook archive page for the current course. Three radio buttons named Object
	/// post to archiveObject, which passes the chosen value straight to sendArchiveForCourse.
	/// </summary>
	public void displayInstructorArchiveForm ( Hashtable userHash ,
										ArrayList responseBodyArrayList  ) 
	{
		string sName = "" ;
		// As in the export menu, Course must be a boxed int in userHash, or this cast throws.
		int iCourse = ( int ) userHash[ "Course" ] ;
		string sFillColor1 = ( string ) userHash[ "FillColor1" ] ;
		// Parsed the same way as in the export menu: empty or missing gives 0, while numeric text
		// such as "2" gives 2.
		string sTemp = (string) userHash["ColCellPadding" ] ;
		int iColCellPadding = 0 ;
		if ( sTemp != null && sTemp.CompareTo ( "" ) != 0 )
			iColCellPadding = Convert.ToInt32 ( sTemp ) ;
		BeginHtmlForm ( "post" , true , 
									"http://" + c.sMyIPAddress + "/Default.aspx?archiveObject" ,
									responseBodyArrayList  ) ;

		AppendHtmlHeading ( "Gradebook Archive Options" , true , false , 2 ,
							userHash ,
							responseBodyArrayList ) ;
		BeginHtmlGenericFieldFrame ( true , "" , 7 ,
								userHash ,
								responseBodyArrayList  ) ;

		sName = "An archive is a data file containing records you want to retain" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sName , true , responseBodyArrayList  ) ;
		sName = "on your local computer so you can continue inspecting student" ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sName , true , responseBodyArrayList  ) ;
		sName = "grades and assignments years after a course ends." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sName , true , responseBodyArrayList  ) ;

		AppendHtmlBreak ( responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Click the button alongside the kind of data you would" , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "like to archive from the current course, which is" , true , responseBodyArrayList  ) ;
		// Names the course whose records the archive will contain, ending the preceding sentence
		// with a period.
		string sTemp2 = GetFullNameOfCourse ( iCourse , userHash , responseBodyArrayList  ) + "." ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , sTemp2 , true , responseBodyArrayList  ) ;

		// Allow vertical space before next text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ; 

		// Same shaded, padded table layout as the export menu, holding the archive choices.
		BeginHtmlSizedTable ( true , 1 , 0 , iColCellPadding , 0 , "" , sFillColor1 , responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		// GradesOnly starts checked, so a plain click on Archive posts Object=GradesOnly unless
		// the user picks another option.
		AppendHtmlRadioButton ( "Object" , "GradesOnly" , true , "Grades only" , 
						responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		// Posts VerboseGrades under the same Object name, so selecting it replaces GradesOnly in
		// the submission.
		AppendHtmlRadioButton ( "Object" , "VerboseGrades" , false , 
								"Grades with assignment questions and answers" ,
					responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		// The third value, TabDelimited, is also passed unchanged to sendArchiveForCourse.
		AppendHtmlRadioButton ( "Object" , "TabDelimited" , false , "Tab-delimited plain-text data file" , 
								responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		ConcludeHtmlTable ( responseBodyArrayList , true ) ;

		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Click the Archive button to commence archiving." , true , responseBodyArrayList  ) ;

		// Allow vertical space before next text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;
 
		// The Archive button is placed between spacers and still inside the generic frame, which
		// closes just below.
		AppendHtmlSubmitButton ( "Archive" , false , responseBodyArrayList  ) ;
		// Allow vertical space before next text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "To archive records from a different course," , true , responseBodyArrayList  ) ;
		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "scroll down and choose the option to switch courses." , true , responseBodyArrayList  ) ;
		ConcludeHtmlGenericFieldFrame ( true , responseBodyArrayList  ) ;
		ConcludeHtmlForm ( true , responseBodyArrayList  ) ;
		AppendHtmlOptionsForUserTypeAndLevel ( true , userHash , c.bCenteringDueToSidebar , 
				responseBodyArrayList  ) ;
	}
	

	/// <summary>
	/// Renders the module export menu. It posts to the same exportObject handler as the instructor
	/// menu, but offers only the six values that lead to follow-up forms there, including Strand,
	/// Survey and Diagnostic.
	/// </summary>
	public void displayExportModuleMenuForm ( Hashtable userHash ,
										ArrayList responseBodyArrayList  ) 
	{
		// Course is unboxed here and throws if absent, even though this form shows no course name.
		int iCourse = ( int ) userHash[ "Course" ] ;
		string sFillColor1 = ( string ) userHash[ "FillColor1" ] ;
		string sTemp = (string) userHash[ "ColCellPadding" ] ;
		int iColCellPadding = 0 ;
		if ( sTemp != null && sTemp.CompareTo ( "" ) != 0 )
			iColCellPadding = Convert.ToInt32 ( sTemp ) ;
		BeginHtmlForm ( "post" , true , 
									"http://" + c.sMyIPAddress + "/Default.aspx?exportObject" ,
									responseBodyArrayList  ) ;

		AppendHtmlHeading ( "Module Export Options" , true , false , 2 ,
							userHash ,
							responseBodyArrayList ) ;
 
		BeginHtmlGenericFieldFrame ( true , "" , 7 ,
							userHash ,
							responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Click the kind of item you want to export." , true , responseBodyArrayList  ) ;

		// Table of export choices, shaded with FillColor1 and padded with the value parsed above.
		BeginHtmlSizedTable ( true , 1 , 0 , iColCellPadding , 0 , "" , 
							sFillColor1 , responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		// Shares the ExportObject name with the buttons below. With none preselected, a submit
		// without a choice posts nothing under that name.
		AppendHtmlRadioButton ( "ExportObject" , "Examination" , false , "Examination" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "Strand" , false , "Strand" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "Survey" , false , "Survey" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "Diagnostic" , false , "Diagnostic" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "ItemPool" , false , "Item Pool" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ExportObject" , "TestItem" , false , "Test Item" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		// Closing the table before the spacer and text keeps the instructions outside the shaded
		// block.
		ConcludeHtmlTable ( responseBodyArrayList , true ) ;

		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Click the Export button to continue, or scroll down for other options." , true , responseBodyArrayList  ) ;

		// Allow vertical space before next text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;

		// Submits the chosen ExportObject value to exportObject, which replies with the matching
		// export form.
		AppendHtmlSubmitButton ( "Export" , false , responseBodyArrayList  ) ;
		ConcludeHtmlGenericFieldFrame ( true , responseBodyArrayList  ) ;
		ConcludeHtmlForm ( true , responseBodyArrayList  ) ;
		AppendHtmlOptionsForUserTypeAndLevel ( true , userHash , c.bCenteringDueToSidebar , 
				responseBodyArrayList  ) ;
	}

	/// <summary>
	/// Renders the module import menu. Six radio buttons named ImportObject post to importObject,
	/// and each value has its own branch there.
	/// </summary>
	public void displayImportModuleMenuForm ( Hashtable userHash ,
										ArrayList responseBodyArrayList  ) 
	{
		// Unboxing Course throws if the key is missing, just as in the export menu.
		int iCourse = ( int ) userHash[ "Course" ] ;
		string sFillColor1 = ( string ) userHash[ "FillColor1" ] ;
		string sTemp = (string) userHash[ "ColCellPadding" ] ;
		int iColCellPadding = 0 ;
		if ( sTemp != null && sTemp.CompareTo ( "" ) != 0 )
			iColCellPadding = Convert.ToInt32 ( sTemp ) ;
		BeginHtmlForm ( "post" , true , 
									"http://" + c.sMyIPAddress + "/Default.aspx?importObject" ,
									responseBodyArrayList  ) ;

		AppendHtmlHeading ( "Module Import Options" , true , false , 2 ,
							userHash ,
							responseBodyArrayList ) ;
 
		BeginHtmlGenericFieldFrame ( true , "" , 7 ,
							userHash ,
							responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Click the kind of item you want to import." , true , responseBodyArrayList  ) ;

		// Shaded, padded table holding the import choices, using the same layout as the export
		// menu.
		BeginHtmlSizedTable ( true , 1 , 0 , iColCellPadding , 0 , "" , 
							sFillColor1 , responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		// The values in this group must stay identical to the strings importObject compares
		// against. An unmatched value gives the user no follow-up form.
		AppendHtmlRadioButton ( "ImportObject" , "Examination" , false , "Examination" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ImportObject" , "Strand" , false , "Strand" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ImportObject" , "Survey" , false , "Survey" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ImportObject" , "Diagnostic" , false , "Diagnostic" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ImportObject" , "ItemPool" , false , "Item Pool" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		BeginHtmlTableRow ( responseBodyArrayList  ) ;							
		BeginHtmlTableCell ( responseBodyArrayList , 2 , 1 , "" , null ) ;
		AppendHtmlRadioButton ( "ImportObject" , "TestItem" , false , "Test Item" , responseBodyArrayList  ) ;
		ConcludeHtmlTableCell ( responseBodyArrayList  ) ;
		ConcludeHtmlTableRow ( responseBodyArrayList  ) ;

		ConcludeHtmlTable ( responseBodyArrayList , true ) ;

		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;

		AppendHtmlText ( "" , c.SCREENTEXTCOLOR,userHash , 
		 "Click the Import button to continue, or scroll down for other options." , true , responseBodyArrayList  ) ;

		// Allow vertical space before next text
		AppendHtmlTransparentSpacer( 5 ,  userHash ,
					responseBodyArrayList  ) ;

		// Submits the chosen ImportObject value to importObject, which replies with the form for
		// that kind of item.
		AppendHtmlSubmitButton ( "Import" , false , responseBodyArrayList  ) ;
		ConcludeHtmlGenericFieldFrame ( true , responseBodyArrayList  ) ;
		ConcludeHtmlForm ( true , responseBodyArrayList  ) ;
		AppendHtmlOptionsForUserTypeAndLevel ( true , userHash , c.bCenteringDueToSidebar , 
				responseBodyArrayList  ) ;
	}


	/// <summary>
	/// Routes the ExportObject choice posted by the export menus. Syllabus, Calendar and Style
	/// export the object currently held in userHash and return true. Grades and the module kinds
	/// instead render a follow-up form and return false. A missing or unknown value returns false
	/// and appends nothing.
	/// </summary>
	public bool exportObject ( Hashtable userHash ,  ArrayList responseBodyArrayList  ) 
	{
		// The request object is carried in userHash. Its indexer looks the key up across the query
		// string, form fields, cookies and server variables, so the value is not limited to the
		// posted form.
		System.Web.HttpRequest clientRequest
						= ( System.Web.HttpRequest ) userHash[ "HttpRequest" ] ;
		string sExportObject = clientRequest[ "ExportObject" ];
		if ( sExportObject == null )
			return false ;

		// CompareTo is case-sensitive here, so "syllabus" matches no branch and falls through to
		// the final return false.
		if ( sExportObject.CompareTo ( "Syllabus" ) == 0 )
		{
			// The syllabus exported is the one recorded in userHash, not one chosen on the form.
			// Its id is turned into text for exportSpecificSyllabus, so 12 becomes "12".
			int iSyllabus = ( int ) userHash[ "Syllabus" ] ;
			string sTempStyle = "" + iSyllabus ;
			exportSpecificSyllabus ( sTempStyle , 
				 userHash  , 
				 responseBodyArrayList  ) ;
				 return true ;
		}
		if ( sExportObject.CompareTo ( "Calendar" ) == 0 )
		{
			// Same pattern for the current calendar: its int id from userHash becomes a string
			// argument, so 7 becomes "7".
			int iCalendar = ( int ) userHash[ "Calendar" ] ;
			string sTempStyle = "" + iCalendar ;
			exportSpecificCalendar ( sTempStyle , 
				 userHash  , 
				 responseBodyArrayList  ) ;
				 return true ;
		}
		if ( sExportObject.CompareTo ( "Style" ) == 0 )
		{
			// The current style id is converted the same way before exportSpecificStyle is called.
			int iStyle = ( int ) userHash[ "Style" ] ;
			string sTempStyle = "" + iStyle ;
			exportSpecificStyle ( sTempStyle , 
				 userHash  , 
				 responseBodyArrayList  ) ;
				 return true ;
		}
		// Grades needs more input, so the grades export form for the current course is shown and
		// false is returned.
		if ( sExportObject.CompareTo ( "Grades" ) == 0 )
		{
			int iCourse = ( int ) userHash[ "Course" ];
			displayExportGradesForm ( iCourse , userHash , responseBodyArrayList ) ;
			return false ;
		}
		// From here on, each recognised value renders its own export form and returns false, just
		// like Grades.
		if ( sExportObject.CompareTo ( "Examination" ) == 0 )
		{
			displayExportExaminationForm ( userHash , responseBodyArrayList  ) ;
			return false ;
		}
		if ( sExportObject.CompareTo ( "Strand" ) == 0 )
		{
			displayExportStrandForm ( userHash , responseBodyArrayList  ) ;
			return false ;
		}
		if ( sExportObject.CompareTo ( "Survey" ) == 0 )
		{
			displayExportSurveyForm ( userHash , responseBodyArrayList  ) ;
			return false ;
		}
		if ( sExportObject.CompareTo ( "Diagnostic" ) == 0 )
		{
			displayExportDiagnosticForm ( userHash , responseBodyArrayList  ) ;
			return false ;
		}
		if ( sExportObject.CompareTo ( "ItemPool" ) == 0 )
		{
			displayExportItemPoolForm ( userHash , responseBodyArrayList  ) ;
			return false ;
		}
		if ( sExportObject.CompareTo ( "TestItem" ) == 0 )
		{
			displayExportTestItemForm ( userHash , responseBodyArrayList  ) ;
			return false ;
		}
		// Reached only by an unrecognised value, which adds nothing to the response.
		return false ;
	}

	/// <summary>
	/// Collects the current course, syllabus and calendar ids from userHash, along with the posted
	/// Object value. It returns whatever sendArchiveForCourse reports.
	/// </summary>
	public bool archiveObject ( Hashtable userHash ,  ArrayList responseBodyArrayList  ) 
	{
		int iCourse = ( int ) userHash[ "Course" ];
		int	iSyllabus = ( int ) userHash[ "Syllabus" ] ;
		int	iCalendar = ( int ) userHash[ "Calendar" ] ;
		System.Web.HttpRequest clientRequest
						= ( System.Web.HttpRequest ) userHash[ "HttpRequest" ] ;
		// The posted value is passed along unchecked. If no Object field arrived, it is null.
		string sObject = clientRequest[ "Object" ] ;
		return sendArchiveForCourse ( iCourse , iSyllabus , iCalendar , sObject , userHash  , 
				 responseBodyArrayList  ) ;
	}

	/// <summary>
	/// Routes the ImportObject choice from the module import menu to the matching import form.
	/// Nothing is returned, so a caller cannot tell whether any form was appended.
	/// </summary>
	public void importObject ( Hashtable userHash ,  ArrayList responseBodyArrayList  ) 
	{
		System.Web.HttpRequest clientRequest
						= ( System.Web.HttpRequest ) userHash[ "HttpRequest" ] ;
		// A missing ImportObject field appends nothing and leaves the method at once.
		string sImportObject = clientRequest[ "ImportObject" ];
		if ( sImportObject == null )
			return ;

		// Each branch compares case-sensitively against one of the radio values rendered by
		// displayImportModuleMenuForm, shows that item's import form and returns.
		if ( sImportObject.CompareTo ( "Examination" ) == 0 )
		{
			displayImportExaminationForm ( userHash , responseBodyArrayList  ) ;
			return ;
		}
		if ( sImportObject.CompareTo ( "Strand" ) == 0 )
		{
			displayImportStrandForm ( userHash , responseBodyArrayList  ) ;
			return ;
		}
		if ( sImportObject.CompareTo ( "Survey" ) == 0 )
		{
			displayImportSurveyForm ( userHash , responseBodyArrayList  ) ;
			return ;
		}
		if ( sImportObject.CompareTo ( "Diagnostic" ) == 0 )
		{
			displayImportDiagnosticForm ( userHash , responseBodyArrayList  ) ;
			return ;
		}
		if ( sImportObject.CompareTo ( "ItemPool" ) == 0 )
		{
			displayImportItemPoolForm ( userHash , responseBodyArrayList  ) ;
			return ;
		}
		if ( sImportObject.CompareTo ( "TestItem" ) == 0 )
		{
			displayImportTestItemForm ( userHash , responseBodyArrayList  ) ;
			return ;
		}
		// An unrecognised value ends here with no output.
		return ;
	}

} // End of class

} // End of namespace
