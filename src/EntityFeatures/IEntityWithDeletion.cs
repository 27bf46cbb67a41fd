/*
 * Gives an entity an integer Deleted value rather than a bool.
 */
namespace Vision.DataAccess.EntityFeatures
{
	public interface IEntityWithDeletion
	{
		int Deleted { get; set; }
	}
}
