namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: insurance number. Its details live in custom fields, so it adds no CSV column.
    /// </summary>
    public class DataEntryInsuranceNumberConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.InsuranceNumber;

        protected override string[] CsvColumns => System.Array.Empty<string>();
    }
}
