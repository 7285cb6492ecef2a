/*
 * Sends data source settings and message payloads to the server. Each async method posts or puts
 * its entity to a fixed route through the client's request helpers. The synchronous methods pass
 * that task to RunSynchronous and return its result.
 */
namespace Daldevel.Server.ApiWrapper
{
    public partial class RDMSWebClient
    {
        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity> SaveDataSourceSettingsAsync(Daldevel.RemoteDesktopManager.Business.Entities.DataSourceSettingsEntity dataSourceSettings)
        {
            // Stores the settings with PUT to /data-source-settings/entity. This method has no
            // synchronous twin here, so callers must await it.
            return this.PutRequest<Daldevel.RemoteDesktopManager.Business.Entities.DataSourceSettingsEntity>("/data-source-settings/entity", dataSourceSettings);
        }

        public Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<string> DaldevelSendCreateLink(Daldevel.Server.ApiWrapper.Models.DaldevelSendMessage message)
        {
            return RunSynchronous(this.DaldevelSendCreateLinkAsync(message));

        }

        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<string>> DaldevelSendCreateLinkAsync(Daldevel.Server.ApiWrapper.Models.DaldevelSendMessage message)
        {
            // The reply is read as InfoDataEntity<string>, so the created link comes back as the
            // entity's string data.
            return this.PostRequest<Daldevel.Server.ApiWrapper.Models.DaldevelSendMessage, Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<string>>("daldevel-send/create-link", message);
        }

        public Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity DaldevelSendSendMessage(Daldevel.Server.ApiWrapper.Models.DaldevelSendMessage message)
        {
            return RunSynchronous(this.DaldevelSendSendMessageAsync(message));

        }

        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity> DaldevelSendSendMessageAsync(Daldevel.Server.ApiWrapper.Models.DaldevelSendMessage message)
        {
            // Takes the same payload type as the link call, but the reply is read only as a
            // SaveInfoEntity outcome with no returned data.
            return this.PostRequest<Daldevel.Server.ApiWrapper.Models.DaldevelSendMessage>("daldevel-send/send-message", message);
        }
    }
}
