/*
 * Credit-card kind. Nine CreditCard fields of the entry are exported as one CSV row, in the order
 * listed.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: credit card.
    /// </summary>
    public class DataEntryCreditCardConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.CreditCard;

        /// <summary>
        /// Each name must match a DataEntryConnection property; a name that matches nothing exports
        /// as an empty string.
        /// </summary>
        protected override string[] CsvColumns => new[] { "CreditCardOwner", "CreditCardNumber", "CreditCardType", "CreditCardExpirationMonth", "CreditCardExpirationYear", "CreditCardSecurity", "CreditCardPin", "CreditCardIssuingBank", "CreditCardCustomerServicePhone" };
    }
}
