/*
 * Holds an entry's security settings as plain serializable properties: override modes, view roles,
 * per-right permissions and offline and check-out rules.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The permissions and offline rules of an entry (<see cref="Connection.Security"/>).</summary>
    [Serializable]
    public class ConnectionSecurity
    {
        public SecurityRoleOverride RoleOverride { get; set; }

        public SecurityRoleOverride ViewOverride { get; set; }

        /// <summary>
        /// Starts as an empty array rather than null, so a new entry lists no view roles; a setter
        /// can still assign null.
        /// </summary>
        public string[] ViewRoles { get; set; } = Array.Empty<string>();

        public ConnectionPermission[] Permissions { get; set; } = Array.Empty<ConnectionPermission>();

        public AllowOffline AllowOffline { get; set; }

        public CheckOutMode CheckOutMode { get; set; }

        public SynchronizeDocumentToOfflineMode SynchronizeDocumentToOfflineMode { get; set; }
    }
}
