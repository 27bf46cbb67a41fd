/*
 * Holds one cached set of entities keyed by id, with the time it was loaded. CheckForRefresh
 * compares that age with a refresh span, and InvokeRefresh raises Refresh.
 */
using System;
using System.Collections;

namespace Vision.DataAccess
{
	public class CacheObjectStruct
	{
		protected DateTime m_dtLoadDate = DateTime.MinValue;

		/// <summary>
		/// With MaxValue as the span, CheckForRefresh stays false, so the parameterless constructor
		/// gives a set that never refreshes.
		/// </summary>
		protected TimeSpan m_tsRefreshTimeSpan = TimeSpan.MaxValue;

		protected Hashtable m_hstCacheEntity = new Hashtable();

		public CacheObjectStruct()
		{
		}

		public CacheObjectStruct(TimeSpan a_tsRefreshTimeSpan)
		{
			m_tsRefreshTimeSpan = a_tsRefreshTimeSpan;
		}

		public TimeSpan RefreshTimeSpan
		{
			get { return m_tsRefreshTimeSpan; }
			set { m_tsRefreshTimeSpan = value; }
		}

		public Hashtable CacheEntity
		{
			get { return m_hstCacheEntity; }
			set { m_hstCacheEntity = value; }
		}

		public DateTime LoadDate
		{
			get { return m_dtLoadDate; }
			set { m_dtLoadDate = value; }
		}

		public event ClientParamsEventHander Refresh;

		/// <summary>
		/// The load time is stamped even when no handler is attached.
		/// </summary>
		protected void OnRefresh(ClientParams a_oParams)
		{
			if (Refresh != null)
				Refresh(this, new ClientParamsEventArgs(a_oParams));
			m_dtLoadDate = DateTime.Now;
		}

		public void InvokeRefresh(ClientParams a_oParams)
		{
			OnRefresh(a_oParams);
		}

		public bool CheckForRefresh()
		{
			return DateTime.Now - m_dtLoadDate > m_tsRefreshTimeSpan;
		}
	}
}
