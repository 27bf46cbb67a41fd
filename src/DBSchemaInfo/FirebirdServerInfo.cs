/*
 * Holds Firebird connection settings, parses them from a connection string and writes them back as
 * one. The string constructor fills the base properties (Name, DataBase, User, Password,
 * ConnectTimeout) and the Firebird-specific ones here from recognized keys, and
 * GetConnectionString emits keys that the parser reads back once lower-cased, so a parsed string
 * can be rebuilt. ShemeInfo gives schema access on a new FbConnection built from that string.
 */
using System;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{
    public class FirebirdServerInfo : ServerInfo
    {       
        public string Port { get; private set; }
        public string Dialect { get; private set; }
        public string Charset { get; private set; }
        public string Role { get; private set; }
        public string Pooling { get; private set; }
        public string MinPoolSize { get; private set; }
        public string MaxPoolSize { get; private set; }
        public string PacketSize { get; private set; }
        public string ServerType { get; private set; }

        /// <summary>
        /// Every read builds a new FbConnection and a new FirebirdSchemeInfo.
        /// </summary>
        public override ISchemeInfo ShemeInfo
        {
            get
            {
                return new FirebirdSchemeInfo(new FbConnection(GetConnectionString()),"user id");
            }
        }

        public  FirebirdServerInfo()
        {
        }

        /// <summary>
        /// Delegates to the string constructor with the parameters' connect string.
        /// </summary>
        public FirebirdServerInfo(ClientParams a_cpParams):this(a_cpParams.ConnectString)
        {
        }

        /// <summary>
        /// Each ';'-separated entry is split at its first '=' only, so keys and values alternate
        /// and a value may hold '='.
        /// </summary>
        public FirebirdServerInfo(string a_strConnectionString)
        {
            // A null or empty string leaves every property at its default.
            if (string.IsNullOrEmpty(a_strConnectionString))
            {
                return;
            }
            var l_coll = SplitConnectionString(a_strConnectionString);
            // Keys sit at even indexes with their values right after; keys are matched lower-cased
            // and trimmed, values are taken as they are, and unrecognized keys are ignored.
            for (int i = 0; i < l_coll.Length; i += 2)
            {
                switch (l_coll[i].ToLower().Trim())
                {
                    case "datasource":
                        Name = l_coll[i + 1];
                        break;

                    case "database":
                        DataBase = l_coll[i + 1];
                        break;

                    case "user id":
                        User = l_coll[i + 1];
                        break;

                    case "password":
                        Password = l_coll[i + 1];
                        break;

                    case "connection lifetime":
                        // int.Parse throws on a non-numeric value, ending construction.
                        ConnectTimeout = int.Parse(l_coll[i + 1]);
                        break;

                    case "port":
                        Port = l_coll[i + 1];
                        break;

                    case "dialect":
                        Dialect = l_coll[i + 1];
                        break;

                    case "charset":
                        Charset = l_coll[i + 1];
                        break;

                    case "role":
                        Role = l_coll[i + 1];
                        break;

                    case "pooling":
                        Pooling = l_coll[i + 1];
                        break;

                    case "minpoolsize":
                        MinPoolSize = l_coll[i + 1];
                        break;

                    case "maxpoolsize":
                        MaxPoolSize = l_coll[i + 1];
                        break;

                    case "packet size":
                        PacketSize = l_coll[i + 1];
                        break;

                    case "servertype":
                        ServerType = l_coll[i + 1];
                        break;
                }
            }
        }

        public override string GetConnectionString()
        {
            // DataSource, Database, user id and Password are always written, the rest only when
            // set.
            StringBuilder sb = new StringBuilder();
            sb.Append("DataSource=");
            sb.Append(Name);
            sb.Append(";Database=");
            sb.Append(DataBase);

            // Throws only when both are null; if just one is null, it is written as an empty
            // value.
            if (User == null && Password == null)
            {
                throw new ApplicationException(Resources.WymaganePodanieUzytkownikaI);
            }
            
            sb.Append(";user id=");
            sb.Append(User);
            sb.Append(";Password=");
            sb.Append(Password);

            // A negative ConnectTimeout leaves the entry out.
            if (ConnectTimeout >= 0)
            {
                sb.Append(";Connection lifetime=").Append(ConnectTimeout);
            }

            if (!string.IsNullOrEmpty(Port))
            {
                sb.Append(";Port=").Append(Port);
            }
            if (!string.IsNullOrEmpty(Dialect))
            {
                sb.Append(";Dialect=").Append(Dialect);
            }
            if (!string.IsNullOrEmpty(Charset))
            {
                sb.Append(";Charset=").Append(Charset);
            }
            if (!string.IsNullOrEmpty(Role))
            {
                sb.Append(";Role=").Append(Role);
            }
            if (!string.IsNullOrEmpty(Pooling))
            {
                sb.Append(";Pooling=").Append(Pooling);
            }
            if (!string.IsNullOrEmpty(MinPoolSize))
            {
                sb.Append(";MinPoolSize=").Append(MinPoolSize);
            }
            if (!string.IsNullOrEmpty(MaxPoolSize))
            {
                sb.Append(";MaxPoolSize=").Append(MaxPoolSize);
            }
            if (!string.IsNullOrEmpty(PacketSize))
            {
                sb.Append(";Packet Size=").Append(PacketSize);
            }
            if (!string.IsNullOrEmpty(ServerType))
            {
                sb.Append(";ServerType=").Append(ServerType);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The OLE DB form is the same string as the native one.
        /// </summary>
        public override string GetOleDBConnectionString()
        {
            return GetConnectionString();
        }
    }
}
