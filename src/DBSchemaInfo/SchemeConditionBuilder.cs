/*
 * Builds fragments of SQL Server text from table schema objects: conditions that compare key
 * columns to NULL or to the same columns of a second table, conditions over non-key columns, and
 * SET-style assignment lists. Each public builder first gets a column prefix for each table from
 * CreatePrefix, then takes key or non-key columns from GetColumnsKeyOrRest, and finally formats
 * each column through GenerateBody or GenerateUpdateBody. A prefix is either the alias or a
 * bracketed database.dbo.table path, with the server added only for a second table on another
 * server. The class holds no state, so calls can come in any order.
 */
using System;
using System.Text;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class SchemeConditionBuilder
	{

		/// <summary>
		/// Gives one "prefix[col] IS null" term per key column of the table, joined by the enum
		/// name of a_eConditionType used verbatim as SQL text; a table with no key columns gives an
		/// empty string.
		/// </summary>
		public string GeneratePrimaryKeyCondition(SchemeTable a_odbstFirstTable, string a_strAliasFirst, SQL_RELTYPE a_eConditionType)
		{
			if (a_odbstFirstTable == null) { throw new System.ArgumentNullException(); }
			string l_strPrefix = CreatePrefix(a_odbstFirstTable, a_strAliasFirst, false, false);
			SchemeSimpleObjectCollection<SchemeColumn> l_odbscPrimaryKeys = GetColumnsKeyOrRest(a_odbstFirstTable.Columns, true);
			// The second prefix is null here because the null-condition text has no {3}
			// placeholder, so it is never formatted.
			return GenerateBody(l_odbscPrimaryKeys, l_strPrefix, null, a_eConditionType.ToString(), " IS ", true);
		}


		public string GeneratePrimaryKeyCondition(SchemeTable a_odbstFirstTable, SchemeTable a_odbstSecondTable, string a_strFirstTableAlias, string a_strSecondTableAlias, OP_TYPE a_eOperationtype, SQL_RELTYPE a_eConditionType)
		{
			if (a_odbstFirstTable == null) { throw new System.ArgumentNullException(); }

			bool l_bAliasFirst = a_strFirstTableAlias != null && a_strFirstTableAlias.Length > 0;
			bool l_bAliasSecond = a_strSecondTableAlias != null && a_strSecondTableAlias.Length > 0;
			// IsTheSameServer throws when the second table is null, so both tables are required
			// even though only the first is checked above.
			bool l_bDifferentServer = !IsTheSameServer(a_odbstFirstTable, a_odbstSecondTable);

			// CreatePrefix returns the alias before it looks at the server flag, so this first
			// prefix never carries a server name.
			string l_strCondition1 = CreatePrefix(a_odbstFirstTable, a_strFirstTableAlias, l_bAliasFirst, false);
			string l_strCondition2 = CreatePrefix(a_odbstSecondTable, a_strSecondTableAlias, l_bDifferentServer || l_bAliasSecond, false);
			// Key columns come from the first table only, and the same names are used on the
			// second table's side.
			SchemeSimpleObjectCollection<SchemeColumn> l_odbscPrimaryKeys = GetColumnsKeyOrRest(a_odbstFirstTable.Columns, true);
			return GenerateBody(l_odbscPrimaryKeys, l_strCondition1, l_strCondition2, a_eConditionType.ToString(), ConvertSqlOperationType(a_eOperationtype), false);
		}


		public string GenerateWhere(SchemeTable a_odbstFirstTable, SchemeTable a_odbstSecondTable, SchemeSimpleObjectCollection<SchemeColumn> a_odbscColumnList, string a_strFirstTableAlias, string a_strSecondTableAlias, SQL_RELTYPE a_eCondition, OP_TYPE a_eOperation)
		{
			if (a_odbstFirstTable == null) { throw new System.ArgumentNullException(); }

			bool l_bAliasFirst = a_strFirstTableAlias != null && a_strFirstTableAlias.Length > 0;
			bool l_bAliasSecond = a_strSecondTableAlias != null && a_strSecondTableAlias.Length > 0;
			string l_strCondition1 = CreatePrefix(a_odbstFirstTable, a_strFirstTableAlias, l_bAliasFirst, false);
			// As in the key condition, the second prefix asks for the server part when the
			// servers differ, even if no alias is given.
			string l_strCondition2 = CreatePrefix(a_odbstSecondTable, a_strSecondTableAlias, !IsTheSameServer(a_odbstFirstTable, a_odbstSecondTable) || l_bAliasSecond, false);

			// A supplied column list is still filtered, so key columns in it are dropped and only
			// non-key columns are compared.
			SchemeSimpleObjectCollection<SchemeColumn> l_odbscNotPrimaryKeys = GetColumnsKeyOrRest((a_odbscColumnList == null ? a_odbstFirstTable.Columns : a_odbscColumnList), false);
			return GenerateBody(l_odbscNotPrimaryKeys, l_strCondition1, l_strCondition2, a_eCondition.ToString(), ConvertSqlOperationType(a_eOperation), false);
		}


		/// <summary>
		/// Returns null when either table is missing; otherwise gives "p1[col] = p2[col]" pairs
		/// joined by " , " over non-key columns, with no Substring wrapping for large types.
		/// </summary>
		public string GenerateUpdate(SchemeTable a_odbstFirstTable, SchemeTable a_odbstSecondTable, SchemeSimpleObjectCollection<SchemeColumn> a_odbscColumnList, string a_strAliasFirst, string a_strAliasSecond)
		{
			if (a_odbstFirstTable != null && a_odbstSecondTable != null)
			{
				string l_strCondition1 = CreatePrefix(a_odbstFirstTable, a_strAliasFirst, false, false);
				string l_strCondition2 = CreatePrefix(a_odbstSecondTable, a_strAliasSecond, !IsTheSameServer(a_odbstFirstTable, a_odbstSecondTable), false);

				SchemeSimpleObjectCollection<SchemeColumn> l_odbscNotPrimaryKeys = GetColumnsKeyOrRest((a_odbscColumnList == null ? a_odbstFirstTable.Columns : a_odbscColumnList), false);
				return GenerateUpdateBody(l_odbscNotPrimaryKeys, l_strCondition1, l_strCondition2, " , ", " = ");
			}
			return null;
		}


		/// <summary>
		/// Trace with prefixes "a." and "b.", compare "=", columns Id (int) then Note (TEXT): "
		/// a.[Id] = b.[Id] ", then the link, then " Substring( a.[Note],1,datalength( a.[Note] ) )
		/// = Substring( b.[Note],...) ". An empty column list gives an empty string.
		/// </summary>
		private string GenerateBody(SchemeSimpleObjectCollection<SchemeColumn> a_odbscColumnList, string a_strPrefixFirst, string a_strPrefixSecond, string a_strLink, string a_strCompare, bool a_bNullCondition)
		{
			System.Text.StringBuilder l_odbBody = new System.Text.StringBuilder();
			bool l_bFirst = true;
			foreach (SchemeColumn l_odbSchemeColumn in a_odbscColumnList)
			{
				if (l_bFirst) { l_bFirst = false; }
				else { l_odbBody.Append(a_strLink); }

				if (IsSpecialTypeColumn(l_odbSchemeColumn))
				{
					// For BLOB, TEXT and NTEXT columns each side is wrapped in Substring from 1 to
					// its datalength, so the value is compared through that expression and not as
					// a bare column.
					string l_strSecondText = a_bNullCondition? " null " : "  Substring( {3}[{1}],1,datalength( {3}[{1}] ) ) ";
					l_odbBody.AppendFormat(" Substring( {0}[{1}],1,datalength( {0}[{1}] ) ) {2} " + l_strSecondText, a_strPrefixFirst, l_odbSchemeColumn.Name, a_strCompare, a_strPrefixSecond);
				}
				else
				{
					string l_strSecondText = a_bNullCondition? " null " : " {3}[{1}]  ";
					l_odbBody.AppendFormat(" {0}[{1}] {2} " + l_strSecondText, a_strPrefixFirst, l_odbSchemeColumn.Name, a_strCompare, a_strPrefixSecond);
				}
			}
			return l_odbBody.ToString();
		}

		private string GenerateUpdateBody(SchemeSimpleObjectCollection<SchemeColumn> a_odbscColumnList, string a_strPrefixFirst, string a_strPrefixSecond, string a_strLink, string a_strCompare)
		{
			System.Text.StringBuilder l_odbBody = new System.Text.StringBuilder();
			bool l_bFirst = true;
			foreach (SchemeColumn l_odbSchemeColumn in a_odbscColumnList)
			{
				if (l_bFirst) { l_bFirst = false; }
				else { l_odbBody.Append(a_strLink); }
				l_odbBody.AppendFormat(" {0}[{1}] {2} {3}[{1}] ", a_strPrefixFirst, l_odbSchemeColumn.Name, a_strCompare, a_strPrefixSecond);
			}
			return l_odbBody.ToString();
		}


		/// <summary>
		/// Keeps the input order and returns a new collection of columns whose PrimaryKey flag
		/// equals a_bPrimaryKey; a null list throws when the foreach starts.
		/// </summary>
		public SchemeSimpleObjectCollection<SchemeColumn> GetColumnsKeyOrRest(SchemeSimpleObjectCollection<SchemeColumn> a_odbscClumnList, bool a_bPrimaryKey)
		{
			SchemeSimpleObjectCollection<SchemeColumn> l_odbscColumms = new SchemeSimpleObjectCollection<SchemeColumn>();
			foreach (SchemeColumn l_odbSchemeColumn in a_odbscClumnList)
			{
				if (l_odbSchemeColumn.PrimaryKey == a_bPrimaryKey)
				{
					l_odbscColumms.Add(l_odbSchemeColumn);
				}
			}
			return l_odbscColumms;
		}


		/// <summary>
		/// Example: server S, database D, table T, with the server flag set and the dot kept, gives
		/// "[S].[D].dbo.[T].". A non-empty alias wins outright and gives "alias.", and in that case
		/// a null schema is not checked.
		/// </summary>
		public string CreatePrefix(SchemeTable a_odbstSchema, string a_strAlias, bool a_bWithServer, bool a_bWithoutLastDot)
		{
			string l_strDot = a_bWithoutLastDot ? string.Empty : ".";
			if (a_strAlias != null && a_strAlias.Length > 0) { return a_strAlias + l_strDot; }

			string l_strCondition = string.Empty;
			if (a_odbstSchema == null) { throw new System.ArgumentNullException("Null parameter a_odbstSchema"); }
			if (a_bWithServer) { l_strCondition = "[" + a_odbstSchema.ServerName + "]."; }
			return l_strCondition + "[" + a_odbstSchema.DataBaseName + "].dbo.[" + a_odbstSchema.Name + "]" + l_strDot;
		}


		private bool IsSpecialTypeColumn(SchemeColumn a_odbColumn)
		{
			switch ((int)a_odbColumn.DataType)
			{
				case ((int)SchemeDataType.BLOB): return true;
				case ((int)SchemeDataType.TEXT): return true;
				case ((int)SchemeDataType.NTEXT): return true;
				default: return false;
			}
		}


		/// <summary>
		/// Compares case-insensitively, so "(LOCAL)" and "LocalHost" also map to this machine's
		/// name; any other name is returned unchanged.
		/// </summary>
		private string ConverServerName(string a_strServerName)
		{
			string l_strLocalNames = a_strServerName.ToLower();
			if (l_strLocalNames == "(local)" || l_strLocalNames == "localhost") { return System.Environment.MachineName; }
			return a_strServerName;
		}


		/// <summary>
		/// Only the equality operators map to LIKE forms, after trimming spaces; any other operator
		/// throws with the resource message.
		/// </summary>
		private string ConvertOperatorForSpecialColumn(string a_strOperator)
		{
			switch (a_strOperator.Trim())
			{
				case "=": return "LIKE";
				case "!=": return "NOT LIKE";
				case "<>":  return "NOT LIKE";
				default: throw new System.Exception(Resources.NieObslugiwanyTypPorownania);
			}
		}


		/// <summary>
		/// Only EQUAL and NOT_EQUAL are supported; any other value throws.
		/// </summary>
		public string ConvertSqlOperationType(OP_TYPE a_eOperation)
		{
			switch (a_eOperation)
			{
				case OP_TYPE.EQUAL: return "=";
				case OP_TYPE.NOT_EQUAL: return "<>";
				default: throw new System.Exception(Resources.NieObslugiwanyTypPorownania);
			}
		}


		/// <summary>
		/// Names are compared as exact, case-sensitive strings, so "(local)" and the machine's own
		/// name count as different servers.
		/// </summary>
		public bool IsTheSameServer(SchemeTable a_odbstFirstTable, SchemeTable a_odbstSecondTable)
		{
			if (a_odbstFirstTable == null || a_odbstSecondTable == null) { throw new System.ArgumentNullException(); }
			return a_odbstFirstTable.ServerName == a_odbstSecondTable.ServerName;
		}
	}
}
