/*
 * Supplies SQL Server parameters to the inherited DBSequencer: an input @NAME varchar(50) holding
 * the sequence name, and a decimal @MAXKEY read as the return value. GetResult looks @MAXKEY up
 * again by the same name and parses it into an int.
 */
using System.Data;
using System.Data.SqlClient;

namespace Vision.DataAccess
{
	public class SqlServerDBSequencer : DBSequencer
	{
        /// <summary>
        /// Obsoletion because of CAIIT-70064. Make sure you have passed ClientParams in proper way
        /// </summary>
		[System.Obsolete(@"Używaj konstruktora z przekazywaniem ClientParams!  kontakt: Nowak")]
		public SqlServerDBSequencer()
		{ }

        public SqlServerDBSequencer(ClientParams a_cpParams) : base(a_cpParams)
        {}

        protected override IDbDataParameter GetNameParameter(IDbCommand a_dbCmd, string a_strParameterName)
        {
            SqlParameter paramName = new SqlParameter("@NAME", SqlDbType.VarChar, 50);
            paramName.Direction = ParameterDirection.Input;
            paramName.Value = a_strParameterName;
            return paramName;
        }

        protected override IDbDataParameter GetMaxKeyParameter(IDbCommand a_dbCmd)
        {
            SqlParameter paramMaxKey = new SqlParameter("@MAXKEY", SqlDbType.Decimal);
            paramMaxKey.Direction = ParameterDirection.ReturnValue;
            return paramMaxKey;
        }

        protected override int GetResult(IDbCommand a_dbCmd)
        {
            // The value is converted through text, so int.Parse throws on text with a fraction or
            // outside int range.
            return int.Parse(((IDbDataParameter)a_dbCmd.Parameters["@MAXKEY"]).Value.ToString()); 
        }
	}
}
