/*
 * Forward-only IEnumerator over a fixed array of PropertyDifference items that starts positioned
 * before the first element.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System;
	using System.Collections;

	/// <summary>
	/// Summary description for PropertyDifferenceEnumerator.
	/// </summary>
	public class PropertyDifferenceEnumerator : IEnumerator 
	{
		private PropertyDifference[] m_arrDifferences;
		/// <summary>
		/// -1 means before the first element, so MoveNext has to be called before Current is read.
		/// </summary>
		private int m_nCurr = -1;

		public PropertyDifferenceEnumerator(PropertyDifference[] a_arrDifferences)
		{
			m_arrDifferences = a_arrDifferences;
		}

		public void Reset()
		{
			m_nCurr = -1;
		}
			
		public object Current 
		{
			get
			{
				// Current throws both before the first MoveNext and after MoveNext has returned
				// false; on an empty array, one MoveNext makes m_nCurr 0, which equals Length.
				if (m_nCurr < 0)
				{
					throw new InvalidOperationException();
				}
				if (m_nCurr >= m_arrDifferences.Length)
				{
					throw new InvalidOperationException();
				}
				return m_arrDifferences[m_nCurr];	  
			}
		}   

		public bool MoveNext()
		{
			m_nCurr++;
			if (m_nCurr >= m_arrDifferences.Length) 
			{ 
				return false; 
			}
			return true;
		}
	}
}
