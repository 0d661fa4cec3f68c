/*
 * Builds HTML for a response as strings appended one at a time to an ArrayList of body pieces, and
 * checks, decodes and rearranges text around that list. Rows and cells are written by
 * begin/conclude pairs. Headings and the page trailer take their settings from the per-user
 * Hashtable, which also holds the "TRV" trailer list, the "RHAL" head list and the HttpResponse.
 * Form data goes through ParseRequestVarNamesAndValuesIntoHash, which decodes each name and value
 * with ConvertHtmlHexCodesToChars. ConcludeHtmlTableCell edits the last list entry instead of
 * adding one, so it must come right after the cell's content. ConcludeHtmlFileAndCreateHeaders
 * finishes the page and then sets the cookie.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
    public partial class Utility
    {
        /// <summary>
        /// Returns null when the block passes every check, otherwise the message of the first check
        /// that failed. The checks run in this order: an attribute scan, then count comparisons for
        /// table, head and frameset tags, then a ban on html and body tags. A block starting with
        /// "~~file~~" is first expanded by GetSegmentsFromLongStringIntoString, and the expanded
        /// text is what gets checked. A null sSource throws at StartsWith.
        /// </summary>
        public String VerifyHtmlInString(String sSource, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sTemp = sSource;
            // The 8 characters skipped are the length of the "~~file~~" marker.
            if (sSource.StartsWith("~~file~~"))
            {
                sTemp = GetSegmentsFromLongStringIntoString(sSource.Substring(8), false, userHash, responseBodyArrayList);
            }

            int iC = 0;
            bool bDone = false;
            int iE = -1;
            int iQ1 = -1;
            int iQ2 = -1;
            int iGT = -1;
            int iT = -1;
            String s = "";
            int i = 0;
            char c = ' ';

            bool bBracketFound;
            int iBracketPosition;
            bool bFoundOpenBracket;

            // Each pass finds the next '<' from iC and then the first '=' after it. When either
            // one is missing the scan ends without an error.
            while (bDone == false)
            {

                iT = sTemp.IndexOf("<", iC);
                if (iT == -1)
                {
                    bDone = true;
                }
                else
                {
                    iE = sTemp.IndexOf("=", iT);
                    if (iE == -1)
                    {
                        bDone = true;
                    }
                    else
                    {
                        // s runs from the '<' up to the '=', which shows whether that '=' still
                        // lies inside the same tag.
                        s = "" + sTemp.Substring(iT, iE - iT);

                        bBracketFound = false;
                        iBracketPosition = -1;
                        for (i = 0; i < s.Length; i++)
                        {
                            c = s[i];
                            if (c == '>')
                            {
                                bBracketFound = true;
                                if (iBracketPosition == -1)
                                {
                                    iBracketPosition = i;
                                }
                            }
                        }
                        // A '>' before the '=' means the tag closed first, so the '=' belongs to
                        // later text and the scan resumes at that first '>'. For "<b>x=1</b>", s
                        // is "<b>x", iC becomes 2, and the next '<', at 6, has no '=' after it,
                        // which ends the scan.
                        if (bBracketFound == true)
                        {
                            iC = iT + iBracketPosition;
                        }
                        else
                        {
                            // The first double quote at or after the '=' is taken as the value's
                            // opening quote. If no quote is left, the scan stops with no error.
                            iQ1 = sTemp.IndexOf("\"", iE);
                            if (iQ1 == -1)
                            {
                                bDone = true;
                            }
                            else
                            {
                                iQ2 = sTemp.IndexOf("\"", iQ1 + 1);
                                if (iQ2 == -1)
                                {
                                    return "HTML error:  unclosed quote after equal sign at character " + iE;
                                }
                                // A '>' between the quotes is reported as an unclosed quote. For
                                // "<a href="x>y">" the '=' is at 7, the quotes are at 8 and 12 and
                                // a '>' is at 10, so the message names character 7. Both quote
                                // messages report the position of the '='.
                                iGT = sTemp.IndexOf(">", iQ1 + 1);
                                if ((iGT != -1) && (iGT < iQ2))
                                {
                                    return "HTML error:  unclosed quote after equal sign at character " + iE;
                                }

                                // s holds the opening quote and the quoted text but not the
                                // closing quote; any '<' in it fails the check.
                                s = "" + sTemp.Substring(iQ1, iQ2 - iQ1);

                                bFoundOpenBracket = false;

                                for (i = 0; i < s.Length; i++)
                                {
                                    c = s[i];
                                    if (c == '<')
                                    {
                                        bFoundOpenBracket = true;
                                    }
                                }
                                if (bFoundOpenBracket == true)
                                {
                                    return "HTML error:  open bracket before quote after equal sign at character " + iE;
                                }

                                // Resuming at the closing quote keeps the next '<' search from
                                // landing inside a value that was just checked.
                                iC = iQ2;
                            }
                        }
                    }
                }
            }

            int iOC = 0;
            int iCC = 0;
            int iOT = -1;
            iC = 0;
            bDone = false;
            // Each counting loop lower-cases the text so matching ignores case, and steps one past
            // each match. "<table" has no '>', so tags that carry attributes are counted too.
            while (bDone == false)
            {
                iOT = sTemp.ToLower().IndexOf("<table", iC);
                if (iOT == -1)
                {
                    bDone = true;
                }
                else
                {
                    iOC++;
                    iC = iOT + 1;
                }
            }

            iC = 0;
            bDone = false;
            while (bDone == false)
            {
                iOT = sTemp.ToLower().IndexOf("</table>", iC);
                if (iOT == -1)
                {
                    bDone = true;
                }
                else
                {
                    iCC++;
                    iC = iOT + 1;
                }
            }

            // Only the two totals are compared, not their order, so the block passes whenever the
            // numbers match.
            if (iOC != iCC)
            {
                return ("HTML error:  open table without close table before end of block.");
            }

            // The head and frameset checks below repeat the same count-and-compare pattern, each
            // with its own counters.
            int iOHC = 0;
            int iCHC = 0;
            int iOHT = -1;
            iC = 0;
            bDone = false;
            while (bDone == false)
            {
                iOHT = sTemp.ToLower().IndexOf("<head", iC);
                if (iOHT == -1)
                {
                    bDone = true;
                }
                else
                {
                    iOHC++;
                    iC = iOHT + 1;
                }
            }

            iC = 0;
            bDone = false;
            while (bDone == false)
            {
                iOHT = sTemp.ToLower().IndexOf("</head>", iC);
                if (iOHT == -1)
                {
                    bDone = true;
                }
                else
                {
                    iCHC++;
                    iC = iOHT + 1;
                }
            }

            if (iOHC != iCHC)
            {
                return ("HTML error:  open head without close head before end of block.");
            }

            int iOFC = 0;
            int iCFC = 0;
            int iOFT = -1;
            iC = 0;
            bDone = false;
            while (bDone == false)
            {
                iOFT = sTemp.ToLower().IndexOf("<frameset", iC);
                if (iOFT == -1)
                {
                    bDone = true;
                }
                else
                {
                    iOFC++;
                    iC = iOFT + 1;
                }
            }

            iC = 0;
            bDone = false;
            while (bDone == false)
            {
                iOFT = sTemp.ToLower().IndexOf("</frameset>", iC);
                if (iOFT == -1)
                {
                    bDone = true;
                }
                else
                {
                    iCFC++;
                    iC = iOFT + 1;
                }
            }

            if (iOFC != iCFC)
            {
                return ("HTML error:  open frameset without close frameset before end of block.");
            }

            // Only these four exact lower-cased strings are searched for; an html or body tag with
            // attributes inside it does not match them.
            if ((sTemp.ToLower().IndexOf("<html>") != -1) || (sTemp.ToLower().IndexOf("</html>") != -1))
            {
                return ("HTML error:  \"html\" tag not permitted");
            }
            if ((sTemp.ToLower().IndexOf("<body>") != -1) || (sTemp.ToLower().IndexOf("</body>") != -1))
            {
                return ("HTML error:  \"body\" tag not permitted");
            }

            // The success result is null, not an empty string.
            return null;
        }
        /// <summary>
        /// Returns true only for a non-empty string made entirely of the ASCII digits '0' to '9'.
        /// "007" passes, while "-7", "1.5" and " 7" fail. The loop does not stop at the first
        /// non-digit; the flag just stays false. A null string throws at the Length check.
        /// </summary>
        public bool IsStringAllNumeric(String sStringToCheck, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            bool isReallyNumericString = true;
            if (sStringToCheck.Length == 0)
            {
                isReallyNumericString = false;
            }
            else
            {
                for (int u = 0; u < sStringToCheck.Length; u++)
                {
                    char c = sStringToCheck[u];
                    if ((c < '0') || (c > '9'))
                    {
                        isReallyNumericString = false;
                    }
                }
            }
            return isReallyNumericString;
        }
        /// <summary>
        /// Appends the row close as an entry of its own, matching the "&lt;tr&gt;\r" that
        /// BeginHtmlTableRow writes.
        /// </summary>
        public void ConcludeHtmlTableRow(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</tr>\r");
        }
        /// <summary>
        /// Appends one "&lt;td ...&gt;" entry. Alignment codes 1, 2 and 3 map to top/middle/bottom
        /// and left/center/right, and any other code, such as 0, leaves that attribute out. For (1,
        /// 2, "100", "ff0000") the entry is &lt;td valign="top" align="center" width=100
        /// bgcolor="#ff0000"&gt;.
        /// </summary>
        public void BeginHtmlTableCell(ArrayList responseBodyArrayList, int iValign, int iHalign, String sWidth, String sBgColor)
        {
            String s = "<td";

            if (iValign == 1)
            {
                s = s + " valign=\"top\"";
            }
            else if (iValign == 2)
            {
                s = s + " valign=\"middle\"";
            }
            else if (iValign == 3)
            {
                s = s + " valign=\"bottom\"";
            }

            if (iHalign == 1)
            {
                s = s + " align=\"left\"";
            }
            else if (iHalign == 2)
            {
                s = s + " align=\"center\"";
            }
            else if (iHalign == 3)
            {
                s = s + " align=\"right\"";
            }

            // The width is written unquoted and exactly as given, so "50%" passes through
            // unchanged; null or empty leaves it out.
            if ((sWidth != null) && (sWidth.CompareTo("") != 0))
            {
                s = s + " width=" + sWidth;
            }
            // The '#' is added here, so sBgColor must be bare hex digits; a value that already
            // starts with '#' comes out with two.
            if ((sBgColor != null) && (sBgColor.CompareTo("") != 0))
            {
                s = s + " bgcolor=\"#" + sBgColor + "\"";
            }

            // This entry ends without "\r". ConcludeHtmlTableCell appends "</td>" to whatever
            // entry is last when it runs.
            s = s + ">";

            responseBodyArrayList.Add(s);
        }
        /// <summary>
        /// Same as BeginHtmlTableCell, except that a class attribute is written first. The class
        /// name goes in as given, and a null class gives class = "" because string concatenation
        /// treats null as empty.
        /// </summary>
        public void BeginHtmlTableCellWithStyleClass(String sStyleClass, ArrayList responseBodyArrayList, int iValign, int iHalign, String sWidth, String sBgColor)
        {
            String s = "<td class = \"" + sStyleClass + "\"";

            if (iValign == 1)
            {
                s = s + " valign=\"top\"";
            }
            else if (iValign == 2)
            {
                s = s + " valign=\"middle\"";
            }
            else if (iValign == 3)
            {
                s = s + " valign=\"bottom\"";
            }

            if (iHalign == 1)
            {
                s = s + " align=\"left\"";
            }
            else if (iHalign == 2)
            {
                s = s + " align=\"center\"";
            }
            else if (iHalign == 3)
            {
                s = s + " align=\"right\"";
            }

            if ((sWidth != null) && (sWidth.CompareTo("") != 0))
            {
                s = s + " width=" + sWidth;
            }
            if ((sBgColor != null) && (sBgColor.CompareTo("") != 0))
            {
                s = s + " bgcolor=\"#" + sBgColor + "\"";
            }

            s = s + ">";

            responseBodyArrayList.Add(s);

        }
        /// <summary>
        /// Appends one input element as a single entry, with an optional label before it and an
        /// optional non-breaking space after it. iType 1, 2 and 3 give text, password and hidden;
        /// any other value leaves type empty. For ("Name: ", 1, "n", "a\"b", 20, 0, true) the entry
        /// is Name: &lt;input type="text" name="n" value="a&amp;quot;b" size=20&gt;&amp;nbsp;
        /// followed by "\r".
        /// </summary>
        public void AppendHtmlField(String sText, int iType, String sName, String sValue, int iSize, int iMaxLength, Boolean bAppendNbsp, ArrayList responseBodyArrayList)
        {

            String s = "";
            // The label is written only for types below 3, so a hidden field never gets one.
            if (iType < 3)
            {
                s = s + sText;
            }


            s = s + "<input type=\"";
            if (iType == 1)
            {
                s = s + "text";
            }
            else if (iType == 2)
            {
                s = s + "password";
            }
            else if (iType == 3)
            {
                s = s + "hidden";
            }

            s = s + "\" name=\"";
            s = s + sName + "\"";

            // If no value is passed to this function, make sure
            //   the "value" field on the HTML form is still generated as an empty string.

            if (sValue == null)
            {
                sValue = "";
            }

            // Only double quotes are turned into &quot;, which keeps the value inside its quoted
            // attribute. sName is written as given.
            s = s + " value=\"" + sValue.Replace("\"", "&quot;") + "\"";

            // A value of zero leaves out the size or maxlength attribute.
            if (iSize != 0)
            {
                s = s + " size=" + iSize;
            }
            if (iMaxLength != 0)
            {
                s = s + " maxlength=" + iMaxLength;
            }
            s = s + ">";
            if (bAppendNbsp)
            {
                s = s + "&nbsp;";
            }
            s = s + "\r";

            responseBodyArrayList.Add(s);
        }
        /// <summary>
        /// Appends a submit button as one entry. A null caption becomes an empty value, and quotes
        /// are escaped as in AppendHtmlField. With bCenter the center wrapper goes inside that same
        /// entry.
        /// </summary>
        public void AppendHtmlSubmitButton(String sValue, Boolean bCenter, ArrayList responseBodyArrayList)
        {
            String s = "";

            if (bCenter)
            {
                s = s + "<center>";
            }

            s = s + "<input type=\"submit\" value=\"";
            s = s + (sValue == null ? "" : sValue.Replace("\"", "&quot;"));
            s = s + "\" align=middle>";

            if (bCenter)
            {
                s = s + "</center>";
            }
            s = s + "\r";

            responseBodyArrayList.Add(s);
        }
        public void BeginHtmlTableRow(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<tr>\r");
        }
        /// <summary>
        /// Writes a heading as a one-cell table whose font and colours come from userHash; bReverse
        /// selects the reversed colour pair. The output is three parts: one entry with the row,
        /// cell, font tags and "&lt;b&gt;"; a second entry with the padded heading text and the
        /// closing tags; then ConcludeHtmlTable.
        /// </summary>
        public void AppendHtmlHeading(String sHeading, Boolean bCenter, Boolean bReverse, int iSizer, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // An empty heading writes nothing at all, not even the table. A null heading throws at
            // CompareTo.
            if (sHeading.CompareTo("") == 0)
            {
                return;
            }

            // Each value is cast to String, so each key must hold a string or be absent, which
            // gives null.
            String sHeadingFont = ((String)userHash["HeadingFont"]);

            String sHeadingColor = ((String)userHash["HeadingColor"]);

            String sHeadingBG = ((String)userHash["HeadingBG"]);

            String sReversedHeadingColor = ((String)userHash["ReversedHeadingColor"]);

            String sReversedHeadingBG = ((String)userHash["ReversedHeadingBG"]);

            String sSizeString = "";

            // Positive sizes get an explicit '+' so the font size is relative. 2 gives "+2", -1
            // gives "-1" through its own sign, and 0 adds no size tag.
            if (iSizer > 0)
            {
                sSizeString = "+" + iSizer;
            }
            else if (iSizer < 0)
            {
                sSizeString = "" + iSizer;
            }

            String sHeadingBackgroundColor = "";

            // The reversed values are assigned crosswise here and crossed back below when the
            // background and text colours are picked. With ReversedHeadingColor "ffffff" and
            // ReversedHeadingBG "000080", sHeadingColor becomes "000080" and sHeadingBG becomes
            // "ffffff", so the background ends up "#000080" and the text "ffffff". Each assignment
            // happens only when the other reversed key holds a non-empty value.
            if (bReverse == true)
            {
                if ((sReversedHeadingColor != null) && (sReversedHeadingColor.CompareTo("") != 0))
                {
                    sHeadingColor = sReversedHeadingBG;
                }
                if ((sReversedHeadingBG != null) && (sReversedHeadingBG.CompareTo("") != 0))
                {
                    sHeadingBG = sReversedHeadingColor;
                }
            }

            // A background is set only when sHeadingBG is non-empty. In reverse mode its colour
            // comes from sHeadingColor, which then holds the crossed value.
            if ((sHeadingBG != null) && (sHeadingBG.CompareTo("") != 0))
            {
                if (bReverse == false)
                {
                    sHeadingBackgroundColor = "#" + sHeadingBG;
                }
                else
                {
                    sHeadingBackgroundColor = "#" + sHeadingColor;
                }
            }

            // When the text colour equals the background colour, the text is switched to "ffffff".
            // In reverse mode the text colour is held in sHeadingBG; otherwise it is in
            // sHeadingColor. Only that side is lower-cased before the comparison. For example,
            // with HeadingColor and HeadingBG both "000080" and no reverse, the heading is written
            // in "ffffff" on "#000080".
            if (bReverse == true)
            {
                if ((sHeadingBG != null) && (sHeadingColor != null) && (sHeadingBG.ToLower().CompareTo(sHeadingColor) == 0))
                {
                    sHeadingBG = "ffffff";
                    if (sHeadingBG.CompareTo(sHeadingBackgroundColor) == 0)
                    {
                        sHeadingBackgroundColor = "#dddddd";
                    }
                }
            }
            else
            {
                if ((sHeadingColor != null) && (sHeadingBG != null) && (sHeadingColor.ToLower().CompareTo(sHeadingBG) == 0))
                {
                    sHeadingColor = "ffffff";
                    if (sHeadingColor.CompareTo(sHeadingBackgroundColor) == 0)
                    {
                        sHeadingBackgroundColor = "#dddddd";
                    }
                }
            }

            // Opens the wrapper table with the chosen background, or with "" when no background
            // applies.
            BeginHtmlSizedTable(bCenter, 0, 0, 2, 0, "", sHeadingBackgroundColor, responseBodyArrayList);

            String sTemp = "<tr><td>";

            // Font tags open in the order face, colour, size, and the closing block below shuts
            // them in reverse order. A condition changed here must be changed there too, or the
            // tags will not nest.
            if ((sHeadingFont != null) && (sHeadingFont.CompareTo("") != 0))
            {
                sTemp = sTemp + "<font face=\"" + sHeadingFont + "\">";
            }

            if ((sHeadingColor != null) && (sHeadingColor.CompareTo("") != 0))
            {
                if (bReverse == false)
                {
                    sTemp = sTemp + "<font color=\"" + sHeadingColor + "\">";
                }
                else
                {
                    sTemp = sTemp + "<font color=\"" + sHeadingBG + "\">";
                }
            }

            if (sSizeString.CompareTo("") != 0)
            {
                sTemp = sTemp + "<font size='" + sSizeString + "'>";
            }

            sTemp = sTemp + "<b>";

            responseBodyArrayList.Add(sTemp);

            sTemp = "";

            // The heading is padded with one non-breaking space on each side only when it has a
            // background or is reversed. The heading text itself is written as given, without
            // escaping.
            if ((sHeadingBackgroundColor.CompareTo("") != 0) || (bReverse))
            {
                sTemp = sTemp + "&nbsp;";
            }

            sTemp = sTemp + sHeading;

            if ((sHeadingBackgroundColor.CompareTo("") != 0) || (bReverse))
            {
                sTemp = sTemp + "&nbsp;";
            }

            sTemp = sTemp + "</b>";

            if (sSizeString.CompareTo("") != 0)
            {
                sTemp = sTemp + "</font>";
            }
            if ((sHeadingColor != null) && (sHeadingColor.CompareTo("") != 0))
            {
                sTemp = sTemp + "</font>";
            }
            if ((sHeadingFont != null) && (sHeadingFont.CompareTo("") != 0))
            {
                sTemp = sTemp + "</font>";
            }
            sTemp = sTemp + "</td></tr>\r";

            responseBodyArrayList.Add(sTemp);
            // The table is closed with the same bCenter that was used to open it.
            ConcludeHtmlTable(responseBodyArrayList, bCenter);
        }
        /// <summary>
        /// Keeps the markup of decoded text from being read as HTML: only '<' and '>' are written
        /// as entities. HtmlEncode would also encode the '&' of the "&#N;" entities that
        /// ConvertHtmlHexCodesToChars writes, and the page would show them as text.
        /// </summary>
        public String EscapeHtmlMarkup(String sText)
        {
            return sText.Replace("<", "&lt;").Replace(">", "&gt;");
        }
        /// <summary>
        /// Decodes percent-encoded text and writes non-ASCII characters as "&amp;#N;" numeric
        /// entities. It walks the text by index. A "%XX" group below 192 becomes one character, and
        /// a two- or three-byte UTF-8 run of groups becomes one entity. '+' becomes a space when
        /// the flag asks for it, and a raw character above 127 becomes an entity. Each case moves i
        /// past the characters it used.
        /// </summary>
        public String ConvertHtmlHexCodesToChars(String sText, Boolean bConvertPlusSignsToSpaces)
        {

            bool bDone = false;
            String sTemp = "";

            char c = 'a';
            char d1 = 'a';
            char d2 = 'a';
            char d3 = 'a';
            char d4 = 'a';
            char d5 = 'a';
            char d6 = 'a';
            char d7 = 'a';
            char d8 = 'a';

            int i = 0;

            // An empty string skips the loop, which reads sText[0] without a length check, and the
            // result is "". A null sText throws here.
            if (sText.CompareTo("") == 0)
            {
                bDone = true;
            }

            while (bDone == false)
            {
                // d1 and d2 are the two characters after the current one, or '\0' past the end. A
                // '%' in either of the last two positions therefore fails the test below and is
                // copied through as plain text.
                c = sText[i];
                if ((i + 1) < sText.Length)
                {
                    d1 = sText[i + 1];
                }
                else
                {
                    d1 = (char)0;
                }
                if ((i + 2) < sText.Length)
                {
                    d2 = sText[i + 2];
                }
                else
                {
                    d2 = (char)0;
                }

                if ((c == '%') && (d1 > 0) && (d2 > 0))
                {
                    char cTemp = '0';
                    bool bFoundError = false;
                    if ((d1 >= '0') && (d1 <= '9'))
                    {
                        cTemp = (char)(d1 - '0');
                    }
                    else if ((d1 >= 'A') && (d1 <= 'F'))
                    {
                        cTemp = (char)((d1 - 'A') + 10);
                    }
                    else if ((d1 >= 'a') && (d1 <= 'f'))
                    {
                        cTemp = (char)((d1 - 'a') + 10);
                    }
                    else
                    {
                        bFoundError = true;
                    }

                    // A first digit that is not hex leaves the '%' as plain text and moves on by
                    // one, so "%zz" comes out unchanged.
                    if (bFoundError)
                    {
                        sTemp = sTemp + c;
                        i = i + 1;
                    }
                    else
                    {
                        cTemp = (char)(cTemp * 16);
                        if ((d2 >= '0') && (d2 <= '9'))
                        {
                            cTemp = (char)(cTemp + (d2 - '0'));
                        }
                        else if ((d2 >= 'A') && (d2 <= 'F'))
                        {
                            cTemp = (char)(cTemp + ((d2 - 'A') + 10));
                        }
                        else if ((d2 >= 'a') && (d2 <= 'f'))
                        {
                            cTemp = (char)(cTemp + ((d2 - 'a') + 10));
                        }

                        String s = "";

                        // A first byte of 224 or more is read as the lead of a three-byte UTF-8
                        // sequence and needs two more "%XX" groups after it. For example,
                        // "%E2%82%AC" gives x=226, cTemp2=130 and cTemp3=172, so
                        // v=(2*4096)+(2*64)+44=8364 and the output is "&#8364;".
                        int x = (int)cTemp;
                        if (x >= 224)
                        {
                            bool bFoundUtf8Error = false;

                            // A lead byte of 224 or more needs the six characters "%XX%XX" after
                            // its own three. They are read here as d3 to d8, with '\0' for
                            // anything past the end.
                            if ((i + 3) < sText.Length)
                            {
                                d3 = sText[i + 3];
                            }
                            else
                            {
                                d3 = (char)0;
                            }
                            if ((i + 4) < sText.Length)
                            {
                                d4 = sText[i + 4];
                            }
                            else
                            {
                                d4 = (char)0;
                            }
                            if ((i + 5) < sText.Length)
                            {
                                d5 = sText[i + 5];
                            }
                            else
                            {
                                d5 = (char)0;
                            }
                            if ((i + 6) < sText.Length)
                            {
                                d6 = sText[i + 6];
                            }
                            else
                            {
                                d6 = (char)0;
                            }
                            if ((i + 7) < sText.Length)
                            {
                                d7 = sText[i + 7];
                            }
                            else
                            {
                                d7 = (char)0;
                            }
                            if ((i + 8) < sText.Length)
                            {
                                d8 = sText[i + 8];
                            }
                            else
                            {
                                d8 = (char)0;
                            }


                            char cTemp2 = (char)0;
                            // Each continuation group must start with '%' and have two hex digits.
                            // A missing or non-hex character sets the error flag without stopping,
                            // and the remaining checks still run.
                            if (d3 != '%')
                            {
                                bFoundUtf8Error = true;
                            }
                            else
                            {
                                if (d4 == '\0')
                                {
                                    bFoundUtf8Error = true;
                                }
                                else if ((d4 >= '0') && (d4 <= '9'))
                                {
                                    cTemp2 = (char)(d4 - '0');
                                }
                                else if ((d4 >= 'A') && (d4 <= 'F'))
                                {
                                    cTemp2 = (char)((d4 - 'A') + 10);
                                }
                                else if ((d4 >= 'a') && (d4 <= 'f'))
                                {
                                    cTemp2 = (char)((d4 - 'a') + 10);
                                }
                                else
                                {
                                    bFoundUtf8Error = true;
                                }

                                if (!bFoundUtf8Error)
                                {
                                    cTemp2 = (char)(cTemp2 * 16);
                                }

                                if (d5 == '\0')
                                {
                                    bFoundUtf8Error = true;
                                }
                                else if ((d5 >= '0') && (d5 <= '9'))
                                {
                                    cTemp2 = (char)(cTemp2 + (d5 - '0'));
                                }
                                else if ((d5 >= 'A') && (d5 <= 'F'))
                                {
                                    cTemp2 = (char)(cTemp2 + ((d5 - 'A') + 10));
                                }
                                else if ((d5 >= 'a') && (d5 <= 'f'))
                                {
                                    cTemp2 = (char)(cTemp2 + ((d5 - 'a') + 10));
                                }
                                else
                                {
                                    bFoundUtf8Error = true;
                                }

                            }

                            char cTemp3 = (char)0;
                            if (d6 != '%')
                            {
                                bFoundUtf8Error = true;
                            }
                            else
                            {
                                if (d7 == '\0')
                                {
                                    bFoundUtf8Error = true;
                                }
                                else if ((d7 >= '0') && (d7 <= '9'))
                                {
                                    cTemp3 = (char)(d7 - '0');
                                }
                                else if ((d7 >= 'A') && (d7 <= 'F'))
                                {
                                    cTemp3 = (char)((d7 - 'A') + 10);
                                }
                                else if ((d7 >= 'a') && (d7 <= 'f'))
                                {
                                    cTemp3 = (char)((d7 - 'a') + 10);
                                }
                                else
                                {
                                    bFoundUtf8Error = true;
                                }

                                if (!bFoundUtf8Error)
                                {
                                    cTemp3 = (char)(cTemp3 * 16);
                                }

                                if (d8 == '\0')
                                {
                                    bFoundUtf8Error = true;
                                }
                                else if ((d8 >= '0') && (d8 <= '9'))
                                {
                                    cTemp3 = (char)(cTemp3 + (d8 - '0'));
                                }
                                else if ((d8 >= 'A') && (d8 <= 'F'))
                                {
                                    cTemp3 = (char)(cTemp3 + ((d8 - 'A') + 10));
                                }
                                else if ((d8 >= 'a') && (d8 <= 'f'))
                                {
                                    cTemp3 = (char)(cTemp3 + ((d8 - 'a') + 10));
                                }
                                else
                                {
                                    bFoundUtf8Error = true;
                                }

                            }

                            // On a bad sequence "???" is written and only the '%' is consumed, so
                            // the lead byte's two hex digits then pass through as plain
                            // characters. For example, "%E2x" gives "???E2x".
                            if (bFoundUtf8Error)
                            {
                                sTemp = sTemp + "???"; // utf-8 needs to be processed further.
                                i = i + 1;
                            }
                            else
                            {
                                int v = 0;
                                v += ((x - 224) * 4096);
                                v += ((cTemp2 - 128) * 64);
                                v += (cTemp3 - 128);

                                String u = "&#" + v + ";";
                                sTemp = sTemp + u;
                                // Success consumes nine characters, the three "%XX" groups.
                                i = i + 9;
                            }
                        }
                        else if (x >= 192)
                        {
                            // A lead byte from 192 to 223 needs one more "%XX" group. For
                            // "%C3%A9", x is 195 and cTemp2 is 169, so v = (3*64) + (169-128) =
                            // 233; the output is "&#233;" and six characters are consumed.
                            bool bFoundUtf8Error = false;

                            if ((i + 3) < sText.Length)
                            {
                                d3 = sText[i + 3];
                            }
                            else
                            {
                                d3 = (char)0;
                            }
                            if ((i + 4) < sText.Length)
                            {
                                d4 = sText[i + 4];
                            }
                            else
                            {
                                d4 = (char)0;
                            }
                            if ((i + 5) < sText.Length)
                            {
                                d5 = sText[i + 5];
                            }
                            else
                            {
                                d5 = (char)0;
                            }

                            char cTemp2 = (char)0;
                            if (d3 != '%')
                            {
                                bFoundUtf8Error = true;
                            }
                            else
                            {
                                if (d4 == '\0')
                                {
                                    bFoundUtf8Error = true;
                                }
                                else if ((d4 >= '0') && (d4 <= '9'))
                                {
                                    cTemp2 = (char)(d4 - '0');
                                }
                                else if ((d4 >= 'A') && (d4 <= 'F'))
                                {
                                    cTemp2 = (char)((d4 - 'A') + 10);
                                }
                                else if ((d4 >= 'a') && (d4 <= 'f'))
                                {
                                    cTemp2 = (char)((d4 - 'a') + 10);
                                }
                                else
                                {
                                    bFoundUtf8Error = true;
                                }

                                if (!bFoundUtf8Error)
                                {
                                    cTemp2 = (char)(cTemp2 * 16);
                                }

                                if (d5 == '\0')
                                {
                                    bFoundUtf8Error = true;
                                }
                                else if ((d5 >= '0') && (d5 <= '9'))
                                {
                                    cTemp2 = (char)(cTemp2 + (d5 - '0'));
                                }
                                else if ((d5 >= 'A') && (d5 <= 'F'))
                                {
                                    cTemp2 = (char)(cTemp2 + ((d5 - 'A') + 10));
                                }
                                else if ((d5 >= 'a') && (d5 <= 'f'))
                                {
                                    cTemp2 = (char)(cTemp2 + ((d5 - 'a') + 10));
                                }
                                else
                                {
                                    bFoundUtf8Error = true;
                                }

                            }

                            // A bad two-byte sequence writes its own marker text and, as in the
                            // three-byte case, consumes only the '%'.
                            if (bFoundUtf8Error)
                            {
                                sTemp = sTemp + "???utf-8problem???"; // utf-8 needs to be processed further.
                                i = i + 1;
                            }
                            else
                            {
                                int v = 0;
                                v += ((x - 192) * 64);
                                v += (cTemp2 - 128);

                                String u = "&#" + v + ";";
                                sTemp = sTemp + u;
                                i = i + 6;
                            }
                        }
                        else
                        {
                            // A byte below 192 is written as the character with that value: "%41"
                            // gives 'A' and "%20" gives a space.
                            sTemp = sTemp + cTemp;
                            i = i + 3;
                        }
                    }

                }
                else if ((c == '+') && (bConvertPlusSignsToSpaces == true))
                {
                    // With the flag false, '+' takes the plain-character branch and is kept as it
                    // is.
                    sTemp = sTemp + " ";
                    i = i + 1;
                }
                else
                {
                    // Any raw character above 127 is written as a numeric entity, so the result
                    // holds only ASCII. For example, 'é' becomes "&#233;".
                    if ((int)c > 127)
                    {
                        String sasc = "&#" + ((int)c) + ";";
                        sTemp = sTemp + sasc;
                        i = i + 1;

                    }
                    else
                    {
                        sTemp = sTemp + c;
                        i = i + 1;
                    }
                }

                // Every branch moves i forward by at least one, so the loop always ends. A step
                // past the end, such as the jump after a "%XX" group near it, still ends the loop
                // because of the >= test.
                if (i >= sText.Length)
                {
                    bDone = true;
                }

            }

            return sTemp;
        }
        /// <summary>
        /// Closes a cell by editing the last entry instead of adding a new one. A trailing "\r" is
        /// dropped and "&lt;/td&gt;\r" appended, so "&lt;td&gt;hello\r" becomes
        /// "&lt;td&gt;hello&lt;/td&gt;\r". An empty list or a null last entry is left unchanged; a
        /// last entry that is not a String throws at the cast.
        /// </summary>
        public void ConcludeHtmlTableCell(ArrayList responseBodyArrayList)
        {
            if (responseBodyArrayList.Count > 0)
            {
                String sTemp = "";
                String sTemp2 = (String)responseBodyArrayList[responseBodyArrayList.Count - 1];

                if (sTemp2 != null)
                {
                    if (sTemp2.EndsWith("\r"))
                    {
                        sTemp = sTemp2.Substring(0, sTemp2.Length - 1);
                    }
                    else
                    {
                        sTemp = sTemp2;
                    }

                    sTemp = sTemp + "</td>\r";

                    responseBodyArrayList[responseBodyArrayList.Count - 1] = sTemp;
                }

            }
        }
        /// <summary>
        /// Finishes the page body in a fixed order: sidebars first, then the trailer, then the form
        /// close when bNeedToConcludeForm is set. bCentering is used only for the form close.
        /// </summary>
        public void ConcludeHtmlFile(Boolean bNeedToConcludeForm, Boolean bCentering, int iSpacer, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iForType = -99;
            int iLevel = -99;

            // Type and Level stay -99 when absent. When present they must be boxed ints, because
            // the cast unboxes and throws otherwise.
            if (userHash.Contains("Type"))
            {
                iForType = (int)(userHash["Type"]);
            }
            if (userHash.Contains("Level"))
            {
                iLevel = (int)(userHash["Level"]);
            }

            AppendHtmlLeftAndRightSidebars(userHash, responseBodyArrayList);
            AppendHtmlTrailer(iSpacer, userHash, responseBodyArrayList);
            if (bNeedToConcludeForm)
            {
                ConcludeHtmlForm(bCentering, responseBodyArrayList);
            }
            return;
        }
        /// <summary>
        /// Appends the page trailer. userHash["TRV"] must be an ArrayList whose first element is a
        /// boxed int handling mode. Any elements after it are extra trailers, which
        /// AppendTrailersFromTrailerArrayList writes before the default trailer in the ABOVE,
        /// NORMALLY and SUPPRESS modes and after it in the BELOW mode. The default trailer, made of
        /// a spacer, a divider, optional trailer text and up to four icon cells, is left out only
        /// in SUPPRESS mode.
        /// </summary>
        public void AppendHtmlTrailer(int iSpacer, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList trailerArrayList = (ArrayList)userHash["TRV"];
            // A missing "TRV" entry, or an empty list, throws here.
            int iTrailerHandling = (int)trailerArrayList[0];
            if (trailerArrayList.Count > 1)
            {
                if ((iTrailerHandling == c.POSITION_ITEM_ABOVE) || (iTrailerHandling == c.POSITION_ITEM_NORMALLY) || (iTrailerHandling == c.POSITION_ITEM_SUPPRESS))
                {
                    AppendTrailersFromTrailerArrayList(userHash, responseBodyArrayList);
                }
            }

            if (iTrailerHandling != c.POSITION_ITEM_SUPPRESS)
            {
                String sStringAboutClosings = null;

                String sDefaultHTTPSite = c.sSerfWebDirectoryURL;
                ArrayList trailerCellArrayList = new ArrayList(32);

                AppendHtmlTransparentSpacer(iSpacer, userHash, responseBodyArrayList);
                BeginHtmlSizedTable(c.bCenteringDueToSidebar, 0, 0, 0, 0, "", "", responseBodyArrayList);

                AppendHtmlDivider(3, userHash, responseBodyArrayList);

                sStringAboutClosings = "</td></tr>\r";
                responseBodyArrayList.Add(sStringAboutClosings);

                String sTrailerText;
                sTrailerText = (String)userHash["TrailerText"];

                // The trailer text gets its own row whenever the key is present, even if its value
                // is an empty string.
                if (sTrailerText != null)
                {
                    sStringAboutClosings = "<tr><td>\r";
                    responseBodyArrayList.Add(sStringAboutClosings);

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTrailerText, true, responseBodyArrayList);

                    sStringAboutClosings = "</td></tr>\r";
                    responseBodyArrayList.Add(sStringAboutClosings);
                }

                ConcludeHtmlTable(responseBodyArrayList, c.bCenteringDueToSidebar);
                // sStringAboutClosings holds "</td></tr>\r" on both paths, so that closing string
                // is appended once more after the table.
                responseBodyArrayList.Add(sStringAboutClosings);

                String sStringToAppendToFile = "";

                String p1 = "";
                String p2 = "";
                String p3 = "";
                String p4 = "";
                String p5 = "";
                String p6 = "";
                String p7 = "";
                String p8 = "";
                String p9 = "";

                int iNumberOfCells = 0;

                int i = 0;

                // A first pass counts the keys TrailerIcon1 to TrailerIcon4 that are non-blank
                // after trimming, so that 610 pixels can be split evenly. Three icons give 610/3 =
                // 203 per cell, by integer division.
                for (i = 1; i <= 4; i++)
                {
                    p1 = "TrailerIcon" + i;

                    p5 = (String)userHash[p1];

                    if ((p5 != null) && (p5.Trim().CompareTo("") != 0))
                    {
                        iNumberOfCells++;
                    }
                }

                int iTrailerWidth = 0;

                // With no icons the width stays 0 and the division is skipped, so there is no
                // division by zero.
                if (iNumberOfCells > 0)
                {
                    iTrailerWidth = 610 / iNumberOfCells;
                }

                for (i = 1; i <= 4; i++)
                {
                    // For icon N the keys read are TrailerIconN, TrailerIconNLink,
                    // TrailerIconNWidth, TrailerIconNHeight and TrailerIconNAltText.
                    p1 = "TrailerIcon" + i;

                    p2 = p1 + "Link";

                    p3 = p1 + "Width";

                    p4 = p1 + "Height";

                    p5 = (String)userHash[p1];

                    p6 = (String)userHash[p2];

                    p7 = (String)userHash[p3];

                    p8 = (String)userHash[p4];

                    p9 = "<img src=\"";

                    // A source that does not start with "http", in any case, is treated as
                    // relative and prefixed with sDefaultHTTPSite.
                    if ((p5 != null) && !p5.ToLower().StartsWith("http"))
                    {
                        p9 += sDefaultHTTPSite;
                    }

                    p9 = p9 + p5 + "\" border=0";

                    if (p7 != null && (p7.CompareTo("") != 0))
                    {
                        p9 = p9 + " width=" + p7;
                    }

                    if (p8 != null && (p8.CompareTo("") != 0))
                    {
                        p9 = p9 + " height=" + p8;
                    }

                    String sAltIndex;
                    sAltIndex = p1 + "AltText";

                    // p9 is still an open tag with no '>' when it is handed to AppendAltTextTag.
                    p9 = AppendAltTextTag(p9, sAltIndex, userHash);

                    // Only icons with a non-empty source get a cell. Cells are collected in
                    // trailerCellArrayList so that the icon table is opened only after the cells
                    // are known.
                    if ((p5 != null) && (p5.CompareTo("") != 0))
                    {
                        iNumberOfCells++;

                        sStringToAppendToFile = "<td align=\"center\" valign=\"middle\" width=" + iTrailerWidth + ">";
                        trailerCellArrayList.Add(sStringToAppendToFile);

                        // A null link or the value "-1" gives a bare image with no anchor.
                        if ((p6 == null) || (p6.Equals("-1")))
                        {
                            sStringToAppendToFile = p9;
                        }
                        else
                        {
                            sStringToAppendToFile = "<a href=\"";
                            if ((!p6.ToLower().StartsWith("http")) && (!p6.ToLower().StartsWith("news")) && (!p6.ToLower().StartsWith("mailto")))
                            {
                                sStringToAppendToFile = sStringToAppendToFile + "http://" + c.sMyIPAddress + "/Default.aspx?";
                            }
                            sStringToAppendToFile = sStringToAppendToFile + p6 + "\">" + p9 + "</a>";
                        }
                        sStringToAppendToFile = sStringToAppendToFile + "</td>\r";
                        trailerCellArrayList.Add(sStringToAppendToFile);
                    }
                }

                // The icon row goes into a table of fixed width "610", which matches the per-cell
                // width worked out above.
                if (iNumberOfCells != 0)
                {
                    BeginHtmlSizedTable(c.bCenteringDueToSidebar, 0, 0, 0, iNumberOfCells, "610", "", responseBodyArrayList);

                    sStringToAppendToFile = "<tr>\r";
                    responseBodyArrayList.Add(sStringToAppendToFile);

                    for (int u = 0; u < trailerCellArrayList.Count; u++)
                    {
                        responseBodyArrayList.Add(trailerCellArrayList[u]);
                    }

                    sStringToAppendToFile = "</tr>\r";
                    responseBodyArrayList.Add(sStringToAppendToFile);

                    ConcludeHtmlTable(responseBodyArrayList, c.bCenteringDueToSidebar);
                }
            }

            if ((trailerArrayList.Count > 1) && (iTrailerHandling == c.POSITION_ITEM_BELOW))
            {
                AppendTrailersFromTrailerArrayList(userHash, responseBodyArrayList);
            }

        }
        /// <summary>
        /// Finishes the page with a spacer of 14, no form close and no form centering. It then
        /// calls CreateHtmlHeader with bSendCookie true so the TOKEN cookie is set, passing
        /// bScanBodyForHeads through.
        /// </summary>
        public void ConcludeHtmlFileAndCreateHeaders(Boolean bScanBodyForHeads, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ConcludeHtmlFile(false, false, 14, userHash, responseBodyArrayList);
            CreateHtmlHeader(true, false, bScanBodyForHeads, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// Parses "name=value&amp;name=value" form data, whose text may be split anywhere across
        /// the entries of requestArrayList, and stores each decoded pair in requestFormHash. A
        /// two-state machine carries partial names and values from one entry to the next: a name
        /// ends at '=' and a value ends at '&amp;'. For the entries "a=1&amp;b" and "=x%20y", "a"
        /// maps to "1" and "b" maps to "x y".
        /// </summary>
        public void ParseRequestVarNamesAndValuesIntoHash(Hashtable requestFormHash, ArrayList requestArrayList)
        {
            String sString = "";
            String sName = "";
            String sValue = "";
            Boolean bReadingFormVarNames = true;
            Boolean bReadingFormVarValues = false;
            int i = 0;
            int iLocationOfEndMark = -1;
            int iLocationOfAmpersand = -1;

            while (i < requestArrayList.Count)
            {
                // Each entry is appended to any text not yet consumed. Every inner pass empties
                // sString, so partial text is kept in sName and sValue.
                sString = sString + requestArrayList[i++];

                while (sString.Length > 0)
                {
                    if (bReadingFormVarNames == true)
                    {
                        // Only '=' ends a name, so a '&' met while reading a name stays part of
                        // it: "x&a=1" gives the name "x&a".
                        iLocationOfEndMark = sString.IndexOf("=");

                        if (iLocationOfEndMark == -1)
                        {
                            sName = sName + sString;
                            sString = "";
                        }
                        else
                        {
                            sName = sName + sString.Substring(0, iLocationOfEndMark);
                            sString = sString.Substring(iLocationOfEndMark + 1);
                            bReadingFormVarNames = false;
                            bReadingFormVarValues = true;
                        }
                    }
                    else if (bReadingFormVarValues == true)
                    {
                        iLocationOfAmpersand = sString.IndexOf("&");

                        if (iLocationOfAmpersand == -1)
                        {
                            sValue = sValue + sString;
                            sString = "";
                        }
                        else
                        {
                            sValue = sValue + sString.Substring(0, iLocationOfAmpersand);

                            // Remove before Add lets a repeated name replace the earlier value,
                            // since Hashtable.Add throws on a duplicate key. Names and values are
                            // decoded with '+' read as a space.
                            requestFormHash.Remove(ConvertHtmlHexCodesToChars(sName, true));
                            requestFormHash.Add(ConvertHtmlHexCodesToChars(sName, true), ConvertHtmlHexCodesToChars(sValue, true));

                            sName = "";
                            sValue = "";
                            bReadingFormVarValues = false;
                            bReadingFormVarNames = true;

                            sString = sString.Substring(iLocationOfAmpersand + 1);
                        }
                    }

                }
            }

            // The last pair has no closing '&' and is stored here. A trailing name with no '=' is
            // stored with an empty value.
            if (sName.Length > 0)
            {
                requestFormHash.Remove(ConvertHtmlHexCodesToChars(sName, true));
                requestFormHash.Add(ConvertHtmlHexCodesToChars(sName, true), ConvertHtmlHexCodesToChars(sValue, true));
            }
        } // end of "ParseRequestVarNamesAndValuesIntoHash"
        /// <summary>
        /// Writes a centered heading of size +2, followed by the message text.
        /// </summary>
        public void CreateHtmlErrorMessage(String sMessage, Boolean bCookie, Hashtable userHash, ArrayList ArrayList)
        {

            AppendHtmlHeading("Serf Error Message", true, false, 2, userHash, ArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, ArrayList);

            return;
        }
        /// <summary>
        /// Gets the HttpResponse stored in userHash. Only when bSendCookie is set, it adds a cookie
        /// named "TOKEN" holding the number returned by States.updateStateInfo; with bSendCookie
        /// false it writes nothing.
        /// </summary>
        public void CreateHtmlHeader(Boolean bSendCookie, Boolean bWebRequest, Boolean bScanBodyForHeads, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpResponse r;

            r = (HttpResponse)userHash["HttpResponse"];

            long lToken = 0;

            if (bSendCookie)
            {
                States s = new States();
                lToken = s.updateStateInfo(userHash, responseBodyArrayList);
                HttpCookie mycookie = new HttpCookie("TOKEN", (lToken.ToString()));
                r.AppendCookie(mycookie);
            }
        }
        /// <summary>
        /// Moves each "&lt;head&gt;...&lt;/head&gt;" section found in the response body into the
        /// list at userHash["RHAL"] and rebuilds the body from what is left. Entries are joined
        /// into a running string and passed through a state machine. In body text it looks for
        /// "&lt;textarea" and "&lt;head&gt;"; inside a textarea it waits for "&lt;/textarea&gt;";
        /// inside a head it collects text until "&lt;/head&gt;". Each head gets its own piece list
        /// in headFuBarArrayList, and heads whose text matches once line breaks are removed are
        /// written only once.
        /// </summary>
        public void CreateHeadArrayListFromAnyHeadsInBodyArrayList(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sTemp = "";
            int iTemp = -1;
            int i = 0;

            ArrayList rHeadArrayList;

            // RHAL is cleared first, so it is emptied even when the method returns early below.
            rHeadArrayList = (ArrayList)userHash["RHAL"];
            rHeadArrayList.Clear();

            ArrayList bodyPiecesArrayList;
            bodyPiecesArrayList = new ArrayList();

            ArrayList headPiecesArrayList;
            headPiecesArrayList = new ArrayList();

            ArrayList headFuBarArrayList;
            headFuBarArrayList = new ArrayList();

            // Index 0 holds a list that starts empty, and each "<head>" found in body text appends
            // a new list after it.
            headFuBarArrayList.Add(headPiecesArrayList);

            int iStillInHead = 1;
            int iInBodyText = 2;
            int iInTextArea = 3;
            int iOutOfHeadCompletely = 4;

            int iState = iInBodyText;

            String sThingStillInString = "";

            String sNoHeadStuff = "";

            int iCurrentThing = -1;

            bool bFinished = false;

            int iLocationOfStartOfTextArea = -1;
            int iLocationOfEndOfTextArea = -1;

            // iCurrentThing runs past the last entry so that leftover text is still processed. The
            // loop ends only once every entry has been used and nothing is left over.
            if (responseBodyArrayList.Count > 0)
            {
                while (bFinished == false)
                {
                    iCurrentThing++;
                    if (iCurrentThing < responseBodyArrayList.Count)
                    {
                        sThingStillInString = sThingStillInString + (String)responseBodyArrayList[iCurrentThing];
                    }
                    else
                    {
                        if (sThingStillInString.Length == 0)
                        {
                            bFinished = true;
                        }
                    }

                    if (bFinished == false)
                    {
                        if (iState == iStillInHead)
                        {
                            iTemp = sThingStillInString.ToLower().IndexOf("</head>");

                            if (iTemp == -1)
                            {
                                headPiecesArrayList.Add(sThingStillInString);
                                sThingStillInString = "";
                            }
                            else
                            {
                                iState = iInBodyText;

                                sNoHeadStuff = sThingStillInString.Substring(0, iTemp); // grabs stuff before end of head
                                if (sNoHeadStuff.Length > 0)
                                {
                                    headPiecesArrayList.Add(sNoHeadStuff);
                                }

                                sNoHeadStuff = sThingStillInString.Substring(iTemp + 7); // get stuff after "</head>"
                                if (sNoHeadStuff.Length > 0)
                                {
                                    bodyPiecesArrayList.Add(sNoHeadStuff);
                                }

                                sThingStillInString = "";
                            }
                        }
                        else if (iState == iInBodyText)
                        {
                            // Both searches run on a lower-cased copy, so the case of the tags
                            // does not matter.
                            iLocationOfStartOfTextArea = sThingStillInString.ToLower().IndexOf("<textarea");
                            iTemp = sThingStillInString.ToLower().IndexOf("<head>");

                            // Whichever of a textarea or a head starts first is handled first, so a
                            // "<head>" inside a textarea's text stays in the body.
                            if ((iLocationOfStartOfTextArea != -1) && ((iTemp == -1) || (iLocationOfStartOfTextArea < iTemp)))
                            {
                                iState = iInTextArea;

                                // The end tag is searched for from the textarea's start. If it is
                                // not there, the rest of this text goes to the body and state
                                // iInTextArea carries the wait into later entries. The 11 added is
                                // the length of "</textarea>", so the closing tag stays with the
                                // body piece.
                                iLocationOfEndOfTextArea = sThingStillInString.ToLower().IndexOf("</textarea>", iLocationOfStartOfTextArea);
                                if (iLocationOfEndOfTextArea == -1)
                                {
                                    bodyPiecesArrayList.Add(sThingStillInString);
                                    sThingStillInString = "";
                                }
                                else
                                {
                                    sNoHeadStuff = sThingStillInString.Substring(0, iLocationOfEndOfTextArea + 11); // grabs stuff through end of textarea
                                    if (sNoHeadStuff.Length > 0)
                                    {
                                        bodyPiecesArrayList.Add(sNoHeadStuff);
                                    }
                                    iState = iInBodyText;
                                    sThingStillInString = sThingStillInString.Substring(iLocationOfEndOfTextArea + 11);
                                }
                            }
                            else if (iTemp != -1)
                            {
                                // A "<head>" switches to collecting a new head. Text before it
                                // goes to the body and the 6 characters of "<head>" are dropped,
                                // so the head pieces hold only the content between the tags.
                                iState = iOutOfHeadCompletely;

                                headFuBarArrayList.Add(new ArrayList());
                                headPiecesArrayList = (ArrayList)headFuBarArrayList[headFuBarArrayList.Count - 1];

                                sNoHeadStuff = sThingStillInString.Substring(0, iTemp); // grabs stuff before start
                                if (sNoHeadStuff.Length > 0)
                                {
                                    bodyPiecesArrayList.Add(sNoHeadStuff);
                                }

                                sThingStillInString = sThingStillInString.Substring(iTemp + 6); // get stuff after "<head>"
                            }
                            else
                            {
                                bodyPiecesArrayList.Add(sThingStillInString);
                                sThingStillInString = "";
                            }
                        }
                        else if (iState == iOutOfHeadCompletely)
                        {
                            // Inside a head, pieces are added until "</head>" appears. Its 7
                            // characters are dropped, and the text after it is scanned as body
                            // text on the next pass.
                            iTemp = sThingStillInString.ToLower().IndexOf("</head>");

                            if (iTemp == -1)
                            {
                                headPiecesArrayList.Add(sThingStillInString);
                                sThingStillInString = "";
                            }
                            else
                            {
                                sNoHeadStuff = sThingStillInString.Substring(0, iTemp); // grabs stuff before end of head
                                if (sNoHeadStuff.Length > 0)
                                {
                                    headPiecesArrayList.Add(sNoHeadStuff);
                                }

                                iState = iInBodyText;
                                sThingStillInString = sThingStillInString.Substring(iTemp + 7); // get stuff after "</head>"
                            }
                        }
                        else if (iState == iInTextArea)
                        {
                            // A textarea that spans several entries is passed to the body piece by
                            // piece until its close tag appears.
                            iLocationOfEndOfTextArea = sThingStillInString.ToLower().IndexOf("</textarea>");

                            if (iLocationOfEndOfTextArea == -1)
                            {
                                bodyPiecesArrayList.Add(sThingStillInString);
                                sThingStillInString = "";
                            }
                            else
                            {
                                sNoHeadStuff = sThingStillInString.Substring(0, iLocationOfEndOfTextArea + 11); // grabs stuff through end of textarea
                                if (sNoHeadStuff.Length > 0)
                                {
                                    bodyPiecesArrayList.Add(sNoHeadStuff);
                                }
                                iState = iInBodyText;
                                sThingStillInString = sThingStillInString.Substring(iLocationOfEndOfTextArea + 11);
                            }
                        }
                    }

                }
            }

            // If the text ended inside a head, the method stops here: the body list is left as it
            // was and RHAL stays empty.
            if (iState == iOutOfHeadCompletely)
            {
                return;
            }

            // The body list is cleared here and refilled from bodyPiecesArrayList at the end.
            responseBodyArrayList.Clear();

            String sOneHeadAtATime = "";

            ArrayList uniqueHeadItemTextHolder;
            uniqueHeadItemTextHolder = new ArrayList();

            // Each head's pieces are joined with "\r" and "\n" removed. That text is used only for
            // duplicate checks; the pieces written to RHAL keep their line breaks.
            for (int j = 0; j < headFuBarArrayList.Count; j++)
            {
                sOneHeadAtATime = "";
                headPiecesArrayList = (ArrayList)headFuBarArrayList[j];
                for (int s = 0; s < headPiecesArrayList.Count; s++)
                {
                    String sTempHeadString = (String)headPiecesArrayList[s];
                    sTempHeadString = RemoveAllSubstringsFromString(sTempHeadString, "\n", false, responseBodyArrayList);
                    sTempHeadString = RemoveAllSubstringsFromString(sTempHeadString, "\r", false, responseBodyArrayList);
                    sOneHeadAtATime = sOneHeadAtATime + sTempHeadString;
                }
                uniqueHeadItemTextHolder.Add(sOneHeadAtATime);
            }

            for (int j = 0; j < headFuBarArrayList.Count; j++)
            {
                headPiecesArrayList = (ArrayList)headFuBarArrayList[j];

                sOneHeadAtATime = (String)uniqueHeadItemTextHolder[j];

                bool bAddThisCollectionOfHeadPieces = true;

                // Head j is skipped when its text equals that of an earlier head at index 1 or
                // above. With heads A, B, A at indices 1 to 3, index 3 matches index 1 and is
                // dropped. Indices 0 and 1 are always written.
                if ( j> 1)
                {
                    for (int k = j - 1; k > 0; k--)
                    {
                        String sTempTempTemp = (String)uniqueHeadItemTextHolder[k];

                        if (sTempTempTemp.Equals(sOneHeadAtATime))
                        {
                            bAddThisCollectionOfHeadPieces = false;
                        }
                    }
                }

                if (bAddThisCollectionOfHeadPieces)
                {
                    for (int s = 0; s < headPiecesArrayList.Count; s++)
                    {
                        sTemp = (String)headPiecesArrayList[s];
                        rHeadArrayList.Add(sTemp);
                    }
                }
            }

            // The body is rebuilt from the non-head pieces in their original order.
            for (i = 0; i < bodyPiecesArrayList.Count; i++)
            {
                sTemp = (String)bodyPiecesArrayList[i];
                responseBodyArrayList.Add(sTemp);
            }

            uniqueHeadItemTextHolder.Clear();
            uniqueHeadItemTextHolder = null;

            headFuBarArrayList = null;

        } //end of "CreateHeadArrayListFromAnyHeadsInBodyArrayList"
    }
}
