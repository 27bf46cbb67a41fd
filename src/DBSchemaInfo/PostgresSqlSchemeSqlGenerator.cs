using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Generuje skrypt dla bazy Posgres
    /// </summary>
    public class PostgresSqlSchemeSqlGenerator : SchemeSqlGenerator
    {
        /// <summary>
        /// Nazwa bazy
        /// </summary>
        public override string DatabaseName
        {
            get { return "PostgresSql"; }
        }

        /// <summary>
        /// Zwraca nazwę typu pola tekstowego
        /// </summary>
        protected override string GetTextFieldTypeName()
        {
            return "character varying";
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_sourceDialect">Format źródłowy - dla innej rodziny dialektów tworzony jest konwerter typów</param>
        public PostgresSqlSchemeSqlGenerator(ClientParams.DialectTypes a_sourceDialect)
            : base(a_sourceDialect)
        {
            // As in Oracle, a type converter is created only when the source dialect comes from
            // another family.
            if (ClientParams.GetFamilyByDialect(m_sourceDialect) != ClientParams.GetFamilyByDialect(ClientParams.DialectTypes.PostgreSQL))
                TypeConverter.CreateConverter(m_sourceDialect, ClientParams.DialectTypes.PostgreSQL);
        }

        /// <summary>
        /// Mapowanie odpowiedników typów dla PostgreSQL
        /// </summary>
        protected override SqlDataTypeMap SqlDataTypeMap
        {
            get { return  DBSchemaInfo.SqlDataTypeMap.GetProviderMapType(ClientParams.DataSourceTypes.Postgres_npgsql); }
        }

        /// <summary>
        /// Generuje informacje o PK dla tabeli 
        /// </summary>
        /// <param name="a_table">Tabela</param>
        /// <returns>skrypt tworzący PK</returns>
        protected override string GenerateTablePK(SchemeTable a_table)
        {
            // A single-column key is already written inline by GenerateColumnSql, so only a
            // composite key gets its own statement, without a trailing semicolon like the FK.
            if (CountPKs(a_table.Columns) < 2)
                return string.Empty;
            StringBuilder sResult = new StringBuilder(string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} PRIMARY KEY ("
                , WrapTableName(a_table)
                , GetPrimaryKeyName(a_table)));
            sResult.Append(ShortenAndWrapNames(a_table.Columns, delegate(SchemeColumn c) { if (!c.PrimaryKey) return null; return c.Name; })).AppendLine(")");
            return sResult.ToString();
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
                , GetForeignKeyName( a_relation )));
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
            // The referenced column is looked up by the FK column's position, so PKColumns must
            // run in parallel with FKColumns.
            foreach (SchemeColumn fkColumn in a_relation.FKColumns)
            {
                SchemeColumn pkCol = a_relation.PKColumns[
                    a_relation.FKColumns.FindIndex(delegate(SchemeColumn c) { return c.Name == fkColumn.Name; })
                    ];
                string col = pkCol.Name;
                if (!isFirst)
                    sResult.Append(", ");
                isFirst = false;
                sResult.Append(ShortenAndWrapName(col));
            }

            // No trailing semicolon is added here.
            sResult.AppendLine(")");
            return sResult.ToString();
        }

        /// <summary>
        /// Generuje definicję kolumny
        /// </summary>
        /// <param name="a_column">Kolumna z której generowana jest definicja</param>
        /// <returns>definicja sql</returns>
        protected override string GenerateColumnSql(SchemeColumn a_column)
        {
            int PKsCount = CountPKs(a_column.Table.Columns);
            return ShortenAndWrapName(a_column.Name)
                + " " + FormatColumnType(a_column)
                + ((a_column.PrimaryKey && PKsCount < 2 && GeneratePrimaryKeys) ? " PRIMARY KEY" : string.Empty)//inline primary key definition for simple pks only
                + (a_column.Nullable ? " NULL" : " NOT NULL")
                + (a_column.HasDefault ? " DEFAULT " + a_column.Default : string.Empty)
                + (a_column.IsIdentity ? " " : string.Empty);
        }


        /// <summary>
        /// Generuje skrypt dla usunięcia tabeli
        /// </summary>
        /// <param name="a_table">Tabela</param>
        /// <returns>skrypt usuwajacy tabele</returns>
        protected override string GenerateDropTable(SchemeTable a_table)
        {
            // This dialect generates no drop script for tables.
            return string.Empty;
        }

        /// <summary>
        /// Dodaje apostrofy do nazwy i zamienia nieobslugiwane znaki
        /// </summary>
        /// <param name="a_strName">Nazwa do przekształcenia</param>
        /// <returns>przekształcona nazwa</returns>
        protected override string WrapName(string a_strName)
        {
            // Names of two or more characters, starting with a letter or underscore, stay bare.
            // Anything else, including a single character, is quoted.
            if (Regex.IsMatch(a_strName, "^[a-zA-Z_][\\w]+$"))
                return a_strName;
            return "\"" + a_strName + "\"";
        }
    }
}
