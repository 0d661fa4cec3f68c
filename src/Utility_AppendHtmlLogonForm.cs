using System;
using System.Data.SqlClient;
using System.Collections;
using System.Net.Mail;
using System.Web;

namespace Serf
{ 
	public partial class Utility
	{
		public void AppendHtmlLogonForm(bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpResponse httpResponse = (HttpResponse) userHash["HttpResponse"];

			string sErrorString = "";
			// The outer table is opened and, in ConcludeHtmlTable, closed with the same
			// sidebar-centering flag, so its center tags pair up.
			BeginHtmlSizedTable(c.bCenteringDueToSidebar, 0, 0, 0, 0, "610", "", responseBodyArrayList);

			string sResponseString = "<tr><td>\r";
			responseBodyArrayList.Add(sResponseString);

			string sText = (string) userHash["AboveLogonPrompt"];
			if (sText == null)
			{
				sText = GetTranslatedOrDefaultText(c.TRANS_LogonPrelude, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			}
			else
			{
				// A value beginning with the 8-character marker "~~file~~" names a segmented long
				// string. The rest of the value is the name to fetch.
				if (sText.StartsWith("~~file~~"))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
				}
				// VerifyHtmlInString returns null when the HTML is accepted. Any other value is an
				// error description that replaces the custom text.
				sErrorString = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
				if (sErrorString != null) sText = "Please tell your instructor about this html error in the broadcast message: " + sErrorString;
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			}
			sResponseString = "</td></tr>\r";
			responseBodyArrayList.Add(sResponseString);
			sResponseString = "<tr><td>\r";
			responseBodyArrayList.Add(sResponseString);

			int iLogonBorder = 1;
			string sLogonBorder = (string) userHash["LogonBorder"];
			// An override is used only when it is all digits. Otherwise the defaults of border 1,
			// spacing 0 and padding 7 stay in effect.
			if (sLogonBorder != null && IsStringAllNumeric(sLogonBorder, userHash, responseBodyArrayList))
			{ 
				iLogonBorder = Convert.ToInt32(sLogonBorder);
			}

			int iLogonCellSpacing = 0;
			string sLogonCellSpacing = (string) userHash["LogonCellSpacing"];
			if (sLogonCellSpacing != null && IsStringAllNumeric(sLogonCellSpacing, userHash, responseBodyArrayList))
			{
				iLogonCellSpacing = Convert.ToInt32(sLogonCellSpacing);
			}
			
			int iLogonCellPadding = 7;
			string sLogonCellPadding = (string) userHash["LogonCellPadding"];
			if (sLogonCellPadding != null && IsStringAllNumeric(sLogonCellPadding, userHash, responseBodyArrayList))
			{
				iLogonCellPadding = Convert.ToInt32(sLogonCellPadding);
			}
			string sFillColor2 = (string) userHash["FillColor2"];
			string sLogonBG = (string) userHash["LogonBG"];
			// The background falls back from LogonBG to FillColor2 and then to the literal
			// default.
			if (sLogonBG == null) sLogonBG = sFillColor2;
			if (sLogonBG == null) sLogonBG = "ffeedd";  // if both LogonBG and FillColor2 are null use almost-white as default

			string sLogonNamePrompt = (string) userHash["LogonNamePrompt"];
			if (sLogonNamePrompt == null) sLogonNamePrompt = GetTranslatedOrDefaultText(c.TRANS_LogonName, userHash, responseBodyArrayList);

			string sLogonPasswordPrompt = (string) userHash["LogonPasswordPrompt"];
			if (sLogonPasswordPrompt == null) sLogonPasswordPrompt = GetTranslatedOrDefaultText(c.TRANS_LogonPassword, userHash, responseBodyArrayList);

			string sLogonButtonWord = (string) userHash["LogonButtonWord"];
			if (sLogonButtonWord == null) sLogonButtonWord = GetTranslatedOrDefaultText(c.TRANS_LogonButtonWord, userHash, responseBodyArrayList);
			
			BeginHtmlSizedTable(true, iLogonBorder, iLogonCellSpacing, iLogonCellPadding, 0, "", sLogonBG, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// The field names "Name" and "Password" are the posted form keys. The text passed with
			// each is only its prompt.
			AppendHtmlField(sLogonNamePrompt,1,"Name","",20,20,true,responseBodyArrayList);
			AppendHtmlField(sLogonPasswordPrompt,2,"Password","",16,16,true, responseBodyArrayList);
			AppendHtmlSubmitButton(sLogonButtonWord, false, responseBodyArrayList);

			sResponseString = "</td></tr></table>";
			if (bCenter) sResponseString += "</center>";
			responseBodyArrayList.Add(sResponseString);

			sText = (string) userHash["BelowLogonPrompt"];
			if (sText == null)
			{
				sText = GetTranslatedOrDefaultText(c.TRANS_LogonPostscript, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			}
			else
			{
				if (sText.StartsWith("~~file~~"))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
				}
				sErrorString = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
				if (sErrorString != null) sText = "Please tell your instructor about this html error in the broadcast message: " + sErrorString;
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
			}
			sResponseString = "</td></tr>\r";
			responseBodyArrayList.Add(sResponseString);

			ConcludeHtmlTable(responseBodyArrayList, c.bCenteringDueToSidebar);
		} // AppendHtmlLogonForm
			
		public void BeginHtmlSizedTable(bool bCenter, int iBorder, int iCellSpacing, int iCellPadding, int iNumCols, string sWidth, string sBgColor, ArrayList responseBodyArrayList)
		{
			string sResponseString = "";
			if (bCenter) sResponseString += "<center>";
			sResponseString += "<table border=" + iBorder + " cellspacing=" + iCellSpacing + " cellpadding=" + iCellPadding;
			// sWidth must not be null, because CompareTo is called on it. An empty string leaves
			// out the width attribute.
			if (sWidth.CompareTo("") != 0)
			{
				sResponseString += " width=" + sWidth;
			}
			if (sBgColor != null)
			{
				if (sBgColor.CompareTo("") != 0)
				{
					sResponseString += " bgcolor=\"";
					// A color may be given with or without '#'. For example, "ffeedd" and
					// "#ffeedd" both produce bgcolor="#ffeedd".
					if (!sBgColor.StartsWith("#")) sResponseString += "#";
					sResponseString += sBgColor + "\"";
				}
			}
			// Zero leaves out the cols attribute.
			if (iNumCols != 0)
			{
				sResponseString += " cols=" + iNumCols;
			}
			sResponseString += ">\r";
			responseBodyArrayList.Add(sResponseString);
		} // BeginHtmlSizedTable, bCenter version
		
		public void BeginHtmlSpacerTableAndRowAndColumn(int iCellSpacing, ArrayList responseBodyArrayList)
		{
			string sResponseString = "<table border=0 cellspacing=" + iCellSpacing + " cellpadding=0><tr><td align=left valign=top>" + "\r";
			// BeginHtmlSpacerTableAndRowAndColumn and ConcludeHtmlSpacerTableAndRowAndColumn both
			// test the same flag, so the opening and closing center tags match when the two are
			// used as a pair.
			if (c.bCenteringDueToSidebar) sResponseString = "<center>" + sResponseString;			
			responseBodyArrayList.Add(sResponseString);
			return;

		} // BeginHtmlSpacerTableAndRowAndColumn
		
		public void ConcludeHtmlSpacerTableAndRowAndColumn(ArrayList responseBodyArrayList)
		{
			string sResponseString = "</td></tr></table>";
			if (c.bCenteringDueToSidebar) sResponseString += "</center>";			
			sResponseString += "\r";
			responseBodyArrayList.Add(sResponseString);
			return;
		} // ConcludeHtmlSpacerTableAndRowAndColumn
		
		public void AppendHtmlTransparentSpacer(int iHeight, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sDirectoryURL = c.sSerfWebDirectoryURL;		
			string s1PTrans = (string) userHash["1ptrans"];
			// A missing or empty 1ptrans entry falls back to the stock transparent image.
			if (s1PTrans == null || s1PTrans == "") s1PTrans = "1ptrans.gif";

			string jsString = "<center><img src=\"";
			// Names starting with "http" are used as absolute URLs. Any other name is taken
			// relative to the Serf web directory.
			if (s1PTrans != null && !s1PTrans.StartsWith("http")) jsString += sDirectoryURL;
			jsString += s1PTrans + "\" width=1 height=" + iHeight + " border=0></center>" + "\r";
			responseBodyArrayList.Add(jsString);
		} // AppendHtmlTransparentSpacer
		
		public void AppendHtmlTransparentSpacerWidthHeight(string sWidth, string sHeight, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sDirectoryURL = c.sSerfWebDirectoryURL;		
			string s1PTrans = (string) userHash["1ptrans"];
			if (s1PTrans == null || s1PTrans == "") s1PTrans = "1ptrans.gif";

			string jsString = "<center><img src=\"";
			if (s1PTrans != null && !s1PTrans.StartsWith("http")) jsString += sDirectoryURL;
			jsString += s1PTrans + "\" width=" + sWidth + " height=" + sHeight + " border=0></center>" + "\r";
			responseBodyArrayList.Add(jsString);
		} // AppendHtmlTransparentSpacerWidthHeight

		public void DisplayHtmlBroadcastMessage(string sBroadcastTitle, string sBroadcastMessage, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sColBorder = (string) userHash["ColBorder"];
			if (sColBorder != null && sColBorder.CompareTo("") != 0) Convert.ToInt32(sColBorder);

			string sColCellSpacing = (string) userHash["ColCellSpacing"];
			if (sColCellSpacing != null && sColCellSpacing.CompareTo("") != 0) Convert.ToInt32(sColCellSpacing);

			string sColCellPadding = (string) userHash["ColCellPadding"];
			if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0) Convert.ToInt32(sColCellPadding);

			string sFillColor2 = (string) userHash["FillColor2"];

			string sDirectoryURL = c.sSerfWebDirectoryURL;

			// An empty title is replaced with a default heading before the HTML check.
			if (sBroadcastTitle.CompareTo("") == 0) sBroadcastTitle = "Broadcast Message";

			string sErrorString = "";
			sErrorString = VerifyHtmlInString(sBroadcastTitle, userHash, responseBodyArrayList);
			// An HTML error in the title replaces both the title and the message, so the broken
			// title is never rendered.
			if (sErrorString != null) 
			{
				sBroadcastTitle = "Html error in broadcast title";
				sBroadcastMessage = "Please tell your instructor about this html error in the broadcast message's heading: " + sErrorString;
			}

			int iWidth = 540;
			string sWidth = "" + iWidth;

			BeginHtmlSizedTable(true, 0, 0, 0, 0, sWidth, "ffffff", responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

			AppendHtmlHeading(ConvertHtmlHexCodesToChars(sBroadcastTitle, false), true, false, 2, userHash, responseBodyArrayList);

			// The message box is a bordered table nested inside the outer table's cell, and it is
			// closed before the outer row.
			BeginHtmlSizedTable(true, 1, 0, 10, 0, "", sFillColor2, responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			// This check runs after a possible title-error replacement. That replacement text
			// never starts with the marker, so no fetch is made in that case.
			if (sBroadcastMessage.StartsWith("~~file~~"))
			{
				sBroadcastMessage = GetSegmentsFromLongStringIntoString(sBroadcastMessage.Substring(8), false, userHash, responseBodyArrayList);
			}
			sErrorString = VerifyHtmlInString(sBroadcastMessage, userHash, responseBodyArrayList);
			if (sErrorString != null) sBroadcastMessage = "Please tell your instructor about this html error in the broadcast message: " + sErrorString;

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sBroadcastMessage, false), false, responseBodyArrayList);

			// The closing order mirrors the opening order: inner cell, inner row, inner table,
			// outer row, then outer table.
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
			ConcludeHtmlTableRow(responseBodyArrayList);
			
			ConcludeHtmlTable(responseBodyArrayList, true);
			
		} // DisplayHtmlBroadcastMessage
		
