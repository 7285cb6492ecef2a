using Daldevel.RemoteDesktopManager.Business.VPNOpeners;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind brought by a VPN add-on; the add-on's id is the sub type. Add-on VPNs drive outside
    /// VPN clients, which the mobile host cannot start.
    /// </summary>
    public class AddOnVPNTypeDescriptor : VPNTypeDescriptor
    {
        private readonly IVPNAddOn addOn;

        public AddOnVPNTypeDescriptor(IVPNAddOn addOn)
        {
            this.addOn = addOn;
        }

        public override VPNApplication Application => VPNApplication.AddOn;

        public override string ApplicationSubType => addOn.AddOnID.ToString();

        protected override string GetName() => addOn.Name;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
