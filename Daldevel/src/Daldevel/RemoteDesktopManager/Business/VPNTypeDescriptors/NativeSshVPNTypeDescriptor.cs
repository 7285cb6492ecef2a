using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: SSH tunnel opened by the built-in SSH client.
    /// </summary>
    public class NativeSshVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.NativeSsh;

        public override bool SupportCredentials => true;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
