namespace Vision.DataAccess.DBSchemaInfo.Cache
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Cache procedur.
    /// </summary>
    public class ProceduresCache : IExtCache
    {
        /// <summary>
        /// Aktuálnì pøipojen˙ uivatel.
        /// </summary>
        private string m_strConnectedUser;
        /// <summary>
        /// Hashtable v rámci kterého existují SchemeObjectCollection&lt;SchemeProcedure&gt;.
        /// </summary>
        private Hashtable m_hstProcedures;
        /// <summary>
        /// Indikuje, zda jsou vπechny procedury ji naètené.
        /// </summary>
        bool m_bAllLoaded;
        /// <summary>
        /// Indikuje, zda jsou vπechny procedury ji naètené.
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
        public ProceduresCache(string a_strConnectedUser)
        {
            m_strConnectedUser = a_strConnectedUser;
            m_hstProcedures = new Hashtable();
        }
        /// <summary>
        /// Pøevede Hashtable na kolekci.
        /// </summary>
        public object GetAll()
        {
            SchemeObjectCollection<SchemeProcedure> scProcedures = new SchemeObjectCollection<SchemeProcedure>();
            foreach (string strKey in m_hstProcedures.Keys)
            {
                // Each bucket holds every schema's procedure of one name, so the result lists one
                // entry per cached procedure.
                foreach (SchemeProcedure stTambleItem in (SchemeObjectCollection<SchemeProcedure>)m_hstProcedures[strKey])
                {
                    scProcedures.Add(stTambleItem);
                }
            }
            return scProcedures;
        }
        /// <summary>
        /// Smaæe procedury
        /// </summary>
        public void RemoveAll()
        {
            m_hstProcedures.Clear();
        }
        /// <summary>
        /// Odstraní klíè.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        public void Remove(string a_strKey)
        {
            // Only whole buckets are keyed by bare name, so a schema-qualified key removes nothing
            // here.
            m_hstProcedures.Remove(a_strKey);
        }
        /// <summary>
        /// Vrací procedury.
        /// </summary>
        public object Get(string a_strKey)
        {
            string strProcedureName; ;
            string strProcedureSchema;
            // "dbo.p1" splits into schema "dbo" and name "p1"; with several dots the schema keeps
            // all but the last part.
            if (a_strKey.IndexOf(".") != -1)
            {
                strProcedureName = a_strKey.Substring(a_strKey.LastIndexOf(".") + 1);
                strProcedureSchema = a_strKey.Substring(0, a_strKey.LastIndexOf("."));
            }
            else
            {
                strProcedureName = a_strKey;
                strProcedureSchema = string.Empty;
            }
            SchemeObjectCollection<SchemeProcedure> scProcedures = (SchemeObjectCollection<SchemeProcedure>)m_hstProcedures[strProcedureName];
            if (scProcedures == null || scProcedures.Count == 0)
            {
                return null;
            }
            // With no schema given, the bucket's first item wins, which Add keeps as the
            // highest-priority schema.
            if (strProcedureSchema == string.Empty)
            {
                return scProcedures[0];
            }
            // Looks up by the full key inside the bucket, so a qualified key must match the
            // collection's own item key.
            return scProcedures[a_strKey];
        }
        /// <summary>
        /// Pøidá procedury.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        /// <param name="a_oItem">Procedura.</param>
        public void Add(string a_strKey, object a_oItem)
        {
            // The expiry is ignored by this cache, so both overloads behave alike.
            Add(a_strKey, a_oItem, TimeSpan.Zero);
        }

        /// <summary>
        /// Pøidá procedury.
        /// </summary>
        /// <param name="a_strKey">Klíè.</param>
        /// <param name="a_oItem">Procedura.</param>
        public void Add(string a_strKey, object a_oItem, TimeSpan a_tsExpire)
        {
            string strProceduresName;
            if (a_strKey.IndexOf(".") != -1)
            {
                strProceduresName = a_strKey.Substring(a_strKey.LastIndexOf(".") + 1);
            }
            else
            {
                strProceduresName = a_strKey;
            }
            SchemeObjectCollection<SchemeProcedure> scProcedures = (SchemeObjectCollection<SchemeProcedure>)m_hstProcedures[strProceduresName];
            if (scProcedures == null)
            {
                scProcedures = new SchemeObjectCollection<SchemeProcedure>();
                m_hstProcedures.Add(strProceduresName, scProcedures);
            }
            // An item that does not outrank the current head is appended; one that does becomes
            // the new head. Ties keep the earlier head, so the first item seen at top priority
            // stays first.
            if (scProcedures.Count == 0 || SchemePriority((SchemeProcedure)a_oItem) <= SchemePriority(scProcedures[0]))
            {
                scProcedures.Add((SchemeProcedure)a_oItem);
            }
            else
            {
                scProcedures.Insert(0, (SchemeProcedure)a_oItem);
            }
        }

        /// <summary>
        /// Vrací prioritu schématu. Ètou se jím maji ádat.
        /// </summary>
        /// <param name="a_stTable">Procedura</param>
        /// <returns>Priorita schématu.</returns>
        private int SchemePriority(SchemeProcedure a_stTable)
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
