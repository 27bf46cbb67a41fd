// Stand-in for the Vision.Environment settings framework, which hosts Vision.DataAccess's
// DBConnString hint and is not available here: only the members Vision.DataAccess calls.
using System;
using Vision.Environment.SettingsImplementationFactory;

namespace Vision.Environment.SettingHint
{
    /// <summary>
    /// Base of the attributes that check the value of a setting property.
    /// </summary>
    public abstract class BaseHint : Attribute
    {
        private readonly bool m_bError;

        ///<param name="a_bError">whether a failed check is an error (true) or a warning (false)</param>
        protected BaseHint(bool a_bError)
        {
            m_bError = a_bError;
        }

        /// <summary>
        /// Whether a failed check is an error (true) or a warning (false).
        /// </summary>
        public bool Error
        {
            get { return m_bError; }
        }

        /// <summary>
        /// Checks the setting described by a_pd. The base check finds nothing wrong.
        /// </summary>
        ///<param name="a_settings">the settings that hold the value</param>
        ///<param name="a_pd">the setting being checked</param>
        ///<returns>null when the value passes, otherwise what is wrong with it</returns>
        public virtual SettingCheckResult CheckBasic(IImplementationInstance a_settings, SettingPropertyDescriptor a_pd)
        {
            return null;
        }
    }
}
