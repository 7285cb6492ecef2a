/*
 * Declares the word processor document kind and its extensions, leaving embedded support to the
 * base class default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: word processor documents.
    /// </summary>
    public class WordDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Word;

        public override string[] Filter => new[] { "docx", "doc", "docm", "dotx", "dot", "dotm", "odt" };
    }
}
