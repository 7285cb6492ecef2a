using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: VPN settings taken from the parent folder; they replace this kind before opening, so it has no opener.
    /// </summary>
    public class InheritedVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.Inherited;

        protected override VPNOpener NewOpener() => null;
    }
}
