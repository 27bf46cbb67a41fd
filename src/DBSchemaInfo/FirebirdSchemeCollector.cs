/*
 * Reads Firebird metadata into Scheme objects: tables with columns, indexes and foreign-key
 * relations, views with columns, and procedures. Each getter first checks m_availableData, filled
 * once in the constructor, and returns an empty collection when the collection it needs is absent.
 * Tables are built in a fixed order: LoadKeys reads all index and constraint rows into a per-table
 * TableData dictionary, table rows are filtered and filled, columns and then indexes are attached,
 * and only then are relations linked, since they need the referenced table's columns. Columns come
 * from a system-table query run once per table or view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace Vision.DataAccess.DBSchemaInfo
{
    public class FirebirdSchemeCollector : BaseSchemeCollector
    {
        /// <summary>
        /// Name-based key data for one table, built by LoadKeys and keyed by trimmed table name;
        /// relations here hold only table and column names until GetTableRelations turns them into
        /// object links.
        /// </summary>
        protected class TableData
        {
            public List<string> PrimaryKeys { get; private set; }
            /// <summary>
            /// Foreign-key column names, used only to set SchemeColumn.ForeignKey; a column in two
            /// foreign keys is listed twice.
            /// </summary>
            public List<string> ForeignKeys { get; private set; }
            /// <summary>
            /// Indexes from UNIQUE constraints and from plain indexes that back no constraint;
            /// primary and foreign key indexes are not listed here.
            /// </summary>
            public List<SchemeIndex> Indices { get; private set; }
            public List<SchemeRelation> Relations { get; private set; }
            public TableData()
            {
                PrimaryKeys = new List<string>();
                ForeignKeys = new List<string>();
                Indices = new List<SchemeIndex>();
                Relations = new List<SchemeRelation>();
            }
        }

        /// <summary>
        /// Lower-cased names of the metadata collections the connection reported; the getters
        /// compare against lower-case literals such as "tables", so the casing must stay.
        /// </summary>
        private readonly List<string> m_availableData;
        private readonly DbConnection m_dbConnection;
        /// <summary>
        /// Passed as the first restriction value in view and procedure lookups.
        /// </summary>
        private readonly string m_userId;
        
        public override string DataBaseName
        {
            get
            {
                // Takes the first ';'-separated entry whose text contains "database" in any case
                // and returns what follows its first '=', upper-cased: for
                // "DataSource=srv;Database=shop.fdb" the result is "SHOP.FDB". An entry with no
                // '=' is returned whole, and an empty string comes back when no entry matches.
                foreach (string l_statement in Connection.ConnectionString.Split(new[] { ';' }))
                {
                    if (l_statement.ToLower().IndexOf("database", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return (l_statement.Substring(l_statement.IndexOf('=') + 1)).ToUpper();
                    }
                }
                return string.Empty;
            }
        }

      /// <summary>
      /// One row per index segment: each index with its table, unique flag and column, plus,
      /// through left joins, the constraint that owns the index and, for a foreign key, the name of
      /// the constraint it references. An index that backs no constraint comes back with empty
      /// constraint columns, which LoadKeys treats as a plain index.
      /// </summary>
      private string LoadAllConstraints = 
      @"
select
    ix.rdb$index_name as index_name,
    ix.rdb$relation_name as table_name,
    ix.rdb$unique_flag as unique_flag,
    sg.rdb$field_name as field_name,
    rc.rdb$constraint_type as constraint_type,
	 rc.RDB$CONSTRAINT_NAME as constraint_name,
    ref.RDB$CONST_NAME_UQ as reference

from
    rdb$indices ix
    left join rdb$index_segments sg on ix.rdb$index_name = sg.rdb$index_name
    left join rdb$relation_constraints rc on rc.rdb$index_name = ix.rdb$index_name
    left join RDB$REF_CONSTRAINTS ref on ref.RDB$CONSTRAINT_NAME = rc.RDB$CONSTRAINT_NAME
";

        public FirebirdSchemeCollector(DbConnection a_conn, string a_userId = "user id")
            : base(a_conn, a_userId)
        {
            m_dbConnection = a_conn;
            m_userId = a_userId;
            // Runs before the GetSchema call below, which reads the collection list once; later
            // lookups reuse m_availableData instead of asking again.
            ContinueOpenConnection();
            m_availableData = m_dbConnection.GetSchema().Rows.OfType<DataRow>().Select(dr => ((string)dr["CollectionName"]).ToLower()).ToList();
        }

        public override string[] GetSchemaForDataBase()
        {
            return null;
        }

        protected override SchemeObjectCollection<SchemeTable> GetSchemeTable(string a_tableName, bool a_withRelation)
        {
            if (!m_availableData.Contains("tables"))
            {
                return new SchemeObjectCollection<SchemeTable>();
            }
            // A relation needs its PK table, so all tables are read and the one asked for is kept.
            var l_dtTables = m_dbConnection.GetSchema("Tables", new[] { DataBaseName });
            var l_soc = new SchemeObjectCollection<SchemeTable>();
            // The name match is exact and case-sensitive; with no match the collection is empty.
            // Keys, columns and indexes are still loaded for every table first.
            l_soc.AddRange(CreateTableSchemes(l_dtTables).Where(t => t.Name == a_tableName));
            return l_soc;
        }

        protected override SchemeObjectCollection<SchemeTable> GetSchemeTableCollection()
        {
            if (!m_availableData.Contains("tables"))
            {
                return new SchemeObjectCollection<SchemeTable>();
            }
            // The database name from the connection string is the single restriction value.
            var l_dtTables = m_dbConnection.GetSchema("Tables", new[] { DataBaseName });
            return CreateTableSchemes(l_dtTables);
        }

        protected override SchemeObjectCollection<SchemeView> GetSchemeViewCollection()
        {
            if (!m_availableData.Contains("views"))
            {
                return new SchemeObjectCollection<SchemeView>();
            }
            var l_dtViews = m_dbConnection.GetSchema("Views", new[] { DataBaseName });
            return CreateViewSchemes(l_dtViews);
        }

        protected override SchemeObjectCollection<SchemeView> GetSchemeView(string a_strViewName)
        {
            if (!m_availableData.Contains("views"))
            {
                return new SchemeObjectCollection<SchemeView>();
            }
            // Unlike the collection getter, this one restricts by user id and view name rather
            // than by database name; rows still pass through FillSchemeView.
            var l_dtViews = m_dbConnection.GetSchema("Views", GetViewRestriction(a_strViewName));
            return CreateViewSchemes(l_dtViews);
        }

        protected override SchemeObjectCollection<SchemeProcedure> GetSchemeProcedureCollection()
        {
            if (!m_availableData.Contains("procedures"))
            {
                return new SchemeObjectCollection<SchemeProcedure>();
            }
            var l_dtProcedures = m_dbConnection.GetSchema("Procedures", new[] { DataBaseName });
            return CreateProcedureSchemes(l_dtProcedures);
        }

        protected override SchemeObjectCollection<SchemeProcedure> GetSchemeProcedure(string a_strProcedureName)
        {
            if (!m_availableData.Contains("procedures"))
            {
                return new SchemeObjectCollection<SchemeProcedure>();
            }
            // Restricted by procedure name through GetProcedureRestriction; system procedures are
            // dropped in FillSchemeProcedure.
            var l_dtProcedures = m_dbConnection.GetSchema("Procedures", GetProcedureRestriction(a_strProcedureName));
            return CreateProcedureSchemes(l_dtProcedures);
        }

        private SchemeObjectCollection<SchemeTable> CreateTableSchemes(DataTable a_dtTables)
        {
            // Keys are loaded once for the whole database and shared by every table below.
            var l_keys = LoadKeys();
            var l_soc = new SchemeObjectCollection<SchemeTable>();
            foreach (DataRow l_dr in a_dtTables.Rows)
            {
                var l_schemeTable = new SchemeTable();
                if (FillSchemeTable(l_dr, l_schemeTable))
                {
                    l_soc.Add(l_schemeTable);
                }
            }

            // Columns are filled before indexes because GetTableIndexes resolves index column
            // names against a_schemeTable.Columns.
            foreach (var l_schemeTable in l_soc)
            {
                GetTableColumns(l_schemeTable, l_keys);
                GetTableIndexes(l_schemeTable, l_keys);
            }

            // A separate pass: a relation looks up columns of its referenced table, which exist
            // only after the previous loop has handled every table.
            foreach (var l_schemeTable in l_soc)
            {
                GetTableRelations(l_schemeTable, l_keys, l_soc);
            }
            return l_soc;
        }

        /// <summary>
        /// Turns the name-based relations in TableData into SchemeRelation objects that point at
        /// table and column objects; the same object is added to both the referencing and the
        /// referenced table, so each relation shows up on both sides. A table with no key data gets
        /// no relations.
        /// </summary>
        private void GetTableRelations(SchemeTable a_table, Dictionary<string, TableData> a_keys, SchemeObjectCollection<SchemeTable> a_allTables)
        {
            TableData l_tableData;
            if (!a_keys.TryGetValue(a_table.Name, out l_tableData))
            {
                return;
            }

            foreach (var l_relation in l_tableData.Relations)
            {
                // The referenced table is found because every table is read, also for a
                // single-table lookup (see GetSchemeTable).
                var l_pkTable = a_allTables.Find(t => t.Name == l_relation.PKTableName);
                // l_pkTable is dereferenced below, so the referenced table has to be among
                // a_allTables.
                var l_convertedRelation = new SchemeRelation
                {
                    FKTable = a_table,
                    FKColumns = new SchemeSimpleObjectCollection<SchemeColumn>(),
                    PKTable = l_pkTable,
                    PKColumns = new SchemeSimpleObjectCollection<SchemeColumn>(),
                    Name = l_relation.Name
                };

                // Column names match exactly; a name with no matching column adds null to the
                // list.
                foreach (var l_fkColumn in l_relation.FKColumnNames)
                {
                    l_convertedRelation.FKColumns.Add(a_table.Columns.Find(c => c.Name == l_fkColumn));
                }

                foreach (var l_pkColumn in l_relation.PKColumnNames)
                {
                    l_convertedRelation.PKColumns.Add(l_pkTable.Columns.Find(c => c.Name == l_pkColumn));
                }

                a_table.Relations.Add(l_convertedRelation);
                l_pkTable.Relations.Add(l_convertedRelation);
            }
        }

        /// <summary>
        /// Builds the per-table key dictionary in one pass over LoadAllConstraints rows, then
        /// resolves each foreign key's referenced table and columns. Three helper maps are keyed by
        /// constraint name: owning table, set of columns, and, for foreign keys, the referenced
        /// constraint's name. Example: FK_ORDER on ORDERS(CUST_ID) references PK_CUST on
        /// CUSTOMERS(ID); the second pass looks up PK_CUST and sets PKTableName to CUSTOMERS and
        /// PKColumnNames to [ID].
        /// </summary>
        private Dictionary<string, TableData> LoadKeys()
        {
            var l_result = new Dictionary<string, TableData>();
            var l_constraintParents = new Dictionary<string, string>();
            var l_constraintIndexColumns = new Dictionary<string, HashSet<string>>();
            var l_constraintReferences = new Dictionary<string, string>();
            using (var l_cmd = m_dbConnection.CreateCommand())
            {
                l_cmd.CommandText = LoadAllConstraints;
                using (var l_dr = l_cmd.ExecuteReader())
                {
                    while (l_dr.Read())
                    {
                        TableData l_keys;
                        // Every table seen in an index row gets an entry, even when none of its
                        // indexes yields keys; trimming keeps padding out of the dictionary keys.
                        var l_tableName = Convert.ToString(l_dr["table_name"]).Trim();
                        if (!l_result.TryGetValue(l_tableName, out l_keys))
                        {
                            l_keys = new TableData();
                            l_result.Add(l_tableName, l_keys);
                        }

                        // Rows of a plain index have no constraint name and skip the bookkeeping
                        // below.
                        var l_constraintName = l_dr["constraint_name"].ToString().Trim();
                        var l_fieldName = Convert.ToString(l_dr["field_name"]).Trim();
                        if (!string.IsNullOrEmpty(l_constraintName))
                        {
                            string l_prevTableName;
                            // All rows of one constraint must name the same table; a name seen on
                            // a second table stops the whole load with an exception.
                            if (l_constraintParents.TryGetValue(l_constraintName, out l_prevTableName))
                            {
                                if (l_prevTableName != l_tableName)
                                {
                                    throw new InvalidOperationException(
                                        string.Format(
                                            "Two diffrent tables on single constraint [name: {0}, tables: {1}, {2}]",
                                            l_constraintName, l_tableName, l_prevTableName));
                                }
                            }
                            else
                            {
                                l_constraintParents.Add(l_constraintName, l_tableName);
                            }

                            HashSet<string> l_columns;
                            if (!l_constraintIndexColumns.TryGetValue(l_constraintName, out l_columns))
                            {
                                l_columns = new HashSet<string>();
                                l_constraintIndexColumns.Add(l_constraintName, l_columns);
                            }

                            // A set, so a column repeated across rows is kept once; these sets
                            // later supply PKColumnNames for foreign keys that reference this
                            // constraint.
                            l_columns.Add(l_fieldName);
                        }

                        var l_constraintType = l_dr["constraint_type"].ToString().Trim();
                        // The trimmed constraint type decides where the column goes; the
                        // comparison is exact.
                        if (l_constraintType == "PRIMARY KEY")
                        {
                            l_keys.PrimaryKeys.Add(l_fieldName);
                        }
                        else if (l_constraintType == "FOREIGN KEY")
                        {
                            l_keys.ForeignKeys.Add(l_fieldName);
                            var l_refName = Convert.ToString(l_dr["reference"]).Trim();

                            // A multi-column foreign key gives one row per column, so rows with
                            // the same constraint name extend one relation.
                            var l_relation = l_keys.Relations.Find(r => r.Name == l_constraintName);
                            if (l_relation == null)
                            {
                                l_relation = new SchemeRelation
                                {
                                    FKTableName = l_tableName,
                                    FKColumnNames = new List<string>(),
                                    Name = l_constraintName
                                };
                                l_keys.Relations.Add(l_relation);
                            }
                            l_relation.FKColumnNames.Add(l_fieldName);

                            // Rows of one constraint repeat the same referenced name, so the map
                            // holds one entry per foreign key.
                            l_constraintReferences[l_constraintName] = l_refName;
                        }
                        else if (l_constraintType == "UNIQUE" || string.IsNullOrEmpty(l_constraintType))
                        {
                            var l_indexName = Convert.ToString(l_dr["index_name"]).Trim();
                            var l_index = l_keys.Indices.Find(i => i.Name == l_indexName);
                            if (l_index != null)
                            {
                                // For an index on A then B, the first row sets Comment to "fields:
                                // A" and this row makes it "fields: A, B".
                                l_index.Comment = l_index.Comment + ", " + l_fieldName;
                            }
                            else
                            {
                                // unique_flag is compared as text, so only a value that converts
                                // to "1" marks the index unique.
                                l_index = new SchemeIndex()
                                {
                                    Name = l_indexName,
                                    Type = -1,
                                    IsUnique = Convert.ToString(l_dr["unique_flag"]) == "1",
                                    Comment = "fields: " + l_fieldName
                                };
                                l_keys.Indices.Add(l_index);
                            }
                            l_index.ColumnNames.Add(l_fieldName);
                        }
                        else
                        {
                            // Any other non-empty type aborts the whole load with an exception.
                            throw new InvalidOperationException("unknown constraint type: " + l_constraintType);
                        }
                    }
                }
            }

            // Runs after all rows are read, because a referenced constraint may come after the
            // foreign key pointing to it. The indexers throw KeyNotFoundException when the
            // referenced constraint was not among the rows.
            foreach (var l_keys in l_result.Values)
            {
                foreach (var l_relation in l_keys.Relations)
                {
                    l_relation.PKTableName = l_constraintParents[l_constraintReferences[l_relation.Name]];
                    l_relation.PKColumnNames = l_constraintIndexColumns[l_constraintReferences[l_relation.Name]].ToList();
                }
            }
            return l_result;
        }

        /// <summary>
        /// Views are filled from schema rows, then each gets columns through the same query as
        /// tables, without key flags.
        /// </summary>
        private SchemeObjectCollection<SchemeView> CreateViewSchemes(DataTable a_dtViews)
        {
            var l_soc = new SchemeObjectCollection<SchemeView>();
            foreach (DataRow l_dr in a_dtViews.Rows)
            {
                var l_schemeView = new SchemeView();
                if (FillSchemeView(l_dr, l_schemeView))
                {
                    l_soc.Add(l_schemeView);
                }
            }
            foreach (var l_schemeView in l_soc)
            {
                GetViewColumns(l_schemeView);
            }
            return l_soc;
        }

        /// <summary>
        /// Procedures get only their header data; no parameters are read.
        /// </summary>
        private SchemeObjectCollection<SchemeProcedure> CreateProcedureSchemes(DataTable a_dtProcedures)
        {
            var l_soc = new SchemeObjectCollection<SchemeProcedure>();
            foreach (DataRow l_dr in a_dtProcedures.Rows)
            {
                var l_schemeProcedure = new SchemeProcedure();
                if (FillSchemeProcedure(l_dr, l_schemeProcedure))
                {
                    l_soc.Add(l_schemeProcedure);
                }
            }

            return l_soc;
        }

        protected string[] GetTableRestriction(string a_strTableName)
        {
            return new[] { m_userId, a_strTableName };
        }

        protected string[] GetViewRestriction(string a_strViewName)
        {
            // Firebird filters by name in the third place (catalog, schema, name).
            return new[] { m_userId, null, a_strViewName };
        }

        protected string[] GetProcedureRestriction(string a_strProcedureName)
        {
            // Same layout as GetViewRestriction, with the name in the third place.
            return new[] { m_userId, null, a_strProcedureName };
        }

        protected void GetViewColumns(SchemeView a_schemeView)
        {
            // Views have no keys, so no key dictionary is passed.
            GetTableColumns(a_schemeView, null);
        }

        /// <summary>
        /// Attaches the indexes LoadKeys found for this table, linking each to the table and to its
        /// column objects. Column names match case-insensitively here, unlike the exact match in
        /// GetTableRelations, and names with no column are skipped rather than added as null.
        /// </summary>
        protected void GetTableIndexes(SchemeTable a_schemeTable, Dictionary<string, TableData> a_allKeys)
        {
            TableData l_tableData;
            if (!a_allKeys.TryGetValue(a_schemeTable.Name, out l_tableData))
            {
                return;
            }

            foreach (var l_schemeIndex in l_tableData.Indices)
            {
                l_schemeIndex.Table = a_schemeTable;

                foreach (var l_columnName in l_schemeIndex.ColumnNames)
                {
                    var l_col = a_schemeTable.Columns.Find(c => string.Equals(c.Name, l_columnName, StringComparison.OrdinalIgnoreCase));
                    if (l_col != null)
                    {
                        l_schemeIndex.Columns.Add(l_col);
                    }
                }

                a_schemeTable.Indexes.Add(l_schemeIndex);
            }
        }

        /// <summary>
        /// Reads the columns of one table or view with a parameterized system-table query, ordered
        /// by field position, and appends them to a_schemeTable.Columns. With a_allKeys null, as
        /// for views, the primary and foreign key flags are left unset.
        /// </summary>
        protected void GetTableColumns(SchemeTable a_schemeTable, Dictionary<string, TableData> a_allKeys)
        {
            if (!m_availableData.Contains("columns"))
            {
                return;
            }

            using (var l_cmd = m_dbConnection.CreateCommand())
            {
                l_cmd.CommandText = @"
SELECT 
   R.RDB$FIELD_NAME, F.RDB$FIELD_LENGTH, F.RDB$FIELD_TYPE, F.RDB$FIELD_SUB_TYPE, R.RDB$NULL_FLAG, R.RDB$FIELD_POSITION, F.RDB$FIELD_PRECISION, 
   F.RDB$FIELD_SCALE, F.RDB$CHARACTER_LENGTH, R.RDB$DEFAULT_SOURCE AS DEFAULT_SOURCE1, F.RDB$DEFAULT_SOURCE AS DEFAULT_SOURCE2, R.RDB$DESCRIPTION
FROM RDB$RELATION_FIELDS R
JOIN RDB$FIELDS F 
   ON F.RDB$FIELD_NAME = R.RDB$FIELD_SOURCE
JOIN RDB$RELATIONS RL 
   ON RL.RDB$RELATION_NAME = R.RDB$RELATION_NAME
WHERE 
   COALESCE(R.RDB$SYSTEM_FLAG, 0) = 0
AND 
   COALESCE(RL.RDB$SYSTEM_FLAG, 0) = 0
AND 
   R.RDB$RELATION_NAME = @relationName
ORDER BY R.RDB$FIELD_POSITION";
                var l_relationName = l_cmd.CreateParameter();
                l_relationName.ParameterName = "@relationName";
                // A null name is sent as DBNull rather than left without a value.
                l_relationName.Value = (object)a_schemeTable.Name ?? DBNull.Value;
                l_cmd.Parameters.Add(l_relationName);

                using (var l_dr = l_cmd.ExecuteReader())
                {
                    while  (l_dr.Read())
                    {
                        // A column counts as nullable exactly when RDB$NULL_FLAG is DB null.
                        var l_schemeColumn = new SchemeColumn
                        {
                            Table = a_schemeTable,
                            Name = Convert.ToString(l_dr["RDB$FIELD_NAME"])?.Trim(),
                            DataTypeName = GetDataType(Convert.ToInt32(l_dr["RDB$FIELD_TYPE"]), l_dr["RDB$FIELD_SUB_TYPE"]),
                            Nullable = l_dr["RDB$NULL_FLAG"] == DBNull.Value,
                            ColumnPosition = Convert.ToInt32(l_dr["RDB$FIELD_POSITION"])
                        };
                        if (l_dr["RDB$FIELD_PRECISION"] != DBNull.Value)
                        {
                            l_schemeColumn.NumericPrecision = Convert.ToDecimal(l_dr["RDB$FIELD_PRECISION"]);
                        }

                        if (l_dr["RDB$FIELD_SCALE"] != DBNull.Value)
                        {
                            // The stored scale is negated: a stored -2 yields NumericScale 2.
                            l_schemeColumn.NumericScale = Convert.ToDecimal(l_dr["RDB$FIELD_SCALE"]) * -1;
                        }

                        // A character length is kept only when precision and scale are both zero,
                        // so numeric columns get no CharMaxLength.
                        if (l_schemeColumn.NumericPrecision == decimal.Zero
                            && l_schemeColumn.NumericScale == decimal.Zero
                            && l_dr["RDB$CHARACTER_LENGTH"] != DBNull.Value)
                        {
                            l_schemeColumn.CharMaxLength = Convert.ToDecimal(l_dr["RDB$CHARACTER_LENGTH"]);
                        }

                        l_schemeColumn.DataType = Convert.ToInt32(l_dr["RDB$FIELD_TYPE"]);

                        // DEFAULT_SOURCE1 is the column's own default from RDB$RELATION_FIELDS and
                        // DEFAULT_SOURCE2 that of its field source in RDB$FIELDS; the column's own
                        // default wins when both exist.
                        var l_defaultOne = l_dr["DEFAULT_SOURCE1"];
                        var l_defaultTwo = l_dr["DEFAULT_SOURCE2"];
                        if (l_defaultOne != DBNull.Value || l_defaultTwo != DBNull.Value)
                        {
                            l_schemeColumn.HasDefault = true;
                            var l_defaultValue = l_defaultOne != DBNull.Value
                                ? Convert.ToString(l_defaultOne)
                                : Convert.ToString(l_defaultTwo);
                            // Removes every "DEFAULT " substring, case-sensitively, so a source
                            // "DEFAULT 0" becomes "0".
                            l_schemeColumn.Default = l_defaultValue.Replace("DEFAULT ", string.Empty);
                        }

                        TableData l_keys;
                        // Key flags come from an exact match of the column name against the
                        // trimmed names LoadKeys collected.
                        if (a_allKeys != null && a_allKeys.TryGetValue(a_schemeTable.Name, out l_keys))
                        {
                            l_schemeColumn.PrimaryKey = l_keys.PrimaryKeys.Contains(l_schemeColumn.Name);
                            l_schemeColumn.ForeignKey = l_keys.ForeignKeys.Contains(l_schemeColumn.Name);
                        }

                        // A DB null description becomes an empty string.
                        l_schemeColumn.Comment = Convert.ToString(l_dr["RDB$DESCRIPTION"]);
                        
                        a_schemeTable.Columns.Add(l_schemeColumn);
                    }
                }
            }
        }

        protected bool FillSchemeTable(DataRow a_dr, SchemeTable a_schemeTable)
        {
            // Only tables are taken (not system tables or views); the caller adds only rows returning true.
            if (Convert.ToString(a_dr["TABLE_TYPE"]) != "TABLE")
            {
                return false;
            }
            a_schemeTable.Schema = "";
            a_schemeTable.Name = Convert.ToString(a_dr["TABLE_NAME"]);
            a_schemeTable.Comment = Convert.ToString(a_dr["DESCRIPTION"]);
            return true;
        }

        protected bool FillSchemeView(DataRow a_dr, SchemeView a_schemeView)
        {
            // System views are dropped; any nonzero IS_SYSTEM_VIEW counts as system.
            if (Convert.ToInt32(a_dr["IS_SYSTEM_VIEW"]) != 0)
            {
                return false;
            }
            a_schemeView.Schema = "";
            a_schemeView.Name = Convert.ToString(a_dr["VIEW_NAME"]);
            a_schemeView.Comment = Convert.ToString(a_dr["DESCRIPTION"]);
            return true;
        }

        protected bool FillSchemeProcedure(DataRow a_dr, SchemeProcedure a_schemeProcedure)
        {
            if (Convert.ToInt32(a_dr["IS_SYSTEM_PROCEDURE"]) != 0)
            {
                return false;
            }
            a_schemeProcedure.Name = Convert.ToString(a_dr["PROCEDURE_NAME"]);
            a_schemeProcedure.Schema = "";
            // A procedure with at least one output counts as returning; zero outputs gives
            // NORETURN.
            a_schemeProcedure.Type = Convert.ToInt32(a_dr["OUTPUTS"]) > 0 ? ProcedureType.RETRUN : ProcedureType.NORETURN;
            a_schemeProcedure.Comment = Convert.ToString(a_dr["DESCRIPTION"]);
            return true;
        }

        /// <summary>
        /// Maps 2 to NORETURN and 3 to RETRUN; any other value, or one that cannot convert to a
        /// short, gives UNKNOWN, since the catch swallows the conversion error.
        /// </summary>
        protected ProcedureType GetProcedureType(object a_oProcedureType)
        {
            try
            {
                switch (Convert.ToInt16(a_oProcedureType))
                {
                    case 2: return ProcedureType.NORETURN;
                    case 3: return ProcedureType.RETRUN;
                    default: return ProcedureType.UNKNOWN;
                }
            }
            catch { }
            return ProcedureType.UNKNOWN;
        }
        
        /// <summary>
        /// Maps a field type code and subtype to a lower-case type name. The three integer codes
        /// also read the subtype: 0 keeps the integer name, 1 gives numeric, 2 gives decimal, and
        /// anything else, including a DB null subtype turned into -1, throws
        /// NotImplementedException. The other listed codes ignore the subtype.
        /// </summary>
        private static string GetDataType(int type, object subTypeObject)
        {
            int subType = -1;
            if (subTypeObject != null && subTypeObject != DBNull.Value) 
            { 
                subType = Convert.ToInt32(subTypeObject); 
            }

           switch (type)
           {
               case 7: // SMALLINT 
               {
                   switch (subType)
                   {
                        case 0 : return "smallint"; 
                        case 1 : return "numeric";
                        case 2 : return "decimal";
                        default: throw new NotImplementedException("unknown subtype for type " + type + ": " + subType);
                   }
               }
               case 8: // INTEGER 
               {
                   switch (subType)
                   {
                       case 0 : return "integer"; 
                       case 1 : return "numeric"; 
                       case 2 : return "decimal"; 
                       default: throw new NotImplementedException("unknown subtype for type " + type + ": " + subType);
                   }
               }

               case 9: // QUAD 
                   return "quad";
               case 10: // FLOAT 
                   return "float";
               case 12: // DATE 
                   return "date";
               case 13: // TIME 
                   return "time";
               case 14: // CHAR 
                   return "char";
               case 16: // BIGINT 
               {
                    switch (subType)
                   {
                       case 0 : return "bigint"; 
                       case 1 : return "numeric"; 
                       case 2 : return "decimal"; 
                       default: throw new NotImplementedException("unknown subtype for type " + type + ": " + subType);
                   }
               }

               case 27: // DOUBLE 
                   return "double";
               case 35: // TIMESTAMP 
                   return "timestamp";
               case 37: // VARCHAR 
                   return "varchar";
               case 45: // BLOB_ID 
                   return "blob_id";
               case 261: // BLOB 
                   
                   return "blob";
           }

           // Any type code not listed is reported as unknown.
           return "unknown";
        }
    }
}
