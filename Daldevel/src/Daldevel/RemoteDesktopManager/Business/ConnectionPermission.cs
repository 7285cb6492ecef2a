namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>Who holds one right on an entry or template: the override mode and the roles.</summary>
    [Serializable]
    public class ConnectionPermission
    {
        public SecurityRoleRight Right { get; set; }

        public SecurityRoleOverride Override { get; set; }

        public string[] Roles { get; set; } = Array.Empty<string>();
    }
}
