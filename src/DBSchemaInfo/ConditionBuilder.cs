/*
 * Builds T-SQL text that compares the columns of one table or view with those of another, or with
 * NULL, for use in WHERE and UPDATE statements. Each public generator turns its tables into column
 * prefixes with CreatePrefix and picks either the key columns or the non-key columns with
 * GetColumnsKeyOrRest. It then hands them to GenerateBody or GenerateUpdateBody, which join one
 * comparison per column with the given connective. IsTheSameServer decides whether the second
 * prefix carries a server name. Columns of the NChar, NText and NumericText types are compared
 * through a Substring/datalength expression instead of directly. The class keeps no state, so one
 * instance can serve any number of calls in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Vision.DataAccess.DBSchema;
using Vision.Core;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{

    [Obsolete("Korzystaj z nowych obiektów do schematów baz danych: ISchemeInfo")]
    class ConditionBuilder
    {
        public ConditionBuilder()
        {
        }

        /// <summary>
        /// Generuje warunek na klucz glowny pierwszej tabeli
        /// </summary>
        /// <param name="a_odbstFirstTable">pierwsza tabela/widok do porównania wierszy</param>
        /// <param name="a_strAliasFirst">alias tabeli/widoku w zapytaniu</param>
        public string GeneratePrimaryKeyCondition(OleDBSchemaTable a_odbstFirstTable, string a_strAliasFirst, SQL_RELTYPE a_eConditionType)
        {
            if (a_odbstFirstTable == null)
            {
                throw new ArgumentNullException();
            }

            string strPrefix = CreatePrefix(a_odbstFirstTable, a_strAliasFirst, false, false);
            OleDBSchemaColumn[] odbscColumnList = GetColumnsKeyOrRest(a_odbstFirstTable.Columns, true);

            // Tests every primary-key column for NULL, joined by the enum member name of
            // a_eConditionType. For key column Id of table Orders in database Sales with no alias,
            // the result has the form [Sales].dbo.[Orders].[Id] IS null. A table with no key
            // columns yields an empty string.
            return GenerateBody(odbscColumnList, strPrefix, null, a_eConditionType.ToString(), " IS ", true);
        }

        /// <summary>
        /// Generuje warunek na klucz glowny pierwszej i drugiej tabeli
        /// </summary>
        /// <param name="a_odbstFirstTable">pierwsza tabela</param>
        /// <param name="a_odbstSecondTable">druga tabela</param>
        /// <param name="a_strFirstTableAlias">alias pierwszej tabeli</param>
        /// <param name="a_strSecondTableAlias">alias drugiej tabeli</param>
        /// <param name="a_eOperationtype">operator do uzyta z miedzy wartosciami</param>
        /// <param name="a_eConditionType">oprator do uzycia pomiedzy operacjami</param>
        public string GeneratePrimaryKeyCondition(OleDBSchemaTable a_odbstFirstTable, OleDBSchemaTable a_odbstSecondTable, string a_strFirstTableAlias, string a_strSecondTableAlias, OP_TYPE a_eOperationtype, SQL_RELTYPE a_eConditionType)
        {
            // IsTheSameServer throws ArgumentNullException when either table is null, so a null
            // second table also fails before any text is built.
            if (a_odbstFirstTable == null)
            {
                throw new ArgumentNullException();
            }

            bool bFirstAlias = !(a_strFirstTableAlias == null || a_strFirstTableAlias.Length <= 0);
            bool bSecondAlias = !(a_strSecondTableAlias == null || a_strSecondTableAlias.Length <= 0);
            //jezeli podano inna baze to zawsze trzeba podawac serwer tej bazy
            bool bServer = !IsTheSameServer(a_odbstFirstTable, a_odbstSecondTable);

            string strPrefixFirst = CreatePrefix(a_odbstFirstTable, a_strFirstTableAlias, bFirstAlias, false);
            // Inside CreatePrefix a non-empty alias wins over the flag, so the server name appears
            // only when the servers differ and no alias is given. Example: first table on S1,
            // second table T2 in Db2 on S2, no aliases gives [S2].[Db2].dbo.[T2].
            string strPrefixSecond = CreatePrefix(a_odbstSecondTable, a_strSecondTableAlias, bServer || bSecondAlias, false);

            // Only the key columns of the first table are used, and GenerateBody puts the same
            // column name on both sides, so the second table must have columns with those names.
            OleDBSchemaColumn[] odbscColumnList = GetColumnsKeyOrRest(a_odbstFirstTable.Columns, true);
            // Example with aliases a and b, EQUAL and key columns K1, K2: a.[K1] = b.[K1], then
            // the relation name, then a.[K2] = b.[K2].
            return GenerateBody(odbscColumnList, strPrefixFirst, strPrefixSecond, a_eConditionType.ToString(), ConvertSqlOperationType(a_eOperationtype), false);
        }

        /// <summary>
        /// Generuje warunek where po wybranych kolumnach
        /// </summary>
        /// <param name="a_odbstFirstTable">tabela/widok</param>
        /// <param name="a_odbstSecondTable">tabela/widok</param>
        /// <param name="a_odbscColumnList">lista kolumn do wyboru</param>
        /// <param name="a_strFirstTableAlias">alias pierwszej tabeli</param>
        /// <param name="a_strSecondTableAlias">alias drugiej tabeli</param>
        /// <param name="a_eCondition">oprator do uzycia pomiedzy operacjami</param>
        /// <param name="a_eOperation">operator do uzyta z miedzy wartosciami</param>
        public string GenerateWhere(OleDBSchemaTable a_odbstFirstTable, OleDBSchemaTable a_odbstSecondTable, OleDBSchemaColumn[] a_odbscColumnList, string a_strFirstTableAlias, string a_strSecondTableAlias, SQL_RELTYPE a_eCondition, OP_TYPE a_eOperation)
        {
            if (a_odbstFirstTable == null)
            {
                throw new ArgumentNullException();
            }

            bool bFirstAlias = !(a_strFirstTableAlias == null || a_strFirstTableAlias.Length <= 0);
            bool bSecondAlias = !(a_strSecondTableAlias == null || a_strSecondTableAlias.Length <= 0);

            string strPrefixFirst = CreatePrefix(a_odbstFirstTable, a_strFirstTableAlias, bFirstAlias, false);
            //jezeli podano inna baze to zawsze trzba podawac serwer tej bazy
            bool bServer = !IsTheSameServer(a_odbstFirstTable, a_odbstSecondTable);
            string strPrefixSecond = CreatePrefix(a_odbstSecondTable, a_strSecondTableAlias, bServer || bSecondAlias, false);

            // A null list means all columns of the first table. Either way only non-key columns
            // survive the filter on the next line, so key columns passed in the list are dropped.
            OleDBSchemaColumn[] odbscColumns = a_odbscColumnList == null ? a_odbstFirstTable.Columns : a_odbscColumnList;
            OleDBSchemaColumn[] odbscColumnList = GetColumnsKeyOrRest(odbscColumns, false);

            // If no non-key column remains, the condition is an empty string.
            return GenerateBody(odbscColumnList, strPrefixFirst, strPrefixSecond, a_eCondition.ToString(), ConvertSqlOperationType(a_eOperation), false);
        }

        public string GenerateUpdate(OleDBSchemaTable a_odbstFirstTable, OleDBSchemaTable a_odbstSecondTable, OleDBSchemaColumn[] a_odbscColumnList, string a_strAliasFirst, string a_strAliasSecond)
        {
            // Returns null instead of throwing when either table is null, unlike the other
            // generators.
            if (a_odbstFirstTable != null && a_odbstSecondTable != null)
            {
                string strPrefixFirst = CreatePrefix(a_odbstFirstTable, a_strAliasFirst, false, false);

                //jezeli podano inna baze to zawsze trzeba podawac serwer tej bazy
                bool bServer = !IsTheSameServer(a_odbstFirstTable, a_odbstSecondTable);
                string strPrefixSecond = CreatePrefix(a_odbstSecondTable, a_strAliasSecond, bServer, false);

                OleDBSchemaColumn[] odbscColumns = a_odbscColumnList == null ? a_odbstFirstTable.Columns : a_odbscColumnList;
                OleDBSchemaColumn[] odbscColumnList = GetColumnsKeyOrRest(odbscColumns, false);

                // Gives a SET-list of the form a.[X] = b.[X] , a.[Y] = b.[Y] for the non-key
                // columns, so the first table receives values from the second.
                return GenerateUpdateBody(odbscColumnList, strPrefixFirst, strPrefixSecond, " , ", " = ");
            }

            return null;
        }

        /// <param name="a_odbscColumnList">lista kolumn do generowania</param>
        /// <param name="a_strPrefixFirst">prefix kolumn pierwszej tabeli</param>
        /// <param name="a_strPrefixSecond">prefix kolumn drugiej tabeli</param>
        /// <param name="a_strLink">rodzaj laczenia (AND/OR)</param>
        /// <param name="a_strCompare">rodzaj porównania (= ,!=, <> etc.)</param>
        private string GenerateBody(OleDBSchemaColumn[] a_odbscColumnList, string a_strPrefixFirst, string a_strPrefixSecond, string a_strLink, string a_strCompare, bool a_bNullCondition)
        {
            StringBuilder sb = new StringBuilder();
            // bFirst keeps the link text between items only, never before the first: two columns
            // give item1 + link + item2.
            bool bFirst = true;

            foreach (OleDBSchemaColumn odbColmn in a_odbscColumnList)
            {
                if (bFirst == true)
                {
                    bFirst = false;
                }
                else
                {
                    sb.Append(a_strLink);
                }

                if (IsSpecialTypeColumn(odbColmn))
                {
                    // With a_bNullCondition the right side is the literal null and
                    // a_strPrefixSecond is ignored. Otherwise {3} becomes the second prefix and
                    // {1} repeats the column name.
                    string strSnd = a_bNullCondition ? " null " : "  Substring( {3}[{1}],1,datalength( {3}[{1}] ) ) ";

                    // Both sides are wrapped as Substring(col,1,datalength(col)), so the
                    // comparison runs on that expression rather than on the raw column. The
                    // operator text is used unchanged.
                    sb.AppendFormat(" Substring( {0}[{1}],1,datalength( {0}[{1}] ) ) {2} " + strSnd,
                        a_strPrefixFirst, odbColmn.Name, a_strCompare, a_strPrefixSecond);
                }
                else
                {
                    string strSnd = a_bNullCondition ? " null " : " {3}[{1}]  ";
                    sb.AppendFormat(" {0}[{1}] {2} " + strSnd, a_strPrefixFirst, odbColmn.Name, a_strCompare, a_strPrefixSecond);
                }
            }

            return sb.ToString();
        }

        private string GenerateUpdateBody(OleDBSchemaColumn[] a_odbscColumnList, string a_strPrefixFirst, string a_strPrefixSecond, string a_strLink, string a_strCompare)
        {
            StringBuilder sb = new StringBuilder();
            bool bFirst = true;

            foreach (OleDBSchemaColumn odbColmn in a_odbscColumnList)
            {
                if (bFirst == true)
                {
                    bFirst = false;
                }
                else
                {
                    sb.Append(a_strLink);
                }

                // Unlike GenerateBody, there is no special-type wrapping and no NULL mode: every
                // column becomes prefixFirst[col] compare prefixSecond[col].
                sb.AppendFormat(" {0}[{1}] {2} {3}[{1}] ", a_strPrefixFirst, odbColmn.Name, a_strCompare, a_strPrefixSecond);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Zwraca kolumne która jest primary lub te ktore nie sa
        /// </summary>
        /// <param name="a_odbscClumnList">lista kolumn do wyboru</param>
        /// <param name="a_bPrimaryKey">czy szukamy primary</param>
        /// <returns>tablice kluczy ktore maja pole Primary ustawione na true</returns>
        private OleDBSchemaColumn[] GetColumnsKeyOrRest(OleDBSchemaColumn[] a_odbscClumnList, bool a_bPrimaryKey)
        {
            ArrayList lsColumns = new ArrayList();

            foreach (OleDBSchemaColumn odbscColumn in a_odbscClumnList)
            {
                // Exact match on the flag: true keeps only key columns and false keeps only the
                // rest, so the two modes split a list without overlap and keep its order. A null
                // list throws NullReferenceException in the foreach.
                if (odbscColumn.PrimaryKey == a_bPrimaryKey)
                {
                    lsColumns.Add(odbscColumn);
                }
            }

            OleDBSchemaColumn[] odbscColumns = new OleDBSchemaColumn[lsColumns.Count];
            lsColumns.CopyTo(odbscColumns);

            return odbscColumns;
        }

        private string CreatePrefix(OleDBSchemaTable a_odbstSchema, string a_strAlias, bool a_bWithServer, bool a_bWithoutLastDot)
        {
            // Every call in this class passes false here, so prefixes end with a dot ready for the
            // [column] part.
            string strLastChar = a_bWithoutLastDot ? string.Empty : ".";
            // A non-empty alias is returned at once, so the table, even a null one, and the server
            // flag are then not looked at.
            if (a_strAlias != null && a_strAlias.Length > 0)
            {
                return a_strAlias + strLastChar;
            }
            else
            {
                string strServer = string.Empty;

                if (a_odbstSchema == null)
                {
                    throw new ArgumentNullException("Null parameter a_odbstSchema");
                }

                if (a_bWithServer == true)
                {
                    strServer = "[" + a_odbstSchema.ServerName + "].";
                }
                // Example: server S1, database Sales, table Orders with the server flag gives
                // [S1].[Sales].dbo.[Orders]. and the schema part is always dbo.
                return strServer + "[" + a_odbstSchema.DataBaseName + "].dbo.[" + a_odbstSchema.Name + "]" + strLastChar;
            }
        }

        /// <summary>
        /// Sprawdza czy dana kolumna nie jest typu nchar,ntext,NumericText
        /// </summary>
        private bool IsSpecialTypeColumn(OleDBSchemaColumn a_odbColumn)
        {
            // Only these three ColumnTypes values switch GenerateBody to the Substring form; every
            // other type is compared directly.
            switch (a_odbColumn.DataType)
            {
                case ColumnTypes.NChar:
                    return true;
                case ColumnTypes.NText:
                    return true;
                case ColumnTypes.NumericText:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Konwertuje serwer 
        /// </summary>
        /// <param name="a_strServerName">nazwa serwera</param>
        /// <returns>nazwa serwera z localhost na nazwe wlasciwego komputera</returns>
        private string ConverServerName(string a_strServerName)
        {
            // Lower-casing makes the match case-insensitive, so (LOCAL) and LocalHost map too. A
            // null name throws NullReferenceException here, and any other name is returned
            // unchanged.
            string strLowCase = a_strServerName.ToLower();
            if (strLowCase == "(local)" || strLowCase == "localhost")
            {
                return System.Environment.MachineName;
            }
            return a_strServerName;
        }

        private string ConvertOperatorForSpecialColumn(string a_strOperator)
        {
            // Surrounding spaces are trimmed first, so " = " matches. = maps to LIKE, != and <>
            // map to NOT LIKE, and any other text yields an empty string.
            switch (a_strOperator.Trim())
            {
                case "=":
                    {
                        return "LIKE";
                    }
                case "!=":
                    {
                        return "NOT LIKE";
                    }
                case "<>":
                    {
                        return "NOT LIKE";
                    }
                default:
                    new Exception(Resources.NieObslugiwanyTypPorownania);
                    return "";
            }
        }

        private string ConvertSqlOperationType(OP_TYPE a_eOperation)
        {
            // Only EQUAL and NOT_EQUAL are supported. Any other OP_TYPE throws ArgumentException,
            // which stops the public generators before any text is returned.
            switch (a_eOperation)
            {
                case OP_TYPE.EQUAL: return "=";
                case OP_TYPE.NOT_EQUAL: return "<>";
                default: throw new ArgumentException(Resources.NieObslugiwanyTypPorownania);
            }
        }

        /// <summary>
        /// Sprawdzia czy dane tabele wystepuja na tym samym serwerze
        /// </summary>
        public bool IsTheSameServer(OleDBSchemaTable a_odbstFirstTable, OleDBSchemaTable a_odbstSecondTable)
        {
            // The ServerName values are compared with ordinal, case-sensitive string equality.
            // Names that differ only in case therefore count as different servers, as do two
            // different names for one machine.
            if (a_odbstFirstTable == null || a_odbstSecondTable == null)
            {
                throw new ArgumentNullException();
            }

            //!!! jako porownaj uzyjemy nazwe serwera z managera
            return a_odbstFirstTable.ServerName == a_odbstSecondTable.ServerName;
        }
    }
}
