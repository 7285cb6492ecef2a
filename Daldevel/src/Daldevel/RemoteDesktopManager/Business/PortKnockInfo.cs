using System.Net.Sockets;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>One knock of a port-knocking sequence; the knocks are sent by SortPriority.</summary>
    [Serializable]
    public class PortKnockInfo
    {
        public int Port { get; set; }

        public int SortPriority { get; set; }

        public bool UseUdp { get; set; }

        public ProtocolType ToSocketProtocolType() => UseUdp ? ProtocolType.Udp : ProtocolType.Tcp;
    }
}
