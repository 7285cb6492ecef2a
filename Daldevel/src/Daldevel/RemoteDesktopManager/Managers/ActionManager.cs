using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Entry actions shared by the import, export, clipboard and synchronizer code.
    /// </summary>
    public static class ActionManager
    {
        /// <summary>
        /// Loads the sensitive values and passwords of the entries from their data sources.
        /// </summary>
        public static void ResolveSensitivesAndPasswords(IEnumerable<Connection> connections)
        {
            foreach (var connection in connections ?? System.Array.Empty<Connection>())
            {
                ResolveSensitives(connection);
                ResolvePasswords(connection);
            }
        }

        public static void ResolveSensitives(Connection connection) => DataSourceManager.ResolveSensitives(connection, EngineCurrencyManager.FromConnection(connection));

        public static void ResolvePasswords(Connection connection) => DataSourceManager.ResolvePasswords(connection, EngineCurrencyManager.FromConnection(connection));

        /// <summary>
        /// A value still in its protected stored form is returned in clear; any other as is.
        /// </summary>
        public static string ResolveSensitiveOrPasswordFromType(string value) => Connection.Unprotect(value);

        /// <summary>
        /// Detaches the entries from their parent entry and saves those stored on their own.
        /// </summary>
        public static void UnParentSubConnections(ConnectionEngine engine, Connection[] connections)
        {
            foreach (var connection in connections ?? System.Array.Empty<Connection>())
            {
                var wasSubConnection = connection.IsSubConnection;
                connection.ParentID = null;
                if (wasSubConnection)
                    engine.SaveConnection(connection);
            }
        }

        /// <summary>
        /// Reloads the shared templates after one was saved or deleted.
        /// </summary>
        public static void RefreshTemplates() => EngineCurrencyManager.GlobalEngine?.Refresh();

        public static bool CanViewPassword(Connection connection, bool checkOnly)
        {
            var engine = EngineCurrencyManager.EngineOrDefault(connection);
            return engine != null && !engine.DataSource.Context.RevealPasswordDisabled && engine.Security.AllowRevealPassword(connection, checkOnly);
        }
    }
}
