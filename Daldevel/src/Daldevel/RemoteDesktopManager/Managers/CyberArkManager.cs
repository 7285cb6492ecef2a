namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>CyberArk vault facts the options use.</summary>
    public static class CyberArkManager
    {
        /// <summary>The safes a CyberArk vault creates for its own use, left out of account lists unless the options say otherwise.</summary>
        public static string[] SystemSafes { get; } =
        {
            "System", "VaultInternal", "Notification Engine", "SharedAuth_Internal", "AccountsFeed",
            "PVWAConfig", "PVWAReports", "PVWATaskDefinitions", "PVWAPrivateUserPrefs", "PVWAPublicData",
            "PVWATicketingSystem", "PVWAUserPrefs", "PasswordManager", "PasswordManagerTemp",
            "PasswordManager_Pending", "PasswordManagerShared", "PSM", "PSMSessions", "PSMLiveSessions",
            "PSMNotifications", "PSMUniversalConnectors", "PSMUnmanagedSessionAccounts", "PSMRecordings",
            "PSMPConf", "PSMPLiveSessions", "PSMPADBridgeConf", "PSMPADBUserProfile", "PSMPADBridgeCustom",
            "AppProviderConf", "TelemetryConfig"
        };
    }
}
