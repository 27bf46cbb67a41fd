using System.Data.OleDb;

namespace Vision.Core
{
    /// <summary>
    /// Kody typów kolumn OLE DB (DATA_TYPE schematu) rozpoznawane przy porównywaniu wierszy.
    /// </summary>
    public static class ColumnTypes
    {
        public const int NChar = (int)OleDbType.WChar;
        public const int NText = (int)OleDbType.LongVarWChar;
        public const int NumericText = (int)OleDbType.VarNumeric;
    }
}
