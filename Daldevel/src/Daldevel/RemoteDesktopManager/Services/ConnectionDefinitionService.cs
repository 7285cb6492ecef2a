/*
 * Answers whether an entry is a credential, a group or a session by passing each call and its
 * resolveShortcut flag to the static ConnectionDefinitionManager, keeping no state of its own.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Tells which family an entry belongs to (session, group, credential), passed to
    /// ConnectionDefinitionManager.
    /// </summary>
    public class ConnectionDefinitionService : IConnectionDefinitionService
    {
        public string ServiceName => nameof(ConnectionDefinitionService);

        /// <summary>
        /// resolveShortcut has no default, so every caller must pass it explicitly.
        /// </summary>
        public bool IsCredentialType(Connection connection, bool resolveShortcut) => ConnectionDefinitionManager.IsCredentialType(connection, resolveShortcut);

        public bool IsGroupType(Connection connection, bool resolveShortcut) => ConnectionDefinitionManager.IsGroupType(connection, resolveShortcut);

        public bool IsSessionType(Connection connection, bool resolveShortcut) => ConnectionDefinitionManager.IsSessionType(connection, resolveShortcut);
    }
}
