using System;
using System.Text;
using System.Diagnostics;
using System.Data;
using System.Data.OleDb;
using System.Collections.Specialized;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Informacje o serwerze
    /// </summary>
    public abstract class ServerInfo : IComparable
    {
        /// <summary>
        ///Informacje o schemacie
        /// </summary>
        public abstract ISchemeInfo ShemeInfo { get; }

        /// <summary>
        /// Zwraca connectionString dla serwera
        /// </summary>
        /// <returns></returns>
        public abstract string GetConnectionString();

        /// <summary>
        /// Zwraca connectionString dla serwera OLE
        /// </summary>
        /// <returns></returns>
        public abstract string GetOleDBConnectionString();

        /// <summary>
        /// Contruktor klasy
        /// </summary>
        /// <param name="a_strServerName">nazwa serwera</param>
        /// <param name="a_strInstanceName">nazwa instancji</param>
        /// <param name="a_strVersion">wersja serwera</param>
        internal ServerInfo(string a_strServerName, string a_strInstanceName, string a_strVersion)
        {
            m_strServerName = a_strServerName;
            m_strServerInstance = a_strInstanceName;
            m_strServerVersion = a_strVersion;
        }

        /// <summary>
        /// Contruktor klasy
        /// </summary>
        internal protected ServerInfo()
        {
        }

        /// <summary>
        /// Contruktor klasy
        /// </summary>
        /// <param name="info">Tablica danych z nazwa serwera, z baza danych i wersja serwera</param>
        internal ServerInfo(byte[] info)
        {
            // Bytes 1-2 hold the payload length as Int16, and the ASCII text starts at offset 3.
            // The text is split into alternating key;value pairs.
            string[] parms = Encoding.ASCII.GetString(info, 3, BitConverter.ToInt16(info, 1)).Split(';');
            for (int i = 0; i < parms.Length; i += 2)
            {
                switch (parms[i].ToLower())
                {
                case "servername": m_strServerName = parms[i + 1]; break;
                // The instance name is stored in DataBase, not Instance, which matches the
                // Obsolete note on Instance.
                case "instancename": m_strDataBase = parms[i + 1]; break;
                case "version": m_strServerVersion = parms[i + 1]; break;
                default: continue;
                }
            }
        }

        /// <summary>
        /// Login (SQL Authorization)
        /// </summary>
        public string User
            {
            get { return m_strUser; }
            // A non-empty login switches to SQL authentication. Clearing the login does not switch
            // back to Windows authentication.
            set { if (value != null && value.Length > 0) WindowsAuthorization = false; m_strUser = value; }
            }

        /// <summary>
        /// Password (SQL Authorization)
        /// </summary>
        public string Password
            {
            get { return m_strPassword; }
            set { m_strPassword = value; }
            }
        private string m_strUser;
        private string m_strPassword;

        /// <summary>
        /// Bazy danych
        /// </summary>
        public string DataBase
            {
            get { return m_strDataBase; }
            set { m_strDataBase = value; }
            }
        private string m_strDataBase;

        /// <summary>
        /// Nazwa serwera
        /// </summary>
        public string Name
            {
            get { return m_strServerName; }
            set { m_strServerName = value; }
            }
        private string m_strServerName;

        /// <summary>
        /// Nazwa instancji
        /// </summary>
        [Obsolete("Instancja bazy danych jest przechowywana we właściwości DataBase")]
        public string Instance
            {
            get { return m_strServerInstance; }
            set { m_strServerInstance = value; }
            }
        private string m_strServerInstance;

        /// <summary>
        /// Wersja serwera
        /// </summary>
        public string Version
            {
            get { return m_strServerVersion; }
            set { m_strServerVersion = value; }
            }
        private string m_strServerVersion;

        /// <summary>
        /// tryb uwierzytelniania
        /// </summary>
        public bool WindowsAuthorization
            {
            get { return m_bAuthorization; }
            set { m_bAuthorization = value; }
            }
        /// <summary>
        /// Authentication defaults to Windows until a login is set.
        /// </summary>
        private bool m_bAuthorization = true;

        /// <summary>
        /// Kolekcja z nazwami baz danych
        /// </summary>
        public StringCollection Catalogs
            {
            // The catalog list is loaded lazily on first read, which opens an OLE DB connection.
            get { if (m_colstrCatalogs == null) m_colstrCatalogs = GetCatalogs(); return m_colstrCatalogs; }
            set { m_colstrCatalogs = value; }
            }
        private StringCollection m_colstrCatalogs;

        /// <summary>
        /// timeout podczas nawiazywania polaczenia w sekundach. Domyslnie jak nie ustawione to nie informuje connectionString.
        /// </summary>
        public int ConnectTimeout
            {
            get { return m_nConnectTimeout; }
            set { m_nConnectTimeout = value; }
            } private int m_nConnectTimeout = -1;

        /// <summary>
        /// Names and values of a connection string, alternately: each ';'-separated entry is split
        /// at its first '=', so a value may hold '=' (but not ';'); an entry without '=' gets an
        /// empty value.
        /// </summary>
        protected static string[] SplitConnectionString(string a_strConnectionString)
        {
            string[] arrEntries = a_strConnectionString.Split(';');
            string[] arrParts = new string[arrEntries.Length * 2];
            for (int nIdx = 0; nIdx < arrEntries.Length; nIdx++)
            {
                int nEq = arrEntries[nIdx].IndexOf('=');
                arrParts[2 * nIdx] = nEq < 0 ? arrEntries[nIdx] : arrEntries[nIdx].Substring(0, nEq);
                arrParts[2 * nIdx + 1] = nEq < 0 ? string.Empty : arrEntries[nIdx].Substring(nEq + 1);
            }
            return arrParts;
        }

        /// <summary>
        /// /Metoda przyjmuje nazwę serwera bazy danych i zwraca
		/// /collections<String> w którym znajdą się wszystkie bazy danych
		/// /zlokalizowane na tym serwerze.
        /// </summary>
        /// <returns>kolekcja nazw baz danych znajdujacych sie na serwerze</returns>
        protected virtual StringCollection GetCatalogs()
        {
            StringCollection coll = new StringCollection();
            try
            {
                DataTable dtbl = null;
                using (OleDbConnection conn = new OleDbConnection(GetOleDBConnectionString()))
                {
                    conn.Open();
                    dtbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, null);
                }
                if (dtbl != null)
                {
                    foreach (DataRow row in dtbl.Rows)
                    {
                        // Column 0 of the OLE DB Catalogs schema table is the catalog name.
                        coll.Add((string)row[0]);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message, Resources.BrakMozliwosciPobraniaSchem);
                // Every failure is logged and then rethrown as an ApplicationException, with the
                // original as its inner exception.
                throw new ApplicationException(e.Message, e);
            }
            return coll;
        }

        #region IComparable Members

        /// <summary>
        /// Metoda określa czy obiekt ServerInfo jest większy, mniejszy lub
		/// /równy nazwie bazy wskazywanej przez parametr wejściowy.
        /// </summary>
        /// <param name="obj">Obiekt z którym nastąpi porównanie</param>
        public int CompareTo(object obj)
        {
            // This throws if obj is not a ServerInfo. Names are compared with the
            // culture-sensitive string CompareTo.
            return Name.CompareTo(((ServerInfo)obj).Name);
        }

        #endregion
    }
}
