namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Предоставляет функционал для доступа к физической структуре БД.
	/// </summary>
	public interface ISchemeInfo
	{
		/// <summary>
		/// Получить информацию о таблице.
		/// </summary>
		/// <param name="a_strTableName">Название таблицы.</param>
		/// <returns>
		/// Вернёт объект описывающий информацию о Таблице в БД.
		/// </returns>
		SchemeTable GetTable(string a_strTableName);

		/// <summary>
		/// Получить информацию о таблице.
		/// </summary>
		/// <param name="a_strTableName">Название таблицы.</param>
        /// <param name="a_bWithRelations">Флаг получения отношений внутри таблицы.</param>
		/// <returns>
		/// Вернёт объект описывающий информацию о Таблице в БД.
		/// </returns>
		SchemeTable GetTable(string a_strTableName, bool a_bWithRelations);

		/// <summary>
		/// Получить информацию о всех таблицах в БД.
		/// </summary>
		/// <returns>
		/// Вернёт копию кэшированной коллекции описывающей все Таблицы в БД.
		/// </returns>
		SchemeObjectCollection<SchemeTable> GetTables();

        /// <summary>
        /// Получить информацию о процедуре.
        /// </summary>
        /// <param name="a_strProcedureName">Название процедуры.</param>
        /// <returns>
        /// Вернёт объект описывающий информацию о Процедуре в БД.
        /// </returns>
        SchemeProcedure GetProcedure (string a_strProcedureName);

        /// <summary>
        /// Получить информацию обо всех процедурах в БД.
        /// </summary>
        /// <returns>
        /// Вернёт копию кэшированной коллекции описывающей все Процедуры в БД.
        /// </returns>
        SchemeObjectCollection<SchemeProcedure> GetProcedures ();

		/// <summary>
		/// Получить информацию о представлении.
		/// </summary>
		/// <param name="a_strViewName">Название представления.</param>
		/// <returns>
		/// Вернёт объект описывающий информацию о Представлении в БД.
		/// </returns>
		SchemeView GetView(string a_strViewName);

		/// <summary>
		/// Получить информацию обо всех представлениях в БД.
		/// </summary>
		/// <returns>
		/// Вернёт копию кэшированной коллекции описывающей все представления в БД.
		/// </returns>
		SchemeObjectCollection<SchemeView> GetViews();

		/// <summary>
		/// Нотификатор о том, что известная информация о физической структуре БД устарела.
		/// </summary>
		void Refresh();
	}
}
