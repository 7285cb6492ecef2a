/*
 * Exposes the manager's migration actions and runs migrations, either for a single connection or
 * for a whole data source, against the given engine, keeping no state.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class MigrationConnectionService : IMigrationConnectionService
	{
		public MigrateConnectionAction[] Actions => MigrationConnectionManager.Actions;

		public string ServiceName { get { return nameof(MigrationConnectionService); } }

		public void MigrateConnection(ConnectionEngine engine, Connection connection) => MigrationConnectionManager.MigrateConnection(engine, connection);

		/// <summary>
		/// This returns the manager's bool, while the per-connection migration above returns
		/// nothing.
		/// </summary>
		public bool MigrateDataSource(ConnectionEngine engine) => MigrationConnectionManager.MigrateDataSource(engine);
	}
}
