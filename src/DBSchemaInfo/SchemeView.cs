using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Vision.DataAccess.Utils;
using Vision.DataAccess.DBSchemaInfo.Converters;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Klasa dostÍpowa dla informacji o schemacie perspektywy.
    /// </summary>
    public class SchemeView : SchemeTable
    {
        /// <summary>
        /// Definicja perspektywy w postaci linii.
        /// </summary>
        private String[] m_arrCodeLines;
        
        /// <summary>
        /// The cached text of the view; it is filled the first time Code is read.
        /// </summary>
        private String m_strCode;

        public SchemeView()
        {
            // The base constructor has already set the table label; this replaces it with the view
            // label.
            m_enType = Properties.Resources.Widok;
        }

        /// <summary>
        /// Obs│uguje zdarzenie zwi╠zane z "£adowaniem" definicji perspektywy z bazy danych.
        /// </summary>
        public event EventHandler<EventArgs> ViewTextNeeded;

        /// <summary>
        /// Definicja perspektywy w postaci linii.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public String[] CodeLines
        {
            get
            {
                if (m_arrCodeLines == null && ViewTextNeeded != null)
                {
                    // The handler must set CodeLines; if it does not, null is returned and Code
                    // throws on CodeLines.Length.
                    ViewTextNeeded.Invoke(this, new EventArgs());
                }
                else if (m_arrCodeLines == null && ViewTextNeeded == null)
                {
                    // Not stored, so a handler attached later can still load the text.
                    return new String[0];
                }

                return m_arrCodeLines;
            }

            set { m_arrCodeLines = value; }
        }

        /// <summary>
        /// Definicja perspektywy w postaci tekstowej.
        /// </summary>
        [XmlIgnore, ReadOnly(true), ResDisplayName("SchemeView_Code_DispName")]
        public String Code
        {
            get
            {
                if (m_strCode == null)
                {
                    m_strCode = String.Empty;
                    // CodeLines is read on every pass and compared to the length each time, so a
                    // handler that has not loaded the text yet is called again for each line; the
                    // text is cached once the lines have been loaded.
                    for (int nIdx = 0; nIdx < CodeLines.Length; nIdx++)
                    {
                        m_strCode += CodeLines[nIdx];
                    }

                    if (m_arrCodeLines == null)
                    {
                        m_strCode = null;
                        return String.Empty;
                    }
                }

                return m_strCode;
            }
        }
    }
}
