/*
 * Restores a user's saved session values from the States table using a token read from the
 * request's Token cookie. Also issues new numeric identities from in-memory counters held on c,
 * and inserts placeholder rows for a few index tables. Turns text markers into line-break
 * characters, and checks whether this host's address appears in a fixed list. All shared state
 * lives on c: the authentication mode and the per-table counters. Database work in these methods
 * goes through SubmitSqlExecuteReader and SubmitSQLExecuteNonQuery, and the state lookup logs
 * failures through AppendToSerfMonitorTable.
 */
namespace Serf
{
    using System;
    using System.Web;
    using System.Data.OleDb;
    using System.Web.Services;
    using System.Collections;
    using System.Data.SqlClient;
    using System.Net;
    using System.Web.Security;

    public partial class Utility
    {
        /// <summary>
        /// Returns null when any step throws, such as a bad cookie, a non-string URL entry, a
        /// column cast mismatch or a database error. Returns an empty table when no States row
        /// matches, so callers can tell a failure from an unknown session. Only the first matching
        /// row is read.
        /// </summary>
        public Hashtable GetUserStateValuesFromStatesTable(Hashtable userHash, HttpRequest Request)
        {
            Hashtable returnHash = new Hashtable();
            string sSQLStatement = "";

            try
            {
                // The URL entry must be a string or null; any other type makes this cast throw,
                // and the method returns null.
                string sPath = (string)userHash["URL"];
                // Doubling each apostrophe keeps the path inside the single-quoted literal built
                // below; for example O'Hara becomes O''Hara.
                sPath = sPath == null ? "" : sPath.Replace("'", "''");
                // -2 is the token value used in the query when the request carries no Token
                // cookie.
                long lToken = -2;
                HttpCookie myTokenCookie = Request.Cookies["Token"];
                if (myTokenCookie != null)
                {
                    // A cookie value that is not a whole number within Int64 range throws here and
                    // lands in the catch, so the method returns null.
                    lToken = Convert.ToInt64(myTokenCookie.Value);
                }
                // The authentication mode on c picks the lookup key: ID plus URL, ID alone, or the
                // Token column plus URL. The last form compares the token as a quoted string
                // rather than a number.
                if (c.iAuthentication == c.AUTHENTICATEbyUSERIDandIPADDRESS)
                {
                    sSQLStatement = "select * from States where ID = " + lToken + " and URL = '" + sPath + "'";
                }
                else if (c.iAuthentication == c.AUTHENTICATEbyUSERID)
                {
                    // This mode leaves the URL out, so the same ID matches a row whatever page the
                    // request came from.
                    sSQLStatement = "select * from States where ID = " + lToken;
                }
                else
                {
                    sSQLStatement = "select * from States where Token = '" + lToken + "' and URL = '" + sPath + "'";
                }
                SqlDataReader myReader = SubmitSqlExecuteReader(sSQLStatement, true, userHash);

                // A single Read takes only the first row; further matching rows are ignored.
                if (myReader.Read())
                {
                    // Each cast must match the column's stored type exactly (Int32 or Int16 here,
                    // string for DateTime); a mismatch throws InvalidCastException and the method
                    // returns null. These key names are what callers read back from the returned
                    // table.
                    returnHash.Add("iUserID", (Int32)myReader["ID"]);
                    // DateTime is stored as text holding a number and is parsed to Int64, so
                    // "637000000000" becomes 637000000000; non-numeric text throws.
                    returnHash.Add("lTime", (Int64)Convert.ToInt64((string)myReader["DateTime"]));
                    returnHash.Add("iUserType", (Int16)myReader["Type"]);
                    returnHash.Add("iChosenLevel", (Int16)myReader["Aim"]);
                    returnHash.Add("iCourse", (Int32)myReader["Course"]);
                    returnHash.Add("iSyllabus", (Int32)myReader["Syllabus"]);
                    returnHash.Add("iEvent", (Int32)myReader["Event"]);
                    returnHash.Add("iCalendar", (Int32)myReader["Calendar"]);
                    returnHash.Add("iStyle", (Int32)myReader["Style"]);
                }
                if (myReader != null)
                {
                    myReader.Close();
                }

            }
            catch (Exception e)
            {
                // The full exception text, stack trace included, goes to the monitor table before
                // null is returned.
                string sPrint = e.ToString();
                AppendToSerfMonitorTable(sPrint);
                return null;
            }

            return returnHash;
        }

