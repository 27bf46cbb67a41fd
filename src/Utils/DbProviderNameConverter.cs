/*
 * Converts between the library's data source enumeration and ADO.NET invariant provider names, in
 * both directions. The mapping is many-to-one toward invariant names, so a round trip can change
 * the value. For example, SqlServer2005 becomes "System.Data.SqlClient", which maps back to
 * SqlServer2008. The four OLE DB variants likewise come back as OleDb. Both directions throw
 * ArgumentOutOfRangeException on anything they cannot place, so callers get either a mapped value
 * or an exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Vision.DataAccess.Utils
{
	public static class DbProviderNameConverter
	{
		#region *** Nested type

		/// <summary>
		/// Invariant names are consts so the reverse switch can use them directly as case labels.
		/// </summary>
		[SuppressMessage( "Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses" )]
		static class InvariantProviderName
		{
			internal const String SYSTEM_DATA_SQL_CLIENT					= "System.Data.SqlClient";
			internal const String SYSTEM_DATA_ORACLE_CLIENT					= "System.Data.OracleClient";
			internal const String SYSTEM_DATA_OLEDB							= "System.Data.OleDb";
			internal const String SYSTEM_DATA_ODBC							= "System.Data.Odbc";
			internal const String FIREBIRD_SQL_DATA_FIREBIRD_CLIENT			= "FirebirdSql.Data.FirebirdClient";
			internal const String IBM_DATA_DB2								= "IBM.Data.DB2";
			internal const String MYSQL_DATA_MYSQL_CLIENT					= "MySql.Data.MySqlClient";
			internal const String NPGSQL									= "Npgsql";
			internal const String ORACLE_DATA_ACCESS_CLIENT					= "Oracle.DataAccess.Client";
		}

		#endregion

		/// <summary>
		/// A string naming an enum member, in any letter case, is converted. Any other string,
		/// including an invariant name or null, is returned unchanged.
		/// </summary>
		public static String ToInvariantProviderName( String a_providerName )
		{
			ClientParams.DataSourceTypes providerType;

			// TryParse also accepts numeric text; a number that matches no listed member reaches
			// the default case below and throws.
			if ( Enum.TryParse( a_providerName, true, out providerType ) )
			{
				return ToInvariantProviderName( providerType );
			}
			
			return a_providerName;
		}

		public static String ToInvariantProviderName( ClientParams.DataSourceTypes a_providerType )
		{
			switch ( a_providerType )
			{
				case ClientParams.DataSourceTypes.SqlServer:
				case ClientParams.DataSourceTypes.SqlServer2000:
				case ClientParams.DataSourceTypes.SqlServer2005:
				case ClientParams.DataSourceTypes.SqlServer2008:
					return InvariantProviderName.SYSTEM_DATA_SQL_CLIENT;
		
				case ClientParams.DataSourceTypes.Oracle:
					return InvariantProviderName.SYSTEM_DATA_ORACLE_CLIENT;
		
				case ClientParams.DataSourceTypes.OracleManaged:
					return InvariantProviderName.ORACLE_DATA_ACCESS_CLIENT;
		
				case ClientParams.DataSourceTypes.OleDb:
				case ClientParams.DataSourceTypes.SqlOleDB:
				case ClientParams.DataSourceTypes.OleDbDb2:
				case ClientParams.DataSourceTypes.MsAccess:
					return InvariantProviderName.SYSTEM_DATA_OLEDB;
		
				case ClientParams.DataSourceTypes.Odbc:
					return InvariantProviderName.SYSTEM_DATA_ODBC;
		
				case ClientParams.DataSourceTypes.Firebird:
					return InvariantProviderName.FIREBIRD_SQL_DATA_FIREBIRD_CLIENT;
		
				case ClientParams.DataSourceTypes.IbmDb2v8:
					return InvariantProviderName.IBM_DATA_DB2;
		
				case ClientParams.DataSourceTypes.Postgres_npgsql:
					return InvariantProviderName.NPGSQL;
		
				case ClientParams.DataSourceTypes.MySql:
					return InvariantProviderName.MYSQL_DATA_MYSQL_CLIENT;
		
				// MongoDB has no ADO.NET invariant name, so the enum name itself is returned. The
				// reverse switch does not recognise it, but AnyProviderNameToVisionDataSourceTypes
				// still resolves it through the enum parse.
				case ClientParams.DataSourceTypes.MongoDB:
					return "MongoDB";
		
				// None is listed explicitly so that it throws, just as an unknown value does.
				case ClientParams.DataSourceTypes.None:
				default:
					throw new ArgumentOutOfRangeException( "a_providerType", a_providerType, null );
			} // switch
		}

		/// <summary>
		/// Enum names are tried first and case-insensitively; only if that fails is the text
		/// treated as an invariant name. For example, "sqlserver2005" yields SqlServer2005, while
		/// "System.Data.SqlClient" falls through and yields SqlServer2008.
		/// </summary>
		public static ClientParams.DataSourceTypes AnyProviderNameToVisionDataSourceTypes( String a_anyProviderName )
		{
			ClientParams.DataSourceTypes visionDataSourceType;

			if ( Enum.TryParse( a_anyProviderName, true, out visionDataSourceType ) ) 
			{
				return visionDataSourceType;
			}

			return InvariantNameToVisionDataSourceTypes( a_anyProviderName );
		}

		/// <summary>
		/// The string switch is case-sensitive. "npgsql" therefore does not match "Npgsql", and a
		/// null name reaches the default case.
		/// </summary>
		public static ClientParams.DataSourceTypes InvariantNameToVisionDataSourceTypes( String a_invariantProviderName )
		{
			switch ( a_invariantProviderName )
			{
				// Every SQL Server enum value maps to this one name, so the newest listed version
				// is the one returned.
				case InvariantProviderName.SYSTEM_DATA_SQL_CLIENT:
					return ClientParams.DataSourceTypes.SqlServer2008;
		
				case InvariantProviderName.SYSTEM_DATA_ORACLE_CLIENT:
					return ClientParams.DataSourceTypes.Oracle;
		
				case InvariantProviderName.ORACLE_DATA_ACCESS_CLIENT:
					return ClientParams.DataSourceTypes.OracleManaged;
		
				case InvariantProviderName.SYSTEM_DATA_OLEDB:
					return ClientParams.DataSourceTypes.OleDb;
		
				case InvariantProviderName.SYSTEM_DATA_ODBC:
					return ClientParams.DataSourceTypes.Odbc;
		
				case InvariantProviderName.MYSQL_DATA_MYSQL_CLIENT:
					return ClientParams.DataSourceTypes.MySql;
		
				case InvariantProviderName.NPGSQL:
					return ClientParams.DataSourceTypes.Postgres_npgsql;
		
				case InvariantProviderName.FIREBIRD_SQL_DATA_FIREBIRD_CLIENT:
					return ClientParams.DataSourceTypes.Firebird;
		
				case InvariantProviderName.IBM_DATA_DB2:
					return ClientParams.DataSourceTypes.IbmDb2v8;
				
				default:		
					// Unlike the enum overload, this passes a message that repeats the rejected
					// name.
					throw new ArgumentOutOfRangeException( "a_invariantProviderName", a_invariantProviderName, "Not recognized invariant provider name: " + a_invariantProviderName );
			} // switch
		}

	}

}
