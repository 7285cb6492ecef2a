// Stand-in for the maker's Daldevel.NetworkManagement library: a TCP connect scan whose outcome is reported by FoundPort.
using System.Net.Sockets;

namespace Daldevel.NetworkManagement.NetworkScan
{
    public class PortScanner
    {
        public event FoundPortHandler FoundPort;

        /// <summary>
        /// Tries a TCP connection on a background task and raises FoundPort once with whether it
        /// opened within the timeout.
        /// </summary>
        public void Scan(string ip, int port, int msTimeout)
        {
            Task.Run(async () =>
            {
                bool success;
                try
                {
                    using var client = new TcpClient();
                    using var timeout = new CancellationTokenSource(msTimeout);
                    await client.ConnectAsync(ip, port, timeout.Token);
                    success = client.Connected;
                }
                catch (Exception)
                {
                    success = false;
                }

                FoundPort?.Invoke(ip, port, success);
            });
        }
    }
}
