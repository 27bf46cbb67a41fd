/*
 * Builds DB2 DDL fragments that the base generator's GenerateSchemeSql puts together into one
 * script: column lines inside CREATE TABLE, a separate primary key ALTER for keys not written
 * inline, and foreign key ALTERs. Every name passes through the base class's shortening mapping
 * and then WrapName. Column types are formatted against the IbmDb2v8 type map.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Vision.DataAccess.DBSchemaInfo.Domain;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class Db2SchemeSqlGenerator : SchemeSqlGenerator
	{
		public Db2SchemeSqlGenerator()
		{
		}

		public Db2SchemeSqlGenerator(ClientParams.DialectTypes a_sourceDialect)
			: base(a_sourceDialect)
		{
			// When the source dialect is in DB2's own family, CreateConverter is not called on the
			// converter that the base constructor created.
			if (ClientParams.GetFamilyByDialect(m_sourceDialect) != ClientParams.GetFamilyByDialect(ClientParams.DialectTypes.DB2))
			{
				TypeConverter.CreateConverter(m_sourceDialect, ClientParams.DialectTypes.DB2);
			}
		}

		/// <summary>
		/// Generuje bloczek opisu klucza obcego
		/// </summary>
		/// <param name="a_relation"></param>
		/// <returns></returns>
		protected override string GenerateColumnFK(SchemeRelation a_relation)
		{
			StringBuilder stringBuilder = new StringBuilder()
				.AppendFormat("ALTER TABLE {0} ADD FOREIGN KEY (", WrapTableName(a_relation.FKTable));

			bool notFirst = false;
			foreach (var column in a_relation.FKColumns)
			{
				if (notFirst)
				{
					stringBuilder.Append(", ");
				}
				notFirst = true;
				stringBuilder.Append(ShortenAndWrapName(column.Name));
			}

			stringBuilder.AppendLine(")");
			stringBuilder.AppendFormat("REFERENCES {0} (", WrapTableName(a_relation.PKTable));

			notFirst = false;
			foreach (var fkColumn in a_relation.FKColumns)
			{
				// Key columns pair by position: an FK column's index in FKColumns selects the
				// PKColumns entry at that same index. For example, FK (A, B) referencing PK (X, Y)
				// gives B index 1, so it maps to Y.
				var pkColumn = a_relation.PKColumns[a_relation.FKColumns.FindIndex(c => c.Name == fkColumn.Name)];
				if (notFirst)
				{
					stringBuilder.Append(", ");
				}
				notFirst = true;
				stringBuilder.Append(ShortenAndWrapName(pkColumn.Name));
			}
			stringBuilder.AppendLine(")");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Generuje bloczek opisu kolumny
		/// </summary>
		/// <param name="a_column"></param>
		/// <returns></returns>
		protected override string GenerateColumnSql(SchemeColumn a_column)
		{
			// As in SQL Server, inline PRIMARY KEY is used only for a single-column key. Composite
			// keys are added by GenerateTablePK instead.
			int num = CountPKs(a_column.Table.Columns);

			// Clauses are appended in this order: name, type, PRIMARY KEY, NOT NULL, DEFAULT, then
			// identity. A nullable column adds no clause, and the default text is appended exactly
			// as stored.
			return ShortenAndWrapName(a_column.Name) + " "
				+ FormatColumnType(a_column)
				+ ((a_column.PrimaryKey && num < 2 && InlinePrimaryKeys && this.GeneratePrimaryKeys) ? " PRIMARY KEY" : string.Empty)
				+ (a_column.Nullable ? "" : " NOT NULL")
				+ (a_column.HasDefault ? " DEFAULT " + a_column.Default : string.Empty)
				+ (a_column.IsIdentity ? " GENERATED ALWAYS AS IDENTITY (START WITH 1, INCREMENT BY 1)" : string.Empty);
		}

		/// <summary>
		/// Generuje definicję klucza głównego tabeli
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected override string GenerateTablePK(SchemeTable a_table)
		{
			int num = CountPKs(a_table.Columns);
			// Returns nothing when the table has no key columns, or when its single key column was
			// already marked inline. With two key columns, or one while InlinePrimaryKeys is
			// false, an ALTER is built instead.
			if (num < 1 || (num < 2 && this.InlinePrimaryKeys))
			{
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder()
				.AppendFormat("ALTER TABLE {0} ADD CONSTRAINT {1} PRIMARY KEY (", WrapTableName(a_table), GetPrimaryKeyName(a_table));
			// The selector returns null for non-key columns, which ShortenAndWrapNames skips, so
			// the key follows column order.
			stringBuilder.Append(ShortenAndWrapNames(a_table.Columns, c => !c.PrimaryKey ? null : c.Name));
			stringBuilder.AppendLine(")");
			return stringBuilder.ToString();
		}

		protected override string WrapName(string a_strName)
		{
			// The pattern needs a letter followed by at least one word character. A one-letter
			// name such as A, or a name that starts with a digit or underscore, is therefore
			// quoted.
			if (Regex.IsMatch(a_strName, @"^[a-zA-Z][\w]+$"))
				return a_strName;
			else
				return "\"" + a_strName + "\"";
		}

		protected override string GenerateDropTable(SchemeTable a_table)
		{
			// GenerateSchemeSql still inserts a newline for each table, so the drop section
			// contains only blank lines.
			return string.Empty;
		}

		/// <summary>
		/// Nazwa bazy danych
		/// </summary>
		public override string DatabaseName
		{
			get { return "DB2"; }
		}

		protected override string GetTextFieldTypeName()
		{
			return "varchar";
		}

		protected override SqlDataTypeMap SqlDataTypeMap
		{
			get
			{
				return DBSchemaInfo.SqlDataTypeMap.GetProviderMapType(ClientParams.DataSourceTypes.IbmDb2v8);
			}
		}
	}
}
