// Stand-in for the third-party PasswordManagerAccess library (not served): a LastPass vault, opened from the stand-in cloud's registered users.
using PasswordManagerAccess.Common;

namespace PasswordManagerAccess.LastPass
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
        /// Opens the user's vault; an unknown user or a wrong password throws
        /// BadCredentialsException.
        /// </summary>
        public static Vault Open(string username, string password)
        {
            return new Vault(Cloud.Open(username, password));
        }

        /// <summary>
        /// Adds a user, with its accounts, to the stand-in cloud.
        /// </summary>
        public static void Register(string username, string password, params Account[] accounts)
        {
            Cloud.Register(username, new[] { password }, accounts);
        }
    }
}
