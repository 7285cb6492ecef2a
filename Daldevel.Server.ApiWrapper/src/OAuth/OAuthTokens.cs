namespace Daldevel.Server.ApiWrapper.OAuth
{
    /// <summary>
    /// The tokens an OAuth sign-in gave.
    /// </summary>
    public class OAuthTokens
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public string IdentityToken { get; set; }
    }
}
