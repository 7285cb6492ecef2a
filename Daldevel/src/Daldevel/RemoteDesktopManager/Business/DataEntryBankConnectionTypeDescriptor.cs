/*
 * Bank-account kind. It exports eleven Bank fields of the entry as one CSV row, read by property
 * name.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: bank account.
    /// </summary>
    public class DataEntryBankConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Bank;

        /// <summary>
        /// The order here is the column order, and each string must match a DataEntryConnection
        /// property name exactly.
        /// </summary>
        protected override string[] CsvColumns => new[] { "BankName", "BankAccountNumber", "BankAccountType", "BankAccountOwner", "BankRoutingNumber", "BankSWIFT", "BankBranch", "BankPin", "BankPhone", "BankContact", "BankAccountAddress" };
    }
}
