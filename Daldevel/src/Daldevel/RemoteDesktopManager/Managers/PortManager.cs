using System.Net.NetworkInformation;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Local ports: whether one is in use, and random free ones for tunnels and dynamic ports.
    /// </summary>
    public static class PortManager
    {
        private const int LastWellKnownPort = 1023;

        private const int LastRegisteredPort = 49151;

        /// <summary>
        /// The default ports of the session protocols (FTP, SSH, Telnet, HTTP, HTTPS, SQL Server,
        /// RDP, VNC, WinRM and the like), which a random port never takes.
        /// </summary>
        private static readonly int[] SessionPorts = { 20, 21, 22, 23, 80, 443, 445, 1433, 3306, 3389, 5432, 5800, 5900, 5901, 5985, 5986, 8080, 8443 };

        /// <summary>
        /// Ports handed out in this run, kept so that two tunnels do not get the same one.
        /// </summary>
        private static readonly HashSet<int> handedOutPorts = new HashSet<int>();

        private static readonly object syncRoot = new object();

        /// <summary>
        /// Whether a local TCP listener or connection, or a UDP listener, uses the port.
        /// </summary>
        public static bool IsPortInUse(int port)
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            return properties.GetActiveTcpListeners().Any(e => e.Port == port)
                   || properties.GetActiveTcpConnections().Any(c => c.LocalEndPoint.Port == port)
                   || properties.GetActiveUdpListeners().Any(e => e.Port == port);
        }

        /// <summary>
        /// A random port between the two values (inclusive), outside the excluded groups; occupied
        /// ports are skipped when checkPortInUse is true. Returns -1 when every port is excluded.
        /// </summary>
        public static int RandomPort(int fromValue = 10000, int toValue = 65535, bool excludeWellKnownPorts = true, bool excludeRegisteredPorts = true,
            bool excludeSessionsPorts = true, int[] excludedCustomPorts = null, bool checkPortInUse = false)
        {
            var inUse = checkPortInUse ? GetPortsInUse() : null;
            return PickPort(fromValue, toValue, port =>
                (excludeWellKnownPorts && port <= LastWellKnownPort)
                || (excludeRegisteredPorts && port > LastWellKnownPort && port <= LastRegisteredPort)
                || (excludeSessionsPorts && SessionPorts.Contains(port))
                || (excludedCustomPorts != null && excludedCustomPorts.Contains(port))
                || (inUse != null && inUse.Contains(port)));
        }

        /// <summary>
        /// A random port between the two values for a dynamic port. Find skips ports in use on
        /// this machine (excludeLocalHost also skips its listeners on every address), and
        /// excludeAutoAdd skips ports handed out earlier in this run; the port is then kept as handed
        /// out. Returns -1 when none is left.
        /// </summary>
        public static int RandomPort(int fromValue, int toValue, bool find, bool excludeAutoAdd, bool excludeLocalHost)
        {
            lock (syncRoot)
            {
                var inUse = find || excludeLocalHost ? GetPortsInUse() : null;
                int port = PickPort(fromValue, toValue, p =>
                    SessionPorts.Contains(p)
                    || (inUse != null && inUse.Contains(p))
                    || (excludeAutoAdd && handedOutPorts.Contains(p)));

                if (port > 0 && excludeAutoAdd)
                {
                    handedOutPorts.Add(port);
                }

                return port;
            }
        }

        private static HashSet<int> GetPortsInUse()
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var ports = new HashSet<int>(properties.GetActiveTcpListeners().Select(e => e.Port));
            ports.UnionWith(properties.GetActiveTcpConnections().Select(c => c.LocalEndPoint.Port));
            ports.UnionWith(properties.GetActiveUdpListeners().Select(e => e.Port));
            return ports;
        }

        /// <summary>
        /// A port drawn at random among the ports of the range that are not excluded; -1 when there
        /// is none.
        /// </summary>
        private static int PickPort(int fromValue, int toValue, Func<int, bool> isExcluded)
        {
            fromValue = Math.Max(1, fromValue);
            toValue = Math.Min(65535, toValue);
            var candidates = Enumerable.Range(fromValue, Math.Max(0, toValue - fromValue + 1)).Where(port => !isExcluded(port)).ToArray();
            return candidates.Length == 0 ? -1 : candidates[Random.Shared.Next(candidates.Length)];
        }
    }
}
