using Daldevel.Server.ApiWrapper.OAuth;

namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// Keeps the OAuth tokens of a server session.
    /// </summary>
    public interface IOAuthTokenStore
    {
        bool HasAccessToken { get; }

        bool HasRefreshToken { get; }

        string AccessToken { get; }

        string RefreshToken { get; }

        string IdentityToken { get; }

        void SetTokens(OAuthTokens tokens);

        OAuthTokens GetTokens();

        void ClearTokens();
    }
}
