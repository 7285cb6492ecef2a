using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The user's own settings of a data source ("my account settings"), kept by the source as
    /// the user's settings.
    /// </summary>
    public static class MyAccountSettingsManager
    {
        /// <summary>The user setting that records the migration was done for the source.</summary>
        public const string MigratedSettingName = "MyAccountSettingsMigrated";

        /// <summary>
        /// Once per data source with users: moves the values its settings held for the user into
        /// the user's own settings (values already there win) and saves them.
        /// </summary>
        public static void DoDataSourceSettingsMyAccountSettingsMigration()
        {
            var dataSource = ConnectionManager.DataSource;
            if (dataSource == null || !dataSource.Security.IsSupported)
            {
                return;
            }

            var userSettings = DataSourceManager.UserSettings;
            if (userSettings.Values.Any(v => v.Name == MigratedSettingName))
            {
                return;
            }

            var values = userSettings.Values.ToList();
            foreach (var value in dataSource.Context.UserSettings.Values.Where(v => !values.Any(x => x.Name == v.Name)))
            {
                values.Add(new DataSourceUserSetting { Name = value.Name, Value = value.Value });
            }

            values.Add(new DataSourceUserSetting { Name = MigratedSettingName, Value = bool.TrueString });
            userSettings.Values = values.ToArray();
            dataSource.Security.SaveUserSettings();
        }
    }
}
