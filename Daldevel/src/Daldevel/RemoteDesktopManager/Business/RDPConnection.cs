/*
 * Holds an entry's RDP settings as serializable properties: sign-in identity, server addressing,
 * authentication, network and media tuning, redirection, display, reconnection, RemoteApp,
 * gateway, mouse jiggler and Azure or hosted-desktop identifiers. Only GetUserNameFull contains
 * logic. Every string property starts empty rather than null, apart from RedirectedDrives, which
 * starts null.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The remote desktop (RDP) settings of an entry, <see cref="Connection.RDP"/>.</summary>
    [Serializable]
    public class RDPConnection
    {
        public RDPType RDPType { get; set; }

        public string UserName { get; set; } = string.Empty;

        public string Domain { get; set; } = string.Empty;

        public string AlternateFullAddress { get; set; } = string.Empty;

        public string UserSpecifiedServerName { get; set; } = string.Empty;

        public bool UseRedirectionServerName { get; set; }

        public string LoadBalanceInfo { get; set; } = string.Empty;

        public string PreconnectionBlob { get; set; } = string.Empty;

        public string KDCProxyName { get; set; } = string.Empty;

        public bool RDGIsKDCProxy { get; set; }

        /// <summary>
        /// NetworkLevelAuthentication, NetworkAutoDetect, BandWidthAutoDetect, Compression and
        /// BarPinned start true, so a new instance is not the all-false state.
        /// </summary>
        public bool NetworkLevelAuthentication { get; set; } = true;

        public bool PromptCredentialOnce { get; set; }

        public bool PromptForCredsOnClient { get; set; }

        public bool PasswordContainsSCardPin { get; set; }

        public RDPNetworkConnectionType ConnectionType { get; set; }

        public bool NetworkAutoDetect { get; set; } = true;

        public bool BandWidthAutoDetect { get; set; } = true;

        public bool Compression { get; set; } = true;

        public RDPAudioQualityMode AudioQualityMode { get; set; }

        public bool AudioCaptureRedirectionMode { get; set; }

        public RDPVideoPlaybackMode VideoPlaybackMode { get; set; }

        public bool RedirectCameras { get; set; }

        /// <summary>The drives to redirect; a single "True" means all of them.</summary>
        public string[] RedirectedDrives { get; set; }

        public bool MultiMonitors { get; set; }

        /// <summary>The monitor numbers to use, e.g. "0,1".</summary>
        public string SelectedMonitors { get; set; } = string.Empty;

        public RDPScreenSizingMode ScreenSizingMode { get; set; }

        public int CustomWidth { get; set; }

        public int CustomHeight { get; set; }

        public bool BarPinned { get; set; } = true;

        /// <summary>
        /// Starts at 20, while MaxReconnectAttempts starts at 0; the two are separate settings and
        /// nothing here links them.
        /// </summary>
        public int AutoReconnectionAttempts { get; set; } = 20;

        public int MaxReconnectAttempts { get; set; }

        public bool RemoteApp { get; set; }

        public string RemoteApplicationProgram { get; set; } = string.Empty;

        public string RemoteApplicationCmdLine { get; set; } = string.Empty;

        public string GatewayHostname { get; set; } = string.Empty;

        public string GatewayAccessToken { get; set; } = string.Empty;

        public string GatewayCredentialConnectionID { get; set; } = string.Empty;

        public RDPGatewayCredentialsSource GatewayCredentialsSource { get; set; }

        public RDPGatewayProfileUsageMethod GatewayProfileUsageMethod { get; set; }

        public RDPGatewayUsageMethod GatewayUsageMethod { get; set; }

        public DefaultBoolean EnableMouseJiggler { get; set; }

        /// <summary>
        /// Starts at 60.
        /// </summary>
        public int MouseJigglerInterval { get; set; } = 60;

        public RDPMouseJigglerMethod MouseJigglerMethod { get; set; }

        public int AzureInstanceID { get; set; }

        public string AzureRoleName { get; set; } = string.Empty;

        public string AzureGeography { get; set; } = string.Empty;

        public string HostPoolId { get; set; } = string.Empty;

        public string HostPoolArmPath { get; set; } = string.Empty;

        public string WorkspaceId { get; set; } = string.Empty;

        public string ResourceProvider { get; set; } = string.Empty;

        public string DiagnosticServiceUrl { get; set; } = string.Empty;

        public string HubDiscoveryGeoUrl { get; set; } = string.Empty;

        /// <summary>The user name with its domain, "DOMAIN\user", unless it already names one.</summary>
        public string GetUserNameFull()
        {
            if (string.IsNullOrEmpty(Domain) || string.IsNullOrEmpty(UserName) || UserName.Contains('\\') || UserName.Contains('@'))
                return UserName ?? string.Empty;

            // Otherwise the two are joined with a backslash, so Domain "CORP" and UserName "alice"
            // give "CORP\alice".
            return Domain + "\\" + UserName;
        }
    }
}
