using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Registry of the credential kinds, one per CredentialResolverConnectionType value, and the
    /// resolution of the credential entry an entry links to.
    /// </summary>
    public static class CredentialTypeManager
    {
        /// <summary>
        /// Credential link that takes the credentials of the nearest folder that sets some.
        /// </summary>
        public const string InheritedCredentialID = "1310CF82-6FAB-4B7A-9EEA-3E2E451CA2CF";

        /// <summary>
        /// Credential link that means no credentials.
        /// </summary>
        public const string NoCredentialID = "0C0C8D0A-CE6D-40E7-84D0-343D488E2DBA";

        /// <summary>
        /// Kinds that hold no secret to look up by a dynamic value.
        /// </summary>
        private static readonly CredentialResolverConnectionType[] StaticKinds =
        {
            CredentialResolverConnectionType.StoredCredentials, CredentialResolverConnectionType.RDM_Default_Credentials,
            CredentialResolverConnectionType.RDM_Prompt_Credentials, CredentialResolverConnectionType.RDM_Variable_Credentials,
            CredentialResolverConnectionType.Group_Credential, CredentialResolverConnectionType.Web_Console_Builtin
        };

        public static CredentialResolverConnectionTypeDescriptor[] Descriptors { get; } = Enum.GetValues<CredentialResolverConnectionType>().Distinct()
            .Select(t => (CredentialResolverConnectionTypeDescriptor)new DefaultCredentialResolverConnectionTypeDescriptor(t)).ToArray();

        /// <summary>
        /// The kind of a credential entry; a null sub type means the entry's own.
        /// </summary>
        public static CredentialResolverConnectionTypeDescriptor Find(Connection connection, string connectionSubType = null)
        {
            return connection == null ? null : Find(connection.Credentials.CredentialType, connectionSubType ?? connection.Credentials.ConnectionSubType);
        }

        /// <summary>
        /// Looks in the given descriptors, or in all the kinds when none are given.
        /// </summary>
        public static CredentialResolverConnectionTypeDescriptor Find(CredentialResolverConnectionType connectionType, string connectionSubType, IEnumerable<CredentialResolverConnectionTypeDescriptor> descriptors = null)
        {
            var list = (descriptors ?? Descriptors).Where(d => d.ConnectionType == connectionType).ToArray();
            return list.FirstOrDefault(d => string.Equals(d.SubType ?? string.Empty, connectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase)) ?? list.FirstOrDefault();
        }

        public static string GetTypeID(CredentialResolverConnectionType connectionType, string connectionSubType) => "Credential" + connectionType + connectionSubType;

        /// <summary>
        /// Whether the linked credential entry asks the user at each opening.
        /// </summary>
        public static bool IsPromptCredential(Connection connection)
        {
            var credential = FindCredentialConnection(connection, connection?.CredentialConnectionID);
            return credential != null && credential.Credentials.CredentialType == CredentialResolverConnectionType.RDM_Prompt_Credentials;
        }

        /// <summary>
        /// The credentials of the entry the ID links to (the inherited link walks up the
        /// folders); null when the link is empty, means none, is unknown or must be asked for.
        /// </summary>
        public static CredentialInfo GetCredentialResolved(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, CredentialResolveMode credentialResolveMode = CredentialResolveMode.ShowWindow)
        {
            var credential = FindCredentialConnection(connection, credentialConnectionID);
            if (credential == null || credential.Credentials.CredentialType == CredentialResolverConnectionType.RDM_Prompt_Credentials)
                return null;

            if (credential.ConnectionType != ConnectionType.Credential)
                return new CredentialInfo(credential.HostUserName, credential.HostDomain, credential.HostPassword);

            var credentials = credential.Credentials;
            switch (credentials.CredentialType)
            {
                case CredentialResolverConnectionType.LastPass:
                case CredentialResolverConnectionType.LastPass_CLI:
                    return FromLastPass(credentials, connection.CredentialDynamicValue);
                case CredentialResolverConnectionType.One_Password:
                case CredentialResolverConnectionType.One_Password_Cloud:
                    return FromOnePassword(credentials, connection.CredentialDynamicValue);
                case CredentialResolverConnectionType.CyberArk_AIM:
                    return FromCyberArkAim(credentials, connection.CredentialDynamicValue);
                case CredentialResolverConnectionType.Team_Pass:
                    return FromTeamPass(credentials, connection.CredentialDynamicValue);
            }

            return new CredentialInfo(credentials.UserName, credentials.Domain, credentials.Password);
        }

        /// <summary>
        /// The item of the credential's LastPass vault (its account's user name and password) that
        /// the entry names by its dynamic value, else the one the user picks; null when none.
        /// </summary>
        private static CredentialInfo FromLastPass(CredentialsConnection credentials, string itemID)
        {
            var lastPass = ServiceContainer.Resolve<ILastPassService>();
            PasswordManagerAccess.LastPass.Account item = null;
            if (string.IsNullOrEmpty(itemID))
            {
                item = lastPass.SelectLastPassEntry(credentials);
            }
            else
            {
                lastPass.Init(credentials);
                lastPass.TryGetItem(itemID, out item);
            }

            return item == null ? null : new CredentialInfo(item.Username, string.Empty, item.Password);
        }

        /// <summary>
        /// Same as <see cref="FromLastPass"/> for the credential's 1Password vault.
        /// </summary>
        private static CredentialInfo FromOnePassword(CredentialsConnection credentials, string itemID)
        {
            var onePassword = ServiceContainer.Resolve<IOnePasswordService>();
            var item = string.IsNullOrEmpty(itemID)
                ? onePassword.SelectOnePasswordEntry(credentials)
                : onePassword.GetKeyChain(credentials)?.Items.FirstOrDefault(i => string.Equals(i.Id, itemID, StringComparison.OrdinalIgnoreCase));
            return item == null ? null : new CredentialInfo(item.Username, string.Empty, item.Password);
        }

        /// <summary>
        /// The account the provider at the credential's address (ConnectionString) gives its
        /// application (UserName) for the entry's query, its dynamic value; the provider's error is
        /// shown and null returned when it gives none.
        /// </summary>
        private static CredentialInfo FromCyberArkAim(CredentialsConnection credentials, string query)
        {
            var found = ServiceContainer.Resolve<ICyberArkAimService>().GetPassword(new CyberArkAimParameter { Server = credentials.ConnectionString, AppID = credentials.UserName, Query = query });
            if (!found.IsSuccess)
            {
                UIService.ShowErrorMessage(found.ErrorMessage);
                return null;
            }

            return new CredentialInfo(found.UserName, string.Empty, found.Password);
        }

        /// <summary>
        /// The item the entry's dynamic value names on the TeamPass server at the credential's
        /// address (ConnectionString), read with its API key (Password); the error is shown and
        /// null returned when it can't be read.
        /// </summary>
        private static CredentialInfo FromTeamPass(CredentialsConnection credentials, string itemID)
        {
            try
            {
                var item = ServiceContainer.Resolve<ITeamPassService>().GetItem(credentials.ConnectionString, credentials.Password, itemID);
                return new CredentialInfo(item[0, 0], string.Empty, item[0, 1]);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                UIService.ShowErrorMessage(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Copies the linked credentials onto the entry: into its VPN settings for the VPN, else
        /// into the entry's own fields.
        /// </summary>
        public static void PrepareCredentials(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, string privateVaultSearchString = null, CredentialResolveMode credentialResolveMode = CredentialResolveMode.ShowWindow)
        {
            var info = GetCredentialResolved(connection, credentialConnectionID, destination, credentialResolveMode);
            if (info == null)
                return;

            if (destination == CredentialRepositoryDestination.VPN)
            {
                connection.VPN.UserName = info.UserName;
                connection.VPN.Domain = info.Domain;
                connection.VPN.Password = info.Password;
                return;
            }

            ConnectionTypeManager.SetHostUserName(connection, info.UserName);
            ConnectionTypeManager.SetHostDomain(connection, info.Domain);
            ConnectionTypeManager.SetHostPassword(connection, info.Password);
        }

        public static void PrepareCredentialsDomainOnly(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination)
        {
            var info = GetCredentialResolved(connection, credentialConnectionID, destination, CredentialResolveMode.Resolve);
            if (info == null)
                return;

            if (destination == CredentialRepositoryDestination.VPN)
                connection.VPN.Domain = info.Domain;
            else
                ConnectionTypeManager.SetHostDomain(connection, info.Domain);
        }

        /// <summary>
        /// The entry that gives the child its inherited credentials: the credential entry linked
        /// by the nearest folder that sets credentials, or that folder itself when it holds them.
        /// With includeSelf the child's own link is tried first.
        /// </summary>
        public static Connection GetInheritedCredentialConnection(Connection childConnection, Connection[] inheritedGroups, bool includeSelf)
        {
            if (childConnection == null)
                return null;

            if (includeSelf && !string.IsNullOrEmpty(childConnection.CredentialConnectionID) && childConnection.CredentialConnectionID != InheritedCredentialID)
                return FindCredentialConnection(childConnection, childConnection.CredentialConnectionID);

            inheritedGroups ??= GroupConnectionTypeManager.GetInheritedGroups(childConnection, true);
            for (int i = inheritedGroups.Length - 1; i >= 0; i--)
            {
                var group = inheritedGroups[i];
                if (group.CredentialConnectionID == InheritedCredentialID)
                    continue;

                return string.IsNullOrEmpty(group.CredentialConnectionID) ? group : FindCredentialConnection(group, group.CredentialConnectionID);
            }
            return null;
        }

        /// <summary>
        /// Links the entry to the credential entry.
        /// </summary>
        public static void ApplyCredentialEntry(Connection credential, Connection currentConnection)
        {
            if (credential == null || currentConnection == null)
                return;

            currentConnection.CredentialConnectionID = credential.IDString;
            currentConnection.CredentialConnectionSavedPath = credential.Group + GroupConnectionTypeManager.PathSeparator + credential.Name;
        }

        /// <summary>
        /// The dynamic value the entry sends to its credential entry; only kinds that look a
        /// secret up take one.
        /// </summary>
        public static CredentialDynamicParameterBrowseResult BrowseDynamicValue(Connection connection, Connection credential, string credentialDynamicValue, string credentialDynamicDescription)
        {
            var supported = credential != null && !StaticKinds.Contains(credential.Credentials.CredentialType);
            return new CredentialDynamicParameterBrowseResult
            {
                Success = supported && !string.IsNullOrEmpty(credentialDynamicValue),
                Value = supported ? credentialDynamicValue ?? string.Empty : string.Empty,
                Description = supported ? credentialDynamicDescription ?? string.Empty : string.Empty
            };
        }

        public static bool SupportCredentialDynamicValue(string credentialConnectionId, bool isPrivateVault = false)
        {
            var engine = isPrivateVault ? EngineCurrencyManager.PrivateVaultEngine : EngineCurrencyManager.DataSourceEngine;
            var credential = string.IsNullOrEmpty(credentialConnectionId) ? null : engine?.FindConnection(credentialConnectionId);
            return credential != null && credential.ConnectionType == ConnectionType.Credential && !StaticKinds.Contains(credential.Credentials.CredentialType);
        }

        private static Connection FindCredentialConnection(Connection connection, string credentialConnectionID)
        {
            if (connection == null || string.IsNullOrEmpty(credentialConnectionID) || credentialConnectionID == NoCredentialID)
                return null;

            if (credentialConnectionID == InheritedCredentialID)
                return GetInheritedCredentialConnection(connection, null, false);

            return EngineCurrencyManager.FromConnection(connection)?.FindConnection(credentialConnectionID);
        }
    }
}
