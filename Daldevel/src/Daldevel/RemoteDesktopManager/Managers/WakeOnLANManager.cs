using System.Net;
using System.Net.Sockets;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Wake-on-LAN: sends the magic packet that wakes a machine by its MAC address.
    /// </summary>
    public static class WakeOnLANManager
    {
        private const int MacAddressLength = 6;

        /// <summary>
        /// Sends the magic packet (six 0xFF bytes, then the MAC address sixteen times) as a UDP
        /// broadcast to the address and port. Throws when the MAC address is not six bytes or the
        /// packet cannot be sent.
        /// </summary>
        public static void SendMagicPacket(SendMagicPacketParameters parameters)
        {
            if (parameters?.MacAddress == null || parameters.MacAddress.Length != MacAddressLength)
            {
                throw new ArgumentException("A MAC address has six bytes.", nameof(parameters));
            }

            var packet = new byte[MacAddressLength + 16 * MacAddressLength];
            for (int i = 0; i < MacAddressLength; i++)
            {
                packet[i] = 0xFF;
            }

            for (int i = 1; i <= 16; i++)
            {
                Buffer.BlockCopy(parameters.MacAddress, 0, packet, i * MacAddressLength, MacAddressLength);
            }

            var address = parameters.BroadcastIPAddress ?? IPAddress.Broadcast;
            using var client = new UdpClient(address.AddressFamily);
            client.EnableBroadcast = true;
            client.Send(packet, packet.Length, new IPEndPoint(address, parameters.Port > 0 ? parameters.Port : SendMagicPacketParameters.DefaultPort));
        }

        public class SendMagicPacketParameters
        {
            /// <summary>
            /// The usual Wake-on-LAN port (discard), used when no port is set.
            /// </summary>
            public const int DefaultPort = 9;

            public IPAddress BroadcastIPAddress { get; set; }

            public byte[] MacAddress { get; set; }

            public int Port { get; set; } = DefaultPort;
        }
    }
}
