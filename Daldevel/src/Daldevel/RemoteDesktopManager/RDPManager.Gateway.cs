using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    public static partial class RDPManager
    {
        /// <summary>
        /// The RDP client plug-in libraries to load, as the .rdp "plugin dlls" value. The embedded
        /// client of this platform loads no outside plug-in, so the list is empty.
        /// </summary>
        public static string GetRdpPluginDlls()
        {
            return string.Empty;
        }

        /// <summary>
        /// Points the entry's RDP settings at the gateway entry of the current vault that has the
        /// given ID: its host, and its credentials through the entry link. An unknown ID leaves
        /// the entry as it was.
        /// </summary>
        public static void InjectGateway(Connection connection, string gatewayId)
        {
            var gateway = EngineCurrencyManager.DataSourceEngine?.FindConnection(gatewayId);
            if (gateway == null)
            {
                return;
            }

            connection.RDP.GatewayHostname = gateway.Host;
            connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Always;
            connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.Explicit;
            connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.UserAndPassword;
            connection.RDP.GatewayCredentialConnectionID = gateway.IDString;
        }

        /// <summary>
        /// The protocol library's client of the entry's RDP client choice, matched by name; a
        /// choice the library doesn't know is left to its default.
        /// </summary>
        public static ClientSpec ToClientProtocolSpec(RDPClientSpec clientSpec)
        {
            return Enum.TryParse(clientSpec.ToString(), out ClientSpec spec) ? spec : default;
        }
    }
}
