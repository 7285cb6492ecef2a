/*
 * Fixed answers for the RDP session kind, overriding the base descriptor's values: standard port
 * 3389, the "rdp" URL scheme and Windows as the default OS.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Remote desktop (RDP) sessions.
    /// </summary>
    public class RDPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RDP;

        public override int DefaultPort => 3389;

        public override string UrlScheme => "rdp";

        public override string DefaultOS => "Windows";

        /// <summary>
        /// Console and non-console sessions are both supported, as are log-off and a secure
        /// gateway.
        /// </summary>
        public override bool SupportConsole => true;

        public override bool SupportNoConsole => true;

        public override bool SupportLogOff => true;

        public override bool SupportSecureGateway => true;
    }
}