		public string GetTranslatedOrDefaultText(int iTransConstant, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Look in the appropriate string table if bActivateTranslations is on and the user has a valid Translation value
			// and if we find a valid string then return it; otherwise fall back on the hard-coded Serf default text.

			// Syntax for a test page: foo.html?TransString=55&Parameter=LogonButtonWord&TranslatedText=Top&debug=1

			Translations translator = new Translations();

			string sText = "";
			bool bGotTranslation = false;

			if (c.bActivateTranslations)
			{
				string sTranslationNumber = (string) userHash["Translation"];
				// A missing, empty or "0" Translation value, including the "0&Translation=0" form,
				// means no translation, and the default text is used.
				if (sTranslationNumber != null && sTranslationNumber.Length > 0 && !sTranslationNumber.Equals("0") && !sTranslationNumber.Equals("0&Translation=0"))
				{
					// A non-null result counts as a translation even if it is empty, so an empty
					// translated string overrides the default text.
					sText = translator.GetTranslatedStringFromTranslationsTable(iTransConstant, sTranslationNumber, userHash, responseBodyArrayList);
					// If we managed to retrieve a sText from the Translation table, then use it (which includes the possibility that there might be a sText but it is empty), otherwise drop through to the Serf default.
					if (sText != null) bGotTranslation = true;
				}
			}
			if (!bGotTranslation)  sText = translator.GetSerfDefaultText(iTransConstant);
			
			// Both translated and default text pass through the hex-code conversion, so callers
			// always get converted text.
			sText = ConvertHtmlHexCodesToChars(sText,false);

			return sText;
		} // GetTranslatedOrDefaultText

