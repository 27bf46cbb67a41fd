/*
 * Builds the Firebird-specific objects for the data access layer: a FirebirdFormatter bound to
 * this factory, server and schema info from the client params, and timestamp parameters. An insert
 * gets its generated key back from the same command. The key column is appended after RETURNING
 * and read with ExecuteScalar, so no sequencer or last-ID query is used. GetSequencerInstance and
 * the legacy column list throw instead.
 */
namespace Vision.DataAccess
{
    using System;
    using System.Collections;
    using System.Data;
    using FirebirdSql.Data.FirebirdClient;
    using Vision.DataAccess.DBSchemaInfo;
    using Vision.DataAccess.Properties;

    /// <summary>
    /// Fabryka obiektów bazy danych dla Firebird (FirebirdSql.Data.FirebirdClient).
    /// </summary>
    public class FirebirdDBFactory : DBClassFactory
    {
        #region constructors

        [Obsolete("Korzystaj z funkcji DbObjects.CreateDBFactory(ClientParams)")]
        public FirebirdDBFactory(Hashtable a_htParams)
            : base(a_htParams)
        {
            // Both constructors get the inner factory from the same client name. This one assigns
            // the field after the base constructor has run.
            m_dpfInner = GetInnerFactory("FirebirdSql.Data.FirebirdClient");
        }

        protected internal FirebirdDBFactory(ClientParams a_oParams)
            : base(a_oParams, GetInnerFactory("FirebirdSql.Data.FirebirdClient"))
        {
        }
        #endregion

        public override SqlFormatter GetFormatterInstance()
        {
            return new FirebirdFormatter(this);
        }

        /// <summary>
        /// Firebird nie ma procedury kluczy; klucze nadaje baza (RETURNING w ExecuteInsert).
        /// </summary>
        public override DBSequencer GetSequencerInstance()
        {
            throw new NotImplementedException();
        }

        public override IDataParameter GetTimestampDBParameter(string a_String, object a_Object)
        {
            // A null value is stored as DBNull, so the parameter is sent as SQL NULL.
            if (a_Object == null)
                a_Object = DBNull.Value;
            IDataParameter dbparam = new FbParameter(a_String, FbDbType.TimeStamp);
            dbparam.Value = a_Object;

            return dbparam;
        }

        [Obsolete("Do pobranie schemy bazy korzystaj z interfejsu ISchemeInfo oraz metody SchemeInfoSource")]
        public override ArrayList GetColumnList(IDbConnection a_connection, IDbTransaction a_transaction, string a_strTableName)
        {
            throw new NotSupportedException();
        }

        public override ServerInfo ServerDbInfo
        {
            get { return new FirebirdServerInfo(m_oParams); }
        }

        public override ISchemeInfo SchemeInfoSource
        {
            get { return new FirebirdSchemeInfo(m_oParams); }
        }

        /// <summary>
        /// Wstawia rekord i zwraca wygenerowany klucz (INSERT ... RETURNING), bo
        /// FirebirdFormatter.GetLastIDSQL nie ma odpowiednika w Firebird.
        /// </summary>
        public override object ExecuteInsert(IDbCommand a_idcComm,
                        string a_strTableName, string a_strPrimeryKey)
        {
            if (a_idcComm == null)
            {
                throw new ArgumentNullException();
            }

            // The key column name is appended as is to whatever INSERT text the caller set. For
            // example, "INSERT INTO T (A) VALUES (@A)" with key ID becomes "... VALUES (@A)
            // RETURNING ID". The text therefore must not already end with a semicolon or another
            // trailing clause.
            a_idcComm.CommandText = a_idcComm.CommandText + " RETURNING " + a_strPrimeryKey;
            object oID = a_idcComm.ExecuteScalar();
            // If no row comes back or the returned key is null, the insert counts as failed and a
            // DataAccessException is raised.
            if (oID == null || oID == DBNull.Value)
            {
                throw new DataAccessException(Resources.NieWstawionoRekordow);
            }
            return oID;
        }
    }
}
