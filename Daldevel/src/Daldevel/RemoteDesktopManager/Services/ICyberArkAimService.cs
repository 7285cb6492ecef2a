using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="CyberArkAimService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ICyberArkAimService : IService
    {
        CyberArkAimPassword GetPassword(CyberArkAimParameter parameters);
    }
}
