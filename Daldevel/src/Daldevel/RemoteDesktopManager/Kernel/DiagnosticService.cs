using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="IDiagnosticService"/>.
    /// </summary>
    public static class DiagnosticService
    {
        public static string CreateDiagnosticReport() => ServiceContainer.Resolve<IDiagnosticService>().CreateDiagnosticReport();
    }
}
