/*
 * Facade for the cloud account and online backups. Login state, user name, the shared web proxy
 * and schema messages come from the static CloudManager, while backup, history and restore go to
 * OnlineBackupManager. Restore adds one step of its own: it fetches the backup password before
 * calling the manager.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.RDMOProxy;

    public class RDMOService : IRDMOService
    {
        /// <summary>
        /// Fixed default server address for callers; nothing in this class reads it.
        /// </summary>
        public string DEFAULT_SERVER { get; } = "https://cloud.daldevel.example";
        public bool IsLogged => CloudManager.IsLogged;
        public string LoggedUserName => CloudManager.LoggedUserName;
        public string ServiceName => "RDMOService";
        public RDMOWebApiClient WebProxy => CloudManager.WebProxy;

        /// <summary>
        /// Reads and writes go straight to CloudManager, so a value set here is seen by every other
        /// user of that static property.
        /// </summary>
        public bool DisableGoOfflineFromLucidLogin
        {
            get => CloudManager.DisableGoOfflineFromLucidLogin;
            set => CloudManager.DisableGoOfflineFromLucidLogin = value;
        }

        public RDMOSaveBackupResult Backup(BaseConnectionDataSource dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
        {
            return OnlineBackupManager.Backup(dataSource, connections, entryCount, itemCount, manualBackup);
        }

        public RDMOWebApiClient CreateCloudClient()
        {
            // Each call builds a new client around a new CloudManagerWrapper, separate from the
            // shared WebProxy instance.
            return new RDMOWebApiClient(new CloudManager.CloudManagerWrapper());
        }

        public RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
        {
            return OnlineBackupManager.GetBackupHistory(dataSourceName);
        }

        public bool Login(bool forcePromptLucid, bool isFirstLogin)
        {
            return CloudManager.Login(forcePromptLucid, isFirstLogin);
        }

        public void Logout(bool reset)
        {
            // The one reset flag fills both of the manager's boolean arguments, so through this
            // service they are always equal.
            CloudManager.Logout(reset, reset);
        }

        public Connection[] Restore(string dataSourceName, int historyId)
        {
            // The password comes from the current ConnectionManager.DataSource, not from
            // dataSourceName, so a restore for another source still uses the current source's
            // backup password.
            return OnlineBackupManager.Restore(dataSourceName, historyId, BackupManager.GetBackupPassword(ConnectionManager.DataSource));
        }

        public bool SendSchemaMessage(string xml, string body = null)
        {
            return CloudManager.SendSchemaMessage(xml, body);
        }
    }
}
