/*
 * Describes one column: its bare name, its CLR type and the table that owns it. Its public name
 * always carries the table prefix.
 */
using System;

namespace Vision.DataAccess
{
	[ Serializable ]
	public class VDBField
	{
		private String		m_strName;
		private Type		m_tType;
		private VDBTable	m_vtSrcTable;

		public VDBField( string a_strName, Type a_tType, VDBTable a_vtSrcTable )
		{
			m_strName		= a_strName;
			m_tType			= a_tType;
			m_vtSrcTable	= a_vtSrcTable;
		}

		public String Name
		{
			get
			{
				// With table prefix "t_" and field "id" this returns "t_id". The owning table must
				// not be null.
				return m_vtSrcTable.Prefix + m_strName;
			}
		}

		protected Type Type
		{
			get
			{
				return m_tType;
			}
		}

		public VDBTable SrcTable
		{
			get
			{
				return m_vtSrcTable;
			}
		}
	}
}
