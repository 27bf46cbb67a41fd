/*
 * Adapts the OLE DB factory to Microsoft Access. Formatters come from MsAccessOleDBFormatter.
 * Schema requests go through an Access source whose collector corrects the tables returned by the
 * OLE DB collector. Each read of SchemeInfoSource builds a new source, and the ClientParams
 * constructor opens its own connection.
 */
namespace Vision.DataAccess
{
    using System.Data.OleDb;
    using Vision.DataAccess.Properties;
    using Vision.DataAccess.DBSchemaInfo;

    public class MsAccessDBFactory : OleDBFactory
    {
        public MsAccessDBFactory(ClientParams a_oParams)
            : base(a_oParams)
        {
        }

        public override ISchemeInfo SchemeInfoSource
        {
            get { return new MsAccessSchemeInfoSource(m_oParams); }
        }

        public override SqlFormatter GetFormatterInstance()
        {
            return new MsAccessOleDBFormatter(this);
        }

        public class MsAccessSchemeInfoSource : OleDbSchemeInfo
        {

            public MsAccessSchemeInfoSource(OleDbConnection a_conn)
                : base(a_conn)
            {
                // The base constructor runs first; its collector is then replaced by the Access
                // collector on the same connection.
                m_iSchemeCollector = new MsAccessSchemeCollector(a_conn);
            }

            /// <summary>
            /// The opened connection is cast to OleDbConnection, so a connection of any other type
            /// throws InvalidCastException.
            /// </summary>
            public MsAccessSchemeInfoSource(ClientParams a_oClientParams)
                : this((OleDbConnection)(DBObjects.ContinueOpenConnection(a_oClientParams, a_oClientParams)))
            {
            }
        }

        public class MsAccessSchemeCollector : OleDBSchemeCollector
        {
            public MsAccessSchemeCollector(OleDbConnection a_conn)
                : base(a_conn)
            {
            }

            protected MsAccessSchemeCollector(System.Data.OleDb.OleDbConnection a_conn, string a_strUserIdField)
                : base(a_conn, a_strUserIdField)
            {
            }

            protected override SchemeObjectCollection<SchemeTable> GetSchemeTable(string a_tableName, bool a_bWithRelation)
            {
                // Both the single-table query and the whole-collection query pass through
                // FixCurrencyScale, so tables from either method get the same correction.
                var retSchemeTable = base.GetSchemeTable(a_tableName, a_bWithRelation);
                FixCurrencyScale(retSchemeTable);
                return retSchemeTable;
            }

            protected override SchemeObjectCollection<SchemeTable> GetSchemeTableCollection()
            {
                var retSchemeList = base.GetSchemeTableCollection();
                FixCurrencyScale(retSchemeList);
                return retSchemeList;
            }

            void FixCurrencyScale(SchemeObjectCollection<SchemeTable> ret)
            {
                foreach (var schemeTable in ret)
                {
                    foreach (var schemeColumn in schemeTable.Columns)
                    {
                        // Columns whose data type name is exactly Currency, compared
                        // case-sensitively, get a numeric scale of 4.
                        if (schemeColumn.DataTypeName == "Currency")
                        {
                            schemeColumn.NumericScale = 4;
                        }
                    }
                }
            }
        }

    }
}
