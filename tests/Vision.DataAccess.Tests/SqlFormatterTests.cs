/*
 * Builds SQL text through the formatter that each dialect's factory supplies and compares it with
 * expected strings, so no database server is asked for text. NewClientParams picks a connection
 * string per dialect, and Formatter asks DBObjects for that dialect's factory and then its
 * formatter. Each test fills a fresh formatter, directly or through a SchemaModel or a CustomerDA,
 * and reads back select, paged, merge, insert, update or delete text. Parameterized commands are
 * checked by CommandText or after Parametric2Textual puts the values in place. The last test
 * points a SQL Server sequencer at a closed port, so the failure comes quickly and the test can
 * check who owns the connection.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using Vision.DataAccess.DBSchemaInfo;
using Xunit;
using DataSourceTypes = Vision.DataAccess.ClientParams.DataSourceTypes;

namespace Vision.DataAccess.Tests
{
    /// <summary>
    /// Job 8: SQL text per dialect from the factories' formatters (no server is asked for text);
    /// job 9: the SQL Server and Oracle sequencers, whose servers do not run here.
    /// </summary>
    public class SqlFormatterTests
    {
        /// <summary>SQL Server on a closed local port: a connection attempt is refused at once.</summary>
        internal const string Cm_strSqlServer = "Data Source=127.0.0.1,1;Initial Catalog=vda;User ID=vda;Password=vda;Connect Timeout=2";
        /// <summary>
        /// Like the SQL Server string, this points at port 1 on the loopback address; no test here
        /// connects with it, it only selects the Oracle factory.
        /// </summary>
        internal const string Cm_strOracle = "Data Source=127.0.0.1:1/XE;User ID=vda;Password=vda";
        /// <summary>
        /// The paging base command; PagedSelectPerDialect appends its ORDER BY, while the other
        /// paging tests pass it bare and give the sort separately or not at all.
        /// </summary>
        private const string Cm_strPageCmd = "SELECT CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X'";
        /// <summary>
        /// A common table expression prefix; the expected texts show each SQL Server formatter
        /// keeps it in front of the paged select rather than nesting it.
        /// </summary>
        private const string Cm_strWith = "WITH K AS (SELECT OR_CUSTOMER_ID FROM ORDERS) ";

        /// <summary>A caller's ORDERS table; each order has one customer, joined by ORDER_CUSTOMER.</summary>
        public class OrderTable : DataAccess.DataAccessTable
        {
            /// <summary>
            /// The expected SQL shows ORDERS as the table and OR_ as the column prefix; 3 and 1
            /// match the three Fields and the one Relations slot filled below.
            /// </summary>
            public OrderTable() : base("ORDERS", "OR_", 3, 1)
            {
                // Each field name gets the prefix, so CUSTOMER_ID and AMOUNT appear as
                // ORDERS.OR_CUSTOMER_ID and ORDERS.OR_AMOUNT in the expected text.
                Fields[0] = new VDBField("ID", typeof(int), this);
                Fields[1] = new VDBField("CUSTOMER_ID", typeof(int), this);
                Fields[2] = new VDBField("AMOUNT", typeof(decimal), this);
                // The join alias in the expected SQL, ORDERCUSTOMER, is this relation name with
                // the underscore dropped.
                Relations[0] = new VDBRelation("ORDER_CUSTOMER", true);
                // Links OR_CUSTOMER_ID to the customer key, which yields ON ORDERS.OR_CUSTOMER_ID
                // = ORDERCUSTOMER.CU_ID.
                Relations[0].SetRelation(Fields[1], new CustomerDA.CustomerTable().PrimaryKey);
            }

            public VDBField Amount { get { return Fields[2]; } }

            /// <summary>The customer table, with the path to it set for the next model call.</summary>
            public CustomerDA.CustomerTable Customer { get { return (CustomerDA.CustomerTable)Relations[0].SetRel2Path(); } }
        }

        /// <summary>
        /// Oracle and Firebird get their own strings; every other type, SqlServer2005 and
        /// SqlServer2008 included, falls through to the SQL Server string.
        /// </summary>
        internal static ClientParams NewClientParams(DataSourceTypes a_eType)
        {
            string strConnect = a_eType == DataSourceTypes.Oracle ? Cm_strOracle
                : a_eType == DataSourceTypes.Firebird ? FirebirdDatabase.ConnectionString : Cm_strSqlServer;
            return new ClientParams(a_eType, strConnect);
        }

        private static SqlFormatter Formatter(DataSourceTypes a_eType)
        {
            // Each call builds new ClientParams and looks up the factory again, so every formatter
            // starts empty; tests needing a second clean formatter call this again instead of
            // reusing one.
            return DBObjects.GetDbFactory(NewClientParams(a_eType)).GetFormatterInstance();
        }

        /// <summary>
        /// SQL Server writes string literals with the N prefix; Oracle and Firebird use plain
        /// quotes.
        /// </summary>
        [Theory]
        [InlineData(DataSourceTypes.SqlServer, "N'Kraków'")]
        [InlineData(DataSourceTypes.Oracle, "'Kraków'")]
        [InlineData(DataSourceTypes.Firebird, "'Kraków'")]
        public void SchemaModelWithJoinRestrictionAndOrderGivesSelect(DataSourceTypes a_eType, string a_strCity)
        {
            OrderTable t = new OrderTable();
            SchemaModel model = new SchemaModel(t);
            model.AddField(t.Amount);
            // Reading t.Customer sets the relation path, so Name and, on the next line, City are
            // taken through the join alias.
            model.AddField(t.Customer.Name);
            model.Restrict(t.Customer.City, "Kraków");
            // Added after the city condition, yet the expected WHERE puts the amount test first
            // and the joined-table test after it.
            model.Restrict(t.Amount, SchemaModel.OPERATOR.GREATER, 10.5m);
            // false gives DESC, as the expected ORDER BY shows.
            model.AddOrderBy(t.Amount, false);
            SqlFormatter fmt = Formatter(a_eType);
            // As DataAccess.Load fills it: the one-to-one join brings its key into the list.
            model.FillSqlFormatter(fmt, true);

            // OR_CUSTOMER_ID leads the list though never added, and the joined column is aliased
            // as join alias plus column name, ORDERCUSTOMERCU_NAME.
            Assert.Equal("SELECT ORDERS.OR_CUSTOMER_ID,ORDERS.OR_AMOUNT,ORDERCUSTOMER.CU_NAME ORDERCUSTOMERCU_NAME FROM ORDERS "
                + "LEFT JOIN CUSTOMER ORDERCUSTOMER ON ORDERS.OR_CUSTOMER_ID = ORDERCUSTOMER.CU_ID "
                + "WHERE  ( (ORDERS.OR_AMOUNT>10.5)) AND (ORDERCUSTOMER.CU_CITY=" + a_strCity + ") ORDER BY ORDERS.OR_AMOUNT DESC",
                fmt.ReturnSelectQuery());
        }

        [Fact]
        public void SchemaModelFindsAliasedFieldsAndDropsARemovedConditionOfAJoinedTable()
        {
            OrderTable t = new OrderTable();
            SchemaModel model = new SchemaModel(t);
            // Even with the alias SUMA, FieldInSchema still finds the field by its own name.
            model.AddField(t.Amount, "SUMA");
            Assert.True(model.FieldInSchema(t.Amount.Name));
            model.AddField(t.Customer.Name);
            // Restrict returns the condition it adds, so it can be passed straight to
            // RemoveCondition; the join stays for Name, but CU_CITY leaves the text.
            model.RemoveCondition(model.Restrict(t.Customer.City, "Kraków"));
            SqlFormatter fmt = Formatter(DataSourceTypes.SqlServer);
            model.FillSqlFormatter(fmt, true);
            Assert.DoesNotContain("CU_CITY", fmt.ReturnSelectQuery());
        }

        /// <summary>
        /// The third number is the last row, not a count: begin 10 and 20 give rows 11 to 20. Plain
        /// SQL Server takes TOP 20 as A, left joins TOP 10 as B on the key and keeps rows with no
        /// match; SqlServer2005 numbers rows and keeps BETWEEN 11 AND 20; Oracle keeps ROWNUM &lt;=
        /// 20, then ROWNUMBER &gt;= 11. Begin 0 gives a plain TOP 20.
        /// </summary>
        [Theory]
        [InlineData(DataSourceTypes.SqlServer, "", 0, "SELECT TOP 20 CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' ORDER BY CU_NAME DESC, CU_ID")]
        [InlineData(DataSourceTypes.SqlServer, Cm_strWith, 0, Cm_strWith + "SELECT TOP 20 CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' ORDER BY CU_NAME DESC, CU_ID")]
        [InlineData(DataSourceTypes.SqlServer, "", 10, "SELECT A.* FROM (SELECT TOP 20 CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' ORDER BY CU_NAME DESC, CU_ID)A "
            + "LEFT JOIN (SELECT TOP 10 CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' ORDER BY CU_NAME DESC, CU_ID)B ON A.CU_ID = B.CU_ID WHERE B.CU_ID IS NULL  ORDER BY A.CU_NAME DESC ,  A.CU_ID")]
        [InlineData(DataSourceTypes.SqlServer2005, "", 0, "SELECT TOP 20 CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' ORDER BY CU_NAME DESC, CU_ID")]
        [InlineData(DataSourceTypes.SqlServer2005, "", 10, "SELECT * FROM ( SELECT TOP 20 ROW_NUMBER() OVER (ORDER BY  CU_NAME DESC, CU_ID) as RowNumber, * "
            + "FROM (SELECT CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' )S )T where T.RowNumber BETWEEN 11 AND 20 ORDER BY T.RowNumber")]
        [InlineData(DataSourceTypes.SqlServer2005, Cm_strWith, 10, Cm_strWith + " SELECT * FROM ( SELECT TOP 20 ROW_NUMBER() OVER (ORDER BY  CU_NAME DESC, CU_ID) as RowNumber, * "
            + "FROM (SELECT CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' )S )T where T.RowNumber BETWEEN 11 AND 20 ORDER BY T.RowNumber")]
        [InlineData(DataSourceTypes.Oracle, "", 10, "SELECT * FROM (SELECT PAGED_A.*, ROWNUM ROWNUMBER FROM (SELECT CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' "
            + "ORDER BY CU_NAME DESC, CU_ID) PAGED_A WHERE ROWNUM <= 20) WHERE ROWNUMBER >= 11 ORDER BY ROWNUMBER")]
        public void PagedSelectPerDialect(DataSourceTypes a_eType, string a_strWith, int a_nBegin, string a_strExpected)
        {
            // The sort rides inside the command, and the formatter appends the key, giving ORDER
            // BY CU_NAME DESC, CU_ID.
            Assert.Equal(a_strExpected,
                Formatter(a_eType).ReturnSelectPagedQuery(a_strWith + Cm_strPageCmd + " ORDER BY CU_NAME DESC", a_nBegin, 20, "CU_ID", null));
        }

        /// <summary>
        /// With the sort passed apart from the command, plain SQL Server orders the inner TOP 20 by
        /// the key only and applies [CU_NAME] DESC outside; SqlServer2005 puts both into OVER.
        /// </summary>
        [Theory]
        [InlineData(DataSourceTypes.SqlServer, Cm_strWith, Cm_strWith + "SELECT A.* FROM (SELECT TOP 20 CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X' ORDER BY CU_ID)A ORDER BY A.[CU_NAME] DESC")]
        [InlineData(DataSourceTypes.SqlServer2005, "", "SELECT * FROM ( SELECT TOP 20 ROW_NUMBER() OVER (ORDER BY [CU_NAME] DESC, CU_ID) as RowNumber, * "
            + "FROM (SELECT CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X')S )T where T.RowNumber BETWEEN 1 AND 20 ORDER BY T.RowNumber")]
        public void FirstPageKeepsTheRequestedSort(DataSourceTypes a_eType, string a_strWith, string a_strExpected)
        {
            Assert.Equal(a_strExpected, Formatter(a_eType).ReturnSelectPagedQuery(a_strWith + Cm_strPageCmd, 0, 20, "CU_ID", "DESC", "CU_NAME", null));
        }

        [Fact]
        public void LaterPageOfACommandWithoutOrderNeedsNoOrderWhenTheKeyIsNotAttached()
        {
            // With the key not attached and no ORDER BY in the command, neither subquery nor the
            // outer query gets one; the key still drives the A to B join.
            Assert.Equal("SELECT A.* FROM (SELECT TOP 20 CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X')A "
                + "LEFT JOIN (SELECT TOP 10 CU_ID, CU_NAME FROM CUSTOMER WHERE CU_CITY = 'X')B ON A.CU_ID = B.CU_ID WHERE B.CU_ID IS NULL",
                Formatter(DataSourceTypes.SqlServer).ReturnSelectPagedQuery(Cm_strPageCmd, 10, 20, "CU_ID",
                    new AdditionalParameters { DontAttachPrimaryKeyToOrderBy = true }));
        }

        [Fact]
        public void PagingQuotesTheSortField()
        {
            // A sort name holding a closing bracket and a second statement must stay one
            // identifier.
            const string strSort = "CU_NAME]; DROP TABLE CUSTOMER--";
            // SqlServer2005 doubles the inner ] and wraps the name in brackets.
            Assert.Contains("OVER (ORDER BY [CU_NAME]]; DROP TABLE CUSTOMER--] DESC, CU_ID)",
                Formatter(DataSourceTypes.SqlServer2005).ReturnSelectPagedQuery(Cm_strPageCmd, 10, 20, "CU_ID", "DESC", strSort, null));
            // Oracle wraps the name in double quotes, and a null direction becomes ASC.
            Assert.Contains("WHERE CU_CITY = 'X' ORDER BY \"CU_NAME]; DROP TABLE CUSTOMER--\" ASC, CU_ID)",
                Formatter(DataSourceTypes.Oracle).ReturnSelectPagedQuery(Cm_strPageCmd, 10, 20, "CU_ID", null, strSort, null));
        }

        [Fact]
        public void OrderByRefusesStatementKeywords()
        {
            SqlFormatter fmt = Formatter(DataSourceTypes.SqlServer);
            // A sort text holding a statement keyword such as DROP is refused with
            // DataAccessException before anything is added.
            Assert.Throws<DataAccessException>(() => fmt.AddOrderBy("CU_NAME; DROP TABLE CUSTOMER", true));
            // A keyword inside a longer name (SET in OFFSET) is no keyword.
            fmt.AddOrderBy("CU_OFFSET", false);
            // AddOrderBy came before AddTable and AddField; the text is still assembled in SELECT,
            // FROM, ORDER BY order.
            fmt.AddTable("CUSTOMER");
            fmt.AddField("CU_NAME");
            Assert.Equal("SELECT CU_NAME FROM CUSTOMER  ORDER BY CU_OFFSET DESC", fmt.ReturnSelectQuery());
            // The NORMAL select type gives the same text as the overload without an argument.
            Assert.Equal("SELECT CU_NAME FROM CUSTOMER  ORDER BY CU_OFFSET DESC", fmt.ReturnSelectQuery(SqlFormatter.SELECT_TYPE.NORMAL));
        }

        [Fact]
        public void DataAccessBuildsInsertUpdateAndDeleteCommands()
        {
            ClientParams cp = NewClientParams(DataSourceTypes.SqlServer);
            DBClassFactory factory = DBObjects.GetDbFactory(cp);
            using (CustomerDA da = new CustomerDA(cp))
            {
                Customer cust = (Customer)new CustomerCollection().AddNew();
                cust.Name = "Alfa";
                cust.City = "Kraków";
                IDbCommand cmd = factory.GetDBCommand();
                da.InitInsertCommand(cmd, cust);
                // Only columns given a value are inserted, so CU_ID and the time stamp are left
                // out; CU_CITY comes before CU_NAME though Name was set first.
                Assert.Equal("INSERT INTO CUSTOMER(CU_CITY, CU_NAME) VALUES ('Kraków', 'Alfa')", SqlFormatter.Parametric2Textual(cmd));

                // Now as if loaded: key 5, time stamp 3, and the city changed.
                cust.DtRow["CU_ID"] = 5;
                cust.DtRow["CU_TIME_STAMP"] = 3;
                // AcceptChanges makes the row look loaded, so the city change after it is the only
                // modified column and the update sets CU_CITY alone.
                cust.DtRow.AcceptChanges();
                cust.City = "Gdańsk";
                cmd = factory.GetDBCommand();
                da.InitUpdateCommand(cmd, cust);
                // The key and time stamp go in as @SQLID and @SQLTIMESTAMP, so the update matches
                // a row only while its time stamp is still 3.
                Assert.Equal("UPDATE CUSTOMER SET CU_CITY = @CU_CITY WHERE  ( (CU_ID = @SQLID)) AND ( (CU_TIME_STAMP = @SQLTIMESTAMP))", cmd.CommandText);
                Assert.Equal("UPDATE CUSTOMER SET CU_CITY = 'Gdańsk' WHERE  ( (CU_ID = 5)) AND ( (CU_TIME_STAMP = 3))", SqlFormatter.Parametric2Textual(cmd));

                cmd = factory.GetDBCommand();
                da.InitDeleteCommand(cmd, cust);
                // The delete uses the same key and time stamp test as the update.
                Assert.Equal("DELETE FROM CUSTOMER  WHERE  ( (CU_ID = 5)) AND ( (CU_TIME_STAMP = 3))", SqlFormatter.Parametric2Textual(cmd));

                ArrayList arlSql = new ArrayList();
                // The ids become one IN list, and the text is added to arlSql rather than run.
                da.DeleteAgregateID(new ArrayList { 1, 2 }, arlSql);
                Assert.Equal("DELETE FROM CUSTOMER  WHERE  (CU_ID IN (1,2))", arlSql[0]);
            }
        }

        [Theory]
        [InlineData(true, true, true, "SET IDENTITY_INSERT CUSTOMER ON;MERGE INTO CUSTOMER AS target USING CUSTOMER_SRC AS source ON (source.CU_ID = target.CU_ID) "
            + "WHEN MATCHED THEN UPDATE SET target.CU_NAME = source.CU_NAME, target.[KEY] = source.[KEY] "
            + "WHEN NOT MATCHED THEN INSERT (CU_ID, CU_NAME, [KEY]) VALUES (source.CU_ID, source.CU_NAME, source.[KEY]) "
            + "WHEN NOT MATCHED BY SOURCE THEN DELETE;SET IDENTITY_INSERT CUSTOMER OFF;")]
        [InlineData(false, false, false, "MERGE INTO CUSTOMER AS target USING CUSTOMER_SRC AS source ON (source.CU_ID = target.CU_ID) "
            + "WHEN NOT MATCHED THEN INSERT (CU_ID, CU_NAME, [KEY]) VALUES (source.CU_ID, source.CU_NAME, source.[KEY]);")]
        public void SqlServer2008MergesASchemeTable(bool a_bIdentity, bool a_bUpdate, bool a_bDelete, string a_strExpected)
        {
            // The key column forms the ON clause and is left out of the update SET; KEY is
            // bracketed while CU_NAME is not. Identity wraps the merge in IDENTITY_INSERT ON and
            // OFF, update adds WHEN MATCHED, delete adds WHEN NOT MATCHED BY SOURCE.
            SchemeTable table = new SchemeTable { Name = "CUSTOMER" };
            table.Columns.Add(new SchemeColumn { Name = "CU_ID", PrimaryKey = true, IsIdentity = a_bIdentity });
            table.Columns.Add(new SchemeColumn { Name = "CU_NAME" });
            table.Columns.Add(new SchemeColumn { Name = "KEY" });
            Assert.Equal(a_strExpected, Formatter(DataSourceTypes.SqlServer2008).ReturnMergeQuery(table, "CUSTOMER_SRC", true, a_bUpdate, a_bDelete));
        }

        /// <summary>
        /// A null value turns EQUAL and NOT_EQUAL into IS NULL tests, a quote is doubled, IN
        /// collapses to = for one value and to the false 1=0 for none, LIKE_CI puts UPPER on both
        /// sides, and BV_VALUE_IN_SET renders a bit test.
        /// </summary>
        [Theory]
        [InlineData(OP_TYPE.EQUAL, "F IS NULL", new object[] { null })]
        [InlineData(OP_TYPE.NOT_EQUAL, "F IS NOT NULL", new object[] { null })]
        [InlineData(OP_TYPE.EQUAL, "F=N'O''Brien'", "O'Brien")]
        [InlineData(OP_TYPE.IN, "F=1", 1)]
        [InlineData(OP_TYPE.IN, "F IN (1,2)", 1, 2)]
        [InlineData(OP_TYPE.IN, "1=0")]
        [InlineData(OP_TYPE.LIKE_CI, "UPPER(F) LIKE UPPER(N'a%')", "a%")]
        [InlineData(OP_TYPE.BV_VALUE_IN_SET, " (F & 4 = 4) ", 4)]
        public void ConditionRendersItsOperator(OP_TYPE a_eOp, string a_strExpected, params object[] a_arrValues)
        {
            SqlFormatter fmt = Formatter(DataSourceTypes.SqlServer);
            // With parameters off, values are written as literals, so GetRelation returns finished
            // text.
            fmt.UsingParameters = false;
            Assert.Equal(a_strExpected, new SqlCondition("F", new ArrayList(a_arrValues), a_eOp).GetRelation(fmt));
        }

        [Fact]
        public void SqlAndSqlOrNestAndEmptyConditionsDropOut()
        {
            SqlFormatter fmt = Formatter(DataSourceTypes.SqlServer);
            fmt.UsingParameters = false;
            fmt.AddTable("CUSTOMER");
            // The null-valued condition renders IS NULL, the empty IN becomes (1=0), and the null
            // child of the inner SqlOR leaves no text.
            fmt.AddWhere(new SqlOR(
                new SqlAND(new SqlCondition("CU_CITY", null, OP_TYPE.EQUAL), new SqlCondition("CU_NAME", new ArrayList { "A", "B" }, OP_TYPE.IN)),
                new SqlOR(new SqlCondition("CU_ID", new ArrayList(), OP_TYPE.IN), null)), SQL_RELTYPE.AND);
            // OR joins this condition to the whole group added before, not to one part of it.
            fmt.AddWhere(new SqlCondition("CU_NAME", "%a%", OP_TYPE.LIKE_CI), SQL_RELTYPE.OR);
            Assert.Equal("DELETE FROM CUSTOMER  WHERE  ( ( (CU_CITY IS NULL) AND (CU_NAME IN (N'A',N'B'))) OR ( (1=0))) OR (UPPER(CU_NAME) LIKE UPPER(N'%a%'))",
                fmt.ReturnDeleteQuery());

            // NOT IN over no values is no condition at all.
            fmt = Formatter(DataSourceTypes.SqlServer);
            fmt.UsingParameters = false;
            fmt.AddTable("CUSTOMER");
            // NOT IN over an empty list drops out entirely, leaving only the CU_CITY test in
            // WHERE.
            fmt.AddWhere("CU_ID", OP_TYPE.NOT_IN, new ArrayList());
            fmt.AddWhere("CU_CITY", OP_TYPE.EQUAL, "X");
            Assert.Equal("DELETE FROM CUSTOMER  WHERE  (CU_CITY=N'X')", fmt.ReturnDeleteQuery());
        }

        [Fact]
        public void ParametersKeepTheirDbTypeAndAreInlinedLongestNameFirst()
        {
            SqlFormatter fmt = Formatter(DataSourceTypes.SqlServer);
            fmt.AddTable("CUSTOMER");
            fmt.AddField("CU_NAME");
            // The given DbType reaches the parameter, which is named @P_, then the table, then a
            // counter starting at 0.
            fmt.AddWhere(new SqlCondition("CU_NAME", "Alfa", DbType.AnsiString, OP_TYPE.EQUAL), SQL_RELTYPE.AND);
            IDbCommand cmd = fmt.ReturnSelectCommand();
            Assert.Equal("SELECT CU_NAME FROM CUSTOMER WHERE  (CU_NAME=@P_CUSTOMER0)", cmd.CommandText);
            IDataParameter param = (IDataParameter)cmd.Parameters["@P_CUSTOMER0"];
            Assert.Equal("Alfa", param.Value);
            Assert.Equal(DbType.AnsiString, param.DbType);

            fmt = Formatter(DataSourceTypes.SqlServer);
            fmt.AddTable("CUSTOMER");
            // A field given a value becomes an insert parameter named after the column, again
            // keeping the DbType.
            fmt.AddField("CU_NAME", "Alfa", DbType.AnsiString);
            Assert.Equal(DbType.AnsiString, ((IDataParameter)fmt.ReturnInsertCommand().Parameters["@CU_NAME"]).DbType);

            // @P_CUSTOMER1 must not be put in place inside @P_CUSTOMER10.
            fmt = Formatter(DataSourceTypes.SqlServer);
            fmt.AddTable("CUSTOMER");
            fmt.AddField("CU_NAME");
            // Eleven parameters, @P_CUSTOMER0 to @P_CUSTOMER10; putting values in longest name
            // first keeps @P_CUSTOMER1 from replacing the front of @P_CUSTOMER10.
            for (int i = 0; i <= 10; i++)
                fmt.AddWhere("CU_NAME", OP_TYPE.EQUAL, "v" + i, SQL_RELTYPE.OR);
            Assert.EndsWith("OR (CU_NAME=N'v1')) OR (CU_NAME=N'v2')) OR (CU_NAME=N'v3')) OR (CU_NAME=N'v4')) OR (CU_NAME=N'v5')) "
                + "OR (CU_NAME=N'v6')) OR (CU_NAME=N'v7')) OR (CU_NAME=N'v8')) OR (CU_NAME=N'v9')) OR (CU_NAME=N'v10')", fmt.ReturnSelectQuery());
        }

        [Fact]
        public void SequencersComeFromTheFactoriesAndGetNextKeyRunsOnTheClientConnection()
        {
            // Each factory hands out its own dialect's sequencer type.
            Assert.IsType<OracleDBSequencer>(DBObjects.GetDbFactory(NewClientParams(DataSourceTypes.Oracle)).GetSequencerInstance());
            ClientParams cp = NewClientParams(DataSourceTypes.SqlServer);
            Assert.IsType<SqlServerDBSequencer>(DBObjects.GetDbFactory(cp).GetSequencerInstance());

            // Registers this test object as a user of cp's connection, so the sequencer finds it
            // on cp.
            IDbConnection conn = DBObjects.NewConnection(cp, this);
            Stopwatch sw = Stopwatch.StartNew();
            // The closed port refuses the connection, so GetNextKey fails with SqlException.
            Assert.Throws<SqlException>(() => new SqlServerDBSequencer(cp).GetNextKey("CUSTOMER"));
            // With a refused port and Connect Timeout=2, the failure should come well inside 10
            // seconds.
            Assert.InRange(sw.Elapsed.TotalSeconds, 0, 10);
            // The sequencer ran on the caller's connection and left closing it to the caller.
            Assert.Same(conn, cp.DbConnection);
            // Closing under the same owner that opened it clears cp.DbConnection, as the next
            // assert expects.
            DBObjects.VoteCloseConnection(cp, this);
            Assert.Null(cp.DbConnection);
        }
    }
}
