using System;
using System.IO;
using System.Data;
using Vision.DataAccess.EntityFeatures;
using Vision.DataAccess;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.CommandAppenders
{
    /// <summary>
    /// Class which can build append XML representation of modified data
    /// to a history database
    /// </summary>
    public class HistoryXML : IEntityCommandAppender
    {
        /// <summary>
        /// DataAccess that creates and saves the history entities. Its entities must implement
        /// IHistoryXMLEntity.
        /// </summary>
        private DataAccess m_daHistory;

        public HistoryXML(DataAccess a_daHistory)
        {
            m_daHistory = a_daHistory;
        }

        public void InsertCommandAppender(Object a_oSender, EntityEventArgs a_argsEntity)
        {

        }

        public void UpdateCommandAppender(Object a_oSender, EntityEventArgs a_argsEntity)
        {
            if (a_argsEntity == null) throw new ArgumentNullException();

            DataAccess da = (DataAccess)a_oSender;
            Entity en = a_argsEntity.Entity;
            SaveHistory(da, en);
        }

        public void DeleteCommandAppender(Object a_oSender, EntityEventArgs a_argsEntity)
        {
            if (a_argsEntity == null) throw new ArgumentNullException();

            DataAccess da = (DataAccess)a_oSender;
            Entity en = a_argsEntity.Entity;
            SaveHistory(da, en);
        }

        /// <summary>
        /// Entity must have an ID; this is checked before any XML is built.
        /// </summary>
        private void SaveHistory(DataAccess a_daCurrent, Entity a_modifiedEntity)
        {
            IEntityWithID wid = a_modifiedEntity as IEntityWithID;
            if (wid == null) throw new DataAccessException(Resources.ObslugaHistoriiXmlWymagaKl);

            DataRow dr = a_modifiedEntity.DtRow; //oryginalne dane
            // Clones only the schema, so importing the row does not change the source table.
            DataTable dt = dr.Table.Clone();
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            // ImportRow keeps the row's state and both versions; this is what lets RejectChanges
            // below restore the earlier values.
            dt.ImportRow(dr);

            // Rolls the copy back to its original values so the XML holds the state before the
            // change. The source row is not affected.
            ds.Tables[0].Rows[0].RejectChanges();
            StringWriter sr = new StringWriter();
            ds.WriteXml(sr);
            String xml = sr.ToString();

            string entity = a_daCurrent.GetTableName();
            // Requires the history collection to create IHistoryXMLEntity instances, otherwise the
            // cast fails.
            IHistoryXMLEntity en = (IHistoryXMLEntity)m_daHistory.NewCollection(null).AddNew();

            en.ID = wid.ID;
            en.EntityUnique = entity;
            en.VersionXML = xml;
            en.VersionDate = DateTime.Now;

            // Called after the standard fields are set, so an override can read or replace them
            // before saving.
            FillHistoryEntity(en, a_daCurrent, a_modifiedEntity);

            // Saved through the history DataAccess, separately from the command being run on the
            // current entity.
            m_daHistory.SaveBase((Entity)en);
        }

        /// <summary>
        /// Ten metoc mozna przesaniac aby ustawic dodatkowe pola w historii
        /// </summary>
        /// <param name="a_entityHistory">obiekt IHistoryXMLEntity ktory trzeba wypelnic dodatkowymi danymi</param>
        /// <param name="a_daCurrent">jest to data access ktory dokonuje modyfikacji</param>
        /// <param name="a_entityCurrent">jest to obiekt ktory jest modyfikowany</param>
        public virtual void FillHistoryEntity(IHistoryXMLEntity a_entityHistory, DataAccess a_daCurrent, Entity a_entityCurrent)
        {

        }
    }
}
