using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: SSH tunnel entry defined elsewhere in the vault.
    /// </summary>
    public class ExistingSSHVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.ExistingSSH;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
