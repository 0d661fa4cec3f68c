/*
 * Handles requests that add items to pools, change the settings and titles of items, exam events
 * and pools, and delete pools and items. Each request handler reads its form fields from the
 * HttpRequest stored under userHash["HttpRequest"] and rejects the request with a feedback block
 * when a required field is blank. The change and delete handlers also stop when
 * Syllabus.doesUserHaveRightToEditCurrentSyllabus returns false. SQL is built as text: ids and
 * numbers pass through SqlNumericLiteral or Convert.ToInt32, and titles pass through
 * ConvertCriticalCharsToHtmlHexCodes. Inserting into a pool deletes the pool's rows and writes
 * them back renumbered around the new one. Every result is HTML appended to responseBodyArrayList,
 * as either a feedback block or a redrawn editor page.
 */
using System;
using System.Globalization;
using System.Threading;               // for Thread, ThreadStart
using System.Collections;
using System.Collections.Specialized; // for StringDictionary
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;

namespace Serf
{
    /// <summary>
    /// Methods used with items.
    /// </summary>
    public partial class Item : Utility
    {
        // only plain numbers are placed into sql text
        private static string SqlNumericLiteral(string value)
        {
            // Returns the trimmed input when it reads as a plain decimal number, and the SQL
            // keyword NULL otherwise. Either result can be concatenated straight into query text.
            decimal parsed;
            // Only an optional leading sign and a decimal point are allowed, read with the
            // invariant culture. " -12 " gives "-12" and "3.5" gives "3.5", while "1,000", "1e3",
            // "" and null all give NULL. The value is trimmed before parsing because these styles
            // do not accept surrounding white space.
            if (value != null
                && decimal.TryParse(
                    value.Trim(),
                    NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                    CultureInfo.InvariantCulture,
                    out parsed))
            {
                return value.Trim();
            }
            // In a where clause, a comparison with NULL matches no row, so an update or delete
            // given a non-numeric id changes nothing. In an insert, the column receives NULL.
            return "NULL";
        }

