using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="PortService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IPortService : IService
    {
        bool IsPortInUse(int port);
        int RandomPort(int fromValue = 10000, int toValue = 65535, bool excludeWellKnownPorts = true, bool excludeRegisteredPorts = true, bool excludeSessionsPorts = true, int[] excludedCustomPorts = null, bool checkPortInUse = false);
    }
}
