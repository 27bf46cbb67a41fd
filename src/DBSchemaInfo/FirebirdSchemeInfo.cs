/*
 * Builds schema access for a Firebird connection by storing a FirebirdSchemeCollector in the base
 * class's m_iSchemeCollector; the second constructor first obtains the connection through
 * DBObjects.ContinueConnection.
 */
using FirebirdSql.Data.FirebirdClient;

namespace Vision.DataAccess.DBSchemaInfo
{
    public class FirebirdSchemeInfo : BaseSchemeInfo
    {
        public FirebirdSchemeInfo(FbConnection a_connection, string a_userId = "user id")
        {
            m_iSchemeCollector = new FirebirdSchemeCollector(a_connection, a_userId);
        }

        public FirebirdSchemeInfo(ClientParams a_cpDatabase)
            : this((FbConnection)DBObjects.ContinueConnection(a_cpDatabase, a_cpDatabase), "user id")
        {
        }
    }
}
