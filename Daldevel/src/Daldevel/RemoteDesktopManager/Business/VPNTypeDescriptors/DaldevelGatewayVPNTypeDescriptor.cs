/*
 * Describes the gateway VPN kind, which takes no credentials of its own; on this host it can't be
 * opened, and its opener reports it as unsupported.
 */
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: the product's own gateway.
    /// </summary>
    public class DaldevelGatewayVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.DaldevelGateway;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
