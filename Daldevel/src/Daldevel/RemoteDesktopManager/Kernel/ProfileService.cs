using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the profiler: the registered <see cref="IProfileService"/>, else one
    /// shared <see cref="Services.ProfileService"/> (no start-up list registers it).
    /// </summary>
    public static class ProfileService
    {
        private static readonly Lazy<IProfileService> fallback = new Lazy<IProfileService>(() => new Services.ProfileService());

        private static IProfileService Service => ServiceContainer.TryResolve<IProfileService>() ?? fallback.Value;

        public static bool IsEnabled => Service.IsEnabled;

        public static bool IsProfilerLevel(ProfilerLevel level) => Service.IsProfilerLevel(level);

        public static void LogDebug(string text, ProfilerLevel level = ProfilerLevel.VERBOSE) => Service.LogDebug(text, level);
    }
}
