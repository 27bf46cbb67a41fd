using System;
using Vision.Environment.SettingHint;
using Vision.Environment.SettingsImplementationFactory;

namespace Vision.DataAccess
{
    ///<summary>
    /// Klasa badajaca zrodlo danych pod katem dzialania ustawien
    ///</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
    public class DBConnString : BaseHint
    {
        /// <summary>
        /// Holds either a DataSourceTypes name or the name of the setting that stores it;
        /// GetDataSourceType resolves it without changing it.
        /// </summary>
        public string m_strSourceTypeParam;

        ///<param name="a_bError">czy niepowodzenie jest bledem</param>
        ///<param name="a_strSourceTypeParam">typ zrodla danych lub nazwa ustawienia, ktore go przechowuje</param>
        public DBConnString(bool a_bError, string a_strSourceTypeParam) : base(a_bError)
        {
            m_strSourceTypeParam = a_strSourceTypeParam;
        }

        ///<summary>
        /// sprawdza, czy mozna polaczyc sie z baza danych przy uzyciu ustawionego ciagu polaczenia
        ///</summary>
        ///<param name="a_settings">ustawienia</param>
        ///<param name="pd">opis sprawdzanego ustawienia</param>
        ///<returns>null, gdy polaczenie sie udalo, w przeciwnym razie wynik sprawdzenia</returns>
        public override SettingCheckResult CheckBasic(
            IImplementationInstance a_settings, SettingPropertyDescriptor pd)
        {
            // Base checks run first; if they report a problem, no connection is attempted.
            SettingCheckResult fr = base.CheckBasic(a_settings, pd);
            if (fr != null) return fr;

            object oData = a_settings.GetValue(pd.Number);
            string strConnection = oData as string;
            // A value that is not a string is reported as an error regardless of the Error flag.
            // A null value is reported as "null" in place of a type name.
            if (strConnection == null) return new SettingCheckResult(true, pd, Vision.DataAccess.Properties.Resources.ParametrMusiBycTypuString + (oData == null ? "null" : oData.GetType().FullName));

            string msg;
            ClientParams.DataSourceTypes sourceType = GetDataSourceType(a_settings);
            // Without a known source type, the ClientParams constructor is expected to determine
            // the type from the connection string alone.
            if (sourceType != ClientParams.DataSourceTypes.None)
            {
                // DbCheckUtil disposes the ClientParams it is given, so the connection test
                // releases its resources.
                using (DbCheckUtil dbCheck = new DbCheckUtil(
                    new ClientParams(sourceType, strConnection)))
                {
                    msg = dbCheck.CheckConnection();
                }
            }
            else
            {
                using (DbCheckUtil dbCheck = new DbCheckUtil(
                    new ClientParams(strConnection)))
                {
                    msg = dbCheck.CheckConnection();
                }
            }

            // The failure uses the attribute's Error flag, so a configured warning does not block
            // saving.
            if (msg != null)
                return new SettingCheckResult(Error, pd,
                                              Vision.DataAccess.Properties.Resources.NieMoznaSiePolaczycZBaza + sourceType +
                                              ") : " + msg);

            return null;
        }

        private ClientParams.DataSourceTypes GetDataSourceType(IImplementationInstance a_settings)
        {
            // A value that is not an enum name is treated as a setting name; its value may be the
            // enum itself, or a string that names one.
            if (! Enum.IsDefined(typeof(ClientParams.DataSourceTypes), m_strSourceTypeParam))
            {
                SettingPropertyDescriptor pdSourceType = a_settings.Data.GetDescriptor(m_strSourceTypeParam);
                object value = a_settings.GetValue(pdSourceType.Number);
                if (value is ClientParams.DataSourceTypes)
                    return (ClientParams.DataSourceTypes) value;
                else if (value is string && Enum.IsDefined(typeof(ClientParams.DataSourceTypes), value))
                    return (ClientParams.DataSourceTypes) Enum.Parse(
                        typeof(ClientParams.DataSourceTypes), (string) value);
                else return ClientParams.DataSourceTypes.None;

            }
            // Enum.Parse is case-sensitive here and matches the case-sensitive IsDefined check
            // above.
            return (ClientParams.DataSourceTypes) Enum.Parse(
                typeof(ClientParams.DataSourceTypes), m_strSourceTypeParam);
        }
    }
}
