using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: SSH gateway the session goes through.
    /// </summary>
    public class SSHGatewayVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.SSHGateway;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