		public int LoadGlobalTranslationKeyAndTitleArrays()
		{
			// The phrasebank is the list of TRANS_ constants in c: each one's name without "TRANS_"
			// is the key (the Parameter column of the Translations table, e.g. "LogonButtonWord")
			// and its Serf default text is the title.  The rows are grouped into sections by the
			// first word of the key (Logon, Ticket, Syllabus, Panel, Item, Module ...), in the
			// order in which the words first occur; each section begins with a TRANS_NEW_SECTION
			// row whose title is that word.  Returns the number of rows loaded.

			Translations translator = new Translations();
			System.Reflection.FieldInfo[] fields = typeof(c).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);

			int iHighestConstant = 0;
			int i;
			for (i = 0; i < fields.Length; i++)
			{
				if (fields[i].Name.StartsWith("TRANS_") && fields[i].FieldType == typeof(int))
				{
					int iValue = (int) fields[i].GetValue(null);
					if (iValue > iHighestConstant) iHighestConstant = iValue;
				}
			}

			string[] sKeyOfConstant = new string[iHighestConstant + 1];
			for (i = 0; i < fields.Length; i++)
			{
				if (fields[i].Name.StartsWith("TRANS_") && fields[i].FieldType == typeof(int))
				{
					int iValue = (int) fields[i].GetValue(null);
					if (iValue != c.TRANS_NEW_SECTION && iValue > 0)
					{
						sKeyOfConstant[iValue] = fields[i].Name.Substring(6);
					}
				}
			}

			ArrayList sectionWordArrayList = new ArrayList();
			int iKeyCount = 0;
			for (i = 1; i <= iHighestConstant; i++)
			{
				if (sKeyOfConstant[i] == null) continue;
				iKeyCount++;
				string sWord = GetTranslationSectionWord(sKeyOfConstant[i]);
				if (!sectionWordArrayList.Contains(sWord)) sectionWordArrayList.Add(sWord);
			}

