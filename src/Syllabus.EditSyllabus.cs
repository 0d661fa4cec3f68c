/*
 * Renders the syllabus editing page for the syllabus number held in the session hash. After a
 * connection check and an edit-rights check, it picks a window of up to twenty rows and writes
 * jump-back links. It then writes each row in the window with its edit controls, icon, row data
 * line and a preview of its content, and ends with skip-ahead links or an end-of-syllabus control
 * frame. Row data comes from parallel ArrayLists in the ASP.NET cache under keys built from the
 * syllabus number, and calendar data from keys built from the calendar number; both are loaded
 * into the cache on a miss. All output is appended in order to responseBodyArrayList, so every
 * Begin call must be matched by a Conclude call on the same branch.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Serf
{
///<summary>
///Syllabus contains methods related to creating syllabi.
///</summary>
public partial class Syllabus : Utility
{

///<summary>
///editSyllabus is used to display a syllabus for a user to edit.
///</summary>
public void editSyllabus
  (int iBeginDisplayEventID,
   Hashtable userHash,
   ArrayList responseBodyArrayList)
{
// The context is taken from the session hash; its Cache is where the syllabus and calendar lists
// used below are read from.
HttpContext currentContext = (HttpContext)userHash["HttpContext"];

 //Initialize.
 int iRow=0;
 // str is a scratch string reused for every piece of HTML. str2 holds the icon path chosen for the
 // current row and strId2 the alt-text key sent with it.
 string str=null, str2=null, strId2="";

 //Variables from tables.
 int iEventID=0, iDateID=0, iEventType=0;
 string sTitle1="", sText1="";
 int iTrackingIndicated=0, iWeight=0, iDeadline=0;
 // iFormatting decides how a row's text becomes HTML: 1 runs the ASCII formatter, 2 rewraps lines
 // to 68 characters inside a pre block, and any other value leaves the text as built.
 int iColumns=0, iFormatting=3;
 int iGalleryIndicated=0;
 
 // The web directory URL is put in front of every icon path that does not already start with
 // "http".
 string sSerfWebDirectoryURL=c.sSerfWebDirectoryURL,
        sSerfTextDirectory=c.sSerfTextDirectory;

 ///<summary>
 ///Exit if not connected.
 ///</summary>
int iSyllabus=(int)userHash["Syllabus"];
// A syllabus number of 0 in the session means no syllabus is connected; only the error text is
// written in that case.
if (iSyllabus==0)
  {
   DisplaySyllabusNotConnectedError(userHash,responseBodyArrayList);
   return;
  }

 ///<summary>
 ///Calendar to associate DateIDs to times.
 ///</summary>
int iCalendar=(int)userHash["Calendar"];

 ///<summary>
 ///Make sure this user is allowed to edit the current syllabus.
 ///</summary>
if (doesUserHaveRightToEditCurrentSyllabus(userHash,responseBodyArrayList)==false)
   {
    // The rights check is handed the response list, so this method writes nothing more and just
    // returns.
    return;
   }

 ///<summary>
 ///Title row options.
 ///</summary>
 string sColBorder=(string)userHash["ColBorder"];
 // Each numeric table option arrives as a string. Null or empty leaves it at 0, while text that is
 // not a number makes Convert.ToInt32 throw a FormatException.
 int iColBorder=0;
 if ((sColBorder!=null)&&(sColBorder.CompareTo("")!=0))
  { iColBorder=System.Convert.ToInt32(sColBorder); }

 string sColCellSpacing=(string)userHash["ColCellSpacing"];
 int iColCellSpacing=0;
 if ((sColCellSpacing!=null)&&(sColCellSpacing.CompareTo("")!=0))
  { iColCellSpacing=System.Convert.ToInt32(sColCellSpacing); }

 string sColCellPadding=(string)userHash["ColCellPadding"];
 int iColCellPadding=0;
 if ((sColCellPadding!=null)&&(sColCellPadding.CompareTo("")!=0))
  { iColCellPadding=System.Convert.ToInt32(sColCellPadding); }

 // Column background and text colours are passed through unchanged to the table and text helpers,
 // null included.
 string sCol1BG=(string)userHash["Col1BG"];
 string sCol2BG=(string)userHash["Col2BG"];

 string sCol1TextColor=(string)userHash["Col1TextColor"];
 string sCol2TextColor=(string)userHash["Col2TextColor"];

 // Icon paths for every row type, read once and picked per row further down.
 string sTrackingIcon=(string)userHash["TrackingIcon"];
 string sWeightIcon=(string)userHash["WeightIcon"];
 string sDeadlineIcon=(string)userHash["DeadlineIcon"];
 string sGalleryIcon=(string)userHash["GalleryIcon"];

 string sWebfolioIcon=(string)userHash["WebfolioIcon"];
 string sWebqueryIcon=(string)userHash["WebqueryIcon"];
 string sFileIcon=(string)userHash["FileIcon"];
 string sObservationalIcon=(string)userHash["ObservationalIcon"];

 string sGenericTitleIcon=(string)userHash["GenericTitleIcon"];
 string sClassTitleIcon=(string)userHash["ClassTitleIcon"];

 string sGenericItemIcon=(string)userHash["GenericItemIcon"];
 string sClassItemIcon=(string)userHash["ClassItemIcon"];
 string sGraphicIcon=(string)userHash["GraphicIcon"];
 string sMovieIcon=(string)userHash["MovieIcon"];
 string sSoundIcon=(string)userHash["SoundIcon"];
 string sWebSiteIcon=(string)userHash["WebSiteIcon"];
 string sIncludeFileIcon=(string)userHash["IncludeFileIcon"];
 string sTrueFalseIcon=(string)userHash["TrueFalseIcon"];
 string sMultipleChoiceIcon=(string)userHash["MultipleChoiceIcon"];
 string sFillInIcon=(string)userHash["FillInIcon"];
 string sShortAnswerIcon=(string)userHash["ShortAnswerIcon"];
 string sSliderIcon=(string)userHash["SliderIcon"];
 string sImageMapIcon=(string)userHash["ImageMapIcon"];
 string sControlPanelIcon=(string)userHash["ControlPanelIcon"];
 string sMenuBarIcon=(string)userHash["MenuBarIcon"];
 string sBannerIcon=(string)userHash["BannerIcon"];
 string sTrailerIcon=(string)userHash["TrailerIcon"];
 string sLeftSidebarIcon=(string)userHash["LeftSidebarIcon"];
 string sRightSidebarIcon=(string)userHash["RightSidebarIcon"];
 string sExpositoryIcon=(string)userHash["ExpositoryIcon"];
 string sExamIcon=(string)userHash["ExamIcon"];
 string sStrandIcon=(string)userHash["StrandIcon"];
 // ClassTermSub sets the label of class-session titles. Null or empty gives "Class N", the literal
 // text "null" gives a blank label, and any other text gives that text followed by N.
 string sClassTermSub=(string)userHash["ClassTermSub"];

 string sSurveyIcon=(string)userHash["SurveyIcon"];
 string sDiagnosticIcon=(string)userHash["DiagnosticIcon"];
 string sCustomTableIcon=(string)userHash["CustomTableIcon"];
 string sExternallyScoredObjectIcon=(string)userHash["ExternallyScoredObjectIcon"];
 string sUngradedExternalProcessIcon=(string)userHash["UngradedExternalProcessIcon"];
 string sTicketOfficeIcon=(string)userHash["TicketOfficeIcon"];
 
 string sDatabaseViewerIcon=(string)userHash["DatabaseViewerIcon"];

 string sSearchFormIcon=(string)userHash["SearchFormIcon"];
 string sLogonFormIcon=(string)userHash["LogonFormIcon"];
 string sLogoutFormIcon=(string)userHash["LogoutFormIcon"];

 // Every link on the page is an absolute http URL to Default.aspx on this host address, with the
 // command after the question mark.
 string sMyIPAddress=c.sMyIPAddress;

 ///<summary>
 ///Title numbering.
 ///</summary>
 int iTitleNumber=0;
 // Title frames are 600 wide when the sidebar centering flag is set, and take the full width
 // otherwise.
 string sTitleWidth="600";
 if (!c.bCenteringDueToSidebar) { sTitleWidth="100%"; }
 // iMargins is set again for each row that uses it: 0 for layout-type items and rows with two or
 // more columns, otherwise the configured cell padding.
 int iMargins=0;

 ///<summary>
 ///Load the above information from the database.
 ///</summary>
 ArrayList EventEventIDArrayList=null;
 ArrayList EventTypeArrayList=null;
 // Only the event-ID list is checked for presence. The type list is read after it without a check
 // of its own, on the basis that a cache load fills both.
 if (currentContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"] != null)
  {
   EventEventIDArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
  }
 else
  {
   // On a miss the whole syllabus is loaded into the cache and the event-ID list is read again
   // from there.
   loadSyllabusIntoCache(true,iSyllabus,userHash,responseBodyArrayList);
   EventEventIDArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
  }
 EventTypeArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "EventTypeArrayList"];
 // The row loop indexes every per-row list by the same row number up to this count.
 int iNumberOfEvents=EventEventIDArrayList.Count;

 // iEndingDisplayIndex holds the first row shown; the window runs from it to twenty rows further.
 int iEndingDisplayIndex=0;
 string sCommand=(string)userHash["Command"];
 // A command with a colon, as the jump links below produce, starts the window at the number after
 // the colon. For example, "EditSyllabus:40" shows rows 40 to 59 when there are enough rows; a
 // non-numeric remainder throws.
 int iCharPosOfColon=sCommand.IndexOf(":");
 if (iCharPosOfColon!=-1)
  {
   string sRest=sCommand.Substring(iCharPosOfColon+1);
   int iBeginningDisplayIndex=System.Convert.ToInt32(sRest);
   iEndingDisplayIndex=iBeginningDisplayIndex;
  }
 else if (iBeginDisplayEventID!=0) 
  { 
   //Match the event ID to the index
   bool bFound=false;
   // Without such a command, a nonzero event ID is turned into a row index by a linear scan of the
   // event-ID list.
   int iEventIndex=0;
   int iTemp=-1;
   // The scan stops on a match or when the index reaches the row count, so an unknown event ID
   // leaves iEventIndex equal to the count.
   while (bFound==false)
    {
     iTemp=(int)EventEventIDArrayList[iEventIndex];
     if (iTemp==iBeginDisplayEventID)
      {
       bFound=true;
       iBeginDisplayEventID=iEventIndex;
      }
     else
      {
       iEventIndex++;
       if (iEventIndex==iNumberOfEvents)
         { bFound=true; }
      }
    }
    // The window starts one row before the matched event, so the row above it is shown too. With
    // 30 rows and a match at row 12, rows 11 to 29 are shown. An unknown ID starts the window at
    // the last row.
    iEndingDisplayIndex=iEventIndex-1;
  }
 // A match at row 0 gives -1, which is raised to 0 here. A command index above the row count is
 // not capped, which leaves the window empty and shows the end-of-syllabus frame.
 if (iEndingDisplayIndex<0) { iEndingDisplayIndex=0; }
 // The window is twenty rows, cut short at the end of the syllabus. With start 95 and 100 rows it
 // covers rows 95 to 99.
 int iHalfDisplay=iEndingDisplayIndex+20;
 if (iHalfDisplay>iNumberOfEvents) { iHalfDisplay=iNumberOfEvents; }

 string sTitle=""; 
 // The syllabus title is read from the Syllabi table by its number; when there is no row, the
 // heading stays empty.
 string sSqlCommand=
  "Select Title " +
  "from Syllabi " +
  "where SyllabusID = " + iSyllabus;
 object oScalarResult=SubmitSqlExecuteScalar(sSqlCommand,userHash);
 if (oScalarResult!=null)
  {
   sTitle=(string)oScalarResult;
   sTitle=sTitle.Trim();
  }

 // A fixed page heading comes first, followed by the syllabus title heading and a spacer.
 AppendHtmlHeading(
       "Editing Syllabus",
       true,
       false,
       2,userHash,responseBodyArrayList);

 AppendHtmlHeading(       
       ConvertHtmlHexCodesToChars(sTitle,false),
       true,
       true,
       0,userHash,responseBodyArrayList);

 AppendHtmlTransparentSpacer(4,userHash,responseBodyArrayList);

 // Jump links step in tens from the window start. iJumpCounter and iPassCounter are set again for
 // the skip-ahead links after the rows.
 int iRowJump=10;
 int iJumpCounter=iEndingDisplayIndex;
 int iPassCounter=0;

 BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);

 // Back links appear only when the window does not start at row 0. The fixed links go back 1, 2
 // and 5 rows, each only when at least that many rows come before the start.
 if (iEndingDisplayIndex>0)
   {
    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
     "Jump back",false,responseBodyArrayList);

    if (iEndingDisplayIndex>1)
     {
      str=" <a href=\"http://" + sMyIPAddress + 
                 "/Default.aspx?EditSyllabus:" +
                 (iEndingDisplayIndex-1) + "\"> "
                   + "1" + "</a> |";
      AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
     }
    if (iEndingDisplayIndex>2)
     {
      str=" <a href=\"http://" + sMyIPAddress + 
                 "/Default.aspx?EditSyllabus:" +
                 (iEndingDisplayIndex-2) + "\"> "
                   + "2" + "</a> |";
      AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
     }
    if (iEndingDisplayIndex>5)
     {
      str=" <a href=\"http://" + sMyIPAddress + 
                 "/Default.aspx?EditSyllabus:" +
                 (iEndingDisplayIndex-5) + "\"> "
                   + "5" + "</a> |";
      AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
     }
    // Each pass steps back ten rows and links to the start minus ten times the pass count,
    // stopping once the counter falls to 15 or less. With start 47, links go to rows 37, 27, 17
    // and 7, labelled 10, 20, 30 and 40.
    while (iJumpCounter>iRowJump+iRowJump/2)
     {
      iJumpCounter=iJumpCounter-iRowJump;
      iPassCounter++;
      // Links are written only for jumps under 110 rows, so at most ten stepped links (10 to 100)
      // appear. The loop itself still runs down to the top.
      if (iPassCounter*iRowJump<110)
       {
        str=" <a href=\"http://" + sMyIPAddress + 
                   "/Default.aspx?EditSyllabus:" +
                   (iEndingDisplayIndex-iPassCounter*iRowJump) + "\"> "
                     + (iPassCounter*iRowJump) + "</a> |";
        AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
       }
     }
    // The closing back link always points to row 0.
    str=" to the <a href=\"http://" + sMyIPAddress +
                   "/Default.aspx?EditSyllabus:0\">beginning</a>";
    AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
   }
 // The index, module and (when translations are on) translation links are written here and again
 // after the rows, whenever there are rows left to skip to.
 str="<a href=\"http://" + sMyIPAddress + 
     "/Default.aspx?BriefEditIndex\">Brief Index</a> | ";
 str=str+"<a href=\"http://" + sMyIPAddress + 
         "/Default.aspx?DetailedEditIndex\">Detailed Index</a> | ";
 str=str+"<a href=\"http://" + sMyIPAddress + 
         "/Default.aspx?AuthorModuleMenu\">Modules</a>";
 if (c.bActivateTranslations==true)
   {
	  str=str+" | <a href=\"http://" + sMyIPAddress + 
              "/Default.aspx?AuthorTranslationMenu\">Translations</a>";
   }
 AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,true,responseBodyArrayList);

 ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
 AppendHtmlBreak(responseBodyArrayList);

 ArrayList CalendarTimeArrayList=null;
 ArrayList CalendarDateIDArrayList=null;
 ArrayList CalendarTypeArrayList=null;
 ArrayList CalendarTitleArrayList=null;
 ArrayList CalendarColumnsArrayList=null;
 ArrayList CalendarFormattingArrayList=null;
 ArrayList CalendarTextArrayList=null;
 // The calendar is loaded again if any one of its seven lists is missing, since ASP.NET can drop
 // cache entries one at a time.
 if ((currentContext.Cache["Calendar" + iCalendar + "CalendarTimeArrayList"]==null)||
     (currentContext.Cache["Calendar" + iCalendar + "CalendarDateIDArrayList"]==null)||
     (currentContext.Cache["Calendar" + iCalendar + "CalendarTypeArrayList"]==null)||
     (currentContext.Cache["Calendar" + iCalendar + "CalendarTitleArrayList"]==null)||
     (currentContext.Cache["Calendar" + iCalendar + "CalendarColumnsArrayList"]==null)||
     (currentContext.Cache["Calendar" + iCalendar + "CalendarFormattingArrayList"]==null)||
     (currentContext.Cache["Calendar" + iCalendar + "CalendarTextArrayList"]==null))
  {
   loadCalendarIntoCache(true,iCalendar,userHash,responseBodyArrayList);
  }
 CalendarTimeArrayList=
                 (ArrayList)currentContext.Cache["Calendar" + iCalendar + "CalendarTimeArrayList"];
 CalendarDateIDArrayList=
                 (ArrayList)currentContext.Cache["Calendar" + iCalendar + "CalendarDateIDArrayList"];
 CalendarTypeArrayList=
                 (ArrayList)currentContext.Cache["Calendar" + iCalendar + "CalendarTypeArrayList"];
 CalendarTitleArrayList=
                 (ArrayList)currentContext.Cache["Calendar" + iCalendar + "CalendarTitleArrayList"];
 CalendarColumnsArrayList=
                 (ArrayList)currentContext.Cache["Calendar" + iCalendar + "CalendarColumnsArrayList"];
 CalendarFormattingArrayList=
                 (ArrayList)currentContext.Cache["Calendar" + iCalendar + "CalendarFormattingArrayList"];
 CalendarTextArrayList=
                 (ArrayList)currentContext.Cache["Calendar" + iCalendar + "CalendarTextArrayList"];


 //The calendar day (catching up from the beginning)
 int iLastCalendarDayFound=-1;
 // iLastCalendarDayFound is the calendar index of the last dated title and iCalendarDayNumber the
 // number of school days counted so far. Both carry over between rows, so each title's search
 // starts where the previous one stopped.
 int iCalendarDayNumber=0;
 // Counting the class-session titles before the window gives the first title inside it its number
 // across the whole syllabus, and so the right calendar date.
 for (iRow=0; (iRow<iEndingDisplayIndex)&&(iRow<iNumberOfEvents); iRow++)
   {
    iEventType=(int)EventTypeArrayList[iRow];
    if (iEventType==c.EVENT_CLASS_SESSION_TITLE)
      { iTitleNumber++; }
   }
 ArrayList EventEventIDArrayList2=null;
 ArrayList EventTypeArrayList2=null;
 ArrayList EventHeadingArrayList=null;
 ArrayList TrackingArrayList=null;
 ArrayList WeightArrayList=null;
 ArrayList DeadlineArrayList=null;
 ArrayList TextArrayList=null;
 ArrayList ColumnsArrayList=null;
 ArrayList FormattingArrayList=null;
 ArrayList GalleryArrayList=null;
 // The syllabus lists are fetched again, with the same load on a miss, into the second set of
 // variables that the row loop reads.
 if (currentContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"] != null)
  {
   EventEventIDArrayList2=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
  }
 else
  {
   loadSyllabusIntoCache(true,iSyllabus,userHash,responseBodyArrayList);
   EventEventIDArrayList2=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
  }
 EventTypeArrayList2=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "EventTypeArrayList"];
 EventHeadingArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "EventHeadingArrayList"];
 TrackingArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "TrackingArrayList"];
 WeightArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "WeightArrayList"];
 DeadlineArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "DeadlineArrayList"];
 TextArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "TextArrayList"];
 ColumnsArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "ColumnsArrayList"];
 FormattingArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "FormattingArrayList"];
 GalleryArrayList=
        (ArrayList)currentContext.Cache["Syllabus" + iSyllabus + "GalleryArrayList"];

 // Each pass renders one row. iDateID is simply the row index and is passed as the date argument
 // when items are displayed.
 for (iRow=iEndingDisplayIndex; iRow<iHalfDisplay;iRow++)
  {
   iEventID=(int)EventEventIDArrayList2[iRow];
   iDateID=iRow;
   iEventType=(int)EventTypeArrayList2[iRow];
   // The heading and text of the row. Text starting with "~~file~~" is not shown as is; the part
   // after the prefix is handed to the long-string readers below.
   sTitle1=ConvertHtmlHexCodesToChars((string)EventHeadingArrayList[iRow],false);
   iTrackingIndicated=(int)TrackingArrayList[iRow];
   iWeight=(int)WeightArrayList[iRow];
   iDeadline=(int)DeadlineArrayList[iRow];
   sText1=ConvertHtmlHexCodesToChars((string)TextArrayList[iRow],false); 
   iColumns=(int)ColumnsArrayList[iRow];
   iFormatting=(int)FormattingArrayList[iRow];
   iGalleryIndicated=(int)GalleryArrayList[iRow];
   // Title rows render as a pair of headings; every other type goes to the default branch, which
   // picks a content renderer by type.
   switch(iEventType)
    {
     case c.EVENT_CLASS_SESSION_TITLE:
     case c.EVENT_GENERIC_TITLE:
     case c.EVENT_META_TITLE:
     {
		  // The frame is an outer bordered table holding a grey inner table with the edit controls
		  // and row data, followed by a content table. The Conclude calls at the end of the case
		  // close them in reverse order.
		  BeginHtmlSizedTable(c.bCenteringDueToSidebar,1,0,iColCellPadding*4,0,sTitleWidth,"",responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
   	  BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
		  BeginHtmlSizedTable(c.bCenteringDueToSidebar,iColBorder,0,iColCellPadding,0,"100%","dddddd",responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
   	  BeginHtmlTableCell(responseBodyArrayList,2,1,null,null);
      // The edit controls are built from this row's event ID, type, text and heading.
      appendHtmlEditSyllabusControls(iEventID,iEventType,sText1,sTitle1,
                                     iSyllabus,sMyIPAddress,
                                     userHash,
                                     responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
   	  BeginHtmlTableCell(responseBodyArrayList,2,3,null,null);
      if (iEventType==c.EVENT_CLASS_SESSION_TITLE)
        { str2=sClassTitleIcon; strId2="ClassTitleIconAltText"; }
      else if (iEventType==c.EVENT_GENERIC_TITLE)
        { str2=sGenericTitleIcon; strId2="GenericTitleIconAltText"; }
      else if (iEventType==c.EVENT_META_TITLE)
        { str2=sGenericTitleIcon; strId2="GenericTitleIconAltText"; }
      str=
            "<img src=\"";
      // An icon already starting with "http" is used as given; any other path gets the web
      // directory URL in front.
      if ((str2!=null)&&(!str2.StartsWith("http")))
        { str=str+sSerfWebDirectoryURL; }
      str=str+str2+"\" width=18 height=19";
      str=AppendAltTextTag(str,strId2,userHash);
      str=str+">";
      // A configured icon of "" replaces the image tag with a non-breaking space. A null icon
      // is treated the same way.
      if ((str2==null)||(str2.CompareTo("")==0))
        { str="&nbsp"; }
      AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);

      // The row data line reads like "12 | Weight=0 | Deadline=0 | EventID=345", with the tracking
      // icon inserted before EventID when tracking is set.
      str="" + iRow + 
           " | Weight=" + iWeight +
           " | Deadline=" + iDeadline;
      if (iTrackingIndicated!=0)
       {
        str=str + " | <img src=\"";
        if ((sTrackingIcon!=null)&&(!sTrackingIcon.StartsWith("http")))
          { str=str+sSerfWebDirectoryURL; }
        str=str+sTrackingIcon+"\" width=18 height=19>";
        str=AppendAltTextTag(str,"TrackingIconAltText",userHash);
       }
      str=str + " | EventID=" + iEventID;
      AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList); 
      ConcludeHtmlTable(responseBodyArrayList,true);
      BeginHtmlSizedTable(c.bCenteringDueToSidebar,iColBorder,iColCellSpacing,iColCellPadding,0,"100%","",responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList,2,1,null,null);
      string strDisplayDate="";
      // Only class-session titles get a number and a calendar date. Generic and meta titles get
      // fixed labels in place of their text.
      if (iEventType==c.EVENT_CLASS_SESSION_TITLE)
        {
		// The count goes up before the label is built, so numbering starts at 1; the third
		// class-session title in the syllabus is labelled "Class 3" under default settings.
		iTitleNumber++;
		if (sClassTermSub!=null)
           {
            if (sClassTermSub.CompareTo("")!=0)
              {
               if (sClassTermSub.CompareTo("null")==0)
                 {
                  sText1=" ";
                 }
			     else
                 {               
                  sText1=sClassTermSub + " " + iTitleNumber;
                 }                 
              }
            else
              { sText1="Class " + iTitleNumber; }
           }
         else
           { sText1="Class " + iTitleNumber; }

         bool bFound=false;
         // A missing calendar type list skips the date search, and the label keeps no date.
         if (CalendarTypeArrayList==null) { bFound=true; }
         int iIndex=iLastCalendarDayFound;
         // The search moves past the last dated calendar entry and counts school-day entries until
         // the count equals this title's number. With school days at calendar rows 0, 2 and 3,
         // title 3 is dated from row 3.
         while (bFound==false)
          {
           iIndex++;
           // Running off the end of the calendar ends the search with no date for this title.
           if (iIndex>=CalendarTypeArrayList.Count)
             { bFound=true; }
           else
            {
             int iCalendarEventType=(int)CalendarTypeArrayList[iIndex];
             if (iCalendarEventType==c.CALENDAR_ENTRY_SCHOOLDAY)
              {
               iCalendarDayNumber++;
               if (iCalendarDayNumber==iTitleNumber)
                 {
                  bFound=true;

                  // Calendar times are stored as longs and formatted by SerfDateString. This index
                  // becomes the starting point for the next title's search.
                  long lTime=(long)CalendarTimeArrayList[iIndex];
                  strDisplayDate=SerfDateString(lTime,false,true);
                  iLastCalendarDayFound=iIndex;
                 }
              }
            }
          }
        }
       else if (iEventType==c.EVENT_GENERIC_TITLE) { sText1="Generic Title"; }
       else if (iEventType==c.EVENT_META_TITLE) { sText1="Preamble Title"; }
       // A found date is added to the label, giving "Class 3: " followed by the date string.
       if (strDisplayDate.Length>0)
        { sText1=sText1 + ": " + strDisplayDate; }
       // The row heading goes in the left cell and the numbered, dated label in the right one.
       AppendHtmlHeading(
          sTitle1,
          false,true,1,userHash,responseBodyArrayList);
       ConcludeHtmlTableCell(responseBodyArrayList);
       BeginHtmlTableCell(responseBodyArrayList,2,3,null,null);
       AppendHtmlHeading(
          sText1,false,false,1,userHash,responseBodyArrayList);
       ConcludeHtmlTableCell(responseBodyArrayList);
       ConcludeHtmlTableRow(responseBodyArrayList); 
       ConcludeHtmlTable(responseBodyArrayList,true);
       // These three Conclude calls close the outer frame opened at the top of the case.
       ConcludeHtmlTableCell(responseBodyArrayList);
       ConcludeHtmlTableRow(responseBodyArrayList); 
       ConcludeHtmlTable(responseBodyArrayList,true);
       AppendHtmlBreak(responseBodyArrayList);
      }
     break;

     default:
     {
      // Item rows use the same outer frame as titles but choose an icon and a content renderer by
      // type.
      BeginHtmlSizedTable(c.bCenteringDueToSidebar,1,0,iColCellPadding*4,0,sTitleWidth,"",responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
   	  BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
		  BeginHtmlSizedTable(c.bCenteringDueToSidebar,iColBorder,0,iColCellPadding,0,"100%","dddddd",responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
   	  BeginHtmlTableCell(responseBodyArrayList,2,1,null,null);
      appendHtmlEditSyllabusControls(iEventID,iEventType,sText1,sTitle1,
                                     iSyllabus,sMyIPAddress,
                                     userHash,
                                     responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
   	  BeginHtmlTableCell(responseBodyArrayList,2,3,null,null);
      if (iEventType==c.EVENT_CLASS_SESSION_ITEM)
        { str2=sClassItemIcon; strId2="ClassItemIconAltText"; }
      else if (iEventType==c.EVENT_GENERIC_ITEM)
        { str2=sGenericItemIcon; strId2="GenericItemIconAltText"; }
      else if (iEventType==c.EVENT_WEBFOLIO_ITEM)
        { str2=sWebfolioIcon; strId2="WebfolioIconAltText"; }
      else if (iEventType==c.EVENT_META_ITEM)
        { str2=sGenericItemIcon; strId2="GenericItemIconAltText"; }
      else if (iEventType==c.EVENT_OBSERVATIONAL_ITEM)
        { str2=sObservationalIcon; strId2="ObservationalIconAltText"; }
      else if (iEventType==c.EVENT_WEBQUERY_ITEM)
        { str2=sWebqueryIcon; strId2="WebqueryIconAltText"; }
      else if (iEventType==c.EVENT_FILE_ITEM)
        { str2=sFileIcon; strId2="FileIconAltText"; }
      else if (iEventType==c.EVENT_GRAPHIC_ITEM)
        { str2=sGraphicIcon; strId2="GraphicIconAltText"; }
      else if (iEventType==c.EVENT_MOVIE_ITEM)
        { str2=sMovieIcon; strId2="MovieIconAltText"; }
      else if (iEventType==c.EVENT_SOUND_ITEM)
        { str2=sSoundIcon; strId2="SoundIconAltText"; }
      else if (iEventType==c.EVENT_WEBSITE_ITEM)
        { str2=sWebSiteIcon; strId2="WebSiteIconAltText"; }
      else if (iEventType==c.ITEM_INCLUDE_FILE)
        { str2=sIncludeFileIcon; strId2="IncludeFileIconAltText"; }
      else if (iEventType==c.EVENT_TRUE_FALSE_ITEM)
        { str2=sTrueFalseIcon; strId2="TrueFalseIconAltText"; }
      else if (iEventType==c.EVENT_MULTIPLE_CHOICE_ITEM)
        { str2=sMultipleChoiceIcon; strId2="MultipleChoiceIconAltText"; }
      else if (iEventType==c.EVENT_FILL_IN_ITEM)
        { str2=sFillInIcon; strId2="FillInIconAltText"; }
      else if (iEventType==c.EVENT_SHORT_ANSWER_ITEM)
        { str2=sShortAnswerIcon; strId2="ShortAnswerIconAltText"; }
      else if (iEventType==c.EVENT_SLIDER_ITEM)
        { str2=sSliderIcon; strId2="SliderIconAltText"; }
      else if (iEventType==c.EVENT_EXPOSITORY_ITEM)
        { str2=sExpositoryIcon; strId2="ExpositoryIconAltText"; }
      else if (iEventType==c.EVENT_EXAM_ITEM)
        { str2=sExamIcon; strId2="ExamIconAltText"; }
      else if (iEventType==c.EVENT_STRAND_ITEM)
        { str2=sStrandIcon; strId2="StrandIconAltText"; }
      else if (iEventType==c.EVENT_IMAGEMAP_ITEM)
        { str2=sImageMapIcon; strId2="ImageMapIconAltText"; }
      else if (iEventType==c.EVENT_CONTROLPANEL_ITEM)
        { str2=sControlPanelIcon; strId2="ControlPanelIconAltText"; }
      else if (iEventType==c.EVENT_MENUBAR_ITEM)
        { str2=sMenuBarIcon; strId2="MenuBarIconAltText"; }
      else if (iEventType==c.EVENT_BANNER_ITEM)
        { str2=sBannerIcon; strId2="BannerIconAltText"; }
      else if (iEventType==c.EVENT_TRAILER_ITEM)
        { str2=sTrailerIcon; strId2="TrailerIconAltText"; }
      else if (iEventType==c.ITEM_LEFT_SIDEBAR)
        { str2=sLeftSidebarIcon; strId2="LeftSidebarIconAltText"; }
      else if (iEventType==c.ITEM_RIGHT_SIDEBAR)
        { str2=sRightSidebarIcon; strId2="RightSidebarIconAltText"; }
      else if (iEventType==c.ITEM_LOGON_FORM)
        { str2=sLogonFormIcon; strId2="LogonFormIconAltText"; }
      else if (iEventType==c.ITEM_LOGOUT_FORM)
        { str2=sLogoutFormIcon; strId2="LogoutFormIconAltText"; }
      else if (iEventType==c.EVENT_SURVEY_ITEM)
        { str2=sSurveyIcon; strId2="SurveyIconAltText"; }
      else if (iEventType==c.EVENT_DIAGNOSTIC_ITEM)
        { str2=sDiagnosticIcon; strId2="DiagnosticIconAltText"; }
      else if (iEventType==c.EVENT_CUSTOM_TABLE_ITEM)
        { str2=sCustomTableIcon; strId2="CustomTableIconAltText"; }
      else if (iEventType==c.EVENT_EXTERN_SCORED_OBJECT_ITEM)
        { str2=sExternallyScoredObjectIcon;
          strId2="ExternallyScoredObjectIconAltText"; }
      else if (iEventType==c.EVENT_UNGDD_EXTERN_PROCESS_ITEM)
        { str2=sUngradedExternalProcessIcon;
          strId2="UngradedExternalProcessIconAltText"; }
      else if (iEventType==c.EVENT_TICKET_OFFICE_ITEM)
        { str2=sTicketOfficeIcon;
          strId2="TicketOfficeIconAltText"; }
      else if (iEventType==c.ITEM_DATABASE_VIEWER)
        { str2=sDatabaseViewerIcon; strId2="DatabaseViewerIconAltText"; }
      else if (iEventType==c.ITEM_SEARCH_FORM)
        { str2=sSearchFormIcon; strId2="SearchFormIconAltText"; }
      str=
            "<img src=\"";
      if ((str2!=null)&&(!str2.StartsWith("http")))
        { str=str+sSerfWebDirectoryURL; }   
      str=str+str2+"\" width=18 height=19";
      str=AppendAltTextTag(str,strId2,userHash);
      str=str+">";
      // Here only a null icon path suppresses the img tag; an empty path still produces one.
      if (str2!=null)  
        { AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList); }    
      str="" + iRow + 
           " | Weight=" + iWeight +
           " | Deadline=" + iDeadline;
      if (iTrackingIndicated!=0)
       {
        str=str + " | <img src=\"";
        if ((sTrackingIcon!=null)&&(!sTrackingIcon.StartsWith("http")))
          { str=str+sSerfWebDirectoryURL; }
        str=str+sTrackingIcon+"\" width=18 height=19>";
       }
      str=str + " | EventID=" + iEventID;
      AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList); 
      ConcludeHtmlTable(responseBodyArrayList,true);

      // Types in this list are rendered by Item.HtmlDisplayItem in syllabus-edit mode.
      if ((iEventType==c.EVENT_TRUE_FALSE_ITEM)||
          (iEventType==c.EVENT_MULTIPLE_CHOICE_ITEM)||
          (iEventType==c.EVENT_FILL_IN_ITEM)||
          (iEventType==c.EVENT_SHORT_ANSWER_ITEM)||
          (iEventType==c.EVENT_SLIDER_ITEM)||
          (iEventType==c.EVENT_EXPOSITORY_ITEM)||
          (iEventType==c.EVENT_IMAGEMAP_ITEM)||
          (iEventType==c.EVENT_CONTROLPANEL_ITEM)||
          (iEventType==c.EVENT_MENUBAR_ITEM)||
          (iEventType==c.EVENT_BANNER_ITEM)||
          (iEventType==c.EVENT_TRAILER_ITEM)||
          (iEventType==c.ITEM_LEFT_SIDEBAR)||
          (iEventType==c.ITEM_RIGHT_SIDEBAR)||
          (iEventType==c.ITEM_LOGON_FORM)||
          (iEventType==c.ITEM_LOGOUT_FORM)||
          (iEventType==c.EVENT_CUSTOM_TABLE_ITEM)||
          (iEventType==c.EVENT_EXTERN_SCORED_OBJECT_ITEM)||
          (iEventType==c.EVENT_UNGDD_EXTERN_PROCESS_ITEM)||
          (iEventType==c.EVENT_TICKET_OFFICE_ITEM)||
          (iEventType==c.ITEM_SEARCH_FORM)||
          (iEventType==c.ITEM_DATABASE_VIEWER))
        {
         // Layout-type items and rows with two or more columns get no cell margins; the rest use
         // the configured padding.
         if ((iEventType==c.EVENT_CONTROLPANEL_ITEM)||
             (iEventType==c.EVENT_MENUBAR_ITEM)||
             (iEventType==c.EVENT_BANNER_ITEM)||
             (iEventType==c.EVENT_TRAILER_ITEM)||
             (iEventType==c.ITEM_LEFT_SIDEBAR)||
             (iEventType==c.ITEM_RIGHT_SIDEBAR)||
             (iEventType==c.EVENT_CUSTOM_TABLE_ITEM))
           { iMargins=0; }
         else if (iColumns>=2) { iMargins=0; }
         else { iMargins=iColCellPadding; }
	      BeginHtmlSizedTable(c.bCenteringDueToSidebar,iColBorder,iColCellSpacing,iMargins,0,"100%","",responseBodyArrayList);
         BeginHtmlTableRow(responseBodyArrayList);
         // The 20% left title cell appears only for non-layout items laid out in fewer than two
         // columns. For the others the item fills the row.
         if ((iEventType!=c.EVENT_CONTROLPANEL_ITEM)&&
             (iEventType!=c.EVENT_MENUBAR_ITEM)&&
             (iEventType!=c.EVENT_BANNER_ITEM)&&
             (iEventType!=c.EVENT_TRAILER_ITEM)&&
             (iEventType!=c.ITEM_LEFT_SIDEBAR)&&
             (iEventType!=c.ITEM_RIGHT_SIDEBAR)&&
             (iEventType!=c.EVENT_CUSTOM_TABLE_ITEM)&&
             (iColumns<2))
          {
           BeginHtmlTableCell(responseBodyArrayList,2,3,"\"20%\"",sCol1BG);
           // The left cell's title comes from the row text through GetItemTitle, not from the row
           // heading.
           str=GetItemTitle(sText1,userHash,responseBodyArrayList);
           AppendHtmlText("",
                          c.COL1TEXTCOLOR,
                          userHash,
                          str,
                          false,
                          responseBodyArrayList);
           ConcludeHtmlTableCell(responseBodyArrayList);
          }
         Item myItem=new Item();
         str=""+iEventID;
         string strSyllabus=""+iSyllabus;
         BeginHtmlTableCell(responseBodyArrayList,2,
                            2,"",null);
         string strD="" + iDateID;
         // The item receives its event ID, syllabus number and row index as strings, plus the
         // column count.
         myItem.HtmlDisplayItem(sText1,c.DISPLAYforSYLLABUS_EDIT,
                                0,iColumns,str,sText1,
                                strSyllabus,strD,
                                "","","","",userHash,responseBodyArrayList);
         ConcludeHtmlTableCell(responseBodyArrayList);
         ConcludeHtmlTableRow(responseBodyArrayList);
         ConcludeHtmlTable(responseBodyArrayList,true);
        }
      else if ((iEventType==c.EVENT_EXAM_ITEM)||
          (iEventType==c.EVENT_STRAND_ITEM)||
          (iEventType==c.EVENT_SURVEY_ITEM)||(iEventType==c.EVENT_DIAGNOSTIC_ITEM))
        {
         // Exam, strand, survey and diagnostic rows show a title looked up from the row heading.
         // This reuses sTitle, which no longer holds the syllabus title after this point.
         sTitle=GetModuleTitle(sTitle1,userHash,responseBodyArrayList);
         // Two or more columns drop both the cell margins and the left title cell, as for the item
         // types above.
         if (iColumns>=2) { iMargins=0; }
         else { iMargins=iColCellPadding; }
			BeginHtmlSizedTable(c.bCenteringDueToSidebar,iColBorder,iColCellSpacing,iMargins,0,"100%","",responseBodyArrayList);
         BeginHtmlTableRow(responseBodyArrayList);
         if (iColumns<2)
          {
           BeginHtmlTableCell(responseBodyArrayList,2,3,"\"20%\"",sCol1BG);
         if ((iEventType==c.EVENT_EXAM_ITEM)||
             (iEventType==c.EVENT_STRAND_ITEM)||
             (iEventType==c.EVENT_SURVEY_ITEM)||
             (iEventType==c.EVENT_DIAGNOSTIC_ITEM))
          { str=ConvertHtmlHexCodesToChars(sTitle,false);
            AppendHtmlText("",
                           c.COL1TEXTCOLOR,
                           userHash,
                           str,
                           false,
                           responseBodyArrayList); }
           ConcludeHtmlTableCell(responseBodyArrayList);
          }
         BeginHtmlTableCell(responseBodyArrayList,2,0,null,sCol2BG);
         // Each of the four module kinds renders its text the same way, then adds a preview link
         // for that kind.
         if (iEventType==c.EVENT_EXAM_ITEM)
          {
           str="";
           // Text starting with "~~file~~" is read from stored segments using what follows those
           // eight characters. Other non-empty text has its special codes replaced, and empty text
           // stays empty.
           if (sText1.StartsWith("~~file~~"))
             { str=GetSegmentsFromLongStringIntoString(
                       sText1.Substring(8),true,userHash,responseBodyArrayList); }
           else if (sText1.CompareTo("")!=0)
             { str=ReplaceSerfSpecialCodesInText(
                       sText1,userHash,responseBodyArrayList); }
           // Formatting 2 rewraps the text to at most 68 characters per line and encloses it in
           // pre, so the line breaks survive in the browser.
           if (iFormatting==1) { str=FormatAsciiForHtmlAppearance(str,true,true); }
           else if (iFormatting==2) 
             { str=ReformatStringSoLongestLineIsLimitedInLength(
                      68,str,false,
                      userHash,responseBodyArrayList); 
               str="<pre>" + str + "</pre>"; }
           AppendHtmlText("",c.COL2TEXTCOLOR,userHash,str,false,responseBodyArrayList);
           // The preview command puts the launch-mode constant, the row heading, the event ID and
           // the syllabus number after the command word, separated by dots.
           str="Since you are an instructor, you may <a href=\"http://"
                   + sMyIPAddress + "/Default.aspx?takeExam"
                   + c.MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS + "." 
                   + sTitle1 + "." 
                   + iEventID + "." 
                   + iSyllabus + "\">preview this exam</a> whenever you want.";
           AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
          }
         // A strand row follows the same read and format steps, with a beginStrand preview link.
         if (iEventType==c.EVENT_STRAND_ITEM)
          {
           str="";
           if (sText1.StartsWith("~~file~~"))
             { str=GetSegmentsFromLongStringIntoString(
                       sText1.Substring(8),true,userHash,
                       responseBodyArrayList); }
           else if (sText1.CompareTo("")!=0)
             { str=ReplaceSerfSpecialCodesInText(
                       sText1,userHash,responseBodyArrayList); }
           if (iFormatting==1) { str=FormatAsciiForHtmlAppearance(str,true,true); }
           else if (iFormatting==2) 
             { str=ReformatStringSoLongestLineIsLimitedInLength(
                      68,str,false,
                      userHash,responseBodyArrayList); 
               str="<pre>" + str + "</pre>"; } 
           AppendHtmlText("",c.COL2TEXTCOLOR,userHash,str,false,responseBodyArrayList);
           str="Since you are an instructor, you may <a href=\"http://"
                   + sMyIPAddress + "/Default.aspx?beginStrand" 
                   + c.MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS + "." 
                   + sTitle1 + "." 
                   + iEventID + "." 
                   + iSyllabus + "\">preview this strand</a> whenever you want.";
           AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
          }
         // A survey row follows the same read and format steps, with a takeSurvey preview link.
         if (iEventType==c.EVENT_SURVEY_ITEM)
          {
           str="";
           if (sText1.StartsWith("~~file~~"))
             { str=GetSegmentsFromLongStringIntoString(sText1.Substring(8),true,
                    userHash,responseBodyArrayList); }
           else if (sText1.CompareTo("")!=0)
             { str=ReplaceSerfSpecialCodesInText(
                       sText1,userHash,responseBodyArrayList); }
           if (iFormatting==1) { str=FormatAsciiForHtmlAppearance(str,true,true); }
           else if (iFormatting==2) 
             { str=ReformatStringSoLongestLineIsLimitedInLength(
                      68,str,false,
                      userHash,responseBodyArrayList);
               str="<pre>" + str + "</pre>"; }
           AppendHtmlText("",c.COL2TEXTCOLOR,userHash,str,false,responseBodyArrayList);
           str="Since you are an instructor, you may <a href=\"http://"
                   + sMyIPAddress + "/Default.aspx?takeSurvey" 
                   + c.MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS + "." 
                   + sTitle1 + "." 
                   + iEventID + "."
                   + iSyllabus + "\">preview this survey</a> whenever you want.";
           AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
          }
         // A diagnostic row follows the same read and format steps, with a beginDiagnostic preview
         // link.
         if (iEventType==c.EVENT_DIAGNOSTIC_ITEM)
          {
           str="";
           if (sText1.StartsWith("~~file~~"))
             { str=GetSegmentsFromLongStringIntoString(sText1.Substring(8),true,
                    userHash,responseBodyArrayList); }
           else if (sText1.CompareTo("")!=0)
             { str=ReplaceSerfSpecialCodesInText(
                       sText1,userHash,responseBodyArrayList); }
           if (iFormatting==1) { str=FormatAsciiForHtmlAppearance(str,true,true); }
           else if (iFormatting==2) 
             { str=ReformatStringSoLongestLineIsLimitedInLength(
                      68,str,false,
                      userHash,responseBodyArrayList);
               str="<pre>" + str + "</pre>"; }
           AppendHtmlText("",c.COL2TEXTCOLOR,userHash,str,false,responseBodyArrayList);
           str="Since you are an instructor, you may <a href=\"http://"
                   + sMyIPAddress + "/Default.aspx?beginDiagnostic"
                   + c.MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS + "." 
                   + sTitle1 + "." 
                   + iEventID + "."
                   + iSyllabus + "\">preview this self-assessment</a> whenever you want.";
           AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
          }
         ConcludeHtmlTableCell(responseBodyArrayList);
         ConcludeHtmlTableRow(responseBodyArrayList);
         ConcludeHtmlTable(responseBodyArrayList,true);
        }
      else
        {
        // The remaining types show the raw row heading in the left cell, then branch on media,
        // include-file or plain-text content.
        if (iColumns>=2) { iMargins=0; }
        else { iMargins=iColCellPadding; }
			BeginHtmlSizedTable(c.bCenteringDueToSidebar,iColBorder,iColCellSpacing,iMargins,0,"100%","",responseBodyArrayList);
         BeginHtmlTableRow(responseBodyArrayList);
         if (iColumns<2)
          {
           BeginHtmlTableCell(responseBodyArrayList,2,3,"\"20%\"",sCol1BG);
           AppendHtmlText("",
                         c.COL1TEXTCOLOR,
                         userHash,
                         sTitle1,
                         false,
                         responseBodyArrayList);
           ConcludeHtmlTableCell(responseBodyArrayList);
          }
         BeginHtmlTableCell(responseBodyArrayList,2,0,null,sCol2BG);

         // Media rows get a nested table: the text in a 92% cell, with the icon cell beside it.
         if ((iEventType==c.EVENT_GRAPHIC_ITEM) ||
             (iEventType==c.EVENT_MOVIE_ITEM) ||
             (iEventType==c.EVENT_SOUND_ITEM) ||
             (iEventType==c.EVENT_WEBSITE_ITEM))
          {
			   BeginHtmlSizedTable(c.bCenteringDueToSidebar,0,0,2,0,"\"100%\"",""
                             ,responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,1,"\"92%\"",sCol2BG);
           // A "~~file~~" text is written straight from stored segments; other non-empty text has
           // its special codes replaced first.
           if (sText1.StartsWith("~~file~~"))
             { AppendHtmlLongString(sText1.Substring(8),
                                    true,c.COL2TEXTCOLOR,userHash,
                                    responseBodyArrayList); }
           else if (sText1.CompareTo("")!=0)
             {
           AppendHtmlText("",c.COL2TEXTCOLOR,userHash,
                    ReplaceSerfSpecialCodesInText(sText1,userHash,
                                                  responseBodyArrayList),
                    false,responseBodyArrayList);
             }
         if (iEventType==c.EVENT_GRAPHIC_ITEM)
           { str2=sGraphicIcon; strId2="AltText"; }
         if (iEventType==c.EVENT_MOVIE_ITEM)
           { str2=sMovieIcon; str2=sGraphicIcon; strId2="AltText"; }
         if (iEventType==c.EVENT_SOUND_ITEM)
           { str2=sSoundIcon; str2=sGraphicIcon; strId2="AltText"; }
         if (iEventType==c.EVENT_WEBSITE_ITEM)
           { str2=sWebSiteIcon; str2=sGraphicIcon; strId2="AltText"; }
            // The icon cell follows the text cell in the nested table. Unlike the row icon, this
            // img tag carries no width or height.
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",sCol2BG);
            str=
            "<img src=\"";
            if ((str2!=null)&&(!str2.StartsWith("http")))
              { str=str+sSerfWebDirectoryURL; }
            str=str+str2+"\"";
            str=AppendAltTextTag(str,strId2,userHash);
            str=str+">";
            AppendHtmlText("",c.COL2TEXTCOLOR,userHash,str,false,responseBodyArrayList);
         ConcludeHtmlTableCell(responseBodyArrayList);
         ConcludeHtmlTableRow(responseBodyArrayList);
         ConcludeHtmlTable(responseBodyArrayList,true);
         }
        else if (iEventType==c.ITEM_INCLUDE_FILE)
         {
          // Include-file rows hand their text to OutputIncludeFile. Stored segments are read with
          // the second argument false here, where the other branches pass true.
          str=sText1;
		    if (sText1.StartsWith("~~file~~"))
             { str=GetSegmentsFromLongStringIntoString(
                       sText1.Substring(8),false,userHash,responseBodyArrayList); }
          OutputIncludeFile(str,userHash,responseBodyArrayList);
         }
        else
         {
          // Plain-text rows go through the same read and format steps as module rows, without a
          // preview link.
          str="";
          if (sText1.StartsWith("~~file~~"))
            { str=GetSegmentsFromLongStringIntoString(
                      sText1.Substring(8),true,userHash,responseBodyArrayList);  }
          else if (sText1.CompareTo("")!=0)
            { str=ReplaceSerfSpecialCodesInText(
                      sText1,userHash,responseBodyArrayList); }
          if (iFormatting==1) { str=FormatAsciiForHtmlAppearance(str,true,true); }
          else if (iFormatting==2) 
            { str=ReformatStringSoLongestLineIsLimitedInLength(
                      68,str,false,
                      userHash,responseBodyArrayList);
              str="<pre>" + str + "</pre>"; }
         AppendHtmlText("",c.COL2TEXTCOLOR,userHash,str,false,responseBodyArrayList);
         }
         ConcludeHtmlTableCell(responseBodyArrayList);
         ConcludeHtmlTableRow(responseBodyArrayList);
         ConcludeHtmlTable(responseBodyArrayList,true);
        }
      // These calls close the outer frame opened at the top of the default branch.
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList); 
      ConcludeHtmlTable(responseBodyArrayList,true);
      AppendHtmlBreak(responseBodyArrayList);
     }
     break;
    }
   // Sidebar rows also change the page layout. Their Weight value decides what happens to the
   // default sidebar (1 suppress, 2 place below, 3 place above, anything else no change), and the
   // row text is added to the sidebar list.
   if (iEventType==c.ITEM_LEFT_SIDEBAR)
     { 
      if (iWeight==1)
        { SuppressDefaultLeftSidebar(userHash); }
      else if (iWeight==2)
        { PositionDefaultLeftSidebarBelow(userHash); }
      else if (iWeight==3)
        { PositionDefaultLeftSidebarAbove(userHash); }
      AddLeftSidebarToLeftSidebarArrayList(sText1,userHash);
     }
   else if (iEventType==c.ITEM_RIGHT_SIDEBAR)
     {
      if (iWeight==1) { SuppressDefaultRightSidebar(userHash); }
      else if (iWeight==2) { PositionDefaultRightSidebarBelow(userHash); }
      else if (iWeight==3) { PositionDefaultRightSidebarAbove(userHash); }
      AddRightSidebarToRightSidebarArrayList(sText1,userHash);
     }
   } 

 // When rows remain past the window, skip-ahead links are shown; otherwise the end-of-syllabus
 // controls are.
 if (iHalfDisplay<iNumberOfEvents)
  {
  BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
   AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
     "Skip ahead",false,responseBodyArrayList);
   iJumpCounter=iHalfDisplay;
   iPassCounter=0;
   // The counter starts at the window end and moves up ten per pass while it is below the count
   // minus ten. Link targets are offsets from the window start, and the first pass writes nothing
   // because its offset is 0. With start 0 and 100 rows, links go to rows 10 through 60.
   while (iJumpCounter<(iNumberOfEvents-iRowJump))
    {
     iJumpCounter=iJumpCounter+iRowJump;
     // The 110 limit caps the forward links at an offset of 100 rows.
     if ((iPassCounter*iRowJump>0)&&(iPassCounter*iRowJump<110))
       {
        str=" <a href=\"http://" + sMyIPAddress + 
            "/Default.aspx?EditSyllabus:" +
            (iEndingDisplayIndex+iPassCounter*iRowJump) + "\"> "
              + (iPassCounter*iRowJump) + "</a> |";
        AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);
       }
     iPassCounter++;
    }
   // The end link starts the window ten rows before the end, at row 90 of 100. This branch runs
   // only when the count is more than twenty, so the target is never negative.
   str=" to the <a href=\"http://" + sMyIPAddress + 
          "/Default.aspx?EditSyllabus:" +
          (iNumberOfEvents-iRowJump) + "\">end</a>";
   AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,false,responseBodyArrayList);

   str="<a href=\"http://" + sMyIPAddress + 
       "/Default.aspx?BriefEditIndex\">Brief Index</a> | ";
   str=str+"<a href=\"http://" + sMyIPAddress + 
       "/Default.aspx?DetailedEditIndex\">Detailed Index</a> | ";
   str=str+"<a href=\"http://" + sMyIPAddress + 
       "/Default.aspx?AuthorModuleMenu\">Modules</a>";
   if (c.bActivateTranslations==true)
     {
	    str=str+" | <a href=\"http://" + sMyIPAddress + 
           "/Default.aspx?AuthorTranslationMenu\">Translations</a>";
     }
   AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,str,true,responseBodyArrayList);

   ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
   AppendHtmlBreak(responseBodyArrayList);
  }
 else
  {  
         // At the end of the syllabus, a frame with edit controls tied to no row is shown, built
         // with -1 for event ID, type and syllabus and with empty text and heading.
         BeginHtmlSizedTable(c.bCenteringDueToSidebar,1,0,iColCellPadding*4,0,sTitleWidth,"",responseBodyArrayList);
         BeginHtmlTableRow(responseBodyArrayList);
   	  BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
		  BeginHtmlSizedTable(c.bCenteringDueToSidebar,iColBorder,0,iColCellPadding,0,"100%","dddddd",responseBodyArrayList);
         BeginHtmlTableRow(responseBodyArrayList);
   	  BeginHtmlTableCell(responseBodyArrayList,2,1,null,null);
         appendHtmlEditSyllabusControls(-1,-1,"","",
                                        -1,sMyIPAddress,userHash,
                                        responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
         ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList,true);
         ConcludeHtmlTableCell(responseBodyArrayList);
         ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList,true);
  }

  // A spacer and the options block for the user's type and level finish the page.
  AppendHtmlTransparentSpacer(7,userHash,responseBodyArrayList);
 AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
}
}
}
