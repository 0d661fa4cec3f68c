/*
 * Lets a user copy a contiguous run of syllabus events and paste it at the end of a syllabus. It
 * also collects a syllabus's events by category into caller-supplied lists, and writes a two-cell
 * icon-and-text table row. copyEvent turns two event IDs from the request into a start and stop
 * position and passes them to RecordCopyAndPasteSettingsFromUserHash. pasteEvent reads that range
 * back from the CopyPaste table by user ID, re-reads the source syllabus in Position order and
 * appends each selected event to the current syllabus. Both copy and paste finish by redrawing the
 * editor through editSyllabus, and both carry request state in the shared userHash.
 * fillEventArrayListsByCategory reads parallel per-field lists from the ASP.NET cache, loading
 * them first when absent. It walks them once, in groups, appending each matching event to eleven
 * index-aligned output lists.
 */
using System;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Collections;

namespace Serf
{
    public partial class Syllabus : Utility
    {
//====================================================================

public void copyEvent(
            Hashtable userHash,
            ArrayList responseBodyArrayList)
{
    // Unboxing throws if userHash has no "Syllabus" entry or holds something other than a boxed
    // int, so callers must have set it before this point.
    int iSyllabusID = (int)userHash["Syllabus"];
    HttpRequest request = (HttpRequest)userHash["HttpRequest"];
    // The two request values bound the range: EventID supplies the start position and Block
    // supplies the stop position, both resolved further down.
    string sBlock = request["Block"];
    string sEventID = request["EventID"];

    // Both IDs must be present and non-empty. Otherwise the method reports a problem and returns
    // before any position is looked up or any copy setting is recorded.
    if ((sBlock == null) ||
        (sBlock.Length == 0) ||
        (sEventID == null) ||
        (sEventID.Length == 0))
    {
        // Nothing has been written at this point, which is why the message can say the syllabus
        // was not modified.
        AppendHtmlTotalFeedbackMessage(
            "Copy an Event",
            "A problem occurred on the Copy an Event page.  The syllabus was not modified.",
            "You should tell your Serf system staff about this problem.",
            "",
            "",
            userHash,
            responseBodyArrayList);
        // Returning here skips the rights check, the recording of settings and the editor redraw.
        return;
    }

        // Make sure the user has the right to modify this syllabus...

    if (doesUserHaveRightToEditCurrentSyllabus(
                userHash,
                responseBodyArrayList) == false)
    {
        // When the rights check fails, nothing is stored in userHash and no copy settings are
        // recorded.
        return;
    }
    else
    {
        int iBeginningPosition = 0;
        int iEndingPosition = 0;

        // Convert.ToInt32 throws FormatException on a non-numeric EventID, and nothing in this
        // method catches it.
        int iEventID = Convert.ToInt32(sEventID);

        // Resolves the first event of the range to its position within this syllabus.
        iBeginningPosition =
            WhatSyllabusPositionIsThisEventID(
                iSyllabusID,
                iEventID,
                userHash,
                responseBodyArrayList);

        // Block is resolved the same way to give the last position. For example, if EventID sits
        // at position 3 and Block at position 5, the stored range is 3..5, and pasteEvent later
        // copies 5 - 3 + 1 = 3 events. If Block comes before EventID, the stop position is lower
        // than the start and pasteEvent copies nothing.
        iEndingPosition =
            Convert.ToInt32(
                WhatSyllabusPositionIsThisEventID(
                    iSyllabusID,
                    Convert.ToInt32(sBlock),
                    userHash,
                    responseBodyArrayList));

        // Each key is removed before it is added because Hashtable.Add throws ArgumentException on
        // an existing key, while Remove on an absent key does nothing. A repeated copy in the same
        // userHash therefore overwrites the earlier range.
        userHash.Remove("EventCopySyllabusID");
        userHash.Add("EventCopySyllabusID", iSyllabusID);
        userHash.Remove("EventCopyStartPosition");
        userHash.Add("EventCopyStartPosition", iBeginningPosition);
        userHash.Remove("EventCopyStopPosition");
        userHash.Add("EventCopyStopPosition", iEndingPosition);

        // pasteEvent reads the range from the CopyPaste table, keyed by UserID and under these
        // same three column names, not from userHash. A paste in a later request therefore depends
        // on what this call records.
        RecordCopyAndPasteSettingsFromUserHash(
            userHash,
            responseBodyArrayList);

        //--------------------------------------------------------

        AppendHtmlHeading(
            "Copy Succeeded",
            true, false,
            2,
            userHash,
            responseBodyArrayList);

        //--------------------------------------------------------

        BeginHtmlGenericFieldFrame(
            true,
            "",
            7,
            userHash,
            responseBodyArrayList);

        //--------------------------------------------------------

        // Inform the user that they have successfully copied the events

        string sMessage =
            "The events you copied are in your Serf paste buffer.";
        // Each sentence of the instructions is appended as its own text piece, so they appear in
        // order inside the field frame opened above.
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
            sMessage, true, responseBodyArrayList);

        sMessage =
            "To paste them into a syllabus, click the Paste option";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            sMessage, true, responseBodyArrayList); 

        sMessage =
            "at the spot in the syllabus below where you want them pasted.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            sMessage, true, responseBodyArrayList);

        sMessage =
            "If you have more than one Serf syllabus that you're working on,";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            sMessage, true, responseBodyArrayList);

        sMessage =
            "you can also switch to another course and paste them there.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            sMessage, true, responseBodyArrayList);

        //--------------------------------------------------------

        ConcludeHtmlGenericFieldFrame(
            true,
            responseBodyArrayList);

        // Redraws the syllabus editor positioned at the first copied event, so the page shows the
        // syllabus below the confirmation frame.
        editSyllabus(
                iEventID,
                userHash,
                responseBodyArrayList);
    }
}    

//====================================================================

//====================================================================

