/*
 * Writes rows of admin links for editing pool items and module sections into the shared response
 * body list, through the inherited AppendHtmlHypertextAnchor and AppendHtmlText helpers. Each link
 * is an absolute http URL on the given IP address. Its query string is a command name followed by
 * dot-separated IDs. A "|" text item goes between neighbouring links but not after the last. The
 * pool links join the string IDs as given, while the section links URL-encode the event and
 * syllabus IDs.
 */
namespace Serf
{
	using System.Collections;
	using System.Data.Sql;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.Caching;
	using Serf;
using static Serf.c;

	public partial class Item : Serf.Utility
	{
		#region Public Methods
		/// <summary>
		/// Appends the Insert | Edit | Move | Delete row for one pool item. The four URLs differ
		/// only in the command name, and each carries the pool ID, position, module ID, syllabus
		/// position, event ID and return syllabus ID, in that order.
		/// </summary>
		public void appendHtmlEditPoolControls(
				int iPoolID,
				int iPosition,
				string sModuleID,
				string sSyllabusPosition,
				string sEventID,
				string sReturnToSyllabusID,
				string sIPAddress,
				Hashtable userHash,
				ArrayList responseBodyArrayList)
		{
			// For example, pool 4 at position 2 gives "InsertPoolItem4.2." followed by the module
			// ID, syllabus position, event ID and syllabus ID.
			string sLocation = "http://"+sIPAddress+
					"/Default.aspx?InsertPoolItem"+
					iPoolID+"."+
					iPosition+"."+
					sModuleID+"."+
					sSyllabusPosition+"."+
					sEventID+"."+
					sReturnToSyllabusID;
			this.AppendHtmlHypertextAnchor("Insert", sLocation, false, userHash, responseBodyArrayList);
			this.AppendHtmlText("", SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);

			sLocation = "http://"+sIPAddress+
					"/Default.aspx?EditPoolItem"+
					iPoolID+"."+
					iPosition+"."+
					sModuleID+"."+
					sSyllabusPosition+"."+
					sEventID+"."+
					sReturnToSyllabusID;
			this.AppendHtmlHypertextAnchor("Edit", sLocation, false, userHash, responseBodyArrayList);
			this.AppendHtmlText("", SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);

			sLocation = "http://"+sIPAddress+
					"/Default.aspx?MovePoolItem"+
					iPoolID+"."+
					iPosition+"."+
					sModuleID+"."+
					sSyllabusPosition+"."+
					sEventID+"."+
					sReturnToSyllabusID;
			this.AppendHtmlHypertextAnchor("Move", sLocation, false, userHash, responseBodyArrayList);
			this.AppendHtmlText("", SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);

			sLocation = "http://"+sIPAddress+
					"/Default.aspx?DeletePoolItem"+
					iPoolID+"."+
					iPosition+"."+
					sModuleID+"."+
					sSyllabusPosition+"."+
					sEventID+"."+
					sReturnToSyllabusID;
			// Delete ends the row, so no separator follows it.
			this.AppendHtmlHypertextAnchor("Delete", sLocation, false, userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Renders the Insert | Move | Delete row for one module section. The three links carry
		/// the module ID, the section number, the event ID and the syllabus ID, in the layout that
		/// the InsertSection, MoveSection and DeleteSection commands parse.
		/// </summary>
		public void appendHtmlEditModuleControls(
				int iModuleID,
				int iSection,
				string sEventID,
				string sReturnToSyllabusID,
				string sIPAddress,
				Hashtable userHash,
				ArrayList responseBodyArrayList)
		{
			// For example module 7, section 3 gives "InsertSection7.3." followed by the event and
			// syllabus IDs.
			string sLocation = "http://"+sIPAddress+
					"/Default.aspx?InsertSection"+
					iModuleID+"."+
					iSection+"."+
					HttpUtility.UrlEncode(sEventID)+"."+
					HttpUtility.UrlEncode(sReturnToSyllabusID);
			this.AppendHtmlHypertextAnchor("Insert", sLocation, false, userHash, responseBodyArrayList);
			this.AppendHtmlText("", SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);

			sLocation = "http://"+sIPAddress+
					"/Default.aspx?MoveSection"+
					iModuleID+"."+
					iSection+"."+
					HttpUtility.UrlEncode(sEventID)+"."+
					HttpUtility.UrlEncode(sReturnToSyllabusID);
			this.AppendHtmlHypertextAnchor("Move", sLocation, false, userHash, responseBodyArrayList);
			this.AppendHtmlText("", SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);

			sLocation = "http://"+sIPAddress+
					"/Default.aspx?DeleteSection"+
					iModuleID+"."+
					iSection+"."+
					HttpUtility.UrlEncode(sEventID)+"."+
					HttpUtility.UrlEncode(sReturnToSyllabusID);
			// As in the pool row, the last link has no trailing separator.
			this.AppendHtmlHypertextAnchor("Delete", sLocation, false, userHash, responseBodyArrayList);
		}
		#endregion Public Methods
	}
}
