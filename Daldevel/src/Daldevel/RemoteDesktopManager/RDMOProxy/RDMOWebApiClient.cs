// Stands in for the client of the vendor's online service (sign-in, drives, backups): only accounts a run or test sets with SetAccount exist, and what they store is kept in memory.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// A client of one online account, signing in with the user name given and the password of
    /// its <see cref="ICloudDataSource"/> (asked for when the source has none or a prompt is
    /// forced). Every call but Login needs a signed-in client.
    /// </summary>
    public class RDMOWebApiClient
    {
        private static readonly ConcurrentDictionary<string, OnlineAccount> accounts = new ConcurrentDictionary<string, OnlineAccount>(StringComparer.OrdinalIgnoreCase);

        private OnlineAccount account;

        public RDMOWebApiClient(ICloudDataSource dataSource)
        {
            DataSource = dataSource;
        }

        public ICloudDataSource DataSource { get; }

        /// <summary>The account name used when Login is given none.</summary>
        public string UserName { get; set; }

        public bool IsLogged => account != null;

        public string LoggedUserName { get; private set; }

        /// <summary>Creates or replaces an account of the online service, with its drive data sources.</summary>
        public static void SetAccount(string userName, string password, params RDMODriveDataSourceInfo[] drives)
        {
            accounts[userName ?? string.Empty] = new OnlineAccount(password, drives);
        }

        public static void RemoveAccount(string userName)
        {
            accounts.TryRemove(userName ?? string.Empty, out _);
        }

        /// <summary>
        /// Signs in. An unknown user gives UserNotFound; a wrong password, or a password prompt
        /// cancelled, gives null.
        /// </summary>
        public RDMOLoginEntity Login(string userName, bool forcePrompt, string source, string twoFactorCode)
        {
            ResetWebClient();
            userName = string.IsNullOrEmpty(userName) ? UserName : userName;
            if (string.IsNullOrEmpty(userName) || !accounts.TryGetValue(userName, out var found))
            {
                return new RDMOLoginEntity { Result = RDMOLoginResult.UserNotFound, UserName = userName };
            }

            string password = DataSource?.Password;
            if (forcePrompt || string.IsNullOrEmpty(password))
            {
                password = Kernel.UIService.ShowTextFieldSheetAlert(UIResources.lblEnterPassword, string.Empty, null);
            }

            if (password == null || !CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(found.Password ?? string.Empty)))
            {
                return null;
            }

            account = found;
            LoggedUserName = userName;
            return new RDMOLoginEntity { Result = RDMOLoginResult.Success, UserName = userName };
        }

        /// <summary>Forgets the sign-in; the next call must sign in again.</summary>
        public void ResetWebClient()
        {
            account = null;
            LoggedUserName = null;
        }

        public RDMODriveDataSourceInfo[] GetDriveDataSources()
        {
            return Signed().Drives.ToArray();
        }

        /// <summary>Stores a backup of a data source's entries and adds it to its history.</summary>
        public RDMOSaveBackupResult SaveBackup(string dataSourceName, string content, int entryCount, int itemCount, bool manualBackup)
        {
            var signed = Signed();
            lock (signed)
            {
                var history = new RDMOBackupHistory
                {
                    ID = ++signed.LastHistoryID,
                    DataSourceName = dataSourceName,
                    Date = DateTime.UtcNow,
                    EntryCount = entryCount,
                    ItemCount = itemCount,
                    IsManual = manualBackup
                };
                signed.Backups.Add((history, content));
                return new RDMOSaveBackupResult { Success = true, History = history };
            }
        }

        /// <summary>The backups of the data source, newest first.</summary>
        public RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
        {
            var signed = Signed();
            lock (signed)
            {
                return signed.Backups.Where(b => string.Equals(b.History.DataSourceName, dataSourceName, StringComparison.OrdinalIgnoreCase))
                    .Select(b => b.History).OrderByDescending(h => h.ID).ToArray();
            }
        }

        /// <summary>The content of one backup; null when the history row is not the data source's.</summary>
        public string GetBackup(string dataSourceName, int historyId)
        {
            var signed = Signed();
            lock (signed)
            {
                return signed.Backups.FirstOrDefault(b => b.History.ID == historyId && string.Equals(b.History.DataSourceName, dataSourceName, StringComparison.OrdinalIgnoreCase)).Content;
            }
        }

        /// <summary>Sends a data-source schema error report to the service; false when nothing was sent.</summary>
        public bool SendSchemaMessage(string xml, string body)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return false;
            }

            var signed = Signed();
            lock (signed)
            {
                signed.Messages.Add((xml, body));
            }

            return true;
        }

        /// <summary>The schema messages the account received, oldest first.</summary>
        public (string Xml, string Body)[] GetSentMessages()
        {
            var signed = Signed();
            lock (signed)
            {
                return signed.Messages.ToArray();
            }
        }

        private OnlineAccount Signed()
        {
            return account ?? throw new InvalidOperationException("Not signed in to the online service.");
        }

        private sealed class OnlineAccount
        {
            public OnlineAccount(string password, RDMODriveDataSourceInfo[] drives)
            {
                Password = password;
                Drives = drives ?? Array.Empty<RDMODriveDataSourceInfo>();
            }

            public string Password { get; }

            public RDMODriveDataSourceInfo[] Drives { get; }

            public List<(RDMOBackupHistory History, string Content)> Backups { get; } = new List<(RDMOBackupHistory, string)>();

            public List<(string Xml, string Body)> Messages { get; } = new List<(string, string)>();

            public int LastHistoryID { get; set; }
        }
    }
}
