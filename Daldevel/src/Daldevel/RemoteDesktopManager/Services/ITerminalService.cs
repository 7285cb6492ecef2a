using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="TerminalService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ITerminalService : IService
    {
        SshAlgorithms SshAlgorithmList(string? cipherList, string? hostKeyList, string? kexList, string? macList);
    }
}
