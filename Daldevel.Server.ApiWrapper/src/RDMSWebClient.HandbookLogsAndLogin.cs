using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
#if !__XAMARIN__
using Newtonsoft.Json;
#else
using Newtonsoft.Json;
#endif
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager.Business;
using System.Diagnostics.CodeAnalysis;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.Utils.Threading;
using Daldevel.Server.ApiWrapper.Exceptions;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.Pam;
using Daldevel.Server.Pam.Dto;
using Daldevel.Resources;
using Daldevel.RemoteDesktopManager.Business.Entities;
#if __WINDOWSFORMS__
using System.Security.Cryptography.X509Certificates;
#endif

namespace Daldevel.Server.ApiWrapper
{
    public partial class RDMSWebClient
    {
        #region Connection Handbook API

        public Task<InfoMultipleDataEntity<ConnectionHandbookPage>> GetConnectionHandbookPagesAsync(Guid connectionID)
        {
            return GetInfoMultipleDataRequest<ConnectionHandbookPage>($"handbook/{connectionID}");
        }

        public InfoMultipleDataEntity<ConnectionHandbookPageHistory> GetConnectionHandbookPagesHistory(Guid connectionID)
        {
            return RunSynchronous(GetConnectionHandbookPagesHistoryAsync(connectionID));
        }

        public Task<InfoMultipleDataEntity<ConnectionHandbookPageHistory>> GetConnectionHandbookPagesHistoryAsync(Guid connectionID)
        {
            return GetInfoMultipleDataRequest<ConnectionHandbookPageHistory>($"/handbook/{connectionID}/histories");
        }

        public InfoMultipleDataEntity<ConnectionHandbookPageSummary> GetConnectionHandbookPagesSummary(Guid connectionID)
        {
            return RunSynchronous(GetConnectionHandbookPagesSummaryAsync(connectionID));
        }

        public Task<InfoMultipleDataEntity<ConnectionHandbookPageSummary>> GetConnectionHandbookPagesSummaryAsync(Guid connectionID)
        {
            return GetInfoMultipleDataRequest<ConnectionHandbookPageSummary>($"/handbook/summary/{connectionID}");
        }

        public InfoMultipleDataEntity<ConnectionHandbookPage> GetHandbookPagesWithFilter(string filter, string title = null, string body = null)
        {
            return RunSynchronous(GetHandbookPagesWithFilterAsync(filter, title, body));
        }

        public Task<InfoMultipleDataEntity<ConnectionHandbookPage>> GetHandbookPagesWithFilterAsync(string filter, string title, string body)
        {
            return GetInfoMultipleDataRequest<ConnectionHandbookPage>($"handbook/pages?filter={Uri.EscapeDataString(filter ?? string.Empty)}&title={Uri.EscapeDataString(title ?? string.Empty)}&body={Uri.EscapeDataString(body ?? string.Empty)}");
        }

        public InfoDataEntity<ConnectionHandbookPage> UpdateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage)
        {
            return RunSynchronous(UpdateConnectionHandbookPageAsync(connectionHandbookPage));
        }

        public Task<InfoDataEntity<ConnectionHandbookPage>> UpdateConnectionHandbookPageAsync(ConnectionHandbookPage connectionHandbookPage)
        {
            return PutRequest<ConnectionHandbookPage, InfoDataEntity<ConnectionHandbookPage>>("handbook/pages", connectionHandbookPage);
        }

        public BaseResultEntity UpdateConnectionHandbookPageSummaries(ConnectionHandbookPageSummary[] summaries)
        {
            return RunSynchronous(UpdateConnectionHandbookPageSummariesAsync(summaries));
        }

        public async Task<BaseResultEntity> UpdateConnectionHandbookPageSummariesAsync(ConnectionHandbookPageSummary[] summaries)
        {
            return await PutRequest<ConnectionHandbookPageSummary[], InfoDataEntity<ConnectionHandbookPage>>("handbook/summary/batch", summaries).ConfigureAwait(false);
        }

        #endregion Connection Handbook API

        #region Logs API

        /// <summary>
        /// Add a log entry.
        /// </summary>
        /// <param name="logEntry">The log entry to save</param>
        public SaveInfoEntity AddLogEntry(ConnectionLogEntity logEntry, Guid? gatewayID, Guid? sessionID)
        {
            return RunSynchronous(AddLogEntryAsync(logEntry, gatewayID, sessionID));
        }

