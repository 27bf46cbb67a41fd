/*
 * Supplies the System.Data.OracleClient parameters that the DBSequencer base class requests, and
 * reads its integer result back. The name goes in as an input parameter, and MAXKEY is a
 * return-value parameter that GetResult finds by that same name. AlterSequence recreates a
 * sequence so it starts one above a table's current maximum key. It runs inside a DBObjects
 * transaction keyed by the sequence name, voting commit on success and rollback on any failure.
 */
using System;
using System.Data;
using System.Data.OracleClient;

namespace Vision.DataAccess
{
    /// <summary>
    /// Klasa odpowiedzialna za obsługę sekwencji w Oracle
    /// </summary>
    public class OracleDBSequencer : DBSequencer
    {
        //----------------------------------------------
        #region konstruktory

        [Obsolete("Używaj konstruktora z przekazywaniem ClientParams!  kontakt: Nowak")]
        public OracleDBSequencer()
        {
        }

        public OracleDBSequencer(ClientParams a_cpParams) :
            base(a_cpParams)
        {
        }
        #endregion

        //----------------------------------------------
        #region Funkcje abstrakcyjnch klas bazowych DBSequencer

        protected override IDbDataParameter GetNameParameter(IDbCommand a_dbCmd, string a_strParameterName)
        {
            // The parameter is always named NAME; a_strParameterName supplies its value, declared
            // as VarChar of size 50.
            return new OracleParameter("NAME", OracleType.VarChar, 50) { Direction = ParameterDirection.Input, Value=a_strParameterName };
        }

        protected override IDbDataParameter GetMaxKeyParameter(IDbCommand a_dbCmd)
        {
            return new OracleParameter("MAXKEY", OracleType.Number, 10) { Direction = ParameterDirection.ReturnValue };
        }

        protected override int GetResult(IDbCommand a_dbCmd)
        {
            // MAXKEY must match the name used in GetMaxKeyParameter. The value goes through its
            // text, so 1234 gives 1234, and a value outside Int32 range makes int.Parse throw.
            return int.Parse(((OracleParameter)(a_dbCmd.Parameters["MAXKEY"])).Value.ToString());
        }
        #endregion

        public static void AlterSequence(ClientParams a_cp, string a_strSeqName, string a_strTableName, string a_strIndexName)
        {
            try
            {
                // The same sequence-name key is used for the commit or rollback vote at the end.
                DBObjects.ContinueTransaction(a_cp, a_strSeqName);
             
                IDbCommand cmd = DBObjects.CreateDBFactory(a_cp).GetDBCommand(a_cp);
                decimal maxVal = 0;

                cmd.CommandText = String.Format("SELECT max({0}) from {1}", a_strIndexName, a_strTableName);
               
                using (IDataReader sqReader = cmd.ExecuteReader())
                {
                    // On an empty table MAX returns NULL and maxVal stays 0, so the sequence
                    // starts at 1. A maximum of 41 gives a start of 42.
                    if (sqReader.Read() && !(sqReader[0] is System.DBNull))
                    {
                        maxVal = Convert.ToDecimal(sqReader[0].ToString());
                    }
                }

                maxVal += decimal.One;

                try
                {
                    // Any DROP error is swallowed, not only a missing sequence, and CREATE runs
                    // regardless. The sequence and table names are inserted into the SQL text as
                    // given.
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
                // A rollback vote is cast before rethrowing; the bare throw keeps the original
                // stack trace.
                DBObjects.VoteRollbackTransaction(a_cp, a_strSeqName);
                throw;
            }
        }
    }
}
