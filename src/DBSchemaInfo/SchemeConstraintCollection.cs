using System;
using System.Collections;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	///    SchemeConstraintCollection kontener dla typu SchemeConstraint.
	/// </summary>
	/// <remarks>Aplikacje używają <see cref="SchemeSimpleObjectCollection{SchemeConstraint}">SchemeSimpleObjectCollection&lt;SchemeConstraint&gt;</see>.</remarks>
	public class SchemeConstraintCollection : CollectionBase
	{
		/// <summary>
		/// Pozwala zaindeksować wartość tablicy.
		/// </summary>
		public SchemeConstraint this[int a_nIndex]
		{
			get { return (SchemeConstraint)List[a_nIndex]; }
			set { List[a_nIndex] = value; }
		}

		/// <summary>
		/// Indeksacja po typie ograniczenia.
		/// </summary>
		public SchemeConstraint this[SchemeConstraintType a_enSCtype]
		{
			// Returns the first constraint of that type, or null; a table with several constraints
			// of one type yields only the first.
			get
			{
				foreach(SchemeConstraint scCurrent in this)
				{
					if(scCurrent.ConstraintType == a_enSCtype)
						return scCurrent;
				}

				return null;
			}
		}

		/// <summary>
		/// Indeksacja po nazwie ograniczenia.
		/// </summary>
		public SchemeConstraint this[string a_strSCname]
		{
			get
			{
				foreach(SchemeConstraint scCurrent in this)
				{
					// The name match is case-sensitive.
					if(scCurrent.Name == a_strSCname)
						return scCurrent;
				}
				return null;
			}
		}

		/// <summary>
		/// Dodanie nowego ograniczenia.
		/// </summary>
		public int Add(SchemeConstraint a_scNew)
		{
			return List.Add(a_scNew);
		}

		/// <summary>
		/// Sprawdzenie indeksu aktualnego ograniczenia.
		/// </summary>
		public int IndexOf(SchemeConstraint a_scCurrent)
		{
			return List.IndexOf(a_scCurrent);
		}

		/// <summary>
		/// Wstawienie nowego ograniczenia.
		/// </summary>
		public void Insert(int a_nIndex, SchemeConstraint a_scNew)
		{
			List.Insert(a_nIndex, a_scNew);
		}

		/// <summary>
		/// Usunięcie ograniczenia.
		/// </summary>
		public void Remove(SchemeConstraint a_scToRemove)
		{
			List.Remove(a_scToRemove);
		}

		/// <summary>
		/// Sprawdzenie czy kolekcja zawiera ograniczenie.
		/// </summary>
		public bool Contains(SchemeConstraint a_scCurrent)
		{
			return List.Contains(a_scCurrent);
		}
	}
}
