namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The VPN settings of an entry (<see cref="Connection.VPN"/>): the VPN opened before it, or the VPN entry itself.</summary>
    [Serializable]
    public class VPNConnection
    {
        public VPNMode Mode { get; set; }

        public VPNApplication Application { get; set; }

        public string ApplicationSubType { get; set; } = string.Empty;

        public VPNCloseMode CloseMode { get; set; }

        /// <summary>Minutes after which an auto-closed VPN is closed; 0 keeps it open.</summary>
        public int CloseConnectionAfterTime { get; set; }

        public bool GoOfflineOnConnect { get; set; }

        public bool GoOnlineOnDisconnect { get; set; }

        /// <summary>Seconds to wait after the VPN closed before going back online.</summary>
        public int GoOnlineOnDisconnectDelay { get; set; }

        public string VPNName { get; set; } = string.Empty;

        /// <summary>Entries with the same group name share one opened VPN.</summary>
        public string VPNGroupName { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string Domain { get; set; } = string.Empty;

        /// <summary>The protected form of the password; this is what is stored.</summary>
        public string SafePassword { get; set; } = string.Empty;

        [System.Xml.Serialization.XmlIgnore]
        public string Password
        {
            get => Connection.Unprotect(SafePassword);
            set => SafePassword = Connection.Protect(value);
        }

        public string VPNCredentialConnectionID { get; set; } = string.Empty;

        public string PrivateVaultSearchString { get; set; } = string.Empty;

        public string VPNLinkWindowsID { get; set; } = string.Empty;

        public string ExistingGatewayID { get; set; } = string.Empty;

        public string ExistingSessionID { get; set; } = string.Empty;

        /// <summary>Seconds to wait after an existing session opened; -1 takes the option's value.</summary>
        public int ExistingSessionWaitTime { get; set; } = -1;

        public VPNConnectionWaitType VPNConnectionWaitType { get; set; }

        public string WaitVPNCustomMessage { get; set; } = string.Empty;

        public bool UseDynamicPort { get; set; }

        public DefaultBoolean ForceLocalhostWithDynamicPort { get; set; }

        public bool UseAdapterToDetectOpened { get; set; }

        public string PingCustomHost { get; set; } = string.Empty;

        public int PingCustomPort { get; set; }

        public string AzureSubscriptionID { get; set; } = string.Empty;

        public int AzureSubscriptionIDResourceMode { get; set; }

        public string AzureResourceGroup { get; set; } = string.Empty;

        public int AzureResourceGroupResourceMode { get; set; }

        public VPNConnection Clone() => XmlCopy.Of(this);
    }
}
