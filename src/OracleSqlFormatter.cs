using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
    /// <summary>
    /// Formatter dla Oracle (OracleDBFactory i OracleManagedDBFactory): parametry ":", nazwy ujmowane
    /// w cudzysłów tylko gdy muszą, stronicowanie przez ROWNUM.
    /// </summary>
    public class OracleSqlFormatter : SqlFormatter
    {
        /// <summary>
        /// Nazwa parametru z ROWID wstawionego wiersza - wiążą go fabryki w ReadID.
        /// </summary>
        private const string ROWID_PARAMETER = "ROWIDENTIFIER";

        /// <summary>
        /// Tekst z którymś z tych znaków to wyrażenie (np. "T.POLE ALIAS" z listy pól) albo nazwa już
        /// ujęta - nie ujmujemy go w całości w cudzysłów.
        /// </summary>
        private static readonly char[] Sm_expressionChars = new char[] { '.', '"', '\'' };

        /// <summary>
        /// Zwykły identyfikator Oracle, także kwalifikowany (ALIAS.POLE).
        /// </summary>
        private static readonly Regex Sm_rxIdentifier = new Regex(@"^[A-Za-z][A-Za-z0-9_$#]*(\.[A-Za-z][A-Za-z0-9_$#]*)*$");

        public OracleSqlFormatter(DBClassFactory a_DBClassFactory)
            : base(a_DBClassFactory)
        {
            m_strParamSeparator = ":";
            this.UsingParameters = true;
            StringConcat = "||";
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

        /// <summary>
        /// Oracle nie zna WITH(NOLOCK) (odczyt i tak nie blokuje zapisu) - wskazania z AddWithNolock
        /// są pomijane.
        /// </summary>
        protected override string GetTableList(string a_strSchemaName)
        {
            m_htNoLocks.Clear();
            return base.GetTableList(a_strSchemaName);
        }

        #endregion

        #region Funkcje Stronicowania

        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters)
        {
            return ReturnSelectPagedQuery(a_strCmd, a_nBegin, a_nEnd, a_strFieldID, string.Empty, string.Empty, additionalParameters);
        }

        /// <summary>
        /// Jak w SqlServer2005Formatter: a_nBegin liczony od 0, a_nEnd to numer ostatniego wiersza
        /// (od 1), więc begin 10, end 20 daje wiersze 11..20. Wynik ma dodatkową kolumnę ROWNUMBER.
        /// </summary>
        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, string a_strSortBy, string a_strSortByField, AdditionalParameters additionalParameters)
        {
            if (a_strCmd == null)
                throw new ArgumentNullException("a_strCmd");

            string strCmd = a_strCmd.Trim();

            // ORDER BY przed ostatnim ")" należy do podzapytania - wtedy sortowanie zaczynamy od nowa
            int nOrderIndex = strCmd.LastIndexOf("ORDER BY", StringComparison.OrdinalIgnoreCase);
            bool bHasOrder = nOrderIndex >= 0 && nOrderIndex > strCmd.LastIndexOf(')');

            List<string> listOrder = new List<string>();
            if (!string.IsNullOrEmpty(a_strSortByField))
                listOrder.Add(string.Format("{0} {1}", FormatSortField(a_strSortByField), FormatSortDirection(a_strSortBy)));

            // Klucz na końcu - bez jednoznacznej kolejności ROWNUM daje różne wiersze na kolejnych stronach
            if (!string.IsNullOrEmpty(a_strFieldID)
                && (additionalParameters == null || !additionalParameters.DontAttachPrimaryKeyToOrderBy)
                && !(bHasOrder && strCmd.IndexOf(a_strFieldID, nOrderIndex, StringComparison.OrdinalIgnoreCase) >= 0))
                listOrder.Add(a_strFieldID);

            if (listOrder.Count > 0)
                strCmd += (bHasOrder ? ", " : " ORDER BY ") + string.Join(", ", listOrder);

            // ROWNUM jest nadawany przed sortowaniem, dlatego posortowane zapytanie jest w środku
            return string.Format(
                "SELECT * FROM (SELECT PAGED_A.*, ROWNUM ROWNUMBER FROM ({0}) PAGED_A WHERE ROWNUM <= {1}) WHERE ROWNUMBER >= {2} ORDER BY ROWNUMBER",
                strCmd, a_nEnd, a_nBegin + 1);
        }

        /// <summary>
        /// Zwykły identyfikator zostaje bez zmian (Oracle i tak zamienia go na wielkie litery);
        /// cokolwiek innego ujmujemy w cudzysłów, żeby tekst z zewnątrz nie wszedł do SQL jako wyrażenie.
        /// </summary>
        private static string FormatSortField(string a_strField)
        {
            string strName = a_strField.Trim();
            if (Sm_rxIdentifier.IsMatch(strName))
                return strName;
            if (strName.Length > 1 && strName[0] == '"' && strName[strName.Length - 1] == '"')
                strName = strName.Substring(1, strName.Length - 2);
            // Cudzysłów nie może wystąpić w nazwie Oracle
            return "\"" + strName.Replace("\"", string.Empty) + "\"";
        }

        private static string FormatSortDirection(string a_strSortBy)
        {
            return string.Equals((a_strSortBy ?? string.Empty).Trim(), "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        }

        #endregion

        #region Metody MULTICOMMAND

        /// <summary>
        /// Oracle nie przyjmuje kilku poleceń rozdzielonych ";" w jednej komendzie - kilka poleceń
        /// składamy w anonimowy blok PL/SQL. Pojedyncze polecenie idzie bez bloku, żeby ExecuteNonQuery
        /// zwróciło liczbę zmienionych wierszy (dla bloku liczba ta zależy od dostawcy).
        /// </summary>
        public override bool FillMultiCommand(IDbCommand a_sqlCommand, ArrayList a_arlCommand)
        {
            if (a_arlCommand == null)
                return true;

            if (a_sqlCommand == null)
                throw new ArgumentNullException();

            List<string> listCommands = new List<string>();
            foreach (object obj in a_arlCommand)
            {
                string strCommand = Convert.ToString(obj).Trim().TrimEnd(';').TrimEnd();
                if (strCommand.Length > 0)
                    listCommands.Add(strCommand);
            }

            if (listCommands.Count == 1)
            {
                a_sqlCommand.CommandText = listCommands[0];
                return true;
            }

            StringBuilder sbBlock = new StringBuilder("BEGIN ");
            foreach (string strCommand in listCommands)
                sbBlock.Append(strCommand).Append("; ");
            sbBlock.Append("END;");

            a_sqlCommand.CommandText = sbBlock.ToString();
            return true;
        }

        #endregion

        #region DBdependant methods

        public override string GetCurrentTime()
        {
            return "SYSDATE";
        }

        /// <summary>
        /// Oracle nie ma funkcji ostatniego identyfikatora - fabryki odczytują klucz po ROWID
        /// wstawionego wiersza (GetLastIDSQL).
        /// </summary>
        public override string GetLastId()
        {
            throw new NotSupportedException("Oracle nie ma funkcji zwracającej ostatni identyfikator - użyj GetLastIDSQL (odczyt po ROWID).");
        }

        /// <summary>
        /// Klucz wiersza o ROWID podanym w parametrze ROWIDENTIFIER - OracleDBFactory.ReadID
        /// i OracleManagedDBFactory.ReadID wiążą go ROWID-em zwróconym przez INSERT.
        /// </summary>
        public override string GetLastIDSQL(string a_strTable, string a_strIDField)
        {
            return string.Format("SELECT {0} FROM {1} WHERE ROWID = {2}",
                FormatField(a_strIDField), FormatField(a_strTable), GetParameter(ROWID_PARAMETER));
        }

        /// <summary>
        /// Maps a .NET value to an Oracle literal. Empty values become NULL, and any unlisted type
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
                // Apostrofy podwojone, np. O'Brien -> 'O''Brien' (pusty napis to w Oracle NULL)
                return string.Format("'{0}'", a_oValue.ToString().Replace("'", "''"));
            }
            else if (a_oValue is DBProc)
            {
                return string.Format("{0}", ((DBProc)a_oValue).ProcName.Replace("'", "''"));
            }
            else if (a_oValue is DateTime)
            {
                // Typ DATE przechowuje sekundy - milisekundy są pomijane
                return string.Format("TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS')",
                    ((DateTime)a_oValue).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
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
                // Tak samo jak GetDBParameter fabryk Oracle: 32 cyfry szesnastkowe, wielkie litery
                return string.Format("'{0}'", ((Guid)a_oValue).ToString("N").ToUpper());
            }
            else if (a_oValue is byte || a_oValue is sbyte || a_oValue is short || a_oValue is ushort
                || a_oValue is int || a_oValue is uint || a_oValue is long || a_oValue is ulong)
            {
                return Convert.ToString(a_oValue, CultureInfo.InvariantCulture);
            }
            else if (a_oValue is byte[])
            {
                // RAW jako HEXTORAW, np. {10, 255} -> HEXTORAW('0AFF')
                byte[] barray = (byte[])a_oValue;
                StringBuilder sbRet = new StringBuilder("HEXTORAW('");
                for (int i = 0; i < barray.Length; i++)
                    sbRet.Append(barray[i].ToString("X2"));
                return sbRet.Append("')").ToString();
            }
            else if (a_oValue is bool)
            {
                // Oracle SQL nie ma typu logicznego - 1/0 jak w pozostałych formatterach
                return (bool)a_oValue ? "1" : "0";
            }
            else if (a_oValue is SqlFormatter)
            {
                return "(" + ((SqlFormatter)a_oValue).ReturnSelectQuery() + ")";
            }
            else if (a_oValue is VDBField)
            {
                return FormatField(((VDBField)a_oValue).Name);
            }
            throw new NotSupportedException(string.Format(Resources.BrakObslugiTypu0NapiszJeg, a_oValue.GetType().FullName));
        }

        /// <summary>
        /// Jak w bazowej, ale wyrażeń i nazw już ujętych nie ujmujemy ponownie (lista pól SELECT
        /// przechodzi przez DelimitIfNeeded w całości, np. "T.POLE TPOLE").
        /// </summary>
        public override bool NeedsDelimiters(string a_name)
        {
            if (!string.IsNullOrWhiteSpace(a_name) && a_name.IndexOfAny(Sm_expressionChars) >= 0)
                return false;
            return base.NeedsDelimiters(a_name);
        }

        /// <summary>
        /// "nazwa" - w cudzysłowie Oracle rozróżnia wielkość liter, dlatego ujmujemy tylko nazwy,
        /// które bez tego nie przejdą (IsReservedWord zostaje bazowe).
        /// </summary>
        public override string Delimit(string a_name)
        {
            return "\"" + a_name + "\"";
        }

        #endregion
    }
}
