/*
 * Declares the same lookups as ISchemeInfo: tables, views and procedures by name or as
 * collections, plus Refresh.
 */
namespace Vision.DataAccess.DBSchemaInfo
{
	public interface ISchemeCollector
	{
		SchemeTable GetTable(string a_strTableName);
		/// <summary>
		/// a_bWithRelations chooses whether the table's relations are gathered too.
		/// </summary>
		SchemeTable GetTable(string a_strTableName, bool a_bWithRelations);
		SchemeObjectCollection<SchemeTable> GetTables();
		SchemeView GetView(string a_strViewName);
		SchemeObjectCollection<SchemeView> GetViews();
        SchemeProcedure GetProcedure(string a_strProcedureName);
        SchemeObjectCollection<SchemeProcedure> GetProcedures();
		void Refresh();
	}
}
