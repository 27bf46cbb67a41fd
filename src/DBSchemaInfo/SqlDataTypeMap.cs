/*
 * Builds one fixed catalogue of column types for each of seven database families and answers three
 * kinds of lookup against it. It maps a provider type name or numeric type index to a .NET type,
 * picks a family map from a data-source setting or OLE DB provider tag, and lists the type entries
 * a dialect may offer. The static constructor creates seven private instances, and each fills its
 * read-only DbTypes list and then its own hashtable, keyed both by lowercased name and by
 * SchemaDataTypeIdx. After that start-up, the lookup methods only read these tables, except the
 * dialect lookup, which filters into a new list. DbTypeInfo carries one entry's flags, and its
 * Clone lets the Postgres builder derive array variants from base entries.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Vision.DataAccess.Properties;
namespace Vision.DataAccess.DBSchemaInfo
{
	#region SqlDataTypeMap
	/// <summary>
	/// This class provides a mappings between the .NET DB type 
	/// and its provider.
	/// </summary>
	public class SqlDataTypeMap 
	{
		#region Inner Class: DbTypeInfo
		/// <summary>
		/// This class holds information that concerns specific DB type, 
		/// such as type name, sql/oracle type, etc.
		/// </summary>
		public class DbTypeInfo : ICloneable
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="DbTypeInfo"/> class.
			/// </summary>
			/// <param name="a_name">A_name.</param>
			/// <param name="a_schemaDataTypeIdx">A_schema data type idx.</param>
			/// <param name="a_netType">A_net type.</param>
			/// <param name="a_providerType">A_provider type.</param>
			/// <param name="a_providerTypeName">Name of the A_provider type.</param>
			/// <param name="a_dbType">Type of the A_db.</param>
			/// <param name="a_needsLength">if set to <c>true</c> [A_needs length].</param>
			/// <param name="a_needsPrecision">if set to <c>true</c> [A_needs precision].</param>
			/// <param name="a_newScale">if set to <c>true</c> [A_new scale].</param>
			/// <param name="a_dialect">The A_dialect.</param>
			public DbTypeInfo ( string a_name, int a_schemaDataTypeIdx, Type a_netType , 
				int a_providerType , string a_providerTypeName,  System.Data.DbType a_dbType, 
				bool a_needsLength, bool a_needsPrecision , bool a_newScale, ClientParams.DialectTypes a_dialect, int? a_maxLength)
			{
				// Every other parameterised constructor ends here. The narrower overloads pass
				// false for the flags they omit and null for MaxLength, so an entry built through
				// them needs no length, precision or scale unless an object initializer sets the
				// flag afterwards. The a_newScale argument is what fills NeedsScale. IsInsertable
				// is not a parameter and keeps its field default of true.
				this.Name               = a_name;
				this.SchemaDataTypeIdx = a_schemaDataTypeIdx;
				this.NetType            = a_netType;
				this.ProviderType       = a_providerType;
				this.ProviderTypeName   = a_providerTypeName;
				this.DbType             = a_dbType;
				this.NeedsLength        = a_needsLength;
				this.NeedsPrecision     = a_needsPrecision;
				this.NeedsScale         = a_newScale;
				this.Dialect            = a_dialect;
				// MaxLength stays null unless the int overload or an initializer supplies a value.
				// In the shown tables only the SQL Server text, ntext and xml entries and three MS
				// Access entries carry one.
				this.MaxLength          = a_maxLength;
			}
			/// <summary>
			/// Initializes a new instance of the <see cref="DbTypeInfo"/> class.
			/// </summary>
			/// <param name="a_name">A_name.</param>
			/// <param name="a_schemaDataTypeIdx">A_schema data type idx.</param>
			/// <param name="a_netType">A_net type.</param>
			/// <param name="a_providerType">A_provider type.</param>
			/// <param name="a_providerTypeName">Name of the A_provider type.</param>
			/// <param name="a_dbType">Type of the A_db.</param>
			/// <param name="a_dialect">The A_dialect.</param>
			public DbTypeInfo ( string a_name, int a_schemaDataTypeIdx, Type a_netType , 
				int a_providerType , string a_providerTypeName,  System.Data.DbType a_dbType, 
				ClientParams.DialectTypes a_dialect)
				: this ( a_name, a_schemaDataTypeIdx, a_netType, a_providerType,
				a_providerTypeName, a_dbType, false, false, false, a_dialect, default(int?))
			{
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="DbTypeInfo"/> class.
			/// </summary>
			/// <param name="a_name">A_name.</param>
			/// <param name="a_schemaDataTypeIdx">A_schema data type idx.</param>
			/// <param name="a_netType">A_net type.</param>
			/// <param name="a_providerType">A_provider type.</param>
			/// <param name="a_providerTypeName">Name of the A_provider type.</param>
			/// <param name="a_dbType">Type of the A_db.</param>
			/// <param name="a_dialect">The A_dialect.</param>
			public DbTypeInfo(string a_name, int a_schemaDataTypeIdx, Type a_netType,
				int a_providerType, string a_providerTypeName, System.Data.DbType a_dbType,
				ClientParams.DialectTypes a_dialect, int a_maxLength)
				: this(a_name, a_schemaDataTypeIdx, a_netType, a_providerType,
				a_providerTypeName, a_dbType, false, false, false, a_dialect, a_maxLength)
			{
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="DbTypeInfo"/> class.
			/// </summary>
			/// <param name="a_name">A_name.</param>
			/// <param name="a_schemaDataTypeIdx">A_schema data type idx.</param>
			/// <param name="a_netType">A_net type.</param>
			/// <param name="a_providerType">A_provider type.</param>
			/// <param name="a_providerTypeName">Name of the A_provider type.</param>
			/// <param name="a_needsLength">if set to <c>true</c> [A_needs length].</param>			
			/// <param name="a_dbType">Type of the A_db.</param>
			/// <param name="a_dialect">The A_dialect.</param>
			public DbTypeInfo ( string a_name, int a_schemaDataTypeIdx, Type a_netType , 
				int a_providerType , string a_providerTypeName,  System.Data.DbType a_dbType, 
				bool a_needsLength,  ClientParams.DialectTypes a_dialect)
				: this ( a_name, a_schemaDataTypeIdx, a_netType, a_providerType,
				a_providerTypeName, a_dbType, a_needsLength, false, false, a_dialect, default(int?))
			{
			}
			/// <summary>
			/// Initializes a new instance of the <see cref="DbTypeInfo"/> class.
			/// </summary>
			/// <param name="a_name">A_name.</param>
			/// <param name="a_schemaDataTypeIdx">A_schema data type idx.</param>
			/// <param name="a_netType">A_net type.</param>
			/// <param name="a_providerType">A_provider type.</param>
			/// <param name="a_providerTypeName">Name of the A_provider type.</param>
			/// <param name="a_dbType">Type of the A_db.</param>
			/// <param name="a_needsPrecision">if set to <c>true</c> [A_needs precision].</param>			
			/// <param name="a_newScale">if set to <c>true</c> [A_new scale].</param>			
			/// <param name="a_dialect">The A_dialect.</param>
			public DbTypeInfo ( string a_name, int a_schemaDataTypeIdx, Type a_netType , 
				int a_providerType , string a_providerTypeName,  System.Data.DbType a_dbType, 
				bool a_needsPrecision , bool a_newScale, ClientParams.DialectTypes a_dialect)
				: this ( a_name, a_schemaDataTypeIdx, a_netType, a_providerType,
				a_providerTypeName, a_dbType, false, a_needsPrecision, 
				a_newScale, a_dialect, default(int?))
			{
			}
			/// <summary>
			/// Gets or sets the type of the db.
			/// </summary>
			/// <value>The type of the db.</value>
			public DbType DbType;
			/// <summary>
			/// Gets or sets the dialect.
			/// </summary>
			/// <value>The dialect.</value>
			public ClientParams.DialectTypes Dialect;
			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string Name;
			/// <summary>
			/// Gets or sets a value indicating whether [needs length].
			/// </summary>
			/// <value><c>true</c> if [needs length]; otherwise, <c>false</c>.</value>
			public bool   NeedsLength;
			/// <summary>
			/// Gets or sets a value indicating whether [needs precision].
			/// </summary>
			/// <value><c>true</c> if [needs precision]; otherwise, <c>false</c>.</value>
			public bool   NeedsPrecision;
			/// <summary>
			/// Gets or sets a value indicating whether [needs scale].
			/// </summary>
			/// <value><c>true</c> if [needs scale]; otherwise, <c>false</c>.</value>
			public bool   NeedsScale;
			/// <summary>
			/// Gets or sets the type of the net.
			/// </summary>
			/// <value>The type of the net.</value>
			public Type   NetType;
			/// <summary>
			/// Gets or sets the type of the provider.
			/// </summary>
			/// <value>The type of the provider.</value>
			public int    ProviderType;
			/// <summary>
			/// Gets or sets the name of the provider type.
			/// </summary>
			/// <value>The name of the provider type.</value>
			public string ProviderTypeName;
			/// <summary>
			/// Gets or sets the index of the schema data type.
			/// </summary>
			/// <value>The index of the schema data type.</value>
			public int    SchemaDataTypeIdx;
			/// <summary>
			/// Gets or sets the length of the max.
			/// </summary>
			/// <value>The length of the max.</value>
			public Nullable<int> MaxLength;
			/// <summary>
			/// Backing field for IsInsertable. Starting at true means an entry counts as insertable
			/// unless a table sets the property to false, which among the shown tables happens only
			/// for the SQL Server timestamp entry.
			/// </summary>
			private bool _isInsertable = true;

			/// <summary>
			/// Gets or sets a value indicating whether this instance is insertable.
			/// </summary>
			/// <value>
			/// 	<c>true</c> if this instance is insertable; otherwise, <c>false</c>.
			/// </value>
			public bool IsInsertable
			{
				get { return this._isInsertable; }
				set { this._isInsertable = value; }
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="DbTypeInfo"/> class.
			/// </summary>
			public DbTypeInfo()
			{
			}
			#region ICloneable Members

			/// <summary>
			/// Creates a new object that is a copy of the current instance.
			/// </summary>
			/// <returns>
			/// A new object that is a copy of this instance.
			/// </returns>
			public object Clone ( )
			{
				// Builds the copy through the parameterless constructor and assigns ten fields one
				// by one. MaxLength is not among them, so the copy has it null, and IsInsertable
				// takes its default of true. The Postgres builder uses this to derive each array
				// entry from its base entry and then overwrite Name and possibly NetType on the
				// copy, leaving the base entry as it was.
				return new DbTypeInfo ( )
					{
						DbType = this.DbType,
						Dialect = this.Dialect,
						Name = this.Name,
						NeedsLength = this.NeedsLength,
						NeedsPrecision = this.NeedsPrecision,
						NeedsScale = this.NeedsScale,
						NetType = this.NetType,
						ProviderType = this.ProviderType,
						ProviderTypeName = this.ProviderTypeName,
						SchemaDataTypeIdx = this.SchemaDataTypeIdx
					};
			}

			#endregion

			/// <summary>
			/// Zwraca reprezentację tekstową bieżącego obiektu.
			/// </summary>
			/// <returns>
			/// Reprezentacja tekstowa bieżącego obiektu.
			/// </returns>
			public override string ToString()
			{
				// Produces a DDL-style label from Name and appends a bracket only when a length or
				// precision is needed. The bracket holds fixed figures, not the entry's MaxLength.
				// Entries that need neither flag, such as int, come back as the bare Name.
				System.Text.StringBuilder builder = new System.Text.StringBuilder(this.Name);
				if(this.NeedsLength || this.NeedsPrecision)
				{
					// The figure written is always 50. For example, the SQL Server varchar entry
					// (NeedsLength) gives "varchar(50)", and the DB2 blob entry, which has
					// NeedsPrecision set, gives "blob(50)".
					builder.Append("(" + 50.ToString() );
					if( this.NeedsScale)
					{
						// Scale is printed only inside the bracket, and always as 0, so decimal
						// with precision and scale gives "decimal(50,0)". An entry with NeedsScale
						// but neither NeedsLength nor NeedsPrecision prints its bare name.
						builder.Append("," + 0.ToString() ); 
					}
					builder.Append(")"); 
				}
				return builder.ToString();
			}
		}
		#endregion
		/// <summary>
		/// Represents a collection of databese type info.
		/// </summary>
		public ReadOnlyCollection<DbTypeInfo> DbTypes;
		/// <summary>
		/// Hashtable containing all provider specific types.
		/// </summary>
		private readonly Hashtable m_hstProviderSpecificTypes = new Hashtable( 60 );
		/// <summary>
		/// a default constructor
		/// </summary>
		private SqlDataTypeMap(){}
		/// <summary>
		/// One instance per database family. Each is assigned only in the static constructor, so it
		/// is built once per application domain, before the class is first used, and readonly keeps
		/// the reference fixed afterwards.
		/// </summary>
		private static readonly SqlDataTypeMap Sm_sqlServerMap;
		private static readonly SqlDataTypeMap Sm_oracleMap;
		private static readonly SqlDataTypeMap Sm_db2Map;
		private static readonly SqlDataTypeMap Sm_postgresMap;
		private static readonly SqlDataTypeMap Sm_mySqlMap;
		private static readonly SqlDataTypeMap Sm_MsAccessMap;
		private static readonly SqlDataTypeMap Sm_FirebirdMap;

		/// <summary>
		/// Gets the <see cref="SqlDataTypeMap"/> instance of SqlServer type.
		/// </summary>
		/// <value>The SqlServer map.</value>
		public static SqlDataTypeMap SqlServerMap
		{
			// Each family getter hands out the shared instance built by the static constructor.
			// Every call returns that same object, not a copy.
			get{ return Sm_sqlServerMap; }
		}
		/// <summary>
		/// Gets the <see cref="SqlDataTypeMap"/> instance of 
		/// Oracle type.
		/// </summary>
		/// <value>The Oracle map.</value>
		public static SqlDataTypeMap OracleMap
		{
			get{ return Sm_oracleMap; }
		}
		/// <summary>
		/// Gets the <see cref="SqlDataTypeMap"/> instance of DB2 type.
		/// </summary>
		/// <value>The DB2 map.</value>
		public static SqlDataTypeMap DB2Map
		{
			get{ return Sm_db2Map; }
		}
		/// <summary>
		/// Gets the <see cref="SqlDataTypeMap"/> instance of 
		/// PostgreSql type.
		/// </summary>
		/// <value>The postgres sql map.</value>
		public static SqlDataTypeMap PostgresSqlMap
		{
			get{ return Sm_postgresMap; }
		}
		/// <summary>
		/// Gets the <see cref="SqlDataTypeMap"/> instance of 
		/// MySql type.
		/// </summary>
		/// <value>The MySql map.</value>
		public static SqlDataTypeMap MySqlMap
		{
			get{ return Sm_mySqlMap; }
		}
		/// <summary>
		/// Gets the <see cref="SqlDataTypeMap"/> instance of 
		/// MS Access 97-2003 
		/// </summary>
		/// <value>The MS access JET 4.0 map.</value>
		public static SqlDataTypeMap MsAccessMap
		{
			get{ return Sm_MsAccessMap; }
		}
		/// <summary>
		/// Gets the <see cref="SqlDataTypeMap"/> instance of 
		/// Firebird type.
		/// </summary>
		/// <value>The Firebird map.</value>
		public static SqlDataTypeMap FirebirdMap
		{
			get{ return Sm_FirebirdMap; }
		}
		#region this: SqlDataTypeMap
		/// <summary>
		///  Gets the <see cref="System.Type" /> of the specified DB type.
		/// </summary>
		/// <value>A <see cref="System.Type" />.</value>
		public System.Type this[int a_nDataType]
		{
			// Looks up by the numeric SchemaDataTypeIdx. Several entries of one family often share
			// an index, and the builders write keys in list order, so the entry added last wins.
			// On SqlServerMap, index 130 is shared by nchar through datetimeoffset and returns
			// typeof(DateTimeOffset). An index with no entry returns null, because a Hashtable
			// yields null for a missing key.
			get{ return (System.Type)m_hstProviderSpecificTypes[ a_nDataType ]; }
		}
		#endregion
		#region this: SqlDataTypeMap2
		/// <summary>
		///  Gets the <see cref="System.Type" /> of the specified DB type.
		/// </summary>
		/// <value>A <see cref="System.Type" />.</value>
		public System.Type this[string a_DataTypeName]
		{
			// Lowercases the name before the lookup so it matches the lowercased keys the builders
			// store. OracleMap["INT"] therefore finds the "int" entry and returns typeof(decimal).
			// An unknown name returns null, and a null name throws when ToLower is called on it.
			get{ return (System.Type)m_hstProviderSpecificTypes[ a_DataTypeName.ToLower() ]; }
		}
		#endregion
		#region Static Methods
		/// <summary>
		/// Returns the mapping type instance. The instance is recognized by provider
		/// extracted from the connection string.
		/// </summary>
		/// <param name="a_clientParams">The client params.</param>
		/// <returns>Map type object.</returns>
		public static SqlDataTypeMap GetProviderMapType( ClientParams a_clientParams )
		{
			// Resolves the map first from the SourceType setting through the source-type overload.
			// Only when that gives null does it fall back to the Provider key of the connection
			// string.
			SqlDataTypeMap ret = GetProviderMapType( a_clientParams.SourceType );
			if (ret != null)
				return ret;

			// GetProvider returns null when the connection string has no Provider key, and the
			// method then returns null as well, so callers must handle a null map.
			string provider = SqlDataTypeMap.GetProvider(a_clientParams.ConnectString);
			if(provider != null)
			{
				// Writes an informational resource message, followed by the provider value, under
				// the DBSchema trace category before trying the OLE DB tag lookup.
				Trace.WriteLine(Resources.Informacje_o_typach_danych_nie0 + provider,"DBSchema");
				// The provider is an OLE DB tag such as SQLOLEDB; an unknown tag yields null.
				return GetProviderMapTypeOleDB(provider);
			}
			// Reached when neither the source type nor a Provider key selected a map.
			return null;
		}
		private static string GetProvider(string a_connectionString)
		{
			// Splits the connection string into key=value segments on ';', scans them in order and
			// returns the first Provider value. Example: "Provider=SQLOLEDB.1;Data Source=srv"
			// gives "SQLOLEDB.1". A null connection string throws on Split.
			string[] splittedConStr = a_connectionString.Split(';');
			foreach(string key in splittedConStr)
			{
				string[] splittedKey = key.Split('=');
				// The key is compared case-insensitively but is not trimmed, so " Provider=x" with
				// a leading space does not match. A segment named provider with no '=' splits into
				// one element, and reading index 1 then throws IndexOutOfRangeException.
				if(splittedKey[0].ToLower() == "provider")
				{
					// Only the text between the first and second '=' is returned, so a value that
					// itself contains '=' is cut at that sign, and surrounding spaces are kept.
					return splittedKey[1];
				}
			}
			// No segment had a provider key; the caller treats this null as "no OLE DB tag to
			// try".
			return null;
		}
		/// <summary>
		/// Gets the provider map type OLEDbType compatible (SqlOledb client string)
		/// </summary>
		/// <param name="a_strOleProvider">The OLE tag.</param>
		/// <returns></returns>
		public static SqlDataTypeMap GetProviderMapTypeOleDB( string a_strOleProvider )
		{
			Exceptions.ThrowIfNull(a_strOleProvider);
			// Compares the tag in upper case, so "sqloledb" and "SQLOLEDB" both select
			// SqlServerMap. Only SQL Server, Oracle and DB2 tags are recognised here; Postgres,
			// MySQL, MS Access and Firebird have no tag in this switch.
			switch( a_strOleProvider.ToUpper( ) )
			{
				case "SQLOLEDB":	
				case "SQLOLEDB.1": 
				case "MSOLEDBSQL":
					return SqlDataTypeMap.SqlServerMap;
				case "ORAOLEDB.ORACLE":
					return SqlDataTypeMap.OracleMap;
				case "DB2OLEDB":    
				case "IBMDADB2":
					return SqlDataTypeMap.DB2Map;
				// Any other tag, including an empty string, returns null rather than throwing.
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets the provider map type.
		/// </summary>
		/// <param name="a_dataSourceType">Tag for dataSource provider</param>
		/// <returns>SqlDataTypeMap class </returns>
		public static SqlDataTypeMap GetProviderMapType ( string a_dataSourceType)
		{
			try
			{
				// Enum.Parse is case-sensitive and accepts either a member name or a numeric
				// string; the parsed value then goes through the enum overload's switch. Example:
				// "MySql" gives MySqlMap, while "mysql" makes Parse throw.
				return GetProviderMapType((ClientParams.DataSourceTypes)System.Enum.Parse(typeof(ClientParams.DataSourceTypes),a_dataSourceType));
			}
			catch(System.Exception)
			{
				// Every failure, including a null, empty or unknown name, becomes null, which the
				// ClientParams overload takes as its signal to try the connection string. A
				// numeric string that names no member still parses, then falls to the switch
				// default and also yields null.
				return null;
			}
		}
		/// <summary>
		/// Gets the provider map type.
		/// </summary>
		/// <param name="a_dataSourceType">Type of the A_data source.</param>
		/// <returns>mapping instance according to provider</returns>
		public static SqlDataTypeMap GetProviderMapType( ClientParams.DataSourceTypes a_dataSourceType )
		{
			Exceptions.ThrowIfNull(a_dataSourceType);
			// Several source types collapse onto one family map: the four SQL Server variants
			// share SqlServerMap, both Oracle variants share OracleMap, and the two DB2 variants
			// share DB2Map.
			switch( a_dataSourceType )
			{
				case ClientParams.DataSourceTypes.SqlServer:
				case ClientParams.DataSourceTypes.SqlServer2000:
				case ClientParams.DataSourceTypes.SqlServer2005:
				case ClientParams.DataSourceTypes.SqlServer2008:
					return SqlDataTypeMap.SqlServerMap;
				case ClientParams.DataSourceTypes.Oracle:	
				case ClientParams.DataSourceTypes.OracleManaged:
					return SqlDataTypeMap.OracleMap;
				case ClientParams.DataSourceTypes.OleDbDb2:
				case ClientParams.DataSourceTypes.IbmDb2v8:
					return SqlDataTypeMap.DB2Map;
				case ClientParams.DataSourceTypes.Postgres_npgsql:
					return SqlDataTypeMap.PostgresSqlMap;
				case ClientParams.DataSourceTypes.MySql:
					return SqlDataTypeMap.MySqlMap;
				case ClientParams.DataSourceTypes.MsAccess:
					return SqlDataTypeMap.MsAccessMap;
				case ClientParams.DataSourceTypes.Firebird:
					return SqlDataTypeMap.FirebirdMap;
				// Any source type not listed above, including a numeric value with no matching
				// member, returns null.
				default:                            
					return null;
			}
		}
		/// <summary>
		/// Represents collection of <see cref="DbTypeInfo"/>
		/// which represents possible database type, that can be use with
		/// given database dialect.
		/// </summary>
		/// <param name="a_dialect">The dialect.</param>
		/// <returns></returns>
		public static ReadOnlyCollection<DbTypeInfo> GetProviderMapType ( ClientParams.DialectTypes a_dialect )
		{
			//get the dict of db types for given dialect
			ReadOnlyCollection<DbTypeInfo> baseColl = null;

			// Picks the full family list for the dialect. MySQL has no case here, so it ends with
			// a null result, and so does None or any other unlisted dialect.
			switch ( a_dialect )
			{
				case ClientParams.DialectTypes.DB2:
					baseColl = SqlDataTypeMap.DB2Map.DbTypes;
					break;
				case ClientParams.DialectTypes.MsSql2000:
				case ClientParams.DialectTypes.MsSql2005:
				case ClientParams.DialectTypes.MsSql2008:
					baseColl = SqlDataTypeMap.SqlServerMap.DbTypes;
					break;
				case ClientParams.DialectTypes.Oracle8i:
				case ClientParams.DialectTypes.Oracle9i:
				case ClientParams.DialectTypes.Oracle10g:
					baseColl = SqlDataTypeMap.OracleMap.DbTypes;
					break;
				case ClientParams.DialectTypes.PostgreSQL:
					baseColl = SqlDataTypeMap.PostgresSqlMap.DbTypes;
					break;
				case ClientParams.DialectTypes.MsAccess2007:
				case ClientParams.DialectTypes.MsAccess2003:
					baseColl = SqlDataTypeMap.MsAccessMap.DbTypes;
					break;
				case ClientParams.DialectTypes.Firebird:
					baseColl = SqlDataTypeMap.FirebirdMap.DbTypes;
					break;
			}

			// Null signals a dialect with no family list; callers must test for it before
			// iterating.
			if (baseColl == null)
				return null;

			var retColl = new List<DbTypeInfo>();
			foreach (DbTypeInfo typeInfo in baseColl)
			{
				// Keeps entries whose Dialect is less than or equal to the requested one as an
				// enum value, so the result depends on the numeric order of the DialectTypes
				// members. For example, MsSql2005 keeps the MsSql2000 and MsSql2005 entries and
				// leaves out MsSql2008 ones such as date and datetime2, provided MsSql2008 has a
				// larger value than MsSql2005. Entries tagged None pass whenever None is not
				// greater than the requested dialect.
				if (typeInfo.Dialect <= a_dialect)
					retColl.Add(typeInfo);
			}

			// A new list is built on every call, so each caller gets its own read-only collection.
			// The DbTypeInfo objects inside it are the shared ones from the family map, not
			// copies, so changing their fields changes the map.
			return retColl.AsReadOnly();
		}
		/// <summary>
		/// Gets the data of the most versatile type for a given dialect.
		/// </summary>
		/// <param name="a_dialect">The dialect.</param>
		/// <returns></returns>
		public static string GetGeneralDataType ( ClientParams.DialectTypes a_dialect )
		{
			// Chooses by family rather than by exact dialect, so every Oracle version gets
			// varchar2 and the SQL Server, DB2 and PostgreSQL families all get varchar. The
			// returned name carries no length.
			switch( ClientParams.GetFamilyByDialect(a_dialect ) )
			{
				case ClientParams.DialectFamily.Oracle:
					return "varchar2";
				case ClientParams.DialectFamily.SqlServer:
					return "varchar";
				case ClientParams.DialectFamily.DB2:
					return "varchar";
				case ClientParams.DialectFamily.PostgreSQL:
					return "varchar";
				default:
					// Any other family returns the literal "BRAK" instead of null, so a caller
					// that only checks for null receives this string as a type name.
					return "BRAK";
			}
		}
		#endregion
		#region Static Constructor
		/// <summary>
		/// Runs once, before the first access to any static member, and builds the seven maps one
		/// after another. If any builder throws, for example through a duplicate key passed to
		/// Hashtable.Add in the Oracle builder, the runtime raises TypeInitializationException and
		/// the class stays unusable for the rest of the application domain.
		/// </summary>
		static SqlDataTypeMap( )
		{
			// Each instance is created with the private constructor and filled by its own builder
			// before the next one starts. A builder touches only its own instance's DbTypes and
			// hashtable, so the families do not depend on one another's order.
			Sm_sqlServerMap = new SqlDataTypeMap( );
			Sm_sqlServerMap.CreateSqlServerMapType( );
			//////////////////////////////////////////
			Sm_oracleMap = new SqlDataTypeMap( );
			Sm_oracleMap.CreateOracleMapType( );
			//////////////////////////////////////////
			Sm_db2Map = new SqlDataTypeMap( );
			Sm_db2Map.CreateDB2MapType( );
			//////////////////////////////////////////
			Sm_postgresMap = new SqlDataTypeMap( );
			Sm_postgresMap.CreatePostgresSqlMapType( );
			//////////////////////////////////////////
			Sm_mySqlMap = new SqlDataTypeMap( );
			Sm_mySqlMap.CreateMySqlMapType( );
			//////////////////////////////////////////
			Sm_MsAccessMap = new SqlDataTypeMap( );
			Sm_MsAccessMap.CreateMsAccessTypeMap( );
			//////////////////////////////////////////
			Sm_FirebirdMap = new SqlDataTypeMap( );
			Sm_FirebirdMap.CreateFirebirdTypeMap();
		}
		#endregion
		#region Class Private Methods
		/// <summary>
		/// Creates the firebird type map.
		/// </summary>
		private void CreateFirebirdTypeMap ()
		{
            // Firebird entries are tagged DialectTypes.None and use the same number for
            // SchemaDataTypeIdx and ProviderType. Index 16 is shared by bigint, decimal and
            // numeric, so FirebirdMap[16] returns typeof(decimal), because numeric writes last,
            // while FirebirdMap["bigint"] returns typeof(Int64).
            var list = new List<DbTypeInfo>();
            
            list.Add(new DbTypeInfo("smallint", 7, typeof(Int16), 7, "smallint", System.Data.DbType.Int16, ClientParams.DialectTypes.None));
            list.Add(new DbTypeInfo("integer", 8, typeof(Int32), 8, "integer", System.Data.DbType.Int32, ClientParams.DialectTypes.None));
            list.Add(new DbTypeInfo("float", 10, typeof(float), 10, "float", System.Data.DbType.Single, ClientParams.DialectTypes.None));
            list.Add(new DbTypeInfo("double", 27, typeof(double), 27, "double", System.Data.DbType.Double, ClientParams.DialectTypes.None));
            list.Add(new DbTypeInfo("bigint", 16, typeof(Int64), 16, "bigint", System.Data.DbType.Int64, ClientParams.DialectTypes.None));
            // The single bool binds to the NeedsLength overload, and the initializer then sets
            // NeedsLength to true again, so blob, char and varchar all report NeedsLength true and
            // print with "(50)".
            list.Add(new DbTypeInfo("blob", 261, typeof(byte[]), 261, "blob", System.Data.DbType.Binary, true, ClientParams.DialectTypes.None) {NeedsLength = true});
            list.Add(new DbTypeInfo("timestamp", 35, typeof(DateTime), 35, "timestamp", System.Data.DbType.DateTime, ClientParams.DialectTypes.None));
            list.Add(new DbTypeInfo("char", 14, typeof(string), 14, "char", System.Data.DbType.AnsiStringFixedLength, true, ClientParams.DialectTypes.None) {NeedsLength = true});
            list.Add(new DbTypeInfo("varchar", 37, typeof(string), 37, "varchar", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.None) {NeedsLength = true});
            // The two bools bind to the precision/scale overload, and the initializer sets the
            // same flags again, so decimal and numeric need precision and scale and ToString gives
            // "decimal(50,0)".
            list.Add(new DbTypeInfo("decimal", 16, typeof(decimal), 16, "decimal", System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.None) { NeedsPrecision = true, NeedsScale = true });
            list.Add(new DbTypeInfo("numeric", 16, typeof(decimal), 16, "numeric", System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.None) { NeedsPrecision = true, NeedsScale = true });
            list.Add(new DbTypeInfo("date", 12, typeof(DateTime), 12, "date", System.Data.DbType.Date, ClientParams.DialectTypes.None));
            list.Add(new DbTypeInfo("time", 13, typeof(TimeSpan), 13, "time", System.Data.DbType.Time, ClientParams.DialectTypes.None));
		    // ReadOnlyCollection wraps the list rather than copying it. Nothing here modifies the
		    // list afterwards, so the collection keeps the entries as built.
		    DbTypes = new ReadOnlyCollection<DbTypeInfo>(list);
			// The hashtable starts with a capacity of 60, which only sizes its first allocation;
			// it grows for larger families such as Postgres with its array entries.
			m_hstProviderSpecificTypes.Clear();
			foreach(DbTypeInfo type in list)
			{
				// Each entry is stored under two keys of different types, a lowercased string name
				// and an int index. A string key never equals an int key, but two entries with the
				// same index do collide, and indexer assignment replaces the earlier value without
				// error, unlike Hashtable.Add.
				m_hstProviderSpecificTypes[ type.Name.ToLower() ] = type.NetType;
				m_hstProviderSpecificTypes[ type.SchemaDataTypeIdx ] = type.NetType;
			}
		}

		/// <summary>
		/// MS Access entries are tagged DialectTypes.None and use the same number for
		/// SchemaDataTypeIdx and ProviderType.
		/// </summary>
		private void CreateMsAccessTypeMap()
		{
			var list = new List<DbTypeInfo>();
			//numbers
			list.Add(new DbTypeInfo("Short", 2, typeof(Int16), 2, "Short", System.Data.DbType.Int16, ClientParams.DialectTypes.None));
			list.Add(new DbTypeInfo("Long", 3, typeof(Int32), 3, "Long", System.Data.DbType.Int32, ClientParams.DialectTypes.None));
			list.Add(new DbTypeInfo("Single", 4, typeof(float), 4, "Single", System.Data.DbType.Single, ClientParams.DialectTypes.None));
			list.Add(new DbTypeInfo("Double", 5, typeof(double), 5, "Double", System.Data.DbType.Double, ClientParams.DialectTypes.None));
			// Currency needs precision and scale only through its initializer, so ToString prints
			// "Currency(50,0)".
			list.Add(new DbTypeInfo("Currency", 6, typeof(decimal), 6, "Currency", System.Data.DbType.Currency, ClientParams.DialectTypes.None) { NeedsPrecision = true, NeedsScale = true });
			list.Add(new DbTypeInfo("DateTime", 7, typeof(DateTime), 7, "DateTime", System.Data.DbType.DateTime, ClientParams.DialectTypes.None));
			list.Add(new DbTypeInfo("Bit", 11, typeof(bool), 11, "Bit", System.Data.DbType.Boolean, ClientParams.DialectTypes.None));
			list.Add(new DbTypeInfo("Byte", 17, typeof(byte), 17, "Byte", System.Data.DbType.Byte, ClientParams.DialectTypes.None));
			list.Add(new DbTypeInfo("GUID", 72, typeof(Guid), 72, "GUID", System.Data.DbType.Guid, ClientParams.DialectTypes.None));
			//blobs
			list.Add(new DbTypeInfo("BigBinary", 204, typeof(byte[]), 204, "BigBinary", System.Data.DbType.Object, ClientParams.DialectTypes.None) { MaxLength = 4000 });
			list.Add(new DbTypeInfo("LongBinary", 205, typeof(byte[]), 205, "LongBinary", System.Data.DbType.Object, ClientParams.DialectTypes.None));
			// VarBinary reuses index 204 from BigBinary. Both map to byte[], so MsAccessMap[204]
			// returns byte[] whichever entry writes last, while only BigBinary carries MaxLength
			// 4000.
			list.Add(new DbTypeInfo("VarBinary", 204, typeof(byte[]), 204, "VarBinary", System.Data.DbType.Object, ClientParams.DialectTypes.None));
			// MaxLength is set through an initializer instead of the int overload: LongText gets
			// 65000 and VarChar below gets 255. Neither sets NeedsLength, so ToString prints both
			// without a bracket.
			list.Add(new DbTypeInfo("LongText", 203, typeof(string), 203, "LongText", System.Data.DbType.String, ClientParams.DialectTypes.None) {MaxLength = 65000});
			list.Add(new DbTypeInfo("VarChar", 202, typeof(string), 202, "VarChar", System.Data.DbType.String, ClientParams.DialectTypes.None) {MaxLength = 255});
			list.Add(new DbTypeInfo("Decimal", 131, typeof(decimal), 131, "Decimal", System.Data.DbType.Decimal, ClientParams.DialectTypes.None));
			DbTypes = new ReadOnlyCollection<DbTypeInfo>(list);
			m_hstProviderSpecificTypes.Clear();
			foreach(DbTypeInfo type in list)
			{
				// Same dual-key fill as the other builders. Names become lowercase keys, so
				// MsAccessMap["VARCHAR"] and MsAccessMap["varchar"] both reach the VarChar entry's
				// string type.
				m_hstProviderSpecificTypes[ type.Name.ToLower() ] = type.NetType;
				m_hstProviderSpecificTypes[ type.SchemaDataTypeIdx ] = type.NetType;
			}
		}
		/// <summary>
		/// Creates the my SQL map type.
		/// </summary>
		private void CreateMySqlMapType( )
		{
			// MySQL entries are tagged DialectTypes.MySQL and keep SchemaDataTypeIdx equal to
			// ProviderType. None of them sets a length, precision or scale flag, so ToString
			// prints every MySQL name bare, DECIMAL included.
			List<DbTypeInfo> list = new List<DbTypeInfo>();
			//create mysql types here
			//basare on http://dev.mysql.com/doc/refman/5.0/en/data-types.html

			//BLOB
			list.Add( new DbTypeInfo( "BIT", 16, typeof(System.UInt64), 16, "BIT", System.Data.DbType.Int64, ClientParams.DialectTypes.MySQL) );
			list.Add( new DbTypeInfo( "BLOB", 252, typeof(byte[]), 252, "BLOB", System.Data.DbType.Binary, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "TINYBLOB", 249, typeof(byte[]), 249, "TINYBLOB", System.Data.DbType.Binary, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "MEDIUMBLOB", 250, typeof(byte[]), 250, "MEDIUMBLOB", System.Data.DbType.Binary, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "LONGBLOB", 251, typeof(byte[]), 251, "LONGBLOB", System.Data.DbType.Binary, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "BINARY", 600, typeof(byte[]), 600, "BINARY", System.Data.DbType.Binary, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "VARBINARY", 601, typeof(byte[]), 601, "VARBINARY", System.Data.DbType.Binary, ClientParams.DialectTypes.MySQL ) );
			//date
			list.Add( new DbTypeInfo( "DATE", 10, typeof(DateTime), 10, "DATE", System.Data.DbType.Date, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "DATETIME", 12, typeof(DateTime), 12, "DATETIME", System.Data.DbType.DateTime, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "TIMESTAMP", 7, typeof(DateTime), 7, "TIMESTAMP", System.Data.DbType.DateTime, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "TIME", 11, typeof(TimeSpan), 11, "TIME", System.Data.DbType.Time, ClientParams.DialectTypes.MySQL ) );
			//characters
			list.Add( new DbTypeInfo( "CHAR", 254, typeof(string), 254, "CHAR", System.Data.DbType.AnsiStringFixedLength, ClientParams.DialectTypes.MySQL ) );
			// NCHAR shares index 254 with CHAR, and NVARCHAR shares 253 with VARCHAR. Each pair
			// maps to string, so the int lookup gives string for either member, while only DbType
			// tells them apart.
			list.Add( new DbTypeInfo( "NCHAR", 254, typeof(string), 254, "NCHAR", System.Data.DbType.StringFixedLength, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "VARCHAR", 253, typeof(string), 253, "VARCHAR", System.Data.DbType.AnsiString, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "NVARCHAR", 253, typeof(string), 253, "NVARCHAR", System.Data.DbType.String, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "SET", 248, typeof(string), 248, "SET", System.Data.DbType.String, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "ENUM", 247, typeof(string), 247, "ENUM", System.Data.DbType.String, ClientParams.DialectTypes.MySQL ) );
			//text
			list.Add( new DbTypeInfo( "TINYTEXT", 749, typeof(string), 749, "TINYTEXT", System.Data.DbType.AnsiString, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "TEXT", 752, typeof(string), 752, "TEXT", System.Data.DbType.AnsiString, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "MEDIUMTEXT", 750, typeof(string), 750, "MEDIUMTEXT", System.Data.DbType.AnsiString, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "LONGTEXT", 751, typeof(string), 751, "LONGTEXT", System.Data.DbType.AnsiString, ClientParams.DialectTypes.MySQL ) );
			//Numeric types

			list.Add( new DbTypeInfo( "DOUBLE", 5, typeof(double), 5, "DOUBLE", System.Data.DbType.Double, ClientParams.DialectTypes.MySQL ) );

			list.Add( new DbTypeInfo( "FLOAT", 4, typeof(float), 4, "FLOAT", System.Data.DbType.Double, ClientParams.DialectTypes.MySQL ) );

			//signed
			list.Add( new DbTypeInfo( "TINYINT", 1, typeof(sbyte), 1, "TINYINT", System.Data.DbType.SByte, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "SMALLINT", 2, typeof(Int16), 2, "SMALLINT", System.Data.DbType.Int16, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "INT", 3, typeof(Int32), 3, "INT", System.Data.DbType.Int32, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "YEAR", 13, typeof(Int32), 13, "YEAR", System.Data.DbType.Int32, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "MEDIUMINT", 9, typeof(Int32), 9, "MEDIUMINT", System.Data.DbType.Int32, ClientParams.DialectTypes.MySQL ) );
			list.Add( new DbTypeInfo( "BIGINT",   8, typeof(Int64), 8, "BIGINT", System.Data.DbType.Int64, ClientParams.DialectTypes.MySQL ) );
			//scaleandprecison
			list.Add( new DbTypeInfo("DECIMAL", 246, typeof(Decimal), 246, "DECIMAL", System.Data.DbType.Decimal, ClientParams.DialectTypes.MySQL) );

			//unsiged
			list.Add( new DbTypeInfo("UTINYINT", 501, typeof(Byte), 501, "TINY INT", System.Data.DbType.Byte, ClientParams.DialectTypes.MySQL) );
			// The unsigned entries use a U-prefixed Name as their lookup key, while
			// ProviderTypeName holds the MySQL name without the prefix. So MySqlMap["usmallint"]
			// gives UInt16 and MySqlMap["smallint"] gives Int16, and their indices in the 500s
			// keep them apart from the signed ones.
			list.Add( new DbTypeInfo("USMALLINT", 502, typeof(UInt16), 502, "SMALLINT", System.Data.DbType.UInt16, ClientParams.DialectTypes.MySQL) );
			list.Add( new DbTypeInfo("UMEDIUMINT", 509, typeof(UInt32), 509, "MEDIUMINT", System.Data.DbType.UInt32, ClientParams.DialectTypes.MySQL) );
			list.Add( new DbTypeInfo("UINT", 503, typeof(UInt32), 503, "INT", System.Data.DbType.UInt32, ClientParams.DialectTypes.MySQL) );
			list.Add( new DbTypeInfo("UBIGINT", 508, typeof(UInt64), 508, "BIGINT", System.Data.DbType.UInt64, ClientParams.DialectTypes.MySQL) );

			DbTypes = new ReadOnlyCollection<DbTypeInfo>( list );
			m_hstProviderSpecificTypes.Clear();
			// This builder iterates DbTypes rather than the list. Both hold the same entries in
			// the same order, so the keys come out the same.
			foreach( DbTypeInfo type in DbTypes )
			{
				m_hstProviderSpecificTypes[ type.Name.ToLower() ] = type.NetType;
				m_hstProviderSpecificTypes[ type.SchemaDataTypeIdx ] = type.NetType; 
				//needed by building in code totaly
			}
		}
		/// <summary>
		/// Creates the SQL Server map type.
		/// </summary>
		private void CreateSqlServerMapType( )
		{
			// SQL Server entries keep two numbers apart: SchemaDataTypeIdx is the shared index
			// used as the int key, while ProviderType and ProviderTypeName carry per-type provider
			// values. Types tagged MsSql2005 or MsSql2008 are left out by the dialect filter for
			// any dialect that compares lower.
			List<DbTypeInfo> listTypes = new List<DbTypeInfo>();
			// converted from datatypes.xml
			
			listTypes.Add( new DbTypeInfo( "smallint", 2, typeof(Int16), 16, "SqlInt16" ,  System.Data.DbType.Int16, 	 ClientParams.DialectTypes.MsSql2000 ) );
			listTypes.Add( new DbTypeInfo( "int", 3, typeof(Int32), 8, "SqlInt32" , System.Data.DbType.Int32, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "real", 4, typeof(float), 13, "SqlSingle" , System.Data.DbType.Single, ClientParams.DialectTypes.MsSql2000) );
            listTypes.Add(new DbTypeInfo("float", 5, typeof(double), 6, "SqlDouble" , System.Data.DbType.Double, ClientParams.DialectTypes.MsSql2000));
			listTypes.Add( new DbTypeInfo( "smallmoney", 6, typeof(Decimal), 17, "SqlMoney" , System.Data.DbType.Currency, ClientParams.DialectTypes.MsSql2000) );
			// smallmoney and money share index 6 and the ProviderTypeName SqlMoney but differ in
			// ProviderType; both map to decimal.
			listTypes.Add( new DbTypeInfo( "money", 6, typeof(Decimal), 9, "SqlMoney" , System.Data.DbType.Currency, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "bit", 11, typeof(bool), 2, "SqlBoolean" , System.Data.DbType.Boolean	, ClientParams.DialectTypes.MsSql2000) );
			// sql_variant maps to object with an empty ProviderTypeName, so
			// SqlServerMap["sql_variant"] returns typeof(object).
			listTypes.Add( new DbTypeInfo( "sql_variant", 12, typeof(object), 23, "" , System.Data.DbType.Binary, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "tinyint", 17, typeof(byte), 20, "SqlByte", System.Data.DbType.Byte , ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "bigint", 20, typeof(long), 0, "SqlInt64"	, System.Data.DbType.Int64	, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "uniqueidentifier", 72, typeof(Guid), 14, "SqlGuid"	, System.Data.DbType.Guid, ClientParams.DialectTypes.MsSql2000) );
			// A single bool before the dialect binds to the NeedsLength overload, so varbinary,
			// binary, char, varchar, nchar and nvarchar each print with "(50)" in ToString.
			listTypes.Add( new DbTypeInfo( "varbinary", 128, typeof(byte[]), 21, "SqlBinary" , System.Data.DbType.Binary, true, ClientParams.DialectTypes.MsSql2000) );
			// timestamp is the only shown entry whose IsInsertable is false; every other entry
			// keeps the default of true.
			listTypes.Add( new DbTypeInfo( "timestamp", 128, typeof(byte[]), 19, "SqlBinary" , System.Data.DbType.Binary, ClientParams.DialectTypes.MsSql2000) { IsInsertable = false } );
			listTypes.Add( new DbTypeInfo( "binary", 128, typeof(byte[]), 1, "SqlBinary" , System.Data.DbType.Binary, true, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "image", 128, typeof(byte[]), 7, "SqlBinary" , System.Data.DbType.Binary, ClientParams.DialectTypes.MsSql2000) );
			// The trailing int selects the MaxLength overload. text and xml get Int32.MaxValue and
			// ntext gets 1073741823, with no length flag, so ToString prints them without a
			// bracket.
			listTypes.Add( new DbTypeInfo( "text", 129, typeof(string), 18, "SqlString" , System.Data.DbType.AnsiString, ClientParams.DialectTypes.MsSql2000,Int32.MaxValue) );
			listTypes.Add( new DbTypeInfo( "char", 129, typeof(string), 3, "SqlString" , System.Data.DbType.AnsiStringFixedLength	, true, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "varchar", 129, typeof(string), 22, "SqlString"	, System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "nchar", 130, typeof(string), 10, "SqlString" , System.Data.DbType.StringFixedLength	, true, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "ntext", 130, typeof(string), 11, "SqlString"	, System.Data.DbType.String, ClientParams.DialectTypes.MsSql2000, 1073741823) );
			listTypes.Add( new DbTypeInfo( "nvarchar", 130, typeof(string), 12, "SqlString" , System.Data.DbType.String, true, ClientParams.DialectTypes.MsSql2000) );
			// Two bools bind to the precision/scale overload, so ToString gives "decimal(50,0)"
			// here and "numeric(50,0)" on the next entry.
			listTypes.Add( new DbTypeInfo( "decimal", 131, typeof(Decimal), 5, "SqlDecimal" , System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "numeric", 131, typeof(Decimal), 5, "SqlDecimal" , System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "datetime", 135, typeof(DateTime), 4, "SqlDateTime", System.Data.DbType.DateTime , ClientParams.DialectTypes.MsSql2000) );
			listTypes.Add( new DbTypeInfo( "smalldatetime", 135, typeof(DateTime), 15, "SqlDateTime", System.Data.DbType.DateTime, ClientParams.DialectTypes.MsSql2000) );
			// The parenthesised names on the following lines are stored verbatim after
			// lowercasing, so SqlServerMap["VARCHAR(MAX)"] returns typeof(string).
			listTypes.Add( new DbTypeInfo( "xml", 130, typeof(string), 15, "SqlXml"	, System.Data.DbType.Xml , ClientParams.DialectTypes.MsSql2005, Int32.MaxValue) );
			// Setting IsInsertable to true repeats the field default and changes nothing for these
			// entries.
			listTypes.Add( new DbTypeInfo( "varchar(max)", 130, typeof(string), 15, "SqlString"	, System.Data.DbType.AnsiString, ClientParams.DialectTypes.MsSql2005) { IsInsertable = true } );
			listTypes.Add( new DbTypeInfo( "nvarchar(max)", 130, typeof(string), 15, "SqlString"	, System.Data.DbType.String, ClientParams.DialectTypes.MsSql2005) { IsInsertable = true } );
			listTypes.Add( new DbTypeInfo( "varbinary(max)", 128, typeof(byte[]), 21, "SqlBinary"	, System.Data.DbType.Binary, ClientParams.DialectTypes.MsSql2005) { IsInsertable = true } );
			listTypes.Add( new DbTypeInfo( "date", 130, typeof(System.DateTime), 21, "SqlDateTime"	, System.Data.DbType.Date, ClientParams.DialectTypes.MsSql2008) { IsInsertable = true } );
			listTypes.Add( new DbTypeInfo( "time", 130, typeof(System.TimeSpan), 21, "SqlDateTime"	, System.Data.DbType.Time, ClientParams.DialectTypes.MsSql2008) { IsInsertable = true } );
			// datetime2 has a single true before the dialect, so it binds to the NeedsLength
			// overload and prints as "datetime2(50)".
			listTypes.Add( new DbTypeInfo( "datetime2", 130, typeof(System.DateTime), 4, "SqlDateTime"	, System.Data.DbType.DateTime2, true, ClientParams.DialectTypes.MsSql2008 ) { IsInsertable = true } );
			listTypes.Add( new DbTypeInfo("datetimeoffset", 130, typeof(System.DateTimeOffset), 21, "SqlDateTime", System.Data.DbType.DateTimeOffset, ClientParams.DialectTypes.MsSql2008));
			//UDTs
			listTypes.Add( new DbTypeInfo( "geometry", 128, typeof(byte[]), 21, "Microsoft.SqlServer.Types.SqlGeometry"	, System.Data.DbType.Binary, ClientParams.DialectTypes.MsSql2008) );
			// The spatial and hierarchy entries map to byte[] and hold a library type name in
			// ProviderTypeName; nothing in this class resolves that name.
			listTypes.Add( new DbTypeInfo( "geography", 128, typeof(byte[]), 21, "Microsoft.SqlServer.Types.SqlGeography"	, System.Data.DbType.Binary, ClientParams.DialectTypes.MsSql2008) );
			listTypes.Add( new DbTypeInfo( "hierarchyid", 128, typeof(byte[]), 21, "Microsoft.SqlServer.Types.SqlGeometry"	, System.Data.DbType.Binary, ClientParams.DialectTypes.MsSql2008) );

			DbTypes = new ReadOnlyCollection <DbTypeInfo>( listTypes );
			m_hstProviderSpecificTypes.Clear();
			foreach( DbTypeInfo type in DbTypes )
			{
				m_hstProviderSpecificTypes[ type.Name.ToLower() ] = type.NetType;
				// The last writer wins for each index. In this list, index 128 ends on hierarchyid
				// (byte[]), 129 on varchar (string) and 130 on datetimeoffset, so
				// SqlServerMap[130] returns typeof(DateTimeOffset) even though nchar and nvarchar
				// also use 130.
				m_hstProviderSpecificTypes[ type.SchemaDataTypeIdx ] = type.NetType; 
				//needed by building in code totaly
			}
		}
		/// <summary>
		/// Creates the oracle map type.
		/// </summary>
		private void CreateOracleMapType()
		{
			// Oracle entries leave ProviderType at 0 and ProviderTypeName empty. Most are tagged
			// Oracle8i and the last two Oracle10g, so the dialect filter omits binary_float and
			// binary_double for Oracle8i and Oracle9i when those members compare lower.
			List<DbTypeInfo> listTypes = new List<DbTypeInfo>();
			//listTypes comes from oracle datatypes ( but it contains datatypes,
			//that are not supported by mapping's framework yet.
			listTypes.Add( new DbTypeInfo( "Bfile", 205, typeof(byte[]), 0, "" , System.Data.DbType.Binary, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Blob", 205, typeof(byte[]), 0, "" , System.Data.DbType.Binary, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Char", 129, typeof(string), 0, "" , System.Data.DbType.AnsiStringFixedLength, true,  ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Varchar2", 200, typeof(string), 0, "" , System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Clob", 201, typeof(string), 0, "" , System.Data.DbType.AnsiString, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Date", 135, typeof(DateTime), 0, "" , System.Data.DbType.DateTime, ClientParams.DialectTypes.Oracle8i) );
			//decimal is the only provided type with scale and precision
			// it means, that when scale is needed (say numeric(scale)) 
			// it refers to the decimal type, and is represented as (x, 0)
			// where x stands for precision.
			listTypes.Add( new DbTypeInfo( "Number", 131, typeof(Decimal), 0, "" , System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.Oracle8i) );
			// Float maps to .NET double while its DbType is Decimal. The lookups return only
			// NetType, so both OracleMap["float"] and OracleMap[5] give typeof(double).
			listTypes.Add( new DbTypeInfo( "Float", 5, typeof(Double), 0, "" , System.Data.DbType.Decimal, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Interval Year", 200, typeof(string), 0,"" , System.Data.DbType.Int32, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Long", 201, typeof(string), 0, "" , System.Data.DbType.AnsiString, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "NVarchar2", 202, typeof(string), 0, "" , System.Data.DbType.String, true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "NClob", 203, typeof(string), 0, "" , System.Data.DbType.String, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Raw", 204, typeof(byte[]), 0, "" , System.Data.DbType.Binary, true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Rowid", 129, typeof(string), 0, "" , System.Data.DbType.AnsiString, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Timestamp", 135, typeof(DateTime), 0, "" , System.Data.DbType.DateTime, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "Urowid", 129, typeof(string), 0, "" , System.Data.DbType.AnsiString, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "char varying", 200, typeof(string), 0, "" , System.Data.DbType.AnsiString, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "character", 129, typeof(string), 0, "" , System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "character varying", 200, typeof(string), 0, "" , System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "dec", 131, typeof(Decimal), 0, "" , System.Data.DbType.Decimal, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "deciaml", 131, typeof(Decimal), 0, "" , System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "double precision", 5, typeof(double), 0, "" , System.Data.DbType.Double, ClientParams.DialectTypes.Oracle8i) );
			// int and integer, and smallint further down, are stored with NetType decimal under
			// index 131, so OracleMap["integer"] returns typeof(decimal) even though their DbType
			// is Int32 or Int16.
			listTypes.Add( new DbTypeInfo( "int", 131, typeof(Decimal), 0, "" , System.Data.DbType.Int32, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "integer", 131, typeof(Decimal), 0, "" , System.Data.DbType.Int32, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "interval day", 200, typeof(string), 0, "" , System.Data.DbType.Object, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "long raw", 205, typeof(byte[]), 0, "" , System.Data.DbType.Binary, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "national char varying", 202, typeof(string), 0, "" , System.Data.DbType.String, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "national character", 130, typeof(string), 0, "" , System.Data.DbType.StringFixedLength, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "national character varying", 202, typeof(string), 0, "" , System.Data.DbType.String, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "national char", 130, typeof(string), 0, "" , System.Data.DbType.StringFixedLength, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "nchar", 130, typeof(string), 0, "" , System.Data.DbType.StringFixedLength , true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "nchar varying", 202, typeof(string), 0, "" , System.Data.DbType.String , true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "numeric", 131, typeof(Decimal), 0, "" , System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "real", 5, typeof(Double), 0, "" , System.Data.DbType.Double, ClientParams.DialectTypes.Oracle8i) );
			listTypes.Add( new DbTypeInfo( "smallint", 131, typeof(Decimal), 0, "" , System.Data.DbType.Int16, ClientParams.DialectTypes.Oracle8i) );
			// xmltype & intervals dtp are not considered in this version
			// http://www.csd.uwo.ca/courses/cs457a/oracledatatypes.htm
			listTypes.Add( new DbTypeInfo( "binary_float", 13, typeof(Double), 0, "",System.Data.DbType.Double, ClientParams.DialectTypes.Oracle10g ));
			listTypes.Add( new DbTypeInfo( "binary_double", 13, typeof(Double), 0, "", System.Data.DbType.Double, ClientParams.DialectTypes.Oracle10g));

			DbTypes = new ReadOnlyCollection <DbTypeInfo>(  listTypes );
			m_hstProviderSpecificTypes.Clear();
			foreach( DbTypeInfo type in DbTypes )
			{
				// Index keys repeat heavily here. 131 is written by Number, dec, deciaml, int,
				// integer, numeric and smallint, all decimal. 200 is written by Varchar2, Interval
				// Year, char varying, character varying and interval day, all string. The index
				// lookup therefore gives the same type whichever entry of a group writes last.
				m_hstProviderSpecificTypes[ type.Name.ToLower() ] = type.NetType;
				m_hstProviderSpecificTypes[ type.SchemaDataTypeIdx ] = type.NetType; 
				//needed by building in code totaly
			}
			//manualy
			m_hstProviderSpecificTypes.Add( 128, typeof(byte[]) );
			m_hstProviderSpecificTypes.Add( 139, typeof(decimal) );

			//also: oracle.DataAccess.Types : OracleTypes dp : Column
		}
		/// <summary>
		/// Creates the DB2 map type.
		/// </summary>
		private void CreateDB2MapType()
		{
			// DB2 entries are tagged DialectTypes.DB2 and use -1 for ProviderType with an empty
			// ProviderTypeName. Index 128 is shared by the four bit-data entries, all byte[], and
			// 130 by character, clob, long varchar and varchar, all string, so index lookups agree
			// within each group.
			List<DbTypeInfo> listTypes = new List< DbTypeInfo >();
			//as in most cases managed data providers for databases
			// the only reliable source for getting the provider types
			// is provider itself.
			// each type when choosen by user should get its provider
			// equivalent
			//related resources ( infocenter.ibm.com )
			// http://publib.boulder.ibm.com/infocenter/wbiserv/v5r6m1/index.jsp?topic=/com.ibm.wbpm.main.doc/tipsandtricks/com.ibm.wbpm.main.doc/tipsandtricks/ecm_DB2_DataTypes.html

			//converted from OLEDBUtils mapping table
			listTypes.Add( new DbTypeInfo( "bigint", 20, typeof(long), -1, "", System.Data.DbType.Int64, ClientParams.DialectTypes.DB2) );
			// blob passes true, false before the dialect, which binds to the precision/scale
			// overload. It therefore has NeedsPrecision true and NeedsLength false, and ToString
			// still prints "blob(50)"; clob below is built the same way.
			listTypes.Add( new DbTypeInfo( "blob", 128, typeof(byte[]), -1, "", System.Data.DbType.AnsiString, true, false, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "character", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "clob", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, true, false, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "date", 133, typeof(DateTime), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.DB2) );
			// decimal gets precision and scale through the two-bool overload and prints as
			// "decimal(50,0)".
			listTypes.Add( new DbTypeInfo( "decimal", 14, typeof(decimal), -1, "", System.Data.DbType.AnsiString, true, true, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "double", 5, typeof(double), -1, "", System.Data.DbType.Double, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "integer", 3, typeof(int), -1, "", System.Data.DbType.Int32, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "long varchar", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "real", 4, typeof(decimal), -1, "", System.Data.DbType.Decimal, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "smallint", 2, typeof(int), -1, "", System.Data.DbType.Int32, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "time", 134, typeof(DateTime), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.DB2) );
			// timestamp maps to byte[] in this table, while date and time map to DateTime.
			listTypes.Add( new DbTypeInfo( "timestamp", 135, typeof(byte[]), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "varchar", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "varchar for bit data", 128, typeof(byte[]), -1, "", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "char for bit data", 128, typeof(byte[]), -1, "", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.DB2) );
			listTypes.Add( new DbTypeInfo( "long varchar for bit data", 128, typeof(byte[]), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.DB2) );
			
			DbTypes = new ReadOnlyCollection<DbTypeInfo>( listTypes );
			m_hstProviderSpecificTypes.Clear();
			foreach( DbTypeInfo type in DbTypes )
			{
				m_hstProviderSpecificTypes[ type.Name.ToLower() ] = type.NetType;
				// The int key is SchemaDataTypeIdx, not ProviderType, so the -1 ProviderType
				// values never become keys.
				m_hstProviderSpecificTypes[ type.SchemaDataTypeIdx ] = type.NetType; //mostly -1
			}
		}
		/// <summary>
		/// Creates the postgres SQL map type.
		/// </summary>
		private void CreatePostgresSqlMapType()
		{
			//converted from: http://www.postgresql.org/docs/9.2/static/datatype.html
			List<DbTypeInfo> baseTypes = new List<DbTypeInfo>();
			// Postgres base entries come first, and the loop below adds an array variant for most
			// of them, so DbTypes ends with the base list followed by the arrays in the same
			// order. Several base entries are aliases, such as int, int4 and integer, or bool and
			// boolean, and each has its own name key.
			baseTypes.Add( new DbTypeInfo("abstime", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("aclitem", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("bigint", 20, typeof(Int64), -1, "", System.Data.DbType.Int64,ClientParams.DialectTypes.PostgreSQL));
			// bit and bit varying need a length. Together with interval, xml and json they carry a
			// non-negative ProviderType, while every other Postgres entry uses -1.
			baseTypes.Add( new DbTypeInfo("bit", 130, typeof(string), 25, "", System.Data.DbType.Object, true, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("bit varying", 130, typeof(string), 39, "", System.Data.DbType.Object, true, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("boolean", 5, typeof(Boolean), -1, "", System.Data.DbType.Boolean, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("bytea", 3, typeof(byte[]), -1, "", System.Data.DbType.Binary, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("character", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("character varying", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("cid", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("cidr", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("circle", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("date", 135, typeof(DateTime), -1, "", System.Data.DbType.DateTime2, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("double_precision", 128,typeof(Double), -1, "", System.Data.DbType.Double, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("double precision", 128,typeof(Double), -1, "", System.Data.DbType.Double, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("inet", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("integer", 3, typeof(int), -1, "", System.Data.DbType.Int32, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("interval", 128, typeof(TimeSpan), 30, "", System.Data.DbType.Object, true, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("macaddr", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("money", 131, typeof(decimal), -1, "", System.Data.DbType.Decimal, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("numeric", 131, typeof(Decimal), -1, "", System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("oid", 20, typeof(long), -1, "", System.Data.DbType.Int64,ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("path", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("polygon", 128, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("real", 128, typeof(float), -1, "", System.Data.DbType.Single, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("refcursor", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("regclass", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("interegconfigger", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("regdictionary", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("regoper", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("regoperator", 128, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("regproc", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("regprocedure", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("regtype", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("realtime", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("smallint", 2, typeof(Int16), -1, "", System.Data.DbType.Int16 , ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("smgr", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("text", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("tid", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("time with time zone", 135, typeof(DateTime), -1, "", System.Data.DbType.DateTime, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("time without time zone", 135, typeof(DateTime), -1, "", System.Data.DbType.DateTime2, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("timestamp with time zone", 135, typeof(DateTime), -1, "", System.Data.DbType.DateTime, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("timestamp without time zone", 135, typeof(DateTime), -1, "", System.Data.DbType.DateTime2, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("tinterval", 128, typeof(string), -1, "", System.Data.DbType.DateTime2 , ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("tsquery", 128, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("tsvector", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("txid snapshot", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("uuid", 128, typeof(Guid), -1, "", System.Data.DbType.Guid, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("xid", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			// xmltype & json type mapping is arguable, because column type in database diffs a bit from the result of the
			// database mapping. How is that dataset.column with type xml mapped into datatable ? 
			baseTypes.Add( new DbTypeInfo("xml", 130, typeof(string), 28, "", System.Data.DbType.Object, ClientParams.DialectTypes.PostgreSQL));
            baseTypes.Add( new DbTypeInfo("json", 130, typeof(string), 35, "", System.Data.DbType.Object, ClientParams.DialectTypes.PostgreSQL));
			//special mapping for serial types ( autonumber )
            baseTypes.Add( new DbTypeInfo("serial", 2,  typeof(int), -1, "", System.Data.DbType.Int32,  ClientParams.DialectTypes.PostgreSQL));
            baseTypes.Add( new DbTypeInfo("bigserial", 20, typeof(long), -1, "", System.Data.DbType.Int64, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("char", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("int8", 20, typeof(Int64), -1, "", System.Data.DbType.Int64, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("varbit", 130, typeof(string), -1, "", System.Data.DbType.Object , ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("bool", 128, typeof(bool), -1, "", System.Data.DbType.Boolean, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("bpchar", 128, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("varchar", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, true, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("float8", 128, typeof(Double), -1, "", System.Data.DbType.Double, ClientParams.DialectTypes.PostgreSQL) );
			baseTypes.Add( new DbTypeInfo("int4", 3, typeof(int), -1, "", System.Data.DbType.Int32, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("int", 3, typeof(int), -1, "", System.Data.DbType.Int32, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("float4", 128, typeof(Single), -1, "", System.Data.DbType.Single, ClientParams.DialectTypes.PostgreSQL) );
			baseTypes.Add( new DbTypeInfo("int2", 2, typeof(Int16), -1, "", System.Data.DbType.Int16, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("timetz", 128, typeof(DateTime), -1, "", System.Data.DbType.Object , ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("time", 128, typeof(DateTime), -1, "", System.Data.DbType.DateTime2, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("timestamptz", 128, typeof(DateTime), -1, "", System.Data.DbType.DateTime, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("timestamp", 128, typeof(DateTime), -1, "", System.Data.DbType.DateTime2, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("decimal", 128, typeof(Decimal), -1, "", System.Data.DbType.Decimal, true, true, ClientParams.DialectTypes.PostgreSQL));

			baseTypes.Add( new DbTypeInfo("box", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("int2vector", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("line", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("lseg", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("name", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("oidvector", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("point", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			baseTypes.Add( new DbTypeInfo("_cstring", 130, typeof(string), -1, "", System.Data.DbType.AnsiString, ClientParams.DialectTypes.PostgreSQL));
			// Names in serialTypes get no array variant: serial, bigserial, smgr and _cstring,
			// which already starts with an underscore and would otherwise yield "__cstring".
			List<string> serialTypes = new List<string>(){ "serial", "bigserial", "smgr", "_cstring" };
			// Names in realTypes still get an underscore array entry, but it keeps the scalar
			// NetType instead of an array type. Membership is tested by exact, case-sensitive
			// name.
			List<string> realTypes = new List<string>(){ "abstime", "aclitem", "bit varying", "cidr", "gtsvector", "int2vector",
															"line", "macaddr", "money", "regclass",
															"regconfig", "regdictionary", "regoper", "regoperator", "regproc", "regprocedure", "regtype", 
															"reltime", "tid", "tinterval", "tsquery", "tsvector", "txid snapshot", "xid" };
			List<DbTypeInfo> arrays = new List<DbTypeInfo>();
			foreach( DbTypeInfo typeInfo in baseTypes )
			{
				// Contains compares exact, case-sensitive strings with Name, so an entry is
				// skipped only when its Name matches a list item character for character.
				if ( serialTypes.Contains( typeInfo.Name ))
					continue;

				// The clone takes every field except MaxLength and IsInsertable from the base
				// entry, so the array entry keeps the base's index, DbType, dialect and flags;
				// only Name and possibly NetType change below.
				DbTypeInfo typeInfoArr = typeInfo.Clone() as DbTypeInfo;
				if ( ! realTypes.Contains( typeInfo.Name ))
				{
					// Array.CreateInstance with length 0 is used only to obtain the array Type.
					// int becomes int[], and bytea's byte[] becomes byte[][].
					typeInfoArr.NetType = Array.CreateInstance( typeInfo.NetType, 0 ).GetType();
				}
				// The array entry's name is the base name with a leading underscore, for example
				// "_integer"; realTypes entries such as money still get "_money" and keep decimal.
				typeInfoArr.Name	= "_" + typeInfo.Name ;
				arrays.Add( typeInfoArr );

			}
			// Arrays are appended after the loop, not inside it, because adding to baseTypes while
			// enumerating it would throw InvalidOperationException.
			baseTypes.AddRange( arrays );


			DbTypes = new ReadOnlyCollection<DbTypeInfo>( baseTypes );
			m_hstProviderSpecificTypes.Clear();
			foreach( DbTypeInfo type in DbTypes )
			{
				m_hstProviderSpecificTypes[ type.Name.ToLower() ] = type.NetType;
				// Array entries come last and keep their base index, so they overwrite scalar
				// entries on shared indices. Index 3 ends on "_int", so PostgresSqlMap[3] returns
				// typeof(int[]), and index 130 ends on "_point", giving typeof(string[]). Name
				// lookups are unaffected: PostgresSqlMap["int"] still returns typeof(int).
				m_hstProviderSpecificTypes[ type.SchemaDataTypeIdx ] = type.NetType; 
				//needed by building in code totaly
			}
		}
		#endregion
	}
	#endregion
}
