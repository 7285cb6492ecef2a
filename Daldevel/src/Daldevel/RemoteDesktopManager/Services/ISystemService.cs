/*
 * Declares read-only facts about the running system and application: assembly company and version,
 * runtime and OS text, architecture, memory use, internet access and connectivity, device and
 * feature flags, and the current Process. It has no methods.
 */
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="SystemService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ISystemService : IService
    {
        bool AllowInternetAccess { get; }
        string AssemblyCompany { get; }
        string AssemblyVersion { get; }
        int CurrentMemoryUsage { get; }
        string DotNetRunTime { get; }
        bool IsAmazonDevice { get; }
        bool IsDevelopmentComputer { get; }
        bool IsInternetConnected { get; }
        bool IsSupportedOS { get; }
        bool IsTerminalFullScreenSupported { get; }
        bool IsThreeFingerTouchSupported { get; }
        string OSInfo { get; }
        /// <summary>
        /// Returns a System.Diagnostics.Process, which is the only reason that namespace is
        /// imported.
        /// </summary>
        Process Process { get; }
        string RunningArchitectureBit { get; }
    }
}
