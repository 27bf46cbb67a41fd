/*
 * Wraps an OracleManagedSchemeCollector, built from an OracleConnection or from the connection
 * that DBObjects.ContinueConnection returns for the client parameters.
 */
using Vision.DataAccess;
using Oracle.ManagedDataAccess.Client;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class OracleMangedSchemeInfo: BaseSchemeInfo
	{
		public OracleMangedSchemeInfo(OracleConnection a_connection, string a_userId = "user id")
		{
			m_iSchemeCollector = new OracleManagedSchemeCollector(a_connection, a_userId);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="OracleMangedSchemeInfo"/> class.
		/// </summary>
		public OracleMangedSchemeInfo(ClientParams a_cpDatabase): this(
			(OracleConnection)DBObjects.ContinueConnection(a_cpDatabase, a_cpDatabase))
		{
		}
	}
}
