/*
 * Option enumerations for the application, most with one or two members. Members without an
 * explicit value are numbered from zero in the order written, so the first member is also the
 * value of an unset field of that type. CertificateKeySize alone gives explicit values, which are
 * the key sizes in bits, and several of its names share one value. Inserting or reordering members
 * changes the numbers of the members after them.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum AmazonRegionEndpoint
    {
        USEast1
    }

    public enum ApplicationIntegrationMode
    {
        /// <summary>
        /// Maximize is 0, so it is the value of an unset ApplicationIntegrationMode; Integrated is
        /// 1.
        /// </summary>
        Maximize,
        Integrated
    }

    public enum AutoUpdateType
    {
        Automatic
    }

    /// <summary>
    /// RSA key size in bits.
    /// </summary>
    public enum CertificateKeySize
    {
        /// <summary>
        /// Each value is the bit count itself, so a member converts straight to a size:
        /// (int)CertificateKeySize.e_1024 is 1024.
        /// </summary>
        e_384 = 384,
        e_512 = 512,
        e_1024 = 1024,
        Key2048 = 2048,
        /// <summary>
        /// RSA2048 and e_2048 are aliases of Key2048, and all three are 2048. Parsing any of these
        /// names gives the same value, but formatting 2048 back to a name may give any one of them,
        /// so comparing names rather than values can fail.
        /// </summary>
        RSA2048 = Key2048,
        e_2048 = Key2048,
        /// <summary>
        /// No member stands for 4096: the sizes jump from 2048 to 8192, so casting 4096 gives an
        /// unnamed value that Enum.IsDefined rejects.
        /// </summary>
        e_8192 = 8192,
        e_16384 = 16384
    }

    public enum CloseAllConnectionAction
    {
        Prompt,
        CloseDashboard
    }

    public enum CompareMethod
    {
        Equals
    }

    public enum ConnectionDetailMode
    {
        Default
    }

    public enum ConnectionLogGridDateKind
    {
        Create,
        LocalTime
    }

    public enum CustomRegexMode
    {
        Default
    }

    public enum DarkThemePreference
    {
        None
    }

    public enum DateFilter
    {
        /// <summary>
        /// ThisYear is 0, so it is the value of an unset DateFilter, not All (4). The numbers don't
        /// follow the width of the range (Last24Hours is 3, Today 5), so a numeric comparison says
        /// nothing about which range is wider.
        /// </summary>
        ThisYear,
        LastMonth,
        Last7DaysAndMore,
        Last24Hours,
        All,
        Today
    }

    public enum DefaultSection
    {
        ConnectionList
    }

    public enum DoubleClickOnTabAction
    {
        Default
    }

    public enum DraggableMode
    {
        DragTowardEdge,
        HorizontalOnly
    }

    public enum DuoCapability
    {
        Default
    }

    public enum EmptyUserVaultSearchPromptForCredentials
    {
        Default
    }

    public enum EnableMalwareScanning
    {
        Default
    }

    public enum EntryTouchAction
    {
        None,
        Execute
    }

    public enum EventMessagePromptMode
    {
        Prompt
    }

    public enum FilterLocation
    {
        Bottom
    }

    public enum FtpApplication
    {
        Default
    }

    public enum GroupDashboardDisplayMode
    {
        Oldest,
        Unique
    }

    public enum HostValue
    {
        Default
    }

    public enum JumpDisplayClue
    {
        None
    }

    public enum KeePassListPromptBehavior
    {
        DontAllowQuery
    }

    public enum KeePassNameFilteringMode
    {
        MatchNameAtBeginning,
        Full
    }

    public enum KeeperCacheMode
    {
        Caller
    }

    public enum LastPassTwoFactorAuthenticationTrustMode
    {
        UntilVersionChanges
    }

    public enum LocalLogRecordType
    {
        Information,
        Error_Warning
    }

    public enum NavigationFilterMode
    {
        TreeExpansion
    }

    public enum PasswordManagerProFilterMode
    {
        PublicOnly,
        Title
    }

    public enum PowerShellExecutionMode
    {
        ExecuteUnrestricted,
        ExecutedOnLocalComputer
    }

    public enum PowerShellMode
    {
        EmbeddedTerminal,
        CommandLine
    }

    public enum PuttyApplication
    {
        Default
    }

    public enum ReconnectMode
    {
        NormalMode
    }

    public enum RemoteEventLog
    {
        Application
    }

    public enum RemoteEventType
    {
        None,
        Error_Warning
    }

    public enum RibbonTabType
    {
        Default
    }

    public enum SecretServerVersion
    {
        Version_6
    }

    public enum SessionTabBarDisplayMode
    {
        Auto,
        DisplayedOnlyWhenMultipleSession
    }

    public enum SessionToolVisibility
    {
        /// <summary>
        /// Hidden is 0, Disabled 1 and Visible 2, so an unset SessionToolVisibility is Hidden.
        /// </summary>
        Hidden,
        Disabled,
        Visible
    }

    public enum ShortcutOverlayMode
    {
        All
    }

    public enum StartupFormState
    {
        StartMinimized,
        Normal
    }

    public enum StartupOnlineState
    {
        AutoWorkOnline
    }

    public enum TeamViewerManagerDatabaseType
    {
        MSSQL
    }

    public enum TerminalCursorBlink
    {
        Blink
    }

    public enum TerminalCursorType
    {
        BarController
    }

    public enum UIElementVisibility
    {
        Minimal,
        Visible
    }

    public enum UsageProfile
    {
        Normal
    }

    public enum VideoRecorderFormat
    {
        mp4
    }

    public enum VideoRecorderFrameSize
    {
        Native,
        Disabled
    }

    public enum VideoRecorderSource
    {
        SelectedMonitor,
        Screen
    }

    public enum WaitProgressMode
    {
        Dots
    }

    public enum WindowUIStyle
    {
        Default
    }
}
