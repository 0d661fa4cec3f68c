/*
 * Renders the author-side HTML pages for editing a syllabus, appending every fragment to
 * responseBodyArrayList through the inherited Utility helpers and reading per-request values from
 * userHash. displayAuthorModuleMenu lists the exams, strands, surveys and diagnostic assessments
 * that the author may edit. appendHtmlEditSyllabusControls writes the Insert, Edit, Move, Delete,
 * Copy and, when a copy is pending, Paste link bar for one syllabus event. Inserting an event
 * takes two forms. displayInsertEventForm may refuse when a demo request's event cap is reached;
 * otherwise it posts the chosen Category and the EventID to createEvent. displayCreateEventForm
 * reads those two fields and then either builds an item event at once or shows the fields for the
 * handler that stores that kind of event.
 */
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Net.Sockets;
using System.Xml.Serialization;


//
// SYLLABUS.CS ... THE SYLLABUS CLASS IMPLEMENTES SERF SYLLABUS FEATURES
//
namespace Serf
{
   /////////////////////////////////////////////////////////////////////////////////////////////////
   // CLASS Syllabus

   public partial class Syllabus : Utility
   {
      /////////////////////////////////////////////////////////////////////////////////////////////
      // PROTOTYPE displayAuthorModuleMenu()

      public void displayAuthorModuleMenu(Hashtable userHash,ArrayList responseBodyArrayList)
      {
         // get stuff from the hash tables
         int      iUserID             = (int  )userHash["ID"];
         // Builds the module chooser page for the current user and course. The unboxing casts of
         // "ID" and "Course" throw if either key is absent from userHash, so both must be set
         // before this is called.
         int      intCourseID         = (int  )userHash["Course"];

         // begin the page
         BeginHtmlForm("post",true,
                       "http://" + c.sMyIPAddress + "/Default.aspx?editModule",
                       responseBodyArrayList);
         // Everything appended before ConcludeHtmlForm lies inside the form posted to editModule,
         // so all four dropdowns below are submitted together by the single Edit button.
         AppendHtmlHeading("Create or Edit a Module",true,false,2,userHash,responseBodyArrayList);
         BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Modules are sequences of one or more screens",true,responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"that get presented as part of exams or tutorial strands.",true,
                        responseBodyArrayList);
         AppendHtmlBreak(responseBodyArrayList);

         // offer to create new modules
         string sText;
         // These creation links are plain anchors, so following one navigates straight to a Create
         // command and does not submit the edit form around them.
         sText  = "You can create a new ";
         sText += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateExam\">exam</a>, ";
         sText += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateStrand\">strand</a>, ";
         sText += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateSurvey\">survey</a>, or ";
         sText += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateDiagnostic\">diagnostic assessment</a>,";
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sText,true,responseBodyArrayList);