        /// <summary>
        /// Add a log entry
        /// </summary>
        /// <param name="logEntry">The log entry to save</param>
        public Task<SaveInfoEntity> AddLogEntryAsync(ConnectionLogEntity logEntry, Guid? recordingGatewayID, Guid? recordingGatewaySessionID)
        {
            string url = "/logentry/add";
            if (recordingGatewayID != null)
            {
                url += $"?recordingGatewayID={recordingGatewayID.Value}";
            }
            if (recordingGatewaySessionID != null)
            {
                url += $"{(recordingGatewayID != null ? "&" : "?")}recordingGatewaySessionID={recordingGatewaySessionID.Value}";
            }

            return PostRequest(url, logEntry);
        }

        public InfoMultipleDataEntity<ConnectionLogEntity> GetAdministrationLogs(LogAdministrationFilter logFilter)
        {
            return RunSynchronous(GetAdministrationLogsAsync(logFilter));
        }

        public Task<InfoMultipleDataEntity<ConnectionLogEntity>> GetAdministrationLogsAsync(LogAdministrationFilter logFilter)
        {
            return GetInfoMultipleFromBodyDataRequest<LogAdministrationFilter, ConnectionLogEntity>("/administration-logs", logFilter);
        }

        public InfoMultipleDataEntity<ConnectionLastUsageEntity> GetConnectionLastUsageLog()
        {
            return RunSynchronous(GetConnectionLastUsageLogAsync());
        }

        public Task<InfoMultipleDataEntity<ConnectionLastUsageEntity>> GetConnectionLastUsageLogAsync()
        {
            return GetInfoMultipleDataRequest<ConnectionLastUsageEntity>("/logs/connection-last-usage");
        }

        public InfoMultipleDataEntity<ConnectionLogEntity> GetLogEntries(LogFilterEntity logFilter)
        {
            return RunSynchronous(GetLogEntriesAsync(logFilter));
        }

        public Task<InfoMultipleDataEntity<ConnectionLogEntity>> GetLogEntriesAsync(LogFilterEntity logFilter)
        {
            return GetInfoMultipleFromBodyDataRequest<LogFilterEntity, ConnectionLogEntity>("/log-entries", logFilter);
        }

        public InfoMultipleDataEntity<LoginAttemptEntity> GetLoginAttempt(LoginAttemptFilterEntity filter)
        {
            return RunSynchronous(GetLoginAttemptAsync(filter));
        }

        public Task<InfoMultipleDataEntity<LoginAttemptEntity>> GetLoginAttemptAsync(LoginAttemptFilterEntity filter)
        {
            return GetInfoMultipleFromBodyDataRequest<LoginAttemptFilterEntity, LoginAttemptEntity>("/loginattempt", filter);
        }

        public InfoMultipleDataEntity<LogMessageEntity> GetLogMessages(LogServerFilter filterMessage)
        {
            return RunSynchronous(GetLogMessagesAsync(filterMessage));
        }

        public Task<InfoMultipleDataEntity<LogMessageEntity>> GetLogMessagesAsync(LogServerFilter filterMessage)
        {
            return GetInfoMultipleFromBodyDataRequest<LogServerFilter, LogMessageEntity>("/logmessages", filterMessage);
        }

        public InfoMultipleDataEntity<string> GetLogProfilers()
        {
            return RunSynchronous(GetLogProfilersAsync());
        }

        public Task<InfoMultipleDataEntity<string>> GetLogProfilersAsync()
        {
            return GetInfoMultipleDataRequest<string>("/logprofilers");
        }

        public SaveInfoEntity UpdateLogEntry(ConnectionLogEntity logEntry)
        {
            return RunSynchronous(UpdateLogEntryAsync(logEntry));
        }

        public Task<SaveInfoEntity> UpdateLogEntryAsync(ConnectionLogEntity logEntry)
        {
            return PutRequest("/log-entry", logEntry);
        }

        public SaveInfoEntity UpdateLogEntryEnd(UpdateLogEntryEntity logEntry)
        {
            return RunSynchronous(UpdateLogEntryEndAsync(logEntry));
        }

        public Task<SaveInfoEntity> UpdateLogEntryEndAsync(UpdateLogEntryEntity logEntry)
        {
            var url = "logentry/update";

            return PostRequest(url, logEntry);
        }

        #endregion Logs API

        #region Login API

        /// <summary>
        /// Gets the User's account information
        /// </summary>
        /// <returns><see cref="AccountInfoEntity"/> with user's account info</returns>
        public InfoDataEntity<AccountInfoEntity> GetAccountInfo()
        {
            return RunSynchronous(GetAccountInfoAsync());
        }

