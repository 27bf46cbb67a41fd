using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
    /// <summary>
    /// Formatter dla MS SQL Server (T-SQL): parametry "@", nazwy ujmowane w [ ], napisy jako N'...'.
    /// SqlServer2000Formatter (a za nim 2005/2008) dziedziczy po nim; jego stronicowanie służy też temu.
    /// </summary>
    public class SqlServerFormatter : SqlFormatter
    {
        /// <summary>
        /// Słowa zarezerwowane T-SQL. Nazwa równa któremuś z nich jest ujmowana w [ ].
        /// </summary>
        private static readonly HashSet<string> Sm_hsReservedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ADD", "ALL", "ALTER", "AND", "ANY", "AS", "ASC", "AUTHORIZATION", "BACKUP", "BEGIN", "BETWEEN",
            "BREAK", "BROWSE", "BULK", "BY", "CASCADE", "CASE", "CHECK", "CHECKPOINT", "CLOSE", "CLUSTERED",
            "COALESCE", "COLLATE", "COLUMN", "COMMIT", "COMPUTE", "CONSTRAINT", "CONTAINS", "CONTAINSTABLE",
            "CONTINUE", "CONVERT", "CREATE", "CROSS", "CURRENT", "CURRENT_DATE", "CURRENT_TIME",
            "CURRENT_TIMESTAMP", "CURRENT_USER", "CURSOR", "DATABASE", "DBCC", "DEALLOCATE", "DECLARE",
            "DEFAULT", "DELETE", "DENY", "DESC", "DISK", "DISTINCT", "DISTRIBUTED", "DOUBLE", "DROP", "DUMP",
            "ELSE", "END", "ERRLVL", "ESCAPE", "EXCEPT", "EXEC", "EXECUTE", "EXISTS", "EXIT", "EXTERNAL",
            "FETCH", "FILE", "FILLFACTOR", "FOR", "FOREIGN", "FREETEXT", "FREETEXTTABLE", "FROM", "FULL",
            "FUNCTION", "GOTO", "GRANT", "GROUP", "HAVING", "HOLDLOCK", "IDENTITY", "IDENTITY_INSERT",
            "IDENTITYCOL", "IF", "IN", "INDEX", "INNER", "INSERT", "INTERSECT", "INTO", "IS", "JOIN", "KEY",
            "KILL", "LEFT", "LIKE", "LINENO", "LOAD", "MERGE", "NATIONAL", "NOCHECK", "NONCLUSTERED", "NOT",
            "NULL", "NULLIF", "OF", "OFF", "OFFSETS", "ON", "OPEN", "OPENDATASOURCE", "OPENQUERY",
            "OPENROWSET", "OPENXML", "OPTION", "OR", "ORDER", "OUTER", "OVER", "PERCENT", "PIVOT", "PLAN",
            "PRECISION", "PRIMARY", "PRINT", "PROC", "PROCEDURE", "PUBLIC", "RAISERROR", "READ", "READTEXT",
            "RECONFIGURE", "REFERENCES", "REPLICATION", "RESTORE", "RESTRICT", "RETURN", "REVERT", "REVOKE",
            "RIGHT", "ROLLBACK", "ROWCOUNT", "ROWGUIDCOL", "RULE", "SAVE", "SCHEMA", "SECURITYAUDIT", "SELECT",
            "SESSION_USER", "SET", "SETUSER", "SHUTDOWN", "SOME", "STATISTICS", "SYSTEM_USER", "TABLE",
            "TABLESAMPLE", "TEXTSIZE", "THEN", "TO", "TOP", "TRAN", "TRANSACTION", "TRIGGER", "TRUNCATE",
            "TSEQUAL", "UNION", "UNIQUE", "UNPIVOT", "UPDATE", "UPDATETEXT", "USE", "USER", "VALUES", "VARYING",
            "VIEW", "WAITFOR", "WHEN", "WHERE", "WHILE", "WITH", "WRITETEXT"
        };

        /// <summary>
        /// Tekst z którymś z tych znaków to wyrażenie (np. "T.POLE ALIAS" z listy pól) albo nazwa już
        /// ujęta - nie ujmujemy go w całości w [ ].
        /// </summary>
        private static readonly char[] Sm_expressionChars = new char[] { '.', '[', ']', '\'', '"' };

        public SqlServerFormatter(DBClassFactory a_DBClassFactory)
            : base(a_DBClassFactory)
        {
            m_strParamSeparator = "@";
            this.UsingParameters = true;
        }

        #region SELECT

        /// <summary>
        /// When UsingParameters2 is false, the parameter markers are replaced in the text, giving a
        /// plain SQL string.
        /// </summary>
        public override string ReturnSelectQuery()
        {
            StringBuilder sb = new StringBuilder(BuildSelectQuery());

            if (!UsingParameters2)
                ChangeParameters(sb);

            return sb.ToString();
        }

        /// <summary>
        /// Sets the command text and then attaches the collected parameters (the list is cleared).
        /// </summary>
        public override void FillSelectCommand(IDbCommand a_idcCommSelect)
        {
            if (a_idcCommSelect == null)
                throw new ArgumentNullException();

            a_idcCommSelect.CommandText = BuildSelectQuery();
            InsertParameters(a_idcCommSelect);
        }

        #endregion

        #region Funkcje Stronicowania

        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters)
        {
            return new SqlServer2000Formatter(m_ParentDBFactory).ReturnSelectPagedQuery(a_strCmd, a_nBegin, a_nEnd, a_strFieldID, additionalParameters);
        }

        /// <summary>
        /// Ogólny SQL Server ma dialekt MsSql2000, więc stronicuje jak SqlServer2000Formatter: pierwszą
        /// stronę przez TOP, dalsze przez złączenie dwóch TOP.
        /// </summary>
        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, string a_strSortBy, string a_strSortByField, AdditionalParameters additionalParameters)
        {
            return new SqlServer2000Formatter(m_ParentDBFactory).ReturnSelectPagedQuery(a_strCmd, a_nBegin, a_nEnd, a_strFieldID, a_strSortBy, a_strSortByField, additionalParameters);
        }

        /// <summary>
        /// Oddziela początkowe WITH (jedno lub kilka CTE rozdzielonych przecinkami) od SELECT, przed
        /// którym stoi. a_strWith kończy się spacją, a_strSelect zaczyna się od SELECT. Bez WITH na
        /// początku zwraca false, a_strSelect = a_strCmd i a_strWith = "".
        /// </summary>
        protected bool GetWithCommand(string a_strCmd, out string a_strSelect, out string a_strWith)
        {
            a_strSelect = a_strCmd;
            a_strWith = string.Empty;

            if (string.IsNullOrEmpty(a_strCmd))
                return false;

            string strCmd = a_strCmd.TrimStart();
            // ";WITH" - średnik chroniący CTE przed poprzednim poleceniem
            int nStart = 0;
            if (strCmd.Length > 0 && strCmd[0] == ';')
                nStart = 1;
            while (nStart < strCmd.Length && char.IsWhiteSpace(strCmd[nStart]))
                nStart++;

            if (string.Compare(strCmd, nStart, "WITH", 0, 4, StringComparison.OrdinalIgnoreCase) != 0
                || strCmd.Length <= nStart + 4 || IsIdentifierChar(strCmd[nStart + 4]))
                return false;

            int nDepth = 0;
            int i = nStart + 4;
            while (i < strCmd.Length)
            {
                char c = strCmd[i];
                if (c == '\'')
                    i = SkipQuoted(strCmd, i, '\'');
                else if (c == '[')
                    i = SkipQuoted(strCmd, i, ']');
                else if (c == '"')
                    i = SkipQuoted(strCmd, i, '"');
                else if (c == '-' && i + 1 < strCmd.Length && strCmd[i + 1] == '-')
                {
                    int nEnd = strCmd.IndexOf('\n', i);
                    i = nEnd < 0 ? strCmd.Length : nEnd + 1;
                }
                else if (c == '/' && i + 1 < strCmd.Length && strCmd[i + 1] == '*')
                {
                    int nEnd = strCmd.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = nEnd < 0 ? strCmd.Length : nEnd + 2;
                }
                else if (c == '(')
                {
                    nDepth++;
                    i++;
                }
                else if (c == ')')
                {
                    nDepth--;
                    i++;
                }
                else if (nDepth == 0 && !IsIdentifierChar(strCmd[i - 1])
                    && string.Compare(strCmd, i, "SELECT", 0, 6, StringComparison.OrdinalIgnoreCase) == 0
                    && (i + 6 >= strCmd.Length || !IsIdentifierChar(strCmd[i + 6])))
                {
                    // Pierwszy SELECT poza nawiasami to zapytanie główne - CTE są zawsze w nawiasach
                    a_strWith = strCmd.Substring(0, i).TrimEnd() + " ";
                    a_strSelect = strCmd.Substring(i);
                    return true;
                }
                else
                    i++;
            }

            return false;
        }

        /// <summary>
        /// Zwraca pozycję za znakiem zamykającym; podwojony znak zamykający (np. '' albo ]]) jest
        /// częścią tekstu.
        /// </summary>
        private static int SkipQuoted(string a_strText, int a_nStart, char a_cClose)
        {
            int i = a_nStart + 1;
            while (i < a_strText.Length)
            {
                if (a_strText[i] == a_cClose)
                {
                    if (i + 1 < a_strText.Length && a_strText[i + 1] == a_cClose)
                        i += 2;
                    else
                        return i + 1;
                }
                else
                    i++;
            }
            return a_strText.Length;
        }

        private static bool IsIdentifierChar(char a_c)
        {
            return char.IsLetterOrDigit(a_c) || a_c == '_' || a_c == '@' || a_c == '#' || a_c == '$';
        }

        #endregion

        #region DBdependant methods

        public override string GetCurrentTime()
        {
            return "GETDATE()";
        }

        /// <summary>
        /// Identyfikator wstawiony w bieżącym zakresie (wyzwalacze go nie zmieniają).
        /// </summary>
        public override string GetLastId()
        {
            return "SCOPE_IDENTITY()";
        }

        /// <summary>
        /// SqlDBFactory.ExecuteInsert dokleja to zapytanie po "INSERT ...;" w tej samej paczce, więc
        /// SCOPE_IDENTITY() widzi wstawiony wiersz. Wynik jest typu numeric - DataAccess sam
        /// konwertuje go na int/long.
        /// </summary>
        public override string GetLastIDSQL(string a_strTable, string a_strIDField)
        {
            return "SELECT " + GetLastId();
        }

        /// <summary>
        /// Maps a .NET value to a T-SQL literal. Empty values become NULL, and any unlisted type
        /// throws NotSupportedException.
        /// </summary>
        public override string FormatValue(object a_oValue)
        {
            if (IsEmptyValue(a_oValue))
            {
                return "NULL";
            }
            else if (a_oValue is string || a_oValue is char)
            {
                // N'...' - literał unicode; apostrofy podwojone, np. O'Brien -> N'O''Brien'
                return string.Format("N'{0}'", a_oValue.ToString().Replace("'", "''"));
            }
            else if (a_oValue is DBProc)
            {
                return string.Format("{0}", ((DBProc)a_oValue).ProcName.Replace("'", "''"));
            }
            else if (a_oValue is DateTime)
            {
                // 'yyyyMMdd HH:mm:ss.fff' nie zależy od SET DATEFORMAT ani języka sesji
                return "'" + ((DateTime)a_oValue).ToString("yyyyMMdd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            }
            else if (a_oValue is DateTimeOffset)
            {
                return "'" + ((DateTimeOffset)a_oValue).ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz", CultureInfo.InvariantCulture) + "'";
            }
            else if (a_oValue is decimal)
            {
                return ((decimal)a_oValue).ToString(CultureInfo.InvariantCulture);
            }
            else if (a_oValue is double)
            {
                return ((double)a_oValue).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (a_oValue is float)
            {
                return ((float)a_oValue).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (a_oValue is Guid)
            {
                return string.Format("'{0}'", a_oValue);
            }
            else if (a_oValue is byte || a_oValue is sbyte || a_oValue is short || a_oValue is ushort
                || a_oValue is int || a_oValue is uint || a_oValue is long || a_oValue is ulong)
            {
                return Convert.ToString(a_oValue, CultureInfo.InvariantCulture);
            }
            else if (a_oValue is byte[])
            {
                // Bajty jako literał binarny, np. {10, 255} -> 0x0aff
                byte[] barray = (byte[])a_oValue;
                StringBuilder sbRet = new StringBuilder("0x");
                for (int i = 0; i < barray.Length; i++)
                    sbRet.Append(barray[i].ToString("x2"));
                return sbRet.ToString();
            }
            else if (a_oValue is bool)
            {
                return (bool)a_oValue ? "1" : "0";
            }
            else if (a_oValue is SqlFormatter)
            {
                return "(" + ((SqlFormatter)a_oValue).ReturnSelectQuery() + ")";
            }
            else if (a_oValue is VDBField)
            {
                return Delimit(((VDBField)a_oValue).Name);
            }
            throw new NotSupportedException(string.Format(Resources.BrakObslugiTypu0NapiszJeg, a_oValue.GetType().FullName));
        }

        public override bool IsReservedWord(string aWord)
        {
            return aWord != null && Sm_hsReservedWords.Contains(aWord.Trim());
        }

        /// <summary>
        /// Jak w bazowej, ale wyrażeń i nazw już ujętych nie ujmujemy ponownie (lista pól SELECT
        /// przechodzi przez DelimitIfNeeded w całości, np. "[T].POLE TPOLE").
        /// </summary>
        public override bool NeedsDelimiters(string a_name)
        {
            if (!string.IsNullOrWhiteSpace(a_name) && a_name.IndexOfAny(Sm_expressionChars) >= 0)
                return false;
            return base.NeedsDelimiters(a_name);
        }

        /// <summary>
        /// [nazwa]; "]" w nazwie jest podwajany.
        /// </summary>
        public override string Delimit(string a_name)
        {
            return "[" + a_name.Replace("]", "]]") + "]";
        }

        #endregion
    }
}