         // OR get menus of existing modules to edit
         sText  = "or use one of the following menus to choose an existing module to edit:";
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sText,true,responseBodyArrayList);

         // append the exams to the menu, by this user or with the user on their team or who created the course
         string sQuery = "ModuleType = 1 and ((OwnerID = " + iUserID + ") or OwnerID in " +
                         "(Select InstructorID from TeamTeaching where CourseID = " + intCourseID + ") or OwnerID in " +
                         "(Select InstructorID from Courses where CourseID = " + intCourseID + "))";
         // The where clause admits modules of type 1 that the user owns, that any instructor on
         // the course's TeamTeaching roster owns, or that the course's own instructor owns. For
         // user 12 in course 5 it reads "ModuleType = 1 and ((OwnerID = 12) or OwnerID in (Select
         // InstructorID from TeamTeaching where CourseID = 5) or OwnerID in (Select InstructorID
         // from Courses where CourseID = 5))".
         AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
         // Each menu has its own field name, here ExamID, so the posted form carries a separate
         // value for each of the four menus. Options are drawn from ModuleIndex, keyed by ModuleID
         // and labelled like "Exam 42: Title".
         AppendHtmlDropdownMenuFedFromTable("ExamID",1,
                                            "ModuleIndex","Select an Exam to Edit","0",
                                            "ModuleID",sQuery,
                                            "Exam ","ModuleID",": ","Title","","","","","","",
                                            60,userHash,
                                            responseBodyArrayList);

         // do likewise for strands
         sQuery =  "ModuleType = 2 and ((OwnerID = " + iUserID + ") or OwnerID in " +
                   "(Select InstructorID from TeamTeaching where CourseID = " + intCourseID + ") or OwnerID in " +
                   "(Select InstructorID from Courses where CourseID = " + intCourseID + "))";
         // Same ownership filter with ModuleType 2; the ModuleType codes 1 to 4 match the ones
         // displayCreateEventForm maps from event types 19, 20, 28 and 29.
         AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
         AppendHtmlDropdownMenuFedFromTable("StrandID",1,
                                            "ModuleIndex","Select a Strand to Edit","0",
                                            "ModuleID",sQuery,
                                            "Strand ","ModuleID",": ","Title","","","","","","",
                                            60,userHash,
                                            responseBodyArrayList);

         // do likewise for surveys
         sQuery =  "ModuleType = 3 and ((OwnerID = " + iUserID + ") or OwnerID in " +
                   "(Select InstructorID from TeamTeaching where CourseID = " + intCourseID + ") or OwnerID in " +
                   "(Select InstructorID from Courses where CourseID = " + intCourseID + "))";
         AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
         // Surveys are ModuleType 3 and are posted under the field name SurveyID.
         AppendHtmlDropdownMenuFedFromTable("SurveyID",1,
                                            "ModuleIndex","Select a Survey to Edit","0",
                                            "ModuleID",sQuery,
                                            "Survey ","ModuleID",": ","Title","","","","","","",
                                            60,userHash,
                                            responseBodyArrayList);

         // do likewise for diagnostic assessments
         sQuery =  "ModuleType = 4 and ((OwnerID = " + iUserID + ") or OwnerID in " +
                   "(Select InstructorID from TeamTeaching where CourseID = " + intCourseID + ") or OwnerID in " +
                   "(Select InstructorID from Courses where CourseID = " + intCourseID + "))";
         AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
         // Diagnostic assessments are ModuleType 4 and are posted under DiagnosticID, with the
         // label prefix "Assessment ".
         AppendHtmlDropdownMenuFedFromTable("DiagnosticID",1,
                                            "ModuleIndex","Select a Diagnostic Assessment to Edit","0",
                                            "ModuleID",sQuery,
                                            "Assessment ","ModuleID",": ","Title","","","","","","",
                                            60,userHash,
                                            responseBodyArrayList);

         // append wrap-up message to the menu
         AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Edit button to edit the module you selected.",true,responseBodyArrayList);
         // One submit button serves all four menus, so the editModule handler receives every
         // menu's current value at once.
         AppendHtmlSubmitButton("Edit",false,responseBodyArrayList);

         // end the page
         ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
         ConcludeHtmlForm(true,responseBodyArrayList);
         // The user-type options are appended after the form is closed, so they are not part of
         // the editModule post.
         AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
      }

      /////////////////////////////////////////////////////////////////////////////////////////////
      // PROTOTYPE appendHtmlEditSyllabusControls()

      public void appendHtmlEditSyllabusControls(int iEvent,int iType,string sTextItemID,string sHeadingItemID,
                                                 int intSyllabusID,string sIPAddress,
                                                 Hashtable userHash,ArrayList responseBodyArrayList)
      {
         // create common anchor signatures
         string strAnchor;
         // Writes the link bar for the event numbered iEvent, with the links separated by "|"
         // text. Every link is built from the sIPAddress argument rather than from c.sMyIPAddress.
         // The Insert link carries the event number directly after InsertEvent, and
         // displayInsertEventForm later strips that prefix back off.
         strAnchor        = "http://" + sIPAddress + "/Default.aspx?InsertEvent" + iEvent;
         AppendHtmlHypertextAnchor("Insert",strAnchor,false,userHash,responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);

         // create anchor values for item or module events
         strAnchor        = "http://" + sIPAddress;
         if ((iType >= 23 && iType <= 27) ||
             (iType == c.ITEM_LEFT_SIDEBAR) || (iType == c.ITEM_RIGHT_SIDEBAR) ||
             (iType == c.ITEM_LOGON_FORM) || (iType == c.ITEM_LOGOUT_FORM) ||
             (iType == 30) || (iType == 31) || (iType == 32) || (iType == 33) ||
             (iType == c.ITEM_SEARCH_FORM) || (iType == c.ITEM_DATABASE_VIEWER) ||
             (iType >= 13 && iType <= 18))
            strAnchor += "/Default.aspx?EditItem>" + iEvent + "." + sTextItemID + "." + intSyllabusID;
         else if (iType == 19 || iType == 20 ||
                  iType == 28 || iType == 29)
            strAnchor += "/Default.aspx?EditModule>" + iEvent + "." + sHeadingItemID + "." + intSyllabusID;
         else
            strAnchor += "/Default.aspx?EditEvent" + iEvent;
         AppendHtmlHypertextAnchor("Edit",strAnchor,false,userHash,responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);

         // create the rest of the common anchors
         strAnchor        = "http://" + sIPAddress + "/Default.aspx?MoveEvent" + iEvent;
         // Move, Delete and Copy all take only the event number, whatever the event type.
         AppendHtmlHypertextAnchor("Move",strAnchor,false,userHash,responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
         strAnchor        = "http://" + sIPAddress + "/Default.aspx?DeleteEvent" + iEvent;
         AppendHtmlHypertextAnchor("Delete",strAnchor,false,userHash,responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
         strAnchor        = "http://" + sIPAddress + "/Default.aspx?CopyEvent" + iEvent;
         AppendHtmlHypertextAnchor("Copy",strAnchor,false,userHash,responseBodyArrayList);

         // prepare to present a PASTE link if a COPY is pending
         int intSelectedSyllabus = (int)userHash["EventCopySyllabusID"];
         // A positive EventCopySyllabusID in userHash marks a pending copy, and only then is the
         // Paste link added, preceded by its own separator. The unboxing cast requires that key to
         // be present even when no copy is pending.
         if (intSelectedSyllabus > 0)
         {
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
            strAnchor  = "http://" + sIPAddress + "/Default.aspx?PasteEvent" + iEvent;
            AppendHtmlHypertextAnchor("Paste",strAnchor,false,userHash,responseBodyArrayList);
         }
      }

      /////////////////////////////////////////////////////////////////////////////////////////////
      // PROTOTYPE displayInsertEventForm()

      public void displayInsertEventForm(Hashtable userHash,ArrayList responseBodyArrayList)
      {
         // get often-used hashdata from the hash table
         HttpContext httpContext        = (HttpContext   )userHash["HttpContext"];
         // Shows the first step of inserting an event: a menu of event categories that posts to
         // createEvent. Before the menu, a cap on event creation may apply. When the user has a
         // demo request with a configured maximum and the syllabus already holds that many events,
         // a refusal message and the syllabus editor are shown instead.
         int         iUserID            = (int           )userHash["ID"];
         int         iCourseID          = (int           )userHash["Course"];
         int         iSyllabusID        = (int           )userHash["Syllabus"];
         string      sCommand           = (string        )userHash["Command"];

         // determine user's demo request
         string sRequest = null;
         // The DemoRequests table is consulted only when at least one of the two request tables
         // has entries. Otherwise sRequest stays null and no event cap applies.
         if (c.hashRequestsRoster.Count > 0 ||
             c.hashRequestsJumpstartAuthor.Count > 0)
         {
            // get user's request
            string sQuery = "select Request from DemoRequests where UserID = " + iUserID;
            object oResult = SubmitSqlExecuteScalar(sQuery,userHash);
            // When the scalar query returns null, sRequest stays null and the cap check below is
            // skipped entirely.
            if (oResult != null)
            {
               sRequest = (string)oResult;
               if (sRequest != null)
                  sRequest = sRequest.Trim();
               else
                  sRequest = "";
            }
         }

         // refuse a new event if a user has reached a request's maximum permitted event creation limit
         if (sRequest != null)
         {
            // The request is lowercased before the lookup, so the keys of hashRequestsMaxEvents
            // must be lowercase. A request with no entry there carries no limit.
            string sMaxValue = (string)c.hashRequestsMaxEvents[sRequest.ToLower()];
            if (sMaxValue != null)
            {
               int iMaxValue = Convert.ToInt32(sMaxValue);
               ArrayList alEventIDs = null;
               // The syllabus's event ID list is cached under a key built from the syllabus ID;
               // syllabus 3, for example, uses "Syllabus3EventEventIDArrayList". On a cache miss,
               // loadSyllabusIntoCache is called first and the key is read again.
               if (httpContext.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"] != null)
                  alEventIDs = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"];
               else
               {
                  loadSyllabusIntoCache(true,iSyllabusID,userHash,responseBodyArrayList);
                  alEventIDs = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"];
               }
               // The limit is inclusive of existing events. With a maximum of "5" and five cached
               // event IDs, 5 >= 5 refuses the insert, while four events would let it through.
               if (alEventIDs.Count >= iMaxValue)
               {
                  AppendHtmlHeading("Maximum Number Of Practice Events Exceeded",
                                    true,false,2,userHash,responseBodyArrayList);
                  BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
                  AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                                 "You've exceeded the maximum number of events that your practice authoring account",true,responseBodyArrayList);
                  AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                                 "permits you to create.  To make room for more, delete one or more existing events.",true,responseBodyArrayList);
                  ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
                  // The refusal message is followed by the syllabus editor, and the method returns
                  // before any part of the insert form is written.
                  editSyllabus(0,userHash,responseBodyArrayList);
                  return;
               }
            }
         }

         // begin the page
         BeginHtmlForm("post",true,
                       "http://" + c.sMyIPAddress + "/Default.aspx?createEvent",
                       responseBodyArrayList);
         AppendHtmlHeading("Insert Syllabus Event",true,false,2,userHash,responseBodyArrayList);
         BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Syllabi consist of a time-ordered series of different kinds of events.",true,
                        responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                        "Use the following menu to choose the kind of event you want to create.",true,responseBodyArrayList);

         // dropdown menu choices
         BeginHtmlDropdownMenu("Category",1,responseBodyArrayList);
         // Option values are the numeric event-type codes that displayCreateEventForm classifies.
         // They are listed by kind rather than in numeric order, and because none is marked
         // selected, a browser shows the first option, "1", by default.
         AppendHtmlDropdownMenu("1","Textual content (adds text to the current cluster)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("2","Class title (starts a new class cluster)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("4","Generic title (starts a new generic cluster)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("7","Preamble title (starts a new preamble cluster)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("10","Multimedia graphic (adds content with a graphic icon and link)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("11","Multimedia movie (adds content with a movie icon and link)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("12","Multimedia sound (adds content with a sound icon and link)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("21","Multimedia Web site (adds content with a Web site icon and link)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu(c.ITEM_INCLUDE_FILE.ToString(),"Include file (adds content from a file)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("8","Observational assignment",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("5","Web portfolio assignment",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("9","Web query assignment",false,responseBodyArrayList);
         // Category 22 is offered only when c.bAllowSubmitFileAssignments is set.
         if (c.bAllowSubmitFileAssignments == true)
            AppendHtmlDropdownMenu("22","Submit file assignment",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("13","True/false question",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("14","Multiple choice question",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("15","Fill-in-the-blank question",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("23","Image map question",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("16","Short answer question",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("17","Slider question (Likert scale)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("19","Examination (launches a test)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("20","Strand (launches a tutorial module)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("29","Diagnostic (launches a self-assessment)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("28","Survey (administers a questionnaire)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("31","Externally scored object (launches an externally graded process)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("32","Ungraded external process (does not return a score)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("30","Table (adds content with customizable screen layout)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("24","Control panel (replaces or augments the default control panel)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("25","Menu bar (replaces or augments the default menu bar)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("26","Banner (replaces or augments the default banner)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("27","Trailer (replaces or augments the default trailer)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu(c.ITEM_LEFT_SIDEBAR.ToString(),"Left Sidebar (replaces or augments the default left sidebar)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu(c.ITEM_RIGHT_SIDEBAR.ToString(),"Right Sidebar (replaces or augments the default right sidebar)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu("33","Ticket office (lets visitors register for a logon)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu(c.ITEM_DATABASE_VIEWER.ToString(),"Database viewer (lets users view or edit data)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu(c.ITEM_SEARCH_FORM.ToString(),"Search form (lets users find information)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu(c.ITEM_LOGON_FORM.ToString(),"Logon form (lets portal users log on)",false,responseBodyArrayList);
         AppendHtmlDropdownMenu(c.ITEM_LOGOUT_FORM.ToString(),"Logout form (lets portal users log out)",false,responseBodyArrayList);
         ConcludeHtmlDropdownMenu(responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Then click the Create button to create the event,",true,
                        responseBodyArrayList);
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                        "or scroll down for other options.",true,responseBodyArrayList);
         AppendHtmlSubmitButton("Create",false,responseBodyArrayList);

         // remember the event number
         string sEvent      = sCommand.Substring(11);
         // Substring(11) drops the first eleven characters, which is the length of "InsertEvent".
         // A command "InsertEvent42" therefore yields "42", which is carried as the hidden EventID
         // field. A Command shorter than eleven characters would throw here.
         AppendHtmlField(null,3,"EventID",sEvent,0,0,true,responseBodyArrayList);

         // end the page
         ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
         ConcludeHtmlForm(true,responseBodyArrayList);
         AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
      }

      /////////////////////////////////////////////////////////////////////////////////////////////
      // PROTOTYPE displayCreateEventForm()
      // The second step of inserting an event (createEvent): the Insert Syllabus Event menu posts
      // the chosen Category and the EventID to insert before (-1 appends).  Titles, text items,
      // assignments, multimedia and modules get the form of their insert handler; question,
      // layout and service items get a new item node, their event, and the item editor.

      public void displayCreateEventForm(Hashtable userHash,ArrayList responseBodyArrayList)
      {
         // The HttpRequest indexer finds Category and EventID among the posted form values as well
         // as the query string.
         HttpRequest httpRequest        = (HttpRequest   )userHash["HttpRequest"];
         int         iUserID            = (int           )userHash["ID"];
         int         iCourseID          = (int           )userHash["Course"];
         int         iSyllabusID        = (int           )userHash["Syllabus"];
         string      sCategory          = httpRequest["Category"];
         string      sEventID           = httpRequest["EventID"];
         // A missing or empty EventID becomes "-1", which is passed on as the insertion position
         // both to insertEventIntoSyllabus and to the hidden EventID field.
         if (sEventID == null || sEventID.Length == 0)
            sEventID = "-1";
         int iType;
         // A syllabus ID of 0 means no syllabus is connected, so an error is shown before the
         // category is even read.
         if (iSyllabusID == 0)
         {
            DisplaySyllabusNotConnectedError(userHash,responseBodyArrayList);
            return;
         }
         // A category that is missing or not an integer stops the insert with a message, followed
         // by the syllabus editor.
         if (sCategory == null || !Int32.TryParse(sCategory,out iType))
         {
            AppendHtmlHeading("Event Not Inserted",true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"The event was not inserted because no category was specified.<p>",true,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            editSyllabus(0,userHash,responseBodyArrayList);
            return;
         }
         // When the rights check fails, this method writes nothing more and returns.
         if (doesUserHaveRightToEditCurrentSyllabus(userHash,responseBodyArrayList) == false)
            return;

         // These flags split the types into the kinds handled by a follow-up form. For example, 8
         // is an assignment, 21 is multimedia and 28 is a module. Any type that sets none of the
         // flags, such as 14, is an item event.
         bool bTitle      = (iType == 2 || iType == 4 || iType == 7);
         bool bAssignment = (iType == 5 || iType == 8 || iType == 9 || iType == 22);
         bool bMultimedia = (iType == 10 || iType == 11 || iType == 12 || iType == 21);
         bool bModule     = (iType == 19 || iType == 20 || iType == 28 || iType == 29);
         // ITEM_INCLUDE_FILE counts as text only when it is not one of the assignment codes, so an
         // include file never takes both the text path and the assignment path.
         bool bText       = (iType == 1 || iType == 3 || iType == 6 || (!bAssignment && iType == c.ITEM_INCLUDE_FILE));
         if (!bTitle && !bAssignment && !bMultimedia && !bModule && !bText)
         {
            // an item event: its Text holds the ItemID of a new item node, built in the item editor
            Item item = new Item();
            // The item node is created first, typed by the raw Category string. The event is
            // inserted only if that node got a positive ItemID, and the ItemID is stored as the
            // event's Text.
            int iItemID = item.createItemInItemIndex("New Item",sCategory,userHash,responseBodyArrayList);
            int iNewEventID = 0;
            if (iItemID > 0)
               iNewEventID = insertEventIntoSyllabus(sEventID,-1,sCategory,"","","","" + iItemID," ","1","3","0",
                                                     iSyllabusID,false,userHash,responseBodyArrayList);
            // If the item node could not be created, a message is shown. If the node exists but
            // the event insert returned 0, this method returns without adding any output of its
            // own.
            if (iNewEventID == 0)
            {
               if (iItemID == 0)
                  AppendHtmlTotalFeedbackMessage("Event Not Inserted","The new item could not be created.",
                                                 "Please report this problem to your Serf system staff.","","",userHash,responseBodyArrayList);
               return;
            }
            // On success, the item editor opens at once on the new event and item IDs, so no
            // follow-up form is shown for item events.
            item.editItem("" + iNewEventID,"" + iItemID,"","" + iSyllabusID,"","","","",userHash,responseBodyArrayList);
            return;
         }

         string[] sKinds   = {"Class Item","Class Title","Generic Item","Generic Title","Web Portfolio Assignment","Preamble Item",
                              "Preamble Title","Observational Assignment","Web Query Assignment","Multimedia Graphic",
                              "Multimedia Movie","Multimedia Sound"};
         // Types 1 to 12 take their label from sKinds at index type minus one; type 8, for
         // example, gives sKinds[7], "Observational Assignment". Any other type starts as "Include
         // File" and may then be renamed below.
         string   sKind    = (iType >= 1 && iType <= 12) ? sKinds[iType - 1] : "Include File";
         // Text and include-file events keep insertEventItem as their handler. Modules share
         // insertEventAssignment with assignments, which is why hidden Weight and Days fields are
         // supplied for them further down.
         string   sHandler = "insertEventItem";
         if (bTitle)           sHandler = "insertEventTitle";
         else if (bAssignment) sHandler = "insertEventAssignment";
         else if (bMultimedia) sHandler = "insertEventMultimedia";
         else if (bModule)     sHandler = "insertEventAssignment";
         // These labels override the default for types outside 1 to 12 that have their own names,
         // such as 21 "Multimedia Web site" and 29 "Self-assessment".
         if (iType == 21) sKind = "Multimedia Web site";
         else if (iType == 22) sKind = "Submit File Assignment";
         else if (iType == 19) sKind = "Examination";
         else if (iType == 20) sKind = "Strand of Instruction";
         else if (iType == 28) sKind = "Survey";
         else if (iType == 29) sKind = "Self-assessment";

         // The form posts to the handler chosen above, so every field appended before
         // ConcludeHtmlForm is what that handler receives.
         BeginHtmlForm("post",true,"http://" + c.sMyIPAddress + "/Default.aspx?" + sHandler,responseBodyArrayList);
         AppendHtmlHeading("Insert a " + sKind,true,false,2,userHash,responseBodyArrayList);
         BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
         // Module events map to ModuleType 1 for exams (19), 2 for strands (20), 3 for surveys
         // (28) and 4 for diagnostics (29). These codes match the ones used by
         // displayAuthorModuleMenu.
         if (bModule)
         {
            // the event's Heading holds the ModuleID of the module it launches
            int iModuleType = (iType == 19) ? 1 : (iType == 20) ? 2 : (iType == 28) ? 3 : 4;
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the following menu to choose the " + sKind.ToLower() +
                           " this event will launch:",true,responseBodyArrayList);
            string sWhere = "(ModuleType = " + iModuleType + ") and ((OwnerID = " + iUserID +
               ") or OwnerID in (Select InstructorID from TeamTeaching where " +
               "CourseID = " + iCourseID + ") or OwnerID in (Select InstructorID from " +
               "Courses where CourseID = " + iCourseID + "))";
            // The selected ModuleID is posted as Heading. The module list uses the same ownership
            // filter as the module menu: modules of the user, of the course's team-teaching
            // instructors, or of the course's instructor.
            AppendHtmlDropdownMenuFedFromTable("Heading",1,"ModuleIndex","","","ModuleID",sWhere,
                                               sKind + " ","ModuleID",": ","Title","","","","","","",60,
                                               userHash,responseBodyArrayList);
            // Module events have no text of their own, so Text is sent empty, with Format 3 and
            // Gallery 0 as hidden fields.
            AppendHtmlField(null,3,"Text","",0,0,false,responseBodyArrayList);
            AppendHtmlField(null,3,"Format","3",0,0,false,responseBodyArrayList);
            AppendHtmlField(null,3,"Gallery","0",0,0,false,responseBodyArrayList);
         }
         else
         {
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the heading, or title, that will identify this event in the index:",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Leave this field blank if you do not want the event to appear in the index.",true,responseBodyArrayList);
            AppendHtmlTextArea("Heading",2,30,"",true,false,userHash,responseBodyArrayList);
         }
         if (bText || bAssignment)
         {
            // An include file takes a URL in Text instead of a block of content, and its Format is
            // fixed at 3 by a hidden field.
            if (iType == c.ITEM_INCLUDE_FILE && !bAssignment)
            {
               AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the URL of the file to be included.",true,responseBodyArrayList);
               AppendHtmlTextArea("Text",2,70,"",true,false,userHash,responseBodyArrayList);
               AppendHtmlField(null,3,"Format","3",0,0,false,responseBodyArrayList);
            }
            else
            {
               AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the block of text that will appear on screen to provide",true,responseBodyArrayList);
               AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the content for this event.  The text may contain HTML tags.",true,responseBodyArrayList);
               AppendHtmlTextArea("Text",5,70,"",true,false,userHash,responseBodyArrayList);
               AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"In what format do you want this content to flow onto the screen?",true,responseBodyArrayList);
               // Three formats are offered for text and assignment content, and HTML (value 3) is
               // preselected.
               AppendHtmlRadioButton("Format","1",false,"Plain text (preserves carriage returns)",responseBodyArrayList);
               AppendHtmlRadioButton("Format","2",false,"Preformatted (preserves all formatting)",responseBodyArrayList);
               AppendHtmlRadioButton("Format","3",true,"HTML (ignores carriage returns)",responseBodyArrayList);
            }
         }
         // A multimedia event is entered as three pieces of text around a link: Prefix before the
         // clickable words, Hypertext as the words the user clicks, and Suffix after them. Link
         // holds the URL that the words trigger.
         if (bMultimedia)
         {
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the block of text that will introduce this event, up to but not including",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"the words that will serve as the hypertext trigger that will launch it:",true,responseBodyArrayList);
            AppendHtmlTextArea("Prefix",5,70,"",true,false,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the words the user will click to trigger this multimedia event:",true,responseBodyArrayList);
            AppendHtmlTextArea("Hypertext",2,50,"",true,false,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the rest of the text that comes after the hyperwords in this event:",true,responseBodyArrayList);
            AppendHtmlTextArea("Suffix",5,70,"",true,false,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Enter the URL (Web address) of the multimedia event the hypertext will trigger:",true,responseBodyArrayList);
            AppendHtmlTextArea("Link",2,50,"",true,false,userHash,responseBodyArrayList);
         }
         // Title events get no column choice; every other kind defaults to Columns 1, which shows
         // the title column.
         if (!bTitle)
         {
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Do you want the title to appear in the left column alongside this item,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or would you like this item to fill the screen with no column on the left?",true,responseBodyArrayList);
            AppendHtmlRadioButton("Columns","1",true,"Display the Title Column",responseBodyArrayList);
            AppendHtmlRadioButton("Columns","2",false,"Fill the Screen",responseBodyArrayList);
         }
         // Text, multimedia, observational (8) and strand (20) events get the tracking checkbox.
         if (bText || bMultimedia || iType == 8 || iType == 20)
         {
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Check the tracking box if you want students to log their progress on this event.",true,responseBodyArrayList);
            AppendHtmlCheckbox("Trackbox","Yes",false,"Tracking",false,responseBodyArrayList);
         }
         else if (iType == 5 || iType == 22)
         {
            // Web portfolio (5) and submit-file (22) assignments reuse the Trackbox field name
            // with a different meaning: it asks for an explanation box beside the answer field.
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Check this option if you want a text box to appear on screen along with the answer field,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"so that the student writes an explanation or a commentary regarding this assignment.",true,responseBodyArrayList);
            AppendHtmlCheckbox("Trackbox","Yes",false,"Provide a text box",false,responseBodyArrayList);
         }
         if (iType == 5 || iType == 9 || iType == 22)
         {
            string[] sGalleries = {"Do not put this in the gallery","Galleried student names and submissions",
                                   "Galleried named submissions and feedbacks","Galleried named submissions and grades",
                                   "Galleried named submissions, grades, and feedbacks","Galleried anonymous submissions",
                                   "Galleried anonymous submissions and feedbacks","Galleried anonymous submissions and grades",
                                   "Galleried anonymous submissions, grades and feedbacks"};
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"If you want students to be able to view each other's work on this assignment,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"use the following menu to select the appropriate gallery option.",true,responseBodyArrayList);
            BeginHtmlDropdownMenu("Gallery",1,responseBodyArrayList);
            // Gallery values are the indexes 0 to 8 of sGalleries, and 0 ("Do not put this in the
            // gallery") is preselected. Observational assignments get no menu; Gallery 0 is sent
            // for them as a hidden field instead.
            for (int i = 0; i < sGalleries.Length; i++)
               AppendHtmlDropdownMenu("" + i,sGalleries[i],(i == 0),responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
         }
         else if (iType == 8)
            AppendHtmlField(null,3,"Gallery","0",0,0,false,responseBodyArrayList);
         // Only assignments, exams (19) and strands (20) get the Weight and Days menus.
         if (bAssignment || iType == 19 || iType == 20)
         {
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"If this event counts toward the student's grade in the course, specify the relative weight.",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"If it has a deadline, specify how many days the student has to complete it.",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Weight:",false,responseBodyArrayList);
            BeginHtmlDropdownMenu("Weight",1,responseBodyArrayList);
            // The Weight menu has 1001 options, 0 to 1000, and the Days menu has 366 options, 0 to
            // 365. In both, 0 is preselected and labelled "None" or "No Limit" rather than shown
            // as a number.
            for (int i = 0; i <= 1000; i++)
               AppendHtmlDropdownMenu("" + i,(i == 0) ? "None" : "" + i,(i == 0),responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"&nbsp;&nbsp;Days Allowed:",false,responseBodyArrayList);
            BeginHtmlDropdownMenu("Days",1,responseBodyArrayList);
            for (int i = 0; i <= 365; i++)
               AppendHtmlDropdownMenu("" + i,(i == 0) ? "No Limit" : "" + i,(i == 0),responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
         }
         else if (bModule)
         {
            // Surveys and diagnostics still send Weight and Days, both fixed at 0, because they
            // post to the same assignment handler.
            AppendHtmlField(null,3,"Weight","0",0,0,false,responseBodyArrayList);
            AppendHtmlField(null,3,"Days","0",0,0,false,responseBodyArrayList);
         }
         AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Insert button to insert this event, or scroll down for other options.",true,responseBodyArrayList);
         AppendHtmlSubmitButton("Insert",false,responseBodyArrayList);
         // EventID and Category are carried forward as hidden fields, so the insert handler knows
         // where to place the event and what type it is.
         AppendHtmlField(null,3,"EventID",sEventID,0,0,true,responseBodyArrayList);
         AppendHtmlField(null,3,"Category",sCategory,0,0,true,responseBodyArrayList);
         ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
         ConcludeHtmlForm(true,responseBodyArrayList);
         AppendHtmlOptionsForUserTypeAndLevel(true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
      }
   }
}
