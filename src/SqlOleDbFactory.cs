/*
 * Gives the OLE DB factory its SQL Server specifics: scheme information comes from a
 * SqlServerSchemeInfo built on the stored parameters, and connection strings use the SQLOLEDB
 * provider.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Data.Common;
using Vision.DataAccess.DBSchemaInfo;

namespace Vision.DataAccess
{
	public class SqlOleDbFactory : OleDBFactory
	{
		[Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
		public SqlOleDbFactory(Hashtable a_htParams) : base(a_htParams) {}

        protected internal SqlOleDbFactory(ClientParams a_oParams)
            : base(a_oParams)
        {
        }

        protected internal SqlOleDbFactory(ClientParams a_oParams, DbProviderFactory a_dpfInner) : base(a_oParams, a_dpfInner) { }

        public override ISchemeInfo SchemeInfoSource 
		{
            get { return new SqlServerSchemeInfo(m_oParams); }
        }

        private OleDbConnectionStringBuilder _builder = null;
        public override DbConnectionStringBuilder ConnectionStringBuilder
        {
            get 
            {
                // Each read replaces _builder with a fresh builder preset to SQLOLEDB, so settings
                // made on a builder returned earlier are not carried over.
                _builder = new OleDbConnectionStringBuilder
                {
                    Provider = "SQLOLEDB"
                };

                return _builder;
            }
        }
    }
}
