using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Vision.DataAccess.DBSchemaInfo.Domain;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Generator instrukcji SQL na podstawie schematu bazy danych zapisanego w obiekcie SchemeSerializeObject
	/// </summary>
	public abstract class SchemeSqlGenerator
	{
		protected abstract string GenerateColumnSql(SchemeColumn a_column);

		protected abstract string GenerateDropTable(SchemeTable a_table);

		protected abstract string GenerateColumnFK(SchemeRelation a_relation);

		protected abstract string WrapName(string a_strName);

		protected abstract string GetTextFieldTypeName();
		/// <summary>
		/// Nazwa bazy danych, dla której generowany jest kod
		/// </summary>
		public abstract string DatabaseName { get; }

		/// <summary>
		/// Picks the generator for a data source type. Instances built here use the parameterless
		/// constructors, so they have no type converter and column types are emitted as stored. Any
		/// source type not listed throws NotSupportedException.
		/// </summary>
		public static SchemeSqlGenerator GetInstance(ClientParams.DataSourceTypes a_eSourceType)
		{
			switch (a_eSourceType)
			{
			case ClientParams.DataSourceTypes.OleDbDb2:
			case ClientParams.DataSourceTypes.IbmDb2v8:
				return new Db2SchemeSqlGenerator();

			case ClientParams.DataSourceTypes.SqlServer:
			case ClientParams.DataSourceTypes.SqlServer2000:
			case ClientParams.DataSourceTypes.SqlServer2005:
			case ClientParams.DataSourceTypes.SqlServer2008:
				return new SqlServerSchemeSqlGenerator();

			case ClientParams.DataSourceTypes.Oracle:
			case ClientParams.DataSourceTypes.OracleManaged:
				return new OracleSchemeSqlGenerator();

			default:
				throw new NotSupportedException(string.Format(Resources.NieobslugiwanyRodzajBazyDan, a_eSourceType));
			}
		}

		public virtual string GenerateTableSql(SchemeTable a_table)
		{
			StringBuilder sb = new StringBuilder();
			// The schema prefix already carries its trailing dot, or is empty when the table has
			// no schema.
			sb.AppendFormat("CREATE TABLE {0}{1} (\r\n", WrapNameScheme(a_table.Schema), ShortenAndWrapName(a_table.Name));
			foreach (SchemeColumn column in a_table.Columns)
			{
				sb.Append("\t" + GenerateColumnSql(column));
				// Compares by reference against the last column so that no comma follows the final
				// column definition. A column object that appeared twice in the list would lose
				// its comma at both places.
				if (column != a_table.Columns[a_table.Columns.Count - 1])
				{
					sb.AppendLine(",");
				}
			}
			// Closes the column list. No statement terminator is added, so callers separate
			// statements with the blank lines the main loop appends.
			sb.AppendLine().Append(")").AppendLine();
			return sb.ToString();
		}

		protected virtual string GenerateTableCommentSql(SchemeTable a_table)
		{
			StringBuilder sb = new StringBuilder();

			if (!string.IsNullOrEmpty(a_table.Comment))
				sb.AppendFormat("COMMENT ON TABLE {0}{1} IS '{2}';\n", WrapNameScheme(a_table.Schema), ShortenAndWrapName(a_table.Name), FixComment(a_table.Comment));

			foreach (SchemeColumn column in a_table.Columns)
			{
				if (!string.IsNullOrEmpty(column.Comment))
					sb.AppendFormat("COMMENT ON COLUMN {0}{1}.{2} IS '{3}';\n", WrapNameScheme(a_table.Schema), ShortenAndWrapName(a_table.Name), ShortenAndWrapName(column.Name), FixComment(column.Comment));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Undoes doubled quotes and then doubles every quote, so input already escaped is not
		/// escaped twice. For example, O''Brien and O'Brien both become O''Brien.
		/// </summary>
		protected string FixComment(string a_comment)
		{
			if (string.IsNullOrEmpty(a_comment))
				return a_comment;
			return a_comment.Replace("''", "'").Replace("'", "''");
		}

		/// <summary>
		/// Formatowanie typa kolumny SchemeColumn
		/// </summary>
		/// <param name="a_column"></param>
		/// <returns></returns>
		protected virtual string FormatColumnType(SchemeColumn a_column)
		{
			// The converter exists only when the dialect constructor ran. A null result from the
			// converter falls back to the column's own type, length, precision and scale.
			if (m_typeConverter != null)
			{
				Domain.SqlDataTypeConverter.DbTypeSource sourceType = ConvertType(a_column);
				if (sourceType != null)
				{
					return FormatType(sourceType.TypeName, sourceType.Length, sourceType.Precision, sourceType.Scale);
				}
			}
			return FormatType(a_column.DataTypeName, a_column.CharMaxLength, a_column.NumericPrecision, a_column.NumericScale);
		}

		/// <summary>
		/// Used only for type names missing from the target map. Only CHAR, VARCHAR, DECIMAL and
		/// NUMERIC get a size suffix; any other name is passed through bare.
		/// </summary>
		private string DefaultConvert(string a_name, decimal a_length, decimal a_precision, decimal a_scale)
		{
			if (a_name.ToUpper() == "CHAR" || a_name.ToUpper() == "VARCHAR")
			{
				return string.Format("{0}({1})", a_name, a_length);
			}
			else
			{
				if (a_name.ToUpper() == "DECIMAL" || a_name.ToUpper() == "NUMERIC")
				{
					return string.Format("{0}({1}, {2})", a_name, a_precision, a_scale);
				}
				return a_name;
			}
		}
		/// <summary>
		/// Formatowanie typa kolumny
		/// </summary>
		/// <param name="a_name"></param>
		/// <param name="a_length"></param>
		/// <param name="a_precision"></param>
		/// <param name="a_scale"></param>
		/// <returns></returns>
		private string FormatType(string a_name, decimal a_length, decimal a_precision, decimal a_scale)
		{
			// Text-only mode replaces both the name and the length before the map lookup, so every
			// column comes out as the text type with TextFieldLength, whatever its source type.
			if (OnlyTextFields)
			{
				// chcemy pracowac tylko na polach typu znakowego
				a_name = GetTextFieldTypeName();
				a_length = TextFieldLength;
			}

			SqlDataTypeMap.DbTypeInfo dataType = GetTypeByName(a_name);

			// A dialect-specific override wins over all the generic rules below. A null return
			// means the generic formatting applies.
			string specificResult = FormatSpecificType(dataType, a_name, a_length, a_precision, a_scale);
			if (specificResult != null)
			{
				return specificResult;
			}

			if (dataType == null)
			{
				return DefaultConvert(a_name, a_length, a_precision, a_scale);
			}
			else if (dataType.NeedsPrecision && dataType.NeedsScale)
			{
				return string.Format("{0}({1}, {2})", dataType.Name, a_precision, a_scale);
			}
			else if (dataType.NeedsPrecision)
			{
				return string.Format("{0}({1})", dataType.Name, a_precision);
			}
			else if (dataType.NeedsLength)
			{
				// A char of at least CharToVarcharMinLength is emitted as varchar. With a
				// threshold of 255, char(300) becomes varchar(300). A threshold of zero turns this
				// off.
				if (CharToVarcharMinLength > 0 &&
					dataType.Name.Equals("char", StringComparison.OrdinalIgnoreCase) &&
					a_length >= CharToVarcharMinLength
					)
				{
					// Argument {0} is ignored by the format string. Only the length is placed
					// after the literal varchar.
					return string.Format("varchar({1})", dataType.Name, a_length);
				}

				return string.Format("{0}({1})", dataType.Name, a_length);
			}
			else
			{
				return dataType.Name;
			}
		}

		protected virtual string FormatSpecificType(
			SqlDataTypeMap.DbTypeInfo a_dbTypeInfo,
			string a_name, decimal a_length, decimal a_precision, decimal a_scale)
		{
			return null;
		}

		/// <summary>
		/// Funkcja konwertuje typ kolumny SchemeColumn do typu docelowej bazy danych
		/// </summary>
		/// <param name="a_column">kolumna schematu</param>
		/// <returns>skonwertowany typ kolumny</returns>
		private Domain.SqlDataTypeConverter.DbTypeSource ConvertType(SchemeColumn a_column)
		{
			var source = new Domain.SqlDataTypeConverter.DbTypeSource(a_column.DataTypeName, a_column.CharMaxLength, a_column.NumericPrecision, a_column.NumericScale);
			return m_typeConverter.Convert(source);
		}

		/// <summary>
		/// Wyłuskanie informacji o obcych kluczach z bazy danych
		/// </summary>
		/// <param name="a_column">SchemeColumn - kolumna obcego klucza</param>
		/// <returns>string - definicja obcego klucza</returns>
		protected virtual string FormatForeignKey(SchemeColumn a_column)
		{
			// Finds the relation on the column's own table that lists this column among its
			// foreign-key columns. An empty string means there is nothing to reference.
			SchemeRelation relation = a_column.Table.Relations.Find(r => r.FKTable == a_column.Table && r.FKColumns.Contains(a_column));
			if (relation == null || relation.PKTable == null || relation.PKColumns.Count == 0)
			{
				return string.Empty;
			}
			// Pairs foreign-key and primary-key columns by position, matched by column name.
			// PKColumns must therefore be ordered the same way as FKColumns.
			string pkName = relation.PKColumns[relation.FKColumns.FindIndex(c => c.Name == a_column.Name)].Name;
			return string.Format("REFERENCES {0}({1})", WrapTableName(relation.PKTable), ShortenAndWrapName(pkName));
		}

		/// <summary>
		/// formatowanie nazwy tabeli 
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected string WrapTableName(SchemeTable a_table)
		{
			return WrapNameScheme(a_table.Schema) + ShortenAndWrapName(a_table.Name);
		}

		/// <summary>
		/// Generuje nazwe klucza obcego celem dostosowania do ograniczen na dlugosc nazwy.
		/// </summary>
		/// <param name="a_relation"></param>
		/// <returns></returns>
		protected string GetForeignKeyName(SchemeRelation a_relation)
		{
			// The trailing underscore is included before truncation, so it can be cut off.
			string localName = a_relation.FKTableName + "_";
			string remoteName = a_relation.PKTableName + "_";
			if (MaxDbObjectLength > 0)
			{
				// Keeps 16 characters for the "FK_" prefix, two separators and the 10-character
				// GUID suffix, then splits the rest between the two table names. For a limit of
				// 30, each part gets 7 characters.
				int maxLength = (MaxDbObjectLength - 16) / 2;
				localName = su.str.SafeSubstring(localName, 0, maxLength);
				remoteName = su.str.SafeSubstring(remoteName, 0, maxLength);
			}
			// The random suffix keeps names distinct when one table pair has several relations,
			// but the name differs on every run. Scripts generated separately will not agree on
			// constraint names.
			return string.Format("FK_{0}_{1}_{2}", localName, remoteName, Guid.NewGuid().ToString("N").Substring(0, 10));
		}

		/// <summary>
		/// Generuje nazwe klucza głównego celem dostosowania do ograniczen na dlugosc nazwy.
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected string GetPrimaryKeyName(SchemeTable a_table)
		{
			string localName = a_table.Name;
			if (MaxDbObjectLength > 0)
			{
				// Reserves 15 characters for "PK_", the separator and the 10-character GUID
				// suffix. For a limit of 30, 15 characters of the table name are kept.
				int maxLength = MaxDbObjectLength - 15;
				localName = su.str.SafeSubstring(localName, 0, maxLength);
			}
			return string.Format("PK_{0}_{1}", localName, Guid.NewGuid().ToString("N").Substring(0, 10));
		}

		protected string WrapNameScheme(string a_strName)
		{
			if (string.IsNullOrEmpty(a_strName))
				return string.Empty;
			return ShortenAndWrapName(a_strName) + ".";
		}
		#region Shortening names

		/// <summary>
		/// Zero means no limit, and then no shortening takes place.
		/// </summary>
		public int MaxDbObjectLength
		{
			get { return m_maxDbObjectLength; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", Resources.WartoscMusiBycWiekszaLubR);
				}
				m_maxDbObjectLength = value;
			}
		}

		protected SchemeSqlGenerator()
		{
			InlinePrimaryKeys = true;
			GenerateDropTables = true;
			GenerateCreateTables = true;
			GenerateForeignKeys = true;
			GenerateForeignKeyTables = true;
			GenerateComments = true;
			GeneratePrimaryKeys = true;
			GenerateCreateIndexes = false;
			GenerateDropIndexes = false;
			GenerateDropForeignKeys = false;
			GenerateDropPrimaryKeys = false;
		}

		protected SchemeSqlGenerator(ClientParams.DialectTypes a_sourceDialect)
			: this()
		{
			// Only this constructor creates a converter. Subclasses still have to call
			// CreateConverter to set the source and target dialects.
			m_typeConverter = new SqlDataTypeConverter();
			m_sourceDialect = a_sourceDialect;
		}

		/// <summary>
		/// Metoda generuje informacje SQL buduje schemat bazy danych o podanym schemacie SchemeSerializeObject
		/// </summary>
		/// <param name="a_schemeObject"></param>
		/// <returns></returns>
		public string GenerateSchemeSql(IEnumerable<SchemeTable> a_schemeObject)
		{
			StringBuilder sb = new StringBuilder();

			// Dependency order is used only when foreign keys are generated, so referenced tables
			// are created before the tables that point to them.
			List<SchemeTable> sortedTables
				= this.GenerateForeignKeys && this.GenerateForeignKeyTables
					? SchemeSerializeObject.GetTablesByDependenciesOrder(a_schemeObject)
					: new List<SchemeTable>(a_schemeObject);

			// The mapping is rebuilt on every call when a limit is set. Any mapping assigned
			// through ShortenedNameMapping beforehand is replaced.
			if (m_maxDbObjectLength > 0)
			{
				m_shortenedNameMapping = new Dictionary<string, string>();
				ShortenObjectNames(sortedTables);
			}

			// Every drop statement below is inserted at the front of the buffer. Blocks built
			// later therefore appear earlier in the script: foreign keys come first, then primary
			// keys, indexes and the tables last. Within each block the table order is reversed, so
			// dependent tables are dropped before the tables they reference.
			if (this.GenerateDropTables)
			{
				foreach (SchemeTable schemeTable in sortedTables)
				{
					sb.Insert(0, GenerateDropTable(schemeTable) + System.Environment.NewLine);
				}
			}

			if (this.GenerateDropIndexes)
			{
				foreach (SchemeTable schemeTable in sortedTables)
				{
					foreach (SchemeIndex index in schemeTable.Indexes)
					{
						string sql = GenerateDropIndex(index);
						if (!string.IsNullOrEmpty(sql))
						{
							sb.Insert(0, sql + System.Environment.NewLine);
						}
					}
				}
			}

			if (this.GenerateDropPrimaryKeys)
			{
				foreach (SchemeTable schemeTable in sortedTables)
				{
					string sql = GenerateDropTablePrimaryKey(schemeTable);
					if (!string.IsNullOrEmpty(sql))
					{
						sb.Insert(0, sql + System.Environment.NewLine);
					}
				}
			}

			if (this.GenerateDropForeignKeys)
			{
				foreach (SchemeTable schemeTable in sortedTables)
				{
					string sql = GenerateDropTableForeignKeys(schemeTable);
					if (!string.IsNullOrEmpty(sql))
					{
						sb.Insert(0, sql + System.Environment.NewLine);
					}
				}
			}

			// Creates and primary keys are appended per table. Foreign keys come only after every
			// table exists, so cycles between tables do not break the script.
			foreach (SchemeTable schemeTable in sortedTables)
			{
				if (this.GenerateCreateTables)
				{
					sb.AppendLine(GenerateTableSql(schemeTable));
				}

				if (this.GeneratePrimaryKeys)
				{
					sb.AppendLine(GenerateTablePK(schemeTable));
				}
			}

			if (this.GenerateForeignKeys)
			{
				foreach (SchemeTable schemeTable in sortedTables)
				{
					sb.AppendLine(GenerateTableFKs(schemeTable));
				}
			}

			if (this.GenerateComments)
			{
				foreach (SchemeTable schemeTable in sortedTables)
				{
					sb.AppendLine(GenerateTableCommentSql(schemeTable));
				}
			}

			if (this.GenerateCreateIndexes)
			{
				foreach (SchemeTable schemeTable in sortedTables)
				{
					foreach (SchemeIndex index in schemeTable.Indexes)
					{
						string sql = GenerateCreateIndex(index);
						if (!string.IsNullOrEmpty(sql))
						{
							sb.AppendLine(sql);
						}
					}
				}
			}

			return sb.ToString();
		}

		protected Dictionary<string, string> m_shortenedNameMapping;

		public Dictionary<string, string> ShortenedNameMapping
		{
			get { return m_shortenedNameMapping; }
			set { m_shortenedNameMapping = value; }
		}

		/// <summary>
		/// Czy porządkować tabele według zależności kluczy obcych - domyślnie tak żeby nie było problemu z zakładaniem kluczy.
		/// </summary>
		public bool GenerateForeignKeyTables { get; set; }

		/// <summary>
		/// Generuje mapowanie skróconych nazw dla obiektów w bazie danych.
		/// </summary>
		/// <param name="a_sortedTables"></param>
		private void ShortenObjectNames(IEnumerable<SchemeTable> a_sortedTables)
		{
			// najpierw proste skracanie
			foreach (SchemeTable table in a_sortedTables)
			{
				ShortenDbObjectName(table);

				foreach (SchemeColumn column in table.Columns)
				{
					ShortenDbObjectName(column);
				}
			}

			// potem sortowanie w odwrotnej kolejnosci, zeby wykryc konflikty w skrotach
			var mappedNames = new Dictionary<string, List<string>>();
			// Groups original names by their shortened form to find collisions.
			foreach (KeyValuePair<string, string> pair in m_shortenedNameMapping)
			{
				List<string> currentList;
				if (!mappedNames.TryGetValue(pair.Value, out currentList))
				{
					currentList = new List<string>();
					mappedNames.Add(pair.Value, currentList);
				}
				currentList.Add(pair.Key);
			}

			foreach (KeyValuePair<string, List<string>> mappingEntry in mappedNames)
			{
				// Colliding names get an ordinal suffix, giving for example ab_cd0 and ab_cd1. The
				// suffix can push a name one or more characters past the limit.
				if (mappingEntry.Value.Count >= 2)
				{
					int num = 0;
					foreach (string element in mappingEntry.Value)
					{
						m_shortenedNameMapping[element] = mappingEntry.Key + num;
						num++;
					}
				}
			}
		}

		private void ShortenDbObjectName(SchemeSimpleObject a_schemeObject)
		{
			if (a_schemeObject.Name.Length <= m_maxDbObjectLength)
			{
				return;
			}

			// A name that appears again in another table keeps the shortening recorded the first
			// time.
			if (m_shortenedNameMapping.ContainsKey(a_schemeObject.Name))
			{
				return;
			}

			string newName = ShortenName(a_schemeObject.Name);
			m_shortenedNameMapping.Add(a_schemeObject.Name, newName);
		}

		/// <summary>
		/// Keeps the first underscore-separated part whole and the first three characters of each
		/// later part. It then trims from the end so the result fits under the limit. For a limit
		/// of 10, "customer_order_lines" gives "customer_ord_lin_", which is cut to "customer_", 9
		/// characters.
		/// </summary>
		private string ShortenName(string a_name)
		{
			string[] parts = a_name.Split(new[] { '_' });
			var sb = new StringBuilder(parts[0]).Append("_");
			for (int i = 1; i < parts.Length; i++)
			{
				sb.Append(su.str.SafeSubstring(parts[i], 0, 3)).Append("_");
			}
			// At least one character is removed, which is the trailing underscore at minimum. The
			// extra +1 keeps the result strictly below the limit.
			int delta = Math.Max(1, sb.Length - m_maxDbObjectLength + 1);
			if (sb.Length > 0)
			{
				sb.Remove(sb.Length - delta, delta);
			}
			return sb.ToString();
		}

		#endregion

		/// <summary>
		/// Metoda generuje definicję klucza głównego tabeli
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected virtual string GenerateTablePK(SchemeTable a_table)
		{
			return string.Empty;
		}

		/// <summary>
		/// Generacja kluczy zewnetrznych tabeli
		/// </summary>
		/// <param name="a_table"></param>
		/// <returns></returns>
		protected virtual string GenerateTableFKs(SchemeTable a_table)
		{
			StringBuilder sb = new StringBuilder();
			foreach (SchemeRelation relation in a_table.Relations)
			{
				// Self-referencing relations are skipped, along with any relation where this table
				// is the primary-key side.
				if (relation.PKTable != a_table)
					sb.AppendLine(GenerateColumnFK(relation));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Generacja SQL czyszczącego klucz glowny tabeli
		/// </summary>
		/// <param name="a_schemeIndex"></param>
		/// <returns></returns>
		protected virtual string GenerateDropTablePrimaryKey(SchemeTable a_schemeIndex)
		{
			return string.Empty;
		}

		/// <summary>
		/// Generacja SQL czyszczącego klucze obce tabeli
		/// </summary>
		/// <param name="a_schemeIndex"></param>
		/// <returns></returns>
		protected virtual string GenerateDropTableForeignKeys(SchemeTable a_schemeIndex)
		{
			return string.Empty;
		}

		/// <summary>
		/// Generacja SQL czyszczący indeks
		/// </summary>
		/// <param name="a_schemeIndex"></param>
		/// <returns></returns>
		protected virtual string GenerateDropIndex(SchemeIndex a_schemeIndex)
		{
			return string.Empty;
		}

		/// <summary>
		/// Generacja SQL Tworzący indeks w bazie danych.
		/// </summary>
		/// <param name="a_schemeIndex"></param>
		/// <returns></returns>
		protected virtual string GenerateCreateIndex(SchemeIndex a_schemeIndex)
		{
			return string.Empty;
		}

		/// <summary>
		/// Generuje całe SQL na podstawie zapisanego schematu
		/// </summary>
		/// <param name="a_scheme"></param>
		/// <returns></returns>
		public string GenerateSchemeSql(SchemeSerializeObject a_scheme)
		{
			return GenerateSchemeSql(a_scheme.Tables);
		}

		/// <summary>
		/// Konwerter typów danych z bazy źródłowej
		/// </summary>
		protected Domain.SqlDataTypeConverter TypeConverter
		{
			get { return m_typeConverter; }
			set { m_typeConverter = value; }
		}

		/// <summary>
		/// Zwraca mapę typów danych docelowej bazy
		/// </summary>
		/// <returns></returns>
		protected abstract SqlDataTypeMap SqlDataTypeMap { get; }

		protected ClientParams.DialectTypes m_sourceDialect;
		protected Domain.SqlDataTypeConverter m_typeConverter;
		private int m_maxDbObjectLength;
		private int m_textFieldLength;

		/// <summary>
		/// Generuje wszystkie pola jako pola tekstowe
		/// </summary>
		public bool OnlyTextFields { get; set; }

		/// <summary>
		/// Wklejenie klucza głownego w kolumnę
		/// </summary>
		public bool InlinePrimaryKeys { get; set; }
		/// <summary>
		/// Czy generować Dropy na tabelach
		/// </summary>
		public bool GenerateDropTables { get; set; }
		/// <summary>
		/// Czy generować kody DDL createów na tabelach
		/// </summary>
		public bool GenerateCreateTables { get; set; }

		/// <summary>
		/// Czy generować obce klucze
		/// </summary>
		public bool GenerateForeignKeys { get; set; }

		/// <summary>
		/// Czy generować komentarze tabel i kolumn
		/// </summary>
		public bool GenerateComments { get; set; }

		/// <summary>
		/// Czy generować primary keysy w sqlu
		/// </summary>
		public bool GeneratePrimaryKeys { get; set; }

		/// <summary>
		/// Czy generować kod SQL tworzący indeksy
		/// </summary>
		public bool GenerateCreateIndexes { get; set; }

		/// <summary>
		/// Czy generować kod SQL usuwający indeksy
		/// </summary>
		public bool GenerateDropIndexes { get; set; }

		/// <summary>
		/// Czy generować kod SQL usuwający obce klucze
		/// </summary>
		public bool GenerateDropForeignKeys { get; set; }

		/// <summary>
		/// Czy generować kod SQL usuwający primary keye
		/// </summary>
		public bool GenerateDropPrimaryKeys { get; set; }

		/// <summary>
		/// Ilosc znaków przy której char ma zostać zamieniony na Varchar celem optymalizacji (np. rozmiar 255)
		/// </summary>
		public int CharToVarcharMinLength { get; set; }

		/// <summary>
		/// Dlugosc pola tekstowego przy zamianie wszystkich pol na tekstowe
		/// </summary>
		public int TextFieldLength
		{
			get { return m_textFieldLength; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", Resources.WartoscMusiBycWiekszaLubR);
				}
				m_textFieldLength = value;
			}
		}
		/// <summary>
		/// Zwraca nazwę dla podanego elementu
		/// </summary>
		/// <param name="a_arg"></param>
		/// <returns></returns>
		public delegate string Selector<T>(T a_arg);

		/// <summary>
		/// Null selector results are skipped without leaving an empty slot, which lets callers
		/// filter while they select.
		/// </summary>
		public string ShortenAndWrapNames<T>(IEnumerable<T> a_enumerable, Selector<T> a_selector)
		{
			StringBuilder sb = new StringBuilder();
			foreach (T element in a_enumerable)
			{
				var value = a_selector(element);
				if (value != null)
				{
					if (sb.Length > 0)
					{
						sb.Append(", ");
					}
					sb.Append(ShortenAndWrapName(value));
				}
			}
			return sb.ToString();
		}

		public string ShortenAndWrapNames(IEnumerable<string> a_enumerable)
		{
			return ShortenAndWrapNames(a_enumerable, a => a);
		}

		public string ShortenAndWrapName(string a_strName)
		{
			return WrapName(ShortenedName(a_strName));
		}

		/// <summary>
		/// The name as the mapping shortens it. Names missing from the mapping, or any name when
		/// shortening is off, stay as they are.
		/// </summary>
		protected string ShortenedName(string a_strName)
		{
			string name;
			if (m_shortenedNameMapping == null || !m_shortenedNameMapping.TryGetValue(a_strName, out name))
			{
				name = a_strName;
			}

			return name;
		}

		/// <summary>
		/// Zwraca opis typu danych o nazwie danej w parametrze
		/// </summary>
		/// <param name="a_name"></param>
		/// <returns></returns>
		protected SqlDataTypeMap.DbTypeInfo GetTypeByName(string a_name)
		{
			foreach (SqlDataTypeMap.DbTypeInfo type in this.SqlDataTypeMap.DbTypes)
			{
				// Case-insensitive match. The first entry in the map wins.
				if (type.Name.ToLower() == a_name.ToLower())
					return type;
			}
			return null;
		}

		/// <summary>
		/// Zwraca ilosc kolumn oznaczonych jako klucz głowny
		/// </summary>
		/// <param name="a_columns"></param>
		/// <returns></returns>
		protected static int CountPKs(IEnumerable<SchemeColumn> a_columns)
		{
			if (a_columns == null)
			{
				return 0;
			}
			int num = 0;
			foreach (SchemeColumn column in a_columns)
			{
				if (column.PrimaryKey)
				{
					num++;
				}
			}
			return num;
		}
	}
}
