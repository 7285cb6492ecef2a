using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: VPN configured in the Apple network settings.
    /// </summary>
    public class AppleVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.Apple;

        public override bool SupportCredentials => true;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
