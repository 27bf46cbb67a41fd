using System;
using System.Collections.Generic;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Podstawowa kolekcja obiektow bazy danych.
	/// </summary>
	public class SchemeSimpleObjectCollection<T> : List<T>
		where T : SchemeSimpleObject
	{
		/// <summary>
		/// Pobranie obiektu o wskazanej nazwie.
		/// </summary>
		public T this[string a_strName]
		{
			get
			{
				foreach(T CurrentObject in this)
				{
					// The comparison is case-sensitive; use GetCI for a case-insensitive lookup.
					if(CurrentObject.Name == a_strName)
						return CurrentObject;
				}

				return default(T);			//musimy zwrócić nulla
			}
		}

		/// <summary>
		/// Indeksacja nie uwzgledniajaca wielkosci liter.
		/// </summary>
		/// <param name="a_strName">Nazwa obiektu.</param>
		/// <returns>Znaleziony obiekt albo null/nic.</returns>
		public T GetCI(string a_strName)
		{
			foreach(T CurrentObject in this)
			{
				// Throws NullReferenceException when an item's Name is null.
				if(CurrentObject.Name.Equals(a_strName, StringComparison.OrdinalIgnoreCase))
					return CurrentObject;
			}

			return default(T);			//musimy zwrócić nulla
		}
	}
}
