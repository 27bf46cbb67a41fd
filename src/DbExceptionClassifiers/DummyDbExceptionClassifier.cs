using System;

namespace Vision.DataAccess.DbExceptionClassifiers
{
	/// <summary>
	/// Best effort classifier. Classifies all exceptions as general database errors.
	/// </summary>
	internal class DummyDbExceptionClassifier: IDbExceptionClassifier
	{
		/// <summary>
		/// Private so Instance is the only instance.
		/// </summary>
		private DummyDbExceptionClassifier()
		{
		}

		/// <summary>
		/// Every exception, whatever its type, is reported as OTHER_ERROR.
		/// </summary>
		public DbExceptionClass ClassifyException(Exception a_exc)
		{
			return DbExceptionClass.OTHER_ERROR;
		}


		/// <summary>
		/// Returns the input unchanged and never searches inner exceptions.
		/// </summary>
		public Exception FindDbException(Exception a_exc)
		{
			return a_exc;
		}


		public static readonly DummyDbExceptionClassifier Instance = new DummyDbExceptionClassifier();
	}


}
