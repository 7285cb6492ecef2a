/*
 * Registers an add-on for VMware Remote Console sessions with the session add-on framework. It
 * exposes its identity, description, version and icons through base-class overrides. The GUID
 * string and a name string are also public constants, so they can be read without an instance.
 */
using RemoteDesktopManager.AddOn;
using System.Diagnostics;
using System.Reflection;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class VMwareVmrcAddOn : BaseSessionAddOn
    {
        #region Constants

        public const string ADDON_ID = "0a58565b-e319-44ad-96ae-eeaf851ded46";
        public const string ADDON_NAME = "VMWare Remote Console";

        #endregion

        #region Properties

        public override string AddOnDescription => "VMware Remote Console Connection AddOn";

        /// <summary>
        /// The GUID is parsed from the ADDON_ID constant on each access, so the constant and the
        /// property always agree.
        /// </summary>
        public override System.Guid AddOnID => new System.Guid(ADDON_ID);

        /// <summary>
        /// The version is read from the executing assembly's metadata on each access. The
        /// null-forgiving operator relies on the assembly name carrying a version.
        /// </summary>
        public override string AddOnVersion => Assembly.GetExecutingAssembly().GetName().Version!.ToString();

        public override Image LargeImage => Managers.ImageResources.GetSvgLargeImage(Managers.SvgNames.VMRC, Managers.ImagePaletteType.IconColor);

        public override string Name => "VMware Remote Console";

        public override Image SmallImage => Managers.ImageResources.GetSvgSmallImage(Managers.SvgNames.VMRC, Managers.ImagePaletteType.IconColor);

        #endregion

        #region Methods and Factory

        public override Process ConnectExternal(string parameters)
        {
            return null;
        }

        public override IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            return null;
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            return null;
        }

        #endregion
    }
}
