// Stand-in for Oracle's ODP.NET managed client (Oracle.ManagedDataAccess), which is not served for
// net48 here and has no server here: only the members Vision.DataAccess calls.
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Command parameter. OracleDbType and DbType follow each other: setting OracleDbType sets the
    /// matching DbType; setting DbType sets the matching OracleDbType when this stand-in has one
    /// (String, Decimal, DateTime) and leaves it unchanged otherwise. The type is not inferred
    /// from Value. A new parameter is Varchar2 / String, Input, size 0.
    /// </summary>
    public sealed class OracleParameter : DbParameter
    {
        private string m_strParameterName = string.Empty;
        private object m_oValue;
        private OracleDbType m_eOracleDbType = OracleDbType.Varchar2;
        private DbType m_eDbType = DbType.String;
        private ParameterDirection m_eDirection = ParameterDirection.Input;
        private int m_iSize;
        private bool m_bIsNullable;
        private string m_strSourceColumn = string.Empty;
        private bool m_bSourceColumnNullMapping;

        public OracleParameter()
        {
        }

        /// <summary>
        /// This constructor leaves the parameter as Varchar2 / String whatever the value is. The
        /// real ODP.NET constructor infers OracleDbType and DbType from the value's .NET type, so a
        /// decimal value there binds as Decimal, not as a string.
        /// </summary>
        public OracleParameter(string a_strParameterName, object a_oValue)
        {
            ParameterName = a_strParameterName;
            m_oValue = a_oValue;
        }

        public OracleParameter(string a_strParameterName, OracleDbType a_eOracleDbType)
        {
            ParameterName = a_strParameterName;
            OracleDbType = a_eOracleDbType;
        }

        public OracleDbType OracleDbType
        {
            get { return m_eOracleDbType; }
            set
            {
                m_eOracleDbType = value;
                m_eDbType = ToDbType(value);
            }
        }

        public override DbType DbType
        {
            get { return m_eDbType; }
            set
            {
                m_eDbType = value;
                OracleDbType eOracleDbType;
                if (TryToOracleDbType(value, out eOracleDbType))
                    m_eOracleDbType = eOracleDbType;
            }
        }

        public override ParameterDirection Direction
        {
            get { return m_eDirection; }
            set { m_eDirection = value; }
        }

        public override bool IsNullable
        {
            get { return m_bIsNullable; }
            set { m_bIsNullable = value; }
        }

        public override string ParameterName
        {
            get { return m_strParameterName; }
            set { m_strParameterName = value ?? string.Empty; }
        }

        public override int Size
        {
            get { return m_iSize; }
            set { m_iSize = value; }
        }

        public override string SourceColumn
        {
            get { return m_strSourceColumn; }
            set { m_strSourceColumn = value ?? string.Empty; }
        }

        public override bool SourceColumnNullMapping
        {
            get { return m_bSourceColumnNullMapping; }
            set { m_bSourceColumnNullMapping = value; }
        }

        public override object Value
        {
            get { return m_oValue; }
            set { m_oValue = value; }
        }

        public override void ResetDbType()
        {
            OracleDbType = OracleDbType.Varchar2;
        }

        private static DbType ToDbType(OracleDbType a_eOracleDbType)
        {
            switch (a_eOracleDbType)
            {
                case OracleDbType.Decimal:
                    return DbType.Decimal;
                case OracleDbType.TimeStamp:
                    return DbType.DateTime;
                default:
                    return DbType.String;
            }
        }

        private static bool TryToOracleDbType(DbType a_eDbType, out OracleDbType a_eOracleDbType)
        {
            switch (a_eDbType)
            {
                case DbType.Decimal:
                    a_eOracleDbType = OracleDbType.Decimal;
                    return true;
                case DbType.DateTime:
                    a_eOracleDbType = OracleDbType.TimeStamp;
                    return true;
                case DbType.String:
                    a_eOracleDbType = OracleDbType.Varchar2;
                    return true;
                default:
                    a_eOracleDbType = OracleDbType.Varchar2;
                    return false;
            }
        }
    }
}
