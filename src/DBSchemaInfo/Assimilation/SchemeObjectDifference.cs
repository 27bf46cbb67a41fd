/*
 * Base for difference entries that also carry a unique name, and that sort by it instead of by the
 * plain Name.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	/// <summary>
	/// Summary description for SchemeObjectDifference.
	/// </summary>
	public abstract class SchemeObjectDifference : SchemeSimpleObjectDifference
	{
        public override int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is not a SchemeObjectDifference.
            SchemeObjectDifference sodCompared = (SchemeObjectDifference)obj;
            return string.Compare(this.UniqueName, sodCompared.UniqueName);
        }
        public abstract string UniqueName
        {
            get;
        }
	}
}
