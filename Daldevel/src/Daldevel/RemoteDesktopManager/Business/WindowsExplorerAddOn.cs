/*
 * Describes a file-explorer add-on for the session framework through base-class overrides. It
 * supplies a fixed GUID, a description, icons built from the shared explorer SVG in the
 * icon-colour palette, and a display name taken from the business resources.
 */
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Properties;
using System.Diagnostics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WindowsExplorerAddOn : BaseSessionAddOn
    {
        #region Properties

        public override string AddOnDescription => "File Explorer AddOn";

        public override System.Guid AddOnID => new System.Guid("{2B657353-30DC-411a-891D-8874E457F35F}");

        public override Image LargeImage => Managers.ImageResources.GetSvgLargeImage(Managers.SvgNames.Explorer, Managers.ImagePaletteType.IconColor);

        /// <summary>
        /// The name is read from a resource string, unlike the literal description above, so it
        /// follows whatever the resource table holds.
        /// </summary>
        public override string Name => BusinessResources.ConnectionType_FileExplorer;

        public override Image SmallImage => Managers.ImageResources.GetSvgSmallImage(Managers.SvgNames.Explorer, Managers.ImagePaletteType.IconColor);

        #endregion

        #region Methods and Factory

        public override Process ConnectExternal(string parameters)
        {
            return null;
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            return null;
        }

        public override IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            return null;
        }

        #endregion
    }
}
