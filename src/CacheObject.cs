using System;
using System.Collections;
using System.Collections.Specialized;

namespace Vision.DataAccess
{
	/// <summary>
	/// Holds one CacheObjectStruct per cached table, keyed by table name or, in the older methods,
	/// by class ID, and expires the whole cache or refreshes a single entry on lookup.
	/// </summary>
	public class CacheObject
	{
		private HybridDictionary m_hashTypeCollection = new HybridDictionary();

		private bool m_bUseCache = true;

		/// <summary>
		/// Start of the absolute expiry window: the cache cannot expire before midnight at the end
		/// of the day it was created.
		/// </summary>
		protected DateTime m_dtExpirationAbsolute = DateTime.Today.AddDays(1);

		/// <summary>
		/// Stays at DateTime.MinValue until a LoadAll handler has run, so only the absolute date
		/// holds expiry back before the first full load.
		/// </summary>
		protected DateTime m_dtLastLoadAll;

		/// <summary>
		/// Minimum age of the last full load before the cache counts as expired; the default is one
		/// hour.
		/// </summary>
		protected TimeSpan m_tsExpirationAbsolute = new TimeSpan(1, 0, 0);

        /// <summary>
        /// Zachowanie kompatybilności
        /// </summary>
        public CacheObject()
        {
        }

    	public DateTime ExpirationAbsolute
    	{
    		get { return m_dtExpirationAbsolute; }
    		set { m_dtExpirationAbsolute = value; }
    	}

    	public TimeSpan ExpirationAbsoluteTimeSpan
    	{
    		get { return m_tsExpirationAbsolute; }
    		set { m_tsExpirationAbsolute = value; }
    	}

    	/// <summary>
		/// indeksowanie na structach po ClassID
		/// </summary>
		public IDictionary CacheElements
		{
			get { return m_hashTypeCollection; }
		}

        /// <summary>
        /// Czy używać cache. Przechowuje cache zdefiniowany w modelu
        /// </summary>
        public bool UseCache
        {
            get { return m_bUseCache; }
            set { m_bUseCache = value; }
        }

        /// <summary>
        /// Sprawdzanie czy element jest w cache. stosowane w technologii DTO
        /// </summary>
        /// <param name="a_oParams">Client params</param>
        /// <param name="a_nClassID">Klucz cache'u</param>
        /// <param name="a_entity">Odczytany element z cache - referencja</param>
        /// <param name="a_oID">Identyfikator obiektu</param>
        /// <returns>Informacja czy element został odczytany z cache</returns>
        [Obsolete("Do sprawdzania elementów w cache używaj metod pobierających SchemaModel")]
        public bool CheckInCache(ClientParams a_oParams, int a_nClassID, ref Entity a_entity, object a_oID)
		{
			// A null ID counts as a hit with a null entity, so callers do not query the database
			// for a missing key.
			if (a_oID == null)
			{
				a_entity = null;
				return true;
			}

			bool bReturn = false;

			// Keyed by class ID here; the table-based overloads key by table name, so each kind of
			// key only finds entries stored under the same kind.
			CacheObjectStruct stCachaObject = (CacheObjectStruct) m_hashTypeCollection[a_nClassID];

			if (stCachaObject != null)
			{
				// Expiry is checked before the read, so a handler that reloads the cache can
				// replace the entity table that is read next.
				CheckExpiration(a_oParams, stCachaObject);

				Hashtable htObject = stCachaObject.CacheEntity as Hashtable;
                if (htObject != null)
                {
                    // A missing ID gives null and the method returns false; a stored null value
                    // looks the same as a missing one.
                    a_entity = (Entity)htObject[a_oID];
                    if (a_entity != null)
                        bReturn = true;
                }
			}
			return bReturn;
		}

        /// <summary>
        /// Pobiera element z cache'u dla tabeli modelu
        /// </summary>
        public bool GetFromCache(ClientParams a_oParams, SchemaModel a_model, ref Entity a_entity, object a_oID)
        {
            if (a_model == null)
                return false;
            return GetFromCache(a_oParams, a_model.DBTable, ref a_entity, a_oID);
        }

