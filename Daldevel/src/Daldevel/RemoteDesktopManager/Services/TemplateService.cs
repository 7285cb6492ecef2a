/*
 * Exposes the template operations of ITemplateService by forwarding every call and property read
 * to the static TemplateManager, so an instance holds no state of its own and all instances share
 * the manager's template lists. The only member that does not forward is ServiceName, which
 * returns a constant. Arguments and defaults pass through unchanged, so behaviour on null, empty
 * or unknown ids is whatever TemplateManager does.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TemplateService : ITemplateService
    {
        /// <summary>
        /// Evaluated on every read rather than captured at construction, so it always reflects
        /// TemplateManager's current answer.
        /// </summary>
        public bool IsLocalTemplateSupported => TemplateManager.IsLocalTemplateSupported;

        /// <summary>
        /// Returned exactly as TemplateManager provides it; nothing is filtered or merged with
        /// SharedTemplates here.
        /// </summary>
        public Connection[] LocalTemplates => TemplateManager.LocalTemplates;

        /// <summary>
        /// Fixed identifier for this service, following the same pattern as the other services in
        /// this namespace.
        /// </summary>
        public string ServiceName => "TemplateService";

        public Connection[] SharedTemplates => TemplateManager.SharedTemplates;

        /// <summary>
        /// Each read fetches the list from TemplateManager, so callers see the manager's current
        /// collection rather than a snapshot.
        /// </summary>
        public SortableBindingList<Connection> Templates => TemplateManager.Templates;

        /// <summary>
        /// Most apply flags default to true, but applyVPN, applyCustomImage and applyPort default
        /// to false and keepAlternateHost defaults to true. They are forwarded positionally, so any
        /// change to the order here must match TemplateManager's signature exactly, or values will
        /// land on the wrong flag.
        /// </summary>
        public void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool applyHost = true, bool applyUsername = true, bool applyDomain = true, bool applyPassword = true, bool applyDescription = true, bool applyGroup = true, bool applyVPN = false, bool applyInformation = true, bool applyCustomImage = false, bool keepAlternateHost = true, bool applyTags = true, bool applyName = true, bool applyPort = false)
        {
            TemplateManager.ApplySpecificSettingsToTemplate(destination, source, applyHost, applyUsername, applyDomain, applyPassword, applyDescription, applyGroup, applyVPN, applyInformation, applyCustomImage, keepAlternateHost, applyTags, applyName, applyPort);
        }

        /// <summary>
        /// This overload takes string ids, and reset defaults to false. The overloads below take an
        /// enum as their first argument, and C# chooses among them by that argument's type.
        /// </summary>
        public Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId, bool allowNull, string currentGroup, bool reset = false)
        {
            return TemplateManager.CreateDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId, allowNull, currentGroup, reset);
        }

        /// <summary>
        /// Only the ConnectionType overload also requires a ConnectionEngine; the group, data
        /// entry, credential and document overloads take none.
        /// </summary>
        public Connection CreateDefaultTypeTemplate(ConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup, ConnectionEngine engine)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup, engine);
        }

        public Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        public Connection CreateDefaultTypeTemplate(DataEntryConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        public Connection CreateDefaultTypeTemplate(CredentialResolverConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        public Connection CreateDefaultTypeTemplate(DocumentConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        /// <summary>
        /// By default an empty result is allowed, the fallback type is Host and engine is null, and
        /// all of these reach TemplateManager as given.
        /// </summary>
        public Connection CreateFromTemplate(string id, bool allowEmpty = true, ConnectionType defaultType = ConnectionType.Host, ConnectionEngine engine = null)
        {
            return TemplateManager.CreateFromTemplate(id, allowEmpty, defaultType, engine);
        }

        /// <summary>
        /// Here allowNull defaults to false, as it does in the two sibling Create methods below.
        /// </summary>
        public Connection CreateMyPersonalCredentials(bool allowNull = false)
        {
            return TemplateManager.CreateMyPersonalCredentials(allowNull);
        }

        public Connection CreateMyPersonalPrivateKey(bool allowNull = false)
        {
            return TemplateManager.CreateMyPersonalPrivateKey(allowNull);
        }

        public Connection CreateMyPrivilegedAccount(bool allowNull = false)
        {
            return TemplateManager.CreateMyPrivilegedAccount(allowNull);
        }

        /// <summary>
        /// subTemplateId is optional and reaches TemplateManager as null when omitted, the same as
        /// in HasDefaultTypeTemplate.
        /// </summary>
        public bool EditDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null)
        {
            return TemplateManager.EditDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId);
        }

        /// <summary>
        /// Template group children are left out of the lookup unless the caller passes true.
        /// </summary>
        public Connection FindTemplate(string id, bool includeTemplateGroupChildren = false)
        {
            return TemplateManager.FindTemplate(id, includeTemplateGroupChildren);
        }

        public Connection FindTemplateByName(string name)
        {
            return TemplateManager.FindTemplateByName(name);
        }

        public string GetTemplateName(Connection connection)
        {
            return TemplateManager.GetTemplateName(connection);
        }

        public bool HasDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null)
        {
            return TemplateManager.HasDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId);
        }

        /// <summary>
        /// resetId defaults to true. SetTemplateSourceID's resetID has no default, so callers of
        /// that method must choose explicitly.
        /// </summary>
        public void InitializeTemplateInstance(Connection connection, bool resetId = true)
        {
            TemplateManager.InitializeTemplateInstance(connection, resetId);
        }

        /// <summary>
        /// Both arguments are forwarded as they are.
        /// </summary>
        public void LegacyAddTemplate(Connection connection, bool b)
        {
            TemplateManager.LegacyAddTemplate(connection, b);
        }

        public void RemoveLocalTemplate(Connection connection)
        {
            TemplateManager.RemoveLocalTemplate(connection);
        }

        public void ResetDefaultTypeTemplate(string defaultTemplateTypeId)
        {
            TemplateManager.ResetDefaultTypeTemplate(defaultTemplateTypeId);
        }

        /// <summary>
        /// credentialResolveParameters may be omitted and then reaches TemplateManager as null;
        /// ResolveMyPrivilegedAccount follows the same pattern.
        /// </summary>
        public CredentialMyPersonalCredentialResolver ResolveMyDefaultCredentials(ConnectionEngine engine, CredentialResolveParameters credentialResolveParameters = null)
        {
            return TemplateManager.ResolveMyDefaultCredentials(engine, credentialResolveParameters);
        }

        public CredentialMyPrivilegedAccountResolver ResolveMyPrivilegedAccount(ConnectionEngine engine, CredentialResolveParameters credentialResolveParameters = null)
        {
            return TemplateManager.ResolveMyPrivilegedAccount(engine, credentialResolveParameters);
        }

        public void SaveMyPersonalCredentialTypeTemplate(Connection myPersonalCredentials, ConnectionEngine engine)
        {
            TemplateManager.SaveMyPersonalCredentialTypeTemplate(myPersonalCredentials, engine);
        }

        /// <summary>
        /// isOpenWithParameter defaults to false and is forwarded unchanged.
        /// </summary>
        public Connection SelectAddEntryTemplate(bool isOpenWithParameter = false)
        {
            return TemplateManager.SelectAddEntryTemplate(isOpenWithParameter);
        }

        /// <summary>
        /// Both the id array and the flag are forwarded without being checked here.
        /// </summary>
        public Connection SelectHostConnectorTemplate(Guid[] templatesID, bool allowLocalTemplates)
        {
            return TemplateManager.SelectHostConnectorTemplate(templatesID, allowLocalTemplates);
        }

        public Connection SelectTemplate(bool keepId = false, Connection[] templates = null, bool allowLocalTemplates = false, bool isOpenWithParameters = false)
        {
            return TemplateManager.SelectTemplate(keepId, templates, isOpenWithParameters);
        }

        public void SetTemplateSourceID(Connection connection, bool resetID)
        {
            TemplateManager.SetTemplateSourceID(connection, resetID);
        }
    }
}
