using System;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using Vision.DataAccess;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class OracleManagedServerInfo : ServerInfo
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="OracleManagedServerInfo"/> class.
		/// </summary>
		public OracleManagedServerInfo(): base() { }

		/// <summary>
		/// Creates a new instance of the <see cref="OracleManagedServerInfo"/> class.
		/// </summary>
		public OracleManagedServerInfo(string a_strConnectionString): base()
		{
			if (string.IsNullOrEmpty(a_strConnectionString))
				return;

			OracleConnectionStringBuilder oStringBuilder = new OracleConnectionStringBuilder(a_strConnectionString);

			// UserID is upper-cased so it matches Oracle's stored owner names, which are later
			// used as schema restrictions.
			User = oStringBuilder.UserID.ToUpper();
			Password = oStringBuilder.Password;
			Name = oStringBuilder.DataSource;
			// An empty password is treated as Windows authorization.
			WindowsAuthorization = string.IsNullOrEmpty(Password);
			ConnectTimeout = oStringBuilder.ConnectionTimeout;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="OracleManagedServerInfo"/> class.
		/// </summary>
		public OracleManagedServerInfo(ClientParams a_cpParams): this(a_cpParams.ConnectString)
		{
		}
		#endregion

		#region Overriding base class methods

		/// <summary>
		/// Gets scheme information for the server.
		/// </summary>
		public override ISchemeInfo ShemeInfo
		{
			// A new connection and scheme info are built on each read, with User passed as the
			// owner for restrictions.
			get {return new OracleMangedSchemeInfo(new OracleConnection(GetConnectionString()), User);}
		}

		/// <summary>
		/// Gets a connection string generated from the current server information.
		/// </summary>
		public override string GetConnectionString()
		{
			StringBuilder oConnectionStringBuilder = new StringBuilder();

			oConnectionStringBuilder.Append("Data Source=");
			oConnectionStringBuilder.Append(Name);
			//Always check User & Password values
			if (User == null && Password == null)
				throw new ApplicationException(Resources.WymaganePodanieUzytkownikaI);

			oConnectionStringBuilder.Append(";User id=");
			oConnectionStringBuilder.Append(User);

			oConnectionStringBuilder.Append(";Password=");
			oConnectionStringBuilder.Append(Password);

			// A negative ConnectTimeout leaves the setting out, so the provider's default applies.
			if (ConnectTimeout >= 0)
				oConnectionStringBuilder.Append(";Connection Timeout=").Append(ConnectTimeout);

			return oConnectionStringBuilder.ToString();
		}

		/// <summary>
		/// Gets OLE DB connection string generated from the current server information.
		/// </summary>
		public override string GetOleDBConnectionString()
		{
			// The managed client string is returned unchanged, so callers receive the same text
			// from both methods.
			return GetConnectionString();
		}

		/// <summary>
		/// Creates <see cref="ClientParams"/> object according to the server information.
		/// </summary>
		public ClientParams CreateClientParams()
		{
			return new ClientParams(ClientParams.DataSourceTypes.OracleManaged, GetConnectionString());
		}
		#endregion
	}
}
