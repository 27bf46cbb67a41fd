using System;
using System.Collections;
using System.Data;
using Vision.DataAccess.CommandAppenders;
using Vision.DataAccess;
using Vision.DataAccess.EntityFeatures;

namespace Vision.DataAccess.CommandAppenders.XMLHistorySimple
{
    /// <summary>
    /// XMLHistorySimpleEntity
    /// </summary>
    public class XMLHistorySimpleEntity : Entity, IHistoryXMLEntity
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="a_drDataRow">Datarow with specified columns.</param>
        public XMLHistorySimpleEntity(DataRow a_drDataRow) : base(a_drDataRow) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="a_bCreateCollections">Create collections on construction?</param>
        /// <param name="a_drDataRow">Datarow with specified columns.</param>
        public XMLHistorySimpleEntity(bool a_bCreateCollections, DataRow a_drDataRow) : base(a_bCreateCollections, a_drDataRow) { }

        /// <summary>
        /// Constructor that applies alias to all properties
        /// </summary>
        /// <param name="a_drDataRow">Datarow with specified columns.</param>
        /// <param name="a_strFldAlias">Aliasing string, added to each property</param>
        public XMLHistorySimpleEntity(DataRow a_drDataRow, string a_strFldAlias) : base(a_drDataRow, a_strFldAlias) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public XMLHistorySimpleEntity()
        {
            // Uses the static pattern table, so the collection's static constructor runs first and
            // creates it.
            InitDefaultRow(XMLHistorySimpleCollection.Sm_dtPatternTable);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="a_bCreateCollections">Create collections on construction?</param>
        public XMLHistorySimpleEntity(bool a_bCreateCollections) : base(a_bCreateCollections)
        {
            InitDefaultRow(XMLHistorySimpleCollection.Sm_dtPatternTable);
        }

        #endregion Construction

        #region Properties

        public object ID
        {
            get { return GetID(GetFieldPrefix() + "ID"); }
            set { SetObject(GetFieldPrefix() + "ID", value); }
        }

        public string VersionXML
        {
            // Reads through the reduced field name but writes through the full alias name, so both
            // must resolve to the same column.
            get { return m_drData[SqlFormatter.ReduceFiledNameInteligent(m_strFldAlias + GetFieldPrefix() + "XML")].ToString(); }
            set
            {
                // Writes only when the value differs, so assigning the same XML leaves the row
                // state unchanged.
                if (!Object.Equals(m_drData[m_strFldAlias + GetFieldPrefix() + "XML"], value))
                {
                    m_drData[m_strFldAlias + GetFieldPrefix() + "XML"] = value;
                }
            }
        }

        public string EntityUnique
        {
            get { return m_drData[SqlFormatter.ReduceFiledNameInteligent(m_strFldAlias + GetFieldPrefix() + "ENTITY")].ToString(); }
            set { m_drData[m_strFldAlias + GetFieldPrefix() + "ENTITY"] = value; }
        }

        public DateTime VersionDate
        {
            // Throws if HIST_TIME is DBNull, because the value is unboxed straight to DateTime.
            get { return (DateTime)m_drData[SqlFormatter.ReduceFiledNameInteligent(m_strFldAlias + GetFieldPrefix() + "HIST_TIME")]; }
            set { m_drData[m_strFldAlias + GetFieldPrefix() + "HIST_TIME"] = value; }
        }

        #endregion Properties

        /// <summary>
        /// Create relation DataAccess objects. (must be called only in constructor since nested entities 
        /// may depend on allready created references (recursive))
        /// </summary>
        protected override void CreateCollections()
        {
            base.CreateCollections();
        }

        /// <summary>
        /// Return appropriate DA object for this type of entity.
        /// </summary>
        /// <param name="a_oParams">Database client parameters.</param>
        /// <returns>DA</returns>
        public override DataAccess GetDataAccess(ClientParams a_oParams)
        {
            return new XMLHistorySimpleDA(a_oParams);
        }

        /// <summary>
        /// Retrieve an ArrayList of all nested DataAccessRelationCollections.(former GetRelations() method)
        /// </summary>
        /// <param name="a_arlCollections">Arraylist to fill.</param>
        public override void CollectCollections(ArrayList a_arlCollections)
        {
            base.CollectCollections(a_arlCollections);
        }

        protected override string GetFieldPrefix()
        {
            // Must match the "XHS_" prefix used by the table schema and the pattern table.
            return "XHS_";
        }
    }//end class 
} //end namespace
