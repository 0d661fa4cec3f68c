using System;
using System.Collections; 

namespace Serf
{
  public class Roles : Utility
  {
    public Roles()
    {
    }

    /// <summary>
    /// Shows the roles landing page: instructions, the six role actions, and then the general menu
    /// for the user's type and level.
    /// </summary>
    public void DisplayRolesMenu(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      // A blank or missing padding setting leaves the padding at 0. Non-numeric text here makes
      // Convert.ToInt32 throw.
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}
      
      string FillColor1 = (string) userHash["FillColor1"];

       
      // define the routine's title bar
      AppendHtmlHeading("Role Options", true, false, 2, userHash, responseBodyArrayList);

      // display the generic menu instructions in its own table
      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Serf roles enable you to assign privileges to certain groups of users.", true, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "If the role you want does not exist, you can create a new role.", true, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Then you assign to that role the privileges people serving in that role should have.", true, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "To give someone a role's privileges, you give the person that role.", true, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "What would you like to do?  Click one of the options listed below.", true, responseBodyArrayList);

      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function displayRolesMenu


    /// <summary>
    /// Builds the shared list of links to the six role actions. Each link targets c.sMyIPAddress,
    /// so every link depends on that address being correct.
    /// </summary>
    public void displayRolesGenericWhatToDoMenu(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // generate the table that will position the text menu
      BeginHtmlSizedTable(true, 1, 0, 12, 0, "", "ffffff", responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

      // define the text of the menu's options
      string sMenuText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ListRoles\">List the Roles</a>";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sMenuText, true, responseBodyArrayList);
      
      sMenuText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateRole\">Create a New Role</a>";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sMenuText, true, responseBodyArrayList);
      
