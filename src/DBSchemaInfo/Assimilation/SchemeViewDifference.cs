/*
 * Describes how one view differs between the source and the compared schema, together with the
 * differences of its columns. A view whose own result is NONE is reported as CHANGED when any
 * column difference is not NONE.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	using System.Xml.Serialization;
	using System.Reflection;
	
    /// <summary>
	/// Summary description for SchemeViewDifference.
	/// </summary>
	public class SchemeViewDifference : SchemeObjectDifference, ISchemeDifference
	{
		#region Constructors
		public SchemeViewDifference()
		{
		}
		#endregion

		#region Properties\Fields
		public override string Name
		{
			get
			{
				if (SourceView != null)
				{
					return SourceView.Name;
				}
				return ComparedView.Name;
			}
		}

		/// <summary>
		/// Taken from the source view when present, otherwise from the compared view.
		/// </summary>
		public override string UniqueName
		{
			get
			{
				if (SourceView != null)
				{
					return SourceView.UniqueName;
				}
				return ComparedView.UniqueName;
			}
		}


		private SchemeView m_svSourceView;
		public SchemeView SourceView 
		{
			get { return m_svSourceView; }
			set { m_svSourceView = value; }
		}

		private SchemeView m_svComparedView;
		public SchemeView ComparedView 
		{
			get { return m_svComparedView; }
			set { m_svComparedView = value; }
		}

		/// <summary>
		/// Starts as an empty list, so the child scan in GetItemChangeType works even if it is
		/// never assigned.
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> 
			m_scdcColumnDifferences = new SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference>();
		public SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> ColumnDifferences
		{
			get { return m_scdcColumnDifferences; }
			set { m_scdcColumnDifferences = value; }
		}
		#endregion

		#region SchemeSimpleObjectDifference overrides

		protected override DifferenceType GetItemChangeType()
		{
			// ADDED, REMOVED or CHANGED from the view's own comparison is returned without looking
			// at the columns.
			DifferenceType dtResult = GetItemChangeType(SourceView, ComparedView, GetPropertyDifferences());
			if (dtResult == DifferenceType.NONE)
			{
				foreach (SchemeColumnDifference scdChildColumn in ColumnDifferences)
				{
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

		private PropertyInfo[] m_arrPropertiesToCompare = 
					typeof(SchemeTable).GetProperties();

		public PropertyDifferenceCollection GetPropertyDifferences()
		{
			// Passes the property list above to the base comparer; the comparison runs only on the
			// first call and is cached afterwards.
			GetPropertyDifferences(m_arrPropertiesToCompare, SourceView, ComparedView);
			return pdcDifferences;
		}		
	}
}
