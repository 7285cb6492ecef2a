// Stand-in for the third-party PasswordManagerAccess library (not served): a LastPass account.
namespace PasswordManagerAccess.LastPass
{
    public class Account
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
