/*
 * Loads syllabus events and calendar dates from the database into the ASP.NET cache, draws the
 * HTML forms for listing, creating, deleting and searching syllabi, and handles the posted create
 * and delete requests. Every method gets its context from userHash, which carries the HttpContext,
 * the HttpRequest and the user's settings, and writes HTML by appending to responseBodyArrayList
 * through the AppendHtml, Begin and Conclude helpers. Each cached syllabus or calendar is a set of
 * parallel ArrayLists stored under keys built as "Syllabus" or "Calendar", then the numeric ID,
 * then a suffix. removeAllCalendarsAndSyllabiFromCache clears all of them by matching those two
 * prefixes. The forms post back to Default.aspx with a command in the query string, such as
 * ?createSyllabus or ?deleteSyllabus, and the handlers for those commands read the same field
 * names the forms emit. viewEvent and viewPreamble turn a command into a view mode and a position
 * and hand both to viewSyllabus.
 */
namespace Serf
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Collections;
	using System.Data.SqlClient;
	using System.Xml;
using static Serf.c;

	public partial class Syllabus:Utility
	{
		/// <summary>
		/// Holds no state of its own. Every method works through userHash and the shared
		/// HttpContext cache, so any instance, including the one createSyllabus makes, reads and
		/// writes the same cached lists.
		/// </summary>
		public Syllabus()
		{
		}

		/// <summary>
		/// Drops every cache entry whose key starts with "Syllabus" or "Calendar". That covers all
		/// the keys built by loadSyllabusIntoCache and loadCalendarIntoCache, for every ID. Entries
		/// stored by other code under keys with these prefixes are removed as well. The
		/// bReportErrors and responseBodyArrayList parameters are not read here.
		/// </summary>
		public void removeAllCalendarsAndSyllabiFromCache(
								bool bReportErrors
								,Hashtable userHash
								,ArrayList responseBodyArrayList
								)
		{
			HttpContext htctx = (HttpContext)(userHash["HttpContext"]);
			// The cache is reached through the HttpContext that the caller put into userHash under
			// "HttpContext". The loop visits keys in whatever order the enumerator yields them.
			IDictionaryEnumerator idenum = htctx.Cache.GetEnumerator();
			while (idenum.MoveNext())
			{
				string sKey = idenum.Key.ToString();
				if (
					(sKey.StartsWith("Syllabus")==true)
					||
					(sKey.StartsWith("Calendar")==true)
					)
				{
					htctx.Cache.Remove(sKey);
				}
			}
		}

		/// <summary>
		/// Reads every Events row for one syllabus, ordered by Position, and caches ten parallel
		/// ArrayLists built from the rows. Index i in every list describes the same event. For
		/// example, three rows at Positions 1, 2 and 5 give lists of length three, and index 2
		/// holds the event at Position 5. Returns false after writing an error message if the query
		/// yields no reader, and true otherwise, including when the syllabus has no events and the
		/// lists are empty.
		/// </summary>
		public bool loadSyllabusIntoCache(
									 bool bReportErrors
									,int iSyllabusID
									,Hashtable userHash
									,ArrayList responseBodyArrayList
									)
		{
			string		sql = null;
			string		sValue = null;

			int			iEventID = -1;
			int			iType = -1;
			string		sHeading_Scrubbed = null;
			int			iTracking = -1;
			int			iWeight = -1;
			int			iDeadline = -1;
			int			iColumns = -1;
			int			iFormatting = -1;
			int			iGallery = -1;
			string		sText_Scrubbed = null;

			HttpContext htctx = (HttpContext)(userHash["HttpContext"]);
			ArrayList alHeadingArrayList = new ArrayList();
			ArrayList alEventIDArrayList = new ArrayList();
			ArrayList alTypeArrayList = new ArrayList();
			ArrayList alWeightArrayList = new ArrayList();
			ArrayList alDeadlineArrayList = new ArrayList();
			ArrayList alTextArrayList = new ArrayList();
			ArrayList alTrackingArrayList = new ArrayList();
			ArrayList alColumnsArrayList = new ArrayList();
			ArrayList alFormattingArrayList = new ArrayList();
			ArrayList alGalleryArrayList = new ArrayList();

			// The old entries are removed before the query runs. If the query then fails, the
			// method returns with no lists cached for this syllabus, rather than leaving the
			// previous lists in place.
			string sEventHeadingKey = "Syllabus"+iSyllabusID+"EventHeadingArrayList";
			if (htctx.Cache[sEventHeadingKey] != null)
				htctx.Cache.Remove(sEventHeadingKey);
			string sEventEventIDKey = "Syllabus"+iSyllabusID+"EventEventIDArrayList";
			if (htctx.Cache[sEventEventIDKey] != null)
				htctx.Cache.Remove(sEventEventIDKey);
			string sEventTypeKey = "Syllabus"+iSyllabusID+"EventTypeArrayList";
			if (htctx.Cache[sEventTypeKey] != null)
				htctx.Cache.Remove(sEventTypeKey);
			string sTrackingKey = "Syllabus"+iSyllabusID+"TrackingArrayList";
			if (htctx.Cache[sTrackingKey] != null)
				htctx.Cache.Remove(sTrackingKey);
			string sWeightKey = "Syllabus"+iSyllabusID+"WeightArrayList";
			if (htctx.Cache[sWeightKey] != null)
				htctx.Cache.Remove(sWeightKey);
			string sDeadlineKey = "Syllabus"+iSyllabusID+"DeadlineArrayList";
			if (htctx.Cache[sDeadlineKey] != null)
				htctx.Cache.Remove(sDeadlineKey);
			string sEventTextKey = "Syllabus"+iSyllabusID+"TextArrayList";
			if (htctx.Cache[sEventTextKey] != null)
				htctx.Cache.Remove(sEventTextKey);
			string sEventColumnsKey = "Syllabus"+iSyllabusID+"ColumnsArrayList";
			if (htctx.Cache[sEventColumnsKey] != null)
				htctx.Cache.Remove(sEventColumnsKey);
			string sEventFormattingKey = "Syllabus"+iSyllabusID+"FormattingArrayList";
			if (htctx.Cache[sEventFormattingKey] != null)
				htctx.Cache.Remove(sEventFormattingKey);
			string sEventGalleryKey = "Syllabus"+iSyllabusID+"GalleryArrayList";
			if (htctx.Cache[sEventGalleryKey] != null)
				htctx.Cache.Remove(sEventGalleryKey);

			// iSyllabusID is an int, so the string concatenation can only place digits and an
			// optional minus sign into the query.
			sql = "Select * from Events where SyllabusID = "
						+ iSyllabusID
						+ " order by Position";

			SqlDataReader sdr = SubmitSqlExecuteReader(sql, true, userHash);
			if (sdr==null)
			{
				AppendHtmlTotalFeedbackMessage("SQL Error Message"
									,"The SQL query printed below returned no results.  Please inform your system administrator."
									,"&nbsp;"
									,sql
									,""
									,userHash
									,responseBodyArrayList
									);
				return false;
			}

			// Each column is cast to the CLR type the reader returns for it: int for EventID,
			// Weight and Deadline, and short for Type, Tracking, Columns, Formatting and Gallery.
			// The short values are widened to int before they are stored, so every numeric list
			// holds boxed ints.
			while(sdr.Read())
			{
				iEventID = (int)(sdr["EventID"]);
				alEventIDArrayList.Add(iEventID);

				// The row's SyllabusID overwrites the parameter. Because the query filters on that
				// same ID, the cache keys built earlier still match. iPosition is read but is not
				// stored in any list.
				iSyllabusID = (int)(sdr["SyllabusID"]);
				int iPosition = (int)(sdr["Position"]);

				iType = (short)(sdr["Type"]);
				alTypeArrayList.Add(iType);

				// The heading is trimmed, with null becoming the empty string. It is then passed
				// through ConvertHtmlHexCodesToChars, so the cache holds the decoded text rather
				// than the hex-coded form used in the table.
				sValue = (string)(sdr["Heading"]);
				if (sValue!=null)
				{
					sValue = sValue.Trim();
				}
				else
				{
					sValue = "";
				}
				sHeading_Scrubbed = ConvertHtmlHexCodesToChars(
																sValue
																,false
																);
				alHeadingArrayList.Add(sHeading_Scrubbed);

				// Tracking is the only column here checked for a database null. A null is stored
				// as -1, so readers of the tracking list can tell a missing value apart from any
				// real value.
				if (sdr["Tracking"].GetType().ToString().Equals("System.DBNull"))
				{
					iTracking = -1;
				}
				else
				{
					iTracking = (short)(sdr["Tracking"]);
				}
				alTrackingArrayList.Add(iTracking);

				
				iWeight = (int)(sdr["Weight"]);
				alWeightArrayList.Add(iWeight);

				iDeadline = (int)(sdr["Deadline"]);
				alDeadlineArrayList.Add(iDeadline);

				iColumns = (short)(sdr["Columns"]);
				alColumnsArrayList.Add(iColumns);

				iFormatting = (short)(sdr["Formatting"]);
				alFormattingArrayList.Add(iFormatting);

				iGallery = (short)(sdr["Gallery"]);
				alGalleryArrayList.Add(iGallery);

				// The event text goes through the same trim, null-to-empty and hex-code decoding
				// steps as the heading.
				sValue = (string)(sdr["Text"]);
				if (sValue!=null)
				{
					sValue = sValue.Trim();
				}
				else
				{
					sValue = "";
				}

				sText_Scrubbed = ConvertHtmlHexCodesToChars(
																sValue
																,false
																);
				alTextArrayList.Add(sText_Scrubbed);
			}

			// The reader is closed before the cache is filled, so the ten Insert calls run without
			// holding the database connection.
			sdr.Close();

			// Each list is inserted with DateTime.MaxValue as the absolute expiration and a
			// 90-minute sliding expiration. An entry therefore stays cached until 90 minutes pass
			// with no access to it. Every entry expires on its own timer, so one list of a
			// syllabus can be gone while its siblings remain.
			htctx.Cache.Insert(
							sEventHeadingKey
							,(Object)alHeadingArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sEventEventIDKey
							,(Object)alEventIDArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sEventTypeKey
							,(Object)alTypeArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sTrackingKey
							,(Object)alTrackingArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sWeightKey
							,(Object)alWeightArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sDeadlineKey
							,(Object)alDeadlineArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sEventTextKey
							,(Object)alTextArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sEventColumnsKey
							,(Object)alColumnsArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sEventFormattingKey
							,(Object)alFormattingArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sEventGalleryKey
							,(Object)alGalleryArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			return true;
		}
	
		/// <summary>
		/// Builds and caches seven parallel ArrayLists for one calendar, taken from the Calendars
		/// rows with that CalendarID. It follows the same pattern as loadSyllabusIntoCache: it
		/// clears the old keys, reads the rows, and inserts each list with a 90-minute sliding
		/// expiration. It returns false only when no reader comes back.
		/// </summary>
		public bool loadCalendarIntoCache(
									 bool bReportErrors
									,int iCalendarID
									,Hashtable userHash
									,ArrayList responseBodyArrayList
									)
		{
			string		sql = null;
			string		sDateTime = null;
			string		sValue = null;

			int			iDateID = -1;
			int			iType = -1;
			int			iColumns = -1;
			int			iFormatting = -1;
			string		sTitle_Scrubbed = null;
			string		sText_Scrubbed = null;
			long		lDateTime = -1;

			HttpContext htctx = (HttpContext)(userHash["HttpContext"]);
			ArrayList alDateIDArrayList = new ArrayList();
			ArrayList alDateTimeArrayList = new ArrayList();
			ArrayList alTypeArrayList = new ArrayList();
			ArrayList alTitleArrayList = new ArrayList();
			ArrayList alColumnsArrayList = new ArrayList();
			ArrayList alFormattingArrayList = new ArrayList();
			ArrayList alTextArrayList = new ArrayList();

			// Calendar keys add "Calendar" to the suffix as well, for example
			// "Calendar7CalendarTimeArrayList". These keys never collide with syllabus keys, and
			// the "Calendar" prefix lets removeAllCalendarsAndSyllabiFromCache find them.
			string sCalendarDateIDKey
					= "Calendar"+iCalendarID+"CalendarDateIDArrayList";
			if (htctx.Cache[sCalendarDateIDKey] != null)
				htctx.Cache.Remove(sCalendarDateIDKey);
			string sCalendarTimeKey
					= "Calendar"+iCalendarID+"CalendarTimeArrayList";
			if (htctx.Cache[sCalendarTimeKey] != null)
				htctx.Cache.Remove(sCalendarTimeKey);
			string sCalendarTypeKey
					= "Calendar"+iCalendarID+"CalendarTypeArrayList";
			if (htctx.Cache[sCalendarTypeKey] != null)
				htctx.Cache.Remove(sCalendarTypeKey);
			string sCalendarTitleKey
					= "Calendar"+iCalendarID+"CalendarTitleArrayList";
			if (htctx.Cache[sCalendarTitleKey] != null)
				htctx.Cache.Remove(sCalendarTitleKey);
			string sCalendarColumnsKey
					= "Calendar"+iCalendarID+"CalendarColumnsArrayList";
			if (htctx.Cache[sCalendarColumnsKey] != null)
				htctx.Cache.Remove(sCalendarColumnsKey);
			string sCalendarFormattingKey
					= "Calendar"+iCalendarID+"CalendarFormattingArrayList";
			if (htctx.Cache[sCalendarFormattingKey] != null)
				htctx.Cache.Remove(sCalendarFormattingKey);
			string sCalendarTextKey
					= "Calendar"+iCalendarID+"CalendarTextArrayList";
			if (htctx.Cache[sCalendarTextKey] != null)
				htctx.Cache.Remove(sCalendarTextKey);

			// The DateTime column holds text, so rows are sorted first by data length and then by
			// value. This gives numeric order for digit strings of different lengths. For example,
			// "99" sorts before "100" because it is shorter, whereas a plain string sort would put
			// "100" first.
			string sDateTimeColumn = "DateTime";
			sql = "Select * from Calendars where CalendarID = "
						+ iCalendarID
						+ " order by datalength("+sDateTimeColumn+"), "
						+ sDateTimeColumn;

			SqlDataReader sdr = SubmitSqlExecuteReader(sql, true, userHash);
			if (sdr==null)
			{
				AppendHtmlTotalFeedbackMessage("SQL Error Message"
									,"The SQL query printed below returned no results.  Please inform your system administrator."
									,"&nbsp;"
									,sql
									,""
									,userHash
									,responseBodyArrayList
									);
				return false;
			}

			while(sdr.Read())
			{
				iDateID = (int)(sdr["DateID"]);
				alDateIDArrayList.Add(iDateID);

				iCalendarID = (int)(sdr["CalendarID"]);

				// The trimmed text is parsed with Convert.ToInt64, so the time list holds longs,
				// while the date ID, type, columns and formatting lists hold ints.
				sDateTime = (string)(sdr["DateTime"]);
				if (sDateTime!=null)
				{
					sDateTime = sDateTime.Trim();
				}
				else
				{
					sDateTime = "";
				}
				lDateTime = Convert.ToInt64(sDateTime);
				alDateTimeArrayList.Add(lDateTime);

				iType = (short)(sdr["Type"]);
				alTypeArrayList.Add(iType);

				sValue = (string)(sdr["Title"]);
				if (sValue!=null)
				{
					sValue = sValue.Trim();
				}
				else
				{
					sValue = "";
				}
				// Title and Text are trimmed, null becomes empty, and HTML hex codes are decoded,
				// in the same way as headings and text in the syllabus loader.
				sTitle_Scrubbed = ConvertHtmlHexCodesToChars(sValue,false);
				alTitleArrayList.Add(sTitle_Scrubbed);

				iColumns = (short)(sdr["Columns"]);
				alColumnsArrayList.Add(iColumns);

				iFormatting = (short)(sdr["Formatting"]);
				alFormattingArrayList.Add(iFormatting);

				sValue = (string)(sdr["Text"]);
				if (sValue!=null)
				{
					sValue = sValue.Trim();
				}
				else
				{
					sValue = "";
				}
				sText_Scrubbed = ConvertHtmlHexCodesToChars(sValue,false);
				alTextArrayList.Add(sText_Scrubbed);
			}

			sdr.Close();

			htctx.Cache.Insert(
							sCalendarDateIDKey
							,(Object)alDateIDArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sCalendarTimeKey
							,(Object)alDateTimeArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sCalendarTypeKey
							,(Object)alTypeArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sCalendarTitleKey
							,(Object)alTitleArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sCalendarColumnsKey
							,(Object)alColumnsArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sCalendarFormattingKey
							,(Object)alFormattingArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			htctx.Cache.Insert(
							sCalendarTextKey
							,(Object)alTextArrayList
							,null
							,System.DateTime.MaxValue
							,TimeSpan.FromMinutes(90)
							);

			return true;
		}

		/// <summary>
		/// Clears every cached syllabus and calendar, then writes a confirmation page followed by
		/// the user's option menu. The clearing step passes true for bReportErrors, but that method
		/// never reads it.
		/// </summary>
		public void reloadSyllabi(
								Hashtable userHash
								,ArrayList responseBodyArrayList
								)
		{
			removeAllCalendarsAndSyllabiFromCache(true,userHash,responseBodyArrayList);

			AppendHtmlHeading("Reload Syllabi and Calendars", true, false, 2, userHash, responseBodyArrayList);

			// The generic field frame opened here must be closed by ConcludeHtmlGenericFieldFrame
			// before the options are appended, so the two text lines sit inside the frame.
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash,"The calendars and syllabi have been cleared from the cache.", true,responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash,"Each one will be reloaded the next time it is accessed.", true,responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true
												,userHash
												,bCenteringDueToSidebar
												,responseBodyArrayList);

		}

		/// <summary>
		/// Shows every row of the Syllabi table as an HTML table, beneath the menu bar and banner.
		/// </summary>
		public void listSyllabi(
								Hashtable userHash
								,ArrayList responseBodyArrayList
								)
		{
			AppendHtmlMenuBar(
							userHash
							,1
							,responseBodyArrayList);

			AppendHtmlBanner(
							userHash
							,1
							,responseBodyArrayList);

			string sql = "Select * from Syllabi";
			// When no reader comes back, the menu bar and banner have already been written, so the
			// error message appears below them and the heading and options are skipped.
			SqlDataReader sdr = SubmitSqlExecuteReader(sql, true, userHash);
			if (sdr==null)
			{
				AppendHtmlTotalFeedbackMessage("SQL Error Message"
									,"The SQL query printed below returned no results.  Please inform your system administrator."
									,"&nbsp;"
									,sql
									,""
									,userHash
									,responseBodyArrayList
									);
				return;
			}

			AppendHtmlHeading("Serf Syllabi", true, false, 2, userHash, responseBodyArrayList);
			// AppendHtmlDataReader consumes the reader to render the table. Close must come after
			// it and not before.
			AppendHtmlDataReader(
								 sdr
								,"Serf Syllabi"
								,true
								,16
								,4
								,false
								,userHash
								,responseBodyArrayList
								);
			sdr.Close();

			AppendHtmlNewParagraph(responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true
												,userHash
												,bCenteringDueToSidebar
												,responseBodyArrayList);

		}

		/// <summary>
		/// Writes a form that posts to ?createSyllabus on the host in sMyIPAddress. The form's
		/// OwnerID dropdown and Title field are the two request values that createSyllabus reads.
		/// </summary>
		public void displayCreateSyllabusForm(
											Hashtable userHash
											,ArrayList responseBodyArrayList
											)
		{
			
			BeginHtmlForm("post",true
									,"http://"
												+sMyIPAddress
												+"/Default.aspx?createSyllabus"
									,responseBodyArrayList);

			AppendHtmlHeading("Create a New Syllabus", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);

			AppendHtmlText("", SCREENTEXTCOLOR, userHash,"Pull down the menu to choose the name of the user who will own", true,responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash,"the new syllabus, then enter a title for the syllabus.", true,responseBodyArrayList);

			// The owner list is filled from the Users table. Each option's value is its UserID,
			// only rows matching "UserType < 4" are included, and the label combines LastName,
			// FirstName and SerfName with the given separators. The leading " " and "0" arguments
			// come before the column arguments, and the final 60 is passed through to the helper.
			AppendHtmlDropdownMenuFedFromTable(
				"OwnerID"
				,1
				,"Users"
				," "
				,"0"
				//
				,"UserID"
				,"UserType < 4"
				,""
				//
				,"LastName"
				,", "
				,"FirstName"
				,"--"
				,"SerfName"
				,""
				,""
				,""
				,""
				,60
				,userHash
				,responseBodyArrayList
				);


			AppendHtmlNewParagraph(responseBodyArrayList);

			// The input is named Title, matching htreq["Title"] in createSyllabus. The 40 and 80
			// are the sizes passed to AppendHtmlField.
			AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash,"<br>Click the Create button to create the new syllabus.", true,responseBodyArrayList);
			AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			ConcludeHtmlForm(true,responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true
												,userHash
												,bCenteringDueToSidebar
												,responseBodyArrayList);

		}

		/// <summary>
		/// Wraps displayDeleteSyllabusFormGuts with the standard heading and then adds the user's
		/// option menu. The inner form is kept separate so that deleteSyllabus can redraw it under
		/// a different heading after a deletion.
		/// </summary>
		public void displayDeleteSyllabusForm(
											Hashtable userHash
											,ArrayList responseBodyArrayList
											)
		{
			displayDeleteSyllabusFormGuts("Delete a Syllabus"
											,userHash
											,responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true
												,userHash
												,bCenteringDueToSidebar
												,responseBodyArrayList);
		}

		/// <summary>
		/// Writes the deletion form, which posts to ?deleteSyllabus, headed with sTitle. It has a
		/// SyllabusID dropdown filled from the Syllabi table, showing each Title with its
		/// SyllabusID as the value, and a Delete button. It does not append the option menu, so
		/// each caller adds that itself.
		/// </summary>
		public void displayDeleteSyllabusFormGuts(
											string sTitle
											,Hashtable userHash
											,ArrayList responseBodyArrayList
											)
		{
			
			string sColCellPadding = (string)(userHash["ColCellPadding"]);
			if (
				(sColCellPadding!=null)
				&&
				(sColCellPadding.CompareTo("")!=0)
				)
			{
				System.Convert.ToInt32(sColCellPadding);
			}

            // sText only holds the first instruction line before it is passed to AppendHtmlText.
            string sText = null;

			BeginHtmlForm("post",true
									,"http://"
												+sMyIPAddress
												+"/Default.aspx?deleteSyllabus"
									,responseBodyArrayList);

			AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);

			sText = "Pull down the menu to select the Syllabus you want to";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash,sText, true,responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash,"delete, and click the Delete button.", true,responseBodyArrayList);

			AppendHtmlDropdownMenuFedFromTable(
				"SyllabusID"
				,1
				,"Syllabi"
				,""
				,""
				//
				,"SyllabusID"
				,""
				,""
				//
				,"Title"
				,""
				,""
				,""
				,""
				,""
				,""
				,""
				,""
				,60
				,userHash
				,responseBodyArrayList
				);


			AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);

			ConcludeHtmlForm(true,responseBodyArrayList);

		}

		/// <summary>
		/// Draws the search form for the syllabus the user is connected to and posts it to
		/// ?searchSyllabus. The form has a Category dropdown with a Keyword field, three And
		/// fields, and three Not fields, each group in its own fixed-width table. All visible
		/// labels come from GetTranslatedOrDefaultText.
		/// </summary>
		public void displaySearchSyllabusForm(
											Hashtable userHash
											,ArrayList responseBodyArrayList
											)
		{
			// A Syllabus value of 0 in userHash means no syllabus is connected. In that case the
			// not-connected error is shown instead of the form, and nothing else is written.
			int iSyllabus = (int)(userHash["Syllabus"]);
			if (iSyllabus==0)
			{
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}

			string sFillColor = (string)(userHash["FillColor1"]);

			// Cell padding comes from the user's ColCellPadding setting. It defaults to 0 when
			// that setting is null or empty, and is applied to all three section tables.
			string sColCellPadding = (string)(userHash["ColCellPadding"]);
			int iColCellPadding = 0;
			if (
				(sColCellPadding!=null)
				&&
				(sColCellPadding.CompareTo("")!=0)
				)
			{
				iColCellPadding = System.Convert.ToInt32(sColCellPadding);
			}

			// The width string includes its own double quotes, so it can be placed directly as an
			// HTML attribute value.
			string sWidth = "\"520\"";

			BeginHtmlForm("post",true
									,"http://"
												+sMyIPAddress
												+"/Default.aspx?searchSyllabus"
									,responseBodyArrayList);


			string sTranslation = GetTranslatedOrDefaultText(
													TRANS_SearchHeading
													,userHash, responseBodyArrayList);
			AppendHtmlHeading(
							sTranslation
							,true, false, 2
							,
							userHash, responseBodyArrayList);

			//-- Generic Field Frame
			BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);


			sTranslation = GetTranslatedOrDefaultText(
													TRANS_SearchText
													,userHash
													,responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash,sTranslation, true,responseBodyArrayList);



			//--1st Section
			BeginHtmlSizedTable(
						true
						,1
						,0
						,iColCellPadding
						,0
						,sWidth
						,sFillColor
						,responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);


					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchWord
															,userHash, responseBodyArrayList);
					AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTranslation,false,responseBodyArrayList);

					// The option values are posted as the Category field. They are listed in
					// display order, not numeric order: 0, 2, 1, 4, 3, 6, 10, 11, 12, 8, 22, 5, 9,
					// 21. The handler receives the number, not the translated label.
					BeginHtmlDropdownMenu("Category", 1, responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchEverything
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"0"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchClassTitles
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"2"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchClassEvents
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"1"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchLogisticTitles
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"4"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchLogisticEvents
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"3"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchPreamble
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"6"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchMultimediaGraphics
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"10"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchMultimediaMovies
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"11"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchMultimediaSounds
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"12"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchObservationalAssignments
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"8"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchSubmitFileAssignments
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"22"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchWebPortfolioAssignments
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"5"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchWebQueryAssignments
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"9"
										,sTranslation
										,false
										,responseBodyArrayList);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchWebSites
															,userHash, responseBodyArrayList);
					AppendHtmlDropdownMenu(
										"21"
										,sTranslation
										,false
										,responseBodyArrayList);

					ConcludeHtmlDropdownMenu(responseBodyArrayList);

					// The Keyword field's label is a line break followed by the translated prompt,
					// so the field starts on a new line below the dropdown inside the same table
					// cell.
					string sForm = "";
					sForm += "<br>";
					string sMsg = GetTranslatedOrDefaultText(
															TRANS_SearchForKeywordOrPhrase
															,userHash, responseBodyArrayList);
					sForm += sMsg;
					AppendHtmlField(
								sForm
								,1,"Keyword",null,22,0,true,responseBodyArrayList);

				ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList, true);


			//--2nd Section
			sTranslation = GetTranslatedOrDefaultText(
													TRANS_SearchOtherKeywords
													,userHash
													,responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash,sTranslation, true,responseBodyArrayList);

			BeginHtmlSizedTable(
						true
						,1
						,0
						,iColCellPadding
						,0
						,sWidth
						,sFillColor
						,responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchAnd
															,userHash
															,responseBodyArrayList);
					AppendHtmlField(sTranslation
										,1,"And1",null,14,0,true,responseBodyArrayList);
					// The second and third fields of each group reuse the translated label with a
					// leading &nbsp;, which separates them from the field before. And1 to And3,
					// and later Not1 to Not3, are the names the search handler receives.
					string sRepeatedText = "&nbsp;"+sTranslation;
					AppendHtmlField(sRepeatedText
										,1,"And2",null,14,0,true,responseBodyArrayList);
					AppendHtmlField(sRepeatedText
										,1,"And3",null,14,0,true,responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);

			//--3rd Section
			sTranslation = GetTranslatedOrDefaultText(
													TRANS_SearchNotText
													,userHash
													,responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTranslation, true,responseBodyArrayList);

			BeginHtmlSizedTable(
						true
						,1
						,0
						,iColCellPadding
						,0
						,sWidth
						,sFillColor
						,responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

					sTranslation = GetTranslatedOrDefaultText(
															TRANS_SearchNot
															,userHash
															,responseBodyArrayList);
					AppendHtmlField(sTranslation
										,1,"Not1",null,14,0,true,responseBodyArrayList);
					sRepeatedText = "&nbsp;"
										+sTranslation;
					AppendHtmlField(sRepeatedText
										,1,"Not2",null,14,0,true,responseBodyArrayList);
					AppendHtmlField(sRepeatedText
										,1,"Not3",null,14,0,true,responseBodyArrayList);

				ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);

			sTranslation = GetTranslatedOrDefaultText(
													TRANS_SearchClickText
													,userHash
													,responseBodyArrayList);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTranslation, true,responseBodyArrayList);

			sTranslation = GetTranslatedOrDefaultText(
													TRANS_SearchButtonLabel
													,userHash
													,responseBodyArrayList);
			AppendHtmlSubmitButton(sTranslation, false, responseBodyArrayList);


			ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);



			ConcludeHtmlForm(true,responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(
													true
													,userHash
													,bCenteringDueToSidebar
													,responseBodyArrayList);
		}

		/// <summary>
		/// Works out which event to show from the Command value in userHash, then asks viewSyllabus
		/// for the EVENT view at that position.
		/// </summary>
		public void viewEvent(
							Hashtable userHash
							,ArrayList responseBodyArrayList
							)
		{
			int	iSyllabus = (int)(userHash["Syllabus"]);
			string sValue = "";
			int iPositionInArray = -1;
			int iEventID = -1;

			string sCommand = (string)(userHash["Command"]);
			// For a command that starts with "EventID", the seven characters of that prefix are
			// skipped. For example, "EventID42" gives event ID 42, which is then turned into a
			// syllabus position.
			if (sCommand.StartsWith("EventID"))
			{
				sValue = sCommand.Substring(7);
				iEventID = System.Convert.ToInt32(sValue);
				int iTrueIndexOfEventInSyllabus = WhatSyllabusPositionIsThisEventID(
																					iSyllabus
																					,iEventID
																					,userHash
																					,responseBodyArrayList
																					);
				// A position above 0 is reduced by one to make it zero-based. A result of 0 or
				// less is passed on unchanged.
				if (iTrueIndexOfEventInSyllabus>0)
					iTrueIndexOfEventInSyllabus--;
				iPositionInArray = iTrueIndexOfEventInSyllabus;
			}
			else
			{
				// Any other command has its first five characters skipped, and the remainder is
				// parsed as the position in the cached lists. For example, a five-character prefix
				// followed by 3 gives position 3.
				sValue = sCommand.Substring(5);
				iPositionInArray = System.Convert.ToInt32(sValue);
			}

			viewSyllabus(
						(int)ViewSyllabusType.EVENT
						,iPositionInArray
						,null
						,userHash
						,responseBodyArrayList
						);
		}	

		/// <summary>
		/// Shows the preamble view. The position is always 0, because PREAMBLE does not select a
		/// single event.
		/// </summary>
		public void viewPreamble(
							Hashtable userHash
							,ArrayList responseBodyArrayList
							)
		{
			viewSyllabus(
						  (int)ViewSyllabusType.PREAMBLE
						,0
						,null
						,userHash
						,responseBodyArrayList
						);
		}	


		/// <summary>
		/// Handles the ?createSyllabus post. It rejects blank fields, rejects an OwnerID that is
		/// not all digits, and rejects a title that already exists for the same owner. It then
		/// takes a new SyllabusID, inserts the row, and caches the new syllabus's event lists. Each
		/// outcome writes one feedback message, except when GetIdentityForColumnInTable returns 0,
		/// in which case the method returns without writing a message of its own.
		/// </summary>
		public void createSyllabus(
								 Hashtable userHash
								,ArrayList responseBodyArrayList
								)
		{
			HttpRequest htreq = (HttpRequest)(userHash["HttpRequest"]);

			string sOwnerID = htreq["OwnerID"];
			string sTitle = htreq["Title"];
			bool bThereIsATotalFeedbackMessage = false;

			if (
				(sOwnerID==null)
				||(sOwnerID.Length==0)
				||(sTitle==null)
				||(sTitle.Length==0)
				)
			{
				bThereIsATotalFeedbackMessage = true;
			}

			if (bThereIsATotalFeedbackMessage==true)
			{
				AppendHtmlTotalFeedbackMessage("Create a Syllabus"
									,"You left a field blank on the Syllabus Creation page."
									,"The syllabus was not created."
									,""
									,""
									,userHash
									,responseBodyArrayList
									);
				return;
			}

			// Checking the OwnerID for digits only is what allows it to be concatenated unquoted
			// into the two SQL statements below.
			if (IsWholeNumber(sOwnerID)==false)
			{
				AppendHtmlTotalFeedbackMessage("Syllabus Not Created"
									,"An error has occurred."
									,"The syllabus was not created"
									,""
									,""
									,userHash
									,responseBodyArrayList
									);
				return;
			}

			//-- check if the syllabus or course already exists
			bool bItemExists = false;
			// The title is converted to HTML hex codes and has its quotes doubled here, exactly as
			// in the insert below. This makes the duplicate check compare against the stored form
			// of the title.
			string sql = "select * from Syllabi where "
						+ "OwnerID = "
						+ sOwnerID
						+ " and Title = '"
						+ QuoteSqlLiteral(ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()))
						+ "'";
			// ExecuteScalar gives back the first column of the first row, so any match at all
			// counts as a duplicate. A null result means there is no such row.
			object oResult = SubmitSqlExecuteScalar(sql, userHash); 
			if (oResult!=null)
			{
				bItemExists = true;	
			}

			if (bItemExists==true)
			{
				string sMessage = "The syllabus was not created"
									+" because it already exists.";
				AppendHtmlTotalFeedbackMessage("Create a Syllabus"
									,sMessage
									,"The syllabus title and owner must be unique."
									,""
									,""
									,userHash
									,responseBodyArrayList
									);
				return;
			}

			int iItemID = GetIdentityForColumnInTable("Syllabi", "SyllabusID", userHash, responseBodyArrayList);
			if (iItemID==0) return;

			//-- if it does not exist, insert it into the table
			sql = "insert into Syllabi values ("
						+ iItemID
						+ ", "
						+ sOwnerID
						+ ", '"
						+ QuoteSqlLiteral(ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()))
						+ "')";

			int iRecordsAffected = SubmitSQLExecuteNonQuery(sql, userHash);

			// A zero row count counts as failure. Any other count means success, and the new
			// syllabus, which has no Events rows yet, is cached as ten empty lists.
			if (iRecordsAffected!=0)
			{
				//-- create new syllabus in cache memory
				Syllabus syll = new Syllabus();
				syll.loadSyllabusIntoCache(
										true
										,iItemID
										,userHash
										,responseBodyArrayList
										);


				AppendHtmlTotalFeedbackMessage("New Syllabus Created"
									,"The syllabus has been created."
									,""
									,""
									,""
									,userHash
									,responseBodyArrayList
									);
			}
			else
			{
				AppendHtmlTotalFeedbackMessage("Syllabus Not Created"
									,"An error has occurred."
									,"The syllabus was not created"
									,""
									,""
									,userHash
									,responseBodyArrayList
									);
			}
		}

		/// <summary>
		/// Doubles every single quote so the value can sit inside a SQL string literal. For
		/// example, it's becomes it''s. A null value becomes the empty string.
		/// </summary>
		private static string QuoteSqlLiteral(string sValue)
		{
			if (sValue==null)
				return "";
			return sValue.Replace("'", "''");
		}

		/// <summary>
		/// Accepts only a non-empty string of the ASCII digits 0 to 9, so "0" and "0042" pass while
		/// "", "-1", " 7" and "12a" fail. The length of the string is not limited.
		/// </summary>
		private static bool IsWholeNumber(string sValue)
		{
			if ((sValue==null)||(sValue.Length==0))
				return false;
			foreach (char ch in sValue)
			{
				if ((ch<'0')||(ch>'9'))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Handles the ?deleteSyllabus post. It deletes the Syllabi row or blanks it, resets every
		/// Events row that pointed to it, and then either redraws the deletion form or shows an
		/// error.
		/// </summary>
		public void deleteSyllabus(
								 Hashtable userHash
								,ArrayList responseBodyArrayList
								)
		{
			HttpRequest htreq = (HttpRequest)(userHash["HttpRequest"]);

			string sSyllabusID = htreq["SyllabusID"];

			bool bThereIsATotalFeedbackMessage = false;

			if (
				 (sSyllabusID==null)
				||(sSyllabusID.Length==0)
				)
			{
				bThereIsATotalFeedbackMessage = true;
			}

			if (bThereIsATotalFeedbackMessage==true)
			{
				AppendHtmlTotalFeedbackMessage("Delete a Syllabus"
									,"You left a field blank on the Syllabus Deletion page."
									,"The syllabus was not deleted."
									,""
									,""
									,userHash
									,responseBodyArrayList
									);
				return;
			}

			string sql = null;
			int iSyllabusID = System.Convert.ToInt32(sSyllabusID.ToString());
			// IDs below identitySyllabusIDinSyllabiTable have their row deleted. For any other ID,
			// the row is kept with OwnerID 0 and an empty Title, so it no longer shows under its
			// old owner or title.
			if (iSyllabusID < identitySyllabusIDinSyllabiTable)
			{
				sql = "delete from Syllabi where "
							+ "SyllabusID = "
							+ iSyllabusID;
			}
			else
			{
				sql = "update Syllabi set OwnerID = 0, Title = '' where "
							+ "SyllabusID = "
							+ iSyllabusID;
			}

			int iRecordsAffected = SubmitSQLExecuteNonQuery(sql, userHash);

			if (iRecordsAffected!=0)
			{
				// The syllabus's Events rows are overwritten in place rather than deleted. Each
				// row gets SyllabusID 0, zeroed fields, empty text and Formatting 3. This runs
				// only when the Syllabi statement changed a row, and its own row count is not
				// checked.
				sql = "update Events set SyllabusID = 0"
						+ ", Position = 0"
						+ ", Type = 0"
						+ ", Heading = ''"
						+ ", Tracking = 0"
						+ ", Weight = 0"
						+ ", Deadline = 0"
						+ ", Columns = 0"
						+ ", Formatting = 3"
						+ ", Gallery = 0"
						+ ", Text = ''"
						+ " where "
						+ "SyllabusID = "
						+ iSyllabusID;
				SubmitSQLExecuteNonQuery(sql, userHash);
			}

			if (iRecordsAffected!=0)
			{
				// On success the deletion form is drawn again under the heading "Syllabus
				// Deleted", so another syllabus can be picked straight away. This path adds the
				// option menu itself, because the inner form does not.
				displayDeleteSyllabusFormGuts("Syllabus Deleted"
												,userHash
												,responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true
													,userHash
													,bCenteringDueToSidebar
													,responseBodyArrayList);
			}
			else
			{
				AppendHtmlTotalFeedbackMessage("Syllabus Not Deleted"
									,"An error has occurred."
									,"The syllabus was not deleted."
									,""
									,""
									,userHash
									,responseBodyArrayList
									);
			}
		}


	}

	/// <summary>
	/// The view modes that viewSyllabus takes as its first argument (iViewMode). The value chooses
	/// the page heading, which events are shown and where the index links lead.
	/// </summary>
	public enum ViewSyllabusType
	{
		SYLLABUS = 1,        // the whole course syllabus
		CURRENTCLASS = 2,    // the class cluster for today's calendar date
		CATEGORIES = 3,      // index of the cluster titles, linked to ?Event
		EVENTS = 4,          // index of all headed events, linked to ?Event
		EVENT = 5,           // the cluster that holds the event at the given position
		PREAMBLE = 6,        // the preamble clusters only
		SEARCH = 7,          // events whose heading or text hold the search words
		EDITCATEGORIES = 8,  // as CATEGORIES, linked to ?EditSyllabus:
		EDITEVENTS = 9       // as EVENTS, linked to ?EditSyllabus:
	}
}
