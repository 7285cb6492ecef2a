/*
 * Answers whether a connection type, add-on or subtype is supported, and whether new items of a
 * type may be added, by looking descriptors up in lazily built static tables of flags. IsSupported
 * and IsAddSupport read the descriptor's TypeValue and look it up in the per-type table. For the
 * AddOn type they go on to parse SubType as a Guid and look that up in the per-add-on table. Each
 * table is built on first read by its builder under one shared lock, and the builder re-checks the
 * field so that concurrent first readers build it once. Only the builders write the tables, so
 * later reads take no lock.
 */
using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// All members are static and the class keeps no instance state, so every caller shares the
    /// same tables.
    /// </summary>
    public class SupportManager
    {
        /// <summary>
        /// One lock guards all three builders, so building one table waits for any other build that
        /// is in progress.
        /// </summary>
        private static readonly Object initializationLock = new Object();
        /// <summary>
        /// Keyed by add-on Guid and read only through SupportedAddOn, which builds it on first use.
        /// </summary>
        private static Dictionary<Guid, SupportedAction> supportedAddOn = null;
        /// <summary>
        /// Volatile so that a reader outside the lock sees true only after the writes that come
        /// before it; the builder sets it as its last step.
        /// </summary>
        private static volatile bool supportedAddOnBuilt = false;
        /// <summary>
        /// Keys are values from several type families (ConnectionType, ContactConnectionType,
        /// DocumentConnectionType and others) held as object, so lookups rely on each key's own
        /// Equals and GetHashCode.
        /// </summary>
        private static Dictionary<Object, SupportedAction> supportedDescriptor = null;
        private static volatile bool supportedDescriptorBuilt = false;
        /// <summary>
        /// Has no built flag: its getter tests the field for null, which is enough because the
        /// builder adds no entries after assigning it.
        /// </summary>
        private static Dictionary<string, bool> supportedSubTypes = null;

        /// <summary>
        /// Bit flags where AddEdit is 3, the OR of Add (1) and Edit (2), so AddEdit &amp; Add
        /// equals Add while Edit &amp; Add is 0.
        /// </summary>
        [Flags]
        private enum SupportedAction
        {
            None = 0,
            Add = 1,
            Edit = 2,
            AddEdit = 3,
        }

        /// <summary>
        /// The built flag is checked outside the lock; the builder re-checks inside it, so concurrent
        /// first calls build the table only once.
        /// </summary>
        private static Dictionary<Guid, SupportedAction> SupportedAddOn
        {
            get
            {
                // The flag is set only after the table is filled, so a thread that skips the lock
                // here never sees a table that is still being populated.
                if (!supportedAddOnBuilt)
                {
                    BuildSupportedAddOnDictionary();
                }
                // Once the builder returns, the field is non-null, whether this thread or another
                // one built it.
                return supportedAddOn;
            }
        }

        /// <summary>
        /// Uses the same check-then-build pattern as SupportedAddOn, applied to the per-type table.
        /// </summary>
        private static Dictionary<object, SupportedAction> SupportedDescriptor
        {
            get
            {
                if (!supportedDescriptorBuilt)
                {
                    BuildSupportedDescriptorDictonary();
                }
                return supportedDescriptor;
            }
        }
        
        private static Dictionary<string, bool> SupportedSubTypes
        {
            get
            {
                // A null field means the table is not built yet; once assigned it never returns to
                // null.
                if (supportedSubTypes == null)
                {
                    BuildSupportedSubTypes();
                }
                return supportedSubTypes;
            }
        }

        /// <summary>
        /// Returns true only when the type's flags include Add, and for AddOn it uses the add-on's
        /// flags instead. A null descriptor or a type missing from the table gives false. Example:
        /// ThinfingerText is stored as Edit (2), and 2 &amp; 1 is 0, so it cannot be added even
        /// though IsSupported reports it as supported.
        /// </summary>
        public static bool IsAddSupport(Business.IConnectionTypeDescriptor descriptor)
        {
	        if(descriptor == null) {
		        return false;
	        }
	        // TypeValue must not be null, because Dictionary.ContainsKey throws
	        // ArgumentNullException for a null key.
	        object typeValue = descriptor.TypeValue;
	        if (SupportedDescriptor.ContainsKey(typeValue))
            {
				// Add-on entries share one type value, so the per-add-on table decides instead,
				// and the AddOn row's own flags are ignored.
				if (typeValue.ToString() == "AddOn")
				{
					// All three listed add-ons hold AddEdit (3), so a listed Guid passes the Add
					// test. An unlisted Guid fails at ContainsKey, and a null or non-Guid SubType
					// fails at TryParse.
					return Guid.TryParse(descriptor.SubType, out Guid addOnId) && SupportedAddOn.ContainsKey(addOnId) && (SupportedAddOn[addOnId] & SupportedAction.Add) == SupportedAction.Add;
				}

                // Example: Rdp holds AddEdit, and 3 & 1 is 1, so the result is true; Ssh holds
                // None, and 0 & 1 is 0, so the result is false.
                return (SupportedDescriptor[typeValue] & SupportedAction.Add) == SupportedAction.Add;
            }
            return false;
        }

        /// <summary>
        /// Ignores both arguments and returns true for every item type.
        /// </summary>
        public static bool IsItemTypeSupported(ItemTypeEnum itemType, ApplicationDescriptor applicationDescriptor)
        {
            return true;
        }

        /// <summary>
        /// The builder adds no entries, so this returns false for any subtype; a null subType makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static bool IsSubTypeSupported(string subType)
        {
            return SupportedSubTypes.ContainsKey(subType) && SupportedSubTypes[subType] == true;
        }

        /// <summary>
        /// Unlike IsAddSupport, any non-None flag counts, so Edit-only types such as ThinfingerText
        /// return true. Types stored as None and types missing from the table both return false.
        /// </summary>
        public static bool IsSupported(Business.IConnectionTypeDescriptor descriptor)
        {
			if (descriptor == null)
			{
				return false;
			}
	        object typeValue = descriptor.TypeValue;
	        if (SupportedDescriptor.ContainsKey(typeValue))
            {
				// As in IsAddSupport, AddOn defers to the per-add-on table, and a SubType that is
				// null or not a Guid fails TryParse and yields false.
				if (typeValue.ToString() == "AddOn")
				{
					return Guid.TryParse(descriptor.SubType, out var addOnId) && SupportedAddOn.ContainsKey(addOnId) && SupportedAddOn[addOnId] != SupportedAction.None;
				}

  				// Example: Ssh holds None (0), so the result is false; ThinfingerText holds Edit
  				// (2), so the result is true.
  				return SupportedDescriptor[typeValue] != SupportedAction.None;
            }
            return false;
        }
        
        /// <summary>
        /// Re-checks the field inside the lock, so a thread that waited while another thread built
        /// the table returns without rebuilding it. The field is assigned before it is filled, but
        /// only inside the lock, so a thread reaching the re-check always waits until filling has
        /// ended.
        /// </summary>
        private static void BuildSupportedAddOnDictionary()
        {
	        lock (initializationLock)
	        {
		        if (supportedAddOn != null)
		        {
			        return;
		        }

		        supportedAddOn = new Dictionary<Guid, SupportedAction>();
		        // The Guid constructor accepts both the braced and the unbraced string form, and
		        // lookups compare Guid values rather than text, so the form SubType is written in
		        // does not matter once it parses.
		        supportedAddOn.Add(new Guid("{66F685DA-9EAB-47EA-9584-AB98BAA703B1}"), SupportedAction.AddEdit);
		        supportedAddOn.Add(new Guid("B87D1714-486A-43B5-BB5A-D5A432E5DEB5"), SupportedAction.AddEdit);
		        supportedAddOn.Add(new Guid("59C4DE6B-864C-4DBC-8183-489F40233004"), SupportedAction.AddEdit);
		        // Set last, after every entry is added, because the unlocked getter trusts the
		        // table as soon as it reads true.
		        supportedAddOnBuilt = true;
	        }
        }

		/// <summary>
		/// Adds each supported type with its flags. Dictionary.Add throws ArgumentException for a
		/// key already present, so any new entry must differ from every existing key across all the
		/// families.
		/// </summary>
		private static void BuildSupportedDescriptorDictonary()
        {
            lock (initializationLock)
            {
                if (supportedDescriptor != null)
                {
                    return;
                }

                supportedDescriptor = new Dictionary<object, SupportedAction>();
				supportedDescriptor.Add(ConnectionType.ActiveDirectoryPassword, SupportedAction.AddEdit);
				// Its flags are not read: the add-on table above decides for each add-on.
				supportedDescriptor.Add(ConnectionType.AddOn, SupportedAction.AddEdit);
				// Entries set to None make both IsSupported and IsAddSupport return false, the
				// same result as a type missing from the table.
				supportedDescriptor.Add(ConnectionType.Amazon, SupportedAction.None);
				supportedDescriptor.Add(ConnectionType.AmazonS3, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Anydesk, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Any, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Azure, SupportedAction.None);
				supportedDescriptor.Add(ConnectionType.AzureSecureCredentialPassword, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.CommandLine, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.HttpFirstLine, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Ftp, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.HyperV, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Kaseya, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Liberkey, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.LogMeIn, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.MsSql, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.MySql, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.OnePassword, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.OneDrive, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.OpenStack, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Oracle, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.PostgreSql, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Rdp, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.RssFeed, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.AmazonRoute53, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.GoDaddy, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.CloudFlare, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.GoogleCloud, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.AzureDns, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.WindowsServerBackup, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.VeeamOne, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.VeeamBackupReplication, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.VMware, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.GoogleDrive, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Cifs, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Wasabi, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.GoogleCloudTvm, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Protodrive, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.PasswordManagerAccess, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Passpack, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.JumpCloud, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.OneLogin, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.OktaVault, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.WindowsEventLog, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Vnc, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.Ssh, SupportedAction.None);
				supportedDescriptor.Add(ConnectionType.TelnetChar, SupportedAction.None);
				// Edit only: IsSupported returns true for this type but IsAddSupport returns
				// false.
				supportedDescriptor.Add(ConnectionType.ThinfingerText, SupportedAction.Edit);

				//Contact
				supportedDescriptor.Add(ContactConnectionType.ActiveDirectoryAsIs, SupportedAction.AddEdit);
				supportedDescriptor.Add(ContactConnectionType.ActiveDirectoryComputed, SupportedAction.AddEdit);
				supportedDescriptor.Add(ContactConnectionType.ActiveDirectoryFirstInitialLastName, SupportedAction.AddEdit);
				supportedDescriptor.Add(ContactConnectionType.ActiveDirectoryGivenName, SupportedAction.AddEdit);
				supportedDescriptor.Add(ContactConnectionType.ActiveDirectoryLastName, SupportedAction.AddEdit);
				supportedDescriptor.Add(ContactConnectionType.ActiveDirectoryNameSurname, SupportedAction.AddEdit);
				supportedDescriptor.Add(ContactConnectionType.ActiveDirectoryNameSurnameFirstInitial, SupportedAction.AddEdit);
				supportedDescriptor.Add(ContactConnectionType.AzureAdCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(ContactConnectionType.ActiveDirectorySurnameName, SupportedAction.AddEdit);

				//Credential resolver
				supportedDescriptor.Add(CredentialResolverConnectionType.ActiveDirectoryCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.ActiveDirectoryPassword, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.ActiveDirectoryUsername, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.AmazonWebService, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.ApiKey, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.ApplicationCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.AzureAccessKeyCredential, SupportedAction.None);
				supportedDescriptor.Add(CredentialResolverConnectionType.AzureAdCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.AzureApplicationCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.AzureSecureCredential, SupportedAction.None);
				supportedDescriptor.Add(CredentialResolverConnectionType.CustomProvider, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.DomainCredentials, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.DomainCredentialsFromUI, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.DynamicPasswordCredentials, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.EmailCredentials, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.GoogleCloudCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.Hpc, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.HyperVCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.KeyStore, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.LocalCredentials, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.LogMeInAccount, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.NomadJumpCloudServiceAccountCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.OnePasswordCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.OneDrive, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.OracleCloudInfrastructure, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.ParameterCredentials, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.PasswordManagerAccess, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.UsernamePassDomain, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.VaultOpenSshCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.WindowsServerBackupDatastore, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.Basic, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.Bearer, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.Jwt, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.Kerberos, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.LdapProvider, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.LdapAccount, SupportedAction.AddEdit);
				supportedDescriptor.Add(CredentialResolverConnectionType.AzureSecureCredentialDynamic, SupportedAction.None);

				//Data entry
				supportedDescriptor.Add(DataEntryConnectionType.NomadConnectTillContact, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.NomadConnectTillCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.ContactTill, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.CredentialTill, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.azure_storagecredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.AzureAccessKey, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.AzureApplicationCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.BitBucket, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.CredentialEntry, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.DomainCredentialEntry, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.EnvVar, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.GcpKeyStore, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.GenericCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.GenericPassword, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.GitHub, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.GitLab, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.HpcCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.Keypair, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.NomadJumpCloudServiceAccountCredential, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.OneDrive, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.OpenSshCertificate, SupportedAction.AddEdit);
				supportedDescriptor.Add(DataEntryConnectionType.LdapAccount, SupportedAction.AddEdit);

				//Group
				supportedDescriptor.Add(GroupConnectionType.Session, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.Credentials, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.Macro, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.MultiConnection, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.Document, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.Contact, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.CredentialEntry, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.AzureFileSynchronize, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.BoxFileSynchronize, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.DropboxFileSynchronize, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.FtpFileSynchronize, SupportedAction.None);
				supportedDescriptor.Add(GroupConnectionType.GoogleDriveFileSynchronize, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.LocalFileSynchronize, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.NetworkFileSynchronize, SupportedAction.AddEdit);
				supportedDescriptor.Add(GroupConnectionType.OneDriveFileSynchronize, SupportedAction.AddEdit);

				//Document
				supportedDescriptor.Add(DocumentConnectionType.RssFeedDocument, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.CredentialReference, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.Inventory, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.LdapMacro, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.MlFlow, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.QuickNote, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.SpreadSheet, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.SqlReport, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.TerminalScript, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.Markdown, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.VBScript, SupportedAction.None);
				supportedDescriptor.Add(DocumentConnectionType.ScanReport, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.ScanToDo, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.ScanDetails, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.ActiveDirectoryMacro, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.CertificateInformation, SupportedAction.AddEdit);
				supportedDescriptor.Add(DocumentConnectionType.AzureStorageBrowserDocument, SupportedAction.None);
				supportedDescriptor.Add(DocumentConnectionType.S3StorageBrowserDocument, SupportedAction.None);
				supportedDescriptor.Add(DocumentConnectionType.WindowsUpdateDocument, SupportedAction.AddEdit);
				//addon
				supportedDescriptor.Add(AddonConnectionType.CustomProvider, SupportedAction.AddEdit);
				supportedDescriptor.Add(AddonConnectionType.Hpc, SupportedAction.AddEdit);
				supportedDescriptor.Add(AddonConnectionType.Inventory, SupportedAction.AddEdit);
				// Entries under the addon heading mix several families (ConnectionType,
				// VPNApplication, SyncConnectionType and SessionToolConnectionType), not only
				// AddonConnectionType.
				supportedDescriptor.Add(ConnectionType.OpenVpn, SupportedAction.AddEdit);
				supportedDescriptor.Add(VPNApplication.OpenVpnGUI, SupportedAction.AddEdit);
				supportedDescriptor.Add(ConnectionType.WebBrowser, SupportedAction.None);
				supportedDescriptor.Add(SyncConnectionType.WebBrowser, SupportedAction.None);
				supportedDescriptor.Add(ConnectionType.MicrosoftTranslator, SupportedAction.None);
				// Every session tool entry is None, so both checks report all of them as
				// unsupported.
				supportedDescriptor.Add(SessionToolConnectionType.ConnectOpenSSHFromRemoteTools, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.SendNomadSHRPublicKey, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.Ant, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.Application, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.BitTitan, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.BitvisePutty, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.ConPtyShell, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.CommandPrompt, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.Cyberduck, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.FileTransferClient, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.Html, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.MulticolorSshGit, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.TelnetClient, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.Tera, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.WebBrowser, SupportedAction.None);
				supportedDescriptor.Add(SessionToolConnectionType.BashScript, SupportedAction.None);
				// Set only after the last Add, because a reader that sees true skips the lock and
				// reads the table directly, so the table must be complete by then.
				supportedDescriptorBuilt = true;
            }
        }

        /// <summary>
        /// Assigns an empty table under the lock and adds nothing, so after the first call
        /// SupportedSubTypes is non-null and IsSubTypeSupported answers false for every subtype.
        /// </summary>
        private static void BuildSupportedSubTypes()
        {
            lock (initializationLock)
            {
                if (supportedSubTypes != null)
                {
                    return;
                }
                
                supportedSubTypes = new Dictionary<string, bool>();
            }
        }

    }
}
