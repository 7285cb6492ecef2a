/*
 * Gathers, finds, builds and stores connection templates from several places: local templates in
 * the application options, shared templates in the global engine, per-type default template files,
 * and three personal entries (default credentials, private key, privileged account) kept as files
 * in the local application directory. To make an entry, callers find a template (by ID local
 * first, by name shared first), copy it, and pass it through InitializeTemplateInstance or
 * SetTemplateSourceID, which record the template ID before issuing a fresh one. Personal files are
 * read by trying master-key decryption, then local-key unprotect, then deserializing; exports
 * write them back. All state is static and process-wide.
 */
using Core.Models.Data;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Helpers;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Enums;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using RemoteDesktopManager.Business.Shared.Managers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using DialogResult = System.Windows.Forms.DialogResult;
using Enum = System.Enum;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Holds no instance data; members read or change shared static sources such as the options,
    /// the engine currency managers and files on disk, so a change made through one caller is seen
    /// by every other.
    /// </summary>
    public static class TemplateManager
    {
        /// <summary>
        /// Process-wide switch read by CreateFromTemplate: when true, a template group is either
        /// flattened into one parent with its subconnections or rejected with
        /// NotImplementedException; when false, a template group is copied whole like any other
        /// template.
        /// </summary>
        public static bool FailOnTemplateGroup { get; set; }

        /// <summary>
        /// Decides in order: no current data source gives false; a data source that
        /// DataSourceManager does not count as enterprise gives true; the Enterprise, Hub and
        /// HubDataEntry types give true; any other enterprise data source follows its
        /// AllowLocalTemplates setting, where a missing engine or settings object reads as false
        /// through the null-conditional chain.
        /// </summary>
        public static bool IsLocalTemplateSupported
        {
            get
            {
                BaseConnectionDataSource dataSource = ConnectionManager.DataSource;
                if (dataSource == null)
                {
                    return false;
                }

                if (!DataSourceManager.IsEnterpriseDataSource())
                {
                    return true;
                }

                if (dataSource.DataSourceType == DataSourceType.Enterprise
                    || dataSource.DataSourceType == DataSourceType.Hub
                    || dataSource.DataSourceType == DataSourceType.HubDataEntry)
                {
                    return true;
                }

                return dataSource.Engine?.DataSourceSettings?.AllowLocalTemplates == true;
            }
        }

        /// <summary>
        /// Without a current data source there is nothing to ask, so the answer is false; otherwise
        /// the data source's own flag decides.
        /// </summary>
        public static bool IsPermissionSupported
        {
            get
            {
                var dataSource =  ConnectionManager.DataSource;

                if (dataSource == null)
                {
                    return false;
                }

                return dataSource.SupportTemplatePermissions;
            }
        }

        /// <summary>
        /// SQLite data sources and personal Hub data sources support shared templates with no
        /// further checks. Otherwise shared templates need an enterprise data source or a global
        /// engine that already holds templates, and then both the data source's
        /// IsSharedTemplateSupported flag and the engine's AllowSharedTemplates setting must be
        /// true; every remaining case gives false.
        /// </summary>
        public static bool IsSharedTemplateSupported
        {
            get
            {
                if (ConnectionManager.DataSource == null)
                {
                    return false;
                }

                var source = ConnectionManager.DataSource;

                // The && binds tighter than ||, so the hubSource pattern variable is only tested
                // when the source really is a HubConnectionDataSource.
                if (source is SQLiteConnectionDataSource
                    || source is HubConnectionDataSource hubSource && hubSource.IsHubPersonal)
                {
                    return true;
                }

                if (DataSourceManager.IsEnterpriseDataSource() || EngineCurrencyManager.GlobalEngine.HasTemplates)
                {
                    return ConnectionManager.DataSource.IsSharedTemplateSupported &&
                           EngineCurrencyManager.DataSourceEngine.DataSourceSettings.AllowSharedTemplates;
                }

                return false;
            }
        }

        /// <summary>
        /// Local templates live in the application options and are persisted through
        /// OptionManager.SaveOptions, as SaveTemplate and RemoveLocalTemplate do.
        /// </summary>
        public static Connection[] LocalTemplates => OptionManager.Options.TemplateArray;

        /// <summary>
        /// Shared templates come from the global engine and are saved or deleted through that
        /// engine's own methods.
        /// </summary>
        public static Connection[] SharedTemplates => EngineCurrencyManager.GlobalEngine.Templates;

        /// <summary>
        /// Builds the merged Templates list on each read and keeps each folder name once; a null
        /// Folder is kept once like any other value.
        /// </summary>
        public static string[] TemplateFolders => Templates.Select(x => x.Template.Folder).Distinct().ToArray();

        /// <summary>
        /// Creates a fresh list on every read, shared templates added before local ones, so adding
        /// to or removing from the returned list does not change either stored collection.
        /// </summary>
        public static SortableBindingList<Connection> Templates
        {
            get
            {
                var templates = new SortableBindingList<Connection>();
                templates.AddRange(SharedTemplates);
                templates.AddRange(LocalTemplates);
                // Ordinal comparison is case-sensitive by character code: 'Zeta' sorts before
                // 'alpha' because 'Z' is 90 and 'a' is 97. Only the first name goes through
                // NullToEmpty; string.Compare already orders a null second name before any
                // non-null one.
                templates.Sort((connection1, connection2) => string.Compare(StringUtils.NullToEmpty(connection1.TemplateName), connection2.TemplateName, StringComparison.Ordinal));

                return templates;
            }
        }

        /// <summary>
        /// Reads the add-entry mode from the data source engine's settings and maps AutoDetect to
        /// Popup, so callers never receive AutoDetect from here.
        /// </summary>
        public static AddEntryMode AddEntryMode(ConnectionEngine engine)
        {
            AddEntryMode entryMode = EngineCurrencyManager.DataSourceEngine.DataSourceSettings.AddEntryMode;
            if (entryMode == Daldevel.RemoteDesktopManager.AddEntryMode.AutoDetect)
                entryMode = Daldevel.RemoteDesktopManager.AddEntryMode.Popup;

            return entryMode;
        }

        /// <summary>
        /// Merges values from an existing entry (source) onto a template-derived entry
        /// (destination) in place, each flag choosing whether a group of fields is copied. Parent,
        /// repository, document data and ID are always copied and both template flags are cleared
        /// at the end, so the destination ends up as a plain entry carrying the source's identity.
        /// A null for either argument leaves everything untouched.
        /// </summary>
        public static void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool applyHost = true, bool applyUsername = true, bool applyDomain = true, bool applyPassword = true,
            bool applyDescription = true, bool applyGroup = true, bool applyVPN = false, bool applyInformation = true, bool applyCustomImage = false, bool keepAlternateHost = true,
            bool keepTags = true, bool applyName = true, bool applyPort = true)
        {
            if (destination == null || source == null)
                return;

            if (applyName)
                destination.Name = source.Name;
            else
                destination.Name = destination.Name;

            destination.ParentLegacy = source.ParentLegacy;
            destination.ParentID = source.ParentID;
            destination.RepositoryID = source.RepositoryID;

            Connection replacementConnection = null; // the connection will normally be the source entry, but it can also normally be the template entry;
            // PortSource picks whose port is carried over: the source entry, the template itself,
            // or, for any other value such as Default, neither; in that last case port stays -1
            // below.
            switch (destination.Template.PortSource)
            {
                case TemplatePortSource.FromConnection:
                    replacementConnection = source;
                    break;
                case TemplatePortSource.FromTemplate:
                    replacementConnection = destination;
                    break;
            }

            int port = -1;
            if (replacementConnection != null)
            {
                // A custom port wins over the host port, and its variables are expanded against
                // the same connection first. If the expanded text is not a whole number, TryParse
                // sets port to 0.
                if (!string.IsNullOrEmpty(replacementConnection.CustomPort))
                {
                    int.TryParse(VariableManager.ReplaceVariables(replacementConnection.CustomPort, replacementConnection), out port);
                }
                else
                {
                    // Without a custom port, HostPort is the starting value, but a ':port' tail on
                    // HostFull overrides it: HostFull 'srv01:3390' yields the text after the last
                    // colon, 3390. A tail that does not parse sets port to 0.
                    port = replacementConnection.HostPort;
                    if (replacementConnection.HostFull.Contains(":"))
                    {
                        int.TryParse(replacementConnection.HostFull.Substring(replacementConnection.HostFull.LastIndexOf(':') + 1), out port);
                    }
                }
            }

            // The source's HostPort is copied first; the host branch below may replace it with the
            // port worked out above.
            if (applyPort)
                destination.HostPort = source.HostPort;

            if (applyHost)
            {
                // Host resolution starts from the source's host; SSH entries use HostFull, which
                // can carry a port, while other types use Host.
                destination.HostSourceMode = source.HostSourceMode;
                destination.HostConnectionID = source.HostConnectionID;

                string host = source.ConnectionType == ConnectionType.Ssh ? source.HostFull : source.Host;
                string destTemplateHost = destination.ConnectionType == ConnectionType.Ssh ? destination.HostFull : destination.Host;

                // When the template's host text holds one of the host variables, the resolved
                // value is put into that text. Each branch rebuilds host from destTemplateHost, so
                // if several variables are present, the value from the last matching branch is the
                // one kept.
                if (destTemplateHost != null)
                {
                    if (destTemplateHost.Contains(VariableManager.HostVariable))
                    {
                        host = destTemplateHost.Replace(VariableManager.HostVariable, host);
                    }

                    if (destTemplateHost.Contains(VariableManager.HostWithoutDomainVariable))
                    {
                        // The domain is stripped from the host value as it stands at this point
                        // before it goes into the template text.
                        var hostWithoutDomain = VariableManager.GetHostWithoutDomain(host);
                        host = destTemplateHost.Replace(VariableManager.HostWithoutDomainVariable, hostWithoutDomain);
                    }

                    if (destTemplateHost.Contains(VariableManager.RemoteManagementServerHostVariable))
                    {
                        string hostWithoutRemoteManagementUrl;
                        Uri parsedUri;
                        // Only the host name of an absolute ServerRemoteManagementUrl is kept,
                        // without scheme, port or path; a relative, empty or malformed value puts
                        // an empty string in place of the variable.
                        if (Uri.TryCreate(source.MetaInformation.ServerRemoteManagementUrl, UriKind.Absolute, out parsedUri))
                            hostWithoutRemoteManagementUrl = parsedUri.Host;
                        else
                            hostWithoutRemoteManagementUrl = string.Empty;

                        host = destTemplateHost.Replace(VariableManager.RemoteManagementServerHostVariable, hostWithoutRemoteManagementUrl);
                    }
                }

                // SSH destinations take the resolved host whole in HostFull. For other types, the
                // Default port source only sets Host, while the other port sources rebuild
                // HostFull with a port.
                if (destination.ConnectionType == ConnectionType.Ssh)
                {
                    destination.HostFull = host;
                }
                else
                {
                    if (destination.Template.PortSource == TemplatePortSource.Default)
                    {
                        destination.Host = host;
                    }
                    else
                    {
                        // A positive port replaces any ':port' tail already on HostFull or is
                        // appended. Example: HostFull 'old:3389' with port 3390 becomes
                        // 'old:3390', and HostFull 'old' becomes 'old:3390'. A port of 0 or -1
                        // instead resets HostFull from Host.
                        if (applyPort && port > 0)
                        {
                            destination.HostPort = port;
                            if (destination.HostFull.Contains(":"))
                            {
                                destination.HostFull = destination.HostFull.Substring(0, destination.HostFull.LastIndexOf(":", StringComparison.Ordinal)) + ":" + port;
                            }
                            else
                            {
                                destination.HostFull = destination.HostFull + ":" + port;
                            }
                        }
                        else
                        {
                            destination.HostFull = destination.Host;

                        }

                        // The final HostFull is the resolved host plus whatever ':port' tail
                        // HostFull holds after the step above, found at the last colon. Example:
                        // host 'srv01' with HostFull 'old:3390' gives 'srv01:3390'; with an empty
                        // host the result is empty.
                        destination.HostFull = host + (destination.HostFull.Contains(":") && !string.IsNullOrEmpty(host) ? destination.HostFull.Substring(destination.HostFull.LastIndexOf(':')) : string.Empty);
                    }
                }
            }
            else
            {
                // When the host is not applied, a non-SSH destination still takes the port from
                // the chosen connection; the test is port >= 0, so only the -1 left when no
                // connection was chosen is skipped.
                if (destination.ConnectionType != ConnectionType.Ssh && applyPort && port >= 0)
                {
                    destination.HostPort = port;
                }
            }

            // Links to credential entries, saved paths, dynamic values and private-vault searches
            // move as one set whenever any of the three credential flags is on, unless the
            // template says to keep its own credentials.
            if (!destination.Template.UseCredentialsFromTemplate && (applyUsername || applyDomain || applyPassword))
            {
                destination.CredentialConnectionID = source.CredentialConnectionID;
                destination.CredentialConnectionSavedPath = source.CredentialConnectionSavedPath;
                destination.CredentialDynamicValue = source.CredentialDynamicValue;
                destination.PersonalConnectionID = source.PersonalConnectionID;
                destination.CredentialPrivateVaultSearchString = source.CredentialPrivateVaultSearchString;

            }
            // With UseCredentialsFromTemplate set, none of the user name, domain, password, OTP or
            // private key fields below are touched, so the template's own credentials survive the
            // merge.
            if (!destination.Template.UseCredentialsFromTemplate)
            {
                if (applyUsername)
                    destination.HostUserName = source.HostUserName;

                if (applyDomain)
                    destination.HostDomain = source.HostDomain;

                if (applyPassword)
                {
                    destination.HostPassword = source.HostPassword;
                    destination.OTP.Assign(source.OTP);
                }

                // Applying the password also carries private key settings: the linked key entry
                // and search string always move, and an inline key is read from the source's
                // type-specific settings and written into the destination's matching settings.
                if (applyPassword)
                {
                    DataPrivateKey privateKey = null;
                    destination.PrivateKeyConnectionID = source.PrivateKeyConnectionID;
                    destination.PrivateKeySearchString = source.PrivateKeySearchString;

                    // Source types with no case here, and destination types with no case below,
                    // carry no inline key; a PrivateKey entry can give its key through
                    // Credentials, but no destination case takes one.
                    switch (source.ConnectionType)
                    {
                        case ConnectionType.TerminalServices:
                        case ConnectionType.TeamViewer:
                        case ConnectionType.Telnet:
                            privateKey = source.Terminal.ToPrivateKey();
                            break;
                        case ConnectionType.FTP:
                        case ConnectionType.MySQL:
                            privateKey = source.Ftp.ToPrivateKey();
                            break;
                        case ConnectionType.SSHShell:
                            privateKey = source.Putty.ToPrivateKey();
                            break;
                        case ConnectionType.SCP:
                            privateKey = source.Scp.ToPrivateKey();
                            break;
                        case ConnectionType.WebDAV:
                            privateKey = source.WebDav.ToPrivateKey();
                            break;
                        case ConnectionType.PrivateKey:
                            privateKey = source.Credentials.ToPrivateKey();
                            break;
                    }

                    if (privateKey != null)
                    {
                        switch (destination.ConnectionType)
                        {
                            case ConnectionType.TerminalServices:
                            case ConnectionType.TeamViewer:
                            case ConnectionType.Telnet:
                                destination.Terminal.SetPrivateKey(privateKey);
                                break;
                            case ConnectionType.FTP:
                            case ConnectionType.MySQL:
                                destination.Ftp.SetPrivateKey(privateKey);
                                break;
                            case ConnectionType.SSHShell:
                                destination.Putty.SetPrivateKey(privateKey);
                                break;
                            case ConnectionType.SCP:
                                destination.Scp.SetPrivateKey(privateKey);
                                break;
                            case ConnectionType.WebDAV:
                                destination.WebDav.SetPrivateKey(privateKey);
                                break;
                        }
                    }
                }
            }

            // The plain, rich-text and URL forms of the description move together.
            if (applyDescription)
            {
                destination.Description = source.Description;
                destination.DescriptionRtf = source.DescriptionRtf;
                destination.DescriptionUrl = source.DescriptionUrl;
            }
            
            if (applyGroup)
            {
                destination.Group = source.Group;
                destination.GroupMain = source.GroupMain;
            }

            // The VPN settings are copied only when applyVPN is set, which by default it is not.
            if (applyVPN)
                destination.VPN = source.VPN.Clone();

            if (keepAlternateHost)
            {
                destination.AlternateHostMode = source.AlternateHostMode;
                destination.AlternateHosts = source.AlternateHosts;
            }

            // Both keyword values are read before MetaInformation may be replaced by a clone of
            // the source's, so the keepTags choice below can still restore the destination's own
            // keywords.
            var destinationKeywords = destination.MetaInformation.Keywords; 
            var sourceKeywords = source.MetaInformation.Keywords; 

            if (applyInformation)
            {
                destination.MetaInformation = source.MetaInformation.Clone();
            }
            else
            {
                // Without a full information copy, only the password history and
                // SafePasswordHistory come from the source; a null history list leaves the
                // destination's history as it was.
                var pwHistory = source.MetaInformation.ClonePasswordHistoryList();
                if (pwHistory != null)
                    destination.MetaInformation.PasswordHistory = pwHistory.ToArray();

                destination.MetaInformation.SafePasswordHistory = source.MetaInformation.SafePasswordHistory;
            }

            // keepTags true takes the source's keywords and false keeps the destination's,
            // whatever applyInformation did above.
            if (keepTags)
            {
                destination.MetaInformation.Keywords = sourceKeywords;
            }
            else
            {
                destination.MetaInformation.Keywords = destinationKeywords;
            }

            // All four image fields move together so the name, hash and custom image ID stay with
            // the image they describe.
            if (applyCustomImage)
            {
                destination.Image = source.Image;
                destination.ImageName = source.ImageName;
                destination.ImageMD5 = source.ImageMD5;
                destination.CustomImageID = source.CustomImageID;
            }

            destination.Document.Data = source.Document.Data;

            destination.ID = source.ID;
            destination.SharedTemplate = false;
            destination.LocalTemplate = false;
        }

        /// <summary>
        /// False when the entry's engine lacks subconnection support or the user cannot edit the
        /// entry; the permission task is waited on synchronously through Result. Otherwise the
        /// entry qualifies unless it is a group, is itself a subconnection or counts as a playlist
        /// type; the property pattern also rejects null.
        /// </summary>
        public static bool CanAddChild(Connection connection)
        {
            ConnectionEngine engine = EngineCurrencyManager.EngineOrDefault(connection);
            if (!SubConnectionManager.IsSupported(engine) || !engine.Security.CanEdit(connection).Result)
                return false;

            return connection is {ConnectionType: not ConnectionType.Group, IsSubConnection: false}
                   && !connection.IsPlaylistType(true);
        }

        /// <summary>
        /// Wraps a single template in a new template-group entry and returns the wrapper; null,
        /// non-template and already-grouped inputs give null. The wrapper is a clone retyped as
        /// TemplateGroup that keeps the original's repository, template flags, creator, creation
        /// time and template name, and it holds one member: a second clone of the original with the
        /// same template flags.
        /// </summary>
        public static Connection ConvertToTemplateGroup(Connection destinationTemplateGroup)
        {
            if (destinationTemplateGroup == null)
                return null;

            if (!destinationTemplateGroup.IsTemplate)
                return null;

            if (destinationTemplateGroup.IsTemplateGroup)
                return null;

            ConnectionEngine engine = EngineCurrencyManager.EngineOrDefault(destinationTemplateGroup);

            Connection templateGroup = destinationTemplateGroup.Clone(true, false);
            templateGroup.ConnectionType = ConnectionType.TemplateGroup;
            templateGroup.RepositoryID = destinationTemplateGroup.RepositoryID;
            templateGroup.LocalTemplate = destinationTemplateGroup.LocalTemplate;
            templateGroup.SharedTemplate = destinationTemplateGroup.SharedTemplate;
            templateGroup.CreatedBy = destinationTemplateGroup.CreatedBy;
            templateGroup.CreationDateTime = destinationTemplateGroup.CreationDateTime;
            templateGroup.TemplateName = destinationTemplateGroup.TemplateName;
            // UpdatedBy is formatted by the engine's user context according to the data source's
            // log-user setting, and UpdateDateTime is stamped in UTC.
            templateGroup.UpdatedBy = engine.Context.User.FormatConnectionLogUser(engine.DataSourceSettings.ConnectionLogUserType);
            templateGroup.UpdateDateTime = DateTime.UtcNow;

            destinationTemplateGroup = destinationTemplateGroup.Clone(false, false);
            destinationTemplateGroup.LocalTemplate = templateGroup.LocalTemplate;
            destinationTemplateGroup.SharedTemplate = templateGroup.SharedTemplate;

            // A group-type member gets its Name copied into Group.
            if (destinationTemplateGroup.IsGroupType(false))
                destinationTemplateGroup.Group = destinationTemplateGroup.Name;

            templateGroup.TemplateGroup = new [] { destinationTemplateGroup };

            return templateGroup;
        }

        /// <summary>
        /// Loads or builds the default template for a type ID through DoCreateDefaultTypeTemplate.
        /// With reset, the template name is cleared and a new ID is issued, so the result is a new
        /// entry rather than the stored template; a null result is returned untouched.
        /// </summary>
        public static Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, string templateSubModeID, bool allowNull, string currentGroup, bool reset = false, ConnectionEngine engine = null)
        {
            Connection template = DoCreateDefaultTypeTemplate(defaultTemplateTypeId, templateSubModeID, allowNull, currentGroup);
            if (reset && template != null)
            {
                template.TemplateName = string.Empty;
                Connection.ResetID(template);
            }

            return template;
        }

        /// <summary>
        /// Each typed overload turns its type and subtype into a type ID through the matching type
        /// manager and calls the string overload with no sub-template ID and reset set to true.
        /// </summary>
        public static Connection CreateDefaultTypeTemplate(ConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup, ConnectionEngine engine)
        {
            return CreateDefaultTypeTemplate(ConnectionTypeManager.GetTypeID(connectionType, connectionSubType), null, allowNull, currentGroup, true, engine);
        }

        public static Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return CreateDefaultTypeTemplate(GroupConnectionTypeManager.GetTypeID(connectionType, connectionSubType), null, allowNull, currentGroup, true);
        }

        public static Connection CreateDefaultTypeTemplate(DataEntryConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return CreateDefaultTypeTemplate(DataEntryConnectionTypeManager.GetTypeID(connectionType, connectionSubType), null, allowNull, currentGroup, true);
        }

        public static Connection CreateDefaultTypeTemplate(CredentialResolverConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return CreateDefaultTypeTemplate(CredentialTypeManager.GetTypeID(connectionType, connectionSubType), null, allowNull, currentGroup, true);
        }

        public static Connection CreateDefaultTypeTemplate(ContactConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return CreateDefaultTypeTemplate(ContactTypeManager.GetTypeID(connectionType, connectionSubType), null, allowNull, currentGroup, true);
        }

        public static Connection CreateDefaultTypeTemplate(DocumentConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return CreateDefaultTypeTemplate(DocumentTypeManager.GetTypeID(connectionType, connectionSubType), null, allowNull, currentGroup, true);
        }

        /// <summary>
        /// Finds a template by ID, local first then shared, and returns a prepared copy. A missing
        /// template gives null when allowEmpty is set, otherwise a fresh entry of defaultType
        /// created on the engine, which defaults to the current UI engine.
        /// </summary>
        public static Connection CreateFromTemplate(string id, bool allowEmpty = true, ConnectionType defaultType = ConnectionType.RDP, ConnectionEngine engine = null)
        {
            Connection template = FindTemplate(id);
            engine ??= EngineCurrencyManager.CurrentUIEngine;
            if (template == null)
            {
                return allowEmpty ? null : ConnectionManager.CreateConnectionInstance(defaultType, true, true, engine);
            }

            if (FailOnTemplateGroup && template.IsTemplateGroup)
            {
                Connection[] connections =
                    template.TemplateGroup.Select(c => c.Copy()).ToArray(); //Copy in order to avoid to have order or subconnection incorrect

                // A group is accepted only when every member is either a subconnection or a
                // non-group root and there is exactly one root. Example: a session plus two
                // subconnections passes and the two are attached under the session; a group entry
                // plus a session leaves the group after both Except calls, so
                // NotImplementedException is thrown.
                Connection[] rootConnections = connections.Where(c => !c.IsSubConnection && c.ConnectionType != ConnectionType.Group).ToArray();
                var children = connections.Where(c => c.IsSubConnection).ToArray();

                // Verify if template group is supported
                if (!connections.Except(rootConnections).Except(children).Any() && rootConnections.Length == 1)
                {
                    var parent = rootConnections.First();
                    children.ForEach(s =>
                    {
                        // Each copied child loses its ParentID from the template group before
                        // AddChild attaches it to the single root copy.
                        s.ParentID = null;
                        parent.AddChild(s);
                    });

                    // Initialization runs after the children are attached, so the walk over
                    // Children in SetTemplateSourceID can reach them when they appear there.
                    InitializeTemplateInstance(parent, true, engine);
                    return parent;
                }
                else
                {
                    throw new NotImplementedException("Template Groups have been temporarily disabled.");
                }
            }

            // Outside the flattening path, including any template group when FailOnTemplateGroup
            // is false, the whole template is copied and initialized with a new ID.
            var result = template.Copy();
            InitializeTemplateInstance(result, true, engine);

            return result;
        }

        /// <summary>
        /// Returns the stored default personal credentials entry, or, when none can be loaded, a
        /// blank Credentials entry or null as allowNull chooses. A policy that disables the feature
        /// returns before any file access. Every non-null result is renamed to the localized
        /// default-credentials name and set to ignore role overrides.
        /// </summary>
        public static Connection CreateMyPersonalCredentials(bool allowNull = false, ConnectionEngine engine = null)
        {
            if (PolicyManager.Policy.DisableMyPersonalCredentials)
            {
                if (allowNull)
                    return null;

                Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials, false, true, engine);
                emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;
                emptyConnection.Name = Properties.BusinessResources.CredentialSourceMode_MyDefault;

                return emptyConnection;
            }

            string fileName = GetMyPersonalCredentialsFileName();

            // With allowNull and no file yet, the editor opens so the user can create the entry;
            // EditMyPersonalCredentials loads with allowNull false, so it cannot come back into
            // this branch. If the user saves, the file exists for the check below; if not, null is
            // returned.
            if (!File.Exists(fileName) & allowNull)
            {
                EditMyPersonalCredentials(engine);
            }

            if (!File.Exists(fileName))
            {
                if (allowNull)
                    return null;

                Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials);
                emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;
                emptyConnection.Name = Properties.BusinessResources.CredentialSourceMode_MyDefault;

                return emptyConnection;
            }

            // The file is tried first as text encrypted with the master key, then, on a crypto
            // error, as protected export content under the local encryption key. An empty result
            // from either step leaves s as read, so the stored text is parsed unchanged.
            string s = File.ReadAllText(fileName);

            string newContent;

            try
            {
                newContent = s.DecryptWithKeyAsUtf8String(UnsafeAdvancedEncryptionManager.Masterkey);
                if (!string.IsNullOrEmpty(newContent))
                {
                    s = newContent;
                }
            }
            catch (DaldevelCryptoException)
            {
                try
                {
                    newContent =
                        ImportExportHelper.Unprotect(s, LocalEncryptionManager.Key.EncodeToBase64String())?.Data;
                    if (!string.IsNullOrEmpty(newContent))
                    {
                        s = newContent;
                    }
                }
                catch (DaldevelCryptoException cryptoException)
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(cryptoException);
                    if (allowNull)
                        return null;

                    Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials, false, true, engine);
                    emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;
                    emptyConnection.Name = Properties.BusinessResources.CredentialSourceMode_MyDefault;

                    return emptyConnection;
                }
            }



            Connection[] template = null;

            // Deserialization errors are logged and treated like an empty file, falling through to
            // the blank or null result below.
            try
            {
                template = SerializationManager.LoadObjectFromString(s, typeof(Connection[])) as Connection[];
            }
            catch (Exception ex)
            {
                LogManager.LogSilentErrorWithoutErrorHandling(ex);
            }

            if (template == null || template.Length == 0)
            {
                if (allowNull)
                    return null;

                Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials, false, true, engine);
                emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;
                emptyConnection.Name = Properties.BusinessResources.CredentialSourceMode_MyDefault;

                return emptyConnection;
            }

            // When migration changes the loaded entry, it is saved straight back so the next read
            // gets the migrated form. Only the first array element is ever used.
            if (MigrationConnectionManager.MigrateMyPersonnalCredentials(template[0]))
                SaveMyPersonalCredentialTypeTemplate(template[0], engine);

            template[0].Name = Properties.BusinessResources.CredentialSourceMode_MyDefault;
            template[0].Security.RoleOverride = SecurityRoleOverride.Ignore;

            return template[0];
        }

        /// <summary>
        /// Follows the same load path as CreateMyPersonalCredentials for the private key file,
        /// except that a missing file never opens the editor, blank entries are created without an
        /// engine, and there is no migration step.
        /// </summary>
        public static Connection CreateMyPersonalPrivateKey(bool allowNull = false)
        {
            if (PolicyManager.Policy.DisableMyPersonalPrivateKey)
            {
                if (allowNull)
                    return null;

                Connection emptyConnection1 = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials);
                emptyConnection1.Name = Properties.BusinessResources.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;
                emptyConnection1.Security.RoleOverride = SecurityRoleOverride.Ignore;

                return emptyConnection1;
            }

            string fileName = GetMyPersonalPrivateKeyFileName();

            if (!File.Exists(fileName))
            {
                if (allowNull)
                    return null;

                Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials);
                emptyConnection.Name = Properties.BusinessResources.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;
                emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;

                return emptyConnection;
            }

            string s = File.ReadAllText(fileName);

            string newContent;

            try
            {
                newContent = s.DecryptWithKeyAsUtf8String(UnsafeAdvancedEncryptionManager.Masterkey);
                if (!string.IsNullOrEmpty(newContent))
                {
                    s = newContent;
                }
            }
            catch (DaldevelCryptoException)
            {
                try
                {
                    newContent =
                        ImportExportHelper.Unprotect(s, LocalEncryptionManager.Key.EncodeToBase64String())?.Data;
                    if (!string.IsNullOrEmpty(newContent))
                    {
                        s = newContent;
                    }
                }
                catch (DaldevelCryptoException cryptoException)
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(cryptoException);
                    if (allowNull)
                        return null;

                    Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials);
                    emptyConnection.Name = Properties.BusinessResources.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;
                    emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;

                    return emptyConnection;
                }
            }

            // Unlike CreateMyPersonalCredentials, a deserialization exception here is not caught
            // and reaches the caller.
            Connection[] template =
                SerializationManager.LoadObjectFromString(s, typeof(Connection[])) as Connection[];

            if (template == null || template.Length == 0)
            {
                if (allowNull)
                    return null;

                Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials);
                emptyConnection.Name = Properties.BusinessResources.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;
                emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;

                return emptyConnection;
            }

            template[0].Name = Properties.BusinessResources.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;
            template[0].Security.RoleOverride = SecurityRoleOverride.Ignore;

            return template[0];
        }

        /// <summary>
        /// Same flow as CreateMyPersonalCredentials over the privileged-account file, including
        /// opening the editor when allowNull is set and no file exists, but with no migration step
        /// and with the privileged-account display name.
        /// </summary>
        public static Connection CreateMyPrivilegedAccount(bool allowNull = false, ConnectionEngine engine = null)
        {
            if (PolicyManager.Policy.DisableMyPrivilegedAccount)
            {
                if (allowNull)
                    return null;

                Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials, false, true, engine);
                emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;
                emptyConnection.Name = Properties.BusinessResources.CredentialSourceMode_PrivilegedAccount;

                return emptyConnection;
            }

            string fileName = GetMyPrivilegedAccountFileName();

            if (!File.Exists(fileName) & allowNull)
            {
                EditMyPrivilegedAccount(engine);
            }

            if (!File.Exists(fileName))
            {
                if (allowNull)
                    return null;

                Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials, false, true, engine);
                emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;
                emptyConnection.Name = Properties.BusinessResources.CredentialSourceMode_PrivilegedAccount;

                return emptyConnection;
            }

            string s = File.ReadAllText(fileName);

            string newContent;

            try
            {
                newContent = s.DecryptWithKeyAsUtf8String(UnsafeAdvancedEncryptionManager.Masterkey);
                if (!string.IsNullOrEmpty(newContent))
                {
                    s = newContent;
                }
            }
            catch (DaldevelCryptoException)
            {
                try
                {
                    newContent =
                        ImportExportHelper.Unprotect(s, LocalEncryptionManager.Key.EncodeToBase64String())?.Data;
                    if (!string.IsNullOrEmpty(newContent))
                    {
                        s = newContent;
                    }
                }
                catch (DaldevelCryptoException cryptoException)
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(cryptoException);
                    if (allowNull)
                        return null;

                    Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials, false, true, engine);
                    emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;
                    emptyConnection.Name = Properties.BusinessResources.CredentialSourceMode_PrivilegedAccount;

                    return emptyConnection;
                }
            }

            // As in CreateMyPersonalPrivateKey, a deserialization exception is not caught here.
            Connection[] template = SerializationManager.LoadObjectFromString(s, typeof(Connection[])) as Connection[];

            if (template == null || template.Length == 0)
            {
                if (allowNull)
                    return null;

                Connection emptyConnection = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials, false, true, engine);
                emptyConnection.Security.RoleOverride = SecurityRoleOverride.Ignore;
                emptyConnection.Name = Properties.BusinessResources.CredentialSourceMode_PrivilegedAccount;

                return emptyConnection;
            }

            template[0].Name = Properties.BusinessResources.CredentialSourceMode_PrivilegedAccount;
            template[0].Security.RoleOverride = SecurityRoleOverride.Ignore;

            return template[0];
        }

        /// <summary>
        /// Null is ignored; deletion is handed to the global engine, which holds the shared
        /// templates, not to the options list.
        /// </summary>
        public static void DeleteSharedTemplate(Connection connection)
        {
            if (connection == null)
                return;

            EngineCurrencyManager.GlobalEngine.DeleteTemplate(connection);
        }

        /// <summary>
        /// Looks up a local template by ID; an empty ID gives null. ToList makes a separate list,
        /// so appending group members below leaves the options untouched.
        /// </summary>
        public static Connection FindLocalTemplate(string id, bool includeTemplateGroupChildren = false)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            Guid idGuid = id.ToGuid();
            var templates = LocalTemplates.ToList();

            if (!includeTemplateGroupChildren)
                return templates.FirstOrDefault(t => t.ID == idGuid);

            // The loop starts at the original last index and walks down, so members appended to
            // the end are never visited and only one level of group nesting is searched. Top-level
            // templates sit first in the list, so a top-level ID match wins over a group member
            // with the same ID.
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                if (!templates[i].TemplateGroup.IsNullOrEmpty())
                {
                    templates.AddRange(templates[i].TemplateGroup);
                }
            }

            return templates.FirstOrDefault(t => t.ID == idGuid);
        }

        public static Connection FindLocalTemplateByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            return LocalTemplates.FirstOrDefault(t => string.Equals(t.TemplateName, name, StringComparison.OrdinalIgnoreCase));
        }

        public static Connection FindSharedTemplate(string id, bool includeTemplateGroupChildren = false)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            // A string that is not a GUID gives null instead of throwing.
            if (!Guid.TryParse(id, out Guid idGuid))
                return null;

            return FindSharedTemplate(idGuid, includeTemplateGroupChildren);
        }

        public static Connection FindSharedTemplate(Guid id, bool includeTemplateGroupChildren = false)
        {
            if (id == Guid.Empty)
                return null;

            var templates = SharedTemplates.ToList();

            if (!includeTemplateGroupChildren)
                return templates.FirstOrDefault(t => t.ID == id);

            // Same single-level expansion as in FindLocalTemplate, over a copy of the shared list.
            for (int i = templates.Count - 1; i >= 0; i--)
            {
                if (!templates[i].TemplateGroup.IsNullOrEmpty())
                {
                    templates.AddRange(templates[i].TemplateGroup);
                }
            }

            return templates.FirstOrDefault(t => t.ID == id);
        }

        public static Connection FindSharedTemplateByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            return SharedTemplates.FirstOrDefault(t => string.Equals(t.TemplateName, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Local templates take precedence over shared ones when both hold the same ID.
        /// </summary>
        public static Connection FindTemplate(string id, bool includeTemplateGroupChildren = false)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            Connection localConnection = FindLocalTemplate(id, includeTemplateGroupChildren);

            return localConnection ?? FindSharedTemplate(id, includeTemplateGroupChildren);
        }

        public static Connection FindTemplateByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            // Because originaly Name == ID, we need to be sure that this is not an guid, ID should be used instead
            if (StringUtils.IsGuid(name))
                return FindTemplate(name);

            // Name lookup checks shared templates first, the reverse of the ID order in
            // FindTemplate; both name lookups ignore case.
            Connection sharedTemplate = FindSharedTemplateByName(name);

            return sharedTemplate ?? FindLocalTemplateByName(name);
        }

        /// <summary>
        /// Qualifying templates are shared ones the user may add from, that are marked for use in
        /// add, and whose type matches the mask.
        /// </summary>
        public static Connection[] GetAddTemplates(Connection mask, ConnectionEngine engine)
        {
            return GetTemplatesWithPermission(SecurityRoleRight.Add, true, engine: engine).Where(t => t.Template.UseInAdd && t.IsTypeMatch(mask)).ToArray();
        }

        /// <summary>
        /// Falls back from the template name to the entry name to the localized default label: an
        /// entry with no template name and Name 'Web' gives 'Web', and null gives an empty string.
        /// </summary>
        public static string GetTemplateName(Connection connection)
        {
            if (connection == null)
                return string.Empty;

            string templateName = connection.TemplateName;
            if (!string.IsNullOrEmpty(templateName))
                return templateName;

            if (!string.IsNullOrEmpty(connection.Name))
                return connection.Name;

            return Properties.UIResources.lblDefaultTemplate;
        }

        /// <summary>
        /// Administrators of the engine's data source get the full list unfiltered; everyone else
        /// gets the templates whose permission for the given right lets them through.
        /// </summary>
        public static SortableBindingList<Connection> GetTemplatesWithPermission(SecurityRoleRight right, bool sharedOnly = false, ConnectionEngine engine = null)
        {
            var templates = sharedOnly ? SharedTemplates.ToSortableBindingList() : Templates;
            // Without an engine, the data source engine is used, not the current UI engine that
            // other methods here default to.
            engine ??= EngineCurrencyManager.DataSourceEngine;
            bool isAdministrator = engine.DataSource.Context.IsAdministrator;

            if (isAdministrator)
                return templates;

            var outputTemplates = new SortableBindingList<Connection>();
            foreach (Connection template in templates)
            {
                var roles = template.Template.GetPermissions(right);

                // Honor includes the template only if the user holds one of its roles; Default and
                // Ignore include it; any other override value leaves it out.
                switch (roles.Override)
                {
                    case SecurityRoleOverride.Honor:
                        if (engine.Context.Role.UserHasRole(roles.Roles, engine.Context.UserInfoID, engine.Context.User.CurrentLoggedUserName, false))
                            outputTemplates.Add(template);
                        break;
                    case SecurityRoleOverride.Default:
                    case SecurityRoleOverride.Ignore:
                        outputTemplates.Add(template);
                        break;
                }
            }

            return outputTemplates;
        }

        /// <summary>
        /// Checks only that the file exists; it is not loaded, so DoCreateDefaultTypeTemplate can
        /// still return null for a file that is present.
        /// </summary>
        public static bool HasDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId)
        {
            return File.Exists(GetDefaultTypeTemplateFileName(defaultTemplateTypeId, subTemplateId));
        }

        /// <summary>
        /// Turns a copied template into a new entry for the engine: the template's ID is saved as
        /// TemplateSourceID before any reset, both template flags are cleared, repository and
        /// privacy follow the engine, and the password history is cleared. A null engine means the
        /// current UI engine.
        /// </summary>
        public static void InitializeTemplateInstance(Connection connection, bool resetId = true, ConnectionEngine engine = null)
        {
            if (connection == null)
                return;

            engine ??= EngineCurrencyManager.CurrentUIEngine;
            SetTemplateSourceID(connection, resetId);
            connection.SharedTemplate = false;
            connection.LocalTemplate = false;
            connection.RepositoryID = engine.RepositoryID;
            connection.IsPrivate = engine.IsPrivate;
            connection.ClearPasswordHistory();
        }
        
        /// <summary>
        /// Null is ignored; the entry is handed to the global engine's LegacyAddTemplate.
        /// </summary>
        public static void LegacyAddTemplate(Connection connection, bool forceLocal)
        {
            if (connection == null)
                return;

            EngineCurrencyManager.GlobalEngine.LegacyAddTemplate(connection);
        }
        
        /// <summary>
        /// Re-encrypts the three personal files from oldMasterKey to newMasterKey. Each file that
        /// exists is read, decrypted with the old key or, failing that, unprotected with the local
        /// key, then encrypted with the new key and written back to the same path. A null old key
        /// treats the stored text as already decrypted, and a null new key writes the decrypted
        /// text back unchanged.
        /// </summary>
        public static void RekeyMyPersonnalFiles(byte[] oldMasterKey, byte[] newMasterKey)
        {
            string personalCredentials = null;
            string personalPrivateKey = null;
            string privilegedAccount = null;
            string personalCredentialsDecrypted = null;
            string personalPrivateKeyDecrypted = null;
            string privilegedAccountDecrypted = null;
            
            if (File.Exists(GetMyPersonalCredentialsFileName()))
            {
                personalCredentials = File.ReadAllText(GetMyPersonalCredentialsFileName());
            }
            
            if (File.Exists(GetMyPersonalPrivateKeyFileName()))
            {
                personalPrivateKey = File.ReadAllText(GetMyPersonalPrivateKeyFileName());
            }

            if (File.Exists(GetMyPrivilegedAccountFileName()))
            {
                privilegedAccount = File.ReadAllText(GetMyPrivilegedAccountFileName());
            }
            
            if (oldMasterKey != null)
            {
                if (!string.IsNullOrEmpty(personalCredentials))
                {
                    // The raw text is the starting value, so if both decryption attempts throw,
                    // the file's original content moves on to the encryption step; an unprotect
                    // that yields no Data gives null instead.
                    personalCredentialsDecrypted = personalCredentials;
                    try
                    {
                        personalCredentialsDecrypted = personalCredentials.DecryptWithKeyAsUtf8String(oldMasterKey);
                    }
                    catch (DaldevelCryptoException)
                    {
                        try
                        {
                            // The fallback reads the RDM-protected format using the local
                            // encryption key, not oldMasterKey.
                            personalCredentialsDecrypted =
                                ImportExportHelper.Unprotect(personalCredentials, LocalEncryptionManager.Key.EncodeToBase64String())?.Data;
                        }
                        catch (DaldevelCryptoException cryptoException)
                        {
                            // Crypto errors here go to the debug log only, and the method carries
                            // on with the other files.
                            LogManager.LogDebug(cryptoException, false);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(personalPrivateKey))
                {
                    personalPrivateKeyDecrypted = personalPrivateKey;
                    try
                    {
                        personalPrivateKeyDecrypted = personalPrivateKey.DecryptWithKeyAsUtf8String(oldMasterKey);
                    }
                    catch (DaldevelCryptoException)
                    {
                        try
                        {
                            personalPrivateKeyDecrypted =
                                ImportExportHelper.Unprotect(personalPrivateKey, LocalEncryptionManager.Key.EncodeToBase64String())?.Data;
                        }
                        catch (DaldevelCryptoException cryptoException)
                        {
                            LogManager.LogDebug(cryptoException, false);
                        }
                    }
                }
                
                if (!string.IsNullOrEmpty(privilegedAccount))
                {
                    privilegedAccountDecrypted = privilegedAccount;
                    try
                    {
                        privilegedAccountDecrypted = privilegedAccount.DecryptWithKeyAsUtf8String(oldMasterKey);
                    }
                    catch (DaldevelCryptoException)
                    {
                        try
                        {
                            privilegedAccountDecrypted =
                                ImportExportHelper.Unprotect(privilegedAccount, LocalEncryptionManager.Key.EncodeToBase64String())?.Data;
                        }
                        catch (DaldevelCryptoException cryptoException)
                        {
                            LogManager.LogDebug(cryptoException, false);
                        }
                    }
                }
            }
            else
            {
                personalCredentialsDecrypted = personalCredentials;
                personalPrivateKeyDecrypted = personalPrivateKey;
                privilegedAccountDecrypted = privilegedAccount;
            }

            if (newMasterKey != null)
            {
                if (!string.IsNullOrEmpty(personalCredentialsDecrypted))
                {
                    // Encryption asks for CipherTextVersion.Latest. If it throws, the value from
                    // the decrypt step is what gets written below.
                    try
                    {
                        personalCredentialsDecrypted =
                            personalCredentialsDecrypted.EncryptWithKeyAsBase64String(newMasterKey,
                                cipherTextVersion: CipherTextVersion.Latest);
                    }
                    catch (DaldevelCryptoException cryptoException)
                    {
                        LogManager.LogDebug(cryptoException, false);
                    }
                }

                if (!string.IsNullOrEmpty(personalPrivateKeyDecrypted))
                {
                    try
                    {
                        personalPrivateKeyDecrypted =
                            personalPrivateKeyDecrypted.EncryptWithKeyAsBase64String(newMasterKey,
                                cipherTextVersion: CipherTextVersion.Latest);
                    }
                    catch (DaldevelCryptoException cryptoException)
                    {
                        LogManager.LogDebug(cryptoException, false);
                    }
                }
                if (!string.IsNullOrEmpty(privilegedAccountDecrypted))
                {
                    try
                    {
                        privilegedAccountDecrypted =
                            privilegedAccountDecrypted.EncryptWithKeyAsBase64String(newMasterKey,
                                cipherTextVersion: CipherTextVersion.Latest);
                    }
                    catch (DaldevelCryptoException cryptoException)
                    {
                        LogManager.LogDebug(cryptoException, false);
                    }
                }
            }
            
            // Files are rewritten only if they existed when read at the start; no missing file is
            // created.
            if (personalCredentials != null)
            {
                File.WriteAllText(GetMyPersonalCredentialsFileName(), personalCredentialsDecrypted);
            }
            
            if (personalPrivateKey != null)
            {
                File.WriteAllText(GetMyPersonalPrivateKeyFileName(), personalPrivateKeyDecrypted);
            }
            
            if (privilegedAccount != null)
            {
                File.WriteAllText(GetMyPrivilegedAccountFileName(), privilegedAccountDecrypted);
            }
        }

        /// <summary>
        /// The options are saved only when something was removed and save is true; SaveTemplate
        /// passes false so it can write the options once after re-adding.
        /// </summary>
        public static void RemoveLocalTemplate(Connection connection, bool save = true)
        {
            if (connection == null)
                return;

            if (OptionManager.Options.Templates.Remove(connection) && save)
                OptionManager.SaveOptions();
        }

        /// <summary>
        /// Only the base file for the type ID, with no sub-template suffix, is deleted; a later
        /// load with allowNull false then builds the template from its type descriptor.
        /// </summary>
        public static void ResetDefaultTypeTemplate(string defaultTemplateTypeId)
        {
            string fileName = GetDefaultTypeTemplateFileName(defaultTemplateTypeId, null);
            if (!File.Exists(fileName))
                return;

            File.Delete(fileName);
        }

        /// <summary>
        /// CreateMyPersonalCredentials is called with allowNull false, so it does not return null
        /// here, though it may give a blank entry; the resolver reads that entry's credentials and
        /// runs with the UI as destination.
        /// </summary>
        public static CredentialMyPersonalCredentialResolver ResolveMyDefaultCredentials(ConnectionEngine engine, CredentialResolveParameters credentialResolveParameters = null)
        {
            Connection connection = CreateMyPersonalCredentials(false, engine);
            CredentialMyPersonalCredentialResolver credentialResolver = new CredentialMyPersonalCredentialResolver(connection.Credentials);
            credentialResolver.Execute(connection, connection, CredentialRepositoryDestination.UI, engine, credentialResolveParameters);

            return credentialResolver;
        }

        /// <summary>
        /// Same as ResolveMyDefaultCredentials, for the privileged-account entry and its resolver.
        /// </summary>
        public static CredentialMyPrivilegedAccountResolver ResolveMyPrivilegedAccount(ConnectionEngine engine, CredentialResolveParameters credentialResolveParameters = null)
        {
            Connection connection = CreateMyPrivilegedAccount(false, engine);
            CredentialMyPrivilegedAccountResolver credentialResolver = new CredentialMyPrivilegedAccountResolver(connection.Credentials);
            credentialResolver.Execute(connection, connection, CredentialRepositoryDestination.UI, engine, credentialResolveParameters);

            return credentialResolver;
        }

        /// <summary>
        /// Writes the entry alone as a one-item export to the personal credentials file, with
        /// credentials included and attachments, documentation and related entries left out. The
        /// local encryption key, in base64, is passed as master key only when that key exists and
        /// the application password encryption option is on; otherwise MasterKey is null.
        /// </summary>
        public static void SaveMyPersonalCredentialTypeTemplate(Connection connection, ConnectionEngine engine)
        {
            Connection[] template = new Connection[1];
            template[0] = connection;

            SecureString masterKey = null;
            if (LocalEncryptionManager.Key != null && OptionManager.Options.ApplicationPasswordEncrypt)
                masterKey = LocalEncryptionManager.Key.EncodeToBase64String().ToSecureString();

            ConnectionExportSettings exportSettings = new ConnectionExportSettings
            {
                IncludeCredentials = true,
                IncludeAttachments = false,
                IncludeDocumentation = false,
                LogExport = true,
                IncludeRelated = false,
                MasterKey = masterKey,
                Version = RDMExportVersion.RDM2021AndLater
            };
            ImportExportManager.ExportToRDMFile(GetMyPersonalCredentialsFileName(), template, exportSettings, false, engine);
        }

        /// <summary>
        /// Same export as SaveMyPersonalCredentialTypeTemplate, written to the privileged-account
        /// file.
        /// </summary>
        public static void SaveMyPrivilegedAccountTypeTemplate(Connection connection, ConnectionEngine engine)
        {
            Connection[] template = new Connection[1];
            template[0] = connection;

            SecureString masterKey = null;
            if (LocalEncryptionManager.Key != null && OptionManager.Options.ApplicationPasswordEncrypt)
                masterKey = LocalEncryptionManager.Key.EncodeToBase64String().ToSecureString();

            ConnectionExportSettings exportSettings = new ConnectionExportSettings
            {
                IncludeCredentials = true,
                IncludeAttachments = false,
                IncludeDocumentation = false,
                LogExport = true,
                IncludeRelated = false,
                MasterKey = masterKey,
                Version = RDMExportVersion.RDM2021AndLater
            };
            ImportExportManager.ExportToRDMFile(GetMyPrivilegedAccountFileName(), template, exportSettings, false, engine);
        }

        /// <summary>
        /// Same export as SaveMyPersonalCredentialTypeTemplate, written to the private key file.
        /// </summary>
        public static void SaveMyPersonalPrivateKeyTypeTemplate(Connection connection, ConnectionEngine engine)
        {
            Connection[] template = new Connection[1];
            template[0] = connection;

            SecureString masterKey = null;
            if (LocalEncryptionManager.Key != null && OptionManager.Options.ApplicationPasswordEncrypt)
                masterKey = LocalEncryptionManager.Key.EncodeToBase64String().ToSecureString();

            ConnectionExportSettings exportSettings = new ConnectionExportSettings
            {
                IncludeCredentials = true,
                IncludeAttachments = false,
                IncludeDocumentation = false,
                LogExport = true,
                IncludeRelated = false,
                MasterKey = masterKey,
                Version = RDMExportVersion.RDM2021AndLater
            };

            ImportExportManager.ExportToRDMFile(GetMyPersonalPrivateKeyFileName(), template, exportSettings, false, engine);
        }

        /// <summary>
        /// Password history is saved against the global engine's data source first. Local templates
        /// replace their options entry; all others go to the global engine. The template list
        /// refresh runs in finally, so it happens even when saving throws.
        /// </summary>
        public static void SaveTemplate(Connection connection, bool addConnection = true)
        {
            if (connection == null)
                return;
            try
            {
                ConnectionManager.DoSavePasswordHistory(EngineCurrencyManager.GlobalEngine.DataSource, connection);
                if (connection.LocalTemplate)
                {
                    // Removing before adding keeps a single options entry when Remove matches the
                    // template, and passing save false means the options file is written only
                    // once.
                    RemoveLocalTemplate(connection, false);
                    OptionManager.Options.Templates.Add(connection);
                    OptionManager.SaveOptions();
                }
                else
                {
                    EngineCurrencyManager.GlobalEngine.SaveTemplate(connection);
                }
            }
            finally
            {
                ActionManager.RefreshTemplates();
            }
        }

        public static Connection SelectAddEntryTemplate(bool isOpenWithParameter = false)
        {
            // With four arguments only the private SelectTemplate overload fits; the
            // three-argument calls elsewhere in this class bind to the public overload, because it
            // needs no default value filled in.
            return SelectTemplate(false, null, IsLocalTemplateSupported, isOpenWithParameter);
        }

        /// <summary>
        /// With no IDs, the choice is among shared templates the user may add from that are flagged
        /// for host entries and are session types. With IDs, each one goes through FindTemplate,
        /// unknown IDs are dropped, and the list is sorted by template name the same ordinal way as
        /// Templates.
        /// </summary>
        public static Connection SelectHostConnectorTemplate(Guid[] templatesID, bool allowLocalTemplates)
        {
            if (templatesID == null || templatesID.Length == 0)
                return SelectTemplate(false, GetTemplatesWithPermission(SecurityRoleRight.Add, true)?.Where(t => t.Template.UseInHostEntry && t.IsSessionType(false)).ToArray(), allowLocalTemplates);

            var outputTemplates = new SortableBindingList<Connection>();
            foreach (Guid templateID in templatesID)
            {
                Connection connection = FindTemplate(templateID.ToString());
                if (connection != null)
                    outputTemplates.Add(connection);
            }

            outputTemplates.Sort((aConnection1, aConnection2) => string.Compare(StringUtils.NullToEmpty(aConnection1.TemplateName), aConnection2.TemplateName, StringComparison.Ordinal));
            return SelectTemplate(false, outputTemplates.ToArray(), false);
        }
        
        /// <summary>
        /// TemplateSourceID is taken from IDString before ResetID runs, so it names the template
        /// the entry came from. The loop covers only the direct children of the connection.
        /// </summary>
        public static void SetTemplateSourceID(Connection connection, bool resetID)
        {
            connection.TemplateSourceID = connection.IDString;

            if (resetID)
                Connection.ResetID(connection);

            foreach (Connection child in connection.Children)
            {
                child.TemplateSourceID = child.IDString;

                if (resetID)
                    Connection.ResetID(child);
            }
        }
        /// <summary>
        /// Returns true when the text passes; otherwise shows one localized error naming the
        /// property in lower case and returns false. Null or empty text is checked first; then the
        /// result of VerifyLength is compared with each failure kind, and the first match picks the
        /// message. Any other VerifyLength result counts as valid.
        /// </summary>
        public static bool VerifyMandatoryProperty(MandatoryPropertyEntity mandatoryProperty, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                UIService.ShowErrorMessage(string.Format(Properties.MsgResources.TheXIsMandatory, LocalizationManager.GetEnumText(mandatoryProperty.Property).ToLower()));
                return false;
            }

            if (mandatoryProperty.VerifyLength(text.Length) == MandatoryPropertyLengthResult.MinimumLengthExceed)
            {
                UIService.ShowErrorMessage(string.Format(Properties.MsgResources.TheXMustHaveAtLeastYCharacters, LocalizationManager.GetEnumText(mandatoryProperty.Property).ToLower(), mandatoryProperty.MinimumLength));
                return false;
            }

            if (mandatoryProperty.VerifyLength(text.Length) == MandatoryPropertyLengthResult.MaximumLengthExceed)
            {
                UIService.ShowErrorMessage(string.Format(Properties.MsgResources.TheXMustHaveNoMoreThanYCharacters, LocalizationManager.GetEnumText(mandatoryProperty.Property).ToLower(), mandatoryProperty.MaximumLength));
                return false;
            }

            if (mandatoryProperty.VerifyLength(text.Length) == MandatoryPropertyLengthResult.RangeLengthExceed)
            {
                UIService.ShowErrorMessage(string.Format(Properties.MsgResources.TheXMustHaveBetweenYAndZCharacters, LocalizationManager.GetEnumText(mandatoryProperty.Property).ToLower(), mandatoryProperty.MinimumLength, mandatoryProperty.MaximumLength));
                return false;
            }

            if (mandatoryProperty.VerifyLength(text.Length) == MandatoryPropertyLengthResult.FixedLengthValidation)
            {
                // The fixed-length message uses MinimumLength as the required count.
                UIService.ShowErrorMessage(string.Format(Properties.MsgResources.TheXMustHaveYCharacters, LocalizationManager.GetEnumText(mandatoryProperty.Property).ToLower(), mandatoryProperty.MinimumLength));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Puts the template in the current group only when it has no group of its own; a null
        /// template or an empty group passes through unchanged.
        /// </summary>
        private static Connection ApplyCurrentGroup(Connection template, string currentGroup)
        {
            if (template == null || string.IsNullOrEmpty(currentGroup))
                return template;

            if (string.IsNullOrEmpty(template.Group))
                template.Group = currentGroup;

            return template;
        }

        /// <summary>
        /// A saved default template file wins. Otherwise, with allowNull false, a fresh entry is
        /// built from the first descriptor family whose type ID matches, tried in this order:
        /// connection types (including sub-templates), credential types, data entry, contact,
        /// document, group, sync and session tools, with an RDP entry as the last resort. The
        /// current group is applied to every non-null result.
        /// </summary>
        private static Connection DoCreateDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId, bool allowNull, string currentGroup)
        {
            string fileName = GetDefaultTypeTemplateFileName(defaultTemplateTypeId, subTemplateId);

            if (File.Exists(fileName))
            {
                // A file that deserializes to null, to an empty array or to only null entries
                // gives null even when allowNull is false; the descriptor fallback below is not
                // tried.
                Connection[] template = SerializationManager.LoadObjectFromFile(fileName, typeof(Connection[])) as Connection[];
                if (template == null)
                {
                    return null;
                }

                if (template.Length == 0)
                {
                    return null;
                }

                Connection varTemplate = template.FirstOrDefault(x => x != null);

                if (varTemplate == null)
                {
                    return null;
                }

                // With KeepTemplateNameOnUse, the entry's name is set to the stored template name.
                if (varTemplate.Template.KeepTemplateNameOnUse)
                    varTemplate.Name = varTemplate.TemplateName;

                // Repository and privacy come from the current UI engine, not from the stored
                // file.
                ConnectionEngine engine = EngineCurrencyManager.CurrentUIEngine;
                varTemplate.RepositoryID = engine.RepositoryID;
                varTemplate.IsPrivate = engine.IsPrivate;

                return ApplyCurrentGroup(varTemplate, currentGroup);
            }

            if (allowNull)
            {
                return null;
            }

            var connectionType = FindConnectionTypeDescriptorFromDefaultTypeTemplateID(defaultTemplateTypeId);

            if (connectionType != null)
            {
                Connection template = ConnectionManager.CreateConnectionInstance(connectionType.ConnectionType);
                template.ConnectionSubType = connectionType.SubType;
                // The descriptor applies the sub-template, so sub-template defaults come from the
                // type descriptor when no file exists.
                connectionType.ApplySubTemplate(template, subTemplateId);

                return ApplyCurrentGroup(template, currentGroup);
            }

            var credentialResolverConnectionType = FindCredentialResolverConnectionTypeDescriptorFromDefaultTypeTemplateID(defaultTemplateTypeId);

            if (credentialResolverConnectionType != null)
            {
                // Each remaining family creates its base entry type and writes the descriptor's
                // type and subtype into that family's own settings.
                Connection template = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials);
                template.Credentials.CredentialType = credentialResolverConnectionType.ConnectionType;
                template.Credentials.ConnectionSubType = credentialResolverConnectionType.SubType;

                return ApplyCurrentGroup(template, currentGroup);
            }

            var dataEntryConnectionType = FindDataEntryTypeDescriptorFromDefaultTypeTemplateID(defaultTemplateTypeId);

            if (dataEntryConnectionType != null)
            {
                Connection template = ConnectionManager.CreateConnectionInstance(ConnectionType.DataEntry);
                template.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo(dataEntryConnectionType.ConnectionType, dataEntryConnectionType.SubType));

                return ApplyCurrentGroup(template, currentGroup);
            }

            var contactConnectionType = FindContactTypeDescriptorFromDefaultTypeTemplateID(defaultTemplateTypeId);

            if (contactConnectionType != null)
            {
                Connection template = ConnectionManager.CreateConnectionInstance(ConnectionType.Contact);
                template.MetaInformation.ContactType = contactConnectionType.ConnectionType;
                template.MetaInformation.ConnectionSubType = contactConnectionType.SubType;

                return ApplyCurrentGroup(template, currentGroup);
            }

            var documentConnectionType = FindDocumentTypeDescriptorFromDefaultTypeTemplateID(defaultTemplateTypeId);

            if (documentConnectionType != null)
            {
                Connection template = ConnectionManager.CreateConnectionInstance(ConnectionType.Document);
                template.Document.DocumentType = documentConnectionType.ConnectionType;
                template.Document.ConnectionSubType = documentConnectionType.SubType;

                return ApplyCurrentGroup(template, currentGroup);
            }

            var groupConnectionType = FindGroupTypeDescriptorFromDefaultTypeTemplateID(defaultTemplateTypeId);

            if (groupConnectionType != null)
            {
                Connection template = ConnectionManager.CreateConnectionInstance(ConnectionType.Group);
                template.GroupDetails.GroupType = groupConnectionType.ConnectionType;
                template.GroupDetails.ConnectionSubType = groupConnectionType.SubType;

                return ApplyCurrentGroup(template, currentGroup);
            }

            var syncConnectionType = FindSyncTypeDescriptorFromDefaultTypeTemplateID(defaultTemplateTypeId);

            if (syncConnectionType != null)
            {
                Connection template = ConnectionManager.CreateConnectionInstance(ConnectionType.Synchronization);
                template.Sync.SyncType = syncConnectionType.ConnectionType;
                template.Sync.ConnectionSubType = syncConnectionType.SubType;

                return ApplyCurrentGroup(template, currentGroup);
            }

            var sessionToolConnectionType = FindSessionToolTypeDescriptorFromDefaultTypeTemplateID(defaultTemplateTypeId);

            if (sessionToolConnectionType != null)
            {
                Connection template = ConnectionManager.CreateConnectionInstance(ConnectionType.Tool);
                template.Tools.ConnectionType = sessionToolConnectionType.ConnectionType;
                template.Tools.ConnectionSubType = sessionToolConnectionType.SubType;

                return ApplyCurrentGroup(template, currentGroup);
            }

            // Reached only when no descriptor family matches the ID.
            return ApplyCurrentGroup(ConnectionManager.CreateConnectionInstance(ConnectionType.RDP), currentGroup);
        }

        /// <summary>
        /// Matches a descriptor by its TypeID or by TypeID followed directly by one of its
        /// sub-template IDs: for TypeID 'X' and sub-template 'Y', 'XY' matches. Descriptors are
        /// checked in the order Descriptors yields them, and the first match is returned.
        /// </summary>
        private static ConnectionTypeDescriptor FindConnectionTypeDescriptorFromDefaultTypeTemplateID(string defaultTemplateTypeId)
        {
            foreach (ConnectionTypeDescriptor connectionType in ConnectionTypeManager.Descriptors)
            {
                if (connectionType.TypeID == defaultTemplateTypeId)
                {
                    return connectionType;
                }

                foreach (var subTemplate in connectionType.SubTemplateDescriptors)
                {
                    var folder = subTemplate.SubTemplateID;
                    var defaultTemplatTypeID = connectionType.TypeID + folder;
                    if (defaultTemplateTypeId == defaultTemplatTypeID)
                    {
                        return connectionType;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Each of these finders returns the first descriptor of its family whose TypeID equals the
        /// ID exactly, with no sub-template matching, or null.
        /// </summary>
        private static ContactTypeDescriptor FindContactTypeDescriptorFromDefaultTypeTemplateID(string defaultTemplateTypeId)
        {
            return ContactTypeManager.Descriptors.FirstOrDefault(d => d.TypeID == defaultTemplateTypeId);
        }

        private static CredentialResolverConnectionTypeDescriptor FindCredentialResolverConnectionTypeDescriptorFromDefaultTypeTemplateID(string defaultTemplateTypeId)
        {
            return CredentialTypeManager.Descriptors.FirstOrDefault(d => d.TypeID == defaultTemplateTypeId);
        }

        private static DataEntryConnectionTypeDescriptor FindDataEntryTypeDescriptorFromDefaultTypeTemplateID(string defaultTemplateTypeId)
        {
            return DataEntryConnectionTypeManager.Descriptors.FirstOrDefault(d => d.TypeID == defaultTemplateTypeId);
        }

        private static DocumentTypeDescriptor FindDocumentTypeDescriptorFromDefaultTypeTemplateID(string defaultTemplateTypeId)
        {
            return DocumentTypeManager.Descriptors.FirstOrDefault(d => d.TypeID == defaultTemplateTypeId);
        }

        private static GroupConnectionTypeDescriptor FindGroupTypeDescriptorFromDefaultTypeTemplateID(string defaultTemplateTypeId)
        {
            return GroupConnectionTypeManager.Descriptors.FirstOrDefault(d => d.TypeID == defaultTemplateTypeId);
        }

        private static SessionToolConnectionTypeDescriptor FindSessionToolTypeDescriptorFromDefaultTypeTemplateID(string defaultTemplateTypeId)
        {
            return SessionToolTypeManager.Descriptors.FirstOrDefault(d => d.TypeID == defaultTemplateTypeId);
        }

        private static SyncTypeDescriptor FindSyncTypeDescriptorFromDefaultTypeTemplateID(string defaultTemplateTypeId)
        {
            return SyncTypeManager.Descriptors.FirstOrDefault(d => d.TypeID == defaultTemplateTypeId);
        }

        /// <summary>
        /// Builds 'type_sub.rdt' in the default-type template directory, or 'type.rdt' when there
        /// is no sub ID or the type ID already ends with it. Example: type 'X' with sub 'Y' gives
        /// 'X_Y.rdt', while type 'XY' with sub 'Y' gives 'XY.rdt', the combined form that
        /// FindConnectionTypeDescriptorFromDefaultTypeTemplateID accepts.
        /// </summary>
        private static string GetDefaultTypeTemplateFileName(string defaultTemplateTypeId, string subTemplateId)
        {
            if (!string.IsNullOrEmpty(subTemplateId))
            {
                if (defaultTemplateTypeId.EndsWith(subTemplateId, StringComparison.Ordinal))
                {
                    return Path.Combine(FileManager.DefaultTypeTemplateDirectory, defaultTemplateTypeId + ".rdt");
                }

                subTemplateId = "_" + subTemplateId;
            }

            return Path.Combine(FileManager.DefaultTypeTemplateDirectory, defaultTemplateTypeId + subTemplateId + ".rdt");
        }

        /// <summary>
        /// The three personal files have fixed names in the local application directory; the
        /// Create, Save, Reset, Has and Rekey methods reach them through these getters.
        /// </summary>
        private static string GetMyPersonalCredentialsFileName()
        {
            return Path.Combine(FileManager.LocalApplicationDirectory, "Credentials.rdt");
        }

        private static string GetMyPrivilegedAccountFileName()
        {
            return Path.Combine(FileManager.LocalApplicationDirectory, "PrivilegedAccount.rdt");
        }

        private static string GetMyPersonalPrivateKeyFileName()
        {
            return Path.Combine(FileManager.LocalApplicationDirectory, "PrivateKey.rdt");
        }

        /// <summary>
        /// An entry counts as empty when it is null or still an Inherited credential with no user
        /// name and no password; the edit methods use this to ask for a credential type first.
        /// </summary>
        private static bool IsEmptyMyDefault(Connection connection)
        {
            if (connection == null)
                return true;

            return connection.Credentials.CredentialType == CredentialResolverConnectionType.Inherited
                   && string.IsNullOrEmpty(connection.Credentials.UserName)
                   && string.IsNullOrEmpty(connection.Credentials.Password);
        }

        /// <summary>
        /// Exports the entry alone, with credentials and without attachments, documentation or
        /// related entries, to the file named from the type ID with no sub ID; unlike the personal
        /// files, no master key is set.
        /// </summary>
        private static void SaveDefaultTypeTemplate(string defaultTemplateTypeId, Connection connection)
        {
            Connection[] template = new Connection[1];
            template[0] = connection;

            ConnectionExportSettings exportSettings = new ConnectionExportSettings
            {
                IncludeCredentials = true,
                IncludeAttachments = false,
                IncludeDocumentation = false,
                LogExport = true,
                IncludeRelated = false
            };

            ImportExportManager.ExportToRDMFile(GetDefaultTypeTemplateFileName(defaultTemplateTypeId, null), template, exportSettings, true);
        }

        /// <summary>
        /// No data source gives false; the Enterprise, Hub and HubDataEntry types, and any data
        /// source that is not an advanced one, give true; other advanced data sources follow their
        /// AllowLocalPasswordTemplates setting.
        /// </summary>
        public static bool IsLocalPasswordTemplateSupported
        {
            get
            {
                if (ConnectionManager.DataSource == null)
                {
                    return false;
                }

                if (ConnectionManager.DataSource.DataSourceType == DataSourceType.Enterprise
                    || ConnectionManager.DataSource.DataSourceType == DataSourceType.Hub
                    || ConnectionManager.DataSource.DataSourceType == DataSourceType.HubDataEntry
                    || !DataSourceManager.IsAdvancedDataSource)
                {
                    return true;
                }

                return ConnectionManager.DataSourceSettings.AllowLocalPasswordTemplates;
            }
        }
        /// <summary>
        /// Once the file is deleted, the next CreateMyPersonalCredentials returns a blank entry or
        /// null, or opens the editor when allowNull is set; the two Reset methods below do the same
        /// for their files.
        /// </summary>
        public static void ResetMyPersonalCredentialTypeTemplate()
        {
            string fileName = GetMyPersonalCredentialsFileName();
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        public static void ResetMyPersonalPrivateKeyTemplate()
        {
            string fileName = GetMyPersonalPrivateKeyFileName();
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        public static void ResetMyPrivilegedAccountTemplate()
        {
            string fileName = GetMyPrivilegedAccountFileName();
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        /// <summary>
        /// Opens the current default template for the type, stored or freshly built, in the editor
        /// as a clone, so closing without saving leaves the loaded object untouched. Only an edited
        /// result is saved, and the save goes to the file named from defaultTemplateTypeId alone.
        /// </summary>
        public static bool EditDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId)
        {
            var connection = CreateDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId, false, string.Empty);

            connection = connection.Clone(false, true);

            ConnectionEditorParameters parameters = new ConnectionEditorParameters();
            parameters.Connection = connection;
            parameters.IsNew = false;
            parameters.ShowSidebar = true;
            parameters.ConnectionEditMode = ConnectionEditMode.Application;
            ConnectionEditorResult result = UIService.ShowConnectionEditor(parameters) as ConnectionEditorResult;
            if (result == null)
                return false;

            if (result.Edited)
            {
                SaveDefaultTypeTemplate(defaultTemplateTypeId, connection);
                return true;
            }

            return false;
        }

        public static bool HasMyPersonalCredentialTypeTemplate()
        {
            return File.Exists(GetMyPersonalCredentialsFileName());
        }

        public static bool HasMyPersonalPrivateKeyTemplate()
        {
            return File.Exists(GetMyPersonalPrivateKeyFileName());
        }

        public static bool HasMyPersonalPrivilegedAccountTemplate()
        {
            return File.Exists(GetMyPrivilegedAccountFileName());
        }

        /// <summary>
        /// Loads the current entry (not null, since allowNull is false), asks for a credential type
        /// if it is still empty, then edits it in default-credentials mode with the general tab
        /// hidden and type changes allowed. Cancelling the type prompt or closing without edits
        /// returns false; an edited entry is saved and true is returned.
        /// </summary>
        public static bool EditMyPersonalCredentials(ConnectionEngine engine)
        {
            Connection connection = CreateMyPersonalCredentials(false);

            if (IsEmptyMyDefault(connection))
            {
                var credentialType = UIService.SelectCredentialType();
                if (credentialType.Canceled)
                    return false;

                connection.Credentials.CredentialType = credentialType.CredentialType;
                connection.Credentials.ConnectionSubType = credentialType.ConnectionSubType;
            }

            ConnectionEditorParameters parameters = new ConnectionEditorParameters();
            parameters.Connection = connection;
            parameters.IsNew = false;
            parameters.ShowSidebar = true;
            parameters.ConnectionEditMode = ConnectionEditMode.Application;
            parameters.ShowGeneralTab = false;
            parameters.CanChangeType = true;
            parameters.IsMyDefaultCredentialsMode = true;

            ConnectionEditorResult result = UIService.ShowConnectionEditor(parameters) as ConnectionEditorResult;
            if (result == null)
                return false;

            if (result.Edited)
            {
                SaveMyPersonalCredentialTypeTemplate(connection, engine);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The credential type is set to PrivateKey before editing and type changes are turned off,
        /// so an entry saved from here is always a private-key credential.
        /// </summary>
        public static bool EditMyPersonalPrivateKey(ConnectionEngine engine)
        {
            var connection = CreateMyPersonalPrivateKey(false);
            connection.Credentials.CredentialType = CredentialResolverConnectionType.PrivateKey;

            ConnectionEditorParameters parameters = new ConnectionEditorParameters();
            parameters.Connection = connection;
            parameters.IsNew = false;
            parameters.ShowSidebar = true;
            parameters.ConnectionEditMode = ConnectionEditMode.Application;
            parameters.ShowGeneralTab = false;
            parameters.CanChangeType = false;
            parameters.IsMyDefaultPrivateKeyMode = true;

            ConnectionEditorResult result = UIService.ShowConnectionEditor(parameters) as ConnectionEditorResult;
            if (result == null)
                return false;

            if (result.Edited)
            {
                SaveMyPersonalPrivateKeyTypeTemplate(connection, engine);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same flow as EditMyPersonalCredentials, for the privileged-account file and its editor
        /// mode.
        /// </summary>
        public static bool EditMyPrivilegedAccount(ConnectionEngine engine)
        {
            Connection connection = CreateMyPrivilegedAccount(false);

            if (IsEmptyMyDefault(connection))
            {
                var credentialType = UIService.SelectCredentialType();
                if (credentialType.Canceled)
                    return false;

                connection.Credentials.CredentialType = credentialType.CredentialType;
                connection.Credentials.ConnectionSubType = credentialType.ConnectionSubType;
            }

            ConnectionEditorParameters parameters = new ConnectionEditorParameters();
            parameters.Connection = connection;
            parameters.IsNew = false;
            parameters.ShowSidebar = true;
            parameters.ConnectionEditMode = ConnectionEditMode.Application;
            parameters.ShowGeneralTab = false;
            parameters.CanChangeType = true;
            parameters.IsMyDefaultPrivilegedAccountMode = true;

            ConnectionEditorResult result = UIService.ShowConnectionEditor(parameters) as ConnectionEditorResult;
            if (result == null)
                return false;

            if (result.Edited)
            {
                SaveMyPrivilegedAccountTypeTemplate(connection, engine);
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when a stored personal key uses an encrypted key file whose path lies in
        /// neither shared nor private storage; a missing file gives false without loading anything.
        /// </summary>
        public static bool MyPersonalPrivateKeyNeedAndroid11Migration()
        {
            if (!HasMyPersonalPrivateKeyTemplate())
                return false;

            var connection = CreateMyPersonalPrivateKey();

            return connection.Credentials.PrivateKeyType == PrivateKeyType.PrivateKeyTypeEncryptedFile
                   && !connection.Credentials.PrivateKeyFileName.IsLocatedInSharedStorage()
                   && !connection.Credentials.PrivateKeyFileName.IsLocatedInPrivateStorage();
        }

        /// <summary>
        /// Shows the template picker and, on OK, returns a copy of the chosen template with its
        /// source ID recorded; keepId false gives the copy a new ID, and the user's choice about
        /// template credentials is written onto it. Cancel, or a template that can no longer be
        /// found, gives null; any other dialog result gives a new RDP entry.
        /// </summary>
        public static Connection SelectTemplate(bool keepId, Connection[] templates, bool isOpenWithParameters = false)
        {
            var selectResult = UIService.ShowSelectTemplate(templates, true, false, isOpenWithParameters);

            switch (selectResult.Result)
            {
                case DialogResult.OK:

                    Connection connection = FindTemplate(selectResult.TemplateId)?.Copy();
                    if (connection == null)
                        return null;

                    SetTemplateSourceID(connection, !keepId);

                    connection.Template.UseCredentialsFromTemplate = selectResult.UseCredentialsFromTemplate;
                    return connection;
                case DialogResult.Cancel:
                    return null;
            }

            return ConnectionManager.CreateConnectionInstance(ConnectionType.RDP, true, true);
        }

        public static Guid[] SelectHostEntryTemplates(Guid[] selectedTemplates)
        {
            return null;
        }

        public static Connection SelectTemplateSessionTool()
        {
            return null;
        }

        /// <summary>
        /// Returns the picked template IDs only when the dialog ends with OK; otherwise null.
        /// </summary>
        public static Guid[] SelectTemplatesID()
        {
            var selectResult = UIService.ShowSelectTemplate(null, false, true, false);

            if (selectResult.Result == DialogResult.OK)
                return selectResult.TemplateIds;

            return null;
        }

        /// <summary>
        /// Shows the templates held by Kernel.TemplateService and returns that service's match for
        /// the chosen ID; no Copy or SetTemplateSourceID call is made here, unlike the public
        /// overload. Any dialog result other than OK gives null.
        /// </summary>
        private static Connection SelectTemplate(bool keepId, Connection[] templates, bool allowLocalTemplates, bool isOpenWithParameters = false)
        {
            var selectResult = UIService.ShowSelectTemplate(Kernel.TemplateService.Templates.ToArray(), true, false, true);

            if (selectResult.Result != DialogResult.OK)
                return null;

            return Kernel.TemplateService.FindTemplate(selectResult.TemplateId, false);
        }
    }
}
