/*
 * Forwards the connection count and the open-connections check to the IEmbeddedViewService that
 * ServiceContainer resolves, looked up again on every call rather than kept.
 */
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="IEmbeddedViewService"/>.
    /// </summary>
    public static class EmbeddedViewService
    {
        private static IEmbeddedViewService Service => ServiceContainer.Resolve<IEmbeddedViewService>();

        public static int ConnectionCount => Service.ConnectionCount;

        public static bool HasOpenedConnections() => Service.HasOpenedConnections();
    }
}
