using System;
using System.Collections;

namespace Vision.DataAccess
{
	/// <summary>
	/// Summary description for Sql2005DbFactory.
	/// </summary>
	public class Sql2005DbFactory : SqlDBFactory
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Sql2005DbFactory"/> class
        /// </summary>
        /// <param name="a_htParams">parameters</param>
        /// <remarks>This constructor is obsolete. Use <see cref="DbObjects.CreateDBFactory(ClientParams)"/>.</remarks>
        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
		public Sql2005DbFactory(Hashtable a_htParams) : base (a_htParams)
		{
		}
        /// <summary>Initializes a new instance of the <see cref="Sql2005DbFactory"/> class</summary>
        /// <param name="a_oParams">client parameters</param>
        public Sql2005DbFactory(ClientParams a_oParams) : base(a_oParams) { }

		#region IDBFactory Members

		/// <summary>
		/// Only the formatter differs; all other behaviour comes from SqlDBFactory.
		/// </summary>
		public override SqlFormatter GetFormatterInstance()
		{
			return new SqlServer2005Formatter(this);
		}

		#endregion
	}
}
