namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// What the application remembers about a data source for the length of the run. The ID is
    /// kept in upper case, the form DataSourceManager looks it up in.
    /// </summary>
    public class DataSourceSessionState
    {
        private string dataSourceId = string.Empty;

        public DataSourceSessionState()
        {
        }

        public DataSourceSessionState(string dataSourceId)
        {
            DataSourceId = dataSourceId;
        }

        public string DataSourceId
        {
            get => dataSourceId;
            set => dataSourceId = (value ?? string.Empty).ToUpperInvariant();
        }
    }
}
