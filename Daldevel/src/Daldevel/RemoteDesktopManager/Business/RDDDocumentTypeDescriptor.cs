namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: application document edited in the application.
    /// </summary>
    public class RDDDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.RDD;

        public override string[] Filter => new[] { "rdd" };

        public override bool SupportEmbedded => true;

        public override bool SupportExternal => false;
    }
}
