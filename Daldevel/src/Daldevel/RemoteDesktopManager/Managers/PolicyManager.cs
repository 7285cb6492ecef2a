namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The policies an administrator sets for the application. No policy is set until the host
    /// hands one in, so every restriction starts off.
    /// </summary>
    public static class PolicyManager
    {
        public static Policy Policy { get; set; } = new Policy();
    }

    /// <summary>
    /// Administrator policies; each flag turns a restriction on.
    /// </summary>
    public class Policy
    {
        /// <summary>
        /// 0 keeps the user's option, 1 forces server certificate revocation checks on, 2 off.
        /// </summary>
        public int CheckForServerCertificateRevocation { get; set; }

        public bool DisableLocalDriveSharing { get; set; }

        public bool DisableMyPersonalCredentials { get; set; }

        public bool DisableMyPersonalPrivateKey { get; set; }

        public bool DisableMyPrivilegedAccount { get; set; }

        public bool DisableOpenWithParameters { get; set; }

        public bool ForceApplicationMFA { get; set; }

        public bool NoInternetConnection { get; set; }

        public bool OnlyAllowCredentialsInPrivateVault { get; set; }
    }
}
