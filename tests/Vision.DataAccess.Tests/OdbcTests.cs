/*
 * Runs one test through OdbcFactory against a PostgreSQL database whose ODBC connection string
 * comes from the VDA_ODBC variable. It checks that the string is read as Odbc, recreates an ITEM
 * table, commits one insert and rolls another back, then reads back only the committed row.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Vision.DataAccess.Tests
{
    /// <summary>Jobs 2 and 3 through OdbcFactory on PostgreSQL (unixODBC, psqlODBC; VDA_ODBC).</summary>
    public class OdbcTests
    {
        [Fact]
        public void OdbcFactoryRunsTransactionsAndRawSql()
        {
            string strConnect = System.Environment.GetEnvironmentVariable("VDA_ODBC");
            // A missing variable fails the test with this message instead of skipping it.
            Assert.False(string.IsNullOrEmpty(strConnect), "VDA_ODBC is not set");
            ClientParams cp = new ClientParams(strConnect);
            Assert.Equal(ClientParams.DataSourceTypes.Odbc, cp.SourceType);
            Assert.IsType<OdbcFactory>(DBObjects.GetDbFactory(cp));

            DataAccessCommon dac = new DataAccessCommon(cp);
            // Dropping and recreating ITEM gives each run an empty table, which the one-row checks
            // below rely on.
            dac.ExecuteCommand("DROP TABLE IF EXISTS ITEM");
            dac.ExecuteCommand("CREATE TABLE ITEM (ID INTEGER PRIMARY KEY, NAME VARCHAR(20))");
            DBObjects.NewTransaction(cp, this);
            // The ? placeholders are bound by position, so the parameters must be added in the
            // order of the column list; their names do not pick the placeholder.
            using (IDbCommand cmd = dac.DbFactory.GetDBCommand(cp, "INSERT INTO ITEM (ID, NAME) VALUES (?, ?)"))
            {
                cmd.Parameters.Add(dac.DbFactory.GetDBParameter("ID", 1));
                cmd.Parameters.Add(dac.DbFactory.GetDBParameter("NAME", "kept"));
                Assert.Equal(1, dac.ExecuteCommand(cmd));
            }
            DBObjects.VoteCommitTransaction(cp, this);
            DBObjects.NewTransaction(cp, this);
            dac.ExecuteCommand("INSERT INTO ITEM (ID, NAME) VALUES (2, 'dropped')");
            DBObjects.VoteRollbackTransaction(cp, this);

            DataTable dt = dac.LoadDataTable("SELECT ID, NAME FROM ITEM");
            Assert.Equal(new[] { "kept" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["NAME"]).ToArray());
            // PostgreSQL's COUNT(*) gives a bigint, hence 1L and Convert.ToInt64.
            Assert.Equal(1L, Convert.ToInt64(dac.LoadScalar("SELECT COUNT(*) FROM ITEM")));
            DBObjects.ShutConnection(cp, null);
        }
    }
}
