using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Privileged access (PAM) around sessions.</summary>
    public static class PAMManager
    {
        /// <summary>
        /// After a session closes: when it used a PAM account (the entry itself or the credential
        /// entry it links to), the checkouts the program took for the signed-in user when opening
        /// are checked in, unless another opened session still uses the account. A failed check-in
        /// is logged.
        /// </summary>
        public static void ProcessAutomaticCheckIn(ConnectionEngine engine, ConnectionWatcher connectionWatcher)
        {
            var account = GetPamAccount(engine, connectionWatcher?.ConnectionResult?.Connection);
            if (account == null || OpenedConnectionManager.OpenedConnections.Any(c => GetPamAccount(engine, c)?.ID == account.ID))
            {
                return;
            }

            var pam = engine.DataSource.Pam;
            var userName = engine.Context.User.CurrentLoggedUserName;
            foreach (var checkout in pam.GetCheckouts(account))
            {
                if (checkout.IsAutomatic && checkout.Status == PamCheckoutStatus.CheckedOut
                    && string.Equals(checkout.UserName, userName, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        pam.CheckIn(checkout);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogSilentError(ex);
                    }
                }
            }
        }

        /// <summary>The PAM account the entry opens with: itself, or its linked credential entry; null for none.</summary>
        private static Connection GetPamAccount(ConnectionEngine engine, Connection connection)
        {
            if (engine == null || connection == null)
            {
                return null;
            }

            if (connection.ConnectionType == ConnectionType.Pam)
            {
                return connection;
            }

            var credential = string.IsNullOrEmpty(connection.CredentialConnectionID) ? null : engine.FindConnection(connection.CredentialConnectionID);
            return credential?.ConnectionType == ConnectionType.Pam ? credential : null;
        }
    }
}
