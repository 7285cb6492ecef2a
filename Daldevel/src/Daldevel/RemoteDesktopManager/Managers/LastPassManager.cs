using PasswordManagerAccess.LastPass;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// One opened LastPass vault for the whole application. A LastPass credential entry holds the
    /// LastPass account's user name and password (<see cref="CredentialsConnection.UserName"/>,
    /// <see cref="CredentialsConnection.Password"/>).
    /// </summary>
    public static class LastPassManager
    {
        private static Vault vault;
        private static string vaultUserName;

        public static bool IsInitialized => vault != null;

        /// <summary>The accounts of the opened vault; none before Init succeeds.</summary>
        public static IEnumerable<Account> AccountList()
        {
            return vault?.Accounts ?? Enumerable.Empty<Account>();
        }

        /// <summary>
        /// Opens the vault of the credential's LastPass account. A failure is logged and shown, and
        /// leaves the manager not initialized.
        /// </summary>
        public static void Init(CredentialsConnection credentialsConnection)
        {
            vault = null;
            vaultUserName = null;
            try
            {
                vault = Vault.Open(credentialsConnection.UserName, credentialsConnection.Password);
                vaultUserName = credentialsConnection.UserName;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                UIService.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Lets the user pick an account of the credential's vault, opening it first when another
        /// (or none) is open; null when cancelled or the vault cannot be opened.
        /// </summary>
        public static Account SelectLastPassEntry(CredentialsConnection credentialConnection)
        {
            if (!IsInitialized || !string.Equals(vaultUserName, credentialConnection.UserName, StringComparison.OrdinalIgnoreCase))
            {
                Init(credentialConnection);
            }

            return PasswordManagerPicker.Pick(AccountList().ToList(), a => a.Name, a => a.Path, "LastPass");
        }

        public static bool TryGetItem(string accountId, out Account account)
        {
            account = AccountList().FirstOrDefault(a => string.Equals(a.Id, accountId, StringComparison.OrdinalIgnoreCase));
            return account != null;
        }
    }
}
