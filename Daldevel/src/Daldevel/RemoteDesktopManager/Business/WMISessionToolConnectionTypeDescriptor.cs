namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: WMI query on the target host.
    /// </summary>
    public class WMISessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.WMI;
    }
}
