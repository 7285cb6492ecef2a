using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="DomainService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IDomainService : IService
    {
        bool ContainsDomain(string username);
        string EnsureDomain(string userName, string domain);
        string GetDomain(string userName);
        string GetUserFullName(string domain, string username);
        bool SplitDomainAndUserName(string fullUserName, out string userName, out string domain);
        string TrimDomain(string userName);
    }
}
