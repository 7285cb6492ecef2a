/*
 * Declares template management for connections: listing local, shared and all templates, creating
 * connections from templates or per-type default templates, copying chosen settings from one
 * connection to another, and selecting templates through UI calls. It also resolves personal and
 * privileged credentials and handles template IDs and names.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="TemplateService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ITemplateService : IService
    {
        bool IsLocalTemplateSupported { get; }
        Connection[] LocalTemplates { get; }
        Connection[] SharedTemplates { get; }
        /// <summary>
        /// Templates is a SortableBindingList, while LocalTemplates and SharedTemplates are plain
        /// arrays.
        /// </summary>
        SortableBindingList<Connection> Templates { get; }
        /// <summary>
        /// Every flag after source has a default. Most default to true, but applyVPN,
        /// applyCustomImage and applyPort default to false, so a call with only destination and
        /// source leaves those three off. keepAlternateHost defaults to true.
        /// </summary>
        void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool applyHost = true, bool applyUsername = true, bool applyDomain = true, bool applyPassword = true, bool applyDescription = true, bool applyGroup = true, bool applyVPN = false, bool applyInformation = true, bool applyCustomImage = false, bool keepAlternateHost = true, bool applyTags = true, bool applyName = true, bool applyPort = false);
        /// <summary>
        /// There are six CreateDefaultTypeTemplate overloads. This one takes string IDs plus an
        /// optional reset flag. The ConnectionType overload also requires an engine. The remaining
        /// four take a specific type enum with sub-type, allowNull and currentGroup.
        /// </summary>
        Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId, bool allowNull, string currentGroup, bool reset = false);
        Connection CreateDefaultTypeTemplate(ConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup, ConnectionEngine engine);
        Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup);
        Connection CreateDefaultTypeTemplate(DataEntryConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup);
        Connection CreateDefaultTypeTemplate(CredentialResolverConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup);
        Connection CreateDefaultTypeTemplate(DocumentConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup);
        /// <summary>
        /// Only id is required; allowEmpty defaults to true, defaultType to ConnectionType.Host and
        /// engine to null. QuickConnectManager passes just a type name to
        /// TemplateManager.CreateFromTemplate, a same-named method.
        /// </summary>
        Connection CreateFromTemplate(string id, bool allowEmpty = true, ConnectionType defaultType = ConnectionType.Host, ConnectionEngine engine = null);
        /// <summary>
        /// This method and the next two share one optional allowNull flag, which defaults to false.
        /// </summary>
        Connection CreateMyPersonalCredentials(bool allowNull = false);
        Connection CreateMyPersonalPrivateKey(bool allowNull = false);
        Connection CreateMyPrivilegedAccount(bool allowNull = false);
        /// <summary>
        /// subTemplateId defaults to null here and in HasDefaultTypeTemplate.
        /// ResetDefaultTypeTemplate takes only the type ID.
        /// </summary>
        bool EditDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null);
        Connection FindTemplate(string id, bool includeTemplateGroupChildren = false);
        Connection FindTemplateByName(string name);
        string GetTemplateName(Connection connection);
        bool HasDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null);
        /// <summary>
        /// resetId defaults to true here, whereas SetTemplateSourceID requires its resetID flag.
        /// </summary>
        void InitializeTemplateInstance(Connection connection, bool resetId = true);
        void LegacyAddTemplate(Connection connection, bool b);
        void RemoveLocalTemplate(Connection connection);
        void ResetDefaultTypeTemplate(string defaultTemplateTypeId);
        /// <summary>
        /// Both resolvers take an engine and optional credentialResolveParameters, defaulting to
        /// null. Each returns its own resolver type.
        /// </summary>
        CredentialMyPersonalCredentialResolver ResolveMyDefaultCredentials(ConnectionEngine engine, CredentialResolveParameters credentialResolveParameters = null);
        CredentialMyPrivilegedAccountResolver ResolveMyPrivilegedAccount(ConnectionEngine engine, CredentialResolveParameters credentialResolveParameters = null);
        void SaveMyPersonalCredentialTypeTemplate(Connection myPersonalCredentials, ConnectionEngine engine);
        Connection SelectAddEntryTemplate(bool isOpenWithParameter = false);
        /// <summary>
        /// allowLocalTemplates is required here but optional, defaulting to false, in
        /// SelectTemplate.
        /// </summary>
        Connection SelectHostConnectorTemplate(Guid[] templatesID, bool allowLocalTemplates);
        /// <summary>
        /// All four parameters are optional: keepId, allowLocalTemplates and isOpenWithParameters
        /// default to false, and templates defaults to null.
        /// </summary>
        Connection SelectTemplate(bool keepId = false, Connection[] templates = null, bool allowLocalTemplates = false, bool isOpenWithParameters = false);
        void SetTemplateSourceID(Connection connection, bool resetID);
    }
}
