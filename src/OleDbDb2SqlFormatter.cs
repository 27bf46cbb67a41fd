/*
 * Generates DB2 SQL for OLE DB, marking parameters in the query text with the "@@@" prefix.
 * InsertParameters rewrites the text by passing each marker with "?" to ReplaceOne, and adds one
 * parameter per marker occurrence in text order, taking values from m_htParameters. Insert, update
 * and delete commands are cached by their marker text in a CommandCache kept in the factory's
 * Params table, so formatters sharing that table share commands; a cache hit only refreshes
 * values. The parameter table must be empty when such a command is requested, and ClearParameters
 * runs after binding.
 */
namespace Vision.DataAccess
{
    using System;
    using System.Data;
    using System.Text;

    public class OleDbDb2SqlFormatter : SqlFormatter
    {
        public OleDbDb2SqlFormatter(DBClassFactory a_DBClassFactory)
            : base(a_DBClassFactory)
        {
            // Three '@' characters mark a parameter. Binding strips all leading '@', so "@@@ID" is
            // bound under the name ID.
            m_strParamSeparator = "@@@";
            this.UsingParameters = true;
            if (a_DBClassFactory.Params == null)
            {
                // The command cache lives in the factory's Params table, so a factory without one
                // cannot host this formatter.
                throw new System.InvalidOperationException(Vision.DataAccess.Properties.Resources.AbyUzywacFunkcjiReuzywania);
            }
            m_ccSqlCache = new CommandCache(a_DBClassFactory.Params);
        }

        /// <summary>
        /// The cache is consulted only in parameter mode, so this reports the same flag.
        /// </summary>
        public bool UsingCache
        {
            get { return this.UsingParameters; }
        }


        private string ReturnSelQuery()
        {
            StringBuilder sbQuery = new StringBuilder();
            StringBuilder sbTables = new StringBuilder(this.GetTableList());
            StringBuilder sbFields = new StringBuilder(this.GetFieldList());
            StringBuilder sbRelation = new StringBuilder(m_SqlRelType.GetRelation(this));

            if (sbFields.Length <= 0)
            {
                return string.Empty;
            }
            // The clause order matches the other formatters: SELECT and FROM, joins, WHERE, GROUP
            // BY, then ORDER BY only when m_bIncludeOrderBy is set. An empty field list returns an
            // empty string.
            sbQuery.AppendFormat("SELECT {0} FROM {1} ", sbFields.ToString(), this.GetTableList());

            foreach (Join oJoin in m_arlJoins)
            {
                string strJoinType = "";
                switch (oJoin.m_eJoinType)
                {
                    case JoinType.InnerJoin:
                        strJoinType = "INNER JOIN";
                        break;
                    case JoinType.LeftJoin:
                        strJoinType = "LEFT JOIN";
                        break;
                    case JoinType.RightJoin:
                        strJoinType = "RIGHT JOIN";
                        break;
                }

                if (oJoin.m_strTableAlias == null)
                {
                    if (oJoin.m_SqlRelType == null)
                        sbQuery.AppendFormat("{0} {1} ON {2} = {3} ", strJoinType, FormatField(oJoin.m_strTable), oJoin.m_strMasterField, oJoin.m_strSlaveField);
                    else
                        sbQuery.AppendFormat("{0} {1} ON {2}", strJoinType, FormatField(oJoin.m_strTable), "(" + oJoin.m_SqlRelType.GetRelation(this) + ")");
                }
                else
                {
                    string strTable = string.Empty;
                    if (oJoin.m_SubQuery != null)
                        strTable = string.Format("({0})", oJoin.m_SubQuery.ReturnSelectQuery());
                    else
                        strTable = FormatField(oJoin.m_strTable);

                    // With an alias, the slave field is qualified by the formatted alias. An
                    // aliased join may target a parenthesized subquery instead of a table.
                    if (oJoin.m_SqlRelType == null)
                        sbQuery.AppendFormat("{0} {1} {2} ON {3} = {2}.{4} ", strJoinType, strTable, FormatField(oJoin.m_strTableAlias), oJoin.m_strMasterField, oJoin.m_strSlaveField);
                    else
                        sbQuery.AppendFormat("{0} {1} {2} ON {3} ", strJoinType, strTable, FormatField(oJoin.m_strTableAlias), "(" + oJoin.m_SqlRelType.GetRelation(this) + ")");
                }
            }
            
            if (sbRelation.Length > 0)
                sbQuery.AppendFormat("WHERE {0}", sbRelation);

            if (m_sbGroupBy.Length > 0)
                sbQuery.AppendFormat(" GROUP BY {0}", m_sbGroupBy);

            if (m_bIncludeOrderBy && m_sbOrderBy.Length > 0)
                sbQuery.AppendFormat(" ORDER BY {0}", m_sbOrderBy);
            return sbQuery.ToString();
        }

