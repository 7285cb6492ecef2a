/*
 * Passes connection-string requests for entries to the static ConnectionTypeManager without
 * keeping state, so callers can reach them through IConnectionStringService.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Connection strings of database entries, passed to ConnectionTypeManager.
    /// </summary>
    public class ConnectionStringService : IConnectionStringService
    {
        public string ServiceName => nameof(ConnectionStringService);

        /// <summary>
        /// resolving defaults to true, the same default the interface declares.
        /// </summary>
        public DataConnectionString GetConnectionString(Connection connection, bool resolving = true) => ConnectionTypeManager.GetConnectionString(connection, resolving);

        public bool SupportConnectionString(Connection connection) => ConnectionTypeManager.SupportConnectionString(connection);
    }
}
