/*
 * Describes the notebook document kind. Its filter lists one extension, "one", without dot or
 * wildcard, in a new array on each read.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: note books.
    /// </summary>
    public class OneNoteDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.OneNote;

        public override string[] Filter => new[] { "one" };
    }
}
