using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Settings of the built-in terminal.
    /// </summary>
    public static class DaldevelTerminalManager
    {
        /// <summary>
        /// The SSH algorithms of comma-separated lists, in their order; a null or empty list gives
        /// none.
        /// </summary>
        public static SshAlgorithms SshAlgorithmList(string cipherList, string hostKeyList, string kexList, string macList)
        {
            return new SshAlgorithms
            {
                Ciphers = Split(cipherList),
                HostKeys = Split(hostKeyList),
                KeyExchanges = Split(kexList),
                Macs = Split(macList)
            };
        }

        private static string[] Split(string list)
        {
            return (list ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}
