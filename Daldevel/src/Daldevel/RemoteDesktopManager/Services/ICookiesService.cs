using System;
using System.Net;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="CookiesService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ICookiesService : IService
    {
        CookieContainer GetCookieContainer(string url);
    }
}
