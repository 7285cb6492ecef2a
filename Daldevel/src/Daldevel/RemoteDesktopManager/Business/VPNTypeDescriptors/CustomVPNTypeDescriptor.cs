using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: VPN opened and closed by user-given commands.
    /// </summary>
    public class CustomVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.Custom;

        public override bool SupportCredentials => true;

        protected override VPNOpener NewOpener() => new IntentVPNOpener(this);
    }
}
