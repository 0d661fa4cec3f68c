/*
 * Writes the body of each page request. BodyWriter's Render numbers the request and hands the
 * HttpContext, the number and a fresh per-request Hashtable to Utility.ProcessSerfRequest.
 * Afterwards it either stops early, when that call has added the ServedLocalFile key, or it logs
 * the request into History and writes out the strings the call left under the RBAL key. Both paths
 * remove the request's entries, keyed by the request number as a string, from three collections
 * reached through c. Trace messages mark each stage when c.bSystemTrace is set.
 */
namespace Serf
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;

    [ 
            ToolboxData("<{0}:BodyWriter runat=server></{0}:BodyWriter>"),
            Description("Serf body writer control. Displays the body of Serf pages."),
            Designer(typeof(SerfBodyWriterDesigner))
            ]
        public class BodyWriter : System.Web.UI.Control
        {
            protected override void Render(HtmlTextWriter output)
            {
                HttpRequest		httpRequest;
                HttpResponse	httpResponse;
                Hashtable		userHash;
                string			sOut;
                long			lCounter;
                httpRequest			= Context.Request;
                httpResponse		= Context.Response;
                userHash = new Hashtable();
                sOut				= "";
                // Interlocked.Increment reads and increments in one atomic step, so concurrent
                // requests each get a distinct number; for example, a stored value of 41 gives
                // this request 42 and leaves 42 stored.
                lCounter			= System.Threading.Interlocked.Increment(ref c.lRequestCounter);
                userHash.Add("RequestCounter",lCounter);
                Utility serfUtl = new Utility();
                if (c.bSystemTrace) {
                    string sStartMessage;
                    sStartMessage = "Request "+lCounter+" began at "+DateTime.Now.ToLongTimeString();
                    serfUtl.WriteTraceMessage(sStartMessage,userHash);
                }
                // The Utility function ProcessSerfRequest is the principal controller
                // and response manufacturer:
                serfUtl.ProcessSerfRequest(Context,lCounter,userHash);
                // When ProcessSerfRequest adds ServedLocalFile, history logging and the RBAL
                // output loop are both skipped, and only the tracking entries are cleaned up.
                if (userHash.ContainsKey("ServedLocalFile")) {
                    if (c.bSystemTrace) {
                        string sEndMessage;
                        sEndMessage = "Request "+lCounter+" finished serving local file at "+DateTime.Now.ToLongTimeString();
                        serfUtl.WriteTraceMessage(sEndMessage,userHash);
                    }
                    // The same three removals close the normal path as well, so any new early
                    // return must repeat them or this request number's entries stay behind.
                    c.currentCommandProcessingHashtable.Remove(lCounter.ToString());
                    c.currentCommandUrlSourceHashtable.Remove(lCounter.ToString());
                    c.currentCommandProcessingTimestampHashtable.Remove(lCounter.ToString());
                    return;
                }
                if (c.bSystemTrace) {
                    string sStartMessage;
                    sStartMessage = "Request "+lCounter+" started outputting at "+DateTime.Now.ToLongTimeString();
                    serfUtl.WriteTraceMessage(sStartMessage,userHash);
                }
                ArrayList responseBodyArrayList;
                int iLength;
                int i;
                // On this path ProcessSerfRequest must have stored an ArrayList under RBAL, and
                // every element is cast to string when it is written.
                responseBodyArrayList = (ArrayList)userHash["RBAL"];
                History hst;
                hst = new History();
                // History is logged before output while the list still holds the whole response;
                // the Clear further down empties it only after it has been written.
                hst.logThisRequestIntoHistory(userHash,responseBodyArrayList);
                iLength = responseBodyArrayList.Count;
                for (i=0;i<iLength;i++) {
                    sOut	= (string)responseBodyArrayList[i];
                    httpResponse.Write(sOut);
                }
                c.currentCommandProcessingHashtable.Remove(lCounter.ToString());
                c.currentCommandUrlSourceHashtable.Remove(lCounter.ToString());
                c.currentCommandProcessingTimestampHashtable.Remove(lCounter.ToString());
                responseBodyArrayList.Clear();
                if (c.bSystemTrace) {
                    string sEndMessage;
                    sEndMessage = "Request "+lCounter+" finished at "+DateTime.Now.ToLongTimeString();
                    serfUtl.WriteTraceMessage(sEndMessage,userHash);
                }
                userHash.Clear();
            }   // end of function Render
    }   // end of class BodyWriter

        public class SerfBodyWriterDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h1>Serf Body</h1><hr/><hr/>";
            }
        }
}   // end of namespace Serf