        /// <summary>
        /// Being static, this one lock is shared by every Utility instance. The
        /// read-increment-write on each counter below runs under it, so two concurrent calls of
        /// this method cannot both read the same old counter value.
        /// </summary>
        private static readonly object oIdentityCounterLock = new object();

        /// <summary>
        /// Maps a table and column pair to its counter on c, increments it and returns the new
        /// value. For example, a UserID counter at 41 becomes 42 and 42 is returned. Both names
        /// must match exactly and case-sensitively. An unknown pair returns 0, and a null table
        /// name throws at the first CompareTo.
        /// </summary>
        public int GetIdentityForColumnInTable(string sTableName, string sColumnName)
        {
            int iIdentity = 0;
            lock (oIdentityCounterLock)
            {
            if (sTableName.CompareTo("Users") == 0 && sColumnName.CompareTo("UserID") == 0)
            {
                iIdentity = c.identityUserIDinUsersTable = c.identityUserIDinUsersTable + 1;
            }
            else if (sTableName.CompareTo("Courses") == 0 && sColumnName.CompareTo("CourseID") == 0)
            {
                iIdentity = c.identityCourseIDinCoursesTable = c.identityCourseIDinCoursesTable + 1;
            }
            else if (sTableName.CompareTo("Rooms") == 0 && sColumnName.CompareTo("RoomID") == 0)
            {
                iIdentity = c.identityRoomIDinRoomsTable = c.identityRoomIDinRoomsTable + 1;
            }
            else if (sTableName.CompareTo("RosterIndex") == 0 && sColumnName.CompareTo("RosterID") == 0)
            {
                iIdentity = c.identityRosterIDinRosterIndexTable = c.identityRosterIDinRosterIndexTable + 1;
            }
            else if (sTableName.CompareTo("Syllabi") == 0 && sColumnName.CompareTo("SyllabusID") == 0)
            {
                iIdentity = c.identitySyllabusIDinSyllabiTable = c.identitySyllabusIDinSyllabiTable + 1;
            }
            else if (sTableName.CompareTo("Events") == 0 && sColumnName.CompareTo("EventID") == 0)
            {
                iIdentity = c.identityEventIDinEventsTable = c.identityEventIDinEventsTable + 1;
            }
            else if (sTableName.CompareTo("Calendars") == 0 && sColumnName.CompareTo("DateID") == 0)
            {
                iIdentity = c.identityDateIDinCalendarsTable = c.identityDateIDinCalendarsTable + 1;
            }
            else if (sTableName.CompareTo("CalendarIndex") == 0 && sColumnName.CompareTo("CalendarID") == 0)
            {
                iIdentity = c.identityCalendarIDinCalendarIndexTable = c.identityCalendarIDinCalendarIndexTable + 1;
            }
            else if (sTableName.CompareTo("UserCalendars") == 0 && sColumnName.CompareTo("DateID") == 0)
            {
                // DateID is also the column for Calendars above; the table name alone decides
                // which of the two counters advances.
                iIdentity = c.identityDateIDinUserCalendarsTable = c.identityDateIDinUserCalendarsTable + 1;
            }
            else if (sTableName.CompareTo("StyleIndex") == 0 && sColumnName.CompareTo("StyleID") == 0)
            {
                iIdentity = c.identityStyleIDinStyleIndexTable = c.identityStyleIDinStyleIndexTable + 1;
            }
            else if (sTableName.CompareTo("TransIndex") == 0 && sColumnName.CompareTo("TransID") == 0)
            {
                iIdentity = c.identityTransIDinTransIndexTable = c.identityTransIDinTransIndexTable + 1;
            }
            else if (sTableName.CompareTo("ForumIndex") == 0 && sColumnName.CompareTo("ForumID") == 0)
            {
                iIdentity = c.identityForumIDinForumIndexTable = c.identityForumIDinForumIndexTable + 1;
            }
            else if (sTableName.CompareTo("ItemIndex") == 0 && sColumnName.CompareTo("ItemID") == 0)
            {
                iIdentity = c.identityItemIDinItemIndexTable = c.identityItemIDinItemIndexTable + 1;
            }
            else if (sTableName.CompareTo("PoolIndex") == 0 && sColumnName.CompareTo("PoolID") == 0)
            {
                iIdentity = c.identityPoolIDinPoolIndexTable = c.identityPoolIDinPoolIndexTable + 1;
            }
            else if (sTableName.CompareTo("ModuleIndex") == 0 && sColumnName.CompareTo("ModuleID") == 0)
            {
                iIdentity = c.identityModuleIDinModuleIndexTable = c.identityModuleIDinModuleIndexTable + 1;
            }
            else if (sTableName.CompareTo("Diagnoses") == 0 && sColumnName.CompareTo("DiagnosisID") == 0)
            {
                iIdentity = c.identityDiagnosisIDinDiagnosesTable = c.identityDiagnosisIDinDiagnosesTable + 1;
            }
            else if (sTableName.CompareTo("Datasets") == 0 && sColumnName.CompareTo("DatasetID") == 0)
            {
                iIdentity = c.identityDatasetIDinDatasetsTable = c.identityDatasetIDinDatasetsTable + 1;
            }
            else if (sTableName.CompareTo("Variables") == 0 && sColumnName.CompareTo("VarID") == 0)
            {
                iIdentity = c.identityVarIDinVariablesTable = c.identityVarIDinVariablesTable + 1;
            }
            else if (sTableName.CompareTo("PortalIndex") == 0 && sColumnName.CompareTo("PortalID") == 0)
            {
                iIdentity = c.identityPortalIDinPortalIndexTable = c.identityPortalIDinPortalIndexTable + 1;
            }
            else if (sTableName.CompareTo("Visits") == 0 && sColumnName.CompareTo("VisitID") == 0)
            {
                iIdentity = c.identityVisitIDinVisitsTable = c.identityVisitIDinVisitsTable + 1;
            }
            else if (sTableName.CompareTo("TicketOfficeIndex") == 0 && sColumnName.CompareTo("TicketOfficeID") == 0)
            {
                iIdentity = c.identityTicketOfficeIDinTicketOfficeIndexTable = c.identityTicketOfficeIDinTicketOfficeIndexTable + 1;
            }
            else if (sTableName.CompareTo("DataSources") == 0 && sColumnName.CompareTo("DataSourceID") == 0)
            {
                iIdentity = c.identityDataSourceIDinDataSourcesTable = c.identityDataSourceIDinDataSourcesTable + 1;
            }
            else if (sTableName.CompareTo("RolesIndex") == 0 && sColumnName.CompareTo("RoleID") == 0)
            {
                iIdentity = c.identityRoleIDinRolesIndexTable = c.identityRoleIDinRolesIndexTable + 1;
            }
            else
            {
                // Any pair not listed above is logged and gets no identity.
                string sPrint = "Serf could not create the identity because the column named" + sColumnName + "could not be found in the table named" + sTableName;
                AppendToSerfMonitorTable(sPrint);
                // Returning here leaves every counter unchanged. Leaving the lock block by return
                // still releases the lock.
                return 0;
            }
            }
            return iIdentity;
        }

