// Stand-in for the maker's Daldevel.Protocols library: how a connection or transfer ended.
namespace Daldevel.Protocols
{
    public enum CompletionCode
    {
        Success,
        BusyConnecting,
        NotConnected,
        NotAvailableOffline,
        ConnectionFailed,
        AuthenticationFailed,
        RemoteFileNotFound,
        LocalFileAccessFailed,
        Aborted,
        UnknownError,
    }
}
