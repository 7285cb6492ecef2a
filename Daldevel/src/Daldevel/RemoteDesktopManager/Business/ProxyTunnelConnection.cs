namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The proxy an entry's traffic goes through (<see cref="Connection.ProxyTunnel"/>).</summary>
    [Serializable]
    public class ProxyTunnelConnection
    {
        public bool Enabled { get; set; }

        public string Host { get; set; } = string.Empty;

        public int Port { get; set; }

        public string UserName { get; set; } = string.Empty;

        /// <summary>The protected form of the password; this is what is stored.</summary>
        public string SafePassword { get; set; } = string.Empty;

        public ProxyTunnelConnection Clone() => XmlCopy.Of(this);
    }
}
