using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>The kinds of backup a data source can be saved to, and the password that protects its backups.</summary>
    public static class BackupManager
    {
        /// <summary>Backups kept in the online account (see <see cref="OnlineBackupManager"/>).</summary>
        public static BackupDescriptor OnlineBackupDescriptor { get; } = new BackupDescriptor(BackupConnectionType.Online, "Online backup");

        public static BackupDescriptor[] Descriptors { get; } = { OnlineBackupDescriptor };

        public static BackupDescriptor Find(BackupConnectionType backupConnectionType)
        {
            return Descriptors.FirstOrDefault(d => d.BackupConnectionType == backupConnectionType);
        }

        /// <summary>A source's backups are protected with the source's own password; empty means not protected.</summary>
        public static string GetBackupPassword(BaseConnectionDataSource dataSource)
        {
            return dataSource?.Password ?? string.Empty;
        }
    }

    public class BackupDescriptor
    {
        public BackupDescriptor(BackupConnectionType backupConnectionType, string name)
        {
            BackupConnectionType = backupConnectionType;
            Name = name;
        }

        public BackupConnectionType BackupConnectionType { get; }

        public string Name { get; }
    }
}
