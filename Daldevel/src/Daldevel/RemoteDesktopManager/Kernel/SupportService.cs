using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="ISupportService"/>.
    /// </summary>
    public static class SupportService
    {
        public static bool IsSupported(IConnectionTypeDescriptor descriptor) => ServiceContainer.Resolve<ISupportService>().IsSupported(descriptor);
    }
}
