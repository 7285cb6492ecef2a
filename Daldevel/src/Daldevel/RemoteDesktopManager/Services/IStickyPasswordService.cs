using Daldevel.RemoteDesktopManager.Managers;
using PasswordManagerAccess.StickyPassword;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="StickyPasswordService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IStickyPasswordService : IService
    {
        bool IsInitialized { get; }
        Vault Vault { get; }
        Account GetAccount(long id);
        Account[] GetAccounts();
        bool Initialize(string username, string password);
    }
}
