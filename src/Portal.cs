/*
 * Builds the portal administration pages and carries out the portal changes they submit. Every
 * method appends HTML to responseBodyArrayList through inherited Begin/Append/Conclude helpers, so
 * output order is call order and each Begin call needs its matching Conclude call. Each portal is
 * stored as one PortalIndex row (ID, owner, creation time, title) plus numbered parameter rows in
 * Portals: 1 domain name, 2 course, 3 role, 4 ticket office, 5 connection string. The forms post
 * back to Default.aspx with a command in the query string. The handlers read the posted fields
 * from the HttpRequest stored under userHash["HttpRequest"], write SQL built with SqlQuote and
 * SqlNumber, call SetUpPortals and then render a result page.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
    /// <summary>
    /// Portal supports code for portals in this installation of Serf.
    /// </summary>
    public class Portal : Utility
    {
        /// <summary>
        /// Takes no arguments and sets no state. Every page method gets the per-request userHash
        /// and output list as parameters instead.
        /// </summary>
        public Portal()
        {
        }


        // Portal Administration. This generic page shows after login.

        public void DisplayPortalMenu (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // ColCellPadding is parsed the same way in every form builder. A null or empty value
            // gives 0, and text that is not an integer makes Convert.ToInt32 throw
            // FormatException.
            String cellpad = (String) userHash["ColCellPadding"];
            int    ipad    = 0;
            if ((cellpad != null) && (cellpad.CompareTo("") != 0))  ipad = (Convert.ToInt32((String) cellpad));

            String  sColor     = (String)  userHash["FillColor1"];
            
            // The frame begun here encloses the explanatory text and the option links, and it is
            // closed by ConcludeHtmlGenericFieldFrame after the second spacer. Moving content past
            // that call places it outside the frame.
            AppendHtmlHeading("Portal Options", true, false, 2, userHash, responseBodyArrayList);            
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf portals enable you to direct incoming users to different courses", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or channels of information depending on the domain name through which", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the user enters the site. Portal users can have anonymous access to", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "public information and be required to register or authenticate in order", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to access password-protected parts of the site.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What would you like to do?  Click one of the options listed below.", true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            // The same four-link menu is emitted by every page in this class, so the pages are
            // reached from one another through it.
            displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            // This call ends the portal pages other than the failure messages and the delete form
            // page, after all portal-specific output. It passes c.bCenteringDueToSidebar through
            // unchanged.
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }



        public void displayPortalGenericWhatToDoMenu (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlSizedTable(true,1,0,12,0,"","ffffff",responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);

            // Each link is passed as markup through AppendHtmlText, so the anchor text is built
            // here as raw HTML rather than through a link helper.
            String sLink = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ListPortals\">List the Portals</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, true, responseBodyArrayList);
            sLink = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreatePortal\">Create a Portal</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, true, responseBodyArrayList);
            sLink = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeletePortal\">Delete a Portal</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, true, responseBodyArrayList);
            sLink = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ReconfigurePortal\">Reconfigure a Portal</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, true, responseBodyArrayList);
         
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
        }



        /// <summary>
        /// Renders all titled portals as one table in two passes. The first pass reads PortalIndex
        /// in title order into an in-memory DataTable. The second pass fills the five parameter
        /// columns for each row through the GetPortal... getters. The finished table is rendered,
        /// then followed by the option menu and the user-level options.
        /// </summary>
        public void ListPortals (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Open a new table for the list. Hope it doesn't get too many columns.
            
            AppendHtmlHeading("Portals", true, false, 2, userHash, responseBodyArrayList);            

            // Every column is a string with default "", so numbers from the database are stored as
            // text, and any column not set on a new row starts empty rather than null.
            DataTable  dtbl;
            DataColumn dcol;
            dtbl = new DataTable("Portals");
            
            dcol = new DataColumn();
            // The nine columns are added one at a time in a fixed order. Later code fills them by
            // these exact names, including the ones containing spaces, so renaming a column here
            // means renaming it at every assignment below.
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "PortalID";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "Title";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "OwnerID";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "Time Created";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "Domain Name";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "CourseID";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "RoleID";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "TicketOfficeID";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);

            dcol = new DataColumn();
            dcol.DataType = System.Type.GetType("System.String");
            dcol.ColumnName = "Database Connection String";
            dcol.DefaultValue = "";
            dtbl.Columns.Add(dcol);


            // Get the information.

            ArrayList idsArrayList = new ArrayList();               

            // These locals are reused for every record read. They are reset before the loop, and
            // each iteration overwrites all of them.
            DataRow drow = null;
            int iPortalID = -1;
            int iOwnerID  = -1;
            String sTimeCreated   = null;
            String sTitle  = null;
            
            // The query returns every PortalIndex row. Sorting by title here is what gives the
            // rendered table its order, because rows are loaded in read order and never re-sorted.
            String cmdString = "select * from portalindex order by title";
            SqlDataReader dreader = SubmitSqlExecuteReader(cmdString, true, userHash);
            
                // The first Read is tested before the loop, and the loop then calls Read at its
                // end. If the query yields no rows, no DataRow is created and the table reaches
                // AppendHtmlDataTable with only its columns.
                if (dreader.Read())
                {
                    iPortalID   = -1;
                    iOwnerID    = -1;
                    sTimeCreated = null;
                    
                    Boolean bStillGoing = true;
                    while (bStillGoing)
                    {   
                        // The explicit (int) casts unbox the reader values. PortalID and OwnerID
                        // must therefore come back as int columns, and any other type, or DBNull,
                        // throws InvalidCastException here.
                        iPortalID = (int) dreader["PortalID"];
                        iOwnerID = (int) dreader["OwnerID"];
                        sTimeCreated = (String)  dreader["TimeCreated"];
                        // Trimming strips surrounding spaces from stored text. For example,
                        // "Science   " becomes "Science", and a title made only of spaces becomes
                        // "", which the length test below then excludes.
                        if (sTimeCreated != null) sTimeCreated = sTimeCreated.Trim(); else sTimeCreated = "";
                        sTitle = (String)  dreader["Title"];
                        if (sTitle != null) sTitle = sTitle.Trim(); else sTitle = "";
                
                        // NewRow gives a detached row carrying the column defaults. Only its
                        // ItemArray is used, copied into the table by LoadDataRow.
                        drow = dtbl.NewRow();
                        drow["PortalID"]       = "" + iPortalID;
                        drow["OwnerID"]        = "" + iOwnerID;
                        drow["Time Created"]   = sTimeCreated;
                        drow["Title"]          = sTitle;

                        // The table has no primary key, so LoadDataRow appends a new row each
                        // time, and the true argument accepts the change at once. Rows whose
                        // trimmed title is empty are left out. DeletePortal blanks the title of
                        // any portal it keeps rather than removes, so such portals drop out of
                        // this list.
                        if (sTitle.Length > 0)  dtbl.LoadDataRow(drow.ItemArray, true);
                        
                        // Read returns false after the last record, which ends the loop. Every
                        // record read is inspected once.
                        bStillGoing = dreader.Read();
                    }
                }
    
            // The reader is closed before the second pass begins, so the getter calls that follow
            // are not made while it is open.
            if (dreader != null)  dreader.Close();


            // For each portal, get its parameters.

            for (int i=0; i < dtbl.Rows.Count; i++)
            {
                // PortalID was stored as text in the first pass, so it is converted back to int
                // for the getters. Each listed portal costs five getter calls: for example, 20
                // portals lead to 100 lookups.
                drow = dtbl.Rows[i];
                iPortalID = Convert.ToInt32(drow["PortalID"]);

                // Each getter's string result is stored unchanged in the column of the same
                // meaning. Together they fill the five columns that the first pass left at their
                // "" default.
                String sDomainName = GetPortalDomainName(iPortalID, userHash, responseBodyArrayList);
                drow["Domain Name"] = sDomainName;

                String sCourseID = GetPortalCourseID(iPortalID, userHash, responseBodyArrayList);
                drow["CourseID"] = sCourseID;

                String sRoleID = GetPortalRoleID(iPortalID, userHash, responseBodyArrayList);
                drow["RoleID"] = sRoleID;

                String sTicketOfficeID = GetPortalTicketOfficeID(iPortalID, userHash, responseBodyArrayList);
                drow["TicketOfficeID"] = sTicketOfficeID;
                
                String sDatabaseConnectionString = GetPortalDatabaseConnectionString(iPortalID, userHash, responseBodyArrayList);
                drow["Database Connection String"] = sDatabaseConnectionString;                
            }


            // The table arrives here with one row per titled portal, in title order, and all nine
            // columns set. It is cleared right after this call, so anything that needs its rows
            // has to use them during the call.
            AppendHtmlDataTable (dtbl,
                                 "Portals",
                                 true,      // highlight header row
                                 c.iQueueCapacity+2,            // rows 
                                 c.iQueueCapacity+2,            // cols
                                 true,       // Force a scroll if the table is big.
                                 "",
                                 userHash,
                                 responseBodyArrayList);
            
            //release all resources for this table
            dtbl.Clear();

            AppendHtmlBreak(responseBodyArrayList);
            // After the portal table, the same framed option menu used on the other pages is
            // appended, headed by plain "Portal Options" text.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal Options", true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }



        /// <summary>
        /// Emits the creation form, which posts to Default.aspx?createPortal, where CreatePortal
        /// reads these field names. Title, DomainName and ConnectionString are text fields. OwnerID
        /// and CourseID are dropdowns fed from the Users and Courses tables. RoleID and
        /// TicketOfficeID are fields fixed at "0", so a new portal gets its role and ticket office
        /// only through reconfiguration.
        /// </summary>
        public void DisplayCreatePortalForm (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Here ipad and sColor are passed to both BeginHtmlSizedTable calls below, as the
            // fourth argument and the colour argument.
            String cellpad = (String) userHash["ColCellPadding"];
            int    ipad    = 0;
            if ((cellpad != null) && (cellpad.CompareTo("") != 0))  ipad = (Convert.ToInt32((String) cellpad));

            String  sColor     = (String)  userHash["FillColor1"];
            
            // The form is opened before the heading and closed after the frame, so the heading,
            // both tables and the submit button all lie inside it.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?createPortal", responseBodyArrayList);
            
            AppendHtmlHeading("Create a New Portal", true, false, 2, userHash, responseBodyArrayList);            
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blanks to give this portal a title, domain name, and", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "optional database connection string. The domain name is the http", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "address to which students will browse to visit this portal.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The purpose of the connection string is to enable you to serve", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "users who visit this portal from a database other than the", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "default database specified in the serf.cfg file.", true, responseBodyArrayList);


            BeginHtmlSizedTable(true,1,0,ipad,0,"",sColor,responseBodyArrayList);
            
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
            // The name "Title" must match what CreatePortal reads from the request. A blank value
            // there stops the creation with a message.
            AppendHtmlField("", 1, "Title", null, 70, 252, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Domain Name", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
            AppendHtmlField("", 1, "DomainName", "http://", 70, 252, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Connection String", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
            // The connection string field has no starting value. If it is left empty, an empty
            // string is stored as parameter 5.
            AppendHtmlField("", 1, "ConnectionString", null, 70, 252, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you know the following information, you can pull down the", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "menus and provide it now, or you can make these assignments later on.", true, responseBodyArrayList);


            // The second table holds the two dropdowns that the user may leave at their first
            // entry.
            BeginHtmlSizedTable(true,1,0,ipad,0,"",sColor,responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal Owner", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
            // The Users dropdown is limited by the where clause UserType < 4. It is given "None
            // Right Now" and "0" and the column names LastName, FirstName and SerfName with the
            // separators ", " and " -- ".
            AppendHtmlDropdownMenuFedFromTable("OwnerID",
                                               1,
                                               "Users",
                                               "None Right Now",
                                               "0",
                                               "UserID",
                                               "UserType < 4", // Whereclause for owner
                                               "",
                                               "LastName", ", ",
                                               "FirstName", " -- ",
                                               "SerfName", "",
                                               "", "",
                                               "",
                                               60,
                                               userHash,
                                               responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
        
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Course", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
            // The course dropdown takes its entries from Courses with no where clause, and it
            // names CourseID and Title as its columns.
            AppendHtmlDropdownMenuFedFromTable("CourseID",
                                               1,
                                               "Courses",
                                               "None Right Now",
                                               "0",
                                               "CourseID",
                                               "", // Where clause
                                               "", // No Group By
                                               "Title",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               60,
                                               userHash,
                                               responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
        
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Both fields carry "0", so CreatePortal always receives RoleID and TicketOfficeID
            // values from this form and stores "0" as parameters 3 and 4.
            AppendHtmlField(null, 3, "RoleID", "0", 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "TicketOfficeID", "0", 0, 0, false, responseBodyArrayList);
            
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To create the portal, click the Create button.", true, responseBodyArrayList);

            // The submit button is the only one in the form, and it sends every field above to the
            // createPortal action.
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

            // The frame is concluded before the form, matching the order in which form and frame
            // were opened.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
    
            // The option menu is emitted after the form is closed, so its links are not part of
            // the posted form.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal Options", true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }



        /// <summary>
        /// Shows the delete form under the heading "Delete a Portal", followed by the option menu
        /// and the user-level options.
        /// </summary>
        public void DisplayDeletePortalForm (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The form itself is built by displayDeletePortalFormGuts so that DeletePortal can
            // show the same form again after a deletion.
            displayDeletePortalFormGuts("Delete a Portal", userHash, responseBodyArrayList);
            
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal Options", true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
    
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }



        /// <summary>
        /// Writes the delete form. Its only variable part is the heading text sTitle: "Delete a
        /// Portal" from DisplayDeletePortalForm and "Portal Deleted" from DeletePortal.
        /// </summary>
        public void displayDeletePortalFormGuts (String sTitle, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String cellpad = (String) userHash["ColCellPadding"];
            int    ipad    = 0;
            if ((cellpad != null) && (cellpad.CompareTo("") != 0))  ipad = (Convert.ToInt32((String) cellpad));

            String sString = null;
        
            // The form posts to Default.aspx?deletePortal. The dropdown's field name PortalID is
            // the one DeletePortal reads.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?deletePortal", responseBodyArrayList);
            
            AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);            
        
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            sString = "Pull down the menu to select the Portal you want to";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sString, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);
            
            // The dropdown is fed from PortalIndex, with PortalID and Title as the named columns,
            // and it has no where clause, so it is built from the table as it stands when the form
            // is written.
            AppendHtmlDropdownMenuFedFromTable("PortalID",
                                               1,
                                               "PortalIndex",
                                               "", "",
                                               "PortalID", "",
                                               "",
                                               "Title",
                                               "", "",
                                               "", "",
                                               "", "",
                                               "", "",
                                               60,
                                               userHash,
                                               responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            // Opening and closing order here mirrors the create form: the frame is concluded
            // first, then the form.
            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }



        /// <summary>
        /// Removes a portal chosen in the delete form. All its parameter rows in Portals are
        /// removed first. The PortalIndex row is then either deleted or blanked, depending on the
        /// ID. On success the page shows the delete form again with a confirmation heading.
        /// </summary>
        public void DeletePortal (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The current HttpRequest is expected in userHash under "HttpRequest". The cast fails
            // if another type is stored there.
            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
              
            String sPortalID   = httpRequest["PortalID"];
            
            Boolean bDone = false;
            // Only a missing or empty PortalID is treated as blank. For example, the text "x"
            // passes this check and is handled by the conversions below.
            if ((sPortalID == null) || (sPortalID.Length == 0)) {bDone = true;}
    
            if (bDone)
            {
                AppendHtmlTotalFeedbackMessage("Delete a Portal",
                                               "You left a field blank on the Portal Deletion page.",
                                               "The role was not deleted.",
                                               "",
                                               "",
                                               userHash, responseBodyArrayList);
                return;
            } 

            // Parameter rows go first. SqlNumber turns non-integer text into NULL, which no
            // PortalID equals under standard SQL comparison, so such input removes nothing.
            String  cmdString   = "delete from Portals where PortalID = " + SqlNumber(sPortalID);
            int     iThingsDone = SubmitSQLExecuteNonQuery (cmdString, userHash);

            // This parses the posted text a second time. Convert.ToInt32 throws FormatException
            // for text that is not an integer, so reaching this point requires integer input.
            int     iInt = System.Convert.ToInt32(sPortalID.ToString());

            // The ID decides between removal and blanking. For example, if
            // c.identityPortalIDinPortalIndexTable were 10, portal 7 would have its PortalIndex
            // row deleted and portal 12 would keep its row.
            if (iInt < c.identityPortalIDinPortalIndexTable)
            {
                cmdString   = "delete from PortalIndex where PortalID = " + SqlNumber(sPortalID);
            }
            else
            {
                // A kept row loses its owner, creation time and title. Because ListPortals skips
                // empty titles, a blanked portal no longer appears in the list, but its PortalID
                // row remains.
                cmdString = "update PortalIndex set OwnerID = 0, TimeCreated = '', Title = '' where PortalID = " + SqlNumber(sPortalID);
            }

            // Success is judged only by this statement's row count. The count from the parameter
            // delete above is overwritten here.
            iThingsDone = SubmitSQLExecuteNonQuery (cmdString, userHash);

            // A nonzero count means the PortalIndex row was deleted or blanked. A PortalID with no
            // index row gives 0 and the failure message, even if parameter rows were removed
            // earlier.
            if (iThingsDone != 0)
            {
              // SetUpPortals runs after the database change and before the page is built.
              // CreatePortal and ReconfigurePortal follow the same order.
              SetUpPortals(userHash, responseBodyArrayList);

              // The delete form is shown again under the heading "Portal Deleted". It is built
              // after the change, so the user can pick another portal straight away.
              displayDeletePortalFormGuts("Portal Deleted", userHash, responseBodyArrayList);
              
              AppendHtmlBreak(responseBodyArrayList);
              BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal Options", true, responseBodyArrayList);
                  AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                  displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);
                  AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
              ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            
              AppendHtmlBreak(responseBodyArrayList);
              AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                // This branch writes only the feedback message, without the option menu.
                AppendHtmlTotalFeedbackMessage("Portal Not Deleted",
                                               "An error has occured",
                                               "The portal was not deleted",
                                               "",
                                               "",
                                               userHash, responseBodyArrayList);
             }   
        }          



        /// <summary>
        /// The first of two reconfiguration steps. The page shows a dropdown of portals whose form
        /// posts to Default.aspx?reconfigureSpecificPortal. There
        /// DisplayReconfigureSpecificPortalForm reads the chosen PortalID and shows the editable
        /// values.
        /// </summary>
        public void DisplayReconfigurePortalForm (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlHeading("Reconfigure an Existing Portal", true, false, 2, userHash, responseBodyArrayList);            

            String cellpad = (String) userHash["ColCellPadding"];
            int    ipad    = 0;
            if ((cellpad != null) && (cellpad.CompareTo("") != 0))  ipad = (Convert.ToInt32((String) cellpad));

            String  sColor     = (String)  userHash["FillColor1"];

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The frame is opened before the form here. The two are then concluded frame first,
            // form second.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureSpecificPortal", responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the portal you want", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);
        
            BeginHtmlSizedTable(true,1,0,ipad,0,"",sColor,responseBodyArrayList);
            
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal", false, responseBodyArrayList);
            // The dropdown has the same source and columns as the one in the delete form, and its
            // field name PortalID is what the next step reads.
            AppendHtmlDropdownMenuFedFromTable("PortalID",
                                               1,
                                               "PortalIndex",
                                               "", "",
                                               "PortalID", "",
                                               "",
                                               "Title",
                                               "", "",
                                               "", "",
                                               "", "",
                                               "", "",
                                               60,
                                               userHash,
                                               responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlNewParagraph(responseBodyArrayList);

            // The button sends only the PortalID selection. All editing happens on the page built
            // by DisplayReconfigureSpecificPortalForm.
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
    
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal Options", true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }



        /// <summary>
        /// The second reconfiguration step. It looks up the chosen portal's owner and title in
        /// PortalIndex, fetches its five parameters through the getters, and emits a form prefilled
        /// with them. That form posts to Default.aspx?reconfigurePortal, where ReconfigurePortal
        /// applies the edits.
        /// </summary>
        public void DisplayReconfigureSpecificPortalForm (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The PortalID arrives from the dropdown in the form emitted by
            // DisplayReconfigurePortalForm.
            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
    
            String sPortalID   = httpRequest["PortalID"];
            
            Boolean bDone = false;
            // A missing or empty PortalID stops the method with a message before any query is
            // made.
            if ((sPortalID == null) || (sPortalID.Length == 0)) {bDone = true;}
    
            if (bDone)
            {
                AppendHtmlTotalFeedbackMessage("Reconfigure a Portal",
                                               "You left a field blank on the Reconfigure Portal page.",
                                               "The portal was not modified.",
                                               "",
                                               "",
                                               userHash, responseBodyArrayList);
                return;
            }    

            String    sOwnerID      = "";
            String    sTitle        = "";
            // SqlNumber keeps the lookup numeric. Text that is not an integer becomes NULL and
            // finds no row.
            String    cmdString     = "Select OwnerID, Title from PortalIndex where PortalID = " + SqlNumber(sPortalID);
            SqlDataReader dreader   = SubmitSqlExecuteReader(cmdString, true, userHash);
            // If no reader comes back, or it has no row, sOwnerID and sTitle stay "" and the page
            // still renders with blank defaults.
            if (dreader != null)
            {  if (dreader.Read())
               {  
                        // The owner is turned into text so it can be passed as the value the owner
                        // dropdown starts with.
                        sOwnerID     = "" + (int) dreader["OwnerID"];
                        sTitle       = (String) dreader["Title"];
                        if (sTitle != null) sTitle = sTitle.Trim(); else sTitle = "";
               }
               dreader.Close();
            }


            // Get the old values so they can appear as defaults.
            int iPortalID = System.Convert.ToInt32(sPortalID);

            // Each getter is called with the parsed ID, and its result becomes the default for the
            // matching field. The conversion just above throws FormatException for non-integer
            // text, as in DeletePortal.
            String sDomainName = GetPortalDomainName(iPortalID, userHash, responseBodyArrayList);
            String sCourseID = GetPortalCourseID(iPortalID, userHash, responseBodyArrayList);
            String sRoleID = GetPortalRoleID(iPortalID, userHash, responseBodyArrayList);
            String sTicketOfficeID = GetPortalTicketOfficeID(iPortalID, userHash, responseBodyArrayList);
            String sDatabaseConnectionString = GetPortalDatabaseConnectionString(iPortalID, userHash, responseBodyArrayList);
            
            
            AppendHtmlHeading("Reconfigure a Portal", true, false, 2, userHash, responseBodyArrayList);            

    
            String cellpad = (String) userHash["ColCellPadding"];
            int    ipad    = 0;
            if ((cellpad != null) && (cellpad.CompareTo("") != 0))  ipad = (Convert.ToInt32((String) cellpad));
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // This form posts to Default.aspx?reconfigurePortal. The field names below are the
            // ones ReconfigurePortal reads.
            BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?reconfigurePortal", responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the portal named", true, responseBodyArrayList);
            // The stored title is first decoded from the coded form that CreatePortal and
            // ReconfigurePortal write, then escaped, so it shows as literal text. For example, a
            // title containing "<b>" is displayed as those characters rather than as markup.
            String str = EscapeHtmlMarkup(ConvertHtmlHexCodesToChars(sTitle,false)) + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, str, true, responseBodyArrayList);
            // This field carries the chosen PortalID into the next post. Without it,
            // ReconfigurePortal would not know which portal to update.
            AppendHtmlField(null, 3, "PortalID", sPortalID.ToString(), 0, 0, true, responseBodyArrayList); 
                 
            String sColor = (String)  userHash["FillColor1"];
            BeginHtmlSizedTable(true,1,0,ipad,0,"",sColor,responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
            // The Title field gets the decoded title, so the user edits plain text.
            // ReconfigurePortal codes it again before storing it.
            AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(sTitle,false), 70, 252, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Domain Name", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
            AppendHtmlField("", 1, "DomainName", ConvertHtmlHexCodesToChars(sDomainName,false), 70, 252, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Connection String", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,2,"",null);
            AppendHtmlField("", 1, "ConnectionString", ConvertHtmlHexCodesToChars(sDatabaseConnectionString,false), 70, 252, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you know the following information, you can pull down the", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "menus and provide it now, or you can make these assignments later on.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The default role, if any, sets the role that unauthenticated users will play.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Choose a Ticket office if you want to enable users to register for more privileges.", true, responseBodyArrayList);
        
            BeginHtmlSizedTable(true,1,0,ipad,0,"",sColor,responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal Owner", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
            // Besides the same source and columns as the create form, this call also passes
            // "UserID" and sOwnerID, so the current owner can be chosen as the starting entry.
            AppendHtmlDropdownMenuFedFromTable("OwnerID",
                                               1,
                                               "Users",
                                               "None Right Now",
                                               "0",
                                               "UserID",
                                               "UserType < 4", // Whereclause for Owner
                                               "",
                                               "LastName", ", ",
                                               "FirstName", " -- ",
                                               "SerfName", "",
                                               "", "UserID", sOwnerID,
                                               60,
                                               userHash,
                                               responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Course", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
            // The course dropdown passes "CourseID" with the current value sCourseID, so the
            // stored course can start selected.
            AppendHtmlDropdownMenuFedFromTable("CourseID",
                                               1,
                                               "Courses",
                                               "None Right Now",
                                               "0",
                                               "CourseID",
                                               "", // Where clause
                                               "", // No Group By
                                               "Title",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "CourseID", sCourseID,
                                               60,
                                               userHash,
                                               responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
        
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Default Role", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
            // Roles come from RolesIndex, and the current value comes from sRoleID. The role is
            // parameter 3, which the create form always sets to "0".
            AppendHtmlDropdownMenuFedFromTable("RoleID",
                                               1,
                                               "RolesIndex",
                                               "None Right Now",
                                               "0",
                                               "RoleID",
                                               "", // Where clause
                                               "", // No Group By
                                               "Title",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "RoleID", sRoleID,
                                               60,
                                               userHash,
                                               responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
        
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList,2,3,"",null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList,2,1,"",null);
            // Ticket offices come from TicketOfficeIndex, and the current value comes from
            // sTicketOfficeID, which is parameter 4.
            AppendHtmlDropdownMenuFedFromTable("TicketOfficeID",
                                               1,
                                               "TicketOfficeIndex",
                                               "None Right Now",
                                               "0",
                                               "TicketOfficeID",
                                               "", // Where clause
                                               "", // No Group By
                                               "Title",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "",
                                               "TicketOfficeID", sTicketOfficeID,
                                               60,
                                               userHash,
                                               responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            ConcludeHtmlTableRow(responseBodyArrayList);

            
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlNewParagraph(responseBodyArrayList);
            
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the changes, press the Reconfigure button.", true, responseBodyArrayList);

            // Submitting sends the hidden PortalID together with every edited field to the
            // reconfigurePortal action.
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Portal Options", true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }



        /// <summary>
        /// Creates a portal from the creation form's post. It checks the required fields and
        /// rejects a title already present in PortalIndex. It then takes a new PortalID, inserts
        /// the PortalIndex row, and only if that insert succeeds adds the five parameter rows.
        /// </summary>
        public void CreatePortal(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
    
            // Only Title and DomainName are required. The other fields may be null. SqlQuote(null)
            // returns null, which concatenates as empty text, and SqlNumber(null) gives NULL, so a
            // missing OwnerID is written as NULL.
            String sTitle        = httpRequest["Title"];
            String sDomainName   = httpRequest["DomainName"];
            String sDBconnString = httpRequest["ConnectionString"];
            String sOwnerID      = httpRequest["OwnerID"];
            String sCourseID     = httpRequest["CourseID"];
            String sRoleID       = httpRequest["RoleID"];
            String sTOid         = httpRequest["TicketOfficeID"];

            // Exit if a required field was blank
            
            if ((sTitle == null) || (sTitle.CompareTo("") == 0) || (sDomainName == null) || (sDomainName.CompareTo("") == 0) )
            {
                AppendHtmlTotalFeedbackMessage("Portal Not Created",
                                               "The portal was not created because of a blank",
                                               "not completed on the Portal Creation page.",
                                               "",
                                               "",
                                               userHash, responseBodyArrayList);
                return;
            }

            // Make sure the indicated portal doesn't already exist.
                
            String cmdString = "select PortalID from PortalIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";     
            // The lookup compares against the coded title, the same form that is written on insert
            // and on update, so two titles collide only if their coded forms are equal.
            Boolean bPortalExists = false;
            // Any non-null scalar, meaning at least one matching PortalID, counts as an existing
            // portal and stops the creation.
            Object objPortalExists = SubmitSqlExecuteScalar (cmdString, userHash);
            if (objPortalExists != null) {bPortalExists = true;}

            if (bPortalExists)
            {
                AppendHtmlTotalFeedbackMessage("Portal Not Created",
                                               "The portal \"" + sTitle + "\"",
                                               "was not created because it already exists.",
                                               "",
                                               "The title must be unique.",
                                               userHash, responseBodyArrayList);
                return;
            }


            // Go create the new portal.
            
            int iPortalID = GetIdentityForColumnInTable("PortalIndex", "PortalID", userHash, responseBodyArrayList);

            // A result of 0 is not used as an ID. A second call is made, and its result is used as
            // returned.
            if (iPortalID == 0)
            {
                iPortalID = GetIdentityForColumnInTable("PortalIndex", "PortalID", userHash, responseBodyArrayList);   // First call takes care of ! linkage key.
            }

            // The getTime() result of the JavaDate object is written as text into TimeCreated.
            JavaDate date = new JavaDate();
            // The values are positional, so their order (ID, owner, creation time, title) must
            // match the PortalIndex column order. ListPortals and
            // DisplayReconfigureSpecificPortalForm later read these columns by name.
            cmdString = "insert into PortalIndex values (" + iPortalID + ", " + SqlNumber(sOwnerID) + ", '" + date.getTime() + "', '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "')";
            int iDateInsertion = SubmitSQLExecuteNonQuery(cmdString, userHash);


            // Parameter rows are written only after the PortalIndex insert succeeds. Each row
            // holds the portal ID, a parameter number and the text value, and ReconfigurePortal
            // updates them by the same numbers: 1 domain name, 2 course, 3 role, 4 ticket office,
            // 5 connection string.
            if (iDateInsertion != 0)
            {
                // Insert the parameters in this portal into the Portals table.
            
                cmdString = "insert into Portals values (" + iPortalID + ", 1, '" + SqlQuote(sDomainName) + "')";
                iDateInsertion = SubmitSQLExecuteNonQuery(cmdString, userHash);

                // Course, role and ticket office IDs are stored as quoted text, not as numbers.
                // For example, a CourseID of 14 is stored as the value '14'.
                cmdString = "insert into Portals values (" + iPortalID + ", 2, '" + SqlQuote(sCourseID) + "')";
                iDateInsertion = SubmitSQLExecuteNonQuery(cmdString, userHash);

                cmdString = "insert into Portals values (" + iPortalID + ", 3, '" + SqlQuote(sRoleID) + "')";
                iDateInsertion = SubmitSQLExecuteNonQuery(cmdString, userHash);

                cmdString = "insert into Portals values (" + iPortalID + ", 4, '" + SqlQuote(sTOid) + "')";
                iDateInsertion = SubmitSQLExecuteNonQuery(cmdString, userHash);

                cmdString = "insert into Portals values (" + iPortalID + ", 5, '" + SqlQuote(sDBconnString) + "')";
                iDateInsertion = SubmitSQLExecuteNonQuery(cmdString, userHash);

                // Send the final page for this activity.
                
                SetUpPortals(userHash, responseBodyArrayList);
                
                // The confirmation page is built after SetUpPortals has run on the new rows, and
                // it ends with the usual option menu.
                AppendHtmlHeading("Portal Created", true, false, 2, userHash, responseBodyArrayList);            
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The portal was created as you requested.", true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }   
            else
            {
                // This branch is reached when the PortalIndex insert affected no rows, in which
                // case no parameter rows were written.
                String sString = "";
                sString = "The portal \"" + sTitle + "\" was not created.";           
                AppendHtmlTotalFeedbackMessage("Portal Not Created",
                                               "An error has occurred.",
                                               sString,
                                               "",
                                               "",
                                               userHash, responseBodyArrayList);
             }   
        }            



        /// <summary>
        /// Applies the edits posted by the form from DisplayReconfigureSpecificPortalForm. It first
        /// updates the owner and title in PortalIndex, and only if that hits a row does it update
        /// the five numbered parameter rows. TimeCreated is left unchanged.
        /// </summary>
        public void ReconfigurePortal(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
    
            // PortalID comes from the hidden field of the reconfiguration form, not from anything
            // the user typed.
            String sPortalID     = httpRequest["PortalID"];
            String sTitle        = httpRequest["Title"];
            String sDomainName   = httpRequest["DomainName"];
            String sDBconnString = httpRequest["ConnectionString"];
            String sOwnerID      = httpRequest["OwnerID"];
            String sCourseID     = httpRequest["CourseID"];
            String sRoleID       = httpRequest["RoleID"];
            String sTOid         = httpRequest["TicketOfficeID"];

            // Exit if a required field was blank
            
            if ((sTitle == null) || (sTitle.CompareTo("") == 0) || (sDomainName == null) || (sDomainName.CompareTo("") == 0) )
            {
                AppendHtmlTotalFeedbackMessage("Portal Not Modified",
                                               "The portal was not created because of a blank",
                                               "not completed on the Reconfigure Portal page.",
                                               "",
                                               "",
                                               userHash, responseBodyArrayList);
                return;
            }

            // The title is coded in the same way as in CreatePortal. No uniqueness check is made
            // here, so renaming a portal to an existing title is not refused.
            String cmdString = "update PortalIndex set OwnerID = " + SqlNumber(sOwnerID) + ", Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "' where PortalID = " + SqlNumber(sPortalID);     
            int iThingsDone = SubmitSQLExecuteNonQuery(cmdString, userHash);

            
            // A PortalID that matches no row, including NULL from SqlNumber, gives 0 and the
            // failure message, and then no parameter row is touched.
            if (iThingsDone != 0)
            {
                // Update the parameters in this portal into the Portals table.
            
                cmdString = "update Portals set value = '" + SqlQuote(sDomainName) + "' where PortalID = " + SqlNumber(sPortalID) + " and Parameter = 1"; 
                // These statements only change existing rows. A portal that has no row for some
                // parameter number still has none afterwards. The numbers 1–5 match the ones used
                // in CreatePortal.
                iThingsDone = SubmitSQLExecuteNonQuery(cmdString, userHash);

                cmdString = "update Portals set value = '" + SqlQuote(sCourseID) + "' where PortalID = " + SqlNumber(sPortalID) + " and Parameter = 2"; 
                iThingsDone = SubmitSQLExecuteNonQuery(cmdString, userHash);

                cmdString = "update Portals set value = '" + SqlQuote(sRoleID) + "' where PortalID = " + SqlNumber(sPortalID) + " and Parameter = 3"; 
                iThingsDone = SubmitSQLExecuteNonQuery(cmdString, userHash);

                cmdString = "update Portals set value = '" + SqlQuote(sTOid) + "' where PortalID = " + SqlNumber(sPortalID) + " and Parameter = 4"; 
                iThingsDone = SubmitSQLExecuteNonQuery(cmdString, userHash);

                cmdString = "update Portals set value = '" + SqlQuote(sDBconnString) + "' where PortalID = " + SqlNumber(sPortalID) + " and Parameter = 5"; 
                iThingsDone = SubmitSQLExecuteNonQuery(cmdString, userHash);


                // Send the final page for this activity.
                
                SetUpPortals(userHash, responseBodyArrayList);
                
                // The confirmation page follows SetUpPortals, matching the order used after create
                // and delete.
                AppendHtmlHeading("Portal Reconfigured", true, false, 2, userHash, responseBodyArrayList);            
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The portal was reconfigured as you requested.", true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayPortalGenericWhatToDoMenu (userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }   
            else
            {
                // Reached when the PortalIndex update changed no row. The posted title is echoed
                // in the message.
                String sString = "";
                sString = "The portal \"" + sTitle + "\" was not reconfigured.";           
                AppendHtmlTotalFeedbackMessage("Portal Not Reconfigured",
                                               "An error has occurred.",
                                               sString,
                                               "",
                                               "",
                                               userHash, responseBodyArrayList);
             }   
        }            



        // Escapes a text value for use inside a quoted SQL literal.

        private static String SqlQuote(String sValue)
        {
            // A null value stays null. Callers place the result between single quotes, where a
            // null gives empty text.
            if (sValue == null) return null;
            // Each apostrophe is doubled, which is how a quote is written inside a SQL string
            // literal. For example, O'Neil becomes O''Neil. No other character is changed.
            return sValue.Replace("'", "''");
        }



        // Returns the value as an integer literal, or NULL if it is not an integer.

        private static String SqlNumber(String sValue)
        {
            // The result is placed into SQL without quotes, so it has to be either integer digits
            // or the word NULL.
            int iValue;
            // TryParse uses its default integer style, which accepts surrounding spaces and a
            // sign. For example, " -3 " gives "-3". The result is written back from the parsed
            // value, so it contains only the digits and sign.
            if (Int32.TryParse(sValue, out iValue)) return iValue.ToString();
            // Anything that is not a 32-bit integer gives NULL, including null input, "3.5", "abc"
            // and "2147483648", which overflows. In a where clause, NULL matches no row under
            // standard SQL comparison.
            return "NULL";
        }


    }   // End of class Portal.

}   // End of namespace Serf.
