using Daldevel.RemoteDesktopManager.Managers;
using System.Net;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="DNSService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IDNSService : IService
    {
        IPAddress GetHostByName(string hostName, string dns = null);
    }
}
