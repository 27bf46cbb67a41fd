/*
 * Classifies OLE DB exceptions by SQLSTATE with its own tables and parser instead of the
 * DbExceptionClassifier base. Each error's message is searched for the SQLSTATE key. The state is
 * matched by full code and then by two-character class, and the highest number over all errors is
 * returned. Unmatched states count as 0.
 */
using System;
using System.Collections;
using System.Data.OleDb;

namespace Vision.DataAccess.DbExceptionClassifiers
{
    public class OleDbExceptionClassifier : IDbExceptionClassifier
    {
        internal static readonly IDbExceptionClassifier Instance = new OleDbExceptionClassifier();

        /// <summary>
        /// This differs from the base class table: "40001" maps to CONFIGURATION_ERROR here.
        /// </summary>
        private static Hashtable Sm_hshSQLStateClassifier = new Hashtable()
		{
			#region SQLState Codes
			{"40001" ,  DbExceptionClass.CONFIGURATION_ERROR},
			{"57011" ,  DbExceptionClass.CONFIGURATION_ERROR},
			{"08001" ,  DbExceptionClass.CONFIGURATION_ERROR}
			#endregion
		};

        /// <summary>
        /// Unlike the base class, classes "57" and "58" are absent here.
        /// </summary>
        private static Hashtable Sm_hshClassSQLStateClassifier = new Hashtable()
		{
			#region SQLState Classes
			{"42" ,     DbExceptionClass.DATA_ERROR},
			{"23" ,     DbExceptionClass.DATA_ERROR},
			{"22" ,     DbExceptionClass.DATA_ERROR},
			{"21" ,     DbExceptionClass.DATA_ERROR},
			{"26" ,     DbExceptionClass.DATA_ERROR},
			{"35" ,     DbExceptionClass.DATA_ERROR},
			{"08" ,     DbExceptionClass.SERVER_ERROR},
			{"25" ,     DbExceptionClass.SERVER_ERROR},
			{"2E" ,     DbExceptionClass.SERVER_ERROR}
			#endregion
		};

        const string STR_SQLSTATE_KEY = "SQLSTATE";

        public OleDbExceptionClassifier()
        {
        }

        #region IDbExceptionClassifier Members

        public DbExceptionClass ClassifyException(Exception exc)
        {
            // Only the exception itself is tested; a wrapped OleDbException yields OTHER_ERROR
            // unless the caller passes the result of FindDbException.
            OleDbException oledbExc = exc as OleDbException;
            if (oledbExc == null)
            {
                return DbExceptionClass.OTHER_ERROR;
            }

            int nResult = 0;

            for (int i = 0; i < oledbExc.Errors.Count; i++)
            {
                nResult = Math.Max(nResult, ClassifySQLState(GetSQLState(oledbExc.Errors[i].Message)));
            }

            return (DbExceptionClass)nResult;
        }

        public Exception FindDbException(Exception a_exc)
        {
            return DbExceptionClassifier.FindDbException(a_exc, typeof(OleDbException));
        }
        #endregion

        #region Protected and Private Methods/Functions

        private int ClassifySQLState(string strSQLState)
        {
            // States shorter than two characters are used whole as their class.
            string strClassExc = strSQLState.Length >= 2 ? strSQLState.Substring(0, 2) : strSQLState;

            if (Sm_hshSQLStateClassifier.ContainsKey(strSQLState))
            {
                return Convert.ToInt32((DbExceptionClass)Sm_hshSQLStateClassifier[strSQLState]);
            }
            else if (Sm_hshClassSQLStateClassifier.ContainsKey(strClassExc))
            {
                return Convert.ToInt32((DbExceptionClass)Sm_hshClassSQLStateClassifier[strClassExc]);
            }

            // Returning 0 leaves the running maximum in ClassifyException unchanged.
            return 0;
        }

        private string GetSQLState(string a_strExceptionMessage)
        {
            int nSQLStateKeyPos = a_strExceptionMessage.IndexOf(STR_SQLSTATE_KEY);
            int nSQLStateStartIndex = nSQLStateKeyPos;
            // Same parse as the DB2 classifier: five characters starting one past the end of the
            // eight-character key.
            if ((nSQLStateKeyPos >= 0) && (a_strExceptionMessage.Length > (nSQLStateStartIndex) + 12))
                return a_strExceptionMessage.Substring(nSQLStateStartIndex + 9, 5);
            else return string.Empty;
        }

        #endregion
    }
}
