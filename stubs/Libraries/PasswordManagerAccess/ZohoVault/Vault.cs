// Stand-in for the third-party PasswordManagerAccess library (not served): a Zoho Vault, opened from the stand-in cloud's registered users.
using System.Security.Cryptography;
using PasswordManagerAccess.Common;
using PasswordManagerAccess.ZohoVault.Ui;

namespace PasswordManagerAccess.ZohoVault
{
    public class Vault
    {
        private static readonly AccountStore<Account> Cloud = new AccountStore<Account>();

        private Vault(Account[] accounts)
        {
            Accounts = accounts;
        }

        public Account[] Accounts { get; }

        /// <summary>
        /// Opens the user's vault; an unknown user, a wrong password or a wrong passphrase throws
        /// BadCredentialsException. With KeepSession the session cookies are kept in the storage
        /// (those already kept are used again).
        /// </summary>
        public static Vault Open(Credentials credentials, Settings settings, IUi ui, ISecureStorage storage)
        {
            var accounts = Cloud.Open(credentials.Username, credentials.Password, credentials.Passphrase);
            if (settings.KeepSession)
            {
                storage.StoreString("cookies", storage.LoadString("cookies") ?? "session=" + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)));
            }

            return new Vault(accounts);
        }

        /// <summary>
        /// Adds a user, with its accounts, to the stand-in cloud.
        /// </summary>
        public static void Register(string username, string password, string passphrase, params Account[] accounts)
        {
            Cloud.Register(username, new[] { password, passphrase }, accounts);
        }
    }
}
