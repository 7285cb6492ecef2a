using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: tunnel through another, already defined session entry.
    /// </summary>
    public class ExistingSessionVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.ExistingSession;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
