namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The message a macro/script tool shows before it runs.
    /// </summary>
    public class QuickScriptMessage
    {
        public string Title { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;
    }
}
