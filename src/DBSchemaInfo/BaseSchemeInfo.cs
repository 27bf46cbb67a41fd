/*
 * Exposes the table, view and procedure lookups and the cache refresh of ISchemeInfo by forwarding
 * each call unchanged to one shared collector. Caching, fallback and error behaviour therefore
 * come entirely from whichever collector is plugged in.
 */
namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Base abstract class for schema information; delegates every request to the schema collector.
    /// </summary>
    public abstract class BaseSchemeInfo : ISchemeInfo
    {
        /// <summary>
        /// Never assigned in this class. A derived type must set it before any method is called, or
        /// each forwarding call throws NullReferenceException.
        /// </summary>
        protected ISchemeCollector m_iSchemeCollector;

        protected BaseSchemeInfo()
        {
        }

        public SchemeTable GetTable(string a_strTableName)
        {
            return m_iSchemeCollector.GetTable(a_strTableName);
        }

        public SchemeTable GetTable(string a_strTableName, bool a_bWithRelations)
        {
            return m_iSchemeCollector.GetTable(a_strTableName, a_bWithRelations);
        }

        public SchemeObjectCollection<SchemeTable> GetTables()
        {
            return m_iSchemeCollector.GetTables();
        }

        public SchemeProcedure GetProcedure(string a_strProcedureName)
        {
            return m_iSchemeCollector.GetProcedure(a_strProcedureName);
        }

        public SchemeObjectCollection<SchemeProcedure> GetProcedures()
        {
            return m_iSchemeCollector.GetProcedures();
        }

        public SchemeView GetView(string a_strViewName)
        {
            return m_iSchemeCollector.GetView(a_strViewName);
        }

        public SchemeObjectCollection<SchemeView> GetViews()
        {
            return m_iSchemeCollector.GetViews();
        }

        /// <summary>
        /// Only clears what the collector caches, since this class keeps no state of its own.
        /// </summary>
        public void Refresh()
        {
            m_iSchemeCollector.Refresh();
        }
    }
}
