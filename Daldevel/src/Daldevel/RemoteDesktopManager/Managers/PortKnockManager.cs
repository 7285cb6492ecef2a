using System.Net;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Port knocking: a sequence of connection attempts on given ports that opens the host's
    /// firewall for the session.
    /// </summary>
    public static class PortKnockManager
    {
        /// <summary>
        /// Time given to each TCP knock; the knock only needs the SYN to leave.
        /// </summary>
        private const int KnockTimeoutMilliseconds = 500;

        /// <summary>
        /// Pause between knocks so they reach the host in order.
        /// </summary>
        private const int DelayBetweenKnocksMilliseconds = 100;

        /// <summary>
        /// Sends the knocks in their order: a TCP connection attempt or an empty UDP datagram to each
        /// port. A knock that fails (refused, timed out) still counts; a host that cannot be
        /// resolved sends nothing. Returns the number of knocks sent.
        /// </summary>
        public static int Knock(KnockInfo info)
        {
            if (info == null || string.IsNullOrWhiteSpace(info.Host) || info.Knocks == null || info.Knocks.Length == 0)
            {
                return 0;
            }

            var address = DNSManager.GetHostByName(BusinessHelper.TrimPort(info.Host));
            if (address == null)
            {
                return 0;
            }

            int sent = 0;
            foreach (var (port, protocol) in info.Knocks)
            {
                if (port < 1 || port > 65535)
                {
                    continue;
                }

                var endPoint = new IPEndPoint(address, port);
                try
                {
                    if (protocol == ProtocolType.Udp)
                    {
                        using var udp = new UdpClient(address.AddressFamily);
                        udp.Send(Array.Empty<byte>(), 0, endPoint);
                    }
                    else
                    {
                        using var tcp = new TcpClient(address.AddressFamily);
                        tcp.ConnectAsync(address, port).Wait(KnockTimeoutMilliseconds);
                    }
                }
                catch (Exception e) when (e is SocketException || e is AggregateException)
                {
                    // A closed port answers with a reset; the knock has reached the host anyway.
                }

                sent++;
                Thread.Sleep(DelayBetweenKnocksMilliseconds);
            }

            return sent;
        }

        /// <summary>
        /// The host and its knocks, each a port and a protocol (TCP or UDP).
        /// </summary>
        public class KnockInfo
        {
            public KnockInfo(string host, (int Port, ProtocolType Protocol)[] knocks)
            {
                Host = host;
                Knocks = knocks;
            }

            public string Host { get; }

            public (int Port, ProtocolType Protocol)[] Knocks { get; }
        }
    }
}
