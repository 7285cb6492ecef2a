/*
 * Front for profiling and debug logging. Level checks, log calls, viewer display and start/stop
 * timing by name all go to the static ProfileManager. ShowProfiles and ShowProfileTime do nothing,
 * and Viewer hands out an inert viewer.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using Core;
    using Daldevel.RemoteDesktopManager.Managers;

    public class ProfileService : IProfileService
    {
        /// <summary>
        /// Fixed marker string for callers; nothing in this class reads it.
        /// </summary>
        public string CLEAR { get; } = "~~CLEAR~~";
        public bool IsEnabled => ProfileManager.IsEnabled;
        public bool IsRemoteEnabled => ProfileManager.IsRemoteEnabled;
        public string ServiceName => "ProfileService";
        /// <summary>
        /// A new no-op viewer is built on every read, so two reads are never the same reference,
        /// but the result is never null.
        /// </summary>
        public IProfilingViewer Viewer => new ProfilingViewerNotNull();
        public bool IsProfilerLevel(ProfilerLevel level) => ProfileManager.IsProfilerLevel(level);

        public void LogDebug(string text, ProfilerLevel level = ProfilerLevel.VERBOSE)
        {
            ProfileManager.LogDebug(text, level);
        }

        /// <summary>
        /// This overload adds indentation and force flags, passed to the manager unchanged; force
        /// defaults to false.
        /// </summary>
        public void LogDebug(string text, ProfilerLevel level, bool indentMessage, bool force = false)
        {
            ProfileManager.LogDebug(text, level, indentMessage, force);
        }

        public void ShowProfiles() { /* DO NOTHING */ }
        public void ShowProfileTime(string name) { /* DO NOTHING */ }
        public void ShowViewer() => ProfileManager.ShowViewer();

        public void StartProfile(string name)
        {
            ProfileManager.StartProfile(name);
        }

        public void StartProfileLine(string name)
        {
            ProfileManager.StartProfileLine(name);
        }

        public void StopProfile(string name, bool debugOnly)
        {
            ProfileManager.StopProfile(name, debugOnly);
        }

        public void StopProfileLine(string name)
        {
            ProfileManager.StopProfileLine(name);
        }

        /// <summary>
        /// Null-object viewer: Visible is always false and both log methods discard their text, so
        /// consumers need no null check.
        /// </summary>
        private class ProfilingViewerNotNull : IProfilingViewer
        {
            public bool Visible => false;
            public void LogDebug(string text) { /* DO NOTHING */ }
            public void LogProfiler(string text) { /* DO NOTHING */ }
        }

    }
}
