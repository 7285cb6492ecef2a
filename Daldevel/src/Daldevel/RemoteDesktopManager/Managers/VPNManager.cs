/*
 * Keeps a static registry of VPN type descriptors and the openers they create, and uses it to open
 * and close a connection's VPN, resolve VPN settings inherited from parent groups, and track
 * shared and timed VPNs. The static constructor registers the built-in descriptors and then
 * touches the add-on list, and RegisterAddOn can append more later. Find and FindOpener match on
 * application plus sub-type, treating null and empty as equal. OpenVPN checks execute rights,
 * prepares credentials and an optional dynamic port, and asks the opener to open. It then records
 * a per-group reference count, waits for the tunnel and may start an auto-close timer. CloseVPN
 * undoes that work: a grouped VPN is only closed when its last user releases it or when forced,
 * and its timers are cleared.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// All state is static and shared across callers, and the lists are plain List instances with
    /// no locking.
    /// </summary>
    public static class VPNManager
    {
        /// <summary>
        /// Kept in registration order; Find returns the first match, so an earlier descriptor wins
        /// over a later one with the same application and sub-type.
        /// </summary>
        private static readonly List<VPNTypeDescriptor> descriptors = new List<VPNTypeDescriptor>();

        /// <summary>
        /// Holds one opener for each registered descriptor whose CreateOpener returned non-null,
        /// searched by FindOpener.
        /// </summary>
        private static readonly List<VPNOpener> openers = new List<VPNOpener>();

        /// <summary>
        /// One entry per VPN opened with a CloseConnectionAfterTime above zero; entries leave the
        /// list when the VPN closes or the user cancels the auto-close prompt.
        /// </summary>
        private static readonly List<VPNAutoCloseTimerInfo> vpnAutoCloseTimerInfoList = new List<VPNAutoCloseTimerInfo>();

        /// <summary>
        /// At most one entry per group name, because AddVpnGroupInfo increments an existing entry
        /// instead of adding a second one.
        /// </summary>
        private static readonly List<VPNGroupInfo> vpnGroupInfos = new List<VPNGroupInfo>();

        /// <summary>
        /// Nesting depth of BeginUpdate/EndUpdate pairs; EndUpdate keeps it from going below zero.
        /// </summary>
        private static int beginUpdate;

        /// <summary>
        /// Returns a new array on every access, so callers can't alter the registry, and each read
        /// allocates.
        /// </summary>
        public static VPNTypeDescriptor[] Descriptors
        {
            get
            {
                return descriptors.ToArray();
            }
        }

        /// <summary>
        /// Registration order sets the lookup order used by Find and FindOpener.
        /// </summary>
        static VPNManager()
        {
            RegisterDescriptor(new ExistingSessionVPNTypeDescriptor());
            RegisterDescriptor(new ExistingGatewayVPNTypeDescriptor());
            RegisterDescriptor(new JumpHostVPNTypeDescriptor());
            RegisterDescriptor(new ExistingSSHVPNTypeDescriptor());
            RegisterDescriptor(new MicrosoftVPNTypeDescriptor());
            RegisterDescriptor(new CustomVPNTypeDescriptor());
            RegisterDescriptor(new CiscoVPNTypeDescriptor());
            RegisterDescriptor(new SonicWallVPNTypeDescriptor());
            RegisterDescriptor(new AppleVPNTypeDescriptor());
            RegisterDescriptor(new NativeSshVPNTypeDescriptor());
            RegisterDescriptor(new DaldevelGatewayVPNTypeDescriptor());
            RegisterDescriptor(new RDPGatewayVPNTypeDescriptor());
            RegisterDescriptor(new VPNLinkTypeDescriptor());
            RegisterDescriptor(new InheritedVPNTypeDescriptor());
            RegisterDescriptor(new SSHGatewayVPNTypeDescriptor());

            // The extra tunnel descriptor is only registered on development machines, so Find
            // returns null for it elsewhere.
            if (SystemManager.IsDevelopmentComputer)
            {
                RegisterDescriptor(new ExistingDaldevelGatewayTunnelVPNTypeDescriptor());
            }

            // Loading the add-ons registers the VPN add-ons here.
            _ = AddOnManager.AddOns;
        }

        /// <summary>
        /// Pairs a data source ID with an opened VPN connection; the property hands out the list
        /// itself, so callers share it and may replace it.
        /// </summary>
        private static List<KeyValuePair<Guid, Connection>> openedVpnConnectionsWithLinkedDataSourceIDs = new List<KeyValuePair<Guid, Connection>>();

        public static List<KeyValuePair<Guid, Connection>> OpenedVpnConnectionsWithLinkedDataSourceIDs 
        { 
            get { return openedVpnConnectionsWithLinkedDataSourceIDs; }
            set { openedVpnConnectionsWithLinkedDataSourceIDs = value; }
        }

        /// <summary>
        /// The property hands out this list itself, so any caller can add to it or swap it out.
        /// </summary>
        private static List<Guid> vpnOpenedOnFirstConnectDataSourceIDs = new List<Guid>();

        public static List<Guid> VpnOpenedOnFirstConnectDataSourceIDs
        {
            get { return vpnOpenedOnFirstConnectDataSourceIDs; }
            set { vpnOpenedOnFirstConnectDataSourceIDs = value; }
        }

        /// <summary>
        /// Reuses an already-open grouped VPN: when the group is known, its count goes up by one
        /// and the group's first VpnResult is returned. Returns null when the connection is null,
        /// has no group name, or its group is not currently open. connection.VPN must not be null.
        /// </summary>
        public static VpnResult AddVPNGroupInfoAfterPing(Connection connection)
        {
            if (connection == null || string.IsNullOrEmpty(connection.VPN.VPNGroupName))
                return null;

            VPNGroupInfo groupInfo = GetVpnGroupInfo(connection.VPN.VPNGroupName);
            if (groupInfo == null)
                return null;

            // Each increment here must later be matched by a CloseVPN call; otherwise the shared
            // VPN is never really closed.
            groupInfo.Count++;
            return groupInfo.VpnResult;
        }

        /// <summary>
        /// Mode takes precedence: if both mode and application are inherited, only
        /// ApplyInheritedVPNMode runs. That method clones the group's whole VPN settings, so the
        /// application is replaced as well.
        /// </summary>
        public static void ApplyInheritedVPN(Connection connection)
        {
            if (connection.VPN.Mode == VPNMode.Inherited)
            {
                ApplyInheritedVPNMode(connection);
                return;
            }
            else if (connection.VPN.Application == VPNApplication.Inherited)
            {
                ApplyInheritedVPNApplication(connection);
                return;
            }
        }

        /// <summary>
        /// Replaces the connection's VPN settings with a clone of the first non-inherited group
        /// found. It keeps the connection's own mode, close mode and group name, and then resolves
        /// credentials.
        /// </summary>
        public static void ApplyInheritedVPNApplication(Connection connection)
        {
            if (connection.VPN.Application != VPNApplication.Inherited)
                return;

            // The array is scanned from its last element backwards; the first group whose mode and
            // application are both set directly is used.
            Connection[] inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(connection);
            // Keeps a reference to the connection's own settings, which remain readable after
            // connection.VPN is replaced below.
            VPNConnection originalVPN = connection.VPN;

            for (int i = inheritedGroups.Length - 1; i >= 0; i--)
            {
                Connection current = inheritedGroups[i];
                if (current.VPN.Mode != VPNMode.Inherited && current.VPN.Application != VPNApplication.Inherited)
                {
                    // Cloning keeps later edits on the connection from changing the group's own
                    // settings.
                    connection.VPN = current.VPN.Clone();
                    if (current.VPN.Application == VPNApplication.StartupScript)
                    {
                        // A startup script VPN also depends on the group's terminal settings, so
                        // they are copied with it.
                        connection.Terminal = current.Terminal.Clone();
                    }
                    if (current.VPN.Application == VPNApplication.CloudflareTunnel)
                    {
                        connection.ProxyTunnel = current.ProxyTunnel.Clone();
                    }
                    break;
                }
            }

            // These three values came from the group through the clone and are set back to the
            // connection's own values.
            connection.VPN.Mode = originalVPN.Mode;
            connection.VPN.CloseMode = originalVPN.CloseMode;
            connection.VPN.VPNGroupName = originalVPN.VPNGroupName;

            // Branches on the connection's own credential ID. For the first five listed IDs only
            // the ID is kept. For the next one the private vault search string is kept as well.
            // One ID clears user name, domain and password, and another leaves the cloned group
            // credentials untouched.
            switch (originalVPN.VPNCredentialConnectionID)
            {
                case "1310CF82-6FAB-4B7A-9EEA-3E2E451CA2CF":
                case "E2CC9029-CA3A-4308-BA54-16D5029BC8ED":
                case "9F3C3BCF-068A-4927-B996-CA52154CAE3B":
                case "0BCD4B51-1E29-4FCF-9B01-15684E1FA033":
                case "245A4245-48E7-4DF5-9C4C-11861D8E1F81":
                    connection.VPN.VPNCredentialConnectionID = originalVPN.VPNCredentialConnectionID;
                    break;
                case "88E4BE76-4C5B-4694-AA9C-D53B7E0FE0DC":
                    connection.VPN.VPNCredentialConnectionID = originalVPN.VPNCredentialConnectionID;
                    connection.VPN.PrivateVaultSearchString = originalVPN.PrivateVaultSearchString;
                    break;
                case "B87B29D9-9239-4D7B-86D8-9B53DCD3BA9F":
                    connection.VPN.UserName = string.Empty;
                    connection.VPN.Domain = string.Empty;
                    connection.VPN.Password = string.Empty;
                    break;
                case "0C0C8D0A-CE6D-40E7-84D0-343D488E2DBA":
                    break;
                default:
                    {
                        // An empty own ID keeps the group's credential ID from the clone, so the
                        // lookup below uses the group's credential entry.
                        if (!string.IsNullOrEmpty(originalVPN.VPNCredentialConnectionID))
                            connection.VPN.VPNCredentialConnectionID = originalVPN.VPNCredentialConnectionID;

                        // If no entry is found, the user name, domain and password cloned from the
                        // group stay in place.
                        var credentials = EngineCurrencyManager.DataSourceEngine.FindConnection(connection.VPN.VPNCredentialConnectionID);
                        if (credentials != null)
                        {
                            connection.VPN.UserName = credentials.HostUserName;
                            connection.VPN.Domain = credentials.HostDomain;
                            connection.VPN.Password = credentials.HostPassword;
                        }
                        break;
                    }
            }

        }

        /// <summary>
        /// Same inheritance walk as ApplyInheritedVPNApplication, but it adds Azure Bastion and AWS
        /// shell handling. Unlike that method, it does not restore the connection's own mode, close
        /// mode or group name after cloning.
        /// </summary>
        public static void ApplyInheritedVPNMode(Connection connection)
        {
            if (connection.VPN.Mode != VPNMode.Inherited)
                return;

            Connection[] inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(connection);
            VPNConnection originalVPN = connection.VPN;

            for (int i = inheritedGroups.Length - 1; i >= 0; i--)
            {
                Connection current = inheritedGroups[i];
                if (current.VPN.Mode != VPNMode.Inherited && current.VPN.Application != VPNApplication.Inherited)
                {
                    connection.VPN = current.VPN.Clone();
                    if (current.VPN.Application == VPNApplication.StartupScript)
                    {
                        connection.Terminal = current.Terminal.Clone();
                    }
                    if (current.VPN.Application == VPNApplication.CloudflareTunnel)
                    {
                        connection.ProxyTunnel = current.ProxyTunnel.Clone();
                    }
                    // Special behavior, if this is a VPN type group, set properties of connecttiontype on the connection
                    if (current.VPN.Application == VPNApplication.AzureBastion || current.VPN.Application == VPNApplication.AWSShell)
                    {
                        connection.AzureBastion = current.AzureBastion.Clone();
                        // The subscription and resource group values and their modes are taken
                        // from the connection's own settings, so each entry keeps its own Azure
                        // target while sharing the group's bastion settings.
                        connection.VPN.AzureSubscriptionIDResourceMode = originalVPN.AzureSubscriptionIDResourceMode;
                        connection.VPN.AzureSubscriptionID = originalVPN.AzureSubscriptionID;
                        connection.VPN.AzureResourceGroupResourceMode = originalVPN.AzureResourceGroupResourceMode;
                        connection.VPN.AzureResourceGroup = originalVPN.AzureResourceGroup;
                    }
                    break;
                }
            }

            // Same credential branching as in ApplyInheritedVPNApplication, applied after the
            // group's settings have been cloned.
            switch (originalVPN.VPNCredentialConnectionID)
            {
                case "1310CF82-6FAB-4B7A-9EEA-3E2E451CA2CF":
                case "E2CC9029-CA3A-4308-BA54-16D5029BC8ED":
                case "9F3C3BCF-068A-4927-B996-CA52154CAE3B":
                case "0BCD4B51-1E29-4FCF-9B01-15684E1FA033":
                case "245A4245-48E7-4DF5-9C4C-11861D8E1F81":
                    connection.VPN.VPNCredentialConnectionID = originalVPN.VPNCredentialConnectionID;
                    break;
                case "88E4BE76-4C5B-4694-AA9C-D53B7E0FE0DC":
                    connection.VPN.VPNCredentialConnectionID = originalVPN.VPNCredentialConnectionID;
                    connection.VPN.PrivateVaultSearchString = originalVPN.PrivateVaultSearchString;
                    break;
                case "B87B29D9-9239-4D7B-86D8-9B53DCD3BA9F":
                    connection.VPN.UserName = string.Empty;
                    connection.VPN.Domain = string.Empty;
                    connection.VPN.Password = string.Empty;
                    break;
                case "0C0C8D0A-CE6D-40E7-84D0-343D488E2DBA":
                    break;
                default:
                    {
                        if (!string.IsNullOrEmpty(originalVPN.VPNCredentialConnectionID))
                            connection.VPN.VPNCredentialConnectionID = originalVPN.VPNCredentialConnectionID;

                        var credentials = EngineCurrencyManager.DataSourceEngine.FindConnection(connection.VPN.VPNCredentialConnectionID);
                        if (credentials != null)
                        {
                            connection.VPN.UserName = credentials.HostUserName;
                            connection.VPN.Domain = credentials.HostDomain;
                            connection.VPN.Password = credentials.HostPassword;
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Each call must be paired with EndUpdate.
        /// </summary>
        public static void BeginUpdate()
        {
            beginUpdate++;
        }

        /// <summary>
        /// Closes the connection's VPN, honouring shared groups. For example, with group "Office"
        /// at Count 2, the first call lowers it to 1 and returns true without closing. The next
        /// call removes the group entry and closes the tunnel. A group name with no tracked entry
        /// returns true without closing, unless forceClose is set.
        /// </summary>
        public static bool CloseVPN(Connection connection, bool forceClose = false)
        {
            if (connection == null)
                return false;

            VPNConnection vpn = connection.VPN;

            // When forceClose is set or the count is 1, the group entry is dropped before the
            // tunnel is closed.
            if (!string.IsNullOrEmpty(vpn.VPNGroupName))
            {
                VPNGroupInfo groupInfo = GetVpnGroupInfo(vpn.VPNGroupName);
                if (groupInfo == null && !forceClose)
                    return true;
                if (groupInfo != null && groupInfo.Count > 1 && !forceClose)
                {
                    groupInfo.Count--;
                    return true;
                }
                else
                {
                    vpnGroupInfos.Remove(groupInfo);
                }
            }

            // The group entry has already been removed at this point, even if no opener is found
            // and false is returned.
            VPNOpener opener = FindOpener(vpn.Application, vpn.ApplicationSubType);
            if (opener == null)
                return false;
            BeforeVpnClose(connection);

            // The opener closes by the VPN name stored on the connection.
            bool ret = opener.Close(vpn.VPNName, connection);
            if (ret)
            {
                LogManager.LogVPNClosed(connection, connection);
                // The loop runs backwards because entries are removed while iterating. Clearing
                // each entry stops and disposes its timer.
                for (int i = vpnAutoCloseTimerInfoList.Count - 1; i >= 0; i--)
                {
                    VPNAutoCloseTimerInfo vpnAutoCloseTimerInfo = vpnAutoCloseTimerInfoList[i];
                    if (vpnAutoCloseTimerInfo.VPNConnection.ID == connection.ID)
                    {
                        vpnAutoCloseTimerInfoList.Remove(vpnAutoCloseTimerInfo);
                        vpnAutoCloseTimerInfo.Clear();
                    }
                }

                // Going back online is deferred by GoOnlineOnDisconnectDelay seconds; for example,
                // 5 gives a 5000 ms delay. The call is then marshalled through
                // ThreadManager.Invoke.
                if (OfflineManager.IsOffline && vpn.GoOnlineOnDisconnect)
                {
                    System.Threading.Tasks.Task.Delay(vpn.GoOnlineOnDisconnectDelay * 1000).ContinueWith(x =>
                    {
                        ThreadManager.Invoke(() => OfflineManager.GoOnline(), false);
                    });
                }
            }
            AfterVpnClose();
            return ret;
        }

        /// <summary>
        /// Closes using a VpnResult from an earlier open. Unlike the other overload, it looks up
        /// the opener before doing group bookkeeping. If VPNConnection is null, the group and timer
        /// steps are skipped and null is passed to the opener.
        /// </summary>
        public static bool CloseVPN(VpnResult vpnResult, bool forceClose = false)
        {
            VPNOpener opener = FindOpener(vpnResult.Application, vpnResult.ApplicationSubType);
            if (opener == null)
                return false;
            Connection connection = vpnResult.VPNConnection;

            if (connection != null && !string.IsNullOrEmpty(connection.VPN.VPNGroupName))
            {
                VPNGroupInfo groupInfo = GetVpnGroupInfo(connection.VPN.VPNGroupName);
                if (groupInfo == null && !forceClose)
                    return true;
                if (groupInfo != null && groupInfo.Count > 1 && !forceClose)
                {
                    groupInfo.Count--;
                    return true;
                }
                else
                {
                    vpnGroupInfos.Remove(groupInfo);
                }
            }
            BeforeVpnClose(connection);
            bool ret = opener.Close(vpnResult.Name, connection);
            if (ret)
            {
                // The close is logged against the result's owner, and timers are matched on the
                // owner's ID rather than on the VPN connection's ID.
                LogManager.LogVPNClosed(vpnResult.Owner, connection);
                for (int i = vpnAutoCloseTimerInfoList.Count - 1; i >= 0; i--)
                {
                    VPNAutoCloseTimerInfo vpnAutoCloseTimerInfo = vpnAutoCloseTimerInfoList[i];
                    if (connection != null && vpnAutoCloseTimerInfo.VPNConnection.ID == vpnResult.Owner.ID)
                    {
                        vpnAutoCloseTimerInfoList.Remove(vpnAutoCloseTimerInfo);
                        vpnAutoCloseTimerInfo.Clear();
                    }
                }

                // This overload goes online at once, without the GoOnlineOnDisconnectDelay wait.
                if (OfflineManager.IsOffline && connection != null && connection.VPN.GoOnlineOnDisconnect)
                {
                    OfflineManager.GoOnline();
                }
            }
            AfterVpnClose();
            return ret;
        }

        /// <summary>
        /// Clamps the counter at zero, so an extra EndUpdate does not leave it negative.
        /// </summary>
        public static void EndUpdate()
        {
            beginUpdate--;
            if (beginUpdate < 1)
                beginUpdate = 0;
        }

        /// <summary>
        /// Linear search in registration order; a null sub-type and an empty sub-type match each
        /// other.
        /// </summary>
        public static VPNTypeDescriptor Find(VPNApplication vpnApplication, string applicationSubType)
        {
            foreach (VPNTypeDescriptor descriptor in descriptors)
            {
                if (descriptor.Application == vpnApplication && StringUtils.NullToEmpty(descriptor.ApplicationSubType) == StringUtils.NullToEmpty(applicationSubType))
                    return descriptor;
            }
            return null;
        }

        /// <summary>
        /// Returns the distinct non-empty group names in first-seen order; a null or empty array
        /// gives an empty result. The Exists check makes this quadratic in the number of distinct
        /// names.
        /// </summary>
        public static string[] GetAllVPNGroupName(Connection[] connections)
        {
            if (ArrayUtils.IsNullOrEmpty(connections))
                return Array.Empty<string>();

            List<string> list = new List<string>();
            foreach (Connection current in connections)
            {
                string value = current.VPN.VPNGroupName;
                if (!string.IsNullOrEmpty(value) && !list.Exists((string s) => s == value))
                {
                    list.Add(value);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Finds the entry that a linking VPN points to, such as an existing session, gateway or
        /// Windows credential link. The engine defaults to the one owning the connection.
        /// Applications that don't link to another entry return null.
        /// </summary>
        public static Connection GetInheritedVPNConnection(Connection connection, Connection[] inheritedGroups = null, ConnectionEngine engine = null)
        {
            if (connection == null)
                return null;
            if (engine == null)
                engine = EngineCurrencyManager.FromConnection(connection);

            switch (connection.VPN.Application)
            {
                case VPNApplication.ExistingSession:
                case VPNApplication.Marketplace:
                case VPNApplication.SecureCrtTelnet:
                case VPNApplication.AWSShell:
                    return engine.FindConnection(connection.VPN.ExistingSessionID);
                case VPNApplication.ExistingGateway:
                    return engine.FindConnection(connection.VPN.ExistingGatewayID);
                case VPNApplication.WindowsCredentialLink:
                    return engine.FindConnection(connection.VPN.VPNLinkWindowsID);
                case VPNApplication.Inherited:
                    {
                        // Supplied groups let callers avoid recomputing the inheritance chain.
                        if (inheritedGroups == null)
                            inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(connection);

                        // Groups that are themselves inherited are skipped. The first group with
                        // any other application decides the result.
                        for (int i = inheritedGroups.Length - 1; i >= 0; i--)
                        {
                            Connection current = inheritedGroups[i];
                            switch (current.VPN.Application)
                            {
                                case VPNApplication.Inherited:
                                    continue;
                                case VPNApplication.WindowsCredentialLink:
                                    return engine.FindConnection(current.VPN.VPNLinkWindowsID);
                                case VPNApplication.ExistingGateway:
                                    return engine.FindConnection(current.VPN.ExistingGatewayID);
                                case VPNApplication.ExistingSession:
                                case VPNApplication.Marketplace:
                                case VPNApplication.SecureCrtTelnet:
                                case VPNApplication.AWSShell:
                                    return engine.FindConnection(current.VPN.ExistingSessionID);
                            }
                            // A group whose application doesn't link to another entry ends the
                            // search with null; no earlier group is tried.
                            return null;
                        }
                        return null;
                    }
            }

            return null;
        }

        /// <summary>
        /// Resolves the entry that supplies the VPN credentials. One listed ID means no credential
        /// entry and returns null. Another listed ID makes the method walk the groups, loaded with
        /// credentialsOnly, from the end for the first group holding a different ID. Any other
        /// value is looked up directly.
        /// </summary>
        public static Connection GetInheritedVPNCredentialConnection(Connection connection, Connection[] inheritedGroups = null, ConnectionEngine engine = null)
        {
            if (connection == null)
                return null;
            if (engine == null)
                engine = EngineCurrencyManager.FromConnection(connection);

            switch (connection.VPN.VPNCredentialConnectionID)
            {
                case "0C0C8D0A-CE6D-40E7-84D0-343D488E2DBA":
                    return null;
                case "1310CF82-6FAB-4B7A-9EEA-3E2E451CA2CF":
                    if (inheritedGroups == null)
                        inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(connection, credentialsOnly: true, engine);
                    for (int i = inheritedGroups.Length - 1; i >= 0; i--)
                    {
                        Connection current = inheritedGroups[i];
                        if (current.VPN.VPNCredentialConnectionID != "1310CF82-6FAB-4B7A-9EEA-3E2E451CA2CF")
                        {
                            return engine.FindConnection(current.VPN.VPNCredentialConnectionID);
                        }
                    }
                    // Every group holding the same inheriting ID, or an empty group list, gives
                    // null.
                    return null;
            }

            return engine.FindConnection(connection.VPN.VPNCredentialConnectionID);
        }

        /// <summary>
        /// Returns the descriptor given when nothing is inherited. Otherwise it returns the
        /// registered descriptor of the first qualifying group, scanning from the end. If none
        /// matches, it returns a fresh MicrosoftVPNTypeDescriptor instance rather than the
        /// registered one.
        /// </summary>
        public static VPNTypeDescriptor GetInheritedVPNDescriptor(Connection connection, bool isApplicationInherited, bool isConnectModeInherited, VPNTypeDescriptor originalTypeDescriptor)
        {
            if (!isApplicationInherited && !isConnectModeInherited)
                return originalTypeDescriptor;

            VPNTypeDescriptor defaultDescriptor = new MicrosoftVPNTypeDescriptor();
            Connection[] inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(connection);
            for (int i = inheritedGroups.Length - 1; i > -1; i--)
            {
                Connection groupConnection = inheritedGroups[i];
                if (groupConnection != null)
                {
                    // For Server Manager entries, a group with the same Group value as the entry
                    // is skipped.
                    if (connection.ConnectionType == ConnectionType.ServerManager && groupConnection.Group == connection.Group)
                        continue;

                    if (groupConnection.VPN.Application != VPNApplication.Inherited && groupConnection.VPN.Mode != VPNMode.Inherited)
                    {
                        // The sub-type check here uses plain string equality, so a null and an
                        // empty sub-type do not match, unlike Find. A group whose type has no
                        // registered descriptor is passed over, and the scan moves to the next
                        // group.
                        foreach (VPNTypeDescriptor descriptor in Descriptors)
                        {
                            if (descriptor.Application == groupConnection.VPN.Application && descriptor.ApplicationSubType == groupConnection.VPN.ApplicationSubType)
                                return descriptor;
                        }
                    }
                }
            }
            return defaultDescriptor;
        }

        /// <summary>
        /// Returns the first non-inherited mode found scanning the groups from the end; if every
        /// group is inherited, it returns Inherited.
        /// </summary>
        public static VPNMode GetInheritedVPNMode(Connection connection)
        {
            if (connection.VPN.Mode != VPNMode.Inherited)
                return connection.VPN.Mode;

            Connection[] inheritedGroups = GroupConnectionTypeManager.GetInheritedGroups(connection);
            for (int i = inheritedGroups.Length - 1; i >= 0; i--)
            {
                Connection current = inheritedGroups[i];
                if (current.VPN.Mode != VPNMode.Inherited)
                {
                    return current.VPN.Mode;
                }
            }
            return connection.VPN.Mode;
        }

        /// <summary>
        /// Gathers the opened connections reported by every descriptor in registration order,
        /// skipping null or empty results.
        /// </summary>
        public static OpenedConnection[] GetOpenedConnections()
        {
            List<OpenedConnection> openedConnectionList = new List<OpenedConnection>();
            foreach (VPNTypeDescriptor descriptor in descriptors)
            {
                OpenedConnection[] ocs = descriptor.GetOpenedConnections();
                if (!ArrayUtils.IsNullOrEmpty(ocs))
                    openedConnectionList.AddRange(ocs);
            }
            return openedConnectionList.ToArray();
        }

        /// <summary>
        /// A type counts as excluded if the global options or the current data source settings
        /// exclude its TypeID. The data source check is skipped when its settings are null.
        /// </summary>
        public static bool IsExcludedType(VPNTypeDescriptor descriptor)
        {
            if (OptionManager.Options.IsExludedType(descriptor.TypeID))
                return true;

            if (ConnectionManager.DataSourceSettings != null)
                if (ConnectionManager.DataSourceSettings.IsExcludedType(descriptor.TypeID))
                    return true;

            return false;
        }

        public static bool IsLinkableVPN(Connection connection, VPNApplication? application = null)
        {
            if (connection == null)
                return false;
            return ConnectionTypeManager.SupportLinkableVPN(connection, application);
        }

        /// <summary>
        /// Connection types with no registered descriptor report false.
        /// </summary>
        public static bool IsOpened(Connection connection)
        {
            VPNTypeDescriptor vpnDescriptor = Find(connection.VPN.Application, connection.VPN.ApplicationSubType);
            if (vpnDescriptor == null)
                return false;
            return vpnDescriptor.IsOpened(connection);
        }

        /// <summary>
        /// Needs a registered descriptor and SupportService's approval of that descriptor.
        /// </summary>
        public static bool IsSupported(VPNConnection connection)
        {
            var descriptor = Find(connection.Application, connection.ApplicationSubType);
            return descriptor != null && SupportService.IsSupported(descriptor);
        }

        public static bool IsSupported(VPNApplication type, string subType)
        {
            var descriptor = Find(type, subType);
            return descriptor != null && SupportService.IsSupported(descriptor);
        }

        /// <summary>
        /// Opens the connection's VPN and returns the opener's result. It returns null when an
        /// execute permission check fails or no opener matches. A result that is not Opened comes
        /// back before any group tracking. A Ready result skips going offline, logging, waiting,
        /// the auto-close timer and the dynamic-port fields.
        /// </summary>
        public static VpnResult OpenVPN(Connection connection, OpenConnectionParameter parameter = null)
        {
            if (connection == null)
                return null;
            VPNConnection vpn = connection.VPN;

            if (!SecurityRoleManager.CanExecute(connection))
            {
                LogManager.LogDebug("OpenVPN: Need execute permission the entry", DebugLevel.Debug);
                UIManager.ShowErrorMessage(Properties.MsgResources.UnableToExecuteAction);
                return null;
            }

            // Each linked ID is looked up in both the current UI engine and the global engine. The
            // open is refused only when CanExecute fails for both lookups.
            if (!string.IsNullOrEmpty(vpn.ExistingSessionID) && !SecurityRoleManager.CanExecute(EngineCurrencyManager.CurrentUIEngine.FindConnection(vpn.ExistingSessionID)) && !SecurityRoleManager.CanExecute(EngineCurrencyManager.GlobalEngine.FindConnection(vpn.ExistingSessionID)))
            {
                LogManager.LogDebug("OpenVPN: Need execute permission on linked entry", DebugLevel.Debug);
                UIManager.ShowErrorMessage(Properties.MsgResources.UnableToExecuteAction);
                return null;
            }

            if (!string.IsNullOrEmpty(vpn.ExistingGatewayID) && !SecurityRoleManager.CanExecute(EngineCurrencyManager.CurrentUIEngine.FindConnection(vpn.ExistingGatewayID)) && !SecurityRoleManager.CanExecute(EngineCurrencyManager.GlobalEngine.FindConnection(vpn.ExistingGatewayID)))
            {
                LogManager.LogDebug("OpenVPN: Need execute permission on linked gateway", DebugLevel.Debug);
                UIManager.ShowErrorMessage(Properties.MsgResources.UnableToExecuteAction);
                return null;
            }

            if (!string.IsNullOrEmpty(vpn.VPNLinkWindowsID) && !SecurityRoleManager.CanExecute(EngineCurrencyManager.CurrentUIEngine.FindConnection(vpn.VPNLinkWindowsID)) && !SecurityRoleManager.CanExecute(EngineCurrencyManager.GlobalEngine.FindConnection(vpn.VPNLinkWindowsID)))
            {
                LogManager.LogDebug("OpenVPN: Need execute permission on Windows linked entry", DebugLevel.Debug);
                UIManager.ShowErrorMessage(Properties.MsgResources.UnableToExecuteAction);
                return null;
            }

            // The credential entry is looked up in the current UI engine first and in the global
            // engine only if not found. A failed check here returns null without showing an error.
            var credential = EngineCurrencyManager.CurrentUIEngine.FindConnection(vpn.VPNCredentialConnectionID);
            if (credential == null)
                credential = EngineCurrencyManager.GlobalEngine.FindConnection(vpn.VPNCredentialConnectionID);
            if (!string.IsNullOrEmpty(vpn.VPNCredentialConnectionID) && credential != null && !SecurityRoleManager.CanExecute(credential))
            {
                LogManager.LogDebug("OpenVPN: Need execute permission on linked credential", DebugLevel.Debug);
                return null;
            }

            // Credentials are resolved with ForceRefresh before the opener is looked up, so this
            // happens even when no opener matches.
            CredentialTypeManager.PrepareCredentials(connection, connection.VPN.VPNCredentialConnectionID, CredentialRepositoryDestination.VPN, connection.VPN.PrivateVaultSearchString, CredentialResolveMode.ForceRefresh);

            LogManager.LogDebug("OpenVPN: Finding Opener", DebugLevel.Debug);

            VPNOpener vpnOpener = FindOpener(vpn.Application, vpn.ApplicationSubType);

            if (vpnOpener == null)
            {
                LogManager.LogDebug("OpenVPN: Opener is Null", DebugLevel.Debug);
                return null;
            }

            LogManager.LogDebug("OpenVPN: Preparing Dynamic Port", DebugLevel.Debug);

            DefaultBoolean forceLocalHost = DefaultBoolean.False;
            // The result is -1 when no dynamic port is used. A chosen port has already been
            // written into the connection before the opener runs.
            int port = PrepareDynamicPort(connection, vpn, ref forceLocalHost);

            LogManager.LogDebug("OpenVPN: vpnOpener.Open", DebugLevel.Debug);

            VpnResult vpnResult = vpnOpener.Open(connection, parameter);
            if (vpnResult != null)
            {
                LogManager.LogDebug("OpenVPN: Result is Not Null", DebugLevel.Debug);

                if (!vpnResult.Opened)
                {
                    LogManager.LogDebug("OpenVPN: Result is not opened", DebugLevel.Debug);
                    return vpnResult;
                }

                // The group is registered before the Ready check, so ready results are counted too
                // and must later be released through CloseVPN.
                if (!string.IsNullOrEmpty(vpn.VPNGroupName))
                {
                    AddVpnGroupInfo(connection, vpnResult);
                }

                if (vpnResult.Ready)
                {
                    LogManager.LogDebug("OpenVPN: Result is ready", DebugLevel.Debug);
                    return vpnResult;
                }

                if (vpn.GoOfflineOnConnect)
                {
                    LogManager.LogDebug("OpenVPN: Going offline on connect", DebugLevel.Debug);
                    OfflineManager.GoOffline(EngineCurrencyManager.DataSourceEngine, true);
                    LogManager.LogDebug("OpenVPN: Gone offline", DebugLevel.Debug);
                }

                LogManager.LogVPNOpened(connection);
                LogManager.LogDebug("OpenVPN: Calling AfterVPNOpen", DebugLevel.Debug);
                AfterVpnOpen(connection);

                // CloseConnectionAfterTime is counted in minutes by the timer's one-minute ticks.
                if (vpn.CloseConnectionAfterTime > 0)
                {
                    VPNAutoCloseTimerInfo info = new VPNAutoCloseTimerInfo(connection);
                    vpnAutoCloseTimerInfoList.Add(info);
                    info.Start();
                }
                // Only results that are opened but not ready carry the dynamic port and the
                // localhost flag.
                vpnResult.DynamicPort = port;
                vpnResult.ForceLocalhost = forceLocalHost;
            }

            LogManager.LogDebug("OpenVPN: Returning result", DebugLevel.Debug);

            return vpnResult;

        }

        /// <summary>
        /// Ignores a null add-on or one with an empty AddOnID. Nothing checks for an add-on that
        /// was already registered.
        /// </summary>
        public static AddOnVPNTypeDescriptor RegisterAddOn(global::RemoteDesktopManager.AddOn.IVPNAddOn vpnAddOn, bool isAddOn)
        {
            if (vpnAddOn == null || vpnAddOn.AddOnID == Guid.Empty)
                return null;
            AddOnVPNTypeDescriptor vPNTypeDescriptor = new AddOnVPNTypeDescriptor(vpnAddOn);
            vPNTypeDescriptor.IsAddOn = isAddOn;
            RegisterDescriptor(vPNTypeDescriptor);
            return vPNTypeDescriptor;
        }

        /// <summary>
        /// The inverse of SetCurrentSSHGatewayMode: when UseSSHGateway is off,
        /// UseApplicationSettings is reported whatever mode is stored.
        /// </summary>
        public static SSHGatewayMode GetCurrentSSHGatewayMode(Connection connection)
        {
            if (!connection.Terminal.UseSSHGateway)
                return SSHGatewayMode.UseApplicationSettings;
            return connection.Terminal.SSHGatewayMode;
        }

        public static void SetCurrentSSHGatewayMode(SSHGatewayMode value, out bool useSSHGateway, out SSHGatewayMode sshGatewayMode)
        {
            // if the value is outside the enum range, revert to the default behavior
            if (!Enum.IsDefined(typeof(SSHGatewayMode), value))
            {
                useSSHGateway = false;
                sshGatewayMode = SSHGatewayMode.None;
            }
            else
            {
                // if the mode is not UseApplicationSettings we assume the Use SSH Gateway should be true
                useSSHGateway = value != SSHGatewayMode.UseApplicationSettings;

                // For example, UseApplicationSettings gives useSSHGateway false and mode None; any
                // other defined value gives true and that same value.
                sshGatewayMode = value == SSHGatewayMode.UseApplicationSettings ? SSHGatewayMode.None : value;
            }
        }

        /// <summary>
        /// Converts milliseconds to whole seconds by integer division, so 3500 ms shows as 3
        /// seconds.
        /// </summary>
        public static void ShowWaitVPN(int waitTime, string customMessage = null)
        {
            UIService.ShowWaitingForVPN(waitTime / 1000, customMessage);
        }

        /// <summary>
        /// Returns false when no descriptor is registered for the application and sub-type.
        /// </summary>
        public static bool SupportCredentials(VPNApplication vpnApplication, string applicationSubType)
        {
            VPNTypeDescriptor descriptor = Find(vpnApplication, applicationSubType);
            if (descriptor == null)
                return false;
            return descriptor.SupportCredentials;
        }
        /// <summary>
        /// Builds the reachability check from the connection's own parameter. A custom host
        /// replaces the host, and a custom port above zero also switches the check to TCP. The
        /// packet count always comes from the global VPN option.
        /// </summary>
        public static IsOnlineParameter ToVPNIsOnlineParameter(Connection connection)
        {
            if (connection == null)
                return null;

            IsOnlineParameter parameter = connection.ToIsOnlineParameter();
            if (!string.IsNullOrEmpty(connection.VPN.PingCustomHost))
                parameter.Host = connection.VPN.PingCustomHost;
            if (connection.VPN.PingCustomPort > 0)
            {
                parameter.Port = connection.VPN.PingCustomPort;
                parameter.Method = PingConnectionMethod.Tcp;
            }

            parameter.PacketCount = OptionManager.Options.IsOnlineVPNPacketCount;

            return parameter;
        }

        /// <summary>
        /// A new group entry starts at Count 1 and keeps this first VpnResult; later opens only
        /// raise the count.
        /// </summary>
        private static void AddVpnGroupInfo(Connection connection, VpnResult vpnResult)
        {
            string vpnGroupName = connection.VPN.VPNGroupName;
            VPNGroupInfo vpnGroupInfo = GetVpnGroupInfo(vpnGroupName);
            if (vpnGroupInfo == null)
            {
                vpnGroupInfos.Add(new VPNGroupInfo(vpnGroupName, vpnResult));
            }
            else
            {
                vpnGroupInfo.Count++;
            }
        }

        private static void AfterVpnClose()
        {
        }

        /// <summary>
        /// Waits after a VPN opens so that the tunnel can come up before the entry connects. Only
        /// the None and WaitVPNReady wait types wait here. Gateway-style and cloud-shell
        /// applications are skipped, as are existing sessions that link to a VPN-type entry.
        /// </summary>
        private static void AfterVpnOpen(Connection connection)
        {
            if (connection == null)
                return;
            VPNConnection vpnConnection = connection.VPN;
            VPNConnectionWaitType vpnConnectionWaitType = vpnConnection.VPNConnectionWaitType;
            bool skipWait;

            switch (vpnConnectionWaitType)
            {
                case VPNConnectionWaitType.None:
                case VPNConnectionWaitType.WaitVPNReady:
                    {
                        switch (vpnConnection.Application)
                        {
                            case VPNApplication.ExistingGateway:
                            case VPNApplication.CitrixGateway:
                            case VPNApplication.AzureBastion:
                            case VPNApplication.AWSShell:
                            case VPNApplication.FortiClient:
                                skipWait = true;
                                break;
                            default:
                                skipWait = false;
                                break;
                        }

                        if (skipWait)
                            return;

                        if (vpnConnection.Application == VPNApplication.ExistingSession ||
                            vpnConnection.Application == VPNApplication.Marketplace)
                        {
                            if (ConnectionManager.IsVPNType(vpnConnection.ExistingSessionID, true))
                                return;
                        }

                        // Base wait is 500 ms. For example, an entry wait of 3 gives 3500 ms, and
                        // 0 keeps 500 ms. A value of -1 falls back to the global option when that
                        // is above zero. Values below -1 add nothing.
                        int waitTime = 500;
                        if (vpnConnection.ExistingSessionWaitTime > -1)
                        {
                            if (vpnConnection.ExistingSessionWaitTime > 0)
                                waitTime += vpnConnection.ExistingSessionWaitTime * 1000;
                        }
                        else if (vpnConnection.ExistingSessionWaitTime == -1 && OptionManager.Options.VPNExistingSessionWaitTime > 0)
                        {
                            waitTime += OptionManager.Options.VPNExistingSessionWaitTime * 1000;
                        }

                        // Waits above one second show the waiting dialog; 1000 ms or less just
                        // sleeps.
                        if (waitTime > 1000)
                        {
                            ShowWaitVPN(waitTime, vpnConnection.WaitVPNCustomMessage);
                        }
                        else
                        {
                            UIService.Sleep(waitTime);
                        }
                        break;
                    }
            }
        }

        private static void BeforeVpnClose(Connection vpnConnection)
        {
        }

        private static void BeforeVpnOpen(VPNConnection vpnConnection)
        {
        }

        /// <summary>
        /// Linear search over registered openers, treating a null and an empty sub-type as equal.
        /// </summary>
        private static VPNOpener FindOpener(VPNApplication vpnApplication, string applicationSubType)
        {
            foreach (VPNOpener opener in openers)
            {
                if (opener != null && opener.Application == vpnApplication && StringUtils.NullToEmpty(opener.ApplicationSubType) == StringUtils.NullToEmpty(applicationSubType))
                {
                    return opener;
                }
            }
            return null;
        }
        /// <summary>
        /// Group names are compared with ordinal, case-sensitive equality.
        /// </summary>
        private static VPNGroupInfo GetVpnGroupInfo(string vpnGroupName)
        {
            foreach (VPNGroupInfo vpnGroupInfo in vpnGroupInfos)
            {
                if (vpnGroupInfo.Name == vpnGroupName)
                {
                    return vpnGroupInfo;
                }
            }
            return null;
        }
        /// <summary>
        /// Picks a random free port between 10000 and 65535 when the connection asks for a dynamic
        /// port and its descriptor supports one. The port is passed to the VPN descriptor and to
        /// the connection type, which points the connection at it. Returns -1 when the option is
        /// off, unsupported, or no port is found.
        /// </summary>
        private static int PrepareDynamicPort(Connection connection, VPNConnection vpnConnection, ref DefaultBoolean forceLocalHost)
        {
            if (!connection.VPN.UseDynamicPort)
                return -1;

            var description = VPNManager.Find(vpnConnection.Application, vpnConnection.ApplicationSubType);
            if (description != null && description.SupportDynamicPort == true)
            {
                int dynamicPort = PortManager.RandomPort(10000, 65535, find: true, excludeAutoAdd: true, excludeLocalHost: true);
                if (dynamicPort <= 0)
                    return -1;

                description.SetDynamicPort(connection, dynamicPort);

                var ctd = ConnectionTypeManager.Find(connection);
                if (ctd != null)
                {
                    // The entry's own setting wins; the global option only applies when the
                    // entry's value is Undefined. The flag is only changed when a connection type
                    // descriptor is found.
                    if (vpnConnection.ForceLocalhostWithDynamicPort == DefaultBoolean.True ||
                        (vpnConnection.ForceLocalhostWithDynamicPort == DefaultBoolean.Undefined && OptionManager.Options.ForceLocalhostWithDynamicPort == DefaultBoolean.True))
                    {
                        forceLocalHost = DefaultBoolean.True;
                    }
                    ctd.SetHostPort(connection, dynamicPort);
                }
                return dynamicPort;
            }
            return -1;
        }

        /// <summary>
        /// Every descriptor is kept even when it creates no opener, so Find can still return it
        /// while FindOpener cannot.
        /// </summary>
        private static void RegisterDescriptor(VPNTypeDescriptor descriptor)
        {
            descriptors.Add(descriptor);
            VPNOpener opener = descriptor.CreateOpener();
            if (opener != null)
                openers.Add(opener);
        }

        /// <summary>
        /// Counts minutes since a VPN opened and asks the user whether to close it once
        /// CloseConnectionAfterTime is reached. System.Timers raises Elapsed on a thread-pool
        /// thread unless a synchronizing object is set.
        /// </summary>
        private sealed class VPNAutoCloseTimerInfo
        {
            public VPNAutoCloseTimerInfo(Connection connection)
            {
                timer.Elapsed += new ElapsedEventHandler(VPNAutoCloseTimerInfo_Tick);
                // Ticks every 60000 ms, one minute, and stays disabled until Start is called.
                timer.Interval = 60000;
                timer.Enabled = false;
                VPNConnection = connection;
            }
            private System.Timers.Timer timer = new System.Timers.Timer();

            public int MinutesElapsed { get; set; }

            public Connection VPNConnection { get; private set; }

            /// <summary>
            /// After Clear the timer is gone, so Start does nothing and the instance can't be
            /// reused.
            /// </summary>
            public void Clear()
            {
                timer.Enabled = false;
                timer.Dispose();
                timer = null;
                this.VPNConnection = null;
            }

            public void Start()
            {
                if (this.timer == null)
                    return;
                this.timer.Enabled = true;
            }
            /// <summary>
            /// For example, with CloseConnectionAfterTime 30, ticks 1 to 29 return early and the
            /// 30th prompts. OK force-closes the VPN, which also removes and clears this entry.
            /// None resets the count and starts a full new period. Cancel stops tracking. Any other
            /// result leaves the timer disabled, and exceptions are only logged.
            /// </summary>
            private void VPNAutoCloseTimerInfo_Tick(object sender, EventArgs eventArgs)
            {
                this.MinutesElapsed++;
                if (this.VPNConnection.VPN.CloseConnectionAfterTime > this.MinutesElapsed)
                    return;
                // Disabling first stops later ticks from raising more prompts while the dialog is
                // open.
                this.timer.Enabled = false;
                try
                {
                    switch (UIService.ShowVPNAutocloseConfirmation(VPNConnection))
                    {
                        case DialogResult.OK:
                            VPNManager.CloseVPN(this.VPNConnection, true);
                            break;
                        case DialogResult.None:
                            this.MinutesElapsed = 0;
                            this.timer.Enabled = true;
                            break;
                        case DialogResult.Cancel:
                            vpnAutoCloseTimerInfoList.Remove(this);
                            this.Clear();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                }
            }
        }
        /// <summary>
        /// Reference count for a shared VPN group: Count is the number of connections currently
        /// using it, and VpnResult is the result of the first open, handed out to later users.
        /// </summary>
        private sealed class VPNGroupInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="VPNGroupInfo" /> class.
            /// </summary>
            public VPNGroupInfo(string name, VpnResult vpnResult)
            {
                this.Name = name;
                this.Count = 1;
                this.VpnResult = vpnResult;
            }
            public int Count { get; set; }

            public string Name { get; private set; }

            public VpnResult VpnResult { get; private set; }
        }
    }
}
