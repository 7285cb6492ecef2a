/*
 * Membership card kind. It exports only the WalletMembership text, as a single column giving one
 * CSV row.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: membership card.
    /// </summary>
    public class DataEntryMembershipConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Membership;

        protected override string[] CsvColumns => new[] { "WalletMembership" };
    }
}
