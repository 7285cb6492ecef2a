/*
 * Keeps the application lock state and decides which lock methods are available by reading and
 * writing the option stores held by OptionManager. The capability properties work from stored
 * password data, a password hash, a fingerprint flag and the two-factor secrets. Two of them are
 * cached in nullable fields, which SaveApplicationLogon and ClearApplicationLogon reset after they
 * change the password data. Every two-factor getter calls BackwardCompatibilityUpgrade first, so
 * the first read migrates legacy settings once. A password is stored by SaveApplicationLogon,
 * checked by ValidateApplicationLogon and used by DecryptOptions to recover the local key before
 * parked values are restored, while Lock only sets the flag, locks the UI and clears the secret
 * cache.
 */
namespace Daldevel.RemoteDesktopManager.Managers 
{
    using Business;
    using Business.DataSources;
    using Daldevel.Cryptography;
    using Daldevel.Utils;
    using global::RemoteDesktopManager.Business.Shared.Managers;
    using Newtonsoft.Json;
    using Properties;
    using RemoteDesktopManager.DotNet;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Xml.Serialization;
    using Daldevel.RemoteDesktopManager.Kernel;

    internal static class LockManager
    {
        #region Enum


        /// <summary>
        /// The numbers are not consecutive because each one equals the Win32 LOGON32 constant named
        /// beside it, so renumbering would change its meaning.
        /// </summary>
        internal enum LogonType
        {
            Interactive = 2,        //LOGON32_LOGON_INTERACTIVE
            Network = 3,            //LOGON32_LOGON_NETWORK
            Batch = 4,              //LOGON32_LOGON_BATCH
            Service = 5,            //LOGON32_LOGON_SERVICE
            Unlock = 7,             //LOGON32_LOGON_UNLOCK
            NetworkClearText = 8,   // for a version of the previous logon type that passes the password in clear text
            NewCredentials = 9,     // for use with the LsaLogonUser function
        }

        /// <summary>
        /// Each value equals the Win32 LOGON32_PROVIDER constant noted beside it.
        /// </summary>
        internal enum LogonProvider
        {
            Default = 0,   // LOGON32_PROVIDER_DEFAULT (use default provider) 
            WinNT35 = 1,   // LOGON32_PROVIDER_WINNT35 (use the NT 3.5 provider) 
            WinNT40 = 2,   // LOGON32_PROVIDER_WINNT40 (use the NT 4.0 provider) 
            WinNT50 = 3    // LOGON32_PROVIDER_WINNT50 (use the Windows 2000/NT 5.0 provider) 
        }

        #endregion

        /// <summary>
        /// IntegratedFlag holds the MD5 hex digest of this marker. A stored password or hash equal
        /// to that digest is how IsIntegratedSecurityPassword recognises the Windows-password lock
        /// mode.
        /// </summary>
        public const string IntegratedValue = "[INTEGRATED]";

        private static readonly List<Guid> unlockedDataSources = new List<Guid>();

        /// <summary>
        /// This is the cached result of CanLockWithApplicationPassword, and null means it has not
        /// been computed yet. SaveApplicationLogon and ClearApplicationLogon set it back to null so
        /// the next read evaluates it again.
        /// </summary>
        private static bool? canLockWithApplicationPassword;

        /// <summary>
        /// This is the cached result of the integrated-password check used by
        /// CanLockWithWindowsPassword, and it is reset together with the field above.
        /// </summary>
        private static bool? canLockWithWindowsPassword;

        /// <summary>
        /// This field is filled lazily by IntegratedFlag, so the digest is computed only once.
        /// </summary>
        private static string integratedFlag;

        /// <summary>
        /// Returns the version stamp of the first legacy data source, as read through
        /// ExtractLockInfo, or empty when there is none. Reading it also overwrites the static
        /// VersionStamp as a side effect.
        /// </summary>
        public static string ApplicationPassword
        {
            get
            {
                string password;
                LockManager.ExtractLockInfo(out password);
                if (string.IsNullOrEmpty(password))
                {
                    return string.Empty;
                }
                return password;
            }
        }

