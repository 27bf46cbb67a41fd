// Stand-in for Oracle's ODP.NET managed client (Oracle.ManagedDataAccess), which is not served for
// net48 here and has no server here: only the members Vision.DataAccess calls.
namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Oracle parameter types; only the members Vision.DataAccess uses.
    /// </summary>
    public enum OracleDbType
    {
        Decimal,
        TimeStamp,
        Varchar2,
    }
}
