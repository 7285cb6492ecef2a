namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A VPN connection a VPN client reports as open, whether or not this application opened it.
    /// </summary>
    public class OpenedConnection
    {
        public OpenedConnection(string name, VPNApplication application)
        {
            Name = name ?? string.Empty;
            Application = application;
        }

        /// <summary>
        /// The name the VPN client knows the connection by.
        /// </summary>
        public string Name { get; }

        public VPNApplication Application { get; }
    }
}
