/*
 * Looks up a translation by mapping a constant through c's key tables to a parameter name,
 * querying the Translations table by that parameter and a numeric ID, and expanding values marked
 * with a file prefix through GetSegmentsFromLongStringIntoString.
 */
using System;
using System.Collections;

namespace Serf
{
    public partial class Translations : Utility
    {
        public string GetTranslatedStringFromTranslationsTable(int iTransConstant, string sTransID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sStringTrans = "";
            bool bFound = false;
            // The constant indexes c.iLoadedRowOfTransConstant, and that result indexes
            // c.sTransKeys.
            string sParameter = c.sTransKeys[c.iLoadedRowOfTransConstant[iTransConstant]];
            int iTransID;
            // An empty parameter or a non-numeric sTransID skips the query, so the method returns
            // null.
            if (sParameter != null && sParameter.Length > 0 && int.TryParse(sTransID, out iTransID))
            {
                string query = "Select Value from Translations where Parameter = '" + sParameter.Replace("'", "''") + "' and TransID = " + iTransID;
                object o = SubmitSqlExecuteScalar(query, userHash);
                if (o != null)
                {
                    // bFound lets a matched row return even an empty string, while no row returns
                    // null.
                    bFound = true;
                    sStringTrans = (string)o;
                    if (sStringTrans == null)
                    {
                        sStringTrans = "";
                    }
                }
            }
            if (sStringTrans.StartsWith("~~file~~"))
            {
                // Substring(8) drops the eight-character "~~file~~" marker before the remainder is
                // passed on.
                sStringTrans = GetSegmentsFromLongStringIntoString(sStringTrans.Substring(8), false, userHash, responseBodyArrayList);
            }
            if (bFound)
            {
                return sStringTrans;
            }
            return null;
        }
    }
}
