using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Folder paths ("A\B\C") and the folder entries along them.
    /// </summary>
    public static class GroupConnectionManager
    {
        /// <summary>
        /// The folder entries of the list (of the engine when the list is null), by path. With
        /// showCredentialGroupOnly only credential folders are kept; without
        /// loadCredentialsInSessions credential folders are left out.
        /// </summary>
        public static List<Connection> GetConnectionGroupList(ConnectionEngine engine, Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true)
        {
            var source = connections ?? engine?.Connections ?? Array.Empty<Connection>();

            return source
                .Where(c => c != null && c.ConnectionType == ConnectionType.Group)
                .Where(c =>
                {
                    bool isCredentialFolder = c.GroupDetails.GroupType == GroupConnectionType.Credentials;
                    return showCredentialGroupOnly ? isCredentialFolder : loadCredentialsInSessions || !isCredentialFolder;
                })
                .OrderBy(c => c.Group, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// The folders an entry can be put in: those where the user may add entries, plus the
        /// given entry's own folder entry, by path.
        /// </summary>
        public static Connection[] GetAvailableGroups(Connection[] allConnections, Connection includeConnection, ConnectionEngine engine)
        {
            engine ??= EngineCurrencyManager.DataSourceEngine;
            var groups = (allConnections ?? engine?.Connections ?? Array.Empty<Connection>())
                .Where(c => c != null && c.ConnectionType == ConnectionType.Group
                            && (engine == null || engine.Role.HasAccess(c, SecurityRoleRight.Add)))
                .ToList();

            if (includeConnection != null && includeConnection.ConnectionType == ConnectionType.Group && groups.All(g => g.ID != includeConnection.ID))
            {
                groups.Add(includeConnection);
            }

            return groups.OrderBy(c => c.Group, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// The levels of a folder path: "A\B\C" gives "A", "B", "C". A null path gives null.
        /// </summary>
        public static string[] SplitGroup(string folder, bool removeEmptyEntries = false)
        {
            if (folder == null)
            {
                return null;
            }

            return folder.Split(GroupConnectionTypeManager.PathSeparator, removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }

        /// <summary>
        /// The folder entries of the engine along the path, from the root down: "A\B" gives the
        /// entries of "A" and "A\B". With isFolder the path is a folder's own, so its last level
        /// (the folder itself) is left out. A level with no folder entry gives null with
        /// allowNull and is skipped otherwise.
        /// </summary>
        public static Connection[] SplitInGroupConnections(ConnectionEngine engine, string groupName, bool allowNull, bool isFolder = false)
        {
            if (engine == null)
            {
                return Array.Empty<Connection>();
            }

            return GetLevelPaths(groupName, isFolder)
                .Select(path => engine.FindConnectionGroup(path, true))
                .Where(group => allowNull || group != null)
                .ToArray();
        }

        /// <summary>
        /// As the engine overload, but the folder entries come from the list and levels with no
        /// folder entry are skipped.
        /// </summary>
        public static Connection[] SplitInGroupConnections(List<Connection> connections, string groupName, bool isFolder)
        {
            if (connections == null)
            {
                return Array.Empty<Connection>();
            }

            return GetLevelPaths(groupName, isFolder)
                .Select(path => connections.FirstOrDefault(c => c != null && c.ConnectionType == ConnectionType.Group && string.Equals(c.Group, path, StringComparison.OrdinalIgnoreCase)))
                .Where(group => group != null)
                .ToArray();
        }

        private static IEnumerable<string> GetLevelPaths(string groupName, bool isFolder)
        {
            var levels = SplitGroup(groupName, true) ?? Array.Empty<string>();
            int count = isFolder ? levels.Length - 1 : levels.Length;
            for (int i = 1; i <= count; i++)
            {
                yield return string.Join(GroupConnectionTypeManager.PathSeparator, levels, 0, i);
            }
        }
    }
}
