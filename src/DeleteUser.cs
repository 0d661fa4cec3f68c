namespace Serf
{
    using System.Data.SqlClient;
    using System.Collections;
    using System.Globalization;

    public class DeleteUser : Utility
	{
		public DeleteUser()
		{
		}

		//---------------------------------------------
		// Method: deleteSystemStaff
		//
		// Calls the deleteUserFromTable method to delete the system staff from the database.
		//
		// Parameters:
		//
		// -None relevant
		//
		public void deleteSystemStaff(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			// iUserType is 1 for system staff, 2 for administrator, 3 for instructor, 4 for
			// assistant and 5 for student. It only chooses which delete form is redisplayed; the
			// lookup and the delete do not filter by it.
			deleteUserFromTable(1, userHash, responseBodyArrayList);
		}

		//---------------------------------------------
		// Method: deleteAdministrator
		//
		// Allows the user to delete the administrator from the database.
		//
		// Parameters:
		//
		// -None relevant
		//
		public void deleteAdministrator(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			deleteUserFromTable(2, userHash, responseBodyArrayList);
		}

		//---------------------------------------------
		// Method: deleteInstructor
		//
		// Allows the user to delete the instructor from the database.
		//
		// Parameters:
		//
		// -None relevant
		//
		public void deleteInstructor(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			deleteUserFromTable(3, userHash, responseBodyArrayList);
		}

		//---------------------------------------------
		// Method: deleteAssistant
		//
		// Allows the user to delete the assistant from the database.
		//
		// Parameters:
		//
		// -None relevant
		//
		public void deleteAssistant(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			deleteUserFromTable(4, userHash, responseBodyArrayList);
		}

		//---------------------------------------------
		// Method: deleteStudent
		//
		// Allows the user to delete the student from the database.
		//
		// Parameters:
		//
		// -None relevant
		//
		public void deleteStudent(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			deleteUserFromTable(5, userHash, responseBodyArrayList);
		}

		//---------------------------------------------
		// Method: deleteUserFromTable
		//
		// This method deletes the kind of user specified by the argument from the database.
		//
		// Parameters:
		//
		// -iUserType:  Specifies the type of user
		//
		// Database calls:
		//
		// -Calls the SubmitSqlExecuteReader method to run a Select statement
		// and calls the SubmitSQLExecuteNonQuery method to run a Delete statement
		//
		// Method calls:
		//
		// -AppendHtmlHeading
		// -AppendHtmlOptionsForUserTypeAndLevel
		//
		public void deleteUserFromTable(int iUserType, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			bool bUserIDFound = false;
			string strCurrentSelect = "";
			string strTargetUserFirstName = "";
			string strTargetUserLastName = "";

			System.Web.HttpRequest httpWebRequest = (System.Web.HttpRequest) userHash["HttpRequest"];
			string strCurrentUserIDKeepTrack = httpWebRequest["UserID"];
			
			// Displays a message if the user leaves some fields empty

			bool bEmptyFieldFound = false;

			// A missing or empty UserID shows the blank-field message and the user type and level
			// options, and returns without touching the database.
			if(strCurrentUserIDKeepTrack == null || strCurrentUserIDKeepTrack.Length == 0)
			{
				bEmptyFieldFound = true;
			}
				
			if (bEmptyFieldFound)
			{
				AppendHtmlHeading("User Not Deleted", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You left a field blank on the delete a user page.", true, responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			// Only a numeric user ID is put into the statements

			int iParsedUserID;
			// Any value that is not a whole decimal integer in invariant culture (letters, a
			// decimal point, a value past Int32 range) fails the parse and is treated as an
			// unknown user. The ID is then never looked up, and no statement is run.
			bool bUserIDIsNumeric = int.TryParse(strCurrentUserIDKeepTrack, NumberStyles.Integer, CultureInfo.InvariantCulture, out iParsedUserID);
			// The statements below are built from this re-formatted integer, never from the raw
			// request text. On a failed parse this holds "0", but it is only used when the parse
			// succeeded.
			string strSafeUserID = iParsedUserID.ToString(CultureInfo.InvariantCulture);

			if (bUserIDIsNumeric)
			{
				// Build the Select query

				strCurrentSelect = "select * from Users where UserID = " + 
					strSafeUserID;
				

				// Run the Select query

				SqlDataReader currentSqlDataReader =
					SubmitSqlExecuteReader(strCurrentSelect, true, userHash);

				// A null reader ends the method with nothing appended here, so neither a heading
				// nor the delete form is shown.
				if (currentSqlDataReader == null)
				{
					return;
				}

				// Because of the query's 'Where' clause, just one record should be found
				// if the ID does exist in the database

				if (currentSqlDataReader.Read())
				{
					// These casts throw if the column types differ. UserType must come back as a
					// SQL smallint, or the cast fails before the delete runs; a NULL name column
					// reads as null.
					int iTargetUserIDKeepTrack = (int) currentSqlDataReader["UserID"];
					string strTargetSerfName = currentSqlDataReader["SerfName"] as string;
					strTargetUserFirstName = currentSqlDataReader["FirstName"] as string;
					strTargetUserLastName = currentSqlDataReader["LastName"] as string;
					short sTargetUserTypeKeepTrack = (short) currentSqlDataReader["UserType"];

					bUserIDFound = true;
				}

				// Close the reader

				currentSqlDataReader.Close();
			}

			// Build the Delete statement and delete the record or display an error message if
			// the user doesn't exist in the database

			int iNumberOfRecordsAffected;
			string strResponse;

			// The delete runs only after the select has found the row, so an unknown ID gives the
			// "does not exist" message rather than a zero-row delete.
			if (bUserIDFound)
			{
				strCurrentSelect = "delete from Users where UserID = " +
					strSafeUserID;


				// The SubmitSQLExecuteNonQuery method returns the number of records
				// affected

				iNumberOfRecordsAffected = SubmitSQLExecuteNonQuery(strCurrentSelect, userHash);

				// A zero count means the row was gone by the time of the delete, for instance if
				// it was removed between the select and the delete. Any non-zero count is reported
				// as success.
				if (iNumberOfRecordsAffected != 0)
				{
					AppendHtmlHeading("User Deleted", true, false, 2, userHash, responseBodyArrayList);

					string strDialogue = "";

					// The names come from the database and are HTML-encoded before they are
					// written into the page.
					strDialogue = "The user named " + System.Web.HttpUtility.HtmlEncode(strTargetUserFirstName) + " " +
						System.Web.HttpUtility.HtmlEncode(strTargetUserLastName) + " has been deleted.";
						
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strDialogue, true, responseBodyArrayList);

					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				}
				else
				{
					AppendHtmlHeading("User Not Deleted", true, false, 2, userHash, responseBodyArrayList);

					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "An error has occured; the user has not been deleted.", true, responseBodyArrayList);

					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				}
			}
			else
			{
				AppendHtmlHeading("User Not Deleted", true, false, 2, userHash, responseBodyArrayList);

				strResponse = "";
				// The raw request value is echoed here, so it is encoded. This branch also covers
				// non-numeric input.
				strResponse = "The user ID \"" + System.Web.HttpUtility.HtmlEncode(strCurrentUserIDKeepTrack) + "\" does not exist.";

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strResponse, true, responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			}

			AppendHtmlBreak(responseBodyArrayList);

			//  Display the delete form

			SystemRequest  currentSystemRequest = new SystemRequest();
			// The form is shown again after every outcome except the blank-ID and null-reader
			// early returns. iUserType is passed on so the same kind of user form is redisplayed.
			currentSystemRequest.displayDeleteUserForm(iUserType, userHash, responseBodyArrayList);
		}
	}
}
