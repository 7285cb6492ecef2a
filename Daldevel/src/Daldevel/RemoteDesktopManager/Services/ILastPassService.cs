using PasswordManagerAccess.LastPass;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="LastPassService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ILastPassService : IService
    {
        bool IsInitialized { get; }
        IEnumerable<Account> AccountList();
        void Init(CredentialsConnection credentialsConnection);
        Account SelectLastPassEntry(CredentialsConnection credentialConnection);
        bool TryGetItem(string accountId, out Account account);
    }
}
