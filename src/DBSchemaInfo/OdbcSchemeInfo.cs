/*
 * Reads table, view and procedure metadata over an ODBC connection and turns the rows that ADO.NET
 * GetSchema returns into SchemeTable, SchemeView and SchemeProcedure objects. The public
 * constructor opens the connection, checks the ODBC driver file name and installs a SQL Server
 * collector or an Oracle collector as m_iSchemeCollector. The shared abstract collector first
 * records which metadata collections the driver offers and returns empty results for missing ones.
 * It then drives the loading: it builds objects from the rows, lets the subclass drop system
 * objects, and afterwards fills columns and indexes. The subclasses differ in their restriction
 * arrays, in the result column names they read, and in how they map procedure type codes.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data;
using Vision.Core;
using Vision.DataAccess.Properties;
using System.Data.Common;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Obiekt pobierajacy schemat bazy danych dla sterownik Odbc
    /// </summary>
    public class OdbcSchemeInfo : BaseSchemeInfo
    {

        public OdbcSchemeInfo(ClientParams a_cp)
        {
            // The connection is opened through DBObjects with this object passed along. It must be
            // an OdbcConnection, or the cast throws InvalidCastException.
            OdbcConnection conn = (OdbcConnection)DBObjects.ContinueOpenConnection(a_cp, this);
            // Driver is the driver's file name. Lower-casing makes the comparisons below
            // case-insensitive, so SQLSRV32.DLL matches sqlsrv32.dll.
            string strDriverName = conn.Driver.ToLower();

            // Both listed SQL Server driver files share one collector type.
            if (strDriverName == "sqlncli.dll" || strDriverName == "sqlsrv32.dll")
            {
                m_iSchemeCollector = new SqlServerOdbcSchemeCollector(conn);
            }
            else if (strDriverName == "msorcl32.dll")
            {
                m_iSchemeCollector = new OracleOdbcSchemeCollector(conn);
            }
            else
            {
                // Any driver not listed above is rejected, with the driver name as reported placed
                // into the resource message.
                throw new Exception(string.Format(Resources.Pobieranie_schemy_dla_sterowni, conn.Driver));
            }
        }


        /// <summary>
        /// Uogolniona klasa do pobierania schematu za pomoca sterownikow Odbc
        /// </summary>
        private abstract class OdbcSchemeCollector : BaseSchemeCollector
        {
            /// <summary>
            /// The connection that every GetSchema call in the collectors runs on.
            /// </summary>
            protected readonly DbConnection m_DbConnection;
            /// <summary>
            /// Lower-cased names of the metadata collections the driver reports. Each Get method
            /// checks it with a case-sensitive Contains against lower-case literals such as tables
            /// or columns before calling GetSchema.
            /// </summary>
            protected readonly System.Collections.Generic.List<string> m_lstAvailableData;

            protected abstract void GetViewColumns(SchemeView a_schemeView);
            protected abstract void GetTablePrimaryKeys(SchemeTable a_Table);
            protected abstract void GetTableIndexes(SchemeTable a_Table);
            protected abstract void GetTableColumns(SchemeTable a_schemeTable);

            /// <summary>
            /// Fill methods copy one schema row into the new object and return false to leave that
            /// row out, which is how the subclasses drop system objects.
            /// </summary>
            protected abstract bool FillSchemeTable(DataRow a_dr, SchemeTable a_schemeTable);
            protected abstract bool FillSchemeView(DataRow a_dr, SchemeView a_schemeView);
            protected abstract bool FillSchemeProcedure(DataRow a_dr, SchemeProcedure a_schemeProcedure);

            /// <summary>
            /// The arrays are passed to GetSchema as restrictions. A null entry puts no restriction
            /// on that position, so a null name matches every object.
            /// </summary>
            protected abstract string[] GetViewRestriction(string a_strViewName);
            protected abstract string[] GetTableRestriction(string a_strTableName);
            protected abstract string[] GetProcedureRestriction(string a_strProcedureName);

            protected OdbcSchemeCollector(DbConnection a_conn): base(a_conn, "user id")
            {
                m_DbConnection = a_conn;

                m_lstAvailableData = new System.Collections.Generic.List<string>();
                // The connection must be open before GetSchema() can read the list of collections.
                ContinueOpenConnection();

                // GetSchema() with no arguments returns the MetaDataCollections table, one row per
                // collection, and its CollectionName column is read here. The names are
                // lower-cased once, so later checks need no case handling.
                foreach (System.Data.DataRow drMetaDataRow in m_DbConnection.GetSchema().Rows)
                {
                    m_lstAvailableData.Add(((string)drMetaDataRow["CollectionName"]).ToLower());
                }
            }

            /// <summary>
            /// No schema list is produced through ODBC; callers get null, not an empty array.
            /// </summary>
            public override string[] GetSchemaForDataBase()
            {
                return null;
            }

            protected override SchemeObjectCollection<SchemeTable> GetSchemeTable(string a_tableName, bool a_bWithRelation)
            {
                // Without a Tables collection an empty result is returned, so GetSchema is never
                // asked for a collection the driver lacks.
                if (!m_lstAvailableData.Contains("tables"))
                {
                    return new SchemeObjectCollection<SchemeTable>();
                }
                // The name goes into the subclass restriction array, and the matching rows go
                // through CreateTableSchemes, which also loads columns and indexes for each table.
                DataTable dtTables = m_DbConnection.GetSchema("Tables", GetTableRestriction(a_tableName));
                return CreateTableSchemes(dtTables);
            }

            protected override SchemeObjectCollection<SchemeTable> GetSchemeTableCollection()
            {
                if (!m_lstAvailableData.Contains("tables"))
                {
                    return new SchemeObjectCollection<SchemeTable>();
                }
                // No restrictions: every table the driver reports, before the subclass filtering.
                return CreateTableSchemes(m_DbConnection.GetSchema("Tables"));
            }

            protected override SchemeObjectCollection<SchemeView> GetSchemeViewCollection()
            {
                if (!m_lstAvailableData.Contains("views"))
                {
                    return new SchemeObjectCollection<SchemeView>();
                }
                return CreateViewSchemes(m_DbConnection.GetSchema("Views"));
            }

            protected override SchemeObjectCollection<SchemeView> GetSchemeView(string a_strViewName)
            {
                if (!m_lstAvailableData.Contains("views"))
                {
                    return new SchemeObjectCollection<SchemeView>();
                }
                DataTable dtViews = m_DbConnection.GetSchema("Views", GetViewRestriction(a_strViewName));
                return CreateViewSchemes(dtViews);
            }

            protected override SchemeObjectCollection<SchemeProcedure> GetSchemeProcedureCollection()
            {
                if (!m_lstAvailableData.Contains("procedures"))
                {
                    return new SchemeObjectCollection<SchemeProcedure>();
                }
                return CreateProcedureSchemes(m_DbConnection.GetSchema("Procedures"));
            }

            protected override SchemeObjectCollection<SchemeProcedure> GetSchemeProcedure(string a_strProcedureName)
            {
                if (!m_lstAvailableData.Contains("procedures"))
                {
                    return new SchemeObjectCollection<SchemeProcedure>();
                }
                // Procedure rows only fill the objects; unlike tables and views, nothing further
                // is loaded for them.
                DataTable dtViews = m_DbConnection.GetSchema("Procedures", GetProcedureRestriction(a_strProcedureName));
                return CreateProcedureSchemes(dtViews);
            }




            /// <summary>
            /// Maps the driver's PROCEDURE_TYPE code: 2 gives RETRUN, 3 gives NORETURN and any
            /// other number gives UNKNOWN. A DBNull or non-numeric value makes Convert.ToInt16
            /// throw, and the catch turns that into UNKNOWN as well. The method is virtual so the
            /// Oracle collector can map the codes its own way.
            /// </summary>
            protected virtual ProcedureType GetProcedureType(object a_oProcedureType)
            {
                try
                {
                    switch (Convert.ToInt16(a_oProcedureType))
                    {
                        case 2:
                            return ProcedureType.RETRUN;
                        case 3:
                            return ProcedureType.NORETURN;
                        default:
                            return ProcedureType.UNKNOWN;
                    }
                }
                catch { }
                return ProcedureType.UNKNOWN;
            }

            private SchemeObjectCollection<SchemeTable> CreateTableSchemes(DataTable a_dtTables)
            {
                SchemeObjectCollection<SchemeTable> lstSchemeCollection = new SchemeObjectCollection<SchemeTable>();

                // First pass: build one object per row and keep it only when the subclass Fill
                // method accepts it.
                foreach (DataRow drTable in a_dtTables.Rows)
                {
                    SchemeTable schemeTable = new SchemeTable();
                    if (FillSchemeTable(drTable, schemeTable))
                    {
                        lstSchemeCollection.Add(schemeTable);
                    }
                }

                // Second pass, run after filtering, so no metadata queries are made for skipped
                // rows. Columns must come before indexes, because the index loaders find each
                // index column by name in the table's Columns.
                foreach (SchemeTable a_Table in lstSchemeCollection)
                {
                    GetTableColumns(a_Table);
                    GetTableIndexes(a_Table);
                    GetTablePrimaryKeys(a_Table);                    
                }

                return lstSchemeCollection;
            }

            private SchemeObjectCollection<SchemeView> CreateViewSchemes(DataTable a_dtViews)
            {
                SchemeObjectCollection<SchemeView> lstSchemeCollection = new SchemeObjectCollection<SchemeView>();

                foreach (DataRow drView in a_dtViews.Rows)
                {
                    SchemeView schemeView = new SchemeView();

                    if (FillSchemeView(drView, schemeView))
                    {
                        lstSchemeCollection.Add(schemeView);
                    }
                }

                foreach (SchemeView a_Table in lstSchemeCollection)
                {
                    // Views get columns only; no indexes or keys are loaded for them.
                    GetViewColumns(a_Table);
                }

                return lstSchemeCollection;
            }

            private SchemeObjectCollection<SchemeProcedure> CreateProcedureSchemes(DataTable a_dtProcedures)
            {
                SchemeObjectCollection<SchemeProcedure> lstSchemeCollection = new SchemeObjectCollection<SchemeProcedure>();

                foreach (DataRow drView in a_dtProcedures.Rows)
                {
                    SchemeProcedure schemeProcedure = new SchemeProcedure();
                    if (FillSchemeProcedure(drView, schemeProcedure))
                        lstSchemeCollection.Add(schemeProcedure);
                }
                return lstSchemeCollection;
            }
        }

        /// <summary>
        /// Wyciaga informacje dla baz na serwerach SqlServer
        /// </summary>
        private class SqlServerOdbcSchemeCollector : OdbcSchemeCollector
        {
            public SqlServerOdbcSchemeCollector(DbConnection a_conn):base(a_conn)
            {

            }

            /// <summary>
            /// Position three of the Tables restrictions is the table name. Catalog and schema stay
            /// open, so same-named tables in several schemas all match.
            /// </summary>
            protected override string[] GetTableRestriction(string a_strTableName)
            {
                return new string[] { null, null, a_strTableName };
            }

            protected override string[] GetViewRestriction(string a_strViewName)
            {
                return new string[] { null, null, a_strViewName };
            }

            protected override string[] GetProcedureRestriction(string a_strProcedureName)
            {
                return new string[] { null, null, a_strProcedureName };
            }

            /// <summary>
            /// The table routine loads the view's columns, taking the SchemeView as a SchemeTable.
            /// </summary>
            protected override void GetViewColumns(SchemeView a_schemeView)
            {
                GetTableColumns(a_schemeView);
            }

            protected override void GetTablePrimaryKeys(SchemeTable a_Table)
            {
                //z sql servera nie pobiera  pklist
            }

            protected override bool FillSchemeTable(DataRow a_dr, SchemeTable a_schemeTable)
            {
                // Rows of the sys schema are skipped; the comparison ignores case.
                if (((string)a_dr["TABLE_SCHEM"]).ToLower() == "sys")
                {
                    return false;
                }

                // Only tables receive the catalog as DataBaseName; views and procedures are filled
                // without it.
                a_schemeTable.DataBaseName = (string)a_dr["TABLE_CAT"];
                a_schemeTable.Name = (string)a_dr["TABLE_NAME"];
                a_schemeTable.Schema = (string)a_dr["TABLE_SCHEM"];
                // Convert.ToString turns a DBNull remark into an empty string, so Comment is not
                // null on this path.
                a_schemeTable.Comment = Convert.ToString(a_dr["REMARKS"]);

                return true;
            }

            protected override bool FillSchemeView(DataRow a_dr, SchemeView a_schemeView)
            {
                if (((string)a_dr["TABLE_SCHEM"]).ToLower() == "sys")
                {
                    return false;
                }

                a_schemeView.Name = (string)a_dr["TABLE_NAME"];
                a_schemeView.Schema = (string)a_dr["TABLE_SCHEM"];
                a_schemeView.Comment = Convert.ToString(a_dr["REMARKS"]);

                return true;
            }

            protected override bool FillSchemeProcedure(DataRow a_dr, SchemeProcedure a_schemeProcedure)
            {
                if (((string)a_dr["PROCEDURE_SCHEM"]).ToLower() == "sys")
                {
                    return false;
                }


                // The name is split at the first semicolon only and the part before it is kept.
                // MyProc;1 becomes MyProc, and a name with no semicolon stays whole.
                string[] strings = ((string)a_dr["PROCEDURE_NAME"]).Split(new char[] { ';' }, 2);
                a_schemeProcedure.Name = strings[0];
                a_schemeProcedure.Schema = (string)a_dr["PROCEDURE_SCHEM"];
                a_schemeProcedure.Type = GetProcedureType(a_dr["PROCEDURE_TYPE"]);
                a_schemeProcedure.Comment = Convert.ToString(a_dr["REMARKS"]);

                return true;
            }

            protected override void GetTableIndexes(SchemeTable a_schemeTable)
            {
                if (!m_lstAvailableData.Contains("indexes"))
                {
                    return;
                }

                // The restrictions select any catalog, this table's schema and name, and any
                // index. The driver returns one row per index column, so rows sharing an
                // INDEX_NAME are merged. An index on A and B arrives as two rows: the first
                // creates the SchemeIndex with its uniqueness and type, and the second only
                // appends column B.
                DataTable dtIndexes = m_DbConnection.GetSchema("Indexes", new string[] { null, a_schemeTable.Schema, a_schemeTable.Name, null });
                foreach (DataRow drIndex in dtIndexes.Rows)
                {
                    SchemeIndex pindx;
                    string strIndexName = (string)drIndex["INDEX_NAME"];

                    if (a_schemeTable.Indexes[strIndexName] != null)
                    {
                        pindx = a_schemeTable.Indexes[strIndexName];
                    }
                    else
                    {
                        pindx = new SchemeIndex();
                        pindx.Name = strIndexName;
                        // NON_UNIQUE is inverted: a true or nonzero value means duplicates are
                        // allowed, so IsUnique becomes false.
                        pindx.IsUnique = !Convert.ToBoolean(drIndex["NON_UNIQUE"]);
                        // A missing TYPE is stored as -1.
                        pindx.Type = drIndex["TYPE"] is DBNull ? -1 : Convert.ToInt32(drIndex["TYPE"]);
                        a_schemeTable.Indexes.Add(pindx);
                    }
                    // The column is looked up by name in the Columns already loaded, which is why
                    // CreateTableSchemes loads columns first.
                    pindx.Columns.Add(a_schemeTable.Columns[Convert.ToString(drIndex["COLUMN_NAME"])]);
                }
            }

            protected override void GetTableColumns(SchemeTable a_schemeTable)
            {
                if (!m_lstAvailableData.Contains("columns"))
                {
                    return;
                }

                // The restrictions select any catalog, the table's schema and name, and any
                // column.
                DataTable dtColumns = m_DbConnection.GetSchema("Columns", new string[] { null, a_schemeTable.Schema, a_schemeTable.Name, null });
                foreach (DataRow drColumn in dtColumns.Rows)
                {
                    SchemeColumn pcol = new SchemeColumn();

                    pcol.Name = (string)drColumn["COLUMN_NAME"];
                    // DATA_TYPE is the numeric type code, kept as a decimal; TYPE_NAME holds the
                    // readable name.
                    pcol.DataType = Convert.ToDecimal(drColumn["DATA_TYPE"]);
                    pcol.DataTypeName = Convert.ToString(drColumn["TYPE_NAME"]);
                    // NUM_PREC_RADIX is only set for numeric columns; for those COLUMN_SIZE holds
                    // the precision, which is stored as the numeric precision when not DBNull.
                    if (!(drColumn["NUM_PREC_RADIX"] is DBNull) && !(drColumn["COLUMN_SIZE"] is DBNull))
                    {
                        pcol.NumericPrecision = Convert.ToDecimal(drColumn["COLUMN_SIZE"]);
                    }
                    if (!(drColumn["COLUMN_SIZE"] is DBNull))
                    {
                        // COLUMN_SIZE is stored as CharMaxLength whenever present, so numeric
                        // columns get the same number in both fields. NumericScale is not set by
                        // this collector.
                        pcol.CharMaxLength = Convert.ToDecimal(drColumn["COLUMN_SIZE"]);
                    }
                    // Convert.ToBoolean maps a NULLABLE value of 0 to false and any nonzero value
                    // to true.
                    pcol.Nullable = Convert.ToBoolean(drColumn["NULLABLE"]);
                    pcol.Comment = Convert.ToString(drColumn["REMARKS"]);
                    pcol.ColumnPosition = Convert.ToInt32(drColumn["ORDINAL_POSITION"]);

                    a_schemeTable.Columns.Add(pcol);
                    // Back-reference to the owning table or view, set after the column is added.
                    pcol.Table = a_schemeTable;
                }
            }
        }

        /// <summary>
        /// Wyciaga dane za pomoca sterownika Odbc dla baz Oracle
        /// </summary>
        private class OracleOdbcSchemeCollector : OdbcSchemeCollector
        {
            /// <summary>
            /// Owners whose objects the Fill methods skip. Array.IndexOf compares exactly, so an
            /// owner is skipped only when it matches an entry here in the same case.
            /// </summary>
            private readonly string[] arrSystemTables = { "XDB", "CTXSYS", "WMSYS", "WKSYS", "OLAPSYS", "MDSYS", "ODM", "ODM_MTR", "ORDSYS",
				"QS", "RMAN", "HR", "OE", "SH", "PM", "QS_CBADM", "QS_CS", "QS_ES", "QS_OS", "QS_WS", "SYS", "OUTLN" };

            public OracleOdbcSchemeCollector(DbConnection a_conn): base(a_conn)
            {

            }

            protected override string[] GetTableRestriction(string a_strTableName)
            {
                return new string[] { null, null, a_strTableName };
            }

            protected override string[] GetViewRestriction(string a_strViewName)
            {
                return new string[] { null, null, a_strViewName };
            }

            protected override string[] GetProcedureRestriction(string a_strProcedureName)
            {
                return new string[] { null, null, a_strProcedureName };
            }

            protected override void GetViewColumns(SchemeView a_schemeView)
            {
                GetTableColumns(a_schemeView);
            }

            /// <summary>
            /// Left empty, so no key information is loaded through this collector.
            /// </summary>
            protected override void GetTablePrimaryKeys(SchemeTable a_Table)
            {
            }

            protected override void GetTableIndexes(SchemeTable a_schemeTable)
            {
                if (!m_lstAvailableData.Contains("indexes"))
                {
                    return;
                }

                // Indexes are loaded as in the SQL Server collector: one row per index column,
                // rows merged by INDEX_NAME, and columns matched by name in the loaded Columns.
                DataTable dtIndexes = m_DbConnection.GetSchema("Indexes", new string[] { null, a_schemeTable.Schema, a_schemeTable.Name, null });
                foreach (DataRow drIndex in dtIndexes.Rows)
                {
                    SchemeIndex pindx;
                    string strIndexName = (string)drIndex["INDEX_NAME"];

                    if (a_schemeTable.Indexes[strIndexName] != null)
                    {
                        pindx = a_schemeTable.Indexes[strIndexName];
                    }
                    else
                    {
                        pindx = new SchemeIndex();
                        pindx.Name = strIndexName;
                        pindx.IsUnique = !Convert.ToBoolean(drIndex["NON_UNIQUE"]);
                        pindx.Type = drIndex["TYPE"] is DBNull ? -1 : Convert.ToInt32(drIndex["TYPE"]);
                        a_schemeTable.Indexes.Add(pindx);
                    }
                    pindx.Columns.Add(a_schemeTable.Columns[Convert.ToString(drIndex["COLUMN_NAME"])]);
                }
            }

            protected override void GetTableColumns(SchemeTable a_schemeTable)
            {
                if (!m_lstAvailableData.Contains("columns"))
                {
                    return;
                }

                DataTable dtColumns = m_DbConnection.GetSchema("Columns", new string[] { null, a_schemeTable.Schema, a_schemeTable.Name, null });
                foreach (DataRow drColumn in dtColumns.Rows)
                {
                    SchemeColumn pcol = new SchemeColumn();

                    pcol.Name = (string)drColumn["COLUMN_NAME"];
                    pcol.DataType = Convert.ToDecimal(drColumn["DATA_TYPE"]);
                    pcol.DataTypeName = Convert.ToString(drColumn["TYPE_NAME"]);
                    // This driver reports separate PRECISION, LENGTH and SCALE columns. Each field
                    // is set only when its value is not DBNull, so the fields left unset keep
                    // whatever SchemeColumn starts with.
                    if (!(drColumn["PRECISION"] is DBNull))
                    {
                        pcol.NumericPrecision = Convert.ToDecimal(drColumn["PRECISION"]);
                    }
                    if (!(drColumn["LENGTH"] is DBNull))
                    {
                        pcol.CharMaxLength = Convert.ToDecimal(drColumn["LENGTH"]);
                    }
                    if (!(drColumn["SCALE"] is DBNull))
                    {
                        pcol.NumericScale = Convert.ToDecimal(drColumn["SCALE"]);
                    }

                    pcol.Nullable = Convert.ToBoolean(drColumn["NULLABLE"]);
                    pcol.Comment = Convert.ToString(drColumn["REMARKS"]);
                    pcol.ColumnPosition = Convert.ToInt32(drColumn["ORDINAL_POSITION"]);

                    a_schemeTable.Columns.Add(pcol);
                    pcol.Table = a_schemeTable;
                }
            }

            protected override bool FillSchemeTable(DataRow a_dr, SchemeTable a_schemeTable)
            {
                // A row is skipped when its TABLE_TYPE is exactly SYSTEM TABLE or its TABLE_OWNER
                // is in the list. Otherwise the owner column is stored as the schema.
                if ((string)a_dr["TABLE_TYPE"] == "SYSTEM TABLE" || Array.IndexOf(arrSystemTables, (string)a_dr["TABLE_OWNER"]) >= 0)
                {
                    return false;
                }

                a_schemeTable.Schema = (string)a_dr["TABLE_OWNER"];
                a_schemeTable.Name = (string)a_dr["TABLE_NAME"];
                a_schemeTable.Comment = Convert.ToString(a_dr["REMARKS"]);

                return true;
            }

            protected override bool FillSchemeView(DataRow a_dr, SchemeView a_schemeView)
            {
                // Views are filtered by owner only; there is no TABLE_TYPE check here.
                if (Array.IndexOf(arrSystemTables, (string)a_dr["TABLE_OWNER"]) >= 0)
                {
                    return false;
                }

                a_schemeView.Schema = (string)a_dr["TABLE_OWNER"];
                a_schemeView.Name = (string)a_dr["TABLE_NAME"];
                a_schemeView.Comment = Convert.ToString(a_dr["REMARKS"]);

                return true;
            }

            protected override bool FillSchemeProcedure(DataRow a_dr, SchemeProcedure a_schemeProcedure)
            {
                if (Array.IndexOf(arrSystemTables, (string)a_dr["PROCEDURE_OWNER"]) >= 0)
                {
                    return false;
                }

                // The procedure name is taken whole, with no semicolon split.
                a_schemeProcedure.Name = (string)a_dr["PROCEDURE_NAME"];
                a_schemeProcedure.Schema = (string)a_dr["PROCEDURE_OWNER"];
                a_schemeProcedure.Type = GetProcedureType(a_dr["PROCEDURE_TYPE"]);
                a_schemeProcedure.Comment = Convert.ToString(a_dr["REMARKS"]);

                return true;
            }
            /// <summary>
            /// Reverses the base mapping: 2 gives NORETURN and 3 gives RETRUN. Other numbers and
            /// values that cannot be converted still give UNKNOWN.
            /// </summary>
            protected override ProcedureType GetProcedureType(object a_oProcedureType)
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
                catch { }
                return ProcedureType.UNKNOWN;
            }
        }
    }
}
