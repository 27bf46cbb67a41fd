/*
 * Tests whether a connection string can reach the database by building a SqlDBFactory from it on
 * each Check call and returning its CheckConnection result.
 */
using Vision;
using FirebirdSql.Data.FirebirdClient;
using System.Resources;

namespace Vision.DataAccess
{
	/// <summary>
	/// Summary description for SqlDbConnectionCheck.
	/// </summary>
	public class SqlDbConnectionCheck
	{
		private string m_strConnectionString;

		public string ConnectionString
		{
			get {return m_strConnectionString;}
		}


		public SqlDbConnectionCheck( string a_strConnectionString)
		{
			m_strConnectionString = a_strConnectionString;
		}

		public bool Check()
		{
			return new SqlDBFactory(new ClientParams(m_strConnectionString)).CheckConnection();
		}
	}
}
