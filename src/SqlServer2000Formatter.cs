using System;
using System.Collections.Generic;
using System.Text;

namespace Vision.DataAccess
{
	public class SqlServer2000Formatter : SqlServerFormatter 
	{

		public SqlServer2000Formatter(DBClassFactory a_DBClassFactory) : base(a_DBClassFactory)
		{
		}

		#region Funkcje Stronicowania
		public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters)
		{
			string strInnerOrder;
			string strRes = ReturnSelectPagedQueryWOOrder(a_strCmd, a_nBegin, a_nEnd, a_strFieldID, additionalParameters, false, out strInnerOrder);
			if (!string.IsNullOrEmpty(strInnerOrder))
			{
				int nIndex;
                // Upper-casing and padding commas lets the split yield keywords, commas and names
                // as separate tokens.
                string[] arrParts = strInnerOrder.ToUpper().Replace(",", " , ").Split(' ');
				StringBuilder sbOrder = new StringBuilder();
				foreach (string strPart in arrParts)
				{
					// Keywords, commas and empty tokens stay bare; every column name is re-pointed
					// at the outer alias A.
					string strPrefix = (strPart == "ORDER" || strPart == "BY" || strPart == "ASC" || strPart == "DESC" || strPart == "," || strPart == "." || strPart == "") ? "" : "A.";
					nIndex = strPart.LastIndexOf(".");
					// A table prefix is stripped, so "T.NAME" becomes "A.NAME", because the outer
					// query sees only A's columns.
					if (nIndex >= 0 && strPrefix == "A." && strPart.Length > nIndex+1)
						sbOrder.AppendFormat(" {0}{1}", strPrefix, strPart.Substring(nIndex+1));
					else
						sbOrder.AppendFormat(" {0}{1}", strPrefix, strPart);
				}
				// The inner order is empty on the first page, where TOP alone keeps the select's
				// own ORDER BY.
				strRes += " " + sbOrder.ToString();
			}
            return strRes;
		}

