using System;

namespace Vision.DataAccess
{
    /// <summary>
    /// Dialekty SQL obsługiwane przez dany typ źródła danych (pierwszy jest domyślny).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DialectAttribute : Attribute
    {
        private readonly ClientParams.DialectTypes[] m_arrDialects;

        public DialectAttribute(params ClientParams.DialectTypes[] a_arrDialects)
        {
            m_arrDialects = a_arrDialects;
        }

        public ClientParams.DialectTypes[] AllowDataSources
        {
            get { return m_arrDialects; }
        }
    }

    /// <summary>
    /// Rodzina, do której należy dialekt SQL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DialectFamilyAttribute : Attribute
    {
        private readonly ClientParams.DialectFamily m_family;

        public DialectFamilyAttribute(ClientParams.DialectFamily a_family)
        {
            m_family = a_family;
        }

        public ClientParams.DialectFamily Family
        {
            get { return m_family; }
        }
    }
}
