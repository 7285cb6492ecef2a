namespace RemoteDesktopManager.Models.Logs
{
    /// <summary>
    /// One step of moving a data source's files into the app's scoped storage, kept in the
    /// settings so the outcome can be read later.
    /// </summary>
    [Serializable]
    public class ScopeStorageMigratorLogs
    {
        public Guid DataSourceID { get; set; }

        public DateTime Date { get; set; }

        public string Message { get; set; }

        public bool Success { get; set; }
    }
}