		public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, string a_strSortBy, string a_strSortByField, AdditionalParameters additionalParameters)
		{
			//mamy sortowanie, więc ta funkcja będzie najciekawsza
			//przyjmijmy, że mogą być problemy gdy ktoś będzie sortować po pozycji nie będącej w selekcie

			//ale najpierw musimy pobrać wewnętrznego sorta, pochodzącego z selecta - jako referencja do sortowania po numerach wewnątrz

			bool bSorted = !string.IsNullOrEmpty(a_strSortByField) && !string.IsNullOrEmpty(a_strSortBy);
			StringBuilder res = new StringBuilder(ReturnSelectPagedQueryWOOrder(a_strCmd,a_nBegin,a_nEnd,a_strFieldID, additionalParameters, bSorted, out string strInnerOrder));
			//to teraz zależnie od zawartości innera gdy występuje i pola sortowanego,
			//jeżeli występuje a_strSortByField to oczywiście musimy je dodać, po czym doczepić a_strSortBy 
			//niekoniecznie muszą być ustawione obydwa pola, ale jeżeli a_strSortBy jest ustawiony
			//to musi być ustawiony a_strSortByField

			if (bSorted && !string.IsNullOrEmpty(strInnerOrder))
			{
				// If no ORDER BY was carried over, the sort field starts a new clause; otherwise
				// it is appended after a comma.
				bool bPZSort = strInnerOrder.IndexOf("ORDER", StringComparison.OrdinalIgnoreCase) > -1;

				res.AppendFormat("{0} A.{1} {2}", bPZSort ? " ORDER BY" : " , ", FormatSortField(a_strSortByField), FormatSortDirection(a_strSortBy));
			}

			return res.ToString();
		}

		private static string FormatSortField(string a_strField)
		{
			string strName = a_strField.Trim();
			// An already bracketed name is unwrapped first so it is not bracketed twice; "]" is
			// doubled to stay inside the identifier.
			if (strName.Length > 1 && strName[0] == '[' && strName[strName.Length - 1] == ']')
				strName = strName.Substring(1, strName.Length - 2).Replace("]]", "]");
			return "[" + strName.Replace("]", "]]") + "]";
		}

		private static string FormatSortDirection(string a_strSortBy)
		{
			return string.Equals(a_strSortBy.Trim(), "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
		}

		/// <summary>
		/// WO - without order, zwraca zapytanie bez klauzuli order
		/// zwraca order w innerze, który modlewuje (potrzebne, rozbija sie na czesci)
		/// a_bSorted: the caller sorts the page by a field, so the first page is also given as A.
		/// </summary>
		private string ReturnSelectPagedQueryWOOrder(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters, bool a_bSorted, out string a_strInnerOrder)
		{
			if (a_strCmd == null)
				throw new ArgumentNullException();
			StringBuilder sbCmd = new StringBuilder();
			
			string strCmd;

            // A leading WITH part is split off so it can be placed before the outer SELECT.
            if (!GetWithCommand(a_strCmd, out strCmd, out string strWithCommand))
            {
                strCmd = a_strCmd.TrimStart();
            }

			// Drops the leading "SELECT" keyword, six characters; the command is assumed to start
			// with it.
			strCmd = strCmd.Remove(0, 6).TrimStart();

			string strDistinctCommand = null;

			// to robie tylko przy stronocowaniu, aby uproscic obsluge ovName

			if (System.Text.RegularExpressions.Regex.IsMatch(strCmd, "^DISTINCT", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			{
				// Drops "DISTINCT" so it can be re-placed after each new SELECT ahead of TOP.
				strCmd = strCmd.Remove(0, 8).TrimStart();
				strDistinctCommand = "DISTINCT ";
			}

			int nIndex = strCmd.LastIndexOf("ORDER BY", StringComparison.CurrentCultureIgnoreCase);

			// To jest tutaj dlatego, że jak ktoś odpyta o wszystko, to mu z zapytania poszukam w polach
			// i wszystko będzie git

			if (additionalParameters == null || !additionalParameters.DontAttachPrimaryKeyToOrderBy)
			{
				int nBracketIndex = strCmd.LastIndexOf(")");

				// An ORDER BY before the last ")" belongs to a subquery, so the key is appended as
				// the outer order.
				if (nIndex < 0 || (nBracketIndex >= 0 && nIndex < nBracketIndex))
				{
					// Points one past the old end, where the ORDER BY added here starts, so the
					// carried inner order is that clause.
					nIndex = strCmd.Length + 1;
					strCmd = strCmd + " ORDER BY " + a_strFieldID;
				}
				else
				{
					// Appends the key to the existing ORDER BY unless it already appears there,
					// keeping paging order deterministic.
					if (strCmd.IndexOf(a_strFieldID, nIndex, StringComparison.CurrentCultureIgnoreCase) < 0)
						strCmd = strCmd + ", " + a_strFieldID;
				}
			}

			// Pierwsza strona wyswietlenia

			if (a_nBegin == 0)
			{
				sbCmd.AppendFormat(a_bSorted ? "{3}SELECT A.* FROM (SELECT {2}TOP {0} {1})A" : "{3}SELECT {2}TOP {0} {1}", a_nEnd, strCmd, strDistinctCommand, strWithCommand);
				a_strInnerOrder = a_bSorted && nIndex >= 0 ? strCmd.Substring(nIndex) : "";
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				StringBuilder sbWhere = new StringBuilder(" WHERE ");

				if (a_strFieldID == null)
					throw new ArgumentNullException();

				// A composite key "K1,K2" is compared column by column; the leading " AND " (5
				// chars) is cut from both builders.
				if (a_strFieldID.IndexOf(',') > 0)
				{
					foreach (string strFieldID in a_strFieldID.Split(','))
					{
						string strFieldIDtrim = strFieldID.Trim();
						sb.AppendFormat(" AND A.{0} = B.{0}", strFieldIDtrim);
						sbWhere.AppendFormat(" AND B.{0} IS NULL", strFieldIDtrim);
					}
					sb.Remove(0, 5);
					sbWhere.Remove(7, 5);
				}
				else
				{
					sb.AppendFormat("A.{0} = B.{0}", a_strFieldID);
					sbWhere.AppendFormat("B.{0} IS NULL", a_strFieldID);
				}

				// Rows of the first a_nEnd not present in the first a_nBegin: the anti-join keeps
				// the page. Both sides need the same order.
				sbCmd.AppendFormat(
					"{5}SELECT A.* FROM (SELECT {4}TOP {0} {1})A LEFT JOIN (SELECT {4}TOP {2} {1})B ON {3}",
					a_nEnd, strCmd, a_nBegin, sb, strDistinctCommand, strWithCommand);
				sbCmd.Append(sbWhere.ToString());
				// The ORDER BY tail of the inner command is returned so the caller can re-apply it
				// on the outer alias A.
				a_strInnerOrder = nIndex >= 0 ? strCmd.Substring(nIndex) : "";
			}

			return sbCmd.ToString();
		}
		#endregion

	}
}
