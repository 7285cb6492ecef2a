using System.ComponentModel;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A web proxy choice: the system proxy, none, or a custom address with an optional bypass
    /// list and credentials (see ProxyManager).
    /// </summary>
    [Serializable]
    public class ProxySettings
    {
        [DefaultValue("")]
        public string Address { get; set; } = string.Empty;

        /// <summary>
        /// Host names or patterns separated by ';' that are reached without the proxy.
        /// </summary>
        [DefaultValue("")]
        public string BypassList { get; set; } = string.Empty;

        [DefaultValue(false)]
        public bool BypassOnLocal { get; set; }

        [DefaultValue("")]
        public string Domain { get; set; } = string.Empty;

        [DefaultValue("")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// 0 leaves the port out of the address.
        /// </summary>
        [DefaultValue(0)]
        public int Port { get; set; }

        [DefaultValue(ProxySettingType.Default)]
        public ProxySettingType ProxySettingType { get; set; } = ProxySettingType.Default;

        [DefaultValue("")]
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// False uses the process's default network credentials.
        /// </summary>
        [DefaultValue(false)]
        public bool UseSpecificCredential { get; set; }
    }
}
