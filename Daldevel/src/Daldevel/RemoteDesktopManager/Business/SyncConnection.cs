namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a synchronizer entry (<see cref="Connection.Sync"/>).</summary>
    [Serializable]
    public class SyncConnection
    {
        public SyncConnectionType SyncType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;

        public bool AutomaticSync { get; set; }

        /// <summary>True when the result is logged without being shown.</summary>
        public bool IsSilent { get; set; }

        /// <summary>The folder that entries no longer found by the synchronizer are moved to.</summary>
        public string EntryMismatchDestinationGroup { get; set; } = string.Empty;

        /// <summary>The message given to entries no longer found by the synchronizer.</summary>
        public string EntryMismatchExpirationMessage { get; set; } = string.Empty;
    }
}
