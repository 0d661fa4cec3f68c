using System;
using System.Text;					// to support the Encoding & StringBuilder classes
using System.Collections;			// to support the ArrayList and Hashtable classes
using System.Collections.Specialized;			// to support the OrderedDictionary class
using System.Configuration;	// to support the ConfigurationSettings class
using System.Data;			// to support the DataTable class
using System.Data.SqlClient;	// to support the SQLDataReader, SQLConnection, and SQLCommand classes
using System.Web;			// this is here to support the HttpRequest class
using System.Security.Cryptography;	// to support the RNGCryptoServiceProvider class
using static Serf.c;

namespace Serf
{
	public partial class SystemRequest : Utility
	{
		public void autoRequestLogon(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			/* Creates a new user and places the user in the roster associated with the Request, as follows:
			 * 
			 * An identifier for Users.UserID is obtained for the new Users row.
			 * 
			 * The identifier for Rosters.RosterID that is associated with the Request is 
			 * looked up from the roster title held in c.
			 * 
			 * A DemoRequests row is written to the database per the LogonRequest information submitted by (unregistered) user.
			 * 
			 * If there is a maxUsers number associated with the Request in the GateList, and the number of active
			 * DemoRequests for the Request has reached it, then the oldest unexpired user for the Request is inactivated;
			 * if that fails, displays the maximum-demos message instead.
			 * */

			string s = "";
			string query = "";
			int rows = 0;
			object scalar;

			int colCellPadding = 0;		// this is the default value if don't explicitly assign a value in the next statement
			String sTemp = (String)userHash["ColCellPadding"];
			if ((sTemp != null) && (sTemp.CompareTo("") != 0))
				colCellPadding = Convert.ToInt32(sTemp);

			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			string firstName = httpRequest["FirstName"];
			string lastName = httpRequest["LastName"];
			string email = httpRequest["Email"];
			string place = httpRequest["Place"];
			string position = httpRequest["Position"];
			string street = httpRequest["Street"];
			string city = httpRequest["City"];
			string state = httpRequest["State"];
			string zip = httpRequest["Zip"];
			string license = httpRequest["License"];
			string request = httpRequest["Request"];

			if ((firstName == null) || (firstName.CompareTo("") == 0)
				|| (lastName == null) || (lastName.CompareTo("") == 0)
				|| (email == null) || (email.CompareTo("") == 0)
				|| (place == null) || (place.CompareTo("") == 0)
				|| (position == null) || (position.CompareTo("") == 0)
				|| (license == null)
				|| (street == null) || (street.CompareTo("") == 0)
				|| (city == null) || (city.CompareTo("") == 0)
				|| (state == null) || (state.CompareTo("") == 0)
				|| (zip == null) || (zip.CompareTo("") == 0))
			{
				/* If not all expected parameters were submitted, displays the missing-parameters message.
				 * */

				// If we're scrolling, then we've got to add the HTML header to start the page going.
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				// Display the HTML menu bar
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);

				// Display the heading
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				// Write the page heading transparently
				s = GetTranslatedOrDefaultText(TRANS_TicketRequestMissingHeading, userHash, responseBodyArrayList);
				AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

				// Write the text into a single-cell table
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				s = GetTranslatedOrDefaultText(TRANS_TicketRequestMissingText, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				// Conclude the form and end the Html file.
				ConcludeHtmlForm(true, responseBodyArrayList);
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
				// If we're scrolling (which we are), then we've got to complete the HTML file next line of code.
				CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
				return;
			}

			int atPos = email.IndexOf("@");
			if ((atPos == -1) || (atPos == 0) || (atPos == (email.Length - 1)))
			{
				/* If not a valid e-mail format, displays the invalid-email message.
				 * */

				// If we're scrolling, then we've got to add the HTML header to start the page going.
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				// Display the HTML menu bar
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);

				// Display the heading
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				// Write the page heading transparently
				s = GetTranslatedOrDefaultText(TRANS_TicketRequestInvalidEmailHeading, userHash, responseBodyArrayList);
				AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

				// Write the text into a single-cell table
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				s = GetTranslatedOrDefaultText(TRANS_TicketRequestInvalidEmailText, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				// Conclude the form and end the Html file.
				ConcludeHtmlForm(true, responseBodyArrayList);
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
				// If we're scrolling (which we are), then we've got to complete the HTML file next line of code.
				CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
				return;
			}

			// fetch the userID if the email matches a valid unregistered user with an unexpired account
			int userID = -1;
			string firstNameDB = "";
			string lastNameDB = "";
			query = "select UserID, FirstName, LastName from DemoRequests where Email = '" +
				ConvertCriticalCharsToHtmlHexCodes(email) + "' and Status = 1 and Request = '" +
				ConvertCriticalCharsToHtmlHexCodes(((String)request).ToLower()) + "'";
			SqlDataReader dataReader = SubmitSqlExecuteReader(query, true, userHash);
			if (dataReader != null)
			{
				if (dataReader.Read())
				{
					userID = (int)dataReader["UserID"];
					firstNameDB = (String)dataReader["FirstName"];
					if (firstNameDB != null)
						firstNameDB = firstNameDB.Trim();
					else
						firstNameDB = "";
					lastNameDB = (String)dataReader["LastName"];
					if (lastNameDB != null)
						lastNameDB = lastNameDB.Trim();
					else
						lastNameDB = "";
				}
				dataReader.Close();
			}

			if (userID != -1)
			{
				/* If there already exists an active DemoRequests entry with the submitted email and request, then
				 * displays the duplicate-email message.
				 * */

				// If we're scrolling, then we've got to add the HTML header to start the page going.
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				// Display the HTML menu bar
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);

				// Display the heading
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				// Write the page heading transparently
				s = GetTranslatedOrDefaultText(TRANS_TicketRequestDuplicateEmailHeading, userHash, responseBodyArrayList);
				AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

				// Write the text into a single-cell table
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				s = GetTranslatedOrDefaultText(TRANS_TicketRequestDuplicateEmailText, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);

				if (sSysadminEmailAddress.Length > 0)
				{
					AppendHtmlBreak(responseBodyArrayList);
					s = GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail1, userHash, responseBodyArrayList) + "<a href=\"mailto:" + ConvertHtmlHexCodesToChars(sSysadminEmailAddress, false) + "\">" + GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail2, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail3, userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
				}

				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				// Conclude the form and end the Html file.
				ConcludeHtmlForm(true, responseBodyArrayList);
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
				// If we're scrolling (which we are), then we've got to complete the HTML file next line of code.
				CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
				return;
			}

