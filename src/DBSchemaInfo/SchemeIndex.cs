using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;
using Vision.DataAccess.Utils;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Klasa dostÍpowa dla informacji o schemacie indeksu.
    /// </summary>
    public class SchemeIndex : SchemeSimpleObject
    {
        /// <summary>
        /// Lista kolumn.
        /// </summary>
        private SchemeSimpleObjectCollection<SchemeColumn> m_scColumns = new SchemeSimpleObjectCollection<SchemeColumn>();

        /// <summary>
        /// Nazwy kolumn
        /// </summary>
        private List<string> m_lstColumnNames = new List<string>();

        /// <summary>
        /// Tabela indeksu
        /// </summary>
        private SchemeTable m_stTable = null;

        /// <summary>
        /// Czy indeks jest kluczem gˆwnym.
        /// </summary>
        private bool m_bIsPrimaryKey;

        /// <summary>
        /// Czy indeks jest unikalny.
        /// </summary>
        private bool m_bIsUnique;

        /// <summary>
        /// Czy indeks jest grupowany.
        /// </summary>
        private bool m_bIsClustred;

        /// <summary>
        /// MSDE
        /// </summary>
        private bool m_bAutoUpdate;

        /// <summary>
        /// Stored as an XML attribute and hidden from the property editor; no shown code reads or
        /// interprets the value.
        /// </summary>
        private int m_nType;

        /// <summary>
        /// Tabela indeksu.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public SchemeTable Table { get { return m_stTable; } set { m_stTable = value; } }

        /// <summary>
        /// Lista kolumn.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public SchemeSimpleObjectCollection<SchemeColumn> Columns { get { return m_scColumns; } set { m_scColumns = value; } }
        /// <summary>
        /// Lista nazw kolumn.
        /// </summary>
        [Browsable(false), XmlArrayItem("ColumnName")]
        public List<string> ColumnNames
        {
            // Columns is marked XmlIgnore, so this list is what goes to and comes back from XML;
            // the names are filled from Columns on the first read while the list is empty.
            get
            {
                // The names are built once: columns added after the list is filled are not added
                // to it, and a list that was set from XML is never overwritten.
                if (su.isempty.IsEmpty(m_lstColumnNames) == true && Columns.Count > 0)
                {
                    foreach (SchemeColumn stColumn in Columns)
                    {
                        m_lstColumnNames.Add(stColumn.Name);
                    }
                }
                return m_lstColumnNames;
            }
            set
            {
                // A null assigned here reaches su.isempty.IsEmpty on the next read, and the
                // returned list may then be null.
                m_lstColumnNames = value;
            }
        }
        /// <summary>
        /// Czy indeks jest kluczem gˆwnym.
        /// </summary>
        [XmlAttribute, ResDisplayName("SchemeIndex_IsPrimaryKey_DispName"), ReadOnly(true), DefaultValue(false)]
        public bool IsPrimaryKey { get { return m_bIsPrimaryKey; } set { m_bIsPrimaryKey = value; } }

        /// <summary>
        /// Czy indeks jest unikalny.
        /// </summary>
        [XmlAttribute, ResDisplayName("SchemeIndex_IsUnique_DispName"), ReadOnly(true), DefaultValue(false)]
        public bool IsUnique { get { return m_bIsUnique; } set { m_bIsUnique = value; } }

        /// <summary>
        /// Czy indeks jest grupowany.
        /// </summary>
        [XmlAttribute, ResDisplayName("SchemeIndex_IsClustred_DispName"), ReadOnly(true), DefaultValue(false)]
        public bool IsClustred { get { return m_bIsClustred; } set { m_bIsClustred = value; } }

        /// <summary>
        /// MSDE : definicja architektury indeksu (uwzglÍdnia stanu wyliczone na podstawie ustawieÒ pozosta造ch)
        /// </summary>
        [XmlAttribute, ResDisplayName("SchemeIndex_AutoUpdate_DispName"), ReadOnly(true), DefaultValue(false)]
        public bool AutoUpdate { get { return m_bAutoUpdate; } set { m_bAutoUpdate = value; } }

        /// <summary>
        /// A plain int with no mapping in the shown code; it goes to XML as an attribute and is
        /// hidden from the editor.
        /// </summary>
        [Browsable(false), XmlAttribute]
        public int Type { get { return m_nType; } set { m_nType = value; } }

        /// <summary>
        /// Dodaje kolejnπ kolumnÍ do kolekcji kolumn
        /// </summary>
        /// <param name="a_column"></param>
        public void AddColumn(SchemeColumn a_column)
        {
            // Duplicates are caught with ==, which is reference equality because no operator is
            // overloaded, so a different column object with the same name still gets added.
            foreach (SchemeColumn column in Columns)
            {
                if (column == a_column)
                    return;
            }

            // Only Columns is updated; ColumnNames fills itself only while it is empty, so once it
            // has been read it does not pick up this column.
            Columns.Add(a_column);
        }
        //eof AddColumn
    }
}
