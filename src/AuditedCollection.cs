/*
 * Adds audit columns and audited entity creation on top of the base Collection.
 * SetColumnDefinitions adds creator and modifier columns after the base ones. CreateObject wraps
 * each data row in an AuditedEntity. GetPatternTable returns one static table shared by every
 * instance of this class.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Vision.DataAccess
{
    /// <summary>
    /// Klasa bazowa obiektów typu AuditedEntity/AuditedCollection
    /// </summary>
    public abstract class AuditedCollection : Collection
    {
        /// <summary>
        /// Shared by all instances and returned by GetPatternTable. It stays null until some code
        /// assigns it.
        /// </summary>
        public static DataTable Sm_dtPatternTable = null;

        public AuditedCollection()
            : this(null)
        {
        }
        
        public AuditedCollection(Entity a_entParent)
            : base(a_entParent)
        {
        }

        public AuditedCollection(Entity a_enParent, DataTable a_dtDataTable)
            : base(a_enParent, a_dtDataTable)
        {
        }


        /// <summary>
        /// Returns null for an empty list rather than throwing. Otherwise the first item is cast to
        /// AuditedEntity.
        /// </summary>
        public AuditedEntity First
        {
            get
            {
                if (List.Count == 0)
                {
                    return null;
                }
                else
                {
                    return (AuditedEntity)this.List[0];
                }
            }
        }


        protected override Entity CreateObject(DataRow a_drDataRow)
        {
            return new AuditedEntity(true, a_drDataRow);

        }

        /// <summary>
        /// Base columns come first, then four audit columns. For prefix "X_" the table gains
        /// X_CREATOR_ID, X_CREATED, X_MODIFIER_ID and X_MODIFIED.
        /// </summary>
        protected static void SetColumnDefinitions(DataTable a_dtDataTable, string a_strPrefix)
        {
            Collection.SetColumnDefinitions(a_dtDataTable, a_strPrefix);

            a_dtDataTable.Columns.Add(a_strPrefix + "CREATOR_ID", typeof(long));
            DataColumn column = new DataColumn(a_strPrefix + "CREATED", typeof(DateTime));
            // DateTime.Now is read once, when the column is defined. New rows take that fixed
            // moment as their default.
            column.DefaultValue = DateTime.Now;
            a_dtDataTable.Columns.Add(column);
            a_dtDataTable.Columns.Add(a_strPrefix + "MODIFIER_ID", typeof(long));
            a_dtDataTable.Columns.Add(a_strPrefix + "MODIFIED", typeof(DateTime));
        }

        protected override DataTable GetPatternTable()
        {
            return Sm_dtPatternTable;
        }    
    }
}
