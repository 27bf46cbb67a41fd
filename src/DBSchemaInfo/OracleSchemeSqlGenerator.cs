using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Generuje skrypt dla bazy Oracle
    /// </summary>
    public class OracleSchemeSqlGenerator : SchemeSqlGenerator
    {
        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        public OracleSchemeSqlGenerator()
            : base()
        {
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_sourceDialect">Format źródłowy - dla innej rodziny dialektów tworzony jest konwerter typów</param>
        public OracleSchemeSqlGenerator(ClientParams.DialectTypes a_sourceDialect)
            : base(a_sourceDialect)
        {
            // A converter is created only when the source dialect belongs to another family than
            // Oracle, so Oracle-to-Oracle scripts keep their types unchanged.
            if (ClientParams.GetFamilyByDialect(m_sourceDialect) != ClientParams.GetFamilyByDialect(ClientParams.DialectTypes.Oracle8i))
                TypeConverter.CreateConverter(m_sourceDialect, ClientParams.DialectTypes.Oracle8i);
        }

        /// <summary>
        /// Nazwa bazy
        /// </summary>
        public override string DatabaseName
        {
            get { return "Oracle"; }
        }

        /// <summary>
        /// Zwraca nazwę typu pola tekstowego
        /// </summary>
        protected override string GetTextFieldTypeName()
        {
            return "varchar2";
        }

        /// <summary>
        /// Generuje Sql a dla tabel
        /// </summary>
        /// <param name="a_table">Tabela</param>
        /// <returns>skrypt tworzący tabelę</returns>
        public override string GenerateTableSql(SchemeTable a_table)
        {
            return base.GenerateTableSql(a_table) + ";";
        }

        /// <summary>
        /// Generuje informacje o PK dla tabeli 
        /// </summary>
        /// <param name="a_table">Tabela</param>
        /// <returns>skrypt tworzący PK</returns>
        protected override string GenerateTablePK(SchemeTable a_table)
        {
            // The count covers every column of the table, and it decides whether the key goes
            // inline or into a separate statement.
            int PKsCount = CountPKs(a_table.Columns);

            //sa dwa przypadki w ktorych nie ma sensu
            //tworzyc osobnego obiektu okreslajacego PK.
            if (PKsCount < 1) // no pks
                return string.Empty;
            // A single-column key is already written inline by GenerateColumnSql under the same
            // two conditions, so emitting it here too would declare it twice.
            if (PKsCount < 2 && InlinePrimaryKeys) //simple inline pk
                return string.Empty;

            //W przeciwnym wypadku deklarujemy PK w osobnej instrukcji
            StringBuilder builder = new StringBuilder(string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} PRIMARY KEY (", WrapTableName(a_table), GetPrimaryKeyName(a_table)));
            // The delegate returns null for columns outside the key, and those are left out of the
            // list.
            builder.Append(ShortenAndWrapNames(a_table.Columns, delegate (SchemeColumn c) { if (!c.PrimaryKey) return null; return c.Name; })).AppendLine(");");
            return builder.ToString();
        }

        /// <summary>
        /// generuje skrypt tworzacy Fk
        /// </summary>
        /// <param name="a_relation">Relacja obrazujaca Fk</param>
        /// <returns>skrypt tworzacy FK</returns>
        protected override string GenerateColumnFK(SchemeRelation a_relation)
        {
            StringBuilder sResult = new StringBuilder(string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} FOREIGN KEY ("
                , WrapTableName(a_relation.FKTable)
                , GetForeignKeyName(a_relation)));
            bool isFirst = true;
            foreach (SchemeColumn col in a_relation.FKColumns)
            {
                if (!isFirst)
                    sResult.Append(", ");
                isFirst = false;
                sResult.Append(ShortenAndWrapName(col.Name));
            }
            sResult.AppendLine(")");
            sResult.AppendFormat("REFERENCES {0} (", WrapTableName(a_relation.PKTable));
            isFirst = true;
            // The referenced columns are walked in foreign-key order, so PKColumns must be
            // positioned in parallel with FKColumns.
            foreach (SchemeColumn fkColumn in a_relation.FKColumns)
            {
                // FindIndex matches by name, so if two FK columns share a name, both take the
                // first index; if nothing matches, the index of -1 throws.
                SchemeColumn pkCol = a_relation.PKColumns[
                    a_relation.FKColumns.FindIndex(delegate(SchemeColumn c) { return c.Name == fkColumn.Name; })
					];
                string col = pkCol.Name;
                if (!isFirst)
                    sResult.Append(", ");
                isFirst = false;
                sResult.Append(ShortenAndWrapName(col));
            }

            // Unlike the PostgreSQL version, this statement ends with a semicolon.
            sResult.AppendLine(");");
            return sResult.ToString();
        }

        /// <summary>
        /// Generuje definicję kolumny
        /// </summary>
        /// <param name="a_column">Kolumna z której generowana jest definicja</param>
        /// <returns>definicja sql</returns>
        protected override string GenerateColumnSql(SchemeColumn a_column)
        {
            // For example, with two key columns PKsCount is 2, and neither column gets an inline
            // PRIMARY KEY.
            int PKsCount = CountPKs(a_column.Table.Columns);
            string defVal = string.Empty;
            if (a_column.HasDefault)
            {
                defVal = " DEFAULT " + a_column.Default;
                // The SQL Server default "(getdate())" is matched case-insensitively and rewritten
                // to SYSDATE; every other default is copied as written.
                if (string.Equals(a_column.Default, "(getdate())", StringComparison.OrdinalIgnoreCase))
                    defVal = " DEFAULT SYSDATE ";
            }
            //inline primary key definition for simple pks only
            return ShortenAndWrapName(a_column.Name)
            + " " + FormatColumnType(a_column)
            + ((a_column.PrimaryKey && PKsCount < 2 && InlinePrimaryKeys && GeneratePrimaryKeys) ? " PRIMARY KEY" : string.Empty)
            + (defVal)
            + (a_column.Nullable ? " NULL" : " NOT NULL")
            + (a_column.IsIdentity ? " " : string.Empty);
        }

        /// <summary>
        /// Generuje skrypt dla usunięcia tabeli
        /// </summary>
        /// <param name="a_table">Tabela</param>
        /// <returns>skrypt usuwajacy tabele</returns>
        protected override string GenerateDropTable(SchemeTable a_table)
        {
            // CASCADE CONSTRAINTS is added only when the table has relations, so constraints that
            // refer to it go with it.
            return "DROP TABLE " + WrapTableName(a_table) + (a_table.Relations.Count > 0 ? " CASCADE CONSTRAINTS;" : ";");
        }

        /// <summary>
        /// Dodaje apostrofy do nazwy i zamienia nieobslugiwane znaki
        /// </summary>
        /// <param name="a_strName">Nazwa do przekształcenia</param>
        /// <returns>przekształcona nazwa</returns>
        protected override string WrapName(string a_strName)
        {
            // Names that start with a letter and continue with at least one word character, $ or #
            // stay bare. A one-character name such as "A" fails the + and gets quoted.
            if (Regex.IsMatch(a_strName, "^[a-zA-Z][\\w\\$#]+$"))
                return a_strName;

            // Quotes inside the name are not doubled.
            return "\"" + a_strName + "\"";
        }

        /// <summary>
        /// Mapowanie odpowiedników typów dla Oracle
        /// </summary>
        protected override SqlDataTypeMap SqlDataTypeMap
        {
            get { return DBSchemaInfo.SqlDataTypeMap.GetProviderMapType(ClientParams.DataSourceTypes.Oracle); }
        }


        /// <summary>
        /// Generuje skrypt dla utworzenia indeksu
        /// </summary>
        /// <param name="a_schemeIndex">Indeks</param>
        /// <returns>skrypt tworzący indeks</returns>
        protected override string GenerateCreateIndex(SchemeIndex a_schemeIndex)
        {
            // When the index is not unique, the empty placeholder leaves two spaces after CREATE.
            return string.Format("CREATE {0} INDEX {1} ON {2} ( {3} )",
                    a_schemeIndex.IsUnique ? "UNIQUE" : "" , WrapName(a_schemeIndex.Name), WrapName(a_schemeIndex.Table.Name), ShortenAndWrapNames(a_schemeIndex.ColumnNames));
        }

        /// <summary>
        /// Generuje skrypt dla usuniecia indeksu
        /// </summary>
        /// <param name="a_schemeIndex">Indeks</param>
        /// <returns>skrypt usuwający indeks</returns>
        protected override string GenerateDropIndex(SchemeIndex a_schemeIndex)
        {
            return string.Format("DROP INDEX {0}", WrapName(a_schemeIndex.Name));
        }

    }
}
