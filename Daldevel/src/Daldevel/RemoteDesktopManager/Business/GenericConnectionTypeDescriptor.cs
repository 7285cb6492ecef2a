namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A session kind that needs nothing beyond the shared behaviour: its type and, when it has
    /// one, the port its protocol listens on.
    /// </summary>
    public class GenericConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        private readonly ConnectionType connectionType;
        private readonly int defaultPort;

        public GenericConnectionTypeDescriptor(ConnectionType connectionType, int defaultPort = 0)
        {
            this.connectionType = connectionType;
            this.defaultPort = defaultPort;
        }

        public override ConnectionType ConnectionType => connectionType;

        public override int DefaultPort => defaultPort;
    }
}
