using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Vision.DataAccess
{
	/// <summary>       
    /// zapewnia wygodny interfejs do korzystania z bazy danych
	/// </summary>
	public class DataAccessCommon
	{
        /// <summary>
        /// klasa umożliwiająca przygotowanie polecenia w dowolnej technologi dostępu do danych
        /// </summary>
        protected DBClassFactory m_dbFactory;

        /// <summary>
        /// obiekt udostępniający parametry połączenia z bazą danych
        /// </summary>
        protected ClientParams m_oParams;

        /// <summary>
        /// When true, load methods are expected to return null rather than an empty result if a
        /// query yields no rows; the shown loaders read no flag and return null only when no table
        /// is produced at all.
        /// </summary>
        public static bool S_bReturnNullWhenNoRows = true;

        /// <summary>
        /// Shared by every instance because it is static; changing it affects all callers in the
        /// process, and the shown code never reads it.
        /// </summary>
        public static bool S_bEchoLoadStatements = true;

		#region Public Methods
        /// <summary>
        /// ustawia klasę instancji odpowiedzialną za obiekty dostępu do danych
        /// </summary>
        /// <param name="a_oParams">parametry połączenia z bazą danych</param>
        public DataAccessCommon(ClientParams a_oParams)
		{
			// The same ClientParams object is used both to build the factory and, later, as the
			// key for the shared connection and transaction, so it must be the instance other
			// components share.
			this.m_oParams = a_oParams;
			// The factory is fixed at construction, so a later change of source type in the
			// parameters does not switch the command or adapter technology.
			m_dbFactory = DBObjects.CreateDBFactory(a_oParams);
		}
        /// <summary>
        /// czy zapamiętywać wygenerowane polecenia, by móc je wykorzystać potem.
        /// </summary>
		public bool ReuseCommands
		{
			// Delegates to the factory, so the setting is shared by everything that uses this
			// factory instance.
			set { m_dbFactory.ReuseCommands = value; }
			get { return m_dbFactory.ReuseCommands; }
		}

        /// <summary>
        /// klasa tworzenia poleceń dostępu do danych
        /// </summary>
        public DBClassFactory DbFactory
        {
            get
            {
                return m_dbFactory;
            }
        }

        /// <summary>
        /// parametry połączenia z bazą danych
        /// </summary>
        public ClientParams CP
        {
            get
            {
                return m_oParams;
            }
        }

        /// <summary>
        /// ładuje dane w postaci tablicy DataTable do jawnie przygotowanego polecenia
        /// </summary>
        /// <param name="a_oCommand">polecenie z którego listowane dane</param>
        /// <returns>DataTable z danymi z polecenia</returns>
        public DataTable LoadDataTable(System.Data.IDbCommand a_oCommand)
        {
            if (a_oCommand == null)
			{
				// Checked before any connection is attached, so a null command never opens or
				// registers a connection.
				throw new ArgumentNullException("a_oCommand", Properties.Resources.Parametr_funkcji_LoadDataTable );
			}

			// Fill must run on a command that already has the shared connection and transaction,
			// otherwise the adapter would run outside the current transaction.
			HookUpOpenConnection(a_oCommand);

			DataSet oDS = new DataSet();
			System.Data.IDbDataAdapter oData = m_dbFactory.GetDataAdapter(a_oCommand);
            // A single DataSet collects every result set; only the first is returned, so extra
            // result sets from a procedure are discarded.
            oData.Fill(oDS);

			// Not every adapter implements IDisposable, so disposal is attempted only when it
			// does.
			if (oData is System.IDisposable)
			{
				(oData as System.IDisposable).Dispose();
			}

			// Returns null rather than an empty table when the command produced no result set, so
			// callers must handle null.
			if ((oDS.Tables != null)&&(oDS.Tables.Count > 0))
			{
				return oDS.Tables[0];
			}
			return null;
        }

        /// <summary>
        /// ładuje dane w postaci tablicy DataTable na podstawie wywołania procedury o nazwie, i zdefiniowanej w słowniku parametrów
        /// </summary>
        /// <param name="a_strProcName">nazwa procedury</param>
        /// <param name="a_dicParams">parametry definiujące rekordy procedury</param>
        /// <returns>rekordy spełniające wymagania procedury</returns>
        [Obsolete("Korzystaj z metody LoadDataTableProcedure(string, Dictionary<string, object>)")]
        public DataTable LoadDataTable(string a_strProcName, System.Collections.IDictionary a_dicParams)
        {
            // The command is disposed when the method returns, after the table has already been
            // filled.
            using ( System.Data.IDbCommand cmd = m_dbFactory.GetDBCommand(m_oParams, CommandType.StoredProcedure, a_strProcName))
            {
                if (a_dicParams != null)
                {
                    foreach (object param in a_dicParams.Keys)
                    {
                        // Keys must be strings; any other key type throws InvalidCastException.
                        cmd.Parameters.Add(m_dbFactory.GetDBParameter((string)param, a_dicParams[param]));
                    }
                }
                return this.LoadDataTable(cmd);
            }
        }

        /// <summary>
        /// ładuje dane w postaci tablicy DataTable na podstawie wywołania procedury o nazwie, i zdefiniowanej w słowniku parametrów
        /// </summary>
        /// <param name="a_strProcName">nazwa procedury</param>
        /// <param name="a_dicParams">parametry definiujące rekordy procedury</param>
        /// <returns>rekordy spełniające wymagania procedury</returns>
        public DataTable LoadDataTableProcedure(string a_strProcName, IDictionary<string, Object> a_dicParams)
        {
            IDbCommand cmd = m_dbFactory.GetDBCommand(m_oParams,System.Data.CommandType.StoredProcedure, a_strProcName);
            // A null dictionary throws NullReferenceException here, unlike the obsolete overload,
            // which skips a null dictionary.
            foreach (KeyValuePair<string, Object> entry in a_dicParams)
            {
                cmd.Parameters.Add(m_dbFactory.GetDBParameter(entry.Key, entry.Value));
            }

            return this.LoadDataTable(cmd);
        }
        /// <summary>
        /// ładuje dane w postaci tablicy DataTable na podstawie wywołania procedury o nazwie, i zdefiniowanej w słowniku parametrów
        /// </summary>
        /// <param name="a_strProcName">nazwa procedury</param>
        /// <param name="a_arrNamesParams">naprzemiennie nazwa parametru procedury i jego wartość</param>
        /// <returns>rekordy spełniące wymagania procedury</returns>
        public DataTable LoadDataTable(string a_strProcName, params object[] a_arrNamesParams)
        {
            // The arguments are name/value pairs, so an odd count means a name without its value;
            // for example ("@id", 5, "@name") is rejected.
            if( a_arrNamesParams.Length % 2 != 0 )
            {
                throw new ArgumentException(Properties.Resources.Drugi_parametr_to_lista_nazwa_);
            }

            // Capacity is half the argument count, one entry per pair.
            Dictionary<string, Object> procParams = new Dictionary<string, Object>( a_arrNamesParams.Length / 2 );
            for (int i = 0; i < a_arrNamesParams.Length; i += 2)
            {
                // A duplicate parameter name throws ArgumentException from Dictionary.Add, and a
                // name that is not a string throws InvalidCastException.
                procParams.Add( (string)a_arrNamesParams[i], a_arrNamesParams[i+1]);
            }

            return LoadDataTableProcedure(a_strProcName, procParams);
        }

        /// <summary>
        /// ładuje dane w postaci tablicy DataTable na podstawie przygotowanego formattera zapytań sql
        /// </summary>
        /// <param name="a_oFormatter">obiekt dostępu do formatera</param>
        /// <returns>wyselekcjonowane dane</returns>
        public DataTable LoadDataTable(SqlFormatter a_oFormatter)
        {
            if (a_oFormatter == null)
            {
                throw new ArgumentNullException("a_oFormatter", Properties.Resources.Parametr_funkcji_LoadDataTable);
            }

            using (System.Data.IDbCommand cmd = a_oFormatter.ReturnSelectCommand())
            {
                return LoadDataTable(cmd);
            }
        }

        /// <summary>
        /// ładuje dane w postaci tabeli DataTable na podstawie czystego zopytania SQL
        /// </summary>
        /// <param name="a_strSQLSelect">kwerenda select do wykonania</param>
        /// <returns>wynikowe dane</returns>
        public DataTable LoadDataTable(string a_strSQLSelect)
        {
            if (String.IsNullOrEmpty(a_strSQLSelect))
			{
				// Both null and empty text are rejected with ArgumentException, unlike
				// ExecuteReader, which throws ArgumentNullException for the same input.
				throw new ArgumentException("a_strSQLSelect", Properties.Resources.Parametr_funkcji_LoadDataTable);
			}

            using( IDbCommand cmd = m_dbFactory.GetDBCommand(m_oParams, a_strSQLSelect) )
                return LoadDataTable(cmd);
        }

        /// <summary>
        /// Unlike LoadScalar, this returns whatever the provider's ExecuteScalar yields for no
        /// rows, often null, and leaves the command undisposed.
        /// </summary>
        public object ExecuteScalar(System.Data.IDbCommand a_command)
        {
            if (a_command == null)
            {
                throw new ArgumentNullException("a_command");
            }

            HookUpOpenConnection(a_command);

            return a_command.ExecuteScalar();

        }


        /// <summary>
        /// metoda ładuje pierwsze dane pierwszego wiersza rezultatu zapytania odpowiednio jawnie przygotowanego
        /// </summary>
        /// <param name="a_oCommand">odpowiednie przygotowane zapytanie SQL</param>
        /// <returns>pierwsza wynikowa wartość zapytania</returns>
        public object LoadScalar(System.Data.IDbCommand a_oCommand)
        {
            if (a_oCommand == null)
            {
                throw new ArgumentNullException("a_oCommand", Properties.Resources.Parametr_funkcji_LoadScalar_ni);
            }

            HookUpOpenConnection(a_oCommand);

            // A reader is used instead of ExecuteScalar so that an empty result yields null in a
            // provider-independent way.
            IDataReader reader = a_oCommand.ExecuteReader();
            try
            {
                if (reader.Read())
                {
                    // Column 0 of the first row is returned; DBNull.Value is passed through
                    // unchanged, so callers must test for it.
                    return reader[0];
                }
            }
            finally
            {
                // The reader is disposed before the method returns, so the value must be read
                // first, which is what happens inside the try.
                reader.Dispose();
            }

            return null;

        }

        /// <summary>
        /// pobiera pierwszą wartość otrzymaną za pomocą przygotowanego obiektu pomocniczego SqlFormatter
        /// </summary>
        /// <param name="a_oFormatter">pomocniczy obiekt dostępu do danych</param>
        /// <returns>pierwsza wartość zapytania</returns>
        public object LoadScalar(SqlFormatter a_oFormatter)
        {
            if (a_oFormatter == null)
            {
                throw new ArgumentNullException("a_oFormatter", Vision.DataAccess.Properties.Resources.Parametr_funkcji_LoadScalar_ni);
            }

            using (IDbCommand cmd = a_oFormatter.ReturnSelectCommand())
            {
                return this.LoadScalar(cmd);
            }

        }

        /// <summary>
        /// pobiera pierwszą wartość za pomocą zapytania przkazanego w postaci jawnego SQL-a
        /// </summary>
        /// <param name="a_strSQLSelect">zapytanie SQL</param>
        /// <returns>pierwsza wartość wynikowa zapytania</returns>
        public object LoadScalar(string a_strSQLSelect)
        {
            if (String.IsNullOrEmpty(a_strSQLSelect))
			{
				throw new ArgumentException("a_strSQLSelect", Properties.Resources.Parametr_funkcji_LoadScalar_ni);
			}

            using (IDbCommand cmd = m_dbFactory.GetDBCommand(m_oParams, a_strSQLSelect))
                return this.LoadScalar(cmd);
        }

        /// <summary>
        /// pobiera wartość count(*) za pomocą zapytania przkazanego w postaci obiektu SqlFormatter
        /// </summary>
        /// <param name="a_sqlFormatter">zapytanie SQL</param>
        /// <returns>pierwsza wartość wynikowa zapytania</returns>
        public int GetCount(SqlFormatter a_sqlFormatter)
        {
            if (a_sqlFormatter == null)
            {
                throw new ArgumentNullException("a_sqlFormatter", Properties.Resources.Parametr_funkcji_GetCount_nie_);
            }

            // Convert.ToInt32 turns null into 0, so an empty result counts as zero, while a DBNull
            // value would throw.
            return Convert.ToInt32(this.LoadScalar(a_sqlFormatter.ReturnSelectQuery(SqlFormatter.SELECT_TYPE.COUNT)));
        }

		/// <summary>
        /// wykonuje zadane polecenie i zwraca obiekt do odczytania wynikowych danych z polecenia
		/// </summary>
        /// <param name="a_command">polecenie do wykonania</param>
		/// <returns>obiekt do odczytania wynikowych danych z polecenia</returns>
		public System.Data.IDataReader ExecuteReader(System.Data.IDbCommand a_command)
		{
			// A null command is not checked here; the connection hook throws for it. The caller
			// owns the returned reader and must dispose it so the shared connection is freed.
			HookUpOpenConnection(a_command);
			
			return a_command.ExecuteReader();
		}

        /// <summary>
        /// wykonuje zadane polecenie i zwraca obiekt do odczytania wynikowych danych z polecenia z możliwością przekazania flagi zachowania odczytu danych
        /// </summary>
        /// <param name="a_command">polecenie do wykonania</param>
        /// <param name="a_behavior">flaga określająca zachowanie odczytu wykonania polecenia</param>
        /// <returns>obiekt do odczytania wynikowych danych z polecenia</returns>
        public System.Data.IDataReader ExecuteReader(System.Data.IDbCommand a_command, System.Data.CommandBehavior a_behavior )
        {
            HookUpOpenConnection(a_command);

            return a_command.ExecuteReader(a_behavior);
        }

        /// <summary>
        /// wykonuje polecenie otrzymane od zadanego formattera zapytań sql i zwraca obiekt do odczytania wynikowych danych z wykonanego zapytania
        /// </summary>
        /// <param name="a_formatter">formatter wygenerujący zapytanie na podstawie ustwionych parametrów</param>
        /// <returns>obiekt do odczytania wynikowych danych z polecenia</returns>
        public System.Data.IDataReader ExecuteReader(SqlFormatter a_formatter )
        {
            if (a_formatter == null)
            {
                throw new ArgumentNullException("a_formatter", Properties.Resources.Parametr_funkcji_ExecuteReader);
            }

            // The command is not disposed because the returned reader still depends on it.
            IDbCommand cmd = a_formatter.ReturnSelectCommand();
            HookUpOpenConnection(cmd);

            return cmd.ExecuteReader();
        }

        /// <summary>
        /// wykonuje zadane zapytanie SQL Select i zwraca obiekt do odczytania wynikowych danych z polecenia z możliwością przekazania flagi zachowania odczytu danych
        /// </summary>
        /// <param name="a_strSelect">zapytanie select w postaci jawnego SQL-a</param>
        /// <param name="a_behavior">flaga określająca zachowanie odczytu wykonania polecenia</param>
        /// <returns>obiekt do odczytania wynikowych danych z polecenia</returns>
        public System.Data.IDataReader ExecuteReader(string a_strSelect, System.Data.CommandBehavior a_behavior )
        {
            if (a_strSelect == null || a_strSelect == String.Empty)
			{
				throw new ArgumentNullException("a_strSelect", Properties.Resources.Parametr_funkcji_ExecuteReader);
			}

            // A command is created without the client parameters, then the text is set; connection
            // and timeout are attached by the hook below.
            System.Data.IDbCommand cmd = this.DbFactory.GetDBCommand();
			cmd.CommandText = a_strSelect;

			HookUpOpenConnection(cmd);

			return cmd.ExecuteReader(a_behavior);
        }

        /// <summary>
        /// wykonuje zadane zapytanie SQL Select i zwraca obiekt do odczytania wynikowych danych z polecenia
        /// </summary>
        /// <param name="a_strSelect">zapytanie select w postaci jawnego SQL-a</param>
        /// <returns>obiekt do odczytania wynikowych danych z polecenia</returns>
        public System.Data.IDataReader ExecuteReader(string a_strSelect)
        {
            return this.ExecuteReader(a_strSelect, System.Data.CommandBehavior.Default);
        }

		/// <summary>
		/// Wykonuje obiekt reprezentujący polecenie (DbCommand)
		/// </summary>
		/// <param name="a_strSQL">tekst polecenia do wykonania</param>
		/// <returns>liczba liczba dodanych, zmienionych, lub usunietych wierszy</returns>
		public int ExecuteCommand(string a_strSQL)
		{
            // The created command is never disposed by this method.
            System.Data.IDbCommand cmd = this.DbFactory.GetDBCommand(m_oParams, a_strSQL);
            return this.ExecuteCommand(cmd);
		}

        /// <summary>
        /// Wykonuje obiekt reprezentujący polecenie (DbCommand) i zwraca liczbę zmienionych za jego pomocą rekordów lub -1 w przypadku gdy nie jest to możliwe do ustalenia za pomocą tej technologii
        /// </summary>
        /// <param name="a_idcCommand">polecenie do wykonania</param>
        /// <returns>liczba dodanych, zmienionych, lub usunietych wierszy lub -1 w przypadku gdy nie jest to możliwe do ustalenia za pomocą tej technologii</returns>
        public int ExecuteCommand(System.Data.IDbCommand a_idcCommand)
        {
            if (a_idcCommand == null)
            {
                throw new ArgumentNullException("a_idcCommand");
            }

            HookUpOpenConnection(a_idcCommand);

            // Returns -1 when the provider cannot report the number of affected rows.
            return a_idcCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Wykonuje polecenie w postaci tekstu aktualizacji pozyskanego ze zdefiniowanego formattera
        /// </summary>
        /// <param name="a_sqlFormatter">formatter odpowiedzialny za generowanie polecenia</param>
        /// <returns>liczba liczba dodanych, zmienionych, lub usunietych wierszy</returns>
        public int ExecuteCommandUpdate(SqlFormatter a_sqlFormatter)
        {
            if (a_sqlFormatter == null)
            {
                throw new ArgumentNullException("a_sqlFormatter");
            }

            return this.ExecuteCommand(a_sqlFormatter.ReturnUpdateCommand());
        }

        /// <summary>
        /// Wykonuje polecenie w postaci tekstu ododania nowego wiersza do bazy danych pozyskanego ze zdefiniowanego formattera
        /// </summary>
        /// <param name="a_sqlFormatter">formatter odpowiedzialny za generowanie polecenia</param>
        /// <returns>liczba liczba dodanych, zmienionych, lub usunietych wierszy</returns>
        public int ExecuteCommandInsert(SqlFormatter a_sqlFormatter)
		{
            if (a_sqlFormatter == null)
            {
                throw new ArgumentNullException("a_sqlFormatter");
            }

            return this.ExecuteCommand(a_sqlFormatter.ReturnInsertCommand());
		}

        /// <summary>
        /// Wykonuje polecenie w postaci tekstu usunięcia wiersza z bazy danych pozyskanego ze zdefiniowanego formattera
        /// </summary>
        /// <param name="a_sqlFormatter">formatter odpowiedzialny za generowanie polecenia</param>
        /// <returns>liczba liczba dodanych, zmienionych, lub usunietych wierszy</returns>
        public int ExecuteCommandDelete(SqlFormatter a_sqlFormatter)
		{
            if (a_sqlFormatter == null)
            {
                throw new ArgumentNullException("a_sqlFormatter");
            }

            return this.ExecuteCommand(a_sqlFormatter.ReturnDeleteCommand());
		}

		/// <summary>
		/// Sprawdza czy jest otwarte połączenie, otwiera je jeżeli nie zostało otwarte
		/// </summary>
        /// <param name="a_params">parametry połączenia z bazą danych</param>
        /// <param name="a_oThis">obiekt dla którego odbywa się rejestracja połączenia</param>
		/// <param name="a_idcCommData">obiekt polecenia na którym ustawiane jest połączenie z bazą danych</param>
		public static void HookUpOpenConnection(ClientParams a_params, object a_oThis, System.Data.IDbCommand a_idcCommData)
		{
			// The connection is attached before it is opened, so the command and the open step
			// refer to the same shared connection for this owner.
			HookUpConnection(a_params, a_oThis, a_idcCommData);
			DBObjects.ContinueOpenConnection(a_params, a_oThis);
		}

		/// <summary>
        /// podpina do obiektu odpowiadającego za polecenie połączenie dostępu do bazy danych
        /// lub otwiera je jeżeli do tej pory nie było otwarte
        /// </summary>
        /// <param name="a_params">parametry połączenia z bazą danych</param>
        /// <param name="a_oThis">obiekt dla którego odbywa się kontynuacja połączenia</param>
        /// <param name="a_idcCommData">obiekt, którego property Connection ma być podpięte do współdzielonego obiektu dostępu do połączenia</param>
		public static void HookUpConnection(ClientParams a_params, object a_oThis, System.Data.IDbCommand a_idcCommData)
        {
            Exceptions.ThrowIfNull(a_idcCommData, "a_idcCommData");

			// The connection is shared per parameter set and registered for the given owner; the
			// transaction, if any, must be attached, or some providers reject commands on a
			// connection with an open transaction.
			a_idcCommData.Connection = DBObjects.ContinueConnection( a_params, a_oThis );
            a_idcCommData.Transaction = DBObjects.GetTransaction( a_params );

            // A negative timeout leaves the command's provider default in place; 0 is passed on as
            // is.
            int cmdTimeout = a_params.CommandTimeout;
            if (cmdTimeout >= 0)
            {
				a_idcCommData.CommandTimeout = cmdTimeout;
            }
        }

		/// <summary>
		/// Otwiera połączenie z bazą danych
		/// </summary>
		/// <param name="a_idcCommData">obiekt na którym ustawiane jest połączenie z bazą danych</param>
		protected void HookUpOpenConnection(System.Data.IDbCommand a_idcCommData)
		{
			HookUpOpenConnection(m_oParams, this, a_idcCommData);
		}

        /// <summary>
        /// Głosowanie na deaktywacje połączenia
        /// </summary>
        /// <param name="a_params">parametry połączenia z bazą danych</param>
        /// <param name="a_oThis">obiekt dla którego odbywa się rejestracja połączenia</param>
        public static void VoteCloseConnection(ClientParams a_params, object a_oThis)
		{
			// The commit vote comes first because the connection must not be closed while this
			// owner's transaction is still pending.
			DBObjects.VoteCommitTransaction(a_params, a_oThis);	
			DBObjects.VoteCloseConnection(a_params, a_oThis);
		}


        /// <summary>
        /// zwraca skróconą nazwę pola
        /// </summary>
        /// <param name="a_strFieldName">nazwa pola</param>
        /// <returns>skrócona nazwa pola</returns>
		protected string ReduceLongFieldName(string a_strFieldName)
	    {
            return SqlFormatter.ReduceLongFieldName(a_strFieldName);
        }
        /// <summary>
        /// odnosi się bezpośrednio do przekazanego polecenia - wywołanie bazuje na jego właściwościach
        /// </summary>
        /// <param name="a_idcCommand">polecenie/command dla którego wykonać zapytanie</param>
        [System.Diagnostics.Conditional("DEBUG")]
        private void ReportQuery(System.Data.IDbCommand a_idcCommand)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(a_idcCommand.CommandText);
			SqlFormatter formatter = DbFactory.GetFormatterInstance();

			// Repeats until no parameter is substituted, because a replacement may change the
			// occurrences seen by other parameters.
			bool bRetry = true;
			while( bRetry )
			{
				bRetry = false;
				string cmd = sb.ToString();
				foreach( System.Data.IDataParameter param in a_idcCommand.Parameters )
				{
					string dbParam = formatter.GetParameter(param.ParameterName);
					// A placeholder is replaced only when it appears exactly once, so a name that
					// is a prefix of another or is used twice is left unchanged.
					if( cmd.IndexOf(dbParam) >= 0 && cmd.IndexOf(dbParam) == cmd.LastIndexOf(dbParam) )
					{
						bRetry = true;
						sb.Replace( dbParam, formatter.FormatValue(param.Value) );
					}
				}
			}
		}

        /// <summary>
        /// rozpoczyna przetwarzanie polecenia - współdzielony obiekt transakcji
        /// </summary>
		protected void PrepareTransaction()
		{
            // Joins or starts the shared transaction for this parameter set with this object as a
            // participant.
            DBObjects.ContinueTransaction(m_oParams, this);

			if (m_oParams.TransactionInfo == null || m_oParams.TransactionInfo.m_dbTransaction == null)
			{
				// The incomplete transaction info is cleared before throwing so that later calls
				// do not reuse a half-initialised state.
				m_oParams.TransactionInfo = null;
				throw new DataAccessException( String.Format( Vision.DataAccess.Properties.Resources.NieJestMozliweRozpoczecieT, this.ToString() ) );
			}
		}

        /// <summary>
        /// wykonuje głosowanie na w desygnowanej części callee odnośnie zakończenia przetwarzania transakcji
        /// </summary>
        /// <param name="a_bCommit">czy głosujemy na finalizację zmian w bazie danych (true) czy na cofnięcie wszystkich zmian (false)</param>
		protected void FinishTransaction(bool a_bCommit)
		{
			// Only casts a vote; whether the transaction actually commits depends on the votes of
			// every participant.
			if (a_bCommit)
			{
				DBObjects.VoteCommitTransaction(m_oParams, this);
			}
			else
			{
				DBObjects.VoteRollbackTransaction(m_oParams, this);
			}
        }
		#endregion
    }
}
