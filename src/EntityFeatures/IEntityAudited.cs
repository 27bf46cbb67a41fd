using System; 
using System.Runtime.Remoting; 
using Vision.DataAccess.CommandAppenders;
using Vision.DataAccess.DBSchemaInfo;
using Vision.DataAccess.Utils;
using Vision.Utility;

namespace Vision.DataAccess.EntityFeatures
{
	/// <summary>
	/// Same members as IEntityAudit, but the user identifiers are Int64 rather than object, so they
	/// cannot be null. One class cannot implement both through implicit properties.
	/// </summary>
	public interface IEntityAudited
	{
		/// <summary>
		/// Идентификатор пользователя создавшего сущность.
		/// </summary>
		Int64 CreatorID { get; set; }
		/// <summary>
		/// Дата создания сущность.
		/// </summary>
		DateTime Created { get; set; }
		/// <summary>
		/// Идентификатор пользователя изменившего сущность.
		/// </summary>
		Int64 ModifierID { get; set; }
		/// <summary>
		/// Дата последнего изменения сущность.
		/// </summary>
		DateTime Modified { get; set; }
	}
}
