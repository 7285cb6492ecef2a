namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: SQL query on a database.
    /// </summary>
    public class DatabaseQuerySessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.DatabaseQuery;
    }
}
