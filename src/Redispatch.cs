/*
 * Returns the given URL unchanged; Redispatch keeps no state of its own.
 */
using System.Data.SqlClient;
using System.Text; //for stringbuilder
using System.Web; //for HttpContext

namespace Serf
{
	public class Redispatch:Utility
	{
		public Redispatch()
		{
		}		

		public string GetRedispatchUrl(string sUrl)
		{
			return sUrl;
		}
	}
}
