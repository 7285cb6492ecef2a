using Daldevel.RemoteDesktopManager.Managers;
using PasswordManagerAccess.ZohoVault;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ZohoVaultService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IZohoVaultService : IService
    {
        Account GetAccount(string id);
        Account[] GetAccounts();
        bool InitializeVault(string username, string password, string passphrase);
    }
}