        /// <summary>
        /// Request handler for adding an item to a pool. It checks that ItemID and PoolID are
        /// present and rebuilds the pool with insertItemIntoPool. Only when that returns true does
        /// it redraw the pool editor through editPool at the requested pool position.
        /// </summary>
        public void insertPoolItem(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList poolSectionArrayList = new ArrayList();
            ArrayList poolOffsetArrayList = new ArrayList();

            HttpRequest incomingHttpRequest = (HttpRequest)userHash["HttpRequest"];
            string sItemID = incomingHttpRequest["ItemID"];
            string sWeight = incomingHttpRequest["Weight"];
            string sMinutes = incomingHttpRequest["Minutes"];
            string sSeconds = incomingHttpRequest["Seconds"];
            string sCommentBox = incomingHttpRequest["CommentBox"];
            string sPoolPos = incomingHttpRequest["PoolPos"];
            string sPoolID = incomingHttpRequest["PoolID"];
            string sModuleID = incomingHttpRequest["ModuleID"];
            string sPosition = incomingHttpRequest["Position"];
            string sEventID = incomingHttpRequest["EventID"];
            string sSyllabusID = incomingHttpRequest["SyllabusID"];

            // A blank or missing ItemID or PoolID ends the request here with a feedback block and
            // no database change. The other fields are only converted later, inside
            // insertItemIntoPool.
            if (sItemID == null
                || sItemID.ToString().CompareTo("") == 0
                || sPoolID == null
                || sPoolID.ToString().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Item Not Inserted",
                    "The item was not inserted because required entries were invalid.",
                    "",
                     "",
                      "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            // On false, insertItemIntoPool has already appended its own failure message, so
            // nothing more is added here and the editor is not redrawn.
            if (insertItemIntoPool(
                       sItemID,
                       sWeight,
                       sMinutes,
                       sSeconds,
                       sCommentBox,
                       sPoolPos,
                       sPoolID,
                       sModuleID,
                       sPosition,
                       sEventID,
                       sSyllabusID,
                       userHash,
                       responseBodyArrayList) == true)
            {
                editPool(
                    sPoolID,
                    sPoolPos,
                    sModuleID,
                    sPosition,
                    sEventID,
                    sSyllabusID,
                    userHash,
                    responseBodyArrayList);
            }
        }

        /// <summary>
        /// Places the item at a chosen position by deleting all of the pool's rows, inserting them
        /// again with renumbered positions, and inserting one row for the new item. Returns false,
        /// after appending a feedback message, at the first insert that affects no rows. Rows not
        /// yet written back by then stay absent from the pool.
        /// </summary>
        public bool insertItemIntoPool(
            string sItemID,
            string sWeight,
            string sMinutes,
            string sSeconds,
            string sCommentBox,
            string sPoolPos,
            string sPoolID,
            string sModuleID,
            string sPosition,
            string sEventID,
            string sSyllabusID,
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            string Query = "";
            int Num_Rows = 0;
            ArrayList poolSectionArrayList = new ArrayList();
            ArrayList poolOffsetArrayList = new ArrayList();
            ArrayList itemIDArrayList = new ArrayList();
            ArrayList commentBoxArrayList = new ArrayList();

            // Reads the pool's rows into four parallel lists, where index k holds row k+1. It
            // returns the count that the first loop below treats as the number of existing rows.
            // After the delete that follows, these lists are the only copy of the pool's content.
            int existingCount = collectPoolEntriesIntoArrayLists(
                sPoolID,
                poolSectionArrayList,
                poolOffsetArrayList,
                itemIDArrayList,
                commentBoxArrayList,
                userHash,
                responseBodyArrayList);

            // Convert.ToInt32 turns a missing PoolPos into 0 and throws on non-numeric text, which
            // happens before any row is deleted. Blank minutes or seconds count as 0. Time is kept
            // as whole seconds: 2 minutes and 15 seconds give 135.
            int newPos = Convert.ToInt32(sPoolPos);
            int iMinutes = (sMinutes == null || sMinutes.Trim().Length == 0) ? 0 : Convert.ToInt32(sMinutes);
            int iSeconds = (sSeconds == null || sSeconds.Trim().Length == 0) ? 0 : Convert.ToInt32(sSeconds);
            int iTotalSeconds = (iMinutes * 60) + iSeconds;

            // Every row of the pool is removed before any is rewritten. From here on, the pool's
            // content exists only in the lists above.
            Query = "delete from Pools where PoolID = " + SqlNumericLiteral(sPoolID);
            Num_Rows = SubmitSQLExecuteNonQuery(
                Query,
                userHash);

            string sSerfTextDirectory = c.sSerfTextDirectory;

            //copy the existing entries up to the insert point
            int count = 1;
            // newCount ends as the position the new item takes, one past the last row written by
            // the first loop.
            int newCount = 1;
            int i_pool_section = -1;
            int i_pool_offset = -1;
            int itemID = -1;
            int comment_box = -1;
            // The first pass writes rows 1 to PoolPos at their old positions. With 4 rows and
            // PoolPos 2, rows 1 and 2 go to positions 1 and 2 and newCount ends at 3. With PoolPos
            // 6, all 4 rows are written and newCount ends at 5. With PoolPos 0 or less, the loop
            // does not run and the new item goes first.
            for (count = 1; count <= newPos; count++)
            {
                // Positions beyond the existing row count are skipped. This keeps the list index
                // count-1 in range when PoolPos exceeds the pool size.
                if (count <= existingCount)
                {
                    i_pool_section = (int)poolSectionArrayList[count-1];
                    i_pool_offset = (int)poolOffsetArrayList[count-1];
                    itemID = (int)itemIDArrayList[count-1];
                    comment_box = (int)commentBoxArrayList[count - 1]; 

                    // Each existing row is written back with its collected values, and only the
                    // position column takes the loop counter. The pool id is the only request
                    // value in this statement.
                    Query = "insert into Pools values ("
                        + SqlNumericLiteral(sPoolID) + ", "
                        + i_pool_section + ", "
                        + count + ", "
                        + i_pool_offset + ", "
                        + itemID + ", "
                        + comment_box + ")";
                    Num_Rows = SubmitSQLExecuteNonQuery(
                        Query,
                        userHash);

                    // Zero affected rows stops the rebuild here, and none of the later rows are
                    // written back.
                    if (Num_Rows == 0)
                    {
                        AppendHtmlTotalFeedbackMessage(
                            "Item Not Inserted",
                            "The sql command to insert the item failed.",
                            "Please report this problem to your Serf system staff.",
                             "",
                              "",
                            userHash,
                            responseBodyArrayList);
                        return false;
                    }
                    newCount++;
                }
            }

            //now duplicate existing parms below the insert point, restoring their correct positions
            for (; count <= poolOffsetArrayList.Count; count++)
            {
                i_pool_section = (int)poolSectionArrayList[count-1];
                i_pool_offset = (int)poolOffsetArrayList[count-1];
                itemID = (int)itemIDArrayList[count-1];
                comment_box = (int)commentBoxArrayList[count - 1]; 

                Query = "insert into Pools values ("
                    + SqlNumericLiteral(sPoolID) + ", "
                    + i_pool_section + ", "
                    + (count+1) + ", "
                    + i_pool_offset + ", "
                    + itemID + ", "
                    + comment_box + ")";
                Num_Rows = SubmitSQLExecuteNonQuery(
                    Query,
                    userHash);

                // As in the first pass, a failed insert returns at once and the rows after this
                // one are not restored.
                if (Num_Rows == 0)
                {
                    AppendHtmlTotalFeedbackMessage(
                        "Item Not Inserted",
                        "The sql command to insert the item failed.",
                        "Please report this problem to your Serf system staff.",
                         "",
                          "",
                        userHash,
                        responseBodyArrayList);
                    return false;
                }
            }

            // The new item's row goes at newCount, filling the gap between the two passes
            // (position 3 in the example above). Weight and CommentBox become NULL when they are
            // not numeric, and the time column gets the seconds computed above.
            Query = "insert into Pools values ("
                + SqlNumericLiteral(sPoolID) + ", "
                + SqlNumericLiteral(sItemID) + ", "
                + newCount + ", "
                + SqlNumericLiteral(sWeight) + ", "
                + iTotalSeconds + ", "
                + SqlNumericLiteral(sCommentBox) + ")";
            Num_Rows = SubmitSQLExecuteNonQuery(
                Query,
                userHash);

            if (Num_Rows == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Item Not Inserted",
                    "The sql command to insert the item failed.",
                    "Please report this problem to your Serf system staff.",
                     "",
                      "",
                    userHash,
                    responseBodyArrayList);
                return false;
            }
            return true;
        }

