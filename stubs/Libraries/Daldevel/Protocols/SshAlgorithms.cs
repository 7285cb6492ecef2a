// Stand-in for the maker's Daldevel.Protocols library: the SSH algorithm lists of a terminal session.
namespace Daldevel.Protocols
{
    public class SshAlgorithms
    {
        public string[] Ciphers { get; set; } = Array.Empty<string>();

        public string[] HostKeys { get; set; } = Array.Empty<string>();

        public string[] KeyExchanges { get; set; } = Array.Empty<string>();

        public string[] Macs { get; set; } = Array.Empty<string>();
    }
}
