/*
 * Wraps the server's Active Directory endpoints as pairs of calls. Each async method builds a
 * route under /active-directory/domain-configurations or /domains/ad/users and hands it to one of
 * the client's shared request helpers. Each synchronous twin passes that task to RunSynchronous
 * and returns its result. Configurations and users travel as untyped object values, so their shape
 * is set by the caller and the server rather than by this code. Create, read, update, delete and
 * import each use their own HTTP helper, and each helper chooses the entity type that wraps the
 * reply.
 */
namespace Daldevel.Server.ApiWrapper
{
    public partial class RDMSWebClient
    {
        #region ActiveDirectory
        public Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity CreateDomainConfiguration(object configuration)
        {
            return RunSynchronous(CreateDomainConfigurationAsync(configuration));
        }
        /// <summary>
        /// Posts the configuration to the collection route. The generic argument types only the
        /// request body, and the reply comes back as a SaveInfoEntity with no configuration data.
        /// </summary>
        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity> CreateDomainConfigurationAsync(object configuration)
        {
            return this.PostRequest<object>("/active-directory/domain-configurations", configuration);
        }

        public Daldevel.RemoteDesktopManager.Business.Entities.DeleteInfoEntity DeleteDomainConfigurations(System.Guid domainId)
        {
            return RunSynchronous(DeleteDomainConfigurationsAsync(domainId));
        }
        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.DeleteInfoEntity> DeleteDomainConfigurationsAsync(System.Guid domainId)
        {
            return this.DeleteRequest($"/active-directory/domain-configurations/{domainId}");
        }

        public Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<object> GetDomainConfiguration(System.Guid domainId)
        {
            return RunSynchronous(GetDomainConfigurationAsync(domainId));
        }
        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<object>> GetDomainConfigurationAsync(System.Guid domainId)
        {
            // The domain ID is put into the path in Guid's default hyphenated 36-character form.
            return this.GetInfoDataRequest<object>($"/active-directory/domain-configurations/{domainId}");
        }

        public Daldevel.RemoteDesktopManager.Business.Entities.InfoMultipleDataEntity<object> GetDomainConfigurations()
        {
            return RunSynchronous(GetDomainConfigurationsAsync());
        }
        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.InfoMultipleDataEntity<object>> GetDomainConfigurationsAsync()
        {
            return this.GetInfoMultipleDataRequest<object>("/active-directory/domain-configurations", null);
        }

        public Daldevel.RemoteDesktopManager.Business.Entities.InfoMultipleDataEntity<object> GetDomainUsers(string domainName)
        {
            return RunSynchronous(GetDomainUsersAsync(domainName));
        }
        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.InfoMultipleDataEntity<object>> GetDomainUsersAsync(string domainName)
        {
            // Uses the /domains/ad route rather than /active-directory and sends the domain name
            // as the domainNames query value.
            return this.GetInfoMultipleDataRequest<object>("/domains/ad/users?domainNames=" + domainName, null);
        }

        public Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<object>[] ImportDomainUsers(object[] importParameters)
        {
            return RunSynchronous(ImportDomainUsersAsync(importParameters));
        }
        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<object>[]> ImportDomainUsersAsync(object[] importParameters)
        {
            // Posts the whole parameter array in one request and reads the reply as an array of
            // InfoDataEntity<object>, so every import result comes back from a single call.
            return this.PostRequestArray<object[], Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<object>>("/domains/ad/users/import", importParameters);
        }

        public Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<object> SaveDomainConfiguration(System.Guid domainId, object configuration)
        {
            return RunSynchronous(SaveDomainConfigurationAsync(domainId, configuration));
        }
        public System.Threading.Tasks.Task<Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<object>> SaveDomainConfigurationAsync(System.Guid domainId, object configuration)
        {
            // Replaces the configuration with PUT on the ID route. Unlike Create, the reply is
            // read as InfoDataEntity<object>, so it carries the data the server returns.
            return this.PutRequest<object, Daldevel.RemoteDesktopManager.Business.Entities.InfoDataEntity<object>>($"/active-directory/domain-configurations/{domainId}", configuration);
        }

        #endregion
    }
}