        // change the parameters of an item event
        public void changeItemEventParms(
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            // Saves an item's edited settings. When PoolID names a pool, it changes that pool
            // entry's weight, time limit and comment-box value. Otherwise it changes the syllabus
            // event's columns, weight and deadline. In both cases it then rewrites the item's
            // title and redraws the item editor through editItem.
            HttpRequest incomingHttpRequest = (HttpRequest)userHash["HttpRequest"];
            string sNewItemEventTitle = incomingHttpRequest["Title"];
            string sNewCommentBox = incomingHttpRequest["Columns"];
            string sNewPointValue = incomingHttpRequest["Weight"];
            string sNewMinutes = incomingHttpRequest["Minutes"];
            string sNewSeconds = incomingHttpRequest["Seconds"];
            string sNewEventDeadline = incomingHttpRequest["Days"];
            // The form's CommentBox field feeds the pool row's CommentBox column, while the
            // Columns field feeds the event's Columns column.
            string sNewItemBody = incomingHttpRequest["CommentBox"];
            string sItemID = incomingHttpRequest["ItemID"];
            string sEventID = incomingHttpRequest["EventID"];
            string sSyllabusID = incomingHttpRequest["SyllabusID"];
            string sPoolID = incomingHttpRequest["PoolID"];
            string sPoolPos = incomingHttpRequest["PoolPosition"];
            string sModuleID = incomingHttpRequest["ModuleID"];
            string sReturnPosition = incomingHttpRequest["ReturnPosition"];

            // Title and ItemID are required; the other fields may be blank and are handled per
            // branch below.
            if (sNewItemEventTitle == null
                || sNewItemEventTitle.ToString().CompareTo("") == 0
                || sItemID == null
                || sItemID.ToString().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Parameters Not Changed",
                    "The settings did not change because required entries were invalid.",
                    "",
                     "",
                      "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            bool updated = false;
            Syllabus theSyllabus = new Syllabus();
            // The rights check comes after the field check. When it fails, nothing is written and
            // this method appends nothing further.
            if (theSyllabus.doesUserHaveRightToEditCurrentSyllabus(
                userHash,
                responseBodyArrayList) == false)
            {
                return;
            }

            string sQuery = "";

            // if this is a pool item, change the parameters there
            if (sPoolID != null
                && sPoolID.Trim().CompareTo("") != 0
                && sPoolID.CompareTo("0") != 0)
            {
                // In the pool branch, blank fields are set to "0" rather than skipped, so all
                // three columns are rewritten every time. A blank weight stores 0, and blank
                // minutes and seconds store a time limit of 0.
                if (sNewPointValue == null
                    || sNewPointValue.CompareTo("") == 0)
                {
                    sNewPointValue = "0";
                }

                if (sNewMinutes == null
                    || sNewMinutes.CompareTo("") == 0)
                {
                    sNewMinutes = "0";
                }

                if (sNewSeconds == null
                    || sNewSeconds.CompareTo("") == 0)
                {
                    sNewSeconds = "0";
                }

                if (sNewItemBody == null
                    || sNewItemBody.CompareTo("") == 0)
                {
                    sNewItemBody = "0";
                }

                // Non-numeric minutes or seconds throw here, before the pool update is sent. For
                // example, 1 minute and 30 seconds give 90.
                int iMinutes = Convert.ToInt32(sNewMinutes);
                int iSeconds = Convert.ToInt32(sNewSeconds);
                int iTotalSeconds = (iMinutes * 60) + iSeconds;

                // The row is found by pool id and PoolPosition; a missing PoolPosition becomes
                // NULL and no row is updated. This branch leaves updated false, so the syllabus
                // cache is not reloaded for pool changes.
                sQuery = "update Pools set " +
                    "Weight = " + SqlNumericLiteral(sNewPointValue) + ", " +
                    "TimeLimit = " + iTotalSeconds + ", " +
                    "CommentBox = " + SqlNumericLiteral(sNewItemBody) + 
                    " where PoolID = " + SqlNumericLiteral(sPoolID) +
                    " and Position = " + SqlNumericLiteral(sPoolPos);

                SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);
            }

            // else must be a module event
            else
            {
                // In the event branch, each field is applied only when supplied, with one update
                // statement per field. Each applied field sets updated so the cached syllabus is
                // reloaded afterwards.
                if (sNewCommentBox != null
                    && sNewCommentBox.CompareTo("") != 0)
                {
                    updated = true;

                    // Convert.ToInt32 throws on non-numeric text, and updates already sent for
                    // earlier fields remain in place.
                    int iNewCommentBox = Convert.ToInt32(sNewCommentBox);
                    sQuery = "update Events set Columns = " + iNewCommentBox +
                        " where EventID = " + SqlNumericLiteral(sEventID) +
                        " and SyllabusID = " + SqlNumericLiteral(sSyllabusID);

                    SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);
                }

                if (sNewPointValue != null
                    && sNewPointValue.CompareTo("") != 0)
                {
                    updated = true;

                    int iNewPointValue = Convert.ToInt32(sNewPointValue);
                    sQuery = "update Events set Weight = " + iNewPointValue +
                        " where EventID = " + SqlNumericLiteral(sEventID) +
                        " and SyllabusID = " + SqlNumericLiteral(sSyllabusID);

                    SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);
                }

