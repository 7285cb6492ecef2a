using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A variant of a session kind offered as its own default template (its id is appended to the
    /// kind's TypeID); Apply sets the variant's values on a new entry.
    /// </summary>
    public class SubTemplateDescriptor
    {
        public SubTemplateDescriptor(string subTemplateID, string name, Action<Connection> apply)
        {
            SubTemplateID = subTemplateID;
            Name = name;
            Apply = apply;
        }

        public string SubTemplateID { get; }

        public string Name { get; }

        public Action<Connection> Apply { get; }
    }
}
