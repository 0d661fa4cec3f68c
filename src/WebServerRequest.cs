/*
 * Serves a file from the server's disk as the whole response and chooses its Content-Type from the
 * filename suffix. serveLocalFile reads the HttpResponse out of the per-request Hashtable and
 * turns a command of the form "/X|rest" into a drive path. It then clears whatever the response
 * has buffered, sets the content type through getContentTypeForFileType and writes the file. On
 * success it sets "ServedLocalFile" in that Hashtable, which SerfRequestHandler checks so that it
 * can skip its HTML output. If the file is missing, a feedback message is appended to the response
 * body list instead.
 */
namespace Serf
{
    using System;
    using System.Web;
    using System.Collections;
    using System.IO;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Net.NetworkInformation;

    /// <summary>
    /// Deriving from Utility supplies ConvertHtmlHexCodesToChars and
    /// AppendHtmlTotalFeedbackMessage, which are called below without qualification.
    /// </summary>
    public class WebServerRequest : Utility
    {
        public WebServerRequest()
        {
        }

        // ===============
        // serveLocalFile - Serves a file off the local file system

        public void serveLocalFile(string sCommand, string sOriginalFilenameExtension, 
                                   Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sLogicalDirectoryFilePath;
            string sPhysicalFilePath;
            int nIndex;

            // The response must already be stored under "HttpResponse"; a missing key yields null
            // here, and the ClearContent call below then fails.
            HttpResponse oHttpResponse = (HttpResponse)userHash["HttpResponse"];

            sLogicalDirectoryFilePath = "";
            nIndex = sCommand.IndexOf("|");

            // For example, "/C|/data/a.txt" has "|" at index 2, so the letter at index 1, then
            // ":", then everything from index 3 gives "C:/data/a.txt". Any other command, such as
            // "/data/a.txt" or "C:/a.txt", is used unchanged as the path.
            if (sCommand.StartsWith("/") && (nIndex == 2))
            {
                sLogicalDirectoryFilePath = sCommand.Substring(1, 1);
                sLogicalDirectoryFilePath += ":";
                sLogicalDirectoryFilePath += sCommand.Substring(3);
            }
            else
            {
                sLogicalDirectoryFilePath = sCommand;
            }

            // The conversion runs after the drive rewrite, so the "|" test above sees the command
            // exactly as it was received.
            sPhysicalFilePath = ConvertHtmlHexCodesToChars(sLogicalDirectoryFilePath, false); 
            // Clearing both content and headers drops anything already buffered, so the file bytes
            // are not preceded by earlier output.
            oHttpResponse.ClearContent();
            oHttpResponse.ClearHeaders();

            // A non-empty extension argument takes priority over the path's own suffix. It passes
            // through the same suffix match, so it needs its leading dot: "pdf" alone falls
            // through to "application/octet-stream".
            if ((sOriginalFilenameExtension != null) && (sOriginalFilenameExtension != ""))
            {
                oHttpResponse.ContentType = getContentTypeForFileType(sOriginalFilenameExtension);
            }
            else
            { 
                oHttpResponse.ContentType = getContentTypeForFileType(sPhysicalFilePath);          
            }

            if (File.Exists(sPhysicalFilePath))
            {
                // GetFullPath resolves a relative path against the process's current directory
                // before the file is written into the response.
                oHttpResponse.WriteFile(Path.GetFullPath(sPhysicalFilePath));
                // Hashtable.Add throws on a key that already exists, so removing the flag first
                // lets a second call for the same request succeed.
                userHash.Remove("ServedLocalFile");
                userHash.Add("ServedLocalFile", true);
            }
            else
            {
                // The flag stays unset on this branch, so SerfRequestHandler does not return
                // early. It goes on to write its HTML page, and only the message added to
                // responseBodyArrayList reports the problem.
                AppendHtmlTotalFeedbackMessage("File Not Found", 
                                               "A problem occurred finding the file named:", 
                                               sPhysicalFilePath,
                                               "Please tell your Serf administrator about this.",
                                               "", userHash, responseBodyArrayList);
            }
        }
        
        // This function maps from a file type to an HTML
        // content type.  Note that the server should really be
        // able to figure out these mappings for itself, but
        // in searching for a way to do this, I couldn't find
        // any documented method for doing it, so I did it by
        // hand.  By the way, the default Content Type, if none of
        // the ones below is appropriate, is "application/octet-stream".

