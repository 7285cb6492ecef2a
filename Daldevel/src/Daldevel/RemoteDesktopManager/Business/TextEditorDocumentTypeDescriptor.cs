namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: plain text edited in the application.
    /// </summary>
    public class TextEditorDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.TextInline;

        public override string[] Filter => System.Array.Empty<string>();

        public override bool SupportEmbedded => true;

        public override bool SupportExternal => false;
    }
}
