// Stand-in for the third-party PasswordManagerAccess library (not served): where a client keeps values between sessions.
namespace PasswordManagerAccess.Common
{
    public interface ISecureStorage
    {
        string LoadString(string name);

        void StoreString(string name, string value);
    }
}
