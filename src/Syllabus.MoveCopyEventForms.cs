using System;
using System.Web;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
	public partial class Syllabus : Utility
	{
		#region methods

		/// <summary>
		/// This method displays a form that you can use to respond to a MoveEvent command.
		/// </summary>
		public void displayMoveEventForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			/* Retrieve the command. */
			string command = (string)userHash["Command"];

			/* The last part of the command string represents the EventID value of the event 
			 * associated with the menu from which the command came. */
			string temp = command.Substring(9);

			/* If the user has chosen not to move any Event, restore the syllabus in its
			 * previous form and get out.  Otherwise proceed. */
			if (temp.CompareTo("-1") == 0)
			{
				// The value "-1" after the nine-character prefix means no event was chosen, so the
				// syllabus editor is redrawn and no form is written.
				editSyllabus(0, userHash, responseBodyArrayList);
				return;
			}

			/* Convert the EventID string to an integer. */
			int eventID = Convert.ToInt32(temp);

			/* Get the ItemID of the syllabus we're editing. */
			int itemID = (int)userHash["Syllabus"];

			/* Definitions for local variables. */
			int currentEventID = 0;
			// These lists run in parallel, one entry per event in Position order, so index i
			// refers to the same event in every list.
			int type = 0;
			string heading  = null;
			string listItem = null;
			string text = "";
			string targetString  = "";
			string eventText;
			int moveSourceType = 0;
			int count = 0;
			ArrayList listItems = new ArrayList();
			ArrayList eventIDsArray = new ArrayList();
			ArrayList typesArray = new ArrayList();
			ArrayList textsArray = new ArrayList();
			ArrayList headingsArray = new ArrayList();
			ArrayList titlesArray = new ArrayList();

			/* Construct a SQL query that returns all of the Events from the syllabus in question, 
			 * in order. */
			string sqlQuery = "Select EventID, Heading, Text, Type from Events where SyllabusID = " + itemID + " order by Position";

			/* Submit the SQL query. */
			SqlDataReader events = SubmitSqlExecuteReader(sqlQuery, true, userHash);

			/* Go through the returned EventIDs and fetch data at those rows. */
			if (events != null)
			{
				while (events.Read())
				{
					// The EventID is both stored and checked against the requested event, so the
					// source's heading, text and type are captured in the same pass.
					currentEventID = (int)events["EventID"];
					eventIDsArray.Add(currentEventID);
					heading = (string)events["Heading"];
					if (heading != null) heading = heading.Trim();
					else heading = "";
					heading = ConvertHtmlHexCodesToChars(heading, false);
					headingsArray.Add(heading);
					eventText = (string)events["Text"];
					if (eventText != null) eventText = eventText.Trim();
					else eventText = "";
					textsArray.Add(eventText);
					// Type is read as a short but stored as a boxed int, which the later (int)
					// unboxing casts depend on.
					type = (short)events["Type"];
					typesArray.Add(type);
					if (currentEventID == eventID)
					{
						targetString = heading;
						text = eventText;
						moveSourceType = type;
					}
					// After the loop, count always equals eventIDsArray.Count.
					count++;
				}
				events.Close();
			}

			/* Set targetString to the title of the targeted item or module, if possible.
			 * If not possible, just leave the existing heading string in targetString. */
			if (((moveSourceType >= 23) && (moveSourceType <= 27)) || (moveSourceType == c.ITEM_LEFT_SIDEBAR) || (moveSourceType == c.ITEM_RIGHT_SIDEBAR) ||
				(moveSourceType == c.ITEM_DATABASE_VIEWER) || (moveSourceType == c.ITEM_SEARCH_FORM) ||
				(moveSourceType == c.ITEM_LOGON_FORM) || (moveSourceType == c.ITEM_LOGOUT_FORM) ||
				((moveSourceType >= 30) && (moveSourceType <= 34)) || ((moveSourceType >= 13) && (moveSourceType <= 18)))
			{
				// For item-type events the title comes from the event Text, while module types
				// below derive it from the Heading. If the requested EventID was not in the result
				// set, moveSourceType stays 0, matches no range, and targetString stays empty.
				targetString = GetItemTitle(text, userHash, responseBodyArrayList);
			}
			else if ((moveSourceType == 19) || (moveSourceType == 20) || (moveSourceType == 28) || (moveSourceType == 29))
			{
				targetString = GetModuleTitle(targetString, userHash, responseBodyArrayList);
			}

			/* Go through the database query results again, getting the Heading
			 * at each item; truncating as appropriate. */
			int actualType = -1;
			// Each menu label is built from a resolved title rather than the raw heading, so the
			// two menus show the same names as the sentence above them.
			for (int i = 0; i < eventIDsArray.Count; i++)
			{
				heading = (string)headingsArray[i];
				listItem = (string)textsArray[i];
				actualType = (int)typesArray[i];
				if (((actualType >= 23) && (actualType <= 27)) ||
					((actualType >= 30) && (actualType <= 34)) || ((actualType >= 13) && (actualType <= 18)))
				{
					heading = GetItemTitle(listItem, userHash, responseBodyArrayList);
				}
				else if ((actualType == 19) || (actualType == 20) || (actualType == 28) || (actualType == 29))
				{
					heading = GetModuleTitle(heading, userHash, responseBodyArrayList);
				}

				// Labels are numbered from 1 by list position, for example "3: " for the third
				// event.
				listItem = (i + 1) + ": " + heading;
				listItems.Add(listItem);
				titlesArray.Add(heading);
			} // End for

			/* Begin the "move event" form. */
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?moveEvent", responseBodyArrayList);
			
			/* Write the "Move Event" header. */
			AppendHtmlHeading("Move Syllabus Event", true, false, 2, userHash, responseBodyArrayList);
			
			/* Begin the frame for all generic fields of the form. */
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			/* Write a description to introduce the form. */
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have asked to move the event entitled", true, responseBodyArrayList);
			
			// The sentence terminator is added before the closing italic tag so the period falls
			// inside the italics.
			string temp32 = "<i>" + StripHtml(targetString);
			temp32 = AddTerminatorToEndOfSentenceIfAppropriate(temp32, ".", userHash, responseBodyArrayList);
			temp32 += "</i>";
			
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp32, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu and choose the event that you want to move this one in front of.", true, responseBodyArrayList);

			/* Write the menu of items. */
			BeginHtmlDropdownMenu("Slot", 1, responseBodyArrayList);
			string value = null;
			for (int i = 0; i < count; i++)
			{
				// Each Slot option's value is the EventID of the event the moved one will be
				// placed in front of, not its position.
				value = "" + (int)eventIDsArray[i]; 
				listItem = (string)listItems[i];
				listItem = StripHtml(listItem);
				
				/* Truncate appropriately. */
				if (listItem.Length > 50) listItem = listItem.Substring(0, 50) + "...";
				AppendHtmlDropdownMenu(value, listItem, false, responseBodyArrayList);
			} // end for
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to move a block of consecutive events along with this one,", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to tell Serf how many items to move.", true, responseBodyArrayList);

			/* Get an array position that represents the menu value that represents the eventID being moved. */
			int eventPosition = -1;
			bool found = false;
			int eVIPos = 0;
			// This is a linear search for the moved event's index. At least one event must exist,
			// because index 0 is read before any bounds check. If the EventID is absent, eVIPos
			// ends equal to Count and the Block menu gets no options.
			while (!found)
			{
				eventPosition = (int) eventIDsArray[eVIPos];
				if (eventPosition == eventID)
					found = true;
				else
				{
					eVIPos++;
					if (eVIPos == eventIDsArray.Count)
						found = true;
				}
			}

			/* Write a menu of items to move. */
			BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);
			// The Block menu starts at the moved event, so a block can only extend forward from
			// it.
			for (int i = eVIPos; i < count; i++)
			{
				// Each option's value is the EventID of the last event in the block. The label
				// gives the block size: with eVIPos 2, the entry at i = 4 reads "Move 3 including:
				// ...".
				value = "" + (int)eventIDsArray[i]; 
				listItem = "Move " + (i - eVIPos + 1) + " including: " + (string)titlesArray[i];
				listItem = StripHtml(listItem);
				
				/* Truncate appropriately. */
				if (listItem.Length > 50) 
					listItem = listItem.Substring(0, 50) + "...";
				AppendHtmlDropdownMenu(value, listItem, false, responseBodyArrayList);
			} // End for
			
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Move button when you're ready to make the move.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Move", false, responseBodyArrayList);

			/* Supply the target search results itemID so we know what to move. */
			AppendHtmlField("", 3, "EventID", command.Substring(9), 0, 0, true, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		} // End method
		
		/* This method displays a form that you can use to respond to a CopyEvent command. */
		public void displayCopyEventForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			/* Retrieve the command. */
			string command = (string)userHash["Command"];
			
			/* The last part of the command string represents the EventID value of the event 
			 * associated with the menu from which the command came. */
			string temp = command.Substring(9);
			
			/* If the user has chosen not to copy any Event, restore the syllabus in its
			 * previous form and get out.  Otherwise proceed. */
			if (temp.CompareTo("-1") == 0)
			{
				// As with moving, "-1" after the prefix cancels the request and redraws the
				// syllabus editor.
				editSyllabus(0, userHash, responseBodyArrayList);
				return;
			}
			
			/* Convert the EventID string to an integer. */
			int eventID = Convert.ToInt32(temp);
			
			/* Get the ItemID of the syllabus we're editing. */
			int itemID = (int)userHash["Syllabus"];

			/* Definitions for local variables. */
			int currentEventID = 0;
			int type = 0;
			string heading  = null;
			string listItem = null;
			string text = "";
			string targetString  = "";
			string eventText;
			// copySourceType stays 0 if the requested event is not found, which matches none of
			// the title-lookup ranges below.
			int copySourceType = 0;
			int count = 0;
			ArrayList listItems = new ArrayList();
			ArrayList eventIDsArray = new ArrayList();
			ArrayList typesArray = new ArrayList();
			ArrayList textsArray = new ArrayList();
			ArrayList headingsArray = new ArrayList();
			ArrayList titlesArray = new ArrayList();
			
			/* Construct a SQL query that returns all of the Events from the syllabus in question, 
			 * in order. */
			string sqlQuery = "Select EventID, Heading, Text, Type from Events where SyllabusID = " + itemID + "order by Position";

			/* Submit the SQL query. */
			SqlDataReader events = SubmitSqlExecuteReader(sqlQuery, true, userHash);

			/* Go through the returned EventIDs and fetch data at those rows. */
			if (events != null)
			{
				while (events.Read())
				{
					currentEventID = (int)events["EventID"];
					eventIDsArray.Add(currentEventID);
					heading = (string)events["Heading"];
					if (heading != null) heading = heading.Trim();
					else heading = "";
					heading = ConvertHtmlHexCodesToChars(heading, false);
					headingsArray.Add(heading);
					eventText = (string)events["Text"];
					if (eventText != null) eventText = eventText.Trim();
					else eventText = "";
					textsArray.Add(eventText);
					// Type is read as a short and stored as a boxed int, which the later (int)
					// casts depend on.
					type = (short)events["Type"];
					typesArray.Add(type);
					if (currentEventID == eventID)
					{
						targetString = heading;
						text = eventText;
						copySourceType = type;
					}
					count++;
				}
				
				events.Close();
			}
			
			/* Set targetString to the title of the targeted item or module, if
			 * possible.  If not possible, leave the existing heading string as is. */
			if (((copySourceType >= 23) && (copySourceType <= 27)) || (copySourceType == c.ITEM_LEFT_SIDEBAR) || (copySourceType == c.ITEM_RIGHT_SIDEBAR) ||
				(copySourceType == c.ITEM_DATABASE_VIEWER) || (copySourceType == c.ITEM_SEARCH_FORM) ||
				(copySourceType == c.ITEM_LOGON_FORM) || (copySourceType == c.ITEM_LOGOUT_FORM) ||
				((copySourceType >= 30) && (copySourceType <= 34)) || ((copySourceType >= 13) && (copySourceType <= 18)))
			{
				// Item-type events take their title from the event Text, and module types take
				// theirs from the Heading. Otherwise the heading itself is kept.
				targetString = GetItemTitle(text, userHash, responseBodyArrayList);
			}
			else if ((copySourceType == 19) || (copySourceType == 20) || (copySourceType == 28) || (copySourceType == 29))
			{
				targetString = GetModuleTitle(targetString, userHash, responseBodyArrayList);
			}

			/* Go through the database query results again, getting the Heading
			 * at each item, and truncating as appropriate. */
			int actualType = -1;
			for (int i = 0; i < eventIDsArray.Count; i ++)
			{
				heading = (string)headingsArray[i];
				listItem = (string)textsArray[i];
				actualType = (int)typesArray[i];
					
				// This set of item types includes the sidebar, viewer, search and logon/logout
				// constants, so those events are listed by item title here as well.
				if (((actualType >= 23) && (actualType <= 27)) || (actualType == c.ITEM_LEFT_SIDEBAR) || (actualType == c.ITEM_RIGHT_SIDEBAR) ||
					(actualType == c.ITEM_DATABASE_VIEWER) || (actualType == c.ITEM_SEARCH_FORM) ||
					(actualType == c.ITEM_LOGON_FORM) || (actualType == c.ITEM_LOGOUT_FORM) ||
					((actualType >= 30) && (actualType <= 34)) || ((actualType >= 13) && (actualType <= 18)))
				{
					heading = GetItemTitle(listItem, userHash, responseBodyArrayList);
				}
				else if ((actualType == 19) || (actualType == 20) || (actualType == 28) || (actualType == 29))
				{
					heading = GetModuleTitle(heading, userHash, responseBodyArrayList);
				}
					
				// Entries are numbered from 1 by list position.
				listItem = "" + (i + 1) + ": " + heading;
				listItems.Add(listItem);
				titlesArray.Add(heading);
			} // End for

			/* Begin the "copy event" form. */
			BeginHtmlForm("post", true, "http://" + c.sMyIPAddress + "/Default.aspx?copyEvent", responseBodyArrayList);
			
			/* Write the "Copy Event" header. */
			AppendHtmlHeading("Copy Syllabus Events", true, false, 2, userHash, responseBodyArrayList);
			
			/* Begin the frame for all generic fields of the form. */
			BeginHtmlGenericFieldFrame(true, "", (7), userHash, responseBodyArrayList);

			/* Write a description to introduce the form. */
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have asked to copy one or more events beginning with the one entitled", true, responseBodyArrayList);
			
			// The terminator is added inside the italic span, before the closing tag.
			string temp32 = "<i>" + StripHtml(targetString);
			temp32 = AddTerminatorToEndOfSentenceIfAppropriate(temp32, ".", userHash, responseBodyArrayList);
			temp32 += "</i>";
			
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp32, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to copy more than one event, use the", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "following menu to tell Serf how many items to copy.", true, responseBodyArrayList);

			/* Get an array position that represents the menu value that represents the eventID being copied. */
			int position = -1;
			bool found = false;
			int eVIPos = 0;
			// This searches for the first event to copy. It needs a non-empty list, since index 0
			// is read unconditionally, and it leaves eVIPos equal to Count when the event is
			// absent, which makes the menu below empty.
			while (!found)
			{
				position = (int) eventIDsArray[eVIPos];
				if (position == eventID)
					found = true;
				else
				{
					eVIPos++;
					if (eVIPos == eventIDsArray.Count)
						found = true;
				}
			}

			/* Write a menu of items to copy. */
			BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);
			// Blocks can only extend forward from the chosen event, up to the end of the syllabus.
			for (int i = eVIPos; i < count; i++)
			{
				// Each option's value is the EventID of the block's last event, and the number in
				// the label is the block size counted from the chosen event.
				string value = "" + (int) eventIDsArray[i];
				listItem = "Copy " + (i - eVIPos + 1) + " including: " + (string)titlesArray[i];
				listItem = StripHtml(listItem);
				
				/* Truncate appropriately. */
				if (listItem.Length > 50)
					listItem = listItem.Substring(0, 50) + "...";
				
				AppendHtmlDropdownMenu(value, listItem, false, responseBodyArrayList);
			} // End for
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Copy button when you're ready to make the copy.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Copy", false, responseBodyArrayList);

			/* Supply the target search results itemID so we know what to copy. */
			AppendHtmlField("", 3, "EventID", command.Substring(9), 0, 0, true, responseBodyArrayList);
				
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		} // End method
		
		#endregion
	} // End class
} // End namespace
