// Stand-in for Oracle's ODP.NET managed client (Oracle.ManagedDataAccess), which is not served for
// net48 here and has no server here: only the members Vision.DataAccess calls.
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Error reported by the client; Number is the ORA- error number.
    /// Only this assembly creates it (OracleConnection.Open).
    /// </summary>
    public sealed class OracleException : DbException
    {
        private readonly int m_iNumber;

        internal OracleException(int a_iNumber, string a_strMessage)
            : base(a_strMessage)
        {
            m_iNumber = a_iNumber;
        }

        public int Number
        {
            get { return m_iNumber; }
        }
    }
}
