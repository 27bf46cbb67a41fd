/*
 * Supplies the Oracle.ManagedDataAccess.Client parameters that the DBSequencer base class
 * requests: an input NAME parameter and a MAXKEY return-value parameter. After execution,
 * GetResult reads MAXKEY by that same name as an int. AlterSequence finds the table's current
 * maximum key and drops the sequence if it can. It then recreates the sequence starting one
 * higher. All of this runs inside a DBObjects transaction keyed by the sequence name, which is
 * voted to commit on success and to roll back on any failure.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Oracle.ManagedDataAccess.Client;

namespace Vision.DataAccess
{
    /// <summary>
    /// Klasa odpowiedzialna za obsługę sekwencji w Oracle
    /// </summary>
    public class OracleManagedDBSequencer : DBSequencer
    {
        //----------------------------------------------
        #region konstruktory

        [Obsolete("Używaj konstruktora z przekazywaniem ClientParams!  kontakt: Nowak")]
        public OracleManagedDBSequencer()
        {
        }

        public OracleManagedDBSequencer(ClientParams a_cpParams) :
            base(a_cpParams)
        {
        }
        #endregion

        //----------------------------------------------
        #region Funkcje abstrakcyjnch klas bazowych DBSequencer

        protected override IDbDataParameter GetNameParameter(IDbCommand a_dbCmd, string a_strParameterName)
        {
            // The parameter name is fixed as NAME; a_strParameterName is bound as its value,
            // declared as Varchar2 of size 50.
            OracleParameter objName = new OracleParameter();

            objName.ParameterName = "NAME";
            objName.OracleDbType = OracleDbType.Varchar2;
            objName.Direction = ParameterDirection.Input;
            objName.Size = 50;

            objName.Value = a_strParameterName;

            return objName;
        }

        protected override IDbDataParameter GetMaxKeyParameter(IDbCommand a_dbCmd)
        {
            // Declared as a Decimal return value named MAXKEY. GetResult depends on this exact
            // name to find it.
            OracleParameter objMax = new OracleParameter();

            objMax.ParameterName = "MAXKEY";
            objMax.OracleDbType = OracleDbType.Decimal;
            objMax.Size = 10;

            objMax.Direction = ParameterDirection.ReturnValue;
            return objMax;
        }

        protected override int GetResult(IDbCommand a_dbCmd)
        {
            // The Decimal value is converted through its text, so 1234 gives 1234. A value outside
            // Int32 range, or one with a fractional part, makes int.Parse throw.
            return int.Parse((((IDbDataParameter)(a_dbCmd.Parameters["MAXKEY"]))).Value.ToString());
        }
        #endregion

        public static void AlterSequence(ClientParams a_cp, string a_strSeqName, string a_strTableName, string a_strIndexName)
        {
           
            try
            {
                // The same sequence-name key is used for the commit and rollback votes below.
                DBObjects.ContinueTransaction(a_cp, a_strSeqName);
           
                IDbCommand cmd = DBObjects.CreateDBFactory(a_cp).GetDBCommand(a_cp);
                decimal maxVal = 0;

                cmd.CommandText = String.Format("SELECT max({0}) from {1}", a_strIndexName, a_strTableName);

                using (IDataReader sqReader = cmd.ExecuteReader())
                {
                    // When the table is empty, MAX returns NULL and maxVal stays 0, so the new
                    // sequence starts at 1. A maximum of 99 gives a start of 100.
                    if (sqReader.Read() && !(sqReader[0] is System.DBNull))
                    {
                        maxVal = Convert.ToDecimal(sqReader[0].ToString());
                    }
                }

                maxVal += decimal.One;

                try
                {
                    // Every DROP failure is swallowed, whatever the cause, and CREATE always
                    // follows. The names are inserted straight into the SQL text.
                    cmd.CommandText = String.Format("DROP sequence {0}", a_strSeqName);
                    cmd.ExecuteNonQuery();
                }
                catch { /* drop mógł się nie udać bo sekwencja jeszcze nie istniała */ }

                cmd.CommandText = String.Format("CREATE sequence {0} start with {1}", a_strSeqName, maxVal);
                cmd.ExecuteNonQuery();

                DBObjects.VoteCommitTransaction(a_cp, a_strSeqName);
            }
            catch
            {
                // A rollback vote is cast for any failure, including CREATE, before the exception
                // is rethrown with its original stack trace.
                DBObjects.VoteRollbackTransaction(a_cp, a_strSeqName);
                throw;
            }
        }
    }
}
