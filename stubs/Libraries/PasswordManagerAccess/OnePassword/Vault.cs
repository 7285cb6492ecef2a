// Stand-in for the third-party PasswordManagerAccess library (not served): a 1Password vault, its listing entry and a signed-in session.
namespace PasswordManagerAccess.OnePassword
{
    public class Vault
    {
        public Vault(string id, string name, params Account[] accounts)
        {
            Id = id;
            Name = name;
            Accounts = accounts;
        }

        public Account[] Accounts { get; }

        public string Id { get; }

        public string Name { get; }
    }

    public class VaultInfo
    {
        public VaultInfo(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }
    }

    /// <summary>
    /// Holds the account's vaults in memory; the real library downloads each opened vault from
    /// 1Password's servers instead.
    /// </summary>
    public class Session
    {
        internal Session(string username, string domain, Vault[] vaults)
        {
            Username = username;
            Domain = domain;
            Vaults = vaults;
        }

        public string Domain { get; }

        public bool IsLoggedOut { get; internal set; }

        public string Username { get; }

        internal Vault[] Vaults { get; }
    }
}
