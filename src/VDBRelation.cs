/*
 * Describes a named link from a source field to a destination field, and extends a join path along
 * that link. A join path is a list of DictionaryEntry items pairing each relation with a join
 * type. SetRel2Path hands the path from the source table to the destination table, appends this
 * relation, and returns the destination table. Because it returns that table, calls can be chained
 * across successive relations.
 */
using System;
using System.Collections;

namespace Vision.DataAccess
{
	[Serializable]
	public class VDBRelation
	{
		#region ***  Fields

		private string		m_strName;
		private VDBField	m_vfSrcField;
		private VDBField	m_vfDstField;
		private bool		m_bOneToOne;

		#endregion // Fields  ***

		#region ***  Constructor

		public VDBRelation(string a_strName, bool a_bOneToOne)
		{
			m_strName	 = a_strName;
			m_bOneToOne	 = a_bOneToOne;
		}

		#endregion // Constructor  ***

		#region ***  Properties

		public string Name
		{
			get { return m_strName; }
		}

		public VDBField SrcField
		{
			get { return m_vfSrcField; }
		}

		public VDBField DstField
		{
			get { return m_vfDstField; }
		}

		public bool OneToOne
		{
			get { return m_bOneToOne; }
		}

		public VDBTable SrcTable
		{
			get { return m_vfSrcField.SrcTable; }
		}

		public VDBTable DstTable
		{
			get { return m_vfDstField.SrcTable; }
		}

		#endregion ***  Properties

		#region ***  Public functions

		/// <summary>
		/// Must be called before the table properties or SetRel2Path are used, since both
		/// dereference these fields.
		/// </summary>
		public void	SetRelation(VDBField a_vfSrcField, VDBField a_vfDstField)
		{
			m_vfSrcField	= a_vfSrcField;
			m_vfDstField	= a_vfDstField;
		}

		public VDBTable SetRel2Path()
		{
			return SetRel2Path( false );
		}

		public VDBTable SetRel2Path( bool a_bInnerJoin )
		{
			if ( m_vfSrcField.SrcTable.RelPath != null )
			{
				// When the source path already ends with this relation, nothing is appended. The
				// destination table is returned unchanged.
				if ( ((DictionaryEntry)m_vfSrcField.SrcTable.RelPath[m_vfSrcField.SrcTable.RelPath.Count - 1]).Key == (object)this )
				{
					return m_vfDstField.SrcTable;
				}

				// The path moves to the destination table, and the source table is left with none.
				// For a relation from a table to itself, the path stays in place and is appended
				// to.
				if ( m_vfSrcField.SrcTable != m_vfDstField.SrcTable )
				{
					m_vfDstField.SrcTable.RelPath	= new ArrayList( m_vfSrcField.SrcTable.RelPath );
					m_vfSrcField.SrcTable.RelPath	= null;
				}
			} else 
			{
				// With no path on the source, the destination starts from a copy of the source's
				// marked start path, or from an empty list.
				m_vfDstField.SrcTable.RelPath		= ( m_vfSrcField.SrcTable.m_arlStartPath != null )?
					new ArrayList( m_vfSrcField.SrcTable.m_arlStartPath ) : new ArrayList();
			}

			// Left join is the default; the parameterless overload always passes false.
			m_vfDstField.SrcTable.RelPath.Add( new DictionaryEntry(this, a_bInnerJoin ? SqlFormatter.JoinType.InnerJoin : SqlFormatter.JoinType.LeftJoin ) );

			return m_vfDstField.SrcTable;
		}

		#endregion
	}
}
