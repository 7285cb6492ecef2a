/*
 * Declares pictures as a document kind that can be embedded, accepting the listed raster and
 * vector image extensions.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: pictures.
    /// </summary>
    public class ImageDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Image;

        /// <summary>
        /// Both spellings of jpg/jpeg and tif/tiff are listed.
        /// </summary>
        public override string[] Filter => new[] { "png", "jpg", "jpeg", "gif", "bmp", "tif", "tiff", "ico", "svg", "webp" };

        public override bool SupportEmbedded => true;
    }
}
