/*
 * Describes PDF files as a document kind, recognised by the "pdf" extension and allowed to be
 * embedded.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: PDF documents.
    /// </summary>
    public class PDFDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.PDF;

        /// <summary>
        /// Extensions are given without a leading dot.
        /// </summary>
        public override string[] Filter => new[] { "pdf" };

        public override bool SupportEmbedded => true;
    }
}
