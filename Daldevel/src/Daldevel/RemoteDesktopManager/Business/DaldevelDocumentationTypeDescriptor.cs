namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: page of the product's online documentation.
    /// </summary>
    public class DaldevelDocumentationTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.DaldevelDocumentation;

        public override string[] Filter => System.Array.Empty<string>();

        public override bool SupportEmbedded => true;
    }
}
