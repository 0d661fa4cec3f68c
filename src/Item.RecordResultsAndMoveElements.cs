/*
 * Records a student's answer to a test item, and lets an editor delete or reorder the elements of
 * a test item or the entries of a pool. recordItemResults checks for an earlier answer and
 * validates the response. It then clears the old ItemResults row and any long-string overflow,
 * inserts the new row, and for syllabus use also writes a Records row. displayMoveElementForm
 * builds a form whose Slot, Block and hidden fields moveElement reads back. moveElement copies the
 * chosen block of elements to the new slot and then removes the originals through
 * deleteElementFromTestItem. deleteElement, moveElement and movePoolItem check the syllabus edit
 * right before changing anything, and finish by calling editItem or editPool.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
namespace Serf
{
    /// <summary>
    /// Provides access to the Item class.
    /// </summary>
    public partial class Item : Serf.Utility
    {
        //=================================================================
        public bool recordItemResults(int iRecordMode, int iPurpose, int intUserID, string sItemID, int iParameter, int iModuleID, int iSection,
                int iPoolID, int iPosition, int intCourseID, int intSyllabusID, string sEventID, int iRetry, int iRound,
               string sResponse, int iItemResult, string sUserComment, long longCurrentDateTime, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The unboxing cast needs userHash to hold an int under "ModulePhase". A missing key
            // gives null, and the cast then throws before anything is read or written.
            int iModulePhase = (int)userHash["ModulePhase"];
            string sFeedbackText = ""; string sDB = ""; int numb = 0;
            JavaDate JavaDateObj = new JavaDate();
            // Every timestamp this method writes, both into ItemResults and into Records, comes
            // from this fresh reading.
            long prevLongCurrentDateTime = JavaDateObj.getTime();
            // A blank or whitespace-only event ID becomes "0". This lets the conversion below and
            // the one used for the long-string key succeed instead of throwing.
            if (sEventID.Trim().CompareTo("") == 0) sEventID = "0";
            int iItemID = System.Convert.ToInt32(sItemID);
            int iEventID = System.Convert.ToInt32(sEventID);

            //The purpose of the following sql select is to get "DateTime" so we can check whether an item has been recorded previously.
            string sDateTime = "";
            SqlDataReader READER;

            //Check a student hasn't already answered it.
            sDB = "Select DateTime from ItemResults where UserID = " + intUserID + " and ModuleID = " + iModuleID +
                    " and EventID = " + iEventID + " and ItemID = " + iItemID +
                    " and Section = " + iSection + " and PoolID = " + iPoolID + " and Position = " + iPosition +
                    " and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID + " and Retry = " + iRetry +
                    " and Round = " + iRound + " and ParameterID = " + iParameter;
            READER = SubmitSqlExecuteReader(sDB, true, userHash);
            if (READER != null)
            {
                // If several rows match, the DateTime of the last row read wins. No matching row
                // leaves sDateTime empty, and both the already-answered test and the UPDATE_RECORD
                // branch depend on that empty value.
                while (READER.Read())
                {
                    sDateTime = (string)READER["DateTime"];
                    if (sDateTime != null) sDateTime = sDateTime.Trim();
                    else sDateTime = "";
                }
                READER.Close();
            }
            
            // Only these four purposes refuse a second answer. Any other purpose,
            // c.DISPLAYforSYLLABUS included, falls through and overwrites the earlier result.
            if( iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND || 
                  iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC )
            {
                // During c.MODULE_PHASE_REVIEW_SECTION an existing answer does not block
                // recording, so a reviewed item can be answered again.
                if( iModulePhase != c.MODULE_PHASE_REVIEW_SECTION && sDateTime.Length > 0 )
                {
                    int iItemType = GetItemType( sItemID, userHash, responseBodyArrayList );
                    // For item type 18 the method still returns true at once but shows no "already
                    // answered" text.
                    if( iItemType != 18 )
                    {
                        AppendHtmlBreak( responseBodyArrayList );
                        if( iPurpose == c.DISPLAYforSTRAND )
                            sFeedbackText = GetTranslatedOrDefaultText( c.TRANS_ItemAnsweredAlreadyStrand, userHash, responseBodyArrayList );
                        else if( iPurpose == c.DISPLAYforSURVEY )
                            sFeedbackText = GetTranslatedOrDefaultText( c.TRANS_ItemAnsweredAlreadySurvey, userHash, responseBodyArrayList );
                        else if( iPurpose == c.DISPLAYforDIAGNOSTIC )
                            sFeedbackText = GetTranslatedOrDefaultText( c.TRANS_ItemAnsweredAlreadyDiagnostic, userHash, responseBodyArrayList );
                        else 
                            sFeedbackText = GetTranslatedOrDefaultText( c.TRANS_ItemAnsweredAlreadyExam, userHash, responseBodyArrayList );
                        // The message text depends on the purpose: strand, survey and diagnostic
                        // each have their own translation key, and the exam text covers the
                        // remaining case.
                        AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sFeedbackText, true, responseBodyArrayList );
                    }
                    // True is returned although nothing was written, so a caller sees the repeat
                    // answer as handled rather than failed.
                    return true;
                }
            }
            
            // The response is encoded before validation. The validator therefore checks the
            // encoded form, and that encoded form is what gets stored.
            sResponse = ConvertCriticalCharsToHtmlHexCodes( sResponse );
            string errors = VerifyHtmlInString( sResponse, userHash, responseBodyArrayList );
            // A non-null result holds the error text. At this point nothing has been deleted yet,
            // so the earlier stored answer stays untouched when false is returned.
            if (errors != null)
            {
                sFeedbackText = GetTranslatedOrDefaultText( c.TRANS_ItemNotRecordedHeading, userHash, responseBodyArrayList );
                AppendHtmlHeading( sFeedbackText, true, false, 2, userHash, responseBodyArrayList );
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                sFeedbackText = GetTranslatedOrDefaultText( c.TRANS_ItemNotRecordedPrelude, userHash, responseBodyArrayList );
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedbackText, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, errors, true, responseBodyArrayList);
                sFeedbackText = GetTranslatedOrDefaultText( c.TRANS_ItemNotRecordedPostlude, userHash, responseBodyArrayList );
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedbackText, true, responseBodyArrayList);
                this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                return false;
            }

            //The purpose of the following sql delete is to prevent a unique constraint violation error which will cause the next sql insert to fail.
            sDB = "delete from ItemResults where UserID = " + intUserID + " and ModuleID = " + iModuleID +
                    " and EventID = " + iEventID + " and ItemID = " + iItemID +
                    " and Section = " + iSection + " and PoolID = " + iPoolID + " and Position = " + iPosition +
                    " and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID +
                    " and Round = " + iRound + " and Retry = " + iRetry;
            // The count is not checked here. Zero deleted rows is normal for a first answer.
            numb = SubmitSQLExecuteNonQuery( sDB, userHash );

            string sRecordDateTime = prevLongCurrentDateTime.ToString();
            // In c.UPDATE_RECORD mode the row keeps the DateTime read by the select above, so
            // editing an answer does not change its recorded time. If no earlier row existed, the
            // value is an empty string.
            if( iRecordMode == c.UPDATE_RECORD ) sRecordDateTime = sDateTime;

            //The purpose of the following calls is to delete any long strings we may have stored previously from this very long response,
            //because they're going to be replaced.
            int l = System.Convert.ToInt32(sItemID);
            // l through t copy the key fields in the order the long-string helpers take them. The
            // same key, with type number 1, is used for the delete below and for the write at the
            // next step.
            int m = iParameter;
            int n = iModuleID;
            int o = iSection;
            int p = iPoolID;
            int q = iPosition;
            int r = iRetry;
            int s = iRound;
            int t = System.Convert.ToInt32( sEventID );
            // Old overflow text is removed even when the new response is short, so a response that
            // shrinks below the limit leaves no stale long string behind.
            DeleteLongStringFromLongStringsTable(c.ITEMRESULTSTRINGS, l, m, intUserID, n, o, p, q, r, s, intCourseID, intSyllabusID, t, 1, "", "", userHash, responseBodyArrayList);

            //Now, if the student's response length is greater than 252 characters, we
            //write it to a long string (because insert statement can't handle it, and because
            //we can't fit it into the datatype that we use to transfer data from the db)
            //and append the place where it's written to, instead.
            if (sResponse.Length > 252)
            {
                // The full response is stored under the same key that was just cleared, so the
                // reference string built below can find it.
                bool bSuccess = PutStringIntoLongStringsTable(
                    sResponse, c.ITEMRESULTSTRINGS, System.Convert.ToInt32(sItemID), iParameter,
                    intUserID, iModuleID, iSection, iPoolID, iPosition, iRetry,
                    iRound, intCourseID, intSyllabusID, System.Convert.ToInt32(sEventID), 1, "", "", 
                    userHash, responseBodyArrayList);

                if (!bSuccess)
                {
                    AppendHtmlTotalFeedbackMessage("Record an Answer", "A problem occurred recording the answer.", "The former long string could not be written to the long string table.",
                        "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                    // By this point the ItemResults row has already been deleted, so returning
                    // false here leaves no ItemResults row for this answer.
                    return false;
                }

                // The stored response becomes a reference whose fields follow the key order. For
                // example, item 5, parameter 0, user 7, module 3, section 1, pool 0, position 2,
                // retry 0, round 1, course 4, syllabus 9 and event 12 give
                // "~~file~~ItemResult5.0.7.3.1.0.2.0.1.4.9.12Type1.txt".
                sResponse = "~~file~~ItemResult" + l + "." + iParameter + "." + intUserID + "." + iModuleID + "." + iSection
                                    + "." + iPoolID + "." + iPosition + "." + iRetry + "." + iRound + "." + intCourseID + "." + intSyllabusID + "." + t + "Type1.txt";
 
            }
            
            
             //iItemResult is the number of points scored on the item
            sDB = "insert into ItemResults values (" + intUserID + ", " + iItemID + ", " + iParameter + ", " + iModuleID + ", " + iSection
                                + ", " + iPoolID + ", " + iPosition + ", " + intCourseID + ", " + intSyllabusID + ", " + iEventID + ", "
                                + iRetry + ", " + iRound +", '" + sResponse.Replace("'", "''") + "', " + iItemResult + ", " + iPurpose + ", '" + sRecordDateTime + "', '"
                                + ("" + sUserComment).Replace("'", "''") + "')";
            // With no column list, the values must follow the ItemResults column order exactly.
            // Single quotes are doubled in both text values, and "" + sUserComment turns a null
            // comment into an empty string.
            numb = SubmitSQLExecuteNonQuery( sDB, userHash );

            // Zero affected rows means the insert failed. A failure frame is shown and false is
            // returned, and the row deleted earlier is not restored.
            if( numb == 0 )
            {
                AppendHtmlHeading( "Results Not Recorded", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The sql command to record the results in the " + "ItemResults" + " table failed.", 
                    true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.",
                    true, responseBodyArrayList);
                this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                return false;
            }
            // Only the syllabus purpose copies the result into the Records table as well.
            if( iPurpose == c.DISPLAYforSYLLABUS )
            {
                // The score is turned into text because it goes into a quoted column of the
                // Records insert.
                string sItemResult = (string) ("" + iItemResult );

                //Need to delete any Records table entry previously inserted for this recordEntry
                //for a student test item.  It may change the recordEntryDateTime and the recordEntryResult.
                sDB = "delete from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " +
                        intSyllabusID + " and EventID = " + iEventID;
                // The delete is keyed only on user, course, syllabus and event. Together with the
                // insert, this keeps one Records row per event for the user, however many item
                // rows exist.
                numb = SubmitSQLExecuteNonQuery( sDB, userHash );

                 // The response written here is the possibly rewritten one, so a long answer is
                 // stored in Records as its ~~file~~ reference, not its full text.
                 sDB = "insert into Records values (" + intCourseID + ", " + intUserID + ", "
                                    + intSyllabusID + ", " + iEventID.ToString() + ", '" + prevLongCurrentDateTime.ToString()
                                    + "', '" + sItemResult + "', null, 1, 3, 0, '" + sResponse.Replace("'", "''") + "', '')";
                numb = SubmitSQLExecuteNonQuery( sDB, userHash );
                // A failed Records insert returns false even though the ItemResults row above was
                // already written.
                if( numb == 0 )
                {
                    AppendHtmlHeading( "Results Not Recorded", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The sql command to record the results in the " + "Records" + " table failed.",
                        true, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.",
                        true, responseBodyArrayList);
                    this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    return false;
                }
            }
            // True here means the ItemResults row was written and, for syllabus use, the Records
            // row as well.
            return true;
        }

        //================================================================
        public void deleteElement( Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The command must hold a 13-character prefix followed by eight dot-terminated fields:
            // ItemID, Position, EventID, SyllabusID, PoolID, PoolPosition, ModuleID and
            // SyllabusPosition.
            string sCommand = (string)userHash["Command"];

            // Each IndexOf starts just past the previous dot, so the fields are read strictly left
            // to right. A missing dot gives -1, and the following Substring then throws. For
            // example, a prefix followed by "42.3.7.2.0.0.5.1." yields ItemID 42 and Position 3.
            int xLoc = sCommand.IndexOf(".");
            string sItemID = "" + sCommand.Substring(13, xLoc - 13 );
            int yLoc = sCommand.IndexOf(".", xLoc + 1);
            string sPosition = "" + sCommand.Substring(xLoc + 1, yLoc - (xLoc + 1));
            int zLoc = sCommand.IndexOf(".", yLoc + 1);
            string sEventID = "" + sCommand.Substring(yLoc + 1, zLoc - (yLoc + 1));
            int aLoc = sCommand.IndexOf(".", zLoc + 1);
            string sSyllabusID = "" + sCommand.Substring(zLoc + 1, aLoc - (zLoc + 1));
            int bLoc = sCommand.IndexOf(".", aLoc + 1);
            string sPoolID = "" + sCommand.Substring(aLoc + 1, bLoc - (aLoc + 1));
            int cLoc = sCommand.IndexOf(".", bLoc + 1);
            string sPoolPosition = "" + sCommand.Substring(bLoc + 1, cLoc - (bLoc + 1));
            int dLoc = sCommand.IndexOf(".", cLoc + 1);
            string sModuleID = "" + sCommand.Substring(cLoc + 1, dLoc - (cLoc + 1));
            int eLoc = sCommand.IndexOf(".", dLoc + 1);
            string sSyllabusPosition = "" + sCommand.Substring(dLoc + 1, eLoc - (dLoc + 1));

            // The counter is incremented on every call, including calls that the rights check
            // below then rejects.
            c.iUniqueUrlCreatorDeleteElement ++ ;

            //Make sure user has the right to delete an element.
            Syllabus sylObject = new Syllabus();
            bool bRight = sylObject.doesUserHaveRightToEditCurrentSyllabus( userHash, responseBodyArrayList );
            // Without the edit right the method returns having written nothing of its own to the
            // response.
            if( bRight == false ) return;

            // The element is removed and the remaining positions renumbered before the editor is
            // shown again, so the redisplay reflects the new order.
            this.deleteElementFromTestItem( sItemID, sPosition, sEventID, sSyllabusID, sPoolID, sPoolPosition, sModuleID, 
                sSyllabusPosition, userHash, responseBodyArrayList );
            this.editItem( sEventID, sItemID, sPosition, sSyllabusID, sPoolID, sPoolPosition, sModuleID, 
                sSyllabusPosition, userHash, responseBodyArrayList );
            return;
        }
        
        //================================================================
        public void deleteElementFromTestItem( string sItemID, string sPosition, string sEventID, string sReturnToSyllabusID, 
                                                        string sPoolID, string sPoolPosition, string sModuleID, string sSyllabusPosition, 
                                                        Hashtable userHash, ArrayList responseBodyArrayList )
        {
            bool exists = false;
            string stringText = "";
            string stringFeedback = "";
            string stringWrongback = "";
            // Both key values go in as quoted strings with single quotes doubled. The three text
            // columns are read first so their long-string overflow can be found after the row is
            // gone.
            string sDB = "Select Text, Feedback, Wrongback from Items where ItemID = '" + ("" + sItemID).Replace("'", "''") +
                "' and Position = '" + ("" + sPosition).Replace("'", "''") + "'";

            SqlDataReader READER = null;
            READER = SubmitSqlExecuteReader( sDB, true, userHash );
            if (READER != null)
            {
                // Only the first matching row is read. The reader is closed whether or not a row
                // was found.
                if (READER.Read())
                {
                    exists = true;

                    stringText = (string)READER["Text"];
                    if (stringText != null) stringText = stringText.Trim();
                    else stringText = "";

                    stringFeedback = (string)READER["Feedback"];
                    if (stringFeedback != null) stringFeedback = stringFeedback.Trim();
                    else stringFeedback = "";

                    stringWrongback = (string)READER["Wrongback"];
                    if (stringWrongback != null) stringWrongback = stringWrongback.Trim();
                    else stringWrongback = "";
                }
                READER.Close();
            }             

            // When no row was found, all deletion is skipped, but the renumbering calls below
            // still run.
            if( exists == true )
            {
                sDB = "delete from Items where ItemID = '" + ("" + sItemID).Replace("'", "''") +
                    "' and Position = '" + ("" + sPosition).Replace("'", "''") + "'";
                SubmitSQLExecuteNonQuery( sDB, userHash );

                // These conversions run after the row has already been deleted, so a non-numeric
                // ID or position throws at this point with the row already removed.
                int iPosition = System.Convert.ToInt32(sPosition);
                int iItemID = System.Convert.ToInt32(sItemID);
                // Each text column that holds a ~~file~~ reference has its long string removed
                // under its own type number: 1 for Text, 2 for Feedback and 3 for Wrongback. This
                // is done element by element so that no long string is left behind without a row
                // pointing to it.
                if (stringText.StartsWith("~~file~~"))
                {
                    // note: one thing, if you don't do it this way, and you delete multiple elements
                    //not in order, then there will be dangling long strings remaining that aren't
                    //accessible from the table.
                    DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, iItemID, iPosition, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", 
                        userHash, responseBodyArrayList);
                }
                if (stringFeedback.StartsWith("~~file~~"))
                {
                    DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, iItemID, iPosition, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", 
                        userHash, responseBodyArrayList);
                }
                if (stringWrongback.StartsWith("~~file~~"))
                {
                    DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, iItemID, iPosition, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", 
                        userHash, responseBodyArrayList);
                }
            }
            // Positions are renumbered after every call, which moveElement relies on when it
            // deletes at the same position several times in a row.
            renumberPositionsForTestItem(sItemID, userHash, responseBodyArrayList);
            // The -1 is passed through to renumberPositionValuesOfDiagnosticElements together with
            // the removed position.
            renumberPositionValuesOfDiagnosticElements(sItemID, sPosition, -1, userHash, responseBodyArrayList);
            return;
        }

        //============================================================+
        public void movePoolItem( Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The HttpRequest indexer looks up each name across the query string, form, cookies
            // and server variables, so these values can come from the posted move form.
            HttpRequest purseOfStrings = (HttpRequest)(userHash["HttpRequest"]);
            string toLoc = (purseOfStrings["Slot"]);
            string fromLoc = (purseOfStrings["Block"]);
            string sItemID = (purseOfStrings["ItemID"]);
            string sPosition = (purseOfStrings["Position"]);
            string sEventID = (purseOfStrings["EventID"]);
            string sSyllabusID = (purseOfStrings["SyllabusID"]);
            string sPoolID = (purseOfStrings["PoolID"]);
            string sPoolPosition = (purseOfStrings["PoolPosition"]);
            string sModuleID = (purseOfStrings["ModuleID"]);
            string sSyllabusPosition = (purseOfStrings["SyllabusPosition"]);

            // Only the item ID, position, Slot and Block are required. The pool, module, event and
            // syllabus values may be null and are passed on as they are.
            if ((sItemID == null) || (sItemID.ToString().CompareTo("") == 0 ) ||
                  (sPosition == null) || (sPosition.ToString().CompareTo("") == 0 ) ||
                  (toLoc == null) || (toLoc.ToString().CompareTo("") == 0 ) ||
                  (fromLoc == null) || (fromLoc.ToString().CompareTo("") == 0 ))
                  {
                    AppendHtmlTotalFeedbackMessage("Element Not Moved", "The element was not moved because needed info was missing.",
                                             "", "", "", userHash, responseBodyArrayList);
                    return;
                }

            //Make sure user has the right to delete an element.
            Syllabus sylObject = new Syllabus();
            bool bRight = sylObject.doesUserHaveRightToEditCurrentSyllabus( userHash, responseBodyArrayList );
            if( bRight == false ) return;

            // The comparison is done on the raw strings, so "3" and "03" count as different and
            // would go on to a real move.
            if (toLoc.CompareTo(sPosition) == 0)
            {
                //Don't do any work, because the pool element was supposed
                //to be moved to its own location.
                editPool(sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, sEventID, sSyllabusID, userHash, responseBodyArrayList);
                return;
            }

            int iPosition = System.Convert.ToInt32(sPosition);
            int iFromLoc = System.Convert.ToInt32(fromLoc);
            int iToLoc = System.Convert.ToInt32(toLoc);

            //The following arrayLists let us store items while we are moving items around.
            ArrayList tempElementPosition_AL = new ArrayList();
            ArrayList tempElementParameter_AL = new ArrayList();
            ArrayList tempElementSecond_AL = new ArrayList();
            ArrayList tempElementThird_AL = new ArrayList();
            // The four parallel lists are indexed from zero, so position p is read at index p - 1,
            // as the index k below shows.
            collectPoolEntriesIntoArrayLists(sPoolID, tempElementPosition_AL, tempElementParameter_AL, tempElementSecond_AL, tempElementThird_AL, userHash, responseBodyArrayList);

            int tempPosition = -1; int temParameter = -1; int temSecond = -1; int temThird = -1;
            int x = 0;
            // The block runs from iPosition to iFromLoc inclusive. If Block is less than Position,
            // neither loop runs and x stays 0, so only editPool is called.
            for (x = 0; x <= (iFromLoc - iPosition); x++)
            {
                int k = iPosition - 1 + x;
                tempPosition = (int)tempElementPosition_AL[k];
                temParameter = (int)tempElementParameter_AL[k];
                temSecond = (int)tempElementSecond_AL[k];
                temThird = (int)tempElementThird_AL[k];

                string tempSPosition = "" + temParameter;
                string tempSThird = "" + temThird;
                // Pool copies are inserted starting at iToLoc - 1. For example, Slot 4 places the
                // first copy at 3 and the second at 4.
                sPosition = "" + (iToLoc + x - 1);

                int first = 0; int second = 0;
                int j = temSecond;
                // The loop splits temSecond into a quotient and remainder of 60. For example, 125
                // gives first 2 and second 5, which are passed to insertItemIntoPool as separate
                // strings.
                for (; j >= 60; j -= 60) first++;
                second = j;

                string tempFirst = "" + first;
                string tempSecond = "" + second;

                // The value read from the first list is what becomes the item ID passed to
                // insertItemIntoPool.
                sItemID = "" + tempPosition;
                insertItemIntoPool(sItemID, tempSPosition, tempFirst, tempSecond, tempSThird, sPosition, sPoolID, sModuleID,
                                    sSyllabusPosition, sEventID, sSyllabusID, userHash, responseBodyArrayList);
            }
            // The same position is deleted once for each element in the block. When the target
            // lies before the block, the position used is iPosition + x, where x now equals the
            // block size after the first loop.
            for (int i = 0; i <= (iFromLoc - iPosition); i++)
            {
                if (iPosition < iToLoc)
                    sPosition = "" + iPosition;
                else
                    sPosition = "" + (iPosition + x);

                deleteItemFromPool(sPoolID, sPosition, sModuleID, sSyllabusPosition, sEventID, sSyllabusID, userHash, responseBodyArrayList);
            }
            
            // The pool is shown again at iToLoc - 1, where the first moved entry was inserted.
            sPosition = "" + (iToLoc - 1);
            editPool(sPoolID, sPosition, sModuleID, sSyllabusPosition, sEventID, sSyllabusID, userHash, responseBodyArrayList);
            return;
        }

        //=================================================================
        public void moveElement( Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest purseOfStrings = (HttpRequest)(userHash["HttpRequest"]);
            // Slot is the position to move in front of, and Block is the position of the last
            // element to move; both come from displayMoveElementForm's dropdowns.
            string toLoc = (purseOfStrings["Slot"]);
            string fromLoc = (purseOfStrings["Block"]);
            string sItemID = (purseOfStrings["ItemID"]);
            string sPosition = (purseOfStrings["Position"]);
            string sEventID = (purseOfStrings["EventID"]);
            string sSyllabusID = (purseOfStrings["SyllabusID"]);
            string sPoolID = (purseOfStrings["PoolID"]);
            string sPoolPosition = (purseOfStrings["PoolPosition"]);
            string sModuleID = (purseOfStrings["ModuleID"]);
            string sSyllabusPosition = (purseOfStrings["SyllabusPosition"]);

            if ((sItemID == null) || (sItemID.ToString().CompareTo("") == 0 ) ||
                  (sPosition == null) || (sPosition.ToString().CompareTo("") == 0 ) ||
                  (toLoc == null) || (toLoc.ToString().CompareTo("") == 0 ) ||
                  (fromLoc == null) || (fromLoc.ToString().CompareTo("") == 0 ))
                  {
                    AppendHtmlTotalFeedbackMessage("Element Not Moved", "The element was not moved because needed info was missing.",
                                             "", "", "", userHash, responseBodyArrayList);
                    return;
                }

            //Make sure user has the right to delete an element.
            Syllabus sylObject = new Syllabus();
            bool bRight = sylObject.doesUserHaveRightToEditCurrentSyllabus( userHash, responseBodyArrayList );
            if( bRight == false ) return;

            if (toLoc.CompareTo(sPosition) == 0)
            {
                //Don't do any work, because the element was supposed
                //to be moved to its own location.
                editItem(sEventID, sItemID, sPosition, sSyllabusID, sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
                return;
            }

            // dave, fourth and fifth carry an element's text, feedback and wrongback while it is
            // copied.
            string dave = "";
            string fourth = "";
            string fifth = "";

            int iPosition = System.Convert.ToInt32(sPosition);
            int iFromLoc = System.Convert.ToInt32(fromLoc);
            int iToLoc = System.Convert.ToInt32(toLoc);
            int iItemID = System.Convert.ToInt32(sItemID);

            //The following arrayLists store items while we are moving items around.
            ArrayList tempElementParameter_AL = new ArrayList();
            ArrayList tempElementText_AL = new ArrayList();
            ArrayList tempElementPosition_AL = new ArrayList();
            ArrayList tempElementPoolPosition_AL = new ArrayList();
            ArrayList tempElementFeedback_AL = new ArrayList();
            ArrayList tempElementWrongback_AL = new ArrayList();
            collectItemEntriesIntoArrayLists(sItemID, tempElementParameter_AL, tempElementText_AL, tempElementPosition_AL, 
                tempElementPoolPosition_AL, tempElementFeedback_AL, tempElementWrongback_AL, userHash, responseBodyArrayList);

            int tempPosition = -1; int tempParameter = -1; int tempPoolPosition = -1;
            dave = ""; fourth = ""; fifth = "";
            int x = 0;
            // The block size is iFromLoc - iPosition + 1. After the loop, x equals that size,
            // which the delete loop uses.
            for (x = 0; x <= (iFromLoc - iPosition); x++)
            {
                int k = iPosition - 1 + x;
                tempParameter = (int)tempElementParameter_AL[k];
                string tempSParameter = "" + tempParameter;

                dave = (string)tempElementText_AL[k];
                tempPosition = (int)tempElementPosition_AL[k];
                sPosition = "" + tempPosition;
                tempPoolPosition = (int)tempElementPoolPosition_AL[k];
                string tempSPoolPosition = "" + tempPoolPosition;
                fourth = (string)tempElementFeedback_AL[k];
                fifth = (string)tempElementWrongback_AL[k];

                // Long-string references are expanded to their full text before copying, so the
                // new element gets a real copy. Substring(8) drops the eight-character "~~file~~"
                // marker.
                if (dave.StartsWith("~~file~~"))
                    dave = GetSegmentsFromLongStringIntoString(dave.Substring(8), false, userHash, responseBodyArrayList);
                if (fourth.StartsWith("~~file~~"))
                    fourth = GetSegmentsFromLongStringIntoString(fourth.Substring(8), false, userHash, responseBodyArrayList);
                if (fifth.StartsWith("~~file~~"))
                    fifth = GetSegmentsFromLongStringIntoString(fifth.Substring(8), false, userHash, responseBodyArrayList);

                // The copies are inserted at iToLoc, iToLoc + 1 and so on. For example, moving
                // block 5..6 to slot 2 inserts at 2 and 3.
                sPosition = "" + (iToLoc + x);
                doHeartOfInsertSpecificElement(dave, tempSPoolPosition, fourth, fifth, tempSParameter, false, sItemID, sPosition, sEventID,
                        sSyllabusID, sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
            }
            // When the target lies after the block, the originals still sit at iPosition. For
            // example, block 2..3 moved to slot 6 deletes at 2 twice. Otherwise iPosition + x is
            // used: block 5..6 moved to slot 2 deletes at 7 twice. Repeating one position works
            // because deleteElementFromTestItem renumbers after each removal.
            for (int i = 0; i <= (iFromLoc - iPosition); i++)
            {
                if (iPosition < iToLoc)
                    sPosition = "" + iPosition;
                else
                    sPosition = "" + (iPosition + x);

                deleteElementFromTestItem(sItemID, sPosition, sEventID, sSyllabusID, sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
            }
            
            // sPosition now holds the last delete position, and editItem receives it.
            editItem( sEventID, sItemID, sPosition, sSyllabusID, sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList );
            return;
        }

        //==========================
        public void displayMoveElementForm( Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The command must hold an 11-character prefix, then seven dot-terminated fields, with
            // SyllabusPosition running to the end of the string.
            string sCommand = (string)userHash["Command"];

            int xLoc = sCommand.IndexOf(".");
            string sItemID = "" + sCommand.Substring(11, xLoc - 11);
            int yLoc = sCommand.IndexOf(".", xLoc + 1);
            string sPosition = "" + sCommand.Substring(xLoc + 1, yLoc - (xLoc + 1));
            int zLoc = sCommand.IndexOf(".", yLoc + 1);
            string sEventID = "" + sCommand.Substring(yLoc + 1, zLoc - (yLoc + 1));
            int aLoc = sCommand.IndexOf(".", zLoc + 1);
            string sSyllabusID = "" + sCommand.Substring(zLoc + 1, aLoc - (zLoc + 1));
            int bLoc = sCommand.IndexOf(".", aLoc + 1);
            string sPoolID = "" + sCommand.Substring(aLoc + 1, bLoc - (aLoc + 1));
            int cLoc = sCommand.IndexOf(".", bLoc + 1);
            string sPoolPosition = "" + sCommand.Substring(bLoc + 1, cLoc - (bLoc + 1));
            int eLoc = sCommand.IndexOf(".", cLoc + 1);
            string sModuleID = "" + sCommand.Substring(cLoc + 1, eLoc - (cLoc + 1));
            string sSyllabusPosition = "" + sCommand.Substring(eLoc + 1);

            string inputMessage = ""; 
          
            ArrayList elementParameter_AL = new ArrayList();
            ArrayList elementText_AL = new ArrayList();
            ArrayList elementPosition_AL = new ArrayList();
            ArrayList elementPoolPosition_AL = new ArrayList();
            ArrayList elementFeedback_AL = new ArrayList();
            ArrayList elementWrongback_AL = new ArrayList();
            collectItemEntriesIntoArrayLists(sItemID, elementParameter_AL, elementText_AL, elementPosition_AL, 
                elementPoolPosition_AL, elementFeedback_AL, elementWrongback_AL, userHash, responseBodyArrayList);

            int iPosition = System.Convert.ToInt32(sPosition);
            // A position beyond the number of elements skips the form and shows the item editor
            // with an empty position instead.
            if (iPosition > elementParameter_AL.Count)
            {
                editItem(sEventID, sItemID, "", sSyllabusID, sPoolID, sPoolPosition, sModuleID,
                        sSyllabusPosition, userHash, responseBodyArrayList);
                return;
            }

            int parameter = -1; string stub = "";
            // The form posts to the moveElement command. Its Slot, Block and hidden fields are the
            // values moveElement reads from the request.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?moveElement#bookmark", responseBodyArrayList);
            AppendHtmlHeading( "Move Test Item Element", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            inputMessage = "You have asked to move element " + sPosition + ",";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, inputMessage, true, responseBodyArrayList);

            parameter = (int)elementParameter_AL[iPosition - 1];
            inputMessage = "which is the " + getNameOfTestItemParameter( parameter, userHash, responseBodyArrayList ).ToLower() + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, inputMessage, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu and choose the element that you want to move this one in front of.", 
                true, responseBodyArrayList);
            // Each Slot option's value is an element position, and the chosen one becomes toLoc in
            // moveElement.
            BeginHtmlDropdownMenu( "Slot", 1, responseBodyArrayList);

            string dropdownValue, dropdownMessage; int tempPoolPosition;
            for (int i = 0; i < elementParameter_AL.Count; i++)
            {
                dropdownValue = "" + (int)elementPosition_AL[i];
                dropdownMessage = "" + (int)elementPosition_AL[i];
                parameter = (int)elementParameter_AL[i];
                tempPoolPosition = (int)elementPoolPosition_AL[i];

                dropdownMessage = dropdownMessage + ": " + getNameOfTestItemParameter( parameter, userHash, responseBodyArrayList );
                inputMessage = (string)elementText_AL[i];
                stub = (string)elementFeedback_AL[i];
                dropdownMessage = dropdownMessage + getStubOfTestItemParameter(parameter, inputMessage, tempPoolPosition, stub, userHash, responseBodyArrayList);
                AppendHtmlDropdownMenu( dropdownValue, dropdownMessage, false, responseBodyArrayList );
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to move a block of consecutive elements along with this one,", 
                true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to tell Serf how many elements to move.", 
                true, responseBodyArrayList);
            int iPosition2 = System.Convert.ToInt32(sPosition);
            BeginHtmlDropdownMenu( "Block", 1, responseBodyArrayList);
            // The Block list starts at the selected element, and each option's value is the
            // position of the block's last element. The label count i - iPosition2 + 2 is 1 for
            // the selected element itself: for position 3, index 2 gives "Move 1".
            for (int i = 0 + iPosition2 - 1; i < elementParameter_AL.Count; i++)
            {
                dropdownValue = "" + (int)elementPosition_AL[i];
                dropdownMessage = "Move " + (i - iPosition2 + 2) + " including item " + (int)elementPosition_AL[i];
                parameter = (int)elementParameter_AL[i];
                tempPoolPosition = (int)elementPoolPosition_AL[i];

                dropdownMessage = dropdownMessage + ": " + getNameOfTestItemParameter( parameter, userHash, responseBodyArrayList );
                inputMessage = (string)elementText_AL[i];
                stub = (string)elementFeedback_AL[i];
                dropdownMessage = dropdownMessage + getStubOfTestItemParameter(parameter, inputMessage, tempPoolPosition, stub, userHash, responseBodyArrayList);
                AppendHtmlDropdownMenu( dropdownValue, dropdownMessage, false, responseBodyArrayList );
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Move button when you're ready to make the move.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Move", false, responseBodyArrayList);

            // The hidden fields carry the keys back so that moveElement can rebuild the same
            // context after the post.
            AppendHtmlField(null, 3, "ItemID", sItemID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "Position", sPosition, 0, 0, false, responseBodyArrayList);

            AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolID", sPoolID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolPosition", sPoolPosition, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusPosition", sSyllabusPosition, 0, 0, false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            // The user-type options are appended after the form has been closed.
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            return;
        }
        
    }
}