        /// <summary>
        /// Pobiera element z cache'u dla tabeli
        /// </summary>
        public bool GetFromCache(ClientParams a_oParams, VDBTable a_table, ref Entity a_entity, object a_oID)
        {
            if (a_table == null)
                return false;

            // Same rule as CheckInCache: a null ID is reported as found with a null entity.
            if (a_oID == null)
            {
                a_entity = null;
                return true;
            }

            bool bReturn = false;

            CacheObjectStruct stCachaObject = (CacheObjectStruct)m_hashTypeCollection[a_table.TableName];

            if (stCachaObject != null)
            {
                CheckExpiration(a_oParams, stCachaObject);

                Hashtable htObject = stCachaObject.CacheEntity;
                if (htObject != null)
                {
                    a_entity = (Entity)htObject[a_oID];
                    if (a_entity != null)
                        bReturn = true;
                }
            }
            return bReturn;
        }

        [Obsolete("Użyj funkcji IsCached z innymi parametrami - wersja 3 - cache", false)]
        public bool IsCached(int a_nClassID)
		{
			return m_hashTypeCollection.Contains(a_nClassID);
		}

        /// <summary>
        /// Informacja czy element schema jest w cache'u
        /// </summary>
        /// <param name="a_model">DBStructure element schema</param>
        public bool IsCached(SchemaModel a_model)
        {
            // Unlike GetFromCache, a null model or table throws here instead of returning false.
            if (a_model == null)
                throw new ArgumentNullException();
            return IsCached(a_model.DBTable);
        }
        
        /// <summary>
        /// Informacja czy element schema jest w cache'u
        /// </summary>
        /// <param name="a_tableSchema">DBStructure element schema</param>
        public bool IsCached(VDBTable a_tableSchema)
        {
            if (a_tableSchema == null)
                throw new ArgumentNullException();
            if (m_hashTypeCollection == null)
                throw new ArgumentNullException();
            return m_hashTypeCollection.Contains(a_tableSchema.TableName);
        }

        /// <summary>
        /// Sprawdza czy czas cak (w ogóle) dla danego client param nie minął (i w związku z tym czy cał nie wygasł)
		/// jeżeli minął - pobiera informacje z bazy danych, natomiast
		/// jeżeli nie minął - sprawdza dla schema czy czas refresha nie minął,
		/// ewentualnie refreshuje schema
        /// </summary>
        private void CheckExpiration(ClientParams a_oParams, CacheObjectStruct a_oStCache)
        {
            // Locks on the entry itself, so concurrent readers of the same table do not run a
            // refresh twice, while other tables stay unlocked.
            lock (a_oStCache)
            {
                // Full expiry wins over the refresh of a single entry; when the cache has expired
                // the entry is not refreshed separately.
                if (CheckForExpiration())
                {
                    OnLoadAll(a_oParams);
                }
                else if (a_oStCache != null && a_oStCache.CheckForRefresh())
                {
                    a_oStCache.InvokeRefresh(a_oParams);
                }
            }
        }

        /// <summary>
        /// Metoda sprawdza, czy nie minął czas cache'a
        /// </summary>
        public bool CheckForExpiration()
        {
            // Both conditions must hold. Example: with ExpirationAbsolute at tomorrow 00:00 and a
            // span of 1h, a lookup at 00:30 after a full load at 23:50 does not expire (23:50 + 1h
            // is later than 00:30); from 00:50 on it does.
            return DateTime.Now > m_dtExpirationAbsolute && m_dtLastLoadAll + m_tsExpirationAbsolute < DateTime.Now;
        }

        public event ClientParamsEventHander LoadAll;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="a_oParams">Kliente params</param>
        protected void OnLoadAll(ClientParams a_oParams)
		{
			// With no subscriber the load time is never updated, so once the absolute date has
			// passed every lookup reports the cache as expired.
			if (LoadAll != null)
			{
				LoadAll(this, new ClientParamsEventArgs(a_oParams));
				m_dtLastLoadAll = DateTime.Now;
			}
		}
	}
}
