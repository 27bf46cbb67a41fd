/*
 * Supplies the SQL Server pieces of the data access layer: SQL formatter, sequencer, parameters,
 * column listing, info-message hooks, linked-server helpers and an insert that returns the new
 * key. Both constructors bind the inner provider factory to System.Data.SqlClient, so commands and
 * parameters built here are SqlClient objects. The linked-server helpers run their command between
 * DBObjects.ContinueOpenConnection and a VoteCloseConnection in a finally block, so the close vote
 * is cast even when execution throws.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.OracleClient;
using System.Data.SqlClient;
using Vision.DataAccess.DBSchemaInfo;
using Vision.DataAccess.DbExceptionClassifiers;

namespace Vision.DataAccess
{
    /// <summary>
    /// Summary description for SqlDBFactory.
    /// </summary>
    public class SqlDBFactory : DBClassFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlDBFactory"/> class
        /// </summary>
        /// <param name="a_htParams">parameters</param>
        /// <remarks>This constructor is obsolete. Use <see cref="DbObjects.CreateDBFactory(ClientParams)"/>.</remarks>
        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
        public SqlDBFactory(Hashtable a_htParams)
            : base(a_htParams)
        {
            // This constructor sets the inner factory after the base call, while the ClientParams
            // constructor hands it to the base constructor instead.
            m_dpfInner = DBClassFactory.GetInnerFactory("System.Data.SqlClient");
        }

        /// <summary>Initializes a new instance of the <see cref="SqlDBFactory"/> class</summary>
        /// <param name="a_oParams">client parameters</param>
        public SqlDBFactory(ClientParams a_oParams) : base(a_oParams, GetInnerFactory("System.Data.SqlClient")) { }

        #region IDBFactory Members

        public override SqlFormatter GetFormatterInstance()
        {
            // Derived factories override this with version-specific formatters, and the methods
            // below call it through this, so they pick up the override.
            return new SqlServerFormatter(this);
        }

        public override DBSequencer GetSequencerInstance()
        {
            // Without stored client parameters the sequencer is built with its parameterless
            // constructor.
            if (m_oParams != null)
                return new SqlServerDBSequencer(m_oParams);
            else
                return new SqlServerDBSequencer();
        }

        /// <summary>
        /// metoda zwracająca parametr SQL z odpowiednim nullowaniem
		/// metoda tylko przykrywa i nadpisuje SQL
        /// </summary>
        /// <param name="a_strParameterName">nazwa parametru</param>
        /// <param name="a_Object">wartość parametru</param>
        public override IDataParameter GetDBParameter(string a_strParameterName, object a_Object)
        {
            if (a_Object == null)
            {
                a_Object = DBNull.Value;
            }
			if (a_Object is byte[])
			{
				// A zero-length byte array is sent as DBNull, so it is stored as NULL rather than
				// as an empty binary value.
				if (((byte[])a_Object).Length == 0) a_Object = DBNull.Value;
			}

            return new SqlParameter(a_strParameterName, a_Object);
        }

		public override IDataParameter GetTimestampDBParameter(string a_String, object a_Object)
		{
			if (a_Object == null) 
			{
				a_Object = DBNull.Value;
			}
			
			// Typed explicitly as Timestamp instead of being inferred from the value as in
			// GetDBParameter; null is mapped to DBNull the same way.
			return new SqlParameter(a_String,SqlDbType.Timestamp){ Value = a_Object};
		}

        [Obsolete("Do pobranie schemy bazy korzystaj z interfejsu ISchemeInfo oraz metody SchemeInfoSource")]
        public override ArrayList GetColumnList(IDbConnection a_connection, IDbTransaction a_transaction, String a_strTableName)
        {
            ArrayList arlRes = new ArrayList();
            using (IDbCommand dbComm = GetDBCommand())
            {
                dbComm.CommandText = string.Format("select syscolumns.name, systypes.name " +
                                                "from sysobjects, syscolumns left join systypes on syscolumns.xusertype = systypes.xusertype " +
                                                "where sysobjects.type='U' and sysobjects.name = @tableName "+
                                                "and syscolumns.id = sysobjects.id");
                // The table name goes in as a parameter, and the query matches user tables only
                // (type 'U').
                dbComm.Parameters.Add(GetDBParameter("@tableName", a_strTableName));
                dbComm.Connection = a_connection;
                dbComm.Transaction = a_transaction;
				this.VerifyOpenConnection (a_connection);
                using (IDataReader drIn = dbComm.ExecuteReader())
                {
                    while (drIn.Read())
                    {
                        // Only the first column, the column name, is collected, in reader order.
                        arlRes.Add(drIn.GetValue(0));
                    }
                }
            }
            return arlRes;
        }

		public override ServerInfo ServerDbInfo 
		{
			get {return new SqlServerInfo(m_oParams);}
		}

        public override object RegisterInfoMessageHandler(IDbConnection a_connection, Action<InfoMessageArgs> a_userAction)
        {
            Exceptions.ThrowIfNull(a_connection, "a_connection");
            Exceptions.ThrowIfNull(a_connection, "a_infoMessageHandler");
            // The lambda forwards just the message text to the caller's action; returning this
            // exact handler instance lets UnregisterInfoMessageHandler detach it, since a new
            // lambda would not match.
            var handler = new SqlInfoMessageEventHandler((a_sender, e) => { a_userAction.Invoke(new InfoMessageArgs(e.Message)); });
            ((SqlConnection)a_connection).InfoMessage += handler;
            return handler;
        }

        /// <summary>
        /// a_handler must be the object RegisterInfoMessageHandler returned; both methods cast the
        /// connection to SqlConnection, so other connection types throw InvalidCastException.
        /// </summary>
        public override void UnregisterInfoMessageHandler(IDbConnection a_connection, Object a_handler)
        {
            ((SqlConnection)a_connection).InfoMessage -= (SqlInfoMessageEventHandler)a_handler;
        }

        #endregion

        public bool ExistsLinkedServer(ClientParams a_cpDatabase, string a_strServerName)
        {
            var formatter = this.GetFormatterInstance();
            // The query returns a row holding 1 only when sysservers has that name, so
            // ExecuteScalar yields null for a missing server.
            var sqlCheckIfServerExists = string.Format("select 1 where exists(select * from master.dbo.sysservers where srvname={0})", formatter.FormatValue(a_strServerName));
            try
            {
                IDbCommand dbCommand = GetDBCommand(a_cpDatabase, sqlCheckIfServerExists);
                DBObjects.ContinueOpenConnection(a_cpDatabase, this);
                return dbCommand.ExecuteScalar() != null;
            }
            finally
            {
                DBObjects.VoteCloseConnection(a_cpDatabase, this);
            }
        }

        public void CreateLinkedServer(ClientParams a_cpDatabase, string a_strServerName, string a_strLocalLogin, string a_strRemoteUser, string a_strRemotePassword)
        {
            var formatter = this.GetFormatterInstance();
            var sqlCreate = string.Format("exec sp_addlinkedserver @server={0};", formatter.FormatValue(a_strServerName));
            try
            {
                var dbCommand = this.GetDBCommand(a_cpDatabase, sqlCreate);
                DBObjects.ContinueOpenConnection(a_cpDatabase, this);
                dbCommand.ExecuteNonQuery();

                // Reuses the same command and connection for the login mapping; @useself=false
                // maps the local login to the given remote user and password.
                dbCommand.CommandText = string.Format("exec sp_addlinkedsrvlogin @rmtsrvname={0}, @useself=false, @locallogin={1}, @rmtuser={2}, @rmtpassword={3}",
                    new object[] { formatter.FormatValue(a_strServerName), formatter.FormatValue(a_strLocalLogin), formatter.FormatValue(a_strRemoteUser), formatter.FormatValue(a_strRemotePassword) });
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                DBObjects.VoteCloseConnection(a_cpDatabase, this);
            }
        }

        public override IDbExceptionClassifier ExceptionClassifier
        {
            get { return SqlExceptionClassifier.Instance; }
        }

        /// <summary> This is not <see cref="IDBFactory"/> method </summary>
        public override object ExecuteInsert(IDbCommand a_idcComm, string a_strTableName, string a_strPrimeryKey)
        {

			if (a_idcComm == null)
				throw new ArgumentNullException();
			// The semicolon joins the caller's insert and the formatter's last-ID query into one
			// batch, so ExecuteScalar reads the new key from the second statement.
			a_idcComm.CommandText += ";";
			a_idcComm.CommandText += this.GetFormatterInstance().GetLastIDSQL(a_strTableName, a_strPrimeryKey);
			object objResult = a_idcComm.ExecuteScalar();
			// No key returned means the insert produced nothing; the message carries the whole
			// batch text.
			if (objResult == null || objResult == DBNull.Value)
				throw new DataAccessException(String.Format(Vision.DataAccess.Properties.Resources.NieWstawionoRekordow0, a_idcComm.CommandText));
			return objResult;
        }
    }
}
