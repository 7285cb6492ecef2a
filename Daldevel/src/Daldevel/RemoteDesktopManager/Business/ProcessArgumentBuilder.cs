using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Builds a process command line from switches and values, separated by spaces. A switch is
    /// written with the builder's prefix, e.g. "/T" for the prefix "/".
    /// </summary>
    public class ProcessArgumentBuilder
    {
        private readonly List<string> arguments = new List<string>();

        private readonly string switchPrefix;

        public ProcessArgumentBuilder(string switchPrefix)
        {
            this.switchPrefix = switchPrefix ?? string.Empty;
        }

        /// <summary>
        /// Adds "prefix + name", followed directly by the value when there is one (a name that
        /// ends with a space gives "/L user").
        /// </summary>
        public ProcessArgumentBuilder AddSwitch(string name, string value = null)
        {
            arguments.Add(switchPrefix + name + (value ?? string.Empty));
            return this;
        }

        /// <summary>
        /// Adds "prefix + name", a space and the value.
        /// </summary>
        public ProcessArgumentBuilder AddSwitchAndValue(string name, string value)
        {
            arguments.Add(switchPrefix + name + " " + (value ?? string.Empty));
            return this;
        }

        /// <summary>
        /// Adds the value as it is; an empty value adds nothing.
        /// </summary>
        public ProcessArgumentBuilder AddValue(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                arguments.Add(value);
            }

            return this;
        }

        /// <summary>
        /// Puts the text in double quotes, unless it is quoted already.
        /// </summary>
        public static string QuoteString(string text)
        {
            text ??= string.Empty;
            if (text.Length >= 2 && text.StartsWith("\"", StringComparison.Ordinal) && text.EndsWith("\"", StringComparison.Ordinal))
            {
                return text;
            }

            return "\"" + text + "\"";
        }

        public override string ToString()
        {
            return string.Join(" ", arguments);
        }
    }
}
