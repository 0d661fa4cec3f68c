//Import relevant .NET classes
using System;
using System.Collections;
using System.Web;

using System.Data.SqlClient;
using System.Security.Cryptography;

namespace Serf

{
///// CreateUser class //////////////////////////////////////
public class CreateUser : Utility
{
/**
   * Constructor for objects of type CreateUser.
**/
public CreateUser()
{
}

/**
   * CreateSystemStaff() generates a web page displaying
   * instructions on how to finish creating a user
   * who will have System Staff privileges.
**/

public void createSystemStaff(Hashtable userHash,
                              ArrayList responseBodyArrayList)
{
// The number 1 is the user type that addUserToTable writes into the new Users row and passes on to
// the form shown after the result. The five create methods differ only in this value, which runs
// from 1 to 5.
int iUserType = 1;
addUserToTable( iUserType, userHash, responseBodyArrayList );

}

/**
   * CreateAdministrator() generates a web page displaying
   * instructions on how to finish creating a user
   * who will have Administrator privileges.
**/

public void createAdministrator(Hashtable userHash,
                                ArrayList responseBodyArrayList)
{
// The value 2 is stored as the user type of the new row.
int iUserType = 2;
addUserToTable( iUserType, userHash, responseBodyArrayList );
}


/**
   * CreateInstructor() generates a web page displaying
   * instructions on how to finish creating a user
   * who will have Instructor privileges.
**/

public void createInstructor(Hashtable userHash,
                             ArrayList responseBodyArrayList)
{
// The value 3 is stored as the user type of the new row.
int iUserType = 3;
addUserToTable( iUserType, userHash, responseBodyArrayList );
}


/**
   * CreateAssistant() generates a web page displaying
   * instructions on how to finish creating a user
   * who will have Assistant privileges.
**/

public void createAssistant(Hashtable userHash,
                            ArrayList responseBodyArrayList)
{
// The value 4 is stored as the user type of the new row.
int iUserType = 4;
addUserToTable( iUserType, userHash, responseBodyArrayList );
}


/**
   * CreateStudent() generates a web page displaying
   * instructions on how to finish creating a user
   * who will have Student privileges.
**/

public void createStudent(Hashtable userHash,
                          ArrayList responseBodyArrayList)
{
// The value 5 is stored as the user type of the new row.
int iUserType = 5;
addUserToTable( iUserType, userHash, responseBodyArrayList );
}


/**
   * AddUserToTable() generates a web page displaying
   * feedback regarding the attempt to finsh creating a user.
**/

public void addUserToTable(int iUserType,
                           Hashtable userHash,
                           ArrayList responseBodyArrayList)
{
    // The user-name check and the token check both write this flag. Each check is followed at once
    // by a test that returns on true, so a result from the first check never carries into the
    // second test.
    bool bUserExists = false;
    String sSQLCommand = "";
    // The caller must put the current HttpRequest into userHash under "HttpRequest". Its indexer
    // looks up each field by name across the request's collections.
    HttpRequest requestData = (HttpRequest) userHash[ "HttpRequest" ];    

    String sFirstName = requestData[ "FirstName" ];
    // Null and empty text both count as blank, but text of only spaces passes. Each check in this
    // run writes one feedback page and returns before any database call.
    if (sFirstName == null ||  sFirstName.CompareTo( "" ) == 0)
    {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                                            "The user was not created because the First Name field was blank.",
                                            "",
                                            "Click your browser's Back button to try again.",
                                            "",
                                            userHash,
                                            responseBodyArrayList );
            return;
    }

    String sLastName = requestData[ "LastName" ];
    if (sLastName == null ||  sLastName.CompareTo( "" ) == 0)
    {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                                            "The user was not created because the Last Name field was blank.",
                                            "",
                                            "Click your browser's Back button to try again.",
                                            "",
                                            userHash,
                                            responseBodyArrayList );
            return;
    }

    String sUserName = requestData[ "SerfName" ];
    String sPassword = requestData[ "Password" ];
    String sTicketID = requestData[ "Token" ];

     // A token and a name with a password are alternatives. If Token is blank, SerfName and
     // Password must both be given. If Token is filled in, either of them may be left blank.
     if (sTicketID == null ||  sTicketID.CompareTo( "" ) == 0)
     {
         if (sUserName == null ||  sUserName.CompareTo( "" ) == 0 ||
             sPassword == null ||  sPassword.CompareTo( "" ) == 0 )
         {
             AppendHtmlTotalFeedbackMessage( "User Not Created",
                                            "The user was not created because the Token field was blank,",
                                            "and you did not supply a Serf name and password.",
                                            "<br>If you leave the Token field blank,",
                                            "you must supply both a Serf name and a password.<br><br>Click your browser's Back button to try again.",
                                            userHash,
                                            responseBodyArrayList );
             return;
         }
     }

    // The name is checked for uniqueness only when one was supplied, so an entry that has only a
    // token skips this lookup.
    if (sUserName != null &&  sUserName.CompareTo( "" ) != 0)
    {
        // Now check whether there is already a user with the same user name.
       bUserExists = doesUserAlreadyExist( sUserName,
                                           userHash,
                                           responseBodyArrayList );
    }

