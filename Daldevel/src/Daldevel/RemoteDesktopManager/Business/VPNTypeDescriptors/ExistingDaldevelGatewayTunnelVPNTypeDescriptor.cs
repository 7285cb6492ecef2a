using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: tunnel through a gateway entry of the product's own gateway (development computers only).
    /// </summary>
    public class ExistingDaldevelGatewayTunnelVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.ExistingDaldevelGatewayTunnel;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
