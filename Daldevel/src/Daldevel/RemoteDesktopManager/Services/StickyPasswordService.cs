/*
 * Gives access to a Sticky Password vault through the static StickyPasswordManager. Initialize
 * passes the credentials and returns the manager's success flag, and IsInitialized reports its
 * state. The vault and its accounts, by numeric id or as a whole array, are read through
 * unchanged.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using Daldevel.RemoteDesktopManager.Managers;
    using PasswordManagerAccess.StickyPassword;

    public class StickyPasswordService : IStickyPasswordService
    {
        public bool IsInitialized => StickyPasswordManager.IsInitialized;
        public string ServiceName => "StickyPasswordService";
        public Vault Vault => StickyPasswordManager.Vault;
        public Account GetAccount(long id) => StickyPasswordManager.GetAccount(id);
        public Account[] GetAccounts() => StickyPasswordManager.GetAccounts();
        public bool Initialize(string username, string password) => StickyPasswordManager.Initialize(username, password);
    }
}
