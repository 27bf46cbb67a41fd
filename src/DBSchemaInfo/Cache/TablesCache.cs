namespace Vision.DataAccess.DBSchemaInfo.Cache
{
    using System;
    using Vision.Utility.Cache;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Cache tabulek.
    /// </summary>
    public class TablesCache : IExtCache
    {
        /// <summary>
        /// Aktuálnì pøipojen˙ uivatel.
        /// </summary>
        private string m_strConnectedUser;
        /// <summary>
        /// Hashtable v rámci kterého existují SchemeObjectCollection&lt;SchemeTable&gt;.
        /// </summary>
        private Hashtable m_hstTables;
        /// <summary>
        /// Indikuje, zda jsou vπechny tabulky ji naètené.
        /// </summary>
        bool m_bAllLoaded;
        /// <summary>
        /// Indikuje, zda jsou vπechny tabulky ji naètené.
        /// </summary>
        public bool AllLoaded
        {
            get { return m_bAllLoaded;}
            set {m_bAllLoaded = value; }
        }
        /// <summary>
        /// konstruktor.
        /// </summary>
        /// <param name="a_strConnectedUser">Aktuálnì pøipojen˙ uivatel.</param>
        public TablesCache(string a_strConnectedUser)
        {
            m_strConnectedUser = a_strConnectedUser;
            m_hstTables = new Hashtable();
        }
        /// <summary>
        /// Pøevede Hashtable na kolekci.
        /// </summary>
        public object GetAll()
        {
            SchemeObjectCollection<SchemeTable> scTables = new SchemeObjectCollection<SchemeTable>();
            foreach (string strKey in m_hstTables.Keys)
            {
                // Flattens the per-name buckets, so same-named tables from different schemas all
                // appear.
                foreach (SchemeTable stTambleItem in (SchemeObjectCollection<SchemeTable>)m_hstTables[strKey])
                {
                    scTables.Add(stTambleItem);
                }
            }
            return scTables;
        }
        /// <summary>
        /// Smaæe tabulky.
        /// </summary>
        public void RemoveAll()
        {
            m_hstTables.Clear();
        }
        /// <summary>
        /// Odstraní klíè.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        public void Remove(string a_strKey)
        {
            // Buckets are keyed by bare table name only, so a "schema.table" key removes nothing.
            m_hstTables.Remove(a_strKey);
        }
        /// <summary>
        /// vrací tabulku.
        /// </summary>
        public object Get(string a_strKey)
        {
            string strTableName; ;
            string strTableSchema;
            // "dbo.t1" gives schema "dbo" and name "t1"; only the last dot separates them.
            if (a_strKey.IndexOf(".") != -1)
            {
                strTableName = a_strKey.Substring(a_strKey.LastIndexOf(".") + 1);
                strTableSchema = a_strKey.Substring(0, a_strKey.LastIndexOf("."));
            }
            else
            {
                strTableName = a_strKey;
                strTableSchema = string.Empty;
            }
            SchemeObjectCollection<SchemeTable> scTables = (SchemeObjectCollection<SchemeTable>)m_hstTables[strTableName];
            if (scTables == null || scTables.Count == 0)
            {
                return null;
            }
            // An unqualified key returns the bucket head, the table from the preferred schema.
            if (strTableSchema == string.Empty)
            {
                return scTables[0];
            }
            // A qualified key is matched against the bucket's own item keys.
            return scTables[a_strKey];
        }
        /// <summary>
        /// Pøidá tabulku.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        /// <param name="a_oItem">Tabulka.</param>
        public void Add(string a_strKey, object a_oItem)
        {
            Add(a_strKey, a_oItem, TimeSpan.Zero);
        }

        /// <summary>
        /// Pøidá tabulku.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        /// <param name="a_oItem">Tabulka.</param>
        public void Add(string a_strKey, object a_oItem, TimeSpan a_tsExpire)
        {
            string strTableName;
            if (a_strKey.IndexOf(".") != -1)
            {
                strTableName = a_strKey.Substring(a_strKey.LastIndexOf(".") + 1);
            }
            else
            {
                strTableName = a_strKey;
            }
            SchemeObjectCollection<SchemeTable> scTables = (SchemeObjectCollection<SchemeTable>)m_hstTables[strTableName];
            if (scTables == null)
            {
                scTables = new SchemeObjectCollection<SchemeTable>();
                m_hstTables.Add(strTableName, scTables);
            }
            // The head always holds the highest-priority schema: a higher-ranked item is inserted
            // at 0, anything else is appended, and equal rank never displaces the head.
            if (scTables.Count == 0 || SchemePriority((SchemeTable)a_oItem) <= SchemePriority(scTables[0]))
            {
                scTables.Add((SchemeTable)a_oItem);
            }
            else
            {
                scTables.Insert(0, (SchemeTable)a_oItem);
            }
        }
        /// <summary>
        /// Vrací prioritu schématu. Ètou se jím maji ádat.
        /// </summary>
        /// <param name="a_stTable">Tabulka</param>
        /// <returns>Priorita schématu.</returns>
        private int SchemePriority(SchemeTable a_stTable)
        {
            if (a_stTable.Schema == m_strConnectedUser)
            {
                // Schéma pøipojeného uivatele má nejvyππí prioritu.
                return 3;
            }
            else if (a_stTable.Schema == "dbo")
            {
                // Schéma dbo má druho¯adou prioritu.
                return 2;
            }
            else
            {
                // Ostatní schémata mají nejniωπí prioritu.
                return 1;
            }
        }
    }
}
