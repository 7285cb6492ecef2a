/*
 * Specialises the generic connection-type service for SessionToolConnectionType and its
 * descriptor. It adds execution checks, default macro/script visibility for a connection,
 * quick-script support and message lookup, and type ID building.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="SessionToolConnectionTypeService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ISessionToolTypeService : IBaseConnectionTypeService<SessionToolConnectionType, SessionToolConnectionTypeDescriptor>
    {
        bool CanExecute(SessionToolConnectionType sessionToolConnectionType);
        MacroScriptToolVisibility GetDefaultVisibility(Connection sessionToolConnection);
        QuickScriptMessage GetQuickScriptMessage(Connection connection);
        /// <summary>
        /// Combines a connection type and a sub-type string into one string ID. ISyncTypeService
        /// declares the same shape for its own type.
        /// </summary>
        string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType);
        bool IsQuickScriptSupported(Connection connection);
    }
}
