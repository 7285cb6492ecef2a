/*
 * Declares the application-lock contract that is resolved from the service container. It reports
 * which lock methods are available and whether the application is locked. It holds settable
 * second-factor values. Methods lock and unlock the application, unlock data sources with two
 * factors, save or clear the application logon, and decrypt options from a local key.
 */
using System;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="LockService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ILockService : IService
    {
        bool CanLockApplication { get; }
        bool CanLockWithApplicationPassword { get; }
        bool CanLockWithDuo { get; }
        bool CanLockWithGoogleAuthenticator { get; }
        bool CanLockWithWindowsPassword { get; }
        bool CanLockWithYubikey { get; }
        /// <summary>
        /// DuoAuthenticationAccountName, GoogleAuthenticatorKey, ProtectWithFingerprint and Yubikey
        /// are the members of this contract that can be set.
        /// </summary>
        string DuoAuthenticationAccountName { get; set; }
        string GoogleAuthenticatorKey { get; set; }
        string IntegratedValue { get; }
        bool IsEncryptionSupported { get; }
        bool IsLocked { get; }
        bool ProtectWithFingerprint { get; set; }
        string Yubikey { get; set; }
        void ClearApplicationLogon();
        /// <summary>
        /// The local key is passed as a raw byte array.
        /// </summary>
        void DecryptOptions(Byte[] localKey);
        void DisconnectDataSource(AutoDisconnectState state);
        /// <summary>
        /// localKeyAlreadyObtained defaults to false.
        /// </summary>
        bool EnsureApplicationUnlocked(string password, bool localKeyAlreadyObtained = false);
        /// <summary>
        /// Two-factor unlocking has two forms. One takes a TwoFactorInfo; the legacy form takes the
        /// data source itself.
        /// </summary>
        bool EnsureDataSourceUnlockedTwoFactor(Business.TwoFactorInfo mfaInfo);
        bool EnsureDataSourceUnlockedTwoFactorLegacy(Business.DataSources.BaseConnectionDataSource dataSource);
        void EnsureLockedIfNeeded();
        void Lock(bool minimize, bool isAutomatic = false);
        /// <summary>
        /// When nIterations is omitted it is 1000.
        /// </summary>
        void SaveApplicationLogon(string password, int nIterations = 1000);
        void SaveIntegratedFlag();
    }
}
