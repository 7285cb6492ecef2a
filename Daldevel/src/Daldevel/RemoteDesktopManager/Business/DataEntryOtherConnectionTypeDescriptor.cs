namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: free name/value pairs, exported one CSV row per item.
    /// </summary>
    public class DataEntryOtherConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Other;

        protected override string[] CsvColumns => ItemColumns;

        protected override DataEntryItem[] GetCsvItems(DataEntryConnection dataEntry) => dataEntry.Others ?? System.Array.Empty<DataEntryItem>();
    }
}
