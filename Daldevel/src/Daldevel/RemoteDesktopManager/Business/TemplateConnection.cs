namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The template settings of an entry (<see cref="Connection.Template"/>): how it is offered and applied.</summary>
    [Serializable]
    public class TemplateConnection
    {
        /// <summary>The folder the template is listed under.</summary>
        public string Folder { get; set; } = string.Empty;

        public bool UseInAdd { get; set; } = true;

        public bool UseInHostEntry { get; set; }

        public bool KeepTemplateNameOnUse { get; set; }

        public bool KeepTemplateHostOnQuickConnect { get; set; }

        public bool UseCredentialsFromTemplate { get; set; }

        public TemplatePortSource PortSource { get; set; }

        public ConnectionPermission[] Permissions { get; set; } = Array.Empty<ConnectionPermission>();

        /// <summary>The permission set for <paramref name="right"/>; one with the Default override when none is.</summary>
        public ConnectionPermission GetPermissions(SecurityRoleRight right)
        {
            return Permissions?.FirstOrDefault(p => p.Right.Equals(right))
                   ?? new ConnectionPermission { Right = right, Override = SecurityRoleOverride.Default };
        }
    }
}
