using System;

namespace Vision.Utility.Cache
{
    /// <summary>
    /// Pamięć podręczna obiektów według klucza.
    /// </summary>
    public interface ICache
    {
        object Get(string a_strKey);
        void Add(string a_strKey, object a_oItem, TimeSpan a_tsExpire);
        void RemoveAll();
    }
}
