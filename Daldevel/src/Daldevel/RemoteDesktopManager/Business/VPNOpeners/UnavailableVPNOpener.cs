using System;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.VPNOpeners
{
    /// <summary>
    /// Opener of the VPN kinds the mobile app cannot open: those that need an outside VPN client
    /// or a tunnel engine (SSH, gateway, existing session). The mobile host has neither, so the
    /// VPN is reported as not opened, with the reason in the result, and nothing is ever open to
    /// close.
    /// </summary>
    public class UnavailableVPNOpener : VPNOpener
    {
        public UnavailableVPNOpener(VPNTypeDescriptor descriptor)
            : base(descriptor)
        {
        }

        public override VpnResult Open(Connection connection, OpenConnectionParameter parameter)
        {
            var result = CreateResult(connection);
            result.Opened = false;
            result.ErrorMessage = string.Format(MsgResources.XAreNotSupportedOnAndroidAtThisTimeY, Descriptor.Name, string.Empty).Trim();
            return result;
        }

        public override bool Close(string vpnName, Connection connection) => false;

        public override bool IsOpened(Connection connection) => false;

        public override OpenedConnection[] GetOpenedConnections() => Array.Empty<OpenedConnection>();
    }
}
