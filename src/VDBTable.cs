/*
 * Abstract base for table descriptions. It owns fixed-size field and relation arrays, which
 * derived classes fill, and holds the join path that VDBRelation.SetRel2Path moves from table to
 * table. A start path can be saved with MarkStartRelPath. SetRel2Path uses that saved path as the
 * seed when this table has no path. InitRelPathWithStartPath restores the saved path.
 */
using System;
using System.Collections;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
	[Serializable]
	public abstract class VDBTable
	{
		#region *** Fields

		private         string			m_strTableName;
		private readonly string			m_strTablePrefix;
		private         VDBRelation[]	m_arrRelations;
		private         VDBField[]		m_arrFields;
		private         bool			m_bIsCached;

		/// <summary>
		/// Internal, so that VDBRelation can read it directly when seeding a destination path.
		/// </summary>
		internal ArrayList m_arlStartPath;
		private  ArrayList m_arlRelPath;

		#endregion

		#region **** Abstract and virtual functions
		
		public abstract void	InitRelations( VDBSchema a_schema );
		#endregion *** 

		#region *** Constructors

		/// <summary>
		/// Both arrays start with the given lengths, and every slot is null until a derived class
		/// fills it.
		/// </summary>
		protected VDBTable( string a_strTableName, string a_strTablePrefix, int a_nFieldCount, int a_nRelationCount )
		{
			m_strTableName		= a_strTableName;
			m_strTablePrefix	= a_strTablePrefix;
			m_arrFields			= new VDBField [ a_nFieldCount    ];
			m_arrRelations		= new VDBRelation[ a_nRelationCount ];
		}

		#endregion ***

		#region *** Properties

		/// <summary>
		/// This base getter always throws; only tables that override it have a primary key.
		/// </summary>
		public virtual VDBField PrimaryKey
		{
			get
			{
				throw new Exception( Resources.NieMoznaUzywacPrimaryKeyW );
			}
		}

		public string TableName
		{
			get
			{
				return m_strTableName;
			}
			set
			{
				m_strTableName = value;
			}
		}

		public string Prefix
		{
			get
			{
				return m_strTablePrefix;
			}
		}

		public VDBField[] Fields
		{
			get
			{
				return m_arrFields;
			}
		}

		public VDBRelation[] Relations
		{
			get { return m_arrRelations; }
		}

		public ArrayList RelPath
		{
			get
			{
				return m_arlRelPath;
			}
			set
			{
				m_arlRelPath = value;
			}
		}

		internal Boolean IsCached
		{
			get
			{
				return m_bIsCached;
			}

			set
			{
				m_bIsCached	= value;
			}
		}

		#endregion

		#region *** Functions

		public VDBField FindFieldByName( string a_strName )
		{
			foreach ( VDBField vf in m_arrFields )
			{
				// Matching compares against the prefixed name, so callers must pass "t_id", not
				// "id". CompareTo is culture-sensitive, the first match wins, and a null slot in
				// the array throws.
				if ( vf.Name.CompareTo( a_strName ) == 0 )
				{
					return vf;
				}
			}

			return null;
		}

		/// <summary>
		/// Saves a shallow clone, so later Add calls on the live path do not alter the snapshot.
		/// With no live path, the previous snapshot is kept.
		/// </summary>
		public void MarkStartRelPath()
		{
			if ( m_arlRelPath != null )
			{
				m_arlStartPath = (ArrayList)m_arlRelPath.Clone();
			}
		}

		public void DropStartRelPath()
		{
			m_arlStartPath = null;
		}

		/// <summary>
		/// With no saved start path, the current path is left as it is.
		/// </summary>
		public void InitRelPathWithStartPath()
		{
			if ( m_arlStartPath != null )
			{
				m_arlRelPath = (ArrayList)m_arlStartPath.Clone();
			}
		}

		#endregion
	}
}
