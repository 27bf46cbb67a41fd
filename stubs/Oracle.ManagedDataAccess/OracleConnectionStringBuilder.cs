// Stand-in for Oracle's ODP.NET managed client (Oracle.ManagedDataAccess), which is not served for
// net48 here and has no server here: only the members Vision.DataAccess calls.
using System;
using System.Data.Common;
using System.Globalization;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Connection string parser on DbConnectionStringBuilder's key/value store, whose keys are
    /// case-insensitive ("User Id", "USER ID" and "user id" are the same key).
    /// A key that is absent reads as its default.
    /// </summary>
    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        private const string Cm_strUserIdKey = "User Id";
        private const string Cm_strPasswordKey = "Password";
        private const string Cm_strDataSourceKey = "Data Source";
        private const string Cm_strConnectionTimeoutKey = "Connection Timeout";
        private const int Cm_iDefaultConnectionTimeout = 15;

        public OracleConnectionStringBuilder()
        {
        }

        public OracleConnectionStringBuilder(string a_strConnectionString)
        {
            ConnectionString = a_strConnectionString;
        }

        public string UserID
        {
            get { return GetString(Cm_strUserIdKey); }
            set { this[Cm_strUserIdKey] = value; }
        }

        public string Password
        {
            get { return GetString(Cm_strPasswordKey); }
            set { this[Cm_strPasswordKey] = value; }
        }

        public string DataSource
        {
            get { return GetString(Cm_strDataSourceKey); }
            set { this[Cm_strDataSourceKey] = value; }
        }

        /// <summary>
        /// Seconds to wait for a connection; 15 when the key is absent.
        /// </summary>
        public int ConnectionTimeout
        {
            get
            {
                object oValue;
                if (!TryGetValue(Cm_strConnectionTimeoutKey, out oValue))
                    return Cm_iDefaultConnectionTimeout;
                return Convert.ToInt32(oValue, CultureInfo.InvariantCulture);
            }
            set { this[Cm_strConnectionTimeoutKey] = value; }
        }

        private string GetString(string a_strKey)
        {
            object oValue;
            if (!TryGetValue(a_strKey, out oValue) || oValue == null)
                return string.Empty;
            return Convert.ToString(oValue, CultureInfo.InvariantCulture);
        }
    }
}
