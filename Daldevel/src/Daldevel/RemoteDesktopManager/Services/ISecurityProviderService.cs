using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="SecurityProviderService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ISecurityProviderService : IService
    {
        ISecurityProvider[] Providers { get; }
        ISecurityProvider CreateSecurityProvider(string securityProviderName);
    }
}
