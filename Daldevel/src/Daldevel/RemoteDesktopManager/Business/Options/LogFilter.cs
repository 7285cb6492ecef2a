namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A saved filter of the log views: its name and the filter text.
    /// </summary>
    [Serializable]
    public class LogFilter
    {
        public string Filter { get; set; }

        public string Name { get; set; }
    }
}
