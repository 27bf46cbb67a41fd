/*
 * Turns SQL Server connection settings into a ServerInfo and back into connection strings. The
 * string constructor parses an existing connection string into Name, DataBase, User, Password,
 * WindowsAuthorization and ConnectTimeout. GetConnectionString and BuildOleDbConnectionString then
 * rebuild provider-specific strings from those properties. ShemeInfo and GetCatalogs reach the
 * server through the OLE DB form.
 */
using System;
using System.Text;
using System.Data.OleDb;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Informacje o serwerze SQL
    /// </summary>
    public class SqlServerInfo : ServerInfo
    {
        #region Constructors
        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        public SqlServerInfo()
            : base()
        {
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_cpParams">parametry klienta</param>
        public SqlServerInfo(ClientParams a_cpParams)
            : this(a_cpParams.ConnectString)
        {
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_strConnectionString">Connection string</param>
        public SqlServerInfo(string a_strConnectionString)
        {
            // A null or empty string leaves the defaults in place: WindowsAuthorization true and
            // ConnectTimeout -1.
            if (!string.IsNullOrEmpty(a_strConnectionString))
            {
                // Alternating key/value parts; a value containing ';' still splits its entry in two.
                string[] parts = SplitConnectionString(a_strConnectionString);
                // Parts alternate between key and value, so the loop steps by two. Keys not listed
                // below are ignored.
                for (int i = 0; i < parts.Length; i += 2)
                {
                    // Only the key is lower-cased and trimmed, so " Server " matches. Values are
                    // kept exactly as written.
                    switch (parts[i].ToLower().Trim())
                    {
                        case "data source":
                        case "server":
                        case "address":
                        case "addr":
                        case "network address": Name = parts[i + 1]; continue;
                        case "initial catalog":
                        case "database": DataBase = parts[i + 1]; continue;
                        case "userid":
                        case "user id":
                        case "user":
                        case "uid":
                        // The User setter clears WindowsAuthorization for a non-empty value, so
                        // entry order matters. "Integrated Security=true;User Id=sa" ends with
                        // false. "User Id=sa;Integrated Security=true" ends with true.
                        case "id": User = parts[i + 1]; continue;
                        case "password":
                        case "pwd": Password = parts[i + 1]; continue;
                        case "integrated security":
                            // The value is lower-cased but not trimmed. "SSPI" and "True" give
                            // true, while " true" or "yes" give false here.
                            WindowsAuthorization = parts[i + 1].ToLower() == "sspi" || parts[i + 1].ToLower() == "true";
                            continue;
                        case "trusted_connection":
                            WindowsAuthorization = parts[i + 1].ToLower() == "true" || parts[i + 1].ToLower() == "yes";
                            continue;
                        // int.Parse throws on an empty or non-numeric value, for example "Connect
                        // Timeout=".
                        case "connect timeout": ConnectTimeout = int.Parse(parts[i + 1]); break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_arrData">Dane o serwerze</param>
        internal SqlServerInfo(byte[] a_arrData)
            : base(a_arrData)
        {
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="a_strServerName">Nazwa serwera</param>
        /// <param name="a_strInstanceName">Instancja</param>
        /// <param name="a_strVersion">Wersja</param>
        internal SqlServerInfo(string a_strServerName, string a_strInstanceName, string a_strVersion)
            : base(a_strServerName, a_strInstanceName, a_strVersion)
        {
        }

        /// <summary>
        /// Informacje o schemacie
        /// </summary>
        public override ISchemeInfo ShemeInfo
        {
            // Each read builds new connections and a new collector; nothing is cached. One
            // collector is built for the MSOLEDBSQL provider and one for SQLOLEDB, in that order.
            get {
                CompositeSchemeCollector collector = new CompositeSchemeCollector(new ISchemeCollector[] {
                                    new SqlServerOleDbSchemeCollector(new OleDbConnection(BuildOleDbConnectionString("MSOLEDBSQL"))),
                                    new SqlServerOleDbSchemeCollector(new OleDbConnection(BuildOleDbConnectionString("SQLOLEDB")))
                });
                return new SqlServerSchemeInfo(collector);
            }
        }

        /// <summary>
        /// Zwraca connection string dla SQLServer*
        /// </summary>
        /// <returns> connection string</returns>
        public override string GetConnectionString()
        {
            StringBuilder sbConnStr = new StringBuilder();
            sbConnStr.Append("Data Source=");
            sbConnStr.Append(Name);
            // A DataBase that is null, empty or "MSSQLSERVER" writes no Initial Catalog. For
            // example, Name "srv" with Windows authentication gives "Data Source=srv;Integrated
            // Security=SSPI;".
            if (DataBase != null && DataBase.Length > 0 && DataBase != "MSSQLSERVER")
            {
                sbConnStr.Append(";Initial Catalog=");
                sbConnStr.Append(DataBase);
            }

            if (WindowsAuthorization)
                sbConnStr.Append(";Integrated Security=SSPI;");
            else
            {
                // Only a null User is rejected; an empty one passes. A null Password simply omits
                // the key, so User "sa" gives "Data Source=srv;User Id=sa".
                if (User == null)
                    throw new ApplicationException(Properties.Resources.WymaganePodanieUzytkownikaI);
                sbConnStr.Append(";User Id=").Append(User);
                if (Password != null)
                    sbConnStr.Append(";Password=").Append(Password);
            }
            // The default of -1 leaves the timeout out, while 0 is written.
            if (ConnectTimeout >= 0)
                sbConnStr.Append(";Connect Timeout=").Append(ConnectTimeout);
            return sbConnStr.ToString();
        }

        /// <summary>
        /// Zwraca connection string dla OleDb
        /// </summary>
        /// <returns>Connection string dla OleDb</returns>
        public override string GetOleDBConnectionString()
        {
            // Same settings as GetConnectionString, wrapped for the MSOLEDBSQL OLE DB provider.
            return BuildOleDbConnectionString("MSOLEDBSQL");
        }

        /// <summary>
        /// Buduje connection string dla OleDB
        /// </summary>
        /// <param name="a_oleProvider">Provider</param>
        /// <returns>Connection string dla OleDB</returns>
        string BuildOleDbConnectionString(string a_oleProvider)
        {
            // The comparison is ordinal and case-sensitive, so only the exact "localhost" is
            // replaced; "LOCALHOST" is passed through.
            StringBuilder sbConnStr
                = new StringBuilder("Provider=" + a_oleProvider + ";Data Source=");
            // localhost zastępowany jest nazwą komputera
            if (string.Equals("localhost", Name))
                sbConnStr.Append(System.Environment.MachineName);
            else
                sbConnStr.Append(Name);

            // Unlike GetConnectionString, an empty DataBase still writes ";Initial Catalog=" with
            // an empty value.
            if (DataBase != null && DataBase != "MSSQLSERVER")
            {
                sbConnStr.Append(";Initial Catalog=").Append(DataBase);
            }

            // Windows authentication returns early, so User and Password are never written.
            if (WindowsAuthorization)
                return sbConnStr.Append(";Integrated Security=SSPI;").ToString();

            // add the user/password here:
            if (User == null)
                throw new MemberAccessException(Properties.Resources.WymaganeUzupelnienieUzytkown);
            // A missing User throws MemberAccessException here, but ApplicationException in
            // GetConnectionString.
            sbConnStr.Append(";User Id=").Append(User);
            if (Password != null)
                sbConnStr.Append(";Password=").Append(Password);

            return sbConnStr.ToString();
        }

        /// <summary>
        /// Tworzy parametry klienta dla informacji o serwerze
        /// </summary>
        public ClientParams CreateClientParams()
        {
            // Built from GetConnectionString, so it throws in the same cases.
            return new ClientParams(ClientParams.DataSourceTypes.SqlServer, GetConnectionString());
        }
    }
}