        /// <summary>
        /// DisconnectDataSource records the state here after it has gone offline or logged off.
        /// </summary>
        public static AutoDisconnectState AutoDisconnectState { get; set; }

        public static bool CanLockApplication
        {
            get
            {
                // Lock refuses to proceed unless at least one of these six methods is configured.
                return LockManager.CanLockWithApplicationPassword || LockManager.CanLockWithWindowsPassword || LockManager.CanLockWithDuo || LockManager.CanLockWithYubikey || LockManager.CanLockWithGoogleAuthenticator || LockManager.CanLockWithFingerprint;
            }
        }

        /// <summary>
        /// The result is computed once and then cached. It is true when password encryption is on,
        /// and otherwise when a legacy stamp or a stored password hash exists. For example, with
        /// encryption off, no stamp and an empty Hash it gives false, and it stays false until the
        /// cache is reset.
        /// </summary>
        public static bool CanLockWithApplicationPassword => canLockWithApplicationPassword ?? (LockManager.canLockWithApplicationPassword = new bool?(OptionManager.Options.ApplicationPasswordEncrypt ? true : !string.IsNullOrEmpty(LockManager.ApplicationPassword) || !ArrayUtils.IsNullOrEmpty(OptionManager.OptionEncryption.Hash))).GetValueOrDefault(false);

        public static bool CanLockWithDuo
        {
            get
            { 
                LockManager.BackwardCompatibilityUpgrade();
                return !string.IsNullOrEmpty(OptionManager.OptionSensitive.TwoFactorDuo);
            }
        }

        public static bool CanLockWithFingerprint
        {
            get
            {
                // This guard avoids indexing an empty array. Only the first data source's flag is
                // consulted.
                if (OptionManager.OptionSensitive.DataSources.Length == 0)
                {
                    return false;
                }

                return OptionManager.OptionSensitive.DataSources[0].ProtectWithFingerprint;
            }
        }

        public static bool CanLockWithGoogleAuthenticator
        {
            get
            { 
                LockManager.BackwardCompatibilityUpgrade();
                return !string.IsNullOrEmpty(OptionManager.OptionSensitive.TwoFactorGoogleAuthenticator);
            }
        }

        public static bool CanLockWithWindowsPassword
        {
            get
            {
                // The Windows mode is stored as a special application password, so it depends on
                // that check passing first.
                if (!LockManager.CanLockWithApplicationPassword)
                {
                    return false;
                }

                if (!LockManager.canLockWithWindowsPassword.HasValue)
                {
                    string value;
                    LockManager.ExtractLockInfo(out value);
                    // Besides answering, IsIntegratedSecurityPassword may write Hash when the
                    // stamp equals the flag.
                    LockManager.canLockWithWindowsPassword = new bool?(LockManager.IsIntegratedSecurityPassword(value));
                }
                return LockManager.canLockWithWindowsPassword.GetValueOrDefault(false);
            }
        }

        public static bool CanLockWithYubikey
        {
            get
            {
                LockManager.BackwardCompatibilityUpgrade();
                return !string.IsNullOrEmpty(OptionManager.OptionSensitive.TwoFactorYubiKey);
            }
        }

        /// <summary>
        /// This property and DuoKey read and write the same option.
        /// </summary>
        public static string DuoAuthenticationAccountName
        {
            get 
            {
                LockManager.BackwardCompatibilityUpgrade();
                return OptionManager.OptionSensitive.TwoFactorDuo;
            }
            set
            {
                OptionManager.OptionSensitive.TwoFactorDuo = value;
            }
        }

        public static string DuoKey
        {
            get 
            {
                LockManager.BackwardCompatibilityUpgrade();
                return OptionManager.OptionSensitive.TwoFactorDuo;
            }
            set 
            { 
                OptionManager.OptionSensitive.TwoFactorDuo = value;
            }
        }

        public static string GoogleAuthenticatorKey
        {
            get
            {
                LockManager.BackwardCompatibilityUpgrade();
                return OptionManager.OptionSensitive.TwoFactorGoogleAuthenticator;
            }
            set 
            { 
                OptionManager.OptionSensitive.TwoFactorGoogleAuthenticator = value;
            }
        }

