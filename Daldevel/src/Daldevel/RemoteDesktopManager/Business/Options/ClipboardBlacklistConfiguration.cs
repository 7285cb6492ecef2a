using System.ComponentModel;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A process that must not read what the application puts on the clipboard, matched by
    /// process name and, optionally, command line.
    /// </summary>
    [Serializable]
    public class ClipboardBlacklistConfiguration
    {
        [DefaultValue("")]
        public string CommandLine { get; set; } = string.Empty;

        [DefaultValue(default(CompareMethod))]
        public CompareMethod CommandLineCompare { get; set; }

        [DefaultValue("")]
        public string Description { get; set; } = string.Empty;

        [DefaultValue(true)]
        public bool Enabled { get; set; } = true;

        [DefaultValue("")]
        public string ProcessName { get; set; } = string.Empty;

        [DefaultValue(default(CompareMethod))]
        public CompareMethod ProcessNameCompare { get; set; }

        /// <summary>
        /// The command line with its comparison, e.g. Equals "x", for reports; empty when none.
        /// </summary>
        public string CommandLineDisplay => ClipboardDelayConfiguration.Display(CommandLine, CommandLineCompare);

        /// <summary>
        /// The process name with its comparison, e.g. Equals "chrome", for reports.
        /// </summary>
        public string ProcessNameDisplay => ClipboardDelayConfiguration.Display(ProcessName, ProcessNameCompare);
    }
}
