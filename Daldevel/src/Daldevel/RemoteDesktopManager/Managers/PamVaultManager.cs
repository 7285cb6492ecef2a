using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>The state of the PAM accounts kept in a vault.</summary>
    public static class PamVaultManager
    {
        /// <summary>
        /// Error when the account's last heartbeat (the check that the stored password still opens
        /// the account) failed, Synchronized when it succeeded, Unknown before any heartbeat or for
        /// an entry that is not a PAM account.
        /// </summary>
        public static PamSyncStatus GetSyncStatus(Connection connection, ConnectionEngine engine)
        {
            var pam = connection?.PAM;
            if (pam == null || string.IsNullOrEmpty(pam.PamType) || !pam.LastHeartbeatDateTime.HasValue)
            {
                return PamSyncStatus.Unknown;
            }

            return pam.LastHeartbeatSuccessful ? PamSyncStatus.Synchronized : PamSyncStatus.Error;
        }
    }
}
