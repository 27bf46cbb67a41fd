/*
 * Generic list of difference entries that adds a lookup by name.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System.Xml.Serialization;

	public class SchemeSimpleObjectDifferenceCollection<T> : 
            System.Collections.Generic.List<T>
        where T : SchemeSimpleObjectDifference
	{
        /// <summary>
        /// Returns the first entry whose Name matches. For SchemeObjectDifference entries,
        /// UniqueName is accepted as well, so a table entry can be found by either its plain or its
        /// unique name. Returns null when nothing matches.
        /// </summary>
        public T this[string a_strName]
        {
            get
            {
                System.Collections.Generic.IEnumerator<T> enumerator=this.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    T current = enumerator.Current;
                    if (current is SchemeObjectDifference)
                    {
                        if ((current.Name == a_strName) || ((current as SchemeObjectDifference).UniqueName == a_strName))
                        {
                            return current;
                        }
                    }
                    else
                    {
                        if (current.Name == a_strName)
                        {
                            return current;
                        }
                    }
                }
                return null;
            }
        }
	}
}
