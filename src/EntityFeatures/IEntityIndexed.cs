/*
 * Gives an entity an integer position used for sorting it.
 */
namespace Vision.DataAccess.EntityFeatures
{
	public interface IEntityIndexed
	{
		int SortingIndex { get; set; }
	}
}
