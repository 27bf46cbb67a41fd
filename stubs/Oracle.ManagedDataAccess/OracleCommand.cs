// Stand-in for Oracle's ODP.NET managed client (Oracle.ManagedDataAccess), which is not served for
// net48 here and has no server here: only the members Vision.DataAccess calls.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Command that holds its settings and parameters; every Execute* throws
    /// InvalidOperationException because its connection is never open.
    /// </summary>
    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection m_oParameters = new OracleParameterCollection();
        private OracleConnection m_oConnection;
        private DbTransaction m_oTransaction;
        private string m_strCommandText = string.Empty;
        private int m_iCommandTimeout;
        private CommandType m_eCommandType = CommandType.Text;
        private bool m_bDesignTimeVisible = true;
        private UpdateRowSource m_eUpdatedRowSource = UpdateRowSource.Both;
        private bool m_bBindByName;

        public OracleCommand()
        {
        }

        /// <summary>
        /// True binds parameters by name, false (the default) by position.
        /// </summary>
        public bool BindByName
        {
            get { return m_bBindByName; }
            set { m_bBindByName = value; }
        }

        public override string CommandText
        {
            get { return m_strCommandText; }
            set { m_strCommandText = value ?? string.Empty; }
        }

        public override int CommandTimeout
        {
            get { return m_iCommandTimeout; }
            set { m_iCommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return m_eCommandType; }
            set { m_eCommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return m_bDesignTimeVisible; }
            set { m_bDesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return m_eUpdatedRowSource; }
            set { m_eUpdatedRowSource = value; }
        }

        /// <summary>
        /// Only an OracleConnection (or null) is accepted; anything else throws InvalidCastException.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get { return m_oConnection; }
            set { m_oConnection = (OracleConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return m_oParameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return m_oTransaction; }
            set { m_oTransaction = value; }
        }

        public override void Cancel()
        {
            // Nothing ever runs, so there is nothing to cancel.
        }

        public override void Prepare()
        {
            CheckOpen();
        }

        public override int ExecuteNonQuery()
        {
            CheckOpen();
            return 0;
        }

        public override object ExecuteScalar()
        {
            CheckOpen();
            return null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior a_eBehavior)
        {
            CheckOpen();
            return null;
        }

        protected override DbParameter CreateDbParameter()
        {
            return new OracleParameter();
        }

        /// <summary>
        /// Throws unless the command has an open connection, which with no server never happens.
        /// </summary>
        private void CheckOpen()
        {
            if (m_oConnection == null)
                throw new InvalidOperationException("The command has no connection.");
            if (m_oConnection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection is not open.");
        }
    }
}
