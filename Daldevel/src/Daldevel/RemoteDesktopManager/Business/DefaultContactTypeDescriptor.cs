namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A contact kind that needs nothing beyond the shared behaviour; the registry holds one per
    /// ContactConnectionType value.
    /// </summary>
    public class DefaultContactTypeDescriptor : ContactTypeDescriptor
    {
        private readonly ContactConnectionType connectionType;

        public DefaultContactTypeDescriptor(ContactConnectionType connectionType)
        {
            this.connectionType = connectionType;
        }

        public override ContactConnectionType ConnectionType => connectionType;
    }
}
