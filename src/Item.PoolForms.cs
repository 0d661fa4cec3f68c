/*
 * Builds HTML pages for working with pools, items and modules by appending markup to
 * responseBodyArrayList. Most entry points take the request text from userHash["Command"]. They
 * cut it into dot-separated IDs after a fixed-length prefix, then carry the same module, position,
 * event and syllabus IDs forward in form fields and links, so that the next page can link back.
 * The display forms only draw a menu and post to another command. editPoolID and createPool hand
 * off to editPool, which renders the pool editor. createPool first inserts the new PoolIndex row
 * and then opens the editor on it.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.Web;

namespace Serf
{
    public partial class Item : Utility
    { // Begin class Item.
        //===================================================================
        public void editPoolID(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The command holds five dot-separated fields after a 10-character prefix, in this
            // order: ModuleID, Position, ItemID (the pool editor writes its syllabus position
            // there), EventID, SyllabusID, then PoolID. Each field ends
            // at the next '.'. If a dot is missing, IndexOf returns -1 and Substring throws
            // ArgumentOutOfRangeException.
            String sCommand = (String)userHash["Command"];
            int ID = (int)userHash["ID"];

            // IndexOf(".") searches from the start of the command, so the prefix must contain no
            // dot. Example: if the text after the prefix is 7.3.45.12.2.9, this yields ModuleID 7,
            // Position 3, ItemID 45, EventID 12, SyllabusID 2 and PoolID 9.
            int next_index_start = sCommand.IndexOf(".");
            String sModuleID = "" + sCommand.Substring(10, next_index_start - 10);

            int second_index_start = sCommand.IndexOf(".", next_index_start + 1);
            String sPosition = "" + sCommand.Substring(next_index_start + 1, second_index_start - (next_index_start + 1));

            int third_index_start = sCommand.IndexOf(".", (second_index_start) + 1);
            String sItemID = "" + sCommand.Substring(second_index_start + 1, third_index_start - (second_index_start + 1));

            int fourth_index_start = sCommand.IndexOf(".", (third_index_start) + 1);
            String sEventID = "" + sCommand.Substring(third_index_start + 1, fourth_index_start - (third_index_start + 1));

            int fifth_index_start = sCommand.IndexOf(".", (fourth_index_start) + 1);
            String sSyllabusID = "" + sCommand.Substring(fourth_index_start + 1, fifth_index_start - (fourth_index_start + 1));

            // The PoolID is everything after the last dot found. editPool checks whether it is
            // numeric, not this method.
            String sPoolID = "" + sCommand.Substring(fifth_index_start + 1);

            Syllabus S = new Syllabus();
            // The rights check runs only after parsing succeeds, so a malformed command throws
            // before the check. On refusal the method returns without drawing anything of its own.
            if (!S.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                return;

            // The Position field becomes the bookmark position, and the ItemID field fills
            // editPool's syllabus-position parameter.
            editPool(sPoolID, sPosition, sModuleID, sItemID, sEventID, sSyllabusID, userHash, responseBodyArrayList);
        }
        //=====================
        public void editPool(String sPoolID, String sPoolPosition, String sModuleID, String sSyllabusPosition, String sEventID, String sReturnToSyllabusID,
                             Hashtable userHash, ArrayList responseBodyArrayList)
        { // Begin method: editPool.
            // The pool editor lists every item of the pool in Position order. Each item has its
            // Insert | Edit | Move | Delete row, its settings and its display, and the item at
            // sPoolPosition carries the bookmark anchor that the EditPoolAtItem links jump to.
            // The module, syllabus position, event and syllabus IDs are only carried along in the
            // links, so that the pages reached from here can come back.
            Syllabus S = new Syllabus();
            // The check repeats inside editPool, so it also applies when editPool is reached from
            // createPool or any other caller.
            if (!S.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                return;

            int iPoolID;
            // A PoolID that is empty or not numeric, such as "abc", produces a feedback message,
            // and no editor is drawn.
            if (!Int32.TryParse(sPoolID, out iPoolID))
            {
                AppendHtmlTotalFeedbackMessage("Pool Not Found", "The pool to edit was not given.", "Please choose the pool from the pool menu.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // A null or non-numeric position leaves the bookmark at 0. Item positions start at 1,
            // so no item gets the anchor in that case.
            int iBookmarkPosition = 0;
            if (sPoolPosition != null)
                Int32.TryParse(sPoolPosition, out iBookmarkPosition);

            // This color is the background of each item's outer cell.
            String sFillColor2 = (String)userHash["FillColor2"];

            ArrayList itemIDArrayList = new ArrayList();
            ArrayList weightArrayList = new ArrayList();
            ArrayList timeLimitArrayList = new ArrayList();
            ArrayList commentArrayList = new ArrayList();
            // The four lists are filled in parallel: index i of each list describes the same pool
            // entry. The returned count is the loop bound below, and the entries are read back
            // with (int) casts.
            int iNumberOfItems = collectPoolEntriesIntoArrayLists(sPoolID, itemIDArrayList, weightArrayList, timeLimitArrayList, commentArrayList, userHash, responseBodyArrayList);

            // The title has its HTML stripped here, and hex codes are turned back into characters
            // where it is shown and placed in the field. createPool stores titles in hex-coded
            // form.
            String sPoolTitle = StripHtml(GetPoolTitle(sPoolID, userHash, responseBodyArrayList));

            AppendHtmlHeading("Editing a Pool", true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sPoolTitle, false), true, true, 0, userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            // The title form posts to changePoolTitle, which returns here through editPool.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?changePoolTitle", responseBodyArrayList);
            // The word "item" is singular only for exactly one. Zero, two or more items read
            // "items".
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pool " + iPoolID + " holds " + iNumberOfItems + " item" + ((iNumberOfItems == 1) ? "" : "s") + ". You may change the title of the pool by editing the field below:", true, responseBodyArrayList);
            AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(sPoolTitle, false), 40, 80, true, responseBodyArrayList);
            AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
            // These fields send the pool ID, the bookmark and the return context along with the
            // new title, so that changePoolTitle can reopen this editor in the same place.
            AppendHtmlField(null, 3, "PoolID", "" + iPoolID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolPosition", "" + iBookmarkPosition, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "Position", sSyllabusPosition, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sReturnToSyllabusID, 0, 0, false, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            // The links of this page, the same ones above and below the items. A new item goes in
            // at the position after the last one.
            String sLinks = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?InsertPoolItem" + iPoolID + "." + (iNumberOfItems + 1) + "." + HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sSyllabusPosition) + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Add an Item to the Pool</a>";
            // The module link is added only when a real module ID is present: a null, empty, "-1"
            // or "0" value leaves it out.
            if ((sModuleID != null) && (sModuleID.Length > 0) && (!sModuleID.Equals("-1")) && (!sModuleID.Equals("0")))
            {
                // The EditModule link puts its fields in the order EventID, ModuleID, SyllabusID,
                // not the order used by this method's parameters.
                sLinks += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sReturnToSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList) + "</a>";
            }
            // The syllabus link needs only the syllabus position. It is omitted when that position
            // is null or empty.
            if ((sSyllabusPosition != null) && (sSyllabusPosition.Length > 0))
            {
                sLinks += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + HttpUtility.UrlEncode(sSyllabusPosition) + "\">Return to the Syllabus</a>";
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLinks, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            // An empty pool gets this notice in place of the item list. The bottom copy of the
            // links is also skipped, because the condition further down requires at least one
            // item.
            if (iNumberOfItems == 0)
            {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This pool does not have any items yet. Click the option to add an item to the pool.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            // Positions shown and passed on are 1-based, so list index i is position i + 1.
            for (int i = 0; i < iNumberOfItems; i++)
            {
                int iPosition = i + 1;
                String sItemID = "" + (int)itemIDArrayList[i];
                int iWeight = (int)weightArrayList[i];
                int iTimeLimit = (int)timeLimitArrayList[i];
                int iCommentBox = (int)commentArrayList[i];

                // The bookmark goes on the item the caller was working on, so that a link ending
                // in #bookmark comes back to it.
                if (iPosition == iBookmarkPosition)
                {
                    // The anchor is written before the item's table, so the browser scrolls to the
                    // top of that item.
                    AppendHtmlText("", c.NOCOLOR, userHash, "<a name=\"bookmark\"></a>", false, responseBodyArrayList);
                }

                // Each item sits in a 610-wide outer table whose single cell takes the FillColor2
                // background. The cell stays open until the three closing calls at the end of the
                // loop body.
                BeginHtmlSizedTable(true, 1, 0, 7, 0, "\"610\"", "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", sFillColor2);

                // The inner table forms a header bar: the edit controls are in the first cell and
                // the numbered title is in the second.
                BeginHtmlSizedTable(true, 0, 0, 0, 0, "\"100%\"", "dddddd", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                // The controls receive the pool ID and this item's position, plus the full return
                // context, so their links can act on this entry and come back.
                appendHtmlEditPoolControls(iPoolID, iPosition, sModuleID, sSyllabusPosition, sEventID, sReturnToSyllabusID, c.sMyIPAddress, userHash, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                String sItemTitle = StripHtml(GetItemTitle(sItemID, userHash, responseBodyArrayList));
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<b>" + iPosition + ". Item " + sItemID + ": " + ConvertHtmlHexCodesToChars(sItemTitle, false) + "</b>", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);

                // The pool settings of the item: its weight, its own time limit (stored in
                // seconds) and whether the comment box shows.
                String sSettings = "Weight " + iWeight;
                // Example: a stored limit of 150 seconds shows as "2 min 30 sec". Zero or a
                // negative value shows that the item has no limit of its own.
                if (iTimeLimit > 0)
                {
                    sSettings += " | Time limit " + (iTimeLimit / 60) + " min " + (iTimeLimit % 60) + " sec";
                }
                else
                {
                    sSettings += " | No time limit of its own";
                }
                // Only the value 1 counts as shown. Any other stored value reads "not shown".
                sSettings += " | Comment box " + ((iCommentBox == 1) ? "shown" : "not shown");
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sSettings, true, responseBodyArrayList);

                // The item body is drawn in pool-edit display mode, with this entry's position and
                // the pool ID passed as strings alongside the return context.
                HtmlDisplayItem(sItemID, c.DISPLAYforPOOL_EDIT, 0, 0, sModuleID, "" + iPosition, sSyllabusPosition, sEventID, sReturnToSyllabusID, "" + iPoolID, "", "", userHash, responseBodyArrayList);

                // These three calls close the outer cell, row and table opened at the start of the
                // loop body.
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);

                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            }

            // The same links are repeated under the list only when there is at least one item to
            // scroll past.
            if (iNumberOfItems > 0)
            {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLinks, true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            // The page ends with the option menu for the user's type and level, as on the other
            // forms in this file.
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // End method: editPool.
        //=====================
        public void displayEditPoolForm(Hashtable userHash, ArrayList responseBodyArrayList)
        { // Begin method: displayEditPoolForm.
            // ID and Course are used only in the ownership filter for the pool menu.
            int ID = (int)userHash["ID"];
            int Course = (int)userHash["Course"];
            String sCommand = (String)userHash["Command"];
            int next_index_start = sCommand.IndexOf(".");
            String sModuleID = "" + sCommand.Substring(8, next_index_start - 8);

            int second_index_start = sCommand.IndexOf(".", next_index_start + 1);
            String sModuleIndex = "" + sCommand.Substring(next_index_start + 1, second_index_start - (next_index_start + 1));

            int third_index_start = sCommand.IndexOf(".", (second_index_start) + 1);
            String sEventID = "" + sCommand.Substring(second_index_start + 1, third_index_start - (second_index_start + 1));

            String sSyllabusID = "" + sCommand.Substring(third_index_start + 1);

            // The form posts to editPool, with the selected PoolID and the context fields added
            // below.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?editPool", responseBodyArrayList);
            String sPageTitle = "Edit a Pool";
            AppendHtmlHeading(sPageTitle, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the pool you want to edit:", true, responseBodyArrayList);
            // The filter keeps pools owned by the current user, by any team-teaching instructor of
            // this course, or by the course's own instructor. The two integers are spliced into
            // the SQL text.
            String sAux = "(OwnerID = " + ID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + Course + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + Course + ")";
            // The menu posts its choice as PoolID. It lists rows of PoolIndex that match the
            // filter, each labelled "Pool " plus the PoolID, ": " and the Title.
            AppendHtmlDropdownMenuFedFromTable("PoolID", 1, "PoolIndex", "Pool Menu", "0", "PoolID", sAux, "Pool ", "PoolID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Edit button to edit the pool,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);

            // The four context values go out with the post under the names ModuleID, Position,
            // EventID and SyllabusID.
            AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "Position", sModuleIndex, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);

            // The Create a Pool link carries the same four fields in the order that
            // displayCreatePoolForm cuts from a 10-character prefix.
            String sTemp = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreatePool" + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sModuleIndex) + "." + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Create a Pool</a>";

            // sModuleID comes from a string concatenation, so it is never null. The module link is
            // therefore added on each request, even when the field is empty.
            if (sModuleID != null) {
                sTemp += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID,userHash, responseBodyArrayList) + "</a>";
            }

            // For the same reason sSyllabusID is never null and this block always runs.
            if (sSyllabusID != null) {
                int iSyllabusID = 0;
                int iEventID = 0;
                int iSyllabusPosition = 0;
                // Convert.ToInt32 throws FormatException when the syllabus or event field is empty
                // or not a number.
                iSyllabusID = System.Convert.ToInt32(sSyllabusID);
                iEventID = System.Convert.ToInt32(sEventID);
                // The position found is lowered by up to two, never below zero. For example, 5
                // becomes 3, 1 becomes 0 and 0 stays 0. The result is the EditSyllabus target.
                iSyllabusPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
                if (iSyllabusPosition > 0) 
                    iSyllabusPosition -= 1;
                if (iSyllabusPosition > 0) 
                    iSyllabusPosition -= 1;
                sTemp += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iSyllabusPosition + "\">Return to the Syllabus</a>";
            }

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // End method: displayEditPoolForm.
        //=====================
        public void displayDeletePoolForm(Hashtable userHash, ArrayList responseBodyArrayList)
        { // Begin method: displayDeletePoolForm.
            // ID and Course feed the ownership filter for the menu.
            String sCommand = (String)userHash["Command"];
            int ID = (int)userHash["ID"];
            int Course = (int)userHash["Course"];

            // Unlike the edit form, this command is cut after 10 characters, with the same four
            // fields ModuleID.ModuleIndex.EventID.SyllabusID.
            int next_index_start = sCommand.IndexOf(".");
            String sModuleID = "" + sCommand.Substring(10, next_index_start - 10);

            int second_index_start = sCommand.IndexOf(".", next_index_start + 1);
            String sModuleIndex = "" + sCommand.Substring(next_index_start + 1, second_index_start - (next_index_start + 1));

            int third_index_start = sCommand.IndexOf(".", (second_index_start) + 1);
            String sEventID = "" + sCommand.Substring(second_index_start + 1, third_index_start - (second_index_start + 1));

            String sSyllabusID = "" + sCommand.Substring(third_index_start + 1);

            // The chosen pool and the context fields post to deletePool. This form only offers the
            // choice.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?deletePool", responseBodyArrayList);
            String sPageTitle = "Delete a Pool";
            AppendHtmlHeading(sPageTitle, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the pool you want to delete:", true, responseBodyArrayList);
            // The ownership filter is the same one the edit form uses: the user, any team-teaching
            // instructor of the course, or the course instructor.
            String sAux = "(OwnerID = " + ID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + Course + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + Course + ")";
            AppendHtmlDropdownMenuFedFromTable("PoolID", 1, "PoolIndex", "Pool Menu", "0", "PoolID", sAux, "Pool ", "PoolID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Delete button to delete the pool,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

            // The context is posted under the same names as on the edit form, so the handler can
            // link back the same way.
            AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "Position", sModuleIndex, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);

            // The Create a Pool link keeps the four fields in the layout displayCreatePoolForm
            // parses.
            String sTemp = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreatePool" + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sModuleIndex) + "." + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Create a Pool</a>";

            // This is always true because of the "" concatenation above, so the module link always
            // appears.
            if (sModuleID != null) {
                sTemp += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID,userHash, responseBodyArrayList) + "</a>";
            }

            if (sSyllabusID != null) {
                int iSyllabusID = 0;
                int iEventID = 0;
                int iSyllabusPosition = 0;
                // A non-numeric syllabus or event field throws FormatException here.
                iSyllabusID = System.Convert.ToInt32(sSyllabusID);
                iEventID = System.Convert.ToInt32(sEventID);
                // As on the edit form, the target position is lowered by up to two and held at
                // zero or above, so 2 gives 0 and 4 gives 2.
                iSyllabusPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
                if (iSyllabusPosition > 0) 
                    iSyllabusPosition -= 1;
                if (iSyllabusPosition > 0) 
                    iSyllabusPosition -= 1;
                sTemp += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iSyllabusPosition + "\">Return to the Syllabus</a>";
            }

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // End method: displayDeletePoolForm.
        //=====================
        public void displayCreatePoolForm(Hashtable userHash, ArrayList responseBodyArrayList)
        { // Begin method: displayCreatePoolForm.
            // The command is parsed as ModuleID.ModuleIndex.EventID.SyllabusID after the
            // 10-character prefix CreatePool, the layout of the Create a Pool links.
            String sCommand = (String)userHash["Command"];

            int next_index_start = sCommand.IndexOf(".");
            String sModuleID = "" + sCommand.Substring(10, next_index_start - 10);

            int second_index_start = sCommand.IndexOf(".", next_index_start + 1);
            String sModuleIndex = "" + sCommand.Substring(next_index_start + 1, second_index_start - (next_index_start + 1));

            int third_index_start = sCommand.IndexOf(".", (second_index_start) + 1);
            String sEventID = "" + sCommand.Substring(second_index_start + 1, third_index_start - (second_index_start + 1));

            String sSyllabusID = "" + sCommand.Substring(third_index_start + 1);

            Syllabus S = new Syllabus();
            // On refusal nothing of this form is drawn.
            if (!S.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                return;

            // The form posts to createPool, which opens the pool editor on the new pool.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?createPool", responseBodyArrayList);
            AppendHtmlHeading("Create a Pool", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the title of the new pool:", true, responseBodyArrayList);
            // The title field starts empty. createPool rejects a blank or whitespace-only title.
            AppendHtmlField("", 1, "Title", "", 40, 80, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the pool,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

            // createPool reads these four values back by name and passes them to editPool for its
            // return links.
            AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "Position", sModuleIndex, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);

            // The Edit a Pool link builds the command that displayEditPoolForm cuts after its
            // 8-character prefix, in the same field order.
            String sTemp = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditPool" + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sModuleIndex) + "." + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Edit a Pool</a>";
            // Unlike the edit and delete forms, this module link is added unconditionally.
            sTemp += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList) + "</a>";
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // End method: displayCreatePoolForm.
        //=====================
        public void createPool(Hashtable userHash, ArrayList responseBodyArrayList)
        { // Begin method: createPool.
            // Posted by displayCreatePoolForm: the title of the new pool and the module, position,
            // event and syllabus that the pool editor carries in its links.
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            // The owner of the new pool is the logged-in user's ID.
            int iUserID = (int)userHash["ID"];
            String sTitle = httpRequest["Title"];
            String sModuleID = httpRequest["ModuleID"];
            String sPosition = httpRequest["Position"];
            String sEventID = httpRequest["EventID"];
            String sSyllabusID = httpRequest["SyllabusID"];

            // A missing or whitespace-only title stops the request before the rights check or any
            // database work.
            if (sTitle == null || sTitle.Trim().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage("Create a Pool", "A field was left blank on the pool creation form.", "The pool cannot be created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            Syllabus S = new Syllabus();
            if (!S.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                return;

            // A fresh PoolID is taken for PoolIndex. A result of 0 means none was obtained, and
            // the method returns with no insert.
            int iPoolID = GetIdentityForColumnInTable("PoolIndex", "PoolID", userHash, responseBodyArrayList);
            if (iPoolID == 0)
                return;

            // Critical characters are turned into hex codes before the 255 limit is applied. The
            // cut therefore counts encoded characters, so a title with many converted characters
            // keeps fewer of its original characters.
            String sTitleShortenedIfNecessary = ConvertCriticalCharsToHtmlHexCodes(sTitle);
            if (sTitleShortenedIfNecessary.Length > 255)
                sTitleShortenedIfNecessary = sTitleShortenedIfNecessary.Substring(0, 255);

            // The parameter names match the placeholders in the insert, and the values are sent as
            // parameters rather than spliced into the SQL text.
            Hashtable parameterHash = new Hashtable();
            parameterHash["@PoolID"] = iPoolID;
            parameterHash["@OwnerID"] = iUserID;
            parameterHash["@TimeCreated"] = new JavaDate().getTime().ToString();
            parameterHash["@Title"] = sTitleShortenedIfNecessary;
            // The insert gives no column list, so the four values must follow the column order of
            // PoolIndex. A result of zero affected rows is reported as a failure, and the editor
            // is not opened.
            if (SubmitSQLExecuteNonQueryWithParameters("insert into PoolIndex values (@PoolID, @OwnerID, @TimeCreated, @Title)", parameterHash, userHash) == 0)
            {
                AppendHtmlTotalFeedbackMessage("Pool Not Created", "An error has occurred.", "The pool was not created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The bookmark "0" matches no item, so the new pool opens at the top. The posted
            // Position fills the editor's syllabus-position parameter.
            editPool("" + iPoolID, "0", sModuleID, sPosition, sEventID, sSyllabusID, userHash, responseBodyArrayList);
        } // End method: createPool.
        //=====================
        public void displayDeleteTestItemForm(Hashtable userHash, ArrayList responseBodyArrayList)
        { // Begin method: displayDeleteTestItemForm.
            String sCommand = (String)userHash["Command"];
            int ID = (int)userHash["ID"];
            int Course = (int)userHash["Course"];
           
            bool bCalledFromOutsidePool = false;
            bool bCalledFromInsidePool = false;

            // The character at index 10 selects the mode: ":" means the form was opened from
            // outside a pool, and ">" means it was opened from the pool editor. A command shorter
            // than 11 characters makes Substring throw.
            if (sCommand.Substring(10, 1).Equals(":")) {
                bCalledFromOutsidePool = true;
            } else if (sCommand.Substring(10, 1).Equals(">")) {
                bCalledFromInsidePool = true;
            } else {
                AppendHtmlTotalFeedbackMessage("Delete an Item Problem", "Serf does not recognize the mode of the command:", sCommand, "", "", userHash, responseBodyArrayList);
                return;
            }

            int next_index_start = 0;
            int second_index_start = 0;
            int third_index_start = 0;
            int fourth_index_start = 0;
            int fifth_index_start = 0;

            // Fields that the chosen layout does not fill stay empty strings and are posted that
            // way.
            String sModuleID = "";
            String sModuleIndex = "";
            String sEventID = "";
            String sSyllabusID = "";
            String sPoolID = "";
            String sPoolPosition = "";


            if (bCalledFromOutsidePool) {
                // The outside-pool layout after index 11 is SyllabusPosition.EventID.SyllabusID.
                // For example, 3.31.6 gives position 3, event 31 and syllabus 6.
                next_index_start = sCommand.IndexOf(".");
                sModuleIndex = "" + sCommand.Substring(11, next_index_start - 11);

                second_index_start = sCommand.IndexOf(".", next_index_start + 1);
                sEventID = "" + sCommand.Substring(next_index_start + 1, second_index_start - (next_index_start + 1));

                sSyllabusID = "" + sCommand.Substring(second_index_start + 1);
            } else if (bCalledFromInsidePool) {
                // The inside-pool layout is
                // PoolPosition.PoolID.ModuleID.ModuleIndex.EventID.SyllabusID. For example,
                // 2.9.4.3.31.6 gives pool position 2 in pool 9, module 4 at position 3, event 31
                // and syllabus 6.
                next_index_start = sCommand.IndexOf(".");
                sPoolPosition = "" + sCommand.Substring(11, next_index_start - 11);

                second_index_start = sCommand.IndexOf(".", next_index_start + 1);
                sPoolID = "" + sCommand.Substring(next_index_start + 1, second_index_start - (next_index_start + 1));

                third_index_start = sCommand.IndexOf(".", (second_index_start) + 1);
                sModuleID = "" + sCommand.Substring(second_index_start + 1, third_index_start - (second_index_start + 1));

                fourth_index_start = sCommand.IndexOf(".", (third_index_start) + 1);
                sModuleIndex = "" + sCommand.Substring(third_index_start + 1, fourth_index_start - (third_index_start + 1));

                fifth_index_start = sCommand.IndexOf(".", (fourth_index_start) + 1);
                sEventID = "" + sCommand.Substring(fourth_index_start + 1, fifth_index_start - (fourth_index_start + 1));

                sSyllabusID = "" + sCommand.Substring(fifth_index_start + 1);
            }

            // The chosen item and all six context values post to DeleteItem.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?DeleteItem", responseBodyArrayList);
            String sPageTitle = "Delete an Item";
            AppendHtmlHeading(sPageTitle, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the item you want to delete:", true, responseBodyArrayList);
            // Items are limited by the same ownership rule as pools: the user, a team-teaching
            // instructor, or the course instructor.
            String sAux = "(OwnerID = " + ID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + Course + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + Course + ")";
            AppendHtmlDropdownMenuFedFromTable("ItemID", 1, "ItemIndex", "Menu of Items", "0", "ItemID", sAux, "Item ", "ItemID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Delete button to delete the item,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

            AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList);
            // The module index is posted under the name SyllabusPosition.
            AppendHtmlField(null, 3, "SyllabusPosition", sModuleIndex, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolID", sPoolID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolPosition", sPoolPosition, 0, 0, false, responseBodyArrayList);

            String sTemp = "";
            // From inside a pool, the first link reopens the pool editor at the same pool
            // position. It uses the same six-field order it was given, so the bookmark lands on
            // the item the user came from.
            if (bCalledFromInsidePool) {
                sTemp = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditPoolAtItem" + HttpUtility.HtmlEncode(sPoolPosition) + "." + HttpUtility.HtmlEncode(sPoolID) + "." + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sModuleIndex) + "." + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Return to the Pool Editor</a>";
                sTemp += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID,userHash, responseBodyArrayList) + "</a>";
            } else if (bCalledFromOutsidePool) {
                // From outside a pool, the only link returns to the item editor, with the fields
                // EventID, then the module index, then SyllabusID.
                sTemp = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditItem>" + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sModuleIndex) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Return to the item editor</a>";
            }

            // sTemp always holds a link from one of the two modes by now, so the syllabus link is
            // joined with a leading separator. This block always runs because sSyllabusID is never
            // null.
            if (sSyllabusID != null) {
                int iSyllabusID = 0;
                int iEventID = 0;
                int iSyllabusPosition = 0;
                iSyllabusID = System.Convert.ToInt32(sSyllabusID);
                iEventID = System.Convert.ToInt32(sEventID);
                // The EditSyllabus target is the found position lowered by up to two and held at
                // zero or above. A non-numeric syllabus or event field throws before this point.
                iSyllabusPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
                if (iSyllabusPosition > 0) 
                    iSyllabusPosition -= 1;
                if (iSyllabusPosition > 0) 
                    iSyllabusPosition -= 1;
                sTemp += " | <a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iSyllabusPosition + "\">Return to the Syllabus</a>";
            }

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // End method: displayDeleteTestItemForm.
        //=====================
        public void displayDeleteModuleForm(int iModuleType, Hashtable userHash, ArrayList responseBodyArrayList)
        { // Begin method: displayDeleteModuleForm.
            String sCommand = (String)userHash["Command"];
            int ID = (int)userHash["ID"];
            int Course = (int)userHash["Course"];

            // iStart is the index just after the mode character: 11 for an exam and any other
            // type, 13 for a strand or survey, and 17 for a diagnostic.
            int iStart = 11;
            if (iModuleType == c.MODULE_TYPE_STRAND)
                iStart = 13;
            if (iModuleType == c.MODULE_TYPE_SURVEY)
                iStart = 13;
            if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                iStart = 17;

            bool bCalledFromOutsideModule = false;
            bool bCalledFromInsideModule = false;

            // The length iStart - (iStart - 1) is 1, so this reads the single mode character at
            // iStart - 1. For an exam that is index 10. ":" means the form was opened from outside
            // a module and ">" means from inside one.
            if (sCommand.Substring(iStart - 1, iStart - (iStart - 1)).Equals(":")) {
                bCalledFromOutsideModule = true;
            } else if (sCommand.Substring((iStart - 1), iStart - (iStart - 1)).Equals(">")) {
                bCalledFromInsideModule = true;
            } else {
                AppendHtmlTotalFeedbackMessage("Delete Problem", "Serf does not recognize the mode of the command:", sCommand, "", "", userHash, responseBodyArrayList);
                return;
            }

            int next_index_start = 0;
            int second_index_start = 0;
            int third_index_start = 0;

            String sReturnToModuleID = "";
            String sSyllabusPosition = "";
            String sEventID = "";
            String sSyllabusID = "";


            if (bCalledFromOutsideModule) {
                // The outside layout from iStart is SyllabusPosition.EventID.SyllabusID.
                // ReturnToModuleID stays empty in that case.
                next_index_start = sCommand.IndexOf(".");
                sSyllabusPosition = "" + sCommand.Substring(iStart, next_index_start - iStart);

                second_index_start = sCommand.IndexOf(".", next_index_start + 1);
                sEventID = "" + sCommand.Substring(next_index_start + 1, second_index_start - (next_index_start + 1));

                sSyllabusID = "" + sCommand.Substring(second_index_start + 1);
            } else if (bCalledFromInsideModule) {
                next_index_start = sCommand.IndexOf(".");
                sReturnToModuleID = "" + sCommand.Substring(iStart, next_index_start - iStart);

                second_index_start = sCommand.IndexOf(".", next_index_start + 1);
                sSyllabusPosition = "" + sCommand.Substring(next_index_start + 1, second_index_start - (next_index_start + 1));

                third_index_start = sCommand.IndexOf(".", second_index_start + 1);
                sEventID = "" + sCommand.Substring(second_index_start + 1, third_index_start - (second_index_start + 1));

                sSyllabusID = "" + sCommand.Substring(third_index_start + 1);
            }

            // Each type posts to its own delete command and lists only rows of ModuleIndex whose
            // ModuleType matches: 1 for exam, 2 for strand, 3 for survey and 4 for diagnostic. The
            // ownership rule is the same in each branch.
            if (iModuleType == c.MODULE_TYPE_EXAM) {
                BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?deleteExam", responseBodyArrayList);
                String sPageTitle = "Delete an Exam";
                AppendHtmlHeading(sPageTitle, true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the exam you want to delete:", true, responseBodyArrayList);
                String sAux = "(ModuleType = 1) and ((OwnerID = " + ID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + Course + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + Course + "))";
                // Every branch posts its choice as DeleteModuleID, so the context fields below
                // serve all four types the same way.
                AppendHtmlDropdownMenuFedFromTable("DeleteModuleID", 1, "ModuleIndex", "Exam Menu", "0", "ModuleID", sAux, "Exam ", "ModuleID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Delete button to delete the exam,", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            } else if (iModuleType == c.MODULE_TYPE_STRAND) {
                BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?DeleteStrand", responseBodyArrayList);
                String sPageTitle = "Delete a Strand";
                AppendHtmlHeading(sPageTitle, true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the strand you want to delete:", true, responseBodyArrayList);
                String sAux = "(ModuleType = 2) and ((OwnerID = " + ID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + Course + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + Course + "))";
                AppendHtmlDropdownMenuFedFromTable("DeleteModuleID", 1, "ModuleIndex", "Strand Menu", "0", "ModuleID", sAux, "Strand ", "ModuleID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Delete button to delete the strand,", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            } else if (iModuleType == c.MODULE_TYPE_SURVEY) {
                BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?DeleteSurvey", responseBodyArrayList);
                String sPageTitle = "Delete a Survey";
                AppendHtmlHeading(sPageTitle, true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the survey you want to delete:", true, responseBodyArrayList);
                String sAux = "(ModuleType = 3) and ((OwnerID = " + ID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + Course + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + Course + "))";
                AppendHtmlDropdownMenuFedFromTable("DeleteModuleID", 1, "ModuleIndex", "Survey Menu", "0", "ModuleID", sAux, "Survey ", "ModuleID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Delete button to delete the survey,", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            } else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
                BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?DeleteDiagnostic", responseBodyArrayList);
                String sPageTitle = "Delete an Assessment";
                AppendHtmlHeading(sPageTitle, true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to select the self-assessment you want to delete:", true, responseBodyArrayList);
                String sAux = "(ModuleType = 4) and ((OwnerID = " + ID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + Course + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + Course + "))";
                AppendHtmlDropdownMenuFedFromTable("DeleteModuleID", 1, "ModuleIndex", "Self-assessment Menu", "0", "ModuleID", sAux, "Self-assessment ", "ModuleID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Delete button to delete the self-assessment,", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            }

            // These four context values are posted for every module type. ReturnToModuleID is
            // empty when the form was opened from outside a module.
            AppendHtmlField(null, 3, "ReturnToModuleID", sReturnToModuleID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusPosition", sSyllabusPosition, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, false, responseBodyArrayList);

            String sTemp = "";
            // Only from inside a module is there a link back to it, labelled by type. It ends with
            // a separator because the syllabus link below starts without one.
            if (bCalledFromInsideModule) {
                sTemp = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sReturnToModuleID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">Return to the ";
                if (iModuleType == c.MODULE_TYPE_EXAM)
                    sTemp += "Exam";
                else if (iModuleType == c.MODULE_TYPE_STRAND)
                    sTemp += "Strand";
                else if (iModuleType == c.MODULE_TYPE_SURVEY)
                    sTemp += "Survey";
                else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                    sTemp += "Diagnostic";
                sTemp += "</a> | ";
            }

            if (sSyllabusID != null) {
                int iSyllabusID = 0;
                int iEventID = 0;
                int iSyllabusPosition = 0;
                iSyllabusID = System.Convert.ToInt32(sSyllabusID);
                iEventID = System.Convert.ToInt32(sEventID);
                // The position found is lowered by up to two and held at zero or above, as on the
                // other forms. For example, 3 gives 1 for the EditSyllabus link.
                iSyllabusPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
                if (iSyllabusPosition > 0) 
                    iSyllabusPosition -= 1;
                if (iSyllabusPosition > 0) 
                    iSyllabusPosition -= 1;
                sTemp += "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iSyllabusPosition + "\">Return to the Syllabus</a>";
            }

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // End method: displayDeleteModuleForm.
        //==============================================================
    } // End class Item.
}
