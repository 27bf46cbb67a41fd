/*
 * Describes how one constraint differs between the source and the compared schema, together with
 * the differences of its columns. The constraint is first judged by presence and by its own simple
 * properties. If that gives NONE, it is still reported as CHANGED when any child column difference
 * is not NONE.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System.Xml.Serialization;
	using System.Reflection;

	/// <summary>
	/// Summary description for SchemeConstraintDifference.
	/// </summary>
	public class SchemeConstraintDifference : SchemeSimpleObjectDifference, ISchemeDifference
	{
		#region Constructors
		public SchemeConstraintDifference()
		{
		}
		#endregion

		#region Properties
		public override string Name
		{
			get
			{
				if (SourceConstraint != null)
				{
					return SourceConstraint.Name;
				}
				return ComparedConstraint.Name;
			}
		}

		private SchemeConstraint m_acSourceConstraint;
		public SchemeConstraint SourceConstraint 
		{
			get { return m_acSourceConstraint; }
			set { m_acSourceConstraint = value; }
		}

		private SchemeConstraint m_acComparedConstraint;
		public SchemeConstraint ComparedConstraint 
		{
			get { return m_acComparedConstraint; }
			set { m_acComparedConstraint = value; }
		}

		/// <summary>
		/// Left null by the constructor; GetItemChangeType iterates it when the constraint's own
		/// result is NONE, so it has to be assigned by then.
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
			DifferenceType dtResult = GetItemChangeType(SourceConstraint, 
						ComparedConstraint, GetPropertyDifferences());
			// Children are consulted only when both constraints exist and their properties agree;
			// ADDED, REMOVED and CHANGED are returned as they are.
			if (dtResult == DifferenceType.NONE)
			{
				foreach (SchemeColumnDifference scdChildColumn in ColumnDifferences)
				{
					// Reading a child's ItemChangeType computes and caches that child's result;
					// the first child that is not NONE ends the scan.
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
		/// All public SchemeConstraint properties, which the base method filters to string, bool
		/// and decimal ones.
		/// </summary>
		private PropertyInfo[] m_arrPropertiesToCompare = 
					typeof(SchemeConstraint).GetProperties();

		public PropertyDifferenceCollection GetPropertyDifferences()
		{
			GetPropertyDifferences(m_arrPropertiesToCompare, SourceConstraint, ComparedConstraint);
			return pdcDifferences;
		}	
	}	
}
