using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: VPN of another entry the session links to.
    /// </summary>
    public class VPNLinkTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.VPNLink;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
