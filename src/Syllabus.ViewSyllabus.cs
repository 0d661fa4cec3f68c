using System;
using System.Collections;
using System.Web; //needed for Cache

namespace Serf {

public partial class Syllabus : Utility {


   //==============================
   //PUBLIC MAIN SUBLIME FUNCTIONS 
   //==============================

   //==============================
   /// <summary>
   /// *the user selects a course or terminology
   ///  The user is on the Menu Bar or a screen within a course.  The user
   ///  has chosen to see the list of all the terms the syllabus has been
   ///  tagged with or a particular event that a term is connected to.  The
   ///  user may have asked to view the syllabus for a particular class (date).
   ///  The user may have asked to see the list of events that include a specific
   ///  term (substitution code) in their text.  This function allows the student
   ///  to review this material in several ways.  Terms effectively divide a
   ///  syllabus up into topics.
   /// </summary>
   public void viewSyllabus (int iViewMode, int iViewParm,
                             ArrayList valueArrayList,
                             Hashtable userHash, ArrayList responseBodyArrayList)
   {
      // Draws the syllabus in one of several views chosen by iViewMode. Modes 1 and 5 get the
      // course syllabus label, 0 and 2 the current class label, 3 and 8 the categories index, 4
      // and 9 the events index, 6 the preamble and 7 search results. Index modes 8 and 9 link to
      // the syllabus editor instead of event pages. iViewParm is the syllabus position to focus on
      // in mode 5; in mode 2 a zero asks for the class that is current by the calendar.
      // valueArrayList holds the search values and is read only in mode 7. HTML goes into
      // responseBodyArrayList. userHash is read for settings and also written: the first shown
      // event, the page furniture queues and EventID.
      HttpContext context = (HttpContext)userHash["HttpContext"];  //more convenient to say "context"

      // The session hash must already hold boxed ints under Syllabus, ID, Course, Calendar and
      // Level. A missing key gives null, and unboxing null throws NullReferenceException; there is
      // no default.
      int iSyllabusID = (int)userHash["Syllabus"];
      int iUserID = (int)userHash["ID"];
      int iClassID = (int)userHash["Course"];

      // A syllabus ID of zero means no syllabus is attached. The method returns before any cache
      // read, because every cache key below is built from this ID.
      if (iSyllabusID == 0)
      {
         // We are not connected to a syllabus -- display a friendly
         // message to this effect.
         DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
         return;
      }

      // Created up front because it serves both the resume notice just below and the per-module
      // status checks inside the item loop.
      Exam exam = new Exam();

      //--------------------------------------------------------
      //check for a module that the user may be broken out (of
      //--------------------------------------------------------
      int iModuleID;
      int iModuleType;
      int iModulePhase;
      // -1 means no module is in progress. Only a ModuleID present in the session changes it.
      iModuleID = -1;
      if (userHash.ContainsKey("ModuleID"))
      {
         iModuleID = (int)userHash["ModuleID"];
      }
      iModulePhase = -1;
      if (userHash.ContainsKey("ModulePhase"))
      {
         iModulePhase = (int)userHash["ModulePhase"];
      }
      // A user who is still inside an exam module is sent back to the resume notice instead of the
      // syllabus. Other module types fall through, and the syllabus is drawn normally.
      if (iModuleID != -1)
      {
         iModuleType = GetModuleType(iModuleID.ToString(), userHash,
                                                           responseBodyArrayList);
         if (iModuleType == c.MODULE_TYPE_EXAM)
         {
            exam.displayResumeModuleMessage(1, userHash, responseBodyArrayList);
            return;
         }
      }

      int iCalendarID = (int)userHash["Calendar"];
      int iLevel = (int)userHash["Level"];

      int eventID = -1;
      int selection = -1;
      int eventType = -1;
      int tempnumleftcols = -1;
      int item = -1;
      int calendarType = -1;
      int moduleMode = 0;
      string eventHeading = null;
      string calendarTitle = null;
      string sqlStatement = null;
      int tracking = -1;
      int weight = -1;
      int deadline = -1;
      long classStart = -1;
      string eventText = null;
      int formatCode = -1;
      string calendarText = null;
      int calendarFormat = -1;
      string layout = null;
      string iconFile = null;
      string altTextKey = "";
      string buttonURL = null;
      string buttonIcon = null;
      string prefix = null;
      string convertedText = null;
      string grade = null;
      string comment = null;
      int itemarraylistcount = 0;
      int numberOfCalendarDates = 0;

      string serfTextDirectory = c.sSerfTextDirectory;

      ArrayList eventIDArrayList = null;
      // The syllabus is cached as parallel ArrayLists, all indexed by syllabus position and all
      // keyed "Syllabus<id>...". Only the event ID list is probed. When it is missing, the whole
      // set is reloaded, and the other lists below are cast without a null check. So they have to
      // be in the cache whenever the event ID list is.
      if (context.Cache[("Syllabus" + iSyllabusID + "EventEventIDArrayList")] !=
                                                                         null)
      {
         eventIDArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "EventEventIDArrayList")]);
      }
      else
      {
         // loadSyllabusIntoCache must leave EventEventIDArrayList in the cache. If it does not,
         // the cast below yields null and the Count read further down throws.
         loadSyllabusIntoCache(true, iSyllabusID, userHash, responseBodyArrayList);
         eventIDArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "EventEventIDArrayList")]);
      }
      // Every list from here on has the same length as eventIDArrayList. The main loop reads all
      // of them at the same index, so a shorter list throws ArgumentOutOfRangeException.
      ArrayList eventTypeArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "EventTypeArrayList")]);
      ArrayList eventHeadingArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "EventHeadingArrayList")]);
      ArrayList trackingArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "TrackingArrayList")]);
      ArrayList weightArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "WeightArrayList")]);
      ArrayList deadlineArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "DeadlineArrayList")]);
      ArrayList textArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "TextArrayList")]);
      ArrayList columnsArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "ColumnsArrayList")]);
      ArrayList formattingArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "FormattingArrayList")]);
      ArrayList galleryArrayList = (ArrayList)
                  (context.Cache[("Syllabus" + iSyllabusID +
                                                     "GalleryArrayList")]);

      ArrayList calendarTimeArrayList = null;
      ArrayList calendarDateIDArrayList = null;
      ArrayList calendarTypeArrayList = null;
      ArrayList calendarTitleArrayList = null;
      ArrayList calendarColumnsArrayList = null;
      ArrayList calendarFormattingArrayList = null;
      ArrayList calendarTextArrayList = null;

      // Unlike the syllabus, each of the seven calendar lists is probed on its own, so losing any
      // one of them reloads the whole calendar.
      if ((context.Cache[("Calendar" + iCalendarID + "CalendarTimeArrayList")]
                                                                  == null) ||
          (context.Cache[("Calendar" + iCalendarID +
                                        "CalendarDateIDArrayList")] == null) ||
          (context.Cache[("Calendar" + iCalendarID +
                                        "CalendarTypeArrayList")] == null) ||
          (context.Cache[("Calendar" + iCalendarID +
                                        "CalendarTitleArrayList")] == null) ||
          (context.Cache[("Calendar" + iCalendarID +
                                        "CalendarColumnsArrayList")] == null) ||
          (context.Cache[("Calendar" + iCalendarID +
                                        "CalendarFormattingArrayList")] == null) ||
          (context.Cache[("Calendar" + iCalendarID +
                                        "CalendarTextArrayList")] == null))
      {
         loadCalendarIntoCache(true, iCalendarID, userHash, responseBodyArrayList);
      }

      // The calendar lists are parallel and indexed by calendar entry. The search for the current
      // date below assumes the entries ascend by start time.
      calendarTimeArrayList = (ArrayList)
                  (context.Cache[("Calendar" + iCalendarID +
                                                     "CalendarTimeArrayList")]);
      calendarDateIDArrayList = (ArrayList)
                 (context.Cache[("Calendar" + iCalendarID +
                                                     "CalendarDateIDArrayList")]);
      calendarTypeArrayList = (ArrayList)
                  (context.Cache[("Calendar" + iCalendarID +
                                                     "CalendarTypeArrayList")]);
      calendarTitleArrayList = (ArrayList)
                  (context.Cache[("Calendar" + iCalendarID +
                                                     "CalendarTitleArrayList")]);
      calendarColumnsArrayList = (ArrayList)
                  (context.Cache[("Calendar" + iCalendarID +
                                                     "CalendarColumnsArrayList")]);
      calendarFormattingArrayList = (ArrayList)
                  (context.Cache[("Calendar" + iCalendarID +
                                                     "CalendarFormattingArrayList")]);
      calendarTextArrayList = (ArrayList)
                  (context.Cache[("Calendar" + iCalendarID +
                                                     "CalendarTextArrayList")]);

      // Zero here means an empty syllabus. That case ends the method right after the heading, so
      // the main loop always has at least position 0.
      itemarraylistcount = eventIDArrayList.Count;
      numberOfCalendarDates = calendarTimeArrayList.Count;

      // Total weight across the syllabus. It is the denominator of each item's percentage: an item
      // of weight 5 out of a total of 40 prints 12.5%.
      int termsInSyllabus = sumWeightsInArrayList(weightArrayList,
                                                  eventTypeArrayList);

      //==================================================
      //now get the table parameters for the syllabus itself
      //==================================================

      string colBorder = (string)userHash ["ColBorder"];
      // Column tables default to border 0, spacing 0 and padding 0. A null or empty setting keeps
      // the default. A non-numeric string makes Convert.ToInt32 throw FormatException.
      int iColBorder = 0;
      if (colBorder != null && colBorder.CompareTo("") != 0)
      {
        iColBorder = System.Convert.ToInt32(colBorder);
      }
      string colCellSpacing = (string)userHash ["ColCellSpacing"];
      int iColCellSpacing = 0;
      if (colCellSpacing != null && colCellSpacing.CompareTo("") != 0)
      {
        iColCellSpacing = System.Convert.ToInt32(colCellSpacing);
      }
      string colCellPadding = (string)userHash ["ColCellPadding"];
      int iColCellPadding = 0;
      if (colCellPadding != null && colCellPadding.CompareTo("") != 0)
      {
        iColCellPadding = System.Convert.ToInt32(colCellPadding);
      }

      // Status tables default to border 1, spacing 0 and padding 2, unlike the column tables
      // above. The same null, empty and FormatException rules apply.
      string statusBorder = (string)userHash ["StatusBorder"];
      int iStatusBorder = 1;
      if (statusBorder != null && statusBorder.CompareTo("") != 0)
      {
        iStatusBorder = System.Convert.ToInt32(statusBorder);
      }
      string statusCellSpacing = (string)userHash ["StatusCellSpacing"];
      int iStatusCellSpacing = 0;
      if (statusCellSpacing != null && statusCellSpacing.CompareTo("") != 0)
      {
        iStatusCellSpacing = System.Convert.ToInt32(statusCellSpacing);
      }
      string statusCellPadding = (string)userHash ["StatusCellPadding"];
      int iStatusCellPadding = 2;
      if (statusCellPadding != null && statusCellPadding.CompareTo("") != 0)
      {
        iStatusCellPadding = System.Convert.ToInt32(statusCellPadding);
      }
      string col1bg = (string)userHash ["Col1BG"];
      string col2bg = (string)userHash ["Col2BG"];

      string col1TextColor = (string)userHash ["Col1TextColor"];
      string col2TextColor = (string)userHash ["Col2TextColor"];
      string col1LinksColor = (string)userHash ["Col1LinksColor"];
      string col2LinksColor = (string)userHash ["Col2LinksColor"];
      string col1VisitedColor = (string)userHash ["Col1VisitedColor"];
      string col2VisitedColor = (string)userHash ["Col2VisitedColor"];

      // The underline flags are parsed with the same rules, so null or empty means 0.
      string col1UnderlineLinks = (string)userHash ["Col1UnderlineLinks"];
      int col1ul = 0;
      if (col1UnderlineLinks != null && col1UnderlineLinks.CompareTo("") != 0)
      {
        col1ul = System.Convert.ToInt32(col1UnderlineLinks);
      }
      string col2UnderlineLinks = (string)userHash ["Col2UnderlineLinks"];
      int col2ul = 0;
      if (col2UnderlineLinks != null && col2UnderlineLinks.CompareTo("") != 0)
      {
        col2ul = System.Convert.ToInt32(col2UnderlineLinks);
      }

      string trackingIcon = (string)userHash ["TrackingIcon"];
      string uncheckedBoxIcon = (string)userHash ["UncheckedBoxIcon"];
      string checkedBoxIcon = (string)userHash ["CheckedBoxIcon"];
      string weightIcon = (string)userHash ["WeightIcon"];
      string deadlineIcon = (string)userHash ["DeadlineIcon"];
      string galleryIcon = (string)userHash ["GalleryIcon"];
      string lateIcon = (string)userHash ["LateIcon"];
      string webfolioIcon = (string)userHash ["WebfolioIcon"];
      string webqueryIcon = (string)userHash ["WebqueryIcon"];
      string fileIcon = (string)userHash ["FileIcon"];
      string gradeIcon = (string)userHash ["GradeIcon"];
      string commentIcon = (string)userHash ["CommentIcon"];
      string observationalIcon = (string)userHash ["ObservationalIcon"];
      // Icon settings that do not begin with "http" are prefixed with this web directory when an
      // img tag is built. Values that do begin with "http" are used as given.
      string webdir = c.sSerfWebDirectoryURL;
      string GenericTitleIcon = (string)userHash ["GenericTitleIcon"];
      string ClassTitleIcon = (string)userHash ["ClassTitleIcon"];
      string GenericItemIcon = (string)userHash ["GenericItemIcon"];
      string ClassItemIcon = (string)userHash ["ClassItemIcon"];
      string GraphicIcon = (string)userHash ["GraphicIcon"];
      string MovieIcon = (string)userHash ["MovieIcon"];
      string SoundIcon = (string)userHash ["SoundIcon"];
      string WebSiteIcon = (string)userHash ["WebSiteIcon"];
      string IncludeFileIcon = (string)userHash ["IncludeFileIcon"];
      string TrueFalseIcon = (string)userHash ["TrueFalseIcon"];
      string MultipleChoiceIcon = (string)userHash ["MultipleChoiceIcon"];
      string FillInIcon = (string)userHash ["FillInIcon"];
      string ShortAnswerIcon = (string)userHash ["ShortAnswerIcon"];
      string SliderIcon = (string)userHash ["SliderIcon"];
      string ImageMapIcon = (string)userHash ["ImageMapIcon"];
      string controlPanelIcon = (string)userHash ["ControlPanelIcon"];
      string menuBarIcon = (string)userHash ["MenuBarIcon"];
      string SurveyIcon = (string)userHash ["SurveyIcon"];
      string DiagnosticIcon = (string)userHash ["DiagnosticIcon"];
      string ExpositoryIcon = (string)userHash ["ExpositoryIcon"];
      string ExamIcon = (string)userHash ["ExamIcon"];
      string StrandIcon = (string)userHash ["StrandIcon"];
      string HolidayIcon = (string)userHash ["HolidayIcon"];
      string ReminderIcon = (string)userHash ["ReminderIcon"];
      string VacationIcon = (string)userHash ["VacationIcon"];
      string AnnouncementIcon = (string)userHash ["AnnouncementIcon"];
      // ClassTermSub replaces the default class label. The literal string "null" blanks the label;
      // see the class heading code.
      string classTermSub = (string)userHash ["ClassTermSub"];

      bool noHeading = false;
      string needNoSyllabusHeading = (string)userHash ["NoSyllabusHeading"];
      // The comparison goes through ToLower, so any case of "yes" counts. The heading is dropped
      // only in modes 1, 2, 5 and 6; index and search views always keep theirs.
      if (needNoSyllabusHeading != null && needNoSyllabusHeading.ToLower().Equals("yes"))
      {
        if (iViewMode == 1 || iViewMode == 2 || iViewMode == 5 || iViewMode == 6)
        {
           noHeading = true;
        }
      }

      bool noClusterTitle = false;
      string needNoClusterTitle = (string)userHash ["NoClusterTitle"];
      // Honored only in modes 1, 2, 5 and 6, like the heading flag. It removes the per-block title
      // tables, but the block contents still render.
      if (needNoClusterTitle != null && needNoClusterTitle.ToLower().Equals("yes"))
      {
        if (iViewMode == 1 || iViewMode == 2 || iViewMode == 5 || iViewMode == 6)
        {
           noClusterTitle = true;
        }
      }

      bool noNavigationButtons = false;
      string needNoNavigationButtons = (string)userHash ["NoNavigationButtons"];
      // Unlike the two flags above, this one is taken in every mode. It only has an effect in
      // modes 0, 2, 5 and 6, where the back and next buttons are drawn.
      if (needNoNavigationButtons != null && needNoNavigationButtons.ToLower().Equals("yes"))
      {
        noNavigationButtons = true;
      }

      // Records fills these lists in parallel, one entry per event the student has a record for. A
      // single recordCounter indexes all of them together.
      ArrayList recordsEventIDArrayList = new ArrayList();
      ArrayList recordsTimeArrayList = new ArrayList();
      ArrayList recordsStatusArrayList = new ArrayList();
      ArrayList recordsGradeArrayList = new ArrayList();
      ArrayList recordsResponseFormatArrayList = new ArrayList();
      ArrayList recordsCommentFormatArrayList = new ArrayList();
      ArrayList recordsRevisionArrayList = new ArrayList();
      ArrayList recordsResponseArrayList = new ArrayList();
      ArrayList recordsCommentArrayList = new ArrayList();

      Records records = new Records();

      // Called before any HTML of the view is written. On failure the page gets only the feedback
      // message, with no heading.
      bool testRecord = records.
                  fillRecordsArrayListsForStudentWithMostRecentRecord
                                    (iUserID,
                                     iClassID,
                                     iSyllabusID,
                                     recordsEventIDArrayList,
                                     recordsTimeArrayList,
                                     recordsGradeArrayList,
                                     recordsStatusArrayList,
                                     recordsResponseFormatArrayList,
                                     recordsCommentFormatArrayList,
                                     recordsRevisionArrayList,
                                     recordsResponseArrayList,
                                     recordsCommentArrayList,
                                     responseBodyArrayList, userHash);

      if (testRecord == false)
      { //user ID does not exist in that class or some other reason
         AppendHtmlTotalFeedbackMessage
                     ("Syllabus Display Problem",
                      "Could not fill records ArrayLists.",
                      "Please report this problem to your Serf system staff.",
                      "This is not your fault.",
                      "", userHash, responseBodyArrayList);
         return; //---------------------- RETURN ----------------------  EARLY EXIT
      }

      // Per-item results, also parallel lists. They are searched by event ID plus a key: the
      // module ID for modules, the item text for questions.
      ArrayList itemEventIDArrayList = new ArrayList();
      ArrayList itemSyllabusIDArrayList = new ArrayList();
      ArrayList itemIdentifierArrayList = new ArrayList();
      ArrayList itemTypeArrayList = new ArrayList();
      ArrayList itemScoreArrayList = new ArrayList();
      ArrayList itemRetriesArrayList = new ArrayList();
      ArrayList itemWhenSubmittedArrayList = new ArrayList();
      ArrayList itemCommentArrayList = new ArrayList();

      testRecord = records.
                   fillSyllabusItemResultsArrayListsForStudent
                                    (iUserID, iClassID, iSyllabusID,
                                     itemEventIDArrayList,
                                     itemSyllabusIDArrayList,
                                     itemIdentifierArrayList,
                                     itemTypeArrayList,
                                     itemScoreArrayList,
                                     itemRetriesArrayList,
                                     itemWhenSubmittedArrayList,
                                     itemCommentArrayList,
                                     responseBodyArrayList, userHash);

      if (testRecord == false)
      { //user ID does not exist in that class or some other reason
         AppendHtmlTotalFeedbackMessage
                     ("Syllabus Display Problem",
                      "Could not fill item results ArrayLists.",
                      "Please report this problem to your Serf system staff.",
                      "This is not your fault.",
                      "", userHash, responseBodyArrayList);
         return; //---------------------- RETURN ----------------------  EARLY EXIT
      }

      bool finished = false;
      bool blockFinished = false;
      bool calendarSearchDone = false;
      bool calendarTailDone = false;
      bool hadClassDate = false;
      bool searchMatched = false;

      // Despite the comment, this number is used as a width. It becomes the quoted "400" width of
      // the index and search tables, and each index row receives it as well.
      int valueArrayListCount = 400; //how wide is each search result
      string issue = null;
      string classDateLabel = null;
      string dateString = null;
      string calendarLabel = null;
      // One clock reading serves the whole page. servertimems drives the search for today and the
      // late and early checks, and the same object supplies hour and minute for the exam time
      // window, so every check sees the same instant.
      JavaDate sdate = new JavaDate();
      long servertimems = sdate.getTime();

      string generalMessage = "";

      //------- HANDLE THE CASE WHERE THERE ARE NO CALENDAR DATES -------
      int relevantday = 0;
      int relevantindex = 0;

      bool foundthetoday = false;
      // With no calendar the view behaves as if class 1 is current. relevantindex is forced to 1
      // and the search below is skipped.
      if (numberOfCalendarDates ==  0)
      {
         relevantday =  1;
         relevantindex = relevantday;
         foundthetoday = true;
      }
      int thetype = -1;
      long thestart = -1;
      int passedNonClassDates = 0;
      // relevantindex ends as the number of calendar entries, class and non-class alike, that
      // start no later than now, which is also the index of the first future entry. Example:
      // entries starting on days 1, 3, 5 and 7 with today on day 4 give 2. If every entry is in
      // the past, it equals numberOfCalendarDates.
      while (foundthetoday == false)
      {
         thetype = (int)calendarTypeArrayList [relevantindex];
         thestart = (long)calendarTimeArrayList [relevantindex];
         // The test is strict, so an entry starting exactly now counts as past.
         if (servertimems < thestart)
         {
            foundthetoday = true;
         }
         else
         {
            relevantindex = relevantindex +  1;
         }

         //we don't have any future dates.
         if (relevantindex == numberOfCalendarDates)
         {
            foundthetoday = true;
         }
      }
      bool searchFlag;
      bool flag2;
      int searchIndex;
      // Mode 2 before the first calendar entry, or with no calendar at all. If the syllabus has
      // any type 7 entry, the request is switched to mode 6 so the preamble shows. Otherwise
      // relevantindex becomes 1 and the first class is treated as current.
      if (iViewMode == 2)
      {
         if (relevantindex ==  0 || numberOfCalendarDates ==  0)
         {
            searchFlag = false;
            if (eventTypeArrayList.Count > 0 )
            {
               flag2 = false;
               searchIndex = 0;
               // Linear scan for the first type 7 entry. It stops at the first hit or at the end,
               // and it is entered only when the list is not empty.
               while (flag2 == false)
               {
                  eventType = (int)eventTypeArrayList[searchIndex];
                  if (eventType == 7)
                  {
                     flag2 = true;
                     searchFlag = true;
                  }
                  else
                  {
                     searchIndex = searchIndex + 1;
                     if (searchIndex >= eventTypeArrayList.Count)
                     {
                        flag2 = true;
                     }
                  }
               }
            }
            // No type 7 entry exists, so fall back to class 1.
            if (searchFlag == false)
            {
               relevantindex = 1;
            }
            else
            {
               //force to top of syllabus
               iViewMode = 6;
            }
         }
      }

      // The mode is fixed by this point, so a request redirected from mode 2 gets the preamble
      // label. In each index pair (3/8 and 4/9) the second mode is the editing variant and shares
      // the label.
      if (iViewMode == 1)
      {
         layout = GetTranslatedOrDefaultText(c.TRANS_LabelCourseSyllabus,
                                                 userHash, responseBodyArrayList);
      }
      else if (iViewMode == 0 || iViewMode == 2)
      {
         layout = GetTranslatedOrDefaultText(c.TRANS_LabelCurrentClass,
                                                 userHash, responseBodyArrayList);
      }
      else if (iViewMode == 3 || iViewMode == 8)
      {
         layout = GetTranslatedOrDefaultText(c.TRANS_LabelCategoriesIndex,
                                              userHash, responseBodyArrayList);
      }
      else if (iViewMode == 4 || iViewMode == 9)
      {
         layout = GetTranslatedOrDefaultText(c.TRANS_LabelEventsIndex,
                                                   userHash, responseBodyArrayList);
      }
      else if (iViewMode == 5)
      {
         layout = GetTranslatedOrDefaultText(c.TRANS_LabelCourseSyllabus,
                                                   userHash, responseBodyArrayList);
      }
      else if (iViewMode == 6)
      {
         layout = GetTranslatedOrDefaultText(c.TRANS_LabelCoursePreamble,
                                                   userHash, responseBodyArrayList);
      }
      else if (iViewMode == 7)
      {
         layout = GetTranslatedOrDefaultText(c.TRANS_LabelSearchResults,
                                                   userHash, responseBodyArrayList);
      }
      //••HEADING••
      if (noHeading == false)
      {
        AppendHtmlHeading(layout, true, false, 2, userHash, responseBodyArrayList);
      }

      // Returns right after the heading with an empty-syllabus notice. From here on position 0 is
      // known to exist.
      if (itemarraylistcount == 0) //definitely nothing to see in a syllabus
      {
         finished = true;
         BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
         generalMessage = GetTranslatedOrDefaultText(c.TRANS_SyllabusNoEvents,
                                                   userHash, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                         generalMessage, true, responseBodyArrayList);
         ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
         return; //--------------------RETURN----------RETURN----------------RETURN
      }
      string formattype;
      // Index and search modes wrap the whole listing in one sized, single-cell table. The close
      // at the end uses the same mode and count test, so the two conditions must change together
      // or the table tags stop matching.
      if (iViewMode == 3 || iViewMode == 4 || iViewMode == 8 ||
          iViewMode == 9 || iViewMode == 7)
      {
         if (itemarraylistcount >  0 || iViewMode == 7)
         {
            formattype = "\"" + valueArrayListCount + "\"";
            BeginHtmlSizedTable(c.bCenteringDueToSidebar, 1, 0, iColCellPadding, 0,
                                          formattype, col2bg, responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 0, 0, formattype, null);
         }
      }

      //find the range of syllabus positions that belongs to the linked item
      int firstLinkedIndex = 0;
      int lastLinkedIndex = 0;
      // Mode 5 narrows the view to the block that contains position iViewParm. A block starts at a
      // type 2, 4 or 7 entry, or at position 0, which is treated as a type 7 block. It runs over
      // the member types that follow. The result is the range firstLinkedIndex..lastLinkedIndex,
      // and the render code hides every position outside it.
      if (iViewMode == 5)
      {
         bool linkSearchDone = false;
         bool foundParm = false;
         int blockStart = -1;
         int blockEnd = -1;
         int scanIndex = 0;
         int blockType = 0;
         // Example: types [7, 1, 2, 13, 14, 2, 13] with iViewParm 3 select the block that starts
         // at position 2, giving the range 2..4. Position 5 opens the next block and is not
         // included.
         while (!linkSearchDone)
         {
            thetype = (int)eventTypeArrayList[scanIndex];
            // Non-heading entries between blocks are stepped over one at a time. Position 0 is
            // always a block start, so leading content belongs to an implicit type 7 block.
            if (thetype != 2 && thetype != 4 && thetype != 7 && scanIndex != 0)
            {
               scanIndex++;
            }
            else
            {
               blockType = thetype;
               if (scanIndex == 0 && thetype != 2 && thetype != 4 && thetype != 7)
               {
                  // Leading content without a heading is handled as a type 7 block.
                  blockType = 7;
               }
               blockStart = scanIndex;
               if (scanIndex == iViewParm)
               {
                  foundParm = true;
               }
               // Move past the block's opening entry before its members are scanned.
               scanIndex++;
               if (scanIndex < itemarraylistcount)
               {
                  bool blockDone = false;
                  while (!blockDone)
                  {
                     thetype = (int)eventTypeArrayList[scanIndex];
                     bool belongsToBlock = false;
                     // blockType is always 2, 4 or 7 here, so membership depends only on the type
                     // being scanned.
                     if (blockType == 2 || blockType == 4 || blockType == 7)
                     {
                        if (thetype == 1 || thetype == 3 || thetype == 5 ||
                            thetype == 6 || thetype == 8 || thetype == 9 ||
                            (thetype >= 10 && thetype <= 33) ||
                            thetype == c.ITEM_INCLUDE_FILE ||
                            thetype == c.ITEM_LEFT_SIDEBAR ||
                            thetype == c.ITEM_RIGHT_SIDEBAR ||
                            thetype == c.ITEM_LOGON_FORM ||
                            thetype == c.ITEM_LOGOUT_FORM ||
                            thetype == c.ITEM_DATABASE_VIEWER ||
                            thetype == c.ITEM_SEARCH_FORM)
                        {
                           belongsToBlock = true;
                        }
                     }
                     if (belongsToBlock)
                     {
                        if (scanIndex == iViewParm)
                        {
                           foundParm = true;
                        }
                        // blockEnd only moves after the target has been seen. It therefore ends at
                        // the last member of the target's block, not at the target itself.
                        if (foundParm)
                        {
                           blockEnd = scanIndex;
                        }
                     }
                     else
                     {
                        // The non-member is not consumed, so the outer loop examines it as the
                        // possible start of the next block.
                        blockDone = true;
                     }
                     if (!blockDone)
                     {
                        scanIndex++;
                     }
                     if (scanIndex == itemarraylistcount)
                     {
                        blockDone = true;
                     }
                  }
               }
               // A block that did not contain the target is discarded, and the scan goes on with
               // the next one.
               if (!foundParm)
               {
                  blockStart = -1;
               }
               else
               {
                  linkSearchDone = true;
               }
            }
            if (scanIndex == itemarraylistcount)
            {
               linkSearchDone = true;
            }
         }
         firstLinkedIndex = blockStart;
         lastLinkedIndex = blockEnd;
         // A target block with no members (a bare heading) collapses the range to that one
         // position. If iViewParm is never found, both ends stay -1, every position falls outside
         // the range, and mode 5 draws no syllabus content.
         if (lastLinkedIndex == -1)
         {
            lastLinkedIndex = blockStart;
         }
      }

      // index is the single cursor over syllabus positions for the rest of the method. Each pass
      // of the main loop consumes one block and leaves index on the first position of the next
      // block.
      int index = 0;
      // calendarIndex only moves forward across the whole syllabus. Each class heading claims the
      // next class date, and every non-class entry passed on the way is counted in
      // passedNonClassDates.
      int calendarIndex = 0;
      int classDateIndex = 0;
      int classNumber = 0;
      int trackingIndex = -1;
      int trackingEventID = -1;
      bool nothingFound = true;
      bool show;
      // firstquest and secondquest are the first and last positions actually shown. They feed the
      // back and next buttons, the Users.event update and the EventID placed in userHash. -1 means
      // nothing has been shown.
      int firstquest = -1;
      int secondquest = -1;
      // Keeps the "more class dates than classes" advisory to one per page.
      bool made_too_many_dates_comment = false;
      long whenSubmitted = -1;
      long dueTime = 0;
      JavaDate classDate = null;
      JavaDate dueDate = null;
      int yearint = 0;
      int monthint = 0;
      int dateint = 0;
      int daysLate = 0;
      string itemKind = "";
      string itemIcon = "";
      Item displayItem = new Item();
      int cellPadding = 0;
      bool currentClassHeadingShown = false;
      bool late = false;
      bool early = false;
      bool outsideHours = false;
      long juststart = -1;
      long juststop = -1;
      int delayDays = 0;
      int aheadDays = 0;
      JavaDate openDate = null;
      JavaDate lateDate = null;
      JavaDate startDate = null;
      int startYear = 0;
      int startMonth = 0;
      int startDay = 0;
      long lateTime = 0;
      long openTime = 0;
      int moduleID = -1;
      // The section context decides where an ordinary type 1 entry goes. In topic or preamble
      // context it is handled with the headings; in class context it is handled as a class item.
      int contextClass = 1;
      int contextTopic = 2;
      int contextPreamble = 3;
      int sectionContext = contextTopic;
      // With sidebar centering the tables are fixed at 610 wide; otherwise they stretch to the
      // full width.
      string tableWidth = "610";
      if (!c.bCenteringDueToSidebar)
      {
         tableWidth = "100%";
      }

      // Each pass reads the type at index and handles either a heading-led block or a class-led
      // block, then leaves index past it. The loop ends when index reaches the end of the lists or
      // when an unrecognized type is met.
      while (!finished)
      {
         layout = "";
         // Read before the bounds tests below. This is in range only because finished is set
         // whenever index reaches the end.
         eventType = (int)eventTypeArrayList[index];
         // Types 3, 4, 6 and 7 always take this branch. Type 1 takes it only outside class
         // context, so a type 1 entry after a class heading is handled as a class item instead.
         if ((eventType == 4 || eventType == 3 ||
              (eventType == 1 && sectionContext == contextTopic) ||
              (eventType == 1 && sectionContext == contextPreamble) ||
              eventType == 7 || eventType == 6) &&
             index < itemarraylistcount)
         {
            //----- topic heading or preamble block -----
            if (eventType == 4)
            {
               // Only types 4 and 7 change the context. Types 3, 6 and 1 keep whatever the last
               // heading set.
               sectionContext = contextTopic;
            }
            else if (eventType == 7)
            {
               sectionContext = contextPreamble;
            }
            trackingIndex = -1;
            trackingEventID = -1;
            // Visibility is decided for the opening heading per mode. Items in the block inherit
            // it, except in modes 5 and 6, which recompute it per item.
            show = true;
            // Before the first calendar entry, the current-class view shows only preamble
            // material.
            if (iViewMode == 2 && relevantindex == 0)
            {
               if (eventType != 6 && eventType != 7 && eventType != 1 &&
                   sectionContext != contextPreamble)
               {
                  show = false;
               }
            }
            else if (iViewMode == 2 && iViewParm == 0)
            {
               // In the current-class view with no explicit target, topic headings stay hidden
               // unless currentClassHeadingShown is set. Preamble material is hidden once
               // relevantindex is past the first calendar entry.
               if (!currentClassHeadingShown)
               {
                  show = false;
               }
               if (relevantindex > 0 &&
                   (eventType == 6 || eventType == 7 ||
                    eventType == 1 && sectionContext == contextPreamble))
               {
                  show = false;
               }
            }
            else if (iViewMode == 1)
            {
               // The full syllabus shows everything; this branch only confirms the default.
               if (eventType == 6 || eventType == 7 ||
                   eventType == 1 && sectionContext == contextPreamble)
               {
                  show = true;
               }
            }
            else if (iViewMode == 3 || iViewMode == 4 || iViewMode == 8 ||
                     iViewMode == 9 || iViewMode == 7)
            {
               // Index and search modes never render blocks. Their headings become rows of the
               // listing instead.
               show = false;
            }
            else if (iViewMode == 5)
            {
               if (index < firstLinkedIndex || index > lastLinkedIndex)
               {
                  show = false;
               }
            }
            else if (iViewMode == 6 && eventType != 6 && eventType != 7 &&
                     eventType != 1 && sectionContext != contextPreamble)
            {
               // Mode 6 keeps only preamble material: type 6, 7 or 1 entries, or anything in
               // preamble context.
               show = false;
            }
            if (show)
            {
               // RecordFirstEventInUserHash runs once, for the first shown position; secondquest
               // keeps following the latest one. Example: shown positions 4 through 9 give
               // firstquest 4 and secondquest 9, and the buttons at the end link to 3 and 10.
               if (firstquest == -1)
               {
                  firstquest = RecordFirstEventInUserHash(index, userHash);
               }
               secondquest = index;
            }
            eventHeading = (string)eventHeadingArrayList[index];
            eventText = (string)textArrayList[index];
            formatCode = (int)formattingArrayList[index];
            // Saved because index may be advanced just below, and the index listings must link to
            // the heading's own position.
            int headingIndex = index;
            layout = eventHeading;
            // A heading with no text uses up its position here. A heading with text keeps index on
            // its own position, and the block loop below starts from there.
            if (eventText.CompareTo("") == 0)
            {
               index = index + 1;
            }
            if (show)
            {
               // Writes the "bookmark" anchor where the mode 5 target sits. The events index (mode
               // 4) appends "#bookmark" to its links, which names this anchor.
               if (iViewMode == 5 && iViewParm == index)
               {
                  AppendHtmlText("", c.NOCOLOR, userHash,
                        "<a name=\"bookmark\"></a>", false, responseBodyArrayList);
               }
               // NoClusterTitle removes only this title table. The block's items are still
               // rendered.
               if (!noClusterTitle)
               {
                  BeginHtmlSizedTable(c.bCenteringDueToSidebar, iColBorder,
                        iColCellSpacing, iColCellPadding, 0, tableWidth, "",
                                                        responseBodyArrayList);
                  BeginHtmlTableRow(responseBodyArrayList);
                  BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                  AppendHtmlHeading(layout, false, true, 1, userHash,
                                                        responseBodyArrayList);
                  ConcludeHtmlTableCell(responseBodyArrayList);
                  ConcludeHtmlTableRow(responseBodyArrayList);
                  ConcludeHtmlTable(responseBodyArrayList, true);
               }
            }
            else if (iViewMode == 3 || iViewMode == 4 || iViewMode == 8 ||
                     iViewMode == 9 || iViewMode == 7)
            {
               // In search mode 7, a heading is listed only when searchHeadingAndTextForValues
               // matches its heading or text. The other index modes list every heading. A heading
               // that is blank after trimming is never listed.
               searchMatched = true;
               if (iViewMode == 7)
               {
                  searchMatched = searchHeadingAndTextForValues(eventType,
                        eventHeading, eventText, valueArrayList, userHash,
                                                        responseBodyArrayList);
               }
               if (searchMatched && layout.Trim().Length > 0)
               {
                  nothingFound = false;
                  // Modes 3, 4 and 7 link to the event page, and modes 8 and 9 link to the editor,
                  // with the heading's position appended. StripHtml keeps markup out of the link
                  // text.
                  issue = "<a href=\"http://" + c.sMyIPAddress;
                  if (iViewMode == 3 || iViewMode == 4 || iViewMode == 7)
                  {
                     issue = issue + "/Default.aspx?Event";
                  }
                  else if (iViewMode == 8 || iViewMode == 9)
                  {
                     issue = issue + "/Default.aspx?EditSyllabus:";
                  }
                  issue = issue + headingIndex;
                  issue = issue + "\">" + StripHtml(layout) + "</a>";
                  appendSyllabusIndexTableRow
                        (userHash,
                           responseBodyArrayList, webdir,
                           GenericTitleIcon, "GenericTitleIconAltText", issue, col2bg,
                         valueArrayListCount);
               }
            }
            // firstInBlock lets the opening 4 or 7 pass the stop tests when index was not advanced
            // past it. After the first pass, any further 4 or 7 ends the block.
            bool firstInBlock = true;
            blockFinished = false;
            while (!blockFinished)
            {
               // Reaching the end of the lists ends both this block and the main loop.
               if (index == itemarraylistcount)
               {
                  blockFinished = true;
                  finished = true;
               }
               else
               {
                  item = (int)eventTypeArrayList[index];
                  // Any type outside this list ends the block and is left for the main loop. Type
                  // 2 is not in the list, so a class heading always closes a topic or preamble
                  // block.
                  if (item != 4 && item != 3 && item != 1 && item != 10 &&
                      item != 11 && item != 12 && item != 21 &&
                      item != c.ITEM_INCLUDE_FILE &&
                      item != 24 && item != 25 && item != 26 && item != 27 &&
                      item != c.ITEM_LEFT_SIDEBAR &&
                      item != c.ITEM_RIGHT_SIDEBAR &&
                      item != c.ITEM_DATABASE_VIEWER &&
                      item != c.ITEM_LOGON_FORM &&
                      item != c.ITEM_LOGOUT_FORM &&
                      item != c.ITEM_SEARCH_FORM &&
                      item != 30 && item != 6 && item != 7)
                  {
                     blockFinished = true;
                  }
                  else if ((item == 4 || item == 7) && !firstInBlock)
                  {
                     blockFinished = true;
                  }
                  else if (eventType == 7 && item == 4)
                  {
                     blockFinished = true;
                  }
                  else if (eventType == 4 && item == 4)
                  {
                     blockFinished = true;
                  }
                  else
                  {
                     eventHeading = (string)eventHeadingArrayList[index];
                     eventText = (string)textArrayList[index];
                     formatCode = (int)formattingArrayList[index];
                     // Modes 5 and 6 recompute visibility per item; other modes keep the heading's
                     // decision for the whole block. The mode 6 test looks at the block's opening
                     // type and the section context, so every item of a block gets the same
                     // result.
                     if (iViewMode == 5)
                     {
                        if (index < firstLinkedIndex || index > lastLinkedIndex)
                        {
                           show = false;
                        }
                        else
                        {
                           show = true;
                        }
                     }
                     else if (iViewMode == 6 && eventType != 6 && eventType != 7 &&
                              eventType != 1 && sectionContext != contextPreamble)
                     {
                        show = false;
                     }
                     if (show)
                     {
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                        tempnumleftcols = (int)columnsArrayList[index];
                        // Page furniture: control panel (24), menu bar (25), banner (26), trailer
                        // (27) and the two sidebars. Their text is queued in userHash for the page
                        // frame instead of being drawn here. Weight decides what happens to the
                        // default element: 1 suppresses it, 2 and 3 call its Below and Above
                        // positioning, and any other value leaves it alone.
                        if (item == 24 || item == 25 || item == 26 || item == 27 ||
                            item == c.ITEM_LEFT_SIDEBAR ||
                            item == c.ITEM_RIGHT_SIDEBAR ||
                            item == c.ITEM_DATABASE_VIEWER ||
                            item == c.ITEM_LOGON_FORM ||
                            item == c.ITEM_LOGOUT_FORM ||
                            item == c.ITEM_SEARCH_FORM || item == 30)
                        {
                           bool showPanelItem = true;
                           tempnumleftcols = (int)columnsArrayList[index];
                           weight = (int)weightArrayList[index];
                           if (item == 24)
                           {
                              if (weight == 1)
                              {
                                 SuppressDefaultControlPanel(userHash);
                              }
                              else if (weight == 2)
                              {
                                 PositionDefaultControlPanelBelow(userHash);
                              }
                              else if (weight == 3)
                              {
                                 PositionDefaultControlPanelAbove(userHash);
                              }
                              AddPanelToControlPanelArrayList(eventText, userHash);
                              showPanelItem = false;
                           }
                           else if (item == 25)
                           {
                              if (weight == 1)
                              {
                                 SuppressDefaultMenuBar(userHash);
                              }
                              else if (weight == 2)
                              {
                                 PositionDefaultMenuBarBelow(userHash);
                              }
                              else if (weight == 3)
                              {
                                 PositionDefaultMenuBarAbove(userHash);
                              }
                              showPanelItem = false;
                              AddMenuBarToMenuBarArrayList(eventText, userHash);
                           }
                           else if (item == 26)
                           {
                              if (weight == 1)
                              {
                                 SuppressDefaultBanner(userHash);
                              }
                              else if (weight == 2)
                              {
                                 PositionDefaultBannerBelow(userHash);
                              }
                              else if (weight == 3)
                              {
                                 PositionDefaultBannerAbove(userHash);
                              }
                              showPanelItem = false;
                              AddBannerToBannerArrayList(eventText, userHash);
                           }
                           else if (item == 27)
                           {
                              if (weight == 1)
                              {
                                 SuppressDefaultTrailer(userHash);
                              }
                              else if (weight == 2)
                              {
                                 PositionDefaultTrailerBelow(userHash);
                              }
                              else if (weight == 3)
                              {
                                 PositionDefaultTrailerAbove(userHash);
                              }
                              showPanelItem = false;
                              AddTrailerToTrailerArrayList(eventText, userHash);
                           }
                           else if (item == c.ITEM_LEFT_SIDEBAR)
                           {
                              if (weight == 1)
                              {
                                 SuppressDefaultLeftSidebar(userHash);
                              }
                              else if (weight == 2)
                              {
                                 PositionDefaultLeftSidebarBelow(userHash);
                              }
                              else if (weight == 3)
                              {
                                 PositionDefaultLeftSidebarAbove(userHash);
                              }
                              showPanelItem = false;
                              AddLeftSidebarToLeftSidebarArrayList(eventText, userHash);
                           }
                           else if (item == c.ITEM_RIGHT_SIDEBAR)
                           {
                              if (weight == 1)
                              {
                                 SuppressDefaultRightSidebar(userHash);
                              }
                              else if (weight == 2)
                              {
                                 PositionDefaultRightSidebarBelow(userHash);
                              }
                              else if (weight == 3)
                              {
                                 PositionDefaultRightSidebarAbove(userHash);
                              }
                              showPanelItem = false;
                              AddRightSidebarToRightSidebarArrayList(eventText, userHash);
                           }
                           // Only type 30, the database viewer, logon, logout and search form get
                           // this far. They render inline through HtmlDisplayItem with their
                           // position and event ID.
                           if (showPanelItem)
                           {
                              string positionText = "" + index;
                              eventID = (int)eventIDArrayList[index];
                              displayItem.HtmlDisplayItem(eventText,
                                    c.DISPLAYforSYLLABUS, 0, tempnumleftcols,
                                    positionText, eventID.ToString(), "", "", "", "",
                                    "", "", userHash, responseBodyArrayList);
                           }
                        }
                        else
                        {
                           // With two or more left columns, the label column is dropped and
                           // padding goes to zero, so the item's own layout fills the row.
                           if (eventType == 24 || eventType == 25 || eventType == 26 ||
                               eventType == 27 ||
                               eventType == c.ITEM_LEFT_SIDEBAR ||
                               eventType == c.ITEM_RIGHT_SIDEBAR ||
                               eventType == 30)
                           {
                              cellPadding = 0;
                           }
                           else if (tempnumleftcols >= 2)
                           {
                              cellPadding = 0;
                           }
                           else
                           {
                              cellPadding = iColCellPadding;
                           }
                           BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                 iColBorder, iColCellSpacing, cellPadding, 0,
                                 tableWidth, "", responseBodyArrayList);
                           layout = eventHeading;
                           BeginHtmlTableRow(responseBodyArrayList);
                           // The 20% label column holding the heading is drawn only for items with
                           // fewer than two left columns.
                           if (eventType != 24 && eventType != 25 && eventType != 26 &&
                               eventType != 27 &&
                               eventType != c.ITEM_LEFT_SIDEBAR &&
                               eventType != c.ITEM_RIGHT_SIDEBAR &&
                               eventType != 30 && tempnumleftcols < 2)
                           {
                              BeginHtmlTableCell(responseBodyArrayList, 2, 3,
                                                          "\"20%\"", col1bg);
                              AppendHtmlText("", c.COL1TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                              ConcludeHtmlTableCell(responseBodyArrayList);
                           }
                           BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, col2bg);
                           // The same anchor as for headings, here at an item's position.
                           if (iViewMode == 5 && iViewParm == index)
                           {
                              AppendHtmlText("", c.NOCOLOR, userHash,
                                    "<a name=\"bookmark\"></a>", false,
                                                       responseBodyArrayList);
                           }
                           // Graphic (10), movie (11), sound (12) and web site (21) items get a
                           // nested table: a 92% text cell plus an icon cell.
                           if (item == 10 || item == 11 || item == 12 || item == 21)
                           {
                              BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                    0, 0, 2, 0, "\"100%\"", "", responseBodyArrayList);
                              BeginHtmlTableRow(responseBodyArrayList);
                              BeginHtmlTableCell(responseBodyArrayList, 2, 1,
                                                           "\"92%\"", col2bg);
                              // Text that begins with the 8-character "~~file~~" marker is stored
                              // elsewhere. The rest of the string is handed to
                              // GetSegmentsFromLongStringIntoString, and its result is shown.
                              // Empty text leaves layout at the heading set above, so the heading
                              // fills the text cell.
                              if (eventText.StartsWith("~~file~~"))
                              {
                                 layout = GetSegmentsFromLongStringIntoString
                                       (eventText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                              }
                              else if (eventText.CompareTo("") != 0)
                              {
                                 layout = ReplaceSerfSpecialCodesInText(eventText,
                                             userHash, responseBodyArrayList);
                              }
                              // Format code 1 converts plain text for HTML display. Code 2 rewraps
                              // it to at most 68 characters per line and puts it in <pre>. Any
                              // other code emits the text unchanged.
                              if (formatCode == 1)
                              {
                                 layout = FormatAsciiForHtmlAppearance(layout, true, true);
                              }
                              else if (formatCode == 2)
                              {
                                 layout = ReformatStringSoLongestLineIsLimitedInLength
                                       (68, layout, false, userHash, responseBodyArrayList);
                                 layout = "<pre>" + layout + "</pre>";
                              }
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                              if (item == 10)
                              {
                                 iconFile = GraphicIcon;
                                 altTextKey = "GraphicIconAltText";
                              }
                              else if (item == 11)
                              {
                                 iconFile = MovieIcon;
                                 altTextKey = "MovieIconAltText";
                              }
                              else if (item == 12)
                              {
                                 iconFile = SoundIcon;
                                 altTextKey = "SoundIconAltText";
                              }
                              else if (item == 21)
                              {
                                 iconFile = WebSiteIcon;
                                 altTextKey = "WebSiteIconAltText";
                              }
                              ConcludeHtmlTableCell(responseBodyArrayList);
                              BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", col2bg);
                              layout = "<img src=\"";
                              // A relative icon name gets the web directory prefix; one starting
                              // with "http" is used as is. A null or empty icon is replaced by a
                              // non-breaking space instead of an img tag.
                              if (iconFile != null && !iconFile.StartsWith("http"))
                              {
                                 layout = layout + webdir;
                              }
                              layout = layout + iconFile + "\"";
                              layout = AppendAltTextTag(layout, altTextKey, userHash);
                              layout = layout + ">";
                              if (iconFile == null || iconFile.CompareTo("") == 0)
                              {
                                 layout = "&nbsp";
                              }
                              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                              ConcludeHtmlTableCell(responseBodyArrayList);
                              ConcludeHtmlTableRow(responseBodyArrayList);
                              ConcludeHtmlTable(responseBodyArrayList, true);
                           }
                           else if (item == c.ITEM_INCLUDE_FILE)
                           {
                              // An include file passes its text on unchanged unless it carries the
                              // "~~file~~" marker. The segment call here gets false, unlike the
                              // displayed texts.
                              layout = eventText;
                              if (eventText.StartsWith("~~file~~"))
                              {
                                 layout = GetSegmentsFromLongStringIntoString
                                       (eventText.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                              }
                              OutputIncludeFile(layout, userHash, responseBodyArrayList);
                           }
                           else
                           {
                              if (eventText.StartsWith("~~file~~"))
                              {
                                 layout = GetSegmentsFromLongStringIntoString
                                       (eventText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                              }
                              else if (eventText.CompareTo("") != 0)
                              {
                                 layout = ReplaceSerfSpecialCodesInText(eventText,
                                             userHash, responseBodyArrayList);
                              }
                              if (formatCode == 1)
                              {
                                 layout = FormatAsciiForHtmlAppearance(layout, true, true);
                              }
                              else if (formatCode == 2)
                              {
                                 layout = ReformatStringSoLongestLineIsLimitedInLength
                                       (68, layout, false, userHash, responseBodyArrayList);
                                 layout = "<pre>" + layout + "</pre>";
                              }
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                           }
                           eventType = (int)eventTypeArrayList[index];
                           tracking = (int)trackingArrayList[index];
                           // Tracked items other than types 2, 5, 9 and 22 get the done/undone
                           // checkbox. The link carries the event ID and the position separated by
                           // a colon: event 57 at position 12 gives DoneEvent57:12.
                           if (tracking == 1 && eventType != 2 && eventType != 5 &&
                               eventType != 9 && eventType != 22)
                           {
                              buttonURL = null;
                              buttonIcon = "";
                              eventID = (int)eventIDArrayList[index];
                              // An event already marked done offers UndoEvent with the checked
                              // box. Otherwise it offers DoneEvent with the empty box.
                              if (records.hasUserMarkedEventDone(eventID,
                                    recordsEventIDArrayList, recordsStatusArrayList))
                              {
                                 layout = GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusTrackingNoticeDone,
                                       userHash, responseBodyArrayList);
                                 buttonURL = "http://" + c.sMyIPAddress +
                                       "/Default.aspx?UndoEvent" + eventID + ":" + index;
                                 buttonIcon = checkedBoxIcon;
                                 altTextKey = "CheckedBoxIconAltText";
                              }
                              else
                              {
                                 layout = GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusTrackingNoticeNotDone,
                                       userHash, responseBodyArrayList);
                                 buttonURL = "http://" + c.sMyIPAddress +
                                       "/Default.aspx?DoneEvent" + eventID + ":" + index;
                                 buttonIcon = uncheckedBoxIcon;
                                 altTextKey = "UncheckedBoxIconAltText";
                              }
                              AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
                              BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                    iStatusBorder, iStatusCellSpacing,
                                    iStatusCellPadding, 0, "\"100%\"", "",
                                                       responseBodyArrayList);
                              appendSyllabusIconTextTableRowWithRightJustifiedButton
                                    (userHash, responseBodyArrayList, webdir,
                                     trackingIcon, buttonURL, "TrackingIconAltText",
                                     layout, buttonIcon, buttonURL, altTextKey, col2bg);
                              ConcludeHtmlTable(responseBodyArrayList, true);
                           }
                           ConcludeHtmlTableCell(responseBodyArrayList);
                           ConcludeHtmlTableRow(responseBodyArrayList);
                           ConcludeHtmlTable(responseBodyArrayList, true);
                        }
                     }
                     else
                     {
                        // Hidden items are listed only in the events index (4, 9) and in search
                        // (7). The category index (3, 8) lists headings alone.
                        if (iViewMode == 4 || iViewMode == 9 || iViewMode == 7)
                        {
                           searchMatched = true;
                           if (iViewMode == 7)
                           {
                              searchMatched = searchHeadingAndTextForValues(item,
                                    eventHeading, eventText, valueArrayList,
                                    userHash, responseBodyArrayList);
                           }
                           if (searchMatched && eventHeading.Trim().Length > 0)
                           {
                              nothingFound = false;
                              issue = "<a href=\"http://" + c.sMyIPAddress;
                              if (iViewMode == 9)
                              {
                                 issue = issue + "/Default.aspx?EditSyllabus:";
                              }
                              else
                              {
                                 issue = issue + "/Default.aspx?Event";
                              }
                              // The link uses the item's own position. Only mode 4 adds the
                              // bookmark fragment.
                              issue = issue + index;
                              if (iViewMode == 4)
                              {
                                 issue = issue + "#bookmark";
                              }
                              issue = issue + "\">" + StripHtml(eventHeading) + "</a>";
                              if (item == 10)
                              {
                                 iconFile = GraphicIcon;
                                 altTextKey = "GraphicIconAltText";
                              }
                              else if (item == 11)
                              {
                                 iconFile = MovieIcon;
                                 altTextKey = "MovieIconAltText";
                              }
                              else if (item == 12)
                              {
                                 iconFile = SoundIcon;
                                 altTextKey = "SoundIconAltText";
                              }
                              else if (item == 21)
                              {
                                 iconFile = WebSiteIcon;
                                 altTextKey = "WebSiteIconAltText";
                              }
                              else if (item == c.ITEM_INCLUDE_FILE)
                              {
                                 iconFile = IncludeFileIcon;
                                 altTextKey = "IncludeFileIconAltText";
                              }
                              else if (item == 5)
                              {
                                 iconFile = webfolioIcon;
                                 altTextKey = "WebfolioIconAltText";
                              }
                              else
                              {
                                 // Items without a specific icon fall back to the generic item
                                 // icon in topic listings. In class listings the fallback is the
                                 // class item icon.
                                 iconFile = GenericItemIcon;
                                 altTextKey = "GenericItemIconAltText";
                              }
                              if (iViewMode == 4 || iViewMode == 9)
                              {
                                 appendSyllabusIndentedIndexTableRow(userHash,
                                       responseBodyArrayList, webdir, iconFile,
                                       altTextKey, issue, col2bg, valueArrayListCount);
                              }
                              else
                              {
                                 appendSyllabusIndexTableRow(userHash,
                                       responseBodyArrayList, webdir, iconFile,
                                       altTextKey, issue, col2bg, valueArrayListCount);
                              }
                           }
                        }
                     }
                     // The item's position is consumed whether or not it was shown. firstInBlock
                     // goes false, so a later 4 or 7 closes the block.
                     index = index + 1;
                     firstInBlock = false;
                  }
               }
            }
         }
         else if ((eventType == 1 || eventType == 2 || eventType == 5 ||
                   eventType == 8 || eventType == 9 ||
                   (eventType >= 10 && eventType <= 33) ||
                   eventType == c.ITEM_INCLUDE_FILE ||
                   eventType == c.ITEM_LEFT_SIDEBAR ||
                   eventType == c.ITEM_RIGHT_SIDEBAR ||
                   eventType == c.ITEM_LOGON_FORM ||
                   eventType == c.ITEM_LOGOUT_FORM ||
                   eventType == c.ITEM_DATABASE_VIEWER ||
                   eventType == c.ITEM_SEARCH_FORM) &&
                  index < itemarraylistcount)
         {
            //----- class block: class heading and its items -----
            if (eventType == 2)
            {
               // Each type 2 entry is the next class. classNumber is its 1-based number, and it is
               // paired with the next calendar entry of type 1.
               classNumber = classNumber + 1;
               classDateIndex = -1;
               calendarSearchDone = false;
               // Walk the calendar from where the previous class stopped until the next class
               // date. Non-class entries (types 2 to 5) met on the way are drawn before this class
               // in the views that allow it, and they are counted. Example: a calendar [class,
               // holiday, class] gives class 1 entry 0 and class 2 entry 2, with one non-class
               // entry passed.
               while (!calendarSearchDone)
               {
                  // Out of calendar entries: classDateIndex stays -1 and the class has no date.
                  if (calendarIndex == numberOfCalendarDates)
                  {
                     calendarSearchDone = true;
                  }
                  else
                  {
                     calendarType = (int)calendarTypeArrayList[calendarIndex];
                     if (calendarType == 1)
                     {
                        classDateIndex = calendarIndex;
                        calendarSearchDone = true;
                     }
                     else if (iViewMode != 3 && iViewMode != 4 && iViewMode != 6 &&
                              (iViewMode != 2 || relevantindex != 0) &&
                              (iViewMode != 2 || relevantindex == 0 ||
                               relevantindex - passedNonClassDates == classNumber) &&
                              (iViewMode != 5 || index <= lastLinkedIndex &&
                                                 index >= firstLinkedIndex) &&
                              iViewMode != 8 && iViewMode != 9 && iViewMode != 7)
                     {
                        //a holiday, reminder, vacation or announcement before the class
                        secondquest = index;
                        // Example for the mode 2 test: past entries [class, holiday, class] make
                        // relevantindex 3. At class 2 one holiday has been passed, 3 - 1 = 2, so
                        // class 2 is the current one.
                        calendarTitle = (string)calendarTitleArrayList[calendarIndex];
                        classStart = (long)calendarTimeArrayList[calendarIndex];
                        dateString = SerfDateString(classStart, false, true);
                        BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                              iColBorder, iColCellSpacing, iColCellPadding, 0,
                              tableWidth, "", responseBodyArrayList);
                        BeginHtmlTableRow(responseBodyArrayList);
                        BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                        AppendHtmlHeading(calendarTitle, false, true, 1, userHash,
                                                        responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                        layout = "<img src=\"";
                        // The calendar type selects the icon and the translated label: 2 holiday,
                        // 3 reminder, 4 vacation, 5 announcement.
                        if (calendarType == 2)
                        {
                           if (HolidayIcon != null && !HolidayIcon.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + HolidayIcon + "\"";
                           calendarLabel = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusHoliday, userHash,
                                                        responseBodyArrayList);
                        }
                        else if (calendarType == 3)
                        {
                           if (ReminderIcon != null && !ReminderIcon.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + ReminderIcon + "\"";
                           calendarLabel = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusReminder, userHash,
                                                        responseBodyArrayList);
                        }
                        else if (calendarType == 4)
                        {
                           if (VacationIcon != null && !VacationIcon.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + VacationIcon + "\"";
                           calendarLabel = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusVacation, userHash,
                                                        responseBodyArrayList);
                        }
                        else if (calendarType == 5)
                        {
                           if (AnnouncementIcon != null &&
                               !AnnouncementIcon.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + AnnouncementIcon + "\"";
                           layout = AppendAltTextTag(layout, "AnnouncementIconAltText",
                                                                     userHash);
                           calendarLabel = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusAnnouncement, userHash,
                                                        responseBodyArrayList);
                        }
                        layout = layout + ">&nbsp;" + calendarLabel + ": " + dateString;
                        AppendHtmlHeading(layout, false, false, 0, userHash,
                                                        responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        ConcludeHtmlTableRow(responseBodyArrayList);
                        ConcludeHtmlTable(responseBodyArrayList, true);
                        calendarText = (string)calendarTextArrayList[calendarIndex];
                        calendarFormat = (int)calendarFormattingArrayList[calendarIndex];
                        // An entry with no text gets only the title row above; the body row is
                        // skipped.
                        if (calendarText.CompareTo("") != 0)
                        {
                           tempnumleftcols = (int)calendarColumnsArrayList[calendarIndex];
                           if (tempnumleftcols >= 2)
                           {
                              // The existing note applies: with two or more left columns there is
                              // no label cell and no padding.
                              cellPadding = 0;  //force table right up against left
                           }
                           else
                           {
                              cellPadding = iColCellPadding;
                           }
                           BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                 iColBorder, iColCellSpacing, cellPadding, 0,
                                 tableWidth, "", responseBodyArrayList);
                           BeginHtmlTableRow(responseBodyArrayList);
                           if (tempnumleftcols < 2)
                           {
                              BeginHtmlTableCell(responseBodyArrayList, 2, 3,
                                                           "\"20%\"", col1bg);
                              AppendHtmlText("", c.COL1TEXTCOLOR, userHash,
                                       calendarLabel, false, responseBodyArrayList);
                              ConcludeHtmlTableCell(responseBodyArrayList);
                           }
                           BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, col2bg);
                           if (calendarText.StartsWith("~~file~~"))
                           {
                              layout = GetSegmentsFromLongStringIntoString
                                    (calendarText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                           }
                           else if (calendarText.CompareTo("") != 0)
                           {
                              layout = ReplaceSerfSpecialCodesInText(calendarText,
                                          userHash, responseBodyArrayList);
                           }
                           if (calendarFormat == 1)
                           {
                              layout = FormatAsciiForHtmlAppearance(layout, true, true);
                           }
                           else if (calendarFormat == 2)
                           {
                              layout = ReformatStringSoLongestLineIsLimitedInLength
                                    (68, layout, false, userHash, responseBodyArrayList);
                              layout = "<pre>" + layout + "</pre>";
                           }
                           AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                          layout, false, responseBodyArrayList);
                           ConcludeHtmlTableCell(responseBodyArrayList);
                           ConcludeHtmlTableRow(responseBodyArrayList);
                           ConcludeHtmlTable(responseBodyArrayList, true);
                        }
                     }
                     // Counted even when the entry is not drawn, so the current-class arithmetic
                     // stays in step with calendar positions. The class date itself is consumed by
                     // the increment below.
                     if (calendarType > 1)
                     {
                        passedNonClassDates++;
                     }
                     calendarIndex++;
                  }
               }
               // The default comes from the translations. A non-empty ClassTermSub replaces it,
               // and the literal "null" turns it into a single space, which drops the number and
               // date from the heading.
               string classLabel = GetTranslatedOrDefaultText(
                     c.TRANS_SyllabusClassDefaultLabel, userHash,
                                                        responseBodyArrayList);
               if (classTermSub != null && classTermSub.CompareTo("") != 0)
               {
                  if (classTermSub.CompareTo("null") == 0)
                  {
                     classLabel = " ";
                  }
                  else
                  {
                     classLabel = classTermSub;
                  }
               }
               // Example: label "Class", class 3, dated → "<b>Class 3: date</b>". With the blank
               // label only the space is shown.
               if (classDateIndex > -1)
               {
                  classStart = (long)calendarTimeArrayList[classDateIndex];
                  dateString = SerfDateString(classStart, false, true);
                  if (classLabel.CompareTo(" ") == 0)
                  {
                     classDateLabel = classLabel;
                  }
                  else
                  {
                     classDateLabel = "<b>" + classLabel + " " + classNumber + ": " +
                                                              dateString + "</b>";
                  }
                  hadClassDate = true;
               }
               else
               {
                  // An undated class after at least one dated class makes authors (iLevel below 4)
                  // get an advisory, except in index and search views. The class is still drawn,
                  // numbered but without a date.
                  if (hadClassDate && iLevel < 4 && iViewMode != 3 && iViewMode != 4 &&
                      iViewMode != 8 && iViewMode != 9 && iViewMode != 7)
                  {
                     layout = "The calendar does not contain enough dates to fit the " +
                              "next class into the schedule. If you do not rearrange " +
                              "either your <a href=\"http://" + c.sMyIPAddress +
                              "/Default.aspx?EditSyllabus\">syllabus</a> or the " +
                              "<a href=\"http://" + c.sMyIPAddress +
                              "/Default.aspx?EditCalendar\">calendar</a>, this extra " +
                              "class will appear at the end of the course with no date.";
                     AppendHtmlAuthorAdvisory(layout, userHash, responseBodyArrayList);
                  }
                  if (classLabel.CompareTo(" ") == 0)
                  {
                     classDateLabel = classLabel;
                  }
                  else
                  {
                     classDateLabel = "<b>" + classLabel + " " + classNumber + "</b>";
                  }
               }
            }
            // Class visibility per mode. In the current-class view with no target, only the class
            // whose number equals relevantindex - passedNonClassDates is shown.
            show = true;
            if (iViewMode == 2 && relevantindex == 0)
            {
               show = false;
            }
            else if (iViewMode == 2 && iViewParm == 0)
            {
               if (relevantindex - passedNonClassDates != classNumber)
               {
                  show = false;
               }
            }
            else if (iViewMode == 3 || iViewMode == 4 || iViewMode == 8 ||
                     iViewMode == 9 || iViewMode == 7)
            {
               show = false;
            }
            else if (iViewMode == 5)
            {
               if (index < firstLinkedIndex || index > lastLinkedIndex)
               {
                  show = false;
               }
            }
            else if (iViewMode == 6 && eventType != 6 && eventType != 7)
            {
               show = false;
            }
            if (show)
            {
               if (firstquest == -1)
               {
                  firstquest = RecordFirstEventInUserHash(index, userHash);
               }
               secondquest = index;
            }
            eventHeading = (string)eventHeadingArrayList[index];
            eventText = (string)textArrayList[index];
            formatCode = (int)formattingArrayList[index];
            // Saved for the index links, since index may move past the heading below.
            int classIndex = index;
            trackingIndex = -1;
            trackingEventID = -1;
            bool firstInClass = true;
            if (eventType == 2)
            {
               // A class heading switches the section context to class, which routes later type 1
               // entries here.
               sectionContext = contextClass;
               layout = eventHeading;
               tracking = (int)trackingArrayList[index];
               eventID = (int)eventIDArrayList[index];
               // Tracking on a class heading is not drawn inline. It is kept and drawn as its own
               // row after all the class's items, and only if the heading was shown.
               if (tracking != 0)
               {
                  if (show)
                  {
                     trackingEventID = eventID;
                     trackingIndex = index;
                  }
               }
               weight = (int)weightArrayList[index];
               deadline = (int)deadlineArrayList[index];
               // A heading with no text and no tracking, weight or deadline uses up its position,
               // and firstInClass goes false so the next type 2 closes the block. Otherwise the
               // block loop starts on the heading, and its weight and deadline rows are drawn like
               // an item's.
               if (eventText.CompareTo("") == 0 && tracking == 0 && weight == 0 &&
                   deadline == 0)
               {
                  index = index + 1;
                  firstInClass = false;
               }
               if (show)
               {
                  if (iViewMode == 5 && iViewParm == index)
                  {
                     AppendHtmlText("", c.NOCOLOR, userHash,
                           "<a name=\"bookmark\"></a>", false, responseBodyArrayList);
                  }
                  if (!noClusterTitle)
                  {
                     BeginHtmlSizedTable(c.bCenteringDueToSidebar, iColBorder,
                           iColCellSpacing, iColCellPadding, 0, tableWidth, "",
                                                        responseBodyArrayList);
                     BeginHtmlTableRow(responseBodyArrayList);
                     BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                     AppendHtmlHeading(layout, false, true, 1, userHash,
                                                        responseBodyArrayList);
                     ConcludeHtmlTableCell(responseBodyArrayList);
                     BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                     // The second cell holds the date label built above.
                     AppendHtmlHeading(classDateLabel, false, false, 0, userHash,
                                                        responseBodyArrayList);
                     ConcludeHtmlTableCell(responseBodyArrayList);
                     ConcludeHtmlTableRow(responseBodyArrayList);
                     ConcludeHtmlTable(responseBodyArrayList, true);
                  }
               }
            }
            // Index and search rows for class headings. layout holds the heading only when this
            // block opened with a type 2; otherwise it was reset to empty at the top of the loop,
            // and the blank test skips the row.
            if (iViewMode == 3 || iViewMode == 4 || iViewMode == 8 ||
                iViewMode == 9 || iViewMode == 7)
            {
               searchMatched = true;
               if (iViewMode == 7)
               {
                  searchMatched = searchHeadingAndTextForValues(eventType,
                        eventHeading, eventText, valueArrayList, userHash,
                                                        responseBodyArrayList);
               }
               if (searchMatched && layout.Trim().Length > 0)
               {
                  nothingFound = false;
                  issue = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?";
                  if (iViewMode == 3 || iViewMode == 4 || iViewMode == 7)
                  {
                     issue = issue + "Event";
                  }
                  else if (iViewMode == 8 || iViewMode == 9)
                  {
                     issue = issue + "EditSyllabus:";
                  }
                  issue = issue + classIndex;
                  issue = issue + "\">" + StripHtml(layout) + "</a>";
                  appendSyllabusIndexTableRow(userHash, responseBodyArrayList, webdir,
                        ClassTitleIcon, "ClassTitleIconAltText", issue, col2bg,
                                                        valueArrayListCount);
               }
            }
            int commentFormat = -1;
            blockFinished = false;
            // Consumes class items until a type outside the list, a second class heading, or the
            // end of the lists.
            while (!blockFinished)
            {
               if (index == itemarraylistcount)
               {
                  blockFinished = true;
                  finished = true;
               }
               else
               {
                  item = (int)eventTypeArrayList[index];
                  // Types 4 and 7 are not in the list, so a topic or preamble heading closes the
                  // class block.
                  if (item != 1 && item != 2 && item != 3 && item != 5 &&
                      item != 6 && item != 8 && item != 9 &&
                      !(item >= 10 && item <= 33) &&
                      item != c.ITEM_INCLUDE_FILE &&
                      item != c.ITEM_LEFT_SIDEBAR &&
                      item != c.ITEM_RIGHT_SIDEBAR &&
                      item != c.ITEM_LOGON_FORM &&
                      item != c.ITEM_LOGOUT_FORM &&
                      item != c.ITEM_DATABASE_VIEWER &&
                      item != c.ITEM_SEARCH_FORM)
                  {
                     blockFinished = true;
                  }
                  else if (item == 2 && !firstInClass)
                  {
                     blockFinished = true;
                  }
                  else
                  {
                     eventHeading = (string)eventHeadingArrayList[index];
                     eventText = (string)textArrayList[index];
                     formatCode = (int)formattingArrayList[index];
                     eventID = (int)eventIDArrayList[index];
                     string eventIDText = "" + eventID;
                     if (iViewMode == 5)
                     {
                        if (index < firstLinkedIndex || index > lastLinkedIndex)
                        {
                           show = false;
                        }
                        else
                        {
                           show = true;
                        }
                     }
                     else if (iViewMode == 6 && eventType != 6 && eventType != 7 &&
                              eventType != 1 && sectionContext != contextPreamble)
                     {
                        show = false;
                     }
                     // show is the view's visibility decision. display also goes false when the
                     // entry was queued as page furniture instead of being drawn inline.
                     bool display = show;
                     tempnumleftcols = (int)columnsArrayList[index];
                     weight = (int)weightArrayList[index];
                     // A control panel inside a class is queued only when its columns are not 2.
                     // With exactly 2 columns, display stays true and the panel is drawn inline
                     // below.
                     if (display && item == 24)
                     {
                        if (weight == 1)
                        {
                           SuppressDefaultControlPanel(userHash);
                        }
                        if (tempnumleftcols != 2)
                        {
                           AddPanelToControlPanelArrayList(eventText, userHash);
                           display = false;
                        }
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                     }
                     else if (display && item == 25)
                     {
                        // Menu bar, banner, trailer and sidebars inside a class are always queued,
                        // never drawn inline.
                        display = false;
                        if (weight == 1)
                        {
                           SuppressDefaultMenuBar(userHash);
                        }
                        else if (weight == 2)
                        {
                           PositionDefaultMenuBarBelow(userHash);
                        }
                        else if (weight == 3)
                        {
                           PositionDefaultMenuBarAbove(userHash);
                        }
                        AddMenuBarToMenuBarArrayList(eventText, userHash);
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                     }
                     else if (display && item == 26)
                     {
                        display = false;
                        if (weight == 1)
                        {
                           SuppressDefaultBanner(userHash);
                        }
                        else if (weight == 2)
                        {
                           PositionDefaultBannerBelow(userHash);
                        }
                        else if (weight == 3)
                        {
                           PositionDefaultBannerAbove(userHash);
                        }
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        AddBannerToBannerArrayList(eventText, userHash);
                        secondquest = index;
                     }
                     else if (display && item == 27)
                     {
                        display = false;
                        if (weight == 1)
                        {
                           SuppressDefaultTrailer(userHash);
                        }
                        else if (weight == 2)
                        {
                           PositionDefaultTrailerBelow(userHash);
                        }
                        else if (weight == 3)
                        {
                           PositionDefaultTrailerAbove(userHash);
                        }
                        AddTrailerToTrailerArrayList(eventText, userHash);
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                     }
                     else if (display && item == c.ITEM_LEFT_SIDEBAR)
                     {
                        display = false;
                        if (weight == 1)
                        {
                           SuppressDefaultLeftSidebar(userHash);
                        }
                        else if (weight == 2)
                        {
                           PositionDefaultLeftSidebarBelow(userHash);
                        }
                        else if (weight == 3)
                        {
                           PositionDefaultLeftSidebarAbove(userHash);
                        }
                        AddLeftSidebarToLeftSidebarArrayList(eventText, userHash);
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                     }
                     else if (display && item == c.ITEM_RIGHT_SIDEBAR)
                     {
                        display = false;
                        if (weight == 1)
                        {
                           SuppressDefaultRightSidebar(userHash);
                        }
                        else if (weight == 2)
                        {
                           PositionDefaultRightSidebarBelow(userHash);
                        }
                        else if (weight == 3)
                        {
                           PositionDefaultRightSidebarAbove(userHash);
                        }
                        AddRightSidebarToRightSidebarArrayList(eventText, userHash);
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                     }
                     // An image map with zero judgable areas is drawn plainly through
                     // HtmlDisplayItem. It gets none of the status table or score rows used for
                     // gradable items.
                     bool noJudgables = false;
                     if (item == 23)
                     {
                        int judgables = GetNumberOfJudgablesForImageMap(eventText,
                                                userHash, responseBodyArrayList);
                        if (judgables == 0)
                        {
                           noJudgables = true;
                        }
                     }
                     // Furniture that was not queued (a control panel with 2 columns, or type 30)
                     // is drawn inline.
                     if (show && display &&
                         (item == 24 || item == 25 || item == 26 || item == 27 ||
                          item == c.ITEM_LEFT_SIDEBAR ||
                          item == c.ITEM_RIGHT_SIDEBAR || item == 30))
                     {
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                        tempnumleftcols = (int)columnsArrayList[index];
                        string positionText = "" + index;
                        displayItem.HtmlDisplayItem(eventText,
                              c.DISPLAYforSYLLABUS, 0, tempnumleftcols,
                              positionText, eventIDText, "", "", "", "", "", "",
                              userHash, responseBodyArrayList);
                     }
                     else if (show && display && noJudgables)
                     {
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                        tempnumleftcols = (int)columnsArrayList[index];
                        string positionText = "" + index;
                        displayItem.HtmlDisplayItem(eventText,
                              c.DISPLAYforSYLLABUS, 0, tempnumleftcols,
                              positionText, eventIDText, "", "", "", "", "", "",
                              userHash, responseBodyArrayList);
                     }
                     else if (show && display)
                     {
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                        layout = eventHeading;
                        tempnumleftcols = (int)columnsArrayList[index];
                        if (tempnumleftcols >= 2)
                        {
                           cellPadding = 0;
                        }
                        else
                        {
                           cellPadding = iColCellPadding;
                        }
                        BeginHtmlSizedTable(c.bCenteringDueToSidebar, iColBorder,
                              iColCellSpacing, cellPadding, 0, tableWidth, "",
                                                        responseBodyArrayList);
                        BeginHtmlTableRow(responseBodyArrayList);
                        if (tempnumleftcols < 2)
                        {
                           // The label column text depends on the kind. Plain items use the
                           // heading. Question and form types use GetItemTitle on the item text.
                           // Modules (19, 20, 28, 29) use GetModuleTitle on the heading, which
                           // holds the module ID.
                           if (item < 13 || item == 21 ||
                               item == c.ITEM_INCLUDE_FILE || item == 22)
                           {
                              BeginHtmlTableCell(responseBodyArrayList, 2, 3,
                                                           "\"20%\"", col1bg);
                              AppendHtmlText("", c.COL1TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                              ConcludeHtmlTableCell(responseBodyArrayList);
                           }
                           else if (item >= 23 && item <= 27 || item == 30 ||
                                    item == 31 || item == 32 || item == 33 ||
                                    item == c.ITEM_SEARCH_FORM ||
                                    item == c.ITEM_DATABASE_VIEWER ||
                                    item == c.ITEM_LOGON_FORM ||
                                    item == c.ITEM_LOGOUT_FORM ||
                                    item >= 13 && item <= 18)
                           {
                              layout = GetItemTitle(eventText, userHash,
                                                        responseBodyArrayList);
                              BeginHtmlTableCell(responseBodyArrayList, 2, 3,
                                                           "\"20%\"", col1bg);
                              AppendHtmlText("", c.COL1TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                              ConcludeHtmlTableCell(responseBodyArrayList);
                           }
                           else if (item == 19 || item == 20 || item == 28 || item == 29)
                           {
                              layout = GetModuleTitle(eventHeading, userHash,
                                                        responseBodyArrayList);
                              BeginHtmlTableCell(responseBodyArrayList, 2, 3,
                                                           "\"20%\"", col1bg);
                              AppendHtmlText("", c.COL1TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                              ConcludeHtmlTableCell(responseBodyArrayList);
                           }
                        }
                        BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, col2bg);
                        if (iViewMode == 5 && iViewParm == index)
                        {
                           AppendHtmlText("", c.NOCOLOR, userHash,
                                 "<a name=\"bookmark\"></a>", false,
                                                       responseBodyArrayList);
                        }
                        if (item == 10 || item == 11 || item == 12 || item == 21)
                        {
                           BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                 0, 0, 2, 0, "\"100%\"", "", responseBodyArrayList);
                           BeginHtmlTableRow(responseBodyArrayList);
                           BeginHtmlTableCell(responseBodyArrayList, 2, 1,
                                                           "\"92%\"", col2bg);
                           if (eventText.StartsWith("~~file~~"))
                           {
                              layout = GetSegmentsFromLongStringIntoString
                                    (eventText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                           }
                           else if (eventText.CompareTo("") != 0)
                           {
                              layout = ReplaceSerfSpecialCodesInText(eventText,
                                          userHash, responseBodyArrayList);
                           }
                           if (formatCode == 1)
                           {
                              layout = FormatAsciiForHtmlAppearance(layout, true, true);
                           }
                           else if (formatCode == 2)
                           {
                              layout = ReformatStringSoLongestLineIsLimitedInLength
                                    (68, layout, false, userHash, responseBodyArrayList);
                              layout = "<pre>" + layout + "</pre>";
                           }
                           AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                          layout, false, responseBodyArrayList);
                           if (item == 10)
                           {
                              iconFile = GraphicIcon;
                              altTextKey = "GraphicIconAltText";
                           }
                           else if (item == 11)
                           {
                              iconFile = MovieIcon;
                              altTextKey = "MovieIconAltText";
                           }
                           else if (item == 12)
                           {
                              iconFile = SoundIcon;
                              altTextKey = "SoundIconAltText";
                           }
                           else if (item == 21)
                           {
                              iconFile = WebSiteIcon;
                              altTextKey = "WebSiteIconAltText";
                           }
                           ConcludeHtmlTableCell(responseBodyArrayList);
                           BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", col2bg);
                           layout = "<img src=\"";
                           if (iconFile != null && !iconFile.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + iconFile + "\"";
                           layout = AppendAltTextTag(layout, altTextKey, userHash);
                           layout = layout + ">";
                           if (iconFile == null || iconFile.CompareTo("") == 0)
                           {
                              layout = "&nbsp";
                           }
                           AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                          layout, false, responseBodyArrayList);
                           ConcludeHtmlTableCell(responseBodyArrayList);
                           ConcludeHtmlTableRow(responseBodyArrayList);
                           ConcludeHtmlTable(responseBodyArrayList, true);
                        }
                        else if (item == c.ITEM_INCLUDE_FILE)
                        {
                           layout = eventText;
                           if (eventText.StartsWith("~~file~~"))
                           {
                              layout = GetSegmentsFromLongStringIntoString
                                    (eventText.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                           }
                           OutputIncludeFile(layout, userHash, responseBodyArrayList);
                        }
                        else if (item == 13 || item == 14 || item == 15 || item == 16 ||
                                 item == 17 || item == 23 || item == 31 || item == 32 ||
                                 item == 33 || item == c.ITEM_DATABASE_VIEWER ||
                                 item == c.ITEM_SEARCH_FORM ||
                                 item == c.ITEM_LOGON_FORM ||
                                 item == c.ITEM_LOGOUT_FORM || item == 18)
                        {
                           // itemKind set here is reused in later status sentences such as the
                           // "have not answered" row, so every type that reaches those rows needs
                           // it set.
                           if (item == 13)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemTrueFalse, userHash,
                                                        responseBodyArrayList);
                              itemIcon = TrueFalseIcon;
                           }
                           else if (item == 14)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemMultiple, userHash,
                                                        responseBodyArrayList);
                              itemIcon = MultipleChoiceIcon;
                           }
                           else if (item == 15)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemFillIn, userHash,
                                                        responseBodyArrayList);
                              itemIcon = FillInIcon;
                           }
                           else if (item == 16)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemShort, userHash,
                                                        responseBodyArrayList);
                              itemIcon = ShortAnswerIcon;
                           }
                           else if (item == 17)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemSlider, userHash,
                                                        responseBodyArrayList);
                              itemIcon = SliderIcon;
                           }
                           else if (item == 18)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemExpo, userHash,
                                                        responseBodyArrayList);
                              itemIcon = ExpositoryIcon;
                           }
                           else if (item == 23)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemMap, userHash,
                                                        responseBodyArrayList);
                              itemIcon = ImageMapIcon;
                           }
                           else if (item == 31)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemExtGraded, userHash,
                                                        responseBodyArrayList);
                              itemIcon = (string)userHash["ExternallyScoredObjectIcon"];
                           }
                           else if (item == 32)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemExtUngraded, userHash,
                                                        responseBodyArrayList);
                              itemIcon = (string)userHash["UngradedExternalProcessIcon"];
                           }
                           else if (item == 33)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemTicketOffice, userHash,
                                                        responseBodyArrayList);
                              itemIcon = (string)userHash["TicketOfficeIcon"];
                           }
                           else if (item == c.ITEM_DATABASE_VIEWER)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemDatabaseViewer,
                                    userHash, responseBodyArrayList);
                              itemIcon = (string)userHash["DatabaseViewerIcon"];
                           }
                           else if (item == c.ITEM_SEARCH_FORM)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemSearchForm, userHash,
                                                        responseBodyArrayList);
                              itemIcon = (string)userHash["SearchFormIcon"];
                           }
                           else if (item == c.ITEM_LOGON_FORM)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemLogonForm, userHash,
                                                        responseBodyArrayList);
                              itemIcon = (string)userHash["LogonFormIcon"];
                           }
                           else if (item == c.ITEM_LOGOUT_FORM)
                           {
                              itemKind = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusItemLogoutForm, userHash,
                                                        responseBodyArrayList);
                              itemIcon = (string)userHash["LogoutFormIcon"];
                           }
                        }
                        else if (item == 19)
                        {
                           itemKind = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusTypeExam, userHash,
                                                        responseBodyArrayList);
                           // A module with blank text gets a translated "this is an exam" sentence
                           // around the module title in place of a description.
                           if (eventText.Trim().Length == 0)
                           {
                              layout = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusThisIsExamPre, userHash,
                                                        responseBodyArrayList);
                              layout = layout + GetModuleTitle(eventHeading, userHash,
                                                        responseBodyArrayList);
                              layout = layout + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusThisIsExamPost, userHash,
                                                        responseBodyArrayList);
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                    ReplaceSerfSpecialCodesInText(layout, userHash,
                                                        responseBodyArrayList),
                                    false, responseBodyArrayList);
                           }
                           else
                           {
                              if (eventText.StartsWith("~~file~~"))
                              {
                                 layout = GetSegmentsFromLongStringIntoString
                                       (eventText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                              }
                              else if (eventText.CompareTo("") != 0)
                              {
                                 layout = ReplaceSerfSpecialCodesInText(eventText,
                                             userHash, responseBodyArrayList);
                              }
                              if (formatCode == 1)
                              {
                                 layout = FormatAsciiForHtmlAppearance(layout, true, true);
                              }
                              else if (formatCode == 2)
                              {
                                 layout = ReformatStringSoLongestLineIsLimitedInLength
                                       (68, layout, false, userHash, responseBodyArrayList);
                                 layout = "<pre>" + layout + "</pre>";
                              }
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                           }
                        }
                        else if (item == 20)
                        {
                           itemKind = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusTypeStrand, userHash,
                                                        responseBodyArrayList);
                           if (eventText.Trim().Length == 0)
                           {
                              layout = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusThisIsStrandPre, userHash,
                                                        responseBodyArrayList);
                              layout = layout + GetModuleTitle(eventHeading, userHash,
                                                        responseBodyArrayList);
                              layout = layout + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusThisIsStrandPost, userHash,
                                                        responseBodyArrayList);
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                    ReplaceSerfSpecialCodesInText(layout, userHash,
                                                        responseBodyArrayList),
                                    false, responseBodyArrayList);
                           }
                           else
                           {
                              if (eventText.StartsWith("~~file~~"))
                              {
                                 layout = GetSegmentsFromLongStringIntoString
                                       (eventText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                              }
                              else if (eventText.CompareTo("") != 0)
                              {
                                 layout = ReplaceSerfSpecialCodesInText(eventText,
                                             userHash, responseBodyArrayList);
                              }
                              if (formatCode == 1)
                              {
                                 layout = FormatAsciiForHtmlAppearance(layout, true, true);
                              }
                              else if (formatCode == 2)
                              {
                                 layout = ReformatStringSoLongestLineIsLimitedInLength
                                       (68, layout, false, userHash, responseBodyArrayList);
                                 layout = "<pre>" + layout + "</pre>";
                              }
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                           }
                        }
                        else if (item == 28)
                        {
                           itemKind = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusTypeSurvey, userHash,
                                                        responseBodyArrayList);
                           if (eventText.Trim().Length == 0)
                           {
                              layout = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusThisIsSurveyPre, userHash,
                                                        responseBodyArrayList);
                              layout = layout + GetModuleTitle(eventHeading, userHash,
                                                        responseBodyArrayList);
                              layout = layout + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusThisIsSurveyPost, userHash,
                                                        responseBodyArrayList);
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                    ReplaceSerfSpecialCodesInText(layout, userHash,
                                                        responseBodyArrayList),
                                    false, responseBodyArrayList);
                           }
                           else
                           {
                              if (eventText.StartsWith("~~file~~"))
                              {
                                 layout = GetSegmentsFromLongStringIntoString
                                       (eventText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                              }
                              else if (eventText.CompareTo("") != 0)
                              {
                                 layout = ReplaceSerfSpecialCodesInText(eventText,
                                             userHash, responseBodyArrayList);
                              }
                              if (formatCode == 1)
                              {
                                 layout = FormatAsciiForHtmlAppearance(layout, true, true);
                              }
                              else if (formatCode == 2)
                              {
                                 layout = ReformatStringSoLongestLineIsLimitedInLength
                                       (68, layout, false, userHash, responseBodyArrayList);
                                 layout = "<pre>" + layout + "</pre>";
                              }
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                           }
                        }
                        else if (item == 29)
                        {
                           itemKind = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusTypeAssessment, userHash,
                                                        responseBodyArrayList);
                           if (eventText.Trim().Length == 0)
                           {
                              layout = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusThisIsAssessPre, userHash,
                                                        responseBodyArrayList);
                              layout = layout + GetModuleTitle(eventHeading, userHash,
                                                        responseBodyArrayList);
                              layout = layout + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusThisIsAssessPost, userHash,
                                                        responseBodyArrayList);
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                    ReplaceSerfSpecialCodesInText(layout, userHash,
                                                        responseBodyArrayList),
                                    false, responseBodyArrayList);
                           }
                           else
                           {
                              if (eventText.StartsWith("~~file~~"))
                              {
                                 layout = GetSegmentsFromLongStringIntoString
                                       (eventText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                              }
                              else if (eventText.CompareTo("") != 0)
                              {
                                 layout = ReplaceSerfSpecialCodesInText(eventText,
                                             userHash, responseBodyArrayList);
                              }
                              if (formatCode == 1)
                              {
                                 layout = FormatAsciiForHtmlAppearance(layout, true, true);
                              }
                              else if (formatCode == 2)
                              {
                                 layout = ReformatStringSoLongestLineIsLimitedInLength
                                       (68, layout, false, userHash, responseBodyArrayList);
                                 layout = "<pre>" + layout + "</pre>";
                              }
                              AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                             layout, false, responseBodyArrayList);
                           }
                        }
                        else
                        {
                           if (eventText.StartsWith("~~file~~"))
                           {
                              layout = GetSegmentsFromLongStringIntoString
                                    (eventText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                           }
                           else if (eventText.CompareTo("") != 0)
                           {
                              layout = ReplaceSerfSpecialCodesInText(eventText,
                                          userHash, responseBodyArrayList);
                           }
                           if (formatCode == 1)
                           {
                              layout = FormatAsciiForHtmlAppearance(layout, true, true);
                           }
                           else if (formatCode == 2)
                           {
                              layout = ReformatStringSoLongestLineIsLimitedInLength
                                    (68, layout, false, userHash, responseBodyArrayList);
                              layout = "<pre>" + layout + "</pre>";
                           }
                           AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                          layout, false, responseBodyArrayList);
                        }
                        // Borderless wrapper around the item display and its status rows. It and
                        // the optional status table are closed together after the gallery and
                        // tracking rows, so any table opened in between must be closed before that
                        // point.
                        BeginHtmlSizedTable(c.bCenteringDueToSidebar, 0, 0, 0, 0,
                                                   "", "", responseBodyArrayList);
                        BeginHtmlTableRow(responseBodyArrayList);
                        BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", col2bg);
                        string itemPositionText = "" + index;
                        // Question, form and image map items render their interactive body here.
                        if (item == 13 || item == 14 || item == 15 || item == 16 ||
                            item == 17 || item == 18 || item == 31 || item == 32 ||
                            item == 33 || item == c.ITEM_DATABASE_VIEWER ||
                            item == c.ITEM_SEARCH_FORM ||
                            item == c.ITEM_LOGON_FORM ||
                            item == c.ITEM_LOGOUT_FORM || item == 23)
                        {
                           displayItem.HtmlDisplayItem(eventText,
                                 c.DISPLAYforSYLLABUS, 0, tempnumleftcols,
                                 itemPositionText, eventIDText, "", "", "", "", "", "",
                                 userHash, responseBodyArrayList);
                        }
                        tracking = (int)trackingArrayList[index];
                        weight = (int)weightArrayList[index];
                        deadline = (int)deadlineArrayList[index];

                        //decide whether this item gets a status table
                        bool statusTableOpen = false;
                        bool openStatusTable = true;
                        // The status table opens whenever the item is tracked or has a weight or
                        // deadline. Otherwise it opens only for types that report results, and for
                        // those only in modes 1 and 5 or when iLevel is 5 or more.
                        if (tracking != 1 && weight <= 0 && deadline <= 0)
                        {
                           bool reportable = item == 5 || item == 8 || item == 9 ||
                                 item == 22 || (item >= 13 && item <= 18) ||
                                 item == 19 || item == 20 || item == 28 || item == 29 ||
                                 item == 31 || item == 32 || item == 33 ||
                                 item == c.ITEM_DATABASE_VIEWER ||
                                 item == c.ITEM_SEARCH_FORM ||
                                 item == c.ITEM_LOGON_FORM ||
                                 item == c.ITEM_LOGOUT_FORM || item == 23;
                           if (!reportable)
                           {
                              openStatusTable = false;
                           }
                           else if (iViewMode != 1 && iViewMode != 5 && iLevel < 5)
                           {
                              openStatusTable = false;
                           }
                        }
                        if (openStatusTable)
                        {
                           // The spacer separates text from the status table for non-question
                           // items. Question bodies drawn by HtmlDisplayItem get none.
                           if (item != 23 && item != 31 && item != 32 && item != 33 &&
                               item != c.ITEM_DATABASE_VIEWER &&
                               item != c.ITEM_SEARCH_FORM &&
                               item != c.ITEM_LOGON_FORM &&
                               item != c.ITEM_LOGOUT_FORM &&
                               (item < 13 || item > 18))
                           {
                              AppendHtmlTransparentSpacer(7, userHash,
                                                        responseBodyArrayList);
                           }
                           BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                 iStatusBorder, iStatusCellSpacing, iStatusCellPadding,
                                 0, "\"100%\"", "", responseBodyArrayList);
                           statusTableOpen = true;
                        }
                        int recordCounter = -1;
                        int itemRecordCounter = -1;
                        // Web portfolio (type 5). Below iLevel 5, the fixed English explanation
                        // rows are shown instead of student data. From level 5 up, the student's
                        // own record drives the rows.
                        if (item == 5)
                        {
                           if (iLevel < 5)
                           {
                              layout = "This is a Web Portfolio assignment.  Students will "
                                     + "be provided with a submit button to click when they "
                                     + "have completed this assignment.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, webfolioIcon, null,
                                    "WebfolioIconAltText", layout, col2bg);
                              layout = "When you grade this assignment, the student will see "
                                     + "the grade in this box.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, gradeIcon, null,
                                    "GradeIconAltText", layout, col2bg);
                              layout = "If you leave a comment about the student's answer, "
                                     + "the student will see your comment in this box.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, commentIcon, null,
                                    "CommentIconAltText", layout, col2bg);
                           }
                           else
                           {
                              eventID = (int)eventIDArrayList[index];
                              recordCounter = findRecordOfEventInEventIDArrayList
                                    (eventID, recordsEventIDArrayList, userHash,
                                                        responseBodyArrayList);
                              // No record yet, so offer the submit link.
                              if (recordCounter == -1)
                              {
                                 layout = GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusFolioSubmitBegin,
                                       userHash, responseBodyArrayList);
                                 eventID = (int)eventIDArrayList[index];
                                 layout = layout + "<a href=\"http://" +
                                       c.sMyIPAddress +
                                       "/Default.aspx?SubmitWebfolio" + eventID + "\">" +
                                       GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusFolioSubmitSubmit,
                                          userHash, responseBodyArrayList) + "</a>";
                                 layout = layout + GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusFolioSubmitEnd,
                                       userHash, responseBodyArrayList);
                                 appendSyllabusIconTextTableRow(userHash,
                                       responseBodyArrayList, webdir, webfolioIcon, null,
                                       "WebfolioIconAltText", layout, col2bg);
                              }
                              else
                              {
                                 layout = GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusFolioSubmitted,
                                       userHash, responseBodyArrayList);
                                 layout = layout + "<br>";
                                 prefix = (string)recordsResponseArrayList[recordCounter];
                                 if (prefix.StartsWith("~~file~~"))
                                 {
                                    prefix = GetSegmentsFromLongStringIntoString
                                          (prefix.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                 }
                                 // A stored response has the form "link~~Commentary~~text", split
                                 // at the 14-character marker. Example: "A~~Commentary~~B" gives
                                 // link A and commentary B. Without the marker the whole response
                                 // is the link.
                                 int indexOfCommentary = prefix.IndexOf("~~Commentary~~");
                                 string commentary = "";
                                 if (indexOfCommentary != -1)
                                 {
                                    commentary = prefix.Substring(indexOfCommentary + 14);
                                    prefix = "" + prefix.Substring(0, indexOfCommentary);
                                 }
                                 convertedText = ConvertHtmlHexCodesToChars(prefix, false);
                                 // The link is HTML-encoded both as the attribute and as the
                                 // visible text.
                                 convertedText = "<a href=\"" +
                                       HttpUtility.HtmlAttributeEncode(convertedText) + "\">" +
                                       HttpUtility.HtmlEncode(convertedText) + "</a>";
                                 if (commentary.Length > 0)
                                 {
                                    commentary = ConvertHtmlHexCodesToChars(commentary,
                                                                        false);
                                    int responseFormat = (int)
                                          recordsResponseFormatArrayList[recordCounter];
                                    if (responseFormat == 1)
                                    {
                                       commentary = FormatAsciiForHtmlAppearance
                                             (commentary, true, true);
                                    }
                                    else if (responseFormat == 2)
                                    {
                                       commentary =
                                          ReformatStringSoLongestLineIsLimitedInLength
                                             (68, commentary, false, userHash,
                                                       responseBodyArrayList);
                                       commentary = "<pre>" + commentary + "</pre>";
                                    }
                                    convertedText = convertedText + "<p>" + commentary;
                                 }
                                 layout = layout + convertedText;
                                 appendSyllabusIconTextTableRow(userHash,
                                       responseBodyArrayList, webdir, webqueryIcon, null,
                                       "WebqueryIconAltText", layout, col2bg);
                                 grade = (string)recordsGradeArrayList[recordCounter];
                                 // An empty grade means not yet graded, so the student is offered
                                 // the same submit link to change the work.
                                 if (grade == null || grade.CompareTo("") == 0)
                                 {
                                    // IF NO GRADE this instructed to come back later
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusStillCanChangeBegin,
                                          userHash, responseBodyArrayList);
                                    eventID = (int)eventIDArrayList[index];
                                    layout = layout + "<a href=\"http://" +
                                          c.sMyIPAddress +
                                          "/Default.aspx?SubmitWebfolio" + eventID +
                                          "\">" + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusStillCanChangeHyper,
                                             userHash, responseBodyArrayList) + "</a>";
                                    layout = layout + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusStillCanChangeEnd,
                                          userHash, responseBodyArrayList);
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, gradeIcon, null,
                                          "GradeIconAltText", layout, col2bg);
                                 }
                                 else
                                 {
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusYourGradeBegin,
                                          userHash, responseBodyArrayList) + grade +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusYourGradeEnd,
                                          userHash, responseBodyArrayList);
                                    // A revision flag of 1 adds a retry link after the grade.
                                    selection = (int)recordsRevisionArrayList[recordCounter];
                                    if (selection == 1)
                                    {
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryBegin,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?SubmitWebfolio" + eventID +
                                             "\">" + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryHyper,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, gradeIcon, null,
                                          "GradeIconAltText", layout, col2bg);
                                 }
                                 comment = (string)recordsCommentArrayList[recordCounter];
                                 if (comment != null && comment.CompareTo("") != 0)
                                 {
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusInstructorComment,
                                          userHash, responseBodyArrayList);
                                    if (comment.StartsWith("~~file~~"))
                                    {
                                       comment = GetSegmentsFromLongStringIntoString
                                             (comment.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                    }
                                    convertedText = ConvertHtmlHexCodesToChars(comment,
                                                                        false);
                                    commentFormat = (int)
                                          recordsCommentFormatArrayList[recordCounter];
                                    if (commentFormat == 1)
                                    {
                                       convertedText = FormatAsciiForHtmlAppearance
                                             (convertedText, true, true);
                                    }
                                    else if (commentFormat == 2)
                                    {
                                       convertedText =
                                          ReformatStringSoLongestLineIsLimitedInLength
                                             (68, convertedText, false, userHash,
                                                       responseBodyArrayList);
                                       convertedText = "<pre>" + convertedText + "</pre>";
                                    }
                                    layout = layout + convertedText;
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, commentIcon,
                                          null, "CommentIconAltText", layout, col2bg);
                                 }
                                 // Lateness needs a deadline and a class date. The cutoff is the
                                 // date built from day class + deadline + 1. Example: a class on
                                 // the 10th with deadline 3 puts the cutoff at the 14th, so a
                                 // submission on the 13th is on time. The due date printed further
                                 // down is the 13th.
                                 if (deadline > 0 && classDateIndex != -1)
                                 {
                                    whenSubmitted = (long)recordsTimeArrayList[recordCounter];
                                    classDate = new JavaDate(classStart);
                                    yearint = classDate.getYear();
                                    monthint = classDate.getMonth();
                                    dateint = classDate.getDate();
                                    dueDate = new JavaDate(yearint, monthint,
                                                          dateint + deadline + 1);
                                    dueTime = dueDate.getTime();
                                    if (whenSubmitted > dueTime)
                                    {
                                       daysLate = DaysSinceBaseline(dueTime, whenSubmitted);
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLateBegin, userHash,
                                             responseBodyArrayList) + daysLate;
                                       // The singular word is used for 0 or 1 day, the plural
                                       // above 1.
                                       if (daysLate > 1)
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusLateDayPlural,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusLateDayWord,
                                                userHash, responseBodyArrayList);
                                       }
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLateEnd, userHash,
                                                        responseBodyArrayList);
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, lateIcon,
                                             null, "LateIconAltText", layout, col2bg);
                                    }
                                 }
                              }
                           }
                        }  //end Webfolio
                        // Observational items (8) get only an explanatory row; no student record
                        // is looked up.
                        if (item == 8)
                        {
                           layout = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusObserveExplain, userHash,
                                                        responseBodyArrayList);
                           appendSyllabusIconTextTableRow(userHash, responseBodyArrayList,
                                 webdir, observationalIcon, null,
                                 "ObservationalIconAltText", layout, col2bg);
                        }
                        // Web query (9) follows the portfolio pattern, with its own submit page
                        // and no commentary split.
                        if (item == 9)
                        {
                           if (iLevel < 5)
                           {
                              layout = "This is a Web Query assignment.  Students will "
                                     + "be provided with a submit button to click when they "
                                     + "have completed this assignment.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, webqueryIcon, null,
                                    "WebqueryIconAltText", layout, col2bg);
                              layout = "When you grade this assignment, the student will see "
                                     + "the grade in this box.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, gradeIcon, null,
                                    "GradeIconAltText", layout, col2bg);
                              layout = "If you leave a comment about the student's answer, "
                                     + "the student will see your comment in this box.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, commentIcon, null,
                                    "CommentIconAltText", layout, col2bg);
                           }
                           else
                           {
                              eventID = (int)eventIDArrayList[index];
                              recordCounter = findRecordOfEventInEventIDArrayList
                                    (eventID, recordsEventIDArrayList, userHash,
                                                        responseBodyArrayList);
                              if (recordCounter == -1)
                              {
                                 layout = GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusQuerySubmitBegin,
                                       userHash, responseBodyArrayList);
                                 layout = layout + "<a href=\"http://" +
                                       c.sMyIPAddress +
                                       "/Default.aspx?SubmitWebquery" + eventID + "\">" +
                                       GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusQuerySubmitSubmit,
                                          userHash, responseBodyArrayList) + "</a>";
                                 layout = layout + GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusQuerySubmitEnd,
                                       userHash, responseBodyArrayList);
                                 appendSyllabusIconTextTableRow(userHash,
                                       responseBodyArrayList, webdir, webqueryIcon, null,
                                       "WebqueryIconAltText", layout, col2bg);
                              }
                              else
                              {
                                 layout = GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusQuerySubmitted,
                                       userHash, responseBodyArrayList);
                                 layout = layout + "<br>";
                                 prefix = (string)recordsResponseArrayList[recordCounter];
                                 if (prefix.StartsWith("~~file~~"))
                                 {
                                    prefix = GetSegmentsFromLongStringIntoString
                                          (prefix.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                 }
                                 // The whole stored response is converted and then formatted by
                                 // its response format; no commentary marker is looked for.
                                 convertedText = ConvertHtmlHexCodesToChars(prefix, false);
                                 int responseFormat = (int)
                                       recordsResponseFormatArrayList[recordCounter];
                                 if (responseFormat == 1)
                                 {
                                    convertedText = FormatAsciiForHtmlAppearance
                                          (convertedText, true, true);
                                 }
                                 else if (responseFormat == 2)
                                 {
                                    convertedText =
                                       ReformatStringSoLongestLineIsLimitedInLength
                                          (68, convertedText, false, userHash,
                                                       responseBodyArrayList);
                                    convertedText = "<pre>" + convertedText + "</pre>";
                                 }
                                 layout = layout + convertedText;
                                 appendSyllabusIconTextTableRow(userHash,
                                       responseBodyArrayList, webdir, webqueryIcon, null,
                                       "WebQueryIconAltText", layout, col2bg);
                                 grade = (string)recordsGradeArrayList[recordCounter];
                                 if (grade == null || grade.CompareTo("") == 0)
                                 {
                                    // IF NO GRADE this instructed to come back later
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusStillCanChangeBegin,
                                          userHash, responseBodyArrayList);
                                    eventID = (int)eventIDArrayList[index];
                                    layout = layout + "<a href=\"http://" +
                                          c.sMyIPAddress +
                                          "/Default.aspx?SubmitWebquery" + eventID +
                                          "\">" + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusStillCanChangeHyper,
                                             userHash, responseBodyArrayList) + "</a>";
                                    layout = layout + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusStillCanChangeEnd,
                                          userHash, responseBodyArrayList);
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, gradeIcon, null,
                                          "GradeIconAltText", layout, col2bg);
                                 }
                                 else
                                 {
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusYourGradeBegin,
                                          userHash, responseBodyArrayList) + grade +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusYourGradeEnd,
                                          userHash, responseBodyArrayList);
                                    selection = (int)recordsRevisionArrayList[recordCounter];
                                    if (selection == 1)
                                    {
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryBegin,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?SubmitWebquery" + eventID +
                                             "\">" + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryHyper,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, gradeIcon, null,
                                          "GradeIconAltText", layout, col2bg);
                                 }
                                 comment = (string)recordsCommentArrayList[recordCounter];
                                 if (comment != null && comment.CompareTo("") != 0)
                                 {
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusInstructorComment,
                                          userHash, responseBodyArrayList);
                                    if (comment.StartsWith("~~file~~"))
                                    {
                                       comment = GetSegmentsFromLongStringIntoString
                                             (comment.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                    }
                                    convertedText = ConvertHtmlHexCodesToChars(comment,
                                                                        false);
                                    commentFormat = (int)
                                          recordsCommentFormatArrayList[recordCounter];
                                    if (commentFormat == 1)
                                    {
                                       convertedText = FormatAsciiForHtmlAppearance
                                             (convertedText, true, true);
                                    }
                                    else if (commentFormat == 2)
                                    {
                                       convertedText =
                                          ReformatStringSoLongestLineIsLimitedInLength
                                             (68, convertedText, false, userHash,
                                                       responseBodyArrayList);
                                       convertedText = "<pre>" + convertedText + "</pre>";
                                    }
                                    layout = layout + convertedText;
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, commentIcon,
                                          null, "CommentIconAltText", layout, col2bg);
                                 }
                                 if (deadline > 0 && classDateIndex != -1)
                                 {
                                    whenSubmitted = (long)recordsTimeArrayList[recordCounter];
                                    classDate = new JavaDate(classStart);
                                    yearint = classDate.getYear();
                                    monthint = classDate.getMonth();
                                    dateint = classDate.getDate();
                                    dueDate = new JavaDate(yearint, monthint,
                                                          dateint + deadline + 1);
                                    dueTime = dueDate.getTime();
                                    if (whenSubmitted > dueTime)
                                    {
                                       daysLate = DaysSinceBaseline(dueTime, whenSubmitted);
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLateBegin, userHash,
                                             responseBodyArrayList) + daysLate;
                                       if (daysLate > 1)
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusLateDayPlural,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusLateDayWord,
                                                userHash, responseBodyArrayList);
                                       }
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLateEnd, userHash,
                                                        responseBodyArrayList);
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, lateIcon,
                                             null, "LateIconAltText", layout, col2bg);
                                    }
                                 }
                              }
                           }
                        }  //end Webquery
                        // File assignment (22) follows the same pattern, with its own submit page
                        // and icon.
                        if (item == 22)
                        {
                           if (iLevel < 5)
                           {
                              layout = "This is a Submit File assignment.  Students will "
                                     + "be provided with a submit button to click when they "
                                     + "have completed this assignment.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, webqueryIcon, null,
                                    "WebqueryIconAltText", layout, col2bg);
                              layout = "When you grade this assignment, the student will see "
                                     + "the grade in this box.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, gradeIcon, null,
                                    "GradeIconAltText", layout, col2bg);
                              layout = "If you leave a comment about the student's answer, "
                                     + "the student will see your comment in this box.";
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, commentIcon, null,
                                    "CommentIconAltText", layout, col2bg);
                           }
                           else
                           {
                              eventID = (int)eventIDArrayList[index];
                              recordCounter = findRecordOfEventInEventIDArrayList
                                    (eventID, recordsEventIDArrayList, userHash,
                                                        responseBodyArrayList);
                              if (recordCounter == -1)
                              {
                                 layout = GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusFileSubmitBegin,
                                       userHash, responseBodyArrayList);
                                 layout = layout + "<a href=\"http://" +
                                       c.sMyIPAddress +
                                       "/Default.aspx?SubmitFileAssignment" + eventID +
                                       "\">" + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusFileSubmitSubmit,
                                          userHash, responseBodyArrayList) + "</a>";
                                 layout = layout + GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusFileSubmitEnd,
                                       userHash, responseBodyArrayList);
                                 appendSyllabusIconTextTableRow(userHash,
                                       responseBodyArrayList, webdir, webqueryIcon, null,
                                       "WebqueryIconAltText", layout, col2bg);
                              }
                              else
                              {
                                 layout = GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusFileSubmitted,
                                       userHash, responseBodyArrayList);
                                 layout = layout + "<br>";
                                 prefix = (string)recordsResponseArrayList[recordCounter];
                                 if (prefix.StartsWith("~~file~~"))
                                 {
                                    prefix = GetSegmentsFromLongStringIntoString
                                          (prefix.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                 }
                                 convertedText = ConvertHtmlHexCodesToChars(prefix, false);
                                 // Commentary is split off before the "~~~" cut, so a "~~~" inside
                                 // the commentary cannot remove it. Example:
                                 // "A~~~B~~Commentary~~C" shows "A" with commentary "C".
                                 int indexOfCommentary = prefix.IndexOf("~~Commentary~~");
                                 string commentary = "";
                                 if (indexOfCommentary != -1)
                                 {
                                    commentary = prefix.Substring(indexOfCommentary + 14);
                                    convertedText = "" +
                                          prefix.Substring(0, indexOfCommentary);
                                 }
                                 // Only the part before the first "~~~" is shown.
                                 int indexOfSeparator = convertedText.IndexOf("~~~");
                                 if (indexOfSeparator != -1)
                                 {
                                    convertedText = "" +
                                          convertedText.Substring(0, indexOfSeparator);
                                 }
                                 if (commentary.Length > 0)
                                 {
                                    commentary = ConvertHtmlHexCodesToChars(commentary,
                                                                        false);
                                    int responseFormat = (int)
                                          recordsResponseFormatArrayList[recordCounter];
                                    if (responseFormat == 1)
                                    {
                                       commentary = FormatAsciiForHtmlAppearance
                                             (commentary, true, true);
                                    }
                                    else if (responseFormat == 2)
                                    {
                                       commentary =
                                          ReformatStringSoLongestLineIsLimitedInLength
                                             (68, commentary, false, userHash,
                                                       responseBodyArrayList);
                                       commentary = "<pre>" + commentary + "</pre>";
                                    }
                                    convertedText = convertedText + "<p>" + commentary;
                                 }
                                 // The combined text, commentary included, goes through the
                                 // plain-text formatting.
                                 convertedText = FormatAsciiForHtmlAppearance
                                       (convertedText, true, true);
                                 layout = layout + convertedText;
                                 appendSyllabusIconTextTableRow(userHash,
                                       responseBodyArrayList, webdir, fileIcon, null,
                                       "FileIconAltText", layout, col2bg);
                                 grade = (string)recordsGradeArrayList[recordCounter];
                                 if (grade == null || grade.CompareTo("") == 0)
                                 {
                                    // IF NO GRADE this instructed to come back later
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusStillCanChangeBegin,
                                          userHash, responseBodyArrayList);
                                    eventID = (int)eventIDArrayList[index];
                                    layout = layout + "<a href=\"http://" +
                                          c.sMyIPAddress +
                                          "/Default.aspx?SubmitFileAssignment" + eventID +
                                          "\">" + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusStillCanChangeHyper,
                                             userHash, responseBodyArrayList) + "</a>";
                                    layout = layout + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusStillCanChangeEnd,
                                          userHash, responseBodyArrayList);
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, gradeIcon, null,
                                          "GradeIconAltText", layout, col2bg);
                                 }
                                 else
                                 {
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusYourGradeBegin,
                                          userHash, responseBodyArrayList) + grade +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusYourGradeEnd,
                                          userHash, responseBodyArrayList);
                                    selection = (int)recordsRevisionArrayList[recordCounter];
                                    if (selection == 1)
                                    {
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryBegin,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?SubmitFileAssignment" + eventID +
                                             "\">" + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryHyper,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusGradeRetryEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, gradeIcon, null,
                                          "GradeIconAltText", layout, col2bg);
                                 }
                                 comment = (string)recordsCommentArrayList[recordCounter];
                                 if (comment != null && comment.CompareTo("") != 0)
                                 {
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusInstructorComment,
                                          userHash, responseBodyArrayList);
                                    if (comment.StartsWith("~~file~~"))
                                    {
                                       comment = GetSegmentsFromLongStringIntoString
                                             (comment.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                    }
                                    convertedText = ConvertHtmlHexCodesToChars(comment,
                                                                        false);
                                    commentFormat = (int)
                                          recordsCommentFormatArrayList[recordCounter];
                                    if (commentFormat == 1)
                                    {
                                       convertedText = FormatAsciiForHtmlAppearance
                                             (convertedText, true, true);
                                    }
                                    else if (commentFormat == 2)
                                    {
                                       convertedText =
                                          ReformatStringSoLongestLineIsLimitedInLength
                                             (68, convertedText, false, userHash,
                                                       responseBodyArrayList);
                                       convertedText = "<pre>" + convertedText + "</pre>";
                                    }
                                    layout = layout + convertedText;
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, commentIcon,
                                          null, "CommentIconAltText", layout, col2bg);
                                 }
                                 if (deadline > 0 && classDateIndex != -1)
                                 {
                                    whenSubmitted = (long)recordsTimeArrayList[recordCounter];
                                    classDate = new JavaDate(classStart);
                                    yearint = classDate.getYear();
                                    monthint = classDate.getMonth();
                                    dateint = classDate.getDate();
                                    dueDate = new JavaDate(yearint, monthint,
                                                          dateint + deadline + 1);
                                    dueTime = dueDate.getTime();
                                    if (whenSubmitted > dueTime)
                                    {
                                       daysLate = DaysSinceBaseline(dueTime, whenSubmitted);
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLateBegin, userHash,
                                             responseBodyArrayList) + daysLate;
                                       if (daysLate > 1)
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusLateDayPlural,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusLateDayWord,
                                                userHash, responseBodyArrayList);
                                       }
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLateEnd, userHash,
                                                        responseBodyArrayList);
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, lateIcon,
                                             null, "LateIconAltText", layout, col2bg);
                                    }
                                 }
                              }
                           }
                        }  //end File
                        // Modules and questions: pick the icon, then work out whether the module
                        // can be taken now.
                        if (item == 23 || item == 28 || item == 29 || item == 31 ||
                            (item >= 13 && item <= 20))
                        {
                           //set up the icon file path
                           if (item == 13)
                           {
                              itemIcon = TrueFalseIcon;
                           }
                           else if (item == 14)
                           {
                              itemIcon = MultipleChoiceIcon;
                           }
                           else if (item == 15)
                           {
                              itemIcon = FillInIcon;
                           }
                           else if (item == 16)
                           {
                              itemIcon = ShortAnswerIcon;
                           }
                           else if (item == 17)
                           {
                              itemIcon = SliderIcon;
                           }
                           else if (item == 18)
                           {
                              itemIcon = ExpositoryIcon;
                           }
                           else if (item == 19)
                           {
                              itemIcon = ExamIcon;
                           }
                           else if (item == 20)
                           {
                              itemIcon = StrandIcon;
                           }
                           else if (item == 23)
                           {
                              itemIcon = ImageMapIcon;
                           }
                           else if (item == 28)
                           {
                              itemIcon = SurveyIcon;
                           }
                           else if (item == 29)
                           {
                              itemIcon = DiagnosticIcon;
                           }
                           else if (item == 31)
                           {
                              itemIcon = (string)userHash["ExternallyScoredObjectIcon"];
                           }
                           else if (item == 32)
                           {
                              itemIcon = (string)userHash["UngradedExternalProcessIcon"];
                           }
                           else if (item == 33)
                           {
                              itemIcon = (string)userHash["TicketOfficeIcon"];
                           }
                           else if (item == c.ITEM_DATABASE_VIEWER)
                           {
                              itemIcon = (string)userHash["DatabaseViewerIcon"];
                           }
                           else if (item == c.ITEM_SEARCH_FORM)
                           {
                              itemIcon = (string)userHash["SearchFormIcon"];
                           }
                           else if (item == c.ITEM_LOGON_FORM)
                           {
                              itemIcon = (string)userHash["LogonFormIcon"];
                           }
                           else if (item == c.ITEM_LOGOUT_FORM)
                           {
                              itemIcon = (string)userHash["LogoutFormIcon"];
                           }

                           //work out whether the module can be taken now
                           if (item == 19)
                           {
                              // The heading of a module entry holds the module ID. Convert.ToInt32
                              // throws FormatException if it is not numeric.
                              moduleID = System.Convert.ToInt32(eventHeading);
                              delayDays = GetDelayDaysOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                              aheadDays = GetAheadDaysOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                              juststart = GetStartTimeOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                              juststop = GetStopTimeOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                              late = false;
                              early = false;
                              outsideHours = false;
                              // With delayDays above 0 the exam is late once now passes the date
                              // class + delayDays + 1. Example: a class on the 10th with 2 delay
                              // days is late after the 13th's timestamp.
                              if (classStart != -1 && delayDays > 0)
                              {
                                 startDate = new JavaDate(classStart);
                                 startYear = startDate.getYear();
                                 startMonth = startDate.getMonth();
                                 startDay = startDate.getDate();
                                 lateDate = new JavaDate(startYear, startMonth,
                                                         startDay + delayDays + 1);
                                 lateTime = lateDate.getTime();
                                 if (servertimems > lateTime)
                                 {
                                    late = true;
                                 }
                              }
                              // delayDays of -1 makes the exam late from the day after the class.
                              if (classStart != -1 && delayDays == -1)
                              {
                                 startDate = new JavaDate(classStart);
                                 startYear = startDate.getYear();
                                 startMonth = startDate.getMonth();
                                 startDay = startDate.getDate();
                                 lateDate = new JavaDate(startYear, startMonth,
                                                         startDay + 1);
                                 lateTime = lateDate.getTime();
                                 if (servertimems > lateTime)
                                 {
                                    late = true;
                                 }
                              }
                              // With aheadDays above 0 the exam opens that many days before the
                              // class day. Example: a class on the 10th with 3 ahead days opens on
                              // the 7th.
                              if (classStart != -1 && aheadDays > 0)
                              {
                                 startDate = new JavaDate(classStart);
                                 startYear = startDate.getYear();
                                 startMonth = startDate.getMonth();
                                 startDay = startDate.getDate();
                                 openDate = new JavaDate(startYear, startMonth,
                                                         startDay - aheadDays);
                                 openTime = openDate.getTime();
                                 if (servertimems < openTime)
                                 {
                                    early = true;
                                 }
                              }
                              // aheadDays of -1 opens the exam on the class day itself. Any other
                              // value sets no early limit.
                              if (classStart != -1 && aheadDays == -1)
                              {
                                 startDate = new JavaDate(classStart);
                                 startYear = startDate.getYear();
                                 startMonth = startDate.getMonth();
                                 startDay = startDate.getDate();
                                 openDate = new JavaDate(startYear, startMonth, startDay);
                                 openTime = openDate.getTime();
                                 if (servertimems < openTime)
                                 {
                                    early = true;
                                 }
                              }
                              // Daily window in seconds since midnight, applied only when both
                              // ends are set and the stop comes after the start. Seconds are
                              // ignored: at 17:00:45 with a stop of 61200 (17:00) the time counts
                              // as 61200 and is still inside; at 17:01 it is 61260 and outside.
                              if (juststart != -1 && juststop != -1 && juststop > juststart)
                              {
                                 int hours = sdate.getHours();
                                 int minutes = sdate.getMinutes();
                                 long secondsToday = hours * 3600 + minutes * 60;
                                 if (secondsToday < juststart || secondsToday > juststop)
                                 {
                                    outsideHours = true;
                                 }
                              }
                           }
                           // Strands, surveys and assessments check only the delay; early and
                           // outsideHours stay false for them.
                           if (item == 20)
                           {
                              moduleID = System.Convert.ToInt32(eventHeading);
                              delayDays = GetDelayDaysOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                              late = false;
                              early = false;
                              outsideHours = false;
                              if (classStart != -1 && delayDays > 0)
                              {
                                 startDate = new JavaDate(classStart);
                                 startYear = startDate.getYear();
                                 startMonth = startDate.getMonth();
                                 startDay = startDate.getDate();
                                 lateDate = new JavaDate(startYear, startMonth,
                                                         startDay + delayDays + 1);
                                 lateTime = lateDate.getTime();
                                 if (servertimems > lateTime)
                                 {
                                    late = true;
                                 }
                              }
                           }
                           if (item == 28)
                           {
                              moduleID = System.Convert.ToInt32(eventHeading);
                              delayDays = GetDelayDaysOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                              late = false;
                              early = false;
                              outsideHours = false;
                              if (classStart != -1 && delayDays > 0)
                              {
                                 startDate = new JavaDate(classStart);
                                 startYear = startDate.getYear();
                                 startMonth = startDate.getMonth();
                                 startDay = startDate.getDate();
                                 lateDate = new JavaDate(startYear, startMonth,
                                                         startDay + delayDays + 1);
                                 lateTime = lateDate.getTime();
                                 if (servertimems > lateTime)
                                 {
                                    late = true;
                                 }
                              }
                           }
                           if (item == 29)
                           {
                              moduleID = System.Convert.ToInt32(eventHeading);
                              delayDays = GetDelayDaysOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                              late = false;
                              early = false;
                              outsideHours = false;
                              if (classStart != -1 && delayDays > 0)
                              {
                                 startDate = new JavaDate(classStart);
                                 startYear = startDate.getYear();
                                 startMonth = startDate.getMonth();
                                 startDay = startDate.getDate();
                                 lateDate = new JavaDate(startYear, startMonth,
                                                         startDay + delayDays + 1);
                                 lateTime = lateDate.getTime();
                                 if (servertimems > lateTime)
                                 {
                                    late = true;
                                 }
                              }
                           }
                           // Below iLevel 5 a preview sentence replaces the student status. The
                           // link is built as <launch constant>.<module ID>.<event ID>.<syllabus
                           // ID>.
                           if (iLevel < 5)
                           {
                              layout = "After students complete this " +
                                    itemKind.ToLower() +
                                    ", they will see their score in this box.";
                              if (item == 19)
                              {
                                 layout = "After students complete this exam, they will " +
                                          "see their score in this box.";
                                 layout = layout + " You may <a href=\"http://" +
                                       c.sMyIPAddress + "/Default.aspx?takeExam" +
                                       c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                       eventHeading + "." + eventID + "." + iSyllabusID +
                                       "\">preview this exam</a> to see how it will be " +
                                       "administered.";
                              }
                              else if (item == 20)
                              {
                                 layout = "After students complete this strand, they will " +
                                          "see their results in this box.";
                                 layout = layout + " You may <a href=\"http://" +
                                       c.sMyIPAddress + "/Default.aspx?beginStrand" +
                                       c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                       eventHeading + "." + eventID + "." + iSyllabusID +
                                       "\">preview this strand</a> to see how it will be " +
                                       "presented.";
                              }
                              else if (item == 28)
                              {
                                 layout = "After students complete this survey, they will " +
                                          "see their results in this box.";
                                 layout = layout + " You may <a href=\"http://" +
                                       c.sMyIPAddress + "/Default.aspx?takeSurvey" +
                                       c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                       eventHeading + "." + eventID + "." + iSyllabusID +
                                       "\">preview this survey</a> to see how it will be " +
                                       "presented.";
                              }
                              else if (item == 29)
                              {
                                 layout = "After students complete this self-assessment, " +
                                          "they will see their results in this box.";
                                 layout = layout + " You may <a href=\"http://" +
                                       c.sMyIPAddress +
                                       "/Default.aspx?beginDiagnostic" +
                                       c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                       eventHeading + "." + eventID + "." + iSyllabusID +
                                       "\">preview this assessment</a> to see how it will " +
                                       "be presented.";
                              }
                              // Question types can reach here without a status table, because the
                              // decision above left it closed for them. It is opened now so the
                              // row has a table to sit in.
                              if (!statusTableOpen)
                              {
                                 BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                       iStatusBorder, iStatusCellSpacing,
                                       iStatusCellPadding, 0, "\"100%\"", "",
                                                        responseBodyArrayList);
                                 statusTableOpen = true;
                              }
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, gradeIcon, null,
                                    "GradeIconAltText", layout, col2bg);
                           }
                           else
                           {
                              eventID = (int)eventIDArrayList[index];
                              recordCounter = findRecordOfEventInEventIDArrayList
                                    (eventID, recordsEventIDArrayList, userHash,
                                                        responseBodyArrayList);
                              // The student has no record for this item yet.
                              if (recordCounter == -1)
                              {
                                 if (!statusTableOpen)
                                 {
                                    BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                          iStatusBorder, iStatusCellSpacing,
                                          iStatusCellPadding, 0, "\"100%\"", "",
                                                        responseBodyArrayList);
                                    statusTableOpen = true;
                                 }
                                 if (item == 19)
                                 {
                                    moduleMode = GetModeOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                                    // Practice mode (1) is reported first, then a broken-off
                                    // attempt, then not started. The availability note follows in
                                    // this order: deadline passed, not open yet, outside hours,
                                    // otherwise a take link.
                                    if (moduleMode == 1)
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusPracticeExam,
                                             userHash, responseBodyArrayList);
                                    }
                                    else if (exam.didStudentBreakOutOfModule(moduleID,
                                             iUserID, iClassID, iSyllabusID, eventID,
                                             userHash, responseBodyArrayList))
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusInterruptExam,
                                             userHash, responseBodyArrayList);
                                    }
                                    else
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusNotStartedExam,
                                             userHash, responseBodyArrayList);
                                    }
                                    if (late)
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamDeadlinePassed,
                                             userHash, responseBodyArrayList);
                                    }
                                    else if (early)
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamCannotStartYetBegin,
                                             userHash, responseBodyArrayList) +
                                             SerfDateString(openTime, false, false) +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamCannotStartYetEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    else if (outsideHours)
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamCannotTakeNowBegin,
                                             userHash, responseBodyArrayList) +
                                             DisplayHourMinute(juststart) +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamCannotTakeNowMiddle,
                                             userHash, responseBodyArrayList) +
                                             DisplayHourMinute(juststop) +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamCannotTakeNowEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    else
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamCanTakeBegin,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?takeExam" +
                                             c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                             eventHeading + "." + eventID + "." +
                                             iSyllabusID + "\">" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamCanTakeHyper,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamCanTakeEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, itemIcon, null,
                                          "ItemIconAltText", layout, col2bg);
                                 }
                                 else if (item == 20)
                                 {
                                    moduleMode = GetModeOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                                    // Strands report practice, broken-off or not started the same
                                    // way. Only the deadline can block the take link.
                                    if (moduleMode == 1)
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusPracticeTutorial,
                                             userHash, responseBodyArrayList);
                                    }
                                    else if (exam.didStudentBreakOutOfModule(moduleID,
                                             iUserID, iClassID, iSyllabusID, eventID,
                                             userHash, responseBodyArrayList))
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusInterruptTutorial,
                                             userHash, responseBodyArrayList);
                                    }
                                    else
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusNotStartedTutorial,
                                             userHash, responseBodyArrayList);
                                    }
                                    if (late)
                                    {
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusTutorialDeadlinePassed,
                                             userHash, responseBodyArrayList);
                                    }
                                    else
                                    {
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusTutorialCanTakeBegin,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?beginStrand" +
                                             c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                             eventHeading + "." + eventID + "." +
                                             iSyllabusID + "\">" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusTutorialCanTakeHyper,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusTutorialCanTakeEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, itemIcon, null,
                                          "ItemIconAltText", layout, col2bg);
                                 }
                                 else if (item == 28)
                                 {
                                    moduleMode = GetModeOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                                    bool completedSurvey = false;
                                    // A survey that the student began but has no record for is
                                    // reported as completed, with review and retake links.
                                    // completedSurvey then suppresses the plain take link.
                                    if (exam.didStudentBreakOutOfModule(moduleID, iUserID,
                                          iClassID, iSyllabusID, eventID, userHash,
                                                        responseBodyArrayList))
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusInterruptSurvey,
                                             userHash, responseBodyArrayList);
                                    }
                                    else if (exam.didStudentBeginModule(moduleID, iUserID,
                                          iClassID, iSyllabusID, eventID, userHash,
                                                        responseBodyArrayList))
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusCompletedSurveyBegin,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?reviewSurvey" +
                                             c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                             eventHeading + "." + eventID + "." +
                                             iSyllabusID + "\">" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusCompletedSurveyHyper1,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusCompletedSurveyMiddle,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?takeSurvey" +
                                             c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                             eventHeading + "." + eventID + "." +
                                             iSyllabusID + "\">" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusCompletedSurveyHyper2,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusCompletedSurveyEnd,
                                             userHash, responseBodyArrayList);
                                       completedSurvey = true;
                                    }
                                    else
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusSurveyNotStarted,
                                             userHash, responseBodyArrayList);
                                    }
                                    if (late)
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusSurveyDeadlinePassed,
                                             userHash, responseBodyArrayList);
                                    }
                                    else if (!completedSurvey)
                                    {
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusSurveyCanTakeBegin,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?takeSurvey" +
                                             c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                             eventHeading + "." + eventID + "." +
                                             iSyllabusID + "\">" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusSurveyCanTakeHyper,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusSurveyCanTakeEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, itemIcon, null,
                                          "ItemIconAltText", layout, col2bg);
                                 }
                                 else if (item == 29)
                                 {
                                    moduleMode = GetModeOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                                    // Assessments have no practice check; only a broken-off
                                    // attempt or not started is reported.
                                    if (exam.didStudentBreakOutOfModule(moduleID, iUserID,
                                          iClassID, iSyllabusID, eventID, userHash,
                                                        responseBodyArrayList))
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusInterruptAssess,
                                             userHash, responseBodyArrayList);
                                    }
                                    else
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusAssessNotStarted,
                                             userHash, responseBodyArrayList);
                                    }
                                    if (late)
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusAssessDeadlinePassed,
                                             userHash, responseBodyArrayList);
                                    }
                                    else
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusAssessCanTakeBegin,
                                             userHash, responseBodyArrayList) +
                                             "<a href=\"http://" + c.sMyIPAddress +
                                             "/Default.aspx?beginDiagnostic" +
                                             c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                             eventHeading + "." + eventID + "." +
                                             iSyllabusID + "\">" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusAssessCanTakeHyper,
                                             userHash, responseBodyArrayList) + "</a>" +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusAssessCanTakeEnd,
                                             userHash, responseBodyArrayList);
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, itemIcon, null,
                                          "ItemIconAltText", layout, col2bg);
                                 }
                                 else if (item != 32 && item != 33 &&
                                          item != c.ITEM_DATABASE_VIEWER &&
                                          item != c.ITEM_SEARCH_FORM &&
                                          item != c.ITEM_LOGON_FORM &&
                                          item != c.ITEM_LOGOUT_FORM)
                                 {
                                    if (item == 31)
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusScoredExternalUnanswered,
                                             userHash, responseBodyArrayList);
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, itemIcon, null,
                                             "ItemIconAltText", layout, col2bg);
                                    }
                                    else
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusHaveNotAnsweredBegin,
                                             userHash, responseBodyArrayList) +
                                             itemKind.ToLower() +
                                             GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusHaveNotAnsweredEnd,
                                             userHash, responseBodyArrayList);
                                       // True/false items add a prompt to the "not answered"
                                       // sentence.
                                       if (item == 13)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusHaveNotAnsweredPrompt,
                                                userHash, responseBodyArrayList);
                                       }
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, itemIcon, null,
                                             "ItemIconAltText", layout, col2bg);
                                    }
                                 }
                              }
                              else
                              {
                                 // The student has a record, so report the score, retries and
                                 // review links.
                                 if (item == 19)
                                 {
                                    moduleID = System.Convert.ToInt32(eventHeading);
                                    int mostRecentScore = exam.getMostRecentScoreOnModule(
                                          moduleID, iUserID, iClassID, iSyllabusID,
                                          eventID, userHash, responseBodyArrayList);
                                    layout = "";
                                    int criterionScore = exam.getCriterionScoreForModule(
                                          moduleID, userHash, responseBodyArrayList);
                                    // Pass or fail is shown only when the module has a positive
                                    // criterion score. Meeting the score exactly counts as
                                    // passing.
                                    if (criterionScore > 0)
                                    {
                                       if (mostRecentScore >= criterionScore)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPassedExam,
                                                userHash, responseBodyArrayList) +
                                                criterionScore + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPassedExamEnd,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusNotPassedExam,
                                                userHash, responseBodyArrayList) +
                                                criterionScore + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusNotPassedExamEnd,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    // retriesAllowed counts extra attempts, so the total allowed
                                    // is one more. Example: retriesAllowed 2 allows 3 attempts;
                                    // after 2 the retake link is offered, after 3 it is not.
                                    int retriesAllowed = GetRetriesAllowedOnModule(moduleID,
                                          userHash, responseBodyArrayList);
                                    if (retriesAllowed > 0)
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamRetriesBegin,
                                             userHash, responseBodyArrayList);
                                       int timesTaken = GetTimesThisModuleTaken(moduleID,
                                             iClassID, iSyllabusID, eventID, iUserID,
                                             userHash, responseBodyArrayList);
                                       layout = layout + " " + timesTaken;
                                       // A count other than 1, including 0, takes the plural
                                       // wording.
                                       if (timesTaken != 1)
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusExamRetriesTimePlural,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusExamRetriesTimeWord,
                                                userHash, responseBodyArrayList);
                                       }
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusExamRetriesTimeEnd,
                                             userHash, responseBodyArrayList);
                                       if (timesTaken < retriesAllowed + 1)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusExamRetriesAllowedBegin,
                                                userHash, responseBodyArrayList) +
                                                (retriesAllowed + 1) +
                                                GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusExamRetriesAllowedEnd,
                                                userHash, responseBodyArrayList);
                                          if (late)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamDeadlinePassed,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else if (early)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamCannotStartYetBegin,
                                                   userHash, responseBodyArrayList) +
                                                   SerfDateString(openTime, false, false) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamCannotStartYetEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else if (outsideHours)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamCannotTakeNowBegin,
                                                   userHash, responseBodyArrayList) +
                                                   DisplayHourMinute(juststart) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamCannotTakeNowMiddle,
                                                   userHash, responseBodyArrayList) +
                                                   DisplayHourMinute(juststop) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamCannotTakeNowEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamCanRetakeBegin,
                                                   userHash, responseBodyArrayList) +
                                                   "<a href=\"http://" +
                                                   c.sMyIPAddress +
                                                   "/Default.aspx?takeExam" +
                                                   c.MODULE_LAUNCHED_FROM_SYLLABUS +
                                                   "." + eventHeading + "." + eventID + "." +
                                                   iSyllabusID + "\">" +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamCanRetakeHyper,
                                                   userHash, responseBodyArrayList) + "</a>" +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusExamCanRetakeEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                       }
                                       else
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusExamCannotRetake,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    layout = layout + " " + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusExamReviewBegin,
                                          userHash, responseBodyArrayList) +
                                          "<a href=\"http://" + c.sMyIPAddress +
                                          "/Default.aspx?reviewExam" +
                                          c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                          eventHeading + "." + eventID + "." +
                                          iSyllabusID + "\">" +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusExamReviewHyper,
                                          userHash, responseBodyArrayList) + "</a>" +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusExamReviewEnd,
                                          userHash, responseBodyArrayList);
                                    int userType = GetUserTypeOfUserID(iUserID, userHash,
                                                        responseBodyArrayList);
                                    // User types below 5 also get a preview link that ignores the
                                    // limits above.
                                    if (userType < 5)
                                    {
                                       layout = layout + " Since you are an instructor, " +
                                             "you may <a href=\"http://" +
                                             c.sMyIPAddress +
                                             "/Default.aspx?takeExam" +
                                             c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                             eventHeading + "." + eventID + "." +
                                             iSyllabusID + "\">preview this exam</a> " +
                                             "whenever you want.";
                                    }
                                    // The review sentence is always appended, so this row is
                                    // always written.
                                    if (layout.Trim().Length > 0)
                                    {
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, itemIcon, null,
                                             "ItemIconAltText", layout, col2bg);
                                    }
                                 }
                                 else if (item == 20)
                                 {
                                    moduleID = System.Convert.ToInt32(eventHeading);
                                    int mostRecentScore = exam.getMostRecentScoreOnModule(
                                          moduleID, iUserID, iClassID, iSyllabusID,
                                          eventID, userHash, responseBodyArrayList);
                                    layout = "";
                                    int criterionScore = exam.getCriterionScoreForModule(
                                          moduleID, userHash, responseBodyArrayList);
                                    if (criterionScore > 0)
                                    {
                                       if (mostRecentScore >= criterionScore)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPassedTutorial,
                                                userHash, responseBodyArrayList) +
                                                criterionScore + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPassedTutorialEnd,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusNotPassedTutorial,
                                                userHash, responseBodyArrayList) +
                                                criterionScore + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusNotPassedTutorialEnd,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    int retriesAllowed = GetRetriesAllowedOnModule(moduleID,
                                          userHash, responseBodyArrayList);
                                    if (retriesAllowed > 0)
                                    {
                                       layout = layout + " " + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusTutorialRetryBegin,
                                             userHash, responseBodyArrayList);
                                       int timesTaken = GetTimesThisModuleTaken(moduleID,
                                             iClassID, iSyllabusID, eventID, iUserID,
                                             userHash, responseBodyArrayList);
                                       layout = layout + " " + timesTaken;
                                       if (timesTaken != 1)
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusTutorialRetryTimePlural,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusTutorialRetryTimeWord,
                                                userHash, responseBodyArrayList);
                                       }
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusTutorialRetryTimeEnd,
                                             userHash, responseBodyArrayList);
                                       if (timesTaken < retriesAllowed + 1)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusTutorialRetryAllowedBegin,
                                                userHash, responseBodyArrayList) +
                                                (retriesAllowed + 1) +
                                                GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusTutorialRetryAllowedEnd,
                                                userHash, responseBodyArrayList);
                                          if (late)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialDeadlinePassed,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else if (early)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialCannotStartYet,
                                                   userHash, responseBodyArrayList) +
                                                   SerfDateString(openTime, false, false) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialCannotStartYetEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else if (outsideHours)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialCannotTakeNow,
                                                   userHash, responseBodyArrayList) +
                                                   DisplayHourMinute(juststart) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialCannotTakeNowMiddle,
                                                   userHash, responseBodyArrayList) +
                                                   DisplayHourMinute(juststop) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialCannotTakeNowEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialCanTakeBegin,
                                                   userHash, responseBodyArrayList) +
                                                   "<a href=\"http://" +
                                                   c.sMyIPAddress +
                                                   "/Default.aspx?beginStrand" +
                                                   c.MODULE_LAUNCHED_FROM_SYLLABUS +
                                                   "." + eventHeading + "." + eventID + "." +
                                                   iSyllabusID + "\">" +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialCanTakeHyper,
                                                   userHash, responseBodyArrayList) + "</a>" +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusTutorialCanTakeEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                       }
                                       else
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusTutorialCannotTryAgain,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    layout = layout + " " + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusTutorialReviewBegin,
                                          userHash, responseBodyArrayList) +
                                          "<a href=\"http://" + c.sMyIPAddress +
                                          "/Default.aspx?reviewStrand" +
                                          c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                          eventHeading + "." + eventID + "." +
                                          iSyllabusID + "\">" +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusTutorialReviewHyper,
                                          userHash, responseBodyArrayList) + "</a>" +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusTutorialReviewEnd,
                                          userHash, responseBodyArrayList);
                                    if (layout.Trim().Length > 0)
                                    {
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, itemIcon, null,
                                             "ItemIconAltText", layout, col2bg);
                                    }
                                 }
                                 else if (item == 28)
                                 {
                                    moduleID = System.Convert.ToInt32(eventHeading);
                                    int mostRecentScore = exam.getMostRecentScoreOnModule(
                                          moduleID, iUserID, iClassID, iSyllabusID,
                                          eventID, userHash, responseBodyArrayList);
                                    layout = "";
                                    int criterionScore = exam.getCriterionScoreForModule(
                                          moduleID, userHash, responseBodyArrayList);
                                    if (criterionScore > 0)
                                    {
                                       if (mostRecentScore >= criterionScore)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPassedSurvey,
                                                userHash, responseBodyArrayList) +
                                                criterionScore + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPassedSurveyEnd,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusNotPassedSurvey,
                                                userHash, responseBodyArrayList) +
                                                criterionScore + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusNotPassedSurveyEnd,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    int retriesAllowed = GetRetriesAllowedOnModule(moduleID,
                                          userHash, responseBodyArrayList);
                                    if (retriesAllowed > 0)
                                    {
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusSurveyRetriesBegin,
                                             userHash, responseBodyArrayList);
                                       int timesTaken = GetTimesThisModuleTaken(moduleID,
                                             iClassID, iSyllabusID, eventID, iUserID,
                                             userHash, responseBodyArrayList);
                                       layout = layout + " " + timesTaken;
                                       if (timesTaken != 1)
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusSurveyRetriesTimePlural,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusSurveyRetriesTimeWord,
                                                userHash, responseBodyArrayList);
                                       }
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusSurveyRetriesTimeEnd,
                                             userHash, responseBodyArrayList);
                                       if (timesTaken < retriesAllowed + 1)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusSurveyRetriesAllowedBegin,
                                                userHash, responseBodyArrayList) +
                                                (retriesAllowed + 1) +
                                                GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusSurveyRetriesAllowedEnd,
                                                userHash, responseBodyArrayList);
                                          if (late)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyDeadlinePassed,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else if (early)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyCannotStartYet,
                                                   userHash, responseBodyArrayList) +
                                                   SerfDateString(openTime, false, false) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyCannotStartYetEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else if (outsideHours)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyCannotTakeNow,
                                                   userHash, responseBodyArrayList) +
                                                   DisplayHourMinute(juststart) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyCannotTakeNowMiddle,
                                                   userHash, responseBodyArrayList) +
                                                   DisplayHourMinute(juststop) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyCannotTakeNowEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyCanRetakeBegin,
                                                   userHash, responseBodyArrayList) +
                                                   "<a href=\"http://" +
                                                   c.sMyIPAddress +
                                                   "/Default.aspx?takeSurvey" +
                                                   c.MODULE_LAUNCHED_FROM_SYLLABUS +
                                                   "." + eventHeading + "." + eventID + "." +
                                                   iSyllabusID + "\">" +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyCanRetakeHyper,
                                                   userHash, responseBodyArrayList) + "</a>" +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusSurveyCanRetakeEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                       }
                                       else
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusSurveyCannotRetake,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    layout = layout + " " + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusSurveyReviewBegin,
                                          userHash, responseBodyArrayList) +
                                          "<a href=\"http://" + c.sMyIPAddress +
                                          "/Default.aspx?reviewSurvey" +
                                          c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                          eventHeading + "." + eventID + "." +
                                          iSyllabusID + "\">" +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusSurveyReviewHyper,
                                          userHash, responseBodyArrayList) + "</a>" +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusSurveyReviewEnd,
                                          userHash, responseBodyArrayList);
                                    if (layout.Trim().Length > 0)
                                    {
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, itemIcon, null,
                                             "ItemIconAltText", layout, col2bg);
                                    }
                                 }
                                 else if (item == 29)
                                 {
                                    moduleID = System.Convert.ToInt32(eventHeading);
                                    int mostRecentScore = exam.getMostRecentScoreOnModule(
                                          moduleID, iUserID, iClassID, iSyllabusID,
                                          eventID, userHash, responseBodyArrayList);
                                    layout = "";
                                    int criterionScore = exam.getCriterionScoreForModule(
                                          moduleID, userHash, responseBodyArrayList);
                                    if (criterionScore > 0)
                                    {
                                       if (mostRecentScore >= criterionScore)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPassedAssess,
                                                userHash, responseBodyArrayList) +
                                                criterionScore + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPassedAssessEnd,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusNotPassedAssess,
                                                userHash, responseBodyArrayList) +
                                                criterionScore + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusNotPassedAssessEnd,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    int retriesAllowed = GetRetriesAllowedOnModule(moduleID,
                                          userHash, responseBodyArrayList);
                                    if (retriesAllowed > 0)
                                    {
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusAssessRetriesBegin,
                                             userHash, responseBodyArrayList);
                                       int timesTaken = GetTimesThisModuleTaken(moduleID,
                                             iClassID, iSyllabusID, eventID, iUserID,
                                             userHash, responseBodyArrayList);
                                       layout = layout + " " + timesTaken;
                                       if (timesTaken != 1)
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusAssessRetriesTimePlural,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusAssessRetriesTimeWord,
                                                userHash, responseBodyArrayList);
                                       }
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusAssessRetriesTimeEnd,
                                             userHash, responseBodyArrayList);
                                       if (timesTaken < retriesAllowed + 1)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusAssessRetriesAllowedBegin,
                                                userHash, responseBodyArrayList) +
                                                (retriesAllowed + 1) +
                                                GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusAssessRetriesAllowedEnd,
                                                userHash, responseBodyArrayList);
                                          if (late)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessDeadlinePassed,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else if (early)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessCannotStartYet,
                                                   userHash, responseBodyArrayList) +
                                                   SerfDateString(openTime, false, false) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessCannotStartYetEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else if (outsideHours)
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessCannotTakeNow,
                                                   userHash, responseBodyArrayList) +
                                                   DisplayHourMinute(juststart) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessCannotTakeNowMiddle,
                                                   userHash, responseBodyArrayList) +
                                                   DisplayHourMinute(juststop) +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessCannotTakeNowEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                          else
                                          {
                                             layout = layout + " " + GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessCanTakeBegin,
                                                   userHash, responseBodyArrayList) +
                                                   "<a href=\"http://" +
                                                   c.sMyIPAddress +
                                                   "/Default.aspx?beginDiagnostic" +
                                                   c.MODULE_LAUNCHED_FROM_SYLLABUS +
                                                   "." + eventHeading + "." + eventID + "." +
                                                   iSyllabusID + "\">" +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessCanTakeHyper,
                                                   userHash, responseBodyArrayList) + "</a>" +
                                                   GetTranslatedOrDefaultText(
                                                   c.TRANS_SyllabusAssessCanTakeEnd,
                                                   userHash, responseBodyArrayList);
                                          }
                                       }
                                       else
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusAssessCannotTryAgain,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    layout = layout + " " + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusAssessReviewBegin,
                                          userHash, responseBodyArrayList) +
                                          "<a href=\"http://" + c.sMyIPAddress +
                                          "/Default.aspx?reviewDiagnostic" +
                                          c.MODULE_LAUNCHED_FROM_SYLLABUS + "." +
                                          eventHeading + "." + eventID + "." +
                                          iSyllabusID + "\">" +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusAssessReviewHyper,
                                          userHash, responseBodyArrayList) + "</a>" +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusAssessReviewEnd,
                                          userHash, responseBodyArrayList);
                                    if (layout.Trim().Length > 0)
                                    {
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, itemIcon, null,
                                             "ItemIconAltText", layout, col2bg);
                                    }
                                 }
                                 else if (item == 31)
                                 {
                                    // External results show the stored message text, formatted for
                                    // HTML. An empty message keeps the "no message" wording.
                                    prefix = (string)recordsResponseArrayList[recordCounter];
                                    if (prefix.StartsWith("~~file~~"))
                                    {
                                       prefix = GetSegmentsFromLongStringIntoString
                                             (prefix.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                    }
                                    string externalText = ConvertHtmlHexCodesToChars(prefix,
                                                                        false);
                                    externalText = FormatAsciiForHtmlAppearance
                                          (externalText, true, true);
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusItemExtGradedNoMess,
                                          userHash, responseBodyArrayList);
                                    if (externalText.Length > 0)
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusItemExtGradedYesMess,
                                             userHash, responseBodyArrayList);
                                       layout = layout + " " + externalText;
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, itemIcon, null,
                                          "ItemIconAltText", layout, col2bg);
                                 }
                                 else
                                 {
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusItemAnswerBegin,
                                          userHash, responseBodyArrayList) +
                                          itemKind.ToLower() + GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusItemAnswerMiddle,
                                          userHash, responseBodyArrayList);
                                    prefix = (string)recordsResponseArrayList[recordCounter];
                                    if (prefix.StartsWith("~~file~~"))
                                    {
                                       prefix = GetSegmentsFromLongStringIntoString
                                             (prefix.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                    }
                                    string answerString = ConvertHtmlHexCodesToChars(prefix,
                                                                        false);
                                    answerString = FormatAsciiForHtmlAppearance
                                          (answerString, true, true);
                                    // For multiple choice the stored response is mapped back to a
                                    // choice number and text from the item definition. The raw
                                    // stored response is passed, not the converted one.
                                    if (item == 14)
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusChoiceAnswer,
                                             userHash, responseBodyArrayList);
                                       answerString = displayItem.
                                          getChoiceNumberAndStringForResponseToMultipleChoiceItem
                                             (eventText, prefix, userHash,
                                                       responseBodyArrayList);
                                    }
                                    layout = layout + answerString;
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, itemIcon, null,
                                          "ItemIconAltText", layout, col2bg);
                                 }
                                 // The grade row appears only once a grade is stored.
                                 grade = (string)recordsGradeArrayList[recordCounter];
                                 if (grade != null && grade.CompareTo("") != 0)
                                 {
                                    layout = GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusGradeIsBegin,
                                          userHash, responseBodyArrayList) + grade +
                                          GetTranslatedOrDefaultText(
                                          c.TRANS_SyllabusGradeIsEnd,
                                          userHash, responseBodyArrayList);
                                    // A weight of 0 on quiz-type items adds a practice question
                                    // note to the grade.
                                    if (weight == 0)
                                    {
                                       if ((item >= 13 && item <= 17) || item == 23 ||
                                           item == 31 || item == 32)
                                       {
                                          layout = layout + " " + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusPracticeQuestion,
                                                userHash, responseBodyArrayList);
                                       }
                                    }
                                    appendSyllabusIconTextTableRow(userHash,
                                          responseBodyArrayList, webdir, gradeIcon, null,
                                          "GradeIconAltText", layout, col2bg);
                                 }
                                 // Item results are matched by event ID plus a key: the module ID
                                 // for modules, the item text for questions.
                                 if (item == 19 || item == 20 || item == 28 || item == 29)
                                 {
                                    itemRecordCounter =
                                       findRecordOfEventInItemEventIDArrayList(eventID,
                                          eventHeading, itemIdentifierArrayList,
                                          itemEventIDArrayList, userHash,
                                                       responseBodyArrayList);
                                 }
                                 else
                                 {
                                    itemRecordCounter =
                                       findRecordOfEventInItemEventIDArrayList(eventID,
                                          eventText, itemIdentifierArrayList,
                                          itemEventIDArrayList, userHash,
                                                       responseBodyArrayList);
                                 }
                                 // The comment row uses the item result's comment, not the
                                 // record's.
                                 if (itemRecordCounter != -1)
                                 {
                                    comment = (string)itemCommentArrayList[itemRecordCounter];
                                    if (comment != null && comment.CompareTo("") != 0)
                                    {
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLeftComment,
                                             userHash, responseBodyArrayList);
                                       if (comment.StartsWith("~~file~~"))
                                       {
                                          comment = GetSegmentsFromLongStringIntoString
                                                (comment.Substring(8), false, userHash,
                                                       responseBodyArrayList);
                                       }
                                       convertedText = ConvertHtmlHexCodesToChars(comment,
                                                                        false);
                                       layout = layout + convertedText;
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, commentIcon,
                                             null, "CommentIconAltText", layout, col2bg);
                                    }
                                 }
                                 // Item lateness uses the item result's submission time, so it
                                 // needs a matching item result as well as a deadline and a class
                                 // date.
                                 if (deadline > 0 && classDateIndex != -1 &&
                                     itemRecordCounter != -1)
                                 {
                                    whenSubmitted = (long)
                                          itemWhenSubmittedArrayList[itemRecordCounter];
                                    classDate = new JavaDate(classStart);
                                    yearint = classDate.getYear();
                                    monthint = classDate.getMonth();
                                    dateint = classDate.getDate();
                                    dueDate = new JavaDate(yearint, monthint,
                                                          dateint + deadline + 1);
                                    dueTime = dueDate.getTime();
                                    if (whenSubmitted > dueTime)
                                    {
                                       daysLate = DaysSinceBaseline(dueTime, whenSubmitted);
                                       layout = GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLateBegin, userHash,
                                             responseBodyArrayList) + daysLate;
                                       if (daysLate > 1)
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusLateDayPlural,
                                                userHash, responseBodyArrayList);
                                       }
                                       else
                                       {
                                          layout = layout + GetTranslatedOrDefaultText(
                                                c.TRANS_SyllabusLateDayWord,
                                                userHash, responseBodyArrayList);
                                       }
                                       layout = layout + GetTranslatedOrDefaultText(
                                             c.TRANS_SyllabusLateEnd, userHash,
                                                        responseBodyArrayList);
                                       appendSyllabusIconTextTableRow(userHash,
                                             responseBodyArrayList, webdir, lateIcon,
                                             null, "LateIconAltText", layout, col2bg);
                                    }
                                 }
                              }
                           }
                        }
                        // Modules 19 and 20 in practice mode (1) do not count toward the grade.
                        // moduleID was set by the availability code above, which runs for 19 and
                        // 20 at every level.
                        if (weight > 0)  //how many points in pool
                        {
                           bool countsTowardGrade = true;
                           if (item == 19 || item == 20)
                           {
                              moduleMode = GetModeOfModule(moduleID, userHash,
                                                        responseBodyArrayList);
                              if (moduleMode == 1)
                              {
                                 countsTowardGrade = false;
                              }
                           }
                           if (countsTowardGrade)
                           {
                              layout = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusCountsBegin, userHash,
                                    responseBodyArrayList) + weight;
                              if (weight != 1)
                              {
                                 layout = layout + GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusPointPlural, userHash,
                                                        responseBodyArrayList);
                              }
                              else
                              {
                                 layout = layout + GetTranslatedOrDefaultText(
                                       c.TRANS_SyllabusPointWord, userHash,
                                                        responseBodyArrayList);
                              }
                              // Float division. Example: weight 3 of a total of 8 gives 37.5
                              // before RoundFloatToNearestDecimal.
                              float points = weight;
                              float poolSize = termsInSyllabus;
                              float percent = points / poolSize;
                              percent = percent * 100f;
                              string percentText = RoundFloatToNearestDecimal(percent);
                              layout = layout + " (" + percentText + "%)";
                              layout = layout + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusCountsEnd, userHash,
                                                        responseBodyArrayList);
                              appendSyllabusIconTextTableRow(userHash,
                                    responseBodyArrayList, webdir, weightIcon, null,
                                    "WeightIconAltText", layout, col2bg);
                           }
                        }
                        // The printed due date is class + deadline, the last on-time day. Without
                        // a class date (classStart still -1), a no-due-date note is printed
                        // instead.
                        if (deadline > 0)
                        {
                           layout = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusDeadlineBegin, userHash,
                                 responseBodyArrayList) + deadline;
                           if (deadline > 1)
                           {
                              layout = layout + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusDeadlineDayPlural, userHash,
                                                        responseBodyArrayList);
                           }
                           else
                           {
                              layout = layout + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusDeadlineDayWord, userHash,
                                                        responseBodyArrayList);
                           }
                           layout = layout + GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusDeadlineEnd, userHash,
                                                        responseBodyArrayList);
                           if (classStart != -1)
                           {
                              classDate = new JavaDate(classStart);
                              yearint = classDate.getYear();
                              monthint = classDate.getMonth();
                              dateint = classDate.getDate();
                              dueDate = new JavaDate(yearint, monthint, dateint + deadline);
                              dueTime = dueDate.getTime();
                              layout = layout + " " + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusDueDateThereforeBegin,
                                    userHash, responseBodyArrayList) +
                                    SerfDateString(dueTime, false, false) +
                                    GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusDueDateThereforeEnd,
                                    userHash, responseBodyArrayList);
                           }
                           else
                           {
                              layout = layout + " " + GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusNoDueDate, userHash,
                                                        responseBodyArrayList);
                           }
                           appendSyllabusIconTextTableRow(userHash, responseBodyArrayList,
                                 webdir, deadlineIcon, null, "DeadlineIconAltText",
                                 layout, col2bg);
                        }
                        // The gallery link carries the event ID read for this item.
                        int galleryID = (int)galleryArrayList[index];
                        if (galleryID > 0)
                        {
                           layout = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusHasGalleryBegin, userHash,
                                 responseBodyArrayList) + "<a href=\"http://" +
                                 c.sMyIPAddress + "/Default.aspx?Gallery" +
                                 eventID + "\">" + GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusHasGalleryHyper, userHash,
                                 responseBodyArrayList) + "</a>" +
                                 GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusHasGalleryEnd, userHash,
                                                        responseBodyArrayList);
                           appendSyllabusIconTextTableRow(userHash, responseBodyArrayList,
                                 webdir, galleryIcon, null, "GalleryIconAltText",
                                 layout, col2bg);
                        }
                        // From here eventType holds this item's type for the rest of the class
                        // block.
                        eventType = (int)eventTypeArrayList[index];
                        // Same checkbox rule and link form as for topic items.
                        if (tracking == 1 && eventType != 2 && eventType != 5 &&
                            eventType != 9 && eventType != 22)
                        {
                           buttonURL = null;
                           buttonIcon = "";
                           eventID = (int)eventIDArrayList[index];
                           if (records.hasUserMarkedEventDone(eventID,
                                 recordsEventIDArrayList, recordsStatusArrayList))
                           {
                              layout = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusTrackingNoticeDone,
                                    userHash, responseBodyArrayList);
                              buttonURL = "http://" + c.sMyIPAddress +
                                    "/Default.aspx?UndoEvent" + eventID + ":" + index;
                              buttonIcon = checkedBoxIcon;
                              altTextKey = "CheckedBoxIconAltText";
                           }
                           else
                           {
                              layout = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusTrackingNoticeNotDone,
                                    userHash, responseBodyArrayList);
                              buttonURL = "http://" + c.sMyIPAddress +
                                    "/Default.aspx?DoneEvent" + eventID + ":" + index;
                              buttonIcon = uncheckedBoxIcon;
                              altTextKey = "UncheckedBoxIconAltText";
                           }
                           appendSyllabusIconTextTableRowWithRightJustifiedButton
                                 (userHash, responseBodyArrayList, webdir,
                                  trackingIcon, buttonURL, "TrackingIconAltText",
                                  layout, buttonIcon, buttonURL, altTextKey, col2bg);
                        }
                        // Closes the item wrapper, then the status table if it was opened, then
                        // the outer item table. The count of closes here must match the tables
                        // opened above in the same order.
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        ConcludeHtmlTableRow(responseBodyArrayList);
                        ConcludeHtmlTable(responseBodyArrayList, true);
                        if (statusTableOpen)
                        {
                           ConcludeHtmlTable(responseBodyArrayList, true);
                        }
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        ConcludeHtmlTableRow(responseBodyArrayList);
                        ConcludeHtmlTable(responseBodyArrayList, true);
                     }

                     //index and search result listing of the item
                     if (iViewMode == 4 || iViewMode == 9 || iViewMode == 7)
                     {
                        searchMatched = true;
                        if (iViewMode == 7)
                        {
                           searchMatched = searchHeadingAndTextForValues(item,
                                 eventHeading, eventText, valueArrayList, userHash,
                                                        responseBodyArrayList);
                        }
                        if (searchMatched)
                        {
                           issue = "<a href=\"http://" + c.sMyIPAddress;
                           if (iViewMode == 9)
                           {
                              issue = issue + "/Default.aspx?EditSyllabus:";
                           }
                           else
                           {
                              issue = issue + "/Default.aspx?Event";
                           }
                           issue = issue + index;
                           // Only the events index adds the fragment, which points at the anchor
                           // this method writes at the position equal to iViewParm in mode 5.
                           if (iViewMode == 4)
                           {
                              issue = issue + "#bookmark";
                           }
                           layout = eventHeading;
                           // Question and form types are listed by item title, and modules by
                           // module title. Other types use the heading.
                           if (item == 23 || item == 31 || item == 32 ||
                               (item >= 13 && item <= 18))
                           {
                              layout = GetItemTitle(eventText, userHash,
                                                        responseBodyArrayList);
                           }
                           else if (item == 19 || item == 20 || item == 28 || item == 29)
                           {
                              layout = GetModuleTitle(eventHeading, userHash,
                                                        responseBodyArrayList);
                           }
                           issue = issue + "\">" + StripHtml(layout) + "</a>";
                           // Items whose title is blank after trimming are not listed.
                           if (layout.Trim().Length > 0)
                           {
                              nothingFound = false;
                              if (item == 10)
                              {
                                 iconFile = GraphicIcon;
                                 altTextKey = "GraphicIconAltText";
                              }
                              else if (item == 11)
                              {
                                 iconFile = MovieIcon;
                                 altTextKey = "MovieIconAltText";
                              }
                              else if (item == 12)
                              {
                                 iconFile = SoundIcon;
                                 altTextKey = "SoundIconAltText";
                              }
                              else if (item == 21)
                              {
                                 iconFile = WebSiteIcon;
                                 altTextKey = "WebSiteIconAltText";
                              }
                              else if (item == c.ITEM_INCLUDE_FILE)
                              {
                                 iconFile = IncludeFileIcon;
                                 altTextKey = "IncludeFileIconAltText";
                              }
                              else if (item == 5)
                              {
                                 iconFile = webfolioIcon;
                                 altTextKey = "WebfolioIconAltText";
                              }
                              else if (item == 9)
                              {
                                 iconFile = webqueryIcon;
                                 altTextKey = "WebqueryIconAltText";
                              }
                              else if (item == 22)
                              {
                                 iconFile = fileIcon;
                                 altTextKey = "FileIconAltText";
                              }
                              else if (item == 8)
                              {
                                 iconFile = observationalIcon;
                                 altTextKey = "ObservationalIconAltText";
                              }
                              else if (item == 13)
                              {
                                 iconFile = TrueFalseIcon;
                                 altTextKey = "TrueFalseIconAltText";
                              }
                              else if (item == 14)
                              {
                                 iconFile = MultipleChoiceIcon;
                                 altTextKey = "MultipleChoiceIconAltText";
                              }
                              else if (item == 15)
                              {
                                 iconFile = FillInIcon;
                                 altTextKey = "FillInIconAltText";
                              }
                              else if (item == 16)
                              {
                                 iconFile = ShortAnswerIcon;
                                 altTextKey = "ShortAnswerIconAltText";
                              }
                              else if (item == 17)
                              {
                                 iconFile = SliderIcon;
                                 altTextKey = "SliderIconAltText";
                              }
                              else if (item == 18)
                              {
                                 iconFile = ExpositoryIcon;
                                 altTextKey = "ExpositoryIconAltText";
                              }
                              else if (item == 19)
                              {
                                 iconFile = ExamIcon;
                                 altTextKey = "ExamIconAltText";
                              }
                              else if (item == 20)
                              {
                                 iconFile = StrandIcon;
                                 altTextKey = "StrandIconAltText";
                              }
                              else if (item == 23)
                              {
                                 iconFile = ImageMapIcon;
                                 altTextKey = "ImageMapIconAltText";
                              }
                              else if (item == 28)
                              {
                                 iconFile = SurveyIcon;
                                 altTextKey = "SurveyIconAltText";
                              }
                              else if (item == 29)
                              {
                                 iconFile = DiagnosticIcon;
                                 altTextKey = "DiagnosticIconAltText";
                              }
                              else if (item == 31)
                              {
                                 iconFile = (string)userHash["ExternallyScoredObjectIcon"];
                                 altTextKey = "ExternallyScoredObjectIconAltText";
                              }
                              else if (item == 32)
                              {
                                 iconFile = (string)userHash["UngradedExternalProcessIcon"];
                                 altTextKey = "UngradedExternalProcessIconAltText";
                              }
                              else if (item == 33)
                              {
                                 iconFile = (string)userHash["TicketOfficeIcon"];
                                 altTextKey = "TicketOfficeIconAltText";
                              }
                              else if (item == c.ITEM_DATABASE_VIEWER)
                              {
                                 iconFile = (string)userHash["DatabaseViewerIcon"];
                                 altTextKey = "DatabaseViewerIconAltText";
                              }
                              else if (item == c.ITEM_SEARCH_FORM)
                              {
                                 iconFile = (string)userHash["SearchFormIcon"];
                                 altTextKey = "SearchFormIconAltText";
                              }
                              else if (item == c.ITEM_LOGON_FORM)
                              {
                                 iconFile = (string)userHash["LogonFormIcon"];
                                 altTextKey = "LogonFormIconAltText";
                              }
                              else if (item == c.ITEM_LOGOUT_FORM)
                              {
                                 iconFile = (string)userHash["LogoutFormIcon"];
                                 altTextKey = "LogoutFormIconAltText";
                              }
                              else
                              {
                                 // Types without a specific icon fall back to the class item icon.
                                 iconFile = ClassItemIcon;
                                 altTextKey = "ClassItemIconAltText";
                              }
                              if (iViewMode == 4 || iViewMode == 9)
                              {
                                 appendSyllabusIndentedIndexTableRow(userHash,
                                       responseBodyArrayList, webdir, iconFile,
                                       altTextKey, issue, col2bg, valueArrayListCount);
                              }
                              else
                              {
                                 appendSyllabusIndexTableRow(userHash,
                                       responseBodyArrayList, webdir, iconFile,
                                       altTextKey, issue, col2bg, valueArrayListCount);
                              }
                           }
                        }
                     }
                     index = index + 1;  //this "cursor" advances to next syllabus item
                     firstInClass = false;
                  }
               }
            }
            // The class-level tracking row is drawn after all items of the class, in display modes
            // 1, 2, 5 and 6. Its link position is the heading's, not the last item's.
            if (trackingEventID != -1)
            {
               if (iViewMode == 1 || iViewMode == 2 || iViewMode == 5 || iViewMode == 6)
               {
                  BeginHtmlTableRow(responseBodyArrayList);
                  BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"20%\"", col1bg);
                  generalMessage = GetTranslatedOrDefaultText(
                        c.TRANS_SyllabusTrackingLabel, userHash,
                                                        responseBodyArrayList);
                  AppendHtmlText("", c.COL1TEXTCOLOR, userHash,
                                 generalMessage, false, responseBodyArrayList);
                  ConcludeHtmlTableCell(responseBodyArrayList);
                  BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, col2bg);
                  BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                        iStatusBorder, iStatusCellSpacing, iStatusCellPadding, 0,
                        "\"100%\"", "", responseBodyArrayList);
                  buttonURL = null;
                  buttonIcon = "";
                  if (records.hasUserMarkedEventDone(trackingEventID,
                        recordsEventIDArrayList, recordsStatusArrayList))
                  {
                     layout = GetTranslatedOrDefaultText(
                           c.TRANS_SyllabusTrackingNoticeDone, userHash,
                                                        responseBodyArrayList);
                     buttonURL = "http://" + c.sMyIPAddress +
                           "/Default.aspx?UndoEvent" + trackingEventID + ":" +
                                                              trackingIndex;
                     buttonIcon = checkedBoxIcon;
                     altTextKey = "CheckedBoxIconAltText";
                  }
                  else
                  {
                     layout = GetTranslatedOrDefaultText(
                           c.TRANS_SyllabusTrackingNoticeNotDone, userHash,
                                                        responseBodyArrayList);
                     buttonURL = "http://" + c.sMyIPAddress +
                           "/Default.aspx?DoneEvent" + trackingEventID + ":" +
                                                              trackingIndex;
                     buttonIcon = uncheckedBoxIcon;
                     altTextKey = "UncheckedBoxIconAltText";
                  }
                  appendSyllabusIconTextTableRowWithRightJustifiedButton(userHash,
                        responseBodyArrayList, webdir, trackingIcon, buttonURL,
                        "TrackingIconAltText", layout, buttonIcon, buttonURL,
                        altTextKey, col2bg);
                  ConcludeHtmlTable(responseBodyArrayList, true);
                  ConcludeHtmlTableCell(responseBodyArrayList);
               }
            }
            // Reset so the next class does not inherit this tracking row.
            trackingEventID = -1;
            trackingIndex = -1;
         }
         else
         {
            // Unknown type: a message is shown and the loop stops. Later positions are not drawn,
            // but the calendar tail below still runs.
            layout = "<b>Technical Problem: </b> Serf encountered an unrecognized " +
                     "event type on the syllabus.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, layout, true,
                                                        responseBodyArrayList);
            layout = "Please report this to your Serf system staff.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, layout, true,
                                                        responseBodyArrayList);
            finished = true;
         }

         //show the calendar entries that are left after the last class
         if (finished && calendarIndex <= numberOfCalendarDates)
         {
            finished = true;
            calendarTailDone = false;
            while (!calendarTailDone)
            {
               if (calendarIndex == numberOfCalendarDates)
               {
                  calendarTailDone = true;
               }
               else
               {
                  calendarType = (int)calendarTypeArrayList[calendarIndex];
                  // Class dates beyond the last class heading are not drawn; they only trigger the
                  // advisory.
                  if (calendarType == 1)
                  {
                     //report to author that he needs more class titles
                     if (iLevel < 4 && iViewMode != 3 && iViewMode != 4 &&
                         iViewMode != 8 && iViewMode != 9 && iViewMode != 7 &&
                         !made_too_many_dates_comment)
                     {
                        layout = "The calendar contains more class " +
                                 "dates than you have provided class " +
                                 "titles on this syllabus. You may " +
                                 "want to spread things out more on " +
                                 "your syllabus or add more classes to " +
                                 "it.";
                        AppendHtmlAuthorAdvisory(layout, userHash, responseBodyArrayList);
                        made_too_many_dates_comment = true;
                     }
                  }
                  else
                  {
                     // Visibility follows the same per-mode rules as the blocks.
                     show = true;
                     if (iViewMode == 2 && relevantindex == 0)
                     {
                        if (eventType != 6 && eventType != 7 && eventType != 1 &&
                            sectionContext != contextPreamble)
                        {
                           show = false;
                        }
                     }
                     else if (iViewMode == 2 && iViewParm == 0)
                     {
                        if (passedNonClassDates == 0)
                        {
                           show = false;
                        }
                        else if (relevantindex - passedNonClassDates < 0)
                        {
                           show = false;
                        }
                        else if (relevantindex - passedNonClassDates >=
                                                  calendarTimeArrayList.Count)
                        {
                           show = false;
                        }
                        else if (calendarTimeArrayList[relevantindex - passedNonClassDates] !=
                                 calendarTimeArrayList[calendarIndex])
                        {
                           show = false;
                        }
                     }
                     else if (iViewMode == 3 || iViewMode == 4 || iViewMode == 8 ||
                              iViewMode == 9 || iViewMode == 7)
                     {
                        show = false;
                     }
                     else if (iViewMode == 5)
                     {
                        if (index < firstLinkedIndex || index > lastLinkedIndex)
                        {
                           show = false;
                        }
                     }
                     else if (iViewMode == 6 && eventType != 6 && eventType != 7 &&
                              eventType != 1 && sectionContext != contextPreamble)
                     {
                        show = false;
                     }
                     if (show)
                     {
                        if (firstquest == -1)
                        {
                           firstquest = RecordFirstEventInUserHash(index, userHash);
                        }
                        secondquest = index;
                        calendarTitle = (string)calendarTitleArrayList[calendarIndex];
                        classStart = (long)calendarTimeArrayList[calendarIndex];
                        dateString = SerfDateString(classStart, false, true);
                        layout = "<img src=\"";
                        if (calendarType == 2)
                        {
                           if (HolidayIcon != null && !HolidayIcon.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + HolidayIcon + "\"";
                           calendarLabel = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusHoliday, userHash,
                                                        responseBodyArrayList);
                        }
                        else if (calendarType == 3)
                        {
                           if (ReminderIcon != null && !ReminderIcon.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + ReminderIcon + "\"";
                           calendarLabel = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusReminder, userHash,
                                                        responseBodyArrayList);
                        }
                        else if (calendarType == 4)
                        {
                           if (VacationIcon != null && !VacationIcon.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + VacationIcon + "\"";
                           calendarLabel = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusVacation, userHash,
                                                        responseBodyArrayList);
                        }
                        else if (calendarType == 5)
                        {
                           if (AnnouncementIcon != null &&
                               !AnnouncementIcon.StartsWith("http"))
                           {
                              layout = layout + webdir;
                           }
                           layout = layout + AnnouncementIcon + "\"";
                           layout = AppendAltTextTag(layout, "AnnouncementIconAltText",
                                                                     userHash);
                           calendarLabel = GetTranslatedOrDefaultText(
                                 c.TRANS_SyllabusAnnouncement, userHash,
                                                        responseBodyArrayList);
                        }
                        // Example: "<img ...>&nbsp;Holiday: date", using the translated label and
                        // the formatted start date.
                        layout = layout + ">&nbsp;" + calendarLabel + ": " + dateString;
                        BeginHtmlSizedTable(c.bCenteringDueToSidebar, iColBorder,
                              iColCellSpacing, iColCellPadding, 0, tableWidth, "",
                                                        responseBodyArrayList);
                        BeginHtmlTableRow(responseBodyArrayList);
                        BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                        if (iViewMode == 5 && iViewParm == index)
                        {
                           AppendHtmlText("", c.NOCOLOR, userHash,
                                 "<a name=\"bookmark\"></a>", false,
                                                       responseBodyArrayList);
                        }
                        AppendHtmlHeading(calendarTitle, false, true, 1, userHash,
                                                        responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                        AppendHtmlHeading(layout, false, false, 0, userHash,
                                                        responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        ConcludeHtmlTableRow(responseBodyArrayList);
                        ConcludeHtmlTable(responseBodyArrayList, true);
                        calendarText = (string)calendarTextArrayList[calendarIndex];
                        calendarFormat = (int)calendarFormattingArrayList[calendarIndex];
                        if (calendarText.CompareTo("") != 0)
                        {
                           tempnumleftcols = (int)calendarColumnsArrayList[calendarIndex];
                           if (tempnumleftcols >= 2)
                           {
                              cellPadding = 0;  //force table right up against left
                           }
                           else
                           {
                              cellPadding = iColCellPadding;
                           }
                           BeginHtmlSizedTable(c.bCenteringDueToSidebar,
                                 iColBorder, iColCellSpacing, cellPadding, 0,
                                 tableWidth, "", responseBodyArrayList);
                           BeginHtmlTableRow(responseBodyArrayList);
                           if (tempnumleftcols < 2)
                           {
                              BeginHtmlTableCell(responseBodyArrayList, 2, 3,
                                                           "\"20%\"", col1bg);
                              AppendHtmlText("", c.COL1TEXTCOLOR, userHash,
                                       calendarLabel, false, responseBodyArrayList);
                              ConcludeHtmlTableCell(responseBodyArrayList);
                           }
                           BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, col2bg);
                           if (calendarText.StartsWith("~~file~~"))
                           {
                              layout = GetSegmentsFromLongStringIntoString
                                    (calendarText.Substring(8), true, userHash,
                                                       responseBodyArrayList);
                           }
                           else if (calendarText.CompareTo("") != 0)
                           {
                              layout = ReplaceSerfSpecialCodesInText(calendarText,
                                          userHash, responseBodyArrayList);
                           }
                           if (calendarFormat == 1)
                           {
                              layout = FormatAsciiForHtmlAppearance(layout, true, true);
                           }
                           else if (calendarFormat == 2)
                           {
                              layout = ReformatStringSoLongestLineIsLimitedInLength
                                    (68, layout, false, userHash, responseBodyArrayList);
                              layout = "<pre>" + layout + "</pre>";
                           }
                           AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                          layout, false, responseBodyArrayList);
                           ConcludeHtmlTableCell(responseBodyArrayList);
                           ConcludeHtmlTableRow(responseBodyArrayList);
                           ConcludeHtmlTable(responseBodyArrayList, true);
                        }
                     }
                  }
                  calendarIndex++;
               }
            }
         }
      }

      // Closes the wrapper table opened for index and search modes. In search mode, a notice is
      // added first when nothing matched.
      if (iViewMode == 3 || iViewMode == 4 || iViewMode == 8 ||
          iViewMode == 9 || iViewMode == 7)
      {
         if (iViewMode == 7)
         {
            if (nothingFound)
            {
               generalMessage = GetTranslatedOrDefaultText(
                                    c.TRANS_SyllabusSearchFoundNothing,
                                    userHash, responseBodyArrayList);
               AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                 generalMessage, true, responseBodyArrayList);
            }
         }
         if (itemarraylistcount >  0 || iViewMode == 7)
         {
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList,true);
         }
      }

      // Preamble view with nothing shown gets a notice instead of an empty page.
      if (firstquest == -1 && secondquest == -1 &&
          iViewMode == 6 && iViewParm == 0)
      {
         BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
         generalMessage = GetTranslatedOrDefaultText(c.TRANS_SyllabusHasNoPreamble,
                                       userHash, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                              generalMessage, false, responseBodyArrayList);
         ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      }

      if (iViewMode == 0 || iViewMode == 2 || iViewMode == 5 || iViewMode == 6)
      {
         // Stores the first shown position as the user's event. It is -1 when nothing was shown.
         sqlStatement = "update Users set event = " + firstquest +
                        " where userid = " + iUserID;
         SubmitSQLExecuteNonQuery(sqlStatement, userHash);

         if (noNavigationButtons == false)
         {
            // The back button appears only when something comes before the first shown position,
            // and the next button only when positions follow the last one. Example: firstquest 4
            // and secondquest 9 on a 20-position syllabus give Event3 and Event10.
            if (firstquest > 0 || secondquest < itemarraylistcount - 1)
            {
               BeginHtmlSizedTable(c.bCenteringDueToSidebar, 0, 0, 7, 0, "200",
                                          "", responseBodyArrayList);
               BeginHtmlTableRow(responseBodyArrayList);
               if (firstquest > 0)
               {
                  BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                  string backButton = (string)userHash ["BackButton"];
                  layout = "<a href=\"http://";
                  layout = layout + c.sMyIPAddress + "/Default.aspx?Event" +
                                   (firstquest - 1) + "\">";
                  layout = layout + "<img src=\"";
                  if (backButton != null && !backButton.StartsWith("http"))
                  {
                     layout = layout + webdir;
                  }
                  layout = layout + backButton + "\" border=0";
                  layout = AppendAltTextTag(layout, "BackButtonAltText", userHash);
                  layout = layout + "></a>";
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                 layout, false, responseBodyArrayList);
                  ConcludeHtmlTableCell(responseBodyArrayList);
               }
               if (secondquest < itemarraylistcount - 1)
               {
                  BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                  string nextButton = (string)userHash ["NextButton"];
                  layout = "<a href=\"http://";
                  layout = layout + c.sMyIPAddress + "/Default.aspx?Event" +
                            (secondquest + 1) + "\">";
                  layout = layout + "<img src=\"";
                  if (nextButton != null && !nextButton.StartsWith("http"))
                  {
                     layout = layout + webdir;
                  }
                  layout = layout + nextButton + "\" border=0";
                  layout = AppendAltTextTag(layout, "NextButtonAltText", userHash);
                  layout = layout + "></a>";
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                 layout, false, responseBodyArrayList);
                  ConcludeHtmlTableCell(responseBodyArrayList);
               }
               ConcludeHtmlTableRow(responseBodyArrayList);
               ConcludeHtmlTable(responseBodyArrayList,true);
            }
         }
      }
      if (firstquest == -1 && secondquest == -1 &&
                                    iViewMode == 2 &&
                                    iViewParm == 0)
      {
         // Current-class view with nothing shown. The partial page is discarded, including the
         // heading, the page frame, menu bar and banner are re-added, and the syllabus is drawn as
         // mode 5 on position 1. The nested call cannot come back here, because this test requires
         // mode 2.
         responseBodyArrayList.Clear();
         BeginHtmlFile(responseBodyArrayList, false, userHash);
         AppendHtmlMenuBar (userHash, 1, responseBodyArrayList);
         AppendHtmlBanner (userHash, 1, responseBodyArrayList);
         viewSyllabus(5, 1, null, userHash, responseBodyArrayList);
      }
      // Positions are zero-based here, while whatEventIDIsThisPositionOnSyllabus receives them
      // plus one. Example: firstquest 0 asks for position 1.
      int eventIDNeededForTranslateServletClass = 0;
      if (iViewMode == 1 || iViewMode == 2 || iViewMode == 6)
      {
         eventIDNeededForTranslateServletClass =
             whatEventIDIsThisPositionOnSyllabus
                  (iSyllabusID, firstquest+1, userHash,
                                         responseBodyArrayList);
         // Hashtable.Add throws ArgumentException when the key already exists, so the old entry is
         // removed first.
         if (userHash.ContainsKey("EventID"))
         {
            userHash.Remove("EventID");
         }
         userHash.Add("EventID",
              eventIDNeededForTranslateServletClass);
         return;
      }
      // In mode 5 the EventID comes from the requested position, not from what was shown.
      if (iViewMode == 5)
      {
         eventIDNeededForTranslateServletClass =
             whatEventIDIsThisPositionOnSyllabus
                  (iSyllabusID, iViewParm+1, userHash,
                                         responseBodyArrayList);
         if (userHash.ContainsKey("EventID"))
         {
            userHash.Remove("EventID");
         }
         userHash.Add("EventID",
              eventIDNeededForTranslateServletClass);
      }
   } //end "viewSyllabus

} //end Syllabus
} //end Serf namespace
