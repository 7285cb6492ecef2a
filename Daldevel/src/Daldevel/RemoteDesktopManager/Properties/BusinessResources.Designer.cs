using System.Globalization;
using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Business texts: log messages, enum texts and entry names.
    /// Strongly typed access to BusinessResources.resx: each property reads its key for
    /// <see cref="Culture"/>, or for the current UI culture when Culture is null.
    /// </summary>
    public static class BusinessResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("Daldevel.RemoteDesktopManager.Properties.BusinessResources", typeof(BusinessResources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string CiscoVPNInstallationPathLabel => ResourceManager.GetString(nameof(CiscoVPNInstallationPathLabel), Culture);
        public static string CitrixInstallationPathApplicationName => ResourceManager.GetString(nameof(CitrixInstallationPathApplicationName), Culture);
        public static string CitrixInstallationPathLabel => ResourceManager.GetString(nameof(CitrixInstallationPathLabel), Culture);
        public static string ConnectionLogMessage_ConnectionStringViewed => ResourceManager.GetString(nameof(ConnectionLogMessage_ConnectionStringViewed), Culture);
        public static string ConnectionLogMessage_PasswordViewed => ResourceManager.GetString(nameof(ConnectionLogMessage_PasswordViewed), Culture);
        public static string ConnectionLogMessage_SensitiveDataViewed => ResourceManager.GetString(nameof(ConnectionLogMessage_SensitiveDataViewed), Culture);
        public static string ConnectionLogMessage_TypingMacroExecuted => ResourceManager.GetString(nameof(ConnectionLogMessage_TypingMacroExecuted), Culture);
        public static string ConnectionType_FileExplorer => ResourceManager.GetString(nameof(ConnectionType_FileExplorer), Culture);
        public static string CreateMyDefaultPrivateKey_MyDefaultPrivateKey => ResourceManager.GetString(nameof(CreateMyDefaultPrivateKey_MyDefaultPrivateKey), Culture);
        public static string CredentialSourceMode_MyDefault => ResourceManager.GetString(nameof(CredentialSourceMode_MyDefault), Culture);
        public static string CredentialSourceMode_PrivilegedAccount => ResourceManager.GetString(nameof(CredentialSourceMode_PrivilegedAccount), Culture);
        public static string InstallationPathApplicationsGroup => ResourceManager.GetString(nameof(InstallationPathApplicationsGroup), Culture);
        public static string LogMessage_CopiedDomainToClipboard => ResourceManager.GetString(nameof(LogMessage_CopiedDomainToClipboard), Culture);
        public static string LogMessage_CopiedNameToClipboard => ResourceManager.GetString(nameof(LogMessage_CopiedNameToClipboard), Culture);
        public static string LogMessage_CopiedOneTimePasswordToClipboard => ResourceManager.GetString(nameof(LogMessage_CopiedOneTimePasswordToClipboard), Culture);
        public static string LogMessage_CopiedPasswordToClipboard => ResourceManager.GetString(nameof(LogMessage_CopiedPasswordToClipboard), Culture);
        public static string LogMessage_CopiedSerialToClipboard => ResourceManager.GetString(nameof(LogMessage_CopiedSerialToClipboard), Culture);
        public static string LogMessage_CopiedUsernameToClipboard => ResourceManager.GetString(nameof(LogMessage_CopiedUsernameToClipboard), Culture);
        public static string LogMessage_CopiedXToClipboard => ResourceManager.GetString(nameof(LogMessage_CopiedXToClipboard), Culture);
        public static string LogMessage_DomainWasReadInPowerShell => ResourceManager.GetString(nameof(LogMessage_DomainWasReadInPowerShell), Culture);
        public static string LogMessage_PasswordWasReadInPowerShell => ResourceManager.GetString(nameof(LogMessage_PasswordWasReadInPowerShell), Culture);
        public static string LogMessage_SuppliedUsernamePasswordToWebLogin => ResourceManager.GetString(nameof(LogMessage_SuppliedUsernamePasswordToWebLogin), Culture);
        public static string LogMessage_SyncAddedConnectionX => ResourceManager.GetString(nameof(LogMessage_SyncAddedConnectionX), Culture);
        public static string LogMessage_SyncAddedItemIDConnectionX => ResourceManager.GetString(nameof(LogMessage_SyncAddedItemIDConnectionX), Culture);
        public static string LogMessage_SyncDeletedConnectionX => ResourceManager.GetString(nameof(LogMessage_SyncDeletedConnectionX), Culture);
        public static string LogMessage_SyncExpiredConnectionX => ResourceManager.GetString(nameof(LogMessage_SyncExpiredConnectionX), Culture);
        public static string LogMessage_SyncMovedConnectionXToY => ResourceManager.GetString(nameof(LogMessage_SyncMovedConnectionXToY), Culture);
        public static string LogMessage_SyncUpdatedConnectionX => ResourceManager.GetString(nameof(LogMessage_SyncUpdatedConnectionX), Culture);
        public static string LogMessage_UsedByConnectionXDestinationY => ResourceManager.GetString(nameof(LogMessage_UsedByConnectionXDestinationY), Culture);
        public static string LogMessage_UsedUsernamePasswordForLogin => ResourceManager.GetString(nameof(LogMessage_UsedUsernamePasswordForLogin), Culture);
        public static string LogMessage_UsernameWasReadInPowerShell => ResourceManager.GetString(nameof(LogMessage_UsernameWasReadInPowerShell), Culture);
        public static string MstscInstallationPathLabel => ResourceManager.GetString(nameof(MstscInstallationPathLabel), Culture);
        public static string RealVNCInstallationPathLabel => ResourceManager.GetString(nameof(RealVNCInstallationPathLabel), Culture);
        public static string RealVNCPlusInstallationPathLabel => ResourceManager.GetString(nameof(RealVNCPlusInstallationPathLabel), Culture);
        public static string SealState_Sealed => ResourceManager.GetString(nameof(SealState_Sealed), Culture);
        public static string SealState_Unsealed => ResourceManager.GetString(nameof(SealState_Unsealed), Culture);
        public static string SonicWallVPNInstallationPathLabel => ResourceManager.GetString(nameof(SonicWallVPNInstallationPathLabel), Culture);
        public static string TightVNCInstallationPathLabel => ResourceManager.GetString(nameof(TightVNCInstallationPathLabel), Culture);
        public static string UltraVNCInstallationPathLabel => ResourceManager.GetString(nameof(UltraVNCInstallationPathLabel), Culture);
    }
}
