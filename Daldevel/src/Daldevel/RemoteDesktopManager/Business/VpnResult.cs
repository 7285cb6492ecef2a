namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What opening a VPN gave: whether it opened, whether it was already usable, the name to close
    /// it with, and why it did not open.
    /// </summary>
    public class VpnResult
    {
        public VPNApplication Application { get; set; }

        public string ApplicationSubType { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The entry whose VPN settings were used.
        /// </summary>
        public Connection VPNConnection { get; set; }

        /// <summary>
        /// The entry the VPN was opened for.
        /// </summary>
        public Connection Owner { get; set; }

        public bool Opened { get; set; }

        /// <summary>
        /// Already usable, so no wait is needed.
        /// </summary>
        public bool Ready { get; set; }

        public int DynamicPort { get; set; } = -1;

        public DefaultBoolean ForceLocalhost { get; set; }

        public string ErrorMessage { get; set; }
    }
}
