/*
 * Builds the schema source for a DB2 database as a composite of collectors. One collector works
 * over the caller's OLE DB connection. When possible, a second works over a new connection to the
 * same database through the other DB2 OLE DB provider, with its connection string rebuilt from the
 * first by renaming keys. Any failure while building it leaves only the first collector.
 */
using System.Data.OleDb;
using System.Text;
using System.Collections.Generic;
using su;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Class which incapsulates informations about schema of db2 database server.
	/// </summary>
	public class DB2SchemeInfo : BaseSchemeInfo
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="a_oleDBConnection">OLE connection</param>
		/// <param name="a_strConnString">Connection string.</param>
		public DB2SchemeInfo(OleDbConnection a_oleDBConnection, string a_strConnString)
		{
			CompositeSchemeCollector compScheme = new CompositeSchemeCollector();

			compScheme.AddCollector(new DB2OleDbSchemeCollector(a_oleDBConnection));
			// The composite must be stored in m_iSchemeCollector before TryAddOtherOle runs,
			// because that method casts the field back to CompositeSchemeCollector to add to it.
			m_iSchemeCollector = compScheme;

			// Errors here, such as a key missing from the connection string, are swallowed, so the
			// object still works with the single collector.
			try
			{
				TryAddOtherOle(a_oleDBConnection, a_strConnString);
			}
			catch (System.Exception)
			{
			}
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="a_cpDatabase">Database params.</param>
		public DB2SchemeInfo(ClientParams a_cpDatabase)
			: this((OleDbConnection)DBObjects.ContinueConnection(a_cpDatabase, a_cpDatabase), a_cpDatabase.ConnectString)
		{ }

		private void TryAddOtherOle(OleDbConnection a_connOleDbConnection, string a_strConnString)
		{
			string sConnString = null;
			// Each provider maps to the other: a DB2OLEDB connection gets an IBMDADB2 string and
			// the reverse. Any other provider leaves sConnString null, and nothing is added.
			if(a_connOleDbConnection.Provider.ToUpper() == "DB2OLEDB")
			{
				sConnString = BuildConnStringForIbmDaDb2(a_strConnString);
			}
			else if(a_connOleDbConnection.Provider.ToUpper() == "IBMDADB2")
			{
				sConnString = BuildConnStringForDb2OleDb(a_strConnString);
			}
			if(sConnString == null)
				return;
			// This method only creates the new connection and does not open it.
			OleDbConnection conn = new OleDbConnection(sConnString);
			((CompositeSchemeCollector)m_iSchemeCollector).AddCollector(new DB2OleDbSchemeCollector(conn));
		}

		private static string BuildConnStringForDb2OleDb(string a_strConnectionString)
		{
			// The connection string is lowercased before parsing, so keys are looked up in
			// lowercase. The password is taken from the original string with its case kept. A missing
			// key throws KeyNotFoundException, which the constructor swallows.
			Dictionary<string, string> dConnParms = str.ConvertToDictionary(a_strConnectionString.ToLower());
			Dictionary<string, string> dOrigParms = new Dictionary<string, string>(str.ConvertToDictionary(a_strConnectionString), System.StringComparer.OrdinalIgnoreCase);
			StringBuilder strbConnString = new StringBuilder();
			// Port and package collection are fixed. User id, catalog and address come from the
			// lowercased dictionary, so User ID=Admin is written as User Id=admin, while the
			// password keeps its case.
			strbConnString.Append("Provider=DB2OLEDB;Network Port=50000;");
			strbConnString.AppendFormat("User Id={0};", dConnParms["user id"]);
			strbConnString.AppendFormat("Password={0};", dOrigParms["password"]);
			strbConnString.AppendFormat("Initial Catalog={0};", dConnParms["data source"]);
			strbConnString.AppendFormat("Network Address={0};", dConnParms["location"]);
			strbConnString.Append("Package Collection=pkg;");
			return strbConnString.ToString();
		}

		private static string BuildConnStringForIbmDaDb2(string a_strConnectionString)
		{
			StringBuilder strbConnString = new StringBuilder();
			// The keys map the other way round here: initial catalog becomes Data Source and
			// network address becomes Location. As before, any missing key throws.
			Dictionary<string, string> dConnParms = str.ConvertToDictionary(a_strConnectionString.ToLower());
			Dictionary<string, string> dOrigParms = new Dictionary<string, string>(str.ConvertToDictionary(a_strConnectionString), System.StringComparer.OrdinalIgnoreCase);
			strbConnString.Append("Provider=IBMDADB2;");
			strbConnString.AppendFormat("User ID={0};", dConnParms["user id"]);
			strbConnString.AppendFormat("Password={0};", dOrigParms["password"]);
			strbConnString.AppendFormat("Data Source={0};", dConnParms["initial catalog"]);
			strbConnString.AppendFormat("Location={0};", dConnParms["network address"]);
			return strbConnString.ToString();
		}
	}
}
