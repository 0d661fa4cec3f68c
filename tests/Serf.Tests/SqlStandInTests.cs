using System.Collections;
using Xunit;

namespace Serf.Tests
{
    /// <summary>
    /// The program's own SQL calls, in this process, against the SQL Server stand-in that serf-start
    /// runs: the tables that CreateTables builds, and the .NET types that come back.
    /// </summary>
    [Collection("Serf")]
    public class SqlStandInTests
    {
        readonly SerfHost serf;
        public SqlStandInTests(SerfHost serf)
        {
            this.serf = serf;
            c.sSqlConnectionString = SerfHost.ConnectionString;
        }

        [Fact]
        public void CreateTablesBuildsTablesThatTheProgramFinds()
        {
            serf.Get("CreateTables");
            var tables = new Tables();
            Assert.Equal(0, tables.seeIfTableExists("Users", false, new ArrayList(), new Hashtable(), new ArrayList()));
            Assert.Equal(0, tables.seeIfTableExists("TicketOfficeIndex", false, new ArrayList(), new Hashtable(), new ArrayList()));
            Assert.Equal(1, tables.seeIfTableExists("NoSuchTable", false, new ArrayList(), new Hashtable(), new ArrayList()));
        }

        [Fact]
        public void RowsComeBackWithSqlServerTypes()
        {
            var utility = new Utility();
            var userHash = new Hashtable();
            utility.SubmitSQLExecuteNonQuery("delete from TicketOfficeIndex where TicketOfficeID = 9001", userHash);
            Assert.Equal(1, utility.SubmitSQLExecuteNonQuery(
                "insert into TicketOfficeIndex values (9001, 1, 77, '1765620000000', 'Box Office')", userHash));

            Assert.Equal(77, utility.GetItemIDofTicketOffice("9001", userHash, new ArrayList()));
            Assert.Equal(-1, utility.GetItemIDofTicketOffice("9002", userHash, new ArrayList()));

            using (var reader = utility.SubmitSqlExecuteReader(
                "select t.TicketOfficeID, t.Title, u.UserType from TicketOfficeIndex t, Users u where t.TicketOfficeID = 9001 and u.SerfName = 'serfadmin'", true, userHash))
            {
                Assert.True(reader.Read());
                Assert.IsType<int>(reader.GetValue(0));
                Assert.Equal("Box Office", reader.GetValue(1));
                Assert.IsType<short>(reader.GetValue(2));
            }
            utility.SubmitSQLExecuteNonQuery("delete from TicketOfficeIndex where TicketOfficeID = 9001", userHash);
        }
    }
}
