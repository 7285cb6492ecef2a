using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ConnectionStringService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IConnectionStringService : IService
    {
        DataConnectionString GetConnectionString(Connection connection, bool resolving = true);
        bool SupportConnectionString(Connection connection);
    }
}
