namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>What a Hub vault keeps about an entry beside its settings (<see cref="Connection.Hub"/>).</summary>
    [Serializable]
    public class HubConnection
    {
        public string VaultID { get; set; } = string.Empty;

        public string EntryID { get; set; } = string.Empty;
    }
}