        /// <summary>
        /// Inserts a placeholder row whose first value is iIdentity and whose other columns hold
        /// -1, as a number or the quoted text '-1'. Only ModuleIndex, ItemIndex and PoolIndex are
        /// handled; any other table returns false without touching the database. The values are
        /// positional, so they must line up with each table's column order: five for ModuleIndex
        /// and ItemIndex, four for PoolIndex.
        /// </summary>
        public bool ReserveIdentitySlotInTable(int iIdentity, string sTableName, string sColumn, Hashtable userHash)
        {
            string sSQLStatement = "";
            int iRow = 0;

            if (sTableName.CompareTo("ModuleIndex") == 0)
            {
                sSQLStatement = "insert into ModuleIndex values (" + iIdentity + ", -1, -1, '-1', '-1')";
            }
            else if (sTableName.CompareTo("ItemIndex") == 0)
            {
                sSQLStatement = "insert into ItemIndex values (" + iIdentity + ", -1, -1, '-1', '-1')";
            }
            else if (sTableName.CompareTo("PoolIndex") == 0)
            {
                sSQLStatement = "insert into PoolIndex values (" + iIdentity + ", -1, '-1', '-1')";
            }
            else
            {
                return false;
            }

            // Zero affected rows counts as failure and any other count as success. Exceptions from
            // the helper are not caught here.
            iRow = SubmitSQLExecuteNonQuery(sSQLStatement, userHash);
            if (iRow == 0)
            {
                return false;
            }

            return true;

        }


