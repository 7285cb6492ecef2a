/*
 * Holds the proxy configuration and two user-interface callbacks, each set separately by the
 * caller; PreAuthenticationHandler reads UsePreAuthentication and reports through
 * ShowErrorMessage.
 */
using Daldevel.Server.ApiWrapper.Models;

namespace Daldevel.Server.ApiWrapper.Handlers
{
    /// <summary>
    /// The authenticating proxy in front of the server, if any, and how to tell the user about it.
    /// </summary>
    public class PreAuthenticationProxy
    {
        private PreAuthenticationProxyConfiguration configuration;
        private Action<CancellationTokenSource, CancellationToken> showWaitingPanelAction;
        private Action<string, string> showErrorMessageAction;

        /// <summary>
        /// With no configuration set, both flags read false.
        /// </summary>
        public bool UsePreAuthentication => configuration?.UsePreAuthentication == true;

        public bool DirectAccess => configuration?.DirectAccess == true;

        /// <summary>
        /// Passing null clears the configuration, turning both flags back to false.
        /// </summary>
        public void SetConfiguration(PreAuthenticationProxyConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public void SetShowWaitingPanelAction(Action<CancellationTokenSource, CancellationToken> action)
        {
            showWaitingPanelAction = action;
        }

        public void SetShowErrorMessageAction(Action<string, string> action)
        {
            showErrorMessageAction = action;
        }

        /// <summary>
        /// Each Show method does nothing while its action is unset; a later Set call replaces the
        /// earlier action.
        /// </summary>
        public void ShowWaitingPanel(CancellationTokenSource tokenSource, CancellationToken token)
        {
            showWaitingPanelAction?.Invoke(tokenSource, token);
        }

        public void ShowErrorMessage(string message, string detail)
        {
            showErrorMessageAction?.Invoke(message, detail);
        }
    }
}
