using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="PmProService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IPMProService : IService
    {
        string GetAccountName(CredentialsConnection connection);
        PMProToken[] GetAllLocalTokens();
        string GetPassword(CredentialsConnection connection);
        string ResolveLocalToken(string storedToken);
    }
}
