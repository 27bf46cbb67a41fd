// Stand-in for Oracle's ODP.NET managed client (Oracle.ManagedDataAccess), which is not served for
// net48 here and has no server here: only the members Vision.DataAccess calls.
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Provider factory returned by DbProviderFactories.GetFactory("Oracle.ManagedDataAccess.Client")
    /// once an App.config registers it with
    /// type="Oracle.ManagedDataAccess.Client.OracleClientFactory, Oracle.ManagedDataAccess".
    /// DbProviderFactories reads the public static Instance field.
    /// </summary>
    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();

        private OracleClientFactory()
        {
        }

        public override DbConnection CreateConnection()
        {
            return new OracleConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new OracleCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new OracleParameter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new OracleConnectionStringBuilder();
        }
    }
}
