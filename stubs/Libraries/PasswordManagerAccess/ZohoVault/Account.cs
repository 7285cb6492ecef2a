// Stand-in for the third-party PasswordManagerAccess library (not served): a Zoho Vault account.
namespace PasswordManagerAccess.ZohoVault
{
    public class Account
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
