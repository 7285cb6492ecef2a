namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: alarm codes, exported one CSV row per item.
    /// </summary>
    public class DataEntryAlarmConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Alarm;

        protected override string[] CsvColumns => ItemColumns;

        protected override DataEntryItem[] GetCsvItems(DataEntryConnection dataEntry) => dataEntry.Alarms ?? System.Array.Empty<DataEntryItem>();
    }
}
