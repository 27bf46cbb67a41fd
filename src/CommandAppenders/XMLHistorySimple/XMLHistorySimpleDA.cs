/*
 * Reads and writes rows of the XML_HISTORY table, whose columns carry the "XHS_" prefix. The
 * nested XMLHistorySimpleTable lists the four fields; the constructor installs it as m_oVDBTable,
 * and Schema casts it back. InitInsertUpdate adds those four columns to each insert or update
 * after the base columns. The Load, Save and delete methods only pass through to DataAccess, with
 * the Load overloads casting the result to XMLHistorySimpleCollection, and NewCollection builds
 * that collection type.
 */
using System;
using System.Collections;
using System.Data;
using Vision.DataAccess.CommandAppenders;
using Vision.DataAccess;
using Vision.DataAccess.EntityFeatures;

namespace Vision.DataAccess.CommandAppenders.XMLHistorySimple
{
    /// <summary>
    /// Summary description for XMLHistorySimpleDA.
    /// </summary>
    public class XMLHistorySimpleDA : DataAccess
    {
        #region XMLHistorySimpleTable

        public class XMLHistorySimpleTable : DataAccessTable
        {
            /// <summary>
            /// Table XML_HISTORY, prefix "XHS_", four fields and no relations; the count of four
            /// matches indices 0 to 3 filled in the private constructor.
            /// </summary>
            public XMLHistorySimpleTable() : this("XML_HISTORY", "XHS_", 4, 0)
            {
            }

            private XMLHistorySimpleTable(string a_strTableName, string a_strTablePrefix, int a_nFieldCount, int a_nRelationCount)
                : base(a_strTableName, a_strTablePrefix, a_nFieldCount, a_nRelationCount)
            {
                // Every field is declared as object here, while the pattern table in
                // XMLHistorySimpleCollection types ENTITY and XML as string and HIST_TIME as
                // DateTime.
                Fields[0] = new VDBField("ID", typeof(object), this);
                Fields[1] = new VDBField("ENTITY", typeof(object), this);
                Fields[2] = new VDBField("XML", typeof(object), this);
                Fields[3] = new VDBField("HIST_TIME", typeof(object), this);
            }

            /// <summary>
            /// These accessors read by position, so reordering the assignments above changes what
            /// each property returns.
            /// </summary>
            public VDBField ID { get { return Fields[0]; } }
            public VDBField EntityUnique { get { return Fields[1]; } }
            public VDBField VersionXML { get { return Fields[2]; } }
            public VDBField Time { get { return Fields[3]; } }
        }

        #endregion

        public XMLHistorySimpleDA(ClientParams a_oParams)
            : base(a_oParams)
        {
            // Schema casts this field back, so replacing it with another table type would make
            // Schema throw InvalidCastException.
            m_oVDBTable = new XMLHistorySimpleTable();
        }

        public XMLHistorySimpleTable Schema
        {
            get { return (XMLHistorySimpleTable)m_oVDBTable; }
        }

        #region Methods

        public override void InitInsertUpdate(SqlFormatter a_sqlFormatter, Entity a_Entity)
        {
            base.InitInsertUpdate(a_sqlFormatter, a_Entity);

            // Any entity other than XMLHistorySimpleEntity fails this cast with
            // InvalidCastException.
            XMLHistorySimpleEntity ent = (XMLHistorySimpleEntity)a_Entity;

            string strPrefix = GetTablePrefix();
            // Names are built from the table prefix as "XHS_ID", "XHS_ENTITY", "XHS_XML" and
            // "XHS_HIST_TIME", matching the columns
            // XMLHistorySimpleCollection.SetColumnDefinitions creates with the same prefix.
            AddFieldToUpdate(a_sqlFormatter, strPrefix + "ID", ent);
            AddFieldToUpdate(a_sqlFormatter, strPrefix + "ENTITY", ent);
            AddFieldToUpdate(a_sqlFormatter, strPrefix + "XML", ent);
            AddFieldToUpdate(a_sqlFormatter, strPrefix + "HIST_TIME", ent);
        }

        #endregion

        #region Load Methods

        public XMLHistorySimpleCollection Load()
        {
            // The cast throws InvalidCastException if the base returns a collection of another
            // type.
            XMLHistorySimpleCollection res = (XMLHistorySimpleCollection)base.Load();

            return res;
        }

        public XMLHistorySimpleCollection Load(object a_oID)
        {
            XMLHistorySimpleCollection res = (XMLHistorySimpleCollection)base.Load(a_oID);

            return res;
        }

        new public XMLHistorySimpleCollection Load(SchemaModel a_oSchModel)
        {
            XMLHistorySimpleCollection res = (XMLHistorySimpleCollection)base.Load(a_oSchModel);
            return res;
        }

        public XMLHistorySimpleCollection Load(object a_oID, SchemaModel a_oSchModel)
        {
            XMLHistorySimpleCollection res = (XMLHistorySimpleCollection)base.Load(a_oID, a_oSchModel);
            return res;
        }

        #endregion

        #region Delete Methods

        /// <summary>
        /// Adds DELETE commands to a_arlSQL that are required to remove the aggregate described by a_objID from the table.
        /// </summary>
        /// <param name="a_objID">Identifier of the root entity</param>
        /// <param name="a_arlSQL">Adds DELETE commands to this ArrayList</param>
        /// <param name="a_bFromParent">Should the Da remove the object form it's aggregate parent (if any)?</param>
        public override void DeleteAgregate(object a_objID, ArrayList a_arlSQL, bool a_bFromParent)
        {
            base.DeleteAgregate(a_objID, a_arlSQL, a_bFromParent);
        }

        #endregion

        #region Save Methods

        public void Save(XMLHistorySimpleEntity a_Entity)
        {
            base.Save(a_Entity);
        }

        public override void LoadRelatedCollections(Entity a_Entity, SchemaModel a_oModel)
        {
            base.LoadRelatedCollections(a_Entity, a_oModel);
        }

        public void Save(XMLHistorySimpleCollection a_col)
        {
            base.Save(a_col);
        }
        #endregion Save Methods

        /// <summary>
        /// Returns new, empty XMLHistorySimpleCollection
        /// </summary>
        /// <param name="a_enParent">Parent entity</param>
        /// <param name="a_dtData">Input data</param>
        /// <returns>New XMLHistorySimpleCollection</returns>
        [Obsolete("Powiązania Entity z System.Data zostaną usunięte lub schowane. Nie jest to rekomendowany sposób tworzenia obiektów. Powstanie klasa MapRelationalToEntities")]
        public override Collection NewCollection(Entity a_enParent, DataTable a_dtData)
        {
            // The returned collection wraps the given DataTable and parent entity, because the
            // two-argument XMLHistorySimpleCollection constructor passes both to its base.
            return new XMLHistorySimpleCollection(a_enParent, a_dtData);
        }
    }
} // namespace 
