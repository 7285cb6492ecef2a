using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Backups of a data source's entries (their serialized XML) in the application's online
    /// account, encrypted with the source's backup password when it has one.
    /// </summary>
    public static class OnlineBackupManager
    {
        /// <summary>Backs the entries up under the source's online backup name (else its name); needs the account signed in.</summary>
        public static RDMOSaveBackupResult Backup(BaseConnectionDataSource dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
        {
            ArgumentNullException.ThrowIfNull(dataSource);
            if (!CloudManager.Login(false, !manualBackup))
            {
                return new RDMOSaveBackupResult { ErrorMessage = Properties.MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials };
            }

            string password = BackupManager.GetBackupPassword(dataSource);
            string content = string.IsNullOrEmpty(password) ? connections : (connections ?? string.Empty).EncryptWithPasswordAsBase64String(password);
            var result = CloudManager.WebProxy.SaveBackup(GetBackupName(dataSource), content, entryCount, itemCount, manualBackup);
            LogManager.LogDebug($"Online backup of {dataSource.Name}: {(result.Success ? "saved" : result.ErrorMessage)}");
            return result;
        }

        /// <summary>The backups of the source, newest first; none when the account cannot sign in.</summary>
        public static RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
        {
            if (!CloudManager.Login(false, false))
            {
                return Array.Empty<RDMOBackupHistory>();
            }

            return CloudManager.WebProxy.GetBackupHistory(dataSourceName);
        }

        /// <summary>
        /// The entries of one backup; null when it cannot be read (not signed in, unknown backup,
        /// wrong password), the reason shown to the user.
        /// </summary>
        public static Connection[] Restore(string dataSourceName, int historyId, string password)
        {
            if (!CloudManager.Login(false, false))
            {
                return null;
            }

            string content = CloudManager.WebProxy.GetBackup(dataSourceName, historyId);
            if (content == null)
            {
                UIService.ShowErrorMessage($"The backup {historyId} of {dataSourceName} does not exist.");
                return null;
            }

            try
            {
                if (!string.IsNullOrEmpty(password))
                {
                    content = content.DecryptWithPasswordAsUtf8String(password);
                }

                return SerializationManager.LoadObjectFromString<Connection[]>(content) ?? Array.Empty<Connection>();
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                UIService.ShowErrorMessage(ex.Message);
                return null;
            }
        }

        public static string GetBackupName(BaseConnectionDataSource dataSource)
        {
            return string.IsNullOrEmpty(dataSource.OnlineBackupDataSourceName) ? dataSource.Name : dataSource.OnlineBackupDataSourceName;
        }
    }
}
