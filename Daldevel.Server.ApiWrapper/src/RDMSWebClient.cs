/*
 * Wraps a server's REST endpoints for access requests, attachments, cache invalidation and
 * connections as typed client calls. Nearly every operation comes as a pair: the Async method
 * builds a route (plus a query string, JSON object or entity as the request body) and hands it to
 * a shared helper inherited from RestClient. The synchronous twin passes that task to
 * RunSynchronous and returns its result. The methods share no state of their own; whatever they
 * have in common, such as base address or authentication, sits in the inherited helpers.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.RemoteDesktopManager;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading;
using Daldevel.Utils;

namespace Daldevel.Server.ApiWrapper
{
    public partial class RDMSWebClient : RestClient
    {
        #region Access Request Endpoints

        /// <summary>
        /// Synchronous twin of ApproveAccessRequestAsync, resolved through RunSynchronous.
        /// </summary>
        public SaveInfoEntity ApproveAccessRequest(Guid requestId, AccessRequestEntity accessRequest)
        {
            return RunSynchronous(ApproveAccessRequestAsync(requestId, accessRequest));
        }

        /// <summary>
        /// The route is fixed and the whole accessRequest entity is sent as the PUT body; requestId
        /// does not appear in the route or body built here.
        /// </summary>
        public Task<SaveInfoEntity> ApproveAccessRequestAsync(Guid requestId, AccessRequestEntity accessRequest)
        {
            return PutRequest("/accessrequest/approve", accessRequest);
        }

        public SaveInfoEntity DenyAccessRequest(Guid requestId, AccessRequestEntity accessRequest)
        {
            return RunSynchronous(DenyAccessRequestAsync(requestId, accessRequest));
        }

        /// <summary>
        /// Mirrors approval: same body, differing only in the route segment.
        /// </summary>
        public Task<SaveInfoEntity> DenyAccessRequestAsync(Guid requestId, AccessRequestEntity accessRequest)
        {
            return PutRequest("/accessrequest/deny", accessRequest);
        }

        public InfoDataEntity<AccessRequestEntity> GetAccessRequest(string requestId)
        {
            return RunSynchronous(GetAccessRequestAsync(requestId));
        }

        /// <summary>
        /// requestId is a string inserted into the path as-is, so the caller supplies it already in
        /// the form the route expects.
        /// </summary>
        public Task<InfoDataEntity<AccessRequestEntity>> GetAccessRequestAsync(string requestId)
        {
            return GetInfoDataRequest<AccessRequestEntity>($"/accessrequest/{requestId}");
        }

        public InfoMultipleDataEntity<AccessRequestEntity> GetAllAccessRequests()
        {
            return RunSynchronous(GetAllAccessRequestsAsync());
        }

        public Task<InfoMultipleDataEntity<AccessRequestEntity>> GetAllAccessRequestsAsync()
        {
            return GetInfoMultipleDataRequest<AccessRequestEntity>("/accessrequest/all");
        }

        public SaveInfoEntity GrantTemporaryAccess(AccessRequestEntity accessRequest, AccessRequestEntity[] linkedRequests = null)
        {
            return RunSynchronous(GrantTemporaryAccessAsync(accessRequest, linkedRequests));
        }

        /// <summary>
        /// Only a flag derived from linkedRequests reaches the server: createLinkedRequests is the
        /// interpolated bool from Any() on the OrEmpty() result, e.g. an empty array yields
        /// createLinkedRequests=False and one element yields createLinkedRequests=True; the array
        /// contents are not in the body.
        /// </summary>
        public Task<SaveInfoEntity> GrantTemporaryAccessAsync(AccessRequestEntity accessRequest, AccessRequestEntity[] linkedRequests = null)
        {
            return PutRequest($"/accessrequest/save?createLinkedRequests={linkedRequests.OrEmpty().Any()}", accessRequest);
        }

        public SaveInfoEntity LockAccessRequest(Guid requestId)
        {
            return RunSynchronous(LockAccessRequestAsync(requestId));
        }

        public Task<SaveInfoEntity> LockAccessRequestAsync(Guid requestId)
        {
            // Guid.ToString() without a format gives the hyphenated 36-character form, e.g.
            // /accessrequest/lock/xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx; this PUT sends no body.
            return PutRequest($"/accessrequest/lock/{requestId.ToString()}");
        }

        public SaveInfoEntity SaveAccessRequest(AccessRequestEntity accessRequest, AccessRequestEntity[] linkedRequests = null)
        {
            return RunSynchronous(SaveAccessRequestAsync(accessRequest, linkedRequests));
        }

        public Task<SaveInfoEntity> SaveAccessRequestAsync(AccessRequestEntity accessRequest, AccessRequestEntity[] linkedRequests = null)
        {
            // Builds the same route and query as GrantTemporaryAccessAsync, so the two calls send
            // identical requests for identical arguments.
            return PutRequest($"/accessrequest/save?createLinkedRequests={linkedRequests.OrEmpty().Any()}", accessRequest);
        }

        public SaveInfoEntity UnlockAccessRequest(Guid requestId)
        {
            return RunSynchronous(UnlockAccessRequestAsync(requestId));
        }

        public Task<SaveInfoEntity> UnlockAccessRequestAsync(Guid requestId)
        {
            // Counterpart of LockAccessRequestAsync on the unlock route, again with no body.
            return PutRequest($"/accessrequest/unlock/{requestId.ToString()}");
        }

        public SaveInfoEntity UpdateAccessRequestStatus(Guid requestId, AccessRequestStatus status)
        {
            return RunSynchronous(UpdateAccessRequestStatusAsync(requestId, status));
        }

        public Task<SaveInfoEntity> UpdateAccessRequestStatusAsync(Guid requestId, AccessRequestStatus status)
        {
            // The status travels as its underlying integer, not its name, e.g. a member whose
            // value is 2 gives /accessrequest/status/{id}/2; renumbering AccessRequestStatus
            // members changes what the server receives, renaming them does not.
            return PutRequest($"/accessrequest/status/{requestId.ToString()}/{(int)status}");
        }

        #endregion

        #region Attachment Endpoints

        public DeleteInfoEntity DeleteAttachment(AttachmentItem attachmentItem)
        {
            return RunSynchronous(DeleteAttachmentAsync(attachmentItem));
        }

        /// <summary>
        /// Only attachmentItem.ID is used; the item must be non-null, since reading ID from a null
        /// reference throws before any request is made.
        /// </summary>
        public Task<DeleteInfoEntity> DeleteAttachmentAsync(AttachmentItem attachmentItem)
        {
            return DeleteRequest($"/attachment/delete/{attachmentItem.ID}");
        }

        public InfoDataEntity<byte[]> DownloadAttachmentDocument(Guid attachmentID, bool offlineCacheSync = false, CancellationToken? cancellationToken = null)
        {
            return RunSynchronous(DownloadAttachmentDocumentAsync(attachmentID, offlineCacheSync, cancellationToken));
        }

        public Task<InfoDataEntity<byte[]>> DownloadAttachmentDocumentAsync(Guid attachmentID, bool offlineCacheSync = false, CancellationToken? cancellationToken = null)
        {
            // The single offlineCacheSync argument fills both the offlineCacheSync and
            // officeCacheSync query parameters, so they always carry the same True/False value;
            // the optional token goes on to DownloadEncryptedBytes.
            return DownloadEncryptedBytes($"/attachment/{attachmentID}/document?offlineCacheSync={offlineCacheSync}&officeCacheSync={offlineCacheSync}", cancellationToken);
        }

        public InfoDataEntity<AttachmentItem> GetAttachmentById(Guid attachmentId)
        {
            return RunSynchronous(GetAttachmentByIdAsync(attachmentId));
        }

        public Task<InfoDataEntity<AttachmentItem>> GetAttachmentByIdAsync(Guid attachmentId)
        {
            return GetInfoDataRequest<AttachmentItem>($"/attachment/byId/{attachmentId}");
        }

        public InfoMultipleDataEntity<AttachmentItem> GetAttachments(string connectionId)
        {
            return RunSynchronous(GetAttachmentsAsync(connectionId));
        }

        public Task<InfoMultipleDataEntity<AttachmentItem>> GetAttachmentsAsync(string connectionId)
        {
            return GetInfoMultipleDataRequest<AttachmentItem>($"/attachment/{connectionId}");
        }

        public InfoMultipleDataEntity<AttachmentItem> GetAttachmentsInVaultRespectingSizeConstraint(Guid repositoryId, int sizeInMB)
        {
            return RunSynchronous(GetAttachmentsInVaultRespectingSizeConstraintAsync(repositoryId, sizeInMB));
        }

        /// <summary>
        /// sizeInMB goes into the query unchanged, as a megabyte count next to the repository id in
        /// the path.
        /// </summary>
        public Task<InfoMultipleDataEntity<AttachmentItem>> GetAttachmentsInVaultRespectingSizeConstraintAsync(Guid repositoryId, int sizeInMB)
        {
            return GetInfoMultipleDataRequest<AttachmentItem>($"repository/{repositoryId}/attachment?sizeInMB={sizeInMB}");
        }

        public InfoDataEntity<string> GetEmbeddedAttachment(string connectionID, string privateAttachmentType, bool offlineCacheSync = false)
        {
            return RunSynchronous(GetEmbeddedAttachmentAsync(connectionID, privateAttachmentType, offlineCacheSync));
        }

        /// <summary>
        /// The parameters travel in a JSON body instead of the URL, so connectionID and the subtype
        /// string need no escaping in the route.
        /// </summary>
        public Task<InfoDataEntity<string>> GetEmbeddedAttachmentAsync(string connectionID, string privateAttachmentType, bool offlineCacheSync = false)
        {
            // As with the document download, one flag fills both OfflineCacheSync and
            // OfficeCacheSync so the two keys never differ.
            var data = new JObject
            {
                {"ConnectionID", connectionID},
                {"PrivateSubType", privateAttachmentType},
                {"OfflineCacheSync", offlineCacheSync},
                {"OfficeCacheSync", offlineCacheSync}
            };

            // GetInfoDataFromBodyRequest takes the body type and the result type; here the result
            // is a single string.
            return GetInfoDataFromBodyRequest<JObject, string>($"/attachment/embedded", data);
        }

        public InfoMultipleDataEntity<AttachmentItem> GetPrivateAttachments(string connectionID, string privateAttachmentType)
        {
            return RunSynchronous(GetPrivateAttachmentsAsync(connectionID, privateAttachmentType));
        }

        /// <summary>
        /// Same body shape as the embedded-attachment call minus the cache-sync flags, but returns
        /// a list of AttachmentItem.
        /// </summary>
        public Task<InfoMultipleDataEntity<AttachmentItem>> GetPrivateAttachmentsAsync(string connectionID, string privateAttachmentType)
        {
            var data = new JObject
            {
                {"ConnectionID", connectionID},
                {"PrivateSubType", privateAttachmentType}
            };

            return GetInfoMultipleFromBodyDataRequest<JObject, AttachmentItem>("/attachment/private", data);
        }

        public SaveInfoEntity SaveAttachment(AttachmentItem attachment, CancellationToken? cancellationToken = null)
        {
            return RunSynchronous(SaveAttachmentAsync(attachment, cancellationToken));
        }

        /// <summary>
        /// Posts the attachment entity itself; the file bytes are uploaded separately via
        /// UploadAttachmentDocumentAsync against the attachment's id.
        /// </summary>
        public Task<SaveInfoEntity> SaveAttachmentAsync(AttachmentItem attachment, CancellationToken? cancellationToken = null)
        {
            return PostRequest("/attachment/save", attachment, cancellationToken);
        }

        public SaveInfoEntity UploadAttachmentDocument(Guid attachmentID, byte[] content, CancellationToken? cancellationToken = null)
        {
            return RunSynchronous(UploadAttachmentDocumentAsync(attachmentID, content, cancellationToken));
        }

        /// <summary>
        /// Sends content as raw bytes rather than as a serialized entity and parses the reply as
        /// SaveInfoEntity; only the cancellation argument is passed by name.
        /// </summary>
        public Task<SaveInfoEntity> UploadAttachmentDocumentAsync(Guid attachmentID, byte[] content, CancellationToken? cancellationToken = null)
        {
            return PostRawData<SaveInfoEntity>($"/attachment/{attachmentID}/document", content, cancellationToken: cancellationToken);
        }

        #endregion

        #region Cache Endpoints

        public SaveInfoEntity InvalidateCacheElement(ServerCacheElement elements)
        {
            return RunSynchronous(InvalidateCacheElementAsync(elements));
        }

        /// <summary>
        /// The caller's element is wrapped in an InvalidateServerCacheEntity so the server receives
        /// it under ElementToInvalidate, not as the bare value.
        /// </summary>
        public Task<SaveInfoEntity> InvalidateCacheElementAsync(ServerCacheElement elements)
        {
            return PostRequest("/cache/invalidate-element", new InvalidateServerCacheEntity {ElementToInvalidate = elements });
        }

        #endregion

        #region Connection

        public InfoDataEntity<bool> CanSealConnection(string connectionID)
        {
            return RunSynchronous(CanSealConnectionAsync(connectionID));
        }

        /// <summary>
        /// Routed through the dedicated CanSealRequest helper rather than the generic GET helper,
        /// and yields a bool result.
        /// </summary>
        public Task<InfoDataEntity<bool>> CanSealConnectionAsync(string connectionID)
        {
            return CanSealRequest($"/connection/sealable/{connectionID}");
        }

        public SaveInfoEntity CheckIn(Guid connectionID)
        {
            return RunSynchronous(CheckInAsync(connectionID));
        }

        public Task<SaveInfoEntity> CheckInAsync(Guid connectionID)
        {
            // Check-in needs only the id in the path; the PUT carries no body.
            return PutRequest($"/connection/checkin/{connectionID}");
        }

        public SaveInfoEntity CheckOut(Guid connectionID, string comment, DateTime? expirationDate)
        {
            return RunSynchronous(CheckOutAsync(connectionID, comment, expirationDate));
        }

        public Task<SaveInfoEntity> CheckOutAsync(Guid connectionID, string comment, DateTime? expirationDate)
        {
            // The three arguments are packed into CheckOutParameters; expirationDate may be null,
            // and it is forwarded as null.
            return PostRequest("/connection/checkout", new CheckOutParameters {ConnectionID = connectionID, Comment = comment, ExpirationDate = expirationDate});
        }

        public DeleteInfoEntity DeleteConnection(string connectionID)
        {
            return RunSynchronous(DeleteConnectionAsync(connectionID));
        }

        public Task<DeleteInfoEntity> DeleteConnectionAsync(string connectionID)
        {
            return DeleteRequest($"/connection/delete/{connectionID}");
        }

        public SaveInfoEntity DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            return RunSynchronous(DeleteHistoryAsync(connectionID, historyID, date));
        }

        /// <summary>
        /// Each nullable argument becomes a JSON property, and a null argument becomes a JSON null
        /// rather than being left out, so the server always sees all three keys.
        /// </summary>
        public Task<SaveInfoEntity> DeleteHistoryAsync(Guid? connectionID, int? historyID, DateTime? date)
        {
            var data = new JObject
            {
                {"ConnectionID", connectionID},
                {"HistoryID", historyID },
                {"ModifiedDate", date}
            };
            // The date argument is sent under the key ModifiedDate.
            return PostRequest("connection/history/delete", data);
        }

        public SaveInfoEntity EntriesDeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            return RunSynchronous(EntriesDeleteHistoryAsync(connectionID, historyID, date));
        }

        /// <summary>
        /// Builds exactly the same body as DeleteHistoryAsync; only the route differs, targeting
        /// deleted entries instead of history.
        /// </summary>
        public Task<SaveInfoEntity> EntriesDeleteHistoryAsync(Guid? connectionID, int? historyID, DateTime? date)
        {
            var data = new JObject
            {
                {"ConnectionID", connectionID},
                {"HistoryID", historyID },
                {"ModifiedDate", date}
            };
            return PostRequest("connection/deleted-entries/delete", data);
        }
        public InfoMultipleDataEntity<ConnectionStateInformation> GetAllConnectionStates(Guid repositoryId)
        {
            return RunSynchronous(GetAllConnectionStatesAsync(repositoryId));
        }

        public Task<InfoMultipleDataEntity<ConnectionStateInformation>> GetAllConnectionStatesAsync(Guid repositoryId)
        {
            // repositoryId is a query parameter here, unlike most connection routes, which put ids
            // in the path.
            return GetInfoMultipleDataRequest<ConnectionStateInformation>($"/connection/states?repositoryId={repositoryId}");
        }

        public InfoDataEntity<CacheValues> GetCacheValues(string repositoryID)
        {
            return RunSynchronous(GetCacheValuesAsync(repositoryID));
        }

        public Task<InfoDataEntity<CacheValues>> GetCacheValuesAsync(string repositoryID)
        {
            // Built by string concatenation, so repositoryID lands in the path verbatim; it sits
            // under the security/repositories route rather than under connection.
            return GetInfoDataRequest<CacheValues>(@"/security/repositories/" + repositoryID + "/cachevalues");
        }

        public InfoDataEntity<ConnectionStateInformationDetail> GetCheckOut(Guid connectionID)
        {
            return RunSynchronous(GetCheckOutAsync(connectionID));
        }

        public Task<InfoDataEntity<ConnectionStateInformationDetail>> GetCheckOutAsync(Guid connectionID)
        {
            return GetInfoDataRequest<ConnectionStateInformationDetail>($"/connection/getcheckout/{connectionID}");
        }

        public InfoDataEntity<dynamic> GetConnection(Guid entryID)
        {
            return RunSynchronous(GetConnectionAsync(entryID));
        }

        /// <summary>
        /// The result is typed dynamic, so its shape is only checked when callers read members at
        /// run time; the route uses the plural connections segment.
        /// </summary>
        public Task<InfoDataEntity<dynamic>> GetConnectionAsync(Guid entryId)
        {
            return GetInfoDataRequest<dynamic>($"/connections/{entryId}");
        }

        public InfoDataEntity<ConnectionInfoEntity> GetConnectionFromHistory(Guid connectionID, int historyID)
        {
            return RunSynchronous(GetConnectionFromHistoryAsync(connectionID, historyID));
        }

        public Task<InfoDataEntity<ConnectionInfoEntity>> GetConnectionFromHistoryAsync(Guid connectionID, int historyID)
        {
            // Both the connection id and the integer history id are path segments, e.g.
            // connection/history/{guid}/5 for history entry 5.
            return GetInfoDataRequest<ConnectionInfoEntity>($"connection/history/{connectionID}/{historyID}");
        }

        public InfoMultipleDataEntity<dynamic> GetConnectionSubConnections(Guid id)
        {
            return RunSynchronous(GetConnectionSubConnectionsAsync(id));
        }

        public Task<InfoMultipleDataEntity<dynamic>> GetConnectionSubConnectionsAsync(Guid id)
        {
            // Also returns dynamic items, one per sub-connection of the entry in the path.
            return GetInfoMultipleDataRequest<dynamic>($"/connections/{id}/sub-connections");
        }

        public InfoMultipleDataEntity<ConnectionInfoEntity> GetConnectionsWithMultiVaultFilter(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters)
        {
            return RunSynchronous(GetConnectionsWithMultiVaultFilterAsync(repositoryIDs, searchParameters));
        }

        public Task<InfoMultipleDataEntity<ConnectionInfoEntity>> GetConnectionsWithMultiVaultFilterAsync(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters)
        {
            // Repository ids and search parameters are combined into one SearchMultiVaultInfo
            // body, so the search spans all listed vaults in a single request.
            return GetInfoMultipleFromBodyDataRequest<SearchMultiVaultInfo, ConnectionInfoEntity>("/connection/multivault", new SearchMultiVaultInfo { RepositoryIDs = repositoryIDs, SearchParameters = searchParameters});
        }

        public InfoMultipleDataEntity<ConnectionType> GetConnectionTypes(Guid[] repositories)
        {
            return RunSynchronous(GetConnectionTypesAsync(repositories));
        }

        public Task<InfoMultipleDataEntity<ConnectionType>> GetConnectionTypesAsync(Guid[] repositories)
        {
            // Reuses SearchMultiVaultInfo but sets only RepositoryIDs; SearchParameters keeps
            // whatever default the type gives it.
            return GetInfoMultipleFromBodyDataRequest<SearchMultiVaultInfo, ConnectionType>("/connection/connectiontypes", new SearchMultiVaultInfo { RepositoryIDs = repositories});
        }

        /// <summary>
        /// This wrapper exposes no cancellation token, so the async call always receives the
        /// default null token when reached through here.
        /// </summary>
        public InfoDataEntity<byte[]> GetCredentialEntryDetails(Guid entryId)
        {
            return RunSynchronous(GetCredentialEntryDetailsAsync(entryId));
        }

        public Task<InfoDataEntity<byte[]>> GetCredentialEntryDetailsAsync(Guid entryId, CancellationToken? cancellationToken = default)
        {
            // Returns the raw byte payload from DownloadEncryptedBytes; turning it into credential
            // details is left to the caller.
            return DownloadEncryptedBytes($"connection/{entryId}/credential-details", cancellationToken);
        }
        #endregion
    }
}
