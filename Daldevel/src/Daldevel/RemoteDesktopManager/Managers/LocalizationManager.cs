/*
 * Builds and serves the application's localization: the static constructor scans the application
 * directory for satellite resource assemblies and fills a language list sorted by display name,
 * with English placed first. Initialize installs the shared ApplicationLocalizationSource as the
 * default source and registers four resource managers with it. Text lookups go through that
 * source, which turns shortcut codes into key-combination strings and passes every other code to
 * its base class. The helper methods fall back to the key, the enum name or a label prefix when no
 * translation exists. Setting CurrentLanguage saves the choice once the UI is up, switches the
 * thread cultures and notifies each connection type descriptor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Localizations;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class LocalizationManager
    {
        static LocalizationManager()
        {
            // The one source instance that Source returns and that Initialize installs as the
            // default; the field is readonly, so it cannot be replaced after this point.
            source = new ApplicationLocalizationSource();
            LanguageInfos = new List<LanguageInfo>();
            
            // Keep than information if ever we have a need to change the language at runtime
            OriginalCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;

            // Fills the list before it is sorted, so the sort covers only the languages found on
            // disk.
            LoadLanguageInfos();

            // Ordinal comparison orders by character codes, so it is case-sensitive and
            // independent of the current culture; for example "French (France)" sorts before
            // "German (Germany)".
            LanguageInfos.Sort((a, b) => string.CompareOrdinal(a.Text, b.Text));

            // Inserted after the sort so English stays at index 0 whatever its name. It takes the
            // executing assembly's version because no satellite assembly is scanned for it.
            LanguageInfos.Insert(0, new LanguageInfo("English", "en-US", Assembly.GetExecutingAssembly().GetName().Version.ToString()));
        }

        /// <summary>
        /// Reads the current thread's culture, so it reflects the last CurrentLanguage assigned on
        /// this thread.
        /// </summary>
        public static System.Globalization.CultureInfo CurrentCulture => System.Globalization.CultureInfo.CurrentCulture;

        public static string CurrentDateFormat => CurrentCulture.DateTimeFormat.ShortDatePattern;

        /// <summary>
        /// Joins the short date and short time patterns with a space; for en-US this gives
        /// "M/d/yyyy h:mm tt".
        /// </summary>
        public static string CurrentDateTimeFormat => CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CurrentCulture.DateTimeFormat.ShortTimePattern;

        public static string CurrentLanguage
        {
            get => OptionManager.Options.CurrentLanguage;
            set
            {
                // The option is written only once the UI service is initialized; an earlier
                // assignment changes only the thread cultures.
                if (UIService.Initialized)
                {
                    OptionManager.Options.CurrentLanguage = value;
                }

                System.Globalization.CultureInfo cultureInfo = CreateCultureInfo(value);

                // Captures only the first culture ever applied; later language changes leave
                // InitialCultureInfo untouched.
                if (InitialCultureInfo == null)
                {
                    InitialCultureInfo = cultureInfo;
                }

                // Both the formatting culture and the resource lookup culture are set, and only
                // for the calling thread.
                System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;

                // Descriptors are notified only after UI initialization, so they can refresh
                // culture-dependent text.
                if (UIService.Initialized)
                {
                    foreach (ConnectionTypeDescriptor connectionTypeDescriptor in ConnectionTypeManager.Descriptors)
                    {
                        connectionTypeDescriptor.CultureChanged();
                    }
                }
            }
        }

        public static string CurrentTimeFormat => CurrentCulture.DateTimeFormat.ShortTimePattern;

        /// <summary>
        /// The value is stored in LocalizationHelper, so it is shared with code that reads it
        /// there.
        /// </summary>
        public static System.Globalization.CultureInfo InitialCultureInfo
        {
            get => LocalizationHelper.InitialCultureInfo;
            set => LocalizationHelper.InitialCultureInfo = value;
        }

        public static List<LanguageInfo> LanguageInfos { get; }

        /// <summary>
        /// Captured once by the static constructor from the thread culture, before this class can
        /// change it.
        /// </summary>
        public static System.Globalization.CultureInfo OriginalCultureInfo { get; }

        public static LocalizationSource Source => source;

        /// <summary>
        /// Returns the same culture as CurrentCulture.
        /// </summary>
        public static System.Globalization.CultureInfo TreeViewCultureInfo => CurrentCulture;

        public static System.Globalization.CultureInfo CreateCultureInfo(string language)
        {
            return LocalizationHelper.CreateCultureInfo(language);
        }

        /// <summary>
        /// Reads BusinessResources directly and bypasses Source, so the shortcut handling does not
        /// apply. The standard ResourceManager uses the current UI culture and returns null for an
        /// unknown key.
        /// </summary>
        public static string GetBusinessTextFromName(string name)
        {
            return BusinessResources.ResourceManager.GetString(name);
        }

        /// <summary>
        /// Only counts above one take the plural label; 0, 1 and negative counts all use the
        /// singular one, for example "0 " followed by the singular label.
        /// </summary>
        public static string GetEntryCountLabel(int length)
        {
            if (length > 1)
            {
                return length + " " + UIResources.lblEntriesCountLabel;
            }
            else
            {
                return length + " " + UIResources.lblEntryCountLabel;
            }
        }

        /// <summary>
        /// When every entry is shown this reduces to the plain count. Otherwise lblXofYZ is filled
        /// with count, total and the plural label, for example 3 and 10 fill its first two
        /// placeholders.
        /// </summary>
        public static string GetEntryCountLabel(int count, int total)
        {
            if (count == total)
            {
                return GetEntryCountLabel(count);
            }

            return string.Format(UIResources.lblXofYZ, count, total, UIResources.lblEntriesCountLabel);
        }

        /// <summary>
        /// Builds the key TypeName_Value, with hyphens in the value turned into underscores; enum
        /// Mode with value Fast looks up "Mode_Fast". An empty translation counts as missing.
        /// </summary>
        public static string GetEnumText<T>(T enumValue)
        {
            string enumValueString = enumValue.ToString().Replace("-", "_");
            string enumName = typeof(T).Name;
            string text = Source.GetTranslationWithNull($"{enumName}_{enumValueString}");

            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }

            // For a nullable enum, typeof(T).Name is "Nullable`1", so the first lookup cannot
            // match. This retry uses the underlying enum's name instead.
            if (Nullable.GetUnderlyingType(typeof(T)) != null)
            {
                enumName = Nullable.GetUnderlyingType(typeof(T)).Name;
                text = Source.GetTranslationWithNull($"{enumName}_{enumValueString}");

                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }

            // With no translation under either name, the raw ToString text is returned, without
            // the hyphen replacement.
            text = enumValue.ToString();
            return text;
        }

        /// <summary>
        /// An empty translation is treated as missing. With allowNull the caller gets null;
        /// otherwise the key itself is returned, so the UI shows the key name rather than nothing.
        /// </summary>
        public static string GetUIText(string name, bool allowNull = false)
        {
            string text = Source.GetTranslationWithNull(name);

            if (string.IsNullOrEmpty(text))
            {
                if (allowNull)
                {
                    return null;
                }

                text = name;
            }

            return text;
        }
        
        /// <summary>
        /// GetUIText is called with allowNull, so a missing translation returns null and the
        /// fallbacks below run. ReplacePrefix needs a name of at least 3
        /// characters; a shorter one throws.
        /// </summary>
        public static string GetUIToolTip(string name)
        {
            // Tries three candidates in turn: name + "_ToolTip", then the name with its first
            // three characters replaced by "lbl" ("butSave" becomes "lblSave"), then the bare
            // name.
            string text = GetUIText(name + "_ToolTip", true);

            if (string.IsNullOrEmpty(text))
            {
                text = GetUIText(name.ReplacePrefix(), true);

                if (string.IsNullOrEmpty(text))
                {
                    return name;
                }
            }

            return text;
        }
        
        public static string GetYesNo(bool value)
        {
            if (value)
            {
                return UIResources.lblYes;
            }

            return UIResources.lblNo;
        }
        
        /// <summary>
        /// Sets the process-wide default source and development flag first, then registers the four
        /// generated resource managers with the shared source.
        /// </summary>
        public static void Initialize()
        {
            LocalizationSource.Default = Source;
            LocalizationSource.IsDevelopmentComputer = SystemManager.IsDevelopmentComputer;

            Source.RegisterResourceManager(UIResources.ResourceManager);
            Source.RegisterResourceManager(MsgResources.ResourceManager);
            Source.RegisterResourceManager(BusinessResources.ResourceManager);
            Source.RegisterResourceManager(StaticResources.ResourceManager);
        }

        /// <summary>
        /// A missing wrapper or a wrapper without a control is always excluded. A control whose Tag
        /// compares equal to ValueTag through AreCaseInsensitiveEquals is also excluded.
        /// </summary>
        public static bool IsExcluded(IControlWrapper control)
        {
            if (control == null || control.Control == null)
            {
                return true;
            }

            if (control.Tag.AreCaseInsensitiveEquals(ValueTag))
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The exclusion check runs first, so a null wrapper or control never reaches the source's
        /// CanTranslateControl.
        /// </summary>
        public static bool IsTranslateControl([NotNull] IControlWrapper control)
        {
            return !IsExcluded(control) && source.IsCanTranslateControl(control);
        }

        public static string TranslateEnum<T>(T enumValue)
        {
            return GetEnumText(enumValue);
        }

        /// <summary>
        /// Reports resource keys by prefix in one of two modes. With needUIPrefix, each key that
        /// starts with none of the prefixes is reported; "Title" is listed and "lblName" is not.
        /// Without it, a key is reported once for each prefix it starts with. The key "GB" is
        /// always ignored.
        /// </summary>
        private static string FindBadPrefix(System.Resources.ResourceSet resource, System.Globalization.CompareInfo cultureCompareInfo, bool needUIPrefix)
        {
            string[] prefixes = { "tp", "but", "lbl", "chk", "mnu", "pnl", "rb", "cb", "gb", "Fre", "Frm", "col", "txt", "out", "pic", "im" };

            StringBuilder result = new StringBuilder();
            bool found;

            foreach (System.Collections.DictionaryEntry kp in resource)
            {
                if (kp.Key.ToString() == "GB")
                {
                    continue;
                }

                // Reset for every key; in needUIPrefix mode the inner loop overwrites it, so after
                // the loop it tells whether any prefix matched.
                found = true;

                foreach (string prefix in prefixes)
                {
                    if (needUIPrefix)
                    {
                        // Prefix matching uses the supplied CompareInfo, so the result follows
                        // that culture's comparison rules.
                        found = cultureCompareInfo.IsPrefix(kp.Key.ToString(), prefix);

                        if (!found)
                        {
                            continue;
                        }
                        // In needUIPrefix mode the first matching prefix ends the search, so such
                        // a key is never reported.
                        break;
                    }
                    found = cultureCompareInfo.IsPrefix(kp.Key.ToString(), prefix);
                    if (found)
                    {
                        // A key starting with "Free" matches the "Fre" prefix. Breaking here keeps
                        // it out of the report; "FreePath" is skipped, while "FrmMain" is listed.
                        if (kp.Key.ToString().StartsWith("Free"))
                        {
                            break;
                        }
                        result.AppendLine(kp.Key.ToString());

                    }
                }

                if (needUIPrefix && !found)
                {
                    result.AppendLine(kp.Key.ToString());
                }

            }

            return result.ToString();
        }
        
        /// <summary>
        /// The whole scan is timed by the stopwatch created here, which is disposed when the using
        /// block ends.
        /// </summary>
        private static void LoadLanguageInfos()
        {
            using (DebugStopwatchManager.Create("LocalizationManager.LoadLanguageInfos", useLogTimer: true))
            {
                // Only the immediate subdirectories are examined; nested folders are not searched.
                string[] languageDirectories = Directory.GetDirectories(FileManager.ApplicationDirectory);

                foreach (string directory in languageDirectories)
                {
                    // Each directory is handled on its own, so any exception there is logged at
                    // debug level and the scan moves on to the next directory.
                    try
                    {
                        if (string.IsNullOrEmpty(directory))
                        {
                            continue;
                        }

                        string resourceDllPath = Path.Combine(directory, "Daldevel.resources.dll");

                        // If the primary assembly name is absent, the fallback name is built from
                        // the application name without spaces; a directory with neither file is
                        // skipped.
                        if (!File.Exists(resourceDllPath))
                        {
                            // Backward compatibility
                            resourceDllPath = Path.Combine(directory, ApplicationManager.Descriptor.ApplicationNameNoSpace + ".Core.resources.dll");

                            if (!File.Exists(resourceDllPath))
                            {
                                continue;
                            }
                        }

                        string version = Daldevel.Utils.FileUtils.GetFileVersion(resourceDllPath);

                        // A resource assembly without a readable file version is skipped, so each
                        // listed language has a version.
                        if (string.IsNullOrEmpty(version))
                        {
                            continue;
                        }

                        // The folder's last path segment is taken as the culture name; ".../fr-FR"
                        // gives "fr-FR".
                        string cultureName = Path.GetFileName(directory);

                        if (!string.IsNullOrEmpty(cultureName))
                        {
                            System.Globalization.CultureInfo cultureInfo = CreateCultureInfo(cultureName);
                            // Text is the culture's English name, for example "French (France)".
                            // That name is the sort key in the static constructor.
                            LanguageInfos.Add(new LanguageInfo(cultureInfo.EnglishName, cultureName, version));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogDebug(ex);
                    }
                }
            }
        }
        
        /// <summary>
        /// Always drops exactly three characters and adds "lbl"; "chkActive" becomes "lblActive". A
        /// name shorter than three characters throws from Substring.
        /// </summary>
        private static string ReplacePrefix(this string name)
        {
            return "lbl" + name.Substring(3);
        }

        /// <summary>
        /// For each "mnu" key, builds the "but" key with the same suffix and reports the pair when
        /// the two values match. For example, mnuSave and butSave both hold "Save". Each report is
        /// followed by a separator line.
        /// </summary>
        private static string FindMenuRedundantString(System.Resources.ResourceSet resource)
        {
            StringBuilder result = new StringBuilder();

            foreach (System.Collections.DictionaryEntry kp in resource)
            {
                string key = kp.Key.ToString();

                if (!key.StartsWith("mnu"))
                {
                    continue;
                }

                string needToFind = "but" + key.Substring(3);
                // A missing "but" key gives null from GetString, which never equals the value's
                // text, so such keys are not reported.
                if (resource.GetString(needToFind) == kp.Value.ToString())
                {
                    result.AppendLine($"{kp.Key} is identical to {needToFind}");
                    result.AppendLine("--------------------------");
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Every property here either reads the generated resource class directly when DirectMode
        /// is true, or looks the text up by key through the shared source.
        /// </summary>
        public static class Resources
        {
            static Resources()
            {
                // DirectMode starts as true, so by default none of these properties goes through
                // Source.
                DirectMode = true;
            }

            public static bool DirectMode { get; set; }

            private static string GetString(string name)
            {
                // Both paths resolve the key through Source.GetTranslation.
                if (Source.ForceOverride != null && SystemManager.IsDevelopmentComputer && string.IsNullOrEmpty(Source.ForceOverride.GetString(name)))
                {
                    return Source.GetTranslation(name);
                }

                return Source.GetTranslation(name);
            }

            public static string NewVersionAvailableGetInformation => DirectMode ? MsgResources.NewVersionAvailableGetInformation : GetString(nameof(NewVersionAvailableGetInformation));
            public static string UnableToFindTheDownloadedSetup => DirectMode ? MsgResources.UnableToFindTheDownloadedSetup : GetString(nameof(UnableToFindTheDownloadedSetup));
            public static string UnableToFindThePath => DirectMode ? MsgResources.UnableToFindThePath : GetString(nameof(UnableToFindThePath));
            public static string UnableToUpdateOtherInstanceRunning => DirectMode ? MsgResources.UnableToUpdateOtherInstanceRunning : GetString(nameof(UnableToUpdateOtherInstanceRunning));

            public static string NewVersionAvailable => DirectMode ? MsgResources.NewVersionAvailable : GetString(nameof(NewVersionAvailable));
            public static string VersionIsUpToDate => DirectMode ? MsgResources.VersionIsUpToDate : GetString(nameof(VersionIsUpToDate));
            public static string VersionIsUpToDateMoreDownload => DirectMode ? MsgResources.VersionIsUpToDateMoreDownload : GetString(nameof(VersionIsUpToDateMoreDownload));

            public static string CiscoVPNInstallationPathLabel => DirectMode ? BusinessResources.CiscoVPNInstallationPathLabel : GetString(nameof(CiscoVPNInstallationPathLabel));
            public static string CitrixInstallationPathApplicationName => DirectMode ? BusinessResources.CitrixInstallationPathApplicationName : GetString(nameof(CitrixInstallationPathApplicationName));
            public static string CitrixInstallationPathLabel => DirectMode ? BusinessResources.CitrixInstallationPathLabel : GetString(nameof(CitrixInstallationPathLabel));
            public static string ClosingCiscoVPNConnection => DirectMode ? MsgResources.ClosingCiscoVPNConnection : GetString(nameof(ClosingCiscoVPNConnection));
            public static string ClosingSonicWallVPNConnection => DirectMode ? MsgResources.ClosingSonicWallVPNConnection : GetString(nameof(ClosingSonicWallVPNConnection));
            public static string ClosingVPNConnection => DirectMode ? MsgResources.ClosingVPNConnection : GetString(nameof(ClosingVPNConnection));
            public static string DoYouWantToQuit => DirectMode ? MsgResources.DoYouWantToQuit : GetString(nameof(DoYouWantToQuit));

            public static string FreInstallationPath_UnableToFindTheApplication => DirectMode ? MsgResources.UnableToFindTheApplication : GetString(nameof(FreInstallationPath_UnableToFindTheApplicationWithDefault));
            public static string FreInstallationPath_UnableToFindTheApplicationWithDefault => DirectMode ? MsgResources.UnableToFindTheApplicationWithDefault : GetString(nameof(FreInstallationPath_UnableToFindTheApplicationWithDefault));

            /// <summary>
            /// These properties look up the "gb" keys, not their own names, so each key matches the
            /// UIResources property used in direct mode.
            /// </summary>
            public static string FrmSelectRDPDrives_DevicesThatIPlugInLater => DirectMode ? UIResources.gbSelectRDPDrives_DevicesThatIPlugInLater : GetString("gbSelectRDPDrives_DevicesThatIPlugInLater");
            public static string FrmSelectRDPDrives_DiskDrives => DirectMode ? UIResources.gbSelectRDPDrives_DiskDrives : GetString("gbSelectRDPDrives_DiskDrives");
            public static string FrmSelectRDPDrives_PlugAndPlayDevices => DirectMode ? UIResources.gbSelectRDPDrives_PlugAndPlayDevices : GetString("gbSelectRDPDrives_PlugAndPlayDevices");

            public static string InstallationPathApplicationsGroup => DirectMode ? BusinessResources.InstallationPathApplicationsGroup : GetString(nameof(InstallationPathApplicationsGroup));
            public static string MstscInstallationPathLabel => DirectMode ? BusinessResources.MstscInstallationPathLabel : GetString(nameof(MstscInstallationPathLabel));
            public static string OpeningCiscoVPNConnection => DirectMode ? MsgResources.OpeningCiscoVPNConnection : GetString(nameof(OpeningCiscoVPNConnection));
            public static string OpeningSonicWallVPNConnection => DirectMode ? MsgResources.OpeningSonicWallVPNConnection : GetString(nameof(OpeningSonicWallVPNConnection));
            public static string OpeningVPNConnection => DirectMode ? MsgResources.OpeningVPNConnection : GetString(nameof(OpeningVPNConnection));
            public static string PingForVPN => DirectMode ? MsgResources.PingForVPN : GetString(nameof(PingForVPN));
            public static string RealVNCInstallationPathLabel => DirectMode ? BusinessResources.RealVNCInstallationPathLabel : GetString(nameof(RealVNCInstallationPathLabel));
            public static string RealVNCPlusInstallationPathLabel => DirectMode ? BusinessResources.RealVNCPlusInstallationPathLabel : GetString(nameof(RealVNCPlusInstallationPathLabel));
            public static string SonicWallVPNInstallationPathLabel => DirectMode ? BusinessResources.SonicWallVPNInstallationPathLabel : GetString(nameof(SonicWallVPNInstallationPathLabel));

            public static string TightVNCInstallationPathLabel => DirectMode ? BusinessResources.TightVNCInstallationPathLabel : GetString(nameof(TightVNCInstallationPathLabel));
            public static string UltraVNCInstallationPathLabel => DirectMode ? BusinessResources.UltraVNCInstallationPathLabel : GetString(nameof(UltraVNCInstallationPathLabel));
            public static string UnableToConnectCiscoVPN => DirectMode ? MsgResources.UnableToConnectCiscoVPN : GetString(nameof(UnableToConnectCiscoVPN));
            public static string UnableToConnectCiscoVPNProfileNotSpecified => DirectMode ? MsgResources.UnableToConnectCiscoVPNProfileNotSpecified : GetString(nameof(UnableToConnectCiscoVPNProfileNotSpecified));
            public static string UnableToConnectCiscoVPNWithArguments => DirectMode ? MsgResources.UnableToConnectCiscoVPNWithArguments : GetString(nameof(UnableToConnectCiscoVPNWithArguments));
            public static string UnableToConnectSonicWallVPN => DirectMode ? MsgResources.UnableToConnectSonicWallVPN : GetString(nameof(UnableToConnectSonicWallVPN));
            public static string UnableToConnectSonicWallVPNMissingProfileParameter => DirectMode ? MsgResources.UnableToConnectSonicWallVPNMissingProfileParameter : GetString(nameof(UnableToConnectSonicWallVPNMissingProfileParameter));
            public static string UnableToConnectVPNWithParameter => DirectMode ? MsgResources.UnableToConnectVPNWithParameter : GetString(nameof(UnableToConnectVPNWithParameter));
            public static string UnableToDisconnectCiscoVPN => DirectMode ? MsgResources.UnableToDisconnectCiscoVPN : GetString(nameof(UnableToDisconnectCiscoVPN));
            public static string UnableToDisconnectSonicWallVPN => DirectMode ? MsgResources.UnableToDisconnectSonicWallVPN : GetString(nameof(UnableToDisconnectSonicWallVPN));
            public static string UnableToDisconnectVPNWithRasdial => DirectMode ? MsgResources.UnableToDisconnectVPNWithRasdial : GetString(nameof(UnableToDisconnectVPNWithRasdial));
            public static string UnableToOpenCommunicationSessionContinue => DirectMode ? MsgResources.UnableToOpenCommunicationSessionContinue : GetString(nameof(UnableToOpenCommunicationSessionContinue));
            public static string UnableToOpenVPNContinue => DirectMode ? MsgResources.UnableToOpenVPNContinue : GetString(nameof(UnableToOpenVPNContinue));

            public static string lblApplicationIsReady => DirectMode ? UIResources.lblApplicationIsReady : GetString(nameof(lblApplicationIsReady));
            public static string lblPleaseDontSpecifyExecutableName => DirectMode ? UIResources.lblPleaseDontSpecifyExecutableName : GetString(nameof(lblPleaseDontSpecifyExecutableName));
            public static string lblUnableToFindApplication => DirectMode ? UIResources.lblUnableToFindApplication : GetString(nameof(lblUnableToFindApplication));
            public static string lblUnableToFindApplicationWithDefaultConfiguration => DirectMode ? UIResources.lblUnableToFindApplicationWithDefaultConfiguration : GetString(nameof(lblUnableToFindApplicationWithDefaultConfiguration));
        }

        public class ApplicationLocalizationSource : LocalizationSource
        {
            /// <summary>
            /// Runs only on a development computer with a non-empty item list. Items are
            /// deduplicated, and the report is sent to the silent error log, not shown to the user.
            /// </summary>
            public static void ShowAndroidTranslationErrors(AndroidTranslationErrorItem[] translationErrorItems)
            {
                if (IsDevelopmentComputer && !translationErrorItems.IsNullOrEmpty())
                {
                    translationErrorItems = translationErrorItems.Distinct().ToArray();

                    translationErrorItems.ForEach(e =>
                    {
                        string controlName = e.ControlName;

                        if (!string.IsNullOrEmpty(controlName))
                        {
                            e.ControlName = controlName;
                        }
                    });

                    translationErrorItems = translationErrorItems.Distinct().ToArray();

                    StringBuilder sb = new StringBuilder();

                    // The first pass lists the items whose control name differs from their default
                    // text.
                    foreach (AndroidTranslationErrorItem item in translationErrorItems)
                    {
                        if (item.ControlName == item.DefaultText)
                        {
                            // Skip valid error
                            continue;
                        }
                        string testResult = $"  TRANSLATE FAILED\r\nControl : {item.ControlName}\r\nType : {item.ControlType}\r\nParent : {item.Parent ?? "Unknown"}";
                        sb.AppendLine(testResult);
                    }

                    // Makes sure the separator is written only once, and only if at least one item
                    // has a control name equal to its default text.
                    bool valid = false;

                    foreach (AndroidTranslationErrorItem item in translationErrorItems)
                    {
                        if (item.ControlName != item.DefaultText)
                        {
                            continue;
                        }
                       
                        string testResult = $"  TRANSLATE FAILED\r\nControl : {item.ControlName}\r\nType : {item.ControlType}\r\nParent : {item.Parent ?? "Unknown"}";
                        
                        if (!valid)
                        {
                            sb.AppendLine("-------------------");
                            valid = true;
                        }
                        
                        sb.AppendLine(testResult);
                    }

                    LogManager.LogSilentError(sb.ToString());
                }
            }

            /// <summary>
            /// A null code returns null, not an exception. Codes with either shortcut prefix are
            /// formatted as key combinations and never looked up in resources. Every other code
            /// goes to the base lookup.
            /// </summary>
            public override string GetTranslationWithNull([NotNull] string code, System.Globalization.CultureInfo cultureInfo = null)
            {
                if (code == null)
                {
                    return null;
                }

                if (code.StartsWith("ShortcutBinding_"))
                {
                    return TranslateShortcut(code, "ShortcutBinding_");
                }

                if (code.StartsWith("Shortcut_") || code.StartsWith("ShortcutBinding_"))
                {
                    return TranslateShortcut(code, "Shortcut_");
                }

                return base.GetTranslationWithNull(code, cultureInfo);
            }
            public bool IsCanTranslateControl(IControlWrapper control)
            {
                return CanTranslateControl(control);
            }

            /// <summary>
            /// Returns "col" followed by the ToPascalCase result, with spaces and hyphens removed.
            /// </summary>
            private string GetColumnNameFromText(string text)
            {
                return "col" + text.ToPascalCase().Replace(" ", string.Empty).Replace("-", string.Empty);
            }

            /// <summary>
            /// After the prefix is trimmed, a "+" is added after each modifier name; "CtrlShiftS"
            /// becomes "Ctrl+Shift+S" and "AltF4" becomes "Alt+F4".
            /// </summary>
            private string TranslateShortcut(string text, string prefix)
            {
                text = text.TrimStart(prefix).Trim();
                text = text.Replace("Alt", "Alt+");
                text = text.Replace("Ctrl", "Ctrl+");
                text = text.Replace("Shift", "Shift+");
                return text;
            }
        }

        /// <summary>
        /// Describes one selectable language. Its setters are private, so the values are fixed once
        /// constructed.
        /// </summary>
        public class LanguageInfo
        {
            public LanguageInfo(string text, string cultureName, string version)
            {
                Text = text;
                CultureName = cultureName;
                Version = version;
            }

            public string CultureName { get; private set; }

            public string Text { get; private set; }

            public string Version { get; private set; }

            public override string ToString()
            {
                // The key uses underscores in place of hyphens; "fr-FR" looks up "Language_fr_FR"
                // in BusinessResources, resolved for the current UI culture.
                string key = "Language_" + CultureName.Replace("-", "_");
                string value = BusinessResources.ResourceManager.GetString(key);

                // When the display name is not translated, the English name is returned. On a
                // development computer a resource entry for the missing key is also printed to the
                // console.
                if (string.IsNullOrEmpty(value))
                {
                    if (SystemManager.IsDevelopmentComputer)
                    {
                        // ReSharper disable once LocalizableElement
                        Console.WriteLine($"  <data name=\"{key}\" xml:space=\"preserve\">\r\n    <value>{Text}</value>\r\n  </data>");
                    }

                    return Text;
                }

                return value;
            }
        }

        /// <summary>
        /// Controls whose Tag holds this value are treated as excluded by IsExcluded, so they are
        /// not translated.
        /// </summary>
        public const string ValueTag = "[Value]";
        private static readonly ApplicationLocalizationSource source;
    }
}
