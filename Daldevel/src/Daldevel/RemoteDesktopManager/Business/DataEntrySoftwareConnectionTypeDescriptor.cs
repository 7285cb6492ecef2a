/*
 * Software licence kind. It exports eleven Software fields as one CSV row.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: software licence.
    /// </summary>
    public class DataEntrySoftwareConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Software;

        /// <summary>
        /// The license count and the two nullable dates go through ToString, so a date left null
        /// exports as an empty string.
        /// </summary>
        protected override string[] CsvColumns => new[] { "Software", "SoftwareVersion", "SoftwareBuild", "SoftwareUserName", "SoftwareSerials", "SoftwareEmail", "SoftwareManufacturer", "SoftwareSupplier", "SoftwareLicenseCount", "SoftwarePurchase", "SoftwareExpiration" };
    }
}
