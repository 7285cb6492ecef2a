// Stand-in for the third-party PasswordManagerAccess library (not served): the 1Password sign-in, opened from the stand-in cloud's registered users.
using PasswordManagerAccess.Common;

namespace PasswordManagerAccess.OnePassword
{
    public static class Client
    {
        private static readonly AccountStore<Vault> Cloud = new AccountStore<Vault>();

        public static VaultInfo[] ListAllVaults(Session session)
        {
            return Active(session).Vaults.Select(v => new VaultInfo(v.Id, v.Name)).ToArray();
        }

        /// <summary>
        /// Signs in; an unknown user, a wrong password or a wrong account key throws
        /// BadCredentialsException.
        /// </summary>
        public static Session LogIn(string username, string password, string accountKey, string domain)
        {
            return new Session(username, domain, Cloud.Open(username, password, accountKey));
        }

        public static void LogOut(Session session)
        {
            session.IsLoggedOut = true;
        }

        public static Vault OpenVault(VaultInfo info, Session session)
        {
            return Active(session).Vaults.FirstOrDefault(v => v.Id == info.Id) ?? throw new InvalidOperationException("No vault " + info.Name + " in this account.");
        }

        /// <summary>
        /// Adds a user, with its vaults, to the stand-in cloud.
        /// </summary>
        public static void Register(string username, string password, string accountKey, params Vault[] vaults)
        {
            Cloud.Register(username, new[] { password, accountKey }, vaults);
        }

        private static Session Active(Session session)
        {
            if (session == null || session.IsLoggedOut)
            {
                throw new InvalidOperationException("The session is logged out.");
            }

            return session;
        }
    }
}
