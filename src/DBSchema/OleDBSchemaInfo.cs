/*
 * Reads OLE DB schema rowsets for a catalog and schema over one shared connection and builds
 * OleDBSchemaTable objects from them. Each LoadFullTableInfo overload first loads the provider's
 * type map into OleDBSchemaColumn, then fetches the table, primary key, column and foreign key
 * rowsets, builds the table objects and marks each table's identity column by running a SELECT
 * that returns no rows and reading the schema of its result. LoadInfo opens the connection on
 * demand and SetIdentityColumn closes it, so a load leaves it closed. The static CompareSchema and
 * DisplayUnique turn two sets of loaded tables into a text report of their differences.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using su;
using System.Text;
namespace Vision.DataAccess.DBSchema
{
	#region OleDBSchemaInfo
	/// <summary>
	/// Klasa służy do pobierania schematów baz danych z silników SQL Server oraz Oracle
	/// </summary>
    [Obsolete("Korzystaj z nowych obiektów do schematów baz danych: ISchemeInfo")]
    public class OleDBSchemaInfo
	{
		#region Skladowe
		protected OleDbConnection m_oleDBConnection;
        /// <summary>
        /// Opening and closing quote characters for identifiers, fixed in the constructor from the
        /// provider name and used by FormatField.
        /// </summary>
        private readonly char m_cFieldLeft;
        private readonly char m_cFieldRight;
		#endregion

		#region Konstruktor
		public OleDBSchemaInfo(OleDbConnection a_oleDBConnection)
		{
			// Provider is read at once, so the connection must not be null; any provider other
			// than the three SQL Server names gets double quotes.
			m_oleDBConnection = a_oleDBConnection;
            if (this.IsSqlServer())
            {
                m_cFieldLeft = '[';
                m_cFieldRight = ']';
            }
            else
                m_cFieldRight = m_cFieldLeft = '"';

		}
		#endregion

		#region Procedury
		/// <summary>
		/// Metoda zwraca tabele z definicją tabel w OleDB
		/// </summary>
		/// <param name="a_strCatalog">NAzwa katalogu</param>
		/// <param name="a_strSchema">Nazwa schematu</param>
		/// <param name="a_strTableName">Nazwa tabeli (może być null)</param>
		/// <returns>Obiekt DataTable zawierający definicje tabel</returns>
		private DataTable GetTable(string a_strCatalog, string a_strSchema, string a_strTableName)
		{
			// Restrictions follow the rowset's column order (catalog, schema, table name, table
			// type); a null entry leaves that column unrestricted, and "TABLE" keeps views and
			// system objects out.
			object[] objParams = new object[]{a_strCatalog, a_strSchema, a_strTableName, "TABLE"};
			return this.LoadInfo(OleDbSchemaGuid.Tables, objParams);
		}
		/// <summary>
		/// Metoda zwraca tabelę z PK w OleDB
		/// </summary>
		/// <param name="a_strCatalog">Nazwa katalogu</param>
		/// <param name="a_strSchema">Nazwa schematu</param>
		/// <param name="a_strTableName">Nazwa tabeli</param>
		/// <returns>Obiekt DataTable, zawierający klucze główne kolumn</returns>
		private DataTable GetTablePrimaryKey(string a_strCatalog, string a_strSchema, string a_strTableName)
		{
			object[] objParams = new object[]{a_strCatalog, a_strSchema, a_strTableName};
			return this.LoadInfo(OleDbSchemaGuid.Primary_Keys, objParams);
		}
		private DataTable GetColumns(string a_strCatalog, string a_strSchema)
		{
			// No table restriction is passed, so this returns the columns of every table in the
			// schema, even when only one table is loaded.
			object[] objParams = new object[]{a_strCatalog, a_strSchema};
			return this.LoadInfo(OleDbSchemaGuid.Columns, objParams);
		}
		private DataTable GetForeignKeys(string a_strCatalog, string a_strSchema)
		{
			object[] objParams = new object[]{a_strCatalog, a_strSchema};
			return this.LoadInfo(OleDbSchemaGuid.Foreign_Keys, objParams);
		}
		protected DataTable LoadInfo(Guid a_guid, object[] a_objParam)
		{
			// A broken connection has to be closed before Open can run again; an open connection
			// is reused and left open.
			if(this.m_oleDBConnection.State == ConnectionState.Broken)
				this.m_oleDBConnection.Close();
			if(this.m_oleDBConnection.State != ConnectionState.Open)
				this.m_oleDBConnection.Open();
			return m_oleDBConnection.GetOleDbSchemaTable(a_guid, a_objParam);
		}
        public OleDBSchemaTable LoadFullTableInfo(string a_strCatalog, string a_strSchema, string a_strTableName)
        {
            // The type map must be set before any column's DataCLRType is read, so it is loaded
            // before the tables are built.
            OleDBSchemaColumn.CreateProviderMapType(this.m_oleDBConnection.Provider);
            OleDBSchemaTable odbstView = new OleDBSchemaTable(this.m_oleDBConnection.DataSource, a_strTableName,
                a_strCatalog, a_strSchema,
                this.GetTable(a_strCatalog, a_strSchema, a_strTableName),
                this.GetTablePrimaryKey(a_strCatalog, a_strSchema, a_strTableName),
                this.GetColumns(a_strCatalog, a_strSchema),
                this.GetForeignKeys(a_strCatalog, a_strSchema));
            this.SetIdentityColumn(odbstView);
            return odbstView;
        }
        public OleDBSchemaTable[] LoadFullTableInfo(string a_strCatalog, string a_strSchema)
        {
            OleDBSchemaColumn.CreateProviderMapType(this.m_oleDBConnection.Provider);
            // The four rowsets are fetched once and the same DataTables are handed to every table
            // object, instead of four queries per table.
            DataTable dtAllTables = this.GetTable(a_strCatalog, a_strSchema, null);
            DataTable dtPrimaryKey = this.GetTablePrimaryKey(a_strCatalog, a_strSchema, null);
            DataTable dtColumns = this.GetColumns(a_strCatalog, a_strSchema);
            DataTable dtForeignKeys = this.GetForeignKeys(a_strCatalog, a_strSchema);
            OleDBSchemaTable[] arrODBtView = new OleDBSchemaTable[dtAllTables.Rows.Count];
            for (int i = 0; i < arrODBtView.Length; i++)
            {
                string v_strTableName = (string)dtAllTables.Rows[i]["TABLE_NAME"];
                // DBNull is not a string, so "as string" gives null for it and the requested
                // schema is used instead.
                string v_strTableSchema = dtAllTables.Rows[i]["TABLE_SCHEMA"] as string ?? a_strSchema;
                OleDBSchemaTable odbstView = new OleDBSchemaTable(this.m_oleDBConnection.DataSource, v_strTableName,
                    a_strCatalog, v_strTableSchema, dtAllTables, dtPrimaryKey, dtColumns, dtForeignKeys);
                // Runs one metadata query per table, and each call opens and closes the
                // connection.
                this.SetIdentityColumn(odbstView);
                arrODBtView[i] = odbstView;
            }
            return arrODBtView;
        }
		/// <summary>
		/// Tables are matched through Array.IndexOf, which relies on OleDBSchemaTable's Equals.
		/// Traced: source {A, B} and compared {B, C} give B's differences first, then A as found
		/// only in the source and C as found only in the compared set.
		/// </summary>
		public static string CompareSchema(OleDBSchemaTable[] a_ODBstSource, OleDBSchemaTable[] a_ODBstCompared)
		{
			ArrayList arrTablesCompared		= new ArrayList();
			ArrayList arrUniqueNextDataBase	= new ArrayList();
			ArrayList arrUniqueThisDataBase	= new ArrayList();
			StringBuilder sbReport			= new StringBuilder();

			foreach(OleDBSchemaTable view_current in a_ODBstSource)
			{
				int v_nIndex = Array.IndexOf(a_ODBstCompared, view_current);
				if(v_nIndex < 0)
					arrUniqueThisDataBase.Add(view_current);
				else
				{
					arrTablesCompared.Add(view_current);
					sbReport.Append(view_current.CompareSchema(a_ODBstCompared[v_nIndex]));
				}
			}


			// Matched tables go into an array so the second pass can search it with Array.IndexOf.
			OleDBSchemaTable[] arrODBstTablesCompared = new OleDBSchemaTable[arrTablesCompared.Count];
			arrTablesCompared.CopyTo(arrODBstTablesCompared);
			OleDBSchemaTable[] arrODBstUniqueThisDataBase = new OleDBSchemaTable[arrUniqueThisDataBase.Count];
			arrUniqueThisDataBase.CopyTo(arrODBstUniqueThisDataBase);

			//szukamy tabel unikanych dla nowszej bazy danych
			foreach(OleDBSchemaTable odbst_current in a_ODBstCompared)
				if(Array.IndexOf(arrODBstTablesCompared, odbst_current) < 0)
					arrUniqueNextDataBase.Add(odbst_current);
			OleDBSchemaTable[] arrODBstUniqueNextDataBase =
				new OleDBSchemaTable[arrUniqueNextDataBase.Count];
			arrUniqueNextDataBase.CopyTo(arrODBstUniqueNextDataBase);
			sbReport.Append(OleDBSchemaInfo.DisplayUnique(arrODBstUniqueThisDataBase));
            sbReport.Append(OleDBSchemaInfo.DisplayUnique(arrODBstUniqueNextDataBase));
			// An empty report means no table differed and none was unique, so the "identical"
			// message takes its place.
			if(sbReport.Length == 0)
				sbReport.Append(Properties.Resources.BazySaIdentyczne);
			return sbReport.ToString();
		}
        /// <summary>
        /// Each element gives one line of its ToString text and a suffix; an empty array gives an
        /// empty string, and a null element throws.
        /// </summary>
        public static string DisplayUnique(object[] a_arrObjView)
        {
            StringBuilder sbConcat = new StringBuilder();
            foreach (object v_Current in a_arrObjView)
            {
                sbConcat.Append(v_Current.ToString());
                sbConcat.Append(Properties.Resources.WystepujeTylkoWTejBazie);
                sbConcat.Append(System.Environment.NewLine);
            }
            return sbConcat.ToString();
        }
        #region SetIdentityColumn
        protected void SetIdentityColumn(OleDBSchemaTable a_odbstTable)
        {
            if (a_odbstTable == null)
                throw new ArgumentNullException();
            // Traced on SQL Server with database Sales, schema dbo and table Orders: the text
            // becomes SELECT * FROM [Sales].[dbo].[Orders] WHERE 0=1; with no database name the
            // catalog prefix and its dot are dropped.
            string strCataloc = isempty.IsEmpty(a_odbstTable.DataBaseName) ? 
                String.Empty : this.FormatField(a_odbstTable.DataBaseName) + ".";
            OleDbCommand commIdentity = new OleDbCommand(
                String.Format("SELECT * FROM {0}{1}.{2} WHERE 0=1",
                strCataloc, this.FormatField(a_odbstTable.Schema), 
                this.FormatField(a_odbstTable.Name)), this.m_oleDBConnection);
            if (this.m_oleDBConnection.State == ConnectionState.Broken)
                this.m_oleDBConnection.Close();
            if (this.m_oleDBConnection.State == ConnectionState.Closed)
                this.m_oleDBConnection.Open();
            try
            {
                // WHERE 0=1 returns no rows, so only the result's column metadata is read.
                DataTable dtSchemaTable = commIdentity.ExecuteReader().GetSchemaTable();
                string strIdentityColumn = this.FindIdentityColumn(dtSchemaTable);
                if (strIdentityColumn.Length > 0)
                {
                    // The table's identity reference and the column's own flag are both set, so
                    // IsIdentity and the table agree.
                    a_odbstTable.m_odbscIdentityColumn = a_odbstTable.GetColumnByName(strIdentityColumn);
                    a_odbstTable.GetColumnByName(strIdentityColumn).m_bIsIdentity = true;
                }
            }
            finally
            {
                // Runs even when the query throws, so the connection ends closed whatever happens.
                m_oleDBConnection.Close();
            }
        }
        #endregion
        /// <summary>
        /// Szuka w tabeli schematowej kolumny, która jest Identity
        /// </summary>
        private string FindIdentityColumn(DataTable a_dtSchemaTable)
        {
            // Reads the schema-table columns: 0 is the column name, and IsAutoIncrement is cast to
            // bool as the identity flag. A DBNull there would throw on the cast.
            foreach (DataRow drSchemaRow in a_dtSchemaTable.Rows)
                if ((bool)(drSchemaRow["IsAutoIncrement"]))
                    return (string)(drSchemaRow[0]);
            // An empty string tells SetIdentityColumn that the table has no identity column.
            return String.Empty;
        }
        private bool IsOracle()
        {
            return this.m_oleDBConnection.Provider.ToUpper() == "ORAOLEDB.ORACLE";
        }
        private bool IsSqlServer()
        {
            string strProvider = this.m_oleDBConnection.Provider.ToUpper();
            return strProvider == "SQLOLEDB" || strProvider == "SQLOLEDB.1"
				|| strProvider == "MSOLEDBSQL";
        }
        private string FormatField(string a_strDbField)
        {
            // Traced: Orders becomes [Orders] for SQL Server and "Orders" for other providers.
            return m_cFieldLeft + a_strDbField + m_cFieldRight;
        }
		#endregion
	}
    #endregion
}
