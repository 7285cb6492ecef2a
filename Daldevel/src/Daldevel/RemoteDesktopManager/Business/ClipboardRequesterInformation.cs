namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A process seen reading the clipboard, as listed in the clipboard diagnostic report.
    /// </summary>
    public class ClipboardRequesterInformation
    {
        /// <summary>
        /// The process ID.
        /// </summary>
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string CommandLine { get; set; } = string.Empty;

        /// <summary>
        /// What asked for the clipboard content (the window or service on whose behalf the process
        /// read it).
        /// </summary>
        public string Requester { get; set; } = string.Empty;

        /// <summary>
        /// The process read content marked as excluded from clipboard history and monitoring.
        /// </summary>
        public bool PrivateFormatViolation { get; set; }
    }
}
