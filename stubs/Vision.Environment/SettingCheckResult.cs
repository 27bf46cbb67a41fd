// Stand-in for the Vision.Environment settings framework, which hosts Vision.DataAccess's
// DBConnString hint and is not available here: only the members Vision.DataAccess calls.
using Vision.Environment.SettingsImplementationFactory;

namespace Vision.Environment.SettingHint
{
    /// <summary>
    /// A problem found by a hint in the value of one setting.
    /// </summary>
    public class SettingCheckResult
    {
        private readonly bool m_bError;
        private readonly SettingPropertyDescriptor m_oDescriptor;
        private readonly string m_strMessage;

        ///<param name="a_bError">true for an error, false for a warning</param>
        ///<param name="a_oDescriptor">the setting the problem was found in</param>
        ///<param name="a_strMessage">what is wrong</param>
        public SettingCheckResult(bool a_bError, SettingPropertyDescriptor a_oDescriptor, string a_strMessage)
        {
            m_bError = a_bError;
            m_oDescriptor = a_oDescriptor;
            m_strMessage = a_strMessage;
        }

        /// <summary>
        /// True for an error, false for a warning.
        /// </summary>
        public bool Error
        {
            get { return m_bError; }
        }

        public SettingPropertyDescriptor Descriptor
        {
            get { return m_oDescriptor; }
        }

        public string Message
        {
            get { return m_strMessage; }
        }
    }
}
