/*
 * Builds the item editor page for one item and appends it, piece by piece, to the response body
 * list. editItem first checks the user's right to edit the current syllabus. It then reads style
 * and icon settings from the user hash, picks the item's icon and labels from its category, and
 * loads weight, time limit and comment settings from either a pool row or a syllabus event. Next
 * it writes a form posted to ChangeItemEventParms, then one box per stored element built with
 * appendHtmlEditItemControls, displayHtmlLeftRightElementInfo and appendHtmlElementForm, then an
 * insertion row, a preview and navigation links. Begin and Conclude calls are paired in nesting
 * order, so every table, row, cell and form opened here is closed here.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Security.Cryptography;
using static Serf.c;

namespace Serf
{
  public partial class Item : Utility
  {
        //--------------------------------.
        // editItem.
        //
        public void editItem(string sEventID,
                             string sItemID,
                             string sElementPosition,
                             string sReturnToSyllabusID,
                             string sReturnToPoolID,
                             string sReturnToPoolPosition,
                             string sReturnToModuleID,
                             string sReturnToPosition,
                             Hashtable userHash,
                             ArrayList responseBodyArrayList)
        {
            // The user hash must hold a boxed int under ID and the request command under Command.
            // If the ID key is missing, unboxing null to int throws before anything is written.
            // The user id is used only to leave the editing user's own results out of the check
            // for recorded responses further down.
            int iUserID = (int)userHash["ID"];
            string sCommand = (string)userHash["Command"];


            // A null event id means the caller passed only the command, so the event, item and
            // syllabus ids are cut out of it. The element position and the pool and module values
            // are not parsed here, so they must still be supplied by the caller in this case.
            if(sEventID == null)
            {
                // The event id runs from index 9 up to the first period, the item id lies between
                // the first and second periods, and the syllabus id is everything after the second
                // period. For a command whose text from index 9 on is 12.34.5, this gives event
                // 12, item 34 and syllabus 5. If either period is missing, IndexOf returns -1, the
                // computed length is negative and Substring throws.
                int iPeriod1 = sCommand.IndexOf(".");
                sEventID = sCommand.Substring(9, (iPeriod1 - 9));
                int iPeriod2 = sCommand.IndexOf(".", (iPeriod1 + 1));
                sItemID = sCommand.Substring((iPeriod1 + 1), (iPeriod2 - (iPeriod1 + 1)));
                sReturnToSyllabusID = sCommand.Substring(iPeriod2 + 1);
            }

            // Convert.ToInt32 turns a null item id into 0 and throws on text that is not a number.
            // The integer id is used only for the element controls and forms, while the string
            // form is used in the SQL and in the links.
            int iItemID = System.Convert.ToInt32(sItemID);
            // The value -1 means no element was just edited. The bookmark test in the element loop
            // compares the loop index with this value minus one, which is -2 here, and loop
            // indices start at 0, so no anchor is written unless a position is supplied.
            int iElementPosition = -1;
            int iPoolPosition = 0;
            // sReturnToPoolPosition must not be null, because Trim is called on it. A blank value
            // leaves the pool position at 0, and that selects the syllabus form of the delete
            // links further down.
            if(sReturnToPoolPosition.Trim().CompareTo("") != 0)
            {
              // Positions above 1 are reduced by one, so 5 becomes 4, while 1 and 0 are kept as
              // they are. This reduced value goes only into the EditPoolAtItem and DeleteItem
              // links; the Pools query and the hidden PoolPosition field use the original string.
              iPoolPosition = System.Convert.ToInt32(sReturnToPoolPosition);
              if (iPoolPosition > 1)
              {
                    iPoolPosition = iPoolPosition -1; //  to see context.
              }
          }

            // These icon variables are filled from the user hash further down. A key that is
            // absent from the hash leaves its variable null, and the shuffle icon is then
            // concatenated as an empty string when element headers are built.
            String sTrackingIcon = null;
            String sWeightIcon = null;
            String sDeadlineIcon = null;
            String sTrueFalseIcon = null;
            String sMultipleChoiceIcon = null;
            String sFillInIcon = null;
            String sShortAnswerIcon = null;
            String sSliderIcon = null;
            String sImageMapIcon = null;
            String sControlPanelIcon = null;
            String sMenuBarIcon = null;
            String sBannerIcon = null;
            String sTrailerIcon = null;
            String sLeftSidebarIcon = null;
            String sRightSidebarIcon = null;
            String sExpositoryIcon = null;
            String sExamIcon = null;
            String sStrandIcon = null;
            String sShuffleIcon = null;
            String sSurveyIcon = null;
            String sDiagnosticIcon = null;
            String sCustomTableIcon = null;
            String sExternallyScoredObjectIcon = null;
            String sUngradedExternalProcessIcon = null;
            String sTicketOfficeIcon = null;
            String sDatabaseViewerIcon = null;
            String sSearchFormIcon = null;
            String sLogonFormIcon = null;
            String sLogoutFormIcon = null;

            // The icon URL is picked by the category chain below and stays null if no branch
            // matches. It is later turned into an empty string, and the element rows then show a
            // non-breaking space instead of an image.
            String sItemIconURL = null;
            String sItemIconAltText = "";
            // This web directory prefix is put in front of icon values that do not start with
            // http, so icon paths stored as relative paths become full URLs.
            String sURL = c.sSerfWebDirectoryURL;

            // Nothing is written by editItem before this check. A refused user therefore gets only
            // whatever the check itself appended to the response, and the method returns without
            // building any part of the editor.
            Syllabus syllabus = new Syllabus();
            if(!syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
            {
              return;
            }

            // Border, cell spacing and cell padding each default to 0 when the hash value is null
            // or empty, and Convert.ToInt32 throws on any other non-numeric text. These three
            // values size and style the tables inside each element box.
            String sColBorder = (string)userHash["ColBorder"];
            int iColBorder = 0;
            if((sColBorder != null) && (sColBorder.CompareTo("") !=0))
            {
                iColBorder = System.Convert.ToInt32(sColBorder);
            }

            String sColCellSpacing = (string)userHash["ColCellSpacing"];
            int iColCellSpacing = 0;
            if((sColCellSpacing != null) && (sColCellSpacing.CompareTo("") !=0))
            {
                iColCellSpacing = System.Convert.ToInt32(sColCellSpacing);
            }

            // Padding is subtracted four times from the frame width. With the 600 frame and a
            // padding of 5, the header table of each element box is 580 wide. The rows table also
            // subtracts spacing twice, so a spacing of 2 and a padding of 5 give 600 - 4 - 20 =
            // 576.
            String sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if((sColCellPadding != null) && (sColCellPadding.CompareTo("") !=0))
            {
                iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            // FillColor2 becomes the background of the cell that holds the editor form, and it is
            // passed through as it is, null included.
            String sFillColor2 = (string)userHash["FillColor2"];
            String sColumn1TextColor = (string)userHash["Col1TextColor"];
            String sColumn2TextColor = (string)userHash["Col2TextColor"];

            sTrackingIcon = (string)userHash["TrackingIcon"];
            sWeightIcon = (string)userHash["WeightIcon"];
            sDeadlineIcon = (string)userHash["DeadlineIcon"];
            sTrueFalseIcon = (string)userHash["TrueFalseIcon"];
            sMultipleChoiceIcon = (string)userHash["MultipleChoiceIcon"];
            sFillInIcon = (string)userHash["FillInIcon"];
            sShortAnswerIcon = (string)userHash["ShortAnswerIcon"];
            sSliderIcon = (string)userHash["SliderIcon"];
            sImageMapIcon = (string)userHash["ImageMapIcon"];
            sControlPanelIcon = (string)userHash["ControlPanelIcon"];
            sMenuBarIcon = (string)userHash["MenuBarIcon"];
            sBannerIcon = (string)userHash["BannerIcon"];
            sTrailerIcon = (string)userHash["TrailerIcon"];
            sLeftSidebarIcon = (string)userHash["LeftSidebarIcon"];
            sRightSidebarIcon = (string)userHash["RightSidebarIcon"];
            sExpositoryIcon = (string)userHash["ExpositoryIcon"];
            sExamIcon = (string)userHash["ExamIcon"];
            sStrandIcon = (string)userHash["StrandIcon"];
            sShuffleIcon = (string)userHash["ShuffleIcon"];
            sSurveyIcon = (string)userHash["SurveyIcon"];
            sDiagnosticIcon = (string)userHash["DiagnosticIcon"];
            sCustomTableIcon = (string)userHash["CustomTableIcon"];
            sExternallyScoredObjectIcon = (string)userHash["ExternallyScoredObjectIcon"];
            sUngradedExternalProcessIcon = (string)userHash["UngradedExternalProcessIcon"];
            sTicketOfficeIcon = (string)userHash["TicketOfficeIcon"];
            sDatabaseViewerIcon = (string)userHash["DatabaseViewerIcon"];
            sSearchFormIcon = (string)userHash["SearchFormIcon"];
            sLogonFormIcon = (string)userHash["LogonFormIcon"];
            sLogoutFormIcon = (string)userHash["LogonFormIcon"];

            // Every width on the page is derived from this frame width. The outer editor table is
            // 610 wide (frame plus 10), each element box is 600 wide, and the tables inside a box
            // are narrowed by the spacing and padding worked out above.
            int iWidthOfFrame = 600;
            
            // This string serves as a scratch buffer. It is reused for every message, link line
            // and element row value built below, and each use starts it afresh or appends to what
            // it holds.
            String sMessageBoardHTML = null;
            int iReturnPosition = 0;

            // Convert.ToInt32 gives 0 for a null syllabus or event id. The syllabus position of
            // this event is looked up so that the Return to the Syllabus and syllabus-side Delete
            // links point back at the right place.
            int iReturnToSyllabusID = Convert.ToInt32(sReturnToSyllabusID);
            int iEventID2 = Convert.ToInt32(sEventID);

            iReturnPosition = WhatSyllabusPositionIsThisEventID(iReturnToSyllabusID, iEventID2, userHash, responseBodyArrayList);
            // The position is lowered by one twice, but never below 0. So 5 becomes 3, 2 becomes 0
            // and 1 becomes 0. The result goes into the EditSyllabus and syllabus-side DeleteItem
            // links.
            if (iReturnPosition > 0)
            {
              iReturnPosition = iReturnPosition - 1;
            }
            if (iReturnPosition > 0)
            {
              iReturnPosition = iReturnPosition - 1;
            }

            bool bAreResponsesAlreadyRecorded = false;
            // The query looks for any result row for this item from a user other than the one
            // editing, so results the editor recorded while testing the item do not trigger the
            // warning. A non-null scalar is taken to mean such results exist.
            string sSql = "Select ItemID from ItemResults where UserID <> " + iUserID + " and ItemID = " + sItemID;
            Object oScalar = SubmitSqlExecuteScalar(sSql, userHash);
            if (oScalar != null)
            {
              bAreResponsesAlreadyRecorded = true;
            }

            // Get icon information...
            int iItemCategory = GetTestItemCategory(sItemID, userHash);
            // Each category branch sets four values: the icon, the alt-text string handed to
            // AppendAltTextTag, the lower-case noun used in the element list sentence, and the
            // heading phrase with its article. A category that matches no branch leaves the icon
            // null and both names empty, so the heading reads just "Editing ".
            string sItemCategoryName = "";
            string sEditingItemCategoryName = "";
            // The categories are tested one after another and the first match wins. The category
            // constants therefore need to be distinct, or a later branch can never be reached.
            if (iItemCategory == c.TYPE_TRUE_OR_FALSE_QUESTION)
            {
              sItemIconURL = sTrueFalseIcon;
              // The alt-text value is not shown directly. It is passed with the user hash to
              // AppendAltTextTag when the icon tag of each element row is built.
              sItemIconAltText = "TrueFalseIconAltText";
              sItemCategoryName = "True/false question";
              sEditingItemCategoryName = "a True/false Question";
            }
            else if (iItemCategory == c.TYPE_MULTIPLE_CHOICE_QUESTION)
            {
              sItemIconURL = sMultipleChoiceIcon;
              sItemIconAltText = "MultipleChoiceIconAltText";
              sItemCategoryName = "Multiple choice question";
              sEditingItemCategoryName = "a Multiple Choice Question";
            }
            else if (iItemCategory == c.TYPE_FILL_IN_QUESTION)
            {
              sItemIconURL = sFillInIcon;
              sItemIconAltText = "FillInIconAltText";
              sItemCategoryName = "Fill-in question";
              sEditingItemCategoryName = "a Fill-In Question";
            }
            else if (iItemCategory == c.TYPE_SHORT_ANSWER_QUESTION)
            {
              sItemIconURL = sShortAnswerIcon;
              sItemIconAltText = "ShortAnswerIconAltText";
              sItemCategoryName = "Short answer question";
              sEditingItemCategoryName = "a Short Answer Question";
            }
            else if (iItemCategory == c.TYPE_SLIDER_QUESTION)
            {
              sItemIconURL = sSliderIcon;
              sItemIconAltText = "SliderIconAltText";
              sItemCategoryName = "Slider question";
              sEditingItemCategoryName = "a Slider Question";
            }
            else if (iItemCategory == c.TYPE_EXPOSITORY_FRAME)
            {
              sItemIconURL = sExpositoryIcon;
              sItemIconAltText = "ExpositoryIconAltText";
              sItemCategoryName = "Expository frame";
              sEditingItemCategoryName = "an Expository Frame";
            }
            else if (iItemCategory == c.TYPE_EXAMINATION)
            {
              sItemIconURL = sExamIcon;
              sItemIconAltText = "ExamIconAltText";
              sItemCategoryName = "Examination";
              sEditingItemCategoryName = "an Examination";
            }
            else if (iItemCategory == c.TYPE_STRAND_OF_INSTRUCTION)
            {
              sItemIconURL = sStrandIcon;
              sItemIconAltText = "StrandIconAltText";
              sItemCategoryName = "Strand of instruction";
              sEditingItemCategoryName = "a Strand of Instruction";
            }
            else if (iItemCategory == c.TYPE_IMAGEMAP)
            {
              sItemIconURL = sImageMapIcon;
              sItemIconAltText = "ImageMapIconAltText";
              sItemCategoryName = "Image Map";
              sEditingItemCategoryName = "an Image Map";
            }
            else if (iItemCategory == c.ITEM_CONTROL_PANEL)
            {
              // The control panel, menu bar, banner, trailer and the two sidebars form a group of
              // layout items. They get their own position choices in the settings part of the form
              // below, instead of a weight and a time limit.
              sItemIconURL = sControlPanelIcon;
              sItemIconAltText = "ControlPanelIconAltText";
              sItemCategoryName = "Control Panel";
              sEditingItemCategoryName = "a Control Panel";
            }
            else if (iItemCategory == c.ITEM_MENU_BAR)
            {
              sItemIconURL = sMenuBarIcon;
              sItemIconAltText = "MenuBarIconAltText";
              sItemCategoryName = "Menu Bar";
              sEditingItemCategoryName = "a Menu Bar";
            }
            else if (iItemCategory == c.ITEM_BANNER)
            {
              sItemIconURL = sBannerIcon;
              sItemIconAltText = "BannerIconAltText";
              sItemCategoryName = "Banner";
              sEditingItemCategoryName = "a Banner";
            }
            else if (iItemCategory == c.ITEM_TRAILER)
            {
              sItemIconURL = sTrailerIcon;
              sItemIconAltText = "TrailerIconAltText";
              sItemCategoryName = "Trailer";
              sEditingItemCategoryName = "a Trailer";
            }
            else if (iItemCategory == c.ITEM_LEFT_SIDEBAR)
            {
              sItemIconURL = sLeftSidebarIcon;
              sItemIconAltText = "LeftSidebarIconAltText";
              sItemCategoryName = "Left Sidebar";
              sEditingItemCategoryName = "a Left Sidebar";
            }
            else if (iItemCategory == c.ITEM_RIGHT_SIDEBAR)
            {
              sItemIconURL = sRightSidebarIcon;
              sItemIconAltText = "RightSidebarIconAltText";
              sItemCategoryName = "Right Sidebar";
              sEditingItemCategoryName = "a Right Sidebar";
            }
            else if (iItemCategory == c.ITEM_LOGON_FORM)
            {
              sItemIconURL = sLogonFormIcon;
              sItemIconAltText = "LogonFormIconAltText";
              sItemCategoryName = "Logon Form";
              sEditingItemCategoryName = "a Logon Form";
            }
            else if (iItemCategory == c.ITEM_LOGOUT_FORM)
            {
              sItemIconURL = sLogoutFormIcon;
              sItemIconAltText = "LogoutFormIconAltText";
              sItemCategoryName = "Logout Form";
              sEditingItemCategoryName = "a Logout Form";
            }
            else if (iItemCategory == c.TYPE_SURVEY)
            {
              sItemIconURL = sSurveyIcon;
              sItemIconAltText = "SurveyIconAltText";
              sItemCategoryName = "Survey";
              sEditingItemCategoryName = "a Survey";
            }
            else if (iItemCategory == c.TYPE_DIAGNOSTIC)
            {
              // Diagnostic items are labelled Self-assessment in both the heading and the element
              // list sentence, so those texts do not match the constant's name.
              sItemIconURL = sDiagnosticIcon;
              sItemIconAltText = "DiagnosticIconAltText";
              sItemCategoryName = "Self-assessment";
              sEditingItemCategoryName = "a Self-assessment";
            }
            else if (iItemCategory == c.TYPE_CUSTOM_TABLE)
            {
              sItemIconURL = sCustomTableIcon;
              sItemIconAltText = "CustomTableIconAltText";
              sItemCategoryName = "Custom Table";
              sEditingItemCategoryName = "a Custom Table";
            }
            else if (iItemCategory == c.TYPE_EXTERNALLY_SCORED_OBJECT)
            {
              // Externally scored objects are labelled Externally Graded Object in the page text,
              // and the lower-case phrase is used in the heading.
              sItemIconURL = sExternallyScoredObjectIcon;
              sItemIconAltText = "ExternallyScoredObjectIconAltText";
              sItemCategoryName = "Externally Graded Object";
              sEditingItemCategoryName = "an externally graded object";
            }
            else if (iItemCategory == c.TYPE_UNGRADED_EXTERNAL_PROCESS)
            {
              sItemIconURL = sUngradedExternalProcessIcon;
              sItemIconAltText = "UngradedExternalProcessIconAltText";
              sItemCategoryName = "Ungraded External Process";
              sEditingItemCategoryName = "an ungraded external process";
            }
            else if (iItemCategory == c.TYPE_TICKET_OFFICE)
            {
              sItemIconURL = sTicketOfficeIcon;
              sItemIconAltText = "TicketOfficeIconAltText";
              sItemCategoryName = "Ticket Office";
              sEditingItemCategoryName = "a ticket office";
            }
            else if (iItemCategory == c.ITEM_DATABASE_VIEWER)
            {
              sItemIconURL = sDatabaseViewerIcon;
              sItemIconAltText = "DatabaseViewerIconAltText";
              sItemCategoryName = "Database Viewer";
              sEditingItemCategoryName = "a database viewer";
            }
            else if (iItemCategory == c.ITEM_SEARCH_FORM)
            {
              sItemIconURL = sSearchFormIcon;
              sItemIconAltText = "SearchFormIconAltText";
              sItemCategoryName = "Search Form";
              sEditingItemCategoryName = "a search form";
            }

            // All three settings default to 0, which is what the form shows when neither a pool
            // nor a syllabus event supplies a row. Only the pool path reads CommentBox; the event
            // path leaves it at 0.
            int iWeight = 0;
            int iTimeLimit = 0;
            int iCommentBox = 0;
            // The pool path is taken when a pool id is present, not blank and not "0". Otherwise,
            // if a syllabus id is given, the settings come from the event instead. This same
            // three-part test also decides the layout of the settings form further down.
            if ((sReturnToPoolID != null) && (sReturnToPoolID.Trim().CompareTo("") != 0) && (sReturnToPoolID.CompareTo("0") != 0))
            {
              int iReturnToPoolID = 0;
              // If TryParse fails, the pool id is left at 0, and the query then looks up pool 0.
              int.TryParse(sReturnToPoolID, out iReturnToPoolID);
              // The Pools row is found by the pool id and the unreduced pool position string, not
              // by the reduced iPoolPosition. Weight and TimeLimit are read as int and CommentBox
              // as short, so a column stored with a different type makes the cast throw.
              sSql = "Select Weight, TimeLimit, CommentBox from Pools where PoolID = " + iReturnToPoolID + " and Position = " + sReturnToPoolPosition;
              SqlDataReader oSQLReader = SubmitSqlExecuteReader(sSql, true, userHash);
              if (oSQLReader != null)
              {
                // Only the first row is read. With no matching row, all three settings stay 0. The
                // reader is closed whether or not a row was found.
                if (oSQLReader.Read())
                {
                  iWeight = ((int)oSQLReader["Weight"]);
                  iTimeLimit = ((int)oSQLReader["TimeLimit"]);
                  iCommentBox = ((short)oSQLReader["CommentBox"]);
                }
                oSQLReader.Close();
                oSQLReader = null;
              }
            }
            else if ((sReturnToSyllabusID != null) && (sReturnToSyllabusID.CompareTo("") != 0))
            {
              // In the event path, the Deadline column is loaded into the time limit variable. The
              // generic branch of the syllabus form later shows it in the Days Allowed field
              // rather than splitting it into minutes and seconds.
              sSql = "Select Weight, Deadline from Events where EventID = " + sEventID + " and SyllabusID = " + sReturnToSyllabusID;
              SqlDataReader oSQLReader = SubmitSqlExecuteReader(sSql, true, userHash);
              if (oSQLReader != null)
              {
                if (oSQLReader.Read())
                {
                  iWeight = ((int)oSQLReader["Weight"]);
                  iTimeLimit = ((int)oSQLReader["Deadline"]);
                }
                oSQLReader.Close();
                oSQLReader = null;
              }
            }


            // The title is fetched once and then stripped of HTML, so the heading, the title bar
            // and the editable Title field all show the same plain text.
            string sItemTitle = GetItemTitle(sItemID, userHash, responseBodyArrayList);

            // With a multiple choice item this produces the heading "Editing a Multiple Choice
            // Question".
            sEditingItemCategoryName = "Editing " + sEditingItemCategoryName;                         

            AppendHtmlHeading(sEditingItemCategoryName, true, false, 2, userHash, responseBodyArrayList);
            
            sItemTitle = StripHtml(sItemTitle);
            AppendHtmlHeading(sItemTitle, true, true, 0, userHash, responseBodyArrayList);
                        
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            
            // The advisory appears only when the query above found results from another user.
            // Otherwise the page goes straight on to the optional jump links and the form.
            if (bAreResponsesAlreadyRecorded==true){
            sMessageBoardHTML = "Response data already exists for this item. Please be careful, therefore, if you edit this question. You may correct spelling mistakes or make other cosmetic changes, but please be aware that if you change the judging or make other substantive changes to the question, you may invalidate the responses that students made when they answered this item.";
            AppendHtmlAuthorAdvisory(sMessageBoardHTML, userHash, responseBodyArrayList);
            }

            // sElementPosition must not be null, because CompareTo is called on it. A non-empty
            // value means the editor is being shown again after an element was edited. It adds a
            // jump link and sets the element position, so a value of "3" places the bookmark
            // anchor just before the third element box.
            if (sElementPosition.CompareTo("") != 0)
            {
              // The jump link reloads the same command with a #bookmark fragment, and the element
              // loop writes the matching anchor. Any non-null syllabus id, even an empty one, adds
              // the Return to the Syllabus link using the reduced return position.
              sMessageBoardHTML = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + sCommand + "#bookmark\">Jump down to the element last edited</a>";
              if (sReturnToSyllabusID != null) {
                sMessageBoardHTML = sMessageBoardHTML + " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iReturnPosition + "\">Return to the Syllabus</a>";
              }
              sMessageBoardHTML = sMessageBoardHTML + "<br><a href=\"http://" + c.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a>";
              sMessageBoardHTML = sMessageBoardHTML + " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a>";
                            
              BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, true, responseBodyArrayList);
              ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
              
              
              AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

              // The element position is parsed only after the links are written; text that is not
              // a number throws at this point, after part of the page has been appended.
              iElementPosition = System.Convert.ToInt32(sElementPosition);
            }

            //----------------------
            // Set up Event Editor.
            //
            string sTableWidth = "" + (iWidthOfFrame + 10);
            // The outer editor table is opened here and closed only after the navigation links
            // that follow the form. The form and its title bar table are nested inside this one
            // cell.
            BeginHtmlSizedTable(true, 1, 0, 7, 0, sTableWidth, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", sFillColor2);            

            // Everything up to ConcludeHtmlForm posts to ChangeItemEventParms. That includes the
            // title, whichever runtime settings fields are written below, and the hidden item,
            // event, syllabus, pool, module and return values.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?ChangeItemEventParms", responseBodyArrayList);
            
            //------------------------------.
            // Title and preview button...
            //
            BeginHtmlSizedTable(true, 0, 0, 0, 0, "\"100%\"", "dddddd", responseBodyArrayList);
            
            // The title bar has two cells: the first holds a Preview link and the numeric item id,
            // and the second holds the stripped title.
            BeginHtmlTableRow( responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);                        

            // The Preview link reloads the same command at the #preview fragment, so it jumps down
            // to the preview written after the element list.
            sMessageBoardHTML = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + sCommand + "#preview\">Preview</a> | ItemID=" + sItemID;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, false, responseBodyArrayList);
            
            ConcludeHtmlTableCell( responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);            
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sItemTitle, false, responseBodyArrayList);
            ConcludeHtmlTableCell( responseBodyArrayList);

            ConcludeHtmlTableRow( responseBodyArrayList);
            ConcludeHtmlTable( responseBodyArrayList, true);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may change the title by editing the field below:", true, responseBodyArrayList);
            // The Title field is filled with the stripped title, so what the user submits back is
            // the text shown here.
            AppendHtmlField("", 1, "Title", sItemTitle, 40, 80, true, responseBodyArrayList);

            // Runtime settings are offered only when a syllabus id is present. Without one, the
            // else branch still writes Columns, Weight, Minutes, Seconds and Days as empty hidden
            // fields, so the post carries the same field names in every case.
            if((sReturnToSyllabusID != null) && (sReturnToSyllabusID.CompareTo("") != 0))
            {
              // Both values are the decimal text of the loaded integers, for example "0" when no
              // pool or event row was found.
              string sRuntimeWeight = "" + iWeight;
              string sRuntimeTimeLimit = "" + iTimeLimit;
              // In the pool layout, Columns is always an empty hidden field. Each category then
              // decides how Weight is chosen: layout items get a three-way position choice,
              // form-like items get a fixed 1, expository frames get a fixed 0, and other items
              // get a weight menu plus a minutes and seconds time limit.
              if ((sReturnToPoolID != null) && (sReturnToPoolID.Trim().CompareTo("") != 0) && (sReturnToPoolID.CompareTo("0") != 0))
              {
                AppendHtmlField(null, 3, "Columns", "", 0, 0, true, responseBodyArrayList);
                // An expository frame in a pool has no weight or time controls. It posts Weight 0
                // and Days 0 as hidden values.
                if (iItemCategory == c.TYPE_EXPOSITORY_FRAME)
                {
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_CONTROL_PANEL)
                {
                  // For a layout item the Weight field carries the position: 1 replaces the
                  // default control panel, 2 puts the custom one above it and 3 below it. The
                  // check compares exactly, so a stored weight of 0, as when no pool row was
                  // found, leaves none of the three buttons checked.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom control panel to appear?", true, responseBodyArrayList);
                  int iWeightToSet = 1;
                  if (sRuntimeWeight.Trim().Length > 0)
                  {
                    iWeightToSet = System.Convert.ToInt32(sRuntimeWeight);
                  }
                  bool bChecked = false;
                  if (iWeightToSet == 1) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "Instead of the default control panel", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_MENU_BAR)
                {
                  // The menu bar uses the same three-way position choice stored in Weight as the
                  // control panel, and Days is posted as a hidden 0.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom menu bar to appear?", true, responseBodyArrayList);
                  int iWeightToSet = 1;
                  if (sRuntimeWeight.Trim().Length > 0)
                  {
                    iWeightToSet = System.Convert.ToInt32(sRuntimeWeight);
                  }
                  bool bChecked = false;
                  if (iWeightToSet == 1) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "Instead of the default menu bar", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_BANNER)
                {
                  // The banner uses the same Weight position values 1, 2 and 3, with a stored 0
                  // leaving every button unchecked.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom banner to appear?", true, responseBodyArrayList);
                  int iWeightToSet = 1;
                  if (sRuntimeWeight.Trim().Length > 0)
                  {
                    iWeightToSet = System.Convert.ToInt32(sRuntimeWeight);
                  }
                  bool bChecked = false;
                  if (iWeightToSet == 1) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "Instead of the default banner", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_TRAILER)
                {
                  // The trailer uses the same position choice, and only exact matches on 1, 2 or 3
                  // are checked.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom trailer to appear?", true, responseBodyArrayList);
                  int iWeightToSet = 1;
                  if (sRuntimeWeight.Trim().Length > 0)
                  {
                    iWeightToSet = System.Convert.ToInt32(sRuntimeWeight);
                  }
                  bool bChecked = false;
                  if (iWeightToSet == 1) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "Instead of the default trailer", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_LEFT_SIDEBAR)
                {
                  // The left sidebar follows the same pattern, posting the chosen position under
                  // the name Weight.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom left sidebar to appear?", true, responseBodyArrayList);
                  int iWeightToSet = 1;
                  if (sRuntimeWeight.Trim().Length > 0)
                  {
                    iWeightToSet = System.Convert.ToInt32(sRuntimeWeight);
                  }
                  bool bChecked = false;
                  if (iWeightToSet == 1) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "Instead of the default left sidebar", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_RIGHT_SIDEBAR)
                {
                  // The right sidebar follows the same pattern as the other layout items in the
                  // pool layout.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom right sidebar to appear?", true, responseBodyArrayList);
                  int iWeightToSet = 1;
                  if (sRuntimeWeight.Trim().Length > 0)
                  {
                    iWeightToSet = System.Convert.ToInt32(sRuntimeWeight);
                  }
                  bool bChecked = false;
                  if (iWeightToSet == 1) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "Instead of the default right sidebar", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeightToSet == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_LOGON_FORM)
                {
                  // Logon forms, logout forms, custom tables, ticket offices, database viewers and
                  // search forms in a pool post a fixed Weight of 1 and Days 0. In the syllabus
                  // layout further down, most of these post Weight 0 instead, and only the custom
                  // table keeps 1.
                  AppendHtmlField(null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_LOGOUT_FORM)
                {
                  AppendHtmlField(null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.TYPE_CUSTOM_TABLE)
                {
                  AppendHtmlField(null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.TYPE_TICKET_OFFICE)
                {
                  AppendHtmlField(null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_DATABASE_VIEWER)
                {
                  AppendHtmlField(null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_SEARCH_FORM)
                {
                  AppendHtmlField(null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else
                {
                  // Any category not handled above, which includes questions, examinations and
                  // unmatched categories, gets the generic controls: a weight menu, a minutes and
                  // seconds time limit, and an empty hidden Days field.
                  sMessageBoardHTML = "You may change the relative weight that determines how much this item counts, and";
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, true, responseBodyArrayList);
                  sMessageBoardHTML = "you may set an optional time limit specifying how long the student has to answer this item.";
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, true, responseBodyArrayList);
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Weight", false, responseBodyArrayList);
                  // The weight menu offers 1 to 100 and preselects the option equal to the loaded
                  // weight. A weight of 0 or above 100 matches no option, so nothing is marked
                  // selected and the browser shows the first option, 1, by default.
                  BeginHtmlDropdownMenu("Weight", 1, responseBodyArrayList);

                  int iIndex = 0;
                  int iCurrValue = -1;

                  int iWeightToSet = 1;
                  if (sRuntimeWeight.Trim().Length > 0)
                  {
                    iWeightToSet = System.Convert.ToInt32(sRuntimeWeight);
                  }
                  bool bChecked = false;
                  for (iIndex = 1; iIndex <= 100; iIndex++)
                  {
                    iCurrValue = iIndex;
                    bChecked = false;
                    if (iCurrValue == iWeightToSet) bChecked = true;
                    AppendHtmlDropdownMenu("" + iCurrValue, "" + iCurrValue, bChecked, responseBodyArrayList);
                  }
                  ConcludeHtmlDropdownMenu(responseBodyArrayList);

                  // The time limit is treated as a number of seconds and split by repeated
                  // subtraction of 60. For example, 125 gives 2 minutes and 5 seconds, and 59
                  // gives 0 minutes and 59 seconds.
                  int iDisplayMinutes = 0;
                  int iDisplaySeconds = 0;
                  
                  int iTimeLimitToDisplay = System.Convert.ToInt32(sRuntimeTimeLimit);
                  int iCurrMinute = iTimeLimitToDisplay;
                  // A limit of 3600 or more yields 60 minutes or more, which the 0 to 59 minutes
                  // menu cannot select. A negative limit skips the loop and leaves a negative
                  // seconds value that matches no option.
                  while (iCurrMinute >= 60)
                  {
                    iDisplayMinutes++;
                    iCurrMinute = iCurrMinute - 60;
                  }
                  iDisplaySeconds = iCurrMinute;

                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minutes", false, responseBodyArrayList);
                  BeginHtmlDropdownMenu("Minutes", 1, responseBodyArrayList);
                  iCurrValue = -1;
                  bChecked = false;
                  for (iIndex = 0; iIndex <= 59; iIndex++)
                  {
                    iCurrValue = iIndex;
                    bChecked = false;
                    if (iCurrValue == iDisplayMinutes) bChecked = true;            
                    AppendHtmlDropdownMenu("" + iCurrValue, "" + iCurrValue, bChecked, responseBodyArrayList);
                  }
                  ConcludeHtmlDropdownMenu(responseBodyArrayList);

                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Seconds", false, responseBodyArrayList);
                  BeginHtmlDropdownMenu("Seconds", 1, responseBodyArrayList);
                  bChecked = false;
                  for (iIndex = 0; iIndex <= 59; iIndex++)
                  {
                    iCurrValue = iIndex;
                    bChecked = false;
                    if (iCurrValue == iDisplaySeconds) bChecked = true;
                    AppendHtmlDropdownMenu("" + iCurrValue, "" + iCurrValue, bChecked, responseBodyArrayList);
                  }
                  ConcludeHtmlDropdownMenu(responseBodyArrayList);
                  // In this generic pool path Days is posted empty, because the time limit travels
                  // as Minutes and Seconds instead.
                  AppendHtmlField(null, 3, "Days", "", 0, 0, true, responseBodyArrayList);
                }
                // The comment box choice is hidden and empty for the six layout items and custom
                // tables. Every other category gets a Yes and No choice preset from the pool's
                // CommentBox value, where 1 checks Yes, 0 checks No and any other value checks
                // neither.
                if (iItemCategory == c.ITEM_CONTROL_PANEL)
                {
                  AppendHtmlField(null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_MENU_BAR)
                {
                  AppendHtmlField(null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_BANNER)
                {
                  AppendHtmlField(null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_TRAILER)
                {
                  AppendHtmlField(null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_LEFT_SIDEBAR)
                {
                  AppendHtmlField(null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_RIGHT_SIDEBAR)
                {
                  AppendHtmlField(null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                }
                else if (iItemCategory == c.TYPE_CUSTOM_TABLE) 
                {
                  AppendHtmlField(null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlBreak( responseBodyArrayList);
                }
                else
                {
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the user to be able to record comments about this item", true, responseBodyArrayList);
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when it appears on an examination?", true, responseBodyArrayList);
                  bool bChecked = false;
                  if (iCommentBox == 1) bChecked = true;
                  AppendHtmlRadioButton("CommentBox", "1", bChecked, "Yes", responseBodyArrayList);
                  bChecked = false;
                  if (iCommentBox == 0) bChecked = true;
                  AppendHtmlRadioButton("CommentBox", "0", bChecked, "No", responseBodyArrayList);
                }
              }
              else
              {
                // In the syllabus layout the Columns setting comes from the event row, as a short.
                // A null scalar leaves it at 0, and the radio test below treats anything under 2
                // as showing the title column.
                int iColumnSetting = 0;                
                sSql = "select Columns from Events where EventID = " + sEventID + " and SyllabusID = " + sReturnToSyllabusID;
                oScalar = SubmitSqlExecuteScalar(sSql, userHash);
                if (oScalar != null)
                {
                  iColumnSetting = ((short)oScalar);                  
                }

                // Layout items and custom tables post a fixed Columns value of 1 and are not
                // offered the title column choice.
                if (iItemCategory == c.ITEM_CONTROL_PANEL)
                {
                  AppendHtmlField(null, 3, "Columns", "1", 0, 0, true,  responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_MENU_BAR)
                {
                  AppendHtmlField(null, 3, "Columns", "1", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_BANNER)
                {
                  AppendHtmlField(null, 3, "Columns", "1", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_TRAILER)
                {
                  AppendHtmlField(null, 3, "Columns", "1", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_LEFT_SIDEBAR)
                {
                  AppendHtmlField(null, 3, "Columns", "1", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_RIGHT_SIDEBAR)
                {
                  AppendHtmlField(null, 3, "Columns", "1", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.TYPE_CUSTOM_TABLE)
                {
                  AppendHtmlField(null, 3, "Columns", "1", 0, 0, true, responseBodyArrayList);
                }
                else
                {
                  // For other categories, a Columns value of 0 or 1 checks Display the Title
                  // Column and 2 checks Fill the Screen. Values above 2 check neither.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the title printed in the left column when this item appears on the syllabus,", true, responseBodyArrayList);
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or would you like the instructions to fill the screen with no column on the left?", true, responseBodyArrayList);
                  bool bChecked = false;
                  if (iColumnSetting < 2) bChecked = true;
                  AppendHtmlRadioButton("Columns", "1", bChecked, "Display the Title Column", responseBodyArrayList);
                  bChecked = false;
                  if (iColumnSetting == 2) bChecked = true;
                  AppendHtmlRadioButton("Columns", "2", bChecked, "Fill the Screen", responseBodyArrayList);
                }
                // In the syllabus layout a layout item's weight uses a less-than-2 test for the
                // first button. Here a stored 0 checks In place of the default control panel,
                // whereas the same 0 checks nothing in the pool layout.
                if (iItemCategory == c.ITEM_CONTROL_PANEL)
                {
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this control panel appear?", true, responseBodyArrayList);
                  bool bChecked = false;
                  if (iWeight < 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "In place of the default control panel", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_MENU_BAR)
                {
                  // The menu bar in the syllabus layout uses the same test, so weights below 2
                  // select the replace option and 2 and 3 select above and below.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this menu bar appear?", true, responseBodyArrayList);
                  bool bChecked = false;
                  if (iWeight < 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "In place of the default menu bar", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_BANNER)
                {
                  // The banner position radio follows the same rule, and Days is posted as a
                  // hidden 0 after the break.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this banner appear?", true, responseBodyArrayList);
                  bool bChecked = false;
                  if (iWeight < 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "In place of the default banner", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_TRAILER)
                {
                  // The trailer position radio follows the same rule, with weights below 2 treated
                  // as replacing the default.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this trailer appear?", true, responseBodyArrayList);
                  bool bChecked = false;
                  if (iWeight < 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "In place of the default trailer", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_LEFT_SIDEBAR)
                {
                  // The left sidebar position radio follows the same rule as the other layout
                  // items here.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this left sidebar appear?", true, responseBodyArrayList);
                  bool bChecked = false;
                  if (iWeight < 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "In place of the default left sidebar", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_RIGHT_SIDEBAR)
                {
                  // The right sidebar position radio follows the same rule as the other layout
                  // items here.
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Where should this right sidebar appear?", true, responseBodyArrayList);
                  bool bChecked = false;
                  if (iWeight < 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "1", bChecked, "In place of the default right sidebar", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 2) bChecked = true;
                  AppendHtmlRadioButton("Weight", "2", bChecked, "Above it", responseBodyArrayList);
                  bChecked = false;
                  if (iWeight == 3) bChecked = true;
                  AppendHtmlRadioButton("Weight", "3", bChecked, "Below it", responseBodyArrayList);
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_LOGON_FORM)
                {
                  // Logon and logout forms post a hidden Weight of 0 and Days of 0 in the syllabus
                  // layout, and so do expository frames, ticket offices, database viewers and
                  // search forms further down. Custom tables are the exception with Weight 1.
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_LOGOUT_FORM)
                {
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.TYPE_CUSTOM_TABLE)
                {
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.TYPE_EXPOSITORY_FRAME)
                {
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.TYPE_TICKET_OFFICE)
                {
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_DATABASE_VIEWER)
                {
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else if (iItemCategory == c.ITEM_SEARCH_FORM)
                {
                  AppendHtmlBreak(responseBodyArrayList);
                  AppendHtmlField(null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Days", "0", 0, 0, true, responseBodyArrayList);
                }
                else
                {
                  // The generic syllabus path lets the user type the weight and the days allowed
                  // directly. The event's Deadline, loaded into the time limit variable, fills
                  // Days Allowed: with weight 3 and deadline 7 the fields show 3 and 7, while
                  // Minutes and Seconds are posted empty.
                  sMessageBoardHTML = "You may change the relative weight that determines how much this item counts, and";
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, true, responseBodyArrayList);
                  sMessageBoardHTML = "you may change the deadline that tells how many days the student has to complete this item.";
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, true, responseBodyArrayList);
                  AppendHtmlField("Weight", 1, "Weight", sRuntimeWeight, 4, 16, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Minutes", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField(null, 3, "Seconds", "", 0, 0, true, responseBodyArrayList);
                  AppendHtmlField("Days Allowed", 1, "Days", sRuntimeTimeLimit, 4, 16, true, responseBodyArrayList);
                }
              }
            }
            else
            {
              // Without a syllabus id there is nothing to load settings from, so all five runtime
              // fields are written empty and hidden.
              AppendHtmlField(null, 3, "Columns", "", 0, 0, true, responseBodyArrayList);
              AppendHtmlField(null, 3, "Weight", "", 0, 0, true, responseBodyArrayList);
              AppendHtmlField(null, 3, "Minutes", "", 0, 0, true, responseBodyArrayList);
              AppendHtmlField(null, 3, "Seconds", "", 0, 0, true, responseBodyArrayList);
              AppendHtmlField(null, 3, "Days", "", 0, 0, true, responseBodyArrayList);
            }

            // The Change button submits the title and the settings written above. The hidden
            // fields that follow carry the item and the editor's return values with the post, and
            // null values are handed to AppendHtmlField as they are.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the change, click the Change button.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Change", true, responseBodyArrayList);

            AppendHtmlField(null, 3, "ItemID", sItemID , 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sReturnToSyllabusID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolID", sReturnToPoolID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolPosition", sReturnToPoolPosition, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ModuleID", sReturnToModuleID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ReturnPosition", sReturnToPosition, 0, 0, false, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);
            
            // The noun comes from the category chain in lower case, for example "multiple choice
            // question". An unmatched category leaves it empty, giving "into this ."
            sMessageBoardHTML = "Printed below is a list of the elements that have been entered so far into this " + sItemCategoryName.ToLower() + ".";
            sMessageBoardHTML = sMessageBoardHTML + " Beneath these elements is a <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + sCommand + "#preview\">preview</a> that shows how this item will appear on screen.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, false, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            // sReturnToPoolID must not be null here, because Trim is called on it directly. The
            // Return to the Pool Editor link appears only for a real pool id, meaning one that is
            // not blank and not "0".
            sMessageBoardHTML = "";
            if ((sReturnToPoolID.Trim().CompareTo("") != 0) && (sReturnToPoolID.CompareTo("0") != 0))
            {
              // The pool editor link carries six dotted values in this order: reduced pool
              // position, pool id, module id, return position, event id and syllabus id. A pool
              // position of 5 given to the method therefore appears as 4.
              sMessageBoardHTML = sMessageBoardHTML + "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditPoolAtItem" + iPoolPosition + "." + sReturnToPoolID + "." + sReturnToModuleID + "." + sReturnToPosition + "." + sEventID + "." + sReturnToSyllabusID + "\">Return to the Pool Editor</a> | ";
            }
            // The delete link takes the pool form whenever the reduced pool position is above 0.
            // In that form, DeleteItem is followed by '>' and the same six values as the pool
            // editor link. Otherwise DeleteItem is followed by ':' and the syllabus return
            // position, event id and syllabus id.
            if (iPoolPosition > 0)
            {
              sMessageBoardHTML = sMessageBoardHTML + "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteItem>" + iPoolPosition + "." + sReturnToPoolID + "." + sReturnToModuleID + "." + sReturnToPosition + "." + sEventID + "." + sReturnToSyllabusID + "\">Delete an Item</a>";
            }
            else
            {
              sMessageBoardHTML = sMessageBoardHTML + "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteItem:" + iReturnPosition + "." + sEventID + "." + sReturnToSyllabusID + "\">Delete an Item</a>";
            }
            // A syllabus id of any non-null value, even empty, adds the Return to the Syllabus
            // link. The two index links are added in every case.
            if (sReturnToSyllabusID != null)
            {
              sMessageBoardHTML = sMessageBoardHTML + " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iReturnPosition + "\">Return to the Syllabus</a>";
            }
            sMessageBoardHTML = sMessageBoardHTML + "<br><a href=\"http://" + c.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a>";
            sMessageBoardHTML = sMessageBoardHTML + " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a>";
                        
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, true, responseBodyArrayList);
            
            // These three calls close the cell, row and table opened before the form, which ends
            // the settings section of the page.
            ConcludeHtmlTableCell( responseBodyArrayList);
                        
            ConcludeHtmlTableRow( responseBodyArrayList);
            ConcludeHtmlTable( responseBodyArrayList, true);

                              
            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

            //------------------------------.
            // List elements in the item.
            //                            
            ArrayList parameterList = new ArrayList();
            // The lists are filled in parallel by collectItemEntriesIntoArrayLists, so index i in
            // each list describes element i + 1. The loop indexes the points, text, feedback and
            // alt-text lists by the parameter list's count, so every list must hold at least that
            // many entries or the indexing throws.
            ArrayList textList = new ArrayList();
            ArrayList secondaryTextList = new ArrayList();
            ArrayList pointsList = new ArrayList();

            ArrayList feedbackList = new ArrayList();
            ArrayList altTextList = new ArrayList();

            collectItemEntriesIntoArrayLists(sItemID, parameterList, textList, secondaryTextList, pointsList, feedbackList, altTextList, userHash, responseBodyArrayList);

            // The loop index is declared outside the loop because its final value is needed
            // afterwards. Once the loop ends it equals the number of elements, and the insertion
            // row below uses i + 1 as the position one past the last element: with four elements,
            // that is position 5.
            int i = 0;
            for (i = i; i < parameterList.Count; i++)
            {
              // The anchor goes just before the box of the element that was last edited. Element
              // positions are 1-based and i is 0-based, so the test uses iElementPosition - 1.
              if (i == (iElementPosition - 1))
              {
                sMessageBoardHTML = "<a name=\"bookmark\"></a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,  sMessageBoardHTML, false, responseBodyArrayList);
              }

              // Each element box nests three tables in one outer cell. The first holds the header
              // with the controls, icon and number, the second holds the name and value rows, and
              // the element's form follows after them.
              sTableWidth = "" + iWidthOfFrame;
              BeginHtmlSizedTable(true, 1, 0, 7, 0, sTableWidth, "", responseBodyArrayList);

              BeginHtmlTableRow( responseBodyArrayList);
              BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

              // The header table is narrowed by four paddings and uses the shared gray fill, so
              // with padding 5 it is 580 wide.
              sTableWidth = "" + (iWidthOfFrame - (iColCellPadding * 4));
              BeginHtmlSizedTable(true, iColBorder, 0, iColCellPadding, 0, sTableWidth, "dddddd", responseBodyArrayList);

              BeginHtmlTableRow( responseBodyArrayList);
              BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);

              // The controls are built for position i + 1, the element's 1-based position, and
              // carry the editor's return values so the handlers can come back here.
              appendHtmlEditItemControls(iItemID, i + 1, sEventID, sReturnToSyllabusID, sReturnToPoolID, sReturnToPoolPosition, sReturnToModuleID, sReturnToPosition, c.sMyIPAddress, sCommand, userHash, responseBodyArrayList);

              ConcludeHtmlTableCell( responseBodyArrayList);

              BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);            
              // The icon tag is built the same way for every element. A value starting with http
              // is used as it is, and anything else gets the web directory prefix, so a relative
              // path like icons/mc.gif becomes that prefix followed by icons/mc.gif.
              if(sItemIconURL == null) sItemIconURL = "";
              string sItemIconString = "<img src=\"";
              if (( sItemIconURL!= null) && (!sItemIconURL.StartsWith("http"))) sItemIconString = sItemIconString + sURL;
              sItemIconString = sItemIconString + sItemIconURL + "\" width=18 height=19";
              sItemIconString = AppendAltTextTag(sItemIconString, sItemIconAltText, userHash);
              sItemIconString = sItemIconString + ">";
              // With an empty icon URL the tag built above is discarded and a non-breaking space
              // is written instead, so the cell still has content.
              if (sItemIconURL.CompareTo("") == 0) sItemIconString = "&nbsp";
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sItemIconString, false, responseBodyArrayList);

              // The lists hold boxed values, so parameter and points must be ints and the texts
              // must be strings, or the casts throw. In the rows below, sSecondaryText holds the
              // feedback list entry and sFeedback holds the alt-text list entry.
              int iParameter = ((int)parameterList[i]);
              int iPoints = ((int)pointsList[i]);
              string sText = ((string)textList[i]);
              string sSecondaryText = ((string)feedbackList[i]);
              string sFeedback = ((string)altTextList[i]);
              // The header reads like "3 | Parameter=12". For response buttons with nonzero
              // points, the shuffle icon is added after it.
              sMessageBoardHTML = "" + (i + 1) + " | Parameter=" + iParameter;
              if ((iPoints != 0) && ((iParameter == ELEMENT_RESPONSE_BUTTON) || (iParameter == ELEMENT_RESPONSE_BUTTON_MULTIPLE_POINTS)))
              {
                 sMessageBoardHTML = sMessageBoardHTML + " | <img src=\"";
                 if((sShuffleIcon != null) && (!sShuffleIcon.StartsWith("http"))) sMessageBoardHTML = sMessageBoardHTML + sURL;
                 sMessageBoardHTML = sMessageBoardHTML + sShuffleIcon + "\" width=18 height=19>";
              }
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, false, responseBodyArrayList);

              ConcludeHtmlTableCell( responseBodyArrayList);
              ConcludeHtmlTableRow( responseBodyArrayList);
              ConcludeHtmlTable( responseBodyArrayList, true);

              // The rows table subtracts two spacings and four paddings from the frame. With
              // spacing 2 and padding 5 that is 576 wide, and it takes the user's border, spacing
              // and padding.
              sTableWidth = "" + (iWidthOfFrame - (iColCellSpacing * 2) - (iColCellPadding * 4));
              BeginHtmlSizedTable(true, iColBorder, iColCellSpacing, iColCellPadding, 0, sTableWidth, "", responseBodyArrayList);

              // Each branch writes name and value rows for one element kind through
              // displayHtmlLeftRightElementInfo. A parameter that matches no branch gets no rows,
              // but its header and edit form are still written.
              if(iParameter == c.ELEMENT_TEXT_BLOCK)
              {
                displayHtmlLeftRightElementInfo("Text Block", sText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_IMAGE)
              {
                displayHtmlLeftRightElementInfo("Image", sText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_LEFT_ICON)
              {
                displayHtmlLeftRightElementInfo("Left icon", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Alternate Text", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_RIGHT_ICON)
              {
                displayHtmlLeftRightElementInfo("Right icon", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Alternate Text", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_ACCEPTABLE_INFORMAL_RESPONSE)
              {
                displayHtmlLeftRightElementInfo("Answer", sText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_FEEDBACK_FOR_TRUE)
              {
                displayHtmlLeftRightElementInfo("Feedback for True", sText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_FEEDBACK_FOR_FALSE)
              {
                displayHtmlLeftRightElementInfo("Feedback for False", sText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_RESPONSE_BUTTON)
              {
                // For a single-point response button, the element text is shown as the correct
                // answer and the feedback list entry as its feedback. The multiple-points variant
                // below labels the same text as a distractor.
                displayHtmlLeftRightElementInfo("Correct Answer", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Feedback", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_RESPONSE_BUTTON_MULTIPLE_POINTS)
              {
                displayHtmlLeftRightElementInfo("Distractor", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Feedback", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_NEXT_BUTTON_ON_CORRECT_RESPONSE)
              {
                displayHtmlLeftRightElementInfo("Button", "This causes the answer button to appear on screen.", userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_FILL_IN_BLANK)
              {
                // For a fill-in blank, the points value holds the blank's length in characters, so
                // 12 reads "The answer blank is currently 12 characters long." The extra text row
                // appears only when the text is not blank, and the text must not be null because
                // Trim is called on it.
                sMessageBoardHTML = "The answer blank is currently " + iPoints + " characters long.";
                displayHtmlLeftRightElementInfo("Blank", sMessageBoardHTML, userHash, responseBodyArrayList);
                if(sText.Trim().CompareTo("") != 0)
                {
                  displayHtmlLeftRightElementInfo("Text", sText, userHash, responseBodyArrayList);
                }
              }
              else if(iParameter == c.ELEMENT_CORRECT_RESPONSE_FILL_IN_BLANK)
              {
                 displayHtmlLeftRightElementInfo("Correct Answer", sText, userHash, responseBodyArrayList);
                 // A points value of exactly 1 marks the answer as not case sensitive. Every other
                 // value, 0 included, is reported as case sensitive.
                 if (iPoints == 1)
                 {
                   displayHtmlLeftRightElementInfo("Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList);
                 }
                 else
                 {
                   displayHtmlLeftRightElementInfo("Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList);
                 }
                 displayHtmlLeftRightElementInfo("Feedback", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_INCORRECT_RESPONSE_FILL_IN_BLANK)
              {
                 // Incorrect fill-in answers use the same points rule for case, where 1 means
                 // capitalization is ignored and any other value means it must match.
                 displayHtmlLeftRightElementInfo("Incorrect Answer", sText, userHash, responseBodyArrayList);
                 if (iPoints == 1)
                 {
                     displayHtmlLeftRightElementInfo("Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList);
                 }
                 else
                 {
                   displayHtmlLeftRightElementInfo("Case", "Case Sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList);
                 }
                 displayHtmlLeftRightElementInfo("Feedback", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_OTHER_INCORRECT_RESPONSE)
              {
                displayHtmlLeftRightElementInfo("Other Incorrect Answers", "Unexpected answers will trigger the feedback provided here.", userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Feedback", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_NEXT_BUTTON_ON_FILLED_IN_BLANK)
              {
                displayHtmlLeftRightElementInfo("Button", "This causes the answer button to appear on screen.", userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_SHORT_ANSWER_BLANK)
              {
                // For a short answer blank, points give the width in characters and the feedback
                // list entry gives the height in lines. So 40 and "3" read "40 characters wide and
                // 3 lines high", and 1 and "1" read "1 character wide and 1 line high".
                // Convert.ToInt32 throws if the height text is not a number.
                sMessageBoardHTML = "The answer blank will be " + iPoints + " character";
                if(iPoints > 1) sMessageBoardHTML = sMessageBoardHTML + "s";
                sMessageBoardHTML = sMessageBoardHTML + " wide and " + sSecondaryText + " line";
                int iSecondaryText = Convert.ToInt32(sSecondaryText);
                if(iSecondaryText > 1) sMessageBoardHTML = sMessageBoardHTML + "s";
                sMessageBoardHTML = sMessageBoardHTML + " high.";
                displayHtmlLeftRightElementInfo("Blank", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_NEXT_BUTTON_ON_SUBMITTED_SHORT_ANSWER)
              {
                displayHtmlLeftRightElementInfo("Button", "This causes the answer button to appear on screen.", userHash, responseBodyArrayList);
              }
              else if(iParameter == 18)
              {
                // Parameters 18 to 21 are matched by their numeric values rather than by named
                // constants. Each shows its text, the same points-based case rule, an OK feedback
                // from the feedback list entry and a wrong feedback from the alt-text entry.
                displayHtmlLeftRightElementInfo("Correct", sText, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  displayHtmlLeftRightElementInfo("Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("OK feedback", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Wrong feedback", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == 19)
              {
                displayHtmlLeftRightElementInfo("Correct Here", sText, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  displayHtmlLeftRightElementInfo("Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("OK feedback", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Wrong feedback", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == 20)
              {
                displayHtmlLeftRightElementInfo("Incorrect", sText, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  displayHtmlLeftRightElementInfo("Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("OK Feedback", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Wrong feedback", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == 21)
              {
                displayHtmlLeftRightElementInfo("Incorrect Here", sText, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  displayHtmlLeftRightElementInfo("Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("OK feedback", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Wrong feedback", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_SLIDER)
              {
                // A slider element uses its text as the left end label and its feedback list entry
                // as the right end label.
                displayHtmlLeftRightElementInfo("Slider", "This causes the answer blank to appear on screen.", userHash, responseBodyArrayList);            
                displayHtmlLeftRightElementInfo("Left End Label", sText, userHash, responseBodyArrayList);            
                displayHtmlLeftRightElementInfo("Right End Label", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_SLIDER_NOTCH)
              {
                displayHtmlLeftRightElementInfo("Notch", "This puts a notch on the slider.", userHash, responseBodyArrayList);            
                // For a notch, a points value of 1 marks the notch as a correct answer and any
                // other value as incorrect. Its feedback and alternate text follow.
                if (iPoints == 1)
                {
                  displayHtmlLeftRightElementInfo("Correct", "This notch is considered a correct answer.", userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Incorrect", "This notch is considered an incorrect answer.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("Feedback", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Alternate Text", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_NEXT_BUTTON_ON_COMPLETION)
              {
                displayHtmlLeftRightElementInfo("Button", "This causes the next button to appear on screen.", userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_CENTERED_IMAGE)
              {
                displayHtmlLeftRightElementInfo("Image", sText, userHash, responseBodyArrayList);
                // For a centered image, only a points value of 1 reports centering; any other
                // value reports an uncentered image.
                if(iPoints == 1)
                {
                  displayHtmlLeftRightElementInfo("Centering", "This image will be centered.", userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Centering", "This image is not centered.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("Alternate Text", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_SMALL_ACCEPTABLE_INFORMAL_RESPONSE)
              {
                displayHtmlLeftRightElementInfo("Correct Answer", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Feedback", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Alternate Text", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_SMALL_FEEDBACK_FOR_SPECIFIC_RESPONSE)
              {
                displayHtmlLeftRightElementInfo("Distractor", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Feedback", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Alternate Text", sFeedback, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_HYPERLINKED_IMAGE)
              {
                displayHtmlLeftRightElementInfo("Hyperlink", sText, userHash, responseBodyArrayList);
                // The alt-text entry of a hyperlinked image is a double-tilde combo value whose
                // first part is a page name and whose second part is balloon text. A non-blank web
                // link in the feedback entry takes precedence over the page name, and a page name
                // of "-1" or null counts as no link.
                string sPageName = GetValueFromDoubleTildeComboValue(sFeedback, 1);
                if ((sSecondaryText != null) && (sSecondaryText.Trim().Length > 0))
                {
                    displayHtmlLeftRightElementInfo("Web Link", sSecondaryText, userHash, responseBodyArrayList);
                }
                else if ((sPageName != null) && (!sPageName.Equals("-1")))
                {
                    displayHtmlLeftRightElementInfo("Hyperlink", sPageName, userHash, responseBodyArrayList);
                }
                else
                {
                    displayHtmlLeftRightElementInfo("Hyperlink", "This area has no link.", userHash, responseBodyArrayList);
                }

                string sBalloonText = GetValueFromDoubleTildeComboValue(sFeedback, 2);
                displayHtmlLeftRightElementInfo("Alternate Text", sBalloonText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_FLOATING_IMAGE)
              {
                  displayHtmlLeftRightElementInfo("Image", sText, userHash, responseBodyArrayList);
                  // For a floating image, points 1 means the image ends its line. Its combo value
                  // holds the page name, balloon text and selected-state image in parts 1, 2 and
                  // 3, and the same web link precedence applies as for hyperlinked images.
                  if (iPoints == 1)
                  {
                      displayHtmlLeftRightElementInfo("End of Line", "This image ends the line it's on.", userHash, responseBodyArrayList);
                  }
                  else
                  {
                      displayHtmlLeftRightElementInfo("End of Line", "This image does not end the line it's on.", userHash, responseBodyArrayList);
                  }

                  string sPageName = GetValueFromDoubleTildeComboValue(sFeedback, 1);
                  if ((sSecondaryText != null) && (sSecondaryText.Trim().Length > 0))
                  {
                      displayHtmlLeftRightElementInfo("Web Link", sSecondaryText, userHash, responseBodyArrayList);
                  }
                  else if ((sPageName != null) && (!sPageName.Equals("-1")))
                  {
                      displayHtmlLeftRightElementInfo("Hyperlink", sPageName, userHash, responseBodyArrayList);
                  }
                  else
                  {
                      displayHtmlLeftRightElementInfo("Hyperlink", "This image has no link.", userHash, responseBodyArrayList);
                  }

                  string sBalloonText = GetValueFromDoubleTildeComboValue(sFeedback, 2);
                  displayHtmlLeftRightElementInfo("Alternate Text", sBalloonText, userHash, responseBodyArrayList);

                  string sImageForSelected = GetValueFromDoubleTildeComboValue(sFeedback, 3);
                  displayHtmlLeftRightElementInfo("Image to display if object selected", sImageForSelected, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_FLOATING_TEXT)
              {
                  displayHtmlLeftRightElementInfo("Text", sText, userHash, responseBodyArrayList);
                  if (iPoints == 1)
                  {
                      displayHtmlLeftRightElementInfo("End of Line", "This text ends the line it's on.", userHash, responseBodyArrayList);
                  }
                  else
                  {
                      displayHtmlLeftRightElementInfo("End of Line", "This text does not end the line it's on.", userHash, responseBodyArrayList);
                  }

                  // For floating text, combo parts 1 to 4 hold the page link, the prepend flag,
                  // the append flag and the link style class. A flag of exactly "1" shows Yes and
                  // anything else No; a null part makes Equals throw.
                  string sHyperLinkString = GetValueFromDoubleTildeComboValue(sFeedback, 1);
                  string sPrependString = GetValueFromDoubleTildeComboValue(sFeedback, 2);
                  if (sPrependString.Equals("1"))
                  {
                      sPrependString = "Yes";
                  }
                  else 
                  {
                      sPrependString = "No";
                  }
                  string sAppendString = GetValueFromDoubleTildeComboValue(sFeedback, 3);
                  if (sAppendString.Equals("1"))
                  {
                      sAppendString = "Yes";
                  }
                  else
                  {
                      sAppendString = "No";
                  }
                  displayHtmlLeftRightElementInfo("Prepend Blank Space", sPrependString, userHash, responseBodyArrayList);
                  displayHtmlLeftRightElementInfo("Append Blank Space", sAppendString, userHash, responseBodyArrayList);
                  if ((sSecondaryText != null) && (sSecondaryText.Trim().Length > 0))
                  {
                      displayHtmlLeftRightElementInfo("Web Link", sSecondaryText, userHash, responseBodyArrayList);
                  }
                  else if ((sHyperLinkString != null) && (!sHyperLinkString.Equals("-1")))
                  {
                      displayHtmlLeftRightElementInfo("Hyperlink", sHyperLinkString, userHash, responseBodyArrayList);
                  }
                  else
                  {
                      displayHtmlLeftRightElementInfo("Hyperlink", "This text has no link.", userHash, responseBodyArrayList);
                  }

                  string sHyperLinkLinkClass = GetValueFromDoubleTildeComboValue(sFeedback, 4);
                  displayHtmlLeftRightElementInfo("Style Class for HyperLink", sHyperLinkLinkClass, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.CHOOSE_SUB_CHILD_TREE)
              {
                // For a column element, text "1" places the column alongside the previous one, and
                // anything else starts a new row. Points 1, 2 and 3 choose top, middle and bottom
                // vertical alignment, and feedback "1", "2" and "3" choose left, center and right;
                // other values write no alignment row.
                if(sText.Equals("1"))
                {
                  displayHtmlLeftRightElementInfo("Alongside", "This column appears alongside the previous column.", userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("New Row", "This column begins a new row.", userHash, responseBodyArrayList);
                }
                if(iPoints == 1)
                {
                  displayHtmlLeftRightElementInfo("Vertical Align", "Top", userHash, responseBodyArrayList);
                }
                else if(iPoints == 2)
                {
                  displayHtmlLeftRightElementInfo("Vertical Align", "Middle", userHash, responseBodyArrayList);
                }
                else if(iPoints == 3)
                {
                  displayHtmlLeftRightElementInfo("Vertical Align", "Bottom", userHash, responseBodyArrayList);
                }
                if(sSecondaryText.Equals("1"))
                {
                  displayHtmlLeftRightElementInfo("Horizontal Align", "Left justify", userHash, responseBodyArrayList);
                }
                else if(sSecondaryText.Equals("2"))
                {
                  displayHtmlLeftRightElementInfo("Horizontal Align", "Center", userHash, responseBodyArrayList);
                }
                else if(sSecondaryText.Equals("3"))
                {
                  displayHtmlLeftRightElementInfo("Horizontal Align", "Right justify", userHash, responseBodyArrayList);
                }
                // The column's combo value holds a color code, a width and a style class in parts
                // 1 to 3. The color is shown by the name GetColorName gives for it.
                string sBackgroundColor = GetValueFromDoubleTildeComboValue(sFeedback, 1);
                displayHtmlLeftRightElementInfo("Background Color", GetColorName(sBackgroundColor), userHash, responseBodyArrayList);
                string sHtmlWidth = GetValueFromDoubleTildeComboValue(sFeedback, 2);
                displayHtmlLeftRightElementInfo("Column Width", sHtmlWidth, userHash, responseBodyArrayList);
                string sColumnStyleClass = GetValueFromDoubleTildeComboValue(sFeedback, 3);
                displayHtmlLeftRightElementInfo("Style Class", sColumnStyleClass, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.BEGIN_TABLE)
              {
                // For a begin table element, the text holds the border thickness, points the
                // spacing between cells, and the feedback entry the padding inside cells.
                displayHtmlLeftRightElementInfo("Border Thickness", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Space Between Cells", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Space Inside Cells", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.DEFINE_COLORS_WITHIN_TABLES)
              {
                displayHtmlLeftRightElementInfo("Background Color", GetColorName(sText), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Text Color", GetColorName(sFeedback), userHash, responseBodyArrayList);
              }
              else if(iParameter == c.CLOSE_OLD_TABLE_AND_OPEN_NEW_TABLE)
              {
                // A width of "0" means the table sizes itself. Points 2 marks the table as not
                // centered and any other value as centered. An equal column count of "3" reads
                // "The table has 3 equal columns." and "1" drops the plural s.
                if(sText.Equals("0"))
                {
                  displayHtmlLeftRightElementInfo("Table Width", "Autosize: the table will size itself.", userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Table Width", sText, userHash, responseBodyArrayList);
                }
                sMessageBoardHTML = "The table is centered.";
                if(iPoints == 2)
                {
                  sMessageBoardHTML = "The table is not centered.";
                }
                displayHtmlLeftRightElementInfo("Centering", sMessageBoardHTML, userHash, responseBodyArrayList);
                if(sSecondaryText.Equals("0"))
                {
                  sMessageBoardHTML = "The table does not have equal columns.";
                }
                else
                {
                  sMessageBoardHTML = "The table has " + sSecondaryText + " equal column";
                  if(!sSecondaryText.Equals("1"))
                  {
                    sMessageBoardHTML = sMessageBoardHTML + "s";
                  }
                  sMessageBoardHTML = sMessageBoardHTML + ".";
                }
                  displayHtmlLeftRightElementInfo("Equal Columns", sMessageBoardHTML, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Background Color", GetColorName(sFeedback), userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_CONTROL_PANEL)
              {
                // The element's text is an item id, passed to GetItemTitle so the row reads like
                // "ID 57: title". Points 1, 2 and 3 choose replace, above and below for the
                // position row.
                sMessageBoardHTML = "ID " + sText + ": " + GetItemTitle(sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Control Panel", sMessageBoardHTML, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  sMessageBoardHTML = "Replaces the default control panel.";
                }
                else if (iPoints == 2)
                {
                  sMessageBoardHTML = "Appears just above the default control panel.";
                }
                else if (iPoints == 3)
                {
                  sMessageBoardHTML = "Appears just beneath the default control panel.";
                }
                displayHtmlLeftRightElementInfo("Position", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.ELEMENT_CLOSE_TABLE)
              {
                displayHtmlLeftRightElementInfo("Close Table", "Closes the current table.", userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_IMAGEMAP)
              {
                sMessageBoardHTML = "ID " + sText + ": " + GetItemTitle(sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Image Map", sMessageBoardHTML, userHash, responseBodyArrayList);
                // For an image map, points 1 reports centering and 2 reports none. The row text
                // comes from the title built just above when points is neither.
                if (iPoints == 1)
                {
                  sMessageBoardHTML = "The image map is centered.";
                }
                else if (iPoints == 2)
                {
                  sMessageBoardHTML = "The image map is not centered.";
                }
                displayHtmlLeftRightElementInfo("Centering", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if(iParameter == c.TAG_ELEMENT_AS_DIAGNOSTIC_ANSWER)
              {
                 // The element text is passed to both lookups as the reference to another element
                 // of this item. In a slider item that element is shown as a notch number instead
                 // of its text. Points hold the diagnostic weight, and the feedback list entry
                 // holds a diagnosis id shown together with its title.
                 sMessageBoardHTML = GetTextOfElementInItem(sItemID, sText, userHash, responseBodyArrayList);
                 if (iItemCategory == TYPE_SLIDER_QUESTION)
                 {                  
                   sMessageBoardHTML = "Notch " + GetNotchNumberForParameterPosition(sItemID, sText, userHash, responseBodyArrayList);
                 }
                 displayHtmlLeftRightElementInfo("Diagnostic Answer", sMessageBoardHTML, userHash, responseBodyArrayList);
                 displayHtmlLeftRightElementInfo("Diagnostic Weight", iPoints.ToString(), userHash, responseBodyArrayList);
                 sMessageBoardHTML = sSecondaryText + ": " + getDiagnosisTitle(sSecondaryText, userHash, responseBodyArrayList);
                 displayHtmlLeftRightElementInfo("Diagnosis", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_MENU_BAR)
              {
                // Menu bar, banner, trailer and sidebar elements follow the control panel pattern:
                // an item id with its title, then points 1 to 3 as the position.
                sMessageBoardHTML = "ID " + sText + ": " + GetItemTitle(sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Menu Bar", sMessageBoardHTML, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  sMessageBoardHTML = "Replaces the default menu bar.";
                }
                else if (iPoints == 2)
                {
                  sMessageBoardHTML = "Appears just above the default menu bar.";
                }
                else if (iPoints == 3)
                {
                  sMessageBoardHTML = "Appears just beneath the default menu bar.";
                }
                displayHtmlLeftRightElementInfo("Position", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_BANNER)
              {
                sMessageBoardHTML = "ID " + sText + ": " + GetItemTitle(sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Banner", sMessageBoardHTML, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  sMessageBoardHTML = "Replaces the default banner.";
                }
                else if (iPoints == 2)
                {
                  sMessageBoardHTML = "Appears just above the default banner.";
                }
                else if (iPoints == 3)
                {
                  sMessageBoardHTML = "Appears just beneath the default banner.";
                }
                displayHtmlLeftRightElementInfo("Position", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_TRAILER)
              {
                sMessageBoardHTML = "ID " + sText + ": " + GetItemTitle(sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Trailer", sMessageBoardHTML, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  sMessageBoardHTML = "Replaces the default trailer.";
                }
                else if (iPoints == 2)
                {
                  sMessageBoardHTML = "Appears just above the default trailer.";
                }
                else if (iPoints == 3)
                {
                  sMessageBoardHTML = "Appears just beneath the default trailer.";
                }
                displayHtmlLeftRightElementInfo("Position", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT)
              {
                sMessageBoardHTML = "ID " + sText + ": " + GetItemTitle(sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Left Sidebar", sMessageBoardHTML, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  sMessageBoardHTML = "Replaces the default left sidebar.";
                }
                else if (iPoints == 2)
                {
                  sMessageBoardHTML = "Appears just above the default left sidebar.";
                }
                else if (iPoints == 3)
                {
                  sMessageBoardHTML = "Appears just beneath the default left sidebar.";
                }
                displayHtmlLeftRightElementInfo("Position", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT)
              {
                sMessageBoardHTML = "ID " + sText + ": " + GetItemTitle(sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Right Sidebar", sMessageBoardHTML, userHash, responseBodyArrayList);
                if (iPoints == 1)
                {
                  sMessageBoardHTML = "Replaces the default right sidebar.";
                }
                else if (iPoints == 2)
                {
                  sMessageBoardHTML = "Appears just above the default right sidebar.";
                }
                else if (iPoints == 3)
                {
                  sMessageBoardHTML = "Appears just beneath the default right sidebar.";
                }
                displayHtmlLeftRightElementInfo("Position", sMessageBoardHTML, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_GLOBAL_VARIABLE)
              {
                displayHtmlLeftRightElementInfo("Variable Name", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Variable Contents", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Button Label", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Action", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_RETURN_ADDRESS_VARIABLE_NAME)
              {
                displayHtmlLeftRightElementInfo("Return address variable name", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_GRADE_RETURN_VARIABLE_NAME)
              {
                displayHtmlLeftRightElementInfo("Grade return variable name", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_FEEDBACK_RETURN_VARIABLE_NAME)
              {
                displayHtmlLeftRightElementInfo("Feedback return variable name", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_USER_NAME)
              {
                displayHtmlLeftRightElementInfo("Variable Name", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Variable Contents", "The user's Serfname will be sent as the value of this variable.", userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_BACKPACK_VARIABLE)
              {
                // For a backpack variable, the stored text is resolved through
                // GetVarNameFromVariables and the name it returns is shown. The feedback list
                // entry gives the name the value is sent under.
                string sRealName = GetVarNameFromVariables(sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Backpack Variable", sRealName, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Name to Send It As", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_FIRST_NAME)
              {
                displayHtmlLeftRightElementInfo("Variable Name", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Variable Contents", "The user's first name will be sent as the value of this variable.", userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_LAST_NAME)
              {
                displayHtmlLeftRightElementInfo("Variable Name", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Variable Contents", "The user's last name will be sent as the value of this variable.", userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_EMAIL_ADDRESS)
              {
                displayHtmlLeftRightElementInfo("Variable Name", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Variable Contents", "The user's e-mail address will be sent as the value of this variable.", userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_INPUT_FIELD)
              {
                displayHtmlLeftRightElementInfo("Input Field Name", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Display Length", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Character Limit", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Prompt", sFeedback, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_SQL_COMMAND)
              {                
                // The data source label defaults to the Serf default database. A nonzero points
                // value is passed to GetDataSourceTitle and its title is shown instead; the same
                // rule is used by the queue, retrieve and search-in elements.
                string sDataSource = "Serf Default Database";
                if (iPoints != 0) { sDataSource = GetDataSourceTitle(iPoints, userHash, responseBodyArrayList); }
                displayHtmlLeftRightElementInfo("Data Source", sDataSource, userHash, responseBodyArrayList);               
                displayHtmlLeftRightElementInfo("SQL Command", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_REGISTER_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Button Label", sText, userHash, responseBodyArrayList);
                string sRosterTitle = "None right now.";
                // For a register button, a zero points value shows "None right now." and any other
                // value is looked up with GetRosterTitle.
                if (iPoints != 0) sRosterTitle = GetRosterTitle("" + iPoints, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Roster", sRosterTitle, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_PASSWORD_FIELD) {
                displayHtmlLeftRightElementInfo("Password Field Display Length", sText, userHash, responseBodyArrayList);            
                displayHtmlLeftRightElementInfo("Character Limit", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Prompt", sSecondaryText, userHash, responseBodyArrayList);
                }
              else if (iParameter == c.ELEMENT_LOGON_NAME_FIELD)
              {
                displayHtmlLeftRightElementInfo("Logon Name Display Length", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Character Limit", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Prompt", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_FIRST_NAME_FIELD)
              {
                displayHtmlLeftRightElementInfo("First Name Display Length", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Character Limit", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Prompt", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_LAST_NAME_FIELD)
              {
                displayHtmlLeftRightElementInfo("Last Name Display Length", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Character Limit", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Prompt", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_EMAIL_FIELD)
              {
                displayHtmlLeftRightElementInfo("E-mail Address Display Length", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Character Limit", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Prompt", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_ACTION_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Button Label", sText, userHash, responseBodyArrayList);
                // A button's branch is shown only when the feedback entry has non-blank text;
                // otherwise the row says the button has no branch. Its branch parameters come from
                // the alt-text entry in either case.
                if ((sSecondaryText != null) && (sSecondaryText.Trim().Length > 0))
                {
                  displayHtmlLeftRightElementInfo("Branch", sSecondaryText, userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Branch", "This button has no branch.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("Branch Parameters", sFeedback, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_DISPLAY_FIELD)
              {
                // For a database display field, the alt-text combo holds the table name and the
                // prepend and append flags in parts 1 to 3. A flag of "1" is shown as Yes and
                // anything else as No.
                string sTableName = GetValueFromDoubleTildeComboValue(sFeedback, 1);
                displayHtmlLeftRightElementInfo("Data Table Name", sTableName, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Name of Field to Display", sText, userHash, responseBodyArrayList);
                string sPrependString = GetValueFromDoubleTildeComboValue(sFeedback, 2);
                if (sPrependString.Equals("1"))
                {
                  sPrependString = "Yes";
                }
                else
                {
                  sPrependString = "No";
                }
                string sAppendString = GetValueFromDoubleTildeComboValue(sFeedback, 3);
                if (sAppendString.Equals("1"))
                {
                  sAppendString = "Yes";
                }
                else
                {
                  sAppendString = "No";
                }
                displayHtmlLeftRightElementInfo("Prepend Blank Space", sPrependString, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Append Blank Space", sAppendString, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_DISPLAY_FIELD_AS_URL)
              {
                displayHtmlLeftRightElementInfo("Data Table Name", sFeedback, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Name of Field to Display as URL", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Prefix to Prepend", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_EDIT_FIELD)
              {
                displayHtmlLeftRightElementInfo("Name of Field to Edit", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Data Table Name", sFeedback, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Height", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Width", iPoints.ToString(), userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_QUEUE_SQL)
              {
                string sDataSource = "Serf Default Database";
                if (iPoints != 0)
                {
                    sDataSource = GetDataSourceTitle(iPoints, userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("Data Source", sDataSource, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("SQL Command to Queue", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Skip with field(s) blank", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_RETRIEVE_RECORD)
              {
                string sDataSource = "Serf Default Database";
                if (iPoints != 0)
                {
                    sDataSource = GetDataSourceTitle(iPoints, userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("Data Source", sDataSource, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("SQL Command to Retrieve Record", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Data Table", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_DISPLAY_MENU)
              {
                displayHtmlLeftRightElementInfo("Menu Source Data Table", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Selector Data Table", sSecondaryText, userHash, responseBodyArrayList);
                string sSelectorField = GetValueFromDoubleTildeComboValue(sFeedback, 1);
                // The selector field and filter are stored with hex codes and decoded before
                // display. A menu size of 0 is shown as All Items, and a selection mode of "1"
                // means multiple while anything else means single.
                displayHtmlLeftRightElementInfo("Selector Field", ConvertHtmlHexCodesToChars(sSelectorField, false), userHash, responseBodyArrayList);
                string sSelectorFilter = GetValueFromDoubleTildeComboValue(sFeedback, 2);
                displayHtmlLeftRightElementInfo("Selector Filter", ConvertHtmlHexCodesToChars(sSelectorFilter, false), userHash, responseBodyArrayList);
                string sMenuSizeString = iPoints.ToString();
                if (sMenuSizeString.Equals("0")) sMenuSizeString = "All Items";
                displayHtmlLeftRightElementInfo("Menu Size", sMenuSizeString,  userHash, responseBodyArrayList);
                string sSelectionModeString = GetValueFromDoubleTildeComboValue(sFeedback, 3);
                if (sSelectionModeString.Equals("1"))
                {
                  sSelectionModeString = "Multiple";
                }
                else {
                  sSelectionModeString = "Single";
                }
                displayHtmlLeftRightElementInfo("Selection Mode", sSelectionModeString, userHash, responseBodyArrayList);
                string sMenuItemDisplayString = GetValueFromDoubleTildeComboValue(sFeedback, 4);
                displayHtmlLeftRightElementInfo("Menu Item Display", sMenuItemDisplayString, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_ENTRY_FIELD)
              {
                // For a database entry field, combo parts 1 and 2 give the entry table and the
                // seed field. The height comes from the feedback entry and the width from points.
                string sEntryFieldTableName = GetValueFromDoubleTildeComboValue(sFeedback, 1);
                string sSeedField = GetValueFromDoubleTildeComboValue(sFeedback, 2);
                displayHtmlLeftRightElementInfo("Entry Data Table", sEntryFieldTableName, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Name of Field to Enter", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Height", sSecondaryText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Width", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Seed Field", sSeedField, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_BEGIN_SEQUENCER)
              {
                displayHtmlLeftRightElementInfo("Begin sequencer number of records", iPoints.ToString(), userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Skip with field(s) blank", sFeedback, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Display the number of records in this table", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_END_SEQUENCER)
              {
                displayHtmlLeftRightElementInfo("End Sequencer", "This element has no parameters", userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Next Button Label", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Source Table", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Previous Button Label", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Source Table", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Update Button Label", sText, userHash, responseBodyArrayList);
                if ((sSecondaryText != null) && (sSecondaryText.Trim().Length > 0))
                {
                  displayHtmlLeftRightElementInfo("Branch", sSecondaryText, userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Branch", "This button has no branch.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("Branch Parameters", sFeedback, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_LOGOUT_FORM_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Button Label", sText, userHash, responseBodyArrayList);
                string sRosterTitle = "None right now.";
                // For the logout and logon form buttons, a nonzero points value is looked up with
                // GetFullNameOfCourse. A result starting with "---:" is shown as blank, and zero
                // points shows "None right now."
                if (iPoints != 0) sRosterTitle = GetFullNameOfCourse(iPoints, userHash, responseBodyArrayList);
                if (sRosterTitle.StartsWith("---:")) sRosterTitle = "";
                displayHtmlLeftRightElementInfo("Course", sRosterTitle, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_LOGON_FORM_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Button Label", sText, userHash, responseBodyArrayList);
                string sRosterTitle = "None right now.";
                if (iPoints != 0) sRosterTitle = GetFullNameOfCourse(iPoints, userHash, responseBodyArrayList);
                if (sRosterTitle.StartsWith("---:")) sRosterTitle = "";
                displayHtmlLeftRightElementInfo("Course", sRosterTitle, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Redirect on logon failure", sSecondaryText, userHash, responseBodyArrayList);

              }
              else if (iParameter == c.ELEMENT_LOGON_FORM_USER_NAME_FIELD)
              {                
                displayHtmlLeftRightElementInfo("User Name Field Length", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_LOGON_FORM_PASSWORD_FIELD)
              {
                displayHtmlLeftRightElementInfo("Password Field Length", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT)
              {
                displayHtmlLeftRightElementInfo("Redirect if required field missing", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT)
              {
                displayHtmlLeftRightElementInfo("Redirect if e-mail taken", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT)
              {
                displayHtmlLeftRightElementInfo("Redirect if username taken", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT)
              {
                displayHtmlLeftRightElementInfo("Redirect if password fields do not match", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_TICKET_OFFICE_EMAIL_REDIRECT)
              {
                displayHtmlLeftRightElementInfo("Redirect if e-mail has bad syntax", sText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_DATE_DISPLAY_FIELD)
              {                
                displayHtmlLeftRightElementInfo("Data Table Name", sFeedback, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Name of Date Field to Display", sText, userHash, responseBodyArrayList);                
              }
              else if (iParameter == c.ELEMENT_DB_DATE_EDIT_FIELD)
              {
                displayHtmlLeftRightElementInfo("Name of Date Field to Edit", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Data Table Name", sFeedback, userHash, responseBodyArrayList);                
              }
              else if (iParameter == c.ELEMENT_DB_DATE_ENTRY_FIELD)
              {
                displayHtmlLeftRightElementInfo("Entry Data Table", sFeedback, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Name of Field to Enter", sText, userHash, responseBodyArrayList);                
                displayHtmlLeftRightElementInfo("Seed Field", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_SEARCH_PHRASE)
              {
                displayHtmlLeftRightElementInfo("Height", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Width", iPoints.ToString(), userHash, responseBodyArrayList);                
              }
              else if (iParameter == c.ELEMENT_SEARCH_AND)
              {
                displayHtmlLeftRightElementInfo("Width", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Max Characters", iPoints.ToString(), userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_SEARCH_NOT)
              {
                displayHtmlLeftRightElementInfo("Width", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Max Characters", iPoints.ToString(), userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_SEARCH_IN)
              {
                displayHtmlLeftRightElementInfo("Column Name to search in", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Data Table to search in", sFeedback, userHash, responseBodyArrayList);                
                string sDataSource = "Serf Default Database";
                if (iPoints != 0)
                {
                  sDataSource = GetDataSourceTitle(iPoints, userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("Data Source", sDataSource, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_SEARCH_IN_CHECKBOX)
              {
                displayHtmlLeftRightElementInfo("Column Name to search in", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Data Table to search in", sFeedback, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Label", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_SEARCH_BUTTON)
              {
                displayHtmlLeftRightElementInfo("Button Label", sText, userHash, responseBodyArrayList);
                if ((sSecondaryText != null) && (sSecondaryText.Trim().Length > 0))
                {
                  displayHtmlLeftRightElementInfo("Branch", sSecondaryText, userHash, responseBodyArrayList);
                }
                else
                {
                  displayHtmlLeftRightElementInfo("Branch", "This button has no branch.", userHash, responseBodyArrayList);
                }
                displayHtmlLeftRightElementInfo("Branch Parameters", sFeedback, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_RETRIEVE_SEARCH_RESULTS)
              {
                // The search results table name is fixed text, so this row shows the same value
                // for every element of this kind.
                displayHtmlLeftRightElementInfo("Search Results Table Name", "SerfSearchResults",userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_TRANSPARENT_SPACER)
              {
                displayHtmlLeftRightElementInfo("Transparent Spacer Width", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Transparent Spacer Height", iPoints.ToString(), userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_BRANCH_ON_CONDITION)
              {
                displayHtmlLeftRightElementInfo("Branch On Condition Field to be Tested", sText, userHash, responseBodyArrayList);
                string sTestType = "";
                // For a branch on condition, points 1 means Equals and 2 means Not Equal; any
                // other value leaves the operator row empty. Combo parts 1 and 2 give the value to
                // compare against and the data that goes with the branch.
                if (iPoints == 1)
                {
                  sTestType = "Equals";
                }
                else if (iPoints == 2)
                {
                  sTestType = "Not Equal";
                }
                displayHtmlLeftRightElementInfo("Comparison Operator", sTestType, userHash, responseBodyArrayList);
                string sValueToCompareAgainst = GetValueFromDoubleTildeComboValue(sFeedback, 1);
                displayHtmlLeftRightElementInfo("Value to be Tested Against", sValueToCompareAgainst, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Conditional Branch Location", sSecondaryText, userHash, responseBodyArrayList);
                string sConditionalBranchData = GetValueFromDoubleTildeComboValue(sFeedback, 2);
                displayHtmlLeftRightElementInfo("Data to Accompany Branch", sConditionalBranchData, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_BEGIN_DO_ON_CONDITION)
              {
                // Begin do on condition uses the same operator coding, but takes its comparison
                // value from the whole alt-text entry rather than a combo part.
                displayHtmlLeftRightElementInfo("Begin Do On Condition Field to be Tested", sText, userHash, responseBodyArrayList);
                string sTestType = "";
                if (iPoints == 1)
                {
                  sTestType = "Equals";
                }
                else if (iPoints == 2)
                {
                  sTestType = "Not Equal";
                }
                displayHtmlLeftRightElementInfo("Comparison Operator", sTestType, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Value to be Tested Against", sFeedback, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_DB_END_DO_ON_CONDITION)
              {
                displayHtmlLeftRightElementInfo("End Do Loop", "This marks the end of the do on condition of database loop.", userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_BEGIN_IF_BLOCK) 
              {
                // An if block uses the same operator coding as the database conditions, and its
                // comparison value is also the whole alt-text entry.
                displayHtmlLeftRightElementInfo("Begin If Block Variable to be Tested", sText, userHash, responseBodyArrayList);
                string sTestType = "";
                if (iPoints == 1)
                {
                sTestType = "Equals";
                }
                else if (iPoints == 2)
                {
                sTestType = "Not Equal";
                }
                displayHtmlLeftRightElementInfo("Comparison Operator", sTestType, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Value to be Tested Against", sFeedback, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_END_IF_BLOCK)
              {
                displayHtmlLeftRightElementInfo("End If Block", "This marks the end of an if block of conditional elements.", userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_VARIABLE_ASSIGN_VALUE)
              {
                displayHtmlLeftRightElementInfo("Name of Variable", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("Value to Assign", sSecondaryText, userHash, responseBodyArrayList);
              }
              else if (iParameter == c.ELEMENT_XML_XSL_TRANSFORM)
              {
                displayHtmlLeftRightElementInfo("XML Source", sText, userHash, responseBodyArrayList);
                displayHtmlLeftRightElementInfo("XSLT Source", sSecondaryText, userHash, responseBodyArrayList);
              }

              ConcludeHtmlTable(responseBodyArrayList, true); // added to be able to change widths of elements.
              // The form is prefilled with this element's parameter, text, points, feedback and
              // alt text under editElement at position i + 1. Submitting it changes this element
              // in place.
              appendHtmlElementForm("editElement", iItemID, i + 1, iParameter, sText, iPoints, sSecondaryText, sFeedback, sEventID, sReturnToSyllabusID, sReturnToPoolID, sReturnToPoolPosition, sReturnToModuleID, sReturnToPosition, userHash, responseBodyArrayList);
              // Closing the cell, row and outer table here balances the box opened at the top of
              // the loop body, so the next element starts a fresh box.
              ConcludeHtmlTableCell( responseBodyArrayList);
              ConcludeHtmlTableRow( responseBodyArrayList);
              ConcludeHtmlTable( responseBodyArrayList, true);

              AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            }

            //-----------------.
            // Last element.
            //
            sTableWidth = "" + iWidthOfFrame;
            // After the loop, one more box is written without name and value rows. Its controls
            // and form use position i + 1, which is one past the last element, or position 1 for
            // an item with no elements.
            BeginHtmlSizedTable(true, 1, 0, 7, 0, sTableWidth, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            sTableWidth = "" + (iWidthOfFrame - iColCellPadding * 4);
            BeginHtmlSizedTable(true, iColBorder, 0, iColCellPadding, 0, sTableWidth, "dddddd", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);

            appendHtmlEditItemControls(iItemID, i + 1, sEventID, sReturnToSyllabusID, sReturnToPoolID, sReturnToPoolPosition, sReturnToModuleID, sReturnToPosition, c.sMyIPAddress, sCommand, userHash, responseBodyArrayList);

            ConcludeHtmlTableCell( responseBodyArrayList);
            ConcludeHtmlTableRow( responseBodyArrayList);
            ConcludeHtmlTable( responseBodyArrayList, true);

            // The insertion form is written with parameter 0 and empty values, and under
            // insertSpecificElement it offers the element kind menu instead of a fixed parameter.
            appendHtmlElementForm("insertSpecificElement", iItemID, i + 1, 0, "", 0, "", "", sEventID, sReturnToSyllabusID, sReturnToPoolID, sReturnToPoolPosition, sReturnToModuleID, sReturnToPosition, userHash, responseBodyArrayList);

            ConcludeHtmlTableCell( responseBodyArrayList);
            ConcludeHtmlTableRow( responseBodyArrayList);
            ConcludeHtmlTable( responseBodyArrayList, true);

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

            //-----------------------.
            // Display actual item.
            //
            HtmlDisplayItem(sItemID, c.DISPLAYforITEM_EDIT, 0, 0, sEventID, sItemID, sReturnToSyllabusID, "", "", "", "", "", userHash, responseBodyArrayList);

            // The preview of the item has been written above in item edit display mode. The spacer
            // separates it from the bottom navigation frame.
            AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            sMessageBoardHTML = "";
            // The bottom navigation repeats the pool editor, delete, syllabus and index links from
            // the top of the page, built from the same values by the same rules.
            if ((sReturnToPoolID.Trim().CompareTo("") != 0) && (sReturnToPoolID.CompareTo("0") != 0))
            {
              sMessageBoardHTML = sMessageBoardHTML + "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditPoolAtItem" + iPoolPosition + "." + sReturnToPoolID + "." + sReturnToModuleID + "." + sReturnToPosition + "." + sEventID + "." + sReturnToSyllabusID + "\">Return to the Pool Editor</a> | ";
            }
            // As at the top, a reduced pool position above 0 selects the pool form of the delete
            // link, and 0 selects the syllabus form.
            if (iPoolPosition > 0)
            {
              sMessageBoardHTML = sMessageBoardHTML + "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteItem>" + iPoolPosition + "." + sReturnToPoolID + "." + sReturnToModuleID + "." + sReturnToPosition + "." + sEventID + "." + sReturnToSyllabusID + "\">Delete an Item</a>";
            }
            else
            {
              sMessageBoardHTML = sMessageBoardHTML + "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteItem:" + iReturnPosition + "." + sEventID + "." + sReturnToSyllabusID + "\">Delete an Item</a>";
            }
            if (sReturnToSyllabusID != null)
            {
              sMessageBoardHTML = sMessageBoardHTML + " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iReturnPosition + "\">Return to the Syllabus</a>";
            }
            sMessageBoardHTML = sMessageBoardHTML + "<br><a href=\"http://" + c.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a>";
            sMessageBoardHTML = sMessageBoardHTML + " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a>";
                        
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageBoardHTML, true, responseBodyArrayList);
            
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            // The page ends with the options for the user's type and level, passing the sidebar
            // centering flag through.
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        //--------------------------------.
        // displayHtmlLeftRightElementInfo.
        //
        // Writes one row of an element's box in the item editor: the name of the setting in the
        // left column and its value in the right column, in the style's column colors. The
        // caller has opened the table and closes it after the last row. Text that was stored in
        // the long strings table (~~file~~) is read back, and the hex codes that were used to
        // store it are turned back into characters.
        //
        public void displayHtmlLeftRightElementInfo(string sLeftText,
                                                    string sRightText,
                                                    Hashtable userHash,
                                                    ArrayList responseBodyArrayList)
        {
            // The two cell colors come from the user's style in the hash, and a missing key passes
            // null to BeginHtmlTableCell.
            String sCol1BG = (string)userHash["Col1BG"];
            String sCol2BG = (string)userHash["Col2BG"];

            // Null texts become empty, so the prefix test and the conversion below never see null.
            if (sLeftText == null) sLeftText = "";
            if (sRightText == null) sRightText = "";
            sRightText = sRightText.Trim();
            // Values stored in the long strings table start with the 8-character prefix ~~file~~.
            // The rest, for example 42 from ~~file~~42, is handed to
            // GetSegmentsFromLongStringIntoString, and a null result becomes empty text.
            if (sRightText.StartsWith("~~file~~"))
            {
              sRightText = GetSegmentsFromLongStringIntoString(sRightText.Substring(8), false, userHash, responseBodyArrayList);
              if (sRightText == null) sRightText = "";
            }
            // The hex codes are converted after the long string is read back, so long text gets
            // the same decoding as short text.
            sRightText = ConvertHtmlHexCodesToChars(sRightText, false);
            // Text that is blank after decoding is replaced by a non-breaking space, so the value
            // cell is never empty.
            if (sRightText.Trim().CompareTo("") == 0) sRightText = "&nbsp;";

            BeginHtmlTableRow(responseBodyArrayList);

            // The name cell takes 20 percent of the row in the first column's colors, and the
            // value cell takes the rest in the second column's colors.
            BeginHtmlTableCell(responseBodyArrayList, 1, 3, "\"20%\"", sCol1BG);
            AppendHtmlText("", c.COL1TEXTCOLOR, userHash, sLeftText, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 1, 1, null, sCol2BG);
            AppendHtmlText("", c.COL2TEXTCOLOR, userHash, sRightText, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            ConcludeHtmlTableRow(responseBodyArrayList);
        }

        //--------------------------------.
        // appendHtmlElementForm.
        //
        // Writes the form of one element of an item in the item editor, with the fields that
        // its handler reads: Text, Shuffle, Feedback and Wrongback, and the item, the position
        // and the editor's return values as hidden fields. editElement changes the element at
        // iPosition and keeps its parameter; insertSpecificElement inserts a new element at
        // iPosition, of the kind chosen from the Parameter menu (the element kinds that
        // getNameOfTestItemParameter names).
        //
        public void appendHtmlElementForm(string sAction,
                                          int iItemID,
                                          int iPosition,
                                          int iParameter,
                                          string sText,
                                          int iShuffle,
                                          string sFeedback,
                                          string sWrongback,
                                          string sEventID,
                                          string sReturnToSyllabusID,
                                          string sReturnToPoolID,
                                          string sReturnToPoolPosition,
                                          string sReturnToModuleID,
                                          string sReturnToPosition,
                                          Hashtable userHash,
                                          ArrayList responseBodyArrayList)
        {
            // Text, feedback and wrongback are copied into a local array and decoded the same way
            // the element rows are: null becomes empty, long strings are read back, and hex codes
            // are converted. A null long-string result is turned into empty text before
            // conversion.
            string[] values = { sText, sFeedback, sWrongback };
            for (int j = 0; j < values.Length; j++)
            {
              if (values[j] == null) values[j] = "";
              if (values[j].StartsWith("~~file~~"))
                values[j] = GetSegmentsFromLongStringIntoString(values[j].Substring(8), false, userHash, responseBodyArrayList);
              values[j] = ConvertHtmlHexCodesToChars(values[j] == null ? "" : values[j], false);
            }

            // The action name becomes the query of the form's URL, so editElement and
            // insertSpecificElement post to different handlers.
            BeginHtmlForm("post", false, "http://" + c.sMyIPAddress + "/Default.aspx?" + sAction, responseBodyArrayList);
            // For an insertion, the menu lists kinds 1 up to ELEMENT_END_IF_BLOCK, leaving out any
            // kind whose name is empty. Kinds numbered above that constant are not offered, and no
            // option is preselected.
            if (sAction.CompareTo("insertSpecificElement") == 0)
            {
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To insert an element here, choose its kind, fill in its fields and click Insert:", true, responseBodyArrayList);
              BeginHtmlDropdownMenu("Parameter", 1, responseBodyArrayList);
              for (int iKind = 1; iKind <= c.ELEMENT_END_IF_BLOCK; iKind++)
              {
                string sName = getNameOfTestItemParameter(iKind, userHash, responseBodyArrayList);
                if (sName.CompareTo("") != 0)
                  AppendHtmlDropdownMenu("" + iKind, iKind + ": " + sName, false, responseBodyArrayList);
              }
              ConcludeHtmlDropdownMenu(responseBodyArrayList);
            }
            else
            {
              // When an element is edited, its parameter is kept as a hidden field, so a change
              // cannot alter the element's kind.
              AppendHtmlField(null, 3, "Parameter", "" + iParameter, 0, 0, false, responseBodyArrayList);
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Text", true, responseBodyArrayList);
            AppendHtmlTextArea("Text", 2, 60, values[0], true, false, userHash, responseBodyArrayList);
            // The caller passes the element's points value as the shuffle value, so the Shuffle
            // field is where points are edited.
            AppendHtmlField("Shuffle ", 1, "Shuffle", "" + iShuffle, 6, 16, true, responseBodyArrayList);
            AppendHtmlField("Feedback ", 1, "Feedback", values[1], 30, 255, true, responseBodyArrayList);
            AppendHtmlField("Wrongback ", 1, "Wrongback", values[2], 30, 255, true, responseBodyArrayList);
            // The submit button reads Change for editElement and Insert for any other action.
            AppendHtmlSubmitButton((sAction.CompareTo("editElement") == 0) ? "Change" : "Insert", false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ItemID", "" + iItemID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "Position", "" + iPosition, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sReturnToSyllabusID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolID", sReturnToPoolID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolPosition", sReturnToPoolPosition, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ModuleID", sReturnToModuleID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ReturnPosition", sReturnToPosition, 0, 0, false, responseBodyArrayList);
            ConcludeHtmlForm(false, responseBodyArrayList);
        }

        //--------------------------------.
        // appendHtmlEditItemControls.
        //
        // Writes the Move | Delete | Copy (| Paste) links above element iPosition of an item.
        // Every link carries the item, the position and the editor's return values as
        // {ItemID}.{Position}.{EventID}.{SyllabusID}.{PoolID}.{PoolPosition}.{ModuleID}.{ReturnPosition},
        // which displayMoveElementForm, displayCopyElementForm, deleteElement and pasteElement
        // take apart. Delete and Paste act at once, so they end with one more dot and a counter
        // that makes each of their links unique. Paste is offered only while elements copied
        // from an item are pending. The row after the last element (iPosition one past the end)
        // gets the same links: Paste there appends to the item, and the other handlers return
        // to the editor.
        //
        public void appendHtmlEditItemControls(int iItemID,
                                               int iPosition,
                                               string sEventID,
                                               string sReturnToSyllabusID,
                                               string sReturnToPoolID,
                                               string sReturnToPoolPosition,
                                               string sReturnToModuleID,
                                               string sReturnToPosition,
                                               string sIPAddress,
                                               string sCommand,
                                               Hashtable userHash,
                                               ArrayList responseBodyArrayList)
        {
            // The arguments keep all eight slots even when values are empty. For example, item 34
            // at position 3 with event 12, syllabus 5, pool 0, an empty pool position, a null
            // module and return position 2 gives 34.3.12.5.0...2, so handlers can split on the
            // dots by slot.
            string sArguments = iItemID + "." +
                                iPosition + "." +
                                sEventID + "." +
                                sReturnToSyllabusID + "." +
                                sReturnToPoolID + "." +
                                sReturnToPoolPosition + "." +
                                sReturnToModuleID + "." +
                                sReturnToPosition;

            // Move and Copy lead to forms before anything changes, so their links need no counter.
            string sLocation = "http://" + sIPAddress + "/Default.aspx?MoveElement" + sArguments;
            AppendHtmlHypertextAnchor("Move", sLocation, false, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);

            // The delete link appends the current delete counter and a #bookmark fragment, so the
            // reloaded editor scrolls back to the anchor.
            sLocation = "http://" + sIPAddress + "/Default.aspx?DeleteElement" + sArguments + "." + c.iUniqueUrlCreatorDeleteElement + "#bookmark";
            AppendHtmlHypertextAnchor("Delete", sLocation, false, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);

            sLocation = "http://" + sIPAddress + "/Default.aspx?CopyElement" + sArguments;
            AppendHtmlHypertextAnchor("Copy", sLocation, false, userHash, responseBodyArrayList);

            // A missing ItemCopyItemID leaves 0 and no Paste link. A value that is present must be
            // a boxed int, or the cast throws.
            int iItemCopyItemID = 0;
            if (userHash["ItemCopyItemID"] != null)
            {
              iItemCopyItemID = (int)userHash["ItemCopyItemID"];
            }
            if (iItemCopyItemID > 0)
            {
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
              // The paste link carries its own counter and #bookmark in the same way as the delete
              // link.
              sLocation = "http://" + sIPAddress + "/Default.aspx?PasteElement" + sArguments + "." + c.iUniqueUrlCreatorPasteElement + "#bookmark";
              AppendHtmlHypertextAnchor("Paste", sLocation, false, userHash, responseBodyArrayList);
            }
        }
  }
}
