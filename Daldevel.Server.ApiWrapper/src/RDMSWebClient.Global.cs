/*
 * Manages global entries and entry templates, both carried as ConnectionInfoEntity. Adds post to
 * /global/entry or /global/entry-template, updates put the whole entity to the same route, and
 * deletes put the entity's ID into the path. Each synchronous method passes its async twin's task
 * to RunSynchronous and returns its result.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
    public partial class RDMSWebClient
    {
        #region Global
        public SaveInfoEntity AddEntryTemplate(ConnectionInfoEntity connectionInfo)
        {
            return this.RunSynchronous(AddEntryTemplateAsync(connectionInfo));
        }
        public System.Threading.Tasks.Task<SaveInfoEntity> AddEntryTemplateAsync(ConnectionInfoEntity connectionInfo)
        {
            // The add and update calls share this route and differ only in HTTP verb: POST here,
            // PUT in the update call.
            return this.PostRequest<ConnectionInfoEntity>("/global/entry-template", connectionInfo);
        }
        public SaveInfoEntity AddGlobalEntry(ConnectionInfoEntity connectionInfo)
        {
            return this.RunSynchronous(AddGlobalEntryAsync(connectionInfo));
        }       
        public System.Threading.Tasks.Task<SaveInfoEntity> AddGlobalEntryAsync(ConnectionInfoEntity connectionInfo)
        {
            return this.PostRequest<ConnectionInfoEntity>("/global/entry", connectionInfo);
        }
        public DeleteInfoEntity DeleteEntryTemplate(ConnectionInfoEntity connectionInfo)
        {
            return this.RunSynchronous(DeleteEntryTemplateAsync(connectionInfo));
        }
        public System.Threading.Tasks.Task<DeleteInfoEntity> DeleteEntryTemplateAsync(ConnectionInfoEntity connectionInfo)
        {
            // Only connectionInfo.ID is read from the entity, so a null entity throws
            // NullReferenceException here before any request is sent.
            return DeleteRequest($"/global/entry-template/{connectionInfo.ID.ToString()}");
        }

        public DeleteInfoEntity DeleteGlobalEntry(ConnectionInfoEntity connectionInfo)
        {
            return this.RunSynchronous(DeleteGlobalEntryAsync(connectionInfo));

        }
        public System.Threading.Tasks.Task<DeleteInfoEntity> DeleteGlobalEntryAsync(ConnectionInfoEntity connectionInfo)
        {
            // The ID is turned into its default string form with ToString and appended as the last
            // path segment.
            return this.DeleteRequest($"/global/entry/{connectionInfo.ID.ToString()}");
        }

        public SaveInfoEntity UpdateEntryTemplate(ConnectionInfoEntity connectionInfo)
        {
            return this.RunSynchronous(UpdateEntryTemplateAsync(connectionInfo));

        }
        public System.Threading.Tasks.Task<SaveInfoEntity> UpdateEntryTemplateAsync(ConnectionInfoEntity connectionInfo)
        {
            // The path names no template. Unlike the delete calls, the entity's ID reaches the
            // server only inside the body.
            return this.PutRequest<ConnectionInfoEntity>("/global/entry-template", connectionInfo);

        }
        public SaveInfoEntity UpdateGlobalEntry(ConnectionInfoEntity connectionInfo)
        {
            return this.RunSynchronous(UpdateGlobalEntryAsync(connectionInfo));
        }
        public System.Threading.Tasks.Task<SaveInfoEntity> UpdateGlobalEntryAsync(ConnectionInfoEntity connectionInfo)
        {
            // Like the template update, the whole entity goes in the body of a PUT to the shared
            // collection route.
            return this.PutRequest<ConnectionInfoEntity>("/global/entry", connectionInfo);
        }
        #endregion
    }
}
