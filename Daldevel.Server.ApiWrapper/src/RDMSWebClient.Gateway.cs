/*
 * Covers gateway management: creating, reading, saving and deleting gateways, checking health,
 * reading logs and sessions, and requesting tokens for connections, network scans and recordings.
 * Every async method builds a route from IDs and optional query values and hands it to a shared
 * GET, POST, PUT or DELETE helper. Every synchronous method passes that task to RunSynchronous and
 * returns its result. Listing gateways first tries a paged route and flattens its reply into a
 * plain list, and falls back to an unpaged route on WebException. Tokens are requested per
 * connection, optionally with a gateway ID, an alternate host and an application protocol.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.ApiWrapper.Models.Gateway;
using Daldevel.Server.ApiWrapper.Paging;
using Daldevel.Utils;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Daldevel.Server.ApiWrapper
{
    public partial class RDMSWebClient
    {
        #region Gateway

        public InfoDataEntity<GatewayHealth> CheckGatewayHealth(Guid id)
        {
            return this.RunSynchronous(this.CheckGatewayHealthAsync(id));
        }

        public Task<InfoDataEntity<GatewayHealth>> CheckGatewayHealthAsync(Guid id)
        {
            // The health check is a GET on the gateway's healthz route, and its reply is read as a
            // GatewayHealth entity.
            return GetInfoDataRequest<GatewayHealth>($"/gateway/{id}/healthz");
        }

        public SaveInfoEntity CreateGateway(Gateway gateway)
        {
            return this.RunSynchronous(this.CreateGatewayAsync(gateway));
        }

        public Task<SaveInfoEntity> CreateGatewayAsync(Gateway gateway)
        {
            return this.PostRequest<Gateway>("/gateway", gateway);
        }

        public DeleteInfoEntity DeleteGateway(Guid id)
        {
            return this.RunSynchronous(this.DeleteGatewayAsync(id));
        }

        public Task<DeleteInfoEntity> DeleteGatewayAsync(Guid id)
        {
            return this.DeleteRequest($"/gateway/{id}");
        }

        public InfoDataEntity<TokenContainer> GenerateGatewayToken(Guid connectionId, string alternateHost)
        {
            return this.RunSynchronous(this.GenerateGatewayTokenAsync(connectionId, alternateHost));
        }

        public InfoDataEntity<TokenContainer> GenerateGatewayToken(Guid connectionId, Guid gatewayId, string alternateHost = null, Server.Models.Shared.Enums.ApplicationProtocols applicationProtocol = Server.Models.Shared.Enums.ApplicationProtocols.NotUsed)
        {
            return this.RunSynchronous(this.GenerateGatewayTokenAsync(connectionId, gatewayId, alternateHost, applicationProtocol));
        }

        public async Task<InfoDataEntity<TokenContainer>> GenerateGatewayTokenAsync(Guid connectionId, string alternateHost)
        {
            // Null and empty hosts both take the bare route. Otherwise the host is URL-encoded
            // into the query, so "my host" is sent as alternateHost=my+host. Unlike the overload
            // that takes a gateway ID, this one sends no applicationProtocol value.
            if (string.IsNullOrEmpty(alternateHost))
            {
                return await this.GetInfoDataRequest<TokenContainer>($"/connection/{connectionId}/gateway-token").ConfigureAwait(false);
            }
            else
            {
                return await this.GetInfoDataRequest<TokenContainer>($"/connection/{connectionId}/gateway-token?alternateHost={HttpUtility.UrlEncode(alternateHost)}").ConfigureAwait(false);
            }
        }

        public Task<InfoDataEntity<TokenContainer>> GenerateGatewayTokenAsync(Guid connectionId, Guid gatewayId, string alternateHost = null, Server.Models.Shared.Enums.ApplicationProtocols applicationProtocol = Server.Models.Shared.Enums.ApplicationProtocols.NotUsed)
        {
            // Both IDs sit in the path. The application protocol is always appended, even at its
            // NotUsed default, and only alternateHost is optional.
            string requestUrl = $"/connection/{connectionId}/{gatewayId}/gateway-token";
            if (!string.IsNullOrEmpty(alternateHost))
            {
                // Enum interpolation writes the member name. For host "gw.local" with the default
                // protocol, the query becomes ?alternateHost=gw.local&applicationProtocol=NotUsed.
                requestUrl += $"?alternateHost={HttpUtility.UrlEncode(alternateHost)}&applicationProtocol={applicationProtocol}";
            }
            else
            {
                requestUrl += $"?applicationProtocol={applicationProtocol}";
            }
            return GetInfoDataRequest<TokenContainer>(requestUrl);
        }

        public InfoDataEntity<TokenContainer> GenerateNetScanToken(Guid gatewayId)
        {
            return this.RunSynchronous(this.GenerateNetScanTokenAsync(gatewayId));
        }

        public Task<InfoDataEntity<TokenContainer>> GenerateNetScanTokenAsync(Guid gatewayId)
        {
            return GetInfoDataRequest<TokenContainer>($"/gateway/{gatewayId}/netscan-token");
        }

        public InfoDataEntity<RecordingTokenContainer> GenerateRecordingToken(Guid connectionId, Guid sessionId)
        {
            return this.RunSynchronous(this.GenerateRecordingTokenAsync(connectionId, sessionId));
        }

        public Task<InfoDataEntity<RecordingTokenContainer>> GenerateRecordingTokenAsync(Guid connectionId, Guid sessionId)
        {
            // The session ID goes in the query, while the connection ID goes in the path.
            return GetInfoDataRequest<RecordingTokenContainer>($"/connection/{connectionId}/recording-token?sessionId={sessionId}");
        }

        public InfoDataEntity<Gateway> GetConnectionGateway(Guid connectionId)
        {
            return this.RunSynchronous(this.GetConnectionGatewayAsync(connectionId));
        }

        public Task<InfoDataEntity<Gateway>> GetConnectionGatewayAsync(Guid connectionId)
        {
            return GetInfoDataRequest<Gateway>($"/connection/{connectionId}/gateway");
        }

        public InfoMultipleDataEntity<Gateway> GetDaldevelGateways()
        {
            return RunSynchronous(GetDaldevelGatewaysAsync());
        }

        public async Task<InfoMultipleDataEntity<Gateway>> GetDaldevelGatewaysAsync()
        {
            try
            {
                // Asks for page 1 with a page size of int.MaxValue (2147483647), so that every
                // gateway arrives in a single page wrapped in a PagedResult.
                var infodata = await GetInfoDataRequest<PagedResult<Gateway>>($"/gateway-paged?pageSize={int.MaxValue}&pageNumber=1").ConfigureAwait(false);
                InfoMultipleDataEntity<Gateway> thegatewayyouarelookingfor;
                // On a failed result, the constructor copies the outcome of infodata. Data is
                // taken through ArrayUtils.OrEmpty, with ?. guarding against a null paged payload.
                if (infodata.Result != SaveResult.Ok)
                {
                    thegatewayyouarelookingfor = new InfoMultipleDataEntity<Gateway>(infodata);
                    thegatewayyouarelookingfor.Data = ArrayUtils.OrEmpty(infodata.Data?.Data).ToArray();
                }
                else
                {
                    // On success, only the inner Data list of the page is kept and passed on as
                    // the entity's data.
                    thegatewayyouarelookingfor = new InfoMultipleDataEntity<Gateway>(infodata.Data.Data.ToArray());
                }
                return thegatewayyouarelookingfor;
            }
            catch (WebException)
            {
                //Fall back to the older, unpaged API
                return await GetInfoMultipleDataRequest<Gateway>($"/gateway").ConfigureAwait(false);
            }
        }

        public InfoDataEntity<Gateway> GetGateway(Guid gatewayId)
        {
            return this.RunSynchronous(this.GetGatewayAsync(gatewayId));
        }

        public Task<InfoDataEntity<Gateway>> GetGatewayAsync(Guid gatewayId)
        {
            return GetInfoDataRequest<Gateway>($"/gateway/{gatewayId}");
        }

        public InfoDataEntity<string> GetGatewayLogs(Guid id)
        {
            return this.RunSynchronous(this.GetGatewayLogsAsync(id));
        }

        public Task<InfoDataEntity<string>> GetGatewayLogsAsync(Guid id)
        {
            // Passes a reply handler instead of a type argument. The response body is read as
            // plain text and wrapped as the entity's string data.
            return GetInfoDataRequest($"/gateway/{id}/diagnostics/logs",
                                      async responseMessage => new InfoDataEntity<string>(await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false)));
        }

        public InfoMultipleDataEntity<GatewaySession> GetGatewaySessions(Guid id)
        {
            return this.RunSynchronous(this.GetGatewaySessionsAsync(id));
        }

        public Task<InfoMultipleDataEntity<GatewaySession>> GetGatewaySessionsAsync(Guid id)
        {
            // Sessions are read as a list of GatewaySession entities from the gateway's sessions
            // route.
            return GetInfoMultipleDataRequest<GatewaySession>($"/gateway/{id}/sessions");
        }

        public SaveInfoEntity SaveGateway(Gateway gateway)
        {
            return this.RunSynchronous(this.SaveGatewayAsync(gateway));
        }

        public Task<SaveInfoEntity> SaveGatewayAsync(Gateway gateway)
        {
            // The gateway's own Id builds the route, so a null gateway throws
            // NullReferenceException before any request is made. The Id must already be set for
            // the PUT to reach the intended gateway.
            return this.PutRequest<Gateway>($"/gateway/{gateway.Id}", gateway);
        }
        #endregion
    }
}
