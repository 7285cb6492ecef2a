namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: door codes, exported one CSV row per item.
    /// </summary>
    public class DataEntryDoorCodeConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.DoorCode;

        protected override string[] CsvColumns => ItemColumns;

        protected override DataEntryItem[] GetCsvItems(DataEntryConnection dataEntry) => dataEntry.DoorCodes ?? System.Array.Empty<DataEntryItem>();
    }
}
