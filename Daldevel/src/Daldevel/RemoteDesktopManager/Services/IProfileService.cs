/*
 * Declares a profiling and debug-logging contract: level checks, two LogDebug overloads, named
 * profile and profile-line start/stop pairs, and a viewer that can be shown. It also exposes flags
 * for whether profiling is enabled locally and remotely.
 */
using Core;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ProfileService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IProfileService : IService
    {
        string CLEAR { get; }
        bool IsEnabled { get; }
        bool IsRemoteEnabled { get; }
        IProfilingViewer Viewer { get; }
        bool IsProfilerLevel(ProfilerLevel level);
        /// <summary>
        /// Only this overload defaults the level to ProfilerLevel.VERBOSE; the next one requires
        /// both level and indentMessage, and only force has a default.
        /// </summary>
        void LogDebug(string text, ProfilerLevel level = ProfilerLevel.VERBOSE);
        void LogDebug(string text, ProfilerLevel level, bool indentMessage, bool force = false);
        void ShowProfiles();
        void ShowProfileTime(string name);
        void ShowViewer();
        void StartProfile(string name);
        void StartProfileLine(string name);
        /// <summary>
        /// Unlike StopProfileLine, StopProfile also needs a debugOnly flag, which has no default.
        /// </summary>
        void StopProfile(string name, bool debugOnly);
        void StopProfileLine(string name);
    }
}
