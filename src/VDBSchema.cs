/*
 * Holds a fixed-size table array, sized at construction and filled by callers through Tables, and
 * asks each non-null table to set up its relations against this schema.
 */
namespace Vision.DataAccess
{
	public class VDBSchema
	{
		private VDBTable[]	m_arrTables;

		public VDBSchema( int a_nTablesCount )
		{
			m_arrTables	= new VDBTable[a_nTablesCount];
		}
		

		public VDBTable[] Tables
		{
			get
			{
				return m_arrTables;
			}
		}

		public void InitRelations()
		{
			foreach ( VDBTable vt in Tables )
			{
				if ( vt != null ) // the tables array may contain nulls
				{
					vt.InitRelations( this );
				}
			}
		}
	}
}
