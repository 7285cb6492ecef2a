/*
 * Declares the shared enumerations used across settings and actions. Most rely on implicit
 * numbering from zero in declaration order, so inserting or reordering members shifts the numeric
 * values of those after. DefaultBoolean and OpenConnectionMode give explicit values with several
 * names sharing one value, and ProfilerLevel is a flags set.
 */
using System;

namespace Daldevel.RemoteDesktopManager
{
    public enum AddEntryMode
    {
        AutoDetect,
        Popup
    }

    public enum AfterConnectionMacroMode
    {
        FetchScript,
        UseMacro
    }

    public enum ApplicationPlatform
    {
        Android
    }

    public enum ApplicationSource
    {
        RemoteDesktopManager
    }

    /// <summary>
    /// Rdm is 0 and RemoteDesktopManager is 3; these are distinct values, not aliases.
    /// </summary>
    public enum ApplicationType
    {
        Rdm,
        Agent,
        HubImporter,
        RemoteDesktopManager
    }

    public enum AutoDisconnectState
    {
        Manual
    }

    public enum BeforeConnectionPowerOnMode
    {
        None,
        WakeOnLan
    }

    /// <summary>
    /// None is 0, so an unset field reads as None.
    /// </summary>
    public enum ClipboardCopyMethod
    {
        None,
        Secure,
        BasicPrefered,
        Legacy
    }

    public enum ConnectionDisplayMode
    {
        Application,
        External,
        Undocked,
        Popup,
        Embedded,
        Tab
    }

    public enum ConnectionEditMode
    {
        Undefined,
        Application
    }

    public enum ConnectionEventType
    {
        None,
        Command,
        Script,
        PowerShell,
        Prompt,
        ExecuteConnection,
        CopyToClipboard
    }

    /// <summary>
    /// Unknown is 0, so an unset status reads as Unknown rather than IsNotAvailable.
    /// </summary>
    public enum ConnectionIsAvailable
    {
        Unknown,
        NotSupported,
        IsAvailable,
        IsNotAvailable
    }

    public enum ConnectionLogCloseMode
    {
        All,
        None
    }

    /// <summary>
    /// None is 0, so an unset message reads as None.
    /// </summary>
    public enum ConnectionLogMessage
    {
        None,
        PasswordViewed,
        ConnectionStringViewed,
        CopyCustomData,
        CopyCustomField,
        CopyUserName,
        CopyOneTimePassword,
        ExecuteTypingMacro,
        SensitiveDataViewed
    }

    public enum ConnectionOverrideMode
    {
        Undefined
    }

    public enum ConnectionLogUserType
    {
        DisplayName
    }

    public enum ConnectionRootType
    {
        Default,
        Group,
        Credential,
        Session
    }

    public enum ConnectionSettingsCategory
    {
        None,
        RemoteDesktopManager,
        General,
        SessionHistory,
        SessionHistory2016,
        ActiveSessions,
        RemoteManagement,
        ActiveDirectory,
        RemoteMonitoring,
        Vnc,
        WayDroid
    }

    public enum CredentialCopyOptionMode
    {
        Default,
        Password
    }

    public enum CredentialRepositoryDestination
    {
        UI,
        LocalCredentialRepository,
        VPN
    }

    public enum CredentialResolveMode
    {
        None,
        ShowWindow,
        Resolve,
        ForceRefresh
    }

    public enum CustomFieldType
    {
        Password,
        Text
    }

    public enum DebugLevel
    {
        Http,
        HighDetail,
        Info,
        Connection,
        Debug
    }

    /// <summary>
    /// A yes/no setting that can also defer to the application or data source setting (Default and
    /// its spellings).
    /// </summary>
    public enum DefaultBoolean
    {
        Default = 0,
        /// <summary>
        /// AppConfig, Undefined, Unset, None and Auto all equal Default, which is 0. A
        /// zero-initialized field such as VpnResult.ForceLocalhost therefore reads as Default, and
        /// ToString may print any of these names.
        /// </summary>
        AppConfig = Default,
        Undefined = Default,
        Unset = Default,
        None = Default,
        Auto = Default,
        /// <summary>
        /// True is 1 and False is 2, so casting a bool's 0 or 1 gives Default or True, never False.
        /// </summary>
        True = 1,
        Enabled = True,
        False = 2,
        Disabled = False
    }

    public enum DefaultEntryAction
    {
        NotSpecified,
        AppConfig,
        Associated,
        AssociatedView,
        Embedded,
        OneTimePassword,
        Password,
        UserName,
        Serial,
        Open,
        Synchronize,
        Connect,
        OpenInTab
    }

    public enum DescriptionMode
    {
        Url,
        RichText,
        Text,
        Rtf
    }

    public enum EmailAuthenticationType
    {
        None
    }

