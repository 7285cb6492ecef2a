using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="IVPNService"/>.
    /// </summary>
    public static class VPNService
    {
        public static VPNTypeDescriptor Find(VPNApplication connectionType, string connectionSubType) => ServiceContainer.Resolve<IVPNService>().Find(connectionType, connectionSubType);
    }
}
