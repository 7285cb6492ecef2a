/*
 * Declares the option contract that is resolved from the service container. Mostly read-only
 * properties expose individual settings: defaults for the FTP, web, VNC and RDP clients,
 * notification windows, ping settings and encryption. Separate objects hold the sensitive,
 * encrypted and extension options. Methods load default or saved options and back up the option
 * file. Other methods save the main, encrypted, sensitive and extension groups separately and
 * register a handler on the extension save.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="OptionService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IOptionService : IService
    {
        bool ARDUseOpenGL { get; }
        bool CheckForUpdateIncludeBeta { get; }
        AutoUpdateType CheckForUpdateType { get; }
        int CommandLineCodePage { get; }
        /// <summary>
        /// Some options can be set here, including the status report IDs, the copy parameters and
        /// the copy resolve flag.
        /// </summary>
        string[] ConnectionStatusReportSelectedStatusIDs { get; set; }
        ConnectionCopyParameters CopyOptionParameters { get; set; }
        bool CopyOptionResolveVariables { get; set; }
        FtpApplication DefaultFtpApplication { get; }
        WebBrowserApplication DefaultLogMeInApplication { get; }
        bool DefaultOpenEmbedded { get; }
        VNCType DefaultVNCApplication { get; }
        VNCSelectDisplayMode DefaultVNCSelectDisplayMode { get; }
        WebBrowserApplication DefaultWebBrowserApplication { get; }
        bool DisableAppleScript { get; }
        bool DisableExecuteTypingMacroBalloon { get; }
        bool DisableFooterMac { get; }
        /// <summary>
        /// DisableMultiThreadLoading can be set at runtime, unlike the other Disable flags in this
        /// contract.
        /// </summary>
        bool DisableMultiThreadLoading { get; set; }
        bool DisableRibbonMac { get; }
        DuoCapability DuoAutoCapability { get; set; }
        FreeRDPCodecLevel FreeRDPCodecLevel { get; }
        FreeRDPGatewayTransport FreeRDPGatewayTransport { get; }
        string GoogleAuthenticatorAccountNameOverride { get; }
        string HttpBrowserLinkerApplicationKey { get; }
        int KeePassDelay { get; }
        int LogMeInProcessTime { get; }
        int MRUPasswordPatternMaxItem { get; }
        /// <summary>
        /// All four expiry notification day counts are ints that can be set.
        /// </summary>
        int NotificationExpiringDays { get; set; }
        int NotificationExpiringPassportDays { get; set; }
        int NotificationExpiringSoftwareRenewalDays { get; set; }
        int NotificationExpiringWarrantyDays { get; set; }
        /// <summary>
        /// The offline security, encryption, extension, main and sensitive option sets are exposed
        /// as separate read-only objects.
        /// </summary>
        OfflineSecurity OfflineSecurity { get; }
        OptionEncryption OptionEncryption { get; }
        OptionExtension OptionExtension { get; }
        IOption Options { get; }
        OptionSensitive OptionSensitive { get; }
        /// <summary>
        /// OptionsLoaded can be set as well as read.
        /// </summary>
        bool OptionsLoaded { get; set; }
        PingConnectionMethod PingConnectionMethod { get; set; }
        int PingTimeout { get; set; }
        HostValue SelectHostByOption { get; set; }
        bool VNCUseOpenGL { get; }
        /// <summary>
        /// The handler is supplied as a System.EventHandler.
        /// </summary>
        void AddBeforeSaveAllOptionExtension(System.EventHandler beforeSaveAllOptionExtension);
        void BackupCurrentOptionFileName();
        void ClearLocalLicenseToken();
        bool IsDebugLevel(DebugLevel level);
        void LoadDefaultOption();
        void LoadOptions();
        /// <summary>
        /// forceSave defaults to false.
        /// </summary>
        void SaveOptions(bool forceSave = false);
        /// <summary>
        /// The encryption, extension and sensitive sets each have their own save method, apart from
        /// SaveOptions.
        /// </summary>
        void SaveOptionsEncryption();
        void SaveOptionExtension();
        void SaveOptionsSensitive();
        void SetDataSourceToDefault(System.Guid datasourceID);
    }
}
