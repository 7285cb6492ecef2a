namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>One event of an entry: what it runs and how.</summary>
    [Serializable]
    public class ConnectionEventInfo
    {
        public ConnectionEventType EventType { get; set; }

        public string CommandLine { get; set; } = string.Empty;

        public string ScriptFileName { get; set; } = string.Empty;

        public bool UseDefaultWorkingDirectory { get; set; } = true;

        public bool WaitForExit { get; set; }

        /// <summary>Seconds to wait for the command to exit; 0 waits without limit.</summary>
        public int Timeout { get; set; }

        public bool RunAsAdmin { get; set; }

        public bool Pause { get; set; }

        /// <summary>Seconds to wait before the command starts.</summary>
        public int WaitBeforeStart { get; set; }

        public string PromptMessage { get; set; } = string.Empty;

        /// <summary>The entry run by an ExecuteConnection event.</summary>
        public string MacroScriptConnectionID { get; set; } = string.Empty;

        /// <summary>The text copied by a CopyToClipboard event; it may hold variables.</summary>
        public string CopyToClipboard { get; set; } = string.Empty;
    }
}
