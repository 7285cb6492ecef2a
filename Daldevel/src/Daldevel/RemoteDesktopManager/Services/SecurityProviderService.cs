/*
 * Lists the available security providers and creates one by name. Both calls forward to the static
 * SecurityProviderManager, so Providers reflects the manager at each read.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;

    public class SecurityProviderService : ISecurityProviderService
    {
        public ISecurityProvider[] Providers => SecurityProviderManager.Providers;
        public string ServiceName => "SecurityProviderService";

        public ISecurityProvider CreateSecurityProvider(string securityProviderName)
        {
            return SecurityProviderManager.CreateSecurityProvider(securityProviderName);
        }
    }
}
