namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The outcome of running a session tool (script, command line, macro) against an entry.
    /// </summary>
    public class ToolExecuteResult
    {
        public ToolExecuteResult(bool success, string output = null, string errorMessage = null)
        {
            Success = success;
            Output = output ?? string.Empty;
            ErrorMessage = errorMessage ?? string.Empty;
        }

        public bool Success { get; }

        /// <summary>
        /// What the tool wrote.
        /// </summary>
        public string Output { get; }

        public string ErrorMessage { get; }
    }
}
