using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The session tools a user may show in the options, named by their kind's TypeID.
    /// </summary>
    public static class SessionToolManager
    {
        /// <summary>
        /// Visible for a known session tool kind; Disabled for an ID no kind has.
        /// </summary>
        public static SessionToolVisibility GetDefaultVisibility(string id)
        {
            return SessionToolTypeManager.Descriptors.Any(d => d.TypeID == id) ? SessionToolVisibility.Visible : SessionToolVisibility.Disabled;
        }
    }
}
