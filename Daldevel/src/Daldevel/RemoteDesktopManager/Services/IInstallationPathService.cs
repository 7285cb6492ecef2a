using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="InstallationPathService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IInstallationPathService : IService
    {
        string SkypeApplicationName { get; }
        bool EnsureConfigured(string name, bool prompt);
        string GetFullPathForApplication(string applicationName);
        string[] GetPaths(Business.InstallationPathInfo installationPathInfo, bool fullPath, bool withDefault);
        string GetPath(string name, bool fullPath, bool withDefault, bool select);
    }
}
