using System;
using System.Collections;

namespace Vision.DataAccess
{
	/// <summary>
	/// Summary description for Sql2008DbFactory.
	/// </summary>
	public class Sql2008DbFactory : Sql2005DbFactory
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Sql2008DbFactory"/> class
        /// </summary>
        /// <param name="a_htParams">parameters</param>
        /// <remarks>This constructor is obsolete. Use <see cref="DbObjects.CreateDBFactory(ClientParams)"/>.</remarks>
        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
		public Sql2008DbFactory(Hashtable a_htParams) : base (a_htParams)
		{
		}
        /// <summary>Initializes a new instance of the <see cref="Sql2008DbFactory"/> class</summary>
        /// <param name="a_oParams">client parameters</param>
        public Sql2008DbFactory(ClientParams a_oParams) : base(a_oParams) { }

		#region IDBFactory Members

		/// <summary>
		/// Inherits the 2005 factory and replaces only its formatter with the 2008 one.
		/// </summary>
		public override SqlFormatter GetFormatterInstance()
		{
			return new SqlServer2008Formatter(this);
		}

		#endregion
	}
}
