/*
 * Renders a whole schema object into a single HTML page as a string. GenerateSchemeHtml writes the
 * head and CSS through GenerateHeader, then a list of all tables with a section per table for its
 * columns, indexes, constraints and relations, and after that the same list and column sections
 * for views. Every section is a table built by GetHtmlTable from rows made of cells: object values
 * are HTML-encoded and bool values are shown as the yes/no resource texts. The CSS class constants
 * at the end link each table element to the style rules written in the head. The page declares
 * windows-1250, which DefaultEncoding also gives, so output written with that encoding matches its
 * own meta tag.
 */
using System;
using System.Text;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class SchemeHtmlGenerator
	{
		/// <summary>
		/// Code page 1250 matches the charset in the meta tag written by GenerateHeader; the two
		/// must be changed together.
		/// </summary>
		public static Encoding DefaultEncoding
		{
			get { return System.Text.Encoding.GetEncoding(1250); }
		}

		/// <summary>
		/// A null scheme gives an empty string with no html at all. Otherwise the closing body and
		/// html tags are always appended, even when there are no tables or views.
		/// </summary>
		public string GenerateSchemeHtml(SchemeSerializeObject a_scheme)
		{
			if (a_scheme == null) return string.Empty;

			StringBuilder sb = new StringBuilder();

			// The head is always written; the return value only decides whether the table list and
			// per-table sections follow.
			if (GenerateHeader(a_scheme, sb))
			{
				sb.Append("<h1>").Append(Resources.SchemeHtmlGenerator_Tables).AppendLine("</h1>");
				sb.AppendLine(GenerateTablesListHtml(a_scheme.Tables.ToArray()));

				// Sections go in this order for each table: columns, indexes, constraints,
				// relations; each helper gives an empty string when its collection is null or
				// empty, so that subsection is left out.
				foreach (SchemeTable t in a_scheme.Tables)
				{
					sb.Append("<h2>").Append(Resources.SchemeHtmlGenerator_GenerateSchemeHtml_Tabela_).Append(t.UniqueName).AppendLine("</h2>");
					sb.Append(GenerateTableColumnsHtml(t));
					sb.Append(GenerateTableIndexesHtml(t));
					sb.Append(GenerateTableConstraintsHtml(t));
					sb.Append(GenerateTableRelationsHtml(t));
				}
			}

			if (a_scheme.Views != null && a_scheme.Views.Count > 0)
			{
				sb.Append("<h1>").Append(Resources.SchemeHtmlGenerator_GenerateSchemeHtml_Views).AppendLine("</h1>");
				// Views go through the same table helpers, so only their name, comment and columns
				// are rendered, and their heading has no label in front of the name.
				sb.AppendLine(GenerateTablesListHtml(a_scheme.Views.ToArray()));

				foreach (SchemeView v in a_scheme.Views)
				{
					sb.AppendFormat("<h2>{0}</h2>\r\n\r\n", v.UniqueName);
					sb.Append(GenerateTableColumnsHtml(v));
				}
			}

			sb.Append("</body></html>");

			return sb.ToString();
		}

		/// <summary>
		/// Writes the html and head tags, one style block with rules for all five table classes,
		/// and a title: the first table's database name, or a resource text when there are no
		/// tables.
		/// </summary>
		private static bool GenerateHeader(SchemeSerializeObject a_scheme, StringBuilder sb)
		{
			sb.AppendLine("<html><head>");
			sb.AppendLine("<meta http-equiv=\"content-type\" content=\"text/html; charset=windows-1250\" />");

			sb.AppendLine("<style type=\"text/css\">");
			PrintTableStyle(sb, TableList);
			PrintTableStyle(sb, TableColumn);
			PrintTableStyle(sb, TableIndices);
			PrintTableStyle(sb, TableRelations);
			PrintTableStyle(sb, TableConstraints);
			sb.AppendLine("</style>");

			sb.Append("<title>");
			bool bHasTables = a_scheme.Tables != null && a_scheme.Tables.Count > 0;
			sb.Append(bHasTables ? a_scheme.Tables[0].DataBaseName : Resources.SchemeHtmlGenerator_GenerateHeader_Schemat_bazy_danych);
			sb.AppendLine("</title></head><body>\r\n");
			return bHasTables;
		}

		/// <summary>
		/// Writes three rules per class: the table itself, its td cells and its th cells, all with
		/// one-pixel black borders and collapsed borders.
		/// </summary>
		private static void PrintTableStyle(StringBuilder sb, string a_className)
		{
			sb.Append(".").Append(a_className).AppendLine(" {border: 1px solid black; margin: 2px; border-collapse: collapse}");
			sb.Append(".").Append(a_className).AppendLine(" td {border: 1px solid black; padding: 2px;font-family:Calibri, Times, sans; font-size:12px}");
			sb.Append(".").Append(a_className).AppendLine(" th {border: 1px solid black; padding: 2px}");
		}

		/// <summary>
		/// The element id uses only the first entry's database name, e.g. "tabs_Sales". Null or
		/// empty input gives an empty string rather than an empty table.
		/// </summary>
		public string GenerateTablesListHtml(SchemeTable[] a_schemeTables)
		{
			if (a_schemeTables == null || a_schemeTables.Length == 0) return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (SchemeTable st in a_schemeTables)
				sb.Append(GetSchemeTableRow(st));

			return GetHtmlTable("tabs_" + a_schemeTables[0].DataBaseName,
				TableList,
				sb.ToString(),
				Resources.SchemeHtmlGenerator_GenerateTablesListHtml_Nazwa, Resources.SchemeHtmlGenerator_GenerateTablesListHtml_COMMENT);

		}

		/// <summary>
		/// The nine header texts must stay in the same order as the nine cells written by
		/// GetSchemeColumnRow, or the columns will not line up.
		/// </summary>
		public string GenerateTableColumnsHtml(SchemeTable a_table)
		{
			if (a_table == null || a_table.Columns == null || a_table.Columns.Count == 0) return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (SchemeColumn sc in a_table.Columns)
				sb.Append(GetSchemeColumnRow(sc));

			StringBuilder sb2 = new StringBuilder();
			sb2.Append("<h3>").Append(Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_Columns).Append("</h3>\r\n");
			sb2.AppendLine(GetHtmlTable("cols_" + a_table.UniqueName,
				TableColumn,
				sb.ToString(),
				Resources.SchemeHtmlGenerator_GenerateTablesListHtml_Nazwa, 
				Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_PrimaryKey,
				Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_TYPE, 
				 Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_NULLABLE, 
				 Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_LENGTH, 
				 Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_PRECISION, 
				 Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_SCALE, 
				 Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_DEFAULT, 
				 Resources.SchemeHtmlGenerator_GenerateTablesListHtml_COMMENT));

			return sb2.ToString();
		}

		/// <summary>
		/// Eight headers here match the eight cells of GetSchemeIndexRow in order.
		/// </summary>
		public string GenerateTableIndexesHtml(SchemeTable a_table)
		{
			if (a_table == null || a_table.Indexes == null || a_table.Indexes.Count == 0) return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (SchemeIndex si in a_table.Indexes)
				sb.Append(GetSchemeIndexRow(si));

			StringBuilder sb2 = new StringBuilder();
			sb2.Append("<h3>").Append(Resources.SchemeHtmlGenerator_GenerateTableIndexesHtml_Indexes).AppendLine("</h3>");
			sb2.AppendLine(GetHtmlTable("idxs_" + a_table.UniqueName,
				TableIndices,
				sb.ToString(),
				Resources.SchemeHtmlGenerator_GenerateTablesListHtml_Nazwa, 
				Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_Columns, 
				Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_TYPE, 
				Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_PrimaryKey, 
				Resources.SchemeHtmlGenerator_GenerateTableIndexesHtml_CLUSTERED, 
				Resources.SchemeHtmlGenerator_GenerateTableIndexesHtml_UNIQUE, 
				Resources.SchemeHtmlGenerator_GenerateTableIndexesHtml_AUTOUPDATE, 
				Resources.SchemeHtmlGenerator_GenerateTablesListHtml_COMMENT));

			return sb2.ToString();
		}

		/// <summary>
		/// Five headers match GetSchemeRelationRow; three of them are fixed English texts, not
		/// resources.
		/// </summary>
		public string GenerateTableRelationsHtml(SchemeTable a_table)
		{
			if (a_table == null || a_table.Relations == null || a_table.Relations.Count == 0) return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (SchemeRelation sr in a_table.Relations)
				sb.Append(GetSchemeRelationRow(sr));

			StringBuilder sb2 = new StringBuilder();
			sb2.Append("<h3>").Append(Resources.SchemeHtmlGenerator_GenerateTableRelationsHtml_Relations).Append("</h3>\r\n");
			sb2.AppendLine(GetHtmlTable("rels_" + a_table.UniqueName,
				TableRelations,
				sb.ToString(),
				Resources.SchemeHtmlGenerator_GenerateTablesListHtml_Nazwa, "FK_TABLE", "PK_COLUMNS", "FK_COLUMNS", Resources.SchemeHtmlGenerator_GenerateTablesListHtml_COMMENT));

			return sb2.ToString();
		}

		/// <summary>
		/// The heading is fixed English text with the table name, unlike the other sections, which
		/// use resource headings.
		/// </summary>
		public string GenerateTableConstraintsHtml(SchemeTable a_table)
		{
			if (a_table == null || a_table.Constraints == null || a_table.Constraints.Count == 0) return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (SchemeConstraint sc in a_table.Constraints)
				sb.Append(GetSchemeConstraintRow(sc));

			StringBuilder sb2 = new StringBuilder();
			sb2.AppendFormat("<h3>Constraints of '{0}'</h3>\r\n", a_table.UniqueName);
			sb2.AppendLine(GetHtmlTable("cons_" + a_table.UniqueName,
				TableConstraints,
				sb.ToString(),
				Resources.SchemeHtmlGenerator_GenerateTablesListHtml_Nazwa, Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_Columns, Resources.SchemeHtmlGenerator_GenerateTableColumnsHtml_TYPE, "CHECK_CLAUSE", Resources.SchemeHtmlGenerator_GenerateTablesListHtml_COMMENT));

			return sb2.ToString();
		}

		private string GetSchemeTableRow(SchemeTable a_table)
		{
			StringBuilder sb = new StringBuilder();

			AppendHtmlCell(sb, a_table.UniqueName);
			AppendHtmlCell(sb, a_table.Comment);

			return GetHtmlRow(sb.ToString());
		}

		/// <summary>
		/// The key cell is filled only for key columns; the other values, including null ones, go
		/// through the object or bool overloads.
		/// </summary>
		private string GetSchemeColumnRow(SchemeColumn a_column)
		{
			StringBuilder sb = new StringBuilder();

			AppendHtmlCell(sb, a_column.Name);
			AppendHtmlCellOnlyTrue(sb, a_column.PrimaryKey);
			AppendHtmlCell(sb, a_column.DataTypeName);
			AppendHtmlCell(sb, a_column.Nullable);
			AppendHtmlCell(sb, a_column.CharMaxLength);
			AppendHtmlCell(sb, a_column.NumericPrecision);
			AppendHtmlCell(sb, a_column.NumericScale);
			AppendHtmlCell(sb, a_column.Default);
			AppendHtmlCell(sb, a_column.Comment);

			return GetHtmlRow(sb.ToString());
		}

		private string GetSchemeIndexRow(SchemeIndex a_index)
		{
			StringBuilder sb = new StringBuilder();

			AppendHtmlCell(sb, a_index.Name);
			// Column names are joined with ", " into one cell, so a null name list throws here.
			AppendHtmlCell(sb, string.Join(", ", a_index.ColumnNames.ToArray()));
			AppendHtmlCell(sb, a_index.Type);
			AppendHtmlCell(sb, a_index.IsPrimaryKey);
			AppendHtmlCell(sb, a_index.IsClustred);
			AppendHtmlCell(sb, a_index.IsUnique);
			AppendHtmlCell(sb, a_index.AutoUpdate);
			AppendHtmlCell(sb, a_index.Comment);

			return GetHtmlRow(sb.ToString());
		}

		private string GetSchemeConstraintRow(SchemeConstraint a_constraint)
		{
			StringBuilder sb = new StringBuilder();

			AppendHtmlCell(sb, a_constraint.Name);
			AppendHtmlCell(sb, string.Join(", ", a_constraint.ColumnNames.ToArray()));
			AppendHtmlCell(sb, a_constraint.ConstraintType);
			AppendHtmlCell(sb, a_constraint.CheckClause);
			AppendHtmlCell(sb, a_constraint.Comment);
			
			return GetHtmlRow(sb.ToString());
		}
			
		private string GetSchemeRelationRow(SchemeRelation a_relation)
		{
			StringBuilder sb = new StringBuilder();

			AppendHtmlCell(sb, a_relation.Name);
			AppendHtmlCell(sb, a_relation.FKTable);
			AppendHtmlCell(sb, string.Join(", ", a_relation.PKColumnNames.ToArray()));
			AppendHtmlCell(sb, string.Join(", ", a_relation.FKColumnNames.ToArray()));
			AppendHtmlCell(sb, a_relation.Comment);

			return GetHtmlRow(sb.ToString());
		}

		/// <summary>
		/// Header cells are written as given, without encoding; when no header texts are passed the
		/// thead is left out, and the rows are inserted as given between the tbody tags.
		/// </summary>
		private string GetHtmlTable(string a_strId, string a_strClass, string a_rows, params string[] a_arrHeaderCells)
		{
			StringBuilder sbHeader = new StringBuilder("<thead>").AppendLine();
			foreach (string cell in a_arrHeaderCells)
				sbHeader.AppendFormat("<th>{0}</th>\r\n", cell);
			sbHeader.AppendLine("</thead>");

			StringBuilder sb = new StringBuilder();
			sb.AppendLine("<table id=\"" + a_strId + "\" class=\"" + a_strClass + "\">");
			sb.Append((a_arrHeaderCells.Length == 0) ? string.Empty : sbHeader.ToString());
			sb.AppendLine("<tbody>").Append(a_rows).AppendLine("</tbody>");
			sb.AppendLine("</table>");
			return sb.ToString();
		}

		private string GetHtmlRow(string a_fields)
		{
			return string.Format("<tr>\r\n{0}</tr>\r\n", a_fields);
		}

		/// <summary>
		/// Values are converted to text and HTML-encoded, so a null value gives an empty cell and
		/// other values use their ToString text.
		/// </summary>
		private void AppendHtmlCell(StringBuilder a_sb, object a_value)
		{
			a_sb.AppendFormat("<td>{0}</td>\r\n", System.Net.WebUtility.HtmlEncode(Convert.ToString(a_value)));
		}

		/// <summary>
		/// Shows the "yes" resource text for true and an empty cell for false, so only true values
		/// stand out.
		/// </summary>
		private void AppendHtmlCellOnlyTrue(StringBuilder a_sb, bool a_value)
		{
			a_sb.AppendFormat("<td>{0}</td>\r\n", a_value ? Resources.SchemeHtmlGenerator_AppendHtmlCell_Tak : string.Empty);
		}

		/// <summary>
		/// Arguments whose static type is bool bind here rather than to the object overload, so
		/// those cells show the yes/no resource texts instead of True and False.
		/// </summary>
		private void AppendHtmlCell(StringBuilder a_sb, bool a_value)
		{
			a_sb.AppendFormat("<td>{0}</td>\r\n", a_value ? Resources.SchemeHtmlGenerator_AppendHtmlCell_Tak : Resources.SchemeHtmlGenerator_AppendHtmlCell_Nie);
		}

		#region Schema table, column, index, constraint
		/// <summary>
		/// Each name is used both as a CSS class in the style block and as the class attribute of
		/// the matching table, so a name changed here stays in step in both places.
		/// </summary>
		private const string TableList = "tableList";
		private const string TableColumn = "tableColumns";
		private const string TableIndices = "tableIndexes";
		private const string TableRelations = "tableRelations";
		private const string TableConstraints = "tableConstraints";
		#endregion
	}
}
