using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="EventService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IEventService : IService
    {
        void CheckEventSecurityWarning(Connection connection);
        bool ContainsRiskyEvent(Connection connection);
        bool ExecuteOnAfterConnect(Connection connection, ConnectionEngine engine);
        bool ExecuteOnBeforeConnect(Connection connection, OpenSessionComment prompt);
        bool ExecuteOnConnectionInit(Connection connection);
    }
}