      sMenuText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteRole\">Delete a Role</a>";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sMenuText, true, responseBodyArrayList);

      sMenuText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ReconfigureRole\">Reconfigure a Role</a>";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sMenuText, true, responseBodyArrayList);

      sMenuText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?GiveRolePrivileges\">Give Privileges to a Role</a>";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sMenuText, true, responseBodyArrayList);
      
      sMenuText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?AssignRole\">Assign/Unassign a Person a Role</a>";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sMenuText, true, responseBodyArrayList);
      

      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
    } // end function displayRolesGenericWhatToDoMenu
    

    public void ListRoles(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // define the routine's title bar
      AppendHtmlHeading("Roles", true, false, 2, userHash, responseBodyArrayList);

      string sql = "Select * from RolesIndex order by RoleID";
      System.Data.SqlClient.SqlDataReader dr = SubmitSqlExecuteReader(sql,true, userHash);
      // A null reader is treated as a failed query, and the SQL text is shown on the page. A query
      // that simply returns no rows still goes through the other branch.
      if (dr==null)
      {
          BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
          string sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
          AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sql, true, responseBodyArrayList);
          ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      }
      else
      {
          // The reader is handed to the renderer and closed only afterwards, so the renderer must
          // finish reading before this method continues.
          AppendHtmlDataReader(dr, "Roles", true, 16, 4, false, userHash, responseBodyArrayList);
          dr.Close();
      }

      // tack on a break before appending the menus
      AppendHtmlBreak(responseBodyArrayList);

      // retype the menu in a box
      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function ListRoles

    
    
    public void DisplayCreateRoleForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // get a sample size for the borders from the Hashtable and determine an optimum
      // pad around all cells in the table -- default is 0
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}
      
      string FillColor1 = (string) userHash["FillColor1"];

      // The form posts to createRole. CreateRole expects the field names Title and OwnerID used
      // below.
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?createRole", responseBodyArrayList);
      AppendHtmlHeading("Create a New Role", true, false, 2, userHash, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blank to give this role a title.", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,"Then select the person who will own this role.", true, responseBodyArrayList);
      
      BeginHtmlSizedTable(true, 1, 0, ColCellPaddingInt, 0, "", FillColor1, responseBodyArrayList);

        BeginHtmlTableRow(responseBodyArrayList);
          BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
          
          BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // The title field allows up to 252 characters as typed. Hex-coding in CreateRole can
            // make the stored text longer than what was typed.
            AppendHtmlField("", 1, "Title", null, 70, 252, true, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
          
        BeginHtmlTableRow(responseBodyArrayList);
          BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Owner", false, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
          
          BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // Only users with UserType below 4 are listed. The leading "None Right Now" entry
            // posts 0, which CreateRole stores as the owner.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1,"Users", "None Right Now", "0","UserID", "UserType < 4","","LastName", ", ","FirstName", " -- ","SerfName","","","", "", 60, userHash, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
        
      ConcludeHtmlTable(responseBodyArrayList, true);

      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash,"To create the role, click the Create button.", true, responseBodyArrayList);
      AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function DisplayCreateRoleForm
    

    public void DisplayDeleteRoleForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // The same inner form is reused after a successful delete with a different heading, which is
      // why it is split out with its title as a parameter.
      displayDeleteRoleFormGuts("Delete a Role", userHash, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
      } // end function DisplayDeleteRoleForm
    

    public void displayDeleteRoleFormGuts(string sTitle, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // get a sample size for the borders from the Hashtable and determine an optimum
      // pad around all cells in the table -- default is 0
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}

      string sText = null;
      
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?deleteRole", responseBodyArrayList);
      AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      
      sText = "Pull down the menu to select the Role you want to";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);
      // The role list comes straight from RolesIndex with no filter, so roles whose titles were
      // blanked by an earlier delete still appear here.
      AppendHtmlDropdownMenuFedFromTable("RoleID", 1, "RolesIndex", "", "", "RoleID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
      
      AppendHtmlBreak(responseBodyArrayList);
      AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      
      ConcludeHtmlForm(true, responseBodyArrayList);
      
    } // end function displayDeleteRoleFormGuts


    public void DeleteRole(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];

      // get the form values     
      string RoleID = httpRequest["RoleID"];
      
      bool bMustReturnRolesMenu = false;
      // A missing, empty or non-numeric RoleID sends back only a feedback message, and nothing is
      // deleted.
      if ( (RoleID==null) || (RoleID.Length==0) || !IsSqlInteger(RoleID) ) {bMustReturnRolesMenu = true;}      

      // NOTE:  Depending on the outcome of the checks made in the block below, finish
      // deleting this role or return the form asking for data
      if (bMustReturnRolesMenu==true)
      {
        AppendHtmlTotalFeedbackMessage("Delete a Role", "You left a field blank on the Role Deletion page.", "The role was not deleted.", "", "", userHash, responseBodyArrayList);
      }
      else
      {
        // delete all existing roles assigned to this role before deleting the Roles from the index entry
        string sql = "delete from Roles where RoleID = " + RoleID;
        int iNumRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);

        // RoleID already passed IsSqlInteger, so this conversion cannot throw for format or range.
        int iRoleID = Convert.ToInt32(RoleID.ToString());
        // Role IDs below c.identityRoleIDinRolesIndexTable have their RolesIndex row removed
        // outright. Rows at or above that value are kept with a zero owner and an empty title, so
        // the row itself stays in the table.
        if (iRoleID < c.identityRoleIDinRolesIndexTable)
        {
          sql = "delete from RolesIndex where RoleID = " + RoleID; // there are no associated roles at this point
        }
        else
        {
          // An emptied title is what keeps this row out of the assign-roles page, which skips
          // blank titles. The row still appears in the dropdowns fed from RolesIndex and in
          // ListRoles.
          sql = "update RolesIndex set OwnerID = 0, Title = '' where RoleID = " + RoleID;
        }
        
        iNumRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);      
        // Zero rows affected means no RolesIndex row had this ID, and the page reports an error
        // even though the Roles delete above has already run.
        if (iNumRowsAffected != 0)
        {
          // On success the delete form is shown again, titled "Role Deleted", so another role can
          // be removed straight away.
          displayDeleteRoleFormGuts("Role Deleted", userHash, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);
        
          BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
          AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
          AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
          displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
          AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
          ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
          AppendHtmlBreak(responseBodyArrayList);

          // tack on the generic menu, if the person is a guru or better
          AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
        } // end if
        else
        {
          AppendHtmlTotalFeedbackMessage("Role Not Deleted", "An error has occured", "The role was not deleted", "","", userHash, responseBodyArrayList);
        } // end else
        
      } // end else
    } // end function DeleteRole 


    public void DisplayReconfigureRoleForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // define the routine's title bar
      AppendHtmlHeading("Reconfigure an Existing Role", true, false, 2, userHash, responseBodyArrayList);

      // get a sample size for the borders from the Hashtable and determine an optimum
      // pad around all cells in the table -- default is 0
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}
      
      string FillColor1 = (string) userHash["FillColor1"];

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureSpecificRole", responseBodyArrayList);

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the role you want", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,"to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);
      
      BeginHtmlSizedTable(true, 1, 0, ColCellPaddingInt, 0, "", FillColor1, responseBodyArrayList);
        BeginHtmlTableRow(responseBodyArrayList);
          
          BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role", false, responseBodyArrayList);
            AppendHtmlDropdownMenuFedFromTable("RoleID", 1, "RolesIndex", "", "", "RoleID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);

        ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlNewParagraph(responseBodyArrayList);
        
      AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      
      ConcludeHtmlForm(true, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function DisplayReconfigureRoleForm


    public void DisplayReconfigureSpecificRoleForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];

      // get the form values     
      string RoleID = httpRequest["RoleID"];
      
      bool bMustReturnReconfigureRolesMenu = false;
      if ( (RoleID==null) || (RoleID.Length==0) || !IsSqlInteger(RoleID) ) {bMustReturnReconfigureRolesMenu = true;}      

      // NOTE:  Depending on the outcome of the checks made in the block below, finish
      // modifying this role or return the form asking for data
      if (bMustReturnReconfigureRolesMenu==true)
      {
        AppendHtmlTotalFeedbackMessage("Reconfigure a Role", "You left a field blank on the Reconfigure Role page.", "The role was not modified.", "", "", userHash, responseBodyArrayList);
        return;
      } // end if

      // determine if the role exists -- if so, get its owner and title
      string sOwnerID = "";
      string Title = "";
      
      // If the role is not found or the reader is null, the page is still drawn, with an empty
      // title and the owner dropdown left unselected.
      string sql = "Select OwnerID, Title from RolesIndex where RoleID = " + RoleID;
      System.Data.SqlClient.SqlDataReader dr = SubmitSqlExecuteReader(sql, true, userHash);
      if (dr!=null)
      {
        if (dr.Read())
        {
          // This cast assumes a non-null int column. A DBNull value would throw here rather than
          // fall through to the blank default.
          sOwnerID = "" + (int) dr["OwnerID"];     

          // A DBNull title would fail this cast, so the null branch on the next line only covers a
          // null reference.
          Title = (string) dr["Title"];
          if (Title!=null) {Title = Title.Trim();} else {Title = "";}
          
        } // end if
        dr.Close();
      } // end if

      // define the routine's title bar
      AppendHtmlHeading("Reconfigure a Role", true, false, 2, userHash, responseBodyArrayList);

      // get a sample size for the borders from the Hashtable and determine an optimum
      // pad around all cells in the table -- default is 0
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}
      
      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureRole", responseBodyArrayList);
      
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the role named", true, responseBodyArrayList);
      // Titles are stored hex-coded, so they are decoded before they are shown or used to fill the
      // edit field.
      string sSentence = ConvertHtmlHexCodesToChars(Title, false) + ".";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sSentence, true, responseBodyArrayList);        
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Make your changes in the fields below.", true, responseBodyArrayList);

      // even though the role ID will never change, you still need a foundation for
      // permitting the updates in the nextstep
      AppendHtmlField(null, 3, "RoleID", RoleID.ToString(), 0, 0,true, responseBodyArrayList);

      string FillColor1 = (string) userHash["FillColor1"];
      BeginHtmlSizedTable(true, 1, 0, ColCellPaddingInt, 0, "", FillColor1, responseBodyArrayList);

        BeginHtmlTableRow(responseBodyArrayList);
          BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Owner", false, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
          
          BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // use the value in the OwnerID column of the RolesIndex table to display or update the dropdown menu for this field
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1,"Users", "None Right Now", "0","UserID", "UserType < 4","","LastName", ", ","FirstName", " -- ", "SerfName","","" ,"UserID", sOwnerID, 60, userHash, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
          
        BeginHtmlTableRow(responseBodyArrayList);
          BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
          
          BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlField("", 1, "Title",ConvertHtmlHexCodesToChars(Title, false), 70, 252, true, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
        
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlNewParagraph(responseBodyArrayList);

      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash,"To register the changes, press the Reconfigure button.", true, responseBodyArrayList);
      AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function DisplayReconfigureSpecificRoleForm


    public void CreateRole(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];
      
      string Title = httpRequest["Title"];
      string OwnerID = httpRequest["OwnerID"];      

      // NOTE:  Depending on the outcome of the checks made in the block below, finish
      // creating this role or return the form asking for data
      if ( (Title==null) || (Title.CompareTo("")==0) || !IsSqlInteger(OwnerID) )
      {
        AppendHtmlTotalFeedbackMessage("Role Not Created", "The role was not created because of a blank", "not completed on the Role Creation page.", "", "", userHash, responseBodyArrayList);
        return;
      } // end if

      // make sure no same-named role with this title exists
      string sql = "select RoleID from RolesIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(Title) + "'";
      bool bMustReturnCreateRoleForm=false;
      object oScalar = SubmitSqlExecuteScalar(sql, userHash);
      // Any row found, whatever its RoleID, counts as a clash. That includes a title reused by a
      // role that was renamed earlier.
      if (oScalar!=null) {bMustReturnCreateRoleForm=true;}
                    
      // NOTE:  If a role already exists with the same title, complain and don't create another one
      if (bMustReturnCreateRoleForm==true)
      {
        // The title comes from the request, so it is HTML-encoded before it is echoed back into
        // the page.
        AppendHtmlTotalFeedbackMessage("Role Not Created", "The role \"" + System.Web.HttpUtility.HtmlEncode(Title) +"\"", "was not created because it already exists.", "","The title must be unique.", userHash, responseBodyArrayList);
        return;
      } // end if
      
      // NOTE:  Get the next identity value for the RolesIndex table; if the first attempt
      // returns 0, ask once more
      int iRoleID = GetIdentityForColumnInTable("RolesIndex", "RoleID", userHash, responseBodyArrayList);
      if (iRoleID==0)
      {
        iRoleID = GetIdentityForColumnInTable("RolesIndex", "RoleID", userHash, responseBodyArrayList);
      }
      
      // The values are positional, so the column order of RolesIndex must be RoleID, OwnerID,
      // Title. The title is stored hex-coded, matching the duplicate check above.
      sql = "insert into RolesIndex values (" + iRoleID + ", " + OwnerID + ", '" + ConvertCriticalCharsToHtmlHexCodes(Title) + "')";
      int iNumRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);

      // Zero rows affected leads to the error message, and the user's entry is not kept for a
      // retry.
      if (iNumRowsAffected != 0)
      {
        AppendHtmlHeading("Role Created", true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
        AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "The Role was created as you requested.", true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
        displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);

        // tack on the generic menu, if the person is a guru or better
        AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
      } // end if
      else
      {
        string sText = "";
        sText = "The role \"" + System.Web.HttpUtility.HtmlEncode(Title) + "\" was not created.";
        AppendHtmlTotalFeedbackMessage("Role Not Created", "An error has occurred.", sText, "", "", userHash, responseBodyArrayList);

      } // end else
      
    } // end function CreateRole 

    
    public void ReconfigureRole(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];

      // get the form values 
      string RoleID = httpRequest["RoleID"];
      string Title = httpRequest["Title"];
      string OwnerID = httpRequest["OwnerID"];      

      // NOTE:  Depending on the outcome of the checks made in the block below, finish
      // modifying this role or return the form asking for data
      if ( (Title==null) || (Title.CompareTo("")==0) || !IsSqlInteger(RoleID) || !IsSqlInteger(OwnerID) )
      {
        AppendHtmlTotalFeedbackMessage("Role Not Modified", "The role was not created because of a blank", "not completed on the Reconfigure Role page.", "", "", userHash, responseBodyArrayList);
        return;
      } // end if

      // NOTE:  You've got to update it sometime, so you might as well do it here.
      string sql = "update RolesIndex set OwnerID = " + OwnerID + ", Title = '" + ConvertCriticalCharsToHtmlHexCodes(Title) +"' where RoleID = " + RoleID;
      int iNumRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);

      // Zero rows affected means no role had this ID.
      if (iNumRowsAffected != 0)
      {
        AppendHtmlHeading("Role Reconfigured", true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The role was reconfigured as you requested.", true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
        displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        AppendHtmlBreak(responseBodyArrayList);

        // tack on the generic menu, if the person is a guru or better
        AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
      } // end if
      else
      {
        string sText = "";
        sText = "The role \"" + System.Web.HttpUtility.HtmlEncode(Title) + "\" was not reconfigured.";
        AppendHtmlTotalFeedbackMessage("Role Not Reconfigured", "An error has occurred.", sText, "", "", userHash, responseBodyArrayList);
      } // end else
 
    } // end function ReconfigureRole 




    public void displayGiveRolePrivilegesForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {

      // define the routine's title bar
      AppendHtmlHeading("Assign Privileges", true, false, 2, userHash, responseBodyArrayList);

      // get a sample size for the borders from the Hashtable and determine an optimum
      // pad around all cells in the table -- default is 0
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}
      
      string FillColor1 = (string) userHash["FillColor1"];

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?GiveSpecificRolePrivileges", responseBodyArrayList);

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the role you want", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,"to assign privileges, then click the Privileges button.", true, responseBodyArrayList);
      
      BeginHtmlSizedTable(true, 1, 0, ColCellPaddingInt, 0, "", FillColor1, responseBodyArrayList);
        BeginHtmlTableRow(responseBodyArrayList);
          BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role", false, responseBodyArrayList);
            AppendHtmlDropdownMenuFedFromTable("RoleID", 1, "RolesIndex", "", "", "RoleID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);      
        ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlNewParagraph(responseBodyArrayList);
        
      AppendHtmlSubmitButton("Privileges", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      
      ConcludeHtmlForm(true, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function displayGiveRolePrivilegesForm


    public void displayGiveSpecificRolePrivilegesForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];

      // get the form values     
      string RoleID = httpRequest["RoleID"];
      
      bool bMustReturnReconfigureRolesMenu = false;
      if ( (RoleID==null) || (RoleID.Length==0) || !IsSqlInteger(RoleID) ) {bMustReturnReconfigureRolesMenu = true;}      

      // NOTE:  Depending on the outcome of the checks made in the block below, finish
      // modifying this role or return the form asking for data
      if (bMustReturnReconfigureRolesMenu==true)
      {
        AppendHtmlTotalFeedbackMessage("Give Role Privileges", "You left a field blank on the Give Role Privileges page.", "The role was not modified.", "", "", userHash, responseBodyArrayList);
        return;
      } // end if

      // determine if the role exists -- if so, get its owner and title
      string sOwnerID = "";
      string Title = "";
      
      string sql = "Select OwnerID, Title from RolesIndex where RoleID = " + RoleID;
      System.Data.SqlClient.SqlDataReader dr = SubmitSqlExecuteReader(sql, true, userHash);
      if (dr!=null)
      {
        if (dr.Read())
        {
          sOwnerID = "" + (int) dr["OwnerID"];     

          Title = (string) dr["Title"];
          if (Title!=null) {Title = Title.Trim();} else {Title = "";}
          
        } // end if
        dr.Close();
      } // end if


      // define the routine's title bar
      AppendHtmlHeading("Give a Role Privileges", true, false, 2, userHash, responseBodyArrayList);

      // get a sample size for the borders from the Hashtable and determine an optimum
      // pad around all cells in the table -- default is 0
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}
      
      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      // The form posts to giveSpecificRolePrivileges, the handler that saves the ticked boxes. The
      // earlier selection form posts to GiveSpecificRolePrivileges, which opens this page.
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?giveSpecificRolePrivileges", responseBodyArrayList);
      
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "You chose to assign privileges to the role named", true, responseBodyArrayList);
      string sSentence = ConvertHtmlHexCodesToChars(Title, false) + ".";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sSentence, true, responseBodyArrayList);        
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Make your changes in the fields below.", true, responseBodyArrayList);

      // even though the role ID will never change, you still need a foundation for
      // permitting the updates in the nextstep
      AppendHtmlField(null, 3, "RoleID", RoleID.ToString(), 0, 0,true, responseBodyArrayList);

      string FillColor1 = (string) userHash["FillColor1"];
      BeginHtmlSizedTable(true, 1, 0, ColCellPaddingInt, 0, "", FillColor1, responseBodyArrayList);

        // privilegesTypeCodesArrayList and privilegesNamesArrayList are read by the same index, so
        // they must hold the same number of entries in matching order.
        for (int z=0; z<c.privilegesTypeCodesArrayList.Count; z++)
        {        
          int iPrivilegeTypeCode = (int) c.privilegesTypeCodesArrayList[z];
          string sPrivilegeName = (string) c.privilegesNamesArrayList[z];

          BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
              // One query runs per privilege code, so drawing this page costs one database round
              // trip for each listed privilege.
              bool bRoleHasPrivilege = DoesRoleHavePrivilege(RoleID, iPrivilegeTypeCode, userHash, responseBodyArrayList);
              // Each checkbox is named by its privilege code and posts "Yes" when ticked.
              // GiveSpecificRolePrivileges reads the request by these same names.
              AppendHtmlCheckbox(iPrivilegeTypeCode.ToString(), "Yes", bRoleHasPrivilege, "", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);                
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPrivilegeName, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
          ConcludeHtmlTableRow(responseBodyArrayList);                                  
        } // end for           

      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlNewParagraph(responseBodyArrayList);

      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash,"To register the changes, press the Reconfigure button.", true, responseBodyArrayList);
      AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function displayGiveSpecificRolePrivilegesForm
 




    public void GiveSpecificRolePrivileges(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];
           
      // get the form values
      string RoleID = httpRequest["RoleID"];

      // Unlike the form pages, this only tests IsSqlInteger, which already rejects null and empty
      // text.
      if (!IsSqlInteger(RoleID))
      {
        AppendHtmlTotalFeedbackMessage("Give Role Privileges", "No valid role was selected.", "The privileges were not modified.", "", "", userHash, responseBodyArrayList);
        return;
      } // end if

      // wipe the existing privileges for this role
      string sql = "delete from privileges where roleid = " + RoleID;
      int iNumRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);

      // add new entries for the user settings TRUE values
      int iPrivilegesAssigned = 0;
      for (int z=0; z<c.privilegesTypeCodesArrayList.Count; z++)
      {
        int iPrivilegeTypeCode = (int) c.privilegesTypeCodesArrayList[z];

        // Only codes in c.privilegesTypeCodesArrayList are read, so extra form fields are ignored
        // and each code is inserted at most once.
        string sTFValue = httpRequest[iPrivilegeTypeCode.ToString()];
        if ( (sTFValue!=null) && (sTFValue.Equals("Yes")) )
        {
          // The values are positional, so the column order of privileges must be role ID, then
          // privilege code.
          sql = "insert into privileges values (" + RoleID + ", " + iPrivilegeTypeCode + ")";
          iNumRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);
          // The count shown to the user includes every attempted insert, whatever the insert
          // returned.
          iPrivilegesAssigned = iPrivilegesAssigned + 1;
        } // end if
      } // end for

      AppendHtmlHeading("Privileges Reconfigured", true, false, 2, userHash, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "The privileges were reconfigured as you requested.", true, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Number of privileges assigned: " + iPrivilegesAssigned, true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function GiveSpecificRolePrivileges 
 
 



    public void displayAssignRoleForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {

      // define the routine's title bar
      AppendHtmlHeading("Assign/Unassign Roles to Users", true, false, 2, userHash, responseBodyArrayList);

      // get a sample size for the borders from the Hashtable and determine an optimum
      // pad around all cells in the table -- default is 0
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}
      
      string FillColor1 = (string) userHash["FillColor1"];

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?AssignRolesToUser", responseBodyArrayList);

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the user to whom you want", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,"to assign roles, then click the Roles button.", true, responseBodyArrayList);
      
      BeginHtmlSizedTable(true, 1, 0, ColCellPaddingInt, 0, "", FillColor1, responseBodyArrayList);
        BeginHtmlTableRow(responseBodyArrayList);
          BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "User", false, responseBodyArrayList);
            // Users with UserType below 6 can be given roles. This is a wider set than the owner
            // dropdowns, which use UserType below 4.
            AppendHtmlDropdownMenuFedFromTable("UserID", 1,
              "Users", 
              "", "", "UserID",
              "UserType < 6",
              "", "LastName", ", ", 
              "FirstName", " -- ", 
              "SerfName", "", "", 
              "", "", 60, userHash, responseBodyArrayList);
          ConcludeHtmlTableCell(responseBodyArrayList);      
        ConcludeHtmlTableRow(responseBodyArrayList);
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlNewParagraph(responseBodyArrayList);
        
      AppendHtmlSubmitButton("Roles", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function displayAssignRoleForm


    public void displayAssignRolesToUserForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];

      // get the form values      
      string UserID = httpRequest["UserID"];
      
      bool bMustReturnAssignRoleMenu = false;
      if ( (UserID==null) || (UserID.Length==0) || !IsSqlInteger(UserID) ) {bMustReturnAssignRoleMenu = true;}      

      // NOTE:  Depending on the outcome of the checks made in the block below, finish
      // adding this person or return the form asking for data
      if (bMustReturnAssignRoleMenu==true)
      {
        AppendHtmlTotalFeedbackMessage("Assign Roles to Users", "You left a field blank on the Assign Roles to Users page.", "The roles were not modified.", "", "", userHash, responseBodyArrayList);
        return;
      } // end if

      // determine if the user exists (which it should) -- if so, get the first and last
      // names of the person
      string FirstName = "";
      string LastName = "";
      string SerfName = "";
      
      string sql = "Select FirstName, LastName, SerfName from Users where UserID = " + UserID;
      System.Data.SqlClient.SqlDataReader dr = SubmitSqlExecuteReader(sql, true, userHash);
      if (dr!=null)
      {
        if (dr.Read())
        {
          FirstName = (string) dr["FirstName"];
          if (FirstName!=null) {FirstName = FirstName.Trim();} else {FirstName = "";}

          LastName = (string) dr["LastName"];
          if (LastName!=null) {LastName = LastName.Trim();} else {LastName = "";}

          SerfName = (string) dr["SerfName"];
          if (SerfName!=null) {SerfName = SerfName.Trim();} else {SerfName = "";}        
        } // end if
        dr.Close();
      } // end if

      // define the routine's title bar
      AppendHtmlHeading("Assign Roles to a User", true, false, 2, userHash, responseBodyArrayList);
      
      // get a sample size for the borders from the Hashtable and determine an optimum
      // pad around all cells in the table -- default is 0
      string ColCellPadding = (string) userHash["ColCellPadding"];
      int ColCellPaddingInt = 0;
      if ( (ColCellPadding!=null) && (ColCellPadding.CompareTo("")!=0) ) {ColCellPaddingInt = Convert.ToInt32(ColCellPadding);}

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?assignRolesToUser", responseBodyArrayList);

      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "You chose to assign roles to the user named", true, responseBodyArrayList);
      string sSentence = ConvertHtmlHexCodesToChars(FirstName, false) +" " + ConvertHtmlHexCodesToChars(LastName, false);
      // The Serf name is added only when the user has one, for example "Ann Lee whose Serf name is
      // al."
      if (SerfName.Length>0) {sSentence = sSentence + " whose Serf name is " + ConvertHtmlHexCodesToChars(SerfName, false);}
      sSentence = sSentence + ".";
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sSentence, true, responseBodyArrayList);        
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Make your assignments in the fields below.", true, responseBodyArrayList);

      // even though the user ID will never change, you still need a foundation for
      // permitting the updates in the nextstep
      AppendHtmlField(null, 3, "UserID", UserID, 0, 0,true, responseBodyArrayList);


      string FillColor1 = (string) userHash["FillColor1"];
      BeginHtmlSizedTable(true, 1, 0, ColCellPaddingInt, 0, "", FillColor1, responseBodyArrayList);
      

        // -------------------------------------------------
        // NOTE:  Retrieve the role IDs and titles
        // -------------------------------------------------
        ArrayList roleIDArrayList = new ArrayList();
        ArrayList roleTitleArrayList = new ArrayList();

        int iRoleID = -1;
        string Title = null;
        // The roles are copied into lists and the reader is closed before any rows are drawn.
        // DoesUserHaveRole runs its own query for each row, so this reader cannot stay open while
        // those queries run.
        sql = "select RoleID, Title from RolesIndex order by Title";
        dr = SubmitSqlExecuteReader(sql, true, userHash);

        // The first Read is done here so that an empty table skips the loop. Each pass reads the
        // current row and then advances.
        if ( (dr!=null) && dr.Read() )
        {
          bool bKeepReading = true;
          while (bKeepReading==true)
          {
            iRoleID = (int) dr["RoleID"];

            Title = (string) dr["Title"];
            if (Title!=null) {Title = Title.Trim();} else {Title = "";}
          
            roleIDArrayList.Add(iRoleID);
            roleTitleArrayList.Add(Title);

            bKeepReading = dr.Read(); 
          } // end while
        }
        if (dr!=null) {dr.Close();}

        for (int z=0; z<roleIDArrayList.Count; z++)
        {
          iRoleID = (int) roleIDArrayList[z];     
          Title = (string) roleTitleArrayList[z];
           
          // Roles whose title is blank are not offered. This includes rows that DeleteRole kept
          // but emptied.
          if (Title.Length>0)
          {
            BeginHtmlTableRow(responseBodyArrayList);
              BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                bool bUserHasRole = DoesUserHaveRole(UserID, iRoleID, userHash, responseBodyArrayList);

                // Each checkbox is named by its role ID and posts "Yes" when ticked, which is what
                // AssignRolesToUser looks for.
                AppendHtmlCheckbox(iRoleID.ToString(), "Yes", bUserHasRole, "", false, responseBodyArrayList);
              ConcludeHtmlTableCell(responseBodyArrayList);

              BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);                
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(Title, false), false, responseBodyArrayList);
              ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);                                    
          } // end if
        } // end for  

            
      
      ConcludeHtmlTable(responseBodyArrayList, true);
      AppendHtmlNewParagraph(responseBodyArrayList);

      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash,"To register the changes, press the Reconfigure button.", true, responseBodyArrayList);
      AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      
      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Role Options", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function displayAssignRolesToUserForm
    

    public void AssignRolesToUser(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      System.Web.HttpRequest httpRequest = (System.Web.HttpRequest) userHash["HttpRequest"];
           
      // get the form values
      string UserID = httpRequest["UserID"];

      if (!IsSqlInteger(UserID))
      {
        AppendHtmlTotalFeedbackMessage("Assign Roles to Users", "No valid user was selected.", "The roles were not modified.", "", "", userHash, responseBodyArrayList);
        return;
      } // end if

      // wipe the existing roles for this user
      string sql = "delete from roles where userid = " + UserID;
      int iNumRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);

      // add new entries for the user settings TRUE values
      int iRolesAssigned = 0;

      // -------------------------------------------------
      // NOTE:  Retrieve the role IDs and titles
      // -------------------------------------------------
      ArrayList roleIDArrayList = new ArrayList();
      ArrayList roleTitleArrayList = new ArrayList();

      int iRoleID = -1;
      string Title = null;
      // The role list is built again from RolesIndex rather than from the posted form, so only
      // existing role IDs can be inserted. Rows with blank titles are also read here. They simply
      // post no "Yes", because their checkboxes were never drawn.
      sql = "select RoleID, Title from RolesIndex order by Title";
      System.Data.SqlClient.SqlDataReader dr = SubmitSqlExecuteReader(sql, true, userHash);

      if ( (dr!=null) && dr.Read() )
      {
        bool bKeepReading = true;
        while (bKeepReading==true)
        {
          iRoleID = (int) dr["RoleID"];

          Title = (string) dr["Title"];
          if (Title!=null) {Title = Title.Trim();} else {Title = "";}
          
          roleIDArrayList.Add(iRoleID);
          roleTitleArrayList.Add(Title);

          bKeepReading = dr.Read(); 
        } // end while
      }
      if (dr!=null) {dr.Close();}

      for (int z=0; z<roleIDArrayList.Count; z++)
      {
        iRoleID = (int) roleIDArrayList[z];
        
        string sTFValue = httpRequest[iRoleID.ToString()];
        if ( (sTFValue!=null) && (sTFValue.Equals("Yes")) )
        {
          // The values are positional, so the column order of roles must be user ID, then role ID.
          sql = "insert into roles values (" + UserID + ", " + iRoleID + ")";
          iNumRowsAffected = SubmitSQLExecuteNonQuery(sql, userHash);
          // The count shown to the user includes every attempted insert, whatever the insert
          // returned.
          iRolesAssigned = iRolesAssigned + 1;
        } // end if
      } // end for

      AppendHtmlHeading("Roles Reconfigured", true, false, 2, userHash, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true,"", 7, userHash, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "The roles were reconfigured as you requested.", true, responseBodyArrayList);
      AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Number of roles assigned: " + iRolesAssigned, true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      displayRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5,userHash, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      AppendHtmlBreak(responseBodyArrayList);

      // tack on the generic menu, if the person is a guru or better
      AppendHtmlOptionsForUserTypeAndLevel(true, userHash,c.bCenteringDueToSidebar, responseBodyArrayList);
    } // end function AssignRolesToUser 
 


    /// <summary>
    /// Returns true when any Privileges row matches the role and code. A non-numeric role ID
    /// returns false without querying. The response list is not used.
    /// </summary>
    public bool DoesRoleHavePrivilege(string sRoleID, int iPrivilegeTypeCode, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      bool bPrivilegeExists = false;
      if (!IsSqlInteger(sRoleID)) {return bPrivilegeExists;}
      
      string sql = "select * from Privileges where RoleID = " + sRoleID + " and privilegecode = " + iPrivilegeTypeCode;
      object oScalar = SubmitSqlExecuteScalar(sql, userHash);
      // Any non-null first column of the first row counts as a match, so a matching row whose
      // first column is NULL would read as no match.
      if (oScalar!=null) {bPrivilegeExists = true;}
      
      return bPrivilegeExists;
    } // end function DoesRoleHavePrivilege
    

    /// <summary>
    /// Returns true when a Roles row links this user and role. A non-numeric user ID returns false
    /// without querying.
    /// </summary>
    public bool DoesUserHaveRole(string sUserID, int iRoleID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      bool bPrivilegeExists = false;
      if (!IsSqlInteger(sUserID)) {return bPrivilegeExists;}
      
      string sql = "select * from Roles where UserID = " + sUserID + " and RoleID = " + iRoleID;
      object oScalar = SubmitSqlExecuteScalar(sql, userHash);
      if (oScalar!=null) {bPrivilegeExists = true;}
      return bPrivilegeExists;
    } // end function DoesUserHaveRole


    /// <summary>
    /// Accepts only an optional leading sign followed by digits, parsed with the invariant culture.
    /// Empty text, null, spaces, decimal points, thousands separators and values outside the Int32
    /// range all fail, so any string passing this check can be pasted straight into SQL text as a
    /// number. Example: "-12" passes; " 12", "1.0", "1,000" and "2147483648" fail.
    /// </summary>
    private bool IsSqlInteger(string sValue)
    {
      int iValue;
      return Int32.TryParse(sValue, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out iValue);
    } // end function IsSqlInteger
 
  } // end class Roles
} // end namespace Serf
