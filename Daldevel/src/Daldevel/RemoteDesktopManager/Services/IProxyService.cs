using Daldevel.RemoteDesktopManager.Managers;
using System.Net;
using System.Net.Http;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ProxyService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IProxyService : IService
    {
        void ApplyProxy(WebRequest request);
        IWebProxy GetWebProxy();
        IWebProxy GetCustomWebProxy();
        IWebProxy GetDefaultWebProxy();
        HttpClientHandler CreateProxyHttpClientHandler();
    }
}
