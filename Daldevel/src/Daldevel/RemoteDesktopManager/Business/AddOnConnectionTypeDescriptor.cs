/*
 * Describes the entries of one add-on from its AddOnInfo. The kind is AddOn with the add-on ID as
 * sub type, and name, icon and palette come from the add-on. Sessions open only externally, never
 * embedded.
 */
using Daldevel.RemoteDesktopManager.Managers;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The sessions of one add-on; the sub type is the add-on's ID (without braces).
    /// </summary>
    public class AddOnConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        private readonly AddOnInfo addOn;

        public AddOnConnectionTypeDescriptor(AddOnInfo addOn)
        {
            this.addOn = addOn;
        }

        public override ConnectionType ConnectionType => ConnectionType.AddOn;

        public override string SubType => addOn.AddOnID.ToString();

        /// <summary>
        /// An add-on without its own SVG falls back to the generic add-on icon.
        /// </summary>
        public override string SvgName => addOn.SvgName ?? SvgNames.AddOn;

        public override ImagePaletteType ImagePaletteType => addOn.ImagePaletteType;

        public override bool SupportEmbedded => false;

        public override bool SupportExternal => true;

        protected override string GetName() => addOn.Name;
    }
}
