namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: any file no other kind claims; it claims no extension itself.
    /// </summary>
    public class DefaultDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Default;

        public override string[] Filter => System.Array.Empty<string>();
    }
}
