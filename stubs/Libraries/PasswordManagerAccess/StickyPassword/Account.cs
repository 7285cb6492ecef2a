// Stand-in for the third-party PasswordManagerAccess library (not served): a Sticky Password account and its logins.
namespace PasswordManagerAccess.StickyPassword
{
    public class Account
    {
        public Credentials[] Credentials { get; set; } = Array.Empty<Credentials>();

        public long Id { get; set; }

        public string Name { get; set; }

        public string Notes { get; set; }

        public string Url { get; set; }
    }

    public class Credentials
    {
        public string Description { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }
    }
}
