namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: certificates and key stores.
    /// </summary>
    public class CertificateDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Certificate;

        public override string[] Filter => new[] { "cer", "crt", "der", "pem", "pfx", "p12", "p7b" };
    }
}
