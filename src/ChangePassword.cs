/*
 * Renders the pages through which a signed-in user changes their own password or, with enough
 * access, another user's, and writes the new password to the Users table. Both form methods append
 * markup fragments to the shared response list using inherited Utility helpers, and each form
 * posts back to Default.aspx with the changePassword or changeSomePassword query. changePassword
 * reads the posted fields from the HttpRequest stored in userHash and rejects blank or mismatched
 * entries. When another user is the target, it also compares access levels, then issues the update
 * and appends a result message. userHash supplies the request, the caller's "Level" and the
 * caller's "ID".
 */
using System;
using System.Web;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	/// <summary>
	/// Inherits every HTML-building and SQL helper it calls from Utility.
	/// </summary>
	public class ChangePassword : Utility
	{
		public ChangePassword() {}

		/// <summary>
		/// Builds the self-service form; the spacer table opens first and closes after the form, so
		/// the heading, frame and form all nest inside it.
		/// </summary>
		public void displayPasswordForm(	Hashtable userHash,
											ArrayList responseBodyArrayList)
		{
			BeginHtmlForm("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?changePassword", responseBodyArrayList);
			BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
			AppendHtmlHeading("Change Password", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						"Type your new password into both of the blanks provided, then press the Change button.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						"In order for your password to be changed, what you type into these blanks must match.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,	"&nbsp;", true, responseBodyArrayList);
			// The names Password1 and Password2 must match the keys changePassword reads from the
			// request.
			AppendHtmlField			("New Password",2,"Password1",null, 10, 16, true, responseBodyArrayList);
			AppendHtmlField			("Type It Again",2,"Password2",null, 10, 16, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,	"&nbsp;", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
			// Appended after the spacer table closes, so the option links sit outside it.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Builds the form for changing another user's password; unlike the self-service form, it
		/// opens no spacer table.
		/// </summary>
		public void displayChangeSomePasswordForm(	Hashtable userHash,
													ArrayList responseBodyArrayList)
		{
			int iMyAccountLevel = (int) userHash["Level"];

			BeginHtmlForm("post", true, "http://"+c.sMyIPAddress+"/Default.aspx?changeSomePassword", responseBodyArrayList);
			AppendHtmlHeading("Change Someone's Password", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						"Pull down the menu and choose the Serf name of the person", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						"whose password you want to change.", true, responseBodyArrayList);
			// The filter lists only users whose UserType is greater than the caller's level: a
			// level-3 caller gets "UserType > 3". A level-1 caller gets "UserType > 0", so users
			// of type 1 also appear.
			string sSQL = "UserType > "+iMyAccountLevel;
			if (iMyAccountLevel == 1) {sSQL = "UserType > "+0;}
			// The menu's value is posted as SerfName, the key changePassword reads to find the
			// target user.
			AppendHtmlDropdownMenuFedFromTable(	"SerfName", 1, "Users", " ", "0", "SerfName", sSQL,
																	"", "LastName", ", ", "FirstName", " ", "SerfName", " ", "Ticket",
																	"", "", 60, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						"<br>Type the new password into both of the blanks provided, then press the Change button.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						"In order for the password to be changed, what you type into these blanks must match.", true, responseBodyArrayList);
			AppendHtmlField			("New Password",2,"Password1",null, 10, 16, true, responseBodyArrayList);
			AppendHtmlField			("Type It Again",2,"Password2",null, 10, 16, true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlSubmitButton			("Change", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// An iWhose of zero changes the caller's own password, matched by userHash["ID"]; any
		/// other value targets the posted SerfName.
		/// </summary>
		public void changePassword(		int iWhose,
										Hashtable userHash,
										ArrayList responseBodyArrayList)
		{
			HttpRequest request = (HttpRequest) userHash["HttpRequest"];
			string sSerfName	= request["SerfName"];
			string sNew1 		= request["Password1"];
			string sNew2		= request["Password2"];

			bool bOK			= false;
			bool bBlank			= false;

			// A missing field counts the same as an empty one, and this check runs first so the
			// comparison below never sees a null.
			if (sNew1 == null || sNew1.Length == 0
				|| sNew2 == null || sNew2.Length == 0) {bBlank = true;}

			if (bBlank)
			{
				BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
				AppendHtmlHeading("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						"You left a field blank on the change password page.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			}
			else if (sNew1.ToString().CompareTo(sNew2.ToString()) != 0)
			{
				BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
				AppendHtmlHeading("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						"The two words didn't match, so the password wasn't changed.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			}
			else
			{
				// test for Serf Name being blank when changing someone else's password
				if (iWhose > 0 && sSerfName.Length == 0)
				{
					// Returns at once, so the paragraph, option links and closing markup at the
					// end of this method are not appended.
					AppendHtmlTotalFeedbackMessage(	"Password Not Changed",
													"The user whose password you attempted to change",
													"has not yet chosen a Serf name and password.",
													"Therefore, you cannot change the password.", "",
													userHash, responseBodyArrayList);
					return;
				}

				// Opened here for every remaining path and closed by the last line of the method.
				BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
				if (iWhose == 0)
				{
					bOK = true;
				}
				else // look up the selected user on db and compare access levels
				{
					int iUserType = 0;
					int iUserID = 0;
					// Single quotes in the name are doubled so they stay inside the SQL string
					// literal.
					string sSQL = "select UserID, UserType from Users where SerfName = '"+sSerfName.Replace("'", "''")+"'";
					SqlDataReader dr = SubmitSqlExecuteReader(sSQL, true, userHash);
					if (dr.Read())
					{
						iUserID = (int) dr["UserID"];
						// UserType is read as a short and widened to int for the level comparison.
						iUserType = (short) dr["UserType"];
					}
					// The reader is closed before any further database call or markup.
					dr.Close();
					int iMyAccountLevel = (int) userHash["Level"];

					// iUserID keeps its initial zero only when no row matched, so zero means the
					// name was not found.
					if (iUserID == 0)
					{
						AppendHtmlHeading("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
						BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
						string sMessage = "No user exists by the name of "+HttpUtility.HtmlEncode(sSerfName)+".";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
						ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
					}
					else if (iUserType > iMyAccountLevel)
					{
						// Strictly greater wins: a level-2 caller may change a type-3 user but not
						// a type-2 one.
						bOK = true;
					}
					else if (iMyAccountLevel == 1)
					{
						// A level-1 caller may change any found user, including one of equal type.
						bOK = true;
					}
					else
					{
						// Reached when the target's type is not above the caller's level and the
						// caller is not level 1.
						AppendHtmlHeading("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
						BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
						string sMessage = "Your level of access does not permit you to change the password of user "+HttpUtility.HtmlEncode(sSerfName)+".";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
						ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
					}
				}

				// bOK is set only on the self path or the two permitted branches, so a not-found
				// or refused target skips the update.
				if (bOK)
				{
					string sSQL = null;
					if (iWhose == 0)
					{
						int iUserID = (int) userHash["ID"];
						// The new password is passed through ConvertCriticalCharsToHtmlHexCodes
						// before it is stored.
						sSQL = "update Users set Password = '"
								+ConvertCriticalCharsToHtmlHexCodes(sNew1);
						sSQL = sSQL+"' where UserID = "+iUserID;
					}
					else
					{
						sSQL = "update Users set Password = '"
								+ConvertCriticalCharsToHtmlHexCodes(sNew1);
						// Here the SerfName goes through the same conversion as the password,
						// whereas the lookup query doubled single quotes instead.
						sSQL = sSQL+"' where SerfName = '"+ConvertCriticalCharsToHtmlHexCodes(sSerfName)+"'";
					}
					SubmitSQLExecuteNonQuery(sSQL, userHash);
					AppendHtmlHeading("Password Changed", true, false, 2, userHash, responseBodyArrayList);
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
					if (iWhose == 0)
					{
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
										"Your password has been changed; be sure to remember it.", true, responseBodyArrayList);
					}
					else
					{
						// The name is HTML-encoded before it is echoed back into the page.
						string sMessage = "The password has been changed for the user named "+HttpUtility.HtmlEncode(sSerfName)+".";
						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
										sMessage, true, responseBodyArrayList);
					}
					ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				}
			}
			// Every outcome except the early return reaches these closing steps.
			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			// Closes the spacer table opened by whichever branch ran.
			ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
		}
	}
}
