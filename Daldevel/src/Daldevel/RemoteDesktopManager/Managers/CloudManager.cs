using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The application's sign-in to its online account (user name and server in the options), and
    /// the web clients of the data sources and drives that sign in to the online service.
    /// </summary>
    public static class CloudManager
    {
        private const string LoginSource = "RemoteDesktopManager";

        private static RDMOWebApiClient webProxy;

        /// <summary>When set, a failed sign-in does not take a cloud data source offline.</summary>
        public static bool DisableGoOfflineFromLucidLogin { get; set; }

        public static bool IsLogged => webProxy != null && webProxy.IsLogged;

        public static string LoggedUserName => IsLogged ? webProxy.LoggedUserName : string.Empty;

        /// <summary>The client of the application's own account, made on first use.</summary>
        public static RDMOWebApiClient WebProxy => webProxy ??= new RDMOWebApiClient(new CloudManagerWrapper());

        public static RDMOWebApiClient CreateWebClient(ICloudDataSource dataSource, string userName)
        {
            return new RDMOWebApiClient(dataSource) { UserName = string.IsNullOrEmpty(userName) ? dataSource?.UserName : userName };
        }

        /// <summary>
        /// Signs in with the account of the options; true when signed in. Without a user name
        /// nothing is sent, and on the first sign-in of a run no message is shown.
        /// </summary>
        public static bool Login(bool forcePromptLucid, bool isFirstLogin)
        {
            if (IsLogged && !forcePromptLucid)
            {
                return true;
            }

            string userName = OptionManager.Options.RDMOUserName;
            if (string.IsNullOrEmpty(userName))
            {
                return false;
            }

            RDMOLoginEntity response = null;
            UIService.ShowWaitProgress(MsgResources.ConnectingToRemoteDesktopManagerOnline,
                () => response = WebProxy.Login(userName, forcePromptLucid, LoginSource, string.Empty));

            if (response?.Result == RDMOLoginResult.Success)
            {
                return true;
            }

            if (!isFirstLogin)
            {
                UIService.ShowErrorMessage(GetLoginErrorMessage(response), false);
            }

            GoOfflineAfterFailedLogin();
            return false;
        }

        /// <summary>
        /// Signs out; resetCredentials forgets the stored password and resetUserName the account
        /// name, and the options are saved when either is set.
        /// </summary>
        public static void Logout(bool resetCredentials, bool resetUserName)
        {
            webProxy?.ResetWebClient();

            if (resetCredentials)
            {
                OptionManager.Options.DaldevelAccountApplicationPassword = string.Empty;
            }

            if (resetUserName)
            {
                OptionManager.Options.RDMOUserName = string.Empty;
            }

            if (resetCredentials || resetUserName)
            {
                OptionManager.SaveOptions();
            }
        }

        /// <summary>Sends a schema error report with the application's account; false when not signed in or nothing was sent.</summary>
        public static bool SendSchemaMessage(string xml, string body = null)
        {
            if (!Login(false, false))
            {
                return false;
            }

            return WebProxy.SendSchemaMessage(xml, body);
        }

        internal static string GetLoginErrorMessage(RDMOLoginEntity response)
        {
            switch (response?.Result)
            {
                case RDMOLoginResult.UserLocked:
                    return MsgResources.TheUserIsLocked;
                case RDMOLoginResult.UserNotFound:
                    return MsgResources.TheUserIsNotFound;
                case RDMOLoginResult.UserNotApproved:
                    return MsgResources.TheUserIsNotApproved;
                case RDMOLoginResult.InvalidDataSource:
                    return MsgResources.InvalidOrDeletedDataSource;
                default:
                    return MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials;
            }
        }

        private static void GoOfflineAfterFailedLogin()
        {
            var dataSource = ConnectionManager.DataSource;
            if (DisableGoOfflineFromLucidLogin || OfflineManager.IsOffline || !(dataSource is ICloudDataSource cloud) || !cloud.RequiresCloudAuthentication)
            {
                return;
            }

            var engine = EngineCurrencyManager.DataSourceEngine;
            if (engine != null && engine.OfflineModeAvailable())
            {
                OfflineManager.GoOffline(engine, true);
            }
        }

        /// <summary>The application's online account, as set in the options, seen as a cloud data source.</summary>
        public class CloudManagerWrapper : ICloudDataSource
        {
            public bool AlwaysAskForPassword => false;

            public bool IsLogged => CloudManager.IsLogged;

            public string Password => OptionManager.Options.DaldevelAccountApplicationPassword;

            public bool RequiresCloudAuthentication => true;

            public string Server => OptionManager.Options.RDMOUrl;

            public bool UseDefaultDaldevelOnlineCredentials => true;

            public string UserName => OptionManager.Options.RDMOUserName;

            public void Login()
            {
                CloudManager.Login(false, false);
            }
        }
    }
}
