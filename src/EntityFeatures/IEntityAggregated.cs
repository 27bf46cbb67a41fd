/*
 * Lets an entity carry the identifier of its container, held as object.
 */
namespace Vision.DataAccess.EntityFeatures
{
	public interface IEntityAggregated
	{
		object ContainerID{get; set;}
	}
}
