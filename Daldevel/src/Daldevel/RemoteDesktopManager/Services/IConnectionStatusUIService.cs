using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ConnectionStatusUIService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IConnectionStatusUIService : IService
    {
        bool ProcessStatus(Business.Connection connection, bool automaticCheckOutPossible = true);
    }
}
