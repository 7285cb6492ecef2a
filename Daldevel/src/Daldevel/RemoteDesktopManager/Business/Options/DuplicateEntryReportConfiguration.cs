namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// Which fields make two entries duplicates in the duplicate-entry report; left out of the
    /// settings file while nothing is chosen.
    /// </summary>
    [Serializable]
    public class DuplicateEntryReportConfiguration
    {
        public bool CompareHost { get; set; }

        public bool CompareName { get; set; }

        public bool ComparePassword { get; set; }

        public bool CompareUserName { get; set; }

        public bool IsEmpty => SettingsDefaults.IsDefault(this);
    }
}
