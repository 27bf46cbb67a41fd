/*
 * Runs the schema tooling that needs no server on snapshots read through the Firebird factory's
 * SchemeInfoSource, or on SchemeTable objects built in the test. It covers snapshot and diff round
 * trips through an XML file, difference classification and the text comparison report, CREATE and
 * DROP scripts per target, HTML documentation, type maps, the type converter and the condition
 * builder's WHERE and UPDATE text. ReadSnapshot reads the database on every call, so a changed
 * snapshot is always compared with an untouched one. xUnit builds a new instance per test, so each
 * test gets its own temp file, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Vision.DataAccess.DBSchemaInfo;
using Vision.DataAccess.DBSchemaInfo.Assimilation;
using Vision.DataAccess.DBSchemaInfo.Domain;
using Xunit;

namespace Vision.DataAccess.Tests
{
    /// <summary>
    /// Jobs 16-21: the schema tools that need no server, run on the schema FirebirdSchemeInfo reads
    /// from the test database (CUSTOMER and ORDERS joined by a foreign key) or on tables built here.
    /// </summary>
    [Collection("Firebird")]
    public class SchemaToolsTests : IDisposable
    {
        private readonly FirebirdDatabase m_db;
        /// <summary>
        /// A random 32-digit hex name per instance keeps tests from sharing a file; File.Delete
        /// does not throw when a test never wrote it.
        /// </summary>
        private readonly string m_strFile = Path.Combine(Path.GetTempPath(), "vda-schema-" + Guid.NewGuid().ToString("N") + ".xml");

        public SchemaToolsTests(FirebirdDatabase a_db)
        {
            m_db = a_db;
        }

        public void Dispose()
        {
            File.Delete(m_strFile);
        }

        private SchemeSerializeObject ReadSnapshot()
        {
            // Reads the schema anew from the fixture database, so two calls return independent
            // object graphs that can be changed apart.
            return new SchemeSerializeObject(DBObjects.GetDbFactory(m_db.NewClientParams()).SchemeInfoSource);
        }

        private static string Flat(string a_strSql)
        {
            // Turns each run of whitespace into one space and trims, so "CREATE TABLE X (\n  A
            // int\n)" becomes "CREATE TABLE X ( A int )" and a multi-line script can be matched as
            // one string.
            return Regex.Replace(a_strSql, @"\s+", " ").Trim();
        }

        private static string Describe(SchemeColumn a_col)
        {
            // Joins nine column properties with '|', so a single string comparison per column
            // checks all of them after a round trip.
            return string.Join("|", a_col.Name, a_col.DataTypeName, a_col.CharMaxLength, a_col.NumericPrecision,
                a_col.NumericScale, a_col.Nullable, a_col.PrimaryKey, a_col.ForeignKey, a_col.Default);
        }

        private static SchemeSqlGenerator Generator(ClientParams.DataSourceTypes a_eTarget)
        {
            // The PostgreSQL generator is built directly with the PostgreSQL dialect; every other
            // target comes from GetInstance.
            return a_eTarget == ClientParams.DataSourceTypes.Postgres_npgsql
                ? new PostgresSqlSchemeSqlGenerator(ClientParams.DialectTypes.PostgreSQL)
                : SchemeSqlGenerator.GetInstance(a_eTarget);
        }

        private static SchemeTable Orders(string a_strServer, string a_strDataBase)
        {
            // An in-memory ORDERS table with an empty schema and the given server and database.
            // OR_ID is its only key, OR_AMOUNT has no type, and OR_NOTE is typed TEXT, which the
            // condition builder compares through Substring.
            SchemeTable table = new SchemeTable { Name = "ORDERS", Schema = "", ServerName = a_strServer, DataBaseName = a_strDataBase };
            table.AddColumn(new SchemeColumn { Name = "OR_ID", PrimaryKey = true });
            table.AddColumn(new SchemeColumn { Name = "OR_AMOUNT" });
            table.AddColumn(new SchemeColumn { Name = "OR_NOTE", DataType = (int)SchemeDataType.TEXT });
            return table;
        }

        [Fact]
        public void SnapshotComesBackFromXmlWithColumnsKeysAndRelationsRelinked()
        {
            SchemeSerializeObject snapshot = ReadSnapshot();
            SchemeSerializer.SaveSchemesToXml(m_strFile, snapshot);
            SchemeSerializeObject loaded = SchemeSerializer.LoadSchemesFromXml(m_strFile);

            Assert.Equal(snapshot.Tables.Select(t => t.Name), loaded.Tables.Select(t => t.Name));
            foreach (SchemeTable table in snapshot.Tables)
            {
                SchemeTable back = loaded.Tables[table.Name];
                Assert.Equal(table.Columns.Select(Describe), back.Columns.Select(Describe));
                // Each loaded column's Table is the very table object it was loaded into.
                Assert.All(back.Columns, c => Assert.Same(back, c.Table));
            }
            Assert.Equal(new[] { "CUSTOMER_CITY", "ORDER_AMOUNT" }, loaded.Views.Select(v => v.Name));

            SchemeTable customer = loaded.Tables["CUSTOMER"], orders = loaded.Tables["ORDERS"];
            Assert.Equal("CU_ID", customer.Columns.Single(c => c.PrimaryKey).Name);
            // The index's column is the same object as the table's column, not an equal copy.
            Assert.Same(customer.Columns["CU_CITY"], customer.Indexes["IX_CUSTOMER_CITY"].Columns.Single());
            SchemeRelation relation = orders.Relations.Single();
            Assert.Equal(snapshot.Tables["ORDERS"].Relations.Single().Name, relation.Name);
            // The relation is relinked on load: its tables and key columns are the loaded objects,
            // and it is listed on CUSTOMER as well as on ORDERS.
            Assert.Same(customer, relation.PKTable);
            Assert.Same(orders, relation.FKTable);
            Assert.Same(customer.Columns["CU_ID"], relation.PKColumns.Single());
            Assert.Same(orders.Columns["OR_CUSTOMER_ID"], relation.FKColumns.Single());
            Assert.Equal(relation.Name, customer.Relations.Single().Name);
        }

        [Fact]
        public void RelationToATableMissingFromTheFileIsDroppedOnLoad()
        {
            SchemeSerializeObject snapshot = ReadSnapshot();
            // With CUSTOMER left out of the file, the relation has no table to point at, so
            // loading drops it while the column keeps its ForeignKey flag.
            snapshot.Tables.Remove(snapshot.Tables["CUSTOMER"]);
            SchemeSerializer.SaveSchemesToXml(m_strFile, snapshot);

            SchemeTable orders = SchemeSerializer.LoadSchemesFromXml(m_strFile).Tables["ORDERS"];

            Assert.Empty(orders.Relations);
            Assert.True(orders.Columns["OR_CUSTOMER_ID"].ForeignKey);
        }

        [Fact]
        public void DiffsReportAddedChangedAndDroppedObjectsAlsoAfterXmlAndAsText()
        {
            SchemeSerializeObject source = ReadSnapshot(), compared = ReadSnapshot();
            SchemeTable orders = compared.Tables["ORDERS"];
            // Only the second snapshot changes: it gains a column, OR_AMOUNT's type name, type
            // code, precision and scale change, and CUSTOMER_HIST is removed.
            orders.AddColumn(new SchemeColumn { Name = "OR_NOTE", DataTypeName = "varchar", DataType = 37, CharMaxLength = 20, Nullable = true });
            SchemeColumn amount = orders.Columns["OR_AMOUNT"];
            amount.DataTypeName = "double";
            amount.DataType = 27;
            amount.NumericPrecision = amount.NumericScale = 0;
            compared.RemoveTable(compared.Tables["CUSTOMER_HIST"]);

            SchemeSerializeDiffs diffs = new SchemeSerializeDiffs(source, compared, false);
            SchemeSerializer.SaveDiffsToXml(m_strFile, diffs);
            // The same checks run on the diff in memory and on the diff read back from XML, so the
            // file must keep change types and property values.
            foreach (SchemeSerializeDiffs each in new[] { diffs, SchemeSerializer.LoadDiffsFromXml(m_strFile) })
            {
                Assert.Equal(DifferenceType.REMOVED, each.Tables["CUSTOMER_HIST"].ItemChangeType);
                Assert.Equal(DifferenceType.NONE, each.Tables["CUSTOMER"].ItemChangeType);
                SchemeTableDifference table = each.Tables["ORDERS"];
                Assert.Equal(DifferenceType.CHANGED, table.ItemChangeType);
                // ORDERS counts as changed only through its columns; the table itself has no
                // property difference, and its relation is unchanged.
                Assert.Empty(table.GetPropertyDifferences());
                Assert.Equal(DifferenceType.ADDED, table.ColumnDifferences["OR_NOTE"].ItemChangeType);
                Assert.Equal(DifferenceType.NONE, table.RelationDifferences.Single().ItemChangeType);
                SchemeColumnDifference column = table.ColumnDifferences["OR_AMOUNT"];
                Assert.Equal(DifferenceType.CHANGED, column.ItemChangeType);
                // Sorted so the order in which differences are listed does not matter; OR_AMOUNT
                // goes from numeric with precision 12 and scale 2 to double with 0 and 0.
                Assert.Equal(new[] { "DataType:16>27", "DataTypeName:numeric>double", "NumericPrecision:12>0", "NumericScale:2>0" },
                    column.GetPropertyDifferences().Cast<PropertyDifference>().Select(p => p.PropertyName + ":" + p.SourceValue + ">" + p.ComparedValue).OrderBy(p => p));
            }

            // The text report has four lines: the type change once for each side's value, 16 then
            // 27, then the added column and the removed table, both with the same closing text.
            string[] report = new SchemeComparer().CompareTables(source.Tables, compared.Tables)
                .Split(new[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, report.Length);
            Assert.EndsWith("OR_AMOUNT, właściwość: Typ danych, wartość: 16", report[0]);
            Assert.EndsWith("OR_AMOUNT, właściwość: Typ danych, wartość: 27", report[1]);
            Assert.EndsWith("OR_NOTE występuje tylko w tej bazie.", report[2]);
            Assert.EndsWith("CUSTOMER_HIST występuje tylko w tej bazie.", report[3]);
        }

        [Fact]
        public void AViewAddedToTheDatabaseIsReportedAsAViewAndNotAsATable()
        {
            SchemeSerializeObject source = ReadSnapshot(), compared;
            ClientParams cp = m_db.NewClientParams();
            DataAccessCommon dac = new DataAccessCommon(cp);
            // The view exists only while the second snapshot is read; the finally block drops it
            // and closes the connection even if reading fails, so later tests see the fixture's
            // schema.
            dac.ExecuteCommand("CREATE VIEW NOTE_TEXT AS SELECT NO_TEXT FROM NOTE");
            try
            {
                compared = ReadSnapshot();
            }
            finally
            {
                dac.ExecuteCommand("DROP VIEW NOTE_TEXT");
                DBObjects.ShutConnection(cp, null);
            }

            SchemeSerializeDiffs diffs = new SchemeSerializeDiffs(source, compared, false);
            Assert.Equal(DifferenceType.ADDED, diffs.Views["NOTE_TEXT"].ItemChangeType);
            Assert.All(diffs.Tables, t => Assert.Equal(DifferenceType.NONE, t.ItemChangeType));
            // A new view changes no table, and the text report, which compares tables only,
            // returns its fixed no-difference text.
            Assert.Equal("Bazy są identyczne.", new SchemeComparer().CompareTables(source.Tables, compared.Tables));
        }

        [Theory]
        [InlineData(false, "REMOVED ADDED")]
        [InlineData(true, "CHANGED")]
        public void TablesOfOtherSchemasArePairedOnlyWhenSchemaDiffsAreIgnored(bool a_bIgnoreSchema, string a_strExpected)
        {
            SchemeTable source = Orders("S", "DB"), compared = Orders("S", "DB");
            source.Schema = "dbo";
            compared.Schema = "sales";

            // With schemas compared, dbo.ORDERS and sales.ORDERS do not pair, so one is REMOVED
            // and the other ADDED; when schemas are ignored they pair by name into one CHANGED
            // entry.
            var diffs = new SchemeObjectDifferenceComparer(a_bIgnoreSchema).CompareTables(
                new SchemeObjectCollection<SchemeTable> { source }, new SchemeObjectCollection<SchemeTable> { compared });

            Assert.Equal(a_strExpected, string.Join(" ", diffs.Select(d => d.ItemChangeType)));
        }

        [Fact]
        public void TableCountsAsChangedWhenOnlyItsIndexDiffers()
        {
            SchemeSerializeObject source = ReadSnapshot(), compared = ReadSnapshot();
            // Only the index's uniqueness differs, yet that alone marks CUSTOMER as CHANGED while
            // every column stays NONE.
            compared.Tables["CUSTOMER"].Indexes["IX_CUSTOMER_CITY"].IsUnique = true;

            SchemeTableDifference customer = new SchemeSerializeDiffs(source, compared, false).Tables["CUSTOMER"];

            Assert.All(customer.ColumnDifferences, c => Assert.Equal(DifferenceType.NONE, c.ItemChangeType));
            Assert.Equal(DifferenceType.CHANGED, customer.IndexDifferences.Single().ItemChangeType);
            Assert.Equal(DifferenceType.CHANGED, customer.ItemChangeType);
        }

        [Theory]
        [InlineData(ClientParams.DataSourceTypes.SqlServer, "ADD CONSTRAINT FK_ORDERS__CUSTOMER__")]
        [InlineData(ClientParams.DataSourceTypes.Oracle, "ADD CONSTRAINT FK_ORDERS__CUSTOMER__")]
        [InlineData(ClientParams.DataSourceTypes.OleDbDb2, "ALTER TABLE ORDERS ADD FOREIGN KEY")]
        [InlineData(ClientParams.DataSourceTypes.Postgres_npgsql, "ADD CONSTRAINT FK_ORDERS__CUSTOMER__")]
        public void CreateScriptHoldsTablesInKeyOrderWithKeysAndRelation(ClientParams.DataSourceTypes a_eTarget, string a_strFkStart)
        {
            SchemeSerializeObject snapshot = ReadSnapshot();
            SchemeSqlGenerator generator = Generator(a_eTarget);

            // ORDERS is passed before CUSTOMER, yet CUSTOMER is created first because ORDERS
            // references it, and the foreign key follows both tables.
            string sql = Flat(generator.GenerateSchemeSql(new[] { snapshot.Tables["ORDERS"], snapshot.Tables["CUSTOMER"] }));

            int nCustomer = sql.IndexOf("CREATE TABLE CUSTOMER ( CU_ID integer PRIMARY KEY NOT NULL, CU_NAME varchar(50) NOT NULL,");
            int nOrders = sql.IndexOf("CREATE TABLE ORDERS ( OR_ID integer PRIMARY KEY NOT NULL, OR_CUSTOMER_ID integer NOT NULL, OR_AMOUNT numeric(12, 2)");
            int nForeignKey = sql.IndexOf(a_strFkStart);
            // Passing the script as the message prints it whenever the order check fails.
            Assert.True(nCustomer >= 0 && nCustomer < nOrders && nOrders < nForeignKey, sql);
            Assert.Contains("FOREIGN KEY (OR_CUSTOMER_ID) REFERENCES CUSTOMER (CU_ID)", sql.Substring(nForeignKey));
            Assert.DoesNotContain("[]", sql); // the tables have no schema, so none is named
        }

        [Fact]
        public void CreateScriptPutsEveryTableAfterTheTablesItReferencesAndDropsKeysBeforeTables()
        {
            SchemeTable a = new SchemeTable { Name = "A", Schema = "" }, b = new SchemeTable { Name = "B", Schema = "" }, c = new SchemeTable { Name = "C", Schema = "" };
            foreach (SchemeTable table in new[] { a, b, c })
                table.AddColumn(new SchemeColumn { Name = table.Name + "_ID", DataTypeName = "int", PrimaryKey = true });
            // C references A and then B, and B references A as well.
            foreach (SchemeTable[] pair in new[] { new[] { c, a }, new[] { c, b }, new[] { b, a } })
            {
                // Each pair is (referencing table, referenced table), and the relation goes on the
                // referencing table's Relations.
                SchemeRelation relation = new SchemeRelation { Name = "FK_" + pair[0].Name + pair[1].Name, PKTable = pair[1], FKTable = pair[0] };
                relation.PKColumns.Add(pair[1].Columns[0]);
                relation.FKColumns.Add(pair[0].Columns[0]);
                pair[0].Relations.Add(relation);
            }
            // Only A's key column gets SetPrimaryKeyValue, and the drop script below names
            // PK_A_ID.
            a.Columns[0].SetPrimaryKeyValue(true);
            SchemeSqlGenerator generator = Generator(ClientParams.DataSourceTypes.SqlServer);

            // Only C is passed, yet A and B are created too, in dependency order: C needs A and B,
            // and B needs A, so the order is A, B, C.
            string sql = Flat(generator.GenerateSchemeSql(new[] { c }));

            int nA = sql.IndexOf("CREATE TABLE [A]"), nB = sql.IndexOf("CREATE TABLE [B]"), nC = sql.IndexOf("CREATE TABLE [C]");
            Assert.True(nA >= 0 && nA < nB && nB < nC, sql);

            // The foreign keys go first, then the primary key they point at, and the tables last.
            generator.GenerateDropForeignKeys = generator.GenerateDropPrimaryKeys = true;
            sql = Flat(generator.GenerateSchemeSql(new[] { c }));
            // LastIndexOf makes every foreign-key drop, not just the first, come before the
            // primary-key drop, which must come before the first drop table.
            int nDropFk = sql.LastIndexOf("DROP CONSTRAINT FK_"), nDropPk = sql.IndexOf("DROP CONSTRAINT PK_A_ID"), nDropTable = sql.IndexOf("drop table");
            Assert.True(nDropFk >= 0 && nDropFk < nDropPk && nDropPk < nDropTable, sql);
        }

        [Theory]
        [InlineData(ClientParams.DataSourceTypes.SqlServer, "")]
        [InlineData(ClientParams.DataSourceTypes.Oracle, ";")]
        [InlineData(ClientParams.DataSourceTypes.OleDbDb2, "")]
        [InlineData(ClientParams.DataSourceTypes.Postgres_npgsql, "")]
        public void CompositeKeyGetsItsOwnStatementWithNamesShortenedAsInTheTable(ClientParams.DataSourceTypes a_eTarget, string a_strEnd)
        {
            SchemeTable lines = new SchemeTable { Name = "ORDER_LINE_ITEMS", Schema = "" }, notes = new SchemeTable { Name = "ORDER_LINE_NOTES", Schema = "" };
            lines.AddColumn(new SchemeColumn { Name = "OL_ORDER_ID", DataTypeName = "int", PrimaryKey = true });
            lines.AddColumn(new SchemeColumn { Name = "OL_LINE_NUMBER", DataTypeName = "int", PrimaryKey = true });
            notes.AddColumn(new SchemeColumn { Name = "ON_ORDER_ID", DataTypeName = "int" });
            notes.AddColumn(new SchemeColumn { Name = "ON_LINE_NUMBER", DataTypeName = "int" });
            SchemeRelation relation = new SchemeRelation { PKTable = lines, FKTable = notes };
            relation.PKColumns.AddRange(lines.Columns);
            relation.FKColumns.AddRange(notes.Columns);
            notes.Relations.Add(relation);
            bool bPostgres = a_eTarget == ClientParams.DataSourceTypes.Postgres_npgsql;
            SchemeSqlGenerator generator = Generator(a_eTarget);
            // With no drop statements, the script begins with the first CREATE TABLE, which the
            // StartsWith check needs.
            generator.GenerateDropTables = false;
            // Names over 12 characters are shortened: ORDER_LINE_ITEMS becomes ORDER_LIN_I and
            // OL_LINE_NUMBER becomes OL_LIN_NUM, while the 11-character OL_ORDER_ID stays; the
            // foreign key uses the same shortened names.
            generator.MaxDbObjectLength = 12;

            string script = generator.GenerateSchemeSql(new[] { notes, lines }), sql = Flat(script);

            Assert.StartsWith("CREATE TABLE ORDER_LIN_I ( OL_ORDER_ID int NOT NULL, OL_LIN_NUM int NOT NULL )", sql);
            // The two-column key is not written inline but as its own ALTER TABLE before the next
            // CREATE TABLE; for Oracle that statement ends with a semicolon.
            Assert.Matches(@"ALTER TABLE ORDER_LIN_I ADD CONSTRAINT PK_\w+ PRIMARY KEY ?\(OL_ORDER_ID, OL_LIN_NUM\)" + a_strEnd + @" CREATE TABLE ORDER_LIN_N \(", sql);
            Assert.Contains("FOREIGN KEY (ON_ORDER_ID, ON_LIN_NUM) REFERENCES ORDER_LIN_I (OL_ORDER_ID, OL_LIN_NUM)", sql);
            if (bPostgres)
            {
                // For PostgreSQL the script is also run on the server named by the VDA_ODBC
                // environment variable, after any tables from an earlier run are dropped.
                ClientParams cp = new ClientParams(System.Environment.GetEnvironmentVariable("VDA_ODBC"));
                DataAccessCommon dac = new DataAccessCommon(cp);
                dac.ExecuteCommand("DROP TABLE IF EXISTS ORDER_LIN_N, ORDER_LIN_I");
                // The script separates its statements with blank lines, so each piece is run on
                // its own.
                foreach (string statement in Regex.Split(script, @"\n\s*\n").Where(s => s.Trim().Length > 0))
                    dac.ExecuteCommand(statement);
                // PostgreSQL keeps unquoted names in lower case, hence the lowercase pattern; one
                // primary key and one foreign key are expected.
                Assert.Equal(2L, Convert.ToInt64(dac.LoadScalar("SELECT COUNT(*) FROM information_schema.table_constraints WHERE table_name LIKE 'order_lin_%' AND constraint_type IN ('PRIMARY KEY', 'FOREIGN KEY')")));
                DBObjects.ShutConnection(cp, null);
            }
        }

        [Fact]
        public void HtmlDocumentsEveryTableWithColumnsIndexesRelationsAndConstraints()
        {
            SchemeSerializeObject snapshot = ReadSnapshot();
            SchemeTable customer = snapshot.Tables["CUSTOMER"];
            customer.Columns["CU_ID"].SetPrimaryKeyValue(true);
            // A comment holding <, > and & must come out HTML-escaped in the column table.
            customer.Columns["CU_CITY"].Comment = "Miasto <kraj> & region";
            string strRelation = customer.Relations.Single().Name;

            string html = Flat(new SchemeHtmlGenerator().GenerateSchemeHtml(snapshot));

            Assert.All(snapshot.Tables, t => Assert.Contains("<h2>Tabela: " + t.Name + "</h2>", html));
            Assert.Contains("<h2>CUSTOMER_CITY</h2>", html);
            Assert.Contains("<table id=\"cols_CUSTOMER\" class=\"tableColumns\">", html);
            Assert.Contains("<tr> <td>CU_NAME</td> <td></td> <td>varchar</td> <td>Nie</td> <td>50</td>", html);
            Assert.Contains("<td>Miasto &lt;kraj&gt; &amp; region</td>", html);
            Assert.Contains("<tr> <td>IX_CUSTOMER_CITY</td> <td>CU_CITY</td>", html);
            Assert.Contains("<tr> <td>PK_CU_ID</td> <td>CU_ID</td> <td>PrimaryKey</td>", html);
            // The ORDERS relations table lists the relation under the name read from the database,
            // with the referenced CU_ID before the referencing OR_CUSTOMER_ID.
            Assert.Matches("<table id=\"rels_ORDERS\" [^>]*>.*?<tr> <td>" + strRelation + "</td> .*? <td>CU_ID</td> <td>OR_CUSTOMER_ID</td>", html);
            Assert.DoesNotContain("idxs_NOTE", html);
            Assert.DoesNotContain("cons_ORDERS", html);
            Assert.EndsWith("</body></html>", html);
        }

        [Fact]
        public void TypeMapComesFromTheSourceTypeAndForOleDbFromTheProvider()
        {
            SqlDataTypeMap map = SqlDataTypeMap.GetProviderMapType(m_db.NewClientParams());
            // The Firebird source type selects the shared FirebirdMap instance, which resolves
            // both type names and numeric type codes.
            Assert.Same(SqlDataTypeMap.FirebirdMap, map);
            Assert.Equal(typeof(int), map["INTEGER"]);
            Assert.Equal(typeof(string), map[37]);

            ClientParams oleDb = new ClientParams(ClientParams.DataSourceTypes.OleDb, "Provider=SQLOLEDB;Data Source=srv;Initial Catalog=db");
            // For OleDb the map follows the Provider key of the connection string; here SQLOLEDB
            // gives the SQL Server map.
            Assert.Same(SqlDataTypeMap.SqlServerMap, SqlDataTypeMap.GetProviderMapType(oleDb));
        }

        [Theory]
        [InlineData(ClientParams.DialectTypes.MsSql2000, false)]
        [InlineData(ClientParams.DialectTypes.MsSql2008, true)]
        public void DialectMapLeavesOutTypesOfLaterVersions(ClientParams.DialectTypes a_eDialect, bool a_bHasNewTypes)
        {
            var names = SqlDataTypeMap.GetProviderMapType(a_eDialect).Select(t => t.Name).ToList();

            Assert.Contains("varchar", names);
            // The MsSql2000 map leaves out nvarchar(max) and datetime2 and MsSql2008 includes
            // them, while varchar is in both.
            Assert.Equal(a_bHasNewTypes, names.Contains("nvarchar(max)"));
            Assert.Equal(a_bHasNewTypes, names.Contains("datetime2"));
        }

        [Theory]
        [InlineData(ClientParams.DialectTypes.MsSql2008)]
        [InlineData(ClientParams.DialectTypes.Oracle8i)]
        public void UnicodeTextTypesAreSentAsUnicode(ClientParams.DialectTypes a_eDialect)
        {
            // String types whose names start with n or national must each map to DbType.String or
            // StringFixedLength, and at least one of them must be an nvarchar.
            var unicode = SqlDataTypeMap.GetProviderMapType(a_eDialect).Where(t => t.NetType == typeof(string) && Regex.IsMatch(t.Name, "^(n|national )", RegexOptions.IgnoreCase)).ToList();

            Assert.Contains(unicode, t => t.Name.StartsWith("nvarchar", StringComparison.OrdinalIgnoreCase));
            Assert.All(unicode, t => Assert.Contains(t.DbType, new[] { System.Data.DbType.String, System.Data.DbType.StringFixedLength }));
        }

        [Theory]
        [InlineData("_integer", typeof(int[]))]
        [InlineData("_money", typeof(decimal))]
        public void PostgresArrayTypesAreArraysExceptForScalarLikeTypes(string a_strName, Type a_expected)
        {
            // A leading underscore marks a PostgreSQL array type: _integer maps to int[], but
            // _money maps to plain decimal.
            Assert.Equal(a_expected, SqlDataTypeMap.GetProviderMapType(ClientParams.DataSourceTypes.Postgres_npgsql)[a_strName]);
        }

        [Theory]
        [InlineData("varchar", 50, 0, 0, ClientParams.DialectTypes.Oracle8i, "VARCHAR2(50,0,0)")]
        [InlineData("varchar", 6000, 0, 0, ClientParams.DialectTypes.Oracle8i, "CLOB(0,0,0)")]
        [InlineData("datetime", 0, 0, 0, ClientParams.DialectTypes.Oracle8i, "DATE(0,0,0)")]
        [InlineData("money", 0, 0, 0, ClientParams.DialectTypes.Oracle8i, "NUMBER(0,19,4)")]
        [InlineData("nvarchar", 100, 0, 0, ClientParams.DialectTypes.PostgreSQL, "VARCHAR(200,0,0)")]
        [InlineData("decimal", 0, 12, 2, ClientParams.DialectTypes.PostgreSQL, "NUMERIC(0,12,2)")]
        public void ConverterTurnsSqlServerTypesIntoOracleAndPostgresTypes(string a_strType, int a_nLength, int a_nPrecision, int a_nScale, ClientParams.DialectTypes a_eTarget, string a_strExpected)
        {
            SqlDataTypeConverter converter = new SqlDataTypeConverter();
            Assert.True(converter.CreateConverter(ClientParams.DialectTypes.MsSql2008, a_eTarget));

            var result = converter.Convert(new SqlDataTypeConverter.DbTypeSource(a_strType, a_nLength, a_nPrecision, a_nScale));

            // The result is written as TypeName(Length,Precision,Scale): varchar of 6000 becomes
            // Oracle CLOB with length 0, money becomes NUMBER with 19 and 4, and nvarchar of 100
            // becomes PostgreSQL VARCHAR of 200.
            Assert.Equal(a_strExpected, string.Format("{0}({1},{2},{3})", result.TypeName, result.Length, result.Precision, result.Scale));
        }

        [Theory]
        [InlineData(ClientParams.DialectTypes.Firebird, "integer,smallint,bigint,numeric,decimal,float,double,date,time,timestamp,char,varchar,blob",
            "bigint, smallint, numeric(19, 0), numeric(12, 2), numeric(12, 2), float, float, datetime, datetime, datetime, char(10), varchar(10), varbinary(max)")]
        [InlineData(ClientParams.DialectTypes.PostgreSQL, "double precision,float8", "float, float")]
        public void SqlServerScriptOfAnotherDialectsSchemaHoldsSqlServerTypes(ClientParams.DialectTypes a_eSource, string a_strTypes, string a_strExpected)
        {
            SchemeTable table = new SchemeTable { Name = "T", Schema = "" };
            // One column per listed type, named C_0, C_1 and so on; the split is on commas only,
            // so "double precision" stays one name. Every column is nullable, so each line ends in
            // NULL.
            foreach (string type in a_strTypes.Split(','))
            {
                bool bDecimal = type == "numeric" || type == "decimal";
                table.AddColumn(new SchemeColumn { Name = "C_" + table.Columns.Count, DataTypeName = type, CharMaxLength = type.EndsWith("char") ? 10 : 0,
                    NumericPrecision = bDecimal ? 12 : 0, NumericScale = bDecimal ? 2 : 0, Nullable = true });
            }

            string sql = new SqlServerSchemeSqlGenerator(a_eSource).GenerateTableSql(table);

            // The regex takes what lies between a column's name and NULL, so from the Firebird
            // list integer reads as bigint and blob as varbinary(max).
            Assert.Equal(a_strExpected, string.Join(", ", Regex.Matches(sql, @"C_\d+ (.*) NULL").Cast<Match>().Select(m => m.Groups[1].Value)));
        }

        [Fact]
        public void SqlServerScriptKeepsUnicodeTextWithinItsLimitAndNamesCommentedObjectsBare()
        {
            SchemeTable table = new SchemeTable { Name = "ORDER LINES", Schema = "dbo", Comment = "Pozycje" };
            table.AddColumn(new SchemeColumn { Name = "LINE NOTE", DataTypeName = "nvarchar", CharMaxLength = 5000, Nullable = true, Comment = "Uwagi" });
            table.AddColumn(new SchemeColumn { Name = "CODE", DataTypeName = "varchar", CharMaxLength = 5000, Nullable = true });
            SchemeSqlGenerator generator = new SqlServerSchemeSqlGenerator(ClientParams.DialectTypes.MsSql2008);
            generator.GenerateDropTables = false;

            string sql = Flat(generator.GenerateSchemeSql(new[] { table }));

            // A name with a space is bracketed and the dbo schema is not; nvarchar of 5000 becomes
            // nvarchar(max), while varchar of 5000 stays as given.
            Assert.Contains("CREATE TABLE dbo.[ORDER LINES] ( [LINE NOTE] nvarchar(max) NULL, CODE varchar(5000) NULL )", sql);
            // Comments are written as extended properties that carry the bare names, without
            // brackets.
            Assert.Contains("@level0name=N'dbo',@level1type=N'TABLE',@level1name=N'ORDER LINES'", sql);
            Assert.Contains("@level1name=N'ORDER LINES',@level2type=N'COLUMN',@level2name=N'LINE NOTE'", sql);
        }

        [Fact]
        public void ConditionBuilderWritesKeyConditionWhereAndUpdateBetweenTwoTables()
        {
            SchemeTable orders = ReadSnapshot().Tables["ORDERS"], copy = ReadSnapshot().Tables["ORDERS"];
            SchemeConditionBuilder builder = new SchemeConditionBuilder();

            // With one table, the key condition tests the aliased key for null.
            Assert.Equal("a.[OR_ID] IS null", Flat(builder.GeneratePrimaryKeyCondition(orders, "a", SQL_RELTYPE.AND)));
            Assert.Equal("a.[OR_ID] = b.[OR_ID]", Flat(builder.GeneratePrimaryKeyCondition(orders, copy, "a", "b", OP_TYPE.EQUAL, SQL_RELTYPE.AND)));
            // WHERE and UPDATE texts cover only the non-key columns, joined by the given relation
            // type or, for updates, by commas.
            Assert.Equal("a.[OR_CUSTOMER_ID] <> b.[OR_CUSTOMER_ID] OR a.[OR_AMOUNT] <> b.[OR_AMOUNT]",
                Flat(builder.GenerateWhere(orders, copy, null, "a", "b", SQL_RELTYPE.OR, OP_TYPE.NOT_EQUAL)));
            Assert.Equal("a.[OR_CUSTOMER_ID] = b.[OR_CUSTOMER_ID] , a.[OR_AMOUNT] = b.[OR_AMOUNT]",
                Flat(builder.GenerateUpdate(orders, copy, null, "a", "b")));
            // The LESS operator is refused, and Assert.Throws<Exception> requires exactly
            // Exception.
            Assert.Throws<Exception>(() => builder.GenerateWhere(orders, copy, null, "a", "b", SQL_RELTYPE.OR, OP_TYPE.LESS));
        }

        [Fact]
        public void SecondTableOnAnotherServerIsNamedWithItsServerInEveryText()
        {
            SchemeTable target = Orders("S1", "DB1"), source = Orders("S2", "DB2");
            SchemeConditionBuilder builder = new SchemeConditionBuilder();

            // Without aliases, the first table is named by database and dbo, while the second, on
            // S2, also gets its server; the same naming holds in the UPDATE and WHERE texts.
            Assert.Equal("[DB1].dbo.[ORDERS].[OR_ID] = [S2].[DB2].dbo.[ORDERS].[OR_ID]",
                Flat(builder.GeneratePrimaryKeyCondition(target, source, null, null, OP_TYPE.EQUAL, SQL_RELTYPE.AND)));
            Assert.Contains("= [S2].[DB2].dbo.[ORDERS].[OR_AMOUNT]", Flat(builder.GenerateUpdate(target, source, null, null, null)));
            Assert.Contains("<> [S2].[DB2].dbo.[ORDERS].[OR_AMOUNT]", Flat(builder.GenerateWhere(target, source, null, null, null, SQL_RELTYPE.AND, OP_TYPE.NOT_EQUAL)));
        }

        [Fact]
        public void LongTextColumnsAreComparedThroughSubstring()
        {
            string where = Flat(new SchemeConditionBuilder().GenerateWhere(Orders("S", "DB"), Orders("S", "DB"), null, "a", "b", SQL_RELTYPE.AND, OP_TYPE.EQUAL));

            // OR_ID is left out as the key, OR_AMOUNT is compared directly, and the TEXT column
            // OR_NOTE is compared through Substring over its full datalength on both sides.
            Assert.Equal("a.[OR_AMOUNT] = b.[OR_AMOUNT] AND Substring( a.[OR_NOTE],1,datalength( a.[OR_NOTE] ) ) = Substring( b.[OR_NOTE],1,datalength( b.[OR_NOTE] ) )", where);
        }
    }
}
