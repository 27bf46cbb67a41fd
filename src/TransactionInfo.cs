/*
 * Pairs a database transaction with the object that started it. Disposing the pair disposes the
 * held transaction, if one is set.
 */
using System;
using System.Data;

namespace Vision.DataAccess
{
	public class TransactionInfo : IDisposable
	{
		internal IDbTransaction	m_dbTransaction;
		internal Object			m_oStartedBy;

		public TransactionInfo( IDbTransaction a_dbTransaction, Object a_oStartedBy )
		{
			m_dbTransaction = a_dbTransaction;
			m_oStartedBy    = a_oStartedBy;
		}

		public IDbTransaction Transaction
		{
			get
			{
				return m_dbTransaction;
			}
			set
			{
				m_dbTransaction = value;
			}
		}

		public void Dispose()
		{
			Dispose( true );
		}

		/// <summary>
		/// Only the disposing path releases the transaction; with false nothing is freed.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( m_dbTransaction != null )
				{
					m_dbTransaction.Dispose();
				}
			}
		}
	}
}