        public string getContentTypeForFileType(string sFilename)
        {
            // Each test lowercases the whole name and checks its ending, so matching ignores case
            // and the first suffix in this order wins. For example, "Clip.MPEG" becomes
            // "clip.mpeg" and returns "video/mpeg". The dot is part of each suffix, so ".rm" never
            // matches "x.rmf". A null sFilename throws NullReferenceException at this first
            // ToLower call.
            if (sFilename.ToLower().EndsWith(".avi")) {
                return "video/x-msvideo";
            }

            if (sFilename.ToLower().EndsWith(".bin")) {
                return "application/octet-stream";
            }
            
            if (sFilename.ToLower().EndsWith(".doc")) {
                return "application/msword";
            }

            if (sFilename.ToLower().EndsWith(".exe")) {
                return "application/x-exe";
            }

            if (sFilename.ToLower().EndsWith(".gif")) {
                return "image/gif";
            }

            // ".html" and ".htm" map to the same type, and neither ending can match a name that
            // carries the other, so their order does not matter.
            if (sFilename.ToLower().EndsWith(".html")) {
                return "text/html";
            }

            if (sFilename.ToLower().EndsWith(".htm")) {
                return "text/html";
            }

            if (sFilename.ToLower().EndsWith(".jpg")) {
                return "image/jpeg";
            }

            // "song.midi" does not end with ".mid", so it falls through to the ".midi" test, which
            // returns the same type.
            if (sFilename.ToLower().EndsWith(".mid")) {
                return "audio/x-midi";
            }

            if (sFilename.ToLower().EndsWith(".midi")) {
                return "audio/x-midi";
            }

            if (sFilename.ToLower().EndsWith(".mpg")) {
                return "video/mpeg";
            }

            if (sFilename.ToLower().EndsWith(".mpeg")) {
                return "video/mpeg";
            }

            if (sFilename.ToLower().EndsWith(".mov")) {
                return "video/quicktime";
            }

            if (sFilename.ToLower().EndsWith(".mw5")) {
                return "application/x-msword5";
            }

            if (sFilename.ToLower().EndsWith(".mw6")) {
                return "application/x-msword6";
            }

            if (sFilename.ToLower().EndsWith(".mw7")) {
                return "application/x-msword7";
            }

            if (sFilename.ToLower().EndsWith(".mw8")) {
                return "application/x-msword8";
            }

            if (sFilename.ToLower().EndsWith(".pdf")) {
                return "application/pdf";
            }

            if (sFilename.ToLower().EndsWith(".ppt")) {
                return "application/x-powerpoint";
            }

            if (sFilename.ToLower().EndsWith(".swf")) {
                return "application/x-shockwave-flash";
            }

            if (sFilename.ToLower().EndsWith(".qt")) {
                return "video/quicktime";
            }

            // ".ra", ".ram" and ".rm" share one type, while ".rpm" below gets a separate plugin
            // type.
            if (sFilename.ToLower().EndsWith(".ra")) {
                return "audio/x-pn-realaudio";
            }

            if (sFilename.ToLower().EndsWith(".ram")) {
                return "audio/x-pn-realaudio";
            }

            if (sFilename.ToLower().EndsWith(".rm")) {
                return "audio/x-pn-realaudio";
            }

            if (sFilename.ToLower().EndsWith(".rpm")) {
                return "audio/x-pn-realaudio-plugin";
            }

            if (sFilename.ToLower().EndsWith(".rtf")) {
                return "application/rtf";
            }

            if (sFilename.ToLower().EndsWith(".tif")) {
                return "image/tif";
            }

            if (sFilename.ToLower().EndsWith(".tiff")) {
                return "image/tif";
            }

            if (sFilename.ToLower().EndsWith(".txt")) {
                return "text/plain";
            }

            // ".wdb", ".wks" and ".wps" all return the same type even though they are tested in
            // separate places in this sequence.
            if (sFilename.ToLower().EndsWith(".wdb")) {
                return "application/x-msworks";
            }

            if (sFilename.ToLower().EndsWith(".wp5")) {
                return "application/wordperfect5.1";
            }

            if (sFilename.ToLower().EndsWith(".wp6")) {
                return "application/wordperfect6.0";
            }

            if (sFilename.ToLower().EndsWith(".wks")) {
                return "application/x-msworks";
            }

            if (sFilename.ToLower().EndsWith(".wps")) {
                return "application/x-msworks";
            }

            if (sFilename.ToLower().EndsWith(".wav")) {
                return "audio/x-wav";
            }

            if (sFilename.ToLower().EndsWith(".mp3")) {
                return "audio/mpeg";
            }

            if (sFilename.ToLower().EndsWith(".xl4")) {
                return "application/x-excel4";
            }

            if (sFilename.ToLower().EndsWith(".xl5")) {
                return "application/x-excel5";
            }

            if (sFilename.ToLower().EndsWith(".xls")) {
                return "application/x-excel";
            }

            if (sFilename.ToLower().EndsWith(".zip")) {
                return "application/zip";
            }

            if (sFilename.ToLower().EndsWith(".rmf")) {
                return "audio/x-rmf";
            }

            if (sFilename.ToLower().EndsWith(".au")) {
                return "audio/basic";
            }

            if (sFilename.ToLower().EndsWith(".aiff")) {
                return "audio/x-aiff";
            }

            // Any name that matches none of these suffixes, including one with no extension at
            // all, reaches the "application/octet-stream" return below.
            if (sFilename.ToLower().EndsWith(".js")) {
                return "application/x-javascript";
            }

            // Default
            return "application/octet-stream";
        }
    }
}
