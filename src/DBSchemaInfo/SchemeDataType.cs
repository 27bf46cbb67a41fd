using System.Data.OleDb;

namespace Vision.DataAccess.DBSchemaInfo
{
    /// <summary>
    /// Kody OLE DB typów kolumn (SchemeColumn.DataType), których nie da się porównać wprost.
    /// </summary>
    public enum SchemeDataType
    {
        BLOB = OleDbType.LongVarBinary,
        TEXT = OleDbType.LongVarChar,
        NTEXT = OleDbType.LongVarWChar
    }
}
