/*
 * Exposes application locking by forwarding most members to the static LockManager.
 * EnsureApplicationUnlocked runs a guarded sequence: it checks the password, loads the encryption
 * key and sensitive options, and clears IsLocked only after every second-factor descriptor
 * accepts. EnsureLockedIfNeeded sets the lock state at startup. LoadAndMigrateSensitive is the
 * step both paths share.
 */
using System;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class LockService : ILockService
	{
		/// <summary>
		/// Set only while one EnsureApplicationUnlocked call runs, so a nested call returns false
		/// instead of starting a second unlock sequence.
		/// </summary>
		private bool checkingEnsureUnlocked;

		public bool CanLockApplication => LockManager.CanLockApplication;
		public bool CanLockWithApplicationPassword => LockManager.CanLockWithApplicationPassword;
		public bool CanLockWithDuo => LockManager.CanLockWithDuo;
		public bool CanLockWithGoogleAuthenticator => LockManager.CanLockWithGoogleAuthenticator;
		public bool CanLockWithWindowsPassword => LockManager.CanLockWithWindowsPassword;
		public bool CanLockWithYubikey => LockManager.CanLockWithYubikey;
		public string DuoAuthenticationAccountName
		{
			get => LockManager.DuoAuthenticationAccountName;
			set => LockManager.DuoAuthenticationAccountName = value;
		}

		public string GoogleAuthenticatorKey
		{
			get => LockManager.GoogleAuthenticatorKey;
			set => LockManager.GoogleAuthenticatorKey = value;
		}

		public string IntegratedValue => "[INTEGRATED]";

		public bool IsEncryptionSupported => LockManager.IsEncryptionSupported;

		public bool IsLocked => LockManager.IsLocked;

		public bool ProtectWithFingerprint
		{
			get => LockManager.ProtectWithFingerprint;
			set => LockManager.ProtectWithFingerprint = value;
		}

		public string ServiceName => "LockService";
		public string Yubikey
		{
			get => LockManager.Yubikey;
			set => LockManager.Yubikey = value;
		}

		public void ClearApplicationLogon() => LockManager.ClearApplicationLogon();
		/// <summary>
		/// Passes null for the password and the key second, the reverse of
		/// ValidateApplicationPasswordLogon, which passes the entered password and a null key.
		/// </summary>
		public void DecryptOptions(Byte[] localKey) => LockManager.DecryptOptions(null, localKey);
		public void DisconnectDataSource(AutoDisconnectState state) => LockManager.DisconnectDataSource(state);

		/// <summary>
		/// Returns true only when ApplicationLogon succeeds. A re-entrant call, a failed check or a
		/// UserSecurityConnectionException gives false, and any other exception reaches the caller.
		/// </summary>
		public bool EnsureApplicationUnlocked(string password, bool localKeyAlreadyObtained = false)
		{
			if (checkingEnsureUnlocked)
			{
				return false;
			}

			checkingEnsureUnlocked = true;
			try
			{
				return ApplicationLogon(password, localKeyAlreadyObtained);
			}
			catch (Business.UserSecurityConnectionException)
			{ }
			finally
			{
				// Cleared in finally so an exception never leaves the guard set, which would make
				// every later call return false.
				checkingEnsureUnlocked = false;
			}

			return false;
		}

		public bool EnsureDataSourceUnlockedTwoFactor(Business.TwoFactorInfo mfaInfo) => LockManager.EnsureDataSourceUnlockedTwoFactor(mfaInfo);
		public bool EnsureDataSourceUnlockedTwoFactorLegacy(Business.DataSources.BaseConnectionDataSource dataSource) => LockManager.EnsureDataSourceUnlockedTwoFactorLegacy(dataSource);

		/// <summary>
		/// If any password- or lock-based encryption is configured, the app starts locked and
		/// loading sensitive options waits for ApplicationLogon. Otherwise they load now and the
		/// lock follows CanLockApplication alone.
		/// </summary>
		public void EnsureLockedIfNeeded()
		{
			if (CanLockWithApplicationPassword || OptionManager.Options.ApplicationPasswordEncrypt || OptionManager.OptionEncryption.IsEncryptedByLock)
			{
				LockManager.IsLocked = true;
				return;
			}

			LoadAndMigrateSensitive();
			LockManager.IsLocked = CanLockApplication;
		}

		public void Lock(bool minimize, bool isAutomatic = false) => LockManager.Lock(minimize, isAutomatic);

		public void SaveApplicationLogon(string password, int nIterations = 1000) => LockManager.SaveApplicationLogon(password, nIterations);
		public void SaveIntegratedFlag() => LockManager.SaveIntegratedFlag();

		/// <summary>
		/// The password check runs before LoadAndMigrateSensitive because a successful check
		/// decrypts options, and the load then reads LocalEncryptionManager.Key. An app that is not
		/// locked after loading returns true without second factors. Otherwise the three
		/// descriptors must each pass, and only the last failure shows an error here.
		/// </summary>
		static bool ApplicationLogon(string password, bool localKeyAlreadyObtained)
		{
			if (!localKeyAlreadyObtained && !ValidateApplicationPasswordLogon(password))
			{
				return false;
			}

			LoadAndMigrateSensitive();

			if (!ValidateApplicationFingerprintLogon())
			{
				return false;
			}

			if (!LockManager.IsLocked)
			{
				return true;
			}

			if (!TwoFactorManager.YubikeyDescriptor.ValidateApplicationMode())
			{
				return false;
			}

			if (!TwoFactorManager.GoogleAuthenticatorDescriptor.ValidateApplicationMode())
			{
				return false;
			}

			if (!TwoFactorManager.DuoDescriptor.ValidateApplicationMode())
			{
				UIService.ShowErrorMessage(StaticResources.Duo, MsgResources.Invalid2FA, false);
				return false;
			}

			// Reached only when all three descriptors pass; every early return leaves IsLocked
			// set.
			LockManager.IsLocked = false;
			return true;
		}

		private static void ExtractLockInfo(out string password) => LockManager.ExtractLockInfo(out password);

		/// <summary>
		/// Without lock encryption, the stored local key is installed directly. With it but no key,
		/// the user is asked to confirm: declining ends the process with exit code 0, and accepting
		/// reinitializes option encryption and installs its stored key. Sensitive options are then
		/// loaded, migrated and users initialized.
		/// </summary>
		private static void LoadAndMigrateSensitive(bool firstLaunch = false)
		{
			if (!OptionManager.OptionEncryption.IsEncryptedByLock)
			{
				global::RemoteDesktopManager.Business.Shared.Managers.LocalEncryptionManager.Key = OptionManager.OptionEncryption.LocalKeyStored;
			}

			if (OptionManager.OptionEncryption.IsEncryptedByLock && global::RemoteDesktopManager.Business.Shared.Managers.LocalEncryptionManager.Key == null)
			{
				if (!UIManager.ShowConfirmationMessage(MsgResources.FailedToLoadEncryptionInformation))
				{
					Environment.Exit(0);
				}
				OptionManager.InitializeOptionEncryption();
				global::RemoteDesktopManager.Business.Shared.Managers.LocalEncryptionManager.Key = OptionManager.OptionEncryption.LocalKeyStored;
			}

			OptionManager.LoadSensitiveOptions();

			OptionManager.MigrateOptionsToSensitive();

			Business.LucidAuthentication.LucidAuthentication.InitializeUsers();
		}

		static bool ValidateApplicationFingerprintLogon()
		{
			return true;
		}

		/// <summary>
		/// Passes with no password check when no password is stored, application-password
		/// encryption is off and no hash exists. An integrated-security marker validates the
		/// entered password against Environment.UserName. Otherwise a successful check also
		/// decrypts options with that password.
		/// </summary>
		static bool ValidateApplicationPasswordLogon(string userPassword)
		{
			ExtractLockInfo(out string password);

			if (string.IsNullOrEmpty(password) && !OptionManager.Options.ApplicationPasswordEncrypt && OptionManager.OptionEncryption.Hash == null)
			{
				return true;
			}

			if (LockManager.IsIntegratedSecurityPassword(password))
			{
				return LockManager.ValidateIntegratedSecurity(Environment.UserName, userPassword);
			}

			if (LockManager.ValidateApplicationLogon(userPassword))
			{
				LockManager.DecryptOptions(userPassword, null);
				return true;
			}

			return false;
		}
	}
}
