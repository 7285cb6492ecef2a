/*
 * Single-call service whose one method takes the cipher, hostKey, kex and mac lists as nullable
 * strings and returns the SshAlgorithms result built by the manager.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Passes SSH algorithm list requests to DaldevelTerminalManager.
    /// </summary>
    public class TerminalService : ITerminalService
    {
        #region ITerminalService implementation

        [JsonRpcName("ssh.algorithmlist")]
        public SshAlgorithms SshAlgorithmList(string? cipherList, string? hostKeyList, string? kexList, string? macList)
        {
            return DaldevelTerminalManager.SshAlgorithmList(cipherList, hostKeyList, kexList, macList);
        }

        public string ServiceName => "TerminalService";

        #endregion
    }
}
