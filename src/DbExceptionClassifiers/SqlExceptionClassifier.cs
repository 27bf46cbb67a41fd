/*
 * Classifies SqlClient exceptions by error number and then by severity. Numbers are checked
 * against the syntax and configuration lists (CONFIGURATION_ERROR), then against the data and
 * schema integrity lists (DATA_ERROR). Anything past those clears all connection pools before the
 * resource failure list (SERVER_ERROR) and then the severity ranges are tried.
 * ClassifyExceptionExtended follows the same order but first handles SqlTypeException, unwraps the
 * chain, and attaches a resource message plus a class, number and state line.
 * HasExtendedClassification returns true, so ExceptionClassification.Get takes the extended path
 * for this classifier.
 */
using System;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DbExceptionClassifiers
{
    /// <summary>
    /// Classifier responsible for translating Sql exceptions into DbExceptionClass codes
    /// </summary>
    public class SqlExceptionClassifier : DbExceptionClassifier
    {
        /// <summary>
        /// One shared instance; the class holds no instance state.
        /// </summary>
        internal static readonly IDbExceptionClassifier Instance = new SqlExceptionClassifier();

        /// <summary>
        /// No number appears in two of these lists, so the order of checks below changes only
        /// whether pools are cleared first.
        /// </summary>
        static readonly int[] Sm_invalidSyntax = { 102, 134, 156, 170, 207, 208 };
        static readonly int[] Sm_dataIntegrityViolation = { 515, 544, 547, 2601, 2627, 8114, 8115, 8152 };
        static readonly int[] Sm_schemaIntegrityViolation = { 3701, 3726 };
        static readonly int[] Sm_databaseConfiguration = { 4060, 18452, 18456 };
        static readonly int[] Sm_dataAccessResourceFailure = { -1, 2, 40, 233, 1205, 10054, 10061, 8179 };

        #region IDbExceptionClassifier Members

        public override DbExceptionClass ClassifyException(Exception exc)
        {
            // Only the exception itself is tested here, unlike ClassifyExceptionExtended, which
            // searches inner exceptions.
            SqlException oleDbExc = exc as SqlException;
            if (oleDbExc == null)
            {
                return DbExceptionClass.OTHER_ERROR;
            }

            int code = oleDbExc.Number;
            if (Array.IndexOf<int>(Sm_invalidSyntax, code) >= 0)
            {
                return DbExceptionClass.CONFIGURATION_ERROR;
            }

            if (Array.IndexOf<int>(Sm_databaseConfiguration, code) >= 0)
            {
                return DbExceptionClass.CONFIGURATION_ERROR;
            }

            if (Array.IndexOf<int>(Sm_dataIntegrityViolation, code) >= 0)
            {
                return DbExceptionClass.DATA_ERROR;
            }

            if (Array.IndexOf<int>(Sm_schemaIntegrityViolation, code) >= 0)
            {
                return DbExceptionClass.DATA_ERROR;
            }

            // This runs for every number missing from the four lists above, including numbers
            // later classified by severity, and ClearAllPools empties the pools for all connection
            // strings in the process.
            SqlConnection.ClearAllPools();  //czyścimy pule dla kodów poniżej ze względu na problemy z ewentualnymi uszkodzonym połączeniami

            if (Array.IndexOf<int>(Sm_dataAccessResourceFailure, code) >= 0)
            {
                return DbExceptionClass.SERVER_ERROR;
            }

            int exceptionClass = oleDbExc.Class;

            // Severity ranges: Class 14 gives DATA_ERROR, Class 10 or 17 gives SERVER_ERROR, and
            // Class 20 or more gives CONFIGURATION_ERROR.
            if (exceptionClass >= 11 && exceptionClass <= 16) return DbExceptionClass.DATA_ERROR;
            else if (exceptionClass < 20) return DbExceptionClass.SERVER_ERROR;
            if (exceptionClass >= 20) return DbExceptionClass.CONFIGURATION_ERROR;

            return DbExceptionClass.OTHER_ERROR;
        }

        #region overrided methods
        /// <summary>
        /// Indicates that SqlExceptionClassifier supports extended exception analysis and information generation
        /// </summary>
        public override bool HasExtendedClassification
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Generates details about the exception that occurred
        /// </summary>
        /// <param name="a_exception">Exception to analyze</param>
        /// <returns>Additional information regarding the exception</returns>
        public override ExceptionClassification ClassifyExceptionExtended(Exception a_exception)
        {
            // This is checked before any unwrapping and only on the outer exception, so a
            // SqlTypeException nested inside another exception falls through to the SqlException
            // search.
            if (a_exception is SqlTypeException)
                return new ExceptionClassification(DbExceptionClass.DATA_ERROR, Resources.BladTypuWartosciZakresItp);

            SqlException sqlEx = FindDbException(a_exception, typeof(SqlException)) as SqlException;
            // With no SqlException anywhere in the chain, the result is OTHER_ERROR with an
            // explanatory resource message.
            if (sqlEx == null)
            {
                return new ExceptionClassification(DbExceptionClass.OTHER_ERROR, Resources.BrakWyjatkuBazodanowegoSqlE);
            }

            //SqlException items
            int code = sqlEx.Number;
            // For Class 16, Number 547 and State 0 this reads "  ERROR Class: 16, Number:547,
            // code(state): 0", and it is appended to every message below.
            string dbErrorMsg = String.Format("  ERROR Class: {0}, Number:{1}, code(state): {2}", sqlEx.Class, sqlEx.Number, sqlEx.State);

            if (Array.IndexOf<int>(Sm_invalidSyntax, code) >= 0)
            {
                return new ExceptionClassification(DbExceptionClass.CONFIGURATION_ERROR, Resources.NiepoprawnaSkladniaSQL + dbErrorMsg);
            }

            if (Array.IndexOf<int>(Sm_databaseConfiguration, code) >= 0)
            {
                return new ExceptionClassification(DbExceptionClass.CONFIGURATION_ERROR, Resources.BladKonfiguracji + dbErrorMsg);
            }

            if (Array.IndexOf<int>(Sm_dataIntegrityViolation, code) >= 0)
            {
                return new ExceptionClassification(DbExceptionClass.DATA_ERROR, Resources.NaruszenieIntegralnosciDanyc + dbErrorMsg);
            }

            if (Array.IndexOf<int>(Sm_schemaIntegrityViolation, code) >= 0)
            {
                return new ExceptionClassification(DbExceptionClass.DATA_ERROR, Resources.NaruszenieIntegralnosciSchem + dbErrorMsg);
            }

            SqlConnection.ClearAllPools();  //czyścimy pule dla kodów poniżej ze względu na problemy z ewentualnymi uszkodzonym połączeniami

            if (Array.IndexOf<int>(Sm_dataAccessResourceFailure, code) >= 0)
            {
                return new ExceptionClassification(DbExceptionClass.SERVER_ERROR, Resources.BazaDanychChwilowoNiedostep + dbErrorMsg);
            }
            //additional information
            int exceptionClass = sqlEx.Class;

            // The resource format receives the error number as {0} and the severity class as {1}.
            string infoMessage = String.Format(Resources.InformacjeOWyjatkuNumber0, code, exceptionClass);
            if (exceptionClass >= 11 && exceptionClass <= 16) return new ExceptionClassification(DbExceptionClass.DATA_ERROR, infoMessage + dbErrorMsg);
            else if (exceptionClass < 20) return new ExceptionClassification(DbExceptionClass.SERVER_ERROR, infoMessage + dbErrorMsg);
            if (exceptionClass >= 20) return new ExceptionClassification(DbExceptionClass.CONFIGURATION_ERROR, infoMessage + dbErrorMsg);

            return new ExceptionClassification(DbExceptionClass.OTHER_ERROR, infoMessage + dbErrorMsg);
        }
        #endregion
        /// <summary>
        /// Wyszukuje wyjątek bazodanowy.W kolejnych wyjątkach wewnątrz searches for SqlException 
        /// </summary>
        /// <param name="a_exc">Wyjątej, wśród którego szukamy wyjątku bazodanowego</param>
        /// <returns>Wyjątek bazodanowy</returns>
        public override System.Exception FindDbException(System.Exception a_exc)
        {
            // Overrides the abstract single-argument method by calling the inherited static search
            // for SqlException.
            return FindDbException(a_exc, typeof(SqlException));
        }
        #endregion
    }
}
