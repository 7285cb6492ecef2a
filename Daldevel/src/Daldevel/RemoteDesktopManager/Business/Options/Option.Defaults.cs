/*
 * Gives every new Option its starting settings in three layers that run in a fixed order. First,
 * auto-property initializers set values, each paired with a matching DefaultValue attribute. Next,
 * private field initializers create the empty collections and helper objects the instance owns.
 * Last, the constructor body assigns the remaining defaults from top to bottom, with a call to
 * Initialize partway through. The ComponentModel DefaultValue attribute is what XmlSerializer and
 * property grids compare against to decide a value is unchanged, so each attribute must equal its
 * initializer. Apart from DateTime.Today and the Initialize call, every value is a fixed constant
 * or a freshly created object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// Each DefaultValue attribute repeats the initializer on the next line. XmlSerializer
        /// skips writing a property whose value equals its DefaultValue, and when reading it leaves
        /// the initializer value in place if the element is absent. If the two ever differ, a
        /// setting equal to the attribute is dropped on save and comes back as the initializer. For
        /// example, attribute true with initializer false means a saved true reloads as false.
        /// </summary>
        [DefaultValue(true)]
        public bool HideAdministrationSection { get; set; } = true;
        [DefaultValue(true)]
        public bool HideAssetsSection { get; set; } = true;
        [DefaultValue(true)]
        public bool HideClearOfflineCache { get; set; } = true;
        [DefaultValue(true)]
        public bool HideCreateSubConnection { get; set; } = true;
        [DefaultValue(true)]
        public bool HideDatasourceIsOnline { get; set; } = true;
        [DefaultValue(true)]
        public bool HideDocumentationSection { get; set; } = true;
        [DefaultValue(true)]
        public bool HideEditStatusMessage { get; set; } = true;
        [DefaultValue(true)]
        public bool HideEventsSection { get; set; } = true;
        [DefaultValue(true)]
        public bool HideManagementToolsSection { get; set; } = true;
        [DefaultValue(true)]
        public bool HideMenuShallowItems { get; set; } = true;
        [DefaultValue(true)]
        public bool HideMenuSpecificSettingsItems { get; set; } = true;
        [DefaultValue(true)]
        public bool HideMyDatasourceInformation { get; set; } = true;
        [DefaultValue(true)]
        public bool HideSecuritySection { get; set; } = true;
        [DefaultValue(true)]
        public bool HideUserVaultPromptNotFoundSetting { get; set; } = true;
        [DefaultValue(true)]
        public bool HideViewEntry { get; set; } = true;
        /// <summary>
        /// Because the field is readonly, it is created once and never reassigned. The list
        /// contents can change, but anyone holding this reference keeps seeing the same instance
        /// for the life of the Option. The same holds for every readonly collection field further
        /// down.
        /// </summary>
        private readonly SortableBindingList<BaseConnectionDataSource> dataSourceList = new SortableBindingList<BaseConnectionDataSource>();
        private readonly List<string> lucidRefreshTokens = new List<string>();

        /// <summary>
        /// Starts at the AppConfig member rather than True or False, as do several DefaultBoolean
        /// and DefaultEntryAction settings below. Only the enum member is chosen here; nothing in
        /// this code turns it into a concrete on or off value.
        /// </summary>
        [DefaultValue(DefaultBoolean.AppConfig)]
        public DefaultBoolean ConnectUsingDashboardOnDoubleClick { get; set; } = DefaultBoolean.AppConfig;
        /// <summary>
        /// Empty-string defaults match their DefaultValue("") attribute, so a string the user never
        /// touches stays out of serialized output, while any non-empty value is written. The
        /// credential and two-factor strings further down follow the same pattern.
        /// </summary>
        [DefaultValue("")]
        public string DashlaneDeviceUKI { get; set; } = String.Empty;
        [DefaultValue(DefaultEntryAction.AppConfig)]
        public DefaultEntryAction DefaultGroupEntryAction { get; set; } = DefaultEntryAction.AppConfig;
        [DefaultValue(DefaultBoolean.True)]
        public DefaultBoolean DefaultRDPNetworkLevelAuthentication { get; set; } = DefaultBoolean.True;
        [DefaultValue(DefaultEntryAction.AppConfig)]
        public DefaultEntryAction DefaultSynchronizerAction { get; set; } = DefaultEntryAction.AppConfig;
        /// <summary>
        /// A plain auto-property with no range check, like every int setting in this code. Zero,
        /// negative or very large values are stored exactly as given, so any limits are up to the
        /// code that reads the value.
        /// </summary>
        [DefaultValue(10)]
        public int DaldevelAccountConnectionTimeout { get; set; } = 10;
        [DefaultValue(true)]
        public bool EnableParentUnparentDragAndDrop { get; set; } = true;

        [DefaultValue(true)]
        public bool EnableBalloonNotifications { get; set; } = true;

        [DefaultValue(DefaultBoolean.True)]
        public DefaultBoolean EnableMouseJiggler { get; set; } = DefaultBoolean.True;
        [DefaultValue(true)]
        public bool ExcludeArchived { get; set; } = true;
        [DefaultValue(1)]
        public int FrameRate { get; set; } = 1;
        [DefaultValue(true)]
        public bool IncludeEmptyFolders { get; set; } = true;
        [DefaultValue(true)]
        public bool IncludeSubConnectionsInFilter { get; set; } = true;
        [DefaultValue(true)]
        public bool CyberArkKeepAuthenticatedSessionsAlive { get; set; } = true;
        [DefaultValue("")]
        public string OfflineSafePassword { get; set; } = String.Empty;
        [DefaultValue("")]
        public string SafeDaldevelAccountApplicationPassword { get; set; } = String.Empty;
        [DefaultValue(true)]
        public bool SearchEverywhereInAdd { get; set; } = true;
        [DefaultValue(true)]
        public bool QuickSearchSearchEmbeddedTabs { get; set; } = true;
        [DefaultValue(true)]
        public bool QuickSearchSearchInGlobalVault { get; set; } = true;
        [DefaultValue(true)]
        public bool QuickSearchSearchInUserVault { get; set; } = true;
        [DefaultValue(true)]
        public bool QuickSearchSearchVaultNames { get; set; } = true;
        [DefaultValue(true)]
        public bool QuickSearchShowDetails { get; set; } = true;
        /// <summary>
        /// The property has the same name as its enum type. C# resolves
        /// RDPAuthenticationPackage.Kerberos_NTLM to the enum member both in the attribute and in
        /// the initializer, so no qualification is needed. UsageProfile and WebPrivateSessionMode
        /// below rely on the same rule.
        /// </summary>
        [DefaultValue(RDPAuthenticationPackage.Kerberos_NTLM)]
        public RDPAuthenticationPackage RDPAuthenticationPackage { get; set; } = RDPAuthenticationPackage.Kerberos_NTLM;
        [DefaultValue(SspiModuleType.Native)]
        public SspiModuleType RDPSspiModuleType { get; set; } = SspiModuleType.Native;
        [DefaultValue(true)]
        public bool SaveViewPasswordMaskPasswordState { get; set; } = true;
        [DefaultValue(ScreenSize.ScreenSize_1280x720)]
        public ScreenSize SessionRecordingResolution { get; set; } = ScreenSize.ScreenSize_1280x720;
        [DefaultValue(DefaultBoolean.AppConfig)]
        public DefaultBoolean SFTPPreserveTimestamps { get; set; } = DefaultBoolean.AppConfig;
        [DefaultValue("")]
        public string SshAlgorithmCipherString { get; set; } = String.Empty;
        [DefaultValue("")]
        public string SshAlgorithmHostKeyString { get; set; } = String.Empty;
        [DefaultValue("")]
        public string SshAlgorithmKexString { get; set; } = String.Empty;
        [DefaultValue("")]
        public string SshAlgorithmMacString { get; set; } = String.Empty;
        [DefaultValue("")]
        public string TwoFactorDuo { get; set; } = String.Empty;
        [DefaultValue("")]
        public string TwoFactorGoogleAuthenticator { get; set; } = String.Empty;
        [DefaultValue("")]
        public string TwoFactorYubiKey { get; set; } = String.Empty;
        [DefaultValue(true)]
        public bool ShowRepositoryImageInTreeView { get; set; } = true;
        private readonly SortableBindingList<string> applicationKnownCertificates = new SortableBindingList<string>();
        /// <summary>
        /// There is one dictionary per session kind, each keyed by ToolbarButtonType, so a button
        /// type maps to at most one ToolbarItem. Add throws on a repeated key, while the indexer
        /// replaces the entry. All six start empty. The global:: prefix makes Services resolve from
        /// the root namespace rather than against any nearer namespace of that name.
        /// </summary>
        [XmlIgnore] private readonly Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem> sshToolbarConfiguration = new Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem>();
        [XmlIgnore] private readonly Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem> telnetToolbarConfiguration = new Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem>();
        [XmlIgnore] private readonly Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem> powershellToolbarConfiguration = new Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem>();
        [XmlIgnore] private readonly Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem> vncToolbarConfiguration = new Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem>();
        [XmlIgnore] private readonly Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem> rdpToolbarConfiguration = new Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem>();
        [XmlIgnore] private readonly Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem> ardToolbarConfiguration = new Dictionary<ToolbarButtonType, global::Services.Android.Options.ToolbarItem>();
        [DefaultValue(DefaultBoolean.True)]
        public DefaultBoolean TerminalCommandPaletteAvailability { get; set; } = DefaultBoolean.True;

        private readonly List<OptionGlobalAddOnSettings> addOnGlobalSettings = new List<OptionGlobalAddOnSettings>();

        private readonly List<CustomInstallationPath> customInstallationPathList = new List<CustomInstallationPath>();
        private readonly List<string> connectionStatusReportSelectedStatusIDs = new List<string>();
        private readonly SortableBindingList<ApplicationToolCustom> customToolList = new SortableBindingList<ApplicationToolCustom>();
        private readonly List<string> consultedFeedbackIDList = new List<string>();
        private readonly List<string> deleteOnStartUp = new List<string>();
        private readonly List<string> dwlKeys = new List<string>();
        private readonly List<string> excludedTypes = new List<string>();
        private readonly List<CustomInstallationPath> executableOverrideList = new List<CustomInstallationPath>();
        private readonly SortableBindingList<string> filters = new SortableBindingList<string>();
        private readonly SortableBindingList<string> logMessageFilters = new SortableBindingList<string>();
        private readonly SortableBindingList<string> logOnCloseCommentsFilters = new SortableBindingList<string>();
        private readonly SortableBindingList<string> logOnOpenCommentsFilters = new SortableBindingList<string>();
        private readonly SortableBindingList<string> quickConnect = new SortableBindingList<string>();
        private readonly List<OptionReport> reports = new List<OptionReport>();
        private readonly List<LogFilter> savedLogFilterList = new List<LogFilter>();
        private readonly List<SearchItemParameters> savedSearchItemParameters = new List<SearchItemParameters>();
        private readonly List<OptionSessionTool> sessionTools = new List<OptionSessionTool>();
        private readonly List<ShortcutDefinition> shortcutDefinitions = new List<ShortcutDefinition>();
        private readonly SortableBindingList<Connection> templates = new SortableBindingList<Connection>();
        private readonly SortableBindingList<UserInfoTemplate> userTemplates = new SortableBindingList<UserInfoTemplate>();
        private readonly List<OptionVariable> variables = new List<OptionVariable>();
        /// <summary>
        /// Starts as an empty string rather than null, so reading it needs no null check unless
        /// something later assigns null.
        /// </summary>
        private string customRegex = string.Empty;
        /// <summary>
        /// Unlike the readonly lists, this field and the two after it are not readonly, so each
        /// whole object can be swapped for another. Each still starts as its own new instance, so
        /// no two Option objects share one.
        /// </summary>
        private DuplicateEntryReportConfiguration duplicateEntryReportConfiguration = new DuplicateEntryReportConfiguration();
        private List<PasswordConfiguration> passwordConfigurationTemplates = new List<PasswordConfiguration>();
        /// <summary>
        /// The object initializer runs after the PasswordConfiguration constructor. Its nine
        /// minimums of 1 therefore override whatever that constructor set, while every other member
        /// keeps its constructor value. Brackets, upper case, lower case, digits, minus, underline,
        /// space, special and high ANSI characters are each required at least once.
        /// </summary>
        private PasswordConfiguration passwordGenerator = new PasswordConfiguration
        {
            BracketsMin = 1,
            UpperCaseMin = 1,
            LowerCaseMin = 1,
            DigitsMin = 1,
            MinusMin = 1,
            UnderlineMin = 1,
            SpaceMin = 1,
            SpecialCharMin = 1,
            HighAnsiMin = 1,
        };
        [DefaultValue("")]
        public string TreeViewCultureInfo { get; set; } = string.Empty;
        [DefaultValue(UsageProfile.Normal)]
        public UsageProfile UsageProfile { get; set; } = UsageProfile.Normal;
        [DefaultValue(WebPrivateSessionMode.PrivateFile)]
        public WebPrivateSessionMode WebPrivateSessionMode { get; set; } = WebPrivateSessionMode.PrivateFile;
        [DefaultValue(true)]
        public bool ZohoVaultKeepSessionActive { get; set; } = true;

        [DefaultValue(8)]
        public int RDPMaximumMouseEventPollingFrequency { get; set; } = 8;

        /// <summary>
        /// Field and property initializers above have already run before this body starts, so their
        /// values are in place. The body then sets the remaining defaults in order, and whenever a
        /// property is assigned twice, the later assignment wins.
        /// </summary>
        public Option()
        {
            ForceRestoreWithDesktopShortcut = true;

            // Creates a fresh layout object for each Option, so changing one instance's layout
            // never affects another.
            UILayoutOption = new OptionUILayout();

            //Filter
            IncludeDocumentsInFilter = true;
            IncludeContactsInFilter = true;
            IncludeCredentialsInFilter = true;
            IncludeSessionToolsInFilter = true;
            IncludeSessionsInFilter = true;
            IncludeGroupInFilter = true;
            IncludeShortcutsInFilter = true;
            IncludeVPNInFilter = true;
            IncludeDataEntryInFilter = true;
            IncludeSyncInFilter = true;

            // Nine report flags covering expired and expiring entries, warranties, software
            // renewals and passports, plus status messages, all start on. Each is an independent
            // property.
            IncludeExpiredEntryInReport = true;
            IncludeExpiredWarrantyInReport = true;
            IncludeExpiredSoftwareRenewalInReport = true;
            IncludeStatusMessageInReport = true;
            IncludeExpiredPassportInReport = true;
            IncludeExpiringEntryInReport = true;
            IncludeExpiringWarrantyInReport = true;
            IncludeExpiringSoftwareRenewalInReport = true;
            IncludeExpiringPassportInReport = true;
            IsOnlineVPNPacketCount = 3;
            AppActivateAutoFocus = true;
            AutoFocusDashboard = true;
            AutoFocusTabOnItemSelect = true;
            AutoFocusItemOnTabSelect = true;
            ForceFullReconnectWithRDPGateway = true;

            ClipboardSecureCopyDelay = 100;
            ClipboardCopy = ClipboardCopyMethod.BasicPrefered;
            CredentialCopyOption = CredentialCopyOptionMode.Default;

            DefaultConnectionTabVisibility = DefaultBoolean.True;

            //Local Log
            LocalLogDateFilter = DateFilter.All;
            LocalLogDateUsed = true;
            LocalLogVersion = string.Empty;
            LocalLogMessage = string.Empty;
            LocalLogRecord = LocalLogRecordType.Error_Warning;

            //Log Connection
            LogConnectionDateFilter = DateFilter.All;

            LogGlobalDateFilter = DateFilter.All;

            //Open Recent
            ReOpenLastDatasource = true;

            UseDefaultRegistration = true;

            ServerRemoteManagementWebBrowserEmbedded = true;
            CurrentLanguage = "en-US";
            // Left null rather than empty, unlike the surrounding string settings. Code that reads
            // ApplicationPassword must therefore handle null, and a null string is also not equal
            // to an empty-string default when compared.
            ApplicationPassword = null;
            ApplicationPasswordEncrypt = false;
            EncryptionInfo = string.Empty;
            ApplicationLogPath = string.Empty;
            AutoUpdateSuffix = string.Empty;
            DefaultScreenShotFolder = string.Empty;
            DefaultSaveAsDocumentPath = string.Empty;
            DownloadRecordingPath = string.Empty;
            DefaultImagePath = string.Empty;
            DefaultTemplatePath = string.Empty;
            LastOpenedPlayList = string.Empty;
            RDMOUserName = string.Empty;
            SelectedNewEntryItem = string.Empty;
            CheckForUpdateVersionToSkip = string.Empty;
            AutoRefreshStateInterval = 60;
            LoadSessionToolInSessions = true;
            UseConnectionLoaderManager = true;
            ProfilerLevel = 1;
            ProfilerShowByThread = true;
            TodoFilterOption = new TodoFilterOption();
            CheckForUpdateAtStartup = true;
            PingConnectionMode = PingConnectionMode.Both;
            RDClientAdditionalParameters = string.Empty;
            RDClientInstallationPath = string.Empty;
            ErrorName = string.Empty;
            ErrorCompany = string.Empty;
            ErrorEmail = string.Empty;
            UseTempFolder = true;
            ConfirmExit = true;
            ShowSplashscreen = true;
            ShowFavoriteInConnectionList = true;
            LogConnection = LogConnectionType.EveryConnect;
            PingTimeout = 100;
            PingContinuousWaitTime = 500;
            PingConnectionMethod = PingConnectionMethod.Ping;
            // PortGeneratorFromValue and PortGeneratorToValue are set as a pair. The range 1024 to
            // 65535 runs from the first port above the well-known 0 to 1023 block up to the
            // highest TCP/UDP port number. Nothing here checks that the lower value stays below
            // the upper one if either is changed.
            PortGeneratorBoundaries = true;
            PortGeneratorFromValue = 1024;
            PortGeneratorToValue = 65535;
            ShowSubTemplateInAddEntry = true;
            BatchOpenWaitInterval = 1;
            // Seven list-size caps share the value 10. They are separate properties, so changing
            // one leaves the others at 10. The matching collections, such as filters and
            // quickConnect, are not trimmed by anything in this code.
            FilterMaxItem = 10;
            MRUMaxItem = 10;
            MRUPasswordPatternMaxItem = 10;
            QuickConnectMaxItem = 10;
            LogMessageFilterMaxItem = 10;
            LogOnOpenCommentsFilterMaxItem = 10;
            LogOnCloseCommentsFilterMaxItem = 10;
            // The trailing space and dash are part of the stored value, so whatever text follows
            // the prefix is not run into it.
            QuickConnectPrefix = "Quick connect - ";
            ScreenshotJpegQuality = 94;
            // Written as 10 * 1000, so the stored value is 10000. The expression is folded at
            // compile time and costs nothing at run time.
            OpenedConnectionAutoRefreshInterval = 10 * 1000;
            RefreshBeforeEdit = false;
            UpdateRepositoryUri = "https://daldevel.net/products.htm";
            DefaultMD5Hash = string.Empty;
            EnsureKeePassPresent = true;
            RDMOUrl = "https://cloud.daldevel.net";
            KeePassDelay = 60;
            KeePassNameFilteringMode = KeePassNameFilteringMode.Full;
            KeePassNameFilteringCaseSensitive = DefaultBoolean.AppConfig;
            KeePassFileChecking = TriStateBoolean.Disabled;
            KeepDaldevelAccountLoggedIn = true;
            TreeViewFullRowSelect = true;
            // 850 is the number of the Windows OEM Western European (DOS Latin-1) code page.
            CommandLineCodePage = 850;
            KeepOpenedOnDisconnectPingWait = 2000;
            PlayListConfirmationAtStartup = true;
            EmbeddedSplitterDistance = 310;
            TrayiconIncludeDataSources = true;
            TrayiconIncludeVaults = true;
            TrayiconIncludeFilter = true;
            TrayiconIncludeMaximize = true;
            TrayiconIncludeMRU = true;
            TrayiconIncludeOpenedSessions = true;
            TrayiconIncludePlayList = true;
            TrayiconIncludeRestore = true;
            TrayiconIncludeSessions = true;
            TrayiconIncludeQuickConnect = true;
            TrayiconIncludeExternalTools = true;
            GrabInput = true;
            QuickConnectSorted = true;
            QuickConnectType = "RDP";
            AutoCloseTabOnDisconnect = true;
            UseRDPGenericCredential = true;
            UseRDPGatewayGenericCredential = true;
            ResetNavigationPaneLayout = true;
            ResetFilterSettings = true;
            ResetQuickAccessToolBarLayout = true;
            ResetWindowsLayout = true;
            ResetTreeColumns = true;
            ResetFormsPlacement = true;
            ShowHeaderSectionPane = true;
            ShowFooterSectionPane = true;
            ShowSessionSectionPane = true;
            ShowTabbedSectionPane = true;
            ShowTabbedGroupSectionPane = true;
            ShowTabbedGroupSectionBar = true;
            ShowDashboardSectionPane = true;
            ShowTopSectionPane = true;
            ShowStatusBar = true;
            SearchEverywhereInAdd = true;
            FavoriteShowSubConnections = true;
            AutoLockTimeOut = 5;
            UseSQLConnection = true;
            ShowTabTitleInApplicationBar = true;
            ApplicationNameOverride = string.Empty;
            EmbeddedDelay = 1200;
            UseBoldFontInTreeView = true;
            CheckOpenedConnectionOnClose = true;
            CheckCheckedOutConnectionOnClose = true;
            RDPScreenSizingMode = RDPScreenSizingMode.DontResize;
            RDPVersion = RDPVersion.Version_9_0;
            RDPLogOffMethod = RDPLogOffMethod.KillProcess;
            RDPLogOffMacroType = RDPLogOffMacroType.F8;
            RDPLogOffWhenDisconnecting = DefaultBoolean.AppConfig;
            RDPKeyboardLayout = string.Empty;
            UseSmartReconnectAction = true;
            VPNExistingSessionWaitTime = 5;
            DetailsRefreshDelay = 300;
            DefaultProxy = new ProxySettings();
            // Width 320 and height 240 give a 4:3 ratio, since 320 / 240 = 4 / 3. Changing one
            // without the other changes the shape.
            VirtualMachineThumbnailHeight = 240;
            VirtualMachineThumbnailWidth = 320;
            DefaultMailToSubject = string.Empty;
            DefaultMailToBody = string.Empty;
            DefaultPlayList = string.Empty;
            TaskbarVisibility = UIElementVisibility.Visible;
            TrayiconVisibility = UIElementVisibility.Visible;
            // DateTime.Today is the local date with the time part set to midnight, read when the
            // constructor runs. Each new Option therefore records the day it was built. If the
            // object is later filled from stored settings, the stored value replaces this one.
            CreationDate = DateTime.Today;
            MultiOpenConnectionWarning = true;
            MultiOpenConnectionWarningCount = 1;
            TeamViewerManagerDatabaseInfo = string.Empty;
            TeamViewerIsIDAutoFormated = true;
            LoadSubConnectionInTreeView = true;
            ClearRDPPasswordOnDisconnect = true;
            GoogleAuthenticatorAccountNameOverride = string.Empty;
            RoboFormDevideId = string.Empty;
            AMTKVMDisplayMode = ConnectionDisplayMode.Popup;
            AMTKVMVNCType = VNCType.TightVNC;
            AMTKVMRedirectionType = IntelAMTKVMRedirectionType.WindowsNetAPI;
            DefaultVNCSelectDisplayMode = VNCSelectDisplayMode.UltraVNC;
            UseDirectXRenderingInVNC = true;
            AMTDisplayMode = ConnectionDisplayMode.Popup;
            AMTWebSecurityType = IntelAMTWebSecurityType.Any;
            AMTWebAuthMethodType = IntelAMTAuthMethodType.Any;
            DefaultAWSConsoleRegion = AmazonRegionEndpoint.USEast1;
            TrueKeyDeviceToken = string.Empty;
            TrueKeyDeviceID = string.Empty;
            SynchronizerAutomaticRefreshTimer = 10;
            CheckForServerAvailabilityRefreshTimer = 10;
            SynchronizerEnableExecution = true;
            HttpBrowserLinkerRDMPort = 19443;
            WebBrowserExtensionMode = WebBrowserExtensionMode.Always;
            ConfirmOnDragAndDropMove = true;
            // Port 7 is one of the UDP ports commonly used for Wake-on-LAN magic packets.
            WakeOnLanPort = 7;
            WakeOnLanAutoCloseMessageSeconds = 10;
            WakeOnLanAutoCloseMessage = true;
            PortScanTimeout = 5;
            IntelAMTKVMRedirectionType = IntelAMTKVMRedirectionType.WindowsNetAPI;
            OpenSessionShortcutSilent = true;
            FilterInterval = 300;
            ClearClipboardDelay = 10;
            NotificationDelay = 7;
            NotificationDontShowExpiredAfterCount = 60;
            RibbonExpanded = true;
            DefaultOpenEmbedded = true;
            ShowCredentialInTrayIcon = true;
            SelectedNewEntryNode = ItemTypeEnum.Group;
            DefaultDataEntryDisplayMode = ConnectionDisplayMode.Embedded;
            DataSourceLocation = DataSourceLocation.Appdata;
            RepositoryLocation = RepositoryLocation.DesktopSettingsFile;
            TreeViewItemHeight = 20;
            UseConnectionColorInTabText = true;
            ShowWelcomePage = true;
            ShowDataSourceNameInTreeView = true;
            LogGlobalDateUsed = true;
            LogGlobalGroupName = string.Empty;
            LogGlobalMachineName = string.Empty;
            LogGlobalMessage = string.Empty;
            LogGlobalOnOpenComments = string.Empty;
            LogGlobalOnCloseComments = string.Empty;
            LogGlobalUserName = string.Empty;

            ShowFilterDialogOnDoubleClick = true;

            IncludeKeywordInFilter = true;
            ClearFilterWhenOpeningPrivateVault = true;
            KeepSelectionOnClearFilter = true;

            LogMeInProcessTime = 400;
            DefaultCertificateCommonName = "localhost";
            DefaultCertificateKeySize = CertificateKeySize.RSA2048;

            TodoRefreshDelay = 2;
            AllowEmptyRDPPassword = true;
            DefaultRDPClientSpec = RDPClientSpec.NotSet;
            RDPDisplayMode = ConnectionDisplayMode.Embedded;
            RDPDisplayMonitor = DisplayMonitor.All;
            RDPApplicationIntegrationMode = ApplicationIntegrationMode.Integrated;
            RDPLoadAddOnsMode = DefaultBoolean.AppConfig;
            RDPReconnectOnWorkAreaMonitorChange = true;
            FreeRDPGatewayTransport = FreeRDPGatewayTransport.Auto;
            FreeRDPCodecLevel = FreeRDPCodecLevel.High;
            RDPSendInputAsUnicode = DefaultBoolean.AppConfig;
            RDPCustomWidth = 0;
            RDPCustomHeight = 0;
            AudioQualityMode = RDPAudioQualityMode.Dynamic;
            RDPTcpAcknowledgementTimeout = 9000;

            //Notification
            NotificationExpiringDays = 30;
            NotificationExpiringPassportDays = 30;
            NotificationExpiringWarrantyDays = 30;
            NotificationExpiringSoftwareRenewalDays = 30;
            NotificationTodoDueDays = 7;

            EnablePluginsInEmbeddedChrome = true;

            GroupDashboardDisplayMode = GroupDashboardDisplayMode.Unique;
            GroupDashboardDisplayMax = 250;

            // The screen buffer and the window share 192 columns, and the buffer has 4000 rows
            // against the window's 84. That leaves 3916 rows of scrollback. A Windows console
            // window cannot be larger than its buffer, so the window values must stay within the
            // buffer values.
            PowerShellBufferSizeRows = 4000;
            PowerShellBufferSizeCols = 192;
            PowerShellWindowSizeRows = 84;
            PowerShellWindowSizeCols = 192;
            PowerShellExecutionMode = PowerShellExecutionMode.ExecutedOnLocalComputer;
            PowerShellMode = PowerShellMode.CommandLine;

            TerminalFontSize = 12;

            UsePuttyActiveX = true;
            AgentConnectionTimeOut = 15;

            // Both suffix strings begin with a space, which is part of the stored value.
            // DuplicateEntrySuffixMethod picks Suffix, and the start-at format is stored alongside
            // it.
            DuplicateEntrySuffix = " - Copy";
            DuplicateEntrySuffixMethod = DuplicateEntrySuffixMethod.Suffix;
            DuplicateEntryStartAtFormat = " - 000";

            WakeOnLANBroadcastIPAddress = string.Empty;

            NavBarDefaultOpenConnectionMode = OpenConnectionMode.Default;
            CapitalizeRibbonTitles = true;
            WebBrowserExtensionMode = WebBrowserExtensionMode.Always;
            RemoteEventLog = RemoteEventLog.Application;
            RemoteEventType = RemoteEventType.Error_Warning;
            RemoteEventDateFilter = DateFilter.Today;
            CheckForUpdateType = AutoUpdateType.Automatic;
            // Runs after every assignment above, so it can read those values. The assignments
            // below run after it and replace anything it sets on the same properties, such as
            // LoginAttemptDateFilter, Terminal or Inventory.
            Initialize();
            LoginAttemptDateFilter = DateFilter.Today;
            // Terminal and Inventory each get a new object per Option, created after Initialize,
            // so neither is shared between instances.
            Terminal = new TerminalOption();
            Inventory = new InventoryOption();

            // The global:: prefix names the enum from the root namespace, which avoids confusion
            // with the identically named VideoRecorderFrameSize property in this class.
            // VideoRecorderSource and CloseAllConnectionAction below use the same form.
            VideoRecorderFrameSize = global::Daldevel.RemoteDesktopManager.VideoRecorderFrameSize.Disabled;
            VideoRecorderFrameRate = 5;
            VideoRecorderShowCursor = true;
            VideoRecorderOpenFileLocation = true;
            VideoRecorderSource = global::Daldevel.RemoteDesktopManager.VideoRecorderSource.Screen;
            ContextMenuIncludeFavorite = true;
            ContextMenuIncludePlayList = true;
            ContextMenuIncludeImportExport = true;
            ContextMenuIncludeTreeView = true;
            ContextMenuIncludeProperties = true;
            // Gives each Option its own copy-parameters object rather than leaving the property
            // null.
            CopyOptionParameters = new ConnectionCopyParameters();
            PasswordManagerProFilterMode = PasswordManagerProFilterMode.Title;
            LastPassIsDesktopMode = true;
            PromptForCredentialsOnEmptyPrivateVaultSearchResult = true;
            SearchForSimilarCredentialsOnEmptyPrivateVaultSearchResult = true;
            CloseAllConnectionAction = global::Daldevel.RemoteDesktopManager.CloseAllConnectionAction.CloseDashboard;
            FavoriteListViewShowGroups = true;
            ErrorIncludeDiagnostic = true;
            ForceLocalhostWithDynamicPort = DefaultBoolean.AppConfig;
            // Set explicitly to false, the same as a bool's default. Because this line runs after
            // Initialize, it holds even if Initialize had set the property to true.
            NewTwoFactorUpgrade = false;

            DisableUserGravatar = true;
        }
    }
}
