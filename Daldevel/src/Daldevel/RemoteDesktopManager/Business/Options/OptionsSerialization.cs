/*
 * Holds part of the application's saved settings as public properties of the partial Option class,
 * shaped for XmlSerializer. Most properties are auto-properties whose DefaultValue attribute tells
 * the serializer to leave out the element when the current value equals it. The attribute does not
 * assign the value, so a property reads as its CLR default (0, false, null or the first enum
 * member) until something else sets it. Collections sit in private backing fields and are exposed
 * twice: once as an XmlIgnore live view for callers and once as an array property that the
 * serializer reads and writes. Both views share the same backing list, so edits made through the
 * live view are what the next save writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// Like the other DefaultValue properties here, the 1 only affects serialization. When the
        /// property equals it, XmlSerializer writes no element. On load, a missing element leaves
        /// whatever value the object already held.
        /// </summary>
        [DefaultValue(1)]
        public int MultiOpenConnectionWarningCount { get; set; }

        [DefaultValue(OpenConnectionMode.InNewTab)]
        public OpenConnectionMode NavBarDefaultOpenConnectionMode { get; set; }

        [DefaultValue(false)]
        public bool NetworkScanEditImported { get; set; }

        [DefaultValue(false)]
        public bool NewTwoFactorUpgrade { get; set; }

        [DefaultValue(false)]
        public bool NoInternetConnection { get; set; }

        [DefaultValue(7)]
        public int NotificationDelay { get; set; }

        [DefaultValue(false)]
        public bool NotificationDontShowExpiredAfter { get; set; }

        [DefaultValue(60)]
        public int NotificationDontShowExpiredAfterCount { get; set; }

        [DefaultValue(30)]
        public int NotificationExpiringDays { get; set; }

        [DefaultValue(30)]
        public int NotificationExpiringPassportDays { get; set; }

        [DefaultValue(30)]
        public int NotificationExpiringSoftwareRenewalDays { get; set; }

        [DefaultValue(30)]
        public int NotificationExpiringWarrantyDays { get; set; }

        [DefaultValue(7)]
        public int NotificationTodoDueDays { get; set; }

        /// <summary>
        /// An enum default is compared by member, so only a different member is written.
        /// XmlSerializer writes it as the member's name, not its number.
        /// </summary>
        [DefaultValue(OfflineEngineType.SqlServerCompact)]
        public OfflineEngineType OfflineEngineType { get; set; }

        [DefaultValue(false)]
        public bool OfflineNtfsEncryption { get; set; }

        [DefaultValue(10000)]
        public int OpenedConnectionAutoRefreshInterval { get; set; }

        [DefaultValue(true)]
        public bool OpenSessionShortcutSilent { get; set; }

        /// <summary>
        /// XmlSerializer writes a byte array as base64 text. With a null default, only an assigned
        /// array produces an element.
        /// </summary>
        [DefaultValue(null)]
        public byte[] OptionEncryptionPacked { get; set; }

        [DefaultValue(null)]
        public byte[] OptionSensitivePacked { get; set; }

        /// <summary>
        /// Has no DefaultValue, so XmlSerializer writes it on every save, whether it is true or
        /// false.
        /// </summary>
        public bool OptionsLoaded { get; set; }

        /// <summary>
        /// The getter and setter pass the field through unchanged. A caller holding the returned
        /// list edits the stored templates directly, and assigning null stores null.
        /// </summary>
        public List<PasswordConfiguration> PasswordConfigurationTemplates
        {
            get => passwordConfigurationTemplates;
            set => passwordConfigurationTemplates = value;
        }

        /// <summary>
        /// Passes the field through like the templates list: the returned object is the stored
        /// instance, not a copy.
        /// </summary>
        public PasswordConfiguration PasswordGenerator
        {
            get => passwordGenerator;
            set => passwordGenerator = value;
        }

        [DefaultValue(PasswordManagerProFilterMode.PublicOnly)]
        public PasswordManagerProFilterMode PasswordManagerProFilterMode { get; set; }

        /// <summary>
        /// Installation path defaults are empty strings, so an empty path is left out of the XML
        /// and any non-empty path is written.
        /// </summary>
        [DefaultValue("")]
        public string PasswordVaultManagerInstallationPath { get; set; }

        [DefaultValue("")]
        public string PCAnywhereInstallationPath { get; set; }

        [DefaultValue("")]
        public string PCAnywherePath { get; set; }

        [DefaultValue(false)]
        public bool PersonalApplyFilter { get; set; }

        [DefaultValue(false)]
        public bool PingBeforeLoadFromInventory { get; set; }

        [DefaultValue(PingConnectionMethod.TryAnyMethod)]
        public PingConnectionMethod PingConnectionMethod { get; set; }

        [DefaultValue(PingConnectionMode.Multiple)]
        public PingConnectionMode PingConnectionMode { get; set; }

        [DefaultValue(false)]
        public bool PingContinuousUndocked { get; set; }

        [DefaultValue(500)]
        public int PingContinuousWaitTime { get; set; }

        [DefaultValue(100)]
        public int PingTimeout { get; set; }

        [DefaultValue(true)]
        public bool PlayListConfirmationAtStartup { get; set; }

        [DefaultValue(false)]
        public bool PlayListDisableCountWarningOnOpen { get; set; }

        [DefaultValue(true)]
        public bool PortGeneratorBoundaries { get; set; }

        [DefaultValue(1024)]
        public int PortGeneratorFromValue { get; set; }

        [DefaultValue(false)]
        public bool PortGeneratorIncludePortsUsedInSessions { get; set; }

        [DefaultValue(false)]
        public bool PortGeneratorIncludeRegisteredPorts { get; set; }

        [DefaultValue(false)]
        public bool PortGeneratorIncludeWellKnownPorts { get; set; }

        [DefaultValue(65535)]
        public int PortGeneratorToValue { get; set; }

        [DefaultValue(5)]
        public int PortScanTimeout { get; set; }

        [DefaultValue(192)]
        public int PowerShellBufferSizeCols { get; set; }

        [DefaultValue(4000)]
        public int PowerShellBufferSizeRows { get; set; }

        [DefaultValue(PowerShellExecutionMode.ExecuteUnrestricted)]
        public PowerShellExecutionMode PowerShellExecutionMode { get; set; }

        [DefaultValue("")]
        public string PowerShellInstallationPath { get; set; }

        [DefaultValue(PowerShellMode.EmbeddedTerminal)]
        public PowerShellMode PowerShellMode { get; set; }

        [DefaultValue(192)]
        public int PowerShellWindowSizeCols { get; set; }

        [DefaultValue(84)]
        public int PowerShellWindowSizeRows { get; set; }

        [DefaultValue(false)]
        public bool ProfilerIncludeTimestamp { get; set; }

        [DefaultValue(1)]
        public int ProfilerLevel { get; set; }

        [DefaultValue(true)]
        public bool ProfilerShowByThread { get; set; }

        [DefaultValue(false)]
        public bool PromptDataSourceOnStartUp { get; set; }

        [DefaultValue(true)]
        public bool PromptForCredentialsOnEmptyPrivateVaultSearchResult { get; set; }

        [DefaultValue(false)]
        public bool PromptForOfflineAccess { get; set; }

        [DefaultValue(false)]
        public bool PromptOnboardingOnStartUp { get; set; }

        [DefaultValue("")]
        public string PSExecInstallationPath { get; set; }

        [DefaultValue("")]
        public string PuttyInstallationPath { get; set; }

        /// <summary>
        /// The live sortable list that callers use. XmlIgnore is needed because the serializer
        /// would otherwise also process a get-only collection property, writing the entries twice.
        /// With it, the entries reach the XML only through QuickConnectArray.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> QuickConnect
        {
            get { return quickConnect; }
        }

        public string[] QuickConnectArray
        {
            get
            {
                // Collects the entries that pass the blank check below; it becomes the returned
                // array.
                var emptyItems = new List<string>();

                foreach (var item in QuickConnect)
                {
                    // Trim removes surrounding whitespace, so an entry made only of spaces counts
                    // as empty and is skipped. For example, {"srv1", "  "} comes back as {"srv1"}.
                    if (string.IsNullOrEmpty(StringUtils.NullToEmpty(item).Trim()))
                        continue;

                    emptyItems.Add(item);
                }

                return emptyItems.ToArray();
            }
            set
            {
                // The setter replaces the contents rather than merging: existing entries are
                // cleared first. Assigning null therefore leaves the list empty.
                quickConnect.Clear();

                if (value == null)
                    return;

                // Incoming entries are added as given, without the getter's blank check. Blank
                // entries read from the file stay in the live list until the next save drops them.
                foreach (var item in value)
                    quickConnect.Add(item);
            }
        }

        [DefaultValue(10)]
        public int QuickConnectMaxItem { get; set; }

        [DefaultValue("Quick connect - ")]
        public string QuickConnectPrefix { get; set; }

        [DefaultValue(true)]
        public bool QuickConnectSorted { get; set; }

        [DefaultValue("RDP")]
        public string QuickConnectType { get; set; }

        [DefaultValue(false)]
        public bool QuickSearchLaunchOnEnter { get; set; }

        [DefaultValue(false)]
        public bool QuickSearchUseSearchOperators { get; set; }

        [DefaultValue("")]
        public string RadminInstallationPath { get; set; }

        [DefaultValue("")]
        public string RDClientAdditionalParameters { get; set; }

        [DefaultValue("")]
        public string RDClientInstallationPath { get; set; }

        [DefaultValue(false)]
        public bool RDMOAutomaticSignIn { get; set; }

        /// <summary>
        /// The getter returns the default address whenever the backing field is null or empty.
        /// Assigning "" or never loading a value still yields that address. A saved value equal to
        /// the default is left out, is never reloaded, and so reads back the same way.
        /// </summary>
        [DefaultValue("https://cloud.vendor.example")]
        public string RDMOUrl { get { return string.IsNullOrEmpty(rdmoUrl) ? "https://cloud.vendor.example" : rdmoUrl; } set { rdmoUrl = value; } }

        [DefaultValue("")]
        public string RDMOUserName { get; set; }

        [DefaultValue(ApplicationIntegrationMode.Maximize)]
        public ApplicationIntegrationMode RDPApplicationIntegrationMode { get; set; }

        [DefaultValue(AuthentificationLevel.NoAuthentification)]
        public AuthentificationLevel RDPAuthenticationLevel { get; set; }

        /// <summary>
        /// The custom width and height both default to 0, so an unset pair adds nothing to the XML.
        /// </summary>
        [DefaultValue(0)]
        public int RDPCustomHeight { get; set; }

        [DefaultValue(0)]
        public int RDPCustomWidth { get; set; }

        [DefaultValue(false)]
        public bool RDPDisableRunDialogCheck { get; set; }

        [DefaultValue(ConnectionDisplayMode.Application)]
        public ConnectionDisplayMode RDPDisplayMode { get; set; }

        [DefaultValue(DisplayMonitor.AllDisplay)]
        public DisplayMonitor RDPDisplayMonitor { get; set; }

        [DefaultValue(ScreenSize.ScreenSize)]
        public ScreenSize RDPDisplaySize { get; set; }

        [DefaultValue("")]
        public string RDPKeyboardLayout { get; set; }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean RDPLoadAddOnsMode { get; set; }

        [DefaultValue(false)]
        public bool RDPLogOffDisableOnMultipleSelection { get; set; }

        [DefaultValue(RDPLogOffMacroType.LogOffLogonConsole)]
        public RDPLogOffMacroType RDPLogOffMacroType { get; set; }

        [DefaultValue(RDPLogOffMethod.MicrosoftTS)]
        public RDPLogOffMethod RDPLogOffMethod { get; set; }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean RDPLogOffWhenDisconnecting { get; set; }

        [DefaultValue(false)]
        public bool RDPOpenPromptCredentialHandleByHost { get; set; }

        [DefaultValue(ReconnectMode.NormalMode)]
        public ReconnectMode RDPReconnectMode { get; set; }

        [DefaultValue(true)]
        public bool RDPReconnectOnWorkAreaMonitorChange { get; set; }

        [DefaultValue(RDPScreenSizingMode.FitAnyWindowSizes)]
        public RDPScreenSizingMode RDPScreenSizingMode { get; set; }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean RDPSendInputAsUnicode { get; set; }

        [DefaultValue(9000)]
        public int RDPTcpAcknowledgementTimeout { get; set; }

        [DefaultValue(RDPVersion.DotNet80)]
        public RDPVersion RDPVersion { get; set; }

        [DefaultValue(false)]
        public bool ReconnectOnDoubleClick { get; set; }

        [DefaultValue(false)]
        public bool RedirectLicenseToStaging { get; set; }

        [DefaultValue(false)]
        public bool RedirectCrmToStaging { get; set; }

        [DefaultValue(false)]
        public bool RedirectStoreToStaging { get; set; }

        [DefaultValue(false)]
        public bool RefreshBeforeEdit { get; set; }

        [DefaultValue("")]
        public string RemoteAssistanceInstallationPath { get; set; }

        [DefaultValue(DateFilter.Last24Hours)]
        public DateFilter RemoteEventDateFilter { get; set; }

        [DefaultValue(RemoteEventLog.Application)]
        public RemoteEventLog RemoteEventLog { get; set; }

        [DefaultValue(RemoteEventType.None)]
        public RemoteEventType RemoteEventType { get; set; }

        [DefaultValue(true)]
        public bool ReOpenLastDatasource { get; set; }

        public OptionReport[] ReportsArray
        {
            // Each call returns a new array, so changing the returned array does not change the
            // stored reports.
            get { return reports.ToArray(); }
            set
            {
                // Clears before adding, so the loaded array replaces the old reports. A null array
                // leaves none.
                reports.Clear();

                if (value == null)
                    return;

                reports.AddRange(value);
            }
        }

        [DefaultValue(RepositoryLocation.Internet)]
        public RepositoryLocation RepositoryLocation { get; set; }

        [DefaultValue(true)]
        public bool ResetFilterSettings { get; set; }

        [DefaultValue(true)]
        public bool ResetFormsPlacement { get; set; }

        [DefaultValue(true)]
        public bool ResetNavigationPaneLayout { get; set; }

        [DefaultValue(true)]
        public bool ResetQuickAccessToolBarLayout { get; set; }

        [DefaultValue(true)]
        public bool ResetTreeColumns { get; set; }

        [DefaultValue(true)]
        public bool ResetWindowsLayout { get; set; }

        [DefaultValue(true)]
        public bool RibbonExpanded { get; set; }

        [DefaultValue("")]
        public string RoboFormDevideId { get; set; }

        [DefaultValue("")]
        public string SafariInstallationPath { get; set; }

        /// <summary>
        /// Serialization view of SavedLogFilterList. Its getter and setter treat nulls differently.
        /// </summary>
        public LogFilter[] SavedLogFilterArray
        {
            get
            {
                var items = new List<LogFilter>();

                // Null entries are dropped on the way out, so a list holding {a, null, b} is
                // written as {a, b}.
                foreach (var item in SavedLogFilterList)
                    if (item != null)
                        items.Add(item);
                return items.ToArray();
            }

            set
            {
                // Clears and then copies every incoming element, null included. A null array
                // leaves the list empty.
                savedLogFilterList.Clear();

                if (value == null)
                    return;

                foreach (var item in value)
                    savedLogFilterList.Add(item);
            }
        }

        /// <summary>
        /// The live list shared with SavedLogFilterArray. XmlIgnore keeps it out of the XML so each
        /// filter is written once.
        /// </summary>
        [XmlIgnore]
        public List<LogFilter> SavedLogFilterList
        {
            get { return savedLogFilterList; }
        }

        public string[] ConsultedFeedbackIDArray
        {
            get
            {
                var items = new List<string>();

                // Skips null and empty IDs. Nothing is trimmed here, so unlike QuickConnectArray a
                // whitespace-only ID is kept.
                foreach (var item in ConsultedFeedbackIDList)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        items.Add(item);
                    }
                }
                return items.ToArray();
            }

            set
            {
                // Clears first, so the loaded IDs replace the previous ones. A null array leaves
                // the list empty.
                consultedFeedbackIDList.Clear();

                if (value == null)
                    return;

                foreach (var item in value)
                {
                    // The Contains check drops duplicates while loading, so {"a", "a", "b"}
                    // becomes {"a", "b"}. Each check scans the whole list, so the work grows with
                    // the square of the ID count. Only this setter removes duplicates; adds made
                    // through ConsultedFeedbackIDList are not checked.
                    if (!consultedFeedbackIDList.Contains(item))
                    {
                        consultedFeedbackIDList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// The live list behind ConsultedFeedbackIDArray. XmlIgnore keeps it from being written a
        /// second time.
        /// </summary>
        [XmlIgnore]
        public List<string> ConsultedFeedbackIDList
        {
            get { return consultedFeedbackIDList; }
        }

        public SearchItemParameters[] SavedSearchItemParametersArray
        {
            get
            {
                var items = new List<SearchItemParameters>();

                // Reads the backing field directly, skips null entries and returns a new array, so
                // the caller cannot alter the stored list through it.
                foreach (var item in savedSearchItemParameters)
                    if (item != null)
                        items.Add(item);
                return items.ToArray();
            }

            set
            {
                if (value == null)
                    return;

                foreach (var item in value)
                    savedSearchItemParameters.Add(item);
            }
        }

        /// <summary>
        /// The same list object that SavedSearchItemParametersArray reads. XmlIgnore keeps the
        /// serializer from writing it twice.
        /// </summary>
        [XmlIgnore]
        public List<SearchItemParameters> SavedSearchItemParametersList
        {
            get { return savedSearchItemParameters; }
        }

        [DefaultValue(false)]
        public bool SearchBasedOnSelectionFilter { get; set; }

        [DefaultValue(true)]
        public bool SearchForSimilarCredentialsOnEmptyPrivateVaultSearchResult { get; set; }

        /// <summary>
        /// Jpeg ScreenShot Quality
        /// </summary>
        [DefaultValue(0x5E)]
        public int ScreenshotJpegQuality { get; set; }

        [DefaultValue(SecretServerVersion.Version_6 )]
        public SecretServerVersion SecretServerVersion { get; set; }

        [DefaultValue(false)]
        public bool SecureNoteRenderHtmlInPlaintext { get; set; }

        [DefaultValue(ConnectionCategory.None)]
        public ConnectionCategory SelectedNewEntryConnectionCategory { get; set; }

        [DefaultValue("")]
        public string SelectedNewEntryItem { get; set; }

        /// <summary>
        /// Has no DefaultValue, so the selected node type is written on every save.
        /// </summary>
        public ItemTypeEnum SelectedNewEntryNode { get; set; }

        [DefaultValue(false)]
        public bool TerminalSendOptionAsAlt { get; set; }

        [DefaultValue(WebBrowserApplication.InternetExplorer)]
        public WebBrowserApplication ServerRemoteManagementWebBrowserApplication { get; set; }

        [DefaultValue(true)]
        public bool ServerRemoteManagementWebBrowserEmbedded { get; set; }

        [DefaultValue(SessionRecordingVisualIndicatorMode.On)]
        public SessionRecordingVisualIndicatorMode SessionRecordingVisualIndicatorMode { get; set; }

        public OptionSessionTool[] SessionTools
        {
            // Returns a copy, so edits to the array do not reach the stored tools. The setter
            // clears the list and then adds the given tools.
            get { return sessionTools.ToArray(); }
            set
            {
                sessionTools.Clear();
                sessionTools.AddRange(value);
            }
        }

        public ShortcutDefinition[] ShortcutDefinitions
        {
            get { return shortcutDefinitions.ToArray(); }
            set
            {
                // Clears first so the assigned definitions replace the old ones.
                shortcutDefinitions.Clear();

                // ArrayUtils.IsNullOrEmpty guards AddRange, so a null array and an empty array
                // both leave the definitions cleared instead of making AddRange throw on null.
                if (!ArrayUtils.IsNullOrEmpty(value))
                {
                    shortcutDefinitions.AddRange(value);
                }
            }
        }

        [DefaultValue(ShortcutOverlayMode.All)]
        public ShortcutOverlayMode ShortcutOverlayMode { get; set; }

        [DefaultValue(false)]
        public bool ShowAdvancedPVMEntry { get; set; }

        /// <summary>
        /// A derived, read-only value that is true only when DebugLevel is exactly 10; a DebugLevel
        /// of 9 or 11 gives false. Having no setter, it holds no state of its own and XmlSerializer
        /// does not write it.
        /// </summary>
        public bool ShowCommandLineParams
        {
            get { return (this.DebugLevel == 10); }
        }

        [DefaultValue(false)]
        public bool ShowCopyActionsInSessionDashboard { get; set; }

        [DefaultValue(false)]
        public bool ShowContactSubConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowCredentialInTrayIcon { get; set; }

        [DefaultValue(false)]
        public bool ShowCredentialSubConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowDashboardSectionPane { get; set; }

        [DefaultValue(true)]
        public bool ShowDataSourceNameInTreeView { get; set; }

        [DefaultValue(false)]
        public bool ShowDeprecatedDataSource { get; set; }

        [DefaultValue(false)]
        public bool ShowDeprecatedEntry { get; set; }

        [DefaultValue(true)]
        public bool ShowFavoriteInConnectionList { get; set; }

        [DefaultValue(true)]
        public bool ShowFilterDialogOnDoubleClick { get; set; }

        /// <summary>
        /// Show footer in Embedded mode
        /// </summary>
        [DefaultValue(false)]
        public bool ShowFooterEmbedded { get; set; }

        [DefaultValue(true)]
        public bool ShowFooterSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowGroupInTabTitle { get; set; }

        [DefaultValue(true)]
        public bool ShowHeaderSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowLiveSession { get; set; }

        [DefaultValue(false)]
        public bool ShowOnlyFavoriteInTrayIcon { get; set; }

        [DefaultValue(false)]
        public bool ShowPingTimeStamps { get; set; }

        [DefaultValue(true)]
        public bool ShowSessionSectionPane { get; set; }

        [DefaultValue(true)]
        public bool ShowSplashscreen { get; set; }

        [DefaultValue(true)]
        public bool ShowStatusBar { get; set; }

        [DefaultValue(true)]
        public bool ShowSubTemplateInAddEntry { get; set; }

        [DefaultValue(false)]
        public bool ShowSyncSubConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedGroupSectionBar { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedGroupSectionPane { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowTabTitleGroupInApplicationBar { get; set; }

        [DefaultValue(true)]
        public bool ShowTabTitleInApplicationBar { get; set; }

        [DefaultValue(true)]
        public bool ShowTopSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowTreeViewGroupLast { get; set; }

        [DefaultValue(false)]
        public bool ShowTreeViewLines { get; set; }

        [DefaultValue(true)]
        public bool ShowWelcomePage { get; set; }

        [DefaultValue("")]
        public string SkypeInstallationPath { get; set; }

        [DefaultValue("")]
        public string SNMPInstallationPath { get; set; }

        [DefaultValue("")]
        public string SonicVPNClientInstallationPath { get; set; }

        [DefaultValue(0)]
        public int SplitterDistance { get; set; }

        /// <summary>
        /// The terminal palette entries are strings in #RRGGBB form, written only when they differ
        /// from their default. The comparison is plain string equality, so "#ffffff" and "#FFFFFF"
        /// count as different and the lower-case form would be saved.
        /// </summary>
        [DefaultValue("#555555")]
        public string SSHTerminalColorBrightBlack { get; set; }

        [DefaultValue("#ADAAFF")]
        public string SSHTerminalColorBrightBlue { get; set; }

        [DefaultValue("#AFFFFF")]
        public string SSHTerminalColorBrightCyan { get; set; }

        [DefaultValue("#4DFF44")]
        public string SSHTerminalColorBrightGreen { get; set; }

        [DefaultValue("#FC2BFF")]
        public string SSHTerminalColorBrightMagenta { get; set; }

        [DefaultValue("#FC3B44")]
        public string SSHTerminalColorBrightRed { get; set; }

        [DefaultValue("#FFFFFF")]
        public string SSHTerminalColorBrightWhite { get; set; }

        [DefaultValue("#FFFFAD")]
        public string SSHTerminalColorBrightYellow { get; set; }

        /// <summary>
        /// The cursor and selection pairs default to opposite colours, white background with black
        /// foreground. Changing one side of a pair does not change the other.
        /// </summary>
        [DefaultValue("#FFFFFF")]
        public string SSHTerminalColorCursorBackground { get; set; }

        [DefaultValue("#000000")]
        public string SSHTerminalColorCursorForeground { get; set; }

        [DefaultValue("#000000")]
        public string SSHTerminalColorDefaultBackground { get; set; }

        [DefaultValue("#FFFFFF")]
        public string SSHTerminalColorDefaultForeground { get; set; }

        [DefaultValue("#000000")]
        public string SSHTerminalColorNormalBlack { get; set; }

        [DefaultValue("#2828FF")]
        public string SSHTerminalColorNormalBlue { get; set; }

        [DefaultValue("#16AFAD")]
        public string SSHTerminalColorNormalCyan { get; set; }

        [DefaultValue("#00FF00")]
        public string SSHTerminalColorNormalGreen { get; set; }

        [DefaultValue("#AA00AD")]
        public string SSHTerminalColorNormalMagenta { get; set; }

        [DefaultValue("#FF0000")]
        public string SSHTerminalColorNormalRed { get; set; }

        [DefaultValue("#ADADAD")]
        public string SSHTerminalColorNormalWhite { get; set; }

        [DefaultValue("#ADB006")]
        public string SSHTerminalColorNormalYellow { get; set; }

        [DefaultValue("#FFFFFF")]
        public string SSHTerminalColorSelectionBackground { get; set; }

        [DefaultValue("#000000")]
        public string SSHTerminalColorSelectionForeground { get; set; }

    }
}
