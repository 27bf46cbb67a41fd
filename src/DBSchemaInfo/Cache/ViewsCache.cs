namespace Vision.DataAccess.DBSchemaInfo.Cache
{
    using System;
    using Vision.Utility.Cache;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Cache pohledù.
    /// </summary>
    public class ViewsCache : IExtCache
    {
        /// <summary>
        /// Aktuálnì pøipojen˙ uivatel.
        /// </summary>
        private string m_strConnectedUser;
        /// <summary>
        /// Hashtable v rámci kterého existují SchemeObjectCollection&lt;SchemeView&gt;.
        /// </summary>
        private Hashtable m_hstViews;
        /// <summary>
        /// Indikuje, zda jsou vπechny pohledy ji naètené.
        /// </summary>
        bool m_bAllLoaded;
        /// <summary>
        /// Indikuje, zda jsou vπechny pohledy ji naètené.
        /// </summary>
        public bool AllLoaded
        {
            get { return m_bAllLoaded;}
            set {m_bAllLoaded = value;}
        }
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="a_strConnectedUser">Aktuálnì pøipojen˙ uivatel.</param>
        public ViewsCache(string a_strConnectedUser)
        {
            m_strConnectedUser = a_strConnectedUser;
            m_hstViews = new Hashtable();
        }
        /// <summary>
        /// Pøevede Hashtable na kolekci.
        /// </summary>
        public object GetAll()
        {
            SchemeObjectCollection<SchemeView> scViews = new SchemeObjectCollection<SchemeView>();
            foreach (string strKey in m_hstViews.Keys)
            {
                // Every schema's view of each name is returned, not only the preferred one.
                foreach (SchemeView stTambleItem in (SchemeObjectCollection<SchemeView>)m_hstViews[strKey])
                {
                    scViews.Add(stTambleItem);
                }
            }
            return scViews;
        }
        /// <summary>
        /// Smaæe pohledy
        /// </summary>
        public void RemoveAll()
        {
            m_hstViews.Clear();
        }
        /// <summary>
        /// Odstraní klíè.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        public void Remove(string a_strKey)
        {
            // Keys are bare view names, so passing a qualified name has no effect.
            m_hstViews.Remove(a_strKey);
        }
        /// <summary>
        /// Vrací pohledy.
        /// </summary>
        public object Get(string a_strKey)
        {
            string strViewName; ;
            string strViewSchema;
            // "sales.v1" splits into schema "sales" and name "v1" at the last dot.
            if (a_strKey.IndexOf(".") != -1)
            {
                strViewName = a_strKey.Substring(a_strKey.LastIndexOf(".") + 1);
                strViewSchema = a_strKey.Substring(0, a_strKey.LastIndexOf("."));
            }
            else
            {
                strViewName = a_strKey;
                strViewSchema = string.Empty;
            }
            SchemeObjectCollection<SchemeView> scViews = (SchemeObjectCollection<SchemeView>)m_hstViews[strViewName];
            if (scViews == null || scViews.Count == 0)
            {
                return null;
            }
            // No schema means the preferred view, kept at the head of the bucket by Add.
            if (strViewSchema == string.Empty)
            {
                return scViews[0];
            }
            return scViews[a_strKey];
        }
        /// <summary>
        /// Pøidá pohled.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        /// <param name="a_oItem">Pohled.</param>
        public void Add(string a_strKey, object a_oItem)
        {
            Add(a_strKey, a_oItem, TimeSpan.Zero);
        }

        /// <summary>
        /// Pøidá pohled.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        /// <param name="a_oItem">Pohled.</param>
        public void Add(string a_strKey, object a_oItem, TimeSpan a_tsExpire)
        {
            string strViewsName;
            if (a_strKey.IndexOf(".") != -1)
            {
                strViewsName = a_strKey.Substring(a_strKey.LastIndexOf(".") + 1);
            }
            else
            {
                strViewsName = a_strKey;
            }
            SchemeObjectCollection<SchemeView> scViews = (SchemeObjectCollection<SchemeView>)m_hstViews[strViewsName];
            if (scViews == null)
            {
                scViews = new SchemeObjectCollection<SchemeView>();
                m_hstViews.Add(strViewsName, scViews);
            }
            // A higher-ranked view is inserted at the front and lower or equal ones are appended,
            // so the first view seen at top priority stays first.
            if (scViews.Count == 0 || SchemePriority((SchemeView)a_oItem) <= SchemePriority(scViews[0]))
            {
                scViews.Add((SchemeView)a_oItem);
            }
            else
            {
                scViews.Insert(0, (SchemeView)a_oItem);
            }
        }
        /// <summary>
        /// Vrací prioritu schématu. Ètou se jím maji ádat.
        /// </summary>
        /// <param name="a_svTable">Pohled</param>
        /// <returns>Priorita schématu.</returns>
        private int SchemePriority(SchemeView a_svTable)
        {
            if (a_svTable.Schema == m_strConnectedUser)
            {
                // Schéma pøipojeného uivatele má nejvyππí prioritu.
                return 3;
            }
            else if (a_svTable.Schema == "dbo")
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
