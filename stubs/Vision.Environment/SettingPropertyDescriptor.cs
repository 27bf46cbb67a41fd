// Stand-in for the Vision.Environment settings framework, which hosts Vision.DataAccess's
// DBConnString hint and is not available here: only the members Vision.DataAccess calls.
namespace Vision.Environment.SettingsImplementationFactory
{
    /// <summary>
    /// Describes one setting: its number, by which IImplementationInstance.GetValue reads its
    /// value, and its name, by which ISettingsData.GetDescriptor finds it.
    /// </summary>
    public class SettingPropertyDescriptor
    {
        private readonly int m_iNumber;
        private readonly string m_strName;

        public SettingPropertyDescriptor(int a_iNumber, string a_strName)
        {
            m_iNumber = a_iNumber;
            m_strName = a_strName;
        }

        public int Number
        {
            get { return m_iNumber; }
        }

        public string Name
        {
            get { return m_strName; }
        }
    }
}
