/*
 * Provides the shared base for classifiers that turn database provider exceptions into
 * DbExceptionClass values. ClassifySQLState looks a SQLSTATE up in two static tables, first by the
 * exact five-character code and then by its two-character class, and falls back to OTHER_ERROR. It
 * returns an int that subclasses combine across several errors. The static FindDbException walks
 * the InnerException chain for a given type. ExceptionClassification pairs a class with optional
 * text, and its Get method picks the extended or the plain classification path.
 */
using System;
using System.Collections;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DbExceptionClassifiers
{
    /// <summary>
    /// Abstrakcyjna klasa wspólna dla wszystkich klasyfikatorów klas wyjątów bazodanowych
    /// </summary>
    public abstract class DbExceptionClassifier : IDbExceptionClassifier
    {
        /// <summary>
        /// Written by every ClassifySQLState call with the class part of the state; being static,
        /// it is shared by all instances and holds only the most recent value.
        /// </summary>
        protected static string Sm_strClassExc = string.Empty;

        /// <summary>
        /// Exact codes win over classes: "57014" gives SERVER_ERROR here even though class "57"
        /// maps to CONFIGURATION_ERROR.
        /// </summary>
        protected static Hashtable Sm_hshSqlStateCode2Classifier = new Hashtable()
		{
			#region SqlState Codes

			{"40001" ,  DbExceptionClass.SERVER_ERROR},
			{"57014" ,  DbExceptionClass.SERVER_ERROR},
			{"57033" ,  DbExceptionClass.SERVER_ERROR},
			{"42501" ,  DbExceptionClass.SERVER_ERROR},
			{"57011" ,  DbExceptionClass.CONFIGURATION_ERROR},
			{"42705" ,  DbExceptionClass.CONFIGURATION_ERROR},
			{"42704" ,  DbExceptionClass.CONFIGURATION_ERROR},
			{"42703" ,  DbExceptionClass.CONFIGURATION_ERROR},

			#endregion
		};

        /// <summary>
        /// Used when the full code is absent: "23505" is not in the code table, so its class "23"
        /// gives DATA_ERROR.
        /// </summary>
        protected static Hashtable Sm_hshSqlStateClass2Classifier = new Hashtable()
		{
			#region SqlState Classes

			{"08" , DbExceptionClass.SERVER_ERROR},
			{"21" , DbExceptionClass.DATA_ERROR},
			{"22" , DbExceptionClass.DATA_ERROR},
			{"23" , DbExceptionClass.DATA_ERROR},
			{"25" , DbExceptionClass.SERVER_ERROR},
			{"26" , DbExceptionClass.DATA_ERROR},
			{"2E" , DbExceptionClass.SERVER_ERROR},
			{"35" , DbExceptionClass.DATA_ERROR},
			{"42" , DbExceptionClass.DATA_ERROR},
			{"57" , DbExceptionClass.CONFIGURATION_ERROR},
			{"58" , DbExceptionClass.CONFIGURATION_ERROR},

			#endregion
		};

        /// <summary>
        /// Marker that the message-parsing subclasses search for in provider message text.
        /// </summary>
        protected const string STR_SQLSTATE_KEY = "SQLSTATE"; 

        #region IDbExceptionClassifier Members

        /// <summary>
        /// Classifies exception (Default = OTHER_ERROR)
        /// </summary>
        /// <param name="a_exc">Exception to classify</param>
        /// <returns>Exceprion class value</returns>
        public abstract DbExceptionClass ClassifyException(Exception a_exc);

        /// <summary>
        /// Wyszukuje wyjątek bazodanowy.W kolejnych wyjątkach wewnątrz searches for a_exceptionType 
        /// </summary>
        /// <param name="a_exc">Wyjątej, wśród którego szukamy wyjątku bazodanowego</param>
        /// <returns>Wyjątek bazodanowy</returns>
        public abstract Exception FindDbException(Exception a_exc);
        #endregion

        /// <summary>
        /// Klasyfikuje wyjątki na podstawie SqlState
        /// </summary>
        /// <param name="a_strSQLState"></param>
        /// <returns>Klasyfikacja wyjątku bazodanowego</returns> 
        protected int ClassifySQLState(string a_strSQLState)
        {
            Exceptions.ThrowIfNull(a_strSQLState);

            string strClassExc = su.str.SafeSubstring(a_strSQLState, 0, 2);
            Sm_strClassExc = strClassExc;

            if (Sm_hshSqlStateCode2Classifier.ContainsKey(a_strSQLState))
            {
                // Convert.ToInt32 yields the enum's underlying number, which lets callers compare
                // results with Math.Max.
                return Convert.ToInt32((DbExceptionClass)Sm_hshSqlStateCode2Classifier[a_strSQLState]);
            }
            else if (Sm_hshSqlStateClass2Classifier.ContainsKey(strClassExc))
            {
                return Convert.ToInt32((DbExceptionClass)Sm_hshSqlStateClass2Classifier[strClassExc]);
            }

            return Convert.ToInt32(DbExceptionClass.OTHER_ERROR);
        }

        public static Exception FindDbException(Exception exc, Type a_exceptionType)
        {
            // The search starts with exc itself and stops at the first exception whose type equals
            // or derives from a_exceptionType; if the chain ends first, null is returned. A
            // wrapper whose inner exception is a SqlException returns that inner exception.
            while (exc != null && (exc.GetType() != a_exceptionType && !exc.GetType().IsSubclassOf(a_exceptionType)))
            {
                exc = exc.InnerException;
            }
            return exc;
        }

        //extended classification support
        /// <summary>
        /// Gets the value indicating whether additional features for translating DB exception are supported
        /// </summary>
        public virtual bool HasExtendedClassification { get { return false; } }
        /// <summary>
        /// Analizes the exception and returns classification information
        /// </summary>
        /// <param name="a_exception">Exception to be classified</param>
        /// <returns></returns>
        public virtual ExceptionClassification ClassifyExceptionExtended(Exception a_exception)
        {
            // Get checks HasExtendedClassification before calling this, so the default flag of
            // false keeps this throw from being reached through Get.
            throw new NotSupportedException();
        }
    }

    public class ExceptionClassification 
    {
        private DbExceptionClass m_exceptionClass;
        private string m_exceptionInfo;

        public DbExceptionClass ExceptionClass { get { return m_exceptionClass; } set { m_exceptionClass = value; } }
        public string ExceptionInfo { get { return m_exceptionInfo; } set { m_exceptionInfo = value; } }

        public ExceptionClassification(DbExceptionClass a_exceptionClass)
        {
            m_exceptionClass = a_exceptionClass;
        }

        public ExceptionClassification(DbExceptionClass a_exceptionClass, string a_exceptionInfo) : this(a_exceptionClass)
        {
            m_exceptionInfo = a_exceptionInfo;
        }

        public static ExceptionClassification Get(Exception exc, IDbExceptionClassifier a_classifier)
        {
            // A null classifier yields OTHER_ERROR with no info text.
            if (a_classifier == null)
                return new ExceptionClassification(DbExceptionClass.OTHER_ERROR);
            DbExceptionClassifier dbexc_classifier = a_classifier as DbExceptionClassifier;
            if (dbexc_classifier != null && dbexc_classifier.HasExtendedClassification)
            {
                return dbexc_classifier.ClassifyExceptionExtended(exc);
            }
            else
            {
                // Interface implementations not derived from DbExceptionClassifier, and subclasses
                // without extended support, get only a class and no info text.
                return new ExceptionClassification(a_classifier.ClassifyException(exc));
            }
        }
    }
}
