namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How to test whether a host answers: by ping, by a port scan, or by either (Auto picks the
    /// scan when a port is given).
    /// </summary>
    public class IsOnlineParameter
    {
        public string Host { get; set; } = string.Empty;

        public int Port { get; set; }

        public PingConnectionMethod Method { get; set; } = PingConnectionMethod.Auto;

        public int PacketCount { get; set; } = 1;

        /// <summary>
        /// The address the host name resolved to, once known; reset when the host changes.
        /// </summary>
        public string ResolvedHostIP { get; set; }
    }

    public static class IsOnlineParameterExtensions
    {
        /// <summary>
        /// The test of an entry's host and port.
        /// </summary>
        public static IsOnlineParameter ToIsOnlineParameter(this Connection connection)
        {
            return new IsOnlineParameter
            {
                Host = connection.Host ?? string.Empty,
                Port = connection.HostPort > 0 ? connection.HostPort : 0
            };
        }
    }
}
