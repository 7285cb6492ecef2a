using System.Collections.Generic;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Builds a command line: switches (prefix + name, e.g. "/T"), switches followed by a value,
    /// and bare values, joined by spaces in the order added.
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
        /// Adds prefix + name. Example: with "/", AddSwitch("T") adds "/T".
        /// </summary>
        public void AddSwitch(string name)
        {
            arguments.Add(switchPrefix + name);
        }

        /// <summary>
        /// Adds prefix + name + value with nothing between them; a name ending with a space keeps
        /// it. Example: AddSwitch("L ", "bob") adds "/L bob".
        /// </summary>
        public void AddSwitch(string name, string value)
        {
            arguments.Add(switchPrefix + name + value);
        }

        /// <summary>
        /// Adds the switch, then the value as a separate argument. Example: AddSwitchAndValue("S",
        /// "\"a b\"") adds "/S "a b"".
        /// </summary>
        public void AddSwitchAndValue(string name, string value)
        {
            arguments.Add(switchPrefix + name);
            arguments.Add(value ?? string.Empty);
        }

        public void AddValue(string value)
        {
            arguments.Add(value ?? string.Empty);
        }

        /// <summary>
        /// Wraps the text in double quotes. Example: a b gives "a b".
        /// </summary>
        public static string QuoteString(string value)
        {
            return "\"" + (value ?? string.Empty) + "\"";
        }

        public override string ToString() => string.Join(" ", arguments);
    }
}
