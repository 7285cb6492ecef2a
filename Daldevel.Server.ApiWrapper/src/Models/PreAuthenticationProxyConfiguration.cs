namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// Settings of an authenticating proxy in front of the server.
    /// </summary>
    public class PreAuthenticationProxyConfiguration
    {
        public bool UsePreAuthentication { get; set; }

        /// <summary>Whether the proxy's sign-in also signs in to the server.</summary>
        public bool DirectAccess { get; set; }
    }
}
