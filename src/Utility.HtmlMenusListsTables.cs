/*
 * Builds HTML fragments for a response by appending strings to a caller-supplied ArrayList, one
 * element per fragment, most of them ending in a carriage return. Many methods come in
 * Begin/Append/Conclude groups for select menus, lists and tables, and the caller must call them
 * in order so the tags nest; nothing here checks that. Style values such as heading fonts, colors
 * and divider images come from the per-user Hashtable, while directories and the host address come
 * from the shared c object. The larger helpers read text files from the Serf text directory,
 * rewrap words to a width, and render SqlDataReader or DataTable contents as tables with masked
 * password columns, formatted date columns and repeated header rows. Errors from file reads and
 * the broadcast-message lookup are logged through AppendToSerfMonitorTable rather than thrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace Serf
{
    public partial class Utility
    {

        /// <summary>
        /// Writes a one-cell table holding a bold, centered label in the reversed heading colors.
        /// The opening font tags go into one list element and the label with its closing tags into
        /// a second, between the table's begin and end elements.
        /// </summary>
        public void AppendHtmlReversedLabel(string sLabel, bool bCenter, int iSizer, Hashtable userHash, ArrayList responseBodyArrayList)
        {

            // All style values are read as strings and are null when a key is missing; the tests
            // below treat null and empty alike.
            string sFont = (string)userHash["HeadingFont"];
            string sFontColor = (string)userHash["HeadingColor"];
            string sFontBgdColor = (string)userHash["HeadingBG"];
            string sReversedHeadingColor = (string)userHash["ReversedHeadingColor"];
            string sReversedHeadingBg = (string)userHash["ReversedHeadingBG"];

            // Turns the relative size into the font size attribute text: 2 gives "+2", -1 gives
            // "-1", and 0 leaves it empty so no size tag is written at all.
            string iSize = "";
            if (iSizer > 0)
            {
                iSize = "+" + iSizer;
            }
            else if (iSizer < 0)
            {
                iSize = "" + iSizer;
            }

            // When reversed heading values are configured they replace the normal ones, each check
            // copying the other reversed key: a set ReversedHeadingColor puts ReversedHeadingBG
            // into sFontColor, and a set ReversedHeadingBG puts ReversedHeadingColor into
            // sFontBgdColor.
            if ((sReversedHeadingColor != null) && (sReversedHeadingColor.CompareTo("") != 0))
            {
                sFontColor = sReversedHeadingBg;
            }
            if ((sReversedHeadingBg != null) && (sReversedHeadingBg.CompareTo("") != 0))
            {
                sFontBgdColor = sReversedHeadingColor;
            }

            // The table background is built from sFontColor, and only when sFontBgdColor is
            // non-empty; with HeadingColor "FFFFFF", HeadingBG "000080" and no reversed keys, the
            // table gets background "#FFFFFF".
            string sColor = "";
            if ((sFontBgdColor != null) && (sFontBgdColor.CompareTo("") != 0))
            {
                sColor = "#" + sFontColor;
            }

            BeginHtmlSizedTable(bCenter, 0, 0, 2, 0, "\"100%\"", sColor, responseBodyArrayList);

            string sTemp = "<tr>" + "<td align=\"center\">";
            if ((sFont != null) && (sFont.CompareTo("") != 0))
            {
                sTemp = sTemp + "<font face=\"" + sFont + "\">";
            }

            if ((sFontColor != null) && (sFontColor.CompareTo("") != 0))
            {
                // The color tag uses sFontBgdColor but is gated on sFontColor being non-empty, so
                // in the example above the label text is colored 000080; no '#' is added here,
                // unlike the background.
                sTemp = sTemp + "<font color=\"" + sFontBgdColor + "\">";
            }

            if (iSize.CompareTo("") != 0)
            {
                sTemp = sTemp + "<font size=" + iSize + ">";
            }

            sTemp += "<b>";
            responseBodyArrayList.Add(sTemp);

            sTemp = sLabel + "</b>";
            // Closing font tags are written in the reverse order of the opening ones (size, color,
            // face) and under the same conditions, so the nesting stays balanced.
            if (iSize.CompareTo("") != 0)
            {
                sTemp = sTemp + "</font>";
            }
            if ((sFontColor != null) && (sFontColor.CompareTo("") != 0))
            {
                sTemp = sTemp + "</font>";
            }
            if ((sFont != null) && (sFont.CompareTo("") != 0))
            {
                sTemp = sTemp + "</font>";
            }
            sTemp = sTemp + "</td></tr>\r";
            responseBodyArrayList.Add(sTemp);
            // The same bCenter goes to ConcludeHtmlTable, which appends </center> after the table
            // when it is true.
            ConcludeHtmlTable(responseBodyArrayList, bCenter);
        }

        /// <summary>
        /// Shows the broadcast title and message set for the user's active style, if any; both come
        /// from the Styles rows whose Parameter is BroadcastTitle or BroadcastMessage for that
        /// StyleID.
        /// </summary>
        public void DisplayCourseBroadcastMessage(Hashtable userHash, ArrayList responseBodyArrayList)
        {

            try
            {

                string sTitle = "";
                string sMessage = "";
                int iActiveSyllabusStyle = 0;
                // Unboxing needs userHash["Style"] to hold an int; a missing entry or another type
                // throws, and the catch below logs it so the page simply gets no broadcast.
                int iActiveSyllabusStyleX = (int)userHash["Style"];
                if (iActiveSyllabusStyleX != 0)
                {
                    iActiveSyllabusStyle = iActiveSyllabusStyleX;
                }

                // Style 0 means no active style, so no queries run and sMessage stays empty.
                if (iActiveSyllabusStyle != 0)
                {

                    string sQuery = "Select Value from Styles where StyleID = " + iActiveSyllabusStyle + " and Parameter = 'BroadcastTitle'";
                    Object oTemp = SubmitSqlExecuteScalar(sQuery, userHash);
                    // A missing row gives null from the scalar call and keeps the empty default;
                    // values are trimmed, so a message of only spaces counts as empty.
                    if (oTemp != null)
                    {
                        sTitle = (string)oTemp;
                        sTitle = sTitle.Trim();
                    }
                    sQuery = "Select Value from Styles where StyleID = " + iActiveSyllabusStyle + " and Parameter = 'BroadcastMessage'";
                    oTemp = SubmitSqlExecuteScalar(sQuery, userHash);
                    if (oTemp != null)
                    {
                        sMessage = (string)oTemp;
                        sMessage = sMessage.Trim();
                    }

                }

                // Only the message decides whether anything is shown; an empty title with a
                // non-empty message is still displayed, followed by an 8-unit transparent spacer.
                if (sMessage.CompareTo("") != 0)
                {
                    DisplayHtmlBroadcastMessage(sTitle, sMessage, userHash, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
                }

            }
            catch (Exception e)
            {
                // Any failure in the lookups or rendering is logged to the monitor table and
                // swallowed, so the caller's page continues.
                string sError = "Could not display course broadcast message; error = " + e.ToString();
                AppendToSerfMonitorTable(sError);
            }


            return;
        }

        /// <summary>
        /// Writes text inside a font tag of the given size and optional color, centered if asked.
        /// Short text goes out as one list element; longer text is broken into chunks at spaces,
        /// each its own element.
        /// </summary>
        public void AppendHtmlSizedColoredText(int iSize, string sColor, Hashtable userHash, string sText, bool bCenter, ArrayList responseBodyArrayList)
        {

            String sTemp = "<font size=" + iSize;

            if ((sColor != null) && (sColor.CompareTo("") != 0))
            {

                // A '#' is prefixed when missing, so "FF0000" and "#FF0000" produce the same
                // attribute.
                if (!sColor.StartsWith("#"))
                {
                    sColor = "#" + sColor;
                }

                sTemp = sTemp + " color=\"" + sColor + "\"";

            }

            sTemp += ">";
            if (bCenter)
            {
                sTemp += "<center>";
            }

            // The 230 limit counts the opening tags plus the text, not the closing tags. Example:
            // "<font size=2>" is 13 characters, so text of up to 216 characters stays in one
            // element.
            if ((sText.Length + sTemp.Length) < 230)
            {

                sTemp += sText;

                if (bCenter)
                {
                    sTemp += "</center>";
                }

                sTemp += "</font>";
				sTemp += "\r";
                responseBodyArrayList.Add(sTemp);

            }
            else
            {

                // In the long case the opening tags become their own element, followed by the text
                // chunks and then the closing tags as a last element.
                if (sTemp.CompareTo("") != 0)
                {
                    sTemp += "\r";
                    responseBodyArrayList.Add(sTemp);
                }

                bool bAllWordsLeft = false;
                int iStartSubstr = 0;
                int iEndSubstr = 0;
                while (!bAllWordsLeft)
                {

                    // Each chunk runs from iStartSubstr to the first space found at least 72
                    // characters past it; when 72 or fewer characters remain, or no space follows,
                    // the rest is written as the last chunk.
                    iEndSubstr = (iStartSubstr + 72 < sText.Length) ? sText.IndexOf(' ', iStartSubstr + 72) : -1;
                    if (iEndSubstr == -1)
                    {

                        if (iStartSubstr < sText.Length)
                        {
                            sTemp = sText.Substring(iStartSubstr) + "\r";
                            responseBodyArrayList.Add(sTemp);
                        }

                        //all words on the line have been displayed already
                        bAllWordsLeft = true;

                    }
                    else
                    {

                        // Text beginning with <pre> in any case is added whole as one element, so
                        // preformatted text never gets line breaks inserted; this is met on the
                        // first pass, before any chunk is written.
                        if (sText.ToLower().StartsWith("<pre>"))
                        {
                            responseBodyArrayList.Add(sText);
                            bAllWordsLeft = true;
                        }
                        else
                        {

                            // The space is kept at the end of its chunk. Example: with a space at
                            // index 75, the first chunk is characters 0 to 75 (76 characters), and
                            // the next search starts at 76 and looks from index 148.
                            iEndSubstr++;
                            sTemp = sText.Substring(iStartSubstr, iEndSubstr - iStartSubstr) + "\r";
                            responseBodyArrayList.Add(sTemp);
                            iStartSubstr = iEndSubstr;
                        }

                    }

                }
                // Closing tags mirror the opening ones: </center> first when centered, then
                // </font>.
                sTemp = "";
                if (bCenter)
                {
                    sTemp += "</center>";
                }
                sTemp += "</font>\r";
                responseBodyArrayList.Add(sTemp);

            }

            return;
        }

        /// <summary>
        /// Opens a select list; iMultiple is written as the literal value of the multiple
        /// attribute, and the list must be closed with ConcludeHtmlSelectMenu after its options.
        /// </summary>
        public void BeginHtmlSelectMenu(string sName, int iSize, int iMultiple, ArrayList ArrayList)
        {
            String sTemp = "";
            sTemp = "<select name=\"" + sName + "\" size=" + iSize + " multiple=" + iMultiple + ">\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// Options added this way carry no value attribute, and the text is written as given,
        /// without the stripping done in AppendHtmlDropdownMenu.
        /// </summary>
        public void AppendHtmlSelectMenu(string sText, ArrayList ArrayList)
        {
            String sTemp = "";
            sTemp = "<option> " + sText + "\r";
            ArrayList.Add(sTemp);
        }

        public void ConcludeHtmlSelectMenu(ArrayList ArrayList)
        {
            String sTemp = "</select>\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// Opens a select list with no multiple attribute; fill it with AppendHtmlDropdownMenu and
        /// close it with ConcludeHtmlDropdownMenu.
        /// </summary>
        public void BeginHtmlDropdownMenu(string sName, int iSize, ArrayList ArrayList)
        {
            String sTemp = "";
            sTemp = "<select name=\"" + sName + "\" size=" + iSize + ">\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// The bare multiple attribute lets several options be selected; iSize sets how many rows
        /// are visible.
        /// </summary>
        public void BeginHtmlMultipleDropdownMenu(string sName, int iSize, ArrayList ArrayList)
        {
            String sTemp = "";
            sTemp = "<select multiple name=\"" + sName + "\" size=" + iSize + ">\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// Adds one option; the visible text is passed through StripHtml and then
        /// RemoveScriptFromString, while sValue is written unchanged inside single quotes.
        /// </summary>
        public void AppendHtmlDropdownMenu(string sValue, string sText, bool bSelected, ArrayList responseBodyArrayList)
        {

            String sTemp = "";

            string sProcessedText = sText;
            sProcessedText = StripHtml(sProcessedText);
            sProcessedText = RemoveScriptFromString(sProcessedText);

            sTemp = "<option value='" + sValue + "'";
            if (bSelected)
            {
                sTemp = sTemp + " selected";
            }
            sTemp = sTemp + "> " + sProcessedText + "\r";
            responseBodyArrayList.Add(sTemp);
        }

        public void ConcludeHtmlDropdownMenu(ArrayList ArrayList)
        {
            String sTemp = "</select>\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// The list helpers only emit opening and closing tags; items come from AppendHtmlListItem
        /// between them, and each Begin must be matched by the Conclude of the same kind.
        /// </summary>
        public void BeginHtmlUnorderedList(ArrayList ArrayList)
        {
            String sTemp = "<ul>\r";
            ArrayList.Add(sTemp);
        }

        public void ConcludeHtmlUnorderedList(ArrayList ArrayList)
        {
            String sTemp = "</ul>\r";
            ArrayList.Add(sTemp);
        }

        public void BeginHtmlOrderedList(ArrayList ArrayList)
        {
            String sTemp = "<ol>\r";
            ArrayList.Add(sTemp);
        }

        public void ConcludeHtmlOrderedList(ArrayList ArrayList)
        {
            String sTemp = "</ol>\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// sType is written without quotes and sText becomes the value attribute; no name attribute
        /// is written.
        /// </summary>
        public void AppendHtmlOptionButton(string sType, string sText, ArrayList ArrayList)
        {
            String sTemp = "";
            sTemp = "<input type=" + sType + " value=\"" + sText + "\">\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// bDisabled adds the disabled attribute before type; the other values are written as
        /// given.
        /// </summary>
        public void AppendHtmlNamedButton(string sType, string sName, string sValue, bool bDisabled, ArrayList ArrayList)
        {
            String sTemp = "";
            sTemp = "<input";

            if (bDisabled)
            {
                sTemp += " disabled";
            }

            sTemp += " type=" + sType + " name=\"" + sName + "\" value=\"" + sValue + "\">\r";

            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// bChecked adds checked; sText follows the input tag as its visible label.
        /// </summary>
        public void AppendHtmlRadioButton(string sName, string sValue, bool bChecked, string sText, ArrayList ArrayList)
        {
            String sTemp = "";
            sTemp = "<input type=\"radio\" name=\"" + sName + "\" value=\"" + sValue + "\"";
            if (bChecked)
            {
                sTemp = sTemp + " checked ";
            }
            sTemp = sTemp + ">" + sText + "\r";
            ArrayList.Add(sTemp);
        }


        /// <summary>
        /// Reads a whole file from the Serf text directory one character at a time and returns it;
        /// on a missing file or a read error the error is logged and whatever was read, possibly
        /// nothing, is returned.
        /// </summary>
        public string GetSerfTextFileIntoString(string sFilename)
        {

            StreamReader srBuffer = null;
            string sTemp = "";
            string sDir = c.sSerfTextDirectory;
            // Path.GetFileName drops any directory part of sFilename, so only the bare file name
            // is joined to sSerfTextDirectory; the join is plain concatenation, so the directory
            // value must end with a separator.
            string sFilenameX = sDir + Path.GetFileName(sFilename);
            bool bDone = false;
            try
            {
                srBuffer = new StreamReader(sFilenameX);
            }
            catch (FileNotFoundException fnfe)
            {
                string sError = fnfe.ToString();
                AppendToSerfMonitorTable(sError);
                // A missing file leaves srBuffer null and skips the read loop, so the result is
                // "".
                bDone = true;
            }

            int iData = 0;
            while (!bDone)
            {
                try
                {
                    iData = srBuffer.Read();
                }
                catch (IOException ioe)
                {
                    // A read error is treated like end of stream: it is logged and the loop stops
                    // with the text read so far.
                    iData = -1;
                    string sError = ioe.ToString();
                    AppendToSerfMonitorTable(sError);
                }

                if (iData == -1)
                {
                    //-1 indicates the end of the stream
                    bDone = true;
                }
                else
                {
                    sTemp = sTemp + (char)iData;
                }
            }

            // Close runs only when the reader was opened.
            if (srBuffer != null)
            {
                try
                {
                    srBuffer.Close();
                }
                catch (IOException ioe)
                {
                    string sError = ioe.ToString();
                    AppendToSerfMonitorTable(sError);
                }
            }

            return sTemp;
        }


        /// <summary>
        /// Writes a textarea filled with the file's words, rewrapped to fit iNumColumns. The file
        /// is split into words on spaces, carriage returns and line feeds, so its own line breaks
        /// and runs of blanks are not kept.
        /// </summary>
        public void AppendHtmlFileToTextArea(string sName, int iNumRows, int iNumColumns, string sFilename, bool bReplaceSpecial, Hashtable userHash, ArrayList ArrayList)
        {

            //format file so all text is one word if possible

            ArrayList oWords = new ArrayList();

            //---read the file and put the individual words into an array----//
            StreamReader srBuffer = null;
            string sTemp;
            // The opening tag is added as its own element before the file is read, so a missing
            // file still yields an empty textarea, and bReplaceSpecial never touches this tag.
            sTemp = "<textarea name=\"" + sName + "\" rows=" + iNumRows + " cols=" + iNumColumns + ">";
            ArrayList.Add(sTemp);
            sTemp = "";
            string sDir = c.sSerfTextDirectory;
            // Unlike GetSerfTextFileIntoString, sFilename is appended to the directory as given,
            // including any directory parts.
            string sFilenameX = sDir + sFilename;
            bool bDone = false;
            try
            {
                srBuffer = new StreamReader(sFilenameX);
            }
            catch (FileNotFoundException fnfe)
            {
                bDone = true;
                string sError = fnfe.ToString();
                AppendToSerfMonitorTable(sError);
            }

            int iData = 0;
            bool bPrevWasSpace = false;
            string sCurrWord = "";
            while (!bDone)
            {
                try
                {
                    iData = srBuffer.Read();
                }
                catch (IOException ioe)
                {
                    iData = -1;
                    string sError = ioe.ToString();
                    AppendToSerfMonitorTable(sError);
                }

                if (iData == -1)
                {
                    //-1 indicates the end of the stream
                    bDone = true;
                }
                else
                {

                    // CR or LF right after a delimiter is skipped outright; repeated spaces still
                    // reach the delimiter branch but add nothing, because the current word is
                    // empty.
                    if (bPrevWasSpace)
                    {
                        //-if previous was a space then throw away any carriage returns-//
                        if ((iData == 0x0D) || (iData == 0x0A))
                        {
                            continue;
                        }
                    }

                    if ((iData == 0x20) || (iData == 0x0D) || (iData == 0x0A))
                    {

                        //-if the current character is a space or a carriage
                        //return or line feed, then this a delimiter for the
                        //current word, so put the current word into the array-//
                        if (sCurrWord.Length > 0)
                        {

                            oWords.Add(sCurrWord);

                        }

                        sCurrWord = "";
                        bPrevWasSpace = true;

                    }
                    else
                    {

                        //-otherwise, tack the current character onto the end of
                        //the current word-//
                        sCurrWord += (char)iData;
                        bPrevWasSpace = false;

                    }

                }

            }

            //-put word that is left into the array-//
            if (sCurrWord.Length > 0)
            {
                oWords.Add(sCurrWord);
            }

            if (srBuffer != null)
            {
                try
                {
                    srBuffer.Close();
                }
                catch (IOException ioe)
                {
                    string sError = ioe.ToString();
                    AppendToSerfMonitorTable(sError);
                }
            }


            //---run through the words in the array and write them into sTemp---//
            int iCurrLength = 0;

            if (oWords.Count > 0)
            {

                for (int iWord = 0; iWord < oWords.Count; iWord++)
                {

                    sCurrWord = (string)oWords[iWord];

                    // A word fits if the line length plus the word is at most iNumColumns - 1; the
                    // separating space is counted after the test, so a line can reach iNumColumns
                    // characters. Example: with 20 columns, length 14 and a five-letter word give
                    // 19, which fits, and the line ends at 20.
                    if ((iCurrLength + sCurrWord.Length) <= (iNumColumns - 1))
                    {

                        if (iWord > 0)
                        {
                            sTemp += " "; iCurrLength++;
                        }
                        sTemp += sCurrWord;
                        iCurrLength += sCurrWord.Length;

                    }
                    else
                    {

                        // A word that does not fit starts a new line after " \r\n"; a word longer
                        // than the limit still goes on a line of its own, and if it is the first
                        // word the content begins with that line break.
                        sTemp += " \r\n";
                        sTemp += sCurrWord;
                        iCurrLength = sCurrWord.Length;

                    }

                }

            }

            sTemp += "</textarea>\r";

            // With bReplaceSpecial the contents and closing tag go through
            // ReplaceSerfSpecialCodesInText as one string, which also receives the output list.
            if (bReplaceSpecial)
            {
                ArrayList.Add(ReplaceSerfSpecialCodesInText(sTemp, userHash, ArrayList));
            }
            else
            {
                ArrayList.Add(sTemp);
            }

        }

        /// <summary>
        /// Writes a string as plain-text lines for export, with sLabel at the start of the first
        /// line and an indent of the label's width on later lines; each line is passed through
        /// ConvertHtmlHexCodesToChars before it is added.
        /// </summary>
        public void AppendHtmlStringForExport(string sString, string sLabel, ArrayList ArrayList, Hashtable userHash)
        {

            ArrayList oWords = new ArrayList();

            //---split the string and put the individual words into an array----//
            String sTemp = "";
            int iData = 0;
            bool bPrevWasSpace = false;
            int iPosn = 0;
            bool bDone = false;
            string sCurrWord = "";
            while (!bDone)
            {

                if (iPosn == sString.Length)
                {
                    bDone = true;
                }
                else
                {

                    iData = sString[iPosn];

                    // Line breaks are kept as the markers ~~CR~~ and ~~LF~~. A CR or LF right
                    // after a delimiter is added to the next word without ending it, so "a \r\nb"
                    // gives the words "a " and "~~CR~~~~LF~~b".
                    if (bPrevWasSpace && ((iData == 0x0D) || (iData == 0x0A)))
                    {
                        //-if previous was a space then mark any carriage returns
                        //or line feeds in the current word-//
                        if (iData == 0x0D)
                        {
                            sCurrWord += "~~CR~~";
                        }
                        else if (iData == 0x0A)
                        {
                            sCurrWord += "~~LF~~";
                        }
                    }
                    else if ((iData == 0x20) || (iData == 0x0D) || (iData == 0x0A))
                    {

                        // A delimiter that ends a word is attached to that word, a space as " "
                        // and a break as its marker, so words already carry their separators and
                        // are later joined with nothing between them.
                        if (iData == 0x0D)
                        {
                            sCurrWord += "~~CR~~";
                        }
                        else if (iData == 0x0A)
                        {
                            sCurrWord += "~~LF~~";
                        }
                        else if (iData == 0x20)
                        {
                            sCurrWord += " ";
                        }

                        //-if the current character is a space or a carriage
                        //return or line feed, then this a delimiter for the
                        //current word, so put the current word into the array-//
                        if (sCurrWord.Length > 0)
                        {

                            oWords.Add(sCurrWord);

                        }

                        sCurrWord = "";
                        bPrevWasSpace = true;

                    }
                    else
                    {

                        //-otherwise, tack the current character onto the end of
                        //the current word-//
                        sCurrWord += (char)iData;
                        bPrevWasSpace = false;

                    }
                    iPosn++;

                }

            }

            //-put word that is left into the array-//
            if (sCurrWord.Length > 0)
            {
                oWords.Add(sCurrWord);
            }


            //---run through the words in the array and write them into sTemp---//
            sTemp = sLabel;
            // The label counts toward the first line's 100-character limit.
            int iCurrLength = sTemp.Length;

            if (oWords.Count > 0)
            {

                for (int iWord = 0; iWord < oWords.Count; iWord++)
                {

                    sCurrWord = (string)oWords[iWord];

                    // Words are added while the running length stays at or below 100. Example: a
                    // label "Name: " of 6 characters plus words totalling 94 fills the line, and
                    // the next word starts a new line.
                    if ((iCurrLength + sCurrWord.Length) <= 100)
                    {

                        sTemp += sCurrWord;
                        iCurrLength += sCurrWord.Length;

                    }
                    else
                    {

                        sTemp += "\r";
                        ArrayList.Add(ConvertHtmlHexCodesToChars(sTemp, false));
                        sTemp = "";

                        // Continuation lines start with one space per label character, but
                        // iCurrLength restarts at the word length without that indent, so such
                        // lines can run past 100 by the label width.
                        for (int i = 0; i < sLabel.Length; i++)
                        {
                            sTemp += " ";
                        }

                        sTemp += sCurrWord;
                        iCurrLength = sCurrWord.Length;

                    }

                }

            }

            // The last partial line is always added; when there are no words it holds just the
            // label.
            sTemp += "\r";
            ArrayList.Add(ConvertHtmlHexCodesToChars(sTemp, false));


        }

        /// <summary>
        /// sText is written as given inside one li element.
        /// </summary>
        public void AppendHtmlListItem(string sText, ArrayList ArrayList)
        {
            String sTemp;
            sTemp = "<li>" + sText + "</li>\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// sOptionalLabel follows the input tag as visible text and may be empty; bAppendBreak adds
        /// a &lt;br&gt; so the next control starts on a new line.
        /// </summary>
        public void AppendHtmlCheckbox(string sName, string sValue, bool bPreChecked, string sOptionalLabel, bool bAppendBreak, ArrayList responseBodyArrayList)
        {

            String sTemp;

            sTemp = "<input type=\"checkbox\" name=\"" + sName + "\" value=\"" + sValue + "\"";
            if (bPreChecked)
            {
                sTemp += "checked";
            }
            sTemp = sTemp + ">" + sOptionalLabel;
            if (bAppendBreak)
            {
                sTemp += "<br>";
            }
            sTemp += "\r";
            responseBodyArrayList.Add(sTemp);

        }



        /// <summary>
        /// Opens a table with border 1, wrapped in a center element when bCenter is true;
        /// ConcludeHtmlTable must then get the same bCenter so the wrapper is closed.
        /// </summary>
        public void beginHtmlTable(ArrayList ArrayList, bool bCenter)
        {
            String sTemp = "";
            if (bCenter)
            {
                sTemp += "<center>";
            }
            sTemp += "<table border=1>\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// Emits a complete td element; bCenter wraps only the text in center tags, inside the
        /// cell.
        /// </summary>
        public void CreateHtmlTableCell(string sText, bool bCenter, ArrayList ArrayList)
        {
            String sTemp = "";
            sTemp = "<td>";
            if (bCenter)
            {
                sTemp += "<center>" + sText + "</center>";
            }
            else
            {
                sTemp += sText;
            }

            sTemp += "</td>\r";
            ArrayList.Add(sTemp);
        }

        public void ConcludeHtmlTable(ArrayList responseBodyArrayList, bool bCenter)
        {
            String sTemp = "";
            sTemp += "</table>";
            if (bCenter)
            {
                sTemp += "</center>";
            }
            sTemp += "\r";
            responseBodyArrayList.Add(sTemp);
        }

        /// <summary>
        /// Builds an absolute http link to Default.aspx on the host in c.sMyIPAddress, with
        /// sCommand as the query string and sTarget as the fragment naming an anchor written by
        /// AppendHtmlTarget.
        /// </summary>
        public void AppendHtmlLinkToTarget(string sCommand, string sTarget, string sText, ArrayList responseBodyArrayList)
        {
            String sTemp;
            sTemp = "<a href=\"http://" + c.sMyIPAddress + "/Default.aspx?" + sCommand + "#" + sTarget + "\">" + sText + "</a>\r";
            responseBodyArrayList.Add(sTemp);
        }

        /// <summary>
        /// The named anchor has no content and no trailing carriage return.
        /// </summary>
        public void AppendHtmlTarget(string sTarget, ArrayList responseBodyArrayList)
        {
            String sTemp = "<a name=\"" + sTarget + "\"></a>";
            responseBodyArrayList.Add(sTemp);
        }

        /// <summary>
        /// Shows a divider image chosen by iSize, 1 short, 2 medium, 3 long, 4 huge, with its
        /// image, width and height from the matching userHash keys; any other size, or an empty
        /// image setting, gives a plain &lt;hr&gt;.
        /// </summary>
        public void AppendHtmlDivider(int iSize, Hashtable userHash, ArrayList ArrayList)
        {

            String sImage = null;
            String sWidth = null;
            String sHeight = null;
            String sAltTextLabel = "";
            if (iSize == 1)
            {
                sImage = (string)userHash["ShortDivider"];
                // sAltTextLabel holds the name of the alt text setting, not the text itself;
                // AppendAltTextTag receives it together with userHash.
                sAltTextLabel = "ShortDividerAltText";
                sWidth = (string)userHash["ShortDividerWidth"];
                sHeight = (string)userHash["ShortDividerHeight"];
            }
            else if (iSize == 2)
            {
                sImage = (string)userHash["MediumDivider"];
                sAltTextLabel = "MediumDividerAltText";
                sWidth = (string)userHash["MediumDividerWidth"];
                sHeight = (string)userHash["MediumDividerHeight"];
            }
            else if (iSize == 3)
            {
                sImage = (string)userHash["LongDivider"];
                sAltTextLabel = "LongDividerAltText";
                sWidth = (string)userHash["LongDividerWidth"];
                sHeight = (string)userHash["LongDividerHeight"];
            }
            else if (iSize == 4)
            {
                sImage = (string)userHash["HugeDivider"];
                sAltTextLabel = "HugeDividerAltText";
                sWidth = (string)userHash["HugeDividerWidth"];
                sHeight = (string)userHash["HugeDividerHeight"];
            }

            if ((sImage != null) && (sImage.Trim().Length > 0))
            {

                string sTextURLPath = c.sSerfWebDirectoryURL;
                String sTemp = "<center><img src=\"";
                // Image values not starting with "http" are treated as relative to
                // sSerfWebDirectoryURL.
                if (!sImage.StartsWith("http"))
                {
                    sTemp += sTextURLPath;
                }
                sTemp = sTemp + sImage + "\"";
                // Width and height are written unquoted and only when set.
                if ((sWidth != null) && (sWidth.CompareTo("") != 0))
                {
                    sTemp = sTemp + " width=" + sWidth;
                }
                if ((sHeight != null) && (sHeight.CompareTo("") != 0))
                {
                    sTemp = sTemp + " height=" + sHeight;
                }
                sTemp = AppendAltTextTag(sTemp, sAltTextLabel, userHash);
                sTemp += "></center>";
                ArrayList.Add(sTemp);

            }
            else
            {

                ArrayList.Add("<hr>\r");

            }
        }

        public void AppendHtmlHorizontalRule(ArrayList ArrayList)
        {
            ArrayList.Add("<hr>\r");
        }

        /// <summary>
        /// Renders every row of an open SqlDataReader as an HTML table under a header row of column
        /// names, masking a column named password, formatting known timestamp columns as dates, and
        /// repeating the header and restarting the table as counted below. The reader is read to
        /// its end and is not closed here.
        /// </summary>
        public void AppendHtmlDataReader(SqlDataReader drDataReader, string sHeading, bool bCenter, int iReprintHeadings, int iRestartTable, bool bPrintNulls, Hashtable userHash, ArrayList responseBodyArrayList)
        {

            // iRowsSinceHeadings counts rows printed since the last header row; iRowsTotal counts
            // header repeats since the table was last started.
            int iRowsSinceHeadings = 0;
            int iRowsTotal = 0;
            string sFillColor2 = (string)userHash["FillColor2"];
            int iPasswordColumn = 0;

            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);

            int iNumCols = drDataReader.FieldCount;
            // Flags are indexed by 1-based column number, so the array has one extra slot and
            // index 0 is never used.
            bool[] bDateFlag = new bool[iNumCols + 1];

            String sData = "";
            BeginHtmlTableRow(responseBodyArrayList);
            for (int iColumn = 1; iColumn <= iNumCols; iColumn++)
            {

                sData = drDataReader.GetName(iColumn - 1);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                AppendHtmlReversedLabel(sData, true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                // The match ignores case but not surrounding spaces; if several columns match,
                // only the last one is masked.
                if (sData.ToLower().CompareTo("password") == 0)
                {
                    iPasswordColumn = iColumn;
                }

                // Columns whose trimmed, lower-cased name is one of these six are treated as
                // timestamps stored as integers.
                if ((sData.Trim().ToLower().Equals("datetime")) ||
                     (sData.Trim().ToLower().Equals("timecreated")) ||
                     (sData.Trim().ToLower().Equals("tolddate")) ||
                     (sData.Trim().ToLower().Equals("modulebegan")) ||
                     (sData.Trim().ToLower().Equals("sectionbegan")) ||
                     (sData.Trim().ToLower().Equals("itembegan")) )
                {
                    bDateFlag[iColumn] = true;
                }
                else
                {
                    bDateFlag[iColumn] = false;
                }

            }
            ConcludeHtmlTableRow(responseBodyArrayList);

            Type drType;
            int iTemp = -1;
            // One list of cell strings is reused for every row; the whole row is converted first
            // so the emptiness test can run before any cell is written.
            ArrayList myArraylist = new ArrayList(iNumCols);

            while (drDataReader.Read())
            {

                bool bEmpty = true;
                myArraylist.Clear();

                for (int iColumn = 1; iColumn <= iNumCols; iColumn++)
                {

                    // Values are converted by runtime type: strings are trimmed, DBNull becomes ""
                    // because the as cast yields null, Int16 is unboxed as short, and anything
                    // else goes through Convert.ToString.
                    drType = (drDataReader[iColumn - 1]).GetType();
                    String sType = drType.ToString();

                    if (sType.ToLower().Equals("system.string") || sType.ToLower().Equals("system.dbnull"))
                    {

                        sData = drDataReader[iColumn - 1] as string;
                        if (sData != null)
                        {
                            sData = sData.Trim();
                        }
                        else
                        {
                            sData = "";
                        }

                    }
                    else if (sType.ToLower().Equals("system.int16"))
                    {

                        iTemp = (short)drDataReader[iColumn - 1];
                        sData = "" + iTemp;

                    }
                    else
                    {

                        sData = Convert.ToString(drDataReader[iColumn - 1]);

                    }

                    if (sData == null)
                    {
                        sData = "";
                    }

                    myArraylist.Add(sData);

                    // A row counts as empty when every column after the first is "" or "0"; the
                    // first column is ignored, so a row holding only that value is empty and is
                    // skipped unless bPrintNulls is true.
                    if ((iColumn > 1) && (sData.CompareTo("") != 0) && (sData.CompareTo("0") != 0))
                    {
                        bEmpty = false;
                    }

                }

                if (bPrintNulls || !bEmpty)
                {

                    BeginHtmlTableRow(responseBodyArrayList);
                    for (int iColumn = 1; iColumn <= iNumCols; iColumn++)
                    {

                        sData = (string)myArraylist[iColumn - 1];

                        //obscure the password
                        if (iColumn == iPasswordColumn)
                        {
                            // The password is replaced by as many asterisks as it had characters,
                            // so its length still shows.
                            string sTemp = "";
                            for (int i = 0; i < sData.Length; i++)
                            {
                                sTemp += "*";
                            }
                            sData = sTemp;
                        }

                        // Date columns must hold integer text; Convert.ToInt64 throws on anything
                        // else and nothing here catches it. The number is formatted by
                        // SerfDateString.
                        if (bDateFlag[iColumn] && (sData.Trim().Length > 0))
                        {
                            long lDate = Convert.ToInt64(sData.Trim());
                            sData = SerfDateString(lDate, false, true);
                        }

                        // Empty values get &nbsp; so the cell is not left empty.
                        if (sData.CompareTo("") == 0)
                        {
                            sData = "&nbsp;";
                        }
                        BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sData.Trim(), false), true, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);

                    }
                    ConcludeHtmlTableRow(responseBodyArrayList);

                    // Only printed rows count toward the next header repeat.
                    iRowsSinceHeadings++;

                }

                // Once more than iReprintHeadings rows have printed since the last header, the
                // header row is repeated. With iRestartTable 2 the table is first closed and
                // restarted under a "(continued)" heading at the fourth repeat, when the count is
                // 3; because the count goes to 1 right after the reset, later restarts come every
                // third repeat.
                if (iRowsSinceHeadings > iReprintHeadings)
                {

                    if (iRowsTotal > iRestartTable)
                    {
                        ConcludeHtmlTable(responseBodyArrayList, bCenter);
                        string sHeadingX = sHeading + " (continued)";
                        AppendHtmlHeading(sHeadingX, true, false, 1, userHash, responseBodyArrayList);
                        BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);

                        iRowsTotal = 0;
                    }

                    BeginHtmlTableRow(responseBodyArrayList);
                    for (int iColumn = 1; iColumn <= iNumCols; iColumn++)
                    {

                        sData = drDataReader.GetName(iColumn - 1);
                        BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                        AppendHtmlReversedLabel(sData, true, -1, userHash, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);

                    }
                    ConcludeHtmlTableRow(responseBodyArrayList);

                    //reset the number of rows printed between headings to zero
                    iRowsSinceHeadings = 0;
                    iRowsTotal++;

                }

            }

            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, bCenter);

        }

        /// <summary>
        /// Renders an in-memory DataTable the same way as AppendHtmlDataReader, passing
        /// sConstrainSize to the first table and also treating "time created" as a date column.
        /// </summary>
        public void AppendHtmlDataTable(DataTable dtDataTable, string sHeading, bool bCenter, int iReprintHeadings, int iRestartTable, bool bPrintNulls, string sConstrainSize, Hashtable userHash, ArrayList responseBodyArrayList)
        {

            int iRowsSinceHeadings = 0;
            int iRowsTotal = 0;
            string sFillColor2 = (string)userHash["FillColor2"];
            int iPasswordColumn = 0;

            BeginHtmlSizedTable(true, 1, 0, 2, 0, sConstrainSize, sFillColor2, responseBodyArrayList);

            int iNumCols = dtDataTable.Columns.Count;
            bool[] bDateFlag = new bool[iNumCols + 1];

            String sData = "";
            BeginHtmlTableRow(responseBodyArrayList);
            for (int iColumn = 1; iColumn <= iNumCols; iColumn++)
            {

                sData = dtDataTable.Columns[iColumn - 1].ColumnName;
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                AppendHtmlReversedLabel(sData, true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                if (sData.ToLower().CompareTo("password") == 0)
                {
                    iPasswordColumn = iColumn;
                }

                if ((sData.Trim().ToLower().Equals("datetime")) || 
                     (sData.Trim().ToLower().Equals("timecreated")) || 
                     (sData.Trim().ToLower().Equals("time created")) ||
                     (sData.Trim().ToLower().Equals("tolddate")) ||
                     (sData.Trim().ToLower().Equals("modulebegan")) ||
                     (sData.Trim().ToLower().Equals("sectionbegan")) ||
                     (sData.Trim().ToLower().Equals("itembegan")))
                {
                    bDateFlag[iColumn] = true;
                }
                else
                {
                    bDateFlag[iColumn] = false;
                }

            }
            ConcludeHtmlTableRow(responseBodyArrayList);

            for (int iRow = 0; iRow < dtDataTable.Rows.Count; iRow++)
            {

                BeginHtmlTableRow(responseBodyArrayList);
                for (int iColumn = 1; iColumn <= iNumCols; iColumn++)
                {

                    // Values are taken with ToString, so DBNull cells become "" and then &nbsp;
                    // below.
                    sData = dtDataTable.Rows[iRow].ItemArray[iColumn - 1].ToString();

                        //obscure the password
                        if (iColumn == iPasswordColumn)
                        {
                            string sTemp = "";
                            for (int i = 0; i < sData.Length; i++)
                            {
                                sTemp += "*";
                            }
                            sData = sTemp;
                        }

                        if (bDateFlag[iColumn] && (sData.Trim().Length > 0))
                        {
                            long lDate = Convert.ToInt64(sData.Trim());
                            sData = SerfDateString(lDate, false, true);
                        }

                        if (sData.CompareTo("") == 0)
                        {
                            sData = "&nbsp;";
                        }
                        BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sData.Trim(), false), false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);

                    }
                    ConcludeHtmlTableRow(responseBodyArrayList);

                    iRowsSinceHeadings++;

                // Header repeats and table restarts follow the same counting as in
                // AppendHtmlDataReader.
                if (iRowsSinceHeadings > iReprintHeadings)
                {

                    if (iRowsTotal > iRestartTable)
                    {
                        ConcludeHtmlTable(responseBodyArrayList, bCenter);
                        string sHeadingX = sHeading + " (continued)";
                        AppendHtmlHeading(sHeadingX, true, false, 1, userHash, responseBodyArrayList);
                        BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sFillColor2, responseBodyArrayList);

                        iRowsTotal = 0;
                    }

                    BeginHtmlTableRow(responseBodyArrayList);
                    for (int iColumn = 1; iColumn <= iNumCols; iColumn++)
                    {

                        sData = dtDataTable.Columns[iColumn - 1].ColumnName;
                        BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                        AppendHtmlReversedLabel(sData, true, -1, userHash, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);

                    }
                    ConcludeHtmlTableRow(responseBodyArrayList);

                    //reset the number of rows printed between headings to zero
                    iRowsSinceHeadings = 0;
                    iRowsTotal++;

                }

                ConcludeHtmlTableRow(responseBodyArrayList);
            }

            ConcludeHtmlTable(responseBodyArrayList, bCenter);

        }




        /// <summary>
        /// Spaces in the link are replaced by ReplaceSpaceWithPercentTwenty while sText is written
        /// as given; the anchor is then passed to AppendHtmlText with the screen text color like
        /// other text.
        /// </summary>
        public void AppendHtmlHypertextAnchor(string sText, string sLink, bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sTemp;
            sTemp = "<a href=\"" + ReplaceSpaceWithPercentTwenty(sLink) + "\">" + sText + "</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTemp, bCenter, responseBodyArrayList);
        }

        /// <summary>
        /// sFilename is used as the src as given; no size or alt attributes are written.
        /// </summary>
        public void AppendHtmlImage(string sFilename, ArrayList ArrayList)
        {
            String sTemp = "<img src=\"" + sFilename + "\"";
            sTemp = sTemp + ">\r";
            ArrayList.Add(sTemp);
        }

        /// <summary>
        /// -1 for volume, height or width leaves that attribute out; the two flags add autostart
        /// and hidden attributes only when true.
        /// </summary>
        public void AppendHtmlEmbedFile(string sFilename, int iVolume, int iHeight, int iWidth, bool bAutoStart, bool bHidden, ArrayList ArrayList)
        {

            String sTemp = "<embed src=\"" + sFilename + "\"";

            if (iVolume != -1)
            {
                sTemp += " volume=\"" + iVolume + "\"";
            }

            if (iHeight != -1)
            {
                sTemp += " height=\"" + iHeight + "\"";
            }

            if (iWidth != -1)
            {
                sTemp += " width=\"" + iWidth + "\"";
            }

            if (bAutoStart)
            {
                sTemp += " autostart=\"true\"";
            }

            if (bHidden)
            {
                sTemp += " hidden=\"true\"";
            }

            sTemp += ">\r";

            ArrayList.Add(sTemp);

        }


        //---------Student Self Control Panel Functions-------------//

        public void AppendPanelsFromControlPanelArrayList(Hashtable userHash, ArrayList responseBodyArrayList)
        {

            // userHash["CPV"] must be an ArrayList whose entries from index 1 on are boxed int
            // item codes; a list with fewer than two entries has no panels to show.
            ArrayList CPVar = (ArrayList)userHash["CPV"];
            if (CPVar.Count < 2)
            {
                return;
            }


            // One Item instance renders every panel, each through HtmlDisplayItem with the code as
            // a string, the syllabus display mode and list style 2.
            Item myCurrItem = new Item();
            int iListStyle = 2;
            string sOptionalList = "";
            string sOptionalValue = "";

            //item zero indicates the current control panel
            for (int iPanel = 1; iPanel < CPVar.Count; iPanel++)
            {

                // The cast throws for any entry that is not a boxed int.
                int iItemCode = (int)CPVar[iPanel];
                myCurrItem.HtmlDisplayItem(iItemCode.ToString(), c.DISPLAYforSYLLABUS, 0, iListStyle, sOptionalList, sOptionalValue, "", "", "", "", "", "", userHash, responseBodyArrayList);

            }

        }



    }//---end class Utility ---//
}
