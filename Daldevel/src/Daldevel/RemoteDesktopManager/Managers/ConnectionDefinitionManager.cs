/*
 * Tells whether an entry is a session, folder or credential entry. Each test can first swap a
 * shortcut for its target through Resolve, then checks the resolved entry's own type without
 * resolving again. A null entry gives false.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Which family an entry belongs to. With resolveShortcut a shortcut counts as the entry it
    /// points to (its HostConnectionID).
    /// </summary>
    public static class ConnectionDefinitionManager
    {
        public static bool IsSessionType(Connection connection, bool resolveShortcut)
        {
            connection = Resolve(connection, resolveShortcut);
            return connection != null && connection.IsSessionType(false);
        }

        public static bool IsGroupType(Connection connection, bool resolveShortcut)
        {
            connection = Resolve(connection, resolveShortcut);
            return connection != null && connection.IsGroupType(false);
        }

        public static bool IsCredentialType(Connection connection, bool resolveShortcut)
        {
            connection = Resolve(connection, resolveShortcut);
            // The credential family takes two types: a credential entry and one that refers to a
            // credential.
            return connection != null && connection.ConnectionType is ConnectionType.Credential or ConnectionType.CredentialRefConnection;
        }

        private static Connection Resolve(Connection connection, bool resolveShortcut)
        {
            // The entry is returned as it is when resolution is off, when it is not a shortcut, or
            // when it has no target ID.
            if (!resolveShortcut || connection?.ConnectionType != ConnectionType.Shortcut || string.IsNullOrEmpty(connection.HostConnectionID))
                return connection;

            // The target is looked up in the engine that holds the shortcut. When that engine or
            // the target is not found, the shortcut itself is tested.
            return EngineCurrencyManager.FromConnection(connection)?.FindConnection(connection.HostConnectionID) ?? connection;
        }
    }
}
