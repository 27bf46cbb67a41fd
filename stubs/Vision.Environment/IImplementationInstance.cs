// Stand-in for the Vision.Environment settings framework, which hosts Vision.DataAccess's
// DBConnString hint and is not available here: only the members Vision.DataAccess calls.
namespace Vision.Environment.SettingsImplementationFactory
{
    /// <summary>
    /// A set of setting values, implemented by whoever owns the settings.
    /// </summary>
    public interface IImplementationInstance
    {
        /// <summary>
        /// The descriptions of the settings.
        /// </summary>
        ISettingsData Data { get; }

        /// <summary>
        /// The value of the setting whose SettingPropertyDescriptor.Number is a_iNumber.
        /// </summary>
        object GetValue(int a_iNumber);
    }

    /// <summary>
    /// The descriptions of a set of settings.
    /// </summary>
    public interface ISettingsData
    {
        /// <summary>
        /// The description of the setting named a_strName.
        /// </summary>
        SettingPropertyDescriptor GetDescriptor(string a_strName);
    }
}
