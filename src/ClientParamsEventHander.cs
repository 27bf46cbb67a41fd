/*
 * Declares the handler signature for events carrying ClientParamsEventArgs.
 */
using Vision.DataAccess;

namespace Vision.DataAccess
{
    public delegate void ClientParamsEventHander(object a_oSender, ClientParamsEventArgs e);
}
