/*
 * Builds the HTML pages and runs the SQL for listing, creating and deleting rows of the Rooms
 * table, and looks up the room assigned to a course. Each page method appends its markup to the
 * shared responseBodyArrayList and reads the request and settings from userHash, using helpers
 * inherited from Utility. The two form methods post back to Default.aspx with the createRoom or
 * deleteRoom query. Their field names, Title and RoomID, are the keys that createRoom and
 * deleteRoom then read from the HttpRequest stored in userHash. A delete keeps the row and only
 * empties its title.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Serf
{
    /// <summary>
    /// Holds no state of its own. Every public method reports success or failure by appending a
    /// feedback message to responseBodyArrayList rather than by returning a value, except
    /// getRoomIDforCourse.
    /// </summary>
    public class Room: Utility
    {
        // Default Constructor.
        public Room()
        {
        } //  default constructor


        // listRooms ********************************************
        // The purpose is list all the Rooms.
        public void listRooms(Hashtable userHash,
                              ArrayList responseBodyArrayList)
        {
            // First append the universal menu bar.
            this.AppendHtmlMenuBar(userHash, 1,
                                   responseBodyArrayList);
            // The menu bar and banner go out first, so they appear even when the query below
            // fails.
            this.AppendHtmlBanner(userHash, 1,
                                  responseBodyArrayList);
            //
            string sql = "Select * from Rooms";
            // Selecting every column lists every row, including rooms whose title deleteRoom has
            // emptied.
            SqlDataReader dr = SubmitSqlExecuteReader(sql, true,
                                                      userHash);
            // A null reader is treated as a failed query. The method shows the SQL text and
            // returns before the heading or the options section are added.
            if (dr == null)
            {
                AppendHtmlTotalFeedbackMessage("SQL Error Message",
                                               "The SQL query printed below returned no results.  Please inform your system administrator.",
                                               "&nbsp;", sql, "",
                                               userHash, responseBodyArrayList);
                return;
            } // if (dr == null)
            AppendHtmlHeading("Serf Rooms", true, false, 2,
                              userHash, responseBodyArrayList);
            // Renders the reader's rows as a table under the same caption as the heading.
            AppendHtmlDataReader(dr, "Serf Rooms",
                                 true, 16, 4, false,
                                 userHash, responseBodyArrayList);
            // The reader is closed only after rendering, because the table is drawn straight from
            // the open reader.
            dr.Close();
            AppendHtmlBreak(responseBodyArrayList);
            //
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
                                                 c.bCenteringDueToSidebar,
                                                 responseBodyArrayList);
        }
        // listRooms ********************************************



        // displayCreateRoomForm ********************************************
        // The purpose of this function is to display a window in which the user
        // can create a new Room.
        public void displayCreateRoomForm(Hashtable userHash,
                                          ArrayList responseBodyArrayList)
        {
            // Posting to the createRoom query hands the submitted Title field to createRoom.
            BeginHtmlForm("post", true,
                          "http://" + c.sMyIPAddress + "/Default.aspx?createRoom",
                          responseBodyArrayList);
            AppendHtmlHeading("Create a New Room", true, false, 2,
                              userHash, responseBodyArrayList);
            this.BeginHtmlGenericFieldFrame(true, "", 7,
                                            userHash,
                                            responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                           "Type a new title for the room you want to create, then click the Create button.", true, responseBodyArrayList);
            // The field name Title must match the key createRoom reads with request["Title"], or
            // every submission is rejected as blank.
            AppendHtmlField("Title", 1, "Title", null, 40, 80, true,
                            responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false,
                                   responseBodyArrayList);
            this.ConcludeHtmlGenericFieldFrame(true,
                                               responseBodyArrayList);
            this.ConcludeHtmlForm(true,
                                  responseBodyArrayList);
            //
            this.AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
                                                      c.bCenteringDueToSidebar,
                                                      responseBodyArrayList);
        }
        // displayCreateRoomForm ********************************************


        // displayDeleteRoomForm ********************************************
        // The purpose of this function is to display a window in which the user
        // can delete a room.
        public void displayDeleteRoomForm(Hashtable userHash,
                                          ArrayList responseBodyArrayList)
        {

            string sColCellPadding = (string)userHash["ColCellPadding"];
            if ((sColCellPadding != null) &&
                (sColCellPadding.CompareTo("") != 0))
                Convert.ToInt32(sColCellPadding);
            string sText = null;
            // Posting to the deleteRoom query sends the chosen RoomID value to deleteRoom.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress +
                          "/Default.aspx?deleteRoom",
                          responseBodyArrayList);
            AppendHtmlHeading("Delete a Room", true, false, 2,
                              userHash, responseBodyArrayList);
            this.BeginHtmlGenericFieldFrame(true, "", 7,
                                            userHash,
                                            responseBodyArrayList);
            sText = "Pull down the menu to select the Room you want to";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText,
                           true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.",
                           true, responseBodyArrayList);
            // The dropdown is named RoomID and is filled from the Rooms table, so its submitted
            // value is what deleteRoom parses as the room to clear.
            AppendHtmlDropdownMenuFedFromTable("RoomID", 1, "Rooms",
                                               "", "", "RoomID", "", "",
                                               "Title", "", "",
                                               "", "", "", "",
                                               "", "", 60,
                                               userHash, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlSubmitButton("Delete", false,
                                   responseBodyArrayList);
            this.ConcludeHtmlGenericFieldFrame(true,
                                               responseBodyArrayList);
            this.ConcludeHtmlForm(true,
                                  responseBodyArrayList);
            //
            this.AppendHtmlOptionsForUserTypeAndLevel(true, userHash,
                                                      c.bCenteringDueToSidebar,
                                                      responseBodyArrayList);
        }
        // displayDeleteRoomForm ********************************************


        // createRoom ********************************************
        // The purpose is create a new Room by title.
        public void createRoom(Hashtable userHash,
                               ArrayList responseBodyArrayList)
        {
            // The current HttpRequest is passed in through userHash under the key HttpRequest
            // rather than read from the page.
            HttpRequest request = (HttpRequest)(userHash["HttpRequest"]);
            string Title = request["Title"];
            //
            bool bBlankFieldDetected = false;
            // confirm that all required fields filled in
            if ((Title == null) ||
                (Title.Length == 0))
                bBlankFieldDetected = true;
            //
            if (bBlankFieldDetected == true)
            {
                // A missing or empty title stops here, before any SQL runs.
                AppendHtmlTotalFeedbackMessage("Create a Room",
                                               "You left a field blank on the Room Creation page.",
                                               "The room was not created.",
                                               "", "", userHash,
                                               responseBodyArrayList);
                return;
            } // if (bBlankFieldDetected == true)

            // Now look to see if there is already a title like the one specified.
            string sql = "select RoomID from Rooms where ";
            // The title is encoded with the same conversion used by the insert below, so the
            // comparison matches titles in their stored form. Any remaining single quote is
            // doubled for the SQL literal, e.g. A'B becomes A''B.
            sql += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(Title.ToString()).Replace("'", "''") + "'";
            bool bRoomAlreadyExists = false;
            // Any non-null scalar means a matching row exists. Because blank titles are rejected
            // above, an emptied room's title can never match here.
            object oRoomID = SubmitSqlExecuteScalar(sql, userHash);
            if (oRoomID != null)
            {
                // A room exists by that title already.
                bRoomAlreadyExists = true;
            } // if (oRoomID != null)
            // A duplicate title stops creation, so each nonblank title stays unique.
            if (bRoomAlreadyExists == true)
            {
                AppendHtmlTotalFeedbackMessage("Room Not Created",
                                               "The room was not created because a room already exists by that title.",
                                               "Every room must have a unique title.",
                                               "", "", userHash,
                                               responseBodyArrayList);
                return;
            }
            // Now get an ID throug which to insert.
            int RoomID =
                GetIdentityForColumnInTable("Rooms", "RoomID",
                                            userHash, responseBodyArrayList);
            // The code treats a returned ID of 0 as failure and returns without writing a message
            // of its own.
            if (RoomID == 0)
                // error has occured
                return;
            // Now insert the title into the new room record.
            int nRowsAffected = 0;
            // The insert names no columns. It only succeeds if Rooms has exactly two columns, the
            // ID and then the title.
            sql = "insert into Rooms values (" + RoomID +
                ", '" +
                ConvertCriticalCharsToHtmlHexCodes(Title.ToString()).Replace("'", "''") + "')";
            // The affected-row count is the only success test. Any nonzero count reports creation.
            nRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);
            // A count of 0 falls through to the general error message below.
            if (nRowsAffected != 0)
            {
                // The insert worked.
                AppendHtmlTotalFeedbackMessage("New Room Created",
                                               "The room has been created.", "",
                                               "", "", userHash,
                                               responseBodyArrayList);
                return;
            } // if (nRowsaffected != 0)
            // The insert did not work.
            AppendHtmlTotalFeedbackMessage("Room Not Created",
                                           "An error has occurred.",
                                           "The room was not created.",
                                           "", "", userHash, responseBodyArrayList);
        }
        // createRoom ********************************************



        // deleteRoom ********************************************
        // The purpose is delete a Room by ID, by clearing its title.
        public void deleteRoom(Hashtable userHash,
                               ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)(userHash["HttpRequest"]);
            // The value arrives as text from the dropdown and is parsed before it is used in SQL.
            string RoomID = request["RoomID"];
            //
            bool bBlankFieldDetected = false;
            // confirm that all required fields filled in
            if ((RoomID == null) ||
                (RoomID.Length == 0))
                bBlankFieldDetected = true;
            //
            if (bBlankFieldDetected == true)
            {
                AppendHtmlTotalFeedbackMessage("Delete a Room",
                                               "You left a field blank on the Room Deletion page.",
                                               "The Room was not deleted.",
                                               "", "", userHash,
                                               responseBodyArrayList);
                return;
            } // if (bBlankFieldDetected == true)

            // Now perform the deletion.
            int nRowsAffected = 0;
            int iRoomID;
            // A value that is not an integer, such as abc, skips the update. The count stays 0, so
            // the user gets the not-deleted message.
            if (int.TryParse(RoomID, out iRoomID))
            {
                // The row is kept and only its title is set to empty, so the ID stays in use.
                // listRooms still shows the row, and the blank-title check in createRoom keeps any
                // new room from taking that title.
                string sql = "update Rooms set Title = '' where RoomID = " + iRoomID;
                nRowsAffected =
                    SubmitSQLExecuteNonQuery(sql, userHash);
            }
            // An ID that parses but matches no row also yields 0 and is reported as a failed
            // delete.
            if (nRowsAffected != 0)
            {
                // The delete worked.
                AppendHtmlTotalFeedbackMessage("Room Deleted", "The room has been deleted.",
                                               "", "", "", userHash,
                                               responseBodyArrayList);
                return;
            } // if (nRowsaffected != 0)
            // The delete did not work.
            AppendHtmlTotalFeedbackMessage("Room Not Deleted", "An error has occured",
                                           "The room was not deleted",
                                           "", "", userHash, responseBodyArrayList);
        }
        // deleteRoom ********************************************



        // getRoomIDforCourse ********************************************
        // The purpose is get the RoomID for the COurse
        // specified.
        public int getRoomIDforCourse(int iCourseID, 
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            // 0 is the result when no course row is found, so callers must treat 0 as no room.
            int iRoomID = 0;

            // The course ID is an int, so the SQL text can only contain digits and a possible
            // minus sign.
            string sql = "Select RoomID from Courses where CourseID = " + iCourseID;
            //
            object oRoomID = SubmitSqlExecuteScalar(sql, userHash);
            // A null scalar means no course has that ID. For example, asking for course 99 when
            // none exists returns 0.
            if ( oRoomID != null)
                iRoomID = (int)oRoomID;
            // The cast above unboxes the scalar, so the RoomID column must come back as an int for
            // it to succeed.
            return iRoomID;
        }
        // getRoomIDforCourse ********************************************



	} // public class Room
} // namespace Serf
