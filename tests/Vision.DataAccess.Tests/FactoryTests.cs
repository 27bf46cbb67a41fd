/*
 * Runs the library against a live Firebird database that the shared FirebirdDatabase fixture
 * provides. The tests sit in the Firebird xUnit collection, so they do not run in parallel with
 * others in that collection. Each test builds ClientParams from the fixture, gets its factory
 * through DBObjects, and mostly works through DataAccessCommon. Tests that open a connection
 * through those params usually end with ShutConnection(cp, null). Besides Firebird, one test aims
 * a SQL Server client at a closed local port to get a real SqlException to classify.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Vision.DataAccess.DBSchemaInfo;
using Vision.DataAccess.DbExceptionClassifiers;
using Xunit;

namespace Vision.DataAccess.Tests
{
    /// <summary>
    /// Jobs 2, 3, 13, 14 and 15 on the Firebird server: factory, connections and transactions, raw
    /// SQL, connection checks, exception classes and the live schema.
    /// </summary>
    [Collection("Firebird")]
    public class FirebirdFactoryTests
    {
        /// <summary>
        /// Given by xUnit from the Firebird collection; the same instance serves every test of the
        /// collection.
        /// </summary>
        private readonly FirebirdDatabase m_db;

        public FirebirdFactoryTests(FirebirdDatabase a_db)
        {
            m_db = a_db;
        }

        private static ClientParams Unreachable()
        {
            // This relies on the fixture's string holding exactly Port=3050; if it did not, the
            // string would stay unchanged and the server would still be reachable.
            return new ClientParams(ClientParams.DataSourceTypes.Firebird, FirebirdDatabase.ConnectionString.Replace("Port=3050", "Port=1"));
        }

        [Fact]
        public void TransactionsCommitAndRollBackOnTheFactoryConnection()
        {
            ClientParams cp = m_db.NewClientParams();
            Assert.IsType<FirebirdDBFactory>(DBObjects.GetDbFactory(cp));
            DataAccessCommon dac = new DataAccessCommon(cp);

            // The test object itself is passed as the owner to each transaction call; both
            // statements run inside the open transaction, and the second vote rolls its insert
            // back.
            DBObjects.NewTransaction(cp, this);
            dac.ExecuteCommand("INSERT INTO CUSTOMER (CU_NAME) VALUES ('Committed')");
            DBObjects.VoteCommitTransaction(cp, this);
            DBObjects.NewTransaction(cp, this);
            dac.ExecuteCommand("INSERT INTO CUSTOMER (CU_NAME) VALUES ('Rolled back')");
            DBObjects.VoteRollbackTransaction(cp, this);
            DBObjects.VoteCloseConnection(cp, this);

            // Expecting exactly 1 holds only while no earlier insert of a Committed row remains in
            // the table.
            Assert.Equal(1, Convert.ToInt32(dac.LoadScalar("SELECT COUNT(*) FROM CUSTOMER WHERE CU_NAME = 'Committed'")));
            Assert.Equal(0, Convert.ToInt32(dac.LoadScalar("SELECT COUNT(*) FROM CUSTOMER WHERE CU_NAME = 'Rolled back'")));
            DBObjects.ShutConnection(cp, null);
        }

        [Fact]
        public void CheckConnectionTellsAReachableServerFromAClosedPort()
        {
            Assert.True(DBObjects.GetDbFactory(m_db.NewClientParams()).CheckConnection());
            Assert.False(DBObjects.CreateDBFactory(Unreachable()).CheckConnection());
        }

        [Fact]
        public void RawSqlLoadsTablesScalarsAndRunsParameterisedCommands()
        {
            ClientParams cp = m_db.NewClientParams();
            DataAccessCommon dac = new DataAccessCommon(cp);
            using (IDbCommand cmd = dac.DbFactory.GetDBCommand(cp, "UPDATE ORDERS SET OR_AMOUNT = @AMOUNT WHERE OR_ID = @ID"))
            {
                // Firebird takes these @-named parameters; the update must touch exactly one row,
                // so a row with OR_ID 1 has to exist in the fixture's data.
                cmd.Parameters.Add(dac.DbFactory.GetDBParameter("@AMOUNT", 20.25m));
                cmd.Parameters.Add(dac.DbFactory.GetDBParameter("@ID", 1));
                Assert.Equal(1, dac.ExecuteCommand(cmd));
            }
            DataTable dt = dac.LoadDataTable("SELECT OR_ID, OR_AMOUNT FROM ORDERS");
            // Comparing 20.25m with the boxed cell works only if OR_AMOUNT comes back as a
            // decimal; a double holding 20.25 would not equal it.
            Assert.Equal(20.25m, dt.Rows.Cast<DataRow>().Single(r => (int)r["OR_ID"] == 1)["OR_AMOUNT"]);
            Assert.Equal("Alfa", dac.LoadScalar("SELECT CU_NAME FROM CUSTOMER WHERE CU_ID = 1"));
            DBObjects.ShutConnection(cp, null);
        }

        [Fact]
        public void DbCheckUtilGivesNullForAGoodConnectionAndTheErrorForABadOne()
        {
            // CheckConnection gives null when the connection opens, and otherwise a message; here
            // it names the missing database file.
            Assert.Null(new DbCheckUtil(m_db.NewClientParams()).CheckConnection());
            ClientParams cpBad = new ClientParams(ClientParams.DataSourceTypes.Firebird,
                FirebirdDatabase.ConnectionString.Replace("test.fdb", "missing.fdb"));
            Assert.Contains("missing.fdb", new DbCheckUtil(cpBad).CheckConnection());
        }

        [Fact]
        public void ExceptionClassifiersClassifyRealProviderExceptions()
        {
            ClientParams cp = m_db.NewClientParams();
            DataAccessCommon dac = new DataAccessCommon(cp);
            // No customer has ID -5, so this insert is expected to fail on the server with an
            // FbException.
            Exception fbExc = Assert.ThrowsAny<FbException>(() => dac.ExecuteCommand("INSERT INTO ORDERS (OR_CUSTOMER_ID) VALUES (-5)"));
            DBObjects.ShutConnection(cp, null);
            IDbExceptionClassifier classifier = DBObjects.GetDbFactory(cp).ExceptionClassifier;
            Assert.Equal(DbExceptionClass.OTHER_ERROR, classifier.ClassifyException(fbExc));
            // An exception that is itself the provider's is returned as is, while in the SQL
            // Server case below it is dug out of a DataAccessException wrapper.
            Assert.Same(fbExc, classifier.FindDbException(fbExc));

            ClientParams cpSql = new ClientParams(ClientParams.DataSourceTypes.SqlServer2005,
                "Data Source=tcp:127.0.0.1,1;Initial Catalog=vda;User ID=u;Password=p;Connect Timeout=2");
            DBClassFactory sqlFactory = DBObjects.CreateDBFactory(cpSql);
            SqlException sqlExc = Assert.Throws<SqlException>(() => sqlFactory.GetDBConnection(cpSql.ConnectString, true));
            // A refused connection comes with severity 20, which the classifier takes as configuration.
            Assert.Equal(20, sqlExc.Class);
            Assert.Equal(DbExceptionClass.CONFIGURATION_ERROR, sqlFactory.ExceptionClassifier.ClassifyException(sqlExc));
            Assert.Same(sqlExc, sqlFactory.ExceptionClassifier.FindDbException(new DataAccessException("outer", sqlExc)));
            // The linked-server commands open the client connection first, so the server's refusal shows.
            Assert.Throws<SqlException>(() => ((SqlDBFactory)sqlFactory).ExistsLinkedServer(cpSql, "LINKED"));
            Assert.Throws<SqlException>(() => ((SqlDBFactory)sqlFactory).CreateLinkedServer(cpSql, "LINKED", "sa", "u", "p"));
        }

        [Fact]
        public void SchemeInfoSourceReadsTablesColumnsKeysAndTheRelation()
        {
            DBClassFactory factory = DBObjects.GetDbFactory(m_db.NewClientParams());
            string[] names = factory.SchemeInfoSource.GetTables().Cast<SchemeTable>().Select(t => t.Name).ToArray();
            Assert.Contains("CUSTOMER", names);
            Assert.Contains("ORDERS", names);
            Assert.Equal("ORDER_AMOUNT", factory.SchemeInfoSource.GetView("ORDER_AMOUNT").Name);

            // A fresh source, so the table is read on its own rather than from the listing above.
            SchemeTable orders = factory.SchemeInfoSource.GetTable("ORDERS");
            // Compared as an array, so the columns must come back in their table order, and ORDERS
            // must have exactly one foreign key for Single to pass.
            Assert.Equal(new[] { "OR_ID", "OR_CUSTOMER_ID", "OR_AMOUNT" }, orders.Columns.Cast<SchemeColumn>().Select(c => c.Name).ToArray());
            Assert.True(orders.Columns["OR_ID"].PrimaryKey);
            SchemeRelation rel = orders.Relations.Cast<SchemeRelation>().Single();
            Assert.Equal("CUSTOMER", rel.PKTableName);
            Assert.Equal(new[] { "OR_CUSTOMER_ID" }, rel.FKColumnNames.ToArray());

            // A column of a type the collector does not name (BOOLEAN) is read as unknown.
            ClientParams cp = m_db.NewClientParams();
            DataAccessCommon dac = new DataAccessCommon(cp);
            // The table is dropped in finally, so a failed assertion does not leave FLAG behind,
            // which would make this CREATE fail on the next run.
            dac.ExecuteCommand("CREATE TABLE FLAG (FL_ON BOOLEAN)");
            try
            {
                Assert.Equal("unknown", DBObjects.GetDbFactory(cp).SchemeInfoSource.GetTable("FLAG").Columns["FL_ON"].DataTypeName);
            }
            finally
            {
                dac.ExecuteCommand("DROP TABLE FLAG");
                DBObjects.ShutConnection(cp, null);
            }
        }

        [Fact]
        public void SchemeInfoSourceTellsViewsFromTablesAndReadsColumnsInPositionWithCommentsAndUniqueIndexes()
        {
            ISchemeInfo source = DBObjects.GetDbFactory(m_db.NewClientParams()).SchemeInfoSource;
            string[] tables = source.GetTables().Cast<SchemeTable>().Select(t => t.Name).ToArray();
            // Both views are absent from GetTables but are found by GetViews and GetView, with
            // their columns in order.
            Assert.DoesNotContain("CUSTOMER_CITY", tables);
            Assert.DoesNotContain("ORDER_AMOUNT", tables);
            Assert.Equal(new[] { "CU_NAME", "CU_CITY" }, source.GetViews().Cast<SchemeView>().Single(v => v.Name == "CUSTOMER_CITY").Columns.Cast<SchemeColumn>().Select(c => c.Name));
            Assert.Equal(new[] { "OR_ID", "OR_AMOUNT" }, source.GetView("ORDER_AMOUNT").Columns.Cast<SchemeColumn>().Select(c => c.Name));

            SchemeTable product = source.GetTable("PRODUCT");
            Assert.Equal(new[] { "PR_ID", "PR_NAME", "PR_CODE" }, product.Columns.Cast<SchemeColumn>().Select(c => c.Name));
            Assert.Equal("Nazwa", product.Columns["PR_NAME"].Comment);
            // A unique index and a plain one are told apart by IsUnique.
            Assert.True(product.Indexes["UX_PRODUCT_CODE"].IsUnique);
            Assert.False(source.GetTable("CUSTOMER").Indexes["IX_CUSTOMER_CITY"].IsUnique);
        }
    }
}