                if (sNewEventDeadline != null
                    && sNewEventDeadline.CompareTo("") != 0)
                {
                    updated = true;

                    // The Days field is stored in the Deadline column as a plain integer.
                    int iNewEventDeadline = Convert.ToInt32(sNewEventDeadline);
                    sQuery = "update Events set Deadline = " + iNewEventDeadline +
                        " where EventID = " + SqlNumericLiteral(sEventID) +
                        " and SyllabusID = " + SqlNumericLiteral(sSyllabusID);

                    SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);
                }
            }

            // The cached syllabus is reloaded only after an Events row was changed. The id comes
            // from SyllabusID, which Convert.ToInt32 turns into 0 when it is missing.
            if (updated == true)
            {
                int i_syllabusID = Convert.ToInt32(sSyllabusID);
                theSyllabus.loadSyllabusIntoCache(
                    true,
                    i_syllabusID,
                    userHash,
                    responseBodyArrayList);
            }

            // The title is rewritten whichever branch ran, after passing through
            // ConvertCriticalCharsToHtmlHexCodes. The id goes through SqlNumericLiteral, so a
            // non-numeric ItemID updates no row.
            sQuery = "update ItemIndex set Title = '"
                + ConvertCriticalCharsToHtmlHexCodes(sNewItemEventTitle)
                + "' where ItemID = " + SqlNumericLiteral(sItemID);
            SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);

            // Redraws the item editor with the identifiers the request carried, passing an empty
            // string as the third argument.
            editItem(
               sEventID,
               sItemID,
               "",
               sSyllabusID,
               sPoolID,
               sPoolPos,
               sModuleID,
               sReturnPosition,
               userHash,
               responseBodyArrayList);
        }

        // change the parameters of an exam event (module)
        public void changeExamEventParms(
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            ArrayList sectionArrayList = new ArrayList();
            ArrayList displayOrder = new ArrayList();

            // Saves an exam event's weight and deadline in Events when they are given, and reloads
            // the cached syllabus if either changed. It then sets the module's title in
            // ModuleIndex and redraws the module editor through editModule. Title and ModuleID are
            // required.
            HttpRequest incomingHttpRequest = (HttpRequest)userHash["HttpRequest"];
            string sNewEventTitle = incomingHttpRequest["Title"];
            string sNewPointValue = incomingHttpRequest["Weight"];
            string sNewEventDeadline = incomingHttpRequest["Days"];
            string sModuleID = incomingHttpRequest["ModuleID"];
            string sEventID = incomingHttpRequest["EventID"];
            string sSyllabusID = incomingHttpRequest["SyllabusID"];

            if (sNewEventTitle == null
                || sNewEventTitle.ToString().CompareTo("") == 0
                || sModuleID == null
                || sModuleID.ToString().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Title Not Changed",
                    "The title did not change because required entries were invalid.",
                    "",
                     "",
                      "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            bool updated = false;
            Syllabus theSyllabus = new Syllabus();
            if (theSyllabus.doesUserHaveRightToEditCurrentSyllabus(
                userHash,
                responseBodyArrayList) == false)
            {
                return;
            }

            string sQuery = "";

            // Weight and Days are each optional and applied with separate statements; a blank one
            // leaves its column unchanged.
            if (sNewPointValue != null
                && sNewPointValue.CompareTo("") != 0)
            {
                updated = true;

                int iNewPointValue = Convert.ToInt32(sNewPointValue);
                sQuery = "update Events set Weight = " + iNewPointValue +
                    " where EventID = " + SqlNumericLiteral(sEventID) +
                    " and SyllabusID = " + SqlNumericLiteral(sSyllabusID);

                SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);
            }

            if (sNewEventDeadline != null
                && sNewEventDeadline.CompareTo("") != 0)
            {
                updated = true;

                // A non-numeric Days value throws here, and a Weight update already sent above
                // stays in place.
                int iNewEventDeadline = Convert.ToInt32(sNewEventDeadline);
                sQuery = "update Events set Deadline = " + iNewEventDeadline +
                    " where EventID = " + SqlNumericLiteral(sEventID) +
                    " and SyllabusID = " + SqlNumericLiteral(sSyllabusID);

                SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);
            }

            if (updated == true)
            {
                int i_syllabusID = Convert.ToInt32(sSyllabusID);
                theSyllabus.loadSyllabusIntoCache(
                    true,
                    i_syllabusID,
                    userHash,
                    responseBodyArrayList);
            }

            // Unlike the Events updates, the title is keyed by ModuleID alone rather than by
            // EventID and SyllabusID.
            sQuery = "update ModuleIndex set Title = '"
                + ConvertCriticalCharsToHtmlHexCodes(sNewEventTitle)
                + "' where ModuleID = " + SqlNumericLiteral(sModuleID);
            SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);

            editModule(
               sEventID,
               sModuleID,
               sSyllabusID,
               userHash,
               responseBodyArrayList);
        }

        // change the title of a pool
        public void changePoolTitle(
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            ArrayList sectionArrayList = new ArrayList();
            ArrayList displayOrder = new ArrayList();

            // Renames a pool in PoolIndex after the required-field and rights checks, then redraws
            // the pool editor at the pool position the request carried. Only PoolIndex is touched,
            // and the syllabus cache is not reloaded.
            HttpRequest incomingHttpRequest = (HttpRequest)userHash["HttpRequest"];
            string sNewEventTitle = incomingHttpRequest["Title"];
            string sPoolID = incomingHttpRequest["PoolID"];
            string sPoolPosition = incomingHttpRequest["PoolPosition"];
            string sModuleID = incomingHttpRequest["ModuleID"];
            string sPosition = incomingHttpRequest["Position"];
            string sEventID = incomingHttpRequest["EventID"];
            string sSyllabusID = incomingHttpRequest["SyllabusID"];

            if (sNewEventTitle == null
                || sNewEventTitle.ToString().CompareTo("") == 0
                || sPoolID == null
                || sPoolID.ToString().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Title Not Changed",
                    "The title did not change because required entries were invalid.",
                    "",
                     "",
                      "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            Syllabus theSyllabus = new Syllabus();
            if (theSyllabus.doesUserHaveRightToEditCurrentSyllabus(
                userHash,
                responseBodyArrayList) == false)
            {
                return;
            }

            string sQuery = "";

            sQuery = "update PoolIndex set Title = '"
                + ConvertCriticalCharsToHtmlHexCodes(sNewEventTitle)
                + "' where PoolID = " + SqlNumericLiteral(sPoolID);
            SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);

            editPool(
               sPoolID,
               sPoolPosition,
               sModuleID,
               sPosition,
               sEventID,
               sSyllabusID,
               userHash,
               responseBodyArrayList);
        }


        // delete the pool
        public void deletePool(
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            ArrayList sectionArrayList = new ArrayList();
            ArrayList displayOrder = new ArrayList();

            // Deletes a pool unless a module still refers to it. When one does, a refusal page
            // lists the titles of those modules. Otherwise the PoolIndex row is blanked and the
            // pool's Pools rows are deleted.
            HttpRequest incomingHttpRequest = (HttpRequest)userHash["HttpRequest"];
            string sPoolID = incomingHttpRequest["PoolID"];
            string sModuleID = incomingHttpRequest["ModuleID"];
            string sPosition = incomingHttpRequest["Position"];
            string sEventID = incomingHttpRequest["EventID"];
            string sSyllabusID = incomingHttpRequest["SyllabusID"];

            if (sPoolID == null
                || sPoolID.ToString().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Pool Not Deleted",
                    "The pool cannot be deleted because required entries were invalid.",
                    "",
                     "",
                      "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            Syllabus theSyllabus = new Syllabus();
            if (theSyllabus.doesUserHaveRightToEditCurrentSyllabus(
                userHash,
                responseBodyArrayList) == false)
            {
                return;
            }

            string sModuleTitle = "";
            string sQuery = "";
            int Num_Rows = 0;
            string sMessage = "";

            // SyllabusID and EventID must be numeric or absent, because Convert.ToInt32 throws on
            // other text before any query runs.
            int iSyllabusID = Convert.ToInt32(sSyllabusID);
            int iSyllabusEventID = Convert.ToInt32(sEventID);
            // The position returned here is used only to build the Return to the Syllabus link.
            int syllabusPosition = WhatSyllabusPositionIsThisEventID(
                iSyllabusID,
                iSyllabusEventID,
                userHash,
                responseBodyArrayList);

            if (syllabusPosition > 0)
            {
                syllabusPosition--; // convert to zero-based position
            }
            // A second decrement follows the first, each applied only while the value is above 0.
            // So 5 becomes 3, 1 becomes 0, and 0 stays 0; the result never goes below 0.
            if (syllabusPosition > 0)
            {
                syllabusPosition--;
            }

            // determine whether the Pool is currently in use; if so, warn
            ArrayList itemsUsingPool = new ArrayList();
            // One entry is collected per matching Modules row, duplicates included, so a module
            // with several such rows is listed several times.
            sQuery = "select ModuleID from Modules where PoolID = " + SqlNumericLiteral(sPoolID);
            int moduleID = -1;
            // A null reader is treated the same as no matching rows, so the pool is then deleted.
            SqlDataReader reader = SubmitSqlExecuteReader(sQuery, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    moduleID = (int)reader["ModuleID"];
                    itemsUsingPool.Add((int)moduleID);
                }
                reader.Close();
            }

            // The refusal page shows a heading, each module's title, instructions, and links back
            // to the module editor and syllabus, followed by the usual options. The method then
            // returns without changing the database.
            if (itemsUsingPool.Count > 0)
            {
                AppendHtmlHeading(
                    "Pool Is In Use",
                    true,
                    false,
                    2,
                    userHash,
                    responseBodyArrayList);
                BeginHtmlGenericFieldFrame(
                    true,
                    "",
                    7,
                    userHash,
                    responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "You may not delete this pool because it is being used in the following exam(s):",
                    true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                for (int i = 0; i < itemsUsingPool.Count; i++)
                {
                    int i_moduleID = (int)itemsUsingPool[i];
                    // Each listed entry is the title that GetModuleTitle returns for the module id
                    // found in Modules.
                    sModuleTitle = GetModuleTitle(
                        i_moduleID.ToString(),
                        userHash,
                        responseBodyArrayList);
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sModuleTitle,
                        true,
                        responseBodyArrayList);
                }
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "You need to delete the section of the exam that uses this pool or",
                    true,
                    responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "change the pool used in that section before you can delete the pool.",
                    true,
                    responseBodyArrayList);
                // The module link carries the event, module and syllabus ids, each
                // HTML-attribute-encoded and joined by dots after EditModule>. Its label ends with
                // the text from GetUpperCaseTypeOfModule.
                sMessage = "<a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditModule>"
                    + HttpUtility.HtmlAttributeEncode(sEventID)
                    + "." + HttpUtility.HtmlAttributeEncode(sModuleID) 
                    + "." + HttpUtility.HtmlAttributeEncode(sSyllabusID) + "\">Return to the " 
                    + GetUpperCaseTypeOfModule(
                    sModuleID,
                    userHash,
                    responseBodyArrayList)
                    + "</a>"
                    ;
                AppendHtmlBreak(responseBodyArrayList);
                // The syllabus link uses the adjusted syllabusPosition computed above.
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    sMessage
                    + " | <a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditSyllabus:"
                    + syllabusPosition
                    + "\">Return to the Syllabus</a>"
                    ,
                    true,
                    responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(
                    true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(
                        true,
                        userHash,
                        c.bCenteringDueToSidebar,
                        responseBodyArrayList);
                return;
            }

            // The PoolIndex row is kept, with its owner set to 0 and its created time and title
            // emptied. Zero affected rows means there is no such pool, and the method stops before
            // Pools is touched.
            sQuery = "update PoolIndex set OwnerID = 0, TimeCreated = '', Title = '' where PoolID = " + SqlNumericLiteral(sPoolID);
            Num_Rows = SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);

            if (Num_Rows == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Pool Not Deleted",
                    "The pool could not be deleted due to a system problem.",
                    "Please inform your system administrator about this.",
                    "",
                    "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            // The row count of this delete is not tested; a pool with no entries deletes zero
            // rows.
            sQuery = "delete from Pools where PoolID = " + SqlNumericLiteral(sPoolID);
            Num_Rows = SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);

            // The success message reuses the refusal page's link layout, with lowercase link text,
            // and completes the sentence "Now you may".
            sMessage = "<a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditModule>"
                    + HttpUtility.HtmlAttributeEncode(sEventID)
                    + "." + HttpUtility.HtmlAttributeEncode(sModuleID) 
                    + "." + HttpUtility.HtmlAttributeEncode(sSyllabusID) + "\">return to the " 
                    + GetUpperCaseTypeOfModule(
                    sModuleID,
                    userHash,
                    responseBodyArrayList)
                    + "</a>"
                    ;
            AppendHtmlTotalFeedbackMessage(
                    "Pool Deleted",
                    "The pool has been deleted.  Now you may",
                    sMessage 
                    + ", <a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditSyllabus:"
                    + syllabusPosition
                    + "\">return to the syllabus</a>,"
                    ,
                    "or scroll down for other options",
                    "",
                    userHash,
                    responseBodyArrayList);
        }

        // delete the item
        public void deleteItem(
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            // Deletes an item unless a pool entry, or an event of certain types, still refers to
            // it. In that case it blanks the item's ItemIndex row and deletes its Items rows. The
            // return links are built first, and their shape depends on whether the request carried
            // a PoolID.
            int userID = (int)userHash["ID"];
            int userCourse = (int)userHash["Course"];
            bool ownItem = false;
            bool poolItem = false;
            ArrayList sectionArrayList = new ArrayList();
            ArrayList displayOrder = new ArrayList();

            HttpRequest incomingHttpRequest = (HttpRequest)userHash["HttpRequest"];
            string sItemID = incomingHttpRequest["ItemID"];
            string sModuleID = incomingHttpRequest["ModuleID"];
            string sPosition = incomingHttpRequest["SyllabusPosition"];
            string sEventID = incomingHttpRequest["EventID"];
            string sSyllabusID = incomingHttpRequest["SyllabusID"];
            string sPoolID = incomingHttpRequest["PoolID"];
            string sPoolPos = incomingHttpRequest["PoolPosition"];

            if (sItemID == null
                || sItemID.ToString().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Item Not Deleted",
                    "The item cannot be deleted because required entries were invalid.",
                    "",
                     "",
                      "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            Syllabus theSyllabus = new Syllabus();
            if (theSyllabus.doesUserHaveRightToEditCurrentSyllabus(
                userHash,
                responseBodyArrayList) == false)
            {
                return;
            }

            // A blank PoolID selects the item-editor links; any other value, including "0",
            // selects the pool-editor links. Exactly one of the two flags ends up true.
            if (sPoolID == null || sPoolID.Trim().Length == 0)
            {
                ownItem = true;
            }
            else
            {
                poolItem = true;
            }

            string sModuleTitle = "";
            string sQuery = "";
            int Num_Rows = 0;
            string sMessage = "";
            string sMsg1 = "";
            string sMsg1a = "";

            int iSyllabusID = Convert.ToInt32(sSyllabusID);
            int iSyllabusEventID = Convert.ToInt32(sEventID);
            int syllabusPosition = WhatSyllabusPositionIsThisEventID(
                iSyllabusID,
                iSyllabusEventID,
                userHash,
                responseBodyArrayList);

            if (syllabusPosition > 0)
            {
                syllabusPosition--; // convert to zero-based position
            }
            // The same two guarded decrements as in deletePool: 5 becomes 3 and 1 becomes 0.
            if (syllabusPosition > 0)
            {
                syllabusPosition--;
            }

            // sMsg1 holds the links shown under a refusal, separated by bars. sMsg1a holds the
            // same destinations as a comma-ended phrase that completes the success sentence.
            // sMessage is still empty here, so each begins with its first link.
            if (ownItem == true)
            {
                // The item editor link places the SyllabusPosition field, read into sPosition,
                // between the event and syllabus ids.
                sMsg1 = sMessage 
                    + "<a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditItem>"
                    + HttpUtility.HtmlAttributeEncode(sEventID) + "." + HttpUtility.HtmlAttributeEncode(sPosition) + "." + HttpUtility.HtmlAttributeEncode(sSyllabusID) 
                    + "\">Return to the item editor</a>"
                    + " | <a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditSyllabus:"
                    + syllabusPosition
                    + "\">Return to the Syllabus</a>"
                    ;
                sMsg1a = sMsg1a
                    + "return to the <a"
                    + " href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditItem>"
                    + HttpUtility.HtmlAttributeEncode(sEventID) + "." + HttpUtility.HtmlAttributeEncode(sPosition) + "." + HttpUtility.HtmlAttributeEncode(sSyllabusID) 
                    + "\">item editor</a>,"
                    + " return to the <a"
                    + " href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditSyllabus:"
                    + syllabusPosition
                    + "\">syllabus</a>,"
                    ;
            }
            else if (poolItem == true)
            {
                // The pool branch links to the pool editor, the module editor and the syllabus.
                // The pool editor link joins pool position, pool, module, syllabus position, event
                // and syllabus ids with dots.
                sMsg1 = sMessage
                    + "<a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditPoolAtItem"
                    + HttpUtility.HtmlAttributeEncode(sPoolPos) + "." + HttpUtility.HtmlAttributeEncode(sPoolID) + "." + HttpUtility.HtmlAttributeEncode(sModuleID) + "." + HttpUtility.HtmlAttributeEncode(sPosition) + "." + HttpUtility.HtmlAttributeEncode(sEventID)
                    + "." + HttpUtility.HtmlAttributeEncode(sSyllabusID) 
                    + "\">Return to the Pool Editor</a>"
                    + " | <a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditModule>"
                    + HttpUtility.HtmlAttributeEncode(sEventID) + "." + HttpUtility.HtmlAttributeEncode(sModuleID) + "." + HttpUtility.HtmlAttributeEncode(sSyllabusID) 
                    + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList) + "</a>"
                    + " | <a href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditSyllabus:"
                    + syllabusPosition
                    + "\">Return to the Syllabus</a>"
                    ;
                sMsg1a = sMsg1a
                    + "return to the <a"
                    + " href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditPoolAtItem"
                    + HttpUtility.HtmlAttributeEncode(sPoolPos) + "." + HttpUtility.HtmlAttributeEncode(sPoolID) + "." + HttpUtility.HtmlAttributeEncode(sModuleID) + "." + HttpUtility.HtmlAttributeEncode(sPosition) + "." + HttpUtility.HtmlAttributeEncode(sEventID)
                    + "." + HttpUtility.HtmlAttributeEncode(sSyllabusID) 
                    + "\">pool editor</a>,"
                    + " the <a"
                    + " href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditModule>"
                    + HttpUtility.HtmlAttributeEncode(sEventID) + "." + HttpUtility.HtmlAttributeEncode(sModuleID) + "." + HttpUtility.HtmlAttributeEncode(sSyllabusID) 
                    + "\">exam</a>,"
                    + " the <a"
                    + " href=\"http:/"
                    + "/" + c.sMyIPAddress
                    + "/Default.aspx?EditSyllabus:"
                    + syllabusPosition
                    + "\">Syllabus</a>,"
                    ;
            }


            // determine whether the Item is currently in a pool; if so, warn
            ArrayList poolsContainingItem = new ArrayList();
            // The first use check: any Pools row holding this item blocks the delete. Each
            // matching row adds one title, so a pool holding the item twice is listed twice.
            sQuery = "select PoolID from Pools where ItemID = " + SqlNumericLiteral(sItemID);
            int poolID = -1;
            SqlDataReader reader = SubmitSqlExecuteReader(sQuery, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    poolID = (int)reader["PoolID"];
                    poolsContainingItem.Add((int)poolID);
                }
                reader.Close();
            }
            // The refusal lists each pool's title from GetPoolTitle, then shows sMsg1 as the way
            // back, and returns without changing the database.
            if (poolsContainingItem.Count > 0)
            {
                AppendHtmlHeading(
                    "Item Is In Use",
                    true,
                    false,
                    2,
                    userHash,
                    responseBodyArrayList);
                BeginHtmlGenericFieldFrame(
                    true,
                    "",
                    7,
                    userHash,
                    responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "You may not delete this item because it is being used in the following pool(s):",
                    true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                for (int i = 0; i < poolsContainingItem.Count; i++)
                {
                    int i_poolID = (int)poolsContainingItem[i];
                    sModuleTitle = GetPoolTitle(
                        i_poolID.ToString(),
                        userHash,
                        responseBodyArrayList);
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sModuleTitle,
                        true,
                        responseBodyArrayList);
                }
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "You need to remove the item from the pool",
                    true,
                    responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "before you can delete the item.",
                    true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    sMsg1,
                    true,
                    responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(
                    true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(
                        true,
                        userHash,
                        c.bCenteringDueToSidebar,
                        responseBodyArrayList);
                return;
            }

            // determine whether the Item is currently attached to a syllabus event; if so, warn
            ArrayList syllabiContainingItem = new ArrayList();
            // The second use check matches Events rows whose Text column equals the item id as
            // text and whose type lies in 13–18, 23–27 or 30–34 inclusive. The raw ItemID is
            // quoted, with single quotes doubled, rather than passed through SqlNumericLiteral. As
            // a result, spaces around the id take part in this comparison.
            sQuery = "select SyllabusID from Events where Text = '" + sItemID.Replace("'", "''") + "' and ((type >= 23 and type <= 27) or (type >= 30 and type <= 34) or (type >= 13 and type <= 18))";
            int syllabusID = -1;
            reader = SubmitSqlExecuteReader(sQuery, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    syllabusID = (int)reader["SyllabusID"];
                    syllabiContainingItem.Add((int)syllabusID);
                }
                reader.Close();
            }
            // The refusal lists one syllabus title per matching event row, so a syllabus with
            // several such events appears several times.
            if (syllabiContainingItem.Count > 0)
            {
                AppendHtmlHeading(
                    "Item Is In Use",
                    true,
                    false,
                    2,
                    userHash,
                    responseBodyArrayList);
                BeginHtmlGenericFieldFrame(
                    true,
                    "",
                    7,
                    userHash,
                    responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "You may not delete this item because it is being used in the following syllabi:",
                    true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                for (int i = 0; i < syllabiContainingItem.Count; i++)
                {
                    int itemSyllabusID = (int)syllabiContainingItem[i];
                    sModuleTitle = GetSyllabusTitle(
                        itemSyllabusID.ToString(),
                        userHash,
                        responseBodyArrayList);
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sModuleTitle,
                        true,
                        responseBodyArrayList);
                }
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "You need to delete every syllabus event that uses",
                    true,
                    responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "this item before you can delete the item.",
                    true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    sMsg1,
                    true,
                    responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(
                    true,
                    responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(
                        true,
                        userHash,
                        c.bCenteringDueToSidebar,
                        responseBodyArrayList);
                return;
            }

            // The ItemIndex row is kept, with its category, owner, created time and title cleared.
            // Zero affected rows stops here with a system-problem message, and no Items rows are
            // deleted.
            sQuery = "update ItemIndex set Category = 0, OwnerID = 0, TimeCreated = '', Title = '' where ItemID = " + SqlNumericLiteral(sItemID);
            Num_Rows = SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);

            if (Num_Rows == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "Item Not Deleted",
                    "The item could not be deleted due to a system problem.",
                    "Please inform your system administrator about this.",
                    "",
                    "",
                    userHash,
                    responseBodyArrayList);
                return;
            }

            // This delete's row count is not tested, and the success message follows whatever it
            // affected.
            sQuery = "delete from Items where ItemID = " + SqlNumericLiteral(sItemID);
            Num_Rows = SubmitSQLExecuteNonQuery(
                    sQuery,
                    userHash);

            // The success message ends the sentence "Now you may" with the sMsg1a phrase chosen
            // earlier by the request's origin.
            AppendHtmlTotalFeedbackMessage(
                    "Item Deleted",
                    "The item has been deleted.  Now you may",
                    sMsg1a,
                    "or scroll down for other options",
                    "",
                    userHash,
                    responseBodyArrayList);
        }

        
   }
}
