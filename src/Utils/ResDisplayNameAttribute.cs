/*
 * Treats the display name passed to the constructor as a resource key, and on the first read of
 * DisplayName replaces it with the matching resource string, which later reads return without
 * another lookup.
 */
using System.ComponentModel;
using System.Text;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.Utils
{
    /// <summary>
    /// Limited support for localization
    /// </summary>
    internal class ResDisplayNameAttribute : DisplayNameAttribute
    {
        private bool m_replaced = false;

        public ResDisplayNameAttribute(string a_displayName) : base(a_displayName) { }
        public override string DisplayName { get {
                if (!m_replaced)
                {
                    m_replaced = true;
                    // Overwrites the stored key, so base.DisplayName returns the looked-up text
                    // from here on.
                    DisplayNameValue = Resources.ResourceManager.GetString(base.DisplayName);
                }
                return base.DisplayName;
            } }
    }
}
