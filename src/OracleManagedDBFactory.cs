/*
 * Builds the Oracle objects that DBClassFactory asks for, using the
 * Oracle.ManagedDataAccess.Client provider. GetDBParameter normalises .NET values before binding,
 * and commands from GetDBCommand bind parameters by name. ExecuteInsert appends a RETURNING ROWID
 * clause, so the new row's ROWID comes back through an output parameter. ReadID then fetches the
 * generated key with SQL from OracleSqlFormatter. Sequencer and server-info objects get m_oParams
 * when it is set. Obsolete-member warnings are switched off for the file because it calls obsolete
 * constructors such as the parameterless sequencer one.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using Vision.DataAccess.DBSchemaInfo;

#pragma warning disable 0618

namespace Vision.DataAccess
{
    /// <summary>
    /// Fabryka obiektów bazy danych dla Oracle.
    /// </summary>
    public class OracleManagedDBFactory : DBClassFactory
    {
        //----------------------------------------------
        #region constructors

        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
        public OracleManagedDBFactory(Hashtable a_htParams)
            : base(a_htParams)
        {
            // The obsolete Hashtable path assigns the managed inner factory after the base
            // constructor; the ClientParams constructor passes it to the base directly.
            m_dpfInner = GetInnerFactory("Oracle.ManagedDataAccess.Client");
        }

        protected internal OracleManagedDBFactory(ClientParams a_oParams) :
            base(a_oParams, GetInnerFactory("Oracle.ManagedDataAccess.Client"))
        {
        }
        #endregion

        //----------------------------------------------
        #region Implementacja abstrakcyjnych metod DBClassFactory

        public override SqlFormatter GetFormatterInstance()
        {
            // A new formatter is created on each call; ReadID uses it to build the last-ID query.
            return new OracleSqlFormatter(this);
        }

        public override DBSequencer GetSequencerInstance()
        {
            // Uses the ClientParams-aware sequencer when m_oParams is set, and the obsolete
            // parameterless one otherwise.
            if (m_oParams != null)
                return new OracleManagedDBSequencer(m_oParams);
            else
                return new OracleManagedDBSequencer();
        }

        public override ServerInfo ServerDbInfo
        {
            // Each read returns a new OracleManagedServerInfo, so settings changed on one instance
            // are not kept.
            get
            {
                if (m_oParams != null)
                    return new OracleManagedServerInfo(m_oParams);
                else
                    return new OracleManagedServerInfo();
            }
        }

        /// <summary>
        /// By default the managed provider binds parameters by position. Setting BindByName makes
        /// placeholders such as :TNAME match parameters by name, whatever order they were added in.
        /// The cast assumes the base returns a managed OracleCommand.
        /// </summary>
        public override IDbCommand GetDBCommand()
        {
            var cmd = (Oracle.ManagedDataAccess.Client.OracleCommand)base.GetDBCommand();
            cmd.BindByName = true;
            return cmd;
        }

        // Wersja klientowska beretego ORA-1031 przy braku uprawnień do niektórych  
        // dynamicznych perspektyw (przydaje się np. do migracji). Używany jest alter session.
        public override void OpenConnection(IDbConnection a_connection)
        {
            // The connection is opened first because ALTER SESSION needs an open connection. The
            // configured schema value is concatenated into the statement as is.
            base.OpenConnection(a_connection);
            if (Params != null)
            {
                if (Params.ContainsKey("Vision.DataAccess.Oracle.Schema"))
                {
                    var command = a_connection.CreateCommand();
                    command.CommandText = "ALTER SESSION SET CURRENT_SCHEMA=" + Convert.ToString(Params["Vision.DataAccess.Oracle.Schema"]);
                    command.ExecuteNonQuery();
                }
            }
        }

        [Obsolete("Użyj metody CheckConnection(). Connect string będzie pobrany z ClientParams (przekazane w konstruktorze).")]
        public override bool CheckConnection(string a_strConnectString)
        {
            OracleManagedServerInfo dbInfo = new OracleManagedServerInfo(a_strConnectString);   // connect string bez login/hasło

            // Jeśli można odwołac się do nazwy DNS..
            if (!String.IsNullOrEmpty(dbInfo.Name))
            {
                // A failed ping status returns false at once. An exception from Ping is ignored,
                // and the connection attempt below still runs.
                System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                try
                {
                    // ..to wykonaj ping (500ms) - jeśli nie udał się, nie ma sensu odwoływać się do serwera.
                    if (ping.Send(dbInfo.Name, 500).Status != System.Net.NetworkInformation.IPStatus.Success)
                        return false;
                }
                catch (Exception)
                {
                    // Jeśli były problemy z nazwą DNS, nie zwracamy na to uwagi - może problemem jest wewnątrz serwera. 
                }
            }

            // Próbujemy nawiązać połączenie
            dbInfo.ConnectTimeout = 2; // Krótki czas oczekiwania na nawiązanie połączenia (lepiej skrócić czas czekania)
            // The probe goes through an OleDbConnection built from OracleManagedServerInfo's OLE
            // DB string, with the timeout set just above. It is disposed straight after opening.
            try
            {
                using (OleDbConnection connection = new OleDbConnection(dbInfo.GetOleDBConnectionString()))
                {
                    connection.Open();
                }
            }
            catch (OleDbException)
            {
                return false;
            }
            catch (Exception)
            {
                // Nie sprawdzam konkretnego ORAException, bo Oracle Data Access mógł mieć problemy ze znalezieniem DLLa!
                return false;
            }

            return true;
        }

        /// <summary>
        /// No ping here. The connection string comes from a fresh ServerDbInfo and the connection
        /// from GetDBConnection, and every exception type results in false.
        /// </summary>
        public override bool CheckConnection()
        {
            try
            {
                using (IDbConnection connection = GetDBConnection(ServerDbInfo.GetConnectionString()))
                {
                    connection.Open();
                }
            }
            catch (OleDbException)
            {
                return false;
            }
            catch (Exception)
            {
                // Nie sprawdzam konkretnego ORAException, bo Oracle Data Access mógł mieć problemy ze znalezieniem DLLa!
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null, empty strings and empty byte arrays become DBNull, and a non-empty Guid becomes
        /// uppercase hex without hyphens. A char becomes a string and every integer type becomes
        /// decimal. DateTime, Guid.Empty and every other type are bound unchanged.
        /// </summary>
        public override IDataParameter GetDBParameter(string a_String, Object a_Object)
        {
            if (a_Object == null)
            {
                a_Object = DBNull.Value;
            }
            else
            {
                if (!(a_Object is DBNull))
                {
                    if ((a_Object is Guid) && ((Guid)a_Object != Guid.Empty))
                    {
                        // For example, 0f8fad5b-d9cb-469f-a165-70867728950e binds as
                        // 0F8FAD5BD9CB469FA16570867728950E.
                        return new Oracle.ManagedDataAccess.Client.OracleParameter(a_String, ((Guid)a_Object).ToString("N").ToUpper());
                    }
                    else if (a_Object is string)
                    {
                        // Empty text is stored as NULL, the same as a null argument.
                        if (((string)a_Object).Length == 0)
                            a_Object = DBNull.Value;
                    }
                    else if (a_Object is char)
                    {
                        // A char such as 'x' is bound as the string "x".
                        a_Object = a_Object.ToString();
                    }
                    else if (a_Object is DateTime)
                    {
                    }
                    else if ((a_Object is Int16) || (a_Object is Int32) || (a_Object is Int64)
                              || (a_Object is UInt16) || (a_Object is UInt32) || (a_Object is UInt64))
                    {
                        // The empty DateTime branch above stops dates before these tests. Every
                        // integer type, UInt64.MaxValue included, fits in decimal; for example 42L
                        // becomes 42m.
                        a_Object = Convert.ToDecimal(a_Object);
                    }
                    else if ((a_Object is byte[]) && (((byte[])a_Object).Length == 0))
                    {
                        // Only zero-length arrays turn into NULL.
                        a_Object = DBNull.Value;
                    }
                }
            }

            return new Oracle.ManagedDataAccess.Client.OracleParameter(a_String, a_Object);
        }

        public override IDataParameter GetTimestampDBParameter(string a_String, object a_Object)
        {
            if (a_Object == null)
                a_Object = System.DBNull.Value;

            // The TimeStamp type is set explicitly instead of being inferred from the value; null
            // becomes DBNull first.
            var parameter = new Oracle.ManagedDataAccess.Client.OracleParameter(a_String, Oracle.ManagedDataAccess.Client.OracleDbType.TimeStamp);
            parameter.Value = a_Object;
            return parameter;
        }

        public override Vision.DataAccess.DbExceptionClassifiers.IDbExceptionClassifier ExceptionClassifier
        {
            // Always returns the same shared classifier instance.
            get { return DbExceptionClassifiers.OracleManagedExceptionClassifier.Instance; }
        }

        /// <summary>
        /// a_rowID is the ROWID text taken from the output parameter in ExecuteInsert. It is bound
        /// through GetDBParameter, so it reaches the query as a string.
        /// </summary>
        protected object ReadID(IDbConnection a_connection, IDbTransaction a_transaction, string a_strTableName, string a_strPrimeryKey, Object a_rowID)
        {
            string strSQL = GetFormatterInstance().GetLastIDSQL(a_strTableName, a_strPrimeryKey);

            object oRetVal = null;

            using (IDbCommand command = GetDBCommand(a_connection, a_transaction, strSQL))
            {
                command.Parameters.Add(GetDBParameter("ROWIDENTIFIER", a_rowID));

                // The managed provider's ExecuteScalar returns .NET types, so only byte arrays
                // need converting below. Numbers and other values are returned as the provider
                // gives them.
                oRetVal = ((Oracle.ManagedDataAccess.Client.OracleCommand)command).ExecuteScalar();
            }

            // A null or DBNull result means the key could not be read, and the method throws.
            if ((oRetVal == null) || (oRetVal == DBNull.Value))
            {
                throw new DataAccessException(Vision.DataAccess.Properties.Resources.NieMoznaOdczytacOstatniego);
            }

            if (oRetVal is byte[])
            {
                // The bytes are handed to su.read.ReadGuid.
                oRetVal = su.read.ReadGuid(((byte[])oRetVal));
            }

            return oRetVal;
        }
        #region nowe transakcje bazodanowe (zobacz DBObjects)

        /// <summary>
        /// Zmodyfikowana LOB-u 200.4.1272 - żeby działoło z nowym ODPN
        /// </summary>
        public override object ExecuteInsert(IDbCommand a_idcComm,
                        string a_strTableName, string a_strPrimeryKey)
        {
            // A null command throws ArgumentNullException before anything is changed.
            if (a_idcComm == null)
            {
                throw new ArgumentNullException();
            }

            // The caller's command is changed in place: its text gains the RETURNING clause and a
            // new_inserted_id parameter is added. Passing the same command again would append the
            // clause a second time.
            a_idcComm.CommandText = a_idcComm.CommandText
                + string.Format(" RETURNING ROWID INTO :new_inserted_id", a_strPrimeryKey);

            // An output string parameter of size 40 receives the ROWID text of the inserted row.
            var parameter = a_idcComm.CreateParameter();
            parameter.ParameterName = "new_inserted_id";
            parameter.Direction = ParameterDirection.Output;
            parameter.DbType = DbType.String;
            parameter.Size = 40;
            a_idcComm.Parameters.Add(parameter);

            a_idcComm.ExecuteNonQuery();

            // The affected-row count is not checked. A missing ROWID is taken to mean no row was
            // inserted, and the method throws.
            object rowID = parameter.Value;
            if (rowID == null || rowID == DBNull.Value)
            {
                throw new DataAccessException(Vision.DataAccess.Properties.Resources.NieWstawionoRekordow);
            }

            return ReadID(a_idcComm.Connection, a_idcComm.Transaction, a_strTableName, a_strPrimeryKey, rowID);
        }

        /// <summary>
        /// LOB-u 200.4.1272 - konwersja wyniku do właściwego typu żeby działoło z nowym ODPN
        /// </summary>
        public override object ReturnID(object a_oID)
        {
            // Byte arrays go to su.read.ReadGuid; other IDs pass through unchanged.
            if (a_oID is byte[])
                return su.read.ReadGuid((byte[])a_oID);
            else
                return a_oID;
        }
        #endregion

        [Obsolete("Do pobranie schemy bazy korzystaj z interfejsu ISchemeInfo oraz metody SchemeInfoSource")]
        public override ArrayList GetColumnList(IDbConnection a_connection, IDbTransaction a_transaction, string a_strTableName)
        {
            // Column names come from the COL dictionary view, filtered by the table name bound to
            // :TNAME.
            ArrayList columnList = new ArrayList();

            // This calls the overridden GetDBCommand, so the command binds by name.
            using (IDbCommand commColumns = GetDBCommand())
            {
                commColumns.CommandText = "SELECT CNAME FROM COL WHERE TNAME = :TNAME";
                commColumns.Parameters.Add(GetDBParameter("TNAME", a_strTableName));
                commColumns.Connection = a_connection;
                commColumns.Transaction = a_transaction;

                // The connection is verified only after the command text, parameter, connection
                // and transaction are in place.
                VerifyOpenConnection(a_connection);

                IDataReader readerColumns = commColumns.ExecuteReader();

                while (readerColumns.Read())
                {
                    columnList.Add(readerColumns.GetValue(0));
                }
            }

            return columnList;
        }

        public override object RegisterInfoMessageHandler(IDbConnection a_connection,
            Action<InfoMessageArgs> a_userAction)
        {
            Exceptions.ThrowIfNull(a_connection, "a_connection");
            Exceptions.ThrowIfNull(a_connection, "a_infoMessageHandler");

            // The wrapper passes only e.Message on to the user action, wrapped in InfoMessageArgs.
            var infoMessageHandler =
                new Oracle.ManagedDataAccess.Client.OracleInfoMessageEventHandler(
                    delegate(Object sender, Oracle.ManagedDataAccess.Client.OracleInfoMessageEventArgs e)
                    {
                        a_userAction(new InfoMessageArgs(e.Message));
                    });

            ((Oracle.ManagedDataAccess.Client.OracleConnection)a_connection).InfoMessage += infoMessageHandler;
      
            // The caller must keep this delegate and hand it to UnregisterInfoMessageHandler,
            // because removing an event handler needs the same delegate.
            return infoMessageHandler;
        }
        /// <summary>
        /// Both casts require a managed OracleConnection and the delegate from
        /// RegisterInfoMessageHandler; anything else throws InvalidCastException.
        /// </summary>
        public override void UnregisterInfoMessageHandler(IDbConnection a_connection, Object a_handler)
        {
            ((Oracle.ManagedDataAccess.Client.OracleConnection)a_connection).InfoMessage
                -= (Oracle.ManagedDataAccess.Client.OracleInfoMessageEventHandler)a_handler;
        }
        #endregion
    }
}
