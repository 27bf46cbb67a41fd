using Vision.DataAccess.Utils;
using Vision.Utility;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Типы ограичений в табличных данных.
	/// </summary>
	public enum SchemeConstraintType
	{
		/// <summary>
		/// PrimaryKey is 0, so an unset field of this type reads as PrimaryKey.
		/// </summary>
		PrimaryKey = 0,
		CheckClause = 1
	}
}
