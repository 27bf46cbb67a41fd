using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using Vision.DataAccess.Utils;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Climent schematu relacji.
    /// </summary>
    public class SchemeRelation : SchemeSimpleObject
    {
        /// <summary>
        /// Kolekcja kolumn klucza gˆwnego.
        /// </summary>
        private SchemeSimpleObjectCollection<SchemeColumn> m_sccPKColumns = new SchemeSimpleObjectCollection<SchemeColumn>();

        /// <summary>
        /// Kolekcja kolumn klucza obcego.
        /// </summary>
        private SchemeSimpleObjectCollection<SchemeColumn> m_sccFKColumns = new SchemeSimpleObjectCollection<SchemeColumn>();

        /// <summary>
        /// Lista nazw kolumn klucza gˆwnego.
        /// </summary>
        private List<string> m_lstPKColumnNames = new List<string>();

        /// <summary>
        /// Lista nazw kolumn klucza obcego.
        /// </summary>
        private List<string> m_lstFKColumnNames = new List<string>();

        /// <summary>
        /// Schemat tabeli, w ktÛrej znajduje siÍ klucz gˆwny.
        /// </summary>
        private SchemeTable m_stPKTable = null;

        /// <summary>
        /// Schemat tabeli, w ktÛrej znajduje siÍ klucz obcy.
        /// </summary>
        private SchemeTable m_stFKTable = null;

        /// <summary>
        /// Czy przy aktualizacji tabeli z kluczem gˆwnym, rekordy z kluczem obcym s╠ teø aktualizowane.
        /// </summary>
        private bool m_bCascadeUpdate = false;

        /// <summary>
        /// Czy przy usuwaniu rekordÛw z tabeli z kluczem gˆwnym, rekordy z kluczem obcym s╠ teø usuwane.
        /// </summary>
        private bool m_bCascadeDelete = false;

        /// <summary>
        /// Nazwa tabeli z kluczem obcym.
        /// </summary>
        private String m_strFKTableName = null;

        /// <summary>
        /// Nazwa tabeli z kluczem gˆwnym.
        /// </summary>
        private string m_strPKTableName = null;

        /// <summary>
        /// Lista kolumn klucza gˆwnego.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public SchemeSimpleObjectCollection<SchemeColumn> PKColumns { get { return m_sccPKColumns; } set { m_sccPKColumns = value; } }

        /// <summary>
        /// Lista nazw kolumn klucza gˆwnego.
        /// </summary>
        [Browsable(false), XmlArrayItem("ColumnName")]
        public List<string> PKColumnNames
        {
            // PKColumns is XmlIgnore, so these names are what XML stores and restores; they are
            // taken from PKColumns on the first read while the list is empty.
            get
            {
                // Filled only once: PK columns added after the first read are missing from this
                // list.
                if (su.isempty.IsEmpty(m_lstPKColumnNames) == true && PKColumns.Count > 0)
                {
                    foreach (SchemeColumn column in PKColumns)
                    {
                        m_lstPKColumnNames.Add(column.Name);
                    }
                }
                return m_lstPKColumnNames;
            }
            set
            {
                m_lstPKColumnNames = value;
            }
        }

        /// <summary>
        /// Schemat tabeli, w ktÛrej znajduje siÍ klucz gˆwny.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public SchemeTable PKTable
        {
            get
            {
                return m_stPKTable;
            }
            set
            {
                // The name is kept in step with the table, so serializing writes the current table
                // name and a relation loaded from XML can be linked again by name.
                m_stPKTable = value;
                // Setting null clears the name too; assigning PKTableName directly does not change
                // PKTable.
                PKTableName = (value == null) ? null : value.Name;
            }
        }

        /// <summary>
        /// Nazwa tabeli z kluczem gˆwnym. U¿ywana przy deseriazlizacji.
        /// </summary>
        [Browsable(false), XmlAttribute]
        public String PKTableName { get { return m_strPKTableName; } set { m_strPKTableName = value; } }

        /// <summary>
        /// Lista kolumn klucza obcego.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public SchemeSimpleObjectCollection<SchemeColumn> FKColumns { get { return m_sccFKColumns; } set { m_sccFKColumns = value; } }

        /// <summary>
        /// Lista nazw kolumn klucza obcego.
        /// </summary>
        [Browsable(false), XmlArrayItem("ColumnName")]
        public List<string> FKColumnNames
        {
            get
            {
                // The same one-time fill as PKColumnNames, for the FK side.
                if (su.isempty.IsEmpty(m_lstFKColumnNames) == true && FKColumns.Count > 0)
                {
                    foreach (SchemeColumn column in FKColumns)
                    {
                        m_lstFKColumnNames.Add(column.Name);
                    }
                }
                return m_lstFKColumnNames;
            }
            set
            {
                m_lstFKColumnNames = value;
            }
        }

        /// <summary>
        /// Schemat tabeli, w ktÛrej znajduje siÍ klucz obcy.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public SchemeTable FKTable
        {
            get
            {
                return m_stFKTable;
            }
            set
            {
                m_stFKTable = value;
                // Keeps FKTableName in line with the linked table, as the PK setter does.
                FKTableName = (value == null) ? null : value.Name;
            }
        }

        /// <summary>
        /// Nazwa tabeli z kluczem obcym. U¿ywana przy deseriazlizacji.
        /// </summary>
        [Browsable(false), XmlAttribute]
        public String FKTableName { get { return m_strFKTableName; } set { m_strFKTableName = value; } }

        /// <summary>
        /// Czy przy usuwaniu rekordÛw z tabeli z kluczem gˆwnym, rekordy z kluczem obcym s╠ teø usuwane.
        /// </summary>
        [XmlAttribute, ResDisplayName("SchemeRelation_CascadeDelete_DispName")]
        [ReadOnly(true), DefaultValue(false)]
        public bool CascadeDelete { get { return m_bCascadeDelete; } set { m_bCascadeDelete = value; } }

        /// <summary>
        /// Czy przy aktualizacji tabeli z kluczem gˆwnym, rekordy z kluczem obcym s╠ teø aktualizowane.
        /// </summary>
        [XmlAttribute, ResDisplayName("SchemeRelation_CascadeUpdate_DispName")]
        [ReadOnly(true), DefaultValue(false)]
        public bool CascadeUpdate { get { return m_bCascadeUpdate; } set { m_bCascadeUpdate = value; } }

        /// <summary>
        /// Sprawdza czy dana tabela jest tabel╠ z kluczem obcym relacji.
        /// </summary>
        /// <param name="a_table">Sprawdzana tabela.</param>
        /// <returns>Info czy klucz obcy.</returns>
        public bool IsForeignTable(SchemeTable a_table)
        {
            // Only a_table is checked; FKTable being null, as after loading from XML before tables
            // are linked, throws NullReferenceException.
            Exceptions.ThrowIfNull(a_table);
            // Tables are matched by Name only, so tables with the same name in different schemas
            // count as the same.
            return a_table.Name == FKTable.Name;
        }

        /// <summary>
        /// Zwracanie opisu relacji.
        /// </summary>
        /// <returns>Opis relacji.</returns>
        public override String ToString()
        {
            StringBuilder sbRelations = new StringBuilder();
            // Appending a null string adds nothing, so a missing table leaves an empty part
            // instead of throwing.
            sbRelations.Append(Properties.Resources.Baza).Append(PKTable == null ? null : PKTable.DataBaseName);
            sbRelations.Append(Properties.Resources.Relacja).Append(Name);
            // Only the first column of each side is shown; for a key made of several columns the
            // text is shortened.
            sbRelations.Append(Properties.Resources.Od).Append(PKTable == null ? null : PKTable.Name).Append(".")
                .Append(((PKColumns == null || PKColumns.Count == 0) ? "" : PKColumns[0].Name));
            sbRelations.Append(Properties.Resources.Do).Append(FKTable == null ? null : FKTable.Name).Append(".")
                .Append(((FKColumns == null || FKColumns.Count == 0) ? "" : FKColumns[0].Name));
            return sbRelations.ToString();
        }
    }
}
