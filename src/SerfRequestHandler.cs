/*
 * Handles each web request by taking a number from a shared counter and letting
 * Utility.ProcessSerfRequest fill a per-request Hashtable. If that table then holds
 * "ServedLocalFile", the handler stops early. Otherwise it writes an HTML page around the "RHAL"
 * head fragments and "RBAL" body fragments. On either path it removes the request's entries from
 * three shared tables keyed by the counter as a string, and it writes trace messages when
 * c.bSystemTrace is set.
 */
using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;

namespace Serf
{
    /// <summary>
    /// Makes Serf compatible with IIS by providing an HttpHandler.
    /// </summary>
    public class SerfRequestHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;
            // userHash belongs to this request alone and is handed to ProcessSerfRequest, which
            // must leave either the "ServedLocalFile" flag or the "RHAL" and "RBAL" lists that the
            // code below reads.
            Hashtable userHash = new Hashtable();
            String temp = "";
            // Interlocked.Increment adds and reads in one atomic step, so concurrent requests
            // never receive the same number; that number keys both the trace messages and the
            // shared-table cleanup.
            long lRequestCounter = System.Threading.Interlocked.Increment(ref c.lRequestCounter);
            userHash.Add("RequestCounter", lRequestCounter);
            Utility util = new Utility();

            ArrayList rHal;
            ArrayList rBal;

            if(c.bSystemTrace)
            {
                String message = "Request " + lRequestCounter + " began at "
                                 + DateTime.Now.ToLongTimeString();
                util.WriteTraceMessage(message, userHash);
            }

            util.ProcessSerfRequest(context, lRequestCounter, userHash);

            // Serf has rendered a local file on the server, there is nothing further to do.
            if (userHash.ContainsKey("ServedLocalFile"))
            {
                	if(c.bSystemTrace)
                	{
                    		String message = "Request " + lRequestCounter 
                                     + " finished serving local file at "
                                     + DateTime.Now.ToLongTimeString();
                    		util.WriteTraceMessage(message, userHash);
                	}

                // These removals use the same string key as the normal path below, and
                // Hashtable.Remove ignores a key that is absent.
                c.currentCommandProcessingHashtable.Remove(lRequestCounter.ToString());
                c.currentCommandUrlSourceHashtable.Remove(lRequestCounter.ToString());
                c.currentCommandProcessingTimestampHashtable.Remove(lRequestCounter.ToString());
                // Returning here keeps the HTML wrapper from being appended after the file already
                // written to the response.
                return;
            }

            if(c.bSystemTrace)
            {
                String message = "Request " + lRequestCounter + " started outputting at "
                                 + DateTime.Now.ToLongTimeString();
                util.WriteTraceMessage(message, userHash);
            }

            // The head fragments from RHAL follow straight after these meta tags, so they end up
            // inside <head>.
            temp = "\r<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\" >\r";
            response.Write(temp);
            temp = "<html><head>\r";
            response.Write(temp);
            temp = "     <meta name=\"GENERATOR\" Content=\"Serf 4.0\">\r";
            response.Write(temp);
            temp = "     <meta name=\"CODE_LANGUAGE\" Content=\"C#\">\r";
            response.Write(temp);
            temp = "     <meta name=\"vs_defaultClientScript\" content=\"JavaScript (ECMAScript)\">\r";
            response.Write(temp);
            temp = "     <meta name=\"vs_targetSchema\" content=\"http://schemas.microsoft.com/intellisense/ie5\">\r";
            response.Write(temp);

            // The casts expect ArrayLists holding only strings, and the fragments are written in
            // list order with no separator between them.
            rHal = (ArrayList)userHash["RHAL"];

            for (int i = 0; i < rHal.Count; i++)
            {
                temp = (String)rHal[i];
                response.Write(temp);
            }

            rBal = (ArrayList)userHash["RBAL"];

            // Here we are assured that HTML markup has finished, so in this space 
            // provide an opportunity to log this history.  If something goes wrong
            // in ths History section of code, it won't goof up the response output.
            History oHistory = new History();
            // Logging runs before the body is written and receives the same rBal list, so it sees
            // the body exactly as it will be sent.
            oHistory.logThisRequestIntoHistory(userHash, rBal);

            temp = "</head><body>\r";
            response.Write(temp);

            for (int j = 0; j < rBal.Count; j++)
            {
                temp = (String)rBal[j];
                response.Write(temp);
            }

            temp = "</body></html>";
            response.Write(temp);

            c.currentCommandProcessingHashtable.Remove(lRequestCounter.ToString());
            c.currentCommandUrlSourceHashtable.Remove(lRequestCounter.ToString());
            c.currentCommandProcessingTimestampHashtable.Remove(lRequestCounter.ToString());

            rHal.Clear();
            rBal.Clear();

            	if(c.bSystemTrace)
            	{
                	String message = "Request " + lRequestCounter + " finished at " + DateTime.Now.ToLongTimeString();
                	util.WriteTraceMessage(message, userHash);
            	}

            // userHash is cleared only after the final trace call, because that call still
            // receives the table.
            userHash.Clear();
        }

        public bool IsReusable
        {
            // Returning false tells ASP.NET not to reuse one handler instance for later requests.
            get { return false; }
        }

    }
}
