using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="QuickConnectService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IQuickConnectService : IService
    {
        bool QuickConnect(QuickConnectParameter parameter);
    }
}
