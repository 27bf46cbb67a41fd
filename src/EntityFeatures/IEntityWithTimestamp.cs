/*
 * Gives an entity an untyped TimeStamp value, held as object.
 */
namespace Vision.DataAccess.EntityFeatures
{
	public interface IEntityWithTimestamp
	{
		object TimeStamp { get; set; }
	}
}
