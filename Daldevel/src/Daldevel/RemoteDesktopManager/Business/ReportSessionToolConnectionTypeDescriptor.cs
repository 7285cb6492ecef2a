namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: report built from the target entry.
    /// </summary>
    public class ReportSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Report;
    }
}
