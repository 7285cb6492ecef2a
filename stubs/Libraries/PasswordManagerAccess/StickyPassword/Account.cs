// Stand-in for the third-party PasswordManagerAccess library (not served): a Sticky Password account.
namespace PasswordManagerAccess.StickyPassword
{
    public class Account
    {
        public long Id { get; set; }

        public string Name { get; set; }
    }
}
