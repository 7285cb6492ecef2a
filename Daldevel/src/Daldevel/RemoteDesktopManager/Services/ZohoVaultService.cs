/*
 * Exposes Zoho Vault accounts through IZohoVaultService by forwarding each call to
 * ZohoVaultManager and returning its result unchanged; Account is the
 * PasswordManagerAccess.ZohoVault library type.
 */
using Daldevel.RemoteDesktopManager.Managers;
using PasswordManagerAccess.ZohoVault;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ZohoVaultService : IZohoVaultService
    {
        public string ServiceName
        {
            get { return "ZohoVaultService"; }
        }

        public Account GetAccount(string id)
        {
            return ZohoVaultManager.GetAccount(id);
        }

        public Account[] GetAccounts()
        {
            return ZohoVaultManager.GetAccounts();
        }

        /// <summary>
        /// The three credentials go to the manager unchanged, and its bool result is returned as
        /// is.
        /// </summary>
        public bool InitializeVault(string username, string password, string passphrase)
        {
            return ZohoVaultManager.InitializeVault(username, password, passphrase);
        }
    }
}
