/*
 * Describes how one index differs between the source and the compared schema, including the
 * differences of its columns. The index is first judged by presence and by its own simple
 * properties. A NONE result is raised to CHANGED if any column difference is not NONE.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System.Xml.Serialization;
	using System.Reflection;

	/// <summary>
	/// Summary description for SchemeIndexDifference.
	/// </summary>
	public class SchemeIndexDifference : SchemeSimpleObjectDifference, ISchemeDifference
	{
		#region Constructors
		public SchemeIndexDifference()
		{
		}
		#endregion

		#region Properties
		public override string Name
		{
			get
			{
				if (SourceIndex != null)
				{
					return SourceIndex.Name;
				}
				return ComparedIndex.Name;
			}
		}

		private SchemeIndex m_acSourceIndex;
		public SchemeIndex SourceIndex 
		{
			get { return m_acSourceIndex; }
			set { m_acSourceIndex = value; }
		}

		private SchemeIndex m_acComparedIndex;
		public SchemeIndex ComparedIndex 
		{
			get { return m_acComparedIndex; }
			set { m_acComparedIndex = value; }
		}

		/// <summary>
		/// Not created by the constructor; it is iterated whenever the index's own result is NONE,
		/// so it must be set before ItemChangeType is first read.
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> m_scdcColumnDifferences;
		public SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> ColumnDifferences
		{
			get { return m_scdcColumnDifferences; }
			set { m_scdcColumnDifferences = value; }
		}
		#endregion

		#region SchemeSimpleObjectDifference overrides

		protected override DifferenceType GetItemChangeType()
		{
			DifferenceType dtResult = GetItemChangeType(SourceIndex, 
						ComparedIndex, GetPropertyDifferences());
			// Child columns matter only when both indexes exist and their simple properties are
			// equal.
			if (dtResult == DifferenceType.NONE)
			{
				foreach (SchemeColumnDifference scdChildColumn in ColumnDifferences)
				{
					// The first changed, added or removed column decides the result and stops the
					// loop.
					if (scdChildColumn.ItemChangeType != DifferenceType.NONE)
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
		/// All public SchemeIndex properties; only string, bool and decimal ones are compared by
		/// the base method.
		/// </summary>
		private PropertyInfo[] m_arrPropertiesToCompare = 
					typeof(SchemeIndex).GetProperties();

		public PropertyDifferenceCollection GetPropertyDifferences()
		{
			GetPropertyDifferences(m_arrPropertiesToCompare, SourceIndex, ComparedIndex);
			return pdcDifferences;
		}	
	}		
}
