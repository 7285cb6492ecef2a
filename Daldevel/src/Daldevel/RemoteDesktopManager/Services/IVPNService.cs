/*
 * Specialises the generic connection-type service for VPNApplication and VPNTypeDescriptor. It
 * adds opening and closing a VPN for a connection, listing opened connections and VPN group names,
 * and resolving inherited VPN mode, descriptor, connection and credential connection. It also adds
 * checks for linkable or excluded types and building an online-check parameter.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="VPNService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IVPNService : IBaseConnectionTypeService<VPNApplication, Business.VPNTypeDescriptors.VPNTypeDescriptor>
    {
        Daldevel.RemoteDesktopManager.Business.VpnResult AddVPNGroupInfoAfterPing(Business.Connection connection);
        void ApplyInheritedVPN(Business.Connection connection);
        /// <summary>
        /// forceClose defaults to false, so a plain call passes only the connection. It returns a
        /// bool, whereas OpenVPN returns a VpnResult.
        /// </summary>
        bool CloseVPN(Business.Connection connection, bool forceClose = false);
        String[] GetAllVPNGroupName(Business.Connection[] connections);
        /// <summary>
        /// Takes two inheritance flags plus the original descriptor and returns a descriptor of
        /// that same type.
        /// </summary>
        Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor GetInheritedVPNDescriptor(Business.Connection connection, bool isApplicationInherited, bool isConnectModeInherited, Business.VPNTypeDescriptors.VPNTypeDescriptor originalTypeDescriptor);
        /// <summary>
        /// inheritedGroups and engine default to null both here and in
        /// GetInheritedVPNCredentialConnection, so a connection alone is enough to call either one.
        /// </summary>
        Daldevel.RemoteDesktopManager.Business.Connection GetInheritedVPNConnection(Business.Connection connection, Business.Connection[] inheritedGroups = null, ConnectionEngine engine = null);
        Daldevel.RemoteDesktopManager.Business.Connection GetInheritedVPNCredentialConnection(Business.Connection connection, Business.Connection[] inheritedGroups = null, ConnectionEngine engine = null);
        VPNMode GetInheritedVPNMode(Business.Connection connection);
        Business.OpenedConnection[] GetOpenedConnections();
        bool IsExcludedType(Business.VPNTypeDescriptors.VPNTypeDescriptor vpnTypeDescriptor);
        /// <summary>
        /// application is a nullable VPNApplication that defaults to null, so the check can run on
        /// the connection alone.
        /// </summary>
        bool IsLinkableVPN(Business.Connection connection, VPNApplication? application = null);
        bool IsOpened(Business.Connection connection);
        /// <summary>
        /// The open parameter defaults to null, and the result is a VpnResult, the same type
        /// AddVPNGroupInfoAfterPing returns.
        /// </summary>
        Business.VpnResult OpenVPN(Business.Connection connection, Business.OpenConnectionParameter parameter = null);
        void ShowWaitVPN(int waitTime);
        /// <summary>
        /// Converts a connection into an IsOnlineParameter for VPN use.
        /// </summary>
        Business.IsOnlineParameter ToVPNIsOnlineParameter(Business.Connection connection);
    }
}
