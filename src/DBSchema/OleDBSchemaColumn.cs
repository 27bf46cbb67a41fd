/*
 * Wraps one row of an OLE DB column schema table and exposes its fields as typed properties,
 * giving null, -1 or decimal.MinValue when a field holds DBNull. The primary-key flag and the
 * relation rows come in through the constructor, while m_bIsIdentity stays false until the schema
 * loader sets it after reading the table's metadata. Mapping a provider type code to a CLR type
 * goes through one static table shared by every instance, so CreateProviderMapType must have run
 * for the right provider before DataCLRType is read. CompareSchema builds a text report of the
 * properties that differ between two columns, and equality, hashing and ordering all rest on the
 * column name alone.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using su;

namespace Vision.DataAccess.DBSchema
{
    [Obsolete("Korzystaj z nowych obiektów do schematów baz danych: ISchemeInfo")]
    public class OleDBSchemaColumn : IComparable
	{
        #region Skladowe
        /// <summary>
        /// Wiersz z define kolumny
        /// </summary>
		internal DataRow m_drColumn;

        /// <summary>
        /// Tabela która zawiera wszystkie powiązania dotyczące danej kolumny
        /// </summary>
		internal DataRow[] m_arrdrRelations;

        /// <summary>
        /// Czy pole jest kluczem PK
        /// </summary>
		internal bool m_bIsPK;

        /// <summary>
        /// Tabela do której przynależy kolumna
        /// </summary>
		private OleDBSchemaTable m_ODBstTable;

        /// <summary>
        /// Czy pole jest polem autoinkrementowanym
        /// </summary>
		internal bool m_bIsIdentity;
        #endregion

        #region Konstruktor
        /// <summary>
        /// No argument is checked here: a null a_drColumn surfaces only when a property reads it,
        /// and a null a_arrdrRelations makes ForeignKey false.
        /// </summary>
        internal OleDBSchemaColumn(OleDBSchemaTable a_ODBstTable, DataRow a_drColumn, bool a_bIsPK, DataRow[] a_arrdrRelations)
        {
			m_drColumn		= a_drColumn;
			m_arrdrRelations= a_arrdrRelations;
			m_bIsPK			= a_bIsPK;
            m_ODBstTable    = a_ODBstTable;
		}
        #endregion

        #region Procedury
        public string Name
        {
            get
            {

                // A DBNull name becomes null; Equals, GetHashCode and CompareTo accept that null,
                // so two unnamed columns count as equal.
                if(m_drColumn["COLUMN_NAME"] != null &&
                    m_drColumn["COLUMN_NAME"] != System.DBNull.Value)
                    return (string)m_drColumn["COLUMN_NAME"];
                else
                    return null;
            }
        }
        public OleDBSchemaTable Table
        {
            get
            {
                return m_ODBstTable;
            }
        }
		public string Description
		{
			get
			{
                if(m_drColumn["DESCRIPTION"] != null &&
                    m_drColumn["DESCRIPTION"] != System.DBNull.Value)
                    return (string)m_drColumn["DESCRIPTION"];
                else
                    return null;
			}
		}
		public bool IsNullable
		{
			get
			{
                // Any nonzero value counts as nullable, and a boolean true converts to 1, so it
                // does too; DBNull gives false, and a value Convert.ToDecimal cannot convert
                // throws.
                return m_drColumn["IS_NULLABLE"] != null &&
                    m_drColumn["IS_NULLABLE"] != System.DBNull.Value &&
                    Convert.ToDecimal(m_drColumn["IS_NULLABLE"]) != decimal.Zero;
			}
		}
		public decimal DataType
		{
            get
            {
                // decimal.MinValue marks a missing type code; DataCLRType checks for it, and
                // CompareSchema prints it as a number like any other code.
                if (m_drColumn["DATA_TYPE"] != null &&
                    m_drColumn["DATA_TYPE"] != System.DBNull.Value)
                    return Convert.ToDecimal(m_drColumn["DATA_TYPE"]);
                else
                    return decimal.MinValue;
            }
		}
        public Type DataCLRType
        {
            get
            {
                // Traced: DATA_TYPE 130 gives 130m, the cast gives int 130, and under the SQL
                // Server map the lookup returns typeof(string); a DBNull code skips the lookup and
                // gives typeof(object).
                decimal dcmDataType = this.DataType;

                if (dcmDataType == decimal.MinValue)
                    return typeof(object);
                return this.GetFieldType((int)dcmDataType);
            }
        }
        public decimal CharMaxLength
        {
            get
            {
                // -1 marks a missing length, as with precision and scale below, so two columns
                // that both lack a length compare equal in CompareSchema.
                if (m_drColumn["CHARACTER_MAXIMUM_LENGTH"] != null &&
                    m_drColumn["CHARACTER_MAXIMUM_LENGTH"] != System.DBNull.Value)
                    return Convert.ToDecimal(m_drColumn["CHARACTER_MAXIMUM_LENGTH"]);
                else
                    return decimal.MinusOne;
            }
        }
        public decimal NumericPrecision
        {
            get
            {
                if (m_drColumn["NUMERIC_PRECISION"] != null &&
                    m_drColumn["NUMERIC_PRECISION"] != System.DBNull.Value)
                    return Convert.ToDecimal(m_drColumn["NUMERIC_PRECISION"]);
                else
                    return decimal.MinusOne;
            }
        }
        public decimal NumericScale
        {
            get
            {
                if (m_drColumn["NUMERIC_SCALE"] != null &&
                    m_drColumn["NUMERIC_SCALE"] != System.DBNull.Value)
                    return Convert.ToDecimal(m_drColumn["NUMERIC_SCALE"]);
                else
                    return decimal.MinusOne;
            }
        }
        public bool ForeignKey
        {
            get
            {
                // True as soon as one relation row exists; a null or empty array gives false.
                return (this.m_arrdrRelations != null && this.m_arrdrRelations.Length > 0);
            }
        }
        public bool PrimaryKey
        {
            get
            {
                return this.m_bIsPK;
            }
        }
        public string Default
        {
            get
            {
                return read.ReadString(this.m_drColumn["COLUMN_DEFAULT"], false);
            }
        }
        public bool IsIdentity
        {
            get
            {
                return this.m_bIsIdentity;
            }
        }

        /// <summary>
        /// Keys are boxed int codes, so a lookup must pass an int as well: a decimal or short of
        /// the same number is a different key and finds nothing. The value 30 is only an initial
        /// capacity.
        /// </summary>
        private static Hashtable Sm_hstProviderSpecificTypes = new Hashtable(30);

        private static void CreateSqlServerMapType()
        {
            // Clearing first keeps codes from an earlier provider's map from remaining after a
            // switch.
            Sm_hstProviderSpecificTypes.Clear();
            Sm_hstProviderSpecificTypes.Add(2, typeof(int));
            Sm_hstProviderSpecificTypes.Add(3, typeof(int));
            Sm_hstProviderSpecificTypes.Add(4, typeof(decimal));
            Sm_hstProviderSpecificTypes.Add(5, typeof(double));
            Sm_hstProviderSpecificTypes.Add(6, typeof(string));
            Sm_hstProviderSpecificTypes.Add(11, typeof(bool));
            Sm_hstProviderSpecificTypes.Add(12, typeof(object));
            Sm_hstProviderSpecificTypes.Add(17, typeof(byte));
            Sm_hstProviderSpecificTypes.Add(20, typeof(long));
            Sm_hstProviderSpecificTypes.Add(72, typeof(Guid));
            Sm_hstProviderSpecificTypes.Add(128, typeof(byte[]));
            Sm_hstProviderSpecificTypes.Add(129, typeof(string));
            Sm_hstProviderSpecificTypes.Add(130, typeof(string));
            Sm_hstProviderSpecificTypes.Add(131, typeof(decimal));
            Sm_hstProviderSpecificTypes.Add(135, typeof(DateTime));
        }
        private static void CreateOracleMapType()
        {
            // This map is smaller, so a code that only the SQL Server map has, such as 130, makes
            // GetFieldType throw for an Oracle column.
            Sm_hstProviderSpecificTypes.Clear();
            Sm_hstProviderSpecificTypes.Add(129, typeof(string));
            Sm_hstProviderSpecificTypes.Add(135, typeof(DateTime));
            Sm_hstProviderSpecificTypes.Add(5, typeof(double));
            Sm_hstProviderSpecificTypes.Add(131, typeof(decimal));
            Sm_hstProviderSpecificTypes.Add(139, typeof(decimal));
            Sm_hstProviderSpecificTypes.Add(128, typeof(byte[]));
        }


        /// <summary>
        /// The provider name is upper-cased before the switch, so case does not matter; an unknown
        /// provider only writes a trace message and leaves the shared map as it was, either empty
        /// or still holding the previous provider's codes. A null name throws.
        /// </summary>
        public static void CreateProviderMapType(string a_strProvider)
        {
            if (a_strProvider == null)
                throw new ArgumentNullException();
            switch(a_strProvider.ToUpper())
            {
                case "SQLOLEDB":
                case "SQLOLEDB.1":
				case "MSOLEDBSQL":
                    CreateSqlServerMapType();
                    break;
                case "ORAOLEDB.ORACLE":
                    CreateOracleMapType();
                    break;
                default:
                    System.Diagnostics.Trace.WriteLine(Properties.Resources.Informacje_o_typach_danych_nie, 
                        "DBSchema");
                    break;
            }
        }
        private Type GetFieldType(int a_nDataType)
		{
			// Traced: code 131 maps to decimal under either provider map, while code 3 maps to int
			// only after CreateSqlServerMapType; a missing code ends in
			// ArgumentOutOfRangeException rather than a default type.
			object objType = Sm_hstProviderSpecificTypes[a_nDataType];
			if(objType == null)
				throw new ArgumentOutOfRangeException(Properties.Resources.Brak_definicji_typu_tego_pola_);
			return (Type)objType;
		}

		/// <summary>
		/// Name, default, description, key flags, nullability, type code and length are checked in
		/// turn, and each difference appends two lines, this column's first; strings are compared
		/// with !=, so null against an empty string counts as a difference. Nothing differing gives
		/// an empty string, and a null argument throws.
		/// </summary>
		public string CompareSchema(OleDBSchemaColumn a_ODBscSchemat)
		{
			if(a_ODBscSchemat == null)
				throw new ArgumentNullException();
            StringBuilder sb = new StringBuilder();
			if(this.Name != a_ODBscSchemat.Name)
			{
				sb.Append(this.DisplayColumnPropertyRaport(this,  Properties.Resources.Nazwa, this.Name));
				sb.Append(this.DisplayColumnPropertyRaport(a_ODBscSchemat, Properties.Resources.Nazwa,
					a_ODBscSchemat.Name));
			}
            if (this.Default != a_ODBscSchemat.Default)
            {
                sb.Append(this.DisplayColumnPropertyRaport(this, Properties.Resources.SchemeColumn_Default_DispName, this.Default));
                sb.Append(this.DisplayColumnPropertyRaport(a_ODBscSchemat, Properties.Resources.SchemeColumn_Default_DispName,
                    a_ODBscSchemat.Default));
            }
			if(this.Description != a_ODBscSchemat.Description)
			{
				sb.Append(this.DisplayColumnPropertyRaport(this, Properties.Resources.Opis, this.Description));
				sb.Append(this.DisplayColumnPropertyRaport(a_ODBscSchemat, Properties.Resources.Opis,
					a_ODBscSchemat.Description));
			}
			if(this.PrimaryKey != a_ODBscSchemat.PrimaryKey)
			{
				sb.Append(this.DisplayColumnPropertyRaport(this, Properties.Resources.SchemeColumn_PrimaryKey_DispName, this.PrimaryKey.ToString()));
				sb.Append(this.DisplayColumnPropertyRaport(a_ODBscSchemat, Properties.Resources.SchemeColumn_PrimaryKey_DispName,
					a_ODBscSchemat.PrimaryKey.ToString()));
			}
			if(this.ForeignKey != a_ODBscSchemat.ForeignKey)
			{
				sb.Append(this.DisplayColumnPropertyRaport(this, Properties.Resources.SchemeColumn_ForeignKey_DispName, this.ForeignKey.ToString()));
				sb.Append(this.DisplayColumnPropertyRaport(a_ODBscSchemat, Properties.Resources.SchemeColumn_ForeignKey_DispName,
					a_ODBscSchemat.ForeignKey.ToString()));
			}
			if(this.IsNullable != a_ODBscSchemat.IsNullable)
			{
				sb.Append(this.DisplayColumnPropertyRaport(this, Properties.Resources.Dozwolony_NULL, this.IsNullable.ToString()));
				sb.Append(this.DisplayColumnPropertyRaport(a_ODBscSchemat, Properties.Resources.Dozwolony_NULL,
					a_ODBscSchemat.IsNullable.ToString()));
			}
			if(this.DataType != a_ODBscSchemat.DataType)
			{
				sb.Append(this.DisplayColumnPropertyRaport(this, Properties.Resources.SchemeColumn_DataTypeName_DispName, this.DataType.ToString()));
				sb.Append(this.DisplayColumnPropertyRaport(a_ODBscSchemat, Properties.Resources.SchemeColumn_DataTypeName_DispName,
					a_ODBscSchemat.DataType.ToString()));
			}
			if (this.CharMaxLength != a_ODBscSchemat.CharMaxLength)
			{
				sb.Append(this.DisplayColumnPropertyRaport(this, Properties.Resources.Dlugosc, this.CharMaxLength.ToString()));
				sb.Append(this.DisplayColumnPropertyRaport(a_ODBscSchemat, Properties.Resources.Dlugosc, a_ODBscSchemat.CharMaxLength.ToString()));
			}
			return sb.ToString();
		}
		/// <summary>
		/// Each line starts with the column's ToString text (database, table, column), then the
		/// property label and the value between two resource texts, ending with a newline.
		/// </summary>
		private string DisplayColumnPropertyRaport(OleDBSchemaColumn a_odbscView, 
			string a_strProperty, string a_strValue)
		{
            StringBuilder sbView = new StringBuilder();
			sbView.Append(a_odbscView);
            sbView.Append(Properties.Resources.Wlasciwosc);
            sbView.Append(a_strProperty);
            sbView.Append(Properties.Resources.Wartosc);
            sbView.Append(a_strValue);
            sbView.Append(System.Environment.NewLine);
			return sbView.ToString();
		}
		#region IComparable Members

		/// <summary>
		/// Any object that is not an OleDBSchemaColumn throws InvalidCastException at the cast;
		/// string.Compare orders culture-sensitively and puts a null name before every other name.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(obj == null)
				throw new ArgumentNullException();
			string strName = ((OleDBSchemaColumn)obj).Name;
			return string.Compare(this.Name, strName);
		}

		#endregion
		/// <summary>
		/// Equality rests on Name alone, so columns from different tables or databases are equal
		/// when names match. Array.IndexOf in the comparison code depends on this. Null or another
		/// type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is OleDBSchemaColumn))
				return false;
			if(this.Name != ((OleDBSchemaColumn)obj).Name)
				return false;
			return true;
		}

		/// <summary>
		/// Hashes the same Name that Equals compares, so equal columns always give equal hash
		/// codes, and unnamed ones give 0.
		/// </summary>
		public override int GetHashCode()
		{
			return Name == null ? 0 : Name.GetHashCode();
		}

		/// <summary>
		/// Reads Table, so this needs the table passed to the constructor; it also supplies the
		/// prefix of every CompareSchema report line.
		/// </summary>
		public override string ToString()
		{
            StringBuilder sb = new StringBuilder();
            sb.Append(Properties.Resources.Baza);
            sb.Append(this.Table.DataBaseName);
            sb.Append(Properties.Resources.Tabela);
            sb.Append(this.Table.Name);
            sb.Append(Properties.Resources.Kolumna);
            sb.Append(Name);
			return sb.ToString();
		}
        #endregion

        
	}
}
