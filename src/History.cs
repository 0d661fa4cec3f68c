/*
 * Records each handled request as a row in the History table and serves the pages for browsing and
 * pruning those rows. logThisRequestIntoHistory reads the user ID, course, event, command and
 * session start from userHash and inserts them with the elapsed time. displayViewHistoryForm
 * builds two posted forms, and viewHistory and truncateHistory read their field names back from
 * the HttpRequest held in the same userHash. Times are stored as strings of getTime values, so
 * each date test in the SQL looks at datalength as well as, or instead of, string order. All
 * markup is appended to responseBodyArrayList through inherited Begin/Conclude helpers whose calls
 * must stay paired and nested in order.
 */
using System;
using System.Web;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	/// <summary>
	/// Summary description for History.
	/// </summary>
	public class History : Utility
	{

		public History()
		{

		}

		/// <summary>
		/// Inserts one History row for the current request and writes nothing to
		/// responseBodyArrayList. It returns true when logging is skipped or when the insert call
		/// returns a nonzero result, and false when that call returns zero.
		/// </summary>
		public bool logThisRequestIntoHistory(Hashtable userHash, ArrayList responseBodyArrayList)
		{
				//
				// See if this user wants history logged, or if this
				// request is one that after having loaded the user,
				// doesn't need logging
				//

				if ( ((c.systemRestoring == true) || 
					(c.systemBackingUp == true)) ||
					(c.iSerfTablesNotExisting > 0) )
				{
					// While c.systemRestoring or c.systemBackingUp is true, or
					// c.iSerfTablesNotExisting is above zero, no row is inserted and the caller
					// still sees true.
					return true;
				}

				// userHash must hold the current HttpRequest under "HttpRequest", because its host
				// address and host name make up SourceURL below.
				System.Web.HttpRequest Request =
					(System.Web.HttpRequest) userHash["HttpRequest"];

				//
				// Collect all the command line variables from this html history status
				// request.
				//
				int ID = -1;
				// ID, Course and Event each default to -1 when the key is absent, and that -1 is
				// written into the row. A present value must be a boxed int, or the cast throws
				// InvalidCastException.
				if ( userHash.ContainsKey("ID") == true)
				{
					ID = (int) userHash["ID"];
				}
				int CourseID = -1;
				if ( userHash.ContainsKey("Course") == true)
				{
					CourseID = (int) userHash["Course"];
				}
				int EventID = -1;
				if ( userHash.ContainsKey("Event") == true)
				{
					EventID = (int) userHash["Event"];
				}
				//
				// We need to send the user info and the
				// source URL (HostAddress and HostName) as the
				// one field SourceURL.
				//
				String SourceURL = 
					Request.UserHostAddress + "/" + Request.UserHostName;
				// The address/name text is cut to 99 characters before single quotes are doubled
				// for the SQL literal, so "a'b" is stored as "a''b" in the statement text.
				if(SourceURL.Length > 99)
				{
					SourceURL = SourceURL.Substring(0,99);
				}
				SourceURL = SourceURL.Replace("'", "''");

				// Without a Command key the four letters null are stored as a quoted string, not
				// as SQL NULL.
				String Command = "null";
				if ( userHash.ContainsKey("Command") == true)
				{
					Command = (string) userHash["Command"];
				}
				// Command gets the same 99-character cut and quote doubling as SourceURL.
				if(Command.Length > 99)
				{
					Command = Command.Substring(0,99);
				}
				Command = Command.Replace("'", "''");
				//
				// Find the duration
				//
				JavaDate SessionBeginTime = 
					(JavaDate) userHash["SessionBeginTime"];
				// SessionBeginTime must be in userHash as a JavaDate. Duration is now minus that
				// start in getTime units, so a start of 1,000 and a now of 61,000 give 60,000. The
				// start value, not the current time, goes into the first column.
				JavaDate CurrentTime = new JavaDate();
				long BeginTime = SessionBeginTime.getTime();
				long EndTime = CurrentTime.getTime();
				long Duration = EndTime - BeginTime;										 
				//
				// Send the history update to the database
				//
				String command = 
					"insert into History values ('" + BeginTime + "', " + ID + 
					", " + CourseID + ", " + EventID + ", " + 
					Duration + 					
					", '" + SourceURL + "', '" + Command + "')";

				// Values are inserted by column position in the order begin time, ID, CourseID,
				// EventID, Duration, SourceURL, Command, so the History table's column order must
				// match. The begin time is quoted as a string, which the datalength tests in
				// truncateHistory and viewHistory depend on.
				int submitResult = SubmitSQLExecuteNonQuery(command, userHash);

				if(submitResult != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
		}

		/// <summary>
		/// Emits two forms and then the user's option links. The first form posts start/stop menus
		/// and optional filters to ?viewHistory, and the second posts one cutoff date to
		/// ?truncateHistory. The names it gives menus and fields (StartYear, StopMinute,
		/// TruncateDate, UserID and so on) are the exact keys viewHistory and truncateHistory read
		/// back.
		/// </summary>
		public void displayViewHistoryForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//
			// View History Form
			//

			String colCellPadding = (string) userHash["ColCellPadding"];
			// An absent or empty ColCellPadding gives a padding of 0, while a non-numeric value
			// makes Convert.ToInt32 throw FormatException.
			int colCellPaddingValue = 0;
			if ((colCellPadding != null) && (colCellPadding.CompareTo ("") != 0))
			{
				colCellPaddingValue = Convert.ToInt32 (colCellPadding);
			}

			// FillColor1 is passed unchanged to every sized table in both forms, with no default
			// when the key is missing.
			String fillColor1 = (string) userHash["FillColor1"];

			//
			// Default to the last hour; find today.
			//
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?viewHistory", responseBodyArrayList);
			AppendHtmlHeading("View the History", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", (int) styleEnum.Paper, userHash, responseBodyArrayList);
			String screenText = "Use the menus to set the start and stop date for viewing the history.";
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);
			JavaDate jdToday = new JavaDate();
			long currentTime = jdToday.getTime ();
			// One second (1,000) is added to now before jdToday is rebuilt, and jdToday then
			// serves as the displayed date and as the stop default.
			currentTime = currentTime + 1000;
			jdToday = new JavaDate (currentTime);
			currentTime = jdToday.getTime ();
			screenText = "Today's date is " + SerfDateString (currentTime, false, false) + ".";
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);
			// The start default is one hour earlier (60*60*1000 = 3,600,000), despite the
			// last24Hours names. At 14:30:00, now becomes 14:30:01 and the start menus preselect
			// 13:30. At 00:20 all five fields come from the shifted date, so the day, month and
			// even year roll back with the hour.
			currentTime = currentTime - (60*60*1000);
			JavaDate jdLast24Hours = new JavaDate (currentTime);
			currentTime = jdLast24Hours.getTime ();
			// getYear is offset by 1900 here, and 1900 is subtracted again when the posted year is
			// turned back into a JavaDate.
			int last24HoursYear = jdLast24Hours.getYear() + 1900;
			int last24HoursMonth = jdLast24Hours.getMonth ();
			int last24HoursDate = jdLast24Hours.getDate ();
			int last24HoursHour = jdLast24Hours.getHours ();
			int last24HoursMinute = jdLast24Hours.getMinutes ();
			//
			// Start time is default to be the last hour
			//
			BeginHtmlSizedTable(true, 1, 0, colCellPaddingValue, 0, "", fillColor1, responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Start", false, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			// defaultMenuSelection is recomputed before every item, so at most one item per menu
			// is marked selected.
			bool defaultMenuSelection = false;
			// The year list starts at 1998, so a default year earlier than that leaves no year
			// preselected.
			BeginHtmlDropdownMenu("StartYear", 1, responseBodyArrayList);
			int menuItemDefaultValue = 0;
			//
			// Years available up to the current year
			//
			for (int componentValue = 1998; componentValue <= jdToday.getYear() + 1900; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursYear)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			BeginHtmlDropdownMenu("StartMonth", 1, responseBodyArrayList);
			// Month option values run from 0 for January to 11 for December, matching the
			// zero-based getMonth value compared here and the month passed back into JavaDate.
			if (last24HoursMonth == 0)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("0", "January", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 1)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("1", "February", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 2)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("2", "March", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 3)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("3", "April", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 4)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("4", "May", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 5)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("5", "June", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 6)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("6", "July", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 7)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("7", "August", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 8)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("8", "September", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 9)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("9", "October", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 10)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("10", "November", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 11)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("11", "December", defaultMenuSelection, responseBodyArrayList);
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			BeginHtmlDropdownMenu("StartDate", 1, responseBodyArrayList);
			// Days 1 to 31 are offered for every month, so a posted day such as 31 for April is
			// passed to JavaDate unchanged.
			for (int componentValue = 1; componentValue <= 31; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursDate)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Hour", false, responseBodyArrayList);
			BeginHtmlDropdownMenu("StartHour", 1, responseBodyArrayList);
			// Hours run 0 to 23 and minutes 0 to 59, and each is compared with getHours or
			// getMinutes of the shifted date.
			for (int componentValue = 0; componentValue <= 23; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursHour)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);
			BeginHtmlDropdownMenu("StartMinute", 1, responseBodyArrayList);
			for (int componentValue = 0; componentValue <= 59; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursMinute)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Stop", false, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			//
			// Stop date has selected the current date and time
			//
			last24HoursYear = jdToday.getYear() + 1900;
			// Overwriting the last24Hours variables with jdToday's fields makes now the stop
			// default. It also sets the truncate menu defaults further down, since those menus
			// read the same variables.
			last24HoursMonth = jdToday.getMonth ();
			last24HoursDate = jdToday.getDate ();
			last24HoursHour = jdToday.getHours ();
			last24HoursMinute = jdToday.getMinutes ();
			BeginHtmlDropdownMenu("StopYear", 1, responseBodyArrayList);
			// The stop year list uses the same 1998 lower bound, so start and stop offer identical
			// year ranges.
			for (int componentValue = 1998; componentValue <= jdToday.getYear() + 1900; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursYear)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			BeginHtmlDropdownMenu("StopMonth", 1, responseBodyArrayList);
			if (last24HoursMonth == 0)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("0", "January", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 1)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("1", "February", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 2)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("2", "March", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 3)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("3", "April", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 4)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("4", "May", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 5)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("5", "June", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 6)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("6", "July", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 7)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("7", "August", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 8)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("8", "September", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 9)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("9", "October", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 10)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("10", "November", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 11)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("11", "December", defaultMenuSelection, responseBodyArrayList);
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			BeginHtmlDropdownMenu("StopDate", 1, responseBodyArrayList);
			for (int componentValue = 1; componentValue <= 31; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursDate)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Hour", false, responseBodyArrayList);
			BeginHtmlDropdownMenu("StopHour", 1, responseBodyArrayList);
			for (int componentValue = 0; componentValue <= 23; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursHour)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);
			BeginHtmlDropdownMenu("StopMinute", 1, responseBodyArrayList);
			for (int componentValue = 0; componentValue <= 59; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursMinute)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			screenText = "If you want to filter the history, fill in as many of the fields below as appropriate:";
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);
			// All five filter fields are optional, and viewHistory adds a condition only for each
			// one posted non-empty.
			BeginHtmlSizedTable(true, 1, 0, colCellPaddingValue, 0, "", fillColor1, responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "User ID", false, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			// UserID, CourseID and EventID are compared for exact equality in viewHistory.
			AppendHtmlField("", (int) fieldEnum.Normal, "UserID", "", 15, 20, true,
				responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Course ID", false, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			AppendHtmlField("", (int) fieldEnum.Normal, "CourseID", "", 15, 20, true,
				responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Event ID", false, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			AppendHtmlField("", (int) fieldEnum.Normal, "EventID", "", 15, 20, true,
				responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Source URL", false, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			// Source URL and Command are matched with LIKE in viewHistory, so % and _ typed here
			// act as wildcards.
			AppendHtmlField("", (int) fieldEnum.Normal, "SourceURL", "", 32, 80, true,
				responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Command", false, responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			AppendHtmlField("", (int) fieldEnum.Normal, "Command", "", 32, 80, true,
				responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Click the History button to view the history.", true, responseBodyArrayList);
			// The History button submits this first form, which contains everything emitted since
			// its BeginHtmlForm.
			AppendHtmlSubmitButton("History", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);

			// A separate second form starts here, so the truncate menus are not posted with a view
			// request and the view menus are not posted with a truncate request.
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?truncateHistory", responseBodyArrayList);
			AppendHtmlHeading("Truncate the History", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", (int) styleEnum.Paper, userHash, responseBodyArrayList);
			screenText = "If you want to delete some of the old history records on your server,";
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);
			screenText = "set the date before which you want all history deleted.";
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);

			BeginHtmlSizedTable(true, 1, 0, colCellPaddingValue, 0, "", fillColor1, responseBodyArrayList);
			BeginHtmlTableRow (responseBodyArrayList);
			BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
			// defaultMenuSelection and menuItemDefaultValue are reset before being reused for the
			// truncate menus.
			defaultMenuSelection = false;
			BeginHtmlDropdownMenu("TruncateYear", 1, responseBodyArrayList);
			menuItemDefaultValue = 0;
			//
			// Years available up to the current year
			//
			for (int componentValue = 1998; componentValue <= jdToday.getYear() + 1900; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				// last24HoursYear and its siblings now hold the current date, so submitting the
				// truncate form unchanged uses the present minute as the cutoff.
				if (componentValue == last24HoursYear)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			BeginHtmlDropdownMenu("TruncateMonth", 1, responseBodyArrayList);
			if (last24HoursMonth == 0)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("0", "January", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 1)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("1", "February", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 2)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("2", "March", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 3)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("3", "April", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 4)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("4", "May", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 5)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("5", "June", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 6)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("6", "July", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 7)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("7", "August", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 8)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("8", "September", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 9)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("9", "October", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 10)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("10", "November", defaultMenuSelection, responseBodyArrayList);
			if (last24HoursMonth == 11)
			{
				defaultMenuSelection = true;
			}
			else
			{
				defaultMenuSelection = false;
			}
			AppendHtmlDropdownMenu ("11", "December", defaultMenuSelection, responseBodyArrayList);
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			BeginHtmlDropdownMenu("TruncateDate", 1, responseBodyArrayList);
			for (int componentValue = 1; componentValue <= 31; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursDate)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Hour", false, responseBodyArrayList);
			BeginHtmlDropdownMenu("TruncateHour", 1, responseBodyArrayList);
			for (int componentValue = 0; componentValue <= 23; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursHour)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);
			BeginHtmlDropdownMenu("TruncateMinute", 1, responseBodyArrayList);
			for (int componentValue = 0; componentValue <= 59; componentValue++)
			{
				menuItemDefaultValue = componentValue;
				if (componentValue == last24HoursMinute)
				{
					defaultMenuSelection = true;
				}
				else
				{
					defaultMenuSelection = false;
				}
				AppendHtmlDropdownMenu(menuItemDefaultValue.ToString (), menuItemDefaultValue.ToString (), 
					defaultMenuSelection, responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu (responseBodyArrayList);
			ConcludeHtmlTableCell (responseBodyArrayList);
			ConcludeHtmlTableRow (responseBodyArrayList);
			ConcludeHtmlTable (responseBodyArrayList, true);
			screenText = "Click the Truncate button to delete all history records prior to this date.";
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);
			AppendHtmlSubmitButton("Truncate", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);

			// The options for the user's type and level follow both forms, with centering taken
			// from c.bCenteringDueToSidebar.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

		}

		/// <summary>
		/// Deletes History rows stored before the posted Truncate* date, shows the combined count
		/// from the two deletes, and then appends the view/truncate forms again below that result.
		/// </summary>
		public void truncateHistory(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			String command = "";

			System.Web.HttpRequest Request =
				(System.Web.HttpRequest) userHash["HttpRequest"];
				
			String dateEntryYear = Request["TruncateYear"];		
			String dateEntryMonth = Request["TruncateMonth"];		
			String dateEntryDate = Request["TruncateDate"];		
			String dateEntryHour = Request["TruncateHour"];		
			String dateEntryMinute = Request["TruncateMinute"];
			
			// A missing or empty Truncate field stops here with a message and the option links,
			// before any delete runs.
			if ( (dateEntryYear == null) || (dateEntryYear.Length == 0) ||
				(dateEntryMonth == null) || (dateEntryMonth.Length == 0) ||
				(dateEntryDate == null) || (dateEntryDate.Length == 0) ||
				(dateEntryHour == null) || (dateEntryHour.Length == 0) ||
				(dateEntryMinute == null) || (dateEntryMinute.Length == 0) )
			{
				AppendHtmlHeading("User Not Deleted", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "You left a field blank on the delete a user page.", true, responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			// The posted year has 1900 removed and the month stays zero-based, mirroring the menu
			// values. A non-numeric value makes Convert.ToInt32 throw FormatException.
			JavaDate dateEntry = new JavaDate (Convert.ToInt32(dateEntryYear) - 1900, 
				Convert.ToInt32(dateEntryMonth), Convert.ToInt32(dateEntryDate),
				Convert.ToInt32(dateEntryHour), Convert.ToInt32(dateEntryMinute));

			//
			// NOTE: This deletes everything that is shorter than
			// the entry or is equal but older than the entry.  It keeps
			// things that are longer than the entry 
			//
			command = "delete from history where datalength(DateTime) < " + (dateEntry.getTime ()).ToString ().Length;

			// The first delete removes rows whose stored time text has fewer characters than the
			// cutoff's digit count. For a 13-digit cutoff such as 1000000000000, a stored
			// 999999999999 (12 digits) goes here.
			int truncatedCount = SubmitSQLExecuteNonQuery(command, userHash);
			
			// The second delete removes rows of equal or shorter length that compare below the
			// cutoff as strings. With a cutoff of 1050000000000, a stored 1000000000000 is
			// removed, and any row longer than the cutoff is never touched by either delete.
			command = "delete from history where (DateTime < '" + dateEntry.getTime () + 
				"' and datalength(DateTime) <= " + (dateEntry.getTime ()).ToString ().Length + ")";

			// Both results are added and shown as the number of deleted records, so each
			// SubmitSQLExecuteNonQuery result is treated as a row count.
			truncatedCount = truncatedCount + SubmitSQLExecuteNonQuery(command, userHash);

			AppendHtmlHeading("History Deleted", true, false, 2, userHash, responseBodyArrayList);
			String screenText = "";
			screenText = "Number of history records deleted: " + truncatedCount;
			BeginHtmlGenericFieldFrame(true, "", (int) styleEnum.Paper, userHash, responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			// The forms are appended after the result frame in the same response, so the user can
			// view or truncate again at once.
			displayViewHistoryForm(userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Reads the posted start/stop menus and filter fields and builds one SELECT over History
		/// for rows between the two times. It renders the result set, then a link back and the
		/// option links, after first adding a menu bar and banner.
		/// </summary>
		public void viewHistory(Hashtable userHash, ArrayList responseBodyArrayList)
		{

			AppendHtmlMenuBar(userHash, 1,
				responseBodyArrayList);

			AppendHtmlBanner(userHash, 1,
				responseBodyArrayList);

			System.Web.HttpRequest Request =
				(System.Web.HttpRequest) userHash["HttpRequest"];
				
			String startYear = Request["StartYear"];
			String startMonth = Request["StartMonth"];
			String startDate = Request["StartDate"];
			String startHour = Request["StartHour"];
			String startMinute = Request["StartMinute"];
			String stopYear = Request["StopYear"];
			String stopMonth = Request["StopMonth"];
			String stopDate = Request["StopDate"];
			String stopHour = Request["StopHour"];
			String stopMinute = Request["StopMinute"];
			String userID = Request["UserID"];
			String courseID = Request["CourseID"];
			String eventID = Request["EventID"];
			String sourceURL = Request["SourceURL"];
			String command = Request["Command"];

			// Each start and stop field goes through Convert.ToInt32, which throws FormatException
			// on non-numeric text. The year is shifted by 1900, just as the menus shifted it the
			// other way.
			int startYearNumber = Convert.ToInt32(startYear);
			int startYearNumber1900 = startYearNumber - 1900;
			int startMonthNumber = Convert.ToInt32(startMonth);
			int startDateNumber = Convert.ToInt32(startDate);
			int startHourNumber = Convert.ToInt32(startHour);
			int startMinuteNumber = Convert.ToInt32(startMinute);
			JavaDate jd = new JavaDate (startYearNumber1900, startMonthNumber, startDateNumber,
				startHourNumber, startMinuteNumber);
			
			long startTime = jd.getTime();
			int stopYearNumber = Convert.ToInt32(stopYear);
			int stopYearNumber1900 = stopYearNumber - 1900;
			int stopMonthNumber = Convert.ToInt32(stopMonth);
			int stopDateNumber = Convert.ToInt32(stopDate);
			int stopHourNumber = Convert.ToInt32(stopHour);
			int stopMinuteNumber = Convert.ToInt32(stopMinute);
			jd = new JavaDate (stopYearNumber1900, stopMonthNumber, stopDateNumber,
				stopHourNumber, stopMinuteNumber);
			// The start test keeps rows at least as long as startTime's text that compare greater
			// as strings. The stop test keeps rows that compare below stopTime or are shorter than
			// it. With a start of 1200 and a stop of 1500, a stored 1300 passes both, while 1200
			// itself fails the strict greater-than.
			long stopTime = jd.getTime();
			//
			// NOTE: The timestamps are dates from 1970 till today,
			// translated into milliseconds and stored as strings, so
			// shorter timestamps are older; ordering by length and then
			// by value puts them in ascending order.
			//
			String command1 =
				"Select * from History where (DateTime > '" + startTime + 
				"' and datalength(DateTime) >= datalength('" + startTime + "'))" +
				" and (DateTime < '" + stopTime + 
				"' or datalength(DateTime) < datalength('" + stopTime + "'))";
			//
			// If the user filled in the UserID then we use that
			// too.
			//
			if (userID.Length > 0)
			{
					// Each non-empty filter is ANDed onto the query as a quoted string with single
					// quotes doubled, and an empty field adds nothing.
					command1 = command1 + " and UserID = '" + userID.Replace("'", "''") + "'";
			}
			if (courseID.Length > 0)
			{
					command1 = command1 + " and CourseID = '" + courseID.Replace("'", "''") + "'";
			}
			if (eventID.Length > 0)
			{
					command1 = command1 + " and EventID = '" + eventID.Replace("'", "''") + "'";
			}
			if (sourceURL.Length > 0)
			{
					// Without % or _ in the posted text, this LIKE behaves as an exact match on
					// SourceURL.
					command1 = command1 + " and SourceURL like '" + sourceURL.Replace("'", "''") + "'";
			}
			if (command.Length > 0)
			{
				// The Command pattern's opening quote is written here and closed after the
				// optional slash removal below.
				command1 = command1 + " and Command like '";
				// The history logs each command without the slash of its path, so a slash typed
				// before the command is dropped.
				if (command.StartsWith ("/"))
				{
					command = command.Substring (1);
				}
				command1 = command1 + command.Replace("'", "''") + "'";
			}

			command1 = command1 + " order by datalength(DateTime), DateTime";

			// 
			// Execute the SQL command and put the result into a
			// datareader object of rows/columns which can be accessed
			// later.
			//
			SqlDataReader myReader = 
				SubmitSqlExecuteReader(command1, true, userHash);
			// A null reader from SubmitSqlExecuteReader is reported to the user as a query with no
			// matching history.
			if(myReader == null)
			{
				AppendHtmlHeading("View History Results", true, false, 2, userHash, responseBodyArrayList);
				String sMessage = "";			
				BeginHtmlGenericFieldFrame(true, "", (int) styleEnum.Paper, userHash, responseBodyArrayList);
				sMessage = "The history query returned no results.<p>";
				AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				sMessage = "The parameters you set excluded all existing history.";
				AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlHeading("View History Results", true, false, 2, userHash, responseBodyArrayList);
				//
				// Append the result set as an HTML table
				//
				AppendHtmlDataReader(myReader, "History Query Results", true, (int) tableEnum.ResultSet, (int) tableStyleEnum.ResultSer, false, userHash, responseBodyArrayList);
				myReader.Close();
			}

			AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);

			String screenText = "";
			BeginHtmlGenericFieldFrame(true, "", (int) styleEnum.Paper, userHash, responseBodyArrayList);
			// The link uses the browser's history.back(), which returns to the form as it was
			// filled in rather than to a freshly defaulted one.
			screenText = "You can adjust the <a href=\"JavaScript:history.back()\">history settings" +
				"</a>, or";
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, screenText, true, responseBodyArrayList);
			AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "scroll down for other options.", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);

			// As on the other pages here, the options for the user's type and level end the
			// response.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

			//
			// End of this page
			//
		}

	}

}