			int numTries = 0;
			query = "select UserID from DemoRequests where Status = 1 and Request = '" +
				ConvertCriticalCharsToHtmlHexCodes(((String)request).ToLower()) + "'";
			dataReader = SubmitSqlExecuteReader(query, true, userHash);
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					numTries++;
				}
				dataReader.Close();
			}

			string maxUsers = (string)c.hashRequestsMaxUsers[((string)request).ToLower()];
			if (maxUsers != null)
			{
				int numMaxUsers = Convert.ToInt32(maxUsers);
				if (numMaxUsers <= numTries)
				{
					bool bResult = inactivateOldestUnexpiredUserFromDemoRequests(((string)request).ToLower(), userHash, responseBodyArrayList);
					if (!bResult)
					{
						// If we're scrolling, then we've got to add the HTML header to start the page going.
						BeginHtmlFile(responseBodyArrayList, false, userHash);

						SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
						SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
						SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

						// Display the HTML menu bar
						AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);

						// Display the heading
						AppendHtmlBanner(userHash, 0, responseBodyArrayList);

						// Write the page heading transparently
						s = GetTranslatedOrDefaultText(TRANS_TicketRequestMaxDemosHeading, userHash, responseBodyArrayList);
						AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

						// Write the text into a single-cell table
						BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
						s = GetTranslatedOrDefaultText(TRANS_TicketRequestMaxDemosText, userHash, responseBodyArrayList);
						AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);

						if (sSysadminEmailAddress.Length > 0)
						{
							AppendHtmlBreak(responseBodyArrayList);
							s = GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail1, userHash, responseBodyArrayList) + "<a href=\"mailto:" + ConvertHtmlHexCodesToChars(sSysadminEmailAddress, false) + "\">" + GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail2, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail3, userHash, responseBodyArrayList);
							AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
						}

						ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

						// Conclude the form and end the Html file.
						ConcludeHtmlForm(true, responseBodyArrayList);
						ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
						// If we're scrolling (which we are), then we've got to complete the HTML file next line of code.
						CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
						return;
					}
				}
			}

			// create a ticket for the user that is not yet used by any existing user.
			string password = "";
			while (password.Length == 0)
			{
				String potentialPassword = generateRandomDemoTicket();
				query = "select UserID from Users where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(potentialPassword) + "'";
				scalar = SubmitSqlExecuteScalar(query, userHash);
				if (scalar == null)
				{
					password = potentialPassword;
				}
			}

			/* Creates the new user.
			 * */

			// cache the identifier of the new User:
			int newUserID = (int)GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
			if (newUserID == 0)
				return;

			// insert that new user into Users

			if (email == null)
				email = "";
			
			query = "insert into Users values (" + newUserID + 
				", '', '', '" + ConvertCriticalCharsToHtmlHexCodes(firstName) + "', '" + ConvertCriticalCharsToHtmlHexCodes(lastName) + 
				"', 5, '" + ConvertCriticalCharsToHtmlHexCodes(email) + "', '', '" +
				ConvertCriticalCharsToHtmlHexCodes(password) + "', 0, 0)";
			rows = SubmitSQLExecuteNonQuery(query, userHash);
			if (rows == 0)
			{
				// If we're scrolling, then we've got to add the HTML header to start the page going.
				BeginHtmlFile(responseBodyArrayList, false, userHash);

				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

				// Display the HTML menu bar
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);

				// Display the heading
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);

				// Write the page heading transparently
				s = GetTranslatedOrDefaultText(TRANS_TicketRequestCouldNotCreateHeading, userHash, responseBodyArrayList);
				AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

				// Write the text into a single-cell table
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				s = GetTranslatedOrDefaultText(TRANS_TicketRequestCouldNotCreateText, userHash, responseBodyArrayList);
				AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);

				if (sSysadminEmailAddress.Length > 0)
				{
					AppendHtmlBreak(responseBodyArrayList);
					s = GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail1, userHash, responseBodyArrayList) + "<a href=\"mailto:" + ConvertHtmlHexCodesToChars(sSysadminEmailAddress, false) + "\">" + GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail2, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(TRANS_TicketRequestSysadminEmail3, userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
				}

				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				// Conclude the form and end the Html file.
				ConcludeHtmlForm(true, responseBodyArrayList);
				ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
				// If we're scrolling (which we are), then we've got to complete the HTML file next line of code.
				CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
				return;
			}

			// get the RosterID for the Request
			string requestRosterTitle = (string)c.hashRequestsRoster[((string)request).ToLower()];
			
			string requestRosterID = GetRosterIDfromTitle(requestRosterTitle, userHash, responseBodyArrayList);
			if (requestRosterID.Length == 0)
			{
				SubmitSQLExecuteNonQuery("delete from Users where UserID = " + newUserID, userHash);
				return;
			}

			// stuff the new user into a roster

			query = "insert into Rosters values (" + requestRosterID + 
				", " + newUserID + ")";
			rows = SubmitSQLExecuteNonQuery(query, userHash);

			if (rows == 0)
			{
				SubmitSQLExecuteNonQuery("delete from Users where UserID = " + newUserID, userHash);
				return;
			}

			// create a DemoRequests row that's associated with the new login:

			// get the creation date, in milliseconds past 1/1/70
			JavaDate javaDate = new JavaDate();
			long creationDate = javaDate.getTime();

			query = "insert into DemoRequests values (" + newUserID + 
				", '" + ConvertCriticalCharsToHtmlHexCodes(firstName) + "', '" + ConvertCriticalCharsToHtmlHexCodes(lastName) +
				"', '" + creationDate + "', '" + ConvertCriticalCharsToHtmlHexCodes(((String)request).ToLower()) + "', 1, '" + ConvertCriticalCharsToHtmlHexCodes(password) + "', '" +
				ConvertCriticalCharsToHtmlHexCodes(email) + "', '" + ConvertCriticalCharsToHtmlHexCodes(place) + "', '" + ConvertCriticalCharsToHtmlHexCodes(position) + "', '" + 
				ConvertCriticalCharsToHtmlHexCodes(license) + "', '" + ConvertCriticalCharsToHtmlHexCodes(street) + "', '" + ConvertCriticalCharsToHtmlHexCodes(city) + "', '" + 
				ConvertCriticalCharsToHtmlHexCodes(state) + "', '" + ConvertCriticalCharsToHtmlHexCodes(zip) + "')";
			rows = SubmitSQLExecuteNonQuery(query, userHash);
			if (rows == 0)
			{
				SubmitSQLExecuteNonQuery("delete from Rosters where RosterID = " + requestRosterID + " and UserID = " + newUserID, userHash);
				SubmitSQLExecuteNonQuery("delete from Users where UserID = " + newUserID, userHash);
				return;
			}

			// If we're scrolling, then we've got to add the HTML header to start the page going.
			BeginHtmlFile(responseBodyArrayList, false, userHash);

			SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
			SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
			SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

			// Display the HTML menu bar
			AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);

			// Display the heading
			AppendHtmlBanner(userHash, 0, responseBodyArrayList);

			// allow the user to jump in
			BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?UserSelectedNameAndPassword", responseBodyArrayList);
			LogonRequest lr = new LogonRequest();
			lr.DisplaySelectSerfNameAndPasswordGuts(2, "", password, requestRosterTitle, "", userHash, responseBodyArrayList);

			ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
			// If we're scrolling (which we are), then we've got to complete the HTML file next line of code.
			CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
		}
	
		private static string generateRandomDemoTicket()
		{
			byte[] randomBytes = new byte[12];
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			rng.GetBytes(randomBytes);
			return BitConverter.ToString(randomBytes).Replace("-", "");
		}

		public void displayRequestJumpstartAuthorLogonForm(string sUserRequestString, string sRequestInJumpstartHash, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			/* Collects info from new user.
			 * 
			 * */

			// Get commandString from userHash:
			String commandString = (String)userHash["Command"];

			// Get colCellPadding:
			int colCellPadding = 0;		// this is the default value if don't explicitly assign a value in the next statement
			String sTemp = (String)userHash["ColCellPadding"];
			if ((sTemp != null) && (sTemp.CompareTo("") != 0))
				colCellPadding = Convert.ToInt32(sTemp);

			// Get the courseDescription:
			
			String sCourseDescription = "";
			bool bDone = false;
			int iStartIndex = 24;

			while (!bDone)
			{
				int iOldStartIndex = iStartIndex;
				iStartIndex = commandString.IndexOf(".", iStartIndex + 1);
				if (iStartIndex == -1)
				{
					sCourseDescription = sCourseDescription + " " + commandString.Substring(iOldStartIndex + 1);
					bDone = true;
				}
				else
				{
					sCourseDescription = sCourseDescription + " " + commandString.Substring(iOldStartIndex + 1, iStartIndex - (iOldStartIndex + 1));
				}
			}

			BeginHtmlFile(responseBodyArrayList, false, userHash);

			SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
			SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
			SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);

			BeginHtmlForm("post", true, "http://" + sMyIPAddress + "/Default.aspx?autoRequestInstructorJumpstart", responseBodyArrayList);

			// Display the HTML menu bar
			AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);

			// Display the heading
			AppendHtmlBanner(userHash, 0, responseBodyArrayList);

			// Write the page heading
			AppendHtmlHeading("Serf Instructor Jumpstart Request Form", true, false, 2, userHash, responseBodyArrayList);

			// Write the text into a single-cell table
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "You have requested a Serf ticket to get an instructor logon into the", true, responseBodyArrayList);

			String s = "<i>" + HttpUtility.HtmlEncode(sCourseDescription) + "</i>.";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To get your ticket, please answer the following questions. " +
				"What is your name?", true, responseBodyArrayList);

			// Emit first/last name text fields:
			AppendHtmlTransparentSpacer(3, userHash, responseBodyArrayList);
			AppendHtmlField("First Name:&nbsp;", 1, "FirstName", "", 12, 20, true, responseBodyArrayList);
			AppendHtmlField("Last Name:&nbsp;", 1, "LastName", "", 24, 30, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "What is your e-mail address?", true, responseBodyArrayList);

			// Emit email text field:
			AppendHtmlField("E-mail:&nbsp;", 1, "Email", "", 40, 80, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "What is the name of your institution, school, or place of work?", true, responseBodyArrayList);

			// Emit place text field:
			AppendHtmlField("Place:&nbsp;", 1, "Place", "", 60, 80, true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "What is your position there?", true, responseBodyArrayList);

			// Emit position text field:
			AppendHtmlField("Position:&nbsp;", 1, "Position", "", 40, 80, true, responseBodyArrayList);

			// Emit street/ city/ state/ zip code text fields:
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "What is your mailing address?", true, responseBodyArrayList);
			AppendHtmlField("Street Address:&nbsp;", 1, "Street", "", 50, 80, true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlField("City:&nbsp;", 1, "City", "", 23, 80, true, responseBodyArrayList);
			AppendHtmlField("State:&nbsp;", 1, "State", "", 10, 80, true, responseBodyArrayList);
			AppendHtmlField("Zip Code:&nbsp;", 1, "Zip", "", 12, 80, true, responseBodyArrayList);

			// Emit license code text field:
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "If you were told to enter a license code, what is it?", true, responseBodyArrayList);
			AppendHtmlField("License Code:&nbsp;", 1, "License", "", 50, 80, true, responseBodyArrayList);

			// Save sUserRequestString in "Request" parameter:
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlField(null, 3, "Request", sUserRequestString, 0, 0, false, responseBodyArrayList);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Click the Submit button to get your ticket to use Serf.", true, responseBodyArrayList);

			AppendHtmlSubmitButton("Submit", false, responseBodyArrayList);

			// Conclude:
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
			CreateHtmlHeader(false, false, true, userHash, responseBodyArrayList);
		}
	}
}
