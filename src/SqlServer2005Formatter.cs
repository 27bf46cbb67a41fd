/*
 * Pages SQL Server queries with ROW_NUMBER, keeping the inherited TOP form only for an unsorted
 * first page, and adds a MERGE dialect on top. The ROW_NUMBER sort list is rebuilt from the
 * query's own trailing ORDER BY, the requested sort field and the key field. That ORDER BY is then
 * cut from the query before it is wrapped as a derived table, where SQL Server rejects it without
 * TOP. SqlServer2008Formatter fills the standard merge hooks with identity-insert toggles and
 * deletion of unmatched target rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vision.DataAccess.DBSchemaInfo;

namespace Vision.DataAccess
{
	internal class SqlServer2005Formatter : SqlServer2000Formatter 
	{
		internal SqlServer2005Formatter(DBClassFactory a_oFactory) : base(a_oFactory)
		{ }

		#region Funkcje Stronicowania

		public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, string a_strSortBy, string a_strSortByField, AdditionalParameters additionalParameters)
		{
			// The first page needs no ROW_NUMBER unless it is sorted by a field; the TOP form is used.
			if (a_nBegin == 0 && string.IsNullOrEmpty(a_strSortByField))
				return base.ReturnSelectPagedQuery(a_strCmd, a_nBegin, a_nEnd, a_strFieldID, a_strSortBy, a_strSortByField, additionalParameters);
			else
			{
				// bo jest rowne 0 dla pierwszego rekordu!
				a_nBegin += 1;

				// znajdz order by
				// numer klauzuli order by
				int obIndex = a_strCmd.LastIndexOf("ORDER BY", StringComparison.CurrentCultureIgnoreCase);
				// tworzymy builder zpsytania
				StringBuilder sbCMDbuilder = new StringBuilder(a_strCmd);
				// Collects the ROW_NUMBER ORDER BY list in order: inner sort items, then the
				// requested sort, then the key field. The key is added unless
				// DontAttachPrimaryKeyToOrderBy is set, and it is still added when the list would
				// otherwise be empty, since ROW_NUMBER needs an order.
				List<string> listBuilder = new List<string>();

				// order by znalezione
				if (obIndex >= 0 && a_strCmd.LastIndexOf(")") < obIndex)
				{
					// The clause counts only when no ')' follows it, so an ORDER BY inside a
					// subquery stays in place; its text runs from after ORDER BY to the end.
					string strInnerSortFull = su.str.SafeSubstring(a_strCmd, (obIndex + "ORDER BY".Length), a_strCmd.Length);

					// czy poszukujemy kropki (wystepowalo a tabelami)
					if (strInnerSortFull.IndexOf('.') > 0)
					{
						// A table prefix is cut at each item's first dot, since the columns are
						// read through the derived table S: ' t.Name, t.Id DESC' gives 'Name' and
						// 'Id DESC'.
						var arrInnerSortParts = strInnerSortFull
													.Split(new[] { "," }, StringSplitOptions
													.RemoveEmptyEntries)
													.Select(strOrderClause => new { strOrderClause, nDotPosition = strOrderClause.IndexOf('.') })
													.Select(a => a.nDotPosition < 0 ? a.strOrderClause : su.str.SafeSubstring(a.strOrderClause, a.nDotPosition + 1, a.strOrderClause.Length))
													.ToList();

						listBuilder.AddRange(arrInnerSortParts);
					}
					else
					{
						listBuilder.Add(strInnerSortFull);
					}

					// The ORDER BY is removed from the command because it would be invalid inside
					// the derived table S.
					sbCMDbuilder.Remove(obIndex, sbCMDbuilder.Length - obIndex);
				}

				// mamy sorta, to mu w koncu dodajmy search	
				if (!string.IsNullOrEmpty(a_strSortByField))
				{
					if (string.IsNullOrEmpty(a_strSortBy))
						a_strSortBy = "ASC";

					// A missing direction has already become ASC, and the field is bracket-quoted
					// before it is added.
					listBuilder.Add(string.Format(
						"{0} {1}", FormatSortField(a_strSortByField), FormatSortDirection(a_strSortBy)));
				}

				// I trzeba dodać jeszcze key przy wybranym polu

				if (additionalParameters == null || !additionalParameters.DontAttachPrimaryKeyToOrderBy || listBuilder.Count == 0)
					listBuilder.Add(a_strFieldID);

                //na zywca query
                string strCommandNowithFormat = sbCMDbuilder.ToString();

                // A leading WITH part is split off so it can precede the outer SELECT; without
                // one, the whole command is wrapped.
                if (!GetWithCommand(strCommandNowithFormat, out string strCmd, out string strWithCommand))
                {
                    strCmd = strCommandNowithFormat;
                }

				// For begin 20 and end 40 the counter is 21, giving TOP 40 and BETWEEN 21 AND 40,
				// which returns rows 21 to 40 in ROW_NUMBER order.
				string strRes = string.Format("{0} SELECT * FROM ( SELECT TOP {1} ROW_NUMBER() OVER (ORDER BY {2}) as RowNumber, * FROM ({3})S )T where T.RowNumber BETWEEN {4} AND {5} ORDER BY T.RowNumber",
											strWithCommand,
											a_nEnd, string.Join(", ",listBuilder), 
											strCmd, a_nBegin, a_nEnd);

				// Drops the leading space left when there is no WITH part.
				return strRes.TrimStart();
			}
		}

		/// <summary>
		/// The first page keeps the TOP form, and later pages go to the ROW_NUMBER overload with no
		/// sort field.
		/// </summary>
		public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters)
		{
			if (a_nBegin == 0)
				return base.ReturnSelectPagedQuery(a_strCmd, a_nBegin, a_nEnd, a_strFieldID, additionalParameters);
			else
				return this.ReturnSelectPagedQuery(a_strCmd, a_nBegin, a_nEnd, a_strFieldID, string.Empty, string.Empty, additionalParameters);
		}

		/// <summary>
		/// Strips one enclosing bracket pair and unescapes ]], then escapes and wraps again, so
		/// Name and [Name] both give [Name] and a]b gives [a]]b].
		/// </summary>
		private static string FormatSortField(string a_strField)
		{
			string strName = a_strField.Trim();
			if (strName.Length > 1 && strName[0] == '[' && strName[strName.Length - 1] == ']')
				strName = strName.Substring(1, strName.Length - 2).Replace("]]", "]");
			return "[" + strName.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Only DESC, trimmed and in any letter case, gives DESC; every other text gives ASC.
		/// </summary>
		private static string FormatSortDirection(string a_strSortBy)
		{
			return string.Equals(a_strSortBy.Trim(), "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
		}

		#endregion
	}

	internal class SqlServer2008Formatter : SqlServer2005Formatter
	{
		internal SqlServer2008Formatter(DBClassFactory a_oFactory) : base(a_oFactory)
		{ }

        public override string ReturnMergeQuery(SchemeTable a_table, string a_sourceName, bool a_insert, bool a_update, bool a_delete)
		{
			return ReturnStandardMergeQuery(a_table, a_sourceName, a_insert, a_update, a_delete);
		}

        /// <summary>
        /// Source rows may carry explicit identity values, so IDENTITY_INSERT is turned on before
        /// the merge and off after it, but only for tables with an identity column.
        /// </summary>
        protected override void Merge_AppendBefore(SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
		{
			if (a_table.IdentityColumn != null)
				a_sbQuery.AppendFormat("SET IDENTITY_INSERT {0} ON;", FormatField(a_table.Name));
		}

        protected override void Merge_AppendAfter(SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
		{
			if (a_table.IdentityColumn != null)
				a_sbQuery.AppendFormat("SET IDENTITY_INSERT {0} OFF;", FormatField(a_table.Name));
		}

        /// <summary>
        /// Deletes target rows that have no match in the source.
        /// </summary>
        protected override void Merge_AppendDelete(SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
		{
			a_sbQuery.Append(" WHEN NOT MATCHED BY SOURCE THEN DELETE");
		}
	}
}
