using System;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that imports entries from another application's files.
    /// </summary>
    public interface ISessionImportAddOn
    {
        Guid AddOnID { get; }

        string Name { get; }
    }
}