        public static bool IsEncryptionSupported
        {
            get
            {
                return true;
            }
        }

        public static bool IsLocked { get; set; }

        /// <summary>
        /// The flag is computed lazily and reused for all later comparisons.
        /// </summary>
        private static string IntegratedFlag
        {
            get
            {
                if (LockManager.integratedFlag == null)
                {
                    LockManager.integratedFlag = UnsafeEncryptionManager.CalculateMD5(IntegratedValue);
                }
                return LockManager.integratedFlag;
            }
        }

        /// <summary>
        /// The getter reports only the static field, which starts false. CanLockWithFingerprint
        /// reads the stored data-source value instead.
        /// </summary>
        public static bool ProtectWithFingerprint
        {
            get
            {
                return protectWithFingerprint;
            }
            set
            {
                protectWithFingerprint = value;
                // The setter copies the value into every sensitive data source, then saves the
                // sensitive options once.
                foreach (var dataSource in OptionManager.OptionSensitive.DataSources)
                {
                    dataSource.ProtectWithFingerprint = value;
                }
                OptionManager.SaveOptionsSensitive();
            }
        }

        public static string VersionStamp { get; set; }

        public static string Yubikey
        {
            get
            {
                LockManager.BackwardCompatibilityUpgrade();
                return OptionManager.OptionSensitive.TwoFactorYubiKey;
            }
            set 
            { 
                OptionManager.OptionSensitive.TwoFactorYubiKey = value;
            }
        }

        private static bool protectWithFingerprint = false;

        /// <summary>
        /// Returns true when no check is needed, either because the info is null or not configured.
        /// Otherwise the result comes from TwoFactorManager.Validate.
        /// </summary>
        public static bool EnsureDataSourceUnlockedTwoFactor(TwoFactorInfo mfaInfo)
        {
            bool IsConfigured(TwoFactorInfo info)
            {
                return info?.IsConfigured ?? false;
            }

            if (!IsConfigured(mfaInfo))
            {
                return true;
            }

            return TwoFactorManager.Validate(mfaInfo);
        }

