namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: rich text edited in the application.
    /// </summary>
    public class RichTextEditorDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.RichText;

        public override string[] Filter => System.Array.Empty<string>();

        public override bool SupportEmbedded => true;

        public override bool SupportExternal => false;
    }
}