    if (bUserExists == true)
    {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                                            "The user was not created because the Serf name",
                                            HttpUtility.HtmlEncode( sUserName ),
                                            "has already been taken by another user.",
                                            "Every Serf name must be unique.<br><br>Click your browser's Back button to try again.",
                                            userHash,
                                            responseBodyArrayList );
            return;
    }


    // The token is checked for uniqueness only when one was supplied.
    if (sTicketID != null &&  sTicketID.CompareTo( "" ) != 0)
    {
        // Now check whether there is already a ticket with the same ticket ID.
        bUserExists = doesTicketAlreadyExist( sTicketID,
                                              userHash,
                                              responseBodyArrayList );
    }

    if (bUserExists == true)
    {
            AppendHtmlTotalFeedbackMessage( "User Not Created",
                                            "The user was not created because the token",
                                            HttpUtility.HtmlEncode( ConvertHtmlHexCodesToChars( sTicketID, false ) ),
                                            "has already been assigned to another user.",
                                            "Every Serf token must be unique.<br><br>Click your browser's Back button to try again.",
                                            userHash,
                                            responseBodyArrayList );
            return;
    }

   // Get the next userID from the global unique identifier "table".
    int iNewUserID = GetIdentityForColumnInTable( "Users",
                                                  "UserID",
                                                  userHash,
                                                  responseBodyArrayList );
    // GetIdentityForColumnInTable returns 0 to signal failure. This method writes no feedback of
    // its own in that case, so any error page comes from that call.
    if (iNewUserID == 0)
    {    // an error occurred
        return;
    }
     // The values follow the Users column order: ID, user name, password, first name, last name,
     // user type, two empty text columns, token, and two zero columns. Each text value goes
     // through ConvertCriticalCharsToHtmlHexCodes before it is placed inside single quotes.
     sSQLCommand = "insert into Users values (" +
                    iNewUserID  + ", '" +
                    ConvertCriticalCharsToHtmlHexCodes( sUserName.ToString() ) + "', '" +
                    ConvertCriticalCharsToHtmlHexCodes( sPassword.ToString() ) + "', '" +
                    ConvertCriticalCharsToHtmlHexCodes( sFirstName.ToString() ) + "', '" +
                    ConvertCriticalCharsToHtmlHexCodes( sLastName.ToString() ) + "', " +
                    iUserType + ", '', '', '" +
                    ConvertCriticalCharsToHtmlHexCodes( sTicketID.ToString() ) + "', 0, 0)";

     // Any row count other than zero is taken as success. Zero rows leads to the error branch
     // below.
     int iNumberOfRowsAffected = SubmitSQLExecuteNonQuery( sSQLCommand, userHash );

     if (iNumberOfRowsAffected != 0)
     {
         AppendHtmlHeading( "New User Created", true, false, 2, userHash, responseBodyArrayList );
         String outputString = "";
         BeginHtmlGenericFieldFrame(
             true,
             "",
             7,
             userHash,
             responseBodyArrayList );
         // The confirmation text depends on which fields were given. With name "ann" and token
         // "T1", the first line reads The user name "ann" has been created, then outputString
         // becomes "and the", and the second line reads and the ticket "T1" has been created. With
         // only a token, outputString stays empty, becomes "The", and the line reads The ticket
         // "T1" has been created. With only a name, no ticket line appears.
         if (sUserName != null &&  sUserName.CompareTo( "" ) != 0)
         {
             outputString = "The user name \"" + HttpUtility.HtmlEncode( sUserName ) + "\" has been created";
             AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, outputString, true, responseBodyArrayList );
             if (sTicketID != null &&  sTicketID.CompareTo( "" ) != 0)
                  outputString = "and the";
         }
         if (outputString.CompareTo( "" ) == 0)
             outputString = "The";
         if (sTicketID != null &&  sTicketID.CompareTo( "" ) != 0)
         {
             outputString = outputString + " ticket \"" + HttpUtility.HtmlEncode( ConvertHtmlHexCodesToChars( sTicketID, false ) ) + "\" has been created";
             AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, outputString, true, responseBodyArrayList );
         }

         // This line always closes the sentence with the person's name, whichever of the lines
         // above were written.
         outputString = "for the person named " + HttpUtility.HtmlEncode( sFirstName ) + " " + HttpUtility.HtmlEncode( sLastName ) + ".";
         AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, outputString, true, responseBodyArrayList );
         ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
     }

     else    // an error occured
     {
         // The error branch opens the frame before writing the heading, so its heading sits inside
         // the frame. The success branch writes its heading before the frame.
         BeginHtmlGenericFieldFrame(
             true,
             "",
             7,
             userHash,
             responseBodyArrayList );
         AppendHtmlHeading( "User Not Created", true, false, 2, userHash, responseBodyArrayList );
         AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "An error has occured; the new user has not been created.", true, responseBodyArrayList );
         ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
     }
     
    // Both the success and the error outcome end with a break and the SystemRequest form for the
    // same user type. The early returns above skip this step and show only their feedback message.
    AppendHtmlBreak( responseBodyArrayList );
    SystemRequest sysReq = new SystemRequest();
    sysReq.displayCreateNewUserForm( iUserType, userHash, responseBodyArrayList );

}

}    // end class CreateUser

}   // end namespace Serf
