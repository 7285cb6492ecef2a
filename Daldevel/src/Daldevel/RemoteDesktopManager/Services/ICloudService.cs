using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="CloudService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ICloudService : IService
    {
        RDMOWebApiClient CreateWebClient(ICloudDataSource dataSource, string userName);
    }
}
