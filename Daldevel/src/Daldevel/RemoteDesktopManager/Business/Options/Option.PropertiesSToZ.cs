/*
 * Holds the settings of the Option class whose names run from S to Z. Most are plain
 * auto-properties whose DefaultValue attribute lets XmlSerializer leave them out of the saved XML
 * when they hold that value. A few properties are computed or paired: a boolean view over the
 * startup form state, a plain-text view that is transformed with Key() into a stored string, array
 * properties that copy into and out of list fields for serialization, and a Token built from
 * RegistrationManager and written back to it. Helper methods find add-on settings and session
 * tools by id, test debug and profiler bit flags, and reset installation paths. The
 * ShouldSerialize methods at the end tell XmlSerializer which collection and object members to
 * write, so empty or default-equivalent values are dropped from the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;


namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// DefaultValue only affects serialization: XmlSerializer skips the element when the
        /// property equals this value. It does not give the property its initial value, so a new
        /// string property here starts as null unless something else sets it.
        /// </summary>
        [DefaultValue("")]
		public string StandardRegistrationDate { get; set; }

        [DefaultValue("")]
		public string StandardRegistrationEmail { get; set; }

        [DefaultValue("")]
		public string StandardRegistrationTag { get; set; }

        [DefaultValue(false)]
		public bool StartKeyAgentOnApplicationStart { get; set; }

        /// <summary>
        /// A derived view over StartupFormState with no storage of its own. It reads true only when
        /// the state is exactly StartMinimized, so any other state reads as false.
        /// </summary>
        [DefaultValue(false)]
		public bool StartMinimized
        {
            get
            { return this.StartupFormState == StartupFormState.StartMinimized; }
            set
            {
                // Only true is acted on. Assigning false, including a false read back from XML,
                // leaves StartupFormState unchanged rather than resetting it to Normal.
                if (value)
                {
                    this.StartupFormState = StartupFormState.StartMinimized;
                }
            }
        }

        [DefaultValue(0)]
		public int StartupDelay { get; set; }

        [DefaultValue(StartupFormState.Normal)]
		public StartupFormState StartupFormState { get; set; }

        [DefaultValue(StartupOnlineState.AutoWorkOnline)]
		public StartupOnlineState StartupOnlineState { get; set; }

		public WindowUIStyle Style { get; set; }

        [DefaultValue(10)]
		public int SynchronizerAutomaticRefreshTimer { get; set; }

        [DefaultValue(true)]
		public bool SynchronizerEnableExecution { get; set; }

        [DefaultValue(false)]
		public bool SynchronizerForceAutomaticRefresh { get; set; }

        [DefaultValue(UIElementVisibility.Minimal)]
		public UIElementVisibility TaskbarVisibility { get; set; }

        [DefaultValue("")]
		public string TeamViewerInstallationPath { get; set; }

        [DefaultValue(true)]
		public bool TeamViewerIsIDAutoFormated { get; set; }

        /// <summary>
        /// Plain-text view that is never written to XML. The value actually persisted is the
        /// transformed string in TeamViewerManagerSafeDatabaseInfo below, so both names always
        /// describe the same data.
        /// </summary>
        [XmlIgnore]
		public string TeamViewerManagerDatabaseInfo
        {
            get
            {
	            return string.IsNullOrEmpty(this.TeamViewerManagerSafeDatabaseInfo) ? string.Empty : UnsafeEncryptionManager.Deobfuscate(this.TeamViewerManagerSafeDatabaseInfo, Key());
            }
            set
            {
	            // A null or empty plain value is stored as string.Empty. That equals the stored
	            // property's DefaultValue(""), so nothing is written for it.
	            this.TeamViewerManagerSafeDatabaseInfo = string.IsNullOrEmpty(value) ? string.Empty : UnsafeEncryptionManager.Obfuscate(value, Key());
            }
        }

        [DefaultValue(TeamViewerManagerDatabaseType.MSSQL)]
		public TeamViewerManagerDatabaseType TeamViewerManagerDatabaseType { get; set; }

        [DefaultValue(false)]
		public bool TeamViewerManagerIgnoreExistingSession { get; set; }

        [DefaultValue("")]
		public string TeamViewerManagerSafeDatabaseInfo { get; set; }

        /// <summary>
        /// Serialized form of Templates. Because the getter goes through Templates, writing the
        /// options to XML can itself trigger template migration and a call to
        /// OptionManager.SaveOptions.
        /// </summary>
        public Connection[] TemplateArray
        {
            get
            {
                return this.Templates.ToArray();
            }
            set
            {
	            // Incoming templates from XML are not stored directly; they pass through
	            // MigrateAndAssignTemplates.
	            this.MigrateAndAssignTemplates(value);
            }
        }

        /// <summary>
        /// Excluded from XML because TemplateArray carries its data. Every branch of the getter
        /// returns the same templates list instance.
        /// </summary>
        [XmlIgnore]
		public SortableBindingList<Connection> Templates
        {
			get
			{
				bool hasDirty;
				// Migration runs on an array copy, so the live list is untouched until hasDirty
				// says at least one template changed.
				var cleanTemplates = MigrateLocalTemplates(templates.ToArray(), out hasDirty);

				// Nothing changed: the list is returned as is and no save happens.
				if (!hasDirty)
				{
					return templates;
				}

				// The list is cleared and refilled in place rather than replaced, so anything
				// already holding or bound to this list sees the migrated templates.
				templates.Clear();
				templates.AddRange(cleanTemplates);

				// The migrated templates are persisted immediately, which means a plain read of
				// this property can write the options.
				OptionManager.SaveOptions(false);

				return templates;
			}
        }

        public TerminalOption Terminal { get; set; }

        [DefaultValue(TerminalCursorType.BarController)]
		public TerminalCursorType TerminalCursorType { get; set; }

        [DefaultValue(TerminalCursorBlink.Blink)]
		public TerminalCursorBlink TerminalCursorBlink { get; set; }

        [DefaultValue(12)]
		public int TerminalFontSize { get; set; }

        [DefaultValue(WindowsUITheme.Light)]
		public WindowsUITheme Theme { get; set; }

        [DefaultValue("")]
		public string TightVNCInstallationPath { get; set; }

        public TodoFilterOption TodoFilterOption { get; set; }

        [DefaultValue(false)]
		public bool TodoGlobalAutoRefreshChecked { get; set; }

        [DefaultValue(60)]
		public int TodoRefreshDelay { get; set; }

        /// <summary>
        /// Computed entirely from and into RegistrationManager state; there is no backing field on
        /// this class.
        /// </summary>
        public string Token
        {
	        get
	        {
		        // Built fresh on every read. The JWT is derived from the current serial at that
		        // moment rather than taken from any stored copy.
		        var serialToken = new SerialToken
		        {
			        Serial = RegistrationManager.Serial, SerialJwt = RegistrationManager.GetSerialJwt(RegistrationManager.Serial), DataSourceID = RegistrationManager.LicenseDatasourceID,
		        };
		        // The token object is first serialized to a string and then transformed with
		        // Key(); the result is what gets stored in XML.
		        return UnsafeEncryptionManager.Obfuscate(SerializationUtils.SaveObjectToString(serialToken), Key());
	        }
	        set
	        {
		        // A null or empty value leaves the current registration untouched.
		        if (string.IsNullOrEmpty(value))
		        {
			        return;
		        }

		        // Reverses the getter's two steps in the opposite order: first undo the Key()
		        // transform, then deserialize.
		        value = UnsafeEncryptionManager.Deobfuscate(value, Key());

		        var serialToken = SerializationUtils.LoadObjectFromString<SerialToken>(value, true);
		        // Only Serial and DataSourceID are copied back. Any SerialJwt in the payload is
		        // ignored here because the getter recomputes it from Serial.
		        RegistrationManager.Serial = serialToken.Serial;
		        RegistrationManager.LicenseDatasourceID = serialToken.DataSourceID;
	        }
        }

        [DefaultValue(false)]
		public bool TrayiconIncludeAdhocRDP { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeDataSources { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeExternalTools { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeFilter { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeMaximize { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeMRU { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeOpenedSessions { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludePlayList { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeQuickConnect { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeRestore { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeSessions { get; set; }

        [DefaultValue(true)]
		public bool TrayiconIncludeVaults { get; set; }

        [DefaultValue(UIElementVisibility.Minimal)]
		public UIElementVisibility TrayiconVisibility { get; set; }

        [DefaultValue(true)]
		public bool TreeViewFullRowSelect { get; set; }

        [DefaultValue(false)]
		public bool TreeViewHideExpiredEntries { get; set; }
		
        [DefaultValue(false)]
		public bool TreeViewHideDisabledEntries { get; set; }

        [DefaultValue(false)]
		public bool TreeViewHideArchivedEntries { get; set; }

        [DefaultValue(20)]
		public int TreeViewItemHeight { get; set; }

        [DefaultValue(0)]
		public int TreeViewItemIndent { get; set; }

        [DefaultValue("")]
		public string TrueKeyDeviceID { get; set; }

        [DefaultValue("")]
		public string TrueKeyDeviceToken { get; set; }

        [DefaultValue("")]
		public string TSXClientInstallationPath { get; set; }

        public OptionUILayout UILayoutOption { get; set; }

        [DefaultValue("")]
		public string UltraVNCInstallationPath { get; set; }

        [DefaultValue("http://vendor.example/products.htm")]
		public string UpdateRepositoryUri { get; set; }

        /// <summary>
        /// XmlAnyElement makes XmlSerializer collect every element that matches no declared member
        /// into this array on load and write them back on save. Settings this class does not
        /// declare therefore survive a load/save round trip.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] UnknownProperties { get; set; }

        [DefaultValue(false)]
		public bool UseBasicUI { get; set; }

        [DefaultValue(true)]
		public bool UseBoldFontInTreeView { get; set; }

        [DefaultValue(false)]
		public bool UseClassicDashboard { get; set; }

        [DefaultValue(false)]
		public bool UseClassicTrayIcon { get; set; }

        [DefaultValue(true)]
		public bool UseConnectionColorInTabText { get; set; }

        [DefaultValue(true)]
		public bool UseConnectionLoaderManager { get; set; }

        [DefaultValue(false)]
		public bool UseCurrentDirectoryForFavoriteFolderList { get; set; }

        [DefaultValue(false)]
		public bool UseCurrentDirectoryForMruList { get; set; }

        [DefaultValue(false)]
		public bool UseCurrentDirectoryForOffline { get; set; }

        [DefaultValue(false)]
		public bool UseCurrentDirectoryForPlayList { get; set; }

        [DefaultValue(true)]
		public bool UseDefaultRegistration { get; set; }

        [DefaultValue(false)]
		public bool UseDefaultSort { get; set; }

        [DefaultValue(true)]
		public bool UseDirectXRenderingInVNC { get; set; }

        [DefaultValue(false)]
		public bool UseLegacyActiveDirectoryComputerLister { get; set; }

        [DefaultValue(false)]
		public bool UseLegacyFavorites { get; set; }

        [DefaultValue(false)]
		public bool UseLegacyFolderImage { get; set; }

        [DefaultValue(false)]
		public bool UseLegacyKeepAlive { get; set; }

        [DefaultValue(false)]
		public bool UseOldEditContextMenu { get; set; }

        [DefaultValue(false)]
		public bool UseOldPuttyIntegration { get; set; }

        [DefaultValue(false)]
		public bool UseOldRibbon { get; set; }

        [DefaultValue(false)]
		public bool UseOldWebBrowserEngine { get; set; }

        [DefaultValue(true)]
		public bool UseOpenGLRenderingInVNC { get; set; }

        [DefaultValue(DateFilter.ThisYear)]
		public DateFilter UserAccessDateFilter { get; set; }

        [DefaultValue(ConnectionLogGridDateKind.Create)]
		public ConnectionLogGridDateKind UserAccessDateKind { get; set; }

        public DateTime? UserAccessEndDate { get; set; }

        public DateTime? UserAccessStartDate { get; set; }

        [DefaultValue(true)]
		public bool UsePuttyActiveX { get; set; }

        [DefaultValue(true)]
        public bool UseRDPGatewayGenericCredential { get; set; }

        [DefaultValue(true)]
        public bool UseRDPGenericCredential { get; set; }

        /// <summary>
        /// Returns the backing list itself, not a copy, so callers edit the stored templates
        /// directly.
        /// </summary>
        [XmlIgnore]
		public SortableBindingList<UserInfoTemplate> UserTemplates
        {
	        get
	        {
				return this.userTemplates;
	        }
        }

        /// <summary>
        /// Serialized form of UserTemplates, exposed as an array copy of the list.
        /// </summary>
        public UserInfoTemplate[] UserTemplatesArray
        {
            get
            {
                return this.UserTemplates.ToArray();
            }
            set
            {
	            // Clearing through the property and adding through the field touch the same list,
	            // so an assigned array replaces the previous contents entirely.
	            this.UserTemplates.Clear();
                this.userTemplates.AddRange(value);
            }
        }

        [DefaultValue(true)]
		public bool UseSmartReconnectAction { get; set; }

        [DefaultValue(false)]
		public bool UseSmartReconnectFullscreen { get; set; }

        [DefaultValue(true)]
		public bool UseSQLConnection { get; set; }

        [DefaultValue(true)]
		public bool UseTempFolder { get; set; }

        [DefaultValue(false)]
		public bool UseTouchUI { get; set; }

        [DefaultValue(false)]
		public bool UseWebPageTitleAsMainTabText { get; set; }

        /// <summary>
        /// Serialized form of the variables list, exposed as an array copy.
        /// </summary>
        public OptionVariable[] VariablesArray
        {
            get
            {
                return this.variables.ToArray();
            }
            set
            {
	            // The list is cleared before the null check, so assigning null leaves it empty
	            // rather than keeping the old variables.
	            this.variables.Clear();
                if (value == null)
                {
                    return;
                }
	            this.variables.AddRange(value);
            }
        }

        [DefaultValue(0)]
		public int VideoQuality { get; set; }

        [DefaultValue(VideoRecorderFormat.mp4)]
		public VideoRecorderFormat VideoRecorderFormat { get; set; }

        [DefaultValue(5)]
		public int VideoRecorderFrameRate { get; set; }

        [DefaultValue(VideoRecorderFrameSize.Native)]
		public VideoRecorderFrameSize VideoRecorderFrameSize { get; set; }

        [DefaultValue(DisplayMonitor.AllMonitor)]
		public DisplayMonitor VideoRecorderMonitor { get; set; }

        [DefaultValue(true)]
		public bool VideoRecorderOpenFileLocation { get; set; }

        [DefaultValue(true)]
		public bool VideoRecorderShowCursor { get; set; }

        [DefaultValue(VideoRecorderSource.SelectedMonitor)]
		public VideoRecorderSource VideoRecorderSource { get; set; }

        [DefaultValue("")]
		public string VirtualBoxInstallationPath { get; set; }

        [DefaultValue(240)]
		public int VirtualMachineThumbnailHeight { get; set; }

        [DefaultValue(320)]
		public int VirtualMachineThumbnailWidth { get; set; }

        [DefaultValue("")]
		public string VirtualPCInstallationPath { get; set; }

        [DefaultValue("")]
		public string VMRCInstallationPath { get; set; }

        [DefaultValue("")]
		public string VMwareInfrastructureInstallationPath { get; set; }

        [DefaultValue("")]
		public string VMwarePlayerInstallationPath { get; set; }

        [DefaultValue(VMWareConsoleType.vSphere)]
		public VMWareConsoleType VMWareRemoteConsoleMode { get; set; }

        [DefaultValue(false)]
		public bool VmWareUseLegacyPowerCli { get; set; }

        [DefaultValue("")]
		public string VMwareWorkstationInstallationPath { get; set; }

        [DefaultValue("")]
		public string VNCInstallationPath { get; set; }

        [DefaultValue("")]
		public string VNCPlusInstallationPath { get; set; }

        [DefaultValue(5)]
		public int VPNExistingSessionWaitTime { get; set; }

        [DefaultValue(WaitProgressMode.Dots)]
		public WaitProgressMode WaitProgressMode { get; set; }

        [DefaultValue(true)]
		public bool WakeOnLanAutoCloseMessage { get; set; }

        [DefaultValue(10)]
		public int WakeOnLanAutoCloseMessageSeconds { get; set; }

        [DefaultValue("")]
		public string WakeOnLANBroadcastIPAddress { get; set; }

        [DefaultValue(7)]
		public int WakeOnLanPort { get; set; }

        [DefaultValue(WebBrowserExtensionMode.None)]
		public WebBrowserExtensionMode WebBrowserExtensionMode { get; set; }

        [DefaultValue(false)]
		public bool WebBrowserScriptErrorsSuppressed { get; set; }

        [DefaultValue("")]
		public string WindowsVirtualPCInstallationPath { get; set; }

        [DefaultValue("")]
		public string WinSCPInstallationPath { get; set; }

        [DefaultValue("")]
		public string XenCenterInstallationPath { get; set; }

        [DefaultValue("")]
		public string XLaunchInstallationPath { get; set; }

        /// <summary>
        /// A null tool is ignored. There is no duplicate check, so adding the same tool twice
        /// stores two entries.
        /// </summary>
        public void AddSessionTool(OptionSessionTool sessionTool)
        {
            if (sessionTool == null) { return; }
	        this.sessionTools.Add(sessionTool);
        }

        /// <summary>
        /// Runs before the options are saved and currently only calls
        /// CleanDefaultSessionToolVisibility.
        /// </summary>
        public void BeforeSave()
        {
	        this.CleanDefaultSessionToolVisibility();
        }

        /// <summary>
        /// Linear scan that returns the first entry whose AddOnId equals the Guid, or null when
        /// none matches.
        /// </summary>
        public OptionGlobalAddOnSettings FindGlobalAddOnSettings(Guid addOnId)
        {
            foreach (var globalAddOnSettings in this.addOnGlobalSettings)
            {
              if (globalAddOnSettings.AddOnId == addOnId)
              {
                  return globalAddOnSettings;
              }
            }
            return null;
        }

        /// <summary>
        /// Scans SessionTools with string ==, an ordinal, case-sensitive comparison: "abc" does not
        /// match "ABC". When IDs repeat, the first match wins, and null means no match.
        /// </summary>
        public OptionSessionTool FindSessionTool(string id)
        {
            foreach (var sessionTool in this.SessionTools)
            {
              if (sessionTool.ID == id)
              {
                  return sessionTool;
              }
            }
            return null;
        }

        /// <summary>
        /// Returns null both when no entry exists and when an entry exists whose Data is null;
        /// callers cannot tell these two cases apart.
        /// </summary>
        public string GetGlobalAddOnSettings(Guid addOnId) 
        { 
            var globalSetting = this.FindGlobalAddOnSettings(addOnId);
            if (globalSetting != null)
            {
                return globalSetting.Data;
            }
            return null;
        }

        public object GetProperty(string containerName, string propertyName)
        {
	        return BusinessHelper.GetProperty(this, containerName, propertyName);
        }

		/// <summary>
		/// Builds a new TerminalColorList on each call from the individual SSH color properties.
		/// Normal colors map to the plain ANSI slots, Bright colors to the Bold slots, cursor
		/// foreground to ColorCursorText and cursor background to ColorCursorColor.
		/// </summary>
		public TerminalColorList GetSSHTerminalColorList()
        {
            return new TerminalColorList()
            {
              ColorDefaultForeground = this.SSHTerminalColorDefaultForeground,
              ColorDefaultBackground = this.SSHTerminalColorDefaultBackground,
              ColorSelectionForeground = this.SSHTerminalColorSelectionForeground,
              ColorSelectionBackground = this.SSHTerminalColorSelectionBackground,
              ColorCursorText = this.SSHTerminalColorCursorForeground,
              ColorCursorColor = this.SSHTerminalColorCursorBackground,
              ColorANSIBlack = this.SSHTerminalColorNormalBlack,
              ColorANSIBlackBold = this.SSHTerminalColorBrightBlack,
              ColorANSIRed = this.SSHTerminalColorNormalRed,
              ColorANSIRedBold = this.SSHTerminalColorBrightRed,
              ColorANSIGreen = this.SSHTerminalColorNormalGreen,
              ColorANSIGreenBold = this.SSHTerminalColorBrightGreen,
              ColorANSIYellow = this.SSHTerminalColorNormalYellow,
              ColorANSIYellowBold = this.SSHTerminalColorBrightYellow,
              ColorANSIBlue = this.SSHTerminalColorNormalBlue,
              ColorANSIBlueBold = this.SSHTerminalColorBrightBlue,
              ColorANSIMagenta = this.SSHTerminalColorNormalMagenta,
              ColorANSIMagentaBold = this.SSHTerminalColorBrightMagenta,
              ColorANSICyan = this.SSHTerminalColorNormalCyan,
              ColorANSICyanBold = this.SSHTerminalColorBrightCyan,
              ColorANSIWhite = this.SSHTerminalColorNormalWhite,
              ColorANSIWhiteBold = this.SSHTerminalColorBrightWhite
            };
        }

		/// <summary>
		/// A null excluded-safes list falls back to CyberArkManager.SystemSafes, so with no custom
		/// list only the system safes count as excluded.
		/// </summary>
		public bool IsCyberArkExcludedSafe(string safe)
        {
            return (this.CyberArkExcludedSafes ?? CyberArkManager.SystemSafes).Contains(safe);
        }

		/// <summary>
		/// DebugLevel is a bit mask, and a level matches only if all of its bits are set. For
		/// example, with DebugLevel 6, level 4 gives 6 &amp; 4 = 4 (true), level 1 gives 0 (false),
		/// and level 6 needs both bits. A mask of 0 short-circuits to false, and any exception in
		/// the test also yields false.
		/// </summary>
		public bool IsDebugLevel(DebugLevel level)
        {
            if (this.DebugLevel == 0)
            {
                return false;
            }

            try
            {
                return (this.DebugLevel & (int)level) == (int)level;
            }
            catch
            {
                return false;
            }
        }

		/// <summary>
		/// Membership test: IndexOf returns -1 when id is absent from excludedTypes, so any index
		/// of 0 or more means the type is excluded.
		/// </summary>
		public bool IsExludedType(string id)
        {
            return (this.excludedTypes.IndexOf(id) > -1);
        }

		/// <summary>
		/// Same bit-mask rule as IsDebugLevel, applied to ProfilerLevel: 0 or a thrown exception
		/// gives false, and otherwise every bit of level must be set.
		/// </summary>
		public bool IsProfilerLevel(ProfilerLevel level)
        {
            if (this.ProfilerLevel == 0)
            {
                return false;
            }

            try
            {
                return (this.ProfilerLevel & (int)level) == (int)level;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the custom path and executable override lists and sets every listed tool path to
        /// string.Empty. For the paths declared above with DefaultValue(""), that value is then
        /// omitted from the next save.
        /// </summary>
        public void ResetInstallationPaths()
        {
            this.CustomInstallationPathList.Clear();
            this.ExecutableOverrideList.Clear();
            this.AutoHotKeyInstallationPath = string.Empty;
            this.AutoIt3InstallationPath = string.Empty;
            this.ChocolateyInstallationPath = string.Empty;
            this.CiscoVPNClientInstallationPath = string.Empty;
            this.CitrixInstallationPath = string.Empty;
            this.DamewareInstallationPath = string.Empty;
            this.FilezillaInstallationPath = string.Empty;
            this.FirefoxInstallationPath = string.Empty;
            this.GoogleChromeInstallationPath = string.Empty;
            this.HpRGSInstallationPath = string.Empty;
            this.HyperVInstallationPath = string.Empty;
            this.KeePassInstallationPath = string.Empty;
            this.PCAnywhereInstallationPath = string.Empty;
            this.PCAnywherePath = string.Empty;
            this.PSExecInstallationPath = string.Empty;
            this.PasswordVaultManagerInstallationPath = string.Empty;
            this.PowerShellInstallationPath = string.Empty;
            this.PuttyInstallationPath = string.Empty;
            this.RDClientInstallationPath = string.Empty;
            this.RadminInstallationPath = string.Empty;
            this.RemoteAssistanceInstallationPath = string.Empty;
            this.SNMPInstallationPath = string.Empty;
            this.SafariInstallationPath = string.Empty;
            this.SkypeInstallationPath = string.Empty;
            this.SonicVPNClientInstallationPath = string.Empty;
            this.TSXClientInstallationPath = string.Empty;
            this.TeamViewerInstallationPath = string.Empty;
            this.TightVNCInstallationPath = string.Empty;
            this.UltraVNCInstallationPath = string.Empty;
            this.VMRCInstallationPath = string.Empty;
            this.VMwareInfrastructureInstallationPath = string.Empty;
            this.VMwarePlayerInstallationPath = string.Empty;
            this.VMwareWorkstationInstallationPath = string.Empty;
            this.VNCInstallationPath = string.Empty;
            this.VNCPlusInstallationPath = string.Empty;
            this.VirtualBoxInstallationPath = string.Empty;
            this.VirtualPCInstallationPath = string.Empty;
            this.WinSCPInstallationPath = string.Empty;
            this.WindowsVirtualPCInstallationPath = string.Empty;
            this.XLaunchInstallationPath = string.Empty;
            this.XenCenterInstallationPath = string.Empty;
        }

        /// <summary>
        /// Adds a new entry when none exists for the Guid and otherwise overwrites its Data,
        /// returning true in both cases. Routing all writes through here keeps at most one entry
        /// per add-on.
        /// </summary>
        public bool SaveGlobalAddOnSettings(Guid addOnId, string data) 
        {
            var globalSetting = this.FindGlobalAddOnSettings(addOnId);
            if (globalSetting == null)
            {
                globalSetting = new OptionGlobalAddOnSettings(addOnId, data);
                this.addOnGlobalSettings.Add(globalSetting);
                return true;
            }
            else
            {
                globalSetting.Data = data;
                return true;
            }
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerialize&lt;Member&gt; before writing that member; returning
        /// false omits the element from the output but does not stop it from being read on load.
        /// Here an add-on settings collection that is null or empty is not written.
        /// </summary>
        public bool ShouldSerializeAddOnGlobalSettings()
        {
            return !AddOnGlobalSettings.IsNullOrEmpty();
        }

        public bool ShouldSerializeConnectionStatusReportSelectedStatusIDs()
        {
            // Selected status IDs are written only when at least one is selected.
            return this.connectionStatusReportSelectedStatusIDs.Count > 0;
        }
		
        public bool ShouldSerializeCopyOptionParameters()
        {
            // With a null object, null == false is false, so nothing is written. Only a non-null,
            // non-empty object is written.
            return this.CopyOptionParameters?.IsEmpty == false;
        }

        public bool ShouldSerializeCustomInstallationPathArray()
        {
            // The custom installation path array is written only when it is neither null nor
            // empty.
            return CustomInstallationPathArray.IsNullOrEmpty() == false;
        }

        public bool ShouldSerializeCyberArkExcludedSafes()
        {
            // A null list is not written, and the lookup in IsCyberArkExcludedSafe then falls back
            // to the system safes anyway.
            if (this.CyberArkExcludedSafes == null)
            {
                return false;
            }

            // Compares the two lists as sets in both directions, so order and duplicates do not
            // matter. For example, a custom list {A, B} against system safes {B, A} is not
            // written, while {A} against {A, B} is.
            return CyberArkExcludedSafes.Any(x => !CyberArkManager.SystemSafes.Contains(x)) ||
                   CyberArkManager.SystemSafes.Any(x => !this.CyberArkExcludedSafes.Contains(x));
        }

        /// <summary>
        /// Always false: this member is never written back, but an element already present in a
        /// file is still read on load.
        /// </summary>
        public bool ShouldSerializeDataSourcesLegacy()
        {
            return false;
        }

        public bool ShouldSerializeDefaultProxy()
        {
            // Writes the proxy only when its type differs from Default. This relies on
            // DefaultProxy being non-null, otherwise the check throws during serialization.
            return this.DefaultProxy.ProxySettingType != ProxySettingType.Default;
        }

        public bool ShouldSerializeDeleteOnStartUp()
        {
            // Delete-on-startup entries are written only when there is at least one.
            return DeleteOnStartUp.Count > 0;
        }

        public bool ShouldSerializeDisableAnalytics()
        {
            // This flag does not exist anymore and will be removed from the serialization
            return false;
        }

        public bool ShouldSerializeDuplicateEntryReportConfiguration()
        {
            // Like DefaultProxy, this dereferences the configuration without a null check, and it
            // is written only when not empty.
            return this.DuplicateEntryReportConfiguration.IsEmpty == false;
        }

        public bool ShouldSerializeExcludedTypes()
        {
            // Excluded types are written only when the list is neither null nor empty.
            return ExcludedTypes.IsNullOrEmpty() == false;
        }

        public bool ShouldSerializeExecutableOverrideArray()
        {
            // Executable overrides are written only when the array is neither null nor empty.
            return ExecutableOverrideArray.IsNullOrEmpty() == false;
        }

        public bool ShouldSerializeFilterArray()
        {
            // Filters are written only when the array is neither null nor empty.
            return !FilterArray.IsNullOrEmpty();
        }

        // This method is called by XmlSerializer to determine if it should serialize the instance of Inventory.
        public bool ShouldSerializeInventory()
        {
            return !Inventory.isEmpty();
        }

        public bool ShouldSerializeLogMessageFiltersArray()
        {
            // Log message filters are written only when the array is neither null nor empty.
            return !LogMessageFiltersArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeLogOnCloseCommentsFiltersArray()
        {
            // Close-comment log filters are written only when the array is neither null nor empty.
            return !LogOnCloseCommentsFiltersArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeLogOnOpenCommentsFiltersArray()
        {
            // Open-comment log filters are written only when the array is neither null nor empty.
            return !LogOnOpenCommentsFiltersArray.IsNullOrEmpty();
        }

        public bool ShouldSerializePasswordConfigurationTemplates()
        {
            // Password configuration templates are written only when at least one exists.
            return this.PasswordConfigurationTemplates.Count > 0;
        }

        // This method is called by XmlSerializer to determine if it should serialize the instance of QuickConnect.
        public bool ShouldSerializeQuickConnectArray()
        {
            return !QuickConnectArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeReportsArray()
        {
            // Tests the reports field directly rather than building the array, so no copy is made
            // just to decide.
            return reports.Count > 0;
        }

        public bool ShouldSerializeSavedLogFilterArray()
        {
            // Saved log filters are written only when the array is neither null nor empty.
            return !SavedLogFilterArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeSavedSearchItemParametersArray()
        {
            // Saved search parameters are written only when at least one exists.
            return this.savedSearchItemParameters.Count > 0;
        }

        public bool ShouldSerializeSelectedNewEntryNode()
        {
            // The None selection is left out of the XML.
            return this.SelectedNewEntryNode != ItemTypeEnum.None;
        }

        public bool ShouldSerializeSessionTools()
        {
            // Tests the sessionTools field directly; tools added through AddSessionTool make it
            // serialize.
            return this.sessionTools.Count > 0;
        }
    }
}
