using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Registry of the folder kinds, one per GroupConnectionType value, and the folder helpers:
    /// the folders an entry inherits from, duplicates, and folders that exist only as a path.
    /// A folder entry's Group holds its own full path ("A\B" for folder B in A).
    /// </summary>
    public static class GroupConnectionTypeManager
    {
        public const char PathSeparator = '\\';

        public static GroupConnectionTypeDescriptor[] Descriptors { get; } = Enum.GetValues<GroupConnectionType>().Distinct()
            .Select(t => (GroupConnectionTypeDescriptor)new DefaultGroupConnectionTypeDescriptor(t)).ToArray();

        /// <summary>
        /// Set from the options: folders show the legacy icon palette.
        /// </summary>
        public static bool LegacyImage { get; private set; }

        public static void UseLegacyImage()
        {
            LegacyImage = true;
        }

        public static GroupConnectionTypeDescriptor Find(GroupConnectionType connectionType, string connectionSubType)
        {
            return Descriptors.FirstOrDefault(d => d.ConnectionType == connectionType && string.Equals(d.SubType ?? string.Empty, connectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                   ?? Descriptors.FirstOrDefault(d => d.ConnectionType == connectionType);
        }

        public static string GetTypeID(GroupConnectionType connectionType, string connectionSubType) => "Group" + connectionType + connectionSubType;

        /// <summary>
        /// The folder entries above the entry, from the root down to its own folder; a path
        /// segment with no folder entry (a virtual folder) is skipped. With credentialsOnly only
        /// the folders that set credentials of their own are kept.
        /// </summary>
        public static Connection[] GetInheritedGroups(Connection connection, bool credentialsOnly = false, ConnectionEngine engine = null)
        {
            engine ??= EngineCurrencyManager.FromConnection(connection);
            if (connection == null || engine == null)
                return Array.Empty<Connection>();

            var result = new List<Connection>();
            var path = string.Empty;
            foreach (var segment in GetFolderPath(connection).Split(PathSeparator, StringSplitOptions.RemoveEmptyEntries))
            {
                path = path.Length == 0 ? segment : path + PathSeparator + segment;
                var group = engine.FindConnectionGroup(path, true);
                if (group != null && group.ID != connection.ID && (!credentialsOnly || HasOwnCredentials(group)))
                    result.Add(group);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Creates and saves a folder entry for every folder of the entry's path that has none,
        /// so that what is attached to the entry has real folders above it.
        /// </summary>
        public static void EnsureNonVirtualGroup(Connection connection)
        {
            var engine = EngineCurrencyManager.FromConnection(connection);
            if (connection == null || engine == null)
                return;

            var path = string.Empty;
            foreach (var segment in GetFolderPath(connection).Split(PathSeparator, StringSplitOptions.RemoveEmptyEntries))
            {
                path = path.Length == 0 ? segment : path + PathSeparator + segment;
                if (engine.FindConnectionGroup(path, true) != null || (connection.ConnectionType == ConnectionType.Group && path == connection.Group))
                    continue;

                var group = new Connection { ConnectionType = ConnectionType.Group, Name = segment, RepositoryID = connection.RepositoryID };
                group.ResetGroupMain(path);
                engine.SaveConnection(group);
            }
        }

        /// <summary>
        /// A folder entry whose path another folder entry already holds (case ignored); an entry
        /// with the same ID counts only with includeSameID.
        /// </summary>
        public static bool IsDuplicate(Connection connection, bool includeSameID)
        {
            if (connection == null || connection.ConnectionType != ConnectionType.Group)
                return false;

            var engine = EngineCurrencyManager.FromConnection(connection);
            var existing = engine?.FindConnectionGroup(connection.Group, true);
            return existing != null && (includeSameID || existing.ID != connection.ID);
        }

        public static string GetHost(Connection connection) => connection.Host;

        public static void SetHost(Connection connection, string host) => connection.Host = host ?? string.Empty;

        public static string GetHostWithPort(Connection connection) => connection.HostWithPort;

        public static void SetHostWithPort(Connection connection, string host) => connection.HostWithPort = host ?? string.Empty;

        public static string GetHostUserName(Connection connection) => connection.HostUserName;

        public static void SetHostUserName(Connection connection, string userName) => connection.HostUserName = userName ?? string.Empty;

        public static string GetHostDomain(Connection connection) => connection.HostDomain;

        public static void SetHostDomain(Connection connection, string domain) => connection.HostDomain = domain ?? string.Empty;

        public static string GetHostPassword(Connection connection) => connection.HostPassword;

        public static bool SetHostPassword(Connection connection, string password) => connection.SetHostPassword(password);

        /// <summary>
        /// The folder path of a folder entry is its own; any other entry sits in its main folder.
        /// </summary>
        private static string GetFolderPath(Connection connection)
        {
            return (connection.ConnectionType == ConnectionType.Group || string.IsNullOrEmpty(connection.GroupMain) ? connection.Group : connection.GroupMain) ?? string.Empty;
        }

        private static bool HasOwnCredentials(Connection group)
        {
            return !string.IsNullOrEmpty(group.CredentialConnectionID) || !string.IsNullOrEmpty(group.HostUserName) || !string.IsNullOrEmpty(group.VPN.VPNCredentialConnectionID);
        }
    }
}
