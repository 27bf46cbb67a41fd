using System.Xml.Serialization;
using System;

using Vision.DataAccess.Utils;
using Vision.Utility;
using Vision.Utility.Cache;

namespace Vision.DataAccess.DBSchemaInfo.Cache
{
	/// <summary>
	/// Расширенный кеш.
	/// </summary>
	public interface IExtCache : ICache
	{
		/// <summary>
		/// Получить из кэша все единицы кэширования.
		/// </summary>
		Object GetAll();
	}
}
