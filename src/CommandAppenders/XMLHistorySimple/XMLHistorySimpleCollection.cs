using System;
using System.Data;
using Vision.DataAccess.CommandAppenders;
using Vision.DataAccess;

namespace Vision.DataAccess.CommandAppenders.XMLHistorySimple
{
    /// <summary>
    /// Represents a db table as a collection of strongly typed C# objects.
    /// </summary>
    public class XMLHistorySimpleCollection : Collection
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public XMLHistorySimpleCollection() : this(null)
        {
        }

        /// <summary>
        /// Constructor with the parent entity.
        /// </summary>
        /// <param name="a_entParent">Parent entity.</param>
        public XMLHistorySimpleCollection(Entity a_entParent) : base(a_entParent)
        {
        }

        /// <summary>
        /// Costructor with parent entity and initial DataTable
        /// </summary>
        /// <param name="a_enParent">Parent entity.</param>
        /// <param name="a_dtDataTable">DataTabe as array of Entities</param>
        public XMLHistorySimpleCollection(Entity a_enParent, DataTable a_dtDataTable) : base(a_enParent, a_dtDataTable)
        {
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Returns first XMLHistorySimpleEntity in the collection (or null if collection empty)
        /// </summary>
        public XMLHistorySimpleEntity First
        {
            get
            {
                // Returns null on an empty collection instead of throwing.
                if (List.Count == 0)
                    return null;
                return (XMLHistorySimpleEntity)List[0];
            }
        }

        #endregion Properties

        #region STATIC FIELDS

        /// <summary>
        /// Pattern (schema) DataTable for this object
        /// </summary>
        public static DataTable Sm_dtPatternTable;

        /// <summary>
        /// Static constructor
        /// </summary>
        static XMLHistorySimpleCollection()
        {
            //create pattern table
            Sm_dtPatternTable = new DataTable("XML_HISTORY");
            // Column names depend on this prefix matching the entity's GetFieldPrefix value of
            // "XHS_".
            SetColumnDefinitions(Sm_dtPatternTable, "XHS_");
        }

        #endregion STATIC FIELDS

        #region Methods for retrieving/setting inner data


        /// <summary>
        /// Creates the XMLHistorySimpleEntity from the pattern of current object
        /// </summary>
        /// <param name="a_drData">Parent data row.</param>
        /// <returns>XMLHistorySimpleEntity</returns>
        protected override Entity CreateObject(DataRow a_drData)
        {
            // Passing true makes each loaded entity create its collections on construction.
            return new XMLHistorySimpleEntity(true, a_drData);
        }

        /// <summary>
        /// Returns DA responsible for this object.
        /// </summary>
        /// <returns>Corresponding XMLHistorySimpleDA class.</returns>
        public override DataAccess GetDataAccess(ClientParams a_oParams)
        {
            return new XMLHistorySimpleDA(a_oParams);
        }

        /// <summary>
        /// Return pattern DataTable
        /// </summary>
        /// <returns>pattern DataTable</returns>
        protected override DataTable GetPatternTable()
        {
            return Sm_dtPatternTable;
        }

        #endregion Methods for retrieving/setting inner data

        #region Setting column definitions

        /// <summary>
        /// Creates DataTable with all columns required for a XMLHistorySimpleCollection
        /// </summary>
        /// <param name="a_dtDataTable">Empty target DataTable</param>
        /// <param name="a_strPrefix">Column name prefix</param>
        protected static new void SetColumnDefinitions(DataTable a_dtDataTable, string a_strPrefix)
        {
            // Throws on null; the base column definitions are added before the four history
            // columns.
            if (a_dtDataTable == null) throw new ArgumentNullException();

            //database fields
            Collection.SetColumnDefinitions(a_dtDataTable, a_strPrefix);
            a_dtDataTable.Columns.Add(a_strPrefix + "ID", typeof(object));
            // ENTITY, XML and HIST_TIME are typed here, which the entity's string and DateTime
            // getters rely on.
            a_dtDataTable.Columns.Add(a_strPrefix + "ENTITY", typeof(string));
            a_dtDataTable.Columns.Add(a_strPrefix + "XML", typeof(string));
            a_dtDataTable.Columns.Add(a_strPrefix + "HIST_TIME", typeof(DateTime));
        }

        #endregion Setting column definitions


        /// <summary>
        /// Adds a new object with default values to the collection.
        /// </summary>
        /// <returns>Added XMLHistorySimpleEntity.</returns>
        new public XMLHistorySimpleEntity AddNew()
        {
            // The cast relies on CreateObject always producing XMLHistorySimpleEntity.
            return (XMLHistorySimpleEntity)base.AddNew();
        }

    } //end class 

} //end namespace
