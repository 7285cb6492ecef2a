// Stand-in for the maker's Daldevel.NetworkManagement.WinRM library: the PowerShell objects a WinRM shell exchanges (properties, strings, secure strings, objects).
namespace Daldevel.NetworkManagement.WinRM.Models
{
    /// <summary>
    /// A named member of a PowerShell object.
    /// </summary>
    public abstract class PSProperty
    {
        public string Name { get; set; }

        public abstract object GetValue();
    }

    public class PSString : PSProperty
    {
        public string Value { get; set; }

        public override object GetValue() => Value;
    }

    /// <summary>
    /// A secure string: <see cref="Value"/> is the Base64 of the text encrypted with the session key.
    /// </summary>
    public class PSSecureString : PSProperty
    {
        public string Value { get; set; }

        public override object GetValue() => Value;
    }

    public class PSTypeNames
    {
        public string[] Names { get; set; } = Array.Empty<string>();
    }

    /// <summary>
    /// An object: its members (<see cref="Props"/>), or, for a list, its items (<see cref="LST"/>).
    /// </summary>
    public class PSObject : PSProperty
    {
        public PSProperty[] Props { get; set; } = Array.Empty<PSProperty>();

        public PSProperty[] LST { get; set; }

        public PSTypeNames TypeNames { get; set; } = new PSTypeNames();

        public string toString { get; set; }

        /// <summary>
        /// The value of the member named <paramref name="name"/>; null without one.
        /// </summary>
        public object getProperty(string name) => Props.FirstOrDefault(p => p.Name == name)?.GetValue();

        public override object GetValue() => this;

        public override string ToString() => toString ?? Name;
    }
}
