namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The connection string an entry holds for a database or service.
    /// </summary>
    public class DataConnectionString
    {
        public DataConnectionString(string connectionString)
        {
            ConnectionString = connectionString ?? string.Empty;
        }

        public string ConnectionString { get; }

        public override string ToString() => ConnectionString;
    }
}