        /// <summary>
        /// Gets the User's account information
        /// </summary>
        /// <returns><see cref="AccountInfoEntity"/> with user's account info</returns>
        public Task<InfoDataEntity<AccountInfoEntity>> GetAccountInfoAsync()
        {
            return GetInfoDataRequest<AccountInfoEntity>("/account");
        }

        public InfoDataEntity<PublicWebInstanceInfo> GetPublicWebInstanceInformation()
        {
            return RunSynchronous(GetPublicWebInstanceInformationAsync());
        }

        public Task<InfoDataEntity<PublicWebInstanceInfo>> GetPublicWebInstanceInformationAsync()
        {
            return GetInfoDataRequest<PublicWebInstanceInfo>("/public-instance-information");
        }

        public InfoDataEntity<PrivateWebInstanceInfo> GetPrivateWebInstanceInformation()
        {
            return RunSynchronous(GetPrivateWebInstanceInformationAsync());
        }

        public Task<InfoDataEntity<PrivateWebInstanceInfo>> GetPrivateWebInstanceInformationAsync()
        {
            return GetInfoDataRequest<PrivateWebInstanceInfo>("/private-instance-information");
        }

        public InfoDataEntity<bool> IsLogged()
        {
            return RunSynchronous(IsLoggedAsync());
        }

        public Task<InfoDataEntity<bool>> IsLoggedAsync()
        {
            var url = $"is-logged";

            Func<HttpResponseMessage, Task<InfoDataEntity<bool>>> responseHandler = async (responseMessage) =>
            {
                return new InfoDataEntity<bool>(Convert.ToBoolean(await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false)));
            };

