using System.Data;

namespace Vision.DataAccess
{
    /// <summary>
    /// Klasa bazowa generatorów nowych kluczy: wywołuje procedurę bazy danych, która zwraca
    /// kolejną wartość klucza o podanej nazwie.
    /// </summary>
    public abstract class DBSequencer
    {
        /// <summary>Nazwa procedury bazy danych wyznaczającej kolejny klucz</summary>
        public const string Cm_strKeyProcedure = "GET_NEXT_KEY";

        /// <summary>Parametry połączenia klienta</summary>
        protected ClientParams m_cpParams;

        protected DBSequencer()
        {
        }

        protected DBSequencer(ClientParams a_cpParams)
        {
            m_cpParams = a_cpParams;
        }

        /// <summary>Parametr wejściowy z nazwą klucza</summary>
        protected abstract IDbDataParameter GetNameParameter(IDbCommand a_dbCmd, string a_strParameterName);

        /// <summary>Parametr MAXKEY, zwracana wartość procedury</summary>
        protected abstract IDbDataParameter GetMaxKeyParameter(IDbCommand a_dbCmd);

        /// <summary>Odczytuje nowy klucz z wykonanej komendy</summary>
        protected abstract int GetResult(IDbCommand a_dbCmd);

        /// <summary>
        /// Zwraca kolejną wartość klucza o podanej nazwie; procedura działa na połączeniu i w
        /// transakcji klienta.
        /// </summary>
        public int GetNextKey(string a_strKeyName)
        {
            Exceptions.ThrowIfNull(m_cpParams, "m_cpParams");
            try
            {
                using (IDbCommand dbCmd = DBObjects.GetDbFactory(m_cpParams).GetDBCommand(m_cpParams, CommandType.StoredProcedure, Cm_strKeyProcedure))
                {
                    DBObjects.ContinueOpenConnection(m_cpParams, this);
                    dbCmd.Parameters.Add(GetNameParameter(dbCmd, a_strKeyName));
                    dbCmd.Parameters.Add(GetMaxKeyParameter(dbCmd));
                    dbCmd.ExecuteNonQuery();
                    return GetResult(dbCmd);
                }
            }
            finally
            {
                DataAccessCommon.VoteCloseConnection(m_cpParams, this);
            }
        }
    }
}
