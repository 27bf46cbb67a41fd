using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Vision.DataAccess.DBSchemaInfo.Domain;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class SqlServerSchemeSqlGenerator : SchemeSqlGenerator
	{
		public SqlServerSchemeSqlGenerator()
		{
		}

		public SqlServerSchemeSqlGenerator(ClientParams.DialectTypes a_sourceDialect)
			: base(a_sourceDialect)
		{
			// A converter is set up only when the source dialect belongs to another family. For
			// SQL Server sources the constructor leaves it unconfigured.
			if (ClientParams.GetFamilyByDialect(m_sourceDialect) != ClientParams.GetFamilyByDialect(ClientParams.DialectTypes.MsSql2000))
			{
				TypeConverter.CreateConverter(m_sourceDialect, ClientParams.DialectTypes.MsSql2008);
			}
		}
		/// <summary>
		/// Generuje kod DropTable
		/// </summary>
		/// <param name="a_table"></param>
		protected override string GenerateDropTable(SchemeTable a_table)
		{
			// The object_id lookup uses the bare table name and does not check the schema, while
			// the drop names the table as WrapTableName does (with its schema only when it has one).
			return string.Format("if exists (select * from dbo.sysobjects where id = object_id(N'{1}') and OBJECTPROPERTY(id, N'IsUserTable') = 1) drop table {0}",
				WrapTableName(a_table), ShortenAndWrapName(a_table.Name));
		}

		/// <summary>
		/// Generuje bloczek opisu kolumny
		/// </summary>
		/// <param name="a_column"></param>
		/// <returns></returns>
		protected override string GenerateColumnSql(SchemeColumn a_column)
		{
			// Inline PRIMARY KEY is used only for a single-column key. Composite keys are added by
			// GenerateTablePK instead.
			int num = CountPKs(a_column.Table.Columns);
			string text = " ";
			return ShortenAndWrapName(a_column.Name) + text
				+ FormatColumnType(a_column)
				+ (a_column.IsIdentity ? " IDENTITY (1, 1)" : string.Empty)
				+ ((a_column.PrimaryKey && num < 2 && InlinePrimaryKeys && this.GeneratePrimaryKeys) ? " PRIMARY KEY" : string.Empty)
				+ (a_column.Nullable ? " NULL" : " NOT NULL")
			+ (a_column.HasDefault ? " DEFAULT " + TryConvertDefault(a_column.Default) : string.Empty);
		}

		private string TryConvertDefault(string a_default)
		{
			if (string.IsNullOrEmpty(a_default))
				return a_default;
			return a_default.Replace("CURRENT TIMESTAMP", "CURRENT_TIMESTAMP").Replace("CURRENT DATE", "GetDate()");
		}

		/// <summary>
		/// Generuje definicję klucza głównego tabeli
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected override string GenerateTablePK(SchemeTable a_table)
		{
			int num = CountPKs(a_table.Columns);
			// Returns an empty result when the table has no key, or when a single-column key was
			// already written inline.
			if (num < 1)
			{
				return string.Empty;
			}
			if (num < 2 && this.InlinePrimaryKeys)
			{
				return string.Empty;
			}
			var pkIndex = a_table.Indexes.Find(i => i.IsPrimaryKey);
			StringBuilder stringBuilder = new StringBuilder(string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} PRIMARY KEY {2} (",
				WrapTableName(a_table), GetPrimaryKeyName(a_table), pkIndex == null || pkIndex.IsClustred ? "" : "NONCLUSTERED"));

			stringBuilder.Append(ShortenAndWrapNames(a_table.Columns, c => !c.PrimaryKey ? null : c.Name));
			stringBuilder.AppendLine(")");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Generuje bloczek opisu klucza obcego
		/// </summary>
		/// <param name="a_relation"></param>
		/// <returns></returns>
		protected override string GenerateColumnFK(SchemeRelation a_relation)
		{
			string fkName = GetForeignKeyName(a_relation);
			StringBuilder sb = new StringBuilder(string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} FOREIGN KEY (", WrapTableName(a_relation.FKTable), fkName));

			bool notFirst = false;
			foreach (var column in a_relation.FKColumns)
			{
				if (notFirst)
				{
					sb.Append(", ");
				}
				notFirst = true;
				sb.Append(ShortenAndWrapName(column.Name));
			}

			sb.AppendLine(")");
			sb.AppendFormat("REFERENCES {0} (", WrapTableName(a_relation.PKTable));

			notFirst = false;
			foreach (var fkColumn in a_relation.FKColumns)
			{
				// Referenced columns are paired with the foreign-key columns by position, looked
				// up by name, so both lists must be ordered alike.
				string pkName = a_relation.PKColumns[a_relation.FKColumns.FindIndex(c => c.Name == fkColumn.Name)].Name;
				if (notFirst)
				{
					sb.Append(", ");
				}
				notFirst = true;
				sb.Append(ShortenAndWrapName(pkName));
			}
			sb.AppendLine(")");
			// Enables the constraint after creation.
			sb.AppendFormat("ALTER TABLE {0} CHECK CONSTRAINT {1}", WrapTableName(a_relation.FKTable), fkName);
			sb.AppendLine();
			return sb.ToString();
		}

		/// <summary>
		/// Nazwa bazy danych
		/// </summary>
		public override string DatabaseName
		{
			get { return "Sql Server"; }
		}

		protected override string WrapName(string a_strName)
		{
			// Names starting with a letter, underscore, @ or # and followed only by word
			// characters, $, @ or # are left bare. A one-character name never matches the pattern
			// and is always bracketed.
			if (Regex.IsMatch(a_strName, @"^[a-zA-Z_@#][\w\$@#]+$"))
				return a_strName;
			else
				return "[" + a_strName + "]";
		}

		protected override string GetTextFieldTypeName()
		{
			return "varchar";
		}

		/// <summary>
		/// Komentaż tabel
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected override string GenerateTableCommentSql(SchemeTable a_table)
		{
			// The procedure takes the object names as literal values, so they are given shortened
			// like the created objects but not bracketed.
			StringBuilder sb = new StringBuilder();
			if (!string.IsNullOrEmpty(a_table.Comment))
				sb.AppendFormat(@"EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'{0}' ,@level0type=N'SCHEMA',@level0name=N'{1}',@level1type=N'TABLE',@level1name=N'{2}'" + "\n",
					FixComment(a_table.Comment), ShortenedName(a_table.Schema), ShortenedName(a_table.Name));

			foreach (SchemeColumn column in a_table.Columns)
			{
				if (!string.IsNullOrEmpty(column.Comment))
					sb.AppendFormat(@"EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'{0}' ,@level0type=N'SCHEMA',@level0name=N'{1}',@level1type=N'TABLE',@level1name=N'{2}',@level2type=N'COLUMN',@level2name=N'{3}'" + "\n",
						FixComment(column.Comment), ShortenedName(a_table.Schema), ShortenedName(a_table.Name), ShortenedName(column.Name));
			}

			return sb.ToString();
		}

		protected override SqlDataTypeMap SqlDataTypeMap
		{
			get
			{
				return DBSchemaInfo.SqlDataTypeMap.GetProviderMapType(ClientParams.DataSourceTypes.SqlServer);
			}
		}

		/// <summary>
		/// Generowanie SQL tworzącego index.
		/// </summary>
		/// <param name="a_schemeIndex"></param>
		/// <returns></returns>
		protected override string GenerateCreateIndex(SchemeIndex a_schemeIndex)
		{
			// index klucza głownego - pomijamy aby nie bylo komunikatow blednego tworzenia indeksu.
			if (a_schemeIndex.Table.PKConstraint != null && a_schemeIndex.Table.PKConstraint.Name == a_schemeIndex.Name)
			{
				return null;
			}

			return string.Format("CREATE {0} {1} INDEX {2} ON {3} ( {4} )",
								 a_schemeIndex.IsUnique ? "UNIQUE" : "",
								 a_schemeIndex.IsClustred ? "CLUSTERED" : "NONCLUSTERED",
								 WrapName(a_schemeIndex.Name),
								 WrapName(a_schemeIndex.Table.Name),
								 ShortenAndWrapNames(a_schemeIndex.ColumnNames));
		}

		/// <summary>
		/// Generowanie SQL czyszczącego index.
		/// </summary>
		/// <param name="a_schemeIndex"></param>
		/// <returns></returns>
		protected override string GenerateDropIndex(SchemeIndex a_schemeIndex)
		{
			// index klucza głownego - pomijamy znowu.
			if (a_schemeIndex.Table.PKConstraint != null && a_schemeIndex.Table.PKConstraint.Name == a_schemeIndex.Name)
			{
				return null;
			}

			return string.Format("DROP INDEX {0} on {1}   -- {2}",
				WrapName(a_schemeIndex.Name), WrapName(a_schemeIndex.Table.Name), ShortenAndWrapNames(a_schemeIndex.ColumnNames));
		}

		/// <summary>
		/// Generuje definicję czyszczącą klucze obce tabeli
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected override string GenerateDropTableForeignKeys(SchemeTable a_table)
		{
			if (a_table.Relations == null || a_table.Relations.Count == 0)
				return null;
			StringBuilder stringBuilder = new StringBuilder();
			foreach (var relation in a_table.Relations)
				stringBuilder.AppendLine(string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}   -- -->{2}", WrapName(a_table.Name), WrapName(relation.Name), relation.PKTableName));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Generuje definicję czyszczącą klucz główny tabeli
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected override string GenerateDropTablePrimaryKey(SchemeTable a_table)
		{
			if (a_table.PKConstraint == null)
				return null;
			return string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}   -- {2}",
				WrapName(a_table.Name), WrapName(a_table.PKConstraint.Name), ShortenAndWrapNames(a_table.PKConstraint.ColumnNames));
		}

		protected override string FormatSpecificType(
			SqlDataTypeMap.DbTypeInfo a_dbTypeInfo,
			string a_name, decimal a_length, decimal a_precision, decimal a_scale)
		{
			if (a_name?.EndsWith("varchar", StringComparison.OrdinalIgnoreCase) == true)
			{
				// Lengths above the type's limit (8000, or 4000 for nvarchar) and lengths of zero
				// or less, such as -1 for unlimited columns, map to (max).
				if (a_length > (a_name.EndsWith("nvarchar", StringComparison.OrdinalIgnoreCase) ? 4000 : 8000) || a_length < 1)
				{
					return a_name + "(max)";
				}
			}

			return base.FormatSpecificType(a_dbTypeInfo, a_name, a_length, a_precision, a_scale);
		}
	}
}
