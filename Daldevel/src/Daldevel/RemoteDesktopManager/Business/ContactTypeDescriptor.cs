/*
 * Base for contact entry kinds: subclasses supply only ConnectionType, and the type value,
 * localized name and TypeID follow from it, with one icon and palette shared by all.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the contact kinds.
    /// </summary>
    public abstract class ContactTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract ContactConnectionType ConnectionType { get; }

        public override object TypeValue => ConnectionType;

        /// <summary>
        /// Appending SubType keeps kinds that share a ConnectionType distinct.
        /// </summary>
        public override string TypeID => "Contact" + ConnectionType + SubType;

        public override string SvgName => SvgNames.Contact;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.Contact;

        protected override string GetName() => LocalizationManager.GetEnumText(ConnectionType);
    }
}
