/*
 * Turns a host name into one IP address. A literal address passes straight through. Otherwise the
 * system resolver is used, or, when a server is given, one hand-built UDP query is sent to it and
 * the reply is parsed byte by byte. QueryServer builds and reads the DNS messages, and SkipName
 * steps over encoded names. Socket, argument and I/O failures become a null result, including a
 * receive timeout and a read past the end of a short reply.
 */
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Resolves host names, with the system resolver or by asking a given DNS server.
    /// </summary>
    public static class DNSManager
    {
        private const int DnsPort = 53;

        private const int QueryTimeoutMilliseconds = 3000;

        /// <summary>
        /// The first address of the host (IPv4 preferred), or null when it cannot be resolved. An
        /// address is returned as it is. With a DNS server ("1.2.3.4" or "1.2.3.4:53") the server
        /// is asked for the host's IPv4 address directly.
        /// </summary>
        public static IPAddress GetHostByName(string hostName, string dns = null)
        {
            if (string.IsNullOrWhiteSpace(hostName))
            {
                return null;
            }

            hostName = hostName.Trim();
            if (IPAddress.TryParse(hostName, out IPAddress address))
            {
                return address;
            }

            try
            {
                if (!string.IsNullOrWhiteSpace(dns))
                {
                    return QueryServer(hostName, dns.Trim());
                }

                var addresses = Dns.GetHostAddresses(hostName);
                // IPv4 is preferred: when the resolver returns IPv6 and IPv4 addresses, the IPv4
                // one wins; with only IPv6, the first address is used.
                return addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();
            }
            catch (Exception e) when (e is SocketException || e is ArgumentException || e is IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends one recursive A query over UDP and returns the first A record of the answer.
        /// </summary>
        private static IPAddress QueryServer(string hostName, string dns)
        {
            // A bare address parses with port 0, so it is sent to port 53; an explicit port is
            // kept. A server name is resolved and its first address used.
            var server = IPEndPoint.TryParse(dns, out IPEndPoint endPoint)
                ? (endPoint.Port == 0 ? new IPEndPoint(endPoint.Address, DnsPort) : endPoint)
                : new IPEndPoint(Dns.GetHostAddresses(dns).First(), DnsPort);

            // The server echoes this random ID, and the check below refuses a reply that carries
            // any other ID.
            ushort id = (ushort)Random.Shared.Next(ushort.MaxValue);
            var query = new List<byte>();
            query.AddRange(new byte[] { (byte)(id >> 8), (byte)id, 0x01, 0x00, 0, 1, 0, 0, 0, 0, 0, 0 });
            // Each label is written as its length followed by its ASCII bytes, so "a.bc" gives 1,
            // a, 2, b, c; a trailing dot is dropped first.
            foreach (var label in hostName.TrimEnd('.').Split('.'))
            {
                var bytes = Encoding.ASCII.GetBytes(label);
                query.Add((byte)bytes.Length);
                query.AddRange(bytes);
            }

            query.AddRange(new byte[] { 0, 0, 1, 0, 1 });

            using var client = new UdpClient(server.AddressFamily);
            client.Client.ReceiveTimeout = QueryTimeoutMilliseconds;
            client.Send(query.ToArray(), query.Count, server);
            IPEndPoint from = null;
            var response = client.Receive(ref from);

            // A reply gives null when it is shorter than a header, carries another ID, or has a
            // nonzero response code in the low bits of byte 3.
            if (response.Length < 12 || BinaryPrimitives.ReadUInt16BigEndian(response) != id || (response[3] & 0x0F) != 0)
            {
                return null;
            }

            int questions = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(4));
            int answers = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(6));
            int offset = 12;
            for (int i = 0; i < questions; i++)
            {
                // Each question is its name plus four bytes of type and class, which are not
                // needed here.
                offset = SkipName(response, offset) + 4;
            }

            // After its name, each answer record has a ten-byte fixed part, with the type at its
            // start and the data length in its last two bytes.
            for (int i = 0; i < answers && offset + 10 <= response.Length; i++)
            {
                offset = SkipName(response, offset);
                int type = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(offset));
                int length = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(offset + 8));
                offset += 10;
                if (type == 1 && length == 4 && offset + 4 <= response.Length)
                {
                    return new IPAddress(response.AsSpan(offset, 4));
                }

                // Records that are not a four-byte A address, such as an alias, are stepped over
                // by their data length.
                offset += length;
            }

            return null;
        }

        private static int SkipName(byte[] message, int offset)
        {
            while (offset < message.Length)
            {
                byte length = message[offset];
                if (length == 0)
                {
                    return offset + 1;
                }

                // A compressed name ends with a two-byte pointer.
                if ((length & 0xC0) == 0xC0)
                {
                    return offset + 2;
                }

                offset += length + 1;
            }

            return offset;
        }
    }
}
