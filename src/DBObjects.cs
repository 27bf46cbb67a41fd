namespace Vision.DataAccess
{
    using System;
    using System.Collections;
    using System.Configuration;
    using System.Data;
    using System.Reflection;

    /// <summary>
    /// Fabryka obiektów.
    /// </summary>
    public static class DBObjects
    {
        /// <summary>
        /// Tablica wszystkich używanych fabryk.
        /// </summary>
        private static readonly DBClassFactory[] Sm_factories;

        /// <summary>
        /// The cache array is indexed by the numeric enum value, so its size is the largest
        /// DataSourceTypes value plus one. Negative enum values would be ignored here and fail on
        /// lookup.
        /// </summary>
        static DBObjects()
        {
            Array arrTypes = Enum.GetValues(typeof (ClientParams.DataSourceTypes));

            int nMax = 0;
            foreach (int nType in arrTypes)
            {
                nMax = Math.Max(nMax, nType);
            }

            Sm_factories = new DBClassFactory[nMax + 1];
        }

        #region Connections

        public static bool S_bEchoTransactionStatements = true;

        /// <summary>
        /// Tworzy nowe połączenie z bazą danych i zapisuje je w parametrach
        /// razem z obiektem, który je rozpoczął.
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        /// <param name="a_oThis">Obiekt rozpoczynający połączenie</param>
        /// <returns>Połączenie wpisane do <code>ClientParams</code>.</returns>
        public static IDbConnection NewConnection(ClientParams a_oParams, object a_oThis)
        {
            Exceptions.ThrowIfNull(a_oParams);
            if (a_oParams.ConnectString == null)
            {
                throw new DataAccessException(Properties.Resources.BazaDanychNieZostalaWybran);
            }
            // Replaces any connection already held without disposing it. The new connection is not
            // opened here.
            a_oParams.m_dbConnection =
                GetDbFactory(a_oParams).GetDBConnection(
                    a_oParams.ConnectString);
            // Records the owner. Only this object, or a call made when there is no owner, can
            // close the connection through VoteCloseConnection.
            a_oParams.m_oBeganConnection = a_oThis;
            return a_oParams.m_dbConnection;
        }

        /// <summary>
        /// Zapewnia, że połączenie do bazy danych zostanie nawiązane.
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        /// <param name="a_oThis">Obiekt, któremu zostanie przypisane nowo utworzone połączenie</param>
        /// <returns>Połączenie do bazy danych</returns>
        public static IDbConnection ContinueConnection(ClientParams a_oParams,
                                                       object a_oThis)
        {
            // A live transaction's connection comes first, so commands join the current
            // transaction.
            IDbConnection idbConn = GetConnection(a_oParams);
            if (idbConn == null)
            {
                idbConn = NewConnection(a_oParams, a_oThis);
            }
            return idbConn;
        }

        /// <summary>
        /// Zapewnia, że połączenie do bazy danych zostanie nawiązane i jest otwarte.
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        /// <param name="a_oThis">Obiekt, któremu zostanie przypisane nowo utworzone połączenie</param>
        /// <returns>Otwarte połączenie do bazy danych</returns>
        public static IDbConnection ContinueOpenConnection(ClientParams a_oParams,
                                                           object a_oThis)
        {
            IDbConnection idbConn = GetConnection(a_oParams);
            if (idbConn == null)
            {
                idbConn = NewConnection(a_oParams, a_oThis);
            }

            //broken to cos dziwnego z nowego kodu Subiektu - zamknac i otworzyc nowe
            if (idbConn.State == ConnectionState.Broken)
            {
                idbConn.Close();
            }
            
            if (idbConn.State == ConnectionState.Closed)
            {
                GetDbFactory(a_oParams).OpenConnection(idbConn);
            }
            
            // Returns the stored field, not idbConn. When the connection came from the
            // transaction, this is the stored connection, which may be a different object.
            return a_oParams.m_dbConnection;
        }

        /// <summary>
        /// Rejestracja prośby o zamknięcie połączenia. Połączenie zostanie zamknięte,
        /// gdy nie ma już innych referencji do niego.
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        /// <param name="a_oThis">Obiekt proszący o zamknięcie połączenia</param>
        public static void VoteCloseConnection(ClientParams a_oParams, object a_oThis)
        {
            // Only the owner, or anyone when no owner is recorded, may close. Other callers' votes
            // are ignored and the connection stays open.
            if ((a_oParams.m_oBeganConnection == null) || (a_oParams.m_oBeganConnection == a_oThis))
            {
                // The transaction ends before the connection is disposed. ShutTransaction commits
                // it if this object started it, otherwise rolls it back.
                ShutTransaction(a_oParams, a_oThis);
                if (a_oParams.m_dbConnection != null)
                {
                    try
                    {
                        // Errors from Dispose are swallowed so the references below are always
                        // cleared.
                        a_oParams.m_dbConnection.Dispose();
                    }
                    catch
                    {
                    }
                    a_oParams.m_dbConnection = null;
                    a_oParams.m_oBeganConnection = null;
                }
            }
        }

        /// <summary>
        /// Unconditionally closes a database connection.
        /// </summary>
        /// <remarks>With the connection pooling enabled by default in SQL Server and Oracle,
        /// unconditional closing of databse connections is generally not necessary.</remarks>
        /// <param name="a_oParams">Parameters of the connection to close.</param>
        /// <param name="a_oThis">The object who began the connection (may be other than the
        /// object asking to close it).</param>
        public static void ShutConnection(ClientParams a_oParams, object a_oThis)
        {
            // Unlike VoteCloseConnection, there is no ownership check. The transaction is still
            // ended before disposal.
            ShutTransaction(a_oParams, a_oThis);

            if (a_oParams.m_dbConnection != null)
            {
                try
                {
                    a_oParams.m_dbConnection.Dispose();
                }
                catch
                {
                }
                a_oParams.m_dbConnection = null;
            }
            a_oParams.m_oBeganConnection = null;
        }

        /// <summary>
        /// Zwraca połączenie
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        public static IDbConnection GetConnection(ClientParams a_oParams)
        {
            // A live transaction's connection wins over the stored connection field.
            if ((a_oParams.TransactionInfo != null)
                && (a_oParams.TransactionInfo.m_dbTransaction != null))
            {
                return a_oParams.TransactionInfo.m_dbTransaction.Connection;
            }

            return a_oParams.m_dbConnection;
        }

        /// <summary>
        /// Sprawdza, czy połączenie z bazą danych jest zamknięte.
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        public static void AssureConnectionClosed(ClientParams a_oParams)

        {
            if ((a_oParams.m_dbConnection != null)
                && (a_oParams.m_dbConnection.State != ConnectionState.Closed))
            {
                throw new DataAccessException(
                    Properties.Resources.PolaczenieZBazaDanychNieZ);
            }
        }

        /// <summary>
        /// Otwiera połączenie i rozpoczyna łańcuch poleceń SQL.
        /// </summary>
        /// <param name="a_cp">Struktura z parametrami połączenia do bazy danych</param>
        /// <param name="a_this">Obiekt rozpoczynający połączenie</param>
        public static void BeginChain(ClientParams a_cp, object a_this)
        {
            ContinueOpenConnection(a_cp, a_this);
            // Uses the DbConnection property, while ContinueOpenConnection stores the connection
            // in m_dbConnection.
            GetDbFactory(a_cp).BeginChain(a_cp.DbConnection);
        }

        /// <summary>
        /// Kończy łańcuch poleceń SQL.
        /// </summary>
        /// <param name="a_cp">Struktura z parametrami połączenia do bazy danych</param>
        public static void EndChain(ClientParams a_cp)
        {
            GetDbFactory(a_cp).EndChain(a_cp.DbConnection);
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Zwraca trwającą transakcję.
        /// </summary>
        /// <param name="a_oParams">parametry zwrócone razem z transakcją.</param>
        public static IDbTransaction GetTransaction(ClientParams a_oParams)
        {
            TransactionInfo ti = a_oParams.TransactionInfo;

            return ti == null ? null : ti.m_dbTransaction;
        }

        /// <summary>
        /// Żądanie założenia transakcji. Jeżeli jakaś transakcja przy pomocy przekazanych
        /// parametrów już istnieje, to żądanie nie zostanie wykonane - zwrócone zostanie
        /// stare TransactionInfo. Jeżeli nie ma istniejącej transakcji - to zostanie
        /// utworzona nowa.
        /// Metoda ta dziedziczy parametry po swoim poprzedniku ContinueConnection.
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        /// <param name="a_oThis">Obiekt nowej - tworzonej transakcji</param>
        /// <param name="a_level">Poziom izolacji transakcji</param>
        /// <returns>Obiekt transakcji - nowy lub stary - w zależności od warunków w parametrach</returns>
        public static IDbTransaction ContinueTransaction(
            ClientParams a_oParams, object a_oThis, IsolationLevel a_level)
        {
            // Reuses the running transaction when there is one. Otherwise it opens one at the
            // requested level.
            IDbTransaction dbTransaction = GetTransaction(a_oParams) ??
                                           NewTransaction(a_oParams, a_oThis, a_level);

            // Compares numeric IsolationLevel enum values. A request for a stronger level than the
            // running transaction has is rejected rather than silently downgraded.
            if (a_level > dbTransaction.IsolationLevel)
            {
                throw new DataAccessException(
                    Properties.Resources.ZadanyPoziomIzolacjiTranzak);
            }

            return dbTransaction;
        }

        /// <summary>
        /// Uruchamia lub podłącza się do transakcji.
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        /// <param name="a_oThis">Obiekt nowej - tworzonej transakcji</param>
        public static IDbTransaction ContinueTransaction(
            ClientParams a_oParams, object a_oThis)
        {
            return GetTransaction(a_oParams) ?? NewTransaction(a_oParams, a_oThis);
        }

        /// <summary>
        /// Rozpoczyna nową transakcję o zadanym poziomie izolacji.
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia do bazy danych</param>
        /// <param name="a_oThis">Obiekt rozpoczynający transakcję</param>
        /// <param name="a_level">Poziom izolacji transakcji</param>
        public static IDbTransaction NewTransaction(ClientParams a_oParams,
                                                    object a_oThis,
                                                    IsolationLevel a_level)
        {
            // Only one transaction per client parameters. A second start throws
            // DBConcurrencyException, even when a different object makes the request.
            if (a_oParams.TransactionInfo != null)
            {
                throw new DBConcurrencyException(
                    Properties.Resources.RozpoczetaTranzakcjaNieZost);
            }

            // May create the connection, owned by a_oThis. GetDBTransaction opens it when needed.
            IDbTransaction dbTransaction =
                GetDbFactory(a_oParams).GetDBTransaction(
                    ContinueConnection(a_oParams, a_oThis), a_level);

            // The transaction is stored only after BeginTransaction succeeds, so a failure leaves
            // no half-made transaction state.
            a_oParams.TransactionInfo = new TransactionInfo(dbTransaction, a_oThis);
            return dbTransaction;
        }

        public static IDbTransaction NewTransaction(ClientParams a_oParams,
                                                    object a_oThis)
        {
            if (a_oParams.TransactionInfo != null)
            {
                throw new DBConcurrencyException(
                    Properties.Resources.RozpoczetaTranzakcjaNieZost);
            }

            IDbTransaction dbTransaction =
                GetDbFactory(a_oParams).GetDBTransaction(
                    ContinueConnection(a_oParams, a_oThis));

            a_oParams.TransactionInfo = new TransactionInfo(dbTransaction, a_oThis);
            return dbTransaction;
        }

        public static void ShutTransaction(ClientParams a_oParams, object a_oThis)
        {
            if (a_oParams.TransactionInfo != null)
            {
                // Commits only if a_oThis started the transaction. If the transaction is still
                // present afterwards, the caller was not the owner and the transaction is rolled
                // back instead.
                VoteCommitTransaction(a_oParams, a_oThis);
                if (a_oParams.TransactionInfo != null)
                {
                    VoteRollbackTransaction(a_oParams, a_oThis);
                }
            }
        }

        /// <summary>
        /// Żądanie zatwierdzenia wszystkich zmian przed obiekt a_oThis, lecz nie zamknięcie
        /// transakcji (nie będzie wykonane żądanie zamknięcia transakcji przez obiekt a_oThis).
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia z bazą danych</param>
        /// <param name="a_oThis">Obiekt wywołujący commit, aby transakcja nie mogła zostać
        /// zatwierdzona przez inny obiekt</param>
        public static void VoteCommitTransaction(ClientParams a_oParams, object a_oThis)
        {
            TransactionInfo ti = a_oParams.TransactionInfo;
            if (ti == null)
            {
                return;
            }

            // Compares references. Only the starting object can commit; other callers return
            // without changing anything.
            if (a_oThis != ti.m_oStartedBy)
            {
                return;
            }

            IDbTransaction dbTransaction = ti.m_dbTransaction;

            try
            {
                dbTransaction.Commit();
            }
            finally
            {
                dbTransaction.Dispose();
                a_oParams.TransactionInfo = null;
            }
        }

        /// <summary>
        /// Żądanie cofnięcia wszystkich wykonanych zmian przed obiekt a_oThis, lecz nie
        /// zamknięcie transakcji(nie będzie wykonane żądanie zamknięcia transakcji przez
        /// obiekt a_oThis).
        /// </summary>
        /// <param name="a_oParams">Struktura z parametrami połączenia z bazą danych.</param>
        /// <param name="a_oThis">Obiekt żądający wywołanie Rollback(), aby transakcja nie mogła zostać
        /// cofnięta przez inny obiekt(kto inny).</param>
        public static void VoteRollbackTransaction(ClientParams a_oParams, object a_oThis)
        {
            RollbackTransaction(a_oParams, a_oThis);
        }

        /// <summary>
        /// Unlike commit, a_oThis is never checked, so any caller can roll back.
        /// </summary>
        private static void RollbackTransaction(ClientParams a_oParams, object a_oThis)
        {
            TransactionInfo ti = null;

            try
            {
                ti = a_oParams.TransactionInfo;
                if (ti != null)
                {
                    ti.m_dbTransaction.Rollback();
                    // The early return still runs the finally block, so the transaction is cleared
                    // and disposed whichever way the flag is set.
                    if (S_bEchoTransactionStatements)
                    {
                        return;
                    }
                }
            }
            finally
            {
                // Cleared in finally, so the transaction is dropped even if Rollback throws.
                a_oParams.TransactionInfo = null;

                if (ti != null)
                {
                    ti.m_dbTransaction.Dispose();
                }
            }
        }

        #endregion

        #region Others

        /// <summary>
        /// Funkcja czyści pamięć podręczną parametrów.
        /// </summary>
        /// <param name="a_cp">Tablica struktur z informacjami niezbędnymi dla połączenia.</param>
        public static void ClearParametersCache(ClientParams a_cp)
        {
            Exceptions.ThrowIfNull(a_cp);

            if (a_cp.Params == null)
            {
                return;
            }
            var cache = a_cp.Params["DB_COMM_CACHE"] as Hashtable;

            if (cache == null)
            {
                return;
            }

            // Every cached command is disposed before the table and both cache keys are cleared,
            // so nothing stays linked to a connection.
            foreach (IDbCommand dbComm in cache.Values)
            {
                dbComm.Dispose();
            }

            cache.Clear();
            a_cp.Params["DB_COMM_CACHE"] = null;
            a_cp.Params["DB_COMM_CACHE_QUEUE"] = null;
        }

        /// <summary>
        /// Uzyskuje fabrykę danego dostawcy bazy danych.
        /// </summary>
        /// <param name="a_clientParams">Parametry połączenia określające typ źródła danych.</param>
        /// <returns>Specjalizowaną fabrykę.</returns>
        public static DBClassFactory GetDbFactory(ClientParams a_clientParams)
        {
            Exceptions.ThrowIfNull(a_clientParams);

            // One factory is cached per source type and shared by all clients of that type. Only
            // the first client's parameters are stored in it; later clients only change its
            // CommandTimeout.
            int typeId = (int) a_clientParams.SourceType;
            if (Sm_factories[typeId] != null)
            {
                DBClassFactory cachedFactory = Sm_factories[typeId];
                // The shared timeout only grows, or becomes 0. For example, stored 30 and incoming
                // 60 gives 60; then 0 gives 0, and it stays 0.
                cachedFactory.ClientParams.CommandTimeout = MaxCommandTimeout(
                    cachedFactory.ClientParams.CommandTimeout,
                    a_clientParams.CommandTimeout);
                return cachedFactory;
            }

            // Double-checked: the slot is read again under the lock so two threads cannot build
            // and store separate factories for the same type.
            lock (Sm_factories)
            {
                if (Sm_factories[typeId] != null)
                {
                    DBClassFactory cachedFactory = Sm_factories[typeId];
                    cachedFactory.ClientParams.CommandTimeout = MaxCommandTimeout(
                        cachedFactory.ClientParams.CommandTimeout,
                        a_clientParams.CommandTimeout);
                    return cachedFactory;
                }

                DBClassFactory newFactory = CreateDBFactory(a_clientParams);
                Sm_factories[typeId] = newFactory;
                newFactory.ClientParams.CommandTimeout = MaxCommandTimeout(
                    newFactory.ClientParams.CommandTimeout,
                    a_clientParams.CommandTimeout);

                // Adds a full memory fence before the new factory is returned.
                System.Threading.Thread.MemoryBarrier();
                return newFactory;
            }
        }

        private static int MaxCommandTimeout(int a_n1, int a_n2)
        {
            // Zero is treated as "no limit" and wins over any other value. Negative values are not
            // special here: for example, -1 and 30 gives 30.
            if (0 == a_n1 || 0 == a_n2)
            {
                return 0;
            }

            return Math.Max(a_n1, a_n2);
        }

        /// <summary>
        /// Uzyskuje obiekt fabrykujący inne obiekty niezbędne do przetwarzania
        /// danych w określonym dostawcy bazy danych.
        /// </summary>
        /// <param name="a_oParams">The info object specifying DBMS type.</param>
        /// <returns>An instance of the specialized factory.</returns>
        public static DBClassFactory CreateDBFactory(ClientParams a_oParams)
        {
            Exceptions.ThrowIfNull(a_oParams, "a_oParams");
            switch (a_oParams.SourceType)
            {
                case ClientParams.DataSourceTypes.SqlServer:
                    return new SqlDBFactory(a_oParams);
                case ClientParams.DataSourceTypes.SqlServer2000:
                    return new Sql2000DbFactory(a_oParams);
                case ClientParams.DataSourceTypes.SqlServer2005:
                    return new Sql2005DbFactory(a_oParams);
                case ClientParams.DataSourceTypes.SqlServer2008:
                    return new Sql2008DbFactory(a_oParams);
                case ClientParams.DataSourceTypes.Odbc:
                    return new OdbcFactory(a_oParams);
                case ClientParams.DataSourceTypes.Oracle:
                    return new OracleDBFactory(a_oParams);
                case ClientParams.DataSourceTypes.OracleManaged:
                    return new OracleManagedDBFactory(a_oParams);
                case ClientParams.DataSourceTypes.OleDbDb2:
                    // This branch alone fills in an empty Hashtable when Params is null, before
                    // building the OleDbDb2 factory.
                    if (a_oParams.Params == null)
                    {
                        a_oParams.Params = new Hashtable();
                    }

                    return new OleDbDb2Factory(a_oParams);
                case ClientParams.DataSourceTypes.SqlOleDB:
                    return new SqlOleDbFactory(a_oParams);
                case ClientParams.DataSourceTypes.OleDb:
                    return new OleDBFactory(a_oParams);
                case ClientParams.DataSourceTypes.MsAccess:
                    return new MsAccessDBFactory(a_oParams);
                // These source types are loaded by assembly name at run time, so the driver
                // assembly is only needed when the type is used. The new Hashtable is used only if
                // the factory leaves Params null.
                case ClientParams.DataSourceTypes.IbmDb2v8:
                    return CreateDbFactory(
                        "Db2SqlFormater8", "IbmDb2", "Vision.DataAccess.IbmDb2v8.Db2Factory",
                        a_oParams, new Hashtable());
                case ClientParams.DataSourceTypes.Postgres_npgsql:
                    return CreateDbFactory(
                        "NpgsqlFormatter", "NpgsqlFormatter",
                        "Vision.DataAccess.Postgres.NpgsqlFactory", a_oParams,
                        new Hashtable());
                case ClientParams.DataSourceTypes.MySql:
                    return CreateDbFactory(
                        "SqlFormater", "mysqlformatter",
                        "Vision.DataAccess.MySQLDBFactory", a_oParams, a_oParams.Params);
                case ClientParams.DataSourceTypes.MongoDB:
                    return CreateDbFactory(
                        "MongoDB", "VTS2.Profiles.MongoDB",
                        "VTS2.Profiles.MongoDB.MongoDBFactory", a_oParams,
                        a_oParams.Params);
                case ClientParams.DataSourceTypes.Firebird:
                    return new FirebirdDBFactory(a_oParams);
                default:
                    // Any unlisted type goes to the obsolete overload, which throws for types it
                    // does not know either.
                    return CreateDBFactory(a_oParams.SourceType, a_oParams.Params);
            }
        }

        /// <summary>
        /// Metoda tworzy - na podstawie parametru - obiekt fabryki.
        /// </summary>
        /// <param name="a_enumDBType">Typ bazy danych.</param>
        /// <param name="a_htParams">Tablica parametrów do fabryki.</param>  
        /// <returns>Instancja fabryki zadanego typu.</returns>
        [Obsolete("Korzystaj z metody przekazującej parametry klienta.")]
        public static DBClassFactory CreateDBFactory(ClientParams.DataSourceTypes a_enumDBType, Hashtable a_htParams)
        {
            switch (a_enumDBType)
            {
                case ClientParams.DataSourceTypes.Oracle:
                    return new OracleDBFactory(a_htParams);
                case ClientParams.DataSourceTypes.OracleManaged:
                    return new OracleManagedDBFactory(a_htParams);
                case ClientParams.DataSourceTypes.SqlServer:
                    return new SqlDBFactory(a_htParams);
                case ClientParams.DataSourceTypes.SqlServer2000:
                    return new Sql2000DbFactory(a_htParams);
                case ClientParams.DataSourceTypes.SqlOleDB:
                    // SqlOleDB builds an OleDBFactory here, while the ClientParams overload builds
                    // SqlOleDbFactory.
                    return new OleDBFactory(a_htParams);
                case ClientParams.DataSourceTypes.SqlServer2005:
                    return new Sql2005DbFactory(a_htParams);
                case ClientParams.DataSourceTypes.SqlServer2008:
                    return new Sql2008DbFactory(a_htParams);
                case ClientParams.DataSourceTypes.Odbc:
                    return new OdbcFactory(a_htParams);
                case ClientParams.DataSourceTypes.OleDbDb2:
                    return new OleDbDb2Factory(a_htParams);
                case ClientParams.DataSourceTypes.OleDb:
                    return new OleDBFactory(a_htParams);
                case ClientParams.DataSourceTypes.MySql:
                    return CreateDbFactory(
                        "SqlFormater", "mysqlformatter", "Vision.DataAccess.MySQLDBFactory",
                        null, a_htParams);
                case ClientParams.DataSourceTypes.IbmDb2v8:
                    return CreateDbFactory(
                        "Db2SqlFormater8", "IbmDb2", "Vision.DataAccess.IbmDb2v8.Db2Factory",
                        null, a_htParams);
                case ClientParams.DataSourceTypes.Postgres_npgsql:
                    return CreateDbFactory(
                        "NpgsqlFormatter", "NpgsqlFormatter",
                        "Vision.DataAccess.Postgres.NpgsqlFactory", null, a_htParams);
                case ClientParams.DataSourceTypes.Firebird:
                    return new FirebirdDBFactory(a_htParams);
                default:
                    throw new DataAccessException(string.Format(
                                                      Properties.Resources.WybranaWersjaZrodlaDanychN,
                                                      a_enumDBType));
            }
        }

        private static DBClassFactory CreateDbFactory(string a_cacheName,
                                                      string a_assemblyName,
                                                      string a_factoryTypeName,
                                                      ClientParams a_clientParams,
                                                      Hashtable a_htParams)
        {
            // The loaded assembly is cached in AppDomain data under a_cacheName. MySQL and
            // IbmDb2v8 paths share names with their ClientParams counterparts and so share the
            // cache entry.
            var factoryAssembly = AppDomain.CurrentDomain.GetData(a_cacheName) as
                                  Assembly;
            if (factoryAssembly == null)
            {
                // Locks on the type object for a double-checked load, so only one thread loads and
                // stores the assembly.
                lock (typeof (DBObjects))
                {
                    factoryAssembly = AppDomain.CurrentDomain.GetData(a_cacheName)
                                      as Assembly;
                    if (factoryAssembly == null)
                    {
                        factoryAssembly =
                            AppDomain.CurrentDomain.Load(a_assemblyName);
                        AppDomain.CurrentDomain.SetData(a_cacheName, factoryAssembly);
                    }
                }
            }

            DBClassFactory dbFactory;
            if (a_clientParams != null)
            {
                Type factoryType = factoryAssembly.GetType(a_factoryTypeName);
                ConstructorInfo ctor =
                    factoryType.GetConstructor(new Type[] {typeof (ClientParams)});
                // The client-parameters path requires a public constructor taking only
                // ClientParams. If none exists, the error names the type and the assembly
                // location.
                if (ctor == null)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            Properties.Resources.WymaganyKonstruktorZParamet,
                            factoryType.FullName, factoryAssembly.CodeBase));
                }
                dbFactory = (DBClassFactory) ctor.Invoke(new object[] {a_clientParams});
            }
            else
            {
                // The Hashtable path uses the parameterless constructor and sets Params
                // afterwards.
                dbFactory =
                    (DBClassFactory) factoryAssembly.CreateInstance(a_factoryTypeName);
                dbFactory.Params = a_htParams;
            }
            // A factory whose constructor left Params null falls back to the given table, which
            // may itself be null.
            if (dbFactory.Params == null)
            {
                dbFactory.Params = a_htParams;
            }
            return dbFactory;
        }

        /// <summary>
        /// Zwraca strukturę z danymi połączenia.
        /// </summary>
        /// <param name="a_strConnectStringKey">Nazwa danych połączenia w pliku konfiguracyjnym aplikacji.</param>
        /// <returns>Zbiór informacji do połączenia z bazą danych</returns>
        public static ClientParams CreateClientParams(string a_strConnectStringKey)
        {
            ConnectionStringSettings csSettings =
                ConfigurationManager.ConnectionStrings[a_strConnectStringKey];

            // A missing key fails with the key name in the message instead of returning null.
            if (csSettings == null)
            {
                throw new DataAccessException(
                    Properties.Resources.W_pliku_konfiguracyjnym_brak_s +
                    a_strConnectStringKey);
            }

            return new ClientParams(csSettings, new VSchemaList());
        }

        #endregion
    }
}
