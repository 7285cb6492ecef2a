using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Who uses a data source and what they may do. On a kind without users the person at the
    /// device is its only user and its administrator.
    /// </summary>
    public class DataSourceContext
    {
        private readonly BaseConnectionDataSource dataSource;
        private DataSourceUserSettings userSettings;

        public DataSourceContext(BaseConnectionDataSource dataSource)
        {
            this.dataSource = dataSource;
            User = new DataSourceUser();
            Role = new SecurityRole(this);
        }

        public DataSourceUser User { get; }

        public SecurityRole Role { get; }

        /// <summary>The user's security loaded from the source; null when the source has none.</summary>
        public CustomSecurity CustomSecurity { get; set; }

        public bool IsAdministrator => !dataSource.IsSecuritySupported || User.UserEntity?.IsAdministrator == true;

        /// <summary>The ID of the signed-in user's record, empty without security.</summary>
        public string UserInfoID => User.UserEntity?.ID.ToString() ?? string.Empty;

        /// <summary>Set by the source's administrator to hide passwords from every user.</summary>
        public bool RevealPasswordDisabled { get; set; }

        public DataSourceUserSettings UserSettings
        {
            get => userSettings ??= new DataSourceUserSettings();
            set => userSettings = value;
        }

        /// <summary>Forgets the signed-in user and what was loaded for them.</summary>
        public void Reset()
        {
            User.UserEntity = null;
            CustomSecurity = null;
            userSettings = null;
            RevealPasswordDisabled = false;
        }
    }

    /// <summary>The user signed in to a data source (or the device user when the source has no users).</summary>
    public partial class DataSourceUser
    {
        public UserEntity UserEntity { get; set; }

        public Guid UserID => UserEntity?.ID ?? Guid.Empty;

        public string CurrentLoggedUserName => UserEntity?.Name is { Length: > 0 } name ? name : Environment.UserName;

        public string DisplayName => UserEntity?.DisplayName is { Length: > 0 } name ? name : CurrentLoggedUserName;
    }

    /// <summary>The security of a user stored by a source with users: offline rule and personal settings.</summary>
    [Serializable]
    public class CustomSecurity
    {
        public OfflineMode OfflineMode { get; set; }

        public bool CanExport { get; set; }

        public string UserSettingsXml { get; set; } = string.Empty;

        [System.Xml.Serialization.XmlIgnore]
        public DataSourceUserSettings UserSettings { get; set; } = new DataSourceUserSettings();

        public void SetUserSettings(string xml)
        {
            UserSettingsXml = xml ?? string.Empty;
            UserSettings = DataSourceUserSettings.FromXml(UserSettingsXml);
        }
    }
}
