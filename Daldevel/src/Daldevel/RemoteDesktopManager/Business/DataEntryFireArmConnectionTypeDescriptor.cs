namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: firearm. Its details live in custom fields, so it adds no CSV column.
    /// </summary>
    public class DataEntryFireArmConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.FireArm;

        protected override string[] CsvColumns => System.Array.Empty<string>();
    }
}
