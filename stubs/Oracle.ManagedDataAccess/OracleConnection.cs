// Stand-in for Oracle's ODP.NET managed client (Oracle.ManagedDataAccess), which is not served for
// net48 here and has no server here: only the members Vision.DataAccess calls.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Connection that never opens: there is no Oracle server here, so Open throws an
    /// OracleException without touching the network and State stays Closed.
    /// </summary>
    public sealed class OracleConnection : DbConnection
    {
        /// <summary>
        /// ORA-12541 (no listener): the error a client gets when nothing answers at the
        /// address. OracleManagedExceptionClassifier classifies it as OTHER_ERROR.
        /// </summary>
        internal const int NoServerErrorNumber = 12541;

        private static readonly object s_oInfoMessageKey = new object();

        private string m_strConnectionString;

        public OracleConnection()
        {
            m_strConnectionString = string.Empty;
        }

        public OracleConnection(string a_strConnectionString)
        {
            m_strConnectionString = a_strConnectionString ?? string.Empty;
        }

        /// <summary>
        /// Messages (warnings) sent by the server. With no server it is never raised.
        /// </summary>
        public event OracleInfoMessageEventHandler InfoMessage
        {
            add { Events.AddHandler(s_oInfoMessageKey, value); }
            remove { Events.RemoveHandler(s_oInfoMessageKey, value); }
        }

        public override string ConnectionString
        {
            get { return m_strConnectionString; }
            set { m_strConnectionString = value ?? string.Empty; }
        }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get { return string.Empty; }
        }

        public override string ServerVersion
        {
            get { throw NotOpen(); }
        }

        public override ConnectionState State
        {
            get { return ConnectionState.Closed; }
        }

        public override void Open()
        {
            throw new OracleException(NoServerErrorNumber,
                "ORA-" + NoServerErrorNumber + ": this Oracle.ManagedDataAccess stand-in has no " +
                "Oracle server to connect to, so the connection cannot be opened.");
        }

        public override void Close()
        {
            // Never open, so there is nothing to close.
        }

        public override void ChangeDatabase(string a_strDatabaseName)
        {
            throw NotOpen();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel a_eIsolationLevel)
        {
            throw NotOpen();
        }

        protected override DbCommand CreateDbCommand()
        {
            OracleCommand oCommand = new OracleCommand();
            oCommand.Connection = this;
            return oCommand;
        }

        private static InvalidOperationException NotOpen()
        {
            return new InvalidOperationException("The connection is not open.");
        }
    }

    public delegate void OracleInfoMessageEventHandler(object sender, OracleInfoMessageEventArgs eventArgs);

    public sealed class OracleInfoMessageEventArgs : EventArgs
    {
        private readonly string m_strMessage;

        internal OracleInfoMessageEventArgs(string a_strMessage)
        {
            m_strMessage = a_strMessage;
        }

        public string Message
        {
            get { return m_strMessage; }
        }
    }
}
