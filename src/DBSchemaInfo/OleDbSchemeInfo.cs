using System.Data.OleDb;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class OleDbSchemeInfo : BaseSchemeInfo
	{
		/// <summary>
		/// Creates a new instance of the <see cref="OleDbSchemeInfo"/> class.
		/// </summary>
		public OleDbSchemeInfo(OleDbConnection a_conn): base()
		{
			// The collector works on this connection; the owner string passed to it is fixed to
			// "user id" by the OLE DB collector base.
			m_iSchemeCollector = new OleDBSchemeCollector(a_conn);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="OleDbSchemeInfo"/> class.
		/// </summary>
		public OleDbSchemeInfo(ClientParams a_oClientParams): this((OleDbConnection)DBObjects.ContinueOpenConnection(a_oClientParams, a_oClientParams))
		{
		}
	}
}
