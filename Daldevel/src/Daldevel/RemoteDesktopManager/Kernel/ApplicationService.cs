/*
 * Forwards the application's name, descriptor and connection state to whatever IApplicationService
 * the container holds.
 */
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="IApplicationService"/>.
    /// </summary>
    public static class ApplicationService
    {
        /// <summary>
        /// Resolved again on every property read; nothing is cached here.
        /// </summary>
        private static IApplicationService Service => ServiceContainer.Resolve<IApplicationService>();

        public static string ApplicationName => Service.ApplicationName;

        public static IApplicationDescriptor Descriptor => Service.Descriptor;

        public static bool IsInternetConnected => Service.IsInternetConnected;
    }
}
