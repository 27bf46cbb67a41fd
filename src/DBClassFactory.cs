namespace Vision.DataAccess
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Common; 
    using System.Net.NetworkInformation;
    using Vision.DataAccess.DBSchemaInfo;
    using Vision.DataAccess.DbExceptionClassifiers;

    /// <summary>
    /// Bazowa klasa fabryki obiektów komunikujących się z bazą danych.
    /// </summary>
    public abstract class DBClassFactory
    {
        #region Statics

        /// <summary>
        /// Holds the full names of factory types that fell back to the dummy exception classifier.
        /// Entries are only added, never removed, and a name is stored once however many instances
        /// of that type ask for a classifier.
        /// </summary>
        private static readonly System.Collections.Generic.List<string> Sm_nonExistingEC =
            new System.Collections.Generic.List<string>();

        #endregion

        #region Constants

        private static readonly string
            Cm_factoryRegisterMessage = Properties.Resources.DostawcaMusiBycZarejestrowa;

        #endregion

        #region Nested Types

        /// <summary>
        /// Klasa-kontener informacji o komunikacie do wyświetlenia u użytkownika.
        /// </summary>
        public class InfoMessageArgs
        {
            #region Constructors

            /// <summary>
            /// Konstruktor parametryzowany.
            /// </summary>
            /// <param name="a_message">Komunikat Infolog-owy.</param>
            public InfoMessageArgs(string a_message)
            {
                Message = a_message;
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Komunikat InfoLog-owy.
            /// </summary>
            public string Message { get; private set; }

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// Driver factory that builds every connection, command, adapter, parameter and connection
        /// string builder. The obsolete Hashtable constructor never sets it, so those members need
        /// a factory made through the constructor that takes client parameters.
        /// </summary>
        internal DbProviderFactory m_dpfInner;

        /// <summary>
        /// Flaga decydująca o tym, czy pozwolić na przechowywanie raz przygotowanych
        /// komend bazodanowych w pamięci (cache'ować). Gdy <code>TRUE</code>, pierwotne
        /// obiekty komend są przechowywane w specjalnym słowniku i gdy żąda się
        /// zduplikowania takiej komendy, to zwraca się wyklonowaną jego wersję. Gdy
        /// <code>FALSE</code>, każda żądna komenda jest nowo tworzona i muzorganizowana
        /// do użycia prze inicjatora (obiekt żądający).
        /// </summary>
        private bool m_bReuseCommands = false;

        /// <summary>
        /// Shared Hashtable of connection settings. DBObjects.ClearParametersCache reads the
        /// "DB_COMM_CACHE" and "DB_COMM_CACHE_QUEUE" keys from the client's table.
        /// </summary>
        private Hashtable m_htParams = null;

        /// <summary>
        /// Obiekt parametrów połączenia z danym źródłem danych.
        /// </summary>
        protected readonly ClientParams m_oParams;

        /// <summary>
        /// Set lazily by ExceptionClassifier. Once it has been filled in, the getter returns it
        /// without touching the static list again.
        /// </summary>
        private IDbExceptionClassifier m_classifier;

        #endregion

        #region Constructors

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="a_htParamas">Tablica haszująca, w której idealnie czerpana będzie
        /// każda informacja istotna o połączeniu do bazy (istotna zarówno dla każdego klienta
        /// jak i dla serwisu kanałowego).</param>
        [Obsolete("Korzystaj z konstruktora pobierającego parametry klienta")]
        protected DBClassFactory(Hashtable a_htParamas)
        {
            Params = a_htParamas;
        }

        /// <summary>
        /// Konstruktor pobierający parametry klienta.
        /// </summary>
        /// <param name="a_oParams">Parametry połączenia otrzymane od klienta.</param>
        /// <param name="a_innerFactory">Fabryka dostawcy bazy danych.</param>
        protected DBClassFactory(ClientParams a_oParams, DbProviderFactory a_innerFactory)
        {
            m_dpfInner = a_innerFactory;
            // Params is the client's own Hashtable, not a copy, so changes made through either
            // object are visible to both.
            Params = a_oParams.Params;
            m_oParams = a_oParams;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Flaga decydująca o tym, czy pozwolić na przechowywanie raz przygotowanych
        /// komend bazodanowych w pamięci (cache'ować). Gdy <code>TRUE</code>, pierwotne
        /// obiekty komend są przechowywane w specjalnym słowniku i gdy żąda się
        /// zduplikowania takiej komendy, to zwraca się wyklonowaną jego wersję. Gdy
        /// <code>FALSE</code>, każda żądna komenda jest nowo tworzona i muzorganizowana
        /// do użycia prze inicjatora (obiekt żądający).
        /// </summary>
        public bool ReuseCommands
        {
            get { return m_bReuseCommands; }
            set { m_bReuseCommands = value; }
        }

        /// <summary>
        /// Parametry połączenia z bazą danych.
        /// </summary>
        public Hashtable Params
        {
            get { return m_htParams; }
            set { m_htParams = value; }
        }

        /// <summary>
        /// Parametry połączenia otrzymane od klienta.
        /// </summary>
        public ClientParams ClientParams
        {
            get { return m_oParams; }
        }

        #endregion

        #region Public Methods

        //*
        //* Obsługa obiektu komunikującego się ze źródłem danych.
        //*

        /// <summary>
        /// Funkcja zwraca komunikujący się ze źródłem danych obiekt. (Nie dziedziczy ona po
        /// wirtualnej funkcji - jej działanie jest zawsze takie jak tutaj opisane)
        /// </summary>
        /// <returns>
        ///		Specjalizowany obiekt komunikujący się ze źródłem danych.
        /// </returns>
        public IDataAdapter GetDBDataAdapter()
        {
            // Non-virtual entry point. Derived factories change the behaviour by overriding
            // GetDataAdapter.
            return GetDataAdapter();
        }

        /// <summary>
        /// Funkcja umożliwia dostęp do obiektu odpytującego i operującego na danych.
        /// </summary>
        /// <returns>
        /// Obiekt implementujący interfejs <see cref="IDataAdapter"/>.
        /// </returns>
        public virtual IDbDataAdapter GetDataAdapter()
        {
            return m_dpfInner.CreateDataAdapter();
        }


        /// <summary>
        /// Funkcja (Nie dziedziczy ona po wirtualnej funkcji - jej działanie jest zawsze
        /// takie jak tutaj opisane) zwraca obiekt służący do komunikacji z bazą i
        /// realizacji operacji na danych tej bazy.
        /// </summary>
        /// <param name="a_strSQLCommand">SQL-owy tekst polecenia wykonywanego pod jego
        /// postacią.</param>
        /// <param name="a_oConnection">Połączenie z bazą danych.</param>
        /// <returns>
        /// Obiekt umożliwiający komunikację z bazą danych.
        /// </returns>
        public IDataAdapter GetDBDataAdapter(
            string a_strSQLCommand, IDbConnection a_oConnection)
        {
            return GetDataAdapter(a_strSQLCommand, a_oConnection);
        }

        /// <summary>
        /// Funkcja umożliwia dostęp do obiektu odpytującego i operującego na danych.
        /// </summary>
        /// <param name="a_strSQLCommand">SQL-owy tekst polecenia wykonywanego pod jego
        /// postacią.</param>
        /// <param name="a_oConnection">Połączenie z bazą danych.</param>
        /// <returns>
        /// Obiekt implementujący interfejs <see cref="IDataAdapter"/>.
        /// </returns>
        public virtual IDbDataAdapter GetDataAdapter(
            string a_strSQLCommand, IDbConnection a_oConnection)
        {
            // GetDBCommand is virtual, so the command timeout and any driver-specific setup come
            // from the derived factory.
            IDbCommand dbComm = GetDBCommand();
            dbComm.Connection = a_oConnection;
            dbComm.CommandText = a_strSQLCommand;

            return GetDataAdapter(dbComm);
        }

        /// <summary>
        /// Zwraca obiekt służący do komunikacji z bazą i realizacji operacji na
        /// danych tej bazy. (Nie dziedziczy ona po wirtualnej funkcji - jej działanie
        /// jest zawsze takie jak tutaj opisane)
        /// </summary>
        /// <param name="a_oDBCommand">Komenda wykonywana na źródle danych.</param>
        /// <returns>
        /// Komunikujący się ze źródłem danych obiekt.
        /// </returns>
        public IDataAdapter GetDBDataAdapter(IDbCommand a_oDBCommand)
        {
            return GetDataAdapter(a_oDBCommand);
        }

        /// <summary>
        /// Funkcja umożliwia dostęp do obiektu odpytującego i operującego na danych.
        /// </summary>
        /// <param name="a_oDBCommand">Komenda wykonywana na źródle danych.</param>
        /// <returns>
        /// Obiekt implementujący interfejs <see cref="IDataAdapter"/>.
        /// </returns>
        public virtual IDbDataAdapter GetDataAdapter(IDbCommand a_oDBCommand)
        {
            IDbDataAdapter idda = m_dpfInner.CreateDataAdapter();
            idda.SelectCommand = a_oDBCommand;
            return idda;
        }

        /// <summary>
        /// Zwraca specjalizowany w danej bazie parametr.
        /// </summary>
        /// <param name="a_strParameterName">Nazwa parametru.</param>
        /// <param name="a_Object">Wartość parametru.</param>
        /// <returns>
        /// Specjalizowany obiekt parametru.
        /// </returns>
        public virtual IDataParameter GetDBParameter(
            string a_strParameterName, object a_Object)
        {
            DbParameter parm = m_dpfInner.CreateParameter();
            parm.ParameterName = a_strParameterName;
            parm.Value = a_Object;
            return parm;
        }

        /// <summary>
        /// Zwraca specjalizowany w danej bazie parametr typu <code>DataParameter</code>.
        /// </summary>
        /// <param name="a_strParameterName">Nazwa parametru.</param>
        /// <param name="a_Object">Wartość parametru.</param>
        /// <param name="a_oDbType">Typ parametru.</param>
        /// <returns>
        /// Specjalizowany obiekt <code>DataParameter</code>.
        /// </returns>
        public virtual IDataParameter GetDBParameter(string a_strParameterName,
                                                     object a_Object,
                                                     DbType a_oDbType)
        {
            // Goes through the virtual two-argument overload, so a derived factory that customises
            // parameter creation also shapes the typed variant. The DbType is set after the value
            // and overrides any type the driver inferred from it.
            IDataParameter param = GetDBParameter(a_strParameterName, a_Object);
            param.DbType = a_oDbType;
            return param;
        }

        /// <summary>
        /// Tworzy obiekt dostarczający metody do konwersji wartości komórki tabeli na odpowiedni typ w zależności od specyfiki sterownika.
        /// </summary>
        public virtual IDbParameterCoercer GetDbParameterCoercer()
        {
            return DefaultCoercer.Instance;
        }

        /// <summary>
        /// Funkcja ustawiająca obsługę wyświetlania informacji od serwera dla transakcji.
        /// </summary>
        /// <param name="a_connection">Connection descriptor.</param>
        /// <param name="a_userAction">Metoda w kodzie użytkownika przyjmująca komunikat przesłany od serwera.</param>
        /// <returns>obiekt (np event handler), który można przekazać do metody unregisterInfoMessageHandler lub null</returns>
        public virtual object RegisterInfoMessageHandler(IDbConnection a_connection,
                                                         Action<InfoMessageArgs>
                                                             a_userAction)
        {
            // The base factory has no server-message support and returns null. Callers must accept
            // null and may pass it back to UnregisterInfoMessageHandler, which here does nothing.
            return null;
        }

        /// <summary>
        /// Odrejestrowuje handler zdarzeń od serwera.
        /// </summary>
        /// <param name="a_connection">Deskrypor połączenia.</param>
        /// <param name="a_handler">Handler informacji serwera.</param>
        public virtual void UnregisterInfoMessageHandler(IDbConnection a_connection,
                                                         object a_handler)
        {
        }

        /// <summary>
        /// Returns object that provides access to metadata of the source.
        /// </summary>
        public virtual ISchemeInfo SchemeInfoSource
        {
            get { return ServerDbInfo.ShemeInfo; }
        }

        /// <summary>
        /// Funkcja rozpoczyna transakcję dla danego połączenia.
        /// </summary>
        /// <param name="a_connection">połączenie z bazą danych.</param>
        /// <param name="a_level">poziom izolacji</param>
        public virtual IDbTransaction GetDBTransaction(IDbConnection a_connection,
                                                       IsolationLevel a_level)
        {
            // Opens the connection if it is not already open. BeginTransaction on a closed
            // connection would fail.
            VerifyOpenConnection(a_connection);

            return a_connection.BeginTransaction(a_level);
        }

        /// <summary>
        /// Funkcja rozpoczyna transakcję dla danego połączenia.
        /// </summary>
        /// <param name="a_connection">połączenie z bazą danych.</param>
        public virtual IDbTransaction GetDBTransaction(IDbConnection a_connection)
        {
            VerifyOpenConnection(a_connection);

            return a_connection.BeginTransaction();
        }

        /// <summary>
        /// Otwiera połączenie.
        /// </summary>
        /// <param name="a_connection">połączenie do otwarcia.</param>
        public virtual void OpenConnection(IDbConnection a_connection)
        {
            Exceptions.ThrowIfNull(a_connection, "a_connection");

            //broken to cos dziwnego z nowego kodu Subiektu - zamknac i otworzyc nowe
            if (a_connection.State == ConnectionState.Broken)
            {
                a_connection.Close();
            }

            if (a_connection.State != ConnectionState.Open)
            {
                a_connection.Open();
            }

            // Checked again after Open so that a driver which returns without error but leaves the
            // state other than Open still produces a DataAccessException.
            if (a_connection.State != ConnectionState.Open)
            {
                throw new DataAccessException(
                    Properties.Resources.PolaczenieZBazaDanychSieN);
            }
        }

        /// <summary>
        /// Tworzy connection na podstawie zadanego connection stringa.
        /// </summary>
        /// <param name="a_strConnectString">Connection string, dla którego będzie tworzony connection.</param>
        /// <returns>Obiekt <code>IDbConnection</code> z ustawiony connection string.</returns> 
        public IDbConnection GetDBConnection(string a_strConnectString)
        {
            return GetDBConnection(a_strConnectString, false);
        }

        /// <summary>
        /// Tworzy connection na podstawie obiektu budującego connection string.
        /// </summary>
        /// <param name="a_dcsbPrepared">Obiekt do uzyskania connection string.</param>
        /// <returns>Obiekt <code>IDbConnection</code> z ustawiony connection string.</returns>
        public IDbConnection GetDBConnection(DbConnectionStringBuilder a_dcsbPrepared)
        {
            Exceptions.ThrowIfNull(a_dcsbPrepared, "a_dcsbPrepared");
            return GetDBConnection(a_dcsbPrepared.ConnectionString);
        }

        /// <summary>
        /// Creates a connection with the given connection string and optionally opens it.
        /// </summary>
        /// <param name="a_strConnectString">The connection string for the newly created connection.</param>
        /// <param name="a_bOpen">Whether the connection should be opened.</param>
        /// <returns>A connection object with the given connection string.</returns>
        public virtual IDbConnection GetDBConnection(string a_strConnectString, bool a_bOpen)
        {
            IDbConnection connection = m_dpfInner.CreateConnection();
            connection.ConnectionString = a_strConnectString;
            if (a_bOpen)
            {
                OpenConnection(connection);
            }
            return connection;
        }

        /// <summary>
        /// Sprawdza czy podane połączenie z bazą danych jest otwarte.
        /// </summary>
        /// <param name="a_connection">połączenie z bazą danych.</param>
        public void VerifyOpenConnection(IDbConnection a_connection)
        {
            // Null throws ArgumentNullException here, before OpenConnection runs its own null
            // check.
            if (a_connection == null)
            {
                throw new ArgumentNullException(
                    "a_connection", Properties.Resources.NieokreslonePolaczenieZBaza);
            }
            if (a_connection.State != ConnectionState.Open)
            {
                OpenConnection(a_connection);
            }
        }

        /// <summary>
        /// Sprawdza czy połączenie jest możliwe przy użyciu zadanego connection stringa.
        /// </summary>
        /// <param name="a_strConnectString">Connection string sprawdzanego połączenia.</param>
        /// <returns>Czy połączenie się powiodło.</returns>
        [Obsolete("Użyj metody CheckConnection(). Connect string będzie pobrany z ClientParams (przekazane w konstruktorze).")]
        public virtual bool CheckConnection(string a_strConnectString)
        {
            var builder = m_dpfInner.CreateConnectionStringBuilder();
            builder.ConnectionString = a_strConnectString;

            object dataSource;
            // The ping only runs when the connection string has a "Data Source" key. A failed
            // reply returns false at once; an exception from Ping, for example an unresolvable
            // host, is ignored and the real open attempt decides the result.
            if (builder.TryGetValue("Data Source", out dataSource))
            {
                var ping = new Ping();
                try
                {
                    // Timeout is 500 ms.
                    if (ping.Send((string)dataSource, 500).Status != IPStatus.Success)
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Changes only this builder's copy of the string, so the 2-second connect timeout does
            // not affect the caller's connection string.
            builder["Connect Timeout"] = 2;
            using (IDbConnection dbConn = GetDBConnection(builder))
            {
                try
                {
                    dbConn.Open();
                }
                catch(Exception)
                {
                   // Any open failure counts as unreachable. The exception is not kept.
                   return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sprawdza możliwość połączenia z bazą danych.
        /// </summary>
        /// <returns>True gdy połączenie udane; inaczej false.</returns>
        public virtual bool CheckConnection()
        {
            string serverName = ServerDbInfo.Name;
            var ping = new Ping();
            try
            {
                // Same 500 ms ping as the obsolete overload. An exception from Ping is swallowed,
                // so name-resolution errors still fall through to the open attempt.
                if (ping.Send(serverName, 500).Status != IPStatus.Success)
                {
                    return false;
                }
            }
            catch (Exception)
            {
            }

            // ServerDbInfo is shared state on the factory. The timeout is lowered to 2 only while
            // the test connection is built and opened, and finally restores it even when Open
            // throws. Callers using the same ServerDbInfo at the same time may see the short
            // value.
            int origTimeout = ServerDbInfo.ConnectTimeout;
            ServerDbInfo.ConnectTimeout = 2;
            try
            {
                using (IDbConnection dbConn = GetDBConnection(ServerDbInfo.GetConnectionString()))
                {
                    dbConn.Open();
                }
            }
            catch(Exception)
            {
                return false;
            }
            finally
            {
                ServerDbInfo.ConnectTimeout = origTimeout;
            }
            return true;
        }

        /// <summary>
        /// Weryfikuje istnienie połączenia.
        /// </summary>
        public virtual void VerifyConnection()
        {
            // Same timeout handling as CheckConnection, but an open failure propagates to the
            // caller instead of becoming false.
            int origTimeout = ServerDbInfo.ConnectTimeout;
            ServerDbInfo.ConnectTimeout = 2;
            try
            {
                using (IDbConnection dbConn = GetDBConnection(ServerDbInfo.GetConnectionString()))
                {
                    dbConn.Open();
                }
            }
            finally
            {
                ServerDbInfo.ConnectTimeout = origTimeout;
            }
        }

        /// <summary>
        /// Rozpoczyna łańcuch poleceń SQL, grupowanych w dostawcy bazy danych.
        /// </summary>
        /// <param name="a_connection">Połączenie, na którym ma być wykonywany ciąg poleceń.</param>
        public virtual void BeginChain(IDbConnection a_connection)
        {
        }

        /// <summary>
        /// Kończy łańcuch poleceń SQL.
        /// </summary>
        /// <param name="a_connection">Połączenie, które zostaje zwolnione po, zdaje się, zakończonej serii wykonania poleceń SQL.</param>
        public virtual void EndChain(IDbConnection a_connection)
        {
        }

        /// <summary>
        /// Zwraca obiekt reprezentujący ID, jeśli obiekt ID zwrócony z bazy danych
        /// jest niekompatybilny. Do użycia przez niektórych specjalizaowanych
        /// dostawców bazy danych.
        /// </summary>
        /// <param name="a_oID">ID zwrócone z bazy danych.</param>
        /// <returns>ID, które będzie użyte.</returns>
        public virtual object ReturnID(object a_oID)
        {
            return a_oID;
        }

        /// <summary>
        /// Zwraca obiekt klasy komendy użytej przez sterownik danego dostawcy
        /// bazy danych.
        /// </summary>
        /// <returns>Komenda wykorzystywana przez dostawcę bazy danych.</returns>
        public virtual IDbCommand GetDBCommand()
        {
            DbCommand command = m_dpfInner.CreateCommand();
            // A negative CommandTimeout leaves the driver's default. Zero is applied as is.
            if (m_oParams.CommandTimeout >= 0)
            {
                command.CommandTimeout = m_oParams.CommandTimeout;
            }
            return command;
        }

        /// <summary>
        /// Tworzy komendę dla zadanego połączenia i z przypisaną transakcją.
        /// </summary>
        /// <param name="a_connection">To, skąd komenda będzie pobierana.</param>
        /// <param name="a_transaction">Transakcja, w jakiej operuje komenda. Może wynosić <c>null</c>.</param>
        /// <param name="a_strCommandText">SQL-owe polecenie wykonywane poprzez obiekt komendy. Może wynosić <c>null</c>.</param>
        /// <returns>Komenda zdatna do użytku.</returns>
        public IDbCommand GetDBCommand(IDbConnection a_connection,
                                       IDbTransaction a_transaction,
                                       string a_strCommandText)
        {
            IDbCommand command = GetDBCommand();
            command.Connection = a_connection;
            command.Transaction = a_transaction;
            command.CommandText = a_strCommandText;
            return command;
        }

        /// <summary>
        /// Wyznacza połączenie z bazą danych i podłącza je do obiektu komendy,
        /// która jest zwracana.
        /// </summary>
        /// <param name="a_cpDBInfo">Parametry połączenia z bazą dana.</param>
        /// <param name="a_strCommandText">SQL-owe polecenie. Może wynosić <c>null</c>.</param>
        /// <returns>Komenda dała użytku z ustawionym połączeniem.</returns>
        public IDbCommand GetDBCommand(ClientParams a_cpDBInfo, string a_strCommandText)
        {
            IDbCommand command = GetDBCommand();
            // The connection and transaction come from the client parameters, not from an
            // argument.
            DataAccessCommon.HookUpConnection(a_cpDBInfo, this, command);

            // A null text leaves the command's existing text unchanged.
            if (a_strCommandText != null)
            {
                command.CommandText = a_strCommandText;
            }

            return command;
        }

        /// <summary>
        /// Tworzy komendę dobraną do parametrów połączenia z bazą danych.
        /// </summary>
        /// <param name="a_cpDBInfo">Tablica parametrów połączenia.</param>
        /// <param name="a_ctType">Rodzaj komendy.</param>
        /// <param name="a_strCommandText">SQL-owy tekst użyty wraz z komendą.</param>
        public IDbCommand GetDBCommand(ClientParams a_cpDBInfo,
                                       CommandType a_ctType,
                                       string a_strCommandText)
        {
            IDbCommand command = GetDBCommand(a_cpDBInfo, a_strCommandText);
            command.CommandType = a_ctType;
            return command;
        }

        /// <summary>
        /// Tworzy komendę dobraną do parametrów połączenia z bazą danych.
        /// </summary>
        /// <param name="a_cpDBInfo">Tablica parametrów połączenia.</param>
        public IDbCommand GetDBCommand(ClientParams a_cpDBInfo)
        {
            return GetDBCommand(a_cpDBInfo, null);
        }

        /// <summary>
        /// Odczytuje ID ostatnio wstawionego rekordu.
        /// </summary>
        /// <param name="a_connection">Połączenie, na którym zostanie wykonana komenda.</param>
        /// <param name="a_transaction">Transakcja w jakiej zostanie wykonana komenda.</param>
        /// <param name="a_strTableName">Nazwa tabeli, do której przypisane jest polecenie.</param>
        /// <param name="a_strPrimeryKey">Nazwa klucza podstawowego.</param>
        /// <returns>ID ostatnio wstawionego rekordu.</returns>
        protected object ReadID(IDbConnection a_connection, IDbTransaction a_transaction,
                                string a_strTableName, string a_strPrimeryKey)
        {
            // The SQL comes from the derived factory's formatter, so how the last ID is read
            // depends on the database.
            string strSql = GetFormatterInstance()
                .GetLastIDSQL(a_strTableName, a_strPrimeryKey);

            object result = null;

            using (IDbCommand DBCm = GetDBCommand(a_connection, a_transaction, strSql))
            {
                // Must run on the same connection and transaction as the insert, so that the
                // just-inserted row is visible.
                result = DBCm.ExecuteScalar();
            }

            // Both null (no rows) and DBNull count as failure.
            if (result == null || result == DBNull.Value)
            {
                throw new DataAccessException(Properties.Resources.NieMoznaOdczytacOstatniego);
            }

            return result;
        }

        /// <summary>
        /// Wykonuje polecenie wstawienia rekordu i odczytuje ID wstawionego rekordu.
        /// </summary>
        /// <param name="a_idcComm">Komenda wstawiająca rekord.</param>
        /// <param name="a_strTableName">Nazwa tabeli.</param>
        /// <param name="a_strPrimeryKey">Nazwa klucza podstawowego.</param>
        /// <returns>ID wstawionego rekordu.</returns>
        public virtual object ExecuteInsert(IDbCommand a_idcComm,
                                            string a_strTableName,
                                            string a_strPrimeryKey)
        {
            if (a_idcComm == null)
            {
                throw new ArgumentNullException();
            }

            // Throws if no rows were inserted, so ReadID only runs after at least one row was
            // written.
            ExecuteInsert(a_idcComm);
            return ReadID(a_idcComm.Connection, a_idcComm.Transaction,
                          a_strTableName, a_strPrimeryKey);
        }

        /// <summary>
        /// Wykonuje polecenie wstawienia rekordu; zgłasza wyjątek, gdy nie wstawiono żadnego rekordu.
        /// </summary>
        /// <param name="a_dbComm">Komenda wstawiająca rekord.</param>
        public virtual void ExecuteInsert(IDbCommand a_dbComm)
        {
            if (a_dbComm == null)
            {
                throw new ArgumentNullException();
            }

            // A result of zero or less counts as failure. Some drivers return -1 for statements
            // where the row count is not reported, and that also throws here.
            if (a_dbComm.ExecuteNonQuery() <= 0)
            {
                throw new DataAccessException(string.Format(
                    Properties.Resources.NieWstawionoRekordow0, a_dbComm.CommandText));
            }
        }

        /// <summary>
        /// Klasyfikator wyjątków bazodanowych.
        /// </summary>
        public virtual IDbExceptionClassifier ExceptionClassifier
        {
            get
            {
                // In the base class a classifier is never actually created. The type name is
                // recorded and the shared dummy classifier is used.
                if (m_classifier == null)
                {
                    string ec = GetType().FullName;

                    // Check, lock, check again: Contains runs unlocked as a fast path, and the
                    // second check inside the lock keeps duplicates out when two threads arrive
                    // together.
                    if (!Sm_nonExistingEC.Contains(ec))
                    {
                        lock (Sm_nonExistingEC)
                        {
                            if (!Sm_nonExistingEC.Contains(ec))
                            {
                                Sm_nonExistingEC.Add(ec);
                            }
                        }
                    }

                    m_classifier = DummyDbExceptionClassifier.Instance;
                }
                return m_classifier;
            }
        }

        /// <summary>
        /// Zwraca informacje o połączeniu.
        /// </summary>
        public virtual DbConnectionStringBuilder ConnectionStringBuilder
        {
            // Returns a new builder on every call. Changes to it are not shared.
            get { return m_dpfInner.CreateConnectionStringBuilder(); }
        }

        /// <summary>
        /// Zwraca fabrykę dostawcy o zadanej nazwie.
        /// </summary>
        /// <param name="a_factoryInvariantName">Nazwa fabryki.</param>
        /// <returns>Inner fabryka.</returns>
        protected static DbProviderFactory GetInnerFactory(string a_factoryInvariantName)
        {
            try
            {
                return DbProviderFactories.GetFactory(a_factoryInvariantName);
            }
            catch (ArgumentException ex)
            {
                // Keeps the driver's message and appends registration guidance naming the
                // provider, so a provider that is not registered explains itself. The original
                // exception is kept as InnerException.
                throw new ArgumentException(
                    ex.Message + string.Format(Cm_factoryRegisterMessage, a_factoryInvariantName),
                    "a_factoryInvariantName", ex);
            }
        }

        #endregion

        //*
        //* Operacje dotyczące dekodowania i formatowania zapytań SQL.
        //*

        /// <summary>
        /// Zwraca specjalizowany w danej bazie parametr typu znacznika czasu.
        /// </summary>
        /// <returns>
        /// Obiekt parametru znacznika czasu.
        /// </returns>
        public abstract IDataParameter GetTimestampDBParameter(
            string a_String, object a_Object);

        /// <summary>
        /// Zwraca obiekt służący do formatowania poleceń processu w formie SQL-owej.
        /// </summary>
        /// <returns>
        /// Obiekt wymagany do formatowania poleceń SQL'owych
        /// </returns>
        public abstract SqlFormatter GetFormatterInstance();

        //*-----------------------------------------------------------------*
        //*
        //* Operacje dotyczące sekwensera
        //*

        /// <summary>
        /// Zwraca obiekt służący do przetwarzania sekwensera.
        /// </summary>
        /// <returns>
        /// Obiekt sekwensera.
        /// </returns>
        public abstract DBSequencer GetSequencerInstance();

        //*-----------------------------------------------------------------*
        //*
        //* Operacje przetwarzania schematu bazy danych
        //*

        /// <summary>
        /// Odczytuje listę kolumn danego pliku danych.
        /// </summary>
        /// <param name="a_connection">połączenie z bazą danych.</param>
        /// <param name="a_transaction">obiekt reprezentujący transakcję dla pobrania
        /// listy kolumn.</param>
        /// <param name="a_strTableName">nazwa tabeli dla której wyszukuje się nazwy
        /// kolumn.</param>
        [Obsolete("Do pobranie schemy bazy korzystaj z interfejsu ISchemeInfo oraz metody SchemeInfoSource")]
        public abstract ArrayList GetColumnList(
            IDbConnection a_connection, IDbTransaction a_transaction,
            string a_strTableName);

        //*-----------------------------------------------------------------*
        //*
        //* Podstawowe informacje o serwerze bazodanowym.
        //*

        /// <summary>
        /// Importers must override this member to return a simple describer
        /// of the import target DBMS type.
        /// </summary>
        public abstract ServerInfo ServerDbInfo { get; }
    }
}
