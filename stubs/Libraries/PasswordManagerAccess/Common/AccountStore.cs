// Stand-in for the third-party PasswordManagerAccess library (not served): the in-memory stand-in of a password-manager cloud, holding the users a caller registered and their accounts.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;

namespace PasswordManagerAccess.Common
{
    /// <summary>
    /// Users by name, each with the secrets that open them (password, and passphrase or key
    /// where the service has one) and their accounts.
    /// </summary>
    internal sealed class AccountStore<TAccount>
    {
        private readonly ConcurrentDictionary<string, (string[] Secrets, TAccount[] Accounts)> users = new ConcurrentDictionary<string, (string[], TAccount[])>(StringComparer.OrdinalIgnoreCase);

        public void Register(string username, string[] secrets, TAccount[] accounts)
        {
            users[username ?? string.Empty] = (secrets, accounts ?? Array.Empty<TAccount>());
        }

        /// <summary>
        /// The user's accounts; an unknown user or any wrong secret throws BadCredentialsException.
        /// </summary>
        public TAccount[] Open(string username, params string[] secrets)
        {
            if (string.IsNullOrEmpty(username) || !users.TryGetValue(username, out var user) || user.Secrets.Length != secrets.Length)
            {
                throw new BadCredentialsException("Invalid username or password.");
            }

            for (int i = 0; i < secrets.Length; i++)
            {
                if (!CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(secrets[i] ?? string.Empty), Encoding.UTF8.GetBytes(user.Secrets[i] ?? string.Empty)))
                {
                    throw new BadCredentialsException("Invalid username or password.");
                }
            }

            return user.Accounts;
        }
    }
}
