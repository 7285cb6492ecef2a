namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A folder kind that needs nothing beyond the shared behaviour; the registry holds one per
    /// GroupConnectionType value.
    /// </summary>
    public class DefaultGroupConnectionTypeDescriptor : GroupConnectionTypeDescriptor
    {
        private readonly GroupConnectionType connectionType;

        public DefaultGroupConnectionTypeDescriptor(GroupConnectionType connectionType)
        {
            this.connectionType = connectionType;
        }

        public override GroupConnectionType ConnectionType => connectionType;

        /// <summary>
        /// The legacy folder icons use the application palette.
        /// </summary>
        public override Managers.ImagePaletteType ImagePaletteType => Managers.GroupConnectionTypeManager.LegacyImage ? Managers.ImagePaletteType.Rdm : base.ImagePaletteType;
    }
}
