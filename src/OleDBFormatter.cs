/*
 * Uses the ANSI SQL formatter unchanged for OLE DB connections.
 */
namespace Vision.DataAccess
{

    public class OleDBFormatter : SqlFormatterANSI
    {
        public OleDBFormatter(DBClassFactory a_DBClassFactory)
            : base(a_DBClassFactory)
        {
        }
    }
}
