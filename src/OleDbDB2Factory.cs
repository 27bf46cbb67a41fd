/*
 * Specializes the OLE DB factory for DB2. It hands out OleDbDb2SqlFormatter, gives parameters
 * DB2-friendly types, and supplies a DB2 schema source, an exception classifier and a connection
 * string builder preset to the DB2OLEDB provider.
 */
namespace Vision.DataAccess
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.OleDb;


    public class OleDbDb2Factory : OleDBFactory
    {
        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
        public OleDbDb2Factory(Hashtable a_htParams)
            : base(a_htParams)
        {
            // OleDbDb2SqlFormatter throws when Params is null and keeps its command cache in that
            // table, so an empty table is created here.
            if (Params == null)
            {
                Params = new System.Collections.Hashtable();
            }
        }

        protected internal OleDbDb2Factory(ClientParams a_oParams) : base(a_oParams)
        {
        }

        public override SqlFormatter GetFormatterInstance()
        {
            return new OleDbDb2SqlFormatter(this);
        }

        public override IDataParameter GetDBParameter(string a_String, object a_Object)
        {
            // The provider first infers the type from the value. DateTime then becomes
            // DBTimeStamp, and decimal, int and Int16 become Numeric; long and all other types
            // keep the inferred type.
            IDataParameter dbparam = new OleDbParameter(a_String, a_Object);

            if (a_Object is DateTime)
            {
                ((OleDbParameter)dbparam).OleDbType = OleDbType.DBTimeStamp;
            }
            else if (a_Object is decimal || a_Object is int || a_Object is Int16)
            {
                ((OleDbParameter)dbparam).OleDbType = OleDbType.Numeric;
            }
            return dbparam;
        }

        public override DBSchemaInfo.ISchemeInfo SchemeInfoSource
        {
            get
            {
                return new DBSchemaInfo.DB2SchemeInfo(m_oParams);
            }
        }


        public override DbExceptionClassifiers.IDbExceptionClassifier ExceptionClassifier
        {
            get { return DbExceptionClassifiers.OleDbDB2ExceptionClassifier.Instance; }
        }

        public override System.Data.Common.DbConnectionStringBuilder ConnectionStringBuilder
        {
            get
            {
                // A new builder is returned on each read, with only Provider set.
                return new OleDbConnectionStringBuilder
                {
                    Provider = "DB2OLEDB"
                };
            }
        }
    }
}
