/*
 * Handles a request for a demonstration instructor logon and builds the HTML reply in
 * responseBodyArrayList. autoRequestInstructorJumpstart checks the submitted form, the course name
 * configured for the request, the e-mail address, earlier grants and the per-request cap. It then
 * creates a Users row with a unique ticket, a free course section, a syllabus, calendar, style and
 * roster owned by that user, the Courses row linking them, and a DemoRequests record, and ends on
 * a logon page. When the cap is reached it calls inactivateOldestUnexpiredUserFromDemoRequests to
 * retire one expired demo user. appendTotalHtmlUserRequestError renders the error pages for
 * failures during creation.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
public partial class SystemRequest : Utility
{
   /// <summary>
   /// Runs as a fixed sequence of checks and inserts, and each failure writes one complete page and
   /// returns at once. The order matters: course data is parsed before the database is touched, and
   /// each component's ID must be known before the Courses row is written. userHash supplies the
   /// HttpRequest and page-style settings, and every Append and Conclude call adds to
   /// responseBodyArrayList.
   /// </summary>
   public void autoRequestInstructorJumpstart(Hashtable userHash, ArrayList responseBodyArrayList)
   {
   	   string sStatement = "";
   	   string sMySqlExpression = "";
   	   Object result;
   	   int rowsAffected = 0;

      string sColCellPadding = userHash["ColCellPadding"] as string;
      if (sColCellPadding != null                       &&
      	  sColCellPadding.CompareTo("") != 0           )
         Convert.ToInt32(sColCellPadding);
      // The form values come from the HttpRequest stored in userHash under "HttpRequest", and each
      // indexer lookup gives null when a field was not posted.
      HttpRequest httpRequest = ((HttpRequest) userHash["HttpRequest"]);
      string sFirstName = httpRequest["FirstName"];
      string sLastName = httpRequest["LastName"];
      string sEmail = httpRequest["Email"];
      string sPlace = httpRequest["Place"];
      string sPosition = httpRequest["Position"];
      string sStreet = httpRequest["Street"];
      string sCity = httpRequest["City"];
      string sState = httpRequest["State"];
      string sZip = httpRequest["Zip"];
      string sLicense = httpRequest["License"];
      string sRequest = httpRequest["Request"];
      // Every field but License must be non-null and non-empty, and License only has to be
      // present, so an empty License is accepted. Request is not part of this check.
      if (sFirstName == null                                                ||
          sFirstName.CompareTo("") == 0                                    ||
          sLastName == null                                                ||
          sLastName.CompareTo("") == 0                                     ||
          sEmail == null                                                   ||
          sEmail.CompareTo("") == 0                                        ||
          sPlace == null                                                   ||
          sPlace.CompareTo("") == 0                                        ||
          sLicense == null                                                 ||
          sPosition == null                                                ||
          sPosition.CompareTo("") == 0                                     ||
          sStreet == null                                                  ||
          sStreet.CompareTo("") == 0                                       ||
          sCity == null                                                    ||
          sCity.CompareTo("") == 0                                         ||
          sState == null                                                   ||
          sState.CompareTo("") == 0                                        ||
          sZip == null                                                     ||
          sZip.CompareTo("") == 0                                         )
	  {
	     // Every page this file builds follows the same order: begin the file, apply the three
	     // suppress settings, add menu bar and banner, then a heading, a framed block of text
	     // lines, and the closing calls.
	     BeginHtmlFile(responseBodyArrayList, false, userHash);
  	     SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
	     SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
	     SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
	     AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
	     AppendHtmlBanner(userHash, 0, responseBodyArrayList);
         AppendHtmlHeading("Missing Information", true, false, 2, userHash, responseBodyArrayList);
      	 BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You left a field blank on the ticket request form.", true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You must fill in all of the blanks before you", true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "can be given a ticket to use Serf.", true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please click your browser's Back button and complete the form.", true, responseBodyArrayList);
      	 ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      	 ConcludeHtmlForm(true, responseBodyArrayList);
      	 ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
	     // The header is created only after the body is complete, which is the last step on every
	     // page this file builds.
	     CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
		 return;
	  }//end if ...Missing information

      bool bInvalidCourseName = false;
      // Course data is looked up by the lowercased Request value, so "Bio.Demo" and "bio.demo"
      // select the same configuration entry. It must have the form prefix-suffix-term.
      string sCourseData = ((string) c.hashRequestsJumpstartAuthor[sRequest.ToLower()]);
      string sPrefix = "";
      string sSuffix = "";
      string sTerm = "";
      int nFirstDash = -1;
      int nSecondDash = -1;
      // Parses the course data at its first two dashes. For "BIO-101-FALL": nFirstDash is 3 and
      // nSecondDash is 7, which gives prefix "BIO", suffix "101" and term "FALL". Anything after
      // the second dash, dashes included, becomes the term.
      nFirstDash = sCourseData.IndexOf("-");
      if (nFirstDash == -1)
         bInvalidCourseName = true;
      if (!bInvalidCourseName)
      {
         sPrefix = "" + sCourseData.Substring(0, nFirstDash);
         // The second dash is searched for from the character after the first, so the same dash
         // cannot be found twice.
         nSecondDash = sCourseData.IndexOf("-", nFirstDash + 1);
         if (nSecondDash == -1)
            bInvalidCourseName = true;
      }
      if (!bInvalidCourseName)
      {
         sSuffix = "" + sCourseData.Substring(nFirstDash + 1, nSecondDash - (nFirstDash + 1));
         sTerm = "" + sCourseData.Substring(nSecondDash + 1);
      }
      // An empty part also makes the name invalid, so "BIO--FALL" (empty suffix) and "BIO-101-"
      // (empty term) are both rejected.
      if (sPrefix.Length == 0                                                               ||
          sSuffix.Length == 0                                                               ||
          sTerm.Length == 0                                                                 )
         bInvalidCourseName = true;
      if (bInvalidCourseName)
      {
	     BeginHtmlFile(responseBodyArrayList, false, userHash);
  	     SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
	     SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
	     SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
	     AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
	     AppendHtmlBanner(userHash, 0, responseBodyArrayList);
         AppendHtmlHeading("Invalid Course Name", true, false, 2, userHash, responseBodyArrayList);
      	 BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The course name supplied for this demo logon is invalid.  This is not your fault.", true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please contact your Serf system administrator for help fixing this problem.", true, responseBodyArrayList);
         // The raw configured value is shown so the administrator can find the bad entry.
         sStatement = "Tell the sysadmin that the course name " + sCourseData + " is invalid in the serf.cfg file.";
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sStatement, true, responseBodyArrayList);
		 // The mail link is added only when a sysadmin address is configured. The stored address
		 // goes through ConvertHtmlHexCodesToChars before it is placed in the href.
		 if (c.sSysadminEmailAddress.Length > 0)
		 {
		    AppendHtmlBreak(responseBodyArrayList);
            sStatement = "You may <a href=\"mailto:" + ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress, false) + "\">send e-mail to the Serf systadmin</a> to expedite this.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sStatement, true, responseBodyArrayList);
	 	 }
      	 ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      	 ConcludeHtmlForm(true, responseBodyArrayList);
      	 ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
	     CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
		 return;
	  }//end if ...Invalid course name

      // Only the first '@' is tested, and it needs at least one character on each side. "a@b"
      // passes, while "@b", "a@" and "ab" are rejected.
      int nAt = sEmail.IndexOf("@");
      if (nAt == -1                                                         ||
          nAt == 0                                                          ||
          nAt == sEmail.Length - 1                                           )
      {
	     BeginHtmlFile(responseBodyArrayList, false, userHash);
  	     SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
	     SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
	     SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
	     AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
	     AppendHtmlBanner(userHash, 0, responseBodyArrayList);
         AppendHtmlHeading("Invalid E-mail Address", true, false, 2, userHash, responseBodyArrayList);
      	 BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The e-mail address you entered into the e-mail field is not valid.", true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please click your browser's Back button and correct the e-mail address.", true, responseBodyArrayList);
      	 ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      	 ConcludeHtmlForm(true, responseBodyArrayList);
      	 ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
	     CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
		 return;
	  }//end if ...invalid email address

	  int nUserIDCreatedAlready = -1;
	  string sFirstNameCreatedAlready = "";
	  string sLastNameCreatedAlready = "";
	  SqlDataReader submitSqlExecuteReader;
	  // The e-mail and request are encoded with ConvertCriticalCharsToHtmlHexCodes before
	  // comparison because the DemoRequests insert near the end of this method stores them in that
	  // same encoded form. Only rows with Status 1 count as existing grants.
	  sStatement = "select UserID, FirstName, LastName from DemoRequests where Email = '" + ConvertCriticalCharsToHtmlHexCodes(sEmail) + "' and Status = 1 and Request = '" + ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower()) + "'";
      submitSqlExecuteReader = SubmitSqlExecuteReader(sStatement, true, userHash);
      // A null reader is handled like an empty result, so the request then goes on as if no
      // earlier grant existed.
      if (submitSqlExecuteReader != null)
      {
         // Only the first matching row is read. Its UserID becoming something other than -1 is
         // what marks the e-mail as a duplicate.
         if (submitSqlExecuteReader.Read())
         {
            // The names are read and trimmed but are not used by the duplicate page that follows.
            nUserIDCreatedAlready = ((int) submitSqlExecuteReader["UserID"]);
            sFirstNameCreatedAlready = ((string) submitSqlExecuteReader["FirstName"]);
            if (sFirstNameCreatedAlready != null)
               sFirstNameCreatedAlready = sFirstNameCreatedAlready.Trim();
            else
               sFirstNameCreatedAlready = "";
            sLastNameCreatedAlready = ((string) submitSqlExecuteReader["LastName"]);
            if (sLastNameCreatedAlready != null)
               sLastNameCreatedAlready = sLastNameCreatedAlready.Trim();
            else
               sLastNameCreatedAlready = "";
         }
         submitSqlExecuteReader.Close();
      }//end if...connection not null

      // A -1 UserID means no matching Status 1 row was found.
      if (nUserIDCreatedAlready != -1)
	  {
	     BeginHtmlFile(responseBodyArrayList, false, userHash);
  	     SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
	     SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
	     SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
	     AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
	     AppendHtmlBanner(userHash, 0, responseBodyArrayList);
         AppendHtmlHeading("Duplicate E-mail Address", true, false, 2, userHash, responseBodyArrayList);
      	 BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Someone has already received a demonstration logon", true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "using the e-mail address you entered on the demo request form.", true, responseBodyArrayList);
         AppendHtmlBreak(responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If that person isn't you, or if you've forgotten your logon name", true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or password, contact your Serf system administrator for help.", true, responseBodyArrayList);
		 if (c.sSysadminEmailAddress.Length > 0)
		 {
		    AppendHtmlBreak(responseBodyArrayList);
            sStatement = "You may <a href=\"mailto:" + ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress, false) + "\">send e-mail to the Serf systadmin</a> to expedite this.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sStatement, true, responseBodyArrayList);
	 	 }
      	 ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      	 ConcludeHtmlForm(true, responseBodyArrayList);
      	 ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
	     CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
		 return;
	  }//end if ...Duplicate email address

	  // Counts the Status 1 rows for this request by reading each row, because the query returns
	  // every matching UserID and not a count.
	  int nNumberOfTimesThisDemoRequestHasBeenMade = 0;
	  sStatement = "select UserID from DemoRequests where Status = 1 and Request = '" + ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower()) + "'";
      submitSqlExecuteReader = SubmitSqlExecuteReader(sStatement, true, userHash);
      if (submitSqlExecuteReader != null)
      {
         while (submitSqlExecuteReader.Read())
            nNumberOfTimesThisDemoRequestHasBeenMade++;
         submitSqlExecuteReader.Close();
      }//end if...connection not null

	  // A request with no entry in hashRequestsMaxUsers has no cap, and this whole block is
	  // skipped.
	  string sMaxUsers = ((string) c.hashRequestsMaxUsers[sRequest.ToLower()]);
	  if (sMaxUsers != null)
	  {
	     int nMaxUsers = Convert.ToInt32(sMaxUsers);
 		 // The cap is reached when the count equals or exceeds it. With a maximum of 50 and 50
 		 // active rows, one expired demo user must be retired before a new one is created.
 		 if (nMaxUsers <= nNumberOfTimesThisDemoRequestHasBeenMade)
		 {
            // This returns true only if an expired row was found and retired. The new user is then
            // created without recounting, so the count goes back to the cap.
            bool bInactivateOldestUnexpiredUserConfirmation = inactivateOldestUnexpiredUserFromDemoRequests(sRequest.ToLower(), userHash, responseBodyArrayList);
            if (!bInactivateOldestUnexpiredUserConfirmation)
            {
	           BeginHtmlFile(responseBodyArrayList, false, userHash);
  	           SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
	           SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
	           SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
	           AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
	           AppendHtmlBanner(userHash, 0, responseBodyArrayList);
               AppendHtmlHeading("Maximum Number Of Demos Permitted Exceeded", true, false, 2, userHash, responseBodyArrayList);
      	       BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
               AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Unfortunately, the maximum number of demo logons permitted on this server has", true, responseBodyArrayList);
               AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "been exceeded.  Please try again in a couple of days.  If this creates a serious", true, responseBodyArrayList);
               AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "problem for you, however, you can contact your Serf system administrator for help.", true, responseBodyArrayList);
  		       if (c.sSysadminEmailAddress.Length > 0)
		       {
		          AppendHtmlBreak(responseBodyArrayList);
		          sStatement = "You may <a href=\"mailto:" + ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress, false) + "\">send e-mail to the Serf systadmin</a> to expedite this.";
                  AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sStatement, true, responseBodyArrayList);
	 	       }
      	       ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      	       ConcludeHtmlForm(true, responseBodyArrayList);
      	       ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
               CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
  		       return;
	        }//end if...InactivateOldestUnexpiredUserConfirmation returned false
	     }//end if...maximum users has been exceeded for this kind of demo request
      }//end if this request type has a maximum number of users

	  string sTicket = "";
	  int nIterationsTried = 0;
	  // Tries the e-mail as the ticket first, then "Logon2:" plus the e-mail, "Logon3:" plus the
	  // e-mail and so on, and keeps the first one that no Users row already holds. For a@b it
	  // tries "a@b", then "Logon2:a@b".
	  while(sTicket.Length == 0)
	  {
         string sEmailTried = "";
         nIterationsTried++;
         if (nIterationsTried == 1)
            sEmailTried = sEmail;
         else
            sEmailTried = "Logon" + nIterationsTried + ":" + sEmail;
         // A null scalar result means no user holds this ticket. The loop ends only then, so it
         // keeps going for as long as every candidate is taken.
         sStatement = "select UserID from Users where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sEmailTried) + "'";
	     result = SubmitSqlExecuteScalar(sStatement, userHash);
 		 if (result == null)
            sTicket = sEmailTried;
      }//end while sTicket not yet found

      string sInstructorUserId = "";
      // A zero identity ends the request at this point, and this method writes no page for that
      // case.
      int nIdentity = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
      if (nIdentity == 0)
         return;
      // The values are positional and follow the column order of Users: the new identity, two
      // empty strings, the encoded first and last names, the literal 3, two more empty strings,
      // the encoded ticket, and two zeros.
      sStatement = "insert into Users values (" + nIdentity + ", " + ("'" + "" + "'") + ", " + ("'" + "" + "'") + ", " + ("'" + ConvertCriticalCharsToHtmlHexCodes(sFirstName.ToString()) + "'") + ", " + ("'" + ConvertCriticalCharsToHtmlHexCodes(sLastName.ToString()) + "'") + ", " + "3" + ", " + ("'" + "" + "'") + ", " + ("'" + "" + "'") + ", " + ("'" + ConvertCriticalCharsToHtmlHexCodes(sTicket.ToString()) + "'") + ", " + ("0")+ ", " + ("0") + ")";
      rowsAffected = SubmitSQLExecuteNonQuery(sStatement, userHash);
      // Zero rows affected is treated as an SQL failure and gets its own error page.
      if (rowsAffected != 0)
      {
         // The UserID is read back by the unique ticket rather than taken from nIdentity. The
         // string sInstructorUserId is then placed unquoted into the four component inserts and
         // the Courses insert.
         sStatement = "select UserID from Users where ";
         sStatement = sStatement + "Ticket = " + "'" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "'";
         int nTempHighestIdentity = 0;
         result = SubmitSqlExecuteScalar(sStatement, userHash);
         if (result != null)
            nTempHighestIdentity = ((int) result);
         // A zero here covers both a null result and a stored ID of 0, and either one stops the
         // request.
         if (nTempHighestIdentity != 0)
            sInstructorUserId = "" + nTempHighestIdentity;
         else
         {
            appendTotalHtmlUserRequestError("Jumpstart Error", "The new instructor's userID could not be retrieved", "after the new instructor got created.", "Please report this error to your Serf system staff.", "", userHash, responseBodyArrayList);
            return;
         }//end else
      }//end if (intRowsAffected <> 0) -- (not) Record was inserted successfully
      else
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "The new instructor could not be created because an SQL error occurred.", "Please report this error to your Serf system staff.", "", "", userHash, responseBodyArrayList);
         return;
      }//end else(intRowsAffected = 0) -- Error generated during insert

	  bool bCourseFoundUnused = false;
	  int nCourseNumberTried = 0;
	  string sSection = "";
	  // Finds the lowest section number with no Courses row for this prefix, suffix and term.
	  // Sections are zero-padded to three digits: 1 becomes "001", 12 becomes "012", and from 100
	  // the number is used as it is.
	  while(!bCourseFoundUnused)
	  {
	     nCourseNumberTried++;
		 if (nCourseNumberTried < 10)
		    sSection = "00" + nCourseNumberTried;
		 else if (nCourseNumberTried < 100)
 		    sSection = "0" + nCourseNumberTried;
 	     else
		    sSection = "" + nCourseNumberTried;
         // The section is compared without encoding because it is built here from digits only.
         sStatement = "select CourseID from Courses where Prefix = '" + ConvertCriticalCharsToHtmlHexCodes(sPrefix) + "' and Suffix = '" + ConvertCriticalCharsToHtmlHexCodes(sSuffix) + "' and Sect = '" + sSection + "' and Term = '" + ConvertCriticalCharsToHtmlHexCodes(sTerm) + "'";
	     result = SubmitSqlExecuteScalar(sStatement, userHash);
 		 if (result == null)
            bCourseFoundUnused = true;
      }//end while unused section not yet found
      // The full course name is built from the section found above. For example, "BIO-101-FALL"
      // with section 2 gives "BIO-101-002-FALL".
      string sCourse = sPrefix + "-" + sSuffix + "-" + sSection + "-" + sTerm;

      // Each component gets a unique title from the course name and a fixed word. The -1 values
      // mark an ID as not yet found.
      string sSyllabus = sCourse + " syllabus";
      int nSyllabusIdentityTempMin1 = -1;
      int nSyllabusID = -1;
      string sCalendar = sCourse + " calendar";
      int nCalendarIdentityTempMin1 = -1;
      int nCalendarID = -1;
      string sRoster = sCourse + " roster";
      int nRosterIdentityTempMin1 = -1;
      int nRosterID = -1;
      string sStyle = sCourse + " style";
      int nStyleIdentityTempMin1 = -1;
      int nStyleID = -1;
      // All four titles are checked before any component is created, so a clash stops the request
      // with no component rows written. These checks run after the Users row is inserted, so that
      // row stays in place when one of them returns.
      sMySqlExpression = "select SyllabusID from Syllabi where ";
      sMySqlExpression = sMySqlExpression + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sSyllabus) + "'";
      result = SubmitSqlExecuteScalar(sMySqlExpression, userHash);
      if (result != null)
         nSyllabusIdentityTempMin1 = ((int) result);
      // A found ID replaces the -1 sentinel, and any existing row with this title stops the
      // request.
      if (nSyllabusIdentityTempMin1 != -1)
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "A syllabus that has the name", sSyllabus, "already exists.  You must choose a unique title.", "Press your browser's Back button to correct this problem.", userHash, responseBodyArrayList);
         return;
      }
      sMySqlExpression = "select CalendarID from CalendarIndex where ";
      sMySqlExpression = sMySqlExpression + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sCalendar) + "'";
      result = SubmitSqlExecuteScalar(sMySqlExpression, userHash);
      if (result != null)
         nCalendarIdentityTempMin1 = ((int) result);
      if (nCalendarIdentityTempMin1 != -1)
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "A calendar that has the name", sCalendar, "already exists.  You must choose a unique title.", "Press your browser's Back button to correct this problem.", userHash, responseBodyArrayList);
         return;
      }
      sMySqlExpression = "select StyleID from StyleIndex where ";
      sMySqlExpression = sMySqlExpression + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sStyle) + "'";
      result = SubmitSqlExecuteScalar(sMySqlExpression, userHash);
      if (result != null)
         nStyleIdentityTempMin1 = ((int) result);
      if (nStyleIdentityTempMin1 != -1)
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "A style that has the name", sStyle, "already exists.  You must choose a unique title.", "Press your browser's Back button to correct this problem.", userHash, responseBodyArrayList);
         return;
      }
      sMySqlExpression = "select RosterID from RosterIndex where ";
      sMySqlExpression = sMySqlExpression + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sRoster) + "'";
      result = SubmitSqlExecuteScalar(sMySqlExpression, userHash);
      if (result != null)
         nRosterIdentityTempMin1 = ((int) result);
      if (nRosterIdentityTempMin1 != -1)
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "A roster that has the name", sRoster, "already exists.  You must choose a unique title.", "Press your browser's Back button to correct this problem.", userHash, responseBodyArrayList);
         return;
      }

      // Each component follows the same steps: get an identity (zero ends the request), insert a
      // row of identity, owner ID and encoded title, then read the ID back by title. The ID read
      // back is the one later stored in Courses.
      int nSyllabusIdentity = GetIdentityForColumnInTable("Syllabi", "SyllabusID", userHash, responseBodyArrayList);
      if (nSyllabusIdentity == 0)
         return;
      sStatement = "insert into Syllabi values (" + nSyllabusIdentity + ", " + sInstructorUserId + ", " + ("'" + ConvertCriticalCharsToHtmlHexCodes(sSyllabus.ToString()) + "'") + ")";
      rowsAffected = SubmitSQLExecuteNonQuery(sStatement, userHash);
      if (rowsAffected != 0)
      {
         sMySqlExpression = "select SyllabusID from Syllabi where ";
         sMySqlExpression = sMySqlExpression + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sSyllabus) + "'";
         result = SubmitSqlExecuteScalar(sMySqlExpression, userHash);
         if (result != null)
            nSyllabusID = ((int) result);
         // The ID stays -1 when the title cannot be found after a reported insert, and that case
         // is reported apart from a failed insert.
         if (nSyllabusID == -1)
         {
            appendTotalHtmlUserRequestError("Jumpstart Error", "The new syllabus could not be identified", "after the new syllabus got created.", "Please report this error to your Serf system staff.", "", userHash, responseBodyArrayList);
            return;
         }
      }//end if (intRowsAffected <> 0) -- (not) Record was inserted successfully
      else
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "The new syllabus could not be created.", "Please report this error to your Serf system staff.", "", "", userHash, responseBodyArrayList);
         return;
      }//end else(intRowsAffected = 0) -- Error generated during insert

      // The calendar uses the same identity, insert and reread steps as the syllabus, against
      // CalendarIndex.
      int nCalendarIdentity = GetIdentityForColumnInTable("CalendarIndex", "CalendarID", userHash, responseBodyArrayList);
      if (nCalendarIdentity == 0)
         return;
      sStatement = "insert into CalendarIndex values (" + nCalendarIdentity + ", " + sInstructorUserId + ", " + ("'" + ConvertCriticalCharsToHtmlHexCodes(sCalendar.ToString()) + "'") + ")";
      rowsAffected = SubmitSQLExecuteNonQuery(sStatement, userHash);
      if (rowsAffected != 0)
      {
         sMySqlExpression = "select CalendarID from CalendarIndex where ";
         sMySqlExpression = sMySqlExpression + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sCalendar) + "'";
         result = SubmitSqlExecuteScalar(sMySqlExpression, userHash);
         if (result != null)
            nCalendarID = ((int) result);
         if (nCalendarID == -1)
         {
            appendTotalHtmlUserRequestError("Jumpstart Error", "The new calendar could not be identified", "after the new calendar got created.", "Please report this error to your Serf system staff.", "", userHash, responseBodyArrayList);
            return;
         }
      }//end if (intRowsAffected <> 0) -- (not) Record was inserted successfully
      else
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "The new calendar could not be created.", "Please report this error to your Serf system staff.", "", "", userHash, responseBodyArrayList);
         return;
      }//end else(intRowsAffected = 0) -- Error generated during insert

      // The style uses the same identity, insert and reread steps as the syllabus, against
      // StyleIndex.
      int nStyleIdentity = GetIdentityForColumnInTable("StyleIndex", "StyleID", userHash, responseBodyArrayList);
      if (nStyleIdentity == 0)
         return;
      sStatement = "insert into StyleIndex values (" + nStyleIdentity + ", " + sInstructorUserId + ", " + ("'" + ConvertCriticalCharsToHtmlHexCodes(sStyle.ToString()) + "'") + ")";
      rowsAffected = SubmitSQLExecuteNonQuery(sStatement, userHash);
      if (rowsAffected != 0)
      {
         sMySqlExpression = "select StyleID from StyleIndex where ";
         sMySqlExpression = sMySqlExpression + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sStyle) + "'";
         result = SubmitSqlExecuteScalar(sMySqlExpression, userHash);
         if (result != null)
            nStyleID = ((int) result);
         if (nStyleID == -1)
         {
            appendTotalHtmlUserRequestError("Jumpstart Error", "The new style could not be identified", "after the new style got created.", "Please report this error to your Serf system staff.", "", userHash, responseBodyArrayList);
            return;
         }
      }//end if (intRowsAffected <> 0) -- (not) Record was inserted successfully
      else
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "The new style could not be created.", "Please report this error to your Serf system staff.", "", "", userHash, responseBodyArrayList);
         return;
      }//end else(intRowsAffected = 0) -- Error generated during insert

      // The roster uses the same identity, insert and reread steps as the syllabus, against
      // RosterIndex.
      int nRosterIdentity = GetIdentityForColumnInTable("RosterIndex", "RosterID", userHash, responseBodyArrayList);
      if (nRosterIdentity == 0)
         return;
      sStatement = "insert into RosterIndex values (" + nRosterIdentity + ", " + sInstructorUserId + ", " + ("'" + ConvertCriticalCharsToHtmlHexCodes(sRoster.ToString()) + "'") + ")";
      rowsAffected = SubmitSQLExecuteNonQuery(sStatement, userHash);
      if (rowsAffected != 0)
      {
         sMySqlExpression = "select RosterID from RosterIndex where ";
         sMySqlExpression = sMySqlExpression + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sRoster) + "'";
         result = SubmitSqlExecuteScalar(sMySqlExpression, userHash);
         if (result != null)
            nRosterID = ((int) result);
         if (nRosterID == -1)
         {
            appendTotalHtmlUserRequestError("Jumpstart Error", "The new roster could not be identified", "after the new roster got created.", "Please report this error to your Serf system staff.", "", userHash, responseBodyArrayList);
            return;
         }
      }//end if (intRowsAffected <> 0) -- (not) Record was inserted successfully
      else
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "The new roster could not be created.", "Please report this error to your Serf system staff.", "", "", userHash, responseBodyArrayList);
         return;
      }//end else(intRowsAffected = 0) -- Error generated during insert

	  // Builds the course name from the dot-separated pieces of sRequest after index 24, and each
	  // piece gets a leading space. If the text after index 24 is ".Intro.To.Biology", the pieces
	  // give " Intro To Biology". The variable named bInsideLoop is set to true only to end the
	  // loop at the last piece.
	  string sName = "";
	  bool bInsideLoop = false;
	  int nPeriod = 24;
	  while(!bInsideLoop)
	  {
		 int nPriorPeriod = nPeriod;
		 // The search starts one past the previous dot, so each piece lies strictly between two
		 // dots. The final piece runs to the end of the string.
		 nPeriod = sRequest.IndexOf(".", nPriorPeriod + 1);
		 if (nPeriod == -1)
		 {
		    sName = sName + " " + sRequest.Substring(nPriorPeriod + 1);
		    bInsideLoop = true;
		 }//end if ...last period
		 else
            sName = sName + " " + sRequest.Substring(nPriorPeriod + 1, nPeriod - (nPriorPeriod + 1));
      }//end while more name parts remain

      int nCourseID = 0;
      nCourseID = GetIdentityForColumnInTable("Courses", "CourseID", userHash, responseBodyArrayList);
      if (nCourseID == 0)
         return;
      // The Courses row takes the parsed prefix, suffix and term, the section found above, the
      // built name, the instructor ID, the four component IDs read back above, and a trailing 0.
      sStatement = "insert into Courses values (" + nCourseID + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sPrefix.ToString()) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sSuffix.ToString()) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sSection.ToString()) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sTerm.ToString()) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sName) + "'" + ", " + sInstructorUserId + ", " + nRosterID + ", " + nSyllabusID + ", " + nCalendarID + ", " + nStyleID + ", " + "0" + ")";
      rowsAffected = SubmitSQLExecuteNonQuery(sStatement, userHash);
      // If this insert fails, the user and the four components already exist, which is why the
      // message says the components were created.
      if (rowsAffected == 0)
      {
         appendTotalHtmlUserRequestError("Jumpstart Error", "The new course could not be created,", "although its components were created.", "Please report this error to your Serf system staff.", "", userHash, responseBodyArrayList);
         return;
      }//end if rowsAffected == 0

      // The timestamp is in milliseconds and is stored as a quoted string.
      // inactivateOldestUnexpiredUserFromDemoRequests reads it back with Convert.ToInt64 to
      // compare it against its cutoff.
      JavaDate dateNow = new JavaDate();
      long currentTimeInMillis = dateNow.getTime();
      // The record uses nIdentity, the identity obtained for the Users insert, as its UserID. It
      // gets Status 1, so the duplicate and cap queries above will count it. Request is lowercased
      // and the text fields are encoded so that those queries find it.
      sStatement = "insert into DemoRequests values (" + nIdentity + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sFirstName) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sLastName) + "'" + ", " + "'" + currentTimeInMillis + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower()) + "'" + ", " + "1" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sEmail) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sPlace) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sPosition) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sLicense) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sStreet) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sCity) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sState) + "'" + ", " + "'" + ConvertCriticalCharsToHtmlHexCodes(sZip) + "'" + ")";
      rowsAffected = SubmitSQLExecuteNonQuery(sStatement, userHash);
      if (rowsAffected == 0)
         return; // DemoRequests not created due to error, but okay

      BeginHtmlFile(responseBodyArrayList, false, userHash);
  	  SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
	  SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
	  SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
	  AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
      AppendHtmlBanner(userHash, 0, responseBodyArrayList);
      // The success page is a form that posts back to this server's Default.aspx, so the next
      // request carries the name and password the user chooses.
      BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?UserSelectedNameAndPassword", responseBodyArrayList);
      LogonRequest logonRequest = new LogonRequest();
      // The logon fields are filled from the generated ticket, the configured course data and the
      // built course name. The form is closed by ConcludeHtmlFile here, with no ConcludeHtmlForm
      // call.
      logonRequest.DisplaySelectSerfNameAndPasswordGuts(3, "", sTicket, sCourseData, sName, userHash, responseBodyArrayList);
      ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
	  CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
   }//end public void autoRequestInstructorJumpstart

   /// <summary>
   /// Retires one demo user for the given request whose DemoRequests timestamp is older than the
   /// configured number of active days. It returns false when no days-active setting exists or no
   /// row is old enough, and the caller then shows the cap-exceeded page.
   /// </summary>
   public bool inactivateOldestUnexpiredUserFromDemoRequests(string sRequest, Hashtable userHash, ArrayList responseBodyArrayList)
   {
      string sStatement = "";

      // Without a days-active entry for this request, nothing can be considered expired.
      string sDaysActive = ((string) c.hashRequestsDaysActive[sRequest.ToLower()]);
      if (sDaysActive == null)
         return false;
   	  int nDaysActive = Convert.ToInt32(sDaysActive);
      JavaDate dateNow = new JavaDate();
      long currentTimeInMillis = dateNow.getTime();
      // The cutoff is the current time minus the active days in milliseconds, at 86400000 per day.
      // With 30 days, rows stamped more than 2,592,000,000 ms ago qualify.
      long lDateTimeToPurgeLessThan = currentTimeInMillis - (86400000L * nDaysActive);

	  int nUserIdToPurge = -1;
	  string sTicketToPurge = "";
	  // DateTime holds millisecond counts as text. Ordering by length first and then by value
	  // sorts those strings in numeric order, so "999" comes before "1000", and the oldest row is
	  // read first.
	  sStatement = "select UserID, Ticket, DateTime from DemoRequests where Status = 1 and Request = '" + ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower()) + "' order by datalength(DateTime), DateTime";
      SqlDataReader submitSqlExecuteReader = SubmitSqlExecuteReader(sStatement, true, userHash);
      if (submitSqlExecuteReader != null)
      {
  	     // Reading stops at the first row older than the cutoff. Because rows arrive oldest first,
  	     // the row chosen is the oldest expired one.
  	     while(submitSqlExecuteReader.Read() && nUserIdToPurge == -1)
		 {
	        int nUserId = ((int) submitSqlExecuteReader["UserID"]);
            string sTicket = ((string) submitSqlExecuteReader["Ticket"]);
	        if (sTicket != null)
               sTicket = sTicket.Trim();
            else
               sTicket = "";
            string sDateTime = ((string) submitSqlExecuteReader["DateTime"]);
	        if (sDateTime != null)
               sDateTime = sDateTime.Trim();
            else
               sDateTime = "";
	        // A blank DateTime becomes "" after trimming, and Convert.ToInt64 throws on it, so
	        // every Status 1 row is expected to hold a numeric timestamp.
	        long lDateTime = Convert.ToInt64(sDateTime);
	        if (lDateTime < lDateTimeToPurgeLessThan)
	        {
	           nUserIdToPurge = nUserId;
	           sTicketToPurge = sTicket;
	        }//end if ...cut off date has elapsed
   	     }//end loop through demo requests
         submitSqlExecuteReader.Close();
      }//end if..connection not null

      // A -1 means no active row for this request was older than the cutoff.
      if (nUserIdToPurge == -1)
         return false;

      // The row is retired by setting its Status to 2, which takes it out of the Status 1
      // duplicate and cap queries.
      sStatement = "update DemoRequests set Status = 2 where UserID = " + nUserIdToPurge + " and Request = '" + ConvertCriticalCharsToHtmlHexCodes(sRequest.ToLower()) + "'";
      SubmitSQLExecuteNonQuery(sStatement, userHash);
   	  // The user's Users row is deleted by ticket. The ticket is used in the form it was read back
   	  // from DemoRequests, with single quotes doubled for the SQL literal. The courses and
   	  // components created for that user are not touched here.
   	  sStatement = "delete from Users where Ticket = '" + sTicketToPurge.Replace("'", "''") + "'";
      SubmitSQLExecuteNonQuery(sStatement, userHash);
      // The return value does not depend on whether either statement changed a row.
      return true;
   }//end public bool inactivateOldestUnexpiredUserFromDemoRequests

   /// <summary>
   /// Renders a complete error page with the given heading and four text lines, and callers pass ""
   /// for the lines they do not need. It has the same structure and header timing as the inline
   /// error pages in autoRequestInstructorJumpstart.
   /// </summary>
   public void appendTotalHtmlUserRequestError(string sHeading, string sError1, string sError2, string sError3, string sError4, Hashtable userHash, ArrayList responseBodyArrayList)
   {
	  BeginHtmlFile(responseBodyArrayList, false, userHash);
  	  SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
	  SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
	  SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
	  AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
	  AppendHtmlBanner(userHash, 0, responseBodyArrayList);
      AppendHtmlHeading(sHeading, true, false, 2, userHash, responseBodyArrayList);
      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sError1, true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sError2, true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sError3, true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sError4, true, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
      CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
   }//end public void appendTotalHtmlUserRequestError
}//End public partial class SystemRequest
}
