/*
 * Opens a Zoho Vault through the PasswordManagerAccess library and exposes its accounts once
 * InitializeVault succeeds. Session data the library asks to persist goes through
 * ZohoVaultSecureStorage into the sensitive options list, keyed by name plus a hash of the
 * username. Two-factor prompts go through ZohoVaultTwoFactor to the UI. GetAccount and GetAccounts
 * return nothing until a vault is open, and ClearActiveSessions drops stored cookie entries.
 */
using System;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers;
    
public static class ZohoVaultManager
{
    public static bool IsInitialized { get; set; }

    private static readonly string encryptionKey = "{00000000-0000-0000-0000-000000000000}";

    private static PasswordManagerAccess.ZohoVault.Vault vault;

    /// <summary>
    /// Walks backwards so that removing an entry does not shift the entries still to be checked.
    /// Every entry whose text contains cookies is dropped, whichever username it belongs to.
    /// </summary>
    public static void ClearActiveSessions()
    {
        for (int i = OptionManager.OptionSensitive.ZohoVaultSecureStorageList.Count - 1; i >= 0 ; i--)
        {
            var entry = OptionManager.OptionSensitive.ZohoVaultSecureStorageList[i];

            if (entry.Contains("cookies"))
                OptionManager.OptionSensitive.ZohoVaultSecureStorageList.Remove(entry);
        }
    }

    public static PasswordManagerAccess.ZohoVault.Account GetAccount(string id)
    {
        if (!IsInitialized || vault == null)
            return null;

        foreach (var account in vault.Accounts)
        {
            if (string.Equals(account.Id, id, StringComparison.OrdinalIgnoreCase))
                return account;
        }

        return null;
    }

    public static PasswordManagerAccess.ZohoVault.Account[] GetAccounts()
    {
        if (!IsInitialized || vault == null)
            return Array.Empty<PasswordManagerAccess.ZohoVault.Account>();

        return vault.Accounts;
    }

    /// <summary>
    /// Any exception from opening the vault is logged, its message is shown to the user, and false
    /// is returned. In that case the previous vault and IsInitialized keep their earlier values.
    /// </summary>
    public static bool InitializeVault(string username, string password, string passphrase)
    {
        try
        {
            var cred = new PasswordManagerAccess.ZohoVault.Credentials(username, password, passphrase);
            var sec = new PasswordManagerAccess.ZohoVault.Settings { KeepSession = OptionManager.Options.ZohoVaultKeepSessionActive };

            // Storage is scoped by a hash of the username, so entries for different usernames do
            // not collide.
            vault = PasswordManagerAccess.ZohoVault.Vault.Open(cred, sec, new ZohoVaultTwoFactor(),
                new ZohoVaultSecureStorage(username.CreateSHAHash()));

            IsInitialized = true;

            return true;
        }
        catch (Exception ex)
        {
            LogManager.LogDebug(ex);
            UIService.ShowErrorMessage(ex.Message);
        }

        return false;
    }

    /// <summary>
    /// Each stored item is a single string of the form name|identifier|value, where the value is
    /// encoded with encryptionKey.
    /// </summary>
    public class ZohoVaultSecureStorage : PasswordManagerAccess.Common.ISecureStorage
    {
        private readonly string identifier;

        public ZohoVaultSecureStorage(string identifier)
        {
            this.identifier = identifier;
        }

        public string LoadString(string name)
        {
            string prefix = name + "|" + identifier;

            foreach (string item in OptionManager.OptionSensitive.ZohoVaultSecureStorageList)
            {
                if (item.StartsWith(prefix, StringComparison.Ordinal))
                {
                    // Only items that split into exactly three non-empty parts are decoded. Other
                    // matches are skipped and the search continues.
                    string[] data = item.Split(['|'], StringSplitOptions.RemoveEmptyEntries);

                    if (data.Length == 3)
                        return data[2].Deobfuscate(encryptionKey);
                }
            }

            return null;
        }

        public void StoreString(string name, string value)
        {
            // Empty values are not stored, so an existing entry keeps its older value.
            if (string.IsNullOrEmpty(value))
                return;

            string prefix = name + "|" + identifier;
            var list = OptionManager.OptionSensitive.ZohoVaultSecureStorageList;

            // Replaces the first matching entry found from the end, which keeps one entry per name
            // and identifier. If there is no match, a new entry is appended.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].StartsWith(prefix, StringComparison.Ordinal))
                {
                    list[i] = prefix + "|" + value.Obfuscate(encryptionKey);
                    return;   
                }
            }

            list.Add(prefix + "|" + value.Obfuscate(encryptionKey));
        }
    }

    public class ZohoVaultTwoFactor : PasswordManagerAccess.ZohoVault.Ui.IUi
    {
        /// <summary>
        /// Shows the two-factor dialog and wraps the code it returns in a Passcode.
        /// </summary>
        public PasswordManagerAccess.ZohoVault.Ui.Passcode ProvideGoogleAuthPasscode()
        {
            return new PasswordManagerAccess.ZohoVault.Ui.Passcode(UIService.ShowZohoVaultTwoFactorAuthentification());
        }

        /// <summary>
        /// YubiKey passcodes are not offered: the request is logged and answered with Cancel.
        /// </summary>
        public PasswordManagerAccess.ZohoVault.Ui.Passcode ProvideYubiKeyPasscode(int attempt)
        {
            LogManager.LogDebug("ProvideYubiKeyPasscode entered.", DebugLevel.Info);

            return PasswordManagerAccess.ZohoVault.Ui.Passcode.Cancel;
        }
    }
}
