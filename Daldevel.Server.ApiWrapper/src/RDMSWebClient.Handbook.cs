/*
 * Reads and edits connection handbook pages and their histories. Async methods format a route from
 * page, connection, history or repository IDs and hand it to the client's shared helpers.
 * Synchronous methods pass that task to RunSynchronous and return its result. Page creation reads
 * back the created page, while the deletes target a single history, the histories for a connection
 * and page pair, or a page. A repository-wide fetch sends a maximum size in megabytes as a query
 * value.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using System;
using System.Threading.Tasks;

namespace Daldevel.Server.ApiWrapper
{
    public partial class RDMSWebClient
    {
        #region Handbook

        public InfoDataEntity<ConnectionHandbookPage> CreateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage)
        {
            return this.RunSynchronous(this.CreateConnectionHandbookPageAsync(connectionHandbookPage));
        }

        public Task<InfoDataEntity<ConnectionHandbookPage>> CreateConnectionHandbookPageAsync(ConnectionHandbookPage connectionHandbookPage)
        {
            // Sends the page as the request body and reads the reply as a ConnectionHandbookPage.
            // The caller therefore gets the server's copy of the page rather than only a
            // SaveInfoEntity.
            return this.GetInfoDataFromBodyRequest<ConnectionHandbookPage, ConnectionHandbookPage>("/handbook/pages", connectionHandbookPage);
        }

        public DeleteInfoEntity DeleteConnectionHandbookHistory(string historyID)
        {
            return this.RunSynchronous(this.DeleteConnectionHandbookHistoryAsync(historyID));
        }

        public Task<DeleteInfoEntity> DeleteConnectionHandbookHistoryAsync(string historyID)
        {
            // History IDs are plain strings and are inserted into the path by String.Format
            // without any conversion.
            return this.DeleteRequest(String.Format("handbook/histories/{0}", historyID));
        }

        public DeleteInfoEntity DeleteConnectionHandbookHistoryForPage(string connectionId, string pageId)
        {
            return this.RunSynchronous(this.DeleteConnectionHandbookHistoryForPageAsync(connectionId, pageId));
        }

        public Task<DeleteInfoEntity> DeleteConnectionHandbookHistoryForPageAsync(string connectionId, string pageId)
        {
            // The connection ID fills the first placeholder and the page ID the second, so "c1"
            // and "p1" give handbook/c1/histories/p1.
            return this.DeleteRequest(String.Format("handbook/{0}/histories/{1}", connectionId, pageId));
        }

        public DeleteInfoEntity DeleteConnectionHandbookPage(Guid pageID)
        {
            return this.RunSynchronous(this.DeleteConnectionHandbookPageAsync(pageID));
        }

        public Task<DeleteInfoEntity> DeleteConnectionHandbookPageAsync(Guid pageID)
        {
            // The Guid is formatted in its default hyphenated form as the last path segment.
            return this.DeleteRequest(String.Format("handbook/pages/{0}", pageID));
        }

        public InfoMultipleDataEntity<ConnectionHandbookPage> GetAllConnectionHandbookBelowMaximumSize(Guid repositoryId, int maximumSizeInMb)
        {
            return this.RunSynchronous(this.GetAllConnectionHandbookBelowMaximumSizeAsync(repositoryId, maximumSizeInMb));
        }

        public Task<InfoMultipleDataEntity<ConnectionHandbookPage>> GetAllConnectionHandbookBelowMaximumSizeAsync(Guid repositoryId, int maximumSizeInMb)
        {
            // The size limit is an int written into the query, so 10 gives ?maximumSizeInMb=10.
            // The route is scoped to a repository rather than to a connection.
            return this.GetInfoMultipleDataRequest<ConnectionHandbookPage>($"/repository/{repositoryId}/handbook?maximumSizeInMb={maximumSizeInMb}");
        }

        public InfoDataEntity<ConnectionHandbookPage> GetConnectionHandbookPage(Guid connectionId, Guid pageId)
        {
            return this.RunSynchronous(this.GetConnectionHandbookPageAsync(connectionId, pageId));
        }

        public Task<InfoDataEntity<ConnectionHandbookPage>> GetConnectionHandbookPageAsync(Guid connectionId, Guid pageId)
        {
            // A page is addressed by its connection and its own ID together, both in the path.
            return GetInfoDataRequest<ConnectionHandbookPage>($"/handbook/{connectionId}/pages/{pageId}");
        }

        public InfoMultipleDataEntity<ConnectionHandbookPage> GetConnectionHandbookPages(Guid connectionID)
        {
            // Relays to GetConnectionHandbookPagesAsync and returns that task's result through
            // RunSynchronous.
            return this.RunSynchronous(this.GetConnectionHandbookPagesAsync(connectionID));
        }

        #endregion
    }
}
