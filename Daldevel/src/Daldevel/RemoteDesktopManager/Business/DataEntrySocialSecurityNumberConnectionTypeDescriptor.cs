/*
 * Social security number kind. It exports only WalletSocialSecurityNumber, a single column read by
 * property name, giving one CSV row.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: social security number.
    /// </summary>
    public class DataEntrySocialSecurityNumberConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.SocialSecurityNumber;

        protected override string[] CsvColumns => new[] { "WalletSocialSecurityNumber" };
    }
}
