// Stand-in for the third-party PasswordManagerAccess library (not served): the Zoho Vault sign-in and its settings.
namespace PasswordManagerAccess.ZohoVault
{
    public class Credentials
    {
        public Credentials(string username, string password, string passphrase)
        {
            Username = username;
            Password = password;
            Passphrase = passphrase;
        }

        public string Passphrase { get; }

        public string Password { get; }

        public string Username { get; }
    }

    public class Settings
    {
        public bool KeepSession { get; set; }
    }
}
