namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: vehicle. Its details live in custom fields, so it adds no CSV column.
    /// </summary>
    public class DataEntryVehicleConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Vehicle;

        protected override string[] CsvColumns => System.Array.Empty<string>();
    }
}
