using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One bundled icon in one colour, such as "ServerRed", with both rendered sizes.
    /// </summary>
    public class CustomImageSet
    {
        public string ImageName { get; set; }

        public string ImageMD5 { get; set; }

        public string SvgImagePath { get; set; }

        public Image LargeImage { get; set; }

        public Image SmallImage { get; set; }
    }
}
