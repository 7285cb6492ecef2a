namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: web page edited in the application.
    /// </summary>
    public class HtmlEditorDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.HtmlInline;

        public override string[] Filter => System.Array.Empty<string>();

        public override bool SupportEmbedded => true;

        public override bool SupportExternal => false;
    }
}
