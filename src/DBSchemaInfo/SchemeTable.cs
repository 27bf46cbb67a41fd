using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Vision.DataAccess.Utils;
using Vision.DataAccess.DBSchemaInfo.Converters;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// A table schema with its columns, relations, constraints and indexes; the Remove methods keep
    /// these collections consistent with one another.
    /// </summary>
    public class SchemeTable : SchemeObject
    {
        /// <summary>
        /// Kolekcja kolumn tabeli.
        /// </summary>
        private SchemeSimpleObjectCollection<SchemeColumn> m_sccMyColumns = new SchemeSimpleObjectCollection<SchemeColumn>();
        
        /// <summary>
        /// Kolekcja relacji tabeli.
        /// </summary>
        private SchemeSimpleObjectCollection<SchemeRelation> m_srcMyRelations = new SchemeSimpleObjectCollection<SchemeRelation>();

        /// <summary>
        /// Kolekcja ograniczeÒ dla tabeli.
        /// </summary>
        private SchemeConstraintCollection m_sccMyConstraints = new SchemeConstraintCollection();

        /// <summary>
        /// Kolekcja indeksÛw dla tabeli.
        /// </summary>
        private SchemeSimpleObjectCollection<SchemeIndex> m_sicMyIndexes = new SchemeSimpleObjectCollection<SchemeIndex>();

        /// <summary>
        /// Typ elementu.
        /// </summary>
        protected string m_enType;
        
        /// <summary>
        /// Typ danych SQL.
        /// </summary>
        [XmlIgnore]
        public SqlDataTypeMap TypeMap;

        public SchemeTable()
        {
            // The type label comes from resources, so its text depends on the resource culture;
            // SchemeView replaces it.
            m_enType = Vision.DataAccess.Properties.Resources.Tabela;
        }

        /// <summary>
        /// Typ elementu.
        /// </summary>
        [Browsable(false), XmlAttribute]
        public string Type { get { return m_enType; } set { m_enType = value; } }

        /// <summary>
        /// Lista kolumn tabeli.
        /// </summary>
        [Browsable(false)]
        public SchemeSimpleObjectCollection<SchemeColumn> Columns
        {
            get { return m_sccMyColumns; }
            set { m_sccMyColumns = value; }
        }

        /// <summary>
        /// Lista relacji tabeli.
        /// </summary>
        [Browsable(false)]
        public SchemeSimpleObjectCollection<SchemeRelation> Relations
        {
            get
            {
                return m_srcMyRelations;
            }
            set { m_srcMyRelations = value; }
        }

        /// <summary>
        /// Lista ograniczeÒ tabeli.
        /// </summary>
        [Browsable(false)]
        public SchemeConstraintCollection Constraints { get { return m_sccMyConstraints; } set { m_sccMyConstraints = value; } }

        /// <summary>
        /// Lista indeksÛw tabeli.
        /// </summary>
        [Browsable(false)]
        public SchemeSimpleObjectCollection<SchemeIndex> Indexes { get { return m_sicMyIndexes; } set { m_sicMyIndexes = value; } }

        /// <summary>
        /// Czy dla tej tabeli zdefiniowany jest klucz gˆwny.
        /// </summary>
        [XmlAttribute, ResDisplayName("SchemeTable_HasPrimaryKey_DispName")]
        public bool HasPrimaryKey
        {
            get
            {
                // What the constraint collection returns for a missing type is assumed to be null
                // here and in PKName and PKConstraint.
                if (Constraints[SchemeConstraintType.PrimaryKey] != null)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Nazwa klucza gˆwnego.
        /// </summary>
        [Browsable(false), XmlAttribute]
        public string PKName
        {
            get
            {
                if (Constraints[SchemeConstraintType.PrimaryKey] != null)
                    return Constraints[SchemeConstraintType.PrimaryKey].Name;
                return null;
            }
        }

        /// <summary>
        /// Zwraca schemat klucza gˆwnego.
        /// </summary>
        [XmlAttribute, TypeConverter(typeof(SchemeConstraintConverter)), ResDisplayName("SchemeTable_PKConstraint_DispName")]
        public SchemeConstraint PKConstraint
        {
            get
            {
                return Constraints[SchemeConstraintType.PrimaryKey];
            }
        }

        /// <summary>
        /// Kolumna indeksowa.
        /// </summary>
        [XmlAttribute, ResDisplayName("SchemeTable_IdentityColumn_DispName")]
        public SchemeColumn IdentityColumn
        {
            get
            {
                SchemeColumn schemeIdentityColumn = null;
                // The loop does not stop, so if several columns are identity columns, the last one
                // wins.
                foreach (SchemeColumn schemeColumn in Columns)
                {
                    if (schemeColumn.IsIdentity == true)
                        schemeIdentityColumn = schemeColumn;
                }
                return schemeIdentityColumn;
            }
        }
        /// <summary>
        /// Zwraca skrÛt nazwy tabeli.
        /// </summary>
        /// <returns></returns>
        public string GetPrefix()
        {
            if (this.PKConstraint == null || this.PKConstraint.Columns.Count == 0)
                return string.Empty;
            // Example: a first PK column named "ORD_ID" gives the prefix "ORD"; with no
            // underscore, or one at index 0, the result is empty.
            int nIdxPtr = this.PKConstraint.Columns[0].Name.IndexOf("_");
            if (nIdxPtr > 0)
                return this.PKConstraint.Columns[0].Name.Substring(0, nIdxPtr);
            else
                return string.Empty;
        }
        /// <summary>
        /// IgnorePatternWhitespace makes the spaces inside the pattern count for nothing, so they
        /// only lay it out.
        /// </summary>
        public static readonly Regex Sm_regexAdvancedNames = new Regex(@"^[ \[ "" ]? ( (sys(|ibm|tools|cat|proc|stat|fun|man)|information_schema|pg_catalog|)   [ \] "" ]? \.  )|\.(advise_|\.explain_|\.?sp_.*;1|\.?dt_.*;1|\.?xp_.*;1)|system\.indexes"
           , RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled
           | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// Extra types for XmlSerializer, which cannot find the generic collections and derived
        /// types of this graph on its own.
        /// </summary>
        internal static Type[] SchemeTableExtraTypes()
        {
            List<Type> aType = new List<Type>();

            aType.Add(typeof(SchemeSimpleObjectCollection<SchemeColumn>));
            aType.Add(typeof(SchemeColumn));
            aType.Add(typeof(SchemeConstraintCollection));
            aType.Add(typeof(SchemeConstraint));
            aType.Add(typeof(SchemeSimpleObjectCollection<SchemeRelation>));
            aType.Add(typeof(SchemeRelation));
            aType.Add(typeof(SchemeObjectCollection<SchemeTable>));
            aType.Add(typeof(SchemeTable));

            return aType.ToArray();
        }
        public override String ToString()
        {
            StringBuilder strSchema = new StringBuilder();
            strSchema.Append(Vision.DataAccess.Properties.Resources.Baza).Append(DataBaseName);
            strSchema.Append(Vision.DataAccess.Properties.Resources.Schema).Append(Schema);
            strSchema.Append('\t').Append(Type).Append(": ").Append(Name);
            return strSchema.ToString();
        }

        /// <summary>
        /// The hash comes from FullName, which Equals does not use, so two tables equal by Name but
        /// on different servers, databases or schemas hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            return FullName.GetHashCode();
        }

        /// <summary>
        /// Usuwa kolumnÍ z listy kolumn
        /// uwaga: poprzez usuniÍcie kolumny mog╠ zostaç usuniÍte
        /// ograniczenia, relacje oraz indeksy dla tabeli
        /// </summary>
        /// <param name="a_column"></param>
        public void RemoveColumn(SchemeColumn a_column)
        {
            //kolumna moøe istnieÊ w ograniczeniach
            //jeøeli dla ograniczenia, zostaje usuniÍta
            //ostatnia kolumna, to usuwam teø ograniczenie
            List<SchemeConstraint> aDelConstraint = new List<SchemeConstraint>();
            // Works on a_column.Table rather than on this; that table must not be null, and it is
            // expected to be this table.
            foreach (SchemeConstraint constraint in a_column.Table.Constraints)
            {
                //usuwam kolumnÍ
                constraint.Columns.Remove(a_column);
                // A constraint whose last column was removed is collected and dropped after the
                // loop, because the collection cannot be changed while it is being enumerated.
                if (constraint.Columns.Count == 0)
                {
                    //ograniczenie nie ma juø ø╠dnych kolumn, wiÍc teø zostaje usuniÍte
                    aDelConstraint.Add(constraint);
                }
            }
            // The primary key flags on the columns are not reset here, unlike in RemoveConstraint.
            foreach (SchemeConstraint constraint in aDelConstraint) a_column.Table.Constraints.Remove(constraint);
            //kolumna moøe istnieÊ w indeksach
            foreach (SchemeIndex index in a_column.Table.Indexes)
            {
                // Indexes are removed in two passes as well: first the column is taken out of each
                // index, then RemoveAll drops the indexes left with no columns.
                index.Columns.Remove(a_column);
            }
            // Any index that already had no columns is removed here too, even if it never held
            // this column.
            a_column.Table.Indexes.RemoveAll(delegate(SchemeIndex index) { return index.Columns.Count == 0; });
            //kolumna moøe istnieÊ w relacjach, jeøeli dla relacji, zostaje usuniÍta
            //ostatnia kolumna, to usuwam teø ograniczenie z tabel
            foreach (SchemeRelation relation in a_column.Table.Relations)
            {
                // Only relations that use the removed column are removed from the other table it
                // links to.
                if (!relation.PKColumns.Contains(a_column) && !relation.FKColumns.Contains(a_column)) continue;
                if (relation.PKTable != null && relation.PKTable != a_column.Table)
                {
                    //relacja nie musi nale¿eÊ do this, caøa stworzona relacja moøe mieÊ
                    //kolumny FK nie maj╠ce nic wspûlnego z PK
                    relation.PKTable.Relations.Remove(relation);
                }
                // A relation from the table to itself is skipped in both checks; it stays only in
                // this table's list until the RemoveAll below.
                if (relation.FKTable != null && relation.FKTable != a_column.Table)
                {
                    //to samo dla FK table
                    relation.FKTable.Relations.Remove(relation);
                }
            }
            // Contains on this collection may use Equals, which compares by Name, so any column
            // with the same name also counts as a match.
            a_column.Table.Relations.RemoveAll(delegate (SchemeRelation relation) { return relation.PKColumns.Contains(a_column) || relation.FKColumns.Contains(a_column); });
            // The column's Table reference is kept after removal.
            a_column.Table.Columns.Remove(a_column);//i jeszcze sama kolumna
        }

        /// <summary>
        /// Usuwa relacjÍ
        /// </summary>
        /// <param name="a_relation"></param>
        public void RemoveRelation(SchemeRelation a_relation)
        {
            //usuwam relacjÍ z tabel
            foreach (SchemeColumn column in a_relation.PKColumns)
            {
                // Every column's table must be set; the relation is removed from each other table
                // it reaches, and removing it twice from the same table makes no difference.
                if (column.Table != this) column.Table.Relations.Remove(a_relation);
            }
            foreach (SchemeColumn column in a_relation.FKColumns)
            {
                if (column.Table != this) column.Table.Relations.Remove(a_relation);
            }
            Relations.Remove(a_relation);
        }
        /// <summary>
        /// Usuwam indeks
        /// </summary>
        /// <param name="a_index"></param>
        public void RemoveIndex(SchemeIndex a_index)
        {
            Indexes.Remove(a_index);
        }
        /// <summary>
        /// Usuwam ograniczenie
        /// </summary>
        /// <param name="a_constraint"></param>
        public void RemoveConstraint(SchemeConstraint a_constraint)
        {
            //jeøeli to klucz gˆwny, muszÍ go usunπÊ z kolumn
            if (a_constraint.ConstraintType == SchemeConstraintType.PrimaryKey)
            {
                // The PK flags are cleared before the constraint is dropped, so HasPrimaryKey and
                // the columns' flags stay in agreement.
                foreach (SchemeColumn column in a_constraint.Columns)
                {
                    column.PrimaryKey = false;
                }
            }
            Constraints.Remove(a_constraint);
        }

        public void AddColumn(SchemeColumn a_column)
        {
            // The back-reference must be set before the column is used, because RemoveColumn
            // reaches the table only through column.Table.
            a_column.Table = this;
            Columns.Add(a_column);
        }
    }
}
