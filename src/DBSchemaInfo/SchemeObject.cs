using System.Xml.Serialization;
using System.ComponentModel;
using Vision.DataAccess.Utils;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Schemat dowolnego obiektu na bazie danych.
    /// </summary>
    public abstract class SchemeObject : SchemeSimpleObject
    {
        /// <summary>
        /// Schemat, do ktÛrego nale¿y obiekt.
        /// </summary>
        private string m_strSchema;
        
        /// <summary>
        /// Nazwa bazy danych, na ktÛrej znajduje siÍ ten obiekt.
        /// </summary>
        private string m_strDataBaseName;
        
        /// <summary>
        /// Nazwa serwera, na ktÛrym znajduje siÍ ten obiekt.
        /// </summary>
        private string m_strServerName;
        
        /// <summary>
        /// Protected, since only derived types such as tables and procedures are created;
        /// XmlSerializer still needs a parameterless constructor.
        /// </summary>
        protected SchemeObject()
        {
        }

        /// <summary>
        /// Nazwa schematu.
        /// </summary>
        [ResCategory("SchemeObject_Schema_Category"), ResDisplayName("SchemeObject_Schema_DispName")]
        [ReadOnly(true), XmlAttribute]
        public string Schema { get { return m_strSchema; } set { m_strSchema = value; } }

        /// <summary>
        /// Nazwa bazy danych.
        /// </summary>
        [ResCategory("SchemeObject_DataBaseName_Category"), ResDisplayName("SchemeObject_DataBaseName_DispName")]
        [ReadOnly(true), XmlIgnore]
        public string DataBaseName { get { return m_strDataBaseName; } set { m_strDataBaseName = value; } }

        /// <summary>
        /// Nazwa serwera bazy danych.
        /// </summary>
        [ResCategory("SchemeObject_ServerName_Category"), ResDisplayName("SchemeObject_ServerName_DispName")]
        [ReadOnly(true), XmlIgnore]
        public string ServerName { get { return m_strServerName; } set { m_strServerName = value; } }

        /// <summary>
        /// Nazwa pe│na.
        /// </summary>
        [ResCategory("SchemeObject_FullName_Category"), ResDisplayName("SchemeObject_FullName_DispName")]
        [XmlAttribute]
        public string FullName { get { return string.Format("{0}.{1}.{2}.{3}", ServerName, DataBaseName, Schema, Name); } }

        /// <summary>
        /// Unikalna nazwa obiektu w bazie danych.
        /// </summary>
        [Browsable(false), XmlAttribute]
        public string UniqueName { get { return (Schema == string.Empty) ? Name : (Schema + "." + Name); } }

        /// <summary>
        /// Unlike the base class, this compares by UniqueName, so objects with the same name in
        /// different schemas sort apart, and any object that is not a SchemeObject sorts after this
        /// one.
        /// </summary>
        public override int CompareTo(object obj)
        {
            SchemeObject schemeObject = obj as SchemeObject;
            if (schemeObject == null)
                return -1;

            // string.Compare uses the current culture, so the sort order can change with the
            // regional settings of the machine.
            return string.Compare(UniqueName, schemeObject.UniqueName);
        }
    }
}