            return GetInfoDataRequest<bool>(url, responseHandler);
        }

        /// <summary>
        /// Perform a RSA authentification.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="parameters">Used to set advanced Login features.</param>
        /// <returns><see cref="LoginEntity"/> containing the login info. </returns>
        public InfoDataEntity<LoginEntity> LoginRsa(string userName, LoginParameters parameters)
        {
            return Login("/login/", userName, parameters);
        }

        /// <summary>
        /// Perform a RSA authentification.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="parameters">Used to set advanced Login features.</param>
        /// <returns><see cref="LoginEntity"/> containing the login info. </returns>
        public InfoDataEntity<LoginEntity> LoginWithPartial(string userName, LoginParameters parameters, CancellationToken? cancellationToken = null)
        {
            var route = $"{(UseWindowsAuthentication ? "/loginWindows/" : "/login/")}" + @"partial/";
            return Login(route, userName, parameters, cancellationToken);
        }

        public InfoDataEntity<LoginEntity> LoginInfoData()
        {
            return RunSynchronous(GetLoginInfoData());
        }

        private static void CleanLoginParameters(LoginParameters parameters)
        {
            if (!String.IsNullOrWhiteSpace(parameters.RepositoryID))
            {
                if (parameters.RepositoryID == "nil")
                {
                    parameters.RepositoryID = null;
                }
            }
        }

        private InfoDataEntity<LoginEntity> Login(string route, string userName, LoginParameters parameters, CancellationToken? cancellationToken = null)
        {
            return RunSynchronous(LoginAsync(route, userName, parameters, cancellationToken));
        }

        private async Task<InfoDataEntity<LoginEntity>> LoginAsync(string route, string userName, LoginParameters parameters, CancellationToken? cancellationToken = null)
        {
            if (parameters == null)
            {
                parameters = new LoginParameters();
            }

            CleanLoginParameters(parameters);

            JObject parametersJson = JObject.FromObject(parameters);

            JObject request = new JObject
            {
                { "userName", userName },
                { "LoginParameters", parametersJson }
            };

            var result = await GetInfoDataFromBodyRequest<JObject, LoginEntity>(route, request, cancellationToken).ConfigureAwait(false);

            if (result.Data != null)
            {
                TokenId = result.Data.TokenId;
            }

            return result;
        }

        private Task<SaveInfoEntity> ResetPasswordAsync(JObject request)
        {
            return PutRequest("/resetpassword", request);
        }

        private async Task<InfoDataEntity<LoginEntity>> GetLoginInfoData()
        {
            return await GetInfoDataFromBodyRequest<LoginParameters, LoginEntity>("/info_entity", null, null).ConfigureAwait(false);
        }

        public void LogOut()
        {
            try
            {
                Task.Run(() => { RunSynchronous(LogOutAsync()); }).Wait();
            }
            catch (AggregateException ex)
            {
                throw ex.GetBaseException();
            }
        }

        public async Task LogOutAsync()
        {
            if (HasOAuthTokens)
            {
                try
                {
                    await LogoutOAuth();
                }
                catch (AggregateException ex)
                {
                    var ex2 = ex.GetBaseException();
                    throw new OAuthAuthenticationException(String.Format(RemoteDesktopManager.Properties.MsgResources.LogOutFailedX, ex2.Message), ex2);
                }
                catch (Exception ex)
                {
                    throw new OAuthAuthenticationException(String.Format(RemoteDesktopManager.Properties.MsgResources.LogOutFailedX, ex.Message), ex);
                }
            }
            else
            {
                try
                {
                    await GetInfoDataRequest<LoginEntity>("/logout")
                          .ConfigureAwait(false);
                }
                catch
                {
                    /* Trying to sign out... If the pending fails well we move on. */
                }
            }
        }

        public SaveInfoEntity SaveAccount(UserProfileModel account)
        {
            return RunSynchronous(SaveAccountAsync(account));
        }

        public Task<SaveInfoEntity> SaveAccountAsync(UserProfileModel account)
        {
            return PutRequest("/account", account);
        }

        private async Task<SaveInfoEntity> ChangePasswordAsync(JObject request)
        {
            SaveInfoEntity putResult;

            try
            {
                putResult = await PutRequest("/password", request).ConfigureAwait(false);
            }
            catch (WebException)
            {
                putResult = await PostRequest("/password", request).ConfigureAwait(false);
            }

            return putResult;
        }

        #endregion Login API

        #region Pam

        public InfoDataEntity<PamCheckoutPolicy> CreatePamCheckoutPolicy(PamCheckoutPolicy policy)
        {
            return RunSynchronous(CreatePamCheckoutPolicyAsync(policy));
        }

        public Task<InfoDataEntity<PamCheckoutPolicy>> CreatePamCheckoutPolicyAsync(PamCheckoutPolicy policy)
        {
            return PostPamRequest($"/pam/checkout-policies", policy);
        }

        public InfoDataEntity<PamCheckoutPolicy> DeletePamCheckoutPolicy(Guid id)
        {
            return RunSynchronous(DeletePamCheckoutPolicyAsync(id));
        }

        public Task<InfoDataEntity<PamCheckoutPolicy>> DeletePamCheckoutPolicyAsync(Guid id)
        {
            return DeletePamRequest<PamCheckoutPolicy>($"/pam/checkout-policies/{id}");
        }

        public InfoDataEntity<PamCheckoutPolicy[]> GetPamCheckoutPolicies()
        {
            return RunSynchronous(GetPamCheckoutPoliciesAsync());
        }

        public Task<InfoDataEntity<PamCheckoutPolicy[]>> GetPamCheckoutPoliciesAsync()
        {
            return GetPamDataRequest<PamCheckoutPolicy[]>($"/pam/checkout-policies");
        }

        public InfoDataEntity<PamCheckoutPolicy> GetPamCheckoutPolicy(Guid id)
        {
            return RunSynchronous(GetPamCheckoutPolicyAsync(id));
        }

        public Task<InfoDataEntity<PamCheckoutPolicy>> GetPamCheckoutPolicyAsync(Guid id)
        {
            return GetPamDataRequest<PamCheckoutPolicy>($"/pam/checkout-policies/{id}");
        }

        public InfoDataEntity<PamCheckoutPolicy> SavePamCheckoutPolicy(PamCheckoutPolicy policy)
        {
            return RunSynchronous(SavePamCheckoutPolicyAsync(policy));
        }

        public Task<InfoDataEntity<PamCheckoutPolicy>> SavePamCheckoutPolicyAsync(PamCheckoutPolicy policy)
        {
            return PutPamRequest($"/pam/checkout-policies/{policy.ID}", policy);
        }

        public InfoDataEntity<PamHeartbeatResult> CheckPamCredentialSynchronizationStatus(Guid id)
        {
            return RunSynchronous(CheckPamCredentialSynchronizationStatusAsync(id));
        }

        public Task<InfoDataEntity<PamHeartbeatResult>> CheckPamCredentialSynchronizationStatusAsync(Guid id)
        {
            return GetPamDataRequest<PamHeartbeatResult>($"pam/credentials/{id}/ping");
        }

        public InfoDataEntity<PamCredential> CreatePamCredential(PamCredential account)
        {
            return RunSynchronous(CreatePamCredentialAsync(account));
        }

        public Task<InfoDataEntity<PamCredential>> CreatePamCredentialAsync(PamCredential account)
        {
            return PostPamRequest($"/pam/credentials", account);
        }

        #endregion Pam
    }
}