public void pasteEvent(
            Hashtable userHash,
            ArrayList responseBodyArrayList)
{
    // The user ID is the only key used to find this user's copy record in the CopyPaste table.
    int iUserID = (int)userHash["ID"];
    string sCommand = (string)userHash["Command"];
    int iSyllabusID = (int)userHash["Syllabus"];

    // A syllabus ID of 0 means no syllabus is connected. The method reports that and stops before
    // reading the command or any copy record.
    if (iSyllabusID == 0)
    {
        DisplaySyllabusNotConnectedError(
            userHash,
            responseBodyArrayList);
        // Returning here also avoids Command.Substring(10) further down, which throws
        // ArgumentOutOfRangeException when Command is shorter than ten characters.
        return;
    }
    //--------------------------------------------------------

    string sParameter = sCommand.Substring(10); // after 'pasteEvent'

    //--------------------------------------------------------

    bool bIsEveryoneUserCurrent = false;

        // Make sure the user has the right to modify this syllabus...

    if (doesUserHaveRightToEditCurrentSyllabus(
                userHash,
                responseBodyArrayList) == false)
    {
        // Without edit rights nothing is read from or inserted into the database.
        return;
    }

    else
    {
        // These stay empty strings unless a CopyPaste row is read, and the emptiness test below
        // relies on that to detect a missing copy record.
        string sCopyPasteSyllabusID = "";
        string sCopyStartPosition = "";
        string sCopyStopPosition = "";

        // Grab the data from the database...

        string sSql =
            "Select" +
            " *" +
            " from CopyPaste" +
            " where" +
            " UserID = " + iUserID;

        // The user ID is an int concatenated into the SQL text, so the query contains only digits
        // for that value.
        SqlDataReader iDataReader =
            SubmitSqlExecuteReader(sSql, 
                true,
                userHash);
        // A null reader ends the paste without output from this method and without touching the
        // syllabus.
        if (iDataReader == null)
        {
            return;
        }
        // If several rows exist for the user, each pass overwrites the three strings, so the last
        // row returned wins. With no rows the strings stay empty.
        while (iDataReader.Read())
        {
            // The int casts throw InvalidCastException if a column holds DBNull or a non-int
            // value. Concatenating with "" turns each number into its decimal text.
            sCopyPasteSyllabusID = ""
                    + (int)iDataReader["EventCopySyllabusID"];
            sCopyStartPosition = ""
                    + (int)iDataReader["EventCopyStartPosition"];
            sCopyStopPosition = ""
                    + (int)iDataReader["EventCopyStopPosition"];

        } // end while

        // The reader is closed before the second query opens another reader through the same
        // helper.
        iDataReader.Close();

        //=================

        if ((sCopyPasteSyllabusID.Length == 0) ||
            (sCopyStartPosition.Length == 0) ||
            (sCopyStopPosition.Length == 0))
        {
            // Shown when no copy record exists for this user, for example when Copy was never
            // used. The syllabus is not changed.
            AppendHtmlTotalFeedbackMessage(
                "Copy Problem",
                "The copy/paste buffer does not contain the info needed to complete your paste.",
                "Try clicking your browser's Back button, and click the Copy option again.",
                "If this problem happens again, please tell your system administrator.",
                "This is not your fault.",
                userHash,
                responseBodyArrayList);
            return;
        }

        // Converts the stored text back to numbers. For a stored range of "3" and "5",
        // iStartPosition is 3 and iEndPosition is 5.
        int iStartPosition = Convert.ToInt32(sCopyStartPosition);
        int iEndPosition = Convert.ToInt32(sCopyStopPosition);
        // Inclusive count: 5 - 3 + 1 = 3 events. If the stop position is below the start, the
        // count is zero or negative, the copy window below never opens, and nothing is inserted.
        int iCopyCount = (iEndPosition - iStartPosition) + 1;

        //==================

        int iSyllabusPosition = 0;
        string sType = "";
        string sHeading = "";
        string sTracking = "";
        string sWeight = "";
        string sDeadline = "";
        string sColumns = "";
        string sFormatting = "";
        string sGallery = "";
        string sText = "";

        // Nine parallel lists hold one field each. All nine are appended together for each
        // selected row, so index i refers to the same event in every list when the insert loop
        // reads them back.
        ArrayList sTypeArrayList = new ArrayList();
        ArrayList sHeadingArrayList = new ArrayList();
        ArrayList sTrackingArrayList = new ArrayList();
        ArrayList sWeightArrayList = new ArrayList();
        ArrayList sDeadlineArrayList = new ArrayList();
        ArrayList sColumnsArrayList = new ArrayList();
        ArrayList sFormattingArrayList = new ArrayList();
        ArrayList sGalleryArrayList = new ArrayList();
        ArrayList sTextArrayList = new ArrayList();

        //----------------------------------------------

        // Grab the data from the database...

        sSql =
            "Select" +
            " Type," +
            " Heading," +
            " Tracking," +
            " Weight," +
            " Deadline," +
            " Columns," +
            " Formatting," +
            " Gallery," +
            " Text" +
            " from Events" +
            " where " +
            " SyllabusID = " + sCopyPasteSyllabusID +
            " order by" +
            " Position";
        // Reads from the syllabus named in the copy record, which can differ from the current
        // syllabus. This is what allows pasting into another course. Rows come back ordered by
        // Position so that the running counter below matches the copy range.
        iDataReader =
            SubmitSqlExecuteReader(sSql, 
                    true,
                    userHash);

        //----------

        if (iDataReader != null)
        {
            // Every row of the source syllabus is read, even those outside the range. Rows before
            // the start and after the window fills are simply skipped.
            while (iDataReader.Read())
            {
                // A 1-based count of rows in Position order, not the stored Position value itself.
                // The third row read counts as position 3 even if stored positions have gaps.
                ++iSyllabusPosition;
                // Opens the window at the start position and closes it once iCopyCount events have
                // been collected. With start 3 and count 3, rows 3, 4 and 5 are taken, and row 6
                // is rejected because the Count has already reached 3.
                if ((iSyllabusPosition >= iStartPosition) &&
                    (sTypeArrayList.Count < iCopyCount))
                {
                    // The casts expect Type, Tracking, Columns, Formatting and Gallery as short
                    // and Weight and Deadline as int. A different column type, or DBNull, throws
                    // InvalidCastException.
                    sType = "" + (short)iDataReader["Type"];
                    sTypeArrayList.Add(sType);
                    // The "as string" form yields null for DBNull, which is turned into "" so
                    // later string calls on the heading are safe. Text gets the same treatment
                    // further down.
                    sHeading = iDataReader["Heading"] as string;
                    if (sHeading != null)
                    {
                        sHeading = sHeading.Trim();
                    }
                    else
                    {
                        sHeading = "";
                    }
                    sHeadingArrayList.Add(sHeading);
                    sTracking = "" + (short)iDataReader["Tracking"];
                    sTrackingArrayList.Add(sTracking);
                    sWeight = "" + (int)iDataReader["Weight"];
                    sWeightArrayList.Add(sWeight);
                    sDeadline = "" + (int)iDataReader["Deadline"];
                    sDeadlineArrayList.Add(sDeadline);
                    sColumns = "" + (short)iDataReader["Columns"];
                    sColumnsArrayList.Add(sColumns);
                    sFormatting = "" + (short)iDataReader["Formatting"];
                    sFormattingArrayList.Add(sFormatting);
                    sGallery = "" + (short)iDataReader["Gallery"];
                    sGalleryArrayList.Add(sGallery);
                    sText = iDataReader["Text"] as string;
                    if (sText != null)
                    {
                        sText = sText.Trim();
                    }
                    else
                    {
                        sText = "";
                    }
                    sTextArrayList.Add(sText);
                }
            } // end while
            // Closed only inside the null check. When the query fails, the lists stay empty, no
            // event is inserted, and the editor is still redrawn below.
            iDataReader.Close();
        }

        //==================
        // Insert it into the end of the syllabus...

        for (int i = 0; i < sTypeArrayList.Count; i++)
        {
            sType = (string)sTypeArrayList[i];
            sHeading = (string)sHeadingArrayList[i];
            sTracking = (string)sTrackingArrayList[i];
            sWeight = (string)sWeightArrayList[i];
            sDeadline = (string)sDeadlineArrayList[i];
            sColumns = (string)sColumnsArrayList[i];
            sFormatting = (string)sFormattingArrayList[i];
            sGallery = (string)sGalleryArrayList[i];
            sText = (string)sTextArrayList[i];

            // Text beginning with the 8-character marker "~~file~~" is replaced by what
            // GetSegmentsFromLongStringIntoString returns for the rest of the string. Substring(8)
            // removes exactly the marker. The inserted copy therefore carries that result rather
            // than the marker text.
            if (sText.StartsWith("~~file~~"))
            {
                sText =
                    GetSegmentsFromLongStringIntoString(
                        sText.Substring(8),
                        false,
                        userHash,
                        responseBodyArrayList);
            }

            // Events go into the current syllabus (iSyllabusID), not the source syllabus.
            // sParameter is the part of Command after its first ten characters, the length of
            // "pasteEvent", and is passed through unchanged. bIsEveryoneUserCurrent is always
            // false here.
            insertEventIntoSyllabus(
                    sParameter,
                    -1,  // move it to the end of syllabus
                    sType,
                    sTracking,
                    sWeight,
                    sDeadline,
                    sText,
                    sHeading,
                    sColumns,
                    sFormatting,
                    sGallery,
                    iSyllabusID,
                    bIsEveryoneUserCurrent,
                    userHash,
                    responseBodyArrayList);
        }

        //=============

        int iEventDefaultID = Convert.ToInt32(sParameter);
        // Convert.ToInt32 throws FormatException if the command suffix is not numeric. That would
        // happen after all inserts have already run, so the syllabus is changed even though the
        // editor redraw fails.
        editSyllabus(
                iEventDefaultID,
                userHash,
                responseBodyArrayList);
    } // end if userHash has right
}

