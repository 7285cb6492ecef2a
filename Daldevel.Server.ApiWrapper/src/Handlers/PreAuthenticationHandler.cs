/*
 * Sends each request through the inner handler under a token linked to the caller's and cancelled
 * after the timeout. A redirect from the response to another host is reported through the proxy's
 * error action, and the response goes back to the caller either way.
 */
using System.Net;

namespace Daldevel.Server.ApiWrapper.Handlers
{
    /// <summary>
    /// Sends the server's requests with a time limit, and tells the user when an authenticating
    /// proxy sends a request off to its own sign-in page.
    /// </summary>
    public class PreAuthenticationHandler : DelegatingHandler
    {
        private readonly PreAuthenticationProxy proxy;
        private readonly TimeSpan timeout;

        public PreAuthenticationHandler(HttpMessageHandler innerHandler, PreAuthenticationProxy proxy, TimeSpan timeout)
            : base(innerHandler)
        {
            this.proxy = proxy;
            this.timeout = timeout;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // An infinite timeout sets no timer, so only the caller's token can cancel the
            // request.
            if (timeout != Timeout.InfiniteTimeSpan)
            {
                tokenSource.CancelAfter(timeout);
            }

            var response = await base.SendAsync(request, tokenSource.Token).ConfigureAwait(false);
            var location = response.Headers.Location;
            // Only a 302 Found whose Location is absolute and names a host other than the
            // request's is reported; relative or same-host redirects are not.
            if (proxy.UsePreAuthentication && response.StatusCode == HttpStatusCode.Found && location != null && location.IsAbsoluteUri && location.Host != request.RequestUri.Host)
            {
                proxy.ShowErrorMessage("The authentication proxy in front of the server asks to sign in.", location.AbsoluteUri);
            }

            return response;
        }
    }
}
