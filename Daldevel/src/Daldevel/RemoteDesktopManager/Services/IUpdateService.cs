using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="UpdateService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IUpdateService : IService
    {
        bool NewVersionFound { get; }
        void AfterCheckForUpdate(bool silent, bool moreDownload);
        void CheckForUpdate();
    }
}
