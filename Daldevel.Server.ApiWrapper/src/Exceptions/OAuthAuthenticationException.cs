namespace Daldevel.Server.ApiWrapper.Exceptions
{
    /// <summary>
    /// An OAuth sign-in, refresh or sign-out the server refused.
    /// </summary>
    public class OAuthAuthenticationException : Exception
    {
        public OAuthAuthenticationException(string message)
            : base(message)
        {
        }

        public OAuthAuthenticationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
