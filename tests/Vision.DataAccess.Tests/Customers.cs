/*
 * Defines test data classes for two tables, each in three parts. A DataAccess subclass describes
 * the table's fields and primary key, names the columns written on insert and update, and wraps
 * loaded rows in its collection. The collection turns each DataRow into an entity and offers one
 * shared, empty DataTable as the column pattern. The entity reads and writes its row by full
 * column names such as CU_NAME. CUSTOMER is built on the plain base classes, and NOTE on the
 * audited ones, whose extra columns come from the base. Column names must agree across all three
 * parts, because each part names them by string on its own.
 */
using System;
using System.Data;
using Vision.DataAccess.EntityFeatures;

namespace Vision.DataAccess.Tests
{
    /// <summary>
    /// A caller's own DataAccess / Collection / Entity classes for the CUSTOMER table, in the shape
    /// the library expects of them.
    /// </summary>
    public class CustomerDA : DataAccess
    {
        public class CustomerTable : DataAccessTable
        {
            /// <summary>
            /// Fields is filled from slot 0 to 3; each VDBField takes the bare field name, while
            /// the pattern table and the entity use the CU_ prefix plus that name.
            /// </summary>
            public CustomerTable() : base("CUSTOMER", "CU_", 4, 0)
            {
                Fields[0] = new VDBField("ID", typeof(int), this);
                Fields[1] = new VDBField("NAME", typeof(string), this);
                Fields[2] = new VDBField("CITY", typeof(string), this);
                // TIME_STAMP is a field of the table but is not named in InitInsertUpdate below;
                // Customer exposes it through IEntityWithTimestamp.
                Fields[3] = new VDBField("TIME_STAMP", typeof(int), this);
            }

            public override VDBField PrimaryKey { get { return Fields[0]; } }
            public VDBField Name { get { return Fields[1]; } }
            public VDBField City { get { return Fields[2]; } }
        }

        public CustomerDA(ClientParams a_oParams) : base(a_oParams)
        {
            // Set after the base constructor has run. Schema casts it back to CustomerTable, so
            // storing any other table type here would make Schema throw InvalidCastException.
            m_oVDBTable = new CustomerTable();
        }

        public CustomerTable Schema { get { return (CustomerTable)m_oVDBTable; } }

        /// <summary>
        /// The base part runs first, then NAME and CITY are added by full column name. ID and
        /// TIME_STAMP are not added here, and any new writable column has to be added here by the
        /// same name the pattern table uses.
        /// </summary>
        public override void InitInsertUpdate(SqlFormatter a_sqlFormatter, Entity a_Entity)
        {
            base.InitInsertUpdate(a_sqlFormatter, a_Entity);
            AddFieldToUpdate(a_sqlFormatter, "CU_NAME", a_Entity);
            AddFieldToUpdate(a_sqlFormatter, "CU_CITY", a_Entity);
        }

        /// <summary>
        /// Loaded data for this table is wrapped in CustomerCollection, so its rows become Customer
        /// objects through CreateObject.
        /// </summary>
        public override Collection NewCollection(Entity a_enParent, DataTable a_dtData)
        {
            return new CustomerCollection(a_enParent, a_dtData);
        }
    }

    public class CustomerCollection : Collection
    {
        /// <summary>
        /// Built once, when the type is initialised, and returned as the same instance by
        /// GetPatternTable for every CustomerCollection.
        /// </summary>
        public static readonly DataTable Sm_dtPatternTable = CreatePatternTable();

        public CustomerCollection() : this(null) { }
        public CustomerCollection(Entity a_enParent) : base(a_enParent) { }
        public CustomerCollection(Entity a_enParent, DataTable a_dtData) : base(a_enParent, a_dtData) { }

        /// <summary>
        /// The names and types here must match those read by Customer and written by CustomerDA;
        /// CU_ID is int, as GetIDType reports.
        /// </summary>
        private static DataTable CreatePatternTable()
        {
            DataTable dt = new DataTable("CUSTOMER");
            dt.Columns.Add("CU_ID", typeof(int));
            dt.Columns.Add("CU_NAME", typeof(string));
            dt.Columns.Add("CU_CITY", typeof(string));
            dt.Columns.Add("CU_TIME_STAMP", typeof(int));
            return dt;
        }

        protected override Entity CreateObject(DataRow a_drData) { return new Customer(a_drData); }
        public override DataAccess GetDataAccess(ClientParams a_oParams) { return new CustomerDA(a_oParams); }
        protected override DataTable GetPatternTable() { return Sm_dtPatternTable; }
    }

