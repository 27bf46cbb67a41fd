/*
 * Builds the Oracle objects that DBClassFactory asks for, using the System.Data.OracleClient
 * provider: formatter, sequencer, server info, parameters, connection checks and insert handling.
 * Values reach the database through GetDBParameter, which turns .NET values into forms the
 * provider accepts. An insert runs through ExecuteInsert, which captures the new row's ROWID and
 * passes it to ReadID. ReadID then reads the generated key with SQL built by OracleSqlFormatter.
 * Sequencer and server-info objects get m_oParams when it is set. Info-message handlers are added
 * and removed as a pair, keyed by the delegate returned at registration.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using Vision.DataAccess.DBSchemaInfo;

namespace Vision.DataAccess
{
    /// <summary>
    /// Fabryka obiektów bazy danych dla Oracle.
    /// </summary>
    public class OracleDBFactory : DBClassFactory
    {
        //----------------------------------------------
        #region constructors

        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
        public OracleDBFactory(Hashtable a_htParams)
            : base(a_htParams)
        {
            // The obsolete Hashtable path sets the inner provider factory after the base
            // constructor has run. The ClientParams constructor below passes it to the base
            // instead. Both resolve it by the same invariant name.
            m_dpfInner = GetInnerFactory("System.Data.OracleClient");
        }

        /// <summary>
        /// The inner factory is computed inside the base-call arguments, where only static members
        /// and parameters can be used, so the base class gets it during construction.
        /// </summary>
        protected internal OracleDBFactory(ClientParams a_oParams) 
            : base(a_oParams, GetInnerFactory("System.Data.OracleClient"))
        {
        }
        #endregion

        //----------------------------------------------
        #region Implementacja abstrakcyjnych metod DBClassFactory

        public override SqlFormatter GetFormatterInstance()
        {
            // A new formatter is created on each call and given this factory; ReadID calls this
            // every time it builds its SQL.
            return new OracleSqlFormatter(this);
        }

        /// <summary>
        /// Uses the ClientParams-aware sequencer when m_oParams is set, and the obsolete
        /// parameterless constructor otherwise.
        /// </summary>
        public override DBSequencer GetSequencerInstance()
        {
            if (m_oParams != null)
                return new OracleDBSequencer(m_oParams);
            else
                return new OracleDBSequencer();
        }

        public override ServerInfo ServerDbInfo
        {
            // Every read builds a new OracleServerInfo, so a change made to one returned instance,
            // such as ConnectTimeout, does not carry over to the next read.
            get 
            {
                if (m_oParams != null)
                    return new OracleServerInfo(m_oParams);
                else
                    return new OracleServerInfo();
            }
        }

        // Wersja klientowska beretego ORA-1031 przy braku uprawnień do niektórych  
        // dynamicznych perspektyw (przydaje się np. do migracji). Używany jest alter session.
        public override void OpenConnection(IDbConnection a_connection)
        {
            // The base opens the connection first, because ALTER SESSION can only run on an open
            // connection.
            base.OpenConnection(a_connection);
            // With the schema key present, unqualified object names on this connection resolve
            // against that schema. The value is concatenated into the statement text exactly as
            // stored in Params.
            if (Params != null && Params.ContainsKey("Vision.DataAccess.Oracle.Schema"))
            {
                var command = a_connection.CreateCommand();
                command.CommandText = "ALTER SESSION SET CURRENT_SCHEMA=" + Convert.ToString(Params["Vision.DataAccess.Oracle.Schema"]);
                command.ExecuteNonQuery();
            }
        }

        [Obsolete("Użyj metody CheckConnection(). Connect string będzie pobrany z ClientParams (przekazane w konstruktorze).")]
        public override bool CheckConnection(string a_strConnectString)
        {
            OracleServerInfo dbInfo = new OracleServerInfo(a_strConnectString);   // connect string bez login/hasło

            // Jeśli można odwołac się do nazwy DNS..
            if (!String.IsNullOrEmpty(dbInfo.Name))
            {
                // A failed ping status ends the check with false. An exception thrown by Ping
                // itself is swallowed, and the real connection attempt below still runs.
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
            // The shortened timeout is set before GetOleDBConnectionString is called. The probe
            // connection is an OleDbConnection rather than one from the inner provider factory,
            // and it is disposed right after it opens.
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
        /// Unlike the overload above there is no ping. The connection string comes from a fresh
        /// ServerDbInfo and the connection from GetDBConnection, and any exception results in
        /// false.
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
        /// Normalises the value before binding. Null, empty strings and empty byte arrays become
        /// DBNull, a non-empty Guid becomes a 32-character uppercase hex string, a char becomes a
        /// string, and integers become decimal. DateTime and every other type are bound unchanged.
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
                    // The "N" format drops the hyphens, for example
                    // 0f8fad5b-d9cb-469f-a165-70867728950e binds as
                    // 0F8FAD5BD9CB469FA16570867728950E. Guid.Empty matches none of the branches
                    // below and is bound as a Guid.
                    if ((a_Object is Guid) && ((Guid)a_Object != Guid.Empty))
                    {
                        return new OracleParameter(a_String, ((Guid)a_Object).ToString("N").ToUpper());
                    }
                    else if (a_Object is string)
                    {
                        // An empty string and null both bind as NULL.
                        if (((string)a_Object).Length == 0)
                            a_Object = DBNull.Value;
                    }
                    else if (a_Object is char)
                    {
                        // A char such as 'A' is bound as the one-character string "A".
                        a_Object = a_Object.ToString();
                    }
                    else if (a_Object is DateTime)
                    {
                    }
                    else if ((a_Object is Int16) || (a_Object is Int32) || (a_Object is Int64)
                              || (a_Object is UInt16) || (a_Object is UInt32) || (a_Object is UInt64))
                    {
                        // The empty DateTime branch above keeps dates from reaching these tests.
                        // Every integer type fits in decimal, UInt64.MaxValue included, so this
                        // conversion cannot overflow; for example (ushort)7 becomes 7m.
                        a_Object = Convert.ToDecimal(a_Object);
                    }
                    else if ((a_Object is byte[]) && (((byte[])a_Object).Length == 0))
                    {
                        // Only an empty array becomes NULL; non-empty arrays are bound as given.
                        a_Object = DBNull.Value;
                    }
                }
            }

            return new OracleParameter(a_String, a_Object);
        }

        public override IDataParameter GetTimestampDBParameter(string a_String, object a_Object)
        {
            if (a_Object == null)
                a_Object = System.DBNull.Value;

            // The parameter is typed explicitly as Timestamp rather than having its type inferred
            // from the value. A null value is still bound, as DBNull.
            OracleParameter parameter = new OracleParameter(a_String, OracleType.Timestamp);
            parameter.Value = a_Object;
            return parameter;
        }

     
        /// <summary>
        /// Runs the formatter's last-ID SQL with the inserted row's ROWID bound as ROWIDENTIFIER.
        /// It returns the key converted to a .NET value, or throws when no value comes back.
        /// </summary>
        protected object ReadID(IDbConnection a_connection, IDbTransaction a_transaction, string a_strTableName, string a_strPrimeryKey, OracleString a_rowID)
        {
            string strSQL = GetFormatterInstance().GetLastIDSQL(a_strTableName, a_strPrimeryKey);

            object oRetVal = null;

            using (IDbCommand command = GetDBCommand(a_connection, a_transaction, strSQL))
            {
                command.Parameters.Add(GetDBParameter("ROWIDENTIFIER", a_rowID));
                // ExecuteOracleScalar returns Oracle-specific types, so the checks below unwrap
                // them.
                oRetVal = ((OracleCommand)command).ExecuteOracleScalar();
            }
            if ((oRetVal == null) || (oRetVal == DBNull.Value))
            {
                throw new DataAccessException(Vision.DataAccess.Properties.Resources.NieMoznaOdczytacOstatniego);
            }

            // OracleBinary bytes are handed to su.read.ReadGuid, and OracleNumber is unwrapped to
            // its decimal Value. Any other type is returned as it came.
            if (oRetVal is OracleBinary)
            {
                oRetVal = su.read.ReadGuid(((OracleBinary)oRetVal).Value);
            }
            else if (oRetVal is OracleNumber)
                oRetVal = ((OracleNumber)oRetVal).Value;

            return oRetVal;
        }
        #region nowe transakcje bazodanowe (zobacz DBObjects)

        /// <summary>
        /// The command must already hold the INSERT, and its connection and transaction are reused
        /// to read the generated key.
        /// </summary>
        public override object ExecuteInsert(IDbCommand a_idcComm,
                        string a_strTableName, string a_strPrimeryKey)
        {
            if (a_idcComm == null)
            {
                throw new ArgumentNullException();
            }

            OracleString rowID;
            // ExecuteOracleNonQuery returns the affected row count and, through the out parameter,
            // the ROWID of the inserted row. When zero rows are affected, it throws before ReadID
            // is reached.
            if (((OracleCommand)a_idcComm).ExecuteOracleNonQuery(out rowID) <= 0)
            {
                throw new DataAccessException(Vision.DataAccess.Properties.Resources.NieWstawionoRekordow);
            }

            return ReadID(a_idcComm.Connection, a_idcComm.Transaction, a_strTableName, a_strPrimeryKey, rowID);
        }

        #endregion

        /// <summary>
        /// Byte arrays are passed to su.read.ReadGuid; any other ID is returned unchanged.
        /// </summary>
        public override object ReturnID(object a_oID)
        {
            if (a_oID is byte[])
                return su.read.ReadGuid((byte[])a_oID);
            else
                return a_oID;
        }

        [Obsolete("Do pobranie schemy bazy korzystaj z interfejsu ISchemeInfo oraz metody SchemeInfoSource")]
        public override ArrayList GetColumnList(IDbConnection a_connection, IDbTransaction a_transaction, string a_strTableName)
        {
            // Reads column names from the COL dictionary view for the given table name, which is
            // bound to :TNAME. The names are returned in the order the reader yields them.
            ArrayList columnList = new ArrayList();

            using (IDbCommand commColumns = GetDBCommand())
            {
                commColumns.CommandText = "SELECT CNAME FROM COL WHERE TNAME = :TNAME";
                commColumns.Parameters.Add(GetDBParameter("TNAME", a_strTableName));
                commColumns.Connection = a_connection;
                commColumns.Transaction = a_transaction;

                // The connection is checked just before ExecuteReader, after the command has been
                // fully built.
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

            // The user action is wrapped in a provider delegate, so callers receive only the
            // message text through InfoMessageArgs.
            OracleInfoMessageEventHandler infoMessageHandler = new OracleInfoMessageEventHandler(
                delegate(Object a_sender, OracleInfoMessageEventArgs e)
                {
                    a_userAction(new InfoMessageArgs(e.Message));
                });
            ((OracleConnection)a_connection).InfoMessage += infoMessageHandler;
            // This exact delegate must be kept and passed to UnregisterInfoMessageHandler. Event
            // removal matches by delegate, so a newly built one would not detach the handler.
            return infoMessageHandler;
        }
        /// <summary>
        /// Both casts assume an OracleConnection and the object returned by
        /// RegisterInfoMessageHandler; anything else throws InvalidCastException.
        /// </summary>
        public override void UnregisterInfoMessageHandler(IDbConnection a_connection, Object a_handler)
        {
            ((OracleConnection)a_connection).InfoMessage
                -= (OracleInfoMessageEventHandler)a_handler;
        }
        #endregion
    }
}
