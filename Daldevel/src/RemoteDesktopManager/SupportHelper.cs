/*
 * Answers, for a connection or its type descriptors, whether the entry kind is supported and
 * whether it can be edited, opened, viewed or have its password revealed. A static constructor
 * fills nine lookup tables that map each kind of sub-type (credential resolver, VPN application,
 * session or default connection type, data entry, group, contact, document, addon) to a flags
 * value of permitted actions. GetDescriptors turns a Connection into descriptors taken from the
 * matching type manager. Each single-descriptor check picks its table from the runtime enum type
 * of the descriptor's TypeValue. Array overloads combine those answers: support, edit and view
 * need every descriptor to pass, open and password viewing need only one, and a null or empty
 * array gives false.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RemoteDesktopManager
{
    /// <summary>
    /// Holds no instance state, and its tables are built once before first use, so every public
    /// member can assume they are populated. An absent key and a key mapped to None get the same
    /// answer from every check.
    /// </summary>
    public static class SupportHelper
    {

        /// <summary>
        /// Maps each addon kind, resolved from a subtype identifier string, to session-style
        /// actions.
        /// </summary>
        private static Dictionary<AddonConnectionType, SessionAction> supportedAddons;
        private static Dictionary<ContactConnectionType, DefaultAction> supportedContacts;
        /// <summary>
        /// Maps each credential resolver kind to Edit/Use flags; the Use bit is what
        /// SupportViewPassword tests for credentials.
        /// </summary>
        private static Dictionary<CredentialResolverConnectionType, CredentialAction> supportedCredentials;
        /// <summary>
        /// Maps each data entry kind to Edit/Reveal/Open flags.
        /// </summary>
        private static Dictionary<DataEntryConnectionType, DataEntryAction> supportedDataEntries;
        /// <summary>
        /// Holds actions for the ConnectionType values that IsSessionType rejects;
        /// supportedSessions covers the rest, so the two tables split one key type between them.
        /// </summary>
        private static Dictionary<ConnectionType, DefaultAction> supportedDefaultConnectionTypes;
        private static Dictionary<DocumentConnectionType, DocumentAction> supportedDocuments;
        private static Dictionary<GroupConnectionType, DefaultAction> supportedGroups;
        /// <summary>
        /// Holds actions for the ConnectionType values where IsSessionType is true; it is looked up
        /// only after the Addon case has been handled separately.
        /// </summary>
        private static Dictionary<ConnectionType, SessionAction> supportedSessions;
        /// <summary>
        /// VPN descriptors are checked by their VPNApplication TypeValue, so this table is keyed by
        /// application rather than by ConnectionType.
        /// </summary>
        private static Dictionary<VPNApplication, SessionAction> supportedVPNEntries;

        /// <summary>
        /// Each builder assigns one table and none reads another, so their order does not matter.
        /// The runtime runs this constructor before any static member is used, which lets the
        /// lookups index the tables without null checks.
        /// </summary>
        static SupportHelper()
        {
            CreateSupportedCredentialsDictionary();
            CreateSupportedVPNDictionary();
            CreateSupportedSessionsDictionary();
            CreateSupportedDataEntriesDictionary();
            CreateSupportedGroupsDictionary();
            CreateSupportedContactsDictionary();
            CreateSupportedDocumentsDictionary();
            CreateSupportedDefaultConnectionTypesDictionary();
            CreateSupportedAddonsDictionary();
        }

        /// <summary>
        /// Maps a connection's ConnectionSubType string to an addon kind by comparing it with fixed
        /// identifiers, or returns null when none matches; a null subtype also gives null, because
        /// string.Equals returns false against a non-null string. GetAddOnDescriptorConnectionType
        /// holds the same identifiers for descriptors, so the two lists must be kept in step.
        /// </summary>
        public static AddonConnectionType? GetAddOnConnectionType(Connection connection)
        {
            // Trim removes surrounding braces from the literal, so the subtype is matched against
            // the bare identifier, and OrdinalIgnoreCase makes the hex letters case-insensitive; a
            // subtype stored with its braces would not match.
            if (string.Equals(connection.ConnectionSubType, "{66F685DA-9EAB-47EA-9584-AB98BAA703B1}".Trim(new[] { '{', '}' }), StringComparison.OrdinalIgnoreCase))
            {
                return AddonConnectionType.Bitwarden;
            }
                
            else if (string.Equals(connection.ConnectionSubType, "B87D1714-486A-43B5-BB5A-D5A432E5DEB5".Trim(new[] { '{', '}' }), StringComparison.OrdinalIgnoreCase))
                return AddonConnectionType.Dashlane;
            else if (string.Equals(connection.ConnectionSubType, "59C4DE6B-864C-4DBC-8183-489F40233004".Trim(new[] { '{', '}' }), StringComparison.OrdinalIgnoreCase))
                return AddonConnectionType.LastPass;

            // Callers treat null as unsupported: GetDescriptors answers it with an empty array.
            return null;
        }
        /// <summary>
        /// Resolves the descriptors for a connection by taking the type manager for its kind and
        /// filtering on the matching sub-type property. Every branch ends in ToArray or
        /// Array.Empty, so the result is never null and the array overloads fall back on their
        /// empty check.
        /// </summary>
        public static IConnectionTypeDescriptor[] GetDescriptors(Connection connection)
        {
            // Case order matters here: IsSessionType(Addon) is true, so Addon must be matched
            // before the IsSessionType guard, or addon connections would skip the subtype check.
            switch (connection.ConnectionType)
            {
                case ConnectionType.Addon:
                    {
                        var addonType = GetAddOnConnectionType(connection);
                        // An unrecognised addon subtype gives an empty array, which every array
                        // overload turns into false.
                        if (!addonType.HasValue)
                            return Array.Empty<IConnectionTypeDescriptor>();

                        // Returns every descriptor registered under ConnectionType.Addon; the
                        // per-descriptor checks later resolve each descriptor's own SubType, so
                        // each one is judged on its own identifier.
                        return ConnectionTypeManager.Descriptors.Where(x => x.ConnectionType == connection.ConnectionType).Cast<IConnectionTypeDescriptor>().ToArray();
                    }
                // The discard pattern with a when clause lets a method call act as a case label;
                // it catches every ConnectionType that IsSessionType accepts, apart from Addon,
                // which matched above.
                case var _ when IsSessionType(connection.ConnectionType):
                    return ConnectionTypeManager.Descriptors.Where(x => x.ConnectionType == connection.ConnectionType).Cast<IConnectionTypeDescriptor>().ToArray();
                case ConnectionType.DataEntry:
                    // A data entry can carry several connection types, so this keeps each
                    // descriptor whose type appears in the entry's list. With two types there are
                    // two descriptors: IsSupported then needs both to pass, while SupportOpen
                    // needs just one.
                    return DataEntryConnectionTypeManager.Descriptors.Where(x => connection.DataEntry.ConnectionTypes.Any(y => y.DataEntryConnectionType == x.ConnectionType)).Cast<IConnectionTypeDescriptor>().ToArray();
                case ConnectionType.CredentialRefConnection:
                    // This case and the ones after it each filter by one sub-type field of the
                    // connection: credential type, group type, contact type, document type or VPN
                    // application.
                    return CredentialTypeManager.Descriptors.Where(x => x.ConnectionType == connection.Credentials.CredentialType).Cast<IConnectionTypeDescriptor>().ToArray();
                case ConnectionType.Group:
                    return GroupConnectionTypeManager.Descriptors.Where(x => x.ConnectionType == connection.GroupDetails.GroupType).Cast<IConnectionTypeDescriptor>().ToArray();
                case ConnectionType.Contact:
                    return ContactTypeManager.Descriptors.Where(x => x.ConnectionType == connection.MetaInformation.ContactType).Cast<IConnectionTypeDescriptor>().ToArray();
                case ConnectionType.Document:
                    return DocumentTypeManager.Descriptors.Where(x => x.ConnectionType == connection.Document.DocumentType).Cast<IConnectionTypeDescriptor>().ToArray();
                case ConnectionType.VPN:
                    return VPNManager.Descriptors.Where(x => x.Application == connection.VPN.Application).Cast<IConnectionTypeDescriptor>().ToArray();
                // Shortcut ends up here, because IsSessionType calls it non-session yet it has no
                // case of its own; the empty result makes such a connection unsupported.
                default:
                    return Array.Empty<IConnectionTypeDescriptor>();
                    
            }
        }

        /// <summary>
        /// Classifies ConnectionType values: the listed container and reference kinds are
        /// non-session, and every other value, Addon included, counts as a session.
        /// </summary>
        public static bool IsSessionType(ConnectionType type)
        {
            switch (type)
            {
                case ConnectionType.Group:
                case ConnectionType.Shortcut:
                case ConnectionType.Document:
                case ConnectionType.CredentialRefConnection:
                case ConnectionType.DataEntry:
                case ConnectionType.Contact:
                case ConnectionType.VPN:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Succeeds only when every descriptor passes the single-descriptor check. Example: a PuTTY
        /// descriptor (EditOpen) followed by an Rdp descriptor (None) returns false at the second
        /// one.
        /// </summary>
        public static bool IsSupported(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null)
                return false;

            if (descriptors.Length == 0)
                return false;

            foreach (var descriptor in descriptors)
            {
                if (!SupportHelper.IsSupported(descriptor))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the table by the runtime enum type of TypeValue, which is boxed as object so the
        /// is-patterns can unbox it. A null value or a value of any other type reaches the final
        /// else and returns false. A key counts as supported when it is present with any flag other
        /// than None, so RDM_Default_Credentials (Use only) passes even though it cannot be edited.
        /// </summary>
        public static bool IsSupported(IConnectionTypeDescriptor descriptor)
        {
            object subType = descriptor.TypeValue;
            if (subType is CredentialResolverConnectionType credKey)
            {
                return SupportHelper.supportedCredentials.ContainsKey(credKey) && SupportHelper.supportedCredentials[credKey] != SupportHelper.CredentialAction.None;
            }
            else if (subType is VPNApplication vpnKey)
            {
                return SupportHelper.supportedVPNEntries.ContainsKey(vpnKey) && SupportHelper.supportedVPNEntries[vpnKey] != SupportHelper.SessionAction.None;
            }
            else if (subType is ConnectionType genericType)
            {
                // Addon is narrowed to its concrete kind from the descriptor's SubType before the
                // lookup, because the addon table is keyed by that kind and not by ConnectionType.
                if (genericType == ConnectionType.Addon)
                {
                    var addonType = GetAddOnDescriptorConnectionType(descriptor);
                    // An unknown addon identifier is unsupported.
                    if (!addonType.HasValue)
                        return false;

                    return SupportHelper.supportedAddons.ContainsKey(addonType.Value) && SupportHelper.supportedAddons[addonType.Value] != SupportHelper.SessionAction.None;
                }
                // Non-addon values are split by IsSessionType between the sessions table and the
                // default table, in the same way GetDescriptors routes connections.
                if (SupportHelper.IsSessionType(genericType))
                {
                    return SupportHelper.supportedSessions.ContainsKey(genericType) && SupportHelper.supportedSessions[genericType] != SupportHelper.SessionAction.None;
                }

                // Example: Group is non-session and maps to DefaultAction.Edit, so it is
                // supported; Shortcut is non-session but has no entry, so it is not.
                return SupportHelper.supportedDefaultConnectionTypes.ContainsKey(genericType) && SupportHelper.supportedDefaultConnectionTypes[genericType] != SupportHelper.DefaultAction.None;
            }
            else if (subType is DataEntryConnectionType entryKey)
            {
                return SupportHelper.supportedDataEntries.ContainsKey(entryKey) && SupportHelper.supportedDataEntries[entryKey] != SupportHelper.DataEntryAction.None;
            }
            else if (subType is GroupConnectionType groupKey)
            {
                return SupportHelper.supportedGroups.ContainsKey(groupKey) && SupportHelper.supportedGroups[groupKey] != SupportHelper.DefaultAction.None;
            }
            else if (subType is ContactConnectionType contactKey)
            {
                return SupportHelper.supportedContacts.ContainsKey(contactKey) && SupportHelper.supportedContacts[contactKey] != SupportHelper.DefaultAction.None;
            }
            else if (subType is DocumentConnectionType documentKey)
            {
                return SupportHelper.supportedDocuments.ContainsKey(documentKey) && SupportHelper.supportedDocuments[documentKey] != SupportHelper.DocumentAction.None;
            }
            else
                return false;
        }

        /// <summary>
        /// Edit needs every descriptor to allow it, so one read-only descriptor, such as an
        /// Open-only session, makes the whole set non-editable.
        /// </summary>
        public static bool SupportEdit(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null)
                return false;

            if (descriptors.Length == 0)
                return false;

            foreach (var descriptor in descriptors)
            {
                if (!SupportHelper.SupportEdit(descriptor))
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Goes through GetDescriptors, so a connection whose kind resolves to no descriptors is
        /// reported as not editable.
        /// </summary>
        public static bool SupportEdit(Connection connection)
        {
            return SupportHelper.SupportEdit(SupportHelper.GetDescriptors(connection));
        }

        /// <summary>
        /// Uses the same dispatch as IsSupported but tests for the Edit bit instead of any non-None
        /// value. HasFlag checks (value &amp; flag) == flag: EditOpen is 3 and Edit is 1, and 3
        /// &amp; 1 = 1, so it passes, while Open alone is 2, 2 &amp; 1 = 0, so it fails.
        /// </summary>
        public static bool SupportEdit(IConnectionTypeDescriptor descriptor)
        {
            // A null descriptor is reported as not editable.
            if (descriptor == null)
                return false;

            object subType = descriptor.TypeValue;
            // Credential kinds need the Edit bit, so Use-only and None entries are refused here.
            if (subType is CredentialResolverConnectionType credKey)
            {
                return SupportHelper.supportedCredentials.ContainsKey(credKey) && SupportHelper.supportedCredentials[credKey].HasFlag(SupportHelper.CredentialAction.Edit);
            }
            else if (subType is VPNApplication vpnKey)
            {
                return SupportHelper.supportedVPNEntries.ContainsKey(vpnKey) && SupportHelper.supportedVPNEntries[vpnKey].HasFlag(SupportHelper.SessionAction.Edit);
            }
            else if (subType is ConnectionType genericType)
            {
                if (genericType == ConnectionType.Addon)
                {
                    var addonType = GetAddOnDescriptorConnectionType(descriptor);
                    if (!addonType.HasValue)
                        return false;

                    return SupportHelper.supportedAddons.ContainsKey(addonType.Value) && SupportHelper.supportedAddons[addonType.Value].HasFlag(SupportHelper.SessionAction.Edit);
                }
                if (SupportHelper.IsSessionType(genericType))
                {
                    return SupportHelper.supportedSessions.ContainsKey(genericType) && SupportHelper.supportedSessions[genericType].HasFlag(SupportHelper.SessionAction.Edit);
                }

                // Every entry in the default table is Edit, so any non-session type listed there
                // passes.
                return SupportHelper.supportedDefaultConnectionTypes.ContainsKey(genericType) && SupportHelper.supportedDefaultConnectionTypes[genericType].HasFlag(SupportHelper.DefaultAction.Edit);
            }
            else if (subType is DataEntryConnectionType entryKey)
            {
                return SupportHelper.supportedDataEntries.ContainsKey(entryKey) && SupportHelper.supportedDataEntries[entryKey].HasFlag(SupportHelper.DataEntryAction.Edit);
            }
            else if (subType is GroupConnectionType groupKey)
            {
                return SupportHelper.supportedGroups.ContainsKey(groupKey) && SupportHelper.supportedGroups[groupKey].HasFlag(SupportHelper.DefaultAction.Edit);
            }
            else if (subType is ContactConnectionType contactKey)
            {
                return SupportHelper.supportedContacts.ContainsKey(contactKey) && SupportHelper.supportedContacts[contactKey].HasFlag(SupportHelper.DefaultAction.Edit);
            }
            else if (subType is DocumentConnectionType documentKey)
            {
                return SupportHelper.supportedDocuments.ContainsKey(documentKey) && SupportHelper.supportedDocuments[documentKey].HasFlag(SupportHelper.DocumentAction.Edit);
            }
            else
                return false;


        }


        public static bool SupportOpen(Connection connection)
        {
            return SupportHelper.SupportOpen(SupportHelper.GetDescriptors(connection));
        }

        /// <summary>
        /// Open is true as soon as one descriptor can be opened, unlike support and edit, which
        /// require all of them.
        /// </summary>
        public static bool SupportOpen(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null)
                return false;

            if (descriptors.Length == 0)
                return false;

            foreach (var descriptor in descriptors)
            {
                if (SupportHelper.SupportOpen(descriptor))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only session, addon, document, data entry and VPN kinds can grant Open. Credential,
        /// group and contact kinds, and non-session ConnectionType values, fall through to false,
        /// because CredentialAction and DefaultAction have no Open bit.
        /// </summary>
        public static bool SupportOpen(IConnectionTypeDescriptor descriptor)
        {

            if (descriptor == null)
                return false;

            object subType = descriptor.TypeValue;

            if (subType is ConnectionType genericType)
            {
                // Every addon entry is mapped to Edit alone, so with the current table this branch
                // returns false for each addon kind.
                if (genericType == ConnectionType.Addon)
                {
                    var addonType = GetAddOnDescriptorConnectionType(descriptor);
                    if (!addonType.HasValue)
                        return false;

                    return SupportHelper.supportedAddons.ContainsKey(addonType.Value) && SupportHelper.supportedAddons[addonType.Value].HasFlag(SupportHelper.SessionAction.Open);
                }
                if (SupportHelper.IsSessionType(genericType))
                {
                    return SupportHelper.supportedSessions.ContainsKey(genericType) && SupportHelper.supportedSessions[genericType].HasFlag(SupportHelper.SessionAction.Open);
                }
                
            }
            else if (subType is DocumentConnectionType documentKey)
            {
                return SupportHelper.supportedDocuments.ContainsKey(documentKey) && SupportHelper.supportedDocuments[documentKey].HasFlag(SupportHelper.DocumentAction.Open);
            }
            else if (subType is DataEntryConnectionType entryKey)
            {
                return SupportHelper.supportedDataEntries.ContainsKey(entryKey) && SupportHelper.supportedDataEntries[entryKey].HasFlag(SupportHelper.DataEntryAction.Open);
            }
            else if (subType is VPNApplication vpnKey)
            {
                return SupportHelper.supportedVPNEntries.ContainsKey(vpnKey) && SupportHelper.supportedVPNEntries[vpnKey].HasFlag(SupportHelper.SessionAction.Open);
            }

            // Reached by non-session ConnectionType values, which skip both inner branches, and by
            // every descriptor kind not tested above.
            return false;
        }

        /// <summary>
        /// Viewing follows the all-must-pass rule, like edit.
        /// </summary>
        public static bool SupportView(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null)
                return false;

            if (descriptors.Length == 0)
                return false;

            foreach (var descriptor in descriptors)
            {
                if (!SupportHelper.SupportView(descriptor))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Credential descriptors are excluded outright; any other kind is viewable exactly when it
        /// is editable. So an Open-only session such as IbmIlo can be opened but not viewed.
        /// </summary>
        public static bool SupportView(IConnectionTypeDescriptor descriptor)
        {
            object subType = descriptor.TypeValue;
            if (subType is CredentialResolverConnectionType)
            {
                // View doesn't make sense
                return false;
            }

            return SupportEdit(descriptor);
        }

        /// <summary>
        /// Password viewing needs only one qualifying descriptor; null or empty input gives false.
        /// </summary>
        public static bool SupportViewPassword(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null)
                return false;

            if (descriptors.Length == 0)
                return false;

            foreach (var descriptor in descriptors)
            {
                if (SupportHelper.SupportViewPassword(descriptor))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Data entries need the Reveal bit and credentials need the Use bit, and those two
        /// branches return directly, so a data entry without Reveal is refused even when it is
        /// editable. Other kinds fall back to SupportEdit. Example: Email_Account (EditReveal, 3)
        /// passes, Bank_Account (Edit, 1) fails, and a PuTTY session passes through its Edit bit.
        /// </summary>
        public static bool SupportViewPassword(IConnectionTypeDescriptor descriptor)
        {
            object subType = descriptor.TypeValue;
            if (subType is DataEntryConnectionType entryKey)
            {
                return SupportHelper.supportedDataEntries.ContainsKey(entryKey) && SupportHelper.supportedDataEntries[entryKey].HasFlag(SupportHelper.DataEntryAction.Reveal);
            }
            else if (subType is CredentialResolverConnectionType credKey)
            {
                // RDM_Default_Credentials has Use without Edit, so it can reveal a password while
                // SupportEdit rejects it.
                return SupportHelper.supportedCredentials.ContainsKey(credKey) && SupportHelper.supportedCredentials[credKey].HasFlag(SupportHelper.CredentialAction.Use);
            }

            return SupportEdit(descriptor);
        }

        /// <summary>
        /// Addon kinds are granted Edit only, so none of them can be opened.
        /// </summary>
        private static void CreateSupportedAddonsDictionary()
        {
            SupportHelper.supportedAddons = new Dictionary<AddonConnectionType, SessionAction>
            {
                { AddonConnectionType.Bitwarden, SessionAction.Edit },
                { AddonConnectionType.Dashlane, SessionAction.Edit },
                { AddonConnectionType.LastPass, SessionAction.Edit }

            };
        }

        /// <summary>
        /// Every contact kind maps to Edit, the only action DefaultAction offers.
        /// </summary>
        private static void CreateSupportedContactsDictionary()
        {
            SupportHelper.supportedContacts = new Dictionary<ContactConnectionType, DefaultAction>
            {
                { ContactConnectionType.ActiveDirectory, DefaultAction.Edit },
                { ContactConnectionType.Azure, DefaultAction.Edit },
                { ContactConnectionType.Edr, DefaultAction.Edit },
                { ContactConnectionType.Edr_Member, DefaultAction.Edit },
                { ContactConnectionType.Edr_RemoteSupport_AgentActions, DefaultAction.Edit },
                { ContactConnectionType.Edr_RemoteSupport_Portal, DefaultAction.Edit },
                { ContactConnectionType.Edr_RemoteSupport_Settings, DefaultAction.Edit },
                { ContactConnectionType.Edr_RemoteSupport_Tools, DefaultAction.Edit },
                { ContactConnectionType.LDAP, DefaultAction.Edit }

            };
        }

        /// <summary>
        /// Most resolvers get EditUse, and RDM_Default_Credentials gets Use alone. The entries set
        /// to None are listed explicitly, but every check treats them exactly as if they were
        /// absent.
        /// </summary>
        private static void CreateSupportedCredentialsDictionary()
        {

            SupportHelper.supportedCredentials = new Dictionary<CredentialResolverConnectionType, CredentialAction>
            {

                { CredentialResolverConnectionType.AWS_Credentials, CredentialAction.EditUse },
                { CredentialResolverConnectionType.AWS_Policy, CredentialAction.EditUse },
                { CredentialResolverConnectionType.AWS_User, CredentialAction.EditUse },
                { CredentialResolverConnectionType.BeyondTrust_Password_Safe, CredentialAction.EditUse },
                { CredentialResolverConnectionType.BitWarden_Server, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Custom, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Custom_Credentials_Provider, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Custom_Variable, CredentialAction.EditUse },
                { CredentialResolverConnectionType.CyberArk, CredentialAction.EditUse },
                { CredentialResolverConnectionType.CyberArk_AIM, CredentialAction.EditUse },
                { CredentialResolverConnectionType.CyberArk_Conjur, CredentialAction.EditUse },
                { CredentialResolverConnectionType.CyberArk_PAS, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Group_Credential, CredentialAction.None },
                { CredentialResolverConnectionType.CyberArk_V12, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Dashlane_Cloud, CredentialAction.EditUse },
                { CredentialResolverConnectionType.DaldeVel_Gateway_CredentialsService, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Generic_MapFile, CredentialAction.EditUse },
                { CredentialResolverConnectionType.HashiCorp_Vault, CredentialAction.EditUse },
                { CredentialResolverConnectionType.HashiCorp_Vault_Enterprise, CredentialAction.EditUse },
                { CredentialResolverConnectionType.IdentityNow, CredentialAction.EditUse },
                { CredentialResolverConnectionType.JumpCloud, CredentialAction.EditUse },
                { CredentialResolverConnectionType.KeePass, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Keeper_Cloud, CredentialAction.EditUse },
                { CredentialResolverConnectionType.LastPass, CredentialAction.EditUse },
                { CredentialResolverConnectionType.LastPass_CLI, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Microsoft_Azure_Active_Directory, CredentialAction.EditUse },
                { CredentialResolverConnectionType.One_Password, CredentialAction.EditUse },
                { CredentialResolverConnectionType.One_Password_Cloud, CredentialAction.EditUse },
                { CredentialResolverConnectionType.RemotePassword_Windows, CredentialAction.EditUse },
                { CredentialResolverConnectionType.SSH_Agent, CredentialAction.EditUse },
                { CredentialResolverConnectionType.SSH_Key, CredentialAction.EditUse },
                { CredentialResolverConnectionType.StoredCredentials, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Team_Pass, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Thycotic_Secret_Server, CredentialAction.EditUse },
                { CredentialResolverConnectionType.Thycotic_Secret_Server_Cloud, CredentialAction.EditUse },
                { CredentialResolverConnectionType.RDM_Default_Credentials, CredentialAction.Use },
                { CredentialResolverConnectionType.RDM_Prompt_Credentials, CredentialAction.None },
                { CredentialResolverConnectionType.RDM_Variable_Credentials, CredentialAction.None },
                { CredentialResolverConnectionType.Web_Console_Builtin, CredentialAction.None }
            };
        }

        /// <summary>
        /// Only the Custom VPN application has an entry; any other application fails every check,
        /// because a missing key gives false.
        /// </summary>
        private static void CreateSupportedVPNDictionary()
        {
            SupportHelper.supportedVPNEntries = new Dictionary<VPNApplication, SessionAction>
            {
                { VPNApplication.Custom, SessionAction.EditOpen }
            };
        }

        /// <summary>
        /// Reveal drives SupportViewPassword and Open drives SupportOpen. Only Custom and
        /// Credential carry all three bits (Edit | Reveal | Open = 1 | 2 | 4 = 7), while Edit-only
        /// kinds such as Bank_Account can be edited but neither revealed nor opened.
        /// </summary>
        private static void CreateSupportedDataEntriesDictionary()
        {
            SupportHelper.supportedDataEntries = new Dictionary<DataEntryConnectionType, DataEntryAction>
            {
                { DataEntryConnectionType.Bank_Account, DataEntryAction.Edit },
                { DataEntryConnectionType.Credit_Card, DataEntryAction.Edit },
                { DataEntryConnectionType.Custom, DataEntryAction.EditRevealOpen },
                { DataEntryConnectionType.Document, DataEntryAction.Edit },
                { DataEntryConnectionType.Document_With_Attachement, DataEntryAction.Edit },
                { DataEntryConnectionType.Email_Account, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Facebook_Account, DataEntryAction.Edit },
                { DataEntryConnectionType.Favorite, DataEntryAction.Edit },
                { DataEntryConnectionType.Folder, DataEntryAction.Edit },
                { DataEntryConnectionType.Server, DataEntryAction.Edit },
                { DataEntryConnectionType.Instagram_Account, DataEntryAction.Edit },
                { DataEntryConnectionType.Credential, DataEntryAction.EditRevealOpen },
                { DataEntryConnectionType.Identity, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Invoice, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Membership, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Passport, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Pin_Code, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Phone_Account, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Router, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Software_License, DataEntryAction.EditReveal },
                { DataEntryConnectionType.Twitter_Account, DataEntryAction.EditReveal },
                { DataEntryConnectionType.WiFi_Password, DataEntryAction.EditReveal }

            };
        }


        /// <summary>
        /// Looked up only for the ConnectionType values that IsSessionType marks as non-session.
        /// Shortcut is such a value but has no entry, so it stays unsupported.
        /// </summary>
        private static void CreateSupportedDefaultConnectionTypesDictionary()
        {
            SupportHelper.supportedDefaultConnectionTypes = new Dictionary<ConnectionType, DefaultAction>
            {
                { ConnectionType.Contact, DefaultAction.Edit },
                { ConnectionType.CredentialRefConnection, DefaultAction.Edit },
                { ConnectionType.DataEntry, DefaultAction.Edit },
                { ConnectionType.Group, DefaultAction.Edit },
                { ConnectionType.VPN, DefaultAction.Edit }

            };
        }

        /// <summary>
        /// Every document kind here allows both edit and open.
        /// </summary>
        private static void CreateSupportedDocumentsDictionary()
        {
            SupportHelper.supportedDocuments = new Dictionary<DocumentConnectionType, DocumentAction>
            {
                { DocumentConnectionType.Action_Script, DocumentAction.EditOpen },
                { DocumentConnectionType.Batch_Script, DocumentAction.EditOpen },
                { DocumentConnectionType.Bookmark, DocumentAction.EditOpen },
                { DocumentConnectionType.IPS, DocumentAction.EditOpen },
                { DocumentConnectionType.Javascript, DocumentAction.EditOpen },
                { DocumentConnectionType.Native_File, DocumentAction.EditOpen },
                { DocumentConnectionType.PDF, DocumentAction.EditOpen },
                { DocumentConnectionType.PowerCLI, DocumentAction.EditOpen },
                { DocumentConnectionType.PowerShell, DocumentAction.EditOpen },
                { DocumentConnectionType.Python, DocumentAction.EditOpen },
                { DocumentConnectionType.RDM_Script, DocumentAction.EditOpen },
                { DocumentConnectionType.Ruby_Script, DocumentAction.EditOpen },
                { DocumentConnectionType.SQL, DocumentAction.EditOpen },
                { DocumentConnectionType.Terminal_File, DocumentAction.EditOpen },
                { DocumentConnectionType.vCenter, DocumentAction.EditOpen },
                { DocumentConnectionType.Visual_Basic, DocumentAction.EditOpen },
                { DocumentConnectionType.Web, DocumentAction.EditOpen },
                { DocumentConnectionType.Webview, DocumentAction.EditOpen },
                { DocumentConnectionType.XML, DocumentAction.EditOpen }
            };
        }

        /// <summary>
        /// Every group kind is editable. Groups cannot be opened, because DefaultAction has no Open
        /// bit.
        /// </summary>
        private static void CreateSupportedGroupsDictionary()
        {
            SupportHelper.supportedGroups = new Dictionary<GroupConnectionType, DefaultAction>
            {
                { GroupConnectionType.Folder, DefaultAction.Edit },
                { GroupConnectionType.Normal_Group, DefaultAction.Edit },
                { GroupConnectionType.Project, DefaultAction.Edit },
                { GroupConnectionType.Site, DefaultAction.Edit },
                { GroupConnectionType.Virtual_Group, DefaultAction.Edit },
                { GroupConnectionType.PreDefined, DefaultAction.Edit },
                { GroupConnectionType.Template, DefaultAction.Edit },
                { GroupConnectionType.Container, DefaultAction.Edit },
                { GroupConnectionType.Shared_Folder, DefaultAction.Edit },
                { GroupConnectionType.Shared_With_Me, DefaultAction.Edit },
                { GroupConnectionType.Pam_Server_Credentials, DefaultAction.Edit },
                { GroupConnectionType.Pam_Safes, DefaultAction.Edit },
                { GroupConnectionType.Pam_Safe, DefaultAction.Edit },
                { GroupConnectionType.Attachment_Folder, DefaultAction.Edit }

            };
        }

        /// <summary>
        /// Entries fall into four groups by flag: EditOpen; Edit only, where opening is refused;
        /// Open only, where editing and viewing are refused; and None, where every check refuses
        /// even though the key is listed. Only ConnectionType values that IsSessionType accepts,
        /// other than Addon, are looked up here.
        /// </summary>
        private static void CreateSupportedSessionsDictionary()
        {
            SupportHelper.supportedSessions = new Dictionary<ConnectionType, SessionAction>
            {
                { ConnectionType.AnyDesk, SessionAction.EditOpen },
                { ConnectionType.AWSSession, SessionAction.EditOpen },
                { ConnectionType.DataTunnel, SessionAction.EditOpen },
                { ConnectionType.DaldeVel_Gateway, SessionAction.EditOpen },
                { ConnectionType.Display, SessionAction.EditOpen },
                { ConnectionType.DMZ, SessionAction.EditOpen },
                { ConnectionType.Excel, SessionAction.EditOpen },
                { ConnectionType.Executable, SessionAction.EditOpen },
                { ConnectionType.FTP, SessionAction.EditOpen },
                { ConnectionType.FTPS, SessionAction.EditOpen },
                { ConnectionType.Generic_Remote_Control, SessionAction.EditOpen },
                { ConnectionType.HyperV, SessionAction.EditOpen },
                { ConnectionType.iLo, SessionAction.EditOpen },
                { ConnectionType.Intel_AMT, SessionAction.EditOpen },
                { ConnectionType.Microsoft_SQL_Server, SessionAction.EditOpen },
                { ConnectionType.MySql, SessionAction.EditOpen },
                { ConnectionType.LabManager, SessionAction.None },
                { ConnectionType.ODBC, SessionAction.EditOpen },
                { ConnectionType.ProxyShell, SessionAction.EditOpen },
                { ConnectionType.PuTTY, SessionAction.EditOpen },
                { ConnectionType.RadminViewer, SessionAction.EditOpen },
                { ConnectionType.VSphere, SessionAction.EditOpen },
                { ConnectionType.Raw_TCP, SessionAction.EditOpen },
                { ConnectionType.Raw_TCP_TLS, SessionAction.EditOpen },
                { ConnectionType.RemoteDesktopServices_MicrosoftTerminal, SessionAction.EditOpen },
                { ConnectionType.RemoteDesktopServices_SSH, SessionAction.EditOpen },
                { ConnectionType.RemoteDesktopServices_TeamViewer, SessionAction.EditOpen },
                { ConnectionType.RemoteDesktopServices_VNC, SessionAction.EditOpen },
                { ConnectionType.ScreenConnect, SessionAction.EditOpen },
                { ConnectionType.SFTP, SessionAction.EditOpen },
                { ConnectionType.SQLite, SessionAction.EditOpen },
                { ConnectionType.Telnet, SessionAction.EditOpen },
                { ConnectionType.VMRC, SessionAction.EditOpen },
                { ConnectionType.VMwareHorizon, SessionAction.EditOpen },
                { ConnectionType.VmwareWorkstation, SessionAction.EditOpen },
                { ConnectionType.Web_Browser, SessionAction.EditOpen },
                { ConnectionType.Web_Site, SessionAction.EditOpen },
                { ConnectionType.VM_VirtualBox, SessionAction.Edit },
                { ConnectionType.NetstatLive, SessionAction.Edit },
                { ConnectionType.PowerShell, SessionAction.Edit },
                { ConnectionType.RemoteDesktopServices_RdpFile, SessionAction.Edit },
                { ConnectionType.SSH_Shell, SessionAction.Edit },
                { ConnectionType.WMI, SessionAction.Edit },
                { ConnectionType.IbmIlo, SessionAction.Open },
                { ConnectionType.iDrac8, SessionAction.Open },
                { ConnectionType.Rdp, SessionAction.None },
                { ConnectionType.RemoteDesktopServices_RDP, SessionAction.None },
                { ConnectionType.WSL_Terminal, SessionAction.None },
                { ConnectionType.WSL_Server_Terminal, SessionAction.None }

            };
        }

        /// <summary>
        /// Descriptor counterpart of GetAddOnConnectionType, reading descriptor.SubType instead of
        /// the connection's subtype. Returns null for a null descriptor, for a type other than
        /// Addon, or for an unknown identifier.
        /// </summary>
        private static AddonConnectionType? GetAddOnDescriptorConnectionType(IConnectionTypeDescriptor descriptor)
        {
            if (descriptor == null)
                return null;

            // Callers reach this only after TypeValue has matched as ConnectionType.Addon, so the
            // cast here sees a ConnectionType.
            if ((ConnectionType)descriptor.TypeValue == ConnectionType.Addon)
            {
                string subType = descriptor.SubType;
                // Braces are trimmed from the literal and case is ignored, the same rule
                // GetAddOnConnectionType uses.
                if (string.Equals(subType, "{66F685DA-9EAB-47EA-9584-AB98BAA703B1}".Trim(new[] { '{', '}' }), StringComparison.OrdinalIgnoreCase))
                {
                    return AddonConnectionType.Bitwarden;
                }

                else if (string.Equals(subType, "B87D1714-486A-43B5-BB5A-D5A432E5DEB5".Trim(new[] { '{', '}' }), StringComparison.OrdinalIgnoreCase))
                    return AddonConnectionType.Dashlane;
                else if (string.Equals(subType, "59C4DE6B-864C-4DBC-8183-489F40233004".Trim(new[] { '{', '}' }), StringComparison.OrdinalIgnoreCase))
                    return AddonConnectionType.LastPass;
            }

            return null;
        }

        /// <summary>
        /// Flags enums let one table value hold several permissions. Each named action is its own
        /// bit, and the composite names are ORs of those bits, e.g. EditUse = 1 | 2 = 3.
        /// </summary>
        [Flags]
        public enum CredentialAction
        {
            None = 0,
            Edit = 1 << 0,
            Use = 1 << 1,
            EditUse = Edit | Use
        }

        /// <summary>
        /// Three bits, Edit 1, Reveal 2 and Open 4; every composite is their OR, e.g. EditReveal =
        /// 1 | 2 = 3 and RevealOpen = 2 | 4 = 6.
        /// </summary>
        [Flags]
        public enum DataEntryAction
        {
            None = 0,
            Edit = 1 << 0,
            Reveal = 1 << 1,
            EditReveal = Edit | Reveal,
            Open = 1 << 2,
            EditOpen = Edit | Open,
            RevealOpen = Reveal | Open,
            EditRevealOpen = Edit | Reveal | Open
        }

        /// <summary>
        /// Holds a single Edit bit, so tables of this type can grant editing and nothing else.
        /// </summary>
        [Flags]
        public enum DefaultAction
        {
            None = 0,
            Edit = 1 << 0
        }

        /// <summary>
        /// Same bit layout as SessionAction (Edit 1, Open 2, EditOpen 3), but a separate type, so
        /// document values and session values cannot be mixed without a cast.
        /// </summary>
        [Flags]
        public enum DocumentAction
        {
            None = 0,
            Edit = 1 << 0,
            Open = 1 << 1,
            EditOpen = Edit | Open
        }

        /// <summary>
        /// Shared by the session, addon and VPN tables; HasFlag(Open) on EditOpen computes 3 &amp;
        /// 2 = 2, which equals Open, so it passes.
        /// </summary>
        [Flags]
        public enum SessionAction
        {
            None = 0,
            Edit = 1 << 0,
            Open = 1 << 1,
            EditOpen = Edit | Open
        }
    }
}
