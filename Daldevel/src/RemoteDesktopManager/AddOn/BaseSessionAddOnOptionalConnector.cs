using System;
using System.Security.Cryptography;
using System.Text;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An optional add-on that only connects to an outside application. Its identity comes from
    /// its class: the name is the class name without "AddOnConnector" (AnyDeskAddOnConnector is
    /// "AnyDesk") and the ID is derived from the full class name, so it never changes.
    /// </summary>
    public abstract class BaseSessionAddOnOptionalConnector : BaseSessionAddOnOptional
    {
        private const string Suffix = "AddOnConnector";

        public override string Name
        {
            get
            {
                var name = GetType().Name;
                return name.EndsWith(Suffix, StringComparison.Ordinal) ? name.Substring(0, name.Length - Suffix.Length) : name;
            }
        }

        public override string AddOnDescription => Name + " AddOn";

        public override Guid AddOnID => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(GetType().FullName ?? GetType().Name)));
    }
}