        public static bool EnsureDataSourceUnlockedTwoFactorLegacy(BaseConnectionDataSource dataSource)
        {
            bool IsDataSourceTwoFactorLocked(BaseConnectionDataSource source)
            {
                // The checks run in order. A non-parent vault with a parent defers to the parent's
                // lock state. A source already checked counts as unlocked, as does one without
                // two-factor info. An available two-factor setup counts as locked.
                if (source.VaultMode != VaultMode.Parent && source.VaultModeParentDataSource != null)
                {
                    return source.VaultModeParentDataSource.IsTwoFactorLocked;
                }
                else if (source.IsTwoFactorChecked)
                {
                    return false;
                }
                else if (source.TwoFactorInfo == null)
                {
                    return false;
                }
                else if (source.TwoFactorInfo.IsAvailable)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (!IsDataSourceTwoFactorLocked(dataSource))
            {
                return true;
            }

            // Passing false as the second argument resolves to the internal overload, which runs
            // the actual validation.
            return EnsureDataSourceUnlockedTwoFactorLegacy(dataSource, false);
        }

        /// <summary>
        /// Copies the legacy per-data-source two-factor settings into the sensitive options once,
        /// and is guarded by the NewTwoFactorUpgrade option.
        /// </summary>
        public static void BackwardCompatibilityUpgrade()
        {
            if (OptionManager.Options.NewTwoFactorUpgrade)
            {
                return;
            }

            // The flag is set before copying so that any later call returns at once. The save
            // below persists it even when there is nothing to copy.
            OptionManager.Options.NewTwoFactorUpgrade = true;

            // Only the first legacy entry is read, and its values overwrite whatever the sensitive
            // options held.
            if (OptionManager.Options.DataSourcesLegacy.Length > 0)
            {
                LockManager.VersionStamp = OptionManager.Options.DataSourcesLegacy[0].VersionStamp;

                OptionManager.OptionSensitive.TwoFactorYubiKey = OptionManager.Options.DataSourcesLegacy[0].Yubikey;
                OptionManager.OptionSensitive.TwoFactorGoogleAuthenticator = OptionManager.Options.DataSourcesLegacy[0].GoogleAuthenticator;
                OptionManager.OptionSensitive.TwoFactorDuo = OptionManager.Options.DataSourcesLegacy[0].Duo;
            }

            OptionManager.SaveOptions(true);
        }

        /// <summary>
        /// Removes every trace of the application password: the stamps, the encryption info beyond
        /// its leading bytes, the stored password, the hash and the cached capability answers. It
        /// then stores the local key unwrapped and moves personal files off the master key.
        /// </summary>
        public static void ClearApplicationLogon()
        {
            //Remove lock information in all data sources.
            LockManager.VersionStamp = string.Empty;
            foreach (BaseConnectionDataSource dataSource in DataSourceManager.DataSources)
            {
                dataSource.VersionStamp = string.Empty;
            }

            if (!string.IsNullOrEmpty(OptionManager.Options.EncryptionInfo))
            {
                // Only the first five decoded bytes are kept. Buffer.BlockCopy throws if the
                // decoded data is shorter than that.
                byte[] unb64 = Convert.FromBase64String(OptionManager.Options.EncryptionInfo);
                byte[] saltOnly = new byte[5];
                Buffer.BlockCopy(unb64, 0, saltOnly, 0, saltOnly.Length);

                OptionManager.Options.EncryptionInfo = Convert.ToBase64String(saltOnly);
            }

            OptionManager.Options.ApplicationPassword = null;
            OptionManager.Options.ApplicationPasswordEncrypt = false;

            // Both caches are cleared so CanLock* reflect the removed password on the next read.
            LockManager.canLockWithApplicationPassword = null;
            LockManager.canLockWithWindowsPassword = null;

            // With IsEncryptedByLock false, DecryptOptions later takes LocalKeyStored as the plain
            // key instead of trying to decrypt it.
            OptionManager.OptionEncryption.LocalKeyStored = LocalEncryptionManager.Key;
            OptionManager.OptionEncryption.Hash = null;
            OptionManager.OptionEncryption.IsEncryptedByLock = false;

            OptionManager.SaveOptions(false);
            OptionManager.SaveOptionsEncryption();

            // Rekeying has to use the master key before its bytes are zeroed. The buffer is
            // cleared so the key bytes do not stay in memory after the reference is dropped.
            if (UnsafeAdvancedEncryptionManager.Masterkey != null)
            {
                TemplateManager.RekeyMyPersonnalFiles(UnsafeAdvancedEncryptionManager.Masterkey, null);

                Array.Clear(UnsafeAdvancedEncryptionManager.Masterkey, 0, UnsafeAdvancedEncryptionManager.Masterkey.Length);
                UnsafeAdvancedEncryptionManager.Masterkey = null;
            }
        }

        /// <summary>
        /// Recovers the local encryption key after the password is accepted, then restores the
        /// values parked while locked.
        /// </summary>
        public static void DecryptOptions(string password, byte[] localKey = null)
        {
            BackwardCompatibilityUpgrade();

            // A key that is already present wins over the localKey argument.
            if (LocalEncryptionManager.Key == null)
            {
                LocalEncryptionManager.Key = localKey;
            }

            // The key is unwrapped only when encryption is on and no password has been recorded
            // yet. When a key already exists, the password is not stored here.
            if (LocalEncryptionManager.Key == null && OptionManager.Options.ApplicationPasswordEncrypt && OptionManager.Options.ApplicationPassword == null)
            {
                if (OptionManager.OptionEncryption.IsEncryptedByLock)
                {
                    try
                    {
                        // The stored key is encrypted under the application password, so it is
                        // decrypted here.
                        LocalEncryptionManager.Key = UnsafeAdvancedEncryptionManager.ApplicationPasswordDecrypt(OptionManager.OptionEncryption.LocalKeyStored, null);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogDebug(ex, false, true);
                        // If the user declines, the process exits with code 0. If the user
                        // accepts, the encryption options are reinitialised and startup continues.
                        if (!UIManager.ShowConfirmationMessage(MsgResources.FailedToLoadEncryptionInformation))
                        {
                            System.Environment.Exit(0);
                        }

                        OptionManager.InitializeOptionEncryption();
                    }
                }
                else
                {
                    // Here the stored key is still plain. It is adopted as is, then written back
                    // encrypted and flagged, so the next start takes the branch above.
                    LocalEncryptionManager.Key = OptionManager.OptionEncryption.LocalKeyStored;
                    OptionManager.OptionEncryption.LocalKeyStored = UnsafeAdvancedEncryptionManager.ApplicationPasswordEncrypt(LocalEncryptionManager.Key, null);
                    OptionManager.OptionEncryption.IsEncryptedByLock = true;
                    OptionManager.SaveOptionsEncryption();
                }

                OptionManager.Options.ApplicationPassword = password.ToSecureString();
            }

            // This runs even when the branch above was skipped. It does nothing unless a local key
            // is now set.
            DecryptPlainValues();
        }

        public static void DecryptPlainValues()
        {
            // Without a key, the parked values stay where they are.
            if (LocalEncryptionManager.Key != null)
            {
                // Each encrypted value falls back to its plain counterpart only when it is null.
                // Values already set are kept.
                // The getter never gives null once the password is known, so the data sources
                // parked while locked are taken first, and only once.
                var parkedDataSources = OptionManager.Options.EncryptedDataSourcesPlain;
                OptionManager.Options.EncryptedDataSourcesPlain = null;
                OptionManager.Options.EncryptedDataSources = parkedDataSources ?? OptionManager.Options.EncryptedDataSources;
                OptionManager.Options.EncryptedTwoFactorDuo = OptionManager.Options.EncryptedTwoFactorDuo ?? OptionManager.Options.EncryptedTwoFactorDuoPlain;
                OptionManager.Options.EncryptedTwoFactorYubiKey = OptionManager.Options.EncryptedTwoFactorYubiKey ?? OptionManager.Options.EncryptedTwoFactorYubiKeyPlain;
                OptionManager.Options.EncryptedTwoFactorGoogleAuthenticator = OptionManager.Options.EncryptedTwoFactorGoogleAuthenticator ?? OptionManager.Options.EncryptedTwoFactorGoogleAuthenticatorPlain;
            }
        }

        public static void DisconnectDataSource(AutoDisconnectState state)
        {
            // Only an explicit True chooses going offline. Any other setting value falls through
            // to a log-off.
            if (EngineCurrencyManager.DataSourceEngine.DataSourceSettings.AutoLockGoOfflineIfAvailable == DefaultBoolean.True)
            {
                OfflineManager.GoOffline(EngineCurrencyManager.CurrentUIEngine, true);
            }
            else
            {
                ConnectionManager.Logoff(true, false, null);
            }
            AutoDisconnectState = state;
        }

        /// <summary>
        /// Validates two-factor for a data source and records success in IsTwoFactorChecked. On
        /// failure it returns the flag's earlier value, unless ignoreTwoFactorChecked forces false.
        /// </summary>
        internal static bool EnsureDataSourceUnlockedTwoFactorLegacy(BaseConnectionDataSource dataSource, bool ignoreTwoFactorChecked = false)
        {
            var globalTwoFactor = dataSource.GetResolvedTwoFactorInfo();

            // When the resolved info has no integration key, the data source's own four settings
            // are copied into it before validation.
            if (string.IsNullOrEmpty(globalTwoFactor.DuoIntegrationKey))
            {
                globalTwoFactor.DuoIntegrationKey = dataSource.DuoIntegrationKey;
                globalTwoFactor.DuoSecretKey = dataSource.DuoSecretKey;
                globalTwoFactor.DuoApiHostname = dataSource.DuoApiHostname;
                globalTwoFactor.DuoUsername = dataSource.DuoUsername;
            }

            if (Managers.TwoFactorManager.ValidateDataSourceMode(globalTwoFactor, dataSource))
            {
                dataSource.IsTwoFactorChecked = true;
            }
            else if (ignoreTwoFactorChecked)
            {
                return false;
            }

            // For example, if a source was checked earlier and validation now fails with
            // ignoreTwoFactorChecked false, this still returns true.
            return dataSource.IsTwoFactorChecked;
        }

        /// <summary>
        /// Sets the static VersionStamp from the first legacy data source on every call, even to
        /// null or empty. It returns that stamp as password, or empty.
        /// </summary>
        public static void ExtractLockInfo(out string password)
        {
            password = string.Empty;

            if (OptionManager.Options.DataSourcesLegacy.Length == 0)
            {
                return;
            }

            //Extract lock info from the first data source. All data sources should have the same lock password information.
            LockManager.VersionStamp = OptionManager.Options.DataSourcesLegacy[0].VersionStamp;

            // A null or empty stamp leaves password as the empty string set above.
            if (string.IsNullOrEmpty(LockManager.VersionStamp))
            {
                return; //No lock password information
            }
            password = LockManager.VersionStamp;
        }

        /// <summary>
        /// True when the given stamp, or the stored hash, equals the integrated flag.
        /// </summary>
        public static bool IsIntegratedSecurityPassword(string password)
        {
            if (string.IsNullOrEmpty(LockManager.IntegratedFlag))
            {
                return false;
            }

            // On a match the flag is also written into Hash, so later calls succeed through the
            // comparison below even without a stamp.
            if (password == LockManager.IntegratedFlag)
            {
                OptionManager.OptionEncryption.Hash = StringUtils.HexStringToByteArray(LockManager.IntegratedFlag);
                return true;
            }

            // The stored hash is compared with the flag's bytes, decoded from hex.
            return ArrayUtils.AreEqual(OptionManager.OptionEncryption.Hash, StringUtils.HexStringToByteArray(LockManager.IntegratedFlag));
        }

        /// <summary>
        /// Calling this again while locked does nothing, and this method never clears IsLocked.
        /// </summary>
        public static void Lock(bool doModalCheck, bool isAutomatic = false)
        {
            if (IsLocked)
            {
                return;
            }

            if (!LockManager.CanLockApplication)
            {
                // Automatic locks fail silently. Only a user-initiated lock shows the
                // configuration message.
                if (!isAutomatic)
                {
                    UIManager.ShowMessage(MsgResources.TheApplicationLockMustBeConfigured);
                }
                return;
            }

            // The flag is set before the UI is locked and cached secrets are cleared.
            IsLocked = true;

            UIService.LockUI();

            SecurityProviderManager.ClearSecretCache();
        }

        /// <summary>
        /// Stores a new application password, in one of two forms depending on
        /// ApplicationPasswordEncrypt. It then saves both option stores and resets the capability
        /// caches.
        /// </summary>
        public static void SaveApplicationLogon(string password, int nIterations = 1000)
        {
            if (OptionManager.Options.ApplicationPasswordEncrypt)
            {
                OptionManager.Options.ApplicationPassword = password.ToSecureString();

                // New encryption info is derived from the password with nIterations, which
                // defaults to 1000. The local key is then re-wrapped with it below.
                UnsafeAdvancedEncryptionManager.GenerateEncryptionInfo(password, nIterations);

                OptionManager.OptionEncryption.LocalKeyStored = UnsafeAdvancedEncryptionManager.ApplicationPasswordEncrypt(LocalEncryptionManager.Key, null);
                OptionManager.OptionEncryption.IsEncryptedByLock = true;
                // Personal files move from no key to the current master key. ClearApplicationLogon
                // does the reverse.
                TemplateManager.RekeyMyPersonnalFiles(null, UnsafeAdvancedEncryptionManager.Masterkey);
            }
            else
            {
                try
                {
                    byte[] utf8Password = Daldevel.Cryptography.Utils.StringToUtf8ByteArray(password);
                    // Only a hash is kept, made with 10000 iterations. ValidateApplicationLogon
                    // later checks against it with Managed.VerifyPassword.
                    OptionManager.OptionEncryption.Hash = Managed.HashPassword(utf8Password, 10000u);
                }
                catch 
                {
                    // Any failure while hashing removes the whole application logon instead of
                    // leaving partial state behind.
                    ClearApplicationLogon();
                }
            }

            OptionManager.SaveOptions(false);
            OptionManager.SaveOptionsEncryption();
            // The caches are reset after saving, so the next CanLock* read sees the new password
            // data.
            LockManager.canLockWithApplicationPassword = null;
            LockManager.canLockWithWindowsPassword = null;
        }

        /// <summary>
        /// Stores the flag's bytes as the password hash, which is the value
        /// IsIntegratedSecurityPassword compares Hash against.
        /// </summary>
        public static void SaveIntegratedFlag()
        {
            OptionManager.OptionEncryption.Hash = StringUtils.HexStringToByteArray(LockManager.IntegratedFlag);
            OptionManager.SaveOptionsEncryption();
        }

        /// <summary>
        /// Checks a password against whichever stored form exists. In encryption mode that is the
        /// encryption info, then the first parked data source, then the in-memory password.
        /// Otherwise it is the legacy MD5 stamp, then the hash.
        /// </summary>
        public static bool ValidateApplicationLogon(string password)
        {
            if (OptionManager.Options.ApplicationPasswordEncrypt)
            {
                if (!string.IsNullOrEmpty(OptionManager.Options.EncryptionInfo))
                {
                    return UnsafeAdvancedEncryptionManager.VerifyApplicationPassword(password);
                }
                else if (OptionManager.Options.ApplicationPassword == null)
                {
                    //Validate from old encrypted data source
                    if (UnsafeAdvancedEncryptionManager.LocalDecryptWithPassword(OptionManager.Options.EncryptedDataSourcesPlain[0], password) != null)
                    {
                        // A successful check against the old encrypted data triggers migration:
                        // encryption info is generated with 1000 iterations and saved, so later
                        // calls take the first path.
                        UnsafeAdvancedEncryptionManager.GenerateEncryptionInfo(password, 1000);
                        OptionManager.SaveOptions(true);
                        return true;
                    }

                    return false;
                }

                // This path is reached only when no encryption info exists and a password is
                // already held in memory.
                return password == OptionManager.Options.ApplicationPassword.FromSecureString();
            }
            else
            {
                UnsafeEncryptionManager.CalculateMD5(password);

                byte[] utf8Password = Daldevel.Cryptography.Utils.StringToUtf8ByteArray(password);

                string versionStamp;
                // This call also refreshes the static VersionStamp.
                LockManager.ExtractLockInfo(out versionStamp);

                if (!string.IsNullOrEmpty(versionStamp))
                {
                    // Both sides go through NullToEmpty, so a null digest is compared as empty
                    // rather than null.
                    if (UnsafeEncryptionManager.CalculateMD5(password).NullToEmpty() == versionStamp.NullToEmpty())
                    {
                        // On a match the legacy stamp is upgraded to a 10000-iteration hash, and
                        // the data sources' stamps are set to null.
                        OptionManager.OptionEncryption.Hash = Managed.HashPassword(utf8Password, 10000u);

                        //All data sources share the same version stamp information.
                        //If correct, they should clear out their stamp to replace it with a new hashing information to verify later in connection data.
                        if (DataSourceManager.DataSources.Length > 0)
                        {
                            foreach (BaseConnectionDataSource dataSource in DataSourceManager.DataSources)
                            {
                                dataSource.VersionStamp = null;
                            }
                        }

                        return true;
                    }
                    return false;
                }

                // With no legacy stamp, the password is verified against the stored hash.
                return Managed.VerifyPassword(utf8Password, OptionManager.OptionEncryption.Hash, null);
            }
        }

        /// <summary>
        /// The check is delegated to AuthenticationService, which validates the given credentials.
        /// </summary>
        public static bool ValidateIntegratedSecurity(string username, string password)
        {
            return AuthenticationService.AuthenticateUser(username, password);
        }
    }
}
