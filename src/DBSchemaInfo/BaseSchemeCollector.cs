using System;
using System.Collections.Generic;
using System.Data;
using Vision.DataAccess.DBSchemaInfo.Cache;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Base abstract class for schema collector. It provides main functions for schema informations
    /// retring and obligatory cache storing.
    /// </summary>
    public abstract class BaseSchemeCollector : ISchemeCollector
    {
        #region Private members
        /// <summary>
        /// Database connection for schema data retriving.
        /// </summary>
        private readonly IDbConnection m_DbConnection;

        /// <summary>
        /// Set once a full listing fills the cache; cleared again only by Refresh.
        /// </summary>
        private bool m_bAllTablesLoaded = false;
        private bool m_bAllProceduresLoaded = false;
        private bool m_bAllViewsLoaded = false;
        #endregion

        #region Protected members
        protected IExtCache m_iTablesCache;
        protected IExtCache m_iViewsCache;
        protected IExtCache m_iProceduresCache;

        /// <summary>
        /// Simple type name to database data type name mapping.
        /// </summary>
        protected Dictionary<string, string> m_dColumnTypes;

        /// <summary>
        /// Database object names to comments mapping.
        /// </summary>
        protected Dictionary<string, string> m_dObjectsComments;
        #endregion

        #region Protected methods
        /// <summary>
        /// Public despite its region name; every derived collector must provide it.
        /// </summary>
        public abstract string[] GetSchemaForDataBase();
        /// <summary>
        /// Collects and returns schema for table.
        /// </summary>
        /// <param name="a_tableName">Name of table to collect data. Can be null to fetch whole schema.</param>
        /// <param name="a_bWithRelation">Collect relation information?</param>
        /// <returns>Schema information.</returns>
        protected abstract SchemeObjectCollection<SchemeTable> GetSchemeTable(string a_tableName, 
            bool a_bWithRelation);
        /// <summary>
        /// Returns whole table schema from database.
        /// </summary>
        /// <returns></returns>
        protected abstract SchemeObjectCollection<SchemeTable> GetSchemeTableCollection();
        /// <summary>
        /// Returns view schema from database.
        /// </summary>
        /// <param name="a_strViewName"></param>
        /// <returns></returns>
        protected abstract SchemeObjectCollection<SchemeView> GetSchemeView(string a_strViewName);

        /// <summary>
        /// Returns all views schema from database.
        /// </summary>
        /// <returns></returns>
        protected abstract SchemeObjectCollection<SchemeView> GetSchemeViewCollection();
        /// <summary>
        /// Returns one procedure from database.
        /// </summary>
        /// <param name="a_strProcedureName"></param>
        /// <returns></returns>
        protected abstract SchemeObjectCollection<SchemeProcedure> GetSchemeProcedure(string a_strProcedureName);

        /// <summary>
        /// Returns all procedures from database.
        /// </summary>
        /// <returns></returns>
        protected abstract SchemeObjectCollection<SchemeProcedure> GetSchemeProcedureCollection();

        /// <summary>
        /// Initialize collector.
        /// </summary>
        /// <param name="a_conn">Connection for schema data retriving.</param>
        protected BaseSchemeCollector(IDbConnection a_conn)
        {
            // Only this constructor leaves the three caches null; a subclass using it must create
            // them before any lookup.
            this.m_DbConnection = a_conn;
        }


        /// <summary>
        /// Initialize collector.
        /// </summary>
        /// <param name="a_conn">Connection for schema data retriving.</param>
        /// <param name="a_strUserIdField">Additional information for cache contains / consider.</param>
        protected BaseSchemeCollector(IDbConnection a_conn, string a_strUserIdField)
            :this(a_conn)
        {
            string key = string.Empty;

            // The connection string is lower-cased before parsing, so the key field name must be
            // given in lower case to be found.
            Dictionary<string, string> dct = su.str.ConvertToDictionary(a_conn.ConnectionString.ToLower(), ';', '=');

            if (dct.ContainsKey(a_strUserIdField))
                key = dct[a_strUserIdField];

            // The user value from the connection string is passed to every cache, so separate
            // users keep separate entries.
            this.m_iTablesCache     = new TablesCache(key);
            this.m_iViewsCache      = new ViewsCache(key);
            this.m_iProceduresCache = new ProceduresCache(key);
        }
        #endregion

        /// <summary>
        /// Returns connection used to retrive schema data.
        /// </summary>
        /// <value></value>
        public IDbConnection Connection
        {
            get
            {
                return this.m_DbConnection;
            }
        }

        /// <summary>
        /// Returns database name for which the schema were collected.
        /// </summary>
        /// <value></value>
        public virtual string DataBaseName
        {
            get
            {
                if (this.m_DbConnection != null)
                    return this.m_DbConnection.Database;

                return null;
            }
        }
        #region Table methods

        /// <summary>
        /// Searches cache for table definition. If requested table definition is not found,
        /// cache is refreshed.
        /// </summary>
        /// <param name="a_strTableName"></param>
        /// <returns></returns>
        public virtual SchemeTable GetTable(string a_strTableName)
        {
            //sprawd¿ czy tabela jest w cache, jeœli nie to wyci¹gnij definicje i
            //wstaw ponownie do cache
            if (this.m_iTablesCache.Get(a_strTableName) == null)
            {
                // A TimeSpan of one tick is passed as the entry lifetime. When several tables come
                // back, each overwrites the same key and only the last remains.
                foreach (SchemeTable table in this.GetSchemeTable(a_strTableName, true))
                    this.m_iTablesCache.Add(a_strTableName, table, new TimeSpan(1L));
            }

            // Returns null when the database lacks the table or the entry has already expired.
            return (SchemeTable)this.m_iTablesCache.Get(a_strTableName);
        }

        /// <summary>
        /// The cache key omits the relations flag, so when relations are asked for the definition
        /// is fetched again and replaces the cached entry.
        /// </summary>
        public virtual SchemeTable GetTable(string a_strTableName, bool a_bWithRelations)
        {
            if (a_bWithRelations || this.m_iTablesCache.Get(a_strTableName) == null)
            {
                foreach (SchemeTable table in this.GetSchemeTable(a_strTableName, a_bWithRelations))
                    this.m_iTablesCache.Add(a_strTableName, table, new TimeSpan(1L));
            }

            return (SchemeTable)this.m_iTablesCache.Get(a_strTableName);
        }

        /// <summary>
        /// Return collection of tables. First call is cached for further use until refreshed.
        /// </summary>
        /// <returns></returns>
        public virtual SchemeObjectCollection<SchemeTable> GetTables()
        {
            if (!m_bAllTablesLoaded)
            {
                // The cache is cleared first so tables fetched one by one do not mix with the full
                // listing.
                m_iTablesCache.RemoveAll();

                foreach (SchemeTable table in this.GetSchemeTableCollection())
                    this.m_iTablesCache.Add(table.Name, table, new TimeSpan(1L));

                m_bAllTablesLoaded = true;
            }

            // The cast assumes GetAll returns a SchemeObjectCollection; a different type would
            // throw.
            return (SchemeObjectCollection<SchemeTable>)this.m_iTablesCache.GetAll();
        }
        #endregion

        #region Views methods
        /// <summary>
        /// Searches cache for view definition. If requested definition is not found,
        /// cache is refreshed.
        /// </summary>
        /// <param name="a_strViewName"></param>
        /// <returns></returns>
        public virtual SchemeView GetView(string a_strViewName)
        {
            //sprawd¿ czy view jest w cache, jeœli nie to wyci¹gnij definicje i
            //wstaw ponownie do cache
            if (this.m_iViewsCache.Get(a_strViewName) == null)
            {
                foreach (SchemeView view in this.GetSchemeView(a_strViewName))
                    this.m_iViewsCache.Add(a_strViewName, view, new TimeSpan(1L));
            }

            return (SchemeView)this.m_iViewsCache.Get(a_strViewName);
        }

        /// <summary>
        /// Returns all views from database.
        /// </summary>
        /// <returns></returns>
        public virtual SchemeObjectCollection<SchemeView> GetViews()
        {
            //jeœli kolekcja widoków nie jest ju¿ w cache, wyci¹gnij j¹ z bazy danych i wstaw do cache
            //w przeciwnym razie, zwróc j¹ z cache
            if (!m_bAllViewsLoaded)
            {
                m_iViewsCache.RemoveAll();

                foreach (SchemeView view in this.GetSchemeViewCollection())
                    this.m_iViewsCache.Add(view.Name, view, new TimeSpan(1L));

                m_bAllViewsLoaded = true;
            }

            return (SchemeObjectCollection<SchemeView>)this.m_iViewsCache.GetAll();
        }
        #endregion

        #region Procedures methods

        /// <summary>
        /// Searches cache for procedure definition. If requested definition is not found,
        /// cache is refreshed.
        /// </summary>
        /// <param name="a_strProcedureName"></param>
        /// <returns></returns>
        public SchemeProcedure GetProcedure(string a_strProcedureName)
        {
            //sprawd¿ czy procedura jest w cache, jeœli nie to wyci¹gnij definicje i
            //wstaw ponownie do cache
            if (this.m_iProceduresCache.Get(a_strProcedureName) == null)
            {
                foreach (SchemeProcedure procedure in this.GetSchemeProcedure(a_strProcedureName))
                    this.m_iProceduresCache.Add(a_strProcedureName, procedure, new TimeSpan(1L));
            }

            return (SchemeProcedure)this.m_iProceduresCache.Get(a_strProcedureName);
        }

        /// <summary>
        /// Returns all procedures from database.
        /// </summary>
        /// <returns></returns>
        public SchemeObjectCollection<SchemeProcedure> GetProcedures()
        {
            //jeœli kolekcja procedur nie jest ju¿ w cache, wyci¹gnij j¹ z bazy danych i wstaw do cache
            //w przeciwnym razie, zwróc j¹ z cache
            if (!m_bAllProceduresLoaded)
            {
                m_iProceduresCache.RemoveAll();

                foreach (SchemeProcedure procedure in this.GetSchemeProcedureCollection())
                    this.m_iProceduresCache.Add(procedure.Name, procedure, new TimeSpan(1L));

                m_bAllProceduresLoaded = true;
            }

            return (SchemeObjectCollection<SchemeProcedure>)this.m_iProceduresCache.GetAll();
        }
        #endregion
        #region ISchemaCollector Members

        /// <summary>
        /// Removes all cache, forcing it to update.
        /// </summary>
        public virtual void Refresh()
        {
            m_iTablesCache.RemoveAll();
            m_bAllTablesLoaded = false;

            m_iViewsCache.RemoveAll();
            m_bAllViewsLoaded = false;

            m_iProceduresCache.RemoveAll();
            m_bAllProceduresLoaded = false;
        }
        #endregion
        #region Helper methods
        /// <summary>
        /// Square brackets suit SQL Server identifiers; other dialects override this.
        /// </summary>
        protected virtual string FormatObject(string a_strObject)
        {
            return "[" + a_strObject + "]";
        }

        /// <summary>
        /// Usuwa po³¹czenie w przypadku b³êdu.
        /// </summary>
        protected void ContinueOpenConnection()
        {
            // A broken connection must be closed before Open can be called on it again.
            if (this.Connection.State == ConnectionState.Broken)
                this.Connection.Close();

            if (this.Connection.State != ConnectionState.Open)
                this.Connection.Open();
        }

        /// <summary>
        /// Metoda ma na celu odizolowanie zawsze tworz¹cej siê instancji od zostawiania otwartych
        /// stron po u¿yciu.
        /// </summary>
        /// <param name="a_strCommandText"></param>
        /// <returns></returns>
        protected IDbCommand CreateCommand(string a_strCommandText)
        {
            // The command is created on the shared connection; the caller owns it and must dispose
            // it.
            IDbCommand cmd = this.Connection.CreateCommand();
            cmd.CommandText = a_strCommandText;

            return cmd;
        }
        #endregion
    }
}
