using System;

namespace Vision.DataAccess
{
    /// <summary>Represents core methods for every entity</summary>
    public abstract class AuditedDA : DataAccess
    {
        /// <summary>Generic EntityClassID for collection</summary>
        public const int Cm_nEntityClassID = 2161;

        /// <summary>
        /// Initializes AuditedDA
        /// </summary>
        /// <param name="a_oParams">Clien connection params</param>
        public AuditedDA(ClientParams a_oParams) : base(a_oParams)
        {
        }

        /// <summary>
        /// Gets table properties for audited entities
        /// </summary>
        public AuditedTable Schema
        {
            get
            {
                // The cast fails with InvalidCastException if the table model set on the base is
                // not an AuditedTable.
                return (AuditedTable)m_oVDBTable;
            }
        }
                
        /// <summary>
        /// Assigns values to the audited schema table 
        /// </summary>
        /// <param name="a_entity">Entity with data</param>
        /// <param name="a_model">Attributes schema</param>
        public override void AssignValues(Entity a_entity, SchemaModel a_model)
        {
            // The cast throws for an entity that is not an AuditedEntity, even though the result
            // is not used.
            AuditedEntity enEntity = (AuditedEntity)a_entity;
        }

        /// <summary>Inits insert update transaction</summary>
        /// <param name="a_sqlFormatter">SQL formatter</param>
        /// <param name="a_Entity">Acessed entity</param>
        public override void InitInsertUpdate(SqlFormatter a_sqlFormatter, Entity a_Entity)
        {
            base.InitInsertUpdate(a_sqlFormatter, a_Entity);
            // The cast makes a non-audited entity fail here, after the base has already done its
            // part of the set-up.
            AuditedEntity enAuditedEntity = (AuditedEntity)a_Entity;
            GetTablePrefix();
        }

        /// <summary>
        /// Loads audited entities with current constructor parameter as a parent 
        /// </summary>
        /// <see cref="DataAccess"/>
        public new AuditedCollection Load()
        {
            // Each overload hides the base Load and narrows the result; the cast fails if the base
            // returns a collection that is not an AuditedCollection.
            return (AuditedCollection)base.Load();
        }

        /// <summary>Loads all audited entities</summary>
        /// <param name="a_oID">Selected entity ID</param>
        /// <returns>Collection of AuditedEntities</returns>
        public new AuditedCollection Load(object a_oID)
        {
            return (AuditedCollection)base.Load(a_oID);
        }

        /// <summary>Loads current collection using the given schema model</summary>
        /// <param name="a_oSchModel">Schema model</param>
        /// <returns>Collection with entities</returns>
        public new AuditedCollection Load(SchemaModel a_oSchModel)
        {
            return (AuditedCollection)base.Load(a_oSchModel);
        }

        /// <summary>Loads collection using the given schema model and entity id as  filter conditions</summary>
        /// <param name="a_oID">Selected entity ID</param>
        /// <param name="a_oSchModel">Schema model</param>
        /// <returns>Collection with entities</returns>
        public new AuditedCollection Load(object a_oID, SchemaModel a_oSchModel)
        {
            return (AuditedCollection)base.Load(a_oID, a_oSchModel);
        }

        /// <summary>Loads related entities</summary>
        /// <param name="a_Entity">Select related collection</param>
        /// <param name="a_oModel">Schema model</param>
        public override void LoadRelatedCollections(Entity a_Entity, SchemaModel a_oModel)
        {
            base.LoadRelatedCollections(a_Entity, a_oModel);
            // The base loads first; the cast then rejects an entity that is not an AuditedEntity.
            AuditedEntity enAudited = (AuditedEntity)a_Entity;
        }

        /// <summary>Save relations one by one using the given entity.</summary>
        /// <param name="a_Entity">Entity for save</param>
        /// <param name="a_Relation">Relation between table (now only ManyToMany rel are available)</param>
        public override void SaveRelation(Entity a_Entity, VDBRelation a_Relation)
        {
            // Rejects any entity that is not an AuditedEntity; every other call ends in the
            // exception below.
            if ((AuditedEntity)(a_Entity as AuditedEntity) == null)
                throw new ApplicationException("Entity must be type of AuditedEntity.");

            string strRelationName = a_Relation.Name;

            // Reached for every relation that gets past the type check, whatever its kind.
            throw new ApplicationException("Relacja musi byc typu ManyToMany");
        }
        #region AuditedTable
        /// <summary><see cref="AuditedEntity"/> table model</summary>
        public class AuditedTable : DataAccessTable
        {
            /// <summary>Initalizes AuditedeTable model</summary>
            public AuditedTable() : this(null, "PREFIX_", 4, 0) { }
            /// <summary>Initalizes PersonTable model using the table names</summary>
            /// <param name="a_strTableName">Table name</param>
            /// <param name="a_strTablePrefix">Table prefix</param>
            /// <param name="a_nFieldCount">Field count in collection</param>
            /// <param name="a_nRelationCount">Relation count in collection</param>
            public AuditedTable(string a_strTableName, string a_strTablePrefix,
                int a_nFieldCount, int a_nRelationCount)
                : base(a_strTableName, a_strTablePrefix,
                a_nFieldCount, a_nRelationCount)
            {
                // A derived model must reserve at least these four field slots, and its own fields
                // start from index 4.
                Fields[0] = new VDBField("CREATOR_ID", typeof(Object), this);
                Fields[1] = new VDBField("CREATED", typeof(Object), this);
                Fields[2] = new VDBField("MODIFIER_ID", typeof(Object), this);
                Fields[3] = new VDBField("MODIFIED", typeof(Object), this);
            }
            /// <summary>Eraature: creator id</summary>
            public VDBField CreatorID
            {
                get { return Fields[0]; }
            }

            /// <summary>Feature: date creation</summary>
            public VDBField Created
            {
                get { return Fields[1]; }
            }
            /// <summary>Feature: modifier id</summary>
            public VDBField ModifierID
            {
                get { return Fields[2]; }
            }

            /// <summary>Feature: date modification</summary>
            public VDBField Modified
            {
                get { return Fields[3]; }
            }

            /// <summary>Inits relation between columns
            /// </summary>
            public override void InitRelations(VDBSchema a_schema)
            {
                // No relations are added beyond what the base sets up.
                base.InitRelations(a_schema);
            }
        }
        #endregion
    }
}
