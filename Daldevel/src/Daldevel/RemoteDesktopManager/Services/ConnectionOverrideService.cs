using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Local overrides of entry settings, passed to ConnectionOverrideManager; OptionManager loads
    /// their saved form from the option files.
    /// </summary>
    public class ConnectionOverrideService : IConnectionOverrideService
    {
        public string ServiceName => nameof(ConnectionOverrideService);

        /// <summary>
        /// The overrides in the form saved with the options.
        /// </summary>
        public string ConnectionLocalOverridesSaverString
        {
            get => ConnectionOverrideManager.ConnectionLocalOverridesSaverString;
            set => ConnectionOverrideManager.ConnectionLocalOverridesSaverString = value;
        }

        /// <summary>
        /// Moves overrides kept in the plain extension options into the encrypted sensitive ones.
        /// </summary>
        public void MigrateLocalOverrideToSensitive() => ConnectionOverrideManager.MigrateLocalOverrideToSensitive();
    }
}
