/*
 * Forwards vault, keychain, session and entry-selection calls to the static OnePasswordManager,
 * holding no state of its own. Initialize opens a Session from the same credentials plus either a
 * URL string or an endpoint value. The GetKeyChain overloads take a database name, a name and
 * password, or a CredentialsConnection. Vaults is read from the manager on every access.
 */
using OnePasswordManagement;
using PasswordManagerAccess.OnePassword;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class OnePasswordService : IOnePasswordService
	{
		public string ServiceName => "OnePasswordService";

		public VaultInfo[] Vaults => OnePasswordManager.Vaults;

		public Keychain GetKeyChain(string databaseName) => OnePasswordManager.GetKeyChain(databaseName);
		public Keychain GetKeyChain(string databaseName, string password) => OnePasswordManager.GetKeyChain(databaseName, password);
		public Keychain GetKeyChain(CredentialsConnection credentialsConnection) => OnePasswordManager.GetKeyChain(credentialsConnection);
		public Session Initialize(string username, string password, string accountKey, string uuid, string url, OnePasswordLoginMethod loginMethod) => OnePasswordManager.Initialize(username, password, accountKey, uuid, url, loginMethod);
		public Session Initialize(string username, string password, string accountKey, string uuid, OnePasswordWebEndpoint endpoint, OnePasswordLoginMethod loginMethod) => OnePasswordManager.Initialize(username, password, accountKey, uuid, endpoint, loginMethod);
		public KeychainItem SelectOnePasswordEntry(CredentialsConnection credentialConnection) => OnePasswordManager.SelectOnePasswordEntry(credentialConnection);
	}
}
