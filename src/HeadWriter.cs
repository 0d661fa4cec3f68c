/*
 * Writes the page's head content. HeadWriter's Render first emits a title, taken from c.sTitleBar
 * when that is set, otherwise from the decoded query string or a fixed greeting. It then fetches
 * the visitor's state values through Utility. When those values name a nonzero style, it reads
 * that style's HtmlHead value from the Styles table. A nonempty value is loaded from long-string
 * storage if it starts with the ~~file~~ marker, then decoded, checked by VerifyHtmlInString and
 * given its special codes from the user's ID, course, type and CD info, and finally written after
 * the title.
 */
namespace Serf
{
    using System;
    using System.Collections;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [ 
        ToolboxData("<{0}:HeadWriter runat=server></{0}:HeadWriter>")
            ]
        public class HeadWriter : System.Web.UI.Control
        {
            protected override void Render(HtmlTextWriter output)
            {
                Utility utl;
                Hashtable ht;
                int iUserID;
                int iType;
                short iChosenLevel;
                long lTime;
                int iCourse;
                int iSyllabus;
                int iEvent;
                int iStyle;
                int iCalendar;
                utl = new Utility();
                ht = new Hashtable();
                string sUrl;
                string sQuery;
                int i;
                // Output the title based on the query string's value if there
                // is a query:
                sUrl			= Context.Request.RawUrl;
                // For example, a RawUrl of /Default.aspx?editTranslationSection leaves sUrl as
                // editTranslationSection, and a URL without a question mark leaves it empty.
                sUrl			= utl.ConvertHtmlHexCodesToChars(sUrl,false);
                i               = sUrl.IndexOf("?");
                if (i==-1)  {
                    sUrl        = "";
                } else {
                    sUrl        = sUrl.Substring(i+1);
                }
                string sHeader;
                sHeader = "<title>";
                if (c.sTitleBar!=null) 
                { 
                    sHeader += c.sTitleBar;
                } 
                else 
                { 
                    if ( sUrl.CompareTo("")==0 ) 
                    {
                        sHeader += "Serf's Up!";
                    } 
                    else 
                    {
                        // The query comes from the request and lands inside the title element, so
                        // it is HTML-encoded first; for example, a query abc yields
                        // <title>Serfabc</title>, with no space after Serf.
                        sHeader = sHeader+"Serf"+HttpUtility.HtmlEncode(sUrl);
                    } 
                }
                sHeader += "</title>\r";
                output.Write(sHeader);
                // Next, look for a valid Style from the States table:
                int iStyleID;
                string sHtmlHead;
                object oResult;
                iUserID = 0;
                iType                   = 0;
                iChosenLevel            = 0;
                iCourse                 = 0;
                iSyllabus               = 0;
                iEvent                  = 0;
                iStyle                  = 0;
                iCalendar               = 0;
                Hashtable userHash2;
                userHash2 = new Hashtable();
                // the visitor's States row is found by the address the controller keeps as URL
                ht.Add("URL",Context.Request.UserHostAddress);
                // The returned table replaces the empty one made above. A null or empty result
                // skips everything below, so only the title is written.
                userHash2 = utl.GetUserStateValuesFromStatesTable(ht,Context.Request);
                if (userHash2!=null) {
                    if (userHash2.Count > 0) {
                        // Unboxing needs the exact stored type: iUserType and iChosenLevel must be
                        // boxed shorts, lTime a long and the rest ints, or the cast throws
                        // InvalidCastException.
                        iUserID = (int)userHash2["iUserID"];
                        iType = (short)userHash2["iUserType"];
                        iChosenLevel = (short)userHash2["iChosenLevel"];
                        lTime = (long)userHash2["lTime"];
                        iCourse = (int)userHash2["iCourse"];
                        iSyllabus = (int)userHash2["iSyllabus"];
                        iEvent = (int)userHash2["iEvent"];
                        iStyle = (int)userHash2["iStyle"];
                        iCalendar = (int)userHash2["iCalendar"];
                        // See if there is an HtmlHead translation for this user:
                        sHtmlHead = "";
                        iStyleID = iStyle;
                        // A style of 0 skips the Styles query, which leaves sHtmlHead empty so
                        // that nothing more is written.
                        if (iStyle!=0) {
                            sQuery = "Select Value from Styles where StyleID = "
                                +iStyleID+" and Parameter = 'HtmlHead'";
                            oResult = utl.SubmitSqlExecuteScalar(sQuery,ht);
                            if (oResult!=null) {
                                sHtmlHead = (string)oResult;
                                sHtmlHead = sHtmlHead.Trim();
                            }
                        }	// end of necessary to search Styles Table
                        // If there is a custom HtmlHead, process it:
                        if (sHtmlHead.CompareTo("")!=0) {
                            ArrayList stringsArrayList;
                            stringsArrayList = new ArrayList();
                            // The ~~file~~ prefix is 8 characters long, so for example
                            // ~~file~~Head.txt passes Head.txt, and the fetched text replaces the
                            // marker.
                            if (sHtmlHead.StartsWith("~~file~~")) {
                                sHtmlHead = utl.GetSegmentsFromLongStringIntoString(sHtmlHead.Substring(8),
                                                                                    false,ht,stringsArrayList);
                            }
                            sHtmlHead = utl.ConvertHtmlHexCodesToChars(sHtmlHead,false);
                            string sErrorMessage;
                            sErrorMessage = utl.VerifyHtmlInString(sHtmlHead, ht, stringsArrayList);
                            if (sErrorMessage!=null) {
                                // When verification fails, the error text replaces the head but
                                // still goes through code replacement and is written below, so the
                                // message appears in the page head.
                                sHtmlHead="Please tell your instructor about this html error in the broadcast message: "
                                    +sErrorMessage;
                            }
                            // These keys join the URL entry already in ht, and GetCdInfo and
                            // ReplaceSerfSpecialCodesInText read them from there; Hashtable.Add
                            // throws if a key is already present.
                            ht.Add("ID",iUserID);
                            ht.Add("Course",iCourse);
                            ht.Add("Type",iType);
                            string sCd;
                            sCd = utl.GetCdInfo(ht);
                            ht.Add("CD",sCd);
                            sHtmlHead = utl.ReplaceSerfSpecialCodesInText(sHtmlHead,ht,stringsArrayList);
                            output.Write(sHtmlHead+"\r");
                        }	// end of there is a custom HtmlHead for this user
                    }	    // end if there was states data for this sessionID
                }   // end if states hashtable is not null
            }
    }
}
