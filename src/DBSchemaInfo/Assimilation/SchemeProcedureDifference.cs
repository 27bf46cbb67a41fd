/*
 * Describes how one stored procedure differs between the two schemas. It has no child collections,
 * so its change type depends only on presence on each side and on its simple property values.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System.Xml.Serialization;
	using System.Reflection;

	/// <summary>
	/// Summary description for SchemeProcedureDifference.
	/// </summary>
	public class SchemeProcedureDifference : SchemeObjectDifference, ISchemeDifference
	{
		#region Constructors

		public SchemeProcedureDifference()
		{
		}
		#endregion

		#region Properties

		public override string Name
		{
			get
			{
				if (SourceProcedure != null)
				{
					return SourceProcedure.Name;
				}
				return ComparedProcedure.Name;
			}
		}

		/// <summary>
		/// Taken from the source procedure when present, otherwise from the compared one;
		/// SchemeObjectDifference sorts by it and the difference collection can look entries up by
		/// it.
		/// </summary>
		public override string UniqueName
		{
			get
			{
				if (SourceProcedure != null)
				{
					return SourceProcedure.UniqueName;
				}
				return ComparedProcedure.UniqueName;
			}
		}

		private SchemeProcedure m_scSourceProcedure;
		public SchemeProcedure SourceProcedure 
		{
			get { return m_scSourceProcedure; }
			set { m_scSourceProcedure = value; }
		}

		private SchemeProcedure m_scComparedProcedure;
		public SchemeProcedure ComparedProcedure
		{
			get { return m_scComparedProcedure; }
			set { m_scComparedProcedure = value; }
		}
		#endregion


		#region SchemeSimpleObjectDifference overrides
		protected override DifferenceType GetItemChangeType()
		{
			return GetItemChangeType(SourceProcedure, 
						ComparedProcedure, GetPropertyDifferences());
		}
		#endregion

		/// <summary>
		/// All public SchemeProcedure properties, which the base method filters before comparing.
		/// </summary>
		private PropertyInfo[] m_arrPropertiesToCompare = 
					typeof(SchemeProcedure).GetProperties();

		public PropertyDifferenceCollection GetPropertyDifferences()
		{
			// Only the first call does the comparison; later calls reuse the stored collection.
			GetPropertyDifferences(m_arrPropertiesToCompare, SourceProcedure, ComparedProcedure);
			return pdcDifferences;
		}	
	}	
}