			int iRowCount = sectionWordArrayList.Count + iKeyCount;
			string[] sKeys = new string[iRowCount];
			string[] sTitles = new string[iRowCount];
			int[] iConstants = new int[iRowCount];
			int[] iLoadedRows = new int[iHighestConstant + 1];

			int j = 0;
			for (int s = 0; s < sectionWordArrayList.Count; s++)
			{
				string sSectionWord = (string) sectionWordArrayList[s];
				sKeys[j] = "";
				sTitles[j] = sSectionWord;
				iConstants[j] = c.TRANS_NEW_SECTION;
				j++;
				for (i = 1; i <= iHighestConstant; i++)
				{
					if (sKeyOfConstant[i] == null) continue;
					if (GetTranslationSectionWord(sKeyOfConstant[i]).CompareTo(sSectionWord) != 0) continue;
					sKeys[j] = sKeyOfConstant[i];
					sTitles[j] = translator.GetSerfDefaultText(i);
					iConstants[j] = i;
					iLoadedRows[i] = j;
					j++;
				}
			}

			c.sTransKeys = sKeys;
			c.sTransTitles = sTitles;
			c.iTransConstant = iConstants;
			c.iLoadedRowOfTransConstant = iLoadedRows;
			c.iNumberOfTranslationKeys = iHighestConstant + 1;

			return iRowCount;
		} // LoadGlobalTranslationKeyAndTitleArrays

		private static string GetTranslationSectionWord(string sKey)
		{
			// The first word of a key: "LogonButtonWord" gives "Logon", "CDSetupHeading" gives
			// "CD" (a run of capitals ends before the capital that starts the next word).
			int k = 1;
			if (sKey.Length > 1 && Char.IsUpper(sKey[1]))
			{
				while (k < sKey.Length && Char.IsUpper(sKey[k]) && !(k + 1 < sKey.Length && Char.IsLower(sKey[k + 1]))) k++;
			}
			else
			{
				while (k < sKey.Length && !Char.IsUpper(sKey[k])) k++;
			}
			return sKey.Substring(0, k);
		} // GetTranslationSectionWord

		public string GetSegmentsFromLongStringIntoString(string sStringName, bool bReplaceSerfSpecialCodes, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// An exegesis: This function is called when we need to show the user longer text strings like BroadcastMessage - typically so long that
			// they may exceed MS-SQL's 8000-byte limit on the length of indivual nvarchar data items.  The solution to supporting longer strings is to 
			// name each as BroadcastMessage{SequentialDigits} (see Default.aspx.cs for more on this nomenclature) and store each in a
			// set of nvarchar(4000) data value pairs (field,value) in a new textstrings data row.  The function we're using here looks for all such data
			// pairs by looking for all data values @n where n is the same as in the requested sStringName, and pastes them together
			// into a longer string, and returns it.  Processing of longer strings can take a moment because we need to parse the name, and then execute a 
			// query to the database for the data, that combines all those pieces into a single ArrayList.

			// Another detail to keep straight:  All this is done to avoid MS-SQL's limit on the length of individual nvarchar items, which is 8000 bytes, or 4000 unicode characters.  
			// But we don't actually deliver the string that way to SerfManager or to the browser.  Instead, we convert each 4000-byte nvarchar into an element of a .Net ArrayList.  One important
			// consequence of this is that the ampersand symbol & is a special character both in the HTML world and in the nvarchar world, but it loses its special meaning when SerfManager 
			// converts the string into an ArrayList.  So we do not need to use ConvertAmpersandCharToAmpersandHtmlEscapeCode inside the nvarchars even though we need to use it outside them. 

			ArrayList segmentArrayList = new ArrayList();

			GetSegmentsFromLongStringIntoArrayList(sStringName, segmentArrayList, userHash, responseBodyArrayList);

			// Special codes are replaced in each segment before the segments are joined, so each
			// replacement works within one segment.
			if (bReplaceSerfSpecialCodes) ReplaceSerfSpecialCodesInArrayList(segmentArrayList, userHash, responseBodyArrayList);

			string sRetrieveString = "";
			string sSegment;
			// Segments are joined in list order, which is the Segment order of the query. An empty
			// list yields "".
			for (int i=0;i<segmentArrayList.Count;i++)
			{
				sSegment = (string) segmentArrayList[i];
				sRetrieveString += sSegment;
			}
			return sRetrieveString;
		} // GetSegmentsFromLongStringIntoString
			
