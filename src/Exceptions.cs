using System;

namespace Vision.DataAccess
{
    /// <summary>
    /// Sprawdzanie argumentów metod.
    /// </summary>
    public static class Exceptions
    {
        /// <summary>
        /// Zgłasza ArgumentNullException, gdy obiekt jest null.
        /// </summary>
        public static void ThrowIfNull(object a_oValue)
        {
            if (a_oValue == null)
                throw new ArgumentNullException();
        }

        /// <summary>
        /// Zgłasza ArgumentNullException z nazwą argumentu, gdy obiekt jest null.
        /// </summary>
        public static void ThrowIfNull(object a_oValue, string a_strName)
        {
            if (a_oValue == null)
                throw new ArgumentNullException(a_strName);
        }

        /// <summary>
        /// Zgłasza ArgumentNullException, gdy napis jest null, a ArgumentException, gdy jest pusty.
        /// </summary>
        public static void ThrowIfNullOrEmpty(string a_strValue, string a_strName)
        {
            ThrowIfNull(a_strValue, a_strName);
            if (a_strValue.Length == 0)
                throw new ArgumentException(a_strName, a_strName);
        }
    }
}
