using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="IInstallationPathService"/>.
    /// </summary>
    public static class InstallationPathService
    {
        public static string GetFullPathForApplication(string applicationName) => ServiceContainer.Resolve<IInstallationPathService>().GetFullPathForApplication(applicationName);
    }
}
