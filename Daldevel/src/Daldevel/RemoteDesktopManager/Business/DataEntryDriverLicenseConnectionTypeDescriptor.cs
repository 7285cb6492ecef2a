/*
 * Driver's licence kind. It exports only the WalletDriverLicense text, as a single column in a
 * single CSV row.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: driver's licence.
    /// </summary>
    public class DataEntryDriverLicenseConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.DriverLicense;

        protected override string[] CsvColumns => new[] { "WalletDriverLicense" };
    }
}
