using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Links that ask the application to act on an entry, such as a CSV export's "open" link.</summary>
    public static class ProtocolHandlerManager
    {
        public const string Scheme = "rdm";

        /// <summary>"rdm://open?DataSource={source ID}&amp;Session={entry ID}"; the data source is the entry's own.</summary>
        public static string GenerateUri(Connection connection, ProtocolHandlerAction action)
        {
            ArgumentNullException.ThrowIfNull(connection);
            var dataSource = EngineCurrencyManager.EngineOrDefault(connection)?.DataSource ?? ConnectionManager.DataSource;
            return $"{Scheme}://{action.ToString().ToLowerInvariant()}?DataSource={dataSource?.ID ?? Guid.Empty}&Session={connection.ID}";
        }
    }
}
