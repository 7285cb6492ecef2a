/*
 * Keeps four option stores (general options, extension data, encryption settings and sensitive
 * options) as lazily created static singletons and moves them between memory and disk. Loading
 * reads each store from its current file. When the file is missing or unreadable it falls back to
 * a backup file or a fresh instance, then applies side effects such as language, proxy and cache
 * settings. Every save goes through DoSaveOptionsObject, which copies the existing file to its
 * backup, serializes the object (encrypting the sensitive store) and writes again if the result is
 * not valid. A migration moves secrets and data sources from the general options into the
 * sensitive store and saves both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Daldevel.Cryptography;
using Daldevel.Forms;
using Daldevel.Forms.Options_Dialog;
using Daldevel.Images;
using Daldevel.ManagedAlpha.Internal;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Macros;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.TabStrip;
using Daldevel.RemoteDesktopManager.Business.TabStrip.Business.TabStrip;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Resources;
using Daldevel.Shared.Business.Managers;
using Daldevel.Utils;
using Daldevel.Utils.Exceptions;
using Newtonsoft.Json;
using RemoteDesktopManager.Business.Shared.Managers;
using RemoteDesktopManager.DotNet;


namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class OptionManager
    {
        private static readonly object optionsFileLock = new object();

        /// <summary>
        /// One lock object per option type, filled by the static constructor and only read
        /// afterwards. Saves of the same store are serialized, while different stores can be
        /// written at the same time.
        /// </summary>
        private static readonly Dictionary<Type, object> saveLocks = new Dictionary<Type, object>();

        /// <summary>
        /// Backing fields stay null until a getter or a loader assigns them. IsReady looks only at
        /// the general options field.
        /// </summary>
        private static OptionEncryption optionEncryptionInternal;

        private static OptionExtension optionExtensionInternal;

        private static OptionSensitive optionSensitiveInternal;

        private static Option optionsInternal;

        /// <summary>
        /// DoSaveOptionsObject indexes this dictionary by type, so every store it switches on needs
        /// an entry here.
        /// </summary>
        static OptionManager()
        {
            saveLocks[typeof(Option)] = new object();
            saveLocks[typeof(OptionEncryption)] = new object();
            saveLocks[typeof(OptionExtension)] = new object();
            saveLocks[typeof(OptionSensitive)] = new object();
        }

        public enum IsDevelopmentComputerOverrideValue
        {
            None = 0,
            True = 1,
            False = 2
        }

        /// <summary>
        /// A null sharedSettingsSupported is resolved once through SharedSettingsManager. When
        /// shared settings are off, the local option is returned; otherwise the shared value stored
        /// under the property's name, optionally for the given user. Callers reading several of
        /// these flags can pass the support result in to avoid repeating the check.
        /// </summary>
        public static bool GetTreeViewHideArchivedEntries(bool? sharedSettingsSupported = null, UserEntity user = null)
        {
            sharedSettingsSupported ??= SharedSettingsManager.IsSupported();
            return !sharedSettingsSupported.Value
                ? Options.TreeViewHideArchivedEntries
                : SharedSettingsManager.GetValue<bool>(nameof(Option.TreeViewHideArchivedEntries), user);
        }

        /// <summary>
        /// Same resolution as GetTreeViewHideArchivedEntries, for disabled entries.
        /// </summary>
        public static bool GetTreeViewHideDisabledEntries(bool? sharedSettingsSupported = null, UserEntity user = null)
        {
            sharedSettingsSupported ??= SharedSettingsManager.IsSupported();
            return !sharedSettingsSupported.Value
                ? Options.TreeViewHideDisabledEntries
                : SharedSettingsManager.GetValue<bool>(nameof(Option.TreeViewHideDisabledEntries), user);
        }

        /// <summary>
        /// Same resolution as GetTreeViewHideArchivedEntries, for expired entries.
        /// </summary>
        public static bool GetTreeViewHideExpiredEntries(bool? sharedSettingsSupported = null, UserEntity user = null)
        {
            sharedSettingsSupported ??= SharedSettingsManager.IsSupported();
            return !sharedSettingsSupported.Value
                ? Options.TreeViewHideExpiredEntries
                : SharedSettingsManager.GetValue<bool>(nameof(Option.TreeViewHideExpiredEntries), user);
        }

        /// <summary>
        /// Reading Options also creates a default instance, so this becomes true after any access
        /// to Options, not only after a load from disk.
        /// </summary>
        public static bool IsReady => optionsInternal != null;

        /// <summary>
        /// When ReOpenLastDatasource is on, the IsDefault flags are ignored and null is returned.
        /// Otherwise the first data source flagged IsDefault in the sensitive store is returned, or
        /// null when none is flagged. Before LoadSensitiveOptions runs, the store is a fresh
        /// instance.
        /// </summary>
        public static BaseConnectionDataSource GetDefaultDataSource()
        {
            if (Options.ReOpenLastDatasource)
            {
                return null;
            }

            foreach (var ds in OptionSensitive.DataSources)
            {
                if (ds.IsDefault)
                {
                    return ds;
                }
            }

            return null;
        }

        /// <summary>
        /// Fixed key passed to the text decoder in the fallback path of LoadOptionFromFile and in
        /// the offline password migration.
        /// </summary>
        private static string Key()
        {
            return "{2D270A8C-D8CE-43CB-9A42-4F7A6208868F}";
        }

        /// <summary>
        /// Plain deserialization is tried first. On any exception the whole file is read as text,
        /// decoded with Key() and deserialized from the resulting string. Exceptions from that
        /// second attempt reach the caller, which is why every caller wraps this in try/catch.
        /// </summary>
        private static Option LoadOptionFromFile(string fileName)
        {
            try
            {
                return (Option)SerializationManager.LoadObjectFromFile(fileName, typeof(Option));
            }
            catch
            {
                return UnsafeEncryptionManager.Deobfuscate(File.ReadAllText(fileName), Key()).LoadObjectFromString<Option>(lockObject: false);
            }
        }

        /// <summary>
        /// Scans the raw file text instead of deserializing, so it works before any options are
        /// loaded. The ordinal match needs the exact attribute text, so other spacing, quoting or
        /// casing reads as false, and a missing file is false.
        /// </summary>
        public static bool AllowMultiInstance => File.Exists(FileManager.CurrentOptionFileName) && FileUtils.ReadAllText(FileManager.CurrentOptionFileName).IndexOf("AllowMultiInstance=\"true\"", StringComparison.Ordinal) > 0;

        /// <summary>
        /// Also scans raw text. An element starting with true gives true, one starting with false
        /// gives false, and a missing file or element gives true. Example: a file holding
        /// "&lt;DisableHDPIAutoScaling&gt;false&lt;/DisableHDPIAutoScaling&gt;" fails the first
        /// search, matches the second, and returns false.
        /// </summary>
        public static bool IsDpiAwareEnabled
        {
            get
            {
                if (File.Exists(FileManager.CurrentOptionFileName))
                {
                    var fileContent = File.ReadAllText(FileManager.CurrentOptionFileName);
                    if (fileContent.IndexOf("<DisableHDPIAutoScaling>true", StringComparison.Ordinal) > 0)
                    {
                        return true;
                    }

                    if (fileContent.IndexOf("<DisableHDPIAutoScaling>false", StringComparison.Ordinal) > 0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The getter never returns null: if a loader assigns null through an `as` cast, the next
        /// read replaces it with an empty instance. The three properties below use the same
        /// pattern.
        /// </summary>
        public static OptionEncryption OptionEncryption
        {
            get
            {
                optionEncryptionInternal ??= new OptionEncryption();
                return optionEncryptionInternal;
            }
            private set => optionEncryptionInternal = value;
        }

        public static OptionExtension OptionExtension
        {
            get
            {
                optionExtensionInternal ??= new OptionExtension();
                return optionExtensionInternal;
            }
            private set => optionExtensionInternal = value;
        }

        public static Option Options
        {
            get
            {
                optionsInternal ??= new Option();
                return optionsInternal;
            }
            private set => optionsInternal = value;
        }

        public static OptionSensitive OptionSensitive
        {
            get
            {
                optionSensitiveInternal ??= new OptionSensitive();
                return optionSensitiveInternal;
            }
            private set => optionSensitiveInternal = value;
        }

        /// <summary>
        /// Set by LoadOptions once the general, extension and encryption stores are read.
        /// PreLoadOptions does not set it.
        /// </summary>
        public static bool OptionsLoaded { get; set; }

        /// <summary>
        /// UTC last write time of the current option file, captured by DoLoadOption before the file
        /// is read.
        /// </summary>
        public static DateTime OriginalOptionsFileNameDateTime { get; set; }

        /// <summary>
        /// Combines the local application subdirectory with the executable name, strips "Free" from
        /// the whole combined path and turns ".exe" into ".cfg", then roots the result in
        /// LocalApplicationData. Example: subdirectory "App" with executable "AppFree.exe" gives
        /// "App\App.cfg" under that folder. Because the replacements run on the combined string,
        /// "Free" is also removed from the directory part.
        /// </summary>
        private static string StandardOptionsFileName
        {
            get
            {
                var relativeDirectory = FileUtils.Combine(FileManager.LocalApplicationSubDirectory, ApplicationManager.Descriptor.ExecutableName).Replace("Free", string.Empty).Replace(".exe", ".cfg");

                return FileUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relativeDirectory);
            }
        }

        /// <summary>
        /// Overwrites any existing .bak copy beside the current file. File.Copy throws if the
        /// current file does not exist.
        /// </summary>
        public static void BackupCurrentOptionFileName()
        {
            File.Copy(FileManager.CurrentOptionFileName, FileManager.CurrentOptionFileName + ".bak", true);
        }

        /// <summary>
        /// Blanks the serial and the license data source ID, then writes the general options file
        /// through SaveOptions.
        /// </summary>
        public static void ClearLocalLicenseToken()
        {
            RegistrationManager.Serial = string.Empty;
            RegistrationManager.LicenseDatasourceID = Guid.Empty;
            SaveOptions();
        }

        /// <summary>
        /// Returns the default setting if the web browser extension mode is set to default.
        /// </summary>
        /// <returns></returns>
        public static WebBrowserExtensionMode GetWebBrowserExtensionMode()
        {
            // Example: a stored Default comes back as Auto, while Manual or any other value is
            // returned unchanged.
            var mode = Options.WebBrowserExtensionMode;
            return Options.WebBrowserExtensionMode == WebBrowserExtensionMode.Default ? WebBrowserExtensionMode.Auto : mode;
        }

        /// <summary>
        /// Replaces the encryption store with a new instance holding a freshly generated key and
        /// writes it at once, so anything the previous instance held is discarded.
        /// DoLoadOptionEncryption calls this when no key was loaded.
        /// </summary>
        public static void InitializeOptionEncryption()
        {
            OptionEncryption = new OptionEncryption();
            OptionEncryption.LocalKeyStored = Cryptography.Managed.GenerateKey();

            SaveOptionsEncryption();
        }

        /// <summary>
        /// Only InvalidOperationException is caught here, so other failures from LoadOptionFromFile
        /// reach the caller. On a caught failure Options keeps its previous value.
        /// </summary>
        public static void LoadDefaultOption()
        {
            if (!File.Exists(FileManager.DefaultConfigurationFileName))
            {
                return;
            }

            try
            {
                Options = LoadOptionFromFile(FileManager.DefaultConfigurationFileName);
            }
            catch (InvalidOperationException exc)
            {
                LogManager.LogSilentError(exc);
            }
        }

        /// <summary>
        /// With no file name, a file panel filtered to configuration files is shown and the first
        /// selected file is used. The check below sees that selection only if ShowOpenPanel runs
        /// its callback before returning. A cancelled panel or a failed load returns null, after
        /// showing an error for the failure. Options itself is never replaced here.
        /// </summary>
        public static Option LoadImportOption(string fileName = "")
        {
            if (string.IsNullOrEmpty(fileName))
            {
                UIService.ShowOpenPanel(FilterConsts.CFG_FILTER, false, files =>
                {
                    if (!ArrayUtils.IsNullOrEmpty(files))
                    {
                        fileName = files[0];
                    }
                });
            }

            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            Option options = null;

            try
            {
                options = LoadOptionFromFile(fileName);
            }
            catch (Exception exc)
            {
                LogManager.LogSilentError(exc);
                UIService.ShowErrorMessage(MsgResources.UnableToLoadOptionFile);
            }

            return options;
        }

        /// <summary>
        /// Reads the general, extension and encryption stores in that order, then applies settings
        /// that depend on them. The sensitive store is not read here; LoadSensitiveOptions does
        /// that.
        /// </summary>
        public static void LoadOptions()
        {
            DoLoadOption();
            DoLoadOptionExtension();
            DoLoadOptionEncryption();

            OptionsLoaded = true;

            //load the current language pack
            LocalizationManager.CurrentLanguage = Options.CurrentLanguage;

            //update the current proxy
            try
            {
                // A proxy failure is logged at debug level and does not stop the rest of the load.
                // NoProxy leaves WebRequest.DefaultWebProxy as it was.
                var proxySettingType = Options.DefaultProxy.ProxySettingType;

                switch (proxySettingType)
                {
                    case ProxySettingType.SystemSettings:

                        WebRequest.DefaultWebProxy = ProxyManager.GetDefaultWebProxy();
                        break;

                    case ProxySettingType.ManualSettings:

                        WebRequest.DefaultWebProxy = ProxyManager.GetCustomWebProxy(null);
                        break;

                    case ProxySettingType.NoProxy:
                        break;
                }
            }
            catch (Exception exc)
            {
                LogManager.LogDebug(exc);
            }

            if (Options.ForceShowSessionListAtStartup)
            {
                // Make sure the session list will be display at startup.
                Options.ShowSessionSectionPane = true;
            }

            SerializationManager.UseConnectionLoaderManager = Options.UseConnectionLoaderManager;

            if (Options.UseLegacyFolderImage)
            {
                GroupConnectionTypeManager.UseLegacyImage();
            }

            // A lambda rather than a copied value, so each check reads DisableTimedCaches at that
            // moment, including after Options is later replaced.
            TimedCacheSettings.KillSwitch = () => Options.DisableTimedCaches;
        }

        /// <summary>
        /// The fingerprint setting is taken from the first data source only. With no data sources
        /// the LockManager setting is left unchanged.
        /// </summary>
        public static void LoadSensitiveOptions()
        {
            DoLoadOptionSensitive();

            if (OptionSensitive.DataSources.Length > 0)
            {
                LockManager.ProtectWithFingerprint = OptionSensitive.DataSources[0].ProtectWithFingerprint;
            }
        }

        /// <summary>
        /// A missing standard file leaves Options untouched. After a successful read,
        /// DefaultMD5Hash is set from the hash of FileManager.CurrentOptionFileName. Any failure is
        /// logged and Options keeps whatever the failed assignment left.
        /// </summary>
        public static void LoadStandardOptions()
        {
            if (!File.Exists(StandardOptionsFileName))
            {
                return;
            }

            try
            {
                Options = LoadOptionFromFile(StandardOptionsFileName);
                Options.DefaultMD5Hash = FileManager.GetFileMD5Hash(FileManager.CurrentOptionFileName);
            }
            catch (Exception exc)
            {
                LogManager.LogSilentError(exc);
            }
        }

        /// <summary>
        /// The fingerprint flag is captured from the first legacy data source before anything is
        /// moved. Without a current option file, the migration is only marked done and the method
        /// returns before the key ring step. Otherwise the version-1 block runs once, while the key
        /// ring step runs on any call that finds legacy keys.
        /// </summary>
        public static void MigrateOptionsToSensitive()
        {
            var protectWithFingerprint = false;

            if (Options.DataSourcesLegacy.Length > 0)
            {
                protectWithFingerprint = Options.DataSourcesLegacy[0].ProtectWithFingerprint;
            }

            if (!File.Exists(FileManager.CurrentOptionFileName))
            {
                OptionSensitive.MigrationVersion = 1;
                return;
            }

            if (OptionSensitive.MigrationVersion < 1)
            {
                try
                {
                    // Copy without overwrite: if that copy already exists, File.Copy throws, the
                    // error is logged and the migration continues.
                    File.Copy(FileManager.CurrentOptionFileName, FileManager.CurrentOptionFileName + ".migration20241");
                }
                catch (Exception exc)
                {
                    LogManager.LogSilentError(exc);
                }

                // The sensitive store is saved before ExcludeDataSources and the general save.
                // That way the data sources are written to the sensitive file before they are
                // removed from the general file.
                if (Options.EncryptedDataSources != null && !Options.EncryptedDataSources.IsEmpty())
                {
                    OptionSensitive.DataSources = Options.DataSourcesLegacy;
                    LockManager.ProtectWithFingerprint = protectWithFingerprint;
                    SaveOptionsSensitive();

                    Options.ExcludeDataSources();
                    SaveOptions();
                }

                // The legacy value is decoded with Key() into the sensitive store, then both
                // legacy fields are cleared so the next general save no longer carries them.
                if (Options.OfflinePassword != null)
                {
                    OptionSensitive.OfflineSafePassword = UnsafeEncryptionManager.Deobfuscate(Options.OfflineSafePassword, Key());
                    Options.OfflinePassword = null;
                    Options.OfflineSafePassword = null;
                }

                // Each block below copies one value into the sensitive store and nulls it, plus
                // its encrypted variants, in the general options. The general file then stops
                // holding it after SaveOptions.
                if (Options.ApplicationKnownCertificatesArray != null && !Options.ApplicationKnownCertificatesArray.IsEmpty())
                {
                    OptionSensitive.ApplicationKnownCertificatesArray = Options.ApplicationKnownCertificatesArray;
                    Options.ApplicationKnownCertificatesArray = null;
                }

                if (!string.IsNullOrEmpty(Options.TwoFactorDuo))
                {
                    OptionSensitive.TwoFactorDuo = Options.TwoFactorDuo;
                    Options.TwoFactorDuo = null;
                    Options.EncryptedTwoFactorDuo = null;
                    Options.EncryptedTwoFactorDuoPlain = null;
                }

                if (!string.IsNullOrEmpty(Options.TwoFactorGoogleAuthenticator))
                {
                    OptionSensitive.TwoFactorGoogleAuthenticator = Options.TwoFactorGoogleAuthenticator;
                    Options.TwoFactorGoogleAuthenticator = null;
                    Options.EncryptedTwoFactorGoogleAuthenticator = null;
                    Options.EncryptedTwoFactorGoogleAuthenticatorPlain = null;
                }

                if (!string.IsNullOrEmpty(Options.TwoFactorYubiKey))
                {
                    OptionSensitive.TwoFactorYubiKey = Options.TwoFactorYubiKey;
                    Options.TwoFactorYubiKey = null;
                    Options.EncryptedTwoFactorYubiKey = null;
                    Options.EncryptedTwoFactorYubiKeyPlain = null;
                }

                if (!string.IsNullOrEmpty(Options.SshAlgorithmCipherString))
                {
                    OptionSensitive.SshAlgorithmCipherString = Options.SshAlgorithmCipherString;
                    Options.SshAlgorithmCipherString = null;
                }

                if (!string.IsNullOrEmpty(Options.SshAlgorithmHostKeyString))
                {
                    OptionSensitive.SshAlgorithmHostKeyString = Options.SshAlgorithmHostKeyString;
                    Options.SshAlgorithmHostKeyString = null;
                }

                if (!string.IsNullOrEmpty(Options.SshAlgorithmKexString))
                {
                    OptionSensitive.SshAlgorithmKexString = Options.SshAlgorithmKexString;
                    Options.SshAlgorithmKexString = null;
                }

                if (!string.IsNullOrEmpty(Options.SshAlgorithmMacString))
                {
                    OptionSensitive.SshAlgorithmMacString = Options.SshAlgorithmMacString;
                    Options.SshAlgorithmMacString = null;
                }

                // Copied whatever its value, unlike the guarded values above.
                OptionSensitive.UseZipCryptoCompression = Options.UseZipCryptoCompression;

                if (Options.LucidRefreshTokenArray != null && !Options.LucidRefreshTokenArray.IsEmpty())
                {
                    OptionSensitive.LucidRefreshTokenArray = Options.GetAllLucidRefreshTokens().ToArray();
                    Options.LucidRefreshTokenArray = null;
                }

                if (!string.IsNullOrEmpty(Options.DaldevelAccountApplicationPassword))
                {
                    OptionSensitive.DaldevelAccountApplicationPassword = Options.DaldevelAccountApplicationPassword;
                    Options.DaldevelAccountApplicationPassword = null;
                    Options.SafeDaldevelAccountApplicationPassword = null;
                }

                OptionSensitive.OfflineSecurity= Options.OfflineSecurity;

                // Marked before saving, so later runs skip this block. SaveOptionsSensitive writes
                // only when LocalEncryptionManager is ready and the sensitive store is flagged as
                // loaded.
                OptionSensitive.MigrationVersion = 1;

                SaveOptionsSensitive();
                SaveOptions();
            }

            // Some issue here because serialisation will be different.
            if (!Options.DwlKeyArrayLegacy.IsNullOrEmpty())
            {
                // Each legacy key is decrypted with the master key. On any exception it is read as
                // plain Base64 decoded to UTF-8 instead. Example: a result of "a|b|c|d|e" splits
                // into five parts and is kept, while "a|b|c" is dropped.
                List<string> formedMasterKeyRing = new List<string>();
                foreach (var masterKey in Options.DwlKeyArrayLegacy)
                {
                    string decryptedReducedMasterKey;
                    try
                    {
                        decryptedReducedMasterKey = Cryptography.Managed.DecryptWithKeyAsUtf8String(masterKey, UnsafeAdvancedEncryptionManager.Masterkey, null, null);
                    }
                    catch (Exception) // Try with the old method.
                    {
                        decryptedReducedMasterKey = Encoding.UTF8.GetString(masterKey.DecodeFromBase64());
                    }

                    if (!string.IsNullOrEmpty(decryptedReducedMasterKey) && decryptedReducedMasterKey.Split("|").Length == 5) // We accept and migrate masterkey only if they seem valid
                    {
                        formedMasterKeyRing.Add(decryptedReducedMasterKey); // Integrity will be verified on usage
                    }
                }

                // A new array is assigned, so any keys already in DwlKeyArray are replaced, not
                // merged. The legacy array is then emptied and saved, so this step does not
                // repeat.
                OptionSensitive.DwlKeyArray = formedMasterKeyRing.ToArray();
                SaveOptionsSensitive();
                Options.DwlKeyArrayLegacy = Array.Empty<string>();
                SaveOptions();
            }
        }

        /// <summary>
        /// Lighter than LoadOptions: only the general options and the language are set.
        /// OptionsLoaded, the proxy and the other stores are left alone.
        /// </summary>
        public static void PreLoadOptions()
        {
            DoLoadOption();

            //load the current language pack
            LocalizationManager.CurrentLanguage = Options.CurrentLanguage;
        }

        /// <summary>
        /// Order is encryption, sensitive, general, extension. The sensitive save is skipped
        /// without notice when its conditions are not met.
        /// </summary>
        public static void SaveAllOptions()
        {
            SaveOptionsEncryption();
            SaveOptionsSensitive();
            SaveOptions();
            SaveOptionExtension();
        }

        /// <summary>
        /// With CollapseOnClose on, the remembered opened nodes are cleared before writing. The
        /// extension save is silent, so a failed write shows no message.
        /// </summary>
        public static void SaveOptionExtension()
        {
            if (Options.CollapseOnClose)
            {
                OptionExtension.OpenedNodeListByDataSource.Clear();
            }

            DoSaveOptionsObject(FileManager.CurrentOptionExtensionFileName, FileManager.BackupOptionExtensionFileName, OptionExtension, true);
        }

        /// <summary>
        /// BeforeSave runs on every save, before serialization.
        /// </summary>
        public static void SaveOptions(bool forceSave = false)
        {
            Options.BeforeSave(); 

            DoSaveOptionsObject(FileManager.CurrentOptionFileName, FileManager.BackupOptionFileName, Options, false);
        }

        public static void SaveOptionsEncryption()
        {
            DoSaveOptionsObject(FileManager.CurrentOptionEncryptionFileName, FileManager.BackupOptionEncryptionFileName, OptionEncryption, false);
        }

        /// <summary>
        /// An instance not flagged IsLoaded, such as the empty one the getter creates, is never
        /// written over the encrypted file.
        /// </summary>
        public static void SaveOptionsSensitive()
        {
            if (LocalEncryptionManager.IsReady && OptionSensitive.IsLoaded)
            {
                DoSaveOptionsObject(FileManager.CurrentOptionSensitiveFileName, FileManager.BackupOptionSensitiveFileName, OptionSensitive, false, true);
            }
        }

        /// <summary>
        /// Only matching IDs become default and all others are cleared. An unknown ID therefore
        /// leaves no default. Nothing is saved here.
        /// </summary>
        public static void SetDataSourceToDefault(Guid datasourceID)
        {
            foreach (var ds in OptionSensitive.DataSources)
            {
                if (ds.ID == datasourceID)
                {
                    ds.IsDefault = true;
                }
                else
                {
                    ds.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// EnsureOptionsExist may first create the current file from another location or from the
        /// default configuration. A failed read falls back to LoadBackupOption. The file is saved
        /// again only when InitializeOptions reports a change. If no current file exists, Options
        /// keeps its existing value.
        /// </summary>
        private static void DoLoadOption()
        {
            var needToSave = false;

            EnsureOptionsExist();

            if (File.Exists(FileManager.CurrentOptionFileName))
            {
                OriginalOptionsFileNameDateTime = File.GetLastWriteTimeUtc(FileManager.CurrentOptionFileName);

                try
                {
                    Options = LoadOptionFromFile(FileManager.CurrentOptionFileName);
                }
                catch (Exception exc)
                {
                    LogManager.LogSilentError(exc);
                    LoadBackupOption();
                }
            }

            if (InitializeOptions(Options))
            {
                needToSave = true;
            }

            if (needToSave)
            {
                SaveOptions();
            }
        }

        /// <summary>
        /// A missing or unreadable file falls back to the backup. If no key is present after that,
        /// a new key is generated and saved.
        /// </summary>
        private static void DoLoadOptionEncryption()
        {
            if (File.Exists(FileManager.CurrentOptionEncryptionFileName))
            {
                try
                {
                    OptionEncryption = SerializationManager.LoadObjectFromFile(FileManager.CurrentOptionEncryptionFileName, typeof(OptionEncryption)) as OptionEncryption;
                }
                catch (Exception exc)
                {
                    LogManager.LogSilentError(exc);
                    LoadBackupOptionEncryption();
                }
            }
            else
            {
                LoadBackupOptionEncryption();
            }

            if (OptionEncryption.LocalKeyStored == null)
            {
                InitializeOptionEncryption();
            }
        }

        /// <summary>
        /// A missing file does not try the backup; the existing instance is kept.
        /// DoLoadOptionSensitive later replaces the override string below with the sensitive
        /// store's own when that store loads successfully.
        /// </summary>
        private static void DoLoadOptionExtension()
        {
            if (File.Exists(FileManager.CurrentOptionExtensionFileName))
            {
                try
                {
                    OptionExtension = SerializationManager.LoadObjectFromFile(FileManager.CurrentOptionExtensionFileName, typeof(OptionExtension)) as OptionExtension;
                }
                catch (Exception exc)
                {
                    LogManager.LogSilentError(exc);
                    LoadBackupOptionExtension();
                }
            }
            ConnectionOverrideManager.ConnectionLocalOverridesSaverString = OptionExtension.ConnectionLocalOverrides;
        }

        /// <summary>
        /// Decrypts the whole file, then deserializes it. Only InvalidOperationException triggers
        /// the text fix and a second attempt. Any other failure, including from the retry, goes to
        /// the outer catch and loads the backup.
        /// </summary>
        private static void DoLoadOptionSensitive()
        {
            if (File.Exists(FileManager.CurrentOptionSensitiveFileName))
            {
                try
                {
                    var decryptedOptionSensitive = LocalEncryptionManager.Decrypt(FileUtils.ReadAllBytes(FileManager.CurrentOptionSensitiveFileName));

                    try // Fail-fast. Faster this way than doing the replace for each usage
                    {
                        OptionSensitive = SerializationManager.LoadObjectFromBytes(decryptedOptionSensitive, typeof(OptionSensitive)) as OptionSensitive;
                    }
                    catch (InvalidOperationException)
                    {
                        OptionSensitive = SerializationManager.LoadObjectFromBytes(MigrateOptionsSensitive(decryptedOptionSensitive), typeof(OptionSensitive)) as OptionSensitive;
                    }

                    // Marked loaded before the migration, so SaveOptionsSensitive will accept the
                    // store from here on.
                    OptionSensitive.IsLoaded = true;
                    MigrateOptionsSensitive(OptionSensitive);
                    ConnectionOverrideManager.ConnectionLocalOverridesSaverString = OptionSensitive.ConnectionLocalOverrides;
                }
                catch (Exception exc)
                {
                    LogManager.LogSilentError(exc);
                    LoadBackupOptionSensitive();
                }
            }
            else
            {
                LoadBackupOptionSensitive();
            }

            // Runs on every path, including after a backup or fresh store was loaded.
            OptionSensitive.InitializeOptionsSensitive(false);
        }

        /// <summary>
        /// The lock is chosen by the object's runtime type. Null data matches the discard arm and
        /// returns inside a throwaway lock. Other types get a new lock per call and are not
        /// serialized.
        /// </summary>
        private static void DoSaveOptionsObject(string fileName, string backupFileName, object data, bool silent, bool encrypt = false)
        {
            var objLock = data switch
            {
                Option => saveLocks[typeof(Option)],
                Business.Options.OptionExtension => saveLocks[typeof(OptionExtension)],
                Business.Options.OptionEncryption => saveLocks[typeof(OptionEncryption)],
                Business.Options.OptionSensitive => saveLocks[typeof(OptionSensitive)],
                _ => new object()
            };

            lock (objLock)
            {
                if (data == null)
                {
                    return;
                }
                try
                {
                    // The backup is refreshed only from a valid current file, so a corrupt file
                    // does not overwrite a good backup. A failed copy is logged and the write
                    // still goes ahead.
                    if (FileUtils.FileIsValid(fileName))
                    {
                        try
                        {
                            File.Copy(fileName, backupFileName, true);
                        }
                        catch (Exception e)
                        {
                            LogManager.LogDebug(e);
                        }
                    }

                    // For the sensitive store, the whole serialized object is encrypted as one
                    // byte block.
                    if (encrypt)
                    {
                        var encData = LocalEncryptionManager.Encrypt(SerializationManager.SaveObjectToBytes(data));
                        File.WriteAllBytes(fileName, encData);
                    }
                    else
                    {
                        SerializationManager.SaveObjectToFile(fileName, data);
                    }
                }
                catch (UnauthorizedAccessException exc)
                {
                    LogManager.LogDebug(exc);
                }
                catch (IOException exc)
                {
                    LogManager.LogSilentError(exc);
                }

                // After the first attempt, a file that is not valid gets one more identical write.
                // When not silent, the user is then shown the save error message.
                if (!FileUtils.FileIsValid(fileName))
                {
                    // There are cases in which the backup is actually corrupted. 
                    // For example the OneDrive thing and our file already openned by us
                    try
                    {
                        if (encrypt)
                        {
                            var encData = LocalEncryptionManager.Encrypt(SerializationManager.SaveObjectToBytes(data));
                            File.WriteAllBytes(fileName, encData);
                        }
                        else
                        {
                            SerializationManager.SaveObjectToFile(fileName, data);
                        }
                    }
                    catch (UnauthorizedAccessException exc)
                    {
                        LogManager.LogDebug(exc);
                    }
                    catch (IOException exc)
                    {
                        LogManager.LogDebug(exc);
                    }

                    if (!silent)
                    {
                        UIService.ShowValidationMessage(MsgResources.ErrorInSave);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the current file exists. In local mode the roaming copy is tried
        /// before the root file, and in roaming mode the local copy is tried before the root file.
        /// If no file was found and a default configuration exists, it is loaded, stamped with its
        /// MD5 hash and saved, which creates the current file.
        /// </summary>
        private static void EnsureOptionsExist()
        {
            if (File.Exists(FileManager.CurrentOptionFileName))
            {
                return;
            }

            switch (FileManager.OptionSource)
            {
                case FileManager.OptionSourceEnum.LocalApplicationSettings:
                {
                    if (File.Exists(FileManager.LocalRoamingOptionFileNameRaw))
                    {
                        File.Copy(FileManager.LocalRoamingOptionFileNameRaw, FileManager.CurrentOptionFileName);
                    }
                    else if (File.Exists(FileManager.RootOptionFileName))
                    {
                        File.Copy(FileManager.RootOptionFileName, FileManager.CurrentOptionFileName);
                    }

                    break;
                }
                case FileManager.OptionSourceEnum.RoamingApplicationSettings:
                {
                    if (File.Exists(FileManager.LocalOptionFileNameRaw))
                    {
                        File.Copy(FileManager.LocalOptionFileNameRaw, FileManager.CurrentOptionFileName);
                    }
                    else if (File.Exists(FileManager.RootOptionFileName))
                    {
                        File.Copy(FileManager.RootOptionFileName, FileManager.CurrentOptionFileName);
                    }

                    break;
                }
            }

            if (!File.Exists(FileManager.CurrentOptionFileName) && File.Exists(FileManager.DefaultConfigurationFileName))
            {
                LoadDefaultOption();
                Options.DefaultMD5Hash = FileManager.GetFileMD5Hash(FileManager.DefaultConfigurationFileName);
                SaveOptions(true);
            }
        }

        private static void FixPossibleEncryptionBug(Option options)
        {
            try
            {
                if (File.Exists(FileManager.CurrentOptionEncryptionFileName) || File.Exists(FileManager.BackupOptionEncryptionFileName))
                {
                    if (options.EncryptedDataSources == null || options.EncryptedDataSources.Length == 0)
                    {
                        if (File.Exists(FileManager.CurrentOptionFileName) && File.Exists(FileManager.BackupOptionFileName))
                        {
                            var currentSize = FileUtils.GetFileSize(FileManager.CurrentOptionFileName);
                            var backupSize = FileUtils.GetFileSize(FileManager.BackupOptionFileName);

                            if (backupSize > currentSize)
                            {
                                LoadBackupOption();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
            }
        }

        /// <summary>
        /// Also adds the default application tools and initializes sensitive defaults. Files queued
        /// for deletion are removed, and any that fail are queued again for the next start.
        /// Example: a list of "a", "a", "b" tries "a" and "b" once each, and if "b" fails the list
        /// ends as just "b". The result is true whenever the list was non-empty.
        /// </summary>
        private static bool InitializeOptions(Option options)
        {
            ApplicationToolManager.AddDefaultApplicationTools();

            var needToSave = false;

            OptionSensitive.InitializeOptionsSensitive(false);

            if (options.DeleteOnStartUp.Count > 0)
            {
                var delFiles = options.DeleteOnStartUp.Distinct().ToArray();
                options.DeleteOnStartUp.Clear();

                foreach (var delFile in delFiles)
                {
                    try
                    {
                        File.Delete(delFile);
                    }
                    catch (Exception exc)
                    {
                        LogManager.LogDebug(exc);
                        options.DeleteOnStartUp.Add(delFile);
                    }
                }

                needToSave = true;
            }

            return needToSave;
        }

        /// <summary>
        /// An invalid backup or a failed read leaves a fresh Option. Options is never left holding
        /// a partly read file.
        /// </summary>
        private static void LoadBackupOption()
        {
            try
            {
                if (FileUtils.FileIsValid(FileManager.BackupOptionFileName))
                {
                    Options = LoadOptionFromFile(FileManager.BackupOptionFileName);
                }
                else
                {
                    Options = new Option();
                    LogManager.LogSilentError("Backup option loaded");
                }
            }
            catch (Exception exc)
            {
                LogManager.LogSilentError(exc);
                Options = new Option();
            }
        }

        /// <summary>
        /// Same pattern as LoadBackupOption, for the encryption store.
        /// </summary>
        private static void LoadBackupOptionEncryption()
        {
            try
            {
                if (FileUtils.FileIsValid(FileManager.BackupOptionEncryptionFileName))
                {
                    OptionEncryption = SerializationManager.LoadObjectFromFile(FileManager.BackupOptionEncryptionFileName,
                        typeof(OptionEncryption)) as OptionEncryption;
                }
                else
                {
                    OptionEncryption = new OptionEncryption();
                }
            }
            catch (Exception exc)
            {
                LogManager.LogSilentError(exc);
                OptionEncryption = new OptionEncryption();
            }
        }

        /// <summary>
        /// Same pattern as LoadBackupOption, for the extension store.
        /// </summary>
        private static void LoadBackupOptionExtension()
        {
            try
            {
                if (FileUtils.FileIsValid(FileManager.BackupOptionExtensionFileName))
                {
                    OptionExtension = SerializationManager.LoadObjectFromFile(FileManager.BackupOptionExtensionFileName,
                    typeof(OptionExtension)) as OptionExtension;
                }
                else
                {
                    OptionExtension = new OptionExtension();
                }
            }
            catch (Exception exc)
            {
                LogManager.LogSilentError(exc);
                OptionExtension = new OptionExtension();
            }
        }

        /// <summary>
        /// All three paths flag the store as loaded. An empty fresh store therefore also counts as
        /// loaded and can later be saved over the current encrypted file.
        /// </summary>
        private static void LoadBackupOptionSensitive()
        {
            try
            {
                if (FileUtils.FileIsValid(FileManager.BackupOptionSensitiveFileName))
                {
                    OptionSensitive = SerializationManager.LoadObjectFromBytes(
                        LocalEncryptionManager.Decrypt(FileUtils.ReadAllBytes(FileManager.BackupOptionSensitiveFileName)),
                        typeof(OptionSensitive)) as OptionSensitive;
                    OptionSensitive.IsLoaded = true;
                }
                else
                {
                    OptionSensitive = new OptionSensitive();
                    OptionSensitive.IsLoaded = true;
                }
            }
            catch (Exception exc)
            {
                LogManager.LogSilentError(exc);
                OptionSensitive = new OptionSensitive();
                OptionSensitive.IsLoaded = true;
            }
        }

        private static OptionEncryption LoadEncryptionOptionFromFile(string fileName)
        {
            return (OptionEncryption)SerializationManager.LoadObjectFromFile(fileName, typeof(OptionEncryption));
        }

        private static OptionSensitive LoadSensitiveOptionFromFile(string fileName)
        {
            return (OptionSensitive)SerializationManager.LoadObjectFromFile(fileName, typeof(OptionSensitive));
        }

        /// <summary>
        /// Text-level repair applied before deserializing: the serialized VaultSyncMode value
        /// FistLoad is replaced with FirstLoad. The text is decoded from UTF-8 and encoded back the
        /// same way.
        /// </summary>
        private static byte[] MigrateOptionsSensitive(byte[] decryptedOptions)
        {
            var sensitiveOptionsText = Encoding.UTF8.GetString(decryptedOptions);

            sensitiveOptionsText = sensitiveOptionsText.Replace("<VaultSyncMode>FistLoad</VaultSyncMode>", "<VaultSyncMode>FirstLoad</VaultSyncMode>");

            return Encoding.UTF8.GetBytes(sensitiveOptionsText);
        }

        /// <summary>
        /// Since there is some migration that must be done after the load of both option and option sensitive, run only once.
        /// </summary>
        /// <param name="optionsSensitive"></param>
        private static void MigrateOptionsSensitive(OptionSensitive optionsSensitive)
        {
            // Skipped for a null store or when Embedded32 is active. It runs when the stored
            // version is empty or lower than the application version, compared as System.Version.
            // Example: a stored "2.1" against "2.10" compares minor 1 with 10, so it runs. An
            // unparsable string throws, and DoLoadOptionSensitive's outer catch then loads the
            // backup.
            if (optionsSensitive == null || Embedded32Manager.IsEmbedded32)
            {
                return;
            }

            if (!string.IsNullOrEmpty(optionsSensitive.OptionMigrationVersion) && new Version(optionsSensitive.OptionMigrationVersion) >= new Version(ApplicationManager.Version))
            {
                return;
            }

            DataSourceManager.MigrateDataSources(optionsSensitive.DataSources);
            optionsSensitive.DataSources.ForEach(ds => ds.Migrate());

            ConnectionOverrideManager.MigrateLocalOverrideToSensitive();

            // Stamped last, so the data source migration runs once per application version. The
            // stamp is only in memory until the sensitive store is next saved.
            optionsSensitive.OptionMigrationVersion = ApplicationManager.Version;
        }
    }
}
