using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: gateway entry defined elsewhere in the vault.
    /// </summary>
    public class ExistingGatewayVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.ExistingGateway;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
