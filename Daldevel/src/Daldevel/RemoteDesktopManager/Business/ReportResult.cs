namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A rendered report, ready for the report viewer.
    /// </summary>
    public class ReportResult
    {
        public string Title { get; set; } = string.Empty;

        public string Html { get; set; } = string.Empty;
    }
}
