using System;
using System.Collections;

namespace Vision.DataAccess
{

	/// <summary>
	/// Comparer, send Values in reverse order using method StringCompare
	/// </summary>
	public class ReverseComparer : IComparer
	{
		/// <summary>
		/// Implementation of Compare method from IComparer
		/// </summary>
		/// <param name="x">first object to compare</param>
		/// <param name="y">second object to compare</param>
		public int Compare(Object x, Object y)
		{
			// Negating the culture-sensitive string comparison flips the order, so "b" sorts
			// before "a"; a null x throws here.
			return (-x.ToString().CompareTo(y.ToString()));
		}

	}


}
