// Stand-in for the third-party PasswordManagerAccess library (not served): the error a sign-in with unknown or wrong credentials raises.
namespace PasswordManagerAccess.Common
{
    public class BadCredentialsException : Exception
    {
        public BadCredentialsException(string message)
            : base(message)
        {
        }
    }
}
