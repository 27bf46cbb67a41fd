using System;
using System.Text;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using su;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Klasa dostarcza informacji o budowie bazy danych używając technologii OleDB
    /// </summary>
    internal class SqlServerOleDbSchemeCollector : OleDBSchemeCollector
    {
        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_oleDBConnection">Połączenie OleDB</param>
        public SqlServerOleDbSchemeCollector(OleDbConnection a_oleDBConnection)
            : base(a_oleDBConnection, "user id")
        {
        }

        /// <summary>
        /// Wydobywa kod procedury
        /// </summary>
        /// <param name="a_spProcedure">Klasa informacji o procedurze</param>
        protected override void FillProcedureCode(SchemeProcedure a_spProcedure)
        {
            // The name is qualified with its schema so that sp_helptext resolves objects outside
            // the default schema.
            string name = FormatObject(a_spProcedure.Schema) + "." + FormatObject(a_spProcedure.Name);
            List<string> lines = new List<string>();
            ContinueOpenConnection();
            using (IDbCommand cmd = CreateCommand("sp_helptext"))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                OleDbParameter prmTblName = new OleDbParameter();
                prmTblName.ParameterName = "@objname";
                prmTblName.Value = name;
                prmTblName.OleDbType = OleDbType.VarChar;
                prmTblName.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(prmTblName);
                using (IDataReader textDR = cmd.ExecuteReader())
                {
                    while (textDR.Read())
                    {
                        // sp_helptext returns the source split across rows, and the row order is
                        // kept so the lines join back into the original text.
                        lines.Add((string)textDR["text"]);
                    }
                }
            }
            a_spProcedure.CodeLines = lines.ToArray();
        }

        /// <summary>
        /// Wydobywa skrypt tworzący widok
        /// </summary>
        /// <param name="a_svView">Widok</param>
        protected override void FillViewCode(SchemeView a_svView)
        {
            string name = FormatObject(a_svView.Schema) + "." + FormatObject(a_svView.Name);

            using (IDbCommand cmd = CreateCommand("sp_helptext"))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                OleDbParameter prmTblName = new OleDbParameter();
                prmTblName.ParameterName = "@objname";
                prmTblName.Value = name;
                prmTblName.OleDbType = OleDbType.VarChar;
                prmTblName.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(prmTblName);

                // Here the connection is opened after the command is built, whereas the procedure
                // path opens it first.
                ContinueOpenConnection();
                List<string> lines = new List<string>();
                using (IDataReader viewDR = cmd.ExecuteReader())
                {
                    while (viewDR.Read())
                    {
                        lines.Add((string)viewDR["text"]);
                    }
                }
                a_svView.CodeLines = lines.ToArray();
            }
        }

        /// <summary>
        /// Wydobywa tabele z bazy danych
        /// </summary>
        /// <param name="a_strDataBaseName">Baza danych</param>
        /// <returns>Tabela</returns>
        protected override DataTable GetDTTables(string a_strDataBaseName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null, null, "TABLE" };
            return LoadInfo(OleDbSchemaGuid.Tables, restrictions);
        }


        /// <summary>
        /// Dodaje procedurę do listy ignorując procedury 
        /// udostępnione przez MSSQLSERVER
        /// </summary>
        /// <param name="a_strProcedureName">Ciąg procedura;0(1)</param>
        /// <returns>czy procedura ma zostać dodana</returns>
        protected override bool AddProcedureToScheme(string a_strProcedureName)
        {
            // The text after the first ';' must be exactly "1". A name with no ';' makes index 1
            // throw.
            return a_strProcedureName.Split(new char[] { ';' }, 2)[1] == "1";
        }

        /// <summary>
        /// Zwraca informacje o konkretnej tabeli
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy</param>
        /// <param name="a_strTableName">Nazwa tabeli</param>
        /// <returns>Tabela</returns>
        protected override DataTable GetDTTable(string a_strDataBaseName, string a_strTableName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null, a_strTableName, "TABLE" };
            return LoadInfo(OleDbSchemaGuid.Tables, restrictions);
        }

        /// <summary>
        /// Zwraca informacje o widokach znajdujących się w bazie danych
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        /// <returns>zwraca tabele z opisami widoków</returns>
        protected override DataTable GetDTViews(string a_strDataBaseName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null, null, "VIEW" };
            return LoadInfo(OleDbSchemaGuid.Tables, restrictions);
        }

        /// <summary>
        /// Zwraca informacje o danym widoku
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        /// <param name="a_strViewName">Nazwa widoku</param>
        /// <returns>zwraca definicję widoku</returns>
        protected override DataTable GetDTView(string a_strDataBaseName, string a_strViewName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null, a_strViewName, "VIEW" };
            return LoadInfo(OleDbSchemaGuid.Tables, restrictions);
        }

        /// <summary>
        /// Zwraca informacje o wszystkich kolumnach znajdujących się w tabelach
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        /// <returns>Tabelę z definicjami kolumn</returns>
        protected override DataTable GetDTColumns(string a_strDataBaseName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null };
            return LoadInfo(OleDbSchemaGuid.Columns, restrictions);
        }

        /// <summary>
        /// Zwraca informacje dotyczące relacji znajdujących się w bazie danych
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        /// <returns>Tabela z informacjami o relacjach</returns>
        protected override DataTable GetDTRelations(string a_strDataBaseName)
        {
            // The catalog restricts both the primary-key side and the foreign-key side, so only
            // relations within this database are returned.
            object[] restrictions = new object[] { a_strDataBaseName, null, null, a_strDataBaseName, null, null };
            return LoadInfo(OleDbSchemaGuid.Foreign_Keys, restrictions);
        }

        /// <summary>
        /// Zwraca informacje o warunkach check definowanych w bazie danych
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        /// <param name="a_strTableName">Nazwa tabeli</param>
        protected override DataTable GetDTCKConstraints(string a_strDataBaseName, string a_strTableName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null, a_strTableName };
            return LoadInfo(OleDbSchemaGuid.Check_Constraints_By_Table, restrictions);
        }

        /// <summary>
        /// Zwraca informacje o warunkach primary key definowanych w bazie danych
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        /// <param name="a_strTableName">Nazwa tabeli</param>
        protected override DataTable GetDTPKConstraints(string a_strDataBaseName, string a_strTableName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null, a_strTableName };
            return LoadInfo(OleDbSchemaGuid.Primary_Keys, restrictions);
        }

        /// <summary>
        /// Zwraca informacje o indeksach
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        protected override DataTable GetDTIndexes(string a_strDataBaseName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null };
            return LoadInfo(OleDbSchemaGuid.Indexes, restrictions);
        }

        /// <summary>
        /// Zwraca informacje o procedurach
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        protected override DataTable GetDTProcedures(string a_strDataBaseName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null };
            return LoadInfo(OleDbSchemaGuid.Procedures, restrictions);
        }

        /// <summary>
        /// Zwraca informacje o danej procedurze
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        /// <param name="a_strProcedureName">Nazwa procedury</param>
        protected override DataTable GetDTProcedure(string a_strDataBaseName, string a_strProcedureName)
        {
            object[] restrictions = new object[] { a_strDataBaseName, null, a_strProcedureName };
            return LoadInfo(OleDbSchemaGuid.Procedures, restrictions);
        }

        /// <summary>
        /// Pobiera informacje o schemacie bazy danych
        /// </summary>
        /// <param name="a_strDataBaseName">Nazwa bazy danych</param>
        protected override DataTable GetDTSchema(string a_strDataBaseName)
        {
            object[] restrictions = new object[] { a_strDataBaseName };
            return LoadInfo(OleDbSchemaGuid.Schemata, restrictions);
        }



        /// <summary>
        /// Metoda służy do pobierania dodatkowych informacji dotyczących definicji schematu bazy danych
        /// </summary>
        /// <param name="a_dtTables">Informacje o budowie tabel, widoków</param>
        /// <param name="a_dtColumns">Informacje o budowie poszczególnych kolumn w tabalach, widokach</param>
        protected override void CreateExtraInfoDicts(DataTable a_dtTables, DataTable a_dtColumns)
        {
            // Type and comment lookups are loaded once. They are reloaded only while either one is
            // still empty, and the identity list is rebuilt each time.
            if (!isempty.IsEmpty((System.Collections.ICollection)m_dColumnTypes) && !isempty.IsEmpty((System.Collections.ICollection)m_dObjectsComments))
                return;
            ContinueOpenConnection();
            FillColumnTypes();
            FillObjectComments();
            FillIdentityColumns();
        }

        void FillIdentityColumns()
        {
            m_identityColumns = new List<string>();
            using (IDbCommand cmd = CreateCommand("select SCHEMA_NAME(schema_id) + '.' + OBJECT_NAME(ic.object_id) + '.' + ic.name from sys.identity_columns ic WITH(NOLOCK) join sys.tables WITH(NOLOCK) on sys.tables.object_id = ic.object_id")) {
                // The command timeout is raised to at least 120 seconds, leaving any larger
                // default as it is.
                cmd.CommandTimeout = Math.Max(cmd.CommandTimeout, 120);
                using (IDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        if (dr[0] is string)
                            m_identityColumns.Add(dr.GetString(0).ToLower());
                    }
                }
            }
        }

        void FillObjectComments()
        {
            m_dObjectsComments = new Dictionary<string, string>();
            StringBuilder sb = new StringBuilder();
            // Below major version 9 the sys.* catalog views are absent, so the sysobjects and
            // sysproperties tables are read instead.
            if (Convert.ToInt32(OleConnection.ServerVersion.Split('.')[0]) < 9) {
                sb.Append("SELECT 'COLUMN.' + user_name(sysobjects.uid) + '.' + sysobjects.name + '.' + syscolumns.name, sysproperties.value as comments ");
                sb.Append("FROM sysobjects (nolock) INNER JOIN sysproperties (nolock) ON sysobjects.id = sysproperties.id ");
                sb.Append("JOIN syscolumns (nolock) ON sysproperties.smallid = syscolumns.colid AND sysproperties.id = syscolumns.id ");
                sb.Append("union all ");
                sb.Append("SELECT 'TABLE.' + user_name(sysobjects.uid) + '.' + sysobjects.name, sysproperties.value as comments ");
                sb.Append("FROM sysobjects (nolock), sysproperties (nolock) ");
                sb.Append("where sysobjects.id = sysproperties.id and sysproperties.smallid = 0 and xtype = 'U'");
            } else {
                sb.Append(@"SELECT 'COLUMN.' + schema_NAME(t.schema_id) + '.' + OBJECT_NAME(c.object_id) + '.' + c.name, ex.value as comments ");
                sb.Append(@"FROM sys.columns c (nolock) ");
                sb.Append(@"JOIN sys.extended_properties ex (nolock) on ex.major_id = c.object_id and ex.minor_id = c.column_id and ex.name = 'MS_Description' ");
                sb.Append(@"JOIN sys.tables t (nolock) on c.object_id = t.object_id ");
                sb.Append(@"WHERE OBJECTPROPERTY(c.object_id, 'IsMsShipped')=0 ");
                sb.Append(@"union all ");
                sb.Append(@"SELECT 'TABLE.' + schema_NAME(t.schema_id) + '.' + t.name, ex.value as comments ");
                sb.Append(@"FROM sys.tables t (nolock) ");
                sb.Append(@"join sys.extended_properties ex (nolock) ");
                sb.Append(@"ON ex.major_id = t.object_id and ");
                sb.Append(@"ex.minor_id = 0 and ");
                sb.Append(@"ex.name = 'MS_Description' ");
                sb.Append(@"WHERE OBJECTPROPERTY(t.object_id, 'IsMsShipped')=0 ");
            }
            using (IDbCommand cmd = CreateCommand(sb.ToString())) {
                cmd.CommandTimeout = 120;
                try {
                    using (IDataReader dr = cmd.ExecuteReader()) {
                        int dsIdx = dr.GetOrdinal("comments");
                        while (dr.Read())
                            m_dObjectsComments[(string)dr[0]] = dr[dsIdx].ToString();
                    }
                }
                catch (Exception) {}
            }
        }

        /// <summary>
        /// Sczytywanie informacji o typie kolumn używne dla późniejszego pobrania 
        /// właściwości kolumn takich jak autoincerement
        /// </summary>
        private void FillColumnTypes()
        {
            m_dColumnTypes = new Dictionary<string, string>();
            try {
                using (IDbCommand cmd = CreateCommand("select table_schema + '.' + table_name + '.' + column_name, data_type from INFORMATION_SCHEMA.COLUMNS")) {
                    using (IDataReader dr = cmd.ExecuteReader()) {
                        int tnIdx = dr.GetOrdinal("data_type");
                        while (dr.Read())
                            m_dColumnTypes.Add((string)dr[0], (string)dr[tnIdx]);
                    }
                }
            }
            catch (Exception e) {
                Console.WriteLine(e);
            }
        }
    }
}
