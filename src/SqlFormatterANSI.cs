/*
 * Turns the state held by the SqlFormatter base into ANSI-style SELECT, INSERT and UPDATE text,
 * and renders single CLR values as SQL literals through FormatValue. That state is the field list,
 * table list, joins, relation tree, grouping, ordering and the m_htFields value map.
 * ReturnSelectQuery and FormatValue feed each other: a nested SqlFormatter given as a value, or a
 * join's subquery, is rendered by its own ReturnSelectQuery inside parentheses. INSERT and UPDATE
 * text goes through ChangeParameters before it is returned, and the paging overloads add no row
 * limit in this dialect.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Text;
using Vision.DataAccess.DBSchemaInfo;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
	/// <summary>
	/// Klasa formatująca dla standardu SQL ANSI.
	/// </summary>
	public abstract class SqlFormatterANSI : SqlFormatter 
	{
		protected SqlFormatterANSI(DBClassFactory a_DBClassFactory) : base(a_DBClassFactory)
		{
			m_strParamSeparator = "@";
		}
	
		/// <summary>
		/// Builds the query as fields FROM tables, then one clause per join, then WHERE, GROUP BY
		/// and ORDER BY. The relation is read before the field list is checked, and an empty field
		/// list gives an empty string. ORDER BY is added only when m_bIncludeOrderBy is set.
		/// </summary>
		public override string ReturnSelectQuery()
		{
			StringBuilder sbRes = new StringBuilder();
			StringBuilder sbFields = new StringBuilder(GetFieldList());
			StringBuilder sbRelations = new StringBuilder(m_SqlRelType.GetRelation(this));

			if (sbFields.Length <= 0)
				return string.Empty;

			sbRes.AppendFormat("SELECT {0} FROM {1} ", sbFields.ToString(), GetTableList());

			foreach (Join joinType in m_arlJoins)
			{
				string strJoin = "";
				// A join type outside these three cases leaves strJoin empty, so that clause
				// starts with the table name.
				switch(joinType.m_eJoinType)
				{
					case JoinType.InnerJoin:
						strJoin = "INNER JOIN";
						break;
					case JoinType.LeftJoin:
						strJoin = "LEFT JOIN";
						break;
					case JoinType.RightJoin:
						strJoin = "RIGHT JOIN";
						break;
				}

				// jezeli to nie jest join do tabeli aliasowanej
				if (joinType.m_strTableAlias == null)
				{
					// jezeli nie nie ma podanego m_SqlRelType, czyli jest podane m_strMasterField i m_strSlaveField
					if (joinType.m_SqlRelType == null)
					{
						// to wypisujemy standardowe: {strnazwatabelijoina1} INNER JOIN {strnazwatabelijoina2} ON {strnazwapolamaster} = {strnazwapola2}
						sbRes.AppendFormat("{0} {1} ON {2} = {3} ",
							strJoin, 
							FormatField(joinType.m_strTable), 
							joinType.m_strMasterField, 
							joinType.m_strSlaveField); 
					}
					else
					{
						sbRes.AppendFormat("{0} {1} ON {2}",
							strJoin,
							FormatField(joinType.m_strTable), 
							"("+joinType.m_SqlRelType.GetRelation(this)+")");
					}
				}
				else
				{
					// For an aliased join, the joined source is either the subquery wrapped in
					// parentheses or the formatted table name. The slave field is qualified with
					// the formatted alias, so master T.ID, slave PID and alias X give ON T.ID =
					// X.PID, with X as FormatField writes it.
					string strJoinTable = string.Empty;
					if (joinType.m_SubQuery != null)
					{
						strJoinTable = string.Format("({0})", joinType.m_SubQuery.ReturnSelectQuery());
					}
					else
					{
						strJoinTable = FormatField(joinType.m_strTable);
					}
					// jezeli nie nie ma podanego m_SqlRelType, czyli jest podane m_strMasterField i m_strSlaveField
					if (joinType.m_SqlRelType == null)
					{
						// to wypisujemy {strnazwatabelijoina?} INNER JOIN ({strnazwatabelijoina2} {nazwa alias} ON {strnazwapola1} = {aliasTable}.{strnazwapola2}
						sbRes.AppendFormat("{0} {1} {2} ON {3} = {2}.{4} ",
							strJoin,
							strJoinTable, 
							FormatField(joinType.m_strTableAlias), 
							joinType.m_strMasterField, 
							joinType.m_strSlaveField); 
					}
					else
					{
						sbRes.AppendFormat("{0} {1} {2} ON {3} ",
							strJoin,
							strJoinTable, 
							FormatField(joinType.m_strTableAlias), 
							"("+joinType.m_SqlRelType.GetRelation(this)+") ");
					}
				}
			}
			if (sbRelations.Length > 0)
				sbRes.AppendFormat("WHERE {0}", sbRelations);

			if (m_sbGroupBy.Length > 0)
				sbRes.AppendFormat(" GROUP BY {0}", m_sbGroupBy);

			if (m_bIncludeOrderBy && m_sbOrderBy.Length > 0)
				sbRes.AppendFormat(" ORDER BY {0}", m_sbOrderBy);

			return sbRes.ToString();
		}

		/// <summary>
		/// Throws ArgumentNullException for a null command; otherwise sets its text from
		/// ReturnSelectQuery and then hands the command to InsertParameters.
		/// </summary>
		public override void FillSelectCommand(IDbCommand a_idcCommSelect)
		{
			if (a_idcCommSelect == null)
				throw new ArgumentNullException();
			a_idcCommSelect.CommandText = ReturnSelectQuery();
			InsertParameters(a_idcCommSelect);
		}

		public override string ReturnInsertQuery()
		{
			StringBuilder sbInsert = new StringBuilder("INSERT INTO ");
			StringBuilder sbValues = new StringBuilder(") VALUES (");

			sbInsert.Append(GetTableList()).Append('(');
			// Column names and values come from a single pass over m_htFields, so each name lines
			// up with its value even though Hashtable order is not defined. An empty map gives
			// empty column and value lists.
			IDictionaryEnumerator ide = m_htFields.GetEnumerator();
			if (ide.MoveNext()) {
				sbInsert.Append(ide.Key);
				sbValues.Append(FormatValue(ide.Value));
				while (ide.MoveNext()) {
					sbInsert.Append(", ").Append(ide.Key);
					sbValues.Append(", ").Append(FormatValue(ide.Value));
				}
			}
			sbInsert.Append(sbValues).Append(')');
			ChangeParameters(sbInsert);
			return sbInsert.ToString();
		}

		public override string ReturnUpdateQuery()
		{
			StringBuilder sbFields = new StringBuilder();
			// When the relation is empty no WHERE is written, so the UPDATE applies to every row
			// of the table.
			StringBuilder insideWhere = new StringBuilder(m_SqlRelType.GetRelation(this));
			foreach (string strName in m_htFields.Keys)
			{
				// Each assignment ends with a comma, which EraseLastCharacter is given to drop
				// after the loop.
				sbFields.AppendFormat(" {0} = {1},", strName, FormatValue(m_htFields[strName]));
			}
			EraseLastCharacter(sbFields);
			StringBuilder sbRes = new StringBuilder();
			sbRes.AppendFormat("UPDATE {0} SET {1}",  GetTableList(), sbFields);
			if (insideWhere.Length > 0)
				sbRes.AppendFormat(" WHERE {0}", insideWhere);
			ChangeParameters(sbRes);
			return sbRes.ToString();
		}

		public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters)
		{
			return a_strCmd;
		}

        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, string a_strSortBy, string a_strSortByField, AdditionalParameters additionalParameters)
		{
			return a_strCmd;
		}

		/// <summary>
		/// Checks run in order, so an empty value becomes NULL before its type is looked at.
		/// Strings and chars are quoted with inner quotes doubled, while a DBProc name is only
		/// quote-doubled, not wrapped. Decimals and doubles have a comma replaced by a dot, so 3,5
		/// from a comma culture becomes 3.5. A type not listed throws NotSupportedException naming
		/// the type.
		/// </summary>
		public override string FormatValue(object a_oValue)
		{
			//sprawdzamy czy wartosc jest empty, jezeli jest Null to wstawiamy taka 
			//wartosc. Nie mamy tu znacznikow, bo uwazamy, ze jezeli ktos wstawia stringa 
			//NULL do bazy danych, to chce stringa, a nie NULL. 
			if (IsEmptyValue(a_oValue))
				return "NULL";

			else if (a_oValue is string || a_oValue is char )
				return string.Format("'{0}'",a_oValue.ToString().Replace("'","''"));
			else if (a_oValue is DBProc)
				return string.Format("{0}",((DBProc)a_oValue).ProcName.Replace("'", "''"));
			else if (a_oValue is DateTime)
			{
				// Year, month, day, hour, minute and second are written as plain numbers without
				// padding and passed to CONVERT with style 120; milliseconds are dropped.
				DateTime dtm = (DateTime)a_oValue;
				return string.Format("CONVERT(datetime, '{0}-{1}-{2} {3}:{4}:{5}', 120)",
									 dtm.Year, dtm.Month, dtm.Day, dtm.Hour, dtm.Minute, dtm.Second);
			}
			else if (a_oValue is decimal || a_oValue is double)
				return a_oValue.ToString().Replace(",", ".");
			else if (a_oValue is Guid)
				return string.Format("'{0}'", a_oValue.ToString());
			else if (a_oValue is byte || a_oValue is int || a_oValue is long || a_oValue is short)
				return a_oValue.ToString();
			else if (a_oValue is byte[])
			{
				byte[] bytes = (byte[])a_oValue;
				// Each byte becomes two lowercase hex digits after 0x, so {0x0A, 0xFF} gives
				// 0x0aff and an empty array gives just 0x.
				StringBuilder hex = new StringBuilder("0x");
				for (int i=0; i<bytes.Length; i++)
					hex.Append(bytes[i].ToString("x2"));
				return hex.ToString();
			}
			else if (a_oValue is bool)
				return ((bool)a_oValue == false) ? "0" : "1";  //z uwagi na wykorzystywanie tej metody na wielu serwerach baz danych
															   //wartosci 0/1 są bardziej uniwersalnym zapisem od false/true
			else if (a_oValue is SqlFormatter)
				return ("("+((SqlFormatter)a_oValue).ReturnSelectQuery()+")");
			else if (a_oValue is VDBField)
				return string.Format("[{0}]", ((VDBField)a_oValue).Name);
            else
                throw new NotSupportedException(string.Format(Vision.DataAccess.Properties.Resources.BrakObslugiTypu0NapiszJeg, a_oValue.GetType().FullName));
		}

		#region DBdependant methods

		public override string GetCurrentTime()
		{
			throw new NotImplementedException("Not Implemented Yet");
		}

		public override string GetLastId()
		{
			return string.Empty;
		}

		public override string GetLastIDSQL(string a_strTable,string a_strIDField)
		{
			throw new NotImplementedException("Not Implemented Yet");
		}

		#endregion
	}
}
