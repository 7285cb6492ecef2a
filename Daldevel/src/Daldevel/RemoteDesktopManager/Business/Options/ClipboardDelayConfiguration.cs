using System.ComponentModel;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A wait applied when the clipboard is read by a given process, matched by process name and,
    /// optionally, command line. Predefined delays are built in code (OptionClipboard); only the
    /// user's own entries (ShouldSerialize) go to the settings file.
    /// </summary>
    [Serializable]
    public class ClipboardDelayConfiguration
    {
        public ClipboardDelayConfiguration()
        {
        }

        public ClipboardDelayConfiguration(string processName, string description)
        {
            ProcessName = processName;
            Description = description;
        }

        [DefaultValue("")]
        public string CommandLine { get; set; } = string.Empty;

        [DefaultValue(default(CompareMethod))]
        public CompareMethod CommandLineCompare { get; set; }

        /// <summary>
        /// Same default as the secure-copy wait of the settings (ClipboardSecureCopyDelay).
        /// </summary>
        [DefaultValue(100)]
        public int DelayInMilliseconds { get; set; } = 100;

        [DefaultValue("")]
        public string Description { get; set; } = string.Empty;

        [DefaultValue(true)]
        public bool Enabled { get; set; } = true;

        [DefaultValue("")]
        public string ProcessName { get; set; } = string.Empty;

        [DefaultValue(default(CompareMethod))]
        public CompareMethod ProcessNameCompare { get; set; }

        /// <summary>
        /// True for an entry loaded from or added to the settings file; false for a predefined one.
        /// </summary>
        [XmlIgnore]
        public bool ShouldSerialize { get; set; }

        public string CommandLineDisplay => Display(CommandLine, CommandLineCompare);

        public string ProcessNameDisplay => Display(ProcessName, ProcessNameCompare);

        /// <summary>
        /// "Method \"value\"", or empty when there is no value.
        /// </summary>
        internal static string Display(string value, CompareMethod compare)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : $"{compare} \"{value}\"";
        }
    }
}
