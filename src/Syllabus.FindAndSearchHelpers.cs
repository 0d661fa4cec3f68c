using System;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace Serf
{
	public partial class Syllabus : Utility
	{
		// ---------- start support routines  ----------

		public int findRecordOfEventInEventIDArrayList(int iEventsEventID, ArrayList eventIDArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int record = -1;

			// prepare

			bool found = false;
			int i = 0;
			int iEventID = 0;


			// step through all the records to find the one that meets all the values

			while (!found)
			{
				if (i < eventIDArrayList.Count)
				{
					iEventID = (int)eventIDArrayList[i];

					// Returns the first match, so duplicate IDs later in the list are never
					// reached.
					if (iEventID == iEventsEventID) // we found it.
					{
						record = i;
						found = true;
					}
					else
					{
						i = i + 1;
					}
				}
				else
				{
					// Ends the loop once past the last entry; record stays -1, which is also the
					// result for an empty list.
					found = true; // not found
				}
			}

			return record;  // -1 means not found; any index >= 0 is the index into the array list
		}


		public int findRecordOfEventInItemEventIDArrayList(int iItemsEventID, string sItemID, ArrayList eventIDArrayList, ArrayList itemIDArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int record = -1;

			// prepare

			bool found = false;
			int i = 0;
			int iEventID = 0;
			int iItemID = 0;

			// Throws if sItemID is not numeric, before any searching starts.
			int iRecordsItemID = Convert.ToInt32(sItemID);


			// step through all the records to find the one that meets all the values

			while (!found)
			{
				if (i < eventIDArrayList.Count)
				{
					iEventID = (int)eventIDArrayList[i];
					// Assumes itemIDArrayList is at least as long as eventIDArrayList, with the
					// same index pairing an event and its item.
					iItemID = (int)itemIDArrayList[i];

					// Both the event and the item must match; the first matching index wins.
					if (iEventID == iItemsEventID  &&  iItemID == iRecordsItemID) // we found it.
					{
						record = i;
						found = true;
					}
					else
					{
						i = i + 1;
					}
				}
				else
				{
					found = true; // not found
				}
			}

			return record;  // -1 means not found; any index >= 0 is the index into the array list
		}


		// search


		public bool searchHeadingAndTextForValues(int iEventType, string sHeading, string sText, ArrayList valueArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{

			// Expects the current request under "HttpRequest" in userHash; each missing field
			// reads as null and is skipped.
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];

			string sCategory = request["Category"];
			string sKeyword = request["Keyword"];

			string sAnd1 = request["And1"];
			string sAnd2 = request["And2"];
			string sAnd3 = request["And3"];

			string sNot1 = request["Not1"];
			string sNot2 = request["Not2"];
			string sNot3 = request["Not3"];



			// A category of "0" or no category means any event type; a non-numeric value makes
			// Convert.ToInt32 throw.
			if (sCategory != null && sCategory.CompareTo("0") != 0) // only one category should fit
			{
				int iCategory = Convert.ToInt32(sCategory);
				if (iEventType != iCategory)  // if doesn't mach type, then fail
				{
					return false;
				}
			}

			// Keyword and the three And words must each appear in the heading or the text; any one
			// missing rejects the entry.
			if (sKeyword != null && sKeyword.CompareTo("") != 0 &&
				!isKeywordInText(sHeading, sKeyword, userHash, responseBodyArrayList) && !isKeywordInText(sText, sKeyword, userHash, responseBodyArrayList))
			{
				return false;
			}

			if (sAnd1 != null && sAnd1.CompareTo("") != 0 &&
				!isKeywordInText(sHeading, sAnd1, userHash, responseBodyArrayList) && !isKeywordInText(sText, sAnd1, userHash, responseBodyArrayList))
			{
				return false;
			}

			if (sAnd2 != null && sAnd2.CompareTo("") != 0 &&
				!isKeywordInText(sHeading, sAnd2, userHash, responseBodyArrayList) && !isKeywordInText(sText, sAnd2, userHash, responseBodyArrayList))
			{
				return false;
			}

			if (sAnd3 != null && sAnd3.CompareTo("") != 0 &&
				!isKeywordInText(sHeading, sAnd3, userHash, responseBodyArrayList) && !isKeywordInText(sText, sAnd3, userHash, responseBodyArrayList))
			{
				return false;
			}

			// Each Not word rejects the entry if it appears in either the heading or the text.
			if (sNot1 != null && sNot1.CompareTo("") != 0)
			{
				if (isKeywordInText(sHeading, sNot1, userHash, responseBodyArrayList) || isKeywordInText(sText, sNot1, userHash, responseBodyArrayList))
				{
					return false;
				}
			}

			if (sNot2 != null && sNot2.CompareTo("") != 0)
			{
				if (isKeywordInText(sHeading, sNot2, userHash, responseBodyArrayList) || isKeywordInText(sText, sNot2, userHash, responseBodyArrayList))
				{
					return false;
				}
			}

			if (sNot3 != null && sNot3.CompareTo("") != 0)
			{
				if (isKeywordInText(sHeading, sNot3, userHash, responseBodyArrayList) || isKeywordInText(sText, sNot3, userHash, responseBodyArrayList))
				{
					return false;
				}
			}

			// Reached only when every supplied criterion passes; with no criteria every entry
			// matches.
			return true;
		}

		public bool isKeywordInText(string sText, string sKeyword, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sPendingText = sText;

			// get big text field if it exists
			if (sText.StartsWith("~~file~~")) // strip off this tag before using as filename in next called function
			{
				// Passes the text after the 8-character "~~file~~" tag, so a value of exactly
				// "~~file~~" passes an empty name; the loaded segments are matched in place of the
				// tag.
				sPendingText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList); // no quotes.
			}

			// Case-insensitive substring test, so "art" also matches "Start"; an empty keyword
			// always matches.
			if (sPendingText.ToLower().IndexOf(sKeyword.ToLower()) != -1)
			{
				return true;
			}

			return false;

		}


		// ---------- end support routines  ----------


	}

}
