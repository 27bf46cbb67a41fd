using Vision.DataAccess.Utils;
using Vision.Utility;

namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	/// <summary>
	/// Варианты различия объектов БД (столбцов, таблиц, представлений и т.п.).
	/// </summary>
	public enum DifferenceType
	{
		/// <summary>
		/// NONE is 0, so an unset value means no difference.
		/// </summary>
		NONE = 0,
		ADDED = 1,
		REMOVED = 2,
		CHANGED = 3
	}
}
