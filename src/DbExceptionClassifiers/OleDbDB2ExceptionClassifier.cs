/*
 * Classifies DB2 errors raised through OLE DB by parsing a SQLSTATE out of each error message and
 * applying the inherited tables. ClassifyException first unwraps the exception chain to an
 * OleDbException, so a wrapped provider error is still classified.
 */
using System;
using System.Data.OleDb;

namespace Vision.DataAccess.DbExceptionClassifiers
{
    /// <summary>
    /// Summary description for OleDbDB2ExceptionClassifier.
    /// </summary>
    public class OleDbDB2ExceptionClassifier : DbExceptionClassifier
    {
        internal static readonly IDbExceptionClassifier Instance = new OleDbDB2ExceptionClassifier();

        /// <summary>
        /// Set by every GetSQLState call, so after ClassifyException it holds the state of the last
        /// error parsed, or empty; through the shared Instance this value is common to all its
        /// callers.
        /// </summary>
        private string m_strSqlState = string.Empty;
        public string SqlState
        {
            get { return m_strSqlState; }
        }


        public OleDbDB2ExceptionClassifier()
        {
        }

        #region IDbExceptionClassifier Members

        public override DbExceptionClass ClassifyException(Exception exc)
        {
            OleDbException oledbExc = FindDbException(exc) as OleDbException;
            if (oledbExc == null)
            {
                return DbExceptionClass.OTHER_ERROR;
            }

            int nResult = 0;

            for (int i = 0; i < oledbExc.Errors.Count; i++)
            {
                // The running maximum starts at 0 and keeps the highest numeric class over all
                // errors in the exception.
                nResult = Math.Max(nResult, ClassifySQLState(GetSQLState(oledbExc.Errors[i].Message)));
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

        #region Protected and Private Methods/Functions

        private string GetSQLState(string a_strExceptionMessage)
        {
            int nSQLStateKeyPos = a_strExceptionMessage.IndexOf(STR_SQLSTATE_KEY);
            int nSQLStateStartIndex = nSQLStateKeyPos;
            // Skips the eight characters of the key plus one separator: in "...SQLSTATE=42704..."
            // the five characters "42704" are taken. Without the key the state is empty.
            if ((nSQLStateKeyPos >= 0) && (a_strExceptionMessage.Length > (nSQLStateStartIndex) + 12))
                return m_strSqlState = a_strExceptionMessage.Substring(nSQLStateStartIndex + 9, 5);
            else return m_strSqlState = string.Empty;
        }

        #endregion
    }
}
