/*
 * Reads database metadata through OLE DB schema rowsets and turns it into scheme objects: tables
 * with columns, check and primary-key constraints, indexes and foreign-key relations, views with
 * columns, and stored procedures with parameter names. Every rowset goes through LoadInfo, which
 * opens the connection, starts a transaction, calls GetOleDbSchemaTable and rolls back. Collection
 * methods fetch whole-database rowsets once and hand each table the rows picked out for it by
 * DataTable.Select, while single-object lookups fetch rowsets restricted by name.
 * CreateExtraInfoDicts must run before any table or column is built, because table and column
 * creation read m_dObjectsComments and m_dColumnTypes. A thread-static switch lets callers reuse
 * one loaded columns rowset per collector between BeginUseColumnsCache and EndUseColumnsCache.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class OleDBSchemeCollector : BaseSchemeCollector
	{
		/// <summary>
		/// The same connection is also handed to the base class; ServerName reads its DataSource
		/// and returns null when no connection was given.
		/// </summary>
		private readonly OleDbConnection		m_DbConnection;
		/// <summary>
		/// Maps a provider DATA_TYPE code to its TYPE_NAME. CreateExtraInfoDicts fills it once per
		/// collector; it stays null if that query fails, and column type names then come from
		/// m_dColumnTypes.
		/// </summary>
		protected Dictionary<decimal,string>	m_dicServerDataTypes;
		/// <summary>
		/// Holds lower-cased "schema.table.column" signatures. Nothing in this class fills it;
		/// while it is null no column is marked as identity.
		/// </summary>
		protected List<string>					m_identityColumns;

		public	OleDbConnection			OleConnection
		{
			get
			{
				return m_DbConnection;
			}
		}
		public	string					ServerName
		{
			get
			{
				if (m_DbConnection != null)
					return	m_DbConnection.DataSource;
				return	null;
			}
		}

		/// <summary>
		/// Passes "user id" to the base class as a_strUserIdField; derived collectors can pass
		/// another field name through the protected constructor.
		/// </summary>
		public OleDBSchemeCollector(OleDbConnection a_conn) : this (a_conn, "user id")
		{
			m_DbConnection = a_conn;
		}
		protected OleDBSchemeCollector(OleDbConnection a_conn, string a_strUserIdField) : base(a_conn, a_strUserIdField)
		{
			m_DbConnection = a_conn;
		}

		/// <summary>
		/// Attached to every procedure and view this collector creates, so their text is loaded
		/// only when requested. The virtual fill methods do nothing here, and the "as" cast hands
		/// them null if the sender is of another type.
		/// </summary>
		private void SchemeProcedure_ProcedureTextNeeded(object a_oSender, EventArgs e)
		{
			FillProcedureCode(a_oSender as SchemeProcedure);
		}
		private void SchemeView_ViewTextNeeded(object a_oSender, EventArgs e)
		{
			FillViewCode(a_oSender as SchemeView);
		}

		#region BaseSchemeCollector Members

		/// <summary>
		/// Reads SCHEMA_NAME from the Schemata rowset restricted to DataBaseName; the string cast
		/// throws if a row holds DBNull there.
		/// </summary>
		public override string[] GetSchemaForDataBase()
		{
			DataTable dtSchemes = GetDTSchema(DataBaseName);
			string[] schemes = new string[dtSchemes.Rows.Count];
			for (int i = 0; i < dtSchemes.Rows.Count; i++)
				schemes[i] = (string) dtSchemes.Rows[i]["SCHEMA_NAME"];
			return schemes;
		}

		protected override SchemeObjectCollection<SchemeTable> GetSchemeTable(string a_tableName, bool a_bWithRelation)
		{
			// Keeps only the part after the last dot, e.g. "dbo.Orders" or "srv.dbo.Orders" both
			// become "Orders", so tables with that name in every schema match and each one is
			// returned.
			string tableNamePart = a_tableName.IndexOf(".") != -1 
							? a_tableName.Substring(a_tableName.LastIndexOf(".") + 1)
							: a_tableName;
			// Tables, columns and constraints are restricted to the table name, but relations and
			// indexes are loaded for the whole database; CreateNewSchemeTable then picks out each
			// table's rows.
			DataTable dtTables = GetDTTable(DataBaseName, tableNamePart);
			DataTable dtColumns = GetDTColumns(DataBaseName, tableNamePart);
			DataTable dtCKConstraints = GetDTCKConstraints(DataBaseName, tableNamePart);
			DataTable dtPKConstraints = GetDTPKConstraints(DataBaseName, tableNamePart);
			DataTable dtRelations = GetDTRelations(DataBaseName);
			DataTable dtIndexes = GetDTIndexes(DataBaseName);
			// Null tables only make sure the dictionaries exist; comments come from the full table
			// collection.
			CreateExtraInfoDicts(null, null);

			SchemeObjectCollection<SchemeTable> stcTables = new SchemeObjectCollection<SchemeTable>();
			string serverName = this.ServerName;
			foreach (DataRow drTableInfo in dtTables.Rows)
				stcTables.Add(CreateNewSchemeTable(drTableInfo, dtColumns, dtCKConstraints, dtPKConstraints, dtRelations, dtIndexes, a_bWithRelation, serverName));
			return stcTables;
		}
		protected override SchemeObjectCollection<SchemeTable> GetSchemeTableCollection()
		{
			// Each rowset load swallows its own exception, so a rowset the provider can't supply
			// leaves an empty DataTable and tables are built without that part instead of the
			// whole call failing.
			DataTable dtTables = new DataTable();
			try
			{
				dtTables = GetDTTables(DataBaseName);
			}
			catch { };
			DataTable dtColumns = GetDTColumnsSafe();
			DataTable dtCKConstraints = new DataTable();
			try
			{
				dtCKConstraints = GetDTCKConstraints(DataBaseName, null);
				DataView dv = new DataView(dtCKConstraints);
				dv.Sort = "TABLE_NAME";
			}
			catch { };
			DataTable dtPKConstraints = new DataTable();
			try
			{
				dtPKConstraints = GetDTPKConstraints(DataBaseName, null);
				DataView dv = new DataView(dtPKConstraints);
				dv.Sort = "TABLE_NAME";
			}
			catch { };
			DataTable dtRelations = new DataTable();
			try
			{
				dtRelations = GetDTRelations(DataBaseName);
				DataView dvFK = new DataView(dtRelations);
				dvFK.Sort = "FK_TABLE_NAME";
				DataView dvPK = new DataView(dtRelations);
				dvPK.Sort = "PK_TABLE_NAME";
			}
			catch { };
			DataTable dtIndexes = new DataTable();
			try
			{
				dtIndexes = GetDTIndexes(DataBaseName);
				DataView dv = new DataView(dtIndexes);
				dv.Sort = "TABLE_NAME";
			}
			catch { };
			// Only this path passes real tables, so object and column descriptions are gathered
			// here, on the first call that finds any.
			CreateExtraInfoDicts(dtTables, dtColumns);

			SchemeObjectCollection<SchemeTable> stcTables = new SchemeObjectCollection<SchemeTable>();
			// Maps each table's UniqueName to its source row so the second pass can read the raw
			// TABLE_NAME and TABLE_SCHEMA values, DBNull schema included; Add throws if two tables
			// share a UniqueName.
			Dictionary<string, DataRow> allDataTables = new Dictionary<string,DataRow>();
			string serverName = this.ServerName;
			foreach (DataRow drTableInfo in dtTables.Rows)
			{
				// Relations are left out here because they point at other tables, which must all
				// exist in stcTables before the second pass links them.
				SchemeTable tbl = CreateNewSchemeTable(drTableInfo, dtColumns, dtCKConstraints, dtPKConstraints, dtRelations, dtIndexes, false, serverName);
				allDataTables.Add(tbl.UniqueName, drTableInfo);
				stcTables.Add(tbl);
			}

			foreach (SchemeTable stable in stcTables)
			{
				DataRow drTable = allDataTables[stable.UniqueName];
				// Gives the rows in which this table is on the foreign-key side or the primary-key
				// side. A foreign key over several columns arrives as several rows with the same
				// FK_NAME, one per column pair.
				DataRow[] foreignKeys = CollectRelationsForTable(dtRelations, drTable["TABLE_NAME"], drTable["TABLE_SCHEMA"]);
				foreach (DataRow row in foreignKeys)
				{
					// Merges rows of one key: if this table already has a relation with the same
					// name, FK table and PK table, the row's column pair is appended to it;
					// otherwise a new relation is built. Example: FK_Order_Customer over (CustId,
					// Region) gives two rows; the first creates the relation with CustId, the
					// second adds Region.
					bool exist = false;
					foreach (SchemeRelation r in stable.Relations)
						if(
							r.Name == row["FK_NAME"].ToString() &&
							r.FKTableName == row["FK_TABLE_NAME"].ToString() &&
							r.PKTableName == row["PK_TABLE_NAME"].ToString())
						{
							string pkcolumn = row["PK_COLUMN_NAME"].ToString();
							string fkcolumn = row["FK_COLUMN_NAME"].ToString();
							if(r.PKTable.Columns[pkcolumn] != null) 
								r.PKColumns.Add(r.PKTable.Columns[pkcolumn]);
							if(r.FKTable.Columns[fkcolumn] != null)
							{
								r.FKColumns.Add(r.FKTable.Columns[fkcolumn]);
								r.FKTable.Columns[fkcolumn].ForeignKey = true;
							}
							exist = true;
							break;
						}
					if (!exist)
						stable.Relations.Add(CreateNewSchemeRelation(stable, row, stcTables));
				}
			}
			return stcTables;
		}
		protected override SchemeObjectCollection<SchemeView> GetSchemeView(string a_strViewName)
		{
			string tableNamePart = a_strViewName;
			if (a_strViewName.IndexOf(".") != -1)
				tableNamePart = a_strViewName.Substring(a_strViewName.LastIndexOf(".") + 1);
			DataTable dtViews = GetDTView(DataBaseName, tableNamePart);
			// Loads every column in the database; CreateNewSchemeView then keeps only the rows of
			// each view.
			DataTable dtColumns = GetDTColumns(DataBaseName);
			// Views get no comment of their own, but column creation still needs both dictionaries
			// to exist.
			CreateExtraInfoDicts(null, null);
				
			SchemeObjectCollection<SchemeView> stcViews = new SchemeObjectCollection<SchemeView>();
			foreach (DataRow drViewInfo in dtViews.Rows)
				stcViews.Add(CreateNewSchemeView(drViewInfo, dtColumns));
			return stcViews;
		}
		protected override SchemeObjectCollection<SchemeView> GetSchemeViewCollection()
		{
			DataTable dtViews = new DataTable();
			try
			{
				dtViews = GetDTViews(DataBaseName);
			}
			catch { };
			// May return the columns rowset already loaded by this collector while the columns
			// cache is switched on.
			DataTable dtColumns = GetDTColumnsSafe();
			CreateExtraInfoDicts(null, null);
				
			SchemeObjectCollection<SchemeView> stcViews = new SchemeObjectCollection<SchemeView>();
			foreach (DataRow drViewInfo in dtViews.Rows)
				stcViews.Add(CreateNewSchemeView(drViewInfo, dtColumns));
			return stcViews;
		}

		/// <summary>
		/// Thread-static, so each thread has its own switch and cleanup list, while the cached
		/// table itself lives on each collector instance.
		/// </summary>
		[ThreadStatic]
		private static bool Sm_useDTColumnsCache;
		[ThreadStatic]
		private static List<OleDBSchemeCollector> Sm_toClean;
		/// <summary>
		/// This method can only be used in synchrone execution case
		/// </summary>
		internal static void BeginUseColumnsCache()
		{
			// Drops caches left from an earlier window, then starts a fresh list of collectors
			// whose caches End must clear.
			CleanDTColumnsCache();
			Sm_toClean = new List<OleDBSchemeCollector>();
			Sm_useDTColumnsCache = true;
		}
		
		/// <summary>
		///  This method can only be used in synchrone execution case
		/// </summary>
		internal static void	EndUseColumnsCache()
		{
			// Clearing before switching off leaves no collector holding a columns table loaded
			// during the window.
			CleanDTColumnsCache();
			Sm_useDTColumnsCache = false;
		}

		/// <summary>
		/// Sets the cache of every collector registered on this thread to null and forgets the
		/// list; does nothing when no window is open.
		/// </summary>
		private static void CleanDTColumnsCache()
		{
			if (Sm_toClean == null)
				return;
			foreach(OleDBSchemeCollector coll in Sm_toClean)
				coll.m_DTColumnsCache = null;
			Sm_toClean = null;
		}

		private DataTable	m_DTColumnsCache;

		private DataTable	GetDTColumnsSafe()
		{
			// The cache is returned only while the switch is on; outside a window every call
			// reloads the rowset.
			if (Sm_useDTColumnsCache && m_DTColumnsCache != null)
				return m_DTColumnsCache;
			
			DataTable dtColumns = new DataTable();
			
			try
			{
				// On failure an empty DataTable is kept and cached, so inside a window a failed
				// load is not retried until the cache is cleared.
				dtColumns = GetDTColumns(DataBaseName);
				DataView dv = new DataView(dtColumns);
				dv.Sort = "TABLE_NAME";
			}
			catch { }; ;

			// Registration happens only inside a window, and only on a load, so each collector is
			// listed once per window.
			if (Sm_toClean != null)
				Sm_toClean.Add(this);

			m_DTColumnsCache = dtColumns;
			return dtColumns;
		}

		protected override SchemeObjectCollection<SchemeProcedure> GetSchemeProcedure(string a_strProcedureName)
		{
			// Restricted by catalog and name; no parameter rows are passed and
			// AddProcedureToScheme is not consulted for a single lookup.
			DataTable dtProcedures = GetDTProcedure(DataBaseName, a_strProcedureName);
			SchemeObjectCollection<SchemeProcedure> spcProcedures = new SchemeObjectCollection<SchemeProcedure>();
			foreach (DataRow drProcedureInfo in dtProcedures.Rows)
				spcProcedures.Add(CreateNewSchemeProcedure(drProcedureInfo, null));
			return spcProcedures;
		}
		protected override SchemeObjectCollection<SchemeProcedure> GetSchemeProcedureCollection()
		{
			DataTable dtProceduresInfo = new DataTable();
			DataTable dtProceduresParameters = new DataTable();
			// Gives the fallback table a PROCEDURE_NAME column, so the Select below still works
			// and returns no rows when loading the parameters fails.
			dtProceduresParameters.Columns.Add(new DataColumn("PROCEDURE_NAME", typeof(string)));
			try
			{
				dtProceduresInfo = GetDTProcedures(DataBaseName);
				dtProceduresParameters = GetDTProcedureParameters(DataBaseName);
			}
			catch { };
			
			SchemeObjectCollection<SchemeProcedure> spcProcedures = new SchemeObjectCollection<SchemeProcedure>();
			foreach (DataRow drProcedureInfo in dtProceduresInfo.Rows)
			{
				string procName = drProcedureInfo["PROCEDURE_NAME"].ToString();
				// Virtual filter; the default here accepts every procedure.
				if (AddProcedureToScheme(procName))
					spcProcedures.Add(
						CreateNewSchemeProcedure(
							drProcedureInfo, 
							dtProceduresParameters.Select(string.Format("PROCEDURE_NAME = '{0}'", procName))));
			}
			return spcProcedures;
		}
		protected virtual	void	FillProcedureCode(SchemeProcedure a_spProcedure){}
		protected virtual	void	FillViewCode(SchemeView a_svView){}
		/// <summary>
		/// Any value that is not a boxed short, DBNull or another numeric type included, becomes 1.
		/// </summary>
		protected virtual short GetProcedureType(object a_ProcedureType)
		{
			return a_ProcedureType is short ? (short)a_ProcedureType : (short)1;
		}
		#endregion

		#region Information Retrieve From Provider Routines
		/// <summary>
		/// Restrictions are positional in OLE DB order: catalog, schema, table name, table type.
		/// Null positions are unrestricted, so this lists tables of every catalog the provider
		/// exposes.
		/// </summary>
		protected virtual DataTable GetDTTables(string a_strDataBaseName)
		{
			object [] arrRestrictions = new object[] {null, null, null, "TABLE"};
			return LoadInfo(OleDbSchemaGuid.Tables, arrRestrictions);
		}
		/// <summary>
		/// Unlike the whole-database list, this one is restricted to a_strDataBaseName's catalog as
		/// well as the table name.
		/// </summary>
		protected virtual DataTable GetDTTable(string a_strDataBaseName, string a_strTableName)
		{
			object [] arrRestrictions = new object[] {a_strDataBaseName, null, a_strTableName, "TABLE"};
			return LoadInfo(OleDbSchemaGuid.Tables, arrRestrictions);
		}
		protected virtual DataTable GetDTViews(string a_strDataBaseName)
		{
			object [] arrRestrictions = new object[] {null, null, null, "VIEW"};
			return LoadInfo(OleDbSchemaGuid.Tables, arrRestrictions);
		}
		protected virtual DataTable GetDTView(string a_strDataBaseName, string a_strViewName)
		{
			object [] arrRestrictions = new object[] {null, null, a_strViewName, "VIEW"};
			return LoadInfo(OleDbSchemaGuid.Tables, arrRestrictions);
		}

		protected virtual DataTable GetDTColumns(string a_strDataBaseName)
		{
			// Only the catalog and schema positions are given, both null, so every column the
			// provider exposes is returned.
			object [] arrRestrictions = new object[] {null, null};
			return LoadInfo(OleDbSchemaGuid.Columns, arrRestrictions);
		}
		protected virtual DataTable GetDTColumns(string a_strDataBaseName, string a_tableName)
		{
			object [] arrRestrictions = new object[] {null, null, a_tableName, null};
			return LoadInfo(OleDbSchemaGuid.Columns, arrRestrictions);
		}

		protected virtual DataTable GetDTRelations(string a_strDataBaseName)
		{
			// Foreign_Keys positions are PK catalog, schema and table, then FK catalog, schema and
			// table; all null returns every key.
			object [] arrRestrictions = new object[6] {null, null, null, null, null, null };
			return LoadInfo(OleDbSchemaGuid.Foreign_Keys, arrRestrictions);
		}
		
		protected virtual DataTable GetDTCKConstraints(string a_strDataBaseName, string a_strTableName)
		{
			// Check constraint positions are catalog, schema and table name; a null table name
			// returns constraints of every table.
			object [] arrRestrictions = new object[] {a_strDataBaseName, null, a_strTableName};
			return LoadInfo(OleDbSchemaGuid.Check_Constraints_By_Table, arrRestrictions);
		}
		protected virtual DataTable GetDTPKConstraints(string a_strDataBaseName, string a_strTableName)
		{
			// Primary key positions are catalog, schema and table; the catalog is left open here.
			object [] arrRestrictions = new object[] {null, null, a_strTableName};
			return LoadInfo(OleDbSchemaGuid.Primary_Keys, arrRestrictions);
		}
		
		protected virtual DataTable GetDTIndexes(string a_strDataBaseName)
		{
			// Two null restrictions, so indexes of every table are returned.
			object [] arrRestrictions = new object[2];
			return LoadInfo(OleDbSchemaGuid.Indexes, arrRestrictions);
		}

		protected virtual DataTable GetDTProcedures(string a_strDataBaseName)
		{
			object [] arrRestrictions = new object[2] {null, null};
			return LoadInfo(OleDbSchemaGuid.Procedures, arrRestrictions);
		}

		protected virtual DataTable GetDTProcedure(string a_strDataBaseName, string a_strProcedureName)
		{
            // Procedure positions are catalog, schema and procedure name.
            object[] arrRestrictions = new object[] { a_strDataBaseName, null, a_strProcedureName };
			return LoadInfo(OleDbSchemaGuid.Procedures, arrRestrictions);
		}

		protected virtual DataTable GetDTProcedureParameters(string a_strDataBaseName)
		{
			// Parameter positions are catalog, schema, procedure name and parameter name; only the
			// catalog is restricted.
			object [] arrRestrictions = new object[] {a_strDataBaseName, null, null, null};
			return LoadInfo(OleDbSchemaGuid.Procedure_Parameters, arrRestrictions);
		}

		protected virtual DataTable GetDTSchema(string a_strDataBaseName)
		{
			// The single position is the catalog name, so only schemas of that catalog are listed.
			object [] arrRestrictions = new object[] {a_strDataBaseName};
			return LoadInfo(OleDbSchemaGuid.Schemata, arrRestrictions);
		}

		protected virtual	void	CreateExtraInfoDicts(DataTable a_dtTables, DataTable a_dtColumns)
		{
			// Comments are collected once, from the first call that passes tables; single table or
			// view lookups pass null tables and only get an empty dictionary.
			if (m_dObjectsComments == null)
				m_dObjectsComments = new Dictionary<string, string>();
			// Filled only while empty, so the first call that finds any description fills it for
			// the collector's lifetime. Keys look like "TABLE.dbo.Orders" and
			// "COLUMN.dbo.Orders.Id"; a DBNull schema formats as empty, giving "TABLE..Orders".
			// Add throws if two rows give the same key.
			if (m_dObjectsComments.Count == 0 && a_dtTables != null && a_dtColumns != null)
			{
				foreach (DataRow table in a_dtTables.Rows)
				{
					if (!(table["DESCRIPTION"] is DBNull))
					{
						string key = string.Format("TABLE.{0}.{1}", table["TABLE_SCHEMA"], table["TABLE_NAME"]);
						m_dObjectsComments.Add(key, (string)(table["DESCRIPTION"]));
					}
                }
                foreach (DataRow column in a_dtColumns.Rows)
                {
                    if (!(column["DESCRIPTION"] is DBNull))
					{
						string key = string.Format("COLUMN.{0}.{1}.{2}", column["TABLE_SCHEMA"], column["TABLE_NAME"], column["COLUMN_NAME"]);
						m_dObjectsComments.Add(key, (string)(column["DESCRIPTION"]));
					}
				}
			}
			if (m_dColumnTypes == null)
				m_dColumnTypes = new Dictionary<string, string>();

			#region Query Server Type Mapping
			// The provider type map is queried once per collector; after a failure it stays null
			// and the next call tries again.
			if (m_dicServerDataTypes != null)
				return;
			try
			{
				DataTable map;
				// Wrapped in a transaction that is rolled back, like LoadInfo, but without
				// reopening the connection; any exception here, a closed connection included, is
				// swallowed by the outer catch.
				OleDbTransaction trans = GetTransaction();
				try
				{
					map = this.OleConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, null);
				}
				finally
				{
                    trans.Rollback();
				}
				m_dicServerDataTypes = new Dictionary<decimal, string>();
				foreach (DataRow row in map.Rows)
					if (!m_dicServerDataTypes.ContainsKey(Convert.ToDecimal(row["DATA_TYPE"])))
						m_dicServerDataTypes.Add(Convert.ToDecimal(row["DATA_TYPE"]), row["TYPE_NAME"].ToString());
			}
			catch
			{ };
			#endregion
		}

		private OleDbTransaction GetTransaction()
		{
			// An exact type check, so only OracleOleDbSchemeCollector itself gets the default
			// isolation level; every other collector, its subclasses included, reads uncommitted.
			if (this.GetType() == typeof(OracleOleDbSchemeCollector))
				return this.OleConnection.BeginTransaction();
			else
				return this.OleConnection.BeginTransaction(IsolationLevel.ReadUncommitted);
		}
		protected virtual	bool						AddProcedureToScheme(string a_strProcedureName)
		{
			return true;
		}
		/// <summary>
		/// Convert DataSet.row[colunmName] to string value.
		/// If column is absent returns null
		/// </summary>
		/// <param name="a_row">row from table</param>
		/// <param name="a_columnName">need column name</param>
		/// <returns>Value of a_row[a_columnName] converted to string</returns>
		private static	string ConvertToString(DataRow a_row, string a_columnName)
		{
			// Returns null only when the column is missing from the row's table; a DBNull value
			// becomes an empty string.
			if (a_row.Table.Columns.Contains(a_columnName))
				return a_row[a_columnName].ToString();
			return null;
		}

		/// <summary>
		/// A boxed bool is returned as is and a decimal is true only when it equals 1; every other
		/// value, DBNull, an int 1 or a string included, gives false.
		/// </summary>
		protected virtual	bool	ConvertToBoolean(object  a_ObjectToConvert)
		{
			if (a_ObjectToConvert is Boolean)
				return (bool)a_ObjectToConvert;				

			if (!(a_ObjectToConvert is decimal))
				return false;

			return (decimal)a_ObjectToConvert == 1;
		}
		/// <summary>
		/// DBNull, null or an unconvertible value gives a_default. Other values go through Convert
		/// with invariant culture, e.g. the string "12" gives 12 and decimal 2.5 rounds to 2 (to
		/// even).
		/// </summary>
		protected virtual	int			ConvertToInt32(object  a_ObjectToConvert, int a_default = -1)
		{
			if (a_ObjectToConvert == DBNull.Value || a_ObjectToConvert == null)
				return a_default;

			if (a_ObjectToConvert is Int32)
				return (int)a_ObjectToConvert;				

			try
			{
				return Convert.ToInt32(a_ObjectToConvert, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return a_default;
			}
		}
		/// <summary>
		/// Same pattern as ConvertToInt32: the string "1.5" gives 1.5, while DBNull or "abc" give
		/// a_default, -1 unless another is passed.
		/// </summary>
		protected virtual	decimal		ConvertToDecimal(object a_ObjectToConvert, decimal a_default = -1M)
		{
			if (a_ObjectToConvert == DBNull.Value || a_ObjectToConvert == null)
				return a_default;

			if (a_ObjectToConvert is decimal)
				return (decimal)a_ObjectToConvert;				

			try
			{
				return Convert.ToDecimal(a_ObjectToConvert, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return a_default;
			}
		}
		protected virtual	string      GetCKConstraintName(DataRow a_drConstraintInfo)
		{
			// Virtual so a provider can read the name from another column; the cast throws if the
			// value is DBNull.
			return (string)a_drConstraintInfo["CONSTRAINT_NAME"];
		}
		
		private SchemeTable CreateNewSchemeTable(DataRow a_drTableInfo, DataTable a_dtColumnsInfo, DataTable a_dtCKConstraintsInfo, DataTable a_dtPKConstraintsInfo, DataTable a_dtRelationsInfo, DataTable a_dtIndexesInfo, bool a_bWithRelation, string serverName)
		{
            object tableSchema = a_drTableInfo["TABLE_SCHEMA"];
            // Surrounding single quotes are trimmed only for row matching, e.g. "'Orders'" is
            // matched as Orders, while the table's Name keeps the raw value.
            string tableName = a_drTableInfo["TABLE_NAME"].ToString().Trim('\'');

			DataRow[] dtColumnsInfo = CollectItemsForTable(a_dtColumnsInfo, a_drTableInfo, tableSchema, tableName);
			DataRow[] dtCKConstraintsInfo = CollectItemsForTable(a_dtCKConstraintsInfo, a_drTableInfo, tableSchema, tableName);
			DataRow[] dtPKConstraintsInfo = CollectItemsForTable(a_dtPKConstraintsInfo, a_drTableInfo, tableSchema, tableName);
			// Relations are matched on the untrimmed TABLE_NAME, unlike the other rowsets.
			DataRow[] dtRelations = CollectRelationsForTable(a_dtRelationsInfo, a_drTableInfo["TABLE_NAME"], tableSchema);
			DataRow[] dtIndexes = CollectItemsForTable(a_dtIndexesInfo, a_drTableInfo, tableSchema, tableName);

			return CreateNewSchemeTable(a_drTableInfo, dtColumnsInfo, dtCKConstraintsInfo, dtPKConstraintsInfo, dtRelations, dtIndexes, a_bWithRelation, serverName);
		}
		private SchemeTable CreateNewSchemeTable(DataRow a_dtTableInfo, IEnumerable<DataRow> a_dtColumnsInfo, IEnumerable<DataRow> a_dtCKConstraintsInfo, IEnumerable<DataRow> a_dtPKConstraintsInfo, IEnumerable<DataRow> a_dtRelationsInfo, IEnumerable<DataRow> a_dtIndexesInfo, bool a_bRelation, string serverName)
		{
			SchemeColumn.CreateProviderMapTypeOle(m_DbConnection.Provider);
			SchemeTable stNewTable = new SchemeTable
			{
				ServerName = serverName,
                DataBaseName = a_dtTableInfo["TABLE_CATALOG"].ToString(),
                Schema = a_dtTableInfo["TABLE_SCHEMA"].ToString(),
				Name = a_dtTableInfo["TABLE_NAME"].ToString(),
				Type = "TABLE"
			};
			// Uses the same key format as CreateExtraInfoDicts; a DBNull schema gives "" in both,
			// so "TABLE..Orders" still matches.
			string commentKey = "TABLE." + stNewTable.Schema + "." + stNewTable.Name;
			string comment;
			// Leaves comment null when there is no entry, but throws if CreateExtraInfoDicts has
			// not created the dictionary yet.
			m_dObjectsComments.TryGetValue(commentKey, out comment);
			stNewTable.Comment = comment;
			FillTableOrViewContent(a_dtColumnsInfo, a_dtCKConstraintsInfo, a_dtPKConstraintsInfo, a_dtRelationsInfo, a_dtIndexesInfo, a_bRelation, stNewTable);
			return stNewTable;
		}
		/// <summary>
		/// Serves both tables and views, since a SchemeView is passed as a SchemeTable. Columns are
		/// added first because constraints, indexes and relations look columns up by name and skip
		/// names not found.
		/// </summary>
		private void FillTableOrViewContent(IEnumerable<DataRow> a_dtColumnsInfo, IEnumerable<DataRow> a_dtCKConstraintsInfo, IEnumerable<DataRow> a_dtPKConstraintsInfo, IEnumerable<DataRow> a_dtRelationsInfo, IEnumerable<DataRow> a_dtIndexesInfo, bool a_bRelation, SchemeTable a_svView)
		{
			foreach (DataRow drColumnInfo in a_dtColumnsInfo)
				a_svView.Columns.Add(CreateNewSchemeColumn(a_svView, drColumnInfo));
			foreach (DataRow drConstraintInfo in a_dtCKConstraintsInfo)
			{
				SchemeConstraint schConstraint = CreateNewSchemeCKConstraint(a_svView, drConstraintInfo);
				//Do not clone the same constraint
				if (schConstraint != null)
					a_svView.Constraints.Add(schConstraint);
			}
			// One row per key column: the first row of a key creates the constraint, later rows
			// add their column to it and return null.
			foreach (DataRow drConstraintInfo in a_dtPKConstraintsInfo)
			{
				SchemeConstraint schConstraint = CreateNewSchemePKConstraint(a_svView, drConstraintInfo);
				//Do not clone the same constraint
				if (schConstraint != null)
					a_svView.Constraints.Add(schConstraint);
			}
			// Index rows follow the same pattern, one row per index column, merged under the index
			// name.
			foreach (DataRow drIndexInfo in a_dtIndexesInfo)
			{
				SchemeIndex schIndex = CreateNewSchemeIndex(a_svView, drIndexInfo);
				//Do not clone the same index
				if (schIndex != null)
					a_svView.Indexes.Add(schIndex);
			}
			// Relation rows are used only when the caller asked for relations.
			if (a_bRelation)
				foreach (DataRow drRelationInfo in a_dtRelationsInfo)
					a_svView.Relations.Add(CreateNewSchemeRelation(a_svView, drRelationInfo));
		}
		private SchemeView CreateNewSchemeView(DataRow a_drTableInfo, DataTable a_dtColumnsInfo)
		{
            object tableSchema = a_drTableInfo["TABLE_SCHEMA"];
            DataRow[] dtColumnsInfo = CollectItemsForTable(a_dtColumnsInfo, a_drTableInfo, tableSchema, a_drTableInfo["TABLE_NAME"].ToString().Trim('\''));
			// Views are built with columns only; constraints, indexes and relations always stay
			// empty.
			DataRow[] dtCKConstraintsInfo = new DataRow[0];
			DataRow[] dtPKConstraintsInfo = new DataRow[0];
			DataRow[] dtRelations = new DataRow[0];
			DataRow[] dtIndexesInfo = new DataRow[0];

			return CreateNewSchemeView(a_drTableInfo, dtColumnsInfo, dtCKConstraintsInfo, dtPKConstraintsInfo, dtRelations, dtIndexesInfo);
		}
		private SchemeView CreateNewSchemeView(DataRow a_dtTableInfo, IEnumerable<DataRow> a_dtColumnsInfo, IEnumerable<DataRow> a_dtCKConstraintsInfo, IEnumerable<DataRow> a_dtPKConstraintsInfo, IEnumerable<DataRow> a_dtRelationsInfo, IEnumerable<DataRow> a_dtIndexesInfo)
		{
			SchemeColumn.CreateProviderMapTypeOle(m_DbConnection.Provider);

			SchemeView stNewView = new SchemeView
			{
				ServerName = ServerName,
                DataBaseName = a_dtTableInfo["TABLE_CATALOG"].ToString(),
                Schema = a_dtTableInfo["TABLE_SCHEMA"].ToString(),
				Name = a_dtTableInfo["TABLE_NAME"].ToString(),
				Type = "VIEW"
			};
			FillTableOrViewContent(a_dtColumnsInfo, a_dtCKConstraintsInfo, a_dtPKConstraintsInfo, a_dtRelationsInfo, a_dtIndexesInfo, false, stNewView);
			// View text is not read here; it is filled through FillViewCode when the view raises
			// ViewTextNeeded.
			stNewView.ViewTextNeeded += SchemeView_ViewTextNeeded;
			return stNewView;
		}
		
		private SchemeColumn CreateNewSchemeColumn(SchemeTable a_stTable, DataRow a_drColumnInfo)
		{
			// Missing numeric values fall back to the converter defaults: -1 for position,
			// precision, scale, length and type code, false for the flags.
			SchemeColumn stNewColumn =
				new SchemeColumn
				{
					Table = a_stTable,
					Name = a_drColumnInfo["COLUMN_NAME"].ToString(),
					HasDefault = ConvertToBoolean(a_drColumnInfo["COLUMN_HASDEFAULT"]),
					Default = a_drColumnInfo["COLUMN_DEFAULT"].ToString(),
					Nullable = ConvertToBoolean(a_drColumnInfo["IS_NULLABLE"]),
					ColumnPosition = ConvertToInt32(a_drColumnInfo["ORDINAL_POSITION"]),
					NumericPrecision = ConvertToDecimal(a_drColumnInfo["NUMERIC_PRECISION"]),
					NumericScale = ConvertToDecimal(a_drColumnInfo["NUMERIC_SCALE"]),
					CharMaxLength = ConvertToDecimal(a_drColumnInfo["CHARACTER_MAXIMUM_LENGTH"]),
					DataType = ConvertToDecimal(a_drColumnInfo["DATA_TYPE"])
				};

			// Signature like "dbo.Orders.Id". The identity check compares its lower-cased form,
			// while the type and comment lookups use it with its original case.
			string columnSignature = a_stTable.Schema + "." + a_stTable.Name + "." + stNewColumn.Name;
			if (m_identityColumns != null && m_identityColumns.Contains(columnSignature.ToLower()))
				stNewColumn.IsIdentity = true;

			string typeName;
            // The provider type map is tried first by DATA_TYPE code; otherwise m_dColumnTypes is
            // looked up by signature, leaving DataTypeName null when neither has an entry.
            if (m_dicServerDataTypes != null && m_dicServerDataTypes.ContainsKey(stNewColumn.DataType))
				stNewColumn.DataTypeName = m_dicServerDataTypes[stNewColumn.DataType];
			else
			{
				m_dColumnTypes.TryGetValue(columnSignature, out typeName);
				stNewColumn.DataTypeName = typeName;
			}
			string comment;
			if (m_dObjectsComments.TryGetValue("COLUMN." + columnSignature, out comment))
				stNewColumn.Comment = comment;

			return stNewColumn;
		}
		/// <summary>
		/// Used by the full collection: the other side of the key is taken from the already built
		/// tables by unique name, e.g. "dbo.Customers".
		/// </summary>
		private static SchemeRelation CreateNewSchemeRelation(SchemeTable a_stTable, DataRow a_drRelationInfo, SchemeObjectCollection<SchemeTable> a_stcTables)
		{
			SchemeRelation stNewRelation = new SchemeRelation();

			string pkTable = GetUniqueTableName(a_drRelationInfo["PK_TABLE_SCHEMA"], a_drRelationInfo["PK_TABLE_NAME"]);
			string fkTable = GetUniqueTableName(a_drRelationInfo["FK_TABLE_SCHEMA"], a_drRelationInfo["FK_TABLE_NAME"]);

			// For a self-referencing key both names equal this table's, so it becomes the PK side
			// and the lookup returns it as the FK side too.
			if (pkTable == a_stTable.UniqueName)
			{
				stNewRelation.PKTable = a_stTable;
				stNewRelation.FKTable = a_stcTables[fkTable];
			}
			else
			{
				stNewRelation.PKTable = a_stcTables[pkTable];
				stNewRelation.FKTable = a_stTable;
			}

			FillSchemeRelationInner(stNewRelation, a_drRelationInfo);

			return stNewRelation;
		}

		private SchemeRelation CreateNewSchemeRelation(SchemeTable a_stTable, DataRow a_drRelationInfo)
		{
			SchemeRelation stNewRelation = new SchemeRelation();

			string pkTable = GetUniqueTableName(a_drRelationInfo["PK_TABLE_SCHEMA"], a_drRelationInfo["PK_TABLE_NAME"]);
			string fkTable = GetUniqueTableName(a_drRelationInfo["FK_TABLE_SCHEMA"], a_drRelationInfo["FK_TABLE_NAME"]);

			// This compares with UniqueName, which like GetUniqueTableName includes the schema when
			// present.
			if (pkTable == a_stTable.UniqueName)
			{
				stNewRelation.PKTable = a_stTable;
				// Loads the other table afresh with relations off; GetSchemeTable drops the
				// schema, so [0] takes the first table of that name.
				stNewRelation.FKTable = GetSchemeTable(fkTable, false)[0];
			}
			else
			{
				stNewRelation.PKTable = GetSchemeTable(pkTable, false)[0];
				stNewRelation.FKTable = a_stTable;
			}

			FillSchemeRelationInner(stNewRelation, a_drRelationInfo);
			return stNewRelation;
		}
		
		/// <summary>
		/// Only an exact "CASCADE" rule sets the cascade flags; any other rule, such as SET NULL,
		/// leaves them false. Each row adds one column pair, and a column not found on its table is
		/// skipped.
		/// </summary>
		private static void FillSchemeRelationInner(SchemeRelation a_srRelation, DataRow a_drRelationInfo)
		{
			a_srRelation.Name = a_drRelationInfo["FK_NAME"].ToString();
			string uRule = a_drRelationInfo["UPDATE_RULE"].ToString();
			string dRule = a_drRelationInfo["DELETE_RULE"].ToString();
			a_srRelation.CascadeDelete = (dRule == "CASCADE" ? 1 : 0) != 0;
			a_srRelation.CascadeUpdate = (uRule == "CASCADE" ? 1 : 0) != 0;

			string pkColumn = a_drRelationInfo["PK_COLUMN_NAME"].ToString();
			string fkColumn = a_drRelationInfo["FK_COLUMN_NAME"].ToString();
			if (a_srRelation.PKTable.Columns[pkColumn] != null) 
				a_srRelation.PKColumns.Add(a_srRelation.PKTable.Columns[pkColumn]);
			// When the FK column is not found it is neither added nor marked as a foreign key.
			if (a_srRelation.FKTable.Columns[fkColumn] == null) 
				return;
			a_srRelation.FKColumns.Add(a_srRelation.FKTable.Columns[fkColumn]);
			a_srRelation.FKTable.Columns[fkColumn].ForeignKey = true;
		}
		
		private SchemeConstraint CreateNewSchemeCKConstraint(SchemeTable a_stTable, DataRow a_drConstraintInfo)
		{
			string constraintName = GetCKConstraintName(a_drConstraintInfo);
			// Returns null for a name the table already has, so repeated rows of one check
			// constraint yield a single constraint.
			if (a_stTable.Constraints[constraintName] != null)
				return null;

			return new SchemeConstraint
						{
							Table = a_stTable,
							Name = constraintName,
							CheckClause = a_drConstraintInfo["CHECK_CLAUSE"].ToString(),
							ConstraintType = SchemeConstraintType.CheckClause
						};
		}
		/// <summary>
		/// Example: PK_Orders over (OrderId, LineNo) arrives as two rows; the first creates the
		/// constraint with OrderId and returns it, the second adds LineNo to it and returns null,
		/// so the caller adds the constraint only once.
		/// </summary>
		private static SchemeConstraint CreateNewSchemePKConstraint(SchemeTable a_stTable, DataRow a_drConstraintInfo)
		{
			bool isNew = true;
			SchemeConstraint stNewPKConstraint;
			string constraintName = ConvertToString(a_drConstraintInfo, "PK_NAME");
            if (a_stTable.Constraints[constraintName] == null)
				stNewPKConstraint = new SchemeConstraint
					{
						Table = a_stTable,
						Name = constraintName,
						ConstraintType = SchemeConstraintType.PrimaryKey
					};
			else
			{
				isNew = false;
				stNewPKConstraint = a_stTable.Constraints[constraintName];
			}
			string column = a_drConstraintInfo["COLUMN_NAME"].ToString();
			// Rows with an empty or unknown column name change nothing, though the constraint is
			// still returned if new.
			if (column != string.Empty && a_stTable.Columns[column] != null)
			{
				a_stTable.Columns[column].PrimaryKey = true;
				stNewPKConstraint.Columns.Add(a_stTable.Columns[column]);
			}

		    return isNew ? stNewPKConstraint : null;
		}
		
		private SchemeIndex CreateNewSchemeIndex(SchemeTable a_stTable, DataRow a_drIndexInfo)
		{
			string indexName = a_drIndexInfo["INDEX_NAME"].ToString();
			string columnName = a_drIndexInfo["COLUMN_NAME"].ToString();

			// A later row of an existing index only adds its column and returns null, so
			// FillTableOrViewContent adds each index once.
			if (a_stTable.Indexes[indexName] != null)
			{
				if (a_stTable.Columns[columnName] != null)
					a_stTable.Indexes[indexName].Columns.Add(a_stTable.Columns[columnName]);
				return null;
			}

			SchemeIndex stNewIndex = 
				new SchemeIndex
				{
					Table = a_stTable,
					Name = indexName,
					Type = a_drIndexInfo["TYPE"] == DBNull.Value ? -1 : Convert.ToInt32(a_drIndexInfo["TYPE"]),
					AutoUpdate = a_drIndexInfo["AUTO_UPDATE"] != DBNull.Value && ConvertToBoolean(a_drIndexInfo["AUTO_UPDATE"]),
					IsClustred = a_drIndexInfo["CLUSTERED"] != DBNull.Value && ConvertToBoolean(a_drIndexInfo["CLUSTERED"]),
					IsPrimaryKey = a_drIndexInfo["PRIMARY_KEY"] != DBNull.Value && ConvertToBoolean(a_drIndexInfo["PRIMARY_KEY"]),
                    IsUnique = ConvertToBoolean(a_drIndexInfo["UNIQUE"]),
				};

			if (a_stTable.Columns[columnName] != null) 
				stNewIndex.Columns.Add(a_stTable.Columns[columnName]);
			return stNewIndex;
		}
		private SchemeProcedure CreateNewSchemeProcedure(DataRow a_drProcedureInfo, IEnumerable<DataRow> a_arrParameters)
		{
			SchemeProcedure stNewProcedure = 
				new SchemeProcedure
				{
					ServerName = this.ServerName,
					DataBaseName = DBNull.Value.Equals(a_drProcedureInfo["PROCEDURE_CATALOG"])? String.Empty : (string)a_drProcedureInfo["PROCEDURE_CATALOG"],
					Schema = a_drProcedureInfo["PROCEDURE_SCHEMA"].ToString(),
					Name = (string)a_drProcedureInfo["PROCEDURE_NAME"]
				};
            short procedureType = GetProcedureType(a_drProcedureInfo["PROCEDURE_TYPE"]);
			// Enum.ToObject accepts values not defined in ProcedureType, so an unknown provider
			// code is kept as a raw value.
			stNewProcedure.Type = (ProcedureType) Enum.ToObject(typeof(ProcedureType), procedureType);
			stNewProcedure.ProcedureTextNeeded += SchemeProcedure_ProcedureTextNeeded;

			// A single-procedure lookup passes no parameter rows.
			foreach (DataRow parameter in a_arrParameters ?? new DataRow[0])
			{
				// Only the parameter name is read from each row.
				SchemeProcedureParameter stNewParameter =
					new SchemeProcedureParameter
					{
						Name = parameter["PARAMETER_NAME"].ToString(),
					};
				stNewProcedure.Parameters.Add(stNewParameter);
			}

			return stNewProcedure;
		}

		protected DataTable	LoadInfo(Guid a_guid, object[] a_objParam)
		{
			// The connection is opened, if needed, by the base class before a transaction can be
			// started on it.
			ContinueOpenConnection();
			DataTable dt = null;
			OleDbTransaction trans = GetTransaction();
			try
			{
				 dt = OleConnection.GetOleDbSchemaTable(a_guid, a_objParam);
			}
			finally
			{
				// The transaction is only ever rolled back, and the finally ends it even when the
				// schema query throws.
				trans.Rollback();
			}
			return dt;
		}
		#endregion

		#region Relations & Checks methods
		private static DataRow[] CollectItemsForTable(DataTable a_dtForeignKeys, DataRow a_drTableInfo, object tableSchema, string tableName)
		{
			// An empty source, including the column-less fallback tables, returns at once, so
			// Select never runs on a table without the filtered columns.
			if (a_dtForeignKeys.Rows.Count == 0)
				return new DataRow[0];

            string filter;
            // A DBNull schema must be matched with IS NULL, since comparing to a value would match
            // nothing; otherwise the filter reads e.g. TABLE_NAME='Orders' AND TABLE_SCHEMA='dbo'.
            if (tableSchema is DBNull)
            {
                filter = String.Format("TABLE_NAME='{0}' AND TABLE_SCHEMA IS NULL", tableName);
            }
            else
            {
                filter = String.Format("TABLE_NAME='{0}' AND TABLE_SCHEMA='{1}'", tableName, tableSchema);
            }
            return a_dtForeignKeys.Select(filter);
		}

		private static DataRow[] CollectRelationsForTable(DataTable a_dtForeignKeys, object a_oTableName, object a_oTableSchema)
		{
			if (a_dtForeignKeys.Rows.Count == 0)
				return new DataRow[0];

			string filter, reversefilter;

            if (a_oTableSchema is DBNull)
            {
                filter = String.Format("FK_TABLE_NAME='{0}' AND FK_TABLE_SCHEMA IS NULL", a_oTableName);
                reversefilter = String.Format("PK_TABLE_NAME='{0}' AND PK_TABLE_SCHEMA IS NULL", a_oTableName);
            }
            else
            {
                filter = String.Format("FK_TABLE_NAME='{0}' AND FK_TABLE_SCHEMA='{1}'", a_oTableName, a_oTableSchema);
                reversefilter = String.Format("PK_TABLE_NAME='{0}' AND PK_TABLE_SCHEMA='{1}'", a_oTableName, a_oTableSchema);
            }


            // The first filter finds keys this table holds, the reverse filter finds keys that
            // point at it.
            DataRow[] drFKs = a_dtForeignKeys.Select(filter);
			DataRow[] drPKs = a_dtForeignKeys.Select(reversefilter);

			// Keyed by the row itself, so a self-referencing key row, found by both filters,
			// appears only once.
			Dictionary<DataRow, DataRow> allRows = new Dictionary<DataRow, DataRow>(drFKs.Length + drPKs.Length);
			foreach (DataRow row in drFKs)
				allRows[row] = row;
			foreach (DataRow row in drPKs)
				allRows[row] = row;

			DataRow[] drRelations = new DataRow[allRows.Count];
			int i = 0;
			foreach (KeyValuePair<DataRow, DataRow> row in allRows)
				drRelations[i++] = row.Key;

			return drRelations;
		}

		private static string GetUniqueTableName(object a_strSchema, object a_strTableName)
		{
            // Gives "dbo.Orders" when a schema is present and just "Orders" when the schema is
            // DBNull.
            return !(a_strSchema is DBNull) ? a_strSchema + "." + a_strTableName : a_strTableName.ToString();
		}
		#endregion
	}
}
