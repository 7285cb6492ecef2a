/*
 * Keeps one registry of data-entry type descriptors and offers helpers built on it for data-entry
 * connections. The static constructor fills the registry once through Load. Find, IsSupported and
 * GetEnabledClipboardCustomAction scan it in registration order. CleanUpMultiEntries resets the
 * fields of every type the entry no longer carries, and GetDefaultAction turns the entry's or the
 * global default action into an open mode, using GetDataEntryDisplayMode. The Touch methods write
 * audit log entries through LogManager and return early when the connection is null.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DataEntryConnectionTypeManager
    {

        /// <summary>
        /// Registration order matters: Find returns the first descriptor that matches, and
        /// GetEnabledClipboardCustomAction returns actions in this order. The list is written only
        /// by Load and never handed out directly.
        /// </summary>
        private static readonly List<DataEntryConnectionTypeDescriptor> descriptors;

        /// <summary>
        /// Runs once, before the first use of any member. The list must exist before Load runs,
        /// because Load adds to it.
        /// </summary>
        static DataEntryConnectionTypeManager()
        {
            descriptors = new List<DataEntryConnectionTypeDescriptor>();

            Load();
        }

        /// <summary>
        /// ToArray builds a new array on each call, so callers can't add to or remove from the
        /// registry. The descriptor objects in it are still the shared instances.
        /// </summary>
        public static DataEntryConnectionTypeDescriptor[] Descriptors => descriptors.ToArray();

        /// <summary>
        /// Builds a data-entry connection through ConnectionManager and gives it exactly one type,
        /// with an empty subtype. Find also treats a null subtype as empty.
        /// </summary>
        public static Connection CreateConnection(DataEntryConnectionType connectionType)
        {
            var connection = ConnectionManager.CreateConnectionInstance(ConnectionType.DataEntry, false,true);
            connection.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo(connectionType, string.Empty));

            return connection;
        }

        /// <summary>
        /// Checks each type that has a block below. When no entry in ConnectionTypeInfos has that
        /// type, the type's fields go back to defaults. The defaults are not always blank: ports,
        /// OTP settings, license count and the browser-extension flags get set values. Fields of
        /// types present on the entry are left untouched, so an entry that is both Web and
        /// Credential keeps both groups.
        /// </summary>
        public static void CleanUpMultiEntries(Connection connection)
        {
            // All returns true on an empty sequence, so an entry with no type infos has every
            // group below reset.
            if(connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Alarm))
            {
                // Alarms, DoorCodes and Others are reset to null. SoftwareContacts and
                // CustomAutoFillHtmlItems are reset to empty arrays instead.
                connection.DataEntry.Alarms = null;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.ApplicationSendKey))
            {
                connection.DataEntry.ApplicationSendKeyPath = string.Empty;
                connection.DataEntry.ApplicationSendKeyWindowTitle = string.Empty;
                connection.DataEntry.ApplicationSendKeyUsername = string.Empty;
                connection.DataEntry.ApplicationSendKeyPassword = string.Empty;
                // The send-key delay goes back to 0 along with the blank path, window title and
                // credentials.
                connection.DataEntry.ApplicationSendKeyDelay = 0;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Bank))
            {
                connection.DataEntry.BankAccountNumber = string.Empty;
                connection.DataEntry.BankAccountAddress = string.Empty;
                connection.DataEntry.BankContact = string.Empty;
                connection.DataEntry.BankName = string.Empty;
                connection.DataEntry.BankPhone = string.Empty;
                connection.DataEntry.BankRoutingNumber = string.Empty;
                connection.DataEntry.BankPin = string.Empty;
                connection.DataEntry.BankAccountType = string.Empty;
                connection.DataEntry.BankBranch = string.Empty;
                connection.DataEntry.BankSWIFT = string.Empty;
                connection.DataEntry.BankAccountOwner = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Credential))
            {
                connection.DataEntry.UserName = string.Empty;
                connection.DataEntry.Domain = string.Empty;
                connection.DataEntry.Password = string.Empty;
                // The browser-extension flag is reset to true, not false, so a cleared credential
                // group matches its default state rather than a disabled one.
                connection.DataEntry.EnableWebBrowserExtension = true;
                connection.DataEntry.WebFormIdHtmlElementName = string.Empty;
                connection.DataEntry.PasswordHtmlElementName = string.Empty;
                connection.DataEntry.UsernameHtmlElementName = string.Empty;
                connection.DataEntry.OTPHtmlElementName = string.Empty;
                connection.DataEntry.DomainHtmlElementName = string.Empty;
                connection.DataEntry.SubmitHtmlElementName = string.Empty;
                connection.DataEntry.BrowserApplication = WebBrowserApplication.Default;

            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.CreditCard))
            {
                connection.DataEntry.CreditCardOwner = string.Empty;
                connection.DataEntry.CreditCardNumber = string.Empty;
                connection.DataEntry.CreditCardSecurity = string.Empty;
                connection.DataEntry.CreditCardExpirationMonth = string.Empty;
                connection.DataEntry.CreditCardExpirationYear = string.Empty;
                connection.DataEntry.CreditCardType = string.Empty;
                connection.DataEntry.CreditCardPin = string.Empty;
                connection.DataEntry.CreditCardValidFromMonth = string.Empty;
                connection.DataEntry.CreditCardValidFromYear = string.Empty;
                connection.DataEntry.CreditCardIssuingBank = string.Empty;
                connection.DataEntry.CreditCardCustomerServicePhone = string.Empty;
                connection.DataEntry.CreditCardInternationalServicePhone = string.Empty;
                connection.DataEntry.CreditCardPassword = string.Empty;
                connection.DataEntry.CreditCardVerifiedBy = string.Empty;
                connection.DataEntry.CreditCardSecureCode = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.CryptocurrencyStorage))
            {
                // The nested CryptocurrencyStorage object is cleared member by member, not
                // replaced. It must already be non-null here, or this line throws.
                connection.DataEntry.CryptocurrencyStorage.PrivateKey = string.Empty;
                connection.DataEntry.CryptocurrencyStorage.PublicAddress = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.DoorCode))
            {
                connection.DataEntry.DoorCodes = null;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.DriverLicense))
            {
                // The single-string wallet types (driver license, membership, social security
                // number, secure note) each clear only their one field.
                connection.DataEntry.WalletDriverLicense = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.EmailAccount))
            {
                // The mail ports are reset to the usual plain-text defaults (IMAP 143, POP3 110,
                // SMTP 25) with SSL off, not to 0.
                connection.DataEntry.EmailIMAPAuthentication = EmailAuthenticationType.None;
                connection.DataEntry.EmailIMAPPassword = string.Empty;
                connection.DataEntry.EmailIMAPHostName = string.Empty;
                connection.DataEntry.EmailIMAPPort = 143;
                connection.DataEntry.EmailIMAPSSL = false;
                connection.DataEntry.EmailIMAPUserName = string.Empty;
                connection.DataEntry.EmailPOP3Authentication = EmailAuthenticationType.None;
                connection.DataEntry.EmailPOP3Password = string.Empty;
                connection.DataEntry.EmailPOP3HostName = string.Empty;
                connection.DataEntry.EmailPOP3Port = 110;
                connection.DataEntry.EmailPOP3SSL = false;
                connection.DataEntry.EmailPOP3UserName = string.Empty;
                connection.DataEntry.EmailSMTPAuthentication = EmailAuthenticationType.None;
                connection.DataEntry.EmailSMTPPassword = string.Empty;
                connection.DataEntry.EmailSMTPHostName = string.Empty;
                connection.DataEntry.EmailSMTPPort = 25;
                connection.DataEntry.EmailSMTPSSL = false;
                connection.DataEntry.EmailSMTPUserName = string.Empty;
                connection.DataEntry.EmailSMIME = false;
                connection.DataEntry.EmailSMTPRequiresAuthentication = false;
                connection.DataEntry.EmailSMTPUseSamesAsIncoming = false;
                connection.DataEntry.EmailYourName = string.Empty;
                connection.DataEntry.Email = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Membership))
            {
                connection.DataEntry.WalletMembership = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Other))
            {
                connection.DataEntry.Others = null;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Passport))
            {
                // Gender goes back to its None value rather than to an empty string.
                connection.DataEntry.PassportGender = Gender.None;
                connection.DataEntry.PassportCountryCode = string.Empty;
                connection.DataEntry.PassportFirstName = string.Empty;
                connection.DataEntry.PassportLastName = string.Empty;
                connection.DataEntry.PassportMiddleName = string.Empty;
                connection.DataEntry.PassportNumber = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.SafeDeposit))
            {
                connection.DataEntry.SafeDepositInstitution = string.Empty;
                connection.DataEntry.SafeDepositAddress = string.Empty;
                connection.DataEntry.SafeDepositBoxNumber = string.Empty;
                connection.DataEntry.SafeDepositCustomerServiceNumber = string.Empty;
                connection.DataEntry.SafeDepositPasscode = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.SecureNote))
            {
                connection.DataEntry.SecureNoteRtf = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.SocialSecurityNumber))
            {
                connection.DataEntry.WalletSocialSecurityNumber = string.Empty;
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Software))
            {
                connection.DataEntry.Software = string.Empty;
                connection.DataEntry.SoftwareVersion = string.Empty;
                connection.DataEntry.SoftwareBuild = string.Empty;
                connection.DataEntry.SoftwareUserName = string.Empty;
                connection.DataEntry.SoftwareSerials = string.Empty;
                connection.DataEntry.SoftwareEmail = string.Empty;
                connection.DataEntry.SoftwareLanguage = string.Empty;
                connection.DataEntry.SoftwareManufacturer = string.Empty;
                connection.DataEntry.SoftwareSupplier = string.Empty;
                connection.DataEntry.SoftwareIsSubscription = false;
                connection.DataEntry.SoftwareIsAutomaticRenewal = false;
                // The license count is reset to 1, not 0, while the purchase and expiration values
                // become null.
                connection.DataEntry.SoftwareLicenseCount = 1;
                connection.DataEntry.SoftwarePurchase = null;
                connection.DataEntry.SoftwareExpiration = null;
                connection.DataEntry.SoftwareHidden = DefaultBoolean.None;
                connection.DataEntry.SoftwareLicensePortal = string.Empty;
                // Array.Empty returns a shared empty instance, so an empty contact list here is
                // not a fresh array.
                connection.DataEntry.SoftwareContacts = Array.Empty<SoftwareContactItem>();
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Web))
            {
                connection.DataEntry.WebUserName = string.Empty;
                connection.DataEntry.WebDomain = string.Empty;
                connection.DataEntry.WebPassword = string.Empty;
                connection.DataEntry.WebEnableWebBrowserExtension = true;
                connection.DataEntry.WebBrowserExtensionMode = WebBrowserExtensionMode.Full;
                // The credential link is cleared with the Web group, not with the Credential
                // group.
                connection.DataEntry.CredentialConnectionID = string.Empty;
                connection.DataEntry.WebPasswordHtmlElementName = string.Empty;
                connection.DataEntry.WebOTPHtmlElementName = string.Empty;
                connection.DataEntry.WebUsernameHtmlElementName = string.Empty;
                connection.DataEntry.WebBrowserApplication = WebBrowserApplication.Default;
                connection.DataEntry.WebSubmitHtmlElementName = string.Empty;
                connection.DataEntry.WebDomainHtmlElementName = string.Empty;
                connection.DataEntry.WebOTPAccount = string.Empty;
                connection.DataEntry.WebOTPApplication = string.Empty;
                connection.DataEntry.WebOTPKey = string.Empty;
                // The OTP settings go back to a 30-second step, six digits and SHA1, the common
                // time-based OTP defaults, instead of being blanked.
                connection.DataEntry.WebOTPTimeStep = 30;
                connection.DataEntry.WebOTPCodeSize = OTPCodeSize.Six;
                connection.DataEntry.WebOTPHashAlgorithm = OTPHashAlgorithm.SHA1;
                connection.DataEntry.WebOTPCredentialId = string.Empty;
                connection.DataEntry.WebOTPPrivateVaultSearchString = string.Empty;
                // Recovery codes live on MetaInformation, so Web cleanup also reaches outside
                // DataEntry.
                connection.MetaInformation.OTPRecoveryCodes = null;
                // All five security question and answer pairs belong to the Web group, and a
                // Credential-only entry loses them too.
                connection.DataEntry.SecurityQuestion1 = string.Empty;
                connection.DataEntry.SecurityQuestion2 = string.Empty;
                connection.DataEntry.SecurityQuestion3 = string.Empty;
                connection.DataEntry.SecurityQuestion4 = string.Empty;
                connection.DataEntry.SecurityQuestion5 = string.Empty;
                connection.DataEntry.SecurityAnswer1 = string.Empty;
                connection.DataEntry.SecurityAnswer2 = string.Empty;
                connection.DataEntry.SecurityAnswer3 = string.Empty;
                connection.DataEntry.SecurityAnswer4 = string.Empty;
                connection.DataEntry.SecurityAnswer5 = string.Empty;
                connection.DataEntry.CustomAutoFillHtmlItems = Array.Empty<WebCustomAutoFillHtmlItem>();
            }
            if (connection.DataEntry.ConnectionTypeInfos.All(c => c.DataEntryConnectionType != DataEntryConnectionType.Wifi))
            {
                connection.DataEntry.WifiBaseStationName = string.Empty;
                connection.DataEntry.WifiBaseStationPassword = string.Empty;
                connection.DataEntry.WifiServerIpAddress = string.Empty;
                connection.DataEntry.WifiAirPortId = string.Empty;
                connection.DataEntry.WifiNetworkName = string.Empty;
                // Wireless security goes back to its None value while the Wi-Fi texts are blanked.
                connection.DataEntry.WifiWirelessSecurity = WifiSecurity.None;
                connection.DataEntry.WifiWirelessNetworkPassword = string.Empty;
                connection.DataEntry.WifiAttachedStoragePassword = string.Empty;
                connection.DataEntry.WifiSupportPhoneNumber = string.Empty;
            }
        }

        /// <summary>
        /// A null subtype is changed to empty before the scan, so Find(Web, null) and Find(Web, "")
        /// ask each descriptor the same question. The loop stops at the first descriptor whose
        /// IsOfType accepts the pair. It returns null when none does, and IsSupported relies on
        /// that.
        /// </summary>
        public static DataEntryConnectionTypeDescriptor Find(DataEntryConnectionType connectionType, string connectionSubType)
        {
            if (connectionSubType == null)
                connectionSubType = string.Empty;

            foreach (var descriptor in descriptors)
            {
                if (descriptor.IsOfType(connectionType, connectionSubType))
                    return descriptor;
            }
            return null;
        }

        /// <summary>
        /// Embedded and Tab pass through unchanged. Every other display mode becomes Embedded, so
        /// callers comparing against Embedded see View only for Tab.
        /// </summary>
        public static ConnectionDisplayMode GetDataEntryDisplayMode(ConnectionDisplayMode displayMode)
        {
            if (displayMode == ConnectionDisplayMode.Embedded)
            {
                return displayMode;
            }
            else if (displayMode == ConnectionDisplayMode.Tab)
            {
                return displayMode;
            }
            else
            {
                return ConnectionDisplayMode.Embedded;
            }
        }

        /// <summary>
        /// A null connection gives None. An entry action of NotSpecified is replaced by the global
        /// option, which may itself be NotSpecified. The ApplicationSendKey check comes before
        /// everything else, so such entries always open in View. Next, the three associated-style
        /// actions need a Web or Credential type and a non-empty UrlMain. For example, a Credential
        /// entry with action Embedded and an empty UrlMain returns None before the switch.
        /// </summary>
        public static OpenConnectionMode GetDefaultAction(Connection connection)
        {
            if (connection == null)
            {
                return OpenConnectionMode.None;
            }

            var action = connection.DataEntry.DefaultAction;

            if (action == DefaultEntryAction.NotSpecified)
            {
                action = OptionManager.Options.DefaultDataEntryAction;
            }

            // This check is placed before the URL guard, so a send-key entry gets View even
            // without a URL or a Web type.
            if (connection.DataEntry.HasType(DataEntryConnectionType.ApplicationSendKey))
            {
                return OpenConnectionMode.View;
            }

            if ((action == DefaultEntryAction.Associated || action == DefaultEntryAction.AssociatedView || action == DefaultEntryAction.Embedded)
                && ((!connection.DataEntry.HasType(DataEntryConnectionType.Web) && !connection.DataEntry.HasType(DataEntryConnectionType.Credential)) 
                    || string.IsNullOrEmpty(connection.DataEntry.UrlMain)))
            {
                return OpenConnectionMode.None;
            }

            switch (action)
            {
                // Reached only when both the entry and the global option are NotSpecified. Here
                // only a Web type counts, not Credential, and UrlMain must be non-empty.
                case DefaultEntryAction.NotSpecified:
                    {
                        if (connection.DataEntry.HasType(DataEntryConnectionType.Web) && !string.IsNullOrEmpty(connection.DataEntry.UrlMain))
                        {
                            if (GetDataEntryDisplayMode(connection.DisplayMode) == ConnectionDisplayMode.Embedded)
                            {
                                return OpenConnectionMode.Embedded;
                            }
                            else
                            {
                                return OpenConnectionMode.View;
                            }
                        }
                        return OpenConnectionMode.None;
                    }

                // The guard above has already ensured a URL and a Web or Credential type. A Tab
                // display mode gives View, and any other mode gives Embedded.
                case DefaultEntryAction.AssociatedView:
                    {
                        if (GetDataEntryDisplayMode(connection.DisplayMode) == ConnectionDisplayMode.Embedded)
                        {
                            return OpenConnectionMode.Embedded;
                        }
                        else
                        {
                            return OpenConnectionMode.View;
                        }
                    }
                // Opens embedded whatever the connection's display mode is.
                case DefaultEntryAction.Embedded:
                    {
                        return OpenConnectionMode.Embedded;
                    }
                case DefaultEntryAction.OneTimePassword:
                    {
                        return OpenConnectionMode.OneTimePassword;
                    }
                // Associated always opens in View, unlike AssociatedView, which checks the display
                // mode.
                case DefaultEntryAction.Associated:
                    {
                        return OpenConnectionMode.View;
                    }
                case DefaultEntryAction.Password:
                    {
                        return OpenConnectionMode.Password;
                    }
                case DefaultEntryAction.UserName:
                    {
                        return OpenConnectionMode.UserName;
                    }
                // The Serial action maps to the copy-serial mode. The Password, UserName and
                // OneTimePassword actions map one-to-one in the same way.
                case DefaultEntryAction.Serial:
                    {
                        return OpenConnectionMode.CopySerial;
                    }
            }

            // Actions with no case above, such as a value added to the enum later, give None.
            return OpenConnectionMode.None;
        }

        /// <summary>
        /// Every descriptor's clipboard actions are tested against this connection, not only those
        /// for types the entry carries, so IsEnabled alone decides. The result is in descriptor
        /// order and then action order, and it is an empty array when nothing is enabled.
        /// </summary>
        public static ConnectionCustomAction[] GetEnabledClipboardCustomAction(Connection connection)
        {
            List<ConnectionCustomAction> actions = new List<ConnectionCustomAction>();
            foreach (var descriptor in descriptors)
            {
                foreach(var action in descriptor.ClipboardCustomActions)
                {
                    if (action.IsEnabled(connection))
                    {
                        actions.Add(action);
                    }
                }
            }

            return actions.ToArray();
        }

        /// <summary>
        /// Passes the call to ConnectionBusinessHelper. GetHostWithPort relies on this method too.
        /// </summary>
        public static string GetHost(Connection connection, bool resolve = false)
        {
            return ConnectionBusinessHelper.GetDataEntryHost(connection);
        }

        public static string GetHostDomain(Connection connection)
        {
            return ConnectionBusinessHelper.GetDataEntryHostDomain(connection);
        }

        public static string GetHostPassword(Connection connection)
        {
            return ConnectionBusinessHelper.GetDataEntryHostPassword(connection);
        }

        /// <summary>
        /// Returns 0 for every connection, whatever its type or data.
        /// </summary>
        public static int GetHostPort(Connection connection)
        {
         
            return 0;
        }

        public static string GetHostUserName(Connection connection)
        {
            return ConnectionBusinessHelper.GetDataEntryHostUserName(connection);
        }

        /// <summary>
        /// Gives the host alone, with no port suffix, which is consistent with GetHostPort
        /// returning 0.
        /// </summary>
        public static string GetHostWithPort(Connection connection)
        {
            return GetHost(connection);
        }

        /// <summary>
        /// Joins the string form of ConnectionType.DataEntry, the type's enum name and the subtype,
        /// with no separator. A null subtype adds nothing. For example, Web with an empty subtype
        /// ends in "Web".
        /// </summary>
        public static string GetTypeID(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return ConnectionType.DataEntry + connectionType.ToString() + connectionSubType;
        }

        /// <summary>
        /// The null check and the ConnectionType check come first so that DataEntry is read only on
        /// data-entry connections. Any other connection kind gives false.
        /// </summary>
        public static bool HasType(Connection connection, DataEntryConnectionType dataEntryConnectionType)
        {
            if (connection == null)
                return false;

            if (connection.ConnectionType != ConnectionType.DataEntry)
                return false;

            return connection.DataEntry.HasType(dataEntryConnectionType);
        }

        /// <summary>
        /// Every type info must be supported, and a single unsupported one gives false. An entry
        /// with no type infos gives true, because the loop never runs.
        /// </summary>
        public static bool IsSupported(DataEntryConnection connection)
        {
            foreach (DataEntryConnectionTypeInfo info in connection.ConnectionTypes)
            {
                if (!IsSupported(info.DataEntryConnectionType, info.SubConnectionType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A type/subtype pair that no registered descriptor accepts is unsupported and never
        /// reaches SupportManager.
        /// </summary>
        public static bool IsSupported(DataEntryConnectionType type, string subType)
        {
            DataEntryConnectionTypeDescriptor descriptor = Find(type, subType);
            if (descriptor == null)
                return false;

            return SupportManager.IsSupported(descriptor);
        }

        /// <summary>
        /// Logs that login credentials were supplied to a web page, under the PasswordViewed
        /// category.
        /// </summary>
        public static void SuppliedLoginCredentials(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_SuppliedUsernamePasswordToWebLogin, prompt, ConnectionLogMessage.PasswordViewed);
        }

        /// <summary>
        /// Logs that the connection string was viewed or copied, under its own log category.
        /// </summary>
        public static void TouchCopyConnectionString(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.ConnectionLogMessage_ConnectionStringViewed, prompt, ConnectionLogMessage.ConnectionStringViewed);
        }

        /// <summary>
        /// The label is formatted into the resource message. The category defaults to
        /// CopyCustomData, but callers can pass a different category and the acting user name.
        /// </summary>
        public static void TouchCopyCustomData(Connection connection, string customDataLabel, OpenSessionComment prompt = null, ConnectionLogMessage logMessage = ConnectionLogMessage.CopyCustomData, string username = null)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, string.Format(BusinessResources.LogMessage_CopiedXToClipboard, customDataLabel), prompt, logMessage, username);
        }

        /// <summary>
        /// When a description is given, it is added in brackets. For example, "Admin" turns the
        /// message into message + " [Admin]". An empty or null description leaves the message as it
        /// is. The name, one-time password, password, user name and view-password methods below
        /// build their messages the same way.
        /// </summary>
        public static void TouchCopyDomain(Connection connection, OpenSessionComment prompt, string description, string username = null)
        {
            if (connection == null)
                return;

            string message = BusinessResources.LogMessage_CopiedDomainToClipboard;
            if (!string.IsNullOrEmpty(description))
                message += string.Format(" [{0}]", description);

            LogManager.LogConnectionViewed(connection, message, prompt, ConnectionLogMessage.CopyCustomField, username);
        }

        /// <summary>
        /// Logged under the CopyUserName category, the same one used for copying a user name.
        /// </summary>
        public static void TouchCopyName(Connection connection, OpenSessionComment prompt, string description, string username = null)
        {
            if (connection == null)
                return;

            string message = BusinessResources.LogMessage_CopiedNameToClipboard;
            if (!string.IsNullOrEmpty(description))
                message += string.Format(" [{0}]", description);

            LogManager.LogConnectionViewed(connection, message, prompt, ConnectionLogMessage.CopyUserName, username);
        }

        public static void TouchCopyOneTimePassword(Connection connection, OpenSessionComment prompt, string description, string username = null)
        {
            if (connection == null)
                return;

            string message = BusinessResources.LogMessage_CopiedOneTimePasswordToClipboard;
            if (!string.IsNullOrEmpty(description))
                message += string.Format(" [{0}]", description);

            LogManager.LogConnectionViewed(connection, message, prompt, ConnectionLogMessage.CopyOneTimePassword, username);
        }

        /// <summary>
        /// Copying a password is logged under PasswordViewed, the same category as viewing it.
        /// </summary>
        public static void TouchCopyPassword(Connection connection, OpenSessionComment prompt, string description, string username = null)
        {
            if (connection == null)
                return;

            string message = BusinessResources.LogMessage_CopiedPasswordToClipboard;
            if (!string.IsNullOrEmpty(description))
                message += string.Format(" [{0}]", description);

            LogManager.LogConnectionViewed(connection, message, prompt, ConnectionLogMessage.PasswordViewed, username);
        }

        /// <summary>
        /// Serial copies use the general CopyCustomData category, not a serial-specific one.
        /// </summary>
        public static void TouchCopySerial(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_CopiedSerialToClipboard, prompt, ConnectionLogMessage.CopyCustomData);
        }

        /// <summary>
        /// Logged under CopyUserName. Only the connection, message, prompt, category and user name
        /// reach the log.
        /// </summary>
        public static void TouchCopyUserName(Connection connection, OpenSessionComment prompt, string description, ConnectionEngine engine, string username = null)
        {
            if (connection == null)
                return;

            string message = BusinessResources.LogMessage_CopiedUsernameToClipboard;
            if (!string.IsNullOrEmpty(description))
                message += string.Format(" [{0}]", description);

            LogManager.LogConnectionViewed(connection, message, prompt, ConnectionLogMessage.CopyUserName, username);
        }

        /// <summary>
        /// The log entry is written against the credential entry, not the connection that used it.
        /// The message names the using connection and the localized destination. Nothing is logged
        /// when both are the same entry, compared by ID.
        /// </summary>
        public static void TouchCredentialUsed(Connection credential, Connection connection, CredentialRepositoryDestination destination)
        {
            if (connection == null)
                return;

            if (credential.ID == connection.ID)
                return;

            LogManager.LogConnectionInformation(new LogConnectionInformationInfo(credential, ConnectionManager.DataSourceID, credential.RepositoryID, string.Format(BusinessResources.LogMessage_UsedByConnectionXDestinationY, connection.Name, LocalizationManager.GetEnumText(destination))), true);
        }

        /// <summary>
        /// Logs that a typing macro ran for this connection, under its own category.
        /// </summary>
        public static void TouchExecuteTypingMacro(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.ConnectionLogMessage_TypingMacroExecuted, prompt, ConnectionLogMessage.ExecuteTypingMacro);
        }

        /// <summary>
        /// Logs that the username and password were used for a login, under the CopyCustomData
        /// category.
        /// </summary>
        public static void TouchLoginCredentials(Connection connection, OpenSessionComment prompt)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_UsedUsernamePasswordForLogin, prompt, ConnectionLogMessage.CopyCustomData);
        }

        /// <summary>
        /// The three PowerShell read methods pass no prompt, since there is no session comment to
        /// record. Each uses the category that matches the field read.
        /// </summary>
        public static void TouchRDMGetDomain(Connection connection)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_DomainWasReadInPowerShell, null, ConnectionLogMessage.CopyCustomData);
        }

        public static void TouchRDMGetPassword(Connection connection)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_PasswordWasReadInPowerShell, null, ConnectionLogMessage.PasswordViewed);
        }

        public static void TouchRDMGetUserName(Connection connection)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.LogMessage_UsernameWasReadInPowerShell, null, ConnectionLogMessage.CopyUserName);
        }

        /// <summary>
        /// The description defaults to "", so a call without one logs the bare message with no
        /// bracket suffix.
        /// </summary>
        public static void TouchViewPassword(Connection connection, OpenSessionComment prompt = null, string description = "", string username = null)
        {
            if (connection == null)
                return;

            string message = BusinessResources.ConnectionLogMessage_PasswordViewed;
            if (!string.IsNullOrEmpty(description))
                message += string.Format(" [{0}]", description);

            LogManager.LogConnectionViewed(connection, message, prompt, ConnectionLogMessage.PasswordViewed, username);
        }

        /// <summary>
        /// Logs a sensitive-data view. The prompt is optional and defaults to null.
        /// </summary>
        public static void TouchViewSensitiveData(Connection connection, OpenSessionComment prompt = null)
        {
            if (connection == null)
                return;

            LogManager.LogConnectionViewed(connection, BusinessResources.ConnectionLogMessage_SensitiveDataViewed, prompt, ConnectionLogMessage.SensitiveDataViewed);
        }

        /// <summary>
        /// Called only from the static constructor. Calling it again would add every descriptor a
        /// second time, and GetEnabledClipboardCustomAction would then return each action twice.
        /// Moving an entry changes which descriptor Find picks first when several could accept a
        /// type.
        /// </summary>
        private static void Load()
        {
            descriptors.Add(new DataEntryAlarmConnectionTypeDescriptor());
            descriptors.Add(new DataEntryCreditCardConnectionTypeDescriptor());
            descriptors.Add(new DataEntryCredentialConnectionTypeDescriptor());
            descriptors.Add(new DataEntryOtherConnectionTypeDescriptor());
            descriptors.Add(new DataEntryBankConnectionTypeDescriptor());
            descriptors.Add(new DataEntryEmailAccountConnectionTypeDescriptor());
            descriptors.Add(new DataEntryPassportConnectionTypeDescriptor());
            descriptors.Add(new DataEntrySafeDepositConnectionTypeDescriptor());
            descriptors.Add(new DataEntrySecureNoteConnectionTypeDescriptor());
            descriptors.Add(new DataEntryWebConnectionTypeDescriptor());
            descriptors.Add(new DataEntrySoftwareConnectionTypeDescriptor());
            descriptors.Add(new DataEntryDriverLicenseConnectionTypeDescriptor());
            descriptors.Add(new DataEntrySocialSecurityNumberConnectionTypeDescriptor());
            descriptors.Add(new DataEntryMembershipConnectionTypeDescriptor());
            descriptors.Add(new DataEntryWifiConnectionTypeDescriptor());
            descriptors.Add(new DataEntryApplicationSendKeyConnectionTypeDescriptor());
            descriptors.Add(new DataEntryCryptoColdStorageConnectionTypeDescriptor());
            descriptors.Add(new DataEntryDoorCodeConnectionTypeDescriptor());
            descriptors.Add(new DataEntryITAssetConnectionTypeDescriptor());
            descriptors.Add(new DataEntryVehicleConnectionTypeDescriptor());
            descriptors.Add(new DataEntryIPListConnectionTypeDescriptor());
            descriptors.Add(new DataEntryFireArmConnectionTypeDescriptor());
            descriptors.Add(new DataEntryInsuranceNumberConnectionTypeDescriptor());
        }
    }
}
