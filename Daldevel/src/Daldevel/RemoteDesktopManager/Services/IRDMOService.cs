/*
 * Declares an online backup and login contract: log in and out, report the logged user, create a
 * web API client, back up a data source with entry and item counts, list backup history by data
 * source name and restore a history entry as connections.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="RDMOService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IRDMOService : IService
    {
        string DEFAULT_SERVER { get; }
        bool IsLogged { get; }
        string LoggedUserName { get; }
        RDMOWebApiClient WebProxy { get; }
        /// <summary>
        /// This is the only member with a setter, so callers can change this flag after resolving
        /// the service.
        /// </summary>
        bool DisableGoOfflineFromLucidLogin { get; set; }
        RDMOSaveBackupResult Backup(BaseConnectionDataSource dataSource, string connections, int entryCount, int itemCount, bool manualBackup);
        RDMOWebApiClient CreateCloudClient();
        RDMOBackupHistory[] GetBackupHistory(string dataSourceName);
        bool Login(bool forcePromptLucid, bool isFirstLogin);
        void Logout(bool reset);
        /// <summary>
        /// A restore is addressed by data source name plus a numeric history ID, the same name
        /// GetBackupHistory takes.
        /// </summary>
        Connection[] Restore(string dataSourceName, int historyId);
        /// <summary>
        /// Because body defaults to null, a schema message can be sent with the XML alone.
        /// </summary>
        bool SendSchemaMessage(string xml, string body = null);
    }
}
