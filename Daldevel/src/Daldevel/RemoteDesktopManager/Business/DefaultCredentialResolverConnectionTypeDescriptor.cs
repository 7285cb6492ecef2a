namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A credential kind that needs nothing beyond the shared behaviour; the registry holds one per
    /// CredentialResolverConnectionType value.
    /// </summary>
    public class DefaultCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
    {
        private readonly CredentialResolverConnectionType connectionType;

        public DefaultCredentialResolverConnectionTypeDescriptor(CredentialResolverConnectionType connectionType)
        {
            this.connectionType = connectionType;
        }

        public override CredentialResolverConnectionType ConnectionType => connectionType;
    }
}
