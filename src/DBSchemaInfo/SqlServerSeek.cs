/*
 * Finds SQL Server instances through SqlDataSourceEnumerator and turns each returned row into a
 * SqlServerInfo. Missing column values become empty strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Wyszukuje serwery SQL w sieci
    /// </summary>
	public sealed class SqlServerSeek
	{
        /// <summary>
        /// A private constructor: the type is used only through its static Seek method.
        /// </summary>
        private SqlServerSeek()
        {
        }
		/// <summary>
		/// Wyszukuje serwery SQL udostępniane w sieci
		/// </summary>
		/// <returns>Tablica informacji o serwerach</returns>
		public static SqlServerInfo[] Seek()
		{
			List<SqlServerInfo> siList = new List<SqlServerInfo>();
            DataTable servers = SqlDataSourceEnumerator.Instance.GetDataSources();
			foreach(DataRow row in servers.Rows)
            {
                string server = (row["ServerName"] != DBNull.Value) ? (string)row["ServerName"] : string.Empty;
                string instance = (row["InstanceName"] != DBNull.Value) ? (string)row["InstanceName"] : string.Empty;
				// A named instance joins server and instance, so "DB1" with "SQLEXPRESS" gives
				// "DB1\SQLEXPRESS". A default instance keeps just "DB1".
				string name = instance != string.Empty ? server + "\\" + instance : server;
				SqlServerInfo info = new SqlServerInfo(name, instance, row["Version"] != DBNull.Value ? (string)row["Version"] : string.Empty); 
				siList.Add(info);
			}
			return siList.ToArray();
		}
	}
}
