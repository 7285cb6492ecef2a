// Stand-in for the maker's OnePasswordManagement library: an opened 1Password vault as a keychain of items, and the sign-in choices.
using PasswordManagerAccess.OnePassword;

namespace OnePasswordManagement
{
    public class Keychain
    {
        public Keychain(Vault vault)
        {
            Name = vault.Name;
            Items = vault.Accounts.Select(a => new KeychainItem
            {
                Id = a.Id,
                Title = a.Name,
                Username = a.Username,
                Password = a.Password,
                Url = a.Url,
                Notes = a.Note,
            }).ToArray();
        }

        public KeychainItem[] Items { get; }

        public string Name { get; }
    }

    public class KeychainItem
    {
        public string Id { get; set; }

        public string Notes { get; set; }

        public string Password { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        public string Username { get; set; }
    }

    public enum OnePasswordLoginMethod
    {
        Password,
        SingleSignOn,
    }

    public enum OnePasswordWebEndpoint
    {
        OnePasswordCom,
        OnePasswordCa,
        OnePasswordEu,
    }
}
