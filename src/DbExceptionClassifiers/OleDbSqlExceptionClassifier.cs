/*
 * Classifies SQL Server errors received through OLE DB. It takes each error's SQLState property
 * directly instead of parsing message text, and keeps the highest value the inherited tables give.
 * Only the exception itself is tested, so a wrapped OleDbException yields OTHER_ERROR.
 */
using System;
using System.Data.OleDb;

namespace Vision.DataAccess.DbExceptionClassifiers
{
    /// <summary>
    /// Summary description for OleDbSqlExceptionClassifier.
    /// </summary>
    public class OleDbSqlExceptionClassifier : DbExceptionClassifier
    {
        internal static readonly IDbExceptionClassifier Instance = new OleDbSqlExceptionClassifier();

        public OleDbSqlExceptionClassifier()
        {
        }

        #region IDbExceptionClassifier Members

        public override DbExceptionClass ClassifyException(Exception exc)
        {
            OleDbException oledbExc = exc as OleDbException;
            if (oledbExc == null)
            {
                return DbExceptionClass.OTHER_ERROR;
            }

            int nResult = 0;

            for (int i = 0; i < oledbExc.Errors.Count; i++)
            {
                // ClassifySQLState returns OTHER_ERROR's number for unmatched states, so an
                // unknown state still raises the maximum to at least that value.
                nResult = Math.Max(nResult, ClassifySQLState(oledbExc.Errors[i].SQLState));
            }

            return (DbExceptionClass)nResult;
        }

        /// <summary>
        /// Wyszukuje wyjątek bazodanowy.W kolejnych wyjątkach wewnątrz searches for OleDbException 
        /// </summary>
        /// <param name="a_exc">Wyjątej, wśród którego szukamy wyjątku bazodanowego</param>
        /// <returns>Wyjątek bazodanowy</returns>
        public override System.Exception FindDbException(System.Exception a_exc)
        {
            return FindDbException(a_exc, typeof(OleDbException));
        }
        #endregion
    }
}
