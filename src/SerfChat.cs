/*
 * Builds a chatroom page for a chat command. The channel name is the command text after its first
 * four characters, HTML-encoded, and used both in the page heading and as the Channel parameter of
 * a Java applet. All output is appended to responseBodyArrayList through helpers inherited from
 * Utility, in page order. A command shorter than five characters gets only an error message.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
    public class SerfChat : Utility
    {
    	public SerfChat ()
    	{
    	}

		public void chat (Hashtable userHash, ArrayList responseBodyArrayList)
		{
			String ChannelName = null;

			String sCommand = (String) userHash ["Command"];
			// Five characters is the minimum so that at least one channel character follows the
			// four-character prefix; e.g. "ChatLobby" gives "Lobby", while "Chat" is rejected.
			if (sCommand.Length < 5)
			{
		        AppendHtmlTotalFeedbackMessage
				("Chatroom Command Invalid", 
				 "The chatroom command does not have the format", 
				 "Chat<i>Channel</i> where <i>channel</i> is the channel",
				 "of your chatroom on the Parachat network.", 
				 "",
			     userHash, 
			     responseBodyArrayList);

			    return;
			}
			// The prefix itself is not checked; whatever four characters begin the command are
			// dropped.
			ChannelName = sCommand.Substring (4);
			// Encoded once and reused so the heading and the applet's Channel attribute both carry
			// the name as text rather than markup; e.g. "A&B" becomes "A&amp;B".
			String sChannelNameHtml = HttpUtility.HtmlEncode (ChannelName);

			String ChatroomHeading = sChannelNameHtml + " Chatroom";
			AppendHtmlHeading (ChatroomHeading, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "If your Web browser is Java enabled, you can scroll down to find a chat window", true, responseBodyArrayList);
 			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "on your screen.  This chat window was provided courtesy of <a href=\"http://www.parachat.com\">ParaChat</a>.", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<br>To chat, click once in the Nickname field, type a name, then click", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "the \"OK, Connect\" button.  A chat field will appear saying \"Type here.\"", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<br>Click once inside the chat field to position your cursor there,", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "and begin typing.  You must press the Enter key after each line you type,", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "in order for the other people in the chatroom to see what you said.", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<br>If you want to enlarge the chat window, click the Float button;", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "then you can click and drag the window frame to size it as you wish.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);

			AppendHtmlCenterStartTag (responseBodyArrayList);

			// The applet tag is split across several appends, so these lines must stay together
			// and in this order through "</applet>"; the sentence before the closing tag is what a
			// browser without Java shows instead of the applet.
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<applet codebase=\"http://parachat.webpage.com/classes/\"", false, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "code=\"ParaChat.class\"", false, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "archive=\"pchat.zip\" width=\"600\" height=\"350\">", false, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<param name=\"ServerName\" value=\"parachat.webpage.com\">", false, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<param name=\"ServerPort\" value=\"7779\">", false, responseBodyArrayList);
			// The channel is given a leading '#'; e.g. "Lobby" becomes value="#Lobby".
			String temp = "<param name=\"Channel\" value=\"#" + sChannelNameHtml + "\">";
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, temp, false, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Sorry, your browser is not Java enabled, you will not be able to chat.", false, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "</applet>", false, responseBodyArrayList);

			AppendHtmlCenterStopTag (responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);

			// Closes the page with the options for the user's type and level, passing the
			// configured sidebar-centering flag.
			AppendHtmlOptionsForUserTypeAndLevel (true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
 
    }
}
