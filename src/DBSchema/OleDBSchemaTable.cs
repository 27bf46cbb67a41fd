using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Text;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchema
{
	/// <summary>
	/// Definicja tabeli wewn¹trz schematu bazy danych (informacje wydobyte przy u¿yciu interfejsu OLEDB).
	/// </summary>
	[Obsolete("Korzystaj z nowych obiektów do schematów baz danych: ISchemeInfo")]
	public class OleDBSchemaTable : IComparable
	{
		/// <summary>
		/// Row picked from the tables schema by exact TABLE_NAME; every name-based property reads
		/// from it.
		/// </summary>
		private DataRow m_drInfo;// informacje o schemacie tabelu
		private DataRow[] m_arrPrimaryKey;// dane ruoerowe klucza g³ównego
		private DataRow[] m_arrColumns;// dane wiersowe kolumn
		private DataRow[] m_arrRelations;// dane wierszowe relacji
		private OleDBSchemaColumn[] m_arrColumnsSchema;
		private OleDBSchemaRelation[] m_arrRelationsSchema;

        private string m_strServerName; 

        /// <summary>
        /// Internal so each column can register itself while the table is still being built; stays
        /// null when no column claims it.
        /// </summary>
        internal OleDBSchemaColumn m_odbscIdentityColumn;

		/// <summary>
		/// Konstrutor.
		/// </summary>
		/// <param name="a_strTableName">Nazwa tabeli.</param>
		/// <param name="a_strTableCatalog">Katalog tabeli.</param>
		/// <param name="a_strTableSchema">Schemat tabeli.</param>
		/// <param name="a_dtTablesInfo">Dane o tabeli.</param>
		/// <param name="a_dtTablePrimaryKey">Dane o kluczu g³ównym tabeli.</param>
		/// <param name="a_dtColumnsInfo">Dane o kolumnach.</param>
		/// <param name="a_dtForeignKeys">Dane o kluczach obcych.</param>
		internal OleDBSchemaTable(string a_strServerName, string a_strTableName, 
			string a_strTableCatalog, string a_strTableSchema, DataTable a_dtTablesInfo,
			DataTable a_dtTablePrimaryKey, DataTable a_dtColumnsInfo, DataTable a_dtForeignKeys)
		{
            // Order matters: the primary key and relation rows must be gathered before the
            // columns, because each column is built from IsPrimaryKey and SelectRelations over
            // those arrays.
            m_strServerName = a_strServerName;
			CollectTableInfo(a_dtTablesInfo, a_strTableName);
			CollectPrimaryKey(a_dtTablePrimaryKey, a_strTableName);
			CollectRelations(a_dtForeignKeys, a_strTableName);
			CollectColumns(a_dtColumnsInfo, a_dtTablePrimaryKey, a_strTableName);
		}
		
		/// <summary>
		/// Collect table info.
		/// </summary>
		/// <param name="a_dtTablesInfo">Informacje o tabelach w bazie danych.</param>
		/// <param name="a_strTableName">Nazwa tabeli.</param>
		private void CollectTableInfo(DataTable a_dtTablesInfo, string a_strTableName)
		{
			// With a null name the filter stays empty and Select returns every row, so this
			// succeeds only when the schema table holds exactly one table.
			string s = string.Empty;
			if (a_strTableName != null)
			{
				s += "TABLE_NAME='" + a_strTableName + "'";
			}
			// The name is pasted into the filter expression unescaped; a name containing a quote
			// breaks the expression.
			DataRow[] arrRows = a_dtTablesInfo.Select(s);
            // Zero or several matches both throw, so a constructed object always has a single info
            // row.
            if (arrRows.Length != 1)
            {
                throw new ArgumentOutOfRangeException(string.Format(Resources.Brak_definicji_tabeli_0_lub_wi, a_strTableName, arrRows.Length.ToString()));
            }
			m_drInfo = arrRows[0];
		}

		/// <summary>
		/// Gather relations info.
		/// </summary>
		/// <param name="a_dtForeignKeys">Dta table with relations info.</param>
		/// <param name="a_strTableName">Nazwa tabeli.</param>
		private void CollectRelations(DataTable a_dtForeignKeys, string a_strTableName)
		{
			// Takes relations where the table is on either side, so the array mixes outgoing and
			// incoming foreign keys.
			m_arrRelations = a_dtForeignKeys.Select
				(string.Format("FK_TABLE_NAME='{0}' OR PK_TABLE_NAME='{0}'", a_strTableName));

			m_arrRelationsSchema = new OleDBSchemaRelation[m_arrRelations.Length];
			int iIndex = 0;
			foreach (DataRow drRelation in m_arrRelations)
			{
				m_arrRelationsSchema[iIndex++] = new OleDBSchemaRelation(drRelation);
			}
		}

		/// <summary>
		/// Gather columns info.
		/// </summary>
		/// <param name="a_dtColumnsInfo">Table with columns info.</param>
		/// <param name="a_strTableName">Nazwa tabeli.</param>
		/// <param name="a_dtTablePrimaryKey">Dane o kluczu g³ównym tabeli.</param>
		private void CollectColumns(DataTable a_dtColumnsInfo, DataTable a_dtTablePrimaryKey, string a_strTableName)
		{
			m_arrColumns = a_dtColumnsInfo.Select
				(string.Format("TABLE_NAME='{0}'", a_strTableName));
			// Repeats the primary key select but keeps an empty array here, while
			// CollectPrimaryKey used null; both forms are handled by IsPrimaryKey and PKColumns.
			m_arrPrimaryKey = a_dtTablePrimaryKey.Select
				(string.Format("TABLE_NAME='{0}'", a_strTableName));

			m_arrColumnsSchema = new OleDBSchemaColumn[m_arrColumns.Length];
			int iIndex = 0;
			foreach (DataRow drColumn in m_arrColumns)
			{
				// The constructor passes this table so the column can refer back to it.
				m_arrColumnsSchema[iIndex++] = new OleDBSchemaColumn(this, drColumn,
					IsPrimaryKey((string)drColumn["COLUMN_NAME"]),
					SelectRelations((string)drColumn["COLUMN_NAME"]));
			}
		}

		/// <summary>
		/// Gather information about primary key.
		/// </summary>
		/// <param name="a_dtTablePrimaryKey">Informacje o kluczu g³ównym tabeli.</param>
		/// <param name="a_strTableName">Nazwa tabeli.</param>
		private void CollectPrimaryKey(DataTable a_dtTablePrimaryKey, string a_strTableName)
		{
			m_arrPrimaryKey = a_dtTablePrimaryKey.Select
				(string.Format("TABLE_NAME='{0}'", a_strTableName));
			if (m_arrPrimaryKey.Length == 0)
			{
				// Null marks a table without a primary key; readers check for both null and an
				// empty array.
				m_arrPrimaryKey = null;// klucz g³ówny nie występuje
			}
		}

		/// <summary>
		/// Returns database column schema definitions.
		/// </summary>
		public OleDBSchemaColumn[] Columns
		{
			get
			{
				return m_arrColumnsSchema;
			}
		}

		/// <summary>
		/// Returns database relations schema definitions.
		/// </summary>
		public OleDBSchemaRelation[] Relations
		{
			get
			{
				return m_arrRelationsSchema;
			}
		}

		/// <summary>
		/// Returns column definition by column name.
		/// </summary>
		/// <param name="a_strColumnName">Nazwa kolumny.</param>
		/// <returns>Definicja kolumny.</returns>
		public OleDBSchemaColumn GetColumnByName(string a_strColumnName)
		{
			foreach (OleDBSchemaColumn odbscColumn in Columns)
			{
				if (odbscColumn.Name == a_strColumnName)
				{
					return odbscColumn;
				}
			}
			return null;
		}

		/// <summary>
		/// Zwraca informacjê o relacji bazodanowej.
		/// </summary>
		/// <param name="a_strRelationName"></param>
		/// <returns></returns>
		public OleDBSchemaRelation GetRelationByName(string a_strRelationName)
		{
			foreach (OleDBSchemaRelation odbsrRelation in Relations)
			{
				if (odbsrRelation.Name == a_strRelationName)
				{
					return odbsrRelation;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns table name.
		/// </summary>
		public string Name
		{
			get
			{
				// The indexer throws for an unknown column rather than returning null, so only the
				// DBNull check matters for a present column.
				if ((m_drInfo["TABLE_NAME"] != null) && (m_drInfo["TABLE_NAME"] != DBNull.Value))
				{
					return (string)m_drInfo["TABLE_NAME"];
				}
				return null;
			}
		}

		/// <summary>
		/// Returns table's schema name.
		/// </summary>
		public string Schema
		{
			get
			{
				if ((m_drInfo["TABLE_SCHEMA"] != null) && (m_drInfo["TABLE_SCHEMA"] != DBNull.Value))
				{
					return (string)m_drInfo["TABLE_SCHEMA"];
				}
				return null;
			}
		}

		/// <summary>
		/// Returns description about table.
		/// </summary>
		public string Description
		{
			get
			{
				if ((m_drInfo["DESCRIPTION"] != null) && (m_drInfo["DESCRIPTION"] != DBNull.Value))
				{
					return (string)m_drInfo["DESCRIPTION"];
				}
				return null;
			}
		}

		/// <summary>
		/// Returns primary key name.
		/// </summary>
		[Obsolete("Kluczy głównych może być wiele. Korzystaj z właściwości PKNames.")]
		public string PKName
		{
			get
			{
				string[] arrKeyNames = PKNames;
				if (arrKeyNames.Length == 0)
				{
					return null;
				}
				return arrKeyNames[0];
			}
		}

		/// <summary>
		/// Returns primary key names.
		/// </summary>
		public string[] PKNames
		{
			get
			{
				if ( 
					m_arrPrimaryKey !=null 
					&& (m_arrPrimaryKey.Length != 0)
					&& m_arrPrimaryKey[0].Table.Columns.Contains("PK_NAME")
					&& (m_arrPrimaryKey[0]["PK_NAME"] != null)
					&& (m_arrPrimaryKey[0]["PK_NAME"] != DBNull.Value))
				{
					string[] arrPkNames = new string[m_arrPrimaryKey.Length];
					int index = 0;
					foreach (DataRow row in m_arrPrimaryKey)
					{
						// Only the first row was checked for DBNull; a DBNull in a later row makes
						// this cast throw.
						arrPkNames[index++] = (string)row["PK_NAME"];
					}
					return arrPkNames;
				}
				return new string[0];
			}
		}

        /// <summary>
		/// Returns primary key column name.
		/// </summary>
		[Obsolete("Kluczy głównych może być wiele. Korzystaj z właściwości PKColumns.")]
		public string PKColumn
		{
			get
			{
				string[] arrColumns = PKColumns;
				if (arrColumns.Length == 0)
				{
					return null;
				}
				return arrColumns[0];
			}
		}

		/// <summary>
		/// Return prikary key columns names.
		/// </summary>
		public string[] PKColumns
		{
			get
			{
				if ((m_arrPrimaryKey != null) 
                    && (m_arrPrimaryKey.Length != 0)
					&& (m_arrPrimaryKey[0]["COLUMN_NAME"] != null)
					&& (m_arrPrimaryKey[0]["COLUMN_NAME"] != DBNull.Value))
				{
					string[] arrColumnsNames = new string[m_arrPrimaryKey.Length];
					int index = 0;
					foreach (DataRow row in m_arrPrimaryKey)
					{
						arrColumnsNames[index++] = (string)row["COLUMN_NAME"];
					}
                    return arrColumnsNames;
				}
                return new string[0];
			}
		}

		/// <summary>
		/// Returns database name.
		/// </summary>
		public string DataBaseName
		{
			get
			{
				// Takes the first field of the info row, which in the OLE DB tables schema is the
				// catalog.
				return m_drInfo.ItemArray[0].ToString();
			}
		}

        /// <summary>
        /// Zwraca nazwê serwera.
        /// </summary>
        public string ServerName
        {
            get
            {
                return this.m_strServerName;
            }
        }

		/// <summary>
		/// Returns column defined a identity key.
		/// </summary>
		public OleDBSchemaColumn IdentityColumn
		{
			get
			{
				return m_odbscIdentityColumn;
			}
		}

		/// <summary>
		/// Wybiera relacje powi¹zane z kolumn¹.
		/// </summary>
		/// <param name="a_strColumn"></param>
		/// <returns></returns>
		private DataRow[] SelectRelations(string a_strColumn)
		{
			// A table without relations gets an empty array, never null.
			if(m_arrRelations == null)
			{
				return new DataRow[0];
			}
			ArrayList list = new ArrayList();
			foreach(DataRow drRelation in m_arrRelations)
			{
				// ToString turns DBNull into an empty string, so an empty column name could match
				// a relation with a missing column.
				if ((drRelation["PK_COLUMN_NAME"].ToString() == a_strColumn) ||
					(drRelation["FK_COLUMN_NAME"].ToString() == a_strColumn))
				{
					list.Add(drRelation);
				}
			}
			return (DataRow[])list.ToArray(typeof(DataRow));
		}

		/// <summary>
		/// Czy kolumna jest czêœci¹ klucza g³ównego?
		/// </summary>
		/// <param name="a_strColumn"></param>
		/// <returns></returns>
		private bool IsPrimaryKey(string a_strColumn)
		{
			if(m_arrPrimaryKey == null)
			{
				return false;
			}
            foreach (DataRow row in m_arrPrimaryKey)
            {
				if(row["COLUMN_NAME"].ToString() == a_strColumn)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Zwraca prefiks tabeli.
		/// </summary>
		/// <returns></returns>
		public string GetPrefix()
		{
			// Prefix is the text before the first underscore of the first key column, e.g.
			// "ORD_ID" gives "ORD"; a leading underscore or no underscore gives an empty string.
			if (PKColumns.Length > 0)
			{
				int index = PKColumns[0].IndexOf("_");
                if (index > 0)
                {
					return PKColumns[0].Substring(0, index);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Comparison method.
		/// </summary>
		/// <param name="a_ODBstSchemat">Schemat do porównania.</param>
		/// <returns>Informacje o ró¿nicach w schematach.</returns>
		public string CompareSchema(OleDBSchemaTable a_ODBstSchemat)
		{
			if(a_ODBstSchemat == null)
			{
				throw new System.ArgumentNullException();
			}
            StringBuilder sb = new StringBuilder();

			//Porównanie nazw i opisów
            if (this.Name != a_ODBstSchemat.Name)
            {
                sb.Append(DisplayTablePropertyReport(this, Resources.Nazwa, this.Name));
                sb.Append(DisplayTablePropertyReport(a_ODBstSchemat, Resources.Nazwa, a_ODBstSchemat.Name));
            }
            if (this.Description != a_ODBstSchemat.Description)
            {
                sb.Append(DisplayTablePropertyReport(this, Resources.Opis, this.Description));
                sb.Append(DisplayTablePropertyReport(a_ODBstSchemat, Resources.Opis, a_ODBstSchemat.Description));
            }
			// Key differences are reported in both directions: columns present in only one of the
			// two keys.
			sb.Append(this.ComparePKColumns(a_ODBstSchemat));

			//Krok 2: dostarczenie informacji o kolumnach, które wystêpuj¹ w jednej
			//z tabel, ale nie wystêpuj¹ w drugiej
			sb.Append(this.CompareColumns(a_ODBstSchemat.Columns));

			//Krok 3: dostarczenie informacji o relacjach, które wystêpuj¹ w jednej
			//z tabel, ale nie wystêpuj¹ w drugiej
			sb.Append(this.CompareRelations(a_ODBstSchemat.Relations));

            return sb.ToString();
		}

		/// <summary>
		/// Compares primary key definitions.
		/// </summary>
		/// <param name="a_ODBstSchemat">Schemat tabeli do porównania.</param>
		/// <returns>Informacje o ró¿nicach w definicjach.</returns>
		private string ComparePKColumns(OleDBSchemaTable a_ODBstSchemat)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string strTable1KeyColumn in this.PKColumns)
			{
				if (Array.IndexOf(a_ODBstSchemat.PKColumns, strTable1KeyColumn) < 0)
				{
					sb.Append(this.ComparePKColumnsReport(strTable1KeyColumn, this));
				}
            }
            foreach (string strTable2KeyColumn in a_ODBstSchemat.PKColumns)
            {
				if (Array.IndexOf(this.PKColumns, strTable2KeyColumn) < 0)
				{
					sb.Append(this.ComparePKColumnsReport(strTable2KeyColumn, a_ODBstSchemat));
				}
            }
			return sb.ToString();
		}

		/// <summary>
		/// Compare column definitions.
		/// </summary>
		/// <param name="a_ODBscSchemat">Schemat kolumn do porównania.</param>
		/// <returns>Informacje o ró¿nicach w definicjach.</returns>
		private string CompareColumns(OleDBSchemaColumn[] a_ODBscSchemat)
		{
			ArrayList arrAux1 = new ArrayList();
			ArrayList arrAux2 = new ArrayList();
			ArrayList arrAux3 = new ArrayList();
            StringBuilder sb = new StringBuilder();
            //Petla 1: dostarczenie informacji o kolumnach, które s¹ inaczej zdefiniowane w
            //obu tabelach
			foreach (OleDBSchemaColumn odbscColumnInTable1 in this.Columns)
			{
				int iIndex;
				// Array.IndexOf relies on the column's Equals, so matching follows that class's
				// definition of equality.
				if ((iIndex = Array.IndexOf(a_ODBscSchemat, odbscColumnInTable1)) < 0)
				{
                    arrAux1.Add(odbscColumnInTable1);
					continue;
				}
				// Despite its name, arrTable1Unique holds the columns found in both tables; the
				// second loop reports table-2 columns that are not among them.
				arrAux2.Add(odbscColumnInTable1);// kolumna jest w obu definicjach
                sb.Append(odbscColumnInTable1.CompareSchema(a_ODBscSchemat[iIndex]));
			}
			OleDBSchemaColumn[] arrTable1Unique = new OleDBSchemaColumn[arrAux2.Count];
			arrAux2.CopyTo(arrTable1Unique);

			OleDBSchemaColumn[] arrTable1MissingColumns = new OleDBSchemaColumn[arrAux1.Count];
			arrAux1.CopyTo(arrTable1MissingColumns);

			//Krok 2: dostarczenie informacji o kolumnach, które wystêpuj¹ w drugiej
			//z tabel, ale nie wystêpuj¹ w pierwszej
            foreach (OleDBSchemaColumn odbscColumnInTable2 in a_ODBscSchemat)
            {
				if (Array.IndexOf(arrTable1Unique, odbscColumnInTable2) < 0)
				{
					arrAux3.Add(odbscColumnInTable2);
				}
            }
			OleDBSchemaColumn[] arrTable2MissingColumns = new OleDBSchemaColumn[arrAux3.Count];
			arrAux3.CopyTo(arrTable2MissingColumns);

            //Kolumny z 1 tabeli, których nie ma w 2 tabeli
            sb.Append(OleDBSchemaInfo.DisplayUnique(arrTable1MissingColumns));
            //Kolumny z 2 tabeli, których nie ma w 1 tabeli
            sb.Append(OleDBSchemaInfo.DisplayUnique(arrTable2MissingColumns));

			return sb.ToString();
		}
        
		/// <summary>
		/// Compare relations definitions.
		/// </summary>
		/// <param name="a_odbsrSchemat">Relations schema definitions.</param>
		/// <returns>Compare report.</returns>
		public string CompareRelations(OleDBSchemaRelation[] a_odbsrSchemat)
		{
            StringBuilder sb = new StringBuilder();
			ArrayList arrAux1 = new ArrayList();
			ArrayList arrAux2 = new ArrayList();
			ArrayList arrAux3 = new ArrayList();
			//Petla 1: dostarczenie informacji o relacjach, które s¹ inaczej zdefiniowane w
			//obu tabelach
			foreach (OleDBSchemaRelation odbsrRelation1 in Relations)
			{
				// A relation in which this table is not the primary-key side is skipped; the rest
				// of the report is still gathered.
				if (odbsrRelation1.PrimaryKeyTable != Name)
				{
					continue;// dla obcych tabel nie tworzymy raportu
				}
				int iIndex;
				if ((iIndex = Array.IndexOf(a_odbsrSchemat, odbsrRelation1)) < 0)
				{
					arrAux1.Add(odbsrRelation1);
					continue;
				}
				arrAux2.Add(odbsrRelation1);
				sb.Append(odbsrRelation1.CompareSchema(a_odbsrSchemat[iIndex]));
			}

			OleDBSchemaRelation[] arrTable1Unique = new OleDBSchemaRelation[arrAux2.Count];
			arrAux2.CopyTo(arrTable1Unique);

			OleDBSchemaRelation[] arrTable1MissingRelations = new OleDBSchemaRelation[arrAux1.Count];
			arrAux1.CopyTo(arrTable1MissingRelations);

			//Krok 2: dostarczenie informacji o relacjach, które wystêpuj¹ w drugiej
			//z tabel, ale nie wystêpuj¹ w pierwszej
			foreach (OleDBSchemaRelation odbsrRelation2 in a_odbsrSchemat)
			{
				if (odbsrRelation2.PrimaryKeyTable != Name)
				{
					continue;// dla obcych tabel nie tworzymy raportu
				}
				if (Array.IndexOf(arrTable1Unique, odbsrRelation2) < 0)
				{
					arrAux3.Add(odbsrRelation2);
				}
			}
			OleDBSchemaRelation[] arrTable2MissingRelations = new OleDBSchemaRelation[arrAux3.Count];
			arrAux3.CopyTo(arrTable2MissingRelations);

			//Relacje z 1 tabeli, których nie ma w 2 tabeli
			sb.Append(OleDBSchemaInfo.DisplayUnique(arrTable1MissingRelations));
			//Relacje z 2 tabeli, których nie ma w 1 tabeli
			sb.Append(OleDBSchemaInfo.DisplayUnique(arrTable2MissingRelations));

			return sb.ToString();
		}

		/// <summary>
		/// Generuje raport o ró¿nicach w schemacie.
		/// </summary>
		/// <param name="a_strColumnName"></param>
		/// <param name="a_odbstCompared"></param>
		/// <returns></returns>
		private string ComparePKColumnsReport(string a_strColumnName, OleDBSchemaTable a_odbstCompared)
		{
			StringBuilder sb = new StringBuilder();
			// Appending the table calls ToString, so each line starts with the database and table
			// name.
			sb.Append(a_odbstCompared);
			sb.Append(Vision.DataAccess.Properties.Resources.Kolumna);
			sb.Append(a_strColumnName);
			sb.Append(Vision.DataAccess.Properties.Resources.WystepujeTylkoWTymKluczu);
			sb.Append(System.Environment.NewLine);
			return sb.ToString();
		}

		private string DisplayTablePropertyReport(OleDBSchemaTable a_odbstTable, string a_strProperty, string a_strValue)
		{
            StringBuilder sb = new StringBuilder();
			sb.Append(a_odbstTable);
            sb.Append(Vision.DataAccess.Properties.Resources.Wlasciwosc);
			sb.Append(a_strProperty);
            sb.Append(Vision.DataAccess.Properties.Resources.Wartosc);
			sb.Append(a_strValue);
			sb.Append(System.Environment.NewLine);
			return sb.ToString();
		}

		////////////////////////////////////////////////////////////////////////////////
		//
		//			Overloaded methods
		//
		////////////////////////////////////////////////////////////////////////////////

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// Throws on null and casts without a check, so a value of another type raises
			// InvalidCastException.
			if (obj==null) throw new ArgumentNullException();
			string strObjName=((OleDBSchemaTable)obj).Name;
			return string.Compare(Name, strObjName);
		}

		#endregion

		/// <summary>
		/// Equality is by name only, so same-named tables from different databases compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is OleDBSchemaTable)) return false;
			if (Name != ((OleDBSchemaTable)obj).Name) return false;
			return true;
		}

		public override int GetHashCode()
		{
			// The hash rests on Name, as Equals does, so equal tables hash alike.
			return Name == null ? 0 : Name.GetHashCode();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Vision.DataAccess.Properties.Resources.Baza);
			sb.Append(this.DataBaseName);
			sb.Append(Vision.DataAccess.Properties.Resources.Tabela);
			sb.Append(this.Name);

			return sb.ToString();
		}

	}
}
