/*
 * Value kinds for data sources, proxies, sign-in results and vaults; members without explicit
 * numbers count up from 0 in declaration order, so the first member is each kind's default.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum BackupConnectionType
    {
        UnknownOrBlank,
        Online
    }

    public enum DataSourceLocation
    {
        Local,
        Appdata
    }

    /// <summary>
    /// Each member keeps its explicit number whatever the order; DVLS, HUB and HUBPERSONAL share a
    /// number with the member above them, so ToString may return either name.
    /// </summary>
    public enum DataSourceType
    {
        SQLITE = 0,
        RDM = 1,
        Enterprise = 2,
        DVLS = Enterprise,
        Hub = 3,
        HUB = Hub,
        HubDataEntry = 4,
        HUBPERSONAL = HubDataEntry,
        HUBCONTAINER = 5,
        BrowserData = 6,
        SecretServerQuickTool = 7,
        XML = 8,
        SQLServer = 9,
        MySQL = 10,
        MariaDB = 11,
        FTP = 12,
        SFTP = 13,
        WebDav = 14,
        AmazonS3 = 15,
        Dropbox = 16,
        GoogleDrive = 17,
        Online = 18,
        OnlineDrive = 19
    }

    public enum MajorVersionMismatchMode
    {
        Restrictive
    }

    /// <summary>
    /// Default uses the system proxy settings, Disabled uses no proxy and Custom the manual
    /// settings.
    /// </summary>
    public enum ProxySettingType
    {
        /// <summary>
        /// Each setting has two names with one value, so parsing either name gives the same number.
        /// </summary>
        Default = 0,
        SystemSettings = Default,
        Disabled = 1,
        NoProxy = Disabled,
        Custom = 2,
        ManualSettings = Custom
    }

    public enum RDMOLoginResult
    {
        Success,
        UserLocked,
        UserNotFound,
        UserNotApproved,
        InvalidDataSource
    }

    public enum RepositoryLocation
    {
        Internet,
        DesktopSettingsFile
    }

    public enum VaultMode
    {
        Parent,
        Structured
    }

    public enum VaultRootLabel
    {
        Default
    }

    public enum VaultType
    {
        Default,
        SharedCommon,
        SharedTeam,
        BuiltIn,
        Local
    }
}
