/*
 * Common base for all schema difference entries. Subclasses supply Name and the parameterless
 * GetItemChangeType. The base computes the change type lazily and caches it, applies the shared
 * ADDED/REMOVED/CHANGED/NONE rule, and uses reflection to build the list of simple-valued
 * properties that differ between the two objects. It also orders entries by Name.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System;
	using System.Xml.Serialization;
	using System.Reflection;
	
	public abstract class SchemeSimpleObjectDifference : IComparable
	{
        /// <summary>
        /// Written as an XML attribute when serialized; each subclass takes it from whichever side
        /// is not null.
        /// </summary>
        [XmlAttribute]
        public abstract string Name
        {
            get;
        }
        /// <summary>
        /// Vypoèítá údaj, zda je objekt vytvoøen, upraven nebo nemìl na žádném serveru
        /// nebo žádný server (null). Podèasti, kterø se vyberou nejsou veøejnì pøístupne
        /// ke zmìnám. Pokud jsou nekterá podèást, upravenè nezmìní se pøíznak zmìny na 
        /// "Upraven" ale "Nezmìnìn". Pokud jsou referencovanì do jiného serveru nebo jiné
        /// databáze pak se podèást neselectuje.
        /// </summary>
        /// <returns>Pøíznak zmìny.</returns>
        protected abstract DifferenceType GetItemChangeType();

		/// <summary>
		/// Null until GetPropertyDifferences first runs; after that it is reused for every later
		/// call.
		/// </summary>
		private PropertyDifferenceCollection m_pdcDifferences;

		protected PropertyDifferenceCollection pdcDifferences 
		{
			get { return m_pdcDifferences; }
		}
		
		private DifferenceType m_ItemChangeType;
		/// <summary>
		/// Marks m_ItemChangeType as valid, so the value is computed at most once; the setter also
		/// sets it, and then an assigned value replaces any computation.
		/// </summary>
		private bool m_bItemChangeTypeFilled;
		[XmlAttribute]
		public DifferenceType ItemChangeType
		{
			get 
			{ 
				if (!m_bItemChangeTypeFilled)
				{
					m_ItemChangeType = GetItemChangeType();
					m_bItemChangeTypeFilled = true;
				}
				return m_ItemChangeType; 
			}
			set 
			{ 
				m_ItemChangeType = value; 
				m_bItemChangeTypeFilled = true;
			}
		}

		/// <summary>
		/// Presence is checked before properties. A null source gives ADDED even when the compared
		/// object is also null; otherwise a null compared object gives REMOVED; otherwise any
		/// recorded property difference gives CHANGED. A null or empty collection gives NONE.
		/// </summary>
		public DifferenceType GetItemChangeType(object a_oSourceObject, 
			object a_oComparedObject, PropertyDifferenceCollection a_pdcChangedProperties)
		{
			if (a_oSourceObject == null)
			{
				return DifferenceType.ADDED;
			}
			if (a_oComparedObject == null)
			{
				return DifferenceType.REMOVED;
			}
			if (a_pdcChangedProperties != null && a_pdcChangedProperties.Count > 0)
			{
				return DifferenceType.CHANGED;
			}
			return DifferenceType.NONE;
		}

		protected void GetPropertyDifferences(PropertyInfo[] a_piProperties,
			object a_oSourceObject, object a_oComparedObject)
		{
			// Only the first call does any work; later calls with other arguments keep the result
			// of the first one.
			if (m_pdcDifferences == null)
			{
				m_pdcDifferences = new PropertyDifferenceCollection();
				foreach (PropertyInfo piCurrent in a_piProperties) 
				{
					// Only properties of type string, bool or decimal are compared; integers,
					// enums and object-valued properties are skipped.
					if (piCurrent.PropertyType.FullName == "System.String"	||
						piCurrent.PropertyType.FullName == "System.Boolean" ||
						piCurrent.PropertyType.FullName == "System.Decimal") 
					{
						// Properties named FullName, DataBaseName or ServerName are never
						// compared.
						if (piCurrent.Name != "FullName" && 
							piCurrent.Name != "DataBaseName" &&
							piCurrent.Name != "ServerName")
						{
							object oSourceValue = null;
							object oComparedValue = null;
							if (a_oSourceObject != null)
							{
								oSourceValue = 
									piCurrent.GetValue(a_oSourceObject, null);
							}
							if (a_oComparedObject != null)
							{
								oComparedValue = 
									piCurrent.GetValue(a_oComparedObject, null);
							}
							// Uses Equals, so strings compare case-sensitively. A source value
							// "Id" against a compared "ID" is recorded, while two null values are
							// not.
							if ((oSourceValue != null && !oSourceValue.Equals(oComparedValue)) ||
								(oSourceValue == null && oComparedValue != null))
							{
								m_pdcDifferences.Add(
									new PropertyDifference(piCurrent.Name, 
									oSourceValue, oComparedValue));
							}
						}
					}
				}
			}
		}

        #region IComparable Members

        /// <summary>
        /// Casts obj, so comparing against another type throws; string.Compare orders by Name using
        /// culture-sensitive rules, and a null Name sorts first.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            SchemeSimpleObjectDifference siCompared = (SchemeSimpleObjectDifference)obj;
            return string.Compare(this.Name, siCompared.Name);
        }

        #endregion
	}
}
