/*
 * Holds one slice of the persisted option set as properties, most of them plain auto-properties
 * tagged with DefaultValue so that XmlSerializer writes a value only when it differs from the
 * declared default. Several settings are lists, and each one is exposed twice. A live collection
 * marked XmlIgnore is what the application binds to. An array-typed property over that same
 * collection is what the serializer reads and writes. The array getters build a fresh array, and
 * the filter-history getters drop blank entries. The array setters clear the live collection in
 * place and then refill it, so anyone holding a reference to the collection sees the reloaded
 * contents.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption
    {
        /// <summary>
        /// DefaultValue only affects serialization and does not set the starting value.
        /// XmlSerializer skips a property whose current value equals the attribute value, and on
        /// load a missing element leaves the property at whatever value the object started with.
        /// Keep each attribute equal to that starting value. Otherwise a user value that happens to
        /// match the attribute is silently dropped and comes back as the starting value.
        /// </summary>
        [DefaultValue(false)]
        public bool EnableDaldevelTerminalLogging { get; set; }

        [DefaultValue(false)]
        public bool EnableOfflineReadWriteLocks { get; set; }

        [DefaultValue(true)]
        public bool EnablePluginsInEmbeddedChrome { get; set; }

        [DefaultValue(false)]
        public bool EnableRebexLogging { get; set; }

        /// <summary>
        /// The empty-string default means an empty EncryptionInfo is not written. XmlSerializer
        /// also omits a null string, so both empty and null reload as the starting value rather
        /// than staying distinct.
        /// </summary>
        [DefaultValue("")]
        public string EncryptionInfo { get; set; }

        [DefaultValue(true)]
        public bool EnsureKeePassPresent { get; set; }

        [DefaultValue("")]
        public string ErrorCompany { get; set; }

        [DefaultValue("")]
        public string ErrorEmail { get; set; }

        [DefaultValue(true)]
        public bool ErrorIncludeDiagnostic { get; set; }

        [DefaultValue("")]
        public string ErrorName { get; set; }

        [DefaultValue(false)]
        public bool ExcludeDisabled { get; set; }

        [DefaultValue(false)]
        public bool ExcludeExpired { get; set; }

        /// <summary>
        /// Serializable array view over the excludedTypes collection. The getter and the setter
        /// both go through that backing collection, so it must already exist before either is used.
        /// </summary>
        public string[] ExcludedTypes
        {
            // ToArray builds a new array on each read. Changing the returned array never alters
            // the stored list, and changes to the list made afterwards are not reflected in an
            // array already handed out.
            get => excludedTypes.ToArray();
            set
            {
                // Clearing first makes the assignment replace the contents rather than append to
                // them. Without it, each deserialization would add the saved types on top of any
                // already present.
                excludedTypes.Clear();

                // A null array, for example from XML with no element, leaves the collection empty
                // instead of throwing inside AddRange.
                if (value is null)
                {
                    return;
                }

                // Entries are copied in order and are not checked, so duplicates, nulls and blanks
                // in the incoming array are all kept.
                excludedTypes.AddRange(value);
            }
        }

        [DefaultValue(false)]
        public bool ExcludeDisabledAndExpired { get; set; }

        #region Custom to merge

        /// <summary>
        /// Array form of ExecutableOverrideList used by XmlSerializer. It reads through the
        /// XmlIgnore'd list property, so both views always share one underlying list.
        /// </summary>
        public CustomInstallationPath[] ExecutableOverrideArray
        {
            // Each read returns a new array holding the same CustomInstallationPath references as
            // the list. Editing an element changes the stored override, but replacing an array
            // slot does not.
            get => ExecutableOverrideList.ToArray();
            set
            {
                // The list is emptied in place rather than replaced, so references obtained
                // earlier from ExecutableOverrideList stay live and see the loaded values.
                ExecutableOverrideList.Clear();

                if (value is null)
                {
                    return;
                }

                // A null array stops before this line and leaves the list empty. Otherwise every
                // element is appended in array order with no de-duplication.
                ExecutableOverrideList.AddRange(value);
            }
        }

        /// <summary>
        /// Excluded from XML so that the overrides are written once, through
        /// ExecutableOverrideArray, and not a second time as a list element.
        /// </summary>
        [XmlIgnore]
        public List<CustomInstallationPath> ExecutableOverrideList => executableOverrideList;

        #endregion

        [DefaultValue(false)]
        public bool ExpandSelectionTreeView { get; set; }

        [DefaultValue(false)]
        public bool FavoriteApplyFilter { get; set; }

        [DefaultValue(true)]
        public bool FavoriteListViewShowGroups { get; set; }

        [DefaultValue(true)]
        public bool FavoriteShowSubConnections { get; set; }

        [DefaultValue("")]
        public string FilezillaInstallationPath { get; set; }

        /// <summary>
        /// Array view of the Filters history used for persistence. Unlike ExcludedTypes, reading it
        /// drops entries that carry no text. Writing it keeps every entry as given.
        /// </summary>
        public string[] FilterArray
        {
            get
            {
                // A fresh list collects only the entries worth saving, so the live Filters
                // collection itself is never modified by a read.
                var clean = new List<string>();
                foreach (var filter in Filters)
                {
                    // NullToEmpty turns a null entry into an empty string before Trim, so Trim
                    // cannot run on null. For {"web", "  ", null, " db "} only "web" and " db "
                    // pass this test.
                    if (!string.IsNullOrEmpty(StringUtils.NullToEmpty(filter).Trim()))
                    {
                        // The original string is added, not the trimmed one. " db " is stored with
                        // its spaces, and the trim is used only to decide whether to keep it.
                        clean.Add(filter);
                    }
                }
                return clean.ToArray();
            }
            set
            {
                // The setter writes to the filters field directly, while the getter reads through
                // Filters. Both refer to the same object, because Filters simply returns that
                // field.
                filters.Clear();

                if (value is null)
                {
                    return;
                }

                // Items are added one at a time, and with no blank check, so blanks loaded from
                // XML stay in the live collection until the next save strips them.
                foreach (var filter in value)
                {
                    filters.Add(filter);
                }
            }
        }

        [DefaultValue(false)]
        public bool FilterIgnoreDiacriticalMarks { get; set; }

        /// <summary>
        /// The numeric default equals the value written only when changed. 300 is the default, so
        /// any other interval is serialized.
        /// </summary>
        [DefaultValue(300)]
        public int FilterInterval { get; set; }

        /// <summary>
        /// Enum defaults compare by value. The member name is written to XML only when the setting
        /// is something other than Bottom.
        /// </summary>
        [DefaultValue(FilterLocation.Bottom)]
        public FilterLocation FilterLocation { get; set; }

        [DefaultValue(10)]
        public int FilterMaxItem { get; set; }

        [DefaultValue(NavigationFilterMode.TreeExpansion)]
        public NavigationFilterMode FilterMode { get; set; }

        [DefaultValue(false)]
        public bool FilterResolveVariables { get; set; }

        /// <summary>
        /// Live, bindable collection of filter history. Because it is XmlIgnore'd, any content it
        /// holds reaches the saved file only through FilterArray, which filters out blank entries.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> Filters => filters;

        [DefaultValue(false)]
        public bool FilterTreeListOnlyOnEnterKey { get; set; }

        [DefaultValue(false)]
        public bool FilterTreeListOnlyOnEnterKeySearchOption { get; set; }

        [DefaultValue("")]
        public string FirefoxInstallationPath { get; set; }

        [DefaultValue(false)]
        public bool FocusListByDefault { get; set; }

        [DefaultValue(true)]
        public bool ForceFullReconnectWithRDPGateway { get; set; }

        /// <summary>
        /// DefaultBoolean.Unset is the default, so only an explicit choice is persisted. An unset
        /// value reloads as the starting value.
        /// </summary>
        [DefaultValue(DefaultBoolean.Unset)]
        public DefaultBoolean ForceLocalhostWithDynamicPort { get; set; }

        [DefaultValue(true)]
        public bool ForceRestoreWithDesktopShortcut { get; set; }

        [DefaultValue(false)]
        public bool ForceShowSessionListAtStartup { get; set; }

        [DefaultValue(false)]
        public bool ForceUpdate { get; set; }

        [DefaultValue(ConnectionLogGridDateKind.LocalTime)]
        public ConnectionLogGridDateKind FreConnectionLogListGridDateKind { get; set; }

        [DefaultValue(FreeRDPCodecLevel.FullDisplayUpdates)]
        public FreeRDPCodecLevel FreeRDPCodecLevel { get; set; }

        [DefaultValue(FreeRDPGatewayTransport.AUTO)]
        public FreeRDPGatewayTransport FreeRDPGatewayTransport { get; set; }

        [DefaultValue("")]
        public string GoogleAuthenticatorAccountNameOverride { get; set; }

        [DefaultValue("")]
        public string GoogleChromeInstallationPath { get; set; }

        [DefaultValue(true)]
        public bool GrabInput { get; set; }

        [DefaultValue(250)]
        public int GroupDashboardDisplayMax { get; set; }

        [DefaultValue(GroupDashboardDisplayMode.Oldest)]
        public GroupDashboardDisplayMode GroupDashboardDisplayMode { get; set; }

        [DefaultValue(false)]
        public bool HDPIForceScaleToolStrip { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionInformationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionMacroScriptPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionRemoteManagementPanel { get; set; }

        [DefaultValue(false)]
        public bool HideEntryCountLabel { get; set; }

        [DefaultValue(false)]
        public bool HideLastOpenedPlayListInPlayListManagement { get; set; }

        [DefaultValue(false)]
        public bool HideLoadingDataSourcesProgressBar { get; set; }

        [DefaultValue(false)]
        public bool HideMacroScriptToolNode { get; set; }

        [DefaultValue(false)]
        public bool HideMdiOverflow { get; set; }

        [DefaultValue(false)]
        public bool HideRootAdministrationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootRecordingsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideTabStripPageIcons { get; set; }

        [DefaultValue(false)]
        public bool HideUsernameLabel { get; set; }

        [DefaultValue(false)]
        public bool HideVersionLabel { get; set; }

        [DefaultValue(false)]
        public bool HighlightActiveTab { get; set; }

        [DefaultValue("")]
        public string HpRGSInstallationPath { get; set; }

        [DefaultValue(19443)]
        public int HttpBrowserLinkerRDMPort { get; set; }

        [DefaultValue("")]
        public string HyperVInstallationPath { get; set; }

        [DefaultValue(false)]
        public bool IgnoreApplicationCertificateErrors { get; set; }

        [DefaultValue(false)]
        public bool IgnoreFilterInFavoriteTab { get; set; }

        /// <summary>
        /// With a true default, only a false value is written. An options file without this element
        /// therefore reloads with the starting value, not with false.
        /// </summary>
        [DefaultValue(true)]
        public bool CheckForServerCertificateRevocation { get; set; }

        [DefaultValue(false)]
        public bool IncludeAddressInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeCellInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeCityInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeCompanyInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeContactNameInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeContactReferenceInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeContactsInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeCountryInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeCredentialsInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeCustomerNumberInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeCustomInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeDataEntryInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeDescriptionInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeDocumentsInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeDomainInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeEmailInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeExpiredEntryInReport { get; set; }

        [DefaultValue(true)]
        public bool IncludeExpiredPassportInReport { get; set; }

        [DefaultValue(true)]
        public bool IncludeExpiredSoftwareRenewalInReport { get; set; }

        [DefaultValue(true)]
        public bool IncludeExpiredWarrantyInReport { get; set; }

        [DefaultValue(true)]
        public bool IncludeExpiringEntryInReport { get; set; }

        [DefaultValue(true)]
        public bool IncludeExpiringPassportInReport { get; set; }

        [DefaultValue(true)]
        public bool IncludeExpiringSoftwareRenewalInReport { get; set; }

        [DefaultValue(true)]
        public bool IncludeExpiringWarrantyInReport { get; set; }

        [DefaultValue(false)]
        public bool IncludeFaxInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeGroupContentInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeGroupInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeHostInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeInformationDomainInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeInformationIPInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeInformationNotesInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeInformationSiteInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeInformationSoftwareInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeInformationVersionInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeKeywordInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeMACAddressInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeManufacturerInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeModelInformationInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeOnlyFavoriteOnlyInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludePhoneInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludePortInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeSerialInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeServiceTagInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeSessionsInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeSessionToolsInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeShortcutsInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeHostFromPasswordList { get; set; }

        [DefaultValue(false)]
        public bool IncludeStateInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeUsernameInFilterAllVaults { get; set; }

        [DefaultValue(false)]
        public bool IncludeStatusMessageInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeUrlInFilterAllVaults { get; set; }

        [DefaultValue(false)]
        public bool IncludeDescriptionInFilterAllVaults { get; set; }

        [DefaultValue(false)]
        public bool IncludeAllVaultsInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeAlternateHostInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeStatusMessageInReport { get; set; }

        [DefaultValue(false)]
        public bool IncludeSubConnectionsOnlyInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeSyncInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeTabGroupInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeTypeInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeUrlInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeUserNameInFilter { get; set; }

        [DefaultValue(true)]
        public bool IncludeVPNInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeWorkPhoneInFilter { get; set; }

        [DefaultValue(false)]
        public bool IncludeZipCodeInFilter { get; set; }

        /// <summary>
        /// Has no DefaultValue and no wrapper collection. The setter stores whatever array
        /// reference it receives, callers share that array, and XmlSerializer omits it when null.
        /// </summary>
        public string[] InstalledAddOns { get; set; }

        [DefaultValue(IntelAMTKVMRedirectionType.DirectUpdateOnTLS)]
        public IntelAMTKVMRedirectionType IntelAMTKVMRedirectionType { get; set; }

        /// <summary>
        /// Nested options object with no DefaultValue. When it is non-null, XmlSerializer writes it
        /// as a child element, and when it is absent from the XML on load, it keeps its starting
        /// value.
        /// </summary>
        public InventoryOption Inventory { get; set; }

        [DefaultValue(3)]
        public int IsOnlineVPNPacketCount { get; set; }

        [DefaultValue(JumpDisplayClue.None)]
        public JumpDisplayClue JumpDisplayClue { get; set; }

        [DefaultValue(60)]
        public int KeePassDelay { get; set; }

        /// <summary>
        /// A three-state value whose default is True. Only the other states are written, so a file
        /// with no element reloads as the starting value.
        /// </summary>
        [DefaultValue(TriStateBoolean.True)]
        public TriStateBoolean KeePassFileChecking { get; set; }

        [DefaultValue("")]
        public string KeePassInstallationPath { get; set; }

        [DefaultValue(KeePassListPromptBehavior.DontAllowQuery)]
        public KeePassListPromptBehavior KeePassListPromptBehavior { get; set; }

        [DefaultValue(DefaultBoolean.Unset)]
        public DefaultBoolean KeePassNameFilteringCaseSensitive { get; set; }

        [DefaultValue(KeePassNameFilteringMode.MatchNameAtBeginning)]
        public KeePassNameFilteringMode KeePassNameFilteringMode { get; set; }

        [DefaultValue(TriStateBoolean.Unset)]
        public TriStateBoolean KeePassOnlyFilterOnEnter { get; set; }

        [DefaultValue(false)]
        public bool KeePassUseCustomCredentials { get; set; }

        [DefaultValue(2000)]
        public int KeepOpenedOnDisconnectPingWait { get; set; }

        [DefaultValue(true)]
        public bool KeepSelectionOnClearFilter { get; set; }

        [DefaultValue(true)]
        public bool KeepDaldevelAccountLoggedIn { get; set; }

        [DefaultValue(KeeperCacheMode.Caller)]
        public KeeperCacheMode KeeperCacheMode { get; set; }

        [DefaultValue(false)]
        public bool LargeFont { get; set; }

        [DefaultValue(false)]
        public bool LegacyOnlineDriveApi { get; set; }

        [DefaultValue("")]
        public string LastOpenedPlayList { get; set; }

        [DefaultValue(true)]
        public bool LastPassIsDesktopMode { get; set; }

        [DefaultValue(LastPassTwoFactorAuthenticationTrustMode.UntilVersionChanges)]
        public LastPassTwoFactorAuthenticationTrustMode LastPassTwoFactorTrustMode { get; set; }

        /// <summary>
        /// A 0 default means a zero count is never written, and an absent element reloads as the
        /// starting value.
        /// </summary>
        [DefaultValue(0)]
        public int LastSizeOfAddOnInfos { get; set; }

        [DefaultValue(true)]
        public bool LoadSessionToolInSessions { get; set; }

        [DefaultValue(true)]
        public bool LoadSubConnectionInTreeView { get; set; }

        [DefaultValue(DateFilter.Last7DaysAndMore)]
        public DateFilter LocalLogDateFilter { get; set; }

        [DefaultValue(true)]
        public bool LocalLogDateUsed { get; set; }

        [DefaultValue(false)]
        public bool LocalLogErrorSilentUsed { get; set; }

        [DefaultValue(false)]
        public bool LocalLogErrorUsed { get; set; }

        [DefaultValue(false)]
        public bool LocalLogFatalErrorUsed { get; set; }

        [DefaultValue(false)]
        public bool LocalLogInfoUsed { get; set; }

        [DefaultValue("")]
        public string LocalLogMessage { get; set; }

        [DefaultValue(false)]
        public bool LocalLogMessageUsed { get; set; }

        [DefaultValue(LocalLogRecordType.Information)]
        public LocalLogRecordType LocalLogRecord { get; set; }

        [DefaultValue("")]
        public string LocalLogVersion { get; set; }

        [DefaultValue(false)]
        public bool LocalLogVersionUsed { get; set; }

        [DefaultValue(false)]
        public bool LockIntegratedSecurityForceCurrentlyLoggedOnUser { get; set; }

        [DefaultValue(LogConnectionType.Online)]
        public LogConnectionType LogConnection { get; set; }

        [DefaultValue(DateFilter.Last7DaysAndMore)]
        public DateFilter LogConnectionDateFilter { get; set; }

        [DefaultValue(false)]
        public bool LogConnectionDateFilterGetAll { get; set; }

        [DefaultValue(DateFilter.Last7DaysAndMore)]
        public DateFilter LogGlobalDateFilter { get; set; }

        [DefaultValue(ConnectionLogGridDateKind.LocalTime)]
        public ConnectionLogGridDateKind LogGlobalDateKind { get; set; }

        [DefaultValue(true)]
        public bool LogGlobalDateUsed { get; set; }

        [DefaultValue("")]
        public string LogGlobalGroupName { get; set; }

        [DefaultValue("")]
        public string LogGlobalMachineName { get; set; }

        [DefaultValue("")]
        public string LogGlobalMessage { get; set; }

        [DefaultValue("")]
        public string LogGlobalOnCloseComments { get; set; }

        [DefaultValue("")]
        public string LogGlobalOnOpenComments { get; set; }

        [DefaultValue("")]
        public string LogGlobalUserName { get; set; }

        [DefaultValue(DateFilter.Last7DaysAndMore)]
        public DateFilter LoginAttemptDateFilter { get; set; }

        [DefaultValue(true)]
        public bool LoginAttemptDateUsed { get; set; }

        [DefaultValue("")]
        public string LoginAttemptFailType { get; set; }

        [DefaultValue("")]
        public string LoginAttemptIP { get; set; }

        [DefaultValue("")]
        public string LoginAttemptPlatform { get; set; }

        [DefaultValue("")]
        public string LoginAttemptSource { get; set; }

        [DefaultValue("")]
        public string LoginAttemptUserName { get; set; }

        [DefaultValue(400)]
        public int LogMeInProcessTime { get; set; }

        [DefaultValue(10)]
        public int LogMessageFilterMaxItem { get; set; }

        /// <summary>
        /// Live collection behind LogMessageFiltersArray. It is excluded from XML so the saved form
        /// goes through the array property, which drops blank entries.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> LogMessageFilters => logMessageFilters;

        /// <summary>
        /// Follows the same read and write rules as FilterArray, applied to the log-message filter
        /// history.
        /// </summary>
        public string[] LogMessageFiltersArray
        {
            get
            {
                var clean = new List<string>();
                foreach (var filter in LogMessageFilters)
                {
                    // The entry is kept untrimmed. Null, empty and whitespace-only strings are the
                    // only ones removed.
                    if (!string.IsNullOrEmpty(StringUtils.NullToEmpty(filter).Trim()))
                    {
                        clean.Add(filter);
                    }
                }
                return clean.ToArray();
            }
            set
            {
                // Cleared in place, so a view bound to LogMessageFilters keeps its reference and
                // sees the reloaded items.
                logMessageFilters.Clear();

                if (value is null)
                {
                    return;
                }

                // Added one at a time and unfiltered. Blanks survive a load and are removed only
                // when the array is next read.
                foreach (var filter in value)
                {
                    logMessageFilters.Add(filter);
                }
            }
        }

        [DefaultValue(10)]
        public int LogOnCloseCommentsFilterMaxItem { get; set; }

        /// <summary>
        /// Live collection behind LogOnCloseCommentsFiltersArray. Being XmlIgnore'd, it is
        /// persisted only in the blank-stripped array form.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> LogOnCloseCommentsFilters => logOnCloseCommentsFilters;

        /// <summary>
        /// Follows the same copy-and-clean getter and clear-and-refill setter as FilterArray, over
        /// the on-close comments history.
        /// </summary>
        public string[] LogOnCloseCommentsFiltersArray
        {
            get
            {
                var clean = new List<string>();
                foreach (var filter in LogOnCloseCommentsFilters)
                {
                    // A whitespace-only comment such as "   " is skipped here, but " note " is
                    // saved as written, with its spaces.
                    if (!string.IsNullOrEmpty(StringUtils.NullToEmpty(filter).Trim()))
                    {
                        clean.Add(filter);
                    }
                }
                return clean.ToArray();
            }
            set
            {
                // The reset happens before the null check, so assigning null empties the history
                // instead of leaving it unchanged.
                logOnCloseCommentsFilters.Clear();

                if (value is null)
                {
                    return;
                }

                foreach (var filter in value)
                {
                    logOnCloseCommentsFilters.Add(filter);
                }
            }
        }

        [DefaultValue(10)]
        public int LogOnOpenCommentsFilterMaxItem { get; set; }

        /// <summary>
        /// Live collection behind LogOnOpenCommentsFiltersArray. It is excluded from XML for the
        /// same reason as the other filter histories.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> LogOnOpenCommentsFilters => logOnOpenCommentsFilters;

        /// <summary>
        /// Follows the same pattern as LogOnCloseCommentsFiltersArray, over the on-open comments
        /// history.
        /// </summary>
        public string[] LogOnOpenCommentsFiltersArray
        {
            get
            {
                var clean = new List<string>();
                foreach (var filter in LogOnOpenCommentsFilters)
                {
                    // The blank test runs on a trimmed copy, so the stored text keeps any
                    // surrounding spaces.
                    if (!string.IsNullOrEmpty(StringUtils.NullToEmpty(filter).Trim()))
                    {
                        clean.Add(filter);
                    }
                }
                return clean.ToArray();
            }
            set
            {
                // In-place clear keeps references held through LogOnOpenCommentsFilters valid
                // across a reload.
                logOnOpenCommentsFilters.Clear();

                if (value is null)
                {
                    return;
                }

                // A null array returns before this loop. Otherwise every element, including
                // duplicates and blanks, is appended in order.
                foreach (var filter in value)
                {
                    logOnOpenCommentsFilters.Add(filter);
                }
            }
        }

        /// <summary>
        /// A default of 0 means a zero height is not written. A non-zero value is serialized as it
        /// is, with no range check in this property.
        /// </summary>
        [DefaultValue(0)]
        public int MainFormMinimalHeight { get; set; }

        [DefaultValue(0)]
        public int MainFormMinimalWidth { get; set; }

        [DefaultValue(false)]
        public bool MinimizeOnClose { get; set; }

        [DefaultValue(false)]
        public bool MinimizeOnOpenExternal { get; set; }

        /// <summary>
        /// Like the other MaxItem settings, only a value other than 10 is written to the options
        /// file.
        /// </summary>
        [DefaultValue(10)]
        public int MRUMaxItem { get; set; }

        [DefaultValue(10)]
        public int MRUPasswordPatternMaxItem { get; set; }

        /// <summary>
        /// With a true default, an options file only ever records this setting when it has been
        /// turned off.
        /// </summary>
        [DefaultValue(true)]
        public bool MultiOpenConnectionWarning { get; set; }
    }
}
