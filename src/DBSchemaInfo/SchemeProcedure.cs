using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Vision.DataAccess.Utils;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Klasa dostÍpowa dla informacji o parametrze procedury.
    /// </summary>
    public class SchemeProcedureParameter : SchemeSimpleObject
    {
        /// <summary>
        /// A public field rather than a property, so XmlSerializer writes it as a child element,
        /// not as an attribute.
        /// </summary>
        public string  Type;
    }

    /// <summary>
    /// Klasa dostÍpowa dla informacji o schemacie procedury.
    /// </summary>
    public class SchemeProcedure : SchemeObject
    {
        /// <summary>
        /// Stored as an XML attribute, while the code text itself is XmlIgnore and is loaded on
        /// demand through ProcedureTextNeeded.
        /// </summary>
        private ProcedureType m_ptType;
        private SchemeSimpleObjectCollection<SchemeProcedureParameter> m_colParameters = new SchemeSimpleObjectCollection<SchemeProcedureParameter>();
        private String[] m_arrCodeLines;
        private String a_strCode;

        /// <summary>
        /// Obs│uguje zdarzenie zwi╠zane z "£adowaniem" definicji procedury z bazy danych.
        /// </summary>
        public event EventHandler<EventArgs> ProcedureTextNeeded;

        /// <summary>
        /// Definicja typu procedury.
        /// </summary>
        [Browsable(false), XmlAttribute]
        public ProcedureType Type { get { return m_ptType; } set { m_ptType = value; } }

        /// <summary>
        /// Kolekcja parametr¾w procedury.
        /// </summary>
        [Browsable(false), XmlArray("Parameters")]
        public SchemeSimpleObjectCollection<SchemeProcedureParameter> Parameters { get { return m_colParameters; } set { m_colParameters = value; } }

        /// <summary>
        /// Definicja procedury w postaci linii.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public String[] CodeLines
        {
            get
            {
                if (m_arrCodeLines == null && ProcedureTextNeeded != null)
                {
                    // The handler is expected to set CodeLines; if it does not, this getter
                    // returns null, and Code will then join a null array.
                    ProcedureTextNeeded.Invoke(this, new EventArgs());
                }
                else if (m_arrCodeLines == null && ProcedureTextNeeded == null)
                {
                    // With no handler, an empty array is returned but not stored, so a handler
                    // attached later still gets called.
                    return new String[0];
                }

                return m_arrCodeLines;
            }

            set { m_arrCodeLines = value; }
        }

        /// <summary>
        /// Definicja procedury w postaci tekstowej.
        /// </summary>
        [XmlIgnore, ReadOnly(true), ResDisplayName("SchemeProcedure_Code_DispName")]
        public String Code
        {
            get
            {
                if (a_strCode == null)
                {
                    // Lines are joined with no separator, so they must already end with their own
                    // line breaks; the result is cached once the lines have been loaded, and later
                    // changes to CodeLines do not reach Code.
                    a_strCode = String.Join(String.Empty, CodeLines);

                    if (m_arrCodeLines == null)
                    {
                        a_strCode = null;
                        return String.Empty;
                    }
                }

                return a_strCode;
            }
        }
    }
}
