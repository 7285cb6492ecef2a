/*
 * Android-side settings types. RestartOptions takes a snapshot of the current data source location
 * and turns it into a string. The Option partial class supplies the XmlSerializer ShouldSerialize
 * hooks, the default values, session-tool cleanup and local-template migration; migration saves
 * the options back through OptionManager when any template changes. OptionClipboard holds
 * clipboard delay and blacklist settings. It keeps a list of predefined process delays in memory,
 * writes out only the user's overrides, and rebuilds the predefined entries each time DelaysRaw is
 * assigned.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers.Migrate;
using Daldevel.Utils;
using Daldevel.Utils.Android;
using System.Linq;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;
using Android.OS;
using System.Xml.Linq;
using Android.Media;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using RemoteDesktopManager.Android;
using Android.Content;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Util;
using Java.Util;
using Services.Android;
using Daldevel.RemoteDesktopManager.Tasks;
using Java.Security;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    [Serializable]
    [XmlSerializerAssembly("RemoteDesktopManager.Core.XmlSerializers")]
    public class RestartOptions
    {
        /// <summary>
        /// Each read builds a new instance, so the value is a snapshot of the options taken at that
        /// moment, not a shared object.
        /// </summary>
        public static RestartOptions Current => new RestartOptions();

        public DataSourceLocation DataSourceLocation { get; set; }

        public RestartOptions()
        {
            // Copies from OptionManager.Options, so the options must be loaded before this type is
            // constructed.
            DataSourceLocation = OptionManager.Options.DataSourceLocation;
        }

        public override string ToString()
        {
            // The restart state is carried as the serialized form of this object, built by
            // SerializationManager.
            return SerializationManager.SaveObjectToString(this);
        }
    }

    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// XmlSerializer leaves a property out of the output when its value equals the
        /// DefaultValue. The attribute does not assign the value; false is already the bool
        /// default.
        /// </summary>
        [DefaultValue(false)]
        public bool AlwaysEmbedAssetsInHtml { get; set; }

        [DefaultValue(false)]
        public bool DebugRegistration { get; set; }

        [DefaultValue(false)]
        public bool DisableDnsCachingForAuthentication { get; set; }

        [DefaultValue(false)]
        public bool DisableReadOnlyModeFromMajorVersionMismatch { get; set; }

        [NoUIOptionAttribute]
        public bool StartBringToFront { get; set; }

        /// <summary>
        /// XmlSerializer calls each ShouldSerialize{Name} method to decide whether to write
        /// property {Name}. Null or empty arrays are left out of the file.
        /// </summary>
        public bool ShouldSerializeShortcutDefinitions()
        {
            return ArrayUtils.IsNullOrEmpty(ShortcutDefinitions) == false;
        }

        public bool ShouldSerializeTemplateArray()
        {
            return ArrayUtils.IsNullOrEmpty(this.TemplateArray) == false;
        }

        public bool ShouldSerializeTerminal()
        {
            return Terminal.IsEmpty == false;
        }

        /// <summary>
        /// The token is written only when a license data source is set and the token is non-empty.
        /// If either is missing, the token is not saved.
        /// </summary>
        public bool ShouldSerializeToken()
        {
            return RegistrationManager.LicenseDatasourceID != Guid.Empty && !string.IsNullOrEmpty(Token);
        }
        
        /// <summary>
        /// Always false, so this property and the next two two-factor properties are never written
        /// to the file, whatever they hold.
        /// </summary>
        public bool ShouldSerializeTwoFactorDuo()
        {
            return false;
        }

        public bool ShouldSerializeTwoFactorGoogleAuthenticator()
        {
            return false;
        }

        public bool ShouldSerializeTwoFactorYubiKey()
        {
            return false;
        }

        public bool ShouldSerializeUILayoutOption()
        {
            return !UILayoutOption.IsDefault();
        }

        public bool ShouldSerializeUserTemplatesArray()
        {
            return ArrayUtils.IsNullOrEmpty(UserTemplatesArray) == false;
        }

        public bool ShouldSerializeVariablesArray()
        {
            return ArrayUtils.IsNullOrEmpty(this.VariablesArray) == false;
        }

        /// <summary>
        /// Fixed value that Initialize passes to SetApplicationPasswordInfo together with the
        /// Legacy validation method.
        /// </summary>
        private static string Key()
        {
            return "{5A493E03-76C5-4959-909D-C4931BA8354D}";
        }

        /// <summary>
        /// Sets the default for every setting below and gives each list field an empty list, so
        /// later code can add to those lists without a null check.
        /// </summary>
        private void Initialize()
        {
            AlwaysHideAndroidNavigationBar = false;
            AutoCollapseToolbar = false;
            StretchResolution = false;
            AlwaysOpenSessionInLandscapeMode = false;
            AlwaysSaveMinimalistToolbarLastPosition = true;
            ConfirmBeforeCancellingChanges = true;
            FtpStartingLocationMigratorDone = new List<string>();
            ForceDynamicResolution = false;
            ShowSessionScrollbar = false;
            HelpMessageTagsSeen = new List<string>();
            NotificationTagIsRead = new List<string>();
            NotificationTagIsDeleted = new List<string>();
            InstalledCertificates = new List<CertificateItem>();
            
            // Reading three-finger support from SystemService can throw. If it does, the catch
            // falls back to a device-brand comparison, so the gesture defaults to on only for that
            // one brand string.
            try
            {
                SessionEnableFullScreenGesture = Daldevel.RemoteDesktopManager.Kernel.SystemService.IsThreeFingerTouchSupported;
            }
            catch
            {
                SessionEnableFullScreenGesture = global::Android.OS.Build.Brand.Equals("Amazon", StringComparison.OrdinalIgnoreCase);
            }

            SessionShowAndroidStatusBar = false;
            this.SessionTabBarDisplayMode = SessionTabBarDisplayMode.DisplayedOnlyWhenMultipleSession;
            // 1000 * 60 = 60000 ms, so the application locks after one minute.
            ApplicationLockTimerMs = 1000 * 60;
            ProtectDataFromScreenCapture = true;
            PreventTapjacking = false;
            SessionInvertBluetoothMouseButtons = false;
            ConnectionListKeepSelectedPosition = true;
            LogGlobalDateFilter = DateFilter.LastMonth;
            CheckForServerAvailability = true;

            //RDP
            RDPClientName = string.Empty;
            RDPAutoScaleFactorEnabled = false;
            RDPHorizontalScrolling = true;
            RDPScreenSizeOverrideEnabled = false;
            // The override size only applies once RDPScreenSizeOverrideEnabled is set. The custom
            // width and height stay 0 until the user enters them.
            this.RDPScreenSizeOverride = Daldevel.RemoteDesktopManager.ScreenSize.R1920x1080;
            RDPScreenSizeOverrideCustomWidth = 0;
            RDPScreenSizeOverrideCustomHeight = 0;
            RDPDesktopScaleFactor = DesktopScaleFactor.ScaleFactor100;

            //MinimalistToolbar
            RDPUseMinimalistToolbar = true;
            RDPToolbarDraggableMode = DraggableMode.HorizontalOnly;
            RDPToolbarOrientation = ToolbarOrientation.Auto;
            LastDataSourceGuid = Guid.Empty;

            OverrideLanguage = false;
            this.SessionPointerSizeMode = SessionPointerSizeMode.Max;
            this.EntryTouchAction = EntryTouchAction.Execute;
            OpenWebSessionsInExternalBrowserWhenDisplayModeIsExternal = false;
            OptimizeEntryListCreation = true;
            OpenDVLSOauthInExternalBrowser = false;
            OpenSessionInExternalDisplayWhenAvailable = true;
            HideRepositorySelector = false;
            IntroductionWizardCompleted = true;
            RemoveGapsBetweenARDToolbarButtons = false;
            RemoveGapsBetweenVNCToolbarButtons = false;
            RemoveGapsBetweenRDPToolbarButtons = false;
            RemoveGapsBetweenSSHToolbarButtons = false;
            RemoveGapsBetweenTelnetToolbarButtons = false;
            RemoveGapsBetweenPowershellToolbarButtons = false;
            SendInputAsUnicode = false;
            SendVNCInputAsUnicode = true;
            KeyboardLayoutStr = string.Empty;
            KeyboardLayoutText = string.Empty;
            KeyboardChangeAltRightBehavior = false;
            UseMouseAcceleration = true;
            UsePointerCapture = false;
            UseTouchpadModeByDefault = false;
            DisableInputButtons = false;
            DisableLocalIme = false;
            DisableScreenTimeout = false;
            Debug = false;
            EnableKeyboardLayoutCompatibilityMode = false;
            this.RDPSessionLogoffTimeout = RDPSessionLogoffTimeout.Auto;
            ScopedStorageDatasourcesGuidMigrated = new List<Guid>();
            TemporaryScopedStorageDatasourcesGuidMigrated = new List<Guid>();
            ScopedStorageMigrationLogs = new List<global::RemoteDesktopManager.Models.Logs.ScopeStorageMigratorLogs>();
            DisableResilientDatabaseConnectionHandling = true;

            // Sets up the application password data from Key() using the Legacy validation method.
            SetApplicationPasswordInfo(Key(), OptionsPasswordValidationMethod.Legacy);

            EnableRDPLogging = false;


            TwoLayerTerminalToolbar = true;


            UseOneFingerScrollInTouchpadMode = false;

            LongPressDelay = 500;
            MouseAccelerationSpeed = 60;
            RotationUnit = 88;
        }

        /// <summary>
        /// Rebuilds sessionTools in place from a snapshot. Entries with an empty ID are dropped. A
        /// visible entry takes its default visibility from SessionToolManager, and a hidden entry
        /// counts as Hidden. Only entries whose result is not Disabled are kept. Example: a visible
        /// tool whose default is Disabled is removed, while an invisible tool is always kept.
        /// </summary>
        private void CleanDefaultSessionToolVisibility()
        {
            // The snapshot is needed because the list is cleared and refilled while the loop runs.
            var a = sessionTools.ToArray();
            sessionTools.Clear();

            foreach (var s in a)
            {
                if (!string.IsNullOrEmpty(s.ID))
                {
                    var visibility = s.Visible
                                         ? SessionToolManager.GetDefaultVisibility(s.ID)
                                         : SessionToolVisibility.Hidden;
                    if (visibility != SessionToolVisibility.Disabled)
                        sessionTools.Add(s);
                }
            }
        }

        /// <summary>
        /// Replaces the whole templates list with the migrated templates. If migration changed
        /// anything, it saves the options right away so the migrated form is stored.
        /// </summary>
        private void MigrateAndAssignTemplates(Connection[] value)
        {
            templates.Clear();
            
            var migrateLocalTemplates = MigrateLocalTemplates(value, out bool needSave);

            templates.AddRange(migrateLocalTemplates);
            
            if (needSave)
            {
                OptionManager.SaveOptions(false);
            }
        }
        
        /// <summary>
        /// Returns the input as it is, with needSave false, when it is null or empty. Otherwise
        /// every template is marked local and passed to MigrateTemplate. A non-null result replaces
        /// the template, and null keeps the original. Example: [t1, t2, t3] where only t2 migrates
        /// to m2 gives [t1, m2, t3] with needSave true.
        /// </summary>
        private Connection[] MigrateLocalTemplates(Connection[] value, out bool needSave)
        {
            needSave = false;

            if (ArrayUtils.IsNullOrEmpty(value))
            {
                return value;
            }
            
            var list = new List<Connection>();
            needSave = false;
            
            foreach (var template in value)
            {
                // Set before migration, so both the original and any migrated result start from a
                // template marked local.
                template.LocalTemplate = true;
                
                var continueMigration = MigrateSubConnectionsAction.MigrateTemplate(null, template);
                list.Add(continueMigration ?? template);

                // Stays true once any template returns a replacement.
                needSave |= (continueMigration != null);
            }

            return list.ToArray();
        }
    }

    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class OptionClipboard
    {
        public OptionClipboard()
        {
            // Assigning DelaysRaw runs its setter, so even a new instance has Delays filled with
            // the predefined process entries.
            DelaysRaw = Array.Empty<ClipboardDelayConfiguration>();
            Blacklists = Array.Empty<ClipboardBlacklistConfiguration>();
        }

        [XmlArray("Blacklists")]
        [XmlArrayItem("Blacklist", typeof(ClipboardBlacklistConfiguration))]
        public ClipboardBlacklistConfiguration[] Blacklists { get; set; }

        /// <summary>
        /// The full working list of delays, predefined entries included. It is not serialized
        /// directly; DelaysRaw is the serialized view of it.
        /// </summary>
        [XmlIgnore]
        public ClipboardDelayConfiguration[] Delays { get; set; }

        [XmlArray("Delays")]
        [XmlArrayItem("Delay", typeof(ClipboardDelayConfiguration))]
        public ClipboardDelayConfiguration[] DelaysRaw
        {
            get
            {
                // Only entries flagged ShouldSerialize are written, which are the user overrides
                // added through the setter. The predefined entries are rebuilt on load rather than
                // stored.
                return Delays.Where(e => e.ShouldSerialize).ToArray();
            }
            // Overrides go in first, so a predefined entry whose process name is already present
            // is skipped and the override takes its place.
            set
            {
                var delayList = new List<ClipboardDelayConfiguration>();

                AddOverrideDelays(delayList, value);
                AddPredfinedDelay(delayList, "chrome", "Google Chrome");
                AddPredfinedDelay(delayList, "msedge", "Microsoft Edge");
                AddPredfinedDelay(delayList, "brave", "Brave Browser");
                AddPredfinedDelay(delayList, "rundll32", "Windows host process (Rundll32)");

                // Only a newly added predefined entry gets exact process-name comparison. If an
                // override for this name exists, d is null and the override keeps its own
                // comparison setting.
                var d = AddPredfinedDelay(delayList, "eowp.", "Essential Objects Worker Process (Web Browser)");
                if (d != null)
                {
                    d.ProcessNameCompare = CompareMethod.Equals;
                }

                Delays = delayList.ToArray();
            }
        }

        /// <summary>
        /// True when there are either overrides or blacklists to write. Each check rebuilds the
        /// filtered delay array.
        /// </summary>
        public bool ShouldSerialize => ShouldSerializeDelaysRaw() || ShouldSerializeBlacklists();

        public bool ShouldSerializeBlacklists()
        {
            return ArrayUtils.IsNullOrEmpty(Blacklists) == false;
        }

        public bool ShouldSerializeDelaysRaw()
        {
            return ArrayUtils.IsNullOrEmpty(DelaysRaw) == false;
        }

        private static void AddOverrideDelays(List<ClipboardDelayConfiguration> list, ClipboardDelayConfiguration[] value)
        {
            if (value == null)
                return;

            list.AddRange(value);
            // The list is empty before AddRange, so only the incoming overrides are flagged for
            // serialization.
            list.ForEach(i => i.ShouldSerialize = true);
        }

        private static ClipboardDelayConfiguration AddPredfinedDelay(ICollection<ClipboardDelayConfiguration> list, string processName, string description)
        {
            // Uses exact, case-sensitive string equality on ProcessName. Returns null when the
            // name is already taken, which callers use to tell that nothing was added.
            if (list.Any(i => i.ProcessName == processName))
                return null;

            var d = new ClipboardDelayConfiguration(processName, description);
            list.Add(d);

            return d;
        }
    }
}
