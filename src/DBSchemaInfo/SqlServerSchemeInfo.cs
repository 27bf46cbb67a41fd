using System.Data.OleDb;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Informacje o schemacie bazy SQL Server
    /// </summary>
    public class SqlServerSchemeInfo : BaseSchemeInfo
    {
        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_oleDBConnection">Połączenie OleDB</param>
        public SqlServerSchemeInfo(OleDbConnection a_oleDBConnection)
        {
            m_iSchemeCollector = new SqlServerOleDbSchemeCollector(a_oleDBConnection);
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_sc">Składnica metod pobierających informacje dotyczące budowy karzanej bazy</param>
        public SqlServerSchemeInfo(ISchemeCollector a_sc)
        {
            m_iSchemeCollector = a_sc;
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_cpDatabase">Parametry klienta</param>
        public SqlServerSchemeInfo(ClientParams a_cpDatabase)
            : this((OleDbConnection)DBObjects.ContinueConnection(a_cpDatabase, a_cpDatabase))
        {
        }
    }
}
