namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>The answer of the online service to a sign-in; a null answer means the credentials were refused.</summary>
    public class RDMOLoginEntity
    {
        public RDMOLoginResult Result { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>A drive data source kept in the signed-in online account.</summary>
    public class RDMODriveDataSourceInfo
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }

    /// <summary>One online backup of a data source.</summary>
    public class RDMOBackupHistory
    {
        public int ID { get; set; }

        public string DataSourceName { get; set; }

        public DateTime Date { get; set; }

        public int EntryCount { get; set; }

        public int ItemCount { get; set; }

        public bool IsManual { get; set; }
    }

    /// <summary>The outcome of an online backup: the history row it made, or why it failed.</summary>
    public class RDMOSaveBackupResult
    {
        public bool Success { get; set; }

        public string ErrorMessage { get; set; }

        public RDMOBackupHistory History { get; set; }
    }
}
