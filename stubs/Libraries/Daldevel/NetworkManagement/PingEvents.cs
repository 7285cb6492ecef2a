// Stand-in for the maker's Daldevel.NetworkManagement library: the callbacks of a ping and of a port scan.
namespace Daldevel.NetworkManagement
{
    public delegate void PingStartHandler(string ip, string host);

    public delegate void PingResponseHandler(int seq_id, ushort size, string ip, string host, float time, int ttl);

    public delegate void PingErrorHandler(int seq_id, string error, bool timeout);

    public delegate void PingEndHandler();

    public delegate void FoundPortHandler(string ip, int port, bool success);
}
