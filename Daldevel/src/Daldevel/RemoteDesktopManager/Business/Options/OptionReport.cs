namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A saved report: its name, the report kind and the report's own settings as text.
    /// </summary>
    [Serializable]
    public class OptionReport
    {
        public string Name { get; set; }

        public string ReportType { get; set; }

        public string Settings { get; set; }
    }
}
