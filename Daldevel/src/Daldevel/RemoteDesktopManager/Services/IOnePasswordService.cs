/*
 * Declares the password-vault contract that is resolved from the service container. It exposes
 * vault information, returns a Keychain from a database name, optionally with a password, or from
 * a credentials connection. It starts a Session from login details, and selects a KeychainItem for
 * a credentials connection.
 */
using OnePasswordManagement;
using PasswordManagerAccess.OnePassword;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="OnePasswordService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IOnePasswordService : IService
    {
        VaultInfo[] Vaults { get; }
        /// <summary>
        /// Keychains can be obtained in three ways: from a database name alone, from a database
        /// name and password, or from a credentials connection.
        /// </summary>
        Keychain GetKeyChain(string databaseName);
        Keychain GetKeyChain(string databaseName, string password);
        Keychain GetKeyChain(CredentialsConnection credentialsConnection);
        /// <summary>
        /// The two Initialize overloads differ only in how the endpoint is given: as a URL string
        /// or as an OnePasswordWebEndpoint value.
        /// </summary>
        Session Initialize(string username, string password, string accountKey, string uuid, string url, OnePasswordLoginMethod loginMethod);
        Session Initialize(string username, string password, string accountKey, string uuid, OnePasswordWebEndpoint endpoint, OnePasswordLoginMethod loginMethod);
        KeychainItem SelectOnePasswordEntry(CredentialsConnection credentialConnection);
    }
}
