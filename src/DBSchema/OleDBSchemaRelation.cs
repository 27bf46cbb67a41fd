/*
 * Wraps one row of an OLE DB foreign-key schema rowset, which names a foreign key with its primary
 * and foreign table and column, and exposes those fields as strings that are null when the row
 * holds DBNull. IsForeignTable tests a table against the foreign side, CompareSchema lists the
 * differences between two relations, and equality, hashing and ordering all rest on the relation
 * name alone.
 */
using System;
using System.Text;
using System.Data;

namespace Vision.DataAccess.DBSchema
{
	#region OleDBSchemaRelation
    [Obsolete("Korzystaj z nowych obiektów do schematów baz danych: ISchemeInfo")]
    public class OleDBSchemaRelation : IComparable
	{
		#region Skladowe
		private DataRow m_drInfo;
		#endregion

		#region Konstruktor
		/// <summary>
		/// The row is kept as it is and every property reads it on each call, so a null row
		/// surfaces only when a property is used.
		/// </summary>
		internal OleDBSchemaRelation(DataRow a_drInfo)
		{
			m_drInfo = a_drInfo;
		}
		#endregion

		#region Akcesory
		public string Name
		{
			get
			{
				// A DBNull key name gives null, and Equals then treats all unnamed relations as
				// equal.
				if(m_drInfo["FK_NAME"] != null && m_drInfo["FK_NAME"] != System.DBNull.Value)
					return (string)m_drInfo["FK_NAME"];
				else
					return null;
			}
		}
		public string PrimaryKeyColumn
		{
			get
			{
				if(m_drInfo["PK_COLUMN_NAME"] != null && m_drInfo["PK_COLUMN_NAME"] != System.DBNull.Value)
					return (string)m_drInfo["PK_COLUMN_NAME"];
				else
					return null;
			}
		}
		public string PrimaryKeyTable
		{
			get
			{
				if(m_drInfo["PK_TABLE_NAME"] != null && m_drInfo["PK_TABLE_NAME"] != System.DBNull.Value)
					return (string)m_drInfo["PK_TABLE_NAME"];
				else
					return null;
			}
		}
		public string ForeignKeyColumn
		{
			get
			{
				if(m_drInfo["FK_COLUMN_NAME"] != null && m_drInfo["FK_COLUMN_NAME"] != System.DBNull.Value)
					return (string)m_drInfo["FK_COLUMN_NAME"];
				else
					return null;
			}
		}
		public string ForeignKeyTable
		{
			get
			{
				if(m_drInfo["FK_TABLE_NAME"] != null && m_drInfo["FK_TABLE_NAME"] != System.DBNull.Value)
					return (string)m_drInfo["FK_TABLE_NAME"];
				else
					return null;
			}
		}
        public string DataBaseName
        {
            get
            {
                // Takes the row's first field by position; DBNull converts to an empty string here
                // rather than null.
                return m_drInfo.ItemArray[0].ToString();
            }
        }
		#endregion