    public enum ExecuteMacroScriptMode
    {
        FetchgScriptFromToolTip
    }

    public enum FeatureType
    {
        Events
    }

    public enum Gender
    {
        None
    }

    public enum ILOVersion
    {
        Default,
        Version2
    }

    public enum ImageEffect
    {
        None
    }

    public enum ImageSizeType
    {
        SmallImage,
        LargeImage
    }

    public enum InventoryAttributeFormat
    {
        FileSize
    }

    public enum LastPassModeType
    {
        Default,
        Redirection
    }

    public enum LocalLogType
    {
        Default
    }

    public enum MacroScriptToolVisibility
    {
        Never,
        Always
    }

    public enum MandatoryPropertyLengthResult
    {
        MinimumLengthExceed,
        MaximumLengthExceed,
        RangeLengthExceed,
        FixedLengthValidation
    }

    public enum OpenConnectionMode
    {
        /// <summary>
        /// None is 0 and Default is 1, so a zero-initialized field is None, not Default.
        /// </summary>
        None = 0,
        Default = 1,
        OpenInTab = 2,
        /// <summary>
        /// InNewTab is OpenInTab, both 2; the remaining members run from 3 to 17 without gaps.
        /// </summary>
        InNewTab = OpenInTab,
        Normal = 3,
        DisguisedAs = 4,
        ConsoleDisguisedAs = 5,
        SendActionStartup = 6,
        Console = 7,
        Embedded = 8,
        View = 9,
        OneTimePassword = 10,
        Password = 11,
        UserName = 12,
        CopySerial = 13,
        ReadOnly = 14,
        Edit = 15,
        Sync = 16,
        Connect = 17
    }

    /// <summary>
    /// TryAnyMethod is 0 and Auto is 3, so an unset value means TryAnyMethod, not Auto.
    /// </summary>
    public enum PingConnectionMethod
    {
        TryAnyMethod,
        Ping,
        PortScan,
        Auto,
        Tcp
    }

    public enum PingConnectionMode
    {
        Multiple,
        Both,
        Disabled
    }

    public enum ProductNames
    {
        Rdm
    }

    [Flags]
    public enum ProfilerLevel
    {
        /// <summary>
        /// Because None is 0, HasFlag(None) is true for every value; test VERBOSE with a bitwise
        /// and.
        /// </summary>
        None = 0,
        VERBOSE = 1
    }

    public enum ProtocolHandlerAction
    {
        Open
    }

    public enum ProtocolHandlerExecuteAction
    {
        CopyCustomField1,
        CopyCustomField2,
        CopyCustomField3,
        CopyCustomField4,
        CopyCustomField5,
        CopyUsername
    }

    public enum RiskyEvents
    {
        None,
        PromptUser,
        UserConfigured,
        Enable
    }

    public enum SSHGatewayMode
    {
        None,
        UseApplicationSettings
    }

    public enum SecurityManagementOpenMode
    {
        Default
    }

    public enum SynchronizeDocumentToOfflineMode
    {
        Always
    }

    public enum TemplatePortSource
    {
        Default,
        FromConnection,
        FromTemplate
    }

    /// <summary>
    /// Unset is 0, True 1 and Disabled 2, matching DefaultBoolean's Default, True and False
    /// numbers. Here the third state is named Disabled.
    /// </summary>
    public enum TriStateBoolean
    {
        Unset,
        True,
        Disabled
    }

    public enum TwoFactorAuthenticationType
    {
        None,
        DuoSecurity,
        GoogleAuthenticator,
        Yubikey
    }

    public enum VPNCloseMode
    {
        Auto,
        AfterXConnections,
        AfterSynchronization,
        AfterSynchronizationConfirm
    }

    public enum VPNConnectionWaitType
    {
        None,
        WaitVPNReady
    }

    public enum VPNMode
    {
        /// <summary>
        /// None is 0, the value of an unset field.
        /// </summary>
        None,
        Exclusive,
        Inherited
    }

    public enum ViewMode
    {
        Embedded
    }

    public enum WarningStateColor
    {
        Error,
        Warning,
        Danger
    }

    public enum WebBrowserApplication
    {
        Default,
        Embedded,
        InternetExplorer
    }

    public enum WebBrowserExtensionMode
    {
        None,
        Default,
        Always,
        Full,
        Auto
    }

    /// <summary>
    /// Yes is 0, so WebConnection.PrivateSessionMode reads as Yes until set, whatever the separate
    /// PrivateSession flag holds.
    /// </summary>
    public enum WebPrivateSessionMode
    {
        Yes,
        No,
        PrivateFile
    }

    public enum WifiSecurity
    {
        None
    }

    public enum WindowsUITheme
    {
        Light,
        Black
    }
}
