using System.Drawing.Imaging;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Image conversions for HTML exports.
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// The image's bytes in base64, for a data URI. The image keeps its encoded form, so the
        /// format asked for must be the one it is stored in (PNG, JPEG, GIF or BMP); another
        /// format throws ArgumentException.
        /// </summary>
        public static string ImageToBase64(Image image, ImageFormat format)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            var bytes = image.ToByteArray();
            var stored = GetStoredFormat(bytes);
            if (format != null && stored != null && !format.Equals(stored))
            {
                throw new ArgumentException($"The image is stored as {stored}, not as {format}.", nameof(format));
            }

            return Convert.ToBase64String(bytes);
        }

        private static ImageFormat GetStoredFormat(byte[] b)
        {
            if (b.Length >= 4 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return ImageFormat.Png;
            }

            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xD8)
            {
                return ImageFormat.Jpeg;
            }

            if (b.Length >= 3 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                return ImageFormat.Gif;
            }

            if (b.Length >= 2 && b[0] == 'B' && b[1] == 'M')
            {
                return ImageFormat.Bmp;
            }

            return null;
        }
    }
}