		#region Procedury
        /// <summary>
        /// Metoda sprawdza czy dana tabela jest tabelą obcą
        /// </summary>
        /// <param name="a_table">Tabela, którą kontrolujemy</param>
        /// <returns>Zwraca <c>true</c> jeśli to tabela obca</returns>
		public bool IsForeignTable(OleDBSchemaTable a_table)
		{
            if (a_table == null)
                throw new ArgumentNullException();
			// Ordinal, case-sensitive comparison, so "Orders" and "ORDERS" do not match; only the
			// foreign side is checked, so the table that owns the primary key gives false.
			return a_table.Name == this.ForeignKeyTable;
		}
		/// <summary>
		/// Name, primary table and column, then foreign table and column are compared in turn; each
		/// difference appends two entries, this relation's first. Nothing differing gives an empty
		/// string, and a null argument throws.
		/// </summary>
		public string CompareSchema(OleDBSchemaRelation a_ODBsrSchemat)
		{
            if (a_ODBsrSchemat == null)
                throw new ArgumentNullException();
			StringBuilder sbCompare = new StringBuilder();
			if(this.Name != a_ODBsrSchemat.Name)
			{
				sbCompare.Append(this.DisplayRelationPropertyReport(this, Properties.Resources.Nazwa, this.Name));
				sbCompare.Append(this.DisplayRelationPropertyReport(a_ODBsrSchemat, Properties.Resources.Nazwa,
													a_ODBsrSchemat.Name));
			}
			if(this.PrimaryKeyTable != a_ODBsrSchemat.PrimaryKeyTable)
			{
				sbCompare.Append(this.DisplayRelationPropertyReport(this, Properties.Resources.Pierwsza_tabela, 
					this.PrimaryKeyTable));
				sbCompare.Append(this.DisplayRelationPropertyReport(a_ODBsrSchemat, Properties.Resources.Pierwsza_tabela,
					a_ODBsrSchemat.PrimaryKeyTable));
			}
			if(this.PrimaryKeyColumn != a_ODBsrSchemat.PrimaryKeyColumn)
			{
				sbCompare.Append(this.DisplayRelationPropertyReport(this, Properties.Resources.Pierwsza_kolumna, 
					this.PrimaryKeyColumn));
				sbCompare.Append(this.DisplayRelationPropertyReport(a_ODBsrSchemat, Properties.Resources.Pierwsza_kolumna,
					a_ODBsrSchemat.PrimaryKeyColumn));
			}
			if(this.ForeignKeyTable != a_ODBsrSchemat.ForeignKeyTable)
			{
				sbCompare.Append(this.DisplayRelationPropertyReport(this, Properties.Resources.Druga_tabela, this.ForeignKeyTable));
				sbCompare.Append(this.DisplayRelationPropertyReport(a_ODBsrSchemat, Properties.Resources.Druga_tabela, a_ODBsrSchemat.ForeignKeyTable));
			}
			if(this.ForeignKeyColumn != a_ODBsrSchemat.ForeignKeyColumn)
			{
				sbCompare.Append(this.DisplayRelationPropertyReport(this, Properties.Resources.Druga_kolumna,
					this.ForeignKeyColumn));
				sbCompare.Append(this.DisplayRelationPropertyReport(a_ODBsrSchemat, Properties.Resources.Druga_kolumna,
					a_ODBsrSchemat.ForeignKeyColumn));
			}
			return sbCompare.ToString();
		}
		private string DisplayRelationPropertyReport(OleDBSchemaRelation a_odbsrView, 
			string a_strProperty, string a_strValue)
		{
			StringBuilder sbConcat = new StringBuilder();
			sbConcat.Append(a_odbsrView);
			sbConcat.Append(System.Environment.NewLine);
			return sbConcat.ToString();
		}
		#region IComparable Members

		/// <summary>
		/// Any object that is not an OleDBSchemaRelation throws InvalidCastException; a null name
		/// sorts before every other name.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(obj == null)
				throw new ArgumentNullException();
			string strName = ((OleDBSchemaRelation)obj).Name;
			return string.Compare(this.Name, strName);
		}

		#endregion

		/// <summary>
		/// Equality rests on the relation name only; null or another type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is OleDBSchemaRelation))
				return false;
			if(this.Name != ((OleDBSchemaRelation)obj).Name)
				return false;
			return true;
		}

		public override int GetHashCode()
		{
			// Uses the same Name that Equals compares, so equal relations give equal hash codes.
			return Name == null ? 0 : Name.GetHashCode();
		}

		public override string ToString()
		{
			// The result reads database, relation name, then PK table.column and FK table.column;
			// null parts append as empty text, leaving only the dot between them.
			StringBuilder sbView = new StringBuilder();
            sbView.Append(Properties.Resources.Baza);
            sbView.Append(this.DataBaseName);
            sbView.Append(Properties.Resources.Relacja);
            sbView.Append(this.Name);
            sbView.Append(Properties.Resources.Od);
            sbView.Append(this.PrimaryKeyTable);
            sbView.Append(".");
            sbView.Append(this.PrimaryKeyColumn);
            sbView.Append(Properties.Resources.Do);
            sbView.Append(this.ForeignKeyTable);
            sbView.Append(".");
            sbView.Append(this.ForeignKeyColumn);
			return sbView.ToString();
		}
        #endregion
	}
	#endregion
}
