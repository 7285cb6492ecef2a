using System;
using Daldevel.RemoteDesktopManager.Business;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// A VPN kind brought by an add-on (VPNApplication.AddOn, sub type = the add-on's ID); its
    /// settings are kept in one properties string of the add-on's own format.
    /// </summary>
    public interface IVPNAddOn
    {
        Guid AddOnID { get; }

        string Name { get; }

        string SvgName { get; }

        /// <summary>
        /// Opens the VPN; null when it could not be opened.
        /// </summary>
        VPNOpenResult Open(string properties, string oneTimePassword, Connection connection);

        bool Close(string vpnName, string properties, Connection connection);
    }
}