        public override void FillSelectCommand(IDbCommand a_idcCommSelect)
        {
            if (a_idcCommSelect == null)
                throw new ArgumentNullException();
            // Earlier entries are dropped before the text is built. Every marker in the new text
            // must therefore be registered after this point, or InsertParameters throws
            // DataAccessException.
            m_htParameters.Clear();
            a_idcCommSelect.CommandText = this.ReturnSelQuery();
            // Outside parameter mode the text keeps its markers and no parameters are attached.
            if (UsingParameters)
            {
                this.InsertParameters(a_idcCommSelect);
            }
        }

        public override string ReturnSelectQuery()
        {
            m_htParameters.Clear();
            StringBuilder sb = new StringBuilder();

            sb.Append(this.ReturnSelQuery());

            if (!UsingParameters)
                ChangeParameters(sb);

            return sb.ToString();
        }

        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters)
        {
            m_htParameters.Clear();
            throw new NotImplementedException("Not Implemented Yet");
        }

        public override string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, string a_strSortBy, string a_strSortByField, AdditionalParameters additionalParameters)
        {
            m_htParameters.Clear();
            return ReturnSelectPagedQuery(a_strCmd, a_nBegin, a_nEnd, a_strFieldID, additionalParameters);
        }

        public override IDbCommand ReturnUpdateCommand()
        {
            // The parameter table must be empty on entry; this check runs before ReturnUpdateQuery
            // builds the text.
            this.VerifyNoParametersSet();
            string strRet = this.ReturnUpdateQuery();
            IDbCommand comRet;
            if (this.UsingParameters)
            {
                // The cache key is the text with its @@@ markers, before InsertParameters rewrites
                // it, so a cached command's CommandText differs from its key. A miss returns null.
                comRet = m_ccSqlCache.FindInCache(strRet);
            }
            else
            {
                comRet = null;
            }
            if (comRet != null)
            {
                if (this.UsingParameters)
                {
                    // On a hit the cached command keeps its text and parameter objects; only their
                    // values are replaced from m_htParameters.
                    this.UpdateParameterValues(comRet);
                }
            }
            else
            {
                // The new command comes from GetNewCommand, so it is never the factory's shared
                // reusable command.
                comRet = GetNewCommand();
                comRet.CommandText = strRet;
                if (this.UsingParameters)
                {
                    this.InsertParameters(comRet);
                }
                if (this.UsingParameters)
                {
                    // Only commands built in parameter mode are stored, since only those are ever
                    // looked up.
                    m_ccSqlCache.SaveToCache(strRet, comRet);
                }
            }
            return comRet;
        }

        public override IDbCommand ReturnInsertCommand()
        {
            // Follows the same cache sequence as ReturnUpdateCommand, keyed by the text from
            // ReturnInsertQuery.
            this.VerifyNoParametersSet();
            string strRet = this.ReturnInsertQuery();
            IDbCommand comRet;
            if (this.UsingParameters)
            {
                comRet = m_ccSqlCache.FindInCache(strRet);
            }
            else
            {
                comRet = null;
            }
            if (comRet != null)
            {
                if (this.UsingParameters)
                {
                    this.UpdateParameterValues(comRet);
                }
            }
            else
            {
                comRet = GetNewCommand();
                comRet.CommandText = strRet;
                if (this.UsingParameters)
                {
                    this.InsertParameters(comRet);
                }
                if (this.UsingParameters)
                {
                    m_ccSqlCache.SaveToCache(strRet, comRet);
                }
            }
            return comRet;
        }

        public override IDbCommand ReturnDeleteCommand()
        {
            // Follows the same cache sequence, keyed by the text from ReturnDeleteQuery.
            this.VerifyNoParametersSet();
            string strRet = this.ReturnDeleteQuery();
            IDbCommand comRet;
            if (this.UsingParameters)
            {
                comRet = m_ccSqlCache.FindInCache(strRet);
            }
            else
            {
                comRet = null;
            }
            if (comRet != null)
            {
                if (this.UsingParameters)
                {
                    this.UpdateParameterValues(comRet);
                }
            }
            else
            {
                comRet = GetNewCommand();
                comRet.CommandText = strRet;
                if (this.UsingParameters)
                {
                    this.InsertParameters(comRet);
                }
                if (this.UsingParameters)
                {
                    m_ccSqlCache.SaveToCache(strRet, comRet);
                }
            }
            return comRet;
        }

        private void UpdateParameterValues(IDbCommand a_dbCommand)
        {
            try
            {
                System.Collections.IDictionaryEnumerator enumParams = m_htParameters.GetEnumerator();
                while (enumParams.MoveNext())
                {
                    // Keys are stored with their markers; trimming every leading '@' turns "@@@ID"
                    // into ID, the name InsertParameters gave the parameter.
                    string strName = ((string)enumParams.Key).TrimStart(new char[] { '@' });
                    ((IDataParameter)a_dbCommand.Parameters[strName]).Value = enumParams.Value;
                    // Every parameter with this name is also set, because InsertParameters adds
                    // one parameter per occurrence, so a name used twice appears twice.
                    foreach (IDataParameter dpParam in a_dbCommand.Parameters)
                    {
                        if (dpParam.ParameterName == strName)
                        {
                            dpParam.Value = enumParams.Value;
                        }
                    }
                }
            }
            finally
            {
                // ClearParameters runs whether or not a value assignment throws.
                this.ClearParameters();
            }
        }

        protected override IDbCommand InsertParameters(IDbCommand a_idccommQuery)
        {
            try
            {
                // Positions are searched in the unchanged CommandText while rewrites go to this
                // copy, so the rewrites never shift the positions being scanned.
                StringBuilder sbQuery = new StringBuilder(a_idccommQuery.CommandText);
                int nStartPos = -1;
                // Each search starts one character past the previous hit, so every occurrence is
                // visited, including repeats of one name, and each visit adds a parameter.
                while ((nStartPos = a_idccommQuery.CommandText.IndexOf(m_strParamSeparator, nStartPos + 1)) >= 0)
                {
                    string strParam = m_strParamSeparator + ReadParameter(a_idccommQuery.CommandText, (nStartPos + m_strParamSeparator.Length));
                    if (!m_htParameters.Contains(strParam))
                    {
                        // A marker with no registered value aborts with DataAccessException.
                        // CommandText is reassigned only after the loop, so the command's text is
                        // then left unchanged.
                        throw new DataAccessException(string.Format(Vision.DataAccess.Properties.Resources.Parametr0NieZostalDolaczon, strParam));
                    }
                    su.str.ReplaceOne(sbQuery, strParam, "?");
                    // Parameters are created by the parent factory; when that is OleDbDb2Factory,
                    // the value's type also chooses the OLE DB type. OLE DB binds "?" placeholders
                    // by position, which is why text order matters.
                    a_idccommQuery.Parameters.Add(m_ParentDBFactory.GetDBParameter(strParam.TrimStart(new char[] { '@' }), m_htParameters[strParam]));
                }
                a_idccommQuery.CommandText = sbQuery.ToString();
            }
            finally
            {
                ClearParameters();
            }
            return a_idccommQuery;
        }

        private string ReadParameter(string a_strInput, int a_nStartFrom)
        {
            // The set holds fourteen characters: the ten ASCII digits (codes 48 to 57),
            // underscore, '@', '%' and '*'. It is passed to ReadWord along with the start
            // position.
            char[] ignoreChars = new char[14];
            for (int i = 0; i < 10; i++)
            {
                ignoreChars[i] = (char)((byte)(i + 48));
            }
            ignoreChars[10] = '_';
            ignoreChars[11] = '@';
            ignoreChars[12] = '%';
            ignoreChars[13] = '*';

            return su.str.ReadWord(a_strInput, a_nStartFrom, ignoreChars);
        }

        public override string GetCurrentTime()
        {
            throw new NotImplementedException("Not Implemented Yet");
        }

        public override string GetLastIDSQL(string a_strTable, string a_strIDField)
        {
            // IDENTITY_VAL_LOCAL is the DB2 function for the identity value most recently assigned
            // in the session. For table ORDERS the text is "select IDENTITY_VAL_LOCAL() from
            // ORDERS".
            return String.Format("select IDENTITY_VAL_LOCAL() from {0}", a_strTable);
        }

        public override string GetLastId()
        {
            return string.Empty;
        }

        public override string FormatValue(object a_oValue)
        {
            if (IsEmptyValue(a_oValue))
            {
                // Values that IsEmptyValue accepts become NULL before any type branch is tried.
                return "NULL";
            }
            else if (a_oValue is System.String || a_oValue is System.Char)
            {
                return string.Format("'{0}'", a_oValue.ToString().Replace("'", "''"));
            }
            else if (a_oValue is SqlFormatter.DBProc)
            {
                return string.Format("{0}", ((SqlFormatter.DBProc)a_oValue).ProcName.Replace("'", "''"));
            }
            else if (a_oValue is System.DateTime)
            {
                System.DateTime dtValue = (DateTime)a_oValue;
                // This is DB2's timestamp string form with microseconds: 5 March 2024
                // 07:04:09.123456 becomes '2024-03-05-07.04.09.123456'. "yyy" still prints all
                // four digits of such a year.
                return "'" + dtValue.ToString("yyy-MM-dd-HH.mm.ss.ffffff") + "'";

            }
            else if (a_oValue is decimal || a_oValue is System.Double)
            {
                // A comma from a culture-specific decimal separator becomes a dot, so 1,5 becomes
                // 1.5.
                return a_oValue.ToString().Replace(",", ".");
            }
            else if (a_oValue is Guid)
            {
                return string.Format("'{0}'", a_oValue);
            }
            else if (a_oValue is byte || a_oValue is int || a_oValue is long || a_oValue is Int16)
            {
                // Only byte, int, long and Int16 are written as plain numbers; float and unsigned
                // types fall through to the exception.
                return a_oValue.ToString();
            }
            else if (a_oValue is byte[])
            {
                // Two lowercase hex digits are written per byte after 0x, so { 10, 255 } gives
                // 0x0aff.
                byte[] barray = (byte[])a_oValue;
                StringBuilder sbRet = new System.Text.StringBuilder("0x");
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
                // A nested formatter becomes a parenthesized subquery built from its own
                // ReturnSelectQuery.
                return "(" + ((SqlFormatter)a_oValue).ReturnSelectQuery() + ")";
            }
            else if (a_oValue is Vision.DataAccess.VDBField)
            {
                // A VDBField name is wrapped in double quotes directly rather than through
                // FormatField: ID becomes "ID".
                return string.Format("\"{0}\"", ((Vision.DataAccess.VDBField)a_oValue).Name);
            }
            throw new NotSupportedException(string.Format(Vision.DataAccess.Properties.Resources.BrakObslugiTypu0NapiszJeg, a_oValue.GetType().FullName));
        }

        public override string FormatWildChars(string a_strValue)
        {
            StringBuilder sb = new StringBuilder(a_strValue);
            // User wildcards are mapped to SQL LIKE wildcards, so "AB*?" becomes "AB%_".
            return sb.Replace('*', '%').Replace('?', '_').ToString();
        }

        private IDbCommand GetNewCommand()
        {
            if (!UsingParameters)
            {
                return m_ParentDBFactory.GetDBCommand();
            }
            bool bReuseCommands = m_ParentDBFactory.ReuseCommands;
            // Reuse is switched off for this one call so each cached command is a separate object.
            // With reuse on, OleDBFactory hands back one shared command and clears its text and
            // parameters on every request, which would empty the cached entries.
            m_ParentDBFactory.ReuseCommands = false;
            try
            {
                return m_ParentDBFactory.GetDBCommand();
            }
            finally
            {
                // The previous setting is restored even if creating the command throws.
                m_ParentDBFactory.ReuseCommands = bReuseCommands;
            }
        }

        private void VerifyNoParametersSet()
        {
            if (m_htParameters.Count > 0)
            {
                throw new DataAccessException(Vision.DataAccess.Properties.Resources.FormaterZawieraJuzParametry);
            }
        }

        private CommandCache m_ccSqlCache;
        private class CommandCache
        {
            /// <summary>
            /// This is the factory's Params table. The cache and its queue are stored in it under
            /// fixed keys, so every formatter built on the same table shares them.
            /// </summary>
            private System.Collections.Hashtable m_htParams;
            private System.Collections.Hashtable m_htLocalCacheReference;
            private System.Collections.Queue m_qLocalReference;

            internal CommandCache(System.Collections.Hashtable a_htParams)
            {
                m_htParams = a_htParams;
            }

            private System.Collections.Hashtable CacheInner
            {
                get
                {
                    // After the first lookup the table is held locally, so later reads skip the
                    // Params lookup; the first formatter to ask creates it.
                    if (m_htLocalCacheReference != null)
                    {
                        return m_htLocalCacheReference;
                    }
                    object objCacheInner =
                        m_htParams["DB_COMM_CACHE"];
                    if (objCacheInner == null)
                    {
                        objCacheInner =
                          new System.Collections.Hashtable();
                        m_htParams["DB_COMM_CACHE"] = objCacheInner;
                    }
                    m_htLocalCacheReference = (System.Collections.Hashtable)
                      objCacheInner;
                    return m_htLocalCacheReference;
                }
            }

            private System.Collections.Queue CacheQueue
            {
                get
                {
                    if (m_qLocalReference != null)
                    {
                        return m_qLocalReference;
                    }
                    object objCacheQueue =
                        m_htParams["DB_COMM_CACHE_QUEUE"];
                    if (objCacheQueue == null)
                    {
                        // The capacity argument only sizes the queue at the start; it does not
                        // limit its length.
                        objCacheQueue =
                          new System.Collections.Queue(OleDbDb2SqlFormatter.Sm_MaxCommandBufferSize);
                        m_htParams["DB_COMM_CACHE_QUEUE"] = objCacheQueue;
                    }
                    m_qLocalReference = (System.Collections.Queue)
                      objCacheQueue;
                    return m_qLocalReference;
                }
            }

            public IDbCommand FindInCache(string a_strSQL)
            {
                // Hashtable returns null for a missing key, which callers treat as a miss.
                return (IDbCommand)(this.CacheInner[a_strSQL]);
            }

            public void SaveToCache(string a_strSQL, IDbCommand a_dbCommand)
            {
                // Eviction starts once the cache holds more than Sm_MaxCommandBufferSize entries
                // and then removes the two oldest. With the limit at 80, the count moves between
                // 80 and 81: at 81 the next save removes two and adds one.
                if (this.CacheInner.Count > OleDbDb2SqlFormatter.Sm_MaxCommandBufferSize)
                {
                    if (this.CacheQueue.Count > 1)
                    {
                        object objToRemove = this.CacheQueue.Dequeue();
                        this.CacheInner.Remove(objToRemove);
                        objToRemove = this.CacheQueue.Dequeue();
                        this.CacheInner.Remove(objToRemove);
                    }
                    else
                    {
                        // With one or no queued key there are not two to evict, so both structures
                        // are emptied instead.
                        this.CacheInner.Clear();
                        this.CacheQueue.Clear();
                    }
                }
                // The SQL text is queued in save order, so eviction removes the oldest saved
                // entries first.
                this.CacheQueue.Enqueue(a_strSQL);
                this.CacheInner[a_strSQL] = a_dbCommand;
            }
        }

        /// <summary>
        /// This value is shared by every instance and read at each save, so changing it alters
        /// later eviction. A queue that already exists keeps the capacity it was created with.
        /// </summary>
        public static int Sm_MaxCommandBufferSize = 80;
    }
}
