/*
 * Exposes the four audit columns of the entity's data row as typed properties. Reads build the
 * column name from the field alias, the subclass's field prefix and the field name, shortened the
 * same way as at load time. They map DBNull to 0 or DateTime.MinValue. Writes pass the prefix and
 * name to SetObject, which adds the alias itself and stores the value only when it changed.
 */
using System;
using System.Data;
using Vision.DataAccess.EntityFeatures;

namespace Vision.DataAccess
{
    /// <summary>
    /// Encja z polami audytu: twórca, data utworzenia, modyfikujący i data modyfikacji.
    /// </summary>
    public class AuditedEntity : Entity, IEntityAudited
    {
        public AuditedEntity(bool a_bCreateCollections, DataRow a_drData)
            : base(a_bCreateCollections, a_drData)
        {
        }

        private object GetValue(string a_strField)
        {
            return m_drData[SqlFormatter.ReduceFiledNameInteligent(m_strFldAlias + GetFieldPrefix() + a_strField)];
        }

        public Int64 CreatorID
        {
            get { object o = GetValue("CREATOR_ID"); return o == DBNull.Value ? 0 : Convert.ToInt64(o); }
            set { SetObject(GetFieldPrefix() + "CREATOR_ID", value); }
        }

        public DateTime Created
        {
            // A non-null value must already be a DateTime, because the cast does not convert.
            get { object o = GetValue("CREATED"); return o == DBNull.Value ? DateTime.MinValue : (DateTime)o; }
            set { SetObject(GetFieldPrefix() + "CREATED", value); }
        }

        public Int64 ModifierID
        {
            get { object o = GetValue("MODIFIER_ID"); return o == DBNull.Value ? 0 : Convert.ToInt64(o); }
            set { SetObject(GetFieldPrefix() + "MODIFIER_ID", value); }
        }

        public DateTime Modified
        {
            get { object o = GetValue("MODIFIED"); return o == DBNull.Value ? DateTime.MinValue : (DateTime)o; }
            set { SetObject(GetFieldPrefix() + "MODIFIED", value); }
        }
    }
}
