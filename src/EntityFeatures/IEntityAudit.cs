using System; 
using Vision.DataAccess.CommandAppenders;
using Vision.DataAccess.DBSchemaInfo;
using Vision.DataAccess.Utils;
using Vision.Utility;

namespace Vision.DataAccess.EntityFeatures
{
	/// <summary>
	/// Объект поддерживающий аудит.
	/// </summary>
	public interface IEntityAudit
	{
		/// <summary>
		/// Идентификатор пользователя создавшего сущность.
		/// </summary>
		Object CreatorID { get; set; }
		/// <summary>
		/// Дата создания сущность.
		/// </summary>
		DateTime Created { get; set; }
		/// <summary>
		/// Идентификатор пользователя изменившего сущность.
		/// </summary>
		Object ModifierID { get; set; }
		/// <summary>
		/// Дата последнего изменения сущность.
		/// </summary>
		DateTime Modified { get; set; }
	}
}
