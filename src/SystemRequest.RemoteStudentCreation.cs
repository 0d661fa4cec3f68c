/*
 * Handles a remote request to create a student account and optionally place it on a roster, then
 * answers with the contents of a text response file. It also builds the HTML form through which a
 * visitor asks for a demo-course logon. RemoteStudentCreation reads its parameters from the
 * HttpRequest stored in userHash and checks them in a fixed order, using
 * validateKeyForRemoteUserCreation to match the key against the ticket. It then writes the Users
 * row and the optional Rosters row, and finally picks an OK or bad response file. Both public
 * entry points append their output to responseBodyArrayList and call CreateHtmlHeader only after
 * the body is complete.
 */
using System;
using System.Collections;
using System.IO;
using System.Data.SqlClient;
using System.Web;
using System.Net.Mail;
using System.Data.SqlTypes;
using System.Security.Cryptography;

namespace Serf
{
	public partial class SystemRequest : Utility
	{
    /// <summary>
    /// Expects userHash to hold the current HttpRequest under the key HttpRequest, and all output
    /// accumulates in responseBodyArrayList. The method returns nothing, so success or failure
    /// shows up only in which response file is copied into the body.
    /// </summary>
    public void RemoteStudentCreation(Hashtable userHash, string sUrlSourceOfRequest, ArrayList responseBodyArrayList)
    {
      // 3.3.2.2.04: This function implements a web service that can be
      // used to create a new user account and place that user into
      // a specified roster.  The web service expects to get the following arguments:
      // FirstName, LastName, SerfName, Password, Email, RosterID, Requestor, Ticket, and Key.
      // sUrlSourceOfRequest specifies which system initiated the request.

      // If there is a problem processing the request, this function will not directly display a message to the user.
      // Instead, this function determines an appropriate response filename based on whether the request was successful
      // or not and whether the requestor is known to Serf.  The response filename is a text file.  This function reads
      // that text file, removes line feeds and carriage returns from the file, and then appends the resulting response
      // text to the user's display area.

      CreateUser createUserObject = new CreateUser();

      // These defaults are overwritten by the request reads below, and HttpRequest's indexer
      // yields null for a parameter that is absent, which is why the validation checks null before
      // comparing with an empty string.
      string sFirstName = "";
      string sLastName = "";
      string sSerfName = "";
      string sPassword = "";
      string sEmail = "";
      string sTicket = "";
      string sRosterID = "";
      string sRequestor = "";
      string sKey = "";
      string s = "";
      string sResponseText = "";
      string sDebugMessage = "";
      JavaDate jDate;
      string sTime;
      // Starts true and is cleared by any failed check or failed insert; it alone decides between
      // the OK and bad response files at the end.
      bool bRequestOk = true;

      // Every trace message in this file needs both c.bSystemTrace and
      // c.bTraceRemoteStudentCreation to be on.
      if ((c.bSystemTrace)  && (c.bTraceRemoteStudentCreation))
      {
        jDate = new JavaDate();
        sTime = jDate.toLocaleString(); 
        sDebugMessage = "Pocessing RemoteStudentCreation request from " + sUrlSourceOfRequest + " at " + sTime;
		    WriteTraceMessage(sDebugMessage, userHash);
      }

      // HttpRequest's indexer searches the query string, form, cookies and server variables, so
      // these values can arrive through either a GET or a POST.
      HttpRequest systemRequest = (HttpRequest) userHash["HttpRequest"];
      sEmail = systemRequest["Email"];
      sFirstName = systemRequest["FirstName"];
      sLastName = systemRequest["LastName"];
      sSerfName = systemRequest["SerfName"];
      sPassword = systemRequest["Password"];
      sTicket = systemRequest["Ticket"];
      sRosterID = systemRequest["RosterID"];
      sRequestor = systemRequest["Requestor"];
      sKey = systemRequest["Key"];

      if ((c.bSystemTrace)  && (c.bTraceRemoteStudentCreation))
      {
        // The password is masked in the trace, but every other argument, including Ticket and Key,
        // is written exactly as received.
        sDebugMessage = "FirstName=" + sFirstName + " LastName=" + sLastName + " SerfName=" + sSerfName + " Password=" + "********" + " Ticket=" + sTicket + " Email=" + sEmail + " RosterID=" + sRosterID + " Requestor=" + sRequestor + " Key=" + sKey;
		    WriteTraceMessage(sDebugMessage, userHash);
      }


      // 3.3.5.1.32: Verify that all incoming values are meaningful.
      if ((sFirstName == null) || (sFirstName.ToString().CompareTo("") == 0) ||
          (sLastName == null) || (sLastName.ToString().CompareTo("") == 0) ||
          (sEmail == null) || (sEmail.ToString().CompareTo("") == 0) ||
          (sSerfName == null) || (sSerfName.ToString().CompareTo("") == 0) ||
          (sTicket == null) || (sTicket.ToString().CompareTo("") == 0) ||
          (sKey == null) || (sKey.ToString().CompareTo("") == 0) ||
          (sRequestor == null) || 
          (sRosterID == null) || (sRosterID.ToString().CompareTo("") == 0))
      {
        // The checks run in sequence and the first failure wins, so the key, duplicate-user and
        // duplicate-ticket checks run only for complete requests. Requestor is checked only for
        // null, so an empty Requestor passes and simply leads to the default response file later.
        bRequestOk = false;
        if ((c.bSystemTrace)  && (c.bTraceRemoteStudentCreation))
        {
          sDebugMessage = "failed to process RemoteStudentCreation request because one or more of the required variables was missing.";
		      WriteTraceMessage(sDebugMessage, userHash);
          sDebugMessage = "Serf requires FirstName, LastName, SerfName, Password, Ticket, Email, RosterID, Requestor, and Key";
		      WriteTraceMessage(sDebugMessage, userHash);
        }
      }
      // 3.3.5.2.17: verify that the incoming key reconciles with the incoming ticket.
      else if (!validateKeyForRemoteUserCreation(sKey, sTicket))
      {
        // A key mismatch fails the request without any database lookup, because this branch comes
        // before the user and ticket queries.
        bRequestOk = false;
        if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
        {
          sDebugMessage = "Failed to process RemoteStudentCreation request because the key was not validated.";
          WriteTraceMessage(sDebugMessage, userHash);
        }
      }
      // 3.3.5.2.18: Verify that the incoming SerfName does not already correspond to an existing user.
      else if (createUserObject.doesUserAlreadyExist(sSerfName, userHash, responseBodyArrayList))
      {
        bRequestOk = false;
        if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
        {
          sDebugMessage = "Failed to process RemoteStudentCreation request because the user already existed.";
          WriteTraceMessage(sDebugMessage, userHash);
        }
      }
      // 3.3.5.3.8: Verify that the incoming ticket does not already exist.
      else if (createUserObject.doesTicketAlreadyExist(sTicket, userHash, responseBodyArrayList))
      {
        // A ticket already on record is rejected even when the SerfName is new, so each ticket can
        // create at most one account through this path.
        bRequestOk = false;
        if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
        {
          sDebugMessage = "Failed to process RemoteStudentCreation request because the ticket already existed.";
          WriteTraceMessage(sDebugMessage, userHash);
        }
      }
      else
      {
        // 3.3.5.3.9: Create a new record in the "Users" table using the incoming data.
        int iValue;

        // A return of 0 ends the method at once, so on this path no response file is read and
        // CreateHtmlHeader is not called.
        iValue = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
        if (iValue == 0)
        {
          return;
        }

        // The values are positional, so their order must match the Users table's columns: the
        // identity, SerfName, Password, FirstName, LastName, the constant 5, Email, an empty
        // string, Ticket, then two zeros. Each text value passes through
        // ConvertCriticalCharsToHtmlHexCodes before being placed between single quotes.
        s =  "insert into Users values (" + iValue + ", '" +
            ConvertCriticalCharsToHtmlHexCodes(sSerfName.ToString()) + "', '" +
            ConvertCriticalCharsToHtmlHexCodes(sPassword.ToString()) + "', '" +
            ConvertCriticalCharsToHtmlHexCodes(sFirstName.ToString()) + "', '" +
            ConvertCriticalCharsToHtmlHexCodes(sLastName.ToString()) + "', " + 
            5 + ", '" + 
            ConvertCriticalCharsToHtmlHexCodes(sEmail.ToString()) + "', '', '" + 
            ConvertCriticalCharsToHtmlHexCodes(sTicket.ToString()) + "', " + 0 + ", " + 
            0 + ")";

        // A nonzero return code is treated as a successful insert and zero as failure; the roster
        // step below runs only after success.
        int iReturnCode = SubmitSQLExecuteNonQuery(s, userHash);
        if (iReturnCode != 0)
        {
          // Succesfully inserted the new user record into the database.
          if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
          {
            sDebugMessage = "Created a new UserID of " + iValue + " for FirstName=" + sFirstName + ", LastName=" + sLastName + ", SerfName=" + sSerfName + ", Ticket=" + sTicket + ", Email=" + sEmail;
            WriteTraceMessage(sDebugMessage, userHash);
          }

          // 3.3.5.3.10: This last step, of adding the user to a roster, is optional.  If the incoming RosterID is not
          // -1, then this function will perform this step to add the user to a roster.
          if (!sRosterID.Equals("-1"))
          {
            // RosterID is placed unquoted into the SQL below, so it must first pass
            // IsStringAllNumeric. A non-numeric ID only produces a trace message and leaves
            // bRequestOk true, so the requestor still gets the OK response.
            if (IsStringAllNumeric(sRosterID, userHash, responseBodyArrayList))
            {
              // The incoming sRosterID is not -1.
              // See if the roster exists.
              string sRosterTitle = "";
              s = "select " + "Title" + " from " + "RosterIndex" +
                " where " + "RosterID" + " = " + sRosterID;
              // A null result or a Title that trims to empty both count as a missing roster. That
              // case only traces and keeps bRequestOk true.
              object selectReturnValue = SubmitSqlExecuteScalar(s, userHash);
              if (selectReturnValue != null)
              {
                sRosterTitle = (string)selectReturnValue;
                sRosterTitle = sRosterTitle.Trim();
              }
              if (sRosterTitle.Equals(""))
              {
                if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
                {
                  sDebugMessage = "Failed to add UserID" + iValue + " to RosterID " + sRosterID + " because the roster does not exist.";
                  WriteTraceMessage(sDebugMessage, userHash);
                }
              }
              else
              {
                // The incoming roster ID is valid.
                // Verify that the user is not already on the roster.
                bool bUserIsAlreadyOnRoster = false;
                s = "select " + "UserID" + " from " + "Rosters" +
                  " where " + "RosterID" + " = " + sRosterID + " and " + "UserID" +
                  " = " + iValue;
                // Any non-null scalar means Rosters already pairs this RosterID with the new
                // UserID. In that case nothing is inserted and the request still counts as
                // successful.
                selectReturnValue = SubmitSqlExecuteScalar(s, userHash);
                if (selectReturnValue != null)
                {
                  bUserIsAlreadyOnRoster = true;
                }
                if (bUserIsAlreadyOnRoster)
                {
                  if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
                  {
                    sDebugMessage = "Failed to add UserID" + iValue + " to RosterID " + sRosterID + " because this user is already on the roster.";
                    WriteTraceMessage(sDebugMessage, userHash);
                  }                  
                }
                else
                {
                  // Rosters takes RosterID and then UserID, in that column order. This is the only
                  // roster failure that clears bRequestOk, and the Users row inserted above
                  // remains when it does.
                  s = "insert into " + "Rosters" + " values (" + sRosterID + ", " + iValue + ")";
                  iReturnCode = SubmitSQLExecuteNonQuery(s, userHash);
                  if (iReturnCode == 0)
                  {
                    bRequestOk = false;
                    if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
                    {
                      sDebugMessage = "Failed to add UserID" + iValue + " to RosterID " + sRosterID + " because the sql command failed.";
                      WriteTraceMessage(sDebugMessage, userHash);
                    }
                  }
                  else
                  {
                    // Successfully added the student to the roster.
                    if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
                    {
                      sDebugMessage = "Added UserID" + iValue + " to RosterID " + sRosterID;
                      WriteTraceMessage(sDebugMessage, userHash);
                    }
                  }
                }
              }
            }
            else
            {
              if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
              {
                sDebugMessage = "Failed to add UserID" + iValue + " to RosterID " + sRosterID + " because the RosterID is not numeric.";
                WriteTraceMessage(sDebugMessage, userHash);
              }                
            }
          }
        }
        else
        {
          // Failed to created a new user because the sql command failed or something
          bRequestOk = false;
          if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
          {
            sDebugMessage = "Failed to create a new UserID of " + iValue + " for FirstName=" + sFirstName + ", LastName=" + sLastName + ", SerfName=" + sSerfName + ", Ticket=" + sTicket + ", Email=" + sEmail + " because the sql command failed.";
            WriteTraceMessage(sDebugMessage, userHash);
          }
        }
      }
      // 3.3.5.3.13: At this point, we will construct a response back to the requestor.
      // The response should tell the requestor whether the requested operation succeeded.
      // The response is either the OK response file or the bad response file.
      // If the incoming requestor has a special response page associated with it, then that response
      // page will be used instead of the default response page.

      sResponseText = "";
      string sKeyToTest = "";
      string sFilenameFromHash = "";
      // Starts from the configured default file and then looks for a per-requestor override in
      // c.hashRemoteStudentCreation. For example, on success with Requestor Abc the key tested is
      // remotestudentcreationhtmlokresponse[abc]. The requestor name is lowercased before the
      // lookup, and a missing or empty entry keeps the default.
      if (bRequestOk)
      {
        sResponseText = c.sRemoteStudentCreationHtmlOkResponse;
        if (sRequestor.Length > 0)
        {
          sKeyToTest = "remotestudentcreationhtmlokresponse" + "[" + sRequestor.ToLower() + "]";
          sFilenameFromHash = (string)c.hashRemoteStudentCreation[sKeyToTest];
          if ((sFilenameFromHash != null) && (sFilenameFromHash.Length > 0))
          {
            sResponseText = sFilenameFromHash;
          }
        }
      }
      else
      {
        // Same lookup as the success branch, but under the remotestudentcreationhtmlbadresponse
        // prefix and starting from the bad-response default.
        sResponseText = c.sRemoteStudentCreationHtmlBadResponse;
        if (sRequestor.Length > 0)
        {
          sKeyToTest = "remotestudentcreationhtmlbadresponse" + "[" + sRequestor.ToLower() + "]";
          sFilenameFromHash = (string)c.hashRemoteStudentCreation[sKeyToTest];
          if ((sFilenameFromHash != null) && (sFilenameFromHash.Length > 0))
          {
            sResponseText = sFilenameFromHash;
          }
        }
      }

      if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
      {
        sDebugMessage = "The response filename is " + sResponseText;
		    WriteTraceMessage(sDebugMessage, userHash);
      }

      StreamReader streamFile = null;
      bool bAbort = false;
      s = "";

      try
      {
        // At this point sResponseText holds a file path rather than response text, and
        // StreamReader opens that file from disk. If opening throws, a message naming the file is
        // appended and bAbort skips the read loop entirely.
        streamFile = new StreamReader(sResponseText);
      }
      catch
      {
        s = "Could not open response file " + sResponseText + ".";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        bAbort = true;
        if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
        {
          sDebugMessage = "Could not open the new student creation response file named " + sResponseText;
          WriteTraceMessage(sDebugMessage, userHash);
        }
      }

      int iCh = 0;
      bool bLastWasCarriageReturn = false;
      // Reads one character at a time and appends each line of the file as a separate text item. A
      // CR flushes the line, and an LF flushes only when it does not follow a CR, so CRLF, a lone
      // CR and a lone LF each end exactly one line. For example, ab CR LF cd at end of file yields
      // ab and then cd, and a blank line still produces an empty append.
      while (!bAbort)
      {
        try
        {
          // A read exception is handled the same way as end of file, so whatever text was gathered
          // before the error is still shown.
          iCh = streamFile.Read();
        }
        catch
        {
          iCh = -1;
        }

        // The final piece is flushed only if it holds text, because a file that ends with a line
        // break has already flushed its last line.
        if (iCh == -1)
        {
          // No more data is available.
          if (s.Length > 0)
          {
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
            s = "";
          }
          bAbort = true;
        }
        else if (iCh == 13)
        {
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
          s = "";
          bLastWasCarriageReturn = true;
        }
        else if (iCh == 10)
        {
          if (!bLastWasCarriageReturn)
          {
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
          }
          s = "";
          bLastWasCarriageReturn = false;
        }
        else
        {
          // Read returns the next decoded character as an int, so this cast restores it unchanged
          // before it is added to the current line.
          s += (char) iCh;
          bLastWasCarriageReturn = false;
        }  
      }

      try
      {
        // Close releases the file handle. Any exception here appends the literal text IOException
        // to the body and traces the file name.
        streamFile.Close();
      }
      catch
      {
        s = "IOException";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
        {
          sDebugMessage = "IO exception while reading the response file named " + sResponseText;
          WriteTraceMessage(sDebugMessage, userHash);
        }
      }

      // The HTTP header is created only after the whole response body is in responseBodyArrayList.
      CreateHtmlHeader(false, false, false, userHash, responseBodyArrayList);

      if ((c.bSystemTrace) && (c.bTraceRemoteStudentCreation))
      {
        sDebugMessage = "Exited the RemoteUserCreation process.";
         WriteTraceMessage(sDebugMessage, userHash);
      }
    }


