namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// What a system inventory scan collects; left out of the settings file while it holds the
    /// defaults.
    /// </summary>
    [Serializable]
    public class InventoryOption
    {
        public bool IncludeHardware { get; set; } = true;

        public bool IncludeSoftware { get; set; } = true;

        /// <summary>
        /// Seconds a scan may take before it is abandoned.
        /// </summary>
        public int Timeout { get; set; } = 60;

        public bool isEmpty()
        {
            return SettingsDefaults.IsDefault(this);
        }
    }
}
