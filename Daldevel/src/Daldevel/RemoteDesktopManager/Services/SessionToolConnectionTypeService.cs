/*
 * Serves session-tool connection types by forwarding descriptor lookup, type IDs, execution
 * checks, default macro visibility and quick-script queries to the static SessionToolTypeManager.
 * ServiceMediator registers it under IBaseConnectionTypeService<SessionToolConnectionType,
 * SessionToolConnectionTypeDescriptor>.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;

    /// <summary>
    /// Methods in this class wrap the equivalent methods on the
    /// SessionToolTypeManager.
    /// </summary>
    public class SessionToolConnectionTypeService : ISessionToolTypeService
    {
        public string ServiceName => "SessionToolConnectionTypeService";
        /// <summary>
        /// Both Descriptors members are explicit interface implementations returning the same
        /// manager array. They are reachable only through an interface reference, typed by
        /// whichever interface is used.
        /// </summary>
        SessionToolConnectionTypeDescriptor[] IBaseConnectionTypeService<SessionToolConnectionType, SessionToolConnectionTypeDescriptor>.Descriptors => SessionToolTypeManager.Descriptors;
        IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => SessionToolTypeManager.Descriptors;
        public bool CanExecute(SessionToolConnectionType sessionToolConnectionType) => SessionToolTypeManager.CanExecute(sessionToolConnectionType);
        /// <summary>
        /// Lookup is by type plus subtype string; a miss is handled by the manager.
        /// </summary>
        public SessionToolConnectionTypeDescriptor Find(SessionToolConnectionType sessionToolType, string toolSubType) => SessionToolTypeManager.Find(sessionToolType, toolSubType);
        public MacroScriptToolVisibility GetDefaultVisibility(Connection sessionToolConnection) => SessionToolTypeManager.GetDefaultVisibility(sessionToolConnection);
        public QuickScriptMessage GetQuickScriptMessage(Connection connection) => SessionToolTypeManager.GetQuickScriptMessage(connection);
        public string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType) => SessionToolTypeManager.GetTypeID(connectionType, connectionSubType);
        public bool IsQuickScriptSupported(Connection connection) => SessionToolTypeManager.IsQuickScriptSupported(connection);
    }
}
