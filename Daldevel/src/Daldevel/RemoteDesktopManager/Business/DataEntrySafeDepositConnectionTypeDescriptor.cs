/*
 * Safe deposit box kind. It exports the institution, address, box number, service number and
 * passcode as one CSV row.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: safe deposit box.
    /// </summary>
    public class DataEntrySafeDepositConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.SafeDeposit;

        /// <summary>
        /// These names must match DataEntryConnection properties exactly, or the column exports
        /// empty.
        /// </summary>
        protected override string[] CsvColumns => new[] { "SafeDepositInstitution", "SafeDepositAddress", "SafeDepositBoxNumber", "SafeDepositCustomerServiceNumber", "SafeDepositPasscode" };
    }
}
