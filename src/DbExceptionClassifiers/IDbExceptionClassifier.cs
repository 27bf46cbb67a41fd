/*
 * Declares a classifier that maps an exception to a DbExceptionClass and one that finds a database
 * exception within a given exception.
 */
using System;
using Oracle.ManagedDataAccess.Client;

namespace Vision.DataAccess.DbExceptionClassifiers
{
    public enum DbExceptionClass
    {
        OTHER_ERROR = 0,
        DATA_ERROR = 1,
        SERVER_ERROR = 2,
        CONFIGURATION_ERROR = 3,
    }

    public interface IDbExceptionClassifier
    {
        DbExceptionClass ClassifyException(Exception exc);
        Exception FindDbException(Exception a_exc);
    }
}
