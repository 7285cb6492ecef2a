namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>A user of a data source with security, as the server describes it.</summary>
    [Serializable]
    public class UserEntity
    {
        public Guid ID { get; set; }

        public string Name { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public bool IsAdministrator { get; set; }

        /// <summary>The names of the roles (user groups) the user belongs to.</summary>
        public string[] Roles { get; set; } = Array.Empty<string>();

        public UserSecurityEntity UserSecurity { get; set; }
    }

    /// <summary>The security settings of a user; CustomSecurity is the XML of a CustomSecurity.</summary>
    [Serializable]
    public class UserSecurityEntity
    {
        public string CustomSecurity { get; set; } = string.Empty;
    }
}
