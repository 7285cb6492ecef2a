namespace Daldevel.RemoteDesktopManager.Business.Results
{
    /// <summary>
    /// A notice of a granted temporary access ("authorized by X | reason", then until when).
    /// </summary>
    public class TemporaryAccessWarning
    {
        public string Title { get; set; } = string.Empty;

        public string Details { get; set; } = string.Empty;
    }
}
