/*
 * Builds Firebird SQL from the query state kept by the SqlFormatter base. ReturnSelQuery assembles
 * a SELECT from the fields, tables, joins, relation, grouping and ordering. FillSelectCommand puts
 * that text on a command and passes it to the inherited InsertParameters, while ReturnSelectQuery
 * returns it as a string. FormatValue turns .NET values into Firebird literals, and a nested
 * formatter becomes a parenthesized subquery.
 */
namespace Vision.DataAccess
{
    using System;
    using System.Text;
    using System.Data;
    using System.Data.SqlClient;
    using Vision.DataAccess.Properties;

    public class FirebirdFormatter : SqlFormatter
    {
        public FirebirdFormatter(DBClassFactory a_DBClassFactory)
            : base(a_DBClassFactory)
        {
            // Parameters are marked in the query text with the "@" prefix, and the formatter
            // starts in parameter mode.
            m_strParamSeparator = "@";
            this.UsingParameters = true;
        }

        public override string ReturnSelectQuery()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(ReturnSelQuery());

            if (!UsingParameters2)
                ChangeParameters(sb);

            return sb.ToString();
        }

        public override void FillSelectCommand(IDbCommand a_idcCommSelect)
        {
            if (a_idcCommSelect == null)
                throw new ArgumentNullException();

            StringBuilder sb = new StringBuilder();
            sb.Append(ReturnSelQuery());
            // The text is set on the command before InsertParameters receives it, so the command
            // it gets already carries its finished SQL.
            a_idcCommSelect.CommandText = sb.ToString();
            InsertParameters(a_idcCommSelect);
            
        }

        private string ReturnSelQuery()
        {
            StringBuilder sbQuery = new StringBuilder();
            StringBuilder sbFields = new StringBuilder(this.GetFieldList());
            StringBuilder sbRelation = new StringBuilder(m_SqlRelType.GetRelation(this));

            // With no fields there is no usable SELECT, so an empty string is returned and any
            // joins, relation, grouping and ordering are ignored.
            if (sbFields.Length <= 0)
            {
                return string.Empty;
            }
            // The clause order is fixed: SELECT and FROM, then joins, WHERE, GROUP BY and ORDER
            // BY. With fields "A, B", a table list of T, no joins and relation "X = 1", the result
            // is "SELECT A, B FROM T WHERE X = 1".
            sbQuery.AppendFormat("SELECT {0} FROM {1} ", sbFields, GetTableList());

            AppendJoins(sbQuery);

            if (sbRelation.Length > 0)
                sbQuery.AppendFormat("WHERE {0}", sbRelation);

            if (m_sbGroupBy.Length > 0)
                sbQuery.AppendFormat(" GROUP BY {0}", m_sbGroupBy);

            // ORDER BY is written only when m_bIncludeOrderBy is set and order text exists, so the
            // ordering can stay recorded yet be left out of the query.
            if (m_bIncludeOrderBy && m_sbOrderBy.Length > 0)
                sbQuery.AppendFormat(" ORDER BY {0}", m_sbOrderBy);
            return sbQuery.ToString();
        }

        private void AppendJoins(StringBuilder sbQuery)
        {
            // Joins are emitted in the order they sit in m_arlJoins. Each takes one of four forms,
            // chosen by whether it has an alias and whether it has its own relation.
            foreach (Join oJoin in m_arlJoins)
            {
                string strJoinType = JoinTypeToString(oJoin);

                if (oJoin.m_strTableAlias == null)
                {
                    // Only the table name goes through FormatField here; the master and slave
                    // fields are inserted exactly as given.
                    if (oJoin.m_SqlRelType == null)
                        sbQuery.AppendFormat("{0} {1} ON {2} = {3} ", strJoinType, FormatField(oJoin.m_strTable), oJoin.m_strMasterField, oJoin.m_strSlaveField);
                    else
                        sbQuery.AppendFormat("{0} {1} ON {2}", strJoinType, FormatField(oJoin.m_strTable), "(" + oJoin.m_SqlRelType.GetRelation(this) + ")");
                }
                else
                {
                    string strTableName;

                    if (oJoin.m_SubQuery != null)
                        strTableName = string.Format("({0})", oJoin.m_SubQuery.ReturnSelectQuery());
                    else
                        strTableName = FormatField(oJoin.m_strTable);

                    // With an alias, the slave field is qualified by it. A LeftJoin of table
                    // Orders with alias o, master c.ID and slave CustID gives "LEFT JOIN
                    // FormatField(Orders) FormatField(o) ON c.ID = FormatField(o).CustID ". An
                    // aliased join may name a subquery in place of a table.
                    if (oJoin.m_SqlRelType == null)
                        sbQuery.AppendFormat("{0} {1} {2} ON {3} = {2}.{4} ", strJoinType, strTableName, FormatField(oJoin.m_strTableAlias), oJoin.m_strMasterField, oJoin.m_strSlaveField);
                    else
                        sbQuery.AppendFormat("{0} {1} {2} ON {3} ", strJoinType, strTableName, FormatField(oJoin.m_strTableAlias), "(" + oJoin.m_SqlRelType.GetRelation(this) + ")");
                }

            }
        }

