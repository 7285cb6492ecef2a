/*
 * Describes rich text files, matched by the rtf extension and shown embedded.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: rich text files.
    /// </summary>
    public class TextRtfDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Rtf;

        /// <summary>
        /// A single extension, written without the leading dot.
        /// </summary>
        public override string[] Filter => new[] { "rtf" };

        public override bool SupportEmbedded => true;
    }
}
