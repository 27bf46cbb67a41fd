/*
 * Describes how one table differs between the source and the compared schema, with child lists for
 * columns, relations, constraints and indexes. The table is first judged by presence and by its
 * simple properties. A NONE result turns into CHANGED if any child entry in any of the four lists
 * is not NONE.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System.Xml.Serialization;
	using System.Reflection;
	
    /// <summary>
	/// Summary description for SchemeTableDifference.
	/// </summary>
	public class SchemeTableDifference : SchemeObjectDifference, ISchemeDifference
	{
		#region Constructor
        public SchemeTableDifference() { }
        #endregion

		#region Properties\Fields
		public override string Name
		{
			get
			{
				if (SourceTable != null)
				{
					return SourceTable.Name;
				}
				return ComparedTable.Name;
			}
		}

		/// <summary>
		/// Taken from the source table when present, otherwise from the compared table; used for
		/// sorting and for name lookup in the collection.
		/// </summary>
		public override string UniqueName
		{
			get
			{
				if (SourceTable != null)
				{
					return SourceTable.UniqueName;
				}
				return ComparedTable.UniqueName;
			}
		}



		private SchemeTable m_stSourceTable;
		public SchemeTable SourceTable 
		{
			get { return m_stSourceTable; }
			set { m_stSourceTable = value; }
		}

		private SchemeTable m_stComparedTable;
		public SchemeTable ComparedTable 
		{
			get { return m_stComparedTable; }
			set { m_stComparedTable = value; }
		}

		/// <summary>
		/// All four child lists start empty rather than null, so GetItemChangeType can iterate them
		/// even when they were never assigned; setting one to null removes that guarantee.
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> 
			m_scdcColumnDifferences = new SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference>();
		public SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> ColumnDifferences
		{
			get { return m_scdcColumnDifferences; }
			set { m_scdcColumnDifferences = value; }
		}

		private SchemeSimpleObjectDifferenceCollection<SchemeRelationDifference> 
			m_srdcRelationDifferences = new SchemeSimpleObjectDifferenceCollection<SchemeRelationDifference>();
		public SchemeSimpleObjectDifferenceCollection<SchemeRelationDifference> RelationDifferences
		{
			get { return m_srdcRelationDifferences; }
			set { m_srdcRelationDifferences = value; }
		}

		private SchemeSimpleObjectDifferenceCollection<SchemeConstraintDifference> 
			m_scdcConstraintDifferences = new SchemeSimpleObjectDifferenceCollection<SchemeConstraintDifference>();
		public SchemeSimpleObjectDifferenceCollection<SchemeConstraintDifference> ConstraintDifferences
		{
			get { return m_scdcConstraintDifferences; }
			set { m_scdcConstraintDifferences = value; }
		}

		private SchemeSimpleObjectDifferenceCollection<SchemeIndexDifference> 
			m_sidcIndexDifferences = new SchemeSimpleObjectDifferenceCollection<SchemeIndexDifference>();
		public SchemeSimpleObjectDifferenceCollection<SchemeIndexDifference> IndexDifferences
		{
			get { return m_sidcIndexDifferences; }
			set { m_sidcIndexDifferences = value; }
		}
		#endregion

		#region SchemeSimpleObjectDifference overrides
		
		protected override DifferenceType GetItemChangeType()
		{
			// The table's own presence and simple properties are judged first; children are only
			// examined when that gives NONE.
			DifferenceType dtResult = GetItemChangeType(SourceTable, ComparedTable, GetPropertyDifferences());
			if (dtResult == DifferenceType.NONE)
			{
				// Each loop stops at its first child that is not NONE, but the next loop still
				// runs. Every read of a child's ItemChangeType computes and caches that child's
				// own result.
				foreach (SchemeColumnDifference scdChildColumn in ColumnDifferences)
				{
					if (scdChildColumn.ItemChangeType != DifferenceType.NONE)
					{
						dtResult = DifferenceType.CHANGED;
						break;
					}
				}
				foreach (SchemeRelationDifference scdParentColumn in RelationDifferences)
				{
					if (scdParentColumn.ItemChangeType != DifferenceType.NONE)
					{
						dtResult = DifferenceType.CHANGED;
						break;
					}
				}
				foreach (SchemeConstraintDifference scdParentColumn in ConstraintDifferences)
				{
					if (scdParentColumn.ItemChangeType != DifferenceType.NONE)
					{
						dtResult = DifferenceType.CHANGED;
						break;
					}
				}
				foreach (SchemeIndexDifference scdParentColumn in IndexDifferences)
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
		/// All public SchemeTable properties, which the base method filters to string, bool and
		/// decimal ones.
		/// </summary>
		private PropertyInfo[] m_arrPropertiesToCompare = 
					typeof(SchemeTable).GetProperties();

		public PropertyDifferenceCollection GetPropertyDifferences()
		{
			// The first call stores the differences; later calls return the same collection.
			GetPropertyDifferences(m_arrPropertiesToCompare, SourceTable, ComparedTable);
			return pdcDifferences;
		}				
	}
}
