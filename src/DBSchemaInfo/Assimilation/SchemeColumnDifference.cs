/*
 * Describes how one column differs between the source and the compared schema; a null side means
 * the column exists only on the other side. Its change type comes from the base rule, applied to
 * the two columns and to the list of their differing simple properties.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System.Xml.Serialization;
	using System.Reflection;

	/// <summary>
	/// Summary description for SchemeColumnDifference.
	/// </summary>
	public class SchemeColumnDifference : SchemeSimpleObjectDifference, ISchemeDifference
	{
		#region Constructors
		public SchemeColumnDifference()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Takes the source column's name and falls back to the compared column when the source is
		/// null.
		/// </summary>
		public override string Name
		{
			get
			{
				if (SourceColumn != null)
				{
					return SourceColumn.Name;
				}
				return ComparedColumn.Name;
			}
		}

		private SchemeColumn m_scSourceColumn;
		public SchemeColumn SourceColumn 
		{
			get { return m_scSourceColumn; }
			set { m_scSourceColumn = value; }
		}

		private SchemeColumn m_scComparedColumn;
		public SchemeColumn ComparedColumn 
		{
			get { return m_scComparedColumn; }
			set { m_scComparedColumn = value; }
		}
		#endregion

		#region SchemeSimpleObjectDifference overrides
		protected override DifferenceType GetItemChangeType()
		{
			return GetItemChangeType(SourceColumn, ComparedColumn, GetPropertyDifferences());
		}
		#endregion

		/// <summary>
		/// Reflection list of every public SchemeColumn property; the base method filters it down
		/// to string, bool and decimal properties.
		/// </summary>
		private PropertyInfo[] m_arrPropertiesToCompare = 
					typeof(SchemeColumn).GetProperties();

		public PropertyDifferenceCollection GetPropertyDifferences()
		{
			// The base method fills its collection only on the first call, so later calls return
			// that same cached result.
			GetPropertyDifferences(m_arrPropertiesToCompare, SourceColumn, ComparedColumn);
			return pdcDifferences;
		}
	}		
}
