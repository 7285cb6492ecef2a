/*
 * Forwards account-name, password and local-token lookups to the static PMProManager.
 * GetAllLocalTokens lists stored tokens, and ResolveLocalToken returns the manager's string for a
 * stored token.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class PmProService : IPMProService
	{
		public string ServiceName => "PMProService";

		public string GetAccountName(CredentialsConnection connection) => PMProManager.GetAccountName(connection);

		public PMProToken[] GetAllLocalTokens() => PMProManager.GetAllLocalTokens();
		public string GetPassword(CredentialsConnection connection) => PMProManager.GetPassword(connection);

		public string ResolveLocalToken(string storedToken) => PMProManager.ResolveLocalToken(storedToken);
	}
}
