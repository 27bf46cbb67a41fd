/*
 * Typed list of PropertyDifference entries built on CollectionBase, with lookup by position or by
 * property name.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System;

	/// <summary>
	/// Summary description for PropertyDifferenceCollection.
	/// </summary>
	public class PropertyDifferenceCollection : System.Collections.CollectionBase 
	{
		public PropertyDifference this[int a_nIndex] 
		{
			get { return (PropertyDifference) List[a_nIndex]; }
			set { List[a_nIndex] = value; }
		}

		/// <summary>
		/// Scans the list in order and returns the first entry whose PropertyName equals the
		/// argument, using case-sensitive string equality, or null when none matches; if two
		/// entries share a name, only the first can be reached this way.
		/// </summary>
		public PropertyDifference this[string a_strName]
		{
			get 
			{
				foreach (PropertyDifference pdCurrent in List)
				{
					if (pdCurrent.PropertyName == a_strName)
					{
						return pdCurrent;
					}
				}
				return null;	
			}
		}
    
		public int Add(PropertyDifference a_stNew) 
		{
			// Returns the index at which the entry was appended.
			return List.Add(a_stNew); 
		}
	    
		public int IndexOf(PropertyDifference a_stCurrent) 
		{
			return List.IndexOf(a_stCurrent); 
		}

		public void Insert(int a_nIndex, PropertyDifference a_stNew) 
		{
			List.Insert(a_nIndex, a_stNew); 
		}

		public void Remove(PropertyDifference a_stToRemove) 
		{ 
			List.Remove(a_stToRemove); 
		}

		public bool Contains(PropertyDifference a_stCurrent) 
		{ 
			return List.Contains(a_stCurrent); 
		}
	}
}
