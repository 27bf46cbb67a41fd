using System;
using System.Data;
using System.ComponentModel;
using System.Xml.Serialization;
using Vision.DataAccess.Utils;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Kolumna w tebli bazy danych.
	/// </summary>
	public class SchemeColumn : SchemeSimpleObject
	{
		private SchemeTable m_stConnected;

		private bool m_bNullable;

		private decimal m_dDataType;
		private string m_strDataTypeName;

		private decimal m_dcCharMaxLength;
		private decimal m_dcNumericPrecision;
		private decimal m_dcNumericScale;

		/// <summary>
		/// Pole tabeli bazy danych - zawiera informacje o pozycji kolumny.
		/// </summary>
		public int ColumnPosition
		{
			get { return m_columnPosition; }
			set { m_columnPosition = value; }
		}

		private bool m_bHasDefault;
		private string m_strDefault;

		private bool m_bPrimaryKey;

		/// <summary>
		/// Informacja czy kolumna dopuszcza wartosci puste.
		/// </summary>
		[XmlAttribute]
		[ResDisplayName("SchemeColumn_Nullable_DispName")]
		[ReadOnly(true)]
		[DefaultValue(false)]
		public bool Nullable
		{
			get { return m_bNullable; }
			set { m_bNullable = value; }
		}

		/// <summary>
		/// Dlugosc znakowej wartosci pola.
		/// </summary>
		[XmlAttribute]
		[ResDisplayName("SchemeColumn_CharMaxLength_DispName")]
		[ReadOnly(true)]
		[DefaultValue(typeof(decimal), "0")]
		public decimal CharMaxLength
		{
			get { return m_dcCharMaxLength; }
			set { m_dcCharMaxLength = value; }
		}

		/// <summary>
		/// Dlugosc liczbowej wartosci pola.
		/// </summary>
		[XmlAttribute]
		[ResDisplayName("SchemeColumn_NumericPrecision_DispName")]
		[ReadOnly(true)]
		[DefaultValue(typeof(decimal), "0")]
		public decimal NumericPrecision
		{
			get { return m_dcNumericPrecision; }
			set { m_dcNumericPrecision = value; }
		}

		/// <summary>
		/// Dlugosc precyzji liczbowej wartosci pola.
		/// </summary>
		[XmlAttribute]
		[ResDisplayName("SchemeColumn_NumericScale_DispName")]
		[ReadOnly(true)]
		[DefaultValue(typeof(decimal), "0")]
		public decimal NumericScale
		{
			get { return m_dcNumericScale; }
			set { m_dcNumericScale = value; }
		}

		/// <summary>
		/// Indsektacja informujaca czy kolumna nalezy do klucza glownego.
		/// </summary>
		[XmlAttribute]
		[ResDisplayName("SchemeColumn_PrimaryKey_DispName")]
		[DefaultValue(false)]
		[ReadOnly(true)]
		public bool PrimaryKey
		{
			get { return m_bPrimaryKey; }
			set { m_bPrimaryKey = value; }
		}

		/// <summary>
		/// Informacja czy kolumna ma wartosc domyslna.
		/// </summary>
		[XmlAttribute]
		[ResDisplayName("SchemeColumn_HasDefault_DispName")]
		[DefaultValue(false)]
		[ReadOnly(true)]
		public bool HasDefault
		{
			get { return m_bHasDefault; }
			set { m_bHasDefault = value; }
		}

		/// <summary>
		/// Wartosc domyslna kolumny.
		/// </summary>
		[ResDisplayName("SchemeColumn_Default_DispName")]
		[ReadOnly(true)]
		[XmlAttribute]
		public string Default
		{
			get { return m_strDefault; }
			set { m_strDefault = value; }
		}

		/// <summary>
		/// Tebela ktorej wlasnoscia jest dane pole.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public SchemeTable Table
		{
			get { return m_stConnected; }
			set { m_stConnected = value; }
		}

		/// <summary>
		/// Pole tabeli bazy danych - zawiera informacje o typie danych.
		/// </summary>
		[XmlAttribute, Browsable(false), DefaultValue(typeof(decimal), "0")]
		public decimal DataType
		{
			get { return m_dDataType; }
			set { m_dDataType = value; }
		}

		[ResDisplayName("SchemeColumn_DataTypeName_DispName")]
		[ReadOnly(true)]
		[XmlAttribute]
		public string DataTypeName
		{
			get { return m_strDataTypeName; }
			set { m_strDataTypeName = value; }
		}

		/// <summary>
		/// Obiektowe pole przechowujace informacje o  typie danych.
		/// </summary>
		[Browsable(false), XmlIgnore]
		[Obsolete("to trzeba poprawić - nie może być tak żeby na raz działało tylko jedno mapowanie numer->typ!")]
		public Type DataCLRType
		{
			get
			{
				// A DataType of -1 means an unknown type, which maps to object without consulting
				// any type map.
				if(this.DataType == -1)
					return typeof(object);
				else
					return this.GetFieldType();
			}
		}

		[XmlAttribute]
		[ResDisplayName("SchemeColumn_ForeignKey_DispName")]
		[ReadOnly(true)]
		[DefaultValue(false)]
		public bool ForeignKey
		{
			get { return m_bForeignKey; }
			set { m_bForeignKey = value; }
		}
		private bool m_bForeignKey;

		[XmlAttribute]
		[ResDisplayName("SchemeColumn_IsIdentity_DispName")]
		[ReadOnly(true)]
		[DefaultValue(false)]
		public bool IsIdentity
		{
			get { return m_bIsIdentity; }
			set { m_bIsIdentity = value; }
		}
		private bool m_bIsIdentity;

		/// <summary>
		/// Pole tylko do odczytu - określa czy pole może brać udział w operacji INSERT.
		/// </summary>
		public bool IsInsertable
		{
			get
			{
				// Without a table or type map, or when no mapping has this type name, the column
				// counts as insertable.
				if(Table != null && Table.TypeMap != null)
				{
					foreach(SqlDataTypeMap.DbTypeInfo dtiCurrent in this.Table.TypeMap.DbTypes)
					{
						if(dtiCurrent.Name == DataTypeName)
							return dtiCurrent.IsInsertable;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Wyswietlana nazwa informacji.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			System.Text.StringBuilder strb = new System.Text.StringBuilder();

			strb.Append(Properties.Resources.Baza);
			strb.Append(Table != null ? Table.DataBaseName : Properties.Resources.Nieznana);
			strb.Append(Properties.Resources.Tabela);
			strb.Append(Table != null ? Table.Name : Properties.Resources.Nieznana);
			strb.Append(Properties.Resources.Kolumna);
			strb.Append(this.Name);

			return strb.ToString();
		}

		[Obsolete("to trzeba poprawić - nie może być tak żeby na raz działało tylko jedno mapowanie numer->typ!")]
		public static void CreateProviderMapTypeOle(string a_strProvider)
		{
			SchemeColumn.StaticDefaultMap = SqlDataTypeMap.GetProviderMapTypeOleDB(a_strProvider);
		}

		[Obsolete("to trzeba poprawić - nie może być tak żeby na raz działało tylko jedno mapowanie numer->typ!")]
		private Type GetFieldType()
		{
			SqlDataTypeMap ProviderMap = null;

			if(Table != null)
				ProviderMap = Table.TypeMap;
			// The table's own map takes precedence; the static map is the fallback and must be set
			// first through CreateProviderMapTypeOle.
			if(ProviderMap == null)
			{
				ProviderMap = StaticDefaultMap;
				if(SchemeColumn.StaticDefaultMap == null)
					throw new ArgumentOutOfRangeException("a_nDataType", Properties.Resources.Procedura_CreateProviderMapTyp);
			}

			// Lookup by numeric code first, then by type name. The cast truncates the decimal code
			// to int.
			object fieldType = ProviderMap[(int)DataType];

			if(fieldType == null)
				fieldType = ProviderMap[DataTypeName];
			if(fieldType == null)
				throw new ArgumentOutOfRangeException("a_nDataType", Properties.Resources.Brak_definicji_typu_tego_pola + DataType.ToString());

			return (Type)fieldType;
		}

		/// <summary>
		/// Ustawia typ kolumny - jako klucz podstawowy
		/// </summary>
		/// <param name="a_primaryKey"></param>
		public void SetPrimaryKeyValue(bool a_primaryKey)
		{
			PrimaryKey = a_primaryKey;

			// Setting true adds a new single-column constraint named "PK_" + column name, even if
			// the table already has a primary key. It requires Table to be set.
			if(PrimaryKey)
			{
				SchemeConstraint newPK = new SchemeConstraint();
				newPK.Name = "PK_" + Name;
				newPK.Table = Table;
				newPK.ConstraintType = SchemeConstraintType.PrimaryKey;
				newPK.Columns.Add(this);
				this.Table.Constraints.Add(newPK);
			}
			else
			{
				// Removes this column from every primary key constraint of the table. A constraint
				// left with no columns is dropped, and index-- keeps the loop
				// from skipping the next entry.
				for(int index = 0; index < Table.Constraints.Count; index++)
				{
					if(Table.Constraints[index].ConstraintType != SchemeConstraintType.PrimaryKey)
						continue;
					if(Table.Constraints[index].Columns.Contains(this))
						Table.Constraints[index].Columns.Remove(this);
					if(Table.Constraints[index].Columns.Count == 0)
						Table.Constraints.RemoveAt(index--);
				}
			}
		}

		/// <summary>
		/// Statyczne mapowanie typow.
		/// </summary>
		/// <remarks>
		/// Statyczne mapowanie wykorzystywane jest wtedy, gdy kolumna nie ma tabeli z mapowaniem typow.
		/// </remarks>
		[Obsolete("całość schematów jest do poprawki - teraz działa w jednym wątku pod warunkiem zawołania metody ustalającej typ sterownika")]
		public static SqlDataTypeMap StaticDefaultMap;

		/// <summary>
		/// A position of -1 means the position is not known.
		/// </summary>
		private int m_columnPosition = -1;
	}
}
