// Stand-in for the Android host: android.accounts exceptions, of which the code throws the network error.
namespace Android.Accounts
{
    public class AccountsException : Java.Lang.Exception
    {
        public AccountsException(string message) : base(message)
        {
        }
    }

    public class NetworkErrorException : AccountsException
    {
        public NetworkErrorException(string message) : base(message)
        {
        }
    }
}
