using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="PrivateKeyService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IPrivateKeyService : IService
    {
        void ApplyPrivateKey(Connection connection);
        DataPrivateKey ResolvePrivateKey(Connection connection);
    }
}
