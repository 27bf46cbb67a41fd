using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Vision.DataAccess.DbExceptionClassifiers;

namespace Vision.DataAccess
{
	/// <summary>
	/// Komponent diagnostyczny - odpytuje bazę danych w celu weryfikacji,
	/// czy występują problemy z połączeniem
	/// lub z tabelami
	/// </summary>
	public class DbCheckUtil : IDisposable
	{
        /// <summary>
        /// A handler can mark an exception from a test command as expected, so the table check does
        /// not fail on it.
        /// </summary>
        public delegate bool IsExceptionToIgnoreDelagate(Exception exc);
        public event IsExceptionToIgnoreDelagate OnIsExceptionToIgnore;

	    private DataAccessCommon m_dac;
        /// <summary>
        /// Owned by this object: Dispose disposes it.
        /// </summary>
        private readonly ClientParams m_cp;

	    /// <summary>
        /// Definicje pomocniczej klasy diagnostycznej połączeń z bazą danych
        /// </summary>
        /// <param name="a_cp">parametry połączenia z bazą danych</param>
        public DbCheckUtil(ClientParams a_cp)
		{
            m_cp = a_cp;
        }

        /// <summary>
		/// Check connection with database.
		/// </summary>
		/// <returns>null if everything is ok,
		/// any user-presentable message when SQLEx is thrown</returns>
		public string CheckConnection()
		{
            try
            {
                // The parameters object is passed as its own connection owner, so opening and then
                // shutting it affects no other owner's registration.
                DBObjects.ContinueOpenConnection(m_cp, m_cp);
                DBObjects.ShutConnection(m_cp, m_cp);

				return null;
			}
			catch (Exception exc)
			{
                StringBuilder sbErrors = new StringBuilder(exc.Message);
				// The whole inner-exception chain is appended, one message per line, because the
				// outer message is often a generic provider error.
				while (exc.InnerException != null)
				{
					exc = exc.InnerException;
                    sbErrors.AppendLine().Append(exc.Message);
				}

                return sbErrors.ToString();
			}
		}

		/// <summary>
		/// Check whether table has corrct structure.
		/// </summary>
		/// <param name="a_strTableName">table name of interest.</param>
		/// <returns>null if everything is ok,
		/// any user-presentable message when SQLEx is thrown</returns>
		public string CheckTable(string a_strTableName)
		{
			try
			{
				// Created lazily so that a connection-only check never builds a factory.
				if (m_dac == null) m_dac = new DataAccessCommon(m_cp);
                
                // All test statements run inside a transaction that the finally block rolls back,
                // so the INSERT below leaves no row behind.
                DBObjects.ContinueTransaction(m_dac.CP,m_dac.CP);

				List<string> lstColumns = new List<string>();
                // Changes the shared parameters, so the 10-second timeout remains for later
                // commands that use the same object.
                m_dac.CP.CommandTimeout = 10; // seconds.

			    // DB2 does not accept TOP, so row limiting uses FETCH FIRST for DB2 and TOP for
			    // other sources.
			    bool bIsDb2 = m_dac.CP.SourceType == ClientParams.DataSourceTypes.IbmDb2v8 ||
                              m_dac.CP.SourceType == ClientParams.DataSourceTypes.OleDbDb2;
				using (IDataReader idrReader =
                    m_dac.ExecuteReader("SELECT " + (bIsDb2 ? string.Empty : "TOP 1") + " * " +
                     "FROM " + a_strTableName +
                     (bIsDb2 ? " FETCH FIRST 1 ROWS ONLY" : ""),
                    CommandBehavior.SchemaOnly))
				{
					// SchemaOnly returns column metadata only; the column names come from the
					// field list, not from any row.
					idrReader.Read();
					for (int i = 0; i < idrReader.FieldCount; i++)
						lstColumns.Add(idrReader.GetName(i));
				}

				// executes update statement with nonexisting record
				TryRunCommand(
					"UPDATE " + a_strTableName +
					" SET " + lstColumns[lstColumns.Count - 1] + " = NULL" +
					" WHERE 1=0");
				// executes insert statement
				TryRunCommand(
					"INSERT INTO " + a_strTableName +
					" ( " + lstColumns[lstColumns.Count - 1] + " )" +
					" VALUES ( NULL )");

				// executes delete statement			
				TryRunCommand(
					"DELETE FROM " + a_strTableName +
					" WHERE 1=0");

				return null;
			} catch ( Exception eee )
			{
			    // Data errors such as constraint violations mean the statement compiled against
			    // the table, so they count as a successful structure check.
			    if( m_dac != null && m_dac.DbFactory.ExceptionClassifier.ClassifyException(eee) == DbExceptionClass.DATA_ERROR )
			    {
			        return null;
			    }
				return eee.Message;
			}
            finally
            {
                // Always rolls back, including on failure. If the factory was never created, m_dac
                // is null and this line throws a NullReferenceException.
                DBObjects.VoteRollbackTransaction(m_dac.CP, m_dac.CP);
                
            }
		}

        /// <summary>
        /// Check whether table has corrct structure - select the fields in table.
        /// </summary>
        /// <param name="a_strTableName">table name of interest.</param>
        /// <returns>null if everything is ok,
        /// any user-presentable message when SQLEx is thrown</returns>
        public string CheckSelectTable(string a_strTableName)
        {
            try
            {
                // The column list is collected but not used further; only the success of the
                // SELECT matters.
                if (m_dac == null) m_dac = new DataAccessCommon(m_cp);

                DBObjects.ContinueTransaction(m_dac.CP, m_dac.CP);

                List<string> lstColumns = new List<string>();
                m_dac.CP.CommandTimeout = 10; // seconds.
                
                bool IsDb2 = m_dac.CP.SourceType == ClientParams.DataSourceTypes.IbmDb2v8 ||
                             m_dac.CP.SourceType == ClientParams.DataSourceTypes.OleDbDb2;
                using (IDataReader reader = m_dac.ExecuteReader("SELECT "+(IsDb2 ?string.Empty : "TOP 1")+" * " +
                    "FROM " + a_strTableName +
                    ( IsDb2 ?" FETCH FIRST 1 ROWS ONLY":"" ),
                   CommandBehavior.SchemaOnly))
                {
                    reader.Read();
                    for (int i = 0; i < reader.FieldCount; i++)
                        lstColumns.Add(reader.GetName(i));
                }

                return null;
            }
            catch (Exception eee)
            {
                return eee.Message;
            }
            finally
            {
                DBObjects.VoteRollbackTransaction(m_dac.CP, m_dac.CP);

            }
        }

        /// <summary>
        /// Runs one test statement, swallowing data errors and any exceptions that the event marks
        /// as ignorable, and rethrowing all others.
        /// </summary>
        private void TryRunCommand(string command)
        {
            try
            {
                if (m_dac == null) m_dac = new DataAccessCommon(m_cp);

                m_dac.ExecuteCommand(command);
            } catch( Exception exc )
            {
                if( m_dac != null )
                {
                    DbExceptionClass excClass =
                        m_dac.DbFactory.ExceptionClassifier.ClassifyException(exc);

                    if( excClass == DbExceptionClass.DATA_ERROR )
                    {
                        return;
                    }

                    if( OnIsExceptionToIgnore != null && OnIsExceptionToIgnore(exc) )
                    {
                        return;
                    }
                }

                // A bare throw keeps the original stack trace for the caller's message.
                throw;
            }
        }

        public void Dispose()
        {
            if( m_cp != null )
            {
                m_cp.Dispose();
            }
        }
	}
}
