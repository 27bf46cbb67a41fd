using System;
using System.Xml.Serialization;
using Vision.DataAccess.Utils;
using System.ComponentModel;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Podstawowa klasa schematu obiektu bazodanowego.
    /// </summary>
    public abstract class SchemeSimpleObject : IComparable
    {
        /// <summary>
        /// Nazwa obiektu.
        /// </summary>
        private String m_strName;

        /// <summary>
        /// Opis obiektu.
        /// </summary>
        private String m_strComment;

        /// <summary>
        /// Nazwa obiektu.
        /// </summary>
        [ResCategory("SchemeSimpleObject_Name_Category"), ResDisplayName("SchemeSimpleObject_Name_DispName")]
        [ReadOnly(true), XmlAttribute]
        public string Name { get { return m_strName; } set { m_strName = value; } }

        /// <summary>
        /// Opis obiektu.
        /// </summary>
        [XmlAttribute, ResCategory("SchemeSimpleObject_Comment_Category"), ResDisplayName("SchemeSimpleObject_Comment_DispName")]
        [ReadOnly(true), DefaultValue("")]
        public string Comment { get { return m_strComment; } set { m_strComment = value; } }

        public virtual int CompareTo(object obj)
        {
            // A direct cast: an object of another type throws InvalidCastException, and null
            // throws NullReferenceException when Name is read.
            SchemeSimpleObject schemeSimpleObject = (SchemeSimpleObject)obj;
            // Culture-sensitive comparison; a null Name sorts before any other name.
            return String.Compare(Name, schemeSimpleObject.Name);
        }

        public override bool Equals(object obj)
        {
            // Equality rests only on Name, so objects of different kinds with the same name
            // compare equal; null or an object of an unrelated type gives false.
            SchemeSimpleObject other = obj as SchemeSimpleObject;
            if (other == null)
                return false;
            return Name == other.Name;
        }

        public override int GetHashCode()
        {
            // The hash rests on Name, as Equals does, so equal objects hash alike.
            return Name == null ? 0 : Name.GetHashCode();
        }

    }
}
