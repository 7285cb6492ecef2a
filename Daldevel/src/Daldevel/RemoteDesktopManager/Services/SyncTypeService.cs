namespace Daldevel.RemoteDesktopManager.Services
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;

    /// <summary>
    /// Methods in this class wrap the equivalent methods on the
    /// SyncTypeManager.
    /// </summary>
    public class SyncTypeService : ISyncTypeService
    {
        /// <summary>
        /// The generic views cast this array back, which works only if the manager's array really
        /// is SyncTypeDescriptor[]; otherwise the cast throws.
        /// </summary>
        public IConnectionTypeDescriptor[] Descriptors => SyncTypeManager.Descriptors;
        /// <summary>
        /// Returns the name under which this service is registered and looked up.
        /// </summary>
        public string ServiceName => "SyncTypeService";
        public Connection[] SyncConnections => SyncTypeManager.SyncConnections;
        SyncTypeDescriptor[] IBaseConnectionTypeService<SyncConnectionType, SyncTypeDescriptor>.Descriptors => (SyncTypeDescriptor[])Descriptors;
        SyncTypeDescriptor[] ISyncTypeService.Descriptors => (SyncTypeDescriptor[])Descriptors;
        public SyncTypeDescriptor Find(SyncConnectionType connectionType, string connectionSubType) => SyncTypeManager.Find(connectionType, connectionSubType);
        public string GetTypeID(SyncConnectionType connectionType, string connectionSubType) => SyncTypeManager.GetTypeID(connectionType, connectionSubType);
        public void Reset() => SyncTypeManager.Reset();
    }
}
