using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="MigrationConnectionService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IMigrationConnectionService : IService
    {
        MigrateConnectionAction[] Actions { get; }
        void MigrateConnection(ConnectionEngine engine, Connection connection);
        bool MigrateDataSource(ConnectionEngine engine);
    }
}
