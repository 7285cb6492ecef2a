using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ConsoleService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IConsoleService : IService
    {
        bool ConsoleMode { get; }
        bool IsJump { get; }
        void Reset();
        int? Run(string[] args);
    }
}
