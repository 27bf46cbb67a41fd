/*
 * Holds one property that differs between a source schema object and the compared one. It keeps
 * the property name and the value read from each side; either value may be null when that side is
 * missing or the property itself is null.
 */
namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
	/// <summary>
	/// Difference of a single property between the source and the compared object.
	/// </summary>
	public class PropertyDifference
	{
		private string m_strPropertyName;
		private object m_oSourceValue;
		private object m_oComparedValue;

		/// <summary>
		/// Stores the three arguments as given, with no checks, so a null name or null values are
		/// kept.
		/// </summary>
		public PropertyDifference(string a_strPropertyName, object a_oSourceValue, object a_oComparedValue)
		{
			m_strPropertyName = a_strPropertyName;
			m_oSourceValue = a_oSourceValue;
			m_oComparedValue = a_oComparedValue;
		}

		public string PropertyName
		{
			get { return m_strPropertyName; }
			set { m_strPropertyName = value; }
		}

		public object SourceValue
		{
			get { return m_oSourceValue; }
			set { m_oSourceValue = value; }
		}

		public object ComparedValue
		{
			get { return m_oComparedValue; }
			set { m_oComparedValue = value; }
		}
	}
}
