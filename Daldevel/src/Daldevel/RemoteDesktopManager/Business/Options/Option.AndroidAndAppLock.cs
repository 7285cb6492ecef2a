/*
 * Holds the Android application's persisted options and its application-lock password state.
 * Toolbar layouts for RDP, SSH, Telnet and PowerShell are kept in per-protocol dictionaries and
 * exposed to XML serialization as flat "Key = value" string arrays. Data sources are exposed as a
 * sorted, cached array of derived connection types. The lock methods at the end share the
 * SafeApplicationPasswordInfo string: setting a password writes it, checking a password reads it,
 * and checking a password with the PasswordEncrypt method can rewrite it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Droid.Services.Managers;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Shared.Business;
using Daldevel.RemoteDesktopManager.Shared.Business.DataSources;
using Daldevel.Utils;
using RemoteDesktopManager.Models.Logs;
using Services.Android;
using Services.Android.Options;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// String-array form of the RDP toolbar dictionary. Each element holds one button's
        /// ToolbarButtonType name and its ToolbarItem serialized with SaveObjectToString, joined by
        /// " = ".
        /// </summary>
        public string[] RDPToolbarConfigurationArray
        {
            // Each dictionary entry becomes one "Key = serialized item" string, so the array has
            // exactly as many elements as the dictionary has entries.
            get { return rdpToolbarConfiguration.Select(s => s.Key + " = " + s.Value.SaveObjectToString()).ToArray(); }
            set
            {
                // Clearing first makes the assignment replace the whole layout rather than merge
                // into it.
                rdpToolbarConfiguration.Clear();
                foreach (var data in value)
                {
                    // A limit of 2 splits only at the first " = ", so a serialized item that
                    // itself contains " = " stays whole in tmp[1].
                    var tmp = data.Split(" = ", 2, StringSplitOptions.None);

                    // Elements with no " = " separator are skipped.
                    if (tmp.Length == 2)
                    {
                        // Enum.Parse throws if the name is not a ToolbarButtonType member. A key
                        // repeated in the input is overwritten by its later element through the
                        // indexer.
                        rdpToolbarConfiguration[Enum.Parse<ToolbarButtonType>(tmp[0])] =
                            tmp[1].LoadObjectFromString<ToolbarItem>();
                    }
                }
            }
        }

        /// <summary>
        /// Same "Key = serialized item" format and parsing rules as the RDP toolbar array, applied
        /// to the SSH toolbar dictionary.
        /// </summary>
        public string[] SSHToolbarConfigurationArray {
            get
            {
                return sshToolbarConfiguration.Select(s => s.Key + " = " + s.Value.SaveObjectToString()).ToArray();
            }
            set {
                sshToolbarConfiguration.Clear();
                foreach (var data in value)
                {
                    var tmp = data.Split(" = ", 2, StringSplitOptions.None);

                    if (tmp.Length == 2)
                    {
                        sshToolbarConfiguration[Enum.Parse<ToolbarButtonType>(tmp[0])] =
                            tmp[1].LoadObjectFromString<ToolbarItem>();
                    }
                }
            }
        }

        /// <summary>
        /// Same format and parsing rules as the RDP toolbar array, applied to the Telnet toolbar
        /// dictionary.
        /// </summary>
        public string[] TelnetToolbarConfigurationArray {
            get
            {
                return telnetToolbarConfiguration.Select(s => s.Key + " = " + s.Value.SaveObjectToString()).ToArray();
            }
            set {
                telnetToolbarConfiguration.Clear();
                foreach (var data in value)
                {
                    var tmp = data.Split(" = ", 2, StringSplitOptions.None);

                    if (tmp.Length == 2)
                    {
                        telnetToolbarConfiguration[Enum.Parse<ToolbarButtonType>(tmp[0])] =
                            tmp[1].LoadObjectFromString<ToolbarItem>();
                    }
                }
            }
        }

        /// <summary>
        /// XmlIgnore keeps the serializer from writing the live list directly; it is saved through
        /// ApplicationKnownCertificatesArray instead.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> ApplicationKnownCertificates => applicationKnownCertificates;

        /// <summary>
        /// Serializable copy of the known-certificate list. The getter returns a snapshot, and the
        /// setter replaces the list's contents.
        /// </summary>
        public string[] ApplicationKnownCertificatesArray
        {
            get { return applicationKnownCertificates.ToArray(); }
            set
            {
                applicationKnownCertificates.Clear();
                // A null assignment leaves the list empty instead of failing in the loop.
                if (value == null)
                {
                    return;
                }

                foreach (var s in value)
                {
                    applicationKnownCertificates.Add(s);
                }
            }
        }

        /// <summary>
        /// Same format and parsing rules as the RDP toolbar array, applied to the PowerShell
        /// toolbar dictionary.
        /// </summary>
        public string[] PowershellToolbarConfigurationArray {
            get
            {
                return powershellToolbarConfiguration.Select(s => s.Key + " = " + s.Value.SaveObjectToString()).ToArray();
            }
            set {
                powershellToolbarConfiguration.Clear();
                foreach (var data in value)
                {
                    var tmp = data.Split(" = ", 2, StringSplitOptions.None);

                    if (tmp.Length == 2)
                    {
                        powershellToolbarConfiguration[Enum.Parse<ToolbarButtonType>(tmp[0])] =
                            tmp[1].LoadObjectFromString<ToolbarItem>();
                    }
                }
            }
        }

        /// <summary>
        /// XmlSerializer omits a property whose value equals its DefaultValue. The attribute does
        /// not set the initial value.
        /// </summary>
        [DefaultValue(false)]
        public bool AlwaysHideAndroidNavigationBar { get; set; }

        [DefaultValue(false)]
        public bool AlwaysOpenSessionInLandscapeMode { get; set; }

        [DefaultValue(true)]
        public bool AlwaysSaveMinimalistToolbarLastPosition { get; set; }

        /// <summary>
        /// 60 * 1000 = 60000 ms, which is one minute.
        /// </summary>
        [DefaultValue(60 * 1000)]
        public int ApplicationLockTimerMs { get; set; }

        [DefaultValue(0)]
        public int ARDToolbarConfigurationMigration { get; set; }

        [DefaultValue(false)]
        public bool AutoCollapseToolbar { get; set; }

        [DefaultValue(true)]
        public bool ConfirmBeforeCancellingChanges { get; set; }

        [DefaultValue(DarkThemePreference.None)]
        public DarkThemePreference DarkThemePreference { get; set; }

        /// <summary>
        /// Each XmlArrayItem entry lets the serializer write and read that concrete data source
        /// type inside the array. XmlArray stores the whole array under a "DataSources" element.
        /// </summary>
        [XmlArrayItem(typeof(DaldevelOnlineDriveConnectionDataSource))]
        [XmlArrayItem(typeof(DropBoxConnectionDataSource))]
        [XmlArrayItem(typeof(FtpConnectionDataSource))]
        [XmlArrayItem(typeof(GoogleDriveConnectionDataSource))]
        [XmlArrayItem(typeof(MariaDBConnectionDataSource))]
        [XmlArrayItem(typeof(MySQLConnectionDataSource))]
        [XmlArrayItem(typeof(RDMOConnectionDataSource))]
        [XmlArrayItem(typeof(RDMSConnectionDataSource))]
        [XmlArrayItem(typeof(S3ConnectionDataSource))]
        [XmlArrayItem(typeof(SFTPConnectionDataSource))]
        [XmlArrayItem(typeof(SQLServerConnectionDataSource))]
        [XmlArrayItem(typeof(WebDavConnectionDataSource))]
        [XmlArrayItem(typeof(XmlConnectionDataSource))]
        [XmlArrayItem(typeof(HubConnectionDataSource))]
        [XmlArrayItem(typeof(HubPersonalConnectionDataSource))]
        [XmlArray("DataSources")]
        public BaseConnectionDataSource[] DataSourcesLegacy
        {
            get
            {
                // The cached array is rebuilt only when its length differs from the list's count,
                // or when it is null, because null?.Length never equals an int.
                if (dataSourceArray?.Length != dataSourceList.Count)
                {
                    dataSourceArray = dataSourceList.ToArray();
                }

                return dataSourceArray;
            }
            set
            {
                // DataSourceListClear empties dataSourceList before the loaded items are added.
                DataSourceListClear();

                foreach (var ds in value)
                {
                    dataSourceList.Add(ds);
                }

                // Ordinal comparison sorts by character code, so "Zeta" comes before "alpha"
                // because uppercase letters have lower codes.
                dataSourceList.Sort((dataSourceA, dataSourceB) => string.CompareOrdinal(dataSourceA.Name, dataSourceB.Name));
                // Refreshing the cache here keeps the getter from rebuilding it on the next read.
                dataSourceArray = dataSourceList.ToArray();
            }
        }

        [DefaultValue(false)]
        public bool DisableInputButtons { get; set; }

        [DefaultValue(false)]
        public bool DisableLocalIme { get; set; }

        [DefaultValue(false)]
        public bool DisableScreenTimeout { get; set; }

        [DefaultValue(false)]
        public bool DisplayKeyPressed { get; set; }

        [DefaultValue(false)]
        public bool EnableKeyboardLayoutCompatibilityMode { get; set; }

        [DefaultValue(false)]
        public bool EnableRDPLogging { get; set; }

        [DefaultValue(EntryTouchAction.None)]
        public EntryTouchAction EntryTouchAction { get; set; }

        /// <summary>
        /// List properties like this one start as empty lists, so callers can add to them without a
        /// null check unless null is assigned.
        /// </summary>
        public List<string> FtpStartingLocationMigratorDone { get; set; } = new List<string>();

        [DefaultValue(false)]
        public bool ForceDynamicResolution { get; set; }

        public List<string> HelpMessageTagsSeen { get; set; } = new List<string>();

        public List<string> NotificationTagIsRead { get; set; } = new List<string>();

        public List<string> NotificationTagIsDeleted { get; set; } = new List<string>();

        [DefaultValue(false)]
        public bool HideRepositorySelector { get; set; }

        /// <summary>
        /// This list has no initializer and can be null; ShouldSerializeInstalledCertificates
        /// accounts for that.
        /// </summary>
        public List<CertificateItem> InstalledCertificates { get; set; }

        [DefaultValue(true)]
        public bool IntroductionWizardCompleted { get; set; }

        [DefaultValue("")]
        public string KeyboardLayoutStr { get; set; }

        [DefaultValue("")]
        public string KeyboardLayoutText { get; set; }

        [DefaultValue(false)]
        public bool KeyboardChangeAltRightBehavior { get; set; }

        public Guid LastDataSourceGuid { get; set; }

        [DefaultValue(true)]
        public bool LogGlobalAllRepositories { get; set; }

        [DefaultValue(500)]
        public int LongPressDelay { get; set; }

        [DefaultValue(0)]
        public int MasterPasswordFailedAttemptsCount { get; set; }

        /// <summary>
        /// A null value means no lock-out time is stored.
        /// </summary>
        [DefaultValue(null)]
        public DateTime? MasterPasswordLockedUntil { get; set; }

        [DefaultValue(60)]
        public int MouseAccelerationSpeed { get; set; }

        [DefaultValue(false)]
        public bool OpenDVLSOauthInExternalBrowser { get; set; }

        [DefaultValue(false)]
        public bool OpenWebSessionsInExternalBrowserWhenDisplayModeIsExternal { get; set; }

        [DefaultValue(true)]
        public bool OptimizeEntryListCreation { get; set; }

        [DefaultValue(true)]
        public bool OpenSessionInExternalDisplayWhenAvailable { get; set; }

        [DefaultValue(false)]
        public bool OverrideLanguage { get; set; }

        [DefaultValue(true)]
        public bool ConnectionListKeepSelectedPosition { get; set; }

        [DefaultValue(true)]
        public bool ProtectDataFromScreenCapture { get; set; }

        [DefaultValue(false)]
        public bool PreventTapjacking { get; set; }

        [DefaultValue(false)]
        public bool RDPAutoScaleFactorEnabled { get; set; }

        [DefaultValue("")]
        public string RDPClientName { get; set; }

        [DefaultValue(true)]
        public bool RDPHorizontalScrolling { get; set; }

        [DefaultValue(ScreenSize.RDPScreen_Auto)]
        public ScreenSize RDPScreenSizeOverride { get; set; }

        [DefaultValue(0)]
        public int RDPScreenSizeOverrideCustomHeight { get; set; }

        [DefaultValue(0)]
        public int RDPScreenSizeOverrideCustomWidth { get; set; }

        [DefaultValue(false)]
        public bool RDPScreenSizeOverrideEnabled { get; set; }

        [DefaultValue(true)]
        public bool RDPUseMinimalistToolbar { get; set; }

        [DefaultValue(DraggableMode.DragTowardEdge)]
        public DraggableMode RDPToolbarDraggableMode { get; set; }

        [DefaultValue(ToolbarOrientation.Auto)]
        public ToolbarOrientation RDPToolbarOrientation { get; set; }

        [DefaultValue(false)]
        public bool Debug { get; set; }

        [DefaultValue(DesktopScaleFactor.Scale100)]
        public DesktopScaleFactor RDPDesktopScaleFactor { get; set; }

        [DefaultValue(false)]
        public bool StretchResolution { get; set; }

        /// <summary>
        /// Custom mode returns the stored custom height. Any other mode indexes
        /// Consts.RDP_SCREEN_HEIGHT by the enum's integer value, so enum member order must match
        /// the array order; a mode whose value is 3 reads element 3.
        /// </summary>
        public int RDPScreenSizeOverrideRdpScreenHeight
        {
            get { return RDPScreenSizeOverride == ScreenSize.RDPScreen_Custom ? RDPScreenSizeOverrideCustomHeight : Consts.RDP_SCREEN_HEIGHT[(int)RDPScreenSizeOverride]; }
        }

        /// <summary>
        /// Width counterpart of the height property, using RDPScreenSizeOverrideCustomWidth and
        /// Consts.RDP_SCREEN_WIDTH in the same way.
        /// </summary>
        public int RDPScreenSizeOverrideRdpScreenWidth
        {
            get { return RDPScreenSizeOverride == ScreenSize.RDPScreen_Custom ? RDPScreenSizeOverrideCustomWidth : Consts.RDP_SCREEN_WIDTH[(int)RDPScreenSizeOverride]; }
        }

        [DefaultValue(RDPSessionLogoffTimeout.Off)]
        public RDPSessionLogoffTimeout RDPSessionLogoffTimeout { get; set; }

        [DefaultValue(false)]
        public bool RemoveGapsBetweenRDPToolbarButtons { get; set; }

        [DefaultValue(false)]
        public bool RemoveGapsBetweenARDToolbarButtons { get; set; }

        [DefaultValue(false)]
        public bool RemoveGapsBetweenVNCToolbarButtons { get; set; }

        [DefaultValue(false)]
        public bool RemoveGapsBetweenSSHToolbarButtons { get; set; }

        [DefaultValue(false)]
        public bool RemoveGapsBetweenTelnetToolbarButtons { get; set; }

        [DefaultValue(false)]
        public bool RemoveGapsBetweenPowershellToolbarButtons { get; set; }

        [DefaultValue(88)]
        public int RotationUnit { get; set; }

        /// <summary>
        /// Written by SetApplicationPasswordInfo and read by IsValidApplicationPasswordInfo; its
        /// content depends on which password method wrote it.
        /// </summary>
        [DefaultValue("")]
        public string SafeApplicationPasswordInfo { get; set; }

        [DefaultValue(null)]
        public string SafeBiometricInfo { get; set; }

        [DefaultValue(false)]
        public bool SendInputAsUnicode { get; set; }

        [DefaultValue(true)]
        public bool SendVNCInputAsUnicode { get; set; }

        [DefaultValue(true)]
        public bool SessionEnableFullScreenGesture { get; set; }

        [DefaultValue(false)]
        public bool ScopedStorageMigrated { get; set; }

        public List<Guid> ScopedStorageDatasourcesGuidMigrated { get; set; } = new List<Guid>();

        public List<ScopeStorageMigratorLogs> ScopedStorageMigrationLogs { get; set; } = new List<ScopeStorageMigratorLogs>();

        /// <summary>
        /// XmlIgnore keeps this list in memory only, so it is empty again after options are
        /// reloaded.
        /// </summary>
        [XmlIgnore]
        public List<Guid> TemporaryScopedStorageDatasourcesGuidMigrated { get; set; } = new List<Guid>();

        [DefaultValue(false)]
        public bool SessionInvertBluetoothMouseButtons { get; set; }

        [DefaultValue(false)]
        public bool SessionInvertMouseWheelDirection { get; set; }

        [DefaultValue(false)]
        public bool SessionOpenFullScreen { get; set; }

        [DefaultValue(SessionPointerSizeMode.Dynamic)]
        public SessionPointerSizeMode SessionPointerSizeMode { get; set; }

        [DefaultValue(false)]
        public bool SessionShowAndroidStatusBar { get; set; }

        [DefaultValue(SessionTabBarDisplayMode.Auto)]
        public SessionTabBarDisplayMode SessionTabBarDisplayMode { get; set; }

        [DefaultValue(false)]
        public bool ShowSessionScrollbar { get; set; }

        [DefaultValue(false)]
        public bool TerminalUseLargeToolbar { get; set; }

        [DefaultValue(false)]
        public bool TreeViewHideExpiredGroups { get; set; }

        [DefaultValue(true)]
        public bool TwoLayerTerminalToolbar { get; set; }

        [DefaultValue(false)]
        public bool UseOneFingerScrollInTouchpadMode { get; set; }

        [DefaultValue(DefaultSection.ConnectionList)]
        public DefaultSection DefaultSectionAtStartup { get; set; }

        [DefaultValue(false)]
        public bool VNCDisableCursorUpdates { get; set; }

        [DefaultValue(false)]
        public bool VNCHorizontalScrolling { get; set; }

        [DefaultValue(false)]
        public bool UseFingerprint { get; set; }

        [DefaultValue(true)]
        public bool UseMouseAcceleration { get; set; }

        [DefaultValue(false)]
        public bool UseNormalizedSearch { get; set; }

        [DefaultValue(false)]
        public bool UsePointerCapture { get; set; }

        [DefaultValue(false)]
        public bool UseTouchpadModeByDefault { get; set; }

        /// <summary>
        /// Public entry point that passes straight to SetApplicationPasswordInfo.
        /// </summary>
        public void SetApplicationLockOptionInfo(string key, OptionsPasswordValidationMethod method = OptionsPasswordValidationMethod.PasswordEncrypt)
        {
            SetApplicationPasswordInfo(key, method);
        }

        /// <summary>
        /// Public entry point to IsValidApplicationPasswordInfo. With the default PasswordEncrypt
        /// method it can also migrate the stored info, so a check can change
        /// SafeApplicationPasswordInfo.
        /// </summary>
        public bool CheckApplicationPasswordInfo(string key, OptionsPasswordValidationMethod method = OptionsPasswordValidationMethod.PasswordEncrypt)
        {
            return IsValidApplicationPasswordInfo(key, method);
        }

        public bool CanUseBiometric()
        {
            return IsDefaultApplicationPasswordInfo();
        }

        /// <summary>
        /// Passing checkPasswordOnly as true asks only whether the application password can lock
        /// the app; otherwise the general CanLockApplication answer is returned.
        /// </summary>
        public bool IsApplicationLockOptionAvailable(bool checkPasswordOnly = false)
        {
            return checkPasswordOnly ? LockService.CanLockWithApplicationPassword : LockService.CanLockApplication;
        }

        public bool IsApplicationLockOptionMigrated()
        {
            return IsApplicationPasswordMigrated();
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerializeX by convention, so InstalledCertificates is left out
        /// of the output when it is null or empty.
        /// </summary>
        public bool ShouldSerializeInstalledCertificates()
        {
            return InstalledCertificates != null && InstalledCertificates.Count > 0;
        }

        /// <summary>
        /// Fixed payload stored in SafeApplicationPasswordInfo; only whether it can be recovered
        /// matters, never its content.
        /// </summary>
        private static string ApplicationPasswordInfoData()
        {
            return "{55D7E2D0-2D33-4DBB-958E-1BC8FF751781}";
        }

        /// <summary>
        /// The info counts as migrated when it can be read back with MigrationKey. Passing Legacy
        /// keeps IsValidApplicationPasswordInfo from calling this method again, which prevents
        /// unbounded recursion.
        /// </summary>
        private bool IsApplicationPasswordMigrated()
        {
            return IsValidApplicationPasswordInfo(MigrationKey(), OptionsPasswordValidationMethod.Legacy);
        }

        private bool IsDefaultApplicationPasswordInfo()
        {
            return CheckApplicationPasswordInfo(Key(), OptionsPasswordValidationMethod.Legacy);
        }

        private bool IsValidApplicationPasswordInfo(string key, OptionsPasswordValidationMethod method)
        {
            var isValid = false;

            isValid = SafeApplicationPasswordInfo.Deobfuscate(key) != null;

            if (method == OptionsPasswordValidationMethod.PasswordEncrypt && LockService.IsEncryptionSupported)
            {
                if (IsApplicationPasswordMigrated())
                {
                    isValid = LockService.EnsureApplicationUnlocked(key);
                }
                else if (isValid)
                {
                    // For info that is not migrated and whose legacy check passed, the info is
                    // rewritten in the encrypted form. The result is still the legacy result, and
                    // later checks then take the migrated path.
                    SetApplicationLockOptionInfo(key, OptionsPasswordValidationMethod.PasswordEncrypt);
                }
            }

            return isValid;
        }

        private static string MigrationKey()
        {
            return "{5A4A3E07-76S5-49U9-903D-C4I31BAZ354D}";
        }

        /// <summary>
        /// Stores the application password information. The PasswordEncrypt method with encryption
        /// support stores a marker readable with MigrationKey; any other case stores data readable
        /// with the caller's key.
        /// </summary>
        private void SetApplicationPasswordInfo(string key, OptionsPasswordValidationMethod method)
        {
            if (method == OptionsPasswordValidationMethod.PasswordEncrypt && LockManager.IsEncryptionSupported)
            {
                // The stored info no longer depends on the password, so it only marks migration,
                // which IsApplicationPasswordMigrated later tests.
                SafeApplicationPasswordInfo = ApplicationPasswordInfoData().Obfuscate(MigrationKey());
                // An empty or null key records that no encrypted application password is set.
                ApplicationPasswordEncrypt = !string.IsNullOrEmpty(key);
                // The key itself is handed to LockManager for saving, because
                // SafeApplicationPasswordInfo no longer carries it.
                LockManager.SaveApplicationLogon(key, 1000);
            }
            else
            {
                // In legacy form the key itself is needed to read the info back, which is how
                // IsValidApplicationPasswordInfo checks a password.
                SafeApplicationPasswordInfo = ApplicationPasswordInfoData().Obfuscate(key);
            }
        }
    }
}
