using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Vision.DataAccess.DBSchemaInfo.Assimilation;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    ///     Класс для сравнения схем
    /// </summary>
    public class SchemeSerializeDiffs : IXmlSerializable
    {
        private SchemeSimpleObjectDifferenceCollection<SchemeTableDifference> m_ssodcTables;
        private SchemeSimpleObjectDifferenceCollection<SchemeViewDifference> m_ssodcViews;
        private SchemeSimpleObjectDifferenceCollection<SchemeProcedureDifference> m_ssodcProcedures;

        /// <summary>
        ///     Default constructor for serialization
        /// </summary>
        public SchemeSerializeDiffs()
        {
        }

        /// <summary>
        ///     Сравнение двух схем
        /// </summary>
        /// <param name="a_ssoSchemeSource">исходная схема</param>
        /// <param name="a_ssoSchemeCompare">схема для сравнения</param>
        /// <param name="a_bIgnoreSchemaDiffs">Игнорировать разницу в схемах</param>
        public SchemeSerializeDiffs(SchemeSerializeObject a_ssoSchemeSource, SchemeSerializeObject a_ssoSchemeCompare,
            bool a_bIgnoreSchemaDiffs)
        {
            // Both schemes must be non-null. The flag is handed to the comparer and decides
            // whether schema differences are ignored.
            SchemeObjectDifferenceComparer comparer = new SchemeObjectDifferenceComparer(a_bIgnoreSchemaDiffs);
            this.m_ssodcTables = comparer.CompareTables(a_ssoSchemeSource.Tables, a_ssoSchemeCompare.Tables);
            this.m_ssodcViews = comparer.CompareViews(a_ssoSchemeSource.Views, a_ssoSchemeCompare.Views);
            this.m_ssodcProcedures = comparer.CompareProcedures(a_ssoSchemeSource.Procedures,
                a_ssoSchemeCompare.Procedures);
        }

        /// <summary>
        ///     Массив отличий в Таблицах
        /// </summary>
        public SchemeSimpleObjectDifferenceCollection<SchemeTableDifference> Tables
        {
            get { return m_ssodcTables; }
            set { m_ssodcTables = value; }
        }

        /// <summary>
        ///     Массив отличий в Вьюшках
        /// </summary>
        public SchemeSimpleObjectDifferenceCollection<SchemeViewDifference> Views
        {
            get { return m_ssodcViews; }
            set { m_ssodcViews = value; }
        }

        /// <summary>
        ///     Массив отличий в Процедурах
        /// </summary>
        public SchemeSimpleObjectDifferenceCollection<SchemeProcedureDifference> Procedures
        {
            get { return m_ssodcProcedures; }
            set { m_ssodcProcedures = value; }
        }

        #region IXmlSerializable Members

        /// <summary>
        ///     This method is reserved and should not be used. When implementing the IXmlSerializable interface,
        ///     you should return null (Nothing in Visual Basic) from this method, and instead, if specifying a custom
        ///     schema is required, apply the XmlSchemaProviderAttribute to the class.
        /// </summary>
        /// <returns>null</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        ///     Метод чтения XML файла. Вызывается атрибутом <see cref="System.Xml.Serialization.XmlSerializer" />.
        /// </summary>
        /// <param name="reader">
        ///     The <see cref="System.Xml.XmlReader" />, оболочка для
        ///     <see cref="System.IO.Stream" /> and <see cref="System.IO.TextReader" />.
        /// </param> 
        public void ReadXml(XmlReader reader)
        {
            // Expects a wrapper element named after this type. If it is missing, the collections
            // keep their previous values and only an end element is consumed.
            if (reader.IsStartElement(GetType().Name))
            {
                m_ssodcTables = new SchemeSimpleObjectDifferenceCollection<SchemeTableDifference>();
                m_ssodcViews = new SchemeSimpleObjectDifferenceCollection<SchemeViewDifference>();
                m_ssodcProcedures = new SchemeSimpleObjectDifferenceCollection<SchemeProcedureDifference>();
                // Steps past the wrapper start tag so the first child collection becomes the
                // current node.
                reader.Read();

                // The three collections are read in the fixed order tables, views, procedures.
                // This order must match the order WriteXml uses.
                XmlSerializer ssDeser = new XmlSerializer(m_ssodcTables.GetType());
                m_ssodcTables =
                    (SchemeSimpleObjectDifferenceCollection<SchemeTableDifference>) ssDeser.Deserialize(reader);
                // Skips whitespace between the child elements so the next Deserialize starts on an
                // element.
                reader.MoveToContent();

                ssDeser = new XmlSerializer(m_ssodcViews.GetType());
                m_ssodcViews = (SchemeSimpleObjectDifferenceCollection<SchemeViewDifference>) ssDeser.Deserialize(reader);
                reader.MoveToContent();

                ssDeser = new XmlSerializer(m_ssodcProcedures.GetType());
                m_ssodcProcedures =
                    (SchemeSimpleObjectDifferenceCollection<SchemeProcedureDifference>) ssDeser.Deserialize(reader);
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        ///     Метод записи XML файла. Вызывается атрибутом <see cref="System.Xml.Serialization.XmlSerializer" />.
        /// </summary>
        /// <param name="writer">
        ///     The <see cref="System.Xml.XmlWriter" />, оболочка для
        ///     <see cref="System.IO.Stream" /> and <see cref="System.IO.TextWriter" />.
        /// </param>
        public void WriteXml(XmlWriter writer)
        {
            // The empty prefix mapping stops XmlSerializer from adding xsi and xsd namespace
            // declarations to each child element.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            // All three collections must be non-null here, because GetType on a null field throws.
            // The default constructor leaves them null.
            XmlSerializer ssSer = new XmlSerializer(m_ssodcTables.GetType());
            ssSer.Serialize(writer, m_ssodcTables, ns);

            ssSer = new XmlSerializer(m_ssodcViews.GetType());
            ssSer.Serialize(writer, m_ssodcViews, ns);

            ssSer = new XmlSerializer(m_ssodcProcedures.GetType());
            ssSer.Serialize(writer, m_ssodcProcedures, ns);
        }

        #endregion

        /// <summary>
        /// По имени упорядочивает любую разницу в сериализуемой схеме.
        /// </summary>
        public void Sort()
        {
            // Each collection is checked for null, so Sort is valid on an instance made with the
            // default constructor.
            if (m_ssodcTables != null)
                m_ssodcTables.Sort();
            if (m_ssodcViews != null)
                m_ssodcViews.Sort();
            if (m_ssodcProcedures != null)
                m_ssodcProcedures.Sort();
        }
    }
}
