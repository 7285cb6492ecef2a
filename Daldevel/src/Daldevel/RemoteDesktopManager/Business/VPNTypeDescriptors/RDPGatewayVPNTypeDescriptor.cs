/*
 * Describes the Remote Desktop gateway VPN kind: it takes its own user name and password, yet on
 * this host opening it only yields an unsupported error.
 */
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: Remote Desktop gateway.
    /// </summary>
    public class RDPGatewayVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.RDPGateway;

        public override bool SupportCredentials => true;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
