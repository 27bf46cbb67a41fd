/*
 * Holds the settings one database client works with: source type, connection string, dialect,
 * schemas, user, command timeout, cache, extra parameters, and an optional connection and
 * transaction. The source type is fixed at construction. It is either given, mapped from a
 * provider name, or recognised from the connection string's keys. Static helpers read the Dialect
 * and DialectFamily attributes on the enums by reflection and cache the results under locks.
 * Dispose releases the transaction info and then the connection.
 */
using System;
using System.Configuration;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using Vision.DataAccess.Utils;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
	public class ClientParams : IDisposable
    {
        #region Types definition
        
        /// <summary>
        /// Each value's Dialect attribute lists the dialects it allows, and GetDefaultDialect takes
        /// the first one listed. For example, SqlServer2008 defaults to MsSql2008 and Oracle
        /// defaults to Oracle8i.
        /// </summary>
        public enum DataSourceTypes
        {
			None = 0,
			[Dialect(DialectTypes.MsSql2000)]
			SqlServer = 1,
			[Dialect(DialectTypes.MsSql2000)]
			SqlServer2000 = 2,
			[Dialect(DialectTypes.MsSql2005, DialectTypes.MsSql2000)]
			SqlServer2005 = 3,
			[Dialect(DialectTypes.MsSql2008, DialectTypes.MsSql2005, DialectTypes.MsSql2000)]
			SqlServer2008 = 4,
			[Dialect(DialectTypes.Oracle8i, DialectTypes.Oracle9i, DialectTypes.Oracle10g)]
			Oracle = 5, //oracle pre 10g - czasem rozni się syntaxa
			[Dialect(DialectTypes.Oracle10g)]
			OracleManaged = 6,//połączenie do oracle server managed
            [Dialect(DialectTypes.MySQL)]
            MySql = 7,//połączenie do bazy MySQL

			/// <summary>
			/// GetDefaultDialect returns None for OleDb and Odbc whatever is listed here, so the
			/// caller must choose a dialect.
			/// </summary>
			[Dialect(DialectTypes.MsSql2000, DialectTypes.MsSql2005, DialectTypes.MsSql2008, DialectTypes.Oracle8i, DialectTypes.Oracle9i, DialectTypes.Oracle10g, DialectTypes.DB2, DialectTypes.MsAccess2003, DialectTypes.MsAccess2007)]
			OleDb = 8,
			[Dialect(DialectTypes.MsSql2000, DialectTypes.MsSql2005, DialectTypes.MsSql2008)]
			SqlOleDB = 9,
			[Dialect(DialectTypes.DB2)]
			OleDbDb2 = 10,

			[Dialect(DialectTypes.MsSql2000, DialectTypes.MsSql2005, DialectTypes.MsSql2008, DialectTypes.Oracle8i, DialectTypes.Oracle9i, DialectTypes.Oracle10g, DialectTypes.DB2)]
			Odbc = 11,
			[Dialect(DialectTypes.DB2)]
			IbmDb2v8 = 12,
			[Dialect(DialectTypes.PostgreSQL)]
			Postgres_npgsql = 13,

			[Dialect(DialectTypes.MsAccess2003, DialectTypes.MsAccess2007)]
			MsAccess = 14,

			[Dialect(DialectTypes.MongoDB)]
			MongoDB = 15,

			[Dialect(DialectTypes.Firebird)]
			Firebird = 16
		}

        /// <summary>
        /// Numbering has gaps and implicit steps. MsSql2005 is 2, MsSql2008 is 3, Oracle9i is 5,
        /// Oracle10g is 6, DB2 is 7 and MsAccess2003 is 11. Stored numbers depend on these values
        /// staying put.
        /// </summary>
        [ResDescription("DialectTypes__Desc")]
        public enum DialectTypes
        {
			[ResDescription("DialectTypes_None_Desc")]
			None = 0,

			/// <summary>
			/// Wildcard chars: %, _
			/// Parameter char: @
			/// </summary>
			[ResDescription("DialectTypes_MsSql2000_Desc")]
			[DialectFamilyAttribute(DialectFamily.SqlServer)]
			MsSql2000 = 1,

			/// <summary>
			/// Wildcard chars: %, _
			/// Parameter char: @
			/// </summary>
			[ResDescription("DialectTypes_MsSql2005_Desc")]
			[DialectFamilyAttribute(DialectFamily.SqlServer)]
			MsSql2005,

			/// <summary>
			/// Wildcard chars: %, _
			/// Parameter char: @
			/// </summary>
			[ResDescription("DialectTypes_MsSql2008_Desc")]
			[DialectFamilyAttribute(DialectFamily.SqlServer)]
			MsSql2008,

			/// <summary>
			/// Wildcard chars: %, _
			/// Parameter char: :
			/// </summary>
			[ResDescription("DialectTypes_Oracle8i_Desc")]
			[DialectFamilyAttribute(DialectFamily.Oracle)]
			Oracle8i = 4,

			/// <summary>
			/// Wildcard chars: %, _
			/// Parameter char: :
			/// </summary>
			[ResDescription("DialectTypes_Oracle9i_Desc")]
			[DialectFamilyAttribute(DialectFamily.Oracle)]
			Oracle9i,

			/// <summary>
			/// Wildcard chars: %, _
			/// Parameter char: :
			/// </summary>
			[ResDescription("DialectTypes_Oracle10g_Desc")]
			[DialectFamilyAttribute(DialectFamily.Oracle)]
			Oracle10g,

			/// <summary>
			/// Wildcard chars: %, _
			/// Parameter char: ?
			/// </summary>
			[ResDescription("DialectTypes_DB2_Desc")]
			[DialectFamilyAttribute(DialectFamily.DB2)]
			DB2,

			/// <summary>
			/// Wildcard chars: %, _
			/// Parameter char: @, :
			/// </summary>
			[ResDescription("DialectTypes_PostgreSQL_Desc")]
			[DialectFamilyAttribute(DialectFamily.PostgreSQL)]
			PostgreSQL = 8,

            [DialectFamilyAttribute(DialectFamily.MySQL)]
            MySQL = 9,


			[DialectFamilyAttribute(DialectFamily.MsAccess)]
			MsAccess2007 = 10,
			[DialectFamilyAttribute(DialectFamily.MsAccess)]
			MsAccess2003,


			[DialectFamilyAttribute(DialectFamily.MongoDB)]
			MongoDB = 12,

			[DialectFamilyAttribute(DialectFamily.Firebird)]
			Firebird = 13
		}

		/// <summary>
		/// GetFamilyByDialect reads this from each dialect's single DialectFamilyAttribute. A
		/// dialect without exactly one attribute maps to None.
		/// </summary>
		public enum DialectFamily
		{
			None = 0,
			SqlServer,
			Oracle,
			DB2,
			PostgreSQL,
			MySQL,
			MsAccess,
			MongoDB,
			Firebird
		}

        #endregion

        #region Member Vars & Defaults
        /// <summary>
        /// Readonly with no setter, so it is set only by a constructor.
        /// </summary>
        private readonly DataSourceTypes m_enDataSourceType;

        private string m_strConnectString;

		public TransactionInfo TransactionInfo
		{
			get { return m_transactionInfo; }
			set { m_transactionInfo = value; }
		}
        private TransactionInfo m_transactionInfo;

        internal object m_oBeganConnection;

		public IDbConnection DbConnection
		{
			get { return m_dbConnection; }
			set { m_dbConnection = value; }
		}
		/// <summary>
        /// Dynamiczna konekcja do bazy danych
        /// </summary>
		public IDbConnection m_dbConnection;

        public object m_oUserID;

		public object UserID
		{
			get { return m_oUserID; }
			set { m_oUserID = value; }
		}

        public VSchemaList m_arlSchemas;

		public VSchemaList Schemas
		{
			get { return m_arlSchemas; }
			set { m_arlSchemas = value; }
		}

		/// <summary>
		/// -1 jeżeli nieznany. Wartości zależnie od dostawcy (w przypadku braku wartości używany jest database command timeout)
		/// </summary>
		private int m_nCommandTimeout = -1;

		/// <summary>
		/// The Cache setter replaces null with a new CacheObject, so this field is not null after
		/// construction or assignment.
		/// </summary>
		private CacheObject m_oCache = new CacheObject();

		private Hashtable m_htParamas;

        #region Dictionary
		/// <summary>
		/// Built on first use by MapConnetionsSettingsDatabase. It holds only the two provider
		/// names added in InitDictionaryDataSourceMappings.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, DataSourceTypes> Sm_dicDataSourceMappings;
		/// <summary>
		/// These caches are filled lazily from the attributes under a lock. Reads are also made
		/// under the same lock.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<DataSourceTypes, DialectTypes[]> Sm_dctDialectMappings = new System.Collections.Generic.Dictionary<DataSourceTypes, DialectTypes[]>();
		private static readonly System.Collections.Generic.Dictionary<DialectTypes, DialectFamily> Sm_dctDialectFamilyMappings = new System.Collections.Generic.Dictionary<DialectTypes, DialectFamily>();
        #endregion
        #endregion

        #region Constructors

        public ClientParams(DataSourceTypes a_enDataSourceType)
        {
            m_enDataSourceType = a_enDataSourceType;
        }
		/// <summary>
		/// Chains down to the one-argument constructor, then sets the connect string, then the
		/// dialect. Other constructors leave Dialect at None.
		/// </summary>
		public ClientParams(DataSourceTypes a_enDataSourceType, string a_strConnectString, DialectTypes a_dialect) : this(a_enDataSourceType, a_strConnectString)
		{
			this.Dialect = a_dialect;
		}
		
		public ClientParams(DataSourceTypes a_enDataSourceType, string a_strConnectString)
            : this(a_enDataSourceType)
        {
            m_strConnectString = a_strConnectString;
        }
        
        /// <summary>
        /// Copies the connect string, source type, the same schema list reference and a shallow
        /// Hashtable clone of Params. Connection, transaction, user, timeout and dialect take their
        /// defaults, and the copy gets its own new CacheObject.
        /// </summary>
        public ClientParams(ClientParams a_cpOriginal)
        {
            if (a_cpOriginal == null)
                throw new InvalidOperationException(Resources.NieDaSieStworzycClientPara);

            m_strConnectString = a_cpOriginal.ConnectString;
            m_arlSchemas = a_cpOriginal.m_arlSchemas;
            m_enDataSourceType = a_cpOriginal.m_enDataSourceType;

            if (a_cpOriginal.m_htParamas != null)
            {
                m_htParamas = a_cpOriginal.m_htParamas.Clone() as Hashtable;
            }
        }

        public ClientParams(DataSourceTypes a_enDataSourceType, string a_strConnectString, VSchemaList a_arlSchemas)
            : this(a_enDataSourceType, a_strConnectString)
        {
            m_arlSchemas = a_arlSchemas;
        }

        /// <summary>
        /// The source type comes from the settings' ProviderName through the static mapping. An
        /// unmapped name throws DataAccessException before any field is set.
        /// </summary>
        public ClientParams(ConnectionStringSettings a_dbConfiguration, VSchemaList a_arlSchemas)
            : this(MapConnetionsSettingsDatabase(a_dbConfiguration), a_dbConfiguration.ConnectionString)
        {
            m_arlSchemas = a_arlSchemas;
        }
    
        /// <summary>
        /// Infers the source type from the string's keys. A null string throws
        /// NullReferenceException on ToUpper.
        /// </summary>
        public ClientParams(string a_strConnectString)
        {
            m_enDataSourceType = RecogniseDataSourceType(a_strConnectString);
            m_strConnectString = a_strConnectString;
        }

        public static ClientParams CreateFromSettings(ConnectionStringSettings a_settings)
        {
            return CreateFromSettings(a_settings.ProviderName, a_settings.ConnectionString);
        }

        /// <summary>
        /// The provider name is converted by DbProviderNameConverter. Dialect and schemas are left
        /// at their defaults.
        /// </summary>
        public static ClientParams CreateFromSettings(string providerName, string connectionString)
        {
            return new ClientParams(DbProviderNameConverter.AnyProviderNameToVisionDataSourceTypes(providerName), connectionString);
        }

        #endregion

        #region maping

		/// <summary>
		/// For example, "System.Data.SqlClient" maps to SqlServer2005. Any other name raises
		/// KeyNotFoundException, which is rethrown as DataAccessException naming the provider.
		/// </summary>
		private static DataSourceTypes MapConnetionsSettingsDatabase(ConnectionStringSettings a_dbConfiguration)
		{
			if (Sm_dicDataSourceMappings == null)
			{
				InitDictionaryDataSourceMappings();
			}

			try
			{
				return Sm_dicDataSourceMappings[a_dbConfiguration.ProviderName];
			}
			catch (KeyNotFoundException exc)
			{
				throw new DataAccessException(String.Format(Resources.Provider_o_nazwie_0_nie_jest_z, a_dbConfiguration.ProviderName), exc);	
			}
		}

		/// <summary>
		/// The dictionary is filled locally and assigned only when complete, so a reader never sees
		/// it half filled.
		/// </summary>
		private static void InitDictionaryDataSourceMappings()
		{
			Dictionary<string, DataSourceTypes> dicMappings = new Dictionary<string, DataSourceTypes>();
			dicMappings.Add("System.Data.SqlClient", DataSourceTypes.SqlServer2005);
			dicMappings.Add("System.Data.SqlClient2000", DataSourceTypes.SqlServer2000);
			Sm_dicDataSourceMappings = dicMappings;
		}
		#endregion

		#region Properties
        /// <summary>
        /// El. standard odbc. 
        /// Postgre: [Host=myserver;Database=mydatabase;User Id=myuser;Password=mypass;]
        /// OleDb Db2: [Provider=IBMDADB2;Jet OLEDB:System database=G:\path...\my.mdw;User ID=user;Data Source=database;Password=pass;]
        /// SQL2005: [Integrated Security=SSPI;Initial Catalog=database;Data Source=sqlserver\mssql2005;]
        /// OleDB SQL2000:[Provider=SQLOLEDB;Initial Catalog=database;Password=pass;User ID=user;Data Source=server\mssql2000;]
        /// Oracle: [User ID=user;Data Source=alias;password=pass;]
        /// OleDB Oracle:[Provider=OraOLEDB.Oracle.1;User ID=user;Data Source=alias;password=pass;]
        /// Jet (Acces): [Password=new;User ID=user;Data Source=database.mdb;Persist Security Info=False]
        /// </summary>
        public string ConnectString
        {
            get { return m_strConnectString; }
            set { m_strConnectString = value; }
        }

        public DataSourceTypes SourceType
        {
            get { return m_enDataSourceType; }
        }

		public int CommandTimeout
        {
			get { return m_nCommandTimeout; }
            set { m_nCommandTimeout = value; }
        }

		/// <summary>
		/// Assigning null gives a new empty cache rather than clearing the field.
		/// </summary>
		public CacheObject Cache
		{
			get { return m_oCache; }
			set
			{
				if (value == null)
					value = new CacheObject();
				
					m_oCache = value;
			}
		}

		public Hashtable Params
		{
			get { return m_htParamas; }
			set { m_htParamas = value; }
		}
		#endregion

		#region Tarnsaction
        /// <summary>
        /// Order of checks: null transaction, then a transaction on a different connection when one
        /// is already set, then an existing transaction. This instance is recorded as the starter,
        /// so ClearTransaction on it succeeds later.
        /// </summary>
        public void SetTransaction(IDbTransaction a_transaction)
        {
             
            Exceptions.ThrowIfNull(a_transaction, "a_transaction");
            if (m_dbConnection != null && a_transaction.Connection != m_dbConnection)
            {
                throw new DataAccessException(Resources.PolaczenieZBazaJestWTrans);
            }
            
            if (m_transactionInfo != null)
                throw new DataAccessException(Resources.NieMoznaRozpoczacTransacji);

            m_transactionInfo = new TransactionInfo(a_transaction, this);
        }

        /// <summary>
        /// Records a_oThis as the starter. ClearTransaction throws unless that object is this
        /// instance.
        /// </summary>
        [Obsolete("Ta metoda nie jest wykorzystywana, ponieważ ClearTransaction(a_oThis) nie istnieje")]
        public void SetTransaction(IDbTransaction a_transaction, object a_oThis)
        {

            Exceptions.ThrowIfNull(a_transaction, "a_transaction");
            if (m_dbConnection != null && a_transaction.Connection != m_dbConnection)
            {
                throw new DataAccessException(Resources.PolaczenieZBazaJestWTrans);
            }

            if (m_transactionInfo != null)
                throw new DataAccessException(Resources.NieMoznaRozpoczacTransacji);

            m_transactionInfo = new TransactionInfo(a_transaction, a_oThis);
        }

        /// <summary>
        /// Does nothing when there is no transaction info or it holds no transaction. It only drops
        /// the reference and does not dispose the transaction, unlike Dispose.
        /// </summary>
        public void ClearTransaction()
		{
			if (m_transactionInfo == null || m_transactionInfo.Transaction == null)
				return;
			
			if (m_transactionInfo.m_oStartedBy != this)
				throw new DataAccessException(Resources.ProbaWyczyszczeniaTransakcji);
			
			m_transactionInfo = null;
		}
        #endregion

        /// <summary>
        /// Ustawia połaczenie do bazy danych. 
        /// </summary>
        /// <param name="a_connection"></param>
        public void SetConnection(IDbConnection a_connection)
        {
            // The previous connection is replaced without being disposed. SetTransaction later
            // compares its transaction's connection against this one.
            m_dbConnection = a_connection;
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// With disposing false nothing is released. Fields are nulled after disposal, so a second
        /// Dispose call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
			if (disposing)
			{
                if (m_transactionInfo != null)
                {
                    m_transactionInfo.Dispose();
                    m_transactionInfo = null;
                }

                if (m_dbConnection != null)
                {
                    m_dbConnection.Dispose();
                    m_dbConnection = null;
                }
			}
        }
        #endregion

		/// <summary>
		/// Results are cached per value under the dictionary's lock. For example, SqlServer2005
		/// yields [MsSql2005, MsSql2000] and None yields an empty array. The cached array itself is
		/// returned, so changing it changes later results for every caller.
		/// </summary>
		public static DialectTypes[] GetDialectByDataSource(DataSourceTypes a_dataSource)
		{
			lock (Sm_dctDialectMappings)
			{
				if (!Sm_dctDialectMappings.ContainsKey(a_dataSource))
				{
					List<DialectTypes> lstDialects = new List<DialectTypes>();
					// GetField returns null for a number that is not a named enum value, so such
					// input throws NullReferenceException here.
					foreach (object oAttribute in typeof(DataSourceTypes).GetField(a_dataSource.ToString()).GetCustomAttributes(typeof(DialectAttribute), true))
					{
						DialectAttribute dialectAttribute = oAttribute as DialectAttribute;
						if (dialectAttribute == null)
							continue;

						lstDialects.AddRange(dialectAttribute.AllowDataSources);
					}
					Sm_dctDialectMappings.Add(a_dataSource, lstDialects.ToArray());
				}
				return Sm_dctDialectMappings[a_dataSource];
			}
		}

		/// <summary>
		/// For example, SqlOleDB returns MsSql2000, and None returns None through an empty array.
		/// </summary>
		public static DialectTypes GetDefaultDialect(DataSourceTypes a_dataSource)
		{
			if (a_dataSource == DataSourceTypes.Odbc || a_dataSource == DataSourceTypes.OleDb)
				return DialectTypes.None;

			DialectTypes[] dialects = GetDialectByDataSource(a_dataSource);
			if (dialects.Length > 0)
				return dialects[0];
			return DialectTypes.None;
		}

		/// <summary>
		/// The lookup and the reflection fallback both run under the lock. A missing or duplicated
		/// attribute is cached as None too, so reflection runs once per dialect. For example,
		/// Oracle9i yields Oracle.
		/// </summary>
		public static DialectFamily GetFamilyByDialect(DialectTypes a_dialect)
		{
			DialectFamily family;
			lock (Sm_dctDialectFamilyMappings)
			{
				if (!Sm_dctDialectFamilyMappings.TryGetValue(a_dialect, out family))
				{
					family = DialectFamily.None;
					object[] oAttributes = typeof(DialectTypes).GetField(a_dialect.ToString()).GetCustomAttributes(typeof (DialectFamilyAttribute), true);
					if (oAttributes.Length == 1)
					{
						DialectFamilyAttribute dialectFamilyAttribute = oAttributes[0] as DialectFamilyAttribute;
						if (dialectFamilyAttribute != null)
							family = dialectFamilyAttribute.Family;
					}
					Sm_dctDialectFamilyMappings.Add(a_dialect, family);
				}
			}
			return family;
		}


        /// <summary>
        /// Checks run in a fixed order and the first match wins. For example,
        /// "Provider=SQLOLEDB;Data Source=s;Initial Catalog=d" gives SqlOleDB, "Data
        /// Source=alias;User ID=u" gives Oracle, and "Server=h;Database=d" gives MySql.
        /// </summary>
        public static DataSourceTypes RecogniseDataSourceType(string a_strConnectString)
        {
            //rozpoznaje data source type na podstawie ciągu połączenia
            IDictionary dictparams = su.str.ConvertToDictionary(a_strConnectString.ToUpper());
            // Null when there is no PROVIDER key, so the provider comparisons below all fail.
            string strProvider = dictparams.Contains("PROVIDER") ? dictparams["PROVIDER"].ToString().ToUpper() : null;
            // This test comes before the IBMDADB2 check, so a DB2 provider string with both Data
            // Source and Initial Catalog yields SqlOleDB.
            if (dictparams.Contains("DATA SOURCE") && dictparams.Contains("INITIAL CATALOG") && dictparams.Contains("PROVIDER"))
                return DataSourceTypes.SqlOleDB;
			
			if (strProvider == "SQLOLEDB" || strProvider == "MSOLEDBSQL")
				return DataSourceTypes.SqlOleDB;

			if (dictparams.Contains("TRUSTED_CONNECTION") || (dictparams.Contains("INITIAL CATALOG") && dictparams.Contains("DATA SOURCE")))
                return DataSourceTypes.SqlServer;

			if (strProvider == "IBMDADB2")
				return DataSourceTypes.OleDbDb2;

			// Any other provider not matched above falls back to generic OleDb.
			if (dictparams.Contains("PROVIDER"))
                return DataSourceTypes.OleDb;

            if (dictparams.Contains("DSN") || dictparams.Contains("DRIVER"))
                return DataSourceTypes.Odbc;

            // Without a provider, DSN or DRIVER, a lone Data Source key is taken as an Oracle
            // alias.
            if (dictparams.Contains("DATA SOURCE"))
                return DataSourceTypes.Oracle;
            
            if (dictparams.Contains("SERVER"))
                return DataSourceTypes.MySql;

            return DataSourceTypes.None;
        }

		/// <summary>
		/// Stored separately from SourceType and never derived from it. It stays None unless set
		/// here or by the three-argument constructor.
		/// </summary>
		public DialectTypes Dialect
		{
			get { return m_dialectType; }
			set { m_dialectType = value; }
		}
		private DialectTypes m_dialectType = DialectTypes.None;
    }
}
