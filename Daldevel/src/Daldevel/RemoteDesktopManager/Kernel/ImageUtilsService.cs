using System.Drawing.Imaging;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Image conversions for exports and icons.
    /// </summary>
    public static class ImageUtilsService
    {
        /// <summary>
        /// The image made to fit in width by height; see <see cref="Image.Resize"/>. Null for no image.
        /// </summary>
        public static Image ResizeImage(Image image, int width, int height)
        {
            return image?.Resize(width, height);
        }

        public static string ImageToBase64(Image image, ImageFormat format) => ImageUtils.ImageToBase64(image, format);
    }
}
