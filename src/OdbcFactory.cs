/*
 * Provides ODBC objects through the System.Data.Odbc provider factory. It builds timestamp
 * parameters and an ODBC schema source from the stored client parameters, and lists system data
 * source names from the registry.
 */
namespace Vision.DataAccess
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Odbc;
    using Vision.DataAccess.Properties;

    #region Written code
    public class OdbcFactory : DBClassFactory
    {
        #region IFactory Members

        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
        public OdbcFactory(Hashtable a_htParams)
            : base(a_htParams)
        {
            // The obsolete constructor sets the provider factory after the base constructor has
            // run; the ClientParams constructor passes it to the base instead.
            m_dpfInner = GetInnerFactory("System.Data.Odbc");
        }

        protected internal OdbcFactory(ClientParams a_oParams)
            : base(a_oParams, GetInnerFactory("System.Data.Odbc"))
        {
        }

        public override SqlFormatter GetFormatterInstance()
        {
            throw new NotImplementedException(Resources.GetFormatterInstance_dla_Odbc_);
        }

        public override DBSequencer GetSequencerInstance()
        {
            throw new NotImplementedException(Resources.GetSequencerInstance_dla_Odbc_);
        }

        public override IDataParameter GetTimestampDBParameter(string a_String, object a_Object)
        {
            // A null value is replaced with DBNull.Value, so the parameter carries SQL NULL.
            if (a_Object == null)
                a_Object = DBNull.Value;
            // The type is fixed to OdbcType.Timestamp whatever the type of the value.
            IDataParameter dbparam = new OdbcParameter(a_String, OdbcType.Timestamp);
            dbparam.Value = a_Object;

            return dbparam;
        }

        #endregion

        #region NoneVisible Method
        protected void ReadID()
        {
            throw new NotSupportedException(Resources.Odbc_nie_obsluguje_ReadID);
        }

        #endregion

        [Obsolete("Do pobranie schemy bazy korzystaj z interfejsu ISchemeInfo oraz metody SchemeInfoSource")]
        public override System.Collections.ArrayList GetColumnList(System.Data.IDbConnection a_connection, System.Data.IDbTransaction a_transaction, string a_strTableName)
        {
            throw new NotSupportedException(Resources.GetColumnList_dla_Odbc_nie_zos);
        }

        public override DBSchemaInfo.ISchemeInfo SchemeInfoSource
        {
            // Each read creates a new schema source from m_oParams.
            get { return new DBSchemaInfo.OdbcSchemeInfo(m_oParams); }
        }

        public override DBSchemaInfo.ServerInfo ServerDbInfo
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public static ArrayList GetSystemDSNs()
        {
            ArrayList oRes = new ArrayList();
            // Only subkey names under HKLM\SOFTWARE\ODBC\ODBC.INI are collected. A 32-bit process
            // on 64-bit Windows sees the redirected 32-bit view of this key.
            using (Microsoft.Win32.RegistryKey oReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI"))
            {
                // Every subkey name is added as a string, in the order the registry returns them.
                foreach (string s in oReg.GetSubKeyNames())
                {
                    oRes.Add(s);
                }
            }
            return oRes;
        }
    }
    #endregion
}
