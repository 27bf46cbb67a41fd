/*
 * Describes one table constraint: its kind, owning table, the column objects it covers, their
 * names and any check clause text. Table and Columns are excluded from XML, so in serialized form
 * only ColumnNames records which columns belong to the constraint.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Vision.DataAccess.Utils;
using su;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Specjalizowany obiekt bazy danych obisujący ograniczenie.
	/// </summary>
	public class SchemeConstraint : SchemeSimpleObject
	{
		/// <summary>
		/// Złakowanie typu ograniczenia.
		/// </summary>
		[XmlAttribute, Browsable(false)]
		public SchemeConstraintType ConstraintType
		{
			get { return m_eConstraintType; }
			set { m_eConstraintType = value; }
		}
		private SchemeConstraintType m_eConstraintType;

		/// <summary>
		/// Tebela ktorej wlasnoscia jest dane ograniczenie.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public SchemeTable Table
		{
			get { return m_stConnected; }
			set { m_stConnected = value; }
		}
		private SchemeTable m_stConnected;

		/// <summary>
		/// Kolekcja kolumn, ktorych dotyczy ograniczenie.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public SchemeSimpleObjectCollection<SchemeColumn> Columns
		{
			get { return m_sccConnected; }
			set { m_sccConnected = value; }
		}

		/// <summary>
		/// Kolekcja nazw kolumn, których dotyczy ograniczenie.
		/// </summary>
		[Browsable(false), XmlArrayItem("ColumnName")]
		public List<string> ColumnNames
		{
			get
			{
				// The name list is filled from Columns only while it is empty, so it is built on
				// the first read. Columns added or removed later are not reflected unless a new
				// list is assigned through the setter.
				if(su.isempty.IsEmpty(m_lstConnectedNames) && Columns.Count > 0)
				{
					foreach(SchemeColumn scCurrent in Columns)
						m_lstConnectedNames.Add(scCurrent.Name);
				}
				return m_lstConnectedNames;
			}
			set { m_lstConnectedNames = value; }
		}
		/// <summary>
		/// Starts as an empty list so the getter can append names to it directly.
		/// </summary>
		private List<string> m_lstConnectedNames = new List<string>();

		private SchemeSimpleObjectCollection<SchemeColumn> m_sccConnected = new SchemeSimpleObjectCollection<SchemeColumn>();

		/// <summary>
		/// Kontent ograniczenia.
		/// </summary>
		[XmlAttribute]
		[ResDisplayName("SchemeConstraint_CheckClause_DispName")]
		[ReadOnly(true)]
		public string CheckClause
		{
			get { return m_strCheckClause; }
			set { m_strCheckClause = value; }
		}
		private string m_strCheckClause;

		/// <summary>
		/// Wyswietlana nazwa informacji.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Builds a display label from resource strings. When Table is null, the database and
			// table parts use the Nieznana resource instead.
			System.Text.StringBuilder strb = new System.Text.StringBuilder();

			strb.Append(Properties.Resources.Baza);
			strb.Append(Table != null ? Table.DataBaseName : Properties.Resources.Nieznana);
			strb.Append(Properties.Resources.Tabela);
			strb.Append(Table != null ? Table.Name : Properties.Resources.Nieznana);
			strb.Append(Properties.Resources.Ograniczenie);
			strb.Append(this.Name);

			return strb.ToString();
		}
	}
}
