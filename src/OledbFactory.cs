/*
 * Provides OLE DB objects through the System.Data.OleDb provider factory, with OleDBFormatter for
 * SQL and an OLE DB schema source. When ReuseCommands is on, GetDBCommand keeps a single
 * OleDbCommand and resets it on every request, so a caller must be done with the previous command
 * before asking for another. Dispose and the finalizer release that command. GetOleDBProviders
 * reads installed OLE DB providers from the registry.
 */
namespace Vision.DataAccess
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.Common;

    #region Written code

    public class OleDBFactory : DBClassFactory, IDisposable
    {
        /// <summary>
        /// Created on the first request made with ReuseCommands on, then returned, reset, on every
        /// later one. It stays null if reuse is never on.
        /// </summary>
        private IDbCommand m_DbCommand;

        #region IFactory Members

        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
        public OleDBFactory(Hashtable a_htParams)
            : base(a_htParams)
        {
            // The obsolete constructor sets the provider factory after the base constructor has
            // run; the other constructors pass it to the base.
            m_dpfInner = DbProviderFactories.GetFactory("System.Data.OleDb");
        }

        protected internal OleDBFactory(ClientParams a_oParams)
          : base(a_oParams, DbProviderFactories.GetFactory("System.Data.OleDb"))
        {
        }

        /// <summary>
        /// Accepts any provider factory in place of the OLE DB one.
        /// </summary>
        protected internal OleDBFactory(ClientParams a_oParams, DbProviderFactory a_dpfInner)
            : base(a_oParams, a_dpfInner)
        {
        }

        public override SqlFormatter GetFormatterInstance()
        {
            return new OleDBFormatter(this);
        }

        public override DBSequencer GetSequencerInstance()
        {
            throw new NotImplementedException(Vision.DataAccess.Properties.Resources.GetSequencerInstance_dla_OleDB);
        }

        public override IDbCommand GetDBCommand()
        {
            if (!ReuseCommands)
            {
                // Without reuse, every call returns a new command that the caller owns.
                return new OleDbCommand();
            }
            else
            {
                if (m_DbCommand == null)
                {
                    m_DbCommand = new OleDbCommand();
                    return m_DbCommand;
                }
                else
                {
                    // Text, parameters, connection and transaction are cleared, so anything a
                    // previous caller set on the shared command is lost.
                    m_DbCommand.CommandText = string.Empty;
                    m_DbCommand.Parameters.Clear();
                    m_DbCommand.Connection = null;
                    m_DbCommand.Transaction = null;
                    return m_DbCommand;
                }
            }
        }

        public override System.Data.IDataParameter GetTimestampDBParameter(string a_String, object a_Object)
        {
            // A null value becomes DBNull.Value, so the parameter carries SQL NULL. The type is
            // fixed to DBTimeStamp regardless of the value.
            if (a_Object == null)
                a_Object = DBNull.Value;
            IDataParameter dbparam = new OleDbParameter(a_String, OleDbType.DBTimeStamp);
            dbparam.Value = a_Object;

            return dbparam;
        }


        #endregion

        #region NoneVisible Method
        protected void ReadID()
        {
            throw new NotSupportedException(Vision.DataAccess.Properties.Resources.OleDB_nie_obsluguje_ReadID);
        }

        #endregion

        [Obsolete("Do pobranie schemy bazy korzystaj z interfejsu ISchemeInfo oraz metody SchemeInfoSource")]
        public override ArrayList GetColumnList(IDbConnection a_connection, IDbTransaction a_transaction, string a_strTableName)
        {
            throw new NotImplementedException(Vision.DataAccess.Properties.Resources.GetColumnList_dla_OleDB_nie_zo);
        }

        public override DBSchemaInfo.ISchemeInfo SchemeInfoSource
        {
            get
            {
                // Each read builds a new schema source from m_oParams.
                return new DBSchemaInfo.OleDbSchemeInfo(m_oParams);
            }
        }

        public override DBSchemaInfo.ServerInfo ServerDbInfo
        {
            get { throw new NotImplementedException(); }
        }

        public static IDictionary GetOleDBProviders()
        {
            IDictionary oRes = new SortedList();
            using (Microsoft.Win32.RegistryKey oReg = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID"))
            {
                // Each class key under HKEY_CLASSES_ROOT\CLSID is opened. Only keys with an
                // OLEDB_SERVICES value and an "OLE DB Provider" subkey are taken.
                foreach (string strKey in oReg.GetSubKeyNames())
                {
                    Microsoft.Win32.RegistryKey oProviderKeys = oReg.OpenSubKey(strKey);
                    if (oProviderKeys.GetValue("OLEDB_SERVICES") != null)
                    {
                        Microsoft.Win32.RegistryKey oOLEDBKeys = oProviderKeys.OpenSubKey("OLE DB Provider");
                        if (oOLEDBKeys != null)
                        {
                            // The class key's default value becomes the key and the subkey's
                            // default value the entry. SortedList keeps the keys sorted, and a
                            // repeated key overwrites the earlier entry.
                            oRes[oProviderKeys.GetValue("")] = oOLEDBKeys.GetValue("");
                            oOLEDBKeys.Close();
                        }
                    }
                    oProviderKeys.Close();
                }
            }
            return oRes;
        }
        protected virtual void Dispose(Boolean a_bDisposing)
        {
            if (!m_bDisposed)
            {
                // The flag is set first, so later calls do nothing.
                m_bDisposed = true;
                if (m_DbCommand != null)
                {
                    try
                    {
                        // An InvalidOperationException from disposing the command is ignored, so
                        // disposal still completes.
                        m_DbCommand.Dispose();
                    }
                    catch (System.InvalidOperationException)
                    { }
                }
                if (a_bDisposing == true)
                {
                    // Finalization is suppressed only when called from Dispose(), which stops the
                    // finalizer from running the same cleanup again.
                    GC.SuppressFinalize(this);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        ~OleDBFactory()
        {
            // The finalizer passes false, which still disposes the shared command but skips
            // SuppressFinalize.
            Dispose(false);
        }

        private bool m_bDisposed;



    }
    #endregion
}
