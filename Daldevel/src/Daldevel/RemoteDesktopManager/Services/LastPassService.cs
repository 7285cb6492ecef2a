/*
 * Exposes LastPass account access by forwarding each member to the static LastPassManager, so
 * initialization state is shared across all instances.
 */
using PasswordManagerAccess.LastPass;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LastPassService : ILastPassService
    {
        public bool IsInitialized => LastPassManager.IsInitialized;

        public string ServiceName => "LastPassService";

        public IEnumerable<Account> AccountList()
        {
           return LastPassManager.AccountList();
        }

        public void Init(CredentialsConnection credentialsConnection)
        {
           LastPassManager.Init(credentialsConnection);
        }

        public Account SelectLastPassEntry(CredentialsConnection credentialConnection)
        {
            return LastPassManager.SelectLastPassEntry(credentialConnection);
        }

        /// <summary>
        /// Uses the try pattern: the bool result comes from the manager, and account is filled
        /// through the same out parameter.
        /// </summary>
        public bool TryGetItem(string accountId, out Account account)
        {
            return LastPassManager.TryGetItem(accountId, out account);
        }
    }
}
