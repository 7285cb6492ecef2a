/*
 * Resolves a connection's private key, or applies it to the connection, by forwarding to the
 * static PrivateKeyManager, with no state kept here.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;

    public class PrivateKeyService : IPrivateKeyService
    {
        public string ServiceName => "PrivateKeyService";

        public void ApplyPrivateKey(Connection connection)
        {
            PrivateKeyManager.ApplyPrivateKey(connection);
        }

        public DataPrivateKey ResolvePrivateKey(Connection connection)
        {
            return PrivateKeyManager.ResolvePrivateKey(connection);
        }
    }
}
