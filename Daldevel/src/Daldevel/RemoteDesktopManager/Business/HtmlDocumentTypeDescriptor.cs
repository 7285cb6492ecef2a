/*
 * Declares web pages as a document kind that can be embedded, with the file extensions it accepts.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: web pages.
    /// </summary>
    public class HtmlDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Html;

        /// <summary>
        /// Saved web archive formats are accepted too.
        /// </summary>
        public override string[] Filter => new[] { "html", "htm", "mht", "mhtml" };

        public override bool SupportEmbedded => true;
    }
}