        /// <summary>
        /// Replaces three text markers with control characters, one marker kind at a time. For
        /// example, "a~~CRLF~~b~~LF~~c" becomes "a\rb\nc". Both ~~CRLF~~ and ~~CR~~ become a single
        /// carriage return. A null input throws at the first IndexOf.
        /// </summary>
        public string ReplaceCRLFCodeWithCRLF(string sSourceString)
        {
            int index = 0;
            string sNewString = sSourceString;
            string sFirst = null;
            string sLast = null;

            index = 0;
            // Each pass searches from the start and replaces only the first occurrence, so the
            // loop ends once none are left. The inserted characters contain no tildes, so a
            // replacement cannot form a new marker.
            while (index != -1)
            {
                index = sNewString.IndexOf("~~CRLF~~");
                if (index != -1)
                {
                    sFirst = "" + sNewString.Substring(0, index);
                    // 8 is the length of "~~CRLF~~", so the kept text resumes right after the
                    // marker. The 6 in the loops below is the length of "~~CR~~" and "~~LF~~".
                    sLast = "" + sNewString.Substring(index + 8);
                    sNewString = "" + sFirst + "\r" + sLast;
                }
            }
            index = 0;
            while (index != -1)
            {
                index = sNewString.IndexOf("~~CR~~");
                if (index != -1)
                {
                    sFirst = "" + sNewString.Substring(0, index);
                    sLast = "" + sNewString.Substring(index + 6);
                    sNewString = "" + sFirst + "\r" + sLast;
                }
            }
            index = 0;
            while (index != -1)
            {
                index = sNewString.IndexOf("~~LF~~");
                if (index != -1)
                {
                    sFirst = "" + sNewString.Substring(0, index);
                    sLast = "" + sNewString.Substring(index + 6);
                    sNewString = "" + sFirst + "\n" + sLast;
                }
            }

            return sNewString;
        }


        /// <summary>
        /// Only the first address the local host name resolves to is checked; any further addresses
        /// of the host are ignored. An empty address list would throw IndexOutOfRangeException,
        /// which is not caught here.
        /// </summary>
        protected bool serfLicensedToRunHere()
        {
            string myHostString = Dns.GetHostName();
            IPHostEntry myHostEntry = Dns.GetHostByName(myHostString);
            string sInetAddress = myHostEntry.AddressList[0].ToString();

            if (!IpAddressIsLicensed(sInetAddress))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tests the string's ending against each listed address in turn and returns true on the
        /// first match. Because the test is EndsWith and not equality, any longer string ending in
        /// a listed address also passes.
        /// </summary>
        protected bool IpAddressIsLicensed(string sInetAddress)
        {
            // ToString on a string returns that same string. A null argument would throw here.
            if (sInetAddress.ToString().EndsWith("203.0.113.1"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.2"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.3"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.4"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.5"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.6"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.7"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.8"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.9"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.10"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("10.10.10.175"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("192.168.0.254"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.11"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.12"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("10.20.1.38"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.13"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.14"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.15"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.16"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.17"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.18"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.19"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.20"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.21"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.22"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.23"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.24"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.25"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.26"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.27"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.28"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.29"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.30"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.31"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.32"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.33"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.34"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.35"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.36"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.37"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.38"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.39"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("203.0.113.40"))
            {
                return true;
            }
            if (sInetAddress.ToString().EndsWith("192.168.1.104"))
            {
                return true;
            }
            // Reached only when none of the listed endings matched.
            return false;
        }
    }
}