		public void GetSegmentsFromLongStringIntoArrayList(string sStringName, ArrayList segmentArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sText = "";
			string sQuery = "";

			string sUserID = "";
			string sCourseID = "";
			string sDatasetID = "";
			string sSyllabusID = "";
			string sEventID = "";
			string sCalendarID = "";
			string sForumID = "";
			string sTopicID = "";
			string sResponseID = "";
			string sDate = "";
			string sItemID = "";
			string sStyleID = "";
			string sTransID = "";
			string sModuleID = "";
			string sSection = "";
			string sPoolID = "";
			string sPosition = "";
			string sAttempt = "";
			string sRetry = "";
			string sRound = "";
			string sDiagnosisID = "";
			string sParameterID = "";
			string sParameterString = "";
			string sVarID = "";
			string sString = "";
			int iPrefix = -1;
			int iSegment = -1;
			int iEvent = -1;
			int iUser = -1;
			int iAttempt = -1;
			int iEnd = -1;
			int iDate = -1;
			int iType = -1;
			int iItem = -1;
			int iTopic = -1;
			int iResponse = -1;
			int iRetry = -1;
			int iRound = -1;
			int iPosition = -1;
			int iModule = -1;
			int iSection = -1;
			int iPool = -1;
			int iParameter = -1;
			int iDataset = -1;
			int iVar = -1;
			int iCourse = -1;
			int iSyllabus = -1;

			SqlDataReader sdr;
			bool bMore;

			if (sStringName.StartsWith("Syllabus"))
			{
				iEvent = sStringName.IndexOf("Event");
				iEnd = sStringName.IndexOf(".txt");
				if (iEvent == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the EventStrings table.";
					segmentArrayList.Add(sString);
					return;
				}
				iPrefix = 8;  // length of "Syllabus"
				iSegment = 5;  //length of "Event"
				int sTableName = c.EVENTSTRINGS;

				// Example: "Syllabus3Event12.txt" gives SyllabusID "3" (between the prefix and
				// "Event") and EventID "12" (between "Event" and ".txt").
				sSyllabusID = ""+sStringName.Substring(iPrefix, iEvent-iPrefix);
				sEventID = ""+sStringName.Substring(iEvent+iSegment, iEnd-(iEvent+iSegment));

				// Rows are joined in Segment order, so "order by Segment" is what puts the pieces
				// of the text back in sequence.
				sQuery = "Select Text from EventStrings where SyllabusID = " + SqlNumberOrNull(sSyllabusID) + " and EventID = " + SqlNumberOrNull(sEventID) + " order by Segment";
			} // prefix "Syllabus"
			else if (sStringName.StartsWith("AnswerSyl"))
			{
				iEvent = sStringName.IndexOf("Event");
				iUser = sStringName.IndexOf("User");
				iAttempt = sStringName.IndexOf("Attempt");
				iEnd = sStringName.IndexOf(".txt");
				if (iEvent == -1 || iUser == -1 || iAttempt == -1 || iEnd == -1) 
				{
					iEvent = sStringName.IndexOf("Event");
					iUser = sStringName.IndexOf("User");
					iAttempt = sStringName.IndexOf(".txt");  // without an Attempt the user ID runs up to ".txt"
					iEnd = -1;
					if (iEvent == -1 || iUser == -1 || iAttempt == -1) 
					{
						sString = "An error occurred parsing " + sStringName + " to retrieve it from the AnswerStrings table.";
						segmentArrayList.Add(sString);
						return;
					}
				}
				iPrefix = 9;  // length of "AnswerSyl"
				iSegment = 5;  //length of "Event"

				int sTableName = c.ANSWERSTRINGS;

				sSyllabusID = ""+sStringName.Substring(iPrefix, iEvent-iPrefix);
				sEventID = ""+sStringName.Substring(iEvent+iSegment, iUser-(iEvent+iSegment));
				// Example: "AnswerSyl3Event12User45Attempt2.txt" gives syllabus 3, event 12, user
				// 45, attempt 2. "AnswerSyl3Event12User45.txt" gives the same user and attempt
				// "1".
				sUserID = ""+sStringName.Substring(iUser+4, iAttempt-(iUser+4));  // 4 is the length of "User"
				// iEnd is -1 only on the short form, where iAttempt holds the ".txt" position and
				// there is no attempt number to read.
				if (iEnd == -1)
				{
					sAttempt = "1";
				}
				else
				{
					sAttempt = ""+sStringName.Substring(iAttempt+7, iEnd-(iAttempt+7));  // 7 is the length of "Attempt"
				}
				sQuery = "Select Text from AnswerStrings where SyllabusID = " + SqlNumberOrNull(sSyllabusID) + " and EventID = " + SqlNumberOrNull(sEventID);
				sQuery += " and UserID = " + SqlNumberOrNull(sUserID) + " and Attempt = " + SqlNumberOrNull(sAttempt) + " order by Segment";
			} // prefix "AnswerSyl"
			else if (sStringName.StartsWith("CommentSyl"))
			{
				iEvent = sStringName.IndexOf("Event");
				iUser = sStringName.IndexOf("User");
				iAttempt = sStringName.IndexOf("Attempt");
				iEnd = sStringName.IndexOf(".txt");
				if (iEvent == -1 || iUser == -1 || iAttempt == -1 || iEnd == -1) 
				{
					iEvent = sStringName.IndexOf("Event");
					iUser = sStringName.IndexOf("User");
					iAttempt = sStringName.IndexOf(".txt");  // without an Attempt the user ID runs up to ".txt"
					iEnd = -1;
					if (iEvent == -1 || iUser == -1 || iAttempt == -1) 
					{
						sString = "An error occurred parsing " + sStringName + " to retrieve it from the CommentStrings table.";
						segmentArrayList.Add(sString);
						return;
					}
				}

				iPrefix = 10;  // length of "CommentSyl"
				iSegment = 5;  //length of "Event"

				int sTableName = c.COMMENTSTRINGS;

				sSyllabusID = ""+sStringName.Substring(iPrefix, iEvent-iPrefix);
				sEventID = ""+sStringName.Substring(iEvent+iSegment, iUser-(iEvent+iSegment));
				sUserID = ""+sStringName.Substring(iUser+4, iAttempt-(iUser+4));  // 4 is the length of "User"
				if (iEnd == -1)
				{
					sAttempt = "1";
				}
				else
				{
					sAttempt = ""+sStringName.Substring(iAttempt+7, iEnd-(iAttempt+7));  // 7 is the length of "Attempt"
				}

				sQuery = "Select Text from CommentStrings where SyllabusID = " + SqlNumberOrNull(sSyllabusID) + " and EventID = " + SqlNumberOrNull(sEventID);
				sQuery += " and UserID = " + SqlNumberOrNull(sUserID) + " and Attempt = " + SqlNumberOrNull(sAttempt) + " order by Segment";
			} // prefix "CommentSyl"
			else if (sStringName.StartsWith("Calendar"))
			{
				// The "UserCalendar" prefix does not start with "Calendar", so these two branches
				// cannot both match one name.
				iDate = sStringName.IndexOf("Date");
				iEnd = sStringName.IndexOf(".txt");
				if (iDate == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the CalendarStrings table.";
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 8;  // length of "Calendar"
				int sTableName = c.CALENDARSTRINGS;

				sCalendarID = ""+sStringName.Substring(iPrefix, iDate-iPrefix);
				// The date text is placed inside a quoted SQL literal, so it goes through
				// SqlEscapeQuotes rather than SqlNumberOrNull.
				sDate = ""+sStringName.Substring(iDate+4, iEnd-(iDate+4));  // 4 is the length of "Date"

				sQuery = "Select Text from CalendarStrings where CalendarID = " + SqlNumberOrNull(sCalendarID) + " and DateTime = '" + SqlEscapeQuotes(sDate) + "' order by Segment";
			} // prefix  "Calendar"
			else if (sStringName.StartsWith("UserCalendar"))
			{
				iDate = sStringName.IndexOf("Date");
				iEnd = sStringName.IndexOf(".txt");
				if (iDate == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the UserCalendarStrings table.";
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 12;  // length of "UserCalendar"
				int sTableName = c.USERCALENDARSTRINGS;

				sUserID = ""+sStringName.Substring(iPrefix, iDate-iPrefix);
				sDate = ""+sStringName.Substring(iDate+4, iEnd-(iDate+4));  // 4 is the length of "Date"

				sQuery = "Select Text from UserCalendarStrings where UserID = " + SqlNumberOrNull(sUserID) + " and DateTime = '" + SqlEscapeQuotes(sDate) + "' order by Segment";
			} // prefix "UserCalendar"
			else if (sStringName.StartsWith("Style"))
			{
				iParameter = sStringName.IndexOf("Parm");
				iEnd = sStringName.IndexOf(".txt");
				if (iParameter == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the StyleStrings table.";
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 5;  // length of "Style"
				int sTableName = c.STYLESTRINGS;

				sStyleID = ""+sStringName.Substring(iPrefix, iParameter-iPrefix);
				// Parameter is a text column, so its value is quoted and escaped. The IDs are
				// passed through SqlNumberOrNull instead.
				sParameterString = ""+sStringName.Substring(iParameter+4, iEnd-(iParameter+4));  // 4 is the length of "Parm"

				sQuery = "Select Text from StyleStrings where StyleID = " + SqlNumberOrNull(sStyleID) + " and Parameter = '" + SqlEscapeQuotes(sParameterString) + "' order by Segment";
			} // prefix "Style"
			else if (sStringName.StartsWith("Trans"))
			{
				iParameter = sStringName.IndexOf("Parm");
				iEnd = sStringName.IndexOf(".txt");
				if (iParameter == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the TransStrings table.";
					segmentArrayList.Add(sString);
					return;
				}
				iPrefix = 5;  // length of "Trans"
				int sTableName = c.TRANSSTRINGS;

				sTransID = ""+sStringName.Substring(iPrefix, iParameter-iPrefix);
				sParameterString = ""+sStringName.Substring(iParameter+4, iEnd-(iParameter+4));  // 4 is the length of "Parm"

				sQuery = "Select Text from TransStrings where TransID = " + SqlNumberOrNull(sTransID) + " and Parameter = '" + SqlEscapeQuotes(sParameterString) + "' order by Segment";
			} // prefix "Trans"
			else if (sStringName.StartsWith("Diagnosis"))
			{
				iType = sStringName.IndexOf("Type");
				iEnd = sStringName.IndexOf(".txt");
				if (iType == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the DiagnosticStrings table.";
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 9;  // length of "Diagnosis"
				int sTableName = c.DIAGNOSTICSTRINGS;

				sDiagnosisID = ""+sStringName.Substring(iPrefix, iType-iPrefix);
				sParameterString = ""+sStringName.Substring(iType+4, iEnd-(iType+4));  // 4 is the length of "Type"

				sQuery = "Select Text from DiagnosticStrings where DiagnosisID = " + SqlNumberOrNull(sDiagnosisID) + " and StringType = " + SqlNumberOrNull(sParameterString) + " order by Segment";
			} // prefix "Diagnosis"
			else if (sStringName.StartsWith("Forum"))
			{
				iTopic = sStringName.IndexOf("Topic");
				iResponse = sStringName.IndexOf("Response");
				iEnd = sStringName.IndexOf(".txt");
				if (iTopic == -1 || iResponse == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the ForumStrings table.";
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 5;  // length of "Forum"
				int sTableName = c.FORUMSTRINGS;

				sForumID = ""+sStringName.Substring(iPrefix, iTopic-iPrefix);
				sTopicID = ""+sStringName.Substring(iTopic+5, iResponse-(iTopic+5));  // 5 is the length of "Topic"
				sResponseID = ""+sStringName.Substring(iResponse+8, iEnd-(iResponse+8));  // 8 is the length of "Response"
				sQuery = "Select Text from ForumStrings where ForumID = " + SqlNumberOrNull(sForumID);
				sQuery += " and TopicID = " + SqlNumberOrNull(sTopicID) + " and ResponseID = " + SqlNumberOrNull(sResponseID) + " order by Segment";
			} // prefix "Forum"
			else if (sStringName.StartsWith("TestItem"))
			{
				iPosition = sStringName.IndexOf("Position");
				iType = sStringName.IndexOf("Type");
				iEnd = sStringName.IndexOf(".txt");
				if (iPosition == -1 || iType == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the ItemStrings table.";
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 8;  // length of "TestItem"
				int sTableName = c.ITEMSTRINGS;

				sItemID = ""+sStringName.Substring(iPrefix, iPosition-iPrefix);
				sPosition = ""+sStringName.Substring(iPosition+8, iType-(iPosition+8));  // 8 is the length of "Position"
				sParameterString = ""+sStringName.Substring(iType+4, iEnd-(iType+4));  // 4 is the length of "Type"
			
				sQuery = "Select Text from ItemStrings where ItemID = " + SqlNumberOrNull(sItemID);
				sQuery += " and Position = " + SqlNumberOrNull(sPosition) + " and StringType = " + SqlNumberOrNull(sParameterString) +  " order by Segment";
			} // prefix "TestItem"
			else if (sStringName.StartsWith("Exam"))
			{
				iSection = sStringName.IndexOf("Section");
				iType = sStringName.IndexOf("Type");
				iEnd = sStringName.IndexOf(".txt");
				if (iSection == -1 || iType == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the ModuleStrings table.";
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 4;  // length of "Exam"
				int sTableName = c.MODULESTRINGS;

				sModuleID = ""+sStringName.Substring(iPrefix, iSection-iPrefix);
				sSection = ""+sStringName.Substring(iSection+7, iType-(iSection+7));  // 7 is the length of "Section"
				sParameterString = ""+sStringName.Substring(iType+4, iEnd-(iType+4));  // 4 is the length of "Type"
			
				sQuery = "Select Text from ModuleStrings where ModuleID = " + SqlNumberOrNull(sModuleID);
				sQuery += " and Section = " + SqlNumberOrNull(sSection) + " and StringType = " + SqlNumberOrNull(sParameterString) +  " order by Segment";

			} // prefix "Exam"
			else if (sStringName.StartsWith("Backpack"))
			{
				iDataset = sStringName.IndexOf("DatasetID");
				iVar = sStringName.IndexOf("VarID");
				iEnd = sStringName.IndexOf(".txt");
				if (iDataset == -1 || iVar == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the BackpackStrings table.";
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 8;  // length of "Backpack"
				int sTableName = c.BACKPACKSTRINGS;

				sUserID = ""+sStringName.Substring(iPrefix, iDataset-iPrefix);
				sDatasetID = ""+sStringName.Substring(iDataset+9, iVar-(iDataset+9));  // 9 is the length of "DatasetID"
				sVarID = ""+sStringName.Substring(iVar+5, iEnd-(iVar+5));  // 5 is the length of "VarID"
			
				sQuery = "Select Text from BackpackStrings where UserID = " + SqlNumberOrNull(sUserID);
				sQuery += " and DatasetID = " + SqlNumberOrNull(sDatasetID) + " and VarID = " + SqlNumberOrNull(sVarID) +  " order by Segment";
			} // prefix "Backpack"
			else if (sStringName.StartsWith("ItemResult"))
			{
				// Each index marks the "." that ends the named field; the EventID runs up to "Type".
				iItem = sStringName.IndexOf(".");
				iParameter = sStringName.IndexOf(".", iItem+1);
				iUser = sStringName.IndexOf(".", iParameter+1);
				iModule = sStringName.IndexOf(".", iUser+1);
				iSection = sStringName.IndexOf(".", iModule+1);
				iPool = sStringName.IndexOf(".", iSection+1);
				iPosition = sStringName.IndexOf(".", iPool+1);
				iRetry = sStringName.IndexOf(".", iPosition+1);
				iRound = sStringName.IndexOf(".", iRetry+1);
				iCourse = sStringName.IndexOf(".", iRound+1);
				iSyllabus = sStringName.IndexOf(".", iCourse+1);
				// "Type" is searched for only after the last dot, so a "Type" text earlier in the
				// name is not picked up.
				iType = sStringName.IndexOf("Type", iSyllabus+1);
				iEnd = sStringName.IndexOf(".txt", iType+ 4);

				if (iItem == -1 || iParameter == -1 || iUser == -1 || iModule == -1 || iSection == -1
					|| iPool == -1 || iPosition == -1 || iRetry == -1 || iRound == -1
					|| iCourse == -1 || iSyllabus == -1 || iType == -1 || iEnd == -1) 
				{
					sString = "An error occurred parsing " + sStringName + " to retrieve it from the ItemResultStrings table.";
					// The parse error text is added as the only segment, so callers display it in
					// place of the requested text instead of failing.
					segmentArrayList.Add(sString);
					return;
				}

				iPrefix = 10;  // length of "ItemResult"
				int sTableName = c.ITEMRESULTSTRINGS;

				sItemID = ""+sStringName.Substring(iPrefix, iItem-iPrefix);
				sParameterID = ""+sStringName.Substring(iItem+1, iParameter-(iItem+1));
				sUserID = ""+sStringName.Substring(iParameter+1, iUser-(iParameter+1));
				sModuleID = ""+sStringName.Substring(iUser+1, iModule-(iUser+1));
				sSection = ""+sStringName.Substring(iModule+1, iSection-(iModule+1));
				sPoolID = ""+sStringName.Substring(iSection+1, iPool-(iSection+1));
				sPosition = ""+sStringName.Substring(iPool+1, iPosition-(iPool+1));
				sRetry = ""+sStringName.Substring(iPosition+1, iRetry-(iPosition+1));
				sRound = ""+sStringName.Substring(iRetry+1, iRound-(iRetry+1));
				sCourseID = ""+sStringName.Substring(iRound+1, iCourse-(iRound+1));
				sSyllabusID = ""+sStringName.Substring(iCourse+1, iSyllabus-(iCourse+1));
				// Example: "ItemResult5.1.7.2.1.3.4.0.1.9.8.12Type3.txt" gives ItemID 5,
				// ParameterID 1, UserID 7, ModuleID 2, Section 1, PoolID 3, Position 4, Retry 0,
				// Round 1, CourseID 9, SyllabusID 8, EventID 12 and StringType 3.
				sEventID = ""+sStringName.Substring(iSyllabus+1, iType-(iSyllabus+1));
				sParameterString = ""+sStringName.Substring(iType+4, iEnd-(iType+4));  // 4 is the length of "Type"

				sQuery = "Select Text from ItemResultStrings where ItemID = " + SqlNumberOrNull(sItemID);
				sQuery += " and ParameterID = " + SqlNumberOrNull(sParameterID) + " and UserID = " + SqlNumberOrNull(sUserID) + " and ModuleID = " + SqlNumberOrNull(sModuleID) + " and Section = " + SqlNumberOrNull(sSection);
				sQuery += " and PoolID = " + SqlNumberOrNull(sPoolID) + " and Position = " + SqlNumberOrNull(sPosition) + " and Retry = " + SqlNumberOrNull(sRetry) + " and Round = " + SqlNumberOrNull(sRound);
				sQuery += " and CourseID = " + SqlNumberOrNull(sCourseID) + " and SyllabusID = " + SqlNumberOrNull(sSyllabusID) + " and EventID = " + SqlNumberOrNull(sEventID);
				sQuery += " and StringType = " + SqlNumberOrNull(sParameterString) + " order by Segment";
			} // prefix "ItemResult"


			sdr = SubmitSqlExecuteReader(sQuery, true, userHash);

			if (sdr != null)
			{
				// With no matching rows nothing is added, and the joined string is then empty.
				if (sdr.Read())
				{
					bMore = true;
					do
					{
						// Each Text value is one stored segment. Segments are appended in the
						// query's Segment order.
						sText = (string)sdr["Text"];
						segmentArrayList.Add(sText);
						bMore = sdr.Read();
					} while (bMore);
				}
				sdr.Close();
			} // if sdr is not null
			else
			{
				// Somehow we got a null sdr object, and the SQL query execution routine returned null to it instead of throwing an exeption.  That's weird.  
				// AppendToSerfMonitorTable the SQL statement that caused the null.
				string sWarningString = "An error occured processing the following query, which returned a null data reader: " + sQuery;
				AppendToSerfMonitorTable(sWarningString);
			} // if sdr is not null ... else block
		} // GetSegmentsFromLongStringIntoArrayList

		private static string SqlNumberOrNull(string sValue)
		{
			// Only a plain integer may be placed unquoted in a query; anything else matches nothing.
			if (sValue == null || sValue.Length == 0) return "NULL";
			for (int i = 0; i < sValue.Length; i++)
			{
				char ch = sValue[i];
				// A leading '-' is allowed only when at least one digit follows: "-7" passes,
				// while "-" alone or "7-" becomes NULL. A comparison with NULL matches no row.
				if ((ch < '0' || ch > '9') && !(i == 0 && ch == '-' && sValue.Length > 1)) return "NULL";
			}
			return sValue;
		} // SqlNumberOrNull

		private static string SqlEscapeQuotes(string sValue)
		{
			if (sValue == null) return "";
			// A single quote is doubled so it stays inside the SQL string literal: O'Brien becomes
			// O''Brien.
			return sValue.Replace("'", "''");
		} // SqlEscapeQuotes
	} // Utility class
}  // Serf namespace
