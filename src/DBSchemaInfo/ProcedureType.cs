/*
 * Classifies procedures by return behaviour; numbering starts at 1, so RETRUN is 2.
 */
using Vision.DataAccess.Utils;
using Vision.Utility;

namespace Vision.DataAccess.DBSchemaInfo
{
	public enum ProcedureType
	{
		UNKNOWN = 1,
		RETRUN,
		NORETURN
	}
}
