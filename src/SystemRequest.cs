/*
 * Builds administrative HTML pages for the Serf user database by appending fragments to a shared
 * response list, using helpers inherited from Utility. Each list method runs one fixed query
 * through SubmitSqlExecuteReader. A null reader produces an error frame that echoes the query
 * text; otherwise the method appends a heading and a table from AppendHtmlDataReader, then closes
 * the reader. The five create-form entry points pass a user type from 1 to 5 to
 * displayCreateNewUserForm, which chooses the postback action and the wording from that number.
 * Finding a user is a round trip: the find form posts to ?findUser, and findUser reads the posted
 * fields from the HttpRequest stored in userHash, builds a where clause from the non-blank fields,
 * shows the matches and redraws the form prefilled with what was entered.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
  public partial class SystemRequest : Utility
  {
    #region User Queries and Creation
    /// <summary>
    /// Does no setup. Every method gets its state from its userHash and responseBodyArrayList
    /// arguments or from inherited members such as c.
    /// </summary>
    public SystemRequest()
    {
    }

    /// <summary>
    /// Lists users whose UserType is 1, ordered by UserID. displayCreateNewSystemStaffForm creates
    /// users with this same code.
    /// </summary>
    public void listSystemStaff( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      String sSqlQuery1 = "Select * from Users where UserType = 1 order by UserID";
      // A null reader is the only failure signal checked. In that case there is nothing to close,
      // so Close is called only in the success branch.
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #region Error if no system staff were found in the database

      // A null reader selects the error frame. The raw query text is appended after the message so
      // the page shows exactly what was run.
      if (reader1 == null)
      {
          AppendHtmlHeading( "SQL Error Message", true, false, 2, userHash, responseBodyArrayList );
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          String sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
          ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
      }

      #endregion
      #region Else organize system staff in database by their ids and display them

      else
      {
          AppendHtmlHeading( "Serf System Staff Listing", true, false, 2, userHash, responseBodyArrayList );
          // AppendHtmlDataReader builds the table from the open reader, so Close has to come after
          // it. Closing first would leave no rows to read.
          AppendHtmlDataReader( reader1, "Serf System Staff Listing", true, 16, 4, false, userHash, responseBodyArrayList );
          reader1.Close();
      }

      #endregion

      #region Navigation Buttons

      // Runs after either branch, so the page ends with the break and the option buttons even when
      // the query failed.
      AppendHtmlBreak( responseBodyArrayList );
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Lists users whose UserType is 2, the same code displayCreateNewAdministratorForm passes on,
    /// ordered by UserID. The error and display branches work as in listSystemStaff.
    /// </summary>
    public void listAdministrators( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      String sSqlQuery1 = "Select * from Users where UserType = 2 order by UserID";
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #region Error if no administrators were found in the database

      if (reader1 == null)
      {
          AppendHtmlHeading( "SQL Error Message", true, false, 2, userHash, responseBodyArrayList );
          String sText = "";
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
          ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
      }

      #endregion
      #region Else organize administrators in database by their ids and display them

      else
      {
          AppendHtmlHeading( "Serf Administrator Listing", true, false, 2, userHash, responseBodyArrayList );
          AppendHtmlDataReader( reader1, "Serf Administrator Listing", true, 16, 4, false, userHash, responseBodyArrayList );
          reader1.Close();
      }

      #endregion

      #region Navigation Buttons

      AppendHtmlBreak( responseBodyArrayList );
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Lists users whose UserType is 3, the code used by displayCreateNewInstructorForm, ordered by
    /// UserID.
    /// </summary>
    public void listInstructors( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      String sSqlQuery1 = "Select * from Users where UserType = 3 order by UserID";
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #region Error if no instructors were found in the database

      if (reader1 == null)
      {
          AppendHtmlHeading( "SQL Error Message", true, false, 2, userHash, responseBodyArrayList );
          String sText = "";
          sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
          ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
      }

      #endregion
      #region Else organize instructors in database by their ids and display them

      else
      {
          AppendHtmlHeading( "Serf Instructor Listing", true, false, 2, userHash, responseBodyArrayList );
          AppendHtmlDataReader( reader1, "Serf Instructor Listing", true, 16, 4, false, userHash, responseBodyArrayList );
          reader1.Close();
      }

      #endregion

      #region Navigation Buttons

      AppendHtmlBreak( responseBodyArrayList );
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Lists users whose UserType is 4, the code used by displayCreateNewAssistantForm, ordered by
    /// UserID.
    /// </summary>
    public void listAssistants( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      String sSqlQuery1 = "Select * from Users where UserType = 4 order by UserID";
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #region Error if no assistants were found in the database

      if (reader1 == null)
      {
          AppendHtmlHeading( "SQL Error Message", true, false, 2, userHash, responseBodyArrayList );
          String sText = "";
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
          ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
      }

      #endregion
      #region Else organize assistants in database by their ids and display them

      else
      {
          AppendHtmlHeading( "Serf Assistant Listing", true, false, 2, userHash, responseBodyArrayList );
          AppendHtmlDataReader( reader1, "Serf Assistant Listing", true, 16, 4, false, userHash, responseBodyArrayList );
          reader1.Close();
      }

      #endregion

      #region Navigation Buttons

      AppendHtmlBreak( responseBodyArrayList );
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Lists users whose UserType is 5, the code used by displayCreateNewStudentForm, ordered by
    /// UserID.
    /// </summary>
    public void listStudents( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      String sSqlQuery1 = "Select * from Users where UserType = 5 order by UserID";
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #region Error if no students were found in the database

      if (reader1 == null)
      {
          AppendHtmlHeading( "SQL Error Message", true, false, 2, userHash, responseBodyArrayList );
          String sText = "";
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
          ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
      }

      #endregion
      #region Else organize students in database by their ids and display them

      else
      {
          AppendHtmlHeading( "Serf Student Listing", true, false, 2, userHash, responseBodyArrayList );
          AppendHtmlDataReader( reader1, "Serf Student Listing", true, 16, 4, false, userHash, responseBodyArrayList );
          reader1.Close();
      }

      #endregion

      #region Navigation Buttons

      AppendHtmlBreak( responseBodyArrayList );
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Has no UserType filter, so users of every type appear together in one table, ordered by
    /// UserID.
    /// </summary>
    public void listAllUsers( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      String sSqlQuery1 = "Select * from Users order by UserID";
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #region Error if no users were found in the database

      if (reader1 == null)
      {
          AppendHtmlHeading( "SQL Error Message", true, false, 2, userHash, responseBodyArrayList );
          String sText = "";
          sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
          ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
      }

      #endregion
      #region Else organize users in database by their ids and display them

      else
      {
          AppendHtmlHeading( "All Serf Users", true, false, 2, userHash, responseBodyArrayList );
          AppendHtmlDataReader( reader1, "All Serf Users", true, 16, 4, false, userHash, responseBodyArrayList );
          reader1.Close();
      }

      #endregion

      #region Navigation Buttons

      AppendHtmlBreak( responseBodyArrayList );
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Reads the States table. The query has no order by clause, so rows appear in whatever order
    /// the database returns them, unlike the user lists.
    /// </summary>
    public void listStates( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      String sSqlQuery1 = "Select * from States";
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #region Error if no states were found in the database

      if (reader1 == null)
      {
          AppendHtmlHeading( "SQL Error Message", true, false, 2, userHash, responseBodyArrayList );
          String sText = "";
          sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
          ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
      }

      #endregion
      #region Else display the states

      else
      {
          AppendHtmlHeading( "Serf User States", true, false, 2, userHash, responseBodyArrayList );
          AppendHtmlDataReader( reader1, "Serf User States", true, 16, 4, false, userHash, responseBodyArrayList );
          reader1.Close();
      }

      #endregion

      #region Navigation Buttons

      AppendHtmlBreak( responseBodyArrayList );
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Reads the Records table without an order by clause, so row order is whatever the database
    /// returns.
    /// </summary>
    public void listRecords( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      String sSqlQuery1 = "Select * from Records";
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #region Error if no records were found in the database

      if (reader1 == null)
      {
          AppendHtmlHeading( "SQL Error Message", true, false, 2, userHash, responseBodyArrayList );
          String sText = "";
          sText = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
          ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
      }

      #endregion
      #region Else display the records

      else
      {
          AppendHtmlHeading( "Serf User Records", true, false, 2, userHash, responseBodyArrayList );
          AppendHtmlDataReader( reader1, "Serf User Records", true, 16, 4, false, userHash, responseBodyArrayList );
          reader1.Close();
      }

      #endregion

      #region Navigation Buttons

      // Starts a new paragraph before the option buttons. Every other list method here appends a
      // break instead.
      AppendHtmlNewParagraph( responseBodyArrayList );
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Each of these five wrappers fixes a user type code: 2 administrator, 1 system staff, 3
    /// instructor, 4 assistant and 5 student. These are the same codes the list queries filter on.
    /// </summary>
    public void displayCreateNewAdministratorForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      displayCreateNewUserForm( 2, userHash, responseBodyArrayList );
    }

    public void displayCreateNewSystemStaffForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      displayCreateNewUserForm( 1, userHash, responseBodyArrayList );
    }

    public void displayCreateNewInstructorForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      displayCreateNewUserForm( 3, userHash, responseBodyArrayList );
    }

    public void displayCreateNewAssistantForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      displayCreateNewUserForm( 4, userHash, responseBodyArrayList );
    }

    public void displayCreateNewStudentForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      displayCreateNewUserForm( 5, userHash, responseBodyArrayList );
    }

    /// <summary>
    /// Draws one create-user form for the given type code. The code selects both the action the
    /// form posts to and the heading and prompt wording. The form has name fields, optional preset
    /// Serf name and password fields, a ticket field and a Create button.
    /// </summary>
    public void displayCreateNewUserForm( int iUserType, Hashtable userHash, ArrayList responseBodyArrayList )
    {
      #region Organizational Setup

      // ColCellPadding is stored as a string. A missing or empty value leaves padding at 0;
      // anything else is parsed by Convert.ToInt32, so "3" gives a padding of 3 and non-numeric
      // text throws.
      String sAux = (String) userHash [ "ColCellPadding" ];
      int iColCellPadding = 0;
      if (sAux != null && sAux.CompareTo("") != 0)
      {
        iColCellPadding = Convert.ToInt32(sAux);
      }
      // FillColor1 is read without a null check and handed unchanged to every sized table below.
      String sFillColor1 = (String) userHash [ "FillColor1" ];

      String sPostBackUrl = "http://" + c.sMyIPAddress;
      if (iUserType == 1)
      {
          sPostBackUrl = sPostBackUrl + "/Default.aspx?createSystemStaff";
      }
      if (iUserType == 2)
      {
          sPostBackUrl = sPostBackUrl + "/Default.aspx?createAdministrator";
      }
      if (iUserType == 3)
      {
          sPostBackUrl = sPostBackUrl + "/Default.aspx?createInstructor";
      }
      if (iUserType == 4)
      {
          sPostBackUrl = sPostBackUrl + "/Default.aspx?createAssistant";
      }
      if (iUserType == 5)
      {
          sPostBackUrl = sPostBackUrl + "/Default.aspx?createStudent";
      }
      // BeginHtmlForm takes the URL here, and only after that is sPostBackUrl reused for display
      // text. Moving this call below the next block would make the form post to a heading string.
      BeginHtmlForm( "post", true, sPostBackUrl, responseBodyArrayList );
      
      #endregion

      #region Generic Messages

          // From here on, sPostBackUrl holds the heading text for the chosen type, not a URL.
          if (iUserType == 1)
          {
              sPostBackUrl = "Create a Serf System Staff";
          }
          if (iUserType == 2)
          {
              sPostBackUrl = "Create a Serf Administrator";
          }
          if (iUserType == 3)
          {
              sPostBackUrl = "Create an Instructor";
          }
          if (iUserType == 4)
          {
              sPostBackUrl = "Create a Teaching Assistant";
          }
          if (iUserType == 5)
          {
              sPostBackUrl = "Create a Student";
          }
          AppendHtmlHeading( sPostBackUrl, true, false, 2, userHash, responseBodyArrayList );
          BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
          // The variable is reset to the prompt prefix and the type-specific noun is appended. For
          // type 3 the result is "Enter the real first name and last name of the new instructor."
          sPostBackUrl = "Enter the real first name and last name of the new ";
          if (iUserType == 1)
          {
              sPostBackUrl = sPostBackUrl + "system staff member.";
          }
          if (iUserType == 2)
          {
              sPostBackUrl = sPostBackUrl + "Serf administrator.";
          }
          if (iUserType == 3)
          {
              sPostBackUrl = sPostBackUrl + "instructor.";
          }
          if (iUserType == 4)
          {
              sPostBackUrl = sPostBackUrl + "teaching assistant.";
          }
          if (iUserType == 5)
          {
              sPostBackUrl = sPostBackUrl + "student.";
          }
          AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sPostBackUrl, true, responseBodyArrayList );

      #endregion

      #region First Name, Last Name

      // Each group of fields sits in its own one-row sized table that uses the configured padding
      // and fill color. The table, row and cell calls are concluded in reverse order of opening.
      BeginHtmlSizedTable( true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList );
      BeginHtmlTableRow( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );
      // Passing null as the value leaves the field empty. The third argument, here FirstName, is
      // the name under which the value is posted.
      AppendHtmlField( "First Name", 1, "FirstName", null, 15, 20, true, responseBodyArrayList );
      AppendHtmlField( "Last Name", 1, "LastName", null, 20, 30, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      ConcludeHtmlTableRow( responseBodyArrayList );
      ConcludeHtmlTable( responseBodyArrayList, true );

      #endregion

      #region Serf Name, Password

      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "If you want to preset this person's Serf name and password,", true, responseBodyArrayList );
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "do so in the Serf name and password fields.", true, responseBodyArrayList );

      BeginHtmlSizedTable( true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList );
      BeginHtmlTableRow( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );
      AppendHtmlField( "Serf Name", 1, "SerfName", null, 20, 50, true, responseBodyArrayList );
      // Password is added with field kind 2, while every other field in these forms uses 1.
      AppendHtmlField( "Password", 2, "Password", null, 12, 16, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      ConcludeHtmlTableRow( responseBodyArrayList );
      ConcludeHtmlTable( responseBodyArrayList, true );

      #endregion

      #region Ticket

      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "You may also set a unique ticket.  If you leave the Serf name and", true, responseBodyArrayList );
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "password fields blank, the person using this ticket can choose", true, responseBodyArrayList );
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "his or her own Serf name and password on the first logon.", true, responseBodyArrayList );

      BeginHtmlSizedTable( true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList );
      BeginHtmlTableRow( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );
      // The ticket input posts under the name Token, the same name the find form uses and findUser
      // reads.
      AppendHtmlField( "Ticket", 1, "Token", null, 19, 80, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      ConcludeHtmlTableRow( responseBodyArrayList );
      ConcludeHtmlTable( responseBodyArrayList, true );

      #endregion

      #region Submit

      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the new user.", true, responseBodyArrayList );
      AppendHtmlSubmitButton( "Create", false, responseBodyArrayList );

      // Closes the field frame opened after the heading first, then the form opened at the top,
      // matching the order in which they were opened.
      ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
      ConcludeHtmlForm( true, responseBodyArrayList );

      #endregion

      #region Navigation Buttons

      // Appended after the form is closed, so the option buttons are not part of the posted form.
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }


    /// <summary>
    /// Opens the form itself because displayGutsOfFindUserForm closes a form but never opens one.
    /// It passes four empty strings so the search fields start blank.
    /// </summary>
    public void displayFindUserForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      #region Page Prelims

      BeginHtmlForm( "post", true, "http://" + c.sMyIPAddress + "/Default.aspx?findUser", responseBodyArrayList );

      #endregion

      #region Page Title

      AppendHtmlHeading( "Find a User", true, false, 2, userHash, responseBodyArrayList );

      #endregion

      #region Enter Guts of Find Form

      // Must follow BeginHtmlForm. The guts method ends with ConcludeHtmlForm, which closes the
      // form opened above.
      displayGutsOfFindUserForm( "", "", "", "", userHash, responseBodyArrayList );

      #endregion

      #region Navigation Buttons

      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Draws the four search fields in a two-by-two table, prefilled with the given values,
    /// followed by a Find button. It closes both the field frame it opens and a form it does not
    /// open, so every caller must call BeginHtmlForm first.
    /// </summary>
    public void displayGutsOfFindUserForm( String sFirstName, String sLastName, String sSerfName, String sTicket, Hashtable userHash, ArrayList responseBodyArrayList )
    {
      #region Organizational Setup

      // Same padding parsing as in displayCreateNewUserForm: missing or empty gives 0, numeric
      // text is converted, and other text throws.
      String sAux = (String) userHash [ "ColCellPadding" ];
      int iColCellPadding = 0;
      if (sAux != null && sAux.CompareTo("") != 0)
      {
        iColCellPadding = Convert.ToInt32(sAux);
      }
      String sFillColor1 = (String) userHash [ "FillColor1" ];

      String sText = null;
      BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );

      #endregion
      
      #region Find Fields

      sText = "Enter as much information as you know about";
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
      sText = "the user you want to find.";
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );

      BeginHtmlSizedTable( true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList );
      BeginHtmlTableRow( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 3, "", null );
      // Field names FirstName, LastName, SerfName and Token are the keys findUser reads back from
      // the request. Renaming any of them here breaks the search for that field.
      AppendHtmlField( "First Name", 1, "FirstName", sFirstName, 15, 20, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 3, "", null );
      AppendHtmlField( "Last Name", 1, "LastName", sLastName, 20, 30, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      ConcludeHtmlTableRow( responseBodyArrayList );
      BeginHtmlTableRow( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 3, "", null );
      AppendHtmlField( "Serf Name", 1, "SerfName", sSerfName, 20, 50, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 3, "", null );
      AppendHtmlField( "Ticket", 1, "Token", sTicket, 19, 80, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      ConcludeHtmlTableRow( responseBodyArrayList );
      ConcludeHtmlTable( responseBodyArrayList, true );
      // The button submits to whatever action the caller's BeginHtmlForm set. Both callers in this
      // class use ?findUser.
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Click the Find button to find the user.", true, responseBodyArrayList );
      AppendHtmlSubmitButton( "Find", false, responseBodyArrayList );

      #endregion

      #region Wrap-Up

      // Closes the frame opened in the setup region, then the caller's form.
      ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
      ConcludeHtmlForm( true, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Handles a posted find form. It rejects an all-blank search, otherwise it queries Users with
    /// one equality test per filled field, shows the results or a not-found frame, and redraws the
    /// form below with the values entered.
    /// </summary>
    public void findUser( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      #region Setup

      // The HttpRequest comes from userHash. Its string indexer looks up a key across the query
      // string, form values, cookies and server variables.
      System.Web.HttpRequest request = (HttpRequest) userHash [ "HttpRequest" ];
      String sFirstName = request [ "FirstName" ];
      String sLastName = request [ "LastName" ];
      String sSerfName = request [ "SerfName" ];
      String sTicket = request [ "Token" ];

      #region If all text fields are blank, then display error message
      // Stops with a feedback message when all four fields are missing or empty. This check also
      // guarantees that at least one condition is appended below, so the where clause is never
      // left empty.
      if ( (sFirstName == null || sFirstName.CompareTo("") == 0)
        && (sLastName == null || sLastName.CompareTo("") == 0)
        && (sTicket == null || sTicket.CompareTo("") == 0)
        && (sSerfName == null || sSerfName.CompareTo("") == 0) )
      {
        AppendHtmlTotalFeedbackMessage ( "User Not Found", "The user was not found because the Find fields were all blank.", "You must fill in at least one of the Find fields.", "Click your browser's Back button to try again.", "", userHash, responseBodyArrayList );
        return ;
      }
      #endregion

      // Nulls become empty strings so the redrawn form receives empty values rather than null.
      // After this point the null checks below reduce to emptiness tests.
      if(sFirstName==null) {sFirstName = "";}
      if(sLastName==null) {sLastName = "";}
      if(sSerfName==null) {sSerfName = "";}
      if(sTicket==null) {sTicket = "";}
      // Records whether a condition has already been written, so " and " goes only between
      // conditions, whichever subset of fields is filled.
      bool appendedCondition = false;

      String sSqlQuery1 = "select * from Users where ";
      if (sFirstName != null && sFirstName.CompareTo("") != 0)
      {
        // Each value is passed through ConvertCriticalCharsToHtmlHexCodes and placed between
        // single quotes, so the column must equal the converted text exactly. For example, filling
        // only LastName and Token gives select * from Users where LastName = '…' and Ticket = '…'.
        sSqlQuery1 = sSqlQuery1 + "FirstName = '" + ConvertCriticalCharsToHtmlHexCodes(sFirstName) + "'";
        appendedCondition = true;
      }
      if (sLastName != null && sLastName.CompareTo("") != 0)
      {
        if (appendedCondition)
        {
          sSqlQuery1 = sSqlQuery1 + " and ";
        }

        // Conditions are always joined with and, so a row must match every filled field to be
        // returned.
        sSqlQuery1 = sSqlQuery1 + "LastName = '" + ConvertCriticalCharsToHtmlHexCodes(sLastName) + "'";
        appendedCondition = true;
      }
      if (sSerfName != null && sSerfName.CompareTo("") != 0)
      {
        if (appendedCondition)
        {
          sSqlQuery1 = sSqlQuery1 + " and ";
        }

        sSqlQuery1 = sSqlQuery1 + "SerfName = '" + ConvertCriticalCharsToHtmlHexCodes(sSerfName) + "'";
        appendedCondition = true;
      }
      if (sTicket != null && sTicket.CompareTo("") != 0)
      {
        if (appendedCondition)
        {
          sSqlQuery1 = sSqlQuery1 + " and ";
        }

        // The posted Token field is compared against the Ticket column.
        sSqlQuery1 = sSqlQuery1 + "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "'";
        appendedCondition = true;
      }

      // The finished query string is passed as the query text to SubmitSqlExecuteReader.
      SqlDataReader reader1 = SubmitSqlExecuteReader ( sSqlQuery1, true, userHash );

      #endregion

      #region Error if no users were found in the database

      // A null reader is reported as no users found. The generated query is shown beneath the
      // message so the user can see which conditions were applied.
      if (reader1 == null)
      {
        AppendHtmlHeading( "User Not Found", true, false, 2, userHash, responseBodyArrayList );
        BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
        String sText = "The following search did not find any users in your Serf database.<p>";
        AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList );
        AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, sSqlQuery1, true, responseBodyArrayList );
        ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
      }

      #endregion
      #region Else organize user and display it

      else
      {
        AppendHtmlHeading( "Find User Results", true, false, 2, userHash, responseBodyArrayList );
        AppendHtmlDataReader( reader1, "Find User Results", true, 16, 4, false, userHash, responseBodyArrayList );
        // Closed only after AppendHtmlDataReader has read the rows into the page.
        reader1.Close();
      }

      #endregion

      #region Enter Guts of Find Form

      // Opens a fresh form before calling the guts method, which closes it. This puts a prefilled
      // search form under the results so the search can be refined without going back.
      BeginHtmlForm( "post", true, "http://" + c.sMyIPAddress + "/Default.aspx?findUser", responseBodyArrayList );
      displayGutsOfFindUserForm( sFirstName, sLastName, sSerfName, sTicket, userHash, responseBodyArrayList );

      #endregion

      #region Navigation Buttons

      // Appended after both the results and the redrawn form, whichever branch ran above.
      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Pairs the roster form with the option buttons. Unlike the find form, the guts method here
    /// opens and closes its own form, so this wrapper does not call BeginHtmlForm.
    /// </summary>
    public void displayCreateAddStudentToRosterForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      #region Enter Guts of Add Student to Roster Form

      displayGutsOfCreateAddStudentToRosterForm( userHash, responseBodyArrayList );

      #endregion

      #region Navigation Buttons

      AppendHtmlOptionsForUserTypeAndLevel( true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );

      #endregion
    }

    /// <summary>
    /// Draws a form that posts to ?createAddStudentToRoster. It has name fields, a ticket field and
    /// an Add button, all inside one field frame.
    /// </summary>
    public void displayGutsOfCreateAddStudentToRosterForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      #region Organizational Setup

      // Same padding parsing as the other forms: missing or empty gives 0, and non-numeric text
      // makes Convert.ToInt32 throw.
      String sAux = (String) userHash [ "ColCellPadding" ];
      int iColCellPadding = 0;
      if (sAux != null && sAux.CompareTo("") != 0)
      {
        iColCellPadding = Convert.ToInt32(sAux);
      }
      String sFillColor1 = (String) userHash [ "FillColor1" ];

      // This form is opened here, so callers must not open one before calling this method.
      BeginHtmlForm("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?createAddStudentToRoster", responseBodyArrayList);

      #endregion

      #region Generic Messages

      // The heading is appended inside the form, after BeginHtmlForm, unlike the create-user form,
      // where the heading also follows the form start.
      AppendHtmlHeading ( "Add a Student to the Roster", true, false, 2, userHash, responseBodyArrayList );
      BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Enter the real first name and last name of the student", true, responseBodyArrayList );
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "you want to add to the current course roster.", true, responseBodyArrayList );

      #endregion

      #region First Name, Last Name
 
      BeginHtmlSizedTable( true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList );
      BeginHtmlTableRow( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );
      // Both name fields start empty and post as FirstName and LastName.
      AppendHtmlField( "First Name", 1, "FirstName", null, 15, 20, true, responseBodyArrayList );
      AppendHtmlField( "Last Name", 1, "LastName", null, 20, 30, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      ConcludeHtmlTableRow( responseBodyArrayList );
      ConcludeHtmlTable( responseBodyArrayList, true );
      
      #endregion

      #region Ticket

      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Enter the student's ticket.  If no student already has this ticket,", true, responseBodyArrayList );
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Serf will use this ticket to create a new student for you.", true, responseBodyArrayList );
      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Otherwise, Serf will add to the roster the student who has this ticket.", true, responseBodyArrayList );

      BeginHtmlSizedTable( true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList );
      BeginHtmlTableRow( responseBodyArrayList );
      BeginHtmlTableCell( responseBodyArrayList, 2, 2, "", null );
      // This field posts under the name Ticket, not Token as on the create and find forms, so
      // whatever reads this post must use the key Ticket.
      AppendHtmlField( "Ticket", 1, "Ticket", null, 19, 80, true, responseBodyArrayList );
      ConcludeHtmlTableCell( responseBodyArrayList );
      ConcludeHtmlTableRow( responseBodyArrayList );
      ConcludeHtmlTable( responseBodyArrayList, true );

      #endregion

      #region Submit

      AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Click the Add button to add the student to your course roster.", true, responseBodyArrayList );
      AppendHtmlSubmitButton( "Add", false, responseBodyArrayList );

      // Closes the field frame opened with the heading, then the form opened in the setup region.
      ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
      ConcludeHtmlForm( true, responseBodyArrayList );

      #endregion
    }

    #endregion


  }
}