    public class Customer : Entity, IEntityWithID, IEntityWithTimestamp
    {
        public Customer(DataRow a_drData) : base(a_drData) { }

        public object ID
        {
            // Read through GetID, as TimeStamp is, while Name and City read the cell directly.
            get { return GetID("CU_ID"); }
            set { SetObject("CU_ID", value); }
        }

        public Type GetIDType() { return typeof(int); }

        public string Name
        {
            // The as cast turns a DBNull cell (or any non-string) into null instead of throwing.
            get { return m_drData["CU_NAME"] as string; }
            set { SetObject("CU_NAME", value); }
        }

        public string City
        {
            get { return m_drData["CU_CITY"] as string; }
            set { SetObject("CU_CITY", value); }
        }

        public object TimeStamp
        {
            get { return GetID("CU_TIME_STAMP"); }
            set { SetObject("CU_TIME_STAMP", value); }
        }

        public override DataAccess GetDataAccess(ClientParams a_oParams) { return new CustomerDA(a_oParams); }
    }

    /// <summary>The audited NOTE table: AuditedDA / AuditedCollection / AuditedEntity.</summary>
    public class NoteDA : AuditedDA
    {
        public class NoteTable : AuditedTable
        {
            /// <summary>
            /// Unlike CustomerTable, only slots 4 and 5 are filled here, so the primary key is
            /// Fields[4] rather than Fields[0].
            /// </summary>
            public NoteTable() : base("NOTE", "NO_", 6, 0)
            {
                Fields[4] = new VDBField("ID", typeof(int), this);
                Fields[5] = new VDBField("TEXT", typeof(string), this);
            }

            public override VDBField PrimaryKey { get { return Fields[4]; } }
        }

        public NoteDA(ClientParams a_oParams) : base(a_oParams)
        {
            m_oVDBTable = new NoteTable();
        }

        public NoteTable Schema { get { return (NoteTable)m_oVDBTable; } }

        public override void InitInsertUpdate(SqlFormatter a_sqlFormatter, Entity a_Entity)
        {
            base.InitInsertUpdate(a_sqlFormatter, a_Entity);
            AddFieldToUpdate(a_sqlFormatter, "NO_TEXT", a_Entity);
        }

        public override Collection NewCollection(Entity a_enParent, DataTable a_dtData)
        {
            return new NoteCollection(a_enParent, a_dtData);
        }
    }

    public class NoteCollection : AuditedCollection
    {
        public static readonly DataTable Sm_dtNotePattern = CreatePatternTable();

        public NoteCollection() : this(null) { }
        public NoteCollection(Entity a_enParent) : base(a_enParent) { }
        public NoteCollection(Entity a_enParent, DataTable a_dtData) : base(a_enParent, a_dtData) { }

        private static DataTable CreatePatternTable()
        {
            DataTable dt = new DataTable("NOTE");
            // Called with the same NO_ prefix as NoteTable and GetFieldPrefix, and before NO_ID
            // and NO_TEXT are added, so the columns it adds come first in the pattern.
            SetColumnDefinitions(dt, "NO_");
            dt.Columns.Add("NO_ID", typeof(int));
            dt.Columns.Add("NO_TEXT", typeof(string));
            return dt;
        }

        protected override Entity CreateObject(DataRow a_drData) { return new Note(a_drData); }
        public override DataAccess GetDataAccess(ClientParams a_oParams) { return new NoteDA(a_oParams); }
        protected override DataTable GetPatternTable() { return Sm_dtNotePattern; }
    }

    /// <summary>
    /// Implements IEntityWithID but, unlike Customer, not IEntityWithTimestamp.
    /// </summary>
    public class Note : AuditedEntity, IEntityWithID
    {
        public Note(DataRow a_drData) : base(false, a_drData) { }

        /// <summary>
        /// The prefix given here, in NoteTable and in SetColumnDefinitions is the same NO_.
        /// </summary>
        protected override string GetFieldPrefix() { return "NO_"; }

        public object ID
        {
            get { return GetID("NO_ID"); }
            set { SetObject("NO_ID", value); }
        }

        public Type GetIDType() { return typeof(int); }

        public string Text
        {
            get { return m_drData["NO_TEXT"] as string; }
            set { SetObject("NO_TEXT", value); }
        }
    }
}
