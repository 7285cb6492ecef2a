/*
 * Shared base of folder kinds: a subclass supplies only its GroupConnectionType, and the type id,
 * folder icon, group palette and localized name all derive from it.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the folder kinds (session, credentials, macro, document folders...).
    /// </summary>
    public abstract class GroupConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract GroupConnectionType ConnectionType { get; }

        public override object TypeValue => ConnectionType;

        /// <summary>
        /// The "Group" prefix and SubType frame the enum text; a null or empty SubType adds
        /// nothing.
        /// </summary>
        public override string TypeID => "Group" + ConnectionType + SubType;

        public override string SvgName => SvgNames.Folder;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.Group;

        protected override string GetName() => LocalizationManager.GetEnumText(ConnectionType);
    }
}
