/*
 * Reads Oracle schema metadata through a DbConnection's GetSchema collections and direct queries
 * on the ALL_* dictionary views, and turns the rows into SchemeTable, SchemeView and
 * SchemeProcedure collections. The constructor records which metadata collections the connection
 * offers, and each lookup checks that list before it queries. For tables, CreateTableSchemes first
 * gathers primary and foreign key columns and table comments into dictionaries keyed
 * "OWNER.TABLE_NAME". It then drops system owners and fills columns and indexes for each kept
 * table. Owner restrictions come either from the constructor's user id or from the user id parsed
 * out of the connection string.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Data.Common;
using Oracle.ManagedDataAccess.Client;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class OracleManagedSchemeCollector: BaseSchemeCollector
	{
		protected readonly DbConnection m_DbConnection;
		protected readonly String m_userId;
		/// <summary>
		/// Lower-cased names of the metadata collections the connection reports, filled once in the
		/// constructor; checks such as Contains("tables") depend on the lowercase form.
		/// </summary>
		protected readonly List<string> m_lstAvailableData;

		/// <summary>
		/// Owners whose tables, views and procedures the Fill methods reject; the match is an
		/// exact, case-sensitive comparison with the OWNER column.
		/// </summary>
		private readonly string[] arrSystemTables = new string[] {
			"XDB", "CTXSYS", "WMSYS", "WKSYS", "OLAPSYS", "MDSYS", "ODM", "ODM_MTR", "ORDSYS",
			"QS", "RMAN", "HR", "OE", "SH", "PM", "QS_CBADM", "QS_CS", "QS_ES", "QS_OS",
			"QS_WS", "SYS", "OUTLN"
		};

		/// <summary>
		/// Column names of one table's primary key and foreign key constraints, collected by
		/// CreateTableSchemes and read by GetTableColumns to flag columns.
		/// </summary>
		protected class TableKeys
		{
			public TableKeys()
			{
				PK = new List<string>();
				FK = new List<string>();
			}

			public List<string> PK { get; private set; }
			public List<string> FK { get; private set; }
		}

		/// <summary>
		/// The default "user id" acts as a sentinel: it becomes a null m_userId, so the restriction
		/// arrays carry a null owner and GetSchema does not filter by owner.
		/// </summary>
		public OracleManagedSchemeCollector(DbConnection a_conn, string a_userId = "user id"): base(a_conn, a_userId)
		{
			m_DbConnection = a_conn;
			m_userId = a_userId == "user id" ? null : a_userId;
			m_lstAvailableData = new List<string>();

			ContinueOpenConnection();

			// GetSchema with no arguments returns one row per available collection; each
			// CollectionName is stored lower-cased.
			foreach (DataRow dr in m_DbConnection.GetSchema().Rows)
			{
				m_lstAvailableData.Add(((String)dr["CollectionName"]).ToLower());
			}
		}

		/// <summary>
		/// Takes the value of the first connection-string segment containing "user id" in any case,
		/// upper-cased. For example, "Data Source=ORCL;User Id=scott" yields "SCOTT". With no such
		/// segment the result is an empty string. A segment without '=' is returned whole, because
		/// IndexOf gives -1 and Substring then starts at 0.
		/// </summary>
		public override string DataBaseName
		{
			get
			{
				string strDBName = String.Empty;
			
				// for Oracle database name can be read only from connection string
				string[] a_strParameters = Connection.ConnectionString.Split(';');
				
				foreach (string strParameter in a_strParameters)
				{
					if (strParameter.ToLower().IndexOf("user id") > -1)
					{
						strDBName = strParameter.Substring(strParameter.IndexOf("=") + 1).ToUpper();
						break;
					}
				}
				return strDBName;
			}
		}

		/// <summary>
		/// Returns null instead of a list of schemas.
		/// </summary>
		public override string[] GetSchemaForDataBase()
		{
			return null;
		}

		/// <summary>
		/// Restricts the Tables collection by m_userId and the given name; a null m_userId leaves
		/// the owner open, so same-named tables of several owners can all come back.
		/// </summary>
		protected override SchemeObjectCollection<SchemeTable> GetSchemeTable(string a_tableName, bool a_bWithRelation)
		{
			if (!m_lstAvailableData.Contains("tables"))
				return new SchemeObjectCollection<SchemeTable>();

			DataTable dtTables = m_DbConnection.GetSchema("Tables", GetTableRestriction(a_tableName));
			return CreateTableSchemes(dtTables);
		}

		protected override SchemeObjectCollection<SchemeTable> GetSchemeTableCollection()
		{
			if (!m_lstAvailableData.Contains("tables"))
				return new SchemeObjectCollection<SchemeTable>();

			// Unlike GetSchemeTable, the owner restriction here is DataBaseName, the upper-cased
			// user id from the connection string, so only that user's tables are listed; views and
			// procedures below work the same way.
			string userName = DataBaseName;
			DataTable dt = m_DbConnection.GetSchema("Tables", new string[] {userName} );
			return CreateTableSchemes(dt);
		}


		protected override SchemeObjectCollection<SchemeView> GetSchemeViewCollection()
		{
			if (!m_lstAvailableData.Contains("views"))
				return new SchemeObjectCollection<SchemeView>();

			string userName = DataBaseName;
			DataTable dt = m_DbConnection.GetSchema("Views", new string[] {userName} );
			return CreateViewSchemes(dt);
		}

		protected override SchemeObjectCollection<SchemeView> GetSchemeView(string a_strViewName)
		{
			if (!m_lstAvailableData.Contains("views"))
				return new SchemeObjectCollection<SchemeView>();

			DataTable dtViews = m_DbConnection.GetSchema("Views", GetViewRestriction(a_strViewName));
			return CreateViewSchemes(dtViews);
		}

		protected override SchemeObjectCollection<SchemeProcedure> GetSchemeProcedureCollection()
		{
			if (!m_lstAvailableData.Contains("procedures"))
				return new SchemeObjectCollection<SchemeProcedure>();

			string userName = DataBaseName;
			DataTable dt = m_DbConnection.GetSchema("Procedures", new string[] {userName});
			return CreateProcedureSchemes(dt);
		}

		protected override SchemeObjectCollection<SchemeProcedure> GetSchemeProcedure(string a_strProcedureName)
		{
			if (!m_lstAvailableData.Contains("procedures"))
				return new SchemeObjectCollection<SchemeProcedure>();

			DataTable dtProcedures = m_DbConnection.GetSchema("Procedures", GetProcedureRestriction(a_strProcedureName));
			return CreateProcedureSchemes(dtProcedures);
		}

		/// <summary>
		/// Works in three phases. One query collects key columns and comments for all tables, then
		/// the schema rows are filtered and filled, and finally each kept table gets its columns
		/// and indexes.
		/// </summary>
		private SchemeObjectCollection<SchemeTable> CreateTableSchemes(DataTable a_dtTables)
		{
			var dicPrimFor = new Dictionary<string, TableKeys>();
			var dicComments = new Dictionary<string, string>();

			using (var cmd = m_DbConnection.CreateCommand())
			{

				var dbName = DataBaseName;
				// When DataBaseName is empty, no owner clause or parameter is added, so
				// constraints of every owner are read.
				var restrict = string.IsNullOrEmpty(dbName) ? "" : " AND C.OWNER = :owner";

				cmd.CommandText = 
					  "SELECT C.OWNER, C.TABLE_NAME, A.COLUMN_NAME, C.CONSTRAINT_TYPE, C.CONSTRAINT_NAME, COM.COMMENTS "
					+ "FROM ALL_CONSTRAINTS C "
					+ "JOIN ALL_CONS_COLUMNS A ON C.OWNER = A.OWNER AND C.CONSTRAINT_NAME = A.CONSTRAINT_NAME "
					+ "LEFT JOIN ALL_TAB_COMMENTS COM ON COM.OWNER = C.OWNER AND COM.TABLE_NAME = A.TABLE_NAME "
					+ "WHERE(C.CONSTRAINT_TYPE = 'R' OR C.CONSTRAINT_TYPE = 'P')" + restrict;

				if (!string.IsNullOrEmpty(dbName))
					AddParameter(cmd, "owner", dbName);

				using (var dr = cmd.ExecuteReader())
				{
					while (dr.Read())
					{
						TableKeys keys;
						// This "OWNER.TABLE_NAME" key must match the Schema + "." + Name form used
						// by FillSchemeTable and GetTableColumns.
						var tableName = dr["OWNER"]?.ToString() + "." + dr["TABLE_NAME"]?.ToString();

						if (!dicPrimFor.TryGetValue(tableName, out keys))
						{
							keys = new TableKeys();
							dicPrimFor.Add(tableName, keys);
						}

						var col = dr["COLUMN_NAME"].ToString();

						var constraintType = dr["CONSTRAINT_TYPE"].ToString();

						// Each row is one constraint column, so a column that belongs to both a
						// primary and a foreign key is added to both lists.
						if (constraintType == "P")
							keys.PK.Add(col);
						else if (constraintType == "R")
							keys.FK.Add(col);
						else
							throw new System.InvalidOperationException("unknown constraint type: " + constraintType);

						// Comments come from the same joined rows, so only tables with at least
						// one P or R constraint get one; a later non-empty comment for the same
						// table overwrites an earlier one.
						var comment = dr["COMMENTS"].ToString();

						if (!string.IsNullOrEmpty(comment))
							dicComments[tableName] = comment;
					}
				}
			}

			var tables = new SchemeObjectCollection<SchemeTable>();

			foreach (DataRow dr in a_dtTables.Rows)
			{
				SchemeTable table = new SchemeTable();

				if (FillSchemeTable(dr, table, dicComments))
					tables.Add(table);
			}

			// Columns are loaded before indexes because GetTableIndexes looks up index columns by
			// name in table.Columns.
			foreach (SchemeTable table in tables)
			{
				GetTableColumns(table, dicPrimFor);
				GetTableIndexes(table);
				GetTablePrimaryKeys(table);
			}

			return tables;
		}

		private SchemeObjectCollection<SchemeView> CreateViewSchemes(DataTable a_dtViews)
		{
			SchemeObjectCollection<SchemeView> views = new SchemeObjectCollection<SchemeView>();

			foreach (DataRow dr in a_dtViews.Rows)
			{
				SchemeView view = new SchemeView();

				if (FillSchemeView(dr, view))
					views.Add(view);
			}

			foreach (SchemeView view in views)
			{
				GetViewColumns(view);
			}

			return views;
		}

		private SchemeObjectCollection<SchemeProcedure> CreateProcedureSchemes(DataTable a_dtProcedures)
		{
			SchemeObjectCollection<SchemeProcedure> procedures = new SchemeObjectCollection<SchemeProcedure>();

			foreach (DataRow dr in a_dtProcedures.Rows)
			{
				SchemeProcedure procedure = new SchemeProcedure();

				if (FillSchemeProcedure(dr, procedure))
					procedures.Add(procedure);
			}

			return procedures;
		}

		/// <summary>
		/// Each restriction array is {owner, name}; a null entry leaves that part unrestricted, as
		/// happens with the null owner produced by the "user id" sentinel.
		/// </summary>
		protected string[] GetTableRestriction(string a_strTableName)
		{
			return new String[] {m_userId, a_strTableName};
		}

		protected string[] GetViewRestriction(string a_strViewName)
		{
			return new String[] {m_userId, a_strViewName};
		}

		protected string[] GetProcedureRestriction(string a_strProcedureName)
		{
			return new String[] {m_userId, a_strProcedureName};
		}

		protected void GetViewColumns(SchemeView a_schemeView)
		{
			// Passing null for the key dictionary means view columns never get PrimaryKey or
			// ForeignKey set.
			GetTableColumns(a_schemeView, null);
		}

		protected void GetTablePrimaryKeys(SchemeTable a_Table)
		{
		}

		protected void GetTableIndexes(SchemeTable a_schemeTable)
		{
			if (!m_lstAvailableData.Contains("indexes"))
				return;

			DataTable dtIndexes = m_DbConnection.GetSchema("Indexes", new String[] {null, null, a_schemeTable.Schema, a_schemeTable.Name} );

			foreach (DataRow dr in dtIndexes.Rows)
			{
				SchemeIndex indx;
				string strIndexName = (string)dr["INDEX_NAME"];
				// An index name met again adds to the index already created.
				if (a_schemeTable.Indexes[strIndexName] != null)
					indx = a_schemeTable.Indexes[strIndexName];
				else
				{
					indx = new SchemeIndex();
					indx.Name = strIndexName;
					// No index type is read here, so Type is -1; uniqueness holds only when
					// UNIQUENESS is exactly "UNIQUE".
					indx.Type = -1;
					indx.IsUnique = Convert.ToString(dr["UNIQUENESS"]) == "UNIQUE";
					a_schemeTable.Indexes.Add(indx);
				}
			}

			// Indexes rows name no columns; IndexColumns of the table (restricted by table owner and
			// name) gives them, one row per column of each index.
			foreach (DataRow drColumn in m_DbConnection.GetSchema("IndexColumns", new String[] {null, null, a_schemeTable.Schema, a_schemeTable.Name}).Rows)
			{
				// Column rows for index names not added in the loop above are skipped.
				SchemeIndex indx = a_schemeTable.Indexes[Convert.ToString(drColumn["INDEX_NAME"])];
				if (indx != null)
					indx.Columns.Add(a_schemeTable.Columns[Convert.ToString(drColumn["COLUMN_NAME"])]);
			}
		}

		/// <summary>
		/// Reads the columns of one table or view through bound owner and name parameters, ordered
		/// by COLUMN_ID, so Columns ends up in declared position order.
		/// </summary>
		protected void GetTableColumns(SchemeTable a_schemeTable, Dictionary<string, TableKeys> a_allKeys)
		{
			if (!m_lstAvailableData.Contains("columns"))
				return;

			using (var cmd = m_DbConnection.CreateCommand())
			{
				cmd.CommandText = 
					  "SELECT T.COLUMN_NAME, T.DATA_TYPE, T.NULLABLE, T.COLUMN_ID, T.DATA_LENGTH, T.DATA_PRECISION, T.DATA_SCALE, "
					+ "T.NULLABLE, T.DEFAULT_LENGTH, T.DATA_DEFAULT, T.IDENTITY_COLUMN, COM.COMMENTS "
					+ "FROM ALL_TAB_COLUMNS T "
					+ "LEFT JOIN ALL_COL_COMMENTS COM ON COM.OWNER = T.OWNER AND COM.TABLE_NAME = T.TABLE_NAME AND COM.COLUMN_NAME = T.COLUMN_NAME "
					+ "WHERE T.OWNER = :owner AND T.TABLE_NAME = :tableName ORDER BY COLUMN_ID ASC";

				AddParameter(cmd, "owner", a_schemeTable.Schema);
				AddParameter(cmd, "tableName", a_schemeTable.Name);

				using (var dr = cmd.ExecuteReader())
				{
					while (dr.Read())
					{
						SchemeColumn column = new SchemeColumn();

						column.Name = Convert.ToString(dr["COLUMN_NAME"]);
						column.DataTypeName = Convert.ToString(dr["DATA_TYPE"]);
						column.Nullable = Convert.ToString(dr["NULLABLE"]) == "Y";
						column.ColumnPosition = Convert.ToInt32(dr["COLUMN_ID"]);

						// Precision is left unset when DATA_PRECISION is null.
						if (dr["DATA_PRECISION"] != DBNull.Value)
							column.NumericPrecision = Convert.ToDecimal(dr["DATA_PRECISION"]);

						if (dr["DATA_SCALE"] != DBNull.Value)
						column.NumericScale = Convert.ToDecimal(dr["DATA_SCALE"]);

						// The length is taken only when precision and scale both equal zero. For
						// example, VARCHAR2(50) with null precision and scale gets CharMaxLength
						// 50, while NUMBER(10,0) keeps its length unset.
						if (column.NumericPrecision == 0 && column.NumericScale == 0 && dr["DATA_LENGTH"] != DBNull.Value)
							column.CharMaxLength = Convert.ToDecimal(dr["DATA_LENGTH"]);

						// Arguments go as length, precision, scale; GetOleDbType therefore
						// receives the precision in its a_scale parameter and the scale in
						// a_precision.
						column.DataType = (decimal)GetOleDbType(column.DataTypeName, (int)column.CharMaxLength, (int)column.NumericPrecision, (int)column.NumericScale);
						
						column.IsIdentity = Convert.ToString(dr["IDENTITY_COLUMN"]) == "YES";

						// Identity columns never get Default or HasDefault, even when DATA_DEFAULT
						// holds a value.
						if (!column.IsIdentity && dr["DATA_DEFAULT"] != DBNull.Value)
						{
							column.Default = Convert.ToString(dr["DATA_DEFAULT"]);
							column.HasDefault = true;
						}

						TableKeys keys;

						// Looked up with the same "OWNER.TABLE_NAME" key built in
						// CreateTableSchemes; with no entry, PrimaryKey and ForeignKey are left
						// untouched.
						if (a_allKeys != null && a_allKeys.TryGetValue(a_schemeTable.Schema + "." + a_schemeTable.Name, out keys))
						{
							column.PrimaryKey = keys.PK.Contains(column.Name);
							column.ForeignKey = keys.FK.Contains(column.Name);
						}

						if (!string.IsNullOrEmpty(dr["COMMENTS"].ToString()))
							column.Comment = Convert.ToString(dr["COMMENTS"]);

						a_schemeTable.Columns.Add(column);
						column.Table = a_schemeTable;
					}
				}
			}
		}

		/// <summary>
		/// A null value is sent as DBNull.Value; the names match the :owner and :tableName markers
		/// in the queries.
		/// </summary>
		private static void AddParameter(IDbCommand a_cmd, string a_strName, object a_oValue)
		{
			IDbDataParameter param = a_cmd.CreateParameter();
			param.ParameterName = a_strName;
			param.Value = a_oValue ?? DBNull.Value;
			a_cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Rejects rows whose TYPE is "SYSTEM TABLE" or whose owner is in arrSystemTables;
		/// otherwise sets schema and name, plus the comment if the dictionary holds
		/// "OWNER.TABLE_NAME".
		/// </summary>
		protected bool FillSchemeTable(DataRow a_dr, SchemeTable a_schemeTable, Dictionary<string,string> a_comments)
		{
			if ((string)a_dr["TYPE"] == "SYSTEM TABLE" || Array.IndexOf(arrSystemTables, (string)a_dr["OWNER"]) >= 0)
				return false;
			
			a_schemeTable.Schema = (string)a_dr["OWNER"];
			a_schemeTable.Name = (string)a_dr["TABLE_NAME"];

			string comment;

			if (a_comments.TryGetValue(a_schemeTable.Schema + "." + a_schemeTable.Name, out comment))
				a_schemeTable.Comment = comment;

			return true;
		}

		protected bool FillSchemeView(DataRow a_dr, SchemeView a_schemeView)
		{
			if (Array.IndexOf(arrSystemTables, (string)a_dr["OWNER"]) >= 0)
				return false;
			
			a_schemeView.Schema = (string)a_dr["OWNER"];
			a_schemeView.Name = (string)a_dr["VIEW_NAME"];
			return true;
		}

		protected bool FillSchemeProcedure(DataRow a_dr, SchemeProcedure a_schemeProcedure)
		{
			if (Array.IndexOf(arrSystemTables, (string)a_dr["OWNER"]) >= 0)
				return false;
			
			// Type is always set to UNKNOWN; GetProcedureType is not consulted here.
			a_schemeProcedure.Name = (string)a_dr["OBJECT_NAME"];
			a_schemeProcedure.Schema = (string)a_dr["OWNER"];
			a_schemeProcedure.Type = ProcedureType.UNKNOWN;
			return true;
		}

		/// <summary>
		/// Converts the value to Int16: 2 gives NORETURN, 3 gives RETRUN, and any other number
		/// gives UNKNOWN. A value that cannot be converted is caught and also gives UNKNOWN.
		/// </summary>
		protected ProcedureType GetProcedureType(object a_oProcedureType)
		{
			try
			{
				switch (Convert.ToInt16(a_oProcedureType))
				{
					case 2:
						return ProcedureType.NORETURN;
					case 3:
						return ProcedureType.RETRUN;
					default:
						return ProcedureType.UNKNOWN;
				}
			}
			catch {}
			return ProcedureType.UNKNOWN;
		}

		private OleDbType GetOleDbType(string a_dataType, int a_length, int a_scale, int a_precision)
		{
			// unfortunately this provider does not supply the information
			// on what data type or datatypes are mapped to .NET types, so now
			// we are explicity mapping the type names to a type enum
			a_dataType = a_dataType.ToUpper();

			// With this class's caller, NUMBER(19,0) maps to BigInt, NUMBER(10,0) to Integer and
			// NUMBER(3,0) to TinyInt; any other NUMBER maps to Decimal.
			if (a_dataType == "NUMBER")
			{
				if (a_scale == 19 && a_precision == 0)
					return OleDbType.BigInt;
				if (a_scale == 10 && a_precision == 0)
					return OleDbType.Integer;
				if (a_scale == 3 && a_precision == 0)
					return OleDbType.TinyInt;
				return OleDbType.Decimal;
			}

			// FLOAT maps to Single or Double only for the two listed values; any other FLOAT falls
			// through the remaining checks and ends as Empty.
			if (a_dataType ==  "FLOAT")
			{
				if (a_scale == 23 && a_precision == 0)
					return OleDbType.Single;
				if (a_scale == 49 && a_precision == 0)
					return OleDbType.Double;
			}
	
			if (a_dataType == "VARCHAR2")
				return OleDbType.VarChar;

			if (a_dataType == "DATE")
				return OleDbType.Date;
			
			if (a_dataType == "RAW")
				return OleDbType.Binary;

			if (a_dataType == "LONG RAW")
				return OleDbType.Binary;

			if (a_dataType == "LONG")
				return OleDbType.VarChar;

			// Type names not listed, such as CHAR or TIMESTAMP, give OleDbType.Empty.
			return OleDbType.Empty;
		}
	}
}
