using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Which entry store (engine) is current: the data source's, the one the user is looking at,
    /// the private vault, or the one an entry comes from.
    /// </summary>
    public static class EngineCurrencyManager
    {
        private static ConnectionEngine currentUIEngine;

        /// <summary>
        /// The engine of the current data source; null without one.
        /// </summary>
        public static ConnectionEngine DataSourceEngine => Engine(ConnectionManager.DataSource);

        /// <summary>
        /// The engine shown to the user; the data source's engine until the user picks another
        /// (such as the private vault), and again whenever the data source changes.
        /// </summary>
        public static ConnectionEngine CurrentUIEngine
        {
            get => currentUIEngine != null && currentUIEngine.DataSource == ConnectionManager.DataSource ? currentUIEngine : DataSourceEngine;
            set => currentUIEngine = value;
        }

        /// <summary>
        /// The data-source-wide entries (shared templates, custom images, synchronizers). The data
        /// sources here keep them in their one engine.
        /// </summary>
        public static ConnectionEngine GlobalEngine => DataSourceEngine;

        public static ConnectionEngine PrivateVaultEngine => PrivateConnectionManager.Engine;

        public static ConnectionEngine Engine(BaseConnectionDataSource dataSource)
        {
            return dataSource?.Engine;
        }

        /// <summary>
        /// The engine the entry was read from: the private vault for a private entry, else the
        /// data source's engine; null for no entry.
        /// </summary>
        public static ConnectionEngine FromConnection(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            return connection.IsPrivate ? PrivateVaultEngine : DataSourceEngine;
        }

        public static ConnectionEngine EngineOrDefault(Connection connection)
        {
            return FromConnection(connection) ?? CurrentUIEngine;
        }

        /// <summary>
        /// The engine of the first entry, or the current one when there is none.
        /// </summary>
        public static ConnectionEngine EngineOrDefault(IEnumerable<Connection> connections)
        {
            return EngineOrDefault(connections?.FirstOrDefault(c => c != null));
        }
    }
}
