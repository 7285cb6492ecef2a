using System.Globalization;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Settings kept per user by a data source with users, which then win over the local options.
    /// </summary>
    public static class SharedSettingsManager
    {
        /// <summary>
        /// Whether the current data source keeps per-user settings.
        /// </summary>
        public static bool IsSupported()
        {
            return ConnectionManager.DataSource?.Security.IsSupported == true;
        }

        /// <summary>
        /// The named setting of the user (of the signed-in user when null); the type's default
        /// when the setting is not stored or cannot be read as T.
        /// </summary>
        public static T GetValue<T>(string name, UserEntity user = null)
        {
            var settings = user == null ? DataSourceManager.UserSettings : GetUserSettings(user);
            var setting = settings?.Values?.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            if (setting == null || string.IsNullOrEmpty(setting.Value))
            {
                return default;
            }

            try
            {
                return (T)Convert.ChangeType(setting.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                LogManager.LogDebug(ex);
                return default;
            }
        }

        private static DataSourceUserSettings GetUserSettings(UserEntity user)
        {
            var xml = user.UserSecurity?.CustomSecurity;
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            var security = SerializationManager.LoadObjectFromString<CustomSecurity>(xml);
            return security == null ? null : DataSourceUserSettings.FromXml(security.UserSettingsXml);
        }
    }
}