//====================================================================

//====================================================================

/* This function fills all the referenced arrays with a list of
   events of the desired divider types */

public bool fillEventArrayListsByCategory(int iSyllabusID,
                                          int iCalendarID,
                                  ArrayList typeOfEventsToSeekArrayList,
                                  ArrayList returnEventIDArrayList,
                                  ArrayList returnTypeArrayList,
                                  ArrayList returnHeadingArrayList,
                                  ArrayList returnTimeArrayList,
                                  ArrayList returnTrackingArrayList,
                                  ArrayList returnWeightArrayList,
                                  ArrayList returnDeadlineArrayList,
                                  ArrayList returnColumnsArrayList,
                                  ArrayList returnFormattingArrayList,
                                  ArrayList returnGalleryArrayList,
                                  ArrayList returnTextArrayList,
                                  ArrayList responseBodyArrayList,
                          Hashtable userHash)
{
    // No requestBodyArrayList in function signature

    int iType = -1;
    // Holds the type of the item being examined inside an inner group loop, as opposed to iType,
    // the item that started the group.
    int iType2 = -1;
    // Type code of the calendar entry being inspected during the forward calendar search.
    int iEventTypeValue = -1;
    string sHeadingKey = null;
    int iGenericTracking = -1;
    int iGenericWeight = -1;
    int iGenericDeadline = -1;
    // Keeps the last matched calendar time. Each event group recomputes it before recording, so it
    // never carries over to items recorded with a time of 0.
    long iCalendarTime = -1;
    string sText = null;
    string s2 = null;
    // Number of syllabus items. It is taken from the type list, and every other cached list is
    // assumed to have at least this many entries.
    int iSyllabusCount = 0;
    int iCalendarCount = 0;

    // The HTTP context is needed only for its Cache. All syllabus and calendar data in this method
    // is read from there, not queried directly.
    HttpContext context = (HttpContext)userHash["HttpContext"];

    //--------------------------------------------------------

    ArrayList sEventEventIDArrayList = new ArrayList();
    ArrayList sEventTypeArrayList = new ArrayList();
    ArrayList sEventHeadingArrayList = new ArrayList();
    ArrayList sTrackingArrayList = new ArrayList();
    ArrayList sWeightArrayList = new ArrayList();
    ArrayList sDeadlineArrayList = new ArrayList();
    ArrayList sColumnsArrayList = new ArrayList();
    ArrayList sFormattingArrayList = new ArrayList();
    ArrayList sGalleryArrayList = new ArrayList();
    ArrayList sTextArrayList = new ArrayList();

    // Calendar Listings
    ArrayList sCalendarTimeArrayList = new ArrayList();
    ArrayList sCalendarTypeArrayList = new ArrayList();
    ArrayList sCalendarTitleArrayList = new ArrayList();
    ArrayList sCalendarTextArrayList = new ArrayList();

    //-------------------------------------------------------

    // Load Syllabus Data...

    if (context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"] != null)
    {
        // Only the event-ID list is tested. If it is present, the other eight syllabus lists are
        // assumed to have been cached alongside it.
        sEventEventIDArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"];
    }
    else
    {
        // Loads every syllabus list into the cache, then reads the event-ID list again so that it
        // comes from the fresh load.
        loadSyllabusIntoCache(true, iSyllabusID, userHash, responseBodyArrayList);
        sEventEventIDArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"];
    }
    // The remaining lists are read without null checks. Each must be present and index-aligned
    // with the event-ID list for the indexing below to work.
    sEventTypeArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventTypeArrayList"];
    sEventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventHeadingArrayList"];
    sTrackingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "TrackingArrayList"];
    sWeightArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "WeightArrayList"];
    sDeadlineArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "DeadlineArrayList"];
    sTextArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "TextArrayList"];
    sColumnsArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "ColumnsArrayList"];
    sFormattingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "FormattingArrayList"];
    sGalleryArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "GalleryArrayList"];

    //-------------------------------------------------------

    // Command Calendar Listings...

    if ((context.Cache["Calendar" + iCalendarID + "CalendarTimeArrayList"] == null)
     || (context.Cache["Calendar" + iCalendarID + "CalendarDateIDArrayList"] == null)
     || (context.Cache["Calendar" + iCalendarID + "CalendarTypeArrayList"] == null)
     || (context.Cache["Calendar" + iCalendarID + "CalendarTitleArrayList"] == null)
     || (context.Cache["Calendar" + iCalendarID + "CalendarColumnsArrayList"] == null)
     || (context.Cache["Calendar" + iCalendarID + "CalendarFormattingArrayList"] == null)
     || (context.Cache["Calendar" + iCalendarID + "CalendarTextArrayList"] == null)) 
    {
        // If any one of the seven calendar lists is missing, the whole calendar is reloaded, so
        // all seven are consistent afterwards.
        loadCalendarIntoCache(true, iCalendarID, userHash, responseBodyArrayList);
    }

    sCalendarTimeArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarTimeArrayList"];
    sCalendarTypeArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarTypeArrayList"];
    sCalendarTitleArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarTitleArrayList"];
    sCalendarTextArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarTextArrayList"];
    // A missing type list counts as an empty calendar. The calendar search then finds nothing, and
    // every event time is 0.
    iCalendarCount = (sCalendarTypeArrayList == null) ? 0 : sCalendarTypeArrayList.Count;

    //-------------------------------------------------------

    bool bLastItemProcessed = false;
    // Reused as the stop flag for every inner loop, not only the calendar search; each loop resets
    // it to false before starting.
    bool bCalendarFound = false;
    // The single cursor into the syllabus lists, shared by all three branches. Every branch
    // advances it through the same list, so items are visited once in order.
    int iSyllabusArrayCount = 0;
    // Calendar cursor that only moves forward for the whole call. Each event group consumes at
    // most one calendar entry of type 1.
    int iCalendarArrayCount = 0;
    int iCalendarMatchingPosition = 0;
    bool bFirstTime = true;

    // The three modes decide which group a type 1 item joins. Type 2 selects canHaveText, type 4
    // canHaveDate, and type 7 canHaveNone.
    int canHaveText = 1;  // These types can have important text.
    int canHaveDate = 2;  // These types can have important calendar date.
    int canHaveNone = 3; // These types cannot have calendar, text, or heading.

    // The initial mode is canHaveDate, so type 1 items that appear before any 2, 4 or 7 are
    // grouped with generic items.
    int iDateOption = canHaveDate;

    // ===========================================================
    //  Generic...

    iSyllabusCount = sEventTypeArrayList.Count;
    // With no syllabus items the main loop never runs, and the method returns true with nothing
    // added to the output lists.
    if (sEventTypeArrayList.Count == 0)
    {
        bLastItemProcessed = true;
    }

    // Each pass handles one group that begins at the cursor. Only an inner loop reaching the end
    // of the list sets bLastItemProcessed, which ends the walk.
    while (bLastItemProcessed == false)
    {
        // The cached type list holds boxed ints, and unboxing with another numeric type would
        // throw.
        iType = (int)sEventTypeArrayList[iSyllabusArrayCount];
        // The mode persists across passes. It changes only when a group begins with type 2, 4 or
        // 7, and every later type 1 follows the latest such marker.
        if (iType == 2)
        {
            iDateOption = canHaveText;
        }
        else if (iType == 4)
        {
            iDateOption = canHaveDate;
        }
        else if (iType == 7)
        {
            iDateOption = canHaveNone;
        }

        // Generic group: it starts with type 4, type 3, or a type 1 while the mode is canHaveDate.
        // This test runs before the preamble and event tests, so that type 1 is never seen by
        // them.
        if ((iType == 4) ||
            (iType == 3) ||
            ((iDateOption == canHaveDate) && (iType == 1)))
        {
            //===  Generic Items
            if (iSyllabusArrayCount < iSyllabusCount)
            {
                sHeadingKey =
                    (string)sEventHeadingArrayList[iSyllabusArrayCount];
                // A group that starts with type 3, or with type 1 under canHaveDate, does not
                // advance the cursor here. The inner loop picks that item up as its first member.
                if ((iType == 3) ||
                    ((iDateOption == canHaveDate) && (iType == 1)))
                {
                    // This is a Generic Item for out-of-sync syllabus...
                    s2 = "<b>OutOfSyncGenericItem</b><br>";
                }
                else // This is a standard Generic Item
                {
                    s2 = "<b>GenericTitle:  </b>";
                    s2 = s2 + sHeadingKey + "<br>";
                    sText = (string)sTextArrayList[iSyllabusArrayCount];
                    // A type 4 with empty text is recorded under filter 4 and then skipped. With
                    // non-empty text the cursor stays put, so the inner loop sees the same type 4
                    // with bFirstTime true and records it under filter 3 instead.
                    if (sText.CompareTo("") == 0)
                    {
                        if (IsIntInIntArrayList(
                                4,
                                typeOfEventsToSeekArrayList))
                        {
                            returnEventIDArrayList.Add(
                                sEventEventIDArrayList[iSyllabusArrayCount]);
                            returnTypeArrayList.Add(
                                sEventTypeArrayList[iSyllabusArrayCount]);
                            returnHeadingArrayList.Add(
                                sEventHeadingArrayList[iSyllabusArrayCount]);
                            // Generic items get a time of 0 because this branch never consults the
                            // calendar.
                            returnTimeArrayList.Add((long)0);
                            returnTrackingArrayList.Add(
                                sTrackingArrayList[iSyllabusArrayCount]);
                            returnWeightArrayList.Add(
                                sWeightArrayList[iSyllabusArrayCount]);
                            returnDeadlineArrayList.Add(
                                sDeadlineArrayList[iSyllabusArrayCount]);
                            returnColumnsArrayList.Add(
                                sColumnsArrayList[iSyllabusArrayCount]);
                            returnFormattingArrayList.Add(
                                sFormattingArrayList[iSyllabusArrayCount]);
                            returnGalleryArrayList.Add(
                                sGalleryArrayList[iSyllabusArrayCount]);
                            returnTextArrayList.Add(
                                sTextArrayList[iSyllabusArrayCount]);
                        }
                        ++iSyllabusArrayCount;
                    }
                }
                //---

                bFirstTime = true;
                // Put in free form text until an empty one or a new event comes up
                bCalendarFound = false;  // Do not worry about calendar marching
                // Consumes consecutive generic-group items: type 3, type 4, and type 1 while in
                // canHaveDate mode.
                while (bCalendarFound == false)
                {
                    // Reaching the end of the list ends both this group and the outer walk.
                    if (iSyllabusArrayCount == iSyllabusCount)
                    {
                        bCalendarFound = true;
                        bLastItemProcessed = true;
                    }
                    else
                    {
                        iType2 =
                            (int)sEventTypeArrayList[iSyllabusArrayCount];

                        // Any other type ends the group without being consumed, so the next outer
                        // pass starts on it.
                        if ((iType2 != 3) &&
                                (iType2 != 4) &&
                            !((iDateOption == canHaveDate) &&
                                    (iType2 == 1)))
                        {
                            bCalendarFound = true;
                            continue;
                        }

                        // A type 4 after the first member starts a new generic group. bFirstTime
                        // lets only the group's own leading item pass when it is a type 4.
                        if ((iType2 == 4) &&
                            (bFirstTime == false))
                        {
                            bCalendarFound = true;
                        }
                        else
                        {
                            // Every item taken here, whatever its type, is recorded only if type 3
                            // is among the sought types.
                            if (IsIntInIntArrayList(
                                    3,
                                    typeOfEventsToSeekArrayList) == true)
                            {
                                returnEventIDArrayList.Add(
                                        sEventEventIDArrayList[iSyllabusArrayCount]);
                                returnTypeArrayList.Add(
                                        sEventTypeArrayList[iSyllabusArrayCount]);
                                returnHeadingArrayList.Add(
                                        sEventHeadingArrayList[iSyllabusArrayCount]);
                                returnTimeArrayList.Add((long)0);
                                returnTrackingArrayList.Add(
                                        sTrackingArrayList[iSyllabusArrayCount]);
                                returnWeightArrayList.Add(
                                        sWeightArrayList[iSyllabusArrayCount]);
                                returnDeadlineArrayList.Add(
                                        sDeadlineArrayList[iSyllabusArrayCount]);
                                returnColumnsArrayList.Add(
                                        sColumnsArrayList[iSyllabusArrayCount]);
                                returnFormattingArrayList.Add(
                                        sFormattingArrayList[iSyllabusArrayCount]);
                                returnGalleryArrayList.Add(
                                        sGalleryArrayList[iSyllabusArrayCount]);
                                returnTextArrayList.Add(
                                        sTextArrayList[iSyllabusArrayCount]);
                            }
                            // Advancing and clearing bFirstTime marks that the group now has a
                            // member, so a later type 4 ends the group.
                            ++iSyllabusArrayCount;
                            bFirstTime = false;
                        }
                    }
                } // End while
                // Restarts the outer loop at the item that ended the group, re-reading its type
                // and possibly switching the mode.
                continue;
            }
        }

        //=========

        if ((iType == 7) ||
            (iType == 6) ||
            ((iDateOption == canHaveNone) && (iType == 1)))
        {
            // Preamble Items
            if (iSyllabusArrayCount < iSyllabusCount)
            {
                // Preamble group: it starts with type 7, type 6, or a type 1 while the mode is
                // canHaveNone.
                sHeadingKey =
                    (string)sEventHeadingArrayList[iSyllabusArrayCount];
                // A leading type 6 does not advance the cursor, so the inner loop records it under
                // filter 6 as its first member.
                if (iType == 6)
                {
                    // This is a Preamble Item for out-of-sync syllabus...
                    s2 = "<b>OutOfSyncPreambleItem</b><br>";
                }
                else // This is a standard Preamble Item
                {
                    s2 = "<b>GenericTitle:  </b>";
                    s2 = s2 + sHeadingKey + "<br>";
                    sText = (string)sTextArrayList[iSyllabusArrayCount];
                    // A type 7 with empty text is recorded under filter 7 and skipped. With
                    // non-empty text it stays at the cursor and is recorded under filter 6 by the
                    // inner loop.
                    if (sText.CompareTo("") == 0)
                    {
                        if (IsIntInIntArrayList(
                                7,
                                typeOfEventsToSeekArrayList) == true)
                        {
                            returnEventIDArrayList.Add(
                                sEventEventIDArrayList[iSyllabusArrayCount]);
                            returnTypeArrayList.Add(
                                sEventTypeArrayList[iSyllabusArrayCount]);
                            returnHeadingArrayList.Add(
                                sEventHeadingArrayList[iSyllabusArrayCount]);
                            returnTimeArrayList.Add((long)0);
                            returnTrackingArrayList.Add(
                                sTrackingArrayList[iSyllabusArrayCount]);
                            returnWeightArrayList.Add(
                                sWeightArrayList[iSyllabusArrayCount]);
                            returnDeadlineArrayList.Add(
                                sDeadlineArrayList[iSyllabusArrayCount]);
                            returnColumnsArrayList.Add(
                                sColumnsArrayList[iSyllabusArrayCount]);
                            returnFormattingArrayList.Add(
                                sFormattingArrayList[iSyllabusArrayCount]);
                            returnGalleryArrayList.Add(
                                sGalleryArrayList[iSyllabusArrayCount]);
                            returnTextArrayList.Add(
                                sTextArrayList[iSyllabusArrayCount]);
                        }
                        ++iSyllabusArrayCount;
                    }
                }
                //---

                bFirstTime = true;
                // Put in free form text until an empty one or a new event comes up
                bCalendarFound = false;  // Do not worry about calendar matching
                // Consumes consecutive type 7, type 6, and type 1 while in canHaveNone mode.
                while (bCalendarFound == false)
                {
                    if (iSyllabusArrayCount == iSyllabusCount)
                    {
                        bCalendarFound = true;
                        bLastItemProcessed = true;
                    }
                    else
                    {
                        iType2 =
                            (int)sEventTypeArrayList[iSyllabusArrayCount];

                        // A type outside the preamble set ends the group without being consumed.
                        if ((iType2 != 7) && ((iType2 != 6) &&
                            !((iDateOption == canHaveNone) && (iType2 == 1))))
                        {
                            bCalendarFound = true;
                            continue;
                        }

                        // A later type 7 starts a new preamble group, mirroring the type 4 rule in
                        // the generic branch.
                        if ((iType2 == 7) && (bFirstTime == false))
                        {
                            bCalendarFound = true;
                        }
                        else
                        {
                            // All items consumed here are recorded only when type 6 is sought.
                            if (IsIntInIntArrayList(
                                    6,
                                        typeOfEventsToSeekArrayList) == true)
                            {
                                returnEventIDArrayList.Add(
                                    sEventEventIDArrayList[iSyllabusArrayCount]);
                                returnTypeArrayList.Add(
                                    sEventTypeArrayList[iSyllabusArrayCount]);
                                returnHeadingArrayList.Add(
                                    sEventHeadingArrayList[iSyllabusArrayCount]);
                                returnTimeArrayList.Add((long)0);
                                returnTrackingArrayList.Add(
                                    sTrackingArrayList[iSyllabusArrayCount]);
                                returnWeightArrayList.Add(
                                    sWeightArrayList[iSyllabusArrayCount]);
                                returnDeadlineArrayList.Add(
                                    sDeadlineArrayList[iSyllabusArrayCount]);
                                returnColumnsArrayList.Add(
                                    sColumnsArrayList[iSyllabusArrayCount]);
                                returnFormattingArrayList.Add(
                                    sFormattingArrayList[iSyllabusArrayCount]);
                                returnGalleryArrayList.Add(
                                    sGalleryArrayList[iSyllabusArrayCount]);
                                returnTextArrayList.Add(
                                    sTextArrayList[iSyllabusArrayCount]);
                            }
                            ++iSyllabusArrayCount;
                            bFirstTime = false;
                        }
                    }
                } // End while
                // Returns to the outer loop at the first item after this preamble group.
                continue;
            }
        }

        //=========

        //=== Event Items
        if ((iType == 1) || (iType == 2) || (iType == 5) ||
                (iType == 10) || (iType == 11) || (iType == 12) ||
                (iType == 21) ||
                    (iType == c.ITEM_INCLUDE_FILE) ||
                (iType == 8) || (iType == 9) || (iType == 22) ||
                ((iType >= 23) && (iType <= 34)) ||
                    ((iType >= 13) && (iType <= 20)))
        {


            // Event group. A type 1 reaches this branch only in canHaveText mode, because the two
            // branches above take it in the other modes.
            if (iSyllabusArrayCount < iSyllabusCount)
            {
                //--- calendar lookup...
                iCalendarMatchingPosition = -1;
                bCalendarFound = false;
                // This finds the next type 1 calendar entry after the previous match, so matches
                // move forward through the calendar one at a time. When no type 1 entry remains,
                // the time stays 0.
                while (bCalendarFound == false)
                {
                    // When the calendar is exhausted, iCalendarMatchingPosition stays -1 and the
                    // time becomes 0.
                    if (iCalendarArrayCount == iCalendarCount)
                    {
                        bCalendarFound = true;
                    }
                    else
                    {
                        iEventTypeValue =
                            (int)sCalendarTypeArrayList[iCalendarArrayCount];

                        if (iEventTypeValue == 1)
                        {
                            iCalendarMatchingPosition = iCalendarArrayCount;
                            bCalendarFound = true;
                        }
                        // The cursor advances even on a match, so the next search starts after it.
                        // With calendar types [1, 5, 1], the first event group gets the time at
                        // index 0, the second the time at index 2, and a third gets 0.
                        ++iCalendarArrayCount; // advance to next
                    }
                } // End while

                if (iCalendarMatchingPosition > -1)
                {
                    // The cached calendar times are boxed longs, and unboxing with another numeric
                    // type would throw.
                    iCalendarTime =
                        (long)sCalendarTimeArrayList[iCalendarMatchingPosition];
                }
                else
                {
                    iCalendarTime = 0;
                }

                //---

                sHeadingKey =
                    (string)sEventHeadingArrayList[iSyllabusArrayCount];
                // A group that starts with type 2 records it here with the calendar time just
                // found, provided type 2 is sought.
                if (iType == 2)
                {
                    if (IsIntInIntArrayList(
                            2,
                            typeOfEventsToSeekArrayList) == true)
                    {
                        returnEventIDArrayList.Add(
                            sEventEventIDArrayList[iSyllabusArrayCount]);
                        returnTypeArrayList.Add(
                            sEventTypeArrayList[iSyllabusArrayCount]);
                        returnHeadingArrayList.Add(
                            sEventHeadingArrayList[iSyllabusArrayCount]);
                        returnTimeArrayList.Add(iCalendarTime);
                        returnTrackingArrayList.Add(
                            sTrackingArrayList[iSyllabusArrayCount]);
                        returnWeightArrayList.Add(
                            sWeightArrayList[iSyllabusArrayCount]);
                        returnDeadlineArrayList.Add(
                            sDeadlineArrayList[iSyllabusArrayCount]);
                        returnColumnsArrayList.Add(
                            sColumnsArrayList[iSyllabusArrayCount]);
                        returnFormattingArrayList.Add(
                            sFormattingArrayList[iSyllabusArrayCount]);
                        returnGalleryArrayList.Add(
                            sGalleryArrayList[iSyllabusArrayCount]);
                        returnTextArrayList.Add(
                            sTextArrayList[iSyllabusArrayCount]);
                    }
                    if ((sText != null) &&
                        (sText.CompareTo("") == 0) &&
                        (iGenericTracking == 0) &&
                        (iGenericWeight == 0) &&
                        (iGenericDeadline == 0))
                    {
                        ++iSyllabusArrayCount;
                    }
                }
                else if (iType == 1)
                {
                    // For the remaining leading types this chain only clears s2. Their records are
                    // made by the inner loop below, which starts at the same cursor with
                    // bFirstTime true.
                    s2 = "";
                }
                else if (iType == 5)
                {
                    s2 = "";
                }
                else if (iType == 8)
                {
                    s2 = "";
                }
                else if (iType == 9)
                {
                    s2 = "";
                }
                else if (iType == 22)
                {
                    s2 = "";
                }
                else if (iType == 10)
                {
                    s2 = "";
                }
                else if (iType == 11)
                {
                    s2 = "";
                }
                else if (iType == 21)
                {
                    s2 = "";
                }
                else if (iType == c.ITEM_INCLUDE_FILE)
                {
                    s2 = "";
                }
                else if (iType == 23)
                {
                    s2 = "";
                }
                else if (iType == 24)
                {
                    s2 = "";
                }
                else if (iType == 25)
                {
                    s2 = "";
                }
                else if (iType == 26)
                {
                    s2 = "";
                }
                else if (iType == 27)
                {
                    s2 = "";
                }
                else if (iType == c.ITEM_LEFT_SIDEBAR)
                {
                    s2 = "";
                }
                else if (iType == c.ITEM_RIGHT_SIDEBAR)
                {
                    s2 = "";
                }
                else if (iType == c.ITEM_LOGON_FORM)
                {
                    s2 = "";
                }
                else if (iType == c.ITEM_LOGOUT_FORM)
                {
                    s2 = "";
                }
                else if (iType == 28)
                {
                    s2 = "";
                }
                else if (iType == 29)
                {
                    s2 = "";
                }
                else if (iType == 30)
                {
                    s2 = "";
                }
                else if (iType == 31)
                {
                    s2 = "";
                }
                else if (iType == 32)
                {
                    s2 = "";
                }
                else if (iType == 33)
                {
                    s2 = "";
                }
                else if (iType == 34)
                {
                    s2 = "";
                }
                else if (iType == 12)
                {
                    s2 = "";
                }
                else if ((iType >= 13) &&
                         (iType <= 20))
                {
                    s2 = "";
                }

                // Consumes the event group's items. All of them share the single calendar time
                // found above.
                bFirstTime = true;
                // Put in free form text until an empty one or a new event comes up
                bCalendarFound = false;  // Do not worry about calendar marching
                while (bCalendarFound == false)
                {
                    if (iSyllabusArrayCount == iSyllabusCount)
                    {
                        bCalendarFound = true;
                        bLastItemProcessed = true;
                    }
                    else
                    {
                        iType2 =
                            (int)sEventTypeArrayList[iSyllabusArrayCount];


                        // Types 4 and 7 are not in this set, so a generic or preamble marker ends
                        // an event group and is handled by its own branch on the next pass.
                        if ((iType2 != 1) &&
                            (iType2 != 3) &&
                            (iType2 != 6) &&
                            (iType2 != 2) &&
                            (iType2 != 5) &&
                            (iType2 != 10) &&
                            (iType2 != 11) &&
                            (iType2 != 12) &&
                            (iType2 != 21) &&
                            (iType2 != c.ITEM_INCLUDE_FILE) &&
                            (iType2 != 8) &&
                            (iType2 != 9) &&
                            (iType2 != 22) &&
                            (iType2 != 24) &&
                            (iType2 != 25) &&
                            (iType2 != 26) &&
                            (iType2 != 27) &&
                            (iType2 != c.ITEM_LEFT_SIDEBAR) &&
                            (iType2 != c.ITEM_RIGHT_SIDEBAR) &&
                            (iType2 != c.ITEM_DATABASE_VIEWER) &&
                            (iType2 != c.ITEM_LOGON_FORM) &&
                            (iType2 != c.ITEM_LOGOUT_FORM) &&
                            (iType2 != c.ITEM_SEARCH_FORM) &&
                            (iType2 != 30) &&
                            !((iType2 >= 23) && (iType2 <= 34)) &&
                            !((iType2 >= 13) &&
                            (iType2 <= 20)))
                        {
                            bCalendarFound = true;
                            continue;
                        }

                        // A type 2 after the first member starts a new event group, which also
                        // triggers a fresh calendar search.
                        if ((iType2 == 2) &&
                            (bFirstTime == false))
                        {
                            bCalendarFound = true;
                        }
                        else
                        {
                            sHeadingKey =
                                (string)sEventHeadingArrayList[iSyllabusArrayCount];
                            // Types 1, 3 and 6 inside an event group are recorded under their own
                            // filters with the group's calendar time.
                            if (((iType2 == 1) &&
                                    (IsIntInIntArrayList(
                                        1,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 3) &&
                                    (IsIntInIntArrayList(
                                        3,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 6) &&
                                    (IsIntInIntArrayList(
                                        6,
                                        typeOfEventsToSeekArrayList) == true)))
                            {
                                returnEventIDArrayList.Add(
                                    sEventEventIDArrayList[iSyllabusArrayCount]);
                                returnTypeArrayList.Add(
                                    sEventTypeArrayList[iSyllabusArrayCount]);
                                returnHeadingArrayList.Add(
                                    sEventHeadingArrayList[iSyllabusArrayCount]);
                                returnTimeArrayList.Add(iCalendarTime);
                                returnTrackingArrayList.Add(
                                    sTrackingArrayList[iSyllabusArrayCount]);
                                returnWeightArrayList.Add(
                                    sWeightArrayList[iSyllabusArrayCount]);
                                returnDeadlineArrayList.Add(
                                    sDeadlineArrayList[iSyllabusArrayCount]);
                                returnColumnsArrayList.Add(
                                    sColumnsArrayList[iSyllabusArrayCount]);
                                returnFormattingArrayList.Add(
                                    sFormattingArrayList[iSyllabusArrayCount]);
                                returnGalleryArrayList.Add(
                                    sGalleryArrayList[iSyllabusArrayCount]);
                                returnTextArrayList.Add(
                                    sTextArrayList[iSyllabusArrayCount]);
                            }
                            // Because && binds tighter than ||, the first term records a type 2
                            // only while bFirstTime is true, that is, only as the group's leading
                            // item. Each other type is tested against its own code, except
                            // ITEM_SEARCH_FORM, which is tested against ITEM_DATABASE_VIEWER.
                            if (((iType2 == 2) &&
                                    (IsIntInIntArrayList(
                                        2,
                                        typeOfEventsToSeekArrayList) == true)) &&
                                (bFirstTime != false)
                                ||
                                ((iType2 == 5) &&
                                    (IsIntInIntArrayList(
                                        5,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 8) &&
                                    (IsIntInIntArrayList(
                                        8,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 9) &&
                                    (IsIntInIntArrayList(
                                        9,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 22) &&
                                    (IsIntInIntArrayList(
                                        22,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 10) &&
                                    (IsIntInIntArrayList(
                                        10,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 11) &&
                                    (IsIntInIntArrayList(
                                        11,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 12) &&
                                    (IsIntInIntArrayList(
                                        12,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 13) &&
                                    (IsIntInIntArrayList(
                                        13,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 14) &&
                                    (IsIntInIntArrayList(
                                        14,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 15) &&
                                    (IsIntInIntArrayList(
                                        15,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 16) &&
                                    (IsIntInIntArrayList(
                                        16,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 17) &&
                                    (IsIntInIntArrayList(
                                        17,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 18) &&
                                    (IsIntInIntArrayList(
                                        18,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 19) &&
                                    (IsIntInIntArrayList(
                                        19,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 20) &&
                                    (IsIntInIntArrayList(
                                        20,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 21) &&
                                    (IsIntInIntArrayList(
                                        21,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == c.ITEM_INCLUDE_FILE) &&
                                    (IsIntInIntArrayList(
                                        c.ITEM_INCLUDE_FILE,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 23) &&
                                    (IsIntInIntArrayList(
                                        23,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 24) &&
                                    (IsIntInIntArrayList(
                                        24,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 25) &&
                                    (IsIntInIntArrayList(
                                        25,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 26) &&
                                    (IsIntInIntArrayList(
                                        26,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 27) &&
                                    (IsIntInIntArrayList(
                                        27,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == c.ITEM_LEFT_SIDEBAR) &&
                                    (IsIntInIntArrayList(
                                        c.ITEM_LEFT_SIDEBAR,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == c.ITEM_RIGHT_SIDEBAR) &&
                                    (IsIntInIntArrayList(
                                        c.ITEM_RIGHT_SIDEBAR,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == c.ITEM_LOGON_FORM) &&
                                    (IsIntInIntArrayList(
                                        c.ITEM_LOGON_FORM,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == c.ITEM_LOGOUT_FORM) &&
                                    (IsIntInIntArrayList(
                                        c.ITEM_LOGOUT_FORM,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 28) &&
                                    (IsIntInIntArrayList(
                                        28,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 29) &&
                                    (IsIntInIntArrayList(
                                        29,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 30) &&
                                    (IsIntInIntArrayList(
                                        30,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 31) &&
                                    (IsIntInIntArrayList(
                                        31,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 32) &&
                                    (IsIntInIntArrayList(
                                        32,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == 33) &&
                                    (IsIntInIntArrayList(
                                        33,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == c.ITEM_DATABASE_VIEWER) &&
                                    (IsIntInIntArrayList(
                                        c.ITEM_DATABASE_VIEWER,
                                        typeOfEventsToSeekArrayList) == true)) ||
                                ((iType2 == c.ITEM_SEARCH_FORM) && // fall-thru to database viewer case
                                    (IsIntInIntArrayList(
                                        c.ITEM_DATABASE_VIEWER,
                                        typeOfEventsToSeekArrayList) == true)))

                            {
                                // Appends to all eleven output lists in the same order, so index i
                                // stays aligned across the caller's lists.
                                returnEventIDArrayList.Add(
                                    sEventEventIDArrayList[iSyllabusArrayCount]);
                                returnTypeArrayList.Add(
                                    sEventTypeArrayList[iSyllabusArrayCount]);
                                returnHeadingArrayList.Add(
                                    sEventHeadingArrayList[iSyllabusArrayCount]);
                                returnTimeArrayList.Add(iCalendarTime);
                                returnTrackingArrayList.Add(
                                    sTrackingArrayList[iSyllabusArrayCount]);
                                returnWeightArrayList.Add(
                                    sWeightArrayList[iSyllabusArrayCount]);
                                returnDeadlineArrayList.Add(
                                    sDeadlineArrayList[iSyllabusArrayCount]);
                                returnColumnsArrayList.Add(
                                    sColumnsArrayList[iSyllabusArrayCount]);
                                returnFormattingArrayList.Add(
                                    sFormattingArrayList[iSyllabusArrayCount]);
                                returnGalleryArrayList.Add(
                                    sGalleryArrayList[iSyllabusArrayCount]);
                                returnTextArrayList.Add(
                                    sTextArrayList[iSyllabusArrayCount]);
                            }
                            // Every item that reaches this point is consumed, whether or not it
                            // was recorded, so unsought types are skipped silently.
                            ++iSyllabusArrayCount;
                            bFirstTime = false;
                        }
                    }
                } // End while

            }
        }
    } // End while !bLastItemProcessed
    // Always returns true. The results are only the entries appended to the caller's lists, which
    // are never cleared here.
    return true;
}

//====================================================================

public void appendSyllabusIconTextTableRow(
        Hashtable userHash,
        ArrayList responseBodyArrayList,
        string sSerfWebDirectory,
		string sIcon,
        string sIconLink,
        string sAltTextKey,
		string sText,
		string sBGColor
		)
{
    // Writes one table row with two cells: the icon, optionally linked, and then the text.
    BeginHtmlTableRow(responseBodyArrayList);

    //=====
    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"10%\"", sBGColor);

    string sTemp = "";
    // The anchor is opened only when a link is given. The matching close below tests the same
    // condition, so the tags stay paired.
    if (sIconLink != null)
    {
        sTemp = sTemp + "<a href=\"" + sIconLink + "\">";
    }
    sTemp =
	sTemp + "<img src=\"";
	// Relative icon paths get the web directory prepended. Paths starting with "http", including
	// "https", are used as given. For example, directory "/serf/" and icon "img/a.gif" give src
	// "/serf/img/a.gif".
	if ((sIcon != null) && (!sIcon.StartsWith("http")))
	{
        sTemp = sTemp + sSerfWebDirectory;
    }
	// A null sIcon concatenates as nothing, so the src attribute is empty and no directory is
	// prepended.
	sTemp = sTemp + sIcon + "\" border=0";
    // Alt text is inserted while the img tag is still open, before the closing ">" is appended.
    sTemp = AppendAltTextTag(sTemp, sAltTextKey, userHash);
    sTemp = sTemp + ">";
    if (sIconLink != null)
    {
        sTemp = sTemp + "</a>";
    }
    AppendHtmlText(
        "",
        c.SCREENTEXTCOLOR,
        userHash, sTemp, false, responseBodyArrayList);

    ConcludeHtmlTableCell(responseBodyArrayList);

    // The text cell follows the icon cell in the same row and uses the same background color.
    BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", sBGColor);

    AppendHtmlText(
        "",
        c.SCREENTEXTCOLOR,
        userHash, sText, false, responseBodyArrayList);

    ConcludeHtmlTableCell(responseBodyArrayList);

    // Closes the row opened at the start, so each call emits exactly one complete row.
    ConcludeHtmlTableRow(responseBodyArrayList);
}

//--------------------

}
}
