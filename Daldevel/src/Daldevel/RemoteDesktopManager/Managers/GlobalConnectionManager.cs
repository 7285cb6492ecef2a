using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The global vault: the data-source-wide vault that servers keep, which holds only folders,
    /// credentials and data entries.
    /// </summary>
    public static class GlobalConnectionManager
    {
        /// <summary>
        /// Whether the vault shown to the user is the global one.
        /// </summary>
        public static bool IsCurrent => EngineCurrencyManager.CurrentUIEngine?.IsGlobal == true;

        /// <summary>
        /// The data source that holds the global vault: the current one when its kind has a
        /// global vault, else null.
        /// </summary>
        public static BaseConnectionDataSource GlobalVaultDataSource
        {
            get
            {
                var dataSource = ConnectionManager.DataSource;
                return dataSource != null && dataSource.IsGlobalVaultSupported ? dataSource : null;
            }
        }

        public static bool IsConnectionTypeSupported(Connection connection)
        {
            return connection != null
                   && (connection.ConnectionType == ConnectionType.Group
                       || connection.ConnectionType == ConnectionType.Credential
                       || connection.ConnectionType == ConnectionType.DataEntry);
        }
    }
}
