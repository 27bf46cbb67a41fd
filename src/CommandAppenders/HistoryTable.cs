/*
 * Copies the pre-change values of an entity into a separate history table when its DataAccess
 * updates or deletes it; inserts are ignored. Both handlers cast the sender to DataAccess and pass
 * the event's entity to SaveHistory. SaveHistory builds an insert through a formatter from a
 * factory made from the stored ClientParams, and runs it through that same sender. The entity must
 * implement IEntityWithID.
 */
using System;
using System.Data;
using Vision.DataAccess.EntityFeatures;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.CommandAppenders
{
    /// <summary>
    /// Summary description for HistoryTable.
    /// </summary>
    public class HistoryTable : IEntityCommandAppender
    {
        //Adapter z tą samym prefixem co DA
        protected string m_strHistroryTableName;
        protected ClientParams m_params;

        public HistoryTable(ClientParams a_params, string a_strHistroryTableName)
        {
            m_strHistroryTableName = a_strHistroryTableName;
            m_params = a_params;
        }

        public void InsertCommandAppender(Object a_oSender, EntityEventArgs a_argsEntity)
        {
        }

        public void UpdateCommandAppender(Object a_oSender, EntityEventArgs a_argsEntity)
        {
            if (a_argsEntity == null) throw new System.ArgumentNullException();

            DataAccess da = (DataAccess)a_oSender;
            Entity en = a_argsEntity.Entity;
            SaveHistory(da, en);
        }

        public void DeleteCommandAppender(Object a_oSender, EntityEventArgs a_argsEntity)
        {
            if (a_argsEntity == null) throw new System.ArgumentNullException();

            DataAccess da = (DataAccess)a_oSender;
            Entity en = a_argsEntity.Entity;
            SaveHistory(da, en);
        }

        private void SaveHistory(DataAccess a_daCurrent, Entity a_modifiedEntity)
        {
            DBClassFactory db = DBObjects.CreateDBFactory(m_params);
            SqlFormatter sqlWryter = db.GetFormatterInstance();
            sqlWryter.AddTable(m_strHistroryTableName);

            DataRow dr = a_modifiedEntity.DtRow;
            foreach (DataColumn col in a_modifiedEntity.DtRow.Table.Columns)
            {
                string strFieldName = col.ColumnName;
                // Original values are read, so an update stores the values from before the change;
                // a deleted row's Current version cannot be read at all.
                sqlWryter.AddField(strFieldName, dr[col, DataRowVersion.Original]);
            }
            string strPrefix = a_daCurrent.GetTablePrefix();
            // The timestamp column takes the sender's table prefix, so prefix "XHS_" gives
            // "XHS_HIST_TIME"; the history table needs that column besides every source column.
            sqlWryter.AddField(strPrefix + "HIST_TIME", DateTime.Now);

            IEntityWithID wid;
            try
            {
                // A failed cast is rethrown as DataAccessException with the cast error as its
                // inner exception.
                wid = (IEntityWithID)a_modifiedEntity;
            }
            catch (InvalidCastException exc)
            {
                throw new DataAccessException(Resources.ObiektMusiImplementowacInte, exc);
            }
            sqlWryter.AddWhere(a_daCurrent.GetTablePrimaryKey(), wid.ID);

            a_daCurrent.ExecuteCommandInsert(sqlWryter);
        }
    }
}
