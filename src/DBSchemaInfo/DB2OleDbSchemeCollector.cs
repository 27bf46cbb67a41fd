using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Collections.Generic;
using su;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// <para>Opisuje <see cref="OleDBSchemeCollector"/> do pobierania informacji dla baz danych DB2 na platformie komputerow pc. </para>
	/// </summary>
	public class DB2OleDbSchemeCollector : OleDBSchemeCollector
	{
		/// <summary>
		/// Holds the schema and name of every table read through GetDTTables or GetDTTable;
		/// relations, primary keys and indexes are then queried once per row here, so those reads
		/// must come first. Rows are only appended, so calling the table readers twice leaves
		/// duplicates.
		/// </summary>
		private readonly DataTable m_dtTables = new DataTable();

		/// <summary>
		/// Kontruktor klasy.
		/// </summary>
		/// <param name="a_oleDBConnection">Polaczenie do baza danych DB2.</param>
		public DB2OleDbSchemeCollector(OleDbConnection a_oleDBConnection)
			: base(a_oleDBConnection, "user id")
		{
			// Columns are added in this order (schema, then name) because the Rows.Add calls below
			// pass values by position.
			m_dtTables.Columns.Add(new DataColumn("SchemaName", typeof(string)));
			m_dtTables.Columns.Add(new DataColumn("TableName", typeof(string)));
		}

		/// <summary>
		/// Dodanie parametru pozycyjnego do polecenia.
		/// </summary>
		/// <param name="a_cmdCommand">Polecenie.</param>
		/// <param name="a_oValue">Wartosc parametru.</param>
		private static void AddParameter(IDbCommand a_cmdCommand, object a_oValue)
		{
			IDbDataParameter prmCurrent = a_cmdCommand.CreateParameter();
			// A null value becomes DBNull, so a missing name or schema is sent to the provider as
			// SQL NULL.
			prmCurrent.Value = a_oValue ?? DBNull.Value;
			a_cmdCommand.Parameters.Add(prmCurrent);
		}

		#region Deklaracje metod abstrakcyjnych do pobierania informacji o poszczegolnych obiektach

		/// <summary>
		/// Wypelnienie kodu procedury.
		/// </summary>
		/// <param name="a_spProcedure">Obiekt procedury do wypelnienia kodem.</param>
		protected override void FillProcedureCode(SchemeProcedure a_spProcedure)
		{
			string[] asCodeLines;
			StringBuilder strb = new StringBuilder();
			strb.Append("select text ");
			strb.Append("from syscat.procedures ");
			strb.Append("where procname = ?  and procschema = ?");

			// The reader below is opened with CloseConnection, so the connection is opened again
			// before each code query.
			ContinueOpenConnection();

			IDbCommand cmdProcedureCode = CreateCommand(strb.ToString());
			// Parameters are positional: the name must be added before the schema to match the
			// order of the ? markers.
			AddParameter(cmdProcedureCode, a_spProcedure.Name);
			AddParameter(cmdProcedureCode, a_spProcedure.Schema);

			using(IDataReader drProceduresCode = cmdProcedureCode.ExecuteReader(CommandBehavior.CloseConnection))
			{
				// A procedure that is not found gives an empty array rather than null.
				if(drProceduresCode.Read())
					asCodeLines = drProceduresCode["text"].ToString().Split('\n');
				else
					asCodeLines = new string[] {};
			}

			// Split drops the newline characters, so each line gets one back. The last line also
			// gets one, even if the source text had none. For example, "a\nb" becomes "a\n" and
			// "b\n".
			for(int i = 0; i < asCodeLines.Length; i++)
				asCodeLines[i] += "\n";

			a_spProcedure.CodeLines = asCodeLines;
		}

		/// <summary>
		/// Wypelnienie kodu widoku.
		/// </summary>
		/// <param name="a_svView">Obiekt widoku do wypelnienia kodem.</param>
		protected override void FillViewCode(SchemeView a_svView)
		{
			string[] asCodeLines;
			StringBuilder strb = new StringBuilder();

			strb.Append("select text ");
			strb.Append("from syscat.views ");
			strb.Append("where viewname = ? and viewschema = ?");

			ContinueOpenConnection();

			IDbCommand cmdViewCode = CreateCommand(strb.ToString());
			AddParameter(cmdViewCode, a_svView.Name);
			AddParameter(cmdViewCode, a_svView.Schema);

			using(IDataReader drViewCode = cmdViewCode.ExecuteReader(CommandBehavior.CloseConnection))
			{
				// Unlike procedure code, view lines are kept without their newline characters.
				if(drViewCode.Read())
					asCodeLines = drViewCode["text"].ToString().Split('\n');
				else
					asCodeLines = new string[] {};
			}

			a_svView.CodeLines = asCodeLines;
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o tabelach dla wskazanej bazy danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		/// <returns>Tabela z informacjami o tabelach zwrocona przez dostawce.</returns>
		protected override DataTable GetDTTables(string a_strDataBaseName)
		{
			// The restriction order for OleDbSchemaGuid.Tables is catalog, schema, table name,
			// table type; a null leaves that position unfiltered.
			object[] aoTableParams = { a_strDataBaseName, null, null, "TABLE" };

			DataTable dtTables = LoadInfo(OleDbSchemaGuid.Tables, aoTableParams);

			foreach(DataRow drCurrent in dtTables.Rows)
			{
				m_dtTables.Rows.Add(drCurrent["TABLE_SCHEMA"].ToString(), drCurrent["TABLE_NAME"].ToString());
			}

			return dtTables;
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o perspektywie tabelarycznej wskazanej w a_strTableName dla wskazanej bazy danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		/// <param name="a_strTableName">Nazwa tabeli</param>
		/// <returns>Tablica Datatable - patrz opis metody rodzica <see cref="OleDBSchemeCollector.GetDTTables">OleDBSchemeCollector.GetDTTables(string)</see>.</returns>
		protected override DataTable GetDTTable(string a_strDataBaseName, string a_strTableName)
		{
			object[] aoTableParams = { a_strDataBaseName, null, a_strTableName, "TABLE" };

			DataTable dtTables = LoadInfo(OleDbSchemaGuid.Tables, aoTableParams);

			foreach(DataRow drCurrent in dtTables.Rows)
			{
				m_dtTables.Rows.Add(drCurrent["TABLE_SCHEMA"].ToString(), drCurrent["TABLE_NAME"].ToString());
			}

			return dtTables;
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o widokach dla wskazanej bazy danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		/// <returns>Tablica Datatable - patrz opis metody rodzica <see cref="OleDBSchemeCollector.GetDTTables">OleDBSchemeCollector.GetDTTables(string)</see>.</returns>
		protected override DataTable GetDTViews(string a_strDataBaseName)
		{
			object[] aoViewParams = { a_strDataBaseName, null, null, "VIEW" };

			return LoadInfo(OleDbSchemaGuid.Tables, aoViewParams);
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o perspektywie tabelarycznej wskazanej w a_strViewName dla wskazanej bazy danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		/// <param name="a_strViewName">Nazwa tabeli</param>
		protected override DataTable GetDTView(string a_strDataBaseName, string a_strViewName)
		{
			object[] aoViewParams = { a_strDataBaseName, null, a_strViewName, "VIEW" };

			return LoadInfo(OleDbSchemaGuid.Tables, aoViewParams);
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o kolumnach dla wskazanej bazy danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		protected override DataTable GetDTColumns(string a_strDataBaseName)
		{
			// Only the catalog is restricted, so this returns the columns of every table in the
			// catalog.
			object[] aoColumnParams = { a_strDataBaseName, null };

			return LoadInfo(OleDbSchemaGuid.Columns, aoColumnParams);
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o relacjach tabel w bazie danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		protected override DataTable GetDTRelations(string a_strDataBaseName)
		{
			DataTable dtResult = new DataTable();

			// The Foreign_Keys restrictions are the primary-key catalog, schema and table, then
			// the foreign-key catalog, schema and table. Positions 1 and 2 filter the primary-key
			// side, and positions 4 and 5 filter the foreign-key side.
			object[] aoParams = { a_strDataBaseName, null, null, a_strDataBaseName, null, null };

			List<string> lstCurrentTables = new List<string>();

			// First pass: the foreign keys that point at each known table, merged into one result.
			foreach(DataRow drCurrentTable in m_dtTables.Rows)
			{
				aoParams[1] = drCurrentTable["SchemaName"].ToString();		//wywolujemy tylko na tabelach tego schematu
				aoParams[2] = drCurrentTable["TableName"].ToString();		//wywolujemy tylko na tej tabeli
				dtResult.Merge(LoadInfo(OleDbSchemaGuid.Foreign_Keys, aoParams));
			}

			string sCurrentName;
			// Builds schema+name keys of the referencing tables already returned, with no
			// separator. For example, schema "A" and table "BC" give "ABC".
			foreach(DataRow drCurrent in dtResult.Rows)
			{
				sCurrentName = "";
				if(drCurrent["FK_TABLE_SCHEMA"] != null)
				{
					sCurrentName += drCurrent["FK_TABLE_SCHEMA"].ToString();
				}
				sCurrentName += drCurrent["FK_TABLE_NAME"].ToString();
				lstCurrentTables.Add(sCurrentName);
			}

			// Second pass: clears the primary-key filter and asks, by foreign-key table, for each
			// known table that was not already seen as a referencing table.
			aoParams[1] = null;
			aoParams[2] = null;
			foreach(DataRow drCurrentTable in m_dtTables.Rows)
			{
				aoParams[4] = drCurrentTable["SchemaName"].ToString();		//wywolujemy tylko na tabelach tego schematu
				aoParams[5] = drCurrentTable["TableName"].ToString();		//wywolujemy tylko na tej tabeli
				if(!lstCurrentTables.Contains(drCurrentTable["SchemaName"].ToString() + drCurrentTable["TableName"].ToString()))
				{
					dtResult.Merge(LoadInfo(OleDbSchemaGuid.Foreign_Keys, aoParams));
				}
			}

			return dtResult;
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o ograniczeniach dla wskazanej tabeli w wskazanej bazie danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		/// <param name="a_strTableName">Nazwa tabeli.</param>
		protected override DataTable GetDTCKConstraints(string a_strDataBaseName, string a_strTableName)
		{
			// Column names match the CHECK_CONSTRAINTS layout that the rest of the collector
			// reads.
			DataTable dtResult = new DataTable();
			dtResult.Columns.Add("TABLE_SCHEMA");
			dtResult.Columns.Add("TABLE_NAME");
			dtResult.Columns.Add("CONSTRAINT_NAME");
			dtResult.Columns.Add("CHECK_CLAUSE");

			StringBuilder strb = new StringBuilder();
			strb.Append("select tabschema, tabname, constname, text ");
			strb.Append("from syscat.checks ");
			// An empty table name drops the WHERE clause, so checks for every table are returned.
			// The filter uses only the table name, so same-named tables in different schemas are
			// all matched.
			if(!string.IsNullOrEmpty(a_strTableName))
				strb.Append("where tabname = ?");

			ContinueOpenConnection();

			using(IDbCommand cmdDataBase = CreateCommand(strb.ToString()))
			{
				if(!string.IsNullOrEmpty(a_strTableName))
					AddParameter(cmdDataBase, a_strTableName);

				using(IDataReader drDataBase = cmdDataBase.ExecuteReader())
				{
					while(drDataBase.Read())
					{
						dtResult.Rows.Add(drDataBase["tabschema"].ToString(),
							drDataBase["tabname"].ToString(),
							drDataBase["constname"].ToString(),
							drDataBase["text"].ToString());
					}
				}
			}

			return dtResult;
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o kluczu glownym dla wskazanej tabeli w wskazanej bazie danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		/// <param name="a_strTableName">Nazwa tabeli.</param>
		protected override DataTable GetDTPKConstraints(string a_strDataBaseName, string a_strTableName)
		{
			// The table-name argument is not used; the primary keys of every table read earlier
			// are collected.
			DataTable dtResult = new DataTable();

			foreach(DataRow drCurrentTable in m_dtTables.Rows)
			{
				object[] aoParams = { a_strDataBaseName, drCurrentTable["SchemaName"].ToString(), drCurrentTable["TableName"].ToString() };
				dtResult.Merge(LoadInfo(OleDbSchemaGuid.Primary_Keys, aoParams));
			}

			return dtResult;
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o indeksach w bazie danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		protected override DataTable GetDTIndexes(string a_strDataBaseName)
		{
			DataTable dtResult = new DataTable();

			foreach(DataRow drCurrentTable in m_dtTables.Rows)
			{
				// The Indexes restrictions are catalog, schema, index name, type, table; the index
				// name and type stay unfiltered.
				object[] aoParams = { a_strDataBaseName, drCurrentTable["SchemaName"].ToString(), null, null, drCurrentTable["TableName"].ToString() };
				dtResult.Merge(LoadInfo(OleDbSchemaGuid.Indexes, aoParams));
			}

			return dtResult;
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o procedurach dla wskazanej bazy danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		protected override DataTable GetDTProcedures(string a_strDataBaseName)
		{
			object[] aoParams = { a_strDataBaseName, null };

			return LoadInfo(OleDbSchemaGuid.Procedures, aoParams);
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o procedurze a_strProcedureName
		/// dla wskazanej bazy danych. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		/// <param name="a_strProcedureName">Nazwa procedury.</param>
		protected override DataTable GetDTProcedure(string a_strDataBaseName, string a_strProcedureName)
		{
			object[] aoParams = { a_strDataBaseName, null, a_strProcedureName };

			return LoadInfo(OleDbSchemaGuid.Procedures, aoParams);
		}

		/// <summary>
		/// Wypelnienie danymi tabeli DataTable o informacje o schematach bazy. 
		/// </summary>
		/// <param name="a_strDataBaseName">Nazwa bazy danych, z ktorej pobierane sa informacje.</param>
		protected override DataTable GetDTSchema(string a_strDataBaseName)
		{
			object[] aoParams = { a_strDataBaseName };
			return LoadInfo(OleDbSchemaGuid.Schemata, aoParams);
		}
		#endregion Deklaracje metod abstrakcyjnych do pobierania informacji o poszczegolnych obiektach

		#region metody redefiniowane
		/// <summary>
		/// Okreslenie typu procedury.
		/// </summary>
		/// <param name="a_ProcedureType">Wartosc typu zwracanego przez provider.</param>
		/// <returns>Typ procedury.</returns>
		protected override short GetProcedureType(object a_ProcedureType)
		{
			// Provider codes 2 and 3 are swapped, and every other value maps to 1. The cast to
			// short throws unless the provider returns a boxed short.
			switch((short)a_ProcedureType)
			{
				case 2 :
					return 3;
				case 3 :
					return 2;
				default :
					return 1;
			}
		}

		/// <summary>
		/// Tworzy słowniki typu m_dColumnTypes oraz m_dObjectsComments
		/// dla heterogenicznych tabel schematów A_dtTables, A_dtColumns.
		/// </summary>
		/// <param name="a_dtTables">Tabela zawierająca dane o bazach danych (schemata).</param>
		/// <param name="a_dtColumns">Tabela zawierająca informacje o kolumnach.</param>
		protected override void CreateExtraInfoDicts(DataTable a_dtTables, DataTable a_dtColumns)
		{
			// The dictionaries are built once and reused. If either one is empty, both are
			// rebuilt.
			if(m_dColumnTypes != null && m_dColumnTypes.Count != 0 && m_dObjectsComments != null && m_dObjectsComments.Count != 0)
				return;

			m_dColumnTypes = new Dictionary<string, string>();
			m_dObjectsComments = new Dictionary<string, string>();

			StringBuilder strb;
			string sqOpenQuery = @"select tabschema, tabname, colname, typename, remarks " + System.Environment.NewLine;
			sqOpenQuery += @"from syscat.columns ";

			ContinueOpenConnection();

			using(IDbCommand cmdColumns = CreateCommand(sqOpenQuery))
			{
				using(IDataReader drColumns = cmdColumns.ExecuteReader())
				{
					while(drColumns.Read())
					{
						// The key is schema.table.column with trimmed parts; the table lookups
						// below and the "COLUMN."/"TABLE." comment keys use the same dotted form.
						strb = new StringBuilder(drColumns[0].ToString().Trim());
						strb.Append(".");
						strb.Append(drColumns[1].ToString().Trim());
						strb.Append(".");
						strb.Append(drColumns[2].ToString().Trim());

						// Dictionary.Add throws if the catalog returns the same
						// schema.table.column twice.
						m_dColumnTypes.Add(strb.ToString(), drColumns["typename"].ToString());
						if(drColumns["remarks"] != DBNull.Value)
							m_dObjectsComments.Add("COLUMN." + (strb != null ? strb.ToString() : null), drColumns["remarks"].ToString());
					}
				}
			}

			// The connection is still open from the column query above, so it is not reopened
			// here.
			sqOpenQuery = @"select tabschema, tabname, remarks ";
			sqOpenQuery += @"from syscat.tables ";
			sqOpenQuery += @"where remarks is not null ";
			using(IDbCommand cmdColumns = CreateCommand(sqOpenQuery))
			{
				using(IDataReader drColumns = cmdColumns.ExecuteReader())
				{
					while(drColumns.Read())
					{
						string sKey = drColumns[0].ToString().Trim() + @"." + drColumns[1].ToString().Trim();

						m_dObjectsComments.Add("TABLE." + sKey, drColumns["remarks"].ToString());
					}
				}
			}
		}

		#endregion metody redefiniowane
	}
}
