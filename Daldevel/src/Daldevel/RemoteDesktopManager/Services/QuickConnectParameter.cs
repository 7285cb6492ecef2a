using System.Security;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// An ad-hoc connection to open: a host and a kind ("RDP", "ARD", "VNC", "WEB", "SSH", or
    /// the name of a template), with optional credentials and settings.
    /// </summary>
    public class QuickConnectParameter
    {
        public string HostName { get; set; } = string.Empty;

        public string QuickConnectType { get; set; } = "RDP";

        public OpenConnectionMode ConnectionMode { get; set; } = OpenConnectionMode.Normal;

        /// <summary>
        /// The entry to open instead of a template; used only for template kinds.
        /// </summary>
        public Connection Connection { get; set; }

        /// <summary>
        /// A credential entry to use; when set, the user name, domain and password are ignored.
        /// </summary>
        public string CredentialID { get; set; }

        public string DynamicCredentialID { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public SecureString Password { get; set; }

        /// <summary>
        /// An RD gateway to go through (RDP).
        /// </summary>
        public string RDGateway { get; set; }

        /// <summary>
        /// Zero keeps the kind's default port.
        /// </summary>
        public int Port { get; set; }

        public string TabTitle { get; set; }
    }
}
