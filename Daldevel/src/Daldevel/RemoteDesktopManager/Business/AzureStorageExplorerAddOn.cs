/*
 * Describes an add-on for the session add-on framework through base-class overrides: a fixed GUID
 * identity, a display name and description, and small and large icons drawn from the shared Azure
 * storage SVG in the icon-colour palette.
 */
using Daldevel.Drawing;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AzureStorageExplorerAddOn : BaseSessionAddOn
    {
        #region Methods and Factory

        public override ISessionEditorUserControl CreateEditor()
        {
            return null;
        }

        public override IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters, Business.Connection session)
        {
            return null;
        }

        #endregion

        #region Properties

        public override string AddOnDescription => "Azure Blob Storage Explorer";

        /// <summary>
        /// A new Guid is parsed from the same literal on every read, so the ID compares equal
        /// across calls.
        /// </summary>
        public override System.Guid AddOnID => new System.Guid("{45CF16EE-81AF-42fd-8585-BDCB69E390A8}");

        public override Image LargeImage => Managers.ImageResources.GetSvgLargeImage(Managers.SvgNames.AzureStorage, Managers.ImagePaletteType.IconColor);

        public override string Name => "Azure Blob Storage Explorer";

        public override Image SmallImage => Managers.ImageResources.GetSvgSmallImage(Managers.SvgNames.AzureStorage, Managers.ImagePaletteType.IconColor);

        public override string SvgName => Managers.SvgNames.AzureStorage;

        #endregion
    }
}
