namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Raised before the current data source is replaced.</summary>
    public class DataSourceChangingEventArgs : EventArgs
    {
        public DataSourceChangingEventArgs(BaseConnectionDataSource currentDataSource, BaseConnectionDataSource newDataSource)
        {
            CurrentDataSource = currentDataSource;
            NewDataSource = newDataSource;
        }

        public BaseConnectionDataSource CurrentDataSource { get; }

        public BaseConnectionDataSource NewDataSource { get; }
    }

    /// <summary>Raised once a data source has become the current one.</summary>
    public class DataSourceChangedEventArgs : EventArgs
    {
        public DataSourceChangedEventArgs(BaseConnectionDataSource dataSource)
        {
            DataSource = dataSource;
        }

        public BaseConnectionDataSource DataSource { get; }
    }
}
