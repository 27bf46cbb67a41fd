using System; 

namespace Vision.DataAccess.EntityFeatures
{
	/// <summary>
	/// Сущность с однозначным идентификатором.
	/// </summary>
	public interface IEntityWithID
	{
		/// <summary>
		/// Идентификатор этой сущности.
		/// </summary>
		object ID { get; set; }

		/// <summary>
		/// Получить тип столбца, который представляет свойство/поле ID.
		/// </summary>
		/// <returns>Тип идентификатора сущности.</returns>
		Type GetIDType();
	}
}
