/*
 * Exposes privileged-access operations on credentials, checkouts, accounts, team folders, OTP,
 * logs and next actions as method pairs. In each pair the synchronous method passes its async
 * counterpart's task to RunSynchronous, and the async method builds a relative URL and hands it to
 * a shared request helper chosen by HTTP verb and payload style. Results come back inside
 * InfoDataEntity or SaveInfoEntity wrappers, so callers read the SaveResult and error text rather
 * than a bare payload. A few async methods do extra work around the request: unwrapping a paged
 * envelope, parsing OTP settings, converting a password to SecureString, and a check-in that first
 * reads a credential's checkouts and then writes one back.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Constants;
using Daldevel.RemoteDesktopManager.Helpers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Server.ApiWrapper.Models.Credentials;
using Daldevel.Server.ApiWrapper.Models.Folders;
using Daldevel.Server.ApiWrapper.Models.Pam.Dto;
using Daldevel.Server.ApiWrapper.Models.PAM;
using Daldevel.Server.ApiWrapper.Models.RemoteManagement;
using Daldevel.Server.ApiWrapper.Paging;
using Daldevel.Server.Models;
using Daldevel.Server.Models.DataSource;
using Daldevel.Server.Models.Folders;
using Daldevel.Server.Models.RemoteManagement;
using Daldevel.Server.Models.Shared.Pam.Dto;
using Daldevel.Server.Pam.Dto;
using Daldevel.Server.Pam.Dto.PamDashboard;
using Daldevel.Server.Pam.Dto.Log;
using IdentityModel.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;
using System.Web;
using Daldevel.Server.EntryNextAction;
using Daldevel.Server.Entities;
using Daldevel.Server.Managers.Pam.Enums;
using Daldevel.Server.Services.Windows;
using Daldevel.Utils;

namespace Daldevel.Server.ApiWrapper
{
    using EntryNextAction = Daldevel.Server.EntryNextAction.EntryNextAction;

    public partial class RDMSWebClient : RestClient
    {
        /// <summary>
        /// Delete a PAM account object from RDMS
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public InfoDataEntity<PamCredential> DeletePamCredential(Guid id)
        {
            // Passes the async delete task to RunSynchronous, so callers get the same
            // InfoDataEntity result without awaiting.
            return RunSynchronous<InfoDataEntity<PamCredential>>(DeletePamCredentialAsync(id));
        }

        /// <summary>
        /// Delete a PAM account object from RDMS Async
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Task<InfoDataEntity<PamCredential>> DeletePamCredentialAsync(Guid id)
        {
            // The Guid is interpolated with its default hyphenated format, so the path needs no
            // escaping; typing the helper on PamCredential makes any returned payload deserialize
            // as a credential.
            return DeletePamRequest<PamCredential>($"/pam/credentials/{id}");
        }

        /// <summary>
        /// Get a PAM credential
        /// </summary>
        /// <param name="id">id of account</param>
        /// <returns></returns>
        public InfoDataEntity<PamCredential> GetPamCredential(Guid id)
        {
            return RunSynchronous<InfoDataEntity<PamCredential>>(GetPamCredentialAsync(id));
        }

        /// <summary>
        /// Get a PAM credential
        /// </summary>
        /// <param name="id">id of account</param>
        /// <returns></returns>
        public Task<InfoDataEntity<PamCredential>> GetPamCredentialAsync(Guid id)
        {
            // Uses the same path as the delete call; only the helper, and so the HTTP verb,
            // differs.
            return GetPamDataRequest<PamCredential>($"/pam/credentials/{id}");
        }
        /// <summary>
        /// Retrieve all Pam credentials
        /// </summary>
        /// <returns></returns>
        public InfoDataEntity<PamCredential[]> GetPamCredentials()
        {
            return RunSynchronous<InfoDataEntity<PamCredential[]>>(GetPamCredentialsAsync());
        }

        /// <summary>
        /// Retrieve all Pam credentials
        /// </summary>
        /// <returns></returns>
        public Task<InfoDataEntity<PamCredential[]>> GetPamCredentialsAsync()
        {
            // Sends no query string, so no folder filter is applied; compare the folder-scoped
            // variant below, which hits the same path.
            return GetPamDataRequest<PamCredential[]>($"/pam/credentials");
        }

        /// <summary>
        /// Retrieve all Pam credentials by folder
        /// </summary>
        /// <returns></returns>
        public InfoDataEntity<PamCredential[]> GetPamCredentialsByFolder(Guid folderID)
        {
            return RunSynchronous<InfoDataEntity<PamCredential[]>>(GetPamCredentialsByFolderAsync(folderID));
        }

        /// <summary>
        /// Retrieve all Pam credentials by folder
        /// </summary>
        /// <returns></returns>
        public Task<InfoDataEntity<PamCredential[]>> GetPamCredentialsByFolderAsync(Guid folderID)
        {
            // Narrows the collection request with a folderId query parameter rather than a nested
            // route.
            return GetPamDataRequest<PamCredential[]>($"/pam/credentials?folderId={folderID}");
        }

        /// <summary>
        /// Reset the password of a credential.
        /// </summary>
        /// <returns></returns>
        public InfoDataEntity<object> ResetPamCredentialPassword(Guid id)
        {
            return RunSynchronous<InfoDataEntity<Object>>(ResetPamCredentialPasswordAsync(id));
        }

        /// <summary>
        /// Reset the password of a credential.
        /// </summary>
        public Task<InfoDataEntity<Object>> ResetPamCredentialPasswordAsync(Guid id)
        {
            // Sends a PATCH with no body; the reset is addressed purely by the credential id in
            // the path, and the result carries only status, typed as object.
            return PatchRequestNoContent($"pam/passwords/{id}/reset");
        }

        /// <summary>
        /// Save(edit or create) PAM account object from RDMS
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public SaveInfoEntity SavePamCredential(PamCredential account)
        {
            return RunSynchronous<SaveInfoEntity>(SavePamCredentialAsync(account));
        }

        /// <summary>
        /// Save(edit or create) PAM account object from RDMS
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public async Task<SaveInfoEntity> SavePamCredentialAsync(PamCredential account)
        {
            // A single PUT to the credential's own ID serves both create and edit, so account.ID
            // must already be set before the call, even for a new credential, because it forms the
            // URL; a null account throws when ID is read.
            return await PutPamRequest<PamCredential>($"/pam/credentials/{account.ID}", account).ConfigureAwait(false);
        }

        public InfoDataEntity<BrarovanPamCheckout> CancelCheckoutRequest(Guid checkoutId)
        {
            // Synchronous counterpart of the cancel call; the returned checkout comes from the
            // async method unchanged.
            return RunSynchronous<InfoDataEntity<BrarovanPamCheckout>>(CancelCheckoutRequestAsync(checkoutId));
        }

        public Task<InfoDataEntity<BrarovanPamCheckout>> CancelCheckoutRequestAsync(Guid checkoutId)
        {
            // Cancellation is issued through the GET data helper on a cancel sub-route, and the
            // response is deserialized as a checkout.
            return GetPamDataRequest<BrarovanPamCheckout>($"pam/checkouts/{checkoutId}/cancel");
        }

        public InfoDataEntity<BrarovanPamCheckout> CheckoutPamCredential(BrarovanPamCheckout checkout)
        {
            // Synchronous counterpart of creating a checkout request.
            return RunSynchronous<InfoDataEntity<BrarovanPamCheckout>>(CheckoutPamCredentialAsync(checkout));
        }

        public Task<InfoDataEntity<BrarovanPamCheckout>> CheckoutPamCredentialAsync(BrarovanPamCheckout checkout)
        {
            // The checkout object is posted as the request body to the collection route, and the
            // response is read back as a single checkout.
            return PostPamRequest<BrarovanPamCheckout>("/pam/checkouts", checkout);
        }

        public InfoDataEntity<BrarovanPamCheckout[]> GetActivePendingPamCheckouts()
        {
            // Generic arguments are inferred from the async task here, unlike the explicit forms
            // used by the credential methods above.
            return RunSynchronous(GetActivePendingPamCheckoutsAsync());
        }

        public Task<InfoDataEntity<BrarovanPamCheckout[]>> GetActivePendingPamCheckoutsAsync()
        {
            // filter for status: Active + Pending
            return GetPamDataRequest<BrarovanPamCheckout[]>("/pam/checkouts?status=1,4");
        }

        public InfoDataEntity<BrarovanPamCheckout[]> GetActivePendingPamCheckoutsByFolderId(Guid folderId)
        {
            // Synchronous counterpart of the folder-scoped active and pending query.
            return RunSynchronous(GetActivePendingPamCheckoutsByFolderIdAsync(folderId));
        }

        public Task<InfoDataEntity<BrarovanPamCheckout[]>> GetActivePendingPamCheckoutsByFolderIdAsync(Guid folderId)
        {
            // filter for status: Active + Pending
            return GetPamDataRequest<BrarovanPamCheckout[]>($"/pam/checkouts?status=1,4&folderId={folderId}");
        }

        public InfoDataEntity<List<BrarovanPamAccountViewModel>> GetAllPrivilegedAccounts(BrarovanPamAccountQueryParameters filter)
        {
            // Returns the flattened list produced by the async method, not a paged result.
            return RunSynchronous(GetAllPrivilegedAccountsAsync(filter));

        }

        public async Task<InfoDataEntity<List<BrarovanPamAccountViewModel>>> GetAllPrivilegedAccountsAsync(BrarovanPamAccountQueryParameters filter)
        {
            // This mutates the caller's filter object, so after the call its PageSize remains
            // int.MaxValue; reuse of the same filter for a paged query would no longer page.
            filter.PageSize = int.MaxValue; // force to return all accounts
            // The filter object is passed to the helper alongside the vault-scoped path built from
            // filter.VaultId.
            var result = await GetPamDataRequest<PagedResult<BrarovanPamAccountViewModel>>($"/pam/vault/{filter.VaultId}/account", filter).ConfigureAwait(false);

            // The paged envelope is unwrapped here: result.Data is the PagedResult and its Data
            // holds the rows. If the request failed, result.Data is null and its error entity is
            // returned. Any paging metadata is dropped.
            return result.Data == null ? new(result) : new(result.Data.Data.ToList());
        }

        public InfoDataEntity<OtpResult> GetOTPInfo(Guid credentialId)
        {
            // Only this synchronous wrapper post-processes the result; GetOTPInfoAsync returns the
            // raw server response.
            var result = RunSynchronous(GetOTPInfoAsync(credentialId));

            // A "Not Found" error, compared case-insensitively, is turned into success with an
            // empty OtpResult, so a credential without OTP data reads as OK rather than as a
            // failure; any other error passes through.
            if (result.Result == SaveResult.Error && result.ErrorMessage.Equals("Not Found", StringComparison.OrdinalIgnoreCase))
            {
                return new InfoDataEntity<OtpResult>(new OtpResult(), SaveResult.OK);
            }

            return result;
        }

        public Task<InfoDataEntity<OtpResult>> GetOTPInfoAsync(Guid credentialId)
        {
            // The includeOtpInfo=true flag is sent on every call; there is no variant without it.
            return GetPamDataRequest<OtpResult>($"pam/otp/resolve/{credentialId}?includeOtpInfo=true");
        }

        /// <summary>
        /// Get PAM account information without difference with use or not in this client. Use this when you need to retrieve
        /// the username for the info request
        /// </summary>
        /// <param name="id">id of account</param>
        /// <returns></returns>
        public InfoDataEntity<BrarovanPamAccountViewModel> GetPamAccount(Guid id)
        {
            // Synchronous counterpart of fetching a single PAM account view model.
            return RunSynchronous<InfoDataEntity<BrarovanPamAccountViewModel>>(GetPamAccountAsync(id));

        }

        /// <summary>
        /// Get PAM account information without difference with use or not in this client. Use this when you need to retrieve
        /// the username for the info request
        /// </summary>
        /// <param name="id">id of account</param>
        /// <returns></returns>
        public Task<InfoDataEntity<BrarovanPamAccountViewModel>> GetPamAccountAsync(Guid id)
        {
            // Reads from the accounts route, which returns the account view model rather than the
            // PamCredential entity used by the credential routes.
            return GetPamDataRequest<BrarovanPamAccountViewModel>($"/pam/accounts/{id}");

        }

        /// <summary>Get PAM Brokering Tree.</summary>
        /// <returns>A <see cref="BrarovanBrokeringTreeItem" /> object that contains credentials authorized for brokering and folder's trees.</returns>
        public InfoDataEntity<BrarovanBrokeringTreeItem> GetPamBrokeringTree()
        {
            // Synchronous counterpart of fetching the brokering tree.
            return RunSynchronous(GetPamBrokeringTreeAsync());
        }

        /// <summary>Get PAM Brokering Tree Async.</summary>
        /// <returns>A <see cref="BrarovanBrokeringTreeItem" /> object that contains credentials authorized for brokering and folder's trees.</returns>
        public Task<InfoDataEntity<BrarovanBrokeringTreeItem>> GetPamBrokeringTreeAsync()
        {
            // Requests the whole tree in one call with no root or folder parameter.
            return GetPamDataRequest<BrarovanBrokeringTreeItem>("/pam/credentials/brokering/tree");
        }

        /// <summary>Retrieve the certificate (public/private key) of a pam credential</summary>
        /// <param name="credentialId">A credential id</param>
        /// <returns>A certificate (public/private key pair)</returns>
        public InfoDataEntity<CertificateInfo> GetPamCertificate(Guid credentialId)
        {
            // Synchronous counterpart of fetching a credential's certificate.
            return RunSynchronous<InfoDataEntity<CertificateInfo>>(GetPamCertificateAsync(credentialId));
        }

        /// <summary>
        /// Retrieve the certificate (public/private key) of a pam credential.
        /// </summary>
        /// <param name="credentialId">A credential id.</param>
        /// <returns>A certificate (public/private key pair).</returns>
        public Task<InfoDataEntity<CertificateInfo>> GetPamCertificateAsync(Guid credentialId)
        {
            // Goes through GetInfoDataRequest rather than GetPamDataRequest, as do the next-action
            // and password brokering calls below.
            return GetInfoDataRequest<CertificateInfo>($"pam/certificates/{credentialId}");
        }

        public InfoDataEntity<BrarovanPamCheckout> GetPamCheckoutById(Guid id)
        {
            return RunSynchronous<InfoDataEntity<BrarovanPamCheckout>>(GetPamCheckoutByIdAsync(id));
        }

        public Task<InfoDataEntity<BrarovanPamCheckout>> GetPamCheckoutByIdAsync(Guid id)
        {
            // Fetches one checkout by its own id, not by credential.
            return GetPamDataRequest<BrarovanPamCheckout>($"/pam/checkouts/{id}");
        }

        public InfoDataEntity<BrarovanPamCheckout[]> GetPamCheckoutForCredential(Guid credentialId)
        {
            // Synchronous counterpart of listing every checkout for a credential.
            return RunSynchronous(GetPamCheckoutForCredentialAsync(credentialId));
        }

        public Task<InfoDataEntity<BrarovanPamCheckout[]>> GetPamCheckoutForCredentialAsync(Guid credentialId)
        {
            // include inactive checkout requests in the result
            return GetPamDataRequest<BrarovanPamCheckout[]>($"/pam/checkouts?credentialID={credentialId}");
        }

        public InfoDataEntity<BrarovanPamUserSummary[]> GetPamCheckoutReviewers(Guid credentialID)
        {
            return RunSynchronous(GetPamCheckoutReviewersAsync(credentialID));
        }

        public Task<InfoDataEntity<BrarovanPamUserSummary[]>> GetPamCheckoutReviewersAsync(Guid credentialID)
        {
            // Requests the credential's users with a fixed permission value and with
            // applyPamPolicyCheck=false; the returned user summaries are what this method treats
            // as the checkout reviewers.
            return GetPamDataRequest<BrarovanPamUserSummary[]>($"/pam/credentials/{credentialID}/users?permission=24&applyPamPolicyCheck=false");
        }

        public InfoDataEntity<BrarovanPamCheckout[]> GetPamCheckoutSummary(Guid? pamVaultId)
        {
            return RunSynchronous(GetPamCheckoutSummaryAsync(pamVaultId));
        }

        public Task<InfoDataEntity<BrarovanPamCheckout[]>> GetPamCheckoutSummaryAsync(Guid? pamVaultId)
        {
            // When no vault id is given the query parameter is omitted entirely, rather than sent
            // empty.
            var url = pamVaultId.HasValue
                ? $"/pam/checkouts/summary?pamVaultId={pamVaultId}"
                : "/pam/checkouts/summary";

            return GetPamDataRequest<BrarovanPamCheckout[]>(url);
        }

        public InfoDataEntity<EntryNextAction> GetPamCredentialNextAction(Guid pamCredentialId, bool isForGrantCheckout = false)
        {
            // isForGrantCheckout defaults to false only on this wrapper; the async method requires
            // it explicitly.
            return RunSynchronous(GetPamCredentialNextActionAsync(pamCredentialId, isForGrantCheckout));
        }

        public Task<InfoDataEntity<EntryNextAction>> GetPamCredentialNextActionAsync(Guid pamCredentialId, bool isForGrantCheckout)
        {
            // Interpolating a bool writes "True" or "False" with a capital letter into the query
            // string.
            return GetPamDataRequest<EntryNextAction>($"/pam/credentials/{pamCredentialId}/next-action?isForGrantCheckout={isForGrantCheckout}");
        }

        public InfoDataEntity<BrarovanPamCredentialForBrokering> GetPamCredentialsForBrokeringById(Guid credentialId)
        {
            return RunSynchronous(GetPamCredentialsForBrokeringByIdAsync(credentialId));
        }

        public Task<InfoDataEntity<BrarovanPamCredentialForBrokering>> GetPamCredentialsForBrokeringByIdAsync(Guid credentialId)
        {
            // Returns the brokering projection of one credential from the same brokering route
            // family as the tree.
            return GetPamDataRequest<BrarovanPamCredentialForBrokering>($"/pam/credentials/brokering/{credentialId}");
        }


        public InfoDataEntity<PamLogsWithCount> GetPamLogs(PamLogQueryParams logQueryParams)
        {
            // Synchronous counterpart of the log query; note that it shares the async method's
            // side effect on RowCount.
            return RunSynchronous(GetPamLogsAsync(logQueryParams));
        }

        public Task<InfoDataEntity<PamLogsWithCount>> GetPamLogsAsync(PamLogQueryParams logQueryParams)
        {
            // A RowCount of zero is treated as "no limit" by substituting int.MaxValue, and the
            // substitution is written back into the caller's object: RowCount 0 becomes
            // 2147483647, while RowCount 50 stays 50.
            logQueryParams.RowCount = logQueryParams.RowCount == 0 ? int.MaxValue : logQueryParams.RowCount;
            // The whole parameter object is serialized to single-line JSON and concatenated into
            // the URL as the value of parametersString.
            var parameters = JObject.FromObject(logQueryParams).ToString(Formatting.None);

            return GetPamDataRequest<PamLogsWithCount>("/pam/logs?parametersString=" + parameters);
        }

        public InfoDataEntity<EntryNextAction> GetPamNextAction(Guid connectionId)
        {
            return RunSynchronous(GetPamNextActionAsync(connectionId));
        }

        public async Task<InfoDataEntity<EntryNextAction>> GetPamNextActionAsync(Guid connectionId)
        {
            try
            {
                // This route lives under /connection rather than /pam, and is keyed by a
                // connection id, not a credential id.
                var result = await GetInfoDataRequest<EntryNextAction>($"/connection/{connectionId}/next-action").ConfigureAwait(false);

                if (result.Result == SaveResult.OK)
                {
                    // OTP settings are parsed only on success and only when EncryptedOtpSettings
                    // is non-empty; the string is deserialized directly as JSON, so no decryption
                    // happens in this method, and malformed JSON throws into the general catch
                    // below.
                    if (!string.IsNullOrEmpty(result.Data?.EncryptedOtpSettings))
                    {
                        result.Data.OtpSettings = JsonConvert.DeserializeObject<BrarovanPamCredentialOtpSettings>(result.Data.EncryptedOtpSettings);
                    }
                }

                return result;
            }
            catch (AggregateException ex)
            {
                // For an AggregateException the innermost exception's message is reported, so a
                // wrapped HTTP error surfaces its own text rather than the aggregate summary.
                return new InfoDataEntity<EntryNextAction>()
                {
                    Result = SaveResult.Error,
                    ErrorMessage = ex.GetBaseException().Message
                };
            }
            catch (Exception ex)
            {
                // Any other failure, including a JSON parse error from the OTP step, is reported
                // with the generic not-accessible resource message, and the exception's own
                // message is kept only as the detailed message.
                return new InfoDataEntity<EntryNextAction>()
                {
                    Result = SaveResult.Error,
                    ErrorMessage = MsgResources.PrivilegedAccountIsntAccessibleOrDoesntExist,
                    DetailedErrorMessage = ex.Message
                };
            }

        }

        public InfoDataEntity<SecureString> GetPamPassword(Guid credentialId)
        {
            // Synchronous counterpart of password brokering; the caller receives a SecureString
            // rather than a plain string.
            return RunSynchronous(GetPamPasswordAsync(credentialId));
        }

        public async Task<InfoDataEntity<SecureString>> GetPamPasswordAsync(Guid credentialId)
        {
            // The password is fetched as a plain string from the brokering route before
            // conversion.
            var result = await GetInfoDataRequest<string>($"/pam/passwords/{credentialId}/brokering").ConfigureAwait(false);

            // The constructor copies status and error details from the string result, then Data is
            // replaced with the SecureString conversion, so failures keep their SaveResult and
            // message.
            return new InfoDataEntity<SecureString>(result)
            {
                Data = StringUtils.ToSecureString(result.Data)
            };
        }

        public InfoDataEntity<PagedResult<BrarovanPamAccountViewModel>> GetPrivilegedAccounts(BrarovanPamAccountQueryParameters filter)
        {
            // Synchronous counterpart of the paged account query.
            return RunSynchronous(GetPrivilegedAccountsAsync(filter));
        }

        public Task<InfoDataEntity<PagedResult<BrarovanPamAccountViewModel>>> GetPrivilegedAccountsAsync(BrarovanPamAccountQueryParameters filter)
        {
            // Unlike GetAllPrivilegedAccountsAsync, this leaves the filter's PageSize untouched
            // and returns the paging envelope as received.
            return GetPamDataRequest<PagedResult<BrarovanPamAccountViewModel>>($"/pam/vault/{filter.VaultId}/account", filter);
        }

        public InfoDataEntity<PagedResult<BrarovanPamTeamFolderViewModel>> GetTeamFolders(BrarovanPamTeamFolderQueryParameters filter)
        {
            return RunSynchronous(GetTeamFoldersAsync(filter));
        }

        public Task<InfoDataEntity<PagedResult<BrarovanPamTeamFolderViewModel>>> GetTeamFoldersAsync(BrarovanPamTeamFolderQueryParameters filter)
        {
            // Team folders are queried on a fixed route; any scoping comes from the filter object,
            // not from the path.
            return GetPamDataRequest<PagedResult<BrarovanPamTeamFolderViewModel>>($"/pam/folders/team-folders", filter);
        }

        public SaveResult PamCheckin(Guid currentUserId, Guid credentialId)
        {
            // Returns only the SaveResult; no checkout data reaches the caller.
            return RunSynchronous(PamCheckinAsync(currentUserId, credentialId));
        }

        public async Task<SaveResult> PamCheckinAsync(Guid currentUserId, Guid credentialId)
        {
            // find the active checkout record for the current user
            var getCheckoutsResult = await GetPamCheckoutForCredentialAsync(credentialId).ConfigureAwait(false);
            // A failed lookup ends the check-in immediately, returning the lookup's own result
            // code.
            if (getCheckoutsResult.Result != SaveResult.OK)
            {
                return getCheckoutsResult.Result;
            }

            // locate the checkout request for the current user
            var checkout = getCheckoutsResult.Data.FirstOrDefault(checkout => checkout.UserID.Value == currentUserId && checkout.Status == CheckoutStatus.Active);
            // The match needs both this user's id and Active status; a pending checkout for the
            // same user is not matched.
            if (checkout == null)
            {
                // Reported when the user holds no active checkout on this credential, including
                // when they have only pending or already closed ones.
                return SaveResult.EntryDoesntExist;
            }

            // mark it as "CheckedIn"
            checkout.Status = CheckoutStatus.CheckedIn;

            // The status change is made locally and then the whole checkout object is PUT back;
            // the response payload is discarded and only its result code is returned.
            var saveResult = await PutPamRequest<BrarovanPamCheckout>($"/pam/checkouts/{checkout.ID}", checkout).ConfigureAwait(false);
            return saveResult.Result;
        }

        public InfoDataEntity<BrarovanPamCheckout> SavePamCheckout(BrarovanPamCheckout checkout)
        {
            // Synchronous counterpart of saving a checkout as-is.
            return RunSynchronous(SavePamCheckoutAsync(checkout));
        }

        public Task<InfoDataEntity<BrarovanPamCheckout>> SavePamCheckoutAsync(BrarovanPamCheckout checkout)
        {
            // Uses the same PUT route as check-in, but the caller decides every field, including
            // Status; the generic type is inferred from the checkout argument.
            return PutPamRequest($"/pam/checkouts/{checkout.ID}", checkout);
        }

        /// <summary>
        /// Create a PAM folder.
        /// </summary>
        /// <param name="folder">The PAM folder to create.</param>
        /// <returns>The created PAM folder.</returns>
        public InfoDataEntity<PamFolder> CreatePamFolder(PamFolder folder)
        {
            // Passes the async folder-creation task to RunSynchronous and returns its result
            // unchanged.
            return RunSynchronous(CreatePamFolderAsync(folder));
        }
    }
}
