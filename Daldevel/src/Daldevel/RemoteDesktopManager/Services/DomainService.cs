/*
 * Exposes user-name and domain helpers through IDomainService by passing each call and its
 * arguments unchanged to DomainManager and returning its result; the service holds no state of its
 * own.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DomainService : IDomainService
    {
        public string ServiceName
        {
            get { return "DomainService"; }
        }

        public bool ContainsDomain(string username)
        {
            return DomainManager.ContainsDomain(username);
        }

        public string EnsureDomain(string userName, string domain)
        {
            return DomainManager.EnsureDomain(userName, domain);
        }

        public string GetDomain(string userName)
        {
            return DomainManager.GetDomain(userName);
        }

        public string GetUserFullName(string domain, string username)
        {
            return DomainManager.GetUserFullName(domain, username);
        }

        /// <summary>
        /// The out parameters are handed straight to the manager's out parameters, so both are
        /// assigned by that call before the bool result is returned.
        /// </summary>
        public bool SplitDomainAndUserName(string fullUserName, out string userName, out string domain)
        {
            return DomainManager.SplitDomainAndUserName(fullUserName, out userName, out domain);
        }

        public string TrimDomain(string userName)
        {
            return DomainManager.TrimDomain(userName);
        }
    }
}
