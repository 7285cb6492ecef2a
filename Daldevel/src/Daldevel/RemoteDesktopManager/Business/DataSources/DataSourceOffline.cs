namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>The offline cache settings of a data source (server kinds keep a local copy).</summary>
    [Serializable]
    public class DataSourceOffline
    {
        /// <summary>The widest offline use allowed; Unknown means no offline cache.</summary>
        public OfflineMode AllowedMode { get; set; } = OfflineMode.Unknown;

        /// <summary>Drop the cached copy each time the source is opened.</summary>
        public bool ClearOfflineOnLoad { get; set; }

        public bool IsAllowed(OfflineMode mode)
        {
            if (AllowedMode == OfflineMode.Unknown)
            {
                return false;
            }

            return mode != OfflineMode.OfflineComplete || AllowedMode == OfflineMode.OfflineComplete;
        }
    }
}
