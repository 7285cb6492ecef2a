/*
 * Keeps one OAuthTokens object in memory; setting and clearing both replace it, and the field
 * never holds null.
 */
using Daldevel.Server.ApiWrapper.Models;

namespace Daldevel.Server.ApiWrapper.OAuth
{
    /// <summary>
    /// Keeps the OAuth tokens in memory for the life of the client.
    /// </summary>
    public class OAuthTokenDefaultStore : IOAuthTokenStore
    {
        private OAuthTokens tokens = new OAuthTokens();

        /// <summary>
        /// An empty string counts as no token, the same as null.
        /// </summary>
        public bool HasAccessToken => !string.IsNullOrEmpty(tokens.AccessToken);

        public bool HasRefreshToken => !string.IsNullOrEmpty(tokens.RefreshToken);

        public string AccessToken => tokens.AccessToken;

        public string RefreshToken => tokens.RefreshToken;

        public string IdentityToken => tokens.IdentityToken;

        public void SetTokens(OAuthTokens tokens)
        {
            this.tokens = tokens ?? new OAuthTokens();
        }

        /// <summary>
        /// Returns the held object itself, so changes made through it show in the store.
        /// </summary>
        public OAuthTokens GetTokens()
        {
            return tokens;
        }

        public void ClearTokens()
        {
            tokens = new OAuthTokens();
        }
    }
}
