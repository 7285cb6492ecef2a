using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the synchronizer kinds that import hosts from an outside inventory.
    /// </summary>
    public abstract class SyncTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract SyncConnectionType ConnectionType { get; }

        public override object TypeValue => ConnectionType;

        public override string TypeID => SyncTypeManager.GetTypeID(ConnectionType, SubType);

        public override string SvgName => SvgNames.Sync;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.Sync;

        /// <summary>
        /// May create its entries from a template group.
        /// </summary>
        public virtual bool SupportTemplateGroup => false;

        /// <summary>
        /// Fills result with the entries to add, update, move or delete for the synchronizer entry.
        /// </summary>
        public abstract void Sync(SyncConnectionResult result, Connection connection);

        protected override string GetName() => LocalizationManager.GetEnumText(ConnectionType);
    }
}
