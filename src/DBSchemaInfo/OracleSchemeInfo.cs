using System;
using Vision.DataAccess.Properties;
using System.Data.OleDb;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Provides information about Oracle database scheme.
	/// </summary>
	public class OracleSchemeInfo : BaseSchemeInfo
	{
		#region Ctor

		/// <summary>
		/// Wraps the given connection in an Oracle OLE DB scheme collector; the connection is
		/// passed on as given.
		/// </summary>
		public OracleSchemeInfo(OleDbConnection a_oleDBConnection)
		{
			m_iSchemeCollector = new OracleOleDbSchemeCollector( a_oleDBConnection );
		}


		/// <summary>
		/// The cast requires DBObjects.ContinueConnection to return an OleDbConnection for these
		/// parameters; any other connection type throws InvalidCastException.
		/// </summary>
		public OracleSchemeInfo(ClientParams a_cpDatabase) : this((OleDbConnection )DBObjects.ContinueConnection(a_cpDatabase, a_cpDatabase) ){}

		#endregion
	}


	/// <summary>
	/// Represent information about Oracle database server.
	/// </summary>
	public class OracleServerInfo : ServerInfo
	{
		#region Ctor

		public OracleServerInfo() : base(){}

		/// <summary>
		/// Create new object based on connection string for Oracle OLEDB provider.
		/// </summary>
		/// <param name="a_strConnectionString">Oracle OLEDB connection string. All connection properties
		/// must be in format name=value, e.g. Server=sqlserver.
		/// </param>
		public OracleServerInfo(string a_strConnectionString)
		{
			// A null or empty string leaves every property at its default.
			if(string.IsNullOrEmpty(a_strConnectionString)) return ;

			// The builder parses names and values, so values containing '=' or ';' (quoted) stay
			// whole, e.g. "Data Source=ora;Password='a;b'" gives the password a;b.
			System.Data.Common.DbConnectionStringBuilder connectionStringParser = new System.Data.Common.DbConnectionStringBuilder();
			connectionStringParser.ConnectionString = a_strConnectionString;
			foreach(string strKey in connectionStringParser.Keys)
			{
			string strValue = Convert.ToString(connectionStringParser[strKey]);
			// Names are matched case-insensitively and trimmed; values are taken as parsed, and
			// unknown names are ignored.
			switch( strKey.ToLower().Trim() ) 
				{
					case "data source": 
					case "server": 
						Name = strValue;
						break;
					case "userid": case "user id": case "uid":
						User = strValue;
						break;
					case "pwd": case "password":
						Password = strValue;
						break;
					// The misspelt key is accepted alongside the correct one.
					case "integerated security": // Windows authorization
					case "integrated security":
						// Only the value "sspi", in any case, turns Windows authorization on; any
						// other value turns it off.
						WindowsAuthorization = ( ( strValue.ToLower() ) == "sspi");
						break;
				}
			}
		}

		public OracleServerInfo(ClientParams a_cpParams) : this(a_cpParams.ConnectString){}


		#endregion


		#region ServerInfo props and methods
		public override ISchemeInfo ShemeInfo 
		{
			get
			{
				// Each read builds a new, unopened connection, so GetOleDBConnectionString must
				// succeed first and throws when User or Password is null.
				return new OracleSchemeInfo( new OleDbConnection( GetOleDBConnectionString() ) );
			}
		}


		public override string GetConnectionString()
		{
			System.Text.StringBuilder connectionStringBuilder = new System.Text.StringBuilder();
			connectionStringBuilder.Append("Data Source=");
			connectionStringBuilder.Append(Name);

			if(WindowsAuthorization)
				connectionStringBuilder.Append(";Integrated Security=SSPI;");
			else
			{
				// Only the case where both are null is rejected; if just one is null it is
				// appended as an empty value.
				if(User==null && Password == null)
					throw new ApplicationException(Resources.WymaganePodanieUzytkownikaI);
				connectionStringBuilder.Append(";User id=");
				connectionStringBuilder.Append( User  );
				connectionStringBuilder.Append(";Password=");
				connectionStringBuilder.Append( Password );
			}

			// A negative ConnectTimeout leaves the setting out, so the provider default applies.
			if(ConnectTimeout >= 0)
				connectionStringBuilder.Append(";Connect Timeout=" ).Append( ConnectTimeout ); 

			return connectionStringBuilder.ToString();
		}

		public override string GetOleDBConnectionString()
		{
			System.Text.StringBuilder connectionStringBuilder = new System.Text.StringBuilder();
			connectionStringBuilder.Append("Provider=OraOLEDB.Oracle;Data Source=");
			connectionStringBuilder.Append(Name);

			// Unlike GetConnectionString, both User and Password are required here, and Windows
			// authorization is never used.
			if(User != null && Password != null)
			{
				connectionStringBuilder.Append(";User Id=").Append( User );
				connectionStringBuilder.Append(";Password=").Append( Password );
				return connectionStringBuilder.ToString();
			}
			else
				throw new System.MemberAccessException(Resources.WymaganeUzupelnienieUzytkown);
		}

		/// <summary>
		/// Creates <see cref="ClientParams"/> object based on current <see cref="OracleServerInfo"/>.
		/// </summary>
		public ClientParams CreateClientParams()
		{
			return new ClientParams(ClientParams.DataSourceTypes.Oracle, GetConnectionString());
		}

		#endregion
	}
}
