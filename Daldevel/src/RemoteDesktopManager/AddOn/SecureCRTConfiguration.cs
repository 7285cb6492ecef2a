using Daldevel.RemoteDesktopManager.Business;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The settings of a SecureCRT entry: either a direct SSH2 connection to a host, or a saved
    /// session (by name, optionally from a shared sessions folder).
    /// </summary>
    public class SecureCRTConfiguration : AddOnConfiguration<SecureCRTConfiguration>
    {
        public SecureCRTConnectMode ConnectMode { get; set; }

        public string Host { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public string SessionName { get; set; } = string.Empty;

        public string SharedSessionsDirectory { get; set; } = string.Empty;

        /// <summary>
        /// Open in a new tab of a running SecureCRT, titled <see cref="SessionTabName"/> when set.
        /// </summary>
        public bool NewTab { get; set; }

        public string SessionTabName { get; set; } = string.Empty;

        /// <summary>
        /// Extra command-line text appended as is.
        /// </summary>
        public string OtherParameters { get; set; } = string.Empty;
    }
}
