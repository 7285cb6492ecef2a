/*
 * Describes plain-text files, matched by extension and shown embedded in the application.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: plain text files.
    /// </summary>
    public class TextPlainDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Text;

        /// <summary>
        /// Extensions are listed without the leading dot.
        /// </summary>
        public override string[] Filter => new[] { "txt", "log", "ini", "cfg", "conf", "md" };

        public override bool SupportEmbedded => true;
    }
}
