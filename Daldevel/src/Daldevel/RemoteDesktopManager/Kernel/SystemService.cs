using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="ISystemService"/>.
    /// </summary>
    public static class SystemService
    {
        private static ISystemService Service => ServiceContainer.Resolve<ISystemService>();

        public static bool IsThreeFingerTouchSupported => Service.IsThreeFingerTouchSupported;

        public static string OSInfo => Service.OSInfo;
    }
}
