/*
 * Holds every field of every data-entry kind on one XML-serialisable object, plus the list of
 * kinds the entry currently has. Each kind's descriptor picks its own fields out of this bag by
 * property name through reflection, so renaming a property here silently turns that descriptor's
 * column into an empty string. The kinds are kept in one private list that is exposed twice: as a
 * live list for code, and as an array copy that XmlSerializer reads and writes. Most string fields
 * start as empty strings, but the three item lists start as null.
 */
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The fields of a data entry (<see cref="Connection.DataEntry"/>). One entry can be of several
    /// kinds at once (credential, web, bank, ...); each kind uses its own group of fields.
    /// </summary>
    [Serializable]
    public class DataEntryConnection
    {
        /// <summary>
        /// Backing list for both kind properties. The ConnectionTypeInfos setter replaces it with a
        /// new list, so a reference taken earlier from ConnectionTypes stops seeing the entry's
        /// kinds after deserialisation or assignment.
        /// </summary>
        private List<DataEntryConnectionTypeInfo> connectionTypes = new List<DataEntryConnectionTypeInfo>();

        /// <summary>The kinds of the entry.</summary>
        [XmlIgnore]
        public List<DataEntryConnectionTypeInfo> ConnectionTypes => connectionTypes;

        /// <summary>The kinds of the entry as serialised.</summary>
        public DataEntryConnectionTypeInfo[] ConnectionTypeInfos
        {
            // Returns a fresh array each time, so writing into the returned array does not change
            // the entry's kinds. ConnectionTypes is marked XmlIgnore, so this is the only property
            // through which the kinds are serialised.
            get => connectionTypes.ToArray();
            // A null array gives an empty list rather than a null field. The values are copied
            // into a new list, so later changes to the given array are not seen.
            set => connectionTypes = new List<DataEntryConnectionTypeInfo>(value ?? Array.Empty<DataEntryConnectionTypeInfo>());
        }

        /// <summary>
        /// Compares only the kind and ignores the sub type. An entry with no kinds returns false.
        /// </summary>
        public bool HasType(DataEntryConnectionType dataEntryConnectionType)
        {
            return connectionTypes.Any(t => t.DataEntryConnectionType == dataEntryConnectionType);
        }

        /// <summary>The kind shared by all of the entry's kinds; null when it has none or kinds that differ.</summary>
        public DataEntryConnectionType? CommonConnectionType()
        {
            // Distinct drops sub types first, so [Web/"a", Web/"b"] becomes [Web] and yields Web.
            // [Web, Bank] gives two types and null, and an empty kind list gives zero types and
            // also null.
            var types = connectionTypes.Select(t => t.DataEntryConnectionType).Distinct().ToArray();
            return types.Length == 1 ? types[0] : null;
        }

        /// <summary>
        /// Starts as null, unlike most fields. The alarm descriptor treats null as an empty array,
        /// so an entry without alarms exports no alarm rows. The same holds for DoorCodes and
        /// Others.
        /// </summary>
        public DataEntryItem[] Alarms { get; set; }

        /// <summary>
        /// Exported as text by the send-key kind; an unset delay exports as "0".
        /// </summary>
        public int ApplicationSendKeyDelay { get; set; }

        public string ApplicationSendKeyPassword { get; set; } = string.Empty;

        public string ApplicationSendKeyPath { get; set; } = string.Empty;

        public string ApplicationSendKeyUsername { get; set; } = string.Empty;

        public string ApplicationSendKeyWindowTitle { get; set; } = string.Empty;

        public string BankAccountAddress { get; set; } = string.Empty;

        public string BankAccountNumber { get; set; } = string.Empty;

        public string BankAccountOwner { get; set; } = string.Empty;

        public string BankAccountType { get; set; } = string.Empty;

        public string BankBranch { get; set; } = string.Empty;

        public string BankContact { get; set; } = string.Empty;

        public string BankName { get; set; } = string.Empty;

        public string BankPhone { get; set; } = string.Empty;

        public string BankPin { get; set; } = string.Empty;

        public string BankRoutingNumber { get; set; } = string.Empty;

        public string BankSWIFT { get; set; } = string.Empty;

        public WebBrowserApplication BrowserApplication { get; set; }

        /// <summary>
        /// The secure note kind exports this field, not SecureNote or SecureNoteRtf.
        /// </summary>
        public string ClearTextSecureNote { get; set; } = string.Empty;

        public string CredentialConnectionID { get; set; } = string.Empty;

        public string CreditCardCustomerServicePhone { get; set; } = string.Empty;

        public string CreditCardExpirationMonth { get; set; } = string.Empty;

        public string CreditCardExpirationYear { get; set; } = string.Empty;

        public string CreditCardInternationalServicePhone { get; set; } = string.Empty;

        public string CreditCardIssuingBank { get; set; } = string.Empty;

        public string CreditCardNumber { get; set; } = string.Empty;

        public string CreditCardOwner { get; set; } = string.Empty;

        public string CreditCardPassword { get; set; } = string.Empty;

        public string CreditCardPin { get; set; } = string.Empty;

        public string CreditCardSecureCode { get; set; } = string.Empty;

        public string CreditCardSecurity { get; set; } = string.Empty;

        public string CreditCardType { get; set; } = string.Empty;

        public string CreditCardValidFromMonth { get; set; } = string.Empty;

        public string CreditCardValidFromYear { get; set; } = string.Empty;

        public string CreditCardVerifiedBy { get; set; } = string.Empty;

        /// <summary>
        /// Created up front so the crypto kind's dotted columns always find an object. If it is set
        /// to null, those columns export as empty strings rather than failing.
        /// </summary>
        public CryptocurrencyStorage CryptocurrencyStorage { get; set; } = new CryptocurrencyStorage();

        /// <summary>
        /// Defaults to an empty array rather than null. No shown descriptor exports it.
        /// </summary>
        public WebCustomAutoFillHtmlItem[] CustomAutoFillHtmlItems { get; set; } = Array.Empty<WebCustomAutoFillHtmlItem>();

        public DefaultEntryAction DefaultAction { get; set; }

        public string Domain { get; set; } = string.Empty;

        public string DomainHtmlElementName { get; set; } = string.Empty;

        /// <summary>
        /// Null by default; the door code descriptor reads null as zero items.
        /// </summary>
        public DataEntryItem[] DoorCodes { get; set; }

        public string DownloadUrl { get; set; } = string.Empty;

        public string Email { get; set; } = string.Empty;

        public EmailAuthenticationType EmailIMAPAuthentication { get; set; }

        public string EmailIMAPHostName { get; set; } = string.Empty;

        public string EmailIMAPPassword { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 143, the standard plain IMAP port. The POP3 and SMTP ports below default to
        /// 110 and 25 in the same way, with SSL off.
        /// </summary>
        public int EmailIMAPPort { get; set; } = 143;

        public bool EmailIMAPSSL { get; set; }

        public string EmailIMAPUserName { get; set; } = string.Empty;

        public EmailAuthenticationType EmailPOP3Authentication { get; set; }

        public string EmailPOP3HostName { get; set; } = string.Empty;

        public string EmailPOP3Password { get; set; } = string.Empty;

        public int EmailPOP3Port { get; set; } = 110;

        public bool EmailPOP3SSL { get; set; }

        public string EmailPOP3UserName { get; set; } = string.Empty;

        public bool EmailSMIME { get; set; }

        public EmailAuthenticationType EmailSMTPAuthentication { get; set; }

        public string EmailSMTPHostName { get; set; } = string.Empty;

        public string EmailSMTPPassword { get; set; } = string.Empty;

        public int EmailSMTPPort { get; set; } = 25;

        public bool EmailSMTPRequiresAuthentication { get; set; }

        public bool EmailSMTPSSL { get; set; }

        public bool EmailSMTPUseSamesAsIncoming { get; set; }

        public string EmailSMTPUserName { get; set; } = string.Empty;

        public string EmailYourName { get; set; } = string.Empty;

        public string Employee { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to true, as does WebEnableWebBrowserExtension below; the two are separate
        /// properties.
        /// </summary>
        public bool EnableWebBrowserExtension { get; set; } = true;

        public string Host { get; set; } = string.Empty;

        /// <summary>
        /// Null by default; the Other descriptor exports one row per item and none when this is
        /// null.
        /// </summary>
        public DataEntryItem[] Others { get; set; }

        public string OTPHtmlElementName { get; set; } = string.Empty;

        public string PassportCountryCode { get; set; } = string.Empty;

        public string PassportFirstName { get; set; } = string.Empty;

        /// <summary>
        /// Exported through ToString, so the CSV holds the enum member name.
        /// </summary>
        public Gender PassportGender { get; set; }

        public string PassportLastName { get; set; } = string.Empty;

        public string PassportMiddleName { get; set; } = string.Empty;

        public string PassportNumber { get; set; } = string.Empty;

        /// <summary>
        /// Exported by the credential kind under the column "Password". The HTML export hides that
        /// column unless passwords are included.
        /// </summary>
        public string Password { get; set; } = string.Empty;

        public string PasswordHtmlElementName { get; set; } = string.Empty;

        public string SafeDepositAddress { get; set; } = string.Empty;

        public string SafeDepositBoxNumber { get; set; } = string.Empty;

        public string SafeDepositCustomerServiceNumber { get; set; } = string.Empty;

        public string SafeDepositInstitution { get; set; } = string.Empty;

        public string SafeDepositPasscode { get; set; } = string.Empty;

        public string SecureNote { get; set; } = string.Empty;

        public string SecureNoteRtf { get; set; } = string.Empty;

        public string SecurityAnswer1 { get; set; } = string.Empty;

        public string SecurityAnswer2 { get; set; } = string.Empty;

        public string SecurityAnswer3 { get; set; } = string.Empty;

        public string SecurityAnswer4 { get; set; } = string.Empty;

        public string SecurityAnswer5 { get; set; } = string.Empty;

        public string SecurityQuestion1 { get; set; } = string.Empty;

        public string SecurityQuestion2 { get; set; } = string.Empty;

        public string SecurityQuestion3 { get; set; } = string.Empty;

        public string SecurityQuestion4 { get; set; } = string.Empty;

        public string SecurityQuestion5 { get; set; } = string.Empty;

        public string Software { get; set; } = string.Empty;

        public string SoftwareBuild { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to an empty array and is not among the software kind's CSV columns.
        /// </summary>
        public SoftwareContactItem[] SoftwareContacts { get; set; } = Array.Empty<SoftwareContactItem>();

        public string SoftwareEmail { get; set; } = string.Empty;

        /// <summary>
        /// Nullable. A missing expiry exports as an empty string, while a set one uses
        /// DateTime.ToString.
        /// </summary>
        public DateTime? SoftwareExpiration { get; set; }

        public DefaultBoolean SoftwareHidden { get; set; }

        public bool SoftwareIsAutomaticRenewal { get; set; }

        public bool SoftwareIsSubscription { get; set; }

        public string SoftwareLanguage { get; set; } = string.Empty;

        /// <summary>
        /// Starts at 1, so a new software entry exports a count of "1".
        /// </summary>
        public int SoftwareLicenseCount { get; set; } = 1;

        public string SoftwareLicensePortal { get; set; } = string.Empty;

        public string SoftwareManufacturer { get; set; } = string.Empty;

        public DateTime? SoftwarePurchase { get; set; }

        public string SoftwareSerials { get; set; } = string.Empty;

        public string SoftwareSupplier { get; set; } = string.Empty;

        public string SoftwareUserName { get; set; } = string.Empty;

        public string SoftwareVersion { get; set; } = string.Empty;

        public string SubmitHtmlElementName { get; set; } = string.Empty;

        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// Both the credential and web kinds export UrlMain. Url above is not exported by any shown
        /// kind.
        /// </summary>
        public string UrlMain { get; set; } = string.Empty;

        /// <summary>
        /// The credential kind exports UserName, Domain and Password, while the web kind reads the
        /// separate WebUserName, WebDomain and WebPassword fields.
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        public string UsernameHtmlElementName { get; set; } = string.Empty;

        public string WalletDriverLicense { get; set; } = string.Empty;

        public string WalletMembership { get; set; } = string.Empty;

        public string WalletSocialSecurityNumber { get; set; } = string.Empty;

        public WebBrowserApplication WebBrowserApplication { get; set; }

        public WebBrowserExtensionMode WebBrowserExtensionMode { get; set; }

        public string WebDomain { get; set; } = string.Empty;

        public string WebDomainHtmlElementName { get; set; } = string.Empty;

        public bool WebEnableWebBrowserExtension { get; set; } = true;

        public string WebFormIdHtmlElementName { get; set; } = string.Empty;

        public string WebOTPAccount { get; set; } = string.Empty;

        public string WebOTPApplication { get; set; } = string.Empty;

        public OTPCodeSize WebOTPCodeSize { get; set; }

        public string WebOTPCredentialId { get; set; } = string.Empty;

        public OTPHashAlgorithm WebOTPHashAlgorithm { get; set; }

        public string WebOTPHtmlElementName { get; set; } = string.Empty;

        public string WebOTPKey { get; set; } = string.Empty;

        public string WebOTPPrivateVaultSearchString { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 30. Of the OTP settings, only WebOTPAccount is among the web kind's CSV
        /// columns.
        /// </summary>
        public int WebOTPTimeStep { get; set; } = 30;

        public string WebPassword { get; set; } = string.Empty;

        public string WebPasswordHtmlElementName { get; set; } = string.Empty;

        public string WebSubmitHtmlElementName { get; set; } = string.Empty;

        public string WebUserName { get; set; } = string.Empty;

        public string WebUsernameHtmlElementName { get; set; } = string.Empty;

        public string WifiAirPortId { get; set; } = string.Empty;

        public string WifiAttachedStoragePassword { get; set; } = string.Empty;

        public string WifiBaseStationName { get; set; } = string.Empty;

        public string WifiBaseStationPassword { get; set; } = string.Empty;

        public string WifiNetworkName { get; set; } = string.Empty;

        public string WifiServerIpAddress { get; set; } = string.Empty;

        public string WifiSupportPhoneNumber { get; set; } = string.Empty;

        public string WifiWirelessNetworkPassword { get; set; } = string.Empty;

        /// <summary>
        /// Exported by the Wi-Fi kind as the enum member's name.
        /// </summary>
        public WifiSecurity WifiWirelessSecurity { get; set; }
    }
}