        private static string JoinTypeToString(Join a_join)
        {
            switch (a_join.m_eJoinType)
            {
                case JoinType.InnerJoin:
                    return "INNER JOIN";
                case JoinType.LeftJoin:
                    return "LEFT JOIN";
                case JoinType.RightJoin:
                    return "RIGHT JOIN";
                // Any other join type yields an empty keyword, so that clause begins directly with
                // the table name.
                default:
                    return "";
            }
        }

        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters)
        {
            throw new NotImplementedException();
        }

        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, string a_strSortBy, string a_strSortByField, AdditionalParameters additionalParameters)
        {
            throw new NotImplementedException();
        }

        public override string GetCurrentTime()
        {
            // rdb$database is Firebird's single-row system table, so this returns one row holding
            // the server's current timestamp.
            return "SELECT cast('Now' as timestamp) FROM rdb$database";
        }

        public override string GetLastId()
        {
            return string.Empty;
        }

        public override string FormatValue(object a_oValue)
        {
            // Values that IsEmptyValue accepts become NULL before any type branch is tried.
            if (IsEmptyValue(a_oValue))
            {
                return "NULL";
            }
            else if (a_oValue is System.String || a_oValue is System.Char)
            {
                // Single quotes are doubled for SQL string literals, so O'Brien becomes
                // 'O''Brien'.
                return string.Format("'{0}'", a_oValue.ToString().Replace("'", "''"));
            }
            else if (a_oValue is SqlFormatter.DBProc)
            {
                // A DBProc contributes its procedure name without surrounding quotes, with any
                // single quotes inside it doubled.
                return string.Format("{0}", ((SqlFormatter.DBProc)a_oValue).ProcName.Replace("'", "''"));
            }
            else if (a_oValue is System.DateTime)
            {
                DateTime dt = (DateTime)a_oValue;
                // Firebird timestamp literal to its 1/10000 s, e.g. TIMESTAMP '2024-03-05 07:04:09.1230'.
                return string.Format("TIMESTAMP '{0}'", dt.ToString("yyyy-MM-dd HH:mm:ss.ffff", System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (a_oValue is decimal || a_oValue is System.Double)
            {
                // ToString follows the current culture, so a comma decimal separator is turned
                // into a dot: 1,5 becomes 1.5.
                return a_oValue.ToString().Replace(",", ".");
            }
            else if (a_oValue is Guid)
            {
                return string.Format("'{0}'", a_oValue);
            }
            else if (a_oValue is byte || a_oValue is int || a_oValue is long || a_oValue is Int16)
            {
                // Only byte, int, long and Int16 are written as plain numbers. Other numeric
                // types, such as float or uint, reach the exception at the end.
                return a_oValue.ToString();
            }
            else if (a_oValue is byte[])
            {
                // Bytes become a hexadecimal literal with two lowercase digits per byte: { 10, 255
                // } gives 0x0aff, and an empty array gives just 0x.
                byte[] barray = (byte[])a_oValue;
                System.Text.StringBuilder sbRet = new System.Text.StringBuilder("0x");
                for (int i = 0; i < barray.Length; i++)
                {
                    sbRet.Append(barray[i].ToString("x2"));
                }
                return sbRet.ToString();
            }
            else if (a_oValue is bool)
            {
                if (!(bool)a_oValue)
                    return "0";
                else
                    return "1";
            }
            else if (a_oValue is SqlFormatter)
            {
                return "(" + ((SqlFormatter)a_oValue).ReturnSelectQuery() + ")";
            }
            else if (a_oValue is VDBField)
            {
                return FormatField(((Vision.DataAccess.VDBField)a_oValue).Name);
            }
            // Any type not matched above throws NotSupportedException, with the type's full name
            // in the message.
            throw new System.NotSupportedException(String.Format(Resources.BrakObslugiTypu0NapiszJeg, a_oValue.GetType().FullName));
        }

        public override string GetLastIDSQL(string a_table, string a_idField)
        {
            throw new NotImplementedException();
        }

    }
}