    /// <summary>
    /// Recomputes the key the requestor should have sent and compares it with sKey. Each ticket
    /// character is shifted by the character code at the matching position of
    /// c.sRemoteStudentCreationKeyShifter, and the shifter repeats when the ticket is longer. Each
    /// sum is folded into the ASCII digit range, so a matching key is always all digits and exactly
    /// as long as the ticket.
    /// </summary>
    public Boolean validateKeyForRemoteUserCreation(string sKey, string sTicket)
    {
      string s = "";
      int keyShifterIndex = c.sRemoteStudentCreationKeyShifter.Length;
      int pos = -1;
      int valToAdjust = 0;
      int val = 0;
      int adjustedVal = 0;

      for (int i=0; i<sTicket.Length; i++)
      {
        val = sTicket[i];
        // pos starts at -1, so the first ticket character uses shifter position 0, and reaching
        // the shifter's length wraps pos back to 0.
        pos = pos + 1;
        if (pos == keyShifterIndex)
        {
          pos = 0;
        }
        valToAdjust = c.sRemoteStudentCreationKeyShifter[pos];
        adjustedVal = val + valToAdjust;
        // Stepping by 10 keeps the sum's last decimal digit and lands it between 48 and 57. For
        // example, ticket character A (65) with a shifter character of code 49 gives 114, which
        // reduces through 104, 94, 84, 74 and 64 to 54, the character 6. The upward loop handles
        // sums below 48.
        while (adjustedVal > 57)
        {
          adjustedVal = adjustedVal - 10;
        }
        while (adjustedVal < 48)
        {
          adjustedVal = adjustedVal + 10;
        }
        s += (char) adjustedVal;
      }

      // String.Equals here is ordinal and case-sensitive, so a key that differs in any character
      // or in length fails.
      if (s.Equals(sKey))
      {
        return true;
      }
      else
      {
        return false;
      }
    }




    
    /// <summary>
    /// Builds a form for requesting a demo-course logon on the roster whose title is
    /// sRequestInRosterHash. The form posts to Default.aspx?autoRequestLogon on the host in
    /// c.sMyIPAddress. Visible text comes from GetTranslatedOrDefaultText lookups of c.TRANS_ keys
    /// rather than literals, apart from the italic roster title.
    /// </summary>
    public void displayRequestLogonIntoDemoCourseForm(string sUserRequestString, string sRequestInRosterHash, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // 3.3.5.1.33.4: This function displays a page from which the user may specify the information needed
      // to create a student ID so that the user may log on to a Serf demo course.

      string sButtonLabel = "";
      string sPromptText = "";
      string s = "";
      
      // 3.3.5.1.33.5: Get the user's preferred cell padding.
      string sTextSize = (string)userHash["ColCellPadding"];
      if ((sTextSize != null) && (sTextSize.CompareTo("") != 0))
      {
        Convert.ToInt32(sTextSize);
      }

      // 3.3.5.1.33.6: Now create the html to construct the HTML form.
      BeginHtmlFile(responseBodyArrayList, false, userHash);
      // These run before AppendHtmlMenuBar, AppendHtmlBanner and ConcludeHtmlFile are called
      // further down.
      SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
      SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
      SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?autoRequestLogon", responseBodyArrayList);
      AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
      AppendHtmlBanner(userHash, 0, responseBodyArrayList);
      s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestFormHeading, userHash, responseBodyArrayList);
      AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestFormText1, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
      // The roster title is echoed in italics exactly as passed in, with no character conversion.
      s = "<i>" + sRequestInRosterHash + "</i>.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
      // An empty roster ID means GetRosterIDfromTitle found no match for the title. The page then
      // shows a problem message instead of the input fields and offers no submit button, though
      // the field frame, form and file are still closed normally.
      string sRosterID = GetRosterIDfromTitle(sRequestInRosterHash, userHash, responseBodyArrayList);
      if (sRosterID.Length == 0)
      {
        AppendHtmlBreak(responseBodyArrayList);
        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestFormProblem1, userHash, responseBodyArrayList);
        if (c.sSysadminEmailAddress.Length > 0)
        {
          // When a sysadmin address is configured, the contact text becomes a mailto link, and
          // ConvertHtmlHexCodesToChars turns the stored address back into plain characters for the
          // href. Otherwise the same contact text appears without a link.
          s = s + "<a href=\"mailto:" + ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress, false) + "\">" + GetTranslatedOrDefaultText(c.TRANS_RequestNotFoundSysadmin, userHash, responseBodyArrayList) + "</a>";
        }
        else
        {
          s = s + GetTranslatedOrDefaultText(c.TRANS_RequestNotFoundSysadmin, userHash, responseBodyArrayList);
        }
        s = s + GetTranslatedOrDefaultText(c.TRANS_TicketRequestFormProblem2, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
      }
      else
      {
        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestGetNameText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        AppendHtmlTransparentSpacer(3, userHash, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestFirstNamePrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        // In each AppendHtmlField call, the third argument is the parameter name the post will
        // carry and the initial value is empty, so the visitor fills every field from scratch.
        AppendHtmlField(sPromptText, 1, "FirstName", "", 12, 20, true, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestLastNamePrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "LastName", "", 24, 30, true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestGetEmailText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestEmailPrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "Email", "", 40, 80, true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestPlaceText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestPlacePrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "Place", "", 60, 80, true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestPositionText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestPositionPrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "Position", "", 40, 80, true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestAddressText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestStreetPrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "Street", "", 50, 80, true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestCityPrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "City", "", 23, 80, true, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestStatePrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "State", "", 10, 80, true, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestZipPrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "Zip", "", 12, 80, true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestLicenseMess, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        sPromptText = GetTranslatedOrDefaultText(c.TRANS_TicketRequestLicensePrompt, userHash, responseBodyArrayList);
        sPromptText = sPromptText + "&nbsp;";
        AppendHtmlField(sPromptText, 1, "License", "", 40, 80, true, responseBodyArrayList);
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
        // Sends sUserRequestString back with the post under the name Request; unlike the other
        // fields it has no prompt and zero sizes.
        AppendHtmlField(null, 3, "Request", sUserRequestString, 0, 0, false, responseBodyArrayList);
        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestSubmitText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
        sButtonLabel = GetTranslatedOrDefaultText(c.TRANS_TicketRequestSubmitButtonLabel, userHash, responseBodyArrayList);
        AppendHtmlSubmitButton(sButtonLabel, false, responseBodyArrayList);
      }
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);


      // 3.3.5.1.33.7: Create the HTTP header and we are done!
      CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
    } 



	}
}
