using System;

namespace Vision.DataAccess
{
    /// <summary>
    /// Represents ClientParamsEventArgs class.
    /// </summary>

    public class ClientParamsEventArgs : EventArgs
    {
        ClientParams m_oParams;

        /// <summary>
        /// Constructs ClientParamsEventArgs.
        /// </summary>
        public ClientParamsEventArgs(ClientParams a_params)
        {
            // The params are stored as given, and a null value is accepted.
            m_oParams = a_params;
        }

        /// <summary>
        /// Gets params from event.
        /// </summary>
        public ClientParams Params
        {
            get
            {
                return m_oParams;
            }
        }
    }
}
