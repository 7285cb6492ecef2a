using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: jump host the session is relayed through.
    /// </summary>
    public class JumpHostVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.JumpHost;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
