/*
 * Specializes the OLE DB schema collector for Oracle. It overrides the base class's metadata
 * fetches, mostly OLE DB schema rowsets restricted by catalog, schema, name and type, and patches
 * them with the results of queries on Oracle's USER_* and ALL_* dictionary views. Procedure and
 * view source come from user_source and user_views. Defaults, primary key names and clustering
 * flags are written into the loaded rows, and check constraints are read from user_constraints.
 * Each query path calls ContinueOpenConnection before creating its command, and
 * CreateExtraInfoDicts caches column data types and comments in two dictionaries shared with the
 * base class.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class OracleOleDbSchemeCollector: OleDBSchemeCollector
	{
		public OracleOleDbSchemeCollector(OleDbConnection a_oleDBConnection) : base(a_oleDBConnection, "user id")
		{
		}

		#region Overriden methods
		protected override void FillProcedureCode(SchemeProcedure a_spProcedure)
		{
			// Source is matched by name alone, for FUNCTION or PROCEDURE types, and read in line
			// order, giving one CodeLines element per stored line.
			string strSQL = "select text from user_source where name = ? and type in ('FUNCTION', 'PROCEDURE') order by line";

			ContinueOpenConnection();
			List<string> lstCodeLines = new List<string>();

			IDbCommand cmd = CreateCommand(strSQL);
			// OleDb binds '?' markers by position, so the parameter name is only a label and
			// parameters must be added in marker order.
			AddParameter(cmd, "name", a_spProcedure.Name);

			// CommandBehavior.CloseConnection closes the connection when the reader is disposed.
			using (IDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
			{
				while (dr.Read())
					lstCodeLines.Add((string)dr["text"]);
			}

			a_spProcedure.CodeLines = lstCodeLines.ToArray();
		}

		protected override void FillViewCode(SchemeView a_svView)
		{
			// Stays an empty array when no view with that name is found.
			string[] s = new string[0];

			System.Text.StringBuilder oSQLBuilder = new System.Text.StringBuilder();

			oSQLBuilder.Append("select text ");
			oSQLBuilder.Append("from user_views ");
			oSQLBuilder.Append("where view_name = ?");

			ContinueOpenConnection();

			IDbCommand cmd = CreateCommand(oSQLBuilder.ToString());
			AddParameter(cmd, "view_name", a_svView.Name);

			using (IDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
			{
				if (dr.Read())
				{
					// The text is split on '\n' and each piece gets '\n' back, so "select a\nfrom
					// t" becomes {"select a\n", "from t\n"}; the last line gains a newline too.
					s = (dr["text"].ToString()).Split('\n');

					for (int i = 0; i < s.Length; i++)
						s[i] = s[i] + '\n';
				}
			}

			a_svView.CodeLines = s;
		}

		public override string DataBaseName
		{
			get
			{
				string strDBName = String.Empty;
				
				// When the connection reports a database, that name is returned; the user id is read
				// from the connection string only when Database is empty.
				if (!string.IsNullOrEmpty(OleConnection.Database))
					return OleConnection.Database;
				
				// for Oracle database name can be read only from connection string
				string[] a_strParameters = OleConnection.ConnectionString.Split(';');
				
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

		protected override short GetProcedureType(object a_ProcedureType)
		{
			// A null value is treated as 1 and gives UNKNOWN; only 2 and 3 map to NORETURN and
			// RETRUN, and a non-numeric string makes Int16.Parse throw, which is not caught here.
			switch (a_ProcedureType != null ? Int16.Parse(a_ProcedureType.ToString()) : (short)1)
			{
				case 2:
					return (short)ProcedureType.NORETURN;
				case 3: 
					return (short)ProcedureType.RETRUN;
			}
			return (short)ProcedureType.UNKNOWN;

		}

		protected override bool ConvertToBoolean(object a_ObjectToConvert) 
		{
			// Any value whose text is not exactly "0" counts as true, e.g. "1" or "-1".
			return !a_ObjectToConvert.ToString().Equals("0");
		}

		protected override DataTable GetDTTables(string a_strDataBaseName)
		{
			// Restrictions follow the OLE DB Tables rowset order: catalog, schema, table name,
			// table type; the database name fills the schema slot.
			object[] oRestrictions = {null, a_strDataBaseName, null, "TABLE"};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Tables, oRestrictions);

			return dt;
		}

		protected override DataTable GetDTTable(string a_strDataBaseName, string a_strTableName)
		{
			object[] oRestrictions = {null, a_strDataBaseName, a_strTableName, "TABLE"};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Tables, oRestrictions);

			return dt;
		}

		protected override DataTable GetDTViews(string a_strDataBaseName)
		{
			// The Views schema set takes three restrictions (catalog, schema, name) and has no type.
			object[] oRestrictions = {null, a_strDataBaseName, null};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Views, oRestrictions);

			return dt;
		}

		protected override DataTable GetDTView(string a_strDataBaseName, string a_strViewName)
		{
			// A single view is looked up in the Tables rowset, filtered by name and by type
			// "VIEW".
			object[] oRestrictions = {null, a_strDataBaseName, a_strViewName, "VIEW"};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Tables, oRestrictions);

			return dt;
		}

		protected override DataTable GetDTColumns(string a_strDataBaseName)
		{
			object[] oRestrictions = {null, a_strDataBaseName};

			DataTable dt = LoadInfo(OleDbSchemaGuid.Columns, oRestrictions);

			StringBuilder oBuilder = new StringBuilder();
			// Rowset column rows are patched with defaults from user_tab_cols. DATA_DEFAULT text
			// that trims to "null" in any case is skipped. Other defaults are right-trimmed into
			// COLUMN_DEFAULT, and COLUMN_HASDEFAULT is set on matching rows.
			oBuilder.Append("select table_name, column_name, data_default ");
			oBuilder.Append("from user_tab_cols ");
			oBuilder.Append("where data_default is not null ");

			ContinueOpenConnection();
			
			using (IDbCommand cmd = CreateCommand(oBuilder.ToString()))
			using (IDataReader dr = cmd.ExecuteReader())
			{
				while (dr.Read())
				{
					string strDataDefault = dr["data_default"].ToString();

					if (!strDataDefault.ToLower().TrimEnd().Equals("null")) 
					{
						// The filter matches by table and column name only, not by owner.
						DataRow[] aDataRows = dt.Select(string.Format("TABLE_NAME = '{0}' AND COLUMN_NAME = '{1}'", dr["table_name"], dr["column_name"]));

						foreach (DataRow aDataRow in aDataRows)
						{
							aDataRow["COLUMN_DEFAULT"] = dr["data_default"].ToString().TrimEnd();
							aDataRow["COLUMN_HASDEFAULT"] = true;
						}
					}
				}
			}

			return dt;
		}

		protected override DataTable GetDTRelations(string a_strDataBaseName)
		{
			// Restrictions are PK catalog, schema and table, then FK catalog, schema and table;
			// giving both schemas the same name keeps relations whose two tables lie in that
			// schema.
			object[] oRestrictions = {null, a_strDataBaseName, null, null, a_strDataBaseName, null};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Foreign_Keys, oRestrictions);

			return dt;
		}

		protected override DataTable GetDTCKConstraints(string a_strDataBaseName, string a_strTableName)
		{
			// Built by hand with check-constraint columns and filled from user_constraints rows of
			// type 'C', which in Oracle also include NOT NULL constraints.
			DataTable dt = new DataTable();
			dt.Columns.Add("TABLE_SCHEMA");
			dt.Columns.Add("TABLE_NAME");
			dt.Columns.Add("CONSTRAINT_NAME");
			dt.Columns.Add("CHECK_CLAUSE");

			StringBuilder oBuilder = new StringBuilder();
			oBuilder.Append("select owner, table_name, constraint_name, search_condition ");
			oBuilder.Append("from user_constraints ");
			oBuilder.Append("where constraint_type = 'C' ");
			
			if (!string.IsNullOrEmpty(a_strTableName))
				oBuilder.Append("and table_name = ?");
			
			ContinueOpenConnection();
			
			using (IDbCommand cmd = CreateCommand(oBuilder.ToString()))
			{
				if (!string.IsNullOrEmpty(a_strTableName))
					AddParameter(cmd, "table_name", a_strTableName);

				using (IDataReader dr = cmd.ExecuteReader())
				{
					while (dr.Read())
					{
						dt.Rows.Add(new object[] {
							dr["owner"].ToString(),
							dr["table_name"].ToString(),
							dr["constraint_name"].ToString(),
							dr["search_condition"].ToString()
																							});
					}
				}
			}
			return dt;
		}

		protected override DataTable GetDTPKConstraints(string a_strDataBaseName, string a_strTableName)
		{
			object[] oRestrictions = {null, a_strDataBaseName, a_strTableName};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Primary_Keys, oRestrictions);
			// PK_NAME is added to the rowset and filled from user_constraints: every row whose
			// TABLE_NAME equals a primary key constraint's table gets that constraint's name.
			dt.Columns.Add("PK_NAME");

			StringBuilder oBuilder = new StringBuilder();
			oBuilder.Append("select table_name, constraint_name ");
			oBuilder.Append("from user_constraints ");
			oBuilder.Append("where constraint_type = 'P' ");

			if (!string.IsNullOrEmpty(a_strTableName))
				oBuilder.Append("and table_name = ?");

			ContinueOpenConnection();
			
			using (IDbCommand cmd = new OleDbCommand(oBuilder.ToString(), OleConnection))
			{
				if (!string.IsNullOrEmpty(a_strTableName))
					AddParameter(cmd, "table_name", a_strTableName);

				using (IDataReader dr = cmd.ExecuteReader())
				{
				
					while (dr.Read())
					{
						string strTableName = dr["table_name"].ToString();

						foreach (DataRow dataRow in dt.Rows)
						{
							if (dataRow["TABLE_NAME"].ToString() == strTableName)
								dataRow["PK_NAME"] = dr["constraint_name"];
						}
					}
				}
			}

			return dt;
		}

		protected override DataTable GetDTIndexes(string a_strDataBaseName)
		{
			object[] oRestrictions = {null, a_strDataBaseName};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Indexes, oRestrictions);

			StringBuilder oBuilder = new StringBuilder();
			oBuilder.Append("select index_name ");
			oBuilder.Append("from user_indexes ");
			// Indexes whose clustering_factor in user_indexes is 1 get CLUSTERED = 1 on every
			// rowset row with the same INDEX_NAME; other rows keep the rowset value.
			oBuilder.Append("where clustering_factor = 1 ");

			ContinueOpenConnection();
			
			using (IDbCommand cmd = CreateCommand(oBuilder.ToString()))
			using (IDataReader dr = cmd.ExecuteReader())
			{
				while (dr.Read())
				{
					string strIndexName = dr["index_name"].ToString();
					
					foreach (DataRow dataRow in dt.Rows)
					{
						if (dataRow["INDEX_NAME"].ToString() == strIndexName)
							dataRow["CLUSTERED"] = 1;
					}
				}
			}

			return dt;
		}

		protected override DataTable GetDTProcedures(string a_strDataBaseName)
		{
			object[] oRestrictions = {null, a_strDataBaseName};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Procedures, oRestrictions);

			return dt;
		}

		protected override DataTable GetDTProcedure(string a_strDataBaseName, string a_strProcedureName)
		{
			object[] oRestrictions = {null, a_strDataBaseName, a_strProcedureName};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Procedures, oRestrictions);

			return dt;
		}

		protected override DataTable GetDTSchema(string a_strDataBaseName)
		{
			// The Schemata rowset's first restriction is the catalog name.
			object[] oRestrictions = {a_strDataBaseName};
			DataTable dt = LoadInfo(OleDbSchemaGuid.Schemata, oRestrictions);

			return dt;
		}

        protected override void CreateExtraInfoDicts(DataTable a_dtTables, DataTable a_dtColumns)
        {
            // The early return depends on both m_dColumnTypes and m_dObjectsComments; when it is
            // not taken, both are replaced with new dictionaries and reloaded.
            if (!su.isempty.IsEmpty((ICollection)m_dColumnTypes) && !su.isempty.IsEmpty((ICollection)m_dObjectsComments))
                return;

            //Load columns comments and column data types
            string strSQL = 
               @"select " + 
               "owner || '.' || table_name || '.' || column_name, data_type \r\n\t\t\t\t" +
               "from all_tab_columns";
            
            m_dColumnTypes = new Dictionary<string, string>();
            m_dObjectsComments = new Dictionary<string, string>();

            ContinueOpenConnection();

            using (IDbCommand cmd = CreateCommand(strSQL))
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // Keys are "OWNER.TABLE.COLUMN", read from column 0 because the concatenated
                    // expression has no alias; Dictionary.Add throws if a key repeats.
                    m_dColumnTypes.Add(dr[0].ToString(), dr["data_type"].ToString());
                }
            }

            //add key for table comment = "TABLE.SCHEMA_NAME.TABLE_NAME"
            strSQL = 
                @"select 'TABLE.'  || owner || '.' || table_name, comments 
					from all_tab_comments 
					where table_type = 'TABLE' AND comments is not null 
					union 
					select 'COLUMN.' ||  owner || '.' || table_name || '.' || column_name, comments 
					from all_col_comments 
					where comments is not null ";           

            using (IDbCommand cmd = CreateCommand(strSQL))
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // Table comments are keyed "TABLE.OWNER.TABLE" and column comments
                    // "COLUMN.OWNER.TABLE.COLUMN", so both kinds share one dictionary without
                    // clashing; only non-null comments are loaded.
                    m_dObjectsComments.Add((string)dr[0], dr["comments"].ToString());
                }
            }
        }

		#endregion

		/// <summary>
		/// Null values are sent as DBNull.Value.
		/// </summary>
		private static void AddParameter(IDbCommand a_cmd, string a_strName, object a_oValue)
		{
			IDbDataParameter param = a_cmd.CreateParameter();
			param.ParameterName = a_strName;
			param.Value = a_oValue ?? DBNull.Value;
			a_cmd.Parameters.Add(param);
		}
    }
}
