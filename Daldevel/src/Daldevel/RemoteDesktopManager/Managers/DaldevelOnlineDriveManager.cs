/*
 * Signs in to an online web API and lists drive data sources through that session. The WebProxy
 * getter creates the client on first use and caches it in a field. The public Login sends a single
 * request while a wait-progress display is shown, copies the initial username into UserName, and
 * either marks the manager signed in or shows an error for the result. GetDriveDataSources signs
 * in first when needed and returns an empty array if that fails. Logoff clears the signed-in flag
 * and resets the client; Dispose drops the client reference and disposes the stored password.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public class DaldevelOnlineDriveManager : IDisposable, ICloudDataSource
    {
        /// <summary>
        /// Passed both to the client factory and to every login request; UserName is copied from it
        /// after each login attempt.
        /// </summary>
        private readonly string initialUsername;
        private System.Security.SecureString securePassword;
        /// <summary>
        /// Creates the client only when the field is null, so after Dispose or a failed login in
        /// GetDriveDataSources the next access builds a new client.
        /// </summary>
        private RDMOWebApiClient WebProxy
        {
            get
            {
                if (webProxy == null)
                {
                    webProxy = CloudManager.CreateWebClient(this, this.initialUsername);
                }
                return webProxy;
            }
        }
        private RDMOWebApiClient webProxy;

        /// <summary>
        /// The lambda captures loginResponse, so the result is read only after ShowWaitProgress
        /// returns; if it is never assigned, the caller gets null and shows the invalid credentials
        /// message.
        /// </summary>
        private RDMOLoginEntity Login(RDMOWebApiClient client, bool forcePrompt, string source)
        {
            RDMOLoginEntity loginResponse = null;
            Kernel.UIService.ShowWaitProgress(MsgResources.ConnectingToRemoteDesktopManagerOnline,
                    () => loginResponse = client.Login(this.initialUsername, forcePrompt, source, ""));

            return loginResponse;
        }

        public DaldevelOnlineDriveManager(string initialUsername, string serverUrl, bool alwaysAskForPassword)
        {
            this.initialUsername = initialUsername;
            this.Server = serverUrl;
            this.AlwaysAskForPassword = alwaysAskForPassword;
        }

        public bool AlwaysAskForPassword { get; private set; }

        public bool IsLogged { get; private set; }

        public bool RequiresCloudAuthentication => true;

        /// <summary>
        /// The value is kept only as a SecureString, and each read converts it back to a plain
        /// string.
        /// </summary>
        public string Password
        {
            get { return StringUtils.FromSecureString(securePassword); }
            private set { securePassword = StringUtils.ToSecureString(value); }
        }
        public string Server { get; private set; }

        public bool UseDefaultDaldevelOnlineCredentials { get; private set; }

        public string UserName { get; private set; }

        public void Dispose()
        {
            if (this.webProxy != null)
            {
                this.webProxy = null;
            }

            if (this.securePassword != null)
            {
                // The SecureString is disposed before its reference is cleared.
                this.securePassword.Dispose();
                this.securePassword = null;
            }
        }

        public RDMODriveDataSourceInfo[] GetDriveDataSources()
        {
            if (!IsLogged)
            {
                // A failed login returns null and overwrites the cached client, so the check below
                // returns an empty array.
                this.webProxy = this.Login(true, null);
            }

            if (this.webProxy == null)
            {
                return Array.Empty<RDMODriveDataSourceInfo>();
            }
            return this.webProxy.GetDriveDataSources();
        }

        public RDMOWebApiClient Login(bool forcePrompt, string source)
        {
            // Without a server URL the method returns null and shows no prompt or message.
            if (string.IsNullOrEmpty(Server))
            {
                return null;
            }

            var client = WebProxy;
            RDMOLoginEntity loginResponse = null;
            // When already signed in no request is sent and the existing client is returned.
            if (!IsLogged)
            {
                loginResponse = Login(client, forcePrompt, source);
                UserName = initialUsername;
            }
            else
            {
                return client;
            }

            // A null response matches no case, so it falls through to the invalid credentials
            // message, as does any result not listed here.
            switch (loginResponse?.Result)
            {
                case RDMOLoginResult.Success:
                    IsLogged = true;
                    return client;
                case RDMOLoginResult.UserLocked:
                    Kernel.UIService.ShowErrorMessage(MsgResources.TheUserIsLocked, false);
                    return null;
                case RDMOLoginResult.UserNotFound:
                    Kernel.UIService.ShowErrorMessage(MsgResources.TheUserIsNotFound, false);
                    return null;
                case RDMOLoginResult.UserNotApproved:
                    Kernel.UIService.ShowErrorMessage(MsgResources.TheUserIsNotApproved, false);
                    return null;
                case RDMOLoginResult.InvalidDataSource:
                    Kernel.UIService.ShowErrorMessage(MsgResources.InvalidOrDeletedDataSource, false);
                    return null;
            }

            Kernel.UIService.ShowErrorMessage(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, false);
            return null;
        }

        public void Logoff(bool resetCredentials = true, bool applicationClosing = false)
        {
            this.IsLogged = false;
            // Goes through the WebProxy getter, so a client is created here if none is cached.
            this.WebProxy.ResetWebClient();

            if (resetCredentials)
            {
                this.securePassword = null;
            }
        }
        /// <summary>
        /// Always calls the public Login without forcing a prompt and discards the returned client.
        /// </summary>
        void ICloudDataSource.Login()
        {
            this.Login(false, null);
        }
    }

}
