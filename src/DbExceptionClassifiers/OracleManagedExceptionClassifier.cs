/*
 * Classifies Oracle managed-driver exceptions by error number alone: the three numbers listed give
 * SERVER_ERROR, and every other OracleException, like any non-Oracle exception, gives OTHER_ERROR.
 * The base SQLSTATE tables are not used.
 */
using System;
using Oracle.ManagedDataAccess.Client;

namespace Vision.DataAccess.DbExceptionClassifiers
{
    public class OracleManagedExceptionClassifier : DbExceptionClassifier
    {
        internal static readonly IDbExceptionClassifier Instance = new OracleManagedExceptionClassifier();

        #region IDbExceptionClassifier Members

        public override DbExceptionClass ClassifyException(Exception exc)
        {
            // A wrapped OracleException is not found here; FindDbException does the unwrapping.
            OracleException oraExc = exc as OracleException;
            if (oraExc == null)
            {
                return DbExceptionClass.OTHER_ERROR;
            }

            switch (oraExc.Number)
            {
                case 28: //wyloguj uzytkownika
                case 3135: //utrata połączenia
                case 12571: //kontakt z tns'em utracony :)   
                    return DbExceptionClass.SERVER_ERROR;

            }

            return DbExceptionClass.OTHER_ERROR;
        }

        public override System.Exception FindDbException(System.Exception a_exc)
        {
            return FindDbException(a_exc, typeof(OracleException));
        }
        #endregion
    }
}
