/*
 * Describes e-mail documents: files ending in .eml or .msg match it, and .eml is its default
 * extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: e-mail messages.
    /// </summary>
    public class EmailDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Email;

        public override string[] Filter => new[] { "eml", "msg" };
    }
}
