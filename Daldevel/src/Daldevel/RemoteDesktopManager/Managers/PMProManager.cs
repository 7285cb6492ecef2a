using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads passwords from a Password Manager Pro server's REST API. A Password Manager Pro
    /// credential entry holds the server address (<see cref="CredentialsConnection.ConnectionString"/>),
    /// the API token or a reference to a local token (<see cref="CredentialsConnection.Password"/>,
    /// see <see cref="ResolveLocalToken"/>) and the account as "resource\account"
    /// (<see cref="CredentialsConnection.UserName"/>).
    /// </summary>
    public static class PMProManager
    {
        /// <summary>A stored token "local:name" stands for the local token of that name.</summary>
        public const string LocalTokenPrefix = "local:";

        private static readonly List<PMProToken> localTokens = new List<PMProToken>();

        /// <summary>The account part of the credential's "resource\account".</summary>
        public static string GetAccountName(CredentialsConnection connection)
        {
            return Split(connection?.UserName).Account;
        }

        public static PMProToken[] GetAllLocalTokens()
        {
            lock (localTokens)
            {
                return localTokens.ToArray();
            }
        }

        /// <summary>Adds or replaces (by name) a token kept on this device.</summary>
        public static void SetLocalToken(PMProToken token)
        {
            ArgumentNullException.ThrowIfNull(token);
            lock (localTokens)
            {
                localTokens.RemoveAll(t => string.Equals(t.Name, token.Name, StringComparison.OrdinalIgnoreCase));
                localTokens.Add(token);
            }
        }

        /// <summary>
        /// Finds the account's IDs (GET restapi/json/v1/resources/getResourceIdAccountId), then
        /// reads its password (GET restapi/json/v1/resources/{id}/accounts/{id}/password). Errors
        /// the server reports throw InvalidOperationException with its message.
        /// </summary>
        public static string GetPassword(CredentialsConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);
            string token = ResolveLocalToken(connection.Password);
            if (string.IsNullOrEmpty(token))
            {
                throw new InvalidOperationException("No Password Manager Pro API token is set.");
            }

            var (resource, account) = Split(connection.UserName);
            var ids = Request(connection.ConnectionString, token, $"restapi/json/v1/resources/getResourceIdAccountId?RESOURCENAME={Uri.EscapeDataString(resource)}&ACCOUNTNAME={Uri.EscapeDataString(account)}");
            string resourceId = (string)ids?["RESOURCEID"];
            string accountId = (string)ids?["ACCOUNTID"];
            var details = Request(connection.ConnectionString, token, $"restapi/json/v1/resources/{Uri.EscapeDataString(resourceId ?? string.Empty)}/accounts/{Uri.EscapeDataString(accountId ?? string.Empty)}/password");
            return (string)details?["PASSWORD"];
        }

        /// <summary>The token a stored value stands for: the local token named after the prefix (null when unknown), else the value itself.</summary>
        public static string ResolveLocalToken(string storedToken)
        {
            if (storedToken == null || !storedToken.StartsWith(LocalTokenPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return storedToken;
            }

            string name = storedToken.Substring(LocalTokenPrefix.Length);
            return GetAllLocalTokens().FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))?.Token;
        }

        /// <summary>The "Details" of a successful answer; a failed operation throws with the server's message.</summary>
        private static JToken Request(string server, string token, string path)
        {
            var json = WebApiHelper.GetJson(WebApiHelper.Combine(server, path), ("AUTHTOKEN", token));
            var operation = json?["operation"];
            var result = operation?["result"];
            if (!string.Equals((string)result?["status"], "Success", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException((string)result?["message"] ?? "Password Manager Pro refused the request.");
            }

            return operation["Details"];
        }

        private static (string Resource, string Account) Split(string userName)
        {
            userName ??= string.Empty;
            int index = userName.IndexOf('\\');
            return index < 0 ? (string.Empty, userName) : (userName.Substring(0, index), userName.Substring(index + 1));
        }
    }

    /// <summary>A Password Manager Pro API token kept on this device under a name.</summary>
    public class PMProToken
    {
        public string Name { get; set; }

        public string Token { get; set; }
    }
}
