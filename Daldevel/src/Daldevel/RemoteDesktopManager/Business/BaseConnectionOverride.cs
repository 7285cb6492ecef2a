namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Values a user keeps on this device for an entry of one kind, used instead of the entry's.
    /// </summary>
    public class BaseConnectionOverride
    {
        public BaseConnectionOverride()
        {
        }

        public BaseConnectionOverride(ConnectionType connectionType, string connectionSubType)
        {
            ConnectionType = connectionType;
            ConnectionSubType = connectionSubType ?? string.Empty;
        }

        public ConnectionType ConnectionType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;

        public string ConnectionID { get; set; } = string.Empty;

        public string Host { get; set; } = string.Empty;

        public int Port { get; set; }

        public string UserName { get; set; } = string.Empty;

        public string Domain { get; set; } = string.Empty;
    }
}
