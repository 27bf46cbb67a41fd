/*
 * Exception type with the three usual constructors, each passing its message and inner exception
 * unchanged to Exception.
 */
using System;

namespace Vision.DataAccess
{
	/// <summary>
	/// Summary description for SqlFormatterException.
	/// </summary>
	public class SqlFormatterException : Exception
	{
		public SqlFormatterException()
		{
		}

		public SqlFormatterException(string a_strMessage) : base(a_strMessage)
		{
		}

		public SqlFormatterException(string a_strMessage, Exception a_eException) : base(a_strMessage, a_eException)
		{
		}
	}
}
