using OnePasswordManagement;
using PasswordManagerAccess.OnePassword;
using OnePasswordClient = PasswordManagerAccess.OnePassword.Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// One signed-in 1Password session for the whole application. A 1Password credential entry
    /// holds the account's e-mail and password (<see cref="CredentialsConnection.UserName"/>,
    /// <see cref="CredentialsConnection.Password"/>), its secret key (<see cref="CredentialsConnection.Domain"/>)
    /// and the vault to read (<see cref="CredentialsConnection.ConnectionString"/>).
    /// </summary>
    public static class OnePasswordManager
    {
        private static Session session;
        private static string sessionAccountKey;

        /// <summary>The vaults of the signed-in account; none without a session.</summary>
        public static VaultInfo[] Vaults => session == null || session.IsLoggedOut ? Array.Empty<VaultInfo>() : OnePasswordClient.ListAllVaults(session);

        /// <summary>The vault of that name in the signed-in account; null (the reason shown) when there is none.</summary>
        public static Keychain GetKeyChain(string databaseName)
        {
            var info = Vaults.FirstOrDefault(v => string.Equals(v.Name, databaseName, StringComparison.OrdinalIgnoreCase));
            if (info == null)
            {
                UIService.ShowErrorMessage($"The 1Password vault {databaseName} is not available.");
                return null;
            }

            return new Keychain(OnePasswordClient.OpenVault(info, session));
        }

        /// <summary>Signs the current account in again with this password, then opens the vault.</summary>
        public static Keychain GetKeyChain(string databaseName, string password)
        {
            if (session == null)
            {
                return null;
            }

            return Initialize(session.Username, password, sessionAccountKey, null, session.Domain, OnePasswordLoginMethod.Password) == null ? null : GetKeyChain(databaseName);
        }

        /// <summary>Signs in with the credential's account unless it is the one signed in, then opens its vault.</summary>
        public static Keychain GetKeyChain(CredentialsConnection credentialsConnection)
        {
            if (session == null || session.IsLoggedOut || !string.Equals(session.Username, credentialsConnection.UserName, StringComparison.OrdinalIgnoreCase))
            {
                if (Initialize(credentialsConnection.UserName, credentialsConnection.Password, credentialsConnection.Domain, null, OnePasswordWebEndpoint.OnePasswordCom, OnePasswordLoginMethod.Password) == null)
                {
                    return null;
                }
            }

            return GetKeyChain(credentialsConnection.ConnectionString);
        }

        /// <summary>
        /// Signs in to the account at the address; the session, or null when refused (the reason
        /// logged and shown). Single sign-on is not offered by this client.
        /// </summary>
        public static Session Initialize(string username, string password, string accountKey, string uuid, string url, OnePasswordLoginMethod loginMethod)
        {
            if (loginMethod != OnePasswordLoginMethod.Password)
            {
                UIService.ShowErrorMessage("1Password single sign-on is not supported.");
                return null;
            }

            try
            {
                var opened = OnePasswordClient.LogIn(username, password, accountKey, url);
                if (session != null && !session.IsLoggedOut)
                {
                    OnePasswordClient.LogOut(session);
                }

                session = opened;
                sessionAccountKey = accountKey;
                return session;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                UIService.ShowErrorMessage(ex.Message);
                return null;
            }
        }

        public static Session Initialize(string username, string password, string accountKey, string uuid, OnePasswordWebEndpoint endpoint, OnePasswordLoginMethod loginMethod)
        {
            return Initialize(username, password, accountKey, uuid, GetDomain(endpoint), loginMethod);
        }

        /// <summary>Lets the user pick an item of the credential's vault; null when cancelled or unavailable.</summary>
        public static KeychainItem SelectOnePasswordEntry(CredentialsConnection credentialConnection)
        {
            var keychain = GetKeyChain(credentialConnection);
            return keychain == null ? null : PasswordManagerPicker.Pick(keychain.Items, i => i.Title, i => keychain.Name, "1Password");
        }

        private static string GetDomain(OnePasswordWebEndpoint endpoint)
        {
            switch (endpoint)
            {
                case OnePasswordWebEndpoint.OnePasswordCa:
                    return "my.1password.ca";
                case OnePasswordWebEndpoint.OnePasswordEu:
                    return "my.1password.eu";
                default:
                    return "my.1password.com";
            }
        }
    }
}
