namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: list of IP addresses.
    /// </summary>
    public class DataEntryIPListConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.IPList;

        protected override string[] CsvColumns => new[] { "Host" };
    }
}
