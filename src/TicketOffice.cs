/*
 * Renders the administrator pages that list, create, delete and reconfigure ticket offices, and
 * handles the form posts those pages send back. It also runs the public registration that a ticket
 * office serves. Each display method builds a form whose action is a Default.aspx query string
 * (createTicketOffice, deleteTicketOffice, reconfigureSpecificTicketOffice,
 * reconfigureTicketOffice), and the matching handler reads the posted fields from the HttpRequest
 * stored under userHash["HttpRequest"]. Every method shares two objects: userHash carries the
 * request and per-user display settings, and responseBodyArrayList collects the page output. Most
 * pages end with the same four-link menu and the user-type options block. Register validates a new
 * user, inserts the user and roster rows, runs the SQL templates stored as entries of a ticket
 * office item, and then hands off to LogonRequest.
 */
namespace Serf
{
	using System;
	using System.Collections;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	/// <summary>
	/// All page building goes through helpers inherited from Utility, so each method only decides
	/// the order of headings, frames, tables, fields and text it adds to responseBodyArrayList.
	/// </summary>
	public class TicketOffice : Utility
	{
		public TicketOffice()
		{
		}

		/// <summary>
		/// Builds the ticket office landing page: a heading, a framed introduction, the shared
		/// four-link menu between two spacers, and then the options block for the user's type and
		/// level.
		/// </summary>
		public void DisplayTicketingMenu(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// ColCellPadding comes from userHash as a string. A missing or empty value leaves 0.
			// Any other non-numeric text makes Convert.ToInt32 throw FormatException, so the
			// setting must hold digits, such as "4".
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((sColCellPadding != null) &&
				(sColCellPadding.CompareTo("") != 0))
			{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}

			string sFillColor1 = (string)userHash["FillColor1"];

			// Write the heading.
			AppendHtmlHeading("Ticket Office Options", true, false, 2, userHash, responseBodyArrayList);

			// Begin the input frame, with a generic field border.
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf Ticket offices enable you to create an auto registration", true, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "mechanism for new users to subscribe to a Web site.", true, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What would you like to do?  Click one of the options listed below.", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			// The shared menu sits inside the same frame as the introduction, so the frame must be
			// concluded only after this call and the trailing spacer.
			displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

			// Conclude the spacer table.
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			// Each page in this class that reaches its normal end closes with this options block,
			// passing c.bCenteringDueToSidebar as it stands.
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		public void displayTicketOfficeGenericWhatToDoMenu(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// This table uses a fixed padding of 12 and a white fill, not the user's
			// ColCellPadding or FillColor1, so the menu looks the same for every user.
			BeginHtmlSizedTable(true, 1, 0, 12, 0, "", "ffffff", responseBodyArrayList);

			// First row, top option.
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			// One string is rebuilt for each link. Each link is appended as ready-made anchor HTML
			// instead of plain text.
			string sURLandText = ""; 
			sURLandText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ListTicketOffices\">List the Ticket Offices</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sURLandText, true, responseBodyArrayList);
			sURLandText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?CreateTicketOffice\">Create a Ticket Office</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sURLandText, true, responseBodyArrayList);
			sURLandText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?DeleteTicketOffice\">Delete a Ticket Office</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sURLandText, true, responseBodyArrayList);
			sURLandText = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?ReconfigureTicketOffice\">Reconfigure a Ticket Office</a>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sURLandText, true, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList, true);
		}

		/// <summary>
		/// Shows every row of TicketOfficeIndex, ordered by TicketOfficeID, as a table built from
		/// the data reader, followed by the framed options menu.
		/// </summary>
		public void ListTicketOffices(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlHeading("Ticket Offices", true, false, 2, userHash, responseBodyArrayList);

			string cmd = "Select * from TicketOfficeIndex order by TicketOfficeID";
			// Before any rows are read, the query text is kept in cmd, so the failure branch can
			// print the exact statement it tried.
			SqlDataReader myReader = SubmitSqlExecuteReader(cmd, true, userHash);
			// A null reader is the only failure this method detects. The page then shows an
			// explanation and the raw SQL text instead of a table, but it still goes on to render
			// the menu below.
			if (myReader == null)
			{
				// Scold the admin or builder.
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				string sMessage = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, cmd, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlDataReader(myReader, "Ticket Offices", true, 16, 4, false, userHash, responseBodyArrayList);
				// The reader is closed only after AppendHtmlDataReader has consumed it. The null
				// branch has nothing to close.
				myReader.Close();
			}
			// Both branches meet here, so the options frame and menu always follow, whether or not
			// the listing succeeded.
			AppendHtmlBreak(responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

			// Conclude the spacer table.
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Renders the creation form. It posts the fields Title and OwnerID to createTicketOffice,
		/// where CreateTicketOffice reads them back by those exact names.
		/// </summary>
		public void DisplayCreateTicketOfficeForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The same padding parse as the landing page, but here the value is used: it sizes the
			// table of fields built below.
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((sColCellPadding != null) &&
				(sColCellPadding.CompareTo("") != 0))
			{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}

			string sFillColor1 = (string)userHash["FillColor1"];

			// The form is opened before the heading and frame, and it is concluded after the
			// frame. The heading, fields and Create button therefore all submit together.
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?createTicketOffice", responseBodyArrayList);

			AppendHtmlHeading("Create a New Ticket Office", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blanks to give this ticket office a title and an owner.", true, responseBodyArrayList);

			// The field table uses the user's padding and FillColor1. A missing FillColor1 is
			// passed on as null.
			BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// The field name "Title" must match httpRequest["Title"] in CreateTicketOffice.
			AppendHtmlField("", 1, "Title", null, 70, 252, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office Owner", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			// The owner menu is filled from the Users table. The arguments pass UserID as the
			// value column, the filter UserType < 4, and the LastName, FirstName and SerfName
			// columns with ", " and " -- " between them. It also adds a "None Right Now" choice
			// carrying "0", which CreateTicketOffice accepts as a valid owner ID.
			AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", "None Right Now", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To create the ticket office, click the Create button.", true, responseBodyArrayList);

			AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			// The options frame below is built after the form is concluded, so the menu links are
			// not part of the posted form.
			ConcludeHtmlForm(true, responseBodyArrayList);

			// Begin the input frame, with a generic field border.
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

			// Conclude the spacer table.
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Shows the deletion form through the shared form-building method, then the standard
		/// options frame and menu.
		/// </summary>
		public void DisplayDeleteTicketOfficeForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			displayDeleteTicketOfficeFormGuts("Delete a Ticket Office", userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

			// Conclude the spacer table.
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Builds the deletion form with a caller-chosen heading. DisplayDeleteTicketOfficeForm
		/// passes "Delete a Ticket Office", and DeleteTicketOffice passes "Ticket Office Deleted"
		/// to show the form again after a successful delete. It posts TicketOfficeID to
		/// deleteTicketOffice.
		/// </summary>
		public void displayDeleteTicketOfficeFormGuts(string sTitle, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// This parse still runs, so a non-numeric ColCellPadding throws here just as on the
			// other pages.
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((sColCellPadding != null) &&
				(sColCellPadding.CompareTo("") != 0))
			{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}

			string sText = null;

			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?deleteTicketOffice", responseBodyArrayList);

			AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			sText = "Pull down the menu to select the Ticket Office you want to";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);
			// The menu lists TicketOfficeIndex rows by Title, with TicketOfficeID as the posted
			// value. Unlike the owner menu, it gets no extra "none" entry.
			AppendHtmlDropdownMenuFedFromTable("TicketOfficeID", 1, "TicketOfficeIndex", "", "", "TicketOfficeID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);
			AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			ConcludeHtmlForm(true, responseBodyArrayList);
		}

		/// <summary>
		/// Deletes the posted ticket office. It first removes the linked item from ItemIndex and
		/// Items. It then either deletes the TicketOfficeIndex row or blanks its fields, depending
		/// on where the ID falls against c.identityTicketOfficeIDinTicketOfficeIndexTable.
		/// </summary>
		public void DeleteTicketOffice(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			string ticketOfficeID = httpRequest["TicketOfficeID"];

			// Check for empty fields.
			Boolean bEmptyField = false;
			// A missing or empty TicketOfficeID stops the method before any database work, with a
			// feedback message.
			if ((ticketOfficeID == null) ||
				(ticketOfficeID.Length == 0))
			{
				bEmptyField = true;
			}

			if (bEmptyField)
			{
				AppendHtmlTotalFeedbackMessage("Delete a TicketOffice", "You left a field blank on the Ticket Office Deletion page.", "The ticket office was not deleted.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// Query the database for item table information.
			int itemID = GetItemIDofTicketOffice(ticketOfficeID, userHash, responseBodyArrayList);

			// The row counts of these two item deletes are overwritten and never checked. Only the
			// last statement decides whether the page reports success.
			string Cmd = "delete from ItemIndex where ItemID = " + itemID;
			int rows = SubmitSQLExecuteNonQuery(Cmd, userHash);
			Cmd = "delete from Items where ItemID = " + itemID;
			rows = SubmitSQLExecuteNonQuery(Cmd, userHash);

			// Convert.ToInt32 throws FormatException on non-numeric text. By the time it runs, the
			// item rows above have already been deleted.
			int iTicketOfficeID = Convert.ToInt32(ticketOfficeID.ToString());
			// The ID chooses the statement. If the constant were 1000, ID 12 would have its row
			// deleted, while ID 1000 or higher would keep its row with OwnerID and ItemID set to 0
			// and TimeCreated and Title set to empty strings.
			if (iTicketOfficeID < c.identityTicketOfficeIDinTicketOfficeIndexTable)
			{
				// Just delete the ticket office from the home db, because the Serfling can't do it for you.
				Cmd = "delete from TicketOfficeIndex where TicketOfficeID = " + iTicketOfficeID;
			}
			else
			{
				// This is a user's personal db ticket office.  Serfling OWNS his personal db, and will send over an instruction to get this done.
				Cmd = "update TicketOfficeIndex set OwnerID = 0, ItemID = 0, TimeCreated = '', Title = '' where TicketOfficeID = " + iTicketOfficeID;
			}
			// rows is the count from the TicketOfficeIndex statement alone. Zero means no row had
			// that ID.
			rows = SubmitSQLExecuteNonQuery(Cmd, userHash);

			if (rows != 0)
			{
				// The form is shown again with its dropdown rebuilt from TicketOfficeIndex after
				// the change, so the user can delete another office straight away.
				this.displayDeleteTicketOfficeFormGuts("Ticket Office Deleted", userHash, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office Options", true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

				// Conclude the spacer table.
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);

				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				// The failure path shows only the feedback message, without the menu frame.
				AppendHtmlTotalFeedbackMessage("Ticket Office Not Deleted", "An error has occured", "The ticket office was not deleted", "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// First step of reconfiguring. The user picks a ticket office by title, and the form posts
		/// TicketOfficeID to reconfigureSpecificTicketOffice, which renders the editable second
		/// form.
		/// </summary>
		public void DisplayReconfigureTicketOfficeForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			AppendHtmlHeading("Reconfigure an Existing Ticket Office", true, false, 2, userHash, responseBodyArrayList);

			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((sColCellPadding != null) &&
				(sColCellPadding.CompareTo("") != 0))
			{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}
			
			string sFillColor1 = (string)userHash["FillColor1"];
			
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureSpecificTicketOffice", responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the ticket office you want", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR,userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);

			// This table holds a single row, so the label and the dropdown share one cell.
			BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office", false, responseBodyArrayList);
			// The same TicketOfficeIndex menu as the deletion form, posting TicketOfficeID.
			AppendHtmlDropdownMenuFedFromTable("TicketOfficeID", 1, "TicketOfficeIndex", "", "", "TicketOfficeID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlNewParagraph(responseBodyArrayList);

			AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);

			// Begin the input frame, with a generic field border.
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

			// Conclude the spacer table.
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Second step of reconfiguring. It loads the chosen office's OwnerID and Title, then shows
		/// them in a form that posts TicketOfficeID, Title and OwnerID to reconfigureTicketOffice,
		/// which ReconfigureTicketOffice handles.
		/// </summary>
		public void DisplayReconfigureSpecificTicketOfficeForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			string sTicketOfficeID = httpRequest["TicketOfficeID"];

			// Check for empty fields.
			Boolean bEmptyField = false;
			// Missing or empty TicketOfficeID stops the method with a feedback message, before any
			// query runs.
			if ((sTicketOfficeID == null) ||
				(sTicketOfficeID.Length == 0))
			{
				bEmptyField = true;
			}

			if (bEmptyField)
			{
				AppendHtmlTotalFeedbackMessage("Reconfigure a Ticket Office", "You left a field blank on the Reconfigure Ticket Office page.", "The ticket office was not modified.", "", "", userHash, responseBodyArrayList);
				return;
			}

			int iTicketOfficeID;
			// The TryParse result is ignored. Non-numeric text such as "x1" leaves iTicketOfficeID
			// at 0, and the query below then looks up ID 0.
			Int32.TryParse(sTicketOfficeID, out iTicketOfficeID);

			string sOwnerID = "";
			string sTitle = "";
			// Both values stay empty strings unless a row is read. The form below then shows a
			// blank title and passes an empty owner ID to the menu.
			string cmd = "Select OwnerID, Title from TicketOfficeIndex where TicketOfficeID = " + iTicketOfficeID;
			System.Data.SqlClient.SqlDataReader myReader = SubmitSqlExecuteReader(cmd, true, userHash);
			if (myReader != null)
			{
				// Only the first row is used. The (int) cast requires OwnerID to be stored as an
				// int column.
				if (myReader.Read())
				{
					// Load in the owner ID.
					sOwnerID = "" + (int)myReader["OwnerID"];

					// Load in the title.
					sTitle = (string)myReader["Title"];
					// The title is trimmed so that padding from a fixed-width column does not
					// reach the text field.
					if (sTitle != null) { sTitle = sTitle.Trim(); }
					else { sTitle = ""; }
				}
				// The reader is closed before any output is built, whether or not a row was found.
				myReader.Close();
			}

			AppendHtmlHeading("Reconfigure a Ticket Office", true, false, 2, userHash, responseBodyArrayList);

			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if ((sColCellPadding != null) &&
				(sColCellPadding.CompareTo("") != 0))
			{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
			}

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?reconfigureTicketOffice", responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the ticket office named", true, responseBodyArrayList);
			// Titles are stored hex-encoded by ConvertCriticalCharsToHtmlHexCodes in
			// CreateTicketOffice and ReconfigureTicketOffice, so they are decoded here before
			// being shown, both in this sentence and in the Title field.
			string sText = ConvertHtmlHexCodesToChars(sTitle, false) + ".";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			// Store the ticketoffice ID in hidden HTML fields for the next form.
			AppendHtmlField(null, 3, "TicketOfficeID", sTicketOfficeID.ToString(), 0, 0, true, responseBodyArrayList);

			string sFillColor1 = (string)userHash["FillColor1"];
			BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// The Title field is prefilled with the decoded stored title. Submitting it unchanged
			// makes ReconfigureTicketOffice encode it again to the same stored form.
			AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(sTitle, false), 70, 252, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Owner", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			// This is the create form's owner menu, except that the last two text arguments pass
			// UserID and the loaded sOwnerID, which the create form leaves empty. They tie the
			// menu to the owner read above.
			AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", "None Right Now", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "UserID", sOwnerID, 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlNewParagraph(responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the changes, press the Reconfigure button.", true, responseBodyArrayList);

			AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);

			// Begin the input frame, with a generic field border.
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Office Options", true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

			// Conclude the spacer table.
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Handles the creation form. It checks the fields and that the title is unique, creates an
		/// item node, sets that item's owner, obtains a new TicketOfficeID and inserts the
		/// TicketOfficeIndex row.
		/// </summary>
		public void CreateTicketOffice(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

			string sTitle = httpRequest["Title"];
			string sOwnerID = httpRequest["OwnerID"];

			// Check for empty fields.
			int iOwnerID;
			// The checks short-circuit, so TryParse runs only when both fields are present. Its
			// out value is definitely assigned past this block because every failing case returns.
			// For example, OwnerID "abc" is rejected, while "0" from the None Right Now choice is
			// accepted.
			if ((sTitle == null) ||
				(sTitle.CompareTo("") == 0) ||
				(sOwnerID == null) || 
				(sOwnerID.CompareTo("") == 0) ||
				(!Int32.TryParse(sOwnerID, out iOwnerID)))
			{
				AppendHtmlTotalFeedbackMessage("Ticket Office Not Created", "The ticket office was not created because of a blank", "not completed on the Ticket Office Creation page.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// Determine if the ticketOffice title already exists.
			string cmd = "select TicketOfficeID from TicketOfficeIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
			Boolean bTicketOfficeTitleAlreadyExists = false;
			object result = SubmitSqlExecuteScalar(cmd, userHash);
			// Any non-null scalar, meaning at least one matching row, marks the title as taken.
			if (result != null)
			{
				bTicketOfficeTitleAlreadyExists = true;
			}

			if (bTicketOfficeTitleAlreadyExists)
			{
				AppendHtmlTotalFeedbackMessage("Ticket Office Not Created", "The ticket office \"" + sTitle+ "\"", "was not created because it already exists.", "", "The title must be unique.", userHash, responseBodyArrayList);
				return;
			}

			// Create the item node in the trunk.
			// Type 33 == Ticket Office.
			String type = "33";
			Item item = new Item();
			// The item is created with the raw, unencoded title. Its returned ID links the
			// ItemIndex node to the ticket office row inserted below.
			int iItemID = item.createItemInItemIndex(sTitle, type, userHash, responseBodyArrayList);

			// Set the owner of the itemindex node.
			cmd = "update itemindex set ownerid = " + iOwnerID + " where itemid = " + iItemID;
			int rows = SubmitSQLExecuteNonQuery(cmd, userHash);

			// Generate a ticketofficeID for this new ticket office.
			int iTicketOfficeID = GetIdentityForColumnInTable("TicketOfficeIndex", "TicketOfficeID", userHash, responseBodyArrayList);
			if (iTicketOfficeID == 0)
			{
				// Give us another try.
				iTicketOfficeID = GetIdentityForColumnInTable("TicketOfficeIndex", "TicketOfficeID", userHash, responseBodyArrayList);
			}

			// Create the ticket office node in the TicketOfficeIndex table.
			JavaDate javaDate = new JavaDate();
			// The values are positional and rely on the table's column order: TicketOfficeID,
			// OwnerID, ItemID, a time from JavaDate.getTime() and the encoded title. This is the
			// same order that DeleteTicketOffice names in its update.
			cmd = "insert into TicketOfficeIndex values (" + iTicketOfficeID + ", " + iOwnerID + ", " + iItemID + ", '" + javaDate.getTime() + "', '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "')";
			rows = SubmitSQLExecuteNonQuery(cmd, userHash);

			// Only the TicketOfficeIndex insert decides the outcome. If it fails, the item node
			// created above remains.
			if (rows != 0)
			{
				AppendHtmlHeading("Ticket Office Created", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The ticket office was created as you requested.", true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

				displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

				// Conclude the spacer table.
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);

				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				string sMessage = "";
				sMessage = "The ticket office \"" + sTitle + "\" was not created.";
				AppendHtmlTotalFeedbackMessage("Ticket Office Not Created", "An error has occurred.", sMessage, "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Applies the second reconfiguration form. It updates the owner and title of the
		/// TicketOfficeIndex row named by the hidden TicketOfficeID field.
		/// </summary>
		public void ReconfigureTicketOffice(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

			string sTicketOfficeID = httpRequest["TicketOfficeID"];
			string sTitle = httpRequest["Title"];
			string sOwnerID = httpRequest["OwnerID"];

			// Check for empty fields.
			int iOwnerID;
			// Title and OwnerID are checked exactly as in CreateTicketOffice. TicketOfficeID is
			// not checked here.
			if ((sTitle == null) ||
				(sTitle.CompareTo("") == 0) ||
				(sOwnerID == null) ||
				(sOwnerID.CompareTo("") == 0) ||
				(!Int32.TryParse(sOwnerID, out iOwnerID)))
			{
				AppendHtmlTotalFeedbackMessage("Ticket Office Not Modified", "The ticket office was not changed because of a blank", "not completed on the Reconfigure Ticket Office page.", "", "", userHash, responseBodyArrayList);
				return;
			}

			int iTicketOfficeID;
			// Non-numeric or missing TicketOfficeID leaves 0 here. The update then matches no row
			// unless one has ID 0, and the page reports that the office was not reconfigured.
			Int32.TryParse(sTicketOfficeID, out iTicketOfficeID);

			// Modify the ticketOffice node in the TicketOfficeIndex table.
			// Don't modify the title inside the itemindex table.
			string cmd = "update TicketOfficeIndex set OwnerID = " + iOwnerID + ", Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "' where TicketOfficeID = " + iTicketOfficeID;
			int rows = SubmitSQLExecuteNonQuery(cmd, userHash);

			if (rows != 0)
			{
				AppendHtmlHeading("Ticket Office Reconfigured", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The ticket office was reconfigured as you requested.", true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

				displayTicketOfficeGenericWhatToDoMenu(userHash, responseBodyArrayList);

				// Conclude the spacer table.
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);

				AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				string sMessage = "";
				sMessage = "The ticket office \"" + sTitle + "\" was not reconfigured.";
				AppendHtmlTotalFeedbackMessage("Ticket Office Not Reconfigured", "An error has occurred.", sMessage, "", "", userHash, responseBodyArrayList);
			}
		}

		/// <summary>
		/// Doubles each single quote so a value can sit inside a quoted SQL literal in a template.
		/// For example, O'Brien becomes O''Brien. Null is returned as null. Register is the only
		/// caller, and it uses this only when filling stored SQL templates.
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			if (value == null)
			{
				return null;
			}
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Handles a registration post. It validates the fields, accepts either a new user or a
		/// returning user with identical credentials, adds the user to the roster, runs the
		/// SQL-command entries of the ticket office item named by the ItemID field, links the user
		/// to the roster's course, and finally logs the user on.
		/// </summary>
		public void Register(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object result;
			string cmd = "";

			// Parse the form elements.
			HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
			
			string sLogonName = httpRequest["SerfName"];
			string sFirstName = httpRequest["SerfFirstName"];
			string sLastName = httpRequest["SerfLastName"];
			string sEmail = httpRequest["SerfEmail"];
			string sPassword = httpRequest["SerfPassword0"];
			string sPassword2 = httpRequest["SerfPassword1"];
			string sRosterID = httpRequest["SerfRoster"];
			// ItemID names the ticket office item whose entries supply the SQL templates run near
			// the end.
			string sItemIDoc = httpRequest["ItemID"];
			string sMissingRedirect = httpRequest["MissingRedirect"];
			// Each redirect target defaults to an empty string. Empty means show an inline
			// feedback message; otherwise the user is sent to that screen instead.
			if (sMissingRedirect == null) { sMissingRedirect = ""; }
			string sEmailTakenRedirect = httpRequest["EmailTakenRedirect"];
			if (sEmailTakenRedirect == null) { sEmailTakenRedirect = ""; }
			string sUsernameTakenRedirect = httpRequest["UsernameTakenRedirect"];
			if (sUsernameTakenRedirect == null) { sUsernameTakenRedirect = ""; }
			string sPasswordRedirect = httpRequest["PasswordRedirect"];
			if (sPasswordRedirect == null) { sPasswordRedirect = ""; }
			string sEmailRedirect = httpRequest["EmailRedirect"];
			if (sEmailRedirect == null) { sEmailRedirect = ""; }

			// Logon name, first and last name, e-mail and the first password are required. The
			// confirming password, SerfRoster and ItemID are not checked here.
			if ((sLogonName == null) ||
				(sLogonName.Length == 0) ||
				(sFirstName == null) ||
				(sFirstName.Length == 0) ||
				(sLastName == null) ||
				(sLastName.Length == 0) ||
				(sEmail == null) ||
				(sEmail.Length == 0) ||
				(sPassword == null) ||
				(sPassword.Length == 0))
			{
				if (sMissingRedirect.Length == 0)
				{
				    AppendHtmlTotalFeedbackMessage("Incomplete Registration", "The registration did not occur because you left a field blank", "on the registration form. Please click your browser's Back button", "and make sure all the fields are filled in.", "", userHash, responseBodyArrayList);
				}
				else
				{
					this.RedirectUserToAnotherScreen(sMissingRedirect, userHash, responseBodyArrayList);
				}
				return;
			}

			// Convert.ToInt16 throws FormatException on non-numeric SerfRoster and
			// OverflowException outside -32768 to 32767, for example "40000". A missing value
			// converts to 0.
			getOwnerIDofRoster(Convert.ToInt16(sRosterID), userHash, responseBodyArrayList);

			// Determine if the roster belongs to an instructor or team teacher of a course.
			cmd = "select * from users where userid in (select InstructorID from courses where RosterID = " + sRosterID + ") or userid in (select InstructorID from TeamTeaching where CourseID in (select CourseID from courses where RosterID = " + sRosterID + "))";
			result = SubmitSqlExecuteScalar(cmd, userHash);
			// Roster "0" skips the authorization check. Any other roster with no matching
			// instructor stops registration.
			if ((result == null) && (sRosterID != "0"))
			{
				AppendHtmlTotalFeedbackMessage("User Not Created", "The user was not created because the author ", "is not authorized to add users to this roster.", "Please report this problem to the site's system administrator.", "", userHash, responseBodyArrayList);
				this.ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
				return;
			}

			// Determine if the email address submitted is unique.
			int iLogonUserID = -1;
			// An e-mail that already exists is accepted only when logon name, password and e-mail
			// all match one Users row. That user's ID is then reused, and the later name, password
			// and insert steps are skipped, so a returning user can register onto further rosters.
			if (doesEmailAlreadyExist(sEmail, userHash, responseBodyArrayList))
			{
				// Abort the user creation if the user provided a different logon name or password than their previous registration.
				cmd = "select UserID from Users where SerfName = '" + ConvertCriticalCharsToHtmlHexCodes(sLogonName) + "' and password = '" + ConvertCriticalCharsToHtmlHexCodes(sPassword) + "' and email = '" + ConvertCriticalCharsToHtmlHexCodes(sEmail) + "'";
				result = SubmitSqlExecuteScalar(cmd, userHash);
				if (result != null)
				{
					// It exists.  No biggie.  Grab the userID in case they want to keep registering.
					iLogonUserID = (int)result;
				}
				else
				{
					if (sEmailTakenRedirect.Length == 0)
					{
						AppendHtmlTotalFeedbackMessage("User Not Created", "The user was not created because the e-mail address", HttpUtility.HtmlEncode(sEmail), "has already been registered by another user who has a different", "logon name and password than the one you provided.", userHash, responseBodyArrayList);
						this.ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
					}
					else
					{
						this.RedirectUserToAnotherScreen(sEmailTakenRedirect, userHash, responseBodyArrayList);
					}
					return;
				}
			}


			// Determine if the email address submitted is correct.
			int pos = sEmail.IndexOf("@");
			// Only the position of the first @ is checked. "@x.org" has position 0 and "me@" has
			// it at the last index, so both are rejected, while "a@b" and "a@@b" pass.
			if ((pos == -1) ||
				(pos == 0) ||
				(pos == sEmail.Length - 1))
			{
				if (sEmailRedirect.Length == 0)
				{
					AppendHtmlTotalFeedbackMessage("User Not Created", "The user was not created because the e-mail address", HttpUtility.HtmlEncode(sEmail), "has bad syntax. An e-mail address must contain an", "at sign (@) with characters before and after it.", userHash, responseBodyArrayList);
					this.ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
				}
				else
				{
					this.RedirectUserToAnotherScreen(sEmailRedirect, userHash, responseBodyArrayList);
				}
				return;
			}


			// Determine if the user already exists.
			if ((iLogonUserID == -1) &&
				(doesUserAlreadyExist(sLogonName, userHash, responseBodyArrayList)))
			{
				if (sUsernameTakenRedirect.Length == 0)
				{
					AppendHtmlTotalFeedbackMessage("User Not Created", "The user was not created because the name", sLogonName, "has already been taken by another user.", "Every user name must be unique.<br><br>Click your browser's Back button to try again.", userHash, responseBodyArrayList);
					this.ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
				}
				else
				{
					this.RedirectUserToAnotherScreen(sUsernameTakenRedirect, userHash, responseBodyArrayList);
				}
				return;
			}
			
			// Determine if password correctly typed twice.
			if (iLogonUserID == -1)
			{
				// Confirmation is optional. A missing or empty second password skips the
				// comparison, and only a non-empty value that differs from the first is rejected.
				if ((sPassword2 != null) &&
					(sPassword2.Length > 0)       &&
					(sPassword2.Equals(sPassword) == false))
				{
					if (sPasswordRedirect.Length == 0)
					{
						AppendHtmlTotalFeedbackMessage("User Not Created", "The user was not created because the two", "password fields did not match.", "", "Please click your browser's Back button to try again.", userHash, responseBodyArrayList);
						this.ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
					}
					else
					{
						this.RedirectUserToAnotherScreen(sPasswordRedirect, userHash, responseBodyArrayList);
					}
					return;
				}
			}

			
			// All tests were done.  Okay, add the user.
			if (iLogonUserID == -1)
			{
				// Create the registration user in the users table in the compu server.
				iLogonUserID = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
				// A 0 identity ends the method without adding any feedback message.
				if (iLogonUserID == 0)
				{
					return;
				}

				// Eleven positional values in the Users column order. The logon name, password,
				// names and e-mail are hex-encoded the same way the duplicate lookups above encode
				// them, so later matches compare like with like.
				cmd = "insert into Users values (" + iLogonUserID + ", '" + ConvertCriticalCharsToHtmlHexCodes(sLogonName.ToString()) + "', '" + ConvertCriticalCharsToHtmlHexCodes(sPassword.ToString()) + "', '" + ConvertCriticalCharsToHtmlHexCodes(sFirstName.ToString()) + "', '" + ConvertCriticalCharsToHtmlHexCodes(sLastName.ToString()) + "', 5, '" + ConvertCriticalCharsToHtmlHexCodes(sEmail.ToString()) + "', '', '', 0, 0)";
				int rows = SubmitSQLExecuteNonQuery(cmd, userHash);
	
				if (rows == 0)
				{
					AppendHtmlTotalFeedbackMessage("User Not Created", "The user was not created because of a database command failure.", "Please tell your system administrator about this problem.", "", "", userHash, responseBodyArrayList);
					this.ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
					return;
				}

			}

			// Create a node in the rosters table for this user.  Substitute the rosterID where
			// needed in the sql packet.
			if ((sRosterID != null) &&
				(sRosterID.Length > 0)    &&
				(sRosterID.Equals("0") == false))
			{
				// First, make sure this Serfling isn't already on the roster.
				cmd = "select * from Rosters where RosterID = " + sRosterID + " and UserID = " + iLogonUserID;
				result = SubmitSqlExecuteScalar(cmd, userHash);
				if (result == null)
				{
					// Add them to the roster.
					cmd = "insert into Rosters values (" + sRosterID + ", " + iLogonUserID + ")";
					int rows = SubmitSQLExecuteNonQuery(cmd, userHash);
					if (rows == 0)
					{
						AppendHtmlTotalFeedbackMessage("User Not Rostered", "A problem occurred rostering your new registration.", "Please tell your system administrator about this problem.", "", "", userHash, responseBodyArrayList);
						this.ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
						return;
					}
				}
			}


			// Get the ticket office item nodes from the given ticket office.
			ArrayList nodeTypeAL = new ArrayList();
			// The six lists are parallel: index i in each describes the same entry of item
			// sItemIDoc, so they must stay the same length and order.
			ArrayList nodeValueAL = new ArrayList();
			ArrayList nodeNameAL = new ArrayList();
			ArrayList nodeItemIDAL = new ArrayList();
			ArrayList nodeModifierAL = new ArrayList();
			ArrayList nodeTableAL = new ArrayList();

			Item item = new Item();
			item.collectItemEntriesIntoArrayLists(sItemIDoc, nodeTypeAL, nodeValueAL, nodeNameAL, nodeItemIDAL, nodeModifierAL, nodeTableAL, userHash, responseBodyArrayList);

			// Read all the ticket office items.
			int i;
			for (i = 0; i < nodeTypeAL.Count; i++)
			{
				// Read the items.
				int nodeType = (int)nodeTypeAL[i];
				string nodeValue = (string)nodeValueAL[i];
				int nodeItemID = (int)nodeItemIDAL[i];
				string nodeModifier = (string)nodeModifierAL[i];
				string nodeTable = (string)nodeTableAL[i];

				// Only SQL-command entries are run. Each one is decoded from its stored hex form,
				// has its fixed tokens and then its ~field~ tokens replaced, and is sent to the
				// datasource chosen by that entry's item ID.
				if (nodeType == c.ELEMENT_SQL_COMMAND)
				{
					// Perform sql search and replace of key entities in the string that requires substitutions from variables in this procedure.
					string sql = ConvertHtmlHexCodesToChars(nodeValue, false);
					// Tokens are plain substrings, replaced in this order. SerfUserID becomes the
					// bare number, for example 42, so a template must supply quotes around the
					// text tokens itself. Text values arrive with their quotes doubled, for
					// example O'Neil becomes O''Neil.
					sql = ReplaceSubstringInString(sql, "SerfUserID", iLogonUserID.ToString(), userHash, responseBodyArrayList);
					sql = ReplaceSubstringInString(sql, "SerfFirstName", EscapeSqlLiteral(sFirstName), userHash, responseBodyArrayList);
					sql = ReplaceSubstringInString(sql, "SerfLastName", EscapeSqlLiteral(sLastName), userHash, responseBodyArrayList);
					sql = ReplaceSubstringInString(sql, "SerfEmail", EscapeSqlLiteral(sEmail), userHash, responseBodyArrayList);
					sql = ReplaceSubstringInString(sql, "SerfUserName", EscapeSqlLiteral(sLogonName), userHash, responseBodyArrayList);
					sql = ReplaceSubstringInString(sql, "SerfPassword", EscapeSqlLiteral(sPassword), userHash, responseBodyArrayList);

					// Go ahead through the items again, and perform a dynamic search and replace of input item names with the corresponding values from
					// the post form.
					int j;
					// The inner loop walks the same lists again. Every input-field entry turns its
					// name into a token filled from the posted form.
					for (j = 0; j < nodeTypeAL.Count; j++)
					{
						int nType = (int)nodeTypeAL[j];
						string nValue = (string)nodeValueAL[j];
						int nItemID = (int)nodeItemIDAL[j];
						string nModifier = (string)nodeModifierAL[j];
						string nTable = (string)nodeTableAL[j];

						if (nType == c.ELEMENT_INPUT_FIELD)
						{
							// Reformulate the name to include the HTML dereference format, which helps to prevent
							// substitutions from occurring in the middle of words.
							string find = "~" + nValue + "~";
							// Get the form element in the post.
							string replace = EscapeSqlLiteral(httpRequest[nValue]);
							sql = ReplaceSubstringInString(sql, find, replace, userHash, responseBodyArrayList);
						}
					}

					// Send off the final SQL command.
					SubmitSQLExecuteNonQuerySpecifyDatasource(sql, nodeItemID, userHash, responseBodyArrayList);
				}
			}
			
			// Unlike the roster insert, this branch also runs for roster "0". When the roster
			// belongs to a course, it sets the user's CourseID and deletes the user's row in
			// states.
			if (!(sRosterID == null || sRosterID.CompareTo("") == 0))
			{
				// Check if this roster connects to a course, and if so, assign the new user to the CourseID field in the user's node.
				cmd = "select CourseID from Courses where RosterID = " + sRosterID;
				result = SubmitSqlExecuteScalar(cmd, userHash);
		
				if (result != null)
				{
					int iCourseID = (int)result;
					cmd = "update users set CourseID = " + iCourseID + " where UserID = " + iLogonUserID;
					SubmitSQLExecuteNonQuery(cmd, userHash);

					// Clear any stored state for this user.
					cmd = "delete from states where ID = " + iLogonUserID;
					SubmitSQLExecuteNonQuery(cmd, userHash);
				}
			}

			// Log on to the server as the user just subscribed for their convenience.
			LogonRequest logonRequest = new LogonRequest();

			// Set the userID so that the logon request will think we are already authenticated.
			userHash.Remove("UserIDfromRegistering");
			// Hashtable.Add throws ArgumentException when the key is already present, so the old
			// value is removed first. LogonRequest then finds the new user's ID under
			// UserIDfromRegistering.
			userHash.Add("UserIDfromRegistering", iLogonUserID);

			// We didn't send any header data, so wipe out the response stringbuilder.
			responseBodyArrayList.Clear();
			// The body list is cleared so that anything appended so far is discarded. A fresh page
			// is then started, and LogonRequest.Exec writes the logon response into it.
			BeginHtmlFile(responseBodyArrayList, false, userHash);
			logonRequest.Exec(userHash, httpRequest, responseBodyArrayList);
		}
	}
}
