using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// A VPN add-on shipped with the application but offered only on demand; it drives a VPN
    /// client installed outside it.
    /// </summary>
    public abstract class BaseVPNAddOnOptional : IVPNAddOn
    {
        public abstract string AddOnDescription { get; }

        public abstract Guid AddOnID { get; }

        public abstract string Name { get; }

        public virtual string SvgName => SvgNames.AddOn;

        public abstract VPNOpenResult Open(string properties, string oneTimePassword, Connection connection);

        public abstract bool Close(string vpnName, string properties, Connection connection);
    }
}
