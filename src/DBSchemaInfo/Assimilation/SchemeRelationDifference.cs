/*
 * Describes how one relation differs between the source and the compared schema. Besides its own
 * simple properties it carries two child lists of column differences, one for the primary-key side
 * and one for the foreign-key side. A relation whose own result is NONE becomes CHANGED when a
 * column on either side has changed, was added or was removed.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System.Xml.Serialization;
	using System.Reflection;

	/// <summary>
	/// Summary description for SchemeRelationDifference.
	/// </summary>
	public class SchemeRelationDifference : SchemeSimpleObjectDifference, ISchemeDifference 
	{
		#region Constructors
		public SchemeRelationDifference()
		{
			
		}
		#endregion

		#region Properties
		public override string Name
		{
			get
			{
				if (SourceRelation != null)
				{
					return SourceRelation.Name;
				}
				return ComparedRelation.Name;
			}
		}


		private SchemeRelation m_srSourceRelation;
		public SchemeRelation SourceRelation 
		{
			get { return m_srSourceRelation; }
			set { m_srSourceRelation = value; }
		}

		private SchemeRelation m_srComparedRelation;
		public SchemeRelation ComparedRelation 
		{
			get { return m_srComparedRelation; }
			set { m_srComparedRelation = value; }
		}

		/// <summary>
		/// Left null by the constructor, like FKColumnsDifferences; both are iterated when the
		/// relation's own result is NONE, so both must be assigned before then.
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> m_scdcPKColumnsDifferences;
		public SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> PKColumnsDifferences
		{
			get { return m_scdcPKColumnsDifferences; }
			set { m_scdcPKColumnsDifferences = value; }
		}

		private SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> m_scdcFKColumnsDifferences;
		public SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> FKColumnsDifferences
		{
			get { return m_scdcFKColumnsDifferences; }
			set { m_scdcFKColumnsDifferences = value; }
		}
		#endregion

		#region SchemeSimpleObjectDifference overrides
		
		protected override DifferenceType GetItemChangeType()
		{
			DifferenceType dtResult = GetItemChangeType(SourceRelation, 
						ComparedRelation, GetPropertyDifferences());
			// Only a NONE result is refined by the child columns; ADDED, REMOVED and CHANGED from
			// the base rule are final.
			if (dtResult == DifferenceType.NONE)
			{
				// Foreign-key columns are checked first and then primary-key columns. Each break
				// leaves only its own loop, so the second loop still runs and may compute more
				// child results, but the outcome stays CHANGED.
				foreach (SchemeColumnDifference scdChildColumn in FKColumnsDifferences)
				{
					if (scdChildColumn.ItemChangeType != DifferenceType.NONE)
					{
						dtResult = DifferenceType.CHANGED;
						break;
					}
				}
				foreach (SchemeColumnDifference scdParentColumn in PKColumnsDifferences)
				{
					if (scdParentColumn.ItemChangeType != DifferenceType.NONE)
					{
						dtResult = DifferenceType.CHANGED;
						break;
					}
				}
			}
			return dtResult;
		}
		#endregion

		/// <summary>
		/// All public SchemeRelation properties, filtered by the base method to simple types.
		/// </summary>
		private PropertyInfo[] m_arrPropertiesToCompare = 
					typeof(SchemeRelation).GetProperties();

		public PropertyDifferenceCollection GetPropertyDifferences()
		{
			GetPropertyDifferences(m_arrPropertiesToCompare, SourceRelation, ComparedRelation);
			return pdcDifferences;
		}
	}
}
