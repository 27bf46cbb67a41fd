/*
 * Keeps a list of schemas. It finds the first schema whose runtime type is, or derives from, a
 * given type, and runs relation setup on every schema.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Vision.DataAccess
{
	public class VSchemaList : List<VDBSchema>
	{
		[DebuggerStepThrough]
		public VSchemaList()
		{
		}

		public VDBSchema FindSchema( Type a_typeSchema )
		{
			foreach ( VDBSchema schema in this )
			{
				// The null check sits inside the loop, so an empty list returns null even for a
				// null type.
				if ( a_typeSchema == null )
				{
					throw new ArgumentNullException();
				}
				if ( a_typeSchema.IsInstanceOfType( schema ))
				{
					return schema;
				}
			}
			return null; 			
		}

		public void InitAllRelations()
		{
			foreach ( VDBSchema schema in this )
			{
				schema.InitRelations();
			}
		}

	}
}
